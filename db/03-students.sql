-- Students of a class and their roll numbers.
DELIMITER //
CREATE OR REPLACE PROCEDURE uspGetStudentsByCourseBranch(IN pCourseId INT, IN pBranchId INT, IN pSemesterId INT, IN pSectionId INT)
BEGIN
  SELECT StudentId, StudentName, RollNo FROM tblStudents
  WHERE CourseId = pCourseId AND BranchId = pBranchId AND SemesterId = pSemesterId AND (pSectionId = 0 OR SectionId = pSectionId)
  ORDER BY RollNo;
END //

CREATE OR REPLACE PROCEDURE uspUpdateRollNo(IN pStudentId INT, IN pRollNo VARCHAR(20), IN pCourseId INT, IN pBranchId INT, IN pSemesterId INT)
BEGIN
  UPDATE tblStudents SET RollNo = pRollNo
  WHERE StudentId = pStudentId AND CourseId = pCourseId AND BranchId = pBranchId AND SemesterId = pSemesterId;
END //
DELIMITER ;
