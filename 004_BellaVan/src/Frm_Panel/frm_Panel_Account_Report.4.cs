/*
 * Menu handlers for the tax-and-duty statement report. The summary handler asks for a date range,
 * then queries taxed invoice lines in that range and projects each line to a row carrying its
 * whole invoice's tax total. That total lands in the credit or debit column depending on the
 * invoice type. It then adds a running balance and shows the rows in a report list. The detail
 * handler only delegates to ShowTaxDetail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Forms_Report;
namespace BellaVan.Frm_Panel
{
    public partial class frm_Panel_Account_Report : frmJaltelin
    {
        void mnuSoratHesabeMalyatVaAvarez1_Click(object sender, EventArgs e)
        {
            // Defined first only to fix the anonymous type's shape, so the reassignment below must
            // use the same member names and types.
            var criteria = new
            {
                dtFrom = default(DateTime),
                dtTo = default(DateTime)
            };

            var f = new frm_Filter_Tax(TaxFilterKind.Statement);
            // Cancelling the dialog ends the handler before any query runs.
            if (f.ShowDialog(this) != DialogResult.OK) { return; }
            criteria = new
            {
                dtFrom = f.DateFrom,
                dtTo = f.DateTo
            };
            // Each matching detail line (invoice Recycle is 1, some tax percent above zero, date
            // within the inclusive range) yields a row for its parent invoice. An invoice with
            // several taxed lines therefore projects identical rows, which Distinct then filters.
            List<clsTax> tblInvoices = (from TaxListResultDetails in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails
                                        join tbRefrence in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRefrences
                                           on TaxListResultDetails.TblInvoice.InvoiceType equals tbRefrence.RefrenceID
                                        where
                                             TaxListResultDetails.TblInvoice.Recycle == 1
                                           && (TaxListResultDetails.TaxCityPercent > 0 || TaxListResultDetails.TaxPercent > 0)
                                           && TaxListResultDetails.TblInvoice.InvoiceDate >= criteria.dtFrom
                                           && TaxListResultDetails.TblInvoice.InvoiceDate <= criteria.dtTo
                                        select new clsTax
                                        {
                                            // Tax is summed over all of the invoice's lines except
                                            // products of type 2 or 3, as TotalAmountTaxDiscount
                                            // minus (TotalAmount minus DiscountAmount). For
                                            // example, 981 - (1000 - 100) gives 81. Types 1 and 4
                                            // fill Creditor, types 2 and 3 fill Debit, and any
                                            // other type leaves both at 0.
                                            CustomerName = TaxListResultDetails.TblInvoice.TblCustomer.CustomerName,
                                            FactorDate = TaxListResultDetails.TblInvoice.InvoiceDate.ToShortDateString(),
                                            FactorNumber = TaxListResultDetails.TblInvoice.DocumentNumber.ToString(),
                                            FactorType = tbRefrence.RefrenceName.Replace("فاکتور ", ""),
                                            Creditor =
                                            (TaxListResultDetails.TblInvoice.InvoiceType == 1 ||
                                                TaxListResultDetails.TblInvoice.InvoiceType == 4 ?
                                                   TaxListResultDetails.TblInvoice.TblInvoiceDetails.Where(dt => dt.TblProduct.ProductTypeID != 2 && dt.TblProduct.ProductTypeID != 3).
                                                   Sum(sm => sm.TotalAmountTaxDiscount - (sm.TotalAmount - sm.DiscountAmount)) : 0),
                                            Debit = (TaxListResultDetails.TblInvoice.InvoiceType == 2 ||
                                                   TaxListResultDetails.TblInvoice.InvoiceType == 3 ?
                                                       TaxListResultDetails.TblInvoice.TblInvoiceDetails.Where(dt => dt.TblProduct.ProductTypeID != 2 && dt.TblProduct.ProductTypeID != 3)
                                                       .Sum(sm => sm.TotalAmountTaxDiscount - (sm.TotalAmount - sm.DiscountAmount)) : 0),
                                            TotalAmount = 0

                                        }).Distinct().ToList();

            decimal isum = 0;
            // The running balance follows the order the query returns rows, since no ordering is
            // applied. For example, a debit of 50 then a credit of 30 gives balances 50 and 20.
            foreach (var item in tblInvoices)
            {
                isum += (item.Debit - item.Creditor);
                item.TotalAmount = isum;
            }

            // The title is stored in the form's reportTitle field with the chosen range.
            reportTitle = string.Format("صورت حساب مالیات و عوارض ثبت شده    از  {0}   تا  {1}"
                                                            , criteria.dtFrom.ToShortDateString(), criteria.dtTo.ToShortDateString());

            var db = new frmReportList<clsTax>("صورت حساب مالیات و عوارض ثبت شده", tblInvoices);
            db.AddColumn("تاریخ", nameof(clsTax.FactorDate), 90, null, false, false, false);
            db.AddColumn("شماره فاکتور", nameof(clsTax.FactorNumber), 90, null, false, false, false);
            db.AddColumn("نوع فاکتور", nameof(clsTax.FactorType), 100, null, false, false, false);
            db.AddColumn("نام شخص", nameof(clsTax.CustomerName), 100, null, true, true, false);
            db.AddColumn("بدهکار", nameof(clsTax.Debit), 110, "#,0.##", false, false, false);
            db.AddColumn("بستانکار", nameof(clsTax.Creditor), 110, "#,0.##", false, false, false);
            db.AddColumn("مانده", nameof(clsTax.TotalAmount), 120, "#,0.##", false, false, false);
            // The footer counts the displayed rows and totals their debit and credit columns.
            db.SummaryText = rows => $"تعداد: {rows.Count.ToString("#,0")}      جمع بدهکار: {ReportLists.Money(rows.Sum(r => r.Debit))}      جمع بستانکار: {ReportLists.Money(rows.Sum(r => r.Creditor))}";
            db.PrintAction = sie;
            db.Show(this);
        }
        void mnuSoratHesabeMalyatVaAvarezRiz_Click(object sender, EventArgs e)
        {
            // Passes false to the shared detail report routine.
            ShowTaxDetail(false);
        }
    }
}
