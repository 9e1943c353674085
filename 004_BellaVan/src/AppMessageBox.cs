using System.Drawing;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// پیام‌های برنامه، با جعبه پیام فارسی (PersianMessageBox). نسخه‌های دارای owner همان جعبه را
    /// نشان می‌دهند؛ جعبه پیام فارسی پنجرهٔ فعال را صاحب خود می‌گیرد.
    /// </summary>
    public static class AppMessageBox
    {
        public static DialogResult Show(string text)
        {
            return PersianMessageBox.MessageBox.Show(text);
        }

        public static DialogResult Show(string text, string caption)
        {
            return PersianMessageBox.MessageBox.Show(text, caption);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return PersianMessageBox.MessageBox.Show(text, caption, buttons);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return PersianMessageBox.MessageBox.Show(text, caption, buttons, icon);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton)
        {
            return PersianMessageBox.MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }

        /// <summary>The Persian box is always right to left, so the options add nothing.</summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton, MessageBoxOptions options)
        {
            return PersianMessageBox.MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }

        public static DialogResult Show(IWin32Window owner, string text)
        {
            return Show(text);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption)
        {
            return Show(text, caption);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons)
        {
            return Show(text, caption, buttons);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(text, caption, buttons, icon);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton)
        {
            return Show(text, caption, buttons, icon, defaultButton);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton, MessageBoxOptions options)
        {
            return Show(text, caption, buttons, icon, defaultButton);
        }

        /// <summary>
        /// پیام با برچسب‌های دلخواه روی دکمه‌ها. برچسب‌ها به ترتیب روی دکمه‌های <paramref name="buttons"/>
        /// می‌نشینند و نتیجه همان DialogResult دکمه است (مثلاً برای YesNoCancel: Yes، No، Cancel).
        /// </summary>
        public static DialogResult ShowChoice(IWin32Window owner, string text, string caption, MessageBoxButtons buttons,
            MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, params string[] labels)
        {
            using (AppMessageBoxForm f = new AppMessageBoxForm(text, caption, Results(buttons), defaultButton, labels))
                return owner == null ? f.ShowDialog() : f.ShowDialog(owner);
        }

        private static DialogResult[] Results(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.YesNo: return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Retry, DialogResult.Cancel };
                default: return new[] { DialogResult.OK };
            }
        }
    }

    /// <summary>
    /// پنجرهٔ پیام با برچسب‌های دلخواه روی دکمه‌ها (AppMessageBox.ShowChoice).
    /// </summary>
    public class AppMessageBoxForm : Form
    {
        /// <summary>قلم فارسی پنجره‌های پیام و فرم‌هایی که هم‌شکل آن‌ها ساخته می‌شوند.</summary>
        public static string PickFont()
        {
            return clsUiFont.Family;
        }

        public AppMessageBoxForm(string text, string caption, DialogResult[] results, MessageBoxDefaultButton defaultButton, string[] labels)
        {
            UiKit.Form(this, caption, new Size(460, 170));
            Font = new Font(PickFont(), 9.5F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Label message = UiKit.Label(text);
            message.AutoSize = false;
            message.Dock = DockStyle.Fill;
            message.Padding = new Padding(14);
            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 48, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(8) };
            // MessageBoxDefaultButton values are 0, 0x100 and 0x200 for the first, second and third button.
            int defaultIndex = (int)defaultButton / 0x100;
            for (int i = 0; i < results.Length; i++)
            {
                Button b = UiKit.Button(i < labels.Length ? labels[i] : results[i].ToString(), primary: i == defaultIndex);
                b.DialogResult = results[i];
                bar.Controls.Add(b);
                if (i == defaultIndex) AcceptButton = b;
                if (results[i] == DialogResult.Cancel) CancelButton = b;
            }
            Controls.Add(message);
            Controls.Add(bar);
        }
    }
}
