/*
 * Builds consistently styled right-to-left WinForms controls from one shared color palette. Forms,
 * buttons, labels and grids take their fonts from clsUiFont.Make and their colors from the static
 * fields, so every builder draws on the same values. Prompt puts Form, Label and Button together
 * into a modal text-entry dialog. Grid also attaches a handler so that checkbox edits commit at
 * once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan;

internal static class UiKit
{
    /// <summary>
    /// Read-only palette shared by every builder below: Page is the form background, Ink the
    /// default text, Accent marks primary buttons, Danger colors danger-button text and Border
    /// outlines non-primary buttons.
    /// </summary>
    public static readonly Color Page = Color.FromArgb(248, 250, 252);
    public static readonly Color Ink = Color.FromArgb(17, 24, 39);
    public static readonly Color Muted = Color.FromArgb(100, 116, 139);
    public static readonly Color Accent = Color.FromArgb(37, 99, 235);
    public static readonly Color Danger = Color.FromArgb(220, 38, 38);
    public static readonly Color Border = Color.FromArgb(203, 213, 225);

    public static void Form(Form f, string title, Size size)
    {
        f.Text = title; f.Font = clsUiFont.Make(9F, FontStyle.Regular); f.RightToLeft = RightToLeft.Yes; f.RightToLeftLayout = true;
        f.BackColor = Page; f.StartPosition = FormStartPosition.CenterParent; f.ShowInTaskbar = false; f.MinimizeBox = false;
        // The minimum size is capped at 640 by 420. A larger requested size can still shrink down
        // to that cap, but a smaller one, such as Prompt's 420 by 150, cannot shrink at all.
        f.ClientSize = size; f.MinimumSize = new Size(Math.Min(size.Width, 640), Math.Min(size.Height, 420));
        f.KeyPreview = true;
    }

    /// <summary>
    /// Width is always measured with the bold font, so a button fits its text in either style: text
    /// 50 pixels wide gives max(84, 78) = 84, and text 70 wide gives 98. GrowOnly lets AutoSize
    /// widen the button but never narrow it. The danger flag only changes the text color, and
    /// primary wins when both are set.
    /// </summary>
    public static Button Button(string text, bool primary = false, bool danger = false) =>
        new()
        {
            Text = text,
            FlatStyle = FlatStyle.Flat,
            BackColor = primary ? Accent : Color.White,
            ForeColor = primary ? Color.White : (danger ? Danger : Ink),
            Font = clsUiFont.Make(9F, primary ? FontStyle.Bold : FontStyle.Regular),
            Height = 32,
            Width = Math.Max(84, TextRenderer.MeasureText(text, clsUiFont.Make(9F, FontStyle.Bold)).Width + 28),
            AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowOnly,
            MinimumSize = new Size(84, 32),
            Padding = new Padding(8, 0, 8, 0),
            Cursor = Cursors.Hand,
            UseVisualStyleBackColor = false,
            FlatAppearance = { BorderColor = primary ? Accent : Border }
        };

    /// <summary>
    /// small takes precedence over bold for the size, so small and bold together give 8.25 point
    /// bold.
    /// </summary>
    public static Label Label(string text, bool bold = false, bool muted = false, bool small = false) =>
        new()
        {
            Text = text,
            AutoSize = true,
            ForeColor = muted ? Muted : Ink,
            Font = clsUiFont.Make(small ? 8.25F : bold ? 9.5F : 9F, bold ? FontStyle.Bold : FontStyle.Regular),
            BackColor = Color.Transparent
        };

    public static DataGridView Grid()
    {
        var g = new DataGridView
        {
            AllowUserToAddRows = false, AllowUserToDeleteRows = false, AllowUserToResizeRows = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            BackgroundColor = Color.White, BorderStyle = BorderStyle.FixedSingle,
            CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal,
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
            ColumnHeadersHeight = 32, EnableHeadersVisualStyles = false,
            MultiSelect = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            RightToLeft = RightToLeft.Yes, GridColor = Color.FromArgb(226, 232, 240)
        };
        g.RowTemplate.Height = 28;
        g.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(241, 245, 249);
        g.ColumnHeadersDefaultCellStyle.ForeColor = Ink;
        g.ColumnHeadersDefaultCellStyle.Font = clsUiFont.Make(9F, FontStyle.Bold);
        g.DefaultCellStyle.SelectionBackColor = Color.FromArgb(219, 234, 254);
        g.DefaultCellStyle.SelectionForeColor = Ink;
        // A checkbox change normally stays pending until the cell loses focus. Committing on the
        // dirty-state change makes the new value reach value-changed handlers immediately.
        g.CurrentCellDirtyStateChanged += (s, e) =>
        {
            if (g.IsCurrentCellDirty && g.CurrentCell is DataGridViewCheckBoxCell)
                g.CommitEdit(DataGridViewDataErrorContexts.Commit);
        };
        return g;
    }

    public static DataGridViewTextBoxColumn TextColumn(string name, string header, float weight) =>
        new() { Name = name, HeaderText = header, ReadOnly = true, FillWeight = weight, SortMode = DataGridViewColumnSortMode.NotSortable };

    public static DataGridViewCheckBoxColumn CheckColumn(string name, string header, float weight, bool readOnly = false) =>
        new() { Name = name, HeaderText = header, FillWeight = weight, ReadOnly = readOnly, SortMode = DataGridViewColumnSortMode.NotSortable };

    /// <summary>
    /// Stacks the controls top to bottom on the left edge. Each one is forced to width 170 with an
    /// 8-pixel gap below, which overrides the width Button measured.
    /// </summary>
    public static FlowLayoutPanel ButtonColumn(params Control[] buttons)
    {
        var panel = new FlowLayoutPanel
        {
            Dock = DockStyle.Left, FlowDirection = FlowDirection.TopDown, WrapContents = false,
            Width = 190, Padding = new Padding(10, 0, 0, 0), BackColor = Color.Transparent
        };
        foreach (var button in buttons)
        {
            button.Width = 170; button.Margin = new Padding(0, 0, 0, 8); panel.Controls.Add(button);
        }
        return panel;
    }

    /// <summary>
    /// Shows a fixed-size modal dialog owned by owner. Its single-line box is preloaded with value,
    /// where null becomes empty, and holds at most 100 characters.
    /// </summary>
    public static string? Prompt(IWin32Window owner, string title, string caption, string value)
    {
        using var f = new Form();
        Form(f, title, new Size(420, 150));
        f.FormBorderStyle = FormBorderStyle.FixedDialog; f.MaximizeBox = false;
        var l = Label(caption); l.Location = new Point(16, 16);
        var t = new TextBox { Text = value ?? "", Bounds = new Rectangle(16, 42, 388, 24), RightToLeft = RightToLeft.Yes, MaxLength = 100 };
        var ok = Button("تأیید", true);
        var no = Button("انصراف");
        ok.DialogResult = DialogResult.OK; no.DialogResult = DialogResult.Cancel;
        ok.Location = new Point(16, 98); no.Location = new Point(ok.Right + 8, 98);
        f.Controls.AddRange(new Control[] { l, t, ok, no });
        f.AcceptButton = ok; f.CancelButton = no;
        // Enter and Escape map to OK and Cancel through AcceptButton and CancelButton. The text is
        // read before the using disposes the form. Any result other than OK, including closing the
        // window, returns null.
        return f.ShowDialog(owner) == DialogResult.OK ? t.Text.Trim() : null;
    }
}
