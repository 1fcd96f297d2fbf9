-- External marks: the batches (admission years) of a course with their regulation, the max and pass
-- marks of a batch per subject type, the exams held (regular/supplementary, month and year, serial
-- number), the marks (one row per student and subject), the failed subjects, the faculty analysis and
-- the grade scales. Marks: -1 = absent, -2 = no external marks. Batches kept in the older
-- per-subject-column layout (MarksLayout 'O') keep their marks in tblOldMarks/tblOldCredits (03-oldmarks.sql).
CREATE TABLE IF NOT EXISTS tblBatches (
  CourseId INT NOT NULL,
  Batch INT NOT NULL,
  Regulation VARCHAR(10) NOT NULL,
  MarksLayout CHAR(1) NOT NULL DEFAULT 'N',
  PRIMARY KEY (CourseId, Batch)
);
-- SubjectType: T theory, L lab, P project, M mini project, V viva, S seminar.
CREATE TABLE IF NOT EXISTS tblBatchMaxMarks (
  CourseId INT NOT NULL,
  Batch INT NOT NULL,
  SubjectType CHAR(1) NOT NULL,
  IntMaxMarks INT NOT NULL,
  ExtMaxMarks INT NOT NULL,
  IntPassMarks INT NOT NULL,
  ExtPassMarks INT NOT NULL,
  TotalPassMarks INT NOT NULL,
  PRIMARY KEY (CourseId, Batch, SubjectType)
);
-- ExamType: R regular, S supplementary. SemesterId is the semester whose marks the exam gives.
CREATE TABLE IF NOT EXISTS tblExamHeld (
  HeldSerialNo INT AUTO_INCREMENT PRIMARY KEY,
  CourseId INT NOT NULL,
  Batch INT NOT NULL,
  SemesterId INT NOT NULL,
  ExamType CHAR(1) NOT NULL,
  HeldMonth INT NOT NULL,
  HeldYear INT NOT NULL,
  UNIQUE KEY (CourseId, Batch, SemesterId, ExamType, HeldMonth, HeldYear)
);
-- A batch's marks table is the view tblExternalMarks<batch> of its rows (uspExternalMarksTable);
-- held_serialno is the exam the row was last written by.
CREATE TABLE IF NOT EXISTS tblExternalMarks (
  Batch INT NOT NULL,
  StudentId INT NOT NULL,
  SemesterId INT NOT NULL,
  SubjectId INT NOT NULL,
  IMarks SMALLINT NULL,
  EMarks SMALLINT NULL,
  Grade VARCHAR(2) NULL,
  Credits DECIMAL(4,1) NULL,
  ShortName VARCHAR(20) NULL,
  Result CHAR(1) NULL,
  held_serialno INT NULL,
  PRIMARY KEY (StudentId, SubjectId),
  KEY (Batch, SemesterId)
);
-- The subjects failed at an exam held (supply marks), with the external marks obtained.
CREATE TABLE IF NOT EXISTS tblSupplyMarks (
  StudentId INT NOT NULL,
  SubjectId INT NOT NULL,
  MarksObtained SMALLINT NULL,
  held_serialno INT NOT NULL,
  PRIMARY KEY (StudentId, SubjectId, held_serialno)
);
-- Old layout: the subjects a student has still to pass, and the marks of the supplementary exams.
CREATE TABLE IF NOT EXISTS tblFailedStudents (
  StudentId INT NOT NULL,
  SubjectId INT NOT NULL,
  Semester INT NOT NULL,
  Regulation VARCHAR(10) NULL,
  SubjectName VARCHAR(50) NULL,
  PRIMARY KEY (StudentId, SubjectId)
);
CREATE TABLE IF NOT EXISTS tblFailedStudentsDetails (
  StudentId INT NOT NULL,
  SubjectId INT NOT NULL,
  HeldMonth INT NOT NULL,
  HeldYear INT NOT NULL,
  MarksObtained SMALLINT NULL,
  PRIMARY KEY (StudentId, SubjectId, HeldMonth, HeldYear)
);
-- Who teaches a subject to a section.
CREATE TABLE IF NOT EXISTS tblSubjectFaculty (
  SubjectId INT NOT NULL,
  SectionId INT NOT NULL,
  EmployeeId INT NOT NULL,
  PRIMARY KEY (SubjectId, SectionId)
);
-- Results per section and subject of a marks semester; AnalysisTable is the batch's analysis table
-- name (its marks table name with Marks replaced by FAnalysis).
CREATE TABLE IF NOT EXISTS tblFacultyAnalysis (
  AnalysisTable VARCHAR(40) NOT NULL,
  SemesterId INT NOT NULL,
  SectionId INT NOT NULL,
  SubjectId INT NOT NULL,
  SubjectName VARCHAR(20) NULL,
  Faculty VARCHAR(100) NULL,
  FacultyId INT NULL,
  NoOfReg INT NULL,
  NoOfAttend INT NULL,
  NoOfPass INT NULL,
  HighMark INT NULL,
  MinMarks INT NULL,
  AvgMarks INT NULL,
  MaxObtainedGrade VARCHAR(2) NULL,
  PRIMARY KEY (AnalysisTable, SemesterId, SectionId, SubjectId)
);
CREATE TABLE IF NOT EXISTS tblExternalGrades (
  CourseId INT NOT NULL,
  Regulation VARCHAR(10) NOT NULL,
  GradeLetter VARCHAR(2) NOT NULL,
  GradePoints DECIMAL(4,1) NOT NULL,
  FromPercent DECIMAL(5,2) NOT NULL,
  ToPercent DECIMAL(5,2) NOT NULL,
  PRIMARY KEY (CourseId, Regulation, GradeLetter)
);

