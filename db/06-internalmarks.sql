-- Internal marks: the internal exams of a course and semester, their max marks, the marks of each
-- student per exam and subject, and the exam cell's history of deletions.
-- Marks: -1 = absent. ExamId -2 holds a student's final internal marks of a subject.
CREATE TABLE IF NOT EXISTS tblInternalExams (
  ExamId INT PRIMARY KEY,
  CourseId INT NOT NULL,
  SemesterId INT NOT NULL,
  ExamName VARCHAR(50) NOT NULL,
  InternalId INT NOT NULL DEFAULT 1,
  InternalType CHAR(1) NOT NULL DEFAULT 'M',
  SequenceOrder INT NOT NULL DEFAULT 0
);
-- Max marks of an exam of a course for theory and lab subjects, and the pass marks (ExamId -2: the
-- final internal marks).
CREATE TABLE IF NOT EXISTS tblInternalMaxMarks (
  CourseId INT NOT NULL,
  ExamId INT NOT NULL,
  TheoryMarks INT NOT NULL,
  LabMarks INT NOT NULL,
  PassMarks INT NULL,
  PRIMARY KEY (CourseId, ExamId)
);
CREATE TABLE IF NOT EXISTS tblInternalMarks (
  RollNo VARCHAR(20) NOT NULL,
  ExamId INT NOT NULL,
  SubjectId INT NOT NULL,
  Marks DOUBLE NOT NULL,
  PRIMARY KEY (RollNo, ExamId, SubjectId)
);
-- The exam cell's history: module ('I' internal, 'E' external marks), action ('D' = delete), who and when (Indian time).
CREATE TABLE IF NOT EXISTS tblecaphistory (
  Module CHAR(1) NOT NULL,
  Action CHAR(1) NOT NULL,
  UserId INT NOT NULL,
  ActionDate DATETIME NOT NULL
);
-- Hostellers (the reports can show only them): hostel and room; NULL for day scholars.
ALTER TABLE tblStudents ADD COLUMN IF NOT EXISTS HostelName VARCHAR(50) NULL;
ALTER TABLE tblStudents ADD COLUMN IF NOT EXISTS RoomNo VARCHAR(10) NULL;

DELIMITER //
CREATE OR REPLACE FUNCTION ufngetindiantime() RETURNS DATETIME NOT DETERMINISTIC
BEGIN
  RETURN UTC_TIMESTAMP() + INTERVAL 330 MINUTE;
END //

CREATE OR REPLACE PROCEDURE uspGetInternalExams(IN p_CourseId INT, IN p_SemesterId INT)
BEGIN
  SELECT ExamId, ExamName, InternalId, InternalType, SequenceOrder FROM tblInternalExams
  WHERE CourseId = p_CourseId AND SemesterId = p_SemesterId ORDER BY SequenceOrder, ExamId;
END //

CREATE OR REPLACE PROCEDURE uspGetSemesterSubjects(IN p_CourseId INT, IN p_BranchId INT, IN p_SemesterId INT)
BEGIN
  SELECT SubjectId, SubjectCode, SubjectName, ShortForm, SubjectType, Credits FROM tblSubjects
  WHERE CourseId = p_CourseId AND BranchId = p_BranchId AND SemesterId = p_SemesterId ORDER BY DisplayOrder, SubjectId;
END //

-- Marks entry of one exam for a class (section 0: all sections): subjects; students; their marks
-- with one column per SubjectCode (250 = absent); the exam's max marks; the final marks already
-- given to these students (entry is closed then); the latest deletions.
CREATE OR REPLACE PROCEDURE uspGetInternalMarksEntry(IN p_CourseId INT, IN p_BranchId INT, IN p_SemesterId INT,
  IN p_SectionId INT, IN p_ExamId INT, OUT p_TableName VARCHAR(50))
