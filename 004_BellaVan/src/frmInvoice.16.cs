/*
 * Builds and arranges the invoice form's top operations strip, a collapsible details panel under
 * it, a compact party code and name entry, and the send-to-messenger flow that follows a save.
 * LayoutStrip and LayoutMore each guard against re-entry with a busy flag. QueueMoreLayout merges
 * bursts of visibility changes into one posted pass that runs both layouts. The compact party
 * boxes mirror ucCustomerSelect1 both ways, and bolPartySync stops programmatic text changes from
 * being read as user edits. SendToMessenger runs the normal save handler first, then reads
 * lngLastSavedInvoiceID and bolLastSaveFailed to decide what to send.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Stimulsoft.Report;
using BellaVan.Classes;
using System.Data.Linq;
using Telerik.WinControls.UI;
using System.Transactions;
using BellaVan.Properties;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Data;
using Telerik.WinControls;
using System.Data.Linq.SqlClient;
using Telerik.WinControls.UI.Localization;
using System.Drawing.Imaging;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Base.Drawing;

namespace BellaVan
{
    public partial class frmInvoice
    {
        // #region=====نوار عملیات تفکیک بالا=====

        void AddStripButton(Button b, string text, char glyph)
        {
            // Restyles an existing button for the strip. Its original Text becomes the tooltip and
            // the short text is shown instead. The short text is recorded in stripButtonText so
            // LayoutStrip can restore it after switching the button to icon-only.
            b.Parent = pnlStrip;
            b.Dock = DockStyle.None;
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 1;
            b.FlatAppearance.BorderColor = clrHairline;
            b.FlatAppearance.MouseOverBackColor = Color.FromArgb(239, 246, 255);
            b.BackColor = Color.White;
            b.ForeColor = clrInk;
            b.UseVisualStyleBackColor = false;
            b.BackgroundImage = null;
            b.Image = ButtonStyler.RenderIcon(glyph.ToString(), clrAccent, 16);
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextImageRelation = TextImageRelation.ImageBeforeText;
            b.TextAlign = ContentAlignment.MiddleCenter;
            b.RightToLeft = RightToLeft.Yes;
            b.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(178)));
            b.Cursor = Cursors.Hand;
            b.TabStop = false;
            b.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            ButtonStyler.StyleOutline(b);
            // Captured before the short text overwrites it. An empty original text makes the
            // tooltip fall back to the short text.
            string full = b.Text;
            b.Text = text;
            stripButtonText[b] = text;
            string tipText = string.IsNullOrEmpty(full) ? text : full;
            // The tooltip is attached lazily on the first hover. The handler removes itself, so
            // SetToolTip runs once per button. The shared ToolTip goes into the components
            // container, which is created here if it does not exist yet.
            EventHandler firstHover = null;
            firstHover = (a, c) =>
            {
                b.MouseEnter -= firstHover;
                if (stripTips == null)
                {
                    stripTips = new ToolTip(components ?? (components = new System.ComponentModel.Container()));
                }
                stripTips.SetToolTip(b, tipText);
            };
            b.MouseEnter += firstHover;
        }

        /// <summary>فعال\u200Cکردن جعبه طرف حساب؛ فقط همان اگر وجود داشت.</summary>
        void FocusPartyInput()
        {
            // When the compact party box exists, focus goes to its code field through FocusParty.
            // Otherwise it goes to the customer selector control.
            if (txtParty != null)
            {
                FocusParty();
                return;
            }
            ActiveControl = ucCustomerSelect1;
            ucCustomerSelect1.Select();
            ucCustomerSelect1.Focus();
        }

        /// <summary>رسم نوار عملیات: نوار رنگی بالا و تایلِ واسط.</summary>
        void StripPaint(object sender, PaintEventArgs pe)
        {
            // Paints a 3 px band across the top in clrTypeStrong, a light background from
            // StripRow2Top down to the bottom, and hairlines at the row-two boundary and at the
            // bottom edge.
            Graphics g = pe.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            int w = pnlStrip.Width;
            using (SolidBrush top = new SolidBrush(clrTypeStrong))
            {
                g.FillRectangle(top, 0, 0, w, 3);
            }
            using (SolidBrush rowTwo = new SolidBrush(Color.FromArgb(248, 250, 252)))
            {
                g.FillRectangle(rowTwo, 0, StripRow2Top, w, pnlStrip.Height - StripRow2Top);
            }
            using (Pen hairline = new Pen(clrHairline))
            {
                g.DrawLine(hairline, 0, StripRow2Top, w, StripRow2Top);
                g.DrawLine(hairline, 0, pnlStrip.Height - 1, w, pnlStrip.Height - 1);
            }
            // stripTile is set by LayoutStrip. Until that has run its width is zero, so only the
            // bands are painted.
            Rectangle tile = stripTile;
            if (tile.Width <= 0)
            {
                return;
            }
            using (GraphicsPath tilePath = LoginPaint.RoundedRect(tile, 12))
            using (SolidBrush fill = new SolidBrush(clrTypeSoft))
            {
                g.FillPath(fill, tilePath);
            }
            DocHeader.PaintTileContent(g, tile, clrTypeStrong, imgStripType, TypeTitle(), ModeText());
        }

        /// <summary>حالت نمایش شمارهٔ سند: فیلد ویرایش در حالت افزودن، متن در بقیهٔ حالات.</summary>
        void UpdateDocNoView()
        {
            // The label holds a copy of the text, not a binding. Call this again after the number
            // text or the Enabled state changes.
            bool editable = txtDocumentNumber.Enabled;
            lblDocNoText.Text = txtDocumentNumber.Text;
            lblDocNoText.Visible = !editable;
            txtDocumentNumber.Visible = editable;
        }

        void LayoutStrip()
        {
            // bolStripBusy blocks re-entry. Setting bounds here can raise events that lead back
            // into LayoutStrip.
            if (pnlStrip == null || bolStripBusy)
            {
                return;
            }
            bolStripBusy = true;
            try
            {
                int w = pnlStrip.ClientSize.Width;
                int pad = 12;
                // Both captions share the wider measured width so the two columns line up. For
                // example, widths of 60 and 48 give capW = 64.
                int capW = Math.Max(TextRenderer.MeasureText(capDocNo.Text, capDocNo.Font).Width, TextRenderer.MeasureText(capDate.Text, capDate.Font).Width) + 4;
                int col1 = pad;
                int col2 = pad + StripRowH + 4;
                int leftX = 16;
                // The document number sits at x = 16 on row y = 12, 124 px wide, with its caption
                // 8 px to its right. The date uses the same columns one row lower, at 12 +
                // StripRowH + 4.
                Rectangle docNoInput = new Rectangle(leftX, col1, 124, StripRowH);
                FieldStyler.SetFrame(txtDocumentNumber, docNoInput);
                lblDocNoText.Bounds = docNoInput;
                capDocNo.Bounds = new Rectangle(leftX + 124 + 8, col1, capW, StripRowH);
                FieldStyler.SetFrame(mskDateSales, new Rectangle(leftX, col2, 124, StripRowH));
                capDate.Bounds = new Rectangle(leftX + 124 + 8, col2, capW, StripRowH);
                capDocNo.TextAlign = capDate.TextAlign = ContentAlignment.MiddleLeft;
                int docBlockRight = leftX + 124 + 8 + capW;

                // دکمه\u200Cهای عملیات
                btnMore.Visible = bolHasDetails && !bolDetailsAlwaysOpen;
                // Buttons are placed from the right edge leftward by walking the list backwards.
                // The last entry, btnMore when shown, ends up rightmost and btnActions ends up
                // leftmost.
                List<Button> actions = new List<Button>();
                actions.Add(btnActions);
                btnPdfImport.Visible = PdfButtonShown();
                if (btnPdfImport.Visible)
                {
                    actions.Add(btnPdfImport);
                }
                actions.Add(btnProduct);
                actions.Add(btnCustomer);
                if (btnMore.Visible)
                {
                    actions.Add(btnMore);
                }
                // full is a nominal 48 px per button, used only to reserve side space. compact
                // keeps text on btnMore and btnActions and gives every other button 40 px, plus an
                // 8 px gap. span is every button at full text width plus gaps.
                int full = 0;
                int compact = 0;
                int span = 0;
                foreach (Button b in actions)
                {
                    full += 48;
                    compact += ((b == btnMore || b == btnActions) ? FullButtonWidth(b) : 40) + 8;
                    span += FullButtonWidth(b) + 8;
                }
                // colArea is the width reserved on each side of the centred tile. It is the larger
                // of the document block plus 14 and the nominal button row, plus 18.
                int colArea = Math.Max(docBlockRight + 14, leftX + full) + 18;
                // The tile width is clamped between stripTileW and three times stripTileW. For
                // example, stripTileW = 200, w = 1000 and colArea = 300 give min(600, 400) = 400,
                // then max(200, 400) = 400, and tileX = 300.
                int tileW = Math.Max(stripTileW, Math.Min(stripTileW * 3, w - 2 * colArea));
                int tileX = (w - tileW) / 2;
                stripTile = new Rectangle(tileX, pad, tileW, StripTileH);

                int rowRight = w - 16;
                // avail is the room right of the tile. tight means the full-text buttons do not
                // fit. deep means even the compact set does not fit.
                int avail = rowRight - (tileX + tileW + 18);
                bool tight = span > avail;
                bool deep = tight && compact > avail;
                int partyY = pad + 14;
                int right = rowRight;
                for (int i = actions.Count - 1; i >= 0; i--)
                {
                    Button b = actions[i];
                    // When tight but not deep, only btnMore and btnActions keep their text. When
                    // deep, every button is icon-only, 40 px wide.
                    bool icon = tight && (deep || (b != btnMore && b != btnActions));
                    // Text is restored from stripButtonText whenever room returns, so hiding it is
                    // reversible.
                    b.Text = icon ? "" : stripButtonText[b];
                    int bw = icon ? 40 : FullButtonWidth(b);
                    right -= bw;
                    b.SetBounds(right, partyY, bw, FieldH);
                    right -= 8;
                }

                // ردیف دوم: کد و نام طرف حساب
                int r2 = 98;
                int codeW = TextRenderer.MeasureText(capPartyCode.Text, capPartyCode.Font).Width + 4;
                capPartyCode.Bounds = new Rectangle(rowRight - codeW, r2, codeW, FieldH);
                capPartyCode.TextAlign = ContentAlignment.MiddleLeft;
                int x = rowRight - codeW - 8;
                FieldStyler.SetFrame(txtPartyCode, new Rectangle(x - 110, r2, 110, FieldH));
                x -= 124;
                int nameW = TextRenderer.MeasureText(capParty.Text, capParty.Font).Width + 4;
                capParty.Bounds = new Rectangle(x - nameW, r2, nameW, FieldH);
                capParty.TextAlign = ContentAlignment.MiddleLeft;
                x -= nameW + 8;
                int chipW = chipParty.Text.Length == 0 ? 0 : chipParty.PreferredWidth;
                // The party box takes what remains after a 16 px margin, the 40 px search button,
                // an 8 px gap and, when there is a chip, its width plus StripRow2Pad. The result
                // is clamped to 200–520 px.
                int partyW = Math.Max(200, Math.Min(520, x - 16 - 40 - 8 - (chipW > 0 ? chipW + StripRow2Pad : 0)));
                FieldStyler.SetFrame(txtParty, new Rectangle(x - partyW, r2, partyW, FieldH));
                x -= partyW + 8;
                btnPartySearch.SetBounds(x - 40, r2, 40, FieldH);
                // Skips the 40 px search button plus a 10 px gap.
                x -= 50;
                // The chip may be narrowed to the space left. It is shown only when at least
                // min(110, chipW) px remain, and is hidden when its text is empty.
                int chipShow = Math.Min(chipW, x - 16);
                bool chipFits = chipW > 0 && chipShow >= Math.Min(110, chipW);
                chipParty.Visible = chipFits;
                if (chipFits)
                {
                    chipParty.SetBounds(x - chipShow, r2, chipShow, FieldH);
                }
                // Repaints because StripPaint draws the tile at the newly computed stripTile.
                pnlStrip.Invalidate();
            }
            finally
            {
                bolStripBusy = false;
            }
        }

        int FullButtonWidth(Button b)
        {
            // Measured short text plus 52 px for the icon and padding. b must have been passed
            // through AddStripButton so its short text is recorded.
            return TextRenderer.MeasureText(stripButtonText[b], b.Font).Width + 52;
        }

        // #endregion

        // #region=====فرم جزئیات=====

        void BuildMore()
        {
            // Starts at height 0 and hidden. LayoutMore later sets its height and visibility.
            pnlMore = new Panel();
            pnlMore.Dock = DockStyle.Top;
            pnlMore.Height = 0;
            pnlMore.Visible = false;
            pnlMore.BackColor = Color.White;
            pnlMore.RightToLeft = RightToLeft.Yes;
            pnlMore.Paint += (s, pe) =>
            {
                using (Pen p = new Pen(clrHairline))
                {
                    pe.Graphics.DrawLine(p, 0, pnlMore.Height - 1, pnlMore.Width, pnlMore.Height - 1);
                }
            };
            // Top باید از همه بماند تا زیر نوار عملیات قرار بگیرد
            Controls.Add(pnlMore);
            // Each call reparents an existing form control into the panel. The call order sets the
            // tab order and the right-to-left placement order.
            AddMoreField(CaptionText(lblKarshenaseForosh, "کارشناس"), cmbSalesMan, 200);
            AddMoreField(CaptionText(lblDateDelivery, "تاریخ تحویل"), mskDateDelivery, 140);
            AddMoreField(CaptionText(label28, "وضعیت فاکتور"), cmbFactorStatus, 180);
            AddMoreField(CaptionText(lblInstaller, "نصاب"), cmbInstaller, 180);
            AddMoreField(CaptionText(lblDeliveryType, "وضعیت نصب"), cmDeliveryType, 180);
            AddMoreField(CaptionText(lblCustomerName, "نام خریدار"), txtName, 240);
            // Any header-level invoice input or currency input makes the panel start open by
            // setting bolDetailsOpen.
            foreach (KeyValuePair<string, Control> pair in InvoiceLevelInputs(InvoiceFieldPlace.Header))
            {
                AddMoreField(pair.Key, pair.Value, 200);
                bolDetailsOpen = true;
            }
            foreach (CurrencyInput income in InvoiceCurrencyInputs())
            {
                AddMoreField(income.Caption, income.Input, income.Width);
                bolDetailsOpen = true;
            }
            // مشخصات خریدار: قاب اصلی زیر فیلدها و چک\u200Cباکس\u200Cها زیر عنوان
            capCustomerProperty = NewCaption(CaptionText(null, grpMoshakhasateKharidar.Text));
            capCustomerProperty.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(178)));
            pnlMore.Controls.Add(capCustomerProperty);
            pnlCustomerProperty.Dock = DockStyle.None;
            pnlCustomerProperty.Parent = pnlMore;
            // The property panel tabs after every field added above.
            pnlCustomerProperty.TabIndex = moreFields.Count;
            // Visibility changes queue a merged relayout, while a panel resize relays out at once.
            pnlCustomerProperty.VisibleChanged += (a, b) => QueueMoreLayout();
            pnlMore.Resize += (a, b) => LayoutMore();
        }

        void AddMoreField(string caption, Control input, int width)
        {
            // The input is moved into pnlMore at a provisional 0,0 frame. LayoutMore assigns its
            // real position.
            MoreField f = new MoreField();
            f.Caption = NewCaption(caption);
            f.Input = input;
            f.Width = width;
            pnlMore.Controls.Add(f.Caption);
            FieldStyler.Move(input, pnlMore, new Rectangle(0, 0, width, FieldH));
            // The tab index follows the order of addition. The VisibleChanged hook lets fields
            // hidden elsewhere reflow the panel.
            input.TabIndex = moreFields.Count;
            input.VisibleChanged += (a, b) => QueueMoreLayout();
            moreFields.Add(f);
        }

        /// <summary>چند درخواست چیدمان پشت\u200Cسرهم به یک چیدمان پس از پیام جاری تبدیل می\u200Cشود.</summary>
        void QueueMoreLayout()
        {
            // Skipped while LayoutMore runs, since its own visibility changes would re-queue it.
            // Also skipped when a pass is already pending, or when no handle exists, because
            // BeginInvoke needs one.
            if (bolMoreBusy || bolMorePending || !IsHandleCreated)
            {
                return;
            }
            bolMorePending = true;
            // Posting defers the work until the current message finishes, so several
            // VisibleChanged events give one pass. The strip is relaid too because btnMore depends
            // on bolHasDetails.
            BeginInvoke(new Action(() =>
            {
                bolMorePending = false;
                LayoutMore();
                LayoutStrip();
            }));
        }

        void LayoutMore()
        {
            if (pnlMore == null || bolMoreBusy)
            {
                return;
            }
            bolMoreBusy = true;
            try
            {
                // Only fields whose input passes OwnVisible take part, and their captions follow
                // the same test.
                List<MoreField> shown = moreFields.Where(f => OwnVisible(f.Input)).ToList();
                foreach (MoreField f in moreFields)
                {
                    f.Caption.Visible = OwnVisible(f.Input);
                }
                bool propsVisible = OwnVisible(pnlCustomerProperty);
                // bolHasDetails is true when any field or the property panel is shown. LayoutStrip
                // uses it to show btnMore.
                bolHasDetails = shown.Count > 0 || propsVisible;
                // The panel is open only when details exist and it is either always open or
                // toggled open.
                bool open = bolHasDetails && (bolDetailsAlwaysOpen || bolDetailsOpen);
                // The panel is made visible before positioning when it is about to open. Its final
                // visibility is set after the height.
                if (open && !pnlMore.Visible)
                {
                    pnlMore.Visible = true;
                }
                int w = pnlMore.ClientSize.Width - 16;
                int right = w;
                int top = 12;
                const int ColW = 72;
                // Flow layout, right to left, with 14 px gaps. A field whose left edge would fall
                // under the 16 px margin wraps to a row 72 px lower, unless it is first in its
                // row. For example, with w = 600 and three 200 px fields: 400–600, then 186–386,
                // then the third wraps to top 84.
                foreach (MoreField f in shown)
                {
                    if (right - f.Width < 16 && right != w)
                    {
                        right = w;
                        top += ColW;  // رفتن به ردیف بعد
                    }
                    f.Caption.Bounds = new Rectangle(right - f.Width, top, f.Width, CaptionH);
                    FieldStyler.SetFrame(f.Input, new Rectangle(right - f.Width, top + CaptionH + 4, f.Width, FieldH));
                    right -= f.Width + 14;
                }
                // end is the bottom of the last field row, or 0 when no field is shown.
                int end = shown.Count > 0 ? top + CaptionH + 4 + FieldH : 0;
                capCustomerProperty.Visible = propsVisible;
                if (propsVisible)
                {
                    // The property group goes 14 px below the fields, or at 12 when there are
                    // none. A 320 px caption and the panel are both right-aligned.
                    int gtop = shown.Count > 0 ? end + 14 : 12;
                    capCustomerProperty.Bounds = new Rectangle(w - 320, gtop, 320, CaptionH);
                    pnlCustomerProperty.Location = new Point(w - pnlCustomerProperty.Width, gtop + CaptionH + 2);
                    end = pnlCustomerProperty.Bottom;
                }
                // The height is content bottom plus 14 when open and 0 when closed. It is assigned
                // only on change, since each change raises Resize.
                int wanted = open ? end + 14 : 0;
                if (pnlMore.Height != wanted)
                {
                    pnlMore.Height = wanted;
                }
                pnlMore.Visible = open;
                if (btnMore != null)
                {
                    // btnMore's icon and background switch between the open and closed states.
                    btnMore.Image = ButtonStyler.RenderIcon(open ? '\uE70E'.ToString() : '\uE70D'.ToString(), clrAccent, 16);
                    btnMore.BackColor = open ? clrAccentSoft : Color.White;
                }
                pnlMore.Invalidate();
                // Clearing combo selections is posted so it runs after this layout message
                // completes.
                if (IsHandleCreated)
                {
                    BeginInvoke(new Action(() => ClearComboSelection(pnlMore)));
                }
            }
            finally
            {
                bolMoreBusy = false;
            }
        }

        void ToggleDetails()
        {
            // Does nothing when there is no panel, when it is always open, or when there are no
            // details to show.
            if (pnlMore == null || bolDetailsAlwaysOpen || !bolHasDetails)
            {
                return;
            }
            // Focus is checked before closing, because hiding the panel drops focus. If focus was
            // inside, it returns to the party code.
            bool hadFocus = pnlMore.ContainsFocus;
            bolDetailsOpen = !bolDetailsOpen;
            LayoutMore();
            LayoutStrip();
            if (bolDetailsOpen)
            {
                // On opening, focus moves to the first tabbable control in the panel, following
                // the AddMoreField order.
                pnlMore.SelectNextControl(null, true, true, true, false);
                return;
            }
            if (hadFocus)
            {
                FocusParty();
            }
        }

        // #endregion

        // #region=====جعبه ساده طرف حساب=====

        void FocusParty()
        {
            // Focuses only when the code box can take focus, for example when it is visible and
            // enabled.
            if (txtPartyCode != null && txtPartyCode.CanFocus)
            {
                ActiveControl = txtPartyCode;
                txtPartyCode.Focus();
            }
        }

        void SyncPartyFromSelector()
        {
            // Copies the selector's current customer into the compact boxes. bolPartySync stops
            // txtPartyCode_TextChanged from seeing a mismatch and clearing the selection.
            if (txtParty == null)
            {
                return;
            }
            TblCustomer c = ucCustomerSelect1.TblCustomerInstance;
            bolPartySync = true;
            try
            {
                txtPartyCode.Text = c == null ? "" : c.CustomerCod.ToString();
                txtParty.Text = c == null ? "" : c.CustomerName;
            }
            finally
            {
                bolPartySync = false;
            }
            // When the shown party changes to none, the footer balance is reloaded.
            // lngShownPartyID uses 0 for no party.
            if (c == null && lngShownPartyID != 0)
            {
                StartFooterBalanceLoad();
            }
            lngShownPartyID = c == null ? 0 : c.CustomerID;
            UpdatePartyChip();
        }

        /// <summary>تبدیل ارقام متن کد به عدد؛ برای کد بیش از حد بلند -1 برمی\u200Cگردد.</summary>
        static long ParseCode(string text)
        {
            // Empty text and text with no digits both give 0. Non-digit characters are skipped, so
            // "12-34" gives 1234. char.IsDigit also accepts other Unicode decimal digits, and
            // GetNumericValue reads their values.
            long v = 0;
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            foreach (char ch in text)
            {
                if (char.IsDigit(ch))
                {
                    v = v * 10 + (long)char.GetNumericValue(ch);
                    // Codes longer than 12 digits give -1, which ResolvePartyCode turns into an
                    // empty match.
                    if (v > 999999999999L)
                    {
                        return -1;  // کد بیش از حد بلند
                    }
                }
            }
            return v;
        }

        void txtPartyCode_TextChanged(object sender, EventArgs e)
        {
            // Programmatic writes made under bolPartySync are ignored.
            if (bolPartySync)
            {
                return;
            }
            TblCustomer c = ucCustomerSelect1.TblCustomerInstance;
            // Editing the code away from the selected customer's code drops the selection, so the
            // chosen party cannot differ from the visible code.
            if (c != null && ParseCode(txtPartyCode.Text) != c.CustomerCod)
            {
                ClearSelectedParty();
            }
            UpdatePartyChip();
        }

        void txtPartyCode_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control keys such as backspace and digits pass through. Any other key is swallowed
            // and opens the search dialog.
            if (char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar))
            {
                return;
            }
            e.Handled = true;  // فقط رقم؛ کلید دیگر جست\u200Cوجو را باز می\u200Cکند
            SearchPartyDialog();
        }

        void txtPartyCode_Leave(object sender, EventArgs e)
        {
            // Resolution on leaving is skipped when the party is locked, when a resolution is
            // already running (its dialogs cause Leave), when a customer is already selected, or
            // when the code is 0.
            if (!bolPartyLocked && !bolPartyResolving && ucCustomerSelect1.TblCustomerInstance == null && ParseCode(txtPartyCode.Text) != 0)
            {
                ResolvePartyCode();
            }
            UpdatePartyChip();
        }

        void ClearSelectedParty()
        {
            // Clears the selector and the name box but keeps the code as typed, so the chip can
            // warn about it.
            bolPartySync = true;
            try
            {
                ucCustomerSelect1.TblCustomerInstance = null;
                ucCustomerSelect1.txtCustomerCod.Text = "";
                ucCustomerSelect1.txtCustomerName.Text = "";
                txtParty.Text = "";
            }
            finally
            {
                bolPartySync = false;
            }
            lngShownPartyID = 0;
            UpdatePartyChip();
        }

        /// <summary>کد وارد\u200Cشده روا نبود: فیلد پاک و فوکوس به آن برگردانده می\u200Cشود.</summary>
        void RejectPartyCode()
        {
            bolPartySync = true;
            try
            {
                // Written under bolPartySync so clearing the code does not trigger the mismatch
                // handling.
                txtPartyCode.Text = "";
            }
            finally
            {
                bolPartySync = false;
            }
            if (IsHandleCreated)
            {
                // Focus is deferred until the message box has closed, so it is not taken back.
                BeginInvoke(new Action(FocusParty));  // پس از بسته شدن پیام
            }
        }

        /// <summary>جست\u200Cوجوی کد در بانک و انتخاب از فهرست اگر چند نتیجه بود.</summary>
        bool ResolvePartyCode()
        {
            // Returns true at once when a customer is already selected. A code of 0 returns false
            // without any message.
            if (ucCustomerSelect1.TblCustomerInstance != null)
            {
                return true;
            }
            long code = ParseCode(txtPartyCode.Text);
            if (code == 0)
            {
                return false;
            }
            // bolPartyResolving blocks txtPartyCode_Leave from starting a second resolution while
            // dialogs are open.
            bolPartyResolving = true;
            try
            {
                // A code of -1 (too long) skips the query and ends in the not-found message.
                // Matches must not be recycled, must equal the code exactly, must be above 100,
                // and must have type code 1.
                List<TblCustomer> found = code < 0
                    ? new List<TblCustomer>()
                    : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers
                        .Where(c => c.Recycle == false && c.CustomerCod == code && c.CustomerCod > 100 && c.CustomerTypeCode == 1).ToList();
                // With account restrictions, only permitted matches stay. If none are permitted,
                // the first match is passed to DemandAccount and the code is rejected.
                if (found.Count > 0 && clsAccess.HasAccountRestriction)
                {
                    List<TblCustomer> allowed = found.Where(c => clsAccess.CanUseAccount(c.CustomerID)).ToList();
                    if (allowed.Count == 0)
                    {
                        clsAccess.DemandAccount(found[0].CustomerID, found[0].CustomerName, this);  // پیام دسترسی حساب
                        RejectPartyCode();
                        return false;
                    }
                    found = allowed;  // انتخاب فقط از حساب\u200Cهای مجاز
                }
                if (found.Count == 0)
                {
                    AppMessageBox.Show("شخص با کد وارد شده پیدا نشد.", "عدم شناسایی کد شخص", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    RejectPartyCode();
                    return false;
                }
                TblCustomer chosen = found[0];
                // With several matches the user chooses among them in the search dialog.
                // Cancelling returns false and leaves the text unchanged.
                if (found.Count > 1)
                {
                    using (frmSearchCustomer _ = new frmSearchCustomer(found, false))
                    {
                        if (_.ShowDialog(this) != DialogResult.OK || _.TblCustomerInstance == null)
                        {
                            return false;
                        }
                        chosen = _.TblCustomerInstance;
                    }
                }
                SetSelectedParty(chosen);
                return true;
            }
            finally
            {
                bolPartyResolving = false;
            }
        }

        void SetSelectedParty(TblCustomer c)
        {
            // Writes the customer into the selector and both compact boxes under the sync flag. c
            // must not be null.
            bolPartySync = true;
            try
            {
                ucCustomerSelect1.TblCustomerInstance = c;
                ucCustomerSelect1.txtCustomerCod.Text = c.CustomerCod.ToString();
                ucCustomerSelect1.txtCustomerName.Text = c.CustomerName;
                txtPartyCode.Text = c.CustomerCod.ToString();
                txtParty.Text = c.CustomerName;
            }
            finally
            {
                bolPartySync = false;
            }
            lngShownPartyID = c.CustomerID;
            UpdatePartyChip();
        }

        void AfterPartyChosen()
        {
            // Focus moves to the first control of the open details panel when there is one.
            // Otherwise it goes to inline entry when that is ready. If the grid did not take
            // focus, it moves to the control after the party code.
            if (pnlMore.Visible && pnlMore.SelectNextControl(null, true, true, true, false))
            {
                return;
            }
            if (bolInlineReady)
            {
                FocusEntry();
            }
            if (!grdFactor.ContainsFocus)
            {
                SelectNextControl(txtPartyCode, true, true, true, true);
            }
        }

        void PartyEnter()
        {
            // A locked party skips lookup and only moves focus on. An empty code opens the search.
            // A failed resolution keeps focus here.
            if (bolPartyLocked)
            {
                AfterPartyChosen();
                return;
            }
            if (ucCustomerSelect1.TblCustomerInstance == null)
            {
                if (ParseCode(txtPartyCode.Text) == 0)
                {
                    SearchPartyDialog();
                    return;
                }
                if (!ResolvePartyCode())
                {
                    return;
                }
            }
            AfterPartyChosen();
        }

        void SearchPartyDialog()
        {
            if (bolPartyLocked)
            {
                return;
            }
            // Cancelling the search, or a dialog that returns no customer, sends focus back to the
            // code box.
            using (frmSearchCustomer _ = new frmSearchCustomer(false))
            {
                if (_.ShowDialog(this) == DialogResult.OK && _.TblCustomerInstance != null)
                {
                    SetSelectedParty(_.TblCustomerInstance);
                    AfterPartyChosen();
                    return;
                }
            }
            FocusParty();
        }

        void UpdatePartyChip()
        {
            if (chipParty == null)
            {
                return;
            }
            // The warning shows only when a code is typed, no customer is selected, and focus has
            // left the box. While the user is typing, no warning appears.
            if (ucCustomerSelect1.TblCustomerInstance == null && ParseCode(txtPartyCode.Text) != 0 && !txtPartyCode.Focused)
            {
                // کد وارد شده ولی طرف حساب انتخاب نشده
                chipParty.SetText("طرف حساب انتخاب نشده است", Color.FromArgb(254, 243, 199), Color.FromArgb(146, 64, 14));
            }
            else
            {
                chipParty.SetText("", Color.White, clrInk);
            }
            // The chip width changes the strip layout, so the strip and the balance tiles are
            // refreshed.
            LayoutStrip();
            UpdateBalanceTiles();
        }

        // #endregion

        // #region=====اشتراکی=====

        static string FormatMoney(decimal amount)
        {
            // The sign is dropped, so callers must show direction separately. The format groups
            // thousands and keeps up to two decimals in the Farsi culture, so -1234.567 gives
            // 1,234.57 with that culture's separators.
            return Math.Abs(amount).ToString("#,0.##", clsPublic.farsi_Languege_Culture);
        }

        bool HandleCompactKey(Keys keyData)
        {
            // Returns true when the key was handled. F8 works wherever focus is. Enter and F3 act
            // only while the party code box is focused.
            if (pnlStrip == null)
            {
                return false;
            }
            if (keyData == Keys.F8)
            {
                if (bolHasDetails && !bolDetailsAlwaysOpen)
                {
                    ToggleDetails();
                    return true;
                }
                return false;
            }
            if (txtPartyCode == null || !txtPartyCode.Focused)
            {
                return false;
            }
            if (keyData == Keys.Enter)
            {
                PartyEnter();
                return true;
            }
            if (keyData == Keys.F3)
            {
                SearchPartyDialog();
                return true;
            }
            return false;
        }

        // #endregion

        // #region=====ارسال پس از ذخیره=====

        /// <summary>اگر گزینهٔ «ارسال خودکار» روشن باشد، فاکتور تازه\u200Cذخیره\u200Cشده خودکار در پیام\u200Cرسان فرستاده می\u200Cشود.</summary>
        void AutoSendAfterSave()
        {
            // Skipped when SendToMessenger started the save (it opens the messenger itself), when
            // the save failed, or when no invoice id was recorded.
            if (bolSendingByHand || bolLastSaveFailed || lngLastSavedInvoiceID == 0)
            {
                return;
            }
            BellaVan.Classes.clsMessengerAuto.AfterInvoiceSave(this, lngLastSavedInvoiceID);
        }

        /// <summary>افزودن دکمهٔ ارسال در پیام\u200Cرسان به ردیف دکمه\u200Cهای پایین فرم.</summary>
        void AddMessengerButton()
        {
            try
            {
                // Adds a column right after panel5's: every control at or right of that column
                // moves one column over, then a 170 px absolute column style is inserted there.
                int col = tblLayoutJaltelin.GetColumn(panel5) + 1;
                foreach (Control c in tblLayoutJaltelin.Controls)
                {
                    int x = tblLayoutJaltelin.GetColumn(c);
                    if (x >= col)
                    {
                        tblLayoutJaltelin.SetColumn(c, x + 1);
                    }
                }
                tblLayoutJaltelin.ColumnCount++;
                tblLayoutJaltelin.ColumnStyles.Insert(col, new ColumnStyle(SizeType.Absolute, 170F));
                Panel host = new Panel { Dock = DockStyle.Fill, Margin = panel5.Margin };
                btnMessenger = new Button
                {
                    Name = "btnMessenger",
                    Text = "ارسال در پیام\u200Cرسان (F11)",
                    Dock = DockStyle.Fill,
                    Font = new Font("Tahoma", 10F),
                    RightToLeft = RightToLeft.Yes,
                    TabStop = false
                };
                btnMessenger.Click += (s, e) => SendToMessenger();
                host.Controls.Add(btnMessenger);
                tblLayoutJaltelin.Controls.Add(host, col, 0);
                StyleButton(btnMessenger);
                var tip = new ToolTip();
                tip.SetToolTip(btnMessenger, "ارسال فاکتور (PDF یا تصویر) در واتس\u200Cاپ، بله یا تلگرام مشتری");
                // The tooltip is not in the components container, so it is disposed with the form
                // here.
                Disposed += (s, e) => tip.Dispose();
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the form carries on without the button.
                clsErrorLog.Write(ex, "دکمه ارسال در پیام\u200Cرسان فاکتور");
            }
        }

        /// <summary>ارسال فاکتور در پیام\u200Cرسان: در صورت نیاز نخست فاکتور ذخیره و سپس همان فاکتور فرستاده می\u200Cشود.</summary>
        void SendToMessenger()
        {
            // In view mode nothing is saved. The printed invoice id is sent, or nothing at all
            // when that id is not positive.
            if (bolViewOnly || IsViewMode())
            {
                if (lngInvoiceIDForPrint > 0)
                {
                    frmSendMessenger.OpenInvoice(this, lngInvoiceIDForPrint);
                }
                return;
            }
            // فاکتور ذخیره\u200Cشده: پرسش دربارهٔ ذخیرهٔ تغییرات پیش از ارسال
            if (TblInvoiceForEditOrView != null && TblInvoiceForEditOrView.InvoiceID != 0)
            {
                DialogResult dr = AppMessageBox.Show(this, "تغییرات فاکتور قبل از ارسال ذخیره شود؟" + "\n\n" + "«خیر»: همان نسخه ذخیره\u200Cشده فاکتور فرستاده می\u200Cشود.",
                    "ارسال در پیام\u200Cرسان", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dr == DialogResult.Cancel)
                {
                    return;
                }
                if (dr == DialogResult.No)
                {
                    frmSendMessenger.OpenInvoice(this, TblInvoiceForEditOrView.InvoiceID);
                    return;
                }
            }
            // The save results are reset before saving so values left from an earlier save cannot
            // be sent. bolSendingByHand makes AutoSendAfterSave stand aside.
            bolPrint = true;
            bolLastSaveFailed = false;
            lngLastSavedInvoiceID = 0;
            bolSendingByHand = true;
            try
            {
                btnSaveJaltelin_Click(this, null);
            }
            finally
            {
                bolSendingByHand = false;
            }
            // The outcome is read back from the fields. If nothing was saved, or the form was
            // disposed during the save, bolPrint is lowered and nothing is sent.
            long id = lngLastSavedInvoiceID;
            if (bolLastSaveFailed || id == 0 || IsDisposed)
            {
                bolPrint = false;
                return;   // ذخیره نشد یا فرم بسته شد
            }
            frmSendMessenger.OpenInvoice(this, id);
            // The messenger dialog may close the form, so it is checked before touching it again.
            if (IsDisposed)
            {
                return;
            }
            // Depending on the option, the form closes or is reset through the cancel handler for
            // the next invoice.
            if (clsOption.ClosFormAfterSaveData)
            {
                Dispose();
            }
            else
            {
                btnCancelJaltelin_Click(this, null);
            }
        }

        Button NewActionsButton()
        {
            // Stores the new button in btnActions and also returns it. A click shows docActions
            // only when that object exists.
            btnActions = new Button();
            btnActions.Name = "btnActions";
            btnActions.Text = ActionsTip;
            btnActions.Click += (a, b) =>
            {
                if (docActions != null)
                {
                    docActions.Show();
                }
            };
            return btnActions;
        }

        // #endregion
    }
}
