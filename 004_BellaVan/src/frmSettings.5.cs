/*
 * Deletes the selected groups of application data, can also reset settings, and builds the runtime
 * controls for the SMS connector settings. The delete handler requires the first program user to
 * be logged in, asks for that user's password and two confirmations, then backs up the database.
 * It then recreates the delete stored procedure from an embedded SQL script and runs it with the
 * checkbox flags. After an optional settings reset, it appends the outcome to a log next to the
 * backup and restarts the application. The SMS part fills the provider combo, adds test and panel
 * buttons and a status label, relabels fields for each provider, and runs a connection test on a
 * background task whose result is sent back to the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using ObvaVo.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Text;
using Telerik.WinControls.UI;
using System.Data.SqlClient;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace BellaVan
{
    public partial class frmSettings : frmJaltelin
    {
        private void btnDeleteData_Click(object sender, EventArgs e)
        {
            // Deleting products or factories forces the send-information flag on, so that box is
            // ticked before the selection is read, and it is listed and passed to the procedure;
            // the user cannot opt out of it in those cases.
            if (chkDeleteProduct.Checked || chkDeleteFactory.Checked)
            {
                chkDeleteSendInformation.Checked = true;
            }

            // The list holds the captions of ticked boxes, including the reset-settings box, so an
            // empty list means nothing at all was requested.
            var items = SelectedDeleteItems();
            if (items.Count == 0)
            {
                AppMessageBox.Show("هیچ موردی برای حذف انتخاب نشده است.\nابتدا مواردی را که باید پاک شوند انتخاب کنید.",
                                   "حذف اطلاعات", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // تایید با رمز اولین کاربر برنامه
            var firstUser = FirstUser();
            // FirstUser falls back to the lowest UserID, so null here means the user table
            // returned no row.
            if (firstUser == null)
            {
                AppMessageBox.Show("کاربری برای تایید حذف اطلاعات پیدا نشد.", "حذف اطلاعات",
                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Only the first user's own session may delete; any other logged-in user is told to
            // log in as that user and is never asked for a password.
            if (clsPublic.shortUserID != firstUser.UserID)
            {
                AppMessageBox.Show("پاک نمودن اطلاعات فقط با کاربر «" + firstUser.UserName +
                                   "» (اولین کاربر برنامه که هنگام ساخت دیتابیس ایجاد شده) امکان پذیر است.\n\n" +
                                   "از برنامه خارج شوید و با این کاربر وارد شوید.",
                                   "حذف اطلاعات", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The validator returns null to accept the password or an error text to show; a false
            // result ends the handler with nothing changed.
            if (!AppInputBox.ShowPassword(this, "تایید رمز حذف اطلاعات",
                    "برای ادامه، رمز ورود کاربر «" + firstUser.UserName + "» را وارد کنید.",
                    pass => clsUserPassword.MatchesUserOwn(firstUser, pass) ? null : "رمز وارد شده اشتباه است."))
            {
                return;
            }

            // Each caption becomes an indented bullet line for the confirmation text.
            var itemsText = string.Join("\n", items.Select(i => "   • " + i));

            // The first confirmation lists the items and their consequences; No is the default
            // button, so pressing Enter cancels.
            if (AppMessageBox.Show(this,
                    "شما در حال حذف اطلاعات برنامه هستید!\n\n" +
                    "مواردی که پاک می‌شود:\n" + itemsText + "\n\n" +
                    "مشکلاتی که ممکن است پیش بیاید:\n" +
                    "   • اطلاعات حذف شده قابل بازگشت نیست، مگر از روی نسخه پشتیبان.\n" +
                    "   • گزارش‌ها، کاردکس‌ها و موجودی‌هایی که به این اطلاعات وابسته‌اند خالی یا ناقص می‌شوند.\n" +
                    "   • اگر اطلاعات را اشتباه انتخاب کرده باشید، ثبت‌های بعدی با خطا مواجه می‌شود.\n" +
                    "   • بعد از حذف، برنامه بسته و دوباره اجرا می‌شود.\n\n" +
                    "هشدار: پیش از ادامه حتماً از اطلاعات نسخه پشتیبان تهیه کنید و آن را روی حافظه‌ای جدا نگه دارید.\nبرنامه نیز قبل از حذف به صورت خودکار یک نسخه پشتیبان می‌گیرد.\n\nآیا ادامه می‌دهید؟",
                    "حذف اطلاعات", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)
                != DialogResult.Yes)
            {
                return;
            }

            // The second and final confirmation also defaults to No.
            if (AppMessageBox.Show(this,
                    "آخرین تایید!\n\nاطلاعات انتخاب شده پاک می‌شود و قابل بازگشت نیست.\nآیا از حذف اطلاعات مطمئن هستید؟",
                    "حذف اطلاعات", MessageBoxButtons.YesNo, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button2)
                != DialogResult.Yes)
            {
                return;
            }

            // Backups and the delete log both go to DbBack\DeleteData under the startup folder.
            var backupFolder = Path.Combine(Application.StartupPath, "DbBack", "DeleteData");
            string backupFile;
            // Deletion goes ahead only if a non-empty backup file was found; any backup failure
            // stops here before the database is touched.
            if (!BackupBeforeDelete(backupFolder, out backupFile))
            {
                // پشتیبان تهیه نشد؛ پاک کردن بدون پشتیبان خطرناک است
                AppMessageBox.Show("نسخه پشتیبان قبل از حذف تهیه نشد، بنابراین اطلاعات پاک نشد.",
                                   "حذف اطلاعات", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            bool alsoReset = chkResetSettings.Checked;
            // The reset box is one of the listed items, so data is deleted only when something
            // else is ticked. Example: reset alone gives Count 1, and 1 > 1 is false, so only the
            // reset runs; reset plus archive gives 2 > 1, so the procedure runs too.
            bool dataCleared = items.Count > (alsoReset ? 1 : 0);

            // The shared data context's timeout is saved so the long delete can raise it, and both
            // the success and failure paths put it back.
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            int oldTimeout = db.CommandTimeout;
            string deleteMessage = "";
            try
            {
                if (dataCleared)
                {
                    // The procedure is rebuilt from the embedded script before every delete, so
                    // the call below runs against that script's definition.
                    EnsureDeleteProcedure();

                    // Gives the delete call 600 seconds instead of the context's usual timeout.
                    db.CommandTimeout = 600;
                    clsPublic.DisplaySplashScreen_Start("در حال حذف اطلاعات");
                    // Each checkbox becomes one bool argument; the first result row, if any,
                    // carries the message later shown to the user.
                    var result = db.sp_DeleteTableData(DeleteSecurityCode,
                                                       chkDeleteEntryAndExitSerial.Checked,
                                                       chkDeleteSendInformation.Checked,
                                                       chkDeleteFactory.Checked,
                                                       chkDeleteEmailSetting.Checked,
                                                       chkDeleteRepository.Checked,
                                                       chkDeleteArchive.Checked,
                                                       chkDeleteProduct.Checked,
                                                       chkDeleteCustomer.Checked).FirstOrDefault();
                    clsPublic.SplashScreen_End();

                    // If the procedure returns no row, the message stays empty.
                    deleteMessage = result == null ? "" : result.Message;
                }
                db.CommandTimeout = oldTimeout;
            }
            catch (Exception ex)
            {
                // Any failure while recreating or running the procedure ends up here: the splash
                // is closed, the timeout restored and the failure logged with the backup path, and
                // the handler returns without a reset or restart.
                clsPublic.SplashScreen_End();
                db.CommandTimeout = oldTimeout;
                WriteDeleteLog(backupFolder, firstUser, items, backupFile, "خطا در حذف: " + ex.Message);
                AppMessageBox.Show("اطلاعات پاک نشد و هیچ تغییری در اطلاعات ایجاد نشد.\n\n" + ex.Message, "حذف اطلاعات",
                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The reset runs only after the delete step has succeeded or been skipped.
            if (alsoReset)
            {
                try
                {
                    clsPublic.DisplaySplashScreen_Start("در حال بازگرداندن تنظیمات");
                    // The reset's returned text is appended to the delete message; Trim removes
                    // the leading space when there was no delete message.
                    deleteMessage = (deleteMessage + " " + clsResetSettings.Run(clsPublic.strConnectionString)).Trim();
                    clsPublic.SplashScreen_End();
                }
                catch (Exception ex)
                {
                    clsPublic.SplashScreen_End();
                    WriteDeleteLog(backupFolder, firstUser, items, backupFile,
                                   (dataCleared ? "حذف انجام شد. " : "") + "خطا در بازگرداندن تنظیمات: " + ex.Message);
                    // The wording depends on whether data was already deleted: if so, the user
                    // learns that data is gone but the old settings remain; if not, that nothing
                    // changed.
                    AppMessageBox.Show((dataCleared ? deleteMessage + "\nولی بازگرداندن تنظیمات انجام نشد و تنظیمات قبلی مانده است.\n\n"
                                                    : "تنظیمات بازگردانده نشد و هیچ تغییری در آن ایجاد نشد.\n\n") + ex.Message,
                                       "حذف اطلاعات", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    // When only a reset was requested and it failed, nothing changed, so the
                    // program keeps running without a restart.
                    if (!dataCleared)
                    {
                        return;
                    }

                    // اطلاعات پاک شده و تنظیمات هنوز قبلی هستند؛ باید برنامه راه‌اندازی شود تا با داده جدید کار کند
                    frmMain.bolEndOrRestartProgramFromCode = true;
                    Application.Restart();
                    return;
                }
            }

            // On success the combined delete and reset message is logged, shown, and followed by a
            // restart.
            WriteDeleteLog(backupFolder, firstUser, items, backupFile, "انجام شد. " + deleteMessage);
            AppMessageBox.Show(deleteMessage + " از برنامه خارج شده و مجددا نرم افزار را اجرا نمایید. ",
                               "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Information);
            frmMain.bolEndOrRestartProgramFromCode = true;
            Application.Restart();
        }

        /// <summary>
        /// پروسیجر sp_DeleteTableData را از اسکریپت مایگریشن جاسازی شده در برنامه دوباره می‌سازد.
        /// </summary>
        private static void EnsureDeleteProcedure()
        {
            string script;
            // The script is read from a resource embedded in this assembly under its full manifest
            // name; a missing resource throws, and the caller's catch reports that as a failed
            // delete.
            using (var stream = typeof(frmSettings).Assembly
                       .GetManifestResourceStream("BellaVan.CodeFirst.Migrations.Sql.202610270000000_FixDeleteTableData.sql"))
            {
                if (stream == null)
                {
                    throw new InvalidOperationException("Embedded resource not found: BellaVan.CodeFirst.Migrations.Sql.202610270000000_FixDeleteTableData.sql");
                }
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    script = reader.ReadToEnd();
                }
            }

            // The batches run on a separate SqlConnection built from the application connection
            // string, not through the data context.
            using (var conn = new SqlConnection(clsPublic.strConnectionString))
            {
                conn.Open();
                // GO is a batch separator for SQL tools, not for the server, so the script is
                // split on lines that hold only GO (any case, with optional spaces); Multiline
                // lets ^ and $ match at each line boundary.
                foreach (var part in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline))
                {
                    // Blank pieces, such as the text after a trailing GO, are skipped, because
                    // ExecuteNonQuery rejects an empty command text.
                    if (part.Trim().Length == 0)
                    {
                        continue;
                    }
                    using (var cmd = new SqlCommand(part, conn))
                    {
                        // Batches run in script order on one connection; a failing batch throws
                        // and the remaining batches do not run.
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>نام چک باکس‌های انتخاب شده برای نمایش در پیام تایید</summary>
        private List<string> SelectedDeleteItems()
        {
            var list = new List<string>();
            // This fixed order sets the order of items in the confirmation text and in the log,
            // with the reset box last.
            foreach (Control c in new Control[] { chkDeleteEntryAndExitSerial, chkDeleteSendInformation, chkDeleteEmailSetting, chkDeleteArchive, chkDeleteFactory, chkDeleteRepository, chkDeleteProduct, chkDeleteCustomer, chkResetSettings })
            {
                var cb = c as CheckBox;
                // A control counts only if it is a CheckBox or a ChekBox and is checked; anything
                // else is never listed.
                if (cb != null ? cb.Checked : (c is ChekBox && ((ChekBox)c).Checked))
                {
                    // The caption shown to the user is stored, not the control name.
                    list.Add(c.Text);
                }
            }
            return list;
        }

        /// <summary>
        /// اولین کاربر برنامه – کاربر با شناسه ۱ و در نبود آن، کاربر با کمترین شناسه
        /// </summary>
        private static TblUser FirstUser()
        {
            var users = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers;
            // A user with ID 1 wins if present.
            var first = users.Where(u => u.UserID == 1).FirstOrDefault();
            if (first == null)
            {
                // Otherwise the lowest ID is taken; for example, IDs 3, 5 and 9 give user 3.
                first = users.OrderBy(u => u.UserID).FirstOrDefault();
            }
            return first;
        }

        /// <summary>پشتیبان‌گیری از دیتابیس قبل از حذف اطلاعات</summary>
        private static bool BackupBeforeDelete(string folder, out string backupFile)
        {
            // backupFile stays null on every failure path, which makes the log write "-" for it.
            backupFile = null;
            // Only files last written from one minute before this call onward count as this
            // backup, so older files with the same base name are ignored.
            var started = DateTime.Now.AddMinutes(-1);
            // BackupDb receives this base name, and the search below matches it followed by
            // anything and the .asr extension.
            var fileBase = clsPublic.CurrentDBName + "_BeforeDelete";
            var backed = false;
            clsPublic.DisplaySplashScreen_Start("در حال تهیه نسخه پشتیبان قبل از حذف");
            try
            {
                Directory.CreateDirectory(folder);
                // An exception from folder creation or the backup closes the splash, shows the
                // error, and returns false.
                backed = new clsSqlManagment().BackupDb(clsPublic.CurrentDBName, folder, fileBase);
            }
            catch (Exception ex)
            {
                clsPublic.SplashScreen_End();
                AppMessageBox.Show(ex.Message, "نسخه پشتیبان قبل از حذف", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            clsPublic.SplashScreen_End();

            // A false result from BackupDb returns false without a message here; the caller shows
            // its own.
            if (!backed)
            {
                return false;
            }

            // جدیدترین فایل پشتیبان ساخته شده، برای ثبت در لاگ
            var file = new DirectoryInfo(folder).GetFiles(fileBase + "*.asr")
                          .Where(f => f.LastWriteTime >= started && f.Length > 0)
                          .OrderByDescending(f => f.LastWriteTime)
                          .FirstOrDefault();
            // The newest non-empty matching .asr file inside the time window is used; if there is
            // none, the backup counts as failed even though BackupDb reported success.
            if (file == null)
            {
                return false;
            }
            backupFile = file.FullName;
            return true;
        }

        /// <summary>ثبت لاگ حذف اطلاعات در فایل متنی پوشه پشتیبان</summary>
        private static void WriteDeleteLog(string folder, TblUser user, List<string> items, string backupFile, string outcome)
        {
            try
            {
                Directory.CreateDirectory(folder);
                // زمان لاگ از ساعت سرور گرفته می‌شود
                var now = clsPublic.ServerDateTim();
                // نام کاربر جاری از دیتابیس
                var dbUser = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers
                                .Where(u => u.UserID == clsPublic.shortUserID)
                                .Select(u => u.UserName)
                                .FirstOrDefault();
                // Each call appends one block, opened by a line of equals signs and closed by a
                // blank line, to the same file in the folder, so entries build up over time.
                var sb = new StringBuilder();
                sb.AppendLine("==================================================");
                // The server time is written as a Persian calendar date, and the whole line goes
                // through clsDigits.Convert.
                sb.AppendLine(clsDigits.Convert("تاریخ حذف : " + clsPublic.ConvertEnglishDateToPersianDate(now) + "      ساعت : " + now.ToString("HH:mm:ss")));
                sb.AppendLine("دستگاه : " + Environment.MachineName + "      کاربر ویندوز : " + Environment.UserDomainName + "\\" + Environment.UserName);
                // The program user is the current session's name from the database, or the
                // confirming user's name if the lookup finds nothing.
                sb.AppendLine("کاربر برنامه : " + (dbUser ?? user.UserName));
                sb.AppendLine("دیتابیس : " + clsPublic.CurrentDBName + "      سرور : " + clsPublic.ServerName);
                sb.AppendLine("تایید رمز با : رمز کاربر " + user.UserName);
                sb.AppendLine("موارد حذف شده : " + string.Join(" ، ", items));
                sb.AppendLine("فایل پشتیبان : " + (backupFile ?? "-"));
                sb.AppendLine("نتیجه : " + outcome);
                sb.AppendLine();
                // AppendAllText creates the file on the first entry and appends on later ones.
                File.AppendAllText(Path.Combine(folder, DeleteLogFileName), sb.ToString(), Encoding.UTF8);
            }
            catch (Exception)
            {
                // خطای لاگ‌گیری نباید عملیات حذف را تحت تاثیر قرار دهد
            }
        }

        // ====================================================================
        //  تنظیمات پیامک
        // ====================================================================

        private void AddSmsConnectorControls()
        {
            cmbSmsCenter.Items.Clear();
            foreach (var center in clsSms.Centers())
            {
                // The items are the SmsCenter objects themselves, which SelectSmsCenter and
                // SmsCenterChanged cast back.
                cmbSmsCenter.Items.Add(center);
            }
            cmbSmsCenter.SelectedIndexChanged += (o, e) => SmsCenterChanged();

            // کادر حساب پیامک باید جای ردیف آزمایش اتصال را هم بدهد
            cardSmsAccount.Height += 76;
            // The account card grows by 76 pixels and the text card below moves down by the same
            // amount, keeping the gap between them.
            cardSmsText.Top += 76;

            btnSmsTest = new System.Windows.Forms.Button();
            btnSmsTest.Name = "btnSmsTest";
            btnSmsTest.Text = "آزمایش اتصال";
            btnSmsTest.RightToLeft = RightToLeft.Yes;
            btnSmsTest.FlatStyle = FlatStyle.System;
            btnSmsTest.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)178);
            // The test button's right edge lines up with the combo's right edge at y 166; the
            // panel button goes below it at y 198 with the same left edge.
            btnSmsTest.SetBounds(cmbSmsCenter.Right - 130, 166, 130, 28);
            btnSmsTest.Click += (o, e) => SmsTest();
            cardSmsAccount.Controls.Add(btnSmsTest);

            btnSmsPanel = new System.Windows.Forms.Button();
            btnSmsPanel.Name = "btnSmsPanel";
            btnSmsPanel.Text = "پنل پیامک و شارژ";
            btnSmsPanel.RightToLeft = RightToLeft.Yes;
            btnSmsPanel.FlatStyle = FlatStyle.System;
            // Hidden until SmsCenterChanged selects a provider whose IsCredit is true.
            btnSmsPanel.Visible = false;
            btnSmsPanel.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)178);
            btnSmsPanel.SetBounds(btnSmsTest.Left, 198, 130, 28);
            btnSmsPanel.Click += (o, e) =>
            {
                // The panel opens with the password box's current text, with this form as the
                // owner.
                clsPanelEntry.OpenAsync(this, () => clsSmsCredit.OpenPanel(txtSmsPass.Text));
            };
            cardSmsAccount.Controls.Add(btnSmsPanel);

            lblSmsStatus = new System.Windows.Forms.Label();
            lblSmsStatus.Name = "lblSmsStatus";
            lblSmsStatus.AutoSize = false;
            lblSmsStatus.BackColor = Color.Transparent;
            lblSmsStatus.RightToLeft = RightToLeft.Yes;
            lblSmsStatus.TextAlign = ContentAlignment.TopRight;
            lblSmsStatus.ForeColor = Color.FromArgb(0x6B, 0x72, 0x80);
            lblSmsStatus.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)178);
            // The width runs from the password box's left edge to 8 pixels short of the test
            // button; for example, lefts of 20 and 300 give 272.
            lblSmsStatus.SetBounds(txtSmsPass.Left, 170, btnSmsTest.Left - 8 - txtSmsPass.Left, 66);
            lblSmsStatus.Text = SmsQueueNote;
            cardSmsAccount.Controls.Add(lblSmsStatus);
        }

        private void SelectSmsCenter(byte code)
        {
            // Selects the first item whose Code matches.
            for (var i = 0; i < cmbSmsCenter.Items.Count; i++)
            {
                if (((SmsCenter)cmbSmsCenter.Items[i]).Code == code)
                {
                    cmbSmsCenter.SelectedIndex = i;
                    return;
                }
            }
            // کد ناشناخته: اولین مسیر انتخاب می‌شود
            cmbSmsCenter.SelectedIndex = 0;
        }

        private byte SelectedSmsCenterCode()
        {
            var center = cmbSmsCenter.SelectedItem as SmsCenter;
            // Returns 0 when nothing is selected.
            return center == null ? (byte)0 : center.Code;
        }

        // برچسب و رفتار فیلدها با مسیر پیامک عوض می‌شود
        private void SmsCenterChanged()
        {
            var center = cmbSmsCenter.SelectedItem as SmsCenter;
            if (center == null)
            {
                // With no selection, the labels and visibility stay as they were.
                return;
            }
            // A null title falls back to a default caption, and a colon is added.
            label22.Text = (center.LineTitle ?? "شماره خط") + " :";
            label20.Text = (center.UserNameTitle ?? "نام کاربری") + " :";
            label18.Text = (center.SecretTitle ?? "رمز عبور") + " :";
            // Each label and its text box are shown or hidden together by the provider's Has
            // flags.
            label22.Visible = txtsmsLineNumber.Visible = center.HasLine;
            label20.Visible = txtSmsUserName.Visible = center.HasUserName;
            label18.Visible = txtSmsPass.Visible = center.HasSecret;
            // These null checks cover calls made before AddSmsConnectorControls has created the
            // controls.
            if (btnSmsPanel != null)
            {
                btnSmsPanel.Visible = center.IsCredit;
            }
            if (lblSmsStatus != null)
            {
                // The colour goes back to neutral gray, since an earlier test may have left it
                // green or red.
                lblSmsStatus.ForeColor = Color.FromArgb(0x6B, 0x72, 0x80);
                lblSmsStatus.Text = center.IsCredit ? SmsCreditNote : SmsQueueNote;
            }
        }

        /// <summary>آزمایش اتصال با تنظیمات وارد شده در فرم</summary>
        private void SmsTest()
        {
            // The test uses the unsaved form values, so settings need not be saved first; a
            // non-empty password goes through clsPrinter.SavePrinterName, and an empty one stays
            // "".
            var settings = new TblSmsSetting
            {
                SmsCenterType = SelectedSmsCenterCode(),
                SMSNumber = txtsmsLineNumber.Text.Trim(),
                SmsUserName = txtSmsUserName.Text.Trim(),
                SmsPassword = txtSmsPass.Text.Length > 0 ? clsPrinter.SavePrinterName(txtSmsPass.Text.Trim()) : ""
            };

            // The button stays disabled until the continuation re-enables it, so a second test
            // cannot start while one is running.
            btnSmsTest.Enabled = false;
            lblSmsStatus.ForeColor = Color.FromArgb(0x6B, 0x72, 0x80);
            lblSmsStatus.Text = "در حال آزمایش اتصال...";
            // آزمایش در پس‌زمینه اجرا می‌شود تا فرم قفل نشود
            Task.Run(() =>
            {
                bool ok;
                // clsSms.Test returns its message and reports success through the out parameter;
                // both are packed into a tuple for the continuation.
                var message = clsSms.Test(settings, out ok);
                return Tuple.Create(ok, message);
            }).ContinueWith(t =>
            {
                // The continuation runs on a pool thread; if the form was closed in the meantime,
                // the UI is not touched.
                if (IsDisposed)
                {
                    return;
                }
                // BeginInvoke moves the control updates onto the form's UI thread.
                BeginInvoke(new Action(() =>
                {
                    btnSmsTest.Enabled = true;
                    // Result is read only when the task did not fault, since reading Result on a
                    // faulted task rethrows; a fault counts as failure.
                    var ok = !t.IsFaulted && t.Result.Item1;
                    // Green on success, red otherwise.
                    lblSmsStatus.ForeColor = ok ? Color.FromArgb(0x15, 0x80, 0x3D) : Color.FromArgb(0xB9, 0x1C, 0x1C);
                    // A fault shows the base exception's message; otherwise the text from
                    // clsSms.Test is shown.
                    lblSmsStatus.Text = t.IsFaulted
                        ? "اتصال برقرار نشد: " + t.Exception.GetBaseException().Message
                        : t.Result.Item2;
                }));
            });
        }
    }
}
