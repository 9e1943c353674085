/*
 * Turns a PDF file into an invoice draft for display without writing anything to the database.
 * Read extracts words through clsPdfText and stops with a Problem message if the file can't be
 * read or has no text. Otherwise it parses the words with clsPdfInvoiceParser, resolves the
 * counterparty and matches each row to a product through clsPdfInvoiceMatch. ToDraft and Summary
 * then read the filled result; both dereference Data, so they need a result without a Problem.
 * FindParty is public and resets every party field on each call, so it can redo the party, for
 * example with a forced ID.
 */
using System.Collections.Generic;
using System.Linq;
using BellaVan.Classes.Ai;

namespace BellaVan.Classes.PdfInvoice
{
    /// <summary>
    /// یک نتیجه‌ی خواندن PDF فاکتور. در صورت خطای خواندن Problem پر می‌شود و Data خالی می‌ماند.
    /// </summary>
    internal sealed class PdfImportResult
    {
        /// <summary>
        /// Stays null when Problem is set.
        /// </summary>
        public PdfInvoiceData Data;
        public List<PdfMatchedRow> Rows = new List<PdfMatchedRow>();
        /// <summary>
        /// 0 means no party, and row matching then uses only memory learned for other parties.
        /// </summary>
        public long PartyId;
        public string PartyName = "";
        public string PartySpoken = "";
        /// <summary>
        /// Up to five people candidates from match.People.
        /// </summary>
        public List<AiMatch> PartyChoices = new List<AiMatch>();
        public string Problem;
    }

    /// <summary>
    /// تبدیل یک فایل PDF به پیش‌نویس فاکتور قابل نمایش. این پرونده هیچ رکوردی در دیتابیس ذخیره نمی‌کند.
    /// </summary>
    internal static class clsPdfInvoiceImport
    {
        public static PdfImportResult Read(string path, bool purchase, clsAiMatch match, long partyId = 0)
        {
            PdfImportResult result = new PdfImportResult();
            int pages;
            List<PdfWord> words;
            // pages is passed on to the parser.
            try { words = clsPdfText.ReadWords(path, out pages); }
            catch (System.Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن PDF فاکتور");
                result.Problem = "فایل PDF خوانده نشد: " + ex.Message;
                return result;
            }
            // A PDF without extractable text (a scan or an image) is reported rather than parsed.
            if (!clsPdfText.HasText(words))
            {
                result.Problem = "این PDF متن قابل‌خواندن ندارد (اسکن یا عکس است). فعلا فقط PDF متنی خوانده می‌شود.";
                return result;
            }
            result.Data = clsPdfInvoiceParser.Parse(words, pages);
            // FindParty must run before Match, because Match loads the learned memory for
            // result.PartyId.
            FindParty(result, purchase, match, partyId);
            result.Rows = clsPdfInvoiceMatch.Match(result.Data, result.PartyId, match);
            return result;
        }

        /// <summary>
        /// پیدا کردن طرف حساب از نام فروشنده (در خرید) یا خریدار (در فروش) روی فاکتور.
        /// </summary>
        public static void FindParty(PdfImportResult r, bool purchase, clsAiMatch match, long forcedPartyId = 0)
        {
            // In a purchase the seller is the counterparty, in a sale the buyer. Every party field
            // is reset first so a repeated call leaves no stale choices.
            r.PartySpoken = purchase ? r.Data.Seller : r.Data.Buyer;
            r.PartyId = 0;
            r.PartyName = "";
            r.PartyChoices = new List<AiMatch>();
            // A forced party skips the lookup and leaves PartyName and PartyChoices empty.
            if (forcedPartyId > 0)
            {
                r.PartyId = forcedPartyId;
                return;
            }
            if (r.PartySpoken.Length == 0 || match == null) return;
            List<AiMatch> hits = match.People(r.PartySpoken, 5);
            r.PartyChoices = hits;
            // The top hit is accepted only when clsAiMatch.IsSure agrees; otherwise it stays 0 and
            // the choices are offered to the user.
            if (clsAiMatch.IsSure(hits)) { r.PartyId = hits[0].ID; r.PartyName = hits[0].Title; }
        }

