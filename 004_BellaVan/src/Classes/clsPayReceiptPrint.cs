using System;
using System.IO;
using System.Linq;
using System.Transactions;
using System.Windows.Forms;
using Stimulsoft.Report;

namespace BellaVan.Classes
{
    /// <summary>
    /// چاپ سند دریافت / پرداخت: عنوان نوع سند و گزارش ساخته‌شدهٔ آن، با همان ردیف‌های PayReceiptForPrint
    /// که چاپ فاکتور برای پرداخت‌ها می‌خواند.
    /// </summary>
    internal static class clsPayReceiptPrint
    {
        /// <summary>Title of a document kind (TblAccount.AccountType): 8 receipt, 9 payment, others expense.</summary>
        public static string Title(byte accountType)
        {
            switch ((EnumarationAccount.AccountNoeSanad)accountType)
            {
                case EnumarationAccount.AccountNoeSanad.Daryaft: return "سند دریافت";
                case EnumarationAccount.AccountNoeSanad.Pardakht: return "سند پرداخت";
                default: return "سند هزینه";
            }
        }

        /// <summary>
        /// Renders the receipt/payment document with the layout Reports\rpt_PayReceipt.mrt (when it is
        /// there): its rows as "PayReceipt" and its number, party and date as variables.
        /// </summary>
        public static StiReport RenderReceipt(long accountId)
        {
            var report = new StiReport();
            TblAccount account;
            string customerName;
            System.Collections.Generic.List<PayReceiptPropertyForFrint> rows;
            // Read outside any ambient transaction, on a context of its own.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = BellaVan.Core.Db.NewContext())
            {
                account = db.TblAccounts.FirstOrDefault(a => a.AccountID == accountId);
                if (account == null)
                    throw new InvalidOperationException("سند دریافت / پرداخت پیدا نشد؛ شاید حذف شده باشد.");
                customerName = clsMessengerDocuments.CustomerName(account.CustomerID);
                // Receipt type 1 is a payment and 2 a receipt, as PayReceiptForPrint takes them.
                byte receiptType = (byte)(account.AccountType == (byte)EnumarationAccount.AccountNoeSanad.Pardakht ? 1 : 2);
                rows = db.PayReceiptForPrint(accountId, receiptType).ToList()
                    .Select(dr => new PayReceiptPropertyForFrint
                    {
                        Price = (long)dr.Amount.GetValueOrDefault(),
                        PayReceiptTypeName = dr.Operation,
                        Description = dr.RowDescription
                    }).ToList();
            }
            report.RegBusinessObject("PayReceipt", "PayReceipt", rows);
            string file = Path.Combine(Application.StartupPath, "Reports", "rpt_PayReceipt.mrt");
            if (File.Exists(file)) report.Load(file);
            report.Dictionary.Variables.Add(new Stimulsoft.Report.Dictionary.StiVariable("PayReceiptProperty", "DocumentNumber", typeof(string), account.DocumentNumber.ToString(), false));
            report.Dictionary.Variables.Add(new Stimulsoft.Report.Dictionary.StiVariable("PayReceiptProperty", "CustomerName", typeof(string), customerName, false));
            report.Dictionary.Variables.Add(new Stimulsoft.Report.Dictionary.StiVariable("PayReceiptProperty", "DocumentDate", typeof(string), clsPublic.ConvertEnglishDateToPersianDate(account.AccountDate), false));
            // false renders without a progress window.
            report.Render(false);
            return report;
        }
    }
}
