/*
 * Builds and shows the store-to-store transfer report. The filter dialog supplies a date range, an
 * optional product and an optional store, and Rows turns these into flat rows. Rows loads the exit
 * headers in range, the entry headers that point back at them, and the details of both. It then
 * matches each exit serial to the entry serial with the same serial number and product, which
 * gives the destination store. Show puts the rows in a grid on a modeless form, with a footer
 * giving the range and the row count.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// The report of transfers between stores, which the menus open through
    /// clsRepository.Repository_Transfer_Report. A transfer is an exit header (operation type 5) and
    /// the entry header that names it in TransferFromSerialMainID (type 4); each serial appears once
    /// under each, the exit row in the source store and the entry row in the destination store.
    /// </summary>
    internal static class clsRepositoryTransferReport
    {
        /// <summary>
        /// OperationTypeID values that mark the exit half and the entry half of one transfer in
        /// TblSerialMains.
        /// </summary>
        internal const byte ExitType = 5, EntryType = 4;

        /// <summary>
        /// One serial moved by one transfer, as it appears in one report row.
        /// </summary>
        internal sealed class TransferRow
        {
            public long DocumentNumber;
            public DateTime Date;
            public string ProductName;
            public string Serial;
            public string FromRepository;
            public string ToRepository;
            public string Description;
        }

        /// <summary>Asks for the range, product and store, then shows the transfers found.</summary>
        internal static void Repository_Transfer_Report(this clsRepository repository)
        {
            using (frmTransferBetweenRepositoryFilter filter = new frmTransferBetweenRepositoryFilter())
            {
                // Fills the two date boxes with the report's default range before the dialog
                // opens.
                clsDateInput.SetReportRange(filter.mskFromDate, filter.mskTodate);
                if (filter.ShowDialog() != DialogResult.OK) return;
                DateTime from = DateTime.MinValue, to = DateTime.MaxValue;
                // When this box is checked, the range stays open at both ends and every transfer
                // date qualifies.
                if (!filter.chkTaTarikheSabteSerial.Checked)
                {
                    clsDateInput.TryParse(filter.mskFromDate.Text, out from);
                    // The end date is moved one day forward so the exclusive bound in Rows still
                    // takes in the whole last day: a "to" of the 10th keeps transfers before 00:00
                    // on the 11th.
                    if (clsDateInput.TryParse(filter.mskTodate.Text, out to)) to = to.AddDays(1);
                }
                TblProduct product = filter.ucProductSelect1 != null ? filter.ucProductSelect1.TblProductInstance : null;
                // The store box is not public on the filter; it is found by its name.
                ucRepositorySelect storeBox = filter.Controls.Find("ucRepositorySelect1", true).FirstOrDefault() as ucRepositorySelect;
                TblRepository store = storeBox != null ? storeBox.TblRepositoryInstance : null;
                // A missing product or store becomes 0, which Rows reads as no filter.
                List<TransferRow> rows = Rows(from, to, product != null ? product.ProductID : 0, store != null ? store.RepositoryID : 0);
                // The footer shows today as the start when the range is open, and the raw text of
                // the end box.
                Show(rows, clsDateInput.ToText(from == DateTime.MinValue ? DateTime.Today : from), filter.mskTodate.Text);
            }
        }

        /// <summary>The transfers in [from, to), of one product and touching one store when they are given (0 for all).</summary>
        internal static List<TransferRow> Rows(DateTime from, DateTime to, long productId, long repositoryId)
        {
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            // Only exit headers are chosen by date; entries are reached through them, so an entry
            // dated outside the range still shows when its exit is inside it.
            var exits = db.TblSerialMains.Where(m => m.OperationTypeID == ExitType && m.Recycle == 1 && m.OperationDate >= from && m.OperationDate < to).ToList();
            List<TransferRow> rows = new List<TransferRow>();
            // With no exits, the entry and detail queries below are skipped.
            if (exits.Count == 0) return rows;
            List<long> exitIds = exits.Select(m => m.SerialMainID).ToList();
            var entries = db.TblSerialMains.Where(m => m.OperationTypeID == EntryType && m.Recycle == 1 && exitIds.Contains(m.TransferFromSerialMainID)).ToList();
            List<long> allIds = exitIds.Concat(entries.Select(m => m.SerialMainID)).ToList();
            // The details of exits and entries are loaded together, so each match below is made in
            // memory.
            var details = db.TblSerialDetails.Where(d => allIds.Contains(d.SerialMainID)).ToList();
            // Product and store names are loaded in full once, so no row needs its own query.
            Dictionary<long, string> products = db.TblProducts.Select(p => new { p.ProductID, p.ProductName }).ToList().ToDictionary(p => p.ProductID, p => p.ProductName);
            Dictionary<long, string> stores = db.TblRepositories.Select(r => new { r.RepositoryID, r.RepositoryName }).ToList().ToDictionary(r => (long)r.RepositoryID, r => r.RepositoryName);
            // Rows come out by exit date, then by document number.
            foreach (var exit in exits.OrderBy(m => m.OperationDate).ThenBy(m => m.DocumentNumber))
            {
                // An exit with no entry yet still gives rows, with an empty destination store.
                var entry = entries.FirstOrDefault(m => m.TransferFromSerialMainID == exit.SerialMainID);
                foreach (var d in details.Where(x => x.SerialMainID == exit.SerialMainID))
                {
                    // The destination detail is looked up before the filters run, because the
                    // store filter needs it.
                    var into = entry == null ? null : details.FirstOrDefault(x => x.SerialMainID == entry.SerialMainID && x.SerialNumber == d.SerialNumber && x.ProductID == d.ProductID);
                    if (productId != 0 && d.ProductID != productId) continue;
                    // A store filter keeps a serial when it left that store or arrived in it.
                    if (repositoryId != 0 && d.RepositoryID != repositoryId && (into == null || into.RepositoryID != repositoryId)) continue;
                    string name, fromName, toName = "";
                    products.TryGetValue(d.ProductID, out name);
                    stores.TryGetValue(d.RepositoryID, out fromName);
                    if (into != null) stores.TryGetValue(into.RepositoryID, out toName);
                    // The document number, date and description come from the exit header, not the
                    // entry.
                    rows.Add(new TransferRow
                    {
                        DocumentNumber = exit.DocumentNumber, Date = exit.OperationDate, ProductName = name ?? "",
                        Serial = d.SerialNumber, FromRepository = fromName ?? "", ToRepository = toName ?? "", Description = exit.Description
                    });
                }
            }
            return rows;
        }

        private static void Show(List<TransferRow> rows, string from, string to)
        {
            // The form is shown modeless and is not disposed here; closing it ends its life.
            frmJaltelin form = new frmJaltelin { Text = "گزارش انتقال بین انبارها", Size = new Size(980, 600), StartPosition = FormStartPosition.CenterScreen, RightToLeft = RightToLeft.Yes, RightToLeftLayout = true };
            DataGridView grid = CheckFormKit.Grid();
            grid.Dock = DockStyle.Fill;
            CheckFormKit.AddColumn(grid, "clmDocumentNumber", "شماره سند", 90);
            CheckFormKit.AddColumn(grid, "clmDate", "تاریخ", 95);
            CheckFormKit.AddColumn(grid, "clmProductName", "کالا", 200);
            CheckFormKit.AddColumn(grid, "clmSerial", "سریال", 150);
            CheckFormKit.AddColumn(grid, "clmFromRepository", "از انبار", 140);
            CheckFormKit.AddColumn(grid, "clmToRepository", "به انبار", 140);
            // The description column fills whatever width the fixed columns leave.
            CheckFormKit.AddColumn(grid, "clmDescription", "توضیحات", 200).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            foreach (TransferRow r in rows)
                grid.Rows.Add(r.DocumentNumber, clsDateInput.ToText(r.Date), r.ProductName, r.Serial, r.FromRepository, r.ToRepository, r.Description);
            Label count = new Label { Dock = DockStyle.Bottom, Height = 30, TextAlign = ContentAlignment.MiddleRight, Text = clsDigits.Convert("از " + from + " تا " + to + "   •   " + rows.Count + " ردیف") };
            // The grid is added before the bottom label, so the label keeps its strip and the Fill
            // grid takes the rest.
            form.Controls.Add(grid);
            form.Controls.Add(count);
            form.Show();
        }
    }
}
