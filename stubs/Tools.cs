// Stand-ins for the maker's ToolsFun, sysDataTransfer and shareFunction01 libraries, which are not
// here; what touches the database goes through the SQL Server stand-in.
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using MyLibrary;
using Stubs;

namespace ToolsFun
{
    public static class MsDbFun
    {
        /// <summary>
        /// The next number of pNoColumn within a year: the largest so far plus pIncrement. Runs on the
        /// connection and transaction handed in, or on its own connection when handed none.
        /// pOption is the caller's flag, which this stand-in does not use.
        /// </summary>
        public static int GetDbTableYearInc(string pTable, string pYearColumn, int pYear, string pNoColumn, int pIncrement, bool pOption, ref SqlConnection pConn, ref SqlTransaction pTran)
        {
            DbConnection vConn = pConn ?? SqlServerStandIn.Open();
            try
            {
                using (DbCommand vCmd = SqlServerStandIn.Command(vConn, "SELECT COALESCE(MAX(" + pNoColumn + "), 0) + @Increment FROM " + pTable + " WHERE " + pYearColumn + " = @Year"))
                {
                    vCmd.Transaction = pTran;
                    SqlServerStandIn.Bind(vCmd, "@Increment", pIncrement);
                    SqlServerStandIn.Bind(vCmd, "@Year", pYear);
                    return System.Convert.ToInt32(vCmd.ExecuteScalar());
                }
            }
            finally
            {
                if (pConn == null) vConn.Dispose();
            }
        }
    }
}

namespace sysDataTransfer
{
    public class sysDataTransfer
    {
        /// <summary>
        /// Copies the table's rows of one year into the other, keeping rows the other year already has
        /// under the same key, or first deleting that year's rows with pOverwrite; returns the message shown.
        /// </summary>
        public string saveData(string pFromYear, string pToYear, bool pOverwrite, string pTable)
        {
            using (DbConnection vConn = SqlServerStandIn.Open())
            {
                List<string> vColumns = new List<string>();
                using (DbCommand vCmd = SqlServerStandIn.Command(vConn, "SELECT * FROM " + pTable + " WHERE 1 = 0"))
                using (DbDataReader vReader = vCmd.ExecuteReader())
                    for (int i = 0; i < vReader.FieldCount; i++)
                        vColumns.Add(vReader.GetName(i));
                string vYear = vColumns.First(c => c.EndsWith("Year"));
                string vList = string.Join(", ", vColumns);
                string vInsert = "INSERT OR IGNORE INTO " + pTable + " (" + vList + ") SELECT " + Regex.Replace(vList, @"\b" + vYear + @"\b", "@ToYear")
                    + " FROM " + pTable + " WHERE " + vYear + " = @FromYear";
                int vCount = 0;
                foreach (string vSQL in pOverwrite ? new[] { "DELETE FROM " + pTable + " WHERE " + vYear + " = @ToYear", vInsert } : new[] { vInsert })
                {
                    using (DbCommand vCmd = SqlServerStandIn.Command(vConn, vSQL))
                    {
                        SqlServerStandIn.Bind(vCmd, "@FromYear", DBConver.ToInt(pFromYear));
                        SqlServerStandIn.Bind(vCmd, "@ToYear", DBConver.ToInt(pToYear));
                        vCount = vCmd.ExecuteNonQuery();
                    }
                }
                return string.Format("{0} 年資料已轉入 {1} 年，共 {2} 筆。", pFromYear, pToYear, vCount);
            }
        }
    }
}

namespace shareFunction01
{
    public static class fun01
    {
        /// <summary>
        /// The input with what can't belong in a search value taken out: all but letters, digits,
        /// white space, '.', '@' and '-'.
        /// </summary>
        public static string CleanInput(string pInput)
        {
            return Regex.Replace(pInput ?? "", @"[^\w\s.@-]", "").Trim();
        }
    }
}
