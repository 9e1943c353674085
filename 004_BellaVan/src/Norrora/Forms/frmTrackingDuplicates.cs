/*
 * Shows a modal dialog that lists earlier records already using a given tracking code and amount,
 * and reports whether the user goes on with that code. Ask builds the form, shows it over the
 * owner and turns the Yes button into true. The constructor adds one grid row per entry of the
 * supplied list, in list order, so a row index also serves as an index into items. Double-clicking
 * a row or pressing Enter on it calls OpenCardex, which opens that customer's statement starting
 * at the earlier document's date.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using BellaVan;
using BellaVan.Classes;

namespace Norrora.Forms
{
    /// <summary>
    /// فهرست رکوردهای موجود با همان کد پیگیری یک مبلغ مشخص.
    /// دو دکمه دارد؛ روی هر نام دو بار کلیک یا Enter بزنید تا کاردکس همان شخص
    /// از تاریخ سند قبلی باز شود.
    /// </summary>
    public class frmTrackingDuplicates : Form
    {
        /// <summary>
        /// The caller's list itself, not a copy; OpenCardex reads the record behind a grid row from
        /// it by index.
        /// </summary>
        readonly List<clsPayTracking.Previous> items;

        readonly DataGridView grid = new DataGridView();

        public frmTrackingDuplicates(Font font, string code, decimal amount,
                                     List<clsPayTracking.Previous> found)
        {
            items = found;

            // A null font falls back to the system message-box font.
            Font = font ?? SystemFonts.MessageBoxFont;
            Text = "کد پیگیری تکراری";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            KeyPreview = true;
            ClientSize = new Size(640, 330);
            BackColor = Color.White;

            var info = new Label();
            info.Dock = DockStyle.Top;
            info.AutoSize = false;
            info.Height = 70;
            info.Padding = new Padding(12, 10, 12, 6);
            info.ForeColor = Color.FromArgb(180, 83, 9);
            info.BackColor = Color.FromArgb(254, 243, 199);
            info.TextAlign = ContentAlignment.MiddleRight;
            // Code and amount go into one two-line message; the amount gets thousands separators
            // (N0) in the Farsi culture before the whole text passes through clsDigits.Convert.
            info.Text = clsDigits.Convert(
                "کد پیگیری " + code + " با مبلغ " +
                amount.ToString("N0", clsPublic.farsi_Languege_Culture) +
                " قبلاً ثبت شده است.\r\n" +
                "روی هر نام Enter بزنید تا کاردکس همان شخص از تاریخ آن سند باز شود.");

            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.RowHeadersVisible = false;
            grid.MultiSelect = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.BackgroundColor = Color.White;
            grid.BorderStyle = BorderStyle.None;
            grid.RightToLeft = RightToLeft.Yes;
            grid.EnableHeadersVisualStyles = false;
            grid.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(30, 41, 59);
            grid.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            grid.DefaultCellStyle.SelectionBackColor = Color.FromArgb(219, 234, 254);
            grid.DefaultCellStyle.SelectionForeColor = Color.FromArgb(15, 23, 42);
            grid.RowTemplate.Height = 28;
            grid.ColumnHeadersHeight = 30;

            grid.Columns.Add("name", "نام");
            grid.Columns.Add("amount", "مبلغ");
            grid.Columns.Add("date", "تاریخ");
            grid.Columns.Add("doc", "سند");
            // The name column takes whatever width the three fixed columns (110 + 90 + 120 = 320
            // pixels) leave.
            grid.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grid.Columns[1].Width = 110;
            grid.Columns[2].Width = 90;
            grid.Columns[3].Width = 120;

            foreach (var p in items)
            {
                // نام طرف‌حساب و در صورت وجود، حساب مقصد
                string name = (p.CustomerName ?? "").Trim();
                // The target name is appended only when PayReceiptID is 9 and TargetName is not
                // blank; e.g. customer "A" with target "B" shows as "A (به حساب B)".
                if (p.PayReceiptID == 9)
                    if ((p.TargetName ?? "").Trim().Length > 0)
                        name = name + " (به حساب " + p.TargetName.Trim() + ")";

                // Rows are added in the same order as items, and OpenCardex relies on that to map
                // a row index back to its record; the document column prefixes the number with one
                // of two labels chosen by AccountType.
                grid.Rows.Add(
                    clsDigits.Convert(name),
                    clsDigits.Convert(p.Amount.ToString("N0", clsPublic.farsi_Languege_Culture)),
                    clsDigits.Convert(clsDateInput.ToText(p.AccountDate)),
                    clsDigits.Convert((p.AccountType == 9 ? "پرداخت " : "دریافت ") +
                                      p.DocumentNumber.ToString()));
            }

            grid.CellDoubleClick += (s, e) =>
            {
                // Header cells report RowIndex -1, so double-clicks on column headers are ignored.
                if (e.RowIndex >= 0) OpenCardex(e.RowIndex);
            };
            grid.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Return && grid.CurrentRow != null)
                {
                    // Marking the key handled and suppressed keeps the grid from also acting on
                    // Enter while the current row's statement is opened.
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    OpenCardex(grid.CurrentRow.Index);
                }
            };

            var bottom = new Panel();
            bottom.Dock = DockStyle.Bottom;
            bottom.Height = 50;
            bottom.BackColor = Color.FromArgb(248, 250, 252);

            var wantBtn = MakeButton("ادامه با همین کد", DialogResult.Yes,
                                     Color.FromArgb(37, 99, 235), Color.White);
            var cancelBtn = MakeButton("اصلاح کد", DialogResult.No,
                                       Color.White, Color.FromArgb(15, 23, 42));
            // Positions are computed from the width: 640 − 140 − 12 puts wantBtn at x 488, and 488
            // − 140 − 8 puts cancelBtn at x 340, both 9 pixels down in the 50-pixel panel.
            wantBtn.Location = new Point(ClientSize.Width - wantBtn.Width - 12, 9);
            cancelBtn.Location = new Point(wantBtn.Left - cancelBtn.Width - 8, 9);

            bottom.Controls.Add(wantBtn);
            bottom.Controls.Add(cancelBtn);

            Controls.Add(grid);
            Controls.Add(bottom);
            Controls.Add(info);
            // Bringing the fill-docked grid to the front makes it dock last, so it takes only the
            // space left between the top label and the bottom panel.
            grid.BringToFront();

            // Escape or this button closes with No, which Ask turns into false.
            CancelButton = cancelBtn;
            Shown += (s, e) =>
            {
                // Focus and the first cell are set on Shown, once the form is visible; with no
                // rows only the focus is set.
                grid.Focus();
                if (grid.Rows.Count > 0)
                    grid.CurrentCell = grid.Rows[0].Cells[0];
            };
        }

        Button MakeButton(string text, DialogResult result, Color back, Color fore)
        {
            // The button's DialogResult closes the modal form with that result when it is clicked.
            return new Button
            {
                Text = text,
                DialogResult = result,
                Size = new Size(140, 32),
                FlatStyle = FlatStyle.Flat,
                FlatAppearance = { BorderColor = Color.FromArgb(148, 163, 184) },
                BackColor = back,
                ForeColor = fore,
                UseVisualStyleBackColor = false
            };
        }

        void OpenCardex(int index)
        {
            // Out-of-range indexes and records whose CustomerID is zero or less do nothing.
            if (index < 0 || index >= items.Count) return;

            var p = items[index];
            if (p.CustomerID <= 0) return;

            // Any exception from opening the statement is logged and shown as a warning, and the
            // dialog stays open.
            try
            {
                System.DateTime from = p.AccountDate.Date;
                // The range ends today, or at the document date if that is later; e.g. a document
                // dated after today gives a range from that date to itself.
                System.DateTime to = System.DateTime.Today > from ? System.DateTime.Today : from;

                BellaVan.Frm_Panel.frm_Panel_Account_Report.OpenCustomerStatement(p.CustomerID, from, to, this);
            }
            catch (System.Exception ex)
            {
                clsErrorLog.Write(ex, "کاردکس از لیست کد پیگیری تکراری");
                AppMessageBox.Show(this, "باز کردن کاردکس ممکن نشد.", "خطا",
                                   MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// true یعنی کاربر با همین کد ادامه به ثبت
        /// </summary>
        public static bool Ask(IWin32Window owner, Font font, string code, decimal amount,
                               List<clsPayTracking.Previous> found)
        {
            // The form is disposed after the modal call; closing by the title bar or Escape gives
            // a result other than Yes, so only the Yes button returns true.
            using (var frm = new frmTrackingDuplicates(font, code, amount, found))
                return frm.ShowDialog(owner) == DialogResult.Yes;
        }
    }
}
