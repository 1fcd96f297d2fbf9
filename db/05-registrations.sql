-- Exam registrations: regulations, exams of a semester, the subjects students registered for, the
-- exam time table, and the receipts of the fees (and fines) paid for them.
CREATE TABLE IF NOT EXISTS tblRegulations (
  CourseId INT NOT NULL,
  Regulation VARCHAR(10) NOT NULL,
  PRIMARY KEY (CourseId, Regulation)
);
-- One exam of a semester. ExamType: R = regular, S = special, Y = supply.
CREATE TABLE IF NOT EXISTS tblExamSemesters (
  SlNo INT PRIMARY KEY,
  SemesterId INT NOT NULL,
  ExamType CHAR(1) NOT NULL,
  HeldMonth INT NOT NULL,
  HeldYear INT NOT NULL
);
CREATE TABLE IF NOT EXISTS tblExamRegistrations (
  SlNo INT NOT NULL,
  StudentId INT NOT NULL,
  SubjectId INT NOT NULL,
  PRIMARY KEY (SlNo, StudentId, SubjectId)
);
CREATE TABLE IF NOT EXISTS tblExamTimeTable (
  SlNo INT NOT NULL,
  SubjectId INT NOT NULL,
  EDate DATE NOT NULL,
  ETime VARCHAR(30) NOT NULL,
  PRIMARY KEY (SlNo, SubjectId)
);
CREATE TABLE IF NOT EXISTS tblEmployees (
  EmployeeId INT PRIMARY KEY,
  EmployeeName VARCHAR(100) NOT NULL
);
-- DayReceiptNo numbers the receipts of a day; EnteredBy is the employee who took the fees.
CREATE TABLE IF NOT EXISTS tblExamReceipts (
  ReceiptId INT PRIMARY KEY,
  DayReceiptNo INT NOT NULL,
  ReceiptDate DATE NOT NULL,
  StudentId INT NOT NULL,
  ReceiptAmount DECIMAL(10,2) NOT NULL,
  EnteredBy INT NOT NULL
);
-- The fee and fine of one receipt paid for one exam (RefSerialNo = tblExamSemesters.SlNo).
CREATE TABLE IF NOT EXISTS tblExamReceiptDetails (
  ReceiptId INT NOT NULL,
  RefSerialNo INT NOT NULL,
  Amount DECIMAL(10,2) NOT NULL,
  FineAmount DECIMAL(10,2) NULL,
  PRIMARY KEY (ReceiptId, RefSerialNo)
);

DELIMITER //
-- The latest exam (by held month and year) of the given type for a semester.
CREATE OR REPLACE FUNCTION fnLatestExam(pSemesterId INT, pExamType CHAR(1)) RETURNS INT
READS SQL DATA
BEGIN
  RETURN (SELECT SlNo FROM tblExamSemesters WHERE SemesterId = pSemesterId AND ExamType = pExamType
          ORDER BY HeldYear DESC, HeldMonth DESC, SlNo DESC LIMIT 1);
END //

CREATE OR REPLACE PROCEDURE uspGetRegulations(IN pCourseId INT)
BEGIN
  SELECT Regulation FROM tblRegulations WHERE CourseId = pCourseId ORDER BY Regulation;
END //

-- Students registered for one subject in the latest exam of the type.
CREATE OR REPLACE PROCEDURE uspGetExamRegisteredStudentsBySubject(IN pSubjectId INT, IN pExamType CHAR(1))
BEGIN
  SELECT st.RollNo, st.StudentName
  FROM tblSubjects s
  JOIN tblExamRegistrations r ON r.SubjectId = s.SubjectId AND r.SlNo = fnLatestExam(s.SemesterId, pExamType)
  JOIN tblStudents st ON st.StudentId = r.StudentId
  WHERE s.SubjectId = pSubjectId
  ORDER BY st.RollNo;
END //

-- The semester's subjects with their date and time in the exam time table, and the students'
-- registrations to them, in the latest exam of the type (section 0 is every section; regulation '0'
-- every regulation). pHeldMonthYear gives that exam as <type><MM><yyyy>.
CREATE OR REPLACE PROCEDURE uspGetExamRegistrations(IN pCourseId INT, IN pBranchId INT, IN pSemesterId INT, IN pSectionId INT,
  IN pRegulation VARCHAR(10), IN pExamType CHAR(1), OUT pHeldMonthYear VARCHAR(10))
