/*
 * Configures the invoice form's action bar, the balance tiles in its totals footer, the choice of
 * purchase cost source for grid rows, and helpers for product custom-field columns. The action bar
 * receives delegates for its title, subtitle, descriptions, glyphs and ESC rule, and reads them
 * when it needs them. The footer loads every party's balance on a worker thread and applies only
 * the newest result on the UI thread. It then subtracts the saved amount of the invoice being
 * edited, so the previous balance does not count that invoice twice, and adds the live total to
 * get the final balance. Each grid row keeps its chosen purchase ID in its Tag, and that value is
 * saved to and loaded from clsCostOfGoods per invoice detail. BuildBalanceTiles must run before
 * the tile updates do anything, because each of them returns early while tilePrevBalance is null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static ObvaVo.Windows.Enumaration;
using BellaVan.Classes;
using BellaVan.Core;

namespace BellaVan
{
    public partial class frmInvoice : frmJaltelin
    {
        /// <summary>
        /// Attaches the shared action bar to the layout's buttons and exit button rather than
        /// removing them. Title, Subtitle, Describe, GlyphOf and CanOpen are delegates that the bar
        /// calls on demand, while Glyph, Accent and AccentSoft are read once here.
        /// </summary>
        private void HideButtonBar()
        {

            docActions = clsDocActions.Attach(this, tblLayoutJaltelin, btnExitJaltelin, BarButtons);
            docActions.Title = () => "کارهای فاکتور";
            // Built from the type title and the mode, plus the document number in converted
            // digits, but only when the number box is not blank after trimming.
            docActions.Subtitle = () =>
                TypeTitle() + "  •  " + ModeText()
                + (txtDocumentNumber.Text.Trim() != "" ? "  •  شماره " + clsDigits.Convert(txtDocumentNumber.Text.Trim()) : "");
            // Evaluated once, so a later change of invoice kind does not change this glyph, unlike
            // the subtitle delegate.
            docActions.Glyph = (IsBuyType() ? '\uE7BF' : '\uE8A5').ToString();
            // clrTypeStrong and clrTypeSoft fall back to the general accent colors when they are
            // Color.Empty.
            docActions.Accent = clrTypeStrong.IsEmpty ? clrAccent : clrTypeStrong;
            docActions.AccentSoft = clrTypeSoft.IsEmpty ? clrAccentSoft : clrTypeSoft;
            docActions.Describe = ActionDescription;
            docActions.GlyphOf = ActionGlyph;
            docActions.ExitDescription = "بستن پنجره فاکتور";
            // InvoiceEscOpens returns null outside the grid, which leaves the ESC decision to the
            // bar.
            docActions.CanOpen = InvoiceEscOpens;

            // These extra actions are added after the bar has been attached and configured.
            AddProfitAction();
            AddSavedProfitAction();
            AddInstallmentAction();
            AddApptAction();
        }

        private bool BarButtonShown(Control b) { return clsDocActions.Shown(b, tblLayoutJaltelin); }

        /// <summary>
        /// Collects every button inside the layout table in column order, looking into nested
        /// containers, and passes the list to the bar as its set of actions.
        /// </summary>
        private List<Button> BarButtons()
        {
            List<Button> list = new List<Button>();
            // Enumerable.OrderBy is a stable sort, so controls that share a column keep the order
            // of the Controls collection.
            foreach (Control c in System.Linq.Enumerable.OrderBy(
                System.Linq.Enumerable.Cast<Control>(tblLayoutJaltelin.Controls),
                c => tblLayoutJaltelin.GetColumn(c)))
            {
                CollectButtons(c, list);
            }
            return list;
        }

        /// <summary>
        /// Depth-first search. A Button is added and its own children are not searched, while any
        /// other control is searched recursively, so a panel that holds two buttons adds both in
        /// its Controls order.
        /// </summary>
        private static void CollectButtons(Control parent, List<Button> list)
        {
            Button b = parent as Button;
            if (b != null)
            {
                list.Add(b);
                return;
            }
            foreach (Control c in parent.Controls)
            {
                CollectButtons(c, list);
            }
        }

        /// <summary>
        /// Save, messenger, cancel and delete each get their own glyph, and every other button,
        /// including the print variants, shares the last one.
        /// </summary>
        private string ActionGlyph(Button b)
        {
            if (b == btnSaveJaltelin) return '\uE74E'.ToString();
            if (b == btnMessenger) return '\uE724'.ToString();
            if (b == btnCancelJaltelin) return '\uE7A7'.ToString();
            if (b == btnDeleteJaltelin) return '\uE74D'.ToString();
            return '\uE749'.ToString();
        }

        /// <summary>
        /// In view-only or view mode every button gets an empty description. Otherwise the
        /// receipt-and-print text names paying for buy invoices and receiving for the other kinds,
        /// and unknown buttons also get an empty string.
        /// </summary>
        private string ActionDescription(Button b)
        {
            if (bolViewOnly || IsViewMode()) return "";
            if (b == btnSaveJaltelin) return "ثبت فاکتور و سند حسابداری";
            if (b == btnSaveAndPrint) return "ثبت فاکتور و چاپ آن";
            if (b == btnSaveReciptAndPrint) return IsBuyType() ? "ثبت فاکتور، پرداخت وجه و چاپ"
                                                               : "ثبت فاکتور، دریافت وجه و چاپ";
            if (b == btnMessenger) return "ارسال فاکتور در واتس‌اپ، بله یا تلگرام";
            if (b == btnSaveAndGenrateSerial) return "ثبت فاکتور و چاپ سریال کالاها";
            if (b == btnCancelJaltelin) return "پاک کردن فرم بدون ذخیره";
            if (b == btnDeleteJaltelin) return "حذف همین سند";
            return "";
        }

        /// <summary>
        /// While the inline grid has the focus, decides whether ESC opens the action bar;
        /// null leaves the decision to the bar itself.
        /// </summary>
        private bool? InvoiceEscOpens()
        {
            // bolInlineReady and the null check on grdFactor come first, so the grid is not
            // queried before inline entry has been set up.
            if (bolInlineReady && grdFactor != null && grdFactor.ContainsFocus)
            {
                return GridEscOpensMenu();
            }
            return null;
        }

        /// <summary>
        /// True when ESC is a press at done with the grid, i.e. no row is current, the grid is
        /// read-only, a goods row is not being edited, or the blank entry row holds nothing.
        /// </summary>
        private bool GridEscOpensMenu()
        {
            // Decides whether ESC in the grid should open the bar (true) or stay with the grid
            // (false).
            Telerik.WinControls.UI.GridViewRowInfo row = grdFactor.CurrentRow;
            if (row == null || grdFactor.ReadOnly)
            {
                return true;
            }
            // On an ordinary goods row, ESC during an edit stays with the grid and the menu opens
            // only once no editor is active.
            if (!IsEntryRow(row))
            {
                return !grdFactor.IsInEditMode;
            }
            // On the entry row the menu opens only when every checked cell is blank and the editor
            // is closed, missing or holding whitespace. For example, typing 3 into the quantity
            // editor of a blank entry row makes the editor value non-blank, so ESC stays with the
            // grid.
            return EntryRowBlank(row)
                && (!grdFactor.IsInEditMode
                    || grdFactor.ActiveEditor == null
                    || string.IsNullOrWhiteSpace(Convert.ToString(grdFactor.ActiveEditor.Value)));
        }

        /// <summary>
        /// Checks the fixed goods columns and then every invoice custom-field column, and skips any
        /// column the grid lacks, so the cell indexer is only used for existing columns.
        /// </summary>
        private bool EntryRowBlank(Telerik.WinControls.UI.GridViewRowInfo row)
        {
            // The third name is a literal, unlike the others, which come from constants.
            foreach (string column in new string[] { cModel, cName, "clmUnit1Name", cQty, cQty2, cQty3, cPrice, cDiscP, cDiscA, cDesc })
            {
                if (grdFactor.Columns.Contains(column) && !string.IsNullOrWhiteSpace(Convert.ToString(row.Cells[column].Value)))
                {
                    return false;
                }
            }
            // Custom fields are checked by their generated column names, so a value typed into a
            // custom column also makes the row non-blank.
            foreach (ProductCustomField field in invoiceCustomFields)
            {
                string column = CustomColumnName(field);
                if (grdFactor.Columns.Contains(column) && !string.IsNullOrWhiteSpace(Convert.ToString(row.Cells[column].Value)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// +1 when the invoice raises the party's debt, -1 when it lowers it, 0 when the
        /// invoice kind does not touch the party's balance.
        /// </summary>
        private int BalanceSign()
        {
            switch (_InvoiceType)
            {
                case Invoice_And_PayReceipt_Type.Sales:
                case Invoice_And_PayReceipt_Type.ReturnFromBuy:
                case Invoice_And_PayReceipt_Type.Payment:
                    return 1;
                case Invoice_And_PayReceipt_Type.Buy:
                case Invoice_And_PayReceipt_Type.ReturnFromSales:
                case Invoice_And_PayReceipt_Type.Receipt:
                    return -1;
                // A sign of 0 hides both balance tiles, skips the balance query and leaves the
                // saved amount unloaded.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Creates the two balance tiles and the amount-in-words label inside cardTotals and wires
        /// the events that refresh them. Each tile is given delegates for its caption, color and
        /// value, so each repaint recomputes them from current state.
        /// </summary>
        private void BuildBalanceTiles()
        {
            Color tileBack = Color.FromArgb(241, 245, 249);
            tilePrevBalance = NewTile(() => BalanceCaption("مانده از قبل", PreviousBalance()), tileBack,
                () => BalanceColor(PreviousBalance()), () => PartyBalanceValue(PreviousBalance()));
            tileFinalBalance = NewTile(() => BalanceCaption("مانده نهایی", FinalBalance()), tileBack,
                () => BalanceColor(FinalBalance()), () => PartyBalanceValue(FinalBalance()));
            // Both tiles start hidden, and UpdateBalanceTiles shows them once the invoice kind and
            // the loaded data allow it.
            tilePrevBalance.Visible = tileFinalBalance.Visible = false;
            cardTotals.Controls.Add(tilePrevBalance);
            cardTotals.Controls.Add(tileFinalBalance);

            lblAmountWords = new Label();
            lblAmountWords.AutoSize = false;
            lblAmountWords.RightToLeft = RightToLeft.Yes;
            lblAmountWords.TextAlign = ContentAlignment.MiddleLeft;
            lblAmountWords.Font = new Font("Tahoma", 8.75f, FontStyle.Regular, GraphicsUnit.Point, 178);
            lblAmountWords.ForeColor = clrCaption;
            lblAmountWords.BackColor = Color.Transparent;
            lblAmountWords.AutoEllipsis = true;
            cardTotals.Controls.Add(lblAmountWords);

            // Only the final tile depends on the total, so a change in the total repaints that
            // tile alone and rebuilds the words.
            txtTotalAmount.TextChanged += (sender, e) =>
            {
                tileFinalBalance.Invalidate();
                UpdateAmountWords();
            };
            // One handler is shared by the name and the code boxes, so editing either one
            // refreshes the footer party.
            EventHandler partyChanged = (sender, e) =>
            {
                FooterPartyChanged();
                if (IsHandleCreated)
                {
                    // BeginInvoke needs a window handle and runs the update after the current
                    // TextChanged handling has finished.
                    BeginInvoke(new Action(UpdateBalanceTiles));
                }
            };
            ucCustomerSelect1.txtCustomerName.TextChanged += partyChanged;
            ucCustomerSelect1.txtCustomerCod.TextChanged += partyChanged;

            // Fills the words and the tiles once for the initial state of the form.
            UpdateAmountWords();
            UpdateBalanceTiles();
        }

        /// <summary>
        /// Reads every party's balance on a worker thread; only the latest request is applied.
        /// </summary>
        private void StartFooterBalanceLoad()
        {
            // Invoice kinds that do not change a balance never query the database.
            if (BalanceSign() == 0)
            {
                return;
            }
            // Each call takes a new version number, and a callback applies its result only if no
            // newer call has started. For example, if load 5 finishes after load 6 has started,
            // load 5 is discarded.
            int version = ++footerBalanceVersion;
            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                Dictionary<long, decimal> balances = new Dictionary<long, decimal>();
                bool failed = false;
                try
                {
                    // Reads every customer's total in one query into a dictionary keyed by
                    // customer ID. A null total becomes 0, and for a repeated ID the last row
                    // wins.
                    using (BellaVanRepositorydbmlDataContext db = Db.NewReadOnlyContext())
                    {
                        foreach (CustomerTotalAmountResult result in db.CustomerTotalAmount())
                        {
                            balances[result.customerId] = result.CustomerTotalAmount.GetValueOrDefault();
                        }
                    }
                }
                catch (Exception)
                {
                    // On failure the partial dictionary is still passed on, and the failed flag
                    // makes UpdateBalanceTiles hide the tiles.
                    failed = true;
                }
                // A form that is disposed or has no handle cannot accept BeginInvoke, so the
                // result is dropped.
                if (IsDisposed || !IsHandleCreated)
                {
                    return;
                }
                try
                {
                    // Marshals the result to the UI thread, so partyBalances is replaced there as
                    // a whole dictionary and never edited in place.
                    BeginInvoke(new Action(() =>
                    {
                        if (version != footerBalanceVersion || IsDisposed)
                        {
                            return;
                        }
                        partyBalances = balances;
                        bolPartyBalanceFailed = failed;
                        UpdateBalanceTiles();
                    }));
                }
                catch (InvalidOperationException)
                {
                }
            });
        }

        /// <summary>
        /// Returns before the tiles exist, because partyChanged can fire during setup.
        /// </summary>
        private void FooterPartyChanged()
        {
            if (IsDisposed || tilePrevBalance == null)
            {
                return;
            }
            TblCustomer customer = ucCustomerSelect1.TblCustomerInstance;
            long partyID = customer == null ? 0 : customer.CustomerID;
            // The new party ID is compared with the stored one before it is overwritten below, so
            // the order matters. A reload starts only when a party that had been set is cleared to
            // 0 and txtParty is null.
            if (partyID == 0 && lngFooterPartyID != 0 && txtParty == null)
            {
                StartFooterBalanceLoad();
            }
            lngFooterPartyID = partyID;
            UpdateBalanceTiles();
        }

        /// <summary>
        /// Loads the saved invoice amount first, so the tiles' delegates see up-to-date values when
        /// they repaint.
        /// </summary>
        private void UpdateBalanceTiles()
        {
            if (tilePrevBalance == null || IsDisposed)
            {
                return;
            }
            LoadSavedInvoiceAmount();
            // Tiles show only for kinds with a balance effect and only after a load that did not
            // fail. LayoutTotals runs only when the visibility actually flips.
            bool show = BalanceSign() != 0 && !bolPartyBalanceFailed;
            if (show != bolBalanceTiles)
            {
                bolBalanceTiles = show;
                tilePrevBalance.Visible = tileFinalBalance.Visible = show;
                LayoutTotals();
            }
            // Both tiles are repainted on every call, because their content comes from delegates
            // that read current state.
            tilePrevBalance.Invalidate();
            tileFinalBalance.Invalidate();
        }

        /// <summary>
        /// For an invoice opened for edit or view, remembers its party and its saved amount,
        /// so the previous balance can leave this invoice out.
        /// </summary>
        private void LoadSavedInvoiceAmount()
        {
            // Convert.ToString of a null Tag gives an empty string, so a new form resolves to
            // invoice ID 0. Edit and View are matched case-insensitively.
            string tag = Convert.ToString(Tag).ToLower();
            bool saved = tag == Document_Type.Edit.ToString().ToLower() || tag == Document_Type.View.ToString().ToLower();
            long invoiceID = saved && TblInvoiceForEditOrView != null ? TblInvoiceForEditOrView.InvoiceID : 0;
            // Acts as a cache keyed by invoice ID: the same ID skips the query and keeps the
            // stored customer and amount.
            if (invoiceID == lngSavedAmountInvoiceID)
            {
                return;
            }
            // The key is recorded before the query, so a missing invoice or a failed query leaves
            // the amount at 0 and is not retried for the same ID.
            lngSavedAmountInvoiceID = invoiceID;
            lngSavedInvoiceCustomerID = 0;
            dclSavedInvoiceAmount = 0;
            if (invoiceID == 0 || BalanceSign() == 0)
            {
                return;
            }
            try
            {
                // Only invoice rows whose Recycle equals 1 are read.
                byte exist = 1;
                using (BellaVanRepositorydbmlDataContext db = Db.NewReadOnlyContext())
                {
                    var invoice = db.TblInvoices
                        .Where(i => i.InvoiceID == invoiceID && i.Recycle == exist)
                        .Select(i => new { i.CustomerID, i.DiscountAmount, i.Transfer })
                        .FirstOrDefault();
                    if (invoice == null)
                    {
                        return;
                    }
                    // Summing as decimal? turns an empty detail set into null and then 0, instead
                    // of an error from summing no rows.
                    decimal detailsTotal = db.TblInvoiceDetails
                        .Where(d => d.InvoiceID == invoiceID)
                        .Sum(d => (decimal?)d.TotalAmountTaxDiscount)
                        .GetValueOrDefault();
                    lngSavedInvoiceCustomerID = invoice.CustomerID;
                    // For example, details of 1,000,000 minus a discount of 50,000 plus a transfer
                    // of 20,000 give a saved amount of 970,000.
                    dclSavedInvoiceAmount = detailsTotal - invoice.DiscountAmount + invoice.Transfer;
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "مبلغ ذخیره شده فاکتور برای مانده حساب");
            }
        }

        /// <summary>
        /// Null means no customer is chosen or no load has finished yet, and the tiles then show an
        /// ellipsis.
        /// </summary>
        private decimal? PreviousBalance()
        {
            TblCustomer customer = ucCustomerSelect1.TblCustomerInstance;
            if (customer == null || partyBalances == null)
            {
                return null;
            }
            decimal balance;
            // A customer missing from the dictionary leaves the balance at its default of 0.
            partyBalances.TryGetValue(customer.CustomerID, out balance);
            // Removes this invoice's own stored effect when it belongs to the same party. For
            // example, a stored 500,000 minus a sales sign of +1 times 970,000 gives -470,000.
            if (lngSavedInvoiceCustomerID != 0 && lngSavedInvoiceCustomerID == customer.CustomerID)
            {
                balance -= BalanceSign() * dclSavedInvoiceAmount;
            }
            return balance;
        }

        private decimal? FinalBalance()
        {
            decimal? previous = PreviousBalance();
            if (!previous.HasValue)
            {
                return null;
            }
            // Adds the live total with the kind's sign. Continuing the example, -470,000 + 1 ×
            // 1,000,000 = 530,000.
            return previous.Value + BalanceSign() * InvoiceTotal();
        }

        /// <summary>
        /// The footer total as a number; Persian and Arabic digits and decimal marks are accepted.
        /// </summary>
        private decimal InvoiceTotal()
        {
            // Keeps only the digits, decimal marks and minus signs from the total box and drops
            // everything else, including group separators and spaces.
            string text = txtTotalAmount.Text ?? "";
            StringBuilder digits = new StringBuilder(text.Length);
            foreach (char ch in text)
            {
                if (ch >= '0' && ch <= '9')
                {
                    digits.Append(ch);
                }
                else if (ch >= '\u06F0' && ch <= '\u06F9')
                {
                    digits.Append((char)('0' + (ch - '\u06F0')));
                }
                else if (ch >= '\u0660' && ch <= '\u0669')
                {
                    digits.Append((char)('0' + (ch - '\u0660')));
                }
                else if (ch == '.' || ch == '٫' || ch == '/')
                {
                    digits.Append('.');
                }
                else if (ch == '-' || ch == '\u2212')
                {
                    digits.Append('-');
                }
            }
            decimal total;
            // Parsed with the invariant culture. Text with two points, such as 1.2.3, or with a
            // misplaced minus fails and counts as 0.
            if (!decimal.TryParse(digits.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out total))
            {
                return 0;
            }
            return total;
        }

        /// <summary>
        /// A positive balance gets the debtor label and a negative one the creditor label, while
        /// null or zero leaves the caption as it is.
        /// </summary>
        private static string BalanceCaption(string caption, decimal? balance)
        {
            if (!balance.HasValue || balance.Value == 0)
            {
                return caption;
            }
            return caption + " (" + (balance.Value > 0 ? "بدهکار" : "بستانکار") + ")";
        }

        /// <summary>
        /// Null shows an ellipsis while loading, zero shows the settled word, and any other value
        /// is formatted as money with converted digits.
        /// </summary>
        private static string BalanceValue(decimal? balance)
        {
            if (!balance.HasValue)
            {
                return "…";
            }
            if (balance.Value != 0)
            {
                return clsDigits.Convert(FormatMoney(balance.Value));
            }
            return "تسویه";
        }

        /// <summary>
        /// With no customer chosen the tile shows a dash instead of a balance.
        /// </summary>
        private string PartyBalanceValue(decimal? balance)
        {
            if (ucCustomerSelect1.TblCustomerInstance != null)
            {
                return BalanceValue(balance);
            }
            return "—";
        }

        /// <summary>
        /// Positive uses clrDebtor, negative uses clrCreditor, and null or zero uses the normal ink
        /// color.
        /// </summary>
        private static Color BalanceColor(decimal? balance)
        {
            if (!balance.HasValue || balance.Value == 0)
            {
                return clrInk;
            }
            return balance.Value > 0 ? clrDebtor : clrCreditor;
        }

        private void UpdateAmountWords()
        {
            if (lblAmountWords == null)
            {
                return;
            }
            // The absolute value is rounded half away from zero, so 1234.5 becomes 1235 and a
            // negative total is spelled without its sign.
            decimal amount = Math.Round(Math.Abs(InvoiceTotal()), 0, MidpointRounding.AwayFromZero);
            // A toman price unit is multiplied by 10, because the label always states the amount
            // in rials.
            if ((clsOption.UnitPrice ?? "").Trim() == "تومان")
            {
                amount *= 10;
            }
            string words = "صفر";
            if (amount > 0)
            {
                try
                {
                    // Any exception from the conversion or from the cast to long leaves the words
                    // empty.
                    words = Persian_Number_To_String.GET_Number_To_PersianString(((long)amount).ToString(CultureInfo.InvariantCulture));
                }
                catch (Exception)
                {
                    words = "";
                }
            }
            // Empty words clear the label completely instead of showing the prefix alone.
            lblAmountWords.Text = words.Trim().Length == 0 ? "" : "مبلغ فاکتور به حروف: " + words.Trim() + " ریال";
        }

        /// <summary>
        /// Only sales and returns from sales take part in choosing a cost source.
        /// </summary>
        private bool CostSourceEnabled
        {
            get { return _InvoiceType == Invoice_And_PayReceipt_Type.Sales || CostSourceIsReturn; }
        }

        private bool CostSourceIsReturn
        {
            get { return _InvoiceType == Invoice_And_PayReceipt_Type.ReturnFromSales; }
        }

        /// <summary>
        /// The F7 hint differs for returns, which pick the purchase being returned, and for sales,
        /// which pick the purchase used for point-to-point profit.
        /// </summary>
        private string CostSourceHint
        {
            get
            {
                if (!CostSourceIsReturn)
                {
                    return "F7 : انتخاب خرید برای سود نقطه به نقطه (بدون F7 بهای این فروش با میانگین موزون حساب می\u200Cشود)";
                }
                return "F7 : مشخص کردن اینکه این برگشتی از کدام خرید است (بدون F7 با بهای آخرین فروش کالا برگشت می\u200Cخورد)";
            }
        }

        /// <summary>
        /// Warns before editing or deleting a purchase that sales have chosen as their cost source.
        /// </summary>
        private bool ConfirmChangeOfPurchase(bool bolDelete)
        {
            // Only a buy invoice that has already been saved is checked, and every other case goes
            // ahead without a prompt.
            if (_InvoiceType != Invoice_And_PayReceipt_Type.Buy || TblInvoiceForEditOrView == null || TblInvoiceForEditOrView.InvoiceID == 0)
            {
                return true;
            }
            List<clsCostOfGoods.CostSourceUsage> usages;
            try
            {
                usages = clsCostOfGoods.UsagesOfPurchase(TblInvoiceForEditOrView.InvoiceID);
            }
            catch (Exception)
            {
                return true;
            }
            if (usages.Count == 0)
            {
                return true;
            }
            StringBuilder message = new StringBuilder();
            message.AppendLine("از این فاکتور خرید برای محاسبه بهای تمام شده " + usages.Count.ToString() + " فاکتور (روش نقطه به نقطه) استفاده شده است:");
            message.AppendLine();
            // Lists at most 8 usages and counts the rest, so 11 usages give 8 lines and then a
            // line for 3 more.
            foreach (clsCostOfGoods.CostSourceUsage usage in usages.Take(8))
            {
                message.AppendLine("• " + (usage.IsSaleReturn ? "برگشت از فروش" : "فروش") + " ش " + usage.DocumentNumber.ToString()
                    + "  (" + clsPublic.ConvertEnglishDateToPersianDate(usage.Date) + ")  " + usage.CustomerName
                    + " - " + usage.ProductName + " - " + usage.Quantity.ToString("#,0.##"));
            }
            if (usages.Count > 8)
            {
                message.AppendLine("و " + (usages.Count - 8).ToString() + " مورد دیگر");
            }
            message.AppendLine();
            message.AppendLine((bolDelete ? "با حذف این خرید" : "با ویرایش این خرید") + " سود و زیان آن فاکتورها تغییر می\u200Cکند؛ ردیف حذف شده یا کم شده با میانگین موزون حساب می\u200Cشود.");
            message.AppendLine();
            message.Append(bolDelete ? "حذف شود؟" : "ذخیره شود؟");
            // The default button is No, so pressing Enter declines, and the digits in the whole
            // message are converted first.
            return AppMessageBox.Show(clsDigits.Convert(message.ToString()), "خرید انتخاب شده در فروش",
                MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
        }

        /// <summary>
        /// A row's Tag holds its chosen purchase ID as a boxed long, and any other Tag counts as no
        /// source.
        /// </summary>
        private static long? CostSourceOf(Telerik.WinControls.UI.GridViewRowInfo row)
        {
            if (row == null || !(row.Tag is long))
            {
                return null;
            }
            return (long)row.Tag;
        }

        private void SetCostSource(Telerik.WinControls.UI.GridViewRowInfo row, long? lngSource)
        {
            // Boxing a long? that has a value stores a plain long and boxing one without a value
            // stores null, which keeps CostSourceOf consistent. The name cell is colored to mark
            // rows that have a source.
            row.Tag = lngSource;
            row.Cells[cName].Style.ForeColor = lngSource.HasValue ? CostSourceColor : Color.Black;
        }

        /// <summary>
        /// Opens the purchase picker for the current goods row and stores the chosen ID in its Tag.
        /// It does nothing for other invoice kinds or in view mode.
        /// </summary>
        private void SelectCostSourceForCurrentRow()
        {
            if (!CostSourceEnabled)
            {
                return;
            }
            if (Tag != null && Tag.ToString().ToLower() == Document_Type.View.ToString().ToLower())
            {
                return;
            }
            Telerik.WinControls.UI.GridViewRowInfo row = grdFactor.CurrentRow;
            // A row without a product ID cannot be matched to purchases, so the user is told to
            // pick a goods row first.
            if (row == null || row.Cells["clmProductid"].Value == null)
            {
                AppMessageBox.Show("ابتدا ردیف کالا را در جدول انتخاب کنید.", "انتخاب خرید", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            long productID = long.Parse(row.Cells["clmProductid"].Value.ToString());
            // A missing or unreadable quantity becomes 0.
            decimal quantity = ParseGridDecimal(row.Cells[cQty].Value);

            // quantity already taken from each purchase by the other rows of the same goods
            Dictionary<long, decimal> usedBySiblings = new Dictionary<long, decimal>();
            // Returns do not subtract quantity taken by sibling rows, so only sales fill this map.
            if (!CostSourceIsReturn)
            {
                // Sums quantities per source across other rows of the same product. For example,
                // two other rows using source 42 with quantities 3 and 2 give used[42] = 5.
                foreach (Telerik.WinControls.UI.GridViewRowInfo other in grdFactor.Rows.ToArray())
                {
                    long? source = CostSourceOf(other);
                    if (other != row && source.HasValue && other.Cells["clmProductid"].Value != null
                        && long.Parse(other.Cells["clmProductid"].Value.ToString()) == productID)
                    {
                        decimal used;
                        usedBySiblings.TryGetValue(source.Value, out used);
                        usedBySiblings[source.Value] = used + ParseGridDecimal(other.Cells[cQty].Value);
                    }
                }
            }
            // A new invoice passes 0 as its invoice ID.
            long invoiceID = TblInvoiceForEditOrView != null ? TblInvoiceForEditOrView.InvoiceID : 0;
            string productName = row.Cells[cName].Value != null ? row.Cells[cName].Value.ToString() : "";

            frmSelectCostSource frm;
            try
            {
                // Creating the picker reads purchases from the database and can throw, which is
                // reported and stops the selection.
                frm = new frmSelectCostSource(productID, productName, quantity, mskDateSales.English_Date, invoiceID,
                    CostSourceOf(row), usedBySiblings, CostSourceIsReturn);
            }
            catch (Exception ex)
            {
                AppMessageBox.Show("خطا در خواندن خریدهای کالا:\n" + ex.Message, "انتخاب خرید", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            using (frm)
            {
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    // SelectedSourceID may be null, which clears the row's source and its color.
                    SetCostSource(row, frm.SelectedSourceID);
                }
            }
        }

        private void SaveCostSourceOfRow(Telerik.WinControls.UI.GridViewRowInfo row, long lngInvoiceDetailsID)
        {
            // A row with no source, or an invoice kind outside the cost-source kinds, makes no
            // call to clsCostOfGoods.
            if (!CostSourceEnabled || !CostSourceOf(row).HasValue)
            {
                return;
            }
            clsCostOfGoods.SaveCostSource(lngInvoiceDetailsID, CostSourceOf(row));
        }

        private void LoadCostSourceOfRow(Telerik.WinControls.UI.GridViewRowInfo row, long lngInvoiceDetailsID)
        {
            if (!CostSourceEnabled)
            {
                return;
            }
            try
            {
                // Any error is ignored and the row keeps its current Tag.
                long? source = clsCostOfGoods.GetCostSource(lngInvoiceDetailsID);
                if (source.HasValue)
                {
                    SetCostSource(row, source);
                }
            }
            catch (Exception)
            {
            }
        }

        private static decimal ParseGridDecimal(object value)
        {
            decimal result;
            // Strips Latin and Arabic commas and then parses with the current culture, so 1,250
            // becomes 1250 and unreadable text becomes 0.
            if (value == null || !decimal.TryParse(value.ToString().Replace(",", "").Replace("،", ""), out result))
            {
                return 0;
            }
            return result;
        }

        private void SetupProductCustomColumns()
        {
            // Each step runs in order inside one try, so an exception is logged and skips every
            // handler and subscription after the failing step.
            try
            {
                BuildProductCustomColumns();
                BuildInvoiceLevelInputs();
                grdFactor.CellValueChanged += grdFactor_ProductCustomCellValueChanged;
                grdFactor.CellEndEdit += grdFactor_ProductCustomCellEndEdit;
                grdFactor.CellFormatting += grdFactor_ProductCustomCellFormatting;
                grdFactor.CellDoubleClick += grdFactor_ProductCustomCellDoubleClick;
                // Subscribes to change events for products and custom fields so the columns can be
                // rebuilt.
                AppEvents.Subscribe(this, OnProductCustomFieldsChanged, new Type[] { typeof(TblProduct), typeof(ProductCustomField) });
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ستون فیلدهای سفارشی در فاکتور");
            }
        }

        /// <summary>
        /// Column names are the prefix followed by the field ID, and FieldOfColumn reverses this.
        /// </summary>
        private static string CustomColumnName(ProductCustomField field)
        {
            return CustomColumnPrefix + field.FieldID.ToString();
        }

        private ProductCustomField FieldOfColumn(string columnName)
        {
            int fieldId;
            // For example, the prefix followed by 7 maps to field 7 if invoiceCustomFields
            // contains it. A name without the prefix or with a non-numeric tail gives null.
            if (columnName == null || !columnName.StartsWith(CustomColumnPrefix)
                || !int.TryParse(columnName.Substring(CustomColumnPrefix.Length), out fieldId))
            {
                return null;
            }
            return invoiceCustomFields.FirstOrDefault(f => f.FieldID == fieldId);
        }

        private bool IsPerUnitColumn(string columnName)
        {
            ProductCustomField field = FieldOfColumn(columnName);
            return field != null && field.IsPerUnitField;
        }

        /// <summary>
        /// Returns only fields that are editable on the invoice and whose columns exist and are
        /// visible, in the order of invoiceCustomFields.
        /// </summary>
        private List<string> CustomColumnNames()
        {
            return invoiceCustomFields
                .Where(f => f.InvoiceEditable)
                .Select(f => CustomColumnName(f))
                .Where(n => grdFactor.Columns.Contains(n) && grdFactor.Columns[n].IsVisible)
                .ToList();
        }
    }
}
