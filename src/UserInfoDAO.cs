/*
 * Data access for users, their store details and login records, with each statement run through
 * DbHelperSQL on its own connection. Single-value lookups go through Get, which reads one UserInfo
 * column by one key column. Yes/no checks go through Exists, which counts matching rows. Paged
 * lists go through Page, which numbers rows with row_number and keeps one window. Writes return
 * true when at least one row changed. List and count methods append a caller-built strWhere after
 * "where 1=1", so that fragment must be empty or start with "and", and its parameters arrive in
 * the matching array.
 */
namespace TaldariaDAL
{
    using TaldariaForm.TaldariaModels;
    using TaldariaPet.Models;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;

    public class UserInfoDAO
    {
        /// <summary>
        /// The value updatepassword writes when it resets a password.
        /// </summary>
        public const string DefaultPassWord = "123456";

        public int GetUserIdByName(string createMan)
        {
            // An unknown name gives null from GetSingle, which Convert.ToInt32 turns into 0 rather
            // than an exception.
            return Convert.ToInt32(this.Get("UserId", "UserName", createMan));
        }

        public int GetUserIdentity(string createMan)
        {
            return this.GetUserIdByName(createMan);
        }

        public int GetRoleIdByName(string userName)
        {
            return Convert.ToInt32(this.Get("intRoleId", "UserName", userName));
        }

        public string GetRealNameByName(string createMan)
        {
            // An unknown name yields an empty string, because Convert.ToString of null returns
            // empty.
            return Convert.ToString(this.Get("RealName", "UserName", createMan));
        }

        public int GetUserDetailedIDByName(string createMan)
        {
            return Convert.ToInt32(this.Get("UdID", "UserName", createMan));
        }

        public string GetLoginName(string UserName)
        {
            return Convert.ToString(this.Get("UserName", "UserName", UserName));
        }

        public string GetUserPassword(int userid)
        {
            return Convert.ToString(this.Get("PassWord", "UserId", userid));
        }

        public string GetUserName(string keyID)
        {
            return Convert.ToString(this.Get("UserName", "KeyID", keyID));
        }

        public string GetMac(string keyID)
        {
            return Convert.ToString(this.Get("Mac", "KeyID", keyID));
        }

        public string GetKeyID(string mac)
        {
            return Convert.ToString(this.Get("KeyID", "Mac", mac));
        }

        public bool CheckLogin(VMUserLogin user)
        {
            // True only when one stored row matches both name and password exactly; an empty
            // password matches only a stored empty one.
            return this.Exists("UserInfo where UserName=@UserName and PassWord=@PassWord", new SqlParameter("@UserName", user.UserName), new SqlParameter("@PassWord", user.PassWord));
        }

        public object CheckIsExist(string userName)
        {
            // Returns the raw count object, so callers convert it themselves; 0 means the name is
            // free.
            return DbHelperSQL.GetSingle("select count(1) from UserInfo where UserName=@UserName", new SqlParameter("@UserName", userName));
        }

        public bool UpdateLoginTime(string userName)
        {
            // Stamps the local time of the running process, not the database server's clock.
            return DbHelperSQL.ExecuteSql("update UserInfo set LoginTime=@LoginTime where UserName=@UserName", new SqlParameter("@LoginTime", DateTime.Now), new SqlParameter("@UserName", userName)) > 0;
        }

        public bool InsertUser(VMUserInfo user)
        {
            // NewLoginName writes no UserId, so the user's UserId field is ignored here.
            return this.NewLoginName(user.UserName, user.PassWord, user.RealName, user.Phone, user.intRoleId, user.UdID);
        }

        public VMUserInfo GetUserId(int id)
        {
            return DbHelperSQL.Query<VMUserInfo>("select * from UserInfo where UserId=@UserId", new SqlParameter("@UserId", id)).FirstOrDefault();
        }

        public bool UpdateUser(VMUserInfo user)
        {
            // Matches on UserId and rewrites every listed column, so the caller must pass a fully
            // loaded user; PassWord and LoginTime are not touched.
            return DbHelperSQL.ExecuteSql("update UserInfo set UserName=@UserName,RealName=@RealName,Phone=@Phone,intRoleId=@intRoleId,UdID=@UdID where UserId=@UserId", new SqlParameter("@UserName", user.UserName), new SqlParameter("@RealName", user.RealName), new SqlParameter("@Phone", user.Phone), new SqlParameter("@intRoleId", user.intRoleId), new SqlParameter("@UdID", user.UdID), new SqlParameter("@UserId", user.UserId)) > 0;
        }

        public bool DeleteUser(int id)
        {
            return DbHelperSQL.ExecuteSql("delete from UserInfo where UserId=@UserId", new SqlParameter("@UserId", id)) > 0;
        }

        public List<VMUserInfo> SelectUserByName(string UserName)
        {
            return DbHelperSQL.Query<VMUserInfo>("select * from UserInfo where UserName=@UserName", new SqlParameter("@UserName", UserName));
        }

        public bool ChangePassword(int userid, string passWord, string passWordto)
        {
            // The old password is part of the where clause. A wrong old password therefore updates
            // no rows and returns false without raising an error.
            return DbHelperSQL.ExecuteSql("update UserInfo set PassWord=@PassWordto where UserId=@UserId and PassWord=@PassWord", new SqlParameter("@PassWordto", passWordto), new SqlParameter("@UserId", userid), new SqlParameter("@PassWord", passWord)) > 0;
        }

        public bool updatepassword(int id)
        {
            return DbHelperSQL.ExecuteSql("update UserInfo set PassWord=@PassWord where UserId=@UserId", new SqlParameter("@PassWord", DefaultPassWord), new SqlParameter("@UserId", id)) > 0;
        }

