using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>
    /// Checks sale lines against their cost and asks for confirmation when a line sells
    /// below it. The basis is taken from clsOption.SalePriceBelowCostBasis.
    /// </summary>
    public static class clsSalePriceCheck
    {
        /// <summary>Display names of the basis options, indexed by the stored setting.</summary>
        public static readonly string[] BasisNames = new[]
        {
            "خاموش (هشدار نده)",
            "آخرین قیمت خرید",
            "میانگین موزون",
            "اولین صادره از اولین وارده (FIFO)",
            "اولین صادره از آخرین وارده (LIFO)",
        };

        /// <summary>
        /// The method the confirmation is based on, or null when the guard is off
        /// or the setting cannot be read.
        /// </summary>
        public static CostMethod? Method
        {
            get
            {
                int raw;
                try { raw = clsOption.SalePriceBelowCostBasis; }
                catch (Exception) { return null; }

                // The cases follow BasisNames order. Index 0 means off, so a stored 0 or anything
                // outside 1–4 disables the check.
                switch (raw)
                {
                    case 1: return CostMethod.LastPurchase;
                    case 2: return CostMethod.WeightedAverage;
                    case 3: return CostMethod.Fifo;
                    case 4: return CostMethod.Lifo;
                    default: return null;
                }
            }
        }

        /// <summary>One invoice line, reduced to what the cost lookup needs.</summary>
        public class SaleLine
        {
            public long ProductID { get; set; }
            public string ProductName { get; set; }

            /// <summary>Base-unit quantity; zero and credit lines are not checked.</summary>
            public decimal Quantity { get; set; }

            /// <summary>Revenue net of the row's own discount — the money this line actually brings in.</summary>
            public decimal NetTotal { get; set; }

            public decimal NetUnitPrice
            {
                // A zero or negative quantity gives 0 rather than dividing by zero. A NetTotal of
                // 900 over 4 units gives 225.
                get { return Quantity <= 0 ? 0 : NetTotal / Quantity; }
            }
        }

        /// <summary>
        /// Confirms the sale of any line that comes in below its basis cost, naming every such
        /// line and both figures. Returns false when the user clicks "No" so the caller stays
        /// on screen and the operator can correct the price. Accepted lines are recorded in
        /// 'accepted' so the same lines at the same prices are not questioned again.
        /// </summary>
        public static bool Confirm(IWin32Window owner, IList<SaleLine> lines, DateTime? asOf,
                                   long lngEditingInvoiceID, ICollection<string> accepted)
        {
            CostMethod? method = Method;
            // With no basis configured, or no lines, nothing is checked and the sale goes ahead.
            if (method == null || lines == null || lines.Count == 0) return true;

            List<Finding> findings;
            try { findings = Find(lines, asOf, lngEditingInvoiceID, method.Value, accepted); }
            catch (Exception) { return true; }   // costing is advisory; never block a sale
            if (findings.Count == 0) return true;

            // Button2 ("No") is the default, so pressing Enter does not accept a loss.
            DialogResult answer = AppMessageBox.Show(owner, clsDigits.Convert(Message(findings)),
                "فروش زیر قیمت خرید",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            // Any answer other than Yes keeps the operator on the form, and nothing is added to
            // 'accepted'.
            if (answer != DialogResult.Yes) return false;

            // One "yes" stands for these lines at these prices; a changed price is asked about again.
            if (accepted != null)
                foreach (Finding finding in findings)
                    accepted.Add(Key(finding.Line.ProductID, finding.Line.NetUnitPrice));
            return true;
        }

        /// <summary>
        /// One line's basis cost where the line sells below it, else null — the single-row
        /// check. Unlike Confirm it records nothing in 'accepted'; callers use Accept once
        /// the line is saved.
        /// </summary>
        public static decimal? BelowCostUnit(SaleLine line, DateTime? asOf,
                                             long lngEditingInvoiceID, ICollection<string> accepted)
        {
            CostMethod? method = Method;
            if (method == null || line == null) return null;
            try
            {
                List<Finding> findings = Find(new List<SaleLine> { line }, asOf, lngEditingInvoiceID,
                                              method.Value, accepted);
                // Only one line went in, so at most one finding comes out.
                return findings.Count == 0 ? (decimal?)null : findings[0].UnitCost;
            }
            catch (Exception) { return null; }   // costing is advisory; never block a sale
        }

        /// <summary>Records a row's key in 'accepted' — only once its invoice is really saved.</summary>
        public static void Accept(ICollection<string> accepted, SaleLine line)
        {
            if (accepted != null && line != null)
                accepted.Add(Key(line.ProductID, line.NetUnitPrice));
        }

        /// <summary>
        /// May the current user see cost figures. An unreadable access table keeps cost visible.
        /// </summary>
        public static bool CanSeeCost
        {
            // Any failure reading access rights leaves cost figures visible.
            get { try { return clsAccess.CanSeeCost; } catch (Exception) { return true; } }
        }

        /// <summary>
        /// One line's cost callout — every method's figure for the line's quantity at its
        /// date, with the one the configured basis names flagged.
        /// Null when cost may not be seen or nothing can be costed — callers hide the column.
        /// </summary>
        public static List<CostLine> CostBreakdown(long lngProductID, decimal dclQuantity,
                                                   DateTime? asOf, long lngEditingInvoiceID)
        {
            if (!CanSeeCost) return null;
            try
            {
                ProductCost cost = clsInventoryCost.Product(lngProductID, asOf, lngEditingInvoiceID);
                // A zero or negative quantity is costed as one unit, so the callout still shows
                // per-unit figures.
                decimal qty = dclQuantity > 0 ? dclQuantity : 1;
                CostMethod? method = Method;
                // Only the FIFO and LIFO rows pass the quantity here. Last purchase and weighted
                // average are shown as stored.
                Func<CostMethod, decimal> round =
                    m => Math.Round(cost.SaleUnitCost(qty, m), 2);   // per-unit figures, two decimals

                return new List<CostLine>
                {
                    new CostLine { Title = "آخرین قیمت خرید",
                                   Amount = cost.LastPurchase,
                                   IsBasis = method == CostMethod.LastPurchase },
                    new CostLine { Title = "میانگین موزون",
                                   Amount = cost.HasPurchase ? (decimal?)Math.Round(cost.WeightedAverage, 2) : null,
                                   IsBasis = method == CostMethod.WeightedAverage },
                    new CostLine { Title = "فایفو", Amount = cost.HasPurchase ? (decimal?)round(CostMethod.Fifo) : null,
                                   IsBasis = method == CostMethod.Fifo },
                    new CostLine { Title = "لایفو", Amount = cost.HasPurchase ? (decimal?)round(CostMethod.Lifo) : null,
                                   IsBasis = method == CostMethod.Lifo },
                };
            }
            catch (Exception)
            {
                return null;   // costing is advisory; never block the editor
            }
        }

        public class CostLine
        {
            public string Title;
            public decimal? Amount;
            public bool IsBasis;
        }

        private class Finding
        {
            public SaleLine Line;
            public decimal UnitCost;
        }

        private static List<Finding> Find(IList<SaleLine> lines, DateTime? asOf,
                                          long lngEditingInvoiceID, CostMethod method,
                                          ICollection<string> accepted)
        {
            // Only lines that actually sell; rows the operator already waved through skip the lookup.
            var candidates = lines.Where(l => l != null && l.ProductID > 0
                                           && l.Quantity > 0 && l.NetTotal >= 0
                                           && (accepted == null || !accepted.Contains(Key(l.ProductID, l.NetUnitPrice))))
                                  .ToList();
            // When nothing qualifies, no database context is opened.
            if (candidates.Count == 0) return new List<Finding>();

            return Db.Read(db =>
            {
                // Prices already saved on this same invoice (an edit re-opening) are not asked again.
                var accepted1 = new HashSet<string>();
                // Saved rows are keyed with the same net-of-discount unit price as
                // SaleLine.NetUnitPrice, so an unchanged row matches. A total of 1000, less a
                // discount of 100, over 3 units gives 300. Rows with a non-positive quantity are
                // filtered out before the division.
                if (lngEditingInvoiceID > 0)
                    foreach (var d in db.TblInvoiceDetails
                                       .Where(t => t.InvoiceID == lngEditingInvoiceID && t.Quantity > 0)
                                       .Select(t => new { t.ProductID, t.Quantity, t.TotalAmount, t.DiscountAmount })
                                       .ToList())
                        accepted1.Add(Key(d.ProductID, (d.TotalAmount - d.DiscountAmount) / d.Quantity));

                var costs = new Dictionary<long, ProductCost>();   // lookup once per product
                var findings = new List<Finding>();
                foreach (SaleLine l in candidates)
                {
                    if (accepted1.Contains(Key(l.ProductID, l.NetUnitPrice))) continue;

                    ProductCost cost;
                    if (!costs.TryGetValue(l.ProductID, out cost))
                        costs[l.ProductID] = cost = clsInventoryCost.Product(db, l.ProductID, asOf, lngEditingInvoiceID);
                    // Without any purchase there is no cost to compare against, so the line is
                    // skipped.
                    if (!cost.HasPurchase) continue;

                    decimal unitCost = Math.Round(cost.SaleUnitCost(l.Quantity, method), 2);
                    if (unitCost <= 0) continue;                                      // no basis
                    // Both sides are compared at two decimals, and equal is not below. A cost of
                    // 100.004 and a price of 99.996 both become 100.00, so the line is not
                    // flagged.
                    if (Math.Round(l.NetUnitPrice, 2) >= unitCost) continue;

                    findings.Add(new Finding { Line = l, UnitCost = unitCost });
                }
                return findings;
            });
        }

        private static string Message(List<Finding> findings)
        {
            bool show = CanSeeCost;
            var sb = new StringBuilder();
            sb.AppendLine(findings.Count == 1
                ? "فی فروش این کالا کمتر از قیمت خرید آن است:"
                : "فی فروش این کالاها کمتر از قیمت خریدشان است:");
            sb.AppendLine();

            // At most ten lines are listed; the rest are only counted.
            foreach (Finding f in findings.Take(10))
            {
                sb.Append("• ").Append(f.Line.ProductName);
                sb.Append(": فی فروش ").Append(clsNumberDisplay.Format(Math.Round(f.Line.NetUnitPrice, 2)));
                // Users who may not see cost get the product and sale price only, with no cost or
                // loss figure.
                if (show)
                    sb.Append("، قیمت خرید ").Append(clsNumberDisplay.Format(f.UnitCost))
                      .Append(" (زیان هر واحد ").Append(clsNumberDisplay.Format(f.UnitCost - Math.Round(f.Line.NetUnitPrice, 2)))
                      .Append(")");
                sb.AppendLine();
            }
            if (findings.Count > 10) sb.AppendLine("و " + (findings.Count - 10) + " ردیف دیگر");

            sb.AppendLine();
            sb.AppendLine("مبنای قیمت خرید: " + BasisNames[clsOption.SalePriceBelowCostBasis] + " (قابل تغییر در تنظیمات ← فاکتور)");
            sb.AppendLine("فی فروش بعد از کسر تخفیف ردیف و بدون مالیات حساب شده است.");
            sb.AppendLine();
            sb.Append("با همین قیمت ادامه می\u200Cدهید؟");
            return sb.ToString();
        }

        // Invariant culture so the key does not depend on the machine's number format.
        private static string Key(long lngProductID, decimal dclNetUnitPrice)
        {
            // Rounding to two places matches the comparison in Find, so 12.341 and 12.344 share a
            // key and count as the same price.
            return lngProductID + "|" + Math.Round(dclNetUnitPrice, 2).ToString(
                       System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
