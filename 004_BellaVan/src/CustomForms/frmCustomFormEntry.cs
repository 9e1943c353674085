/*
 * Runs a dialog that enters, edits, views or only collects the values of one record of a
 * user-defined form, built from its definition. The constructor seeds the record, either the one
 * passed in or a new one prefilled with link data from Options. BuildLayout creates the field
 * view, the optional linked-document card, the footer buttons and the banner. OnLoad then places
 * the link field and fills the view once. Save and SaveAndNew both run Collect for validation and
 * duplicate checks before writing through CustomFormDb, while collect-only mode returns without
 * writing. Drafts are kept as XML of the non-empty field values through IDraftForm, and
 * OpenForDraft rebuilds a window from that XML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.CustomForms
{
    /// <summary>
    /// فرم ورود یک فرم سفارشی (ثبت جدید یا اصلاح). ستاره‌دارها اجباری‌اند
    /// و بستن با اطلاعات ذخیره‌نشده پرسیده می‌شود.
    /// </summary>
    public class frmCustomFormEntry : frmJaltelin, IFormIconSource, IDraftForm
    {
        /// <summary>
        /// Set after a successful save, collect or delete, and also on closing when at least one
        /// save-and-new stored a record.
        /// </summary>
        public bool Saved { get; private set; }
        public bool Deleted { get; private set; }

        /// <summary>رکورد آخرین سند ذخیره‌شده.</summary>
        public CustomRecord Record => this.record.Id > 0 || this.lastSaved == null ? this.record : this.lastSaved;
        /// <summary>
        /// Counts only saves made through SaveAndNew; a plain Save does not add to it.
        /// </summary>
        public int SavedCount => this.savedCount;

        /// <summary>
        /// Both out values are filled even when false is returned; false means the form definition
        /// has no glyph (0).
        /// </summary>
        bool IFormIconSource.GetFormIcon(out int glyph, out Color color)
        {
            glyph = this.def.Glyph; color = this.def.AccentColor;
            return this.def.Glyph != 0;
        }

        private readonly CustomFormDef def;
        private CustomRecord record;
        /// <summary>
        /// Holds the record most recently stored by SaveAndNew, before record was replaced by a
        /// blank one.
        /// </summary>
        private CustomRecord lastSaved;
        private int savedCount;
        public sealed class Options
        {
            public long LinkId;          // سند مرتبط
            /// <summary>
            /// A non-empty Target shows the linked-document card, hides save-and-new and turns off
            /// drafts.
            /// </summary>
            public string Target = "";   // اصل فرم
            public LinkInfo Info;        // اطلاعات سند مرتبط
            public bool ReadOnly;
            public bool CollectOnly;     // فقط گرفتن مقدارها
            public string CollectCaption = "تایید";
            public string Hint;          // راهنمای زیرعنوان
            /// <summary>
            /// Makes closing without saving ask for confirmation even when nothing was typed.
            /// </summary>
            public bool Required;        // بستن بدون تکمیل پرسیده می‌شود
            /// <summary>
            /// When given, this list is shown instead of loading attachments from the database, and
            /// CurrentFiles starts from it.
            /// </summary>
            public List<CustomFile> Files;   // پیوست‌ها
        }
        private readonly Options options;

        private CustomFormView view;
        private TextBox txtLink;
        private Button btnOpenLink;
        private Button btnSave, btnSaveNew, btnPrint, btnDelete, btnCancel, btnPosts;
        private SettingsCard cardHead;
        private Label lblMessage;
        /// <summary>
        /// placed makes the first-load work run once; dirty is raised by ValueChanged and cleared
        /// after filling, showing and save-and-new; closingConfirmed keeps the close prompt from
        /// being asked twice.
        /// </summary>
        private bool placed, dirty, closingConfirmed;

        public frmCustomFormEntry(CustomFormDef def, CustomRecord existing, Options options)
        {
            this.def = def;
            // A null options object gives an editable, unlinked, normal-save window.
            this.options = options ?? new Options();
            // A new record gets today's date and takes its target and link from the options, so
            // the link card can show before saving.
            this.record = existing ?? new CustomRecord
            {
                FormId = def.Id,
                Date = clsDateInput.ToText(clsDateInput.Today),
                Target = this.options.Target ?? "",
                LinkId = this.options.LinkId,
                LinkTitle = this.options.Info != null ? this.options.Info.Title : ""
            };
            ModernFields = false;
            KeyPreview = true;
            var mode = this.options.ReadOnly ? "مشاهده" : (this.record.Id > 0 ? "اصلاح" : "ثبت");
            Text = def.Title + " - " + mode;
            var wa = Screen.PrimaryScreen.WorkingArea;
            // Width follows the column count: 1 or fewer gives 680, 2 gives 900, 3 gives 1080 and
            // more gives 1220. It is then limited to the working area less 40, so 3 columns on a
            // 1024-wide area give min(1080, 984) = 984.
            int prefered = def.Columns <= 1 ? 680 : (def.Columns == 2 ? 900 : (def.Columns == 3 ? 1080 : 1220));
            ClientSize = new Size(Math.Min(prefered, wa.Width - 40), Math.Min(720, wa.Height - 60));
            MinimumSize = new Size(560, 420);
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
            var accent = def.AccentColor;

            txtLink = new TextBox { ReadOnly = true, TabStop = false, BackColor = Color.FromArgb(248, 250, 252), ForeColor = CheckFormKit.Ink, Font = CheckFormKit.Bold(9F), RightToLeft = RightToLeft.Yes };
            btnOpenLink = CheckFormKit.NewButton("مشاهده سند", false);
            btnOpenLink.Click += (s, e) => OpenLink();

            // فیلدها داخل همان کارت همرنگ می‌نشینند (نه دو کارت جدا)
            var fieldsCard = CheckFormKit.Card(def.Title, new Label(), accent);
            // Every value change in the view marks the window dirty, which drives the close
            // prompt.
            view = new CustomFormView(def, ViewStyle.Entry) { Dock = DockStyle.Fill };
            view.ValueChanged += (s, e) => dirty = true;
            CheckFormKit.CardBody(fieldsCard).Controls.Add(view);

            // کارت «سند مرتبط» — وقتی سند دیگری به این فرم سفارشی مرتبط است
            TableLayoutPanel top;
            // Linked records get two rows, with the link card in a 118-pixel first row above the
            // fields card.
            if (IsLinked)
            {
                cardHead = CheckFormKit.FieldCard("سند مرتبط", accent);
                top = CheckFormKit.Root(new[] { 118F, 0F });
                top.Controls.Add(cardHead, 0, 0);
                top.Controls.Add(fieldsCard, 0, 1);
            }
            else
            {
                top = CheckFormKit.Root(new[] { 0F });
                top.Padding = new Padding(14, 10, 14, 0);
                top.Controls.Add(fieldsCard, 0, 0);
            }

            lblMessage = new Label();
            // In collect-only mode the save button carries the caller's caption, because Save then
            // only returns values.
            btnSave = CheckFormKit.NewButton((options.CollectOnly ? options.CollectCaption : "ذخیره") + Environment.NewLine + "(F2)", true);
            btnSave.Name = "btnSaveCustomRecord";
            btnSave.Width = 130;
            btnSave.Click += (s, e) => Save();
            btnSaveNew = CheckFormKit.NewButton("ذخیره و جدید" + Environment.NewLine + "(Shift+F2)", false);
            btnSaveNew.Width = 175;
            btnSaveNew.Click += (s, e) => SaveAndNew();
            btnPrint = CheckFormKit.NewButton("چاپ" + Environment.NewLine + "(F4)", false);
            btnPrint.Width = 100;
            btnPrint.Click += (s, e) => PrintRecord();
            btnDelete = CheckFormKit.NewButton("حذف", false);
            btnDelete.Name = "btnDeleteCustomRecord";
            btnDelete.Width = 100;
            btnDelete.Click += (s, e) => DeleteRecord();
            btnCancel = CheckFormKit.NewButton((options.ReadOnly ? "بستن" : "انصراف") + Environment.NewLine + "(Esc)", false);
            btnCancel.Width = 120;
            btnCancel.Click += (s, e) => Close();
            btnPosts = CheckFormKit.NewButton("اسناد ثبت‌شده" + Environment.NewLine + "(F7)", false);
            btnPosts.Width = 140;
            btnPosts.Click += (s, e) => ShowPosts();
            // Hidden here; ShowPostingState shows it once the record has posted documents.
            btnPosts.Visible = false;
            btnSave.Visible = !options.ReadOnly;
            // Delete is offered only for a stored, editable record when the user holds the delete
            // permission.
            btnDelete.Visible = !options.ReadOnly && !options.CollectOnly && record.Id > 0 && clsAccess.Can("tools.customforms.delete");
            btnPrint.Visible = !options.CollectOnly;
            // Save-and-new is only for a new, editable, stand-alone record: no target, not
            // collect-only.
            btnSaveNew.Visible = !options.ReadOnly && !options.CollectOnly && record.Id <= 0 && string.IsNullOrEmpty(options.Target);

            Controls.Add(top);
            var footer = CheckFormKit.Footer(lblMessage, btnSave, btnSaveNew, btnPrint, btnPosts, btnDelete, btnCancel);
            Controls.Add(footer);

            // سربرگ و نوار عنوان خوش شکل (همرنگ فرم)
            string hint = !string.IsNullOrEmpty(options.Hint) ? options.Hint
                : !string.IsNullOrEmpty(def.Description) ? def.Description
                : "فیلدهای ستاره‌دار اجباری‌اند   •   Enter کادر بعدی   •   F2 ذخیره   •   Esc عملیات و خروج";
            var header = CheckFormKit.Banner(clsDigits.Convert(Text), clsDigits.Convert(hint), def.GlyphText, accent);
            Controls.Add(header);
            // Hooks the footer buttons into the shared document actions, which the banner then
            // exposes.
            var actions = clsDocActions.AttachFooter(this, footer, btnCancel, btnSave, btnSaveNew, btnPrint, btnPosts, btnDelete);
            actions.Glyph = def.GlyphText; actions.Accent = accent;
            actions.Title = () => clsDigits.Convert(this.Text);
            // While a grid cell is being edited, opening is refused (false); otherwise null leaves
            // the decision to the default behaviour.
            actions.CanOpen = () => view.IsEditingGrid ? (bool?)false : null;
            CheckFormKit.AddBannerActions(header, actions);
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this is true when the record has both a target
        /// and a link id, or when Info is given, or when options carry a target.
        /// </summary>
        private bool IsLinked => !string.IsNullOrEmpty(record.Target) && record.LinkId > 0 || options.Info != null || !string.IsNullOrEmpty(options.Target);

        /// <summary>
        /// Lays out the link text box across the card, leaving room at the left for the open button
        /// when the target type has an Open handler and a link id exists. For a 600-wide card with
        /// the button: leftM = 16 + 120 + 8 = 144, box width = 600 - 16 - 144 = 440, button at x
        /// 16.
        /// </summary>
        private void PlaceFields()
        {
            if (cardHead == null) return;
            int pad = 16, top = 44;
            var anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            const int btnW = 120;

            var tg = LinkTargets.Get(record.Target);
            bool hasOpen = tg != null && tg.Open != null && record.LinkId > 0;
            int bw = hasOpen ? btnW : 0;
            int leftM = pad + (hasOpen ? bw + 8 : 0);
            var lbl = CheckFormKit.PlaceField(cardHead, "مرتبط با", txtLink, leftM, cardHead.Width - pad - leftM, top, anchor);
            if (hasOpen) CheckFormKit.PlaceButton(cardHead, btnOpenLink, pad, bw, top, AnchorStyles.Top | AnchorStyles.Left);
            lbl.Text = tg != null ? "مرتبط با " + tg.Title : "مرتبط با";
        }

        protected override void OnLoad(EventArgs e)
        {
            // PerformLayout runs first so the card has its laid-out width before PlaceFields
            // computes widths from it; Fill follows so values load into the finished view.
            if (!placed) { placed = true; PerformLayout(); PlaceFields(); Fill(); }
            base.OnLoad(e);
        }

        /// <summary>شماره‌ای که برای رکورد خالی نمایش داده (و چاپ) می‌شود.</summary>
        private long? RecordNumberForView()
        {
            // Stored or already numbered records show their own number. A new one shows a peeked
            // next number only if the form has an AutoNumber field, and a failed peek is logged
            // and shows no number.
            if (record.Id > 0 || record.Number > 0) return record.Number;
            if (!def.Fields.Any(f => f.Type == FieldType.AutoNumber)) return null;
            try { return CustomFormDb.PeekNumber(def); }
            catch (Exception ex) { clsErrorLog.Write(ex, "شماره پیشنهادی فرم سفارشی"); return null; }
        }

        private void Fill()
        {
            view.RecordNumber = RecordNumberForView();
            var linkTitle = record.LinkTitle;
            // A target without a link id or Info means the linked document is still being entered
            // and will be saved together with this record.
            if (record.LinkId <= 0 && options.Info == null && !string.IsNullOrEmpty(record.Target))
                linkTitle = "سند در حال ثبت (همراه آن ذخیره می‌شود)";
            txtLink.Text = clsDigits.Convert(linkTitle ?? "");
            view.Context = options.Info;
            // Existing or prefilled values are shown first, and in editable mode Info defaults are
            // applied on top with the true flag. Blank records get defaults with the false flag.
            if (record.Id > 0 || record.Values.Count > 0)
            {
                view.SetValues(record.Values);
                if (options.Info != null && !options.ReadOnly) view.ApplyDefaults(options.Info, true);
            }
            else view.ApplyDefaults(options.Info, false);
            // فهرست پیوست‌هایی که از بیرون رسیده
            if (options.Files != null) view.LoadFiles(options.Files);
            else if (record.Id > 0) view.LoadFiles(CustomFormDb.Files(record.Id));
            if (options.ReadOnly)
            {
                view.ReadOnlyAll = true;
            }
            ShowPostingState();
            // Filling raised ValueChanged, so dirty is cleared to keep the close prompt from
            // firing on untouched data.
            dirty = false;
        }

        private void ShowPostingState()
        {
            // Collect-only windows never show posting state. Otherwise existing posts are listed
            // in the message, or, for an unposted editable record, a preview of what saving will
            // post.
            btnPosts.Visible = !options.CollectOnly && record.Posts.Count > 0;
            if (options.CollectOnly) return;
            var posting = def.Posting;
            if (record.Posts.Count > 0)
            {
                lblMessage.ForeColor = CheckFormKit.Accent;
                lblMessage.Text = clsDigits.Convert("ثبت‌شده در برنامه: " + string.Join("   •   ", record.Posts.Select(PostTitle)));
            }
            else if (posting != null && posting.IsActive && !options.ReadOnly)
            {
                var what = new List<string>();
                if (posting.Kind == PostingKind.Invoice) what.Add(CustomFormPosting.InvoiceTitle(posting.InvoiceType));
                if (posting.Lines.Count > 0) what.Add("سند حسابداری خودکار");
                if (posting.HasPayments) what.Add("سند دریافت");
                lblMessage.ForeColor = CheckFormKit.Muted;
                lblMessage.Text = "با ذخیره، " + string.Join("، ", what) + " هم ثبت می‌شود (انبار، آمار و مانده اشخاص)";
            }
        }

        /// <summary>
        /// Invoice posts are named by the form's invoice type plus their number; any other post
        /// uses its own title.
        /// </summary>
        private string PostTitle(CustomPost p) => p.Kind == (byte)PostingKind.Invoice
            ? CustomFormPosting.InvoiceTitle(def.Posting.InvoiceType) + " شماره " + p.Number
            : p.Title;

        private void ShowPosts()
        {
            if (record.Posts.Count == 0) return;
            // A single post opens directly; several are offered as a menu.
            if (record.Posts.Count == 1) { CustomFormPosting.OpenPost(this, record.Posts[0]); return; }
            var menu = new ContextMenuStrip { RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.5F) };
            foreach (var p in record.Posts)
            {
                // Each menu item opens its own post through this per-item local.
                var target = p;
                menu.Items.Add(clsDigits.Convert("مشاهده " + PostTitle(p)), null, (s, e) => CustomFormPosting.OpenPost(this, target));
            }
            // Disposal is queued with BeginInvoke so the menu is released only after its Closed
            // handling finishes.
            menu.Closed += (s, e) => BeginInvoke(new Action(() => menu.Dispose()));
            // The negative y equal to the menu height places the menu above the button.
            menu.Show(btnPosts, new Point(0, -menu.PreferredSize.Height));
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (options.ReadOnly) ActiveControl = btnCancel; else view.FocusFirst();
            // Clears any change flagged while showing and focusing, before the user has typed
            // anything.
            dirty = false;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // While a grid is being edited, Escape goes to the grid instead of closing the
                // window.
                if (view.IsEditingGrid) return base.ProcessCmdKey(ref msg, keyData);
                Close();
                return true;
            }
            if (keyData == Keys.F7 && btnPosts.Visible) { ShowPosts(); return true; }
            if (keyData == Keys.F2 && !options.ReadOnly) { Save(); return true; }
            if (keyData == (Keys.F2 | Keys.Shift) && btnSaveNew.Visible) { SaveAndNew(); return true; }
            if (keyData == Keys.F4 && btnPrint.Visible) { PrintRecord(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The prompt applies only to a user close of an editable window that has not saved,
            // and it is asked at most once.
            if (!Saved && !closingConfirmed && !options.ReadOnly && e.CloseReason == CloseReason.UserClosing)
            {
                if (options.Required)
                {
                    // فرم اجباری: بستن بدون تکمیل پرسیده می‌شود
                    if (AppMessageBox.Show(this, "تکمیل «" + def.Title + "» برای این سند لازم است.\n\nبدون تکمیل بسته شود؟", "فرم اجباری", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) { e.Cancel = true; return; }
                }
                else if (dirty && view.HasAnyValue())
                {
                    var answer = AppMessageBox.Show(this, "اطلاعات وارد شده ذخیره شود؟", def.Title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (answer == DialogResult.Cancel) { e.Cancel = true; return; }
                    // Yes cancels this close and queues Save. Save closes the window itself on
                    // success, and on failure the window stays open with the input.
                    if (answer == DialogResult.Yes) { e.Cancel = true; BeginInvoke(new Action(Save)); return; }
                }
                closingConfirmed = true;
            }
            // If save-and-new stored any records, the window reports OK even though the final
            // blank record was not saved, so the caller can refresh.
            if (savedCount > 0 && !Saved) { Saved = true; DialogResult = DialogResult.OK; }
            base.OnFormClosing(e);
        }

        /// <summary>خواندن و کنترل مقدارهای فرم.</summary>
        private bool Collect()
        {
            Control focus;
            // Field validation runs first; on error the message is shown and the offending
            // control, if any, gets focus.
            var error = view.ValidateValues(out focus);
            if (error != null)
            {
                AppMessageBox.Show(this, clsDigits.Convert(error), "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                if (focus != null) focus.Focus();
                return false;
            }
            var values = view.GetValues();
            var auto = view.ProposedKeys();
            // Checks fields marked Unique or AskDuplicate, skipping AutoNumber fields and keys
            // whose values the view proposed. A Unique clash blocks the save, while an
            // AskDuplicate clash lets the user choose to keep the value.
            foreach (var f in def.ValueFields.Where(x => (x.Unique || x.AskDuplicate) && x.Type != FieldType.AutoNumber && !auto.Contains(x.Key)))
            {
                CustomValue v;
                // Fields without a value are skipped, and record.Id is passed to the duplicate
                // check with the value.
                if (!values.TryGetValue(f.Key, out v) || !CustomFormDb.IsDuplicate(def, f, v, record.Id)) continue;
                var msg = "«" + f.Label + "» با مقدار «" + CustomFormPrint.Display(f, v) + "» قبلا در این فرم ثبت شده است.";
                if (f.Unique)
                {
                    AppMessageBox.Show(this, clsDigits.Convert(msg), "مقدار تکراری", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    view.FocusField(f.Key);
                    return false;
                }
                if (AppMessageBox.Show(this, clsDigits.Convert(msg + "\n\nبا همین مقدار ذخیره شود؟"), "مقدار تکراری", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    view.FocusField(f.Key);
                    return false;
                }
            }
            // A new record without a date gets today's date.
            if (record.Id <= 0 && string.IsNullOrEmpty(record.Date)) record.Date = clsDateInput.ToText(clsDateInput.Today);
            record.Values = values;
            record.AutoKeys = auto;
            // Attachment changes are copied into the record so SaveRecord stores them with the
            // values.
            view.CollectFiles(record);
            return true;
        }

        /// <summary>فهرست کامل پیوست‌های فعلی (پایگاه داده منهای حذف شده‌ها به‌‌‌علاوه تازه‌ها).</summary>
        public List<CustomFile> CurrentFiles()
        {
            // A scratch record collects the attachment changes so the real record is left
            // untouched. The result is option files with Id > 0 that are not marked deleted, plus
            // the new files. For example, options files 4 and 5 with 5 deleted and one new file
            // give 4 and the new one; without options.Files only the new files are returned.
            var temp = new CustomRecord();
            view.CollectFiles(temp);
            var list = new List<CustomFile>();
            if (options.Files != null) list.AddRange(options.Files.Where(f => f.Id > 0 && !temp.DeletedFiles.Contains(f.Id)));
            list.AddRange(temp.NewFiles);
            return list;
        }

        /// <summary>شماره ردیف‌های پیوست علامت‌خورده برای حذف.</summary>
        public List<long> DeletedFiles()
        {
            // Uses the same scratch-record approach as CurrentFiles to read which attachment ids
            // are marked for deletion.
            var temp = new CustomRecord();
            view.CollectFiles(temp);
            return temp.DeletedFiles;
        }

        private void Save()
        {
            if (options.ReadOnly) return;
            if (!Collect()) return;
            // Collect-only mode hands the collected values back through Record and never writes to
            // the database.
            if (options.CollectOnly)
            {
                Saved = true;
                DialogResult = DialogResult.OK;
                Close();
                return;
            }
            string focus;
            // On failure SaveRecord may return the key of the field to focus.
            if (!CustomFormDb.SaveRecord(this, def, record, out focus))
            {
                if (focus != null) view.FocusField(focus);
                return;
            }
            // The view is told its attachments were stored, and draft recovery is told this window
            // saved, before it closes.
            view.FilesSaved();
            Saved = true;
            clsDraftRecovery.Saved(this);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void SaveAndNew()
        {
            // Guarded because keys and buttons both call it, and it is allowed only in the modes
            // where the button is shown.
            if (!btnSaveNew.Visible) return;
            if (!Collect()) return;
            string focus;
            if (!CustomFormDb.SaveRecord(this, def, record, out focus))
            {
                if (focus != null) view.FocusField(focus);
                return;
            }
            view.FilesSaved();
            clsDraftRecovery.Saved(this);
            savedCount++;
            lastSaved = record;
            // The saved record is kept in lastSaved and replaced by a blank one, so the next entry
            // starts as a new record.
            record = new CustomRecord { FormId = def.Id, Date = clsDateInput.ToText(clsDateInput.Today) };
            // Recomputed after the save so the peeked number moves on to the next one.
            view.RecordNumber = RecordNumberForView();
            view.Reset();
            view.LoadFiles(new List<CustomFile>());
            lblMessage.ForeColor = CheckFormKit.Success;
            // The message shows the stored record's number, any posts it created, and how many
            // records this window has saved.
            lblMessage.Text = clsDigits.Convert("رکورد شماره " + CustomFormDb.NumberText(def, lastSaved)
                + " ذخیره شد" + (lastSaved.Posts.Count > 0 ? " (" + string.Join("، ", lastSaved.Posts.Select(PostTitle)) + ")" : "")
                + "؛ رکورد بعدی را وارد کنید" + "   (" + savedCount + " رکورد در این پنجره)");
            dirty = false;
            view.FocusFirst();
        }

        private void DeleteRecord()
        {
            // Only stored records can be deleted, and the confirmation names any posted documents
            // that are deleted with it.
            if (record.Id <= 0) return;
            var extra = record.Posts.Count > 0 ? "\n\n" + string.Join("، ", record.Posts.Select(PostTitle)) + " این رکورد هم حذف می‌شود." : "";
            if (AppMessageBox.Show(this, clsDigits.Convert("رکورد شماره " + CustomFormDb.NumberText(def, record) + " «" + def.Title + "» حذف شود؟" + extra), "حذف", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            if (!CustomFormDb.DeleteRecord(def, record)) return;
            Saved = true;
            Deleted = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void PrintRecord()
        {
            // Prints a copy built from the current on-screen values, so unsaved edits are printed.
            // A new record uses the number shown in the view, or 0.
            var r = new CustomRecord
            {
                Id = record.Id, Number = record.Id > 0 ? record.Number : view.RecordNumber ?? 0,
                Date = record.Date, UserId = record.UserId, Target = record.Target,
                LinkId = record.LinkId, LinkTitle = record.LinkTitle, Values = view.GetValues()
            };
            CustomFormPrint.PrintRecord(this, def, r);
        }

        /// <summary>فقط رکورد جدید و مستقل (بدون سند مرتبط) پیش‌نویس دارد.</summary>
        internal bool Draftable => record.Id <= 0 && !options.ReadOnly && !options.CollectOnly && string.IsNullOrEmpty(options.Target) && options.LinkId <= 0;

        /// <summary>
        /// Builds a short label from the title plus at most two values, taken from the first 12
        /// eligible fields. Only non-empty Person, Text or grid values count, and the loop stops
        /// once parts reaches 3 entries.
        /// </summary>
        internal string DraftSummary()
        {
            var v = view.GetValues();
            var parts = new List<string> { def.Title };
            foreach (var f in def.ValueFields.Where(x => !x.IsNumbering && x.Type != FieldType.Attachment && x.Type != FieldType.Formula).Take(12))
            {
                CustomValue val;
                if (v.TryGetValue(f.Key, out val) && !val.IsEmpty && (f.Type == FieldType.Person || f.Type == FieldType.Text || f.IsGrid))
                    parts.Add(f.Label + ": " + CustomFormPrint.Display(f, val));
                if (parts.Count >= 3) break;
            }
            return string.Join("، ", parts);
        }

        /// <summary>
        /// Writes a value as an element with k for the key, t for the text and, when present, n for
        /// the number in invariant culture. Grid rows become r elements whose non-empty cells are
        /// written recursively as c elements.
        /// </summary>
        private static System.Xml.Linq.XElement ValueXml(string name, string key, CustomValue v)
        {
            var el = new System.Xml.Linq.XElement(name,
                new System.Xml.Linq.XAttribute("k", key), new System.Xml.Linq.XAttribute("t", v.Text ?? ""));
            if (v.Number != null) el.Add(new System.Xml.Linq.XAttribute("n", v.Number.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            if (v.Rows != null) foreach (var row in v.Rows) el.Add(new System.Xml.Linq.XElement("r", row.Where(c => !c.Value.IsEmpty).Select(c => ValueXml("c", c.Key, c.Value))));
            return el;
        }

        /// <summary>
        /// Reads back the ValueXml shape: a missing or unparsable n gives a null number, and r and
        /// c children rebuild the rows as key-to-value maps.
        /// </summary>
        private static CustomValue ValueFrom(System.Xml.Linq.XElement e)
        {
            var v = new CustomValue((string)e.Attribute("t") ?? "",
                e.Attribute("n") != null && decimal.TryParse((string)e.Attribute("n"), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var n) ? (decimal?)n : null);
            if (e.Elements("r").Any()) v.Rows = e.Elements("r").Select(r => r.Elements("c").ToDictionary(c => (string)c.Attribute("k") ?? "", c => ValueFrom(c))).ToList();
            return v;
        }

        /// <summary>
        /// Returns null when the window is not draftable. Numbering, attachment, formula and empty
        /// values are left out, and the form id is stored on the root so OpenForDraft can find the
        /// definition.
        /// </summary>
        string IDraftForm.SaveDraft()
        {
            if (!Draftable || view == null) return null;
            var xml = new System.Xml.Linq.XElement("customform", new System.Xml.Linq.XAttribute("form", def.Id));
            foreach (var kv in view.GetValues())
            {
                var f = def.Field(kv.Key);
                if (f == null || f.IsNumbering || f.Type == FieldType.Attachment || f.Type == FieldType.Formula || kv.Value.IsEmpty) continue;
                xml.Add(ValueXml("v", kv.Key, kv.Value));
            }
            return xml.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Draft values are merged into the current values, and keys no longer in the definition
        /// are ignored. dirty is set afterwards so closing asks about the restored input.
        /// </summary>
        void IDraftForm.LoadDraft(string state)
        {
            if (string.IsNullOrEmpty(state)) return;
            var xml = System.Xml.Linq.XElement.Parse(state);
            var v = view.GetValues();
            foreach (var e in xml.Elements("v"))
            {
                var key = (string)e.Attribute("k") ?? "";
                if (def.Field(key) != null) v[key] = ValueFrom(e);
            }
            view.SetValues(v);
            dirty = true;
        }

        /// <summary>
        /// Returns null when the XML or its form attribute cannot be read, or when the form is
        /// missing, inactive or not permitted. Otherwise it opens a new blank entry window without
        /// modal display, owned by an MDI container or a frmMain window when one is open.
        /// </summary>
        internal static Form OpenForDraft(string state)
        {
            int formId;
            try { if (!int.TryParse((string)System.Xml.Linq.XElement.Parse(state ?? "").Attribute("form"), out formId)) return null; }
            catch { return null; }
            var def = CustomFormDb.Form(formId);
            if (def == null || !def.Active || !clsAccess.Can("tools.customforms.open")) return null;
            var f = new frmCustomFormEntry(def, null, null);
            f.StartPosition = FormStartPosition.CenterScreen;
            var owner = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.IsMdiContainer || x.GetType().Name.StartsWith("frmMain", StringComparison.Ordinal));
            if (owner != null) f.Show(owner); else f.Show();
            return f;
        }

        /// <summary>
        /// Does nothing unless the target type can open documents and a link id exists; errors are
        /// logged and shown without closing the window.
        /// </summary>
        private void OpenLink()
        {
            var tg = LinkTargets.Get(record.Target);
            if (tg == null || tg.Open == null || record.LinkId <= 0) return;
            try { tg.Open(this, record.LinkId); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "باز کردن سند مرتبط فرم سفارشی");
                AppMessageBox.Show(this, "سند باز نشد:\n" + ex.Message, "مشاهده سند", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
