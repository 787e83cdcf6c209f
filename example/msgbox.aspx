<%@ Page Language="C#" %>
<%@ Import Namespace="WELDAZO.Controller" %>
<script runat="server">
    /// <summary>
    /// Shows the MsgBoxSetting that CtrlPage.GoMessagePage put in Session under SessID: its
    /// message, a link to URL when one is set, and a move to URL after Countdown seconds.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        MsgBoxSetting setting = Session[Request["SessID"] ?? string.Empty] as MsgBoxSetting;
        if (setting == null)
        {
            return;
        }
        message.Text = HttpUtility.HtmlEncode(setting.Message);
        if (setting.URL.Length > 0)
        {
            link.NavigateUrl = setting.URL;
            link.Text = HttpUtility.HtmlEncode(setting.URLTitle.Length > 0 ? setting.URLTitle : setting.URL);
            link.Visible = true;
            if (setting.Countdown > 0)
            {
                HtmlMeta refresh = new HtmlMeta();
                refresh.HttpEquiv = "refresh";
                refresh.Content = setting.Countdown + ";url=" + setting.URL;
                Page.Header.Controls.Add(refresh);
            }
        }
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Message</title>
</head>
<body>
    <p><asp:Literal ID="message" runat="server" /></p>
    <p><asp:HyperLink ID="link" runat="server" Visible="false" /></p>
</body>
</html>
