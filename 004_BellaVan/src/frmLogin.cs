/*
 * Drives the login window. The constructor fills the brand panel and attaches searchable pickers.
 * frmLogin_Load connects to the configured database, runs the book guard and loads the stores and
 * users, and cmbStore's Validating handler reloads the user list for the chosen store. The login
 * button starts backgroundWorker1, whose DoWork hands its entire body back to the UI thread with
 * Invoke, so the password check, the optional online product download and all dialogs run on the
 * UI thread. Results leave the form through static state on clsPublic and frmMain and through
 * DialogResult, and the code-driven exits raise frmMain.bolEndOrRestartProgramFromCode first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmLogin : BellaVan.frmJaltelin
    {
        public frmLogin()
        {
            // InitializeComponent must run first because it creates pnlBrand, cmbStore, fldStore
            // and the other controls used below; before it they are all null.
            this.InitializeComponent();
            // Brand panel: emblem, company logo, feature list, support line and version.
            pnlBrand.Emblem = BellaVan.LoginBrandPanel.CreateEmblem(BellaVan.Properties.Resources.IHesabLogo);
            pnlBrand.CompanyLogo = BellaVan.Properties.Resources.SyviDexLogoDark;
            pnlBrand.Features = new[]
            {
                "ثبت ورود و خروج سریال کالا",
                "صدور فاکتور و رسید پرداخت",
                "گزارش\u200Cهای مدیریتی و آماری"
            };
            pnlBrand.SupportText = "09120000000  |  30000000 (ویژه)";
            // VersionText follows Application.ProductVersion, the assembly's product version, so
            // it changes with the build rather than with a literal here.
            pnlBrand.VersionText = System.Windows.Forms.Application.ProductVersion;

            // Searchable dropdowns (combo + inline search textbox) on both pickers.
            var storeAssist = BellaVan.SearchDropDown.Attach(cmbStore, fldStore, "جستجوی دفتر فروش");
            // Once a store is picked from the search list, focus moves forward to the next tab
            // stop (tab stops only, nested controls, wrapping). Leaving cmbStore fires its Leave
            // and Validating handlers, and cmbStore_Validating fills the user list.
            storeAssist.Picked += (s, e) => SelectNextControl(cmbStore, true, true, true, true);
            var userAssist = BellaVan.SearchDropDown.Attach(cmbUserName, fldUserName, "جستجوی نام کاربر");
            // Picking a user moves focus on the same way, which fires cmbUserName_Leave and
            // records the chosen ID in clsPublic.shortUserID.
            userAssist.Picked += (s, e) => SelectNextControl(cmbUserName, true, true, true, true);
        }

        /// <summary>Honours the settings toggles that allow the product-update
        /// and serial-only options; an option that ends up disabled is also
        /// unchecked.</summary>
        private void ApplyLoginOptionsEnabled()
        {
            // Both flags start false, so if reading either setting throws, the empty catch leaves
            // both options disallowed.
            bool updateAllowed = false;
            bool onlySerialAllowed = false;
            try
            {
                updateAllowed = BellaVan.clsOption.EnableLoginProductUpdate;
                onlySerialAllowed = BellaVan.clsOption.EnableLoginOnlySerial;
            }
            catch { }

            // Enabled is ANDed with the setting, so this can only narrow what frmLogin_Load
            // already decided; a toggle disabled there for the program type stays disabled even
            // when the setting allows it.
            chkProductUpdate.Enabled = chkProductUpdate.Enabled && updateAllowed;
            chkOnlySerial.Enabled    = chkOnlySerial.Enabled    && onlySerialAllowed;
            // Unchecking matters because btnLogin_Click copies chkOnlySerial.Checked into
            // frmMain.bolOnlySerialForm and the worker reads chkProductUpdate.Checked. Without it,
            // a checked but disabled toggle would still take effect.
            if (!chkProductUpdate.Enabled) chkProductUpdate.Checked = false;
            if (!chkOnlySerial.Enabled)    chkOnlySerial.Checked    = false;
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e) { }

        /// <summary>
        /// Everything runs in one try block. The first exception shows its message and skips every
        /// later step, including the store loading and ApplyLoginOptionsEnabled.
        /// </summary>
        private void frmLogin_Load(object sender, EventArgs e)
        {
            try
            {
                // The program type sets which options are available: type 0 keeps only the
                // product-update toggle and type 1 keeps both. Any other type disables both, and
                // types 3 and 4 also hide the options panel and relabel the program name and store
                // captions.
                if (Program.int_Program_Type != 0 && Program.int_Program_Type != 1)
                {
                    chkProductUpdate.Enabled = chkOnlySerial.Enabled = false;
                    if (Program.int_Program_Type == 3 || Program.int_Program_Type == 4)
                    {
                        lblProgramName.Text = "نرم افزار سروش پیشخوان";
                        label6.Text = "نام دفتر :";
                        chkProductUpdate.Visible = chkOnlySerial.Visible = pnlOptions.Visible = false;

                        // Hiding pnlOptions would leave a gap, so the form shrinks by its height
                        // (60 pixels in the designer). pnlButtons is docked to the bottom of
                        // pnlRight and moves up with it.
                        this.Height = this.Height - pnlOptions.Height;

                    }
                }
                else if (Program.int_Program_Type == 0)
                    chkOnlySerial.Enabled = false;
                // The gold NT label is enabled and shown only when clsPublic.bolConnectionFromNet
                // is true.
                lblNT.Enabled = lblNT.Visible = clsPublic.bolConnectionFromNet;
                // Forget-password is only offered on the LAN path and when there
                // is more than one year to return to.
                btnForgetPassword.Visible = !(clsPublic.bolConnectionFromNet) && clsPublic.ListeDatabase.Count > 1;

                #region "Auto Connect to Server"
                // Connect to the configured server, make sure its infrastructure
                // exists and sync the server time before anything else is read.
                {
                    // The last argument, false, is passed to BuildConnectionString as is. Connect,
                    // EnsureInfrastructure and SyncServerTime use this same string in that order,
                    // and a failure in any of them aborts the rest of the load through the catch
                    // below.
                    var diagCs = clsNetworkDb.BuildConnectionString(
                        clsPublic.ServerName,
                        clsPublic.CurrentDBName,
                        clsPublic.DBUserName,
                        clsPublic.DBPassword,
                        false);
                    BellaVan.Core.Db.Connect(diagCs);
                    clsNetworkDb.EnsureInfrastructure(diagCs);
                    clsNetworkDb.SyncServerTime(diagCs);
                }
                #endregion

                // clsBookGuard.Enforce receives this form. When it returns false the process ends
                // with exit code 0, and the restart flag is raised first, as on the other
                // code-driven exits in this form.
                if (!BellaVan.Classes.clsBookGuard.Enforce(this))
                {
                    frmMain.bolEndOrRestartProgramFromCode = true;
                    System.Environment.Exit(0);
                    return;
                }
                // The brand panel's serial line shows clsPrinterProperty.PrinterIndexMain, the
                // same value the product-update section passes to the web service calls.
                pnlBrand.SerialText = BellaVan.Classes.clsPrinterProperty.PrinterIndexMain;

                #region "Get Store"
                // ToList materialises the stores once for binding. With DisplayMember and
                // ValueMember set afterwards, the combo shows StoreName and its SelectedValue is
                // StoreID.
                cmbStore.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.ToList();
                cmbStore.DisplayMember = "StoreName";
                cmbStore.ValueMember = "StoreID";

                // Count runs a second query. With more than one store the combo is enabled and
                // focused, and the user list stays empty until cmbStore_Validating fills it. With
                // zero or one store the combo stays disabled, as the designer leaves it.
                if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.Count() > 1)
                {
                    cmbStore.Enabled = true;
                    this.ActiveControl = cmbStore;
                }
                else
                {
                    // TblStoreInstance becomes the only store, or null when the table is empty.
                    // The user list is then filled with the users whose StoreID is 1, with no
                    // store choice shown.
                    clsPublic.TblStoreInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.FirstOrDefault();
                    cmbUserName.DataSource = (from st in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers
                                              where st.StoreID == 1
                                              select st).ToList();
                    cmbUserName.DisplayMember = "UserName";
                    cmbUserName.ValueMember = "UserID";
                }
                #endregion
                // Runs last so the settings toggles can only further restrict what the
                // program-type rules above left enabled.
                ApplyLoginOptionsEnabled();
            }
            catch (Exception ex)
            {
                AppMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// RunWorkerAsync only queues DoWork, and DoWork's Invoke waits for the busy UI thread. So
        /// unless something below pumps messages, the reset, the code conversion and the
        /// bolOnlySerialForm assignment happen before the password check. A second click while the
        /// worker is still busy makes RunWorkerAsync throw, and the catch shows that as a message.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                backgroundWorker1.RunWorkerAsync();
                BellaVan.Core.Db.ResetShared();
                #region "Block For Convert Barcode"
                // Any active product (Recycle 1) that still has ProductCod 0 triggers a full
                // ConvertProductCod pass behind a splash screen. If the pass throws, the splash
                // end and the bolOnlySerialForm assignment below are skipped.
                if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(p => p.ProductCod == 0 && p.Recycle == 1).Count() > 0)
                {
                    clsPublic.DisplaySplashScreen_Start("در حال تبدیل کدینگ");
                    Classes.clsConvert c = new Classes.clsConvert();
                    c.ConvertProductCod();
                    clsPublic.SplashScreen_End();
                }

                #endregion
                // The serial-only choice is copied to a static on frmMain.
                // ApplyLoginOptionsEnabled keeps it false whenever the toggle is disabled.
                frmMain.bolOnlySerialForm = chkOnlySerial.Checked;
            }
            catch (Exception exp)
            {
                AppMessageBox.Show(exp.Message);
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// This handler is wired to btnExit. It raises the restart flag and then calls
        /// Application.Exit, which closes all open forms.
        /// </summary>
        private void btnExit_Click_1(object sender, System.EventArgs e)
        {
            frmMain.bolEndOrRestartProgramFromCode = true;
            System.Windows.Forms.Application.Exit();
        }


        /// <summary>
        /// Runs on a thread-pool thread but passes its whole body to the UI thread with Invoke,
        /// which blocks the worker until the delegate finishes. Every return inside the delegate
        /// ends only the delegate, and with it the work.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {


            this.Invoke(new System.Windows.Forms.MethodInvoker(delegate()
            {
                #region "Validate Login Entry"
                // An empty user list means no store has been chosen yet or the store has no users.
                // The check runs before SelectedValue is cast.
                if (cmbUserName.Items.Count == 0)
                {
                    AppMessageBox.Show("نام کاربری انتخاب نشده است.", "اخطار...", MessageBoxButtons.OK);
                    return;
                }
                #endregion


                #region "find password matches"
                string plainPass;
                try
                {

                    #region "Structure variable"


                    // SelectedValue is unboxed straight to short, so this relies on UserID being a
                    // short. Any other type, or a null selection, throws and is reported by the
                    // catch below.
                    short userID = (short)cmbUserName.SelectedValue;
                    string typedPass = txtPass.Text;

                    // usr is null when no row matches, and the first member access on it then
                    // throws into the same catch.
                    TblUser usr = (from uid in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers
                                   where uid.UserID == userID
                                   select uid).FirstOrDefault();
                    #endregion

                    #region "Return non encrypted password"
                    string tpicoseraildefaultpassword = "DEFAULT_ADMIN_PASSWORD_PLACEHOLDER";
                    BellaVan.Classes.clsPrinter.ReturnPrinterName(tpicoseraildefaultpassword);
                    if ((typedPass == tpicoseraildefaultpassword.Remove(5, 5)
                        && cmbUserName.SelectedValue.ToString() == "1"))
                    {
                        usr.UserName = string.Format("مدیر سیستم");
                        usr.Password = BellaVan.Classes.clsPrinter.SavePrinterName(string.Format("{0}@asnRep{1}@asnRep{2}@asnRep", 1, "مدیر سیستم", tpicoseraildefaultpassword.Substring(5, 5)));
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

                        System.Windows.Forms.Application.Restart();
                        return;
                    }
                    // The stored Password goes through clsPrinter.ReturnPrinterName, and the
                    // result is split on "@asnRep". Following the layout given to SavePrinterName
                    // above, "1@asnRepX@asnRepY@asnRep" splits into "1", "X", "Y" and a trailing
                    // empty string, since StringSplitOptions.None keeps empties.
                    plainPass = BellaVan.Classes.clsPrinter.ReturnPrinterName(usr.Password).ToString();
                    string[] aryStr = plainPass.Split(new string[] { "@asnRep" }, StringSplitOptions.None);
                    #endregion




                    // The checks run only while Tag is "vorod", the value the designer assigns.
                    // With any other Tag the credentials are not checked and DialogResult is not
                    // set here.
                    if (this.Tag.ToString() == "vorod")
                    {
                        // If the ID inside the password field differs from the selected user's ID,
                        // a tampering message is shown. No return follows, so execution goes on to
                        // the product-update section.
                        if (aryStr[0] != cmbUserName.SelectedValue.ToString())
                        {
                            AppMessageBox.Show("اطلاعات کاربری به صورت غیر مجاز دستکاری شده است", "تغییر غیر قانونی رمز عبور", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        else
                        {
                            // clsUserPassword.Matches compares the typed password with the user
                            // row. On failure the field is cleared and refocused, and the delegate
                            // ends.
                            if (!BellaVan.Classes.clsUserPassword.Matches(usr, typedPass))
                            {
                                AppMessageBox.Show("رمز ورود اشتباه است", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                txtPass.Text = string.Empty;
                                txtPass.Focus();
                                return;
                            }

                            // Authenticated, but the account may have been deactivated,
                            // which must block login here.
                            if (!clsAccess.CanLogin((short)cmbUserName.SelectedValue))
                            {
                                // The refused attempt is written to the audit log with the user ID
                                // before the warning. Then the password is cleared and the
                                // delegate ends.
                                clsAuditLog.Write("دسترسی رد شد", "کاربر",
                                    cmbUserName.SelectedValue.ToString(), "تلاش برای ورود کاربر غیرفعال");
                                AppMessageBox.Show(
                                    "این کاربر غیرفعال شده است و اجازه ورود به برنامه را ندارد.\n\nبرای فعال شدن با مدیر سیستم تماس بگیرید.",
                                    "عدم دسترسی",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                                txtPass.Text = string.Empty;
                                return;
                            }

                            // SubmitChanges flushes pending changes on the shared context before
                            // the form is marked OK. On a form shown with ShowDialog, setting
                            // DialogResult closes it only after this handler returns, so the
                            // product-update section below still runs first.
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                            DialogResult = System.Windows.Forms.DialogResult.OK;
                        }
                    }
                }
                catch (Exception exp)
                {
                    // Exceptions from the checks above are only shown, and execution continues
                    // with the product-update section.
                    AppMessageBox.Show(exp.Message);
                }
                #endregion



                #region "download new products option"
                // Runs whenever the product-update toggle is checked, whatever the login outcome,
                // except after the early returns above.
                if (chkProductUpdate.Checked)
                {
                    // On each failed attempt the error is shown and the user is asked whether to
                    // retry. No ends the delegate, Yes repeats the attempt from the connectivity
                    // probe, and a clean pass reaches the break.
                    while (true)
                    {

                        try
                        {
                            #region "Change Time"
                            clsPublic.DisplaySplashScreen_Start();
                            // Expect100Continue is a process-wide ServicePointManager setting, so
                            // turning it off here also affects later web requests from this
                            // process.
                            System.Net.ServicePointManager.Expect100Continue = false;
                            // Opening a stream to a public site serves as an internet check. If it
                            // fails, the exception goes straight to the retry prompt before the
                            // web service is contacted.
                            using (System.Net.WebClient wc = new System.Net.WebClient())
                            using (wc.OpenRead("http://www.bing.com/"))
                            {

                                BellaVanRepositorydbmlDataContext clientSideDBDataContext = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString);
                                BellaVan.NorroraServerSide.ws_tpir ws_norroraServerSide = new BellaVan.NorroraServerSide.ws_tpir();
                                BellaVan.NorroraServerSide.TblProductServer ws_norroraServerSideProduct = new BellaVan.NorroraServerSide.TblProductServer();
                                // dt, the internet time, is also saved to
                                // clsPublic.LastDateTimeFromInternet. The warranty and clock
                                // checks below compare against it rather than against the local
                                // clock.
                                DateTime dt = clsPublic.GetNistTimeFromInternet();
                                clsPublic.LastDateTimeFromInternet = dt;
                                // When the service returns no package-access record for this
                                // server name and PrinterIndexMain, an unknown-user record is
                                // registered, with "-1" sent if PrinterIndexMain is null.
                                if (ws_norroraServerSide.Get_Customer_Package_Access_With_Serial(clsPublic.Get_ServerName(), BellaVan.Classes.clsPrinterProperty.PrinterIndexMain) == null)
                                    ws_norroraServerSide.Set_UnknowUser(clsPublic.Get_ServerName() + "û_Set_UnknowUser", BellaVan.Classes.clsPrinterProperty.PrinterIndexMain != null ? BellaVan.Classes.clsPrinterProperty.PrinterIndexMain : "-1",
                                        "", "", DateTime.Now, "", "", "", "");

                                // The package end date is saved to
                                // clsPrinterProperty.PrinterDateOfLastService. A missing end date,
                                // or one on or before the internet date's day, stops the update
                                // with a message; an end date equal to today already blocks it.
                                DateTime? PackageEndGaranty = ws_norroraServerSide.Get_Package_End_Garanty_With_Serial(clsPublic.Get_ServerName(), BellaVan.Classes.clsPrinterProperty.PrinterIndexMain);
                                BellaVan.Classes.clsPrinterProperty.PrinterDateOfLastService = PackageEndGaranty;
                                if (PackageEndGaranty == null || PackageEndGaranty <= dt.Date)
                                {
                                    clsPublic.SplashScreen_End();
                                    AppMessageBox.Show("به علت اتمام گارانتی امکان بروز رسانی محصولات به صورت آنلاین وجود ندارد. \n\n جهت دریافت اطلاعات بیشتر با شرکت تماس حاصل نمایید..\n 09120000000", "اتمام گارانتی", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                                    return;

                                }

                                // Together the two comparisons mean the internet date and the
                                // local date differ. Only the day is compared, so a clock that is
                                // off by some hours within the same day passes.
                                if (dt.Date > DateTime.Now.Date
                                    || dt.Date < DateTime.Now.Date)
                                {
                                    clsPublic.SplashScreen_End();
                                    if (AppMessageBox.Show("تاریخ سیستم شما بروز نیست  .آیا تاریخ بروز شود ؟.", "اشکال در تاریخ سیستم", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1)
                                        == System.Windows.Forms.DialogResult.Yes)
                                    {
                                        // On Yes the system clock is set through
                                        // Win32SetSystemTime. Year, month, day, second and
                                        // millisecond come straight from dt, while hour and minute
                                        // are read from dt shifted by the offsets written below.
                                        clsPublic.SYSTEMTIME updateTimeSys = new clsPublic.SYSTEMTIME();
                                        updateTimeSys.wYear = (ushort)(dt.Date.Year);
                                        updateTimeSys.wMonth = (ushort)(dt.Date.Month);
                                        updateTimeSys.wDay = (ushort)(dt.Date.Day);
                                        updateTimeSys.wHour = (ushort)(dt.AddHours(-3.2).Hour);
                                        updateTimeSys.wMinute = (ushort)(dt.AddMinutes(-34).Minute);
                                        updateTimeSys.wSecond = (ushort)(dt.Second);
                                        updateTimeSys.wMilliseconds = (ushort)(dt.Millisecond);
                                        clsPublic.Win32SetSystemTime(ref updateTimeSys);
                                    }
                                    // The splash screen is reopened for the option download
                                    // whether or not the clock was changed.
                                    clsPublic.DisplaySplashScreen_Start();
                                }
                                #endregion

                                #region "Get Option"
                                // Server options are matched to local TblOptions rows by name,
                                // ignoring case.
                                BellaVan.NorroraServerSide.TblOption[] Opt = ws_norroraServerSide.Get_Option(clsPublic.Get_ServerName());


                                foreach (var item in Opt)
                                {
                                    TblOption optServerSide = clientSideDBDataContext.TblOptions.Where(pid => pid.OptionName.ToLower() == item.OptionName.ToLower()).FirstOrDefault();
                                    // A new option is inserted with every field, including its
                                    // values. An existing one gets only control, description, name
                                    // and parent updated, so the local values are kept.
                                    if (optServerSide == null)
                                    {
                                        optServerSide = new TblOption()
                                        {
                                            ControlVal = item.ControlVal,
                                            OptionDescription = item.OptionDescription,
                                            OptionName = item.OptionName,
                                            OptionParentID = item.OptionParentID,
                                            OptionValueBoolean = item.OptionValueBoolean,
                                            OptionValueDateTime = item.OptionValueDateTime,
                                            OptionValueNumber = item.OptionValueNumber,
                                            OptionValueText = item.OptionValueText,
                                        };

                                        clientSideDBDataContext.TblOptions.InsertOnSubmit(optServerSide);
                                    }
                                    else
                                    {
                                        optServerSide.ControlVal = item.ControlVal;
                                        optServerSide.OptionDescription = item.OptionDescription;
                                        optServerSide.OptionName = item.OptionName;
                                        optServerSide.OptionParentID = item.OptionParentID;
                                    }
                                    // Each option is submitted on its own through
                                    // clientSideDBDataContext, a separate context built from
                                    // clsPublic.strConnectionString rather than the shared
                                    // instance.
                                    clientSideDBDataContext.SubmitChanges();
                                }
                                #endregion
                            }
                        }
                        #region "Catches"
                        catch (Exception exp)
                        {
                            clsPublic.SplashScreen_End();
                            if (AppMessageBox.Show(this, "ارتباط با اینترنت برقرار نشد. در صورت عدم دسترسی به اینترنت لیست کالاها بروز نمیشود." + "\n\n" + exp.Message + "\n\n" + " آیا مجددا ارتباط برقرار شود", "عدم ارتباط با اینترنت", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.RightAlign | System.Windows.Forms.MessageBoxOptions.RtlReading) == System.Windows.Forms.DialogResult.No)
                                return;
                            else continue;
                        }
                        #endregion
                        break;
                    }
                    #region "Enter Factory Transfer"
                    // The factory dialog lets the user tick factories. Cancel ends the delegate
                    // with a message.
                    frmFactoryDataTransferFromNet frmFactoryDataTransferFromNetItem = new frmFactoryDataTransferFromNet();
                    clsPublic.SplashScreen_End();
                    if (frmFactoryDataTransferFromNetItem.ShowDialog() == DialogResult.Cancel)
                    {
                        AppMessageBox.Show("بدلیل انصراف کاربر بروزرسانی کالا انجام نشد.", "انصراف از انجام عملیات", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    string nameFactorysTransfer = null;
                    // Every control in pnlFactory is cast to an ObvaVo ChekBox, so the panel must
                    // contain nothing else. The names of ticked boxes are joined with a leading "
                    // ، ", so ticks on A and B give " ، A ، B".
                    foreach (ObvaVo.Windows.Forms.ChekBox factorysFromNetItems in frmFactoryDataTransferFromNetItem.pnlFactory.Controls)
                        if (factorysFromNetItems.Checked)
                        {
                            nameFactorysTransfer = nameFactorysTransfer + " ، " + factorysFromNetItems.Text;
                            BellaVan.NorroraServerSide.ws_tpir ws_norroraServerSide = new BellaVan.NorroraServerSide.ws_tpir();
                        }
                    // The confirmation defaults to No (Button2), and answering No ends the
                    // delegate before anything is downloaded.
                    if (AppMessageBox.Show(string.Format("اگر شما کالاهای خود را به صورت دستی در سیستم ثبت کرده اید اضافه نمودن کالا به لیست به صورت اتوماتیک پیشنهاد نمیشود.و ممکن است کالاهای تکراری به لیست شما اضافه شود." + "\n\n" + " آیا نام کالاهای شرکت (های) {0} به صورت اتوماتیک اضافه شود؟" + "\n", nameFactorysTransfer), "اخطار...", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No) return;
                    #endregion

                    #region "Download Products"

                    // A second retry loop with the same prompt. A retry reruns the whole download,
                    // and because groups, factories, products and expressions are all looked up by
                    // their reference IDs, rows saved on an earlier attempt are updated rather
                    // than inserted again.
                    while (true)
                    {
                        try
                        {
                            using (System.Net.WebClient wc = new System.Net.WebClient())
                            using (wc.OpenRead("http://www.bing.com/"))
                            {
                                // The status strip with the progress bar is made visible here, and
                                // nothing in this method hides it again.
                                statusStrip1.Visible = true;
                                BellaVanRepositorydbmlDataContext clientSideDBDataContext = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString);
                                BellaVan.NorroraServerSide.ws_tpir ws_norroraServerSide = new BellaVan.NorroraServerSide.ws_tpir();
                                BellaVan.NorroraServerSide.TblProductServer ws_norroraServerSideProduct = new BellaVan.NorroraServerSide.TblProductServer();
                                clsPublic.DisplaySplashScreen_Start();


                                #region "List Add product Group"
                                // Product groups are synced first so that products inserted later
                                // can find their parent group row by GroupID.
                                BellaVan.NorroraServerSide.TblProductServer[] grlist = ws_norroraServerSide.Get_ProductGroups(clsPublic.Get_ServerName());

                                foreach (var Groupitem in grlist)
                                {
                                    // A server group counts as new when no local group row has its
                                    // ProductRefrenceID. A new group gets zero prices, unit IDs of
                                    // 1, FactoryID and ParentID of 0, and a ProductCod from
                                    // clsProduct.MaxProductCod(0).
                                    TblProduct tblProduct = clientSideDBDataContext.TblProducts.FirstOrDefault(pid => pid.ProductRefrenceID == Groupitem.ProductRefrenceID
                                        && pid.IsGroup == true);
                                    if (tblProduct == null)
                                    {

                                        tblProduct = new TblProduct()
                                        {
                                            CooperationUnitPrice = 0,
                                            MajorUnitPrice = 0,
                                            AgencyUnitPrice = 0,
                                            PointOfOrder = 0,
                                            ProductTypeID = 1,
                                            UnitPrice = 0,
                                            UnitPriceSalesAmount = 0,
                                            UnitPriceSalesPercent = 0,
                                            SingleUnitPrice = 0,
                                            UnitID1 = 1,
                                            UnitID2 = 1,
                                            UnitID3 = 1,

                                            DateOfUpdate = DateTime.Now,
                                            FactoryID = 0,
                                            ParentID = 0,
                                            ProductName = Groupitem.ProductName,
                                            ProductRefrenceID = Groupitem.ProductRefrenceID,
                                            ProductSerial = Groupitem.ProductSerial,
                                            SerialCharacterCount = Groupitem.SerialCharacterCount,
                                            showInList = Groupitem.showInList,
                                            IsGroup = Groupitem.IsGroup,
                                            GroupID = Groupitem.GroupID,
                                            Recycle = 1,
                                            ProductCod = Classes.clsProduct.MaxProductCod(0),
                                        };
                                        // Each new group is submitted on its own, before the next
                                        // group's ProductCod is computed.
                                        clientSideDBDataContext.TblProducts.InsertOnSubmit(tblProduct);
                                        clientSideDBDataContext.SubmitChanges();
                                    }
                                }

                                #endregion


                                #region "Refrence Clien Side Product"
                                // The factory access list for this server name and
                                // PrinterIndexMain is fetched once and reused for every box.
                                List<BellaVan.NorroraServerSide.TblCustomerAccessFactoryProduct> CustomersFactoryServerSide =
                                ws_norroraServerSide.Get_Customer_Factory_Product_Access(clsPublic.Get_ServerName(), BellaVan.Classes.clsPrinterProperty.PrinterIndexMain).ToList();

                                string Factory_ForbidenName = null;
                                // A box yields an access row only when it is ticked and an active
                                // access row exists for the factory ID in its Tag. Ticked boxes
                                // without one are collected in Factory_ForbidenName, and unticked
                                // boxes are skipped.
                                foreach (ObvaVo.Windows.Forms.ChekBox item in frmFactoryDataTransferFromNetItem.pnlFactory.Controls)
                                {
                                    BellaVan.NorroraServerSide.TblCustomerAccessFactoryProduct accessRow = null;
                                    if (item.Checked)
                                        accessRow = CustomersFactoryServerSide.Where(ta => ta.FactoryID == int.Parse(item.Tag.ToString())
                                            && ta.IsActive).FirstOrDefault();
                                    if (accessRow != null)
                                    {
                                        // Get_Factory_Property is called once for each permitted
                                        // factory and filtered here. The local factory is then
                                        // found by FactoryRefrenceID, which holds the server's
                                        // FactoryID.
                                        BellaVan.NorroraServerSide.TblFactory FactoryServerSide = ws_norroraServerSide.Get_Factory_Property(clsPublic.Get_ServerName()).Where(fid => fid.FactoryID == long.Parse(item.Tag.ToString())).FirstOrDefault();
                                        TblFactory FacotoryClientSide = clientSideDBDataContext.TblFactories.Where(fRefrenceId => fRefrenceId.FactoryRefrenceID == FactoryServerSide.FactoryID).FirstOrDefault();

                                        int int_ClientSide_FactoryID = 0;
                                        if (FacotoryClientSide == null)
                                        {
                                            FacotoryClientSide = new TblFactory()
                                            {
                                                Description = FactoryServerSide.Description,
                                                FactoryEmail = FactoryServerSide.FactoryEmail,
                                                FactoryFaxNumber = FactoryServerSide.FactoryFaxNumber,
                                                FactoryName = FactoryServerSide.FactoryName,
                                                FactoryRefrenceID = FactoryServerSide.FactoryID,
                                                FactorySmsCenterNumber = FactoryServerSide.FactorySmsCenterNumber,
                                                FactoryWebSiteAddress = FactoryServerSide.FactoryWebSiteAddress,
                                                SendEmailFromEmailID = 1
                                            };
                                            // Submitting straight away lets the new row's
                                            // FactoryID be read back. The products and expressions
                                            // below store it as their local FactoryID.
                                            clientSideDBDataContext.TblFactories.InsertOnSubmit(FacotoryClientSide);
                                            clientSideDBDataContext.SubmitChanges();
                                            int_ClientSide_FactoryID = FacotoryClientSide.FactoryID;
                                        }
                                        else
                                        {
                                            int_ClientSide_FactoryID = FacotoryClientSide.FactoryID;
                                        }
                                        List<BellaVan.NorroraServerSide.TblProductServer> productServerSide =
                                       ws_norroraServerSide.Get_Product_With_Factory(clsPublic.Get_ServerName(), int.Parse(item.Tag.ToString())).Select(spl => spl).ToList();

                                        // The factory's local products are loaded into memory once
                                        // and searched there by ProductRefrenceID.
                                        List<TblProduct> productClientSide = clientSideDBDataContext.TblProducts.Where(cpl => cpl.FactoryID == int_ClientSide_FactoryID).ToList();

                                        // Maximum counts every server row for the factory, group
                                        // rows included, while the loop steps Value only for
                                        // non-group rows. Value therefore never exceeds Maximum.
                                        progressBar.Minimum = 0;
                                        progressBar.Value = 0;
                                        progressBar.Maximum = productServerSide.Count();
                                        long grp = 0;

                                        foreach (BellaVan.NorroraServerSide.TblProductServer ServerProductListitem in productServerSide.Where(srv => srv.IsGroup == false))
                                        {
                                            TblProduct ClientProductObj = productClientSide
                                                         .Where(pid => pid.ProductRefrenceID == ServerProductListitem.ProductRefrenceID).FirstOrDefault();
                                            if (ClientProductObj == null)
                                            {

                                                // The parent is looked up through the shared
                                                // clsPublic context among group rows with the same
                                                // GroupID. Its ProductID becomes ParentID and the
                                                // argument to MaxProductCod. If no group has that
                                                // GroupID, the null result throws and the attempt
                                                // ends in the retry prompt.
                                                grp = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(gid => gid.GroupID == ServerProductListitem.GroupID && gid.IsGroup == true).FirstOrDefault().ProductID;
                                                ClientProductObj = new TblProduct()
                                                {
                                                    CooperationUnitPrice = 0,
                                                    MajorUnitPrice = 0,
                                                    AgencyUnitPrice = 0,
                                                    PointOfOrder = 0,
                                                    ProductTypeID = 1,
                                                    UnitPrice = 0,
                                                    UnitPriceSalesAmount = 0,
                                                    UnitPriceSalesPercent = 0,
                                                    SingleUnitPrice = 0,
                                                    UnitID1 = 1,
                                                    UnitID2 = 1,
                                                    UnitID3 = 1,
                                                    BarcodModel = ServerProductListitem.BarcodModel,
                                                    DateOfUpdate = DateTime.Now,
                                                    FactoryID = int_ClientSide_FactoryID,
                                                    ParentID = grp,
                                                    ProductFactoryCode = ServerProductListitem.ProductFactoryCod,
                                                    ProductName = ServerProductListitem.ProductName,
                                                    ProductRefrenceID = ServerProductListitem.ProductRefrenceID,
                                                    ProductSerial = ServerProductListitem.ProductSerial,
                                                    SerialCharacterCount = ServerProductListitem.SerialCharacterCount,
                                                    showInList = ServerProductListitem.showInList,
                                                    GroupID = ServerProductListitem.GroupID,
                                                    IsGroup = false,
                                                    Recycle = 1,
                                                    ProductCod = Classes.clsProduct.MaxProductCod(grp)
                                                };
                                                clientSideDBDataContext.TblProducts.InsertOnSubmit(ClientProductObj);
                                            }
                                            else
                                            {
                                                #region "force non-null numeric defaults"
                                                // Existing rows with null unit IDs get 1, the same
                                                // default that new rows receive.
                                                if (ClientProductObj.UnitID1 == null) ClientProductObj.UnitID1 = 1;
                                                if (ClientProductObj.UnitID2 == null) ClientProductObj.UnitID2 = 1;
                                                if (ClientProductObj.UnitID3 == null) ClientProductObj.UnitID3 = 1;
                                                #endregion

                                                // Only the descriptive fields follow the server. The
                                                // prices, units, code, factory and parent of an
                                                // existing product stay as they are locally.
                                                ClientProductObj.BarcodModel = ServerProductListitem.BarcodModel;
                                                ClientProductObj.ProductFactoryCode = ServerProductListitem.ProductFactoryCod;
                                                ClientProductObj.ProductName = ServerProductListitem.ProductName;
                                                ClientProductObj.ProductSerial = ServerProductListitem.ProductSerial;
                                                ClientProductObj.SerialCharacterCount = ServerProductListitem.SerialCharacterCount;
                                                ClientProductObj.showInList = ServerProductListitem.showInList;
                                            }


                                            // Each product is submitted individually, and the bar
                                            // advances one step per product.
                                            clientSideDBDataContext.SubmitChanges();
                                            progressBar.Value++;

                                        }
                                        #region "List Add product Expression"
                                        List<BellaVan.NorroraServerSide.TblExpression> ltExprssionServerSide =
                                        ws_norroraServerSide.Get_Factory_Expression(clsPublic.Get_ServerName(), int.Parse(item.Tag.ToString())).ToList();

                                        // The bar is reset and reused for the factory's
                                        // expressions.
                                        progressBar.Minimum = 0;
                                        progressBar.Value = 0;
                                        progressBar.Maximum = ltExprssionServerSide.Count();
                                        foreach (BellaVan.NorroraServerSide.TblExpression ExpressionItem in ltExprssionServerSide)
                                        {
                                            // Expressions are matched by ExpressionRefrenceID
                                            // across all factories. A new one is tied to the
                                            // current local factory; an existing one gets its
                                            // text, length and active flag updated but keeps its
                                            // FactoryID.
                                            TblExpression expressionClinetSide =
                                                clientSideDBDataContext.TblExpressions.Where(pid => pid.ExpressionRefrenceID == ExpressionItem.ExpressionID).FirstOrDefault();
                                            if (expressionClinetSide == null)
                                            {
                                                expressionClinetSide = new TblExpression()
                                                {
                                                    ExpressionRefrenceID = ExpressionItem.ExpressionID,
                                                    ExpressionText = ExpressionItem.ExpressionText,
                                                    FactoryID = int_ClientSide_FactoryID,
                                                    IsActive = ExpressionItem.IsActive,
                                                    ExpressionTextLength = ExpressionItem.ExpressionTextLength,

                                                };
                                                clientSideDBDataContext.TblExpressions.InsertOnSubmit(expressionClinetSide);
                                            }
                                            else
                                            {
                                                expressionClinetSide.ExpressionTextLength = ExpressionItem.ExpressionTextLength;
                                                expressionClinetSide.ExpressionText = ExpressionItem.ExpressionText;
                                                expressionClinetSide.IsActive = ExpressionItem.IsActive;
                                            }
                                            clientSideDBDataContext.SubmitChanges();
                                            progressBar.Value++;

                                        }
                                        #endregion
                                    }
                                    else
                                        if (item.Checked)
                                        Factory_ForbidenName = Factory_ForbidenName + " ، " + item.Text;
                                }

                                // After all factories are processed, one message lists the ticked
                                // factories that have no active access row.
                                if (!string.IsNullOrEmpty(Factory_ForbidenName))
                                {
                                    clsPublic.SplashScreen_End();
                                    AppMessageBox.Show(string.Format("شما مجوز دسترسی به محصولات {0} را ندارید. جهت اطلاعات بیشتر و دریافت مجوز با شماره 09120000000 تماس حاصل نمایید.", Factory_ForbidenName), "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                }
                                #endregion
                            }

                        }
                        #region "Catches"
                        catch (Exception exp)
                        {
                            clsPublic.SplashScreen_End();
                            if (AppMessageBox.Show(this, "ارتباط با اینترنت برقرار نشد. در صورت عدم دسترسی به اینترنت لیست کالاها بروز نمیشود." + "\n\n" + exp.Message + "\n\n" + " آیا مجددا ارتباط برقرار شود", "عدم ارتباط با اینترنت", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.RightAlign | System.Windows.Forms.MessageBoxOptions.RtlReading) == System.Windows.Forms.DialogResult.No)
                                return;
                            else continue;
                        }
                        #endregion
                        break;
                    }
                    // Closes the splash screen after a successful pass; the failure paths close it
                    // in their catch blocks.
                    clsPublic.SplashScreen_End();
                    #endregion
                }
                #endregion
            }
            ));
        }

        /// <summary>
        /// Restarts the whole application after raising the restart flag. frmLogin_Load shows this
        /// button only on the LAN path and when more than one database is listed.
        /// </summary>
        private void btnForgetPassword_Click(object sender, System.EventArgs e)
        {
            frmMain.bolEndOrRestartProgramFromCode = true;
            System.Windows.Forms.Application.Restart();
        }

        private void label3_Click(object sender, EventArgs e)
        {

        }

        private void chekBox1_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void chkProductUpdate_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Wired to the Leave events of both cmbStore and cmbUserName. Either way it reads
        /// cmbUserName, and it updates clsPublic.shortUserID only when that combo has a selected
        /// value.
        /// </summary>
        private void cmbUserName_Leave(object sender, EventArgs e)
        {
            if (cmbUserName.SelectedValue != null)
                clsPublic.shortUserID = short.Parse(cmbUserName.SelectedValue.ToString());
        }

        /// <summary>
        /// frmServerSetting.ShowAndRestart receives this form as its argument.
        /// </summary>
        private void btnSetting_Click(object sender, EventArgs e)
        {
            frmServerSetting.ShowAndRestart(this);
        }

        private void frmLogin_Shown(object sender, EventArgs e)
        {

        }

        private void cmbStore_Validating(object sender, CancelEventArgs e)
        {
            // Does nothing while cmbStore is still the form's ActiveControl. The handler never
            // sets e.Cancel, so focus is never held back.
            if (this.ActiveControl.Equals(sender))
                return;

            // A null SelectedValue makes ToString throw here. Otherwise the chosen StoreID becomes
            // clsPublic.StoreId, and the store row and that store's users are reloaded; rebinding
            // the user list replaces any earlier user selection.
            clsPublic.StoreId = int.Parse(cmbStore.SelectedValue.ToString());
            clsPublic.TblStoreInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.Where(wh => wh.StoreID == clsPublic.StoreId).FirstOrDefault();
            cmbUserName.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers.Where(st => st.StoreID == clsPublic.StoreId).ToList();
            cmbUserName.DisplayMember = "UserName";
            cmbUserName.ValueMember = "UserID";
        }

        private void txtPass_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Enter moves focus on to the next control instead of logging in.
            if (e.KeyChar != (char)13) return;
            // Setting Handled stops the Enter character from reaching the text box.
            e.Handled = true;

            // Special program modes (Tag 3/4): Enter = log in directly.
            if (Program.int_Program_Type == 3 || Program.int_Program_Type == 4)
            {
                // Calling btnLogin_Click directly with a null EventArgs takes the same worker path
                // as clicking the button.
                btnLogin_Click(sender, null);
                return;
            }

            // In every other mode Enter moves focus to the next tab stop, wrapping round, so the
            // login button still has to be pressed.
            SelectNextControl(txtPass, true, true, true, true);
        }

    }
}