BEGIN
  DECLARE vSlNo INT DEFAULT fnLatestExam(pSemesterId, pExamType);
  SET pHeldMonthYear = IFNULL((SELECT CONCAT(ExamType, LPAD(HeldMonth, 2, '0'), HeldYear) FROM tblExamSemesters WHERE SlNo = vSlNo), '');
  SELECT s.SubjectId, s.ShortForm, s.SubjectName, t.EDate, t.ETime
  FROM tblSubjects s LEFT JOIN tblExamTimeTable t ON t.SlNo = vSlNo AND t.SubjectId = s.SubjectId
  WHERE s.CourseId = pCourseId AND s.BranchId = pBranchId AND s.SemesterId = pSemesterId AND (pRegulation = '0' OR s.Regulation = pRegulation)
  ORDER BY s.DisplayOrder, s.SubjectId;
  SELECT st.RollNo, st.StudentName, st.FatherName, r.SubjectId
  FROM tblExamRegistrations r
  JOIN tblSubjects s ON s.SubjectId = r.SubjectId
  JOIN tblStudents st ON st.StudentId = r.StudentId
  WHERE r.SlNo = vSlNo AND s.CourseId = pCourseId AND s.BranchId = pBranchId AND s.SemesterId = pSemesterId
    AND (pRegulation = '0' OR s.Regulation = pRegulation) AND (pSectionId = 0 OR st.SectionId = pSectionId)
  ORDER BY st.RollNo, s.DisplayOrder, s.SubjectId;
END //

-- Receipts taken from pFromDate to pToDate for exams of the type: the receipts, their lines (fee and
-- fine per exam), the exams' semesters, the students' registered subjects, and those subjects.
CREATE OR REPLACE PROCEDURE uspGetDayRegistrations(IN pFromDate DATE, IN pToDate DATE, IN pExamType CHAR(1))
BEGIN
  SELECT st.RollNo, st.StudentName, rc.DayReceiptNo, e.EmployeeName, rc.ReceiptAmount
  FROM tblExamReceipts rc
  JOIN tblStudents st ON st.StudentId = rc.StudentId
  LEFT JOIN tblEmployees e ON e.EmployeeId = rc.EnteredBy
  WHERE rc.ReceiptDate BETWEEN pFromDate AND pToDate
    AND EXISTS (SELECT 1 FROM tblExamReceiptDetails d JOIN tblExamSemesters x ON x.SlNo = d.RefSerialNo
                WHERE d.ReceiptId = rc.ReceiptId AND x.ExamType = pExamType)
  ORDER BY rc.ReceiptDate, rc.DayReceiptNo;
  SELECT st.RollNo, rc.DayReceiptNo, d.RefSerialNo, d.Amount, d.FineAmount
  FROM tblExamReceipts rc
  JOIN tblStudents st ON st.StudentId = rc.StudentId
  JOIN tblExamReceiptDetails d ON d.ReceiptId = rc.ReceiptId
  JOIN tblExamSemesters x ON x.SlNo = d.RefSerialNo
  WHERE rc.ReceiptDate BETWEEN pFromDate AND pToDate AND x.ExamType = pExamType
  ORDER BY rc.ReceiptDate, rc.DayReceiptNo, d.RefSerialNo;
  SELECT x.SlNo, sm.SemesterName
  FROM tblExamSemesters x JOIN tblSemesters sm ON sm.SemesterId = x.SemesterId
  WHERE x.ExamType = pExamType;
  SELECT DISTINCT st.RollNo, r.SlNo, r.SubjectId
  FROM tblExamReceipts rc
  JOIN tblStudents st ON st.StudentId = rc.StudentId
  JOIN tblExamReceiptDetails d ON d.ReceiptId = rc.ReceiptId
  JOIN tblExamRegistrations r ON r.SlNo = d.RefSerialNo AND r.StudentId = rc.StudentId
  JOIN tblExamSemesters x ON x.SlNo = d.RefSerialNo
  WHERE rc.ReceiptDate BETWEEN pFromDate AND pToDate AND x.ExamType = pExamType;
  SELECT DISTINCT s.SubjectId, s.ShortForm
  FROM tblExamReceipts rc
  JOIN tblExamReceiptDetails d ON d.ReceiptId = rc.ReceiptId
  JOIN tblExamRegistrations r ON r.SlNo = d.RefSerialNo AND r.StudentId = rc.StudentId
  JOIN tblExamSemesters x ON x.SlNo = d.RefSerialNo
  JOIN tblSubjects s ON s.SubjectId = r.SubjectId
  WHERE rc.ReceiptDate BETWEEN pFromDate AND pToDate AND x.ExamType = pExamType;
END //
DELIMITER ;
