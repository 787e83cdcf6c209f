<%@ Page Language="C#" %>
<%@ Import Namespace="WELDAZO.Controller" %>
<%@ Import Namespace="WELDAZO.ServerControl" %>
<script runat="server">
    /// <summary>
    /// Counts the products for the pager and shows the current page of them.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        pager.SetRecordCount("SELECT COUNT(*) FROM Products");
        DBParam range = new DBParam();
        range.Add("@first", pager.BeginRowID, typeof(int));
        range.Add("@last", pager.EndRowID, typeof(int));
        products.DataSource = CtrlDB.ExecQuery("SELECT Id, Name FROM Products WHERE Id BETWEEN @first AND @last ORDER BY Id", range);
        products.DataBind();
    }

    /// <summary>
    /// Shows the tool bar's action and search text in the message panel.
    /// </summary>
    protected void toolbar_ToolBarClick(object sender, ToolBarClickEventArgs e)
    {
        message.Show("Action: " + e.CurrentButtonAction + ", search: " + e.SearchValue, MessagePanelIcon.Information);
    }

    /// <summary>
    /// Reads back the date and decimal boxes.
    /// </summary>
    protected void read_Click(object sender, EventArgs e)
    {
        result.Text = HttpUtility.HtmlEncode(string.Format("Date: {0} | Minguo: {1} | IsDate: {2} | Decimal: {3} | Value: {4}",
            date.Text, date.TextOfZh, date.IsDate, amount.Text, amount.Value));
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Back end example</title>
</head>
<body>
    <form id="form1" runat="server">
        <wz:ToolBarStyle ID="toolbar" runat="server" OnToolBarClick="toolbar_ToolBarClick" />
        <wz:MessagePanel ID="message" runat="server" />
        <asp:GridView ID="products" runat="server" />
        <wz:PagerStyle1 ID="pager" runat="server" PageSize="10" />
        <p>
            <wz:DatePickerTextBox ID="date" runat="server" />
            <wz:DecimalTextBox ID="amount" runat="server" DecimalPoint="2" />
            <asp:Button ID="read" runat="server" Text="Read" OnClick="read_Click" />
        </p>
        <p><asp:Label ID="result" runat="server" /></p>
    </form>
</body>
</html>