        public bool UpdateMac(string Mac, string KeyID, string UserName, string loginip)
        {
            return DbHelperSQL.ExecuteSql("update UserInfo set Mac=@Mac,KeyID=@KeyID,LoginIP=@LoginIP where UserName=@UserName", new SqlParameter("@Mac", Mac), new SqlParameter("@KeyID", KeyID), new SqlParameter("@LoginIP", loginip), new SqlParameter("@UserName", UserName)) > 0;
        }

        public bool CheckKeyID(string userName)
        {
            // A NULL KeyID fails the <>'' test just as an empty one does, so both count as no key
            // bound.
            return this.Exists("UserInfo where KeyID<>'' and UserName=@UserName", new SqlParameter("@UserName", userName));
        }

        public bool CheckUserKey(string userName, string keyID)
        {
            return this.Exists("UserInfo where UserName=@UserName and KeyID=@KeyID", new SqlParameter("@UserName", userName), new SqlParameter("@KeyID", keyID));
        }

        public bool JudgeStore(string phone)
        {
            return this.Exists("UserDetailed where Phone=@Phone", new SqlParameter("@Phone", phone));
        }

        public UserDetailedInfo GetStorephone(string phone)
        {
            return DbHelperSQL.Query<UserDetailedInfo>("select * from UserDetailed where Phone=@Phone", new SqlParameter("@Phone", phone)).FirstOrDefault();
        }

        /// <summary>
        /// Runs two separate statements. First it inserts the store row; then it reads back the
        /// highest UdID for that phone, so a repeated phone links to its newest row (rows 4 and 9
        /// for 555 give 9). The new user gets role 2 and the store head as RealName. Only the user
        /// insert decides the result.
        /// </summary>
        public bool InsertUDPhone(string phone, string Username, string PassWord, string StoreHead)
        {
            DbHelperSQL.ExecuteSql("insert into UserDetailed(Phone,StoreHead) values(@Phone,@StoreHead)", new SqlParameter("@Phone", phone), new SqlParameter("@StoreHead", StoreHead));
            return this.NewLoginName(Username, PassWord, StoreHead, phone, 2, Convert.ToInt32(DbHelperSQL.GetSingle("select max(UdID) from UserDetailed where Phone=@Phone", new SqlParameter("@Phone", phone))));
        }

        public bool NewLoginName(string Username, string PassWord, string StoreHead, string Phone, int RoleId, int UdID)
        {
            return DbHelperSQL.ExecuteSql("insert into UserInfo(UserName,PassWord,RealName,Phone,intRoleId,UdID) values(@UserName,@PassWord,@RealName,@Phone,@intRoleId,@UdID)", new SqlParameter("@UserName", Username), new SqlParameter("@PassWord", PassWord), new SqlParameter("@RealName", StoreHead), new SqlParameter("@Phone", Phone), new SqlParameter("@intRoleId", RoleId), new SqlParameter("@UdID", UdID)) > 0;
        }

        public bool CheckAddress(string userName)
        {
            // Resolves the user's UdID first, so an unknown user is checked against UdID 0. A NULL
            // Address fails the check like an empty one.
            return this.Exists("UserDetailed where Address<>'' and UdID=@UdID", new SqlParameter("@UdID", this.GetUserDetailedIDByName(userName)));
        }

        public List<VMUserInfo> GetUserList(string strWhere, SqlParameter[] parameters, int page, int pageSize)
        {
            // Pages are numbered from 1 and rows are ordered by UserId.
            return this.Page<VMUserInfo>("UserInfo", "UserId", strWhere, parameters, page, pageSize);
        }

        public object GetUserListCount(string strWhere, SqlParameter[] parameters)
        {
            return DbHelperSQL.GetSingle("select count(1) from UserInfo where 1=1 " + strWhere, parameters);
        }

        public List<LoginNote> GetLoginNoteList(string strWhere, SqlParameter[] parameters, int page, int pageSize)
        {
            // Newest login first.
            return this.Page<LoginNote>("LoginNote", "LoginTime desc", strWhere, parameters, page, pageSize);
        }

        public object GetLoginNoteListUdIDCount(string strWhere, SqlParameter[] parameters)
        {
            return DbHelperSQL.GetSingle("select count(1) from LoginNote where 1=1 " + strWhere, parameters);
        }

        public int GetTisRoleIdByName(string strWhere, SqlParameter[] parameters)
        {
            // With several matching users, the role of the first returned row is used; with none,
            // the result is 0.
            return Convert.ToInt32(DbHelperSQL.GetSingle("select intRoleId from UserInfo where 1=1 " + strWhere, parameters));
        }

        private object Get(string column, string key, object value)
        {
            return DbHelperSQL.GetSingle("select " + column + " from UserInfo where " + key + "=@" + key, new SqlParameter("@" + key, value));
        }

        /// <summary>
        /// where is appended directly after "from", so it holds the table name followed by its own
        /// filter.
        /// </summary>
        private bool Exists(string where, params SqlParameter[] parameters)
        {
            return Convert.ToInt32(DbHelperSQL.GetSingle("select count(1) from " + where, parameters)) > 0;
        }

        private List<T> Page<T>(string table, string orderBy, string strWhere, SqlParameter[] parameters, int page, int pageSize) where T : new()
        {
            return DbHelperSQL.Query<T>("select * from (select row_number() over (order by " + orderBy + ") as RowNum, * from " + table + " where 1=1 " + strWhere + ") t where RowNum > @Start and RowNum <= @End", parameters.Concat(new[] { new SqlParameter("@Start", (page - 1) * pageSize), new SqlParameter("@End", page * pageSize) }).ToArray());
        }
    }
}
