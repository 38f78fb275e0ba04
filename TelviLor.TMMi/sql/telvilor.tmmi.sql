-- Schema of the database telvilor.tmmi: the tables and columns that the DAL reads and writes.
CREATE DATABASE IF NOT EXISTS `telvilor.tmmi` DEFAULT CHARACTER SET utf8mb4;
USE `telvilor.tmmi`;

CREATE TABLE IF NOT EXISTS project (
    ProjectUkid bigint NOT NULL PRIMARY KEY,
    Name varchar(200),
    UserId bigint NOT NULL DEFAULT 0,
    Status int NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS environment (
    EnvironmentUkid bigint NOT NULL PRIMARY KEY,
    ProjectUkid bigint NOT NULL,
    HttpUrl varchar(500),
    Name varchar(200),
    Status int NOT NULL DEFAULT 0,
    UserId bigint NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS task (
    TaskUkid bigint NOT NULL PRIMARY KEY,
    Name varchar(200),
    Version varchar(50),
    Operation varchar(200),
    UserId bigint NOT NULL DEFAULT 0,
    ProjectUkid bigint NOT NULL,
    EnvironmentUkid bigint NOT NULL,
    OffsetTime datetime,
    Status int NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS cases (
    CaseUkid bigint NOT NULL PRIMARY KEY,
    Name varchar(200),
    TaskUkid bigint NOT NULL,
    IndexT int NOT NULL DEFAULT 0,
    URL varchar(500),
    Content text,
    RequestMethod int NOT NULL DEFAULT 0,
    Assertion varchar(500),
    CreateTime datetime,
    ReturnValue text,
    IsServer tinyint(1) NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS caseresult (
    CaseResultUkid bigint NOT NULL PRIMARY KEY,
    CaseUkid bigint NOT NULL,
    Result tinyint(1) NOT NULL DEFAULT 0,
    Consuming bigint NOT NULL DEFAULT 0,
    OffsetTime datetime,
    Content mediumtext,
    Assertion text,
    ReturnValue text
);

CREATE TABLE IF NOT EXISTS header (
    HeaderUkid int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CaseUkid bigint NOT NULL,
    `key` varchar(200),
    value varchar(2000)
);

CREATE TABLE IF NOT EXISTS user (
    UserId bigint NOT NULL PRIMARY KEY,
    Name varchar(64),
    UserName varchar(64),
    Password varchar(64),
    Department varchar(64),
    Status int NOT NULL DEFAULT 0
);
