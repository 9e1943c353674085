using System;
using System.Data.Entity.Infrastructure;
using System.Collections.Generic;
using System.Data.Linq;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    public partial class frmProduct : frmJaltelin
    {
        #region Grid geometry + layout

        /// Fixed 12-column grid for the basic card. Every cell collapses as a whole — label plus field —
        /// when hidden, so there are no blank gaps; the rows are packed and the card is resized to its
        /// content when the layout changes. Cells are placed from the card's right edge leftwards, Y from its top.
        bool CellPresent(GridCell cell) =>
            ItemOfKey(cell.Key)?.CodeHidden != true &&                             // codes off: skip the gap entirely
            (cell.Present == null || cell.Present());                              // tiers/image/custom group
        /// <summary>
        /// Present is structural (codes, tiers, groups); shown also respects the user's own hide
        /// choice.
        /// </summary>
        bool CellShown(GridCell cell) =>                                           // field really on screen
            CellPresent(cell) && !UserHidden(ItemOfKey(cell.Key));
        static void SetCellVisible(GridCell cell, bool visible)
        {
            // Visible is compared before it is set, to avoid redundant layout work.
            if (cell.Panel != null) { if (cell.Panel.Visible != visible) cell.Panel.Visible = visible; return; }
            if (cell.Label.Visible != visible) cell.Label.Visible = visible;
            if (cell.Field.Visible != visible) cell.Field.Visible = visible;
        }
        void SyncGridVisibility()
        {
            // Re-entry guard, because changing Visible can raise events that call back into this
            // sync.
            if (!_gridReady || _gridSyncing) return;
            _gridSyncing = true;
            try
            {
                foreach (var row in _gridRows)
                    foreach (var cell in row.Cells)
                        SetCellVisible(cell, CellShown(cell));
                /// unit-price line: shown only with its cell, at least two units and some text
                var comm = _gridRows[3].Cells[0];
                lblUnitPrices.Visible =
                    CellShown(comm) && UnitCountSafe >= 2 && lblUnitPrices.Text.Length > 0;
                // The warehouse card needs the sidebar, data from RefreshWarehouseCard and no user
                // hide.
                cardWarehouse.Visible = IsSelfVisible(panel6) && _warehouseHasData && !UserHidden(ItemOfKey("cardWarehouse"));
                cardTypes.Visible = IsSelfVisible(panel6) && !UserHidden(ItemOfKey("cardTypes"));
            }
            finally { _gridSyncing = false; }
        }
        void RefreshMainGrid()
        {
            if (!_gridReady) return;                        // design view & pre-load calls are no-ops
            BeginLayoutChange();                            // whole reposition is one visual pass
            try { LayoutMainGrid(); }
            finally { EndLayoutChange(); }
        }
        void LayoutMainGrid()
        {
            if (!_gridReady) return;
            /// geometry is declared at 96 DPI; inside this scaled window every number is multiplied by the real scale
            var scale = Math.Max(1f, CurrentAutoScaleDimensions.Height / 96f);
            Func<int, int> s = (int v) => (int)Math.Round((double)(v * scale));
            int gap = s(10), labH = s(20), fh = s(38), lg = s(2), rg = s(42), pad = s(16), tierH = s(46), cardPad = s(10);
            var lay = ItemOfKey("cardRow");
            bool two = IsSelfVisible(panel6) && !UserHidden(lay);   // the left sidebar is shown
            int cx = two ? s(242) : cardPad;     // left edge of the basic card
            int cw = two ? s(532) : s(744);      // width of the basic card
            int gridWidth = cw - 2 * pad;        // usable width inside the card
            /// exact-span split derived from the card's own width, so a full row always ends on the right edge
            Func<int, int> Span = (int span) => (int)Math.Round((gridWidth - (GridCols - 1) * gap) * span / (double)GridCols + (span - 1) * gap);
            int y = tierH;
            foreach (var row in _gridRows)
            {
                var enabled = row.Cells.Where(CellPresent).ToList();     // wiring/present only (the option checkboxes)
                var showCell = enabled.Where(c => !UserHidden(ItemOfKey(c.Key))).ToList();
                var visible = showCell;   // a hidden field collapses its whole cell (no empty bordered gap)
                foreach (var cell in row.Cells) SetCellVisible(cell, visible.Contains(cell));
                // Skipping the row also skips the y advance, so no empty band is left.
                if (visible.Count == 0) continue;                        // whole row hidden → no band, packed rows
                // The label band of the units row grows to the field height once two or more units
                // are in use.
                int rowH = row.Units && UnitCountSafe >= 2 ? fh : labH;
                /// units row → equal shares; other rows → their own spans, stretched when some cells are hidden
                var widths = new int[visible.Count];
                if (row.Units)
                    for (int i = 0; i < visible.Count; i++) widths[i] = visible.Count == 1 ? Span(4) : (int)Math.Floor((double)(gridWidth - (visible.Count - 1) * gap) / visible.Count);
                else
                {
                    /// when some enabled cells are hidden the visible ones share the row in proportion to their spans;
                    /// the last one takes the remainder so the row ends on the right edge
                    bool stretch = !row.NoFill && visible.Count < enabled.Count;
                    int totalSpan = visible.Sum(c => c.Span);
                    int used = 0;
                    for (int i = 0; i < visible.Count; i++)
                    {
                        if (!stretch) widths[i] = Span(visible[i].Span);
                        else if (i == visible.Count - 1) widths[i] = gridWidth - (visible.Count - 1) * gap - used;   // lands on the right edge
                        else widths[i] = (int)Math.Round((gridWidth - (visible.Count - 1) * gap) * visible[i].Span / (double)totalSpan);
                        used += widths[i];
                    }
                }
                int right = pad + gridWidth;
                // Cells run from the right edge leftwards; each next right edge moves past the
                // cell width plus the gap.
                for (int i = 0; i < visible.Count; i++) { PlaceCell(visible[i], right - widths[i], y, widths[i], rowH, lg, rg); right -= widths[i] + gap; }
                y += rowH + lg + rg + gap;              // packed, no blank gap
            }
            /// the extra unit-prices band appears only when at least two units make it meaningful
            bool commVisible = CellShown(_gridRows[3].Cells[0]) && UnitCountSafe >= 2 && lblUnitPrices.Text.Length > 0;
            if (commVisible)
            {
                lblUnitPrices.SetBounds(pad, y, gridWidth, s(22));
                lblUnitPrices.Visible = true;
                y += s(22) + gap;
            }
            else lblUnitPrices.Visible = false;
            int bottom = y + cardPad;
            if (two)
                bottom = Math.Max(bottom, s(478));   // minimum height beside the sidebar
            cardBasic.SetBounds(cx, cardPad, cw, bottom);
            if (two)
            {   /// left sidebar: types legend, product image and warehouse list stacked inside panel6
                panel6.SetBounds(cardPad, cardPad, s(GridCols * 15 + 40), bottom);
                cardTypes.SetBounds(0, 0, s(GridCols * 15 + 40), s(184));
                lstTypes.SetBounds(s(8), 40, cardTypes.Width - s(16), cardTypes.Height - 40 - s(8));
                cardImage.SetBounds(0, s(194), s(220), s(160));
                // The warehouse card takes the remaining sidebar height, but never less than
                // s(110).
                cardWarehouse.SetBounds(0, s(364), s(220), Math.Max(s(110), bottom - s(364)));
                lstWarehouse.SetBounds(s(6), 40, cardWarehouse.Width - s(12), Math.Max(s(40), cardWarehouse.Height - 40 - s(6)));
            }
            /// the warehouse and types cards vanish with the sidebar and come back when it is shown again
            cardWarehouse.Visible = two && _warehouseHasData && !UserHidden(ItemOfKey("cardWarehouse"));
            cardTypes.Visible = two && !UserHidden(ItemOfKey("cardTypes"));
            /// without the sidebar, program types 3 and 4 place the customer-id cards below the basic card
            if (!two && (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) && grpCustomerIdEntry.Parent == cardBasic.Parent)
            {   /// full cardBasic width → two halves: ورودی on the right, خروجی on the left
                int half = (cardBasic.Width - s(GridCols)) / 2;
                int top = cardBasic.Bottom + s(GridCols);
                grpCustomerIdEntry.Bounds = new Rectangle(cardBasic.Right - half, top, half, grpCustomerIdEntry.Height);
                grpCustomerIdExit.Bounds = new Rectangle(cardBasic.Left, top, half, grpCustomerIdExit.Height);
            }
        }

        void FillTypeLegend()
        {
            var entries = new List<TypeLegend.Entry>();
            try
            {
                // Type 2 is listed last; all other types are listed by ID.
                foreach (var pt in clsProduct.ProductTypeList().OrderBy(x => x.ProductTypeID == 2 ? 1 : 0).ThenBy(x => x.ProductTypeID))
                {
                    var prefix = SpecialCodePrefix(pt.ProductTypeID);
                    entries.Add(new TypeLegend.Entry
                    {
                        Id = pt.ProductTypeID,
                        /// trimmed, Arabic ي/ك forms normalized
                        Name = (pt.ProductTypeName ?? "").Trim().Replace('ي', 'ی').Replace('ك', 'ک'),
                        /// types without a special prefix show the group-code caption
                        Code = prefix > 0 ? prefix.ToString() : "کد گروه",
                    });
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "نوع‌های کالا"); }
            lstTypes.SetEntries(entries);
            SyncTypeLegend();
        }

        /// highlights the legend row of the selected product type
        void SyncTypeLegend()
        {
            if (lstTypes != null) lstTypes.SelectedId = SelectedProductType();
        }
        static void PlaceCell(GridCell cell, int x, int y, int w, int labH, int lg, int fh)
        {
            if (cell.Panel != null)
            {   /// frame cell: one border, label + field padded inside it (one visual unit)
                cell.Panel.SetBounds(x, y, w, labH + lg + fh);
                var label = cell.Panel.Controls.OfType<Label>().FirstOrDefault();
                var field = cell.Panel.Controls.OfType<LoginField>().FirstOrDefault();
                if (label != null) label.SetBounds(0, 0, w, labH);
                if (field != null) field.SetBounds(0, labH + lg, w, fh);
                return;
            }
            cell.Label.SetBounds(x, y, w, labH);
            cell.Field.SetBounds(x, y + labH + lg, w, fh);
        }

        #endregion

        #region Unit pricing (مبلغ کالا ⇄ واحدهای فاکتور)
        /// The price is kept per first unit; a price typed in a higher unit is converted back
        /// through the unit factors 1 / U2 / (U2·U3).

        static decimal ParseCount(string text)
        {
            decimal d;
            // Unparseable text counts as 0, which callers treat as an unset count.
            return clsCurrency.TryParseAmount(text, out d) ? d : 0;
        }

        /// stored تعداد واحد۳ (cumulative); typed value is the per-unit2 count, so cumulative = units2 × units3.
        /// When the loaded snapshot matches the shown text, the stored value is returned exactly — the per-unit2
        /// display is rounded to 4 decimals and is never an exact inverse of the stored value.
        decimal StoredUnit3()
        {
            // The stored value is returned only while both boxes still hold exactly the text from
            // ShowUnit3, and any edit falls back to recomputing. With stored2 = 12 and stored3 =
            // 100, the box shows 8.3333; recomputing would give 12 × 8.3333 = 99.9996, but the
            // snapshot keeps 100.
            if (_u3Loaded != null && _u3Loaded.Text2 == txtUnitValue2.Text && _u3Loaded.Text3 == txtUnitValue3.Text) return _u3Loaded.Stored3;
            var per = ParseCount(txtUnitValue2.Text);
            var cum = ParseCount(txtUnitValue3.Text);
            // An unset or unparseable unit-2 count is 0, and the typed value is then taken as
            // already cumulative. With 12 per unit and 10 typed, the stored value is 120; with an
            // empty unit-2 box it is 10.
            return per > 0 ? per * cum : cum;
        }
        /// save path: an empty field stores the given default instead of a number
        decimal StoredUnit3ForSave(decimal emptyDefault) => string.IsNullOrEmpty(txtUnitValue3.Text) ? emptyDefault : StoredUnit3();
        /// shows the per-unit2 count by dividing the stored cumulative value and remembers the exact stored value
        void ShowUnit3(decimal stored2, decimal stored3)
        {
            // A zero unit-2 count shows the stored value unchanged, the inverse of the fallback in
            // StoredUnit3.
            var per = stored2 > 0 ? stored3 / stored2 : stored3;
            /// 4-decimal display, matching StoredUnit3's round-trip check
            string s = per.ToString("#.####", clsPublic.farsi_Languege_Culture);
            // "#.####" formats zero as an empty string, so "0" is written instead.
            txtUnitValue3.Text = s.Length == 0 ? "0" : s;
            // The snapshot is taken after Text3 is set so it holds the final display string, and
            // Text2 must already hold the unit-2 count when this runs.
            _u3Loaded = new LoadedUnit3 { Stored3 = stored3, Text2 = txtUnitValue2.Text, Text3 = txtUnitValue3.Text };
        }
        /// factor of the given unit in first units (1 for the first unit or an unset count)
        decimal UnitFactor(int index)
        {
            if (index <= 0) return 1;
            decimal factor = index == 1 ? ParseCount(txtUnitValue2.Text) : StoredUnit3();
            // Factors of 0 or less become 1, so the division in the unit-change handler never
            // divides by zero and unset units price like the first unit.
            return factor > 0 ? factor : 1;
        }
        /// <summary>
        /// No selection means the first unit.
        /// </summary>
        int PriceUnitIndex => cmbPriceUnit != null && cmbPriceUnit.SelectedIndex >= 0 ? cmbPriceUnit.SelectedIndex : 0;
        static string UnitNameOf(ComboBox combo, string fallback)
        {
            var t = combo.SelectedIndex >= 0 ? combo.GetItemText(combo.SelectedItem) : "";
            return !string.IsNullOrEmpty(t) ? t : fallback;
        }
        void InitUnitPricing()
        {
            /// the price box shows the price of the currently selected unit: edits convert to the base price,
            /// a unit change converts the base price to the new unit
            txtSinglePrice.TextChanged += (s, e) =>
            {
                // Guard against programmatic writes to the box, which would otherwise recompute
                // the base from the rounded display value.
                if (_priceSync) return;
                // Base price = shown price × unit factor. With 12 second units per first unit, 500
                // typed for the second unit gives a base of 6,000.
                _basePrice = PriceBoxValue(txtSinglePrice) * UnitFactor(PriceUnitIndex);
                UpdateUnitPrices();
            };
            cmbPriceUnit.SelectedIndexChanged += (s, e) =>
            {
                if (_priceSync) return;
                // Only the display is divided and the base is never rewritten, so switching units
                // back and forth does not drift.
                SetPriceBoxSilently(_basePrice / UnitFactor(PriceUnitIndex));
                UpdateUnitPrices();
            };
            txtUnitValue2.TextChanged += (s, e) => { UpdateUnitCaptions(s, e); UpdateUnitPrices(); };
            txtUnitValue3.TextChanged += (s, e) => UpdateUnitPrices();
            cmbUnit1.SelectedIndexChanged += UpdateUnitCaptions;
        }
        void SetPriceBoxSilently(decimal value)
        {
            _priceSync = true;
            try { SetPriceBox(txtSinglePrice, value); }
            finally { _priceSync = false; }
        }
        /// puts the price display back on the first unit and takes the shown price as the base price
        void ResetPriceUnit(bool clearLoadedUnit3)
        {
            if (clearLoadedUnit3) _u3Loaded = null;
            _priceSync = true;
            try { if (cmbPriceUnit.Items.Count > 0) cmbPriceUnit.SelectedIndex = 0; }
            finally { _priceSync = false; }
            // The box must already hold the first-unit price here, because it becomes the base as
            // it is read.
            _basePrice = PriceBoxValue(txtSinglePrice);
            UpdateUnitPrices();
        }
        /// before saving, switch the price box back to the first unit so one base price is stored
        void NormalizePriceUnitForSave()
        {
            // Already on the first unit: the box and the base agree, so there is nothing to
            // convert.
            if (PriceUnitIndex == 0) return;
            _priceSync = true;
            try { cmbPriceUnit.SelectedIndex = 0; }
            finally { _priceSync = false; }
            // The index change above was silenced, so the box is rewritten from the base
            // explicitly.
            SetPriceBoxSilently(_basePrice);
            UpdateUnitPrices();
        }

        void UpdateUnitCaptions(object sender, EventArgs e)
        {
            var u1 = UnitNameOf(cmbUnit1, "واحد کالا");
            var u2 = UnitNameOf(cmbUnit2, "واحد دوم");
            var u3 = UnitNameOf(cmbUnit3, "واحد سوم");
            lblUnit2.Text = "تعداد " + u2 + " در هر " + u1 + " :";
            label14.Text = "تعداد " + u3 + " در هر " + u2 + " :";
            if (cmbPriceUnit != null)          // the price-unit choices follow the unit names (list in display order)
            {
                var idx = PriceUnitIndex;
                var which = new[] { u1, u2, u3 }.Take(UnitCountSafe).ToArray();
                // The list is rebuilt only when the names or count differ, so typing in a unit box
                // keeps the current selection.
                if (cmbPriceUnit.Items.Count != which.Length || which.Where((t, i) => (string)cmbPriceUnit.Items[i] != t).Any())
                {
                    _priceSync = true;
                    try
                    {
                        cmbPriceUnit.Items.Clear();
                        cmbPriceUnit.Items.AddRange(which);
                        // The selection is clamped. Dropping from three units to two moves a
                        // unit-3 selection to index 1; with no units the index becomes -1 and
                        // nothing is selected.
                        cmbPriceUnit.SelectedIndex = Math.Min(idx, which.Length - 1);
                    }
                    finally { _priceSync = false; }
                }
            }
            UpdateUnitPrices();
        }
        void UpdateUnitPrices()
        {
            if (lblUnitPrices == null) return;
            var text = "";
            // A base price of zero or less leaves the text empty, which also hides the line.
            if (UnitCountSafe >= 2 && _basePrice > 0)      // price comparison needs at least two units
            {
                var u1 = UnitNameOf(cmbUnit1, "واحد کالا");
                var u2 = UnitNameOf(cmbUnit2, "واحد دوم");
                var u3 = UnitNameOf(cmbUnit3, "واحد سوم");
                var perU2 = ParseCount(txtUnitValue2.Text);
                var stored3 = StoredUnit3();
                var parts = new List<string> { u1 + " " + FormatUnitPrice(_basePrice) };
                if (perU2 > 0) parts.Add(u2 + " " + FormatUnitPrice(_basePrice / perU2));
                if (UnitCountSafe >= 3 && stored3 > 0) parts.Add(u3 + " " + FormatUnitPrice(_basePrice / stored3));
                // With only the first-unit price there is nothing to compare, so no line is shown.
                if (parts.Count > 1) text = "قیمت واحدها در فاکتور (خودکار) :   " + string.Join("   ·   ", parts);
            }
            // This runs on every keystroke, so an unchanged text skips the repack.
            if (lblUnitPrices.Text == text) return;
            lblUnitPrices.Text = text;
            // Before the first layout or customization load, only visibility is synced.
            if (_gridReady && _customizationLoaded) RefreshMainGrid();   // width changed → repack
            else SyncGridVisibility();                                                               // only visibility can have changed before the first layout/design
        }
        static string FormatUnitPrice(decimal value)
        {
            // Whole currency with midpoints rounded away from zero: 2.5 gives 3, not the banker's
            // 2.
            return Math.Round(value, 0, MidpointRounding.AwayFromZero).ToString("#,0", clsPublic.farsi_Languege_Culture);
        }
        #endregion

        #region Opening inventory
        /// totals of the per-warehouse opening rows, shown in the two read-only boxes
        void UpdateOpeningBoxes()
        {
            if (txtOpenQty == null) return;
            var qty = OpeningTotalQuantity;
            var amt = OpeningTotalAmount;
            var unit = UnitNameOf(cmbUnit1, "");
            // The unit name is appended only to a non-zero quantity.
            txtOpenQty.Text = qty.ToString("#,0.##", clsPublic.farsi_Languege_Culture) + (unit.Length > 0 && qty != 0 ? " " + unit : "");
            // At zero quantity the average is 0 rather than a division by zero.
            txtOpenAvg.Text = (qty != 0 ? amt / qty : 0).ToString("#,0", clsPublic.farsi_Languege_Culture);   // whole currency
            RefreshWarehouseCard();
        }

        /// warehouse card, two modes in the same place:
        ///   • opening stock selected → the opening rows with quantity and unit price, plus totals
        ///   • saved product → the stock recorded per warehouse, read-only
        ///   • otherwise (new product) the card is hidden
        void RefreshWarehouseCard()
        {
            if (lstWarehouse == null) return;
            // Opening mode needs combo index 1 and the opening field neither user-hidden nor
            // hidden by configuration.
            var inOpening = cmbMojodieAvaleDore.SelectedIndex == 1 && !UserHidden(ItemOfKey("openingStock")) && ItemOfKey("openingStock")?.Hidden != true;
            bool savedProduct = TblProductBeforeEdit != null;
            var rows = new List<WarehouseList.Line>();
            if (inOpening)
            {
                cardWarehouse.Title = "موجودی اول دوره";
                decimal qty = 0, total = 0;
                foreach (var r in _openingRows.Where(r => r.HasAnyQuantity))   // empty warehouses drop out
                {
                    rows.Add(new WarehouseList.Line { Name = r.RepositoryName, Qty = r.Quantity.ToString("#,0.##", clsPublic.farsi_Languege_Culture), Price = r.UnitPrice.ToString("#,0", clsPublic.farsi_Languege_Culture) });
                    qty += r.Quantity; total += r.Total;
                }
                // The average is total / quantity, left empty when the quantity is 0.
                lstWarehouse.Show(rows, true, qty.ToString("#,0.##", clsPublic.farsi_Languege_Culture), qty != 0 ? (total / qty).ToString("#,0", clsPublic.farsi_Languege_Culture) : "", "در هیچ انباری تعداد وارد نشده است.");
                _warehouseHasData = true;
            }
            else if (savedProduct)
            {
                cardWarehouse.Title = "موجودی فعلی انبارها";
                decimal qty = 0;
                try
                {
                    var id = TblProductBeforeEdit.ProductID;
                    // All product totals are read and then filtered in memory by ID. Zero counts
                    // are dropped, and a null count counts as 0.
                    foreach (var r in BellaVan.Core.Db.Read(x => x.sp_TotalProduct(0, 0, false).ToList())
                                        .Where(r => r.ProductId == id).ToList().Where(r => r.ProductTotalCount != 0)
                                        .OrderBy(r => r.RepositoryID))
                    {
                        var q = r.ProductTotalCount ?? 0;
                        rows.Add(new WarehouseList.Line { Name = r.RepositoryName, Qty = q.ToString("#,0.##", clsPublic.farsi_Languege_Culture) });
                        qty += q;
                    }
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "موجودی انبارهای کالا"); }
                lstWarehouse.Show(rows, false, qty.ToString("#,0.##", clsPublic.farsi_Languege_Culture), "", "در هیچ انباری موجودی نیست.");
                _warehouseHasData = true;
            }
            else _warehouseHasData = false;       // new product → no card
            SyncGridVisibility();
        }
        void OnProductLoadedForGrid()    // every programmatic product read (edit/copy/reset) lands here
        {
            // The loaded unit-3 snapshot is kept so the stored value is reused exactly; the price
            // line, warehouse card and grid are then refreshed in that order.
            ResetPriceUnit(false);       // the unit-price line follows the loaded price right away
            RefreshWarehouseCard();
            RefreshMainGrid();
        }

        void InitOpeningStock()
        {
            cmbMojodieAvaleDore.Validating -= cmbMojodieAvaleDore_Validating;   // the opening workflow runs after the combo's own commit instead
            // Deferred so the workflow runs after the combo has finished committing its selection.
            cmbMojodieAvaleDore.SelectionChangeCommitted += (s, e) => BeginInvoke(new MethodInvoker(OpeningComboChanged));
            cmbMojodieAvaleDore.KeyDown += (s, e) =>              // SPACE/F4 open the per-warehouse grid
            {
                // The key is suppressed so F4 or Space does not also drop the combo list down.
                if ((e.KeyCode == Keys.Space || e.KeyCode == Keys.F4) && cmbMojodieAvaleDore.SelectedIndex == 1)
                { e.Handled = e.SuppressKeyPress = true; BeginInvoke(new MethodInvoker(ShowOpeningStock)); }
            };
            cmbMojodieAvaleDore.SelectedIndexChanged += (s, e) => RefreshMainGrid();   // اولدوره is a grid cell now
            /// the same grid opens from the total labels and boxes
            foreach (Control label in new Control[] { lblTotalMojodieAvaleDore, label26, txtOpenQty, txtOpenAvg })
            {
                label.Cursor = Cursors.Hand;
                label.Click += (s, e) => { if (cmbMojodieAvaleDore.SelectedIndex == 1) ShowOpeningStock(); };
            }
            var tip = new ToolTip();
            tip.SetToolTip(lblTotalMojodieAvaleDore, "برای ویرایش تعداد و فی خرید هر انبار کلیک کنید");
            tip.SetToolTip(txtOpenQty, "برای ویرایش تعداد و فی خرید هر انبار کلیک کنید");
            tip.SetToolTip(txtOpenAvg, "برای ویرایش تعداد و فی خرید هر انبار کلیک کنید");
            _openingRows = NewOpeningRows();
        }

        /// one row per named warehouse, ordered by warehouse code
        static List<OpeningStockRow> NewOpeningRows()
        {
            try
            {
                // Sorted by the query, then unnamed warehouses are filtered in memory.
                return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories
                    .OrderBy(r => r.RepositoryCod)
                    .ToList()
                    .Where(r => !string.IsNullOrEmpty(r.RepositoryName))       // skip unnamed rows
                    .Select(r => new OpeningStockRow { RepositoryID = r.RepositoryID, RepositoryCod = r.RepositoryCod, RepositoryName = r.RepositoryName })
                    .ToList();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "انبارهای موجودی اول دوره");
                return new List<OpeningStockRow>();
            }
        }

        decimal OpeningTotalQuantity => _openingRows.Sum(r => r.Quantity);
        bool OpeningHasAnyQuantity => _openingRows.Any(r => r.Quantity != 0 || r.Quantity2 != 0 || r.Quantity3 != 0);
        decimal OpeningTotalAmount => _openingRows.Sum(r => r.Total);

        /// clears the opening stock for a new product
        void ResetOpeningStock()
        {
            _openingRows = NewOpeningRows();
            _savedOpeningInvoice = null;
            SetOpeningCombo(0);
            lblTotalMojodieAvaleDore.Text = "0";
            UpdateOpeningBoxes();
        }

        /// rebuilds the opening rows from the saved invoice lines, one row per warehouse
        void LoadOpeningStock(List<TblInvoiceDetail> details)
        {
            _openingRows = NewOpeningRows();
            // The first line's invoice stands for the whole opening invoice; no lines means none.
            _savedOpeningInvoice = details.Count > 0 ? details[0].TblInvoice : null;
            foreach (var group in details.GroupBy(d => d.RepositoryID))
            {
                var row = _openingRows.FirstOrDefault(r => r.RepositoryID == group.Key);
                // A saved warehouse missing from the list is added, with code 0 and an empty name
                // when its repository is not loaded.
                if (row == null)                  // saved into a warehouse not in the current list
                {
                    var repo = group.First().TblRepository;
                    row = new OpeningStockRow { RepositoryID = group.Key, RepositoryCod = repo?.RepositoryCod ?? 0, RepositoryName = repo?.RepositoryName ?? "" };
                    _openingRows.Add(row);
                }
                var q = group.Sum(d => d.Quantity);
                row.Quantity = q;
                row.Quantity2 = group.Sum(d => d.Quantity2 ?? 0);
                row.Quantity3 = group.Sum(d => d.Quantity3 ?? 0);
                // The quantity-weighted average price: 10 at 1,000 and 30 at 2,000 give 70,000 /
                // 40 = 1,750. At zero total quantity, the highest unit price is kept.
                row.UnitPrice = q != 0 ? group.Sum(d => d.UnitPrice * d.Quantity) / q : group.Max(d => d.UnitPrice);
            }
            // Any saved lines put the combo on opening stock (index 1).
            SetOpeningCombo(details.Count > 0 ? 1 : 0);
            UpdateOpeningLabel();
        }

        void UpdateOpeningLabel()
        {
            lblTotalMojodieAvaleDore.Text = OpeningTotalQuantity.ToString("#,0.##", clsPublic.farsi_Languege_Culture);
            UpdateOpeningBoxes();
        }
        void SetOpeningCombo(int index)
        {
            // Marks the selection change as programmatic while it is made.
            _openingComboSync = true;
            try { cmbMojodieAvaleDore.SelectedIndex = index; }
            finally { _openingComboSync = false; }
        }
        #endregion
    }
}
