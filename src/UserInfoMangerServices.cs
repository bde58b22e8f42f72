/*
 * Gives callers one entry point for user accounts, logins, login records, key and MAC values, and
 * store phone numbers. Most methods pass their arguments unchanged to the single UserInfoDAO held
 * in a field and return its result. The list, count and role lookups differ: they build a SQL
 * fragment of "and ..." clauses plus a SqlParameter array, and the DAO runs that filter. Each list
 * method has a count method that builds the same filter, so totals and pages describe the same
 * rows.
 */
namespace WelteNo
{
    using TaldariaDAL;
    using TaldariaForm.TaldariaModels;
    using TaldariaPet.Models;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Text;

    public class UserInfoMangerServices
    {
        /// <summary>
        /// Created with the service, so each service instance has its own DAO. Every method in the
        /// class goes through this field.
        /// </summary>
        private UserInfoDAO userDAO = new UserInfoDAO();

        public int GetUserIdByName(string createMan)
        {
            return this.userDAO.GetUserIdByName(createMan);
        }

        public bool CheckLogin(VMUserLogin user)
        {
            return this.userDAO.CheckLogin(user);
        }

        public VMUserInfo GetUserId(int id)
        {
            return this.userDAO.GetUserId(id);
        }

        public bool UpdateUser(VMUserInfo user)
        {
            return this.userDAO.UpdateUser(user);
        }

        public bool DeleteUser(int id)
        {
            return this.userDAO.DeleteUser(id);
        }

        public bool CreateUser(VMUserInfo user)
        {
            return this.userDAO.InsertUser(user);
        }

        public bool UpdateLoginTime(string userName)
        {
            return this.userDAO.UpdateLoginTime(userName);
        }

        public int GetRoleIdByName(string userName)
        {
            return this.userDAO.GetRoleIdByName(userName);
        }

        public string GetRealNameByName(string createMan)
        {
            return this.userDAO.GetRealNameByName(createMan);
        }

        public string GetLoginName(string UserName)
        {
            return this.userDAO.GetLoginName(UserName);
        }

        /// <summary>
        /// The DAO's result comes back as a plain object with no conversion, so callers must know
        /// its runtime type to use it.
        /// </summary>
        public object CheckIsExist(string userName)
        {
            return this.userDAO.CheckIsExist(userName);
        }

        public int GetUserDetailedIDByName(string createMan)
        {
            return this.userDAO.GetUserDetailedIDByName(createMan);
        }

        public List<VMUserInfo> SelectUserByName(string UserName)
        {
            return this.userDAO.SelectUserByName(UserName);
        }

        public bool CheckUserKey(string userName, string keyID)
        {
            return this.userDAO.CheckUserKey(userName, keyID);
        }

        public bool CheckKeyID(string userName)
        {
            return this.userDAO.CheckKeyID(userName);
        }

        public bool JudgeStore(string phone)
        {
            return this.userDAO.JudgeStore(phone);
        }

        public string GetUserName(string keyID)
        {
            return this.userDAO.GetUserName(keyID);
        }

        public string GetMac(string keyID)
        {
            return this.userDAO.GetMac(keyID);
        }

        public string GetUserPassword(int userid)
        {
            return this.userDAO.GetUserPassword(userid);
        }

        /// <summary>
        /// Both password strings go to the DAO without any check or transformation here.
        /// </summary>
        public bool ChangePassword(int userid, string passWord, string passWordto)
        {
            return this.userDAO.ChangePassword(userid, passWord, passWordto);
        }

        public bool updatepassword(int id)
        {
            return this.userDAO.updatepassword(id);
        }

        /// <summary>
        /// UserName must not be null, because Trim is called on it first. A name that is empty or
        /// only spaces adds no LIKE clause, so all users are listed. The role filter is always
        /// appended, so rows with intRoleId 1 never appear. The trimmed name only decides whether
        /// the clause is added. The parameter keeps the raw value, so " bob " matches '%' + ' bob '
        /// + '%', spaces included.
        /// </summary>
        public List<VMUserInfo> GetUserList(string UserName, int page, int pageSize)
        {
            StringBuilder strSql = new StringBuilder();
            if (!string.IsNullOrEmpty(UserName.Trim()))
            {
                strSql.Append("and UserName like '%'+@UserName+'%' ");
            }
            strSql.Append("and intRoleId != 1");
            // @UserName is always supplied, even when no clause uses it, so the array has the same
            // shape in every case.
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@UserName", SqlDbType.VarChar, 200) };
            parameters[0].Value = UserName;
            return this.userDAO.GetUserList(strSql.ToString(), parameters, page, pageSize);
        }

        /// <summary>
        /// Must build exactly the filter GetUserList builds, or the total will not match the paged
        /// rows. Change the two methods together.
        /// </summary>
        public object GetUserListCount(string UserName)
        {
            StringBuilder strSql = new StringBuilder();
            if (!string.IsNullOrEmpty(UserName.Trim()))
            {
                strSql.Append("and UserName like '%'+@UserName+'%' ");
            }
            strSql.Append("and intRoleId != 1");
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@UserName", SqlDbType.VarChar, 200) };
            parameters[0].Value = UserName;
            return this.userDAO.GetUserListCount(strSql.ToString(), parameters);
        }

        /// <summary>
        /// A null KeyID is replaced with an empty string before the update. Mac, UserName and
        /// loginip are passed through as they are, null included.
        /// </summary>
        public bool UpdateMac(string Mac, string KeyID, string UserName, string loginip)
        {
            if (KeyID == null)
            {
                KeyID = "";
            }
            return this.userDAO.UpdateMac(Mac, KeyID, UserName, loginip);
        }

