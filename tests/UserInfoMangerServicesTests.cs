/*
 * Integration tests that drive the services layer against a local PostgreSQL database through
 * Npgsql. xUnit builds a new instance for each test, so the constructor resets the shared tables
 * before every test. It empties UserInfo, UserDetailed and LoginNote, seeds four login records,
 * and creates store 555 with head user head and password pw. Every assertion depends on that seed.
 */
namespace WelteNo.Tests
{
    using Npgsql;
    using TaldariaDAL;
    using TaldariaForm.TaldariaModels;
    using TaldariaPet.Models;
    using System;
    using System.Linq;
    using Xunit;

    public class UserInfoMangerServicesTests
    {
        private UserInfoMangerServices services = new UserInfoMangerServices();

        public UserInfoMangerServicesTests()
        {
            DbHelperSQL.Factory = NpgsqlFactory.Instance;
            DbHelperSQL.ConnectionString = "Host=localhost;Database=welteno;Username=welteno;Password=welteno";
            // Seeds notes a, b and d in group 1 and c in group 2, with login times rising from a
            // to d; d alone has display 0.
            DbHelperSQL.ExecuteSql("delete from UserInfo; delete from UserDetailed; delete from LoginNote; insert into LoginNote(LoginUser,LoginName,LoginTime,UserGroupID,display) values('a','Al','2026-1-1',1,1),('b','Bo','2026-1-2',1,1),('c','Cy','2026-1-3',2,1),('d','Di','2026-1-4',1,0)");
            // Creates the store row and its role-2 user head, which the lookup, password, key and
            // store tests rely on.
            this.services.InsertUDPhone("555", "head", "pw", "Ann");
        }

        [Fact]
        public void SignIn()
        {
            Assert.True(this.services.CheckLogin(new VMUserLogin { UserName = "head", PassWord = "pw" }));
            // An empty password must not match the stored pw.
            Assert.False(this.services.CheckLogin(new VMUserLogin { UserName = "head", PassWord = "" }));
            Assert.Equal(1, Convert.ToInt32(this.services.CheckIsExist("head")));
            Assert.Equal("head", this.services.GetLoginName("head"));
            Assert.True(this.services.UpdateLoginTime("head"));
        }

        [Fact]
        public void KeepUser()
        {
            Assert.True(this.services.CreateUser(new VMUserInfo { UserName = "bob", PassWord = "x", RealName = "Bob", intRoleId = 3, UdID = 7 }));
            // The round trip relies on the loaded row carrying its generated UserId, which
            // UpdateUser and DeleteUser then target.
            VMUserInfo user = this.services.SelectUserByName("bob").Single();
            user.RealName = "Robert";
            Assert.True(this.services.UpdateUser(user));
            Assert.Equal("Robert", this.services.GetUserId(user.UserId).RealName);
            Assert.True(this.services.DeleteUser(user.UserId));
        }

        [Fact]
        public void LookUpByName()
        {
            int id = this.services.GetUserIdByName("head");
            Assert.Equal(id, this.services.GetUserIdentity("head"));
            Assert.Equal(2, this.services.GetRoleIdByName("head"));
            Assert.Equal(2, this.services.GetTisRoleIdByName("head"));
            Assert.Equal("Ann", this.services.GetRealNameByName("head"));
            Assert.Equal(this.services.GetStorephone("555").UdID, this.services.GetUserDetailedIDByName("head"));
            // An unknown name must give 0 rather than throw.
            Assert.Equal(0, this.services.GetUserIdByName("nobody"));
        }

        [Fact]
        public void BrowseUsers()
        {
            // Besides head, three users are added. The test expects admin to be left out of both
            // list and count. Searching li finds alice and li. A blank search at page size 2 gives
            // head and alice on page 1 and li alone on page 2, and the count is 3.
            foreach (string name in new[] { "alice", "admin", "li" })
            {
                this.services.CreateUser(new VMUserInfo { UserName = name, intRoleId = name == "admin" ? 1 : 3 });
            }
            Assert.Equal(new[] { "alice", "li" }, this.services.GetUserList("li", 1, 10).Select(u => u.UserName));
            Assert.Empty(this.services.GetUserList("admin", 1, 10));
            Assert.Equal(new[] { "head", "alice" }, this.services.GetUserList(" ", 1, 2).Select(u => u.UserName));
            Assert.Equal("li", this.services.GetUserList(" ", 2, 2).Single().UserName);
            Assert.Equal(3, Convert.ToInt32(this.services.GetUserListCount(" ")));
        }