DELIMITER //
CREATE OR REPLACE PROCEDURE uspGetBatches(IN pCourseId INT)
BEGIN
  SELECT DISTINCT Batch AS batch FROM tblBatches WHERE pCourseId = 0 OR CourseId = pCourseId ORDER BY Batch DESC;
END //

-- One row (none when the batch has no max marks): internal max marks of theory and lab, and the
-- external and total pass marks of each subject type.
CREATE OR REPLACE PROCEDURE uspGetMaxMarksByBatch(IN pCourseId INT, IN pBatch INT)
BEGIN
  SELECT COALESCE(MAX(CASE SubjectType WHEN 'T' THEN IntMaxMarks END), 0) AS TMarks,
         COALESCE(MAX(CASE SubjectType WHEN 'L' THEN IntMaxMarks END), 0) AS LMarks,
         COALESCE(MAX(CASE SubjectType WHEN 'T' THEN ExtPassMarks END), 0) AS ExtTheoryPass,
         COALESCE(MAX(CASE SubjectType WHEN 'T' THEN TotalPassMarks END), 0) AS TotalTheoryPass,
         COALESCE(MAX(CASE SubjectType WHEN 'L' THEN ExtPassMarks END), 0) AS ExtLabPass,
         COALESCE(MAX(CASE SubjectType WHEN 'L' THEN TotalPassMarks END), 0) AS TotalLabPass,
         COALESCE(MAX(CASE SubjectType WHEN 'P' THEN ExtPassMarks END), 0) AS ExtProjPass,
         COALESCE(MAX(CASE SubjectType WHEN 'P' THEN TotalPassMarks END), 0) AS TotalProjPass,
         COALESCE(MAX(CASE SubjectType WHEN 'M' THEN ExtPassMarks END), 0) AS ExtMiniProj,
         COALESCE(MAX(CASE SubjectType WHEN 'M' THEN TotalPassMarks END), 0) AS TotalMiniProjPass,
         COALESCE(MAX(CASE SubjectType WHEN 'V' THEN ExtPassMarks END), 0) AS ExtViva,
         COALESCE(MAX(CASE SubjectType WHEN 'V' THEN TotalPassMarks END), 0) AS TotalVivaPass,
         COALESCE(MAX(CASE SubjectType WHEN 'S' THEN ExtPassMarks END), 0) AS ExtSeminar,
         COALESCE(MAX(CASE SubjectType WHEN 'S' THEN TotalPassMarks END), 0) AS TotalSeminarPass
  FROM tblBatchMaxMarks WHERE CourseId = pCourseId AND Batch = pBatch
  GROUP BY CourseId, Batch;
