/*
 * Builds the tax and customer reports behind this panel's menu items, and opens the tax export and
 * document-view windows. ShowTaxDetail asks a filter dialog for the invoice type, date range and
 * tax options, then loads the matching invoices, their detail lines and their customers. It joins
 * them in memory into print rows, shows the rows in a generic list window, and installs a print
 * callback. That callback loads a Stimulsoft template, registers the rows the window passes it and
 * adds store header variables. The total-tax handler skips the list window and fills a template
 * with header variables only.
 */
using ObvaVo.Windows;
using SSP1126.PcPos;
using Stimulsoft.Base.Drawing;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Forms_Report;

namespace BellaVan.Frm_Panel
{
    public partial class frm_Panel_Account_Report : frmJaltelin
    {
        /// <summary>
        /// Tax/levy report per invoice line.
        /// withCustomer=false: loads Tax2.mrt (no customer info).
        /// withCustomer=true:  loads Tax3.mrt (with customer/address/national-code info).
        /// </summary>
        private void ShowTaxDetail(bool withCustomer)
        {
            // The filter kind depends on withCustomer. The dialog then supplies everything used
            // below: FactorType, DateFrom, DateTo, OnlyWithTax and Identity.
            frm_Filter_Tax filter = new frm_Filter_Tax(withCustomer ? TaxFilterKind.TaxAndCustomer : TaxFilterKind.Tax);
            // Any result other than OK, such as cancelling or closing the dialog, returns before
            // any query runs.
            if (filter.ShowDialog(this) != DialogResult.OK)
                return;

            byte factorType = filter.FactorType;

            // The three queries below run against this shared context. The in-memory join later
            // reads related entities such as d.TblProduct and d.TblInvoice from the objects these
            // queries return.
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            // Keeps invoices with Recycle equal to 1 and the chosen type, inclusive of both date
            // bounds. ToList runs the query now, so the join further down works on lists in
            // memory.
            var invoices = (from inv in db.TblInvoices
                            where inv.Recycle == 1
                                  && inv.InvoiceType == factorType
                                  && inv.InvoiceDate >= filter.DateFrom
                                  && inv.InvoiceDate <= filter.DateTo
                            orderby inv.InvoiceID
                            select inv).ToList();

            // Selects the detail lines of the same invoices by repeating the invoice filter inside
            // a join, not by passing the invoice ids.
            var withTax = (from det in db.TblInvoiceDetails
                           join inv in db.TblInvoices on det.InvoiceID equals inv.InvoiceID
                           where inv.Recycle == 1
                                 && inv.InvoiceType == factorType
                                 && inv.InvoiceDate >= filter.DateFrom
                                 && inv.InvoiceDate <= filter.DateTo
                           orderby det.InvoiceDetailsID
                           select det).ToList();

            // Passes the customer ids of the loaded invoices to Db.ByIds, with a loader that
            // queries customers whose id is in the set it receives.
            var customers = BellaVan.Core.Db.ByIds<long, TblCustomer>(
                                invoices.Select(inv => inv.CustomerID),
                                ids => db.TblCustomers.Where(c => ids.Contains(c.CustomerID)).ToList())
                            .OrderBy(c => c.CustomerID)
                            .ToList();
            // These are inner joins, so a detail line is dropped when its invoice's CustomerID has
            // no loaded customer. Only product type 1 lines are kept. With OnlyWithTax, a line
            // needs a city or main tax percent above 0; otherwise any line with TaxPercent of 0 or
            // more is kept. For example, a line with both percents at 0 is dropped only when
            // OnlyWithTax is set.
            var reportRows = (from inv in invoices
                              join d in withTax on inv.InvoiceID equals d.InvoiceID
                              join c in customers on inv.CustomerID equals c.CustomerID
                              where inv.Recycle == 1
                                    && inv.InvoiceType == factorType
                                    && d.TblProduct.ProductTypeID == 1
                                    && (filter.OnlyWithTax ? (d.TaxCityPercent > 0M || d.TaxPercent > 0M) : d.TaxPercent >= 0M)
                                    && d.TblInvoice.InvoiceDate >= filter.DateFrom
                                    && d.TblInvoice.InvoiceDate <= filter.DateTo
                              select new InvoiceFactorDetailsForPrint
                              {
                                  // Amounts are computed in double. Example: TotalAmount 1,000,000
                                  // and DiscountAmount 100,000 give an after-discount value of
                                  // 900,000. A TaxPercent of 6 then gives a TaxAmount of 54,000,
                                  // and a TaxCityPercent of 3 gives 27,000. A stored
                                  // TotalAmountTaxDiscount of 981,000 makes SumOfTaxs 81,000.
                                  // Quantity2 and Quantity3 are read with .Value, so a null in
                                  // either throws InvalidOperationException. Address falls back to
                                  // the customer's when the invoice's is empty, and Tel and
                                  // CustomerCodes also fall back on "0". NationalCod tries the
                                  // invoice, then the customer, then "0".
                                  DocumentNumber = inv.DocumentNumber,
                                  ProductCod = d.TblProduct.ProductCod,
                                  ProductFactoryType = d.TblProduct.ProductFactoryType,
                                  ProductType = d.TblProduct.ProductTypeID,
                                  ProductName = d.TblProduct.ProductName,
                                  Quantity = d.Quantity,
                                  Quantity2 = d.Quantity2.Value,
                                  Quantity3 = d.Quantity3.Value,
                                  UnitName2 = d.TblProduct.TblUnit1.UnitName,
                                  UnitName3 = d.TblProduct.TblUnit2.UnitName,
                                  TotalAmount = (double)d.TotalAmount,
                                  UnitPrice = (double)d.UnitPrice,
                                  ProductModel = d.TblProduct.ProductSerial,
                                  ProductID = d.TblProduct.ProductID,
                                  RowDiscountTotal = (double)d.DiscountAmount,
                                  TotalAmountAfterDiscount = (double)d.TotalAmount - (double)d.DiscountAmount,
                                  SumOfTaxs = (double)d.TotalAmountTaxDiscount - ((double)d.TotalAmount - (double)d.DiscountAmount),
                                  TotalAmountAfterTaxAndDiscount = (double)d.TotalAmountTaxDiscount,
                                  UnitName = d.TblProduct.TblUnit.UnitName,
                                  TaxAmount = ((double)d.TotalAmount - (double)d.DiscountAmount) * (double)d.TaxPercent / 100,
                                  TaxCityAmount = ((double)d.TotalAmount - (double)d.DiscountAmount) * (double)d.TaxCityPercent / 100,
                                  Address = !string.IsNullOrEmpty(inv.Address) ? inv.Address : c.CustomerAddress,
                                  NationalCod = inv.NationalCod != null && !string.IsNullOrEmpty(inv.NationalCod) && inv.NationalCod != "0" ? inv.NationalCod : !string.IsNullOrEmpty(c.CustomerNationalCod) ? c.CustomerNationalCod : "0",
                                  CustomerCodes = !string.IsNullOrEmpty(inv.CustomerCodes) && inv.CustomerCodes != "0" ? inv.CustomerCodes : c.Codes,
                                  Tel = !string.IsNullOrEmpty(inv.Tel) && inv.Tel != "0" ? inv.Tel : c.CustomerTel
                              }).ToList();

            // Embeds both filter dates, in the current culture's short date format. The print
            // callback below captures this value.
            string reportTitle = $"صورت حساب مالیات و عوارض ثبت شده    از  {filter.DateFrom.ToShortDateString()}   تا  {filter.DateTo.ToShortDateString()}";

            // The row list built above becomes the window's data, and the first argument is the
            // window caption.
            var report = new frmReportList<InvoiceFactorDetailsForPrint>("صورت حساب مالیات و عوارض - ریز اقلام", reportRows);
            // The second argument of each column names a property set in the projection above.
            // Renaming a property there means changing the matching string here.
            report.AddColumn("شماره فاکتور", "DocumentNumber", 90, null, false, false, false);
            report.AddColumn("کد کالا", "ProductCod", 80, null, false, false, false);
            report.AddColumn("نام کالا", "ProductName", 100, null, true, true, false);
            report.AddColumn("واحد", "UnitName", 60, null, false, false, false);
            // "#,0.##" groups thousands and shows at most two decimals, so 54000.5 displays as
            // "54,000.5" and 54000 as "54,000".
            report.AddColumn("تعداد", "Quantity", 70, "#,0.##", false, false, false);
            report.AddColumn("قیمت واحد", "UnitPrice", 100, "#,0.##", false, false, false);
            report.AddColumn("مبلغ", "TotalAmount", 110, "#,0.##", false, false, false);
            report.AddColumn("تخفیف", "RowDiscountTotal", 90, "#,0.##", false, false, false);
            report.AddColumn("پس از تخفیف", "TotalAmountAfterDiscount", 110, "#,0.##", false, false, false);
            report.AddColumn("مالیات", "TaxAmount", 90, "#,0.##", false, false, false);
            report.AddColumn("عوارض", "TaxCityAmount", 90, "#,0.##", false, false, false);
            report.AddColumn("جمع با مالیات", "TotalAmountAfterTaxAndDiscount", 120, "#,0.##", false, false, false);
            // Sums are taken in double and cast to decimal before ReportLists.Money formats them.
            // An empty row set shows a count of "0" and zero totals.
            report.SummaryText = rows => string.Format("تعداد ردیف: {0}      جمع مالیات: {1}      جمع عوارض: {2}      جمع کل: {3}",
                rows.Count.ToString("#,0"),
                ReportLists.Money((decimal)rows.Sum(r => r.TaxAmount)),
                ReportLists.Money((decimal)rows.Sum(r => r.TaxCityAmount)),
                ReportLists.Money((decimal)rows.Sum(r => r.TotalAmountAfterTaxAndDiscount)));
            // The template receives the rows passed in as visibleItems, not reportRows. The
            // preview flag is forwarded to ReportLists.Output.
            report.PrintAction = (visibleItems, filterIndex, preview) =>
            {
                // A new StiReport on each print means the variable additions below start from a
                // freshly loaded template instead of piling onto a previous print.
                StiReport stiReport = new StiReport();
                stiReport.ResetRenderedState();
                stiReport.Render(false);
                // Tax2.mrt and Tax3.mrt must both declare the business object and header variables
                // registered below.
                if (!withCustomer)
                    stiReport.Load(Application.StartupPath + "\\Reports\\Tax2.mrt"); // no customer info
                else
                    stiReport.Load(Application.StartupPath + "\\Reports\\Tax3.mrt"); // with customer info
                // This name must match the business object the templates bind their data bands to.
                stiReport.RegBusinessObject("TblInvoiceDetailsForPrint", "TblInvoiceDetailsForPrint", visibleItems);
                // Shared company header variables.
                var NationalCod = new StiVariable("Header", "NationalCod", typeof(string), clsOption.StoreNationalCod, false);
                // Header values are read from clsOption each time the callback runs. reportTitle
                // is fixed from the moment the list window was opened.
                var Title = new StiVariable("Header", "Title", typeof(string), reportTitle, false);
                var StoreName = new StiVariable("Header", "StoreName", typeof(string), clsOption.StoreName, false);
                var Tel_Fax = new StiVariable("Header", "Tel_Fax", typeof(string), clsOption.StoreTel, false);
                var StoreAddress = new StiVariable("Header", "StoreAddress", typeof(string), clsOption.StoreAddress, false);
                var PostalCod = new StiVariable("Header", "PostalCod", typeof(string), clsOption.StorePostalCod, false);
                var StoreWebSite = new StiVariable("Header", "StoreWebSite", typeof(string), clsOption.StoreWebsite, false);
                var StoreEmail = new StiVariable("Header", "StoreEmail", typeof(string), clsOption.StoreEmail, false);
                var StoreFax = new StiVariable("Header", "StoreFax", typeof(string), clsOption.StoreFax, false);
                var StoreCodes = new StiVariable("Header", "StoreCodes", typeof(string), clsOption.StoreCodes, false);
                var StoreNameSubTitle = new StiVariable("Header", "StoreNameSubTitle", typeof(string), clsOption.StoreNameSubTitle, false);
                var InvoiceFooterMessage = new StiVariable("Header", "InvoiceFooterMessage", typeof(string), clsOption.InvoiceFooterMessage, false);

                // NationalCod and StoreCodes are added depending on filter.Identity: the national
                // code for NationalCode, the store codes for EconomicCode. For any other Identity
                // value, neither is added.
                if (filter.Identity == TaxIdentity.NationalCode)
                {
                    stiReport.Dictionary.Variables.Add(NationalCod);
                }
                stiReport.Dictionary.Variables.Add(Title);
                stiReport.Dictionary.Variables.Add(StoreNameSubTitle);
                if (filter.Identity == TaxIdentity.EconomicCode)
                {
                    stiReport.Dictionary.Variables.Add(StoreCodes);
                }
                stiReport.Dictionary.Variables.Add(StoreFax);
                stiReport.Dictionary.Variables.Add(StoreEmail);
                stiReport.Dictionary.Variables.Add(PostalCod);
                stiReport.Dictionary.Variables.Add(StoreWebSite);
                stiReport.Dictionary.Variables.Add(StoreName);
                stiReport.Dictionary.Variables.Add(Tel_Fax);
                stiReport.Dictionary.Variables.Add(StoreAddress);
                // Hands the prepared report and the window's preview flag to ReportLists.Output,
                // which decides how it is shown.
                ReportLists.Output(stiReport, preview);
            };
            // Shows the window non-modally with this form as owner. The method returns at once,
            // while the callbacks keep filter, withCustomer and reportTitle alive.
            report.Show(this);
        }

