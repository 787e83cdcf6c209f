-- Menu table read by CtrlPage.CurrentModeParametersOfMenuID: mnuMode holds the mode
-- parameters of a menu entry as "key=value&key=value".
CREATE TABLE sysMenuBase
(
    PK_mnuNo NVARCHAR(50) NOT NULL PRIMARY KEY,
    mnuMode NVARCHAR(500) NULL
);
