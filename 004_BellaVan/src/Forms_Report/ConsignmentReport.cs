/*
 * Shows the consignment balance report, in which each line pairs one consignment document with one
 * product and gives its quantity, converted, returned and remaining amounts. Show checks the
 * permission, ensures the schema, loads the lines through Db.Read and, only if loading succeeds,
 * builds the generic report list with columns, filters, row colours, a summary and two buttons. A
 * single reload delegate is shared by the row action and both buttons, so every document opened
 * from here is followed by a fresh query. If the first load throws, an error box is shown and no
 * form opens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using BellaVan.Classes;
using BellaVan.Core;

namespace BellaVan.Forms_Report
{
    /// <summary>گزارش مانده کالای امانی.</summary>
    public static class ConsignmentReport
    {
        /// <summary>
        /// Filter indices must match the order of the option strings passed to SetFilter.
        /// </summary>
        private const int FilterAll = 0;
        private const int FilterOurs = 1;
        private const int FilterTheirs = 2;
        private const int FilterHistory = 3;
        private static readonly Color OurGoodsColor = Color.FromArgb(4, 120, 87);
        private static readonly Color TheirGoodsColor = Color.FromArgb(185, 28, 28);
        private static readonly Color SettledColor = Color.FromArgb(100, 116, 139);

        public static void Show(Form owner)
        {
            // Returns with nothing shown when Demand refuses the permission.
            if (!clsAccess.Demand("inv.amani.view", owner)) return;
            clsConsignment.TryEnsureSchema();
            List<ConsignmentLine> rows;
            try
            {
                // The first load is done before the form exists, so a failure here aborts the
                // whole report instead of opening an empty list.
                rows = Load();
            }
            catch (Exception exc)
            {
                AppMessageBox.Show(owner, exc.Message, "خطا در خواندن مانده امانی", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            frmReportList<ConsignmentLine> form = new frmReportList<ConsignmentLine>("مانده کالای امانی", rows);
            form.AddRowNumberColumn("ردیف", 55);
            form.AddColumn("وضعیت", "DirectionText", 120, null, false, false, true);
            form.AddColumn("نام شخص", "CustomerName", 170, null, true, true, false);
            form.AddColumn("موبایل", "CustomerMobile", 105, null, false, false, false);
            form.AddColumn("سند امانی", "SourceTitle", 85, null, false, false, false);
            form.AddColumn("شماره", "DocumentNumber", 70, null, false, false, false);
            form.AddColumn("تاریخ", "Date", 85, "d", false, false, false);
            form.AddColumn("کد کالا", "ProductSerial", 85, null, false, false, false);
            form.AddColumn("نام کالا", "ProductName", 170, null, true, true, false);
            form.AddColumn("تعداد امانی", "Quantity", 75, "#,0.##", false, false, false);
            form.AddColumn("فاکتور قطعی", "Converted", 75, "#,0.##", false, false, false);
            form.AddColumn("برگشت", "Returned", 70, "#,0.##", false, false, false);
            form.AddColumn("مانده", "Remaining", 70, "#,0.##", false, false, true);
            form.AddColumn("حدود فی", "ApproxUnitPrice", 95, "#,0.##", false, false, false);
            form.AddColumn("حدود مبلغ مانده", "ApproxRemainingAmount", 110, "#,0.##", false, false, false);
            // Only the last option shows rows with Remaining at or below zero. For every other
            // option those rows are dropped first, then the direction is tested, so a line with
            // Remaining 0 appears only under index 3.
            form.SetFilter(new[] { "همه مانده‌ها", "کالای ما نزد اشخاص (پس گرفتن یا فاکتور فروش)", "کالای اشخاص نزد ما (پس دادن یا فاکتور خرید)", "همه، با تسویه‌شده‌ها" }, delegate(ConsignmentLine r, int n)
            {
                if (n == FilterHistory) return true;
                if (r.Remaining <= 0m) return false;
                switch (n)
                {
                    case FilterOurs: return r.IsOurGoods;
                    case FilterAll: return true;
                    // Index 2, and any unexpected index, keeps the other parties' goods.
                    default: return !r.IsOurGoods;
                }
            }, FilterAll);
            // Settled rows get one colour whatever their direction. Open rows are coloured by
            // IsOurGoods.
            form.RowColor = r => r.Remaining <= 0m ? SettledColor : (r.IsOurGoods ? OurGoodsColor : TheirGoodsColor);
            form.SummaryText = Summary;
            form.SettingsKey = "ConsignmentBalance";
            // Keys a row by source invoice and product, so invoice 12 with product 7 gives "12:7".
            form.MarkKey = r => r.SourceInvoiceID + ":" + r.ProductID;
            // Errors during a reload are reported against the open form, and the form keeps its
            // current rows.
            Action reload = delegate
            {
                try { form.Reload(Load()); }
                catch (Exception exc) { AppMessageBox.Show(form, exc.Message, "خطا در خواندن مانده امانی", MessageBoxButtons.OK, MessageBoxIcon.Error); }
            };
            form.RowAction = delegate(ConsignmentLine r) { OpenSource(form, r, reload); };
            form.AddButton("برگشت امانی", delegate(object s, EventArgs e) { Settle(form, form.CurrentItem, true, reload); });
            form.AddButton("فاکتور قطعی", delegate(object s, EventArgs e) { Settle(form, form.CurrentItem, false, reload); });
            form.Show(owner);
        }

        private static List<ConsignmentLine> Load()
        {
            // Calls clsConsignment.Lines with both numeric arguments zero inside a Db.Read
            // context.
            return Db.Read(delegate(BellaVanRepositorydbmlDataContext db) { return clsConsignment.Lines(db, 0, 0); });
        }

        /// <summary>
        /// Settled rows are excluded from both halves. People are counted by distinct CustomerID,
        /// so three open lines for one customer count as one person. Their ApproxRemainingAmount
        /// values are still all added to the total.
        /// </summary>
        private static string Summary(List<ConsignmentLine> rows)
        {
            List<ConsignmentLine> ours = rows.Where(delegate(ConsignmentLine r) { return r.IsOurGoods && r.Remaining > 0m; }).ToList();
            List<ConsignmentLine> theirs = rows.Where(delegate(ConsignmentLine r) { return !r.IsOurGoods && r.Remaining > 0m; }).ToList();
            return clsDigits.Convert(string.Format("کالای ما نزد {0} شخص: حدود {1}      کالای {2} شخص نزد ما: حدود {3}      (حدود قیمت‌ها در حساب و سود و زیان اثر ندارد)",
                ours.Select(delegate(ConsignmentLine r) { return r.CustomerID; }).Distinct().Count().ToString("#,0"), ReportLists.Money(ours.Sum(delegate(ConsignmentLine r) { return r.ApproxRemainingAmount; })),
                theirs.Select(delegate(ConsignmentLine r) { return r.CustomerID; }).Distinct().Count().ToString("#,0"), ReportLists.Money(theirs.Sum(delegate(ConsignmentLine r) { return r.ApproxRemainingAmount; }))));
        }

        /// <summary>برگشت امانی یا فاکتور قطعی را برای همان سند امانی باز می‌کند.</summary>
        private static void Settle(Form owner, ConsignmentLine row, bool bolReturn, Action reload)
        {
            // Happens when no row is selected, because CurrentItem is passed straight in.
            if (row == null) return;
            if (row.Remaining <= 0m)
            {
                AppMessageBox.Show(owner, "این کالا مانده امانی ندارد.", "مانده امانی", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // bolReturn picks a return document (true) or a final invoice (false) built from the
            // same source consignment invoice.
            frmInvoice form = frmInvoice.ForConsignment(row.SourceInvoiceID, bolReturn);
            if (form == null)
            {
                AppMessageBox.Show(owner, "فاکتور امانی پیدا نشد.", "مانده امانی", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The modal dialog blocks until closed, so the reload runs only afterwards. It runs
            // whether or not anything was saved.
            form.ShowDialog(owner);
            reload();
        }

        private static void OpenSource(Form owner, ConsignmentLine row, Action reload)
        {
            if (row == null) return;
            string caption = clsDigits.Convert(row.SourceTitle + " شماره " + row.DocumentNumber);
            // Ask returns null when the user chooses no action. In that case nothing opens and no
            // reload happens.
            BellaVan.Definition.frmCustomerReport.DocumentAction? action = clsDocumentOpener.Ask(owner, clsDocumentOpener.InvoiceIcon(row.SourceInvoiceID), caption);
            if (!action.HasValue) return;
            clsDocumentOpener.OpenInvoice(owner, row.SourceInvoiceID, action.Value, caption);
            // OpenInvoice does not return before the reload is triggered, so the list is refreshed
            // right after the document is opened.
            reload();
        }
    }
}
