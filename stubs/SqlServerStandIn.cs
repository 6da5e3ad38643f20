// Stand-in for SQL Server, which can't be had here: SQLite through Mono.Data.Sqlite, opened from the
// one named connection string (or the repository's own), with the T-SQL forms the repository uses
// that SQLite lacks rewritten just before they run. Every database stub goes through this class.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Stubs
{
    public static class SqlServerStandIn
    {
        public const string ConnectionStringName = "telraRa";

        public static DbConnection Open()
        {
            ConnectionStringSettings vSetting = ConfigurationManager.ConnectionStrings[ConnectionStringName];
            return Open(vSetting.ConnectionString, vSetting.ProviderName);
        }

        public static DbConnection Open(string pConnectionString, string pProviderName)
        {
            DbConnection vConn = DbProviderFactories.GetFactory(pProviderName).CreateConnection();
            vConn.ConnectionString = pConnectionString;
            vConn.Open();
            return vConn;
        }

        /// <summary>
        /// A command on the connection whose text is the given SQL in the form SQLite takes.
        /// </summary>
        public static DbCommand Command(DbConnection pConn, string pSQL)
        {
            DbCommand vCmd = pConn.CreateCommand();
            vCmd.CommandText = Rewrite(pSQL);
            return vCmd;
        }

        public static string Rewrite(string pSQL)
        {
            RegexOptions vOptions = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            string vSQL = Regex.Replace(pSQL, @"SELECT\s+TOP\s+100\s+PERCENT\b", "SELECT", vOptions);
            vSQL = Regex.Replace(vSQL, @"DELETE\s+(\w+)\s+FROM\s+(\w+)\s+\1\b", "DELETE FROM $2 AS $1", vOptions);
            return Regex.Replace(vSQL, @"UPDATE\s+(\w+)\s+SET\s+(.*?)\s+FROM\s+(\w+)\s+\1\s+WHERE\b", "UPDATE $3 AS $1 SET $2 WHERE", vOptions);
        }

        public static void Bind(DbCommand pCmd, string pName, object pValue)
        {
            DbParameter vParameter = pCmd.CreateParameter();
            vParameter.ParameterName = pName;
            vParameter.Value = pValue ?? DBNull.Value;
            pCmd.Parameters.Add(vParameter);
        }

        /// <summary>
        /// Reads every row into a new T, each column into the property of its name.
        /// </summary>
        public static List<T> Read<T>(DbCommand pCmd) where T : new()
        {
            List<T> vList = new List<T>();
            using (DbDataReader vReader = pCmd.ExecuteReader())
            {
                while (vReader.Read())
                {
                    T vItem = new T();
                    for (int i = 0; i < vReader.FieldCount; i++)
                    {
                        PropertyInfo vProperty = typeof(T).GetProperty(vReader.GetName(i));
                        if (vProperty != null && !vReader.IsDBNull(i))
                            vProperty.SetValue(vItem, Convert.ChangeType(vReader.GetValue(i), Nullable.GetUnderlyingType(vProperty.PropertyType) ?? vProperty.PropertyType));
                    }
                    vList.Add(vItem);
                }
            }
            return vList;
        }
    }
}
