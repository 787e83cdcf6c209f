/*
 * Runs CtrlDB, CtrlSQLPack and the pagers' SetRecordCount against the database behind the Main
 * connection string, using its Users and Items tables. The constructor starts StandIn and empties
 * both tables before every test, so each test counts only the rows it adds. Parameters travel in
 * DBParam objects and scripts are built up in SQLScript. The tests check returned tables and
 * counts, how GetVal reports a missing row, transactions that commit or are dropped after a
 * failure, the error log written on SQL failures, backups, and insert, update and delete
 * statements made from DataRows.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using WELDAZO.Controller;
using WELDAZO.ServerControl;
using Xunit;

namespace WELDAZO.Tests
{
    /// <summary>
    /// Jobs 9, 10, 3 and 4: CtrlDB, CtrlSQLPack and the pagers' record counts, through the SQL
    /// Server stand-in in stubs/.
    /// </summary>
    public class DatabaseTests
    {
        /// <summary>
        /// xunit makes a new instance for each test, so this runs before every test and each one
        /// starts with empty tables.
        /// </summary>
        public DatabaseTests()
        {
            StandIn.Start();
            CtrlDB.ExecNonQuery("DELETE FROM Users; DELETE FROM Items");
        }

        private static void AddItems(params string[] codes)
        {
            foreach (string code in codes)
            {
                DBParam p = new DBParam();
                p.Add("@code", code);
                p.Add("@title", "Item " + code);
                // Qty is the code's length, so a, bb and ccc get 1, 2 and 3.
                p.Add("@qty", code.Length, typeof(int));
                CtrlDB.ExecNonQuery("INSERT INTO Items (Code, Title, Qty) VALUES (@code, @title, @qty)", p);
            }
        }

        [Fact]
        public void QueriesCountsAndScalarsThroughCtrlDB()
        {
            AddItems("a", "bb", "ccc");

            DBParam p = new DBParam();
            p.Add("@min", 2, typeof(int));
            DataTable dt = CtrlDB.ExecQuery("SELECT Code, Title, Qty FROM Items WHERE Qty >= @min ORDER BY Code", p);
            Assert.Equal(new[] { "bb", "ccc" }, new[] { dt.Rows[0]["Code"], dt.Rows[1]["Code"] });
            Assert.Equal(typeof(int), dt.Columns["Qty"].DataType);
            // The DBParam is empty after the query, so its parameters are not left over for
            // another command.
            Assert.Equal(0, p.Count);

            // Qty below 3 matches a and bb, so two rows change, and the table still holds three
            // rows.
            Assert.Equal(2, CtrlDB.ExecNonQuery("UPDATE Items SET Qty = Qty + 1 WHERE Qty < 3"));
            Assert.Equal(3, CtrlDB.GetVal<int>("SELECT COUNT(*) FROM Items"));

            int missing = 5;
            DBParam none = new DBParam();
            none.Add("@code", "zzz");
            // No row matches, so GetVal returns false and sets the ref value from 5 to 0.
            Assert.False(CtrlDB.GetVal(ref missing, "SELECT Qty FROM Items WHERE Code = @code", none));
            Assert.Equal(0, missing);
            string title = null;
            // A string target for a query with no matching row returns true and sets an empty
            // string, unlike the int case above.
            Assert.True(CtrlDB.GetVal(ref title, "SELECT Title FROM Items WHERE Code = 'zzz'"));
            Assert.Equal(string.Empty, title);
            SQLScript script = new SQLScript("count items");
            // Each SQL assignment appends to the script, so the two parts together count all three
            // items.
            script.SQL = "SELECT COUNT(*)";
            script.SQL = "FROM Items";
            int count = 0;
            Assert.True(CtrlDB.GetVal(ref count, script));
            Assert.Equal(3, count);
            Assert.Equal(3, (int)CtrlDB.ExecQuery(script).Rows[0][0]);
            // ExecQuery also takes an explicit connection string in place of the default one.
            Assert.Equal(1, CtrlDB.ExecQuery("SELECT 1", CtrlWebConfig.GetConnectionString("Main")).Rows.Count);
        }

        [Fact]
        public void TransactionsCommitAndRollBackOnFailure()
        {
            // BeginTransaction is called right away, so the default connection comes back open;
            // the insert joins the transaction through the ref argument and is committed.
            using (SqlConnection conn = CtrlDB.DefaultOpenedSqlConnection)
            {
                SqlTransaction tran = conn.BeginTransaction();
                CtrlDB.ExecNonQuery("INSERT INTO Items (Code, Title, Qty) VALUES ('t1', 'kept', 1)", ref tran);
                tran.Commit();
            }
            // This connection must be opened by hand; the failing insert throws, and the
            // uncommitted transaction goes away with the disposed connection, taking t2 with it.
            using (SqlConnection conn = CtrlDB.GetSqlConnection("Main"))
            {
                conn.Open();
                SqlTransaction tran = conn.BeginTransaction();
                CtrlDB.ExecNonQuery("INSERT INTO Items (Code, Title, Qty) VALUES ('t2', 'lost', 1)", ref tran);
                Assert.Throws<SqlException>(() => CtrlDB.ExecNonQuery("INSERT INTO NoSuchTable VALUES (1)", ref tran));
            }
            // Only t1 remains, so the commit kept its row and the failed transaction dropped t2.
            Assert.Equal(new object[] { "t1" }, Array.ConvertAll(CtrlDB.ExecQuery("SELECT Code FROM Items").Select(), r => r[0]));

            Assert.Throws<SqlException>(() => CtrlDB.ExecNonQuery("INSERT INTO Items (Code) VALUES ('t1')"));
            Assert.Throws<SqlException>(() => CtrlDB.ExecQuery("SELECT nothing FROM nowhere"));
            Assert.Throws<SqlException>(() => CtrlDB.ExecNonQuery("usp_Missing", CommandType.StoredProcedure));
            // SQL errors are written to a daily file under #SQL.LOG in the startup folder, and
            // WaitForText returns the file's text once it holds the failed statement.
            string errorLog = Path.Combine(System.Windows.Forms.Application.StartupPath, "#SQL.LOG", DateTime.Now.ToString("yyyy-MM-dd") + "_ERRORSQL.log");
            Assert.Contains("INSERT INTO NoSuchTable", FileLogMailTests.WaitForText(errorLog, "INSERT INTO NoSuchTable"));
        }

        [Fact]
        public void DetectConnectionAndBackup()
        {
            // A working connection string passes without throwing, while port 1 with a two-second
            // timeout must throw.
            CtrlDB.DetectSqlConnectionString(CtrlWebConfig.GetConnectionString());
            Assert.ThrowsAny<Exception>(() => CtrlDB.DetectSqlConnectionString("Data Source=127.0.0.1,1;User ID=sa;Password=x;Connect Timeout=2"));

            AddItems("bk");
            Assert.Equal(1, CtrlDB.GetVal<int>("SELECT COUNT(*) FROM Items"));
            // A new directory name under the temp path, so the backup has to create the folder as
            // well as the file.
            string dir = Path.Combine(Path.GetTempPath(), "weldazo-backup-" + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(dir, "BackEnd.bak");
            Assert.True(CtrlDB.BackupDatabase("BackEnd", file));
            Assert.True(new FileInfo(file).Length > 0);
            Assert.Contains("Item bk", File.ReadAllText(file));

            using (SqlConnection conn = CtrlDB.DefaultOpenedSqlConnection)
            {
                SqlTransaction tran = conn.BeginTransaction();
                // This instance method takes the open transaction, a directory and a file name,
                // and writes the backup there.
                new CtrlDB().BackupDatabaseByDefine1(ref tran, dir, "again.bak");
                tran.Commit();
            }
            Assert.Contains("Item bk", File.ReadAllText(Path.Combine(dir, "again.bak")));
            // A second backup to the same existing file returns false.
            Assert.False(CtrlDB.BackupDatabase("BackEnd", file));
        }

        [Fact]
        public void SqlPacksInsertUpdateAndDeleteRows()
        {
            // WHERE 1 = 0 gives the Users columns with no rows; the table name, auto-increment Id
            // and primary key are set by hand before the insert is built.
            DataTable users = CtrlDB.ExecQuery("SELECT Id, Name, Amount, Joined, Active FROM Users WHERE 1 = 0");
            users.TableName = "Users";
            users.Columns["Id"].AutoIncrement = true;
            users.PrimaryKey = new[] { users.Columns["Id"] };
            DataRow row = users.NewRow();
            row["Name"] = "Ann";
            row["Amount"] = 12.5m;
            row["Joined"] = new DateTime(2024, 3, 5);
            row["Active"] = true;
            users.Rows.Add(row);

            SQLPack insert = CtrlSQLPack.GetInsertSQLPack(row);
            // The insert's query returns the new Id in its first cell, so it is run with ExecQuery
            // rather than ExecNonQuery.
            int id = Convert.ToInt32(CtrlDB.ExecQuery(insert.SQL, insert.DBParam).Rows[0][0]);
            DataTable read = CtrlDB.ExecQuery("SELECT * FROM Users WHERE Id = " + id);
            Assert.Equal("Ann", read.Rows[0]["Name"]);
            Assert.Equal(12.5m, read.Rows[0]["Amount"]);
            Assert.Equal(new DateTime(2024, 3, 5), read.Rows[0]["Joined"]);
            Assert.Equal(true, read.Rows[0]["Active"]);

            read.TableName = "Users";
            read.PrimaryKey = new[] { read.Columns["Id"] };
            // Copy_Users gets one string column per Users column, all "0", so no column counts as
            // changed until SetVal below marks Name.
            DataTable marks = new DataTable("Copy_Users");
            foreach (DataColumn c in read.Columns)
            {
                marks.Columns.Add(c.ColumnName, typeof(string));
            }
            marks.PrimaryKey = new[] { marks.Columns["Id"] };
            marks.Rows.Add(id.ToString(), "0", "0", "0", "0");
            DataSet ds = new DataSet();
            ds.Tables.Add(read);
            ds.Tables.Add(marks);
            DataRow stored = read.Rows[0];
            CtrlDataRow.SetVal(ref stored, "Name", "Bob");
            // Only the marked Name goes into the update, so Amount is absent from its SQL.
            SQLPack update = CtrlSQLPack.GetUpdateSQLPack(stored);
            Assert.DoesNotContain("Amount", update.SQL);
            Assert.Equal(1, CtrlDB.ExecNonQuery(update.SQL, update.DBParam));
            Assert.Equal("Bob", CtrlDB.GetVal<string>("SELECT Name FROM Users WHERE Id = " + id));

            DataTable again = CtrlDB.ExecQuery("SELECT Id, Name FROM Users WHERE Id = " + id);
            again.TableName = "Users";
            again.Columns["Id"].AutoIncrement = true;
            again.PrimaryKey = new[] { again.Columns["Id"] };
            again.Rows[0]["Name"] = "Cy";
            // With no Copy_Users table in a DataSet, the update is built from the row alone, and
            // the auto-increment Id is not set from a parameter named @Id.
            SQLPack plainUpdate = CtrlSQLPack.GetUpdateSQLPack(again.Rows[0]);
            Assert.DoesNotMatch(@"Id = @Id\b", plainUpdate.SQL);
            Assert.Equal(1, CtrlDB.ExecNonQuery(plainUpdate.SQL, plainUpdate.DBParam));
            Assert.Equal("Cy", CtrlDB.GetVal<string>("SELECT Name FROM Users WHERE Id = " + id));

            // The delete uses the row's key and removes the only Users row.
            SQLPack delete = CtrlSQLPack.GetDeleteSQLPack(stored);
            Assert.Equal(1, CtrlDB.ExecNonQuery(delete.SQL, delete.DBParam));
            Assert.Equal(0, CtrlDB.GetVal<int>("SELECT COUNT(*) FROM Users"));
        }

        [Fact]
        public void PagersCountRecordsWithSql()
        {
            AddItems("p1", "p2", "p3", "p4");
            PagerStyle1 pager = new PagerStyle1();
            // SetRecordCount runs the count query and keeps the result in RecordCount; p3 and p4
            // are the only codes above p2 for the script below.
            pager.SetRecordCount("SELECT COUNT(*) FROM Items");
            Assert.Equal(4, pager.RecordCount);

            ClientPagerStyle1 client = new ClientPagerStyle1();
            SQLScript script = new SQLScript();
            script.SQL = "SELECT COUNT(*) FROM Items WHERE Code > 'p2'";
            client.SetRecordCount(script);
            Assert.Equal(2, client.RecordCount);
        }
    }
}
