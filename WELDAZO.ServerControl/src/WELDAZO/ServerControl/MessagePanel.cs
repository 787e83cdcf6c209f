/*
 * Shows a one-time message box on a page, carrying the message across requests in session state.
 * Show stores the message and icon under a key built from the request path and the control's
 * UniqueID. When a message is pending, OnPreRender adds the panel's stylesheet to the page header
 * once. Render writes the panel markup and then removes the session entry, so a message is
 * displayed on one render only. Because the entry lives in session, a message set before a
 * redirect appears on the next request that renders the same control on the same path.
 */
using System;
using System.Collections.Generic;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WELDAZO.ServerControl
{
    [ToolboxData("<{0}:MessagePanel runat=server />")]
    public class MessagePanel : System.Web.UI.Control
    {
        /// <summary>
        /// Set in OnPreRender when the page has a header, telling Render the stylesheet is already
        /// linked there and need not be written inline.
        /// </summary>
        private bool _IsAddCss = false;
        private MessagePanelObject _obj;
        /// <summary>
        /// Joins the URL path segments, so the query string is ignored: for the path /app/list.aspx
        /// and UniqueID msg the key is '/app/list.aspx_MessagePanel_msg'.
        /// </summary>
        private string SessionKey
        {
            get
            {
                string _sKey = string.Empty;
                string[] _segments = this.Page.Request.Url.Segments;
                for (int i = 0; i < _segments.Length; i++)
                {
                    _sKey += _segments[i];
                }
                _sKey = _sKey + "_MessagePanel_" + this.UniqueID;
                return _sKey;
            }
        }

        public void Show(string Message, MessagePanelIcon icon)
        {
            MessagePanelObject _sObj = new MessagePanelObject(Message, icon);

            // A second call before rendering replaces the first message.
            Page.Session[SessionKey] = _sObj;
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (Page.Session[SessionKey] == null)
                return;

            if (Page.Header != null)
            {
                string _styleID = "ui_message_panel";
                // The fixed ID lets several panels on one page share a single link element.
                if (Page.Header.FindControl(_styleID) == null)
                {
                    string _styleSheetUrl = Page.ClientScript.GetWebResourceUrl(
                        this.GetType(),
                        "TM.ServerControl.TM.Style.MessagePanel.ui-message-panel.css");

                    HtmlLink _styleLink = new HtmlLink();
                    _styleLink.Href = _styleSheetUrl;
                    _styleLink.ID = _styleID;
                    _styleLink.Attributes.Add("rel", "stylesheet");
                    _styleLink.Attributes.Add("type", "text/css");
                    Page.Header.Controls.Add(_styleLink);
                }

                _IsAddCss = true;
            }
            
        }

        protected override void Render(HtmlTextWriter writer)
        {
            string _sKey = SessionKey;
            if (Page.Session[_sKey] == null)
                return;

            _obj = (MessagePanelObject)Page.Session[_sKey];
            if (string.IsNullOrEmpty(_obj.CurrentMessage))
                return;

            // 轉換 Icon 成對應的樣式名稱
            string _icon;
            // Warning and Error share the 'warning' class; unmapped values add no extra class.
            switch (_obj.CurrentIcon)
            {
                case MessagePanelIcon.Warning:
                case MessagePanelIcon.Error:
                    _icon = "warning";
                    break;
                case MessagePanelIcon.Information:
                    _icon = "info";
                    break;
                case MessagePanelIcon.Caution:
                    _icon = "caution";
                    break;
                default:
                    _icon = string.Empty;
                    break;
            }

            // 將 Style 補入 HTML 中
            if (!_IsAddCss)
            {
                string _styleSheetUrl = Page.ClientScript.GetWebResourceUrl(
                    this.GetType(),
                    "TM.ServerControl.TM.Style.MessagePanel.ui-message-panel.css");

                HtmlLink _styleLink = new HtmlLink();
                _styleLink.Href = _styleSheetUrl;
                _styleLink.Attributes.Add("rel", "stylesheet");
                _styleLink.Attributes.Add("type", "text/css");
                _styleLink.RenderControl(writer);
            }

            writer.Write(string.Format("\n<div id=\"{0}\" class=\"ui-message-panel {1}\">\n", this.UniqueID, _icon));
            writer.Write("\t<div class=\"icon\"></div>\n");
            writer.Write("\t<div class=\"message\">\n");
            // Encoding comes before the newline replacement so the inserted <br /> tags stay
            // markup while characters in the message itself are escaped.
            writer.Write(HttpUtility.HtmlEncode(_obj.CurrentMessage).Replace("\n", "<br />") + "\n");
            writer.Write("\t</div>\n");
            writer.Write("\t<div class=\"clrfix\"></div>\n");
            writer.Write("</div>\n");

            // 在 render 後清除
            if (Page.Session[_sKey] != null)
            {
                Page.Session.Remove(_sKey);
            }
        }

        /// <summary>
        /// Marked Serializable so it can be held by session state modes that serialize their
        /// contents.
        /// </summary>
        [Serializable]
        private class MessagePanelObject
        {
            public string CurrentMessage;
            public MessagePanelIcon CurrentIcon;

            public MessagePanelObject(string Message, MessagePanelIcon icon)
            {
                CurrentMessage = Message;
                CurrentIcon = icon;
            }
        }
    }
}
