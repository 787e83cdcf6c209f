<%@ Page Language="C#" %>
<%@ Import Namespace="WELDAZO.Controller" %>
<script runat="server">
    /// <summary>
    /// Test page: a two-prompt ConfirmButton, a ClientPagerStyle1 over the example's products,
    /// a BackUrlManager that remembers on ?remember=1, and a PagerStyle1 moved by ?go=N.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        clientPager.CurrentPageIndex = int.Parse(Request["page"] ?? "1");
        clientPager.SetRecordCount("SELECT COUNT(*) FROM Products WHERE Id <= 42");
        rows.Text = clientPager.BeginRowID + "-" + clientPager.EndRowID;
        if (Request["remember"] == "1")
        {
            back.Remember();
        }
        backUrl.Text = HttpUtility.HtmlEncode(back.BackUrl);
        if (Request["go"] != null)
        {
            pager.SetRecordCount("SELECT COUNT(*) FROM Products");
            pager.CurrentPageIndex = int.Parse(Request["go"]);
        }
    }

    protected void confirm_Click(object sender, EventArgs e)
    {
        clicked.Text = "confirmed";
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>controls</title></head>
<body>
    <form id="form1" runat="server">
        <wz:ConfirmButton ID="confirm" runat="server" Text="Remove" ConfirmText="Sure?" EnableConfirmAgain="true" ConfirmAgainText="Really sure?" OnClick="confirm_Click" />
        <asp:Label ID="clicked" runat="server" />
        <wz:ClientPagerStyle1 ID="clientPager" runat="server" PageSize="10" />
        <span id="rows-range"><asp:Literal ID="rows" runat="server" /></span>
        <wz:BackUrlManager ID="back" runat="server" />
        <span id="back-url"><asp:Literal ID="backUrl" runat="server" /></span>
        <wz:PagerStyle1 ID="pager" runat="server" PageSize="10" />
    </form>
</body>
</html>
