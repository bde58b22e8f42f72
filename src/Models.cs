/*
 * Row shapes filled by DbHelperSQL.Query, which copies each result column into the property of the
 * same name, ignoring case. A property is populated only if a column of UserInfo, LoginNote or
 * UserDetailed carries its name. Nullable LoginTime lets an unset time read back as null.
 */
namespace TaldariaForm.TaldariaModels
{
    using System;

    public class VMUserLogin
    {
        public string UserName { get; set; }
        public string PassWord { get; set; }
    }

    public class VMUserInfo
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string PassWord { get; set; }
        public string RealName { get; set; }
        public string Phone { get; set; }
        public int intRoleId { get; set; }
        /// <summary>
        /// Links a user to its UserDetailed store row.
        /// </summary>
        public int UdID { get; set; }
        public DateTime? LoginTime { get; set; }
    }
}

namespace TaldariaPet.Models
{
    using System;

    public class LoginNote
    {
        public int Id { get; set; }
        public string LoginUser { get; set; }
        public string LoginName { get; set; }
        public DateTime? LoginTime { get; set; }
        public int UserGroupID { get; set; }
        public int display { get; set; }
    }

    public class UserDetailedInfo
    {
        public int UdID { get; set; }
        public string Phone { get; set; }
        public string StoreHead { get; set; }
        public string Address { get; set; }
    }
}