END //

-- The name of a batch's marks table, the view tblExternalMarks<batch> (made when missing).
CREATE OR REPLACE PROCEDURE uspExternalMarksTable(IN pBatch INT, OUT pTableName VARCHAR(40))
BEGIN
  SET pTableName = CONCAT('tblExternalMarks', pBatch);
  SET @sqlMarksView = CONCAT('CREATE VIEW IF NOT EXISTS ', pTableName, ' AS SELECT * FROM tblExternalMarks WHERE Batch = ', pBatch);
  PREPARE stMarksView FROM @sqlMarksView;
  EXECUTE stMarksView;
  DEALLOCATE PREPARE stMarksView;
END //

-- The students of a batch (batch 0: those now in the semester) of a branch (0: all) and section (0: all).
CREATE OR REPLACE PROCEDURE uspFillBatchStudents(IN pCourseId INT, IN pBranchId INT, IN pSemesterId INT, IN pSectionId INT, IN pBatch INT)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmpBatchStudents AS
    SELECT StudentId, RollNo, StudentName, SectionId FROM tblStudents
    WHERE CourseId = pCourseId AND (pBranchId = 0 OR BranchId = pBranchId) AND (pSectionId = 0 OR SectionId = pSectionId)
      AND IF(pBatch = 0, SemesterId = pSemesterId, Batch = pBatch);
END //

