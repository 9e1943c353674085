/*
 * Assigns an installer, an installation status and a delivery date to an invoice chosen by
 * document number, and can also text the customer and print delivery forms. A document number,
 * typed in or passed to the constructor, is looked up by txtFactorNumber_Validating in a list of
 * invoices loaded when the form is created. A match fills the controls, and InstallerDelivery then
 * lists that installer's invoices for the same delivery day. When the SMS box is checked,
 * btnSaveJaltelin_Click writes the choices through the shared data context and sends the SMS on a
 * separate thread; when the print box is checked, it prints each layout picked in
 * frmPrintInvoiceList. InstallerInitialize must bind both combo boxes before an invoice is loaded,
 * because loading an invoice selects values in them.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using static ObvaVo.Windows.Enumaration;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using BellaVan.Core;
using BellaVan.Definition;

namespace BellaVan
{
    public class frmSetDeliverDateTime : frmJaltelin
    {
        /// <summary>
        /// The current invoice. It starts as an empty instance, is replaced by each successful
        /// lookup, and is set to null when a lookup finds nothing.
        /// </summary>
        TblInvoice tbinvoice = new TblInvoice();
        /// <summary>
        /// Snapshot of every invoice with Recycle equal to 1, read once when the form is
        /// constructed. Lookups and the day's grid read only this list, so invoices added or moved
        /// after the form opens are not seen.
        /// </summary>
        System.Collections.Generic.List<TblInvoice> tbInvoiceList =
            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(wh => wh.Recycle == 1).ToList();

        /// <summary>
        /// Opens the form with no invoice selected; the user types a document number into
        /// txtFactorNumber.
        /// </summary>
        public frmSetDeliverDateTime()
        {
            InitializeComponent();
            InstallerInitialize();
        }


        /// <summary>
        /// Binds the installer combo to active installers sorted by name, and the delivery-type
        /// combo to the installer types. Loading an invoice later sets SelectedValue and
        /// SelectedIndex on these bindings.
        /// </summary>
        private void InstallerInitialize()
        {

            ((System.Windows.Forms.ComboBox)(this.cmbInstaller)).DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInstallers.Where(sa => sa.IsActive == true).OrderBy(sna => sna.InstallerName).ToList();
            this.cmbInstaller.ValueMember = "InstallerID";
            this.cmbInstaller.DisplayMember = "InstallerName";

            this.cmDeliveryType.ValueMember = "InstallerTypeID";
            this.cmDeliveryType.DisplayMember = "InstallerTypeName";
            ((System.Windows.Forms.ComboBox)(this.cmDeliveryType)).DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInstallerTypes.ToList();
        }

        /// <summary>
        /// Opens the form on one invoice. It queries the data context directly, without the Recycle
        /// filter, and then reruns validation on the number it found.
        /// </summary>
        public frmSetDeliverDateTime(long DocumentNumber)
        {
            InitializeComponent();
            InstallerInitialize();
            this.tbinvoice = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(wid => wid.DocumentNumber == DocumentNumber).FirstOrDefault();
            this.txtFactorNumber.Text = tbinvoice.DocumentNumber + "";
            // A null sender skips the active-control check at the top of the handler, so the
            // invoice loads at once.
            txtFactorNumber_Validating(null, null);
        }

        private void frmSetDeliverDateTime_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Loads the invoice whose number is in txtFactorNumber from tbInvoiceList. It refuses the
        /// invoice if it belongs to another store while that option is on, then fills the
        /// installer, status and dates.
        /// </summary>
        private void txtFactorNumber_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // When the event comes from the text box and the box is still the active control,
            // nothing is loaded.
            if (sender != null && this.ActiveControl.Equals((Control)sender))
            {
                return;
            }
            // An empty box or "0" means no invoice has been entered, so the handler leaves the
            // form unchanged.
            if (string.IsNullOrEmpty(txtFactorNumber.Text) || txtFactorNumber.Text == "0")
            {
                return;
            }

            // long.Parse needs the box to hold only digits. The Recycle condition repeats the
            // filter already applied when the snapshot was built.
            TblInvoice foundInvoice = tbInvoiceList.Where(wh => wh.DocumentNumber == long.Parse(txtFactorNumber.Text) && wh.Recycle == 1).FirstOrDefault();
            if (foundInvoice == null)
            {
                tbinvoice = null;
                AppMessageBox.Show("شماره فاکتور وارد شده پیدا نشد", "پیغام سیستم...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtFactorNumber.Text = "";
                txtFactorNumber.Focus();
                return;
            }

            // Store 1 may open any invoice. Any other store is limited to its own invoices only
            // when EachStoreOnlyEditOwnData is set.
            if (clsOption.EachStoreOnlyEditOwnData && clsPublic.StoreId != 1 && foundInvoice.StoreID != clsPublic.StoreId)
            {
                AppMessageBox.Show("شما اجازه اصلاح و مشاهده فاکتور دیگر فروشگاه ها را ندارید..", "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtFactorNumber.Focus(); txtFactorNumber.Text = "";
                return;

            }

            tbinvoice = foundInvoice;
            if (tbinvoice.InstallerID != null)
            {
                cmbInstaller.SelectedValue = tbinvoice.InstallerID.Value;
            }
            // IsDelivery is used as a list position. For example, 0 selects the first installer
            // type in the bound list.
            cmDeliveryType.SelectedIndex = (int)tbinvoice.IsDelivery;

            if (tbinvoice.DeliveryDate != null)
            {
                this.mskDateDelivery.Text = ((System.DateTime)tbinvoice.DeliveryDate).ToShortDateString();
                // Converting to a short date string and parsing it back drops the time of day. The
                // comparisons in InstallerDelivery rely on calendar days.
                this.mskDateDelivery.English_Date = DateTime.Parse(((System.DateTime)tbinvoice.DeliveryDate).ToShortDateString());
            }

            this.mskDateSales.Text = tbinvoice.InvoiceDate.ToShortDateString();
            this.mskDateSales.English_Date = DateTime.Parse(tbinvoice.InvoiceDate.ToShortDateString());
            // Refreshes the grid for the installer and date that were just loaded.
            InstallerDelivery();
        }

        /// <summary>
        /// Fills rgdInstaller with the cached invoices that share the selected installer and fall
        /// on the same calendar day as mskDateDelivery, sorted by document number.
        /// </summary>
        private void InstallerDelivery()
        {
            // Ten characters is a complete date in the mask. The designer's starting text "13" has
            // only two characters, so the grid stays empty until a full date is entered.
            if (this.mskDateDelivery.Text.Length == 10)
            {
                // The (int) cast unboxes SelectedValue, so the installer binding must supply an
                // int. Days are matched by comparing short date strings.
                rgdInstaller.DataSource = tbInvoiceList.Where(wh => wh.InstallerID == (int)cmbInstaller.SelectedValue && wh.Recycle == 1 &&
                wh.DeliveryDate != null && ((System.DateTime)wh.DeliveryDate).ToShortDateString() == (this.mskDateDelivery.English_Date.ToShortDateString())).OrderBy(od => od.DocumentNumber);
            }
        }

        /// <summary>
        /// Saves the assignment and sends the SMS when chkSmsDelivery is checked. The invoice is
        /// written only inside that branch; when the box is unchecked, the handler goes straight to
        /// printing.
        /// </summary>
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {


            if (chkSmsDelivery.Checked)
            {
                // Read before saving; a missing row simply means no SMS is sent.
                TblSmsSetting smssetting = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSmsSettings.FirstOrDefault();
                bool Result = BellaVan.Core.Db.Save(() =>
                {
                    // Refetching before editing gives the save a fresh copy of the row instead of
                    // the one loaded into the form.
                    tbinvoice=BellaVan.Core.Db.Refetch(tbinvoice);
                    tbinvoice.InstallerID = int.Parse(cmbInstaller.SelectedValue.ToString());
                    tbinvoice.InstallerTypeID = int.Parse(cmDeliveryType.SelectedValue.ToString());
                    // IsDelivery receives the same delivery-type value as InstallerTypeID, parsed
                    // as a byte, so values above 255 fail to parse.
                    tbinvoice.IsDelivery = Byte.Parse(cmDeliveryType.SelectedValue.ToString());
                    tbinvoice.DeliveryDate = mskDateDelivery.English_Date;
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }
                );
                // After a failed save, the invoice is reloaded and the handler returns, which
                // skips the SMS and the printing.
                if (!Result)
                {tbinvoice=BellaVan.Core.Db.Refetch(tbinvoice); return;}

                // The SMS goes out only when a sender number other than empty or "0" is configured
                // and the invoice has a mobile number.
                if (smssetting != null && !string.IsNullOrEmpty(smssetting.SMSNumber) && smssetting.SMSNumber != "0" && !string.IsNullOrEmpty(tbinvoice.Mob))
                {
                    string strMob = tbinvoice.Mob;
                    // Fills the template's placeholders. When the invoice has no customer name of
                    // its own, the customer record's identity name and customer name are used
                    // instead. Both dates are taken from the date boxes, not from the invoice.
                    string strMessage = clsOption.SmsMassegaInDelivery.Replace("*نام نصاب*", tbinvoice.TblInstaller != null ? tbinvoice.TblInstaller.InstallerName : "").Replace("*همراه نصاب*", tbinvoice.TblInstaller != null ? tbinvoice.TblInstaller.Mob : "").
                   Replace("*نام مشتری*", string.IsNullOrEmpty(tbinvoice.CustomerName) ? tbinvoice.TblCustomer.tblIdentity.IdentityName + " " + tbinvoice.TblCustomer.CustomerName : tbinvoice.CustomerName).
                   Replace("*نام فروشگاه*", clsPublic.TblStoreInstance.StoreName).Replace("*تلفن فروشگاه*", clsPublic.TblStoreInstance.Tel).
                   Replace("*تاریخ فاکتور*", mskDateSales.English_Date.ToShortDateString()).Replace("*تاریخ تحویل*", mskDateDelivery.English_Date.ToShortDateString());
                    try
                    {
                        // The number and message are built before the thread starts.
                        // MainDocumentID is read from tbinvoice only when the thread runs.
                        Thread threadsms = new Thread(
                        new ThreadStart(
                            delegate
                            {
                                clsPublic.SendMessage_Sms(tbinvoice.MainDocumentID, DateTime.Now, Invoice_And_PayReceipt_Type.فاکتور_تحویل_کالا, Message_Type.پیامک_تحویل_کالا_به_نصاب, strMob, strMessage);
                            })
                        );
                        threadsms.Start();
                    }
                    catch (Exception ex)
                    {
                        // The catch only covers creating and starting the thread; an exception
                        // thrown by SendMessage_Sms on the new thread does not reach it.
                        AppMessageBox.Show(this, "پیام ارسال نشد." + ex.Message, "اس ام اس ارسال نشد.", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);



                    }
                }
                else if (string.IsNullOrEmpty(tbinvoice.Mob))
                {
                    AppMessageBox.Show("پیام ارسال نشد.شماره همراه ثبت نشده است.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }


            }
            // Printing uses tbinvoice.InvoiceID whether or not the save branch above ran.
            if (chkPrintDeliveryForm.Checked)
            {
                frmPrintInvoiceList f = new frmPrintInvoiceList();
                System.Collections.Generic.List<InvoiceFactorDetailsForPrint> iFactor
                    = new System.Collections.Generic.List<InvoiceFactorDetailsForPrint>();
                StiReport sti = new StiReport();
               
                if (f.ShowDialog() != DialogResult.Cancel)
                {
                    iFactor = clsInvoicePrint.InvoiceRows(clsPublic.BellaVanRepositorydbmlDataContextInstance, tbinvoice.InvoiceID);

                    #region هیچ فایلی انتخاب نشده پرینت می شود
                    // When a row is selected but no row has a nonzero print count, the selected
                    // row is given a count of 1, so at least one layout prints.
                    if (f.grdPreInvoiceList.CurrentRow != null)
                    {
                        if (f.grdPreInvoiceList.Rows.Where(cl => cl.Cells["clmPrintCount"].Value != null && int.Parse(cl.Cells["clmPrintCount"].Value.ToString()) != 0).Count() == 0)
                        {
                            f.grdPreInvoiceList.CurrentRow.Cells["clmPrintCount"].Value = "1";
                        }
                    }
                    // Every row whose clmPrintCount is nonzero is printed. Each count must be an
                    // integer, or int.Parse throws.
                    foreach (Telerik.WinControls.UI.GridViewRowInfo row in f.grdPreInvoiceList.Rows.Where(cl => cl.Cells["clmPrintCount"].Value != null && int.Parse(cl.Cells["clmPrintCount"].Value.ToString()) != 0).ToList<Telerik.WinControls.UI.GridViewRowInfo>())
                    #endregion
                    {
                        sti.ResetRenderedState();
                        sti.Render(false);
                        // The layout named by the row's clmFile_Index is loaded into the same
                        // StiReport object that earlier rows used.
                        sti.Load(clsInvoiceLayout.EnsureDesignFile(row.Cells["clmFile_Index"].Value.ToString()));

                        // The invoice lines are registered sorted by RepositoryID, then the legacy
                        // sources are attached for the same invoice.
                        sti.RegBusinessObject("InvoiceFactorDetailsForPrint", "InvoiceFactorDetailsForPrint", iFactor.OrderBy(od => od.RepositoryID).ToList());
                        clsInvoicePrint.RegisterLegacySources(sti, clsPublic.BellaVanRepositorydbmlDataContextInstance, tbinvoice.InvoiceID, iFactor);
                        StiVariable variableFax = new StiVariable("Header", "Fax", typeof(string), clsOption.StoreFax, false);
                        StiVariable variableNationalCod = new StiVariable("Header", "NationalCod", typeof(string), clsOption.StoreNationalCod, false);
                        StiVariable variableFooter = new StiVariable("Footer", "FactorFooter", typeof(string), clsHafez.FooterWithBeit(tbinvoice.InvoiceID), false);
                        StiVariable variableUnitPrice = new StiVariable("Header", "UnitPrice", typeof(string), clsOption.UnitPrice, false);
                        StiVariable variablStoreName = new StiVariable("Header", "StoreName", typeof(string), clsOption.StoreName, false);
                        StiVariable variablTel_Fax = new StiVariable("Header", "Tel_Fax", typeof(string), clsOption.StoreTel, false);
                        StiVariable variablStoreAddress = new StiVariable("Header", "StoreAddress", typeof(string), clsOption.StoreAddress, false);
                        StiVariable variablePostalCod = new StiVariable("Header", "PostalCod", typeof(string), clsOption.StorePostalCod, false);
                        StiVariable variablStoreWebSite = new StiVariable("Header", "StoreWebSite", typeof(string), clsOption.StoreWebsite, false);
                        StiVariable variablStoreEmail = new StiVariable("Header", "StoreEmail", typeof(string), clsOption.StoreEmail, false);
                        StiVariable variablStoreFax = new StiVariable("Header", "StoreFax", typeof(string), clsOption.StoreFax, false);
                        StiVariable variablStoreCodes = new StiVariable("Header", "StoreCodes", typeof(string), clsOption.StoreCodes, false);
                        StiVariable variablStoreNameSubTitle = new StiVariable("Header", "StoreNameSubTitle", typeof(string), clsOption.StoreNameSubTitle, false);
                        StiVariable variablCodes = new StiVariable("Header", "Codes", typeof(string), tbinvoice.CustomerCodes.ToString(), false);
                        StiVariable variablInvoiceFooterMessage = new StiVariable("Header", "InvoiceFooterMessage", typeof(string), clsOption.InvoiceFooterMessage, false);
                        sti.Dictionary.Variables.Add(variableFax);
                        sti.Dictionary.Variables.Add(variableUnitPrice);
                        sti.Dictionary.Variables.Add(variableFooter);
                        // The two Hafez verse fields are built for this invoice as numbers 1 and
                        // 2.
                        sti.Dictionary.Variables.Add(new StiVariable("Footer", "HafezBeit1", typeof(string), clsHafez.BeitField(tbinvoice.InvoiceID, 1), false));
                        sti.Dictionary.Variables.Add(new StiVariable("Footer", "HafezBeit2", typeof(string), clsHafez.BeitField(tbinvoice.InvoiceID, 2), false));
                        sti.Dictionary.Variables.Add(variableNationalCod);
                        sti.Dictionary.Variables.Add(variablCodes);
                        sti.Dictionary.Variables.Add(variablStoreNameSubTitle);
                        sti.Dictionary.Variables.Add(variablStoreCodes);
                        sti.Dictionary.Variables.Add(variablStoreFax);
                        sti.Dictionary.Variables.Add(variablStoreEmail);
                        sti.Dictionary.Variables.Add(variablePostalCod);
                        sti.Dictionary.Variables.Add(variablStoreWebSite);
                        sti.Dictionary.Variables.Add(variablStoreName);
                        sti.Dictionary.Variables.Add(variablTel_Fax);
                        sti.Dictionary.Variables.Add(variablStoreAddress);
                        sti.Dictionary.Variables.Add(variablInvoiceFooterMessage);
                        // When the print dialog option is on, the report is shown and the row
                        // count is ignored. Otherwise it prints without a dialog, using the row
                        // count as the number of copies.
                        if (clsOption.ShowPrintDialogInInvoiceSales)
                        {
                            sti.Show(this, true);
                        }
                        else
                        {
                            sti.Print(false, short.Parse(row.Cells["clmPrintCount"].Value.ToString()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the day's grid each time the delivery date box is validated.
        /// </summary>
        private void mskDateDelivery_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            InstallerDelivery();
        }

        /// <summary>
        /// Close runs after the save handler in every case, including when the save returned early
        /// after a failure.
        /// </summary>
        private void btnSaveAndClose_Click(object sender, EventArgs e)
        {
            btnSaveJaltelin_Click(sender, null);
            btnCancelJaltelin_Click(sender, null);
        }

        #region dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// The cancel button has CausesValidation set to false, so closing the form does not run
        /// the factor-number lookup.
        /// </summary>
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region VS generated
		private System.ComponentModel.IContainer components;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody3;
        private ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.TextBox txtFactorNumber;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.Label lblDeliveryType;
        private ObvaVo.Windows.Forms.ComboBox cmDeliveryType;
        private ObvaVo.Windows.Forms.Label lblInstaller;
        private ObvaVo.Windows.Forms.ComboBox cmbInstaller;
        private ObvaVo.Windows.Forms.MaskedTextBox mskDateDelivery;
        private ObvaVo.Windows.Forms.Label lblDateDelivery;
        private ObvaVo.Windows.Forms.ChekBox chkSmsDelivery;
        private ObvaVo.Windows.Forms.ChekBox chkPrintDeliveryForm;
        private ObvaVo.Windows.Forms.Label label4;
        private ObvaVo.Windows.Forms.MaskedTextBox mskDateSales;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        private ObvaVo.Windows.Forms.Label label1;
        private Telerik.WinControls.UI.RadGridView rgdInstaller;
        public ObvaVo.Windows.Forms.Button btnSaveAndClose;

        /// <summary>
        /// Builds the header, footer and body panels and wires the Validating handlers of
        /// txtFactorNumber and mskDateDelivery and the three button clicks. The grid's columns are
        /// bound to DocumentNumber, Address and a hidden InvoiceID. mskDateSales is disabled, so it
        /// only displays the invoice date.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSetDeliverDateTime));
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.rgdInstaller = new Telerik.WinControls.UI.RadGridView();
            this.chkSmsDelivery = new ObvaVo.Windows.Forms.ChekBox();
            this.chkPrintDeliveryForm = new ObvaVo.Windows.Forms.ChekBox();
            this.label4 = new ObvaVo.Windows.Forms.Label();
            this.mskDateSales = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.mskDateDelivery = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.lblDateDelivery = new ObvaVo.Windows.Forms.Label();
            this.lblDeliveryType = new ObvaVo.Windows.Forms.Label();
            this.cmDeliveryType = new ObvaVo.Windows.Forms.ComboBox();
            this.lblInstaller = new ObvaVo.Windows.Forms.Label();
            this.cmbInstaller = new ObvaVo.Windows.Forms.ComboBox();
            this.txtFactorNumber = new ObvaVo.Windows.Forms.TextBox();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.btnSaveAndClose = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody1.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.panelHeaderFooterBody3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rgdInstaller)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgdInstaller.MasterTemplate)).BeginInit();
            this.SuspendLayout();
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(455, 54);
            this.panelHeaderFooterBody1.TabIndex = 0;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitr.Font = new System.Drawing.Font("2  Titr", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 0;
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(455, 54);
            this.lblTitr.TabIndex = 1;
            this.lblTitr.Text = "تخصیص برگ تحویل کالا";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.Controls.Add(this.btnSaveAndClose);
            this.panelHeaderFooterBody2.Controls.Add(this.btnSaveJaltelin);
            this.panelHeaderFooterBody2.Controls.Add(this.btnCancelJaltelin);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 501);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(455, 46);
            this.panelHeaderFooterBody2.TabIndex = 1;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Footer;
            // 
            // btnSaveJaltelin
            // 
            this.btnSaveJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSaveJaltelin.FlatAppearance.BorderSize = 0;
            this.btnSaveJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Image = ((System.Drawing.Image)(resources.GetObject("btnSaveJaltelin.Image")));
            this.btnSaveJaltelin.Image_On_Focuse = null;
            this.btnSaveJaltelin.Image_On_Lost_Focuse = null;
            this.btnSaveJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveJaltelin.Location = new System.Drawing.Point(319, 0);
            this.btnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(136, 46);
            this.btnSaveJaltelin.TabIndex = 3;
            this.btnSaveJaltelin.Text = "ذخیره  (F2)\r\n";
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseCompatibleTextRendering = true;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Click += new System.EventHandler(this.btnSaveJaltelin_Click);
            // 
            // btnCancelJaltelin
            // 
            this.btnCancelJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.CausesValidation = false;
            this.btnCancelJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnCancelJaltelin.FlatAppearance.BorderSize = 0;
            this.btnCancelJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnCancelJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Image = ((System.Drawing.Image)(resources.GetObject("btnCancelJaltelin.Image")));
            this.btnCancelJaltelin.Image_On_Focuse = null;
            this.btnCancelJaltelin.Image_On_Lost_Focuse = null;
            this.btnCancelJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.Size = new System.Drawing.Size(133, 46);
            this.btnCancelJaltelin.TabIndex = 1;
            this.btnCancelJaltelin.Text = "منصرف";
            this.btnCancelJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancelJaltelin.UseVisualStyleBackColor = true;
            this.btnCancelJaltelin.Click += new System.EventHandler(this.btnCancelJaltelin_Click);
            // 
            // panelHeaderFooterBody3
            // 
            this.panelHeaderFooterBody3.Controls.Add(this.label1);
            this.panelHeaderFooterBody3.Controls.Add(this.rgdInstaller);
            this.panelHeaderFooterBody3.Controls.Add(this.chkSmsDelivery);
            this.panelHeaderFooterBody3.Controls.Add(this.chkPrintDeliveryForm);
            this.panelHeaderFooterBody3.Controls.Add(this.label4);
            this.panelHeaderFooterBody3.Controls.Add(this.mskDateSales);
            this.panelHeaderFooterBody3.Controls.Add(this.mskDateDelivery);
            this.panelHeaderFooterBody3.Controls.Add(this.lblDateDelivery);
            this.panelHeaderFooterBody3.Controls.Add(this.lblDeliveryType);
            this.panelHeaderFooterBody3.Controls.Add(this.cmDeliveryType);
            this.panelHeaderFooterBody3.Controls.Add(this.lblInstaller);
            this.panelHeaderFooterBody3.Controls.Add(this.cmbInstaller);
            this.panelHeaderFooterBody3.Controls.Add(this.txtFactorNumber);
            this.panelHeaderFooterBody3.Controls.Add(this.label2);
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 54);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(455, 447);
            this.panelHeaderFooterBody3.TabIndex = 2;
            this.panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Body;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.Location = new System.Drawing.Point(0, 205);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(455, 27);
            this.label1.TabIndex = 33;
            this.label1.Text = "لیست تحویل کالا";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // rgdInstaller
            // 
            this.rgdInstaller.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rgdInstaller.Location = new System.Drawing.Point(0, 232);
            this.rgdInstaller.MasterTemplate.AllowAddNewRow = false;
            this.rgdInstaller.MasterTemplate.AllowDeleteRow = false;
            this.rgdInstaller.MasterTemplate.AllowEditRow = false;
            this.rgdInstaller.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.FieldName = "DocumentNumber";
            gridViewTextBoxColumn1.HeaderText = "شماره فاکتور";
            gridViewTextBoxColumn1.Name = "clmFactorNumber";
            gridViewTextBoxColumn1.Width = 96;
            gridViewTextBoxColumn2.FieldName = "Address";
            gridViewTextBoxColumn2.HeaderText = "آدرس مشتری";
            gridViewTextBoxColumn2.Name = "clmCustomerAddress";
            gridViewTextBoxColumn2.Width = 340;
            gridViewTextBoxColumn3.FieldName = "InvoiceID";
            gridViewTextBoxColumn3.HeaderText = "FactorID";
            gridViewTextBoxColumn3.IsVisible = false;
            gridViewTextBoxColumn3.Name = "clmInvoiceID";
            this.rgdInstaller.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2,
            gridViewTextBoxColumn3});
            this.rgdInstaller.Name = "rgdInstaller";
            this.rgdInstaller.Size = new System.Drawing.Size(455, 215);
            this.rgdInstaller.TabIndex = 32;
            this.rgdInstaller.Text = "radGridView1";
            // 
            // chkSmsDelivery
            // 
            this.chkSmsDelivery.AutoSize = true;
            this.chkSmsDelivery.Location = new System.Drawing.Point(177, 173);
            this.chkSmsDelivery.Name = "chkSmsDelivery";
            this.chkSmsDelivery.Size = new System.Drawing.Size(263, 24);
            this.chkSmsDelivery.TabIndex = 31;
            this.chkSmsDelivery.Text = "ارسال SMS به مشتری جهت تحویل کالا";
            this.chkSmsDelivery.UseVisualStyleBackColor = true;
            // 
            // chkPrintDeliveryForm
            // 
            this.chkPrintDeliveryForm.AutoSize = true;
            this.chkPrintDeliveryForm.Location = new System.Drawing.Point(319, 143);
            this.chkPrintDeliveryForm.Name = "chkPrintDeliveryForm";
            this.chkPrintDeliveryForm.Size = new System.Drawing.Size(121, 24);
            this.chkPrintDeliveryForm.TabIndex = 30;
            this.chkPrintDeliveryForm.Text = "چاپ برگ نصب";
            this.chkPrintDeliveryForm.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label4.Location = new System.Drawing.Point(43, 10);
            this.label4.Name = "label4";
            this.label4.Opacity = 0;
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label4.Size = new System.Drawing.Size(78, 16);
            this.label4.TabIndex = 25;
            this.label4.Text = "تاریخ فاکتور :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // mskDateSales
            // 
            this.mskDateSales.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskDateSales.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskDateSales.Enabled = false;
            this.mskDateSales.English_Date = new System.DateTime(0L);
            this.mskDateSales.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.mskDateSales.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskDateSales.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskDateSales.Location = new System.Drawing.Point(12, 33);
            this.mskDateSales.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mskDateSales.Masked = ObvaVo.Windows.Forms.Mask.Date;
            this.mskDateSales.Name = "mskDateSales";
            this.mskDateSales.Persian_Date = null;
            this.mskDateSales.Size = new System.Drawing.Size(107, 27);
            this.mskDateSales.TabIndex = 24;
            this.mskDateSales.Text = "13";
            this.mskDateSales.YearForMask = 0;
            // 
            // mskDateDelivery
            // 
            this.mskDateDelivery.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskDateDelivery.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskDateDelivery.English_Date = new System.DateTime(0L);
            this.mskDateDelivery.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.mskDateDelivery.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskDateDelivery.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskDateDelivery.Location = new System.Drawing.Point(12, 97);
            this.mskDateDelivery.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mskDateDelivery.Masked = ObvaVo.Windows.Forms.Mask.Date;
            this.mskDateDelivery.Name = "mskDateDelivery";
            this.mskDateDelivery.Persian_Date = null;
            this.mskDateDelivery.Size = new System.Drawing.Size(107, 27);
            this.mskDateDelivery.TabIndex = 22;
            this.mskDateDelivery.Text = "13";
            this.mskDateDelivery.YearForMask = 0;
            this.mskDateDelivery.Validating += new System.ComponentModel.CancelEventHandler(this.mskDateDelivery_Validating);
            // 
            // lblDateDelivery
            // 
            this.lblDateDelivery.AutoSize = true;
            this.lblDateDelivery.BackColor = System.Drawing.Color.Transparent;
            this.lblDateDelivery.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblDateDelivery.Location = new System.Drawing.Point(42, 74);
            this.lblDateDelivery.Name = "lblDateDelivery";
            this.lblDateDelivery.Opacity = 0;
            this.lblDateDelivery.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblDateDelivery.Size = new System.Drawing.Size(79, 16);
            this.lblDateDelivery.TabIndex = 23;
            this.lblDateDelivery.Text = "تاریخ تحویل :";
            this.lblDateDelivery.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblDeliveryType
            // 
            this.lblDeliveryType.AutoSize = true;
            this.lblDeliveryType.BackColor = System.Drawing.Color.Transparent;
            this.lblDeliveryType.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblDeliveryType.Location = new System.Drawing.Point(162, 74);
            this.lblDeliveryType.Name = "lblDeliveryType";
            this.lblDeliveryType.Opacity = 0;
            this.lblDeliveryType.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblDeliveryType.Size = new System.Drawing.Size(85, 16);
            this.lblDeliveryType.TabIndex = 21;
            this.lblDeliveryType.Text = "وضعیت نصب :";
            this.lblDeliveryType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmDeliveryType
            // 
            this.cmDeliveryType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmDeliveryType.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.cmDeliveryType.FormattingEnabled = true;
            this.cmDeliveryType.Items.AddRange(new object[] {
            "نیاز ندارد",
            "منتظر نصب",
            "نصب شد"});
            this.cmDeliveryType.Location = new System.Drawing.Point(125, 97);
            this.cmDeliveryType.Name = "cmDeliveryType";
            this.cmDeliveryType.Size = new System.Drawing.Size(119, 27);
            this.cmDeliveryType.TabIndex = 19;
            // 
            // lblInstaller
            // 
            this.lblInstaller.AutoSize = true;
            this.lblInstaller.BackColor = System.Drawing.Color.Transparent;
            this.lblInstaller.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblInstaller.Location = new System.Drawing.Point(396, 74);
            this.lblInstaller.Name = "lblInstaller";
            this.lblInstaller.Opacity = 0;
            this.lblInstaller.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblInstaller.Size = new System.Drawing.Size(46, 16);
            this.lblInstaller.TabIndex = 20;
            this.lblInstaller.Text = "نصاب :";
            this.lblInstaller.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbInstaller
            // 
            this.cmbInstaller.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.cmbInstaller.FormattingEnabled = true;
            this.cmbInstaller.Location = new System.Drawing.Point(248, 97);
            this.cmbInstaller.Name = "cmbInstaller";
            this.cmbInstaller.Size = new System.Drawing.Size(194, 27);
            this.cmbInstaller.TabIndex = 18;
            // 
            // txtFactorNumber
            // 
            this.txtFactorNumber.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFactorNumber.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFactorNumber.DisableCopyAndPaste = false;
            this.txtFactorNumber.DisablePasteString = false;
            this.txtFactorNumber.ForeColor = System.Drawing.Color.Black;
            this.txtFactorNumber.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtFactorNumber.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtFactorNumber.Is_Require = false;
            this.txtFactorNumber.Location = new System.Drawing.Point(309, 33);
            this.txtFactorNumber.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtFactorNumber.Name = "txtFactorNumber";
            this.txtFactorNumber.NullableText = "";
            this.txtFactorNumber.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtFactorNumber.Size = new System.Drawing.Size(133, 27);
            this.txtFactorNumber.TabIndex = 6;
            this.txtFactorNumber.Validating += new System.ComponentModel.CancelEventHandler(this.txtFactorNumber_Validating);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(363, 8);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(79, 19);
            this.label2.TabIndex = 9;
            this.label2.Text = "شماره فاکتور :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.UseCompatibleTextRendering = true;
            // 
            // btnSaveAndClose
            // 
            this.btnSaveAndClose.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveAndClose.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveAndClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveAndClose.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSaveAndClose.FlatAppearance.BorderSize = 0;
            this.btnSaveAndClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveAndClose.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveAndClose.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveAndClose.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveAndClose.Image = ((System.Drawing.Image)(resources.GetObject("btnSaveAndClose.Image")));
            this.btnSaveAndClose.Image_On_Focuse = null;
            this.btnSaveAndClose.Image_On_Lost_Focuse = null;
            this.btnSaveAndClose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveAndClose.Location = new System.Drawing.Point(135, 0);
            this.btnSaveAndClose.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveAndClose.Name = "btnSaveAndClose";
            this.btnSaveAndClose.Size = new System.Drawing.Size(184, 46);
            this.btnSaveAndClose.TabIndex = 4;
            this.btnSaveAndClose.Text = "ذخیره و بستن (F4)";
            this.btnSaveAndClose.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveAndClose.UseCompatibleTextRendering = true;
            this.btnSaveAndClose.UseVisualStyleBackColor = true;
            this.btnSaveAndClose.Click += new System.EventHandler(this.btnSaveAndClose_Click);
            // 
            // frmSetDeliverDateTime
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(455, 547);
            this.Controls.Add(this.panelHeaderFooterBody3);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Name = "frmSetDeliverDateTime";
            this.Text = "تخصیص برگ تحویل کالا";
            this.Load += new System.EventHandler(this.frmSetDeliverDateTime_Load);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.panelHeaderFooterBody3.ResumeLayout(false);
            this.panelHeaderFooterBody3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rgdInstaller.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgdInstaller)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion


    }
}
