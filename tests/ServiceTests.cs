/*
 * Tests the memo service against a repository on its own SQLite file, built from the schema
 * script. xUnit makes a new ServiceTests for each test, so the field initializer gives every test
 * a fresh, empty database. The tests cover order checking, paging totals and search filters.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using AutoMapper;
using Stubs;
using telraRa.Domain;
using telraRa.Interface.AutoMapperProfile;
using telraRa.Repository;
using telraRa.Service;
using Xunit;

namespace telraRa.Tests
{
    /// <summary>
    /// The service as Global.asax joins it: AutoMapper profile, repository on a SQLite file of its own.
    /// </summary>
    public class ServiceTests
    {
        static ServiceTests()
        {
            // Mapper.Initialize sets global state, so it runs here once per app domain and not
            // once per test.
            Mapper.Initialize(cfg => cfg.AddProfile<cysalinMemoProfile>());
        }

        private readonly cysalinMemoRepository _repository = Database.NewRepository();

        private cysalinMemoService Service
        {
            // Each access makes a new service, but all of them share the one repository and its
            // rows.
            get { return new cysalinMemoService(_repository); }
        }

        [Fact]
        public void OrderIsCheckedBeforeTheRepositoryIsCalled()
        {
            int vTotal;
            // This service has no repository, so these three throws show the order string is
            // rejected before any data access.
            var vService = new cysalinMemoService(null);
            Assert.Throws<ArgumentException>(() => vService.SelectDataWithSearchByPage(null, "A.cysalinNothing", 0, 10, out vTotal));
            Assert.Throws<ArgumentException>(() => vService.SelectDataWithSearchByPage(null, "cysalinYear DESC extra", 0, 10, out vTotal));
            Assert.Throws<ArgumentException>(() => vService.SelectDataWithSearchByPage(null, "cysalinYear UP", 0, 10, out vTotal));
            _repository.InsertData(new cysalinMemo { cysalinYear = 2026, cysalinMemoNo = 1, cysalinMemoName = "x" });
            // A blank order string is accepted, and the one inserted row comes back.
            Assert.Single(Service.SelectDataWithSearchByPage(null, " ", 0, 10, out vTotal));
        }

        [Fact]
        public void TotalCountsEveryPageWhileAPageHoldsItsOwnRows()
        {
            for (int i = 1; i <= 12; i++)
                _repository.InsertData(new cysalinMemo { cysalinYear = 2026, cysalinMemoNo = i, cysalinAliasNo = "註" + i.ToString("000") });
            int vTotal;
            // Twelve rows at page size 10: page 0 holds numbers 12 down to 3 and page 1 holds 2
            // and 1, so rows come newest first. The total is still 12.
            var vPage = Service.SelectDataWithSearchByPage(new Dictionary<string, string>(), 1, 10, out vTotal).ToList();
            Assert.Equal(12, vTotal);
            Assert.Equal(new[] { "註002", "註001" }, vPage.Select(m => m.cysalinAliasNo));
            // Page 2 starts past the last row, and a null search behaves like an empty one.
            Assert.Empty(Service.SelectDataWithSearchByPage(null, 2, 10, out vTotal));
        }

        [Fact]
        public void SearchValuesKeepTheirQuotesAndEveryGivenKeyFilters()
        {
            _repository.InsertData(new cysalinMemo { cysalinYear = 2026, cysalinMemoNo = 1, cysalinMemoName = "O'Neil's memo", cysalinType = "1" });
            _repository.InsertData(new cysalinMemo { cysalinYear = 2026, cysalinMemoNo = 2, cysalinMemoName = "O'Neil's memo", cysalinType = "2" });
            _repository.InsertData(new cysalinMemo { cysalinYear = 2025, cysalinMemoNo = 3, cysalinMemoName = "O'Neil's memo", cysalinType = "2" });
            int vTotal;
            // Only memo 2 matches the name, type 2 and year 2026. The apostrophe in "Neil's" must
            // survive into the search. The empty alias value must not exclude rows whose alias was
            // never set.
            var vSearch = new Dictionary<string, string> { { "cysalinMemoName", "Neil's" }, { "cysalinType", "2" }, { "cysalinYear", "2026" }, { "cysalinAliasNo", "" } };
            Assert.Equal(2, Service.SelectDataWithSearchByPage(vSearch, 0, 10, out vTotal).Single().cysalinMemoNo);
        }
    }

    public static class Database
    {
        public const string Provider = "Mono.Data.Sqlite";

        /// <summary>
        /// A repository on a new SQLite file made from the shipped schema.
        /// </summary>
        public static cysalinMemoRepository NewRepository(string pFile = null)
        {
            // Without a file name, a Guid gives each call its own database.
            pFile = pFile ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            string vConnectionString = "Data Source=" + pFile + ";Enlist=false";
            // An existing file is reused as it is, and the schema runs only on a new one.
            if (!File.Exists(pFile))
            {
                using (DbConnection vConn = SqlServerStandIn.Open(vConnectionString, Provider))
                using (DbCommand vCmd = SqlServerStandIn.Command(vConn, File.ReadAllText(Path.Combine(Root, "telraRa.Repository", "cysalinMemo.sql"))))
                    vCmd.ExecuteNonQuery();
            }
            return new cysalinMemoRepository(vConnectionString, Provider);
        }

        public static string Root
        {
            get
            {
                string vDir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(vDir, "start"))) vDir = Path.GetDirectoryName(vDir.TrimEnd('/'));
                return vDir;
            }
        }
    }
}
