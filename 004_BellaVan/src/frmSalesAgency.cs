/*
 * Links one sale invoice to the purchase invoices made for it by giving them all the same
 * MergeFactorID. LoadSale finds the sale by number and loads the purchases already in its group;
 * AddBuy and grid row deletion then edit the in-memory list, and every change refreshes the grid
 * and the totals line. Nothing is written until SaveGroup, which reuses or creates the group
 * number, detaches purchases removed from the list and stamps the sale and each kept purchase. A
 * sale must be loaded first: AddBuy refuses without one and SaveGroup does nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using static ObvaVo.Windows.Enumaration;

namespace BellaVan
{
    /// <summary>
    /// یک فروش با چند خرید: فاکتور فروش و فاکتورهای خریدی که برای آن انجام شده یک گروه
    /// (MergeFactorID مشترک، همان شمارهٔ گروه clsInvoice.MaxInvoiceMergeID) می‌شوند و سود فروش
    /// نسبت به جمع خریدها نمایش داده می‌شود.
    /// </summary>
    public class frmSalesAgency : frmJaltelin
    {
        private readonly TextBox txtSale, txtBuy;
        private readonly Label lblSale, lblTotals;
        private readonly DataGridView grid;
        private TblInvoice sale;
        /// <summary>
        /// Holds the purchases as they will be saved. Grid rows carry the same objects in Tag, so a
        /// deleted row can be removed from this list.
        /// </summary>
        private readonly List<TblInvoice> buys = new List<TblInvoice>();

        public frmSalesAgency()
        {
            UiKit.Form(this, "یک فروش با چند خرید", new Size(720, 480));
            Name = "frmSalesAgency";
            var top = new TableLayoutPanel { Dock = DockStyle.Top, Height = 96, ColumnCount = 4, Padding = new Padding(10) };
            txtSale = new TextBox { Width = 120, RightToLeft = RightToLeft.No };
            txtSale.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; LoadSale(); } };
            txtBuy = new TextBox { Width = 120, RightToLeft = RightToLeft.No };
            txtBuy.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; AddBuy(); } };
            Button btnSale = UiKit.Button("نمایش فروش");
            btnSale.Click += (s, e) => LoadSale();
            Button btnBuy = UiKit.Button("افزودن خرید");
            btnBuy.Click += (s, e) => AddBuy();
            lblSale = UiKit.Label("", true);
            top.Controls.Add(UiKit.Label("شماره فاکتور فروش"), 0, 0);
            top.Controls.Add(txtSale, 1, 0);
            top.Controls.Add(btnSale, 2, 0);
            top.Controls.Add(lblSale, 3, 0);
            top.Controls.Add(UiKit.Label("شماره فاکتور خرید"), 0, 1);
            top.Controls.Add(txtBuy, 1, 1);
            top.Controls.Add(btnBuy, 2, 1);
            grid = UiKit.Grid();
            grid.Dock = DockStyle.Fill;
            grid.Columns.Add(UiKit.TextColumn("number", "شماره خرید", 16));
            grid.Columns.Add(UiKit.TextColumn("date", "تاریخ", 16));
            grid.Columns.Add(UiKit.TextColumn("seller", "فروشنده", 40));
            grid.Columns.Add(UiKit.TextColumn("amount", "مبلغ", 20));
            // The row is removed from buys while the deletion is still in progress, and the totals
            // are recalculated only after the deletion event has finished.
            grid.UserDeletingRow += (s, e) => { buys.Remove(e.Row.Tag as TblInvoice); BeginInvoke(new Action(ShowTotals)); };
            grid.AllowUserToDeleteRows = true;
            var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 50, Padding = new Padding(10, 8, 10, 0) };
            Button btnSave = UiKit.Button("ذخیره گروه", true);
            btnSave.Click += (s, e) => SaveGroup();
            lblTotals = UiKit.Label("", true);
            bottom.Controls.AddRange(new Control[] { btnSave, lblTotals });
            Controls.Add(grid);
            Controls.Add(top);
            Controls.Add(bottom);
        }

        private static TblInvoice Find(string text, params Invoice_And_PayReceipt_Type[] types)
        {
            long n;
            // Non-numeric text and numbers of 0 or less return null without a query, and the
            // callers show "not found".
            if (!long.TryParse(clsSoftLock.NormalizeDigits(text).Trim(), out n) || n <= 0) return null;
            // The enum types are turned into a byte list so the query can match InvoiceType with
            // Contains. The first active (Recycle == 1) invoice with that document number and one
            // of the types is returned.
            var codes = types.Select(t => (byte)t).ToList();
            return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices
                .FirstOrDefault(i => i.DocumentNumber == n && i.Recycle == 1 && codes.Contains(i.InvoiceType));
        }

        private void LoadSale()
        {
            sale = Find(txtSale.Text, Invoice_And_PayReceipt_Type.فروش);
            // Any purchases added for a previous sale are dropped, even when the new number is not
            // found.
            buys.Clear();
            if (sale == null)
            {
                lblSale.Text = "";
                AppMessageBox.Show("فاکتور فروشی با این شماره پیدا نشد.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                lblSale.Text = sale.CustomerName + " — " + sale.TotalAmount.ToString("#,0", clsPublic.farsi_Languege_Culture);
                // A MergeFactorID of 0 means the sale is not in a group yet, so the purchase list
                // starts empty.
                if (sale.MergeFactorID > 0)
                {
                    byte buy = (byte)Invoice_And_PayReceipt_Type.خرید;
                    long group = sale.MergeFactorID;
                    buys.AddRange(clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices
                        .Where(i => i.MergeFactorID == group && i.Recycle == 1 && i.InvoiceType == buy).ToList());
                }
            }
            FillGrid();
        }

        private void AddBuy()
        {
            if (sale == null)
            {
                AppMessageBox.Show("اول فاکتور فروش را انتخاب کنید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            TblInvoice buy = Find(txtBuy.Text, Invoice_And_PayReceipt_Type.خرید);
            if (buy == null)
            {
                AppMessageBox.Show("فاکتور خریدی با این شماره پیدا نشد.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Adding a purchase already in the list does nothing, with no message, and the box
            // keeps its text.
            if (buys.Any(b => b.InvoiceID == buy.InvoiceID)) return;
            buys.Add(buy);
            txtBuy.Clear();
            FillGrid();
        }

        private void FillGrid()
        {
            grid.Rows.Clear();
            foreach (TblInvoice b in buys)
            {
                int i = grid.Rows.Add(b.DocumentNumber, clsPublic.ConvertEnglishDateToPersianDate(b.InvoiceDate), b.CustomerName,
                    b.TotalAmount.ToString("#,0", clsPublic.farsi_Languege_Culture));
                // The invoice is stored on its row so UserDeletingRow can find which purchase to
                // remove.
                grid.Rows[i].Tag = b;
            }
            ShowTotals();
        }

        private void ShowTotals()
        {
            // Profit is the sale total minus the sum of the purchases. For example, a sale of
            // 10,000,000 with purchases of 4,000,000 and 3,500,000 gives a purchase total of
            // 7,500,000 and a profit of 2,500,000. With no sale loaded, sold is 0 and the profit
            // shows as minus the purchase total.
            decimal bought = buys.Sum(b => b.TotalAmount);
            decimal sold = sale == null ? 0 : sale.TotalAmount;
            lblTotals.Text = "جمع خرید: " + bought.ToString("#,0", clsPublic.farsi_Languege_Culture) +
                "   سود: " + (sold - bought).ToString("#,0", clsPublic.farsi_Languege_Culture);
        }

        private void SaveGroup()
        {
            if (sale == null) return;
            bool ok = Core.Db.Save(() =>
            {
                var dc = clsPublic.BellaVanRepositorydbmlDataContextInstance;
                // An existing group number is reused; otherwise a new one comes from
                // clsInvoice.MaxInvoiceMergeID.
                long group = sale.MergeFactorID > 0 ? sale.MergeFactorID : clsInvoice.MaxInvoiceMergeID();
                byte buy = (byte)Invoice_And_PayReceipt_Type.خرید;
                var keep = buys.Select(b => b.InvoiceID).ToList();
                // Purchases still in the group but no longer in the list are detached by setting
                // their MergeFactorID back to 0. This query does not filter on Recycle.
                foreach (TblInvoice old in dc.TblInvoices.Where(i => i.MergeFactorID == group && i.InvoiceType == buy && !keep.Contains(i.InvoiceID)).ToList())
                    old.MergeFactorID = 0;
                // The sale and each kept purchase are read again from the data context by
                // InvoiceID and given the group number. A kept purchase that belonged to another
                // group is moved into this one.
                dc.TblInvoices.First(i => i.InvoiceID == sale.InvoiceID).MergeFactorID = group;
                foreach (long id in keep) dc.TblInvoices.First(i => i.InvoiceID == id).MergeFactorID = group;
                dc.SubmitChanges();
            });
            // The success message appears only when Core.Db.Save reports true.
            if (ok) AppMessageBox.Show(".اطلاعات با موفقیت ذخیره شد", "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
