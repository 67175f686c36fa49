create table tblInOut (inoutcard nvarchar(10), inoutdate smalldatetime, inouttime smallint, inoutmode tinyint, deviceid nvarchar(10), flag int);
create table tblInOutChange (inoutcard nvarchar(10), inoutdate smalldatetime, inouttime smallint, inoutmode tinyint, deviceid nvarchar(10), flag int);
