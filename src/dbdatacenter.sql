create table tblInOutData (CardID nvarchar(10), date int, time int, inoutmode tinyint, kind int, deviceid nvarchar(10), flag int, note nvarchar(50));
