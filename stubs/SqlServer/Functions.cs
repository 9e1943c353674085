// Stand-in for SQL Server: T-SQL built-in functions registered as SQLite functions on each
// session's connection (dates, strings, identity, catalog look-ups).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    static class Functions
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static void F(SqliteConnection c, string name, Func<object[], object> f, bool det = false) =>
            c.CreateFunction<object>(name, a => { var r = f(a); return r is DBNull ? null : r; }, det);

        static bool Null(object[] a, int i) => i >= a.Length || a[i] == null || a[i] is DBNull;
        static string S(object o) => o == null || o is DBNull ? null : o is double d ? d.ToString("R", Inv) : Convert.ToString(o, Inv);
        static double D(object o) => Convert.ToDouble(o is string s ? double.Parse(s, Inv) : o, Inv);
        static long L(object o) => Convert.ToInt64(o is string s ? double.Parse(s, Inv) : o, Inv);

        public static DateTime Date(object o)
        {
            switch (o)
            {
                case string s when Values.TryDate(s, out var d): return d;
                case long l: return new DateTime(1900, 1, 1).AddDays(l);
                case double dd: return new DateTime(1900, 1, 1).AddDays(dd);
            }
            throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
        }
        static string Fmt(DateTime d) => d.ToString(Values.DateFormat, Inv);

        static object Scalar(SqliteConnection c, string sql, params object[] args)
        {
            using var cmd = c.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@a" + i, args[i] ?? DBNull.Value);
            var r = cmd.ExecuteScalar();
            return r is DBNull ? null : r;
        }

        static string ObjName(string n)
        {
            var t = Lexer.Lex(n).Where(x => x.IsName).ToList();
            return t.Count == 0 ? n : t[t.Count - 1].Name;
        }

        static string Part(object p)
        {
            string s = S(p).ToLowerInvariant();
            switch (s)
            {
                case "yy": case "yyyy": return "year";
                case "qq": case "q": return "quarter";
                case "mm": case "m": return "month";
                case "dy": case "y": return "dayofyear";
                case "dd": case "d": return "day";
                case "wk": case "ww": return "week";
                case "dw": case "w": return "weekday";
                case "hh": return "hour";
                case "mi": case "n": return "minute";
                case "ss": case "s": return "second";
                case "ms": return "millisecond";
                default: return s;
            }
        }

        static DateTime Add(string part, long n, DateTime d)
        {
            switch (part)
            {
                case "year": return d.AddYears((int)n);
                case "quarter": return d.AddMonths((int)n * 3);
                case "month": return d.AddMonths((int)n);
                case "dayofyear": case "day": case "weekday": return d.AddDays(n);
                case "week": return d.AddDays(7 * n);
                case "hour": return d.AddHours(n);
                case "minute": return d.AddMinutes(n);
                case "second": return d.AddSeconds(n);
                case "millisecond": return d.AddMilliseconds(n);
            }
            throw new SqlError(155, "'" + part + "' is not a recognized dateadd option.");
        }

        static long Diff(string part, DateTime a, DateTime b)
        {
            switch (part)
            {
                case "year": return b.Year - a.Year;
                case "quarter": return (b.Year - a.Year) * 4 + (b.Month - 1) / 3 - (a.Month - 1) / 3;
                case "month": return (b.Year - a.Year) * 12 + b.Month - a.Month;
                case "dayofyear": case "day": return (long)(b.Date - a.Date).TotalDays;
                case "week": return (long)Math.Floor((b.Date.AddDays(-(int)b.DayOfWeek) - a.Date.AddDays(-(int)a.DayOfWeek)).TotalDays / 7);
                case "hour": return (long)(Trunc(b, TimeSpan.TicksPerHour) - Trunc(a, TimeSpan.TicksPerHour)).TotalHours;
                case "minute": return (long)(Trunc(b, TimeSpan.TicksPerMinute) - Trunc(a, TimeSpan.TicksPerMinute)).TotalMinutes;
                case "second": return (long)(Trunc(b, TimeSpan.TicksPerSecond) - Trunc(a, TimeSpan.TicksPerSecond)).TotalSeconds;
                case "millisecond": return (long)(b - a).TotalMilliseconds;
            }
            throw new SqlError(155, "'" + part + "' is not a recognized datediff option.");
        }
        static DateTime Trunc(DateTime d, long unit) => new DateTime(d.Ticks - d.Ticks % unit);

        static long DatePart(string part, DateTime d)
        {
            switch (part)
            {
                case "year": return d.Year;
                case "quarter": return (d.Month - 1) / 3 + 1;
                case "month": return d.Month;
                case "dayofyear": return d.DayOfYear;
                case "day": return d.Day;
                case "week": return Inv.Calendar.GetWeekOfYear(d, CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
                // Sunday is always day 1 here, as under SQL Server's default SET DATEFIRST 7, and
                // any SET DATEFIRST is ignored.
                case "weekday": return (int)d.DayOfWeek + 1;
                case "hour": return d.Hour;
                case "minute": return d.Minute;
                case "second": return d.Second;
                case "millisecond": return d.Millisecond;
            }
            throw new SqlError(155, "'" + part + "' is not a recognized datepart option.");
        }

        static int TypeId(SqlType t)
        {
            switch (t?.Name)
            {
                case "int": return 56; case "bigint": return 127; case "smallint": return 52; case "tinyint": return 48; case "bit": return 104;
                case "decimal": return 106; case "money": return 60; case "float": return 62; case "real": return 59; case "datetime": return 61;
                case "date": return 40; case "time": return 41; case "nvarchar": return 231; case "varchar": return 167; case "nchar": return 239;
                case "char": return 175; case "ntext": return 99; case "text": return 35; case "varbinary": return 165; case "binary": return 173;
                case "image": return 34; case "uniqueidentifier": return 36; case "xml": return 241; case "datetimeoffset": return 43; case "sql_variant": return 98; default: return 0;
            }
        }

        static readonly System.Collections.Concurrent.ConcurrentDictionary<string, System.Text.RegularExpressions.Regex> Likes =
            new System.Collections.Concurrent.ConcurrentDictionary<string, System.Text.RegularExpressions.Regex>();

        /// <summary>T-SQL's LIKE: % and _ wildcards, [abc], [a-z] and [^x] classes, an optional escape, case-insensitive.</summary>
        static object Like(string pattern, string value, string escape)
        {
            if (pattern == null || value == null) return null;
            var re = Likes.GetOrAdd(pattern + "\u0001" + escape, _ =>
            {
                var sb = new StringBuilder("^");
                for (int i = 0; i < pattern.Length; i++)
                {
                    char ch = pattern[i];
                    int close = ch == '[' ? pattern.IndexOf(']', i + 2) : -1;
                    if (!string.IsNullOrEmpty(escape) && ch == escape[0] && i + 1 < pattern.Length) sb.Append(System.Text.RegularExpressions.Regex.Escape(pattern[++i].ToString()));
                    else if (ch == '%') sb.Append(".*");
                    else if (ch == '_') sb.Append('.');
                    else if (close > 0)
                    {
                        string set = pattern.Substring(i + 1, close - i - 1);
                        bool not = set[0] == '^';
                        sb.Append(not ? "[^" : "[").Append(System.Text.RegularExpressions.Regex.Escape(not ? set.Substring(1) : set)).Append(']');
                        i = close;
                    }
                    else sb.Append(System.Text.RegularExpressions.Regex.Escape(ch.ToString()));
                }
                return new System.Text.RegularExpressions.Regex(sb.Append('$').ToString(),
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
            });
            return re.IsMatch(value) ? 1L : 0L;
        }

        public static void Register(Session s, SqliteConnection c)
        {
            c.CreateFunction<string, string, object>("like", (p, v) => Like(p, v, null), true);
            c.CreateFunction<string, string, string, object>("like", (p, v, e) => Like(p, v, e), true);
            F(c, "__len", a => Null(a, 0) ? null : (object)(long)S(a[0]).TrimEnd(' ').Length, true);
            // Every string counts two bytes per character here, while SQL Server's DATALENGTH
            // gives one byte per character for varchar and char values.
            F(c, "__datalength", a => Null(a, 0) ? null : a[0] is byte[] b ? b.Length : (object)(long)(S(a[0]).Length * 2), true);
            F(c, "__charindex", a =>
            {
                if (Null(a, 0) || Null(a, 1)) return null;
                int start = a.Length > 2 && !Null(a, 2) ? Math.Max(1, (int)L(a[2])) : 1;
                string hay = S(a[1]);
                if (start > hay.Length + 1) return 0L;
                return (long)(hay.IndexOf(S(a[0]), start - 1, StringComparison.OrdinalIgnoreCase) + 1);
            }, true);
            // A negative length gives an empty string here, while SQL Server's LEFT raises an
            // invalid length error.
            F(c, "__left", a => Null(a, 0) || Null(a, 1) ? null : new string(S(a[0]).Take((int)Math.Max(0, L(a[1]))).ToArray()), true);
            // As with __left, a negative length gives an empty string instead of SQL Server's
            // invalid length error.
            F(c, "__right", a => { if (Null(a, 0) || Null(a, 1)) return null; var x = S(a[0]); int n = (int)Math.Min(x.Length, Math.Max(0, L(a[1]))); return x.Substring(x.Length - n); }, true);
            F(c, "__reverse", a => Null(a, 0) ? null : new string(S(a[0]).Reverse().ToArray()), true);
            F(c, "__stuff", a =>
            {
                if (Null(a, 0)) return null;
                var x = S(a[0]); int st = (int)L(a[1]) - 1, len = (int)L(a[2]);
                // Only the start is range-checked here, while SQL Server's STUFF also returns NULL
                // for a negative length.
                if (st < 0 || st > x.Length) return null;
                return x.Substring(0, st) + S(a[3]) + x.Substring(Math.Min(x.Length, st + len));
            }, true);
            // A negative count gives an empty string here, while SQL Server's REPLICATE returns
            // NULL for it.
            F(c, "__replicate", a => Null(a, 0) || Null(a, 1) ? null : string.Concat(Enumerable.Repeat(S(a[0]), (int)Math.Max(0, L(a[1])))), true);
            // A negative count gives an empty string here, while SQL Server's SPACE returns NULL
            // for it.
            F(c, "__space", a => Null(a, 0) ? null : new string(' ', (int)Math.Max(0, L(a[0]))), true);
            F(c, "__quotename", a =>
            {
                if (Null(a, 0)) return null;
                string q = a.Length > 1 && !Null(a, 1) ? S(a[1]) : "[";
                // Any other quote string is used as both delimiters here, while SQL Server's
                // QUOTENAME accepts only a fixed set of delimiters and returns NULL otherwise; it
                // also returns NULL for input over 128 characters, which this stub does not check.
                string close = q == "[" || q == "]" ? "]" : q == "(" || q == ")" ? ")" : q == "<" || q == ">" ? ">" : q == "{" || q == "}" ? "}" : q;
                string open = close == "]" ? "[" : close == ")" ? "(" : close == ">" ? "<" : close == "}" ? "{" : q;
                return open + S(a[0]).Replace(close, close + close) + close;
            }, true);
            F(c, "__concat", a => string.Concat(a.Select(x => S(x) ?? "")), true);
            F(c, "__newid", a => Guid.NewGuid().ToString().ToUpperInvariant());
            F(c, "__ceiling", a => Null(a, 0) ? null : (object)Math.Ceiling(D(a[0])), true);
            F(c, "__floor", a => Null(a, 0) ? null : (object)Math.Floor(D(a[0])), true);
            F(c, "__power", a => Null(a, 0) || Null(a, 1) ? null : (object)Math.Pow(D(a[0]), D(a[1])), true);
            F(c, "__sqrt", a => Null(a, 0) ? null : (object)Math.Sqrt(D(a[0])), true);
            F(c, "__square", a => Null(a, 0) ? null : (object)(D(a[0]) * D(a[0])), true);
            F(c, "__log", a => Null(a, 0) ? null : (object)(a.Length > 1 ? Math.Log(D(a[0]), D(a[1])) : Math.Log(D(a[0]))), true);
            F(c, "__exp", a => Null(a, 0) ? null : (object)Math.Exp(D(a[0])), true);
            F(c, "__round", a =>
            {
                if (Null(a, 0)) return null;
                int n = a.Length > 1 ? (int)L(a[1]) : 0;
                bool trunc = a.Length > 2 && !Null(a, 2) && L(a[2]) != 0;
                if (a[0] is long l && n >= 0) return l;
                decimal v = (decimal)D(a[0]);
                decimal f = (decimal)Math.Pow(10, n);
                decimal r = trunc ? Math.Truncate(v * f) / f : Math.Round(v * f, MidpointRounding.AwayFromZero) / f;
                return (double)r;
            }, true);
            // Only strings that parse as a double count here, while SQL Server's ISNUMERIC also
            // returns 1 for values such as a lone currency sign.
            F(c, "__isnumeric", a => Null(a, 0) ? 0L : double.TryParse(S(a[0]), NumberStyles.Float, Inv, out _) ? 1L : 0L, true);
            F(c, "__isdate", a => Null(a, 0) ? 0L : Values.TryDate(S(a[0]), out _) ? 1L : 0L, true);
            // A number wider than the length is returned whole here, while SQL Server's STR fills
            // the result with asterisks.
            F(c, "__str", a => Null(a, 0) ? null : D(a[0]).ToString("F" + (a.Length > 2 ? L(a[2]) : 0), Inv).PadLeft(a.Length > 1 ? (int)L(a[1]) : 10), true);
            F(c, "__format", a => Null(a, 0) ? null : a[0] is string ds && Values.TryDate(ds, out var dt) ? dt.ToString(S(a[1]), Inv) : D(a[0]).ToString(S(a[1]), Inv), true);

            // dates are kept as 'yyyy-MM-dd HH:mm:ss.fff' text
            F(c, "__dt", a => Null(a, 0) ? null : Fmt(Date(a[0])), true);
            F(c, "__date", a => Null(a, 0) ? null : Fmt(Date(a[0]).Date), true);
            F(c, "__dateadd", a => Null(a, 1) || Null(a, 2) ? null : Fmt(Add(Part(a[0]), L(a[1]), Date(a[2]))), true);
            F(c, "__datediff", a => Null(a, 1) || Null(a, 2) ? null : (object)Diff(Part(a[0]), Date(a[1]), Date(a[2])), true);
            F(c, "__datepart", a => Null(a, 1) ? null : (object)DatePart(Part(a[0]), Date(a[1])), true);
            F(c, "__datename", a =>
            {
                if (Null(a, 1)) return null;
                string p = Part(a[0]); var d = Date(a[1]);
                return p == "month" ? d.ToString("MMMM", Inv) : p == "weekday" ? d.DayOfWeek.ToString() : DatePart(p, d).ToString(Inv);
            }, true);
            F(c, "__eomonth", a => Null(a, 0) ? null : Fmt(new DateTime(Date(a[0]).Year, Date(a[0]).Month, 1).AddMonths(1 + (a.Length > 1 ? (int)L(a[1]) : 0)).AddDays(-1)), true);
            F(c, "__convert_style", a =>
            {
                if (Null(a, 0)) return null;
                if (!(a[0] is string str) || !Values.TryDate(str, out var d)) return S(a[0]);
                string f = L(a[1]) switch
                {
                    1 => "MM/dd/yy", 101 => "MM/dd/yyyy", 2 => "yy.MM.dd", 102 => "yyyy.MM.dd", 3 => "dd/MM/yy", 103 => "dd/MM/yyyy",
                    4 => "dd.MM.yy", 104 => "dd.MM.yyyy", 5 => "dd-MM-yy", 105 => "dd-MM-yyyy", 10 => "MM-dd-yy", 110 => "MM-dd-yyyy", 11 => "yy/MM/dd", 111 => "yyyy/MM/dd",
                    12 => "yyMMdd", 112 => "yyyyMMdd", 8 or 108 => "HH:mm:ss", 20 or 120 => "yyyy-MM-dd HH:mm:ss", 21 or 121 => "yyyy-MM-dd HH:mm:ss.fff",
                    23 => "yyyy-MM-dd", 126 => "yyyy-MM-ddTHH:mm:ss.fff", _ => Values.DateFormat,
                };
                return d.ToString(f, Inv);
            }, true);

            // session and catalog
            F(c, "__scope_identity", a => s.LastIdentity);
            F(c, "__ident_current", a => Null(a, 0) ? null : Scalar(c, "SELECT seq FROM main.sqlite_sequence WHERE name = @a0 COLLATE NOCASE", ObjName(S(a[0]))));
            F(c, "__object_id", a =>
            {
                if (Null(a, 0)) return null;
                string raw = S(a[0]), n = ObjName(raw);
                if (n.StartsWith("#")) return Scalar(c, "SELECT rowid FROM temp.sqlite_master WHERE name = @a0 COLLATE NOCASE", n);
                string type = Null(a, 1) ? null : S(a[1]).Trim().ToUpperInvariant();
                // db.schema.name or db..name of another database: its id in the catalog views the session made for it
                string db = s.OtherDatabase(Lexer.Lex(raw), 0);
                if (db != null) return s.CatalogOf(db) is string schema ? Scalar(c, "SELECT object_id FROM " + Session.Q(schema + ".sys_objects") + " WHERE name = @a0 COLLATE NOCASE AND (@a1 IS NULL OR type = @a1)", n, type) : null;
                return Scalar(c, "SELECT object_id FROM sys_objects WHERE name = @a0 COLLATE NOCASE AND (@a1 IS NULL OR type = @a1 OR (@a1 = 'P' AND type = 'P'))", n, type);
            });
            F(c, "__object_definition", a => Null(a, 0) ? null : Scalar(c,
                "SELECT source FROM main.__standin_procs WHERE 1000000 + rowid = @a0 UNION ALL SELECT sql FROM main.sqlite_master WHERE type = 'view' AND rowid = @a0", L(a[0])));
            F(c, "__columnproperty", a =>
            {
                if (Null(a, 0) || Null(a, 1) || Null(a, 2)) return null;
                using var cmd = c.CreateCommand();
                cmd.CommandText = "SELECT c.type, c.nullable, c.is_identity FROM main.__standin_columns c JOIN sys_objects o ON o.name = c.tbl WHERE o.object_id = @a0 AND c.col = @a1";
                cmd.Parameters.AddWithValue("@a0", L(a[0]));
                cmd.Parameters.AddWithValue("@a1", S(a[1]));
                using var r = cmd.ExecuteReader();
                if (!r.Read()) return null;
                var t = SqlType.Parse(r.GetString(0));
                switch (S(a[2]).ToLowerInvariant())
                {
                    case "isidentity": return r.GetInt64(2);
                    case "allowsnull": return r.GetInt64(1);
                    case "precision": return (long)(t.Name == "decimal" ? t.Precision : t.IsString ? t.Length : 0);
                    case "scale": return (long)t.Scale;
                    case "iscomputed": return 0L;
                    default: return null;
                }
            });
            // sys.partitions and sys.allocation_units: a table's rows, and its pages as the bytes its values take in 8 KB pages
            F(c, "__table_rows", a => Scalar(c, "SELECT COUNT(*) FROM " + S(a[0]) + Session.Q(S(a[1]))));
            F(c, "__table_pages", a =>
            {
                using var cmd = c.CreateCommand();
                cmd.CommandText = "SELECT col FROM " + S(a[0]) + "__standin_columns WHERE tbl = @t";
                cmd.Parameters.AddWithValue("@t", S(a[1]));
                var cols = new System.Collections.Generic.List<string>();
                using (var r = cmd.ExecuteReader()) while (r.Read()) cols.Add("IFNULL(length(CAST(" + Session.Q(r.GetString(0)) + " AS BLOB)), 0)");
                return cols.Count == 0 ? 0L : (L(Scalar(c, "SELECT IFNULL(SUM(" + string.Join(" + ", cols) + "), 0) FROM " + S(a[0]) + Session.Q(S(a[1])))) + 8191) / 8192;
            });
            // the stand-in has one login with every permission
            F(c, "__has_perms_by_name", a => 1L);
            F(c, "__is_member", a => 1L);
            F(c, "__context_info", a => s.ContextInfo);
            // This never returns -1, which SQL Server's XACT_STATE gives for a transaction that
            // can no longer be committed.
            F(c, "__xact_state", a => s.TranCount > 0 ? 1L : 0L);
            F(c, "__applock_mode", a => Null(a, 1) ? null : s.AppLockMode(S(a[1])));
            F(c, "__object_name", a => Null(a, 0) ? null : Scalar(c, "SELECT name FROM sys_objects WHERE object_id = @a0", L(a[0])));
            F(c, "__db_id", a => Scalar(c, "SELECT database_id FROM sys_databases WHERE name = @a0 COLLATE NOCASE", Null(a, 0) ? s.Database : S(a[0])));
            F(c, "__db_name", a => Null(a, 0) ? s.Database : Scalar(c, "SELECT name FROM sys_databases WHERE database_id = @a0", L(a[0])));
            F(c, "__col_length", a =>
            {
                if (Null(a, 0) || Null(a, 1)) return null;
                var t = Scalar(c, "SELECT type FROM main.__standin_columns WHERE tbl = @a0 AND col = @a1", ObjName(S(a[0])), S(a[1])) as string;
                return t == null ? null : (object)(long)SqlType.Parse(t).MaxLength();
            });
            F(c, "__serverproperty", a =>
            {
                switch (Null(a, 0) ? "" : S(a[0]).ToLowerInvariant())
                {
                    // Version, level, edition and collation are fixed strings here rather than the
                    // running server's values.
                    case "productversion": return "10.50.1600.1";
                    case "productlevel": return "RTM";
                    case "edition": return "Developer Edition (64-bit)";
                    case "engineedition": return 3L;
                    case "machinename": case "servername": return Environment.MachineName;
                    case "collation": return "SQL_Latin1_General_CP1_CI_AS";
                    case "isfulltextinstalled": case "isclustered": case "isintegratedsecurityonly": return 0L;
                    case "instancedefaultdatapath": case "instancedefaultlogpath": case "instancedefaultbackuppath": return s.DataDir + "/";
                    default: return null;
                }
            });
            // The argument is ignored and dbo always comes back, while SQL Server's SCHEMA_NAME
            // looks up the given schema id or the caller's default schema.
            F(c, "__schema_name", a => "dbo");
            F(c, "__fulltextserviceproperty", a => 0L); // no full-text search in the stand-in
            F(c, "__user_name", a => s.User);
            F(c, "__host_name", a => Environment.MachineName);
            // This is always empty, while SQL Server's APP_NAME returns the application name the
            // client set on its connection.
            F(c, "__app_name", a => "");
            F(c, "__error_message", a => s.LastError?.Message);
            F(c, "__error_number", a => (object)s.LastError?.Number);
            F(c, "__error_severity", a => (object)(long?)s.LastError?.Class);
            // State and line are always 1 here, not the values of the error that SQL Server
            // raised.
            F(c, "__error_state", a => s.LastError == null ? null : (object)1L);
            F(c, "__error_line", a => s.LastError == null ? null : (object)1L);
            // This is always NULL, even for an error inside a procedure, which SQL Server's
            // ERROR_PROCEDURE would name.
            F(c, "__error_procedure", a => null);
            F(c, "__type_id", a => Null(a, 0) ? null : (object)(long)TypeId(SqlType.Parse(S(a[0]))), true);
            F(c, "__type_name", a =>
            {
                if (Null(a, 0)) return null;
                if (a[0] is long id) { foreach (var n in new[] { "int", "bigint", "smallint", "tinyint", "bit", "decimal", "money", "float", "real", "datetime", "date", "time", "nvarchar", "varchar", "nchar", "char", "ntext", "text", "varbinary", "binary", "image", "uniqueidentifier", "xml" }) if (TypeId(SqlType.Parse(n)) == id) return n; return null; }
                return SqlType.Parse(S(a[0]))?.Name;
            }, true);
            F(c, "__max_length", a => Null(a, 0) ? null : (object)(long)SqlType.Parse(S(a[0])).MaxLength(), true);
            F(c, "__char_length", a => { var t = Null(a, 0) ? null : SqlType.Parse(S(a[0])); return t != null && (t.IsString || t.IsBinary) ? (object)(long)t.Length : null; }, true);
            F(c, "__precision", a => { var t = Null(a, 0) ? null : SqlType.Parse(S(a[0])); return t == null ? null : (object)(long)(t.Name == "decimal" || t.Name == "money" ? t.Precision : t.Name == "int" ? 10 : t.Name == "bigint" ? 19 : t.Name == "float" ? 53 : 0); }, true);
            F(c, "__scale", a => { var t = Null(a, 0) ? null : SqlType.Parse(S(a[0])); return t == null ? null : (object)(long)(t.Name == "decimal" || t.Name == "money" ? t.Scale : 0); }, true);
        }
    }
}
