<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="WELDAZO.Controller" %>
<script runat="server">
    /// <summary>
    /// Test page for CtrlWebControl and Ctrl: values written on the first request, read back on
    /// a postback; a GridView bound and read back through a ComparisonTable.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack)
        {
            return;
        }
        Ctrl.Val(text, "hello");
        CheckBox check = flag;
        CtrlWebControl.SetVal(ref check, "1");
        Ctrl.Val(kind, "Z");
        Ctrl.Val(date, "2024/05/07");
        Ctrl.Val(amount, "1234.5");
        Ctrl.ValByID(form1, "hidden", "h1");
        Control picked = pick;
        CtrlWebControl.SetVal(ref picked, "x");

        DataTable people = new DataTable();
        people.Columns.Add("Name");
        people.Rows.Add("Ann");
        people.Rows.Add("<script>alert(1)</" + "script>");
        people.Rows.Add("Cy");
        CtrlWebControl.GridCtrl.SetDataSourceAndBind(ref grid, people);

        Control container = form1;
        ListItem[] items = { new ListItem("One", "A01"), new ListItem("Two", "A02") };
        CtrlWebControl.ListItemCtrl.SetItems(ref container, "lost", items, "A07", new ListItem("--", ""));

        Panel panel = box;
        CtrlWebControl.Initial(ref panel);
        Control label = note;
        output.Text = HttpUtility.HtmlEncode("html=" + CtrlWebControl.GetHTML(ref label));
    }

    protected void read_Click(object sender, EventArgs e)
    {
        ComparisonTable ct = new ComparisonTable();
        ct.Add("Name", "name");
        DataTable rows = CtrlWebControl.GridCtrl.ToTable(ref grid, ct, "remove");
        List<string> names = new List<string>();
        foreach (DataRow r in rows.Rows)
        {
            names.Add(r["Name"].ToString());
        }
        CheckBoxList checkList = pick;
        output.Text = HttpUtility.HtmlEncode(string.Format("text={0}|flag={1}|kind={2}|date={3}|amount={4}|hidden={5}|rows={6}|pick={7}",
            Ctrl.Val(text), Ctrl.Val(flag), Ctrl.Val(kind), Ctrl.Val(date), Ctrl.Val(amount), Ctrl.ValByID(form1, "hidden"), string.Join(",", names.ToArray()),
            CtrlWebControl.GetVal(ref checkList)));
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>webcontrol</title></head>
<body>
    <form id="form1" runat="server">
        <asp:TextBox ID="text" runat="server" />
        <asp:CheckBox ID="flag" runat="server" />
        <asp:DropDownList ID="kind" runat="server"><asp:ListItem Value="A" Text="a" /><asp:ListItem Value="B" Text="b" /></asp:DropDownList>
        <wz:DatePickerTextBox ID="date" runat="server" />
        <wz:DecimalTextBox ID="amount" runat="server" DecimalPoint="2" />
        <asp:HiddenField ID="hidden" runat="server" />
        <asp:CheckBoxList ID="pick" runat="server"><asp:ListItem Value="x" /><asp:ListItem Value="y" /></asp:CheckBoxList>
        <asp:DropDownList ID="lost" runat="server" />
        <asp:GridView ID="grid" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundField DataField="Name" HeaderText="Shown" />
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:TextBox ID="name" runat="server" Text='<%# Eval("Name") %>' />
                        <asp:CheckBox ID="remove" runat="server" />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Panel ID="box" runat="server"><asp:TextBox ID="inner" runat="server" Text="full" /><asp:Label ID="innerLabel" runat="server" Text="full" /></asp:Panel>
        <asp:Label ID="note" runat="server" CssClass="note" Text="Note" />
        <asp:Button ID="read" runat="server" Text="Read" OnClick="read_Click" />
        <pre id="output"><asp:Literal ID="output" runat="server" /></pre>
    </form>
</body>
</html>