-- The subjects of a branch's marks semester in the batch's regulation, with the batch's max and pass
-- marks of their type and the faculty of the section (the first section's when section is 0).
CREATE OR REPLACE PROCEDURE uspFillBatchSubjects(IN pCourseId INT, IN pBranchId INT, IN pSectionId INT, IN pMarksSemester INT, IN pBatch INT)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmpBatchSubjects AS
    SELECT s.SubjectId, s.SubjectCode, s.SubjectName, s.ShortForm, s.SubjectType, s.DisplayOrder AS displayorder,
           s.Credits AS credits, s.Regulation AS regulation,
           COALESCE(m.IntMaxMarks, 0) AS intmaxmarks, COALESCE(m.ExtMaxMarks, 0) AS extmaxmarks,
           COALESCE(m.IntPassMarks, 0) AS intpassmarks, COALESCE(m.ExtPassMarks, 0) AS extpassmarks,
           COALESCE(m.TotalPassMarks, 0) AS totalpassmarks,
           COALESCE((SELECT e.EmployeeName FROM tblSubjectFaculty f JOIN tblEmployees e ON e.EmployeeId = f.EmployeeId
                     WHERE f.SubjectId = s.SubjectId AND (pSectionId = 0 OR f.SectionId = pSectionId)
                     ORDER BY f.SectionId LIMIT 1), '-') AS Faculty
    FROM tblSubjects s
    JOIN tblBatches b ON b.CourseId = s.CourseId AND b.Batch = pBatch AND b.Regulation = s.Regulation
    LEFT JOIN tblBatchMaxMarks m ON m.CourseId = s.CourseId AND m.Batch = pBatch AND m.SubjectType = s.SubjectType
    WHERE s.CourseId = pCourseId AND s.BranchId = pBranchId AND s.SemesterId = pMarksSemester;
END //

-- Marks entry of a batch's marks semester; pType '' (regular/supply marks), 'M' (supply marks) or
-- 'G' (grades). Tables:
--  0 students {StudentId, RollNo, StudentName, SectionId};
--  1 subjects {SubjectId, SubjectCode, ShortForm, SubjectType, displayorder, credits, extmaxmarks, pass marks, ...};
--  old layout ('O', pType ''): 2 the subjects with their Faculty; 3 {TMarks, LMarks}; 4 the marks
--  cells {StudentId, ExamType, ColumnName, Value}; 5 the credits cells (CAPAdminDAL makes 4 and 5 one
--  column per subject, or drops them when there are none);
--  otherwise: 2 the marks rows of the batch's semester (for 'M': the max/pass marks per subject type);
--  3 the marks of the students (for 'M': the marks rows of the batch's semester with SubjectType);
--  4 the exams held {heldserialno, examtype, heldmonth, heldyear, SubjectType, ExtMarks} (no exam
--  changes a subject type's max marks: SubjectType and ExtMarks are empty).
CREATE OR REPLACE PROCEDURE uspGetExamRegisteredStudents(IN pCourseId INT, IN pBranchId INT, IN pSemesterId INT, IN pSectionId INT,
  IN pMarksSemester INT, IN pBatch INT, IN pType CHAR(1), OUT pTableName VARCHAR(40))
BEGIN
  DECLARE vLayout CHAR(1) DEFAULT 'N';
  SELECT MarksLayout INTO vLayout FROM tblBatches WHERE CourseId = pCourseId AND Batch = pBatch;
  CALL uspExternalMarksTable(pBatch, pTableName);
  CALL uspFillBatchStudents(pCourseId, pBranchId, pSemesterId, pSectionId, pBatch);
  CALL uspFillBatchSubjects(pCourseId, pBranchId, pSectionId, pMarksSemester, pBatch);
  SELECT StudentId, RollNo, StudentName, SectionId FROM tmpBatchStudents ORDER BY RollNo;
  SELECT * FROM tmpBatchSubjects ORDER BY displayorder, SubjectId;
  IF vLayout = 'O' AND pType = '' THEN
    SELECT SubjectId, SubjectCode, ShortForm, SubjectType, credits AS Credits, Faculty FROM tmpBatchSubjects ORDER BY displayorder, SubjectId;
    SELECT COALESCE(MAX(CASE SubjectType WHEN 'T' THEN IntMaxMarks END), 0) AS TMarks,
           COALESCE(MAX(CASE SubjectType WHEN 'L' THEN IntMaxMarks END), 0) AS LMarks
    FROM tblBatchMaxMarks WHERE CourseId = pCourseId AND Batch = pBatch;
    SELECT m.StudentId, m.ExamType, m.ColumnName, m.Marks AS Value FROM tblOldMarks m JOIN tmpBatchStudents s ON s.StudentId = m.StudentId
      WHERE m.SemesterId = pMarksSemester;
    SELECT c.StudentId, c.ExamType, c.ColumnName, c.Credits AS Value FROM tblOldCredits c JOIN tmpBatchStudents s ON s.StudentId = c.StudentId
      WHERE c.SemesterId = pMarksSemester;
  ELSE
    IF pType = 'M' THEN
      SELECT SubjectType, IntMaxMarks, ExtMaxMarks, IntPassMarks, ExtPassMarks, TotalPassMarks FROM tblBatchMaxMarks
        WHERE CourseId = pCourseId AND Batch = pBatch;
      SELECT m.*, s.SubjectType FROM tblExternalMarks m JOIN tblSubjects s ON s.SubjectId = m.SubjectId
        WHERE m.Batch = pBatch AND m.SemesterId = pMarksSemester;
    ELSE
      SELECT * FROM tblExternalMarks WHERE Batch = pBatch AND SemesterId = pMarksSemester;
      SELECT m.SubjectId, m.StudentId, m.IMarks, m.EMarks, m.Grade AS grade, m.Credits, m.Result, m.held_serialno
        FROM tblExternalMarks m JOIN tmpBatchStudents s ON s.StudentId = m.StudentId
        WHERE m.Batch = pBatch AND m.SemesterId = pMarksSemester;
    END IF;
    SELECT HeldSerialNo AS heldserialno, ExamType AS examtype, HeldMonth AS heldmonth, HeldYear AS heldyear,
           CAST(NULL AS CHAR(1)) AS SubjectType, CAST(NULL AS SIGNED) AS ExtMarks
    FROM tblExamHeld WHERE CourseId = pCourseId AND Batch = pBatch AND SemesterId = pMarksSemester
    ORDER BY HeldYear, HeldMonth, HeldSerialNo;
  END IF;
  DROP TEMPORARY TABLE tmpBatchStudents;
  DROP TEMPORARY TABLE tmpBatchSubjects;
END //

-- Records an exam held ('' when done).
CREATE OR REPLACE PROCEDURE uspSaveExamHeldMonthYear(IN pCourseId INT, IN pBatch INT, IN pSemesterId INT, IN pExamType CHAR(1),
  IN pHeldMonth INT, IN pHeldYear INT)
BEGIN
  INSERT IGNORE INTO tblExamHeld (CourseId, Batch, SemesterId, ExamType, HeldMonth, HeldYear)
    VALUES (pCourseId, pBatch, pSemesterId, pExamType, pHeldMonth, pHeldYear);
  SELECT '' AS Message;
END //

CREATE OR REPLACE PROCEDURE uspInsertExternalMarks(IN pBatch INT, IN pStudentId INT, IN pSemesterId INT, IN pSubjectId INT,
  IN pIMarks SMALLINT, IN pEMarks SMALLINT, IN pGrade VARCHAR(2), IN pCredits DECIMAL(4,1), IN pShortName VARCHAR(20),
  IN pResult CHAR(1), IN pHeldSerialNo INT)
BEGIN
  INSERT INTO tblExternalMarks (Batch, StudentId, SemesterId, SubjectId, IMarks, EMarks, Grade, Credits, ShortName, Result, held_serialno)
  VALUES (pBatch, pStudentId, pSemesterId, pSubjectId, pIMarks, pEMarks, pGrade, pCredits, pShortName, pResult, pHeldSerialNo);
END //

CREATE OR REPLACE PROCEDURE uspInsertSupplyMarks(IN pStudentId INT, IN pSubjectId INT, IN pMarksObtained SMALLINT, IN pHeldSerialNo INT)
BEGIN
  REPLACE INTO tblSupplyMarks (StudentId, SubjectId, MarksObtained, held_serialno) VALUES (pStudentId, pSubjectId, pMarksObtained, pHeldSerialNo);
END //

-- Marks of a batch's marks semester for the faculty analysis. Tables: 0 students {SectionId, RollNo,
-- StudentId, StudentName}; 1 marks {StudentId, SubjectId, IMarks, EMarks, Total, result, grade, Credits}
-- (from the old layout too); 2 subjects {SubjectId, ShortForm, regulation, ...}; 3 the exams held;
-- 4 the course's semesters {SemesterId, SemesterName}; 5 the faculty {SubjectId, SectionName (the
-- section id), employeeid, EmployeeName}.
CREATE OR REPLACE PROCEDURE uspGetExternalMarksForAnalysis(IN pCourseId INT, IN pBranchId INT, IN pMarksSemester INT, IN pSemesterId INT,
  IN pBatch INT, OUT pTableName VARCHAR(40))
