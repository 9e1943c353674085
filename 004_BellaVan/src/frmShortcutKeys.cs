using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Screen for viewing and editing the program's hot keys.
    /// Side list: the views (all keys, the common keys of every screen, the main window,
    /// the touch screen, one per form section). Middle: the keys of the chosen view.
    /// Changes are handed to clsShortcutKeys as soon as they are made.
    /// </summary>
    public class frmShortcutKeys : frmJaltelin
    {
        /// <summary>
        /// One side-list view.
        ///  • ShowSection=true: "all keys" list; the section name goes with each key's group.
        ///  • Note: a short line that explains WHERE the keys of this view work.
        ///  • Separator=true: a short rule is drawn under this view to set it apart.
        /// </summary>
        private class View
        {
            public string Title;
            public Func<clsShortcutKeys.Item, bool> Match;
            public string Note;
            public bool ShowSection;
            public bool Separator;

            public override string ToString()
            {
                return Title;
            }
        }

        private readonly List<View> views = new List<View>();

        private View view;

        private ListBox lstViews;
        private DataGridView grid;
        private TextBox txtSearch;
        private Label lblScopeNote;
        private Button btnAssign;
        private Button btnClear;
        private Button btnDefault;
        private Button btnResetAll;
        private Label lblMessage;

        // The fonts of the active view's title and of the change count are made once
        // instead of again on every repaint.
        private readonly Font viewActiveFont = CheckFormKit.Bold(9.75f);
        private readonly Font viewCountFont = CheckFormKit.Bold(8.25f);

        public frmShortcutKeys()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "کلیدهای میانبر";
            ClientSize = new Size(1000, 680);
            MinimumSize = new Size(820, 500);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;

            // The views must exist before BuildLayout fills the side list from them. SwitchView
            // comes last because Fill uses the grid, the list and the buttons.
            BuildViews();
            BuildLayout();

            FormStyler.StyleShell(this);

            SwitchView(views[0]);
        }

        /// <summary>
        /// The views of the side list: all keys, the common keys, the main window,
        /// the touch screen, then one view per form section.
        /// </summary>
        private void BuildViews()
        {
            views.Add(new View
            {
                Title = "همه کلیدها",
                Match = item => true,
                ShowSection = true,
                Note = "همه کلیدهای برنامه؛ برای پیدا کردن، در کادر جستجو بنویسید."
            });

            views.Add(new View
            {
                Title = "کلیدهای عمومی",
                Match = item => item.Scope == clsShortcutKeys.Scope.General,
                Note = "این کلیدها در همه فرم‌ها کار می‌کنند و قابل تغییر نیستند.",
                Separator = true
            });

            views.Add(new View
            {
                Title = "صفحه اصلی",
                Match = item => item.Scope == clsShortcutKeys.Scope.Main,
                Note = "وقتی کار می‌کنند که پنجره اصلی برنامه فعال باشد."
            });

            views.Add(new View
            {
                Title = "فروش لمسی",
                Match = item => item.Scope == clsShortcutKeys.Scope.Touch,
                Note = "داخل صفحه فروش لمسی کار می‌کنند.",
                Separator = true
            });

            foreach (string section in clsShortcutKeys.Sections)
            {
                // Each Match lambda holds its own copy of the section name, so each view compares
                // against its own section.
                string section_name = section;
                views.Add(new View
                {
                    Title = section_name,
                    Match = item => item.Scope == clsShortcutKeys.Scope.Form && item.Section == section_name,
                    Note = "داخل همان فرم کار می‌کنند؛ کلید قبلی آن کار در آن فرم دیگر کاری نمی‌کند."
                });
            }
        }

        private void BuildLayout()
        {
            // ‌— the middle screen: one row per key ‌—
            grid = CheckFormKit.Grid();
            // A row whose text turns into two lines changes in height with no end;
            // a row is therefore always kept one height and its text shortened.
            grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;

            AddColumn("Title", "کار", 280).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            AddColumn("Group", "فرم / گروه", 280);

            DataGridViewTextBoxColumn key_column = AddColumn("Key", "کلید میانبر", 160);
            key_column.DefaultCellStyle.Font = CheckFormKit.Bold(9.0f);
            key_column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            key_column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            grid.CellFormatting += GridCellFormatting;
            grid.CellDoubleClick += (s, e) =>
            {
                // Double-clicking the header (RowIndex -1) does not open the key dialog.
                if (e.RowIndex >= 0) Assign();
            };
            grid.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Return)
                {
                    // SuppressKeyPress stops the grid's own handling of Enter (moving down a row)
                    // and Delete.
                    e.Handled = e.SuppressKeyPress = true;
                    Assign();
                }
                else if (e.KeyCode == Keys.Delete)
                {
                    e.Handled = e.SuppressKeyPress = true;
                    ClearKey();
                }
            };

            Panel grid_line = new Panel { Dock = DockStyle.Fill, Padding = new Padding(1), BackColor = CheckFormKit.Hairline };
            grid_line.Controls.Add(grid);

            // ‌— the side screen: the list of views ‌—
            //
            // The list is drawn by hand so that the active view has an orange background
            // right across its row with white text, instead of Windows' selected-item colour.
            lstViews = new ListBox
            {
                Dock = DockStyle.Fill,
                DrawMode = DrawMode.OwnerDrawFixed,
                ItemHeight = 38,
                BorderStyle = BorderStyle.None,
                IntegralHeight = false,
                BackColor = Color.White,
                Font = CheckFormKit.Regular(9.75f),
                RightToLeft = RightToLeft.Yes
            };
            foreach (View item in views) lstViews.Items.Add(item);
            lstViews.DrawItem += DrawView;
            lstViews.SelectedIndexChanged += (s, e) =>
            {
                View selected = lstViews.SelectedItem as View;
                if (selected != null && selected != view) SwitchView(selected);
            };

            Panel right = new Panel
            {
                Dock = DockStyle.Right,
                Width = 210,
                Padding = new Padding(10, 0, 0, 0),
                BackColor = CheckFormKit.PageBack
            };

            Panel list_line = new Panel { Dock = DockStyle.Fill, Padding = new Padding(1), BackColor = CheckFormKit.Hairline };
            list_line.Controls.Add(lstViews);
            right.Controls.Add(list_line);

            // ‌— the search bar above the key screen ‌—
            txtSearch = new TextBox
            {
                Width = 260,
                Font = CheckFormKit.Regular(10.0f),
                RightToLeft = RightToLeft.Yes,
                Margin = new Padding(0, 10, 0, 0)
            };
            txtSearch.TextChanged += (s, e) => Fill();
            txtSearch.KeyDown += (s, e) =>
            {
                // Down or Enter in the search box moves focus into the grid, so the keyboard can
                // go straight from searching to assigning.
                if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Return)
                {
                    e.Handled = e.SuppressKeyPress = true;
                    grid.Focus();
                }
            };

            Label search_label = new Label
            {
                Text = "جستجو:",
                AutoSize = true,
                RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(9.0f),
                ForeColor = CheckFormKit.Ink,
                Margin = new Padding(6, 14, 0, 0)
            };

            lblScopeNote = new Label
            {
                AutoSize = false,
                Width = 420,
                Height = 38,
                ForeColor = CheckFormKit.Muted,
                Font = CheckFormKit.Regular(8.25f),
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleRight,
                Margin = new Padding(16, 2, 0, 0)
            };

            // With RightToLeft off and the flow right-to-left, the label, box and note are laid
            // out from the right edge in that order.
            FlowLayoutPanel search_bar = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 50,
                RightToLeft = RightToLeft.No,
                FlowDirection = FlowDirection.RightToLeft,
                WrapContents = false,
                Padding = new Padding(0, 0, 0, 6)
            };
            search_bar.Controls.AddRange(new Control[] { search_label, txtSearch, lblScopeNote });

            // ‌— the key screen footer ‌—
            btnAssign = CheckFormKit.NewButton("تعیین کلید", true);
            btnAssign.Width = 120;
            btnAssign.Click += (s, e) => Assign();

            btnClear = CheckFormKit.NewButton("پاک کردن", false);
            btnClear.Width = 130;
            btnClear.Click += (s, e) => ClearKey();

            btnDefault = CheckFormKit.NewButton("پیش‌فرض", false);
            btnDefault.Width = 100;
            btnDefault.Click += (s, e) => DefaultKey();

            FlowLayoutPanel key_bar = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 52,
                RightToLeft = RightToLeft.No,
                FlowDirection = FlowDirection.RightToLeft,
                WrapContents = false,
                Padding = new Padding(0, 10, 0, 0)
            };
            key_bar.Controls.AddRange(new Control[] { btnAssign, btnClear, btnDefault });

            Panel center = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack };
            // The Fill panel is added before the top and bottom bars. Docking is laid out from the
            // last-added control, so the bars take their edges first and the grid gets what
            // remains.
            center.Controls.Add(grid_line);
            center.Controls.Add(key_bar);
            center.Controls.Add(search_bar);

            Panel stage = new Panel { Dock = DockStyle.Fill, Padding = new Padding(14, 6, 4, 6), BackColor = CheckFormKit.PageBack };
            // The Fill panel is added before the right-docked list for the same reason, so the
            // list keeps its width of 210.
            stage.Controls.Add(center);
            stage.Controls.Add(right);

            // ‌— footer: message + close ‌—
            lblMessage = new Label();

            btnResetAll = CheckFormKit.NewButton("بازگشت این بخش به پیش‌فرض", false);
            btnResetAll.Width = 210;
            btnResetAll.Click += (s, e) => ResetAll();

            Button btnExit = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", true);
            btnExit.Name = "btnExitShortcutKeys";
            btnExit.Width = 120;
            btnExit.Click += (s, e) => Close();

            // The stage is added first so the footer and banner dock to their edges before it
            // fills the rest.
            Controls.Add(stage);
            Controls.Add(CheckFormKit.Footer(lblMessage, new Button[] { btnExit, btnResetAll }));
            Controls.Add(CheckFormKit.Banner("کلیدهای میانبر", "بخش را از فهرست کنار انتخاب کنید، روی کار دلخواه «تعیین کلید» (یا دوبار کلیک) را بزنید و کلید جدید را فشار دهید؛ مثلاً ذخیره فاکتور با Ctrl+S به‌جای F2", '\uE765'.ToString(), CheckFormKit.Accent));
        }

        private DataGridViewTextBoxColumn AddColumn(string property, string header, int width)
        {
            // The Key column's name becomes "clmKey", which GridCellFormatting looks for. Changing
            // the column's property name breaks that check.
            DataGridViewTextBoxColumn column = CheckFormKit.AddColumn(grid, "clm" + property, header, width);
            // Binding reads the public properties of Row. Item is a field, so it gets no column.
            column.DataPropertyName = property;
            return column;
        }

        private void SwitchView(View value)
        {
            view = value;
            Fill();
        }

        /// <summary>
        /// The word under which a key is listed when the keys are shown as one list
        /// (the list of all keys).
        /// </summary>
        private static string SectionTitle(clsShortcutKeys.Item item)
        {
            switch (item.Scope)
            {
                case clsShortcutKeys.Scope.Main: return "صفحه اصلی";
                case clsShortcutKeys.Scope.Touch: return "فروش لمسی";
                case clsShortcutKeys.Scope.General: return "کلیدهای عمومی";
                default: return item.Section;
            }
        }

        private class Row
        {
            public string Title { get; set; }
            public string Group { get; set; }
            public string Key { get; set; }
            public clsShortcutKeys.Item Item;
        }

        /// <summary>
        /// The key of this row: the fixed text of the item when it has one,
        /// otherwise the description of its current key.
        /// </summary>
        private static string KeyText(clsShortcutKeys.Item item)
        {
            // Fixed text takes priority, so such an item is never shown by its current key.
            return item.KeyText ?? clsShortcutKeys.Describe(clsShortcutKeys.Get(item));
        }

        private void Fill()
        {
            // The row that was current for a key is found again after the list is rebuilt.
            string item_id = CurrentRow() == null ? null : CurrentRow().Item.Id;

            string search = txtSearch.Text.Trim();

            List<Row> rows = clsShortcutKeys.All()
                .Where(view.Match)
                .Select(i => new Row
                {
                    Item = i,
                    Title = i.Title,
                    Group = view.ShowSection ? SectionTitle(i) + "  ›  " + i.Group : i.Group,
                    Key = KeyText(i)
                })
                .Where(r =>
                    search.Length == 0
                    || r.Title.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0
                    || r.Group.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0
                    || r.Key.Replace(" ", "").IndexOf(search.Replace(" ", ""), StringComparison.OrdinalIgnoreCase) >= 0)
                .ToList();

            grid.DataSource = rows;

            if (item_id != null)
            {
                foreach (DataGridViewRow row in grid.Rows)
                {
                    if (((Row)row.DataBoundItem).Item.Id == item_id)
                    {
                        grid.CurrentCell = row.Cells[0];
                        break;
                    }
                }
            }

            // The side list is selected again only when it does not already show this view.
            if (lstViews.SelectedItem != view) lstViews.SelectedItem = view;

            // Repaints the list so the change counts stay current.
            lstViews.Invalidate();

            // A view with only common keys, or with no rows at all (e.g. a search that matches
            // nothing), disables all four edit buttons.
            bool has_keys = rows.Any(r => r.Item.Scope != clsShortcutKeys.Scope.General);
            btnAssign.Enabled = btnClear.Enabled = btnDefault.Enabled = btnResetAll.Enabled = has_keys;

            lblScopeNote.Text = view.Note;

            // ‌— summary of this section ‌—
            int set_count = rows.Count(r => r.Item.Scope != clsShortcutKeys.Scope.General
                                            && clsShortcutKeys.Get(r.Item) != r.Item.Default);

            ShowMessage(has_keys
                ? "تعداد: " + rows.Count + "   •   دارای کلید: " + rows.Count(r => r.Item.KeyText != null || clsShortcutKeys.Get(r.Item) != Keys.None)
                    + "   •   تغییرداده‌شده: " + set_count
                : "تعداد کلیدهای عمومی: " + rows.Count, false);
        }

        /// <summary>
        /// Draws one row of the views list: a white strip with the title on its right, an
        /// orange background across the whole row for the active one, and how many keys were
        /// changed shown on the left (hidden for the all-keys view).
        /// </summary>
        private void DrawView(object sender, DrawItemEventArgs e)
        {
            // An index of -1 comes when there is no item to draw, such as in an empty list.
            if (e.Index < 0) return;

            View it = (View)lstViews.Items[e.Index];
            // The highlight follows the active view, not the ListBox's own selected or focus
            // state.
            bool selected = (it == view);

            // ‌— the background of the row ‌—
            Graphics g = e.Graphics;
            Rectangle r = e.Bounds;

            using (SolidBrush back = new SolidBrush(selected ? CheckFormKit.Accent : Color.White))
            {
                g.FillRectangle(back, r);
            }

            // ‌— the title and the count ‌—
            int changed = clsShortcutKeys.All()
                .Where(it.Match)
                .Count(i => i.Scope != clsShortcutKeys.Scope.General
                            && clsShortcutKeys.Get(i) != i.Default);

            // The text area leaves 8 pixels on the left and 14 on the right (8 + 14 = 22). The
            // title is drawn right-aligned and the count left-aligned in the same area.
            Rectangle text_area = new Rectangle(r.X + 8, r.Y, r.Width - 22, r.Height);
            TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.VerticalCenter;

            TextRenderer.DrawText(g, it.Title, selected ? viewActiveFont : lstViews.Font, text_area, selected ? Color.White : CheckFormKit.Ink, flags);

            // No count is shown on the all-keys view, which is the only one with ShowSection set.
            if (changed > 0 && !it.ShowSection)
            {
                TextRenderer.DrawText(g, clsDigits.Convert(changed.ToString()), viewCountFont, text_area,
                    selected ? Color.White : CheckFormKit.Success, TextFormatFlags.VerticalCenter);
            }

            // A short line under a group of views (see View.Separator).
            if (it.Separator)
            {
                using (Pen hairline = new Pen(CheckFormKit.Hairline, 2.0f))
                {
                    // The 2-pixel pen is centred on Bottom - 1, so the line sits at the foot of
                    // the row.
                    g.DrawLine(hairline, r.X, r.Bottom - 1, r.Right, r.Bottom - 1);
                }
            }
        }

        /// <summary>
        /// Paints the key cell: green where it differs from the default, orange where it
        /// is the default, grey if there is none.
        /// Items that have a ready-made key text are painted in the normal colour.
        /// </summary>
        private void GridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Header cells (RowIndex -1) and every column but the key column keep their default
            // formatting.
            if (e.RowIndex < 0 || grid.Columns[e.ColumnIndex].Name != "clmKey") return;

            Row item_row = grid.Rows[e.RowIndex].DataBoundItem as Row;
            if (item_row == null) return;

            e.Value = item_row.Key;
            // FormattingApplied tells the grid that e.Value is already final text.
            e.FormattingApplied = true;

            // An item with fixed text never reads its current key, so it always gets the normal
            // colour.
            if (item_row.Item.KeyText != null)
            {
                e.CellStyle.ForeColor = CheckFormKit.Ink;
                return;
            }

            Keys current = clsShortcutKeys.Get(item_row.Item);
            // None is tested first, so a key that is None stays grey even when its default is also
            // None. Any other key is green if changed and orange if at its default.
            e.CellStyle.ForeColor = current == Keys.None ? CheckFormKit.Muted
                : current != item_row.Item.Default ? CheckFormKit.Success : CheckFormKit.Accent;
        }

        /// <summary>
        /// The row the three buttons act on, or null when it is one of the common
        /// keys of every screen (those are fixed in the program).
        /// </summary>
        private Row EditableRow()
        {
            Row item_row = CurrentRow();
            if (item_row == null) return null;

            // Common keys are refused here with a red message, so none of the three actions ever
            // reaches them.
            if (item_row.Item.Scope == clsShortcutKeys.Scope.General)
            {
                ShowMessage("کلیدهای عمومی ثابت‌اند و قابل تغییر نیستند.", true);
                return null;
            }

            return item_row;
        }

        private Row CurrentRow()
        {
            // Null when the grid is not built yet or no row is current, as on an empty list.
            return grid == null || grid.CurrentRow == null ? null : grid.CurrentRow.DataBoundItem as Row;
        }

        /// <summary>
        /// Short form that catches one key as it is pressed (Ctrl+F2 stays Ctrl+F2);
        /// Escape cancels, and a key that is not allowed is told in the box.
        /// </summary>
        private sealed class KeyCaptureDialog : Form
        {
            private readonly Label lblKey;
            private readonly Label lblHint;

            private Keys captured;

            private KeyCaptureDialog(clsShortcutKeys.Item item)
            {
                Text = "تعیین کلید";
                FormBorderStyle = FormBorderStyle.FixedDialog;
                StartPosition = FormStartPosition.CenterParent;
                MinimizeBox = MaximizeBox = ShowInTaskbar = false;
                ClientSize = new Size(460, 190);
                RightToLeft = RightToLeft.Yes;
                RightToLeftLayout = true;
                BackColor = Color.White;
                KeyPreview = true;

                Label lblTitle = new Label
                {
                    Text = item.Group == null ? item.Title : item.Title + "  —  " + item.Group,
                    Dock = DockStyle.Top,
                    Height = 44,
                    Font = CheckFormKit.Bold(10.5f),
                    ForeColor = CheckFormKit.Ink,
                    TextAlign = ContentAlignment.MiddleCenter
                };

                lblKey = new Label
                {
                    Text = "کلید را بزنید...",
                    Dock = DockStyle.Fill,
                    Font = CheckFormKit.Bold(18.0f),
                    ForeColor = CheckFormKit.Accent,
                    BackColor = CheckFormKit.PageBack,
                    TextAlign = ContentAlignment.MiddleCenter,
                    RightToLeft = RightToLeft.No
                };

                lblHint = new Label
                {
                    Text = "مثلاً F6 یا Ctrl+S     •     Esc: انصراف",
                    Dock = DockStyle.Bottom,
                    Height = 44,
                    Font = CheckFormKit.Regular(8.75f),
                    ForeColor = CheckFormKit.Muted,
                    TextAlign = ContentAlignment.MiddleCenter
                };

                // The Fill label is added first so the title and hint take the top and bottom 44
                // pixels before it fills the rest.
                Controls.Add(lblKey);
                Controls.Add(lblTitle);
                Controls.Add(lblHint);
            }

            /// <summary>The pressed key, or null when the dialog was closed without one.</summary>
            public static Keys? Ask(IWin32Window owner, clsShortcutKeys.Item item)
            {
                using (KeyCaptureDialog dialog = new KeyCaptureDialog(item))
                {
                    // Cancel and closing the box by its title bar both give null, so the caller
                    // changes nothing.
                    return dialog.ShowDialog(owner) == DialogResult.OK ? (Keys?)dialog.captured : null;
                }
            }

            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                // Escape is caught before any checks, so it always cancels and can never be
                // captured as a shortcut.
                if (keyData == Keys.Escape)
                {
                    DialogResult = DialogResult.Cancel;
                    return true;
                }

                Keys code = keyData & Keys.KeyCode;
                // A modifier pressed alone (Ctrl, Shift, Alt) is swallowed and the dialog keeps
                // waiting. When a real key comes, keyData carries it with its modifiers.
                if (code == Keys.ControlKey || code == Keys.ShiftKey || code == Keys.Menu) return true;

                string reason;
                if (!clsShortcutKeys.IsValid(keyData, out reason))
                {
                    // A refused key stays shown with the reason in red, and the dialog stays open
                    // for another try.
                    lblKey.Text = clsShortcutKeys.Describe(keyData);
                    lblHint.Text = reason;
                    lblHint.ForeColor = CheckFormKit.Danger;
                    return true;
                }

                captured = keyData;
                lblKey.Text = clsShortcutKeys.Describe(keyData);
                // Setting DialogResult closes the modal dialog, and Ask then returns the captured
                // key.
                DialogResult = DialogResult.OK;
                return true;
            }
        }

        private void Assign()
        {
            Row item_row = EditableRow();
            if (item_row == null) return;

            Keys? chosen = KeyCaptureDialog.Ask(this, item_row.Item);
            if (chosen == null) return;

            Apply(item_row.Item, chosen.Value);
        }

        private void Apply(clsShortcutKeys.Item item, Keys keys)
        {
            // A key equal to the item's own default skips the common-key check, so putting back a
            // default is never refused here. Any other key held by a common key is refused before
            // any duplicate question.
            clsShortcutKeys.Item fixed_key = keys == item.Default ? null : clsShortcutKeys.FixedOwner(keys);

            if (fixed_key != null)
            {
                AppMessageBox.Show(this,
                    "کلید " + clsShortcutKeys.Describe(keys) + " کلید عمومی «" + fixed_key.Title + "» در همه فرم‌هاست.\n"
                    + "کلید دیگری انتخاب کنید.",
                    "کلید عمومی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            clsShortcutKeys.Item owner = clsShortcutKeys.Owner(item, keys);

            if (owner != null)
            {
                DialogResult result = AppMessageBox.Show(this,
                    "کلید " + clsShortcutKeys.Describe(keys) + " الان برای «" + owner.Title + "» (" + owner.Group + ") تعیین شده است.\n"
                    + "برای «" + item.Title + "» جایگزین شود؟",
                    "کلید تکراری", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                if (result != DialogResult.Yes) return;

                // The other item is set to None before the new one gets the key, so after Yes the
                // key is not left on both items.
                clsShortcutKeys.Set(owner, Keys.None);
            }

            clsShortcutKeys.Set(item, keys);

            Fill();
            ShowMessage("کلید «" + item.Title + "» (" + item.Group + ") شد " + clsShortcutKeys.Describe(keys), false);
        }

        private void ClearKey()
        {
            Row item_row = EditableRow();
            if (item_row == null) return;

            clsShortcutKeys.Set(item_row.Item, Keys.None);

            Fill();
            ShowMessage("کلید «" + item_row.Item.Title + "» پاک شد.", false);
        }

        private void DefaultKey()
        {
            Row item_row = EditableRow();
            if (item_row == null) return;

            // The default goes through Apply, so a default held by another item still asks before
            // taking it over.
            Apply(item_row.Item, item_row.Item.Default);
        }

        private void ResetAll()
        {
            // Only changeable keys of the active view are reset. In the all-keys view that means
            // every changeable key.
            List<clsShortcutKeys.Item> items = clsShortcutKeys.All()
                .Where(view.Match)
                .Where(i => i.Scope != clsShortcutKeys.Scope.General)
                .ToList();
            // An empty set returns without asking anything.
            if (items.Count == 0) return;

            DialogResult result = AppMessageBox.Show(this, "همه کلیدهای «" + view.Title + "» به حالت اول برگردد؟",
                "بازگشت به پیش‌فرض", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (result != DialogResult.Yes) return;

            clsShortcutKeys.Reset(items);

            Fill();
            ShowMessage("کلیدها به حالت اول برگشت.", false);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // Escape first clears the search box, the second one closes the screen.
                if (txtSearch.Focused && txtSearch.Text.Length > 0)
                {
                    txtSearch.Clear();
                    return true;
                }

                Close();
                return true;
            }

            // Ctrl+F goes to the search box from anywhere in the screen and selects its text for
            // retyping.
            if (keyData == (Keys.Control | Keys.F))
            {
                txtSearch.Focus();
                txtSearch.SelectAll();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void ShowMessage(string text, bool error)
        {
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
            lblMessage.Text = clsDigits.Convert(text);
        }
    }
}
