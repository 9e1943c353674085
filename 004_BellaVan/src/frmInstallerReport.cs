/*
 * Builds an installer report form that lists invoices in a date range, filtered by installer,
 * installation status, invoice status and optionally one customer. The load handler fills the
 * installer combo with an "all" entry whose ID is 0 and sets every filter combo to index 0. The
 * show handler checks the inputs, queries invoices joined to installers and binds the result to
 * the grid. The print handler uses the same filters on detail-level rows to fill a Stimulsoft
 * report. Both handlers read the customer selector's TblCustomerInstance, which the customer
 * combo's handler replaces, so the load handler must run before either of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace BellaVan
{
    [MarkableReport]
    public partial class frmInstallerReport : frmJaltelin
    {
        public frmInstallerReport()
        {
            InitializeComponent();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Checks the dates first, then the customer choice. Either failure shows a message,
        /// focuses the offending input and returns before any query runs.
        /// </summary>
        private void btnShowReport_Click(object sender, EventArgs e)
        {
            // A fully typed masked date has ten characters, so any shorter text means the range is
            // incomplete. The start field gets focus when both are short.
            if (mskStartDate.Text.Length < 10 || mskEndDate.Text.Length < 10)
            {
                BellaVan.AppMessageBox.Show("محدوده تاریخ گزارش را کامل وارد نمایید.", "تاریخ کامل وارد نشده است.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                if (mskStartDate.Text.Length < 10)
                {
                    mskStartDate.Focus();}
                else
                {
                    mskEndDate.Focus();
                }

                return;
            }
            // Resets the two headers to their two-line form, split at the newline, before the grid
            // is rebound.
            radGridView1.Columns["clmDocumentNumber"].HeaderText = "شماره\nفاکتور";
            radGridView1.Columns["clmInstallerCod"].HeaderText = "کد\nنصاب";
            // Index 1 of cmbCustomer means a single customer must be chosen. A missing instance or
            // a CustomerID of 0 counts as no selection.
            if (cmbCustomer.SelectedIndex == 1)
            {
                if (ucCustomerSelect1.TblCustomerInstance == null || ucCustomerSelect1.TblCustomerInstance.CustomerID == 0)
                {
                    AppMessageBox.Show("شخصی جهت نمایش گزارش انتخاب نشده است.", "شخص را انتخاب نمایید..", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    ucCustomerSelect1.Focus();
                    ucCustomerSelect1.txtCustomerCod.Focus();

                    return;
                }
            }
            // Inner join, so invoices without a matching installer are dropped. Bounds come from
            // English_Date round-tripped through its short date string, which strips the time of
            // day, and both ends are inclusive. Installer value 0 (the "all" entry) matches any
            // positive InstallerID. A customer ID that is not positive matches any positive
            // CustomerID. Invoice-status index 0 keeps every invoice, and index n compares
            // ReceiptAndOtherType with n−1 (index 2 checks 1). Only rows with Recycle 1 that are
            // not FromOtherDevice are kept.
            var factorList = (from instaler in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInstallers
                              join invoice in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices on
                              instaler.InstallerID equals invoice.InstallerID
                              where invoice.InvoiceDate >= DateTime.Parse(mskStartDate.English_Date.ToShortDateString()) && invoice.InvoiceDate <=
                                    DateTime.Parse(mskEndDate.English_Date.ToShortDateString()) 
                                    && (Convert.ToInt32(cmbInstaller.SelectedValue.ToString()) != 0 ? invoice.InstallerID == Convert.ToInt32(cmbInstaller.SelectedValue.ToString()) : invoice.InstallerID > 0)
                                    && (ucCustomerSelect1.TblCustomerInstance.CustomerID > 0 ? invoice.CustomerID == ucCustomerSelect1.TblCustomerInstance.CustomerID : invoice.CustomerID > 0 )
                                    && (cmbFactorStatus.SelectedIndex > 0 ? (invoice.ReceiptAndOtherType == cmbFactorStatus.SelectedIndex - 1) : true)
                                    && invoice.Recycle == 1 && invoice.FromOtherDevice == false
                              select new
                              {
                                  // When the invoice has its own name, it is appended to the
                                  // customer record's name, giving "Record - Invoice". Mob and Tel
                                  // likewise fall back to the customer record when the invoice
                                  // value is empty.
                                  CustomerName = string.IsNullOrEmpty(invoice.CustomerName) ? invoice.TblCustomer.CustomerName : invoice.TblCustomer.CustomerName + " - " + invoice.CustomerName,
                                  instaler.InstallerID,
                                  instaler.InstallerCod,
                                  instaler.InstallerName,
                                  invoice.IsDelivery,
                                  invoice.DocumentNumber,
                                  invoice.InvoiceDate,
                                  invoice.DeliveryDate,
                                  Mob = string.IsNullOrEmpty(invoice.Mob) ?
                                      invoice.TblCustomer.CustomerMob
                                      : invoice.Mob,
                                  Tel = string.IsNullOrEmpty(invoice.Tel) ?
                                      invoice.TblCustomer.CustomerTel
                                      : invoice.Tel,
                                  invoice.InvoiceID
                              }).Distinct().ToList();
            
            // نمایش فقط عدم نیاز به نصب ها
            if (cmbOperationType.SelectedIndex == 1)
                factorList = factorList.Where(isd => isd.IsDelivery == 0).ToList();
            else if (cmbOperationType.SelectedIndex == 2)
                // نمایش فقط نصب شده ها
                factorList = factorList.Where(isd => isd.IsDelivery == 2).ToList();
            else if (cmbOperationType.SelectedIndex == 3)
                // نمایش فقط  نصب نشده ها
                factorList = factorList.Where(isd => isd.IsDelivery == 1).ToList();


            // The list has already been narrowed by cmbOperationType. Index 1 keeps IsDelivery 0,
            // index 2 keeps 2, index 3 keeps 1, and index 0 keeps everything. Binding replaces
            // whatever the grid showed before.
            radGridView1.DataSource = factorList;
        }

        /// <summary>
        /// Sets the default date range and picks index 0 in all three filter combos. Assigning
        /// cmbCustomer's index raises its handler when the index changes, which disables the
        /// customer selector and gives it an empty customer that later queries read.
        /// </summary>
        private void frmInstallerReport_Load(object sender, EventArgs e)
        {
            clsDateInput.SetReportRange(mskStartDate, mskEndDate);
            cmbFactorStatus.SelectedIndex = cmbCustomer.SelectedIndex = cmbOperationType.SelectedIndex = 0;
            List<TblInstaller> lstInstaler = (from instaler in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInstallers
                                              select instaler).ToList();
            // The placeholder at position 0 has InstallerID 0, and both queries treat that value
            // as "every installer".
            lstInstaler.Insert(0, new TblInstaller {InstallerCod = 0, InstallerID = 0, InstallerName = "کلیه نصاب ها"});
            cmbInstaller.DisplayMember = "InstallerName";
            cmbInstaller.ValueMember = "InstallerID";
            cmbInstaller.DataSource = lstInstaler;
            radGridView1.Columns["clmDocumentNumber"].HeaderText = "شماره\nفاکتور";
            radGridView1.Columns["clmInstallerCod"].HeaderText = "کد\nنصاب";
        }

        private void radGridView1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds the report data per invoice detail line rather than per invoice. It applies the
        /// same filters as the on-screen report, then loads the installer book template, adds
        /// header variables and shows it.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            Stimulsoft.Report.StiReport rpt = new Stimulsoft.Report.StiReport();
            var dataContext = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            byte exist = 1;
            // These are the same midnight-truncated bounds the grid query uses.
            DateTime dtFrom = DateTime.Parse(mskStartDate.English_Date.ToShortDateString());
            DateTime dtTo = DateTime.Parse(mskEndDate.English_Date.ToShortDateString());
            // Prefetches invoices in range that have Recycle 1 and are not from another device,
            // ordered by InvoiceID.
            List<TblInvoice> lstAllInvoice = dataContext.TblInvoices.Where(inv => inv.InvoiceDate >= dtFrom
                                                  && inv.InvoiceDate <= dtTo &&
                                                  inv.Recycle == exist && inv.FromOtherDevice == false).OrderBy(inv => inv.InvoiceID)
                                                  .ToList();

            // Prefetches the detail lines of those same invoices, so the later join can run in
            // memory.
            var lstAllInvoiceDetails = (from det in dataContext.TblInvoiceDetails
                                        join inv in dataContext.TblInvoices on
                                        det.InvoiceID equals inv.InvoiceID
                                        where inv.InvoiceDate >= dtFrom
                                                  && inv.InvoiceDate <= dtTo &&
                                                  inv.Recycle == exist && inv.FromOtherDevice == false
                                        orderby det.InvoiceDetailsID
                                        select det).ToList();
            // Because the sources are already lists, this join runs in LINQ to Objects and
            // enumerates the installer, salesman and customer tables. Every join is inner, so a
            // detail without a matching installer, salesman or customer is left out. The where
            // clause repeats the installer, customer and invoice-status rules of the grid query.
            var lstResult = (from tInvoice in lstAllInvoice
                             join tResultDetails in lstAllInvoiceDetails on
                             tInvoice.InvoiceID equals tResultDetails.InvoiceID
                             join tbInstaller in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInstallers on
                             tInvoice.InstallerID equals tbInstaller.InstallerID
                             join tbSalesMan in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans on
                                tResultDetails.SalesManID equals tbSalesMan.SalesManID
                             join tbCustomer in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers on
                                tInvoice.CustomerID equals tbCustomer.CustomerID

                             where tInvoice.InvoiceDate >= DateTime.Parse(mskStartDate.English_Date.ToShortDateString())
                                    && tInvoice.InvoiceDate <=
                                    DateTime.Parse(mskEndDate.English_Date.ToShortDateString())
                                   && (Convert.ToInt32(cmbInstaller.SelectedValue.ToString()) != 0 ? tInvoice.InstallerID == Convert.ToInt32(cmbInstaller.SelectedValue.ToString()) : tInvoice.InstallerID > 0)
                                    && (ucCustomerSelect1.TblCustomerInstance.CustomerID > 0 ? tInvoice.CustomerID == ucCustomerSelect1.TblCustomerInstance.CustomerID : tInvoice.CustomerID > 0)
                                    && tInvoice.Recycle == 1 && tInvoice.FromOtherDevice == false
                                    && (cmbFactorStatus.SelectedIndex > 0 ? (tInvoice.ReceiptAndOtherType == cmbFactorStatus.SelectedIndex - 1) : true)
                             select new InvoiceFactorDetailsForPrint
                             {
                                 // Invoice fields take precedence over customer-record fields, and
                                 // empty values become "". NationalCod is padded to ten digits, so
                                 // "12345" becomes "0000012345", or is "0" when the record is
                                 // empty or "0". With TotalAmount 1000, DiscountAmount 100,
                                 // TaxCityPercent 3 and TaxPercent 6, SumOfTaxs is 900×9/100 = 81.
                                 // TaxCityAmount uses the undiscounted 1000, giving 30. The zero
                                 // guards on the "#,#.##" round trips matter because that format
                                 // renders zero as an empty string, which double.Parse cannot
                                 // read.
                                 RowDescription = tResultDetails.RowDescription,
                                 InvoiceDetailsID = tResultDetails.InvoiceDetailsID,
                                 Transfer = tInvoice.Transfer,
                                 FactorDiscountPercent = tInvoice.DiscountPercent,
                                 FactorDiscountAmount = tInvoice.DiscountAmount,
                                 RepositoryCod = tResultDetails.TblRepository.RepositoryCod,
                                 OperationDate = tInvoice.InvoiceDate,
                                 FactroRefrenceType = tInvoice.InvoiceType,
                                 InstallerName = tbInstaller.InstallerName,
                                 SalesManName = tbSalesMan.SalesManName,
                                 DocumentNumber = tInvoice.DocumentNumber,
                                 Address = (string.IsNullOrEmpty(tInvoice.Address) ? (!string.IsNullOrEmpty(tbCustomer.CustomerAddress) ?
                                     tbCustomer.CustomerAddress : "") : (!string.IsNullOrEmpty(tInvoice.Address) ? tInvoice.Address : "")),
                                 AliasName = (string.IsNullOrEmpty(tbCustomer.CustomerAliasName) ? "" : tbCustomer.CustomerAliasName),
                                 CustomerCod = tbCustomer.CustomerCod.ToString(),
                                 CustomerCodes = string.IsNullOrEmpty(tInvoice.CustomerCodes) ? (!string.IsNullOrEmpty(tbCustomer.Codes) ?
                                     tbCustomer.Codes : "") : (!string.IsNullOrEmpty(tInvoice.CustomerCodes) ? tInvoice.CustomerCodes : ""),
                                 CustomerEmail = (string.IsNullOrEmpty(tbCustomer.Email) ? "" : tbCustomer.Email),
                                 CustomerFaxNumber = (string.IsNullOrEmpty(tbCustomer.CustomerFaxNumber) ? "" : (!string.IsNullOrEmpty(tbCustomer.CustomerFaxNumber) ? tbCustomer.CustomerFaxNumber : "")),
                                 CustomerMob = string.IsNullOrEmpty(tInvoice.Mob) ? tbCustomer.CustomerMob :
                                     (!string.IsNullOrEmpty(tInvoice.Mob) ? tInvoice.Mob : ""),
                                 CustomerName = string.IsNullOrEmpty(tInvoice.CustomerName) ? tbCustomer.CustomerName : tInvoice.CustomerName,
                                 NationalCod = (string.IsNullOrEmpty(tInvoice.NationalCod) ? ((string.IsNullOrEmpty(tbCustomer.CustomerNationalCod) || (tbCustomer.CustomerNationalCod == "0")) ? "0" : long.Parse(tbCustomer.CustomerNationalCod).ToString("0000000000")) : long.Parse(tInvoice.NationalCod).ToString("0000000000")),
                                 CustomerSite = (string.IsNullOrEmpty(tbCustomer.WebSite) ? "" : tbCustomer.WebSite),
                                 Description = string.IsNullOrEmpty(tInvoice.Description) ? "" : tInvoice.Description,
                                 InvoiceID = tInvoice.InvoiceID,
                                 PostalCod = !string.IsNullOrEmpty(tbCustomer.CustomerPostalCod) ? tbCustomer.CustomerPostalCod : "",
                                 ProductCod = tResultDetails.TblProduct.ProductCod,
                                 ProductFactoryType = tResultDetails.TblProduct.ProductFactoryType,
                                 ProductID = tResultDetails.TblProduct.ProductID,
                                 ProductModel = tResultDetails.TblProduct.ProductSerial,
                                 ProductName = tResultDetails.TblProduct.ProductName,
                                 ProductType = tResultDetails.TblProduct.ProductTypeID,
                                 Quantity = tResultDetails.Quantity,
                                 RepositoryID = tResultDetails.RepositoryID,
                                 RepositoryName = tResultDetails.TblRepository.RepositoryName,
                                 RowDiscountTotal = (double)tResultDetails.DiscountAmount,
                                 SumOfTaxs = Math.Round((double)((tResultDetails.TotalAmount - tResultDetails.DiscountAmount) * (tResultDetails.TaxCityPercent + tResultDetails.TaxPercent) / 100), MidpointRounding.AwayFromZero),
                                 TotalAmountAfterDiscount = (tResultDetails.TotalAmount - tResultDetails.DiscountAmount) != 0 ? (Math.Round(double.Parse(((tResultDetails.TotalAmount - tResultDetails.DiscountAmount).ToString("#,#.##", clsPublic.farsi_Languege_Culture))), MidpointRounding.AwayFromZero)) : 0,
                                 TotalAmountAfterTaxAndDiscount = (tResultDetails.TotalAmount - tResultDetails.DiscountAmount) + ((tResultDetails.TotalAmount - tResultDetails.DiscountAmount) * (tResultDetails.TaxCityPercent + tResultDetails.TaxPercent) / 100) != 0 ? (Math.Round(double.Parse(((tResultDetails.TotalAmount - tResultDetails.DiscountAmount) + ((tResultDetails.TotalAmount - tResultDetails.DiscountAmount) * (tResultDetails.TaxCityPercent + tResultDetails.TaxPercent) / 100)).ToString("#,#.##", clsPublic.farsi_Languege_Culture))
                                     , MidpointRounding.AwayFromZero)) : 0,
                                 UnitName = tResultDetails.TblProduct.TblUnit.UnitName,
                                 TaxCityAmount = tResultDetails.TaxCityPercent * tResultDetails.TotalAmount > 0 ? Math.Round((double)(tResultDetails.TaxCityPercent * tResultDetails.TotalAmount) / 100, MidpointRounding.AwayFromZero) : 0,
                                 TaxAmount = tResultDetails.TaxPercent * tResultDetails.TotalAmount > 0 ? Math.Round((double)(tResultDetails.TaxPercent * tResultDetails.TotalAmount) / 100, MidpointRounding.AwayFromZero) : 0,
                                 Tel = string.IsNullOrEmpty(tInvoice.Tel) ? (!string.IsNullOrEmpty(tbCustomer.CustomerTel) ?
                                      tbCustomer.CustomerTel : "") : tInvoice.Tel,
                                 TotalAmount = (double)tResultDetails.TotalAmount,
                                 UnitPrice = (double)tResultDetails.UnitPrice,
                                 DeliveryDate = tInvoice.DeliveryDate,
                                 IsDelivery = tInvoice.IsDelivery,
                                 ReceiptAndOtherType=tInvoice.ReceiptAndOtherType
                             }).OrderBy(od => od.DocumentNumber).ThenBy(od => od.InvoiceID).Distinct().ToList();

            // نمایش فقط عدم نیاز به نصب ها
            if (cmbOperationType.SelectedIndex == 1)
                lstResult = lstResult.Where(isd => isd.IsDelivery == 0).ToList();
            else if (cmbOperationType.SelectedIndex == 2)
                // نمایش فقط نصب شده ها
                lstResult = lstResult.Where(isd => isd.IsDelivery == 2).ToList();
            else if (cmbOperationType.SelectedIndex == 3)
                // نمایش فقط  نصب نشده ها
                lstResult = lstResult.Where(isd => isd.IsDelivery == 1).ToList();


            // lstResult has already been narrowed by the same IsDelivery mapping as the on-screen
            // list before it is passed here.
            clsInvoicePrint.AppendSerials(dataContext, lstResult);

            rpt.RegBusinessObject("InvoiceFactorDetailsForPrint", "InvoiceFactorDetailsForPrint", lstResult.ToList());
            rpt.ResetRenderedState();
            rpt.Render(false);
            // The template path is built from the Reports folder under the application's startup
            // directory.
            rpt.Load(Application.StartupPath + "\\Reports\\rpt_Installer_Book.mrt");

            Stimulsoft.Report.Dictionary.StiVariable varFromDate = new Stimulsoft.Report.Dictionary.StiVariable("Header",
                 "FromDate", typeof(string), mskStartDate.English_Date.ToShortDateString(), false);
            Stimulsoft.Report.Dictionary.StiVariable varToDate = new Stimulsoft.Report.Dictionary.StiVariable("Header",
                "ToDate", typeof(string), mskEndDate.English_Date.ToShortDateString(), false);
            // The installer and operation-type captions are joined with " --- " into a single
            // header string.
            Stimulsoft.Report.Dictionary.StiVariable varInstallerName = new Stimulsoft.Report.Dictionary.StiVariable("Header",
               "InstallerName", typeof(string), cmbInstaller.Text + " --- " + cmbOperationType.Text, false);
            Stimulsoft.Report.Dictionary.StiVariable varReportDateTime = new Stimulsoft.Report.Dictionary.StiVariable("Header", "ReportDate", typeof(string), DateTime.Now.ToShortDateString(), false);
            // All four string variables go into the loaded report's dictionary before it is shown.
            rpt.Dictionary.Variables.Add(varReportDateTime);
            rpt.Dictionary.Variables.Add(varFromDate);
            rpt.Dictionary.Variables.Add(varToDate);
            rpt.Dictionary.Variables.Add(varInstallerName);

            rpt.Show();
        }

        /// <summary>
        /// Index 0 means all customers. The selector is disabled and given a fresh TblCustomer, so
        /// an earlier pick no longer narrows the queries.
        /// </summary>
        private void cmbCustomer_SelectedIndexChanged(object sender, EventArgs e)
        {
            ucCustomerSelect1.Enabled = cmbCustomer.SelectedIndex == 0 ? false : true;
            if (cmbCustomer.SelectedIndex == 0)
            {
                ucCustomerSelect1.TblCustomerInstance = new TblCustomer();
            }
        }

        /// <summary>
        /// The checkbox starts hidden, and while shown it toggles the grid's column filter row.
        /// </summary>
        private void chkFilterCells_CheckedChanged(object sender, EventArgs e)
        {
            radGridView1.EnableFiltering = chkFilterCells.Checked;
        }

        private void radGridView1_CellFormatting(object sender, CellFormattingEventArgs e)
        {
        }

        /// <summary>
        /// Opens the delivery date form for the current row's document number. Nothing happens when
        /// there is no row or the cell is empty. The cast unboxes, so the cell must hold a boxed
        /// long.
        /// </summary>
        private void radGridView1_DoubleClick(object sender, EventArgs e)
        {
            if (radGridView1.CurrentRow == null || radGridView1.CurrentRow.Cells["clmDocumentNumber"].Value == null)
                return;
            frmSetDeliverDateTime frm = new frmSetDeliverDateTime((long)radGridView1.CurrentRow.Cells["clmDocumentNumber"].Value);
            frm.Show();
        }
        
    }
}
