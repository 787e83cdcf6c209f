/*
 * Exercises the controller's static helpers outside any web request. It round-trips an encrypted
 * query string back into its pairs and writes the system, SQL and error-SQL logs, checking each
 * daily file. It saves, reads and removes text and XML files, and sends a mail to a local SMTP
 * debugging server started as a child process. The log tests read what the logger wrote through
 * WaitForText, which waits for each entry to appear instead of reading the file once. The
 * roll-over test uses reflection through SetLogField and SetDayBack to put the logger's private
 * day and file fields back before writing, so its next entry has to move to today's file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using WELDAZO.Controller;
using Xunit;

namespace WELDAZO.Tests
{
    /// <summary>
    /// Jobs 15 (3DES round trip), 17, 23 and 24: parameters, logs, mail and files.
    /// </summary>
    public class FileLogMailTests
    {
        /// <summary>
        /// Scratch folder under the system temp path; only the text and XML file test uses it, and
        /// that test removes its own subfolder at the start and the end.
        /// </summary>
        private static readonly string Work = Path.Combine(Path.GetTempPath(), "weldazo-tests");

        /// <summary>
        /// Polls the file up to 50 times, 100 ms apart, for about five seconds, and returns its
        /// content as soon as it holds the text. On time-out it returns whatever the file holds, or
        /// an empty string if the file never appeared, so the caller's Assert.Contains fails with
        /// that content shown.
        /// </summary>
        internal static string WaitForText(string path, string text)
        {
            for (int i = 0; i < 50; i++)
            {
                if (File.Exists(path))
                {
                    string content = File.ReadAllText(path);
                    if (content.Contains(text))
                    {
                        return content;
                    }
                }
                Thread.Sleep(100);
            }
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        [Fact]
        public void EncryptedQueryStringComesBackAsItsPairs()
        {
            // The name is URL-encoded before encryption, and the result comes back URL-encoded as
            // well, so it is decoded before checking that the plain pair no longer shows and
            // before parsing it.
            string encrypted = CtrlPage.ParseEncryptedQueryString("id=7&name=" + HttpUtility.UrlEncode("王 co"));
            Assert.DoesNotContain("id=7", HttpUtility.UrlDecode(encrypted));

            var pairs = CtrlPage.ParseDecryptedQueryString(HttpUtility.UrlDecode(encrypted));
            Assert.Equal("7", pairs["id"]);
            Assert.Equal("王 co", pairs["name"]);
            // The named variant must equal the parameter name, an equals sign and the text from
            // the first call, so encrypting the same input has to give the same output each time.
            Assert.Equal(CtrlPage.EncryptCodeWebParamName + "=" + encrypted, CtrlPage.ParseEncryptedQueryStringWithName("id=7&name=" + HttpUtility.UrlEncode("王 co")));
            // Text that is not valid encrypted input yields an empty collection rather than an
            // exception, and an empty query encrypts to an empty string.
            Assert.Equal(0, CtrlPage.ParseDecryptedQueryString("not-base64!").Count);
            Assert.Equal(string.Empty, CtrlPage.ParseEncryptedQueryString(string.Empty));
        }

        [Fact]
        public void SysAndSqlLogsGoToDailyFilesWithTheirHeaders()
        {
            // Log file names start with the local date in yyyy-MM-dd form, giving one file per day
            // and kind, such as today plus _SYS.log.
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            string sysDir = Path.Combine(System.Windows.Forms.Application.StartupPath, "#SYS.LOG");
            string sqlDir = Path.Combine(System.Windows.Forms.Application.StartupPath, "#SQL.LOG");
            // Both log folders sit beside the running program and are removed first so the files
            // checked below start empty.
            CtrlDirectory.Remove(sysDir);
            CtrlDirectory.Remove(sqlDir);

            CtrlSysLog.AddSysLog("first entry");
            string sys = WaitForText(Path.Combine(sysDir, today + "_SYS.log"), "first entry");
            Assert.Contains("/*******************************************************************************/", sys);
            Assert.Contains("--$TIME=" + today, sys);
            Assert.Contains("first entry", sys);

            DBParam p = new DBParam();
            // The name is given without the @ and holds a single quote. The log must still declare
            // it with the @, sized NVARCHAR(6) from its six characters, with the quote doubled
            // inside an N'' literal.
            p.Add("name", "O'Neil");
            // A parameter added with an explicit int type is declared as INT and written without
            // quotes.
            p.Add("@n", 5, typeof(int));
            CtrlSysLog.AddSqlLog(new SQLPack("SELECT 1 WHERE Name = @name", p));
            string sql = WaitForText(Path.Combine(sqlDir, today + "_SQL.log"), "SELECT 1");
            Assert.Contains("DECLARE @name NVARCHAR(6) SET @name = N'O''Neil'", sql);
            Assert.Contains("DECLARE @n INT SET @n = 5", sql);

            // A failed statement goes to a third file in the SQL log folder, named with the
            // _ERRORSQL suffix.
            CtrlSysLog.AddErrorSqlLog(new SQLPack("SELECT broken"));
            Assert.Contains("SELECT broken", WaitForText(Path.Combine(sqlDir, today + "_ERRORSQL.log"), "SELECT broken"));
        }

        /// <summary>
        /// Sets one of CtrlSysLog's static fields, to stand for the state a day change leaves.
        /// </summary>
        private static void SetLogField(string name, string value)
        {
            // GetField looks for a private static field; a wrong name makes it return null and
            // SetValue then throws NullReferenceException, so the names built in SetDayBack must
            // match the logger's fields exactly.
            typeof(CtrlSysLog).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
        }

        /// <summary>
        /// Puts one writer back on 2000-01-01: its day and its file in the given folder.
        /// </summary>
        private static void SetDayBack(string writer, string dir, string suffix)
        {
            // Field names are built as an underscore plus writer plus Date or FileFullName, so
            // writer is one of SysLog, SqlLog or ErrorSqlLog as the test below passes them.
            SetLogField("_" + writer + "Date", "2000-01-01");
            SetLogField("_" + writer + "FileFullName", Path.Combine(dir, "2000-01-01" + suffix));
        }

        [Fact]
        public void EachLogRollsOverToTheNewDayInItsOwnFolder()
        {
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            string sysDir = Path.Combine(System.Windows.Forms.Application.StartupPath, "#SYS.LOG");
            string sqlDir = Path.Combine(System.Windows.Forms.Application.StartupPath, "#SQL.LOG");
            // Emptying the folders again means the final check for files of the past day sees only
            // what this test's writes left.
            CtrlDirectory.Remove(sysDir);
            CtrlDirectory.Remove(sqlDir);

            // An ERRORSQL entry before any SQL entry, then a day change.
            SetLogField("_SqlLogFileFullName", string.Empty);
            // The SQL writer is left with no current day or file while only the error writer is
            // set back, and the error entry must still land in today's ERRORSQL file.
            SetLogField("_SqlLogDate", string.Empty);
            SetDayBack("ErrorSqlLog", sqlDir, "_ERRORSQL.log");
            CtrlSysLog.AddErrorSqlLog(new SQLPack("SELECT 'error first'"));
            Assert.Contains("error first", WaitForText(Path.Combine(sqlDir, today + "_ERRORSQL.log"), "error first"));

            // A day change with a SYS entry written first.
            SetDayBack("SysLog", sysDir, "_SYS.log");
            SetDayBack("SqlLog", sqlDir, "_SQL.log");
            SetDayBack("ErrorSqlLog", sqlDir, "_ERRORSQL.log");
            // Once the SYS writer has moved to today, the SQL and ERRORSQL writers, still set
            // back, must each move to today's file in the SQL folder on their own.
            CtrlSysLog.AddSysLog("sys first");
            Assert.Contains("sys first", WaitForText(Path.Combine(sysDir, today + "_SYS.log"), "sys first"));
            CtrlSysLog.AddSqlLog(new SQLPack("SELECT 'day two'"));
            CtrlSysLog.AddErrorSqlLog(new SQLPack("SELECT 'error two'"));
            Assert.Contains("day two", WaitForText(Path.Combine(sqlDir, today + "_SQL.log"), "day two"));
            Assert.Contains("error two", WaitForText(Path.Combine(sqlDir, today + "_ERRORSQL.log"), "error two"));
            // Setting the fields back never creates a file, so any file named for the past day
            // would mean a write went to the old path.
            Assert.Empty(Directory.GetFiles(sqlDir, "2000-01-01*"));
        }

        [Fact]
        public void TextAndXmlFilesAreWrittenReadAndRemoved()
        {
            string dir = Path.Combine(Work, "files");
            // The folder is removed and made again so the file checks start from an empty folder.
            CtrlDirectory.Remove(dir);
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "note.txt");

            // The first save rewrites the file with the default encoding, and the second, with
            // IsRewriteFile false, appends. Reading both back as UTF-8 must give the two texts
            // joined with nothing between them.
            new TextFile(path, "第一行\n").Save();
            TextFile more = new TextFile(path, "second", Encoding.UTF8);
            more.IsRewriteFile = false;
            more.Save();
            Assert.Equal("第一行\nsecond", CtrlTextFile.ReadToEnd(path, Encoding.UTF8));
            // A new TextFile with default settings overwrites the file rather than appending to
            // it.
            new TextFile(path, "only").Save();
            Assert.Equal("only", CtrlTextFile.ReadToEnd(path));
            // Reading a missing file returns an empty string, while saving under folders that do
            // not exist throws; Assert.Throws requires exactly the Exception type, not a subclass.
            Assert.Equal(string.Empty, CtrlTextFile.ReadToEnd(Path.Combine(dir, "missing.txt")));
            Assert.Throws<Exception>(() => new TextFile(Path.Combine(dir, "no", "such", "x.txt"), "x").Save());

            string xml = Path.Combine(dir, "config.xml");
            File.WriteAllText(xml, "<root><item name=\"alpha\">text-of-item</item></root>");
            // GetVal returns the inner text of the named element and GetAttr one of its
            // attributes; a missing attribute or a missing file gives an empty string.
            Assert.Equal("text-of-item", CtrlXmlFile.GetVal(xml, "item"));
            Assert.Equal("alpha", CtrlXmlFile.GetAttr(xml, "item", "name"));
            Assert.Equal(string.Empty, CtrlXmlFile.GetAttr(xml, "item", "other"));
            Assert.Equal(string.Empty, CtrlXmlFile.GetVal(Path.Combine(dir, "missing.xml"), "item"));

            CtrlDirectory.Remove(dir);
            Assert.False(Directory.Exists(dir));
        }

        [Fact]
        public void MailIsSentThroughTheSmtpServer()
        {
            // Binding to port 0 lets the system choose a free port, which is read and then
            // released so the SMTP server can take it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Runs Python's smtpd debugging server, which prints each message it receives to
            // standard output, ending with a line holding END MESSAGE. The -u flag keeps that
            // output unbuffered.
            ProcessStartInfo start = new ProcessStartInfo("python3", "-u -m smtpd -n -c DebuggingServer 127.0.0.1:" + port);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            StringBuilder received = new StringBuilder();
            using (Process smtp = Process.Start(start))
            {
                // Output lines arrive on another thread, so each append takes a lock on the
                // builder.
                smtp.OutputDataReceived += (s, e) => { lock (received) { received.AppendLine(e.Data); } };
                smtp.BeginOutputReadLine();
                // Gives the server a second to start listening before the mail is sent.
                Thread.Sleep(1000);

                EMail mail = new EMail();
                mail.SmtpHost = "127.0.0.1";
                mail.SmtpPort = port;
                mail.SetFrom("site@example.test", "Site");
                mail.AddTo("user@example.test");
                mail.Subject = "Order 42";
                mail.Body = "Your order is ready.";
                mail.Send();

                // Waits up to about three seconds for the end marker, then kills the server; the
                // asserts check the headers and body as the server printed them.
                for (int i = 0; i < 30 && !received.ToString().Contains("END MESSAGE"); i++)
                {
                    Thread.Sleep(100);
                }
                smtp.Kill();
            }
            string text = received.ToString();
            Assert.Contains("Subject: Order 42", text);
            Assert.Contains("To: user@example.test", text);
            Assert.Contains("Your order is ready.", text);
        }
    }
}