        [Fact]
        public void Passwords()
        {
            int id = this.services.GetUserIdByName("head");
            // A wrong old password must leave the stored one unchanged, which the next assertion
            // checks.
            Assert.False(this.services.ChangePassword(id, "bad", "new"));
            Assert.Equal("pw", this.services.GetUserPassword(id));
            Assert.True(this.services.ChangePassword(id, "pw", "new"));
            Assert.Equal("new", this.services.GetUserPassword(id));
            // The reset succeeds whatever the current password is.
            Assert.True(this.services.updatepassword(id));
            Assert.Equal(UserInfoDAO.DefaultPassWord, this.services.GetUserPassword(id));
        }

        [Fact]
        public void BindKeyAndMachine()
        {
            Assert.True(this.services.UpdateMac("aa-bb", "K1", "head", "localhost"));
            Assert.True(this.services.CheckKeyID("head"));
            Assert.True(this.services.CheckUserKey("head", "K1"));
            Assert.Equal("head", this.services.GetUserName("K1"));
            Assert.Equal("aa-bb", this.services.GetMac("K1"));
            Assert.Equal("K1", this.services.GetKeyID("aa-bb"));
            // After binding a null key, the test expects no key to count as bound, while matching
            // an empty key still succeeds.
            Assert.True(this.services.UpdateMac("aa-bb", null, "head", "localhost"));
            Assert.False(this.services.CheckKeyID("head"));
            Assert.True(this.services.CheckUserKey("head", ""));
        }

        [Fact]
        public void Stores()
        {
            Assert.True(this.services.JudgeStore("555"));
            UserDetailedInfo store = this.services.GetStorephone("555");
            Assert.Equal("Ann", store.StoreHead);
            Assert.True(this.services.NewLoginName("clerk", "pw", "Cy", "555", 3, store.UdID));
            // clerk shares the store's UdID, whose Address is still unset.
            Assert.False(this.services.CheckAddress("clerk"));
            // Fills the address of every store row, which here is only the 555 row.
            DbHelperSQL.ExecuteSql("update UserDetailed set Address='Main St'");
            Assert.True(this.services.CheckAddress("clerk"));
        }

        [Fact]
        public void BrowseLoginRecords()
        {
            // With last argument 2 only b and a come back, newest first; with 1, c is added. d,
            // the only record with display 0, appears in no result.
            Assert.Equal(new[] { "b", "a" }, this.services.GetLoginNoteListUdID(1, "", "", "", "", 1, 10, 2).Select(n => n.LoginUser));
            Assert.Equal(2, Convert.ToInt32(this.services.GetLoginNoteListUdIDCount(1, "", "", "", "", 2)));
            Assert.Equal(new[] { "c", "b", "a" }, this.services.GetLoginNoteListUdID(1, "", "", "", "", 1, 10, 1).Select(n => n.LoginUser));
            Assert.Equal("c", this.services.GetLoginNoteListUdID(1, "", "C", "", "", 1, 10, 1).Single().LoginUser);
            // A start time equal to b's keeps b and c, so the lower bound is inclusive. An end
            // time equal to b's keeps a and b, so the upper bound is inclusive too.
            Assert.Equal(new[] { "c", "b" }, this.services.GetLoginNoteListUdID(1, "", "", "2026-1-2", "", 1, 10, 1).Select(n => n.LoginUser));
            Assert.Equal(new[] { "b", "a" }, this.services.GetLoginNoteListUdID(1, "", "", "", "2026-1-2", 1, 10, 1).Select(n => n.LoginUser));
            // Narrowing the second argument to c counts exactly one record.
            Assert.Equal(1, Convert.ToInt32(this.services.GetLoginNoteListUdIDCount(1, "c", "", "", "", 1)));
        }
    }
}
