/*
 * Arranges the invoice form's item grid and its totals area into cards, and recomputes their
 * layout whenever sizes or visibility change. BuildItemsCard moves the existing grid and inline
 * bar into an items card. BuildTotals wraps each existing totals input in a TotalsCell, creates
 * painted tiles for the invoice total and balance, and ties card resizing to LayoutTotals.
 * LayoutTotals places visible cells from right to left in 72-pixel rows, then the description and
 * the tile stack, and resizes pnlTotalsHost. It ends with UpdateMinContentHeight so the window
 * cannot shrink below its content. bolTotalsBusy blocks re-entry into LayoutTotals, and
 * bolTotalsPending merges visibility changes into one queued layout.
 */
using static ObvaVo.Windows.Enumaration;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan;
using BellaVan.Classes;
using BellaVan.Core;
using Telerik.WinControls.UI;

namespace BellaVan
{
    // ---------------- اقلام فاکتور ----------------
    public partial class frmInvoice
    {
        /// <summary>
        /// Existing designer controls are moved into new cards, so this must run after they are
        /// created.
        /// </summary>
        private void BuildItemsCard()
        {
            pnlItemsHost = new Panel { Dock = DockStyle.Fill, BackColor = clrPage, Padding = new Padding(12) };
            Controls.Add(pnlItemsHost);

            cardItems = NewCard("اقلام فاکتور");
            cardItems.Dock = DockStyle.Fill;
            cardItems.Padding = new Padding(1, 40, 1, 1);
            pnlItemsHost.Controls.Add(cardItems);

            if (pnlInlineBar != null)
            {
                pnlInlineBar.Parent = cardItems;
                pnlInlineBar.Dock = DockStyle.Top;
                pnlInlineBar.BackColor = Color.White;
                pnlInlineBar.Padding = new Padding(12, 0, 12, 4);
                // The inline bar keeps its own height only when the repository selector is visible
                // inside it. Otherwise the bar is set to 40.
                if (!OwnVisible(ucRepositorySelect1) || ucRepositorySelect1.Parent != pnlInlineBar)
                {
                    pnlInlineBar.Height = 40;
                }
                // A non-empty hint is copied to a new caption docked at the bottom of the card,
                // and the original is hidden. The caption is 42 high instead of 26 when cost
                // source or any per-unit custom field is enabled.
                Control hint = pnlInlineBar.Controls["lblInlineHint"];
                if (hint != null && hint.Text.Length > 0)
                {
                    Label hintLabel = NewCaption(hint.Text);
                    hintLabel.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 178);
                    hintLabel.ForeColor = clrMuted;
                    hintLabel.BackColor = Color.FromArgb(248, 250, 252);
                    hintLabel.Dock = DockStyle.Bottom;
                    hintLabel.Height = (CostSourceEnabled || invoiceCustomFields
                        .Any(f => f.IsPerUnitField)) ? 42 : 26;
                    hintLabel.Padding = new Padding(16, 0, 16, 0);
                    cardItems.Controls.Add(hintLabel);
                }
                if (hint != null)
                {
                    hint.Visible = false;
                }
            }
            grdFactor.Parent = cardItems;
            grdFactor.Dock = DockStyle.Fill;
            // WinForms docks the control at the front of the z-order last, so the fill-docked grid
            // takes only the space left by the top bar and bottom hint.
            grdFactor.BringToFront();
            // Styling errors are swallowed. The SizeChanged hook re-runs FitGridColumns on every
            // grid resize.
            try
            {
                grdFactor.ShowGroupPanel = false;
                grdFactor.Font = new Font("Tahoma", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 178);
                grdFactor.TableElement.RowHeight = 40;
                grdFactor.TableElement.TableHeaderHeight = 42;
                grdFactor.ViewCellFormatting += grdFactor_HeaderCellFormatting;
                grdFactor.SizeChanged += (a, b) => FitGridColumns();
                FitGridColumns();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Content height is the header, info panel, a fixed 260 for the grid, the totals host and
        /// the button bar when visible, plus the window chrome. The result is clamped between 560
        /// and the screen's working height. For example, 100+150+260+200+62 plus 39 chrome gives
        /// 811. Maximized or minimized windows are skipped.
        /// </summary>
        private void UpdateMinContentHeight()
        {
            // شکل صفحه فقط کشیدگی عمودی دارد: هر تغییر ارتفاع محتوا، حداقل
            // ارتفاع پنجره را همراه می‌برد تا تمام فیلدها روی صفحه بمانند.
            if (pnlHead == null || pnlInfo == null || pnlTotalsHost == null
                || WindowState != FormWindowState.Normal)
            {
                return;
            }
            int contentH = pnlHead.Height + pnlInfo.Height + 260 + pnlTotalsHost.Height
                + (OwnVisible(tblLayoutJaltelin) ? tblLayoutJaltelin.Height : 0);
            int chrome = Height - ClientSize.Height;
            int screenH = Screen.FromControl(this).WorkingArea.Height;
            int desired = Math.Min(Math.Max(contentH + chrome, 560), screenH);
            // MinimumSize is assigned only when the height actually changes, because LayoutTotals
            // calls this on every pass.
            if (MinimumSize.Height != desired)
            {
                MinimumSize = new Size(MinimumSize.Width, desired);
            }
        }

        private void grdFactor_HeaderCellFormatting(object sender, CellFormattingEventArgs e)
        {
            if (!(e.CellElement is GridHeaderCellElement))
            {
                return;
            }
            // The header font is created on the first header cell and reused for all later
            // formatting events.
            if (gridHeaderFont == null)
            {
                gridHeaderFont = new Font("Tahoma", 10.5F, FontStyle.Bold, GraphicsUnit.Point, 178);
            }
            e.CellElement.Font = gridHeaderFont;
            e.CellElement.ForeColor = clrInk;
            e.CellElement.MinSize = new Size(0, 42);  // ارتفاع هدر متناسب با ردیف
        }


        private void FitGridColumns()
        {
            try
            {
                // The natural width is summed from visible columns only while it is still zero or
                // less, so after the first non-zero sum later column changes are not counted.
                if (gridNaturalWidth <= 0)
                {
                    foreach (GridViewColumn c in grdFactor.Columns)
                    {
                        if (c.IsVisible)
                        {
                            gridNaturalWidth += c.Width;
                        }
                    }
                }
                // Fill mode is used only when the grid is wider than the natural width plus 40.
                // For example, natural 900 and grid 960 give Fill, while a grid of 930 gives None
                // and the columns keep their own widths.
                bool roomForNatural = gridNaturalWidth > 0
                    && gridNaturalWidth + 40 < grdFactor.Width;
                grdFactor.MasterTemplate.AutoSizeColumnsMode = roomForNatural
                    ? GridViewAutoSizeColumnsMode.Fill
                    : GridViewAutoSizeColumnsMode.None;
            }
            catch (Exception)
            {
            }
        }

        // ---------------- جمع‌های فاکتور ----------------
        private void BuildTotals()
        {
            // 108 is only a starting height. LayoutTotals replaces it with the height its rows
            // need.
            pnlTotalsHost = new Panel
            {
                Dock = DockStyle.Bottom,
                BackColor = clrPage,
                Padding = new Padding(12, 0, 12, 12),
                Height = 108
            };
            Controls.Add(pnlTotalsHost);

            cardTotals = NewCard("");
            cardTotals.Dock = DockStyle.Fill;
            pnlTotalsHost.Controls.Add(cardTotals);

            // Each cell follows its old designer panel for visibility and enabled state. The
            // discount, shipping and prepay cells are also gated by clsOption flags.
            AddTotalsCell(CaptionText(label10, "تخفیف کلی"), 250, pnlDiscountInKosoratAndEzafatPanel, cmbDiscountType, txtDiscount, numDiscountPercent).Allowed = clsOption.ShowInvoiceTotalDiscount;
            AddTotalsCell(CaptionText(label15, "حمل و نقل"), 150, panel16, txtHamloNaghl).Allowed = clsOption.ShowInvoiceShipping;
            AddTotalsCell(CaptionText(label11, "مالیات"), 110, pnlTaxInpnlKosoratEzafat, numTax);
            AddTotalsCell(CaptionText(label19, "بیعانه"), 150, panel30, txtPrePay).Allowed = clsOption.ShowInvoicePrePay;
            // Footer custom inputs get a 180-wide cell each, with the input acting as its own
            // visibility source.
            foreach (KeyValuePair<string, Control> extra in InvoiceLevelInputs(InvoiceFieldPlace.Footer))
            {
                AddTotalsCell(extra.Key, 180, extra.Value, extra.Value);
            }
            // The description cell's width is never used, because LayoutTotals lays it out
            // separately. Its visibility source, panel30, is the same panel the prepay cell uses.
            descriptionCell = AddTotalsCell(CaptionText(label27, "توضیحات"), 0, panel30, txtDescription);

            // مانده فاکتور و جمع فاکتور
            tileMande = NewTile(CaptionText(label29, "مانده فاکتور"), Color.FromArgb(241, 245, 249), clrInk, txtMande);
            tileTotal = NewTile("جمع فاکتور", clrAccent, Color.White, txtTotalAmount);
            cardTotals.Controls.Add(tileMande);
            cardTotals.Controls.Add(tileTotal);
            // The remaining-balance tile appears only when prepay is shown and the invoice is not
            // a consignment type.
            tileMande.Visible = clsOption.ShowInvoicePrePay
                && !BellaVan.Classes.clsConsignment.IsConsignment((byte)_InvoiceType);
            BuildBalanceTiles();

            cardTotals.Resize += (a, b) => LayoutTotals();
        }

        /// <summary>
        /// Inputs are undocked so LayoutTotals can set their bounds directly. They start disabled
        /// when the old panel is disabled, and they then follow its EnabledChanged events.
        /// </summary>
        private TotalsCell AddTotalsCell(string caption, int width, Control oldPanel, params Control[] inputs)
        {
            TotalsCell cell = new TotalsCell();
            cell.Caption = NewCaption(caption);
            cell.Inputs = inputs;
            cell.Width = width;
            cell.VisibleSource = oldPanel;
            cardTotals.Controls.Add(cell.Caption);

            bool wasEnabled = oldPanel.Enabled;
            foreach (Control i in inputs)
            {
                i.Dock = DockStyle.None;
                if (!wasEnabled)
                {
                    i.Enabled = false;
                }
            }
            oldPanel.EnabledChanged += (a, b) =>
            {
                foreach (Control i in inputs)
                {
                    i.Enabled = oldPanel.Enabled;
                }
            };
            oldPanel.VisibleChanged += (a, b) =>
            {
                // bolTotalsPending merges several visibility changes in one message into a single
                // queued LayoutTotals. The handle check is there because BeginInvoke needs a
                // window handle.
                if (bolTotalsPending || !IsHandleCreated)
                {
                    return;
                }
                bolTotalsPending = true;
                BeginInvoke(new Action(() =>
                {
                    bolTotalsPending = false;
                    LayoutTotals();
                }));
            };
            totalsCells.Add(cell);
            return cell;
        }

        /// <summary>
        /// The source text box is hidden and only feeds the tile. Empty text is shown as 0, and
        /// every text change repaints the tile.
        /// </summary>
        private Panel NewTile(string caption, Color back, Color fore, TextBox source)
        {
            Panel tile = NewTile(() => caption, back, () => fore,
                () => clsDigits.Convert(string.IsNullOrEmpty(source.Text) ? "0" : source.Text));
            source.TextChanged += (a, b) => tile.Invalidate();
            source.Visible = false;
            return tile;
        }

        /// <summary>
        /// Caption, colour and value are functions, so each paint shows current values without
        /// rebuilding the tile. Accent tiles draw their caption in a light blue, and other tiles
        /// use the muted colour.
        /// </summary>
        private Panel NewTile(Func<string> caption, Color back, Func<Color> fore, Func<string> valueOf)
        {
            Panel tile = new Panel { BackColor = Color.White };
            Color capColor = back == clrAccent ? Color.FromArgb(219, 234, 254) : clrMuted;
            tile.Paint += (s, pe) =>
            {
                Graphics g = pe.Graphics;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // Only the rounded path is filled with the tile colour, so the panel's white
                // BackColor shows in the corners.
                using (System.Drawing.Drawing2D.GraphicsPath path = LoginPaint.RoundedRect(
                    new RectangleF(0.5f, 0.5f, tile.Width - 1, tile.Height - 1), 10))
                using (SolidBrush back2 = new SolidBrush(back))
                {
                    g.FillPath(back2, path);
                }
                Rectangle capR = new Rectangle(14, 6, tile.Width - 28, CaptionH);
                using (Font capF = new Font("Tahoma", 8.75F, FontStyle.Regular, GraphicsUnit.Point, 178))
                {
                    TextRenderer.DrawText(g, caption(), capF, capR, capColor,
                        TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
                }
                // حداکثر ۱۵ واحد با کوچک‌سازی خودکار تا ارقام بلند در کادر جا شوند
                string valueText = valueOf();
                Rectangle valR = new Rectangle(14, 24, tile.Width - 28, tile.Height - 28);
                // The value font starts at 15 and drops by 1 while the text is wider than the
                // value area, stopping at 9. For example, if the text fits only at 13, the fonts
                // are 15, 14 and then 13.
                float valSize = 15F;
                Font valF = new Font("Tahoma", valSize, FontStyle.Bold, GraphicsUnit.Point, 178);
                while (valSize > 9F
                       && TextRenderer.MeasureText(valueText, valF).Width > valR.Width)
                {
                    // Each oversized font is disposed before its replacement is created, and the
                    // last one is disposed after drawing.
                    valF.Dispose();
                    valSize -= 1F;
                    valF = new Font("Tahoma", valSize, FontStyle.Bold, GraphicsUnit.Point, 178);
                }
                TextRenderer.DrawText(g, valueText, valF, valR, fore(),
                    TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
                valF.Dispose();
            };
            tile.Resize += (a, b) => tile.Invalidate();
            return tile;
        }

        private void LayoutTotals()
        {
            // Setting bounds and heights here can raise Resize, which calls back into this method,
            // so bolTotalsBusy stops that nested run.
            if (cardTotals == null || bolTotalsBusy)
            {
                return;
            }
            bolTotalsBusy = true;
            try
            {
                // capY is also the left margin, and cursor moves leftwards from the right edge
                // minus 16.
                int capY = 16;
                int right = cardTotals.ClientSize.Width - 16;
                const int rowH = 72;
                const int gapX = 14;
                const int gapY = 14;
                int row = 0;
                int cursor = right;
                foreach (TotalsCell cell in totalsCells)
                {
                    if (cell == descriptionCell)
                    {
                        continue;
                    }
                    // A cell is placed only when it is allowed and its source panel is visible. A
                    // hidden cell also has its caption hidden.
                    bool shown = cell.Allowed && OwnVisible(cell.VisibleSource);
                    cell.Caption.Visible = shown;
                    if (!shown)
                    {
                        continue;
                    }
                    // A cell is never wider than the card's usable width nor narrower than 80.
                    int w = Math.Min(cell.Width, Math.Max(80, right - capY));
                    // A cell starts a new row when it would cross the left margin, except when it
                    // is the first cell in its row. For example, with right at 484, widths 250 and
                    // 150 land at x 234 and 70, and the 110 cell moves to a new row at x 374.
                    if (cursor - w < capY && cursor != right)
                    {
                        row++;
                        cursor = right;
                    }
                    int x = cursor - w;
                    int y = gapY + row * rowH;
                    cell.Caption.Bounds = new Rectangle(x, y, w, CaptionH);
                    PlaceCellInputs(cell, x, y + CaptionH + 4, w);
                    cursor = x - gapX;
                }

                // Tiles are stacked in this order, each with a preferred width. The balance tiles
                // are included only when bolBalanceTiles is set.
                bool balances = bolBalanceTiles;
                var stack = new List<KeyValuePair<Panel, int>>();
                if (balances)
                {
                    stack.Add(new KeyValuePair<Panel, int>(tileFinalBalance, 215));
                }
                stack.Add(new KeyValuePair<Panel, int>(tileTotal, 230));
                if (balances)
                {
                    stack.Add(new KeyValuePair<Panel, int>(tilePrevBalance, 215));
                }
                if (OwnVisible(tileMande))
                {
                    stack.Add(new KeyValuePair<Panel, int>(tileMande, 190));
                }
                // The stack width is the sum of the preferred widths, plus the gaps between tiles,
                // plus 18.
                int stackW = stack.Sum(t => t.Value) + StripRow2Pad * (stack.Count - 1) + 18;
                // جمع‌ها روی خط ورودی‌ها می‌نشینند مگر اینکه توصیف کجا برود نداشته باشد
                bool sameRow = row == 0 && !(cursor - capY - stackW < 200);
                int descRight = sameRow ? (capY + stackW) : capY;
                int descW = cursor - descRight;
                // A description narrower than 200 moves to a new row at full width, unless its
                // current row is still empty.
                if (descW < 200 && cursor != right)
                {
                    row++;
                    cursor = right;
                    descW = cursor - capY;
                }
                descW = Math.Max(80, descW);
                int descY = gapY + row * rowH;
                descriptionCell.Caption.Bounds = new Rectangle(cursor - descW, descY, descW, CaptionH);
                FieldStyler.Move(txtDescription, cardTotals, new Rectangle(cursor - descW, descY + CaptionH + 4, descW, FieldH));
                descriptionCell.Caption.Visible = true;

                int tileH = 60;
                int tilesY = descY;
                int each = 0;
                // When the tiles get their own row, they share its width equally, each clamped
                // between 60 and 360, instead of using their preferred widths.
                if (!sameRow)
                {
                    row++;
                    tilesY = gapY + row * rowH;
                    each = Math.Max(60, Math.Min(360, (right - capY - StripRow2Pad * (stack.Count - 1)) / stack.Count));
                }
                int tileX = capY;
                foreach (KeyValuePair<Panel, int> spec in stack)
                {
                    int w = sameRow ? spec.Value : each;
                    spec.Key.SetBounds(tileX, tilesY, w, tileH);
                    tileX += w + StripRow2Pad;
                }
                // The amount-in-words label sits under the tiles and spans their width, or the
                // full width when they have their own row.
                int wordsW = Math.Max(80, sameRow ? tileX - StripRow2Pad - capY : right - capY);
                lblAmountWords.Bounds = new Rectangle(capY, tilesY + tileH + 4, wordsW, 18);

                // The height covers every row plus room for the words label and the bottom
                // padding. For example, 2 rows with padding 12 give 14+144-12+22+14+12 = 194.
                int newH = gapY + (row + 1) * rowH - 12 + 22 + 14 + pnlTotalsHost.Padding.Bottom;
                if (pnlTotalsHost.Height != newH)
                {
                    pnlTotalsHost.Height = newH;
                    // چیدمانِ فرزندها را با هدر/ردیف‌های جدید همراه کن؛
                    // وگرنه دکمه‌ها تا تغییر بعدی در محل سطر قدیم می‌مانند
                    pnlTotalsHost.PerformLayout();
                    if (IsHandleCreated)
                    {
                        // After a height change, the form and host layouts are re-run later,
                        // followed by one more LayoutTotals pass. By then bolTotalsBusy has
                        // already been cleared.
                        BeginInvoke(new Action(() => { PerformLayout(); pnlTotalsHost.PerformLayout(); LayoutTotals(); }));
                    }
                }
                UpdateMinContentHeight();
                cardTotals.Invalidate();
                if (IsHandleCreated)
                {
                    BeginInvoke(new Action(() => ClearComboSelection(cardTotals)));
                }
            }
            finally
            {
                // The flag is cleared even after an exception, so later layouts are not blocked
                // for good.
                bolTotalsBusy = false;
            }
        }

        /// <summary>
        /// A single input takes the full cell. With more inputs, the first goes on the right at up
        /// to 104 wide, and the others all share the same rectangle to its left. For example, width
        /// 250 gives 104 on the right and 138 on the left.
        /// </summary>
        private void PlaceCellInputs(TotalsCell cell, int x, int y, int width)
        {
            if (cell.Inputs.Length == 1)
            {
                FieldStyler.Move(cell.Inputs[0], cardTotals, new Rectangle(x, y, width, FieldH));
                return;
            }
            int pctW = Math.Min(104, width / 2);
            FieldStyler.Move(cell.Inputs[0], cardTotals, new Rectangle(x + width - pctW, y, pctW, FieldH));
            for (int i = 1; i < cell.Inputs.Length; i++)
            {
                FieldStyler.Move(cell.Inputs[i], cardTotals,
                    new Rectangle(x, y, Math.Max(40, width - pctW - 8), FieldH));
            }
        }

        // نوار دکمه‌های پایین جدول با پس‌زمینه سفید
        private void StyleButtonBar()
        {
            // The button bar gets a white 62-high style with a hairline along its top edge, and
            // its child controls are made white as well.
            tblLayoutJaltelin.BackColor = Color.White;
            tblLayoutJaltelin.Padding = new Padding(12, 8, 12, 8);
            tblLayoutJaltelin.Height = 62;
            tblLayoutJaltelin.Paint += (s, pe) =>
            {
                // برای هماهنگی با خطوط زیر جدول
                using (Pen p = new Pen(clrHairline))
                {
                    pe.Graphics.DrawLine(p, 0, 0, tblLayoutJaltelin.Width, 0);
                }
            };
            foreach (Control c in tblLayoutJaltelin.Controls)
            {
                c.BackColor = Color.White;
            }
        }
    }
}
