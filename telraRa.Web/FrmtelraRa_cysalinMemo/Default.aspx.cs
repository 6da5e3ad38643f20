/*
 * Lists memo records in a paged grid whose search criteria are kept in Session, so they survive
 * leaving and returning to the page. Page_Load builds the PageBar from the pageIndex and
 * selectedIndex query values. It then restores, clears or rebuilds the session search dictionary
 * from the search panel. Button handlers run after Load and change that dictionary or the paging.
 * Page_PreRender runs last, so ReLoad queries with the final criteria and the session year,
 * BindGridData fills the grid (raising RowDataBound for each row), and BindPagination copies the
 * paging numbers onto divPagination attributes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;

using Core.BaseForm;
using telraRa.Domain;
using telraRa.Domain.DTOs;
using Unity;
using telraRa.Interface.Service;
using shareFunction01;
using MyLibrary;
using System.Transactions;

namespace telraRa.Web.FrmtelraRa_cysalinMemo
{
    public partial class Default : basePage
    {
        /// <summary>
        /// Filled by Unity property injection; ReLoad calls it during PreRender, so it must be set
        /// by then.
        /// </summary>
        [Dependency]
        public ItsbMemoService _cysalinMemoService { get; set; }

        private IEnumerable<cysalinMemoDTO> _cysalinMemo;

        public cysalinMemoDTO Keys
        {
            get { return ViewState["Keys"] != null ? ViewState["Keys"] as cysalinMemoDTO : null; }
            set { ViewState["Keys"] = value; }
        }

        public string Mod
        {
            get { return ViewState["Mod"] != null ? ViewState["Mod"] as string : null; }
            set { ViewState["Mod"] = value; }
        }

        //開個View State，用來增加參數區分不同程式間的編輯和檢視
        public string PageMod
        {
            get { return ViewState["PageMod"] != null ? ViewState["PageMod"] as string : null; }
            set { ViewState["PageMod"] = value; }
        }

        /// <summary>
        /// Backed by the same Session key, default_Year, that ReLoad reads directly; DBConver.ToInt
        /// converts the stored object on each read.
        /// </summary>
        private int Year
        {
            get { return DBConver.ToInt(Session["default_Year"]); }
            set { Session["default_Year"] = value; }
        }

        private Dictionary<string, string> SearchValue
        {
            get { return Session["SearchValue"] != null ? (Dictionary<string, string>)Session["SearchValue"] : null; }
            set { Session["SearchValue"] = value; }
        }

        /// <summary>
        /// Not kept in ViewState, so it is null on each request and Page_Load loads it every time.
        /// </summary>
        public Web.ViewModels.FrmtelraRa_cysalinMemo.DefaultPageSettingViewModel PageSetting { get; set; }

        private Core.Model.PageBar PageBar { get; set; }

        /// <summary>
        /// Runs after Page_Load and any button click handler, so the query sees the final
        /// SearchValue and PageBar for this request.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            this.ReLoad();
            this.BindGridData();
            this.BindPagination();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (PageSetting == null)
            {
                // Settings are looked up by the base class name of the runtime page type.
                PageSetting = WebPage.GetPageSettingsByModel<Web.ViewModels.FrmtelraRa_cysalinMemo.DefaultPageSettingViewModel>(this.GetType().BaseType.Name);
            }

            // 取得 Grid 每一頁秀出的資料數量
            this.PageBar = new Core.Model.PageBar()
            {
                 PageSize = PageSetting.PageSize,
                PageIndex = this.QueryString.GetValue("pageIndex", true).GetInt(),
                ItemsCount = 0,
                SelectedIndex = this.QueryString.GetValue("selectedIndex", true).GetInt()
            }; 
            

            hdfMenuID.Value = Request.QueryString["MenuID"];

            if (!IsPostBack)
            {

                //編輯及檢視讓使用者知道要從哪裡點進來
                if (!string.IsNullOrWhiteSpace(Request.QueryString["PageMod"]))
                    PageMod = "9";
                else
                    PageMod = "2";

                string sType = Request.QueryString["type"];
                // A type passed in the query fixes the type filter and locks the dropdown so the
                // user cannot change it.
                if (!string.IsNullOrWhiteSpace(sType))
                {
                    qrycysalinType.SelectedValue = sType;
                    hdfType.Value = sType;//隱藏欄位，存表頭來源
                    qrycysalinType.Enabled = false;//後續把其他功能畫面的狀況區分開
                }

                // The single | evaluates all three tests. A query carrying selectedIndex, WIN or
                // pageindex means the user is moving within results, so the saved criteria are
                // written back into the search controls. Only pageindex is matched
                // case-insensitively.
                if (Request.Url.Query.IndexOf("selectedIndex") > -1 | Request.Url.Query.IndexOf("WIN") > -1 | Request.Url.Query.ToLower().IndexOf("pageindex") > -1)
                    this.SetSearchValue(this.SearchValue);
                else
                {
                    if (this.SearchValue != null && this.SearchValue.Count > 0 && this.PageBar.PageIndex == 0)
                        this.SearchValue.Clear();
                    else
                        this.SetSearchValue(this.SearchValue);
                }
            }
            // Rebuilds the criteria from the current search controls whenever nothing is stored,
            // which also covers the first visit in a session.
            if (this.SearchValue == null || this.SearchValue.Count == 0)
                this.SearchValue = this.GetSearchData();
        }

        #region 資料異動用區塊

        /// <summary>
        /// Requires SearchValue to be non-null, which Page_Load guarantees. The session year is
        /// forced into the criteria on every load, so the grid only ever shows the current year.
        /// The isResetIndex parameter is not read.
        /// </summary>
        public void ReLoad(bool isResetIndex = false)
        {
            if (SearchValue.ContainsKey("cysalinYear"))
            {
                SearchValue["cysalinYear"] = Session["default_Year"].ToString();
            }
            else
            {
                SearchValue.Add("cysalinYear", Session["default_Year"].ToString());
            }
            //1.從DB撈取資料
            int iRecordCount = 0;
            _cysalinMemo = _cysalinMemoService.SelectDataWithSearchByPage(SearchValue, "A.cysalinYear,A.cysalinAliasNo DESC", this.PageBar.PageIndex, this.PageBar.PageSize, out iRecordCount);

            // The total row count from the service, not the page's row count; BindPagination hands
            // it to the client pager.
            this.PageBar.ItemsCount = iRecordCount;                       
        }

        public void BindGridData()
        {
            //2.綁定資料到Grid上
            GridView1.DataSource = _cysalinMemo;
            // DataBind raises GridView1_RowDataBound once per row, which reads _cysalinMemo and
            // PageBar.
            GridView1.DataBind();
        }

        /// <summary>
        /// Exposes the paging state as HTML attributes on divPagination.
        /// </summary>
        private void BindPagination()
        {
            divPagination.Attributes.Add("PageIndex", PageBar.PageIndex.ToString());
            divPagination.Attributes.Add("PageSize", PageBar.PageSize.ToString());
            divPagination.Attributes.Add("ItemsCount", PageBar.ItemsCount.ToString());
            divPagination.Attributes.Add("SelectedIndex", PageBar.SelectedIndex.ToString());
        }


        /// <summary>
        /// For each data row, builds a select link that reloads the page with that row's index. It
        /// marks the selected row with "V" and puts the record key into the row tooltip.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow && _cysalinMemo != null && _cysalinMemo.Count() > 0)
            {
                GridViewRow gr = e.Row;

                cysalinMemoDTO drv = e.Row.DataItem as cysalinMemoDTO;

                //取得SelectedIndex後設定初始V值
                if ((e.Row.RowState & DataControlRowState.Selected) == DataControlRowState.Selected)
                    gr.SetControlValue("hlkSelect", "V");
                //3.1設定選取連結
                HyperLink hlkSelect = gr.FindControl("hlkSelect") as HyperLink;
                if (hlkSelect != null)
                {
                    // Replaces the existing selectedIndex value in the raw URL; for example
                    // "...&selectedIndex=1" on row 4 becomes "...&selectedIndex=4". RowIndex
                    // counts from 0 within the current grid page.
                    Regex regex = new Regex("selectedIndex=[^&]*");
                    if (regex.IsMatch(Request.RawUrl)) //一定存在
                        hlkSelect.NavigateUrl = regex.Replace(Request.RawUrl, "selectedIndex=" + e.Row.RowIndex);
                    else //雙重保障
                    {
                        // Appends the parameter with "?" or "&" depending on whether the URL
                        // already has a query string.
                        hlkSelect.NavigateUrl = Request.RawUrl + (Request.RawUrl.IndexOf("?") > -1 ? "&" : "?") + string.Format("selectedIndex={0}", e.Row.RowIndex);
                    }
                }

                // After a search, SelectedIndex is 0, so the first row is marked.
                if (PageBar.SelectedIndex == e.Row.RowIndex)
                    hlkSelect.Text = "V";

                //3.3設定顯示的資料
                string sToolTip = drv.cysalinYear + "_" + drv.cysalinMemoNo;
                // The tooltip holds cysalinYear and cysalinMemoNo joined by an underscore; for
                // example, year 7 and memo 5 give "7_5".
                gr.SetControlToolTip(sToolTip);//將資料鍵值塞到tooltip
                gr.SetControlValue("lbl_CreateDTime", drv.cysalinCreateDTime.ToString(), EnumExt.ControlValueType.Text);
                gr.SetControlValue("lbl_ModifyDTime", drv.cysalinModifyDTime.ToString(), EnumExt.ControlValueType.Text);
            }
        }

        #endregion

        #region 查詢區塊(第一次進來的Search為空值，如果要帶入資料，在Session中去抓取資料放到Search裡面，即為下一次開啟網頁，會是你上一次離開網頁搜尋完的結果)
        /// <summary>
        /// Replaces the stored criteria with the panel's current values and returns to the first
        /// page and row. PreRender then reloads the grid with them.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                SearchValue = GetSearchData();
                PageBar.PageIndex = 0;
                PageBar.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // When an inner exception exists, only its message is shown, after
                // DBConver.ToErrorMsg formats it.
                string message = "資料查詢發生錯誤！" + Environment.NewLine;
                if (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    message += DBConver.ToErrorMsg(ex.Message);
                }
                else
                    message += DBConver.ToErrorMsg(ex.Message);
                JavaScriptExt.Alert(message);
            }
        }

        /// <summary>
        /// Collects the search panel's control values into a new dictionary and passes each value
        /// through fun01.CleanInput before storing it.
        /// </summary>
        public Dictionary<string, string> GetSearchData()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            Dictionary<string, string> search = new Dictionary<string, string>();

            pnlSearch.GetControlsValue(result);
            foreach (KeyValuePair<string, string> kvp in result)
                search.Add(kvp.Key, fun01.CleanInput(kvp.Value));
            // PageMod "9" restricts results to cysalinKind "2"; this matches the kind the Modify
            // page assigns to records created with a PageMod other than "2".
            if ("9".Equals(PageMod))
                search.Add("cysalinKind", "2");

            return search;
        }

        /// <summary>
        /// Writes saved criteria back into the panel's direct child TextBox and DropDownList
        /// controls. A control with no matching key receives the null value of the default pair.
        /// </summary>
        public void SetSearchValue(Dictionary<string, string> Search)
        {
            if (Search != null)
            {
                foreach (Control cTmp in this.pnlSearch.Controls)
                {
                    // Drops the first three characters of the client ID and matches the first key
                    // that contains the remainder, so a key only needs to contain that name.
                    string ControlName = cTmp.ClientID.Substring(3);
                    KeyValuePair<string, string> kvp = Search.FirstOrDefault(x => x.Key.Contains(ControlName));
                    if (cTmp is TextBox)
                        ((TextBox)cTmp).Text = kvp.Value;
                    if (cTmp is DropDownList)
                        ((DropDownList)cTmp).SelectedValue = kvp.Value;
                }
            }
        }
        #endregion

        #region 自行額外增加的功能
        /// <summary>
        /// Clears only the two text boxes. The type dropdown and the stored SearchValue are
        /// unchanged, so the grid keeps the old criteria until Search is clicked.
        /// </summary>
        protected void btnSearchClear_Click(object sender, EventArgs e)
        {
            qrycysalinMemoName.Text = "";
            qrycysalinAliasNo.Text = "";
        }
        protected void btnImport_Click(object sender, EventArgs e)
        {
            string strMsg;

            var dataTransfer = new sysDataTransfer.sysDataTransfer();

            // Passes the year before DefYear and DefYear as strings, for example "4" and "5" when
            // DefYear is 5, with table name "cysalinMemo". The returned message is shown as is.
            strMsg = dataTransfer.saveData((DefYear - 1).ToString(), DefYear.ToString(), false, "cysalinMemo");


            JavaScriptExt.Alert(strMsg);//輸出結果
        }
        #endregion
    }
}
