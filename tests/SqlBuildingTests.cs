/*
 * Checks the SQL text the controller builds: INSERT, UPDATE and DELETE statements from a DataRow,
 * with values written as literals, and the text a SQLScript gathers, with its optional header
 * comments. It also runs one script through CtrlDB against the Items table and checks how DBParam
 * maps values to provider parameters. Flat collapses whitespace so statements compare without
 * depending on line breaks or indentation. UserRow supplies one row with an int key, a name
 * holding a quote, a bool and a null.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using WELDAZO.Controller;
using Xunit;

namespace WELDAZO.Tests
{
    /// <summary>
    /// Jobs 11 and 25: SQL text from a DataRow, SQLScript (run through CtrlDB once), SQLPack and
    /// DBParam.
    /// </summary>
    public class SqlBuildingTests
    {
        /// <summary>
        /// Turns every run of whitespace, line breaks included, into one space and trims both ends.
        /// </summary>
        private static string Flat(string sql)
        {
            return Regex.Replace(sql, @"\s+", " ").Trim();
        }

        private static DataRow UserRow()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Id", typeof(int));
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Active", typeof(bool));
            dt.Columns.Add("Note", typeof(string));
            DataRow row = dt.NewRow();
            row["Id"] = 1;
            row["Name"] = "O'Neil";
            row["Active"] = true;
            // DBNull rather than null, which the builders write as NULL.
            row["Note"] = DBNull.Value;
            dt.Rows.Add(row);
            return row;
        }

        [Fact]
        public void InsertUpdateDeleteTextUsesTheTableNameAndLiteralValues()
        {
            DataRow row = UserRow();
            DataColumn[] key = { row.Table.Columns["Id"] };

            // The quote in the name is doubled, true is written as 1 and DBNull as NULL. A column
            // name passed to the insert builder is left out, and key columns go into a WHERE
            // clause that starts with 1=1 and adds one AND per key.
            Assert.Equal("INSERT INTO Users ( Id,Name,Active,Note ) VALUES ( 1,'O''Neil',1,NULL )",
                Flat(CtrlSqlString.GetInsertSqlString("Users", row)));
            Assert.Equal("INSERT INTO Users ( Name,Active,Note ) VALUES ( 'O''Neil',1,NULL )",
                Flat(CtrlSqlString.GetInsertSqlString("Users", row, "Id")));
            Assert.Equal("UPDATE Users SET Name = 'O''Neil',Active = 1,Note = NULL WHERE 1=1 AND Id = 1",
                Flat(CtrlSqlString.GetUpdateSqlString("Users", row, key)));
            Assert.Equal("DELETE FROM Users WHERE 1=1 AND Id = 1",
                Flat(CtrlSqlString.GetDeleteSqlString("Users", row, key)));
        }

        [Fact]
        public void InsertLeavesOutAutoIncrementColumnsAndWritesDatesAndFalse()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Id", typeof(int)).AutoIncrement = true;
            dt.Columns.Add("Done", typeof(bool));
            dt.Columns.Add("At", typeof(DateTime));
            dt.Columns.Add("Span", typeof(TimeSpan));
            DataRow row = dt.NewRow();
            row["Done"] = false;
            row["At"] = new DateTime(2024, 3, 5, 10, 20, 30);
            row["Span"] = new TimeSpan(1, 30, 0);
            dt.Rows.Add(row);

            // The auto-increment column is left out without being named, and false is written as
            // 0. A DateTime is written quoted as yyyy/MM/dd HH:mm:ss and a TimeSpan quoted as
            // hh:mm:ss; a null row gives an empty string.
            Assert.Equal("INSERT INTO T ( Done,At,Span ) VALUES ( 0,'2024/03/05 10:20:30','01:30:00' )",
                Flat(CtrlSqlString.GetInsertSqlString("T", row)));
            Assert.Equal(string.Empty, CtrlSqlString.GetInsertSqlString("T", null));
        }

        [Fact]
        public void SqlScriptAppendsAndWrapsTheHeaderComments()
        {
            // Each assignment to SQL appends rather than replaces. A described script wraps its
            // text in BEGIN and END comment lines, with caller, author and edition in the header,
            // and an empty script reads back as empty.
            SQLScript script = new SQLScript("list users", "UsersPage", "dev", "1.0");
            Assert.Equal(string.Empty, script.SQL);
            script.SQL = "SELECT *";
            script.SQL = "FROM Users";
            Assert.Equal("--Descript:list users (BEGIN)\r\n--Caller:UsersPage\r\n--Author:dev\r\n--Edition:1.0\r\n" +
                "SELECT * \r\nFROM Users--Descript:list users (END)", script.SQL);

            SQLScript plain = new SQLScript();
            // With EnableSpaceChar off, the space before the line break between assigned parts is
            // dropped. Append writes its text followed by a space and a line break, with no break
            // before it, and Clear empties the script.
            plain.EnableSpaceChar = false;
            plain.SQL = "SELECT 1";
            plain.SQL = "SELECT 2";
            plain.Append("SELECT 3");
            Assert.Equal("SELECT 1\r\nSELECT 2SELECT 3 \r\n", plain.ToString());
            plain.Clear();
            Assert.Equal(string.Empty, plain.SQL);
        }

        [Fact]
        public void SqlAppendedAfterADescribedScriptIsRun()
        {
            StandIn.Start();
            // LIKE 'S_' matches S plus exactly one character, so rows from earlier runs are
            // removed first.
            CtrlDB.ExecNonQuery("DELETE FROM Items WHERE Code LIKE 'S_'");
            SQLScript inner = new SQLScript("inner insert");
            inner.Append("INSERT INTO Items (Code, Title, Qty) VALUES ('S1', 'one', 1);");
            SQLScript outer = new SQLScript();
            outer.Append("INSERT INTO Items (Code, Title, Qty) VALUES ('S3', 'three', 3);");
            outer.AppendSQLScript(inner);
            outer.Append("INSERT INTO Items (Code, Title, Qty) VALUES ('S2', 'two', 2);");

            // The inner script carries header comments, and all three inserts, before, inside and
            // after it, must run: the count is 3 and the quantities sum to 1+3+2=6.
            Assert.Equal(3, CtrlDB.ExecNonQuery(outer));
            Assert.Equal(6, CtrlDB.GetVal<int>("SELECT SUM(Qty) FROM Items WHERE Code LIKE 'S_'"));
        }

        [Fact]
        public void DBParamMapsTypesAndRemovesByName()
        {
            DBParam p = new DBParam();
            p.Add("@name", "abc");
            // A string value typed as int maps to Int32, a DateTime value typed as TimeSpan still
            // maps to DateTime, and a null value becomes DBNull.
            p.Add("@count", "5", typeof(int));
            p.Add("@when", DateTime.Today, typeof(TimeSpan));
            p.Add("@none", null);
            Assert.Equal(4, p.Count);

            System.Data.SqlClient.SqlParameter[] sp = p.ToSqlParameters();
            Assert.Equal(DbType.Int32, sp[1].DbType);
            Assert.Equal(DbType.DateTime, sp[2].DbType);
            Assert.Equal(DBNull.Value, sp[3].Value);

            // Removing by name keeps the other parameters in their order.
            p.Remove("@count");
            Assert.Equal(new[] { "@name", "@when", "@none" },
                Array.ConvertAll(p.ToDbParameters(), x => x.ParameterName));
        }
    }
}
