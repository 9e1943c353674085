/*
 * Exports invoices in a chosen date range from this program's database into a user-chosen Access
 * (Jet) file. button1_Click stores the file path in strTTMSFileName, and cmbFasl sets the date
 * range. The load and province handlers fill the province and city lists, whose selected codes go
 * into every written row. btnTransmitData_Click checks the path and threshold, saves a changed
 * threshold, builds one flattened row per invoice line and shows counts and sums. It then writes
 * lines of invoices above clsOption.SarJamAmount one by one and folds smaller invoices into one
 * aggregate row per table; a successful run clears the stored path.
 */
using ADODB;
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using Telerik.WinControls.UI;
using BellaVan.Core;

namespace BellaVan.Definition
{
    public partial class frmTaxOffline : frmJaltelin
    {
        /// <summary>
        /// Path of the chosen file, shared by button1_Click, GetData and btnTransmitData_Click;
        /// both GetData and the export stop with a warning while it is null or empty, and a
        /// successful export sets it back to null.
        /// </summary>
        string strTTMSFileName;
        public frmTaxOffline()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows an open dialog, stores the chosen path the way button1_Click does, then reads
        /// SampleTable from that file through Jet OLE DB into a DataSet table named "employees".
        /// The connection is opened outside the try, so a failure to open reaches the caller, while
        /// a failed Fill only shows a message and returns the DataSet as far as it was filled.
        /// </summary>
        private DataSet GetData(string selectCommand)
        {
            var dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.ShowDialog();
            if (dialog.FileName == null)
            {
                lblFileMessage.Text = "بانک اطلاعاتی بار گذاری نشده است.";
                lblFileMessage.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                lblFileMessage.Text = "بانک اطلاعاتی بار گذاری شد.";
                lblFileMessage.ForeColor = System.Drawing.Color.Green;
                strTTMSFileName = dialog.FileName;
                lblTtmsPath.Text = strTTMSFileName + @" : مسیر فایل"; 
            }
           
            // Only this check ends the method early; with no usable path the caller gets null
            // instead of a DataSet.
            if (string.IsNullOrEmpty(strTTMSFileName))
            {
                AppMessageBox.Show("فایل TTMS انتخاب نشده است.", "اخطار...", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return null;
            }
            var path = strTTMSFileName;
            DataSet data = new DataSet();
            string sql = "select * from SampleTable";

            OleDbConnection aConn = new OleDbConnection();
            OleDbDataAdapter adp = new OleDbDataAdapter(sql, aConn);
            // Engine Type=5 with Provider=Microsoft.Jet.OLEDB.4.0 opens the file as a Jet 4.0
            // database, and Mode=Share Deny None lets other programs keep it open;
            // btnTransmitData_Click builds the identical string for its writes.
            string connString = "Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;Jet OLEDB:Database Locking Mode=1;";
            connString += "Data Source=" + path + ";";
            connString += "Jet OLEDB:Engine Type=5;Provider=Microsoft.Jet.OLEDB.4.0;Jet OLEDB:System database=;";
            connString += "Jet OLEDB:SFP=False;persist security info=False;Extended Properties=;Mode=Share Deny None;Jet OLEDB:Encrypt Database=False;Jet OLEDB:Create System Database=False;Jet OLEDB:Don't Copy Locale on Compact=False;Jet OLEDB:Compact Without Replica Repair=False;User ID=Admin;Jet OLEDB:Global Bulk Transactions=1";
            aConn.ConnectionString = connString;
            aConn.Open();
            try
            {
                adp.Fill(data, "employees");
            }
            catch (Exception)
            {
                AppMessageBox.Show("This thing is empty! (probably)");

            }
            // The connection is closed whether or not Fill succeeded, since the catch above does
            // not leave the method.
            aConn.Close();
            return data;
        }

        /// <summary>
        /// Season index 0 to 3 picks months 01–03, 04–06, 07–09 or 10–12 of the year taken from the
        /// first four characters of today's short date, so that year comes from the current
        /// culture's calendar and date pattern. The first two seasons end on day 31 and the last
        /// two on day 30. For example, if today's short date starts with "1402", index 2 sets
        /// fromDate.Text to "1402" + "07/01" and toDate.Text to "1402" + "09/30".
        /// </summary>
        private void cmbFasl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbFasl.SelectedIndex == 0)
            {
                fromDate.Text = DateTime.Now.ToShortDateString().Substring(0, 4) + "01/01";
                toDate.Text = DateTime.Now.ToShortDateString().Substring(0, 4) + "03/31";
            }
            else if (cmbFasl.SelectedIndex == 1)
            {
                fromDate.Text = DateTime.Now.ToShortDateString().Substring(0, 4) + "04/01";
                toDate.Text = DateTime.Now.ToShortDateString().Substring(0, 4) + "06/31";
            }
            else if (cmbFasl.SelectedIndex == 2)
            {
                fromDate.Text = DateTime.Now.ToShortDateString().Substring(0, 4) + "07/01";
                toDate.Text = DateTime.Now.ToShortDateString().Substring(0, 4) + "09/30";
            }
            else if (cmbFasl.SelectedIndex == 3)
            {
                fromDate.Text = DateTime.Now.ToShortDateString().Substring(0, 4) + "10/01";
                toDate.Text = DateTime.Now.ToShortDateString().Substring(0, 4) + "12/30";
            }
            // The export reads English_Date, not Text, so these two parses are what carry the
            // season into the query. DateTime.Parse uses the current culture and throws
            // FormatException if it cannot read the masked text. With index -1 no branch runs and
            // the existing texts are parsed again.
            fromDate.English_Date = DateTime.Parse(fromDate.Text);
            toDate.English_Date = DateTime.Parse(toDate.Text);
        }

