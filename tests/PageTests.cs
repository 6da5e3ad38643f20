/*
 * Drives the memo list and edit pages end to end. An App fixture starts the web application as its
 * own process on a fresh copy of the web root, and a Browser talks to it over HTTP with a cookie
 * session, posting back each page's own input fields as Web Forms expects. The tests seed and
 * check rows through a repository opened on the copy's App_Data database. Every test in the class
 * shares one App, so seeds number each memo past every memo in any year, and counts are read from
 * the database rather than fixed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using telraRa.Domain;
using telraRa.Repository;
using telraRa.Web.ViewModels.FrmtelraRa_cysalinMemo;
using Xunit;

namespace telraRa.Tests
{
    /// <summary>
    /// The application as the start script starts it, on ports of its own, on a copy of the web root.
    /// </summary>
    public class App : IDisposable
    {
        /// <summary>
        /// Ends in a slash so that relative page names resolve beneath it.
        /// </summary>
        public readonly string Url;
        public readonly cysalinMemoRepository Repository;
        private readonly Process _process;
        /// <summary>
        /// A new folder name for each fixture, so the site and its database are copies that Dispose
        /// can delete.
        /// </summary>
        private readonly string _webRoot = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public App()
        {
            // cp -r to a path that does not exist yet creates that path as the copy itself.
            Process.Start("cp", "-r " + Path.Combine(Database.Root, "telraRa.Web") + " " + _webRoot).WaitForExit();
            int vPort = FreePort();
            // PORT becomes the port of Url; FCGI_PORT gets a second free port.
            var vStart = new ProcessStartInfo("bash", Path.Combine(Database.Root, "start")) { UseShellExecute = false };
            vStart.EnvironmentVariables["NO_BUILD"] = "1";
            vStart.EnvironmentVariables["WEB_ROOT"] = _webRoot;
            vStart.EnvironmentVariables["PORT"] = vPort.ToString();
            vStart.EnvironmentVariables["FCGI_PORT"] = FreePort().ToString();
            _process = Process.Start(vStart);
            Url = "http://127.0.0.1:" + vPort + "/FrmtelraRa_cysalinMemo/";
            // Polls up to 120 times, a second apart, until Default.aspx answers 200; if it never
            // does, the constructor still returns and the tests fail on their own requests.
            for (int i = 0; i < 120 && Status("Default.aspx") != HttpStatusCode.OK; i++) Thread.Sleep(1000);
            Repository = Database.NewRepository(Path.Combine(_webRoot, "App_Data", "telraRa.db"));
        }

        public void Dispose()
        {
            // kill sends its default signal by process id; the wait of up to 10 seconds comes
            // before the folder is deleted.
            Process.Start("kill", _process.Id.ToString()).WaitForExit();
            _process.WaitForExit(10000);
            Directory.Delete(_webRoot, true);
        }

        private HttpStatusCode Status(string pPage)
        {
            // A refused connection surfaces as AggregateException from Result and counts as status
            // 0, so the wait loop keeps polling.
            try { return new Browser(Url).Client.GetAsync(pPage).Result.StatusCode; }
            catch (AggregateException) { return 0; }
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick an unused loopback port; the listener is stopped so the
            // app can bind it.
            var vListener = new TcpListener(IPAddress.Loopback, 0);
            vListener.Start();
            int vPort = ((IPEndPoint)vListener.LocalEndpoint).Port;
            vListener.Stop();
            return vPort;
        }
    }

    /// <summary>
    /// A session of one user: GETs pages and posts them back with their own fields and the given ones.
    /// </summary>
    public class Browser
    {
        public readonly HttpClient Client;

        public Browser(string pUrl)
        {
            // The cookie container keeps the session cookie, so all requests of one Browser share
            // one session.
            Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(pUrl) };
        }

        public string Get(string pPage)
        {
            return Client.GetStringAsync(pPage).Result;
        }

        public string Post(string pPage, string pHtml, params string[] pNamesAndValues)
        {
            var vFields = new Dictionary<string, string>();
            // Collects each input tag the page rendered, hidden view state included, as a browser
            // would post it; select elements are not matched.
            foreach (Match vInput in Regex.Matches(pHtml, "<input [^>]*>"))
            {
                string vName = Attribute(vInput.Value, "name");
                // Submit buttons are left out so only the button named in pNamesAndValues raises
                // its click; disabled inputs are left out, as browsers leave them out.
                if (Attribute(vInput.Value, "type") != "submit" && vName != null && Attribute(vInput.Value, "disabled") == null)
                    vFields[vName] = WebUtility.HtmlDecode(Attribute(vInput.Value, "value") ?? "");
            }
            // Names sit at even positions and values at odd ones, overriding the page's values; an
            // odd count throws IndexOutOfRangeException.
            for (int i = 0; i < pNamesAndValues.Length; i += 2) vFields[pNamesAndValues[i]] = pNamesAndValues[i + 1];
            return Client.PostAsync(pPage, new FormUrlEncodedContent(vFields)).Result.Content.ReadAsStringAsync().Result;
        }

        private static string Attribute(string pTag, string pName)
        {
            // Only double-quoted attributes preceded by a space match; an absent attribute gives
            // null.
            Match vMatch = Regex.Match(pTag, " " + pName + "=\"([^\"]*)\"");
            return vMatch.Success ? vMatch.Groups[1].Value : null;
        }
    }

    /// <summary>
    /// One App serves every test here, while xUnit builds a new instance, and so a new Browser and
    /// session, for each test.
    /// </summary>
    public class PageTests : IClassFixture<App>
    {
        private const int Year = 2026; // Web.config's default_Year
        private const string NewUrl = "Modify.aspx?formStatus=NewData&PageMod=2&type=";
        /// <summary>
        /// Read from the view model's own defaults, which the page settings return unchanged.
        /// </summary>
        private static readonly int PageSize = new DefaultPageSettingViewModel().PageSize;
        private readonly App _app;
        private readonly Browser _browser;

        public PageTests(App pApp)
        {
            _app = pApp;
            _browser = new Browser(pApp.Url);
        }

        [Fact]
        public void ListShowsTheYearTenAPage()
        {
            // PageSize + 1 memos make a second page certain; last year's memo must appear on
            // neither page.
            for (int i = 0; i <= PageSize; i++) Seed(Year, "清單" + i);
            Seed(Year - 1, "去年清單");
            // Counted from the database, since other tests add memos to the same year.
            int vTotal = Memos(Year).Count;
            string vPage = _browser.Get("Default.aspx");
            Assert.Contains("ItemsCount=\"" + vTotal + "\"", vPage);
            Assert.Equal(PageSize, Rows(vPage).Count);
            // Page indexes start at 0: with PageSize 10 and 23 memos the last index is 22 / 10 =
            // 2, holding 22 % 10 + 1 = 3 rows; with 20 memos, index 1 holds 10.
            string vLastPage = _browser.Get("Default.aspx?pageIndex=" + (vTotal - 1) / PageSize);
            Assert.Equal((vTotal - 1) % PageSize + 1, Rows(vLastPage).Count);
            Assert.DoesNotContain("去年清單", vLastPage + vPage);
            // An out-of-range selectedIndex of 12 is expected to come back as 0.
            Assert.Contains("?selectedIndex=0\"", _browser.Get("Default.aspx?selectedIndex=12"));
        }

        [Fact]
        public void SearchFiltersByNameAliasAndTypeAndClearEmptiesTheFields()
        {
            cysalinMemo vFirst = Seed(Year, "搜尋甲", "1", "3");
            Seed(Year, "搜尋乙", "1", "1");
            string vPage = _browser.Get("Default.aspx");
            // The name matches in part and the type exactly, so of the two seeds only the type 3
            // one passes.
            vPage = _browser.Post("Default.aspx", vPage, "qrycysalinMemoName", "搜尋", "qrycysalinType", "3", "btnSearch", "查詢");
            Assert.Equal(new[] { "搜尋甲" }, Rows(vPage));
            // The returned page still holds the last filter in its inputs, so name and type are
            // blanked; Substring(1) drops the leading 註 of the alias, e.g. 註042 gives 042.
            vPage = _browser.Post("Default.aspx", vPage, "qrycysalinMemoName", "", "qrycysalinType", "", "qrycysalinAliasNo", vFirst.cysalinAliasNo.Substring(1), "btnSearch", "查詢");
            Assert.Equal(new[] { "搜尋甲" }, Rows(vPage));
            vPage = _browser.Post("Default.aspx", vPage, "qrycysalinMemoName", "x", "btnSearchClear", "清除");
            // After Clear no query input may render a value attribute, though x was posted as the
            // name.
            Assert.DoesNotMatch("name=\"qrycysalin\\w+\"[^>]*value=", vPage);
        }

        [Fact]
        public void ImportCopiesLastYearsMemos()
        {
            cysalinMemo vMemo = Seed(Year - 1, "匯入");
            string vPage = _browser.Post("Default.aspx", _browser.Get("Default.aspx"), "btnImport", "匯入去年資料");
            Assert.Contains((Year - 1) + " 年資料已轉入 " + Year + " 年", vPage);
            // The seed's number is past every memo in any year, so its copy in Year meets no
            // existing row and keeps that number.
            Assert.Equal("匯入", Memo(Year, vMemo.cysalinMemoNo).cysalinMemoName);
        }

        [Fact]
        public void AddTakesTheYearsNextNumberAndSavesThePaddedAlias()
        {
            // This memo takes a number above all of this year's, so the check below shows that the
            // next number counts only this year.
            Seed(Year + 1, "明年");
            // DefaultIfEmpty gives 0 for an empty year, so the first number is 1.
            int vNext = Memos(Year).Select(m => m.cysalinMemoNo).DefaultIfEmpty().Max() + 1;
            string vPage = _browser.Get(NewUrl);
            Assert.Contains(">" + vNext + "</span>", vPage);
            vPage = Save(vPage, NewUrl, vNext.ToString(), "新增的備註");
            Assert.Contains("資料更新成功", vPage);
            cysalinMemo vMemo = Memo(Year, vNext);
            // The alias is 註 plus the number padded to three digits, e.g. 7 gives 註007; kind 1 is
            // expected under PageMod=2.
            Assert.Equal(new[] { "註" + vNext.ToString("000"), "新增的備註", "1" }, new[] { vMemo.cysalinAliasNo, vMemo.cysalinMemoName, vMemo.cysalinKind });
        }

        [Fact]
        public void SaveRefusesDuplicatesAndEmptyNames()
        {
            cysalinMemo vMemo = Seed(Year, "重複");
            // One rendered form is posted back four times; none of the refusals may add a row.
            string vPage = _browser.Get(NewUrl);
            int vCount = Memos(Year).Count;
            Assert.Contains("此備註號碼已存在", Save(vPage, NewUrl, vMemo.cysalinAliasNo.Substring(1), "別的"));
            Assert.Contains("此備註內容已存在", Save(vPage, NewUrl, "999", "重複"));
            Assert.Contains("請填寫備註內容", Save(vPage, NewUrl, "999", " "));
            // A name of only 說明： is expected to count as empty.
            Assert.Contains("請填寫備註內容", Save(vPage, NewUrl, "999", "說明："));
            Assert.Equal(vCount, Memos(Year).Count);
        }

        [Fact]
        public void EditChangesTheMemo()
        {
            cysalinMemo vMemo = Seed(Year, "修改前");
            string vPage = _browser.Get(ModifyUrl("ModifyData", vMemo));
            // The memo's own alias is posted back and must not count as a duplicate of itself.
            Assert.Contains("資料更新成功", Save(vPage, ModifyUrl("ModifyData", vMemo), vMemo.cysalinAliasNo.Substring(1), "修改後"));
            Assert.Equal("修改後", Memo(Year, vMemo.cysalinMemoNo).cysalinMemoName);
        }

        [Fact]
        public void ViewShowsTheMemoWithoutButtons()
        {
            cysalinMemo vMemo = Seed(Year, "檢視");
            string vPage = _browser.Get(ModifyUrl("ViewData", vMemo));
            Assert.Contains("value=\"檢視\"", vPage);
            Assert.DoesNotContain("btnSave", vPage);
            Assert.DoesNotContain("btnDelete", vPage);
        }

        [Fact]
        public void DeleteRemovesTheMemo()
        {
            cysalinMemo vMemo = Seed(Year, "刪除");
            // formStatus1=Delete on a view page is expected to render the delete button that the
            // post then presses.
            string vUrl = ModifyUrl("ViewData", vMemo) + "&formStatus1=Delete";
            Assert.Contains("刪除成功", _browser.Post(vUrl, _browser.Get(vUrl), "btnDelete", "刪除"));
            Assert.Null(Memo(Year, vMemo.cysalinMemoNo));
        }

        [Fact]
        public void PageModListsAndSavesKindTwoWithTheTemplateList()
        {
            Seed(Year, "一般備註", "1");
            Seed(Year, "範本備註", "2");
            string vPage = _browser.Get("Default.aspx?PageMod=1");
            Assert.Contains("範本備註", Rows(vPage));
            Assert.DoesNotContain("一般備註", Rows(vPage));
            Assert.Contains("PageMod=9", vPage);
            vPage = _browser.Get("Modify.aspx?formStatus=NewData&PageMod=9&type=");
            Assert.Contains("<option value=\"本備註\">", vPage);
            // The number is read from the form's label, since the page assigns it.
            int vNo = int.Parse(Regex.Match(vPage, "lab_cysalinMemoNo\">(\\d+)").Groups[1].Value);
            Assert.Contains("資料更新成功", Save(vPage, "Modify.aspx?formStatus=NewData&PageMod=9&type=", vNo.ToString(), "樣式二"));
            Assert.Equal("2", Memo(Year, vNo).cysalinKind);
        }

        private string Save(string pPage, string pUrl, string pAliasNo, string pName)
        {
            // Post collects only input tags, so every value the save needs goes in explicitly with
            // btnSave; FormView1$ is the prefix the form view puts on its field names.
            return _browser.Post(pUrl, pPage, "FormView1$txt_cysalinAliasNo", pAliasNo, "FormView1$txt_cysalinMemoName", pName, "FormView1$ddltsbType", "1", "btnSave", "儲存");
        }

        private static string ModifyUrl(string pStatus, cysalinMemo pKeys)
        {
            // Keys is URI-escaped JSON, e.g. {"cysalinYear":2026,"cysalinMemoNo":5}.
            return "Modify.aspx?formStatus=" + pStatus + "&PageMod=2&type=&Keys=" + Uri.EscapeDataString("{\"cysalinYear\":" + pKeys.cysalinYear + ",\"cysalinMemoNo\":" + pKeys.cysalinMemoNo + "}");
        }

        private static List<string> Rows(string pPage)
        {
            // Takes the third cell of each row that has a title; .*? does not cross line breaks,
            // so the cells must follow one another on one line.
            return Regex.Matches(pPage, "<tr title=[^>]*>\\s*<td>.*?</td><td>.*?</td><td>(.*?)</td>").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        /// <summary>
        /// A memo of the year numbered past every memo there is, so numbers and aliases never meet.
        /// </summary>
        private cysalinMemo Seed(int pYear, string pName, string pKind = "1", string pType = "1")
        {
            // The largest number over every year plus one: a highest of 41 gives 42 and alias
            // 註042, while 1234 would give 註1234.
            int vNo = _app.Repository.SelectAnyData("", "", "", null).Select(m => m.cysalinMemoNo).DefaultIfEmpty().Max() + 1;
            var vMemo = new cysalinMemo { cysalinYear = pYear, cysalinMemoNo = vNo, cysalinMemoName = pName, cysalinAliasNo = "註" + vNo.ToString("000"), cysalinKind = pKind, cysalinType = pType };
            _app.Repository.InsertData(vMemo);
            return vMemo;
        }

        private List<cysalinMemo> Memos(int pYear)
        {
            // Relies on the repository's select naming the table A; with a null model, no
            // parameters are bound.
            return _app.Repository.SelectAnyData("", "AND A.cysalinYear = " + pYear, "", null).ToList();
        }

        private cysalinMemo Memo(int pYear, int pMemoNo)
        {
            // Null when no row comes back.
            return _app.Repository.SelectData(new cysalinMemo { cysalinYear = pYear, cysalinMemoNo = pMemoNo }).FirstOrDefault();
        }
    }
}
