/*
 * Builds and posts one bank voucher in one of three modes, fixed by the kind passed to the
 * constructor: money into a bank account from tills or persons, money out of a bank account to
 * them, or a transfer between two bank accounts with an optional charge. BuildLayout creates the
 * controls for that mode, and OnLoad positions them once, reads banks, tills and persons, and
 * shows the next document number. Every edit to an amount, account, description or party row ends
 * in RefreshPreview, which redraws the debit/credit preview and the footer text from the same
 * inputs that SaveDocument later checks. SaveDocument packs the header and the parties list into a
 * clsBankOperation.Request and posts it through clsBankOperation.Save inside Db.Save. The parties
 * list and the balances cache are the state these steps share, and the draft methods write the
 * party rows to XML and read them back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using BellaVan.Classes;
using BellaVan.Core;

namespace BellaVan
{
    /// <summary>
    /// Bank-book operations of the management account, three forms in one: RECEIPT (money in
    /// from a till or a person into a bank account), PAYMENT (the reverse) and TRANSFER
    /// (between two of our own bank accounts, with an optional charge).
    ///
    /// A receipt / payment document carries SEVERAL parties in one go: every row names the
    /// person (or the till) the money comes from or goes to, its own amount and its own cheque /
    /// tracking number, all on the single accounting voucher clsBankOperation.Save writes.
    ///
    /// All three use the shared <see cref="CheckFormKit"/> / <see cref="DocHeader"/> layout.
    /// </summary>
    public class frmBankTransaction : frmJaltelin, IDraftForm
    {
        /// <summary>
        /// Fixed for the form's lifetime and read through IsTransfer and IsDeposit; every
        /// non-transfer branch treats a kind other than Deposit as a payment out of the bank.
        /// </summary>
        private readonly clsBankOperation.Kind kind;
        private readonly Color accent;

        /// <summary>
        /// Makes OnLoad place the fields and load the lists only the first time it runs.
        /// </summary>
        private bool placed;
        /// <summary>
        /// Reentrancy guard for FormatMoney: writing the formatted text raises TextChanged again,
        /// and this flag makes that nested call return at once instead of recursing.
        /// </summary>
        private bool formatting;
        /// <summary>
        /// Set only on the successful save that closes the form; it stops RefreshPreview from
        /// rewriting the footer and stops OnFormClosing from asking about unsaved data.
        /// </summary>
        private bool saved;

        private DocHeader header;
        private ToolTip headerTip;
        private SettingsCard cardAccounts, cardAmount, cardParties;
        private ObvaVo.Windows.Forms.MaskedTextBox mskDate;
        private TextBox txtDocNumber, txtReference, txtDescription;
        /// <summary>
        /// cmbToBank exists only in transfer mode; in the other modes it stays null and every use
        /// is behind IsTransfer.
        /// </summary>
        private ComboBox cmbBank, cmbToBank;
        private Label lblBankBalance, lblToBankBalance;
        /// <summary>
        /// In receipt/payment mode txtAmount is the read-only sum of the rows; txtFee and
        /// txtFeeAccount exist only for transfers.
        /// </summary>
        private TextBox txtAmount, txtFee, txtFeeAccount;
        private Label lblWords;
        // The per-row entry of a receipt / payment.
        private ComboBox cmbParty;
        /// <summary>
        /// Assigned by PlaceFields, so it is null before the form loads and always null for a
        /// transfer; PartyChanged checks for that.
        /// </summary>
        private Label lblPartyCaption;
        private TextBox txtPartyAmount, txtPartyReference, txtPartyNote;
        private Button btnAddParty;
        private DataGridView grdParties, grdVoucher;
        private Label lblMessage;
        private Button btnSave;

        // The charge's account in the chart of accounts.
        private long feeAccountId;
        /// <summary>
        /// Always set together with feeAccountId through SetFeeAccount, which trims it; it stays
        /// empty while the id is 0 and is shown as the fee account name in the preview.
        /// </summary>
        private string feeAccountName = "";

        // Every prepared receipt / payment row. Receipt and payment share one bank transaction, so
        // a row knows which kind of counterparty it is: a till or a person.
        private readonly List<PartyRow> parties = new List<PartyRow>();

        // Balances already read, by account id.
        private readonly Dictionary<long, decimal> balances = new Dictionary<long, decimal>();

        /// <summary>An account a document can name as receiver / payer: a till or a person.
        /// AccountId is the till's or the person's own account in the chart of accounts, so the
        /// balance and the voucher are settled against the same account.</summary>
        private class AccountOption
        {
            /// <summary>
            /// For a bank this holds BankId and for a till CashID; the person query never sets it,
            /// so persons keep 0, which is why LoadDraft matches persons by AccountId alone.
            /// </summary>
            public int Id;
            /// <summary>TblCustomer.CustomerID: the account the voucher line targets. This is NOT
            /// the till's identifier – a till and a person may share the same identifier, and the
            /// document must tell which of the two it names.</summary>
            public long AccountId;
            /// <summary>
            /// False for banks and tills, true only for rows read from the persons query; it
            /// decides the type column, the shortage check and which Party column gets the id.
            /// </summary>
            public bool IsPerson;
            public string Title;
            public string Detail;
            public string TypeText { get { return IsPerson ? "شخص" : "صندوق"; } }
            /// <summary>
            /// Used in the rows grid and in the voucher preview: the title alone, or the title and
            /// the detail joined by a comma when a detail exists.
            /// </summary>
            public override string ToString()
            {
                if (!string.IsNullOrEmpty(Detail))
                    return Title + "، " + Detail;
                return Title;
            }
        }

        /// <summary>One receipt / payment row awaiting the document's save.</summary>
        private class PartyRow
        {
            public AccountOption Option;
            /// <summary>
            /// In rials; AddParty only accepts a positive amount.
            /// </summary>
            public long Amount;
            public string Reference;
            public string Note;
        }

        public frmBankTransaction(clsBankOperation.Kind operation)
        {
            kind = operation;
            // Green for a deposit, orange for a payment, and the kit's own accent for a transfer;
            // the colour is passed to every card and to the header.
            accent = kind == clsBankOperation.Kind.Deposit ? Color.FromArgb(22, 163, 74)
                : kind == clsBankOperation.Kind.Withdraw ? Color.FromArgb(234, 88, 12)
                : CheckFormKit.Accent;
            // Inputs are drawn by CheckFormKit, not FormStyler.
            ModernFields = false;
            KeyPreview = true;
            Text = clsBankOperation.Title(kind);

            var screen = Screen.PrimaryScreen.WorkingArea;
            // Clamped to the screen's working area: on a 1920×1040 area a receipt gets 1000×900
            // and a transfer 1000×780, and a narrower or shorter screen shrinks the form to 20 px
            // less than its width and 60 px less than its height.
            ClientSize = new Size(Math.Min(1000, screen.Width - 20), Math.Min(IsTransfer ? 780 : 900, screen.Height - 60));
            MinimumSize = new Size(900, 720);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            RightToLeft = RightToLeft.Yes;

            // kind must already be set here: BuildLayout decides from it which controls exist at
            // all.
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private bool IsTransfer { get { return kind == clsBankOperation.Kind.Transfer; } }
        private bool IsDeposit { get { return kind == clsBankOperation.Kind.Deposit; } }

        /// <summary>
        /// Creates and wires the controls for the current kind and stacks header, body and footer;
        /// the fields inside the cards are positioned later by PlaceFields, which needs the cards'
        /// final widths.
        /// </summary>
        private void BuildLayout()
        {
            txtDocNumber = new TextBox { ReadOnly = true, TabStop = false, TextAlign = HorizontalAlignment.Center };
            mskDate = new ObvaVo.Windows.Forms.MaskedTextBox { Masked = ObvaVo.Windows.Forms.Mask.Date, Text = "13" };

            if (IsTransfer)
            {
                // A transfer carries a single tracking number, typed in the header.
                txtReference = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 40 };
                // The transfer's single reference goes into the text of each preview row, so the
                // preview is redrawn as it is typed.
                txtReference.TextChanged += delegate { RefreshPreview(); };
            }
            txtDescription = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 200 };
            txtDescription.TextChanged += delegate { RefreshPreview(); };

            cmbBank = NewCombo();
            // NewCombo always returns a frmCheckDeposit.SearchCombo, so the casts to that type
            // below hold for every combo this form creates.
            cmbBank.SelectedIndexChanged += delegate { AccountsChanged(); };
            lblBankBalance = NewInfoLabel();
            if (IsTransfer)
            {
                cmbToBank = NewCombo();
                // After a pick, focus moves on: source bank, then destination bank, then amount.
                cmbToBank.SelectedIndexChanged += delegate { AccountsChanged(); };
                ((frmCheckDeposit.SearchCombo)cmbBank).Picked += delegate { FocusField(cmbToBank); };
                ((frmCheckDeposit.SearchCombo)cmbToBank).Picked += delegate { FocusField(txtAmount); };
                lblToBankBalance = NewInfoLabel();
            }
            else
                ((frmCheckDeposit.SearchCombo)cmbBank).Picked += delegate { FocusField(cmbParty); };

            // In a transfer this card holds both banks; otherwise it holds only the document total
            // and its amount in words.
            cardAccounts = CheckFormKit.FieldCard(IsTransfer ? "حساب\u200Cها" : "جمع مبلغ", accent);

            txtAmount = NewMoneyBox();
            // In receipt/payment mode the amount is derived from the rows by RefreshParties, so it
            // cannot be typed and Tab skips it.
            txtAmount.ReadOnly = !IsTransfer;
            txtAmount.TabStop = IsTransfer;
            // Format first, then preview. The reformatting write fires TextChanged once more; the
            // formatting flag makes the nested FormatMoney return early, so the preview is simply
            // redrawn twice.
            txtAmount.TextChanged += delegate { FormatMoney(txtAmount); RefreshPreview(); };
            lblWords = NewInfoLabel();

            if (IsTransfer)
            {
                txtFee = NewMoneyBox();
                txtFee.TextChanged += delegate { FormatMoney(txtFee); RefreshPreview(); };
                // Read-only: the fee account can only come from the customer search, opened by a
                // click here or by F3.
                txtFeeAccount = new TextBox { ReadOnly = true, RightToLeft = RightToLeft.Yes, Cursor = Cursors.Hand };
                txtFeeAccount.Click += delegate { SelectFeeAccount(); };
                cardAmount = CheckFormKit.FieldCard("مبلغ", accent);
            }
            else
                BuildPartiesCard();

            var voucherCard = CheckFormKit.Card("پیش\u200Cنمایش سند حسابداری", new Label
            {
                Text = "سند به شکل «سند حسابداری» ثبت و از کاردکس حساب\u200Cها قابل مشاهده و اصلاح است"
            }, accent);
            grdVoucher = CheckFormKit.Grid();
            grdVoucher.TabStop = false;
            CheckFormKit.AddColumn(grdVoucher, "clmAccount", "شرح حساب", 260);
            // The row description column takes whatever width the fixed columns leave.
            CheckFormKit.AddColumn(grdVoucher, "clmRow", "شرح ردیف", 300).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grdVoucher, "clmDebit", "بدهکار", 140);
            CheckFormKit.AddColumn(grdVoucher, "clmCredit", "بستانکار", 140);
            CheckFormKit.CardBody(voucherCard).Controls.Add(grdVoucher);

            // Receipt and payment move one or several parties' money, so the rows are kept in a list
            // and entered in their own area, which shares the remaining height with the preview.
            TableLayoutPanel body;
            if (IsTransfer)
            {
                // Transfer body: the accounts card, the amount card, then the voucher preview.
                body = CheckFormKit.Root(166, 166, 0);
                body.Controls.Add(cardAccounts, 0, 0);
                body.Controls.Add(cardAmount, 0, 1);
                body.Controls.Add(voucherCard, 0, 2);
            }
            else
            {
                // Receipt/payment body: after the accounts card, the parties card and the preview
                // split the remaining height 60 to 40 percent, replacing the styles Root created
                // for those two rows.
                body = CheckFormKit.Root(118, 0, 0);
                body.RowStyles[1] = new RowStyle(SizeType.Percent, 60f);
                body.RowStyles[2] = new RowStyle(SizeType.Percent, 40f);
                body.Controls.Add(cardAccounts, 0, 0);
                body.Controls.Add(cardParties, 0, 1);
                body.Controls.Add(voucherCard, 0, 2);
            }

            lblMessage = new Label();
            // The F2 and Esc captions match the keys handled in ProcessCmdKey.
            btnSave = CheckFormKit.NewButton("ذخیره" + Environment.NewLine + "(F2)", true);
            btnSave.Name = "btnSaveBankTransaction";
            btnSave.Width = 130;
            btnSave.Click += delegate { SaveDocument(); };
            var btnCancel = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false);
            btnCancel.Name = "btnCancelBankTransaction";
            btnCancel.Width = 130;
            btnCancel.Click += delegate { Close(); };

            Controls.Add(body);
            var footer = CheckFormKit.Footer(lblMessage, new[] { btnSave, btnCancel });
            Controls.Add(footer);

            // A transfer puts its reference in the header and its banks in the accounts card; the
            // other modes put the bank combo in the header.
            header = new DocHeader(Text, ShortSubtitle(), GlyphText(), accent);
            header.AddDocField("شماره سند", txtDocNumber);
            header.AddDocField("تاریخ سند", mskDate);
            if (IsTransfer) header.AddField("شماره فیش / پیگیری", txtReference, 200);
            else header.AddField(BankCaption(), cmbBank, 340);
            header.AddField("شرح سند", txtDescription, 0);
            // The balance chip is bound only when the bank combo is in the header; in a transfer
            // lblBankBalance is placed inside the accounts card instead.
            if (!IsTransfer)
                BindBankBalance(header);
            headerTip = new ToolTip();
            headerTip.SetToolTip(header, SubtitleText());
            Controls.Add(header);
            header.MakeFirstInTabOrder();
            clsDocActions.AttachFooter(this, footer, btnCancel, new[] { btnSave })
                .AddTo(header);
        }

        /// <summary>The card of a receipt or a payment: who the money comes from / goes to, the
        /// entry row, with the prepared rows beneath it.</summary>
        private void BuildPartiesCard()
        {
            cmbParty = NewCombo();
            ((frmCheckDeposit.SearchCombo)cmbParty).SearchHint = "جستجوی نام صندوق یا شخص، کد یا موبایل";
            // Selecting a party shows its balance in the caption above the combo.
            cmbParty.SelectedIndexChanged += delegate { PartyChanged(); };
            ((frmCheckDeposit.SearchCombo)cmbParty).Picked += delegate { FocusField(txtPartyAmount); };
            txtPartyAmount = NewMoneyBox();
            // The entry amount is only formatted here; the preview changes only when a row is
            // added.
            txtPartyAmount.TextChanged += delegate { FormatMoney(txtPartyAmount); };
            txtPartyReference = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 40 };
            txtPartyNote = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 100 };
            btnAddParty = CheckFormKit.NewButton("افزودن ردیف", false);
            btnAddParty.Click += delegate { AddParty(); };

            grdParties = CheckFormKit.Grid();
            grdParties.Dock = DockStyle.None;
            grdParties.TabStop = false;
            CheckFormKit.AddColumn(grdParties, "clmIndex", "ردیف", 50);
            CheckFormKit.AddColumn(grdParties, "clmParty", PartyCaption(), 260).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grdParties, "clmType", "نوع", 80);
            CheckFormKit.AddColumn(grdParties, "clmAmount", "مبلغ (ریال)", 140);
            CheckFormKit.AddColumn(grdParties, "clmReference", "شماره فیش / پیگیری", 150);
            CheckFormKit.AddColumn(grdParties, "clmNote", "شرح ردیف", 220);
            var removeColumn = new DataGridViewButtonColumn();
            removeColumn.Name = "clmRemove";
            removeColumn.HeaderText = "";
            removeColumn.Text = "حذف";
            removeColumn.UseColumnTextForButtonValue = true;
            removeColumn.Width = 60;
            removeColumn.FlatStyle = FlatStyle.Flat;
            grdParties.Columns.Add(removeColumn);

            // Each grid row's Tag holds its PartyRow (set in RefreshParties), so a click on the
            // remove button deletes that exact row.
            grdParties.CellContentClick += delegate(object s, DataGridViewCellEventArgs e)
            {
                if (e.RowIndex >= 0 && grdParties.Columns[e.ColumnIndex].Name == "clmRemove")
                    RemoveParty(grdParties.Rows[e.RowIndex].Tag as PartyRow, false);
            };
            // A double-click on any other cell takes the row out and loads it back into the entry
            // fields for correction.
            grdParties.CellDoubleClick += delegate(object s, DataGridViewCellEventArgs e)
            {
                if (e.RowIndex >= 0 && grdParties.Columns[e.ColumnIndex].Name != "clmRemove")
                    RemoveParty(grdParties.Rows[e.RowIndex].Tag as PartyRow, true);
            };
            grdParties.KeyDown += delegate(object s, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Delete && grdParties.CurrentRow != null)
                {
                    // Marked handled so the grid does not also run its own Delete handling after
                    // the row is removed.
                    e.Handled = true;
                    RemoveParty(grdParties.CurrentRow.Tag as PartyRow, false);
                }
            };

            cardParties = CheckFormKit.FieldCard(
                IsDeposit ? "واریزکنندگان (صندوق یا اشخاص)" : "دریافت\u200Cکنندگان (صندوق یا اشخاص)", accent);
        }

        /// <summary>The kind-specific hint shown as the header's tooltip.</summary>
        private string SubtitleText()
        {
            // Only Withdraw and Transfer have their own text; any other kind falls through to the
            // deposit hint.
            switch (kind)
            {
                case clsBankOperation.Kind.Withdraw:
                    return "برداشت از حساب بانکی و تحویل به صندوق یا اشخاص؛ هر ردیف با مبلغ، شماره فیش و شرح خودش" + "   •   Enter: افزودن ردیف   •   F2 ذخیره";
                case clsBankOperation.Kind.Transfer:
                    return "جابجایی وجه بین حساب\u200Cهای بانکی خودتان، با کارمزد اختیاری" + "   •   F3 حساب هزینه کارمزد   •   F2 ذخیره";
            }
            return "واریز به حساب بانکی از صندوق یا اشخاص؛ هر ردیف با مبلغ، شماره فیش و شرح خودش" + "   •   Enter: افزودن ردیف   •   F2 ذخیره";
        }

        /// <summary>
        /// Mirrors lblBankBalance into a header chip: the chip is refreshed whenever the label's
        /// text or colour changes, and the first call syncs it straight away.
        /// </summary>
        private void BindBankBalance(DocHeader target)
        {
            DocChip chip = new DocChip();
            target.SetTrailing(chip, 0);
            EventHandler refresh = delegate
            {
                string t = (lblBankBalance.Text ?? "").Trim();
                // The label turns Danger only in AccountsChanged, when the selected bank has no
                // ledger account; the chip then shows red colours.
                bool debtor = lblBankBalance.ForeColor == CheckFormKit.Danger;
                chip.SetText(t,
                             debtor ? Color.FromArgb(254, 226, 226) : Color.FromArgb(241, 245, 249),
                             debtor ? CheckFormKit.Danger : Color.FromArgb(75, 85, 99));
            };
            lblBankBalance.TextChanged += refresh;
            lblBankBalance.ForeColorChanged += refresh;
            refresh(null, EventArgs.Empty);
        }

        private string ShortSubtitle()
        {
            // Withdraw and Transfer have their own subtitle; every other kind gets the deposit
            // subtitle.
            switch (kind)
            {
                case clsBankOperation.Kind.Withdraw: return "از حساب بانکی به صندوق یا اشخاص";
                case clsBankOperation.Kind.Transfer: return "بین حساب\u200Cهای بانکی خودتان";
            }
            return "از صندوق یا اشخاص به حساب بانکی";
        }
        private string GlyphText()
        {
            // Each kind gets its own glyph code for the header, and deposit is the fallback.
            switch (kind)
            {
                case clsBankOperation.Kind.Withdraw: return char.ConvertFromUtf32(0xE898);
                case clsBankOperation.Kind.Transfer: return char.ConvertFromUtf32(0xE8AB);
            }
            return char.ConvertFromUtf32(0xE896);
        }

        /// <summary>
        /// In a transfer the header bank is the source; otherwise the caption states whether the
        /// money goes into or out of the bank.
        /// </summary>
        private string BankCaption()
        {
            if (IsTransfer) return "از حساب بانکی (مبدأ)";
            return IsDeposit ? "به حساب بانکی" : "از حساب بانکی";
        }
        private string PartyCaption()
        {
            return IsDeposit ? "واریزکننده (صندوق یا شخص)" : "دریافت\u200Cکننده (صندوق یا شخص)";
        }

        /// <summary>
        /// TitleOf and DetailOf let the search combo show an AccountOption's title and detail
        /// separately, and fall back to the object's string for anything else. DropDownList allows
        /// only listed items.
        /// </summary>
        private ComboBox NewCombo()
        {
            return new frmCheckDeposit.SearchCombo
            {
                TitleOf = delegate(object o) { return o is AccountOption ? ((AccountOption)o).Title : Convert.ToString(o); },
                DetailOf = delegate(object o) { return o is AccountOption ? ((AccountOption)o).Detail : ""; },
                SearchHint = "جستجوی نام، شعبه یا شماره حساب",
                DropDownStyle = ComboBoxStyle.DropDownList,
                RightToLeft = RightToLeft.Yes
            };
        }

        private static Label NewInfoLabel()
        {
            return new Label
            {
                AutoSize = false,
                AutoEllipsis = true,
                BackColor = Color.Transparent,
                ForeColor = CheckFormKit.Muted,
                Font = CheckFormKit.Regular(8.75f),
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft
            };
        }

        /// <summary>A money entry box: centred digits with a thousands separator, so a long
        /// amount stays readable while typed.</summary>
        private static TextBox NewMoneyBox()
        {
            TextBox box = new TextBox
            {
                RightToLeft = RightToLeft.No,
                TextAlign = HorizontalAlignment.Center,
                MaxLength = 24,
                Font = CheckFormKit.Bold(11f)
            };
            clsNumericKeyShortcut.MarkNumeric(box, false);
            return box;
        }

        /// <summary>
        /// Positions the fields inside the cards from the cards' real sizes, which is why OnLoad
        /// calls PerformLayout first. For a 968 px accounts card in a transfer, columnWidth is
        /// (968−32−24)/2 = 456, so the source bank spans 496–952 and the destination 16–472, with
        /// 24 px between them.
        /// </summary>
        private void PlaceFields()
        {
            AnchorStyles anchorRightTop = AnchorStyles.Top | AnchorStyles.Right;
            AnchorStyles anchorLeftTop = AnchorStyles.Top | AnchorStyles.Left;
            AnchorStyles anchorLeftRightTop = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            int top = 44;
            // Places the info labels below the field row: 44 + 20 + 38 + 6 = 108.
            int infoTop = top + 20 + 38 + 6;

            int columnWidth = (cardAccounts.Width - 32 - 24) / 2;
            int x = cardAccounts.Width - 16 - columnWidth;

            if (IsTransfer)
            {
                // Right half: source bank. Left half: destination bank.
                CheckFormKit.PlaceField(cardAccounts, BankCaption(), cmbBank,
                                        x, columnWidth, top, anchorLeftRightTop);
                PlaceInfo(cardAccounts, lblBankBalance, x, columnWidth, infoTop, anchorLeftRightTop);
                CheckFormKit.PlaceField(cardAccounts, "به حساب بانکی (مقصد)", cmbToBank,
                                        16, columnWidth, top, anchorLeftTop);
                PlaceInfo(cardAccounts, lblToBankBalance, 16, columnWidth, infoTop, anchorLeftTop);

                // Amount, then the fee, then the fee's account taking the rest of the row.
                x = cardAmount.Width - 16 - 240;
                CheckFormKit.PlaceField(cardAmount, "مبلغ (ریال)", txtAmount, x, 240, top, anchorRightTop);
                x -= 188;
                CheckFormKit.PlaceField(cardAmount, "کارمزد بانک (اختیاری)", txtFee, x, 180, top, anchorRightTop);
                x -= 8;
                CheckFormKit.PlaceField(cardAmount, "حساب هزینه کارمزد (F3)", txtFeeAccount, 16,
                    x - 16, top, anchorLeftRightTop);
                PlaceInfo(cardAmount, lblWords, 16,
                          cardAmount.Width - 32, infoTop, anchorLeftRightTop);
            }
            else
            {
                // The bank sits in the header; this card shows the document's total.
                CheckFormKit.PlaceField(cardAccounts, "جمع مبلغ (ریال)", txtAmount, cardAccounts.Width - 16 - 300,
                                        300, top, anchorRightTop);
                PlaceInfo(cardAccounts, lblWords, 16, cardAccounts.Width - 32, infoTop, anchorLeftRightTop);

                // Entry row right to left: party 300, amount 160, reference 150, with the add
                // button 110 px at the left edge and the note filling the gap. With a 968 px card
                // the party is at 652, the amount at 484 and the reference at 326, so the note
                // spans 134–318.
                int rightW = 300, entryAmountW = 160, interW = 150, addW = 110;
                x = cardParties.Width - 16 - rightW;
                lblPartyCaption = CheckFormKit.PlaceField(cardParties, PartyCaption(), cmbParty, x, rightW, top, anchorRightTop);
                // The caption also carries the party's balance; clip it when the words are wider.
                lblPartyCaption.AutoEllipsis = true;
                x -= 8 + entryAmountW;
                CheckFormKit.PlaceField(cardParties, "مبلغ (ریال)", txtPartyAmount, x, entryAmountW, top, anchorRightTop);
                x -= 8 + interW;
                CheckFormKit.PlaceField(cardParties, "شماره فیش / پیگیری", txtPartyReference, x, interW, top, anchorRightTop);
                CheckFormKit.PlaceButton(cardParties, btnAddParty, 16, addW, top, anchorLeftTop);
                CheckFormKit.PlaceField(cardParties, "شرح ردیف (اختیاری)", txtPartyNote, 16 + addW + 8,
                                        x - 8 - (16 + addW + 8), top, anchorLeftRightTop);
                // Tab order follows the entry row, ending at the add button.
                cmbParty.TabIndex = 0;
                txtPartyAmount.TabIndex = 1;
                txtPartyReference.TabIndex = 2;
                txtPartyNote.TabIndex = 3;
                btnAddParty.TabIndex = 4;

                // The prepared counterparty rows take the rest of the card.
                int rowsTop = top + 20 + 38 + 10;
                grdParties.Parent = cardParties;
                grdParties.SetBounds(16, rowsTop,
                    cardParties.Width - 32,
                    Math.Max(60, cardParties.Height - rowsTop - 10));
                grdParties.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            }
        }

        private static void PlaceInfo(Control parent, Label label, int x, int width, int top, AnchorStyles anchor)
        {
            label.Parent = parent;
            label.SetBounds(x, top, width, 22);
            label.Anchor = anchor;
        }

        /// <summary>
        /// Runs once: it places the fields, loads the lists, the default date and the next number.
        /// A load failure is logged and reported, but the form still opens. AccountsChanged and
        /// PartyChanged then run in every case, so with empty combos the labels show empty balance
        /// text.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                placed = true;
                // Forces the docked cards to take their real sizes before PlaceFields reads Width
                // and Height.
                PerformLayout();
                PlaceFields();
                try
                {
                    LoadLists();
                    mskDate.Text = clsPublic.DefaultInputDate.ToShortDateString();
                    ShowNextDocumentNumber();
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "بارگذاری فرم " + Text);
                    AppMessageBox.Show("اطلاعات بانک\u200Cها، صندوق\u200Cها و اشخاص خوانده نشد.\n" + ex.Message,
                                  "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                AccountsChanged();
                if (!IsTransfer)
                    PartyChanged();
            }
            // base.OnLoad raises the Load event after the form is already filled.
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The header row under the title comes first (document no → date → bank → ...).
            DocHeader.FocusFirst(this, txtDocNumber, mskDate);
        }

        #region Reference data

        /// <summary>
        /// Fills the bank combos, the party combo and the transfer fee account. Problems found
        /// along the way are collected and shown together in red in the footer, and loading goes
        /// on.
        /// </summary>
        private void LoadLists()
        {
            // The voucher, the charge and the posting all target a chart-of-accounts account, never
            // the bank or cash table's identifier.
            List<AccountOption> banks = Db.Read(db => (from b in db.TblBanks
                                                       where b.Recycle == 0 && b.Type == 0 && b.BankId > 0
                                                       orderby b.BankName
                                                       select new AccountOption
                                                       {
                                                           // Id keeps the bank-table id, which the request's
                                                           // BankId uses; AccountId is the ledger account that
                                                           // balances and the preview use.
                                                           Id = (int)b.BankId,
                                                           AccountId = b.CustomerID,
                                                           Title = (b.BankName ?? "").Trim(),
                                                           Detail = BankDetail(b.Branch, b.Jari)
                                                       }).ToList());
            // Fill selects the first bank, so a source is chosen whenever at least one bank
            // exists.
            Fill(cmbBank, banks);

            var issues = new List<string>();
            if (banks.Count == 0)
                issues.Add("هیچ حساب بانکی (بانک\u200Cهای خودمان) تعریف نشده است.");

            if (IsTransfer)
            {
                Fill(cmbToBank, banks);
                // The destination defaults to the second bank so source and destination differ
                // from the start. With a single bank both stay the same, and SaveDocument refuses
                // that.
                if (cmbToBank.Items.Count > 1)
                    cmbToBank.SelectedIndex = 1;
                LoadFeeAccount();
                if (banks.Count < 2)
                    issues.Add("برای انتقال وجه دست\u200Cکم دو حساب بانکی لازم است.");
            }
            else
            {
                // Receipt / payment parties are a till or a person, every one its own account in
                // the chart of accounts.
                byte bytExist = 1;
                List<AccountOption> tills = Db.Read(db => (from c in db.TblCashes
                                                            where c.Recycle == bytExist
                                                            orderby c.CashID
                                                            select new AccountOption
                                                            {
                                                                Id = (int)c.CashID,
                                                                AccountId = c.CustomerID,
                                                                Title = (c.CashName ?? "").Trim() == "" ? "صندوق" : c.CashName.Trim(),
                                                                Detail = "صندوق"
                                                            }).ToList());
                // Tills come first in the list, then persons; this count decides whether a default
                // selection is kept.
                int tillCount = tills.Count;
                tills.AddRange(Db.Read(db => (from c in db.TblCustomers
                                               where c.Recycle == false && c.CustomerCod > 100 && c.CustomerTypeCode == 1
                                               orderby c.CustomerName
                                               select new AccountOption
                                               {
                                                   IsPerson = true,
                                                   AccountId = c.CustomerID,
                                                   Title = (c.CustomerName ?? "").Trim(),
                                                   Detail = PersonDetail(c.AccMainCod + c.CustomerCod.ToString(), c.CustomerMob)
                                               }).ToList()));
                Fill(cmbParty, tills);
                // For a deposit with at least one till, the first till chosen by Fill stays
                // selected; payments, and lists without tills, start with no party so one must be
                // picked.
                if (!IsDeposit || tillCount == 0)
                    cmbParty.SelectedIndex = -1;
                if (tills.Count == 0)
                    issues.Add("هیچ صندوق یا شخصی تعریف نشده است.");
            }

            // The Danger colour also keeps RefreshPreview from overwriting the footer, so these
            // warnings stay visible.
            if (issues.Count > 0)
            {
                lblMessage.ForeColor = CheckFormKit.Danger;
                lblMessage.Text = string.Join(" ", issues) + " ابتدا آن را در تعاریف ثبت کنید.";
            }
        }

        /// <summary>
        /// Branch and account number joined by a bullet; when both are blank the detail is empty
        /// and ToString shows the title alone.
        /// </summary>
        private static string BankDetail(string branch, string jari)
        {
            List<string> parts = new List<string>();
            if (!string.IsNullOrWhiteSpace(branch)) parts.Add("شعبه " + branch.Trim());
            if (!string.IsNullOrWhiteSpace(jari)) parts.Add("حساب " + jari.Trim());
            return string.Join("   •   ", parts);
        }

        /// <summary>
        /// Always carries the type and the code; the mobile number is added only when it is
        /// present.
        /// </summary>
        private static string PersonDetail(string code, string mobile)
        {
            List<string> parts = new List<string> { "شخص", "کد " + code };
            if (!string.IsNullOrWhiteSpace(mobile)) parts.Add(mobile.Trim());
            return string.Join("   •   ", parts);
        }

        /// <summary>
        /// Replaces the items; the first item is selected when the list is not empty, which raises
        /// SelectedIndexChanged.
        /// </summary>
        private static void Fill(ComboBox combo, List<AccountOption> items)
        {
            combo.Items.Clear();
            foreach (AccountOption item in items)
                combo.Items.Add(item);
            if (combo.Items.Count > 0)
                combo.SelectedIndex = 0;
        }

        /// <summary>
        /// Reads all default fee accounts in one query, then takes the first id in the configured
        /// order that still exists and is not recycled. With ids {A, B} and A recycled, B is
        /// chosen. When none qualifies the id is 0 and the box shows the click prompt.
        /// </summary>
        private void LoadFeeAccount()
        {
            long[] ids = clsBankOperation.DefaultFeeAccounts;
            List<TblCustomer> accounts = Db.Read(db => db.TblCustomers
                .Where(c => ids.Contains(c.CustomerID) && c.Recycle == false).ToList());
            foreach (long id in ids)
            {
                TblCustomer found = accounts.FirstOrDefault(a => a.CustomerID == id);
                if (found != null)
                {
                    SetFeeAccount(found.CustomerID, found.CustomerName);
                    return;
                }
            }
            SetFeeAccount(0, "");
        }

        private void SetFeeAccount(long id, string name)
        {
            feeAccountId = id;
            feeAccountName = (name ?? "").Trim();
            txtFeeAccount.Text = id > 0 ? feeAccountName : "برای انتخاب کلیک کنید (F3)";
            // The preview shows the fee line under this account's name, so it is redrawn.
            RefreshPreview();
        }

        private void SelectFeeAccount()
        {
            // Only a transfer has a fee account; F3 and the click are the only callers that reach
            // here.
            if (!IsTransfer) return;
            using (frmSearchCustomer customerSearch = new frmSearchCustomer(true))
            {
                customerSearch.lblTitr.Text = "حساب هزینه کارمزد بانکی را انتخاب کنید";
                // A cancelled search keeps the current account.
                if (customerSearch.ShowDialog(this) == DialogResult.OK && customerSearch.TblCustomerInstance != null)
                    SetFeeAccount(customerSearch.TblCustomerInstance.CustomerID, customerSearch.TblCustomerInstance.CustomerName);
            }
            // Return to the save button whether an account was selected or the search was cancelled.
            btnSave.Focus();
        }

        /// <summary>
        /// The number shown is for information only; the success message uses the number that
        /// clsBankOperation.Save returns.
        /// </summary>
        private void ShowNextDocumentNumber()
        {
            long next = new clsAccount().MaxDocumentNumber();
            txtDocNumber.Text = clsDigits.Convert(next.ToString());
        }

        #endregion

        #region Money and labels

        /// <summary>
        /// Keeps ASCII digits and turns Persian (۰–۹) and Arabic-Indic (٠–٩) digits into ASCII;
        /// separators, signs and letters are dropped, so "۱,۲۳۴" gives "1234" and a parsed value is
        /// never negative.
        /// </summary>
        private static string Digits(string text)
        {
            if (text == null) return "";
            StringBuilder result = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c >= '0' && c <= '9') result.Append(c);
                else if (c >= '۰' && c <= '۹') result.Append((char)('0' + (c - '۰')));
                else if (c >= '٠' && c <= '٩') result.Append((char)('0' + (c - '٠')));
            }
            return result.ToString();
        }

        /// <summary>
        /// Returns 0 for empty text and for digit strings too long for a long, for example 20
        /// digits.
        /// </summary>
        private static long ParseMoney(TextBox box)
        {
            long value;
            return long.TryParse(Digits(box.Text), out value) ? value : 0;
        }

        /// <summary>
        /// The cast to long drops any fraction of a balance before it is formatted.
        /// </summary>
        private static string MoneyText(decimal amount)
        {
            return clsDigits.Convert(CheckFormKit.Money((long)amount));
        }

        /// <summary>
        /// Strips leading zeros, keeps at most the first 18 digits so long.Parse cannot overflow,
        /// writes back the separated form and puts the caret at the end. For example, "0012345" is
        /// reformatted from 12345.
        /// </summary>
        private void FormatMoney(TextBox box)
        {
            if (formatting) return;
            string digits = Digits(box.Text).TrimStart('0');
            string formatted = digits.Length == 0 ? "" : MoneyText(long.Parse(digits.Length > 18 ? digits.Substring(0, 18) : digits));
            // Returns early when nothing changed, which ends the TextChanged round trip without
            // moving the caret.
            if (formatted == box.Text) return;
            formatting = true;
            box.Text = formatted;
            box.SelectionStart = box.Text.Length;
            formatting = false;
        }

        private static string AmountWords(long amount)
        {
            // Any failure in the word conversion only leaves the words label empty.
            try { return Persian_Number_To_String.GET_Number_To_PersianString(amount.ToString()); }
            catch (Exception) { return ""; }
        }

        /// <summary>Debit balance of the account, or credit when negative; read once per account.</summary>
        private decimal BalanceOf(AccountOption option)
        {
            if (option == null || option.AccountId <= 0) return 0;
            decimal value;
            if (!balances.TryGetValue(option.AccountId, out value))
            {
                try { value = Db.Read(db => clsBankOperation.Balance(db, option.AccountId)); }
                catch (Exception ex) { clsErrorLog.Write(ex, "مانده حساب " + option.Title); value = 0; }
                balances[option.AccountId] = value;
            }
            return value;
        }

        /// <summary>
        /// Checked in order: no option gives empty text; a missing ledger account gives a warning
        /// even without permission; a user who may not see balances gets empty text; otherwise the
        /// absolute balance is shown with its side, so −2,500 reads as 2,500 credit and 0 as
        /// settled.
        /// </summary>
        private string BalanceText(AccountOption option)
        {
            if (option == null) return "";
            if (option.AccountId <= 0) return "حساب دفتری این مورد تعریف نشده است.";
            if (!clsAccess.CanSeeBankBalance) return "";
            decimal balance = BalanceOf(option);
            string side = balance > 0 ? "بدهکار" : (balance < 0 ? "بستانکار" : "تسویه");
            return "مانده حساب: " + MoneyText(Math.Abs(balance)) + " ریال (" + side + ")";
        }

        /// <summary>
        /// Refreshes both bank balance labels and turns a label red when its bank has no ledger
        /// account; the header chip follows through BindBankBalance.
        /// </summary>
        private void AccountsChanged()
        {
            AccountOption source = cmbBank.SelectedItem as AccountOption;
            lblBankBalance.Text = BalanceText(source);
            lblBankBalance.ForeColor = source != null && source.AccountId <= 0 ? CheckFormKit.Danger : CheckFormKit.Muted;
            if (IsTransfer)
            {
                AccountOption destination = cmbToBank.SelectedItem as AccountOption;
                lblToBankBalance.Text = BalanceText(destination);
                lblToBankBalance.ForeColor = destination != null && destination.AccountId <= 0 ? CheckFormKit.Danger : CheckFormKit.Muted;
            }
            RefreshPreview();
        }

        /// <summary>Shows the selected party's own account balance in the entry caption.</summary>
        private void PartyChanged()
        {
            // The caption exists only after PlaceFields and never in a transfer.
            if (lblPartyCaption == null) return;
            AccountOption option = cmbParty.SelectedItem as AccountOption;
            lblPartyCaption.Text = option == null
                ? PartyCaption()
                : PartyCaption() + "   •   " + BalanceText(option);
            lblPartyCaption.ForeColor = option != null && option.AccountId <= 0
                ? CheckFormKit.Danger : Color.FromArgb(75, 85, 99);
        }
        #endregion

        #region Receipt / payment rows

        /// <summary>Moves the entered counterparty row into the grid. Returns false and says so
        /// when the row is incomplete, so Enter / the button know not to clear anything.</summary>
        private bool AddParty()
        {
            AccountOption option = cmbParty.SelectedItem as AccountOption;
            if (option == null)
            {
                AppMessageBox.Show(PartyCaption() + " را انتخاب کنید.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                FocusField(cmbParty);
                return false;
            }
            // A counterparty whose chart-of-accounts account is missing would post its voucher
            // line under account 0.
            if (option.AccountId <= 0)
            {
                AppMessageBox.Show("حساب دفتری «" + option.Title + "» تعریف نشده است؛ آن را در تعاریف بررسی کنید.",
                                   "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                FocusField(cmbParty);
                return false;
            }
            // A row against the bank's own account would be a debit and a credit on one account
            // that cancel each other out.
            AccountOption bank = cmbBank.SelectedItem as AccountOption;
            if (bank != null && bank.AccountId == option.AccountId)
            {
                AppMessageBox.Show("«" + option.Title + "» همان حساب دفتری بانک است و نمی\u200Cتواند طرف حساب باشد.",
                                   "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                FocusField(cmbParty);
                return false;
            }
            long amount = ParseMoney(txtPartyAmount);
            if (amount <= 0)
            {
                AppMessageBox.Show("مبلغ این ردیف را وارد کنید.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                FocusField(txtPartyAmount);
                return false;
            }

            // Reference and note are stored trimmed; the option is the combo's own item, so
            // RemoveParty can select it again by reference.
            parties.Add(new PartyRow { Option = option, Amount = amount, Reference = txtPartyReference.Text.Trim(), Note = txtPartyNote.Text.Trim() });
            ClearPartyEntry();
            RefreshParties();
            FocusField(cmbParty);
            return true;
        }

        /// <summary>True while the party entry row still holds an amount, so the save adds it
        /// instead of silently dropping it.</summary>
        private bool PartyEntryPending()
        {
            return cmbParty != null && ParseMoney(txtPartyAmount) > 0;
        }

        private void ClearPartyEntry()
        {
            // Emptying the amount also goes through FormatMoney; PartyChanged below puts the
            // caption back to its plain text.
            cmbParty.SelectedIndex = -1;
            txtPartyAmount.Text = "";
            txtPartyReference.Text = "";
            txtPartyNote.Text = "";
            PartyChanged();
        }

        /// <summary>Removes a row; with <paramref name="edit"/> it is loaded back into the entry
        /// row first, the usual correction for a mistyped party.</summary>
        private void RemoveParty(PartyRow row, bool edit)
        {
            if (row == null) return;
            parties.Remove(row);
            if (edit)
            {
                cmbParty.SelectedItem = row.Option;
                // Written as plain digits; TextChanged reformats them with separators.
                txtPartyAmount.Text = row.Amount.ToString();
                txtPartyReference.Text = row.Reference;
                txtPartyNote.Text = row.Note;
                FocusField(txtPartyAmount);
            }
            RefreshParties();
        }

        /// <summary>
        /// Rebuilds the grid from the list, numbering rows from 1 and tagging each with its
        /// PartyRow. Writing the sum into txtAmount fires its TextChanged, which redraws the
        /// preview. For example, rows of 1,500,000 and 250,000 make the total 1,750,000, and no
        /// rows leave it empty.
        /// </summary>
        private void RefreshParties()
        {
            grdParties.Rows.Clear();
            long total = 0;
            for (int i = 0; i < parties.Count; i++)
            {
                PartyRow row = parties[i];
                int index = grdParties.Rows.Add((i + 1).ToString(), row.Option.ToString(), row.Option.TypeText,
                                                MoneyText(row.Amount), row.Reference, row.Note);
                grdParties.Rows[index].Tag = row;
                total += row.Amount;
            }
            grdParties.ClearSelection();
            // The document's amount IS the sum of its rows; a row changes it, nothing else does.
            txtAmount.Text = total > 0 ? MoneyText(total) : "";
        }

        #endregion

        #region Preview and save

        /// <summary>
        /// Redraws the amount in words, the balanced voucher preview and the footer hint. It
        /// returns at once until grdVoucher exists, because text events can fire while BuildLayout
        /// is still creating controls.
        /// </summary>
        private void RefreshPreview()
        {
            if (grdVoucher == null) return;
            long amount = ParseMoney(txtAmount);
            long fee = IsTransfer ? ParseMoney(txtFee) : 0;
            lblWords.Text = amount > 0 ? AmountWords(amount) + " ریال" : "";

            grdVoucher.Rows.Clear();
            AccountOption source = cmbBank.SelectedItem as AccountOption;
            // Transfer: the destination is debited and the source credited with the amount, and a
            // fee adds a second pair debiting the fee account. For 10,000,000 with a 50,000 fee
            // the source is credited 10,050,000 over four lines.
            if (IsTransfer)
            {
                AccountOption destination = cmbToBank.SelectedItem as AccountOption;
                if (amount > 0 && source != null && destination != null)
                {
                    AddVoucherLine(destination.ToString(), source.ToString(),
                        RowPreview(Text + ": " + source.Title + " ← " + destination.Title, txtReference.Text, null), amount);
                    if (fee > 0)
                        AddVoucherLine(feeAccountId > 0 ? feeAccountName : "حساب هزینه انتخاب نشده", source.ToString(),
                            RowPreview("کارمزد انتقال وجه", txtReference.Text, null), fee);
                }
            }
            else if (source != null)
            {
                // A receipt debits the bank and credits each party; a payment does the reverse.
                // There is one balanced pair per row.
                foreach (PartyRow party in parties)
                {
                    if (IsDeposit)
                        AddVoucherLine(source.ToString(), party.Option.Title,
                            RowPreview("واریز " + party.Option.Title + " به بانک " + source.Title, party.Reference, party.Note), party.Amount);
                    else
                        AddVoucherLine(party.Option.Title, source.ToString(),
                            RowPreview("برداشت از بانک " + source.Title + " و پرداخت به " + party.Option.Title, party.Reference, party.Note), party.Amount);
                }
            }
            grdVoucher.ClearSelection();

            // The footer shows the hint or the total, unless it already shows an error.
            if (!saved && lblMessage.ForeColor != CheckFormKit.Danger)
            {
                string empty = IsTransfer ? "مبلغ را وارد کنید."
                    : (PartyCaption() + " و مبلغ را وارد کنید؛ هر ردیف با Enter یا «افزودن ردیف» اضافه می\u200Cشود.");
                string rows = IsTransfer ? "" : " در " + clsDigits.Convert(parties.Count.ToString()) + " ردیف";
                lblMessage.Text = amount > 0 ? "جمع سند: " + MoneyText(amount + fee) + " ریال" + rows : empty;
            }
        }

        /// <summary>
        /// Adds the reference, the row note and the document description, in that order, to each
        /// preview row's text, skipping any that are blank.
        /// </summary>
        private string RowPreview(string text, string reference, string note)
        {
            if (!string.IsNullOrWhiteSpace(reference)) text += "، پیگیری " + reference.Trim();
            if (!string.IsNullOrWhiteSpace(note)) text += "، " + note.Trim();
            if (!string.IsNullOrWhiteSpace(txtDescription.Text)) text += " - " + txtDescription.Text.Trim();
            return text;
        }

        /// <summary>
        /// Each call adds two rows, debit first, with the same amount on both, so every pair
        /// balances.
        /// </summary>
        private void AddVoucherLine(string debitAccount, string creditAccount, string rowText, long amount)
        {
            grdVoucher.Rows.Add(debitAccount, rowText, MoneyText(amount), clsDigits.Convert("0"));
            grdVoucher.Rows.Add(creditAccount, rowText, clsDigits.Convert("0"), MoneyText(amount));
        }

        /// <summary>
        /// Validates in order (bank, destination or party rows, amount, fee account, date), asks
        /// about shortages, then posts. Every refusal returns and leaves the form as it is.
        /// </summary>
        private void SaveDocument()
        {
            AccountOption source = cmbBank.SelectedItem as AccountOption;
            if (source == null)
            {
                AppMessageBox.Show(BankCaption() + " را انتخاب کنید.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                FocusField(cmbBank);
                return;
            }
            AccountOption destination = null;
            if (IsTransfer)
            {
                destination = cmbToBank.SelectedItem as AccountOption;
                if (destination == null)
                {
                    AppMessageBox.Show("حساب بانکی مقصد را انتخاب کنید.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    FocusField(cmbToBank);
                    return;
                }
                // Banks are compared by bank-table id, since both combos hold items from the same
                // list.
                if (source.Id == destination.Id)
                {
                    AppMessageBox.Show("حساب بانکی مبدأ و مقصد نباید یکی باشند.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    FocusField(cmbToBank);
                    return;
                }
            }
            else
            {
                // A typed but unconfirmed row is added rather than ignored: it holds real data.
                if (PartyEntryPending() && !AddParty()) return;
                if (parties.Count == 0)
                {
                    AppMessageBox.Show(PartyCaption() + " و مبلغ را وارد کنید.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    FocusField(cmbParty);
                    return;
                }
            }
            // For a receipt or payment this is the rows' sum that RefreshParties wrote, so it
            // matches the parties sent below.
            long amount = ParseMoney(txtAmount);
            if (amount <= 0)
            {
                AppMessageBox.Show("مبلغ را وارد کنید.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                FocusField(IsTransfer ? txtAmount : txtPartyAmount);
                return;
            }
            long fee = IsTransfer ? ParseMoney(txtFee) : 0;
            if (fee > 0 && feeAccountId <= 0)
            {
                AppMessageBox.Show("حساب هزینه کارمزد را انتخاب کنید.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                SelectFeeAccount();
                return;
            }
            DateTime documentDate = DateTime.Today;
            bool dateEntered = false;
            try
            {
                // The masked text must hold at least 10 characters besides the underscores. A
                // failed conversion or a year before 1900 falls back to the default date, which is
                // written back so the user sees the date used.
                if (mskDate.Text.Replace("_", "").Length >= 10)
                {
                    documentDate = mskDate.English_Date;
                    dateEntered = documentDate.Year >= 1900;
                }
            }
            catch (Exception) { }
            if (!dateEntered)
            {
                documentDate = clsPublic.DefaultInputDate.Date;
                mskDate.Text = documentDate.ToShortDateString();
            }

            // Warn from the same balances the preview reads, so the promise matches.
            List<string> shortages = new List<string>();
            if (IsDeposit)
            {
                // Only tills are checked: a person may owe money, so a person's balance going
                // negative is normal life, not a mistake.
                foreach (var group in parties.Where(p => !p.Option.IsPerson).GroupBy(p => p.Option))
                {
                    long deposit = group.Sum(p => p.Amount);
                    decimal balance = BalanceOf(group.Key);
                    if (balance < deposit)
                        shortages.Add("مانده حساب «" + group.Key.Title + "» (" + MoneyText(balance) + " ریال) کمتر از مبلغ واریز از آن ("
                                      + MoneyText(deposit) + " ریال) است.");
                }
            }
            else
            {
                decimal balance = BalanceOf(source);
                if (balance < amount + fee)
                    shortages.Add("مانده حساب «" + source.Title + "» (" + MoneyText(balance) + " ریال) "
                                  + "کمتر از مبلغ این سند (" + MoneyText(amount + fee) + " ریال) است.");
            }
            if (shortages.Count > 0 && AppMessageBox.Show(
                string.Join("\n", shortages) + "\nسند ثبت شود؟",
                Text, MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;

            // For receipts and payments Amount and Reference stay empty, because each party
            // carries its own amount and reference.
            clsBankOperation.Request request = new clsBankOperation.Request
            {
                Kind = kind,
                BankId = source.Id,
                ToBankId = IsTransfer ? destination.Id : 0,
                Amount = IsTransfer ? amount : 0,
                Fee = fee,
                FeeAccountId = fee > 0 ? feeAccountId : 0,
                Date = documentDate,
                Reference = IsTransfer ? txtReference.Text : "",
                Description = txtDescription.Text
            };
            foreach (PartyRow row in parties)
                request.Parties.Add(new clsBankOperation.Party
                {
                    // A till points to its cash row, a person to their chart-of-accounts account:
                    // never store one kind's account id in the column that holds the other's.
                    CashId = row.Option.IsPerson ? 0 : row.Option.Id,
                    CustomerId = row.Option.IsPerson ? row.Option.AccountId : 0,
                    Amount = row.Amount, Reference = row.Reference, Note = row.Note
                });

            long documentNumber = 0;
            // A problem text from clsBankOperation.Save is shown, and the delegate returns false.
            // On failure the displayed next number is read again, and any error from that read is
            // only logged.
            bool ok = Db.Save(delegate
            {
                string problem = clsBankOperation.Save(request, out documentNumber);
                if (problem != null)
                {
                    AppMessageBox.Show(problem, "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                return true;
            });
            if (!ok)
            {
                try { ShowNextDocumentNumber(); }
                catch (Exception reloadException)
                {
                    clsErrorLog.Write(reloadException, "شماره سند بعد از ذخیره ناموفق");
                }
                return;
            }

            // If reading either option throws, the default stays true.
            bool showMessage = true;
            try { showMessage = clsOption.ShowSuccedMessageAfterSaveOdeEdit; }
            catch (Exception) { }
            if (showMessage)
                AppMessageBox.Show(string.Format("سند {0} به شماره {1} ثبت شد.", Text, clsDigits.Convert(documentNumber.ToString())),
                              "ذخیره", MessageBoxButtons.OK, MessageBoxIcon.Information);

            bool closeAfter = true;
            try { closeAfter = clsOption.ClosFormAfterSaveData; }
            catch (Exception) { }
            if (closeAfter)
            {
                // saved and DialogResult are set before Close, so OnFormClosing lets the form
                // close without asking.
                saved = true;
                DialogResult = DialogResult.OK;
                Close();
                return;
            }

            // The stay-open path clears the balance cache so post-save balances are read again,
            // clears the entered values, and keeps the banks and the date.
            balances.Clear();
            txtDescription.Text = "";
            if (IsTransfer)
                txtAmount.Text = txtFee.Text = txtReference.Text = "";
            else
            {
                parties.Clear();
                ClearPartyEntry();
                RefreshParties();
            }
            ShowNextDocumentNumber();
            AccountsChanged();
            // Written after AccountsChanged, whose RefreshPreview would otherwise replace this
            // message with the empty hint.
            lblMessage.Text = string.Format("سند شماره {0} ثبت شد؛ سند بعدی را وارد کنید.", clsDigits.Convert(documentNumber.ToString()));
            FocusField(mskDate);
        }

        /// <summary>
        /// F2 saves, Esc closes, F3 picks the fee account in a transfer, and Enter is taken only
        /// when MoveNextOnEnter handles it; every other key goes to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F2) { SaveDocument(); return true; }
            if (keyData == Keys.Escape) { Close(); return true; }
            if (keyData == Keys.F3 && IsTransfer) { SelectFeeAccount(); return true; }
            if (keyData == Keys.Return && MoveNextOnEnter()) return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>Enter behaves like Tab across the visible fields; on the last field it jumps
        /// to the save button.</summary>
        private bool MoveNextOnEnter()
        {
            // The order is rebuilt on each call, so the fee account is included only while a fee
            // is typed.
            List<Control> order = new List<Control> { mskDate };
            if (IsTransfer) order.Add(txtReference);
            order.Add(txtDescription);
            order.Add(cmbBank);
            if (IsTransfer)
            {
                order.Add(cmbToBank);
                order.Add(txtAmount);
                order.Add(txtFee);
                if (ParseMoney(txtFee) > 0) order.Add(txtFeeAccount);
            }
            else
            {
                order.Add(cmbParty);
                order.Add(txtPartyAmount);
                order.Add(txtPartyReference);
                order.Add(txtPartyNote);
            }

            int current = order.FindIndex(delegate(Control c) { return c.ContainsFocus; });
            // Focus outside this list, such as on a button or the grid, leaves Enter to the normal
            // handling.
            if (current < 0) return false;

            Control focused = order[current];
            if (focused == txtFeeAccount)
            {
                SelectFeeAccount();
                return true;
            }
            // An empty entry row with rows already added goes on to the save button; Enter on
            // the note adds the typed row.
            if (!IsTransfer && focused == cmbParty && cmbParty.SelectedItem == null && txtPartyAmount.Text.Length == 0 && parties.Count > 0)
            {
                btnSave.Focus();
                return true;
            }
            if (!IsTransfer && focused == txtPartyNote)
            {
                // On the note, Enter adds the row; if AddParty refuses, it has already moved focus
                // to the field to correct.
                AddParty();
                return true;
            }

            if (current == order.Count - 1)
            {
                btnSave.Focus();
                return true;
            }
            Control next = order[current + 1];
            FocusField(next);
            // When arriving at a bank combo with more than one bank, its popup opens after the
            // focus change has finished.
            if (next == cmbBank && cmbBank.Items.Count > 1)
                BeginInvoke(new Action(delegate { ((frmCheckDeposit.SearchCombo)cmbBank).ShowPopup(null); }));
            return true;
        }

        private static void FocusField(Control c)
        {
            // Text in text boxes is selected so typing replaces it.
            c.Focus();
            TextBoxBase text = c as TextBoxBase;
            if (text != null) text.SelectAll();
        }

        #endregion

        #region Drafts

        /// <summary>
        /// Keeps the transfer's fee account and every party row with its option identity, title,
        /// amount, reference and note, and returns null when there is neither. The title is stored
        /// so LoadDraft can name rows it cannot match.
        /// </summary>
        string IDraftForm.SaveDraft()
        {
            XElement state = new XElement("bank");
            if (IsTransfer && feeAccountId > 0)
                state.Add(new XElement("fee", new XAttribute("id", feeAccountId), new XAttribute("name", DraftValue.Safe(feeAccountName))));
            foreach (PartyRow row in parties)
                state.Add(new XElement("p",
                    new XAttribute("person", row.Option.IsPerson ? 1 : 0),
                    new XAttribute("id", row.Option.Id),
                    new XAttribute("acc", row.Option.AccountId),
                    new XAttribute("title", DraftValue.Safe(row.Option.Title ?? "")),
                    new XAttribute("amount", row.Amount),
                    new XAttribute("ref", DraftValue.Safe(row.Reference ?? "")),
                    new XAttribute("note", DraftValue.Safe(row.Note ?? ""))));
            return state.HasElements ? state.ToString(SaveOptions.DisableFormatting) : null;
        }

        /// <summary>
        /// Restores the fee account for a transfer and rebuilds party rows from the combo's current
        /// items. Rows whose account is no longer listed are skipped and named in red in the
        /// footer, and amounts are taken as stored.
        /// </summary>
        void IDraftForm.LoadDraft(string state)
        {
            XElement root = XElement.Parse(state);
            XElement fee = root.Element("fee");
            if (fee != null && IsTransfer) SetFeeAccount((long)fee.Attribute("id"), (string)fee.Attribute("name"));
            List<string> orphans = new List<string>();
            foreach (XElement element in root.Elements("p"))
            {
                // Person rows match on the ledger account alone, because persons keep Id 0; till
                // rows must match both the account and the till's id.
                bool person = (int)element.Attribute("person") == 1;
                long account = (long)element.Attribute("acc");
                int tillId = (int)element.Attribute("id");
                // A till is located by its own table identifier, a person by their account: a
                // purely numeric match would pick the first till whose id merely collides with a
                // person's account id and reload the wrong counterparty.
                AccountOption match = cmbParty == null ? null
                    : cmbParty.Items.OfType<AccountOption>().FirstOrDefault(o => o.IsPerson == person
                        && o.AccountId == account
                        && (person || o.Id == tillId));
                if (match == null)
                    orphans.Add((string)element.Attribute("title"));
                else
                    parties.Add(new PartyRow
                    {
                        Option = match,
                        Amount = (long)element.Attribute("amount"),
                        Reference = (string)element.Attribute("ref"),
                        Note = (string)element.Attribute("note")
                    });
            }
            // RefreshParties also writes the total, which redraws the preview; the explicit call
            // covers a transfer, where there is no parties grid.
            if (cmbParty != null) RefreshParties();
            RefreshPreview();
            if (orphans.Count > 0)
            {
                lblMessage.ForeColor = CheckFormKit.Danger;
                lblMessage.Text = "این ردیف\u200Cها بازیابی نشد چون حسابشان دیگر در فهرست نیست: " + string.Join("، ", orphans);
            }
        }

        /// <summary>
        /// A short description of the unsaved document: bank title, row count and amount, joined by
        /// commas. A transfer uses its typed amount; the other modes sum the rows.
        /// </summary>
        internal string DraftSummary()
        {
            List<string> parts = new List<string>();
            AccountOption source = cmbBank.SelectedItem as AccountOption;
            if (source != null) parts.Add(source.Title);
            if (!IsTransfer && parties.Count > 0) parts.Add(parties.Count + " ردیف");
            long amount = IsTransfer ? ParseMoney(txtAmount) : parties.Sum(p => p.Amount);
            if (amount > 0) parts.Add("مبلغ " + MoneyText(amount) + " ریال");
            return string.Join("، ", parts);
        }
        #endregion

        /// <summary>The close must be a confirmed one while anything has been typed: the values
        /// live only in this window.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Counts as unsaved data: a typed amount, prepared rows, or an amount still in the
            // entry row. A successful save, or an OK dialog result, skips the question, and its
            // default answer is No.
            bool hasData = ParseMoney(txtAmount) > 0 || parties.Count > 0 || PartyEntryPending();
            if (!saved && DialogResult != DialogResult.OK && hasData)
            {
                if (AppMessageBox.Show("سند ذخیره نشده است. بدون ذخیره خارج می\u200Cشوید؟",
                                   "خروج", MessageBoxButtons.YesNo,
                                   MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }
            base.OnFormClosing(e);
        }
    }
}
