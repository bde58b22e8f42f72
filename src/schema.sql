create table UserDetailed (UdID int identity(1,1) primary key, Phone varchar(50), StoreHead varchar(50), Address varchar(200));
create table UserInfo (UserId int identity(1,1) primary key, UserName varchar(50), PassWord varchar(50), RealName varchar(50),
  Phone varchar(50), intRoleId int, UdID int, KeyID varchar(100), Mac varchar(100), LoginIP varchar(50), LoginTime datetime);
create table LoginNote (Id int identity(1,1) primary key, LoginUser varchar(50), LoginName varchar(50), LoginTime datetime,
  UserGroupID int, display int);
