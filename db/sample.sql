-- A small sample data set so the started site can be used: courses, branches, semesters, students,
-- subjects and a few accounts entries. Ids 1-99 are the sample's; tests use their own.
DELETE FROM tblCourses WHERE CourseId < 100;
DELETE FROM tblBranches WHERE BranchId < 100;
DELETE FROM tblSemesters WHERE SemesterId < 100;
DELETE FROM tblStudents WHERE StudentId < 100;
DELETE FROM tblSubjects WHERE SubjectId < 100;
DELETE FROM tblSections WHERE SectionId < 100;
INSERT INTO tblCourses VALUES (1, 'B.Tech'), (2, 'MBA');
INSERT INTO tblBranches VALUES (1, 1, 'CSE'), (2, 1, 'ECE'), (3, 2, 'MBA');
INSERT INTO tblSemesters VALUES (1, 1, 'I Year', 2026), (2, 1, 'II Year', 2025), (3, 1, 'III Year', 2024), (4, 1, 'IV Year', 2023),
  (5, 2, 'I Year', 2026), (6, 2, 'II Year', 2025);
INSERT INTO tblSections VALUES (1, 'A'), (2, 'B');
INSERT INTO tblStudents (StudentId, RollNo, StudentName, CourseId, BranchId, SemesterId, SectionId, Batch, FatherName, Gender, FatherMobileNumber, MotherMobileNumber, PermanentAddress) VALUES
  (1, '23CE001', 'Anil Kumar', 1, 1, 4, 1, 2023, 'Ravi Kumar', 'M', '9800000001', NULL, 'Guntur'),
  (2, '23CE002', 'Bhavani Devi', 1, 1, 4, 1, 2023, 'Srinivas Rao', 'F', NULL, '9800000002', 'Vijayawada'),
  (3, '26CE001', 'Chandra Sekhar', 1, 1, 1, 1, 2026, 'Mohan Rao', 'M', '9800000003', NULL, 'Tenali');
INSERT INTO tblSubjects (SubjectId, CourseId, BranchId, SemesterId, Regulation, SubjectCode, SubjectName, ShortForm, SubjectType, Credits, DisplayOrder) VALUES
  (1, 1, 1, 4, 'R1', 'CS401', 'Compiler Design', 'CD', 'T', 4, 1),
  (2, 1, 1, 4, 'R1', 'CS402', 'Network Security', 'NS', 'T', 4, 2),
  (3, 1, 1, 4, 'R1', 'CS403', 'Compiler Lab', 'CDL', 'L', 2, 3),
  (4, 1, 1, 1, 'R1', 'MA101', 'Mathematics I', 'M1', 'T', 4, 1);
DELETE FROM tblExamCellGrants WHERE GrantId < 100;
DELETE FROM tblExamCellExpenses WHERE ExpId < 100;
INSERT INTO tblExamCellGrants (GrantId, GrantDate, GrantType, Description, Amount) VALUES (1, '2026-06-01', 'U', 'University exam grant', 150000), (2, '2026-06-10', 'C', 'College grant', 50000);
INSERT INTO tblExamCellExpenses (ExpId, ExpDate, GrantType, Description, ExpAmount, ChqNo, ChqDate) VALUES (1, '2026-06-05', 'U', 'Answer booklets', 42000, '100201', '2026-06-05'), (2, '2026-06-12', 'C', 'Invigilation', 12500, '100202', '2026-06-12');
