// Part of the SQL Server stand-in (see Program.cs): TDS token writing, RPC parameter reading
// and result sets from SQLite readers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Writes little-endian TDS tokens.
    /// </summary>
    internal class TokenWriter
    {
        /// <summary>
        /// Latin1_General_CI_AS, sent at login and with every text column.
        /// </summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        /// <summary>
        /// Day 0 of SQL Server's datetime and smalldatetime.
        /// </summary>
        public static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);

        private readonly MemoryStream _ms = new MemoryStream();

        public void Byte(byte b) { _ms.WriteByte(b); }
        public void Bytes(byte[] b) { _ms.Write(b, 0, b.Length); }
        public void UShort(int v) { Bytes(BitConverter.GetBytes((ushort)v)); }
        public void Int(int v) { Bytes(BitConverter.GetBytes(v)); }
        public byte[] ToArray() { return _ms.ToArray(); }

        /// <summary>
        /// ENVCHANGE; text values are B_VARCHAR (length in characters), others B_VARBYTE.
        /// </summary>
        public void EnvChange(byte type, byte[] newValue, byte[] oldValue, bool text)
        {
            int div = text ? 2 : 1;
            Byte(0xE3);
            UShort(1 + 1 + newValue.Length + 1 + oldValue.Length);
            Byte(type);
            Byte((byte)(newValue.Length / div));
            Bytes(newValue);
            Byte((byte)(oldValue.Length / div));
            Bytes(oldValue);
        }

        /// <summary>
        /// ERROR token with SQL Server's number and class.
        /// </summary>
        public void Error(int number, byte severity, string message)
        {
            // The server name is always "standin", and the state and line number are always 1. SQL
            // Server sends its own instance name and the line of the batch that failed.
            byte[] text = Encoding.Unicode.GetBytes(message);
            byte[] server = Encoding.Unicode.GetBytes("standin");
            Byte(0xAA);
            UShort(4 + 1 + 1 + 2 + text.Length + 1 + server.Length + 1 + 4);
            Int(number);
            Byte(1);
            Byte(severity);
            UShort(message.Length);
            Bytes(text);
            Byte((byte)(server.Length / 2));
            Bytes(server);
            Byte(0);
            Int(1);
        }

        /// <summary>
        /// A PLP value: total length, one chunk, terminator; null as all ones.
        /// </summary>
        public void Plp(byte[] data)
        {
            if (data == null)
            {
                Bytes(BitConverter.GetBytes(ulong.MaxValue));
                return;
            }
            Bytes(BitConverter.GetBytes((ulong)data.Length));
            if (data.Length > 0)
            {
                Int(data.Length);
                Bytes(data);
            }
            Int(0);
        }
    }

    /// <summary>
    /// Reads RPC parameters: name, status, TYPE_INFO and value.
    /// </summary>
    internal class ParamReader
    {
        private readonly byte[] _m;
        private int _p;

        public ParamReader(byte[] message, int position)
        {
            _m = message;
            _p = position;
        }

        public bool HasMore { get { return _p < _m.Length && _m[_p] != 0xFF && _m[_p] != 0x80; } }

        public KeyValuePair<string, object> Next()
        {
            int nameLength = _m[_p++];
            string name = Encoding.Unicode.GetString(_m, _p, nameLength * 2);
            _p += nameLength * 2 + 1;
            byte type = _m[_p++];
            return new KeyValuePair<string, object>(name, Value(type));
        }

        private object Value(byte type)
        {
            switch (type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                    {
                        _p++;
                        int len = _m[_p++];
                        object v = len == 0 ? null : Fixed(type, len);
                        _p += len;
                        return v;
                    }
                case 0x6A: case 0x6C:
                    {
                        _p++;
                        _p++;
                        int scale = _m[_p++];
                        int len = _m[_p++];
                        if (len == 0)
                        {
                            return null;
                        }
                        byte[] mag = new byte[16];
                        Buffer.BlockCopy(_m, _p + 1, mag, 0, len - 1);
                        decimal d = new decimal(BitConverter.ToInt32(mag, 0), BitConverter.ToInt32(mag, 4), BitConverter.ToInt32(mag, 8), _m[_p] == 0, (byte)scale);
                        _p += len;
                        return d;
                    }
                case 0x28:
                    {
                        int len = _m[_p++];
                        object v = len == 0 ? null : (object)new DateTime(1, 1, 1).AddDays(Int24(_p));
                        _p += len;
                        return v;
                    }
                case 0x2A:
                    {
                        int scale = _m[_p++];
                        int len = _m[_p++];
                        if (len == 0)
                        {
                            return null;
                        }
                        int timeLength = len - 3;
                        ulong units = 0;
                        for (int i = timeLength - 1; i >= 0; i--)
                        {
                            units = (units << 8) | _m[_p + i];
                        }
                        DateTime v = new DateTime(1, 1, 1).AddDays(Int24(_p + timeLength)).AddTicks((long)(units * (ulong)Math.Pow(10, 7 - scale)));
                        _p += len;
                        return v;
                    }
                case 0xE7: case 0xA7: case 0xEF: case 0xAF:
                    {
                        int max = BitConverter.ToUInt16(_m, _p);
                        _p += 2 + 5;
                        byte[] data = max == 0xFFFF ? ReadPlp() : ReadShort();
                        if (data == null)
                        {
                            return null;
                        }
                        // varchar and char values are decoded as UTF-8 whatever collation the
                        // client sent, where SQL Server uses the collation's code page; the five
                        // collation bytes were skipped above.
                        return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(data) : Encoding.UTF8.GetString(data);
                    }
                case 0xA5: case 0xAD:
                    {
                        int max = BitConverter.ToUInt16(_m, _p);
                        _p += 2;
                        return max == 0xFFFF ? ReadPlp() : ReadShort();
                    }
                default:
                    // Unlike SQL Server, parameter types outside this switch, such as time,
                    // datetimeoffset, xml or a table-valued parameter, are not read and throw
                    // NotSupportedException.
                    throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
            }
        }

        private object Fixed(byte type, int len)
        {
            switch (type)
            {
                case 0x26:
                    return len == 1 ? _m[_p] : len == 2 ? BitConverter.ToInt16(_m, _p) : len == 4 ? BitConverter.ToInt32(_m, _p) : (object)BitConverter.ToInt64(_m, _p);
                case 0x68:
                    return _m[_p] != 0;
                case 0x6D:
                    return len == 4 ? BitConverter.ToSingle(_m, _p) : BitConverter.ToDouble(_m, _p);
                case 0x6E:
                    long money = len == 4 ? BitConverter.ToInt32(_m, _p) : ((long)BitConverter.ToInt32(_m, _p) << 32) | BitConverter.ToUInt32(_m, _p + 4);
                    return money / 10000m;
                case 0x6F:
                    if (len == 4)
                    {
                        return TokenWriter.SqlEpoch.AddDays(BitConverter.ToUInt16(_m, _p)).AddMinutes(BitConverter.ToUInt16(_m, _p + 2));
                    }
                    return TokenWriter.SqlEpoch.AddDays(BitConverter.ToInt32(_m, _p)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(_m, _p + 4) * 10 / 3.0));
                default:
                    byte[] guid = new byte[16];
                    Buffer.BlockCopy(_m, _p, guid, 0, 16);
                    // A uniqueidentifier reaches SQLite as its text form, not as 16 bytes as SQL
                    // Server would store it.
                    return new Guid(guid).ToString();
            }
        }

        private int Int24(int at)
        {
            return _m[at] | (_m[at + 1] << 8) | (_m[at + 2] << 16);
        }

        private byte[] ReadShort()
        {
            int len = BitConverter.ToUInt16(_m, _p);
            _p += 2;
            if (len == 0xFFFF)
            {
                return null;
            }
            byte[] data = new byte[len];
            Buffer.BlockCopy(_m, _p, data, 0, len);
            _p += len;
            return data;
        }

        private byte[] ReadPlp()
        {
            ulong total = BitConverter.ToUInt64(_m, _p);
            _p += 8;
            if (total == ulong.MaxValue)
            {
                return null;
            }
            MemoryStream ms = new MemoryStream();
            while (true)
            {
                int chunk = BitConverter.ToInt32(_m, _p);
                _p += 4;
                if (chunk == 0)
                {
                    return ms.ToArray();
                }
                ms.Write(_m, _p, chunk);
                _p += chunk;
            }
        }
    }

    /// <summary>
    /// Writes a SQLite result as COLMETADATA and ROW tokens, with SQL Server's column types.
    /// </summary>
    internal static class ResultSet
    {
        private static readonly Regex Scale = new Regex(@"\(\s*\d+\s*,\s*(\d+)\s*\)");

        private enum Kind { Int, BigInt, SmallInt, TinyInt, Bit, Float, Decimal, DateTime, Text, Binary }

        public static long Write(TokenWriter w, SqliteDataReader reader)
        {
            int n = reader.FieldCount;
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] row = new object[n];
                for (int i = 0; i < n; i++)
                {
                    row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                }
                rows.Add(row);
            }

            Kind[] kinds = new Kind[n];
            int[] scales = new int[n];
            w.Byte(0x81);
            w.UShort(n);
            for (int i = 0; i < n; i++)
            {
                // Unlike SQL Server, which reports each column's own declared type and length,
                // types here come from SQLite's declared type name, or from the values when no
                // rule matches. Every text column is sent as nvarchar(max), every binary one as
                // varbinary(max), and every date or time as datetime. DECIMAL, NUMERIC and MONEY
                // go out as decimal(38, scale), and a MONEY column with no (p,s) gets scale 4.
                string declared = (reader.GetDataTypeName(i) ?? string.Empty).ToUpperInvariant();
                kinds[i] = KindOf(declared, rows, i);
                Match s = Scale.Match(declared);
                scales[i] = s.Success ? int.Parse(s.Groups[1].Value) : declared.Contains("MONEY") ? 4 : 0;
                w.Int(0);
                w.UShort(0x0009);
                TypeInfo(w, kinds[i], scales[i]);
                string name = reader.GetName(i) ?? string.Empty;
                // Any column whose SQLite name contains '(' or starts with '@' is sent with no
                // name. So a bare expression such as max(Id) arrives nameless, while an aliased
                // one like count(*) AS n keeps n.
                if (name.IndexOf('(') >= 0 || name.StartsWith("@"))
                {
                    name = string.Empty;
                }
                w.Byte((byte)name.Length);
                w.Bytes(Encoding.Unicode.GetBytes(name));
            }
            foreach (object[] row in rows)
            {
                w.Byte(0xD1);
                for (int i = 0; i < n; i++)
                {
                    Value(w, kinds[i], scales[i], row[i]);
                }
            }
            return rows.Count;
        }

        private static Kind KindOf(string declared, List<object[]> rows, int i)
        {
            if (declared.Contains("BIGINT")) return Kind.BigInt;
            if (declared.Contains("SMALLINT")) return Kind.SmallInt;
            if (declared.Contains("TINYINT")) return Kind.TinyInt;
            if (declared.Contains("INT")) return Kind.Int;
            if (declared.StartsWith("BIT") || declared.StartsWith("BOOL")) return Kind.Bit;
            if (declared.Contains("FLOAT") || declared.Contains("REAL") || declared.Contains("DOUBLE")) return Kind.Float;
            if (declared.Contains("DEC") || declared.Contains("NUMERIC") || declared.Contains("MONEY")) return Kind.Decimal;
            if (declared.Contains("DATE") || declared.Contains("TIME")) return Kind.DateTime;
            if (declared.Contains("CHAR") || declared.Contains("TEXT")) return Kind.Text;
            if (declared.Contains("BINARY") || declared.Contains("IMAGE") || declared.Contains("BLOB")) return Kind.Binary;

            Kind kind = Kind.Int;
            foreach (object[] row in rows)
            {
                object v = row[i];
                if (v == null) continue;
                if (v is string) return Kind.Text;
                if (v is byte[]) return Kind.Binary;
                if (v is double || v is float || v is decimal) kind = Kind.Float;
                else if (kind == Kind.Int && Convert.ToInt64(v) != (int)Convert.ToInt64(v)) kind = Kind.BigInt;
            }
            return kind;
        }

        private static void TypeInfo(TokenWriter w, Kind kind, int scale)
        {
            switch (kind)
            {
                case Kind.Int: w.Byte(0x26); w.Byte(4); break;
                case Kind.BigInt: w.Byte(0x26); w.Byte(8); break;
                case Kind.SmallInt: w.Byte(0x26); w.Byte(2); break;
                case Kind.TinyInt: w.Byte(0x26); w.Byte(1); break;
                case Kind.Bit: w.Byte(0x68); w.Byte(1); break;
                case Kind.Float: w.Byte(0x6D); w.Byte(8); break;
                case Kind.Decimal: w.Byte(0x6A); w.Byte(17); w.Byte(38); w.Byte((byte)scale); break;
                case Kind.DateTime: w.Byte(0x6F); w.Byte(8); break;
                case Kind.Text: w.Byte(0xE7); w.UShort(0xFFFF); w.Bytes(TokenWriter.Collation); break;
                default: w.Byte(0xA5); w.UShort(0xFFFF); break;
            }
        }

        private static void Value(TokenWriter w, Kind kind, int scale, object v)
        {
            switch (kind)
            {
                case Kind.Int: case Kind.BigInt: case Kind.SmallInt: case Kind.TinyInt:
                    {
                        int size = kind == Kind.Int ? 4 : kind == Kind.BigInt ? 8 : kind == Kind.SmallInt ? 2 : 1;
                        if (v == null) { w.Byte(0); break; }
                        w.Byte((byte)size);
                        byte[] b = BitConverter.GetBytes(Convert.ToInt64(v));
                        Array.Resize(ref b, size);
                        w.Bytes(b);
                        break;
                    }
                case Kind.Bit:
                    if (v == null) { w.Byte(0); break; }
                    w.Byte(1);
                    w.Byte((byte)(Convert.ToBoolean(v is string ? (object)(v.ToString() == "1" || v.ToString().ToLower() == "true") : v) ? 1 : 0));
                    break;
                case Kind.Float:
                    if (v == null) { w.Byte(0); break; }
                    w.Byte(8);
                    w.Bytes(BitConverter.GetBytes(Convert.ToDouble(v)));
                    break;
                case Kind.Decimal:
                    {
                        if (v == null) { w.Byte(0); break; }
                        decimal d = Math.Round(Convert.ToDecimal(v), scale);
                        decimal whole = decimal.Truncate(Math.Abs(d) * (decimal)Math.Pow(10, scale));
                        int[] bits = decimal.GetBits(whole);
                        w.Byte(17);
                        w.Byte((byte)(d < 0 ? 0 : 1));
                        w.Int(bits[0]);
                        w.Int(bits[1]);
                        w.Int(bits[2]);
                        w.Int(0);
                        break;
                    }
                case Kind.DateTime:
                    {
                        if (v == null) { w.Byte(0); break; }
                        DateTime t = v is DateTime ? (DateTime)v : DateTime.Parse(v.ToString());
                        w.Byte(8);
                        w.Int((t.Date - TokenWriter.SqlEpoch).Days);
                        w.Bytes(BitConverter.GetBytes((uint)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3)));
                        break;
                    }
                case Kind.Text:
                    w.Plp(v == null ? null : Encoding.Unicode.GetBytes(v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)));
                    break;
                default:
                    w.Plp(v == null ? null : v as byte[] ?? Encoding.UTF8.GetBytes(v.ToString()));
                    break;
            }
        }
    }
}
