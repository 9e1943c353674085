/*
 * Reads a bank deposit or payment slip image, fills an editable draft row from what was
 * recognized, and returns it in Result when the user confirms. An image arrives from the
 * constructor path, drag and drop, the file dialog or the clipboard; Open copies it into the
 * picture box, runs clsBankSlip.Read on a worker thread, and hands the result to ShowResult.
 * ShowResult fills the fields, the grid, the person and bank matches, and the notes. Edits to
 * amount, unit, date, tracking, person or bank re-run RefreshDuplicate, which drives the warning
 * banner. The filling and settingRow flags keep change handlers from treating the form's own
 * writes as user edits. Confirm validates the fields, asks about duplicates, stores learned
 * corrections and keys, and closes with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Classes.BankSlip;
using Norrora.Forms;
using ObvaVo.Windows.Forms;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;

namespace BellaVan.Forms
{
    /// <summary>Read a bank deposit-slip/receipt image (OCR) in a payment or receipt document, then fill in the row.</summary>
    internal sealed class frmBankSlipImport : frmJaltelin
    {
        /// <summary>
        /// True for a receipt, where money comes into our account; false for a payment out of it.
        /// It flips labels, the accent colour, and which slip side (source or dest) is treated as
        /// the other party.
        /// </summary>
        private readonly bool receipt;
        /// <summary>
        /// Counterpart already fixed by the calling document; any value above zero locks the person
        /// combo to it.
        /// </summary>
        private readonly long formPersonId;
        /// <summary>
        /// Used only to build a placeholder entry when formPersonId is missing from the loaded
        /// person list.
        /// </summary>
        private readonly string formPersonName;
        /// <summary>
        /// Keys of rows already in the open document, each as a normalized code, a bar and the
        /// amount. RefreshDuplicate checks these to set inForm.
        /// </summary>
        private readonly ICollection<string> formKeys;
        private readonly Color accent;
        /// <summary>
        /// Optional data about who sent the slip image. When present, it preselects the person and
        /// is updated in the inbox on confirm.
        /// </summary>
        private readonly SlipHint hint;
        /// <summary>
        /// Set only by Confirm, just before the form closes with OK; it stays null on cancel.
        /// </summary>
        public BankSlipDraft Result;

        public frmBankSlipImport(string path, bool receipt, long formPersonId, string formPersonName, ICollection<string> formKeys)
            : this(path, receipt, formPersonId, formPersonName, formKeys, null) { }

        /// <summary>
        /// Null name and key arguments become empty values, so later code never null-checks them.
        /// Layout is built here, but field placement waits for OnLoad, when card widths are known.
        /// </summary>
        public frmBankSlipImport(string path, bool receipt, long formPersonId, string formPersonName, ICollection<string> formKeys, SlipHint hint)
        {
            this.hint = hint;
            this.receipt = receipt;
            this.formPersonId = formPersonId;
            this.formPersonName = formPersonName ?? "";
            this.formKeys = formKeys ?? new List<string>();
            imagePath = path;
            // Green accent for receipts and orange for payments; it is passed to the header and to
            // every card.
            accent = receipt ? Color.FromArgb(22, 163, 74) : Color.FromArgb(234, 88, 12);

            ModernFields = false;
            KeyPreview = true;
            Text = "خواندن فیش بانکی";
            var work = Screen.PrimaryScreen.WorkingArea;
            // The client size is clamped to the screen working area, so on a 1024-wide screen the
            // width becomes 1004 instead of 1180.
            ClientSize = new Size(Math.Min(1180, work.Width - 20), Math.Min(800, work.Height - 60));
            MinimumSize = new Size(Math.Min(1020, work.Width - 20), Math.Min(680, work.Height - 60));
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            RightToLeft = RightToLeft.Yes;
            AllowDrop = true;
            BuildLayout();
            FormStyler.StyleShell(this);

            // A drop is offered as Copy only when the first dropped file passes clsOcr.IsImage;
            // other files show the no-drop cursor.
            DragEnter += (s, e) => e.Effect = DroppedFile(e.Data) != null ? DragDropEffects.Copy : DragDropEffects.None;
            DragDrop += (s, e) => { var f = DroppedFile(e.Data); if (f != null) Open(f); };
            // Removes a pasted clipboard image file when the form closes.
            FormClosed += (s, e) => DeleteTemp();
        }

        #region layout

        // مراحل چپ به راست: تصویر فیش | خوانده\u200Cشده از فیش | واریز برای چه کسی؟ مبلغ و بانک

        private ObvaVo.Windows.Forms.MaskedTextBox mskDate;
        private TextBox txtTracking;
        private TextBox txtRow;
        private ComboBox cmbPerson;
        private ComboBox cmbBank;
        private TextBox txtAmount;
        private ComboBox cmbUnit;
        private CheckBox chkRemember;
        private Label lblMessage;
        private Label lblPayer;
        private Label lblMemory;
        private Label lblWords;
        private Label lblBankNote;
        private Label lblFile;
        private Label lblDrop;
        private Label lblBanner;
        private Label lblDetailSide;
        private Button btnConfirm, btnOpen, btnPaste, btnPickPerson, btnForget, btnClose;
        private Panel pnlBanner;
        private Panel cardImage, cardDetails;
        private SettingsCard cardPerson, cardMoney;
        private PictureBox picture;
        private DataGridView grid;
        private DocHeader header;
        private DocChip chipRead;

        private List<PersonOption> persons = new List<PersonOption>();
        private List<OwnBank> banks = new List<OwnBank>();
        private ReceiptOcr.ReceiptResult result;
        private SlipMatch personMatch;
        private SlipMatch bankMatch;
        private SlipDuplicate duplicate;
        /// <summary>
        /// Set by RefreshDuplicate when one of the slip's codes, paired with the current app
        /// amount, is already among formKeys.
        /// </summary>
        private bool inForm;                 // this exact draft is already in the open document
        /// <summary>
        /// Becomes true only after the user accepts an exact duplicate in frmTrackingDuplicates; it
        /// is copied into the draft and reset on each new read.
        /// </summary>
        private bool duplicateAcknowledged;
        private string imagePath;
        private string tempImage;
        /// <summary>
        /// Names the result field that txtTracking was filled from: "tracking" when the slip has
        /// one, otherwise "reference". Learn uses it to record a correction against the right
        /// field.
        /// </summary>
        private string trackingKey = "tracking";
        /// <summary>
        /// reading blocks a second Open while OCR runs; filling mutes change handlers during bulk
        /// writes; placed makes OnLoad place fields once; rowEdited stops RefreshRow from
        /// overwriting a description the user typed; settingRow marks RefreshRow's own write.
        /// </summary>
        private bool reading, filling, placed, rowEdited, settingRow;

        private static readonly Color DangerBack = Color.FromArgb(254, 226, 226);
        private static readonly Color GoodBack = Color.FromArgb(220, 252, 231);
        private static readonly Color NeutralBack = Color.FromArgb(241, 245, 249);

        /// <summary>
        /// Creates a fixed-size, transparent, right-to-left info label; callers give it bounds
        /// later through PlaceLabel.
        /// </summary>
        private static Label NewInfo(float size, Color ink)
        {
            return new Label { AutoSize = false, BackColor = Color.Transparent, ForeColor = ink, Font = CheckFormKit.Regular(size), RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.TopLeft };
        }

        /// <summary>
        /// Builds a searchable drop-down list; callers set TitleOf and DetailOf to decide how each
        /// item is shown.
        /// </summary>
        private frmCheckDeposit.SearchCombo NewSearchCombo(string hint)
        {
            return new frmCheckDeposit.SearchCombo { SearchHint = hint, DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
        }

        /// <summary>
        /// Builds every control and wires its events, but positions only docked containers. Fields
        /// inside the person and money cards are placed later by PlaceFields.
        /// </summary>
        private void BuildLayout()
        {
            // Starts the date mask with a two-digit century prefix already typed, so the user
            // enters only the rest.
            mskDate = new ObvaVo.Windows.Forms.MaskedTextBox { Masked = ObvaVo.Windows.Forms.Mask.Date, Text = "13" };
            // Leaving the date, the tracking code or the amount re-checks duplicates, because all
            // three take part in the lookup.
            mskDate.Leave += (s, e) => RefreshDuplicate();

            txtTracking = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 30 };
            clsDigits.MarkNumberBox(txtTracking);
            txtTracking.Leave += (s, e) => RefreshDuplicate();

            txtRow = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 200 };
            // Any change not made during filling or by RefreshRow counts as a user edit, and from
            // then on the automatic description is left alone.
            txtRow.TextChanged += (s, e) => { if (!filling && !settingRow) rowEdited = true; };

            header = new DocHeader("خواندن فیش بانکی", receipt ? "دریافت — واریز به حساب بانکی ما" : "پرداخت — از حساب بانکی ما", "\uE722", accent);
            header.AddDocField("تاریخ فیش", mskDate);
            header.AddField("کد پیگیری فیش", txtTracking, 230);
            header.AddField("شرح ردیف", txtRow, 0);
            chipRead = new DocChip();
            header.SetTrailing(chipRead, 0);

            lblBanner = new Label { Dock = DockStyle.Fill, RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleLeft, Font = CheckFormKit.Regular(9.25f), BackColor = Color.Transparent };
            pnlBanner = new Panel { Dock = DockStyle.Top, Height = 0, Visible = false, Padding = new Padding(22, 6, 22, 6) };
            pnlBanner.Controls.Add(lblBanner);

            cmbPerson = NewSearchCombo("جستجوی نام، کد یا موبایل شخص");
            ((frmCheckDeposit.SearchCombo)cmbPerson).TitleOf = o => o is PersonOption ? ((PersonOption)o).Name : Convert.ToString(o);
            ((frmCheckDeposit.SearchCombo)cmbPerson).DetailOf = o => o is PersonOption ? ((PersonOption)o).Detail : "";
            // Person changes made while filling are skipped; ShowResult calls the same refresh
            // steps itself once filling ends.
            cmbPerson.SelectedIndexChanged += (s, e) => { if (!filling) PersonChanged(); };
            lblPayer = NewInfo(9.25f, CheckFormKit.Ink);
            lblMemory = NewInfo(8.75f, CheckFormKit.Muted);

            chkRemember = new CheckBox { Text = "به یاد سپردن برای فیش\u200Cهای بعدی", Checked = true, AutoSize = false, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9f), ForeColor = CheckFormKit.Ink, BackColor = Color.Transparent };
            btnForget = CheckFormKit.NewButton("فراموش کردن این " + (receipt ? "واریزکننده" : "گیرنده"), false);
            btnForget.Click += (s, e) => ForgetPayer();
            // Hidden until ShowMemory finds a learned person match; it is placed and styled later.
            btnForget.Visible = false;

            cardPerson = CheckFormKit.FieldCard(receipt ? "واریز برای چه کسی؟" : "پرداخت به چه کسی؟", accent);

            txtAmount = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 24, Font = CheckFormKit.Bold(13f) };
            CheckFormKit.MoneyInput(txtAmount);
            txtAmount.TextChanged += (s, e) => ShowWords();
            txtAmount.Leave += (s, e) => RefreshDuplicate();
            cmbUnit = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            cmbUnit.Items.AddRange(new object[] { "ریال", "تومان (÷۱۰)" });
            // The initial unit comes from the shared clsBankSlip.AppInToman setting, and changing
            // the combo writes it back, so the choice carries over to the next slip.
            cmbUnit.SelectedIndex = clsBankSlip.AppInToman ? 1 : 0;
            // Changing the unit changes AppAmount, which feeds both the words label and the
            // duplicate keys, so both are refreshed.
            cmbUnit.SelectedIndexChanged += (s, e) => { clsBankSlip.AppInToman = cmbUnit.SelectedIndex == 1; ShowWords(); RefreshDuplicate(); };
            lblWords = NewInfo(9f, CheckFormKit.Muted);

            cmbBank = NewSearchCombo("جستجوی نام بانک یا شماره حساب");
            ((frmCheckDeposit.SearchCombo)cmbBank).TitleOf = o => o is OwnBank ? ((OwnBank)o).Name : Convert.ToString(o);
            ((frmCheckDeposit.SearchCombo)cmbBank).DetailOf = o => o is OwnBank && ((OwnBank)o).Jari.Length > 0 ? "حساب " + ((OwnBank)o).Jari : "";
            // A manual bank choice clears the note about how the bank was matched, then re-checks
            // duplicates.
            cmbBank.SelectedIndexChanged += (s, e) => { if (!filling) { lblBankNote.Text = ""; RefreshDuplicate(); } };
            lblBankNote = NewInfo(8.75f, CheckFormKit.Muted);

            cardMoney = CheckFormKit.FieldCard("مبلغ و حساب بانکی ما", accent);

            lblFile = new Label();
            cardImage = CheckFormKit.Card("تصویر فیش", lblFile, accent);
            picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.White, Cursor = Cursors.Hand };
            picture.DoubleClick += (s, e) => ViewImage();
            lblDrop = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, ForeColor = CheckFormKit.Muted, Font = CheckFormKit.Regular(11f), Cursor = Cursors.Hand, BackColor = Color.White,
                Text = "تصویر فیش را این\u200Cجا بکشید و رها کنید" + Environment.NewLine + "یا کلیک کنید و فایل را انتخاب کنید" + Environment.NewLine + Environment.NewLine + "Ctrl+V: چسباندن عکسِ کپی\u200Cشده" };
            lblDrop.Click += (s, e) => PickFile();
            var imgBody = CheckFormKit.CardBody(cardImage);
            imgBody.Controls.Add(picture);
            imgBody.Controls.Add(lblDrop);
            // The drop prompt covers the picture until Open loads an image and hides it.
            lblDrop.BringToFront();

            lblDetailSide = new Label();
            cardDetails = CheckFormKit.Card("خوانده\u200Cشده از فیش", lblDetailSide, accent);
            grid = CheckFormKit.Grid();
            grid.TabStop = false;                // read-only; must not steal a Tab stop from a data-entry field
            CheckFormKit.AddColumn(grid, "clmTitle", "عنوان", 150);
            CheckFormKit.AddColumn(grid, "clmValue", "مقدار", 300).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grid, "clmConf", "اطمینان", 90);
            CheckFormKit.CardBody(cardDetails).Controls.Add(grid);

            var colImage = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 2, BackColor = CheckFormKit.PageBack, Padding = new Padding(0) };
            colImage.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            colImage.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            // The recognized-fields grid gets a fixed 172-pixel row under the image; the image
            // card takes the rest of the height.
            colImage.RowStyles.Add(new RowStyle(SizeType.Absolute, 172));
            colImage.Controls.Add(cardImage, 0, 0);
            colImage.Controls.Add(cardDetails, 0, 1);

            var colPerson = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 3, BackColor = CheckFormKit.PageBack, Padding = new Padding(0, 0, 0, 0) };
            colPerson.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // Fixed heights for the person card (254) and the money card (238) match the vertical
            // offsets that PlaceFields uses inside them.
            colPerson.RowStyles.Add(new RowStyle(SizeType.Absolute, 254));
            colPerson.RowStyles.Add(new RowStyle(SizeType.Absolute, 238));
            colPerson.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            colPerson.Controls.Add(cardPerson, 0, 0);
            colPerson.Controls.Add(cardMoney, 0, 1);

            var grids = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1, BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes, Padding = new Padding(14, 2, 14, 0) };
            // With RightToLeft on, column 0 (the 500-pixel person and money column) sits on the
            // right, and the image column fills the rest.
            grids.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 500));
            grids.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            grids.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            grids.Controls.Add(colPerson, 0, 0);
            grids.Controls.Add(colImage, 1, 0);
            colPerson.Margin = new Padding(0, 0, 10, 0);
            colImage.Margin = new Padding(10, 0, 0, 0);

            lblMessage = new Label();
            btnConfirm = CheckFormKit.NewButton("تایید و انتقال به سند" + Environment.NewLine + "(F2)", true);
            btnConfirm.Name = "btnSlipConfirm";
            btnConfirm.Width = 150;
            // Stays disabled until an image has been read, or has failed to read.
            btnConfirm.Enabled = false;
            btnConfirm.Click += (s, e) => Confirm();
            btnOpen = CheckFormKit.NewButton("انتخاب تصویر دیگر" + Environment.NewLine + "(F3)", false);
            btnOpen.Name = "btnSlipOpen";
            btnOpen.Width = 150;
            btnOpen.Click += (s, e) => PickFile();
            btnPaste = CheckFormKit.NewButton("چسباندن تصویر" + Environment.NewLine + "(Ctrl+V)", false);
            btnPaste.Name = "btnSlipPaste";
            btnPaste.Width = 150;
            btnPaste.Click += (s, e) => PasteImage();
            btnPickPerson = CheckFormKit.NewButton("انتخاب شخصِ واریز" + Environment.NewLine + "(F4)", false);
            btnPickPerson.Name = "btnSlipPerson";
            btnPickPerson.Width = 150;
            btnPickPerson.Click += (s, e) => OpenPersonList();
            btnClose = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false);
            btnClose.Name = "btnSlipClose";
            btnClose.Width = 150;
            btnClose.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            var footer = CheckFormKit.Footer(lblMessage, new[] { btnClose, btnConfirm, btnOpen, btnPaste, btnPickPerson });

            // Docked controls are added fill-first, so the later top- and bottom-docked header,
            // banner and footer claim their edges before the grid area fills what remains.
            Controls.Add(grids);
            Controls.Add(footer);
            Controls.Add(pnlBanner);
            Controls.Add(header);
            header.MakeFirstInTabOrder();
            // Hands the footer buttons to clsDocActions and adds the resulting control to the
            // header.
            clsDocActions.AttachFooter(this, footer, btnClose, new[] { btnConfirm, btnOpen, btnPaste, btnPickPerson, btnForget }).AddTo(header);
        }

        /// <summary>
        /// Lays out the person and money cards with absolute coordinates measured from their
        /// current widths, so it must run after a layout pass. Each field takes a 20-pixel caption
        /// plus a 38-pixel box starting at top.
        /// </summary>
        private void PlaceFields()
        {
            AnchorStyles full = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            AnchorStyles fixedLeft = AnchorStyles.Top | AnchorStyles.Left;
            int top = 44;
            int width = cardPerson.Width - 32;
            CheckFormKit.PlaceField(cardPerson, receipt ? "شخصی که واریز برای اوست (طرف حساب سند)" : "شخصی که پرداخت به اوست (طرف حساب سند)", cmbPerson, 16, width, top, full);
            // 44 + 20 + 38 + 8 = 110: the payer label starts just under the person combo. The
            // memory note goes at 156 and the forget button row at 206.
            int below = top + 20 + 38 + 8;
            PlaceLabel(cardPerson, lblPayer, 16, width, below, 42, full);
            below += 46;
            PlaceLabel(cardPerson, lblMemory, 16, width, below, 46, full);
            below += 50;
            btnForget.Parent = cardPerson;
            btnForget.SetBounds(16, below - 3, 190, 30);
            btnForget.Anchor = fixedLeft;
            chkRemember.Parent = cardPerson;
            // Starts at 214 = 16 + 190 + 8, just after the 190-wide forget button, and fills the
            // remaining width.
            chkRemember.SetBounds(214, below, width - 190 - 8, 24);
            chkRemember.Anchor = full;

            int mw = cardMoney.Width - 32;
            int unitW = 190;
            int amtW = mw - unitW - 8;
            // The amount box sits to the right of the 190-wide unit combo; both start at the same
            // top.
            CheckFormKit.PlaceField(cardMoney, receipt ? "مبلغ فیش (ریال)" : "مبلغ فیش (ریال)", txtAmount, 16 + unitW + 8, amtW, top, full);
            CheckFormKit.PlaceField(cardMoney, "واحد مبلغ در برنامه", cmbUnit, 16, unitW, top, fixedLeft);
            // 44 + 20 + 38 + 4 = 106 for the words label; the bank field follows 28 pixels lower,
            // at 134.
            int below2 = top + 20 + 38 + 4;
            PlaceLabel(cardMoney, lblWords, 16, mw, below2, 22, full);
            int bankTop = below2 + 28;
            CheckFormKit.PlaceField(cardMoney, receipt ? "به حساب بانکی ما" : "از حساب بانکی ما", cmbBank, 16, mw, bankTop, full);
            PlaceLabel(cardMoney, lblBankNote, 16, mw, bankTop + 20 + 38 + 4, 22, full);

            // Sets the tab order inside the cards: person, remember, amount, unit, bank.
            cmbPerson.TabIndex = 0;
            chkRemember.TabIndex = 1;
            txtAmount.TabIndex = 2;
            cmbUnit.TabIndex = 3;
            cmbBank.TabIndex = 4;
        }
        #endregion

        private static void PlaceLabel(Control parent, Label label, int x, int width, int top, int height, AnchorStyles anchor)
        {
            label.Parent = parent;
            label.SetBounds(x, top, width, height);
            label.Anchor = anchor;
        }

        /// <summary>
        /// Runs PerformLayout before PlaceFields so the cards already have their docked widths.
        /// LoadLists fills the combos once.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                placed = true;
                PerformLayout();
                PlaceFields();
                LoadLists();
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// Restyles the forget button as a red-outlined white button; OnShown calls it after the
        /// form and its theme are shown.
        /// </summary>
        private void StyleForgetButton()
        {
            btnForget.Image = null;
            btnForget.FlatStyle = FlatStyle.Flat;
            btnForget.BackColor = Color.White;
            btnForget.ForeColor = CheckFormKit.Danger;
            btnForget.FlatAppearance.BorderColor = Color.FromArgb(252, 165, 165);
            btnForget.FlatAppearance.MouseOverBackColor = DangerBack;
            btnForget.TextImageRelation = TextImageRelation.Overlay;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            StyleForgetButton();
            // Starts loading the reader ahead of the first Open so the first read waits less.
            clsBankSlip.Warm();   // start loading the reader while the person decides which image to pick
            if (!string.IsNullOrEmpty(imagePath))
                Open(imagePath);
            else
                lblMessage.Text = "تصویر فیش را بکشید و این\u200Cجا رها کنید، یا Ctrl+V و F3.";
        }

        #region lists

        /// <summary>
        /// Runs with filling set, so filling the combos does not trigger PersonChanged or the bank
        /// note reset.
        /// </summary>
        private void LoadLists()
        {
            filling = true;
            try
            {
                persons = clsBankSlip.Persons();
                // If the document's party is not in the loaded list, a placeholder with its id and
                // name goes to the top, so First below always finds it.
                if (formPersonId > 0 && !persons.Any(p => p.Id == formPersonId))
                    persons.Insert(0, new PersonOption { Id = formPersonId, Name = formPersonName });
                cmbPerson.Items.Clear();
                foreach (PersonOption p in persons) cmbPerson.Items.Add(p);
                if (formPersonId > 0)
                {
                    cmbPerson.SelectedItem = persons.First(p => p.Id == formPersonId);
                    cmbPerson.Enabled = false;           // the party is fixed by the document
                }
                else cmbPerson.SelectedIndex = -1;

                banks = clsBankSlip.OwnBanks();
                cmbBank.Items.Clear();
                foreach (OwnBank b in banks) cmbBank.Items.Add(b);
                // With no own bank accounts there is nothing to choose; the note stays in red, and
                // Confirm later stops on the missing bank.
                if (banks.Count == 0)
                {
                    lblBankNote.ForeColor = CheckFormKit.Danger;
                    lblBankNote.Text = "حساب بانکی (بانک\u200Cهای خودمان) تعریف نشده است.";
                }
            }
            finally { filling = false; }
        }
        #endregion

        #region receipt function keys

        /// <summary>Reads the receipt-function shortcut set; falls back to the fixed keys.</summary>
        private Keys KeyOf(string id, Keys fallback)
        {
            try
            {
                foreach (clsShortcutKeys.Item item in clsShortcutKeys.ForForm(GetType()))
                    if (item.Id == id) return clsShortcutKeys.Get(item);
            }
            catch (Exception) { }
            return fallback;
        }

        // Ctrl+V pastes a slip image unless a text field has the focus.
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+V goes to PasteImage only when the focused control is not a text box. The
            // type-name test also covers text boxes that do not derive from TextBoxBase, such as
            // the date mask.
            if (keyData == (Keys.V | Keys.Control))
            {
                Control active = ActiveControl;
                if (!(active is TextBoxBase) && !(active != null && active.GetType().Name.IndexOf("TextBox", StringComparison.Ordinal) >= 0))
                {
                    PasteImage();
                    return true;
                }
            }
            // Shortcut keys are looked up again on every key press, so changes to the configured
            // set apply without reopening the form.
            if (keyData == KeyOf("bankSlip.confirm", Keys.F2))
            {
                // The key is swallowed even while confirm is disabled, so it does not reach
                // another control.
                if (btnConfirm.Enabled) Confirm();
                return true;
            }
            if (keyData == KeyOf("bankSlip.open", Keys.F3)) { PickFile(); return true; }
            if (keyData == KeyOf("bankSlip.person", Keys.F4)) { OpenPersonList(); return true; }
            // plain TextBoxes move with Enter; the multi-line narration keeps its own Enter
            if (keyData == Keys.Return && ActiveControl is TextBox && !((TextBox)ActiveControl).Multiline)
            {
                // Moves focus forward and wraps, as Tab would, and the Enter key is not passed on.
                SelectNextControl(ActiveControl, true, true, true, true);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void OpenPersonList()
        {
            // Does nothing when the document has fixed the person.
            if (!cmbPerson.Enabled) return;
            cmbPerson.Focus();
            ((frmCheckDeposit.SearchCombo)cmbPerson).ShowPopup("");
        }
        #endregion

        #region image

        /// <summary>
        /// Returns the first dropped path only if it is an image; a drop of several files looks
        /// only at the first.
        /// </summary>
        private static string DroppedFile(IDataObject data)
        {
            if (data == null || !data.GetDataPresent(DataFormats.FileDrop)) return null;
            var files = data.GetData(DataFormats.FileDrop) as string[];
            return files != null && files.Length > 0 && clsOcr.IsImage(files[0]) ? files[0] : null;
        }

        private void PickFile()
        {
            using (var dlg = new OpenFileDialog { Title = "تصویر فیش بانکی", Filter = "تصویر|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff" })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    Open(dlg.FileName);
            }
        }

        /// <summary>
        /// Tries a copied image file first, then raw image data. Raw data is saved as a PNG under a
        /// new unique temp name and opened like any other file.
        /// </summary>
        private void PasteImage()
        {
            try
            {
                if (Clipboard.ContainsFileDropList())
                {
                    // Takes the first image among the copied files, skipping files that are not
                    // images.
                    string file = Clipboard.GetFileDropList().Cast<string>().FirstOrDefault(clsOcr.IsImage);
                    if (file != null) { Open(file); return; }
                }
                if (!Clipboard.ContainsImage())
                {
                    lblMessage.Text = "در حافظه تصویری نیست؛ عکس فیش را کپی کنید و دوباره Ctrl+V بزنید.";
                    return;
                }
                using (Image copy = Clipboard.GetImage())
                {
                    // Removes the previous pasted temp file before a new one replaces the
                    // tempImage reference.
                    DeleteTemp();
                    tempImage = Path.Combine(Path.GetTempPath(), "ihesab_slip_" + Guid.NewGuid().ToString("N") + ".png");
                    copy.Save(tempImage, System.Drawing.Imaging.ImageFormat.Png);
                }
                Open(tempImage);
            }
            catch (Exception ex) { lblMessage.Text = "تصویر از حافظه خوانده نشد: " + ex.Message; }
        }

        private void DeleteTemp()
        {
            // Deletes the temp file only when it is not the current imagePath; errors are ignored.
            try { if (tempImage != null && File.Exists(tempImage) && tempImage != imagePath) File.Delete(tempImage); }
            catch (Exception) { }
        }

        /// <summary>
        /// Shows the current bitmap maximized on black; a click or Esc closes it.
        /// </summary>
        private void ViewImage()
        {
            if (picture.Image == null) return;
            using (var viewer = new Form { Text = "تصویر فیش", WindowState = FormWindowState.Maximized, BackColor = Color.Black, KeyPreview = true, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent })
            {
                var box = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, Image = picture.Image, Cursor = Cursors.Hand };
                box.Click += (s, e) => viewer.Close();
                viewer.KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) viewer.Close(); };
                viewer.Controls.Add(box);
                viewer.ShowDialog(this);
                // Detaches the shared bitmap before the viewer is disposed, since it still belongs
                // to the main picture box.
                box.Image = null;
            }
        }
        #endregion

        #region read

        /// <summary>
        /// Async entry for every image source. It checks the reader, shows a copy of the image,
        /// awaits OCR on a worker thread, then returns to the UI thread for ShowResult. While
        /// reading is true, further calls are ignored.
        /// </summary>
        private async void Open(string path)
        {
            if (reading) return;
            // A non-null reason means the reader cannot run. It is shown both in the footer and in
            // a message box, and the image is not loaded.
            string cannot = clsBankSlip.NotReadyReason();
            if (cannot != null)
            {
                lblMessage.Text = cannot;
                AppMessageBox.Show(this, cannot, "خواندن فیش", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            imagePath = path;
            reading = true;
            btnConfirm.Enabled = false;
            UseWaitCursor = true;

            try
            {
                Image old = picture.Image;
                using (var view = File.OpenRead(path))
                using (Image img = Image.FromStream(view))
                    picture.Image = new Bitmap(img);     // keep the disk file free for OCR and deletion
                // The previous bitmap is disposed only after the new one is showing, so the
                // picture box never holds a disposed image.
                if (old != null) old.Dispose();
                lblDrop.Visible = false;
                lblFile.Text = Path.GetFileName(path) + "   •   دابل\u200Cکلیک: نمایش بزرگ";
            }
            catch (Exception ex)
            {
                // A file that cannot be decoded clears the busy state and keeps the old image and
                // the old result.
                reading = false;
                UseWaitCursor = false;
                lblMessage.Text = "تصویر باز نشد: " + ex.Message;
                return;
            }

            lblMessage.ForeColor = CheckFormKit.Muted;
            lblMessage.Text = "در حال خواندن فیش… (بار اول چند ثانیه بیشتر طول می\u200Cکشد)";

            ReceiptOcr.ReceiptResult r = null;
            Exception failure = null;
            try { r = await Task.Run(() => clsBankSlip.Read(path)); }
            catch (Exception ex) { failure = ex is AggregateException && ex.InnerException != null ? ex.InnerException : ex; }
            reading = false;
            UseWaitCursor = false;
            // The user can close the form while OCR runs; after the await, nothing is written to a
            // disposed form.
            if (IsDisposed) return;

            if (failure != null)
            {
                clsErrorLog.Write(failure, "خواندن فیش بانکی");
                lblMessage.ForeColor = CheckFormKit.Danger;
                lblMessage.Text = "خواندن فیش ناموفق بود: " + failure.Message;
                // After a failed read the button is still enabled, so the user can enter the
                // values by hand. The earlier result, if any, stays in place.
                btnConfirm.Enabled = true;
                return;
            }
            ShowResult(r);
        }

        /// <summary>
        /// Applies one read: it resets the per-slip flags, writes the fields with filling set, then
        /// runs the refresh steps once in a fixed order. RefreshDuplicate needs the final amount,
        /// date, person and bank, so it comes last.
        /// </summary>
        private void ShowResult(ReceiptOcr.ReceiptResult r)
        {
            result = r;
            rowEdited = false;
            duplicateAcknowledged = false;
            filling = true;
            try
            {
                // The amount is written as plain invariant digits, for example 1250000; Rial later
                // takes the digits back out, whatever the display format.
                txtAmount.Text = r.AmountRial.HasValue ? r.AmountRial.Value.ToString(CultureInfo.InvariantCulture) : "";
                DateTime? when = clsBankSlip.SlipDate(r.Get("date"));
                // When the slip's date cannot be read, the app's default input date is used
                // instead.
                mskDate.Text = (when ?? clsPublic.DefaultInputDate).ToShortDateString();
                trackingKey = r.Get("tracking").Length > 0 ? "tracking" : "reference";
                txtTracking.Text = clsDigits.Convert(r.Get(trackingKey));

                personMatch = clsBankSlip.MatchPerson(r, receipt);
                // The client who messaged us already told us whose deposit this is.
                if (formPersonId <= 0)
                {
                    // The sender hint's person wins over the slip-based match. With neither, the
                    // combo is cleared and the user must choose.
                    long wanted = hint != null && hint.PersonId.HasValue ? hint.PersonId.Value : (personMatch != null ? personMatch.Id : 0);
                    PersonOption found = wanted > 0 ? persons.FirstOrDefault(p => p.Id == wanted) : null;
                    if (found != null) cmbPerson.SelectedItem = found;
                    else cmbPerson.SelectedIndex = -1;
                }

                bankMatch = clsBankSlip.MatchOwnBank(r, receipt, banks);
                // Cleared first, so a bank from the previous slip never stays selected when the
                // new slip has no match.
                cmbBank.SelectedIndex = -1;
                if (bankMatch != null)
                {
                    int index = banks.FindIndex(b => b.BankId == bankMatch.Id);
                    if (index >= 0) cmbBank.SelectedIndex = index;
                    // Green for a learned or number-based bank match, muted otherwise. A learned
                    // match names the key it came through.
                    lblBankNote.ForeColor = bankMatch.Source == "learned" || bankMatch.Source == "number" ? CheckFormKit.Success : CheckFormKit.Muted;
                    lblBankNote.Text = bankMatch.Source == "learned" ? "✓ از حافظه (" + bankMatch.Via + ")" : bankMatch.SourceTitle;
                }
                else
                {
                    lblBankNote.ForeColor = CheckFormKit.WarnInk;
                    lblBankNote.Text = banks.Count == 0 ? "حساب بانکی تعریف نشده است" : "حساب ما روی فیش پیدا نشد؛ از لیست انتخاب کنید (برای دفعه\u200Cی بعد یاد گرفته می\u200Cشود)";
                }

                FillGrid(r);
                // Confidence is rounded to a whole percent: 0.847 gives 85, which is green. 60 to
                // 84 is warning colours, and anything lower is red.
                int conf = (int)Math.Round(r.Confidence * 100);
                chipRead.SetText("اطمینان خواندن " + conf + " درصد", conf >= 85 ? GoodBack : conf >= 60 ? CheckFormKit.WarnBack : DangerBack, conf >= 85 ? CheckFormKit.Success : conf >= 60 ? CheckFormKit.WarnInk : CheckFormKit.Danger);
                lblMessage.ForeColor = CheckFormKit.Muted;
                lblMessage.Text = clsDigits.Convert(r.IsReceipt ? "خوانده شد در " + (r.Milliseconds / 1000.0).ToString("0.0", CultureInfo.InvariantCulture) + " ثانیه؛ هر مورد را با تصویر مقایسه کنید." : "این تصویر خوب خوانده نشد؛ مقدارها را خودتان وارد کنید.");
            }
            finally { filling = false; }

            ShowWords();
            ShowMemory();
            RefreshRow();
            RefreshDuplicate();
            btnConfirm.Enabled = true;
            // Focus goes to the first thing still missing: the amount, then the person list (if
            // not fixed), then the bank, and otherwise the date.
            if (txtAmount.Text.Length == 0) txtAmount.Focus();
            else if (SelectedPerson() == null && cmbPerson.Enabled) OpenPersonList();
            else if (cmbBank.SelectedIndex < 0) cmbBank.Focus();
            else mskDate.Focus();
        }

        /// <summary>
        /// Lists the recognized fields in the fixed FieldOrder and skips empty ones. Each row shows
        /// the field title (or the raw name), the value and a coloured confidence cell.
        /// </summary>
        private void FillGrid(ReceiptOcr.ReceiptResult r)
        {
            grid.Rows.Clear();
            foreach (string name in ReceiptOcr.ReceiptResult.FieldOrder)
            {
                ReceiptOcr.ReceiptField f;
                if (!r.Fields.TryGetValue(name, out f) || f.Value.Length == 0) continue;
                string title;
                ReceiptOcr.ReceiptResult.FieldTitles.TryGetValue(name, out title);
                string value = f.Value;
                long asLong;
                // Numeric amount and fee values get thousands separators, so 1250000 shows as
                // 1,250,000; other values are shown unchanged.
                if ((name == "amount" || name == "fee") && long.TryParse(value, out asLong))
                    value = asLong.ToString("#,0", CultureInfo.InvariantCulture);
                int conf = (int)Math.Round(f.Confidence * 100);
                int row = grid.Rows.Add(title ?? name, clsDigits.Convert(value), clsDigits.Convert(conf + "٪"));
                DataGridViewCell c = grid.Rows[row].Cells["clmConf"];
                c.Style.BackColor = conf >= 85 ? GoodBack : conf >= 60 ? CheckFormKit.WarnBack : DangerBack;
                c.Style.ForeColor = conf >= 85 ? CheckFormKit.Success : conf >= 60 ? CheckFormKit.WarnInk : CheckFormKit.Danger;
                c.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            grid.ClearSelection();
            // Leaves no selected or current cell, so the read-only grid does not look as if it
            // were being edited.
            grid.CurrentCell = null;
            lblDetailSide.Text = clsDigits.Convert(r.KindTitle.Length > 0 ? "نوع: " + r.KindTitle : "");
        }
        #endregion

        #region who is whom

        private PersonOption SelectedPerson() { return cmbPerson.SelectedItem as PersonOption; }

        /// <summary>
        /// Runs only for user-made changes, since the handler skips this while filling is set.
        /// </summary>
        private void PersonChanged()
        {
            ShowMemory();
            RefreshRow();
            RefreshDuplicate();
        }

        /// <summary>
        /// Fills two labels. The payer label shows the sender hint, if any, and the name read from
        /// the slip. The memory note explains how the selected person relates to personMatch,
        /// coloured green, amber or muted.
        /// </summary>
        private void ShowMemory()
        {
            string who = receipt ? "واریزکننده" : "گیرنده";
            string seen = result == null ? "" : clsBankSlip.PayerText(result, receipt);
            string sender = hint == null ? ""
                : "ارسال\u200Cکننده: " + (hint.SenderText.Length > 0 ? hint.SenderText : "نامعلوم") + "  (" + hint.ChannelTitle + ")"
                + (hint.PersonId.HasValue && hint.PersonSource.Length > 0 ? " ← " + clsBankSlipInbox.PersonSourceTitle(hint.PersonSource) : "") + "\n";
            lblPayer.Text = clsDigits.Convert(sender + (seen.Length > 0 ? who + " روی فیش:   " + seen : "نام و شماره\u200Cی " + who + " روی این فیش خوانده نشد"));

            PersonOption picked = SelectedPerson();
            // A learned match is one remembered from an earlier confirmed slip; only then can the
            // forget button remove it.
            bool learned = personMatch != null && personMatch.Source == "learned";
            Color ink = CheckFormKit.Muted;
            string note;
            // Branch order matters. With no read there is only a prompt. With no match the user is
            // warned. A chosen person that differs from the match is a conflict. After those, the
            // note reports how the match was found.
            if (result == null)
                note = "بعد از خواندن فیش، " + who + " این\u200Cجا نشان داده می\u200Cشود.";
            else if (personMatch == null)
            {
                ink = CheckFormKit.WarnInk;
                note = picked == null ? "این " + who + " هنوز شناخته نشده؛ شخص را انتخاب کنید (F4) تا برای فیش\u200Cهای بعدی خودکار بیاید." : "این " + who + " هنوز شناخته نشده؛ با تایید، برای فیش\u200Cهای بعدی به نام «" + picked.Name + "» به یاد می\u200Cماند.";
            }
            else if (picked != null && picked.Id != personMatch.Id)
            {
                ink = CheckFormKit.WarnInk;
                note = (learned ? "حافظه می\u200Cگوید این " + who + " قبلاً برای «" : "پرونده\u200Cها می\u200Cگویند این " + who + " «") + personMatch.Name + "» بوده؛ شما «" + picked.Name + "» را انتخاب کرده\u200Cاید" + (chkRemember.Checked ? " و با تایید، حافظه اصلاح می\u200Cشود." : ".");
            }
            else if (learned)
            {
                ink = CheckFormKit.Success;
                note = "✓ به یاد مانده: این " + who + " (" + personMatch.Via + ") قبلاً " + (personMatch.Hits <= 1 ? "یک بار" : personMatch.Hits + " بار") + " برای «" + personMatch.Name + "» ثبت شده است.";
            }
            else
            {
                // A number-based match is shown as certain (green); a match on the name alone is
                // only a suggestion to check against the image.
                ink = personMatch.Source == "number" ? CheckFormKit.Success : CheckFormKit.WarnInk;
                note = personMatch.Source == "number" ? "✓ " + personMatch.Via + " با «" + personMatch.Name + "» یکی است." : "نامِ روی فیش با «" + personMatch.Name + "» یکی است؛ مطمئن نیست، با تصویر مقایسه کنید.";
            }
            lblMemory.ForeColor = ink;
            lblMemory.Text = clsDigits.Convert(note);
            btnForget.Visible = learned;
        }

        /// <summary>
        /// Removes the stored payer keys of the current slip after a Yes. It uses the same first
        /// argument 1 that Learn uses when it stores these keys against a person id.
        /// </summary>
        private void ForgetPayer()
        {
            if (result == null) return;
            List<string> keys = clsBankSlip.PayerKeys(result, receipt, banks);
            if (AppMessageBox.Show(this, "حافظه\u200Cی این " + (receipt ? "واریزکننده" : "گیرنده") + " پاک شود؟ فیش بعدی او دوباره از اول پرسیده می\u200Cشود.", "فراموش کردن", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            clsBankSlip.ForgetKeys(1, keys);
            // Clearing the match hides the forget button and changes the note to the unknown-payer
            // case.
            personMatch = null;
            ShowMemory();
        }
        #endregion

        #region row & amount

        /// <summary>
        /// Builds the row description from the read: the slip kind, then the description if longer
        /// than one character, then the other party's name. The name is left out when it already
        /// matches the chosen person.
        /// </summary>
        private void RefreshRow()
        {
            // Once the user has typed in the description, later person changes or reads leave it
            // alone, until ShowResult resets rowEdited.
            if (rowEdited || result == null) return;
            var bits = new List<string>();
            if (result.KindTitle.Length > 0) bits.Add(result.KindTitle);
            string desc = result.Get("description");
            if (desc.Length > 1) bits.Add("بابت " + desc);
            string side = receipt ? "source" : "dest";
            string name = result.Get(side + "Name");
            PersonOption picked = SelectedPerson();
            if (name.Length > 0 && (picked == null || !SameName(name, picked.Name)))
                bits.Add((receipt ? "واریز توسط " : "پرداخت به ") + name);
            else if (name.Length == 0)
            {
                // With no name on the slip, the other party is named by card number, then Sheba,
                // then account, whichever is found first.
                string acc = result.Get(side + "Card").Length > 0 ? result.Get(side + "Card") : result.Get(side + "Sheba").Length > 0 ? result.Get(side + "Sheba") : result.Get(side + "Account");
                if (acc.Length > 0) bits.Add((receipt ? "از " : "به ") + acc);
            }
            // settingRow marks this write as automatic, so the TextChanged handler does not set
            // rowEdited.
            settingRow = true;
            txtRow.Text = clsDigits.Convert(string.Join(" - ", bits));
            settingRow = false;
        }

        /// <summary>
        /// Names match when both keys are at least 3 characters and one equals or contains the
        /// other. So a key of "abcd" matches "bcd", while any 2-character key never matches.
        /// </summary>
        private static bool SameName(string a, string b)
        {
            string x = clsBankSlip.NameKey(a), y = clsBankSlip.NameKey(b);
            return x.Length >= 3 && y.Length >= 3 && (x == y || x.Contains(y) || y.Contains(x));
        }

        /// <summary>
        /// Reads the amount as rial. Digits are passed through clsSayad.Digits, and only ASCII 0-9
        /// are kept, so "1,250,000" gives 1250000. No digits at all, or a parse failure, gives 0.
        /// </summary>
        private decimal Rial()
        {
            decimal n;
            var text = new string(clsSayad.Digits(txtAmount.Text ?? "").Where(c => c >= '0' && c <= '9').ToArray());
            return decimal.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out n) ? n : 0;
        }

        /// <summary>مبلغ به واحد برنامه (تومان وقتی تنظیمات این است).</summary>
        private decimal AppAmount()
        {
            decimal rial = Rial();
            // Tomans divide by ten, and Math.Round's default to-even rounding applies: 1234567
            // rial becomes 123457, while 125 rial becomes 12.
            if (cmbUnit.SelectedIndex != 1) return rial;
            return Math.Round(rial / 10m, 0);
        }

        /// <summary>
        /// Returns a date only when the mask holds at least 10 characters once the underscores are
        /// removed, and the converted year is 1900 or later. Partial or invalid input, and any
        /// exception, return null.
        /// </summary>
        private DateTime? DateValue()
        {
            try
            {
                if (mskDate.Text.Replace("_", "").Length >= 10)
                {
                    DateTime d = mskDate.English_Date;
                    if (d.Year >= 1900) return d;
                }
            }
            catch (Exception) { }
            return null;
        }

        private void ShowWords()
        {
            decimal amount = Rial();
            // An empty or zero amount clears the label rather than showing words for zero.
            if (amount <= 0) { lblWords.Text = ""; return; }
            string words = "";
            try { words = clsSayadPrint.NumberWords((long)amount); } catch (Exception) { }
            // The amount in words is always in rial. When tomans are selected, the divided app
            // amount is added, so 1250000 rial also shows 125,000.
            lblWords.Text = clsDigits.Convert((words.Length > 0 ? words + " ریال" : "") + (cmbUnit.SelectedIndex == 1 ? "   •   در برنامه: " + AppAmount().ToString("#,0", CultureInfo.InvariantCulture) + " تومان" : ""));
        }
        #endregion

        #region duplicates

        /// <summary>
        /// Gathers the typed tracking code plus the slip's tracking and reference fields,
        /// normalizes them, and drops anything shorter than 4 characters and any repeats.
        /// </summary>
        private List<string> Codes()
        {
            var codes = new List<string> { txtTracking.Text };
            if (result != null) { codes.Add(result.Get("tracking")); codes.Add(result.Get("reference")); }
            return codes.Select(c => clsPayTracking.Normalize(c)).Where(c => c.Length >= 4).Distinct().ToList();
        }

        /// <summary>
        /// Skipped while filling or before any read. Otherwise it recomputes both duplicate signals
        /// from the current amount, codes, person and date.
        /// </summary>
        private void RefreshDuplicate()
        {
            if (filling || result == null) return;
            decimal amount = AppAmount();
            List<string> codes = Codes();
            // Keys are built as a code, a bar and the amount in up to two decimals: code 5678 with
            // 250000 gives "5678|250000". A zero amount never matches.
            inForm = amount > 0 && codes.Any(c => formKeys.Contains(c + "|" + amount.ToString("0.##", CultureInfo.InvariantCulture)));
            // With no person selected, 0 is passed as the person id. A missing date is passed as
            // null.
            duplicate = amount > 0 ? clsBankSlip.FindDuplicate(codes, amount, receipt, SelectedPerson() != null ? SelectedPerson().Id : 0, DateValue()) : null;
            UpdateBanner();
        }

        /// <summary>
        /// Collects warnings: already in this document, earlier documents (the first three plus a
        /// count of the rest), a failed or pending slip status, and up to three reader warnings.
        /// With none, the banner collapses to zero height.
        /// </summary>
        private void UpdateBanner()
        {
            var bits = new List<string>();
            bool danger = false;
            if (inForm) { bits.Add("این فیش (همین کد پیگیری با همین مبلغ) قبلاً در همین سند اضافه شده است."); danger = true; }
            if (duplicate != null && duplicate.Docs.Count > 0)
            {
                bits.Add(duplicate.Exact ? "فیش تکراری! همین کد پیگیری با همین مبلغ قبلاً ثبت شده است:" : "احتمال تکراری بودن: سندی با همین شخص، تاریخ، حساب بانکی و مبلغ قبلاً ثبت شده است:");
                foreach (clsPayTracking.Previous p in duplicate.Docs.Take(3)) bits.Add("      •  " + clsBankSlip.DescribeDoc(p));
                if (duplicate.Docs.Count > 3) bits.Add("      و " + (duplicate.Docs.Count - 3) + " سند دیگر");
                // Only an exact code-and-amount duplicate turns the banner red; a possible
                // duplicate by person, date, bank and amount stays amber.
                danger |= duplicate.Exact;
            }
            if (result != null)
            {
                if (result.Status == "failed") { bits.Add("روی فیش «ناموفق» نوشته شده است."); danger = true; }
                else if (result.Status == "pending") bits.Add("تراکنش هنوز در انتظار یا در صف است.");
                foreach (string w in result.Warnings.Take(3)) bits.Add("• " + w);
            }
            if (bits.Count == 0) { pnlBanner.Visible = false; pnlBanner.Height = 0; return; }
            lblBanner.Text = clsDigits.Convert(string.Join(Environment.NewLine, bits));
            lblBanner.ForeColor = danger ? CheckFormKit.Danger : CheckFormKit.WarnInk;
            pnlBanner.BackColor = danger ? DangerBack : CheckFormKit.WarnBack;
            // 14 pixels plus 21 per line, capped at 150: three lines give 77, while seven would
            // give 161 and are cut to 150.
            pnlBanner.Height = Math.Min(150, 14 + 21 * bits.Count);
            pnlBanner.Visible = true;
        }
        #endregion

        #region confirm

        /// <summary>Fold any Persian/Arabic-Indic digits the user typed into the document to Latin.</summary>
        private static string LatinDigits(string s) { return ReceiptOcr.RoFold.Fold(s ?? "").Trim(); }

        /// <summary>
        /// Validates in order (amount, date, person, bank), stopping at the first gap with a
        /// message and focus on that field. It then re-checks duplicates, learns from the confirmed
        /// values, and builds Result.
        /// </summary>
        private void Confirm()
        {
            decimal amount = AppAmount();
            if (amount <= 0) { AppMessageBox.Show(this, "مبلغ را وارد کنید.", "خواندن فیش", MessageBoxButtons.OK, MessageBoxIcon.Information); txtAmount.Focus(); return; }
            DateTime? when = DateValue();
            // Rejects a missing date and any date later than tomorrow; one day ahead is still
            // allowed.
            if (!when.HasValue || when.Value > DateTime.Today.AddDays(1)) { AppMessageBox.Show(this, "تاریخ فیش معتبر نیست (مثل ۱۴۰۵/۰۵/۰۱).", "خواندن فیش", MessageBoxButtons.OK, MessageBoxIcon.Information); mskDate.Focus(); return; }
            PersonOption person = SelectedPerson();
            if (person == null) { AppMessageBox.Show(this, (receipt ? "شخصی که واریز برای اوست" : "شخصی که پرداخت به اوست") + " را انتخاب کنید.", "خواندن فیش", MessageBoxButtons.OK, MessageBoxIcon.Information); OpenPersonList(); return; }
            OwnBank bank = cmbBank.SelectedItem as OwnBank;
            if (bank == null) { AppMessageBox.Show(this, "حساب بانکی خودمان را از لیست انتخاب کنید.", "خواندن فیش", MessageBoxButtons.OK, MessageBoxIcon.Information); cmbBank.Focus(); return; }

            // Re-runs the duplicate check so the prompts below use the values as they are now, not
            // as they were when a field last lost focus.
            RefreshDuplicate();
            // The default button is No, so pressing Enter does not add the same slip to the
            // document twice.
            if (inForm && AppMessageBox.Show(this, "این فیش قبلاً در همین سند اضافه شده است. باز هم اضافه شود؟", "فیش تکراری", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;
            duplicateAcknowledged = false;
            if (duplicate != null && duplicate.Docs.Count > 0)
            {
                if (duplicate.Exact)
                {
                    // An exact match needs explicit approval in the duplicates dialog; refusing
                    // sends focus back to the tracking code.
                    if (!frmTrackingDuplicates.Ask(this, Font, duplicate.Code, amount, duplicate.Docs)) { txtTracking.Focus(); return; }
                    duplicateAcknowledged = true;
                }
                else if (AppMessageBox.Show(this, "سندی با همین شخص، تاریخ، حساب بانکی و مبلغ قبلاً ثبت شده است:\n\n" + string.Join("\n", duplicate.Docs.Take(3).Select(p => clsBankSlip.DescribeDoc(p))) + "\n\nاگر همین فیش است دوباره ثبت نکنید. باز هم منتقل شود؟", "احتمال فیش تکراری", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    return;
            }

            // The draft carries the normalized code, which may be empty when no code was entered.
            string code = clsPayTracking.Normalize(txtTracking.Text);
            Learn(person, bank, code, when.Value);
            if (hint != null)
            {
                try
                {
                    if (chkRemember.Checked) clsBankSlipInbox.LearnSender(hint.SenderKeys, person.Id);
                    // Inbox updates are best-effort: a failure is logged and the draft is still
                    // returned.
                    clsBankSlipInbox.SetPerson(hint.InboxId, person.Id, "manual");
                    // With no tracking code, the inbox item's status is set to 2.
                    if (code.Length == 0) clsBankSlipInbox.SetStatus(hint.InboxId, 2);
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "ثبت وضعیت فیش دریافتی"); }
            }
            Result = new BankSlipDraft
            {
                Date = when.Value, Amount = amount, Tracking = code,
                RowDescription = LatinDigits(txtRow.Text),
                CustomerId = person.Id, CustomerName = person.Name,
                BankId = bank.BankId, BankTitle = bank.Name, BankCustomerId = bank.CustomerId,
                DuplicateAcknowledged = duplicateAcknowledged
            };
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>Remember the confirmed values so the next similar slip is matched instantly.</summary>
        private void Learn(PersonOption person, OwnBank bank, string tracking, DateTime date)
        {
            if (result == null) return;
            try
            {
                // Corrections compare rial values, whatever unit is selected, because the slip's
                // amount field is read in rial.
                long amount = (long)Rial();
                if (result.Fields.ContainsKey("amount") && result.Get("amount") != amount.ToString(CultureInfo.InvariantCulture))
                    clsBankSlip.LearnCorrection(result, "amount", amount.ToString(CultureInfo.InvariantCulture));
                // The correction is stored under trackingKey, the field the code box was filled
                // from, and only when a code was entered.
                if (tracking.Length > 0 && result.Fields.ContainsKey(trackingKey) && clsBankSlip.Digits(result.Get(trackingKey)) != tracking)
                    clsBankSlip.LearnCorrection(result, trackingKey, tracking);
                string shamsi = clsBankSlip.Jalali(date);
                if (result.Fields.ContainsKey("date") && result.Get("date") != shamsi)
                    clsBankSlip.LearnCorrection(result, "date", shamsi);
                // Payer keys are stored against the person only when remembering is checked. Bank
                // keys, below, are always stored.
                if (chkRemember.Checked) clsBankSlip.LearnKeys(1, clsBankSlip.PayerKeys(result, receipt, banks), person.Id);
                // نام فرستنده و گیرنده در بین فیش\u200Cهای ما با هم تداخل دارند؛ فقط کلیدی که در طرف مقابل نیست یاد گرفته می\u200Cشود
                string mine = receipt ? "dest" : "source";
                string theirs = receipt ? "source" : "dest";
                // Keeps our side's keys that do not also appear on the other side, so a shared key
                // cannot link to our bank account.
                IEnumerable<string> exclusive = clsBankSlip.SideKeys(result, mine, false).Except(clsBankSlip.SideKeys(result, theirs, false));
                clsBankSlip.LearnKeys(2, exclusive, bank.BankId);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "یادگیری فیش بانکی"); }
        }
        #endregion

        /// <summary>
        /// Disposes the bitmap copy that Open created; the picture box does not own it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && picture != null && picture.Image != null)
            {
                picture.Image.Dispose();
                picture.Image = null;
            }
            base.Dispose(disposing);
        }
    }
}