BEGIN
  CALL uspExternalMarksTable(pBatch, pTableName);
  CALL uspFillBatchStudents(pCourseId, pBranchId, pSemesterId, 0, pBatch);
  CALL uspFillBatchSubjects(pCourseId, pBranchId, 0, pMarksSemester, pBatch);
  SELECT SectionId, RollNo, StudentId, StudentName FROM tmpBatchStudents ORDER BY RollNo;
  SELECT m.StudentId, m.SubjectId, m.IMarks, m.EMarks, GREATEST(COALESCE(m.IMarks, 0), 0) + GREATEST(COALESCE(m.EMarks, 0), 0) AS Total,
         m.Result AS result, m.Grade AS grade, m.Credits
    FROM tblExternalMarks m JOIN tmpBatchStudents s ON s.StudentId = m.StudentId
    WHERE m.Batch = pBatch AND m.SemesterId = pMarksSemester
  UNION ALL
  SELECT o.StudentId, o.SubjectId, o.IMarks, o.EMarks, GREATEST(COALESCE(o.IMarks, 0), 0) + GREATEST(COALESCE(o.EMarks, 0), 0),
         IF(o.Credits > 0, 'P', 'F'), NULL, o.Credits
    FROM (SELECT m.StudentId, CAST(SUBSTRING_INDEX(SUBSTRING_INDEX(m.ColumnName, '_', 2), '_', -1) AS INT) AS SubjectId,
                 MAX(IF(m.ExamType = 'I', m.Marks, NULL)) AS IMarks, MAX(IF(m.ExamType = 'E', m.Marks, NULL)) AS EMarks,
                 (SELECT MAX(c.Credits) FROM tblOldCredits c WHERE c.StudentId = m.StudentId AND c.SemesterId = m.SemesterId
                    AND c.ColumnName = m.ColumnName) AS Credits
          FROM tblOldMarks m JOIN tmpBatchStudents s ON s.StudentId = m.StudentId
          WHERE m.SemesterId = pMarksSemester GROUP BY m.StudentId, m.SemesterId, m.ColumnName) o;
  SELECT * FROM tmpBatchSubjects ORDER BY displayorder, SubjectId;
  SELECT HeldSerialNo AS heldserialno, ExamType AS examtype, HeldMonth AS heldmonth, HeldYear AS heldyear
    FROM tblExamHeld WHERE CourseId = pCourseId AND Batch = pBatch AND SemesterId = pMarksSemester ORDER BY HeldYear, HeldMonth;
  SELECT SemesterId, SemesterName FROM tblSemesters WHERE CourseId = pCourseId ORDER BY SemesterId;
  SELECT f.SubjectId, f.SectionId AS SectionName, f.EmployeeId AS employeeid, e.EmployeeName
    FROM tblSubjectFaculty f JOIN tblEmployees e ON e.EmployeeId = f.EmployeeId
    JOIN tmpBatchSubjects s ON s.SubjectId = f.SubjectId;
  DROP TEMPORARY TABLE tmpBatchStudents;
  DROP TEMPORARY TABLE tmpBatchSubjects;
