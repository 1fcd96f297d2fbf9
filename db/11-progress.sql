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

-- The progress report of a class (section 0: all sections) or of the student pRollNo (when not ''):
-- the marks of the exams in pExamIds (a comma list) and the attendance before pTillDate (NULL: all).
-- Tables: 0 students; 1 marks {SubjectId, ExamId, RollNo, Marks (-1 = absent), internalid,
-- internaltype, examname}; 2 subjects with the classes held for the whole section (HeldCount);
-- 3 max marks per exam and subject (ExamNameId = examid); 4 classes held per subject and lab batch
-- (SubjectId, Batch, HeldCount) followed by the course's grade scale (gradeid, frompercent,
-- topercent, gradeletter, gradepoints), each kind of row with the other's columns NULL; 5 the
-- subjects students registered for on their own (electiveid = SubjectId)
-- with the classes held for them; 6 classes attended per student and subject (AttendCount).
CREATE OR REPLACE PROCEDURE uspGenerateProgressReport(IN pCourseId INT, IN pBranchId INT, IN pSemesterId INT, IN pSectionId INT,
  IN pRollNo VARCHAR(20), IN pExamIds VARCHAR(500), IN pTillDate DATE)
BEGIN
  IF pRollNo <> '' THEN
    SELECT CourseId, BranchId, SemesterId, SectionId INTO pCourseId, pBranchId, pSemesterId, pSectionId
    FROM tblStudents WHERE RollNo = pRollNo LIMIT 1;
  END IF;
  SELECT st.RollNo, st.StudentName, st.StudentId, st.PermanentAddress, st.BatchId, st.FatherName AS fathername,
    st.PADoorNo AS padoorno, st.PAStreet AS pastreet, st.Village AS village, st.Mandal AS mandal, st.District AS district,
    st.StateName AS statename, st.PAPin AS papin, st.FatherMobileNumber AS fathermobilenumber,
    DATE_FORMAT(st.JoinDate, '%d %b %Y') AS joindate, IFNULL(st.Gender, '-') AS gender, st.TeluguData AS telugudata
  FROM tblStudents st
  WHERE st.CourseId = pCourseId AND st.BranchId = pBranchId AND st.SemesterId = pSemesterId
    AND (pSectionId = 0 OR st.SectionId = pSectionId) AND (pRollNo = '' OR st.RollNo = pRollNo)
  ORDER BY st.RollNo;
  SELECT m.SubjectId, m.ExamId, m.RollNo, m.Marks, e.InternalId AS internalid, e.InternalType AS internaltype, e.ExamName AS examname
  FROM tblInternalMarks m
  JOIN tblInternalExams e ON e.ExamId = m.ExamId
  JOIN tblStudents st ON st.RollNo = m.RollNo
  WHERE FIND_IN_SET(m.ExamId, pExamIds) > 0 AND st.CourseId = pCourseId AND st.BranchId = pBranchId AND st.SemesterId = pSemesterId
    AND (pSectionId = 0 OR st.SectionId = pSectionId) AND (pRollNo = '' OR st.RollNo = pRollNo)
  ORDER BY e.InternalId, e.SequenceOrder, m.ExamId, m.RollNo, m.SubjectId;
  SELECT s.SubjectId, s.SubjectName, s.ShortForm, s.SubjectType,
    (SELECT COUNT(*) FROM tblClassesHeld c WHERE c.SubjectId = s.SubjectId AND c.LabBatch = 0
       AND (pSectionId = 0 OR c.SectionId = pSectionId) AND (pTillDate IS NULL OR c.HeldDate < pTillDate)) AS HeldCount
  FROM tblSubjects s
  WHERE s.CourseId = pCourseId AND s.BranchId = pBranchId AND s.SemesterId = pSemesterId
  ORDER BY s.DisplayOrder, s.SubjectId;
  SELECT e.ExamId AS ExamNameId, mm.TheoryMarks, mm.LabMarks, e.ExamId AS examid, s.SubjectId AS subjectid,
    s.SubjectType AS subjecttype, IF(s.SubjectType = 'L', mm.LabMarks, mm.TheoryMarks) AS maxmarks
  FROM tblInternalExams e
  JOIN tblInternalMaxMarks mm ON mm.CourseId = e.CourseId AND mm.ExamId = e.ExamId
  JOIN tblSubjects s ON s.CourseId = pCourseId AND s.BranchId = pBranchId AND s.SemesterId = pSemesterId
  WHERE FIND_IN_SET(e.ExamId, pExamIds) > 0 AND e.CourseId = pCourseId AND e.SemesterId = pSemesterId
  ORDER BY e.InternalId, e.SequenceOrder, e.ExamId, s.DisplayOrder, s.SubjectId;
  SELECT c.SubjectId, c.LabBatch AS Batch, COUNT(*) AS HeldCount, NULL AS gradeid, NULL AS frompercent, NULL AS topercent,
    NULL AS gradeletter, NULL AS gradepoints
  FROM tblClassesHeld c
  JOIN tblSubjects s ON s.SubjectId = c.SubjectId AND s.CourseId = pCourseId AND s.BranchId = pBranchId AND s.SemesterId = pSemesterId
  WHERE (pSectionId = 0 OR c.SectionId = pSectionId) AND (pTillDate IS NULL OR c.HeldDate < pTillDate)
  GROUP BY c.SubjectId, c.LabBatch
  UNION ALL
  SELECT NULL, NULL, NULL, g.GradeId, g.FromPercent, g.ToPercent, g.GradeLetter, g.GradePoints
  FROM tblInternalGrades g WHERE g.CourseId = pCourseId;
  SELECT ss.StudentId, ss.SubjectId, ss.SubjectId AS electiveid,
    (SELECT COUNT(*) FROM tblClassesHeld c WHERE c.SubjectId = ss.SubjectId AND c.SectionId = st.SectionId
       AND c.LabBatch IN (0, st.BatchId) AND (pTillDate IS NULL OR c.HeldDate < pTillDate)) AS HeldCount
  FROM tblStudentSubjects ss
  JOIN tblStudents st ON st.StudentId = ss.StudentId
  WHERE st.CourseId = pCourseId AND st.BranchId = pBranchId AND st.SemesterId = pSemesterId
    AND (pSectionId = 0 OR st.SectionId = pSectionId) AND (pRollNo = '' OR st.RollNo = pRollNo);
  SELECT st.StudentId, c.SubjectId, SUM(a.Present) AS AttendCount
  FROM tblClassAttendance a
  JOIN tblClassesHeld c ON c.ClassId = a.ClassId
  JOIN tblStudents st ON st.StudentId = a.StudentId
  WHERE st.CourseId = pCourseId AND st.BranchId = pBranchId AND st.SemesterId = pSemesterId
    AND (pSectionId = 0 OR st.SectionId = pSectionId) AND (pRollNo = '' OR st.RollNo = pRollNo)
    AND (pTillDate IS NULL OR c.HeldDate < pTillDate)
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
