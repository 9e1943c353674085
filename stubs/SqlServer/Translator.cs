// Stand-in for SQL Server: rewrites the T-SQL forms of one statement into SQLite's
// ([names], dbo., TOP, T-SQL functions, CAST/CONVERT types, sys views, variables).
using System;
using System.Collections.Generic;
using System.Linq;

namespace SqlServerStandIn
{
    sealed class Translator
    {
        readonly Session s;
        public Translator(Session s) { this.s = s; }

        /// <summary>
        /// TRY_CAST and TRY_CONVERT are handled here as plain CAST and CONVERT, so there is no
        /// separate NULL-on-failure path like the one SQL Server's TRY_ forms have for a value that
        /// does not convert.
        /// </summary>
        static readonly Dictionary<string, string> Renames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["ISNULL"] = "IFNULL", ["LEN"] = "__len", ["DATALENGTH"] = "__datalength", ["CHARINDEX"] = "__charindex",
            ["SUBSTRING"] = "substr", ["LEFT"] = "__left", ["RIGHT"] = "__right", ["NEWID"] = "__newid", ["COUNT_BIG"] = "count",
            ["SCOPE_IDENTITY"] = "__scope_identity", ["IDENT_CURRENT"] = "__ident_current", ["OBJECT_ID"] = "__object_id",
            ["DB_ID"] = "__db_id", ["DB_NAME"] = "__db_name", ["COL_LENGTH"] = "__col_length", ["SERVERPROPERTY"] = "__serverproperty",
            ["SCHEMA_NAME"] = "__schema_name", ["SUSER_SNAME"] = "__user_name", ["SUSER_NAME"] = "__user_name", ["USER_NAME"] = "__user_name",
            ["HOST_NAME"] = "__host_name", ["APP_NAME"] = "__app_name", ["CONCAT"] = "__concat", ["REPLICATE"] = "__replicate",
            ["SPACE"] = "__space", ["CEILING"] = "__ceiling", ["FLOOR"] = "__floor", ["POWER"] = "__power", ["SQRT"] = "__sqrt",
            ["SQUARE"] = "__square", ["ROUND"] = "__round", ["ERROR_MESSAGE"] = "__error_message", ["ERROR_NUMBER"] = "__error_number",
            ["ERROR_SEVERITY"] = "__error_severity", ["ERROR_STATE"] = "__error_state", ["ERROR_LINE"] = "__error_line",
            ["ERROR_PROCEDURE"] = "__error_procedure", ["REVERSE"] = "__reverse", ["STUFF"] = "__stuff", ["EOMONTH"] = "__eomonth",
            ["ISNUMERIC"] = "__isnumeric", ["ISDATE"] = "__isdate", ["OBJECT_NAME"] = "__object_name", ["OBJECT_DEFINITION"] = "__object_definition", ["COLUMNPROPERTY"] = "__columnproperty",
            ["HAS_PERMS_BY_NAME"] = "__has_perms_by_name", ["CONTEXT_INFO"] = "__context_info", ["APPLOCK_MODE"] = "__applock_mode", ["XACT_STATE"] = "__xact_state", ["HAS_DBACCESS"] = "__has_perms_by_name", ["QUOTENAME"] = "__quotename", ["FULLTEXTSERVICEPROPERTY"] = "__fulltextserviceproperty", ["IS_MEMBER"] = "__is_member", ["IS_SRVROLEMEMBER"] = "__is_member", ["TYPE_NAME"] = "__type_name",
            ["STR"] = "__str", ["FORMAT"] = "__format", ["TRY_CAST"] = "CAST", ["TRY_CONVERT"] = "CONVERT", ["NCHAR"] = "char", ["UNICODE"] = "unicode",
            ["ASCII"] = "unicode", ["CHAR"] = "char", ["LOG"] = "__log", ["EXP"] = "__exp", ["STRING_AGG"] = "group_concat",
        };

