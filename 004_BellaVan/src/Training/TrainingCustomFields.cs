/*
 * Connects the training course form to the shared custom-field editor. It also builds, fills,
 * reads and checks the input control for each field. TrainingFieldStore hands field reads, usage
 * counts and saves to TrainingDb, and frmProductFieldEdit uses it when a field is created or
 * edited. TrainingFieldInput is used in a fixed cycle: Create makes the control, Show loads a
 * stored string into it, Read turns the user's entry back into a stored string, and Problem checks
 * that string. frmTrainingFields lists the fields and reorders or deletes them, reloading the grid
 * from the store after every change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Letters;

namespace BellaVan.Training
{
    /// <summary>فیلدهای دلخواه فرم دوره.</summary>
    internal sealed class TrainingFieldStore : ICustomFieldStore
    {
        public List<ProductCustomField> AllFields()
        {
            // Returns whatever TrainingDb gives for course fields, with no filtering, so the list
            // includes inactive fields too.
            return TrainingDb.CourseFields();
        }

        public int ValueCount(int fieldId)
        {
            // The count of stored values for the field. The grid shows it, and DeleteField puts it
            // in its warning.
            return TrainingDb.CourseFieldValueCount(fieldId);
        }

        public void SaveField(ProductCustomField field)
        {
            TrainingDb.SaveCourseField(field);
        }
    }

    /// <summary>کنترل ورود فیلد دلخواه.</summary>
    internal static class TrainingFieldInput
    {
        public static Control Create(ProductCustomField f)
        {
            // Builds the control name from the field id with invariant digits, so id 7 always
            // gives "cf_7".
            string name = "cf_" + f.FieldID.ToString(CultureInfo.InvariantCulture);
            switch (f.FieldType)
            {
                case ProductFieldType.YesNo:
                {
                    ComboBox c = new ComboBox { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
                    // The leading empty item stands for "no answer". Read treats index 0 as unset.
                    c.Items.AddRange(new object[] { "", "بله", "خیر" });
                    return c;
                }
                case ProductFieldType.List:
                {
                    ComboBox c = new ComboBox { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
                    // As with YesNo, index 0 is an empty entry, so a list field can stay
                    // unselected.
                    c.Items.Add("");
                    c.Items.AddRange(f.Options().Cast<object>().ToArray());
                    return c;
                }
                case ProductFieldType.MultiLine:
                    return new TextBox { Name = name, RightToLeft = RightToLeft.Yes, Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical, MaxLength = 1000 };
                case ProductFieldType.Number:
                case ProductFieldType.Amount:
                    // Number and Amount share one numeric box with a limit of 18.
                    return LetterKit.NumberBox(name, 18);
                case ProductFieldType.Date:
                    // Dates are typed left to right and capped at 10 characters. That is the
                    // length of a yyyy/mm/dd value such as the one in Problem's message.
                    return new TextBox { Name = name, RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 10 };
                default:
                    return new TextBox { Name = name, RightToLeft = RightToLeft.Yes, MaxLength = 200 };
            }
        }

        /// <summary>
        /// Width in pixels to give each field type's control. MultiLine is widest at 420 and YesNo
        /// narrowest at 110.
        /// </summary>
        public static int WidthOf(ProductCustomField f)
        {
            switch (f.FieldType)
            {
                case ProductFieldType.MultiLine: return 420;
                case ProductFieldType.Date: return 120;
                case ProductFieldType.Number:
                case ProductFieldType.Amount: return 140;
                case ProductFieldType.YesNo: return 110;
                default: return 220;
            }
        }

        public static int HeightOf(ProductCustomField f)
        {
            // Only MultiLine asks for a height, 64. Every other type returns 0.
            return f.FieldType == ProductFieldType.MultiLine ? 64 : 0;
        }

        /// <summary>مقدار ذخیره\u200Cشده (1/0 اصلی یا متن ثبت\u200Cشده) را نمایش می\u200Cدهد.</summary>
        public static void Show(Control input, ProductCustomField f, string stored)
        {
            // A null stored value is treated as empty, so no later comparison or assignment sees
            // null.
            stored = stored ?? "";
            ComboBox c = input as ComboBox;
            if (c != null)
            {
                // YesNo is stored as "1" or "0" and shown as the matching word. Any other stored
                // text maps to the blank item.
                string value = f.FieldType == ProductFieldType.YesNo
                    ? (stored == "1" ? "بله" : stored == "0" ? "خیر" : "")
                    : stored;
                int i = c.Items.IndexOf(value);
                // A stored value that is no longer among the list options is added as an extra
                // item, so it stays visible and is not cleared.
                if (i < 0 && value.Length > 0)
                {
                    c.Items.Add(value);
                    i = c.Items.Count - 1;
                }
                // If no match is found for an empty value, the blank item at index 0 is selected.
                c.SelectedIndex = Math.Max(0, i);
                return;
            }
            decimal d;
            // Amounts that parse are shown with grouping and at most two decimals, so 1234567.5
            // becomes "1,234,567.5". A value that does not parse is shown as stored.
            if (f.FieldType == ProductFieldType.Amount && clsProductCustomization.TryNumber(stored, out d))
                input.Text = d.ToString("#,0.##", CultureInfo.InvariantCulture);
            else input.Text = stored;
        }

        public static string Read(Control input, ProductCustomField f)
        {
            ComboBox c = input as ComboBox;
            if (c != null)
            {
                // Index 0 is the blank item, so only a real choice produces text.
                string text = c.SelectedIndex > 0 ? Convert.ToString(c.SelectedItem) : "";
                if (f.FieldType != ProductFieldType.YesNo) return text;
                // The reverse of Show: the words map back to "1" and "0", and anything else stores
                // as empty.
                return text == "بله" ? "1" : text == "خیر" ? "0" : "";
            }
            // Text inputs are trimmed and then converted to their stored form by
            // clsProductCustomization.ToStored.
            return clsProductCustomization.ToStored(f, (input.Text ?? "").Trim());
        }

        /// <summary>
        /// Returns a Persian error message, or null when the stored value is acceptable. An empty
        /// value is an error only for required fields.
        /// </summary>
        public static string Problem(ProductCustomField f, string stored)
        {
            if (string.IsNullOrEmpty(stored))
                return f.Required ? "وارد کردن «" + f.Caption + "» الزامی است." : null;
            decimal d;
            // Numeric fields must parse with the same TryNumber that Show uses.
            if (f.IsNumeric && !clsProductCustomization.TryNumber(stored, out d))
                return "مقدار «" + f.Caption + "» باید عدد باشد.";
            // A date is rejected when NormalizeDate returns null for it.
            if (f.FieldType == ProductFieldType.Date && clsProductCustomization.NormalizeDate(stored) == null)
                return "تاریخ «" + f.Caption + "» معتبر نیست؛ به شکل ۱۴۰۵/۰۱/۳۱ وارد کنید.";
            return null;
        }

        /// <summary>نمایش فارسی مقدار ذخیره\u200Cشده.</summary>
        public static string Display(ProductCustomField f, string stored)
        {
            // The display text is passed through clsDigits.Convert, and a null result becomes an
            // empty string first.
            return clsDigits.Convert(clsProductCustomization.Display(f, stored) ?? "");
        }
    }

    /// <summary>مدیریت فیلدهای دلخواه فرم تعریف دوره آموزشی.</summary>
    public class frmTrainingFields : frmJaltelin
    {
        private readonly DataGridView grid;
        private readonly Label lblMessage;
        private readonly TrainingFieldStore store = new TrainingFieldStore();
        /// <summary>
        /// A cache of the last list loaded by Fill. Move reorders this list in place before saving
        /// the order.
        /// </summary>
        private List<ProductCustomField> fields = new List<ProductCustomField>();

        public frmTrainingFields()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "فیلدهای دلخواه دوره آموزشی";
            ClientSize = new Size(820, 520);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            ShowInTaskbar = false;

            grid = CheckFormKit.Grid();
            grid.Name = "grdFields";
            CheckFormKit.AddColumn(grid, "clmCaption", "عنوان فیلد", 220).DefaultCellStyle.Font = CheckFormKit.Bold(9f);
            CheckFormKit.AddColumn(grid, "clmType", "نوع", 120);
            CheckFormKit.AddColumn(grid, "clmRequired", "اجباری", 70);
            CheckFormKit.AddColumn(grid, "clmActive", "وضعیت", 90);
            CheckFormKit.AddColumn(grid, "clmValues", "دوره\u200Cهای پرشده", 100);
            CheckFormKit.AddColumn(grid, "clmOptions", "گزینه\u200Cها / پیش\u200Cفرض", 200).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // Double-clicking a header (row index -1) is ignored, so only data rows open the
            // editor.
            grid.CellDoubleClick += delegate(object s, DataGridViewCellEventArgs e) { if (e.RowIndex >= 0) EditField(); };
            grid.KeyDown += delegate(object s, KeyEventArgs e)
            {
                // Enter opens the editor. Suppressing the key stops the grid's default move to the
                // next row.
                if (e.KeyCode == Keys.Return) { e.Handled = e.SuppressKeyPress = true; EditField(); }
            };

            Panel card = CheckFormKit.Card("فیلدهای دوره", null, TrainingKit.Accent);
            card.Margin = new Padding(0, 10, 0, 8);
            Panel body = CheckFormKit.CardBody(card);
            body.Controls.Add(grid);
            body.Controls.Add(new Label
            {
                Dock = DockStyle.Top,
                Height = 44,
                Padding = new Padding(14, 6, 14, 0),
                ForeColor = CheckFormKit.Muted,
                Font = CheckFormKit.Regular(8.5f),
                RightToLeft = RightToLeft.Yes,
                Text = "نام هر فیلد فعال در نامه\u200Cها و احکام به شکل {نام فیلد} و در طراح چاپ\u200Cها با ستون CF و شماره فیلد قابل استفاده است."
            });
            body.Controls.Add(LetterKit.Toolbar(new Control[]
            {
                LetterKit.ToolButton("فیلد تازه", 0xE710, TrainingKit.Accent, AddField),
                LetterKit.ToolButton("ویرایش", 0xE70F, TrainingKit.Accent, EditField),
                LetterKit.ToolButton("بالا", 0xE70E, TrainingKit.Accent, delegate { Move(-1); }),
                LetterKit.ToolButton("پایین", 0xE70D, TrainingKit.Accent, delegate { Move(1); }),
                LetterKit.ToolButton("حذف", 0xE74D, CheckFormKit.Danger, DeleteField)
            }));

            // One root row holding the card. The footer with the message label and the close
            // button is added separately.
            TableLayoutPanel root = CheckFormKit.Root(new float[1]);
            root.Controls.Add(card, 0, 0);
            lblMessage = new Label { Font = CheckFormKit.Regular(9f), AutoEllipsis = true };
            KitButton exit = LetterKit.Button("btnExitJaltelin", "بستن", "Esc", 0xE711, false, CheckFormKit.Danger, 110, Close);
            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, new Button[] { exit }));
            FormStyler.StyleShell(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Fill(0);
        }

        /// <summary>
        /// Reloads all fields and rebuilds the grid. A load failure is logged and leaves an empty
        /// list, so the form still opens. select is the field id to focus; 0 keeps the previous row
        /// position.
        /// </summary>
        private void Fill(int select)
        {
            try { TrainingDb.Ensure(); fields = store.AllFields(); }
            catch (Exception ex) { clsErrorLog.Write(ex, "فیلدهای دلخواه دوره"); fields = new List<ProductCustomField>(); }
            // The old position is read before the rows are cleared, since clearing drops the
            // current row.
            int current = grid.CurrentRow == null ? 0 : grid.CurrentRow.Index;
            grid.Rows.Clear();
            foreach (ProductCustomField f in fields)
            {
                int values = 0;
                // A failed count is logged and shown as zero, so the row is still listed.
                try { values = store.ValueCount(f.FieldID); }
                catch (Exception ex) { clsErrorLog.Write(ex, "تعداد مقدار فیلد دوره"); }
                string extra = f.FieldType == ProductFieldType.List
                    ? string.Join("، ", f.Options()) : (f.DefaultValue ?? "");
                int row = grid.Rows.Add(f.Caption, ProductCustomField.TypeName(f.FieldType), f.Required ? "بله" : "",
                    f.IsActive ? "فعال" : "غیرفعال", clsDigits.Convert(values.ToString()), extra);
                // The row's Tag holds the field, and Current reads it back.
                grid.Rows[row].Tag = f;
                if (!f.IsActive) grid.Rows[row].DefaultCellStyle.ForeColor = CheckFormKit.Muted;
                if (f.FieldID == select) current = row;
            }
            // The row index is clamped to the last row. Example: if row 4 of 5 was selected and a
            // field is deleted, Min(4, 3) selects row 3.
            if (grid.Rows.Count > 0) grid.CurrentCell = grid.Rows[Math.Min(current, grid.Rows.Count - 1)].Cells[0];
        }

        private ProductCustomField Current
        {
            // Null when the grid has no current row, so every action below returns early in that
            // case.
            get { return grid.CurrentRow == null ? null : grid.CurrentRow.Tag as ProductCustomField; }
        }

        /// <summary>
        /// The course form has a single tab, "course", and new fields are placed on it.
        /// </summary>
        private List<KeyValuePair<string, string>> Tabs()
        {
            return new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("course", "فرم دوره") };
        }

        private void AddField()
        {
            // New fields start active, of type Text, and on the course tab.
            ProductCustomField f = new ProductCustomField
            {
                IsActive = true, TabKey = "course", FieldType = ProductFieldType.Text,
                Sections = ProductFieldSections.None
            };
            using (frmProductFieldEdit f2 = new frmProductFieldEdit(f, Tabs(), store, "دوره آموزشی"))
                if (f2.ShowDialog(this) != DialogResult.OK) return;
            // Focuses the new row by the id on the same object after the dialog returns OK. If
            // that id is still 0, no row matches and the previous position is kept.
            Fill(f.FieldID);
            LetterKit.Say(lblMessage, "فیلد «" + f.Caption + "» ساخته شد؛ در فرم دوره دیده می\u200Cشود.", true);
        }

        private void EditField()
        {
            ProductCustomField f = Current;
            if (f == null) return;
            // The dialog edits the selected field object directly. Cancelling returns before the
            // grid is rebuilt.
            using (frmProductFieldEdit f2 = new frmProductFieldEdit(f, Tabs(), store, "دوره آموزشی"))
                if (f2.ShowDialog(this) != DialogResult.OK) return;
            Fill(f.FieldID);
            LetterKit.Say(lblMessage, "فیلد «" + f.Caption + "» ذخیره شد.", true);
        }

        private void Move(int step)
        {
            ProductCustomField f = Current;
            if (f == null) return;
            // Looks the field up by id, not by object, so it still matches after Fill has reloaded
            // the list.
            int index = fields.FindIndex(x => x.FieldID == f.FieldID);
            int target = index + step;
            // Moves past either end do nothing. Example: the last of 3 fields with step 1 gives
            // target 3, which is out of range.
            if (index < 0 || target < 0 || target >= fields.Count) return;
            // Removing then inserting at the target swaps neighbours: [A, B, C] with B moved up
            // (index 1 to target 0) gives [B, A, C].
            fields.RemoveAt(index);
            fields.Insert(target, f);
            // The new order is saved as a list of ids. A failure is only logged, and Fill then
            // shows whatever order the store returns.
            try { TrainingDb.SaveCourseFieldOrder(fields.Select(x => x.FieldID).ToList()); }
            catch (Exception ex) { clsErrorLog.Write(ex, "ترتیب فیلدهای دوره"); }
            Fill(f.FieldID);
        }

        private void DeleteField()
        {
            ProductCustomField f = Current;
            if (f == null) return;
            // The value count decides whether the warning also says how many courses will lose
            // their value.
            int values = store.ValueCount(f.FieldID);
            // The default button is No, so pressing Enter does not delete.
            if (AppMessageBox.Show(this,
                "فیلد «" + f.Caption + "» حذف شود؟" + (values > 0 ? clsDigits.Convert(
                    "\n\nمقدار آن در " + values + " دوره هم پاک می\u200Cشود. اگر فقط نمی\u200Cخواهید دیده شود، به\u200Cجای حذف آن را غیرفعال کنید.") : ""),
                Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;
            // The success message appears only when DeleteCourseField returns true. The grid is
            // reloaded in either case.
            if (TrainingDb.DeleteCourseField(f))
                LetterKit.Say(lblMessage, "فیلد «" + f.Caption + "» حذف شد.", true);
            Fill(0);
        }
    }
}
