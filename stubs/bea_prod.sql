-- Stand-in data: the BeA table personal with a few rows for a run.
create table personal (
    Personalnr int primary key,
    TGNummer nvarchar(20),
    EMail nvarchar(255),
    aktiv int
);
insert into personal values (1, 'T100', null, 1);
insert into personal values (2, 'T200', 'alt@firma.example', 1);
insert into personal values (3, 'T300', 'T300@firma.example', 1);
insert into personal values (4, 'T400', null, 0);
insert into personal values (5, '', null, 1);
insert into personal values (6, 'T600', null, 1);
