// Stand-in for SQL Server: splits a T-SQL batch into statements and control flow
// (IF/ELSE, WHILE, BEGIN...END, TRY/CATCH). Statements need no semicolons, as in T-SQL.
using System;
using System.Collections.Generic;

namespace SqlServerStandIn
{
    /// <summary>
    /// Splits a batch by keyword lookahead, not by a full T-SQL grammar: a statement ends at a
    /// top-level semicolon, at END or ELSE outside a CASE, or at the next StartWords word that none
    /// of Scan's exceptions covers. Nothing inside a statement is checked for syntax here, whereas
    /// SQL Server rejects a malformed batch as a whole before running any of it.
    /// </summary>
    abstract class Stmt { }
    sealed class SqlStmt : Stmt { public List<Token> Toks; public string Source; }
    sealed class IfStmt : Stmt { public List<Token> Cond; public Stmt Then, Else; }
    sealed class WhileStmt : Stmt { public List<Token> Cond; public Stmt Body; }
    sealed class BlockStmt : Stmt { public List<Stmt> Body = new List<Stmt>(); }
    sealed class TryStmt : Stmt { public BlockStmt Try, Catch; }

    sealed class Parser
    {
        static readonly HashSet<string> StartWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "SELECT","INSERT","UPDATE","DELETE","MERGE","IF","WHILE","BEGIN","DECLARE","SET","CREATE","ALTER","DROP","EXEC","EXECUTE",
            "PRINT","RETURN","USE","TRUNCATE","COMMIT","ROLLBACK","SAVE","RAISERROR","THROW","BREAK","CONTINUE","GOTO","OPEN","CLOSE",
            "FETCH","DEALLOCATE","GRANT","DENY","REVOKE","DBCC","BACKUP","RESTORE","CHECKPOINT","WAITFOR","KILL","RECONFIGURE" };

        readonly List<Token> t;
        readonly string src;
        int p;

        Parser(string src) { this.src = src; t = Lexer.Lex(src); }

        public static List<Stmt> Parse(string src)
        {
            var ps = new Parser(src);
            var list = new List<Stmt>();
            while (true)
            {
                ps.SkipSemis();
                if (ps.p >= ps.t.Count) break;
                if (ps.At("END") || ps.At("ELSE")) throw new SqlError(156, "Incorrect syntax near the keyword '" + ps.t[ps.p].Text + "'.");
                list.Add(ps.One());
            }
            return list;
        }

        bool At(string w, int off = 0) => p + off < t.Count && t[p + off].Is(w);
        void SkipSemis() { while (p < t.Count && t[p].Kind == Tk.Semi) p++; }

        Stmt One()
        {
            SkipSemis();
            if (p >= t.Count) throw new SqlError(102, "Incorrect syntax near the end of the batch.");
            if (At("IF") || At("WHILE"))
            {
                bool isIf = At("IF");
                p++;
                int end = Scan(p, "IF");
                var cond = t.GetRange(p, end - p);
                p = end;
                var body = One();
                if (!isIf) return new WhileStmt { Cond = cond, Body = body };
                var st = new IfStmt { Cond = cond, Then = body };
                int save = p;
                SkipSemis();
                if (At("ELSE")) { p++; st.Else = One(); } else p = save;
                return st;
            }
            if (At("BEGIN") && !(At("TRAN", 1) || At("TRANSACTION", 1) || At("DISTRIBUTED", 1)))
            {
                if (At("TRY", 1))
                {
                    p += 2;
                    var tr = new TryStmt { Try = Block("TRY") };
                    if (!(At("BEGIN") && At("CATCH", 1))) throw new SqlError(102, "Incorrect syntax: BEGIN CATCH expected after END TRY.");
                    p += 2;
                    tr.Catch = Block("CATCH");
                    return tr;
                }
                p++;
                return Block(null);
            }
            // CREATE or ALTER of a procedure, view, function or trigger takes every token to the
            // end of the batch as its body, and it is accepted after other statements; SQL Server
            // requires such a statement to be the first in its batch and raises error 111
            // otherwise.
            if ((At("CREATE") || At("ALTER")) && (IsModule(1) || (At("OR", 1) && IsModule(3))))
                return Simple(t.Count);
            return Simple(Scan(p, null));
        }

        bool IsModule(int off) => At("PROC", off) || At("PROCEDURE", off) || At("VIEW", off) || At("FUNCTION", off) || At("TRIGGER", off);

        BlockStmt Block(string kind)
        {
            var b = new BlockStmt();
            while (true)
            {
                SkipSemis();
                if (p >= t.Count) throw new SqlError(102, "Incorrect syntax: END expected.");
                if (At("END") && (kind == null || At(kind, 1))) { p += kind == null ? 1 : 2; return b; }
                b.Body.Add(One());
            }
        }

