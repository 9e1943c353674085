/*
 * Builds a preview grid of payroll accounting-document rows before they are posted. It first looks
 * up display names for the distinct account ids in the customer table. It then adds one grid row
 * per DocRow and a bold totals row. The grid sits in a card above a footer with a close button.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaVo;
using BellaVan.Classes;
using BellaVan.Core;

namespace BellaVan
{
    /// <summary>پیش\u200Cنمایش سند حسابداری حقوق و دستمزد قبل از ثبت</summary>
    internal sealed class frmPayrollDocPreview : frmJaltelin
    {
        public frmPayrollDocPreview(List<clsPayroll.DocRow> rows)
        {
            ModernFields = false;
            Text = "پیش\u200Cنمایش سند حقوق";
            ClientSize = new Size(900, 560);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            RightToLeft = RightToLeft.Yes;

            var names = new Dictionary<long, string>();
            var ids = rows.Select(r => r.Account).Distinct().ToList();
            try
            {
                // If this query throws, the empty exception handler leaves names as the empty
                // dictionary, so the grid still renders and every account falls to the placeholder
                // rule below.
                names = Db.Read(db => db.TblCustomers.Where(c => ids.Contains(c.CustomerID))
                    .Select(c => new { c.CustomerID, c.CustomerName }).ToList())
                    .ToDictionary(c => c.CustomerID, c => c.CustomerName ?? "");
            }
            catch (Exception) { }

            var grid = CheckFormKit.Grid();
            CheckFormKit.AddColumn(grid, "Account", "حساب", 220);
            CheckFormKit.AddColumn(grid, "Text", "شرح", 300).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            InstallmentUi.NumberColumn(grid, "Debit", "بدهکار", 130);
            InstallmentUi.NumberColumn(grid, "Credit", "بستانکار", 130);
            foreach (var r in rows)
            {
                // An account with no name found shows blank when its id is positive. A zero or
                // negative id shows the auto-create label, which matches the footer note that
                // unselected accounts are created at posting time.
                string nm; if (!names.TryGetValue(r.Account, out nm)) nm = r.Account > 0 ? "" : "(خودکار ساخته می\u200Cشود)";
                // Zero amounts become empty cells, so each row shows only its debit or credit
                // side.
                grid.Rows.Add(nm, r.Text, r.Debit > 0 ? clsPayroll.Money(r.Debit) : "", r.Credit > 0 ? clsPayroll.Money(r.Credit) : "");
            }
            // The totals include every row, and Add returns the new row's index, which the next
            // two lines use for styling.
            int sum = grid.Rows.Add("جمع", "", clsPayroll.Money(rows.Sum(r => r.Debit)), clsPayroll.Money(rows.Sum(r => r.Credit)));
            grid.Rows[sum].DefaultCellStyle.Font = CheckFormKit.Bold(9f);
            grid.Rows[sum].DefaultCellStyle.BackColor = Color.FromArgb(238, 242, 255);

            var mount = CheckFormKit.Card("ردیف\u200Cهای سند حسابداری", null, PayrollUi.Accent);
            mount.Dock = DockStyle.Fill; mount.Margin = new Padding(10);
            CheckFormKit.CardBody(mount).Controls.Add(grid);

            var content = new Panel { Dock = DockStyle.Fill, Padding = new Padding(10), BackColor = CheckFormKit.PageBack };
            content.Controls.Add(mount);
            var close = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false); close.Width = 110;
            close.Click += (s, e) => Close();
            Controls.Add(content);
            Controls.Add(CheckFormKit.Footer(new Label { Text = "حساب\u200Cهایی که هنوز انتخاب نشده\u200Cاند هنگام ثبت در کدینگ ساخته می\u200Cشوند." }, new[] { close }));
            // Setting CancelButton makes Esc close the form, as the button label promises.
            CancelButton = close;
            FormStyler.StyleShell(this);
        }
    }
}
