using System;
using System.ComponentModel.DataAnnotations;

using Core.ViewModels;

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
