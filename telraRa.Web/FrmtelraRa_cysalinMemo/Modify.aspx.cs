/*
 * Creates, edits, views or deletes a single memo record inside a popup window. Page_Load reads
 * PageMod, the Keys query value (JSON) and formStatus1. On the first request, PreRender binds
 * FormView1 to the stored record or to a blank one. FormView1_DataBound then fills the key labels.
 * On save, GetData reads the form; the alias gets its prefix and padding; duplicate and
 * blank-content checks run; and the service inserts or updates inside a TransactionScope. Success
 * registers a script that reloads the parent page and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Core.BaseForm;
using telraRa.Domain;
using telraRa.Domain.DTOs;
using Unity;
using telraRa.Interface.Service;
using MyLibrary;
using MyLibrary.Plugin;
using System.Transactions;
using ShareTable.DAO;
using telraRa.Biz;
using shareFunction01;



namespace telraRa.Web.FrmtelraRa_cysalinMemo
{
    public partial class Modify : basePage
    {
        /// <summary>
        /// Set by Unity property injection before the page handlers use it.
        /// </summary>
        [Dependency]
        public ItsbMemoService _cysalinMemoService { get; set; }

        /// <summary>
        /// Holds the record only during the request that binds it; FormView1_DataBound checks it
        /// for null.
        /// </summary>
        private cysalinMemoDTO _cysalinMemo;

        /// <summary>
        /// Key of the record being shown, kept in ViewState across postbacks; PreRender uses it to
        /// load the record.
        /// </summary>
        public cysalinMemo Keys
        {
            get { return ViewState["Keys"] != null ? ViewState["Keys"] as cysalinMemo : null; }
            set { ViewState["Keys"] = value; }
        }

        /// <summary>
        /// A separately deserialized copy of the original key. EditData and DeleteDataByKeys use it
        /// to locate the stored row.
        /// </summary>
        public cysalinMemo KeysOld
        {
            get { return ViewState["KeysOld"] != null ? ViewState["KeysOld"] as cysalinMemo : null; }
            set { ViewState["KeysOld"] = value; }
        }

        /// <summary>
        /// Copied raw from the query on the first request. Only "2" selects the showMod2 layout;
        /// any other value, including null, selects showMod9.
        /// </summary>
        public string PageMod
        {
            get { return ViewState["PageMod"] != null ? ViewState["PageMod"] as string : null; }
            set { ViewState["PageMod"] = value; }
        }

        #region 頁面設定使用區塊

        /// <summary>
        /// Kept in ViewState, which needs the [Serializable] model, so it is loaded once per page
        /// and reused on postbacks.
        /// </summary>
        public Web.ViewModels.FrmtelraRa_cysalinMemo.ModifyPageSettingViewModel PageSetting
        {
            get { return ViewState["PageSetting"] != null ? ViewState["PageSetting"] as Web.ViewModels.FrmtelraRa_cysalinMemo.ModifyPageSettingViewModel : null; }
            set { ViewState["PageSetting"] = value; }
        }

        #endregion

        protected void Page_PreInit(object sender, EventArgs e)
        {

        }

        protected void Page_Load(object sender, EventArgs e)
        {
                if (!IsPostBack)
                {
                    PageMod = Request.QueryString["PageMod"];

                }

                // Runs on every request so Keys and KeysOld are never null when handlers read
                // them.
                InitAllKeys();
                //頁面設定值
                if (PageSetting == null)
                {

                    PageSetting = WebPage.GetPageSettingsByModel<telraRa.Web.ViewModels.FrmtelraRa_cysalinMemo.ModifyPageSettingViewModel>(this.GetType().BaseType.Name);

                }

                // Re-read on each request because this field is not kept in ViewState;
                // SetControlsVisible uses it to decide on the delete button.
                sFormStatus1 = Request.QueryString["formStatus1"];

        }

        //注意，在PreRender才塞綁好的資料一定要放到PreRender事件開啟，畫面setupEvent才抓資料，不然綁到第三個setupEvent才抓的進去(由下向上的制約)
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Binds only on the first request; on postbacks FormView1 rebuilds its controls and
            // the entered values from ViewState.
            if (!IsPostBack)
            {
                if (FormStatus == PageFormStatus.ModifyData || FormStatus == PageFormStatus.ViewData)
                    ReLoad(Keys);
                else
                    ReLoad();
            }

            if (PageMod == "2")
            {
                FormView1.FindControl("showMod2").Visible = true;
                FormView1.FindControl("showMod9").Visible = false;
            }
            else
            {
                FormView1.FindControl("showMod2").Visible = false;
                FormView1.FindControl("showMod9").Visible = true;

                // Fills the ddlExample template list once with existing memo names for the session
                // year and the query type.
                if (!IsPostBack)
                {
                    DropDownList ddlTemplate = FormView1.FindControl("ddlExample") as DropDownList;
                    string sType = Request.QueryString["type"];
                    string sYear = Session["default_Year"].ToString();
                    List<DBModel.cysalinMemo> query;
                    using (cysalinMemoDAO dao_cysalinMemo = new cysalinMemoDAO())
                    {
                        query = dao_cysalinMemo.getList(DBConver.ToShort(sYear), sType);

                    }
                    foreach (var cysalinMemo in query)
                    {
                        ListItem li = new ListItem();
                        // Drops the first character of each name for both text and value; for
                        // example "Aabc" becomes "abc".
                        li.Text = cysalinMemo.cysalinMemoName.Substring(1, cysalinMemo.cysalinMemoName.Length - 1);
                        li.Value = cysalinMemo.cysalinMemoName.Substring(1, cysalinMemo.cysalinMemoName.Length - 1);
                        ddlTemplate.Items.Add(li);
                    }
                }
            }

            // Inputs are editable only in new and modify modes; view and delete modes show them
            // read-only.
            SetControlsEnable(FormStatus == PageFormStatus.ModifyData || FormStatus == PageFormStatus.NewData);
            SetControlsVisible();
        }

        /// <summary>
        /// Guarantees non-null Keys and KeysOld, then on the first request deserializes both from
        /// the Keys query value.
        /// </summary>
        private void InitAllKeys()
        {
            Keys = Keys != null ? Keys : new cysalinMemo();
            KeysOld = KeysOld != null ? KeysOld : new cysalinMemo();
           


            if (!IsPostBack)
            {
                string sKeys = QueryString.GetValue("Keys", true);
                if (!string.IsNullOrEmpty(sKeys))
                {
                    // Deserializing twice gives two separate objects, so KeysOld keeps the
                    // original year and number.
                    Keys = JsonConvertExt.GetDeserializeData<cysalinMemo>(sKeys);
                    KeysOld = JsonConvertExt.GetDeserializeData<cysalinMemo>(sKeys);
                }
            }
        }

        #region 資料異動用區塊

        /// <summary>
        /// With no key, binds a blank DTO for new entry. Otherwise it loads the first record
        /// matching year and memo number; if none matches, the bound list holds null and
        /// FormView1_DataBound sets nothing.
        /// </summary>
        public void ReLoad(cysalinMemo pKeys = null)
        {
            if (pKeys == null)
                _cysalinMemo = new cysalinMemoDTO();
            else
                _cysalinMemo = _cysalinMemoService.SelectDataByKeys(pKeys.cysalinYear, pKeys.cysalinMemoNo).FirstOrDefault();

            // FormView binds to a sequence, so the single record is wrapped in a one-item list.
            FormView1.DataSource = new List<cysalinMemoDTO>() { _cysalinMemo };
            FormView1.DataBind();
        }

        /// <summary>
        /// Builds the DTO to save from the form. Requires Session login_UserName to be set, and in
        /// new or modify mode requires numeric text in both key labels; Int32.Parse throws
        /// otherwise, and btnSave_Click catches and reports the error.
        /// </summary>
        public cysalinMemoDTO GetData()
        {
            cysalinMemoDTO cysalinMemoDTO = new cysalinMemoDTO();

            FormView1.GetControlsValue<cysalinMemoDTO>(cysalinMemoDTO);

            // In new and modify modes, key and content fields are read explicitly from the named
            // controls, overriding what GetControlsValue filled.
            if (FormStatus == PageFormStatus.NewData || FormStatus == PageFormStatus.ModifyData) //此兩類連接到異動的部分進行處理
            {
                cysalinMemoDTO.cysalinYear = Int32.Parse((FormView1.FindControl("lab_cysalinYear") as Label).Text);
                cysalinMemoDTO.cysalinMemoNo = Int32.Parse((FormView1.FindControl("lab_cysalinMemoNo") as Label).Text);
                cysalinMemoDTO.cysalinMemoName = (FormView1.FindControl("txt_cysalinMemoName") as TextBox).Text;
                cysalinMemoDTO.cysalinAliasNo = (FormView1.FindControl("txt_cysalinAliasNo") as TextBox).Text;
                cysalinMemoDTO.cysalinType = (FormView1.FindControl("ddltsbType") as DropDownList).SelectedValue;

                cysalinMemoDTO.cysalinCreateDTime = DateTime.Now;
                cysalinMemoDTO.cysalinCreateUser = Session["login_UserName"].ToString();
            }

            // A new record gets kind "1" under PageMod "2" and "2" otherwise. An edit keeps the
            // kind stored in hdf_cysalinKind.
            if (FormStatus == PageFormStatus.NewData)
                cysalinMemoDTO.cysalinKind = PageMod == "2" ? "1" : "2";
            else if (FormStatus == PageFormStatus.ModifyData)
                cysalinMemoDTO.cysalinKind = (FormView1.FindControl("hdf_cysalinKind") as HiddenField).Value;

            // Modify time and user are stamped in every mode.
            cysalinMemoDTO.cysalinModifyDTime = DateTime.Now;
            cysalinMemoDTO.cysalinModifyUser = Session["login_UserName"].ToString();



            return cysalinMemoDTO;
        }

        #endregion

        #region 設定控制項功能區塊
        /// <summary>
        /// Enables or disables all FormView1 inputs. The type dropdown stays disabled whenever the
        /// query passes a type, which FormView1_DataBound also forces as its value.
        /// </summary>
        private void SetControlsEnable(bool isEnable)
        {
            FormView1.SetControlsEnable(isEnable);
            string sType = Request.QueryString["type"];
            if (!string.IsNullOrWhiteSpace(sType))
                FormView1.SetControlsEnable("ddltsbType", false);
        }

        /// <summary>
        /// Holds the formStatus1 query value; "Delete" in a non-editing mode shows the delete
        /// button.
        /// </summary>
        private string sFormStatus1 = "";
        /// <summary>
        /// Save is shown only in new and modify modes. Delete is shown only outside those modes and
        /// only when formStatus1 is "Delete". Otherwise both stay hidden.
        /// </summary>
        private void SetControlsVisible()
        {
            if (FormStatus == PageFormStatus.ModifyData || FormStatus == PageFormStatus.NewData)
            {
                Panel1.SetControlVisible("btnSave", true);
                Panel1.SetControlVisible("btnDelete", false);
            }
            else
            {
                if (sFormStatus1 == "Delete")
                {
                    Panel1.SetControlVisible("btnDelete", true);
                    Panel1.SetControlVisible("btnSave", false);
                }
                else
                {
                    Panel1.SetControlVisible("btnDelete", false);
                    Panel1.SetControlVisible("btnSave", false);
                }
            }
        }

        #endregion

        #region 設定FormView控制項項目(頭尾)
        /// <summary>
        /// Fills the key and content controls after binding. A new record takes the session year
        /// and the number from getSystemNo. An edit shows the stored values.
        /// </summary>
        protected void FormView1_DataBound(object sender, EventArgs e)
        {
            //將物件依物件type逐一將屬性的資料綁上控制項
            if (_cysalinMemo != null)
            {
                string sType = Request.QueryString["type"];

                if (FormStatus == PageFormStatus.NewData)
                {
                    string sYear = Session["default_Year"].ToString();

                    string sMemoNo = new telraRaBase01().getSystemNo(int.Parse(sYear)).ToString();
                    FormView1.SetControlValue("lab_cysalinYear", sYear);
                    FormView1.SetControlValue("lab_cysalinMemoNo", sMemoNo);
                    // The alias defaults to the system number padded to three digits: 7 becomes
                    // "007", while 1234 stays "1234".
                    FormView1.SetControlValue("txt_cysalinAliasNo", sMemoNo.PadLeft(3, '0'));
                }
                else if (FormStatus == PageFormStatus.ModifyData)
                {
                    FormView1.SetControlValue("lab_cysalinYear", _cysalinMemo.cysalinYear.ToString());
                    FormView1.SetControlValue("lab_cysalinMemoNo", _cysalinMemo.cysalinMemoNo.ToString());
                    // Removes the "註" prefix so the user edits only the number; btnSave_Click adds
                    // it back before saving.
                    FormView1.SetControlValue("txt_cysalinAliasNo", _cysalinMemo.cysalinAliasNo.Replace("註", ""));
                    FormView1.SetControlValue("txt_cysalinMemoName", _cysalinMemo.cysalinMemoName.ToString());
                    FormView1.SetControlValue("ddltsbType", _cysalinMemo.cysalinType.ToString());
                }
                // A type in the query overrides the bound type in every form status.
                if (!string.IsNullOrWhiteSpace(sType))
                    FormView1.SetControlValue("ddltsbType", sType);
            }
        }

        #endregion

        #region 按按鈕用區塊處理
        /// <summary>
        /// Validates and saves inside one TransactionScope. An early return skips Complete, so the
        /// scope is disposed without committing.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            using (TransactionScope transactionScope = new TransactionScope())
            {
                try
                {
                    cysalinMemoDTO cysalinMemoDTO = GetData();
                    // Normalizes the alias before the duplicate checks and the save; for example
                    // "7" becomes "註007".
                    cysalinMemoDTO.cysalinAliasNo = "註" + cysalinMemoDTO.cysalinAliasNo.PadLeft(3, '0');

                    // Duplicate checks use the session year, not the year shown in the label.
                    short iDefYear = DBConver.ToShort(Session["default_Year"]);

                    //先檢查編號跟其他是否重複
                    DBModel.cysalinMemo cysalinMemo;
                    using (cysalinMemoDAO cysalinMemoDAO = new cysalinMemoDAO())
                    {

                        //2.新增有沒有重複編號
                        cysalinMemo = cysalinMemoDAO.getData(iDefYear, cysalinMemoDTO.cysalinAliasNo, cysalinMemoDTO.cysalinType);
                        // A match on year, alias and type is a conflict for a new record. For an
                        // edit it is a conflict only when it belongs to a different memo number,
                        // so an edit that keeps its alias passes.
                        if (cysalinMemo != null && (FormStatus == PageFormStatus.NewData || cysalinMemo.cysalinMemoNo != cysalinMemoDTO.cysalinMemoNo))
                        {
                            JavaScriptExt.Alert("此備註號碼已存在，請更換新的備註號碼。");
                            return;
                        }

                        //2.新增有沒有重複名稱
                        cysalinMemo = cysalinMemoDAO.getDataByName(iDefYear, cysalinMemoDTO.cysalinMemoName, cysalinMemoDTO.cysalinType);
                        // The same rule applies to the memo content: an identical name of the same
                        // type in the year blocks saving unless it is the record being edited.
                        if (cysalinMemo != null && (FormStatus == PageFormStatus.NewData || cysalinMemo.cysalinMemoNo != cysalinMemoDTO.cysalinMemoNo))
                        {
                            JavaScriptExt.Alert("此備註內容已存在，可直接選用，無需新增。");
                            return;
                        }
                        //for fix 綠色交通震碎機 備註內容冒號
                        string sMemoName = cysalinMemoDTO.cysalinMemoName.Trim();
                        // Content that is blank after trimming is rejected.
                        if (string.IsNullOrWhiteSpace(sMemoName))
                        {
                            JavaScriptExt.Alert("請填寫備註內容。");
                            return;
                        }
                        // Content whose last character is the full-width colon "：" is rejected
                        // with the same message.
                        if (sMemoName.Substring(sMemoName.Length - 1, 1) == "：")
                        {
                            JavaScriptExt.Alert("請填寫備註內容。");
                            return;
                        }
                    }

                    // EditData receives the original keys from KeysOld, so the key fields of the
                    // DTO may differ from the stored row's keys.
                    if (FormStatus == PageFormStatus.NewData)
                        _cysalinMemoService.NewData(cysalinMemoDTO);
                    else if (FormStatus == PageFormStatus.ModifyData)
                        _cysalinMemoService.EditData(cysalinMemoDTO, KeysOld.cysalinYear, KeysOld.cysalinMemoNo);

                    // Commits only after the service call succeeds; an exception skips this and
                    // the scope rolls back when disposed.
                    transactionScope.Complete();
                    // The 50 ms delay lets the alert show before the parent page reloads and the
                    // Kendo window in the parent closes.
                    string js = @"
setTimeout(function(){
    alert('資料更新成功！');
    parent.location.href = parent.location.href;
    parent.MyLibraryJs.JqPluginExt.fnKendoWindowClose();
}, 50);
";
                    JavaScriptExt.RegisterStartupJS("save", js);
                }
                catch (Exception ex)
                {
                    string message = "資料儲存發生錯誤！" + Environment.NewLine;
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
        }

        protected void btnDel_Click(object sender, EventArgs e)
        {
            using (TransactionScope transactionScope = new TransactionScope())
            {
                try
                {
                    // Deletes by the original keys from KeysOld, not by the current form values.
                    _cysalinMemoService.DeleteDataByKeys(KeysOld.cysalinYear, KeysOld.cysalinMemoNo);
                    string js = @"
setTimeout(function(){
    alert('刪除成功！');
    parent.location.href = parent.location.href;
    parent.MyLibraryJs.JqPluginExt.fnKendoWindowClose();
}, 50);
";
                    // Registered before Complete; if the delete throws, this line is never
                    // reached, so the success script is not sent.
                    JavaScriptExt.RegisterStartupJS("delete", js);
                    transactionScope.Complete();
                }
                catch (Exception ex)
                {
                    string message = "資料刪除發生錯誤！" + Environment.NewLine;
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
        }

        #endregion
    }
}
