using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WELDAZO.ServerControl
{
    /// <summary>
    /// 設定要在訊息方塊控制項中, 顯示的符號。
    /// </summary>
    public enum MessagePanelIcon
    { 
        /// <summary>
        /// 請改用 Error 列舉值。
        /// </summary>
        [Obsolete("此方法已過時，請改用 Error 列舉值。")]
        Warning,
        /// <summary>
        /// 資訊。綠底、藍色驚歎號。
        /// </summary>
        Information,
        /// <summary>
        /// 警示。黑底、黃色驚歎號。
        /// </summary>
        Caution,
        /// <summary>
        /// 錯誤。紅底、白色驚歎號。
        /// </summary>
        Error
    }
}
