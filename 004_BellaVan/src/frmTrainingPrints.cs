/*
 * Shows every training print in one grid and lets the user design, preview, reset, rename or
 * delete each one. Fixed prints come from the print-kind enum, and custom prints come from stored
 * records. Each row's Tag holds either the kind value or the custom print object, and every action
 * reads the current row's Tag to choose its path. After each action, Fill reloads the saved-layout
 * keys and the custom list, then rebuilds the rows while keeping the selection where it can. When
 * no course data was passed in, design and preview fall back to sample data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Letters;

namespace BellaVan
{

    /// <summary>لیست چاپ‌های آموزش و طراحی هر کدام: ثابت‌ها، قالب نامه، و چاپ‌های دلخواه.</summary>
    public class frmTrainingPrints : frmJaltelin
    {
        /// <summary>
        /// May be null, and a non-null value may have a null Course; both cases lead to sample data
        /// or to the message that letters need a course.
        /// </summary>
        private readonly BellaVan.Training.TrainingPrintData data;
        private readonly DataGridView grid;
        private readonly Label lblMessage;
        /// <summary>
        /// Keys of layouts stored in the database, reloaded by each Fill. Reset uses it to decide
        /// whether a saved layout exists; if loading fails, the previous set is kept.
        /// </summary>
        private HashSet<string> savedKeys = new HashSet<string>();
        /// <summary>
        /// Replaced by a fresh list on every Fill.
        /// </summary>
        private List<Training.TrainingCustomPrint> customs = new List<Training.TrainingCustomPrint>();


        internal frmTrainingPrints(BellaVan.Training.TrainingPrintData data)
        {
            this.data = data;
            ModernFields = false;
            KeyPreview = true;
            Text = "طراحی چاپ‌های آموزش";
            ClientSize = new System.Drawing.Size(980, 620);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            ShowInTaskbar = false;

            grid = CheckFormKit.Grid();
            grid.Name = "grdPrints";
            CheckFormKit.AddColumn(grid, "clmTitle", "چاپ", 230).DefaultCellStyle.Font = CheckFormKit.Bold(9.0F);
            CheckFormKit.AddColumn(grid, "clmState", "طرح", 110);
            CheckFormKit.AddColumn(grid, "clmDesc", "شرح", 300).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grid.RowTemplate.Height = 38;
            // Double-clicks on the header row have RowIndex -1 and are ignored.
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Design(); };
            // The key is suppressed so the grid's own Enter handling does not run as well; Design
            // then acts on the row that was current when the key was pressed.
            grid.KeyDown += (s, e) => { if (e.KeyCode == Keys.Return) { e.Handled = e.SuppressKeyPress = true; Design(); } };

            var card = CheckFormKit.Card("چاپ‌ها", null, BellaVan.Training.TrainingKit.Accent);
            card.Margin = new Padding(0, 10, 0, 8);
            var body = CheckFormKit.CardBody(card);
            body.Controls.Add(grid);
            // The hint only checks whether data is null, while design and preview also fall back
            // to samples when data.Course is null.
            body.Controls.Add(new Label { Dock = DockStyle.Top, Height = 48, Padding = new Padding(14, 6, 14, 0), ForeColor = CheckFormKit.Muted, Font = CheckFormKit.Regular(8.5F), RightToLeft = RightToLeft.Yes, Text = "در طراح، فهرست «داده‌ها» همه ستون‌ها را دارد: مشخصات اشخاص، فیلدهای سفارشی اشخاص (CF و شماره فیلد)، استاد، جلسه‌ها، حضور و غیاب، مراحل و گواهی. " + (data == null ? "چون دوره‌ای باز نیست با داده نمونه طراحی می‌شود." : "داده همین دوره در طراح دیده می‌شود.") });

            var layout = CheckFormKit.Root(new float[1]);
            layout.Controls.Add(card, 0, 0);

            lblMessage = new Label { Font = CheckFormKit.Regular(9.0F), AutoEllipsis = true };
            var btnDesign = LetterKit.Button("btnDesign", "طراحی", "Enter", 59280, true, System.Drawing.Color.White, 120, Design);
            var btnPreview = LetterKit.Button("btnPreview", "پیش\u200cنمایش", "F6", 59536, false, Training.TrainingKit.Accent, 130, Preview);
            var btnReset = LetterKit.Button("btnReset", "برگشت به پیش\u200cفرض", null, 59303, false, CheckFormKit.Danger, 170, Reset);
            var btnClose = LetterKit.Button("btnExitJaltelin", "بستن", "Esc", 59153, false, CheckFormKit.Danger, 100, Close);

            body.Controls.Add(LetterKit.Toolbar(new[] {
                LetterKit.ToolButton("چاپ تازه", 59152, Training.TrainingKit.Accent, NewPrint),
                LetterKit.ToolButton("روش طراحی (طراح چاپی / قالب نامه)", 59280, Training.TrainingKit.Accent, ChooseMethod),
                LetterKit.ToolButton("نام و مشخصات", 59151, Training.TrainingKit.Accent, EditPrint),
                LetterKit.ToolButton("حذف چاپ", 59213, CheckFormKit.Danger, DeletePrint),
            }));

            Controls.Add(layout);
            Controls.Add(CheckFormKit.Footer(lblMessage, new[] { btnClose, btnDesign, btnPreview, btnReset }));
            FormStyler.StyleShell(this);
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Rows are first filled here on load, after the controls and styling are set up in the
            // constructor.
            Fill();
        }

        private void Fill() { Fill(null); }
        /// <summary>
        /// select is a custom print Id; the row with that Id becomes current. Otherwise the
        /// previously current index is reused.
        /// </summary>
        private void Fill(string select)
        {
            // A failed read is logged and swallowed, so the grid still fills using the last known
            // keys.
            try { savedKeys = BellaVan.Training.TrainingDb.LayoutKeys(); }
            catch (Exception ex) { clsErrorLog.Write(ex, "طرح چاپ‌های آموزش"); }
            customs = BellaVan.Training.TrainingCustomPrint.All();
            // The index is captured before Clear, because clearing removes CurrentRow.
            int keep = grid.CurrentRow == null ? 0 : grid.CurrentRow.Index;
            grid.Rows.Clear();

            Action<string, string, string, object> add = (title, key, description, tag) =>
            {
                // Only fixed kinds with a template id above zero count as letters here. A custom
                // print's state comes from savedKeys alone.
                bool isLetter = tag is Training.TrainingPrintKind && Training.TrainingTemplates.TemplateFor((Training.TrainingPrintKind)tag) > 0;
                // Priority order: letter template first, then a saved layout, then the default.
                string state = isLetter ? "قالب نامه" : savedKeys.Contains(key) ? "طراحی‌شده" : "پیش\u200cفرض";
                int i = grid.Rows.Add(title, state, description);
                grid.Rows[i].Tag = tag;
                // Green state text marks any print that is no longer on the default.
                if (isLetter || savedKeys.Contains(key)) grid.Rows[i].Cells["clmState"].Style.ForeColor = CheckFormKit.Success;
                if (tag is Training.TrainingCustomPrint) grid.Rows[i].Cells["clmTitle"].Style.ForeColor = Training.TrainingKit.AttendAccent;
                if (tag is Training.TrainingCustomPrint && ((Training.TrainingCustomPrint)tag).Id == select) keep = i;
            };
            // Fixed kinds are added first in enum order, so custom prints always sit below them.
            foreach (Training.TrainingPrintKind kind in Enum.GetValues(typeof(Training.TrainingPrintKind)))
                add(Training.TrainingPrint.Title(kind), Training.TrainingPrint.Key(kind), Training.TrainingPrint.Describe(kind), kind);
            foreach (var custom in customs)
                add(custom.Name, custom.Key, "چاپ دلخواه: " + custom.Describe(), custom);

            // The kept index is clamped to the last row. For example, if index 6 was current and a
            // delete leaves 6 rows, Math.Min(6, 5) selects row 5.
            if (grid.Rows.Count > 0) grid.CurrentCell = grid.Rows[Math.Min(keep, grid.Rows.Count - 1)].Cells[0];
        }

        /// <summary>
        /// Null when no row is current or when the row holds a custom print.
        /// </summary>
        private Training.TrainingPrintKind? Current
        {
            get
            {
                return grid.CurrentRow == null || !(grid.CurrentRow.Tag is Training.TrainingPrintKind)
                    ? (Training.TrainingPrintKind?)null : (Training.TrainingPrintKind)grid.CurrentRow.Tag;
            }
        }

        private Training.TrainingCustomPrint CurrentCustom { get { return grid.CurrentRow == null ? null : grid.CurrentRow.Tag as Training.TrainingCustomPrint; } }

        /// <summary>
        /// With an open course, members come from TrainingOutputs.Default, honouring the print's
        /// PassedOnly flag. Without one, the certificate sample is used. Either way, the title is
        /// replaced with the custom print's name.
        /// </summary>
        private Training.TrainingPrintData DataFor(Training.TrainingCustomPrint custom)
        {
            var sample = data != null && data.Course != null
                ? new Training.TrainingPrintData { Course = data.Course, Courses = new List<Training.TrainingCourse> { data.Course }, Members = Training.TrainingOutputs.Default(data.Course, null, custom.PassedOnly).ToList() }
                : Training.TrainingPrint.Sample(Training.TrainingPrintKind.Certificate);
            sample.Title = custom.Name;
            return sample;
        }

        /// <summary>
        /// A cancelled dialog returns before any refresh.
        /// </summary>
        private void NewPrint()
        {
            var custom = new Training.TrainingCustomPrint();
            using (var form = new Training.frmTrainingPrintEdit(custom, true))
                if (form.ShowDialog(this) != DialogResult.OK) return;
            // The first Fill selects the new row. Letter prints stop here because their text is
            // edited through the letter templates.
            Fill(custom.Id);
            if (custom.IsLetter)
            {
                LetterKit.Say(lblMessage, "چاپ «" + custom.Name + "» ساخته شد؛ متن آن همان قالب نامه است و با «طراحی» در قالب‌های نامه‌نگاری ویرایش می‌شود.", true);
                return;
            }
            LetterKit.Say(lblMessage, "چاپ «" + custom.Name + "» ساخته شد؛ طرحش را در طراح بچینید.", true);
            // For layout prints, the designer opens straight away. The second Fill then updates
            // the state column if a layout was saved.
            if (Training.TrainingPrint.Design(this, custom, DataFor(custom)))
                LetterKit.Say(lblMessage, "طرح «" + custom.Name + "» ذخیره شد؛ در منوی چاپ هر دوره هست.", true);
            Fill(custom.Id);
        }

        /// <summary>
        /// Only fixed kinds reach the method dialog. Custom rows, kinds that cannot use a template,
        /// and a missing license are turned away, in that order, each with its own message.
        /// </summary>
        private void ChooseMethod()
        {
            var kind = Current;
            if (kind == null)
            {
                LetterKit.Say(lblMessage, "برای چاپ‌های دلخواه روش طراحی را «نام و مشخصات» تعیین می‌کند (طرح آغازین).", false);
                return;
            }
            if (!Training.TrainingTemplates.CanUseTemplate(kind.Value))
            {
                LetterKit.Say(lblMessage, "«" + Training.TrainingPrint.Title(kind.Value) + "» گزارش/جدول است و فقط با طراح چاپی طراحی می‌شود؛ گواهی و چاپ‌های دلخواه تک‌نفره قالب نامه هم می‌گیرند.", false);
                return;
            }
            if (!Classes.clsLicenseModules.TemplatesForTraining)
            {
                LetterKit.Say(lblMessage, "قالب نامه با مجوز آموزش یا نامه‌نگاری در دسترس است.", false);
                return;
            }
            using (var form = new Training.frmTrainingMethod(kind.Value, data == null ? null : data.Course))
                if (form.ShowDialog(this) == DialogResult.OK)
                    LetterKit.Say(lblMessage, "روش طراحی «" + Training.TrainingPrint.Title(kind.Value) + "» ذخیره شد.", true);
            // Refreshes even after a cancelled dialog, since the chosen method changes the state
            // column.
            Fill();
        }

        /// <summary>
        /// Only custom prints can be renamed; fixed rows get an explanatory message instead.
        /// </summary>
        private void EditPrint()
        {
            var custom = CurrentCustom;
            if (custom == null) { LetterKit.Say(lblMessage, "نام چاپ‌های ثابت عوض نمی‌شود؛ یک چاپ دلخواه انتخاب کنید یا «چاپ تازه» بسازید.", false); return; }
            using (var form = new Training.frmTrainingPrintEdit(custom, false))
                if (form.ShowDialog(this) == DialogResult.OK) LetterKit.Say(lblMessage, "مشخصات «" + custom.Name + "» ذخیره شد.", true);
            Fill(custom.Id);
        }

        private void DeletePrint()
        {
            var custom = CurrentCustom;
            if (custom == null) { LetterKit.Say(lblMessage, "چاپ‌های ثابت حذف نمی‌شوند؛ فقط چاپ‌های دلخواه.", false); return; }
            // The default button is No (Button2), so pressing Enter does not delete.
            if (AppMessageBox.Show(this, "چاپ «" + custom.Name + "» و طرحش حذف شود؟", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            if (Training.TrainingCustomPrint.Remove(custom)) LetterKit.Say(lblMessage, "«" + custom.Name + "» حذف شد.", true);
            // Fill is called without a select Id, so the selection falls to the same index,
            // clamped to the shorter list.
            Fill();
        }


        /// <summary>
        /// Without a course, the kind's own sample is returned. For Certificate, Members is
        /// narrowed to passed members only when at least one has passed. For example, 3 passed out
        /// of 10 gives 3 members; if none passed, Members is not assigned here.
        /// </summary>
        private Training.TrainingPrintData DataFor(Training.TrainingPrintKind kind)
        {
            if (data == null || data.Course == null) return Training.TrainingPrint.Sample(kind);
            var result = new Training.TrainingPrintData { Title = Training.TrainingPrint.Title(kind), Course = data.Course, Courses = new List<Training.TrainingCourse> { data.Course } };
            if (kind == Training.TrainingPrintKind.Certificate && data.Course.Members.Any(m => m.Status == Training.MemberStatus.Passed))
                result.Members = data.Course.Members.Where(m => m.Status == Training.MemberStatus.Passed).ToList();
            return result;
        }

        /// <summary>
        /// Four paths: a letter custom print opens its template by LetterTemplateId; a layout
        /// custom print opens the print designer; a fixed kind with an assigned template opens that
        /// template with an empty name; any other fixed kind opens the print designer.
        /// </summary>
        private void Design()
        {
            var custom = CurrentCustom;
            if (custom != null)
            {
                // Refreshes even when the template designer was closed without saving.
                if (custom.IsLetter) { Training.TrainingTemplates.Design(this, custom.LetterTemplateId, custom.Name, null, data == null ? null : data.Course); Fill(custom.Id); return; }
                if (Training.TrainingPrint.Design(this, custom, DataFor(custom))) LetterKit.Say(lblMessage, "طرح «" + custom.Name + "» ذخیره شد.", true);
                Fill(custom.Id); return;
            }
            var kind = Current;
            if (kind == null) return;
            int templateId = Training.TrainingTemplates.TemplateFor(kind.Value);
            if (templateId > 0)
            {
                Training.TrainingTemplates.Design(this, templateId, "", null, data == null ? null : data.Course);
                Fill();
                return;
            }
            if (Training.TrainingPrint.Design(this, kind.Value, DataFor(kind.Value))) LetterKit.Say(lblMessage, "طرح «" + Training.TrainingPrint.Title(kind.Value) + "» ذخیره شد.", true);
            Fill();
        }

        /// <summary>
        /// Letter outputs need a real course; without one, only a message is shown. Layout outputs
        /// preview with DataFor, which uses sample data when there is no course.
        /// </summary>
        private void Preview()
        {
            var custom = CurrentCustom;
            if (custom != null)
            {
                // A letter custom print with a course goes through TrainingOutputs.PrintCustom
                // rather than the layout viewer.
                if (custom.IsLetter) { if (data == null || data.Course == null) LetterKit.Say(lblMessage, "نامه از طریق منوی چاپ یک دوره صادر می‌شود؛ این چاپ پیش\u200cنمایش جدا ندارد.", false); else Training.TrainingOutputs.PrintCustom(this, custom, data.Course, null); return; }
                Training.TrainingPrint.Show(this, custom, DataFor(custom)); return;
            }
            var kind = Current;
            if (kind == null) return;
            if (Training.TrainingTemplates.TemplateFor(kind.Value) > 0)
            {
                // قالبِ نامه با دوره کار می‌کند؛ بدونش پیش\u200cنمایشِ جدا ندارد (طراح همان قالب نمونه را نشان می\u200cدهد).
                if (data == null || data.Course == null)
                    LetterKit.Say(lblMessage, "نامه از طریق منوی چاپ یک دوره صادر می‌شود؛ این چاپ بدون دوره پیش\u200cنمایش جدا ندارد (در طراح قالب با F6 نمونه دیده می‌شود).", false);
                else
                    Training.TrainingTemplates.ShowKind(this, kind.Value, DataFor(kind.Value));
                return;
            }
            // Fixed kinds without a template take the same ShowKind call, but here sample data is
            // allowed.
            Training.TrainingTemplates.ShowKind(this, kind.Value, DataFor(kind.Value));
        }

        /// <summary>
        /// Resetting a custom print goes back to its starter layout, after confirmation. A fixed
        /// kind with a template loses the template without confirmation. A fixed kind with a saved
        /// layout goes back to the default, after confirmation.
        /// </summary>
        private void Reset()
        {
            var custom = CurrentCustom;
            if (custom != null)
            {
                // Letter custom prints and custom prints with no saved layout return silently.
                if (custom.IsLetter || !savedKeys.Contains(custom.Key)) return;
                if (AppMessageBox.Show(this, "طرح «" + custom.Name + "» پاک و طرح آغازین (" + Training.TrainingCustomPrint.StarterName(custom.Starter) + ") به کار برده شود؟", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
                if (Training.TrainingPrint.Reset(custom)) LetterKit.Say(lblMessage, "طرح آغازین برگشت.", true);
                Fill(custom.Id);
                return;
            }
            var kind = Current;
            if (kind != null && Training.TrainingTemplates.TemplateFor(kind.Value) > 0)
            {
                // Setting the template id to 0 detaches it, because TemplateFor above zero is what
                // marks a kind as a letter.
                if (Training.TrainingTemplates.SetTemplateFor(kind.Value, 0)) LetterKit.Say(lblMessage, "چاپ «" + Training.TrainingPrint.Title(kind.Value) + "» به طراح چاپی برگشت.", true);
                Fill();
                return;
            }
            // Nothing happens when no fixed kind is selected or it has no saved layout.
            if (kind == null || !savedKeys.Contains(Training.TrainingPrint.Key(kind.Value))) return;
            if (AppMessageBox.Show(this, "طرح «" + Training.TrainingPrint.Title(kind.Value) + "» پاک و طرح پیش\u200cفرض به کار برده شود؟", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            if (Training.TrainingPrint.Reset(kind.Value)) LetterKit.Say(lblMessage, "طرح پیش\u200cفرض برگشت.", true);
            Fill();
        }

        /// <summary>
        /// F6 is caught at form level so preview works whatever control has focus; returning true
        /// stops further handling of the key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F6) { Preview(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
