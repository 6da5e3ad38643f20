// Stand-in for the maker's ShareTable.DAO and DBModel libraries, which are not here: the memo table's
// rows of one year and type, read through the SQL Server stand-in.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Stubs;

namespace DBModel
{
    public class cysalinMemo
    {
        public int cysalinMemoNo { get; set; }
        public string cysalinMemoName { get; set; }
    }
}

namespace ShareTable.DAO
{
    public class cysalinMemoDAO : IDisposable
    {
        private readonly DbConnection _conn = SqlServerStandIn.Open();

        /// <summary>
        /// The year's memos of the type, or of every type where none is given.
        /// </summary>
        public List<DBModel.cysalinMemo> getList(short pYear, string pType)
        {
            return Select(pYear, pType, "", null);
        }

        public DBModel.cysalinMemo getData(short pYear, string pAliasNo, string pType)
        {
            return Select(pYear, pType, "AND cysalinAliasNo = @Value", pAliasNo).FirstOrDefault();
        }

        public DBModel.cysalinMemo getDataByName(short pYear, string pMemoName, string pType)
        {
            return Select(pYear, pType, "AND cysalinMemoName = @Value", pMemoName).FirstOrDefault();
        }

        public void Dispose()
        {
            _conn.Dispose();
        }

        private List<DBModel.cysalinMemo> Select(short pYear, string pType, string pWHERE, string pValue)
        {
            using (DbCommand vCmd = SqlServerStandIn.Command(_conn, "SELECT * FROM cysalinMemo WHERE cysalinYear = @Year AND (cysalinType = @Type OR COALESCE(@Type, '') = '') " + pWHERE + " ORDER BY cysalinAliasNo"))
            {
                SqlServerStandIn.Bind(vCmd, "@Year", pYear);
                SqlServerStandIn.Bind(vCmd, "@Type", pType);
                SqlServerStandIn.Bind(vCmd, "@Value", pValue);
                return SqlServerStandIn.Read<DBModel.cysalinMemo>(vCmd);
            }
        }
    }
}
