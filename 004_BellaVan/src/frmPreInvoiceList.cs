/*
 * Shows a dialog listing pre-invoices not yet converted to invoices and keeps the list fresh by
 * polling. Load fills the hidden salesperson combo and sets the timer to 1 ms, so the first tick
 * loads the grid at once. Each successful tick queries again and raises the interval to 5000 ms.
 * Double-clicking a row, or pressing the confirm button, opens that pre-invoice for editing and
 * drops the interval back to 1 ms, so the list reloads soon after.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Stimulsoft.Report;
using Telerik.WinControls.UI;
using BellaVan.Definition;
using BellaVan.Classes;

namespace BellaVan
{
    [MarkableReport]
    public partial class frmPreInvoiceList : frmJaltelin
    {
        public frmPreInvoiceList()
        {
            InitializeComponent();
        }

        private void frmPreInvoiceList_Load(object sender, EventArgs e)
        {
            var lst = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans.Where(w => w.IsActive == true).OrderBy(od => od.SalesManName).ToList();
            // A leading entry with ID 0 stands for all salespeople, and selecting value 0 makes it
            // the default.
            lst.Insert(0, new TblSalesMan() { SalesManName = "کلیه کارشناسان", SalesManID = 0 });
            cmbSaleMan.DisplayMember = "SalesManName";
            cmbSaleMan.ValueMember = "SalesManID";
            cmbSaleMan.DataSource = lst;
            cmbSaleMan.SelectedValue = 0;
            timer1.Interval = 1;
        }
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // Keeps only rows with Recycle 1, ChangeToFactor 0 and InvoiceType 6, newest date
                // first and, within a date, newest system time first. Name and mobile fall back to
                // the linked customer record when the invoice's own value is null or empty.
                grdPreInvoiceList.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices
                    .Where(inv => inv.Recycle == 1 && inv.ChangeToFactor == 0 && inv.InvoiceType == 6)
                    .OrderByDescending(od => od.InvoiceDate)
                    .ThenByDescending(odd => odd.InvoiceSystemDateTime
                        
                )
                .Select(inv => new
                {
                    inv.InvoiceID,
                    inv.InvoiceDate,
                    inv.InvoiceSystemDateTime,

                    CustomerName = string.IsNullOrEmpty(inv.CustomerName)
                             ? inv.TblCustomer.CustomerName
                             : inv.CustomerName,

                    Mob = string.IsNullOrEmpty(inv.Mob)
                          ? inv.TblCustomer.CustomerMob
                          : inv.Mob,
                }).ToList();
                // If the query throws, the exception is swallowed and the interval stays
                // unchanged, so a failing first load retries on the next 1 ms tick.
                timer1.Interval = 5000;
            }
            catch (Exception)
            {
            }
        }

        private void grdPreInvoiceList_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            if (grdPreInvoiceList.Rows == null || grdPreInvoiceList.CurrentRow == null)
                return;
            // Reads the hidden clmInvoiceID column of the current row, not the clicked cell, so
            // the handler never reads its event args.
            clsDocumentOpener.OpenInvoice(this, long.Parse(grdPreInvoiceList.CurrentRow.Cells["clmInvoiceID"].Value.ToString()), frmCustomerReport.DocumentAction.Edit, "پیش فاکتور");
            timer1.Interval = 1;
        }

        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // Passes null event args, which is harmless because the handler uses only the current
            // row.
            if (grdPreInvoiceList.Rows != null)
                grdPreInvoiceList_CellDoubleClick(sender, null);
        }

       
    }
    /// <summary>
    /// Flat report row for one pre-invoice: its amount and status, plus who acted and when for
    /// registration, editing and conversion to an invoice.
    /// </summary>
    public class PreInvoiceReportRow
    {
        public long InvoiceID { get; set; }
        public long DocumentNumber { get; set; }
        public string CustomerName { get; set; }
        public string Mob { get; set; }
        public decimal TotalAmount { get; set; }
        public string Status { get; set; }

        // ثبت پیش فاکتور
        public DateTime? RegisterDateTime { get; set; }
        public string RegisterUser { get; set; }

        // ویرایش
        public DateTime? EditDateTime { get; set; }
        public string EditUser { get; set; }
        public string EditNote { get; set; }

        // تبدیل به فاکتور
        public DateTime? ConvertDateTime { get; set; }
        public string ConvertedInvoiceNumber { get; set; }
        public string ConvertUser { get; set; }
    }
}
