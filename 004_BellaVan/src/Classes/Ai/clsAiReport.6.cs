/*
 * Answers two kinds of CRM sales questions: a list of today's sales opportunities, and sales
 * suggestions for one customer. IsOpportunityQuestion and IsSuggestQuestion sort the said text,
 * and opportunity questions take precedence. Opportunities and Suggestions both require two
 * permissions plus per-account access before they read CRM data. Each builds its reply with a Say
 * object and limits how many items are shown and spoken. When the query has no party, Suggestions
 * falls back on SuggestParty to pull the customer name out of the raw text.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BellaVan.Crm;

namespace BellaVan.Classes.Ai
{
    /// <summary>
    /// Voice/text questions that need database reading (reports).
    /// </summary>
    internal static partial class clsAiReport
    {
        #region Sales suggestions (CRM)

        /// <summary>
        /// Null becomes an empty string, and each zero-width non-joiner (U+200C) is turned into a
        /// space before the regex runs.
        /// </summary>
        public static bool IsOpportunityQuestion(string said) { return OpportunityWords.IsMatch((said ?? "").Replace("\u200C", " ")); }

        public static bool IsSuggestQuestion(string said)
        {
            // Opportunities are checked first; these catch one customer.
            return !IsOpportunityQuestion(said)
                && SuggestWords.IsMatch((said ?? "").Replace("\u200C", " "));
        }

        /// <summary>Today's list of who to contact and what to suggest.</summary>
        static AiReportAnswer Opportunities(AccessCheck access, DateTime today)
        {
            // Both the CRM tool permission and the customer report permission are required; if
            // either is missing, the Denied answer returns before any computation.
            if (!access.Can("tools.crm.open") || !access.Can("rep.customer.open")) { return Denied(SalesOpportunities); }

            // Result blocks until the computation finishes. Only contactable customers the user
            // may access are kept, so every count below covers just those.
            var hits = CrmOpportunities.Compute(today, false, null).Result
                .Where(c => c.Contactable && access.CanUseAccount(c.CustomerId))
                .ToList();

            var s = new Say();
            if (hits.Count == 0) { s.T("امروز مشتری‌ای برای پیشنهاد فروش پیدا نشد."); }
            else
            {
                s.T("فرصت‌های فروش امروز: ", "فرصت‌های فروش امروز ").Count(hits.Count, "مشتری");
                int n = 0;
                foreach (var h in hits.Take(7))
                {
                    SalesSuggestion first = h.Items[0];
                    n++;
                    s.Shown("\n• " + h.Name + (h.Mobile.Length > 0 ? " (" + h.Mobile + ")" : "") + " — " + first.KindTitle + ": " + first.ProductName + "\n   " + first.Reason + "\n   چطور: " + first.Approach);
                    if (n <= 3) s.Spoken("؛ " + h.Name + "، " + first.KindTitle + " " + first.ProductName);
                }
                if (hits.Count > 7)
                    s.Shown("\nو " + (hits.Count - 7).ToString("#,0", CultureInfo.InvariantCulture) + " مشتری دیگر در «فرصت‌های فروش» (تب ارتباط با مشتری).");
            }
            var a = s.Answer();
            a.OpenTitle = "فرصت‌های فروش";
            // The caller can use this callback to open the full opportunities view over an owner
            // window.
            a.Open = owner => CrmOpportunities.Show(owner);
            return a;
        }

        /// <summary>
        /// The customer name from a suggest question, or "" (which means ask / this customer).
        /// "X خرید امروز بده" → X : "چی بخرم برای X" → X.
        /// </summary>
        public static string SuggestParty(string said)
        {
            // Trailing Persian and Latin question marks, periods, exclamation marks and Persian
            // commas are trimmed so the name is captured without punctuation.
            string s = (said ?? "").Replace("\u200C", " ").Trim().TrimEnd(new[] { '؟', '?', '.', '!', '،' });
            var m = SuggestPartyBefore.Match(s);
            // The pattern with the name before the verb is tried first; the other pattern is tried
            // only if it fails.
            if (!m.Success) m = SuggestPartyAfter.Match(s);
            if (!m.Success) return "";

            string p = m.Groups["p"].Value.Trim();
            // Each suffix is checked once, in list order, to strip trailing verb or question words
            // from the captured name.
            foreach (string t in new[] { " بدم", " بدیم", " بده", " چی", " چه" }) if (p.EndsWith(t)) p = p.Substring(0, p.Length - t.Length).Trim();
            // A generic "who/customers" word is treated the same as no name.
            return new[] { "کی", "کیا", "کیها", "چه کسی", "مشتری", "مشتریا", "مشتریان" }.Contains(p) ? "" : p;
        }

        static AiReportAnswer Suggestions(AiReportQuery q, AccessCheck access, clsAiMatch match, DateTime today)
        {
            if (!access.Can("tools.crm.open") || !access.Can("rep.customer.open")) return Denied(SalesSuggest);

            string who = q.Party.Trim();
            // When the parsed query has no party, the name is parsed again from lastSaid.
            if (who.Length == 0) who = SuggestParty(lastSaid);   // "بازاریاب معتمد من!" → that customer
            if (who.Length == 0) return Ask("پیشنهاد فروش برای کدام مشتری؟");

            AiMatch picked;
            // A non-null result from Pick is returned as the answer. When Pick returns null,
            // picked holds the chosen person. The lambda repeats the eight-result people search
            // for new text.
            AiReportAnswer ambiguous = Pick(match.People(who, 8), who, "شخصی", out picked,
                text => match.People(text, 8));
            if (ambiguous != null) return ambiguous;
            if (!access.CanUseAccount(picked.ID)) return Denied(SalesSuggest);

            CustomerSuggestions c = CrmSuggest.For(picked.ID, today);
            string name = (picked.Title).Trim();

            var s = new Say();
            s.T(name + " — مشتری " + c.Segment + (c.PriceSensitive ? "، حساس به قیمت" : ""));
            s.Line().T(c.Strategy.TrimEnd('.'));
            if (c.NoOffers) s.Spoken(". این مشتری خواسته پیشنهاد فروش نگیرد");
            foreach (string w in c.Warnings.Take(3)) s.Shown("\n• " + w);
            if (c.CashOnly) s.Spoken(". فقط فروش نقدی");

            // With no items, the wording depends on whether the segment is the no-purchase one.
            if (c.Items.Count == 0)
                s.Line().T((c.Segment == "بدون خرید" ? "هنوز فروشی ثبت نشده که بشود از روی آن پیشنهاد داد" : "فعلاً پیشنهاد فروشی برای او پیدا نشد") + ".");
            else
            {
                s.Line().T("پیشنهادها:", "پیشنهادها: ");
                int n = 0;
                // Up to five suggestions are shown and the first three are spoken; every spoken
                // item after the first is preceded by a separator. A discount is spoken, in words,
                // only when MaxDiscount is above zero.
                foreach (SalesSuggestion it in c.Items.Take(5))
                {
                    n++;
                    s.Shown("\n• " + it.ProductName + " (" + it.KindTitle + "): " + it.Reason + "\n   چطور: " + it.Approach);
                    if (n <= 3) s.Spoken((n > 1 ? "؛ " : "") + it.ProductName + "، " + it.KindTitle + (it.MaxDiscount > 0 ? "، تا " + clsSayadPrint.NumberWords(it.MaxDiscount) + " درصد تخفیف" : ""));
                }
                // The first suggestion's message is appended as a ready-to-send first message.
                s.Shown("\nمتن پیام اول:\n" + c.Items[0].Message);
            }

            return s.Answer();
        }
        #endregion
    }
}
