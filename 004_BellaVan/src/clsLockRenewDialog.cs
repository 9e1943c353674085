/*
 * A fixed dialog for extending the lock's guarantee. It shows the guarantee's end and the days
 * left, and offers three ways to extend it: a day count with a renewal code, a fresh check against
 * the server, and the online renewal page. A successful renewal by code or from the server closes
 * the dialog with OK. The Close button and Escape return Cancel. The state label is filled when
 * the dialog is built and refreshed after each server check.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// پنجرهٔ تمدید گارانتی قفل: پایان گارانتی و روزهای باقی‌مانده، بررسی دوباره با سرور،
    /// تمدید با تعداد روز و کد تمدید (clsLockGuarantee.RenewByCode) و صفحهٔ تمدید آنلاین.
    /// </summary>
    internal sealed class clsLockRenewDialog : Form
    {
        private readonly Label lblState;
        private readonly TextBox txtDays, txtCode;

        public clsLockRenewDialog()
        {
            UiKit.Form(this, "تمدید گارانتی قفل", new Size(460, 300));
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            lblState = UiKit.Label("", true);
            lblState.Location = new Point(16, 16);
            Label days = UiKit.Label("تعداد روز");
            days.Location = new Point(16, 70);
            // Left-to-right entry, with MaxLength 4 capping the typed day count at four
            // characters.
            txtDays = new TextBox { Bounds = new Rectangle(150, 66, 120, 24), RightToLeft = RightToLeft.No, MaxLength = 4 };
            Label code = UiKit.Label("کد تمدید");
            code.Location = new Point(16, 106);
            txtCode = new TextBox { Bounds = new Rectangle(150, 102, 280, 24), RightToLeft = RightToLeft.No, MaxLength = 64 };
            Button renew = UiKit.Button("تمدید با کد", true);
            renew.Location = new Point(16, 150);
            renew.Click += (s, e) => RenewByCode();
            Button refresh = UiKit.Button("بررسی با سرور");
            refresh.Location = new Point(renew.Right + 8, 150);
            refresh.Click += (s, e) => RefreshFromServer();
            Button online = UiKit.Button("صفحهٔ تمدید آنلاین");
            online.Location = new Point(refresh.Right + 8, 150);
            online.Click += (s, e) => OpenOnline();
            Button close = UiKit.Button("بستن");
            close.DialogResult = DialogResult.Cancel;
            close.Location = new Point(16, 240);
            Controls.AddRange(new Control[] { lblState, days, txtDays, code, txtCode, renew, refresh, online, close });
            // Enter runs the renewal by code; Escape closes with Cancel.
            AcceptButton = renew;
            CancelButton = close;
            ShowState();
        }

        private void ShowState()
        {
            // When Resolve gives no dates, the label only says so and keeps its default colour.
            if (!clsLockGuarantee.Resolve(out DateTime _, out DateTime end))
            {
                lblState.Text = "تاریخ گارانتی این قفل در دسترس نیست.";
                return;
            }
            // Whole days from today to the end. With the end on the 10th and today the 4th, this
            // gives 6 and the label uses the ink colour. Five or fewer, or a past end, turns it to
            // the danger colour.
            int left = (int)(end.Date - DateTime.Today).TotalDays;
            lblState.Text = "پایان گارانتی: " + clsPublic.ConvertEnglishDateToPersianDate(end) +
                (left >= 0 ? "   (" + left + " روز مانده)" : "   (گارانتی تمام شده است)");
            lblState.ForeColor = left > 5 ? UiKit.Ink : UiKit.Danger;
        }

        private void RenewByCode()
        {
            // Text that is not a number stops here, before RenewByCode is called.
            if (!int.TryParse(clsSoftLock.NormalizeDigits(txtDays.Text), out int days))
            {
                AppMessageBox.Show("تعداد روز را به عدد وارد کنید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // A non-null result is the message to show; null means renewed, with newEnd as the new
            // end date.
            string error = clsLockGuarantee.RenewByCode(days, txtCode.Text.Trim(), out DateTime newEnd);
            if (error != null)
            {
                AppMessageBox.Show(error, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            AppMessageBox.Show("گارانتی تا " + clsPublic.ConvertEnglishDateToPersianDate(newEnd) + " تمدید شد.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Setting DialogResult closes the modal dialog with OK.
            DialogResult = DialogResult.OK;
        }

        private void RefreshFromServer()
        {
            Cursor = Cursors.WaitCursor;
            // The finally block resets the cursor and redraws the label whether the check
            // succeeds, fails or throws.
            try
            {
                if (clsLockGuarantee.RefreshFromServer(out DateTime newEnd))
                {
                    AppMessageBox.Show("گارانتی تا " + clsPublic.ConvertEnglishDateToPersianDate(newEnd) + " تمدید شده است.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    DialogResult = DialogResult.OK;
                }
                else
                    AppMessageBox.Show("تمدیدی روی سرور برای این قفل پیدا نشد.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally { Cursor = Cursors.Default; ShowState(); }
        }

        private void OpenOnline()
        {
            // A null URL is reported as an unsafe renewal address, and nothing is opened.
            string url = clsLockGuarantee.OnlineRenewUrl();
            if (url == null)
            {
                AppMessageBox.Show("آدرس سرور تمدید امن نیست.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // A failure to open the page is only logged; the user sees no message.
            try { Process.Start(url); }
            catch (Exception ex) { clsErrorLog.Write(ex, "صفحهٔ تمدید آنلاین"); }
        }
    }
}
