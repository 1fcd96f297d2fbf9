-- Marks in the old per-subject-column layout: one value per student, marks semester, exam type
-- ('I' internal, 'E' external) and subject column (named <ShortForm>_<SubjectId>[_<T/L>]); marks and
-- the credits earned are kept apart. CAPOldData turns them into one column per subject.
CREATE TABLE IF NOT EXISTS tblOldMarks (
  StudentId INT NOT NULL,
  SemesterId INT NOT NULL,
  ExamType CHAR(1) NOT NULL,
  ColumnName VARCHAR(50) NOT NULL,
  Marks SMALLINT NULL,
  PRIMARY KEY (StudentId, SemesterId, ExamType, ColumnName)
);
CREATE TABLE IF NOT EXISTS tblOldCredits (
  StudentId INT NOT NULL,
  SemesterId INT NOT NULL,
  ExamType CHAR(1) NOT NULL,
  ColumnName VARCHAR(50) NOT NULL,
  Credits SMALLINT NULL,
  PRIMARY KEY (StudentId, SemesterId, ExamType, ColumnName)
);

DELIMITER //
-- Students of a batch (batch 0: those now in the semester), then their marks and credits rows.
CREATE OR REPLACE PROCEDURE uspGetOldMarks(IN pCourseId INT, IN pBranchId INT, IN pSemesterId INT, IN pBatch INT, IN pSectionId INT, IN pMarksSemester INT)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmpOldStudents AS
    SELECT StudentId, RollNo, StudentName FROM tblStudents
    WHERE CourseId = pCourseId AND (pBranchId = 0 OR BranchId = pBranchId) AND (pSectionId = 0 OR SectionId = pSectionId)
      AND IF(pBatch = 0, SemesterId = pSemesterId, Batch = pBatch);
  SELECT StudentId, RollNo, StudentName FROM tmpOldStudents ORDER BY RollNo;
  SELECT m.StudentId, s.RollNo, m.ExamType, m.ColumnName, m.Marks AS Value FROM tblOldMarks m JOIN tmpOldStudents s ON s.StudentId = m.StudentId
    WHERE m.SemesterId = pMarksSemester ORDER BY s.RollNo, m.ExamType DESC;
  SELECT m.StudentId, s.RollNo, m.ExamType, m.ColumnName, m.Credits AS Value FROM tblOldCredits m JOIN tmpOldStudents s ON s.StudentId = m.StudentId
    WHERE m.SemesterId = pMarksSemester ORDER BY s.RollNo, m.ExamType DESC;
  DROP TEMPORARY TABLE tmpOldStudents;
END //

CREATE OR REPLACE PROCEDURE uspGetSemestersUpTo(IN pCourseId INT, IN pSemesterId INT)
BEGIN
  SELECT SemesterName AS SemName, SemesterId FROM tblSemesters WHERE CourseId = pCourseId AND SemesterId <= pSemesterId ORDER BY SemesterId;
END //
DELIMITER ;