        private void mnuGozaresheMalyatAzJameFactor_Click(object sender, EventArgs e)
        {
            // Runs the customer variant, which loads Tax3.mrt.
            ShowTaxDetail(withCustomer: true);
        }

        private void mnuJameMalyatVaAvarez_Click(object sender, EventArgs e)
        {
            // The Total filter kind supplies the dates and OperationYears used below.
            frm_Filter_Tax filterVat = new frm_Filter_Tax(TaxFilterKind.Total);
            if (filterVat.ShowDialog(this) != DialogResult.OK)
                return;

            // Unlike ShowTaxDetail, no rows are registered here, and only header variables are
            // added before Show.
            StiReport stiReport = new StiReport();
            stiReport.ResetRenderedState();
            stiReport.Render(false);
            stiReport.Load(Application.StartupPath + "\\Reports\\Tax4.mrt");
            // OperationYears is passed as text exactly as the dialog returns it.
            string operationYear = filterVat.OperationYears;
            var OperationDate = new StiVariable("Header", "OperationDate", typeof(string), operationYear, false);
            var NationalCod = new StiVariable("Header", "NationalCod", typeof(string), clsOption.StoreNationalCod, false);
            var FromDate = new StiVariable("Header", "FromDate", typeof(string), filterVat.DateFrom.ToShortDateString(), false);
            var ToDate = new StiVariable("Header", "ToDate", typeof(string), filterVat.DateTo.ToShortDateString(), false);
            var StoreName = new StiVariable("Header", "StoreName", typeof(string), clsOption.StoreName, false);
            var Tel_Fax = new StiVariable("Header", "Tel_Fax", typeof(string), clsOption.StoreTel, false);
            var StoreAddress = new StiVariable("Header", "StoreAddress", typeof(string), clsOption.StoreAddress, false);
            var PostalCod = new StiVariable("Header", "PostalCod", typeof(string), clsOption.StorePostalCod, false);
            var StoreWebSite = new StiVariable("Header", "StoreWebSite", typeof(string), clsOption.StoreWebsite, false);
            var StoreEmail = new StiVariable("Header", "StoreEmail", typeof(string), clsOption.StoreEmail, false);
            var StoreFax = new StiVariable("Header", "StoreFax", typeof(string), clsOption.StoreFax, false);
            var StoreCodes = new StiVariable("Header", "StoreCodes", typeof(string), clsOption.StoreCodes, false);
            var StoreNameSubTitle = new StiVariable("Header", "StoreNameSubTitle", typeof(string), clsOption.StoreNameSubTitle, false);
            var InvoiceFooterMessage = new StiVariable("Header", "InvoiceFooterMessage", typeof(string), clsOption.InvoiceFooterMessage, false);

            // NationalCod and StoreCodes are both added unconditionally here, whereas
            // ShowTaxDetail adds them according to Identity.
            stiReport.Dictionary.Variables.Add(NationalCod);
            stiReport.Dictionary.Variables.Add(OperationDate);
            stiReport.Dictionary.Variables.Add(StoreNameSubTitle);
            stiReport.Dictionary.Variables.Add(StoreCodes);
            stiReport.Dictionary.Variables.Add(FromDate);
            stiReport.Dictionary.Variables.Add(ToDate);
            stiReport.Dictionary.Variables.Add(StoreFax);
            stiReport.Dictionary.Variables.Add(StoreEmail);
            stiReport.Dictionary.Variables.Add(PostalCod);
            stiReport.Dictionary.Variables.Add(StoreWebSite);
            stiReport.Dictionary.Variables.Add(StoreName);
            stiReport.Dictionary.Variables.Add(Tel_Fax);
            stiReport.Dictionary.Variables.Add(StoreAddress);
            // Shows the report directly instead of going through ReportLists.Output.
            stiReport.Show();
        }

