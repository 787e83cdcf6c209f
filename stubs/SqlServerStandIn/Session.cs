// Part of the SQL Server stand-in (see Program.cs): one TDS connection, served by its own
// SQLite connection to the database file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Answers PRELOGIN, LOGIN7, SQL batches, RPCs and transaction manager requests.
    /// </summary>
    public class Session
    {
        private const int PacketSize = 4096;

        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly string _databaseFile;
        private SqliteConnection _db;
        private long _transactionId;
        private bool _inTransaction;

        /// <summary>
        /// A session over an accepted client.
        /// </summary>
        public Session(TcpClient client, string databaseFile)
        {
            _client = client;
            _stream = client.GetStream();
            _databaseFile = databaseFile;
        }

        /// <summary>
        /// Opens the SQLite file with WAL journal and a busy timeout. The journal mode is named in
        /// the connection string: by default, Mono.Data.Sqlite's Open sets a rollback journal,
        /// which waits on every other session's lock.
        /// </summary>
        public static SqliteConnection OpenDatabase(string file)
        {
            SqliteConnection db = new SqliteConnection("Data Source=" + file + ";Journal Mode=WAL");
            db.Open();
            using (SqliteCommand cmd = db.CreateCommand())
            {
                cmd.CommandText = "PRAGMA busy_timeout=10000;";
                cmd.ExecuteNonQuery();
            }
            return db;
        }

        /// <summary>
        /// Serves requests until the client goes away.
        /// </summary>
        public void Run()
        {
            try
            {
                using (_db = OpenDatabase(_databaseFile))
                {
                    byte type;
                    byte[] message;
                    while ((message = ReadMessage(out type)) != null)
                    {
                        switch (type)
                        {
                            case 0x12: Send(0x04, PreLoginResponse()); break;
                            case 0x10: Send(0x04, Login(message)); break;
                            case 0x01: Send(0x04, Batch(message)); break;
                            case 0x03: Send(0x04, Rpc(message)); break;
                            case 0x0E: Send(0x04, TransactionRequest(message)); break;
                            // An attention (cancel) message is acknowledged with DONE_ATTN, but
                            // nothing is stopped here, unlike SQL Server. Each request has already
                            // run to completion before the next message is read.
                            case 0x06: Send(0x04, Done(0xFD, 0x20, 0, 0)); break;
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                _client.Close();
            }
        }

        #region Packets

        private byte[] ReadMessage(out byte type)
        {
            type = 0;
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            while (true)
            {
                if (!ReadFully(header, 8))
                {
                    return null;
                }
                type = header[0];
                int length = (header[2] << 8) | header[3];
                byte[] body = new byte[length - 8];
                if (!ReadFully(body, body.Length))
                {
                    return null;
                }
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0)
                {
                    return message.ToArray();
                }
            }
        }

        private bool ReadFully(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = _stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }

        private void Send(byte type, byte[] data)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int chunk = Math.Min(PacketSize - 8, data.Length - offset);
                bool last = offset + chunk >= data.Length;
                byte[] packet = new byte[chunk + 8];
                packet[0] = type;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)(packet.Length >> 8);
                packet[3] = (byte)packet.Length;
                packet[6] = packetId++;
                Buffer.BlockCopy(data, offset, packet, 8, chunk);
                _stream.Write(packet, 0, packet.Length);
                offset += chunk;
            }
            while (offset < data.Length);
            _stream.Flush();
        }

        #endregion

        #region Login

        private static byte[] PreLoginResponse()
        {
            // VERSION (6 bytes), ENCRYPTION = not supported, INSTOPT, THREADID, MARS.
            byte[] data = { 0, 0, 0, 0, 0, 0, 0x02, 0, 0, 0, 0, 0, 0 };
            byte[][] options = { new byte[] { 0, 6 }, new byte[] { 1, 1 }, new byte[] { 2, 1 }, new byte[] { 3, 4 }, new byte[] { 4, 1 } };
            MemoryStream ms = new MemoryStream();
            int offset = options.Length * 5 + 1;
            foreach (byte[] o in options)
            {
                ms.WriteByte(o[0]);
                ms.WriteByte((byte)(offset >> 8));
                ms.WriteByte((byte)offset);
                ms.WriteByte(0);
                ms.WriteByte(o[1]);
                offset += o[1];
            }
            ms.WriteByte(0xFF);
            data[0] = 16;
            ms.Write(data, 0, data.Length);
            return ms.ToArray();
        }

        /// <summary>
        /// Unlike SQL Server, no user name or password is read or checked, so every LOGIN7
        /// succeeds. The database named in the login is echoed back in the ENVCHANGE, yet every
        /// session works on the same SQLite file.
        /// </summary>
        private byte[] Login(byte[] login)
        {
            int dbOffset = BitConverter.ToUInt16(login, 68);
            int dbLength = BitConverter.ToUInt16(login, 70);
            string database = Encoding.Unicode.GetString(login, dbOffset, dbLength * 2);
            bool wantsFeatures = (login[27] & 0x10) != 0;

            TokenWriter w = new TokenWriter();
            w.EnvChange(1, Encoding.Unicode.GetBytes(database), Encoding.Unicode.GetBytes("master"), true);
            w.EnvChange(7, TokenWriter.Collation, new byte[0], false);
            w.EnvChange(4, Encoding.Unicode.GetBytes(PacketSize.ToString()), Encoding.Unicode.GetBytes(PacketSize.ToString()), true);

            byte[] progName = Encoding.Unicode.GetBytes("Microsoft SQL Server");
            w.Byte(0xAD);
            w.UShort(1 + 4 + 1 + progName.Length + 4);
            w.Byte(1);
            w.Bytes(new byte[] { login[7], login[6], login[5], login[4] });
            w.Byte((byte)(progName.Length / 2));
            w.Bytes(progName);
            w.Bytes(new byte[] { 16, 0, 0, 0 });
            if (wantsFeatures)
            {
                w.Byte(0xAE);
                w.Byte(0xFF);
            }
            w.Bytes(Done(0xFD, 0, 0, 0));
            return w.ToArray();
        }

        #endregion

        #region Requests

        private static int SkipAllHeaders(byte[] message)
        {
            return (int)BitConverter.ToUInt32(message, 0);
        }

        private byte[] Batch(byte[] message)
        {
            int start = SkipAllHeaders(message);
            string sql = Encoding.Unicode.GetString(message, start, message.Length - start);
            TokenWriter w = new TokenWriter();
            Execute(w, sql, new List<KeyValuePair<string, object>>(), false);
            return w.ToArray();
        }

        private byte[] Rpc(byte[] message)
        {
            int pos = SkipAllHeaders(message);
            int nameLength = BitConverter.ToUInt16(message, pos);
            pos += 2;
            string procName;
            if (nameLength == 0xFFFF)
            {
                int procId = BitConverter.ToUInt16(message, pos);
                pos += 2;
                procName = procId == 10 ? "sp_executesql" : "#" + procId;
            }
            else
            {
                procName = Encoding.Unicode.GetString(message, pos, nameLength * 2);
                pos += nameLength * 2;
            }
            pos += 2;

            TokenWriter w = new TokenWriter();
            // Only sp_executesql runs here. Any other procedure, whether named or given by
            // procedure id, gets error 2812, where SQL Server would run a procedure that exists,
            // such as sp_prepare.
            if (!string.Equals(procName, "sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                w.Error(2812, 16, "Could not find stored procedure '" + procName + "'.");
                w.Bytes(Done(0xFE, 0x02, 0, 0));
                return w.ToArray();
            }

            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            ParamReader reader = new ParamReader(message, pos);
            while (reader.HasMore)
            {
                parameters.Add(reader.Next());
            }
            string sql = Convert.ToString(parameters[0].Value);
            parameters.RemoveRange(0, Math.Min(2, parameters.Count));
            Execute(w, sql, parameters, true);
            return w.ToArray();
        }

        private byte[] TransactionRequest(byte[] message)
        {
            int pos = SkipAllHeaders(message);
            int request = BitConverter.ToUInt16(message, pos);
            TokenWriter w = new TokenWriter();
            byte[] descriptor = BitConverter.GetBytes(_transactionId);
            try
            {
                // Only begin, commit and rollback are acted on. Other transaction manager
                // requests, such as a save point, get a plain DONE and change nothing, unlike SQL
                // Server. The isolation level that a begin request carries is not read.
                switch (request)
                {
                    case 5:
                        Run("BEGIN");
                        _inTransaction = true;
                        descriptor = BitConverter.GetBytes(++_transactionId);
                        w.EnvChange(8, descriptor, new byte[0], false);
                        break;
                    case 7:
                        Run("COMMIT");
                        _inTransaction = false;
                        w.EnvChange(9, new byte[0], descriptor, false);
                        break;
                    case 8:
                        Run("ROLLBACK");
                        _inTransaction = false;
                        w.EnvChange(10, new byte[0], descriptor, false);
                        break;
                }
                w.Bytes(Done(0xFD, 0, 0, 0));
            }
            catch (SqliteException ex)
            {
                w.Error(3902, 16, ex.Message);
                w.Bytes(Done(0xFD, 0x02, 0, 0));
            }
            return w.ToArray();
        }

        private void Run(string sql)
        {
            using (SqliteCommand cmd = _db.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs each statement of the batch; rows go back as COLMETADATA and ROW tokens, each
        /// statement ends with a DONE that carries its row count.
        /// </summary>
        private void Execute(TokenWriter w, string sql, List<KeyValuePair<string, object>> parameters, bool inProc)
        {
            byte doneToken = inProc ? (byte)0xFF : (byte)0xFD;
            List<string> statements = Statements.Split(sql);
            try
            {
                foreach (string statement in statements)
                {
                    if (statement.StartsWith("VACUUM INTO", StringComparison.Ordinal))
                    {
                        // As on SQL Server, a backup is refused inside a transaction; it copies
                        // what is committed, from a connection of its own.
                        if (_inTransaction)
                        {
                            throw new SqliteException("Cannot perform a backup or restore operation within a transaction.");
                        }
                        using (SqliteConnection other = OpenDatabase(_databaseFile))
                        using (SqliteCommand backup = other.CreateCommand())
                        {
                            backup.CommandText = statement;
                            backup.ExecuteNonQuery();
                        }
                        w.Bytes(Done(doneToken, 0x01, 0xC3, 0));
                        continue;
                    }
                    using (SqliteCommand cmd = _db.CreateCommand())
                    {
                        string text = statement;
                        int index = 0;
                        foreach (KeyValuePair<string, object> p in parameters.OrderByDescending(x => x.Key.Length))
                        {
                            // SQL Server names may hold '#', which SQLite does not read in a name.
                            string name = Regex.IsMatch(p.Key, @"^@\w+$") ? p.Key : "@standin_p" + index++;
                            Regex use = new Regex(Regex.Escape(p.Key) + @"(?![\w#$@])", RegexOptions.IgnoreCase);
                            if (use.IsMatch(text))
                            {
                                text = use.Replace(text, name);
                                cmd.Parameters.Add(new SqliteParameter(name, p.Value ?? DBNull.Value));
                            }
                        }
                        cmd.CommandText = text;
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.FieldCount > 0)
                            {
                                long rows = ResultSet.Write(w, reader);
                                w.Bytes(Done(doneToken, 0x11, 0xC1, rows));
                            }
                            else
                            {
                                while (reader.NextResult())
                                {
                                }
                                w.Bytes(Done(doneToken, 0x11, 0xC3, Math.Max(reader.RecordsAffected, 0)));
                            }
                        }
                    }
                }
                if (statements.Count == 0)
                {
                    w.Bytes(Done(doneToken, 0x01, 0, 0));
                }
                if (inProc)
                {
                    w.Byte(0x79);
                    w.Int(0);
                    w.Bytes(Done(0xFE, 0, 0, 0));
                }
                else
                {
                    w.Bytes(Done(0xFD, 0, 0, 0));
                }
            }
            catch (SqliteException ex)
            {
                // Every SQLite failure is reported as error number 50000 with SQLite's message,
                // not with the number SQL Server would give for the same fault, so code that tests
                // SqlException.Number sees other values.
                w.Error(50000, 16, ex.Message);
                w.Bytes(Done(inProc ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0));
            }
        }

        /// <summary>
        /// A DONE, DONEPROC or DONEINPROC token.
        /// </summary>
        internal static byte[] Done(byte token, int status, int command, long rows)
        {
            TokenWriter w = new TokenWriter();
            w.Byte(token);
            w.UShort(status);
            w.UShort(command);
            w.Bytes(BitConverter.GetBytes(rows));
            return w.ToArray();
        }

        #endregion
    }
}
