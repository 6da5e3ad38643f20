/*
 * Serializable settings for the memo list page; PageSize starts at 10 grid rows per page unless
 * loaded settings change it.
 */
using System;
using System.ComponentModel.DataAnnotations;


namespace telraRa.Web.ViewModels.FrmtelraRa_cysalinMemo
{
    [Serializable]
    public class DefaultPageSettingViewModel
    {
        public DefaultPageSettingViewModel()
        {
            this.PageSize = 10;
        }

        /// <summary>
        /// 設定GridView頁數的PageSize
        /// </summary>
        public int PageSize
        { get; set; }
    }
}
