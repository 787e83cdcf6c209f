-- The example's data for the SQL Server stand-in: 95 products for the pager, one menu entry.
CREATE TABLE Products
(
    Id INT NOT NULL PRIMARY KEY,
    Name NVARCHAR(50) NOT NULL
);
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 95)
INSERT INTO Products (Id, Name) SELECT i, 'Product ' || i FROM n;
INSERT INTO sysMenuBase (PK_mnuNo, mnuMode) VALUES ('M01', 'mode=list&type=A');
