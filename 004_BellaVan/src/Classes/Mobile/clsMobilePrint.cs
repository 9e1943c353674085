/*
 * Produces a PDF of an invoice or of a receipt or payment document for a phone, returned as base64
 * inside a JSON object. Pdf checks the user, then loads either the invoice or the account row. It
 * refuses deleted rows, kinds the phone cannot print, a missing view right, or a customer the user
 * may not use. It then renders through clsMessengerDocuments, sends only the first file, and
 * rejects output that is empty or larger than MaxPdfBytes.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using BellaVan.Core;

namespace BellaVan.Classes.Mobile
{
    /// <summary>
    /// چاپِ فاکتور یا رسیدِ دریافت و پرداخت برای گوشی به صورتِ PDF.
    /// پیش از چاپ اجازه‌ی کاربر، نوعِ سند و دامنه‌ی حساب چک می‌شود.
    /// </summary>
    internal static class clsMobilePrint
    {
        /// <summary>
        /// بیشترین اندازهٔ PDF که به گوشی فرستاده می‌شود.
        /// </summary>
        internal const int MaxPdfBytes = 700000;

        /// <summary>
        /// برای گوشی الگویِ پیش‌فرض کافی است.
        /// </summary>
        public static JObject Pdf(long invoiceId, long accountId, short userId)
        {
            // Same user gate as the other mobile calls: a non-null reason becomes the exception
            // message.
            var reason = clsMobileCommands.UserProblem(userId);
            if (reason != null)
                throw new UnauthorizedAccessException(reason);
            var access = clsAccess.For(userId);

            MessengerDocument doc;
            // A positive invoiceId wins even when accountId is also positive; when both are zero
            // or negative the call ends with the "not specified" exception.
            if (invoiceId > 0)
            {
                var r = Db.Read(db => (
                    from i in db.TblInvoices
                    where i.InvoiceID == invoiceId
                    select new { i.InvoiceType, i.CustomerID, i.Recycle }).FirstOrDefault());
                // Only the Delete state counts as missing, so rows in any other recycle state can
                // still be printed.
                if (r == null || r.Recycle == (byte)ObvaVo.Windows.Enumaration.Recycle.Delete)
                    throw new InvalidOperationException(
                        "فاکتور در دسکتاپ پیدا نشد؛ شاید حذف شده باشد.");
                // A null name marks a kind the phone cannot print; a non-null name is passed to
                // InvoiceFeature, and that result plus ".view" is the right checked next.
                string kind = clsMobileCommands.InvoiceTypeName(r.InvoiceType);
                if (kind == null)
                    throw new InvalidOperationException(
                        "چاپ این نوع سند از گوشی پشتیبانی نمی‌شود؛ در دسکتاپ چاپ کنید.");
                if (!access.Can(clsMobileCommands.InvoiceFeature(kind) + ".view"))
                    throw new UnauthorizedAccessException(
                        "اجازه‌ی دیدن این نوع فاکتور را ندارید.");
                // Holding the view right is not enough: the invoice's CustomerID must also pass
                // CanUseAccount.
                if (!access.CanUseAccount(r.CustomerID))
                    throw new UnauthorizedAccessException(
                        "اجازه‌ی دیدن حساب این فاکتور را ندارید.");
                doc = Classes.clsMessengerDocuments.Invoice(invoiceId);
            }
            else if (accountId > 0)
            {
                var a = Db.Read(db => (
                    from x in db.TblAccounts
                    where x.AccountID == accountId
                    select new { x.AccountType, x.CustomerID, x.Recycle,
                                 x.Automatic }).FirstOrDefault());
                if (a == null || a.Recycle == (byte)ObvaVo.Windows.Enumaration.Recycle.Delete)
                    throw new InvalidOperationException(
                        "سند در دسکتاپ پیدا نشد؛ شاید حذف شده باشد.");
                // Only Pardakht and Daryaft pass; isPay picks between "doc.pay.view" and
                // "doc.receipt.view" for the right check.
                bool isPay = a.AccountType == (byte)EnumarationAccount.AccountNoeSanad.Pardakht;
                if (!isPay && a.AccountType != (byte)EnumarationAccount.AccountNoeSanad.Daryaft)
                    throw new InvalidOperationException(
                        "فقط رسید دریافت و پرداخت از گوشی چاپ می‌شود.");
                if (!access.Can((isPay ? "doc.pay" : "doc.receipt") + ".view"))
                    throw new UnauthorizedAccessException(
                        "اجازه‌ی دیدن این سند را ندارید.");
                if (!access.CanUseAccount(a.CustomerID))
                    throw new UnauthorizedAccessException(
                        "اجازه‌ی دیدن حساب این سند را ندارید.");
                doc = Classes.clsMessengerDocuments.PayReceipt(accountId);
            }
            else
            {
                throw new InvalidOperationException("سند مشخص نشده است.");
            }

            // الگوی پیش‌فرض فقط وقتی به کار می‌رود که سند الگوی چاپ دارد.
            string layout = doc.HasLayouts
                ? Classes.clsMessengerDocuments.DefaultLayout(
                    Classes.clsMessenger.Load())
                : null;
            // Render may return several files, but only the first is sent; a missing file, null
            // content or zero bytes all count as an empty print.
            var files = doc.Render(layout, false);
            var f = files.FirstOrDefault();
            if (f == null || f.Content == null || f.Content.Length == 0)
                throw new InvalidOperationException("چاپ سند خالی بود.");
            // The limit applies to raw bytes; for example, 716800 bytes exceeds 700000 and the
            // message shows 700 KB through integer division by 1024. The base64 text sent is about
            // a third larger, 933336 characters at the limit.
            if (f.Content.Length > MaxPdfBytes)
                throw new InvalidOperationException(
                    "فایل چاپ این سند بزرگ‌تر از حد مجاز انتقال به گوشی است ("
                    + (f.Content.Length / 1024) + " کیلوبایت)؛ در دسکتاپ چاپ کنید.");

            // size holds the raw byte count, not the length of the base64 string in data.
            return new JObject
            {
                { "name", f.Name },
                { "title", doc.Title },
                { "mime", "application/pdf" },
                { "size", f.Content.Length },
                { "data", Convert.ToBase64String(f.Content) },
            };
        }
    }
}
