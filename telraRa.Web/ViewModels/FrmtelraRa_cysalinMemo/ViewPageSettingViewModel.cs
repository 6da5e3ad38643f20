/*
 * Empty serializable page-settings model that carries no values.
 */
using System;
using System.ComponentModel.DataAnnotations;


namespace telraRa.Web.ViewModels.FrmtelraRa_cysalinMemo
{
    [Serializable]
    public class ViewPageSettingViewModel
    {
        public ViewPageSettingViewModel()
        {
        }
    }
}
