CREATE TABLE cysalinMemo (
    cysalinYear int NOT NULL,
    cysalinMemoNo int NOT NULL,
    cysalinMemoName nvarchar(200),
    cysalinAliasNo nvarchar(10),
    cysalinCreateDTime datetime,
    cysalinCreateUser nvarchar(50),
    cysalinModifyDTime datetime,
    cysalinModifyUser nvarchar(50),
    cysalinType nvarchar(10),
    cysalinKind nvarchar(10),
    PRIMARY KEY (cysalinYear, cysalinMemoNo)
);