        SqlStmt Simple(int end)
        {
            var toks = t.GetRange(p, end - p);
            var s = new SqlStmt { Toks = toks, Source = src.Substring(toks[0].Start, toks[toks.Count - 1].End - toks[0].Start) };
            p = end;
            return s;
        }

        /// <summary>End (exclusive) of the statement or condition that starts at s.</summary>
        int Scan(int s, string kindOverride)
        {
            string k = kindOverride ?? t[s].Text.ToUpperInvariant();
            int i = kindOverride == null ? s + 1 : s;
            if (k == "BEGIN" || k == "COMMIT" || k == "ROLLBACK" || k == "SAVE")
            {
                if (i < t.Count && (t[i].Is("TRAN") || t[i].Is("TRANSACTION") || t[i].Is("WORK") || t[i].Is("DISTRIBUTED")))
                {
                    if (t[i].Is("DISTRIBUTED")) i++;
                    i++;
                }
                if (i < t.Count && (t[i].Kind == Tk.Var || t[i].Kind == Tk.Ident || (t[i].Kind == Tk.Word && !StartWords.Contains(t[i].Text) && !t[i].Is("END") && !t[i].Is("ELSE"))))
                    i++;
                return i;
            }
            int depth = 0, caseDepth = 0;
            bool seenSet = false, seenMain = false, seenValues = false;
            for (; i < t.Count; i++)
            {
                var tok = t[i];
                if (tok.Kind == Tk.LParen) { depth++; continue; }
                if (tok.Kind == Tk.RParen) { depth--; continue; }
                if (depth > 0) continue;
                if (tok.Kind == Tk.Semi) return i;
                if (tok.Kind != Tk.Word) continue;
                string w = tok.Text.ToUpperInvariant();
                if (w == "CASE") { caseDepth++; continue; }
                if (w == "END") { if (caseDepth > 0) { caseDepth--; continue; } return i; }
                if (w == "ELSE") { if (caseDepth > 0) continue; return i; }
                if (w == "VALUES" && k == "INSERT") { seenValues = true; continue; }
                if (!StartWords.Contains(w)) continue;
                if (i > 0 && t[i - 1].Kind == Tk.Dot) continue;
                string prev = i > s ? t[i - 1].Text?.ToUpperInvariant() : "";
                if (prev == "UNION" || prev == "ALL" || prev == "EXCEPT" || prev == "INTERSECT") continue;
                if (prev == "FOR" && k == "DECLARE") continue;
                if (prev == "ON" && (w == "DELETE" || w == "UPDATE") && (k == "ALTER" || k == "CREATE")) continue;
                if (k == "GRANT" || k == "DENY" || k == "REVOKE" || k == "MERGE") continue;
                switch (w)
                {
                    case "SELECT":
                        if (k == "INSERT" && !seenValues) { seenValues = true; continue; }
                        if (k == "WITH" && !seenMain) { seenMain = true; k = w; continue; }
                        break;
                    case "INSERT": case "UPDATE": case "DELETE":
                        if (k == "WITH" && !seenMain) { seenMain = true; k = w; continue; }
                        break;
                    case "EXEC": case "EXECUTE":
                        if (k == "INSERT" && !seenValues) { seenValues = true; continue; }
                        break;
                    case "SET":
                        if ((k == "UPDATE" || k == "ALTER") && !seenSet) { seenSet = true; continue; }
                        if ((prev == "DELETE" || prev == "UPDATE") && (k == "ALTER" || k == "CREATE")) continue;
                        break;
                    case "DROP": case "ALTER":
                        if (k == "ALTER" && i + 1 < t.Count && (t[i + 1].Is("COLUMN") || t[i + 1].Is("CONSTRAINT") || t[i + 1].Is("INDEX"))) continue;
                        break;
                    case "ROLLBACK":
                        if (prev == "WITH") continue;
                        break;
                    case "IF":
                        if (prev == "TABLE" || prev == "VIEW" || prev == "PROCEDURE" || prev == "PROC" || prev == "INDEX" || prev == "FUNCTION" || prev == "DATABASE" || prev == "TRIGGER") continue;
                        break;
                }
                return i;
            }
            return t.Count;
        }
    }

    /// <summary>A T-SQL error with its number, sent to the client as an ERROR token.</summary>
    sealed class SqlError : Exception
    {
        public readonly int Number;
        public readonly byte Class;
        public readonly bool BatchAbort;
        public SqlError(int number, string message, byte cls = 16, bool batchAbort = true) : base(message)
        {
            Number = number; Class = cls; BatchAbort = batchAbort;
        }
    }
}
