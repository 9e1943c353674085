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
            ["HAS_PERMS_BY_NAME"] = "__has_perms_by_name", ["CONTEXT_INFO"] = "__context_info", ["APPLOCK_MODE"] = "__applock_mode", ["IS_MEMBER"] = "__is_member", ["IS_SRVROLEMEMBER"] = "__is_member", ["TYPE_NAME"] = "__type_name",
            ["STR"] = "__str", ["FORMAT"] = "__format", ["TRY_CAST"] = "CAST", ["TRY_CONVERT"] = "CONVERT", ["NCHAR"] = "char", ["UNICODE"] = "unicode",
            ["ASCII"] = "unicode", ["CHAR"] = "char", ["LOG"] = "__log", ["EXP"] = "__exp", ["STRING_AGG"] = "group_concat",
        };

        static readonly HashSet<string> DatePartFns = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "DATEADD", "DATEDIFF", "DATEPART", "DATENAME" };

        /// <summary>Types of result columns of the main SELECT, where the T-SQL text fixes them.</summary>
        public List<SqlType> Hints;

        public string Translate(List<Token> input)
        {
            var toks = Pass(input);
            return Lexer.Render(toks);
        }

        static int Match(List<Token> t, int open)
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
            var o = new List<Token>();
            for (int i = 0; i < t.Count; i++)
            {
                var k = t[i];
                bool call = i + 1 < t.Count && t[i + 1].Kind == Tk.LParen;
                // three- and two-part names: db.dbo.x, db..x, dbo.x
                if (k.IsName && i + 2 < t.Count && t[i + 1].Kind == Tk.Dot)
                {
                    if (t[i + 2].Kind == Tk.Dot) { i += 2; continue; }
                    if (i + 4 < t.Count && t[i + 3].Kind == Tk.Dot && t[i + 2].IsName && (t[i + 2].Name.Equals("dbo", StringComparison.OrdinalIgnoreCase) || t[i + 2].Name.Equals("sys", StringComparison.OrdinalIgnoreCase) || t[i + 2].Name.Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase)))
                    { i++; continue; }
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
                if (k.Is("TOP") && i > 0 && (t[i - 1].Is("SELECT") || t[i - 1].Is("DISTINCT") || t[i - 1].Is("ALL")))
                {
                    i = Top(t, i, o);
                    continue;
                }
                if (k.Kind == Tk.Word && k.Text.StartsWith("#")) { o.Add(new Token { Kind = Tk.Ident, Value = k.Text, Space = k.Space }); continue; }
                if (k.Is("OPTION") && call && i > 0)
                { i = Match(t, i + 1); continue; } // query hints: OPTION (RECOMPILE)
                if (k.Is("WITH") && call && i > 0)
                { i = Match(t, i + 1); continue; } // table hints: WITH (NOLOCK), WITH (UPDLOCK, HOLDLOCK)
                if (k.Kind == Tk.Word && !call)
                {
                    if (k.Is("CURRENT_TIMESTAMP")) { o.AddRange(Lexer.Lex(Now(false))); continue; }
                    if (k.Is("COLLATE") && i + 1 < t.Count) { o.Add(k); o.Add(Token.W("NOCASE")); i++; continue; }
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
                            var type = ParseType(a.GetRange(asAt + 1, a.Count - asAt - 1));
                            var c = Cast(Pass(a.GetRange(0, asAt)), type, null);
                            c[0].Space = k.Space;
                            o.AddRange(c); i = close; continue;
                        }
                    }
                    if (u == "CONVERT" && args.Count >= 2)
                    {
                        var type = ParseType(args[0]);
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
                if (k.Kind == Tk.Var && k.Text.StartsWith("@@"))
                {
                    string u = k.Text.ToUpperInvariant();
                    if (u == "@@IDENTITY") { o.AddRange(Lexer.Lex("__scope_identity()")); o[o.Count - 3].Space = k.Space; continue; }
                    var r = k.Clone(); r.Text = "@__" + u.Substring(2).ToLowerInvariant();
                    o.Add(r); continue;
                }
                if (k.Kind == Tk.Bin) { o.Add(new Token { Kind = Tk.Word, Text = "X'" + k.Text.Substring(2) + (k.Text.Length % 2 == 1 ? "0" : "") + "'", Space = k.Space }); continue; }
                if (k.Kind == Tk.Op && k.Text == "+" && IsStringOperand(o.Count > 0 ? o[o.Count - 1] : null, t, i - 1) | IsStringOperand(i + 1 < t.Count ? t[i + 1] : null, t, i + 1))
                { o.Add(new Token { Kind = Tk.Op, Text = "||", Space = true }); continue; }
                if (k.Kind == Tk.Op && k.Text == "!<") { o.Add(new Token { Kind = Tk.Op, Text = ">=", Space = true }); continue; }
                if (k.Kind == Tk.Op && k.Text == "!>") { o.Add(new Token { Kind = Tk.Op, Text = "<=", Space = true }); continue; }
                o.Add(k);
            }
            return o;
        }

        bool IsStringOperand(Token tok, List<Token> src, int at)
        {
            if (tok == null) return false;
            if (tok.Kind == Tk.Str) return true;
            if (tok.Kind == Tk.Var) return s.VarType(tok.Text)?.IsString == true;
            if (tok.Kind == Tk.RParen)
            {
                // CAST(... AS nvarchar) / CONVERT(nvarchar, ...) just before
                int d = 0;
                for (int j = at; j >= 0; j--)
                {
                    if (src[j].Kind == Tk.RParen) d++;
                    else if (src[j].Kind == Tk.LParen && --d == 0)
                    {
                        if (j > 0 && (src[j - 1].Is("CAST") || src[j - 1].Is("CONVERT")))
                        {
                            var inner = src.GetRange(j, at - j + 1);
                            return inner.Any(x => x.Is("nvarchar") || x.Is("varchar") || x.Is("nchar") || x.Is("char"));
                        }
                        return j > 0 && (src[j - 1].Is("ISNULL") || src[j - 1].Is("COALESCE") || src[j - 1].Is("LTRIM") || src[j - 1].Is("RTRIM") || src[j - 1].Is("UPPER") || src[j - 1].Is("LOWER") || src[j - 1].Is("SUBSTRING") || src[j - 1].Is("REPLACE") || src[j - 1].Is("LEFT") || src[j - 1].Is("RIGHT"))
                            && IsStringOperand(j + 1 < src.Count ? src[j + 1] : null, src, j + 1);
                    }
                }
                return false;
            }
            if (tok.IsName) return s.ColumnType(tok.Name)?.IsString == true;
            return false;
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
            if (!percent) { o.Add(Token.W("LIMIT")); o.AddRange(n); }
            return end - 1;
        }
    }
}
