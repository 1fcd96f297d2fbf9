-- The exam cell's accounts: grants received and expenses paid by cheque.
CREATE TABLE IF NOT EXISTS tblExamCellGrants (
  GrantId INT AUTO_INCREMENT PRIMARY KEY,
  GrantDate DATE NOT NULL,
  GrantType CHAR(1) NOT NULL,
  Description VARCHAR(200) NOT NULL,
  Amount DECIMAL(12,2) NOT NULL
);
CREATE TABLE IF NOT EXISTS tblExamCellExpenses (
  ExpId INT AUTO_INCREMENT PRIMARY KEY,
  ExpDate DATE NOT NULL,
  GrantType CHAR(1) NOT NULL,
  Description VARCHAR(200) NOT NULL,
  ExpAmount DECIMAL(12,2) NOT NULL,
  ChqNo VARCHAR(20) NULL,
  ChqDate DATE NULL,
  Encashed BOOLEAN NOT NULL DEFAULT FALSE,
  EncashedDate DATE NULL
);

DELIMITER //
-- Grants and expenses per day in the range; dates are dd-MM-yyyy.
CREATE OR REPLACE PROCEDURE uspGetExamCellFinReport(IN FromDate VARCHAR(10), IN ToDate VARCHAR(10))
BEGIN
  SELECT DATE_FORMAT(d, '%d-%m-%Y') AS `Date`, SUM(g) AS Grants, SUM(e) AS Expenses
  FROM (SELECT GrantDate AS d, Amount AS g, 0 AS e FROM tblExamCellGrants
        UNION ALL SELECT ExpDate, 0, ExpAmount FROM tblExamCellExpenses) t
  WHERE d BETWEEN STR_TO_DATE(FromDate, '%d-%m-%Y') AND STR_TO_DATE(ToDate, '%d-%m-%Y')
  GROUP BY d ORDER BY d;
END //

CREATE OR REPLACE PROCEDURE uspGetExamCellIssuedCheques()
BEGIN
  SELECT ExpId, ExpAmount, ExpDate, ChqNo, ChqDate, Encashed, EncashedDate
  FROM tblExamCellExpenses WHERE ChqNo IS NOT NULL ORDER BY ChqDate, ExpId;
END //

CREATE OR REPLACE PROCEDURE uspUpdateExamCellIssuedCheques(IN ExpId INT, IN Encashed BOOLEAN, IN EncashedDate DATETIME)
BEGIN
  UPDATE tblExamCellExpenses e SET e.Encashed = Encashed, e.EncashedDate = EncashedDate WHERE e.ExpId = ExpId;
END //

-- Transactions of one grant type in the range: grants as credits, expenses as debits.
CREATE OR REPLACE PROCEDURE uspGetExamCellTrans1(IN FDate VARCHAR(10), IN TDate VARCHAR(10), IN GrantType CHAR(1))
BEGIN
  DECLARE f DATE DEFAULT STR_TO_DATE(FDate, '%d-%m-%Y');
  DECLARE t DATE DEFAULT STR_TO_DATE(TDate, '%d-%m-%Y');
  DECLARE g CHAR(1) DEFAULT GrantType;
  SELECT DATE_FORMAT(d, '%d-%m-%Y') AS `Date`, Description, Credit, Debit
  FROM (SELECT GrantDate AS d, Description, Amount AS Credit, NULL AS Debit FROM tblExamCellGrants x WHERE x.GrantType = g AND GrantDate BETWEEN f AND t
        UNION ALL SELECT ExpDate, Description, NULL, ExpAmount FROM tblExamCellExpenses x WHERE x.GrantType = g AND ExpDate BETWEEN f AND t) y
  ORDER BY d;
END //

-- Abstract of the same transactions: total grants, total expenses and the balance.
CREATE OR REPLACE PROCEDURE uspGetExamCellTrans2(IN FDate VARCHAR(10), IN TDate VARCHAR(10), IN GrantType CHAR(1))
BEGIN
  DECLARE f DATE DEFAULT STR_TO_DATE(FDate, '%d-%m-%Y');
  DECLARE t DATE DEFAULT STR_TO_DATE(TDate, '%d-%m-%Y');
  DECLARE g DECIMAL(12,2);
  DECLARE e DECIMAL(12,2);
  SELECT SUM(Amount) INTO g FROM tblExamCellGrants x WHERE x.GrantType = GrantType AND GrantDate BETWEEN f AND t;
  SELECT SUM(ExpAmount) INTO e FROM tblExamCellExpenses x WHERE x.GrantType = GrantType AND ExpDate BETWEEN f AND t;
  IF g IS NOT NULL OR e IS NOT NULL THEN
    SELECT 'Grants' AS Description, IFNULL(g, 0) AS Amount
    UNION ALL SELECT 'Expenses', IFNULL(e, 0)
    UNION ALL SELECT 'Balance', IFNULL(g, 0) - IFNULL(e, 0);
  ELSE
    SELECT 'Grants' AS Description, 0 AS Amount FROM DUAL WHERE FALSE;
  END IF;
END //
DELIMITER ;
