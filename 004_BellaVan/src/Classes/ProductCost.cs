/*
 * Holds a product's cost figures under each inventory method and estimates the cost of selling a
 * quantity from them, without changing any stored layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaVan.Classes
{
    /// <summary>Cost figures of a product under the different inventory methods.</summary>
    public class ProductCost
    {
        public long ProductID { get; set; }
        public decimal StockQuantity { get; set; }
        public decimal WeightedAverage { get; set; }
        public decimal StockValue { get; set; }
        public decimal StockValueFifo { get; set; }
        public decimal StockValueLifo { get; set; }
        public decimal? LastPurchase { get; set; }
        public DateTime? LastPurchaseDate { get; set; }
        public decimal? Fifo { get; set; }
        public decimal? Lifo { get; set; }
        internal List<CostLayer> FifoLayers { get; set; }
        internal List<CostLayer> LifoLayers { get; set; }
        public bool HasPurchase { get { return LastPurchase != null; } }
        /// <summary>Calculates the cost amount of a sold quantity with the given inventory method.</summary>
        public decimal SaleCost(decimal dclQuantity, CostMethod method)
        {
            if (dclQuantity <= 0m) return 0m;
            if (method == CostMethod.WeightedAverage || method == CostMethod.SpecificIdentification)
                return dclQuantity * WeightedAverage;
            if (method == CostMethod.LastPurchase)
                return dclQuantity * (LastPurchase != null ? LastPurchase.Value : WeightedAverage);
            // LIFO walks its layers from last to first; missing layer lists count as empty.
            IEnumerable<CostLayer> layers = method == CostMethod.Lifo
                ? (LifoLayers ?? new List<CostLayer>()).AsEnumerable().Reverse()
                : (FifoLayers ?? new List<CostLayer>());
            decimal remaining = dclQuantity, cost = 0m;
            foreach (var l in layers)
            {
                if (remaining <= 0m) break;
                // Only Remaining is read, so repeated estimates give the same answer. Example:
                // FIFO layers 3@10 and 5@12 with 6 sold gives 30+36=66.
                decimal take = Math.Min(remaining, l.Remaining);
                cost += take * l.UnitCost;
                remaining -= take;
            }
            // Any quantity the layers cannot cover is priced at the weighted average.
            return cost + remaining * WeightedAverage;
        }
        public decimal SaleUnitCost(decimal dclQuantity, CostMethod method)
        {
            return dclQuantity <= 0m ? 0m : SaleCost(dclQuantity, method) / dclQuantity;
        }
    }
}
