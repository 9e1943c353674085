// Stand-in for SQL Server: splits T-SQL text into tokens (comments dropped).
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServerStandIn
{
    enum Tk { Word, Ident, Str, Num, Var, Op, LParen, RParen, Comma, Dot, Semi, Bin }

    sealed class Token
    {
        public Tk Kind;
        public string Text;     // words, numbers, operators, variables: as written
        public string Value;    // identifiers: the name; strings: the content
        public bool Space;      // whitespace or a comment stood before it
        public int Start, End;  // offsets in the source

        public bool Is(string word) => Kind == Tk.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
        public bool IsOp(string op) => Kind == Tk.Op && Text == op;
        /// <summary>Identifier name for Word or Ident tokens.</summary>
        public string Name => Kind == Tk.Ident ? Value : Text;
        public bool IsName => Kind == Tk.Word || Kind == Tk.Ident;
        public Token Clone() => (Token)MemberwiseClone();
        public override string ToString() => Render();

        public string Render()
        {
            switch (Kind)
            {
                case Tk.Ident: return "\"" + Value.Replace("\"", "\"\"") + "\"";
                case Tk.Str: return "'" + Value.Replace("'", "''") + "'";
                default: return Text;
            }
        }

        public static Token W(string text) => new Token { Kind = Tk.Word, Text = text, Space = true };
        public static Token Id(string name) => new Token { Kind = Tk.Ident, Value = name, Space = true };
        public static Token S(string value) => new Token { Kind = Tk.Str, Value = value, Space = true };
        public static Token O(string op, Tk kind = Tk.Op) => new Token { Kind = kind, Text = op, Space = false };
    }

    static class Lexer
    {
        public static List<Token> Lex(string s)
        {
            var list = new List<Token>();
            int i = 0, n = s.Length;
            bool space = false;
            while (i < n)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; space = true; continue; }
                if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; space = true; continue; }
                if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int depth = 0;
                    // An unclosed block comment runs to the end of the text here, while SQL Server
                    // rejects it with a missing end comment mark error.
                    while (i < n)
                    {
                        if (s[i] == '/' && i + 1 < n && s[i + 1] == '*') { depth++; i += 2; }
                        else if (s[i] == '*' && i + 1 < n && s[i + 1] == '/') { depth--; i += 2; if (depth == 0) break; }
                        else i++;
                    }
                    space = true; continue;
                }
                var t = new Token { Start = i, Space = space };
                space = false;
                if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; c = '\''; }
                if (c == '\'')
                {
                    var sb = new StringBuilder();
                    i++;
                    // An unclosed string runs to the end of the text here, while SQL Server
                    // rejects it with an unclosed quotation mark error.
                    while (i < n)
                    {
                        if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                        sb.Append(s[i++]);
                    }
                    t.Kind = Tk.Str; t.Value = sb.ToString();
                }
                else if (c == '[')
                {
                    var sb = new StringBuilder();
                    i++;
                    while (i < n)
                    {
                        if (s[i] == ']') { if (i + 1 < n && s[i + 1] == ']') { sb.Append(']'); i += 2; continue; } i++; break; }
                        sb.Append(s[i++]);
                    }
                    t.Kind = Tk.Ident; t.Value = sb.ToString();
                }
                else if (c == '"')
                {
                    // Double quotes always give an identifier here, as in SQL Server with
                    // QUOTED_IDENTIFIER ON; with it OFF, SQL Server reads them as a string.
                    var sb = new StringBuilder();
                    i++;
                    while (i < n)
                    {
                        if (s[i] == '"') { if (i + 1 < n && s[i + 1] == '"') { sb.Append('"'); i += 2; continue; } i++; break; }
                        sb.Append(s[i++]);
                    }
                    t.Kind = Tk.Ident; t.Value = sb.ToString();
                }
                else if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
                {
                    int st = i; i += 2;
                    while (i < n && Uri.IsHexDigit(s[i])) i++;
                    t.Kind = Tk.Bin; t.Text = s.Substring(st, i - st);
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    int st = i;
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || s[i + 1] == '-' || s[i + 1] == '+'))
                    {
                        i += 2;
                        while (i < n && char.IsDigit(s[i])) i++;
                    }
                    t.Kind = Tk.Num; t.Text = s.Substring(st, i - st);
                }
                else if (c == '@')
                {
                    int st = i; i++;
                    if (i < n && s[i] == '@') i++;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$' || s[i] == '@')) i++;
                    t.Kind = Tk.Var; t.Text = s.Substring(st, i - st);
                }
                else if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    int st = i;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$' || s[i] == '@')) i++;
                    t.Kind = Tk.Word; t.Text = s.Substring(st, i - st);
                }
                else
                {
                    i++;
                    switch (c)
                    {
                        case '(': t.Kind = Tk.LParen; t.Text = "("; break;
                        case ')': t.Kind = Tk.RParen; t.Text = ")"; break;
                        case ',': t.Kind = Tk.Comma; t.Text = ","; break;
                        case '.': t.Kind = Tk.Dot; t.Text = "."; break;
                        case ';': t.Kind = Tk.Semi; t.Text = ";"; break;
                        default:
                            t.Kind = Tk.Op;
                            string two = i < n ? "" + c + s[i] : null;
                            if (two is "<=" or ">=" or "<>" or "!=" or "!<" or "!>" or "+=" or "-=" or "*=" or "/=" or "||" or "::") { t.Text = two; i++; }
                            else t.Text = c.ToString();
                            break;
                    }
                }
                t.End = i;
                list.Add(t);
            }
            return list;
        }

        public static string Render(IEnumerable<Token> toks)
        {
            var sb = new StringBuilder();
            foreach (var t in toks)
            {
                if (sb.Length > 0 && (t.Space || NeedsSpace(sb[sb.Length - 1], t))) sb.Append(' ');
                sb.Append(t.Render());
            }
            return sb.ToString();
        }

        static bool NeedsSpace(char prev, Token t)
        {
            if (t.Kind == Tk.Dot || prev == '.') return false;
            if (t.Kind == Tk.Comma || t.Kind == Tk.RParen || t.Kind == Tk.LParen || prev == '(') return false;
            return char.IsLetterOrDigit(prev) || prev == '_' || prev == '"' || prev == '\'' || prev == ')';
        }
    }
}