BEGIN
  DECLARE v_cols TEXT;
  SET p_TableName = 'tblInternalMarks';
  SELECT SubjectId, SubjectCode, SubjectName, ShortForm, SubjectType FROM tblSubjects
  WHERE CourseId = p_CourseId AND BranchId = p_BranchId AND SemesterId = p_SemesterId ORDER BY DisplayOrder, SubjectId;
  SELECT StudentId, RollNo, StudentName FROM tblStudents
  WHERE CourseId = p_CourseId AND BranchId = p_BranchId AND SemesterId = p_SemesterId AND (p_SectionId = 0 OR SectionId = p_SectionId)
  ORDER BY RollNo;
  SELECT GROUP_CONCAT(CONCAT('MAX(IF(m.SubjectId=', SubjectId, ',IF(m.Marks<0,250,m.Marks),NULL)) AS `', REPLACE(SubjectCode, '`', ''), '`')
    ORDER BY DisplayOrder, SubjectId) INTO v_cols
  FROM tblSubjects WHERE CourseId = p_CourseId AND BranchId = p_BranchId AND SemesterId = p_SemesterId;
  PREPARE stmt FROM CONCAT('SELECT m.RollNo', IFNULL(CONCAT(',', v_cols), ''),
    ' FROM tblInternalMarks m JOIN tblStudents s ON s.RollNo = m.RollNo WHERE m.ExamId = ? AND s.CourseId = ? AND s.BranchId = ?',
    ' AND s.SemesterId = ? AND (? = 0 OR s.SectionId = ?) GROUP BY m.RollNo');
  EXECUTE stmt USING p_ExamId, p_CourseId, p_BranchId, p_SemesterId, p_SectionId, p_SectionId;
  DEALLOCATE PREPARE stmt;
  SELECT TheoryMarks, LabMarks, PassMarks FROM tblInternalMaxMarks WHERE CourseId = p_CourseId AND ExamId = p_ExamId;
  SELECT m.RollNo, m.SubjectId, m.Marks FROM tblInternalMarks m JOIN tblStudents s ON s.RollNo = m.RollNo
  WHERE m.ExamId = -2 AND p_ExamId <> -2 AND s.CourseId = p_CourseId AND s.BranchId = p_BranchId AND s.SemesterId = p_SemesterId
    AND (p_SectionId = 0 OR s.SectionId = p_SectionId);
  SELECT Module, Action, UserId, ActionDate FROM tblecaphistory WHERE Module = 'I' ORDER BY ActionDate DESC LIMIT 5;
END //

-- Marks of one exam for a class (section 0: all sections): subjects; students (hostel and room,
-- '-' for day scholars); the exam's max and pass marks; the marks, one row per student and subject.
CREATE OR REPLACE PROCEDURE uspGetInternalMarks(IN p_CourseId INT, IN p_BranchId INT, IN p_SemesterId INT,
  IN p_SectionId INT, IN p_ExamId INT)
BEGIN
  SELECT SubjectId, SubjectType, ShortForm, SubjectCode, SubjectName FROM tblSubjects
  WHERE CourseId = p_CourseId AND BranchId = p_BranchId AND SemesterId = p_SemesterId ORDER BY DisplayOrder, SubjectId;
  SELECT StudentId, RollNo, StudentName, IFNULL(HostelName, '') AS hostelname, IFNULL(RoomNo, '-') AS roomno FROM tblStudents
  WHERE CourseId = p_CourseId AND BranchId = p_BranchId AND SemesterId = p_SemesterId AND (p_SectionId = 0 OR SectionId = p_SectionId)
  ORDER BY RollNo;
  SELECT TheoryMarks, LabMarks, PassMarks FROM tblInternalMaxMarks WHERE CourseId = p_CourseId AND ExamId = p_ExamId;
  SELECT m.SubjectId, m.RollNo, m.Marks FROM tblInternalMarks m
  JOIN tblStudents s ON s.RollNo = m.RollNo
  JOIN tblSubjects b ON b.SubjectId = m.SubjectId AND b.CourseId = p_CourseId AND b.BranchId = p_BranchId AND b.SemesterId = p_SemesterId
  WHERE m.ExamId = p_ExamId AND s.CourseId = p_CourseId AND s.BranchId = p_BranchId AND s.SemesterId = p_SemesterId
    AND (p_SectionId = 0 OR s.SectionId = p_SectionId);
END //

-- Stores one imported mark when the roll number is a student of the class.
CREATE OR REPLACE PROCEDURE uspImportInternalMark(IN p_CourseId INT, IN p_BranchId INT, IN p_SemesterId INT,
  IN p_SectionId INT, IN p_ExamId INT, IN p_RollNo VARCHAR(20), IN p_SubjectId INT, IN p_Marks DOUBLE)
BEGIN
  IF EXISTS (SELECT 1 FROM tblStudents WHERE RollNo = p_RollNo AND CourseId = p_CourseId AND BranchId = p_BranchId
      AND SemesterId = p_SemesterId AND (p_SectionId = 0 OR SectionId = p_SectionId)) THEN
    DELETE FROM tblInternalMarks WHERE RollNo = p_RollNo AND ExamId = p_ExamId AND SubjectId = p_SubjectId;
    INSERT INTO tblInternalMarks (RollNo, ExamId, SubjectId, Marks) VALUES (p_RollNo, p_ExamId, p_SubjectId, p_Marks);
  END IF;
END //
DELIMITER ;
