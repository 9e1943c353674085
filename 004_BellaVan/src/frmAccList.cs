/*
 * Lets the user choose which accounting book to open. Each entry of clsPublic.ListeDatabase
 * becomes a grid row that keeps the entry object in its Tag. Choosing a row writes that entry's
 * database name to clsPublic.CurrentDBName and closes the form with OK. The exit button closes
 * with Cancel and leaves CurrentDBName as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// انتخاب دفتر مالی هنگام اجرای برنامه، وقتی روی سرور بیش از یک دفتر هست.
    /// فهرست از clsPublic.ListeDatabase خوانده می‌شود و دفتر انتخاب‌شده در clsPublic.CurrentDBName می‌نشیند.
    /// </summary>
    public class frmAccList : frmJaltelin
    {
        private readonly DataGridView grid;

        public frmAccList()
        {
            UiKit.Form(this, "انتخاب دفتر مالی", new Size(560, 360));
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = true;
            Padding = new Padding(12);

            grid = UiKit.Grid();
            grid.Dock = DockStyle.Fill;
            grid.Columns.Add(UiKit.TextColumn("AccName", "نام دفتر", 45));
            grid.Columns.Add(UiKit.TextColumn("FiscalYearName", "سال مالی", 20));
            grid.Columns.Add(UiKit.TextColumn("DataBaseName", "بانک اطلاعاتی", 35));
            foreach (clsDataBasePropperty book in clsPublic.ListeDatabase)
            {
                int row = grid.Rows.Add(book.AccName, book.FiscalYearName, book.DataBaseName);
                // Choose reads the book back from this Tag and casts it, so every row must get
                // one.
                grid.Rows[row].Tag = book;
                // The book opened last time starts selected.
                if (string.Equals(book.DataBaseName, clsPublic.CurrentDBName, StringComparison.OrdinalIgnoreCase))
                    grid.CurrentCell = grid.Rows[row].Cells[0];
            }
            // A double click on the header has RowIndex -1 and is ignored.
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Choose(); };

            Button btnOpen = UiKit.Button("ورود به دفتر", primary: true);
            Button btnExit = UiKit.Button("خروج از برنامه");
            btnOpen.Click += (s, e) => Choose();
            btnExit.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            AcceptButton = btnOpen;
            CancelButton = btnExit;

            // With right-to-left flow, the first-added open button sits at the right edge and exit
            // sits to its left.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 44, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(0, 8, 0, 0) };
            buttons.Controls.Add(btnOpen);
            buttons.Controls.Add(btnExit);
            Controls.Add(grid);
            Controls.Add(buttons);
        }

        private void Choose()
        {
            // With no current row, Enter or the open button does nothing and the form stays open.
            if (grid.CurrentRow == null) return;
            clsPublic.CurrentDBName = ((clsDataBasePropperty)grid.CurrentRow.Tag).DataBaseName;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
