-- The database that sql_otdelenie works on (Classes/dbConnection.cs: .\SQLEXPRESS, Otdelenie).
-- sqlcmd -S .\SQLEXPRESS -E -i Otdelenie.sql
CREATE DATABASE Otdelenie;
GO
USE Otdelenie;
GO

-- password and code_word hold the Base64 MD5 text of Classes/MD5Hash; user_level is 0 on registration.
CREATE TABLE login (
    userid INT PRIMARY KEY,
    username NVARCHAR(50) NOT NULL,
    password NVARCHAR(50) NOT NULL,
    code_word NVARCHAR(50) NOT NULL,
    user_level INT NOT NULL
);

-- Date_log is written as text: dd MMMM yyyy | HH:mm:ss
CREATE TABLE Logs (
    Id_log INT PRIMARY KEY,
    Date_log NVARCHAR(50) NOT NULL,
    Tip_log NVARCHAR(50) NOT NULL,
    user_name NVARCHAR(50) NOT NULL,
    opisanie NVARCHAR(MAX) NOT NULL
);

CREATE TABLE Gruppi (
    Id_gr INT PRIMARY KEY,
    N_gr NVARCHAR(50) NOT NULL
);

CREATE TABLE Stud (
    Nom_stud INT PRIMARY KEY,
    FIO_stud NVARCHAR(150) NOT NULL,
    DR_stud DATE NOT NULL,
    Id_gr INT NOT NULL
);

CREATE TABLE PrikaziInput (
    Tip_prik NVARCHAR(100) PRIMARY KEY
);

-- Date_prik is the DatePicker's text.
CREATE TABLE Prikazi (
    ID_prik INT PRIMARY KEY,
    N_prik NVARCHAR(50) NOT NULL,
    Date_prik NVARCHAR(50) NOT NULL,
    Tip_prik NVARCHAR(100) NOT NULL
);

CREATE TABLE Prik_po_group (
    Nom_sod_prik INT PRIMARY KEY,
    N_prik NVARCHAR(50) NOT NULL,
    Id_gr INT NOT NULL
);

CREATE TABLE Prik_po_stud (
    Nom_sod_prik INT PRIMARY KEY,
    N_prik NVARCHAR(50) NOT NULL,
    Nom_stud INT NOT NULL
);
GO
