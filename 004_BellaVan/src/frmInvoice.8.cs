/*
 * Turns the product quantities on an invoice grid into per-unit serial numbers, prints them as a
 * barcode report, and looks up a customer's last sale price for a product.
 * GenerateSerialsOfInvoice writes a TblSerialMain header, a TblAutoGenerateSerialMain header tied
 * to lngInvoiceIDForPrint, and one detail row per unit, all through the shared clsPublic data
 * context. PrintGeneratedSerials later finds that header by invoice ID and reads those detail rows
 * back, so it only has serials to print after generation has run for the same invoice.
 * LastSalePriceToCustomer is a separate read-only query that falls back to zero.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;
using Stimulsoft.Report;
using System.Data;

namespace BellaVan
{
    public partial class frmInvoice : frmJaltelin
    {
        /// <summary>
        /// Does nothing when the form's Tag names VariziKala or BargashtForush. Otherwise it saves
        /// in three steps: the serial header, then the auto-generate header that points at it, then
        /// all detail rows in one final submit.
        /// </summary>
        private void GenerateSerialsOfInvoice()
        {
            var lstInvoice = new System.Collections.Generic.List<InvoiceFactorDetailsForPrint>();
            System.Collections.Generic.List<jk<decimal, string, long>> mylist;
            foreach (Telerik.WinControls.UI.GridViewRowInfo item in grdFactor.Rows)
            {
                // Both comma characters are removed before parsing, so a value with separators
                // still parses. Any fractional part is dropped by the cast to long.
                long lngQty = (long)decimal.Parse(item.Cells[cQty].Value.ToString().Replace("،", "").Replace(",", ""));
                lstInvoice.Add(new InvoiceFactorDetailsForPrint
                {
                    ProductModel = (Convert.ToString(item.Cells[cModel].Value)),
                    Quantity = ((item.Cells[cQty].Value != null) ? lngQty : 0),
                    ProductID = long.Parse(item.Cells["clmProductID"].Value.ToString()),
                    RepositoryID = long.Parse(item.Cells["clmRepositoryID"].Value.ToString()),
                    RowDescription = (item.Cells[cDesc].Value != null) ? item.Cells[cDesc].Value.ToString() : ""
                });
            }

            // Rows with the same ProductID and ProductModel are merged and their quantities
            // summed. For example, rows (5, "A", 2) and (5, "A", 3) become one entry with a total
            // of 5, which is later read back through TotalCount, ProductModel and ProductID.
            mylist = lstInvoice
                .GroupBy(gr => new { gr.ProductID, gr.ProductModel })
                .Select(result => result)
                .Select(s => new jk<decimal, string, long>(s.Sum(sd => sd.Quantity), s.Key.ProductModel, s.Key.ProductID)).ToList();

            System.Collections.Generic.List<TblAutoGenerateSerialDetail> SerialDetails = null;

            // The Tag is compared case-insensitively against the enum names.
            if (this.Tag.ToString().ToLower() != ObvaVo.Windows.Enumaration.Document_Type.VariziKala.ToString().ToLower())
            {
                if (this.Tag.ToString().ToLower() != ObvaVo.Windows.Enumaration.Document_Type.BargashtForush.ToString().ToLower())
                {
                    int intMaximumSerial = 0;
                    long lngSerialMainID = 0;


                    // The header's document number comes from the Vorod serial type and is also
                    // placed into the description text.
                    long lngDocumentNumber = clsPublic.MaxDocumentNumber(clsPublic.Serial_Type.Vorod);
                    var NewSerialObj = new TblSerialMain
                    {
                        StoreID = clsPublic.StoreId,
                        CustomerID = ucCustomerSelect1.TblCustomerInstance.CustomerID,
                        DocumentNumber = lngDocumentNumber,
                        OperationDate = mskDateSales.English_Date,
                        OperationSystemDateTime = DateTime.Now,
                        OperationTypeID = 1,
                        Recycle = 1,
                        Description = "تولید سریال به صورت اتوماتیک طی فاکتور خرید " + lngDocumentNumber.ToString()
                    };
                    // The header is submitted on its own before SerialMainID is read. The value
                    // read back is therefore the one stored on insert, and both the auto-generate
                    // header and every TblSerialDetail refer to it.
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.InsertOnSubmit(NewSerialObj);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

                    lngSerialMainID = NewSerialObj.SerialMainID;

                    // When editing a Forush invoice, the first existing auto-generate header and
                    // the first serial header for that invoice get Recycle = 2.
                    // LastSalePriceToCustomer treats only Recycle 1 as live. These changes are
                    // saved by the submit just below.
                    if (this.Tag.ToString().ToLower() == ObvaVo.Windows.Enumaration.Document_Type.Forush.ToString().ToLower())
                    {
                        if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAutoGenerateSerialMains.Where(i => i.InvoiceID == TblInvoiceForEditOrView.InvoiceID).FirstOrDefault() != null)
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAutoGenerateSerialMains.Where(i => i.InvoiceID == TblInvoiceForEditOrView.InvoiceID).FirstOrDefault().Recycle = 2;
                        if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.Where(i => i.InvoiceID == TblInvoiceForEditOrView.InvoiceID).FirstOrDefault() != null)
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.Where(i => i.InvoiceID == TblInvoiceForEditOrView.InvoiceID).FirstOrDefault().Recycle = 2;
                    }

                    // The new header is linked to lngInvoiceIDForPrint, which is the ID
                    // PrintGeneratedSerials falls back to for a new invoice.
                    var mySerialMainObj = new TblAutoGenerateSerialMain()
                    {
                        Recycle = 1,
                        SerialMainID = lngSerialMainID,
                        DateOfCreate = mskDateSales.English_Date,
                        InvoiceID = lngInvoiceIDForPrint
                    };
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAutoGenerateSerialMains.InsertOnSubmit(mySerialMainObj);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                    long lngAutoGenerateSerialMainID = mySerialMainObj.AutoGenerateSerialMainID;
                    SerialDetails = new System.Collections.Generic.List<TblAutoGenerateSerialDetail>();
                    foreach (var item in mylist)
                    {
                        intMaximumSerial = 0;
                        // Numbering continues per product per sales date. The starting point is
                        // the highest SeiralIndex among saved details for this product whose
                        // header has the same DateOfCreate, or zero if there are none.
                        var varxDetails = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAutoGenerateSerialDetails.Where(dt => dt.ProductID == item.ProductID && dt.TblAutoGenerateSerialMain.DateOfCreate == mskDateSales.English_Date).ToList();
                        if (varxDetails.Count() > 0)
                            intMaximumSerial = varxDetails.Max(m => m.SeiralIndex);
                        else
                            intMaximumSerial = 0;
                        // One serial is made for each unit of the summed quantity. For example,
                        // with an existing maximum of 7 and a total of 3, the indexes are 8, 9 and
                        // 10. A total of zero adds nothing.
                        for (int intCountDetail = 0; intCountDetail < item.TotalCount; intCountDetail++)
                        {
                            intMaximumSerial++;
                            int intFactoryID = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(pid => pid.ProductID == item.ProductID).FirstOrDefault().FactoryID;
                            // The serial is built as: model, then the factory's StoreCode padded
                            // to four digits, then the short date string without its first
                            // character, then the index padded to four digits. For example, model
                            // "X", store code 12 and index 8 give "X.0012.<date>.0008". The date
                            // part follows the current culture's short date format.
                            string strSerial = item.ProductModel + "." + clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories.Where(fid => fid.FactoryID == intFactoryID).FirstOrDefault().StoreCode.ToString().PadLeft(4, '0') + "." + mskDateSales.English_Date.ToShortDateString().Substring(1) + "." + intMaximumSerial.ToString().PadLeft(4, '0');
                            var newSerialDetailObj = new TblAutoGenerateSerialDetail()
                            {
                                AutoGenerateSerialMainID = lngAutoGenerateSerialMainID,
                                ProductID = item.ProductID,
                                SeiralIndex = intMaximumSerial,
                                SerialNumber = strSerial
                            };
                            // The local list is kept so the same serials can be copied into
                            // TblSerialDetail below. The inserted rows are not yet submitted, so a
                            // query would not find them.
                            SerialDetails.Add(newSerialDetailObj);
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAutoGenerateSerialDetails.InsertOnSubmit(newSerialDetailObj);
                        }
                    }
                    // Each generated serial is mirrored into TblSerialDetail under the serial
                    // header, with RepositoryID fixed at 1.
                    foreach (var item in SerialDetails)
                    {
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.InsertOnSubmit(new TblSerialDetail
                        {
                            ProductID = item.ProductID,
                            RepositoryID = 1,
                            SerialMainID = lngSerialMainID,
                            SerialNumber = item.SerialNumber
                        });
                    }
                    mySerialMainObj.SerialMainID = lngSerialMainID;
                    // This one submit writes all auto-generate detail rows and serial detail rows
                    // queued above.
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }
            }
        }
        /// <summary>
        /// Builds the report data from the saved auto-generate details, shows the BarcodeGenerate_1
        /// template, and then either disposes the form or resets it through the cancel handler,
        /// depending on clsOption.ClosFormAfterSaveData.
        /// </summary>
        private void PrintGeneratedSerials(object sender)
        {
            var InvoiceDetailsList = new System.Collections.Generic.List<InvoiceFactorDetailsForPrint>();
            var SerialList = new TblAutoGenerateSerialMain();
            // An invoice being edited or viewed is looked up by its own ID. A new one uses
            // lngInvoiceIDForPrint, the ID the generation step stored.
            if (TblInvoiceForEditOrView.InvoiceID != 0)
            {
                SerialList = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAutoGenerateSerialMains.Where(iid => iid.InvoiceID == TblInvoiceForEditOrView.InvoiceID).FirstOrDefault();
            }
            else
            {
                SerialList = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAutoGenerateSerialMains.Where(iid => iid.InvoiceID == lngInvoiceIDForPrint).FirstOrDefault();
            }
            // If no header is found, the detail list stays empty and the report is still shown
            // with the customer, salesman and invoice data.
            if (SerialList != null)
            {
                var details = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAutoGenerateSerialDetails.Where(aid => aid.AutoGenerateSerialMainID == SerialList.AutoGenerateSerialMainID).ToList();
                foreach (var item in details)
                {
                    // The report's ProductModel field is filled from the product's ProductSerial,
                    // and each detail row contributes one report line carrying its serial.
                    var sableProduct = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(pid => pid.ProductID == item.ProductID).FirstOrDefault();
                    InvoiceDetailsList.Add(new InvoiceFactorDetailsForPrint()
                    {
                        ProductID = item.ProductID,
                        ProductName = sableProduct.ProductName,
                        ProductModel = sableProduct.ProductSerial,
                        Seriales = item.SerialNumber
                    });
                }
            }

            var sableCustomer = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(cid => cid.CustomerID == ucCustomerSelect1.TblCustomerInstance.CustomerID).FirstOrDefault();
            // The salesman combo's SelectedValue is parsed as an int for the lookup.
            var sableSalesMan = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans.Where(sm => sm.SalesManID == int.Parse(cmbSalesMan.SelectedValue.ToString())).FirstOrDefault();
            // If the installer lookup finds no row, FirstOrDefault returns null and that null is
            // registered with the report as it is.
            int intInstallerId = ComboValueOrZero(cmbInstaller);
            var sableInstaller = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInstallers.Where(ii => ii.InstallerID == intInstallerId).FirstOrDefault();


            var report = new Stimulsoft.Report.StiReport();
            report.ResetRenderedState();
            report.Render(false);
            // The template is loaded from the Reports folder under the application's startup path.
            report.Load(Application.StartupPath + @"\Reports\BarcodeGenerate_1.mrt");

            // The name pairs registered here are the names the template binds its data sources to.
            report.RegBusinessObject("TblCustomer", "Customer", sableCustomer);
            report.RegBusinessObject("TblInstaller", "TblInstaller", sableInstaller);
            report.RegBusinessObject("TblSalesMan", "TblSalesMan", sableSalesMan);
            report.RegBusinessObject("TblInvoiceDetailsForPrint", "TblInvoiceDetailsForPrint", InvoiceDetailsList);
            report.RegBusinessObject("TblInvoice", "TblInvoice", clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(iId => iId.InvoiceID == lngInvoiceIDForPrint).FirstOrDefault());

            // Shop name, phone and address come from stored text options. The invoice date is
            // taken from the masked date box as the user sees it.
            var varShopingName = new Stimulsoft.Report.Dictionary.StiVariable("Header", "ShopingName", typeof(string), clsOption.OptionValueReturn("ShopingName", clsOption.Option_Type.Text), false);
            var varShopingTel = new Stimulsoft.Report.Dictionary.StiVariable("Header", "ShopingTel", typeof(string), clsOption.OptionValueReturn("ShopingTel", clsOption.Option_Type.Text), false);
            var varShopingAddress = new Stimulsoft.Report.Dictionary.StiVariable("Header", "ShopingAddress", typeof(string), clsOption.OptionValueReturn("ShopingAddress", clsOption.Option_Type.Text), false);
            var strInvoiceFooterMessage = new Stimulsoft.Report.Dictionary.StiVariable("Header", "InvoiceFooterMessage", typeof(string), clsOption.InvoiceFooterMessage, false);
            var strFactorDate = new Stimulsoft.Report.Dictionary.StiVariable("Header", "FactorDate", typeof(string), mskDateSales.Text, false);

            report.Dictionary.Variables.Add(strFactorDate);
            report.Dictionary.Variables.Add(varShopingName);
            report.Dictionary.Variables.Add(varShopingTel);
            report.Dictionary.Variables.Add(varShopingAddress);
            report.Dictionary.Variables.Add(strInvoiceFooterMessage);
            // The report is shown with this form as its owner, before the form is closed or reset
            // below.
            report.Show(this, true);

            if (clsOption.ClosFormAfterSaveData)
            {
                Dispose();
            }
            else
            {
                btnCancelJaltelin_Click(sender, null);
            }
        }
        private void ucProductSelect1_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        /// <summary>
        /// Returns the unit price from this customer's most recent live sale of the product, or 0
        /// when there is no customer, no such sale, or any query failure.
        /// </summary>
        private decimal LastSalePriceToCustomer(long lngProductID)
        {
            // Sale is the InvoiceType value that marks sale invoices in the query below.
            const byte Sale = 2;
            const byte Exist = 1;

            long lngCustomerID = 0;
            long lngExcludeInvoiceID = 0;

            TblCustomer oCustomer = ucCustomerSelect1.TblCustomerInstance;
            // A missing customer, or customer ID 0, ends the lookup with a price of 0.
            if (oCustomer == null || oCustomer.CustomerID == 0)
                return 0;
            lngCustomerID = oCustomer.CustomerID;

            // The rapid-sale customer (when rapid sales are enabled) and the online-sales customer
            // always get 0. If reading these options throws, the error is ignored and the lookup
            // goes on.
            try { if ((clsOption.EnabledRapidSales && lngCustomerID == clsOption.RapidSaleCustomerID) || lngCustomerID == clsOption.CustomerIDForOnlineSales) return 0; } catch (Exception) { }
            // The invoice currently being edited is excluded so its own lines are not returned as
            // the previous price. A new invoice excludes ID 0.
            lngExcludeInvoiceID = TblInvoiceForEditOrView != null ? TblInvoiceForEditOrView.InvoiceID : 0;

            // No matching row, or a null UnitPrice, falls through the ?? to 0. Any exception from
            // the query also returns 0.
            try
            {
                // Only sale invoices count; invoices that are not in the live state (Recycle 1) are
                // skipped. Invoices on the same date are ordered by the higher InvoiceID, so the
                // newest one wins.
                return Core.Db.Read(dtx =>
                    (from d in dtx.TblInvoiceDetails
                     join i in dtx.TblInvoices on d.InvoiceID equals i.InvoiceID
                     where i.CustomerID == lngCustomerID
                     && i.InvoiceType == Sale
                     && i.Recycle == 1
                     && d.ProductID == lngProductID
                     && i.InvoiceID != lngExcludeInvoiceID
                     orderby i.InvoiceDate descending, i.InvoiceID descending
                     select d).Take(1).FirstOrDefault()?.UnitPrice) ?? 0.00m;
            }
            catch (Exception) { return 0.00m; }
        }
    }
}
