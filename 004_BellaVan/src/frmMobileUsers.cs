/*
 * Lists every phone-and-user pair of the current book in one grid, most recently active first. The
 * users of each device are flattened into rows once, in the constructor, and a count label shows
 * how many there are. Escape closes the window.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes.Mobile;

namespace BellaVan
{
    /// <summary>
    /// Who uses the phones paired with this book: one row a phone and user, with the last login,
    /// the last activity and the last voice command, newest activity first.
    /// </summary>
    public class frmMobileUsers : Form
    {
        public frmMobileUsers()
        {
            Text = "کاربران گوشی\u200cها و وضعیت";
            RightToLeft = RightToLeft.Yes;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            KeyPreview = true;
            ClientSize = new Size(760, 440);
            BackColor = CheckFormKit.PageBack;
            Font = CheckFormKit.Regular(9f);

            Label lblCount = new Label();
            Panel card = CheckFormKit.Card("کاربران گوشی\u200cهای این دفتر", lblCount, CheckFormKit.Accent);
            card.Margin = new Padding(0);
            lblCount.Width = 160;
            DataGridView grid = CheckFormKit.Grid();
            CheckFormKit.AddColumn(grid, "clmDevice", "گوشی", 150).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grid, "clmUser", "کاربر", 150);
            CheckFormKit.AddColumn(grid, "clmLogin", "آخرین ورود", 130);
            CheckFormKit.AddColumn(grid, "clmActive", "آخرین فعالیت", 130);
            CheckFormKit.AddColumn(grid, "clmVoice", "آخرین فرمان صوتی", 130);
            CheckFormKit.CardBody(card).Controls.Add(grid);

            // A device with no users adds no rows. The sort key falls back from last activity to
            // last login, then to DateTime.MinValue, so a user with neither is placed last.
            var rows = clsMobileDevices.ForCurrentBook()
                .SelectMany(d => d.Users.Select(u => new { Device = d.Name, User = u }))
                .OrderByDescending(r => r.User.LastActive ?? r.User.LastLogin ?? DateTime.MinValue)
                .ToList();
            foreach (var r in rows)
                grid.Rows.Add(r.Device, string.IsNullOrEmpty(r.User.Name) ? "کاربر " + r.User.Id : r.User.Name,
                    When(r.User.LastLogin), When(r.User.LastActive), When(r.User.LastVoice));
            // The count is of pairs, so one user on two phones is counted twice.
            lblCount.Text = clsDigits.Convert(rows.Count + " کاربر");

            var host = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12) };
            host.Controls.Add(card);
            Controls.Add(host);
        }

        private static string When(DateTime? time)
        {
            // No format provider is given, so the current culture decides the calendar and the
            // date separator. A missing time shows a dash.
            return time.HasValue ? clsDigits.Convert(time.Value.ToString("yyyy/MM/dd HH:mm")) : "—";
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape closes the form and returns true so the key goes no further.
            if (keyData == Keys.Escape) { Close(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
