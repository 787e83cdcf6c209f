<%@ Page Language="C#" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="WELDAZO.Controller" %>
<script runat="server">
    /// <summary>
    /// Test page for SearchPackList: a postback remembers the search boxes; ?do= binds them
    /// back, clears them, or begins and ends the Session cache.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack)
        {
            return;
        }
        switch (Request["do"])
        {
            case "bind":
                SearchPackList.DataBind(this);
                break;
            case "clear":
                SearchPackList.Clear();
                break;
            case "begin":
                SearchPackList.BeginCache();
                break;
            case "end":
                SearchPackList.EndCache();
                break;
        }
        Show();
    }

    protected void remember_Click(object sender, EventArgs e)
    {
        SearchPackList list = new SearchPackList("q", q);
        list.Add("kind", kind);
        list.Remember();
        Show();
    }

    private void Show()
    {
        output.Text = HttpUtility.HtmlEncode(string.Format("q={0}|kind={1}|hasKind={2}|count={3}",
            SearchPackList.GetVal("q"), SearchPackList.GetVal("kind"), SearchPackList.HasParam("kind"), SearchPackList.Count));
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>search</title></head>
<body>
    <form id="form1" runat="server">
        <asp:TextBox ID="q" runat="server" />
        <asp:DropDownList ID="kind" runat="server"><asp:ListItem Value="a" /><asp:ListItem Value="b" /><asp:ListItem Value="c" /></asp:DropDownList>
        <asp:Button ID="remember" runat="server" Text="Remember" OnClick="remember_Click" />
        <pre id="output"><asp:Literal ID="output" runat="server" /></pre>
    </form>
</body>
</html>