        static readonly HashSet<string> DatePartFns = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "DATEADD", "DATEDIFF", "DATEPART", "DATENAME" };

        public string Translate(List<Token> input)
        {
            var toks = Pass(input);
            return Lexer.Render(toks);
        }

        internal static int Match(List<Token> t, int open)
        {
            int d = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i].Kind == Tk.LParen) d++;
                else if (t[i].Kind == Tk.RParen && --d == 0) return i;
            }
            throw new SqlError(102, "Incorrect syntax: unbalanced parentheses.");
        }

        /// <summary>Top-level comma separated parts of t[from..to).</summary>
        static List<List<Token>> Split(List<Token> t, int from, int to)
        {
            var parts = new List<List<Token>> { new List<Token>() };
            int d = 0;
            for (int i = from; i < to; i++)
            {
                if (t[i].Kind == Tk.LParen) d++;
                if (t[i].Kind == Tk.RParen) d--;
                if (d == 0 && t[i].Kind == Tk.Comma) { parts.Add(new List<Token>()); continue; }
                parts[parts.Count - 1].Add(t[i]);
            }
            return parts;
        }

        static Token Fn(string name) => new Token { Kind = Tk.Word, Text = name, Space = true };
        static Token LP() => Token.O("(", Tk.LParen);
        static Token RP() => Token.O(")", Tk.RParen);

        public static SqlType ParseType(List<Token> t)
        {
            var text = string.Join("", t.Select(x => x.Kind == Tk.Ident ? x.Value : x.Kind == Tk.Dot ? "." : x.Kind == Tk.Comma ? "," : (x.Text ?? x.Value)));
            var st = SqlType.Parse(text);
            if (st == null) throw new SqlError(243, "Type " + text + " is not a defined system type.");
            return st;
        }

        /// <summary>A CAST/CONVERT target: character types without a length get 30, as in T-SQL.</summary>
        public static SqlType CastType(List<Token> t)
        {
            var type = ParseType(t);
            if ((type.IsString || type.IsBinary) && !t.Any(x => x.Kind == Tk.LParen)) type.Length = 30;
            return type;
        }

        /// <summary>CAST target in SQLite for a T-SQL type (datetime handled by the caller).</summary>
        static string SqliteCast(SqlType t)
        {
            if (t.IsInteger || t.Name == "bit") return "INTEGER";
            if (t.Name == "decimal" || t.Name == "money" || t.Name == "float" || t.Name == "real") return "REAL";
            if (t.IsBinary) return "BLOB";
            return "TEXT";
        }

        List<Token> Cast(List<Token> expr, SqlType type, List<Token> style)
        {
            var r = new List<Token>();
            if (type.Name == "datetime" || type.Name == "date")
            {
                r.Add(Fn(type.Name == "date" ? "__date" : "__dt")); r.Add(LP()); r.AddRange(expr); r.Add(RP());
                return r;
            }
            if (style != null && type.IsString)
            {
                r.Add(Fn("__convert_style")); r.Add(LP()); r.AddRange(expr); r.Add(Token.O(",", Tk.Comma)); r.AddRange(style); r.Add(RP());
                return r;
            }
            // A uniqueidentifier target only upper-cases the value, while SQL Server raises a
            // conversion error for text that is not a GUID.
            if (type.Name == "uniqueidentifier")
            {
                r.Add(Fn("upper")); r.Add(LP()); r.AddRange(expr); r.Add(RP());
                return r;
            }
            r.Add(Fn("CAST")); r.Add(LP()); r.AddRange(expr); r.Add(Token.W("AS")); r.Add(Token.W(SqliteCast(type))); r.Add(RP());
            if (type.IsString && type.Length > 0)
            {
                var sub = new List<Token> { Fn("substr"), LP() };
                sub.AddRange(r);
                sub.Add(Token.O(",", Tk.Comma)); sub.Add(new Token { Kind = Tk.Num, Text = "1" }); sub.Add(Token.O(",", Tk.Comma));
                sub.Add(new Token { Kind = Tk.Num, Text = type.Length.ToString() }); sub.Add(RP());
                return sub;
            }
            return r;
        }

        public static string Now(bool utc) => "strftime('%Y-%m-%d %H:%M:%f','now'" + (utc ? "" : ",'localtime'") + ")";

        /// <summary>The main rewrite pass; recursive for function arguments.</summary>
        public List<Token> Pass(List<Token> t)
        {
            t = ScalarApply(InlineApply(t));
            var o = new List<Token>();
            for (int i = 0; i < t.Count; i++)
            {
                var k = t[i];
                bool call = i + 1 < t.Count && t[i + 1].Kind == Tk.LParen;
                // three- and two-part names: db.dbo.x, db..x, dbo.x
                if (k.IsName && i + 2 < t.Count && t[i + 1].Kind == Tk.Dot)
                {
                    bool dbDots = t[i + 2].Kind == Tk.Dot;
                    bool dbSchema = i + 4 < t.Count && t[i + 3].Kind == Tk.Dot && t[i + 2].IsName && (t[i + 2].Name.Equals("dbo", StringComparison.OrdinalIgnoreCase) || t[i + 2].Name.Equals("sys", StringComparison.OrdinalIgnoreCase) || t[i + 2].Name.Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase));
                    if ((dbDots || dbSchema) && !(o.Count > 0 && o[o.Count - 1].Kind == Tk.Dot))
                    {
                        // db.dbo.x / db..x: the current database, or another one attached under its name
                        string db = k.Name;
                        int nameAt = dbDots ? i + 3 : i + 4;
                        bool sysView = !dbDots && !t[i + 2].Name.Equals("dbo", StringComparison.OrdinalIgnoreCase);
                        if (s.IsCurrentDatabase(db) || (sysView && db.Equals("master", StringComparison.OrdinalIgnoreCase)) || nameAt >= t.Count)
                        { i += dbDots ? 2 : 1; continue; }
                        if (db.Equals("msdb", StringComparison.OrdinalIgnoreCase) && !sysView)
                        {
                            // msdb's backup history is kept in master's file
                            o.Add(new Token { Kind = Tk.Ident, Value = s.IsCurrentDatabase("master") ? "main" : s.Attach("master"), Space = k.Space });
                            o.Add(Token.O(".", Tk.Dot));
                            o.Add(new Token { Kind = Tk.Ident, Value = "__standin_msdb_" + t[nameAt].Name });
                            i = nameAt;
                            continue;
                        }
                        if (sysView)
                        {
                            string view = (t[i + 2].Name.Equals("sys", StringComparison.OrdinalIgnoreCase) ? "sys_" : "INFORMATION_SCHEMA_") + t[nameAt].Name.ToLowerInvariant();
                            o.Add(new Token { Kind = Tk.Ident, Value = s.CatalogView(db, view), Space = k.Space });
                            i = nameAt;
                            continue;
                        }
                        o.Add(new Token { Kind = Tk.Ident, Value = s.Attach(db), Space = k.Space });
                        o.Add(Token.O(".", Tk.Dot));
                        o.Add(new Token { Kind = Tk.Ident, Value = t[nameAt].Name });
                        i = nameAt;
                        continue;
                    }
                    string sch = k.Name;
                    bool qualified = o.Count > 0 && o[o.Count - 1].Kind == Tk.Dot;
                    if (sch.Equals("dbo", StringComparison.OrdinalIgnoreCase) && t[i + 2].IsName && !qualified) { i++; continue; }
                    if ((sch.Equals("sys", StringComparison.OrdinalIgnoreCase) || sch.Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase)) && t[i + 2].IsName && !qualified)
                    {
                        string view = (sch.Equals("sys", StringComparison.OrdinalIgnoreCase) ? "sys_" : "INFORMATION_SCHEMA_") + t[i + 2].Name.ToLowerInvariant();
                        o.Add(new Token { Kind = Tk.Ident, Value = view, Space = k.Space });
                        i += 2; continue;
                    }
                }
                if ((k.Is("OUTER") || k.Is("CROSS")) && i + 2 < t.Count && t[i + 1].Is("APPLY") && t[i + 2].Kind == Tk.LParen)
                {
                    int end = Apply(t, i, o);
                    if (end > i) { i = end; continue; }
                }
                if (k.Kind == Tk.LParen && i + 1 < t.Count && t[i + 1].Is("VALUES"))
                {
                    // (VALUES ...) [AS] d (c1, c2 ...): SQLite takes no column list and names them column1, column2 ...
                    int close = Match(t, i), at = close + 1;
                    if (at < t.Count && t[at].Is("AS")) at++;
                    if (at + 1 < t.Count && t[at].IsName && t[at + 1].Kind == Tk.LParen)
                    {
                        int colsEnd = Match(t, at + 1);
                        var cols = Split(t, at + 2, colsEnd);
                        o.Add(LP()); o.Add(Token.W("SELECT"));
                        for (int c = 0; c < cols.Count; c++)
                        {
                            if (c > 0) o.Add(Token.O(",", Tk.Comma));
                            o.Add(Token.W("column" + (c + 1))); o.Add(Token.W("AS")); o.Add(new Token { Kind = Tk.Ident, Value = cols[c][0].Name, Space = true });
                        }
                        o.Add(Token.W("FROM")); o.AddRange(Pass(t.GetRange(i, close - i + 1))); o.Add(RP()); o.Add(Token.W("AS")); o.Add(t[at]);
                        i = colsEnd; continue;
                    }
                }
                if (k.Is("TOP") && i > 0 && (t[i - 1].Is("SELECT") || t[i - 1].Is("DISTINCT") || t[i - 1].Is("ALL")))
                {
                    i = Top(t, i, o);
                    continue;
                }
                if (k.Kind == Tk.Word && k.Text.StartsWith("#")) { o.Add(new Token { Kind = Tk.Ident, Value = k.Text, Space = k.Space }); continue; }
                // Query hints are dropped and have no effect here, unlike in SQL Server, which
                // applies them to the plan.
                if (k.Is("OPTION") && call && i > 0)
                { i = Match(t, i + 1); continue; } // query hints: OPTION (RECOMPILE)
                // Table hints are dropped, so NOLOCK, UPDLOCK or HOLDLOCK change no locking here,
                // while SQL Server honours them.
                if (k.Is("WITH") && call && i > 0)
                { i = Match(t, i + 1); continue; } // table hints: WITH (NOLOCK), WITH (UPDLOCK, HOLDLOCK)
                if (k.Kind == Tk.Word && !call)
                {
                    if (k.Is("CURRENT_TIMESTAMP")) { o.AddRange(Lexer.Lex(Now(false))); continue; }
                    // Whatever collation is named, the TSQL collation is used instead, while SQL
                    // Server compares by the named one, for example case-sensitively for a _CS_
                    // collation.
                    if (k.Is("COLLATE") && i + 1 < t.Count) { o.Add(k); o.Add(Token.W("TSQL")); i++; continue; }
                    if (k.Is("OFFSET") && i + 2 < t.Count && (t[i + 2].Is("ROWS") || t[i + 2].Is("ROW")))
                    {
                        // OFFSET n ROWS [FETCH NEXT m ROWS ONLY]
                        var off = new List<Token> { t[i + 1] };
                        int j = i + 3;
                        var lim = new List<Token> { new Token { Kind = Tk.Num, Text = "-1", Space = true } };
                        if (j < t.Count && t[j].Is("FETCH"))
                        {
                            int e = j + 2;
                            lim = new List<Token>();
                            while (e < t.Count && !t[e].Is("ROWS") && !t[e].Is("ROW")) lim.Add(t[e++]);
                            j = e + 2;
                        }
                        o.Add(Token.W("LIMIT")); o.AddRange(Pass(lim)); o.Add(Token.W("OFFSET")); o.AddRange(Pass(off));
                        i = j - 1; continue;
                    }
                }
                if (k.Kind == Tk.Word && call)
                {
                    string u = k.Text.ToUpperInvariant();
                    int close = Match(t, i + 1);
                    var args = Split(t, i + 2, close);
                    if (u == "GETDATE" || u == "SYSDATETIME" || u == "GETUTCDATE" || u == "SYSUTCDATETIME")
                    { o.AddRange(Lexer.Lex(Now(u.Contains("UTC")))); i = close; continue; }
                    if (u == "CAST" && args.Count == 1)
                    {
                        var a = args[0];
                        int asAt = -1, d = 0;
                        for (int j = 0; j < a.Count; j++)
                        {
                            if (a[j].Kind == Tk.LParen) d++; else if (a[j].Kind == Tk.RParen) d--;
                            else if (d == 0 && a[j].Is("AS")) asAt = j;
                        }
                        if (asAt > 0)
                        {
                            var type = CastType(a.GetRange(asAt + 1, a.Count - asAt - 1));
                            var c = Cast(Pass(a.GetRange(0, asAt)), type, null);
                            c[0].Space = k.Space;
                            o.AddRange(c); i = close; continue;
                        }
                    }
                    if (u == "CONVERT" && args.Count >= 2)
                    {
                        var type = CastType(args[0]);
                        var c = Cast(Pass(args[1]), type, args.Count > 2 ? Pass(args[2]) : null);
                        c[0].Space = k.Space;
                        o.AddRange(c); i = close; continue;
                    }
                    if (DatePartFns.Contains(u) || u == "YEAR" || u == "MONTH" || u == "DAY")
                    {
                        var r = new List<Token> { new Token { Kind = Tk.Word, Text = "__" + (DatePartFns.Contains(u) ? u.ToLowerInvariant() : "datepart"), Space = k.Space }, LP() };
                        if (!DatePartFns.Contains(u)) { r.Add(Token.S(u.ToLowerInvariant())); r.Add(Token.O(",", Tk.Comma)); }
                        for (int a = 0; a < args.Count; a++)
                        {
                            if (a > 0) r.Add(Token.O(",", Tk.Comma));
                            if (a == 0 && DatePartFns.Contains(u)) r.Add(Token.S(args[a][0].Name.ToLowerInvariant()));
                            else r.AddRange(Pass(args[a]));
                        }
                        r.Add(RP());
                        o.AddRange(r); i = close; continue;
                    }
                    if (u == "IIF" && args.Count == 3)
                    {
                        o.Add(new Token { Kind = Tk.Word, Text = "CASE", Space = k.Space }); o.Add(Token.W("WHEN")); o.AddRange(Pass(args[0]));
                        o.Add(Token.W("THEN")); o.AddRange(Pass(args[1])); o.Add(Token.W("ELSE")); o.AddRange(Pass(args[2])); o.Add(Token.W("END"));
                        i = close; continue;
                    }
                    if (Renames.TryGetValue(u, out var nn))
                    {
                        var r = k.Clone(); r.Text = nn;
                        o.Add(r);
                        continue;
                    }
                }
                if (k.Kind == Tk.Var && s.TableVar(k.Text) is string tv) { o.Add(new Token { Kind = Tk.Ident, Value = tv, Space = k.Space }); continue; }
                if (k.Kind == Tk.Var && k.Text.StartsWith("@@"))
                {
                    string u = k.Text.ToUpperInvariant();
                    // @@IDENTITY is read as SCOPE_IDENTITY here, while in SQL Server @@IDENTITY is
                    // not limited to the current scope and can return an identity inserted by a
                    // trigger.
                    if (u == "@@IDENTITY") { o.AddRange(Lexer.Lex("__scope_identity()")); o[o.Count - 3].Space = k.Space; continue; }
                    var r = k.Clone(); r.Text = "@__" + u.Substring(2).ToLowerInvariant();
                    o.Add(r); continue;
                }
                if (k.Kind == Tk.Bin) { o.Add(new Token { Kind = Tk.Word, Text = "X'" + k.Text.Substring(2) + (k.Text.Length % 2 == 1 ? "0" : "") + "'", Space = k.Space }); continue; }
                if (k.Kind == Tk.Op && k.Text == "+" && (StringBefore(t, i - 1) || StringAt(t, i + 1, 0)))
                { o.Add(new Token { Kind = Tk.Op, Text = "||", Space = true }); continue; }
                if (k.Kind == Tk.Op && k.Text == "!<") { o.Add(new Token { Kind = Tk.Op, Text = ">=", Space = true }); continue; }
                if (k.Kind == Tk.Op && k.Text == "!>") { o.Add(new Token { Kind = Tk.Op, Text = "<=", Space = true }); continue; }
                o.Add(k);
            }
            return o;
        }

        static readonly HashSet<string> StringFns = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "LTRIM", "RTRIM", "TRIM", "UPPER", "LOWER", "SUBSTRING", "REPLACE", "LEFT", "RIGHT", "CONCAT", "STR", "FORMAT", "NCHAR", "CHAR",
            "SPACE", "REPLICATE", "STUFF", "REVERSE", "DB_NAME", "OBJECT_NAME", "SCHEMA_NAME", "USER_NAME", "SUSER_SNAME", "HOST_NAME",
            "APP_NAME", "DATENAME", "ERROR_MESSAGE", "NEWID", "QUOTENAME", "STRING_AGG" };

        /// <summary>Whether the operand that ends at src[end] is text (for + as concatenation).</summary>
        bool StringBefore(List<Token> src, int end)
        {
            if (end < 0) return false;
            if (src[end].Kind == Tk.RParen)
            {
                int d = 0;
                for (int j = end; j >= 0; j--)
                {
                    if (src[j].Kind == Tk.RParen) d++;
                    else if (src[j].Kind == Tk.LParen && --d == 0)
                        return StringAt(src, j > 0 && src[j - 1].Kind == Tk.Word ? j - 1 : j, 0);
                }
                return false;
            }
            if (src[end].Is("END"))
            {
                int d = 0;
                for (int j = end; j >= 0; j--)
                {
                    if (src[j].Is("END")) d++;
                    else if (src[j].Is("CASE") && --d == 0) return StringAt(src, j, 0);
                }
                return false;
            }
            return StringAt(src, end, 0);
        }

        /// <summary>Whether the operand that starts at src[k] is text.</summary>
        bool StringAt(List<Token> src, int k, int depth)
        {
            if (k < 0 || k >= src.Count || depth > 20) return false;
            var tok = src[k];
            switch (tok.Kind)
            {
                case Tk.Str: return true;
                case Tk.Var: return !tok.Text.StartsWith("@@") && s.VarType(tok.Text)?.IsString == true;
                case Tk.LParen: return StringAt(src, k + 1, depth + 1);
            }
            if (!tok.IsName) return false;
            bool call = k + 1 < src.Count && src[k + 1].Kind == Tk.LParen && tok.Kind == Tk.Word;
            if (!call)
            {
                if (tok.Is("CASE"))
                {
                    for (int j = k + 1; j < src.Count; j++) if (src[j].Is("THEN")) return StringAt(src, j + 1, depth + 1);
                    return false;
                }
                int last = k;
                while (last + 2 < src.Count && src[last + 1].Kind == Tk.Dot && src[last + 2].IsName) last += 2;
                return s.ColumnType(src[last].Name)?.IsString == true;
            }
            string fn = tok.Text.ToUpperInvariant();
            if (StringFns.Contains(fn)) return true;
            int close = Match(src, k + 1);
            var args = Split(src, k + 2, close);
            switch (fn)
            {
                case "CAST": case "TRY_CAST":
                    {
                        var a = args[0];
                        int asAt = a.FindLastIndex(x => x.Is("AS"));
                        return asAt > 0 && a.Skip(asAt + 1).FirstOrDefault() is Token ty && SqlType.Parse(ty.Name ?? "")?.IsString == true;
                    }
                case "CONVERT": case "TRY_CONVERT":
                    return args[0].Count > 0 && SqlType.Parse(args[0][0].Name ?? "")?.IsString == true;
                case "ISNULL": case "COALESCE": case "NULLIF": case "MAX": case "MIN":
                    return StringAt(src, k + 2, depth + 1);
            }
            return false;
        }

        /// <summary>
        /// OUTER/CROSS APPLY (SELECT e1 AS a1, e2 AS a2) d -- a SELECT without FROM gives one row, so the
        /// clause goes and every d.a1 becomes (e1).
        /// </summary>
        static List<Token> InlineApply(List<Token> t)
        {
            for (int i = 0; i + 3 < t.Count; i++)
            {
                if (!((t[i].Is("OUTER") || t[i].Is("CROSS")) && t[i + 1].Is("APPLY") && t[i + 2].Kind == Tk.LParen && t[i + 3].Is("SELECT"))) continue;
                int close = Match(t, i + 2);
                var inner = t.GetRange(i + 3, close - i - 3);
                int d = 0;
                bool hasFrom = false;
                foreach (var x in inner) { if (x.Kind == Tk.LParen) d++; else if (x.Kind == Tk.RParen) d--; else if (d == 0 && (x.Is("FROM") || x.Is("WHERE"))) hasFrom = true; }
                if (hasFrom) continue;
                int a = close + 1;
                if (a < t.Count && t[a].Is("AS")) a++;
                if (a >= t.Count || !t[a].IsName) continue;
                string alias = t[a].Name;
                var map = new Dictionary<string, List<Token>>(StringComparer.OrdinalIgnoreCase);
                bool ok = true;
                foreach (var item in Split(inner, 1, inner.Count))
                {
                    if (item.Count >= 3 && item[item.Count - 2].Is("AS") && item[item.Count - 1].IsName) map[item[item.Count - 1].Name] = item.GetRange(0, item.Count - 2);
                    else if (item.Count >= 3 && item[0].IsName && item[1].IsOp("=")) map[item[0].Name] = item.GetRange(2, item.Count - 2);
                    else ok = false;
                }
                if (!ok) continue;
                var n = new List<Token>();
                for (int k = 0; k < t.Count; k++)
                {
                    if (k == i) { k = a; continue; }
                    if (t[k].IsName && t[k].Name.Equals(alias, StringComparison.OrdinalIgnoreCase) && k + 2 < t.Count && t[k + 1].Kind == Tk.Dot
                        && t[k + 2].IsName && map.TryGetValue(t[k + 2].Name, out var e) && (k == 0 || t[k - 1].Kind != Tk.Dot))
                    {
                        n.Add(new Token { Kind = Tk.LParen, Text = "(", Space = t[k].Space });
                        n.AddRange(e);
                        n.Add(RP());
                        k += 2;
                        continue;
                    }
                    n.Add(t[k]);
                }
                return InlineApply(n);
            }
            return t;
        }

        /// <summary>
        /// OUTER APPLY (SELECT TOP 1 e1 AS a1, x.a2 FROM (subquery) x ...) d, whose FROM is not one table: the clause
        /// goes and every d.a1 becomes the correlated scalar subquery (SELECT TOP 1 e1 FROM (subquery) x ...).
        /// </summary>
        static List<Token> ScalarApply(List<Token> t)
        {
            for (int i = 0; i + 5 < t.Count; i++)
            {
                if (!(t[i].Is("OUTER") && t[i + 1].Is("APPLY") && t[i + 2].Kind == Tk.LParen && t[i + 3].Is("SELECT") && t[i + 4].Is("TOP"))) continue;
                int close = Match(t, i + 2), j = i + 5;
                if (t[j].Kind == Tk.LParen) j++;
                if (t[j].Text != "1") continue;
                j = t[j + 1].Kind == Tk.RParen ? j + 2 : j + 1;
                int from = -1, d = 0;
                for (int k = j; k < close; k++)
                {
                    if (t[k].Kind == Tk.LParen) d++; else if (t[k].Kind == Tk.RParen) d--;
                    else if (d == 0 && t[k].Is("FROM")) { from = k; break; }
                }
                if (from < 0 || t[from + 1].Kind != Tk.LParen) continue;
                int a = close + 1;
                if (a < t.Count && t[a].Is("AS")) a++;
                if (a >= t.Count || !t[a].IsName) continue;
                string alias = t[a].Name;
                var map = new Dictionary<string, List<Token>>(StringComparer.OrdinalIgnoreCase);
                foreach (var item in Split(t, j, from))
                    map[item[item.Count - 1].Name ?? ""] = item.Count >= 3 && item[item.Count - 2].Is("AS") ? item.GetRange(0, item.Count - 2) : item;
                var rest = t.GetRange(from, close - from);
                var n = new List<Token>();
                for (int k = 0, depth = 0; k < t.Count; k++)
                {
                    if (k == i) { k = a; continue; }
                    if (t[k].IsName && t[k].Name.Equals(alias, StringComparison.OrdinalIgnoreCase) && k + 2 < t.Count && t[k + 1].Kind == Tk.Dot
                        && t[k + 2].IsName && map.TryGetValue(t[k + 2].Name, out var e) && (k == 0 || t[k - 1].Kind != Tk.Dot))
                    {
                        n.Add(new Token { Kind = Tk.LParen, Text = "(", Space = t[k].Space });
                        n.Add(Token.W("SELECT")); n.Add(Token.W("TOP")); n.Add(new Token { Kind = Tk.Num, Text = "1", Space = true });
                        n.AddRange(e); n.AddRange(rest); n.Add(RP());
                        // a whole item of the outer select list keeps its column's name
                        if (depth == 0 && k > 0 && (t[k - 1].Kind == Tk.Comma || t[k - 1].Is("SELECT")) && k + 3 < t.Count && (t[k + 3].Kind == Tk.Comma || t[k + 3].Is("FROM")))
                        { n.Add(Token.W("AS")); n.Add(Token.Id(t[k + 2].Name)); }
                        k += 2;
                        continue;
                    }
                    if (t[k].Kind == Tk.LParen) depth++; else if (t[k].Kind == Tk.RParen) depth--;
                    n.Add(t[k]);
                }
                return ScalarApply(n);
            }
            return t;
        }

        /// <summary>
        /// OUTER/CROSS APPLY (SELECT [TOP n] a.c1, a.c2 FROM T a WHERE ... ORDER BY ...) d becomes
        /// LEFT/INNER JOIN T AS d ON d.rowid IN (SELECT a.rowid FROM T a WHERE ... ORDER BY ... LIMIT n).
        /// Only that shape (one table, its own columns unrenamed) is rewritten; returns the last token used, or -1.
        /// </summary>
        int Apply(List<Token> t, int i, List<Token> o)
        {
            int close = Match(t, i + 2);
            var inner = t.GetRange(i + 3, close - i - 3);
            int a = close + 1;
            if (a < t.Count && t[a].Is("AS")) a++;
            if (a >= t.Count || !t[a].IsName) return -1;
            string outAlias = t[a].Name;
            if (inner.Count < 4 || !inner[0].Is("SELECT")) return -1;
            int j = 1;
            var top = new List<Token>();
            if (inner[j].Is("TOP"))
            {
                int st = j;
                j = inner[j + 1].Kind == Tk.LParen ? Match(inner, j + 1) + 1 : j + 2;
                top = inner.GetRange(st, j - st);
            }
            int from = -1, d = 0;
            for (int k = j; k < inner.Count; k++)
            {
                if (inner[k].Kind == Tk.LParen) d++; else if (inner[k].Kind == Tk.RParen) d--;
                else if (d == 0 && inner[k].Is("FROM")) { from = k; break; }
            }
            if (from < 0) return -1;
            int e = from + 1;
            while (e < inner.Count && (inner[e].IsName || inner[e].Kind == Tk.Dot) && (e == from + 1 || inner[e].Kind == Tk.Dot || inner[e - 1].Kind == Tk.Dot)) e++;
            var tblToks = inner.GetRange(from + 1, e - from - 1);
            if (tblToks.Count == 0 || !tblToks[tblToks.Count - 1].IsName) return -1;
            string inAlias = tblToks[tblToks.Count - 1].Name;
            if (e < inner.Count && inner[e].Is("AS")) e++;
            if (e < inner.Count && inner[e].IsName && !inner[e].Is("WHERE") && !inner[e].Is("ORDER")) inAlias = inner[e++].Name;
            if (e < inner.Count && !inner[e].Is("WHERE") && !inner[e].Is("ORDER")) return -1; // joins inside: not this shape
            foreach (var item in Split(inner, j, from))
            {
                bool plain = (item.Count == 1 && item[0].IsName) || (item.Count == 3 && item[0].IsName && item[0].Name.Equals(inAlias, StringComparison.OrdinalIgnoreCase) && item[1].Kind == Tk.Dot && item[2].IsName);
                if (!plain) return -1;
            }
            var n = new List<Token> { Token.W(t[i].Is("OUTER") ? "LEFT" : "INNER"), Token.W("JOIN") };
            n.AddRange(tblToks);
            n.Add(Token.W("AS")); n.Add(Token.Id(outAlias)); n.Add(Token.W("ON")); n.Add(Token.Id(outAlias)); n.Add(Token.O(".", Tk.Dot)); n.Add(new Token { Kind = Tk.Word, Text = "rowid" });
            n.Add(Token.W("IN")); n.Add(LP()); n.Add(Token.W("SELECT")); n.AddRange(top);
            n.Add(Token.Id(inAlias)); n.Add(Token.O(".", Tk.Dot)); n.Add(new Token { Kind = Tk.Word, Text = "rowid" });
            n.Add(Token.W("FROM")); n.AddRange(tblToks); n.Add(Token.W("AS")); n.Add(Token.Id(inAlias));
            n.AddRange(inner.GetRange(e, inner.Count - e));
            n.Add(RP());
            n[0].Space = t[i].Space;
            o.AddRange(Pass(n));
            return a;
        }

        /// <summary>SELECT TOP (n) ... becomes SELECT ... LIMIT n at the end of the same query level.</summary>
        int Top(List<Token> t, int i, List<Token> o)
        {
            int j = i + 1;
            List<Token> n;
            if (t[j].Kind == Tk.LParen) { int c = Match(t, j); n = Pass(t.GetRange(j + 1, c - j - 1)); j = c + 1; }
            else { n = new List<Token> { t[j] }; j++; }
            bool percent = j < t.Count && t[j].Is("PERCENT");
            if (percent) j++;
            // WITH TIES is skipped, so the LIMIT cuts off rows that tie with the last one, which
            // SQL Server would also return.
            if (j + 1 < t.Count && t[j].Is("WITH") && t[j + 1].Is("TIES")) j += 2;
            // find the end of this query level
            int d = 0, end = t.Count;
            for (int e = j; e < t.Count; e++)
            {
                if (t[e].Kind == Tk.LParen) d++;
                else if (t[e].Kind == Tk.RParen) { if (d == 0) { end = e; break; } d--; }
                else if (d == 0 && (t[e].Is("UNION") || t[e].Is("EXCEPT") || t[e].Is("INTERSECT") || t[e].Kind == Tk.Semi)) { end = e; break; }
            }
            var body = Pass(t.GetRange(j, end - j));
            o.AddRange(body);
            // With PERCENT no LIMIT is added, so every row of this query level comes back, unlike
            // SQL Server, which returns only that percentage of the rows.
            if (!percent) { o.Add(Token.W("LIMIT")); o.AddRange(n); }
            return end - 1;
        }
    }
}
