/*
 * Builds a product price list in memory from the database and supplies the pickers for it. Build
 * loads every non-recycled product once. It turns the group rows into ordered paths through
 * OrderTree and can narrow the list to one group's branch. It then filters by search text and
 * stock, computes one price per requested kind, adjusts and rounds each price, and sorts the
 * result. Groups and Warehouses feed the selection lists. Groups and Build both derive paths from
 * OrderTree, so the group names shown in filters match the GroupPath values in the rows. Every
 * database access runs inside a delegate passed to Core.Db.Read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BellaVan.Classes
{
    /// <summary>
    /// نوع قیمت در ستون‌های قیمت فروش (تنظیمات کالا):
    ///  TblProduct.SingleUnitPrice          = قیمت فروش تکی
    ///  TblProduct.CooperationUnitPrice     = قیمت فروش همکاری
    ///  TblProduct.MajorUnitPrice           = قیمت فروش عمده
    ///  TblProduct.AgencyUnitPrice          = قیمت فروش نمایندگی
    ///  TblProduct.UnitPriceSalesAmount     = مبلغ سود فروش واحد
    ///  TblProduct.UnitPriceSalesPercent    = درصد سود فروش واحد
    /// قیمت آخرین فروش و آخرین خرید از روی آخرین فاکتور همان نوع ساخته می‌شود.
    /// </summary>
    public static class clsPriceList
    {
        /// <summary>
        /// Does a linear search of Kinds; an id that is not in the array yields an empty string
        /// rather than an exception.
        /// </summary>
        public static string KindName(int id)
        {
            PriceListKind k = Kinds.FirstOrDefault(x => x.Id == id);
            return k == null ? "" : k.Name;
        }

        /// <summary>درخت گروه‌های کالایی (گره‌ها) به صورت مسیر و عمق مرتب</summary>
        public static List<PriceListGroup> Groups()
        {
            // Only group rows marked as existing are loaded. They are keyed by ProductID, so a
            // duplicate ID would make ToDictionary throw before any ordering happens.
            return Core.Db.Read<List<PriceListGroup>>(delegate(BellaVanRepositorydbmlDataContext db)
            {
                var groups = db.TblProducts.Where(p => p.IsGroup && p.Recycle == (byte)ObvaVo.Windows.Enumaration.Recycle.Exist)
                    .Select(r => new { r.ProductID, r.ParentID, r.ProductName, r.ProductCod }).ToList()
                    .ToDictionary(r => r.ProductID, r => new Node
                    {
                        ID = r.ProductID,
                        Parent = r.ParentID,
                        Name = r.ProductName ?? ""
                    });
                return OrderTree(groups);
            });
        }

        /// <summary>انبارها به ترتیب کد</summary>
        public static List<PriceListWarehouse> Warehouses()
        {
            return Core.Db.Read<List<PriceListWarehouse>>(delegate(BellaVanRepositorydbmlDataContext db)
            {
                // The ordering by RepositoryCod runs in the query before the projection, so the
                // list comes back in code order even though the code itself is not returned.
                return db.TblRepositories.OrderBy(r => r.RepositoryCod)
                    .Select(r => new PriceListWarehouse
                    {
                        ID = r.RepositoryID,
                        Name = r.RepositoryName
                    }).ToList();
            });
        }

        /// <summary>
        /// Minimal tree node used by OrderTree; a Parent of 0 marks a top-level group, because the
        /// walk starts from parent 0.
        /// </summary>
        private class Node
        {
            public long ID;
            public long Parent;
            public string Name;
        }

        /// <summary>
        /// Flattens the group tree by a depth-first pre-order walk from parent 0. Siblings are
        /// sorted by name with a case-insensitive fa-IR comparer, and each path joins the ancestor
        /// names with " / ". For example, root A with child B yields "A" at depth 0 and then "A /
        /// B" at depth 1.
        /// </summary>
        private static List<PriceListGroup> OrderTree(Dictionary<long, Node> nodes)
        {
            var result = new List<PriceListGroup>();
            var comparer = StringComparer.Create(CultureInfo.GetCultureInfo("fa-IR"), true);
            var seen = new HashSet<long>();
            Action<long, string, int> walk = null;
            walk = delegate(long parent, string prefix, int depth)
            {
                // Each level rescans every node to find its children, so the cost grows roughly
                // with the square of the group count.
                foreach (Node c in nodes.Values.Where(x => x.Parent == parent).OrderBy(x => x.Name, comparer))
                {
                    // محافظ در برابر حلقه احتمالی در داده‌ها
                    if (!seen.Add(c.ID)) continue;
                    string path = prefix.Length == 0 ? c.Name : prefix + " / " + c.Name;
                    result.Add(new PriceListGroup { ID = c.ID, Path = path, Depth = depth });
                    // Recursing before moving on to the next sibling places a group's whole
                    // subtree directly after the group itself.
                    walk(c.ID, path, depth + 1);
                }
            };

            walk(0, "", 0);

            // گره‌های والدِ یافت‌نشده را آخر، بدون اصلاح والدشان (فقط نمایش)
            foreach (Node n in nodes.Values.Where(x => !seen.Contains(x.ID)).OrderBy(x => x.Name, comparer))
            {
                // Any node the walk did not reach lands here: nodes whose parent is missing, and
                // nodes caught in a cycle that has no link to the root. They appear with their
                // bare name at depth 0.
                seen.Add(n.ID);
                result.Add(new PriceListGroup { ID = n.ID, Path = n.Name, Depth = 0 });
            }

            return result;
        }

        #region forms

        /// <summary>انواع قیمت قابل انتخاب در لیست قیمت</summary>
        public static readonly PriceListKind[] Kinds = new[]
        {
            new PriceListKind { Id = 3, Name = "فروش تکی" },
            new PriceListKind { Id = 4, Name = "فروش همکاری" },
            new PriceListKind { Id = 5, Name = "فروش عمده" },
            new PriceListKind { Id = 6, Name = "فروش نمایندگی" },
            new PriceListKind { Id = 1, Name = "آخرین فروش" },
            new PriceListKind { Id = 7, Name = "آخرین خرید + مبلغ سود" },
            new PriceListKind { Id = 8, Name = "آخرین خرید + درصد سود" }
        };

        #endregion

        /// <summary>موجودی کالا: به تفکیک کشو، یا جمع همه کشوها</summary>
        public static List<PriceListItem> Build(PriceListQuery q)
        {
            // Schema preparation runs only when stock is actually needed. A failure is logged and
            // swallowed, so the build still goes on to read the database.
            if (q.NeedStock || q.Stock != PriceListStock.All)
            {
                try { clsConsignment.TryEnsureSchema(); }
                catch (Exception ex) { clsErrorLog.Write(ex, "لیست قیمت: آماده‌سازی موجودی"); }
            }

            return Core.Db.Read<List<PriceListItem>>(delegate(BellaVanRepositorydbmlDataContext db)
            {
                byte exist = (byte)ObvaVo.Windows.Enumaration.Recycle.Exist;
                // A single query fetches only the needed columns of all existing products.
                // Grouping, filtering and pricing below all work on this in-memory list.
                var products = db.TblProducts.Where(p => p.Recycle == exist)
                    .Select(p => new
                    {
                        p.ProductID,
                        p.ParentID,
                        p.IsGroup,
                        p.ProductName,
                        p.ProductCod,
                        p.ProductBarcod,
                        p.UnitID1,
                        p.Description,
                        p.PointOfOrder,
                        p.SingleUnitPrice,
                        p.CooperationUnitPrice,
                        p.MajorUnitPrice,
                        p.AgencyUnitPrice,
                        p.UnitPriceSalesAmount,
                        p.UnitPriceSalesPercent
                    }).ToList();

                // Rebuilds the tree from the already loaded rows and reuses OrderTree, so
                // GroupPath agrees with the paths shown by Groups.
                var tree = products.Where(p => p.IsGroup).ToDictionary(p => p.ProductID, p => new Node
                {
                    ID = p.ProductID,
                    Parent = p.ParentID,
                    Name = p.ProductName ?? ""
                });

                var groups = OrderTree(tree).ToDictionary(g => g.ID, g => g.Path);

                // گروهی که انتخاب شده: خودش و همه زیرمجموعه‌ها
                HashSet<long> branch = null;
                // A GroupID of 0 means no group filter. Otherwise the loop repeats until a pass
                // adds nothing, collecting every group whose parent is already in the set, so any
                // depth is handled whatever the dictionary order. For example, with a selected
                // group 10, a child 20 and a grandchild 30, later passes pick up whatever earlier
                // passes missed.
                if (q.GroupID != 0)
                {
                    branch = new HashSet<long> { q.GroupID };
                    bool changed = true;
                    while (changed)
                    {
                        changed = false;
                        foreach (Node n in tree.Values)
                        {
                            if (!branch.Contains(n.ID) && branch.Contains(n.Parent))
                            {
                                branch.Add(n.ID);
                                changed = true;
                            }
                        }
                    }
                }

                // Products with a null or unknown UnitID1 get an empty unit name.
                var units = db.TblUnits.Select(u => new { u.UnitID, u.UnitName }).ToList()
                    .ToDictionary(u => u.UnitID, u => u.UnitName ?? "");

                var stock = new Dictionary<long, decimal>();
                // When RepositoryID is non-zero, the procedure is asked for per-repository rows
                // and only the chosen repository is kept. Otherwise all rows are summed per
                // product, with a null count taken as 0.
                if (q.NeedStock || q.Stock != PriceListStock.All)
                {
                    bool byRepository = q.RepositoryID != 0;
                    foreach (var g in db.sp_TotalProduct(0, 0, byRepository).ToList()
                        .Where(r => r.ProductId.HasValue && (!byRepository || r.RepositoryID == q.RepositoryID))
                        .GroupBy(r => r.ProductId.Value))
                    {
                        stock[g.Key] = g.Sum(r => r.ProductTotalCount ?? 0);
                    }
                }

                // آخرین قیمت فروش/خرید: اولین ردیف لیست نزولی تاریخ
                Dictionary<long, decimal> lastSale = null;
                Dictionary<long, decimal> lastPurchase = null;
                // Last-price lookups are loaded only for the kinds that use them. A dictionary
                // left null makes the matching price 0 below.
                if (q.Kinds.Contains(1))
                {
                    lastSale = LastPrices(db, 2);
                }
                if (q.Kinds.Contains(7) || q.Kinds.Contains(8))
                {
                    lastPurchase = LastPrices(db, 1);
                }

                string search = (q.Search ?? "").Trim();

                var result = new List<PriceListItem>();
                foreach (var p in products)
                {
                    if (p.IsGroup) continue;
                    if (branch != null && !branch.Contains(p.ParentID)) continue;

                    string name = p.ProductName ?? "";
                    string barcode = p.ProductBarcod ?? "";
                    if (search.Length > 0)
                    {
                        // A product is kept if any one of three tests matches: the name (current
                        // culture, ignoring case), the barcode (ordinal, ignoring case) or the
                        // code text (ordinal).
                        if (name.IndexOf(search, StringComparison.CurrentCultureIgnoreCase) < 0
                            && barcode.IndexOf(search, StringComparison.OrdinalIgnoreCase) < 0
                            && p.ProductCod.ToString().IndexOf(search, StringComparison.Ordinal) < 0)
                        {
                            continue;
                        }
                    }

                    decimal qty;
                    // A product absent from the stock map, including every product when stock was
                    // not loaded, gets a quantity of 0.
                    stock.TryGetValue(p.ProductID, out qty);

                    // InStock needs a quantity above zero, OutOfStock keeps zero and negative
                    // quantities, and All keeps everything.
                    if (q.Stock == PriceListStock.InStock && qty <= 0) continue;
                    if (q.Stock == PriceListStock.OutOfStock && qty > 0) continue;

                    decimal lastSaleVal = 0;
                    decimal lastPurchaseVal = 0;
                    if (lastSale != null) lastSale.TryGetValue(p.ProductID, out lastSaleVal);
                    if (lastPurchase != null) lastPurchase.TryGetValue(p.ProductID, out lastPurchaseVal);

                    var item = new PriceListItem
                    {
                        ProductID = p.ProductID,
                        Code = p.ProductCod,
                        Name = name,
                        Barcode = barcode,
                        Unit = p.UnitID1.HasValue && units.ContainsKey(p.UnitID1.Value) ? units[p.UnitID1.Value] : "",
                        Description = p.Description ?? "",
                        GroupID = p.ParentID,
                        GroupPath = groups.ContainsKey(p.ParentID) ? groups[p.ParentID] : "",
                        Stock = qty,
                        PointOfOrder = p.PointOfOrder
                    };

                    // The kind ids match the Kinds array. With a last purchase of 1000, kind 7
                    // with a profit amount of 150 gives 1150, and kind 8 with 20 percent gives
                    // 1000 + 200 = 1200. Without a positive last purchase, both kinds give 0, and
                    // an unlisted id also gives 0.
                    foreach (int kind in q.Kinds)
                    {
                        decimal price;
                        switch (kind)
                        {
                            case 1: price = lastSaleVal; break;
                            case 3: price = p.SingleUnitPrice; break;
                            case 4: price = p.CooperationUnitPrice; break;
                            case 5: price = p.MajorUnitPrice; break;
                            case 6: price = p.AgencyUnitPrice; break;
                            case 7:
                                price = lastPurchaseVal > 0
                                    ? lastPurchaseVal + p.UnitPriceSalesAmount
                                    : 0;
                                break;
                            case 8:
                                price = lastPurchaseVal > 0
                                    ? lastPurchaseVal + p.UnitPriceSalesPercent * lastPurchaseVal / 100
                                    : 0;
                                break;
                            default: price = 0; break;
                        }

                        // Prices are keyed by kind id, so a kind listed twice writes the same
                        // entry twice.
                        item.Prices[kind] = Adjust(price, q.AdjustPercent, q.Rounding);
                    }

                    // An item is dropped only when every requested price is zero or negative; when
                    // no kinds are chosen, nothing is hidden.
                    if (q.HidePriceless && q.Kinds.Count > 0
                        && item.Prices.Values.All(v => v <= 0)) continue;

                    result.Add(item);
                }

                return Sort(result, q);
            });
        }

        /// <summary>
        /// Prices of zero or below pass through untouched. A percent of 10 turns 1000 into 1000 *
        /// 110 / 100 = 1100. A rounding step above 1 rounds to the nearest multiple: with a step of
        /// 100, 1234 becomes 1200 and 1250 becomes 1300, since midpoints go away from zero. Any
        /// other step rounds to 2 or 0 decimals, depending on clsNumberDisplay.UseDecimals.
        /// </summary>
        private static decimal Adjust(decimal price, decimal percent, int rounding)
        {
            if (price <= 0) return price;
            if (percent != 0) price = price * (100 + percent) / 100;
            if (rounding > 1)
            {
                price = Math.Round(price / rounding, 0, MidpointRounding.AwayFromZero) * rounding;
            }
            else
            {
                price = Math.Round(price, clsNumberDisplay.UseDecimals
                    ? 2 : 0, MidpointRounding.AwayFromZero);
            }
            return price;
        }

        private static List<PriceListItem> Sort(List<PriceListItem> items, PriceListQuery q)
        {
            var persian = StringComparer.Create(CultureInfo.GetCultureInfo("fa-IR"), true);
            // Price sorting uses only the first requested kind; an item without that kind, or a
            // query with no kinds, sorts as 0.
            int firstKind = q.Kinds.Count > 0 ? q.Kinds[0] : 0;

            Func<PriceListItem, decimal> price = delegate(PriceListItem i)
            {
                return firstKind != 0 && i.Prices.ContainsKey(firstKind) ? i.Prices[firstKind] : 0;
            };

            // Every order except Name breaks ties by name with the Persian comparer; any unlisted
            // sort value falls back to name order.
            switch (q.Sort)
            {
                case PriceListSort.Code: return items.OrderBy(i => i.Code).ThenBy(i => i.Name, persian).ToList();
                case PriceListSort.Group: return items.OrderBy(i => i.GroupPath, persian).ThenBy(i => i.Name, persian).ToList();
                case PriceListSort.PriceLow: return items.OrderBy(price).ThenBy(i => i.Name, persian).ToList();
                case PriceListSort.PriceHigh: return items.OrderByDescending(price).ThenBy(i => i.Name, persian).ToList();
                case PriceListSort.StockHigh: return items.OrderByDescending(i => i.Stock).ThenBy(i => i.Name, persian).ToList();
                default: return items.OrderBy(i => i.Name, persian).ToList();
            }
        }

        /// <summary>آخرین قیمت واحد هر کالا به ترتیب نزولی تاریخ فاکتور (نوع: ۱ خرید، ۲ فروش)</summary>
        private static Dictionary<long, decimal> LastPrices(BellaVanRepositorydbmlDataContext db, byte invoiceType)
        {
            byte exist = (byte)ObvaVo.Windows.Enumaration.Recycle.Exist;
            // Loads all matching detail rows into memory, skipping recycled invoices. It then
            // takes, per product, the row with the latest invoice date, breaking ties by the
            // highest detail ID.
            return db.TblInvoiceDetails.Where(d => d.TblInvoice.Recycle == exist && d.TblInvoice.InvoiceType == invoiceType)
                .Select(d => new { d.ProductID, d.UnitPrice, d.TblInvoice.InvoiceDate, d.InvoiceDetailsID }).ToList()
                .GroupBy(l => l.ProductID)
                .ToDictionary(g => g.Key, g => g.OrderByDescending(l => l.InvoiceDate)
                    .ThenByDescending(l => l.InvoiceDetailsID).First().UnitPrice);
        }
    }
}
