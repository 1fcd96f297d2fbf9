-- Internal marks reports and the marks SMS to parents: the GSM modem's settings and the marks of an
-- exam per student with the parents' mobile numbers.
CREATE TABLE IF NOT EXISTS tblModemSettings (
  Port INT NOT NULL,
  BaudRate INT NOT NULL,
  TimeOut INT NOT NULL
);
INSERT INTO tblModemSettings (Port, BaudRate, TimeOut) SELECT 1, 9600, 300 FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM tblModemSettings);

DELIMITER //
CREATE OR REPLACE PROCEDURE uspGetModemData()
BEGIN
  SELECT Port, BaudRate, TimeOut FROM tblModemSettings LIMIT 1;
END //

-- The students of a class (section 0: all sections) who have marks in the exam: StudentId, RollNo,
-- StudentName, the parents' mobile numbers, then one column per subject (ShortForm; 'A' = absent).
CREATE OR REPLACE PROCEDURE uspGetMarksForSMS(IN p_CourseId INT, IN p_BranchId INT, IN p_SemesterId INT,
  IN p_SectionId INT, IN p_ExamId INT)
BEGIN
  DECLARE v_cols TEXT;
  SELECT GROUP_CONCAT(CONCAT('MAX(IF(m.SubjectId=', SubjectId, ',IF(m.Marks<0,''A'',CAST(m.Marks AS CHAR)),NULL)) AS `', REPLACE(ShortForm, '`', ''), '`')
    ORDER BY DisplayOrder, SubjectId) INTO v_cols
  FROM tblSubjects WHERE CourseId = p_CourseId AND BranchId = p_BranchId AND SemesterId = p_SemesterId;
  PREPARE stmt FROM CONCAT('SELECT s.StudentId, s.RollNo, s.StudentName, s.FatherMobileNumber, s.MotherMobileNumber', IFNULL(CONCAT(',', v_cols), ''),
    ' FROM tblStudents s JOIN tblInternalMarks m ON m.RollNo = s.RollNo WHERE m.ExamId = ? AND s.CourseId = ? AND s.BranchId = ?',
    ' AND s.SemesterId = ? AND (? = 0 OR s.SectionId = ?) GROUP BY s.StudentId, s.RollNo, s.StudentName, s.FatherMobileNumber, s.MotherMobileNumber ORDER BY s.RollNo');
  EXECUTE stmt USING p_ExamId, p_CourseId, p_BranchId, p_SemesterId, p_SectionId, p_SectionId;
  DEALLOCATE PREPARE stmt;
END //
DELIMITER ;