END //

CREATE OR REPLACE PROCEDURE uspDeleteFacultyAnalysis(IN pAnalysisTable VARCHAR(40), IN pSemesterId INT)
BEGIN
  DELETE FROM tblFacultyAnalysis WHERE AnalysisTable = pAnalysisTable AND SemesterId = pSemesterId;
END //

CREATE OR REPLACE PROCEDURE uspInsertFacultyAnalysis(IN pAnalysisTable VARCHAR(40), IN pSemesterId INT, IN pSectionId INT, IN pSubjectId INT,
  IN pSubjectName VARCHAR(20), IN pFaculty VARCHAR(100), IN pFacultyId INT, IN pNoOfReg INT, IN pNoOfAttend INT, IN pNoOfPass INT,
  IN pHighMark INT, IN pMinMarks INT, IN pAvgMarks INT, IN pMaxObtainedGrade VARCHAR(2))
BEGIN
  INSERT INTO tblFacultyAnalysis (AnalysisTable, SemesterId, SectionId, SubjectId, SubjectName, Faculty, FacultyId, NoOfReg, NoOfAttend,
    NoOfPass, HighMark, MinMarks, AvgMarks, MaxObtainedGrade)
  VALUES (pAnalysisTable, pSemesterId, pSectionId, pSubjectId, pSubjectName, pFaculty, pFacultyId, pNoOfReg, pNoOfAttend,
    pNoOfPass, pHighMark, pMinMarks, pAvgMarks, pMaxObtainedGrade);
END //

CREATE OR REPLACE PROCEDURE uspGetExternalGrades(IN pCourseId INT, IN pRegulation VARCHAR(10))
BEGIN
  SELECT GradeLetter AS gradeletter, GradePoints AS gradepoints, FromPercent AS frompercent, ToPercent AS topercent
  FROM tblExternalGrades WHERE CourseId = pCourseId AND Regulation = pRegulation ORDER BY GradePoints DESC;
END //

-- Deletes the marks a branch's students got at an exam held (and the exam when no marks are left);
-- '' when done.
CREATE OR REPLACE PROCEDURE uspDeleteExternalMarks(IN pCourseId INT, IN pBranchId INT, IN pSemesterId INT, IN pBatch INT,
  IN pHeldMonth INT, IN pHeldYear INT, IN pUserId INT, IN pExamType CHAR(1))
