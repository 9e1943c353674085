/*
 * Works out the cost of goods sold for each product by replaying its movements in date order
 * through a per-product state that can value stock by weighted average, last purchase price, FIFO,
 * LIFO or specific identification. Calculate groups movements by product, replays each group up to
 * the end date, then keeps only lines on or after the start date, so movements before the period
 * still build the opening stock. Sales beyond stock are costed at a provisional price and recorded
 * as a deficit; a later purchase or sale return covers it and moves the price difference onto the
 * original sale line. After each movement, Run checks the change in stock value against the
 * movement's own cost and records any gap as an adjustment line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaVan.Classes
{
    /// <summary>نتیجهٔ محاسبهٔ بهای تمام‌شده فروش در یک روش</summary>
    public class CostOfGoodsResult
    {
        /// <summary>
        /// Both lists start empty, so a result built from no movements has no lines and no
        /// products.
        /// </summary>
        public CostOfGoodsResult() { Lines = new List<CostSaleLine>(); Products = new List<CostProductSummary>(); }
        public List<CostSaleLine> Lines { get; private set; }
        public List<CostProductSummary> Products { get; private set; }
    }

    /// <summary>وضعیت موجودی یک کالا در روش ارزشیابی فعال</summary>
    public class CostSnapshot
    {
        /// <summary>
        /// Stock quantity net of any quantity sold or returned beyond stock, so it can be negative.
        /// </summary>
        public decimal StockQuantity { get; set; }
        public decimal StockValue { get; set; }
        /// <summary>ارزش موجودی به روش میانگین</summary>
        public decimal AverageStockValue { get; set; }
        public decimal AverageCost { get; set; }
        /// <summary>
        /// The state's own layer list, not a copy; changing it changes the layers the replay
        /// produced.
        /// </summary>
        public List<CostLayer> Layers { get; set; }
    }

    /// <summary>موتور محاسبهٔ بهای تمام‌شده فروش کالا به روش‌های مختلف ارزشیابی</summary>
    public class CostOfGoodsEngine
    {
        private readonly CostMethod _method;

        public CostOfGoodsEngine(CostMethod method)
        {
            _method = method;
        }

        /// <summary>مرتب‌سازی حرکات: تاریخ، ورودی‌ها پیش از خروجی‌ها، سپس فاکتور و ردیف</summary>
        public static IEnumerable<CostMovement> Order(IEnumerable<CostMovement> movements)
        {
            // Only the calendar date is compared, so times are ignored. On the same day, purchases
            // and sale returns come before sales and purchase returns, which lets a same-day
            // receipt cover a same-day sale instead of creating a shortage.
            return movements
                .OrderBy(m => m.Date.Date)
                .ThenBy(m => m.IsInflow ? 0 : 1)
                .ThenBy(m => m.InvoiceID)
                .ThenBy(m => m.InvoiceDetailsID);
        }

        /// <summary>بهای تمام‌شده فروش کالاها در یک بازهٔ تاریخ با یک روش</summary>
        public CostOfGoodsResult Calculate(IEnumerable<CostMovement> movements, DateTime? dtFrom, DateTime? dtTo)
        {
            var res = new CostOfGoodsResult();
            // Each product is replayed on its own; its state never sees another product's
            // movements.
            foreach (var grp in movements.GroupBy(m => m.ProductID))
            {
                // The replay stops at dtTo but ignores dtFrom, so earlier movements still build
                // the opening layers and averages.
                var state = Run(grp, dtTo);
                var ps = new CostProductSummary { ProductID = grp.Key };
                foreach (var line in state.Lines)
                {
                    // Lines dated before the period are dropped only after the replay, so they
                    // still affected the stock values used later.
                    if (dtFrom != null && line.Movement.Date.Date < dtFrom.Value.Date) continue;
                    res.Lines.Add(line);
                    // Sale returns have negative quantity and amounts, and adjustment lines have
                    // zero quantity, so these sums come out net of returns.
                    ps.SaleQuantity += line.Quantity;
                    ps.SalesAmount += line.SalesAmount;
                    ps.InvoiceDiscount += line.InvoiceDiscount;
                    ps.CostAmount += line.CostAmount;
                    // Adjustment amounts stay inside CostAmount as well; this field only shows how
                    // much of it came from adjustments.
                    if (line.IsAdjustment) ps.AdjustmentAmount += line.CostAmount;
                    ps.ShortageQuantity += line.ShortageQuantity;
                }
                // Purchase totals come straight from the movements rather than the replay, so they
                // include rows with zero or negative quantity that Run skips.
                foreach (var m in grp)
                {
                    if (dtFrom != null && m.Date.Date < dtFrom.Value.Date) continue;
                    if (dtTo != null && m.Date.Date > dtTo.Value.Date) continue;
                    if (m.Type == CostMovementType.Purchase) { ps.PurchaseQuantity += m.Quantity; ps.PurchaseAmount += m.Amount; }
                    else if (m.Type == CostMovementType.PurchaseReturn) { ps.PurchaseQuantity -= m.Quantity; ps.PurchaseAmount -= m.Amount; }
                }
                // End figures come from the state at dtTo; they are not limited to the period.
                ps.EndQuantity = state.StockQuantity;
                ps.EndValue = state.StockValue;
                ps.AverageCost = state.AverageCost;
                res.Products.Add(ps);
            }
            return res;
        }

        /// <summary>لایه‌های موجودی پایان دوره به روش تعیین‌شده</summary>
        public List<CostLayer> Layers(IEnumerable<CostMovement> productMovements, DateTime? dtTo)
        {
            // Layer Remaining values show what is left at dtTo. Under weighted average and last
            // purchase, layers always hold zero remaining.
            return Run(productMovements, dtTo).Layers;
        }

        /// <summary>خط تسویهٔ یک فروش با توجه به حرکات قبلی کالا</summary>
        public CostSaleLine SaleCost(IEnumerable<CostMovement> productMovements, CostMovement sale)
        {
            if (sale == null) return null;
            // The sale is added to a copy of the movements, so the caller's collection is not
            // changed, and the whole history is replayed without a date limit.
            var all = new List<CostMovement>(productMovements) { sale };
            // The match is by reference, so the exact object passed as sale must be used. The
            // result is null when Run skips the sale, for example when its quantity is zero or
            // negative.
            var line = Run(all, null).Lines.FirstOrDefault(l => !l.IsAdjustment && l.Movement == sale);
            return line;
        }

        /// <summary>موجودی تا تاریخ تعیین‌شده به روش تعیین‌شده</summary>
        public CostSnapshot Snapshot(IEnumerable<CostMovement> productMovements, DateTime? dtTo)
        {
            var state = Run(productMovements, dtTo);
            // AverageStockValue is filled whatever the method, because the average pool is kept
            // alongside the layers.
            return new CostSnapshot { StockQuantity = state.StockQuantity, StockValue = state.StockValue, AverageStockValue = state.AverageStockValue,
                                      AverageCost = state.AverageCost, Layers = state.Layers };
        }

        /// <summary>حداقل اختلاف ریالی که برای آن ردیف تعدیل موجودی ثبت می‌شود</summary>
        private const decimal AdjustmentTolerance = 0.005m;

        private ProductState Run(IEnumerable<CostMovement> productMovements, DateTime? dtTo)
        {
            // An existing List is used as is and not copied; Order still gives a new sequence, so
            // the list itself is not reordered.
            var list = productMovements as List<CostMovement> ?? productMovements.ToList();
            var st = new ProductState(_method);
            foreach (var m in Order(list))
            {
                // Movements are sorted by date, so the first one past dtTo ends the loop.
                if (dtTo != null && m.Date.Date > dtTo.Value.Date) break;
                // Rows with zero or negative quantity have no effect on stock and produce no line.
                if (m.Quantity <= 0m) continue;

                // The value is taken before the movement so its expected effect can be checked
                // afterwards.
                decimal before = st.StockValue;
                // Starts a new true-up total, so AddAdjustment only sees corrections caused by
                // this movement.
                st.BeginMovement();

                decimal cost;
                switch (m.Type)
                {
                    case CostMovementType.Purchase:
                        st.Purchase(m);
                        // The expected change in stock value for each movement type: purchases add
                        // their amount, purchase returns remove theirs, and sales remove the cost
                        // they were charged. A sale return's CostAmount is negative, so negating
                        // it adds the restored cost.
                        cost = m.Amount;
                        break;
                    case CostMovementType.PurchaseReturn:
                        st.PurchaseReturn(m);
                        cost = -m.Amount;
                        break;
                    case CostMovementType.Sale:
                        cost = -st.Sale(m).CostAmount;
                        break;
                    default:
                        cost = -st.SaleReturn(m).CostAmount;
                        break;
                }
                // Example under the average method: 5 units are sold with no stock at a
                // provisional 100, giving a stock value of -500. A purchase of 3 at 120 then
                // covers 3 of them, and the stock value becomes -200. Expected value is
                // -500+360=-140, so diff=60. This equals the 60 added to the sale's
                // LaterAdjustment, and it is recorded as an adjustment line.
                decimal diff = before + cost - st.StockValue;
                // Gaps below the tolerance are ignored, so rounding noise from unit-price division
                // does not create rows.
                if (Math.Abs(diff) >= AdjustmentTolerance) st.AddAdjustment(m, diff);
            }
            return st;
        }

        /// <summary>
        /// Holds every running total for one product during a replay. Its methods must be called in
        /// movement order, with BeginMovement before each one.
        /// </summary>
        private class ProductState
        {
            /// <summary>
            /// Part of a shortage still waiting to be covered. Line is the sale to true up, or null
            /// when the shortage came from a purchase return.
            /// </summary>
            private class DeficitChunk { public decimal Quantity, UnitCost; public CostSaleLine Line; }
            private readonly CostMethod _method;
            /// <summary>
            /// Shortages are covered in the order they arose.
            /// </summary>
            private readonly Queue<DeficitChunk> _deficits = new Queue<DeficitChunk>();
            /// <summary>
            /// Every receipt adds a layer. Remaining is tracked only for FIFO, LIFO and specific
            /// identification; for pool methods it is zero.
            /// </summary>
            public readonly List<CostLayer> Layers = new List<CostLayer>();
            /// <summary>
            /// LIFO only: indexes of layers that still have stock, oldest first, so the last entry
            /// is the newest open layer.
            /// </summary>
            private readonly List<int> _open = new List<int>();
            /// <summary>
            /// Maps a receipt row's detail ID to its layer. Only the first layer for each ID is
            /// stored.
            /// </summary>
            private readonly Dictionary<long, CostLayer> _byDetail = new Dictionary<long, CostLayer>();
            public readonly List<CostSaleLine> Lines = new List<CostSaleLine>();

            /// <summary>
            /// These methods price sales from the running pool instead of from layers.
            /// </summary>
            private bool PoolBased { get { return _method == CostMethod.WeightedAverage || _method == CostMethod.LastPurchase; } }

            // مجموع مقادیر و ارزش باقیمانده
            private decimal _poolQty, _poolValue;
            // آخرین میانگین رسیده به صفر و جمع چرخهٔ فعلی — برای پایه قرار دادن فروش در همان نقطه
            private decimal? _lastAverage;
            /// <summary>
            /// Purchases taken in while the pool was empty. AverageCost falls back to their average
            /// when deficits absorbed all of them.
            /// </summary>
            private decimal _cycleQty, _cycleAmount;
            /// <summary>
            /// Running totals of the deficit queue: quantity, and value at the provisional prices.
            /// </summary>
            private decimal _deficit, _deficitValue;
            /// <summary>
            /// Value of the remaining layer quantities, kept up to date on every change so FIFO and
            /// LIFO stock value needs no recount.
            /// </summary>
            private decimal _layersValue;
            // تعدیل بهای فروش‌های بدون موجودی در حرکت جاری
            private decimal _movementTrueUp;
            /// <summary>
            /// Cost per unit of the latest sale, used to price sale returns that have no matched
            /// source layer.
            /// </summary>
            private decimal? _lastSaleUnitCost;
            private decimal? _lastPurchasePrice;

            public ProductState(CostMethod method) { _method = method; }

            public void BeginMovement() { _movementTrueUp = 0m; }

            /// <summary>ثبت کسری موجودی به بهای مرجع تا با رسیدن خرید یا برگشت از فروش بعدی تعدیل شود</summary>
            private void AddDeficit(decimal dclQty, decimal dclUnitCost, CostSaleLine line)
            {
                // The value is added at the provisional price; CoverDeficit later removes it at
                // that same price, so the totals stay in step with the queue.
                _deficits.Enqueue(new DeficitChunk { Quantity = dclQty, UnitCost = dclUnitCost, Line = line });
                _deficit += dclQty;
                _deficitValue += dclQty * dclUnitCost;
            }

            /// <summary>پوشاندن کسری با رسیدن خرید یا برگشت از فروش: فروش‌های قبلی به نرخ تازه تعدیل می‌شوند و مقدار پوشانده‌شده برگردانده می‌شود</summary>
            private decimal CoverDeficit(decimal dclQty, decimal dclUnitCost)
            {
                decimal covered = 0m;
                // Stops when the incoming quantity is used up or no shortage is left; any surplus
                // goes to stock in Receive.
                while (dclQty > 0m && _deficits.Count > 0)
                {
                    var d = _deficits.Peek();
                    decimal q = Math.Min(dclQty, d.Quantity);
                    // Example: a chunk of 5 at 100 covered by 3 at 120 gives diff=3×20=60, and 2
                    // units at 100 stay queued.
                    decimal diff = q * (dclUnitCost - d.UnitCost);
                    // Chunks from purchase returns have no line, so their difference only shows
                    // through the adjustment line.
                    if (d.Line != null) d.Line.LaterAdjustment += diff;
                    // Lets AddAdjustment tell whether this movement's whole value gap came from
                    // correcting earlier shortages.
                    _movementTrueUp += diff;
                    d.Quantity -= q;
                    _deficit -= q;
                    _deficitValue -= q * d.UnitCost;
                    dclQty -= q;
                    covered += q;
                    // A chunk leaves the queue only once it is fully covered; a partly covered
                    // chunk stays at the front.
                    if (d.Quantity <= 0m) _deficits.Dequeue();
                }
                // Sets both totals to exactly zero once no chunk is left, so they agree with the
                // empty queue.
                if (_deficits.Count == 0) { _deficit = 0m; _deficitValue = 0m; }
                return covered;
            }

            /// <summary>ردیف تعدیل ارزش موجودی</summary>
            public void AddAdjustment(CostMovement m, decimal dclAmount)
            {
                // The document number is added to the basis text only when it is positive.
                string doc = m.DocumentNumber > 0 ? " ش " + m.DocumentNumber.ToString() : "";
                string basis;
                // The basis text depends on the movement type. For purchases and sale returns, a
                // gap that matches this movement's true-up within the tolerance is labelled as
                // correcting earlier uncovered sales. Last purchase revaluations get their own
                // label, and everything else gets a general label.
                if (m.Type == CostMovementType.PurchaseReturn)
                    basis = "اختلاف فی برگشت از خرید" + doc + " با بهای موجودی";
                else if (m.Type == CostMovementType.Sale)
                    basis = "اختلاف ارزش موجودی در فروش" + doc;
                else if (_movementTrueUp != 0m && Math.Abs(dclAmount - _movementTrueUp) < AdjustmentTolerance)
                    basis = "اصلاح بهای فروشِ بدون موجودی با " + (m.Type == CostMovementType.Purchase ? "خرید" : "برگشت از فروش") + doc;
                else if (_method == CostMethod.LastPurchase)
                    basis = "تجدید ارزش موجودی به آخرین قیمت خرید" + (_movementTrueUp != 0m ? " و اصلاح بهای فروشِ بدون موجودی" : "") + (doc.Length > 0 ? " (سند" + doc + ")" : "");
                else basis = "تعدیل بهای موجودی" + doc;
                // Quantity stays zero, so summaries can add this line's CostAmount without
                // changing sale quantity.
                Lines.Add(new CostSaleLine { Movement = m, IsAdjustment = true, CostAmount = dclAmount, CostBasis = basis });
            }

            /// <summary>
            /// The deficit is subtracted, so selling more than is held gives a negative quantity.
            /// </summary>
            public decimal StockQuantity { get { return (PoolBased ? _poolQty : Layers.Sum(l => l.Remaining)) - _deficit; } }

            /// <summary>ارزش موجودی به روش میانگین، پس از کسر ارزش کسری</summary>
            public decimal AverageStockValue { get { return _poolValue - _deficitValue; } }

            public decimal StockValue
            {
                get
                {
                    decimal value;
                    // Specific identification is valued from the pool, whose value drops by the
                    // actual layer cost for sourced sales. Last purchase values the pool quantity
                    // at the latest purchase price. FIFO and LIFO use the remaining layer value.
                    if (_method == CostMethod.WeightedAverage || _method == CostMethod.SpecificIdentification)
                        value = _poolValue;
                    else if (_method == CostMethod.LastPurchase)
                        value = _poolQty * (_lastPurchasePrice != null ? _lastPurchasePrice.Value : AverageCost);
                    else
                        value = _layersValue; // در FIFO و LIFO ارزش مانده‌ی لایه‌ها ملاک است
                    // Provisional value of unfilled shortages is subtracted, matching the negative
                    // quantity.
                    return value - _deficitValue;
                }
            }

            public decimal AverageCost
            {
                get
                {
                    // Gives the live average while stock is held.
                    if (_poolQty > 0m) return _poolValue / _poolQty;
                    // With no pool, the average of purchases received since stock ran out is used;
                    // this matters when those purchases all went to covering shortages.
                    if (_cycleQty > 0m) return _cycleAmount / _cycleQty;
                    // Otherwise the average at the moment stock last ran out is used, or zero if
                    // the product never had stock.
                    return _lastAverage != null ? _lastAverage.Value : 0m;
                }
            }

            /// <summary>برداشت از مانده به میانگین جاری؛ برداشت کل مانده تمام ارزش آن را برمی‌دارد</summary>
            private decimal TakeFromPool(decimal dclQty, out decimal dclTaken)
            {
                dclTaken = 0m;
                if (_poolQty <= 0m || dclQty <= 0m) return 0m;
                // Example: 10 units worth 1050 give avg=105. Taking 4 costs 420; taking all 10
                // takes the full 1050, so no remainder is left behind.
                decimal avg = _poolValue / _poolQty;
                dclTaken = Math.Min(dclQty, _poolQty);
                decimal value = dclTaken == _poolQty ? _poolValue : dclTaken * avg;
                _poolQty -= dclTaken;
                _poolValue -= value;
                // Emptying the pool stores the last average and starts a new cycle.
                if (_poolQty <= 0m)
                {
                    _poolQty = 0m; _poolValue = 0m; _lastAverage = avg;
                    _cycleQty = 0m; _cycleAmount = 0m;
                }
                return value;
            }
            /// <summary>کاستن از مانده به بهای مشخص (برای فروش روش شناسایی ویژه که به لایهٔ منبع گره خورده)</summary>
            private void RemoveFromPool(decimal dclQty, decimal dclValue)
            {
                if (_poolQty <= 0m || dclQty <= 0m) return;
                // Unlike TakeFromPool, the value removed is the given layer cost, not the average,
                // so the average of what is left can shift.
                decimal avg = _poolValue / _poolQty;
                _poolQty -= dclQty;
                _poolValue -= dclValue;
                if (_poolQty <= 0m)
                {
                    _poolQty = 0m; _poolValue = 0m; _lastAverage = avg;
                    _cycleQty = 0m; _cycleAmount = 0m;
                }
            }

            public void Purchase(CostMovement m)
            {
                // Recorded before Receive, so the current purchase also sets the last purchase
                // price.
                _lastPurchasePrice = m.UnitPrice;
                Receive(m, m.UnitPrice, true);
            }

            public CostSaleLine SaleReturn(CostMovement m)
            {
                CostLayer sourceLayer = null;
                // A return is tied to a layer only under specific identification, and only when
                // its source detail ID is known.
                if (_method == CostMethod.SpecificIdentification && m.SourceInvoiceDetailsID != null)
                    _byDetail.TryGetValue(m.SourceInvoiceDetailsID.Value, out sourceLayer);
                // Price order: the source layer's cost, then the latest sale's unit cost, then the
                // current average.
                decimal unitCost = sourceLayer != null ? sourceLayer.UnitCost :
                                   _lastSaleUnitCost != null ? _lastSaleUnitCost.Value :
                                   AverageCost;
                // Receive first covers any shortage, then restores the source layer before
                // creating a new layer.
                Receive(m, unitCost, false, sourceLayer);
                var line = new CostSaleLine
                {
                    Movement = m,
                    Quantity = -m.Quantity,
                    SalesAmount = -m.Amount,
                    InvoiceDiscount = -m.InvoiceDiscount,
                    CostAmount = -m.Quantity * unitCost,
                    CostBasis = sourceLayer != null ? "برگشت به خرید ش " + sourceLayer.DocumentNumber :
                                _lastSaleUnitCost != null ? "بهای آخرین فروش" :
                                "میانگین موزون",
                    SourceNotUsed = m.SourceInvoiceDetailsID != null && sourceLayer == null
                };
                Lines.Add(line);
                return line;
            }

            public void PurchaseReturn(CostMovement m)
            {
                // Quantity of the return not yet matched to stock; whatever is still unmatched at
                // the end becomes a deficit.
                decimal alreadyCosted = m.Quantity;
                decimal returnUnitPrice = m.UnitPrice;

                // چیزی که هنوز در موجودی هست بلافاصله برمی‌گردد
                decimal remaining = ReturnFromPool(m.Quantity, returnUnitPrice);
                if (PoolBased) alreadyCosted -= remaining;
                else
                {
                    // FIFO has nothing left before _head. LIFO can leave older layers partly used,
                    // so its scan starts from the first layer.
                    int start = _method == CostMethod.Lifo ? 0 : _head;
                    // Layers are scanned from newest to oldest. The first pass takes only purchase
                    // layers at the same unit price as the return, and the second pass takes any
                    // layer with stock left.
                    for (int pass = 0; pass < 2 && alreadyCosted > 0m; pass++)
                        for (int i = Layers.Count - 1; i >= start && alreadyCosted > 0m; i--)
                        {
                            var l = Layers[i];
                            if (l.Remaining <= 0m) continue;
                            if (pass == 0 && (!l.IsPurchase || l.UnitCost != returnUnitPrice)) continue;
                            decimal x = Math.Min(alreadyCosted, l.Remaining);
                            l.Remaining -= x;
                            _layersValue -= x * l.UnitCost;
                            alreadyCosted -= x;
                        }
                }
                // بقیه در موجودی نیست و به کسری موجودی وارد می‌شود
                if (alreadyCosted > 0m) AddDeficit(alreadyCosted, returnUnitPrice, null);
            }

            private decimal ReturnFromPool(decimal dclQty, decimal dclUnitPrice)
            {
                // Example: a pool of 10 worth 1000 returning 4 at 300 would remove 1200. That is
                // not less than the pool value, so the average is used instead: 4×100=400.
                if (_poolQty <= 0m || dclQty <= 0m) return 0m;
                decimal avg = _poolValue / _poolQty;
                decimal taken = Math.Min(dclQty, _poolQty);
                decimal value = taken * dclUnitPrice;
                // پس از برگشت کل موجودی، کل ارزش موجودی برمی‌گردد، نه به قیمت برگشت
                if (taken == _poolQty) value = _poolValue;
                else if (value >= _poolValue) value = taken * avg;
                _poolQty -= taken;
                _poolValue -= value;
                if (_poolQty <= 0m)
                {
                    _poolQty = 0m; _poolValue = 0m; _lastAverage = avg;
                    _cycleQty = 0m; _cycleAmount = 0m;
                }
                return taken;
            }

            private void Receive(CostMovement m, decimal dclUnitCost, bool bolPurchase, CostLayer restoreInto = null)
            {
                decimal remaining = m.Quantity;
                // Counts toward the new cycle only while no pool is held. A purchase fully used to
                // cover shortages leaves the pool at zero, so the next purchase also counts.
                if (bolPurchase && _poolQty == 0m)
                {
                    _cycleQty += m.Quantity;
                    _cycleAmount += m.Quantity * dclUnitCost;
                }
                // Earlier shortages are covered first, at this receipt's price, and only the rest
                // enters stock.
                remaining -= CoverDeficit(remaining, dclUnitCost);
                // The pool is updated for every method, so AverageCost and AverageStockValue are
                // always available.
                _poolQty += remaining;
                _poolValue += remaining * dclUnitCost;
                if (restoreInto != null)
                {
                    // برگشت به همان لایه‌ای بازمی‌گردد که فروش از آن برداشت شده بود
                    decimal backed = Math.Min(remaining, Math.Max(restoreInto.Quantity - restoreInto.Remaining, 0m));
                    // Only quantity already taken from the source layer can go back into it. _head
                    // is moved back so FIFO scans reach the refilled layer again.
                    if (backed > 0m) { restoreInto.Remaining += backed; _layersValue += backed * restoreInto.UnitCost; remaining -= backed; _head = Math.Min(_head, Layers.IndexOf(restoreInto)); }
                    if (remaining <= 0m) return;
                }
                // Quantity records the full movement while Remaining holds only what did not go to
                // shortages or the source layer.
                var layer = new CostLayer
                {
                    InvoiceDetailsID = m.InvoiceDetailsID, Date = m.Date, DocumentNumber = m.DocumentNumber, CustomerName = m.CustomerName,
                    IsPurchase = bolPurchase, UnitCost = dclUnitCost, Quantity = m.Quantity, Remaining = PoolBased ? 0m : remaining
                };
                Layers.Add(layer);
                // Pool-method layers have zero remaining, so they add nothing here.
                _layersValue += layer.Remaining * layer.UnitCost;
                // Only layers with stock are opened for LIFO; layers used up entirely by shortages
                // are never taken from.
                if (_method == CostMethod.Lifo && layer.Remaining > 0m) _open.Add(Layers.Count - 1);
                // The first layer for a detail ID wins, so later rows with the same ID cannot be
                // found as a source.
                if (_method == CostMethod.SpecificIdentification && !_byDetail.ContainsKey(m.InvoiceDetailsID))
                    _byDetail.Add(m.InvoiceDetailsID, layer);
            }

            /// <summary>تسویهٔ یک فروش به روش تعیین‌شده؛ برای فروش مازاد بر موجودی بهای پایهٔ موقت به کار می‌رود تا با ورود بعدی اصلاح شود</summary>
            public CostSaleLine Sale(CostMovement m)
            {
                var line = new CostSaleLine
                {
                    Movement = m, Quantity = m.Quantity, SalesAmount = m.Amount, InvoiceDiscount = m.InvoiceDiscount
                };
                decimal remaining = m.Quantity;
                decimal cost = 0m;
                var basis = new List<string>();
                // Taken before any stock is removed, so the fallback reflects the state before
                // this sale.
                decimal fallbackPrice = _lastPurchasePrice != null ? _lastPurchasePrice.Value : AverageCost;

                bool specificLayerFlow = _method == CostMethod.SpecificIdentification;
                // Takes from the named source layer first, at that layer's cost, and only up to
                // what it still holds.
                if (specificLayerFlow && m.SourceInvoiceDetailsID != null)
                {
                    CostLayer owner;
                    if (_byDetail.TryGetValue(m.SourceInvoiceDetailsID.Value, out owner) && owner.Remaining > 0m)
                    {
                        decimal take = Math.Min(remaining, owner.Remaining);
                        owner.Remaining -= take;
                        cost += take * owner.UnitCost;
                        remaining -= take;
                        // The pool is reduced by the same quantity at the layer's cost, keeping
                        // the pool in line with the layers.
                        RemoveFromPool(take, take * owner.UnitCost);
                        basis.Add("خرید ش " + owner.DocumentNumber);
                    }
                    else line.SourceNotUsed = true;
                }

                decimal taken;
                // Specific identification takes only what its source did not cover. Other methods
                // take the whole quantity so the average pool stays current; for FIFO and LIFO,
                // the pool value returned here is not used as the cost.
                decimal avgValue = TakeFromPool(specificLayerFlow ? remaining : m.Quantity, out taken);
                if (PoolBased || specificLayerFlow)
                {
                    if (taken > 0m)
                    {
                        // Last purchase charges the latest purchase price, not the average of what
                        // leaves the pool, so the pool value can drift from the stock value. Run
                        // turns that gap into an adjustment line.
                        if (_method == CostMethod.LastPurchase) { cost += taken * fallbackPrice; basis.Add("آخرین قیمت خرید"); }
                        else { cost += avgValue; basis.Add("میانگین موزون"); }
                        remaining -= taken;
                        if (specificLayerFlow)
                        {
                            // مانده‌ی لایه‌ها هم به همان مقدار کاسته می‌شود
                            decimal unused = taken;
                            // The quantity already charged at average also leaves the oldest
                            // layers, so layer remainders match the pool; the cost from that
                            // removal is thrown away.
                            decimal sink; TakeOldest(ref unused, out sink);
                        }
                    }
                }
                else
                {
                    decimal fCost;
                    // The layer method gives the cost of whatever layers could supply; any
                    // quantity they could not cover stays in remaining.
                    bool fifo = _method == CostMethod.Lifo ? TakeNewest(ref remaining, out fCost) : TakeOldest(ref remaining, out fCost);
                    cost += fCost;
                    if (fifo) basis.Add(_method == CostMethod.Lifo ? "LIFO" : "FIFO");
                }
                // Quantity beyond stock is charged at a provisional price and queued, so a later
                // receipt can true it up.
                if (remaining > 0m) // فروش بدون موجودی
                {
                    bool useLast = _method == CostMethod.LastPurchase;
                    decimal p = useLast ? fallbackPrice : AverageCost;
                    string txt = useLast ? "آخرین قیمت خرید" : "آخرین میانگین موزون";
                    // With no usable reference price, the unit sale price is used, which makes
                    // profit zero until a purchase corrects it.
                    if (p <= 0m)
                    {
                        p = m.UnitPrice; line.NoCostBasis = true; txt = "کالا خرید ندارد: بها برابر مبلغ فروش (سود صفر تا ثبت خرید)";
                    }
                    cost += remaining * p;
                    // The deficit is linked to this line, so CoverDeficit can add the later price
                    // difference to LaterAdjustment.
                    AddDeficit(remaining, p, line);
                    line.ShortageQuantity = remaining;
                    basis.Add(txt + " (موجودی منفی: " + remaining.ToString("0.##") + ")");
                }
                line.CostAmount = cost;
                line.CostBasis = string.Join(" + ", basis);
                // Run skips rows with zero or negative quantity, so this division always has a
                // positive quantity.
                _lastSaleUnitCost = cost / m.Quantity;
                Lines.Add(line);
                return line;
            }

            /// <summary>
            /// Index of the first layer that may still hold stock. TakeOldest moves it forward, and
            /// a sale return into an earlier layer moves it back.
            /// </summary>
            private int _head;
            /// <summary>برداشت روش FIFO از ابتدای لایه‌های باقی‌مانده</summary>
            private bool TakeOldest(ref decimal dclRemaining, out decimal dclCost)
            {
                dclCost = 0m;
                bool used = false;
                while (_head < Layers.Count && Layers[_head].Remaining <= 0m) _head++;
                // Layers are drained in order of receipt; empty layers are skipped.
                for (int i = _head; i < Layers.Count && dclRemaining > 0m; i++)
                {
                    var l = Layers[i];
                    if (l.Remaining <= 0m) { continue; }
                    decimal take = Math.Min(dclRemaining, l.Remaining);
                    l.Remaining -= take;
                    _layersValue -= take * l.UnitCost;
                    dclCost += take * l.UnitCost;
                    dclRemaining -= take;
                    used = true;
                }
                while (_head < Layers.Count && Layers[_head].Remaining <= 0m) _head++;
                // True when at least one layer supplied quantity; Sale adds the FIFO basis label
                // only in that case.
                return used;
            }

            /// <summary>برداشت روش LIFO از آخرین لایه‌های بازمانده</summary>
            private bool TakeNewest(ref decimal dclRemaining, out decimal dclCost)
            {
                dclCost = 0m;
                bool used = false;
                // Always takes from the newest open layer first; a receipt added later becomes the
                // new top.
                while (_open.Count > 0 && dclRemaining > 0m)
                {
                    var l = Layers[_open[_open.Count - 1]];
                    if (l.Remaining > 0m)
                    {
                        decimal take = Math.Min(dclRemaining, l.Remaining);
                        l.Remaining -= take;
                        _layersValue -= take * l.UnitCost;
                        dclCost += take * l.UnitCost;
                        dclRemaining -= take;
                        used = true;
                    }
                    // A layer is dropped from _open once emptied, including any emptied earlier by
                    // a purchase return.
                    if (l.Remaining <= 0m) _open.RemoveAt(_open.Count - 1);
                }
                return used;
            }
        }
    }
}
