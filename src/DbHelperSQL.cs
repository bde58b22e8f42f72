/*
 * Runs parameterized SQL through whichever ADO.NET provider sits in Factory: SQL Server by
 * default, or PostgreSQL once Factory is swapped. Each public method hands a command body to Run.
 * Run opens a fresh connection with the shared static ConnectionString, copies each SqlParameter's
 * name and value onto a provider parameter, executes, and disposes the connection. Factory and
 * ConnectionString are global, so setting them affects every caller. Separate calls share no
 * connection or transaction.
 */
namespace TaldariaDAL
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Reflection;

    public static class DbHelperSQL
    {
        public static DbProviderFactory Factory = SqlClientFactory.Instance;
        public static string ConnectionString;

        public static int ExecuteSql(string SQLString, params SqlParameter[] cmdParms)
        {
            return Run(SQLString, cmdParms, cmd => cmd.ExecuteNonQuery());
        }

        public static object GetSingle(string SQLString, params SqlParameter[] cmdParms)
        {
            object obj = Run(SQLString, cmdParms, cmd => cmd.ExecuteScalar());
            // ExecuteScalar gives null when no row comes back and DBNull for a NULL column. Both
            // become null here, so Convert.ToInt32 on the result yields 0 and Convert.ToString
            // yields an empty string.
            return obj is DBNull ? null : obj;
        }

        public static List<T> Query<T>(string SQLString, params SqlParameter[] cmdParms) where T : new()
        {
            return Run(SQLString, cmdParms, cmd =>
            {
                List<T> list = new List<T>();
                DbDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    T item = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // Each column is matched to a public instance property by name, ignoring
                        // case. A column with no such property, such as RowNum from a paged query,
                        // is skipped.
                        typeof(T).GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)?.SetValue(item, reader.IsDBNull(i) ? null : reader.GetValue(i));
                    }
                    list.Add(item);
                }
                return list;
            });
        }

        private static T Run<T>(string SQLString, SqlParameter[] cmdParms, Func<DbCommand, T> run)
        {
            using (DbConnection connection = Factory.CreateConnection())
            {
                connection.ConnectionString = ConnectionString;
                connection.Open();
                DbCommand cmd = connection.CreateCommand();
                cmd.CommandText = SQLString;
                // SqlParameter serves only as a name and value carrier, so the same callers work
                // with any provider.
                foreach (SqlParameter parm in cmdParms)
                {
                    DbParameter parameter = cmd.CreateParameter();
                    parameter.ParameterName = parm.ParameterName;
                    // A null value is sent as DBNull so the provider binds SQL NULL.
                    parameter.Value = parm.Value ?? DBNull.Value;
                    cmd.Parameters.Add(parameter);
                }
                return run(cmd);
            }
        }
    }
}
