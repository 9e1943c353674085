/*
 * Lets the user send chosen files and a note from the configured account to one or more of its
 * preset recipients. The constructor fills the recipient list with the first address checked, and
 * the attachment list with the given files checked and the optional ones unchecked. The user can
 * add or remove files. SendClicked validates the choices, checks the total size against one
 * message's limit, builds an HTML body, and sends through frmEmailProgress.Run. A successful send
 * is written to the audit log and closes the form with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// فرم «ارسال به ایمیل من»: گیرنده از یک صندوق، موضوع/متن، فهرست پیوست‌ها (با حجم) و اعلام اندازه پیش از تلاش.
    /// </summary>
    internal sealed class frmSendToMyEmail : Form
    {
        /// <summary>
        /// Gives both the recipient list and the per-message size limit (Provider.PartMegabytes).
        /// </summary>
        private readonly MyEmailSettings account;
        private readonly CheckedListBox lstTo;
        private readonly TextBox txtSubject;
        private readonly TextBox txtNote;
        private readonly ListView lstFiles;

        public frmSendToMyEmail(MyEmailSettings account, string subject, IEnumerable<clsMyEmail.MailFile> files, IEnumerable<clsMyEmail.MailFile> optional)
        {
            this.account = account;
            UiKit.Form(this, "ارسال به ایمیل من", new Size(640, 540));
            Padding = new Padding(16);

            TableLayoutPanel panel = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 5,
                RightToLeft = RightToLeft.Yes,
                BackColor = Color.Transparent
            };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110f));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            // Only the attachment row is percent-sized, so resizing the form grows or shrinks the
            // file list alone.
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 74f));  // گیرنده
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 34f));  // موضوع
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 80f));  // توضیح
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));  // فهرست پیوست
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 44f));  // دکمه‌های پیوست

            lstTo = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, BorderStyle = BorderStyle.FixedSingle, RightToLeft = RightToLeft.No, IntegralHeight = false };
            List<string> recipients = account.Recipients();
            for (int i = 0; i < recipients.Count; i++)
                lstTo.Items.Add(recipients[i], i == 0);

            txtSubject = new TextBox { Dock = DockStyle.Fill, Text = subject ?? "", MaxLength = 200 };
            txtNote = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true };

            lstFiles = new ListView
            {
                Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true,
                HeaderStyle = ColumnHeaderStyle.Nonclickable, RightToLeft = RightToLeft.Yes, RightToLeftLayout = true
            };
            lstFiles.Columns.Add("پیوست", 360);
            lstFiles.Columns.Add("حجم", 100);
            // Null collections are treated as empty. Files passed as required start checked;
            // optional ones are listed unchecked, so they go out only if the user ticks them.
            foreach (clsMyEmail.MailFile file in files ?? new clsMyEmail.MailFile[0]) AddFile(file, true);
            foreach (clsMyEmail.MailFile file in optional ?? new clsMyEmail.MailFile[0]) AddFile(file, false);

            Button btnAdd = UiKit.Button("افزودن فایل...", false, false);
            Button btnRemove = UiKit.Button("حذف از فهرست", false, false);
            FlowLayoutPanel fileButtons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.Yes, WrapContents = false };
            fileButtons.Controls.Add(btnAdd);
            fileButtons.Controls.Add(btnRemove);

            panel.Controls.Add(Caption("گیرنده:"), 0, 0);
            panel.Controls.Add(lstTo, 1, 0);
            panel.Controls.Add(Caption("موضوع:"), 0, 1);
            panel.Controls.Add(txtSubject, 1, 1);
            panel.Controls.Add(Caption("توضیح:"), 0, 2);
            panel.Controls.Add(txtNote, 1, 2);
            panel.Controls.Add(Caption("پیوست‌ها:"), 0, 3);
            panel.Controls.Add(lstFiles, 1, 3);
            panel.Controls.Add(fileButtons, 1, 4);

            Label hint = UiKit.Label("گیرنده‌ها را کاربر اصلی در «تنظیمات ← ایمیل» تعیین می‌کند. پیوست‌های تیک‌خورده فرستاده می‌شوند.", false, true);
            hint.Dock = DockStyle.Bottom; hint.AutoSize = false; hint.Height = 26;
            hint.TextAlign = ContentAlignment.MiddleRight;

            Button btnSend = UiKit.Button("ارسال", true, false);
            Button btnCancel = UiKit.Button("انصراف", false, false);
            btnCancel.DialogResult = DialogResult.Cancel;
            FlowLayoutPanel row = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 44, FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.Yes, Padding = new Padding(0, 6, 0, 0) };
            row.Controls.Add(btnSend);
            row.Controls.Add(btnCancel);

            Controls.Add(panel);
            Controls.Add(hint);
            Controls.Add(row);
            // No accept button is set, so Enter inside the multi-line note adds a line break
            // instead of sending.
            AcceptButton = null;
            CancelButton = btnCancel;

            btnAdd.Click += delegate
            {
                using (OpenFileDialog dlg = new OpenFileDialog { Multiselect = true, Title = "فایل‌هایی که به ایمیل پیوست شوند" })
                {
                    if (dlg.ShowDialog(this) != DialogResult.OK) return;
                    foreach (string path in dlg.FileNames)
                        AddFile(new clsMyEmail.MailFile { Path = path, Name = Path.GetFileName(path) }, true);
                }
            };
            btnRemove.Click += delegate
            {
                // The selection is copied with ToList first, because removing items while
                // enumerating SelectedItems directly would change the collection under the loop.
                foreach (ListViewItem item in lstFiles.SelectedItems.Cast<ListViewItem>().ToList())
                    lstFiles.Items.Remove(item);
            };
            btnSend.Click += delegate { SendClicked(); };
            Shown += delegate { txtSubject.Focus(); txtSubject.SelectAll(); };
        }

        private static Label Caption(string text)
        {
            Label label = UiKit.Label(text, false, false);
            label.Dock = DockStyle.Fill; label.AutoSize = false; label.TextAlign = ContentAlignment.TopRight;
            // The top padding lines each caption up with the text of the control beside it, rather
            // than with the row's top edge.
            label.Padding = new Padding(0, 6, 0, 0);
            return label;
        }

        private void AddFile(clsMyEmail.MailFile f, bool check)
        {
            // The MailFile is kept in Tag; SendClicked reads the checked items back from it.
            ListViewItem item = new ListViewItem(f.Name) { Checked = check, Tag = f };
            item.SubItems.Add(clsEmailBackup.SizeText(f.Length));
            lstFiles.Items.Add(item);
        }

        private void SendClicked()
        {
            List<string> to = lstTo.CheckedItems.Cast<string>().ToList();
            // Only checked items are sent; items that are listed but unchecked are ignored.
            List<clsMyEmail.MailFile> files = lstFiles.Items.Cast<ListViewItem>().Where(i => i.Checked).Select(i => (clsMyEmail.MailFile)i.Tag).ToList();
            if (to.Count == 0)
            {
                AppMessageBox.Show(this, "حداقل یک گیرنده را تیک بزنید.", "ارسال به ایمیل", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // A mail with neither attachments nor a note (whitespace counts as empty) is refused;
            // a note with no files is allowed.
            if (files.Count == 0 && txtNote.Text.Trim().Length == 0)
            {
                AppMessageBox.Show(this, "پیوست یا توضیحی برای ارسال وجود ندارد.", "ارسال به ایمیل", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            long total = files.Sum(f => f.Length);
            // The limit is one backup part plus 4 MiB. For example, with PartMegabytes = 20 it is
            // 20·1,048,576 + 4·1,048,576 = 25,165,824 bytes, and a 26,000,000-byte selection is
            // refused.
            long limit = account.Provider.PartMegabytes * 1024L * 1024L + 4 * 1024L * 1024L;   // سقف واقعی یک ایمیل
            if (total > limit)
            {
                AppMessageBox.Show(this,
                    "حجم پیوست‌ها (" + clsEmailBackup.SizeText(total) + ") از سقف یک ایمیل (" + clsEmailBackup.SizeText(limit) + ") بیشتر است. چند پیوست را بردارید یا جداگانه بفرستید.",
                    "ارسال به ایمیل", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            string subject = txtSubject.Text.Trim().Length > 0 ? txtSubject.Text.Trim() : "اطلاعات از آی حساب";
            // Subject, note and user name are HTML-encoded before being placed in the markup, so
            // characters such as < or & in them show as text. Each newline in the note becomes
            // <br>.
            string body = "<b>" + System.Net.WebUtility.HtmlEncode(subject) + "</b><br>"
                + (txtNote.Text.Trim().Length > 0 ? System.Net.WebUtility.HtmlEncode(txtNote.Text.Trim()).Replace("\n", "<br>") + "<br>" : "")
                + "<br>فرستنده: " + System.Net.WebUtility.HtmlEncode(clsSendToEmail.CurrentUserName())
                + "  —  " + clsEmailBackup.ShamsiText(DateTime.Now);

            string error = frmEmailProgress.Run(this, "ارسال به ایمیل", delegate(Action<string, int> progress, System.Threading.CancellationToken token)
            {
                progress("ارسال ایمیل...", -1);
                // The token passed here lets the progress dialog's Cancel button stop the send.
                clsMyEmail.Send(account, to, subject, body, files, null, token);
            });
            // A cancelled send just returns, leaving the form open with its inputs unchanged.
            if (error == frmEmailProgress.Canceled)
                return;
            if (error != null)
            {
                AppMessageBox.Show(this, "ایمیل فرستاده نشد:\n\n" + error, "ارسال به ایمیل", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Failures in the audit log are ignored, because by this point the mail has already
            // gone out and must still be reported as sent.
            try { clsAuditLog.Write("ارسال به ایمیل", null, null, subject + " (" + string.Join(", ", to) + ")"); } catch (Exception) { }
            AppMessageBox.Show(this, "ایمیل فرستاده شد.", "ارسال به ایمیل", MessageBoxButtons.OK, MessageBoxIcon.Information);
            DialogResult = DialogResult.OK;
        }
    }
}
