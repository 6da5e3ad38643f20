// Stand-in for the maker's Core.Repository library, which is not here: runs the subclass's SQL
// through the ADO.NET factory that the provider name names, binding each property of T as @Name.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Reflection;
using Stubs;

namespace Core.Repository
{
    public abstract class GenericADORepository<T> : IDisposable where T : class, new()
    {
        private readonly string _connectionString;
        private readonly string _providerName;

        protected GenericADORepository(string pConnectionString, string pProviderName)
        {
            _connectionString = pConnectionString;
            _providerName = pProviderName;
        }

        protected abstract string SelectSQL();

        protected abstract string SelectAnySQL(string pSELECT, string pWHERE, string pORDER);

        protected abstract string InsertSQL();

        protected abstract string DeleteSQL(string pWHERE);

        protected abstract string UpdateSQL(string pSET, string pWHERE);

        public IEnumerable<T> SelectData(T pDataModel)
        {
            return Run(SelectSQL(), pDataModel, SqlServerStandIn.Read<T>);
        }

        public IEnumerable<T> SelectAnyData(string pSELECT, string pWHERE, string pORDER, T pDataModel)
        {
            return Run(SelectAnySQL(pSELECT, pWHERE, pORDER), pDataModel, SqlServerStandIn.Read<T>);
        }

        public int InsertData(T pDataModel)
        {
            return Run(InsertSQL(), pDataModel, vCmd => vCmd.ExecuteNonQuery());
        }

        public int UpdateData(T pDataModel)
        {
            return Run(UpdateSQL("", ""), pDataModel, vCmd => vCmd.ExecuteNonQuery());
        }

        public int DeleteData(T pDataModel)
        {
            return Run(DeleteSQL(""), pDataModel, vCmd => vCmd.ExecuteNonQuery());
        }

        public void Dispose()
        {
        }

        private TResult Run<TResult>(string pSQL, T pDataModel, Func<DbCommand, TResult> pExecute)
        {
            using (DbConnection vConn = SqlServerStandIn.Open(_connectionString, _providerName))
            using (DbCommand vCmd = SqlServerStandIn.Command(vConn, pSQL))
            {
                if (pDataModel != null)
                    foreach (PropertyInfo vProperty in typeof(T).GetProperties())
                        SqlServerStandIn.Bind(vCmd, "@" + vProperty.Name, vProperty.GetValue(pDataModel));
                return pExecute(vCmd);
            }
        }
    }
}
