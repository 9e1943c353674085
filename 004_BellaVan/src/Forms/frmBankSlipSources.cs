/*
 * A settings window that controls how bank-slip images are taken from messenger bots and WhatsApp,
 * with a grid of the groups the bot has seen in which each group can be opened or closed for
 * reading. The constructor builds the controls, and the first OnLoad positions them and fills them
 * through LoadAll. Save and both test buttons read the screen through FromScreen, which starts
 * from freshly loaded stored settings and applies the screen values on top. Ticking a group in the
 * grid writes to clsBankSlipInbox straight away, with no Save needed, while the loading flag
 * blocks those writes during filling.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Classes.BankSlip;

namespace BellaVan.Forms
{
    /// <summary>تنظیمات دریافت فیش از پیام‌رسان‌ها و فهرست گروه‌هایی که ربات دیده.</summary>
    internal sealed class frmBankSlipSources : frmJaltelin
    {
        private SettingsCard cardMain;
        private Panel cardGroups, cardTest;
        private CheckBox chkEnabled, chkReply, chkWhatsApp;
        private TextBox txtRubika, txtSeconds, txtResult;
        private Button btnTestRubika, btnTestWhatsApp;
        private Button btnSave, btnClose;
        private Label lblMessage, lblHelp;
        private DataGridView grid;
        /// <summary>
        /// Set by LoadAll; FromScreen does not read it and loads a fresh copy instead.
        /// </summary>
        private MessengerSettings settings;
        /// <summary>
        /// Makes sure layout and loading in OnLoad run only once.
        /// </summary>
        private bool placed;
        /// <summary>
        /// True while LoadAll fills the controls, so CellValueChanged does not write each row's
        /// initial value back as if the user had changed it.
        /// </summary>
        private bool loading;

        public frmBankSlipSources()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "تنظیمات دریافت فیش";
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            // Takes 900x780 or the primary working area less a margin, whichever is smaller; on a
            // 1366x728 working area this gives 900x668.
            ClientSize = new Size(Math.Min(900, wa.Width - 20), Math.Min(780, wa.Height - 60));
            MinimumSize = new Size(820, 640);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            chkEnabled = new CheckBox
            {
                Text = "تصویر فیش از ربات‌ها و واتس‌اپ خوانده و در «فیش‌های دریافتی» گذاشته شود",
                Checked = true,
                AutoSize = false,
                RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(9.25f),
                BackColor = Color.Transparent,
            };
            chkReply = new CheckBox
            {
                Text = "ربات مبلغ و تاریخ خوانده‌شده را به فرستنده جواب بدهد (در گروه، زیر همان پیام)",
                Checked = true,
                AutoSize = false,
                RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(9.25f),
                BackColor = Color.Transparent,
            };
            // Masked because it holds the bot token; an empty value is stored as-is and, per its
            // label, turns Rubika off.
            txtRubika = new TextBox { RightToLeft = RightToLeft.No, UseSystemPasswordChar = true, MaxLength = 200 };
            btnTestRubika = CheckFormKit.NewButton("آزمایش روبیکا", false);
            btnTestRubika.Click += (s, e) => TestRubika();
            chkWhatsApp = new CheckBox
            {
                Text = "خواندن فیش از واتس‌اپ (آزمایشی؛ سامانه‌ی واتس‌اپ در تنظیمات پیام‌رسان‌ها)",
                AutoSize = false,
                RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(9.25f),
                BackColor = Color.Transparent,
            };
            // Accepts at most three characters; FromScreen clamps the value to 20–600 seconds.
            txtSeconds = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 3 };
            clsDigits.MarkNumberBox(txtSeconds);
            btnTestWhatsApp = CheckFormKit.NewButton("آزمایش دریافت واتس‌اپ", false);
            btnTestWhatsApp.Click += (s, e) => TestWhatsApp();

            cardMain = CheckFormKit.FieldCard("دریافت فیش", CheckFormKit.Accent);
            lblHelp = new Label
            {
                Text = "ربات در گروه فقط وقتی همه‌ی پیام‌ها را می‌بیند که ادمین گروه باشد (تلگرام و بله) یا گزینه‌ی دریافت همه‌ی پیام‌ها در BotFather روبیکا روشن باشد. فرستنده با شماره‌ی موبایلی شناخته می‌شود که در گفتگوی خصوصی ربات با دکمه‌ی «ارسال شماره موبایل» فرستاده؛ تصویری که فیش بانکی نباشد ذخیره نمی‌شود.",
                AutoSize = false,
                ForeColor = CheckFormKit.Muted,
                Font = CheckFormKit.Regular(8.5f),
                RightToLeft = RightToLeft.Yes,
            };

            cardGroups = CheckFormKit.Card("گروه‌هایی که ربات دیده",
                new Label { Text = "گروه بسته‌شده خوانده نمی‌شود" }, CheckFormKit.Accent);
            grid = CheckFormKit.Grid();
            CheckFormKit.AddColumn(grid, "clmChannel", "پیام‌رسان", 90);
            CheckFormKit.AddColumn(grid, "clmTitle", "گروه", 240).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            var chk = new DataGridViewCheckBoxColumn { Name = "clmAllowed", HeaderText = "خوانده شود", Width = 100 };
            grid.Columns.Add(chk);
            CheckFormKit.AddColumn(grid, "clmCount", "تعداد فیش", 90);
            CheckFormKit.AddColumn(grid, "clmSeen", "آخرین پیام", 140);
            grid.ReadOnly = false;
            foreach (DataGridViewColumn col in grid.Columns)
            {
                // Only the allow checkbox column is editable; all other columns are display only.
                col.ReadOnly = col.Name != "clmAllowed";
            }

            // A checkbox cell keeps its new value pending until the cell leaves edit mode;
            // committing as soon as it turns dirty makes CellValueChanged fire on the click
            // itself.
            grid.CurrentCellDirtyStateChanged += (s, e) =>
            {
                if (grid.IsCurrentCellDirty)
                {
                    grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            };
            grid.CellValueChanged += (s, e) =>
            {
                // Ignores changes made while filling, header row events (RowIndex -1) and any
                // column other than the allow checkbox.
                if (loading || e.RowIndex < 0 || grid.Columns[e.ColumnIndex].Name != "clmAllowed")
                {
                    return;
                }
                // The Tag is set in LoadAll; a row with no GroupInfo is skipped.
                var g = grid.Rows[e.RowIndex].Tag as clsBankSlipInbox.GroupInfo;
                if (g != null)
                {
                    // Saves the group's open or closed state at once, whatever the Save button and
                    // the user's role allow.
                    clsBankSlipInbox.SetGroupAllowed(g.Channel, g.ChatId,
                        Convert.ToBoolean(grid.Rows[e.RowIndex].Cells["clmAllowed"].Value));
                }
            };
            var body = CheckFormKit.CardBody(cardGroups);
            body.Controls.Add(grid);

            txtResult = new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.No,
                Font = new Font("Consolas", 8.5f),
                BorderStyle = BorderStyle.None,
                BackColor = Color.White,
            };
            cardTest = CheckFormKit.Card("نتیجه‌ی آزمایش", null, CheckFormKit.Accent);
            var bodyT = CheckFormKit.CardBody(cardTest);
            bodyT.Controls.Add(txtResult);

            TableLayoutPanel root = CheckFormKit.Root(334, 0, 130);
            // The three cards fill the root's rows in order: settings, groups, test output.
            root.Controls.Add(cardMain, 0, 0);
            root.Controls.Add(cardGroups, 0, 1);
            root.Controls.Add(cardTest, 0, 2);

            lblMessage = new Label();
            btnSave = CheckFormKit.NewButton("ذخیره" + Environment.NewLine + "(F2)", true);
            btnSave.Name = "btnSlipSourcesSave";
            btnSave.Width = 130;
            btnSave.Click += (s, e) => SaveSettings();
            btnClose = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false);
            btnClose.Name = "btnSlipSourcesClose";
            btnClose.Width = 130;
            btnClose.Click += (s, e) => Close();

            Controls.Add(root);
            Panel footer = CheckFormKit.Footer(lblMessage, btnClose, btnSave);
            Controls.Add(footer);
            Controls.Add(CheckFormKit.Banner(Text,
                "خواندن فیش از ربات بله، تلگرام و روبیکا (خصوصی و گروه) و واتس‌اپ", "\uE713", CheckFormKit.Accent));
            clsDocActions.AttachFooter(this, footer, btnClose, btnSave);
        }

        private void PlaceFields()
        {
            var stretchT = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            var stretch = AnchorStyles.Top | AnchorStyles.Left;
            // Leaves a 16-pixel margin on each side, matching the left offset of 16 used by Place.
            int w = cardMain.Width - 32;
            int y = 44;
            Place(chkEnabled, y, w, 24);
            y += 28;
            Place(chkReply, y, w, 24);
            y += 36;
            int s = 150;
            // The button takes 150 pixels at x=16, and the field starts at 16+150+8=174 with width
            // w-158, so its right edge lands at 16+w, like the checkboxes.
            CheckFormKit.PlaceField(cardMain, "توکن ربات روبیکا (خالی = روبیکا خاموش)", txtRubika, 16 + s + 8, w - s - 8, y, stretchT);
            CheckFormKit.PlaceButton(cardMain, btnTestRubika, 16, s, y, stretch);
            y += 72;
            Place(chkWhatsApp, y, w, 24);
            y += 30;
            // Pinned to the right edge, 150 wide and 16 pixels in, so it stays on the right when
            // the card widens.
            CheckFormKit.PlaceField(cardMain, "فاصله‌ی کشیدن پیام (ثانیه)", txtSeconds, cardMain.Width - 16 - 150, 150, y, AnchorStyles.Top | AnchorStyles.Right);
            CheckFormKit.PlaceButton(cardMain, btnTestWhatsApp, 16, 190, y, stretch);
            lblHelp.Parent = cardMain;
            // Sits below the WhatsApp row, 62 pixels under its top, so it does not overlap the
            // field and button.
            lblHelp.SetBounds(16, y + 20 + 38 + 4, w, 52);
            lblHelp.Anchor = stretchT;
        }

        private void Place(Control c, int top, int width, int height)
        {
            c.Parent = cardMain;
            c.SetBounds(16, top, width, height);
            c.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                placed = true;
                // Forces the docked cards to take their real size first, because PlaceFields reads
                // cardMain.Width.
                PerformLayout();
                PlaceFields();
                LoadAll();
            }
            base.OnLoad(e);
        }

        private void LoadAll()
        {
            loading = true;
            try
            {
                // Any failure here is logged and shown in red in the footer; the finally block
                // still clears the loading flag.
                settings = clsMessenger.Load();
                chkEnabled.Checked = settings.SlipEnabled;
                chkReply.Checked = settings.SlipReply;
                txtRubika.Text = settings.RubikaToken;
                chkWhatsApp.Checked = settings.SlipWhatsApp;
                txtSeconds.Text = clsDigits.Convert(settings.SlipWhatsAppSeconds
                    .ToString(System.Globalization.CultureInfo.InvariantCulture));
                // Non-main users can see but not edit or save the settings; the grid stays
                // enabled, so they can still open and close groups.
                bool main = clsAccess.IsMain;
                foreach (Control c in new Control[] { chkEnabled, chkReply, txtRubika, chkWhatsApp, txtSeconds })
                {
                    c.Enabled = main;
                }
                btnSave.Enabled = main;
                lblMessage.Text = main
                    ? ""
                    : "تنظیمات را فقط کاربر اصلی ذخیره می‌کند؛ بستن و باز کردن گروه‌ها برای همه آزاد است.";

                // Emptied before refilling so that calling LoadAll again does not duplicate rows.
                grid.Rows.Clear();
                foreach (clsBankSlipInbox.GroupInfo g in clsBankSlipInbox.Groups())
                {
                    int row = grid.Rows.Add(
                        clsBankSlipInbox.ChannelTitle(g.Channel),
                        g.Title.Length > 0 ? g.Title : "(بدون نام)",
                        g.Allowed,
                        clsDigits.Convert(g.SlipCount.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                        clsDigits.Convert(clsBankSlip.Jalali(g.LastSeen) + "  " + g.LastSeen.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)));
                    // Links the row to its group so the checkbox handler knows which channel and
                    // chat to update.
                    grid.Rows[row].Tag = g;
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "تنظیمات دریافت فیش");
                lblMessage.ForeColor = CheckFormKit.Danger;
                lblMessage.Text = "تنظیمات خوانده نشد: " + ex.Message;
            }
            finally
            {
                loading = false;
            }
        }

        private MessengerSettings FromScreen()
        {
            // Loads stored settings again so values this form does not show are kept as stored
            // when saved.
            MessengerSettings s = clsMessenger.Load();
            s.SlipEnabled = chkEnabled.Checked;
            s.SlipReply = chkReply.Checked;
            s.RubikaToken = txtRubika.Text.Trim();
            s.SlipWhatsApp = chkWhatsApp.Checked;
            int sec;
            // Converts the text to digits, drops anything else and clamps the result to 20–600:
            // "5" gives 20, "900" gives 600, and empty or unparseable text falls back to 45.
            s.SlipWhatsAppSeconds = int.TryParse(new string(clsSayad.Digits(txtSeconds.Text).Where(char.IsDigit).ToArray()), out sec)
                ? Math.Max(20, Math.Min(600, sec)) : 45;
            return s;
        }

        private void SaveSettings()
        {
            try
            {
                // Writes the merged settings; on failure the exception message is shown in red and
                // nothing else changes.
                clsMessenger.Save(FromScreen());
                lblMessage.ForeColor = CheckFormKit.Success;
                lblMessage.Text = "ذخیره شد.";
            }
            catch (Exception ex)
            {
                lblMessage.ForeColor = CheckFormKit.Danger;
                lblMessage.Text = ex.Message;
            }
        }

        /// <summary>
        /// Tests with the values now on screen, saved or not; the check runs on a pool thread so
        /// the window stays responsive, and the result's \n line breaks are turned into
        /// Environment.NewLine for the multiline box.
        /// </summary>
        private async void TestRubika()
        {
            MessengerSettings s = FromScreen();
            txtResult.Text = "در حال آزمایش…";
            string result = await System.Threading.Tasks.Task.Run(() => clsBankSlipRubika.Diagnose(s));
            txtResult.Text = result.Replace("\n", Environment.NewLine);
        }

        /// <summary>
        /// Works the same way as TestRubika but runs the WhatsApp check, using the current unsaved
        /// screen values.
        /// </summary>
        private async void TestWhatsApp()
        {
            MessengerSettings s = FromScreen();
            txtResult.Text = "در حال آزمایش…";
            string result = await System.Threading.Tasks.Task.Run(() => clsBankSlipWhatsApp.Diagnose(s));
            txtResult.Text = result.Replace("\n", Environment.NewLine);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F2 saves only while the Save button is enabled, so users who are not the main user
            // cannot save through the keyboard either; KeyPreview is set in the constructor.
            if (keyData == Keys.F2 && btnSave.Enabled)
            {
                SaveSettings();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
