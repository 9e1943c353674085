/*
 * Builds a read-only grid report of every invoice whose type matches the constant Pish, giving
 * each a status label and the dates and users behind its edit, deletion or conversion. The form's
 * Load event and the refresh button both run LoadData, which reads invoices, users, recycle
 * records and later invoices from the shared data context and rebuilds the rows list in memory.
 * ApplyFilter then binds either the whole list or a status-matched subset to the grid. Changing
 * the status combo only re-runs ApplyFilter on the cached rows, so new database data appears only
 * after a reload.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace BellaVan
{
    public class frmPreInvoiceReport : Form
    {
        /// <summary>
        /// These labels fill the status combo and are also written into each row's Status, so
        /// ApplyFilter can match rows by plain string equality; renaming one changes both sides
        /// together.
        /// </summary>
        private const string AllStatuses = "همه وضعیت‌ها";
        private const string Pending = "تعیین وضعیت نشده";
        private const string Converted = "تبدیل به فاکتور شده";
        private const string Edited = "ویرایش شده (نسخه قدیمی)";
        private const string Deleted = "حذف شده";

        private RadGridView grdReport;
        private ComboBox cmbStatus;
        private Button btnRefresh;
        private Label lblCount;

        /// <summary>
        /// Cache of the last LoadData result; ApplyFilter reads it and never queries the database
        /// itself.
        /// </summary>
        private List<PreInvoiceReportRow> rows = new List<PreInvoiceReportRow>();

        public frmPreInvoiceReport()
        {
            Text = "گزارش پیش فاکتورها";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            Size = new Size(1250, 650);
            StartPosition = FormStartPosition.CenterScreen;
            Font = new Font("Tahoma", 9F);

            Panel top = new Panel { Dock = DockStyle.Top, Height = 42 };
            Label lblStatus = new Label { Text = "وضعیت:", AutoSize = true, Location = new Point(1150, 13) };
            cmbStatus = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Width = 200,
                Location = new Point(940, 9)
            };
            cmbStatus.Items.AddRange(new object[] { AllStatuses, Pending, Converted, Edited, Deleted });
            // Selecting index 0 (AllStatuses) before the handler is attached means ApplyFilter
            // never sees a null SelectedItem.
            cmbStatus.SelectedIndex = 0;
            cmbStatus.SelectedIndexChanged += delegate { ApplyFilter(); };
            btnRefresh = new Button { Text = "بروزرسانی", Width = 90, Location = new Point(840, 8) };
            btnRefresh.Click += delegate { LoadData(); };
            lblCount = new Label { AutoSize = true, Location = new Point(640, 13) };
            top.Controls.AddRange(new Control[] { lblStatus, cmbStatus, btnRefresh, lblCount });

            grdReport = new RadGridView { Dock = DockStyle.Fill, RightToLeft = RightToLeft.Yes };
            grdReport.MasterTemplate.AutoGenerateColumns = false;
            grdReport.MasterTemplate.AllowAddNewRow = false;
            grdReport.MasterTemplate.AllowEditRow = false;
            grdReport.MasterTemplate.AllowDeleteRow = false;
            grdReport.MasterTemplate.EnableFiltering = true;
            grdReport.MasterTemplate.ShowFilteringRow = false;

            AddText("DocumentNumber", "شماره", 70);
            AddText("CustomerName", "مشتری", 160);
            AddText("Mob", "موبایل", 100);
            AddText("TotalAmount", "مبلغ", 100, "{0:#,#}");
            AddText("Status", "وضعیت", 130);
            AddText("RegisterDateTime", "تاریخ ثبت", 130, "{0:yyyy/MM/dd HH:mm}");
            AddText("RegisterUser", "ثبت‌کننده", 90);
            AddText("EditDateTime", "تاریخ آخرین ویرایش", 130, "{0:yyyy/MM/dd HH:mm}");
            AddText("EditUser", "ویرایش‌کننده", 90);
            AddText("EditNote", "توضیح تغییر", 170);
            AddText("ConvertDateTime", "تاریخ تبدیل به فاکتور", 130, "{0:yyyy/MM/dd HH:mm}");
            AddText("ConvertedInvoiceNumber", "شماره فاکتور", 80);
            AddText("ConvertUser", "تبدیل‌کننده", 90);

            // Adding the grid before the top panel lets the docked panel take its strip first, so
            // the filled grid gets only the remaining space.
            Controls.Add(grdReport);
            Controls.Add(top);

            Load += delegate { LoadData(); };
        }

        /// <summary>
        /// Columns are bound by FieldName to PreInvoiceReportRow properties; AutoGenerateColumns is
        /// off, so InvoiceID and any other unlisted property stay hidden. With the "{0:#,#}" format
        /// a TotalAmount of 1500000 shows as 1,500,000, while 0 shows as an empty cell.
        /// </summary>
        private void AddText(string field, string header, int width, string format = null)
        {
            GridViewTextBoxColumn column = new GridViewTextBoxColumn(field);
            column.FieldName = field;
            column.HeaderText = header;
            column.Width = width;
            column.ReadOnly = true;
            if (format != null) column.FormatString = format;
            grdReport.MasterTemplate.Columns.Add(column);
        }

        private void LoadData()
        {
            const byte Pish = 6;
            BellaVanRepositorydbmlDataContext ctx = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            // Newest first by InvoiceID; this order carries through to the grid because rows are
            // appended in this loop order.
            List<TblInvoice> allPish = ctx.TblInvoices
                .Where(inv => inv.InvoiceType == Pish)
                .OrderByDescending(od => od.InvoiceID)
                .ToList();
            Dictionary<short, string> users = ctx.TblUsers.ToDictionary(us => us.UserID, us => us.UserName);
            List<TblRecycle> recycles = ctx.TblRecycles.Where(rc => rc.RefrenceID == Pish).ToList();
            // The id check against this set runs in memory after the first ToList, keeping only
            // non-Pish invoices, not marked with Recycle 3, that were created from one of the
            // loaded invoices.
            HashSet<long> invoiceIds = new HashSet<long>(allPish.Select(inv => inv.InvoiceID));
            List<TblInvoice> convertedInvoices = ctx.TblInvoices
                .Where(inv => inv.ChangeFromInvoiceID > 0 && inv.InvoiceType != Pish && inv.Recycle != 3)
                .ToList()
                .Where(inv => invoiceIds.Contains(inv.ChangeFromInvoiceID))
                .ToList();
            // Unknown or missing user ids give an empty string instead of a KeyNotFoundException.
            Func<short, string> userName = id => users.ContainsKey(id) ? users[id] : "";

            rows = new List<PreInvoiceReportRow>();
            foreach (TblInvoice inv in allPish)
            {
                PreInvoiceReportRow row = new PreInvoiceReportRow
                {
                    InvoiceID = inv.InvoiceID,
                    DocumentNumber = inv.DocumentNumber,
                    CustomerName = string.IsNullOrEmpty(inv.CustomerName) && inv.TblCustomer != null
                        ? inv.TblCustomer.CustomerName : inv.CustomerName,
                    Mob = string.IsNullOrEmpty(inv.Mob) && inv.TblCustomer != null
                        ? inv.TblCustomer.CustomerMob : inv.Mob,
                    TotalAmount = inv.TotalAmount,
                    RegisterDateTime = inv.InvoiceSystemDateTime,
                    RegisterUser = userName(inv.UserID)
                };

                // A RecycleType 2 record links an older invoice (BeforeEdit) to its replacement
                // (AfterEdit). editedFrom is the earliest record pointing at this invoice as the
                // replacement, and editedInto is the latest record marking it as replaced.
                TblRecycle editedFrom = recycles
                    .Where(rc => rc.RecycleType == 2 && rc.DocumetMainIDAfterEdit == inv.InvoiceID)
                    .OrderBy(od => od.RecycleDateTime).FirstOrDefault();
                TblRecycle editedInto = recycles
                    .Where(rc => rc.RecycleType == 2 && rc.DocumetMainIDBeforeEdit == inv.InvoiceID)
                    .OrderByDescending(od => od.RecycleDateTime).FirstOrDefault();
                TblRecycle deleted = recycles
                    .Where(rc => rc.RecycleType == 3 && rc.DocumetMainIDBeforeEdit == inv.InvoiceID)
                    .OrderByDescending(od => od.RecycleDateTime).FirstOrDefault();

                if (editedFrom != null)
                {
                    // The previous invoice may be absent from allPish, in which case the note
                    // falls back to its raw id. When both amounts are known and differ, e.g.
                    // 1500000 then 1750000, the note adds both amounts as 1,500,000 and 1,750,000.
                    TblInvoice oldOne = allPish.FirstOrDefault(pv => pv.InvoiceID == editedFrom.DocumetMainIDBeforeEdit);
                    row.EditDateTime = editedFrom.RecycleDateTime;
                    row.EditUser = userName(editedFrom.UserID);
                    row.EditNote = "ویرایش‌شده از پیش‌فاکتور شماره "
                        + (oldOne != null ? oldOne.DocumentNumber : editedFrom.DocumetMainIDBeforeEdit)
                        + (oldOne != null && oldOne.TotalAmount != inv.TotalAmount
                            ? " - مبلغ از " + oldOne.TotalAmount.ToString("#,#") + " به " + inv.TotalAmount.ToString("#,#") : "");
                }

                // Status precedence is Recycle 3, then Recycle 2, then ChangeToFactor 1, then
                // Pending. The deletion or replacement details here overwrite any edit details set
                // from editedFrom above.
                if (inv.Recycle == 3)
                {
                    row.Status = Deleted;
                    if (deleted != null)
                    {
                        row.EditDateTime = deleted.RecycleDateTime;
                        row.EditUser = userName(deleted.UserID);
                        row.EditNote = "حذف شد";
                    }
                }
                else if (inv.Recycle == 2)
                {
                    row.Status = Edited;
                    if (editedInto != null)
                    {
                        row.EditDateTime = editedInto.RecycleDateTime;
                        row.EditUser = userName(editedInto.UserID);
                        row.EditNote = "با پیش‌فاکتور جدید جایگزین شد";
                    }
                }
                else if (inv.ChangeToFactor == 1)
                {
                    row.Status = Converted;
                    // If several invoices were created from this one, the one with the highest
                    // InvoiceID supplies the conversion columns; with none, the row keeps its
                    // Converted status but those columns stay empty.
                    TblInvoice result = convertedInvoices
                        .Where(fc => fc.ChangeFromInvoiceID == inv.InvoiceID)
                        .OrderByDescending(od => od.InvoiceID).FirstOrDefault();
                    if (result != null)
                    {
                        row.ConvertDateTime = result.InvoiceSystemDateTime;
                        row.ConvertedInvoiceNumber = result.DocumentNumber.ToString();
                        row.ConvertUser = userName(result.UserID);
                    }
                }
                else
                {
                    row.Status = Pending;
                }
                rows.Add(row);
            }
            ApplyFilter();
        }

        private void ApplyFilter()
        {
            string status = cmbStatus.SelectedItem.ToString();
            // AllStatuses binds the cached list itself, while any other choice binds a new
            // filtered list; the count label always reflects what is bound.
            List<PreInvoiceReportRow> data = status == AllStatuses
                ? rows : rows.Where(rw => rw.Status == status).ToList();
            grdReport.DataSource = data;
            lblCount.Text = "تعداد: " + data.Count;
        }
    }
}
