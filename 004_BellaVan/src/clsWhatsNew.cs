/*
 * Shows a modal window listing every change-log row, newest date first and, for equal dates,
 * higher ID first. Each row shows the version, a Persian-calendar date and a wrapped description.
 * A read failure is logged and the window still opens with an empty grid. The form is disposed
 * when it closes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Core;

namespace BellaVan
{
    /// <summary>تغییرات همهٔ نسخه‌ها (جدول TblSoftwareChangeLog)، تازه‌ترین در بالا.</summary>
    internal static class clsWhatsNew
    {
        public static void ShowDialog(IWin32Window owner)
        {
            using (Form f = new Form { Name = "frmWhatsNew" })
            {
                UiKit.Form(f, "تازه‌های نسخه‌ها", new Size(640, 460));
                DataGridView grid = UiKit.Grid();
                grid.Dock = DockStyle.Fill;
                grid.Columns.Add(UiKit.TextColumn("version", "نسخه", 14));
                grid.Columns.Add(UiKit.TextColumn("date", "تاریخ", 16));
                grid.Columns.Add(UiKit.TextColumn("desc", "شرح تغییر", 70));
                grid.Columns["desc"].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                // Rows grow to fit their content because the description column wraps its text.
                grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
                try
                {
                    // ToList runs the query inside the Db.Read callback, so only finished results
                    // reach the grid.
                    var rows = Db.Read(db => db.TblSoftwareChangeLogs
                        .OrderByDescending(r => r.DateOfOperation).ThenByDescending(r => r.ID)
                        .Select(r => new { r.version, r.DateOfOperation, r.Description }).ToList());
                    foreach (var r in rows)
                        grid.Rows.Add(r.version, clsPublic.ConvertEnglishDateToPersianDate(r.DateOfOperation), r.Description);
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "تازه‌های نسخه‌ها"); }
                Button close = UiKit.Button("بستن", true);
                close.DialogResult = DialogResult.OK;
                FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 48, Padding = new Padding(10, 8, 10, 0) };
                bar.Controls.Add(close);
                f.Controls.Add(grid);
                f.Controls.Add(bar);
                // One button serves as both the Enter and the Escape button, and either way the
                // window closes with OK.
                f.AcceptButton = f.CancelButton = close;
                f.ShowDialog(owner);
            }
        }
    }
}
