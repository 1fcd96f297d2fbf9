-- Progress reports: class attendance, the students' postal details, the internal grade scale and the
-- monthly exam schedules.
-- BatchId: the student's lab batch (0 = none); labs may be held for one lab batch at a time.
ALTER TABLE tblStudents ADD COLUMN IF NOT EXISTS BatchId INT NOT NULL DEFAULT 0;
ALTER TABLE tblStudents ADD COLUMN IF NOT EXISTS PADoorNo VARCHAR(30) NULL;
ALTER TABLE tblStudents ADD COLUMN IF NOT EXISTS PAStreet VARCHAR(100) NULL;
ALTER TABLE tblStudents ADD COLUMN IF NOT EXISTS Village VARCHAR(50) NULL;
ALTER TABLE tblStudents ADD COLUMN IF NOT EXISTS Mandal VARCHAR(50) NULL;
ALTER TABLE tblStudents ADD COLUMN IF NOT EXISTS District VARCHAR(50) NULL;
ALTER TABLE tblStudents ADD COLUMN IF NOT EXISTS StateName VARCHAR(50) NULL;
ALTER TABLE tblStudents ADD COLUMN IF NOT EXISTS PAPin VARCHAR(10) NULL;
ALTER TABLE tblStudents ADD COLUMN IF NOT EXISTS JoinDate DATE NULL;
ALTER TABLE tblStudents ADD COLUMN IF NOT EXISTS TeluguData VARCHAR(200) NULL;

-- A class held: a subject's period for a section (LabBatch 0 = the whole section, else one lab batch).
CREATE TABLE IF NOT EXISTS tblClassesHeld (
  ClassId INT PRIMARY KEY,
  SubjectId INT NOT NULL,
  SectionId INT NOT NULL,
  LabBatch INT NOT NULL DEFAULT 0,
  HeldDate DATE NOT NULL
);
-- Each student's presence in a class held.
CREATE TABLE IF NOT EXISTS tblClassAttendance (
  ClassId INT NOT NULL,
  StudentId INT NOT NULL,
  Present BOOLEAN NOT NULL,
  PRIMARY KEY (ClassId, StudentId)
);
-- The subjects a student registered for on his own (electives).
CREATE TABLE IF NOT EXISTS tblStudentSubjects (
  StudentId INT NOT NULL,
  SubjectId INT NOT NULL,
  PRIMARY KEY (StudentId, SubjectId)
);
-- The grade scale of a course's internal marks (percent ranges).
CREATE TABLE IF NOT EXISTS tblInternalGrades (
  GradeId INT PRIMARY KEY,
  CourseId INT NOT NULL,
  FromPercent DECIMAL(5,2) NOT NULL,
  ToPercent DECIMAL(5,2) NOT NULL,
  GradeLetter VARCHAR(5) NOT NULL,
  GradePoints INT NOT NULL
);
-- A college's exam schedules; a month's progress report belongs to the schedule held in it.
CREATE TABLE IF NOT EXISTS tblExamSchedule (
  intExamScheduleID INT PRIMARY KEY,
  CollegeCode VARCHAR(10) NOT NULL,
  ScheduleDate DATE NOT NULL
);

DELIMITER //
-- Attendance of a class (or of the student pRollNo when it is not ''), from pFromDate to pTillDate
-- (NULL = no limit), for one subject or all (pSubjectId 0) and one section or all (pSectionId 0).
-- Tables: subjects {SubjectId, ShortForm}, students {StudentId, RollNo, StudentName},
-- per student and subject {StudentId, SubjectId, Held, Attended}. A student is counted in the classes
-- of his section held for the whole section or for his lab batch.
CREATE OR REPLACE PROCEDURE uspGetClassAttendance(IN pCourseId INT, IN pBranchId INT, IN pSemesterId INT, IN pSectionId INT,
  IN pSubjectId INT, IN pFromDate DATE, IN pTillDate DATE, IN pRollNo VARCHAR(20))
BEGIN
  IF pRollNo <> '' THEN
    SELECT CourseId, BranchId, SemesterId, SectionId INTO pCourseId, pBranchId, pSemesterId, pSectionId
    FROM tblStudents WHERE RollNo = pRollNo LIMIT 1;
  END IF;
  SELECT s.SubjectId, s.ShortForm FROM tblSubjects s
  WHERE s.CourseId = pCourseId AND s.BranchId = pBranchId AND s.SemesterId = pSemesterId AND (pSubjectId = 0 OR s.SubjectId = pSubjectId)
  ORDER BY s.DisplayOrder, s.SubjectId;
  SELECT st.StudentId, st.RollNo, st.StudentName FROM tblStudents st
  WHERE st.CourseId = pCourseId AND st.BranchId = pBranchId AND st.SemesterId = pSemesterId
    AND (pSectionId = 0 OR st.SectionId = pSectionId) AND (pRollNo = '' OR st.RollNo = pRollNo)
  ORDER BY st.RollNo;
  SELECT st.StudentId, c.SubjectId, COUNT(*) AS Held, SUM(IFNULL(a.Present, 0)) AS Attended
  FROM tblStudents st
  JOIN tblSubjects s ON s.CourseId = st.CourseId AND s.BranchId = st.BranchId AND s.SemesterId = st.SemesterId
  JOIN tblClassesHeld c ON c.SubjectId = s.SubjectId AND c.SectionId = st.SectionId AND c.LabBatch IN (0, st.BatchId)
  LEFT JOIN tblClassAttendance a ON a.ClassId = c.ClassId AND a.StudentId = st.StudentId
  WHERE st.CourseId = pCourseId AND st.BranchId = pBranchId AND st.SemesterId = pSemesterId
    AND (pSectionId = 0 OR st.SectionId = pSectionId) AND (pRollNo = '' OR st.RollNo = pRollNo)
    AND (pSubjectId = 0 OR s.SubjectId = pSubjectId)
    AND (pFromDate IS NULL OR c.HeldDate >= pFromDate) AND (pTillDate IS NULL OR c.HeldDate <= pTillDate)
  GROUP BY st.StudentId, c.SubjectId;
END //

-- The exam schedules of the college in the month, first first.
CREATE OR REPLACE PROCEDURE PR_Exam_ProgressMonthwiseDtls(IN intMonth INT, IN intYear INT, IN strCollege VARCHAR(10))
BEGIN
  SELECT e.intExamScheduleID, e.ScheduleDate FROM tblExamSchedule e
  WHERE e.CollegeCode = strCollege AND MONTH(e.ScheduleDate) = intMonth AND YEAR(e.ScheduleDate) = intYear
  ORDER BY e.ScheduleDate, e.intExamScheduleID;
END //
DELIMITER ;
