/*
 * Builds messenger-ready documents for an invoice or a pay/receipt voucher and hands them to a
 * chat app. Invoice and PayReceipt each read a header row, resolve a customer name, collect phone
 * numbers through AddPhone, and fill a placeholder dictionary seeded by clsMessenger.CommonValues.
 * Each also stores a Render delegate that later builds the report and passes it to Export. Export
 * turns a rendered report into one PDF or up to ten PNG files, after rewriting the digits in its
 * rendered text. Handoff writes those files to a timestamped temp folder, puts them (or the text)
 * on the clipboard, and opens the chat through the first URL that launches.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>
    /// سازندهٔ مدارک (فاکتور و سند دریافت/پرداخت) برای ارسال در پیام‌رسان.
    /// </summary>
    internal static class clsMessengerDocuments
    {
        /// <summary>
        /// فاکتور؛ عنوان از نوع فاکتور، شماره و نام مشتری ساخته می‌شود و فایل‌ها
        /// با چیدمان انتخاب‌شده ساخته می‌شوند.
        /// </summary>
        public static MessengerDocument Invoice(long invoiceId)
        {
            // Only the header fields needed here are read; FirstOrDefault yields null when the id
            // no longer exists, and that case becomes the exception below.
            var h = Db.Read(db => (
                from i in db.TblInvoices
                where i.InvoiceID == invoiceId
                select new { i.InvoiceType, i.DocumentNumber, i.InvoiceDate, i.TotalAmount, i.CustomerID,
                    InvoiceName = i.CustomerName, InvoiceMob = i.Mob }).FirstOrDefault());
            if (h == null)
                throw new InvalidOperationException("فاکتور پیدا نشد؛ شاید حذف شده باشد.");

            // The name stored on the invoice wins unless it is blank or the literal "0"; for
            // example " 0 " trims to "0" and falls back to the customer record.
            string name = !string.IsNullOrWhiteSpace(h.InvoiceName) && h.InvoiceName.Trim() != "0"
                ? h.InvoiceName.Trim() : CustomerName(h.CustomerID);
            string typeTitle = clsInvoicePrint.InvoiceTypeTitle(h.InvoiceType);
            if (string.IsNullOrWhiteSpace(typeTitle)) typeTitle = "فاکتور";
            // The converted number goes into Title and Values, while FileName below uses the raw
            // DocumentNumber.
            string number = clsDigits.Convert(h.DocumentNumber.ToString());

            var doc = new MessengerDocument
            {
                Kind = "invoice",
                Title = typeTitle + " شماره " + number + (name.Length > 0 ? "  —  " + name : ""),
                FileName = typeTitle + " " + h.DocumentNumber,
                CustomerId = h.CustomerID,
                CustomerName = name,
            };
            // The invoice's own mobile is added before the customer's stored numbers, so it comes
            // first in Phones; AddPhone skips repeats.
            AddPhone(doc, h.InvoiceMob);
            AddCustomerPhones(doc, h.CustomerID);
            // Values must be assigned before the keys below are written; those keys overwrite any
            // same-named entries from the common set.
            doc.Values = clsMessenger.CommonValues();
            doc.Values["نام"] = name;
            doc.Values["نوع"] = typeTitle;
            doc.Values["شماره"] = number;
            doc.Values["تاریخ"] = clsDigits.Convert(clsDateInput.ToText(h.InvoiceDate));
            doc.Values["مبلغ"] = clsDigits.Convert(h.TotalAmount.ToString("#,0.##", clsPublic.farsi_Languege_Culture));
            // Rendering is deferred until the caller picks a layout and a PDF or image format;
            // doc.FileName is read when the delegate runs, not when it is created.
            doc.Render = (layout, asImage) => Export(
                clsInvoicePrint.RenderInvoice(invoiceId, layout), doc.FileName, asImage);
            return doc;
        }

        /// <summary>سند دریافت/پرداخت؛ مانده واقعی مشتری هم در متن پیام می‌آید.</summary>
        public static MessengerDocument PayReceipt(long accountId)
        {
            var a = Db.Read(db => (
                from x in db.TblAccounts
                where x.AccountID == accountId
                select new { x.AccountType, x.DocumentNumber, x.AccountDate, x.CustomerID }).FirstOrDefault());
            if (a == null)
                throw new InvalidOperationException("سند دریافت / پرداخت پیدا نشد؛ شاید حذف شده باشد.");

            // The sums are cast to decimal? so an account with no detail rows gives null, which
            // becomes 0 instead of failing.
            var amount = Db.Read(db => new
            {
                Debit = (from d in db.TblAccountDetails where d.AccountID == accountId select (decimal?)d.Debit).Sum() ?? 0m,
                Creditor = (from d in db.TblAccountDetails where d.AccountID == accountId select (decimal?)d.Creditor).Sum() ?? 0m,
                Balance = db.CustomerTotalAmountOf(a.CustomerID),
            });

            string name = CustomerName(a.CustomerID);
            string title = clsPayReceiptPrint.Title(a.AccountType);
            string number = clsDigits.Convert(a.DocumentNumber.ToString());
            var doc = new MessengerDocument
            {
                Kind = "receipt",
                Title = title + " شماره " + number + (name.Length > 0 ? "  —  " + name : ""),
                FileName = title + " " + a.DocumentNumber,
                CustomerId = a.CustomerID,
                CustomerName = name,
            };
            AddCustomerPhones(doc, a.CustomerID);
            doc.Values = clsMessenger.CommonValues();
            doc.Values["نام"] = name;
            doc.Values["نوع"] = title;
            doc.Values["شماره"] = number;
            doc.Values["تاریخ"] = clsDigits.Convert(clsDateInput.ToText(a.AccountDate));
            // The amount shown is the larger side; for example debit 0 and creditor 1,500,000
            // gives 1,500,000.
            doc.Values["مبلغ"] = clsDigits.Convert(Math.Max(amount.Debit, amount.Creditor)
                .ToString("#,0.##", clsPublic.farsi_Languege_Culture));
            // A null balance shows the settled word. Otherwise the absolute total is followed by
            // the unit taken from the common values and the balance's AccountType. For example,
            // -250000 shows 250,000 followed by the unit and the type.
            doc.Values["مانده"] = amount.Balance == null ? "تسویه"
                : clsDigits.Convert((Math.Abs(amount.Balance.CustomerTotalAmount ?? 0)
                    .ToString("#,0.##", clsPublic.farsi_Languege_Culture)
                    + " " + doc.Values["واحد"] + " " + amount.Balance.AccountType).Trim());
            // The layout argument is ignored here, because RenderReceipt takes only the account
            // id.
            doc.Render = (layout, asImage) => Export(
                clsPayReceiptPrint.RenderReceipt(accountId), doc.FileName, asImage);
            return doc;
        }

        /// <summary>
        /// Joins IdentityName and CustomerName with a space and trims the result. A missing
        /// customer gives "", and the callers then drop the name suffix from Title.
        /// </summary>
        public static string CustomerName(long customerId)
        {
            var c = Db.Read(db => (
                from x in db.TblCustomers
                where x.CustomerID == customerId
                select new { x.tblIdentity.IdentityName, x.CustomerName }).FirstOrDefault());
            return c == null ? "" : (c.IdentityName + " " + c.CustomerName).Trim();
        }

        public static void AddCustomerPhones(MessengerDocument doc, long customerId)
        {
            var c = Db.Read(db => (
                from x in db.TblCustomers
                where x.CustomerID == customerId
                select new { x.CustomerMob, x.CustomerTel }).FirstOrDefault());
            // An unknown customer adds no phones and raises no error.
            if (c == null) return;
            AddPhone(doc, c.CustomerMob);
            AddPhone(doc, c.CustomerTel);
        }

        private static void AddPhone(MessengerDocument doc, string phone)
        {
            if (string.IsNullOrEmpty(phone)) return;
            // A single field may hold several numbers, separated by commas, Arabic commas,
            // semicolons, hyphens, slashes or spaces; each piece is normalized on its own.
            foreach (string raw in phone.Split(new[] { ',', '،', ';', '-', '/', ' ' },
                StringSplitOptions.RemoveEmptyEntries))
            {
                string intl = clsMessenger.InternationalPhone(raw);
                // Only results of exactly 12 characters starting with 989 are kept. Null results,
                // other lengths and numbers already in Phones are dropped silently.
                if (intl != null && intl.Length == 12 && intl.StartsWith("989") && !doc.Phones.Contains(intl))
                    doc.Phones.Add(intl);
            }
        }

        /// <summary>چیدمان پیش‌فرض فاکتور برای «ارسال سریع»؛ بر اساس تنظیمات.</summary>
        public static string DefaultLayout(MessengerSettings s)
        {
            // Layout indexes are listed in RowIndex order, so index 0 is the first configured
            // layout.
            var layouts = Db.Read(db => db.TblInvoiceForPrints
                .OrderBy(l => l.RowIndex).Select(l => l.FileNameIndex).ToList());
            // The configured layout is used only if it exists in the table; otherwise the first
            // one is used, or 1 if the table is empty. For example, a setting of 5 with rows [2,3]
            // returns "2".
            return layouts.Any(l => l == s.InvoiceLayout)
                ? s.InvoiceLayout.ToString() : (layouts.Count > 0 ? layouts[0] : 1).ToString();
        }

        /// <summary>تبدیل هر گزارش پر شده به فایل‌های ارسالی (PDF، یا PNG تا ۱۰ صفحه).</summary>
        public static System.Collections.Generic.List<MessengerFile> Export(
            Stimulsoft.Report.StiReport report, string fileName, bool asImage)
        {
            // Digits are rewritten in the rendered pages before either export path, so the PDF and
            // the PNGs both carry the converted text.
            ConvertRenderedDigits(report);
            string baseName = SafeName(fileName);
            var files = new System.Collections.Generic.List<MessengerFile>();
            if (!asImage)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    report.ExportDocument(Stimulsoft.Report.StiExportFormat.Pdf, ms);
                    files.Add(new MessengerFile { Name = baseName + ".pdf", Content = ms.ToArray() });
                }
                return files;
            }
            // The page count is clamped to 1..10; for example 14 rendered pages export 10, and 0
            // pages still attempts page 1.
            int pages = Math.Max(1, Math.Min(10, report.RenderedPages.Count));
            for (int p = 1; p <= pages; p++)
            {
                var png = new Stimulsoft.Report.Export.StiPngExportSettings();
                png.ImageResolution = 150;
                // Each page is exported in its own pass at 150 dpi, so every PNG holds exactly one
                // page.
                png.PageRange = new Stimulsoft.Report.StiPagesRange(p.ToString());
                using (MemoryStream ms = new MemoryStream())
                {
                    report.ExportDocument(Stimulsoft.Report.StiExportFormat.ImagePng, ms, png);
                    // The " - p" suffix is added only when there is more than one page, which
                    // keeps the files of a multi-page export from sharing a name.
                    files.Add(new MessengerFile
                    {
                        Name = baseName + (pages > 1 ? " - " + p : "") + ".png",
                        Content = ms.ToArray(), IsImage = true,
                    });
                }
            }
            return files;
        }

        /// <summary>
        /// Walks every component of every rendered page. Text is replaced through SetTextInternal
        /// only when the conversion changes it, and empty or null texts are skipped.
        /// </summary>
        private static void ConvertRenderedDigits(Stimulsoft.Report.StiReport report)
        {
            if (report.RenderedPages == null) return;
            foreach (Stimulsoft.Report.Components.StiPage page in report.RenderedPages)
            foreach (Stimulsoft.Report.Components.StiComponent comp in page.GetComponents())
            {
                Stimulsoft.Report.Components.StiText text
                    = comp as Stimulsoft.Report.Components.StiText;
                if (text == null || text.Text == null || string.IsNullOrEmpty(text.Text.Value)) continue;
                string converted = clsDigits.Convert(text.Text.Value);
                if (converted != text.Text.Value) text.SetTextInternal(converted);
            }
        }

        /// <summary>
        /// Invalid filename characters become spaces, an empty result becomes "iHesab", and the
        /// name is cut to 80 characters before an extension is added.
        /// </summary>
        internal static string SafeName(string s)
        {
            s = s ?? "";
            foreach (char c in Path.GetInvalidFileNameChars()) s = s.Replace(c, ' ');
            s = s.Trim();
            if (s.Length == 0) s = "iHesab";
            return s.Length > 80 ? s.Substring(0, 80) : s;
        }

        /// <summary>
        /// iHesab فایل‌ها را در پوشهٔ موقت می‌نویسد و در کلیپ‌بورد می‌گذارد (یا متن پیام را)،
        /// سپس چت مخاطب را باز می‌کند تا کاربر با یک Ctrl+V ارسال کند.
        /// </summary>
        public static string Handoff(
            MessengerChannel channel, string phone, string text,
            System.Collections.Generic.List<MessengerFile> files)
        {
            // The folder name has one-second resolution, so two handoffs in the same second share
            // a folder and overwrite files with the same name.
            string folder = Path.Combine(Path.GetTempPath(), "IHesab", "Send",
                DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture));
            Directory.CreateDirectory(folder);
            var drop = new StringCollection();
            foreach (MessengerFile f in files)
            {
                string path = Path.Combine(folder, f.Name);
                File.WriteAllBytes(path, f.Content);
                drop.Add(path);
            }
            // The clipboard holds either the files or the text, not both. With files, the message
            // text reaches the chat only through the URL, which carries it only for WhatsApp.
            if (drop.Count > 0) Clipboard.SetFileDropList(drop);
            else if (!string.IsNullOrEmpty(text)) Clipboard.SetText(text);

            // The clipboard is filled before the chat opens, so the user can paste as soon as the
            // window appears.
            Launch(HandoffUrls(channel, phone, text));
            string brand = clsMessenger.Title(channel);
            string attached = drop.Count > 0
                ? "فایل" + (drop.Count > 1 ? "\u200Cها" : "") + " کپی شده است؛ در پنجره گفتگو کلید Ctrl+V را بزنید و ارسال کنید."
                : "متن پیام کپی شده است؛ در پنجره گفتگو Ctrl+V بزنید.";
            // The Bale URL carries no phone number, so the user is told to open the contact's chat
            // by hand.
            if (channel == MessengerChannel.Bale)
                return brand + " باز شد. گفتگوی شماره " + clsMessenger.DisplayPhone(phone) + " را باز کنید؛ " + attached;
            return "گفتگوی شماره " + clsMessenger.DisplayPhone(phone) + " در " + brand + " باز شد. "
                + attached + (channel == MessengerChannel.WhatsApp && drop.Count > 0
                    ? " متن پیام در کادر نوشتن آماده است." : "");
        }

        private static string[] HandoffUrls(MessengerChannel channel, string phone, string text)
        {
            // Only the text is URL-escaped; the phone is inserted as given.
            string encoded = Uri.EscapeDataString(text ?? "");
            switch (channel)
            {
                case MessengerChannel.WhatsApp:
                    return new[] { "whatsapp://send?phone=" + phone + "&text=" + encoded,
                        "https://web.whatsapp.com/send?phone=" + phone + "&text=" + encoded };
                case MessengerChannel.Telegram:
                    // The Telegram links open a contact by phone and carry no message text.
                    return new[] { "tg://resolve?phone=" + phone, "https://t.me/+" + phone };
                default:
                    return new[] { "https://web.bale.ai/" };
            }
        }

        private static void Launch(string[] urls)
        {
            // URLs are tried in order and the first one that opens ends the loop. A Win32Exception
            // moves on to the next URL and is rethrown only for the last one; other exception
            // types propagate at once.
            for (int i = 0; i < urls.Length; i++)
            {
                try
                {
                    clsPublic.OpenUrl(urls[i]);
                    return;
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    if (i == urls.Length - 1) throw;
                }
            }
        }
    }
}
