/*
 * Prints the visible columns of a grid as a table, in display order and with the header texts
 * shown on screen. Every cell is turned into text, and the date range line is printed only when
 * both date boxes are given and both can be read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;

namespace BellaVan
{
    /// <summary>Print helpers shared by the Appointments screen.</summary>
    public partial class frmAppointments
    {
        private void PrintGrid(DataGridView g, string title, MaskedTextBox from, MaskedTextBox to)
        {
            if (g.Rows.Count == 0)
            {
                AppMessageBox.Show(this, "ردیفی برای چاپ نیست.", title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            var columns = g.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
            var headers = columns.Select(c => c.HeaderText).ToArray();
            // Each column prints at least 40 units wide, so a 30-pixel column is printed at 40.
            var widths = columns.Select(c => (float)Math.Max(40, c.Width)).ToArray();
            var rows = new List<string[]>();
            foreach (DataGridViewRow row in g.Rows)
                rows.Add(columns.Select(c => Convert.ToString(row.Cells[c.Index].Value) ?? "").ToArray());
            string range = "";
            // The waiting-list print passes null boxes and gets an empty range.
            if (from != null && to != null && InstallmentUi.ReadDate(from, out DateTime fromDate) && InstallmentUi.ReadDate(to, out DateTime toDate))
                range = "از " + ApptUi.Date(fromDate) + " تا " + ApptUi.Date(toDate);
            ApptPrint.PrintTable(title, range, headers, widths, rows, true, true);
        }
    }
}