        public string GetKeyID(string mac_src)
        {
            return this.userDAO.GetKeyID(mac_src);
        }

        /// <summary>
        /// Role 1 sees every note with display=1. Any other role is limited to notes whose
        /// UserGroupID equals UdID. For example, roleid 3 and UdID 7 give "and display=1 and
        /// UserGroupID=7 ". UdID is written into the SQL text as an integer, while the four string
        /// filters go in as parameters. All four strings must be non-null because each is trimmed.
        /// A blank one simply drops its clause.
        /// </summary>
        public List<LoginNote> GetLoginNoteListUdID(int UdID, string LoginUser, string LoginName, string LoginTime, string LoginTimeto, int page, int pageSize, int roleid)
        {
            StringBuilder strSql = new StringBuilder();
            if (roleid != 1)
            {
                strSql.Append("and display=1 and UserGroupID=" + UdID + " ");
            }
            else
            {
                strSql.Append("and display=1 ");
            }
            if (!string.IsNullOrEmpty(LoginUser.Trim()))
            {
                strSql.Append("and LoginUser like '%'+@LoginUser+'%' ");
            }
            if (!string.IsNullOrEmpty(LoginName.Trim()))
            {
                strSql.Append("and LoginName like '%'+@LoginName+'%' ");
            }
            if (!string.IsNullOrEmpty(LoginTime.Trim()))
            {
                // The time bounds are inclusive at both ends and are sent as strings, so any
                // conversion to a date happens in the database.
                strSql.Append("and LoginTime >= @LoginTime ");
            }
            if (!string.IsNullOrEmpty(LoginTimeto.Trim()))
            {
                strSql.Append("and LoginTime <= @LoginTimeto ");
            }
            // The indexed assignments below rely on this order: LoginUser, LoginName, LoginTime,
            // LoginTimeto.
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@LoginUser", SqlDbType.VarChar, 200), new SqlParameter("@LoginName", SqlDbType.VarChar, 200), new SqlParameter("@LoginTime", SqlDbType.NVarChar, 200), new SqlParameter("@LoginTimeto", SqlDbType.NVarChar, 200) };
            parameters[0].Value = LoginUser;
            parameters[1].Value = LoginName;
            parameters[2].Value = LoginTime;
            parameters[3].Value = LoginTimeto;
            return this.userDAO.GetLoginNoteList(strSql.ToString(), parameters, page, pageSize);
        }

        /// <summary>
        /// Rebuilds the same role, group and text filters as GetLoginNoteListUdID, so the count
        /// matches the records that method pages through. Keep the two clause lists in step when
        /// either changes.
        /// </summary>
        public object GetLoginNoteListUdIDCount(int UdID, string LoginUser, string LoginName, string LoginTime, string LoginTimeto, int roleid)
        {
            StringBuilder strSql = new StringBuilder();
            if (roleid != 1)
            {
                strSql.Append("and display=1 and UserGroupID=" + UdID + " ");
            }
            else
            {
                strSql.Append("and display=1 ");
            }
            if (!string.IsNullOrEmpty(LoginUser.Trim()))
            {
                strSql.Append("and LoginUser like '%'+@LoginUser+'%' ");
            }
            if (!string.IsNullOrEmpty(LoginName.Trim()))
            {
                strSql.Append("and LoginName like '%'+@LoginName+'%' ");
            }
            if (!string.IsNullOrEmpty(LoginTime.Trim()))
            {
                strSql.Append("and LoginTime >= @LoginTime ");
            }
            if (!string.IsNullOrEmpty(LoginTimeto.Trim()))
            {
                strSql.Append("and LoginTime <= @LoginTimeto ");
            }
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@LoginUser", SqlDbType.VarChar, 200), new SqlParameter("@LoginName", SqlDbType.VarChar, 200), new SqlParameter("@LoginTime", SqlDbType.NVarChar), new SqlParameter("@LoginTimeto", SqlDbType.NVarChar) };
            parameters[0].Value = LoginUser;
            parameters[1].Value = LoginName;
            parameters[2].Value = LoginTime;
            parameters[3].Value = LoginTimeto;
            return this.userDAO.GetLoginNoteListUdIDCount(strSql.ToString(), parameters);
        }

        public UserDetailedInfo GetStorephone(string phone)
        {
            return this.userDAO.GetStorephone(phone);
        }

        public bool InsertUDPhone(string phone, string Username, string PassWord, string StoreHead)
        {
            return this.userDAO.InsertUDPhone(phone, Username, PassWord, StoreHead);
        }

        public bool NewLoginName(string Username, string PassWord, string StoreHead, string Phone, int RoleId, int UdID)
        {
            return this.userDAO.NewLoginName(Username, PassWord, StoreHead, Phone, RoleId, UdID);
        }

        public int GetUserIdentity(string createMan)
        {
            return this.userDAO.GetUserIdentity(createMan);
        }

        public bool CheckAddress(string userName)
        {
            return this.userDAO.CheckAddress(userName);
        }

        /// <summary>
        /// Unlike GetRoleIdByName, which hands the name straight to the DAO, this builds an
        /// exact-match fragment ("=", not LIKE) with a parameter and lets the DAO apply it.
        /// </summary>
        public int GetTisRoleIdByName(string userName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("and UserName=@UserName ");
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@UserName", SqlDbType.VarChar, 200) };
            parameters[0].Value = userName;
            return this.userDAO.GetTisRoleIdByName(strSql.ToString(), parameters);
        }
    }
}
