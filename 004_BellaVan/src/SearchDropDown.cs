/*
 * Replaces a ComboBox's native dropdown with a popup holding a search box and an owner-drawn list,
 * by subclassing the combo's window handle. Mouse clicks on the combo and the F4, Down and
 * printable keys all go to Show, which builds the popup on first use and then sizes, filters and
 * positions it. Typing in the search box calls Filter, which rebuilds the list from the combo's
 * items. Choosing a row through Accept, by click or Enter, copies its index back into the combo
 * and raises Picked. The closedAt timestamp stops the click that closed the popup from reopening
 * it at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Replaces the stock dropdown list of a ComboBox with a themed popup that has
    /// a search box on top. Opening does nothing when the combo is disabled or empty.
    /// </summary>
    internal sealed class SearchDropDown : NativeWindow
    {
        /// <summary>
        /// Left-button down and double-click are caught in WndProc so the native list never opens;
        /// EM_SETCUEBANNER asks a Win32 edit control to show grey hint text while it is empty.
        /// </summary>
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONDBLCLK = 0x0203;
        private const int EM_SETCUEBANNER = 0x1501;

        /// <summary>
        /// Used for both the search header height and each list row; MaxRows caps the visible rows
        /// and is also the PageUp/PageDown step.
        /// </summary>
        private const int RowHeight = 38;
        private const int MaxRows = 7;

        private static readonly Color Ink = Color.FromArgb(17, 24, 39);
        private static readonly Color Muted = Color.FromArgb(100, 116, 139);
        private static readonly Color Accent = Color.FromArgb(37, 99, 235);
        private static readonly Color SelectBack = Color.FromArgb(219, 234, 254);
        private static readonly Color HeaderBack = Color.FromArgb(248, 250, 252);
        private static readonly Color Border = LoginPaint.FieldBorder;

        /// <summary>
        /// frame supplies the bounds the popup is placed under and its minimum width; the
        /// constructor falls back to the combo itself when null.
        /// </summary>
        private readonly ComboBox combo;
        private readonly Control frame;
        /// <summary>
        /// Starts at MinValue so the very first click always passes the 250 ms check in WndProc.
        /// </summary>
        private DateTime closedAt = DateTime.MinValue;

        /// <summary>
        /// These stay null until Build runs on the first successful Show; Filter returns early
        /// while list is null.
        /// </summary>
        private ToolStripDropDown popup;
        private ListBox list;
        private TextBox search;
        private Label empty;

        /// <summary>
        /// Read only when the search box handle is created, so it must be set before the first Show
        /// to take effect.
        /// </summary>
        public string SearchHint = "جستجو";

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

        /// <summary>
        /// Raised after every accepted row, even when the same item is picked again, with the combo
        /// as sender.
        /// </summary>
        public event EventHandler Picked;

        public static SearchDropDown Attach(ComboBox combo, Control frame, string searchHint)
        {
            var attached = new SearchDropDown(combo, frame);
            // A null hint keeps the default text.
            if (searchHint != null)
                attached.SearchHint = searchHint;
            return attached;
        }

        private SearchDropDown(ComboBox combo, Control frame)
        {
            this.combo = combo;
            this.frame = frame ?? combo;

            // The handle is attached now if it already exists and reattached each time the combo
            // recreates it, so interception survives handle recreation.
            if (combo.IsHandleCreated)
                AssignHandle(combo.Handle);
            combo.HandleCreated += (s, e) => AssignHandle(combo.Handle);
            combo.HandleDestroyed += (s, e) => ReleaseHandle();
            combo.KeyDown += Combo_KeyDown;
            combo.KeyPress += Combo_KeyPress;
            combo.Disposed += (s, e) =>
            {
                if (popup != null)
                {
                    popup.Dispose();
                    popup = null;
                }
            };
        }

        /// <summary>
        /// Only left clicks on an enabled combo are consumed; everything else, including clicks on
        /// a disabled combo, reaches the default procedure.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if ((m.Msg == WM_LBUTTONDOWN) || (m.Msg == WM_LBUTTONDBLCLK))
            {
                if (combo.Enabled)
                {
                    // a click on the combo while its list is already open is a close request
                    if ((popup != null) && popup.Visible)
                    {
                        popup.Close(ToolStripDropDownCloseReason.AppClicked);
                        combo.Focus();
                        return;
                    }

                    combo.Focus();

                    // being closed by the same click must not reopen the list
                    if ((DateTime.Now - closedAt).TotalMilliseconds > 250)
                        Show(null);

                    return;
                }
            }
            base.WndProc(ref m);
        }

        private void Combo_KeyDown(object sender, KeyEventArgs e)
        {
            // Opens on F4, Alt+Down or a bare Down; Shift+Down or Ctrl+Down fall through.
            // SuppressKeyPress keeps the combo from moving its own selection.
            if ((e.KeyCode == Keys.F4) || ((e.KeyCode == Keys.Down) && (e.Alt || (e.Modifiers == Keys.None))))
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Show(null);
            }
        }

        // a printable key typed over the closed combo opens the list already filtered
        private void Combo_KeyPress(object sender, KeyPressEventArgs e)
        {
            // A space opens the list unfiltered; any other printable character becomes the initial
            // search text, and Handled keeps it from reaching the combo.
            if (!Char.IsControl(e.KeyChar))
            {
                e.Handled = true;
                Show((e.KeyChar == ' ') ? null : e.KeyChar.ToString());
            }
        }

        public void Show(string initial)
        {
            // Nothing opens for an empty or disabled combo, or when the frame has no parent to
            // convert its bounds to screen coordinates.
            if ((combo.Items.Count == 0) || !combo.Enabled || (frame.Parent == null))
                return;

            if (popup == null)
                Build();

            Rectangle screenFrame = frame.Parent.RectangleToScreen(frame.Bounds);
            Rectangle work = Screen.FromControl(combo).WorkingArea;

            int width = Math.Max(screenFrame.Width, 280);
            int rows = Math.Max(1, Math.Min(MaxRows, combo.Items.Count));
            // The three 8s are the host's top padding, the gap panel and the bottom padding. With
            // 3 items: 8+38+8+3*38+8 = 176 px; with 20 items rows caps at 7, giving 328 px.
            int height = 8 + RowHeight + 8 + (rows * RowHeight) + 8;

            // Items[0] is the wrapper built with AutoSize off, so this size is what the popup
            // takes.
            popup.Items[0].Size = new Size(width, height);

            search.Text = initial ?? "";
            // Setting Text fires TextChanged only when it changes, so Filter is called explicitly
            // to refresh the list when the text is unchanged.
            Filter();

            bool rtl = combo.RightToLeft == RightToLeft.Yes;
            // In right-to-left mode the popup's right edge lines up with the frame's right edge.
            Point location = new Point(rtl ? (screenFrame.Right - width) : screenFrame.Left, screenFrame.Bottom + 4);
            // If it would run past the bottom of the working area, it flips above the frame, never
            // above the working area's top; it is then clamped horizontally to fit.
            if (location.Y + height > work.Bottom)
                location.Y = Math.Max(work.Top, screenFrame.Top - 4 - height);
            location.X = Math.Max(work.Left, Math.Min(location.X, work.Right - width));

            popup.Show(location);
        }

        private void Build()
        {
            // Charset 178 is the GDI Arabic charset; these fonts are shared by the search box,
            // list rows and empty label.
            Font text = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 178);
            Font bold = new Font("Tahoma", 9.25F, FontStyle.Bold, GraphicsUnit.Point, 178);
            Font iconFont = new Font("Segoe MDL2 Assets", 10F);

            Panel host = new Panel();
            host.BackColor = Color.White;
            host.RightToLeft = RightToLeft.Yes;
            host.Padding = new Padding(8);
            // The host's 8 px padding keeps children inside this 1 px border.
            host.Paint += (s, e) =>
            {
                using (Pen pen = new Pen(Border))
                    e.Graphics.DrawRectangle(pen, 0, 0, host.Width - 1, host.Height - 1);
            };

            Panel searchBox = new Panel();
            searchBox.Dock = DockStyle.Top;
            searchBox.Height = RowHeight;
            searchBox.BackColor = HeaderBack;
            // The 34 px right padding leaves room for the icon drawn in the 24 px strip starting
            // 30 px from the right edge.
            searchBox.Padding = new Padding(10, 10, 34, 6);
            searchBox.Paint += (s, e) =>
            {
                // The border turns accent-coloured while the search box has focus; the GotFocus
                // and LostFocus handlers below invalidate to trigger this repaint.
                using (Pen pen = new Pen((search != null) && search.Focused ? Accent : Border))
                    e.Graphics.DrawRectangle(pen, 0, 0, searchBox.Width - 1, searchBox.Height - 1);

                TextRenderer.DrawText(e.Graphics, "\uE721", iconFont,
                    new Rectangle(searchBox.Width - 30, 0, 24, searchBox.Height), Muted,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            };

            search = new TextBox();
            search.BorderStyle = BorderStyle.None;
            search.BackColor = HeaderBack;
            search.ForeColor = Ink;
            search.Font = text;
            search.RightToLeft = RightToLeft.Yes;
            search.Dock = DockStyle.Fill;
            search.TextChanged += (s, e) => Filter();
            search.GotFocus += (s, e) => searchBox.Invalidate();
            search.LostFocus += (s, e) => searchBox.Invalidate();
            // A wParam of 1 keeps the cue text visible even while the box has focus.
            search.HandleCreated += (s, e) => { try { SendMessage(search.Handle, EM_SETCUEBANNER, (IntPtr)1, SearchHint); } catch (TypeLoadException) { } }; // no user32 under Mono: no cue text
            searchBox.Controls.Add(search);

            Panel gap = new Panel { Dock = DockStyle.Top, Height = 8, BackColor = Color.White };

            list = new ListBox();
            list.Dock = DockStyle.Fill;
            list.BorderStyle = BorderStyle.None;
            // IntegralHeight off lets the docked list fill the space exactly; TabStop off keeps
            // keyboard focus in the search box.
            list.IntegralHeight = false;
            list.DrawMode = DrawMode.OwnerDrawFixed;
            list.ItemHeight = RowHeight;
            list.Font = text;
            list.RightToLeft = RightToLeft.Yes;
            list.TabStop = false;
            list.DrawItem += (s, e) => DrawRow(e, bold);
            // Hover moves the selection, so a click always accepts the row under the mouse; clicks
            // below the last row return -1 and are ignored.
            list.MouseMove += (s, e) =>
            {
                int i = list.IndexFromPoint(e.Location);
                if (i >= 0 && i != list.SelectedIndex)
                    list.SelectedIndex = i;
            };
            list.MouseClick += (s, e) =>
            {
                if (list.IndexFromPoint(e.Location) >= 0)
                    Accept();
            };

            // Shown in place of the list whenever Filter matches nothing.
            empty = new Label();
            empty.Text = "موردی پیدا نشد";
            empty.Dock = DockStyle.Fill;
            empty.ForeColor = Muted;
            empty.BackColor = Color.White;
            empty.Font = text;
            empty.TextAlign = ContentAlignment.MiddleCenter;
            empty.Visible = false;

            // Docking is laid out from the last added control backwards, so searchBox takes the
            // top first, gap sits under it, and list or empty fill the rest.
            host.Controls.Add(list);
            host.Controls.Add(empty);
            host.Controls.Add(gap);
            host.Controls.Add(searchBox);

            ToolStripControlHost wrapper = new ToolStripControlHost(host);
            wrapper.AutoSize = false;
            wrapper.Margin = Padding.Empty;
            wrapper.Padding = Padding.Empty;

            // KeyDropDown gives HandlePopupKey the first look at keys; AutoClose shuts the popup
            // on an outside click.
            popup = new KeyDropDown { KeyHandler = HandlePopupKey };
            popup.RightToLeft = RightToLeft.No;
            popup.Padding = Padding.Empty;
            popup.AutoClose = true;
            popup.DropShadowEnabled = true;
            popup.Items.Add(wrapper);

            // Focus and caret go to the end so an initial typed character continues the search;
            // the posted repeat restores this after queued messages run, provided the popup is
            // still visible.
            popup.Opened += (s, e) =>
            {
                search.Focus();
                search.SelectionStart = search.Text.Length;
                search.BeginInvoke(new Action(() =>
                {
                    if ((popup != null) && popup.Visible)
                    {
                        search.Focus();
                        search.SelectionStart = search.Text.Length;
                    }
                }));
            };
            // Read by WndProc to ignore the click that caused this close.
            popup.Closed += (s, e) => closedAt = DateTime.Now;
        }

        /// <summary>
        /// Returns true when the key is consumed. With 10 rows and row 5 selected, PageDown gives
        /// min(9, 12) = 9; Up on row 0 stays at 0. Navigation keys are consumed even when the list
        /// is empty.
        /// </summary>
        private bool HandlePopupKey(Keys keyData)
        {
            int step;
            switch (keyData)
            {
                case Keys.Down: step = 1; break;
                case Keys.Up: step = -1; break;
                case Keys.Next: step = MaxRows; break;
                case Keys.Prior: step = -MaxRows; break;
                case Keys.Return: Accept(); return true;
                case Keys.Escape: popup.Close(); combo.Focus(); return true;
                default: return false;
            }

            if (list.Items.Count > 0)
                list.SelectedIndex = Math.Max(0, Math.Min(list.Items.Count - 1, list.SelectedIndex + step));
            return true;
        }

        private void DrawRow(DrawItemEventArgs e, Font bold)
        {
            if ((e.Index < 0) || (e.Index >= list.Items.Count))
                return;

            Row row = (Row)list.Items[e.Index];
            bool highlight = (e.State & DrawItemState.Selected) != 0;
            // Compares the combo's own index stored in the row, not the filtered position, so the
            // current item is marked wherever it lands.
            bool current = row.Index == combo.SelectedIndex;

            Rectangle bounds = e.Bounds;
            Graphics g = e.Graphics;

            using (SolidBrush back = new SolidBrush(highlight ? SelectBack : Color.White))
                g.FillRectangle(back, bounds);

            // A 3 px accent bar on the right edge marks the combo's currently selected item, inset
            // 6 px top and bottom.
            if (current)
                using (SolidBrush mark = new SolidBrush(Accent))
                    g.FillRectangle(mark, bounds.Right - 3, bounds.Y + 6, 3, bounds.Height - 12);

            using (Pen pen = new Pen(Color.FromArgb(241, 245, 249)))
                g.DrawLine(pen, bounds.X + 8, bounds.Bottom - 1, bounds.Right - 8, bounds.Bottom - 1);

            TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.Right
                | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;

            // The text box runs from 12 px inside the left edge to 14 px inside the right edge,
            // clearing the marker bar.
            TextRenderer.DrawText(g, clsDigits.Convert(row.Text), bold,
                new Rectangle(bounds.X + 12, bounds.Y, bounds.Width - 26, bounds.Height), Ink, flags);
        }

        private void Filter()
        {
            if (list == null)
                return;

            // Both the query and each item go through Normalize and lower-casing, so matching is a
            // case-insensitive substring test on the normalized forms.
            string query = Normalize(search.Text).ToLowerInvariant();

            var matched = new List<Row>();
            int currentRow = -1;

            for (int i = 0; i < combo.Items.Count; i++)
            {
                string text = combo.GetItemText(combo.Items[i]) ?? "";
                // Example: typing "۱۲" normalizes to "12" and matches an item "A-1,234", whose
                // normalized form is "a-1234". An empty query keeps every item.
                if ((query.Length > 0) && !Normalize(text).ToLowerInvariant().Contains(query))
                    continue;

                // Records where the combo's selected item falls in the filtered list.
                if (i == combo.SelectedIndex)
                    currentRow = matched.Count;
                matched.Add(new Row { Index = i, Text = text });
            }

            list.BeginUpdate();
            list.Items.Clear();
            list.Items.AddRange(matched.ToArray());
            if (matched.Count > 0)
                list.SelectedIndex = ((query.Length == 0) && (currentRow >= 0)) ? currentRow : 0;
            list.EndUpdate();

            empty.Visible = matched.Count == 0;
            list.Visible = matched.Count > 0;
        }

        /// <summary>
        /// Does nothing without a selected row; the index check guards against the combo's items
        /// shrinking while the popup was open.
        /// </summary>
        private void Accept()
        {
            Row row = list.SelectedItem as Row;
            if (row == null)
                return;

            popup.Close();
            combo.Focus();

            if (row.Index < combo.Items.Count)
                combo.SelectedIndex = row.Index;

            EventHandler picked = Picked;
            if (picked != null)
                picked(combo, EventArgs.Empty);
        }

        // digits collected from different keyboard layouts, thousands separators
        // and Persian y/k variants must all match their plain form
        private static string Normalize(string text)
        {
            if (text == null)
                return "";

            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char ch in text)
            {
                if ((ch >= '\u06F0') && (ch <= '\u06F9'))
                    sb.Append((char)('0' + (ch - '\u06F0')));
                else if ((ch >= '\u0660') && (ch <= '\u0669'))
                    sb.Append((char)('0' + (ch - '\u0660')));
                else if (ch == '\u064A' || ch == '\u0649')
                    sb.Append('\u06CC');
                else if (ch == '\u0643')
                    sb.Append('\u06A9');
                else if ((ch == ',') || (ch == '\u066C') || (ch == '\u060C'))
                    continue;
                else
                    sb.Append(ch);
            }
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Keeps the item's index in the combo next to its display text; ToString returns the text.
        /// </summary>
        private sealed class Row
        {
            public int Index;
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }

        // passes navigation keys to the owner before the dropdown handles them itself
        private sealed class KeyDropDown : ToolStripDropDown
        {
            public Func<Keys, bool> KeyHandler;

            /// <summary>
            /// A key the handler consumes here stops at this point; unhandled keys return false and
            /// pass on to the default processing, so ProcessDialogKey asking again causes no second
            /// action.
            /// </summary>
            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                if ((KeyHandler != null) && KeyHandler(keyData))
                    return true;
                return base.ProcessCmdKey(ref msg, keyData);
            }

            protected override bool ProcessDialogKey(Keys keyData)
            {
                if ((KeyHandler != null) && KeyHandler(keyData))
                    return true;
                return base.ProcessDialogKey(keyData);
            }
        }
    }
}
