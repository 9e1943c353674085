/*
 * Adds a foreign-currency price option to the product form. Prices are typed in the chosen
 * currency, converted to the base unit at the day's rate for saving, and kept in their original
 * currency as well. When multi-currency is off, no combo is created, the methods that check for it
 * return at once, and SelectedCurrencyId is 0. On save, PrepareProductCurrencyForSave runs before
 * the product is written and replaces the boxes with base values. RestoreProductCurrencyBoxes puts
 * the typed values back, and SaveProductCurrency stores them once the product has an id.
 * _priceSync is raised around every programmatic write to the boxes and always lowered in a
 * finally block.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    public partial class frmProduct
    {
        // قیمت ارزی کالا: با چندارزی روشن، کنار مبلغ کالا یک کادر ارز هست. قیمت‌ها به همان ارز
        // تایپ می‌شوند؛ هنگام ذخیره با نرخ روز به واحد پایه برده و خود قیمت ارزی جدا
        // (clsCurrency.SaveProduct) نگه داشته می‌شود.

        private TextBox[] PriceBoxes
        {
            // A new array is built on each call, in the same order as the fields of ProductPrices.
            get { return new TextBox[] { txtSinglePrice, txtCooperationUnitPrice, txtMajorUnitPrice, txtAgencyUnitPrice }; }
        }

        private int SelectedCurrencyId
        {
            get
            {
                var c = cmbPriceCurrency == null ? null : cmbPriceCurrency.SelectedItem as clsCurrency.Currency;
                // No selection or the default currency both give 0, which means base currency:
                // that price is never kept as a foreign price.
                return c == null || c.IsDefault ? 0 : c.CurrencyID;
            }
        }

        static decimal PriceBoxValue(TextBox box)
        {
            decimal d;
            // A missing box or text that will not parse counts as 0.
            return box != null && clsCurrency.TryParseAmount(box.Text, out d) ? d : 0m;
        }

        static void SetPriceBox(TextBox box, decimal value)
        {
            // Invariant culture keeps the grouping comma and decimal point fixed. For example,
            // 12345.678 shows as 12,345.68 with decimals on and 12,346 with them off.
            box.Text = value.ToString(clsOption.UseDecimals ? "#,0.##" : "#,0", System.Globalization.CultureInfo.InvariantCulture);
        }

        void SetupProductCurrency()
        {
            // Without multi-currency, or when the single-price box has no parent, nothing is added
            // and cmbPriceCurrency stays null.
            if (!clsCurrency.Enabled || txtSinglePrice.Parent == null) return;
            cmbPriceCurrency = new ComboBox { Name = "cmbPriceCurrency", DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Width = 110 };
            lblPriceCurrencyHint = new Label { Name = "lblPriceCurrencyHint", AutoSize = true, ForeColor = System.Drawing.Color.FromArgb(100, 116, 139) };
            // A failure to list currencies is logged and leaves the combo empty, so SelectCurrency
            // finds nothing to select.
            try { cmbPriceCurrency.Items.AddRange(clsCurrency.List(true).Cast<object>().ToArray()); }
            catch (Exception ex) { clsErrorLog.Write(ex, "ارزهای کالا"); }
            Control host = txtSinglePrice.Parent;
            // The combo sits 4 px under the single-price box and the hint 6 px to its right.
            cmbPriceCurrency.Location = new System.Drawing.Point(txtSinglePrice.Left, txtSinglePrice.Bottom + 4);
            lblPriceCurrencyHint.Location = new System.Drawing.Point(cmbPriceCurrency.Right + 6, cmbPriceCurrency.Top + 4);
            host.Controls.Add(cmbPriceCurrency);
            host.Controls.Add(lblPriceCurrencyHint);
            // The hint follows every selection change, including the ones made in code.
            cmbPriceCurrency.SelectedIndexChanged += (s, e) => ShowCurrencyHint();
            ResetProductCurrency();
        }

        void ShowCurrencyHint()
        {
            if (lblPriceCurrencyHint == null) return;
            int id = SelectedCurrencyId;
            // The base currency shows no rate text.
            lblPriceCurrencyHint.Text = id <= 0 ? "" : "نرخ روز: " + clsCurrency.FormatRate(clsCurrency.CurrentRate(id));
        }

        private void SelectCurrency(int currencyId)
        {
            if (cmbPriceCurrency == null) return;
            var items = cmbPriceCurrency.Items.Cast<clsCurrency.Currency>().ToList();
            // The lookup falls back from the exact id to the default item and then to the first
            // item. ResetProductCurrency passes 0, which lands on the default item unless some
            // item has ID 0.
            var item = items.FirstOrDefault(c => c.CurrencyID == currencyId) ?? items.FirstOrDefault(c => c.IsDefault) ?? items.FirstOrDefault();
            cmbPriceCurrency.SelectedItem = item;
            ShowCurrencyHint();
        }

        void ResetProductCurrency()
        {
            SelectCurrency(0);
        }

        /// <summary>قیمت ارزی ذخیره‌شدهٔ کالا را (اگر باشد) در کادرهای قیمت نشان می‌دهد.</summary>
        void LoadProductCurrency(long productId)
        {
            if (cmbPriceCurrency == null) return;
            clsCurrency.ProductPrices p = null;
            try { p = clsCurrency.LoadProduct(productId); }
            catch (Exception ex) { clsErrorLog.Write(ex, "قیمت ارزی کالا"); }
            // A load error is logged and treated like a product with no foreign price.
            if (p == null || p.CurrencyID <= 0) { ResetProductCurrency(); return; }
            SelectCurrency(p.CurrencyID);
            RestoreProductCurrencyBoxes(p);
        }

        /// <summary>
        /// قیمت‌های تایپ‌شده به ارز را به واحد پایه می‌برد (کادرها مقدار پایه می‌گیرند) و قیمت ارزی را
        /// برمی‌گرداند؛ بدون ارز خارجی prices تهی است. نبود نرخ، ذخیره را متوقف می‌کند.
        /// </summary>
        bool PrepareProductCurrencyForSave(out clsCurrency.ProductPrices prices)
        {
            prices = null;
            int id = SelectedCurrencyId;
            // In base currency there is nothing to convert, and the save goes on with prices left
            // null.
            if (id <= 0) return true;
            decimal rate = clsCurrency.CurrentRate(id);
            // A missing or non-positive rate blocks the save, because every price would convert to
            // nothing.
            if (rate <= 0)
            {
                AppMessageBox.Show("برای ارز انتخاب‌شده نرخ روز ثبت نشده است.", "قیمت ارزی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // The typed foreign values are captured before the boxes are overwritten, so the
            // caller can restore them if the save fails.
            prices = new clsCurrency.ProductPrices
            {
                CurrencyID = id,
                SingleUnitPrice = PriceBoxValue(txtSinglePrice),
                CooperationUnitPrice = PriceBoxValue(txtCooperationUnitPrice),
                MajorUnitPrice = PriceBoxValue(txtMajorUnitPrice),
                AgencyUnitPrice = PriceBoxValue(txtAgencyUnitPrice)
            };
            _priceSync = true;
            try
            {
                // Each box is converted from its own current text and rounded, so the saved
                // product prices are in the base unit.
                foreach (TextBox box in PriceBoxes)
                    SetPriceBox(box, clsCurrency.RoundBase(clsCurrency.ToBase(PriceBoxValue(box), rate)));
            }
            finally { _priceSync = false; }
            return true;
        }

        /// <summary>قیمت‌های ارزی را به کادرها برمی‌گرداند (پس از ذخیرهٔ ناموفق یا هنگام بارگذاری).</summary>
        void RestoreProductCurrencyBoxes(clsCurrency.ProductPrices prices)
        {
            if (prices == null) return;
            _priceSync = true;
            try
            {
                SetPriceBox(txtSinglePrice, prices.SingleUnitPrice);
                SetPriceBox(txtCooperationUnitPrice, prices.CooperationUnitPrice);
                SetPriceBox(txtMajorUnitPrice, prices.MajorUnitPrice);
                SetPriceBox(txtAgencyUnitPrice, prices.AgencyUnitPrice);
            }
            finally { _priceSync = false; }
        }

        void SaveProductCurrency(long productId, clsCurrency.ProductPrices prices)
        {
            // Without a positive product id nothing is stored. Errors are logged, not thrown, so
            // the product save itself stands.
            if (cmbPriceCurrency == null || productId <= 0) return;
            try
            {
                // The id is stamped onto the prices only when they exist. For base currency, null
                // is passed to SaveProduct.
                if (prices != null) prices.ProductID = productId;
                clsCurrency.SaveProduct(productId, prices);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "ذخیره قیمت ارزی کالا"); }
        }
    }
}
