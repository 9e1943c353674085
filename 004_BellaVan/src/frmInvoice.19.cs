/*
 * Adds three optional features to the sales invoice form: linking the invoice to an appointment
 * booking, opening an installment plan for a saved invoice, and entering the invoice in a foreign
 * currency. Appointments are attached either when the form is built by ForAppointment or later
 * through PickAppointment. In both cases only apptId is set, and AfterInvoiceSavedAppointment does
 * the linking once a saved invoice ID exists. Installment entries open an existing plan or the
 * conversion form, and one-shot flags are consumed after save. The currency controls are created
 * at runtime by SetupInvoiceCurrency, and bolDocCurrencyBusy keeps programmatic updates from
 * triggering the change handlers. Small holder classes and a pill-shaped chip control support the
 * totals layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using static ObvaVo.Windows.Enumaration;
using BellaVan.Classes;
using BellaVan.Forms_Report;

namespace BellaVan
{
    public partial class frmInvoice : frmJaltelin
    {
        static readonly string[] NumericCols = { "clmQuantity", "clmQuantity2", "clmQuantity3", "clmUnitPrice", "clmRowDiscountPercent", "clmRowDiscountAmount", "clmTotalAmount" };

        //====================================================================================
        // نوبت‌دهی در فاکتور فروش
        static readonly Color clrWindow = Color.FromArgb(241, 245, 249);
        static readonly Color clrCard = Color.White;
        static readonly Color clrPrimary = Color.FromArgb(30, 64, 120);
        static readonly Color clrText = Color.FromArgb(51, 65, 85);
        static readonly Color clrFocus = Color.FromArgb(219, 234, 254);
        static readonly Color clrDisabled = Color.FromArgb(235, 238, 243);

        /// <summary>ستون‌های اجباری جدول کالای فاکتور فروش: کالا، تعداد و فی.</summary>
        internal static readonly string[] MandatoryInvoiceColumns = { "clmProductModel", "clmQuantity", "clmUnitPrice" };

        /// <summary>ستون‌های اختیاری جدول کالای فاکتور که نمایش‌شان در تنظیمات قابل تغییر است.</summary>
        static readonly string[] SettingInvoiceColumns = { "clmFactoryName", "clmQuantity2", "clmQuantity3", "clmRowDiscountPercent", "clmRowDiscountAmount", "clmTotalAmountAfterDsicount", "clmDateOfTsv", "clmTotalTax", "clmTotalAmountAnTotalTax", "clmSalesManName", "clmSerial", "clmRepositoryName" };

        static readonly Color clrPage = Color.FromArgb(241, 245, 249);
        static readonly Color clrInk = Color.FromArgb(17, 24, 39);
        static readonly Color clrCaption = Color.FromArgb(75, 85, 99);
        static readonly Color clrMuted = Color.FromArgb(100, 116, 139);
        static readonly Color clrAccent = Color.FromArgb(37, 99, 235);
        static readonly Color clrAccentSoft = Color.FromArgb(219, 234, 254);
        static readonly Color clrHairline = Color.FromArgb(226, 232, 240);
        static readonly System.Reflection.MethodInfo miGetState =
            typeof(Control).GetMethod("GetState", System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.NonPublic, null, new Type[] { typeof(int) }, null);
        static readonly Color clrDebtor = Color.FromArgb(185, 28, 28);
        static readonly Color clrCreditor = Color.FromArgb(21, 128, 61);
        static readonly Color CostSourceColor = Color.FromArgb(37, 99, 235);

        /// <summary>
        /// Appointment features apply only to a normal sales invoice, and only while the
        /// appointment option is on.
        /// </summary>
        bool ApptApplies => _InvoiceType == Invoice_And_PayReceipt_Type.Normal_Invoice && IsApptOn;

        static bool IsApptOn
        {
            get
            {
                // Any exception while reading the option counts as disabled, so the appointment UI
                // stays hidden instead of breaking the form.
                try { return clsOption.ApptEnabled; }
                catch (Exception) { return false; }
            }
        }

        /// <summary>
        /// Builds a draft for the booking's customer with at most one row: quantity 1, unit price
        /// 0. If the booking has no product (ProductID &lt;= 0), the provider's product is used.
        /// For example, booking product 0 and provider product 12 give a row for product 12. With
        /// neither, the draft has no rows.
        /// </summary>
        internal static frmInvoice ForAppointment(ApptBooking b)
        {
            var di = new AiInvoiceDraft { Type = Invoice_And_PayReceipt_Type.Normal_Invoice, CustomerID = b.CustomerID };
            long product = b.ProductID;
            ApptProvider provider = null;
            // A failed provider load is logged and provider stays null. The form still opens, but
            // without the product fallback and with salesman 0.
            try { provider = clsAppt.LoadProvider(b.ProviderID); }
            catch (Exception ex) { clsErrorLog.Write(ex, "ارائه‌دهنده‌ی نوبت برای فاکتور"); }
            if (product <= 0 && provider != null) product = provider.ProductID;
            if (product > 0) di.Rows.Add(new AiInvoiceDraft.Row { ProductID = product, Quantity = 1, UnitPrice = 0 });
            var f = ForAiCommand(di);
            // The booking suffix sits inside parentheses, and PickAppointment relies on this when
            // it replaces everything from the first '('.
            f.lblTitr.Text = "صدور فاکتور فروش (" + ApptText.Booking + " شماره " + ApptUi.Num(b.BookingNumber) + ")";
            // The booking is only remembered here; AfterInvoiceSavedAppointment links it after a
            // successful save.
            f.apptId = b.BookingID;
            int salesMan = provider == null ? 0 : provider.SalesManID;
            // The salesman is applied through BeginInvoke from Shown, so it runs after the Shown
            // handlers return and the form's controls are loaded. The ID is captured in a local
            // variable.
            f.Shown += (s, e) => f.BeginInvoke(new MethodInvoker(() => f.ApplyApptSalesman(salesMan)));
            return f;
        }

        void ApplyApptSalesman(int salesManId)
        {
            // An ID of zero or less means the provider has no salesman (or none was loaded), so
            // the current selection is kept. Nothing is set on a disposed form.
            if (salesManId <= 0 || IsDisposed) return;
            try { cmbSalesMan.SelectedValue = salesManId; }
            catch (Exception ex) { clsErrorLog.Write(ex, "فروشندهٔ نوبت در فاکتور"); }
        }

        void AddApptAction()
        {
            // The action is visible only for a normal invoice with appointments on, while the
            // invoice is new and unsaved, and when the user holds the "appt.open" permission.
            docActions.Extras.Add(new clsDocActions.Extra
            {
                Title = "انتخاب " + ApptText.Booking + " این " + ApptText.Client,
                Description = "فاکتور بابت یکی از " + ApptText.Bookings + " امروز و روزهای نزدیک همین شخص صادر شود و به آن وصل شود",
                Glyph = "\uE787",
                Visible = () => ApptApplies && !IsEditingSavedInvoice && SavedInvoiceId == 0 && clsAccess.Can("appt.open"),
                Run = PickAppointment,
            });
        }

        string SalesManDisplayName()
        {
            // When SelectSalesManInSales is 2 the per-row salesman combo is read, otherwise the
            // header combo. Fallbacks run in order: the selected TblSalesMan item, then a database
            // lookup of the header SelectedValue, then the header combo's text.
            var selectedRowSalesMan = clsOption.SelectSalesManInSales == 2 ? cmbSelectSalesManInRow.SelectedItem : cmbSalesMan.SelectedItem;
            var model = (selectedRowSalesMan as TblSalesMan) ?? (cmbSalesMan.SelectedItem as TblSalesMan);
            if (model != null) return model.SalesManName;
            var val = cmbSalesMan.SelectedValue;
            if (val != null && int.TryParse(val.ToString(), out int id))
            {
                var sm = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans.FirstOrDefault(x => x.SalesManID == id);
                if (sm != null) return sm.SalesManName;
            }
            return cmbSalesMan.Text;
        }

        int CurrentSalesManId()
        {
            // The row combo is used only under option 2 and only if it has a value; otherwise the
            // header value is used. The result is 0 when there is no value or it is not an
            // integer.
            var val = (clsOption.SelectSalesManInSales == 2 && cmbSelectSalesManInRow.SelectedValue != null ? cmbSelectSalesManInRow.SelectedValue : cmbSalesMan.SelectedValue) ?? cmbSalesMan.SelectedValue;
            return val != null && int.TryParse(val.ToString(), out int id) ? id : 0;
        }

        void PickAppointment()
        {
            // A customer must be chosen first, because bookings are listed per customer.
            var cust = ucCustomerSelect1.TblCustomerInstance;
            if (cust == null) { AppMessageBox.Show(this, "اول طرف حساب فاکتور را انتخاب کنید.", ApptText.Booking, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            ApptProvider mine = null;
            // A failure is logged and mine stays null. The list is then not reordered, and a new
            // booking is offered with provider 0.
            try { mine = clsAppt.ProviderOfSalesman(CurrentSalesManId()); } catch (Exception ex) { clsErrorLog.Write(ex, "ارائه‌دهنده‌ی فروشنده‌ی فاکتور"); }
            List<ApptBooking> open;
            // Open bookings are searched from 7 days before today to 30 days after.
            try { open = clsAppt.OpenForCustomer(cust.CustomerID, 0, DateTime.Today.AddDays(-7), DateTime.Today.AddDays(30)); }
            catch (Exception ex) { clsErrorLog.Write(ex, "نوبت‌های شخص برای فاکتور"); AppMessageBox.Show(this, "نوبت‌ها خوانده نشد: " + ex.Message, ApptText.Booking, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            // نوبت‌های همین فروشنده اول فهرست می‌آیند
            if (mine != null) open = open.OrderByDescending(b => b.ProviderID == mine.ProviderID).ToList();
            // Each item shows date with weekday, start time, provider name and booking number, in
            // the same order as open, so a picked index maps straight back to open[idx].
            var items = open.Select(b => ApptUi.DateWithDay(b.BookDate) + "   " + ApptTime.Text(b.StartMin) + "   " + b.ProviderName + "   (شماره " + ApptUi.Num(b.BookingNumber) + ")").ToList();
            // The new-booking entry is always last, so its index equals open.Count. With 3
            // bookings, indexes 0 to 2 pick a booking and 3 creates one.
            items.Add("＋ ثبت " + ApptText.Booking + " تازه برای «" + cust.CustomerName + "»" + (mine != null ? " نزد " + mine.Name : ""));
            int idx = frmApptPick.Pick(this, ApptText.Booking + " " + cust.CustomerName,
                open.Count == 0 ? "برای این شخص " + ApptText.Booking + " بدون فاکتور نیست؛ " + ApptText.Booking + " تازه ثبت کنید" : "فاکتور بابت کدام " + ApptText.Booking + " باشد؟", items);
            // A negative index means the picker was cancelled, and nothing changes.
            if (idx < 0) return;
            ApptBooking chosen;
            if (idx == open.Count)
            {
                // نوبت تازه برای همین شخص نزد همین فروشنده
                var fresh = ApptActions.NewBooking(this, mine == null ? 0 : mine.ProviderID, clsPublic.DefaultInputDate, -1, cust);
                // A null result means the new-booking dialog was cancelled.
                if (fresh == null) return;
                chosen = fresh;
            }
            else chosen = open[idx];
            // Only the pending booking ID changes here; linking waits for the save.
            apptId = chosen.BookingID;
            // Choosing a booking moves the salesman to that booking's provider, if the provider
            // and its salesman exist.
            var prov = clsAppt.LoadProvider(chosen.ProviderID);
            if (prov != null) ApplyApptSalesman(prov.SalesManID);
            // Keeps the title text before the first '(' and appends the new booking number, so
            // picking again replaces the old suffix instead of stacking it.
            lblTitr.Text = lblTitr.Text.Split('(')[0].TrimEnd() + " (" + ApptText.Booking + " شماره " + ApptUi.Num(chosen.BookingNumber) + ")";
        }

        /// <summary>پس از ذخیره، فاکتور را به نوبت وصل می‌کند و اتصال فاکتورِ ویرایش‌شده را به فاکتور تازه منتقل می‌کند</summary>
        void AfterInvoiceSavedAppointment()
        {
            try
            {
                // Nothing is linked until the save has produced a positive invoice ID.
                if (lngLastSavedInvoiceID <= 0) return;
                // When an edited invoice is saved under a different ID, the appointment links of
                // the old invoice are moved to the new one.
                if (apptEditedInvoiceId > 0 && apptEditedInvoiceId != lngLastSavedInvoiceID)
                    clsAppt.RelinkInvoice(apptEditedInvoiceId, lngLastSavedInvoiceID);
                if (apptId > 0)
                {
                    // apptId is cleared after linking so a later save of the same form does not
                    // link the booking again.
                    clsAppt.LinkInvoice(apptId, lngLastSavedInvoiceID, clsPublic.shortUserID);
                    apptId = 0;
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "اتصال فاکتور به نوبت"); }
        }

        //====================================================================================
        // فروش اقساطی در فاکتور
        //====================================================================================
        bool InstallmentApplies => _InvoiceType == Invoice_And_PayReceipt_Type.Normal_Invoice;
        /// <summary>
        /// Installment menus need both a normal invoice and the installment option.
        /// </summary>
        bool InstallmentMenusOn => InstallmentApplies && clsOption.InstallmentEnabled;

        /// <summary>
        /// A new, unsaved invoice gives 0, which hides the installment action and stops
        /// OpenInstallmentOfSavedInvoice.
        /// </summary>
        long SavedInvoiceId => TblInvoiceForEditOrView == null ? 0 : TblInvoiceForEditOrView.InvoiceID;

        void AddInstallmentAction()
        {
            docActions.Extras.Add(new clsDocActions.Extra
            {
                Title = "تبدیل به اقساط / اقساط این فاکتور",
                Description = "فروش اقساطی: پیش‌پرداخت، روش سود، جدول اقساط و دریافت قسط",
                Glyph = "\uE787",
                Visible = () => InstallmentMenusOn && SavedInvoiceId > 0 && clsAccess.Can("inv.installment.open"),
                Run = OpenInstallmentOfSavedInvoice
            });
        }

        /// <summary>پرونده اقساط فاکتور ذخیره‌شده را باز می‌کند؛ اگر هنوز تبدیل
        /// نشده باشد فرم تبدیل باز می‌شود.</summary>
        void OpenInstallmentOfSavedInvoice()
        {
            long invoiceId = SavedInvoiceId;
            if (invoiceId <= 0) return;
            InstallmentPlanInfo plan = null;
            // A lookup failure is logged and treated as no plan, so control falls through to the
            // conversion form.
            try { plan = clsInstallment.PlanOfInvoice(invoiceId); }
            catch (Exception ex) { clsErrorLog.Write(ex, "پرونده اقساط فاکتور"); }
            // An existing plan opens modally and the method returns, so the conversion form is not
            // also opened.
            if (plan != null) { using (var f = new frmInstallments(plan.PlanID)) f.ShowDialog(this); return; }
            OpenInstallmentPlan(invoiceId);
        }

        void OpenInstallmentPlan(long invoiceId)
        {
            // Conversion also needs the "inv.installment.new" permission; without it no form
            // opens.
            if (invoiceId <= 0 || !clsAccess.Demand("inv.installment.new", this)) return;
            try { InstallmentLauncher.OpenNew(this, invoiceId); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "تبدیل فاکتور به اقساط");
                AppMessageBox.Show(this, "فرم تبدیل به اقساط باز نشد: " + ex.Message, "فروش اقساطی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>آیا فاکتورِ ثبت‌شده‌ای که ویرایش می‌شود پرونده اقساط دارد.</summary>
        bool EditingInstallmentInvoice()
        {
            // The answer is true only when editing a saved normal invoice. A lookup error counts
            // as no plan.
            if (!IsEditingSavedInvoice || !InstallmentApplies) return false;
            try { return clsInstallment.HasPlan(TblInvoiceForEditOrView.InvoiceID); }
            catch (Exception ex) { clsErrorLog.Write(ex, "بررسی پرونده اقساط فاکتور"); return false; }
        }

        /// <summary>پس از ذخیره: یادداشت اقساط را نشان می‌دهد و در صورت درخواست فرم تبدیل به اقساط را باز می‌کند.</summary>
        void AfterInvoiceSavedInstallment()
        {
            // The note is shown at most once: it is cleared right after, whether or not it was
            // shown.
            if (!string.IsNullOrEmpty(installmentEditNote))
            {
                AppMessageBox.Show(this, installmentEditNote, "فاکتور اقساطی", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            installmentEditNote = null;
            if (settleInstallment)
            {
                // The flag is reset before opening, so the conversion form opens once per request.
                settleInstallment = false;
                OpenInstallmentPlan(lngLastSavedInvoiceID);
            }
        }

        //====================================================================================
        // واحد پولی در فاکتور فروش
        bool InvoiceCurrencyReady => cmbDocCurrency != null;

        /// <summary>ارز انتخاب‌شده (نه پایهٔ شرکت)، null وقتی واحد پایه انتخاب شده یا واحد پولی در این فرم به کار نمی‌رود.</summary>
        clsCurrency.Currency SelectedDocCurrency
        {
            // Combo index 0 is the base currency, and index i maps to docCurrencies[i - 1]. For
            // example, index 2 is docCurrencies[1].
            get { return cmbDocCurrency == null || cmbDocCurrency.SelectedIndex <= 0 ? null : docCurrencies[cmbDocCurrency.SelectedIndex - 1]; }
        }

        List<CurrencyInput> InvoiceCurrencyInputs()
        {
            // Returns an empty list when the currency controls were not created; otherwise it
            // returns the three inputs with their captions and widths.
            var inputs = new List<CurrencyInput>();
            if (!InvoiceCurrencyReady) return inputs;
            inputs.Add(new CurrencyInput { Caption = "واحد پولی", Input = cmbDocCurrency, Width = 150 });
            inputs.Add(new CurrencyInput { Caption = "نرخ", Input = txtDocRate, Width = 130 });
            inputs.Add(new CurrencyInput { Caption = "معادل ارزی", Input = txtDocForeign, Width = 150 });
            return inputs;
        }

        void SetupInvoiceCurrency()
        {
            // Runs at most once: it is skipped when the currency module is off or the controls
            // already exist.
            if (!clsCurrency.Enabled || InvoiceCurrencyReady) return;
            try { docCurrencies = clsCurrency.List(true); }
            catch (Exception ex) { clsErrorLog.Write(ex, "ارزهای فاکتور"); return; }
            // A pending currency ID takes priority over the edited invoice's ID. It is cleared so
            // it is used only once.
            long idToLoad = lngCurrencyPendingID > 0 ? lngCurrencyPendingID
                : (TblInvoiceForEditOrView != null ? TblInvoiceForEditOrView.InvoiceID : 0);
            lngCurrencyPendingID = 0;
            clsCurrency.DocInfo saved = idToLoad > 0 ? SafeLoadDoc(idToLoad) : null;
            if (saved != null && docCurrencies.All(c => c.CurrencyID != saved.CurrencyID))
            {
                clsCurrency.Currency own = clsCurrency.Find(saved.CurrencyID);
                if (own != null) docCurrencies.Add(own);   // ارز سند حتی اگر از فهرست فعال خارج شده باشد
            }
            // With no currencies at all, no controls are built and the feature stays off.
            if (docCurrencies.Count == 0) return;
            // بدون اجازه‌ی تغییر در سند: فقط سندِ واحد پولی‌دارِ ثبت‌شده نمایش داده می‌شود
            if (!clsCurrency.DocChangeEnabled && (saved == null || saved.CurrencyID == 0)) return;

            Font uiFont = txtDescription.Font;
            // Items are the base name followed by docCurrencies in list order. This keeps the
            // index-minus-one mapping of SelectedDocCurrency.
            cmbDocCurrency = new ComboBox { Name = "cmbDocCurrency", DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Font = uiFont };
            cmbDocCurrency.Items.Add(clsCurrency.BaseName);
            foreach (var c in docCurrencies) cmbDocCurrency.Items.Add(c.Name);
            cmbDocCurrency.SelectedIndex = 0;

            // The rate box stays disabled until a foreign currency is chosen; the foreign amount
            // box is computed and read-only.
            txtDocRate = new TextBox { Name = "txtDocRate", RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Left, Font = uiFont, Enabled = false };
            txtDocForeign = new TextBox { Name = "txtDocForeign", RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Left, Font = uiFont, ReadOnly = true, TabStop = false };

            cmbDocCurrency.SelectedIndexChanged += (a, e) => DocCurrencyChanged();
            // Only user typing (not programmatic updates under the busy flag) marks the rate as
            // edited. After that, DocDateChanged no longer overwrites it.
            txtDocRate.TextChanged += (a, e) => { if (!bolDocCurrencyBusy) { bolDocRateEdited = true; UpdateDocForeign(); } };
            txtDocRate.Leave += (a, e) => FormatDocRate();
            // Changes to the sales date or the invoice total recompute the suggested rate and the
            // foreign equivalent.
            mskDateSales.TextChanged += (a, e) => DocDateChanged();
            txtTotalAmount.TextChanged += (a, e) => UpdateDocForeign();
            // The saved currency is applied after the handlers are attached.
            // ShowSavedInvoiceCurrency sets the busy flag so DocCurrencyChanged does not reset the
            // saved rate.
            if (saved != null) ShowSavedInvoiceCurrency(saved);
            // در پیش‌فاکتور واحد پولی قابل تغییر نیست
            if (Tag != null && Tag.ToString().ToLower() == Document_Type.PreInvoice.ToString().ToLower())
            { cmbDocCurrency.Enabled = false; txtDocRate.Enabled = false; }
        }

        void LoadInvoiceCurrency(long invoiceId)
        {
            // Reloads the currency of another invoice into controls that already exist. With no
            // saved document, the form returns to the base currency.
            if (!InvoiceCurrencyReady) return;
            var saved = SafeLoadDoc(invoiceId);
            if (saved == null) { ResetInvoiceCurrency(); return; }
            if (docCurrencies.All(c => c.CurrencyID != saved.CurrencyID))
            {
                // سندِ تثبیت‌شده‌ای هم که ارزش از فهرست فعال خارج شده باقی می‌ماند
                var old = clsCurrency.Find(saved.CurrencyID);
                // If the saved currency cannot be found at all, the current selection is left as
                // it is.
                if (old == null) return;
                docCurrencies.Add(old);
                // Adding to both the list and the combo keeps combo index equal to list index plus
                // one.
                cmbDocCurrency.Items.Add(old.Name);
            }
            ShowSavedInvoiceCurrency(saved);
        }

        void ResetInvoiceCurrency()
        {
            if (!InvoiceCurrencyReady) return;
            // The busy flag silences the combo and rate handlers during the reset. The finally
            // block clears it even if an assignment throws.
            bolDocCurrencyBusy = true;
            try { cmbDocCurrency.SelectedIndex = 0; txtDocRate.Text = ""; txtDocRate.Enabled = false; bolDocRateEdited = false; }
            finally { bolDocCurrencyBusy = false; }
            UpdateDocForeign();
        }

        /// <summary>خواندن ارز سند با گزارش خطای استاندارد؛ خطا هرگز فاکتور را مسدود نمی‌کند (واحد پایه می‌ماند)</summary>
        static clsCurrency.DocInfo SafeLoadDoc(long invoiceId)
        {
            // A load error is logged and returns null, which callers treat as the base currency.
            try { return clsCurrency.LoadDoc(1, invoiceId); }
            catch (Exception ex) { clsErrorLog.Write(ex, "ارز فاکتور"); return null; }
        }

        void ShowSavedInvoiceCurrency(clsCurrency.DocInfo saved)
        {
            // A currency missing from the list leaves the controls unchanged.
            int idx = docCurrencies.FindIndex(c => c.CurrencyID == saved.CurrencyID);
            if (idx < 0) return;
            bolDocCurrencyBusy = true;
            try
            {
                cmbDocCurrency.SelectedIndex = idx + 1;             // ردیف ۰ = واحد پایه
                txtDocRate.Enabled = true;
                txtDocRate.Text = clsCurrency.FormatRate(saved.Rate);
                // A saved rate counts as entered, so later date changes do not replace it with the
                // day's rate.
                bolDocRateEdited = true;
            }
            finally { bolDocCurrencyBusy = false; }
            UpdateDocForeign();
        }

        /// <summary>انتخاب ارز: نرخ پیشنهادیِ روز سند گذاشته می‌شود و اگر نرخی نباشد پیام داده می‌شود</summary>
        void DocCurrencyChanged()
        {
            if (bolDocCurrencyBusy) return;
            clsCurrency.Currency c = SelectedDocCurrency;
            bolDocCurrencyBusy = true;
            // Picking a foreign currency enables the rate box, clears the edited flag and fills in
            // the suggested rate for the document date. Picking the base currency clears and
            // disables the box.
            try { txtDocRate.Enabled = c != null; bolDocRateEdited = false; txtDocRate.Text = c == null ? "" : DefaultRateText(c); }
            finally { bolDocCurrencyBusy = false; }
            UpdateDocForeign();
            // The message appears only for a foreign currency whose suggested rate is missing. An
            // empty rate text parses to 0.
            if (c != null && ParseDocRate() <= 0)
                AppMessageBox.Show("برای " + c.Name + " نرخی ثبت نشده است.\nنرخ را همین‌جا وارد کنید یا در تنظیمات ← انتخاب واحد پولی ثبت کنید.", "نرخ ارز", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>نرخ پیشنهادیِ یک ارز در فاکتور: نرخِ روز سند.</summary>
        string DefaultRateText(clsCurrency.Currency c)
        {
            DateTime d = DateTime.Today;
            // Uses today unless the sales date text is at least StripRow2Pad characters long and
            // parses as a date.
            if (mskDateSales != null && mskDateSales.Text.Length >= StripRow2Pad && CheckReports.ParseDate(mskDateSales.Text) is DateTime pd) d = pd;
            decimal r = clsCurrency.RateOn(c.CurrencyID, d);
            // With no rate for that day the text is empty, which ParseDocRate reads as 0.
            return r > 0 ? clsCurrency.FormatRate(r) : "";
        }

        /// <summary>به‌روزرسانی نرخِ پیشنهادی با تغییر تاریخ فروش، تا وقتی کاربر خودش نرخ وارد یا ارز را بازانتخاب نکرده</summary>
        void DocDateChanged()
        {
            var c = SelectedDocCurrency;
            // The suggestion follows the date only for a foreign currency whose rate the user has
            // not typed, outside programmatic updates, and once the date text is long enough.
            if (c == null || bolDocRateEdited || bolDocCurrencyBusy || mskDateSales.Text.Length < StripRow2Pad) return;
            bolDocCurrencyBusy = true;
            try { txtDocRate.Text = DefaultRateText(c); }
            finally { bolDocCurrencyBusy = false; }
            UpdateDocForeign();
        }

        void FormatDocRate()
        {
            decimal r = ParseDocRate();
            // Unparseable or non-positive text is left as typed.
            if (r <= 0) return;
            bolDocCurrencyBusy = true;
            // Reformatting under the busy flag keeps it from counting as a user edit.
            try { txtDocRate.Text = clsCurrency.FormatRate(r); }
            finally { bolDocCurrencyBusy = false; }
        }

        decimal ParseDocRate()
        {
            // Any missing, unparseable or non-positive rate returns 0, which every caller treats
            // as "no rate".
            return txtDocRate != null && clsCurrency.TryParseAmount(txtDocRate.Text, out decimal r) && r > 0 ? r : 0;
        }

        /// <summary>جمع کل فاکتور به واحد پایه</summary>
        decimal DocTotalBase()
        {
            // An unparseable total counts as 0.
            return clsCurrency.TryParseAmount(txtTotalAmount.Text, out decimal t) ? t : 0;
        }

        void UpdateDocForeign()
        {
            if (txtDocForeign == null) return;
            clsCurrency.Currency c = SelectedDocCurrency;
            decimal r = ParseDocRate();
            // The foreign amount comes from the base total, the rate and the currency's decimal
            // places. It is blank for the base currency or when there is no valid rate.
            txtDocForeign.Text = c == null || r <= 0 ? "" : clsCurrency.FormatWithName(clsCurrency.ToForeign(DocTotalBase(), r, c.Decimals), c);
        }

        /// <summary>بدون نرخ درستِ ارز، سند نباید با یک مبلغ ارزیِ ساختگی ثبت و چاپ شود</summary>
        bool ValidateInvoiceCurrency()
        {
            var c = SelectedDocCurrency;
            // The base currency, or a foreign currency with a positive rate, passes. Only a
            // foreign currency without a rate blocks the save.
            if (c == null || ParseDocRate() > 0) return true;
            AppMessageBox.Show("نرخ " + c.Name + " را وارد کنید.", "نرخ ارز", MessageBoxButtons.OK, MessageBoxIcon.Information);
            if (txtDocRate.CanFocus) txtDocRate.Focus();
            return false;
        }

        /// <summary>ذخیره‌ی ارز و نرخ سند همراه مبلغ پایه</summary>
        void SaveInvoiceCurrency(long invoiceId, decimal baseTotal)
        {
            if (!InvoiceCurrencyReady) return;
            clsCurrency.Currency c = SelectedDocCurrency;
            // The base currency is stored as currency ID 0, together with whatever rate
            // ParseDocRate returns.
            clsCurrency.SaveDoc(1, invoiceId, c == null ? 0 : c.CurrencyID, ParseDocRate(), baseTotal);
        }

        bool IsSelectedProduct(sp_TotalProductResult product)
        {
            // Matches a product row against the product currently chosen in the product selector.
            return product.ProductId == ucProductSelect1.TblProductInstance.ProductID;
        }

        void RelayoutTotals(object sender, EventArgs e)
        {
            // Adapter with an event-handler signature so LayoutTotals can be attached to control
            // events.
            LayoutTotals();
        }

        /// <summary>
        /// Plain holder pairing a caption label with its input; it has no behavior of its own.
        /// </summary>
        sealed class SummaryField
        {
            public Label Caption;
            public Control Input;
        }

        /// <summary>
        /// Holder for one totals cell: caption, its inputs, width, a control named VisibleSource,
        /// and an Allowed flag that starts true.
        /// </summary>
        sealed class TotalsCell
        {
            public Label Caption;
            public Control[] Inputs;
            public int Width;
            public Control VisibleSource;
            public bool Allowed = true;
        }

        sealed class MoreField
        {
            public Label Caption;
            public Control Input;
            public int Width;
        }

        /// <summary>
        /// Owner-drawn, non-focusable pill that shows text on a colored rounded background. Double
        /// buffering and ResizeRedraw make it repaint cleanly when its size changes.
        /// </summary>
        sealed class BalanceChip : Control
        {
            Color fill = Color.White;
            Color ink = Color.Black;

            public BalanceChip()
            {
                SetStyle(ControlStyles.Selectable, false);
                SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                TabStop = false;
                BackColor = Color.White;
                RightToLeft = RightToLeft.Yes;
                // Bold Tahoma with GDI charset 178, the Arabic character set, to suit the
                // right-to-left text.
                Font = new Font("Tahoma", 9f, FontStyle.Bold, GraphicsUnit.Point, 178);
            }

            /// <summary>
            /// Width needed to fit the text, plus StripRowH of padding.
            /// </summary>
            public int PreferredWidth => TextRenderer.MeasureText(Text, Font).Width + StripRowH;

            /// <summary>
            /// Stores the fill and text colors and invalidates the control so OnPaint redraws with
            /// them.
            /// </summary>
            public void SetText(string text, Color back, Color fore)
            {
                Text = text;
                fill = back;
                ink = fore;
                Invalidate();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                Graphics g = e.Graphics;
                g.Clear(BackColor);
                // With empty text only the background is cleared, so no pill is drawn.
                if (Text.Length == 0) return;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // A corner radius of half the height gives fully rounded ends. The 0.5 offset and
                // the size minus one keep the anti-aliased edge inside the control.
                using (GraphicsPath path = LoginPaint.RoundedRect(new RectangleF(0.5f, 0.5f, Width - 1, Height - 1), Height / 2f))
                using (var brush = new SolidBrush(fill))
                    g.FillPath(brush, path);
                // Text is inset 12 pixels on each side and ends with an ellipsis when it does not
                // fit.
                TextRenderer.DrawText(g, Text, Font, new Rectangle(12, 0, Width - 24, Height), ink,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
            }
        }

        /// <summary>
        /// Caption, input control and width for each currency field returned by
        /// InvoiceCurrencyInputs.
        /// </summary>
        sealed class CurrencyInput
        {
            public string Caption;
            public Control Input;
            public int Width;
        }
    }
}
