using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace WELDAZO.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in from stubs/ once for the test run, on the port of the
    /// test config's "Main" connection string, over a fresh SQLite file.
    /// </summary>
    internal static class StandIn
    {
        public const int Port = 14330;
        private static Process _process;

        /// <summary>
        /// Starts the stand-in, if it is not running yet, and waits until it listens.
        /// </summary>
        public static void Start()
        {
            if (_process != null)
            {
                return;
            }
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string db = Path.Combine(Path.GetTempPath(), "weldazo-standin-" + Guid.NewGuid().ToString("N") + ".db");
            string schema = Path.Combine(Path.GetTempPath(), "weldazo-schema.sql");
            File.WriteAllText(schema,
                "CREATE TABLE Users (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name NVARCHAR(50), Amount MONEY, Joined DATETIME, Active BIT);" +
                "CREATE TABLE Items (Code NVARCHAR(10) PRIMARY KEY, Title NVARCHAR(50), Qty INT);");
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "SqlServerStandIn.exe") + "\" " + Port + " \"" + db + "\" \"" + schema + "\"");
            start.UseShellExecute = false;
            _process = Process.Start(start);
            AppDomain.CurrentDomain.DomainUnload += (s, e) => { try { _process.Kill(); } catch { } };
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
