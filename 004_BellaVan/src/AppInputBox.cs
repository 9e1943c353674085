using System;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Asks for one line of text: a title, a message (several lines allowed) and the box with its
    /// starting value. Show gives the trimmed text, or null when cancelled; ShowPassword asks for
    /// a password until the check accepts it (the check returns null) or the user cancels.
    /// </summary>
    internal static class AppInputBox
    {
        public static string Show(IWin32Window owner, string title, string message, string value)
        {
            string result = null;
            using (Form f = Build(title, message, value, false, null, text => { result = text.Trim(); return null; }))
                return f.ShowDialog(owner) == DialogResult.OK ? result : null;
        }

        public static bool ShowPassword(IWin32Window owner, string title, string message, Func<string, string> check)
        {
            using (Form f = Build(title, message, "", true, check, null))
                return f.ShowDialog(owner) == DialogResult.OK;
        }

        private static Form Build(string title, string message, string value, bool password, Func<string, string> check, Func<string, string> accept)
        {
            Form f = new Form
            {
                Text = title ?? "", RightToLeft = RightToLeft.Yes, RightToLeftLayout = true, StartPosition = FormStartPosition.CenterParent,
                FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, ShowInTaskbar = false,
                Font = CheckFormKit.Regular(9.5F), BackColor = Color.White
            };
            Label text = new Label { Text = message ?? "", AutoSize = false, Location = new Point(16, 14) };
            Size size = TextRenderer.MeasureText(text.Text, f.Font, new Size(400, 600), TextFormatFlags.WordBreak);
            text.Size = new Size(420, Math.Max(22, size.Height + 6));
            TextBox box = new TextBox { Text = value ?? "", Location = new Point(16, text.Bottom + 8), Width = 420, UseSystemPasswordChar = password };
            Label error = new Label { AutoSize = false, ForeColor = CheckFormKit.Danger, Location = new Point(16, box.Bottom + 4), Size = new Size(420, 20) };
            Button ok = CheckFormKit.NewButton("تأیید", true), cancel = CheckFormKit.NewButton("انصراف");
            ok.Location = new Point(16, error.Bottom + 8);
            cancel.Location = new Point(ok.Right + 8, ok.Top);
            cancel.DialogResult = DialogResult.Cancel;
            ok.Click += delegate
            {
                string problem = check != null ? check(box.Text) : accept != null ? accept(box.Text) : null;
                if (problem != null) { error.Text = problem; box.SelectAll(); box.Focus(); return; }
                f.DialogResult = DialogResult.OK;
            };
            f.Controls.AddRange(new Control[] { text, box, error, ok, cancel });
            f.AcceptButton = ok;
            f.CancelButton = cancel;
            f.ClientSize = new Size(452, ok.Bottom + 14);
            f.Shown += delegate { box.SelectAll(); box.Focus(); };
            return f;
        }
    }
}
