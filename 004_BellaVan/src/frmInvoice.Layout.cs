/*
 * Builds the modern invoice screen on top of the classic designer controls. On load the form picks
 * the compact or modern composition, and if building fails it shows the classic panels again; grid
 * column layout and digit handling are then set up either way. The modern path creates a header
 * strip with a title and flat action buttons. It then builds an info row, where the classic buyer
 * group's children are re-parented into a party card and the document, header-level and currency
 * inputs are gathered into a summary card, followed by the items, totals and button bar.
 * LayoutInfo is the central re-layout routine: it runs on info-panel resize and, posted through
 * BeginInvoke, whenever a summary input's visibility changes, with bolLayoutBusy guarding against
 * re-entry. MovePartyControls writes partyBaseWidth, partySelectorOnly and partyHeight, which
 * FitPartyWidth and LayoutInfo read, so the party controls must be moved before the first info
 * layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace BellaVan
{
    // چیدمان تازه صفحه فروش/خرید
    public partial class frmInvoice
    {

        /// <summary>
        /// Persists the grid's column order only after the user moves a column. It does nothing
        /// while a saved layout is being applied, so restoring an order does not re-save it, and
        /// nothing before the layout is marked ready or for add and remove actions.
        /// </summary>
        private void grdFactor_ColumnsCollectionChanged(object sender, Telerik.WinControls.Data.NotifyCollectionChangedEventArgs e)
        {
            if (bolApplyingColumnLayout || !bolColumnLayoutReady
                || e.Action != Telerik.WinControls.Data.NotifyCollectionChangedAction.Move)
                return;
            try
            {
                var lstLayout = CurrentColumnLayout();
                // True only when this invoice type (the enum cast to byte picks its key) has no
                // saved layout text of its own but the shared key does, meaning the columns on
                // screen were loaded from the shared entry.
                bool bolSharedFallback = string.IsNullOrEmpty(clsOption.TextOptionGet(ColumnLayoutKeyOf((byte)_InvoiceType)))
                    && !string.IsNullOrEmpty(clsOption.TextOptionGet(ColumnLayoutKeyAll));
                SaveColumnLayout(lstLayout, bolSharedFallback);
            }
            catch (System.Exception ex) { clsErrorLog.Write(ex, "ذخیره ترتیب ستون‌های فاکتور"); }
        }
        /// <summary>
        /// در چیدمان تازه، بخش‌های صفحهٔ کلاسیک پنهان می‌شوند.
        /// </summary>
        private void HideLegacyLayout()
        {
            // These are the classic containers whose children the modern builders have re-parented
            // into the new cards.
            panelHeaderFooterBody1.Visible = radGroupBox1.Visible = radGroupBox3.Visible =
                panel2.Visible = false;
            panel32.Visible = false;
        }

        /// <summary>
        /// base.OnLoad runs first, so Load event handlers have finished before the layout is built
        /// over the designer controls.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // No layout is built in the designer or for a form that is already closing.
            if (DesignMode || IsDisposed || Disposing) return;
            try
            {
                SetupInvoiceCurrency();
                // The option picks exactly one composition; both share the catch below.
                if (clsOption.InvoiceCompactLayout) BuildCompactLayout();
                else BuildModernLayout();
            }
            catch (Exception ex)
            {
                // چیدمان تازه شکست خورده؛ جزئیات ثبت و صفحه کلاسیک نمایش داده شود
                LayoutError = ex.ToString();
                clsErrorLog.Write(ex, "چیدمان فاکتور");
                // On failure the classic containers are made visible again so the form stays
                // usable, and LayoutError keeps the full exception text.
                panelHeaderFooterBody1.Visible = panel2.Visible = radGroupBox1.Visible = radGroupBox3.Visible = true;
            }
            // Column setup runs whichever layout succeeded, in its own try so a grid failure
            // cannot undo the page layout.
            try { SetupInvoiceColumnLayout(); }
            catch (System.Exception ex) { clsErrorLog.Write(ex, "چیدمان ستون‌های فاکتور"); }
            clsDigits.AttachNow(this);
            // With no customer preselected, initial focus is posted rather than set directly, so
            // it runs after loading finishes; BeginInvoke needs a created handle.
            if (ucCustomerSelect1.TblCustomerInstance == null && IsHandleCreated)
                BeginInvoke(new Action(FocusDocStart));
        }
        // تمرکز اولیه در مشخصات سند — شماره یا تاریخ که قابل ویرایش هستند
        private void FocusDocStart()
        {
            // The posted call can arrive after the form has closed.
            if (!IsHandleCreated || IsDisposed) return;
            DocHeader.FocusFirst(this, txtDocumentNumber, mskDateSales);
        }
        /// <summary>برچسب‌ها و فیلدهای صفحه برای فاکتور خرید تنظیم می‌شوند.</summary>
        private void ApplyPurchaseOverview()
        {
            // The salesman rule is applied for every invoice type, before the purchase-only early
            // return.
            ApplySalesManSetting();
            if (_InvoiceType != ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.PurchaseFactor)
                return;
            lblKarshenaseForosh.Text = "کارشناس خرید :";
            lblDateDelivery.Text = "تاریخ دریافت کالا :";
            // The delivery date is shown and editable only when the SelectDateOfDelivery option is
            // on.
            lblDateDelivery.Visible = mskDateDelivery.Visible = mskDateDelivery.Enabled = clsOption.SelectDateOfDelivery;
            lblDeliveryType.Visible = cmDeliveryType.Visible = false;
        }

        /// <summary>نمایش کارشناس بر اساس تنظیم سیستم.</summary>
        private void ApplySalesManSetting()
        {
            // When the option is 1, only purchase invoices force the salesman label and combo
            // visible, and other types keep their designer state; any other value hides both.
            if (clsOption.SelectSalesManInSales == 1)
            {
                if (_InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.PurchaseFactor)
                    lblKarshenaseForosh.Visible = cmbSalesMan.Visible = cmbSalesMan.Enabled = true;
            }
            else
                lblKarshenaseForosh.Visible = cmbSalesMan.Visible = false;
        }

        // ───────────────────────────────────────────────────────────────
        //  Modern invoice composition — a fixed header/document grid over
        //  the legacy trade details.
        // ───────────────────────────────────────────────────────────────
        #region ModernLayout

        private void BuildModernLayout()
        {
            // Only a normal, non-modal window is maximized.
            if (WindowState == System.Windows.Forms.FormWindowState.Normal && !Modal)
                WindowState = System.Windows.Forms.FormWindowState.Maximized;
            // Raises the minimum size to at least 1000×560 while keeping any larger existing
            // minimum.
            MinimumSize = new System.Drawing.Size(Math.Max(MinimumSize.Width, 1000), Math.Max(MinimumSize.Height, 560));
            // Suspending layout while the panels are added lets docking be computed once at
            // ResumeLayout(true).
            SuspendLayout();
            try
            {
                BackColor = clrPage;
                BuildHeader();
                BuildInfoCards();
                BuildItemsCard();
                BuildTotals();
                StyleButtonBar();
                // Each BringToFront moves its control to z-order 0, and docking is processed from
                // the back. pnlHead therefore claims its edge first, followed by pnlInfo, the
                // button-bar table and the totals, and pnlItemsHost, front-most, docks last into
                // what remains.
                foreach (Control c in new Control[] { pnlHead, pnlInfo, tblLayoutJaltelin, pnlTotalsHost, pnlItemsHost })
                    c.BringToFront();
                // صفحه کلاسیک پنهان می‌شود
                HideLegacyLayout();
                // Tab order runs header, info row, items, totals, then the button bar.
                pnlHead.TabIndex = 0;
                pnlInfo.TabIndex = 1;
                pnlItemsHost.TabIndex = 2;
                pnlTotalsHost.TabIndex = 3;
                tblLayoutJaltelin.TabIndex = 4;
            }
            finally { ResumeLayout(true); }
            // These run after ResumeLayout so they measure docked, real client sizes.
            LayoutInfo();
            LayoutTotals();
            StartFooterBalanceLoad();
            HideButtonBar();
        }

        #endregion
        // آیا خودِ کنترل نمایش دارد، مستقل از نمایش پدرانش؟ GetState(2) همین مقدار را برمی‌گرداند.
        private static bool OwnVisible(Control c)
        {
            // Visible reads false while any parent is hidden, and the classic panels are hidden
            // here, so the control's own flag is read instead (under Mono, where the method is not
            // found, through clsDocActions).
            return miGetState == null ? clsDocActions.OwnVisible(c) : (bool)miGetState.Invoke(c, new object[] { 2 });
        }

        /// <summary>
        /// Normalizes a caption: line breaks become spaces and trailing ASCII or full-width colons
        /// are stripped, so "Date :\r\n" becomes "Date". A null label uses the fallback as the
        /// source, which lets callers clean a group box title this way. An empty result returns the
        /// fallback.
        /// </summary>
        private static string CaptionText(System.Windows.Forms.Label l, string fallback)
        {
            string t = l != null ? l.Text : fallback;
            t = (t ?? "").Replace("\r", " ").Replace("\n", " ").Trim().TrimEnd(':', '：').Trim();
            return t.Length == 0 ? fallback : t;
        }

        /// <summary>
        /// AutoSize is off because LayoutInfo sets the bounds explicitly, and AutoEllipsis
        /// truncates captions wider than their column.
        /// </summary>
        private static Label NewCaption(string text)
        {
            return new Label
            {
                AutoSize = false, Text = text, RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, 178), ForeColor = clrCaption,
                BackColor = Color.Transparent, AutoEllipsis = true
            };
        }

        private static SettingsCard NewCard(string title)
        {
            return new SettingsCard
            {
                Title = title, RightToLeft = RightToLeft.Yes, Font = new Font("Tahoma", 10f, FontStyle.Regular, GraphicsUnit.Point, 178),
                BorderColor = clrHairline, AccentColor = clrAccent, TitleColor = clrInk
            };
        }

        // نوع فاکتور خرید/مرجوعی خرید؟ برچسب معاملات طرف را تغییر می‌دهد
        private bool IsBuyType()
        {
            // Used only to choose the header icon here.
            return _InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.PurchaseFactor
                || _InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.ReturnPurchase
                || _InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.PreInvoicePurchase
                || (int)_InvoiceType == 17;
        }

        /// <summary>
        /// Compares Tag case-insensitively with the Document_Type names. A null or unmatched Tag
        /// (Convert.ToString gives "" for null) reads as new entry.
        /// </summary>
        private string ModeText()
        {
            string tag = Convert.ToString(Tag).ToLower();
            if (tag == ObvaVo.Windows.Enumaration.Document_Type.viewtype.ToString().ToLower()) return "مشاهده";
            if (tag == ObvaVo.Windows.Enumaration.Document_Type.edittype.ToString().ToLower()) return "اصلاح";
            return "ثبت جدید";
        }

        private void BuildHeader()
        {
            // Header strip docked to the top; its height of 68 fits the 44-pixel icon box at y=12
            // with a 12-pixel margin below.
            pnlHead = new Panel();
            pnlHead.Dock = DockStyle.Top;
            pnlHead.Height = 68;
            pnlHead.BackColor = Color.White;
            pnlHead.RightToLeft = RightToLeft.Yes;
            Controls.Add(pnlHead);

            // The icon is rendered once and reused by every paint.
            System.Drawing.Image icon = ButtonStyler.RenderIcon(IsBuyType() ? "\uE7BF" : "\uE8A5", clrAccent, 24);
            pnlHead.Paint += delegate(object s, System.Windows.Forms.PaintEventArgs pe)
            {
                System.Drawing.Graphics g = pe.Graphics;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // A 44×44 rounded square whose right side sits 16 pixels from the panel's right
                // edge.
                var box = new System.Drawing.Rectangle(pnlHead.Width - 16 - 44, 12, 44, 44);
                using (var bg = LoginPaint.RoundedRect(box, 10))
                using (var br = new System.Drawing.SolidBrush(clrAccentSoft)) g.FillPath(br, bg);
                // Centers the icon within the box.
                g.DrawImage(icon, box.X + (box.Width - icon.Width) / 2, box.Y + (box.Height - icon.Height) / 2);
                // One-pixel hairline along the bottom edge.
                using (var pen = new Pen(clrHairline)) g.DrawLine(pen, 0, pnlHead.Height - 1, pnlHead.Width, pnlHead.Height - 1);
            };

            lblTitr.Parent = pnlHead;
            lblTitr.Dock = DockStyle.None;
            lblTitr.AutoSize = false;
            lblTitr.BackColor = Color.Transparent;
            lblTitr.ForeColor = clrInk;
            lblTitr.Font = new Font("Tahoma", 14f, FontStyle.Bold, GraphicsUnit.Point, 178);
            lblTitr.TextAlign = ContentAlignment.MiddleLeft;
            lblTitr.RightToLeft = RightToLeft.Yes;
            lblTitr.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            // Initial bounds only; place recomputes them on every resize.
            lblTitr.SetBounds(pnlHead.Width - 16 - 44 - 12 - 460, StripRow2Pad, 460, 28);

            var sub = new Label();
            sub.AutoSize = false;
            sub.RightToLeft = RightToLeft.Yes;
            sub.TextAlign = ContentAlignment.MiddleLeft;
            sub.Font = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, 178);
            sub.ForeColor = clrMuted;
            sub.BackColor = Color.Transparent;
            // Subtitle is the invoice type name, or a generic label when empty, joined to the mode
            // text.
            sub.Text = (string.IsNullOrEmpty(strInvoiceTypeName) ? "فاکتور" : strInvoiceTypeName) + "  •  " + ModeText();
            sub.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            pnlHead.Controls.Add(sub);
            EventHandler place = delegate
            {
                // rr is the title's right edge, left of the icon box. For a width of 1200, rr is
                // 1128. If the rightmost header button ends at 500, leftEdge is 512 and the
                // subtitle width is min(460, 616) = 460, clamped to at least 120.
                int rr = pnlHead.ClientSize.Width - 16 - 44 - 12;   // right edge of title coordinates
                var leftEdge = 0;
                // Only buttons already re-parented into the header push leftEdge, so a skipped
                // button is not counted.
                foreach (System.Windows.Forms.Control c in new System.Windows.Forms.Control[] { btnActions, btnPdfImport, btnProduct, btnCustomer })
                    if (c != null && ReferenceEquals(c.Parent, pnlHead)) leftEdge = Math.Max(leftEdge, c.Right + 12);
                int width = Math.Max(120, Math.Min(460, rr - leftEdge));
                // The title stays 460 wide right-aligned to rr; only the subtitle uses the clamped
                // width.
                lblTitr.SetBounds(rr - 460, StripRow2Pad, 460, 28);
                lblTitr.Left = rr - lblTitr.Width;
                sub.SetBounds(rr - width, 38, width, CaptionH);
            };
            pnlHead.Resize += place;
            // Runs once now; it runs again after the buttons are placed, because leftEdge depends
            // on their positions.
            place(pnlHead, EventArgs.Empty);

            NewActionsButton();
            // The tooltip is registered in components, created if null, so it is disposed with the
            // form.
            new ToolTip(components ?? (components = new System.ComponentModel.Container()))
                .SetToolTip(btnActions, ActionsTip);
            btnActions.Text = ActionsText;
            NewPdfButton();
            // دکمه‌های عملیات به صورت تخت از سمت چپ نوار سربرگ چیده می‌شوند
            int left = 16;
            // Buttons are laid out from x=16 toward the right. Each is its text width plus 52
            // pixels for the 16-pixel icon and padding, with an 8-pixel gap: a 60-pixel text gives
            // width 112, and the next button starts at 136.
            foreach (System.Windows.Forms.Button btn in new System.Windows.Forms.Button[] { btnActions, btnPdfImport, btnProduct, btnCustomer })
            {
                // When the PDF button is not shown, it is skipped and keeps its current parent.
                if (ReferenceEquals(btn, btnPdfImport) && !PdfButtonShown()) continue;
                btn.Parent = pnlHead;
                btn.Dock = DockStyle.None;
                btn.FlatStyle = FlatStyle.Flat;
                btn.FlatAppearance.BorderSize = 1;
                btn.FlatAppearance.BorderColor = clrHairline;
                btn.FlatAppearance.MouseOverBackColor = Color.FromArgb(239, 246, 255);
                btn.BackColor = Color.White;
                btn.ForeColor = clrInk;
                btn.UseVisualStyleBackColor = false;
                // تصویر پس‌زمینه خاموش تا همیشه بستر سفید دیده شود
                btn.BackgroundImage = null;
                btn.Image = ButtonStyler.RenderIcon(ReferenceEquals(btn, btnActions) ? "\uE700"
                                                    : ReferenceEquals(btn, btnPdfImport) ? "\uE8E5"
                                                    : ReferenceEquals(btn, btnProduct) ? "\uE7B8" : "\uE77B", clrAccent, 16);
                btn.ImageAlign = ContentAlignment.MiddleLeft;
                btn.TextImageRelation = TextImageRelation.ImageBeforeText;
                btn.TextAlign = ContentAlignment.MiddleCenter;
                btn.RightToLeft = RightToLeft.Yes;
                btn.Font = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, 178);
                btn.Cursor = Cursors.Hand;
                btn.TabStop = false;
                btn.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                ButtonStyler.StyleOutline(btn);
                // Width is measured after the font is set, so it matches the rendered text.
                int btnWidth = TextRenderer.MeasureText(btn.Text, btn.Font).Width + 52;
                btn.SetBounds(left, 16, btnWidth, FieldH);
                left += btnWidth + 8;
            }
            // Re-places the title and subtitle now that button positions are known.
            place(pnlHead, EventArgs.Empty);
        }
        #region Info

        // ───────────────────────────────────────────────────────────────
        //  Info row: party card beside the invoice summary card
        // ───────────────────────────────────────────────────────────────
        private void BuildInfoCards()
        {
            // The info row docks below the header; LayoutInfo sets its height.
            pnlInfo = new Panel();
            pnlInfo.Dock = DockStyle.Top;
            pnlInfo.BackColor = clrPage;
            pnlInfo.RightToLeft = RightToLeft.Yes;
            pnlInfo.Padding = new System.Windows.Forms.Padding(12, 12, 12, 0);
            Controls.Add(pnlInfo);

            // The buyer group box title, cleaned of colons, becomes the party card title.
            cardParty = NewCard(CaptionText(null, grpMoshakhasateKharidar.Text));
            cardParty.Dock = DockStyle.Right;
            cardParty.TabIndex = 1;
            // A 12-pixel spacer between the party and summary cards.
            var telbebex = new Panel(); telbebex.Dock = DockStyle.Right; telbebex.Width = 12; telbebex.BackColor = clrPage;
            cardSummary = NewCard(CaptionText(null, grpKoliateFactor.Text));
            cardSummary.Dock = DockStyle.Fill;
            cardSummary.TabIndex = 0;
            // Add order matters too: the control added last docks first, so cardParty takes the
            // right edge, telbebex sits to its left and cardSummary fills the rest.
            pnlInfo.Controls.Add(cardSummary);
            pnlInfo.Controls.Add(telbebex);
            pnlInfo.Controls.Add(cardParty);
            // Party controls are moved first so the header rule, brought to front afterwards,
            // draws over them. The summary fields are collected last.
            MovePartyControls();
            AddHeaderRule(cardParty);
            CollectSummaryFields();
            // Every resize of the info row re-runs the summary layout.
            pnlInfo.Resize += delegate { LayoutInfo(); };
        }
    
        /// <summary>
        /// Draws a one-pixel rule at y=38, inset 16 pixels on each side, that tracks the card
        /// width; Math.Max keeps the width from going negative on a narrow card.
        /// </summary>
        private static void AddHeaderRule(SettingsCard card)
        {
            var rule = new Panel();
            rule.BackColor = System.Drawing.Color.FromArgb(238, 240, 243);
            rule.TabStop = false;
            EventHandler place = delegate { rule.SetBounds(16, 38, Math.Max(0, card.Width - 32), 1); };
            card.Resize += place;
            place(card, EventArgs.Empty);
            card.Controls.Add(rule);
            rule.BringToFront();
        }

        // فرزندان پاکت مشخصات خریدار با همان چیدمان طراحی به کارت طرف حساب منتقل می‌شوند.
        private void MovePartyControls()
        {
            // Children are copied to an array first, because setting a child's Parent removes it
            // from source.Controls during the loop.
            Control source = grpMoshakhasateKharidar;
            var children = new Control[source.Controls.Count];
            source.Controls.CopyTo(children, 0);

            // آیا تنها فیلد قابل‌دید، انتخابگر مشتری است؟ و بالاترین لبهٔ فیلدهای قابل‌دید
            bool selectorOnly = true;
            // Only visible undocked children set minTop; decorated fields are measured by their
            // frame, not the inner control.
            int minTop = int.MaxValue;
            foreach (Control c in children)
            {
                if (!OwnVisible(c)) continue;
                if (!ReferenceEquals(c, ucCustomerSelect1)) selectorOnly = false;
                System.Drawing.Rectangle frame = FieldStyler.IsDecorated(c) ? FieldStyler.FrameOf(c) : c.Bounds;
                if (c.Dock == DockStyle.None) minTop = Math.Min(minTop, frame.Top);
            }
            // With no such child the offset is based on 0.
            if (minTop == int.MaxValue) minTop = 0;
            StyleSelectorCaptions(ucCustomerSelect1);
            // Shifts the topmost visible field to y=44, just below the rule at 38; for example,
            // minTop 20 gives an offset of 24.
            int offsetY = 44 - minTop;
            // When the customer selector is the only visible field, it is also shifted
            // horizontally so its left edge sits at 16.
            int offsetX = selectorOnly ? 16 - ucCustomerSelect1.Left : 0;

            foreach (Control c in children)
            {
                // Docked children are undocked but keep the bounds docking gave them, plus the
                // offsets. Hidden children move with the same offsets too.
                if (c.Dock != DockStyle.None)
                {
                    System.Drawing.Rectangle r = c.Bounds;
                    c.Dock = DockStyle.None;
                    c.Parent = cardParty;
                    c.Bounds = new System.Drawing.Rectangle(r.X + offsetX, r.Y + offsetY, r.Width, r.Height);
                }
                else if (FieldStyler.IsDecorated(c))
                {
                    // Decorated fields move through FieldStyler so the frame and the inner control
                    // stay together.
                    System.Drawing.Rectangle frame = FieldStyler.FrameOf(c);
                    frame.Offset(offsetX, offsetY);
                    FieldStyler.Move(c, cardParty, frame);
                }
                else
                {
                    System.Drawing.Rectangle r = c.Bounds;
                    c.Parent = cardParty;
                    c.Bounds = new System.Drawing.Rectangle(r.X + offsetX, r.Y + offsetY, r.Width, r.Height);
                }
            }
            if (selectorOnly)
            {
                TightenSelectorCaptions(ucCustomerSelect1);
                int fieldTop = InnerFieldTop(ucCustomerSelect1);
                // Places the selector so its inner text field's frame starts at y=70; an inner top
                // of 30 gives Top 40.
                if (fieldTop >= 0) ucCustomerSelect1.Top = 70 - fieldTop;
            }
            // مشخصات مشتری زیر پایین‌ترین فیلد قابل‌دید قرار می‌گیرد
            if (OwnVisible(pnlCustomerProperty))
            {
                int bottom = 0;
                foreach (Control c in cardParty.Controls)
                    if (!ReferenceEquals(c, pnlCustomerProperty) && OwnVisible(c))
                        bottom = Math.Max(bottom, FieldStyler.IsDecorated(c) ? FieldStyler.FrameOf(c).Bottom : c.Bottom);
                // The customer details panel sits 4 pixels below the lowest other visible control.
                pnlCustomerProperty.Top = bottom + 4;
            }
            int maxBottom = 0;
            foreach (Control c in cardParty.Controls)
                if (OwnVisible(c))
                    maxBottom = Math.Max(maxBottom, FieldStyler.IsDecorated(c) ? FieldStyler.FrameOf(c).Bottom : c.Bottom);
            // Selector-only cards are the selector plus 16 pixels of margin on each side;
            // otherwise the card keeps the group box width.
            cardParty.Width = selectorOnly ? ucCustomerSelect1.Width + 32 : source.Width;
            partyBaseWidth = cardParty.Width;
            partySelectorOnly = selectorOnly;
            // partyHeight is the lowest visible bottom plus 12, which LayoutInfo uses as the
            // minimum info height.
            partyHeight = maxBottom + 16 - 4;
        }
        // کارت خلاصه فاکتور تعداد متفاوتی فیلد قابل‌نمایش دارد؛ عرض کارت طرف حساب به همان نسبت همگام می‌شود.
        // فضای اضافه، تا دو برابر عرض پایه، به کارت طرف حساب داده می‌شود.
        private void FitPartyWidth(int visibleSummaryCount)
        {
            // Only the selector-only card stretches, and only after MovePartyControls has recorded
            // a base width.
            if (!partySelectorOnly || partyBaseWidth <= 0) return;
            int cards = Math.Max(1, visibleSummaryCount);
            // Estimates the summary card's needed width: 32 pixels of padding, 216 per field and
            // 14 between fields, so 3 fields need 708.
            int summaryWidth = 32 + cards * 216 + (cards - 1) * (2 * 7);
            // Leftover width after the row padding (24), the 12-pixel spacer, the base party width
            // and the summary estimate.
            int share = pnlInfo.ClientSize.Width - pnlInfo.Padding.Horizontal - 12
                      - partyBaseWidth - summaryWidth;
            // Extra width is clamped between 0 and the base width. With an info row of 1400, a
            // base of 300 and 3 fields, the leftover is 356, clamped to 300, giving 600.
            int width = partyBaseWidth + Math.Max(0, Math.Min(share, partyBaseWidth));
            // Returning when unchanged avoids triggering another dock pass.
            if (cardParty.Width == width) return;
            cardParty.Width = width;
            // The selector keeps its 16-pixel margins inside the widened card.
            ucCustomerSelect1.Width = width - 32;
            // Re-docks at once so the summary card's width is current before LayoutInfo measures
            // it.
            pnlInfo.PerformLayout();
        }

        // ردیف عنوان انتخابگر تا بالای فیلد داخلی آن بلند و خود انتخابگر به همان اندازه بلندتر می‌شود.
        private static void TightenSelectorCaptions(System.Windows.Forms.Control selector)
        {
            // Uses the first TableLayoutPanel that is a direct child of the selector.
            System.Windows.Forms.TableLayoutPanel grid = null;
            foreach (object item in selector.Controls)
            {
                grid = item as System.Windows.Forms.TableLayoutPanel;
                if (grid != null) break;
            }
            // Needs at least two rows with an absolute first row; otherwise nothing changes.
            if (grid == null || grid.RowStyles.Count < 2
                || grid.RowStyles[0].SizeType != System.Windows.Forms.SizeType.Absolute) return;
            int field = InnerFieldTop(selector);
            if (field < 0) return;
            // Example: an inner field top of 40 and a first row of 20 give a gap of 14, so the row
            // becomes 34 and the selector grows by 14.
            int gap = field - 4 - 2 - (int)grid.RowStyles[0].Height;
            // Nothing changes when the gap is already zero or negative.
            if (gap <= 0) return;
            grid.RowStyles[0] = new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute,
                                                                  grid.RowStyles[0].Height + gap);
            selector.Height += gap;
            grid.PerformLayout();
        }

        private static int InnerFieldTop(System.Windows.Forms.Control selector)
        {
            // Forces pending layout so the positions read below are current.
            selector.PerformLayout();
            foreach (object item in selector.Controls)
                ((System.Windows.Forms.Control)item).PerformLayout();
            // Depth-first walk over the selector's descendants, returning the smallest frame top
            // of any decorated text box, or -1 if none exists.
            int best = -1;
            var walk = new System.Collections.Generic.Stack<System.Windows.Forms.Control>();
            walk.Push(selector);
            while (walk.Count > 0)
                foreach (System.Windows.Forms.Control c in walk.Pop().Controls)
                    if (c is System.Windows.Forms.TextBoxBase && FieldStyler.IsDecorated(c))
                    {
                        int top = FieldStyler.FrameOf(c).Top;
                        // Converts to selector coordinates by adding each ancestor's Top, stopping
                        // before the selector itself.
                        for (System.Windows.Forms.Control p = c.Parent; p != null && !ReferenceEquals(p, selector); p = p.Parent) top += p.Top;
                        if (best < 0 || top < best) best = top;
                    }
                    else if (c.HasChildren) walk.Push(c);
            return best;
        }

        // برچسب‌های داخل انتخابگر مشتری به سبک عنوان فیلدهای کارت درمی‌آیند.
        private static void StyleSelectorCaptions(System.Windows.Forms.Control selector)
        {
            // Only labels two levels deep (children of the selector's direct children) are
            // restyled.
            foreach (object card in selector.Controls)
                foreach (object item in ((System.Windows.Forms.Control)card).Controls)
                {
                    System.Windows.Forms.Label l = item as System.Windows.Forms.Label;
                    if (l == null) continue;
                    l.AutoSize = false;
                    l.Dock = System.Windows.Forms.DockStyle.Fill;
                    // Dock Fill with bottom alignment keeps each caption just above its field
                    // cell.
                    l.TextAlign = ContentAlignment.BottomLeft;
                    l.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
                    l.Font = new System.Drawing.Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, 178);
                    l.ForeColor = clrCaption;
                    // Only a trailing ASCII colon is stripped here.
                    l.Text = l.Text.Trim().TrimEnd(':').Trim();
                }
        }

        // انتخاب متن در کامبوهای قابل‌تایپ برداشته می‌شود، مگر کامبویی که اکنون فوکوس دارد.
        private void ClearComboSelection(System.Windows.Forms.Control parent)
        {
            // Recurses through containers, but not into the children of an editable combo it
            // clears.
            foreach (System.Windows.Forms.Control c in parent.Controls)
            {
                System.Windows.Forms.ComboBox combo = c as System.Windows.Forms.ComboBox;
                // DropDownList combos have no editable text, the focused combo keeps its selection
                // so typing is not disturbed, and setting SelectionLength needs a handle.
                if (combo != null && combo.DropDownStyle != System.Windows.Forms.ComboBoxStyle.DropDownList
                    && !combo.Focused && combo.IsHandleCreated)
                    combo.SelectionLength = 0;
                else if (c.HasChildren)
                    ClearComboSelection(c);
            }
        }

        // فیلدهای سند، فیلدهای سطح فاکتور و ارزها در کارت خلاصه گردآوری می‌شوند.
        private void CollectSummaryFields()
        {
            // The call order sets the order in summaryFields, which LayoutInfo places right to
            // left, row by row.
            AddSummaryField(CaptionText(label7, "شماره فاکتور"), txtDocumentNumber);
            AddSummaryField(CaptionText(label4, "تاریخ فاکتور"), mskDateSales);
            AddSummaryField(CaptionText(lblKarshenaseForosh, "کارشناس"), cmbSalesMan);
            AddSummaryField(CaptionText(lblDateDelivery, "تاریخ تحویل"), mskDateDelivery);
            AddSummaryField(CaptionText(label28, "وضعیت فاکتور"), cmbFactorStatus);
            AddSummaryField(CaptionText(lblInstaller, "نصاب"), cmbInstaller);
            AddSummaryField(CaptionText(lblDeliveryType, "وضعیت نصب"), cmDeliveryType);
            // Header-level inputs and then currency inputs take tab indices from 7, after the
            // seven fixed fields.
            int tab = 7;
            foreach (KeyValuePair<string, Control> lvl in InvoiceLevelInputs(InvoiceFieldPlace.Header))
            {
                AddSummaryField(lvl.Key, lvl.Value);
                lvl.Value.TabIndex = tab++;
            }
            foreach (CurrencyInput cur in InvoiceCurrencyInputs())
            {
                AddSummaryField(cur.Caption, cur.Input);
                cur.Input.TabIndex = tab++;
            }
            // The classic labels are hidden because the card captions replace them.
            foreach (System.Windows.Forms.Label lbl in new System.Windows.Forms.Label[] { label7, label4, lblKarshenaseForosh, lblDateDelivery, label28, lblInstaller, lblDeliveryType })
                lbl.Visible = false;
            // ترتیب کلاسیک: شماره، تاریخ، کارشناس، تاریخ تحویل، وضعیت، نصاب، نوع تحویل
            txtDocumentNumber.TabIndex = 0;
            mskDateSales.TabIndex = 1;
            cmbSalesMan.TabIndex = 2;
            mskDateDelivery.TabIndex = 3;
            cmbFactorStatus.TabIndex = 4;
            cmbInstaller.TabIndex = 5;
            cmDeliveryType.TabIndex = 6;
        }

        private void AddSummaryField(string caption, Control input)
        {
            // Only the caption is added to the card here; LayoutInfo moves the input itself
            // through FieldStyler.Move.
            var f = new SummaryField { Input = input, Caption = NewCaption(caption) };
            cardSummary.Controls.Add(f.Caption);
            summaryFields.Add(f);
            // با تغییر نمایش فیلد، چیدمان کارت دوباره انجام می‌شود
            input.VisibleChanged += delegate
            {
                // Posted so the layout runs after the visibility change completes. Changes made
                // while LayoutInfo is running queue no further pass, and BeginInvoke needs a
                // handle.
                if (!bolLayoutBusy && IsHandleCreated)
                    BeginInvoke(new Action(LayoutInfo));
            };
        }

        // فیلدهای قابل‌نمایش خلاصه در ستون‌هایی هم‌عرض از راست به چپ چیده می‌شوند.
        private void LayoutInfo()
        {
            // Guards against re-entry and does nothing before the summary card exists, as in the
            // compact layout.
            if (bolLayoutBusy || cardSummary == null) return;
            bolLayoutBusy = true;
            try
            {
                // Own visibility is used because the classic ancestors are hidden.
                var visibleSummaryFields = new System.Collections.Generic.List<SummaryField>();
                foreach (SummaryField field in summaryFields)
                    if (OwnVisible(field.Input)) visibleSummaryFields.Add(field);
                foreach (SummaryField field in summaryFields)
                    field.Caption.Visible = OwnVisible(field.Input);
                // Runs before measuring, because widening the party card narrows the summary card.
                FitPartyWidth(visibleSummaryFields.Count);
                const int ColGap = 2 * 7;
                int available = cardSummary.ClientSize.Width - 2 * 16;
                // As many 126-pixel slots (112 wide plus the 14 gap) as fit, capped by the field
                // count and at least 1. With 700 available that is 714/126 = 5 columns; 7 fields
                // then fill 2 rows.
                int columns = Math.Max(1, Math.Min(Math.Max(1, visibleSummaryFields.Count),
                                  (available + ColGap) / 126));
                // Splits the width left after the gaps, never below 80: (700 − 56) / 5 = 128.
                int inputWidth = Math.Max(80, (available - ColGap * (columns - 1)) / columns);
                int rowPitch = 72;
                int startY = 46;
                for (int index = 0; index < visibleSummaryFields.Count; index++)
                {
                    int row = index / columns;
                    int col = index % columns;
                    // Column 0 is rightmost. With a client width of 732, column 0 starts at 588
                    // and column 1 at 446.
                    int x = cardSummary.ClientSize.Width - 16 - (col + 1) * inputWidth - col * ColGap;
                    // Rows are 72 apart, starting at 46 below the title rule.
                    int y = startY + row * rowPitch;
                    visibleSummaryFields[index].Caption.Bounds = new System.Drawing.Rectangle(x, y, inputWidth, CaptionH);
                    FieldStyler.Move(visibleSummaryFields[index].Input, cardSummary,
                                     new System.Drawing.Rectangle(x, y + CaptionH + 4, inputWidth, FieldH));
                }
                // Ceiling division, at least 1 even with no visible fields.
                int summaryRows = Math.Max(1, (visibleSummaryFields.Count + columns - 1) / columns);
                // The taller of the summary content and the party card, plus padding. With 2 rows
                // the content is 194; if partyHeight is 180, the height is 194 + 12 = 206.
                int infoHeight = Math.Max(startY + summaryRows * rowPitch - 12 + 16, partyHeight)
                               + pnlInfo.Padding.Vertical;
                // Set only when changed, since a height change raises Resize and schedules more
                // layout.
                if (pnlInfo.Height != infoHeight) pnlInfo.Height = infoHeight;
                UpdateMinContentHeight();
                cardSummary.Invalidate();
                // انتخاب متن کامبوها پس از پایان چیدمان پاک می‌شود
                if (IsHandleCreated)
                    BeginInvoke(new System.Action(delegate()
                    {
                        ClearComboSelection(pnlInfo);
                    }));
            }
            finally { bolLayoutBusy = false; }
        }
        #endregion
    }
}
