/*
 * Implements a right-to-left WinForms dialog for correcting a check's number, due date and (for
 * checks not issued by us) bank, branch and account, while its amount stays read-only. The flow
 * is: a query is resolved to a clsCheckTrack.CheckRef by Search, ShowCheck loads its editable
 * clsCheckEdit.Specs and fills the fields and timeline, and SaveEdit validates the inputs, asks
 * for confirmation, writes through clsCheckEdit.Save inside Db.Save and reloads the check. The
 * fields current and specs hold the loaded check between these steps, and specs being null is what
 * disables editing. Field positions are computed once in OnLoad, after the layout has given the
 * cards their final widths.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using BellaVan.Classes;
using BellaVan.Core;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;

namespace BellaVan
{
    /// <summary>
    /// اصلاح مشخصات چک (شماره، تاریخ، بانک، شعبه، حساب) با سابقهٔ اصلاح
    /// </summary>
    public class frmCheckEdit : frmJaltelin
    {
        /// <summary>
        /// Accent colour shared by the search card, the edit card, the history card, the banner and
        /// the footer document actions.
        /// </summary>
        private static readonly Color EditAccent = Color.FromArgb(217, 119, 6);

        /// <summary>
        /// Query passed to the constructor; OnShown runs a search with it once the form is visible.
        /// </summary>
        private readonly string initialQuery;
        /// <summary>
        /// Check currently shown; also set when its specs fail to load, so SaveEdit checks both
        /// this and specs.
        /// </summary>
        private clsCheckTrack.CheckRef current;
        /// <summary>
        /// Loaded editable values of current; null means nothing is editable and the edit controls
        /// stay disabled.
        /// </summary>
        private clsCheckEdit.Specs specs;
        /// <summary>
        /// Guards OnLoad so fields are placed and the form reset only once, even if OnLoad runs
        /// again.
        /// </summary>
        private bool placed;

        private TextBox txtQuery;
        private Button btnSearch;
        private Label lblResult;
        private SettingsCard cardSearch;

        private SettingsCard cardEdit;
        private TextBox txtNumber;
        private MaskedTextBox mskDue;
        private ComboBox cmbBank;
        private TextBox txtBranch;
        private TextBox txtBranchCode;
        private TextBox txtJari;
        private TextBox txtAmount;
        private TextBox txtReason;
        private Label lblInfo;

        private Label lblHistoryHint;
        private DataGridView grdTimeline;
        private Label lblMessage;
        private Button btnSave;

        public frmCheckEdit() : this(null) { }

        public frmCheckEdit(string query)
        {
            initialQuery = query;
            ModernFields = false;
            KeyPreview = true;
            Text = "اصلاح مشخصات چک";
            var area = Screen.PrimaryScreen.WorkingArea;
            // Fits the window to the primary screen's working area, e.g. a 1366x728 area gives
            // 1140x668; MinimumSize can still enlarge it past that.
            ClientSize = new Size(Math.Min(1140, area.Width - 20), Math.Min(800, area.Height - 60));
            MinimumSize = new Size(960, 660);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        // ------------------------------------------------------------------
        #region فرم

        private void BuildLayout()
        {
            txtQuery = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 24 };
            btnSearch = CheckFormKit.NewButton("جستجو");
            btnSearch.Click += delegate { Search(); };
            lblResult = new Label
            {
                AutoSize = false,
                AutoEllipsis = true,
                BackColor = Color.Transparent,
                ForeColor = CheckFormKit.Muted,
                Font = CheckFormKit.Regular(8.75f),
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft
            };
            cardSearch = CheckFormKit.FieldCard("جستجوی چک", EditAccent);

            txtNumber = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 18 };
            // Due-date entry using the Date mask; TryDate reads it back and rejects partial or
            // pre-1900 values.
            mskDue = new MaskedTextBox { Masked = Mask.Date };
            cmbBank = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            txtBranch = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 50 };
            txtBranchCode = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 9 };
            txtJari = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 50 };
            // Amount is shown for reference only; it is read-only and skipped by Tab, and SaveEdit
            // never copies it into the saved specs.
            txtAmount = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, ReadOnly = true, TabStop = false };
            txtReason = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 400 };
            lblInfo = new Label
            {
                AutoSize = false,
                BackColor = Color.Transparent,
                ForeColor = CheckFormKit.Muted,
                Font = CheckFormKit.Regular(8.75f),
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft
            };
            cardEdit = CheckFormKit.FieldCard("مشخصات چک", EditAccent);

            lblHistoryHint = new Label { Text = "اصلاح‌ها با رنگ زرد مشخص شده‌اند" };
            var historyCard = CheckFormKit.Card("سابقه چک و اصلاح‌ها", lblHistoryHint, EditAccent);
            grdTimeline = CheckFormKit.Grid();
            grdTimeline.TabStop = false;
            CheckFormKit.AddColumn(grdTimeline, "clmRow", "ردیف", 50);
            CheckFormKit.AddColumn(grdTimeline, "clmDate", "تاریخ", 100);
            CheckFormKit.AddColumn(grdTimeline, "clmEvent", "رویداد", 250);
            // Only this column fills the spare width; wrapping plus AllCells row sizing lets long
            // change descriptions grow the row height instead of being cut off.
            CheckFormKit.AddColumn(grdTimeline, "clmParty", "طرف حساب / تغییرها", 300).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grdTimeline, "clmDocument", "سند", 80);
            CheckFormKit.AddColumn(grdTimeline, "clmSource", "منبع / کاربر", 110);
            grdTimeline.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            grdTimeline.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            historyCard.CardBody().Controls.Add(grdTimeline);

            var body = CheckFormKit.Root(new float[] { 128, 252, 0 });
            body.Controls.Add(cardSearch, 0, 0);
            body.Controls.Add(cardEdit, 0, 1);
            body.Controls.Add(historyCard, 0, 2);

            lblMessage = new Label();
            btnSave = CheckFormKit.NewButton("ذخیره اصلاح" + Environment.NewLine + "(F2)", primary: true);
            btnSave.Name = "btnSaveCheckEdit";
            btnSave.Width = 150;
            btnSave.Click += delegate { SaveEdit(); };
            var btnExit = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)");
            btnExit.Name = "btnExitCheckEdit";
            btnExit.Width = 130;
            btnExit.Click += delegate { Close(); };
            Controls.Add(body);
            var footer = CheckFormKit.Footer(lblMessage, btnSave, btnExit);
            Controls.Add(footer);
            var banner = CheckFormKit.Banner(Text, "شماره چک یا شناسه صیادی را وارد کنید و Enter بزنید" +
                "   •   چک خرج‌شده (واگذارشده) هم قابل اصلاح است و سابقه اصلاح می‌ماند   •   F2 ذخیره", "\uE70F", EditAccent);
            Controls.Add(banner);
            // Hooks the footer and its Save button into the shared document actions; the returned
            // object is then given this form's glyph, accent and an empty subtitle before being
            // added to the banner.
            var doc = clsDocActions.AttachFooter(this, footer, btnExit, new Button[] { btnSave });
            doc.Glyph = "\uE70F";
            doc.Accent = EditAccent;
            doc.Subtitle = () => "";
            CheckFormKit.AddBannerActions(banner, doc);
        }

        private void PlaceFields()
        {
            // Controls are laid out right to left: each field's left edge is the previous left
            // edge minus an 8-pixel gap and the field's width, and the last field in a row
            // stretches from x=16 to whatever is left.
            var topRight = AnchorStyles.Top | AnchorStyles.Right;
            var topStretch = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            const int fieldTop = 44;
            int right = cardSearch.Width - 16;
            // With a search card 1100 wide, right is 1084 and the query box starts at 804 with
            // width 280; the button then starts at 804-8-100 = 696 and the result label spans 16
            // to 688.
            int width = right - 280;
            CheckFormKit.PlaceField(cardSearch, "شماره چک یا شناسه صیادی", txtQuery, width, 280, fieldTop, topRight);
            right = width - 8 - 100;
            CheckFormKit.PlaceButton(cardSearch, btnSearch, right, 100, fieldTop, topRight);
            lblResult.Parent = cardSearch;
            // Math.Max keeps the result label at least 60 wide if the card is narrow enough to
            // push the button close to the left edge.
            lblResult.SetBounds(16, fieldTop + 20, Math.Max(60, right - 8 - 16), 38);
            lblResult.Anchor = topStretch;

            int row1 = fieldTop;
            // Second row sits below the first field's caption, box and a 10-pixel gap: 44+20+38+10
            // = 112; the info label then goes at 112+20+38+8 = 178.
            int row2 = row1 + 20 + 38 + 10;
            right = cardEdit.Width - 16;
            width = right - 170;
            CheckFormKit.PlaceField(cardEdit, "شماره چک", txtNumber, width, 170, row1, topRight);
            right = width - 8;
            width = right - 130;
            CheckFormKit.PlaceField(cardEdit, "تاریخ سررسید", mskDue, width, 130, row1, topRight);
            right = width - 8;
            // Bank combo fills the rest of the first row after the number (170) and due date
            // (130), and is anchored to stretch when the form is resized.
            CheckFormKit.PlaceField(cardEdit, "بانک", cmbBank, 16, right - 16, row1, topStretch);
            right = cardEdit.Width - 16;
            width = right - 170;
            CheckFormKit.PlaceField(cardEdit, "مبلغ (ریال، بدون امکان تغییر)", txtAmount, width, 170, row2, topRight);
            right = width - 8;
            width = right - 170;
            CheckFormKit.PlaceField(cardEdit, "شماره حساب", txtJari, width, 170, row2, topRight);
            right = width - 8;
            width = right - 100;
            CheckFormKit.PlaceField(cardEdit, "کد شعبه", txtBranchCode, width, 100, row2, topRight);
            right = width - 8;
            width = right - 170;
            CheckFormKit.PlaceField(cardEdit, "نام شعبه", txtBranch, width, 170, row2, topRight);
            right = width - 8;
            CheckFormKit.PlaceField(cardEdit, "علت اصلاح (اختیاری)", txtReason, 16, right - 16, row2, topStretch);
            lblInfo.Parent = cardEdit;
            lblInfo.SetBounds(16, row2 + 20 + 38 + 8, cardEdit.Width - 32, 24);
            lblInfo.Anchor = topStretch;
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                placed = true;
                // Forces layout first so cardSearch.Width and cardEdit.Width are final before
                // PlaceFields computes coordinates from them.
                PerformLayout();
                PlaceFields();
                // Starts in the empty state: all edit controls disabled and the bank list cleared.
                ShowCheck(null);
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ActiveControl = txtQuery;
            // Runs the initial search after the form is shown, so any message or chooser dialog
            // Search opens appears over a visible form.
            if (!string.IsNullOrEmpty(initialQuery))
            {
                txtQuery.Text = initialQuery;
                Search();
            }
        }



        #endregion

        // ------------------------------------------------------------------
        #region جستجو

        private void Search()
        {
            // Input goes through clsSayad.Digits and is then accepted only if every remaining
            // character is a digit; empty input is rejected the same way.
            string query = clsSayad.Digits(txtQuery.Text).Trim();
            if (query.Length == 0 || !query.All(char.IsDigit))
            {
                Result("شماره چک یا شناسه صیادی را با رقم وارد کنید.", true);
                return;
            }
            try
            {
                clsCheckTrack.CheckRef found = null;
                // A 16-digit query is tried first as a Sayad ID; if that finds nothing it falls
                // through to a lookup by check number.
                if (query.Length == 16)
                    found = clsCheckTrack.FindBySayadId(query);
                if (found == null)
                {
                    // TryParse fails for values beyond long's range, e.g. a 20-digit entry, which
                    // the 24-character box allows.
                    if (!long.TryParse(query, out long number))
                    {
                        Result("شماره وارد شده درست نیست.", true);
                        return;
                    }
                    // Only matches with a CheckID above zero are kept, so the CheckID == 0 case
                    // below can only come from the Sayad ID lookup.
                    var matches = clsCheckTrack.FindByNumber(number).Where(c => c.CheckID > 0).ToList();
                    if (matches.Count == 0)
                    {
                        ShowCheck(null);
                        Result(query.Length == 16
                            ? "چکی با این شناسه صیادی پیدا نشد."
                            : "چکی با شماره " + query + " در اسناد پیدا نشد.", true);
                        return;
                    }
                    // With one match it is used directly; with several the user picks one, and
                    // cancelling the chooser returns without changing the shown check or the
                    // result text.
                    found = matches.Count == 1 ? matches[0] : CheckChooserDialog.Choose(
                        this, matches, "چند چک با شماره " + query + " ثبت شده است؛ یکی را انتخاب کنید");
                    if (found == null)
                        return;
                }
                if (found.CheckID == 0)
                {
                    ShowCheck(null);
                    Result("این چک فقط ثبت صیادی دارد و در اسناد برنامه نیست؛ مشخصاتش را از «ثبت چک صیادی» اصلاح کنید.", true);
                    return;
                }
                ShowCheck(found);
                // ShowCheck leaves specs null when clsCheckEdit.Load returns nothing for the
                // check, so that case is reported as an error here.
                Result(specs == null ? "سند این چک حذف شده یا چک پیدا نشد." : "چک پیدا شد.", specs == null);
            }
            catch (Exception ex)
            {
                // Errors are logged and shown in the result label; the previously shown check
                // stays on the form.
                clsErrorLog.Write(ex, "جستجوی چک برای اصلاح مشخصات");
                Result("جستجو انجام نشد: " + ex.Message, true);
            }
        }

        private void Result(string text, bool error)
        {
            lblResult.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Success;
            lblResult.Text = text;
        }

        /// <summary>
        /// Combo entry pairing a bank id with its caption; ToString supplies the text the combo
        /// displays.
        /// </summary>
        private class BankOption
        {
            public int BankId;
            public string Text;
            public override string ToString() { return Text; }
        }

        private void LoadBanks(int currentBankId)
        {
            // حتی بانک‌های حذف‌شده هم در گزینه‌ها می‌مانند تا چک روی گزینهٔ اشتباه نرود
            var banks = Db.Read(db => db.TblBanks
                .Where(b => b.BankId > 0 && (b.Recycle == 0 || b.BankId == currentBankId))
                .OrderBy(b => b.BankName)
                .Select(b => new BankOption
                {
                    BankId = b.BankId,
                    Text = b.BankName +
                           (b.Branch != null && b.Branch != "" ? "، شعبه " + b.Branch : "") +
                           (b.Jari != null && b.Jari != "" ? "، حساب " + b.Jari : "")
                }).ToList());
            cmbBank.Items.Clear();
            foreach (BankOption bank in banks)
                cmbBank.Items.Add(bank);
            // Clears the selection first; if no listed bank matches currentBankId the combo stays
            // unselected and SaveEdit asks the user to pick a bank.
            cmbBank.SelectedIndex = -1;
            for (int i = 0; i < cmbBank.Items.Count; i++)
                if (((BankOption)cmbBank.Items[i]).BankId == currentBankId) { cmbBank.SelectedIndex = i; break; }
        }

        private void ShowCheck(clsCheckTrack.CheckRef c)
        {
            current = c;
            // Specs are loaded only for checks with a positive CheckID; anything else goes to the
            // empty state.
            specs = c != null && c.CheckID > 0 ? clsCheckEdit.Load(c.CheckID) : null;
            grdTimeline.Rows.Clear();
            bool loaded = specs != null;
            txtNumber.Enabled = mskDue.Enabled = txtReason.Enabled = btnSave.Enabled = loaded;
            // Bank, branch and account stay locked for our own checks, while number, due date and
            // reason remain editable.
            bool bankEditable = loaded && !specs.IsOwnCheck;
            txtBranchCode.Enabled = txtBranch.Enabled = txtJari.Enabled = cmbBank.Enabled = bankEditable;
            if (!loaded)
            {
                txtNumber.Text = txtBranch.Text = txtBranchCode.Text = txtJari.Text = txtAmount.Text = txtReason.Text = "";
                // Restores the empty box BuildLayout makes; the mask holds the century digits (a
                // "13" typed over them left an invalid date that blocked closing).
                mskDue.Text = "";
                cmbBank.Items.Clear();
                lblInfo.Text = "";
                lblMessage.Text = "";
                return;
            }
            txtNumber.Text = specs.CheckNumber.ToString();
            mskDue.Text = specs.CheckDate.ToShortDateString();
            txtAmount.Text = CheckFormKit.Money(specs.Amount);
            txtBranch.Text = specs.BranchName ?? "";
            txtBranchCode.Text = specs.BranchCode.HasValue ? specs.BranchCode.Value.ToString() : "";
            // An account stored as "0" is shown as an empty box.
            txtJari.Text = specs.Jari == "0" ? "" : (specs.Jari ?? "");
            txtReason.Text = "";
            LoadBanks(specs.BankId);

            string info = string.IsNullOrWhiteSpace(current.CustomerName)
                ? "" : (current.IsOwnCheck ? "صادره برای " : "دریافت از ") + current.CustomerName.Trim() + "   •   ";
            string status = "وضعیت فعلی: " + clsCheckEdit.StatusName(specs.Status);
            lblInfo.Text = info + status + (specs.IsOwnCheck ? "   •   بانک چک خودمان قابل اصلاح نیست (در سند پرداخت است)" : "");
            // Status 2 is drawn in the warning colour, every other status in the muted colour.
            lblInfo.ForeColor = specs.Status == 2 ? CheckFormKit.WarnInk : CheckFormKit.Muted;
            FillTimeline();
        }

        private void FillTimeline()
        {
            grdTimeline.Rows.Clear();
            if (current == null)
                return;
            // Rows are numbered from 1 in the order Timeline returns them, and rows flagged Edit
            // are shaded with the warning background.
            var timeline = clsCheckTrack.Timeline(current);
            int row = 1;
            foreach (clsCheckTrack.TimelineRow r in timeline)
            {
                int index = grdTimeline.Rows.Add(row++, r.Date.ToShortDateString(), r.Event, r.Party, r.Document, r.Source);
                if (r.Edit)
                    grdTimeline.Rows[index].DefaultCellStyle.BackColor = CheckFormKit.WarnBack;
            }
            grdTimeline.ClearSelection();
            // Footer summary, e.g. 7 rows of which 2 are edits gives the counts 7 and 2.
            lblMessage.Text = timeline.Count + " رویداد، " + timeline.Count(r => r.Edit) + " اصلاح";
        }

        private static long ParseLong(string text)
        {
            // Keeps only digit characters after clsSayad.Digits, so "12-345" becomes 12345; empty
            // or overflowing input yields 0, which SaveEdit treats as no number.
            string digits = new string(clsSayad.Digits(text).Where(char.IsDigit).ToArray());
            return digits.Length > 0 && long.TryParse(digits, out long value) ? value : 0;
        }

        private static bool TryDate(MaskedTextBox mask, out DateTime date)
        {
            date = DateTime.MinValue;
            try
            {
                // A partly typed mask still contains underscores, so fewer than 10 characters
                // remain and the date is rejected before conversion is tried.
                if (mask.Text.Replace("_", "").Length < 10)
                    return false;
                // Conversion failures from English_Date are caught below and reported as an
                // invalid date.
                date = mask.English_Date;
                return date.Year > 1900;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void SaveEdit()
        {
            // Nothing is saved unless a check and its specs are loaded; F2 is also ignored while
            // btnSave is disabled.
            if (specs == null || current == null)
                return;
            long number = ParseLong(txtNumber.Text);
            if (number <= 0)
            {
                AppMessageBox.Show("شماره چک را وارد کنید.", "اصلاح مشخصات چک", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtNumber.Focus();
                return;
            }
            if (!TryDate(mskDue, out DateTime dueDate))
            {
                AppMessageBox.Show("تاریخ سررسید را درست وارد کنید.", "اصلاح مشخصات چک", MessageBoxButtons.OK, MessageBoxIcon.Information);
                mskDue.Focus();
                return;
            }
            // New specs carry only the id, number and due date; the bank fields are filled in
            // below only for checks that are not our own.
            var value = new clsCheckEdit.Specs
            {
                CheckID = specs.CheckID,
                CheckNumber = number,
                CheckDate = dueDate
            };
            if (!specs.IsOwnCheck)
            {
                var bank = cmbBank.SelectedItem as BankOption;
                if (bank == null)
                {
                    AppMessageBox.Show("بانک چک را انتخاب کنید.", "اصلاح مشخصات چک", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    cmbBank.Focus();
                    return;
                }
                string codeText = new string(clsSayad.Digits(txtBranchCode.Text).Where(char.IsDigit).ToArray());
                int branchCode = 0;
                // An empty branch code is allowed and saved as null; non-empty text that does not
                // fit in an int is rejected.
                if (codeText.Length > 0 && !int.TryParse(codeText, out branchCode))
                {
                    AppMessageBox.Show("کد شعبه درست نیست.", "اصلاح مشخصات چک", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtBranchCode.Focus();
                    return;
                }
                value.BankId = bank.BankId;
                value.BranchName = txtBranch.Text;
                value.BranchCode = codeText.Length == 0 ? (int?)null : branchCode;
                value.Jari = clsSayad.Digits(txtJari.Text);
            }
            string statusName = clsCheckEdit.StatusName(specs.Status);
            // Statuses other than 1 and 8 get an extra warning naming the status; the dialog
            // defaults to No (Button2).
            bool statusNote = specs.Status != 1 && specs.Status != 8;
            DialogResult answer = AppMessageBox.Show(
                "مشخصات چک شماره " + specs.CheckNumber + " اصلاح شود؟" +
                (statusNote ? "\n\nاین چک «" + statusName + "» است. اصلاح روی همه گردش‌های چک اعمال می‌شود و مقدار قبلی و جدید در سابقه چک می‌ماند." : "\n\nمقدار قبلی و جدید در سابقه چک می‌ماند."),
                "اصلاح مشخصات چک", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (answer != DialogResult.Yes)
                return;
            // Id and reason are copied into locals that the save lambda captures, and summary is
            // filled through the out parameter for the message after the save.
            long checkId = specs.CheckID;
            string reason = txtReason.Text;
            string summary = null;
            if (!Db.Save(() =>
            {
                // A non-null string from clsCheckEdit.Save is an error message; the lambda shows
                // it and returns false, and when Db.Save returns false the method stops without a
                // success message.
                string error = clsCheckEdit.Save(checkId, value, reason, out summary);
                if (error != null)
                {
                    AppMessageBox.Show(error, "اصلاح مشخصات چک", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                return true;
            }))
                return;
            AppMessageBox.Show("مشخصات چک اصلاح شد." + "\n\n" + summary, "اصلاح مشخصات چک", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Reloads the check from the database by id; if FindRoot returns null the old
            // reference is reused, and ShowCheck then reloads specs and the timeline either way.
            clsCheckTrack.CheckRef refreshed = clsCheckTrack.FindRoot(checkId);
            ShowCheck(refreshed ?? current);
            Result("اصلاح ثبت شد.", false);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter triggers a search only while the query box has focus; returning true consumes
            // each of the handled keys.
            if (keyData == Keys.Return && txtQuery.Focused)
            {
                Search();
                return true;
            }
            // F2 uses btnSave.Enabled as its guard, so it does nothing until ShowCheck has loaded
            // specs.
            if (keyData == Keys.F2 && btnSave.Enabled)
            {
                SaveEdit();
                return true;
            }
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }


        #endregion
    }
}
