/*
 * A modal dialog that shows the license status of the Installment and Appointment modules and
 * offers two ways to set their keys. The user can fetch both keys from the license server on a
 * background task, or type in one key by hand. Both paths store the keys through clsModuleLicense
 * and then call Refresh2 to redraw the two status labels. lblMessage shows each outcome, in green
 * for success and red for failure. The busy field keeps a second online request from starting
 * while one is running.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// پنجرهٔ فعال‌سازی فرعیِ خودِ ماژول‌های صدور (قسطی و نوبتی): هر ماژول کد جدا و تعداد کاربر هم‌زمانِ مجازِ
    /// مستقل دارد که روی سرور لایسنس برای سریال تعیین می‌شود. با «دریافت از سرور» کدها گرفته و ذخیره می‌شود.
    /// </summary>
    internal sealed class frmModuleActivation : Form
    {
        private readonly TextBox txtKey = new TextBox();
        private readonly Label lblInstallment = new Label();
        private readonly Label lblAppt = new Label();
        private readonly Label lblMessage = new Label();
        private readonly Button btnOnline = new Button();
        private readonly Button btnSave = new Button();
        private readonly Button btnClose = new Button();
        /// <summary>
        /// This is true while an online request runs. FetchAsync returns at once while it is set,
        /// so repeated clicks start no second request.
        /// </summary>
        private bool busy;

        public frmModuleActivation()
        {
            Text = "فعال‌سازی ماژول‌ها";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(560, 330);
            Font = new Font("Tahoma", 9f);

            Label hint = new Label
            {
                AutoSize = false, Left = 16, Top = 12, Width = 528, Height = 44, TextAlign = ContentAlignment.TopRight,
                Text = "هر ماژول کد فعال‌سازی جدا دارد که تعداد کاربر هم‌زمانِ مجاز آن را هم دارد؛ این تعداد روی سرور لایسنس برای سریال شما تعیین می‌شود. با «دریافت از سرور» کدها خودکار گرفته می‌شود."
            };
            lblInstallment.SetBounds(16, 66, 528, 22);
            lblAppt.SetBounds(16, 92, 528, 22);
            lblInstallment.TextAlign = lblAppt.TextAlign = ContentAlignment.MiddleRight;

            btnOnline.Text = "دریافت از سرور";
            btnOnline.SetBounds(16, 126, 180, 32);
            // An exception from the request passes through the finally in FetchAsync and is raised
            // from this async handler.
            btnOnline.Click += async (s, e) => await FetchAsync();

            Label l2 = new Label
            {
                Text = "یا کد داده‌شده را وارد کنید:", Left = 16, Top = 176, Width = 528, Height = 20, TextAlign = ContentAlignment.MiddleRight
            };
            txtKey.SetBounds(16, 200, 528, 26);
            // The key box is left-to-right and monospaced, unlike the rest of the right-to-left
            // form.
            txtKey.RightToLeft = RightToLeft.No;
            txtKey.TextAlign = HorizontalAlignment.Center;
            txtKey.Font = new Font("Consolas", 11f);
            btnSave.Text = "ثبت کد";
            btnSave.SetBounds(16, 236, 120, 32);
            btnSave.Click += (s, e) => SaveManual();

            lblMessage.SetBounds(16, 276, 528, 40);
            lblMessage.TextAlign = ContentAlignment.TopRight;

            btnClose.Text = "بستن";
            btnClose.SetBounds(424, 236, 120, 32);
            // Because btnClose is also the CancelButton, both clicking it and pressing Esc close
            // the dialog with OK.
            btnClose.DialogResult = DialogResult.OK;
            CancelButton = btnClose;

            Controls.AddRange(new Control[] { hint, lblInstallment, lblAppt, btnOnline, l2, txtKey, btnSave, btnClose, lblMessage });
            // Fills the labels once. After this they change only after a successful fetch or a
            // Valid manual key.
            Refresh2();
        }

        private static string StatusText(LicenseModule module)
        {
            // Builds one label line from the stored key. Valid shows the user count and the end
            // date, with digits passed through clsDigits.Convert. Any status other than the three
            // named ones falls to default and gets the trial counter.
            clsModuleLicense.Info info = clsModuleLicense.Read(module);
            string title = clsModuleLicense.Title(module);
            switch (info.Status)
            {
                case ModuleLicenseStatus.Valid:
                    return title + ": فعال، " + clsDigits.Convert(info.Users.ToString()) + " کاربر هم‌زمان، تا "
                        + clsDigits.Convert(info.End.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));
                case ModuleLicenseStatus.Expired:
                    return title + ": کد منقضی شده؛ سریال را تمدید و کد تازه را دریافت کنید";
                case ModuleLicenseStatus.Invalid:
                    return title + ": کد ذخیره‌شده برای این سیستم معتبر نیست";
                default:
                    return title + ": کد فعال‌سازی وارد نشده" + TrialText(module);
            }
        }

        /// <summary>
        /// شمارندهٔ آزمایشیِ هر ماژول از همین‌جا دیده می‌شود.
        /// </summary>
        private static string TrialText(LicenseModule module)
        {
            // The count is capped at the fixed limit of 10. If TrialUsed reports 12, the label
            // reads 10 of 10.
            int used = Math.Min(10, clsModuleLicense.TrialUsed(module));
            return "  (آزمایشی: " + clsDigits.Convert(used.ToString()) + " از "
                + clsDigits.Convert(10.ToString()) + " سند)";
        }

        private void Refresh2()
        {
            lblInstallment.Text = StatusText(LicenseModule.Installment);
            lblAppt.Text = StatusText(LicenseModule.Appointment);
        }

        private void Say(string text, bool bad)
        {
            lblMessage.ForeColor = bad ? Color.Firebrick : Color.SeaGreen;
            lblMessage.Text = text;
        }

        private async System.Threading.Tasks.Task FetchAsync()
        {
            if (busy) return;
            string serial, softLock, pc;
            clsSoftLock.ReadStored(out serial, out softLock, out pc);
            // Without a stored serial there is nothing to ask the server for. The user is told to
            // activate first, and nothing is stored.
            if (serial.Length == 0)
            {
                Say("ابتدا برنامه را با سریال فعال کنید (قفل نرم‌افزاری).", true);
                return;
            }

            // busy and the disabled button are set before the await, so clicks made during the
            // request are ignored.
            busy = true;
            btnOnline.Enabled = false;
            Say("در حال اتصال به سرور لایسنس ...", false);
            SoftLockOnlineResult res;
            try
            {
                // Request runs on the thread pool so the window stays responsive. The await
                // resumes on the UI thread, which the label updates below rely on.
                res = await System.Threading.Tasks.Task.Run(() => clsSoftLockOnline.Request(serial));
            }
            finally
            {
                // This is reset in finally, so the button is enabled again even when Request
                // throws.
                busy = false;
                btnOnline.Enabled = true;
            }
            // The dialog may have been closed during the await, so the method stops before
            // touching its controls.
            if (IsDisposed) return;

            if (!res.Ok)
            {
                Say(res.Message, true);
                return;
            }
            // The result is stored before Refresh2 reads the keys back for the labels.
            clsModuleLicense.StoreFromOnline(res);
            Refresh2();
            // any is true when at least one key came back. The message is red only when both keys
            // are empty.
            bool any = res.InstallmentKey.Length > 0 || res.ApptKey.Length > 0;
            Say(any
                ? "کد ماژول‌ها دریافت شد. برای اثر کامل، برنامه را یک بار ببندید و دوباره باز کنید."
                : "این سریال برای هیچ ماژولی فعال نشده؛ تعداد کاربر ماژول را در سرور لایسنس تعیین کنید.", !any);
        }

        private void SaveManual()
        {
            LicenseModule module;
            int users;
            DateTime end;
            // Store reports through module which module the key belongs to. Only Valid clears the
            // box, so a rejected key stays there for correction.
            ModuleLicenseStatus status = clsModuleLicense.Store(txtKey.Text, out module, out users, out end);
            if (status == ModuleLicenseStatus.Valid)
            {
                txtKey.Clear();
                Refresh2();
                Say("کد ماژول «" + clsModuleLicense.Title(module) + "» ثبت شد. برای اثر کامل، برنامه را یک بار ببندید و دوباره باز کنید.", false);
            }
            else if (status == ModuleLicenseStatus.Expired)
            {
                Say("تاریخ این کد گذشته است؛ سریال را تمدید و کد تازه را بگیرید.", true);
            }
            else
            {
                // Every status other than Valid and Expired, including Invalid, gets this same
                // message.
                Say("این کد برای سریال و سیستم همین دستگاه معتبر نیست.", true);
            }
        }
    }
}
