/*
 * Extends the invoice form with consignment checks, filling an invoice from an assistant draft,
 * and building the compact layout's top strip. ValidateConsignment and ConsignmentCanBeDeleted
 * read the database through clsConsignment and, when they find a problem, show a message and
 * return false so the caller can stop. ForAiCommand creates the form and stores the draft;
 * FillFromAi runs after the form is shown and adds rows through either the inline entry row or the
 * top panel, then applies per-row tax, invoice discount and totals. BuildCompactLayout suspends
 * layout, builds the strip, more panel, items card and totals, and then lays them out and syncs
 * the party.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Transactions;
using System.Windows.Forms;
using static ObvaVo.Windows.Enumaration;
using ObvaVo.Windows.Forms;
using Label = System.Windows.Forms.Label;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig;

namespace BellaVan
{
    public partial class frmInvoice : frmJaltelin
    {

            // ===================================================================
        // اسناد امانی
        // ===================================================================
        // ---- اعتبارسنجی برگشت/تسویه ----
        private bool ValidateConsignment()
        {
            // The type is cast to byte because the clsConsignment helpers take a byte; editId
            // stays 0 for a new invoice, which is how "not editing" is detected below.
            byte t = (byte)_InvoiceType;
            long editId = TblInvoiceForEditOrView != null ? TblInvoiceForEditOrView.InvoiceID : 0;
            // consigReturn means the form was opened from another invoice and is either a
            // consignment return or a plain sales or buy invoice that settles it; consigSource
            // means an existing consignment invoice is being edited.
            bool consigReturn = lngChangeFromInvoiceID > 0 && (BellaVan.Classes.clsConsignment.IsReturn(t)
                || t == (byte)Invoice_And_PayReceipt_Type.FactorForSales || t == (byte)Invoice_And_PayReceipt_Type.FactorForBuy);
            bool consigSource = BellaVan.Classes.clsConsignment.IsSource(t) && editId > 0;

            // برگشت امانی باید مستقیم از «مانده کالای امانی» (از یک فاکتور امانی) ثبت شود.
            if (BellaVan.Classes.clsConsignment.IsReturn(t) && lngChangeFromInvoiceID == 0)
            {
                // A consignment return with no source invoice is refused outright, before any
                // database work.
                AppMessageBox.Show(this, "برگشت امانی باید از «مانده کالای امانی» و برای یک فاکتور امانی ثبت شود.",
                    "برگشت امانی", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // Any other invoice needs no quantity check and passes.
            if (!consigReturn && !consigSource) return true;

            // Quantities are summed per product id, so duplicate rows add up: two rows of product
            // 7 with 3 and 2 give qty[7] = 5. Rows with no id, id 0 or an unparsable quantity are
            // skipped, and both comma kinds are stripped first, so "1,200" parses as 1200.
            Dictionary<long, decimal> qty = new Dictionary<long, decimal>();
            foreach (GridViewRowInfo r in grdFactor.Rows)
            {
                long pid; decimal q;
                if (r.Cells["clmProductid"].Value != null
                && long.TryParse(r.Cells["clmProductid"].Value.ToString(), out pid) && pid != 0
                && r.Cells[cQty].Value != null
                && decimal.TryParse(r.Cells[cQty].Value.ToString().Replace(",", "").Replace("،", ""), out q))
                    qty[pid] = (qty.ContainsKey(pid) ? qty[pid] : 0) + q;
            }
            // err stays null when the document is valid; any other value becomes the warning text.
            string err;
            try
            {
                long srcId = lngChangeFromInvoiceID;
                if (consigReturn)
                {
                    // Reads only the source invoice's type; the result is null when no invoice has
                    // that id.
                    byte? srcType = BellaVan.Core.Db.Read(db => db.TblInvoices.Where(x => x.InvoiceID == srcId).Select(x => (byte?)x.InvoiceType).FirstOrDefault());
                    // Settlement is validated when the source is a consignment invoice or this
                    // form is itself a consignment return; a plain sales or buy invoice made from
                    // a non-consignment invoice gets err = null and passes.
                    bool isConsignment = (srcType.HasValue && BellaVan.Classes.clsConsignment.IsSource(srcType.Value)) || BellaVan.Classes.clsConsignment.IsReturn(t);
                    err = isConsignment ? BellaVan.Core.Db.Read(db => BellaVan.Classes.clsConsignment.ValidateSettlement(db, srcId, t, qty, editId)) : null;
                }
                else
                {
                    // When editing a consignment source, the new per-product quantities are
                    // checked against that invoice by ValidateSourceEdit.
                    err = BellaVan.Core.Db.Read(db => BellaVan.Classes.clsConsignment.ValidateSourceEdit(db, editId, qty));
                }
            }
            catch (Exception ex) { err = ex.Message; }
            if (err == null) return true;
            // The message goes through clsDigits.Convert before display.
            AppMessageBox.Show(this, clsDigits.Convert(err), "مانده کالای امانی",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>
        /// Returns true for non-consignment types or an unsaved id; otherwise SettlementsOf lists
        /// the settlement documents, and null means there are none.
        /// </summary>
        private bool ConsignmentCanBeDeleted(long lngInvoiceID)
        {
            if (!BellaVan.Classes.clsConsignment.IsSource((byte)_InvoiceType) || lngInvoiceID <= 0) return true;
            string tx = BellaVan.Core.Db.Read(db => BellaVan.Classes.clsConsignment.SettlementsOf(db, lngInvoiceID));
            if (tx == null) return true;
            // The found documents are listed in the message, and deletion is refused until they
            // are removed.
            AppMessageBox.Show(this, clsDigits.Convert("برای این فاکتور امانی این سندها ثبت شده است:\n" + tx + "\n\nبرای حذف فاکتور امانی ابتدا آن\u200cها را حذف کنید."),
                "حذف فاکتور امانی", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }
        // ===================================================================
        // فاکتور از دستیار هوشمند — فرم را می\u200cسازد و پس از نمایش،
        // پیش\u200cنویس دستیار را در آن وارد می\u200cکند.
        // ===================================================================
        internal static frmInvoice ForAiCommand(AiInvoiceDraft draft)
        {
            // The form is built for the draft's invoice type, so TypeTitle and the colours match
            // that type.
            frmInvoice f = new frmInvoice(draft.Type);
            // The Tag string marks normal, non-view mode; IsViewMode compares against this Tag, so
            // the party fields stay editable.
            f.Tag = ObvaVo.Windows.Enumaration.Document_Type.NormalAndNotViewing.ToString();
            f.lblTitr.Text = "صدور " + f.TypeTitle() + " (دستیار هوشمند)";
            f.aiDraft = draft;
            // BeginInvoke inside Shown defers filling until the form is fully shown, so the
            // layout, entry row and selectors already exist when rows are added.
            f.Shown += (s, e) => f.BeginInvoke((MethodInvoker)f.FillFromAi);
            return f;
        }

        // پس از باز شدن فرم: طرف حساب، تاریخ، ردیف\u200cها و تخفیف فاکتور
        // را وارد می\u200cکند.
        private void FillFromAi()
        {
            // The draft is cleared before use, so a repeated call finds null and does nothing.
            AiInvoiceDraft d = aiDraft;
            aiDraft = null;
            if (d == null || IsDisposed) return;
            try
            {
                TblCustomer cust = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(x => x.CustomerID == d.CustomerID).FirstOrDefault();
                // Customers marked as recycled are skipped. A null Recycle counts as active. A
                // CustomerID of 0 (the PDF import's "keep the party") leaves the party as it is.
                if (cust != null && cust.Recycle != true && d.CustomerID != 0)
                {
                    // txtParty exists only after BuildStrip has run; then the party goes through
                    // SetSelectedParty, otherwise the original selector's fields are set directly.
                    if (txtParty != null) SetSelectedParty(cust);
                    else
                    {
                        ucCustomerSelect1.TblCustomerInstance = cust;
                        ucCustomerSelect1.txtCustomerCod.Text = cust.CustomerCod.ToString();
                        ucCustomerSelect1.txtCustomerName.Text = cust.CustomerName;
                    }
                }
                // A null date leaves the form's current date unchanged.
                if (d.Date != null) mskDateSales.Text = d.Date.Value.ToShortDateString();

                // The committed row count is taken before adding, so the rows this draft creates
                // can be picked out afterwards with Skip(before).
                int before = CommittedRows().Count;
                bool hasRowTax = d.Rows.Any(x => x.TaxPercent > 0);
                // The row-tax checkbox is switched on only on the inline path and only if some
                // draft row has a tax percent.
                if (hasRowTax && bolInlineReady && chkRowTax != null && !chkRowTax.Checked) chkRowTax.Checked = true;
                foreach (var r in d.Rows)
                {
                    TblProduct p = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(x => x.ProductID == r.ProductID).FirstOrDefault();
                    // Products not found in the database are skipped without a message.
                    if (p == null || IsDisposed) continue;
                    if (bolInlineReady) AddAiInlineRow(p, r);
                    else AddAiPanelRow(p, r);
                }
                if (hasRowTax && bolInlineReady)
                {
                    // New rows are paired with draft rows by position i; draft rows without tax
                    // are left as the product rules set them.
                    var created = CommittedRows().Skip(before).ToList();
                    for (int i = 0; i < created.Count && i < d.Rows.Count; i++)
                    {
                        if (d.Rows[i].TaxPercent <= 0) continue;
                        // The draft's tax goes into the tax column and the city tax is set to 0,
                        // then RecalcRow with the quantity column recomputes the row.
                        created[i].Cells["clmTaxPercent"].Value = d.Rows[i].TaxPercent;
                        created[i].Cells["clmTaxCityPercent"].Value = 0;
                        RecalcRow(created[i], cQty);
                    }
                }
                if (d.InvoiceDiscount > 0)
                {
                    // The discount type at index 2 is selected, and the invoice discount is
                    // written with up to two decimals in the form's Farsi culture.
                    cmbDiscountType.SelectedIndex = 2;
                    txtDiscount.Text = d.InvoiceDiscount.ToString("0.##", clsPublic.farsi_Languege_Culture);
                }
                // Totals are recomputed once, after all rows and the discount are in place.
                ClaculateTotalAmount();
                if (bolInlineReady && !IsDisposed) FocusEntry();
            }
            catch (Exception ex)
            {
                // The error is logged and shown; rows already added stay on the invoice.
                clsErrorLog.Write(ex, "پر کردن فاکتور از دستیار هوشمند");
                AppMessageBox.Show(this, "بخشی از فاکتور از دستیار هوشمند وارد نشد:\n" + ex.Message, "دستیار هوشمند", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Every grid row except entry rows, i.e. rows already committed to the invoice.
        /// </summary>
        private List<GridViewRowInfo> CommittedRows()
        {
            return grdFactor.Rows.Cast<GridViewRowInfo>().Where(x => !IsEntryRow(x)).ToList();
        }

        // مسیر «با ردیف ثبت جدید»: همان مسیر انتخاب کالا و سپس ثبت ردیف ورودی
        // تا همه تخفیف\u200cها و قوانین کالا مثل ثبت دستی اجرا شوند.
        private void AddAiInlineRow(TblProduct p, AiInvoiceDraft.Row r)
        {
            // An entry row is created if none exists, and its hidden values are reset so nothing
            // from a previous product carries over.
            GridViewRowInfo entry = LastEntryRow();
            if (entry == null) { EnsureEntryRow(); entry = LastEntryRow(); }
            ResetHiddenEntry();

            ucProductSelect1.TblProductInstance = p;
            ucProductSelect1.txtProductSerial.Text = p.ProductSerial;
            ucProductSelect1.txtProductName.Text = p.ProductName;

            // The grid row count is recorded because ApplyResolvedProduct may commit a row itself.
            int before = grdFactor.Rows.Count;
            ApplyResolvedProduct(entry, true);

            // If a row was added, or the entry row stopped being an entry row, the last committed
            // row is taken as the new row and quantity, price and discount are set on it directly.
            if (grdFactor.Rows.Count > before || entry.ViewTemplate == null || !IsEntryRow(entry))
            {
                var added = grdFactor.Rows.Cast<GridViewRowInfo>().LastOrDefault(x => !IsEntryRow(x));
                if (added == null) return;
                added.Cells[cQty].Value = r.Quantity;
                if (r.UnitPrice > 0) added.Cells[cPrice].Value = r.UnitPrice;
                SetAiRowDiscount(added, r);
                // The column passed to RecalcRow decides which value drives the recalculation:
                // discount amount if given, else discount percent, else quantity.
                RecalcRow(added, r.DiscountAmount > 0 ? cDiscA : (r.DiscountPercent > 0 ? cDiscP : cQty));
                return;
            }

            // Otherwise the values go into the entry row and CommitEntryRow turns it into a normal
            // row, as manual entry would.
            entry.Cells[cQty].Value = r.Quantity;
            if (r.UnitPrice > 0) entry.Cells[cPrice].Value = r.UnitPrice;
            SetAiRowDiscount(entry, r);
            CommitEntryRow(entry);
        }

        /// <summary>
        /// Fills both discount columns from whichever the draft gives and derives the other. The
        /// line amount is quantity times unit price, using the row's price cell when the draft has
        /// no price.
        /// </summary>
        private void SetAiRowDiscount(GridViewRowInfo row, AiInvoiceDraft.Row r)
        {
            if (r.DiscountAmount > 0)
            {
                row.Cells[cDiscA].Value = r.DiscountAmount;
                decimal unit = r.UnitPrice > 0 ? r.UnitPrice : ToDec(row.Cells[cPrice].Value);
                decimal amount = r.Quantity * unit;
                // Example: quantity 4 at 250 gives 1000, and an amount of 50 gives 5 percent; a
                // zero line amount gives 0 instead of dividing by zero.
                row.Cells[cDiscP].Value = amount == 0 ? 0 : Math.Round(r.DiscountAmount / amount * 100m, 4);
            }
            else if (r.DiscountPercent > 0)
            {
                decimal unit = r.UnitPrice > 0 ? r.UnitPrice : ToDec(row.Cells[cPrice].Value);
                decimal amount = r.Quantity * unit;
                row.Cells[cDiscP].Value = r.DiscountPercent;
                // Example: 12.5 percent of 1000 gives 125.00, rounded to two places with halves
                // away from zero.
                row.Cells[cDiscA].Value = Math.Round(amount * r.DiscountPercent / 100m, 2, MidpointRounding.AwayFromZero);
            }
            // A blank description leaves the row's existing description in place.
            if (!string.IsNullOrWhiteSpace(r.Description)) row.Cells[cDesc].Value = r.Description;
        }

        // مسیر پنل بالا: همان راه انتخاب کالا، تعداد، انبار، قیمت و افزودن
        // تا قوانین کالا از کد اصلی اجرا شوند.
        private void AddAiPanelRow(TblProduct p, AiInvoiceDraft.Row r)
        {
            ucProductSelect1.TblProductInstance = p;
            ucProductSelect1.txtProductSerial.Text = p.ProductSerial;
            ucProductSelect1.txtProductName.Text = p.ProductName;
            // The price box is left empty when the draft has no price, so the product's own price
            // logic can fill it.
            txtUnitPrice.Text = r.UnitPrice > 0 ? r.UnitPrice.ToString("0.##", clsPublic.farsi_Languege_Culture) : string.Empty;
            // Quantity is cleared before the product leave handler runs.
            txtQuantity.Text = string.Empty;

            int before = grdFactor.Rows.Count;
            // The product leave handler is called as if the user had left the selector; if that
            // already added a row, nothing more is done.
            ucProductSelect1_Leave(ucProductSelect1, EventArgs.Empty);
            if (grdFactor.Rows.Count > before) return;

            txtQuantity.Text = r.Quantity.ToString("0.##", clsPublic.farsi_Languege_Culture);
            // When no repository is selected, the first one in the table is used; if there are
            // none, the field stays empty.
            if (ucRepositorySelect1.TblRepositoryInstance == null)
            {
                TblRepository repo = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.FirstOrDefault();
                if (repo != null)
                {
                    ucRepositorySelect1.TblRepositoryInstance = repo;
                    ucRepositorySelect1.txtRepositoryCod.Text = repo.RepositoryCod.ToString();
                    ucRepositorySelect1.txtRepositoryName.Text = repo.RepositoryName;
                }
            }
            // Price leave and the Add button run in the order a user would trigger them, so the
            // normal add rules apply.
            txtUnitPrice_Leave(txtUnitPrice, EventArgs.Empty);
            btnAdd_Click(btnAdd, EventArgs.Empty);
        }

        // ===================================================================
        // چیدمان Compact — فقط ظاهر: همه کنترل\u200cها، رویدادها و منطق
        // frmJaltelin بدون تغییر می\u200cمانند و داخل خانه\u200cهای جدید قرار می\u200cگیرند.
        // ===================================================================
        private void BuildCompactLayout()
        {
            // صفحه کامل برای کار روزانه؛ کوچک\u200cتر شدن فقط با کاربر است
            if (WindowState == FormWindowState.Normal && !Modal) WindowState = FormWindowState.Maximized;
            // The minimum size is raised to at least 1000 by 560 while keeping any larger existing
            // minimum.
            MinimumSize = new Size(Math.Max(MinimumSize.Width, 1000), Math.Max(MinimumSize.Height, 560));
            bolDetailsAlwaysOpen = clsOption.InvoiceDetailsAlwaysOpen;
            SetTypeColors();

            // Layout is suspended while controls are moved between containers and resumed in
            // finally even if a build step throws.
            SuspendLayout();
            try
            {
                BackColor = clrPage;
                BuildStrip();
                BuildMore();
                BuildItemsCard();
                BuildTotals();
                StyleButtonBar();
                // Bringing these panels to the front in this order sets their z-order, which
                // decides how the docked panels share the form.
                foreach (Control c in new Control[] { pnlStrip, pnlMore, tblLayoutJaltelin, pnlTotalsHost, pnlItemsHost })
                    c.BringToFront();

                // The original containers are hidden; their controls were moved into the new
                // panels by the build steps.
                panelHeaderFooterBody1.Visible = panel2.Visible = radGroupBox3.Visible = radGroupBox1.Visible = panel32.Visible = false;
                pnlStrip.TabIndex = 0;
                pnlMore.TabIndex = 1;
                pnlItemsHost.TabIndex = 2;
                pnlTotalsHost.TabIndex = 3;
                tblLayoutJaltelin.TabIndex = 4;
            }
            finally { ResumeLayout(true); }

            // Layout runs after ResumeLayout so the panels already have their real sizes.
            LayoutMore();
            LayoutStrip();
            LayoutTotals();
            // The visible party fields are filled from the hidden selector, which may already hold
            // a customer.
            SyncPartyFromSelector();
            StartFooterBalanceLoad();
            HideButtonBar();
        }

        private void SetTypeColors()
        {
            // Consignment types are checked first and always get purple, whatever their enum value
            // in the switch.
            if (BellaVan.Classes.clsConsignment.IsConsignment((byte)_InvoiceType))
            {
                clrTypeStrong = Color.FromArgb(109, 40, 217);   // بنفش — فاکتور امانی
                clrTypeSoft = Color.FromArgb(237, 229, 250);
                return;
            }
            switch (_InvoiceType)
            {
                case Invoice_And_PayReceipt_Type.FactorForSales:
                case Invoice_And_PayReceipt_Type.PayReceiptIn:
                    clrTypeStrong = Color.FromArgb(21, 128, 61); clrTypeSoft = Color.FromArgb(220, 252, 231);   // سبز
                    break;
                case Invoice_And_PayReceipt_Type.FactorForBuy:
                case Invoice_And_PayReceipt_Type.FactorForBuyOrder:
                case Invoice_And_PayReceipt_Type.PayReceiptOut:
                    clrTypeStrong = Color.FromArgb(29, 78, 216); clrTypeSoft = Color.FromArgb(219, 234, 254);   // آبی
                    break;
                case Invoice_And_PayReceipt_Type.FactorForBuyRe:
                case Invoice_And_PayReceipt_Type.FactorForSalesRe:
                    clrTypeStrong = Color.FromArgb(185, 28, 28); clrTypeSoft = Color.FromArgb(254, 226, 226);   // قرمز
                    break;
                case Invoice_And_PayReceipt_Type.FactorForBasket:
                    clrTypeStrong = Color.FromArgb(71, 85, 105); clrTypeSoft = Color.FromArgb(226, 232, 240);   // خنثی
                    break;
                default:
                    // Any other type uses the general accent colours.
                    clrTypeStrong = clrAccent; clrTypeSoft = clrAccentSoft;
                    break;
            }
        }

        internal string TypeTitle()
        {
            switch (_InvoiceType)
            {
                case Invoice_And_PayReceipt_Type.FactorForSales: return "فاکتور فروش";
                case Invoice_And_PayReceipt_Type.FactorForBuy: return "فاکتور خرید";
                case Invoice_And_PayReceipt_Type.FactorForSalesRe: return "برگشت از فروش";
                case Invoice_And_PayReceipt_Type.FactorForBuyRe: return "برگشت از خرید";
                case Invoice_And_PayReceipt_Type.FactorForBasket: return "پیش فاکتور";
                // Types without a fixed title use strInvoiceTypeName, or a generic title when it
                // is empty.
                default: return string.IsNullOrEmpty(strInvoiceTypeName) ? "فاکتور" : strInvoiceTypeName;
            }
        }

        private string PartyRole()
        {
            // Consignment types name the party as consignor or consignee by supplier side; others
            // use seller for buy-side types and buyer for all the rest.
            if (BellaVan.Classes.clsConsignment.IsConsignment((byte)_InvoiceType))
                return BellaVan.Classes.clsConsignment.IsSupplierSide((byte)_InvoiceType)
                    ? "امانت\u200cدهنده" : "امانت\u200cگیرنده";
            return _InvoiceType == Invoice_And_PayReceipt_Type.FactorForBuy
                || _InvoiceType == Invoice_And_PayReceipt_Type.FactorForBuyRe
                || _InvoiceType == Invoice_And_PayReceipt_Type.FactorForBuyOrder
                || _InvoiceType == Invoice_And_PayReceipt_Type.PayReceiptOut ? "فروشنده" : "خریدار";
        }

        private bool IsViewMode()
        {
            // The comparison is case-insensitive, and a null Tag becomes an empty string, which
            // counts as not viewing.
            return Convert.ToString(Tag).ToLower() == Document_Type.ViewingAndPerview.ToString().ToLower();
        }

        // ---------------- نوار بالا: شماره، تاریخ، طرف حساب و دکمه\u200cها ----------------
        private void BuildStrip()
        {
            pnlStrip = new Panel();
            pnlStrip.Dock = DockStyle.Top;
            pnlStrip.Height = StripHeight;
            pnlStrip.BackColor = Color.White;
            pnlStrip.RightToLeft = RightToLeft.Yes;
            Controls.Add(pnlStrip);

            // The strip icon is drawn in the type colour at the strip row height, with one glyph
            // for buy types and another for the rest.
            imgStripType = ButtonStyler.RenderIcon((IsBuyType() ? "\uE7BF" : "\uE8A5"), clrTypeStrong, StripRowH);
            pnlStrip.Paint += StripPaint;

            // The title tile is as wide as the type title in this font plus 96 pixels of padding
            // and icon space, never below StripTileMinW: a 100-pixel title gives 196. The font is
            // disposed after measuring.
            using (Font wf = new Font("Tahoma", 12.5f, FontStyle.Bold, GraphicsUnit.Point, (byte)178))
                stripTileW = Math.Max(StripTileMinW, TextRenderer.MeasureText(TypeTitle(), wf).Width + 16 + 32 + 8 + 40);

            capDocNo = NewCaption(CaptionText(label7, "شماره فاکتور"));
            capDate = NewCaption(CaptionText(label4, "تاریخ فاکتور"));
            capPartyCode = NewCaption("کد شخص");
            capParty = NewCaption("طرف حساب (" + PartyRole() + ")");
            pnlStrip.Controls.Add(capDocNo);
            pnlStrip.Controls.Add(capDate);
            pnlStrip.Controls.Add(capPartyCode);
            pnlStrip.Controls.Add(capParty);

            // نمای متنی شماره فاکتور
            lblDocNoText = new Label();
            lblDocNoText.AutoSize = false;
            lblDocNoText.BackColor = Color.Transparent;
            lblDocNoText.ForeColor = clrInk;
            lblDocNoText.RightToLeft = RightToLeft.Yes;
            lblDocNoText.TextAlign = ContentAlignment.MiddleLeft;
            lblDocNoText.Font = new Font("Tahoma", 13f, FontStyle.Bold, GraphicsUnit.Point, (byte)178);
            pnlStrip.Controls.Add(lblDocNoText);

            // The number and date boxes are moved into the strip and framed to the row height;
            // their final positions are set by LayoutStrip.
            FieldStyler.Move(txtDocumentNumber, pnlStrip, new Rectangle(0, 0, 124, StripRowH));
            FieldStyler.Move(mskDateSales, pnlStrip, new Rectangle(0, 0, 124, StripRowH));
            FieldStyler.FitFrameHeight(txtDocumentNumber, StripRowH); // Aligned با سطر کد/نام
            FieldStyler.FitFrameHeight(mskDateSales, StripRowH);
            txtDocumentNumber.TabIndex = 0;
            mskDateSales.TabIndex = 1;
            // لیبل متن شماره بر مقدار واقعی کادر همگام می\u200cماند (لود، ذخیره و شماره صفر)
            EventHandler updDoc = (a, b) => UpdateDocNoView();
            txtDocumentNumber.TextChanged += updDoc;
            txtDocumentNumber.EnabledChanged += updDoc;
            UpdateDocNoView();

            // ----- طرف حساب: readonly + چیپ مانده + F3 -----
            // در حالت دیدن، طرف حساب قفل است
            bolPartyLocked = IsViewMode();

            this.txtPartyCode = new ObvaVo.Windows.Forms.TextBox();
            txtPartyCode.Name = "txtPartyCode";
            txtPartyCode.RightToLeft = RightToLeft.Yes;
            txtPartyCode.Input_Languge = Input_Languege.Farsi;
            txtPartyCode.Input_Text_Type = Text_Input_Type.All;
            txtPartyCode.MaxLength = 12;
            txtPartyCode.TabIndex = 2;
            txtPartyCode.ReadOnly = bolPartyLocked;
            pnlStrip.Controls.Add(txtPartyCode);
            FieldStyler.Move(txtPartyCode, pnlStrip, new Rectangle(0, 0, 110, FieldH));
            txtPartyCode.TextChanged += txtPartyCode_TextChanged;
            txtPartyCode.KeyPress += txtPartyCode_KeyPress;
            // Selecting all text is deferred with BeginInvoke so it runs after the focus change
            // finishes; the balance chip is refreshed too.
            txtPartyCode.Enter += delegate
            {
                if (IsHandleCreated) BeginInvoke((Action)txtPartyCode.SelectAll);
                UpdatePartyChip();
            };
            txtPartyCode.Leave += txtPartyCode_Leave;
            // A failure to set the hint text is ignored; the field works without it.
            try { SendCueMessage(txtPartyCode.Handle, 0x1501, (IntPtr)1, "کد  (F3 جستجو)"); }
            catch (Exception) { }

            this.txtParty = new ObvaVo.Windows.Forms.TextBox();
            txtParty.Name = "txtParty";
            txtParty.RightToLeft = RightToLeft.Yes;
            txtParty.Input_Languge = Input_Languege.Farsi;
            txtParty.Input_Text_Type = Text_Input_Type.All;
            txtParty.TabIndex = 3;
            txtParty.TabStop = false;      // پس از کد مستقیم دکمه جستجو دریافت می\u200cکند
            pnlStrip.Controls.Add(txtParty);
            FieldStyler.Move(txtParty, pnlStrip, new Rectangle(0, 0, 320, FieldH));
            // The name box is disabled and only shows the chosen party, with a fixed grey
            // background in every focus state.
            txtParty.Enabled = false;
            Color ro = Color.FromArgb(243, 244, 246);
            txtParty.Back_Color_On_Focuse = txtParty.Back_Color_On_Lost_Focuse = ro;
            txtParty.BackColor = ro;

            this.btnPartySearch = new System.Windows.Forms.Button();
            btnPartySearch.Name = "btnPartySearch";
            AddStripButton(btnPartySearch, "جستجوی اشخاص  (F3)", '\uE721');
            btnPartySearch.Text = "";
            btnPartySearch.Enabled = !bolPartyLocked;
            btnPartySearch.Click += (a, b) => SearchPartyDialog();

            this.chipParty = new BalanceChip();
            pnlStrip.Controls.Add(chipParty);

            // The original selector is moved to x = -3000 so it stays off-screen while still
            // holding the selected customer.
            ucCustomerSelect1.Visible = false;        // کنترل اصلی فقط محاسبات و کادر جستجوی فرم را نگه می\u200cدارد
            ucCustomerSelect1.Parent = pnlStrip;
            ucCustomerSelect1.Dock = DockStyle.None;
            ucCustomerSelect1.TabStop = false;             // منبع مخفی همگام\u200cسازی، خارج از ترتیب ورود کاربر
            ucCustomerSelect1.TabIndex = 90;
            ucCustomerSelect1.txtCustomerCod.TabStop = false;
            ucCustomerSelect1.txtCustomerName.TabStop = false;
            ucCustomerSelect1.SetBounds(-3000, 0, 200, 40);
            // If focus reaches the hidden selector, it is sent on to the visible party field.
            ucCustomerSelect1.Enter += (a, b) => { if (IsHandleCreated) BeginInvoke((Action)FocusParty); };
            // The bolPartySync flag stops the selector's text changes from syncing back while the
            // form itself is writing the party.
            EventHandler syncParty = (a, b) => { if (!bolPartySync) SyncPartyFromSelector(); };
            ucCustomerSelect1.txtCustomerName.TextChanged += syncParty;
            ucCustomerSelect1.txtCustomerCod.TextChanged += syncParty;

            AddStripButton(btnProduct, "کالاها", '\uE7B8');
            AddStripButton(btnCustomer, "اشخاص", '\uE77B');
            // After the customers window, balances and the chip are reloaded so edited data shows.
            btnCustomer.Click += (a, b) => StartFooterBalanceLoad(); // رفرش کادرها و چیپ
            AddStripButton(NewPdfButton(), PdfText, '\uE8E5');
            this.btnMore = new System.Windows.Forms.Button();
            btnMore.Name = "btnMore";
            AddStripButton(btnMore, "بیشتر  (F8)", '\uE70D');
            btnMore.Click += (a, b) => ToggleDetails();
            AddStripButton(NewActionsButton(), ActionsText, '\uE700');

            // The strip lays itself out again whenever its size changes.
            pnlStrip.Resize += (a, b) => LayoutStrip();
        }
    }
}
