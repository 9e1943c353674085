/*
 * Shows one tax-system invoice row as a read-only two-column grid of title and value, and lets F4
 * print that grid. The constructor lays out the form and then fills the grid through Add and
 * AddSend. AddSend writes either one row or a block of rows for a send record. The F4 handler
 * reads the finished grid back row by row, so anything added to the grid is printed as well.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Classes.Moadian;

namespace BellaVan
{
    /// <summary>
    /// The details of one invoice in the tax system (Moadian) list: the invoice, its state, and the
    /// last send and last successful send with their tax ID, reference, errors and warnings. F4
    /// previews the page.
    /// </summary>
    internal sealed class frmMoadianDetails : frmJaltelin
    {
        private readonly DataGridView grid = CheckFormKit.Grid();

        public frmMoadianDetails(clsMoadian.PanelRow row)
        {
            Text = "جزئیات صورتحساب مودیان";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(720, 560);
            Font = CheckFormKit.Regular(9.5F);
            KeyPreview = true;
            CloseFormWithEsc = true;
            grid.Dock = DockStyle.Fill;
            CheckFormKit.AddColumn(grid, "clmTitle", "عنوان", 190);
            CheckFormKit.AddColumn(grid, "clmValue", "مقدار", 480).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grid.Columns["clmValue"].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            Controls.Add(grid);

            Add("شماره فاکتور", row.DocumentNumber.ToString());
            Add("تاریخ فاکتور", clsDateInput.ToText(row.InvoiceDate));
            Add("خریدار", row.Buyer + (string.IsNullOrEmpty(row.BuyerCode) ? "" : "  (" + row.BuyerCode + ")"));
            Add("مبلغ", row.Total.ToString("#,0"));
            Add("وضعیت", clsMoadian.StateText(row.State) + (row.Deleted ? "  —  فاکتور حذف شده است" : ""));
            if (row.RefDocumentNumber.HasValue) Add("فاکتور مرجع", row.RefDocumentNumber.Value.ToString());
            AddSend("آخرین ارسال", row.Last);
            // The last successful send gets its own block only when it exists and differs from the
            // last send, so a latest send that succeeded is not listed twice.
            if (row.LastSuccess != null && row.LastSuccess != row.Last) AddSend("آخرین ارسال موفق", row.LastSuccess);
        }

        private void Add(string title, string value)
        {
            // A null value becomes an empty string before conversion, so a missing tax ID or
            // reference still produces its row, with a blank value.
            grid.Rows.Add(title, clsDigits.Convert(value ?? ""));
        }

        private void AddSend(string title, clsMoadian.SendRecord s)
        {
            // With no send record the block is a single row saying it was not sent, and no detail
            // rows follow.
            if (s == null) { Add(title, "ارسال نشده"); return; }
            // Subject and Status are stored as numbers and cast to their enums, so the enum member
            // name is shown.
            Add(title, ((clsMoadian.Subject)s.Subject).ToString() + "  —  " + ((clsMoadian.Status)s.Status).ToString());
            // A send without a time still gets this row, with an empty value.
            Add("زمان ارسال", s.SentAt.HasValue ? clsDateInput.ToText(s.SentAt.Value) + " " + s.SentAt.Value.ToString("HH:mm") : "");
            Add("شماره مالیاتی", s.TaxID);
            Add("شماره مرجع", s.ReferenceNumber);
            Add("جمع صورتحساب / مالیات", s.TotalBill.ToString("#,0") + " / " + s.TotalVat.ToString("#,0"));
            // The status, error and warning rows appear only when the text is non-empty.
            if (!string.IsNullOrEmpty(s.InvoiceStatus)) Add("وضعیت در سامانه", s.InvoiceStatus);
            if (!string.IsNullOrEmpty(s.Errors)) Add("خطاها", s.Errors);
            if (!string.IsNullOrEmpty(s.Warnings)) Add("هشدارها", s.Warnings);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F4)
            {
                using (var doc = new System.Drawing.Printing.PrintDocument())
                {
                    // The counter sits outside the handler so each PrintPage call resumes at the
                    // first row the previous page did not reach.
                    int next = 0;
                    doc.PrintPage += (s, e) =>
                    {
                        float y = e.MarginBounds.Top;
                        using (var font = new Font("Tahoma", 9f))
                        using (var sf = new StringFormat(StringFormatFlags.DirectionRightToLeft))
                            for (; next < grid.Rows.Count && y < e.MarginBounds.Bottom - 40; next++)
                            {
                                string line = grid.Rows[next].Cells[0].Value + ":  " + grid.Rows[next].Cells[1].Value;
                                // The measurement wraps to the margin width, so a long value takes
                                // several lines and y moves down by its full height plus 4.
                                SizeF size = e.Graphics.MeasureString(line, font, e.MarginBounds.Width, sf);
                                e.Graphics.DrawString(line, font, Brushes.Black, new RectangleF(e.MarginBounds.Left, y, e.MarginBounds.Width, size.Height), sf);
                                y += size.Height + 4;
                            }
                        // While rows remain, HasMorePages makes the preview call the handler again
                        // for a new page.
                        e.HasMorePages = next < grid.Rows.Count;
                    };
                    clsPrintCredit.Attach(doc);
                    using (var preview = new PrintPreviewDialog { Document = doc, Width = 900, Height = 700 }) preview.ShowDialog(this);
                }
                // Returning true consumes F4 so the base form does not handle it too.
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
