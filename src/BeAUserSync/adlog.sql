create table adlog (
    id int identity(1,1) primary key,
    Eintrag nvarchar(255),
    Zeit datetime
);
