-- External marks reports over the marks of 08-externalmarks.sql: one marks semester or every semester
-- of a batch, with the subjects' credits and max marks and the grade points of the batch's regulation.
-- Hostellers' hostel and room are in tblStudents (06-internalmarks.sql); roomno is '-' for day scholars.

DELIMITER //
-- The semesters of a course: one (pMarksSemester) or, with -1, every one up to pSemesterId; and the
-- subjects of a branch in them in the batch's regulation (subject 0: all), with their credits and total max marks.
CREATE OR REPLACE PROCEDURE uspFillReportSubjects(IN pCourseId INT, IN pBranchId INT, IN pMarksSemester INT, IN pSemesterId INT, IN pBatch INT,
  IN pSubjectId INT)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmpReportSemesters AS
    SELECT SemesterId, SemesterName FROM tblSemesters
    WHERE CourseId = pCourseId AND IF(pMarksSemester = -1, SemesterId <= pSemesterId, SemesterId = pMarksSemester);
  CREATE OR REPLACE TEMPORARY TABLE tmpReportSubjects AS
    SELECT s.SubjectId, s.ShortForm, s.SubjectType, s.Credits, s.SemesterId, s.DisplayOrder, s.Regulation,
           COALESCE(m.IntMaxMarks + m.ExtMaxMarks, 0) AS TotalMaxMarks
    FROM tblSubjects s
    JOIN tmpReportSemesters t ON t.SemesterId = s.SemesterId
    JOIN tblBatches b ON b.CourseId = s.CourseId AND b.Batch = pBatch AND b.Regulation = s.Regulation
    LEFT JOIN tblBatchMaxMarks m ON m.CourseId = s.CourseId AND m.Batch = b.Batch AND m.SubjectType = s.SubjectType
    WHERE s.CourseId = pCourseId AND s.BranchId = pBranchId AND (pSubjectId <= 0 OR s.SubjectId = pSubjectId);
END //

-- The credits of each semester {SemesterId, TotalCredits} (-1: every semester) of a branch in the batch's regulation.
CREATE OR REPLACE PROCEDURE uspGetSemesterCredits(IN pCourseId INT, IN pBranchId INT, IN pSemesterId INT, IN pBatch INT)
BEGIN
  CALL uspFillReportSubjects(pCourseId, pBranchId, pSemesterId, 2147483647, pBatch, 0);
  SELECT SemesterId, SUM(Credits) AS TotalCredits FROM tmpReportSubjects GROUP BY SemesterId ORDER BY SemesterId;
  DROP TEMPORARY TABLE tmpReportSubjects;
  DROP TEMPORARY TABLE tmpReportSemesters;
END //

