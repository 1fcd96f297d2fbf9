-- Invigilation duties of the exam cell (InvigilationDuties.aspx): one row per faculty member, exam
-- date, session (FN/AN) and room.
CREATE TABLE IF NOT EXISTS tblInvigilationDuties (
  DutyId INT PRIMARY KEY,
  DutyDate DATE NOT NULL,
  Session VARCHAR(2) NOT NULL,
  FacultyName VARCHAR(100) NOT NULL,
  RoomNo VARCHAR(20) NOT NULL
);

DELIMITER //
-- The duties of a month, given as its English name ("March") and year ("2024").
CREATE OR REPLACE PROCEDURE PR_Exam_MonthwiseInvigilation(IN vchMonth VARCHAR(20), IN vchYear VARCHAR(4))
BEGIN
  SELECT DATE_FORMAT(d.DutyDate, '%d-%m-%Y') AS `Date`, d.Session, d.FacultyName AS Faculty, d.RoomNo AS Room
  FROM tblInvigilationDuties d
  WHERE MONTHNAME(d.DutyDate) = vchMonth AND YEAR(d.DutyDate) = vchYear
  ORDER BY d.DutyDate, d.Session DESC, d.FacultyName;
END //
DELIMITER ;