        private void mnuTTMSExport_Click(object sender, EventArgs e)
        {
            // Opened modally with no owner, so this panel waits until the dialog closes.
            var dlg = new BellaVan.Definition.frmTaxOffline();
            dlg.ShowDialog();
        }

        private void mnuAllCustomerTotalAmount_Click(object sender, EventArgs e)
        {
            // Several menu items share this handler. The cast throws InvalidCastException if the
            // sender is not a ToolStripMenuItem.
            var source = (System.Windows.Forms.ToolStripMenuItem)sender;
            // Totals are built for every person first; the debtor or creditor filter is applied
            // later by CustomerTotals.
            var customerRows = ReportLists.PersonTotals();
            // The sender's Name selects the filter: "mnuCustomerDebit" gives Debtors,
            // "mnuCustomerCreditor" gives Creditors, and any other name gives All. A menu item
            // renamed in the designer therefore falls back to All.
            var filter = source.Name == "mnuCustomerDebit" ? ReportLists.CustomerFilter.Debtors
                       : source.Name == "mnuCustomerCreditor" ? ReportLists.CustomerFilter.Creditors
                       : ReportLists.CustomerFilter.All;
            var report = ReportLists.CustomerTotals(customerRows, filter);
            report.Show(this);
        }

        private void btn_view_Click(object sender, EventArgs e)
        {
            // Opens the view/edit form in view mode by setting Tag to Document_Type.View as text.
            // The label and the window caption get the same title.
            var frm = (new BellaVan.Frm_Panel.frm_Panel_View_Or_Edit() { Tag = ObvaVo.Windows.Enumaration.Document_Type.View.ToString(), LblTitr = { Text = "مشاهده سند" }, Text = "مشاهده سند" });
            frm.Show(this);
        }
    }
}