        /// <summary>
        /// Runs as one pass with no surrounding try: each recordset Update writes its row to the
        /// file at once, so an exception part-way leaves the rows already written in the file and
        /// skips the closing steps and the success message at the end.
        /// </summary>
        private void btnTransmitData_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(strTTMSFileName))
            {
                AppMessageBox.Show("فایل TTMS انتخاب نشده است.", "اخطار...", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }
            // The text is parsed with decimal.Parse just below, so it must hold a number the
            // current culture can read; an empty box or a plain "0" is stopped here first.
            if (string.IsNullOrEmpty(txtMablagheHadeNesab.Text) || txtMablagheHadeNesab.Text == "0")
            {
                AppMessageBox.Show("10٪ حد نصاب تجمیع وارد نشده است.", "اخطار...", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }

            // When the typed threshold differs from clsOption.SarJamAmount, the TblOptions row
            // named SarJamAmount is updated and submitted, then Db.ResetShared is called. Every
            // threshold comparison further down reads clsOption.SarJamAmount, not the typed text.
            // If no such row exists, FirstOrDefault returns null and the assignment throws
            // NullReferenceException.
            if (clsOption.SarJamAmount != decimal.Parse(txtMablagheHadeNesab.Text.ToString()))
            {
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "SarJamAmount").FirstOrDefault().OptionValueNumber = decimal.Parse(txtMablagheHadeNesab.Text.ToString());
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                BellaVan.Core.Db.ResetShared();
            }

            // The time part is dropped, so both bounds are midnight and the range is compared
            // inclusively. With no season chosen both are the empty date (formatting it in the
            // Persian calendar threw), and nothing is found.
            var dt1 = fromDate.English_Date.Date;
            var dt2 = toDate.English_Date.Date;


            // Invoices inside the inclusive range whose Recycle equals 1 are loaded, ordered by
            // InvoiceID; the byte local holds that 1 for the query.
            BellaVanRepositorydbmlDataContext dbm = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            byte exist = 1;
            var invoices = dbm.TblInvoices.Where(inv => inv.InvoiceDate >= dt1 && inv.InvoiceDate <= dt2 && inv.Recycle == exist).OrderBy(inv => inv.InvoiceID).ToList();

            // Details are loaded with the same date and Recycle filter, applied through a join to
            // their invoices, then projected back to detail rows ordered by InvoiceDetailsID. Both
            // lists are materialized with ToList, so the next join runs in memory.
            var detailsss = dbm.TblInvoiceDetails
                               .Join(dbm.TblInvoices,
                                     det => det.InvoiceID,
                                     inv => inv.InvoiceID,
                                     (det, inv) => new { det, inv })
                               .Where(ln => ln.inv.InvoiceDate >= dt1 && ln.inv.InvoiceDate <= dt2 && ln.inv.Recycle == exist)
                               .OrderBy(det => det.det.InvoiceDetailsID)
                               .Select(ln => ln.det).ToList();

            // Joins both lists on InvoiceID, one row per invoice line; with chkOnlyWithTax checked
            // only TaxPercent above zero passes, otherwise any non-negative TaxPercent. For
            // TotalAmount 1,000,000, DiscountAmount 100,000, TotalAmountTaxDiscount 981,000,
            // TaxPercent 6 and TaxCityPercent 3: TotalAmountAfterDiscount is 900,000, TaxAmount is
            // 981,000 − 900,000 = 81,000, the TaxPercent field holds the amount 900,000 × 6 / 100
            // = 54,000, and TaxCityAmount is 27,000. Empty invoice fields fall back to the
            // customer's; Tel, PostalCod and CustomerCodes also fall back on "0".
            var dataDetails = (from invoice in invoices
                               join invoiceDetails in detailsss on invoice.InvoiceID equals invoiceDetails.InvoiceID
                               select new { invoice, invoiceDetails }).Where(a => a.invoice.InvoiceDate >= dt1 && a.invoice.InvoiceDate <= dt2 && a.invoice.Recycle == 1 && (chkOnlyWithTax.Checked ? a.invoiceDetails.TaxPercent > 0 : a.invoiceDetails.TaxPercent >= 0)).Select(a => new
                               {
                                   InvoiceID = a.invoiceDetails.InvoiceID,
                                   FactorTotalAmount = a.invoice.TotalAmount,
                                   DocumentNumber = a.invoice.DocumentNumber,
                                   InvoiceType = a.invoice.InvoiceType,//نوع فاکتور 1 خرید 2فروش
                                   BuyeFactorID = a.invoice.DocumentNumber,
                                   ProductCod = a.invoiceDetails.TblProduct.ProductCod,
                                   ProductFactoryType = a.invoiceDetails.TblProduct.ProductFactoryType,
                                   ProductTypeID = a.invoiceDetails.TblProduct.ProductTypeID,
                                   ProductName = a.invoiceDetails.TblProduct.ProductName,
                                   Count = a.invoiceDetails.Quantity,
                                   AmountBeforeDiscount = (double)a.invoiceDetails.TotalAmount,
                                   Price = (double)a.invoiceDetails.UnitPrice,
                                   ProductSerial = a.invoiceDetails.TblProduct.ProductSerial,
                                   ProductID = a.invoiceDetails.TblProduct.ProductID,
                                   DiscountAmount = (double)a.invoiceDetails.DiscountAmount,
                                   TotalAmountAfterDiscount = (double)a.invoiceDetails.TotalAmount - (double)a.invoiceDetails.DiscountAmount,
                                   TaxAmount = ((double)a.invoiceDetails.TotalAmountTaxDiscount - ((double)a.invoiceDetails.TotalAmount - (double)a.invoiceDetails.DiscountAmount)),
                                   TotalAmountAfterTaxAndDiscount = (double)a.invoiceDetails.TotalAmountTaxDiscount,
                                   PerShechatame = a.invoiceDetails.TblProduct.TblUnit.UnitName,
                                   TaxPercent = ((((double)a.invoiceDetails.TotalAmount) - (double)a.invoiceDetails.DiscountAmount) * (double)a.invoiceDetails.TaxPercent / 100),
                                   TaxCityAmount = ((((double)a.invoiceDetails.TotalAmount) - (double)a.invoiceDetails.DiscountAmount) * (double)a.invoiceDetails.TaxCityPercent / 100),
                                   Address = !string.IsNullOrEmpty(a.invoice.Address) ? a.invoice.Address : a.invoice.TblCustomer.CustomerAddress,
                                   NationalCod = (chkIfCustomerCodesIsExitNationalCodNotSave.Checked && ((!string.IsNullOrEmpty(a.invoice.CustomerCodes) && a.invoice.CustomerCodes != "0") || (!string.IsNullOrEmpty(a.invoice.TblCustomer.Codes) && a.invoice.TblCustomer.Codes != "0"))) ? "0" : a.invoice.NationalCod != null && !string.IsNullOrEmpty(a.invoice.NationalCod) && a.invoice.NationalCod != "0" ? a.invoice.NationalCod : !string.IsNullOrEmpty(a.invoice.TblCustomer.CustomerNationalCod) ? a.invoice.TblCustomer.CustomerNationalCod : "0",
                                   CustomerCodes = (!string.IsNullOrEmpty(a.invoice.CustomerCodes) && a.invoice.CustomerCodes != "0") ? a.invoice.CustomerCodes : a.invoice.TblCustomer.Codes,
                                   Tel = !string.IsNullOrEmpty(a.invoice.Tel) && a.invoice.Tel != "0" ? a.invoice.Tel : a.invoice.TblCustomer.CustomerTel,
                                   CustomerName = !string.IsNullOrEmpty(a.invoice.CustomerName) ? a.invoice.CustomerName : a.invoice.TblCustomer.CustomerName,
                                   CustomerType = a.invoice.TblCustomer.CustomerTypeCode,
                                   PostalCod = !string.IsNullOrEmpty(a.invoice.PostalCod) && a.invoice.PostalCod != "0" ? a.invoice.PostalCod : a.invoice.TblCustomer.CustomerPostalCod,
                                   TarikheFactor = a.invoice.InvoiceDate,
                                   CCustomerType = a.invoice.TblCustomer.CustomerType
                               }).ToList();

            // This filter runs after the projection, so a line passes when either the invoice or
            // its customer supplies an address.
            if (chkOnlyWithAddress.Checked)
            {
                dataDetails = dataDetails.Where(od => !string.IsNullOrEmpty(od.Address)).ToList();
            }

            // With nothing left, the method returns before any label is updated or the file is
            // touched, so the labels keep the figures of the previous run.
            if (dataDetails.Count() == 0)
            {
                AppMessageBox.Show("هیچ اطلاعاتی جهت ارسال با فیلتر وارد شده پیدا نشد.", "پیغام سیستم", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }
            // The purchase count is the number of purchase lines (InvoiceType 1), while the sales
            // count is the number of distinct DocumentNumber values among sales lines (InvoiceType
            // 2). A three-line sales invoice therefore counts once, and a three-line purchase
            // invoice counts three times.
            lblBuyeFactorCount.Text = dataDetails.Where(fb => fb.InvoiceType == 1).Count().ToString();
            lblSalesFactorCount.Text = dataDetails.Where(fb => fb.InvoiceType == 2).Select(sl => sl.DocumentNumber).Distinct().Count().ToString();

            // Lines whose NationalCod is empty or "0" count here. The count is refreshed only when
            // that checkbox is checked, while the matching sum below is refreshed on every run.
            if (chkSaveFactorInEmtenaInNationalCodNotExit.Checked)
            {
                lblEmtenaeCount.Text = dataDetails.Where(fb => fb.InvoiceType == 2 && (string.IsNullOrEmpty(fb.NationalCod) || fb.NationalCod == "0")).Select(sl => sl.DocumentNumber).Distinct().Count().ToString();

            }

            // Each sum adds TotalAmountAfterTaxAndDiscount over all lines of that type, regardless
            // of the threshold, and prints the double with default formatting.
            lblBuyeFactorSum.Text = dataDetails.Where(fb => fb.InvoiceType == 1).Sum(sm => sm.TotalAmountAfterTaxAndDiscount).ToString();
            lblSalesFactorSum.Text = dataDetails.Where(fb => fb.InvoiceType == 2).Sum(sm => sm.TotalAmountAfterTaxAndDiscount).ToString();
            lblEmtenaeFactorSum.Text = dataDetails.Where(fb => fb.InvoiceType == 2 && (string.IsNullOrEmpty(fb.NationalCod) || fb.NationalCod == "0")).Sum(sm => sm.TotalAmountAfterTaxAndDiscount).ToString();

            //خرید فروش و امتناع هر سه به مشخصات خرید فروش امتناع نگاشت شده 
            string connString = "Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;Jet OLEDB:Database Locking Mode=1;";
            // Same Jet connection string as in GetData, pointed at the chosen file.
            connString += "Data Source=" + strTTMSFileName + ";";
            connString += "Jet OLEDB:Engine Type=5;Provider=Microsoft.Jet.OLEDB.4.0;Jet OLEDB:System database=;";
            connString += "Jet OLEDB:SFP=False;persist security info=False;Extended Properties=;Mode=Share Deny None;Jet OLEDB:Encrypt Database=False;Jet OLEDB:Create System Database=False;Jet OLEDB:Don't Copy Locale on Compact=False;Jet OLEDB:Compact Without Replica Repair=False;User ID=Admin;Jet OLEDB:Global Bulk Transactions=1";

            ADODB.Connection connection = new ADODB.Connection();
            // All rows are written through this ADODB connection, which is opened with the Jet
            // connection string built above. It is opened first: without the Access (Jet OLE DB)
            // driver the export stops here and says so (Windows' error dialog did; Mono's closes
            // the program), and Mono, which has no OleDb, never makes the
            // OleDbConnection below (its constructor throws and its finalizer ends the program).
            try { connection.Open(connString); }
            catch (Exception ex)
            {
                AppMessageBox.Show("فایل TTMS نوشته نشد.\n" + ex.Message, "اخطار...", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }

            // aConn and cmd are built on the same string, but the rows below are written only
            // through the ADODB recordsets on connection; aConn is closed at the end of the
            // method.
            OleDbConnection aConn = new OleDbConnection();
            aConn.ConnectionString = connString;

            OleDbCommand cmd = new OleDbCommand();
            cmd.Connection = aConn;
            // total_number counts the lines of above-threshold invoices that the loop visits.
            var total_number = 0;
            var today = DateTime.Now;

            // The recordsets start closed (State 0). Each is opened when its table gets its first
            // row and then stays open, so later rows are appended through the same cursor. State 1
            // marks an open one when they are closed at the end.
            var RecordSetSalesFactors = new ADODB.Recordset();
            var RecordSetBuyeFactors = new ADODB.Recordset();
            var RecordSetEmtenaeFactors = new ADODB.Recordset();

            // Only lines of invoices whose total exceeds the threshold are written one by one.
            // With a threshold of 10,000,000, every line of a 12,000,000 invoice is written here,
            // while an 8,000,000 invoice is left to the aggregate rows after the loop.
            foreach (var result in dataDetails.Where(it => it.FactorTotalAmount > clsOption.SarJamAmount))
            {
                total_number++;


                // A sales line goes to Emtenae_Detail instead of Foroush_Detail only when this
                // checkbox is checked, its NationalCod is empty or "0", and its own after-discount
                // amount exceeds the threshold; continue then skips the sales row. NationalCod is
                // "0" when neither invoice nor customer has a usable national code. It is also "0"
                // whenever chkIfCustomerCodesIsExitNationalCodNotSave is checked and the invoice
                // or customer has a CustomerCodes or Codes value other than empty or "0".
                if (chkSaveFactorInEmtenaInNationalCodNotExit.Checked && result.InvoiceType == 2)
                {

                    if (string.IsNullOrEmpty(result.NationalCod) || result.NationalCod == "0")
                    {

                        // A line at or below the threshold falls through to an ordinary sales row
                        // even without a national code.
                        if (result.TotalAmountAfterDiscount > (double)clsOption.SarJamAmount)
                        {
                            RecordSetEmtenaeFactors.Open("Emtenae_Detail", connection, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic);
                            if (RecordSetEmtenaeFactors.State == 0)
                            {
                                RecordSetEmtenaeFactors.Open("Emtenae_Detail", connection, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic);
                            }

                            RecordSetEmtenaeFactors.AddNew();

                            // KharidDate receives the invoice date as short-date text in the
                            // current culture, not as a date value.
                            RecordSetEmtenaeFactors.Fields["KharidDate"].Value = result.TarikheFactor.ToShortDateString();
                            RecordSetEmtenaeFactors.Fields["KalaKhadamatName"].Value = result.ProductName;
                            RecordSetEmtenaeFactors.Fields["BargashtType"].Value = false;
                            // Money fields are rounded with Math.Round, which sends midpoints to
                            // the even number, so 81,000.5 becomes 81,000 and 81,001.5 becomes
                            // 81,002. The result then goes to text, loses any comma or Arabic
                            // comma characters and is parsed back to Int64. This line goes through
                            // Int64 before the text step; the other money fields parse the rounded
                            // double's text directly.
                            RecordSetEmtenaeFactors.Fields["KharidPrice"].Value = Convert.ToInt64(long.Parse(Convert.ToInt64(Math.Round(result.TotalAmountAfterDiscount)).ToString().Replace(",", "").Replace("،", "")));
                            RecordSetEmtenaeFactors.Fields["MaliatArzeshAfzoodeh"].Value = Convert.ToInt64(Math.Round(result.TaxAmount).ToString().Replace(",", "").Replace("،", ""));
                            RecordSetEmtenaeFactors.Fields["AvarezArzeshAfzoodeh"].Value = Convert.ToInt64(Math.Round(result.TaxCityAmount).ToString().Replace(",", "").Replace("،", ""));
                            // Refusal rows always carry HCKharidarTypeCode 1 and a zero Takhfif,
                            // unlike sales rows, which take the customer's CustomerTypeCode.
                            RecordSetEmtenaeFactors.Fields["HCKharidarTypeCode"].Value = (byte)1;
                            RecordSetEmtenaeFactors.Fields["KharidarAddress"].Value = !string.IsNullOrEmpty(result.Address) ? result.Address.ToString() : "";
                            RecordSetEmtenaeFactors.Fields["KharidarName"].Value = result.CustomerName;
                            // StateCode and CityCode come from the province and city lists on
                            // every row, so both need a selection; SelectedValue.ToString() throws
                            // NullReferenceException otherwise.
                            RecordSetEmtenaeFactors.Fields["StateCode"].Value = cmbOstanName.SelectedValue.ToString();
                            RecordSetEmtenaeFactors.Fields["CityCode"].Value = cmbCityName.SelectedValue.ToString();
                            RecordSetEmtenaeFactors.Fields["Takhfif"].Value = 0;
                            RecordSetEmtenaeFactors.Update();

                            continue;
                        }
                    }
                }

                if (result.InvoiceType == 2)
                {

                    // The first sales row opens Foroush_Detail; later sales rows and the sales
                    // aggregate reuse the open recordset.
                    if (RecordSetSalesFactors.State == 0)
                    {
                        RecordSetSalesFactors.Open("Foroush_Detail", connection, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic);
                    }

                    RecordSetSalesFactors.AddNew();

                    RecordSetSalesFactors.Fields["KalaKhadamatName"].Value = result.ProductName;
                    RecordSetSalesFactors.Fields["KalaCode"].Value = result.ProductCod;
                    RecordSetSalesFactors.Fields["BargashtType"].Value = false;
                    RecordSetSalesFactors.Fields["Price"].Value = Convert.ToInt64(Math.Round(result.TotalAmountAfterDiscount).ToString().Replace(",", "").Replace("،", ""));
                    RecordSetSalesFactors.Fields["MaliatArzeshAfzoodeh"].Value = Convert.ToInt64(Math.Round(result.TaxAmount).ToString().Replace(",", "").Replace("،", ""));
                    RecordSetSalesFactors.Fields["AvarezArzeshAfzoodeh"].Value = Convert.ToInt64(Math.Round(result.TaxCityAmount).ToString().Replace(",", "").Replace("،", ""));
                    // HCKharidarTypeCode takes the customer's CustomerTypeCode, while
                    // HCKharidarType1Code is fixed at 2 for sales; purchase rows put 1 in the
                    // matching HCForoushandeType1Code.
                    RecordSetSalesFactors.Fields["HCKharidarTypeCode"].Value = result.CustomerType;
                    RecordSetSalesFactors.Fields["KharidarPostCode"].Value = !string.IsNullOrEmpty(result.PostalCod) ? result.PostalCod.ToString() : "";
                    // Every sales row gets the fixed text "021" here, and purchase rows get the
                    // same value in ForoushandePerCityCode.
                    RecordSetSalesFactors.Fields["KharidarPerCityCode"].Value = "021";
                    RecordSetSalesFactors.Fields["KharidarTell"].Value = !string.IsNullOrEmpty(result.Tel) ? result.Tel.ToString() : "";
                    RecordSetSalesFactors.Fields["KharidarAddress"].Value = !string.IsNullOrEmpty(result.Address) ? result.Address.ToString() : "";
                    RecordSetSalesFactors.Fields["KharidarName"].Value = result.CustomerName;
                    RecordSetSalesFactors.Fields["KharidarLastNameSherkatName"].Value = result.CustomerName;
                    RecordSetSalesFactors.Fields["KharidarEconomicNO"].Value = !string.IsNullOrEmpty(result.CustomerCodes) ? result.CustomerCodes.ToString() : "";
                    // NationalCod is never null here, because each branch of the projection ends
                    // in a non-empty value or "0".
                    RecordSetSalesFactors.Fields["KharidarNationalCode"].Value = result.NationalCod.ToString();
                    RecordSetSalesFactors.Fields["HCKharidarType1Code"].Value = (byte)2;
                    RecordSetSalesFactors.Fields["StateCode"].Value = cmbOstanName.SelectedValue.ToString();
                    RecordSetSalesFactors.Fields["CityCode"].Value = cmbCityName.SelectedValue.ToString();
                    // Sarjam 0 marks a row for a single invoice line; the aggregate rows after the
                    // loop use -1.
                    RecordSetSalesFactors.Fields["Sarjam"].Value = (byte)0;
                    RecordSetSalesFactors.Fields["Takhfif"].Value = (byte)0;


                    RecordSetSalesFactors.Update();
                }
                else if (result.InvoiceType == 1)
                {
                    if (RecordSetBuyeFactors.State == 0)
                    {
                        // The first purchase row opens kharid_Detail, and later purchase rows
                        // reuse it.
                        RecordSetBuyeFactors.Open("kharid_Detail", connection, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic);
                    }

                    RecordSetBuyeFactors.AddNew();

                    RecordSetBuyeFactors.Fields["KalaKhadamatName"].Value = result.ProductName;
                    RecordSetBuyeFactors.Fields["KalaCode"].Value = result.ProductCod;
                    RecordSetBuyeFactors.Fields["BargashtType"].Value = false;
                    RecordSetBuyeFactors.Fields["Price"].Value = Convert.ToInt64(Math.Round(result.TotalAmountAfterDiscount).ToString().Replace(",", "").Replace("،", ""));
                    RecordSetBuyeFactors.Fields["MaliatArzeshAfzoodeh"].Value = Convert.ToInt64(Math.Round(result.TaxAmount).ToString().Replace(",", "").Replace("،", ""));
                    RecordSetBuyeFactors.Fields["AvarezArzeshAfzoodeh"].Value = Convert.ToInt64(Math.Round(result.TaxCityAmount).ToString().Replace(",", "").Replace("،", ""));
                    RecordSetBuyeFactors.Fields["ForoushandePostCode"].Value = !string.IsNullOrEmpty(result.PostalCod) ? result.PostalCod.ToString() : "";
                    RecordSetBuyeFactors.Fields["ForoushandePerCityCode"].Value = "021";
                    RecordSetBuyeFactors.Fields["ForoushandeTell"].Value = !string.IsNullOrEmpty(result.Tel) ? result.Tel.ToString() : "";
                    // Only purchase rows shorten the address, to its first 69 characters; sales
                    // and refusal rows write it whole.
                    RecordSetBuyeFactors.Fields["ForoushandeAddress"].Value = !string.IsNullOrEmpty(result.Address) ? (result.Address.Length > 69 ? result.Address.ToString().Substring(0, 69) : result.Address.ToString()) : "";
                    RecordSetBuyeFactors.Fields["ForoushandeName"].Value = result.CustomerName;
                    RecordSetBuyeFactors.Fields["ForoushandeLastNameSherkatName"].Value = result.CustomerName;
                    RecordSetBuyeFactors.Fields["ForoushandeEconomicNO"].Value = !string.IsNullOrEmpty(result.CustomerCodes) ? result.CustomerCodes.ToString() : "";
                    RecordSetBuyeFactors.Fields["ForoushandeNationalCode"].Value = result.NationalCod.ToString();
                    // The customer's CustomerTypeCode goes here, the same value sales rows put in
                    // HCKharidarTypeCode.
                    RecordSetBuyeFactors.Fields["HCForoushandeTypeCode"].Value = result.CustomerType;
                    RecordSetBuyeFactors.Fields["HCForoushandeType1Code"].Value = (byte)1;
                    RecordSetBuyeFactors.Fields["StateCode"].Value = cmbOstanName.SelectedValue.ToString();
                    RecordSetBuyeFactors.Fields["CityCode"].Value = cmbCityName.SelectedValue.ToString();
                    RecordSetBuyeFactors.Fields["Sarjam"].Value = (byte)0;
                    RecordSetBuyeFactors.Fields["Takhfif"].Value = (byte)0;


                    RecordSetBuyeFactors.Update();
                }
            }

            // Builds the purchase aggregate price. Grouping on the anonymous (InvoiceID,
            // FactorTotalAmount) pair compares by value, so each invoice appears once however many
            // lines it has, and totals at or below the threshold are summed. With a threshold of
            // 10,000,000, invoice A at 3,000,000 with three lines and invoice B at 4,000,000 with
            // one line give 7,000,000. A 12,000,000 invoice, already written line by line, is left
            // out.
            var SumTaxAmountAfterTaxAndDiscountGroupedBDocumentNumber = dataDetails.Where(result => result.InvoiceType == 1).Select(result => new { result.InvoiceID, result.FactorTotalAmount })
                         .GroupBy(grpTax => grpTax)
                         .Select(grpTax => grpTax)
                         .Where(wh => wh.Key.FactorTotalAmount <= clsOption.SarJamAmount).Sum(sm => sm.Key.FactorTotalAmount);


            // The sales aggregate price is built the same way from distinct sales invoices at or
            // below the threshold.
            var SumPriceAfterTaxAndDiscountGroupedBDocumentNumber = dataDetails.Where(result => result.InvoiceType == 2).Select(result => new { result.InvoiceID, result.FactorTotalAmount })
                         .GroupBy(grpTax => grpTax)
                         .Select(grpTax => grpTax)
                         .Where(wh => wh.Key.FactorTotalAmount <= clsOption.SarJamAmount).Sum(sm => sm.Key.FactorTotalAmount); ;


            // These tax and city-tax sums add per-line amounts and pick lines by each line's own
            // TotalAmountAfterDiscount at or below the threshold, not by the invoice total used
            // for the two price sums above.
            var SumDetailsEmtenaeAmountAfterTaxAndDiscount = dataDetails.Where(it => it.InvoiceType == 2 && it.TotalAmountAfterDiscount <= (double)clsOption.SarJamAmount).Sum(sm => sm.TaxAmount);

            var SumDetailsEmtenaeAmountCityAfterTaxAndDiscount = dataDetails.Where(it => it.InvoiceType == 2 && it.TotalAmountAfterDiscount <= (double)clsOption.SarJamAmount).Sum(sm => sm.TaxCityAmount);

            var SumDetailsKharidAmountAfterTaxAndDiscount = dataDetails.Where(it => it.InvoiceType == 1 && it.TotalAmountAfterDiscount <= (double)clsOption.SarJamAmount).Sum(sm => sm.TaxAmount);

            var SumDetailsKharidAmountCityAfterTaxAndDiscount = dataDetails.Where(it => it.InvoiceType == 1 && it.TotalAmountAfterDiscount <= (double)clsOption.SarJamAmount).Sum(sm => sm.TaxCityAmount);

            // The block runs when either price sum is non-zero, and each table gets its aggregate
            // row only when its own sum is non-zero. A range holding only above-threshold invoices
            // therefore writes no aggregate rows.
            if (SumTaxAmountAfterTaxAndDiscountGroupedBDocumentNumber != decimal.Zero || SumPriceAfterTaxAndDiscountGroupedBDocumentNumber != decimal.Zero)
            {
                if (SumPriceAfterTaxAndDiscountGroupedBDocumentNumber != decimal.Zero)
                {
                    if (RecordSetSalesFactors.State == 0)
                    {
                        RecordSetSalesFactors.Open("Foroush_Detail", connection, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic);
                    }

                    // The sales aggregate leaves the buyer fields empty, carries the fixed text
                    // سرجمع in KharidarLastNameSherkatName and sets Sarjam to -1, which sets it
                    // apart from the line rows written with 0.
                    RecordSetSalesFactors.AddNew();

                    RecordSetSalesFactors.Fields["KalaKhadamatName"].Value = "";
                    RecordSetSalesFactors.Fields["KalaCode"].Value = 0;
                    RecordSetSalesFactors.Fields["BargashtType"].Value = false;
                    // Price takes the invoice-total sum, while the two tax fields take the
                    // per-line tax sums for sales.
                    RecordSetSalesFactors.Fields["Price"].Value = Convert.ToInt64(Math.Round(SumPriceAfterTaxAndDiscountGroupedBDocumentNumber).ToString().Replace(",", "").Replace("،", ""));
                    RecordSetSalesFactors.Fields["MaliatArzeshAfzoodeh"].Value = Convert.ToInt64(Math.Round(SumDetailsEmtenaeAmountAfterTaxAndDiscount).ToString().Replace(",", "").Replace("،", ""));
                    RecordSetSalesFactors.Fields["AvarezArzeshAfzoodeh"].Value = Convert.ToInt64(Math.Round(SumDetailsEmtenaeAmountCityAfterTaxAndDiscount).ToString().Replace(",", "").Replace("،", ""));
                    RecordSetSalesFactors.Fields["HCKharidarTypeCode"].Value = 0;
                    RecordSetSalesFactors.Fields["KharidarPostCode"].Value = "";
                    RecordSetSalesFactors.Fields["KharidarPerCityCode"].Value = "";
                    RecordSetSalesFactors.Fields["KharidarTell"].Value = "";
                    RecordSetSalesFactors.Fields["KharidarAddress"].Value = "";
                    RecordSetSalesFactors.Fields["KharidarName"].Value = "";
                    RecordSetSalesFactors.Fields["KharidarLastNameSherkatName"].Value = "سرجمع";
                    RecordSetSalesFactors.Fields["KharidarEconomicNO"].Value = "";
                    RecordSetSalesFactors.Fields["KharidarNationalCode"].Value = "";
                    RecordSetSalesFactors.Fields["HCKharidarType1Code"].Value = 0;
                    RecordSetSalesFactors.Fields["StateCode"].Value = cmbOstanName.SelectedValue.ToString();
                    RecordSetSalesFactors.Fields["CityCode"].Value = cmbCityName.SelectedValue.ToString();
                    RecordSetSalesFactors.Fields["Sarjam"].Value = -1;
                    RecordSetSalesFactors.Fields["Takhfif"].Value = (byte)0;

                    RecordSetSalesFactors.Update();

                }
                if (SumTaxAmountAfterTaxAndDiscountGroupedBDocumentNumber != decimal.Zero)
                {


                    // The purchase aggregate can be the first purchase row of the run, so the
                    // recordset is opened here if the loop never opened it.
                    if (RecordSetBuyeFactors.State == 0)
                    {
                        RecordSetBuyeFactors.Open("Kharid_Detail", connection, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic);
                    }

                    RecordSetBuyeFactors.AddNew();

                    RecordSetBuyeFactors.Fields["KalaKhadamatName"].Value = "";
                    RecordSetBuyeFactors.Fields["KalaCode"].Value = 0;
                    RecordSetBuyeFactors.Fields["BargashtType"].Value = false;
                    // As on the sales side, Price is the summed invoice totals and the tax fields
                    // are the per-line purchase tax sums.
                    RecordSetBuyeFactors.Fields["Price"].Value = Convert.ToInt64(Math.Round(SumTaxAmountAfterTaxAndDiscountGroupedBDocumentNumber).ToString().Replace(",", "").Replace("،", ""));
                    RecordSetBuyeFactors.Fields["MaliatArzeshAfzoodeh"].Value = Convert.ToInt64(Math.Round(SumDetailsKharidAmountAfterTaxAndDiscount).ToString().Replace(",", "").Replace("،", ""));
                    RecordSetBuyeFactors.Fields["AvarezArzeshAfzoodeh"].Value = Convert.ToInt64(Math.Round(SumDetailsKharidAmountCityAfterTaxAndDiscount).ToString().Replace(",", "").Replace("،", ""));
                    RecordSetBuyeFactors.Fields["ForoushandePostCode"].Value = "";
                    RecordSetBuyeFactors.Fields["ForoushandePerCityCode"].Value = "";
                    RecordSetBuyeFactors.Fields["ForoushandeTell"].Value = "";
                    RecordSetBuyeFactors.Fields["ForoushandeName"].Value = "";
                    RecordSetBuyeFactors.Fields["ForoushandeLastNameSherkatName"].Value = "سرجمع";
                    RecordSetBuyeFactors.Fields["ForoushandeEconomicNO"].Value = "";
                    RecordSetBuyeFactors.Fields["ForoushandeNationalCode"].Value = "";
                    RecordSetBuyeFactors.Fields["HCForoushandeTypeCode"].Value = 0;
                    RecordSetBuyeFactors.Fields["StateCode"].Value = cmbOstanName.SelectedValue.ToString();
                    RecordSetBuyeFactors.Fields["CityCode"].Value = cmbCityName.SelectedValue.ToString();
                    RecordSetBuyeFactors.Fields["Sarjam"].Value = -1;
                    RecordSetBuyeFactors.Fields["Takhfif"].Value = (byte)0;
                    RecordSetBuyeFactors.Fields["HCForoushandeType1Code"].Value = 1;
                    RecordSetBuyeFactors.Update();

                }
            }


            // Each recordset is closed only if it was opened, since a table that got no rows never
            // opened its recordset.
            if (RecordSetSalesFactors.State == 1)
            {
                RecordSetSalesFactors.Close();
            }
            if (RecordSetBuyeFactors.State == 1)
            {
                RecordSetBuyeFactors.Close();
            }

            aConn.Close();

            AppMessageBox.Show("اطلاعات با موفقیت منتقل شد.", "اتمام عملیات", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            // Clearing the path makes the next export demand a new file choice; lblTtmsPath keeps
            // showing the last path until another file is chosen.
            this.strTTMSFileName = null;
            lblFileMessage.Text = "بانک اطلاعاتی بار گذاری نشده است.";
            lblFileMessage.ForeColor = System.Drawing.Color.Red; 
        }

        /// <summary>
        /// Stores the chosen file's path for the export and marks the database as loaded;
        /// btnTransmitData_Click reads only strTTMSFileName, and an empty value stops it with a
        /// warning.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            var dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.ShowDialog();
            if (dialog.FileName == null)
            {
                lblFileMessage.Text = "بانک اطلاعاتی بار گذاری نشده است.";
                lblFileMessage.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                lblFileMessage.Text = "بانک اطلاعاتی بار گذاری شد.";
                lblFileMessage.ForeColor = System.Drawing.Color.Green;
                strTTMSFileName = dialog.FileName;
                lblTtmsPath.Text = strTTMSFileName + @" : مسیر فایل"; 
            }
        }

        private void frmTaxOffline_Load(object sender, EventArgs e)
        {
            // Province entries are the TblCities rows whose CityCode text contains "00000",
            // deduplicated and ordered by OstanName; the selected OstanCode becomes the StateCode
            // written to every row and drives the city list.
            var ostan = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCities.Where(wh => wh.CityCode.ToString().Contains("00000")).Distinct().OrderBy(od => od.OstanName).ToList();
            cmbOstanName.DataSource = ostan;
            // The threshold is shown with group separators in clsPublic.farsi_Languege_Culture.
            // The "#,#" format renders zero as an empty string, so a zero threshold appears as an
            // empty box that the export then rejects.
            txtMablagheHadeNesab.Text = clsOption.SarJamAmount.ToString("#,#", clsPublic.farsi_Languege_Culture);
            cmbOstanName.DisplayMember = "OstanName";
            cmbOstanName.ValueMember = "OstanCode";
        }

        private void cmbOstanName_SelectedValueChanged(object sender, EventArgs e)
        {
            // Cities are the TblCities rows whose OstanCode equals the selected province value,
            // leaving out rows whose OstanName equals the city list's current text, ordered by
            // CityName. The selected CityCode is written to the CityCode field of every row.
            var transMissionArea = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCities.Where(wh => wh.OstanCode == cmbOstanName.SelectedValue.ToString() && wh.OstanName != cmbCityName.Text).OrderBy(od => od.CityName).ToList();
            cmbCityName.DataSource = transMissionArea;
            cmbCityName.DisplayMember = "CityName";
            cmbCityName.ValueMember = "CityCode";
        }
    }
}
