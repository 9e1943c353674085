/*
 * Shows sales rows in a grid and prints three Stimulsoft reports from them. btnPrint_Click either
 * hands the grid's bound list straight to rpt_Sales_Report.mrt or, when column filtering is on,
 * rebuilds Sp_Sales_ReportResult objects from the rows the grid view currently holds.
 * btnFactorsPrint_Click and btnCustomerPrint_Click both call Reoprt_sales. It takes the distinct
 * invoice IDs found in the grid, loads those invoices and their detail lines, and joins them with
 * repository, customer, salesman and product data to build one print row per detail line. The
 * factor report prints those rows as they are, while the customer report first collapses them to
 * one row per invoice. The filter checkbox decides which branch btnPrint_Click takes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Transactions;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using Telerik;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using ObvaVo;
using ObvaVo.Windows.Forms;
using BellaVan.Definition;
using System.Xml.Serialization;
using BellaVan.Core;

namespace BellaVan
{
    [MarkableReport]
    public partial class frm_Sales_Report : frmJaltelin
    {

        public frm_Sales_Report()
        {
            InitializeComponent();
        }

        
        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {

            // Disposing the form closes it and releases its controls and the designer's component
            // container in one step.
            this.Dispose();
        }


        private bool bolCancelPrint = false;

        private void btnPrint_Click(object sender, EventArgs e)
        {

            StiReport stiReport = new StiReport();
            // With filtering off, the bound DataSource is cast to List<Sp_Sales_ReportResult>, so
            // the whole bound list is printed. If the grid is bound to a list of any other type,
            // the cast throws InvalidCastException.
            if (!chkFilterCells.Checked)
            {
                stiReport.RegBusinessObject("Sales_Report", "Sales_Report", (List<Sp_Sales_ReportResult>)grdSalesReport.DataSource);

            }
            else
            {
                List<Sp_Sales_ReportResult> salesList = new List<Sp_Sales_ReportResult>();
                // MasterView.Rows is the grid's view of its rows, so with filtering on the
                // printout follows the active column filters rather than the full bound list.
                foreach (GridViewRowInfo row in grdSalesReport.MasterView.Rows)
                {
                    // Rows whose ProductID cell is null or "0" are skipped. Every other cell is
                    // converted with ToString plus Parse, so an empty cell throws
                    // NullReferenceException and non-numeric text throws FormatException.
                    // TotalAmount is recomputed rather than read from clmTotalAmount: a UnitPrice
                    // of 12500.5 times a Quantity of 3 gives 37501.5, and Math.Round's default
                    // to-even rounding turns that into 37502.
                    if (row.Cells["clmProductID"].Value != null && row.Cells["clmProductID"].Value.ToString()!="0")
                        salesList.Add(new Sp_Sales_ReportResult()
                        {
                            Serial = row.Cells["clmSerial"].Value != null ? row.Cells["clmSerial"].Value.ToString() : "",
                            ProductID = long.Parse(row.Cells["clmProductID"].Value.ToString()),
                            ProductName = row.Cells["clmProductname"].Value.ToString(),
                            Quantity = decimal.Parse(row.Cells["clmProductCount"].Value.ToString()),
                            UnitPrice = decimal.Parse(row.Cells["clmUnitPrice"].Value.ToString()),
                            FactorType = row.Cells["clmFactorType"].Value.ToString(),
                            CustomerName = row.Cells["clmCustomerName"].Value.ToString(),
                            Description = row.Cells["clmDescription"].Value.ToString(),
                            RepositoryName = row.Cells["clmRepositoryname"].Value.ToString(),
                            SalesManName = row.Cells["clmSalesmanname"].Value.ToString(),
                            TotalAmount = Math.Round(decimal.Parse(row.Cells["clmUnitPrice"].Value.ToString()) * decimal.Parse(row.Cells["clmProductCount"].Value.ToString())),
                            RepositoryCod = int.Parse(row.Cells["clmRepositoryCod"].Value.ToString()),
                            ProductModel = row.Cells["clmProductModel"].Value.ToString(),
                            DocumentNumber = long.Parse(row.Cells["clmDocumentNumber"].Value.ToString()),
                            OperationDate = DateTime.Parse(row.Cells["clmDate"].Value.ToString()),
                            InvoiceID = long.Parse(row.Cells["clmInvoiceID"].Value.ToString()),
                            SalesManID = int.Parse(row.Cells["clmSalesManID"].Value.ToString()),
                            RepositoryID = int.Parse(row.Cells["clmRepositpryID"].Value.ToString())
                        });
                }

                stiReport.RegBusinessObject("Sales_Report", "Sales_Report", salesList);
            }

            stiReport.ResetRenderedState();
            stiReport.Render(false);
            // The template path is built from the application's startup folder. The data is passed
            // under the name "Sales_Report", so the object name and the alias must match the data
            // source the template uses.
            stiReport.Load(Application.StartupPath + @"\Reports\rpt_Sales_Report.mrt");
            // The current user is found by clsPublic.shortUserID. If no row matches,
            // FirstOrDefault returns null and the User.UserName read below throws.
            TblUser User = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers.Where(uid => uid.UserID == clsPublic.shortUserID).FirstOrDefault();
            StiVariable DateFrom = new StiVariable("Header", "DateFrom", typeof(string), lblDateFrom.Text, false);
            StiVariable Toate = new StiVariable("Header", "DateTo", typeof(string), lblDateTo.Text, false);
            StiVariable Titel = new StiVariable("Header", "Titel", typeof(string), lblTitr.Text, false);
            // The value is lblTitr.Tag's text, declared as int. The designer never sets Tag, so it
            // must be assigned before printing, or ToString throws.
            StiVariable FactroRefrenceType = new StiVariable("Header", "FactroRefrenceType", typeof(int), lblTitr.Tag.ToString(), false);
            // The report timestamp is DateTime.Now formatted in the current culture's default date
            // and time pattern.
            StiVariable ReportDate = new StiVariable("Header", "ReportDate", typeof(string), DateTime.Now.ToString(), false);
            StiVariable UserName = new StiVariable("User", "UserName", typeof(string), User.UserName, false);
            StiVariable UserCode = new StiVariable("User", "UserCode", typeof(string), User.UserNumber.ToString(), false);
            stiReport.Dictionary.Variables.Add(FactroRefrenceType);
            stiReport.Dictionary.Variables.Add(DateFrom);
            stiReport.Dictionary.Variables.Add(Toate);
            stiReport.Dictionary.Variables.Add(UserName);
            stiReport.Dictionary.Variables.Add(UserCode);
            stiReport.Dictionary.Variables.Add(ReportDate);
            stiReport.Dictionary.Variables.Add(Titel);
            // Show(true) opens the preview as a dialog, so the handler returns only after the
            // preview closes.
            stiReport.Show(true);

        }

        private void btnFactorsPrint_Click(object sender, EventArgs e)
        {


            bolCancelPrint = false;
            frmPrintInvoiceList frmPreInvoiceListInstance;
            List<InvoiceFactorDetailsForPrint> InvoiceFactorDetailsForPrintInstance;
            // Reoprt_sales fills both out parameters. This handler only uses the detail list.
            Reoprt_sales(out frmPreInvoiceListInstance, out InvoiceFactorDetailsForPrintInstance);


            StiReport stiReport = new StiReport();
            stiReport.ResetRenderedState();
            stiReport.Render(false);
            stiReport.Load(Application.StartupPath + @"\Reports\rpt_Factors.mrt");
            // Registration here happens after Load, under the name InvoiceFactorDetailsForPrint,
            // with one entry per invoice detail line.
            stiReport.RegBusinessObject("InvoiceFactorDetailsForPrint", "InvoiceFactorDetailsForPrint", InvoiceFactorDetailsForPrintInstance);
            stiReport.Show(true);
        }

        /// <summary>
        /// Builds the factor print rows for every invoice referenced in the grid. Invoices, details
        /// and installer names are fetched first, then joined in memory with the remaining tables,
        /// and the result is sorted by DocumentNumber and then InvoiceID.
        /// </summary>
        private void Reoprt_sales(out frmPrintInvoiceList frmPreInvoiceListInstance, out List<InvoiceFactorDetailsForPrint> InvoiceFactorDetailsForPrintInstance)
        {
            // RadGridView.Rows is the template's full row collection, so unlike btnPrint's
            // filtered branch this uses every loaded row. Each row needs a parsable clmInvoiceID.
            // Distinct collapses repeats, so rows for invoices 15, 15 and 22 give {15, 22}.
            long[] factorLong = grdSalesReport.Rows
                .Select(s => long.Parse(s.Cells["clmInvoiceID"].Value.ToString()))
                .Distinct()
                .ToArray();

            frmPreInvoiceListInstance = new frmPrintInvoiceList();

            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;

            // The lambda selects TblInvoices whose InvoiceID is among the ids it receives. The
            // combined result is ordered by InvoiceID.
            var invoices = Db.ByIds<long, TblInvoice>(factorLong,
                ids => db.TblInvoices.Where(inv => ids.Contains(inv.InvoiceID)).ToList())
                .OrderBy(inv => inv.InvoiceID)
                .ToList();

            // The detail lines are selected the same way by their InvoiceID and ordered by
            // InvoiceDetailsID.
            var invoiceDetails = Db.ByIds<long, TblInvoiceDetail>(factorLong,
                ids => db.TblInvoiceDetails.Where(det => ids.Contains(det.InvoiceID)).ToList())
                .OrderBy(det => det.InvoiceDetailsID)
                .ToList();

            // All installers are read once into a dictionary, with null names stored as "". This
            // lets each row resolve its installer with a lookup instead of a join, so invoices
            // with no InstallerID or an unknown one still appear, with an empty name.
            var installerNames = db.TblInstallers.ToDictionary(i => i.InstallerID, i => i.InstallerName ?? "");

            InvoiceFactorDetailsForPrintInstance = invoices
                .Join(invoiceDetails, tResult => tResult.InvoiceID, tResultDetails => tResultDetails.InvoiceID,
                    (tResult, tResultDetails) => new { tResult, tResultDetails })
                .Where(a => factorLong.Contains(a.tResult.InvoiceID))
                .Join(clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories, a => a.tResultDetails.RepositoryID, tbRep => tbRep.RepositoryID,
                    (a, tbRep) => new { a.tResult, a.tResultDetails, tbRep })
                .Join(clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers, a => a.tResult.CustomerID, tbCustomer => tbCustomer.CustomerID,
                    (a, tbCustomer) => new { a.tResult, a.tResultDetails, a.tbRep, tbCustomer })
                .Join(clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans, a => a.tResultDetails.SalesManID, tbSalesMan => tbSalesMan.SalesManID,
                    (a, tbSalesMan) => new { a.tResult, a.tResultDetails, a.tbRep, a.tbCustomer, tbSalesMan })
                .Join(clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts, a => a.tResultDetails.ProductID, tbProduct => tbProduct.ProductID,
                    (a, tbProduct) => new InvoiceFactorDetailsForPrint
                    {
                        RowDescription = a.tResultDetails.RowDescription,
                        InvoiceDetailsID = a.tResultDetails.InvoiceDetailsID,
                        Transfer = a.tResult.Transfer,
                        FactorDiscountPercent = a.tResult.DiscountPercent,
                        FactorDiscountAmount = a.tResult.DiscountAmount,
                        RepositoryCod = a.tbRep.RepositoryCod,
                        OperationDate = a.tResult.InvoiceDate,
                        FactroRefrenceType = a.tResult.InvoiceType,
                        InstallerName = a.tResult.InstallerID != null && installerNames.ContainsKey(a.tResult.InstallerID.Value) 
                            ? installerNames[a.tResult.InstallerID.Value] 
                            : "",
                        SalesManName = a.tbSalesMan.SalesManName,
                        DocumentNumber = a.tResult.DocumentNumber,
                        Address = string.IsNullOrEmpty(a.tResult.Address) ? a.tbCustomer.CustomerAddress : a.tResult.Address,
                        AliasName = a.tbCustomer.CustomerAliasName,
                        CustomerCod = a.tbCustomer.CustomerCod.ToString(),
                        CustomerCodes = a.tbCustomer.Codes,
                        CustomerEmail = a.tbCustomer.Email,
                        CustomerFaxNumber = a.tbCustomer.CustomerFaxNumber,
                        CustomerMob = string.IsNullOrEmpty(a.tResult.Mob) ? a.tbCustomer.CustomerMob : a.tResult.Mob,
                        CustomerName = string.IsNullOrEmpty(a.tResult.CustomerName) ? a.tbCustomer.CustomerName : a.tResult.CustomerName,
                        NationalCod = string.IsNullOrEmpty(a.tResult.NationalCod.ToString())
                            ? (string.IsNullOrEmpty(a.tbCustomer.CustomerNationalCod) || a.tbCustomer.CustomerNationalCod == "0" ? "0" : long.Parse(a.tbCustomer.CustomerNationalCod).ToString("0000000000"))
                            : long.Parse(a.tResult.NationalCod).ToString("0000000000"),
                        CustomerSite = a.tbCustomer.WebSite,
                        Description = a.tResult.Description,
                        InvoiceID = a.tResult.InvoiceID,
                        PostalCod = a.tbCustomer.CustomerPostalCod,
                        ProductCod = tbProduct.ProductCod,
                        ProductFactoryType = tbProduct.ProductFactoryType,
                        ProductID = tbProduct.ProductID,
                        ProductModel = tbProduct.ProductSerial,
                        ProductName = tbProduct.ProductName,
                        ProductType = tbProduct.ProductTypeID,
                        Quantity = a.tResultDetails.Quantity,
                        RepositoryID = a.tResultDetails.RepositoryID,
                        RepositoryName = a.tbRep.RepositoryName,
                        RowDiscountTotal = (double)a.tResultDetails.DiscountAmount,
                        SumOfTaxs = Math.Round((double)((a.tResultDetails.TotalAmount - a.tResultDetails.DiscountAmount) * (a.tResultDetails.TaxCityPercent + a.tResultDetails.TaxPercent) / 100), 2),
                        TotalAmountAfterDiscount = a.tResultDetails.TotalAmount - a.tResultDetails.DiscountAmount != 0 
                            ? Math.Round((double)(double.Parse((a.tResultDetails.TotalAmount - a.tResultDetails.DiscountAmount).ToString("#,#.##", clsPublic.farsi_Languege_Culture))), 2) 
                            : 0,
                        TotalAmountAfterTaxAndDiscount = a.tResultDetails.TotalAmount - a.tResultDetails.DiscountAmount + (a.tResultDetails.TotalAmount - a.tResultDetails.DiscountAmount) * (a.tResultDetails.TaxCityPercent + a.tResultDetails.TaxPercent) / 100 != 0 
                            ? Math.Round(double.Parse(((a.tResultDetails.TotalAmount - a.tResultDetails.DiscountAmount + (a.tResultDetails.TotalAmount - a.tResultDetails.DiscountAmount) * (a.tResultDetails.TaxCityPercent + a.tResultDetails.TaxPercent) / 100)).ToString("#,#.##", clsPublic.farsi_Languege_Culture)), 2) 
                            : 0,
                        UnitName = tbProduct.TblUnit.UnitName,
                        TaxCityAmount = Math.Round((double)(a.tResultDetails.TaxCityPercent * a.tResultDetails.TotalAmount) / 100, 2),
                        TaxAmount = Math.Round((double)(a.tResultDetails.TaxPercent * a.tResultDetails.TotalAmount) / 100, 2),
                        Tel = string.IsNullOrEmpty(a.tResult.Tel) ? a.tbCustomer.CustomerTel : a.tResult.Tel,
                        TotalAmount = (double)a.tResultDetails.TotalAmount,
                        UnitPrice = (double)a.tResultDetails.UnitPrice,
                        DeliveryDate = a.tResult.DeliveryDate,
                    })
                .OrderBy(od => od.DocumentNumber)
                .ThenBy(od => od.InvoiceID)
                .Distinct()
                .ToList();
        }

        private void btnCustomerPrint_Click(object sender, EventArgs e)
        {
            // This reuses the same detail rows as the factor print. The out variables are declared
            // inline here.
            Reoprt_sales(out frmPrintInvoiceList frmPreInvoiceListInstance, out List<InvoiceFactorDetailsForPrint> InvoiceFactorDetailsForPrintInstance);
            // The grouping key uses only invoice and customer fields, including InvoiceID.
            // Anonymous-type keys compare by value, so the three detail lines of one invoice
            // collapse into a single row. Product and amount fields in the new objects keep their
            // default values.
            var filteredList =
                InvoiceFactorDetailsForPrintInstance.
                ToList().
                GroupBy(result => new { result.CustomerCod,
          result.Address,
          result.AliasName,
          result.CustomerEmail,
          result.CustomerFaxNumber,
          result.CustomerMob,
          result.CustomerName,
          result.CustomerSite,
          result.DeliveryDate,
          result.Description,
          result.DocumentNumber,
          result.FactorType,
          result.FactroRefrenceType,
          result.InstallerName,
          result.InvoiceID,
          IsInstall = result.IsDelivery,
          result.NationalCod,
          result.OperationDate,
          result.PostalCod,
          result.Transfer}).Select(g => new InvoiceFactorDetailsForPrint()
                {
                    CustomerCod = g.Key.CustomerCod,
                    Address = g.Key.Address,
                    AliasName = g.Key.AliasName,
                    CustomerEmail = g.Key.CustomerEmail,
                    CustomerFaxNumber = g.Key.CustomerFaxNumber,
                    CustomerMob = g.Key.CustomerMob,
                    CustomerName = g.Key.CustomerName,
                    CustomerSite = g.Key.CustomerSite, 
                    DeliveryDate = g.Key.DeliveryDate,
                    Description = g.Key.Description,
                    DocumentNumber = g.Key.DocumentNumber,
                    FactorType = g.Key.FactorType,
                    FactroRefrenceType = g.Key.FactroRefrenceType,
                    InstallerName = g.Key.InstallerName,
                    InvoiceID = g.Key.InvoiceID,
                    IsDelivery = g.Key.IsInstall,
                    NationalCod = g.Key.NationalCod,
                    OperationDate = g.Key.OperationDate,
                    PostalCod = g.Key.PostalCod,
                    Transfer = g.Key.Transfer,  
                }).ToList();
            // Here the business object is registered before Load, the reverse of the order in
            // btnFactorsPrint_Click.
            StiReport stiReport = new StiReport();
            stiReport.RegBusinessObject("InvoiceFactorDetailsForPrint", "InvoiceFactorDetailsForPrint", filteredList);
            stiReport.ResetRenderedState();
            stiReport.Render(false);
            stiReport.Load(Application.StartupPath + @"\Reports\CustomerPropertiesList.mrt");
            TblUser User = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers.Where(uid => uid.UserID == clsPublic.shortUserID).FirstOrDefault();
            // The date variables are named FromDate and ToDate here, unlike DateFrom and DateTo in
            // btnPrint_Click. Stimulsoft matches variables by name, so each pair must match the
            // names its own template uses.
            StiVariable DateFrom = new StiVariable("Header", "FromDate", typeof(string), lblDateFrom.Text, false);
            // StoreName comes from clsOption and is the only variable this report adds beyond
            // those that btnPrint_Click sets.
            StiVariable StoreName = new StiVariable("Header", "StoreName", typeof(string), clsOption.StoreName, false);
            StiVariable Toate = new StiVariable("Header", "ToDate", typeof(string), lblDateTo.Text, false);
            StiVariable Titel = new StiVariable("Header", "Titel", typeof(string), lblTitr.Text, false);
            StiVariable FactroRefrenceType = new StiVariable("Header", "FactroRefrenceType", typeof(int), lblTitr.Tag.ToString(), false);
            StiVariable ReportDate = new StiVariable("Header", "ReportDate", typeof(string), DateTime.Now.ToString(), false);
            StiVariable UserName = new StiVariable("User", "UserName", typeof(string), User.UserName, false);
            StiVariable UserCode = new StiVariable("User", "UserCode", typeof(string), User.UserNumber.ToString(), false);
            stiReport.Dictionary.Variables.Add(StoreName);
            stiReport.Dictionary.Variables.Add(FactroRefrenceType);
            stiReport.Dictionary.Variables.Add(DateFrom);
            stiReport.Dictionary.Variables.Add(Toate);
            stiReport.Dictionary.Variables.Add(UserName);
            stiReport.Dictionary.Variables.Add(UserCode);
            stiReport.Dictionary.Variables.Add(ReportDate);
            stiReport.Dictionary.Variables.Add(Titel);
            stiReport.Show(true);
        }

        /// <summary>
        /// Toggles the grid's per-column filter row. This also switches btnPrint_Click between
        /// printing the bound list and printing the filtered view rows.
        /// </summary>
        private void chkFilterCells_CheckedChanged(object sender, EventArgs e)
        {
            grdSalesReport.EnableFiltering = chkFilterCells.Checked;
        }
    }
}
