// Stand-in for the maker's Core.BaseForm page base and Core.Model, which are not here. basePage also
// stands in for the maker's sign-in: a session with no login_UserName gets login_UserName,
// default_Year and default_UserSysNo from Web.config appSettings.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Web.UI;
using MyLibrary;

namespace Core.BaseForm
{
    public enum PageFormStatus { NewData, ModifyData, ViewData }

    public class basePage : Page
    {
        public NameValueCollection QueryString
        {
            get { return Request.QueryString; }
        }

        /// <summary>
        /// The query's formStatus; a page opened without one only views.
        /// </summary>
        public PageFormStatus FormStatus
        {
            get
            {
                PageFormStatus vStatus;
                return Enum.TryParse(Request.QueryString["formStatus"], out vStatus) ? vStatus : PageFormStatus.ViewData;
            }
        }

        public int DefYear
        {
            get { return DBConver.ToInt(Session["default_Year"]); }
        }

        protected override void OnPreInit(EventArgs e)
        {
            if (Session["login_UserName"] == null)
                foreach (string vKey in new[] { "login_UserName", "default_Year", "default_UserSysNo" })
                    Session[vKey] = ConfigurationManager.AppSettings[vKey];
            base.OnPreInit(e);
        }
    }
}

namespace Core.Model
{
    public class PageBar
    {
        public int PageSize { get; set; }
        public int PageIndex { get; set; }
        public int ItemsCount { get; set; }
        public int SelectedIndex { get; set; }
    }
}
