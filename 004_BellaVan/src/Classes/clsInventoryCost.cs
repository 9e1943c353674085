using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>
    /// Product cost lookup. Rebuilds the cost layers from the movement ledger on demand.
    /// </summary>
    public static class clsInventoryCost
    {
        /// <summary>
        /// Cost picture for one product at one moment.
        /// A product with no movements gets an empty record rather than null.
        /// </summary>
        public static ProductCost Product(long lngProductID, DateTime? asOf = null, long lngExcludeInvoiceID = 0)
        {
            // Opens its own data context; code that already holds one uses the overload below so
            // every lookup shares it.
            return Db.Read(db => Product(db, lngProductID, asOf, lngExcludeInvoiceID));
        }

        public static ProductCost Product(BellaVanRepositorydbmlDataContext db,
                                          long lngProductID,
                                          DateTime? asOf = null,
                                          long lngExcludeInvoiceID = 0)
        {
            // lngExcludeInvoiceID of zero is the default and is passed through unchanged.
            var movements = clsCostOfGoods.QueryMovements(db, asOf, lngProductID, lngExcludeInvoiceID);
            return Build(lngProductID, movements, asOf);
        }

        /// <summary>Single weighted-average figure — the one most callers need.</summary>
        public static decimal WeightedAverage(long lngProductID,
                                              DateTime? asOf = null,
                                              long lngExcludeInvoiceID = 0)
        {
            return Product(lngProductID, asOf, lngExcludeInvoiceID).WeightedAverage;
        }

        /// <summary>
        /// What a sale of this quantity should be costed at under the given method.
        /// </summary>
        public static decimal SaleCost(long lngProductID,
                                       decimal dclQuantity,
                                       DateTime dtSaleDate,
                                       CostMethod method,
                                       long lngExcludeInvoiceID = 0)
        {
            return Product(lngProductID, dtSaleDate, lngExcludeInvoiceID).SaleCost(dclQuantity, method);
        }

        // --------------------------------------------------------------
        //  Whole-stock views
        // --------------------------------------------------------------

        /// <summary>
        /// Cost picture for every product that ever moved. Products with no movements never
        /// appear; their cost is zero. One query, no per-product round trips.
        /// </summary>
        public static Dictionary<long, ProductCost> AllProducts(DateTime? asOf = null)
        {
            return Db.Read(db => AllProducts(db, asOf));
        }

        public static Dictionary<long, ProductCost> AllProducts(BellaVanRepositorydbmlDataContext db,
                                                                DateTime? asOf = null)
        {
            var result = new Dictionary<long, ProductCost>();

            // Grouping happens in memory on one result list, so each product's movements keep the
            // order the query returned them in.
            var byProduct = clsCostOfGoods.QueryMovements(db, asOf).GroupBy(m => m.ProductID);
            foreach (var group in byProduct)
                result[group.Key] = Build(group.Key, group.ToList(), asOf);

            return result;
        }

        /// <summary>
        /// Inventory value under the given method, at each of the given cut-offs.
        /// One query up to the latest date serves them all; totals are rounded to whole units.
        /// </summary>
        public static decimal InventoryValue(DateTime asOf)
        {
            // Index 0 is the only cut-off, and no method is given, so this is the weighted-average
            // figure.
            return InventoryValues(asOf)[0];
        }

        public static decimal[] InventoryValues(params DateTime[] asOf)
        {
            return Db.Read(db => InventoryValues(db, asOf));
        }

        public static decimal[] InventoryValues(CostMethod method, params DateTime[] asOf)
        {
            return Db.Read(db => InventoryValues(db, method, asOf));
        }

        public static decimal[] InventoryValues(BellaVanRepositorydbmlDataContext db, params DateTime[] asOf)
        {
            return InventoryValues(db, CostMethod.WeightedAverage, asOf);
        }

        public static decimal[] InventoryValues(BellaVanRepositorydbmlDataContext db,
                                                CostMethod method, params DateTime[] asOf)
        {
            var result = new decimal[asOf.Length];
            // Max() would throw on an empty array, so no cut-offs returns an empty result without
            // touching the database.
            if (asOf.Length == 0) return result;

            // A fresh engine is built because the method varies per call; Build keeps its fixed
            // FIFO and LIFO engines.
            var engine = new CostOfGoodsEngine(method);
            // Movements are fetched once, up to the latest cut-off; each Snapshot then stops at
            // its own date. With three cut-offs, each product is snapshotted three times from one
            // list.
            var byProduct = clsCostOfGoods.QueryMovements(db, asOf.Max()).GroupBy(m => m.ProductID);
            foreach (var group in byProduct)
            {
                var movements = group.ToList();
                for (int i = 0; i < asOf.Length; i++)
                    result[i] += engine.Snapshot(movements, asOf[i]).StockValue;
            }

            // Rounding happens only after every product is summed. Three products worth 0.4 each
            // total 1.2 and round to 1, whereas rounding each first would give 0.
            for (int i = 0; i < result.Length; i++)
                result[i] = Math.Round(result[i], 0);
            return result;
        }

        // --------------------------------------------------------------
        //  Shared
        // --------------------------------------------------------------

        private static readonly CostOfGoodsEngine FifoEngine = new CostOfGoodsEngine(CostMethod.Fifo);
        /// <summary>
        /// Build reuses these two engines for every product it costs.
        /// </summary>
        private static readonly CostOfGoodsEngine LifoEngine = new CostOfGoodsEngine(CostMethod.Lifo);

        private static ProductCost Build(long lngProductID, List<CostMovement> movements, DateTime? asOf)
        {
            var cost = new ProductCost { ProductID = lngProductID };

            // "Last" follows the engine's movement order, not the query's. With no purchase,
            // LastPurchase and LastPurchaseDate keep their defaults.
            var lastPurchase = CostOfGoodsEngine.Order(movements)
                                                .LastOrDefault(m => m.Type == CostMovementType.Purchase);
            if (lastPurchase != null)
            {
                cost.LastPurchase     = lastPurchase.UnitPrice;
                cost.LastPurchaseDate = lastPurchase.Date;
            }

            var fifo = FifoEngine.Snapshot(movements, asOf);
            var lifo = LifoEngine.Snapshot(movements, asOf);

            // Quantity, weighted average and the average-cost value all come from the FIFO
            // snapshot; only the FIFO and LIFO valuations are taken from separate snapshots.
            cost.StockQuantity   = fifo.StockQuantity;
            cost.WeightedAverage = fifo.AverageCost;
            cost.StockValue      = fifo.AverageStockValue;
            cost.StockValueFifo  = fifo.StockValue;
            cost.StockValueLifo  = lifo.StockValue;

            // Only layers still holding stock — exhausted layers describe nothing current.
            cost.FifoLayers = fifo.Layers.Where(l => l.Remaining > 0).ToList();
            cost.LifoLayers = lifo.Layers.Where(l => l.Remaining > 0).ToList();

            // Either queue being empty means that end carries no meaningful cost.
            if (cost.FifoLayers.Count > 0) cost.Fifo = cost.FifoLayers[0].UnitCost;
            // FIFO's next cost is the first remaining layer, and LIFO's is the last one in the
            // list.
            if (cost.LifoLayers.Count > 0) cost.Lifo = cost.LifoLayers[cost.LifoLayers.Count - 1].UnitCost;

            return cost;
        }
    }
}
