using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web;

namespace WELDAZO.ServerControl
{
    /// <summary>
    /// 自訂的確認鈕。
    /// </summary>
    [ToolboxData("<{0}:ConfirmButton ID=ConfirmButton runat=server ConfirmText=確定刪除此筆資料? EnableConfirmAgain=true ConfirmAgainText=確定執行? />")]
    [DefaultProperty("Text")]
    public class ConfirmButton : Button
    {
        private string _ConfirmText = string.Empty;
        private bool _EnableConfirmAgain;
        private string _ConfirmAgainText = string.Empty;
        /// <summary>
        /// 設定或取得第一次確認時的對話方塊顯示文字。
        /// </summary>
        public string ConfirmText { get { return this._ConfirmText; } set { this._ConfirmText = value; } }
        /// <summary>
        /// 是否在點選第一次確認後，要再次跳出確認對話框。
        /// </summary>
        public bool EnableConfirmAgain { get { return this._EnableConfirmAgain; } set { this._EnableConfirmAgain = value; } }
        /// <summary>
        /// 設定或取得第二次確認時的對話方塊顯示文字。
        /// </summary>
        public string ConfirmAgainText { get { return this._ConfirmAgainText; } set { this._ConfirmAgainText = value; } }

        protected override void Render(HtmlTextWriter writer)
        {
            string onclick = string.Empty;
            if (this.EnableConfirmAgain)
            {
                // Quotes are stripped so the text cannot end the JavaScript string literal, and line
                // breaks and backslashes are escaped so it stays one valid literal. If the
                // first dialog is cancelled the handler returns false and the postback is
                // cancelled. Otherwise the second dialog decides.
                onclick = "if(confirm('" + HttpUtility.JavaScriptStringEncode(ConfirmText.Replace("'", string.Empty).Replace("\"", string.Empty)) + "')){" +
                  "return confirm('" + HttpUtility.JavaScriptStringEncode(ConfirmAgainText.Replace("'", string.Empty).Replace("\"", string.Empty)) + "');}else{return false;}";
            }
            else
            {
                // Returning false from onclick cancels the postback.
                onclick = string.Format("return confirm('{0}');", HttpUtility.JavaScriptStringEncode(ConfirmText.Replace("'", string.Empty).Replace("\"", string.Empty)));
            }
            // Added at render time, so the confirm texts set during the page life cycle are the
            // ones used.
            this.Attributes.Add("onclick", onclick);

            base.Render(writer);
        }
    }
}
