-- Core tables of the exam cell database (MariaDB). Each later file adds its own tables and procedures.
CREATE TABLE IF NOT EXISTS tblCourses (
  CourseId INT PRIMARY KEY,
  CourseName VARCHAR(50) NOT NULL
);
CREATE TABLE IF NOT EXISTS tblBranches (
  BranchId INT PRIMARY KEY,
  CourseId INT NOT NULL,
  BranchName VARCHAR(50) NOT NULL
);
-- Batch: the admission year of the students now in the semester (NULL when none).
CREATE TABLE IF NOT EXISTS tblSemesters (
  SemesterId INT PRIMARY KEY,
  CourseId INT NOT NULL,
  SemesterName VARCHAR(30) NOT NULL,
  Batch INT NULL
);
CREATE TABLE IF NOT EXISTS tblSections (
  SectionId INT PRIMARY KEY,
  SectionName VARCHAR(10) NOT NULL
);
CREATE TABLE IF NOT EXISTS tblStudents (
  StudentId INT PRIMARY KEY,
  RollNo VARCHAR(20) NOT NULL,
  StudentName VARCHAR(100) NOT NULL,
  CourseId INT NOT NULL,
  BranchId INT NOT NULL,
  SemesterId INT NOT NULL,
  SectionId INT NOT NULL DEFAULT 1,
  Batch INT NULL,
  FatherName VARCHAR(100) NULL,
  Gender CHAR(1) NULL,
  FatherMobileNumber VARCHAR(15) NULL,
  MotherMobileNumber VARCHAR(15) NULL,
  PermanentAddress VARCHAR(300) NULL
);
CREATE TABLE IF NOT EXISTS tblSubjects (
  SubjectId INT PRIMARY KEY,
  CourseId INT NOT NULL,
  BranchId INT NOT NULL,
  SemesterId INT NOT NULL,
  Regulation VARCHAR(10) NOT NULL DEFAULT 'R1',
  SubjectCode VARCHAR(20) NOT NULL,
  SubjectName VARCHAR(100) NOT NULL,
  ShortForm VARCHAR(20) NOT NULL,
  SubjectType CHAR(1) NOT NULL DEFAULT 'T',
  Credits INT NOT NULL DEFAULT 0,
  DisplayOrder INT NOT NULL DEFAULT 0
);

DELIMITER //
CREATE OR REPLACE PROCEDURE uspGetCourses()
BEGIN
  SELECT CourseId, CourseName FROM tblCourses ORDER BY CourseId;
END //

CREATE OR REPLACE PROCEDURE uspGetBranchesAndSemestersByCourseId(IN CourseId INT)
BEGIN
  SELECT b.BranchId, b.BranchName, b.BranchName AS Branch FROM tblBranches b WHERE b.CourseId = CourseId ORDER BY b.BranchId;
  SELECT s.SemesterId, s.SemesterName, s.Batch FROM tblSemesters s WHERE s.CourseId = CourseId ORDER BY s.SemesterId;
END //

CREATE OR REPLACE PROCEDURE uspGetSections()
BEGIN
  SELECT SectionId, SectionName FROM tblSections ORDER BY SectionId;
END //
DELIMITER ;
