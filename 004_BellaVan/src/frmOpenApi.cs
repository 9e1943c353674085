/*
 * Builds the public API management window: a banner, a header of four status labels and a grid of
 * API keys that shows each key only by its prefix. OnLoad keeps the window open only for the main
 * user. It starts the API service, loads the keys and paints the state. It then starts a
 * two-second timer that repaints the state and begins a silent license refresh. The actions live
 * in the same partial class and are reached through Escape.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using BellaVan.Classes;
using BellaVan.Classes.OpenApi;

namespace BellaVan
{
    public partial class frmOpenApi : frmJaltelin
    {
        /// <summary>
        /// Prepended when a key is shown in the grid, so a Prefix of ab12 displays as ihk_ab12_….
        /// </summary>
        private const string KeyPrefix = "ihk_";

        /// <summary>
        /// Calls ShowState every 2000 ms once started in OnLoad, and is disposed when the form
        /// closes.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 2000 };

        private Label lblState;
        private Label lblSub;
        private Label lblAddress;
        private Label lblUser;
        private DataGridView gridKeys;

        /// <summary>
        /// Set while a license refresh is running so that RefreshLicense does not start a second
        /// one.
        /// </summary>
        private bool busy;
        private static readonly Color Accent = Color.FromArgb(14, 116, 144);

        public frmOpenApi()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "API عمومی";

            var area = Screen.PrimaryScreen.WorkingArea;
            // The size is capped by the primary screen's working area. A 1366×728 area gives
            // 1000×640, and a 900-wide area gives a width of 880.
            ClientSize = new Size(Math.Min(1000, area.Width - 20), Math.Min(640, area.Height - 30));
            MinimumSize = new Size(820, 520);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            RightToLeft = RightToLeft.Yes;

            BuildLayout();
            FormStyler.StyleShell(this);

            timer.Tick += (s, e) => ShowState();
            FormClosed += (s, e) => timer.Dispose();
        }

        private void BuildLayout()
        {
            Panel banner = CheckFormKit.Banner("API عمومی",
                "سایت، CRM و هر سیستم دیگر مستقیم به همین سرور وصل می‌شود؛ هر سیستم کلید جدا  —  کارها با Esc",
                "", Accent);

            Panel header = new Panel { Dock = DockStyle.Top, Height = 136, BackColor = Color.White, RightToLeft = RightToLeft.Yes, Padding = new Padding(18, 10, 18, 8) };
            lblState = Line(CheckFormKit.Bold(11f), CheckFormKit.Ink, 30);
            lblSub = Line(CheckFormKit.Regular(9.5f), CheckFormKit.Ink, 26);
            lblAddress = Line(CheckFormKit.Regular(9.5f), CheckFormKit.Ink, 26);
            lblUser = Line(CheckFormKit.Regular(9f), CheckFormKit.Muted, 24);
            // The top-docked labels are added bottom line first, because the last one added docks
            // topmost, so lblState ends up on top.
            header.Controls.Add(lblUser);
            header.Controls.Add(lblAddress);
            header.Controls.Add(lblSub);
            header.Controls.Add(lblState);

            Panel body = new Panel { Dock = DockStyle.Fill, Padding = new Padding(16, 8, 16, 14), BackColor = CheckFormKit.PageBack };
            gridKeys = CheckFormKit.Grid();
            CheckFormKit.AddColumn(gridKeys, "clmName", "سیستم وصل‌شده", 220);
            CheckFormKit.AddColumn(gridKeys, "clmPrefix", "شناسه‌ی کلید", 140);
            CheckFormKit.AddColumn(gridKeys, "clmScope", "دسترسی", 130);
            CheckFormKit.AddColumn(gridKeys, "clmTypes", "داده‌ها", 180);
            CheckFormKit.AddColumn(gridKeys, "clmCreated", "ساخته‌شده", 130);
            CheckFormKit.AddColumn(gridKeys, "clmUsed", "آخرین استفاده", 130);
            CheckFormKit.AddColumn(gridKeys, "clmState", "وضعیت", 80);
            gridKeys.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            gridKeys.CellFormatting += (s, e) =>
            {
                // Only the key-id column of data rows is formatted; header cells come with index
                // -1.
                if (e.ColumnIndex < 0 || gridKeys.Columns[e.ColumnIndex].Name != "clmPrefix" || e.RowIndex < 0) return;
                var key = gridKeys.Rows[e.RowIndex].Tag as OpenApiKey;
                // A row without a key shows an empty cell. The id is wrapped in left-to-right
                // marks so it reads left to right in the right-to-left grid.
                e.Value = key == null ? "" : "\u200E" + KeyPrefix + key.Prefix + "_…\u200E";
                e.CellStyle.Font = new Font("Consolas", 9.5f);
                e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                e.FormattingApplied = true;
            };
            body.Controls.Add(gridKeys);
            Label keysTitle = new Label { Dock = DockStyle.Top, Height = 30, Text = "کلیدهای API (هر سیستم یک کلید؛ کلید کامل فقط هنگام ساخت دیده می‌شود)", Font = CheckFormKit.Bold(9.5f), ForeColor = CheckFormKit.Ink, BackColor = CheckFormKit.PageBack, Padding = new Padding(0, 8, 16, 0), TextAlign = ContentAlignment.MiddleLeft, RightToLeft = RightToLeft.Yes };

            // The fill body is added first and the banner last, so docking stacks the banner,
            // header and keys title from the top and the grid fills what remains.
            Controls.Add(body);
            Controls.Add(keysTitle);
            Controls.Add(header);
            Controls.Add(banner);
        }

        private static Label Line(Font font, Color color, int height)
        {
            return new Label { Dock = DockStyle.Top, Height = height, Font = font, ForeColor = color, TextAlign = ContentAlignment.MiddleLeft, RightToLeft = RightToLeft.Yes, AutoEllipsis = true };
        }

        // ------------------------------------------------------------------ load
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Any user other than the main user gets a message, and the form closes before the API
            // is started.
            if (!clsAccess.IsMainUser(clsPublic.shortUserID))
            {
                AppMessageBox.Show("مدیریت API عمومی فقط برای کاربر اصلی مجاز است.");
                Close();
                return;
            }
            clsOpenApi.Start();
            ReloadKeys();
            ShowState();
            timer.Start();
            // Passing false keeps the refresh at load time silent.
            RefreshLicense(false);
        }

        /// <summary>
        /// Formats a value with invariant culture and passes the text through clsDigits.Convert for
        /// display.
        /// </summary>
        private static string Fa(object value)
        {
            return clsDigits.Convert(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Joins the date from ConvertEnglishDateToPersianDate with the HH:mm time and converts the
        /// result with clsDigits; a null value shows a dash.
        /// </summary>
        private static string Stamp(DateTime? d)
        {
            return d.HasValue ? clsDigits.Convert(clsPublic.ConvertEnglishDateToPersianDate(d.Value) + " " + d.Value.ToString("HH:mm", CultureInfo.InvariantCulture)) : "—";
        }
    }
}
