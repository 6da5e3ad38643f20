namespace telraRa.Web.FrmtelraRa_cysalinMemo
{
    public partial class Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Panel pnlSearch;

        protected global::System.Web.UI.WebControls.TextBox qrycysalinAliasNo;

        protected global::System.Web.UI.WebControls.DropDownList qrycysalinType;

        protected global::System.Web.UI.WebControls.TextBox qrycysalinMemoName;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Button btnSearchClear;

        protected global::System.Web.UI.WebControls.Button btnImport;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdfMenuID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdfType;

        protected global::System.Web.UI.WebControls.GridView GridView1;

        protected global::System.Web.UI.WebControls.Panel divPagination;
    }
}