        /// <summary>
        /// تبدیل نتیجه به پیش‌نویس فاکتور قابل نمایش. مبالغ بر divisor تقسیم می‌شوند.
        /// </summary>
        public static AiDraft ToDraft(PdfImportResult r, bool purchase, string fileName, decimal divisor)
        {
            // A non-positive divisor is treated as 1. Example with divisor 10: a unit price of
            // 125000 becomes 12500, and a discount of 123.45 becomes 12.345, which rounds away
            // from zero to 12.35.
            if (divisor <= 0) divisor = 1;
            PdfInvoiceData d = r.Data;
            // With no parsed date the draft uses today.
            AiDraft draft = new AiDraft
            {
                Action = purchase ? "purchase_invoice" : "sale_invoice", Heard = "PDF: " + fileName, PartySpoken = r.PartySpoken,
                PartyId = r.PartyId, PartyName = r.PartyName, Date = d.Date.HasValue ? d.Date.Value : System.DateTime.Today,
                Description = "ورود از PDF" + (fileName.Length > 0 ? " «" + fileName + "»" : "") + (d.Number.Length > 0 ? " — شماره فاکتور " + d.Number : ""),
                DiscountAmountInput = System.Math.Round(d.InvoiceDiscount / divisor, 2, System.MidpointRounding.AwayFromZero)
            };
            // Party candidates are always copied, even when the party is already resolved.
            foreach (AiMatch c in r.PartyChoices) draft.PartyChoices.Add(new AiChoice { Id = c.ID, Title = c.Title, Detail = c.Detail });
            foreach (PdfMatchedRow m in r.Rows)
            {
                // UnitPrice is divided and kept to 4 decimals, while SaidPrice keeps the raw PDF
                // amount.
                AiDraftRow row = new AiDraftRow
                {
                    Spoken = m.Row.Name, ProductId = m.ProductId, ProductName = m.ProductName, Quantity = m.Row.Qty,
                    UnitPrice = System.Math.Round(m.Row.UnitPrice / divisor, 4, System.MidpointRounding.AwayFromZero),
                    SaidPrice = m.Row.UnitPrice, PriceKind = "unit",
                    DiscountAmount = System.Math.Round(m.Row.DiscountAmount / divisor, 2, System.MidpointRounding.AwayFromZero),
                    TaxPercent = m.Row.TaxPercent,
                    RowDescription = m.Resolved && clsPdfText.Key(m.Row.Name) == clsPdfText.Key(m.ProductName) ? "" : m.Row.Name
                };
                // Choices are copied only for unresolved rows.
                if (!m.Resolved)
                    foreach (AiMatch c in m.Choices) row.Choices.Add(new AiChoice { Id = c.ID, Title = c.Title, Detail = c.Detail });
                draft.Rows.Add(row);
            }
            return draft;
        }

        /// <summary>
        /// خلاصه‌ی خواندن برای نمایش بالای پیش‌نمایش (متن ساده، بدون تغییر در داده‌ی خام).
        /// </summary>
        public static string Summary(PdfImportResult r)
        {
            // Data must be non-null here, which holds only when Read set no Problem.
            PdfInvoiceData d = r.Data;
            List<string> lines = new List<string>();
            lines.Add("شماره " + (d.Number.Length > 0 ? d.Number : "—") + " — تاریخ " + (d.DateText.Length > 0 ? d.DateText : "—") + " — " + d.Rows.Count + " ردیف");
            // Counts rows still without a product ID.
            int unresolved = r.Rows.Count(m => !m.Resolved);
            if (unresolved > 0) lines.Add(unresolved + " ردیف کالای مطمئن ندارد.");
            foreach (string warning in d.Warnings) lines.Add("⚠ " + warning);
            return string.Join("\n", lines);
        }
    }
}
