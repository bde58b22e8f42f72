/*
 * Demonstrates the data layer against a local PostgreSQL database. It points DbHelperSQL at
 * Npgsql, registers a store with its head user ann, and checks ann's sign-in. It then adds bob
 * with role 3 under ann's store record and prints the first ten users and the user count.
 */
namespace WelteNo.Example
{
    using Npgsql;
    using TaldariaDAL;
    using TaldariaForm.TaldariaModels;
    using System;

    public class Program
    {
        public static void Main()
        {
            // Both static settings must be in place before the first statement runs, because every
            // call builds its own connection from them.
            DbHelperSQL.Factory = NpgsqlFactory.Instance;
            DbHelperSQL.ConnectionString = "Host=localhost;Database=welteno;Username=welteno;Password=welteno";
            UserInfoMangerServices services = new UserInfoMangerServices();
            services.InsertUDPhone("555-0100", "ann", "secret", "Ann Lee");
            Console.WriteLine("ann signs in: " + services.CheckLogin(new VMUserLogin { UserName = "ann", PassWord = "secret" }));
            services.NewLoginName("bob", "secret", "Bob Ray", "555-0101", 3, services.GetUserDetailedIDByName("ann"));
            foreach (VMUserInfo user in services.GetUserList("", 1, 10))
            {
                Console.WriteLine(user.UserName + ": " + user.RealName);
            }
            Console.WriteLine("users: " + services.GetUserListCount(""));
        }
    }
}
