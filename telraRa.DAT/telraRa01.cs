/*
 * Passes the cysalinMemo table, its year and number columns and the given year to
 * MsDbFun.GetDbTableYearInc, and returns the result parsed as an int.
 */
using System;
using ToolsFun;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace telraRa.DAT
{
    public class telraRa01
    {
        #region 取得系統編號
        /// <summary>
        /// 取得系統編號
        /// </summary>
        /// <param name="tmpDefault_Year">西元年</param>
        public int getSystemNo(int tmpDefault_Year)
        {
            SqlConnection myConn = null;
            SqlTransaction inv_myT = null;

            try
            {

                // A result whose text is not an integer makes int.Parse throw FormatException.
                return int.Parse(MsDbFun.GetDbTableYearInc("cysalinMemo", "cysalinYear", tmpDefault_Year, "cysalinMemoNo", 1, false, ref myConn, ref inv_myT).ToString());
            }
            catch (Exception)
            {
                // Rethrows unchanged, keeping the original stack trace.
                throw;
            }
            finally
            {
                

            }

        }
        #endregion
    }
}
