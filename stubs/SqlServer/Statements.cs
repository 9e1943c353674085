// Stand-in for SQL Server: the statements of a session (DML, DDL kept with its T-SQL column
// types, variables, transactions, stored procedures, EXEC, database commands).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    sealed class ProcArg
    {
        public string Name;
        public object Value;
        public SqlType Type;
        public bool Output;
        public bool UseDefault;
        public object OutValue;
        public SqlType OutType;
    }

    sealed partial class Session
    {
        public object LastIdentity => lastIdentity;
        public string DataDir => server.DataDir;
        public string User => user;
        public SqlError LastError => lastError;
        public string AppLockMode(string resource) => server.AppLockMode(this, Database + ":" + resource);
        bool fmtOnly;
        long tranId;
        readonly HashSet<string> savepoints = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        static bool W(List<Token> t, int i, string word) => i < t.Count && t[i].Is(word);

        void Simple(SqlStmt s)
        {
            var t = s.Toks;
            string k = t[0].Kind == Tk.Word ? t[0].Text.ToUpperInvariant() : "";
            switch (k)
            {
                case "USE":
                    {
                        string old = Database, db = t[1].Name;
                        string err = Use(db);
                        if (err != null) throw new SqlError(911, err);
                        w.EnvChange(1, Database, old);
                        return;
                    }
                case "DECLARE":
                    if (t.Count > 2 && t[1].Kind != Tk.Var && t.Any(x => x.Is("CURSOR")))
                    {
                        int f = t.FindIndex(x => x.Is("FOR"));
                        if (f < 0 || t[1].Kind == Tk.Var) throw CannotTranslate(s);
                        cursors[t[1].Name] = new Cursor { Query = t.GetRange(f + 1, t.Count - f - 1) };
                        return;
                    }
                    if (t.Count > 3 && t[1].Kind == Tk.Var && t[2].Is("TABLE")) { DeclareTable(t); return; }
                    DeclareParams(scope, t.GetRange(1, t.Count - 1));
                    return;
                case "OPEN": CursorOf(t, 1).Rows = Query(CursorOf(t, 1).Query).Rows; CursorOf(t, 1).Pos = -1; return;
                case "CLOSE": CursorOf(t, 1).Rows = null; return;
                case "DEALLOCATE": CursorOf(t, 1); cursors.Remove(t[1].Name); return;
                case "FETCH": Fetch(s, t); return;
                case "SET": SetStatement(s); return;
                case "SELECT":
                    int a = SelectListStart(t, 0); // SELECT [TOP n] @v = ...
                    if (t.Count > a + 1 && t[a].Kind == Tk.Var && t[a + 1].Kind == Tk.Op && (t[a + 1].Text == "=" || t[a + 1].Text.Length == 2 && t[a + 1].Text[1] == '='))
                    { SelectAssign(t); return; }
                    if (t.Any(x => x.Is("INTO")) && IntoAtTop(t)) { SelectInto(s, t); return; }
                    if (fmtOnly) { SendFmtOnly(t); return; }
                    Send(Query(t), 0xC1);
                    return;
                case "WITH":
                    if (CteUpdate(s)) return;
                    Send(Query(t), 0xC1);
                    return;
                case "INSERT": Dml(s, 0xC3); return;
                case "UPDATE": Dml(s, 0xC5); return;
                case "DELETE": Dml(s, 0xC4); return;
                case "CREATE": Create(s); return;
                case "ALTER": Alter(s); return;
                case "DROP": Drop(s); return;
                case "TRUNCATE":
                    {
                        string tbl = NameAfter(t, 2, out _);
                        Run("DELETE FROM " + Q(tbl));
                        try { Run("DELETE FROM main.sqlite_sequence WHERE name = " + Lit(tbl)); } catch (SqliteException) { }
                        StmtDone(0, 0, false);
                        return;
                    }
                case "EXEC": case "EXECUTE": ExecStatement(s); return;
                case "RETURN":
                    throw new ReturnSignal { Status = t.Count > 1 ? (int?)Convert.ToInt32(Eval(t.GetRange(1, t.Count - 1))) : null };
                case "PRINT": w.Info(Convert.ToString(Eval(t.GetRange(1, t.Count - 1)), CultureInfo.InvariantCulture)); return;
                case "RAISERROR":
                    {
                        int close = t.FindLastIndex(x => x.Kind == Tk.RParen);
                        var args = SplitTop(t, 2, close);
                        object msg = Eval(args[0]);
                        int sev = args.Count > 1 ? Convert.ToInt32(Eval(args[1])) : 16;
                        string text = msg is string ms ? ms : "Error " + msg;
                        for (int i = 3; i < args.Count; i++)
                        {
                            int at = text.IndexOf('%');
                            while (at >= 0 && at + 1 < text.Length && text[at + 1] == '%') at = text.IndexOf('%', at + 2);
                            if (at < 0) break;
                            int end = at + 1;
                            while (end < text.Length && !char.IsLetter(text[end])) end++;
                            // Each placeholder is replaced by the argument's plain text, and its
                            // flags, width and type letter are dropped, unlike SQL Server, which
                            // formats the argument printf-style (for example %5d pads to five
                            // characters).
                            text = text.Substring(0, at) + Convert.ToString(Eval(args[i]), CultureInfo.InvariantCulture) + text.Substring(Math.Min(text.Length, end + 1));
                        }
                        if (sev <= 10) { w.Info(text); return; }
                        throw new SqlError(msg is string ? 50000 : Convert.ToInt32(msg), text, (byte)Math.Min(sev, 25), false);
                    }
                case "THROW":
                    {
                        if (t.Count == 1) throw lastError ?? new SqlError(10704, "To rethrow an error, a THROW statement must be used inside a CATCH block.");
                        var args = SplitTop(t, 1, t.Count);
                        throw new SqlError(Convert.ToInt32(Eval(args[0])), Convert.ToString(Eval(args[1]), CultureInfo.InvariantCulture), 16, true);
                    }
                case "BEGIN": Tran("BEGIN", t); return;
                case "COMMIT": Tran("COMMIT", t); return;
                case "ROLLBACK": Tran("ROLLBACK", t); return;
                case "SAVE": Tran("SAVE", t); return;
                case "DBCC" when W(t, 1, "CHECKIDENT") && t.Count > 2 && t[2].Kind == Tk.LParen: CheckIdent(t); return;
                case "BACKUP": Backup(s); return;
                case "RESTORE": Restore(s); return;
                case "BREAK": throw new LoopSignal { Break = true };
                case "CONTINUE": throw new LoopSignal { Break = false };
            }
            throw CannotTranslate(s);
        }

        /// <summary>DBCC CHECKIDENT ('T' [, RESEED [, n]]): the identity counter goes to n, or (when below) up to the column's largest value.</summary>
        void CheckIdent(List<Token> t)
        {
            var args = SplitTop(t, 3, Translator.Match(t, 2));
            string tbl = Convert.ToString(Eval(args[0]), CultureInfo.InvariantCulture);
            tbl = NameAfter(Lexer.Lex(tbl), 0, out _);
            string col = IdentityColumn(tbl) ?? throw new SqlError(7997, "'" + tbl + "' does not contain an identity column.");
            object current = RunScalar("SELECT seq FROM main.sqlite_sequence WHERE name = @n", ("@n", tbl)), max = RunScalar("SELECT MAX(" + Q(col) + ") FROM " + Q(tbl));
            object seq = args.Count > 2 ? Eval(args[2]) : !W(args.Count > 1 ? args[1] : t, 0, "NORESEED") && max != null && (current == null || Convert.ToInt64(max) > Convert.ToInt64(current)) ? max : null;
            if (seq != null && Run("UPDATE main.sqlite_sequence SET seq = @s WHERE name = @n", ("@s", seq), ("@n", tbl)) == 0) Run("INSERT INTO main.sqlite_sequence(name, seq) VALUES(@n, @s)", ("@n", tbl), ("@s", seq));
            if (!t.Any(x => x.Is("NO_INFOMSGS"))) w.Info("Checking identity information: current identity value '" + (current ?? "NULL") + "', current column value '" + (max ?? "NULL") + "'.");
        }

        /// <summary>SELECT ... INTO t FROM ...: a new table with the result's column types, filled with its rows.</summary>
        void SelectInto(SqlStmt s, List<Token> t)
        {
            int d = 0, at = -1;
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Kind == Tk.LParen) d++; else if (t[i].Kind == Tk.RParen) d--;
                else if (d == 0 && t[i].Is("INTO")) { at = i; break; }
            }
            string tbl = NameAfter(t, at + 1, out int end);
            var sel = new List<Token>(t);
            sel.RemoveRange(at, end - at);
            var r = Query(sel);
            bool temp = tbl.StartsWith("#");
            if (temp ? RunScalar("SELECT 1 FROM temp.sqlite_master WHERE name = @n", ("@n", tbl)) != null : TableExists(tbl))
                throw new SqlError(2714, "There is already an object named '" + tbl + "' in the database.");
            // Only each result column's name and T-SQL type are passed on, so an IDENTITY property
            // of a selected source column is not carried over, unlike SQL Server's SELECT INTO,
            // which keeps it.
            var cols = r.Columns.Select(c => new ColDef { Name = c.Name, Type = c.Type.ToString() }).ToList();
            if (temp)
            {
                Run("CREATE TEMP TABLE " + Q(tbl) + " (" + string.Join(", ", cols.Select(RenderColumn)) + ")");
                Invalidate();
            }
            else
            {
                Run("SAVEPOINT __standin_ddl");
                try { CreateTableRows(tbl, cols, new List<(string, string, string, string, List<string>)>(), null); Run("RELEASE __standin_ddl"); }
                catch { Run("ROLLBACK TO __standin_ddl"); Run("RELEASE __standin_ddl"); throw; }
                Invalidate();
            }
            string ins = "INSERT INTO " + (temp ? "temp." : "") + Q(tbl) + " VALUES (" + string.Join(", ", cols.Select((c, i) => "@v" + i)) + ")";
            foreach (var row in r.Rows)
                Run(ins, row.Select((v, i) => ("@v" + i, Values.ToSqlite(v))).ToArray());
            rowCount = r.Rows.Count;
            StmtDone(0xC3, r.Rows.Count, true);
        }

        sealed class Cursor { public List<Token> Query; public List<object[]> Rows; public int Pos; }
        readonly Dictionary<string, Cursor> cursors = new Dictionary<string, Cursor>(StringComparer.OrdinalIgnoreCase);
        public long FetchStatus = -1;

        Cursor CursorOf(List<Token> t, int i)
        {
            if (i < t.Count && t[i].Is("GLOBAL")) i++;
            if (i >= t.Count || !cursors.TryGetValue(t[i].Name ?? "", out var c)) throw new SqlError(16916, "A cursor with the name '" + (i < t.Count ? t[i].Name : "") + "' does not exist.");
            return c;
        }

        /// <summary>FETCH [NEXT|PRIOR|FIRST|LAST] [FROM] cursor INTO @a, @b</summary>
        void Fetch(SqlStmt s, List<Token> t)
        {
            int i = 1;
            string dir = "NEXT";
            // Only NEXT, PRIOR, FIRST and LAST are read here. FETCH ABSOLUTE n or RELATIVE n falls
            // through to the cursor lookup and fails as an unknown cursor, unlike SQL Server,
            // which supports both on scroll cursors.
            if (W(t, i, "NEXT") || W(t, i, "PRIOR") || W(t, i, "FIRST") || W(t, i, "LAST")) dir = t[i++].Text.ToUpperInvariant();
            if (W(t, i, "FROM")) i++;
            var c = CursorOf(t, i);
            if (c.Rows == null) throw new SqlError(16917, "Cursor is not open.");
            int into = t.FindIndex(x => x.Is("INTO"));
            c.Pos = dir == "NEXT" ? c.Pos + 1 : dir == "PRIOR" ? c.Pos - 1 : dir == "FIRST" ? 0 : c.Rows.Count - 1;
            if (c.Pos < 0 || c.Pos >= c.Rows.Count) { FetchStatus = -1; c.Pos = Math.Max(-1, Math.Min(c.Pos, c.Rows.Count)); return; }
            FetchStatus = 0;
            // A FETCH without INTO is refused, unlike SQL Server, which sends the fetched row to
            // the client as a one-row result set.
            if (into < 0) throw CannotTranslate(s);
            var targets = SplitTop(t, into + 1, t.Count);
            for (int k = 0; k < targets.Count; k++)
            {
                string name = targets[k][0].Text;
                if (!scope.Vars.TryGetValue(name, out var v)) throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".");
                v.Value = Coerce(k < c.Rows[c.Pos].Length ? c.Rows[c.Pos][k] : null, v.Type);
            }
        }

        static bool IntoAtTop(List<Token> t)
        {
            int d = 0;
            foreach (var x in t)
            {
                if (x.Kind == Tk.LParen) d++; else if (x.Kind == Tk.RParen) d--;
                else if (d == 0 && x.Is("INTO")) return true;
            }
            return false;
        }

        // ---------------------------------------------------------------- helpers

        internal static string Q(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";
        static string Lit(string v) => v == null ? "NULL" : "'" + v.Replace("'", "''") + "'";

        /// <summary>Last part of a possibly qualified name starting at i; end is the index after it.</summary>
        static string NameAfter(List<Token> t, int i, out int end)
        {
            string name = null;
            while (i < t.Count)
            {
                if (t[i].Kind == Tk.Dot) { i++; continue; }
                if (!t[i].IsName) break;
                name = t[i].Name;
                i++;
                if (i >= t.Count || t[i].Kind != Tk.Dot) break;
            }
            end = i;
            if (name == null) throw new SqlError(102, "Incorrect syntax near '" + (i < t.Count ? t[i].ToString() : "end") + "'.");
            return name;
        }

        long tranChanges;

        /// <summary>
        /// A transaction that has only read so far is begun again holding the write lock when its first write finds that another
        /// session wrote since its reads began (SQLite can't upgrade that snapshot; SQL Server's read committed reads see no such snapshot).
        /// </summary>
        bool RestartUnwrittenTran()
        {
            if (tranCount == 0 || savepoints.Count > 0 || (long)RunScalar("SELECT total_changes()") != tranChanges) return false;
            Run("ROLLBACK");
            Run("BEGIN IMMEDIATE");
            return true;
        }

        long Run(string sql, params (string, object)[] ps)
        {
            Log("  sqlite: " + sql);
            using var cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            foreach (var (n, v) in ps) cmd.Parameters.AddWithValue(n, v ?? DBNull.Value);
            return cmd.ExecuteNonQuery();
        }

        object RunScalar(string sql, params (string, object)[] ps)
        {
            using var cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            foreach (var (n, v) in ps) cmd.Parameters.AddWithValue(n, v ?? DBNull.Value);
            var r = cmd.ExecuteScalar();
            return r is DBNull ? null : r;
        }

        void Invalidate() { columnCache.Clear(); tableNames = null; }

        HashSet<string> tableNames;

        Dictionary<string, SqlType> TableColumns(string tbl)
        {
            if (columnCache.TryGetValue(tbl, out var d)) return d;
            d = new Dictionary<string, SqlType>(StringComparer.OrdinalIgnoreCase);
            if (tbl.StartsWith("#"))
            {
                // temp tables keep their T-SQL types as SQLite's declared types
                using var tc = conn.CreateCommand();
                tc.CommandText = "SELECT name, type FROM pragma_table_info(@t, 'temp')";
                tc.Parameters.AddWithValue("@t", tbl);
                using var tr = tc.ExecuteReader();
                while (tr.Read()) d[tr.GetString(0)] = SqlType.Parse(tr.GetString(1)) ?? SqlType.Parse("nvarchar(4000)");
                return d.Count == 0 ? null : d;
            }
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT col, type FROM main.__standin_columns WHERE tbl = @t ORDER BY ord";
                cmd.Parameters.AddWithValue("@t", tbl);
                using var r = cmd.ExecuteReader();
                while (r.Read()) d[r.GetString(0)] = SqlType.Parse(r.IsDBNull(1) ? "" : r.GetString(1));
            }
            if (d.Count == 0) d = null;
            columnCache[tbl] = d;
            return d;
        }

        string IdentityColumn(string tbl, string schema = "main") =>
            RunScalar("SELECT col FROM " + schema + ".__standin_columns WHERE tbl = @t AND is_identity = 1", ("@t", tbl)) as string;

        bool TableExists(string tbl, string type = "table", string schema = "main") =>
            RunScalar("SELECT 1 FROM " + schema + ".sqlite_master WHERE type = @ty AND name = @n COLLATE NOCASE", ("@ty", type), ("@n", tbl)) != null;

        /// <summary>The other database a name at i begins with (db.schema.x or db..x), or null.</summary>
        public string OtherDatabase(List<Token> t, int i) =>
            i + 3 < t.Count && t[i].IsName && t[i + 1].Kind == Tk.Dot && (t[i + 2].Kind == Tk.Dot || t[i + 3].Kind == Tk.Dot) && !IsCurrentDatabase(t[i].Name) ? t[i].Name : null;

        /// <summary>The schema holding the table a name at i names: another database's attached file for db.dbo.x or db..x, else main.</summary>
        string SchemaOf(List<Token> t, int i) => OtherDatabase(t, i) is string db ? Q(Attach(db)) : "main";

        /// <summary>Column types of the tables a statement names (for + between strings and hints).</summary>
        Dictionary<string, SqlType> ColumnsOf(List<Token> t)
        {
            if (tableNames == null)
            {
                tableNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                using var cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT DISTINCT tbl FROM main.__standin_columns";
                using var r = cmd.ExecuteReader();
                while (r.Read()) tableNames.Add(r.GetString(0));
            }
            var d = new Dictionary<string, SqlType>(StringComparer.OrdinalIgnoreCase);
            foreach (var n in t.Where(x => x.IsName && tableNames.Contains(x.Name)).Select(x => x.Name).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                var cols = TableColumns(n);
                if (cols != null) foreach (var kv in cols) if (!d.ContainsKey(kv.Key)) d[kv.Key] = kv.Value;
            }
            return d;
        }

        // ---------------------------------------------------------------- result type hints

        static readonly HashSet<string> ClauseEnd = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "FROM", "INTO", "WHERE", "GROUP", "ORDER", "UNION", "HAVING", "EXCEPT", "INTERSECT", "OPTION", "FOR" };

        static int SelectListStart(List<Token> t, int i)
        {
            i++;
            if (W(t, i, "DISTINCT") || W(t, i, "ALL")) i++;
            if (W(t, i, "TOP"))
            {
                i++;
                if (i < t.Count && t[i].Kind == Tk.LParen) { int d = 0; do { if (t[i].Kind == Tk.LParen) d++; if (t[i].Kind == Tk.RParen) d--; i++; } while (d > 0); }
                else i++;
                if (W(t, i, "PERCENT")) i++;
                if (W(t, i, "WITH") && W(t, i + 1, "TIES")) i += 2;
            }
            return i;
        }

        static List<List<Token>> SelectItems(List<Token> t, int selectAt)
        {
            int i = SelectListStart(t, selectAt), d = 0, e = i;
            for (; e < t.Count; e++)
            {
                if (t[e].Kind == Tk.LParen) d++; else if (t[e].Kind == Tk.RParen) { if (d == 0) break; d--; }
                else if (d == 0 && (t[e].Kind == Tk.Semi || (t[e].Kind == Tk.Word && ClauseEnd.Contains(t[e].Text)))) break;
            }
            return SplitTop(t, i, e);
        }

        List<bool> unnamed;
        Dictionary<string, List<Token>> aliasExprs;
        int aliasDepth;

        /// <summary>Expressions named by "expr AS alias" anywhere in the statement, for columns of derived tables.</summary>
        static Dictionary<string, List<Token>> CollectAliases(List<Token> t)
        {
            var d = new Dictionary<string, List<Token>>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].Is("SELECT")) continue;
                foreach (var item in SelectItems(t, i))
                {
                    if (item.Count >= 3 && item[item.Count - 2].Is("AS") && item[item.Count - 1].IsName)
                        d[item[item.Count - 1].Name] = item.GetRange(0, item.Count - 2);
                    else if (item.Count >= 3 && item[0].IsName && item[1].IsOp("="))
                        d[item[0].Name] = item.GetRange(2, item.Count - 2);
                }
            }
            return d;
        }

        /// <summary>Type of a column name: a table column, else the expression a derived table named so.</summary>
        SqlType NameType(string name)
        {
            var ct = ColumnType(name);
            if (ct != null || aliasExprs == null || aliasDepth > 8 || !aliasExprs.TryGetValue(name, out var e)) return ct;
            if (e.Count == 1 && e[0].IsName && e[0].Name.Equals(name, StringComparison.OrdinalIgnoreCase)) return null;
            aliasDepth++;
            try { return ExprType(e); }
            finally { aliasDepth--; }
        }

        List<SqlType> Hints(List<Token> t)
        {
            unnamed = null;
            if (aliasDepth == 0) aliasExprs = CollectAliases(t);
            int sel = 0;
            if (t.Count == 0) return null;
            if (t[0].Is("WITH"))
            {
                int d = 0; sel = -1;
                for (int i = 0; i < t.Count; i++)
                {
                    if (t[i].Kind == Tk.LParen) d++; else if (t[i].Kind == Tk.RParen) d--;
                    else if (d == 0 && t[i].Is("SELECT")) { sel = i; break; }
                }
                if (sel < 0) return null;
            }
            else if (!t[0].Is("SELECT")) return null;
            var items = SelectItems(t, sel);
            var hints = new List<SqlType>();
            unnamed = new List<bool>();
            foreach (var item in items)
            {
                if (item.Count == 0) return null;
                if (item[item.Count - 1].IsOp("*")) { unnamed = null; return null; }
                var expr = item;
                if (item.Count >= 3 && item[item.Count - 2].Is("AS")) expr = item.GetRange(0, item.Count - 2);
                else if (item.Count >= 3 && item[1].IsOp("=") && item[0].IsName) expr = item.GetRange(2, item.Count - 2);
                else if (item.Count >= 2 && item[item.Count - 1].IsName && !item[item.Count - 1].Is("END") && (item[item.Count - 2].IsName || item[item.Count - 2].Kind == Tk.RParen || item[item.Count - 2].Kind == Tk.Str || item[item.Count - 2].Kind == Tk.Num))
                    expr = item.GetRange(0, item.Count - 1);
                hints.Add(ExprType(expr));
                // an expression without an alias has no column name in T-SQL
                unnamed.Add(expr == item && !(item.Count == 1 && item[0].IsName) && !(item.Count == 3 && item[0].IsName && item[1].Kind == Tk.Dot && item[2].IsName));
            }
            return hints;
        }

        SqlType ExprType(List<Token> e)
        {
            if (e.Count == 0) return null;
            var f = e[0];
            bool whole(int open) { int d = 0; for (int i = open; i < e.Count; i++) { if (e[i].Kind == Tk.LParen) d++; if (e[i].Kind == Tk.RParen && --d == 0) return i == e.Count - 1; } return false; }
            if (f.Kind == Tk.LParen && whole(0))
            {
                var inner = e.GetRange(1, e.Count - 2);
                if (inner.Count > 0 && inner[0].Is("SELECT")) { var saved = currentColumns; var savedNames = unnamed; var savedAliases = aliasExprs; aliasDepth++; currentColumns = ColumnsOf(inner); var h = Hints(inner); aliasDepth--; currentColumns = saved; unnamed = savedNames; aliasExprs = savedAliases; return h?.FirstOrDefault(); }
                return ExprType(inner);
            }
            if (e.Count == 1)
            {
                // A string literal is always typed nvarchar here, unlike SQL Server, where 'abc'
                // is varchar(3) and only N'abc' is nvarchar(3).
                if (f.Kind == Tk.Str) return SqlType.Parse("nvarchar(" + Math.Max(1, f.Value.Length) + ")");
                // A literal such as 1.50 is typed decimal(38,2), unlike SQL Server, which gives it
                // the smallest fitting numeric, numeric(3,2).
                if (f.Kind == Tk.Num) return f.Text.Contains('.') ? SqlType.Parse("decimal(38," + (f.Text.Length - f.Text.IndexOf('.') - 1) + ")") : SqlType.Parse(long.Parse(f.Text) > int.MaxValue ? "bigint" : "int");
                if (f.Kind == Tk.Var) return f.Text.StartsWith("@@") ? (f.Text.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase) ? SqlType.Parse("decimal(38,0)") : SqlType.Parse(f.Text.Equals("@@VERSION", StringComparison.OrdinalIgnoreCase) ? "nvarchar(300)" : "int")) : VarType(f.Text);
                if (f.IsName) return NameType(f.Name);
            }
            if (e.Count == 3 && e[0].IsName && e[1].Kind == Tk.Dot && e[2].IsName) return NameType(e[2].Name);
            if (f.Is("CASE"))
            {
                for (int i = 1; i < e.Count; i++)
                    if (e[i].Is("THEN"))
                    {
                        int j = i + 1, d = 0;
                        while (j < e.Count && !(d == 0 && (e[j].Is("WHEN") || e[j].Is("ELSE") || e[j].Is("END")))) { if (e[j].Kind == Tk.LParen) d++; if (e[j].Kind == Tk.RParen) d--; j++; }
                        return ExprType(e.GetRange(i + 1, j - i - 1));
                    }
            }
            if (f.Kind == Tk.Word && e.Count > 2 && e[1].Kind == Tk.LParen && whole(1))
            {
                string fn = f.Text.ToUpperInvariant();
                var args = SplitTop(e, 2, e.Count - 1);
                switch (fn)
                {
                    case "CAST":
                    case "TRY_CAST":
                        {
                            var a = args[0]; int asAt = a.FindLastIndex(x => x.Is("AS"));
                            return asAt > 0 ? Translator.CastType(a.GetRange(asAt + 1, a.Count - asAt - 1)) : null;
                        }
                    case "CONVERT": case "TRY_CONVERT": return Translator.CastType(args[0]);
                    case "COUNT": return SqlType.Parse("int");
                    case "COUNT_BIG": return SqlType.Parse("bigint");
                    case "SCOPE_IDENTITY": case "IDENT_CURRENT": return SqlType.Parse("decimal(38,0)");
                    // All of these are typed datetime, unlike SQL Server, where SYSDATETIME
                    // returns datetime2(7), EOMONTH returns date and DATEADD returns the type of
                    // its date argument.
                    case "GETDATE": case "SYSDATETIME": case "GETUTCDATE": case "DATEADD": case "EOMONTH": return SqlType.Parse("datetime");
                    case "DATEDIFF": case "DATEPART": case "YEAR": case "MONTH": case "DAY": case "LEN": case "CHARINDEX": case "DATALENGTH":
                    case "OBJECT_ID": case "DB_ID": case "ISNUMERIC": case "ISDATE": case "@@ROWCOUNT": case "COL_LENGTH": case "ERROR_NUMBER": return SqlType.Parse("int");
                    case "NEWID": return SqlType.Parse("uniqueidentifier");
                    case "DB_NAME": case "OBJECT_NAME": case "SCHEMA_NAME": case "USER_NAME": case "SUSER_SNAME": case "ERROR_MESSAGE": case "DATENAME": case "CONCAT":
                    case "HOST_NAME": case "APP_NAME": case "FORMAT": return SqlType.Parse("nvarchar(4000)");
                    case "SERVERPROPERTY": return null;
                    case "AVG": case "SUM":
                        {
                            var at = ExprType(args[0]);
                            // Both SUM and AVG of decimal(p,s) give decimal(38,s). SQL Server does
                            // the same for SUM, but for AVG it widens the scale to at least 6.
                            if (at != null && at.Name == "decimal") return SqlType.Parse("decimal(38," + at.Scale + ")");
                            if (at != null && (at.Name == "tinyint" || at.Name == "smallint" || at.Name == "bit")) return SqlType.Parse("int");
                            return at;
                        }
                    case "LTRIM": case "RTRIM": case "UPPER": case "LOWER": case "SUBSTRING": case "LEFT": case "RIGHT": case "REPLACE":
                        return ExprType(args[0]) ?? SqlType.Parse("nvarchar(4000)"); // text, whatever the other arguments are
                    case "MIN": case "MAX": case "ISNULL": case "COALESCE": case "ABS": case "ROUND": case "NULLIF": case "CEILING": case "FLOOR":
                        foreach (var a in args) { var at = ExprType(a); if (at != null) return at; }
                        return null;
                }
            }
            // arithmetic: the type of the first operand with a type, decimal/float win over int
            SqlType best = null;
            foreach (var part in SplitOps(e))
            {
                var pt = ExprType(part);
                if (pt == null) continue;
                if (pt.IsString && e.Any(x => x.IsOp("+"))) return SqlType.Parse("nvarchar(4000)");
                if (best == null || Rank(pt) > Rank(best)) best = pt;
            }
            return best;
        }

        static int Rank(SqlType t) => t.Name switch { "float" => 5, "real" => 4, "decimal" => 3, "money" => 3, "bigint" => 2, "int" => 1, _ => 0 };

        static IEnumerable<List<Token>> SplitOps(List<Token> e)
        {
            var cur = new List<Token>();
            int d = 0;
            foreach (var x in e)
            {
                if (x.Kind == Tk.LParen) d++; if (x.Kind == Tk.RParen) d--;
                if (d == 0 && x.Kind == Tk.Op && (x.Text == "+" || x.Text == "-" || x.Text == "*" || x.Text == "/" || x.Text == "%"))
                { if (cur.Count > 0) yield return cur; cur = new List<Token>(); continue; }
                cur.Add(x);
            }
            if (cur.Count > 0 && cur.Count < e.Count) yield return cur;
        }

        // ---------------------------------------------------------------- SET, SELECT @v =, transactions

        void SetStatement(SqlStmt s)
        {
            var t = s.Toks;
            if (t.Count > 2 && t[1].Kind == Tk.Var)
            {
                string name = t[1].Text;
                if (!scope.Vars.TryGetValue(name, out var v)) throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".");
                string op = t[2].Text;
                var expr = t.GetRange(3, t.Count - 3);
                if (op.Length == 2 && op[1] == '=')
                {
                    var full = new List<Token> { t[1], Token.O(op.Substring(0, 1)), Token.O("(", Tk.LParen) };
                    full.AddRange(expr); full.Add(Token.O(")", Tk.RParen));
                    expr = full;
                }
                else if (op != "=") throw new SqlError(102, "Incorrect syntax near '" + op + "'.");
                v.Value = Coerce(Eval(expr), v.Type);
                return;
            }
            string opt = t.Count > 1 ? t[1].Text?.ToUpperInvariant() : "";
            bool on = t.Count > 0 && t[t.Count - 1].Is("ON");
            switch (opt)
            {
                case "NOCOUNT": noCount = on; return;
                case "FMTONLY": fmtOnly = on; return;
                case "CONTEXT_INFO":
                    {
                        var v = Eval(t.GetRange(2, t.Count - 2));
                        var b = v is byte[] bytes ? bytes : v == null ? new byte[0] : BitConverter.GetBytes(Convert.ToInt32(v));
                        ContextInfo = b.Length == 0 ? null : b.Concat(new byte[Math.Max(0, 128 - b.Length)]).Take(128).ToArray();
                        return;
                    }
                case "IDENTITY_INSERT":
                    {
                        string tbl = NameAfter(t, 2, out _), schema = SchemaOf(t, 2);
                        // SET IDENTITY_INSERT only checks that the table exists and has an
                        // identity column, and no ON or OFF state is kept, unlike SQL Server,
                        // which tracks the option per session for one table at a time.
                        if (tbl.StartsWith("#")) return;
                        if (!TableExists(tbl, schema: schema)) throw new SqlError(208, "Invalid object name '" + tbl + "'.");
                        if (IdentityColumn(tbl, schema) == null) throw new SqlError(8106, "Table '" + tbl + "' does not have the identity property. Cannot perform SET operation.");
                        return;
                    }
                // These options are accepted and have no effect, unlike SQL Server, where for
                // example XACT_ABORT ON rolls back the transaction on an error, LOCK_TIMEOUT
                // limits lock waits and SET TRANSACTION ISOLATION LEVEL changes locking; SET
                // NOEXEC ON is refused.
                case "ANSI_NULLS": case "QUOTED_IDENTIFIER": case "ANSI_PADDING": case "ANSI_WARNINGS": case "ARITHABORT": case "CONCAT_NULL_YIELDS_NULL":
                case "NUMERIC_ROUNDABORT": case "XACT_ABORT": case "TRANSACTION": case "DATEFORMAT": case "DATEFIRST": case "LANGUAGE": case "TEXTSIZE":
                case "LOCK_TIMEOUT": case "DEADLOCK_PRIORITY": case "IMPLICIT_TRANSACTIONS": case "NO_BROWSETABLE": case "ANSI_NULL_DFLT_ON": case "CURSOR_CLOSE_ON_COMMIT":
                case "ANSI_DEFAULTS": case "NOEXEC" when !on:
                    return;
            }
            throw CannotTranslate(s);
        }

        void SelectAssign(List<Token> t)
        {
            int start = SelectListStart(t, 0);
            var items = SelectItems(t, 0);
            int consumed = start + items.Sum(x => x.Count) + items.Count - 1;
            var sel = t.GetRange(0, start);
            var targets = new List<(string name, string op)>();
            for (int i = 0; i < items.Count; i++)
            {
                var it = items[i];
                if (it.Count < 3 || it[0].Kind != Tk.Var) throw new SqlError(141, "A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.");
                targets.Add((it[0].Text, it[1].Text));
                if (i > 0) sel.Add(Token.O(",", Tk.Comma));
                sel.AddRange(it.GetRange(2, it.Count - 2));
            }
            sel.AddRange(t.GetRange(consumed, t.Count - consumed));
            var r = Query(sel);
            foreach (var row in r.Rows)
                for (int i = 0; i < targets.Count; i++)
                {
                    if (!scope.Vars.TryGetValue(targets[i].name, out var v)) throw new SqlError(137, "Must declare the scalar variable \"" + targets[i].name + "\".");
                    object val = row[i];
                    if (targets[i].op == "+=") val = v.Value is string || val is string ? (Convert.ToString(v.Value) + Convert.ToString(val)) : (object)(Convert.ToDecimal(v.Value ?? 0) + Convert.ToDecimal(val ?? 0));
                    v.Value = Coerce(val, v.Type);
                }
            rowCount = r.Rows.Count;
        }

        void Tran(string kind, List<Token> t)
        {
            string name = t.Count > 1 && !(t[t.Count - 1].Is("TRAN") || t[t.Count - 1].Is("TRANSACTION") || t[t.Count - 1].Is("WORK")) ? t[t.Count - 1].Name ?? t[t.Count - 1].Text : null;
            switch (kind)
            {
                case "BEGIN":
                    if (tranCount == 0) { Run("BEGIN"); tranChanges = (long)RunScalar("SELECT total_changes()"); tranId++; w.EnvChangeBytes(8, BitConverter.GetBytes(tranId), null); }
                    tranCount++;
                    break;
                case "COMMIT":
                    if (tranCount == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                    if (--tranCount == 0) { Run("COMMIT"); savepoints.Clear(); server.ReleaseAppLocks(this, false); w.EnvChangeBytes(9, new byte[0], BitConverter.GetBytes(tranId)); }
                    break;
                case "ROLLBACK":
                    if (tranCount == 0) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                    if (name != null && savepoints.Contains(name)) { Run("ROLLBACK TO " + Q(name)); break; }
                    // A ROLLBACK naming something that is not a savepoint rolls back the whole
                    // transaction, unlike SQL Server, which raises error 6401 when the name
                    // matches neither a savepoint nor the outermost transaction.
                    Run("ROLLBACK");
                    tranCount = 0;
                    server.ReleaseAppLocks(this, false);
                    w.EnvChangeBytes(10, new byte[0], BitConverter.GetBytes(tranId));
                    savepoints.Clear();
                    break;
                case "SAVE":
                    if (tranCount == 0) throw new SqlError(628, "Cannot issue SAVE TRANSACTION when there is no active transaction.");
                    // SAVE TRANSACTION without a name makes a savepoint called sp here, unlike SQL
                    // Server, where the savepoint name is required.
                    Run("SAVEPOINT " + Q(name ?? "sp"));
                    savepoints.Add(name ?? "sp");
                    break;
            }
        }

        void SendFmtOnly(List<Token> t)
        {
            // SET FMTONLY ON: the columns of the result, no rows.
            var r = Query(Lexer.Lex("SELECT * FROM (" + Lexer.Render(t) + ") WHERE 0 = 1"));
            r.HasColumns = true;
            w.ColMetadata(r.Columns);
            StmtDone(0xC1, 0, true);
        }

        // ---------------------------------------------------------------- INSERT / UPDATE / DELETE

        void Dml(SqlStmt s, int curCmd)
        {
            if (fmtOnly) { StmtDone(curCmd, 0, false); return; }
            var t = new List<Token>(s.Toks);
            string table = null;
            if (t[0].Is("INSERT") && W(t, 1, "BULK"))
            {
                // SqlBulkCopy's INSERT BULK names the table and its columns; the rows follow in a bulk-load message
                string tbl = NameAfter(t, 2, out int open);
                bulkTarget = (tbl, SplitTop(t, open + 1, Translator.Match(t, open)).Select(c => c[0].Name).ToList());
                StmtDone(0, 0, false);
                return;
            }
            if (t[0].Is("INSERT"))
            {
                if (!W(t, 1, "INTO")) t.Insert(1, Token.W("INTO"));
                int after = 3;
                if (t[2].Kind != Tk.Var) table = NameAfter(t, 2, out after);
                // INSERT ... EXEC is refused here, unlike SQL Server, which inserts the rows the
                // procedure returns.
                if (W(t, after, "EXEC") || W(t, after, "EXECUTE")) throw CannotTranslate(s);
            }
            else if (t[0].Is("DELETE"))
            {
                // DELETE TOP (n) is refused, unlike SQL Server, which deletes n arbitrary matching
                // rows; UPDATE TOP below is refused in the same way.
                if (W(t, 1, "TOP")) throw CannotTranslate(s);
                if (!W(t, 1, "FROM")) t.Insert(1, Token.W("FROM"));
                NameAfter(t, 2, out int after);
                int from2 = TopLevel(t, "FROM", after);
                if (from2 >= 0)
                {
                    // DELETE x FROM T x JOIN ... WHERE ...: delete the rows of T that the join selects
                    string target = NameAfter(t, 2, out _);
                    var src = FindSource(t, from2 + 1, target);
                    if (src.table == null) throw CannotTranslate(s);
                    var sub = new List<Token> { Token.W("SELECT"), Token.Id(src.alias), Token.O(".", Tk.Dot), Token.W("rowid") };
                    sub.AddRange(t.GetRange(from2, t.Count - from2));
                    var n = Lexer.Lex("DELETE FROM");
                    n.Add(Token.Id(src.table)); n.Add(Token.W("WHERE")); n.Add(Token.W("rowid")); n.Add(Token.W("IN")); n.Add(Token.O("(", Tk.LParen));
                    n.AddRange(sub); n.Add(Token.O(")", Tk.RParen));
                    t = n;
                }
            }
            else if (t[0].Is("UPDATE"))
            {
                if (W(t, 1, "TOP")) throw CannotTranslate(s);
                // SET a.col = ... : SQLite takes no qualifier on the assigned column
                int d = 0;
                bool inSet = false;
                for (int i = 1; i < t.Count; i++)
                {
                    if (t[i].Kind == Tk.LParen) d++; else if (t[i].Kind == Tk.RParen) d--;
                    if (d != 0) continue;
                    if (t[i].Is("SET")) inSet = true;
                    else if (t[i].Is("FROM") || t[i].Is("WHERE") || t[i].Is("OUTPUT")) inSet = false;
                    if (inSet && (t[i].Is("SET") || t[i].Kind == Tk.Comma) && i + 3 < t.Count && t[i + 1].IsName && t[i + 2].Kind == Tk.Dot && t[i + 3].IsName)
                        t.RemoveRange(i + 1, 2);
                }
            }
            if (t[0].Is("UPDATE") && TopLevel(t, "FROM", 1) >= 0) t = UpdateFrom(s, t);
            var into = MoveOutput(s, t);
            var r = Query(t);
            if (into != null)
            {
                // OUTPUT ... INTO target [(cols)]: the returned rows go into the target, not to the client
                foreach (var row in r.Rows)
                {
                    var ins = new List<Token> { Token.W("INSERT"), Token.W("INTO") };
                    ins.AddRange(into);
                    ins.Add(Token.W("VALUES")); ins.Add(Token.O("(", Tk.LParen));
                    for (int i = 0; i < row.Length; i++)
                    {
                        if (i > 0) ins.Add(Token.O(",", Tk.Comma));
                        ins.Add(new Token { Kind = Tk.Var, Text = "@__out" + i, Space = true });
                        scope.Vars["@__out" + i] = new Var { Type = r.Columns[i].Type, Value = row[i] };
                    }
                    ins.Add(Token.O(")", Tk.RParen));
                    Query(ins);
                }
                for (int i = 0; r.Rows.Count > 0 && i < r.Rows[0].Length; i++) scope.Vars.Remove("@__out" + i);
                r = new Result { Changes = r.Rows.Count };
            }
            if (table != null && r.Changes > 0 && IdentityColumn(table) != null)
                lastIdentity = (long)RunScalar("SELECT last_insert_rowid()");
            Send(r, curCmd);
        }

        /// <summary>
        /// WITH c AS (SELECT [TOP n] ... FROM T [a] ...) UPDATE c SET ...: SQLite updates no CTE, so the statement
        /// updates T's rows that c selects (UPDATE T SET ... WHERE rowid IN (SELECT [TOP n] a.rowid FROM T [a] ...)).
        /// </summary>
        bool CteUpdate(SqlStmt s)
        {
            var t = s.Toks;
            if (!(t.Count > 5 && t[1].IsName && W(t, 2, "AS") && t[3].Kind == Tk.LParen && W(t, 4, "SELECT"))) return false;
            int close = Translator.Match(t, 3), m = close + 1;
            if (!W(t, m, "UPDATE") || m + 1 >= t.Count || !t[m + 1].IsName || !t[m + 1].Name.Equals(t[1].Name, StringComparison.OrdinalIgnoreCase)) return false;
            var body = t.GetRange(4, close - 4);
            int from = TopLevel(body, "FROM", 0);
            if (from < 0) return false;
            string table = NameAfter(body, from + 1, out int e), alias = table;
            if (W(body, e, "AS")) alias = body[e + 1].Name;
            else if (e < body.Count && body[e].IsName && !(body[e].Kind == Tk.Word && (JoinWords.Contains(body[e].Text) || body[e].Is("WITH")))) alias = body[e].Name;
            var n = new List<Token> { t[m], Token.Id(table) };
            n.AddRange(t.GetRange(m + 2, t.Count - m - 2));
            int where = TopLevel(n, "WHERE", 2);
            var cond = new List<Token> { Token.W("rowid"), Token.W("IN"), Token.O("(", Tk.LParen) };
            cond.AddRange(body.GetRange(0, SelectListStart(body, 0)));
            cond.Add(Token.Id(alias)); cond.Add(Token.O(".", Tk.Dot)); cond.Add(Token.W("rowid"));
            cond.AddRange(body.GetRange(from, body.Count - from));
            cond.Add(Token.O(")", Tk.RParen));
            if (where < 0) { n.Add(Token.W("WHERE")); n.AddRange(cond); }
            else { cond.Add(Token.W("AND")); n.InsertRange(where + 1, cond); }
            Dml(new SqlStmt { Toks = n, Source = s.Source }, 0xC5);
            return true;
        }

        (string table, List<string> cols) bulkTarget;

        /// <summary>A bulk-load message (COLMETADATA, then ROW tokens): its rows go into the table INSERT BULK named.</summary>
        public void BulkLoad(TdsReader r, bool wide, TokenWriter writer)
        {
            w = writer;
            scope = new Scope();
            long n = 0;
            try
            {
                if (bulkTarget.table == null || r.Byte() != 0x81) throw new SqlError(4804, "The bulk load has no INSERT BULK before it.");
                int count = r.UShort();
                var types = new List<SqlType>();
                for (int i = 0; i < count; i++)
                {
                    if (wide) r.Int(); else r.UShort(); // user type
                    r.UShort(); // flags
                    var type = r.TypeInfo();
                    if (type.Wire == 0x22 || type.Wire == 0x23 || type.Wire == 0x63) for (int parts = r.Byte(); parts > 0; parts--) r.Unicode(r.UShort());
                    r.BVarchar();
                    types.Add(type);
                }
                var ins = Lexer.Lex("INSERT INTO [" + bulkTarget.table + "] ([" + string.Join("], [", bulkTarget.cols) + "]) VALUES (" + string.Join(", ", types.Select((x, i) => "@__bulk" + i)) + ")");
                Log("bulk load into " + bulkTarget.table);
                while (r.Byte() == 0xD1)
                {
                    for (int i = 0; i < count; i++) scope.Vars["@__bulk" + i] = new Var { Type = types[i], Value = r.Value(types[i]) };
                    Query(ins);
                    n++;
                }
            }
            catch (SqlError e) { SendError(e); }
            catch (SqliteException e) { SendError(MapError(e, "INSERT BULK " + bulkTarget.table)); }
            bulkTarget = default;
            w.Done(0, 0, n, true);
        }

        static int TopLevel(List<Token> t, string word, int from)
        {
            int d = 0;
            for (int i = from; i < t.Count; i++)
            {
                if (t[i].Kind == Tk.LParen) d++; else if (t[i].Kind == Tk.RParen) d--;
                else if (d == 0 && t[i].Is(word)) return i;
            }
            return -1;
        }

        static readonly HashSet<string> JoinWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER", "WHERE", "ON", "OPTION", "GROUP", "ORDER" };

        /// <summary>The table source in a FROM clause named or aliased as target: table, alias, token span.</summary>
        static (string table, string alias, int start, int end) FindSource(List<Token> t, int from, string target)
        {
            int d = 0;
            for (int i = from; i < t.Count; i++)
            {
                if (t[i].Kind == Tk.LParen) d++; else if (t[i].Kind == Tk.RParen) d--;
                if (d != 0 || !t[i].IsName || JoinWords.Contains(t[i].Name) && t[i].Kind == Tk.Word) continue;
                bool afterSep = i == from || t[i - 1].Kind == Tk.Comma || t[i - 1].Is("JOIN");
                if (!afterSep) continue;
                string table = NameAfter(t, i, out int e);
                string alias = table;
                int end = e;
                if (W(t, e, "AS")) { alias = t[e + 1].Name; end = e + 2; }
                else if (e < t.Count && t[e].IsName && !(t[e].Kind == Tk.Word && JoinWords.Contains(t[e].Text))) { alias = t[e].Name; end = e + 1; }
                if (alias.Equals(target, StringComparison.OrdinalIgnoreCase) || table.Equals(target, StringComparison.OrdinalIgnoreCase))
                    return (table, alias, i, end);
            }
            return (null, null, -1, -1);
        }

        /// <summary>UPDATE x SET ... FROM T x JOIN D ON c WHERE w  becomes  UPDATE T AS x SET ... FROM D WHERE (c) AND (w).</summary>
        List<Token> UpdateFrom(SqlStmt s, List<Token> t)
        {
            int from = TopLevel(t, "FROM", 1), where = TopLevel(t, "WHERE", from);
            int set = TopLevel(t, "SET", 1);
            string target = NameAfter(t, 1, out _);
            var src = FindSource(t, from + 1, target);
            if (src.table == null) throw CannotTranslate(s);
            int fromEnd = where < 0 ? t.Count : where;
            var fromItems = t.GetRange(from + 1, fromEnd - from - 1);
            int st = src.start - from - 1, en = src.end - from - 1;
            var conds = new List<List<Token>>();
            // the target's own ON condition (when it is joined) goes to WHERE
            int cut = st;
            if (st > 0)
            {
                int j = st - 1;
                while (j > 0 && (fromItems[j].Is("JOIN") || fromItems[j].Is("INNER"))) j--;
                if (fromItems[j].Kind == Tk.Comma) cut = j; else cut = j + 1;
                // An UPDATE whose target is the outer side of a LEFT, RIGHT or FULL join is
                // refused, unlike SQL Server, which accepts it.
                if (fromItems[cut].Is("LEFT") || fromItems[cut].Is("RIGHT") || fromItems[cut].Is("FULL")) throw CannotTranslate(s);
            }
            int after = en;
            if (after < fromItems.Count && fromItems[after].Is("ON"))
            {
                int e = after + 1, d = 0;
                while (e < fromItems.Count && !(d == 0 && fromItems[e].Kind == Tk.Word && JoinWords.Contains(fromItems[e].Text) && !fromItems[e].Is("ON"))) { if (fromItems[e].Kind == Tk.LParen) d++; if (fromItems[e].Kind == Tk.RParen) d--; e++; }
                conds.Add(fromItems.GetRange(after + 1, e - after - 1));
                after = e;
            }
            var rest = new List<Token>(fromItems.GetRange(0, cut));
            var tail = fromItems.GetRange(after, fromItems.Count - after);
            if (rest.Count == 0)
            {
                // the target came first: the next source loses its JOIN keyword and its ON condition moves to WHERE
                int k = 0;
                if (k < tail.Count && tail[k].Kind == Tk.Comma) k++;
                else
                {
                    if (k < tail.Count && tail[k].Is("INNER")) k++;
                    if (k < tail.Count && !tail[k].Is("JOIN")) { if (tail.Count > 0) throw CannotTranslate(s); }
                    else k++;
                }
                int e = k;
                int d = 0;
                while (e < tail.Count && !(d == 0 && (tail[e].Is("ON") || tail[e].Kind == Tk.Comma || (tail[e].Kind == Tk.Word && JoinWords.Contains(tail[e].Text))))) { if (tail[e].Kind == Tk.LParen) d++; if (tail[e].Kind == Tk.RParen) d--; e++; }
                rest.AddRange(tail.GetRange(k, e - k));
                if (e < tail.Count && tail[e].Is("ON"))
                {
                    int c = e + 1; d = 0;
                    while (c < tail.Count && !(d == 0 && tail[c].Kind == Tk.Word && JoinWords.Contains(tail[c].Text) && !tail[c].Is("ON"))) { if (tail[c].Kind == Tk.LParen) d++; if (tail[c].Kind == Tk.RParen) d--; c++; }
                    conds.Add(tail.GetRange(e + 1, c - e - 1));
                    e = c;
                }
                rest.AddRange(tail.GetRange(e, tail.Count - e));
            }
            else rest.AddRange(tail);
            var n = new List<Token> { Token.W("UPDATE"), Token.Id(src.table), Token.W("AS"), Token.Id(src.alias) };
            n.AddRange(t.GetRange(set, from - set));
            if (rest.Count > 0) { n.Add(Token.W("FROM")); n.AddRange(rest); }
            if (where >= 0) conds.Add(t.GetRange(where + 1, t.Count - where - 1));
            for (int i = 0; i < conds.Count; i++)
            {
                n.Add(Token.W(i == 0 ? "WHERE" : "AND"));
                n.Add(Token.O("(", Tk.LParen)); n.AddRange(conds[i]); n.Add(Token.O(")", Tk.RParen));
            }
            return n;
        }

        /// <summary>OUTPUT inserted.x / deleted.x becomes SQLite's RETURNING x; returns the INTO target (and column list), or null.</summary>
        List<Token> MoveOutput(SqlStmt s, List<Token> t)
        {
            int d = 0, at = -1;
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Kind == Tk.LParen) d++; else if (t[i].Kind == Tk.RParen) d--;
                else if (d == 0 && t[i].Is("OUTPUT")) { at = i; break; }
            }
            if (at < 0) return null;
            int end = at + 1, intoAt = -1;
            d = 0;
            for (; end < t.Count; end++)
            {
                if (t[end].Kind == Tk.LParen) d++; else if (t[end].Kind == Tk.RParen) d--;
                else if (d == 0 && (t[end].Is("VALUES") || t[end].Is("SELECT") || t[end].Is("DEFAULT") || t[end].Is("WHERE") || t[end].Is("FROM"))) break;
                if (d == 0 && t[end].Is("INTO") && intoAt < 0) intoAt = end;
            }
            var cols = t.GetRange(at + 1, (intoAt < 0 ? end : intoAt) - at - 1);
            var into = intoAt < 0 ? null : t.GetRange(intoAt + 1, end - intoAt - 1);
            // OUTPUT columns lose their inserted./deleted. prefix and become RETURNING items.
            // SQLite's RETURNING gives the row as it stands after the change, so in an UPDATE
            // deleted.x yields the new value, unlike SQL Server, where it yields the value from
            // before the update.
            t.RemoveRange(at, end - at);
            var ret = new List<Token> { Token.W("RETURNING") };
            for (int i = 0; i < cols.Count; i++)
            {
                if ((cols[i].Is("inserted") || cols[i].Is("deleted")) && i + 1 < cols.Count && cols[i + 1].Kind == Tk.Dot) { i++; continue; }
                ret.Add(cols[i]);
            }
            t.AddRange(ret);
            return into;
        }

        // ---------------------------------------------------------------- EXEC and procedures

        void ExecStatement(SqlStmt s)
        {
            var t = s.Toks;
            int i = 1;
            if (i < t.Count && t[i].Kind == Tk.LParen)
            {
                var sql = Convert.ToString(Eval(t.GetRange(i, t.Count - i)), CultureInfo.InvariantCulture);
                var saved = scope;
                scope = new Scope { Proc = saved.Proc };
                try { ExecList(Parser.Parse(sql)); }
                finally { DropTableVars(scope); scope = saved; }
                return;
            }
            string retVar = null;
            if (t.Count > 2 && t[i].Kind == Tk.Var && t[i + 1].IsOp("=")) { retVar = t[i].Text; i += 2; }
            // EXEC @variable is refused, unlike SQL Server, which runs the procedure whose name
            // the variable holds.
            if (i < t.Count && t[i].Kind == Tk.Var && retVar == null)
            {
                // EXEC @sql-variable: not a procedure name
                throw CannotTranslate(s);
            }
            string proc = NameAfter(t, i, out int after);
            var args = new List<ProcArg>();
            var outVars = new List<string>();
            if (after < t.Count)
                foreach (var part in SplitTop(t, after, t.Count))
                {
                    if (part.Count == 0) continue;
                    var a = new ProcArg();
                    var e = part;
                    if (e.Count > 2 && e[0].Kind == Tk.Var && e[1].IsOp("=")) { a.Name = e[0].Text; e = e.GetRange(2, e.Count - 2); }
                    if (e.Count > 1 && (e[e.Count - 1].Is("OUTPUT") || e[e.Count - 1].Is("OUT"))) { a.Output = true; e = e.GetRange(0, e.Count - 1); }
                    if (e.Count == 1 && e[0].Is("DEFAULT")) a.UseDefault = true;
                    else if (e.Count == 1 && e[0].Kind == Tk.Var && !e[0].Text.StartsWith("@@") && scope.Vars.TryGetValue(e[0].Text, out var v)) { a.Value = v.Value; a.Type = v.Type; }
                    else a.Value = Eval(e);
                    args.Add(a);
                    outVars.Add(a.Output && e.Count == 1 && e[0].Kind == Tk.Var ? e[0].Text : null);
                }
            int status;
            if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                if (args.Count == 0) throw new SqlError(201, "Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.");
                var sc = new Scope { Proc = scope.Proc };
                if (args.Count > 1 && args[1].Value is string defs) DeclareParams(sc, Lexer.Lex(defs));
                for (int j = 2; j < args.Count; j++)
                {
                    // Each value after the parameter definitions must be passed by name, unlike
                    // SQL Server, where sp_executesql also matches unnamed values to the declared
                    // parameters in order.
                    if (args[j].Name == null || !sc.Vars.TryGetValue(args[j].Name, out var v)) throw new SqlError(8178, "The parameterized query expects a parameter which was not supplied.");
                    v.Value = Coerce(args[j].Value, v.Type);
                }
                var saved = scope;
                scope = sc;
                try { try { ExecList(Parser.Parse(Convert.ToString(args[0].Value))); } catch (ReturnSignal) { } }
                finally { DropTableVars(sc); scope = saved; }
                for (int j = 2; j < args.Count; j++)
                    if (outVars[j] != null && scope.Vars.TryGetValue(outVars[j], out var ov)) ov.Value = Coerce(sc.Vars[args[j].Name].Value, ov.Type);
                status = 0;
            }
            else
            {
                procDepth++;
                try { status = CallProc(proc, args); }
                finally { procDepth--; }
                for (int j = 0; j < args.Count; j++)
                    if (outVars[j] != null && scope.Vars.TryGetValue(outVars[j], out var ov)) ov.Value = Coerce(args[j].OutValue, ov.Type);
            }
            if (retVar != null)
            {
                if (!scope.Vars.TryGetValue(retVar, out var rv)) throw new SqlError(137, "Must declare the scalar variable \"" + retVar + "\".");
                rv.Value = status;
            }
            if (procDepth == 0) { w.ReturnStatus(status); w.Done(1, 0xE0, 0, false, 0xFE); }
        }

        /// <summary>Runs a stored procedure kept by CREATE PROCEDURE; returns its status.</summary>
        int CallProc(string name, List<ProcArg> args)
        {
            if (name.Equals("sp_addextendedproperty", StringComparison.OrdinalIgnoreCase) || name.Equals("sp_updateextendedproperty", StringComparison.OrdinalIgnoreCase)
                || name.Equals("sp_dropextendedproperty", StringComparison.OrdinalIgnoreCase))
            {
                // class 0: the database; class 1: an object (level1), or one of its columns (level2)
                var a = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                string[] order = { "@name", "@value", "@level0type", "@level0name", "@level1type", "@level1name", "@level2type", "@level2name" };
                if (name.Equals("sp_dropextendedproperty", StringComparison.OrdinalIgnoreCase)) order = order.Where(x => x != "@value").ToArray();
                for (int ai = 0; ai < args.Count; ai++) a[args[ai].Name ?? (ai < order.Length ? order[ai] : "@x" + ai)] = args[ai].Value;
                string lv(string k) => a.TryGetValue(k, out var x) && x != null ? Convert.ToString(x) : null;
                long cls = 0, major = 0, minor = 0;
                if (lv("@level1name") != null)
                {
                    cls = 1;
                    major = Convert.ToInt64(RunScalar("SELECT object_id FROM sys_objects WHERE name = @n", ("@n", lv("@level1name")))
                        ?? throw new SqlError(15135, "Object is invalid. Extended properties are not permitted on '" + lv("@level1name") + "', or the object does not exist."));
                    if (lv("@level2name") != null)
                        minor = Convert.ToInt64(RunScalar("SELECT ord FROM main.__standin_columns WHERE tbl = @t AND col = @c", ("@t", lv("@level1name")), ("@c", lv("@level2name")))
                            ?? throw new SqlError(15135, "Object is invalid. Extended properties are not permitted on '" + lv("@level1name") + "." + lv("@level2name") + "', or the object does not exist."));
                }
                string pn = lv("@name");
                if (pn == null) throw new SqlError(201, "Procedure or function '" + name + "' expects parameter '@name', which was not supplied.");
                bool exists = RunScalar("SELECT 1 FROM main.__standin_extprops WHERE class = @k AND major_id = @j AND minor_id = @m AND name = @n", ("@k", cls), ("@j", major), ("@m", minor), ("@n", pn)) != null;
                if (name.Equals("sp_addextendedproperty", StringComparison.OrdinalIgnoreCase))
                {
                    if (exists) throw new SqlError(15233, "Property cannot be added. Property '" + pn + "' already exists for 'object specified'.");
                    Run("INSERT INTO main.__standin_extprops VALUES(@k, @j, @m, @n, @v)", ("@k", cls), ("@j", major), ("@m", minor), ("@n", pn), ("@v", Values.ToSqlite(a.TryGetValue("@value", out var v) ? v : null)));
                }
                else
                {
                    if (!exists) throw new SqlError(15217, "Property cannot be updated or deleted. Property '" + pn + "' does not exist for 'object specified'.");
                    string where = " WHERE class = @k AND major_id = @j AND minor_id = @m AND name = @n";
                    if (name.Equals("sp_dropextendedproperty", StringComparison.OrdinalIgnoreCase)) Run("DELETE FROM main.__standin_extprops" + where, ("@k", cls), ("@j", major), ("@m", minor), ("@n", pn));
                    else Run("UPDATE main.__standin_extprops SET value = @v" + where, ("@k", cls), ("@j", major), ("@m", minor), ("@n", pn), ("@v", Values.ToSqlite(a.TryGetValue("@value", out var v) ? v : null)));
                }
                return 0;
            }
            if (name.Equals("sp_getapplock", StringComparison.OrdinalIgnoreCase) || name.Equals("sp_releaseapplock", StringComparison.OrdinalIgnoreCase))
            {
                string[] order = { "@Resource", "@LockMode", "@LockOwner", "@LockTimeout", "@DbPrincipal" };
                if (name.Equals("sp_releaseapplock", StringComparison.OrdinalIgnoreCase)) order = new[] { "@Resource", "@LockOwner", "@DbPrincipal" };
                var a = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int ai = 0; ai < args.Count; ai++) a[args[ai].Name ?? (ai < order.Length ? order[ai] : "@x" + ai)] = args[ai].Value;
                if (!a.TryGetValue("@Resource", out var res) || res == null) throw new SqlError(201, "Procedure or function '" + name + "' expects parameter '@Resource', which was not supplied.");
                string key = Database + ":" + res;
                bool tran = !(a.TryGetValue("@LockOwner", out var own) && string.Equals(Convert.ToString(own), "Session", StringComparison.OrdinalIgnoreCase));
                if (tran && tranCount == 0) throw new SqlError(1223, "Cannot obtain the lock on resource '" + res + "' because there is no active transaction (@LockOwner = 'Transaction').", 16, false);
                if (name.Equals("sp_releaseapplock", StringComparison.OrdinalIgnoreCase))
                {
                    if (server.ReleaseAppLock(this, key)) return 0;
                    throw new SqlError(1223, "Cannot release the application lock (Database Principal: 'public', Resource: '" + res + "') because it is not currently held.", 16, false);
                }
                string mode = a.TryGetValue("@LockMode", out var m) ? Convert.ToString(m) : "Exclusive";
                int timeout = a.TryGetValue("@LockTimeout", out var to) && to != null ? Convert.ToInt32(to) : -1;
                return server.GetAppLock(this, key, mode, tran, timeout);
            }

            if (name.Equals("sp_detach_db", StringComparison.OrdinalIgnoreCase))
            {
                var db = args.FirstOrDefault(x => x.Name == null || x.Name.Equals("@dbname", StringComparison.OrdinalIgnoreCase));
                server.DropDatabase(Convert.ToString(db?.Value) ?? throw new SqlError(201, "Procedure or function 'sp_detach_db' expects parameter '@dbname', which was not supplied."), this, true);
                return 0;
            }
            if (name.Equals("sp_tablecollations_100", StringComparison.OrdinalIgnoreCase))
            {
                // SqlBulkCopy reads each column's id, name, TDS collation and collation name
                string tbl = Convert.ToString(args.Count > 0 ? args[0].Value : null) ?? "";
                tbl = tbl.Substring(tbl.LastIndexOf('.') + 1).Trim('[', ']');
                var res = new Result { HasColumns = true };
                foreach (var (col, type) in new[] { ("colid", "int"), ("name", "nvarchar(128)"), ("tds_collation_100", "varbinary(5)"), ("collation_100", "nvarchar(128)") })
                    res.Columns.Add(new Column { Name = col, Type = SqlType.Parse(type).ForResult(false) });
                int id = 0;
                foreach (var c in TableColumns(tbl) ?? throw new SqlError(208, "Invalid object name '" + tbl + "'."))
                    res.Rows.Add(new object[] { ++id, c.Key, c.Value.IsString ? TdsConnection.Collation : null, c.Value.IsString ? "SQL_Latin1_General_CP1_CI_AS" : null });
                Send(res, 0xC1);
                return 0;
            }
            var source = RunScalar("SELECT source FROM main.__standin_procs WHERE name = @n", ("@n", name)) as string;
            if (source == null) throw new SqlError(2812, "Could not find stored procedure '" + name + "'.");
            var sc = new Scope { Proc = name };
            var info = new List<(string name, List<Token> def, bool output)>();
            int bodyAt = ProcHeader(name, source, sc, info);
            var given = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int j = 0; j < args.Count; j++)
            {
                var a = args[j];
                string pn = a.Name;
                if (pn == null)
                {
                    if (j >= info.Count) throw new SqlError(8144, "Procedure or function " + name + " has too many arguments specified.");
                    pn = info[j].name;
                }
                if (!sc.Vars.TryGetValue(pn, out var v)) throw new SqlError(8145, pn + " is not a parameter for procedure " + name + ".");
                if (a.UseDefault) continue;
                v.Value = Coerce(a.Value, v.Type);
                given.Add(pn);
            }
            var saved = scope;
            bool savedNoCount = noCount;
            scope = sc;
            try
            {
                foreach (var p in info)
                    if (!given.Contains(p.name))
                    {
                        // An OUTPUT parameter with no default may be left out here and keeps
                        // whatever value declaring it gave, unlike SQL Server, which raises error
                        // 201 for any parameter without a default that the call does not supply.
                        if (p.def == null && !p.output) throw new SqlError(201, "Procedure or function '" + name + "' expects parameter '" + p.name + "', which was not supplied.");
                        if (p.def != null) sc.Vars[p.name].Value = Coerce(Eval(p.def), sc.Vars[p.name].Type);
                    }
                int? status = 0;
                var body = source.Substring(bodyAt);
                try { ExecList(Parser.Parse(body)); }
                catch (ReturnSignal r) { status = r.Status; }
                for (int j = 0; j < args.Count; j++)
                {
                    string pn = args[j].Name ?? (j < info.Count ? info[j].name : null);
                    if (pn != null && sc.Vars.TryGetValue(pn, out var v)) { args[j].OutValue = v.Value; args[j].OutType = v.Type; }
                }
                return status ?? 0;
            }
            finally { DropTableVars(sc); scope = saved; noCount = savedNoCount; }
        }

        /// <summary>Declares a kept procedure's parameters into sc (and info); returns where its body starts in the source.</summary>
        int ProcHeader(string name, string source, Scope sc, List<(string name, List<Token> def, bool output)> info)
        {
            var t = Lexer.Lex(source);
            int i = 1;
            if (W(t, i, "OR")) i += 2;
            i++; // PROC / PROCEDURE
            NameAfter(t, i, out i);
            if (i < t.Count && t[i].Kind == Tk.Semi) i += 2;
            int asAt = -1, d = 0;
            for (int j = i; j < t.Count; j++)
            {
                if (t[j].Kind == Tk.LParen) d++; else if (t[j].Kind == Tk.RParen) d--;
                else if (d == 0 && t[j].Is("AS") && !(j > 0 && t[j - 1].Kind == Tk.Var)) { asAt = j; break; }
            }
            if (asAt < 0) throw new SqlError(102, "Incorrect syntax in procedure '" + name + "'.");
            var ptoks = t.GetRange(i, asAt - i);
            int withAt = ptoks.FindIndex(x => x.Is("WITH"));
            if (withAt >= 0) ptoks = ptoks.GetRange(0, withAt);
            if (ptoks.Count > 1 && ptoks[0].Kind == Tk.LParen && ptoks[ptoks.Count - 1].Kind == Tk.RParen) ptoks = ptoks.GetRange(1, ptoks.Count - 2);
            if (ptoks.Count > 0) DeclareParams(sc, ptoks, info);
            return t[asAt].End;
        }
    }
}
