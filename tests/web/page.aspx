<%@ Page Language="C#" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="WELDAZO.Controller" %>
<script runat="server">
    /// <summary>
    /// Test page for CtrlPage, WebParam and GetX, chosen by ?do=.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        switch (Request["do"])
        {
            case "link":
                WebParam link = new WebParam();
                link.Add("id", 7);
                link.AddToEncrypt("secret", "s3 cr=t&x+y");
                output.Text = HttpUtility.HtmlEncode("page.aspx?" + link);
                break;
            case "go":
                CtrlPage.Go(ExecuteMode.Edit, new WebParam("id", "7"));
                break;
            case "msg":
                CtrlPage.GoMessagePage("Saved <ok>", 3, "Default.aspx", "Home");
                break;
            case "excel":
                CtrlPage.WriteToClientAsExcel("<table><tr><td>1</td></tr></table>", "report.xls");
                break;
            case "menu":
                List<string> pairs = new List<string>();
                foreach (KeyValuePair<string, string> p in CtrlPage.CurrentModeParametersOfMenuID)
                {
                    pairs.Add(p.Key + ":" + p.Value);
                }
                output.Text = HttpUtility.HtmlEncode("menu=" + string.Join(";", pairs.ToArray()));
                break;
            default:
                output.Text = HttpUtility.HtmlEncode(string.Format("id={0}|secret={1}|missing={2}|mode={3}|page={4}",
                    GetX.Val["id"], GetX.Val["secret"], GetX.Val["missing"], CtrlPage.CurrentExecuteMode, CtrlPage.CurrentPageName));
                break;
        }
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>page</title></head>
<body><pre id="output"><asp:Literal ID="output" runat="server" /></pre></body>
</html>
