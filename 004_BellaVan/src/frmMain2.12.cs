/*
 * Sets up two parts of the main window: the context menus behind several buttons, and a calendar
 * tab inside tabTools. ApplyMenuPanels attaches click handlers and inserts extra items into
 * mnuCheck and mnuOtherFactor next to existing anchor items. It then hands each menu to MenuPanel:
 * Attach for the menu itself, Group for a heading on the first item of a block, and Item for
 * glyph, colour and a one-line description. BuildCalendarTab creates the calendar controls, wires
 * their events and inserts the tab second in tabTools. A one-second timer then keeps the header
 * clock and the "today" marker current, and the form's Shown event runs the first notes refresh
 * and the startup reminders.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    public partial class frmMain2 : frmJaltelin
    {
        /// <summary>
        /// منوهای زمینه را به پنل‌های منو متصل می‌کند و آیتم‌های چک صیادی، امانی، اقساط، حقوق و دستمزد،
        /// پایان دوره، محافظ فلش و نوبت‌دهی را به منوها می‌افزاید.
        /// </summary>
        private void ApplyMenuPanels()
        {
            ((Control)btnChek).ContextMenuStrip = mnuCheck;
            // Named handlers and lambdas are attached here, before the items are inserted or
            // styled below, so each click works whatever position MenuPanel later gives the item.
            mnuVosoleCheckeMoshtari.Click += mnuVosoleCheckeMoshtari_Click;
            mnuMoshahedeMoshakhasateChek.Click += mnuMoshahedeMoshakhasateChek_Click;
            // Modal dialogs are created inside using, so each form is disposed as soon as
            // ShowDialog returns; the editor is a fresh instance on every click.
            mnuEslaheMoshakhasateChek.Click += (s, e) => { using (var frm = new frmCheckEdit()) frm.ShowDialog(this); };
            mnuGozaresheAsnad.Click += mnuGozaresheAsnad_Click;
            // All three bank items share ShowBankTransaction and differ only in the
            // clsBankOperation.Kind they pass.
            واریزوجهبهحسابToolStripMenuItem.Click += (s, e) => ShowBankTransaction(clsBankOperation.Kind.Deposit);
            toolStripMenuItem2.Click += (s, e) => ShowBankTransaction(clsBankOperation.Kind.Withdraw);
            انتقالوجهبینبانکهاToolStripMenuItem.Click += (s, e) => ShowBankTransaction(clsBankOperation.Kind.Transfer);
            mnuPasKardaneCheckeKhodeman.Click += (s, e) => { using (var frm = new frmCheckDeposit(frmCheckDeposit.Mode.Pass)) frm.ShowDialog(this); };

            // بانک: واریز/برداشت/انتقال + چک‌های در بانک (وصول و پاس)
            MenuPanel.Attach(mnuBank, "عملیات بانکی", "واریز، برداشت و انتقال وجه، وصول و پاس چک", MenuBlue, true, MenuIcons.Make("bank"));
            MenuPanel.Group(واریزوجهبهحسابToolStripMenuItem, "عملیات حساب");
            MenuPanel.Item(واریزوجهبهحسابToolStripMenuItem, GlyphDown, MenuGreen, "ثبت واریز نقدی به حساب بانکی");
            MenuPanel.Item(toolStripMenuItem2, GlyphUp, MenuOrange, "ثبت برداشت نقدی از حساب بانکی");
            MenuPanel.Item(انتقالوجهبینبانکهاToolStripMenuItem, GlyphSwap, MenuBlue, "جابجایی وجه بین حساب‌های بانکی خودتان");
            MenuPanel.Group(mnuVosoleCheckeMoshtari, "چک‌ها در بانک");
            MenuPanel.Item(mnuVosoleCheckeMoshtari, GlyphCheck, MenuTeal, "نقد شدن چک دریافتی از مشتری در حساب");
            MenuPanel.Item(mnuPasKardaneCheckeKhodeman, GlyphDone, MenuViolet, "پرداخت چک صادره از حساب شما");

            #region چک

            // These four items are built in code rather than in the designer, so they exist only
            // once this method has run.
            var chequeIdentity = new ToolStripMenuItem("ثبت چک صیادی (گیرندگان)");
            ToolStripMenuItem sayadPrint = new ToolStripMenuItem("چاپ روی چک صیادی");
            ToolStripMenuItem sayadSettings = new ToolStripMenuItem("تنظیمات چاپ چک صیادی");
            var sayadTracking = new ToolStripMenuItem("رهگیری چک");

            chequeIdentity.Click += (s, e) => { using (var frm = new frmSayadCheck()) frm.ShowDialog(this); };
            sayadTracking.Click += (s, e) => { using (var frm = new frmCheckTracking()) frm.ShowDialog(this); };
            sayadPrint.Click += (s, e) => frmSayadPrint.Open(this);
            sayadSettings.Click += (s, e) => { using (var frm = new frmSayadPrintSettings()) frm.ShowDialog(this); };
            // mnuMoshahedeMoshakhasateChek must already be in mnuCheck: IndexOf returns -1 when it
            // is missing, and Insert(-1, ...) throws ArgumentOutOfRangeException.
            int checkIndex = mnuCheck.Items.IndexOf(mnuMoshahedeMoshakhasateChek);
            // Every insert uses the same index, so the last one ends up first. The order is
            // reversed here. Starting from index k, the final layout is chequeIdentity at k,
            // sayadTracking, sayadPrint, sayadSettings, the separator at k+4, then
            // mnuMoshahedeMoshakhasateChek at k+5.
            mnuCheck.Items.Insert(checkIndex, new ToolStripSeparator());
            mnuCheck.Items.Insert(checkIndex, sayadSettings);
            mnuCheck.Items.Insert(checkIndex, sayadPrint);
            mnuCheck.Items.Insert(checkIndex, sayadTracking);
            mnuCheck.Items.Insert(checkIndex, chequeIdentity);

            // امور چک: دسته‌های عملیاتی، چک صیادی و چاپ
            MenuPanel.Attach(mnuCheck, "امور چک", "خواباندن، برگشت، ثبت صیادی و رهگیری چک‌ها", MenuTeal, true, MenuIcons.Make("check"));
            MenuPanel.Group(mnuGozashtaneChekBeHesab, "عملیات چک");
            MenuPanel.Item(mnuGozashtaneChekBeHesab, GlyphBank, MenuBlue, "خواباندن چک دریافتی به حساب بانکی");
            MenuPanel.Item(mnuSabteChekeBargashti, GlyphUndo, MenuRed, "ثبت برگشت خوردن چک و برگشت به حساب شخص");
            // Group receives the first item of each block, so the blocks follow the insertion
            // order set above.
            MenuPanel.Group(chequeIdentity, "چک صیادی");
            MenuPanel.Item(chequeIdentity, GlyphPeople, MenuTeal, "شناسه صیادی و گیرندگان حقیقی/حقوقی با کد یا شناسه ملی");
            MenuPanel.Item(sayadTracking, GlyphTrack, MenuSky, "سابقه کامل: از چه کسی گرفته شد، به چه کسانی داده شد");
            MenuPanel.Group(sayadPrint, "چاپ چک");
            MenuPanel.Item(sayadPrint, GlyphPrint, MenuTeal, "نوشتن تاریخ، مبلغ به عدد و حروف و گیرنده روی برگ چک");
            MenuPanel.Item(sayadSettings, GlyphSettings, MenuViolet, "چاپگر، جهت ورود چک و جای هر خانه روی برگ چک");
            MenuPanel.Group(mnuMoshahedeMoshakhasateChek, "مشاهده و گزارش");
            MenuPanel.Item(mnuMoshahedeMoshakhasateChek, GlyphView, MenuSky, "جزئیات و وضعیت فعلی یک چک");
            MenuPanel.Item(mnuGozaresheAsnad, GlyphReport, MenuViolet, "گزارش چک‌ها و اسناد دریافتی و پرداختی");
            MenuPanel.Group(mnuEslaheMoshakhasateChek, "ویرایش");
            MenuPanel.Item(mnuEslaheMoshakhasateChek, GlyphEdit, MenuAmber, "اصلاح شماره، سررسید، بانک و شعبه چک؛ چک خرج‌شده هم سابقه اصلاح دارد");

            #endregion
            #region ثبت های متفرقه

            // Placed directly after btnBuyeAmani. If btnBuyeAmani were missing, IndexOf would give
            // -1, and the +1 would put this item at the top of the strip.
            var mnuConsignment = new ToolStripMenuItem("مانده کالای امانی");
            mnuConsignment.Click += (s, e) => BellaVan.Forms_Report.ConsignmentReport.Show(this);
            mnuOtherFactor.Items.Insert(
                mnuOtherFactor.Items.IndexOf(btnBuyeAmani) + 1, mnuConsignment);

            #region اقساط
            //فروش اقساطی
            var mnuInstallments = new ToolStripMenuItem("مدیریت اقساط") { Name = "mnuInstallments" };
            // Forms opened with Show(this) are modeless and owned by the main window; they are not
            // disposed here, unlike the ShowDialog forms.
            mnuInstallments.Click += (s, e) => new frmInstallments().Show(this);
            var mnuInstallmentNew = new ToolStripMenuItem("تبدیل فاکتور فروش به اقساط") { Name = "mnuInstallmentNew" };
            // InstallmentLauncher.OpenNew gets 0 as its second argument when opened from the menu.
            mnuInstallmentNew.Click += (s, e) => InstallmentLauncher.OpenNew(this, 0);
            var mnuInstallmentDue = new ToolStripMenuItem("اقساط سررسید و معوق") { Name = "mnuInstallmentDue" };
            mnuInstallmentDue.Click += (s, e) =>
                new frmInstallments { StartWithOverdue = true }.Show(this);

            // Same reverse insert pattern: after these three calls the strip reads
            // mnuInstallments, mnuInstallmentNew, mnuInstallmentDue, then mnuOneSaleMultiBuye.
            int installmentIndex = mnuOtherFactor.Items.IndexOf(mnuOneSaleMultiBuye);
            mnuOtherFactor.Items.Insert(installmentIndex, mnuInstallmentDue);
            mnuOtherFactor.Items.Insert(installmentIndex, mnuInstallmentNew);
            mnuOtherFactor.Items.Insert(installmentIndex, mnuInstallments);

            // Visibility is decided each time the menu opens, so a change to
            // clsOption.InstallmentEnabled shows up without restarting the form.
            mnuOtherFactor.Opening += (s, e) =>
            {
                bool on = false;
                // If reading the option throws, the exception is swallowed and the three items
                // stay hidden, because on keeps its false default.
                try { on = clsOption.InstallmentEnabled; } catch (Exception) { }
                // Available rather than Visible is set, so hidden items also take no space in the
                // strip's layout.
                mnuInstallments.Available = mnuInstallmentNew.Available = mnuInstallmentDue.Available = on;
            };
            #endregion
            #region حقوق و دستمزد
            //حقوق و دستمزد
            var mnuPayroll = new ToolStripMenuItem("ثبت سند حقوق کارمندان") { Name = "mnuPayroll" };
            mnuPayroll.Click += (s, e) => new frmPayroll().Show(this);
            var mnuAttendance = new ToolStripMenuItem("تردد کارمندان") { Name = "mnuAttendance" };
            mnuAttendance.Click += (s, e) => { using (var frm = new frmAttendance()) frm.ShowDialog(this); };
            var mnuPayrollSettings = new ToolStripMenuItem("تنظیمات حقوق و دستمزد") { Name = "mnuPayrollSettings" };
            mnuPayrollSettings.Click += (s, e) => { using (var frm = new frmPayrollSettings()) frm.ShowDialog(this); };

            // The index is read again instead of reusing installmentIndex, because the three
            // inserts above moved mnuOneSaleMultiBuye down by three. The stale value would drop
            // the payroll items inside the installment block.
            int payrollIndex = mnuOtherFactor.Items.IndexOf(mnuOneSaleMultiBuye);
            // Final order after this block: the installment items, then mnuPayroll, mnuAttendance,
            // mnuPayrollSettings, then mnuOneSaleMultiBuye.
            mnuOtherFactor.Items.Insert(payrollIndex, mnuPayrollSettings);
            mnuOtherFactor.Items.Insert(payrollIndex, mnuAttendance);
            mnuOtherFactor.Items.Insert(payrollIndex, mnuPayroll);
            #endregion
            #region عملیات پایان دوره
            var mnuPeriodEnd = new ToolStripMenuItem("عملیات پایان دوره") { Name = "mnuPeriodEnd" };
            mnuPeriodEnd.Click += (s, e) => new frmPeriodEnd().Show(this);
            // A single item, inserted straight before the current position of mnuOneSaleMultiBuye,
            // so it follows the payroll block.
            mnuOtherFactor.Items.Insert(mnuOtherFactor.Items.IndexOf(mnuOneSaleMultiBuye), mnuPeriodEnd);
            #endregion
            #region محافظ فلش

            var mnuUsbGuard = new ToolStripMenuItem("محافظ فلش") { Name = "mnuUsbGuard" };
            mnuUsbGuard.Click += (s, e) => new frmUsbGuard().Show(this);
            // Also placed just before mnuOneSaleMultiBuye, which puts it after mnuPeriodEnd.
            mnuOtherFactor.Items.Insert(mnuOtherFactor.Items.IndexOf(mnuOneSaleMultiBuye), mnuUsbGuard);
            #endregion
            #region نوبت‌دهی و رزرو
            // منوی نوبت‌دهی و رزرو
            var mnuAppt = new ToolStripMenuItem("مدیریت نوبت‌دهی") { Name = "mnuAppt" };
            mnuAppt.Click += (s, e) => new frmAppointments().Show(this);
            var mnuApptNew = new ToolStripMenuItem("ثبت نوبت تازه") { Name = "mnuApptNew" };
            // Opens a new booking with fixed arguments: 0, the default input date from clsPublic,
            // -1 and null.
            mnuApptNew.Click += (s, e) => ApptActions.NewBooking(this, 0, clsPublic.DefaultInputDate, -1, null);
            var mnuApptSettings = new ToolStripMenuItem("تنظیمات نوبت‌دهی") { Name = "mnuApptSettings" };
            mnuApptSettings.Click += (s, e) => { using (var frm = new frmApptSettings()) frm.ShowDialog(this); };

            // Read again for the same reason as payrollIndex. The result is mnuAppt, mnuApptNew,
            // mnuApptSettings, sitting after mnuUsbGuard and before mnuOneSaleMultiBuye.
            int apptIndex = mnuOtherFactor.Items.IndexOf(mnuOneSaleMultiBuye);
            mnuOtherFactor.Items.Insert(apptIndex, mnuApptSettings);
            mnuOtherFactor.Items.Insert(apptIndex, mnuApptNew);
            mnuOtherFactor.Items.Insert(apptIndex, mnuAppt);

            // This is a second Opening handler; the installment handler above stays attached, and
            // both run on every opening.
            mnuOtherFactor.Opening += (s, e) =>
            {
                bool on = false;
                // A failing read is again treated as disabled.
                try { on = clsOption.ApptEnabled; } catch (Exception) { }
                mnuAppt.Available = mnuApptNew.Available = mnuApptSettings.Available = on;
                // Labels are rebuilt from ApptText only while the feature is on, so hidden items
                // keep whatever text they last had.
                if (on)
                {
                    mnuAppt.Text = "مدیریت " + ApptText.Section;
                    mnuApptNew.Text = "ثبت " + ApptText.Booking + " تازه";
                    mnuApptSettings.Text = "تنظیمات " + ApptText.Section;
                }
            };
            #endregion

            // Group and Item calls for mnuOtherFactor cover designer items and the items inserted
            // above alike. The group headings follow the final strip order.
            MenuPanel.Attach(mnuOtherFactor, "دیگر ثبت‌ها", "پیش‌فاکتور، امانی، اقساط، حقوق کارمندان و اسناد ترکیبی", MenuViolet, true, MenuIcons.Make("other"));
            MenuPanel.Group(mnuPreInvoice, "پیش‌فاکتور");
            MenuPanel.Item(mnuPreInvoice, GlyphDocument, MenuBlue, "صدور پیش‌فاکتور برای مشتری");
            MenuPanel.Item(mnuPreInvoiceList, GlyphList, MenuSky, "مشاهده و پیگیری پیش‌فاکتورهای صادرشده");
            MenuPanel.Group(mnuSalesAmani, "امانی");
            MenuPanel.Item(mnuSalesAmani, GlyphBag, MenuGreen, "سپردن کالا به دیگری برای فروش");
            MenuPanel.Item(btnBuyeAmani, GlyphCart, MenuOrange, "دریافت کالای امانی از تأمین‌کننده");
            MenuPanel.Item(mnuConsignment, GlyphList, MenuViolet, "چه کسی کالای امانی دارد؛ صدور فاکتور قطعی و ثبت برگشت امانی");
            MenuPanel.Group(mnuInstallments, "فروش اقساطی");
            MenuPanel.Item(mnuInstallments, GlyphTable, MenuViolet, "پرونده‌ها، دریافت قسط، گزارش‌ها، نمودارها و یادآوری به مشتری");
            MenuPanel.Item(mnuInstallmentNew, GlyphAdd, MenuGreen, "پیش‌پرداخت، روش سود (با راس، بدون راس، بانکی، فرمول) و جدول اقساط");
            MenuPanel.Item(mnuInstallmentDue, GlyphCheck, MenuRed, "اقساط معوق با روز تأخیر، سن بدهی و جریمه");
            MenuPanel.Group(mnuPayroll, "حقوق و دستمزد");
            MenuPanel.Item(mnuPayroll, GlyphMoney, MenuTeal, "لیست حقوق ماه (پیش‌فرض ماه قبل)، اضافه‌کاری و کسورات، سند حسابداری و فیش حقوق");
            MenuPanel.Item(mnuAttendance, GlyphClock, MenuSky, "ورود و خروج روزانه، مرخصی و غیبت؛ خواندن فایل دستگاه حضور و غیاب");
            MenuPanel.Item(mnuPayrollSettings, GlyphSettings, MenuViolet, "حق مسکن، بن، حق اولاد، بیمه، جدول مالیات، ضریب‌ها و حساب‌های سند");
            MenuPanel.Group(mnuPeriodEnd, "پایان دوره");
            MenuPanel.Item(mnuPeriodEnd, GlyphMoney, MenuViolet, "تسویه مالیات بر ارزش افزوده، دارایی‌های ثابت و استهلاک، فروش دارایی با سند حسابداری استاندارد");
            MenuPanel.Group(mnuUsbGuard, "امنیت فلش");
            // This item alone passes a numeric glyph code instead of a named Glyph constant.
            MenuPanel.Item(mnuUsbGuard, 59928, MenuRed, "بررسی ویروس فلش‌های وصل‌شده، قرنطینه‌ی فایل‌های آلوده و نمایان کردن پوشه‌های مخفی‌شده توسط ویروس");
            MenuPanel.Group(mnuAppt, "نوبت‌دهی و رزرو");
            MenuPanel.Item(mnuAppt, GlyphClock, MenuTeal, "برنامه‌ی روز، فهرست رزروها، لغو و جایگزینی، لیست انتظار، گزارش و پیام‌ها");
            MenuPanel.Item(mnuApptNew, GlyphAdd, MenuGreen, "رزرو ساعت آزاد برای مراجع و چاپ رسید");
            MenuPanel.Item(mnuApptSettings, GlyphSettings, MenuViolet, "ارائه‌دهنده‌ها، برنامه‌ی هفتگی و تعداد نوبت، تعطیلی، نام‌ها، رسید و پیام‌ها");
            MenuPanel.Group(mnuOneSaleMultiBuye, "اسناد ترکیبی");
            MenuPanel.Item(mnuOneSaleMultiBuye, GlyphStack, MenuViolet, "ثبت یک فروش و چند خرید مرتبط در یک سند");

            #endregion
            #region مدارک
            // Menus attached with false pass null for the icon and supply a named glyph argument
            // instead; none of them calls Group.
            MenuPanel.Attach(contextMenuStrip1, "مدیریت مدارک", "بایگانی و دسته‌بندی مدارک", MenuAmber, false, null, glyph: GlyphArchive);
            MenuPanel.Item(mnuDocumentTitle, GlyphTag, MenuAmber, "تعریف عنوان‌ها برای گروه‌بندی مدارک");
            MenuPanel.Item(mnuAddDocument, GlyphAdd, MenuGreen, "بایگانی یک مدرک تازه");
            MenuPanel.Item(mnuDocumentList, GlyphList, MenuBlue, "جستجو و مشاهده مدارک بایگانی‌شده");
            MenuPanel.Item(mnuEditdocument, GlyphEdit, MenuOrange, "ویرایش مشخصات مدرک");
            #endregion
            #region گزارشات
            MenuPanel.Attach(mnuListeSerial, "ورود و خروج سریال", "نحوه نمایش گزارش را انتخاب کنید", MenuBlue, false, null, glyph: GlyphRows);
            MenuPanel.Item(mnuEntryAndExitSerialInOneRow, GlyphTable, MenuBlue, "ورود و خروج هر سریال کنار هم در یک ردیف");
            MenuPanel.Item(mnuEntryAndExitSerialInDiferentRow, GlyphRows, MenuSky, "هر ورود و هر خروج در ردیفی جداگانه");
            #endregion
            #region ثبت سریال تغییر انبار

            MenuPanel.Attach(mnutransferSerial, "جابجایی سریال در انبار", "انتقال کالا بین انبارها", MenuTeal, false, null, glyph: GlyphSwap);
            MenuPanel.Group(mnuSaveTransferSerial, "سند جابجایی");
            MenuPanel.Item(mnuSaveTransferSerial, GlyphAdd, MenuGreen, "ثبت سند جابجایی تازه");
            MenuPanel.Item(mnuViewTransferSerial, GlyphView, MenuSky, "مشاهده سندهای ثبت‌شده");
            MenuPanel.Item(mnuEditTransferSerial, GlyphEdit, MenuOrange, "ویرایش سند جابجایی");
            MenuPanel.Group(mnuTransferReport, "گزارش");
            MenuPanel.Item(mnuTransferReport, GlyphReport, MenuViolet, "گزارش جابجایی کالا بین انبارها");
            #endregion
            #region اصلاح مدارک

            MenuPanel.Attach(mnuPishkhanDocumentEdit, "اصلاح مدارک", "وضعیت مدارک را انتخاب کنید", MenuAmber, false, null, glyph: GlyphEdit);
            MenuPanel.Item(دریافتشدهToolStripMenuItem, GlyphDown, MenuBlue, "مدارکی که از مشتری دریافت شده‌اند");
            MenuPanel.Item(تحویلشدهToolStripMenuItem, GlyphCheck, MenuGreen, "مدارکی که به مشتری تحویل شده‌اند");
            MenuPanel.Item(ابطالشدهToolStripMenuItem, GlyphCancel, MenuRed, "مدارک باطل‌شده");

            MenuPanel.Attach(mnuBox, "لیست دسته‌های باز", "گزارش برای همه دفاتر یا یک دفتر", MenuSky, false, null, glyph: GlyphLibrary);
            MenuPanel.Item(لیستکلدستههایبازToolStripMenuItem, GlyphLibrary, MenuSky, "دسته‌های باز همه دفاتر در یک گزارش");
            MenuPanel.Item(لیستدستههاییکدفترToolStripMenuItem, GlyphBook, MenuBlue, "دسته‌های باز یک دفتر انتخابی");
            #endregion
        }

        /// <summary>
        /// Shared by the deposit, withdraw and transfer items. It shows frmBankTransaction modally
        /// for the given kind and disposes it when the dialog closes.
        /// </summary>
        private void ShowBankTransaction(clsBankOperation.Kind kind)
        {
            // ShowDialog(this) makes the main window the owner, so the dialog stays above it and
            // blocks it until closed.
            using (var frm = new frmBankTransaction(kind))
                frm.ShowDialog(this);
        }

        #region تقویم
        /// <summary>
        /// زبانهٔ تقویم در برگهٔ ابزارها: نمای ماه، کارت مشخصات روز انتخاب‌شده، فهرست مناسبت‌ها و
        /// یادداشت‌ها، مبدل تاریخ و ساعت زنده در سرصفحه. پس از نمایش پنجره، یادداشت‌ها بازخوانی و
        /// یادآوری‌های آغاز برنامه نمایش داده می‌شوند.
        /// </summary>
        private void BuildCalendarTab(string family)
        {
            // The tab page and all calendar controls are stored in fields, so LayoutCalendarTab,
            // TickCalendarClock and the Update methods can reach them later.
            tabCalendar = new TabPage("تقویم");
            tabCalendar.Name = "tabCalendar";
            tabCalendar.UseVisualStyleBackColor = false;
            tabCalendar.BackColor = PageUi.Surface;
            tabCalendar.Padding = new Padding(14, 12, 14, 4);
            // One font object is shared by the header, the month view, the day card and the
            // empty-list label.
            var uiFont = new Font(family, 10f, FontStyle.Regular, GraphicsUnit.Point, 178);

            calHeader = new SoftCard
            {
                Dock = DockStyle.Top, Height = 84,
                RightToLeft = RightToLeft.Yes, Font = uiFont,
                Glyph = '\uE787'.ToString(), Title = "تقویم",
                SubtitleFontFamily = "Segoe UI"
            };

            calGridCard = new SoftCard
            {
                Dock = DockStyle.Fill
            };
            // The bottom padding grows by the card's GapBottom, so the docked month view ends that
            // many pixels higher than its other edges.
            calGridCard.Padding = new Padding(4, 4, 4, 4 + calGridCard.GapBottom);
            calView = new CalendarMonthView { Dock = DockStyle.Fill, Font = uiFont };
            calGridCard.Controls.Add(calView);

            // The right padding of 12 keeps a gap between the side column and the grid card that
            // fills the rest of the tab.
            calSide = new Panel { Dock = DockStyle.Left, BackColor = PageUi.Surface, Padding = new Padding(0, 0, 12, 0) };
            calDayCard = new DayInfoCard
            {
                Dock = DockStyle.Top
            };
            // Height is set after construction because it depends on this instance's GapBottom.
            calDayCard.Height = 214 + calDayCard.GapBottom;
            calDayCard.Font = uiFont;

            calEventsCard = new SoftCard
            {
                Dock = DockStyle.Fill
            };
            calEventsCard.Padding = new Padding(8, 8, 8, 8 + calEventsCard.GapBottom);
            calEventsCard.RightToLeft = RightToLeft.Yes;

            lblCalEventsTitle = new Label
            {
                Dock = DockStyle.Top, Height = 34,
                BackColor = Color.White, ForeColor = PageUi.Ink,
                Font = new Font(family, 10.5f, FontStyle.Bold, GraphicsUnit.Point, 178),
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleRight, Padding = new Padding(0, 0, 8, 0)
            };
            // Both the title's family-based font and a Segoe UI bold font are kept in fields, so
            // other methods of the class can use either one.
            calEventsTitleFont = lblCalEventsTitle.Font;
            calEventsTitleLatin = new Font("Segoe UI", 10f, FontStyle.Bold, GraphicsUnit.Point);

            // Starts hidden. It fills the same area as calEventList, so only one of the two should
            // be visible at a time.
            lblCalEventsEmpty = new Label
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                ForeColor = PageUi.Muted,
                Font = uiFont,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = "مناسبتی در این ماه ثبت نشده است",
                Visible = false
            };

            calEventList = new CalendarEventList
            {
                Dock = DockStyle.Fill,
                Font = new Font(family, 9.5f, FontStyle.Regular, GraphicsUnit.Point, 178)
            };
            // Clicking a date in the event list moves the month view's selection. That in turn
            // raises SelectedChanged, which updates the day card.
            calEventList.DateClicked += (o, e) => calView.SelectDate(e.Date);
            // دستورهای یادداشت در همین پنل اجرا می‌شوند
            calEventList.NoteCommand += CalEventList_NoteCommand;

            // Must run before calNoteInput is added to calEventsCard a few lines below.
            BuildCalendarNoteInput(family);

            // WinForms docks controls in reverse order of addition. The title, added last, takes
            // the top edge first; the note input is placed next; and the two Fill controls, added
            // first, share what remains.
            calEventsCard.Controls.Add(calEventList);
            calEventsCard.Controls.Add(lblCalEventsEmpty);
            calEventsCard.Controls.Add(calNoteInput);
            calEventsCard.Controls.Add(lblCalEventsTitle);

            // The same rule applies here: calDayCard is docked to the top, and calEventsCard fills
            // the space under it.
            calSide.Controls.Add(calEventsCard);
            calSide.Controls.Add(calDayCard);

            // Adding the header last gives it the full width at the top. The side panel is docked
            // to the left below it, and the grid card takes the rest.
            tabCalendar.Controls.Add(calGridCard);
            tabCalendar.Controls.Add(calSide);
            tabCalendar.Controls.Add(calHeader);
            // The side column width is a share of the tab width, so it has to be recomputed on
            // every resize.
            tabCalendar.Resize += (o, e) => LayoutCalendarTab();

            BuildCalendarConverter(family);

            calView.SelectedChanged += (o, e) => UpdateCalendarDay();
            calView.MonthChanged += (o, e) => UpdateCalendarMonth();
            // A mode change updates both the month and the selected day. The other events update
            // only the part they affect.
            calView.ModeChanged += (o, e) => { UpdateCalendarMonth(); UpdateCalendarDay(); };
            calView.ConverterRequested += (o, e) => ShowCalendarConverter();
            calView.NoteRequested += (o, e) => BeginCalendarNote(e.Date);
            tabTools.SelectedIndexChanged += (o, e) =>
            {
                // بازگشت به زبانه تقویم: اگر یادداشتی در این فاصله ثبت شده، فهرست بازخوانی شود
                if (calNotesReady && ReferenceEquals(tabTools.SelectedTab, tabCalendar))
                    RefreshCalendarNotes();
            };
            // نخستین بازخوانی پس از نمایش پنجره
            Shown += (o, e) =>
            {
                // The flag is set before the refresh, so from now on the tab-switch handler can
                // also refresh.
                calNotesReady = true;
                RefreshCalendarNotes();

                // یادآوری‌ها با فاصله‌ای کوتاه پس از نمایش پنجره
                var wait = new Timer { Interval = 800 };
                wait.Tick += (s, a) =>
                {
                    // Stopping and disposing on the first tick makes the timer fire only once.
                    wait.Stop(); wait.Dispose();
                    // Each step checks IsDisposed again, because an earlier startup dialog may
                    // have led to this form being disposed.
                    if (!IsDisposed) BellaVan.Forms_Report.DueChecks.ShowAtStartup(this);
                    if (!IsDisposed) InstallmentReports.ShowAtStartup(this);
                    if (!IsDisposed) ApptStartup.Show(this);
                    ShowCalendarReminder();
                };
                wait.Start();
            };

            // تقویم به‌عنوان زبانه دوم برگهٔ ابزارها درج می‌شود
            var tabs = new List<TabPage>();
            // TabPages cannot be rearranged in place, so the pages are copied to a list, the
            // calendar is inserted, and the collection is rebuilt.
            foreach (TabPage page in tabTools.TabPages) tabs.Add(page);
            // Math.Min keeps the index valid: with pages [A, B, C] the result is [A, calendar, B,
            // C], and with no pages the calendar goes at index 0.
            tabs.Insert(Math.Min(1, tabs.Count), tabCalendar);
            // Clear changes the selection, so the tab selected before is saved here and restored
            // afterwards.
            var selected = tabTools.SelectedTab;
            tabTools.TabPages.Clear();
            tabTools.TabPages.AddRange(tabs.ToArray());
            if (selected != null) tabTools.SelectedTab = selected;

            // Ticks once a second. Every tick checks for a date change, and the header clock is
            // refreshed only while the calendar tab is selected.
            calClock = new Timer { Interval = 1000 };
            calClock.Tick += (o, e) => TickCalendarClock();
            calClock.Start();
            Disposed += (o, e) => calClock.Dispose(); // also when ExitThread disposes the window without closing it

            // The first fill of header, month, day and layout happens here, so the tab is complete
            // before the first timer tick.
            UpdateCalendarHeader();
            UpdateCalendarMonth();
            UpdateCalendarDay();
            LayoutCalendarTab();
        }

        /// <summary>
        /// The side column takes 34% of the inner width, limited to 300–420 px. With 28 px of
        /// horizontal padding, a 1028 px tab gives 1000 × 0.34 = 340. An 800 px inner width gives
        /// 272, which is raised to 300, and 1500 gives 510, which is capped at 420.
        /// </summary>
        private void LayoutCalendarTab()
        {
            int inner = tabCalendar.ClientSize.Width - tabCalendar.Padding.Horizontal;
            calSide.Width = Math.Max(300, Math.Min(420, (int)(inner * 0.34)));
        }

        /// <summary>
        /// Runs on every calClock tick, even while another tab is showing, so the date change is
        /// not missed.
        /// </summary>
        private void TickCalendarClock()
        {
            // با گذر از نیمه‌شب نشان «امروز» و مشخصات روز به‌روز می‌شود
            if (DateTime.Today != calView.Today)
            {
                // Only the date change refreshes these three. The month list and notes are left as
                // they are.
                calView.RefreshToday();
                UpdateCalendarHeader();
                UpdateCalendarDay();
            }

            // Skipping the chip update while the calendar is hidden avoids redrawing a header no
            // one can see.
            if (!ReferenceEquals(tabTools.SelectedTab, tabCalendar)) return;
            // The current time is formatted as HH:mm:ss and passed through IranCalendar.Fa before
            // being shown in the header chip with the blue colours.
            calHeader.SetChip(IranCalendar.Fa(DateTime.Now.ToString("HH:mm:ss")), PageUi.BlueSoft, PageUi.Blue);
        }
        #endregion
    }
}
