/*
 * Nested helper types for the report class. Say builds two strings at once, a displayed text and a
 * spoken version, so that numbers appear as grouped digits in one and as words in the other.
 * Range, SaidNumber, ListRule, ListSpan, RateItem and RateGroup are plain field holders with no
 * behaviour of their own.
 */
using System;
using System.Data.Linq.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Telerik.WinControls.UI;

namespace BellaVan.Classes.Ai
{
    internal static partial class clsAiReport
    {
        private sealed class Range
        {
            public DateTime From, To;
            public string Text, Spoken;
        }

        /// <summary>
        /// Every append method returns the same instance, so a reply is built as one chain and
        /// finished with Answer.
        /// </summary>
        private sealed class Say
        {
            public Say T(string both)
            {
                return T(both, both);
            }

            public Say T(string shown, string spoken)
            {
                text.Append(shown);
                speech.Append(spoken);
                return this;
            }

            public Say Shown(string shown)
            {
                text.Append(shown);
                return this;
            }

            public Say Spoken(string spoken)
            {
                speech.Append(spoken);
                return this;
            }

            /// <summary>
            /// The spoken side gets a period before the newline, so each line ends as a sentence
            /// when read aloud, while the displayed text gets only the line break.
            /// </summary>
            public Say Line()
            {
                text.Append('\n');
                speech.Append(".\n");
                return this;
            }

            /// <summary>
            /// Both sides end with the unit, which is copied from Unit when the builder is created.
            /// </summary>
            public Say Money(decimal amount)
            {
                ShownMoney(amount);
                speech.Append(Words(amount)).Append(' ').Append(unit);
                return this;
            }

            public Say ShownMoney(decimal amount)
            {
                text.Append(amount.ToString("#,0.##", CultureInfo.InvariantCulture)).Append(' ').Append(unit);
                return this;
            }

            public Say Count(int n, string what)
            {
                text.Append(n.ToString("#,0", CultureInfo.InvariantCulture)).Append(' ').Append(what);
                speech.Append(clsSayadPrint.NumberWords(n)).Append(' ').Append(what);
                return this;
            }

            public Say Quantity(decimal q)
            {
                text.Append(q.ToString("#,0.##", CultureInfo.InvariantCulture)).Append(" عدد");
                speech.Append(Words(q)).Append(" عدد");
                return this;
            }

            /// <summary>
            /// The integer part is converted by NumberWords, and any fraction is appended after a
            /// fixed separator word as its formatted digits with the leading "0." removed. For
            /// 12.5, the fraction 0.5 formats as "0.5", leaving "5". For -2.25, the fraction is
            /// 0.25, leaving "25".
            /// </summary>
            internal static string Words(decimal d)
            {
                string w = clsSayadPrint.NumberWords((long)Math.Truncate(d));
                decimal f = Math.Abs(d - Math.Truncate(d));
                return f == 0
                    ? w
                    : w + " ممیز " + f.ToString("0.##", CultureInfo.InvariantCulture).Substring(2);
            }

            public AiReportAnswer Answer()
            {
                // Only the displayed text passes through clsDigits.Convert; the speech is returned
                // exactly as built.
                return new AiReportAnswer { Text = clsDigits.Convert(text.ToString()), Speech = speech.ToString() };
            }

            private readonly StringBuilder text = new StringBuilder(), speech = new StringBuilder();
            private readonly string unit = Unit;
        }

        private sealed class SaidNumber
        {
            public decimal Value;
            public string Field = "";
            public string Unit = "";
            public int End;
            public decimal Multiplier;
        }


        private sealed class ListRule
        {
            public string Type;
            public Regex Words;
            public string Kind;
            public Regex Pattern;
        }

        private sealed class ListSpan
        {
            public int Index;
            public int Length;
            public string Type;
        }

        private sealed class RateItem
        {
            public string Code, Title, Per = "";
            public bool Usd;
            public string[] Aliases;
        }

        private sealed class RateGroup
        {
            public string[] Codes;
            public string[] Aliases;
        }

    }
}
