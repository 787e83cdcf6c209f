// Stand-in for SQL Server, for running and testing this project only: it listens on
// 127.0.0.1, speaks enough TDS 7.4 for System.Data.SqlClient, and hands every statement to
// SQLite through Mono.Data.Sqlite. It is not SQL Server and reads no T-SQL beyond what
// Statements.cs translates.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// mono SqlServerStandIn.exe &lt;port&gt; &lt;database file&gt; [&lt;script.sql&gt; ...]
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Opens or creates the SQLite file, runs the scripts once, then serves until stopped.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: mono SqlServerStandIn.exe <port> <database file> [<script.sql> ...]");
                return 2;
            }
            int port = int.Parse(args[0]);
            string databaseFile = Path.GetFullPath(args[1]);
            using (SqliteConnection setup = Session.OpenDatabase(databaseFile))
            {
                for (int i = 2; i < args.Length; i++)
                {
                    using (SqliteCommand cmd = setup.CreateCommand())
                    {
                        cmd.CommandText = File.ReadAllText(args[i]);
                        cmd.ExecuteNonQuery();
                    }
                }
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + port + " using " + databaseFile);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread t = new Thread(() => new Session(client, databaseFile).Run());
                t.IsBackground = true;
                t.Start();
            }
        }
    }
}
