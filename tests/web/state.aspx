<%@ Page Language="C#" %>
<%@ Import Namespace="WELDAZO.Controller" %>
<script runat="server">
    /// <summary>
    /// Test page for CtrlSession, CtrlApplication, CtrlCache and CtrlSqlScriptReader, chosen by
    /// ?do=; every request ends by showing what they hold.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        switch (Request["do"])
        {
            case "set":
                CtrlSession.SetVal("s", "in-session");
                CtrlSession.SetVal("t", 42);
                CtrlSession.Timeout = 5;
                CtrlApplication.SetVal("a", "shared");
                CtrlCache.SetVal("c", "old", 5);
                CtrlCache.SetVal("c", "cached", 5, System.Web.Caching.CacheItemPriority.High);
                break;
            case "remove":
                CtrlSession.Remove("s");
                CtrlApplication.Remove("a");
                CtrlCache.Remove("c");
                break;
            case "clear":
                CtrlSession.Clear();
                break;
        }
        output.Text = HttpUtility.HtmlEncode(string.Format("s={0}|t={1}|timeout={2}|a={3}|c={4}|script={5}|missing={6}",
            CtrlSession.GetText("s"), CtrlSession.GetVal("t"), Request["do"] == "set" ? CtrlSession.Timeout.ToString() : "-", CtrlApplication.GetVal("a"), CtrlCache.GetVal("c"),
            CtrlSqlScriptReader.GetSqlScript("products.sql").Trim(), CtrlSqlScriptReader.GetSqlScript("missing.sql")));
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>state</title></head>
<body><pre id="output"><asp:Literal ID="output" runat="server" /></pre></body>
</html>
