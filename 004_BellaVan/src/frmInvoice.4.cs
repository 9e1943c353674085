/*
 * Sets up the invoice form when it loads and runs the save path behind its save button. The load
 * handler opens a splash screen, shapes grid columns, panels, labels and document-number entry
 * from clsOption settings and the current _InvoiceType, fills the factory combo and the document
 * number, and moves focus; on any exception it closes the splash, reports the error and disposes
 * the form. The splash is closed through EndOpenSplash, guarded by bolSplashOpen, from the load
 * error path, OnShown or OnFormClosed, whichever runs first. Saving fixes up the document number,
 * runs a chain of checks, writes everything in one Core.Db.Save transaction, then reports, runs
 * follow-up steps, queues an SMS and closes or resets the form; a failed transaction refetches the
 * edited invoice.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ObvaVo.Windows;
using static ObvaVo.Windows.Enumaration;
using ObvaVo.Windows.Forms;
using System.Data.Linq;
using BellaVan.CustomForms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using BellaVan.Core;

namespace BellaVan
{
    public partial class frmInvoice : frmJaltelin
    {
        /// <summary>
        /// Steps run in a fixed order: columns and the first empty grid row come before the
        /// type-specific layout, and the document number is read only after a type value of 0 has
        /// been replaced by فاکتور_فروش. When a step throws, everything after it is skipped and the
        /// catch block disposes the form.
        /// </summary>
        private void frmInvoice_Load(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // bolSplashOpen is set right after the splash starts so that EndOpenSplash knows
                // there is a splash to close.
                clsPublic.DisplaySplashScreen_Start(null, 1000);
                bolSplashOpen = true;

                SetupProductCustomColumns();

                cmbFactorStatus.SelectedIndex = 0;
                cmDeliveryType.SelectedValue = 0;

                SelectRepositoryAtumatic();
                // The grid starts with one new row ready for entry.
                grdFactor.Rows.AddNew();

                // The purchase-side option covers سند_حسابداری, فاکتور_برگشت_از_فروش and
                // فاکتور_خرید, and the sales-side option below covers فاکتور_پیش_فروش,
                // فاکتور_برگشت_خرید and فاکتور_فروش.
                if (clsOption.EntryFactorNumberBuyeByUser)
                {
                    if (_InvoiceType == Invoice_And_PayReceipt_Type.سند_حسابداری ||
                        _InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_برگشت_از_فروش ||
                        _InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_خرید)
                        txtDocumentNumber.Enabled = true;
                    else
                        txtDocumentNumber.Enabled = false;
                }
                else
                    txtDocumentNumber.Enabled = false;

                if (clsOption.EntryFactorNumberSalesByUser)
                {
                    if (_InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_پیش_فروش ||
                        _InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_برگشت_خرید ||
                        _InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_فروش)
                        txtDocumentNumber.Enabled = true;
                    else
                        txtDocumentNumber.Enabled = false;
                }
                else
                    txtDocumentNumber.Enabled = false;

                if (clsOption.SelectDifferenteFactoryNameForProduct)
                    grdFactor.Columns["clmFactoryName"].IsVisible = pnlFactoryName.Visible = true;
                else
                {
                    // When factories per product are off, the hidden factory panel's width is
                    // split between the product and repository pickers. For example, a 120-pixel
                    // panel gives 60 pixels to each; an odd width loses one pixel to integer
                    // division.
                    grdFactor.Columns["clmFactoryName"].IsVisible = pnlFactoryName.Visible = false;
                    ucProductSelect1.Width += pnlFactoryName.Width / 2;
                    ucRepositorySelect1.Width += pnlFactoryName.Width / 2;
                }

                // With a single unit, the unit price panel takes half the width of the unused
                // second-quantity panel, so a 100-pixel quantity panel adds 50 pixels.
                if (clsOption.UnitCount == 1)
                    pnlUnitPrice.Width = pnlUnitPrice.Width + (pnlQuantity2.Width / 2);

                numDiscountPercent.Dock = DockStyle.Right;

                // UnitCount 2 shows the second quantity column and panel, and 3 shows the second
                // and third; any other value leaves them as designed.
                if (clsOption.UnitCount == 2)
                {
                    grdFactor.Columns[cQty2].IsVisible = pnlQuantity2.Visible = true;

                }

                if (clsOption.UnitCount == 3)
                {
                    bool vis;
                    grdFactor.Columns[cQty2].IsVisible =
                        grdFactor.Columns[cQty3].IsVisible = pnlQuantity2.Visible = pnlQuantity3.Visible = vis = true;
                }

                pnlSerial.Visible = clsOption.SelectSerialInInvoice;

                // The per-row discount percent and amount columns, the after-discount total column
                // and the row discount panel are all shown or hidden together by
                // SelectDiscountRowInInvoice.
                GridViewDataColumn dtp = grdFactor.Columns[cDiscP], dta = grdFactor.Columns[cDiscA];

                bool v;

                grdFactor.Columns["clmTotalAmountAfterDsicount"].IsVisible =
                    pnlDarsadeTakhfifRadif.Visible = dtp.IsVisible = dta.IsVisible =
                        v = clsOption.SelectDiscountRowInInvoice;

                pnlTedadRozeTasvie.Visible = grdFactor.Columns["clmDateOfTsv"].IsVisible =
                    clsOption.SelectDateOfTsvInRowInvoice;

                // The tax combo holds exactly two entries: index 0 for no tax, and index 1
                // labelled with the city tax plus the general tax as one percentage. For example,
                // 3 and 6 give a label for 9 percent.
                cmbTax.Items.Clear();
                cmbTax.Items.Add("ندارد");
                cmbTax.Items.Add("%" + (clsOption.TaxCity + clsOption.Tax).ToString("#,#.##",
                    clsPublic.farsi_Languege_Culture));

                pnlTax.Visible = grdFactor.Columns["clmTotalTax"].IsVisible =
                    grdFactor.Columns["clmTotalAmountAnTotalTax"].IsVisible = clsOption.SelectTaxInSales;

                // Only factories with FactoryID above 0 are loaded. Further down, an entry with id
                // 0 is put first and selected, so 0 in the combo stands for no factory.
                var cmb = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories
                    .Where(fid => fid.FactoryID > 0).ToList();

                // The salesman column is hidden only when both the per-row option and
                // SelectSalesManInSales (0 meaning off) leave salesmen unused.
                if (!clsOption.SelectSalesManInFactorDetails &&
                                    clsOption.SelectSalesManInSales == 0)
                    grdFactor.Columns["clmSalesManName"].IsVisible = false;

                grdFactor.Columns["clmSerial"].IsVisible = clsOption.SelectSerialInInvoice;

                cmb.Insert(0, new TblFactory() { FactoryID = 0, FactoryName = "نـــدارد", });
                cmbFactory.ValueMember = "FactoryID";
                cmbFactory.DisplayMember = "FactoryName";
                cmbFactory.DataSource = cmb;
                cmbFactory.SelectedValue = 0;

                cmbTax.SelectedIndex = 0;

                // Each type sets its captions, labels, visibility and bytInvoiceType: فاکتور_خرید
                // and فاکتور_برگشت_از_فروش set 1; فاکتور_فروش, فاکتور_برگشت_خرید and
                // فاکتور_پیش_فروش set 2; فاکتور_انبار and سند_حسابداری leave it unchanged.
                switch (_InvoiceType)
                {

                    case Invoice_And_PayReceipt_Type.فاکتور_خرید:

                        btnSaveReciptAndPrint.Text = " ذخیره پرداخت، و چاپ فاکتور(F5)";

                        strInvoiceTypeName = "فاکتور خرید";
                        grpKoliateFactor.Text = "کلیات خرید";
                        lblKarshenaseForosh.Text = "کارشناس خرید";
                        cmbFactorStatus.Visible = label28.Visible = lblInstaller.Visible = pnlSalesManInRow.Visible = cmbInstaller.Visible = false;

                        grpMoshakhasateKharidar.Text = "مشخصات فروشنده";
                        lblKarshenaseForosh.Visible = cmbSalesMan.Visible = lblDateDelivery.Visible = mskDateDelivery.Visible = pnlCustomerProperty.Visible = lblCustomerName.Visible = txtName.Visible = false;

                        // The panel shrinks by the height of the hidden customer-property block so
                        // no empty gap is left. The return-purchase case does the same.
                        panel2.Height -= pnlCustomerProperty.Height;

                        bytInvoiceType = 1;
                        break;
                    case Invoice_And_PayReceipt_Type.فاکتور_فروش:

                        FactoreForoshVaPishFactorSetting();
                        bytInvoiceType = 2;
                        
                        // Invoice status, installer, delivery type and the installer label are
                        // enabled only when SelectInestallerInSales is on.
                        cmbFactorStatus.Enabled = cmbInstaller.Enabled = clsOption.SelectInestallerInSales;
                        cmDeliveryType.Enabled = lblInstaller.Enabled = clsOption.SelectInestallerInSales;
                        

                        strInvoiceTypeName = "فاکتور فروش";
                        grpKoliateFactor.Text = "کلیات فروش";
                        break;
                    case Invoice_And_PayReceipt_Type.فاکتور_برگشت_خرید:

                        strInvoiceTypeName = "فاکتور برگشت خرید";
                        grpKoliateFactor.Text = "کلیات برگشت از خرید";
                        lblKarshenaseForosh.Text = "کارشناس خرید";

                        bytInvoiceType = 2;

                        pnlSalesManInRow.Visible = lblKarshenaseForosh.Visible = cmbSalesMan.Visible = lblDateDelivery.Visible = mskDateDelivery.Visible = pnlCustomerProperty.Visible = lblCustomerName.Visible = txtName.Visible = false;
                        panel2.Height -= pnlCustomerProperty.Height;
                        break;
                    case Invoice_And_PayReceipt_Type.فاکتور_برگشت_از_فروش:

                        // The installer is disabled for sales returns, and the customer-property
                        // block follows the sales setting through ApplyCustomerPropertySetting.
                        cmbInstaller.Enabled = lblInstaller.Enabled = false;
                        ApplyCustomerPropertySetting();
                        btnSaveReciptAndPrint.Text = " ذخیره پرداخت، و چاپ فاکتور(F5)";

                        bytInvoiceType = 1;

                        strInvoiceTypeName = "فاکتور برگشت ار فروش";
                        grpKoliateFactor.Text = "کلیات برگشت از فروش";
                        lblKarshenaseForosh.Text = "کارشناس فروش";

                        break;
                    case Invoice_And_PayReceipt_Type.فاکتور_انبار:
                        strInvoiceTypeName = "دیگر فاکتور";
                        break;
                    case Invoice_And_PayReceipt_Type.فاکتور_پیش_فروش:
                        FactoreForoshVaPishFactorSetting();

                        cmbInstaller.Enabled = lblInstaller.Enabled = clsOption.SelectInestallerInSales;
                        cmbFactorStatus.Enabled = clsOption.SelectInestallerInSales;
                        bytInvoiceType = 2;
                        strInvoiceTypeName = "پیش فاکتور";

                        grpKoliateFactor.Text = "کلیات پیش فاکتور";
                        lblKarshenaseForosh.Text = "کارشناس فروش";
                        break;

                    case Invoice_And_PayReceipt_Type.سند_حسابداری:
                        strInvoiceTypeName = "دیگر فاکتور";
                        break;
                }
                ApplyConsignmentMode();

                // The save-and-generate-serial button stays visible only for فاکتور_خرید.
                if (_InvoiceType != Invoice_And_PayReceipt_Type.فاکتور_خرید)
                    btnSaveAndGenrateSerial.Visible = false;

                cmbSerialOperationType.SelectedIndex = 0;
                mskDateSales.Text = DateTime.Now.ToShortDateString();
                mskDateSales.English_Date = clsPublic.DefaultInputDate;
                txtDocumentNumber.TabStop = true;

                // Enablement is decided again from both options together. When either option
                // applies to the current type, focus goes to the document number box; otherwise it
                // goes to the sales date.
                if ((clsOption.EntryFactorNumberBuyeByUser && (_InvoiceType == Invoice_And_PayReceipt_Type.سند_حسابداری ||
                    _InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_خرید ||
                    _InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_برگشت_از_فروش))
                    ||
                (clsOption.EntryFactorNumberSalesByUser && (_InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_پیش_فروش ||
                    _InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_فروش ||
                    _InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_برگشت_خرید)))
                {
                    txtDocumentNumber.Enabled = true;
                    this.ActiveControl = txtDocumentNumber;
                    txtDocumentNumber.Focus();

                }
                else
                {
                    this.ActiveControl = mskDateSales;
                    mskDateSales.Focus();
                }

                // The repository picker is locked only when automatic selection is on and the
                // repository name is not editable.
                if (clsOption.SelectRepositoryNameAutomatic && !clsOption.RepositoryNameEnabled)
                    ucRepositorySelect1.Enabled = false;
                else
                    ucRepositorySelect1.Enabled = true;

                if (clsOption.SelectRepositoryNameAutomatic)
                {
                    // The configured repository number is typed into the picker, and its leave
                    // handler is called directly with null event args. This runs the same
                    // processing as leaving the code box.
                    ucRepositorySelect1.txtRepositoryCod.Text = clsOption.SelectRepositoryNameAutomaticNumber.ToString();
                    ucRepositorySelect1.txtRepositorySerial_Leave(sender,null);
                }

                cmbDiscountType.SelectedIndex = 0;

                // Tag is compared as a lower-cased string with the Document_Type names. Preview
                // mode hides save, cancel and delete, and turns the serial and receipt buttons
                // into print actions with no icons.
                if (this.Tag.ToString().ToLower() == Document_Type.پیش_نمایش_فاکتور.ToString().ToLower())
                {
                    btnSaveAndGenrateSerial.Text = "چاپ سریال F5";
                    btnSaveAndPrint.Visible =
                    btnSaveJaltelin.Visible =
                    btnCancelJaltelin.Visible =
                     btnDeleteJaltelin.Visible = false;
                    btnSaveReciptAndPrint.Text = "چاپ فاکتور F4";
                    btnSaveReciptAndPrint.Image = null;

                    btnSaveAndGenrateSerial.Image = null;
                }

                // A new document takes the next number from MaxDocumentNumberInvoice. A type value
                // of 0 is first turned into فاکتور_فروش, and the number is then taken again for
                // that type. Edit and preview instead enable the number box and focus it.
                if (this.Tag.ToString().ToLower() == Document_Type.جدید.ToString().ToLower())
                {
                    txtDocumentNumber.Text = clsPublic.MaxDocumentNumberInvoice(_InvoiceType).ToString();

                    if (((byte)_InvoiceType) == 0)
                        _InvoiceType = Invoice_And_PayReceipt_Type.فاکتور_فروش;
                    txtDocumentNumber.Text =
                            clsPublic.MaxDocumentNumberInvoice(_InvoiceType).ToString();                    
                }

                else
                {
                    txtDocumentNumber.Enabled = true; txtDocumentNumber.Focus();
                    this.ActiveControl = txtDocumentNumber;
                }

                // This runs for every invoice type after the switch and applies the salesman,
                // delivery date, customer property and tax settings again.
                // ApplyCustomerPropertySetting itself returns early for the two purchase types.
                FactoreForoshVaPishFactorSetting();
                ApplyPurchaseOverview();

                if (_InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_فروش ||
                    _InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_پیش_فروش)
                {
                    // Rapid sales pre-loads the configured customer for sales and pre-invoices
                    // when its id is nonzero. If no customer matches, the customer fields stay
                    // blank, but focus still moves to the product serial box.
                    if (clsOption.EnabledRapidSales && clsOption.RapidSaleCustomerID != 0)
                    {
                        ucCustomerSelect1.TblCustomerInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers
                            .Where(cid => cid.CustomerID == clsOption.RapidSaleCustomerID).FirstOrDefault();
                        if (ucCustomerSelect1.TblCustomerInstance != null)
                        {
                            ucCustomerSelect1.txtCustomerCod.Text = ucCustomerSelect1
                                .TblCustomerInstance.CustomerCod.ToString();
                            ucCustomerSelect1.txtCustomerName.Text = ucCustomerSelect1
                                .TblCustomerInstance.CustomerName.ToString();
                        }
                        this.ActiveControl = ucProductSelect1;
                        ucProductSelect1.Focus();
                        ucProductSelect1.txtProductSerial.Focus();
                    }
                }
                SetupInlineEntry();
                
            }
            catch (Exception ex)
            {
                // The splash is closed before the message box so it does not stay over the error.
                // The form is then disposed because its setup is incomplete.
                EndOpenSplash();
                AppMessageBox.Show(ex.ToString(), "خطا در باز کردن فاکتور", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Dispose();
            }
        }

        // پایان نمایش پنجره شناور فقط یک‌بار تا زمان دیده‌شدن فرم باز بماند
        private void EndOpenSplash()
        {
            // The flag makes closing happen at most once: the first caller among the load error
            // path, OnShown and OnFormClosed closes the splash, and later callers return here.
            if (!bolSplashOpen)
                return;
            bolSplashOpen = false;
            clsPublic.SplashScreen_End();
        }

        protected override void OnShown(EventArgs e)
        {
            // The splash ends when the form is first displayed.
            EndOpenSplash();
            base.OnShown(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // This covers a form that closes without ever being shown.
            EndOpenSplash();
            base.OnFormClosed(e);
        }

        // نمایش بلوک مشخصات شخص طرف حساب بسته به تنظیمات و زمینه فاکتور
        private void ApplyCustomerPropertySetting()
        {
            // The two purchase types keep the layout set by the load switch. Every other type
            // shows and enables the customer name and property block together, following
            // SelectCustomerPropertyInSales.
            if (_InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_خرید ||
                _InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_برگشت_خرید)
                return;

            bool bolShow = clsOption.SelectCustomerPropertyInSales;
            pnlCustomerProperty.Visible = lblCustomerName.Visible = txtName.Visible = bolShow;
            pnlCustomerProperty.Enabled = lblCustomerName.Enabled = txtName.Enabled = bolShow;
        }

        //متد برای تنظیم فاکتور فروش در هنگام لودن فرم
        private void FactoreForoshVaPishFactorSetting()
        {
            // SelectSalesManInSales uses 0 for no salesman, 1 for one salesman per invoice and 2
            // for a salesman in each row. Other values leave the salesman controls unchanged.
            if (clsOption.SelectSalesManInSales == 0)//نداشت
            {
                cmbSelectSalesManInRow.Enabled = pnlSalesManInRow.Visible = cmbSalesMan.Enabled = false;
            }
            else if (clsOption.SelectSalesManInSales == 1)//داشت
            {
                cmbSalesMan.Enabled = true;
                cmbSelectSalesManInRow.Enabled = pnlSalesManInRow.Visible = false;
            }
            else if (clsOption.SelectSalesManInSales == 2)// در هر ردیف   
            {
                cmbSelectSalesManInRow.Enabled = pnlSalesManInRow.Visible = cmbSelectSalesManInRow.Visible = true;
                cmbSalesMan.Enabled = cmbSalesMan.Visible = lblKarshenaseForosh.Visible = false;
            }
            mskDateDelivery.Enabled = clsOption.SelectDateOfDelivery;

            ApplyCustomerPropertySetting();

            // The tax box gets the sum of the city and general tax percents, for example 3 + 6 =
            // 9.
            this.numTax.Value = this.dclTaxCityPercent + this.dclTaxPercent;
        }

        // تبدیل ارقام فارسی و عربی شماره سند و پر کردن شماره خالی یا صفر
        private void FillZeroDocumentNumber()
        {
            // Extended Arabic-Indic digits (U+06F0–U+06F9) and Arabic-Indic digits (U+0660–U+0669)
            // are mapped to ASCII by their offset, so U+06F5 minus U+06F0 gives '5'. Other
            // characters are kept and the result is trimmed. The converted text is only tested; a
            // valid number stays in the box as typed.
            string strNumber = new string((txtDocumentNumber.Text ?? "").Select(ch =>
                ch >= '\u06F0' && ch <= '\u06F9' ? (char)('0' + (ch - '\u06F0')) :
                ch >= '\u0660' && ch <= '\u0669' ? (char)('0' + (ch - '\u0660')) : ch).ToArray()).Trim();

            long lngNumber;
            // A nonzero long keeps the typed number. An empty, unparsable or zero value restores
            // the edited invoice's stored number, or else takes the next number for the type.
            if (!string.IsNullOrEmpty(strNumber) && long.TryParse(strNumber, out lngNumber) && lngNumber != 0)
                return;

            if (TblInvoiceForEditOrView != null && TblInvoiceForEditOrView.InvoiceID != 0)
            {
                txtDocumentNumber.Text = TblInvoiceForEditOrView.DocumentNumber.ToString();
                return;
            }

            txtDocumentNumber.Text = clsPublic.MaxDocumentNumberInvoice(_InvoiceType).ToString();
        }

        /// <summary>
        /// Last-save state is reset first, then every check can end the save early. The order
        /// decides which message the user sees first, and the transaction runs only after all
        /// checks pass.
        /// </summary>
        private void btnSaveJaltelin_ClickCore(object sender, EventArgs e)
        {
            lngLastSavedInvoiceID = 0;
            bolLastSaveFailed = false;

            // An edit that CustomFormPosting blocks ends the save before any other step, including
            // the number fix-up.
            if (TblInvoiceForEditOrView != null && TblInvoiceForEditOrView.InvoiceID != 0 &&
                CustomFormPosting.BlockNativeChange(this,
                    1, TblInvoiceForEditOrView.InvoiceID, "اصلاح"))
                return;

            FillZeroDocumentNumber();
            // A date shorter than StripRow2Pad characters counts as incomplete.
            if (mskDateSales.Text.Length < StripRow2Pad)
            {
                AppMessageBox.Show(" تاریخ فاکتور را کامل وارد نمایید.", "تاریخ کامل وارد نشده است.", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // At least one grid row is required; the print and serial flags are cleared so no
            // print or serial step follows.
            if (grdFactor.Rows.Count() == 0)
            {
                AppMessageBox.Show("جهت ذخیره اطلاعات وارد کردن حداقل یک ردیف کالا الزامیست.", "کالایی انتخاب نشده است", MessageBoxButtons.OK, MessageBoxIcon.Information);
                lngInvoiceIDForPrint = 0; bolPrint = false; bolGenrateSerial = false;
                return;
            }

            // For sales and pre-invoices with per-store numbering, the number must lie within
            // FactorFrom to FactorTo inclusive. For example, a range of 1000 to 1999 rejects 2000.
            if (_InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_فروش || _InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_پیش_فروش)
                if (clsOption.EachStoreUseOwnFactor)
                    if (int.Parse(txtDocumentNumber.Text) < clsPublic.TblStoreInstance.FactorFrom ||
                        int.Parse(txtDocumentNumber.Text) > clsPublic.TblStoreInstance.FactorTo)
                    {
                        AppMessageBox.Show(string.Format("شماره فاکتور باید بین {0} تا {1} باشد.",
                            clsPublic.TblStoreInstance.FactorFrom,
                            clsPublic.TblStoreInstance.FactorTo),
                            "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        if (txtDocumentNumber.Enabled)
                            txtDocumentNumber.Focus();
                        return;
                    }
            // A refusal here returns without touching the print flags or bolLastSaveFailed, unlike
            // the checks below.
            if (!ConfirmChangeOfPurchase(false)) return;

            // Each later refusal clears the print id and the print and serial flags, and sets
            // bolLastSaveFailed so callers can tell that the save did not happen.
            if (!ValidateConsignment())
            {
                lngInvoiceIDForPrint = 0; bolPrint = false; bolGenrateSerial = false;
                bolLastSaveFailed = true;
                return;
            }

            // بررسی فیلدهای سفارشی پیش از ذخیره
            if (!ValidateInvoiceCustomFields())
            {
                lngInvoiceIDForPrint = 0; bolPrint = false; bolGenrateSerial = false;
                bolLastSaveFailed = true;
                return;
            }

            // بررسی ارز فاکتور پیش از ذخیره
            if (!ValidateInvoiceCurrency())
            {
                lngInvoiceIDForPrint = 0; bolPrint = false; bolGenrateSerial = false;
                bolLastSaveFailed = true;
                return;
            }

            if (!ConfirmInvoiceAmounts())
            {
                lngInvoiceIDForPrint = 0; bolPrint = false; bolGenrateSerial = false;
                bolLastSaveFailed = true;
                return;
            }

            if (!ConfirmInvoiceSalePrices())
            {
                lngInvoiceIDForPrint = 0; bolPrint = false; bolGenrateSerial = false;
                bolLastSaveFailed = true;
                return;
            }

            // lngDocumentNumber is filled inside the transaction from the stored row.
            long lngDocumentNumber = 0; //شماره سندی برای زمانی است که شماره سند باکس عوض می شود.
            if (!AskInvoiceSettlement())
            {
                lngInvoiceIDForPrint = 0; bolPrint = false; bolGenrateSerial = false;
                bolLastSaveFailed = true;
                return;
            }

            // Its result is not checked here; ConvertSavedPreInvoice acts on the saved invoice
            // after the transaction.
            AskPreInvoiceConvert();

            // The payment save state is cleared before each transaction.
            paymentSaveKind = null;
            paymentSaveText = "";

            // When the lambda returns false, Save reports failure and control falls through to the
            // failure handling at the end.
            if (Core.Db.Save(() =>
            {
                // An edit recycles the old invoice and its serials and saves the form as a new
                // invoice (SaveinvoiceFactor); false leaves the transaction unsaved.
                if (!SaveinvoiceFactor(sender)) return false;
                // The document number actually used can differ from the one typed in the box.
                lngDocumentNumber = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices
                    .Where(i => i.InvoiceID == lngLastSavedInvoiceID).Select(i => i.DocumentNumber).FirstOrDefault();
                return true;
            })) //ذخیره همه چیز در در یک تراکنش
            {
                // If the saved pre-invoice is converted, the remaining post-save steps are
                // skipped.
                if (ConvertSavedPreInvoice(lngLastSavedInvoiceID)) return;

                // The stored number is passed only when it differs from the typed one. For
                // example, typed 105 and stored 106 give (106, 105); if both are equal, the call
                // gets (0, 105).
                ShowInvoiceSavedMessage(
                   (lngDocumentNumber != long.Parse(txtDocumentNumber.Text) ? lngDocumentNumber : 0),
                     long.Parse(txtDocumentNumber.Text));

                AfterInvoiceSavedInstallment();

                AfterInvoiceSavedAppointment();
                TblSmsSetting tblSMSSetting = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSmsSettings.FirstOrDefault();
                // An SMS is sent only when a settings row exists, its SMSNumber is neither empty
                // nor "0", and a mobile number is on the edited invoice or in the box.
                if (tblSMSSetting != null)
                    if (!string.IsNullOrEmpty(tblSMSSetting.SMSNumber) && tblSMSSetting.SMSNumber != "0")
                        if (!string.IsNullOrEmpty(TblInvoiceForEditOrView.Mob) ||
                            !string.IsNullOrEmpty(txtMob.Text))
                        {
                            // A temporary TblInvoice carries the SMS data. The mobile number comes
                            // from the box, or else from the customer. The placeholders in the
                            // sales message template are replaced with the customer, store, dates
                            // and installer; the box name wins over the customer record.
                            var t = new TblInvoice()
                            {
                                Mob = !string.IsNullOrEmpty(txtMob.Text) ? txtMob.Text : TblInvoiceForEditOrView.TblCustomer.CustomerMob,
                                TotalAmount = TblInvoiceForEditOrView.TotalAmount,
                                PrePay = TblInvoiceForEditOrView.PrePay,

                                SMSMessage = (clsOption.SmsMessageForSales)
                                .Replace("*نام مشتری*", (!string.IsNullOrEmpty(txtName.Text) ? txtName.Text : TblInvoiceForEditOrView.TblCustomer.tblIdentity.IdentityName + " " + TblInvoiceForEditOrView.TblCustomer.CustomerName))
                                .Replace("*نام فروشگاه*", clsPublic.TblStoreInstance.StoreName)
                                .Replace("*تلفن فروشگاه*", clsPublic.TblStoreInstance.Tel)
                                .Replace("*تاریخ فاکتور*", mskDateSales.English_Date.ToShortDateString())
                                .Replace("*تاریخ تحویل*", mskDateDelivery.English_Date.ToShortDateString())
                                .Replace("*همراه نصاب*", TblInvoiceForEditOrView.TblInstaller != null ? TblInvoiceForEditOrView.TblInstaller.Mob : "")
                                .Replace("*نام نصاب*", TblInvoiceForEditOrView.TblInstaller != null ? TblInvoiceForEditOrView.TblInstaller.InstallerName : cmbInstaller.Text)
                            };

                            try
                            {
                                // Sending runs on a new thread so the form does not wait for it;
                                // the try block wraps the thread start.
                                var threadSendSMS = new Thread(delegate ()
                                {
                                    clsPublic.SendSms(tblSMSSetting, t);
                                });
                                threadSendSMS.Start();
                            }
                            catch (Exception ex)
                            {
                                AppMessageBox.Show(this, "پیام ارسال نشد." + ex.Message, "اس ام اس ارسال نشد.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }

                AutoSendAfterSave();

                // When no print or serial generation is pending, the form is either disposed or
                // reset through the cancel handler, depending on ClosFormAfterSaveData. Otherwise
                // it stays open for the pending step.
                if (!bolPrint && !bolGenrateSerial)
                    if (clsOption.ClosFormAfterSaveData)
                        this.Dispose();
                    else
                        btnCancelJaltelin_Click(sender, null);
                return;
            }
            // A failed transaction clears both print ids and the print and serial flags, marks the
            // failure and refetches the edited invoice.
            lngInvoiceIDForPrint = 0; lngPayReceiptIDForPrint = 0; bolPrint = false; bolGenrateSerial = false;
            bolLastSaveFailed = true;
            // بازبارگذاری فاکتور اصلاحی: اگر ذخیره شکست خورد، شیء قابل اتکا بماند
            ReloadInvoiceForEditAfterFailedSave();
        }

        // بازبارگذاری فاکتور ذخیره‌شده تا پس از خطا، آبجکت متصل معتبر بماند
        private void ReloadInvoiceForEditAfterFailedSave()
        {
            // The field is replaced with the object returned by Core.Db.Refetch.
            TblInvoiceForEditOrView = Core.Db.Refetch(TblInvoiceForEditOrView);
        }
    }
}
