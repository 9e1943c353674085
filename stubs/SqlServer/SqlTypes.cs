// Stand-in for SQL Server: T-SQL column types, how they go on the wire and how values move
// between SQLite storage and .NET values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    sealed class SqlType
    {
        public string Name;          // lower-case T-SQL base name: int, nvarchar, decimal, ...
        public int Length;           // characters or bytes for string/binary types, -1 for MAX
        public byte Precision = 18, Scale;
        public byte Wire;            // TDS type byte
        public int WireLen;          // TDS length byte/ushort
        public int MaxLen;           // length read from a request's TYPE_INFO

        public static SqlType Parse(string text)
        {
            var m = Regex.Match(text ?? "", @"^\s*([A-Za-z_][A-Za-z0-9_ ]*?)\s*(?:\(\s*(MAX|\d+)\s*(?:,\s*(\d+)\s*)?\))?\s*$", RegexOptions.IgnoreCase);
            if (!m.Success) return null;
            var t = new SqlType { Name = m.Groups[1].Value.ToLowerInvariant().Trim() };
            if (t.Name.StartsWith("dbo.") || t.Name.StartsWith("sys.")) t.Name = t.Name.Substring(4);
            switch (t.Name)
            {
                case "integer": t.Name = "int"; break;
                case "numeric": case "dec": t.Name = "decimal"; break;
                // smallmoney is parsed as money, so it takes money's 8 bytes and (19,4), unlike
                // SQL Server, where smallmoney is its own 4-byte type with a narrower range.
                case "smallmoney": t.Name = "money"; break;
                case "double precision": t.Name = "float"; break;
                case "sysname": t.Name = "nvarchar"; t.Length = 128; break;
                case "national character varying": case "nchar varying": t.Name = "nvarchar"; break;
                case "character varying": case "char varying": t.Name = "varchar"; break;
                // rowversion and timestamp become plain binary(8) that nothing fills, unlike SQL
                // Server, which writes a new value on each insert and update of the row.
                case "rowversion": case "timestamp": t.Name = "binary"; t.Length = 8; break;
                // smalldatetime and datetime2 fold into datetime, unlike SQL Server, where they
                // are distinct types with their own ranges and precision (datetime2 keeps
                // 100-nanosecond ticks); a fractional-seconds length such as datetime2(7) is then
                // dropped below.
                case "smalldatetime": case "datetime2": t.Name = "datetime"; break;
            }
            if (m.Groups[2].Success)
            {
                if (m.Groups[2].Value.Equals("MAX", StringComparison.OrdinalIgnoreCase)) t.Length = -1;
                else if (t.Name == "decimal") t.Precision = byte.Parse(m.Groups[2].Value);
                else if (t.Name == "float") t.Name = int.Parse(m.Groups[2].Value) <= 24 ? "real" : "float";
                else if (t.Name != "datetime" && t.Name != "time" && t.Name != "datetimeoffset") t.Length = int.Parse(m.Groups[2].Value);
                if (m.Groups[3].Success) t.Scale = byte.Parse(m.Groups[3].Value);
            }
            else if (t.Name == "decimal") { t.Precision = 18; t.Scale = 0; }
            else if (t.Name == "nvarchar" || t.Name == "varchar" || t.Name == "nchar" || t.Name == "char" || t.Name == "varbinary" || t.Name == "binary")
                if (t.Length == 0) t.Length = 1;
            if (t.Name == "money") { t.Precision = 19; t.Scale = 4; }
            if (!Known.Contains(t.Name)) return null;
            return t;
        }

        static readonly HashSet<string> Known = new HashSet<string> {
            "bigint","int","smallint","tinyint","bit","decimal","money","float","real","datetime","date","time","datetimeoffset",
            "char","varchar","text","nchar","nvarchar","ntext","binary","varbinary","image","uniqueidentifier","xml","sql_variant" };

        public static SqlType Of(string name) => Parse(name);

        /// <summary>
        /// time, datetimeoffset and sql_variant count as strings and are handled as text, unlike
        /// SQL Server, where they are distinct time, offset-date and variant types.
        /// </summary>
        public bool IsString => Name == "nvarchar" || Name == "varchar" || Name == "nchar" || Name == "char" || Name == "text" || Name == "ntext" || Name == "xml" || Name == "time" || Name == "datetimeoffset" || Name == "sql_variant";
        public bool IsBinary => Name == "varbinary" || Name == "binary" || Name == "image";
        public bool IsInteger => Name == "int" || Name == "bigint" || Name == "smallint" || Name == "tinyint";

        /// <summary>The SQLite declared type used in CREATE TABLE (affinity follows from it).</summary>
        public string SqliteDecl()
        {
            if (Name == "decimal") return "DECIMAL(" + Precision + "," + Scale + ")";
            if (Length > 0) return Name.ToUpperInvariant() + "(" + Length + ")";
            return Name.ToUpperInvariant();
        }

        /// <summary>Bytes in sys.columns.max_length.</summary>
        public int MaxLength()
        {
            switch (Name)
            {
                case "bigint": case "float": case "datetime": case "money": return 8;
                case "int": case "real": return 4;
                case "smallint": return 2;
                case "tinyint": case "bit": return 1;
                case "decimal": return Precision <= 9 ? 5 : Precision <= 19 ? 9 : Precision <= 28 ? 13 : 17;
                case "uniqueidentifier": return 16;
                case "nvarchar": case "nchar": return Length == -1 ? -1 : Length * 2;
                case "ntext": case "text": case "image": case "xml": return 16;
                default: return Length;
            }
        }

        /// <summary>The wire type used for a result column of this type; long values switch strings to NTEXT.</summary>
        public SqlType ForResult(bool longValues)
        {
            var r = (SqlType)MemberwiseClone();
            switch (Name)
            {
                case "bigint": r.Wire = 0x26; r.WireLen = 8; break;
                case "int": r.Wire = 0x26; r.WireLen = 4; break;
                case "smallint": r.Wire = 0x26; r.WireLen = 2; break;
                case "tinyint": r.Wire = 0x26; r.WireLen = 1; break;
                case "bit": r.Wire = 0x68; r.WireLen = 1; break;
                case "decimal": r.Wire = 0x6A; r.WireLen = 17; if (r.Precision == 0) r.Precision = 38; break;
                case "money": r.Wire = 0x6E; r.WireLen = 8; break;
                case "float": r.Wire = 0x6D; r.WireLen = 8; break;
                case "real": r.Wire = 0x6D; r.WireLen = 4; break;
                // date goes on the wire as an 8-byte DATETIMN, the same as datetime, unlike SQL
                // Server, which sends date columns as its own 3-byte date type.
                case "datetime": case "date": r.Wire = 0x6F; r.WireLen = 8; break;
                case "uniqueidentifier": r.Wire = 0x24; r.WireLen = 16; break;
                case "varbinary": case "binary": case "image":
                    if (longValues || Name == "image") { r.Wire = 0x22; } else { r.Wire = 0xA5; r.WireLen = 8000; }
                    break;
                default:
                    if (longValues || Name == "ntext" || Name == "text") { r.Wire = 0x63; }
                    else { r.Wire = 0xE7; r.WireLen = Length > 0 && Length <= 4000 ? Length * 2 : 8000; }
                    break;
            }
            return r;
        }

        /// <summary>The T-SQL spelling, e.g. nvarchar(max), decimal(18,2).</summary>
        public override string ToString() => Length == -1 ? Name + "(max)" : SqliteDecl().ToLowerInvariant();
    }

    sealed class Column
    {
        public string Name;
        public SqlType Type;
        public bool Nullable = true;
        public bool Identity;
    }

    static class Values
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        static readonly string[] DateFormats = {
            "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss",
            "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyy/MM/dd", "yyyy/MM/dd HH:mm:ss", "yyyy.MM.dd", "yyyy.MM.dd HH:mm:ss", "MM/dd/yyyy", "MM/dd/yyyy HH:mm:ss" };

        /// <summary>A .NET value as SQLite stores it.</summary>
        public static object ToSqlite(object v)
        {
            switch (v)
            {
                case null: return DBNull.Value;
                case DBNull _: return v;
                case bool b: return b ? 1L : 0L;
                case DateTime d: return d.ToString(DateFormat, CultureInfo.InvariantCulture);
                case DateTimeOffset o: return o.DateTime.ToString(DateFormat, CultureInfo.InvariantCulture);
                case TimeSpan ts: return ts.ToString();
                case Guid g: return g.ToString().ToUpperInvariant();
                // decimal values are stored as double, so digits beyond about 15 significant
                // places are lost, unlike SQL Server's exact decimal storage.
                case decimal m: return (double)m;
                case float f: return (double)f;
                case byte or sbyte or short or ushort or int or uint or long: return Convert.ToInt64(v);
                default: return v;
            }
        }

        public static bool TryDate(string s, out DateTime d) =>
            DateTime.TryParseExact(s.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d)
            || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d);

        /// <summary>A stored SQLite value as the .NET value of the T-SQL type.</summary>
        public static object FromSqlite(object v, SqlType t)
        {
            if (v == null || v is DBNull) return null;
            var inv = CultureInfo.InvariantCulture;
            switch (t.Name)
            {
                case "bigint": return Convert.ToInt64(Num(v), inv);
                case "int": return Convert.ToInt32(Num(v), inv);
                case "smallint": return Convert.ToInt16(Num(v), inv);
                case "tinyint": return Convert.ToByte(Num(v), inv);
                case "bit":
                    if (v is string bs) return bs == "1" || bs.Equals("true", StringComparison.OrdinalIgnoreCase);
                    return Convert.ToDouble(v, inv) != 0;
                case "decimal": case "money": return Convert.ToDecimal(Num(v), inv);
                case "float": return Convert.ToDouble(Num(v), inv);
                case "real": return Convert.ToSingle(Num(v), inv);
                case "datetime": case "date":
                    {
                        if (v is string s)
                        {
                            if (TryDate(s, out var d)) return d;
                            throw new InvalidCastException("Conversion failed when converting date and/or time from character string '" + s + "'.");
                        }
                        if (v is double dd) return new DateTime(1900, 1, 1).AddDays(dd);
                        if (v is long dl) return new DateTime(1900, 1, 1).AddDays(dl);
                        throw new InvalidCastException("Conversion failed when converting to datetime.");
                    }
                case "uniqueidentifier":
                    if (v is byte[] gb && gb.Length == 16) return new Guid(gb);
                    return Guid.Parse(Convert.ToString(v, inv));
                case "varbinary": case "binary": case "image":
                    if (v is byte[]) return v;
                    return System.Text.Encoding.UTF8.GetBytes(Convert.ToString(v, inv));
                default:
                    if (v is byte[] sb) return System.Text.Encoding.UTF8.GetString(sb);
                    if (v is double db) return db.ToString("R", inv);
                    return Convert.ToString(v, inv);
            }
        }

        static object Num(object v)
        {
            if (v is string s)
            {
                s = s.Trim();
                if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l)) return l;
                if (decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) return d;
                throw new InvalidCastException("Conversion failed when converting the varchar value '" + s + "' to a numeric type.");
            }
            if (v is double dbl) return (decimal)dbl;
            return v;
        }

        /// <summary>The T-SQL type of a .NET value, for columns that have no declared type.</summary>
        public static SqlType Infer(IEnumerable<object> values)
        {
            bool anyLong = false, anyDouble = false, anyString = false, anyBlob = false, big = false;
            foreach (var v in values)
            {
                switch (v)
                {
                    case long l: anyLong = true; if (l > int.MaxValue || l < int.MinValue) big = true; break;
                    case double _: anyDouble = true; break;
                    case string _: anyString = true; break;
                    case byte[] _: anyBlob = true; break;
                }
            }
            if (anyString) return SqlType.Of("nvarchar(4000)");
            if (anyBlob) return SqlType.Of("varbinary(max)");
            if (anyDouble) return SqlType.Of("float");
            if (anyLong) return SqlType.Of(big ? "bigint" : "int");
            return SqlType.Of("int");
        }
    }
}
