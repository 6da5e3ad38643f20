// Stand-in for the maker's MyLibrary web helpers, which are not here: value conversion, page
// scripts, page settings and the control extensions the pages call.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;

namespace MyLibrary
{
    public static class DBConver
    {
        public static int ToInt(object pValue)
        {
            int vResult;
            return int.TryParse(Convert.ToString(pValue), out vResult) ? vResult : 0;
        }

        public static short ToShort(object pValue)
        {
            short vResult;
            return short.TryParse(Convert.ToString(pValue), out vResult) ? vResult : (short)0;
        }

        /// <summary>
        /// The message on one line, as an alert shows it.
        /// </summary>
        public static string ToErrorMsg(string pMessage)
        {
            return Regex.Replace(pMessage ?? "", @"\s+", " ").Trim();
        }
    }

    public static class JavaScriptExt
    {
        public static void Alert(string pMessage)
        {
            RegisterStartupJS("alert", "alert(" + HttpUtility.JavaScriptStringEncode(pMessage, true) + ");");
        }

        public static void RegisterStartupJS(string pKey, string pScript)
        {
            Page vPage = (Page)HttpContext.Current.Handler;
            vPage.ClientScript.RegisterStartupScript(vPage.GetType(), pKey, pScript, true);
        }
    }

    public static class WebPage
    {
        /// <summary>
        /// No settings store is here: each page gets its model's own defaults.
        /// </summary>
        public static T GetPageSettingsByModel<T>(string pPageName) where T : new()
        {
            return new T();
        }
    }

    public static class EnumExt
    {
        public enum ControlValueType { Text }
    }

    public static class ControlExt
    {
        /// <summary>
        /// Sets the value a control shows: a list's selected value, a hidden field's value, else its text.
        /// </summary>
        public static void SetControlValue(this Control pParent, string pID, string pValue, EnumExt.ControlValueType pValueType = EnumExt.ControlValueType.Text)
        {
            Control vControl = pParent.FindControl(pID);
            if (vControl is ListControl) ((ListControl)vControl).SelectedValue = pValue;
            else if (vControl is HiddenField) ((HiddenField)vControl).Value = pValue;
            else if (vControl is ITextControl) ((ITextControl)vControl).Text = pValue;
        }

        public static void SetControlToolTip(this WebControl pControl, string pToolTip)
        {
            pControl.ToolTip = pToolTip;
        }

        /// <summary>
        /// Each input control's value, keyed by its ID less its three-letter prefix.
        /// </summary>
        public static void GetControlsValue(this Control pParent, Dictionary<string, string> pValues)
        {
            foreach (Control vControl in Inputs(pParent))
                pValues[vControl.ID.Substring(3)] = InputValue(vControl);
        }

        /// <summary>
        /// Each input control's value into the property named by its ID less its prefix ("txt_", "hdf_"...).
        /// </summary>
        public static void GetControlsValue<T>(this Control pParent, T pModel)
        {
            foreach (Control vControl in Inputs(pParent))
            {
                PropertyInfo vProperty = typeof(T).GetProperty(vControl.ID.Substring(3).TrimStart('_'));
                string vValue = InputValue(vControl);
                if (vProperty != null && !string.IsNullOrEmpty(vValue))
                    vProperty.SetValue(pModel, Convert.ChangeType(vValue, Nullable.GetUnderlyingType(vProperty.PropertyType) ?? vProperty.PropertyType));
            }
        }

        public static void SetControlsEnable(this Control pParent, bool pEnable)
        {
            foreach (Control vControl in Inputs(pParent))
                if (vControl is WebControl) ((WebControl)vControl).Enabled = pEnable;
        }

        public static void SetControlsEnable(this Control pParent, string pID, bool pEnable)
        {
            ((WebControl)pParent.FindControl(pID)).Enabled = pEnable;
        }

        public static void SetControlVisible(this Control pParent, string pID, bool pVisible)
        {
            pParent.FindControl(pID).Visible = pVisible;
        }

        private static IEnumerable<Control> Inputs(Control pParent)
        {
            foreach (Control vControl in pParent.Controls)
            {
                if (InputValue(vControl) != null && vControl.ID != null && vControl.ID.Length > 3)
                    yield return vControl;
                foreach (Control vChild in Inputs(vControl))
                    yield return vChild;
            }
        }

        private static string InputValue(Control pControl)
        {
            if (pControl is ListControl) return ((ListControl)pControl).SelectedValue;
            if (pControl is TextBox) return ((TextBox)pControl).Text;
            if (pControl is HiddenField) return ((HiddenField)pControl).Value;
            return null;
        }
    }

    public static class QueryStringExt
    {
        /// <summary>
        /// The query value, or with pEmptyIfNull an empty string where the query has none.
        /// </summary>
        public static string GetValue(this NameValueCollection pQuery, string pKey, bool pEmptyIfNull)
        {
            return pQuery[pKey] ?? (pEmptyIfNull ? "" : null);
        }

        public static int GetInt(this string pValue)
        {
            return DBConver.ToInt(pValue);
        }
    }
}

namespace MyLibrary.Plugin
{
    public static class JsonConvertExt
    {
        public static T GetDeserializeData<T>(string pJson)
        {
            return JsonConvert.DeserializeObject<T>(pJson);
        }
    }
}
