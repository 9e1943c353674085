/*
 * Lets the draft-recovery service store unsaved new orders as XML and restore them later.
 * SaveDraft writes one o element per qualifying order, skipping the order currently being
 * committed, and carries over any draft that has not been applied yet. LoadDraft merges incoming
 * state into _draftPending until the product catalog has loaded; DraftCatalogReady then applies it
 * once. ApplyDraft rebuilds orders against the live product list, drops lines whose product is
 * gone, and puts each order into an untouched tab or a new one.
 */
using System;
using System.Linq;
using BellaVan.Classes;

namespace BellaVan.TouchPos
{
    public partial class frmTouchPos : IDraftForm
    {
        /// <summary>
        /// Returns the live window, restoring it from minimized. Otherwise it opens one in new mode
        /// after the permission check. Null means access was refused.
        /// </summary>
        internal static frmTouchPos OpenForDraft()
        {
            if (_instance != null && !_instance.IsDisposed)
            {
                if (_instance.WindowState == System.Windows.Forms.FormWindowState.Minimized)
                    _instance.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                _instance.Activate();
                return _instance;
            }

            // Reached only when no live window exists; ShowOrActivate then stores the new form in
            // _instance.
            if (!clsAccess.Demand("inv.sale.new", null)) return null;
            ShowOrActivate(PosMode.New);
            return _instance;
        }

        /// <summary>
        /// Orders worth keeping are new-mode orders with at least one line. The order SaveOrder is
        /// handing to the service is excluded, so the draft does not also hold the invoice being
        /// committed.
        /// </summary>
        private System.Collections.Generic.IEnumerable<PosOrder> DraftOrders()
        {
            return _orders.Where(o => !ReferenceEquals(o, _draftSaving)
                && o.Mode == PosMode.New && o.Lines.Count > 0);
        }

        string IDraftForm.SaveDraft()
        {
            var root = new System.Xml.Linq.XElement("pos");
            foreach (var o in DraftOrders().ToList()) { root.Add(OrderXml(o)); }

            // A draft that arrived before the catalog loaded has not become orders yet. Its o
            // elements are copied across unchanged so the next save does not lose them.
            if (_draftPending != null)
                root.Add(System.Xml.Linq.XElement.Parse(_draftPending).Elements("o"));
            // Null when there is nothing to keep: no qualifying orders and no pending draft.
            return root.HasElements ? root.ToString(System.Xml.Linq.SaveOptions.DisableFormatting) : null;
        }

        /// <summary>
        /// Optional attributes are passed as null, which XElement skips, so a missing customer
        /// name, mobile, table or takeaway leaves no attribute. Decimals use the invariant culture
        /// so ApplyDraft parses them the same way under any locale.
        /// </summary>
        private static System.Xml.Linq.XElement OrderXml(PosOrder o)
        {
            var element = new System.Xml.Linq.XElement("o",
                new System.Xml.Linq.XAttribute("customer", o.CustomerId),
                o.CustomerName != null ? new System.Xml.Linq.XAttribute("customerName", DraftValue.Safe(o.CustomerName)) : null,
                o.Mobile != null ? new System.Xml.Linq.XAttribute("mobile", DraftValue.Safe(o.Mobile)) : null,
                o.TableNumber.HasValue ? new System.Xml.Linq.XAttribute("table", o.TableNumber.Value) : null,
                o.Takeaway ? new System.Xml.Linq.XAttribute("takeaway", 1) : null,
                new System.Xml.Linq.XAttribute("discount", o.Discount.ToString(Inv)));
            // Each line stores the price it had when saved, and ApplyDraft restores that price
            // rather than the current catalog price.
            foreach (var l in o.Lines)
                element.Add(new System.Xml.Linq.XElement("l",
                    new System.Xml.Linq.XAttribute("id", l.Product.Id),
                    new System.Xml.Linq.XAttribute("name", DraftValue.Safe(l.Product.Name ?? "")),
                    new System.Xml.Linq.XAttribute("price", l.Product.Price.ToString(Inv)),
                    new System.Xml.Linq.XAttribute("qty", l.Quantity.ToString(Inv)),
                    new System.Xml.Linq.XAttribute("dpu", l.DiscountPerUnit.ToString(Inv)),
                    new System.Xml.Linq.XAttribute("dp", l.DiscountPercent.ToString(Inv))));
            return element;
        }