-- External marks of a batch's (batch 0: the semester's) students of a branch and section (0: all) in
-- one marks semester or (-1) every semester up to the current one; subject 0: every subject. Tables:
--  0 students {StudentId, RollNo, StudentName, hostelname, roomno};
--  1 marks {StudentId, SemesterId, SubjectId, IMarks, EMarks (-1 absent, -2 none), Total, totalmaxmarks,
--    subjectcredits (the subject's), credits (earned), result ('P', 'F', '-'), grade, gradepoints};
--  2 subjects {SubjectId, ShortForm, subjecttype, credits, SemesterId};
--  3 credits earned per student and semester {StudentId, SemesterId, Credits};
--  4 semesters {SemesterId, SemesterName}; 5 credits of each semester {SemesterId, TotalCredits}.
CREATE OR REPLACE PROCEDURE uspGetExternalMarks(IN pCourseId INT, IN pBranchId INT, IN pMarksSemester INT, IN pSemesterId INT,
  IN pSectionId INT, IN pBatch INT, IN pSubjectId INT)
BEGIN
  DECLARE vBatch INT DEFAULT pBatch;
  IF pBatch = 0 THEN
    SELECT Batch INTO vBatch FROM tblSemesters WHERE SemesterId = pSemesterId;
  END IF;
  CALL uspFillBatchStudents(pCourseId, pBranchId, pSemesterId, pSectionId, pBatch);
  CALL uspFillReportSubjects(pCourseId, pBranchId, pMarksSemester, pSemesterId, vBatch, pSubjectId);
  CREATE OR REPLACE TEMPORARY TABLE tmpReportMarks AS
    SELECT m.StudentId, m.SemesterId, m.SubjectId, COALESCE(m.IMarks, -2) AS IMarks, COALESCE(m.EMarks, -2) AS EMarks,
           GREATEST(COALESCE(m.IMarks, 0), 0) + GREATEST(COALESCE(m.EMarks, 0), 0) AS Total, s.TotalMaxMarks AS totalmaxmarks,
           s.Credits AS subjectcredits, COALESCE(m.Credits, 0) AS credits, COALESCE(m.Result, '-') AS result, m.Grade AS grade,
           g.GradePoints AS gradepoints
    FROM tblExternalMarks m
    JOIN tmpBatchStudents st ON st.StudentId = m.StudentId
    JOIN tmpReportSubjects s ON s.SubjectId = m.SubjectId
    LEFT JOIN tblExternalGrades g ON g.CourseId = pCourseId AND g.Regulation = s.Regulation AND g.GradeLetter = m.Grade;
  SELECT st.StudentId, st.RollNo, st.StudentName, IFNULL(s.HostelName, '') AS hostelname, IFNULL(s.RoomNo, '-') AS roomno
    FROM tmpBatchStudents st JOIN tblStudents s ON s.StudentId = st.StudentId ORDER BY st.RollNo;
  SELECT * FROM tmpReportMarks ORDER BY StudentId, SemesterId, SubjectId;
  SELECT SubjectId, ShortForm, SubjectType AS subjecttype, Credits AS credits, SemesterId FROM tmpReportSubjects
    ORDER BY SemesterId, DisplayOrder, SubjectId;
  SELECT StudentId, SemesterId, SUM(credits) AS Credits FROM tmpReportMarks GROUP BY StudentId, SemesterId;
  SELECT SemesterId, SemesterName FROM tmpReportSemesters ORDER BY SemesterId;
  SELECT SemesterId, SUM(Credits) AS TotalCredits FROM tmpReportSubjects GROUP BY SemesterId ORDER BY SemesterId;
  DROP TEMPORARY TABLE tmpReportMarks;
  DROP TEMPORARY TABLE tmpReportSubjects;
  DROP TEMPORARY TABLE tmpReportSemesters;
  DROP TEMPORARY TABLE tmpBatchStudents;
END //

-- The max marks {SubjectId, MaxMarks} of a course's subjects in a batch (batch 0: the semester's): the
-- internal and external max marks of the subject's type.
CREATE OR REPLACE PROCEDURE uspGetBatchSubjectMaxMarks(IN pCourseId INT, IN pSemesterId INT, IN pBatch INT)
BEGIN
  DECLARE vBatch INT DEFAULT pBatch;
  IF pBatch = 0 THEN
    SELECT Batch INTO vBatch FROM tblSemesters WHERE SemesterId = pSemesterId;
  END IF;
  SELECT s.SubjectId, m.IntMaxMarks + m.ExtMaxMarks AS MaxMarks
  FROM tblSubjects s JOIN tblBatchMaxMarks m ON m.CourseId = s.CourseId AND m.Batch = vBatch AND m.SubjectType = s.SubjectType
  WHERE s.CourseId = pCourseId;
END //

-- The grade scale {gradeletter, gradepoints, frompercent, topercent} of a batch's regulation.
CREATE OR REPLACE PROCEDURE uspGetBatchExternalGrades(IN pCourseId INT, IN pBatch INT)
BEGIN
  SELECT g.GradeLetter AS gradeletter, g.GradePoints AS gradepoints, g.FromPercent AS frompercent, g.ToPercent AS topercent
  FROM tblExternalGrades g JOIN tblBatches b ON b.CourseId = g.CourseId AND b.Regulation = g.Regulation
  WHERE g.CourseId = pCourseId AND b.Batch = pBatch ORDER BY g.GradePoints DESC;
END //
DELIMITER ;
