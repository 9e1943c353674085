/*
 * Builds a customer statement for a date range and shows it in the shared report form `fcr`.
 * `ShowCustomerStatement` starts from the rows of `sp_Report_Customer_Complete` and adds
 * transport-cost and discount rows for invoices. It then marks rows with pay codes and check
 * totals, inserts a detail row after each row for every matching check, and stamps a
 * `StatementKey` on every row. `CustomerStatementRows` then groups the rows by document, orders
 * the groups and keeps a running balance. It also wraps each group with a summary row and an
 * optional description row before the list reaches the form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using BellaVan.Definition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

using BellaVan.Classes;
using System.Data.SqlTypes;
using Telerik.WinControls.UI;


namespace BellaVan.Frm_Panel
{
    public partial class frm_Panel_Account_Report : frmJaltelin
    {
        private void ShowCustomerStatement(TblCustomer customer, DateTime dateFrom, DateTime dateTo, IWin32Window owner)
        {
            // The customer and the inclusive date bounds go into a `boq` so every query below
            // reads the same values.
            boq Boq = new boq();
            Boq.customer = customer;
            Boq.dateFrom = dateFrom;
            Boq.dateTo = dateTo;
            // Loads every check whose account detail has this customer as debit or creditor party,
            // with an account date inside the range. The list is built once here, so the per-row
            // check lookups further down run in memory.
            List<TblCheck> boqCheq = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblChecks
                .Where(ch => (ch.TblAccountDetail.DebitID == Boq.customer.CustomerID || ch.TblAccountDetail.CreditorID == Boq.customer.CustomerID)
                && ch.TblAccountDetail.TblAccount.AccountDate >= Boq.dateFrom && ch.TblAccountDetail.TblAccount.AccountDate <= Boq.dateTo)
                .Distinct()
                .ToList();
            // The stored procedure's rows are the base of the statement; rows derived from
            // invoices and checks are appended to or interleaved with them.
            List<sp_Report_Customer_CompleteResult> general = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_Report_Customer_Complete(Boq.customer.CustomerID, Boq.dateFrom, Boq.dateTo).ToList();

            // Only invoices with `Recycle == 1` and a nonzero transfer or discount amount are
            // loaded, since only those produce extra rows; the listed invoice types are left out.
            List<TblInvoice> TblInvoices = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(id =>
                id.Recycle == 1
                && id.CustomerID == Boq.customer.CustomerID
                && id.InvoiceDate >= Boq.dateFrom
                && id.InvoiceDate <= Boq.dateTo
                && (id.Transfer != 0 || id.DiscountAmount != 0)
                && id.InvoiceType != 7
                && id.InvoiceType != 10
                && id.InvoiceType != 17
                && id.InvoiceType != 18
            ).ToList();
            // All reference rows are loaded once, so the name of each added row comes from this
            // list rather than a query per invoice.
            List<TblRefrence> refrences = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRefrences.ToList();
            foreach (TblInvoice invoice in TblInvoices)
            {
                // One invoice can add two rows, one for transfer and one for discount. Both get
                // `AccountID = 0` and the invoice's ID, so they later fall into the same `"I"`
                // group as the invoice's own rows.
                if (invoice.Transfer != 0)
                {
                    // Whether transfer counts as debit or creditor depends on the invoice type; a
                    // type outside both lists gets zero on both sides.
                    general.Add(new sp_Report_Customer_CompleteResult
                    {
                        AccountID = 0,
                        InvoiceID = invoice.InvoiceID,
                        MainDocumentID = invoice.MainDocumentID,
                        Operation = "هزینه حمل و نقل",
                        Debit = (invoice.InvoiceType == 2 || invoice.InvoiceType == 3 || invoice.InvoiceType == 10 || invoice.InvoiceType == 11) ? invoice.Transfer : 0,
                        Creditor = (invoice.InvoiceType == 1 || invoice.InvoiceType == 4 || invoice.InvoiceType == 5 || invoice.InvoiceType == 7) ? invoice.Transfer : 0,
                        Date = invoice.InvoiceDate,
                        DateTimeOFRegister = invoice.InvoiceSystemDateTime,
                        DocumentNumber = invoice.DocumentNumber.ToString(),
                        RefrenceID = invoice.InvoiceType,
                        RefrenceName = refrences.Where(rid => rid.RefrenceID == invoice.InvoiceType).FirstOrDefault().RefrenceName,
                        RepositoryID = invoice.TblInvoiceDetails.FirstOrDefault() != null ? invoice.TblInvoiceDetails.FirstOrDefault().TblRepository.RepositoryID : 0
                    });
                }
                if (invoice.DiscountAmount != 0)
                {
                    // Discount uses the opposite side from transfer for the same type. For
                    // example, type 2 puts transfer in `Debit` and discount in `Creditor`.
                    general.Add(new sp_Report_Customer_CompleteResult
                    {
                        AccountID = 0,
                        InvoiceID = invoice.InvoiceID,
                        MainDocumentID = invoice.MainDocumentID,
                        Operation = "تخفیف",
                        Debit = (invoice.InvoiceType == 1 || invoice.InvoiceType == 4 || invoice.InvoiceType == 5 || invoice.InvoiceType == 7) ? invoice.DiscountAmount : 0,
                        Creditor = (invoice.InvoiceType == 2 || invoice.InvoiceType == 3 || invoice.InvoiceType == 10 || invoice.InvoiceType == 11) ? invoice.DiscountAmount : 0,
                        Date = invoice.InvoiceDate,
                        DateTimeOFRegister = invoice.InvoiceSystemDateTime,
                        DocumentNumber = invoice.DocumentNumber.ToString(),
                        RefrenceID = invoice.InvoiceType,
                        RefrenceName = refrences.Where(rid => rid.RefrenceID == invoice.InvoiceType).FirstOrDefault().RefrenceName,
                        RepositoryID = invoice.TblInvoiceDetails.FirstOrDefault() != null ? invoice.TblInvoiceDetails.FirstOrDefault().TblRepository.RepositoryID : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.FirstOrDefault().RepositoryID
                    });
                }
            }

            List<sp_Report_Customer_CompleteResult> rows = new List<sp_Report_Customer_CompleteResult>();
            // Pay codes are fetched in one call for all rows that have an account detail, then
            // looked up per row from the dictionary.
            Dictionary<long, string> paySerialByDetail = clsPayTracking.CodesByDetail(
                general.Where(r => r.AccountDetailsID != 0).Select(r => r.AccountDetailsID));

            foreach (sp_Report_Customer_CompleteResult r in general)
            {
                // The parent row is added before its check rows, so each check row sits right
                // after it in `rows`.
                rows.Add(r);
                string payCode;
                if (r.AccountDetailsID != 0 && paySerialByDetail.TryGetValue(r.AccountDetailsID, out payCode)
                    && !string.IsNullOrWhiteSpace(payCode))
                {
                    // A nonblank pay code is appended to the row's operation text; a null
                    // operation is treated as empty.
                    r.Operation = ((r.Operation ?? "").TrimEnd()) + "   شماره فیش: " + payCode.Trim();
                }

                // `bytPay_Or_Receipt` is the offset added to `AccountDetailsID` when matching
                // checks. It is 0 when checks hang on the row's own detail and 1 when they hang on
                // the next detail ID.
                byte bytPay_Or_Receipt = 0;
 
                if (r.AccountDetailsID != 0)
                {
                    int intCount;
                    intCount = boqCheq.Where(ch => ch.AccountDetailsID == r.AccountDetailsID).Count();
                    if (intCount > 0)
                    {
                        bytPay_Or_Receipt = 0;
                    }
                    else
                    {
                        // Example: a row with detail 100 and no check on 100 looks for checks on
                        // detail 101, and the offset becomes 1.
                        intCount = boqCheq.Where(ch => ch.AccountDetailsID == r.AccountDetailsID + 1).Count();
                        bytPay_Or_Receipt = 1;
                    }
                    // `intCount` is the number of checks found at the chosen detail ID. With no
                    // checks, the row keeps its amounts and text.
                    if (intCount != 0)
                    {
                        r.Operation += string.Format(" - {0} فقره به ارزش {1} ", intCount, 
                            boqCheq.Where(ch => ch.AccountDetailsID == r.AccountDetailsID + bytPay_Or_Receipt).Sum(sm => sm.Amount).ToString("#,#.##", clsPublic.farsi_Languege_Culture));
                        // Once checks are summarised, the parent row's amounts are zeroed, so the
                        // amount reaches totals and balance only through the per-check rows below.
                        r.Debit = r.Creditor = 0;
                        r.StatementNote = true;
                    }

                    // With offset 0 both conditions name the same ID, so each check is added once.
                    foreach (TblCheck tc in boqCheq.Where(tc => tc.AccountDetailsID == r.AccountDetailsID || tc.AccountDetailsID == r.AccountDetailsID + bytPay_Or_Receipt))
                    {
                        // Check rows copy the parent's `AccountID`, date and document number, so
                        // they join the parent's group. `AccountType` 8 puts the amount in
                        // `Creditor` and 9 in `Debit`.
                        rows.Add(new sp_Report_Customer_CompleteResult
                        {
                            AccountID = r.AccountID,
                            MainDocumentID = r.MainDocumentID,
                            Date = r.Date,
                            Creditor = (tc.TblAccountDetail.TblAccount.AccountType == 8) ? tc.Amount : 0,
                            Debit = (tc.TblAccountDetail.TblAccount.AccountType == 9) ? tc.Amount : 0,
                            DocumentNumber = r.DocumentNumber,
                            Quantity1 = tc.CheckNumber,
                            RefrenceName = "مشخصات چک",
                            RowDescription = tc.Description,
                            Operation = tc.TblBank.BankName + " سررسید " + tc.CheckDate.ToShortDateString()
                        });
                    }
                }
            }

            // Every row, check rows included, gets its key before `DocumentDescriptions` and the
            // grouping read `rows`.
            foreach (sp_Report_Customer_CompleteResult r in rows)
                r.StatementKey = StatementKeyOf(r, Boq.customer.CustomerID);

            // هر سند با هم؛ هر ردیف: شرح عملیاتِ خودش
            List<sp_Report_Customer_CompleteResult> statement = CustomerStatementRows(rows, DocumentDescriptions(rows));

            // A closed statement was disposed; the next one from this panel needs a form of its own.
            if (fcr.IsDisposed) fcr = new BellaVan.Definition.frmCustomerReport();
            // The title shows identity name, customer name and both dates in short format.
            fcr.lblTitle.Text = string.Format("کاردکس {0} {1} از تاریخ {2} تا تاریخ {3}",
            Boq.customer.tblIdentity.IdentityName, Boq.customer.CustomerName, Boq.dateFrom.ToShortDateString(), Boq.dateTo.ToShortDateString());
            fcr.StartPosition = FormStartPosition.CenterScreen;

            // The form receives these methods as callbacks and the customer ID and period as plain
            // values.
            fcr.DocumentTitle = StatementTitle;
            fcr.DocumentIcon = StatementIcon;
            fcr.DocumentHandler = OpenStatementDocument;
            fcr.StatementCustomerId = Boq.customer.CustomerID;
            fcr.StatementPeriod = string.Format("از {0} تا {1}",
                clsDateInput.ToText(Boq.dateFrom), clsDateInput.ToText(Boq.dateTo));
            fcr.Show(owner);
            // `SetStatement` runs after `Show`, so the rows are handed to a form that is already
            // displayed.
            fcr.SetStatement(statement);
        }

        /// <summary>کاردکس با مانده‌گذاری: هر فاکتور یک مجموعه شامل سطرهای عملیات (کالا،
        /// هزینه حمل، تخفیف) و سطر خلاصه با شرح سند است.</summary>
        private static List<sp_Report_Customer_CompleteResult> CustomerStatementRows(
            List<sp_Report_Customer_CompleteResult> rows, IDictionary<string, string> docDescriptions)
        {
            List<sp_Report_Customer_CompleteResult> ret = new List<sp_Report_Customer_CompleteResult>();
            // `balance` runs across the whole statement, from opening rows through every group in
            // output order.
            decimal balance = 0;
            int groupIdx = 0;

            // مانده اولیه
            foreach (sp_Report_Customer_CompleteResult r in rows.Where(r => r.AccountID == 0 && r.InvoiceID == 0))
            {
                // Rows with both `AccountID` and `InvoiceID` zero are opening rows. They are taken
                // in list order, never grouped, and each one moves the balance. Example: debit 500
                // then creditor 200 gives 500, then 300.
                balance += (r.Debit ?? 0) - (r.Creditor ?? 0);
                SetBalance(r, balance);
                ret.Add(r);
            }

            // Group key is `"I"` plus `InvoiceID` when `AccountID` is 0, else `"A"` plus
            // `AccountID`; account 7 gives `"A7"` and invoice 42 gives `"I42"`. Groups sort by
            // their first row's date without time (no date first), then `MainDocumentID`, then
            // invoice groups before account groups, then original position.
            foreach (var g in rows.Select((r, idx) => new { r, idx })
                .Where(x => x.r.AccountID != 0 || x.r.InvoiceID != 0)
                .GroupBy(x => x.r.AccountID == 0 ? "I" + x.r.InvoiceID : "A" + x.r.AccountID)
                .OrderBy(g => g.First().r.Date.HasValue ? g.First().r.Date.Value.Date : DateTime.MinValue)
                .ThenBy(g => g.First().r.MainDocumentID)
                .ThenBy(g => g.Key[0] == 'I' ? 0 : 1)
                .ThenBy(g => g.First().idx))
            {
                List<sp_Report_Customer_CompleteResult> items = g.Select(x => x.r).ToList();
                // The header is the first row that is not a check row. Since check rows follow
                // their parent, this is normally the parent. `First` throws if a group holds only
                // check rows.
                sp_Report_Customer_CompleteResult header = items.First(l => l.RefrenceName != "مشخصات چک");

                // Totals include check rows, whose parent was zeroed, so each check amount counts
                // once. Example: debit 1,200 and creditor 0 gives one amount text.
                decimal docDebit = items.Sum(l => l.Debit ?? 0);
                decimal docCreditor = items.Sum(l => l.Creditor ?? 0);
                List<string> amounts = new List<string>();
                if (docDebit != 0)
                    amounts.Add(docDebit.ToString("#,0.##", clsPublic.farsi_Languege_Culture) + " بدهکار");
                if (docCreditor != 0)
                    amounts.Add(docCreditor.ToString("#,0.##", clsPublic.farsi_Languege_Culture) + " بستانکار");

                // Group numbers start at 1 and tie the summary, operation and description rows of
                // one document together.
                groupIdx++;

                // سطر خلاصه سند — با شرح و مبلغ
                ret.Add(new sp_Report_Customer_CompleteResult
                {
                    RefrenceID = -1,
                    StatementGroup = groupIdx,
                    MainDocumentID = header.MainDocumentID,
                    AccountID = header.AccountID,
                    InvoiceID = header.InvoiceID,
                    Date = header.Date,
                    DocumentNumber = header.DocumentNumber,
                    RefrenceName = header.RefrenceName,
                    Operation = StatementTitle(header) + (amounts.Count > 0 ? "   مبلغ   " + string.Join("   و   ", amounts) : ""),
                    AccountType = ""
                });

                // سطرهای عملیات با مانده
                foreach (sp_Report_Customer_CompleteResult r in items)
                {
                    // Each item moves the balance by debit minus creditor, with null read as 0.
                    // Example: balance 300 and a row with debit 150 gives 450.
                    balance += (r.Debit ?? 0) - (r.Creditor ?? 0);
                    SetBalance(r, balance);
                    r.StatementGroup = groupIdx;
                    ret.Add(r);
                }

                // سطر شرح (تیک سند) — سطحی پایین‌تر
                string desc;
                // A description row is added only when a nonblank text exists for the group's key.
                // Its own key is `"N"` plus the group key, and it carries no amount.
                if (docDescriptions != null && docDescriptions.TryGetValue(g.Key, out desc)
                    && !string.IsNullOrWhiteSpace(desc))
                {
                    ret.Add(new sp_Report_Customer_CompleteResult
                    {
                        RefrenceID = header.RefrenceID,
                        StatementGroup = groupIdx,
                        StatementNote = true,
                        StatementKey = "N" + g.Key,
                        MainDocumentID = header.MainDocumentID,
                        AccountID = header.AccountID,
                        InvoiceID = header.InvoiceID,
                        Date = header.Date,
                        DocumentNumber = header.DocumentNumber,
                        RefrenceName = header.RefrenceName,
                        Operation = "شرح: " + desc.Trim(),
                        AccountType = ""
                    });
                }
            }

            // Output order is the opening rows, then for each group its summary row, its operation
            // rows, and any description row.
            return ret;
        }
    }
}
