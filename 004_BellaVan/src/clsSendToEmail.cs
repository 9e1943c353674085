/*
 * Sends the current window to the user's own mailbox. Install registers one application-wide
 * message filter, and Ctrl+Shift+E in any window then leads to Open with that window's form. Open
 * checks that an e-mail account is set up, builds attachments when none are given and shows the
 * send dialog. Capture makes the attachments: a PNG of the window, and one CSV for each visible
 * grid with rows found anywhere among its child controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace BellaVan
{
    /// <summary>
    /// «ارسال به ایمیل من»: تصویر پنجره و جدول‌های آن (CSV) را پیوست فرم frmSendToMyEmail می‌کند.
    /// Install یک فیلتر پیام می‌گذارد تا Ctrl+Shift+E در هر پنجره همین کار را بکند.
    /// </summary>
    public class clsSendToEmail : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x100;
        /// <summary>
        /// bolInstalled keeps Install from adding a second filter. bolShowing is set while the send
        /// dialog is open from the shortcut.
        /// </summary>
        private static bool bolInstalled, bolShowing;

        public static void Install()
        {
            if (bolInstalled) return;
            Application.AddMessageFilter(new clsSendToEmail());
            bolInstalled = true;
        }

        public bool PreFilterMessage(ref Message m)
        {
            // Any message other than the E key held with exactly Ctrl and Shift passes through
            // untouched.
            if (m.Msg != WM_KEYDOWN || m.WParam.ToInt32() != (int)Keys.E || Control.ModifierKeys != (Keys.Control | Keys.Shift))
                return false;
            // The modal dialog runs its own message loop, so the filter still sees keys; a
            // repeated shortcut is swallowed instead of opening a second dialog.
            if (bolShowing) return true;
            Control target = Control.FromHandle(m.HWnd);
            // When the handle is not a .NET control, the active form is used instead.
            Form form = target != null ? target.FindForm() : Form.ActiveForm;
            // With no form found, false lets the key reach its window as usual.
            if (form == null) return false;
            bolShowing = true;
            try { Open(form, form.Text, null, null); }
            finally { bolShowing = false; }
            return true;
        }

        /// <summary>نام کاربر جاری برای متن ایمیل.</summary>
        internal static string CurrentUserName()
        {
            // When the name lookup throws, the numeric user id is used as the name.
            try { return clsAccess.UserName(clsPublic.shortUserID); }
            catch (Exception) { return clsPublic.shortUserID.ToString(); }
        }

        /// <summary>
        /// فرم ارسال را باز می‌کند. بدون پیوست داده‌شده، تصویر پنجرهٔ owner و جدول‌هایش پیوست می‌شوند.
        /// </summary>
        internal static void Open(IWin32Window owner, string subject, IEnumerable<clsMyEmail.MailFile> files, IEnumerable<clsMyEmail.MailFile> optional)
        {
            MyEmailSettings account = clsMyEmail.Load();
            if (!account.IsConfigured)
            {
                AppMessageBox.Show("حساب ایمیل در تنظیمات (بخش ایمیل) کامل ثبت نشده است.", "ارسال به ایمیل من", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Control window = owner as Control;
            // Only a null file list triggers capture, and only when the owner is a control. An
            // empty list is passed on as it is.
            if (files == null && window != null)
                files = Capture(window);
            using (frmSendToMyEmail f = new frmSendToMyEmail(account, subject, files, optional))
                f.ShowDialog(owner);
        }

        private static List<clsMyEmail.MailFile> Capture(Control window)
        {
            var list = new List<clsMyEmail.MailFile>();
            // One stamp is shared by every attachment of a single capture, so the files sort
            // together.
            string stamp = DateTime.Now.ToString("yyyyMMdd-HHmmss");
            try
            {
                using (Bitmap bmp = new Bitmap(Math.Max(1, window.Width), Math.Max(1, window.Height)))
                using (MemoryStream ms = new MemoryStream())
                {
                    window.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
                    bmp.Save(ms, ImageFormat.Png);
                    list.Add(new clsMyEmail.MailFile { Name = "screen-" + stamp + ".png", Content = ms.ToArray() });
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "تصویر پنجره برای ایمیل"); }
            int n = 0;
            foreach (Control c in Descendants(window))
            {
                string csv = null;
                // Hidden or empty grids are skipped, so n counts only the tables actually
                // attached: table1, table2, …
                if (c is DataGridView dg && dg.Visible && dg.Rows.Count > 0) csv = Csv(dg);
                else if (c is RadGridView rg && rg.Visible && rg.Rows.Count > 0) csv = Csv(rg);
                if (csv != null)
                    list.Add(new clsMyEmail.MailFile { Name = "table" + (++n) + "-" + stamp + ".csv", Content = Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(csv)).ToArray() });
            }
            return list;
        }

        /// <summary>
        /// Walks the whole control tree depth first, each parent before its children.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in Descendants(c)) yield return d;
            }
        }

        private static string Cell(object v)
        {
            string s = Convert.ToString(v) ?? "";
            // A value holding a comma, quote or line break is quoted and its quotes doubled: He
            // said "hi", becomes "He said ""hi"",".
            return s.IndexOfAny(new[] { ',', '"', '\n', '\r' }) >= 0 ? "\"" + s.Replace("\"", "\"\"") + "\"" : s;
        }

        private static string Csv(DataGridView g)
        {
            // Columns follow what the user sees: visible ones only, in their display order.
            var cols = g.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
            var sb = new StringBuilder();
            sb.AppendLine(string.Join(",", cols.Select(c => Cell(c.HeaderText))));
            foreach (DataGridViewRow r in g.Rows)
                if (!r.IsNewRow) sb.AppendLine(string.Join(",", cols.Select(c => Cell(r.Cells[c.Index].FormattedValue))));
            return sb.ToString();
        }

        private static string Csv(RadGridView g)
        {
            // These columns keep the collection's order, and cells give their raw values by column
            // name.
            var cols = g.Columns.Where(c => c.IsVisible).ToList();
            var sb = new StringBuilder();
            sb.AppendLine(string.Join(",", cols.Select(c => Cell(c.HeaderText))));
            foreach (GridViewRowInfo r in g.Rows)
                sb.AppendLine(string.Join(",", cols.Select(c => Cell(r.Cells[c.Name].Value))));
            return sb.ToString();
        }
    }
}
