/*
 * Fills a borderless, fill-docked form with a scrolling, right-to-left flow panel holding one
 * group header and five service tiles. Tile builds each tile and wires its click to an action that
 * opens a service window. Most windows open modeless and are owned by this page; the mobile-app
 * window opens modal and is disposed when closed.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// The main window's services page: the messaging and online services of the program as
    /// tiles, shown inside the main panel (the caller makes it non-top-level).
    /// </summary>
    public class frm_Services_Panel : frmJaltelin
    {
        private readonly FlowLayoutPanel pnl = new FlowLayoutPanel
        {
            Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.RightToLeft,
            Padding = new Padding(16), BackColor = Color.White
        };

        public frm_Services_Panel()
        {
            Text = "خدمات";
            FormBorderStyle = FormBorderStyle.None;
            Dock = DockStyle.Fill;
            RightToLeft = RightToLeft.Yes;
            BackColor = Color.White;
            Controls.Add(pnl);
            var accent = Color.FromArgb(37, 99, 235);
            // The header is four tiles wide (4 × 230 = 920 pixels).
            pnl.Controls.Add(new DefinitionGroupHeader { Name = "grpServices", Text = "پیام و خدمات آنلاین", AccentColor = accent, Width = 4 * 230 });
            Tile("btnSmsList", "پیامک‌ها", "فهرست پیامک‌های فرستاده شده", "\uE8BD", accent, () => new frmSmsList().Show(this));
            Tile("btnSendToMail", "ارسال به ایمیل", "فرستادن اطلاعات به ایمیل", "\uE715", accent, () => clsSendToEmail.Open(this, "اطلاعات از آی حساب", null, null));
            Tile("btnMobileApp", "برنامه موبایل", "اتصال گوشی و کاربران موبایل", "\uE8EA", accent, () => { using (var f = new frmMobileApp()) f.ShowDialog(this); });
            // The assistant tile alone uses a purple accent, and it goes through ShowOrActivate
            // instead of creating a form directly.
            Tile("btnAi", "دستیار هوشمند", "فرمان صوتی و متنی و گزارش", "\uE99A", Color.FromArgb(124, 58, 237), () => frmAiAssistant.ShowOrActivate(this));
            Tile("btnOnlineChat", "پشتیبانی آنلاین", "گفتگو با پشتیبانی", "\uE8F2", accent, () => new frmOnlineChat().Show(this));
        }

        /// <summary>
        /// open runs on every click, so each click of the SMS, mobile or chat tile creates a new
        /// window.
        /// </summary>
        private void Tile(string name, string text, string description, string glyph, Color accent, System.Action open)
        {
            var tile = new DefinitionTile { Name = name, Text = text, Description = description, Glyph = glyph, AccentColor = accent, Size = new Size(220, 96) };
            tile.Click += (s, e) => open();
            pnl.Controls.Add(tile);
        }
    }
}