BEGIN
  DECLARE vSerialNo INT DEFAULT NULL;
  SELECT HeldSerialNo INTO vSerialNo FROM tblExamHeld WHERE CourseId = pCourseId AND Batch = pBatch AND SemesterId = pSemesterId
    AND ExamType = pExamType AND HeldMonth = pHeldMonth AND HeldYear = pHeldYear;
  DELETE m FROM tblExternalMarks m JOIN tblStudents s ON s.StudentId = m.StudentId
    WHERE m.held_serialno = vSerialNo AND s.BranchId = pBranchId;
  DELETE m FROM tblSupplyMarks m JOIN tblStudents s ON s.StudentId = m.StudentId
    WHERE m.held_serialno = vSerialNo AND s.BranchId = pBranchId;
  IF NOT EXISTS (SELECT 1 FROM tblExternalMarks WHERE held_serialno = vSerialNo)
     AND NOT EXISTS (SELECT 1 FROM tblSupplyMarks WHERE held_serialno = vSerialNo) THEN
    DELETE FROM tblExamHeld WHERE HeldSerialNo = vSerialNo;
  END IF;
  INSERT INTO tblecaphistory (Module, Action, UserId, ActionDate) VALUES ('E', 'D', pUserId, UTC_TIMESTAMP() + INTERVAL 330 MINUTE);
  SELECT '' AS Message;
END //

-- Old layout: the subjects of the saved columns are taken off the students' failed list, before the
-- failed ones are added again.
CREATE OR REPLACE PROCEDURE uspDeleteFailedStudent(IN pStudentId INT, IN pSubjectId INT)
BEGIN
  DELETE FROM tblFailedStudents WHERE StudentId = pStudentId AND SubjectId = pSubjectId;
END //

CREATE OR REPLACE PROCEDURE uspInsertFailedStudent(IN pStudentId INT, IN pSubjectId INT, IN pSemester INT, IN pRegulation VARCHAR(10),
  IN pSubjectName VARCHAR(50))
BEGIN
  REPLACE INTO tblFailedStudents (StudentId, SubjectId, Semester, Regulation, SubjectName)
  VALUES (pStudentId, pSubjectId, pSemester, pRegulation, pSubjectName);
END //

-- Old layout: one marks value ('I'/'E') or credits value of a student's subject column (NULL: none);
-- semester 0: the semester of the column's subject.
CREATE OR REPLACE FUNCTION fnOldColumnSemester(pSemesterId INT, pColumnName VARCHAR(50)) RETURNS INT
READS SQL DATA
BEGIN
  IF pSemesterId > 0 THEN
    RETURN pSemesterId;
  END IF;
  RETURN (SELECT SemesterId FROM tblSubjects WHERE SubjectId = CAST(SUBSTRING_INDEX(SUBSTRING_INDEX(pColumnName, '_', 2), '_', -1) AS INT));
END //

CREATE OR REPLACE PROCEDURE uspSaveOldMarks(IN pStudentId INT, IN pSemesterId INT, IN pExamType CHAR(1), IN pColumnName VARCHAR(50),
  IN pMarks SMALLINT)
BEGIN
  DECLARE vSemesterId INT DEFAULT fnOldColumnSemester(pSemesterId, pColumnName);
  DELETE FROM tblOldMarks WHERE StudentId = pStudentId AND SemesterId = vSemesterId AND ExamType = pExamType AND ColumnName = pColumnName;
  IF pMarks IS NOT NULL THEN
    INSERT INTO tblOldMarks (StudentId, SemesterId, ExamType, ColumnName, Marks) VALUES (pStudentId, vSemesterId, pExamType, pColumnName, pMarks);
  END IF;
END //

CREATE OR REPLACE PROCEDURE uspSaveOldCredits(IN pStudentId INT, IN pSemesterId INT, IN pColumnName VARCHAR(50), IN pCredits SMALLINT)
BEGIN
  DECLARE vSemesterId INT DEFAULT fnOldColumnSemester(pSemesterId, pColumnName);
  DELETE FROM tblOldCredits WHERE StudentId = pStudentId AND SemesterId = vSemesterId AND ColumnName = pColumnName;
  IF pCredits IS NOT NULL THEN
    INSERT INTO tblOldCredits (StudentId, SemesterId, ExamType, ColumnName, Credits) VALUES (pStudentId, vSemesterId, 'E', pColumnName, pCredits);
  END IF;
END //