        /// <summary>
        /// Can be called more than once before the catalog is ready.
        /// </summary>
        void IDraftForm.LoadDraft(string state)
        {
            // Product ids cannot be resolved before the catalog loads. The state is therefore
            // merged into _draftPending, with the o elements from every call appended under one
            // pos root.
            if (!_catalogReady)
            {
                var root = _draftPending == null ? new System.Xml.Linq.XElement("pos")
                    : System.Xml.Linq.XElement.Parse(_draftPending);
                root.Add(System.Xml.Linq.XElement.Parse(state).Elements("o"));
                _draftPending = root.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
                return;
            }
            ApplyDraft(state);
        }

        /// <summary>
        /// Runs from OnCatalogLoaded once _products is filled. The pending text is cleared before
        /// it is applied; otherwise SaveDraft would write the restored orders again alongside their
        /// pending copy.
        /// </summary>
        private void DraftCatalogReady()
        {
            _catalogReady = true;
            if (_draftPending == null) return;
            var pending = _draftPending;
            _draftPending = null;
            ApplyDraft(pending);
        }

        private void ApplyDraft(string state)
        {
            // Counts saved lines whose product id no longer exists in the catalog. The total is
            // reported in a single toast.
            int lost = 0;
            PosOrder recovered = null;
            foreach (var element in System.Xml.Linq.XElement.Parse(state).Elements("o"))
            {
                // Provisional sequence number, replaced by the blank tab's number when that tab is
                // reused.
                var o = new PosOrder { Sequence = NextSequence() };
                // The (long) and decimal reads need customer, discount, id, price, qty, dpu and dp
                // to be present. The string and nullable casts give null for a missing attribute.
                o.CustomerId = (long)element.Attribute("customer");
                o.CustomerName = (string)element.Attribute("customerName");
                o.Mobile = (string)element.Attribute("mobile");
                o.TableNumber = (int?)element.Attribute("table");
                // Takeaway is stored only as the presence of its attribute.
                o.Takeaway = element.Attribute("takeaway") != null;
                o.Discount = decimal.Parse((string)element.Attribute("discount"), Inv);
                foreach (var l in element.Elements("l"))
                {
                    long id = (long)l.Attribute("id");
                    var product = _products.FirstOrDefault(p => p.Id == id);
                    if (product == null) { lost++; continue; }

                    // A fresh product copy takes identity, group, image and default discounts from
                    // the live catalog but keeps the draft's price.
                    var restored = new PosProduct
                    {
                        Id = product.Id,
                        GroupId = product.GroupId,
                        Name = product.Name,
                        Price = decimal.Parse((string)l.Attribute("price"), Inv),
                        FactoryId = product.FactoryId,
                        ImagePath = product.ImagePath,
                        Thumbnail = product.Thumbnail,
                        DiscountPerUnit = product.DiscountPerUnit,
                        DiscountPercent = product.DiscountPercent,
                    };
                    o.Lines.Add(new CartLine
                    {
                        Product = restored,
                        Quantity = decimal.Parse((string)l.Attribute("qty"), Inv),
                        DiscountPerUnit = decimal.Parse((string)l.Attribute("dpu"), Inv),
                        DiscountPercent = decimal.Parse((string)l.Attribute("dp"), Inv),
                    });
                }
                // An order whose products have all vanished is dropped.
                if (o.Lines.Count == 0) continue;

                // The first untouched tab is filled in place and keeps its number, so restoring
                // does not leave an extra empty tab.
                var blank = _orders.FirstOrDefault(b => b.IsUntouched);
                if (blank != null)
                {
                    o.Sequence = blank.Sequence;
                    _orders[_orders.IndexOf(blank)] = o;
                }
                else
                    _orders.Add(o);
                recovered = o;
            }

            // The last restored order becomes the active one, and the cart and product badges are
            // redrawn for it.
            if (recovered != null)
            {
                _order = recovered;
                UpdateOrderView();
                RefreshProducts();
            }
            // For example, if two lines were dropped the toast starts with 2 formatted by
            // Persian.Number.
            if (lost > 0)
                ShowToast(Persian.Number(lost) + " قلم کالا دیگر در فهرست کالاها نیست و بازیابی نشد");
        }

        /// <summary>
        /// Invoices are the open qualifying orders plus the orders still in _draftPending, but
        /// items are summed only over the open orders. For example, open orders with 3 and 1.5
        /// items plus one pending order give 3 invoices and 4.5 items; the 0.## format drops
        /// trailing zeros.
        /// </summary>
        internal string DraftSummary()
        {
            var open = DraftOrders().ToList();
            int invoices = open.Count + (_draftPending == null ? 0
                : System.Xml.Linq.XElement.Parse(_draftPending).Elements("o").Count());
            decimal items = open.Sum(o => o.ItemCount);
            return invoices.ToString(Inv) + " فاکتور باز" + (items > 0 ? "، "
                + items.ToString("0.##", Inv) + " قلم" : "");
        }
    }
}
