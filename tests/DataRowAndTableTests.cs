/*
 * Tests the row and table helpers of the Controller namespace on in-memory DataTables, with no
 * database. UsersWithCopy builds a Users table beside a Copy_Users table of the same shape whose
 * Name mark starts at "0", and the first test expects SetVal to turn that mark into "1" and keep
 * the key's old value in an extra column. The Col enum lets the same calls take columns as enum
 * members. The other tests cover how SetVal turns unparsable text into DBNull, tables built from
 * column lists and comparison tables, running numbers in primary and secondary rows, list items,
 * HTML-encoded copies and filtered imports.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using WELDAZO.Controller;
using Xunit;

namespace WELDAZO.Tests
{
    /// <summary>
    /// Jobs 12 and 13: CtrlDataRow, DataRowObject, CtrlDataTable, ColumnNameList and ComparisonTable.
    /// </summary>
    public class DataRowAndTableTests
    {
        /// <summary>
        /// Member names match the column names, so Col.Id reaches the Id column wherever a column
        /// is expected.
        /// </summary>
        private enum Col
        {
            Id,
            Name,
            Amount
        }

        /// <summary>
        /// Both tables get the same three columns, with Id as key and one row 7/Ann/1; the copy's
        /// Name is then set to "0", and AcceptChanges leaves every row Unchanged, so later edits
        /// are the only changes.
        /// </summary>
        private static DataSet UsersWithCopy()
        {
            DataSet ds = new DataSet();
            foreach (string name in new[] { "Users", "Copy_Users" })
            {
                DataTable t = ds.Tables.Add(name);
                t.Columns.Add("Id", typeof(int));
                t.Columns.Add("Name", typeof(string));
                t.Columns.Add("Amount", typeof(decimal));
                t.PrimaryKey = new[] { t.Columns["Id"] };
                t.Rows.Add(7, "Ann", 1m);
            }
            ds.Tables["Copy_Users"].Rows[0]["Name"] = "0";
            ds.AcceptChanges();
            return ds;
        }

        [Fact]
        public void SetValKeepsTheOriginalKeyAndMarksTheCopyTable()
        {
            DataSet ds = UsersWithCopy();
            DataRow row = ds.Tables["Users"].Rows[0];
            // A second row is added, accepted and then deleted, so the table holds a row in
            // Deleted state while the first row is edited.
            ds.Tables["Users"].Rows.Add(9, "Del", 0m).AcceptChanges();
            ds.Tables["Users"].Rows[1].Delete();

            // After these calls the row keeps the key's old value 7 in the added Id__#Ori# column
            // while Id becomes 8, and the copy row's Name mark changes from "0" to "1".
            CtrlDataRow.SetVal(ref row, "Name", "Bob");
            CtrlDataRow.SetVal(ref row, Col.Id, 8);

            Assert.Equal("Bob", CtrlDataRow.GetVal(ref row, "Name"));
            Assert.Equal(7, row["Id__#Ori#"]);
            Assert.Equal(8, row["Id"]);
            Assert.Equal("1", ds.Tables["Copy_Users"].Rows[0]["Name"]);
        }

        [Fact]
        public void SetValStoresDBNullForRejectedValuesAndGetValFormats()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Amount", typeof(decimal));
            dt.Columns.Add("At", typeof(DateTime));
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Span", typeof(TimeSpan));
            dt.Columns.Add("Count", typeof(int));
            dt.Rows.Add(5m, DateTime.Now, "x", null, 3);
            DataRow row = dt.Rows[0];

            // A TimeSpan column accepts the text 01:30:00, and GetVal formats it back the same
            // way.
            CtrlDataRow.SetVal(ref row, "Span", "01:30:00");
            Assert.Equal(new TimeSpan(1, 30, 0), CtrlDataRow.GetObject(ref row, "Span"));
            Assert.Equal("01:30:00", CtrlDataRow.GetVal(ref row, "Span"));
            // 1.5 does not fit an int column, so the value stored is DBNull, not a rounded or
            // truncated number.
            CtrlDataRow.SetVal(ref row, "Count", "1.5");
            Assert.Equal(DBNull.Value, row["Count"]);
            CtrlDataRow.SetVal(ref row, "Amount", "abc");
            CtrlDataRow.SetVal(ref row, "Name", null);
            CtrlDataRow.SetVal(ref row, "At", "2024/03/05 08:09:10");

            Assert.Equal(DBNull.Value, row["Amount"]);
            Assert.Equal(DBNull.Value, row["Name"]);
            // GetObject on a DBNull decimal gives 0, and GetVal on an absent column gives an empty
            // string instead of throwing.
            Assert.Equal(0, CtrlDataRow.GetObject(ref row, "Amount"));
            Assert.Equal(string.Empty, CtrlDataRow.GetVal(ref row, "Missing"));
            // Index 1 is the At column, and the date comes back as yyyy/MM/dd HH:mm:ss.
            Assert.Equal("2024/03/05 08:09:10", CtrlDataRow.GetValByIndex(ref row, 1));

            // dt has a single row, so its last row is row, and the text 12.5 is parsed into the
            // decimal column.
            CtrlDataRow.SetValAtLastRow(ref dt, "Amount", "12.5");
            Assert.Equal(12.5m, row["Amount"]);
        }

        [Fact]
        public void DataRowObjectReadsAndWritesByEnumName()
        {
            DataRow row = UsersWithCopy().Tables["Users"].Rows[0];
            DataRowObject<Col> o = new DataRowObject<Col>(row);

            // Whitespace-only text counts as null or empty for IsNullOrEmpty.
            o[Col.Name] = "  ";
            // Val with two arguments writes and with one argument reads; the text is parsed into
            // the decimal column, as Obj returns 3.25m.
            o.Val(Col.Amount, "3.25");

            Assert.True(o.IsNullOrEmpty(Col.Name));
            Assert.True(o.IsNumeric(Col.Amount));
            Assert.Equal("3.25", o.Val(Col.Amount));
            Assert.Equal(3.25m, o.Obj(Col.Amount));
        }

        [Fact]
        public void NewTablesFromColumnListsAndComparisonTables()
        {
            // Plain names from the constructor become string columns; Add with a DataType picks
            // the type, and an enum member adds a column under its name.
            ColumnNameList names = new ColumnNameList(new[] { "Name" });
            names.Add("Count", DataType.Int32);
            names.Add(Col.Amount, DataType.Decimal);
            names.Add("Small", DataType.Byte);
            DataTable dt = CtrlDataTable.GenerateNewDataTable(names);
            // The empty row holds zero in the numeric columns rather than DBNull.
            CtrlDataTable.AddNewEmptyRow(ref dt);

            Assert.Equal(typeof(string), dt.Columns["Name"].DataType);
            Assert.Equal(0, dt.Rows[0]["Count"]);
            Assert.Equal(0m, dt.Rows[0]["Amount"]);
            Assert.Equal(typeof(byte), dt.Columns["Small"].DataType);

            ComparisonTable ct = new ComparisonTable();
            ct.Add("Name", "txtName");
            // Each Add takes a column (name or enum member) and a control name; the generated
            // table gets the columns in the order added, with string for the entry given no type.
            ct.Add(Col.Id, "txtId", DataType.Int64);
            ct.Add("At", "dpAt", DataType.DateTime);
            ct.Add("Flag", "txtFlag", DataType.Byte);
            DataTable fromCt = CtrlDataTable.GenerateNewDataTable(ct);
            Assert.Equal(new[] { typeof(string), typeof(long), typeof(DateTime), typeof(byte) },
                new[] { fromCt.Columns[0].DataType, fromCt.Columns[1].DataType, fromCt.Columns[2].DataType, fromCt.Columns[3].DataType });
            Assert.Equal("Id", fromCt.Columns[1].ColumnName);
        }

        [Fact]
        public void RunningNumbersAndPrimarySecondaryRows()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("No", typeof(int));
            // Each call adds a row and fills No, and two calls on an empty table leave the last
            // row at 2.
            CtrlDataTable.AddNewEmptyRowAndSetAutoIncreamentVal(ref dt, "No");
            CtrlDataTable.AddNewEmptyRowAndSetAutoIncreamentVal(ref dt, "No");
            Assert.Equal(2, CtrlDataTable.GetLastRow(ref dt)["No"]);

            DataTable ps = new DataTable();
            ps.Columns.Add("SortNo1", typeof(int));
            ps.Columns.Add("SortNo2", typeof(int));
            // The rows hold primary 1, primary 3 and one secondary row under 3, with SortNo2 0 on
            // each primary row.
            ps.Rows.Add(1, 0);
            ps.Rows.Add(3, 0);
            ps.Rows.Add(3, 1);
            // true adds a primary row; the highest SortNo1 is 3, so the new row gets 4.
            CtrlDataTable.AddNewRowOfPrimaryAndSecondaryDataTable(ref ps, true, 0);
            Assert.Equal(4, CtrlDataTable.GetLastRow(ref ps)["SortNo1"]);
            // false adds a secondary row under primary 3, whose highest SortNo2 is 1, so the new
            // row is (3, 2).
            CtrlDataTable.AddNewRowOfPrimaryAndSecondaryDataTable(ref ps, false, 3);
            DataRow last = CtrlDataTable.GetLastRow(ref ps);
            Assert.Equal(new object[] { 3, 2 }, last.ItemArray);
            Assert.Equal(3, CtrlDataTable.GetPrimaryRowOfPrimaryAndSecondaryDataTable(ref ps, 3)["SortNo1"]);
            // An index past the last row gives null instead of throwing.
            Assert.Null(CtrlDataTable.GetRow(ref ps, 99));
        }

        [Fact]
        public void ListItemsImportAndXssSafeCopy()
        {
            DataTable src = new DataTable("Src");
            src.Columns.Add("Code", typeof(string));
            src.Columns.Add("Title", typeof(string)).MaxLength = 30;
            src.Rows.Add("A", "<script>alert('x')</script>");
            src.Rows.Add("B", "Bee");
            DataTable dest = src.Clone();

            // Each item takes its text from Title and its value from Code, in row order.
            ListItem[] items = CtrlDataTable.ToListItem(ref src, "Title", "Code");
            Assert.Equal("B", items[1].Value);
            Assert.Equal("Bee", items[1].Text);

            // The copy encodes <, > and the apostrophe, while the source row keeps its raw text.
            DataTable safe = CtrlDataTable.GetSafeDataTableAvoidXSS(ref src);
            Assert.Equal("&lt;script&gt;alert(&#39;x&#39;)&lt;/script&gt;", safe.Rows[0]["Title"]);
            Assert.Equal("<script>alert('x')</script>", src.Rows[0]["Title"]);

            // Rows matching the filter are copied into dest and, given true, removed from src,
            // which leaves one row there.
            CtrlDataTable.ImportDataRowWithConstraint(ref src, "Code = 'B'", ref dest, true);
            Assert.Equal("Bee", dest.Rows[0]["Title"]);
            Assert.Equal(1, src.Rows.Count);
        }
    }
}