-- Old layout: the supplementary exam marks of failed subjects (held month and year).
CREATE OR REPLACE PROCEDURE uspDeleteFailedStudentDetails(IN pStudentId INT, IN pSubjectId INT, IN pHeldMonth INT, IN pHeldYear INT)
BEGIN
  DELETE FROM tblFailedStudentsDetails WHERE StudentId = pStudentId AND SubjectId = pSubjectId AND HeldMonth = pHeldMonth AND HeldYear = pHeldYear;
END //

CREATE OR REPLACE PROCEDURE uspInsertFailedStudentDetails(IN pStudentId INT, IN pSubjectId INT, IN pHeldMonth INT, IN pHeldYear INT,
  IN pMarksObtained SMALLINT)
BEGIN
  REPLACE INTO tblFailedStudentsDetails (StudentId, SubjectId, HeldMonth, HeldYear, MarksObtained)
  VALUES (pStudentId, pSubjectId, pHeldMonth, pHeldYear, pMarksObtained);
END //

-- Old layout import: the batch's (batch 0: the semester's) students {RollNo, StudentId} and the marks
-- semester's subjects {SubjectCode, SubjectType, ShortForm, SubjectId}.
CREATE OR REPLACE PROCEDURE uspGetStudentsMarks(IN pCourseId INT, IN pBranchId INT, IN pSemesterId INT, IN pMarksSemester INT, IN pBatch INT)
BEGIN
  CALL uspFillBatchStudents(pCourseId, pBranchId, pSemesterId, 0, pBatch);
  CALL uspFillBatchSubjects(pCourseId, pBranchId, 0, pMarksSemester, pBatch);
  SELECT RollNo, StudentId, StudentName FROM tmpBatchStudents ORDER BY RollNo;
  SELECT SubjectCode, SubjectType, ShortForm, SubjectId, credits AS Credits FROM tmpBatchSubjects ORDER BY displayorder, SubjectId;
  DROP TEMPORARY TABLE tmpBatchStudents;
  DROP TEMPORARY TABLE tmpBatchSubjects;
END //

-- The supplementary attempts of a batch's (batch 0: the semester's) students in a marks semester's
-- subjects, at one exam held (month and year 0: all): the failed subjects of each exam held and the
-- old layout's supplementary marks. ObtainedMarks is NA when no marks were obtained (absent).
CREATE OR REPLACE PROCEDURE uspGetStudentsSupplyDetails(IN pCourseId INT, IN pBranchId INT, IN pSemesterId INT, IN pMarksSemester INT,
  IN pBatch INT, IN pHeldMonth INT, IN pHeldYear INT)
BEGIN
  CALL uspFillBatchStudents(pCourseId, pBranchId, pSemesterId, 0, pBatch);
  SELECT a.StudentId, a.SubjectId, sub.ShortForm, a.HeldMonth, a.HeldYear,
         CONCAT(DATE_FORMAT(MAKEDATE(a.HeldYear, 1) + INTERVAL (a.HeldMonth - 1) MONTH, '%b'), '-', a.HeldYear) AS MonthAndYear,
         IF(a.MarksObtained >= 0, CAST(a.MarksObtained AS CHAR), 'NA') AS ObtainedMarks
  FROM (SELECT m.StudentId, m.SubjectId, h.HeldMonth, h.HeldYear, m.MarksObtained
          FROM tblSupplyMarks m JOIN tblExamHeld h ON h.HeldSerialNo = m.held_serialno
        UNION ALL
        SELECT StudentId, SubjectId, HeldMonth, HeldYear, MarksObtained FROM tblFailedStudentsDetails) a
  JOIN tmpBatchStudents st ON st.StudentId = a.StudentId
  JOIN tblSubjects sub ON sub.SubjectId = a.SubjectId AND sub.SemesterId = pMarksSemester
  WHERE (pHeldMonth = 0 OR a.HeldMonth = pHeldMonth) AND (pHeldYear = 0 OR a.HeldYear = pHeldYear)
  ORDER BY a.StudentId, sub.DisplayOrder, a.SubjectId, a.HeldYear, a.HeldMonth;
  DROP TEMPORARY TABLE tmpBatchStudents;
END //
DELIMITER ;
