// Part of the SQL Server stand-in (see Program.cs): splits a batch into statements and
// translates the only T-SQL that the library sends and SQLite does not read.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>
    /// Splits batches on semicolons outside strings, names and comments, and translates
    /// SELECT @@IDENTITY and BACKUP DATABASE.
    /// </summary>
    public static class Statements
    {
        private static readonly Regex Identity = new Regex(@"\bSELECT\s+@@IDENTITY\b", RegexOptions.IgnoreCase);
        private static readonly Regex Backup = new Regex(@"^\s*BACKUP\s+DATABASE\s+(\[[^\]]*(\]\][^\]]*)*\]|\S+)\s+TO\s+DISK\s*=\s*'((?:[^']|'')*)'\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Comments = new Regex(@"--[^\n]*|/\*.*?\*/", RegexOptions.Singleline);

        /// <summary>
        /// The statements of a batch, each in SQLite's words; empty ones are left out.
        /// </summary>
        public static List<string> Split(string batch)
        {
            List<string> parts = new List<string>();
            StringBuilder current = new StringBuilder();
            int i = 0;
            while (i < batch.Length)
            {
                char c = batch[i];
                if (c == '\'' || c == '"' || c == '[')
                {
                    char close = c == '[' ? ']' : c;
                    int end = i + 1;
                    while (end < batch.Length)
                    {
                        if (batch[end] == close)
                        {
                            if (end + 1 < batch.Length && batch[end + 1] == close)
                            {
                                end += 2;
                                continue;
                            }
                            break;
                        }
                        end++;
                    }
                    end = System.Math.Min(end, batch.Length - 1);
                    current.Append(batch, i, end - i + 1);
                    i = end + 1;
                }
                else if (c == '-' && i + 1 < batch.Length && batch[i + 1] == '-')
                {
                    int end = batch.IndexOf('\n', i);
                    end = end < 0 ? batch.Length : end;
                    current.Append(batch, i, end - i);
                    i = end;
                }
                else if (c == '/' && i + 1 < batch.Length && batch[i + 1] == '*')
                {
                    int end = batch.IndexOf("*/", i + 2);
                    end = end < 0 ? batch.Length : end + 2;
                    current.Append(batch, i, end - i);
                    i = end;
                }
                else if (c == ';')
                {
                    Add(parts, current.ToString());
                    current.Clear();
                    i++;
                }
                else
                {
                    current.Append(c);
                    i++;
                }
            }
            Add(parts, current.ToString());
            return parts;
        }

        /// <summary>
        /// Adds one piece, split again before a SELECT @@IDENTITY that follows a statement.
        /// </summary>
        private static void Add(List<string> parts, string piece)
        {
            Match m = Identity.Match(piece);
            if (m.Success && Comments.Replace(piece.Substring(0, m.Index), string.Empty).Trim().Length > 0)
            {
                Add(parts, piece.Substring(0, m.Index));
                Add(parts, piece.Substring(m.Index));
                return;
            }
            if (Comments.Replace(piece, string.Empty).Trim().Length == 0)
            {
                return;
            }
            parts.Add(Translate(piece));
        }

        /// <summary>
        /// SELECT @@IDENTITY reads last_insert_rowid(); BACKUP DATABASE writes a copy through
        /// VACUUM INTO, with '\' read as a path separator.
        /// </summary>
        private static string Translate(string statement)
        {
            Match backup = Backup.Match(Comments.Replace(statement, string.Empty));
            if (backup.Success)
            {
                string path = backup.Groups[3].Value.Replace("\\", "/");
                return "VACUUM INTO '" + path + "'";
            }
            return Regex.Replace(statement, "@@IDENTITY", "last_insert_rowid()", RegexOptions.IgnoreCase);
        }
    }
}
