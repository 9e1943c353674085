/*
 * Builds a list of people from a pasted list of national codes or names, a person picker, or all
 * active employees, and lets the user choose and order which person fields become columns, with
 * blank columns added by name. The `people` list is the single source of data. Every change to it
 * or to the column choices calls `FillGrid`, which rebuilds the grid's columns and rows through
 * `Columns`, `ExtraColumns` and `Rows`. Print, preview and CSV export go through `Ready`, which
 * builds the same headers and rows and refuses to continue when the list or the column set is
 * empty. The list can also be handed to the letter-issuing form as recipients.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BellaVan.Letters;

namespace BellaVan
{
 public class frmLetterPersonList : frmJaltelin
 {
  /// <summary>
  /// Grid row n always shows people[n], because `FillGrid` adds rows in list order;
  /// `RemoveSelected` and the red colouring in `FillGrid` rely on this.
  /// </summary>
  private readonly List<Recipient> people = new List<Recipient>();
  private DataGridView grid;
  private CheckedListBox lstColumns;
  private TextBox txtTitle;
  private TextBox txtExtra;
  private Label lblCount;
  private Label lblMessage;
  private FieldPanel options;
  /// <summary>
  /// Static, so it is shared by every instance of this form in the process. Each `FillGrid` stores
  /// the checked columns here, and the next form opens with them checked in the same order.
  /// </summary>
  static List<string> lastColumns;

  public frmLetterPersonList()
  {
   ModernFields = false;
   KeyPreview = true;
   Text = "فهرست اشخاص با کد ملی";
   Rectangle d = Screen.PrimaryScreen.WorkingArea;
   // The preferred size is 1300x820, reduced to fit the working area. For example, on a
   // 1280-pixel-wide area the width becomes 1260.
   ClientSize = new Size(Math.Min(1300, d.Width - 20), Math.Min(820, d.Height - 40));
   MinimumSize = new Size(Math.Min(1000, d.Width - 20), Math.Min(600, d.Height - 40));
   StartPosition = FormStartPosition.CenterScreen;
   BackColor = CheckFormKit.PageBack;
   RightToLeft = RightToLeft.Yes;
   Build();
   FormStyler.StyleShell(this);
  }

  void Build()
  {
   Color accent = LetterKit.Accent;
   Panel configCard = CheckFormKit.Card("ستون\u200Cهای فهرست", null, accent);
   configCard.Margin = new Padding(8, 10, 0, 8);
   lstColumns = new CheckedListBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None, CheckOnClick = true, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9f), IntegralHeight = false };
   // On the first opening a default set of columns is checked; after that, the last checked
   // columns come first, in their saved order.
   List<string> chosen = lastColumns ?? new List<string> { "ردیف", "نام", "کد ملی", "کد پرسنلی", "موبایل" };
   foreach (string column in chosen) lstColumns.Items.Add(column, true);
   // Appends the row-number column and every person field not already listed, all unchecked, so
   // each name appears once.
   foreach (string column in new[] { "ردیف" }.Concat(LetterFields.PersonFieldNames).Where(n => !chosen.Contains(n))) lstColumns.Items.Add(column, false);
   // ItemCheck fires before the checked state changes, so `FillGrid` is queued with BeginInvoke to
   // run after it and see the new state. Before the handle exists nothing is filled; `OnLoad` does
   // the first fill.
   lstColumns.ItemCheck += (s, e) => { if (IsHandleCreated) BeginInvoke(new Action(FillGrid)); };
   txtTitle = new TextBox { Name = "txtTitle", RightToLeft = RightToLeft.Yes, MaxLength = 200, Text = Text };
   txtExtra = new TextBox { Name = "txtExtra", RightToLeft = RightToLeft.Yes, MaxLength = 200 };
   // Extra blank columns are rebuilt on every keystroke.
   txtExtra.TextChanged += (s, e) => FillGrid();
   options = new FieldPanel();
   options.Add(0, "عنوان چاپ", txtTitle, 0, 0);
   options.Add(1, "ستون\u200Cهای خالی (با ، جدا؛ مثلاً امضا)", txtExtra, 0, 0);
   Panel configBody = CheckFormKit.CardBody(configCard);
   configBody.Controls.Add(lstColumns);
   configBody.Controls.Add(LetterKit.Toolbar(
    LetterKit.ToolButton("بالا", 59150, accent, () => MoveColumn(-1)),
    LetterKit.ToolButton("پایین", 59149, accent, () => MoveColumn(1))));
   configBody.Controls.Add(options);

   lblCount = new Label();
   Panel peopleCard = CheckFormKit.Card("اشخاص", lblCount, accent);
   peopleCard.Margin = new Padding(0, 10, 8, 8);
   lblCount.Width = 360;
   grid = CheckFormKit.Grid();
   grid.Name = "grdPersons";
   grid.MultiSelect = true;
   grid.KeyDown += (s, e) => { if (e.KeyCode == Keys.Delete) { e.Handled = true; RemoveSelected(); } };
   Panel peopleBody = CheckFormKit.CardBody(peopleCard);
   peopleBody.Controls.Add(grid);
   peopleBody.Controls.Add(LetterKit.Toolbar(
    LetterKit.ToolButton("فهرست کد ملی / نام", 59604, accent, AddByList),
    LetterKit.ToolButton("اشخاص (Insert)", 59158, accent, AddPersons),
    LetterKit.ToolButton("همه کارمندان", 59259, accent, AddEmployees),
    LetterKit.ToolButton("حذف", 59213, CheckFormKit.Danger, RemoveSelected),
    LetterKit.ToolButton("همه را بردار", 59153, CheckFormKit.Danger, () => { people.Clear(); FillGrid(); })));

   TableLayoutPanel split = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 1, RightToLeft = RightToLeft.Yes };
   split.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 280));
   split.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10));
   split.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
   split.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
   split.Controls.Add(configCard, 0, 0);
   split.Controls.Add(new ColumnSplitter(split, 1, "PersonList.split"), 1, 0);
   split.Controls.Add(peopleCard, 2, 0);
   TableLayoutPanel root = CheckFormKit.Root(0);
   root.Controls.Add(split, 0, 0);
   lblMessage = new Label { Font = CheckFormKit.Regular(9f), AutoEllipsis = true };
   KitButton btnPrint = LetterKit.Button(nameof(btnPrint), "چاپ", "F4", 59209, true, Color.White, 120, () => Print(false));
   KitButton btnPreview = LetterKit.Button(nameof(btnPreview), "پیش\u200Cنمایش", "F6", 59536, false, accent, 140, () => Print(true));
   KitButton btnExcel = LetterKit.Button(nameof(btnExcel), "Excel", null, 59402, false, CheckFormKit.Success, 110, Export);
   KitButton btnLetter = LetterKit.Button("btnLetterForList", "صدور نامه برای این فهرست", null, 59157, false, accent, 220, IssueLetter);
   KitButton btnExit = LetterKit.Button("btnExitJaltelin", "بستن", "Esc", 59153, false, CheckFormKit.Danger, 110, Close);
   Panel banner = CheckFormKit.Banner(Text, "کد ملی\u200Cها را بچسبانید، ستون\u200Cهای لازم را تیک بزنید و چاپ کنید   •   F4 چاپ   •   F6 پیش\u200Cنمایش", LetterKit.Glyph(59604), accent);
  Controls.Add(root);
   Panel footer = CheckFormKit.Footer(lblMessage, btnPrint, btnPreview, btnExcel, btnLetter, btnExit);
   Controls.Add(footer);
   Controls.Add(banner);
   clsDocActions doc = clsDocActions.AttachFooter(this, footer, btnExit, btnPrint, btnPreview, btnExcel, btnLetter);
   doc.Glyph = LetterKit.Glyph(59604);
   doc.Accent = accent;
   doc.Title = () => Text;
   doc.Describe = b => b == btnLetter ? "صفحه صدور نامه با همین اشخاص به\u200Cعنوان گیرنده" : null;
   CheckFormKit.AddBannerActions(banner, doc);
  }

  protected override void OnLoad(EventArgs e)
  {
   base.OnLoad(e);
   options.Arrange();
   // First fill of the grid, after the field panel is laid out.
   FillGrid();
  }

  protected override void OnShown(EventArgs e)
  {
   base.OnShown(e);
   // The code/name list dialog opens as soon as the form appears, so the user can paste at once.
   AddByList();
  }

  void Add(IEnumerable<Recipient> list)
  {
   // People with a nonzero CustomerId are deduplicated by id, and the rest by normalized national
   // code. A person with neither is never treated as a duplicate.
   var byId = new HashSet<long>(people.Where(r => r.CustomerId != 0).Select(r => r.CustomerId));
   var byCode = new HashSet<string>(people.Where(r => r.CustomerId == 0).Select(r => LetterDb.NormalizeCode(r.NationalCode)).Where(c => c.Length > 0));
   int added = 0, skipped = 0;
   foreach (var r in list)
   {
    // The sets are updated as the loop runs, so repeats inside the incoming list are caught too.
    // For example, if id 5 is already listed and arrives twice, skipped becomes 2 and added
    // becomes 0.
    bool dup = r.CustomerId != 0 ? !byId.Add(r.CustomerId) : (LetterDb.NormalizeCode(r.NationalCode).Length > 0 && !byCode.Add(LetterDb.NormalizeCode(r.NationalCode)));
    if (dup) skipped++; else { people.Add(r); added++; }
   }
   FillGrid();
   LetterKit.Say(lblMessage, added + " نفر اضافه شد" + (skipped > 0 ? "، " + skipped + " نفر تکراری بود" : "") + ".", added > 0);
  }

  void AddByList()
  {
   using (frmLetterCodeList f = new frmLetterCodeList(true))
    if (f.ShowDialog(this) == DialogResult.OK) Add(f.Result);
  }

  void AddPersons()
  {
   // The picker is given the ids already in the list.
   using (frmLetterPersons f = new frmLetterPersons(people.Where(r => r.CustomerId != 0).Select(r => r.CustomerId)))
    if (f.ShowDialog(this) == DialogResult.OK) Add(f.Picked.Select(Recipient.From));
  }

  void AddEmployees()
  {
   // ToList forces the query inside the try, so a database failure is logged and the list is left
   // unchanged.
   try { Add(LetterDb.Persons().Where(p => p.IsEmployee == 1 && p.Active).Select(Recipient.From).ToList()); }
   catch (Exception ex) { clsErrorLog.Write(ex, "فهرست کارمندان"); }
  }

  void RemoveSelected()
  {
   // Collects the distinct row indexes of all selected cells and removes them from the highest
   // down, so earlier removals don't shift later ones. For example, rows 3 and 1 are removed in
   // that order. The bounds filter drops indexes that have no entry in `people`.
   foreach (int i in grid.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex).Distinct().OrderByDescending(i => i)
    .Where(i => i >= 0 && i < people.Count).ToList())
    people.RemoveAt(i);
   FillGrid();
  }

  List<string> Columns()
  {
   List<string> list = new List<string>();
   for (int i = 0; i < lstColumns.Items.Count; i++) if (lstColumns.GetItemChecked(i)) list.Add((string)lstColumns.Items[i]);
   return list;
  }

  List<string> ExtraColumns()
  {
   // Splits on both Persian and Latin commas and semicolons and drops blank pieces. For example,
   // "Sign, Date;" gives two columns.
   return txtExtra.Text.Split(new[] { '،', ',', '؛', ';' }, StringSplitOptions.RemoveEmptyEntries)
    .Select(c => c.Trim()).Where(c => c.Length > 0).ToList();
  }

  static Dictionary<string, string> ValuesOf(Recipient r)
  {
   var values = new Dictionary<string, string>();
   // A recipient without a person record has only a name and a national code, and an empty name
   // shows a placeholder.
   if (r.Person != null) LetterFields.AddPerson(values, r.Person);
   else { values["نام"] = r.Name.Length > 0 ? r.Name : "(تعریف نشده)"; values["کد ملی"] = r.NationalCode; }
   return values;
  }

  void MoveColumn(int step)
  {
   // step is -1 to move the item up and 1 to move it down. With nothing selected, or at either
   // end, the method does nothing.
   int i = lstColumns.SelectedIndex, j = i + step;
   if (i < 0 || j < 0 || j >= lstColumns.Items.Count) return;
   object item = lstColumns.Items[i];
   // The check state is saved because removing and reinserting the item would otherwise lose it.
   bool checked_ = lstColumns.GetItemChecked(i);
   lstColumns.Items.RemoveAt(i);
   lstColumns.Items.Insert(j, item);
   lstColumns.SetItemChecked(j, checked_);
   lstColumns.SelectedIndex = j;
   FillGrid();
  }

  List<string[]> Rows(List<string> columns, int extra)
  {
   List<string[]> rows = new List<string[]>();
   for (int i = 0; i < people.Count; i++)
   {
    Dictionary<string, string> values = ValuesOf(people[i]);
    // The row-number column gets a 1-based index and missing fields become empty. Blank strings
    // are then appended, so each row has columns.Count + extra cells, matching the headers built
    // by `Ready`.
    string[] row = columns.Select(c => c == "ردیف" ? (i + 1).ToString() : (values.ContainsKey(c) ? values[c] : "")).Concat(Enumerable.Repeat("", extra)).ToArray();
    rows.Add(row);
   }
   return rows;
  }

  void FillGrid()
  {
   List<string> columns = Columns();
   List<string> extra = ExtraColumns();
   lastColumns = columns;
   grid.SuspendLayout();
   grid.Rows.Clear();
   grid.Columns.Clear();
   foreach (string column in columns)
   {
    // Grid columns are named c0, c1, ... by position. The row-number and address columns get fixed
    // narrow and wide widths.
    var col = CheckFormKit.AddColumn(grid, "c" + grid.Columns.Count, column, column == "ردیف" ? 46 : column == "آدرس" ? 240 : 120);
    if (column == "نام") col.DefaultCellStyle.Font = CheckFormKit.Bold(8.75f);
   }
   foreach (string column in extra) CheckFormKit.AddColumn(grid, "c" + grid.Columns.Count, column, 110);
   // With no columns checked and no extra columns, no rows are added, because a grid without
   // columns cannot take rows.
   if (grid.Columns.Count > 0)
   {
    List<string[]> rows = Rows(columns, extra.Count);
    for (int i = 0; i < rows.Count; i++)
    {
     // Digits are converted only for display; export and print receive the raw values from `Rows`.
     int n = grid.Rows.Add(rows[i].Select(clsDigits.Convert).Cast<object>().ToArray());
     if (people[i].Person == null) grid.Rows[n].DefaultCellStyle.ForeColor = CheckFormKit.Danger;
    }
   }
   grid.ResumeLayout();
   // Counts the people without a person record, who are shown in red.
   int yourself = people.Count(p => p.Person == null);
   lblCount.Text = clsDigits.Convert(people.Count.ToString("#,0") + " نفر" + (yourself > 0 ? "   •   " + yourself + " کد ملی تعریف نشده (قرمز)" : ""));
  }

  bool Ready(out List<string> headers, out List<string[]> rows)
  {
   List<string> columns = Columns();
   List<string> extra = ExtraColumns();
   headers = columns.Concat(extra).ToList();
   // Rows are built before the checks. The empty-list message takes priority over the no-columns
   // message.
   rows = Rows(columns, extra.Count);
   if (people.Count == 0) { AppMessageBox.Show(this, "هنوز کسی در فهرست نیست.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return false; }
   if (headers.Count == 0) { AppMessageBox.Show(this, "هیچ ستونی تیک نخورده است.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return false; }
   return true;
  }

  void Print(bool preview)
  {
   List<string> headers; List<string[]> rows;
   if (!Ready(out headers, out rows)) return;
   List<string> extra = ExtraColumns();
   // Relative width weights. Extra columns are found by position, since headers are the checked
   // columns followed by the extra ones. For example, [row, name, code, Sign] with one extra gives
   // 0.45, 2, 1.1, 1.4.
   float[] widths = headers.Select((h, i) => h == "ردیف" ? 0.45f : h == "آدرس" ? 3f : h == "نام" ? 2f : (i >= headers.Count - extra.Count ? 1.4f : 1.1f)).ToArray();
   // A blank print title falls back to the form caption.
   string title = txtTitle.Text.Trim().Length > 0 ? txtTitle.Text.Trim() : Text;
   LetterStiPrint.Table(this, title, headers.ToArray(), widths, rows, preview);
  }

  void Export()
  {
   List<string> headers; List<string[]> rows;
   if (!Ready(out headers, out rows)) return;
   // Every field is quoted and embedded quotes are doubled: a"b is written as "a""b". Null becomes
   // an empty field.
   Func<string, string> csv = s => "\"" + (s ?? "").Replace("\"", "\"\"") + "\"";
   StringBuilder text = new StringBuilder();
   text.AppendLine(string.Join(",", headers.Select(csv)));
   foreach (var row in rows) text.AppendLine(string.Join(",", row.Select(csv)));
   using (SaveFileDialog dialog = new SaveFileDialog { Filter = "CSV (Excel)|*.csv", FileName = (txtTitle.Text.Trim().Length > 0 ? txtTitle.Text.Trim() : Text) + ".csv" })
   {
    if (dialog.ShowDialog(this) != DialogResult.OK) return;
    try
    {
     // The UTF-8 byte-order mark lets Excel read the Persian text as UTF-8.
     File.WriteAllText(dialog.FileName, text.ToString(), new UTF8Encoding(true));
     LetterKit.Say(lblMessage, @"در «" + Path.GetFileName(dialog.FileName) + "» ذخیره شد.", true);
    }
    catch (Exception ex)
    { AppMessageBox.Show(this, "فایل ذخیره نشد:\n" + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error); }
   }
  }

  void IssueLetter()
  {
   // With an empty list the button does nothing and shows no message.
   if (people.Count == 0) return;
   frmLetterIssue issue = new frmLetterIssue();
   // The issue form is shown modeless, owned by this form's owner when there is one.
   issue.Show(Owner ?? this);
   // Recipients with a person record are rebuilt from it; the others are passed with only their
   // name and national code.
   issue.AddRecipients(people.Select(r => r.Person == null ? new Recipient { Name = r.Name, NationalCode = r.NationalCode } : Recipient.From(r.Person)).ToList());
  }

  protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
  {
   switch (keyData)
   {
    case Keys.F4: Print(false); return true;
    case Keys.F6: Print(true); return true;
    // Insert opens the person picker only when focus is outside a text box, so the key still works
    // while typing.
    case Keys.Insert: if (!(ActiveControl is TextBoxBase)) { AddPersons(); return true; } break;
   }
   return base.ProcessCmdKey(ref msg, keyData);
  }
 }
}
