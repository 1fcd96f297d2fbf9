-- Exam due dates and fines (examduedate.aspx): per course and year (semester), serial 1 is the due
-- date (no amount), the later serials are the fine dates with their amounts. Also the subjects of
-- the exam application (examapplicationnew.aspx).
CREATE TABLE IF NOT EXISTS tblExamDueDates (
  CourseId INT NOT NULL,
  YearId INT NOT NULL,
  SerialNo INT NOT NULL,
  DueDate DATE NOT NULL,
  Amount SMALLINT NULL,
  PRIMARY KEY (CourseId, YearId, SerialNo)
);

DELIMITER //
CREATE OR REPLACE PROCEDURE uspGetSemesters(IN pCourseId INT)
BEGIN
  SELECT SemesterId AS semesterid, SemesterName AS semestername FROM tblSemesters WHERE CourseId = pCourseId ORDER BY SemesterId;
END //

CREATE OR REPLACE PROCEDURE uspGetExamDueDateAndFine(IN pCourseId INT, IN pYearId INT)
BEGIN
  SELECT DueDate, Amount FROM tblExamDueDates WHERE CourseId = pCourseId AND YearId = pYearId ORDER BY SerialNo;
END //

CREATE OR REPLACE PROCEDURE uspSaveExamDueDate(IN pCourseId INT, IN pYearId INT, IN pSerialNo INT, IN pDueDate DATE, IN pAmount SMALLINT)
BEGIN
  INSERT INTO tblExamDueDates (CourseId, YearId, SerialNo, DueDate, Amount) VALUES (pCourseId, pYearId, pSerialNo, pDueDate, pAmount);
END //

CREATE OR REPLACE PROCEDURE uspDeleteExamDueDate(IN pCourseId INT, IN pYearId INT)
BEGIN
  DELETE FROM tblExamDueDates WHERE CourseId = pCourseId AND YearId = pYearId;
END //

-- Regulation '0' is every regulation.
CREATE OR REPLACE PROCEDURE uspGetSubjectsByRegulation(IN pCourseId INT, IN pBranchId INT, IN pSemesterId INT, IN pRegulation VARCHAR(10))
BEGIN
  SELECT SubjectId, SubjectCode AS subjectcode, SubjectName AS subjectname, SubjectType AS sbjecttype FROM tblSubjects
  WHERE CourseId = pCourseId AND BranchId = pBranchId AND SemesterId = pSemesterId AND (pRegulation = '0' OR Regulation = pRegulation)
  ORDER BY DisplayOrder, SubjectId;
END //
DELIMITER ;
