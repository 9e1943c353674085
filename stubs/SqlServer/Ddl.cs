// Stand-in for SQL Server: CREATE / ALTER / DROP. Tables keep their T-SQL column types in
// __standin_columns; IDENTITY becomes SQLite's INTEGER PRIMARY KEY AUTOINCREMENT; constraints
// SQLite can't add later (FOREIGN KEY, DEFAULT ... FOR) are applied by rebuilding the table.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    sealed partial class Session
    {
        sealed class ColDef
        {
            public string Name, Type, Def, DefaultName, DefaultDef;
            public bool NotNull, Identity, Pk, Unique;
            public long Seed = 1;
            public List<string> Extra = new List<string>();
        }

        static readonly HashSet<string> TableConstraintWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "CONSTRAINT", "PRIMARY", "UNIQUE", "FOREIGN", "CHECK", "INDEX" };

        void Create(SqlStmt s)
        {
            var t = s.Toks;
            int i = 1;
            bool orAlter = false;
            if (W(t, 1, "OR") && W(t, 2, "ALTER")) { orAlter = true; i = 3; }
            // Only the first FILENAME is used for an attach, and a plain CREATE DATABASE ignores
            // any ON, LOG ON or COLLATE clause, where SQL Server places the files and sets the
            // collation as given.
            if (W(t, i, "DATABASE"))
            {
                // ON (FILENAME = ...) FOR ATTACH / FOR ATTACH_REBUILD_LOG: the first file is the database's
                if (t.Any(x => x.Is("ATTACH") || x.Is("ATTACH_REBUILD_LOG"))) server.AttachDatabase(NameAfter(t, i + 1, out _), DiskPath(OptionValue(t, "FILENAME")));
                else server.CreateDatabase(NameAfter(t, i + 1, out _));
                return;
            }
            if (W(t, i, "TABLE")) { CreateTable(t, i + 1); Invalidate(); return; }
            if (W(t, i, "PROC") || W(t, i, "PROCEDURE")) { SaveProc(s, t, i + 1, orAlter ? 2 : 0); return; }
            if (W(t, i, "VIEW")) { CreateView(t, i + 1, orAlter); return; }
            if (W(t, i, "TRIGGER")) { CreateTrigger(s, t, i + 1, orAlter); return; }
            int j = i;
            bool unique = false;
            if (W(t, j, "UNIQUE")) { unique = true; j++; }
            // CLUSTERED and NONCLUSTERED are dropped: every index becomes a plain SQLite index, so
            // a clustered one does not set the order rows are stored in, as it does in SQL Server.
            if (W(t, j, "CLUSTERED") || W(t, j, "NONCLUSTERED")) j++;
            if (W(t, j, "INDEX")) { CreateIndex(t, j + 1, unique); return; }
            // Only CREATE SCHEMA dbo is answered, with the error SQL Server gives; any other
            // schema cannot be created here.
            if (W(t, i, "SCHEMA") && t.Count > i + 1 && t[i + 1].Name.Equals("dbo", StringComparison.OrdinalIgnoreCase))
                throw new SqlError(2714, "There is already an object named 'dbo' in the database.");
            throw CannotTranslate(s);
        }

        void Alter(SqlStmt s)
        {
            var t = s.Toks;
            if (W(t, 1, "TABLE")) { AlterTable(s, t); Invalidate(); return; }
            if (W(t, 1, "PROC") || W(t, 1, "PROCEDURE")) { SaveProc(s, t, 2, 1); return; }
            if (W(t, 1, "VIEW")) { CreateView(t, 2, true); return; }
            if (W(t, 1, "DATABASE")) { AlterDatabase(s, t); return; }
            throw CannotTranslate(s);
        }

        void AlterDatabase(SqlStmt s, List<Token> t)
        {
            string db = W(t, 2, "CURRENT") ? Database : NameAfter(t, 2, out _);
            int set = t.FindIndex(x => x.Is("SET"));
            if (set < 0 || set + 1 >= t.Count) throw CannotTranslate(s);
            string opt = t[set + 1].Text?.ToUpperInvariant();
            bool on = W(t, set + 2, "ON");
            switch (opt)
            {
                case "SINGLE_USER": case "MULTI_USER": case "RESTRICTED_USER":
                    if (opt != "MULTI_USER")
                    {
                        // SQL Server without a termination clause waits for the other sessions to
                        // leave; here the statement fails at once with 5061, and any ROLLBACK
                        // clause, AFTER n seconds included, ends the other sessions at once.
                        if (t.Any(x => x.Is("ROLLBACK"))) server.KillSessions(db, this);
                        else if (server.InUse(db, this)) throw new SqlError(5061, "ALTER DATABASE failed because a lock could not be placed on database '" + db + "'. Try again later.");
                    }
                    server.SetOption(db, "user_access_desc", opt); return;
                case "READ_COMMITTED_SNAPSHOT": server.SetOption(db, "is_read_committed_snapshot_on", on ? 1 : 0); return;
                case "AUTO_CLOSE": server.SetOption(db, "is_auto_close_on", on ? 1 : 0); return;
            }
            // the other SET options tune a real server's storage and behaviour, which SQLite does not have;
            // the database must exist all the same
            server.SetOption(db, "name", db);
        }

        /// <summary>Reads a type after a column name: word(s) and an optional (n[,m]).</summary>
        static string ReadType(List<Token> p, ref int i)
        {
            var parts = new List<string>();
            if (i < p.Count && p[i].IsName) { parts.Add(p[i].Name); i++; }
            if (i + 1 < p.Count && p[i].Kind == Tk.Dot && p[i + 1].IsName) { parts.Clear(); parts.Add(p[i + 1].Name); i += 2; }
            while (i < p.Count && (p[i].Is("PRECISION") || p[i].Is("VARYING"))) { parts.Add(p[i].Text); i++; }
            string type = string.Join(" ", parts);
            if (i < p.Count && p[i].Kind == Tk.LParen)
            {
                int close = p.FindIndex(i, x => x.Kind == Tk.RParen);
                type += "(" + string.Join("", p.Skip(i + 1).Take(close - i - 1).Select(x => x.Text ?? x.Value)) + ")";
                i = close + 1;
            }
            return type;
        }

        /// <summary>A parenthesised group or one default value (literal, -n, function call).</summary>
        static List<Token> ReadExprUnit(List<Token> p, ref int i)
        {
            int st = i;
            if (p[i].Kind == Tk.Op && (p[i].Text == "-" || p[i].Text == "+")) i++;
            if (p[i].Kind == Tk.LParen || (p[i].Kind == Tk.Word && i + 1 < p.Count && p[i + 1].Kind == Tk.LParen))
            {
                int open = p[i].Kind == Tk.LParen ? i : i + 1, d = 0;
                for (i = open; i < p.Count; i++)
                {
                    if (p[i].Kind == Tk.LParen) d++;
                    if (p[i].Kind == Tk.RParen && --d == 0) break;
                }
            }
            i++;
            return p.GetRange(st, i - st);
        }

        string Tr(List<Token> toks) => new Translator(this).Translate(toks);

        ColDef ParseColumn(List<Token> p)
        {
            var c = new ColDef { Name = p[0].Name };
            int i = 1;
            if (W(p, i, "AS"))
            {
                c.Def = Q(c.Name) + " AS (" + Tr(p.GetRange(i + 1, p.Count - i - 1)) + ")";
                return c;
            }
            c.Type = ReadType(p, ref i);
            var st = SqlType.Parse(c.Type);
            // SQL Server numbers the column in this message; here it always says #1.
            if (st == null) throw new SqlError(2715, "Column, parameter, or variable #1: Cannot find data type " + c.Type + ".");
            c.Type = st.ToString();
            string pendingName = null;
            while (i < p.Count)
            {
                var x = p[i];
                if (x.Is("IDENTITY"))
                {
                    c.Identity = true; i++;
                    if (i < p.Count && p[i].Kind == Tk.LParen)
                    {
                        int close = p.FindIndex(i, y => y.Kind == Tk.RParen);
                        var nums = p.Skip(i + 1).Take(close - i - 1).Where(y => y.Kind == Tk.Num).ToList();
                        // Only the seed is read: with IDENTITY(100, 5) the increment is ignored
                        // and values go 100, 101, 102, where SQL Server would give 100, 105, 110.
                        if (nums.Count > 0) c.Seed = long.Parse(nums[0].Text);
                        i = close + 1;
                    }
                }
                else if (x.Is("NOT") && W(p, i + 1, "NULL")) { c.NotNull = true; i += 2; }
                else if (x.Is("NOT") && W(p, i + 1, "FOR")) i += 3;
                else if (x.Is("NULL")) i++;
                else if (x.Is("PRIMARY")) { c.Pk = true; i += 2; while (W(p, i, "CLUSTERED") || W(p, i, "NONCLUSTERED") || W(p, i, "ASC") || W(p, i, "DESC")) i++; }
                else if (x.Is("UNIQUE")) { c.Unique = true; i++; while (W(p, i, "CLUSTERED") || W(p, i, "NONCLUSTERED")) i++; }
                else if (x.Is("CONSTRAINT")) { pendingName = p[i + 1].Name; i += 2; }
                else if (x.Is("DEFAULT"))
                {
                    i++;
                    var e = ReadExprUnit(p, ref i);
                    c.DefaultDef = "(" + string.Join(" ", e.Select(y => y.Render())) + ")";
                    // An unnamed default gets DF_ plus the column name, so a default on a column
                    // Price is DF_Price; SQL Server generates a name from DF__, the table, the
                    // column and a generated suffix.
                    c.DefaultName = pendingName ?? ("DF_" + c.Name);
                    c.Extra.Add("DEFAULT (" + Tr(e) + ")");
                }
                else if (x.Is("COLLATE")) i += 2;
                else if (x.Is("ROWGUIDCOL") || x.Is("SPARSE") || x.Is("FILESTREAM") || x.Is("CLUSTERED") || x.Is("NONCLUSTERED")) i++;
                else if (x.Is("CHECK"))
                {
                    i++;
                    var e = ReadExprUnit(p, ref i);
                    c.Extra.Add("CHECK " + Tr(e));
                }
                else if (x.Is("FOREIGN") && W(p, i + 1, "KEY")) i += 2;
                else if (x.Is("REFERENCES"))
                {
                    string rt = NameAfter(p, i + 1, out i);
                    string rc = "";
                    if (i < p.Count && p[i].Kind == Tk.LParen) { int close = p.FindIndex(i, y => y.Kind == Tk.RParen); rc = Tr(p.GetRange(i, close - i + 1)); i = close + 1; }
                    string fk = "REFERENCES " + Q(rt) + rc;
                    while (W(p, i, "ON")) { fk += " ON " + p[i + 1].Text + " " + p[i + 2].Text + (W(p, i + 3, "NULL") || W(p, i + 3, "DEFAULT") || W(p, i + 3, "ACTION") ? " " + p[i + 3].Text : ""); i += W(p, i + 3, "NULL") || W(p, i + 3, "DEFAULT") || W(p, i + 3, "ACTION") ? 4 : 3; }
                    c.Extra.Add(fk);
                }
                else throw new SqlError(102, "Incorrect syntax near '" + x + "' (SQL Server stand-in, column " + c.Name + ").");
            }
            return c;
        }

        string RenderColumn(ColDef c)
        {
            if (c.Type == null) return c.Def;
            var st = SqlType.Parse(c.Type);
            var parts = new List<string> { Q(c.Name) };
            // An IDENTITY column always becomes the table's primary key here, whereas in SQL
            // Server it need not be a key at all.
            if (c.Identity) parts.Add("INTEGER PRIMARY KEY AUTOINCREMENT");
            else parts.Add(st.SqliteDecl());
            if (c.NotNull) parts.Add("NOT NULL");
            if (c.Pk && !c.Identity) parts.Add("PRIMARY KEY");
            if (c.Unique) parts.Add("UNIQUE");
            parts.AddRange(c.Extra);
            // Every string column gets the TSQL collation; a column's own COLLATE clause is
            // skipped in ParseColumn, where SQL Server uses the named collation.
            if (st.IsString) parts.Add("COLLATE TSQL");
            return string.Join(" ", parts);
        }

        /// <summary>A table constraint: kind (PK, UQ, F, C), name, SQLite text, referenced table, columns.</summary>
        (string kind, string name, string def, string refTbl, List<string> cols) ParseTableConstraint(List<Token> p, string tbl)
        {
            int i = 0;
            string name = null;
            if (W(p, 0, "CONSTRAINT")) { name = p[1].Name; i = 2; }
            List<string> ColList(ref int k)
            {
                var cols = new List<string>();
                int close = p.FindIndex(k, y => y.Kind == Tk.RParen);
                for (int m = k + 1; m < close; m++) if (p[m].IsName && !p[m].Is("ASC") && !p[m].Is("DESC")) cols.Add(p[m].Name);
                k = close + 1;
                return cols;
            }
            if (W(p, i, "PRIMARY") || W(p, i, "UNIQUE"))
            {
                string kind = W(p, i, "PRIMARY") ? "PK" : "UQ";
                i += kind == "PK" ? 2 : 1;
                while (W(p, i, "CLUSTERED") || W(p, i, "NONCLUSTERED")) i++;
                var cols = ColList(ref i);
                // Unnamed constraints get PK_, UQ_ or CK_ plus the table, and FK_ plus the table
                // and the referenced table; SQL Server generates such names with a double
                // underscore and a generated suffix.
                name ??= (kind == "PK" ? "PK_" : "UQ_") + tbl;
                return (kind, name, "CONSTRAINT " + Q(name) + (kind == "PK" ? " PRIMARY KEY (" : " UNIQUE (") + string.Join(", ", cols.Select(Q)) + ")", null, cols);
            }
            if (W(p, i, "FOREIGN"))
            {
                i += 2;
                var cols = ColList(ref i);
                if (!W(p, i, "REFERENCES")) throw new SqlError(102, "Incorrect syntax near FOREIGN KEY.");
                string rt = NameAfter(p, i + 1, out i);
                var rcols = i < p.Count && p[i].Kind == Tk.LParen ? ColList(ref i) : new List<string>();
                string def = "FOREIGN KEY (" + string.Join(", ", cols.Select(Q)) + ") REFERENCES " + Q(rt) + (rcols.Count > 0 ? " (" + string.Join(", ", rcols.Select(Q)) + ")" : "");
                while (W(p, i, "ON"))
                {
                    bool three = W(p, i + 3, "NULL") || W(p, i + 3, "DEFAULT") || W(p, i + 3, "ACTION");
                    def += " ON " + p[i + 1].Text + " " + p[i + 2].Text + (three ? " " + p[i + 3].Text : "");
                    i += three ? 4 : 3;
                }
                name ??= "FK_" + tbl + "_" + rt;
                return ("F", name, "CONSTRAINT " + Q(name) + " " + def, rt, cols);
            }
            if (W(p, i, "CHECK"))
            {
                i++;
                if (W(p, i, "NOT") && W(p, i + 1, "FOR")) i += 3;
                var e = ReadExprUnit(p, ref i);
                name ??= "CK_" + tbl;
                return ("C", name, "CONSTRAINT " + Q(name) + " CHECK " + Tr(e), null, null);
            }
            if (W(p, i, "DEFAULT"))
            {
                i++;
                var e = ReadExprUnit(p, ref i);
                if (!W(p, i, "FOR")) throw new SqlError(102, "Incorrect syntax near DEFAULT.");
                return ("D", name, "(" + string.Join(" ", e.Select(y => y.Render())) + ")", Tr(e), new List<string> { p[i + 1].Name });
            }
            return (null, name, null, null, null);
        }

        void CreateTable(List<Token> t, int i)
        {
            string tbl = NameAfter(t, i, out i);
            bool temp = tbl.StartsWith("#");
            if (i >= t.Count || t[i].Kind != Tk.LParen) throw new SqlError(102, "Incorrect syntax near '" + tbl + "'.");
            int close = i, d = 0;
            for (; close < t.Count; close++) { if (t[close].Kind == Tk.LParen) d++; if (t[close].Kind == Tk.RParen && --d == 0) break; }
            if (!temp && TableExists(tbl)) throw new SqlError(2714, "There is already an object named '" + tbl + "' in the database.");
            var cols = new List<ColDef>();
            var cons = new List<(string kind, string name, string def, string refTbl, List<string> cols)>();
            var indexes = new List<string>();
            foreach (var part in SplitTop(t, i + 1, close))
            {
                if (part.Count == 0) continue;
                if (part[0].Kind == Tk.Word && TableConstraintWords.Contains(part[0].Text))
                {
                    // An inline INDEX clause is set aside and never created here, where SQL Server
                    // creates the index with the table.
                    if (part[0].Is("INDEX")) { indexes.Add(Lexer.Render(part)); continue; }
                    cons.Add(ParseTableConstraint(part, tbl));
                }
                else cols.Add(ParseColumn(part));
            }
            var ident = cols.FirstOrDefault(c => c.Identity);
            // Because the identity column holds the primary key, a PRIMARY KEY on other columns,
            // as a table constraint or on a column, becomes a UNIQUE constraint; SQL Server would
            // keep it as the primary key.
            foreach (var c in cons.Where(c => c.kind == "PK").ToList())
            {
                if (ident != null && c.cols.Count == 1 && c.cols[0].Equals(ident.Name, StringComparison.OrdinalIgnoreCase)) { cons.Remove(c); ident.Pk = true; }
                else if (ident != null) { cons.Remove(c); cons.Add(("UQ", c.name, c.def.Replace(" PRIMARY KEY (", " UNIQUE ("), null, c.cols)); }
            }
            foreach (var c in cols.Where(c => c.Pk && !c.Identity && ident != null)) { c.Pk = false; c.Unique = true; }
            if (temp)
            {
                Run("CREATE TEMP TABLE " + Q(tbl) + " (" + string.Join(", ", cols.Select(RenderColumn).Concat(cons.Where(c => c.def != null).Select(c => c.def))) + ")");
                StmtDone(0, 0, false);
                return;
            }
            Run("SAVEPOINT __standin_ddl");
            try
            {
                CreateTableRows(tbl, cols, cons, ident);
                Run("RELEASE __standin_ddl");
            }
            catch
            {
                Run("ROLLBACK TO __standin_ddl");
                Run("RELEASE __standin_ddl");
                throw;
            }
            StmtDone(0, 0, false);
        }

        void CreateTableRows(string tbl, List<ColDef> cols, List<(string kind, string name, string def, string refTbl, List<string> cols)> cons, ColDef ident)
        {
            int ord = 1;
            foreach (var c in cols)
                Run("INSERT INTO main.__standin_columns VALUES(@t, @o, @c, @ty, @n, @id, @def, @dn, @dd)",
                    ("@t", tbl), ("@o", ord++), ("@c", c.Name), ("@ty", c.Type), ("@n", c.NotNull || c.Identity || c.Pk ? 0 : 1), ("@id", c.Identity ? 1 : 0),
                    ("@def", RenderColumn(c)), ("@dn", c.DefaultDef == null ? null : c.DefaultName), ("@dd", c.DefaultDef));
            foreach (var c in cons.Where(c => c.kind != null))
                Run("INSERT INTO main.__standin_constraints VALUES(@t, @n, @k, @d, @r)", ("@t", tbl), ("@n", c.name), ("@k", c.kind), ("@d", c.def), ("@r", c.refTbl));
            Run("CREATE TABLE " + Q(tbl) + " (" + TableBody(tbl) + ")");
            CheckForeignKeys(tbl);
            DateTriggers(tbl);
            if (ident != null && ident.Seed != 1)
                Run("INSERT INTO main.sqlite_sequence(name, seq) VALUES(@n, @s)", ("@n", tbl), ("@s", ident.Seed - 1));
        }

        /// <summary>A foreign key must name an existing table and its primary or unique key (1767, 1776).</summary>
        void CheckForeignKeys(string tbl)
        {
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT DISTINCT \"table\" FROM pragma_foreign_key_list(@t)";
                cmd.Parameters.AddWithValue("@t", tbl);
                using var r = cmd.ExecuteReader();
                while (r.Read())
                    if (!r.GetString(0).Equals(tbl, StringComparison.OrdinalIgnoreCase) && !TableExists(r.GetString(0)))
                        throw new SqlError(1767, "Foreign key references invalid table '" + r.GetString(0) + "'.");
            }
            try { RunScalar("SELECT COUNT(*) FROM pragma_foreign_key_check(@t)", ("@t", tbl)); }
            catch (SqliteException e) when (e.Message.Contains("mismatch"))
            {
                throw new SqlError(1776, "There are no primary or candidate keys in the referenced table that match the referencing column list in the foreign key of table '" + tbl + "'.");
            }
        }

        /// <summary>A date column keeps no time of day: triggers cut it off on INSERT and UPDATE.</summary>
        void DateTriggers(string tbl)
        {
            var cols = new List<string>();
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT col FROM main.__standin_columns WHERE tbl = @t AND type = 'date'";
                cmd.Parameters.AddWithValue("@t", tbl);
                using var r = cmd.ExecuteReader();
                while (r.Read()) cols.Add(r.GetString(0));
            }
            foreach (var c in cols)
            {
                string cut = "UPDATE " + Q(tbl) + " SET " + Q(c) + " = substr(NEW." + Q(c) + ", 1, 10) || ' 00:00:00.000' WHERE rowid = NEW.rowid; END";
                string when = " WHEN typeof(NEW." + Q(c) + ") = 'text' AND length(NEW." + Q(c) + ") > 10 AND substr(NEW." + Q(c) + ", 11) <> ' 00:00:00.000' BEGIN ";
                Run("CREATE TRIGGER IF NOT EXISTS " + Q("__standin_date_" + tbl + "_" + c + "_i") + " AFTER INSERT ON " + Q(tbl) + when + cut);
                Run("CREATE TRIGGER IF NOT EXISTS " + Q("__standin_date_" + tbl + "_" + c + "_u") + " AFTER UPDATE OF " + Q(c) + " ON " + Q(tbl) + when + cut);
            }
        }

        /// <summary>Column and constraint list of a table, from the kept definitions.</summary>
        string TableBody(string tbl)
        {
            var parts = new List<string>();
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT def FROM main.__standin_columns WHERE tbl = @t ORDER BY ord";
                cmd.Parameters.AddWithValue("@t", tbl);
                using var r = cmd.ExecuteReader();
                while (r.Read()) parts.Add(r.GetString(0));
            }
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT def FROM main.__standin_constraints WHERE tbl = @t AND kind IN ('PK','UQ','F','C') ORDER BY rowid";
                cmd.Parameters.AddWithValue("@t", tbl);
                using var r = cmd.ExecuteReader();
                while (r.Read()) parts.Add(r.GetString(0));
            }
            return string.Join(", ", parts);
        }

        /// <summary>Re-creates a table from its kept definitions, keeping rows and indexes.</summary>
        void Rebuild(string tbl, IEnumerable<string> keptColumns)
        {
            var indexes = new List<string>();
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT sql FROM main.sqlite_master WHERE type = 'index' AND tbl_name = @t AND sql IS NOT NULL";
                cmd.Parameters.AddWithValue("@t", tbl);
                using var r = cmd.ExecuteReader();
                while (r.Read()) indexes.Add(r.GetString(0));
            }
            string cols = string.Join(", ", keptColumns.Select(Q));
            Run("SAVEPOINT __standin_rebuild");
            try
            {
                Run("CREATE TABLE \"__standin_new\" (" + TableBody(tbl) + ")");
                Run("INSERT INTO \"__standin_new\" (" + cols + ") SELECT " + cols + " FROM " + Q(tbl));
                Run("DROP TABLE " + Q(tbl));
                Run("ALTER TABLE \"__standin_new\" RENAME TO " + Q(tbl));
                foreach (var ix in indexes) Run(ix);
                DateTriggers(tbl);
                foreach (var sql in TriggerSql(tbl)) Run(sql);
                CheckForeignKeys(tbl);
                Run("RELEASE __standin_rebuild");
            }
            catch
            {
                Run("ROLLBACK TO __standin_rebuild");
                Run("RELEASE __standin_rebuild");
                throw;
            }
        }

        List<string> ColumnNames(string tbl)
        {
            var list = new List<string>();
            using var cmd = conn.CreateCommand();
            cmd.CommandText = "SELECT col FROM main.__standin_columns WHERE tbl = @t ORDER BY ord";
            cmd.Parameters.AddWithValue("@t", tbl);
            using var r = cmd.ExecuteReader();
            while (r.Read()) list.Add(r.GetString(0));
            return list;
        }

        /// <summary>ALTER TABLE in one savepoint; foreign keys are off meanwhile (possible only outside a transaction) so the copy keeps every row.</summary>
        void AlterTable(SqlStmt s, List<Token> t)
        {
            bool fkOff = tranCount == 0;
            if (fkOff) Run("PRAGMA foreign_keys=OFF");
            Run("SAVEPOINT __standin_alter");
            try
            {
                AlterTableBody(s, t);
                Run("RELEASE __standin_alter");
            }
            catch
            {
                Run("ROLLBACK TO __standin_alter");
                Run("RELEASE __standin_alter");
                throw;
            }
            finally { if (fkOff) Run("PRAGMA foreign_keys=ON"); }
        }

        void AlterTableBody(SqlStmt s, List<Token> t)
        {
            string tbl = NameAfter(t, 2, out int i), schema = SchemaOf(t, 2);
            if (!TableExists(tbl, schema: schema)) throw new SqlError(4902, "Cannot find the object \"" + tbl + "\" because it does not exist or you do not have permissions.");
            // WITH NOCHECK is skipped, yet the rebuild copies every row into a table that enforces
            // the new CHECK, so existing rows are checked, which SQL Server skips under NOCHECK.
            if (W(t, i, "WITH") && (W(t, i + 1, "CHECK") || W(t, i + 1, "NOCHECK"))) i += 2;
            if (W(t, i, "CHECK") || W(t, i, "NOCHECK")) { StmtDone(0, 0, false); return; } // CHECK CONSTRAINT x: constraints stay enforced
            if (W(t, i, "ENABLE") && W(t, i + 1, "TRIGGER")) { StmtDone(0, 0, false); return; } // kept triggers are always enabled
            if (schema != "main") throw CannotTranslate(s);
            var before = ColumnNames(tbl);
            if (W(t, i, "ADD"))
            {
                var parts = SplitTop(t, i + 1, t.Count);
                foreach (var part in parts)
                {
                    if (part.Count == 0) continue;
                    if (part[0].Kind == Tk.Word && TableConstraintWords.Contains(part[0].Text) || (part[0].Is("DEFAULT")))
                    {
                        var c = ParseTableConstraint(part, tbl);
                        if (c.kind == "D")
                        {
                            if (Run("UPDATE main.__standin_columns SET default_name = @n, default_def = @d, def = def || ' DEFAULT (' || @e || ')' WHERE tbl = @t AND col = @c",
                                ("@n", c.name ?? "DF_" + tbl + "_" + c.cols[0]), ("@d", c.def), ("@e", c.refTbl), ("@t", tbl), ("@c", c.cols[0])) == 0)
                                throw new SqlError(1752, "Column '" + c.cols[0] + "' in table '" + tbl + "' is invalid for creating a default constraint.");
                        }
                        else
                        {
                            if (c.kind == null) throw CannotTranslate(s);
                            if (RunScalar("SELECT 1 FROM sys_objects WHERE name = @n", ("@n", c.name)) != null)
                                throw new SqlError(2714, "There is already an object named '" + c.name + "' in the database.");
                            if (c.kind == "PK" && IdentityColumn(tbl) is string idc && c.cols.Count == 1 && c.cols[0].Equals(idc, StringComparison.OrdinalIgnoreCase))
                                c.def = null;
                            Run("INSERT INTO main.__standin_constraints VALUES(@t, @n, @k, @d, @r)", ("@t", tbl), ("@n", c.name), ("@k", c.kind), ("@d", c.def ?? "CHECK (1)"), ("@r", c.refTbl));
                        }
                    }
                    else
                    {
                        var c = ParseColumn(part);
                        // Adding an IDENTITY column is not translated; SQL Server allows it and
                        // numbers the existing rows.
                        if (c.Identity) throw CannotTranslate(s);
                        int ord = Convert.ToInt32(RunScalar("SELECT IFNULL(MAX(ord), 0) + 1 FROM main.__standin_columns WHERE tbl = @t", ("@t", tbl)));
                        Run("INSERT INTO main.__standin_columns VALUES(@t, @o, @c, @ty, @n, 0, @def, @dn, @dd)",
                            ("@t", tbl), ("@o", ord), ("@c", c.Name), ("@ty", c.Type), ("@n", c.NotNull ? 0 : 1), ("@def", RenderColumn(c)),
                            ("@dn", c.DefaultDef == null ? null : c.DefaultName), ("@dd", c.DefaultDef));
                    }
                }
                Rebuild(tbl, before);
            }
            else if (W(t, i, "ALTER") && W(t, i + 1, "COLUMN"))
            {
                var part = t.GetRange(i + 2, t.Count - i - 2);
                var c = ParseColumn(part);
                var old = RunScalar("SELECT def FROM main.__standin_columns WHERE tbl = @t AND col = @c", ("@t", tbl), ("@c", c.Name)) as string;
                if (old == null) throw new SqlError(4924, "ALTER TABLE ALTER COLUMN failed because column '" + c.Name + "' does not exist in table '" + tbl + "'.");
                int? dflt = old.IndexOf(" DEFAULT (", StringComparison.Ordinal) is int di && di >= 0 ? di : null;
                string def = RenderColumn(c);
                if (dflt != null) { string keep = old.Substring(dflt.Value).Replace(" COLLATE TSQL", ""); def = def.Replace(" COLLATE TSQL", "") + keep + (SqlType.Parse(c.Type).IsString ? " COLLATE TSQL" : ""); }
                if ((long)RunScalar("SELECT is_identity FROM main.__standin_columns WHERE tbl = @t AND col = @c", ("@t", tbl), ("@c", c.Name)) == 1) throw CannotTranslate(s);
                Run("UPDATE main.__standin_columns SET type = @ty, nullable = @n, def = @d WHERE tbl = @t AND col = @c",
                    ("@ty", c.Type), ("@n", c.NotNull ? 0 : 1), ("@d", def), ("@t", tbl), ("@c", c.Name));
                Rebuild(tbl, before);
            }
            else if (W(t, i, "DROP"))
            {
                i++;
                if (W(t, i, "COLUMN"))
                {
                    foreach (var part in SplitTop(t, i + 1, t.Count))
                    {
                        string col = part[part.Count - 1].Name;
                        if (Run("DELETE FROM main.__standin_columns WHERE tbl = @t AND col = @c", ("@t", tbl), ("@c", col)) == 0)
                            throw new SqlError(4924, "ALTER TABLE DROP COLUMN failed because column '" + col + "' does not exist in table '" + tbl + "'.");
                        before.RemoveAll(x => x.Equals(col, StringComparison.OrdinalIgnoreCase));
                    }
                }
                else
                {
                    if (W(t, i, "CONSTRAINT")) i++;
                    foreach (var part in SplitTop(t, i, t.Count))
                    {
                        string name = part[part.Count - 1].Name;
                        long n = Run("DELETE FROM main.__standin_constraints WHERE tbl = @t AND name = @n", ("@t", tbl), ("@n", name));
                        var dcol = RunScalar("SELECT col FROM main.__standin_columns WHERE tbl = @t AND default_name = @n", ("@t", tbl), ("@n", name)) as string;
                        if (dcol != null)
                        {
                            var def = (string)RunScalar("SELECT def FROM main.__standin_columns WHERE tbl = @t AND col = @c", ("@t", tbl), ("@c", dcol));
                            int at = def.IndexOf(" DEFAULT (", StringComparison.Ordinal);
                            if (at >= 0)
                            {
                                int d = 0, e = at + 9;
                                for (; e < def.Length; e++) { if (def[e] == '(') d++; if (def[e] == ')' && --d == 0) break; }
                                def = def.Remove(at, e - at + 1);
                            }
                            Run("UPDATE main.__standin_columns SET def = @d, default_name = NULL, default_def = NULL WHERE tbl = @t AND col = @c", ("@d", def), ("@t", tbl), ("@c", dcol));
                            n++;
                        }
                        if (n == 0) throw new SqlError(3728, "'" + name + "' is not a constraint.");
                    }
                }
                Rebuild(tbl, before);
            }
            else throw CannotTranslate(s);
            StmtDone(0, 0, false);
        }

        void CreateIndex(List<Token> t, int i, bool unique)
        {
            string name = t[i].Name;
            if (!W(t, i + 1, "ON")) throw new SqlError(102, "Incorrect syntax near '" + name + "'.");
            string tbl = NameAfter(t, i + 2, out int j);
            int close = t.FindIndex(j, x => x.Kind == Tk.RParen);
            // Only the key list up to the first closing parenthesis is used: an INCLUDE list and
            // WITH options are not applied as SQL Server would apply them.
            var cols = t.GetRange(j + 1, close - j - 1).Where(x => x.IsName && !x.Is("ASC") && !x.Is("DESC")).Select(x => Q(x.Name));
            string where = "";
            int w0 = t.FindIndex(close, x => x.Is("WHERE"));
            if (w0 >= 0)
            {
                int e = t.FindIndex(w0, x => x.Is("WITH") || x.Is("ON"));
                where = " WHERE " + Tr(t.GetRange(w0 + 1, (e < 0 ? t.Count : e) - w0 - 1));
            }
            // Index names are checked across the whole database, as SQLite requires; SQL Server
            // only needs them unique within one table, so the same name on two tables fails here
            // with 1913.
            if (RunScalar("SELECT 1 FROM main.sqlite_master WHERE type = 'index' AND name = @n", ("@n", name)) != null)
                throw new SqlError(1913, "The operation failed because an index or statistics with name '" + name + "' already exists on table '" + tbl + "'.");
            Run("CREATE " + (unique ? "UNIQUE " : "") + "INDEX " + Q(name) + " ON " + Q(tbl) + " (" + string.Join(", ", cols) + ")" + where);
            StmtDone(0, 0, false);
        }

        void CreateView(List<Token> t, int i, bool replace)
        {
            string name = NameAfter(t, i, out int j);
            string cols = "";
            if (j < t.Count && t[j].Kind == Tk.LParen) { int close = t.FindIndex(j, x => x.Kind == Tk.RParen); cols = " " + Tr(t.GetRange(j, close - j + 1)); j = close + 1; }
            while (j < t.Count && !t[j].Is("AS")) j++;
            var body = t.GetRange(j + 1, t.Count - j - 1);
            while (body.Count > 0 && body[body.Count - 1].Kind == Tk.Semi) body.RemoveAt(body.Count - 1);
            if (replace) Run("DROP VIEW IF EXISTS " + Q(name));
            else if (TableExists(name, "view") || TableExists(name)) throw new SqlError(2714, "There is already an object named '" + name + "' in the database.");
            Run("CREATE VIEW " + Q(name) + cols + " AS " + Tr(body));
            StmtDone(0, 0, false);
        }

        List<string> TriggerSql(string tbl)
        {
            var list = new List<string>();
            using var cmd = conn.CreateCommand();
            cmd.CommandText = "SELECT sql FROM main.__standin_triggers WHERE tbl = @t";
            cmd.Parameters.AddWithValue("@t", tbl);
            using var r = cmd.ExecuteReader();
            while (r.Read()) list.AddRange(r.GetString(0).Split('\u0001'));
            return list;
        }

        /// <summary>
        /// CREATE TRIGGER t ON tbl AFTER INSERT, UPDATE, DELETE AS BEGIN [SET NOCOUNT ON] IF cond BEGIN
        /// [ROLLBACK] RAISERROR(N'msg', 16, 1) [ROLLBACK] [RETURN] END END: the guard shape, kept as SQLite
        /// triggers that stop the statement with the message when cond holds. A body with no IF goes to RowTrigger.
        /// </summary>
        void CreateTrigger(SqlStmt s, List<Token> t, int i, bool replace)
        {
            string name = NameAfter(t, i, out int j);
            if (!W(t, j, "ON")) throw CannotTranslate(s);
            string tbl = NameAfter(t, j + 1, out j);
            if (!TableExists(tbl)) throw new SqlError(8197, "The object '" + tbl + "' does not exist or is invalid for this operation.");
            while (j < t.Count && !t[j].Is("AFTER") && !t[j].Is("FOR") && !t[j].Is("INSTEAD")) j++;
            // INSTEAD OF triggers are not translated; SQL Server supports them.
            if (j >= t.Count || t[j].Is("INSTEAD")) throw CannotTranslate(s);
            var events = new List<string>();
            for (j++; j < t.Count && !t[j].Is("AS"); j++)
                if (t[j].Is("INSERT") || t[j].Is("UPDATE") || t[j].Is("DELETE")) events.Add(t[j].Text.ToUpperInvariant());
            if (j >= t.Count || events.Count == 0) throw CannotTranslate(s);
            var body = Parser.Parse(s.Source.Substring(t[j].End - t[0].Start));
            if (body.Count == 1 && body[0] is BlockStmt b) body = b.Body;
            if (!body.Any(st => st is IfStmt)) { RowTrigger(s, name, tbl, events, body, replace); return; }
            IfStmt guard = null;
            foreach (var st in body)
            {
                if (st is SqlStmt q && q.Toks[0].Is("SET")) continue;
                if (st is IfStmt f && guard == null && f.Else == null) { guard = f; continue; }
                throw CannotTranslate(s);
            }
            if (guard == null) throw CannotTranslate(s);
            var then = guard.Then is BlockStmt tb ? tb.Body : new List<Stmt> { guard.Then };
            string message = null;
            foreach (var st in then)
            {
                if (!(st is SqlStmt q)) throw CannotTranslate(s);
                if (q.Toks[0].Is("ROLLBACK") || q.Toks[0].Is("RETURN") || q.Toks[0].Is("SET")) continue;
                if (q.Toks[0].Is("RAISERROR") && q.Toks.Count > 2 && q.Toks[2].Kind == Tk.Str) { message = q.Toks[2].Value; continue; }
                throw CannotTranslate(s);
            }
            if (message == null) throw CannotTranslate(s);
            bool exists = RunScalar("SELECT 1 FROM main.__standin_triggers WHERE name = @n", ("@n", name)) != null;
            if (exists && !replace) throw new SqlError(2714, "There is already an object named '" + name + "' in the database.");
            DropTrigger(name);
            string cond = Tr(guard.Cond);
            var sqls = events.Select(ev => "CREATE TRIGGER " + Q("__standin_trg_" + name + "_" + ev) + " BEFORE " + ev + " ON " + Q(tbl)
                + " WHEN " + cond + " BEGIN SELECT RAISE(ABORT, " + Lit(message) + "); END").ToList();
            foreach (var sql in sqls) Run(sql);
            Run("INSERT INTO main.__standin_triggers VALUES(@n, @t, @s, @q)", ("@n", name), ("@t", tbl), ("@s", s.Source), ("@q", string.Join("\u0001", sqls)));
            StmtDone(0, 0, false);
        }

        /// <summary>
        /// A trigger body of DECLARE @v = expr and INSERT/UPDATE/DELETE statements over inserted and deleted: kept
        /// as SQLite row triggers, one an event, where inserted and deleted are the row's NEW and OLD (or no row)
        /// and each variable stands as its expression. A statement that touches several rows runs the body once a row.
        /// </summary>
        void RowTrigger(SqlStmt s, string name, string tbl, List<string> events, List<Stmt> body, bool replace)
        {
            var vars = new Dictionary<string, List<Token>>(StringComparer.OrdinalIgnoreCase);
            var stmts = new List<List<Token>>();
            foreach (var st in body)
            {
                if (!(st is SqlStmt q)) throw CannotTranslate(s);
                var x = q.Toks;
                if (x[0].Is("SET")) continue;
                if (x[0].Is("DECLARE") && x.Count > 3 && x[1].Kind == Tk.Var && x.FindIndex(y => y.IsOp("=")) is int eq && eq > 0)
                { vars[x[1].Text] = x.GetRange(eq + 1, x.Count - eq - 1); continue; }
                if (!(x[0].Is("INSERT") || x[0].Is("UPDATE") || x[0].Is("DELETE"))) throw CannotTranslate(s);
                if (x[0].Is("INSERT") && !W(x, 1, "INTO")) { x = new List<Token>(x); x.Insert(1, Token.W("INTO")); }
                stmts.Add(x);
            }
            bool exists = RunScalar("SELECT 1 FROM main.__standin_triggers WHERE name = @n", ("@n", name)) != null;
            if (exists && !replace) throw new SqlError(2714, "There is already an object named '" + name + "' in the database.");
            DropTrigger(name);
            var cols = TableColumns(tbl).Keys.ToList();
            var sqls = new List<string>();
            foreach (var ev in events)
            {
                List<Token> Rows(string set)
                {
                    string row = set == "inserted" ? (ev == "DELETE" ? null : "NEW") : (ev == "INSERT" ? null : "OLD");
                    return Lexer.Lex("(SELECT " + string.Join(", ", cols.Select(c => (row == null ? "NULL" : row + "." + Q(c)) + " AS " + Q(c))) + (row == null ? " WHERE 0" : "") + ")");
                }
                List<Token> Sub(List<Token> x)
                {
                    var n = new List<Token>();
                    for (int k = 0; k < x.Count; k++)
                    {
                        bool set = (x[k].Is("inserted") || x[k].Is("deleted")) && !(k > 0 && x[k - 1].Kind == Tk.Dot) && !(k + 1 < x.Count && x[k + 1].Kind == Tk.Dot);
                        if (set)
                        {
                            n.AddRange(Rows(x[k].Text.ToLowerInvariant()));
                            bool aliased = k + 1 < x.Count && x[k + 1].IsName && !(x[k + 1].Kind == Tk.Word && (JoinWords.Contains(x[k + 1].Text) || x[k + 1].Is("UNION")));
                            if (!aliased) { n.Add(Token.W("AS")); n.Add(Token.Id(x[k].Text)); }
                        }
                        else if (x[k].Kind == Tk.Var && vars.TryGetValue(x[k].Text, out var e)) { n.Add(Token.O("(", Tk.LParen)); n.AddRange(Sub(e)); n.Add(Token.O(")", Tk.RParen)); }
                        else n.Add(x[k]);
                    }
                    return n;
                }
                sqls.Add("CREATE TRIGGER " + Q("__standin_trg_" + name + "_" + ev) + " AFTER " + ev + " ON " + Q(tbl) + " FOR EACH ROW BEGIN "
                    + string.Join(" ", stmts.Select(x => Tr(Sub(x)) + ";")) + " END");
            }
            foreach (var sql in sqls) Run(sql);
            Run("INSERT INTO main.__standin_triggers VALUES(@n, @t, @s, @q)", ("@n", name), ("@t", tbl), ("@s", s.Source), ("@q", string.Join("\u0001", sqls)));
            StmtDone(0, 0, false);
        }

        bool DropTrigger(string name)
        {
            foreach (var ev in new[] { "INSERT", "UPDATE", "DELETE" }) Run("DROP TRIGGER IF EXISTS " + Q("__standin_trg_" + name + "_" + ev));
            return Run("DELETE FROM main.__standin_triggers WHERE name = @n", ("@n", name)) > 0;
        }

        /// <summary>mode 0 = CREATE, 1 = ALTER, 2 = CREATE OR ALTER.</summary>
        void SaveProc(SqlStmt s, List<Token> t, int i, int mode)
        {
            string name = NameAfter(t, i, out _);
            bool exists = RunScalar("SELECT 1 FROM main.__standin_procs WHERE name = @n", ("@n", name)) != null;
            if (mode == 0 && exists) throw new SqlError(2714, "There is already an object named '" + name + "' in the database.");
            if (mode == 1 && !exists) throw new SqlError(208, "Invalid object name '" + name + "'.");
            // SQL Server keeps an altered procedure's text as CREATE ..., and CREATE OR ALTER's without OR ALTER
            string source = mode == 1 ? "CREATE" + s.Source.Substring(t[0].End - t[0].Start) : mode == 2 ? s.Source.Substring(0, t[0].End - t[0].Start) + s.Source.Substring(t[2].End - t[0].Start) : s.Source;
            // The text is stored unparsed; SQL Server rejects a syntax error in the body at CREATE
            // or ALTER time.
            Run("INSERT OR REPLACE INTO main.__standin_procs VALUES(@n, @s, " + Translator.Now(false) + ")", ("@n", name), ("@s", source));
            StmtDone(0, 0, false);
        }

        void Drop(SqlStmt s)
        {
            var t = s.Toks;
            string kind = t.Count > 1 ? t[1].Text?.ToUpperInvariant() : "";
            int i = 2;
            bool ifExists = W(t, 2, "IF") && W(t, 3, "EXISTS");
            if (ifExists) i = 4;
            foreach (var part in SplitTop(t, i, t.Count))
            {
                if (part.Count == 0) continue;
                string name = NameAfter(part, 0, out int end);
                switch (kind)
                {
                    case "DATABASE": server.DropDatabase(name, this); break;
                    case "TABLE":
                        if (name.StartsWith("#")) { Run("DROP TABLE " + (ifExists ? "IF EXISTS " : "") + "temp." + Q(name)); Invalidate(); break; }
                        if (!TableExists(name)) { if (ifExists) break; throw new SqlError(3701, "Cannot drop the table '" + name + "', because it does not exist or you do not have permission."); }
                        if (RunScalar("SELECT name FROM main.__standin_constraints WHERE kind = 'F' AND ref_tbl = @n AND tbl <> @n", ("@n", name)) is string fk)
                            throw new SqlError(3726, "Could not drop object '" + name + "' because it is referenced by a FOREIGN KEY constraint '" + fk + "'.");
                        Run("DROP TABLE " + Q(name));
                        Run("DELETE FROM main.__standin_columns WHERE tbl = @n", ("@n", name));
                        Run("DELETE FROM main.__standin_constraints WHERE tbl = @n", ("@n", name));
                        Run("DELETE FROM main.__standin_triggers WHERE tbl = @n", ("@n", name));
                        Invalidate();
                        break;
                    case "VIEW":
                        if (!TableExists(name, "view")) { if (ifExists) break; throw new SqlError(3701, "Cannot drop the view '" + name + "', because it does not exist or you do not have permission."); }
                        Run("DROP VIEW " + Q(name));
                        break;
                    case "TRIGGER":
                        if (!DropTrigger(name) && !ifExists) throw new SqlError(3701, "Cannot drop the trigger '" + name + "', because it does not exist or you do not have permission.");
                        break;
                    case "PROC": case "PROCEDURE":
                        if (Run("DELETE FROM main.__standin_procs WHERE name = @n", ("@n", name)) == 0 && !ifExists)
                            throw new SqlError(3701, "Cannot drop the procedure '" + name + "', because it does not exist or you do not have permission.");
                        break;
                    case "INDEX":
                        {
                            // DROP INDEX ix ON t  |  DROP INDEX t.ix
                            string ix = W(part, end, "ON") ? name : part[end - 1].Name;
                            if (RunScalar("SELECT 1 FROM main.sqlite_master WHERE type = 'index' AND name = @n", ("@n", ix)) == null)
                            { if (ifExists) break; throw new SqlError(3701, "Cannot drop the index '" + ix + "', because it does not exist or you do not have permission."); }
                            Run("DROP INDEX " + Q(ix));
                            break;
                        }
                    // Other kinds, such as FUNCTION, SCHEMA or TYPE, are not translated here,
                    // though SQL Server drops them.
                    default: throw CannotTranslate(s);
                }
            }
            StmtDone(0, 0, false);
        }
    }
}
