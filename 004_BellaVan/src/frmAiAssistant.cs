/*
 * Implements a single-instance assistant window that takes a voice recording or typed text, has it
 * interpreted on a worker thread, and turns the result into chat replies, reports, reminders and
 * temporary drafts that change no accounts until the user posts them. Run collects the input, and
 * a background task interprets it, builds and saves drafts and gathers report and reminder
 * results. Completed then assembles the reply on the UI thread, and ReloadDrafts refreshes the
 * draft editor. Typed replies to a pending draft question are first offered to TryAnswer, which
 * resolves them locally without calling the model. Several pieces of state are shared: the busy
 * flag blocks re-entry while a request or a posting runs, the filling flag mutes change events
 * while controls are repopulated, a background-loaded matcher is reused by every search, and a
 * capped history list is sent as conversation context.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using BellaVan.Classes.Ai;

namespace BellaVan
{
    /// <summary>
    /// دستیار هوشمند فارسی: ضبط صدا یا نوشتن دستور، تشخیص چند سند در یک دستور (فاکتور + تسویه + سند مالی)،
    /// تهیه سندهای «موقت» (هرگز مستقیم ثبت نمی‌شوند مگر با دکمه «تایید و ثبت»)، پرسش برای نکات مبهم
    /// کالا و طرف حساب، گزارش، یادآور، پاسخ صوتی و نمایش اعتبار مکالمه.
    /// </summary>
    internal sealed class frmAiAssistant : Form
    {
        public const string KeyText = "Ctrl+Shift+A";
        /// <summary>
        /// Recording cap in seconds, checked by RecordTick; the same value also sets the microphone
        /// button's width and height in pixels, so changing the limit resizes the button.
        /// </summary>
        private const int MaxRecordSeconds = 60;
        /// <summary>
        /// Maximum number of entries kept in history; each Remember call adds two entries (user and
        /// assistant), so twelve entries keep the last six exchanges, and a seventh exchange pushes
        /// the count to fourteen before the two oldest are dropped.
        /// </summary>
        private const int HistoryTurns = 12;

        /// <summary>
        /// Each text becomes a chip button that submits the text exactly as if it had been typed,
        /// through RunText.
        /// </summary>
        private static readonly string[] QuickReports =
        {
            "گزارش کار امروز", "لیست بدهکاران", "موجودی کالاها", "نرخ دلار",
        };

        /// <summary>
        /// The one open window. ShowOrActivate reuses it while it is alive, and FormClosed clears
        /// it only if it still points at the closing form.
        /// </summary>
        private static frmAiAssistant instance;
        private readonly clsVoiceRecorder recorder = new clsVoiceRecorder();
        /// <summary>
        /// Ticks every 250 ms to refresh the elapsed-time status and enforce MaxRecordSeconds, so
        /// an automatic stop can land up to a quarter second after the limit.
        /// </summary>
        private readonly Timer recordTimer = new Timer { Interval = 250 };
        private readonly AiChatView chat;
        private readonly AiMicButton btnMic;
        private readonly KitButton btnSend, btnSpeak, btnNewChat, btnRaw;
        private readonly TextBox txtCommand;
        private readonly Label lblStatus;
        private readonly AiModelPill pill;
        private readonly AiDraftList lstDrafts;
        private readonly AiEmptyDrafts emptyDrafts;
        private readonly Panel pnlEditor, gridHost, draftBody;
        private readonly DataGridView grdRows;
        private readonly Label lblDraftCount, lblDraftTitle, lblHeard;
        private readonly AiNoteBox note;
        private readonly ComboBox cmbParty;
        private readonly SegmentedBar segSettle;
        private readonly TextBox txtPartySearch, txtCash, txtCard;
        private readonly KitButton btnPartySearch, btnProductSearch;
        private readonly KitButton btnPost, btnPostAll, btnOpenForm, btnDelete;
        private readonly FieldRow partyRow, moneyRow;
        /// <summary>
        /// Replaced wholesale by ReloadDrafts from clsAiDrafts.Pending; the list box items and
        /// current are objects taken from this list.
        /// </summary>
        private List<AiDraft> drafts = new List<AiDraft>();
        /// <summary>
        /// Alternating user and assistant turns sent as context; Run hands a ToList copy to the
        /// worker thread so the UI thread can keep changing this list.
        /// </summary>
        private readonly List<AiTurn> history = new List<AiTurn>();
        private readonly AiVoicePlayer voice = new AiVoicePlayer();
        /// <summary>
        /// Whether the action row is narrower than 590 px; kept so UpdateActionButtons runs only
        /// when the width crosses that threshold, not on every resize.
        /// </summary>
        private bool compactActions;
        /// <summary>
        /// Number of Ready drafts counted at the last reload, shown in the post-all button text.
        /// </summary>
        private int readyCount;
        /// <summary>
        /// Background load of the name index; callers on the UI thread read Result only after
        /// checking IsCompleted and !IsFaulted, while the worker in Run blocks on Result until the
        /// load finishes.
        /// </summary>
        private Task<clsAiMatch> matcher;
        /// <summary>
        /// Last interpreted command, kept for the raw-response viewer and cleared by NewChat.
        /// </summary>
        private AiCommand command;
        /// <summary>
        /// busy blocks Run, ToggleRecording, NewChat and the Activated reload while a request or a
        /// posting is running; filling mutes list, combo and grid change handlers while ShowDraft
        /// or ReloadDrafts repopulates them; userShown records that the user's own bubble is
        /// already in the chat, so AppendChat does not add it twice.
        /// </summary>
        private bool busy, filling, userShown;
        /// <summary>
        /// lastSpeech is the text of the latest spoken reply, used by Replay and by Speak callbacks
        /// to ignore finished playback of older replies. creditModel is non-null only for
        /// credit-based providers and gates ShowCredit and the recharge click.
        /// </summary>
        private string lastSpeech, creditModel;
        /// <summary>
        /// Draft shown in the editor; null when no draft is pending.
        /// </summary>
        private AiDraft current;

        /// <summary>
        /// Restores a minimized existing window and activates it; otherwise creates a new window
        /// owned by owner.
        /// </summary>
        public static void ShowOrActivate(IWin32Window owner)
        {
            if (instance != null && !instance.IsDisposed)
            {
                if (instance.WindowState == FormWindowState.Minimized)
                    instance.WindowState = FormWindowState.Normal;
                instance.Activate();
                return;
            }
            instance = new frmAiAssistant();
            instance.Show(owner);
        }

        /// <summary>
        /// Builds the chat card and the draft card side by side, then wires all events. WinForms
        /// docks the control added last first, so the order of Controls.Add calls below decides
        /// which docked panel claims its edge first.
        /// </summary>
        private frmAiAssistant()
        {
            Text = "دستیار هوشمند";
            Font = CheckFormKit.Regular(9F);
            RightToLeft = RightToLeft.Yes;
            BackColor = CheckFormKit.PageBack;
            KeyPreview = true;
            ShowInTaskbar = true;
            MinimizeBox = true;
            StartPosition = FormStartPosition.CenterScreen;
            // Sizes are clamped to the primary working area; for example, a 1366×728 work area
            // gives a 1240×688 client size and a 1000×660 minimum size.
            Rectangle work = Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size(Math.Min(1240, work.Width - 20), Math.Min(800, work.Height - 40));
            MinimumSize = new Size(Math.Min(1000, work.Width - 20), Math.Min(660, work.Height - 40));

            Panel banner = CheckFormKit.Banner("دستیار هوشمند",
                "فاکتور، دریافت و پرداخت یا گزارش را بگویید یا بنویسید؛ هر سند تا تایید شما موقت می‌ماند و در حساب‌ها اثری ندارد.",
                "\uE720", CheckFormKit.Accent);
            // Reserves 360 px of the banner for the model pill, which sits 14 px in and is 332 px
            // wide.
            Panel bannerTools = CheckFormKit.BannerTools(banner, 360);
            pill = new AiModelPill { Bounds = new Rectangle(14, 13, 332, 42) };
            bannerTools.Controls.Add(pill);

            chat = new AiChatView
            {
                Dock = DockStyle.Fill,
                EmptyTitle = "سلام! چه کاری انجام بدهم؟",
                EmptyHint = "دکمه میکروفون را بزنید و بگویید، یا بنویسید و Enter بزنید. یک جمله می‌تواند چند کار باشد. روی نمونه‌ها بزنید تا در کادر نوشتن بیاید.",
                Examples = new[]
                {
                    "برای رحیمی دو تا کولر ۲۰۵۰ فاکتور کن، نقد تسویه کن و از صادقی پنج میلیون کارت بگیر",
                    "بدهکارانی که بیشتر از ده میلیون بدهکارند",
                    "گزارش کار امروز",
                },
            };
            // Clicking an example only fills the text box and puts the caret at the end; unlike
            // the quick-report chips, it does not submit anything.
            chat.ExampleClicked += text =>
            {
                txtCommand.Text = text;
                txtCommand.Focus();
                txtCommand.SelectionStart = txtCommand.TextLength;
            };
            // The 146 px height holds three bands laid out in Resize: chips near the top, the
            // input row from 55 to 105, and the status line at 112.
            Panel composer = new Panel { Dock = DockStyle.Bottom, Height = 146, BackColor = Color.White };
            // Draws a one-pixel hairline along the top edge to separate the composer from the chat
            // above it.
            composer.Paint += (s, e) =>
            {
                using (Pen pen = new Pen(CheckFormKit.Hairline))
                    e.Graphics.DrawLine(pen, 0, 0, composer.Width, 0);
            };
            // A single non-wrapping row; chips that do not fit are hidden in the composer's Resize
            // handler instead of wrapping.
            FlowLayoutPanel chips = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.Yes,
                WrapContents = false, BackColor = Color.White,
            };
            Label quick = new Label
            {
                Text = "گزارش سریع:", AutoSize = true, Font = CheckFormKit.Regular(8.25F),
                ForeColor = CheckFormKit.Muted, Margin = new Padding(4, 8, 2, 0),
            };
            chips.Controls.Add(quick);
            foreach (string text in QuickReports)
            {
                KitButton chip = SmallButton(text, null);
                chip.Height = 30;
                chip.Margin = new Padding(0, 0, 6, 0);
                // Each chip lambda captures its own copy of the report text.
                string reportText = text;
                chip.Click += (s, e) => RunText(reportText);
                chips.Controls.Add(chip);
            }

            btnMic = new AiMicButton { Size = new Size(MaxRecordSeconds, MaxRecordSeconds), TabIndex = 0 };
            ToolTip tip = new ToolTip();
            // The tooltip component is not owned by any control, so it is disposed with the form.
            Disposed += delegate { tip.Dispose(); };
            tip.SetToolTip(btnMic, "شروع / پایان صحبت (حداکثر " + clsDigits.Convert(MaxRecordSeconds.ToString()) + " ثانیه)");
            txtCommand = new TextBox
            {
                RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(10.5F),
                MaxLength = 1000, TabIndex = 1,
            };
            btnSend = new KitButton("ارسال", "Enter", "\uE724", true, Color.White) { Width = 132, TabIndex = 2 };
            lblStatus = new Label
            {
                AutoSize = false, AutoEllipsis = true, Font = CheckFormKit.Regular(8.25F),
                ForeColor = CheckFormKit.Muted, BackColor = Color.Transparent,
                TextAlign = ContentAlignment.MiddleLeft, RightToLeft = RightToLeft.Yes,
            };
            composer.Controls.Add(chips);
            composer.Controls.Add(btnMic);
            composer.Controls.Add(txtCommand);
            composer.Controls.Add(btnSend);
            composer.Controls.Add(lblStatus);
            // Initial frame only; the real frame is set in the composer's Resize handler.
            FieldStyler.DecorateFramed(txtCommand, new Rectangle(0, 0, 300, 50), 50);
            CueBanner(txtCommand, "دستور یا سؤال را بنویسید…");
            // Manual layout: the budget starts at the chip row width minus the label, and each
            // chip spends its width plus margins, hiding itself once the budget goes negative. For
            // example, a 500 px row with an 86 px label leaves 414; chips of 126 each leave 288,
            // 162 and 36, so a fourth chip goes to −90 and is hidden, as is any chip after it.
            composer.Resize += delegate
            {
                int w = composer.Width;
                chips.SetBounds(16, 12, w - 32, 32);
                int used = chips.Width - quick.Width - quick.Margin.Horizontal;
                foreach (Control control in chips.Controls.Cast<Control>().Where(c => !ReferenceEquals(c, quick)))
                {
                    used -= control.Width + control.Margin.Horizontal;
                    control.Visible = used >= 0;
                }
                // The microphone sits at the right edge, Send at the left, and the text box fills
                // the gap between them with 10 px and 12 px spacing.
                btnMic.Location = new Point(w - 16 - btnMic.Width, 50);
                btnSend.SetBounds(16, 55, btnSend.Width, 50);
                FieldStyler.SetFrame(txtCommand, new Rectangle(btnSend.Right + 10, 55, btnMic.Left - 12 - btnSend.Right - 10, 50));
                lblStatus.SetBounds(16, 112, w - 32, 24);
                composer.Invalidate();
            };

            // Speak and raw-response buttons start disabled; they are enabled only after a reply
            // exists.
            btnSpeak = SmallButton("پخش صدا", "\uE768");
            btnSpeak.Enabled = false;
            btnNewChat = SmallButton("گفتگوی تازه", "\uE710");
            btnRaw = SmallButton("", "\uE943");
            btnRaw.Width = 38;
            btnRaw.Enabled = false;
            tip.SetToolTip(btnRaw, "پاسخ خام مدل");

            Panel card = CheckFormKit.Card("گفتگو و گزارش", null, CheckFormKit.Accent);
            card.Margin = new Padding(6, 0, 0, 0);
            // Places these buttons inside the chat card's header, left to right.
            CardTools(card, btnRaw, btnNewChat, btnSpeak);
            Panel body = CheckFormKit.CardBody(card);
            // Chat is added before the composer, so the composer docks to the bottom first and the
            // chat fills what remains.
            body.Controls.Add(chat);
            body.Controls.Add(composer);

            // بستهٔ سند
            lblDraftCount = new Label();
            // The count label sits in this card's header and is filled by ReloadDrafts.
            Panel docCard = CheckFormKit.Card("در انتظار تایید", lblDraftCount, CheckFormKit.Teal);
            docCard.Margin = new Padding(0, 0, 6, 0);
            lblDraftCount.Width = 240;

            // Each draft entry is 60 px tall; FitDraftList later sets the list height to between
            // one and three entries.
            lstDrafts = new AiDraftList { Dock = DockStyle.Top, Height = 60 };
            Panel draftLine = new Panel { Dock = DockStyle.Top, Height = 1, BackColor = CheckFormKit.Hairline };
            emptyDrafts = new AiEmptyDrafts { Dock = DockStyle.Fill, Visible = false };

            pnlEditor = new Panel { Dock = DockStyle.Fill, BackColor = Color.White, Padding = new Padding(16, 10, 16, 12) };
            Panel header = new Panel { Dock = DockStyle.Top, Height = 50 };
            lblDraftTitle = new Label
            {
                Dock = DockStyle.Top, Height = 26, AutoSize = false, AutoEllipsis = true,
                Font = CheckFormKit.Bold(10.5F), ForeColor = CheckFormKit.Ink,
                TextAlign = ContentAlignment.MiddleLeft, RightToLeft = RightToLeft.Yes,
            };
            lblHeard = new Label
            {
                Dock = DockStyle.Top, Height = 20, AutoSize = false, AutoEllipsis = true,
                Font = CheckFormKit.Regular(8.25F), ForeColor = CheckFormKit.Muted,
                TextAlign = ContentAlignment.MiddleLeft, RightToLeft = RightToLeft.Yes,
            };
            header.Controls.Add(lblHeard);
            header.Controls.Add(lblDraftTitle);

            // A drop-down list, so only the guessed party or the listed candidates can be
            // selected, never free text.
            cmbParty = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            txtPartySearch = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 60 };
            btnPartySearch = SmallButton("جستجو", "\uE721");
            // The party combo has weight 1 and takes all spare width, while the search box and
            // button keep 170 and 104 px.
            partyRow = new FieldRow(64);
            partyRow.Add("طرف حساب", cmbParty, 0, 1F);
            partyRow.Add("جستجوی نام", txtPartySearch, 170, 0F);
            partyRow.Add("", btnPartySearch, 104, 0F);

            // Spoken text and total are read-only; product, quantity and price are editable and
            // written back through RowEdited.
            grdRows = CheckFormKit.Grid();
            grdRows.ReadOnly = false;
            grdRows.EditMode = DataGridViewEditMode.EditOnEnter;
            grdRows.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grdRows.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grdRows.Columns.Add(new DataGridViewTextBoxColumn { Name = "clmSpoken", HeaderText = "گفته شد", FillWeight = 18F, ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable });
            grdRows.Columns.Add(new DataGridViewComboBoxColumn { Name = "clmProduct", HeaderText = "کالا", FillWeight = 36F, FlatStyle = FlatStyle.Flat, DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox });
            grdRows.Columns.Add(new DataGridViewTextBoxColumn { Name = "clmQty", HeaderText = "تعداد", FillWeight = 10F, SortMode = DataGridViewColumnSortMode.NotSortable });
            grdRows.Columns.Add(new DataGridViewTextBoxColumn { Name = "clmPrice", HeaderText = "فی", FillWeight = 16F, SortMode = DataGridViewColumnSortMode.NotSortable });
            grdRows.Columns.Add(new DataGridViewTextBoxColumn { Name = "clmTotal", HeaderText = "جمع", FillWeight = 18F, ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable });
            grdRows.Columns["clmTotal"].DefaultCellStyle.Font = CheckFormKit.Bold(8.25F);
            // One pixel of padding leaves room for the border drawn in Paint; Invalidate on resize
            // makes the border redraw at the new size.
            gridHost = new Panel { Dock = DockStyle.Fill, Padding = new Padding(1), BackColor = Color.White };
            gridHost.Paint += (s, e) =>
            {
                using (Pen pen = new Pen(CheckFormKit.Hairline))
                    e.Graphics.DrawRectangle(pen, 0, 0, gridHost.Width - 1, gridHost.Height - 1);
            };
            gridHost.Resize += delegate { gridHost.Invalidate(); };
            gridHost.Controls.Add(grdRows);

            txtCash = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Right };
            txtCard = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Right };
            CheckFormKit.MoneyInput(txtCash);
            CheckFormKit.MoneyInput(txtCard);
            // Segment index 0 means no settlement, 1 cash and 2 card; ShowDraft and MoneyEdited
            // map these to Settle values "", "cash" and "card".
            segSettle = new SegmentedBar(new[] { "بدون", "نقد", "کارت" });
            btnProductSearch = SmallButton("یافتن کالا", "\uE721");
            tip.SetToolTip(btnProductSearch, "جستجوی کالای ردیف انتخاب‌شده جدول");
            // Cash and card keep 120 px each and the settlement bar absorbs the spare width;
            // ShowDraft hides the bar and the product search button for drafts that are not
            // invoices.
            moneyRow = new FieldRow(64);
            moneyRow.Add("نقد", txtCash, 120, 0F);
            moneyRow.Add("کارت", txtCard, 120, 0F);
            moneyRow.Add("تسویه کل فاکتور", segSettle, 0, 1F);
            moneyRow.Add("", btnProductSearch, btnProductSearch.Width, 0F);

            note = new AiNoteBox { Dock = DockStyle.Fill };
            Panel noteZone = new Panel { Dock = DockStyle.Bottom, Height = 70, Padding = new Padding(0, 10, 0, 0) };
            noteZone.Controls.Add(note);

            btnPost = new KitButton("تایید و ثبت", null, "\uE73E", true, Color.White) { Width = 150 };
            btnPostAll = new KitButton("تایید همه آماده‌ها", null, "\uE8FB", false, CheckFormKit.Accent) { Width = 190 };
            btnOpenForm = new KitButton("باز کردن در فرم", null, "\uE8A7", false, CheckFormKit.Accent) { Width = 160 };
            // Delete is docked to the left outside the flow, so it stays apart from the post and
            // open buttons.
            btnDelete = new KitButton("حذف", null, "\uE74D", false, CheckFormKit.Danger) { Width = 100, Dock = DockStyle.Left };
            Panel actions = new Panel { Dock = DockStyle.Bottom, Height = 54, Padding = new Padding(0, 12, 0, 0) };
            FlowLayoutPanel actionFlow = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill, FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes, WrapContents = false,
            };
            foreach (KitButton button in new[] { btnPost, btnPostAll, btnOpenForm })
            {
                button.Height = 42;
                button.Margin = new Padding(0, 0, 8, 0);
                actionFlow.Controls.Add(button);
            }
            btnDelete.Height = 42;
            actions.Controls.Add(actionFlow);
            actions.Controls.Add(btnDelete);
            tip.SetToolTip(btnOpenForm, "باز کردن سند در فرم خودش برای ویرایش کامل");
            tip.SetToolTip(btnDelete, "حذف سند موقت");
            // Switches to compact buttons below 590 px, and only when the state actually flips.
            actions.Resize += delegate
            {
                bool compact = actions.Width < 590;
                if (compact != compactActions)
                {
                    compactActions = compact;
                    UpdateActionButtons();
                }
            };

            // Because the last added control docks first, the resulting stack is: header, then the
            // party row at the top; actions, then the note, then the money row at the bottom; then
            // the gap under the party row; and the grid fills the middle.
            Panel gap = new Panel { Dock = DockStyle.Top, Height = 8 };
            pnlEditor.Controls.Add(gridHost);
            pnlEditor.Controls.Add(gap);
            pnlEditor.Controls.Add(moneyRow.Panel);
            pnlEditor.Controls.Add(noteZone);
            pnlEditor.Controls.Add(actions);
            pnlEditor.Controls.Add(partyRow.Panel);
            pnlEditor.Controls.Add(header);
            partyRow.Panel.Dock = DockStyle.Top;
            moneyRow.Panel.Dock = DockStyle.Bottom;

            // The list docks to the top, then the hairline; the empty placeholder and the editor
            // both fill the rest, and ReloadDrafts keeps only one of them visible.
            draftBody = CheckFormKit.CardBody(docCard);
            draftBody.Resize += delegate { FitDraftList(); };
            draftBody.Controls.Add(pnlEditor);
            draftBody.Controls.Add(emptyDrafts);
            draftBody.Controls.Add(draftLine);
            draftBody.Controls.Add(lstDrafts);

            TableLayoutPanel layout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, RightToLeft = RightToLeft.Yes, ColumnCount = 2, RowCount = 1,
                Padding = new Padding(14, 12, 14, 14), BackColor = CheckFormKit.PageBack,
            };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 46F));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 54F));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            layout.Controls.Add(card, 0, 0);
            layout.Controls.Add(docCard, 1, 0);
            Controls.Add(layout);
            // The banner is added last, so it docks to the top first and the two-column layout
            // fills the rest.
            Controls.Add(banner);

            // ---------- رویدادها ----------
            btnMic.Click += delegate { ToggleRecording(); };
            btnSend.Click += delegate { Run(null); };
            // Enter submits; SuppressKeyPress keeps the key from reaching the text box.
            txtCommand.KeyDown += (s, e) => { if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; Run(null); } };
            btnRaw.Click += delegate { ShowRaw(); };
            btnSpeak.Click += delegate { Replay(); };
            btnNewChat.Click += delegate { NewChat(); };
            // ReloadDrafts sets SelectedIndex while filling is true and then calls ShowDraft
            // itself, so the guard stops the draft from being shown twice.
            lstDrafts.SelectedIndexChanged += delegate { if (!filling) ShowDraft(lstDrafts.SelectedItem as AiDraft); };
            // SelectionChangeCommitted is raised only for the user's own pick, not for the
            // programmatic selection ShowDraft makes.
            cmbParty.SelectionChangeCommitted += delegate { PartyChosen(); };
            btnPartySearch.Click += delegate { SearchParty(); };
            txtPartySearch.KeyDown += (s, e) => { if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; SearchParty(); } };
            btnProductSearch.Click += delegate { SearchRowProduct(); };
            // Combo cells can hold values not in their item list; swallowing the error stops the
            // grid from raising an exception or showing a dialog for them.
            grdRows.DataError += (s, e) => { e.ThrowException = false; };
            // Commits a combo choice immediately, so CellValueChanged fires when the item is
            // picked rather than when the cell is left.
            grdRows.CurrentCellDirtyStateChanged += delegate
            {
                if (grdRows.IsCurrentCellDirty && grdRows.CurrentCell is DataGridViewComboBoxCell)
                    grdRows.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            // Ignored while the grid is being filled, and for the header row (index −1).
            grdRows.CellValueChanged += delegate(object s, DataGridViewCellEventArgs e) { if (!filling && e.RowIndex >= 0) RowEdited(e.RowIndex, grdRows.Columns[e.ColumnIndex].Name); };
            // Cash and card amounts are read when their boxes lose focus, and the settlement
            // choice as soon as it changes.
            txtCash.Leave += delegate { MoneyEdited(); };
            txtCard.Leave += delegate { MoneyEdited(); };
            segSettle.Changed += delegate { MoneyEdited(); };
            btnPost.Click += delegate { PostCurrent(); };
            btnPostAll.Click += delegate { PostAll(); };
            btnOpenForm.Click += delegate { OpenInForm(); };
            btnDelete.Click += delegate { DeleteCurrent(); };
            recordTimer.Tick += delegate { RecordTick(); };
            // The credit event can arrive off the UI thread, so it is marshalled with BeginInvoke;
            // InvalidOperationException is ignored for the case where the handle goes away between
            // the check and the call.
            Action<AiCreditInfo> creditChanged = delegate(AiCreditInfo info)
            {
                if (IsDisposed || !IsHandleCreated)
                    return;
                try { BeginInvoke((Action)(() => ShowCredit(info, null))); }
                catch (InvalidOperationException) { }
            };
            clsAiCredit.Changed += creditChanged;
            // The pill opens the recharge page only when a credit-based model is in use.
            pill.Click += delegate { if (creditModel != null) clsAiCredit.OpenRecharge(null); };
            // Detaches the credit handler and releases the recorder and any playing audio, then
            // frees the single-instance slot only if it still belongs to this form.
            FormClosed += delegate
            {
                clsAiCredit.Changed -= creditChanged;
                recordTimer.Stop();
                recorder.Dispose();
                StopVoice();
                if (ReferenceEquals(instance, this))
                    instance = null;
            };
            // Returning to the window, for example after saving in another form, refreshes the
            // pending list and keeps the same draft selected by id; skipped while busy.
            Activated += delegate { if (!busy && IsHandleCreated) ReloadDrafts(current != null ? current.Id : 0L); };
            // On first display the microphone gets focus, the matcher starts loading, and the
            // setup state is shown. Stale drafts are then released, with a failure there only
            // logged, and the pending list is loaded.
            Shown += delegate
            {
                btnMic.Focus();
                StartMatcher();
                ShowSetupState();
                try { clsAiDrafts.ReleaseStale(); }
                catch (Exception error) { clsErrorLog.Write(error, "سندهای موقت دستیار"); }
                ReloadDrafts(0L);
            };
        }

        /// <summary>
        /// Width is the measured caption plus 46 px when there is a glyph and 28 px without one;
        /// for example, a caption measuring 60 px with a glyph gives a 106 px button. The measuring
        /// font is disposed right away.
        /// </summary>
        private static KitButton SmallButton(string text, string glyph)
        {
            KitButton button = new KitButton(text, null, glyph, false, CheckFormKit.Accent);
            using (Font font = CheckFormKit.Regular(9F))
                button.Width = TextRenderer.MeasureText(text, font).Width + (glyph != null ? 46 : 28);
            return button;
        }

        /// <summary>
        /// The card must contain a control named "title", because its parent is taken as the
        /// header; buttons are placed from x = 10 with 6 px gaps and anchored top-left so they stay
        /// put when the card widens.
        /// </summary>
        private static void CardTools(Panel card, params Control[] buttons)
        {
            Control header = card.Controls.Find("title", true)[0].Parent;
            int left = 10;
            foreach (Control button in buttons)
            {
                button.SetBounds(left, 5, button.Width, 30);
                button.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                header.Controls.Add(button);
                button.BringToFront();
                left += button.Width + 6;
            }
        }

        /// <summary>
        /// Hooked to HandleCreated because the native message needs a window handle; the hint is
        /// sent again whenever the handle is recreated.
        /// </summary>
        private static void CueBanner(TextBox box, string text)
        {
            box.HandleCreated += (s, e) => { try { NativeMethods.SendMessage(box.Handle, 0x1501, (IntPtr)1, text); } catch (TypeLoadException) { } }; // no user32 under Mono: no cue text
        }

        /// <summary>
        /// Escape first cancels a recording, dropping the captured audio. Next it is left to an
        /// open grid editor or dropped-down party list. Otherwise it closes the window.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                if (recorder.IsRecording)
                {
                    StopRecording();
                    SetStatus("ضبط لغو شد.", false);
                    return true;
                }
                if (grdRows.IsCurrentCellInEditMode || cmbParty.DroppedDown)
                    return base.ProcessCmdKey(ref msg, keyData);
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// The text goes through clsDigits.Convert, and a null text shows as empty.
        /// </summary>
        private void SetStatus(string text, bool error = false)
        {
            lblStatus.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
            lblStatus.Text = clsDigits.Convert(text ?? "");
        }

        /// <summary>
        /// Does nothing unless a credit model is set. With no info it shows either a loading line
        /// or the error. With info the pill's flag is true only if the account is not blocked, the
        /// available amount is positive and it covers the average chat cost; available 500 with an
        /// average of 800 gives false.
        /// </summary>
        private void ShowCredit(AiCreditInfo info, string error)
        {
            if (creditModel == null)
                return;
            if (info == null)
            {
                pill.SetInfo("اعتباری:  " + creditModel,
                    error == null ? "در حال خواندن اعتبار..." : clsDigits.Convert(error), error == null);
                return;
            }
            pill.SetInfo("اعتباری:  " + creditModel, clsAiCredit.Brief(info),
                !info.Blocked && info.Available > 0 && info.Available >= info.AverageChatCost);
        }

        /// <summary>
        /// A settings load failure is ignored here; Run reports it later. An unready setup puts
        /// warnings in the pill and the status line. Otherwise the services are warmed and the pill
        /// shows either credit details or the provider, model and voice.
        /// </summary>
        private void ShowSetupState()
        {
            AiSettings settings;
            try { settings = clsAiAssistant.Load(); }
            catch (Exception) { return; }
            if (!settings.IsReady)
            {
                pill.SetInfo("دستیار تنظیم نشده است", "تنظیمات ← دستیار هوشمند (کاربر اصلی)", false);
                SetStatus("دستیار هوشمند تنظیم نشده است: در «تنظیمات ← دستیار هوشمند» آدرس و مدل سرویس را وارد کنید (کاربر اصلی).", true);
                return;
            }
            clsAiAssistant.Warm(settings, false);
            if (settings.SpeakInApp)
                clsAiVoice.Warm(settings, false, false);
            // Three providers have their own labels; any other provider is shown with the online
            // label.
            string name = settings.Provider == AiProvider.Offline ? "آفلاین"
                : settings.Provider == AiProvider.Custom ? "سفارشی"
                : settings.Provider == AiProvider.NorveRex ? "اعتباری" : "آنلاین";
            if (settings.UsesCredit)
            {
                creditModel = settings.Model;
                pill.Cursor = Cursors.Hand;
                ShowCredit(clsAiCredit.Last, null);
                // For credit use, the pill first shows the last known credit and then fetches the
                // account on a worker thread. Only a faulted fetch is reported back here, as error
                // text in the pill.
                string code = settings.ApiKey;
                Task.Run(() => clsAiCredit.Account(code)).ContinueWith(t =>
                {
                    if (!t.IsFaulted || IsDisposed || !IsHandleCreated)
                        return;
                    string reason = t.Exception.GetBaseException().Message;
                    try { BeginInvoke((Action)(() => ShowCredit(null, reason))); }
                    catch (InvalidOperationException) { }
                });
            }
            else
            {
                creditModel = null;
                pill.Cursor = Cursors.Default;
                pill.SetInfo(name + ":  " + settings.Model,
                    (settings.AudioMode == AiAudioMode.Transcribe
                        ? "گفتار به متن: " + settings.TranscribeModel + "   •   " : "")
                    + "جواب صوتی: " + (settings.CanSpeak && settings.SpeakInApp ? settings.VoiceTitle : "خاموش"), true);
            }
        }

        /// <summary>
        /// Allows at most one load at a time, retries only after a fault, and keeps a successful
        /// load for the form's lifetime.
        /// </summary>
        private void StartMatcher()
        {
            if (matcher == null || matcher.IsFaulted)
                matcher = Task.Run(() => clsAiMatch.Load());
        }

        // ==================== ضبط و دستور ====================
        private void ToggleRecording()
        {
            if (busy)
                return;
            if (!recorder.IsRecording)
            {
                try { recorder.Start(); }
                catch (Exception error)
                {
                    SetStatus(error.Message, true);
                    return;
                }
                btnMic.Recording = true;
                recordTimer.Start();
                RecordTick();
            }
            else
            {
                byte[] wav = StopRecording();
                if (wav != null)
                    Run(wav);
            }
        }

        /// <summary>
        /// The timer and button state are reset before the recorder is stopped, so a failing stop
        /// still leaves the UI out of recording mode; the failure yields null.
        /// </summary>
        private byte[] StopRecording()
        {
            recordTimer.Stop();
            btnMic.Recording = false;
            try { return recorder.Stop(); }
            catch (Exception error)
            {
                SetStatus(error.Message, true);
                return null;
            }
        }

        /// <summary>
        /// Elapsed seconds are truncated from recorder.StartedAt; at MaxRecordSeconds the recording
        /// is stopped and submitted just as if the microphone had been pressed.
        /// </summary>
        private void RecordTick()
        {
            int seconds = (int)(DateTime.Now - recorder.StartedAt).TotalSeconds;
            SetStatus("در حال ضبط... " + seconds + " ثانیه (حداکثر " + MaxRecordSeconds + " ثانیه)؛ برای پایان دوباره میکروفون را بزنید، Esc لغو.", false);
            if (seconds >= MaxRecordSeconds)
            {
                byte[] wav = StopRecording();
                if (wav != null)
                    Run(wav);
            }
        }

        /// <summary>سندهای موقتی که هنوز آماده تایید نیستند و پرسشی دارند.</summary>
        private List<AiDraft> Asking()
        {
            return drafts.Where(d => !d.Ready).ToList();
        }

        /// <summary>
        /// Overwrites whatever the user had typed with the chip text before submitting.
        /// </summary>
        private void RunText(string text)
        {
            if (busy)
                return;
            txtCommand.Text = text;
            Run(null);
        }

        /// <summary>
        /// Rejects an empty request and offers typed text to TryAnswer first. It then loads
        /// settings, blocks further input and runs interpretation plus all document work on a
        /// worker thread. The results come back through BeginInvoke to Completed.
        /// </summary>
        private void Run(byte[] wav)
        {
            if (busy)
                return;
            string text = txtCommand.Text.Trim();
            if ((wav == null || wav.Length == 0) && text.Length == 0)
            {
                SetStatus("دستور را بگویید یا بنویسید.", true);
                return;
            }
            // پاسخ سؤال سندهای در انتظار بدون مدل داده می‌شود
            if (wav == null)
            {
                // Uses the matcher only if it has already loaded, so a still-loading index never
                // blocks the UI thread here.
                clsAiMatch snapshot = matcher != null && matcher.IsCompleted && !matcher.IsFaulted ? matcher.Result : null;
                if (snapshot != null && TryAnswer(text, snapshot))
                {
                    txtCommand.Clear();
                    return;
                }
            }
            AiSettings settings;
            try { settings = clsAiAssistant.Load(); }
            catch (Exception error)
            {
                SetStatus("تنظیمات دستیار خوانده نشد: " + error.Message, true);
                return;
            }
            StartMatcher();
            busy = true;
            btnMic.Enabled = btnSend.Enabled = false;
            if (wav == null)
            {
                // Typed text is shown right away and userShown is set. A voice request has no
                // bubble yet, so AppendChat adds it later using the heard text.
                chat.Add(true, text, AiTone.Normal);
                userShown = true;
                txtCommand.Clear();
            }
            string doing = (wav != null ? "در حال شنیدن و فهمیدن دستور" : "در حال فهمیدن دستور");
            chat.SetTyping(doing);
            SetStatus(doing + "...", false);
            DateTime started = DateTime.Now;
            // Copies taken on the UI thread so the worker reads neither the live history nor the
            // date input from another thread.
            List<AiTurn> turns = history.ToList();
            DateTime today = clsDateInput.Today;
            Task.Run(() =>
            {
                // Only voice requests wait for the matcher so its hint can go with the audio;
                // typed text is sent with an empty hint.
                clsAiMatch snapshot = wav != null ? matcher.Result : null;
                AiCommand command = clsAiAssistant.Interpret(settings, wav != null ? "" : text, wav,
                    snapshot != null ? snapshot.Hint : "", turns, "wav");
                // Blocks until the matcher is ready, since reports, drafts and auto-definitions
                // all need it; a faulted matcher makes Result throw, and the task then ends
                // faulted and is reported as an error.
                snapshot = matcher.Result;
                // The heard transcription is preferred over the typed text, so voice requests use
                // what was recognised.
                string source = command.Heard.Length > 0 ? command.Heard : text;
                List<AiCommand> all = clsAiAssistant.All(command);

                List<Tuple<AiCommand, AiReportAnswer>> reports = new List<Tuple<AiCommand, AiReportAnswer>>();
                foreach (AiCommand report in all.Where(x => x.IsReport))
                    reports.Add(Tuple.Create(report, clsAiReport.Answer(report.Query, AccessCheck.CurrentUser, snapshot, today, source)));

                List<Tuple<AiCommand, AiReminderResult>> reminders = new List<Tuple<AiCommand, AiReminderResult>>();
                foreach (AiCommand reminder in all.Where(x => x.IsReminder))
                    reminders.Add(Tuple.Create(reminder,
                        clsAiReminder.Create(reminder, source, settings,
                            clsPublic.shortUserID, 0, 0L, DateTime.Now)));

                List<AiDraft> made = clsAiDrafts.Build(all, snapshot, source, settings);
                List<string> defined = clsAiDefine.RunAuto(made, snapshot, AccessCheck.CurrentUser);
                foreach (AiDraft draft in made)
                    clsAiDrafts.Save(draft, 0);
                return Tuple.Create(command, snapshot, reports, made, source, defined, reminders);
            }).ContinueWith(t =>
            {
                if (IsDisposed)
                    return;
                BeginInvoke((Action)(() =>
                {
                    // Busy state and the buttons are restored for both outcomes before the result
                    // is examined.
                    busy = false;
                    btnMic.Enabled = btnSend.Enabled = true;
                    chat.SetTyping(null);
                    if (t.IsFaulted)
                    {
                        string reason = t.Exception.GetBaseException().Message;
                        // The user's bubble was already shown with the error reply, so the flag is
                        // reset and the next exchange adds its own bubble.
                        userShown = false;
                        chat.Add(false, "✗ " + reason, AiTone.Error);
                        SetStatus(reason, true);
                        return;
                    }
                    command = t.Result.Item1;
                    btnRaw.Enabled = true;
                    // The last argument is the whole seconds between submission and the result
                    // arriving on the UI thread.
                    Completed(t.Result.Item1, t.Result.Item2, t.Result.Item3, t.Result.Item4,
                              t.Result.Item5, t.Result.Item6, t.Result.Item7, settings,
                              (int)(DateTime.Now - started).TotalSeconds);
                }));
            });
        }

        /// <summary>
        /// Merges every result of one sentence into a single reply. Auto-definition notes come
        /// first, then the drafts, each with its first problem, then report texts, then reminder
        /// texts, and a fallback question when nothing was produced. The same pieces feed the
        /// speech list.
        /// </summary>
        private void Completed(AiCommand c, clsAiMatch m, List<Tuple<AiCommand, AiReportAnswer>> reports,
                               List<AiDraft> made, string said, List<string> defined,
                               List<Tuple<AiCommand, AiReminderResult>> reminders,
                               AiSettings settings, int seconds)
        {
            // هر جمله می‌تواند همزمان سند(های مالی) بسازد و گزارش بدهد: «گزارش کار امروز و لیست بدهکاران»
            if (made.Count == 0 && reports.Count == 0 && defined.Count == 0 && reminders.Count == 0 &&
                c.Action == "unknown" && TryAnswer(said, m))
                return;

            List<string> lines = new List<string>();
            List<string> speak = new List<string>();
            foreach (string note in defined)
            {
                lines.Add("✓ " + note);
                speak.Add(clsAiDefine.Speakable(note));
            }
            if (made.Count > 0)
            {
                lines.Add(made.Count + " سند موقت در «در انتظار تایید» آماده شد (تا تایید نکنید در حساب‌ها اثری ندارد):");
                foreach (AiDraft draft in made)
                {
                    List<string> problems = draft.Problems();
                    lines.Add("• " + clsAiDrafts.Title(draft) + ": " + clsAiDrafts.Summary(draft)
                        + (problems.Count > 0 ? "  ⟵ " + problems[0] : "  ✓"));
                    if (problems.Count > 0)
                        speak.Add(problems[0] + (problems[0].Contains("کدام") ? " " + Options(draft) : ""));
                }
                // Inserted at the front, so the count sentence is spoken before any
                // auto-definition notes; three drafts give a sentence stating three documents are
                // ready.
                speak.Insert(0, made.Count == 1 ? "یک سند آماده تایید شد." : made.Count + " سند آماده تایید شد.");
            }
            AiReportAnswer link = null;
            foreach (Tuple<AiCommand, AiReportAnswer> pair in reports)
            {
                lines.Add(pair.Item2.Text);
                speak.Add(pair.Item2.Speech);
                if (link == null)
                    link = pair.Item2;
            }
            foreach (Tuple<AiCommand, AiReminderResult> reminder in reminders)
            {
                lines.Add(reminder.Item2.Text);
                speak.Add(reminder.Item2.Speech);
            }
            if (made.Count == 0 && reports.Count == 0 && defined.Count == 0 && reminders.Count == 0)
            {
                string question = c.Question.Length > 0
                    ? c.Question
                    : "متوجه نشدم. مثلا بگویید «فاکتور فروش برای رحیمی دو تا کولر ۲۰۵۰» یا «گزارش کار امروز».";
                lines.Add(clsDigits.Convert(question));
                speak.Add(question);
            }
            AiReportAnswer answer = new AiReportAnswer
            {
                Text = clsDigits.Convert(string.Join("\n", lines)),
                Speech = clsAiVoice.Join(speak),
                Asking = made.Any(d => !d.Ready) || reminders.Any(r => !r.Item2.Ok)
                    || (made.Count == 0 && reports.Count == 0 && defined.Count == 0 && reminders.Count == 0),
                Open = link != null ? link.Open : null,
                OpenTitle = link != null ? link.OpenTitle : "",
            };
            // History records the first report's command, else the first reminder's, else the main
            // command, together with the answer.
            Remember(said, clsAiReport.HistoryTurn(reports.Count > 0 ? reports[0].Item1
                : reminders.Count > 0 ? reminders[0].Item1 : c, answer));
            SetStatus("پاسخ در " + seconds + " ثانیه" + (c.Local ? " (جواب سریع، بدون مدل)." : ".")
                + (answer.Asking ? " جواب سؤال را بگویید، بنویسید یا از فهرست انتخاب کنید." : ""), false);
            ShowAnswer(answer, settings, said);
            // Selects the first new draft in the editor.
            if (made.Count > 0)
                ReloadDrafts(made[0].Id);
        }

        /// <summary>پس از پاسخ به سؤال یک سند: بازگوی نتیجه و پرسش بعدی همان سند.</summary>
        private void SpeakNext(string note, List<string> problems, AiDraft d)
        {
            string speech = clsAiVoice.Join(new[] { note, problems.Count > 0
                ? problems[0] + (problems[0].Contains("کدام") ? " " + Options(d) : "") : "سند آماده تایید است." });
            if (note == null && problems.Count == 0)
                return;
            AiSettings settings;
            try { settings = clsAiAssistant.Load(); }
            catch (Exception) { return; }
            lastSpeech = speech;
            btnSpeak.Enabled = false;
            if (settings.SpeakInApp && settings.CanSpeak)
                Speak(settings, speech);
            else
                btnSpeak.Enabled = settings.CanSpeak;
        }

        /// <summary>
        /// Joins at most four option titles with an "or" separator; options A, B and C become "A،
        /// یا B، یا C".
        /// </summary>
        private static string Options(AiDraft d)
        {
            return string.Join("، یا ", clsAiDefine.Options(d).Take(4).Select(x => x.Title));
        }

        /// <summary>
        /// آیا این متن پاسخ سؤال سندهای در انتظار است (تایید/عدد انتخاب/نام کالا)؟
        /// true = عامل کار را گرفت، ثبت و پخش به عهده خودش؛ false = درخواست تازه برای مدل.
        /// </summary>
        private bool TryAnswer(string said, clsAiMatch m)
        {
            // ApplyAnswer decides which pending draft the text answers; a null result means the
            // text is treated as a new request.
            List<AiDraft> pending = Asking();
            if (pending.Count == 0 || m == null)
                return false;
            string note;
            AiDraft done = clsAiDrafts.ApplyAnswer(pending, said, m, AccessCheck.CurrentUser, out note);
            if (done == null)
                return false;
            clsAiDrafts.Save(done, 0);
            List<string> problems = done.Problems();
            // A null note falls back to a "selected" line. The reply ends with the draft's next
            // problem, or with an all-ready line when no other draft is still asking.
            string reply = (note ?? "«" + said + "» انتخاب شد.") + "\n" + clsAiDrafts.Title(done)
                + " — " + clsAiDrafts.Summary(done)
                + (problems.Count > 0 ? "\nهنوز: " + problems[0]
                    : (Asking().Count(x => x.Id != done.Id) == 0 ? "\nهمه سندها آماده تایید‌اند." : ""));
            AppendChat(said, clsDigits.Convert(reply), problems.Count == 0 ? AiTone.Success : AiTone.Normal);
            // Double quotes become single quotes and line breaks become spaces before the reply is
            // placed inside the quoted answer field of the history entry.
            Remember(said, "{\"action\":\"answer\",\"answer\":\"" + reply.Replace("\"", "'").Replace("\n", " ") + "\"}");
            SetStatus((note ?? "انتخاب شد.") + " " + (problems.Count > 0 ? problems[0] : "سند آماده تایید است."), false);
            SpeakNext(note, problems, done);
            ReloadDrafts(done.Id);
            return true;
        }

        /// <summary>
        /// Adds a user turn and an assistant turn, then drops the oldest entries until HistoryTurns
        /// remain.
        /// </summary>
        private void Remember(string said, string reply)
        {
            history.Add(new AiTurn { Role = "user", Content = said ?? "" });
            history.Add(new AiTurn { Role = "assistant", Content = reply });
            while (history.Count > HistoryTurns)
                history.RemoveAt(0);
        }

        /// <summary>پیام کاربر (اگر هنوز نمایش داده نشده) و سپس پاسخ در گفتگو نمایش داده می‌شود.</summary>
        private void AppendChat(string said, string reply, AiTone tone = AiTone.Normal,
                                string link = null, Action onLink = null)
        {
            if (!userShown)
                chat.Add(true, said, AiTone.Normal);
            // Cleared after every reply, so the next exchange starts without a shown user bubble.
            userShown = false;
            chat.Add(false, reply, tone, link, onLink);
        }

        /// <summary>
        /// Adds an open link when the report supplies an Open callback. The speak button stays
        /// disabled until playback finishes, and speech plays automatically only when in-app speech
        /// is on and there is text to say.
        /// </summary>
        private void ShowAnswer(AiReportAnswer a, AiSettings settings, string said)
        {
            if (a.Open != null)
                AppendChat(said, a.Text, AiTone.Normal, "باز کردن «" + a.OpenTitle + "»", () => OpenReport(a));
            else
                AppendChat(said, a.Text);
            lastSpeech = a.Speech;
            btnSpeak.Enabled = false;
            if (settings.SpeakInApp && settings.CanSpeak && !string.IsNullOrWhiteSpace(a.Speech))
                Speak(settings, a.Speech);
        }

        /// <summary>
        /// Stops any earlier audio first. Both callbacks return through OnUi. Finishing re-enables
        /// replay only if this speech is still the latest; an error always re-enables replay but
        /// appends the error's first line to the status only for the latest speech.
        /// </summary>
        private void Speak(AiSettings settings, string speech)
        {
            StopVoice();
            voice.Play(settings, speech, ms => OnUi(() => { if (speech == lastSpeech) btnSpeak.Enabled = true; }),
                error => OnUi(() =>
                {
                    btnSpeak.Enabled = true;
                    if (error != null && speech == lastSpeech)
                        SetStatus(lblStatus.Text + "  (صدا ساخته نشد: " + error.Message.Split('\n')[0] + ")", true);
                }));
        }

        /// <summary>
        /// Silently drops the action if the form is gone or its handle was destroyed before
        /// BeginInvoke.
        /// </summary>
        private void OnUi(Action action)
        {
            try { if (!IsDisposed && IsHandleCreated) BeginInvoke(action); }
            catch (InvalidOperationException) { }
        }

        /// <summary>
        /// Replays the last speech when speaking is possible, disabling the button until playback
        /// finishes.
        /// </summary>
        private void Replay()
        {
            AiSettings settings;
            try { settings = clsAiAssistant.Load(); }
            catch (Exception) { return; }
            if (settings.CanSpeak && !string.IsNullOrWhiteSpace(lastSpeech))
            {
                btnSpeak.Enabled = false;
                Speak(settings, lastSpeech);
            }
        }

        /// <summary>
        /// Stops both the voice player and any MP3 playback.
        /// </summary>
        private void StopVoice()
        {
            voice.Stop();
            clsAiAudio.StopMp3();
        }

        /// <summary>
        /// Resets only the conversation (history, raw command, speech, chat); pending drafts are
        /// kept.
        /// </summary>
        private void NewChat()
        {
            if (busy)
                return;
            StopVoice();
            history.Clear();
            command = null;
            lastSpeech = null;
            userShown = false;
            chat.Clear();
            btnSpeak.Enabled = btnRaw.Enabled = false;
            SetStatus("گفتگوی تازه؛ دستور یا گزارش را بگویید یا بنویسید (سندهای در انتظار تایید سر جایشان هستند).", false);
            btnMic.Focus();
        }

        /// <summary>
        /// Opens the report with the owner window as parent when there is one; a failure is shown
        /// in a message box rather than thrown.
        /// </summary>
        private void OpenReport(AiReportAnswer answer)
        {
            if (answer == null || answer.Open == null)
                return;
            try { answer.Open((Owner ?? (IWin32Window)this)); }
            catch (Exception error) { AppMessageBox.Show(this, "گزارش باز نشد:\n" + error.Message, "دستیار هوشمند", MessageBoxButtons.OK, MessageBoxIcon.Asterisk); }
        }

        private void ShowRaw()
        {
            if (command != null)
                AppMessageBox.Show(this, command.Raw, "پاسخ خام مدل", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        // ==================== سندها ====================
        private void ReloadDrafts(long selectId)
        {
            try { drafts = clsAiDrafts.Pending(); }
            catch (Exception error)
            {
                clsErrorLog.Write(error, "سندهای موقت دستیار");
                SetStatus("فهرست سندهای در انتظار خوانده نشد: " + error.Message, true);
                return;
            }
            filling = true;
            lstDrafts.BeginUpdate();
            lstDrafts.Items.Clear();
            int index = -1;
            for (int i = 0; i < drafts.Count; i++)
            {
                lstDrafts.Items.Add(drafts[i]);
                if (drafts[i].Id == selectId)
                    index = i;
            }
            if (index < 0 && drafts.Count > 0)
                index = 0;
            // An index of −1 clears the selection when no drafts are pending.
            lstDrafts.SelectedIndex = index;
            lstDrafts.EndUpdate();
            FitDraftList();
            lstDrafts.Visible = drafts.Count > 0;
            emptyDrafts.Visible = drafts.Count == 0;
            pnlEditor.Visible = drafts.Count > 0;
            filling = false;
            int ready = readyCount = drafts.Count(d => d.Ready);
            lblDraftCount.Text = drafts.Count > 0
                ? clsDigits.Convert(drafts.Count + " سند" + (ready > 0 ? "   •   " + ready + " آماده تایید" : "")) : "";
            UpdateActionButtons();
            btnPostAll.Enabled = ready > 0;
            ShowDraft(index >= 0 ? drafts[index] : null);
        }

        /// <summary>
        /// Compact mode shortens the post-all caption and turns open and delete into 46 px
        /// icon-only buttons; a ready count of two adds "(2)" with converted digits.
        /// </summary>
        private void UpdateActionButtons()
        {
            btnPostAll.Text = clsDigits.Convert((compactActions ? "تایید همه" : "تایید همه آماده‌ها")
                + (readyCount > 0 ? " (" + readyCount + ")" : ""));
            btnPostAll.Width = compactActions ? 140 : 180;
            btnPost.Width = compactActions ? 130 : 140;
            btnOpenForm.Text = compactActions ? "" : "باز کردن در فرم";
            btnOpenForm.Width = compactActions ? 46 : 150;
            btnDelete.Text = compactActions ? "" : "حذف";
            btnDelete.Width = compactActions ? 46 : 90;
            foreach (Control control in new Control[] { btnPost, btnPostAll, btnOpenForm, btnDelete })
                control.Invalidate();
        }

        /// <summary>
        /// Space beyond 380 px of the body allows one entry per 60 px, capped at three and at least
        /// one. A body of 560 px allows three entries and 470 px allows one. A body of 300 px gives
        /// −1 and is raised to one.
        /// </summary>
        private void FitDraftList()
        {
            int maxRows = Math.Max(1, Math.Min(3, (draftBody.Height - 380) / 60));
            lstDrafts.Height = Math.Max(1, Math.Min(drafts.Count, maxRows)) * 60;
        }

        /// <summary>
        /// Sets current, enables the editor only when there is a draft, and clears every input
        /// before filling it from the draft, all under filling so no handler writes the draft back.
        /// </summary>
        private void ShowDraft(AiDraft d)
        {
            current = d;
            filling = true;
            bool has = d != null;
            foreach (Control control in new Control[] { cmbParty, txtPartySearch, btnPartySearch, grdRows,
                txtCash, txtCard, segSettle, btnProductSearch, btnPost, btnOpenForm, btnDelete })
                control.Enabled = has;
            lblDraftTitle.Text = has ? clsDigits.Convert(clsAiDrafts.Title(d)) : "";
            lblHeard.Text = has && d.Heard.Length > 0 ? clsDigits.Convert("گفته شد: «" + d.Heard + "»") : "";
            cmbParty.Items.Clear();
            grdRows.Rows.Clear();
            txtCash.Text = txtCard.Text = "";
            segSettle.SelectedIndex = 0;
            note.SetNote("", true);
            if (!has)
            {
                filling = false;
                return;
            }
            // طرف حساب: گزینهٔ حدس زده‌شده + همه کاندیداها (برای پرسشِ «کدام؟»)
            if (d.PartyId > 0)
                cmbParty.Items.Add(new AiChoice { Id = d.PartyId, Title = d.PartyName });
            foreach (AiChoice choice in d.PartyChoices.Where(x => x.Id != d.PartyId))
                cmbParty.Items.Add(choice);
            if (d.PartyId > 0)
                cmbParty.SelectedIndex = 0;
            txtPartySearch.Text = d.PartySpoken;
            // The grid, settlement bar and product search apply only to invoices.
            gridHost.Visible = d.IsInvoice;
            moneyRow.Show(segSettle, d.IsInvoice);
            moneyRow.Show(btnProductSearch, d.IsInvoice);
            foreach (AiDraftRow row in d.Rows)
            {
                int index = grdRows.Rows.Add();
                DataGridViewRow grid = grdRows.Rows[index];
                // Tag links the grid row to its draft row, so RowEdited and SearchRowProduct can
                // write edits back.
                grid.Tag = row;
                grid.Cells["clmSpoken"].Value = clsDigits.Convert(row.Spoken);
                DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)grid.Cells["clmProduct"];
                // The current product appears by its ProductName, while other options use their
                // ToString text. RowEdited looks up picks in Choices, so re-picking the current
                // name changes nothing.
                if (row.ProductId > 0)
                    cell.Items.Add(row.ProductName);
                foreach (AiChoice choice in row.Choices.Where(x => x.Id != row.ProductId))
                    cell.Items.Add(choice.ToString());
                // A placeholder item keeps the drop-down non-empty; the cell value stays null
                // while no product is set.
                if (cell.Items.Count == 0)
                    cell.Items.Add("— پیدا نشد؛ «یافتن کالای ردیف» —");
                cell.Value = row.ProductId > 0 ? row.ProductName : null;
                // Quantity 2 shows as "2" and 2.5 as "2.5"; a price of 1250000 shows as
                // "1,250,000", and a zero price as an empty cell.
                grid.Cells["clmQty"].Value = row.Quantity.ToString("0.##", CultureInfo.InvariantCulture);
                grid.Cells["clmPrice"].Value = row.UnitPrice > 0 ? row.UnitPrice.ToString("#,0.##", CultureInfo.InvariantCulture) : "";
                grid.Cells["clmTotal"].Value = Money(row.Total) + (row.DefaultPrice ? "  (فی پیش‌فرض)" : "");
                grid.Cells["clmProduct"].Style.BackColor = row.ProductId > 0 ? Color.White : CheckFormKit.WarnBack;
            }
            decimal cash = d.Cash;
            decimal card = d.Card;
            // Cash and card are rounded to whole numbers without separators, and zero shows as
            // empty.
            txtCash.Text = cash > 0 ? Math.Round(cash).ToString("0", CultureInfo.InvariantCulture) : "";
            txtCard.Text = card > 0 ? Math.Round(card).ToString("0", CultureInfo.InvariantCulture) : "";
            segSettle.SelectedIndex = d.Settle == "cash" ? 1 : d.Settle == "card" ? 2 : 0;
            List<string> problems = d.Problems();
            // A ready draft shows its amount plus, for invoices, the combined cash and card paid
            // with it; otherwise up to three problems are listed. The second argument marks the
            // note as ready.
            note.SetNote(problems.Count == 0
                ? "آماده تایید. مبلغ: " + Money(d.Amount)
                    + (d.IsInvoice && d.PaidCash + d.PaidCard > 0 ? "   •   دریافت / پرداخت همراه: " + Money(d.PaidCash + d.PaidCard) : "")
                : string.Join("\n", problems.Take(3).Select(p => "• " + p)), problems.Count == 0);
            // Posting requires a draft with no problems; opening in a form requires an invoice
            // with a party.
            btnPost.Enabled = problems.Count == 0;
            btnOpenForm.Enabled = d.IsInvoice && d.PartyId > 0;
            // With no current cell, EditOnEnter does not open an editor, and CurrentRow stays null
            // until the user clicks.
            grdRows.CurrentCell = null;
            grdRows.ClearSelection();
            filling = false;
        }

        /// <summary>پر کردن قیمت‌ها و ذخیره سند موقت فعلی، سپس بازخوانی فهرست.</summary>
        private void SaveCurrent()
        {
            if (current == null)
                return;
            try
            {
                // A save failure is reported, but the list is still reloaded, so the editor shows
                // the stored copy and current becomes that reloaded object.
                clsAiDrafts.FillPrices(current);
                clsAiDrafts.Save(current, 0);
            }
            catch (Exception error)
            {
                SetStatus("سند موقت ذخیره نشد: " + error.Message, true);
            }
            ReloadDrafts(current.Id);
        }

        /// <summary>
        /// Ignored while filling, without a draft, or without a real choice; otherwise the party is
        /// applied and saved.
        /// </summary>
        private void PartyChosen()
        {
            AiChoice choice = cmbParty.SelectedItem as AiChoice;
            if (filling || current == null || choice == null)
                return;
            clsAiDrafts.SetParty(current, choice.Id, choice.Title);
            SaveCurrent();
        }

        /// <summary>
        /// Needs a loaded matcher and non-empty search text; up to eight people are matched. A sure
        /// match sets the party directly, otherwise the matches replace the candidates; after the
        /// save the combo drops down when the reloaded draft still has no party.
        /// </summary>
        private void SearchParty()
        {
            if (current == null || matcher == null || !matcher.IsCompleted || matcher.IsFaulted || txtPartySearch.Text.Trim().Length == 0)
                return;
            List<AiMatch> found = matcher.Result.People(txtPartySearch.Text.Trim(), 8);
            if (found.Count == 0)
            {
                SetStatus("شخصی با این نام پیدا نشد.", true);
                return;
            }
            if (clsAiMatch.IsSure(found))
                clsAiDrafts.SetParty(current, found[0].ID, found[0].Title.Trim());
            else
                current.PartyChoices = found.Take(8).Select(h => new AiChoice
                {
                    Id = h.ID, Title = h.Title.Trim(), Detail = h.Detail
                }).ToList();
            SaveCurrent();
            if (current.PartyId <= 0)
                cmbParty.DroppedDown = true;
        }

        private void SearchRowProduct()
        {
            // Picks the grid's current row, else the first row without a product, else the only
            // row. After ShowDraft there is no current row until the user clicks a cell.
            DataGridViewRow selected = grdRows.CurrentRow ?? grdRows.Rows.Cast<DataGridViewRow>().FirstOrDefault(x => x.Tag is AiDraftRow && ((AiDraftRow)x.Tag).ProductId <= 0)
                ?? (grdRows.Rows.Count == 1 ? grdRows.Rows[0] : null);
            AiDraftRow row = selected == null ? null : selected.Tag as AiDraftRow;
            if (current == null || row == null || matcher == null || !matcher.IsCompleted || matcher.IsFaulted)
                return;
            // The prompt is prefilled with the row's spoken text passed through clsAiMatch.Latin;
            // an empty entry cancels.
            string search = UiKit.Prompt(this, "جستجوی کالا", "نام، مدل یا کد کالا:", clsAiMatch.Latin(row.Spoken));
            if (string.IsNullOrWhiteSpace(search))
                return;
            List<AiMatch> found = matcher.Result.Products(new AiItem { Product = search }, 8);
            if (found.Count == 0)
            {
                SetStatus("کالایی با این نام پیدا نشد.", true);
                return;
            }
            // A sure match sets the product. Otherwise the product is cleared and the row's
            // choices are replaced, so the user picks from the combo after the reload.
            if (clsAiMatch.IsSure(found))
                clsAiDrafts.SetProduct(row, found[0].ID, found[0].Title.Trim());
            else
            {
                row.ProductId = 0;
                row.Choices = found.Take(8).Select(h => new AiChoice
                {
                    Id = h.ID, Title = h.Title.Trim(), Detail = h.Detail
                }).ToList();
            }
            SaveCurrent();
        }

        /// <summary>
        /// Writes one edited cell back to its draft row, then saves. A product pick must match one
        /// of the row's choices by text. A quantity must parse above zero or is ignored. Any price,
        /// including zero, is stored as a unit price the user stated.
        /// </summary>
        private void RowEdited(int index, string column)
        {
            AiDraftRow row = grdRows.Rows[index].Tag as AiDraftRow;
            if (current == null || row == null)
                return;
            object value = grdRows.Rows[index].Cells[column].Value;
            if (column == "clmProduct")
            {
                string text = Convert.ToString(value);
                AiChoice chosen = row.Choices.FirstOrDefault(x => x.ToString() == text);
                if (chosen == null)
                    return;
                clsAiDrafts.SetProduct(row, chosen.Id, chosen.Title);
                // Unless the user stated a price, the unit price is reset so the previous
                // product's price is not kept for the new one.
                if (row.SaidPrice <= 0)
                    row.UnitPrice = 0;
            }
            else if (column == "clmQty")
            {
                decimal quantity = Parse(value);
                if (quantity <= 0)
                    return;
                row.Quantity = quantity;
            }
            else if (column == "clmPrice")
            {
                decimal price = Parse(value);
                row.SaidPrice = price;
                row.PriceKind = "unit";
                row.UnitPrice = price;
            }
            else
                return;
            // Saving is posted to run after this event returns, because SaveCurrent reloads and
            // clears the grid that is raising the event.
            BeginInvoke((Action)SaveCurrent);
        }

        /// <summary>
        /// Copies both amounts and the settlement choice from the inputs into the draft and saves;
        /// skipped while filling or without a draft.
        /// </summary>
        private void MoneyEdited()
        {
            if (filling || current == null)
                return;
            current.Cash = Parse(txtCash.Text);
            current.Card = Parse(txtCard.Text);
            current.Settle = segSettle.SelectedIndex == 1 ? "cash"
                : segSettle.SelectedIndex == 2 ? "card" : "";
            SaveCurrent();
        }

        private void PostCurrent()
        {
            AiDraft draft = current;
            if (draft == null)
                return;
            // Commits an open cell edit so the change reaches the row object before posting.
            if (grdRows.IsCurrentCellInEditMode)
                grdRows.EndEdit();
            // Busy during posting keeps the Activated handler from reloading the list while
            // posting dialogs come and go.
            busy = true;
            string done;
            string failure;
            try { done = clsAiPosting.Post(this, draft, out failure); }
            finally { busy = false; }
            // A number means the draft was posted, and a failure text means it was not. When both
            // are null, nothing is reported and the list is simply reloaded with its first draft
            // selected.
            if (done != null)
            {
                AppendChat("تایید: " + clsDigits.Convert(clsAiDrafts.Title(draft)), clsDigits.Convert("✓ ثبت شد: " + done), AiTone.Success);
                SetStatus("ثبت شد: " + done, false);
            }
            else if (failure != null)
            {
                AppendChat("تایید: " + clsDigits.Convert(clsAiDrafts.Title(draft)), clsDigits.Convert("✗ ثبت نشد: " + failure), AiTone.Error);
                SetStatus("ثبت نشد: " + failure, true);
            }
            ReloadDrafts(0L);
        }

        /// <summary>
        /// After one confirmation, ready drafts are posted in list order. The run stops at the
        /// first draft that returns no number; that draft's failure is prefixed with its title, and
        /// a null failure stops silently. For three drafts where the second fails, the chat shows
        /// one posted number and then the error, and the error status replaces the success status.
        /// </summary>
        private void PostAll()
        {
            List<AiDraft> ready = drafts.Where(d => d.Ready).ToList();
            if (ready.Count == 0)
                return;
            if (AppMessageBox.Show(this, clsDigits.Convert(ready.Count + " سند آماده به ترتیب ثبت شود؟\n\n"
                    + string.Join("\n", ready.Select(d => "• " + clsAiDrafts.Title(d) + "  " + Money(d.Amount)))),
                    "تایید همه", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            List<string> done = new List<string>();
            string failure = null;
            busy = true;
            try
            {
                foreach (AiDraft draft in ready)
                {
                    string number = clsAiPosting.Post(this, draft, out failure);
                    if (number == null)
                    {
                        if (failure == null)
                            break;
                        failure = clsAiDrafts.Title(draft) + ": " + failure;
                        break;
                    }
                    done.Add(number);
                }
            }
            finally { busy = false; }
            if (done.Count > 0)
            {
                AppendChat("تایید همه", clsDigits.Convert("✓ ثبت شد:\n" + string.Join("\n", done.Select(x => "• " + x))), AiTone.Success);
                SetStatus(done.Count + " سند ثبت شد" + (done.Count < ready.Count ? "؛ بقیه ثبت نشد." : "."), false);
            }
            if (failure != null)
            {
                AppendChat("تایید همه", clsDigits.Convert("✗ ثبت نشد: " + failure), AiTone.Error);
                SetStatus("ثبت نشد: " + failure, true);
            }
            ReloadDrafts(0L);
        }

        /// <summary>
        /// The form is created before permission is checked and disposed if access is denied. The
        /// status reminds the user to delete this draft after saving in the form, so it is not
        /// posted twice.
        /// </summary>
        private void OpenInForm()
        {
            if (current == null)
                return;
            Form form = clsAiPosting.OpenInForm(current);
            if (form == null)
                return;
            if (!clsAccess.Demand(clsAiPosting.Feature(current.Action), this))
            {
                form.Dispose();
                return;
            }
            form.Show();
            SetStatus("سند در فرم باز شد؛ بعد از ذخیره در فرم، این سند موقت را «حذف» کنید تا دوباره ثبت نشود.", false);
        }

        /// <summary>
        /// Asks for confirmation, closes the draft record through clsAiDrafts.Close and reloads the
        /// list with the first draft selected.
        /// </summary>
        private void DeleteCurrent()
        {
            if (current == null)
                return;
            if (AppMessageBox.Show(this, clsDigits.Convert("سند موقت «" + clsAiDrafts.Title(current) + "» حذف شود؟"),
                    "حذف سند موقت", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            clsAiDrafts.Close(current.Id, 3, "حذف", 1, 0);
            ReloadDrafts(0L);
        }

        /// <summary>
        /// Converts the text through clsAiMatch.Latin, strips the ASCII comma and two Arabic-script
        /// separators, and parses with invariant culture. Anything unparsable, zero or negative
        /// yields 0, so "1,250,000" gives 1250000 and "-5" gives 0.
        /// </summary>
        private static decimal Parse(object value)
        {
            decimal result;
            return decimal.TryParse(clsAiMatch.Latin(Convert.ToString(value)).Replace(",", "").Replace("،", "").Replace("٬", "").Trim(),
                       NumberStyles.Any, CultureInfo.InvariantCulture, out result) && result > 0
                ? result : 0;
        }

        /// <summary>
        /// Formats with thousands separators and up to two decimals, then converts digits; 1500.5
        /// becomes "1,500.5" before conversion.
        /// </summary>
        private static string Money(decimal d)
        {
            return clsDigits.Convert(d.ToString("#,0.##", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// ردیف فیلدها: هر فیلد اسم بالای جعبه دارد و عرض اضافه با وزن بین فیلدها تقسیم می‌شود؛
        /// ترتیب راست به چپ فارسی نگه داشته می‌شود.
        /// </summary>
        private sealed class FieldRow
        {
            /// <summary>فاصله بین فیلدها.</summary>
            private const int Gap = 10;

            /// <summary>
            /// The row's container, which the host docks itself.
            /// </summary>
            public readonly Panel Panel;
            private readonly List<Field> fields = new List<Field>();

            public FieldRow(int height)
            {
                Panel = new Panel { Height = height, BackColor = Color.White };
                Panel.Resize += delegate { Arrange(); };
            }

            /// <summary>
            /// Adds a caption and its input to the row. Text boxes and combos get a framed
            /// decoration at least 60 px wide, and other controls are positioned directly in
            /// Arrange. A width of 0 with weight 1 means the field lives entirely on spare width.
            /// </summary>
            public void Add(string caption, Control input, int width, float weight)
            {
                Label label = new Label
                {
                    Text = caption, AutoSize = false, BackColor = Color.Transparent,
                    Font = CheckFormKit.Regular(8.75F), ForeColor = Color.FromArgb(75, 85, 99),
                    RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleLeft,
                };
                Panel.Controls.Add(label);
                Panel.Controls.Add(input);
                if (input is TextBoxBase || input is ComboBox)
                    FieldStyler.DecorateFramed(input, new Rectangle(0, 20, Math.Max(60, width), 38), 38);
                fields.Add(new Field { Caption = label, Input = input, Width = width, Weight = weight });
            }

            /// <summary>
            /// The input must have been added with Add, or First throws; hiding a field removes it
            /// and its caption from the layout, so the remaining fields share its width.
            /// </summary>
            public void Show(Control input, bool shown)
            {
                Field field = fields.First(x => ReferenceEquals(x.Input, input));
                field.Shown = shown;
                field.Caption.Visible = field.Input.Visible = shown;
                Arrange();
            }

            /// <summary>
            /// Fields go from the right edge leftwards in the order they were added, and spare
            /// width is split by weight. Take a 600 px money row: fixed widths 120 + 120 + 0 + 110
            /// plus three 10 px gaps make 380, so the settlement bar receives all 220 spare pixels.
            /// Truncating each share can leave a few pixels unused on the left.
            /// </summary>
            private void Arrange()
            {
                List<Field> shown = fields.Where(f => f.Shown).ToList();
                // Skipped until the panel has a width, such as before its first layout, or when
                // every field is hidden.
                if (shown.Count == 0 || Panel.Width <= 0)
                    return;
                int widths = shown.Sum(f => f.Width) + Gap * (shown.Count - 1);
                float weights = shown.Sum(f => f.Weight);
                int extra = Math.Max(0, Panel.Width - widths);
                int x = Panel.Width;
                foreach (Field field in shown)
                {
                    int width = field.Width + (weights > 0 ? (int)(extra * field.Weight / weights) : 0);
                    x -= width;
                    field.Caption.SetBounds(x, 0, width, 18);
                    Rectangle frame = new Rectangle(x, 20, width, 38);
                    if (field.Input is TextBoxBase || field.Input is ComboBox)
                        FieldStyler.SetFrame(field.Input, frame);
                    else
                        field.Input.Bounds = frame;
                    x -= Gap;
                }
                Panel.Invalidate();
            }

            /// <summary>
            /// One field of a row: its caption, input, fixed width, weight for spare width, and
            /// whether it is currently laid out.
            /// </summary>
            private sealed class Field
            {
                public Label Caption;
                public Control Input;
                public int Width;
                public float Weight;
                public bool Shown = true;
            }
        }

        private static class NativeMethods
        {
            /// <summary>
            /// Unicode SendMessage with a string lParam, used by CueBanner to set the text box
            /// hint.
            /// </summary>
            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);
        }
    }
}
