/*
 * Main window's lifecycle and launch points. Load runs login, licence and seat checks while the
 * window stays invisible, then reveals it from Shown handlers that also start the guarantee check
 * and draft recovery. Closing confirms the exit, offers a backup, releases reservations and backs
 * up a local database. The guarantee label and the soft-lock serial label are kept in step by
 * UpdateGarantyLabel and SerialLabelText. The menu and button handlers open invoice, report and
 * payment forms, sending sales through the touch POS when that mode is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BellaVan.Classes;
using System.IO;
using System.IO.Compression;
using System.Drawing.Drawing2D;
using System.Drawing;
using Newtonsoft.Json;
using Telerik.WinControls.UI;
using System.Net.NetworkInformation;
using Telerik.WinControls.Demo.MultiPagePrinting;
using TINYLib;
namespace BellaVan
{
    public partial class frmMain2 : frmJaltelin
    {
        private void frmMain2_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stays null unless the user closed the window by hand; a non-null value means unsaved
            // drafts exist and drives both the warning prompt and DiscardUnsaved further down.
            string confirmationQuestion = null;
            if (!frmMain.bolEndOrRestartProgramFromCode && e.CloseReason == CloseReason.UserClosing)
                confirmationQuestion = clsDraftRecovery.ExitQuestion();

            // A close started from code (exit or restart) skips every prompt and the backup offer
            // but still runs the logging, reservation release and local backup below.
            if (!frmMain.bolEndOrRestartProgramFromCode)
            {
                bool canManageBackups = false;
                // If the access check throws, the user is treated as having no backup rights and
                // gets the plain yes/no prompt.
                try { canManageBackups = clsAccess.Can("tools.backup.open"); } catch (Exception) { }

                // Users with backup rights and no drafts skip this prompt because AskExitChoice
                // below asks them instead; with drafts they see both. No is the default button, so
                // a stray Enter keeps the program open.
                if (confirmationQuestion != null || !canManageBackups)
                {
                    if (AppMessageBox.Show(confirmationQuestion ?? "آیا از برنامه خارج میشوید؟", "خروج از نرم افزار", MessageBoxButtons.YesNo,
                        confirmationQuestion != null ? MessageBoxIcon.Warning : MessageBoxIcon.Information,
                        MessageBoxDefaultButton.Button2) == DialogResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                if (canManageBackups)
                {
                    // 0 cancels the close, 1 opens the backup form modally before continuing, and
                    // any other value exits without a backup.
                    int exitChoice = AskExitChoice();
                    if (exitChoice == 0)
                    {
                        e.Cancel = true;
                        return;
                    }
                    if (exitChoice == 1)
                    {
                        frmRestoreBackUp frmBackup = new frmRestoreBackUp();
                        frmBackup.Tag = "backup";
                        frmBackup.ShowDialog(this);
                    }
                }
            }

            // Reached only after the user agreed to leave, so the drafts the warning mentioned are
            // dropped.
            if (confirmationQuestion != null)
                clsDraftRecovery.DiscardUnsaved();
            if (clsPublic.shortUserID > 0)
                clsAuditLog.Write("خروج از برنامه", null, null, null);
            clsNetworkDb.ReleaseReservations();

            // The automatic database backup runs only when this machine hosts the server and the
            // connection is not over the network. It writes to the configured folder when it
            // exists, otherwise to DbBack under the startup folder, which is created if missing.
            if (!clsPublic.bolConnectionFromNet && clsNetworkDb.IsCurrentServerLocal)
            {
                clsSqlManagment sqlManagment = new clsSqlManagment();
                DriveInfo dr = new DriveInfo(Path.GetPathRoot(Directory.Exists(clsOption.AutoBackPath) ? clsOption.AutoBackPath : Application.StartupPath));
                if (dr.TotalSize < 500000)
                    AppMessageBox.Show(string.Format("حجم فضای آزاد درایو {0} کمتر از حد مجاز است.", dr.Name), "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                if (Directory.Exists(clsOption.AutoBackPath))
                    sqlManagment.BackupDb(clsPublic.CurrentDBName, clsOption.AutoBackPath, clsPublic.CurrentDBName);
                else
                {
                    if (!Directory.Exists((Application.StartupPath + @"\DbBack")))
                        Directory.CreateDirectory((Application.StartupPath + @"\DbBack"));

                    sqlManagment.BackupDb(clsPublic.CurrentDBName, Application.StartupPath + @"\DbBack", clsPublic.CurrentDBName);
                }
            }


            // The emailed backup goes out only on a manual close, not on an exit or restart
            // started from code.
            if (!frmMain.bolEndOrRestartProgramFromCode && e.CloseReason == CloseReason.UserClosing)
                clsEmailBackup.SendOnExit(this);
        }

        private void btnBackUp_Click(object sender, EventArgs e)
        {

        }



        private void btnRestoreBackUp_Click(object sender, EventArgs e)
        {

        }

        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {

        }

        private void JumpToRequestedAnchor()
        {
        }

        private void DateTimeChek()
        {

            TinyPlusCtrlClass T = clsTinyLock.Create();

            string Product_Id = "PRODUCT_ID_PLACEHOLDER";

            string Security_Code = "SECURITY_CODE_PLACEHOLDER";

            string pid_AktivData = "PID_PLACEHOLDER";



            // A zero return from FindFirstTPlus is shown as "true"; any other value as "false".
            if (T.FindFirstTPlus(pid_AktivData, Product_Id, Security_Code) == 0)
            {
                AppMessageBox.Show("true");
            }
            else
            {
                AppMessageBox.Show("false");
            }
        }

        /// <summary>برچسب گارانتی: روزهای مانده یا گذشته از پایان گارانتی</summary>
        private void UpdateGarantyLabel()
        {
            // A hardware lock with a resolved end date counts days to that date. A soft lock, or a
            // failed Resolve, falls back to one year after the printer service date. Example: an
            // end date 10 days ago gives -10, shown as 10 days past in light red.
            int daysLeft;
            if (!clsSoftLock.Active && clsLockGuarantee.Resolve(out _, out DateTime guaranteeEnd))
                daysLeft = (guaranteeEnd.Date - DateTime.Today).Days;
            else
            {
                // With no service date, the date is set to 30 days ago and stored back into
                // clsPrinterProperty, so later calls reuse it. The midnight of that day plus 366
                // days, minus the current time, gives 335 whole days.
                if (clsPrinterProperty.PrinterDateOfService == null)
                {
                    DateTime dtOneMounthBefore = DateTime.Now;
                    dtOneMounthBefore = dtOneMounthBefore.AddDays(-30);
                    clsPrinterProperty.PrinterDateOfService = dtOneMounthBefore.ToShortDateString();
                }
                // ToShortDateString and DateTime.Parse both use the current culture, so the round
                // trip depends on the culture staying the same.
                daysLeft = (DateTime.Parse(clsPrinterProperty.PrinterDateOfService).AddDays(366) - DateTime.Now).Days;
            }
            if (daysLeft < 0)
            {
                lblDateOfGaranty.Text = string.Format("{0} روز گذشته ", Math.Abs(daysLeft).ToString());
                lblDateOfGaranty.ForeColor = Color.FromArgb(255, 128, 128);
            }
            else if (daysLeft < 30)
            {
                lblDateOfGaranty.Text = string.Format("{0} روز مانده ", Math.Abs(daysLeft).ToString());
                lblDateOfGaranty.ForeColor = Color.Yellow;
            }
            else
            {
                lblDateOfGaranty.Text = string.Format("{0} روز مانده ", daysLeft.ToString());
                lblDateOfGaranty.ForeColor = Color.FromArgb(134, 239, 172);
            }
        }

        /// <summary>پنجرهٔ تمدید گارانتی قفل</summary>
        private void ShowLockRenewal()
        {
            // No renewal window when DaysLeft has no value; the label is refreshed only after a
            // shown dialog closes.
            if (clsLockGuarantee.DaysLeft() == null)
                return;
            using (clsLockRenewDialog dlg = new clsLockRenewDialog())
                dlg.ShowDialog(this);
            UpdateGarantyLabel();
        }

        /// <summary>
        /// پس از بالا آمدن پنجره، تا چهار ثانیه منتظر همگام‌سازی گارانتی قفل می‌ماند،
        /// برچسب گارانتی را تازه می‌کند و در صورت نیاز پنجرهٔ تمدید را نشان می‌دهد.
        /// </summary>
        private async void LockGuaranteeStartup()
        {
            try
            {
                // Awaiting yields at once, so Shown finishes and the window paints before any of
                // this runs.
                await Task.Delay(600);
                Task sync = clsLockGuarantee.SyncTask;
                if (sync != null)
                    await Task.WhenAny(sync, Task.Delay(4000));
                // The user may have closed the window during the waits, and touching its controls
                // after that would fail.
                if (IsDisposed)
                    return;
                UpdateGarantyLabel();
                if (clsLockGuarantee.NeedsRenewalWindow())
                    ShowLockRenewal();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "پنجرهٔ تمدید گارانتی قفل");
            }
        }


        /// <summary>تمدید محلی قفل نرم: فعال‌سازی دوباره با سریال تمدیدشده</summary>
        private void RenewSoftLock()
        {
            clsSoftLock.ReadStored(out string name, out string serial, out string expiry);
            using (clsSoftLockDialog dlg = new clsSoftLockDialog(name, expiry, "برای تمدید، سریال تمدیدشده را دوباره فعال کنید."))
            {
                // On cancel the labels are left as they were; after OK the name, serial and
                // guarantee labels are read again from the renewed licence.
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            lblCustomerName.Text = clsPrinterProperty.PrinterName;
            lblSerial.Text = SerialLabelText();
            UpdateGarantyLabel();
        }

        /// <summary>شماره قفل + (برای قفل نرم) تعداد کاربر و قابلیت‌های باز شده</summary>
        private static string SerialLabelText()
        {
            string text = "شماره سریال قفل : " + clsPrinterProperty.PrinterIndexMain;
            if (!clsSoftLock.Active) return text;
            string info = clsSoftLock.Users + " کاربره";
            if (clsLicenseModules.Letters) info += "، نامه‌نگاری";
            if (clsLicenseModules.Training) info += "، آموزش";
            return text + "  (" + info + ")";
        }



        private void frmMain2_Load(object sender, EventArgs e)
        {
            // The OCR and bank-slip background workers start before login, so they are already
            // running even if login is refused.
            ArchiveOcr.Start();

            BellaVan.Classes.BankSlip.clsBankSlipPollers.Start();
            // When totalProduct.txt exists in the startup folder, the accounts, people and
            // products buttons are disabled.
            if (System.IO.File.Exists(Application.StartupPath + @"\totalProduct.txt"))
            {
                btnDefinationAcc.Enabled = false;
                btnMenuPeople.Enabled = false;
                btnMenuProducts.Enabled = false;
            }
            // The cash box entry and exit buttons are available only for store 1.
            if (clsPublic.StoreId == 1)
            {
                btnEntryBox.Enabled = btnExitBox.Enabled = true;
            }
            else
            {
                btnEntryBox.Enabled = btnExitBox.Enabled = false;
            }

            radDesktopAlert1.Popup.MouseDown += new System.Windows.Forms.MouseEventHandler(Popup_MouseDown);

            frmLogin frm = new frmLogin();
            // A refused or cancelled login ends the process here, so the code below runs only
            // after a successful login.
            if (frm.ShowDialog() != DialogResult.OK)
            {
                Application.ExitThread();
                // The login's exit or restart (Application.Exit) has already disposed this window, and Mono posts the quit
                // to the window's gone handle, so its message loop would never end: the process ends here.
                Environment.Exit(0);
            }
            else
            {
                // پنجره تا پایان بارگذاری پنهان می‌ماند و پس از نمایش، صفحهٔ انتظار بسته می‌شود
                Opacity = 0;
                // The window is hidden with Opacity 0 while the loader is up. Shown handlers run
                // in the order they are added, and each BeginInvoke runs after Shown returns, so
                // the reveal comes before the draft-recovery offer added later.
                clsStartupLoader.Show();
                Shown += (so, se) => BeginInvoke(new MethodInvoker(() =>
                {
                    // Painting before Opacity goes back to 1 avoids showing a half-drawn window
                    // when the loader closes.
                    Update();
                    Opacity = 1;
                    clsStartupLoader.Close();
                    Activate();
                }));
                clsAccess.Reload();
                // The user's side buttons, form tabs and pinned buttons, now that a book is open and the user known.
                RebuildSideButtons();
                SyncFormTabs();
                RefreshMyButtons();
                ApplySerialManagementVisibility(); // the serial option too: Mono raises no Activated to read it again
                clsAuditLog.Write("ورود به برنامه", null, null, "دفتر مالی: " + clsPublic.CurrentDBName);
                // سقف تعداد کاربر هم‌زمان: اگر جایی آزاد نباشد پیام داده و برنامه بسته می‌شود
                string seatUserName = "";
                // If the user-name lookup fails, an empty name is passed to the seat checks.
                try { seatUserName = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers.Where(u => u.UserID == clsPublic.shortUserID).Select(u => u.UserName).FirstOrDefault() ?? ""; }
                catch { }
                // With no free seat the window is never shown: the loader is closed first so the
                // message is not hidden behind it, and the return skips the rest of Load.
                if (!clsLicenseSeats.TryAcquire(seatUserName, out string seatMessage))
                {
                    clsStartupLoader.Close();
                    AppMessageBox.Show(seatMessage, "ظرفیت کاربران", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Application.ExitThread();
                    return;
                }
                // SeatLost may fire off the UI thread, so the message and the exit are marshalled
                // through BeginInvoke.
                clsLicenseSeats.SeatLost += message => BeginInvoke(new MethodInvoker(() =>
                {
                    AppMessageBox.Show(message, "ظرفیت کاربران", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Application.Exit();
                }));
                // ظرفیت هم‌زمانِ کاربران ماژول‌ها
                try
                {
                    // Installment counts as in use when the instalment switch is on; every other
                    // module uses the appointment switch. In both cases the user also needs that
                    // module's access key.
                    BellaVan.Classes.clsModuleSeats.OnLogin(seatUserName,
                        m => (m == LicenseModule.Installment ? clsOption.InstallmentSwitch : clsOption.ApptSwitch)
                            && clsAccess.Can(clsModuleLicense.AccessKey(m)));
                    // The denial is only a warning posted to show after load; login carries on and
                    // failures here are logged, not fatal.
                    string moduleSeatMessage = BellaVan.Classes.clsModuleSeats.DeniedMessage;
                    if (moduleSeatMessage != null)
                        BeginInvoke(new MethodInvoker(() => AppMessageBox.Show(moduleSeatMessage, "ظرفیت کاربران ماژول", MessageBoxButtons.OK, MessageBoxIcon.Warning)));
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "جای کاربر ماژول‌ها"); }
                // Guarantee sync runs in the background; LockGuaranteeStartup waits for it once the window is up.
                clsLockGuarantee.StartSync(clsPrinterProperty.PrinterIndexMain, clsPrinterProperty.PrinterIndex1);
                // Starts the wait-and-refresh sequence for the guarantee sync started in the line
                // above.
                Shown += (so, se) => LockGuaranteeStartup();
                // Offers unsaved drafts from a crashed session.
                Shown += (so, se) => BeginInvoke(new MethodInvoker(() => clsDraftRecovery.Offer(this))); // a crash's unsaved drafts
                BellaVan.Classes.Scale.clsScaleImport.Start();
            }
            splitContainer1.Panel1Collapsed = false;
            splitContainer1.Panel2Collapsed = true;
            // The activity summary loads once here; timDateTime_Tick loads it again when the day
            // changes.
            LoadActivitySummary(true);
            // نمایش نسخه و تاریخ فایل اجرایی
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(Application.ExecutablePath);
            // Shows Major.Minor.Build of the assembly and the executable's last write date.
            lblVersion.Text = "      نسخه : " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major.ToString() + "." + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor.ToString() + "." + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Build.ToString() + "     تاریخ : " + fileInfo.LastWriteTime.ToShortDateString();
            lblVersion.Cursor = Cursors.Hand;
            lblVersion.Click += (a, b) => clsWhatsNew.ShowDialog(this); // مرور تغییرات همهٔ نسخه‌ها از برچسب نسخه
            toolTip1.SetToolTip(lblVersion, "مشاهده تغییرات نسخه‌ها");
            tabHesabdari.SelectedTab = tabSodor;
            // The news tab is taken out of tabTools at startup.
            tabTools.TabPages.Remove(tabNews);
            string WallpaperPath = clsOption.WallPaperPath;
            cmbMessageImportance.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblImportances.OrderBy(od => od.ImportanceGrade).ToList();
            cmbMessageImportance.DisplayMember = "importanceName";
            cmbMessageImportance.ValueMember = "ImportanceID";
            SubscribeToDataChanges();
            if (!string.IsNullOrEmpty(WallpaperPath))
            {

                // Only the relative default path, compared without case, is rooted at the startup
                // folder; any other value is used as given.
                if (WallpaperPath.ToLower() == @"\Images\WallPaper".ToLower())
                    WallpaperPath = Application.StartupPath + @"\Images\WallPaper";
                try
                {
                    // The extension test is case-sensitive, so files ending in .PNG or .JPG are
                    // skipped. The image timer starts only when at least one file matches; a
                    // missing or unreadable folder is ignored and leaves it off.
                    wallpaperFiles = Directory.GetFiles(WallpaperPath, "*.*", SearchOption.TopDirectoryOnly).Where(s => (s.EndsWith(".png")) || (s.EndsWith(".jpg"))).ToList();
                    if (wallpaperFiles.Count > 0)
                        imgTimer.Enabled = true;
                }
                catch (Exception)
                {

                }
            }

            // The window title uses the configured accounting name, or a name taken from the
            // database name, followed by the fiscal year when one is set.
            string wintitle = string.IsNullOrEmpty(clsOption.AccName) ? clsFinancialBook.NameFromDatabase(clsPublic.CurrentDBName) : clsOption.AccName;
            if (!string.IsNullOrEmpty(clsOption.FiscalYearName))
                wintitle += " - سال مالی " + clsOption.FiscalYearName;
            lblDbName.Text = "         " + wintitle;
            // Runs the transfer tick at once rather than waiting for the timer's first interval.
            timTransferData_Tick(sender, null); // اولین اجرا فورا - بدون انتظار یک دقیقه
            dollarRateView = new DollarRateView(webView21);
            dollarRateView.Start();
        }



        private void btnTransferSerialOrProductInRepository_Click(object sender, EventArgs e)
        {

        }




        private void mnuEntryAndExitSerialInDiferentRow_Click(object sender, EventArgs e)
        {
            frmFilterSerialReport frmFilter = new frmFilterSerialReport();
            frmFilter.lblTitr.Text = "لیست ورود و خروج سریال";
            // The report kind is passed in Tag as the enum name; this menu asks for entry and exit
            // on separate rows, the next one on a single row.
            frmFilter.Tag = clsPublic.NoeGozareshe_Serial.VorodOKhorojeSerial_Serial_2_Radif.ToString();
            frmFilter.Show(this);
        }

        private void mnuEntryAndExitSerialInOneRow_Click(object sender, EventArgs e)
        {
            frmFilterSerialReport frmFilter = new frmFilterSerialReport();
            frmFilter.lblTitr.Text = "لیست ورود و خروج سریال";
            frmFilter.Tag = clsPublic.NoeGozareshe_Serial.VorodOKhorojeSerial_Serial_1_Radif.ToString();
            frmFilter.Show(this);
        }

        private void timDateTime_Tick(object sender, EventArgs e)
        {
            // A set work date replaces today's date and gets a trailing asterisk, marking that the
            // shown date is not the clock date.
            lblDate.Text = clsPublic.WorkDate.HasValue ? clsPublic.WorkDate.Value.ToLongDateString() + " *" : DateTime.Now.ToLongDateString();
            lblTime.Text = DateTime.Now.ToShortTimeString();
            // با رسیدن روز جدید، خلاصهٔ فعالیت دوباره بارگذاری می‌شود
            if (activityReady && activityDay != DateTime.Today)
                LoadActivitySummary(false);
        }

        private void btnUser_Click(object sender, EventArgs e)
        {

        }

        private void button3_Click_1(object sender, EventArgs e)
        {

        }

        private void btnListePishFactor_Click(object sender, EventArgs e)
        {

        }

        private void btnInstaller_Click(object sender, EventArgs e)
        {

        }

        private void btnSalesMan_Click(object sender, EventArgs e)
        {

        }

        private void btnInstallerReport_Click(object sender, EventArgs e)
        {

        }

        private void button7_Click(object sender, EventArgs e)
        {
            // Opens the payment and receipt form in receive mode, modeless.
            Norrora.Forms.frmPayReceipt frm = new Norrora.Forms.frmPayReceipt(BellaVan.Classes.EnumarationAccount.AccountNoeSanad.Daryaft);
            frm.Show();
        }

        private void lblEmailServiceStatus_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// در حالت صدور فاکتور با صفحهٔ لمسی، فرم صفحهٔ لمسی را باز می‌کند و true برمی‌گرداند.
        /// </summary>
        private static bool OpenTouchInvoice(BellaVan.TouchPos.PosMode mode)
        {
            // Returns false outside touch mode so the caller opens the classic frmInvoice. In
            // touch mode it returns true even when access is denied, so the caller opens nothing.
            if (!BellaVan.TouchPos.PosSettings.IsTouchInvoiceMode())
                return false;
            // The same new-sale access key is checked for every mode, including edit and view.
            if (!clsAccess.Demand("inv.sale.new", null))
                return true;
            BellaVan.TouchPos.frmTouchPos.ShowOrActivate(mode);
            return true;
        }

        private void mnuNewInvoiceSales_Click(object sender, EventArgs e)
        {
            if (OpenTouchInvoice(BellaVan.TouchPos.PosMode.New)) return;
            // Only sales invoices go through the touch POS; purchase, pre-invoice and return forms
            // below always open frmInvoice. The form type picks the invoice kind and Tag carries
            // the document mode as its enum name.
            frmInvoice frm = new frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Saled_Goods);
            frm.lblTitr.Text = "صدور فاکتور فـــــروش";
            frm.Tag = ObvaVo.Windows.Enumaration.Document_Type.New_Doc.ToString();
            frm.Show();
        }

        private void mnuSaveInvoiceBuy_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Bought_Goods);
            frm.lblTitr.Text = "صدور فاکتور خـــــرید";
            frm.Tag = ObvaVo.Windows.Enumaration.Document_Type.New_Doc.ToString();
            frm.Show();
        }

        private void mnuSavePreInvoice_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Sale_preInvoice);
            frm.lblTitr.Text = "صدور پـیــش فـاکـتـور ";
            frm.Tag = ObvaVo.Windows.Enumaration.Document_Type.New_Doc.ToString();
            frm.Show();
        }

        private void mnuSaveReturnInvoiceBuy_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Return_By_Bought);
            frm.lblTitr.Text = "صدور فـاکـتـور برگشت از خرید";
            frm.Tag = ObvaVo.Windows.Enumaration.Document_Type.New_Doc.ToString();
            frm.Show();
        }

        private void mnuSaveReturnInvoiceSales_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Return_By_Saled);
            frm.lblTitr.Text = "صدور فـاکـتـور برگشت از فروش";
            frm.Tag = ObvaVo.Windows.Enumaration.Document_Type.New_Doc.ToString();
            frm.Show();
        }

        private void btnAmaliateBank_Click(object sender, EventArgs e)
        {
            // The bank menu drops down 20 pixels right and below the bank button's top-left
            // corner.
            mnuBank.Show(btnBank, new Point(20, 20), ToolStripDropDownDirection.BelowRight);
        }

        private void btnAccounting_Click(object sender, EventArgs e)
        {
            // The panel holds one embedded form at a time; the account panel is made a child
            // control by turning off TopLevel before it is added.
            pnlMain.Controls.Clear();
            frmAccountPanel frm = new frmAccountPanel();
            frm.TopLevel = false;
            pnlMain.Controls.Add(frm);
            frm.Show();
            frm.Focus();
        }

        private void btnSaveSell_Click(object sender, EventArgs e)
        {
            if (OpenTouchInvoice(BellaVan.TouchPos.PosMode.New)) return;
            frmInvoice frm = new frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Saled_Goods);
            frm.lblTitr.Text = "صدور فاکتور فـــــروش";
            frm.Tag = ObvaVo.Windows.Enumaration.Document_Type.New_Doc.ToString();
            frm.Show();
        }

        private void btnViewSell_Click(object sender, EventArgs e)
        {
            // Shares the menu handler, so it also goes to the touch POS in view mode when that is
            // on.
            mnuViewInvoiceSales_Click(sender, null);
        }

        private void btnSavePreInvoice_Click(object sender, EventArgs e)
        {

        }

        private void btnSaveReturnSell_Click(object sender, EventArgs e)
        {

        }

        private void btnSaveReturnBuy_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// In touch mode this opens the POS in edit mode instead of the classic edit form.
        /// </summary>
        private void mnuEditInvoiceSales_Click(object sender, EventArgs e)
        {
            if (OpenTouchInvoice(BellaVan.TouchPos.PosMode.Edit)) return;
            frmInvoice frm = new frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Saled_Goods);
            frm.lblTitr.Text = "اصلاح فـاکـتـور فــروش";
            frm.Tag = ObvaVo.Windows.Enumaration.Document_Type.Edit_Doc.ToString();
            frm.Show();
        }

        private void mnuEditPreInvoice_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Sale_preInvoice);
            frm.lblTitr.Text = "اصلاح پـیـش فـاکـتـور ";
            frm.Tag = ObvaVo.Windows.Enumaration.Document_Type.Edit_Doc.ToString();
            frm.Show();
        }

        private void mnuEditInvoiceBuy_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Bought_Goods);
            frm.lblTitr.Text = "اصلاح فـاکـتـور خــریـد";
            frm.Tag = ObvaVo.Windows.Enumaration.Document_Type.Edit_Doc.ToString();
            frm.Show();
        }

        private void mnuEditReturnInvoiceBuy_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Return_By_Bought);
            frm.lblTitr.Text = "اصلاح فـاکـتـور بـرگـشت از خـرید";
            frm.Tag = ObvaVo.Windows.Enumaration.Document_Type.Edit_Doc.ToString();
            frm.Show();
        }

        private void mnuEditReturnInvoiceSales_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Return_By_Saled);
            frm.lblTitr.Text = "اصلاح فـاکـتـور بـرگـشت از فـروش";
            frm.Tag = ObvaVo.Windows.Enumaration.Document_Type.Edit_Doc.ToString();
            frm.Show();
        }

        /// <summary>
        /// In touch mode this opens the POS in view mode; otherwise frmInvoice opens read-only for
        /// sales.
        /// </summary>
        private void mnuViewInvoiceSales_Click(object sender, EventArgs e)
        {
            if (OpenTouchInvoice(BellaVan.TouchPos.PosMode.View)) return;
            frmInvoice frm = new frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Saled_Goods);
            frm.lblTitr.Text = "مـشـاهـده فـاکـتـور فـروش ";
            frm.Tag = ObvaVo.Windows.Enumaration.Document_Type.View_Doc.ToString();
            frm.Show();
        }

        private void mnuViewPreInvoice_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Sale_preInvoice);
            frm.lblTitr.Text = "مـشـاهـده پـیـش فـاکـتـور ";
            frm.Tag = ObvaVo.Windows.Enumaration.Document_Type.View_Doc.ToString();
            frm.Show();
        }




    }
}
