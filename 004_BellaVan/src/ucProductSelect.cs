/*
 * Lets the user pick a product by typing its model or numeric code, or by opening a search dialog,
 * and keeps the chosen product in TblProductInstance with its name shown beside the model box. Key
 * handling on the model box routes F3, Tab on an empty field, or a typed zero to the list, and
 * routes typed text plus Enter, or leaving the box, to ResolveProduct. A text like "2*MODEL" also
 * sets ProductCountInSerial before the lookup. After a selection, MoveNext sends Tab and raises a
 * flag so the Leave that follows does not run the lookup a second time.
 */
using static ObvaVo.Windows.Enumaration;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class ucProductSelect : UserControl
    {
        /// <summary>
        /// Currently selected product; set to null when the field is cleared or a lookup finds
        /// nothing.
        /// </summary>
        public TblProduct TblProductInstance;
        /// <summary>
        /// Set by MoveNext and cleared by the next Leave, so a Tab sent after a selection skips
        /// ResolveProduct exactly once.
        /// </summary>
        bool bolNoValidateLeave = false;
        public ucProductSelect()
        {
            InitializeComponent();
            // Without this hook, Tab would move focus before KeyDown runs, and the list shortcut
            // on Tab could never fire.
            this.txtProductSerial.PreviewKeyDown += new PreviewKeyDownEventHandler(txtProductSerial_PreviewKeyDown);
        }



        public void Get_ProductProperty(long ProductID)
        {
            // Loads a product by ID from the shared data context and shows its name and model,
            // without applying the Recycle filter that ResolveProduct uses.
            this.TblProductInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance
                .TblProducts.Where(pid => pid.ProductID == ProductID)
                .FirstOrDefault();

            this.txtProductName.Text = TblProductInstance.ProductName;
            this.txtProductSerial.Text = TblProductInstance.ProductSerial;
        }

        private void txtProductSerial_Validating(object sender, CancelEventArgs e)
        {
            
        }

        private void txtProductSerial_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Marks Tab as an input key only when it would open the list (empty field or zero
            // shortcut); Shift+Tab and Tab after typed text still move focus normally.
            if (e.KeyCode == Keys.Tab && !e.Shift
                && (string.IsNullOrWhiteSpace(txtProductSerial.Text) || IsListShortcut(txtProductSerial.Text)))
                e.IsInputKey = true;
        }

        // Keyboard conventions for lookups (search a product by model/code):
        //   0 / ۰ (Farsi zero) / ٠ (Arabic zero)  ->  list search (clears the field)
        //   Tab on an empty field                  ->  list search
        //   F3                                     ->  list search
        //   typed text + Enter                     ->  exact code/model match
        public static bool IsListShortcut(string text)
        {
            // Null becomes empty and surrounding spaces are ignored, so " 0 " matches while "00"
            // and null do not.
            string t = (text ?? string.Empty).Trim();
            // Accepts the Latin, Extended Arabic-Indic and Arabic-Indic zero digits as the same
            // shortcut.
            return t == "0" || t == "۰" || t == "٠";
        }

        // Opens the search-product list; returns true if a product was selected.
        public bool ShowSearchList()
        {
            using (frmSearchProduct search = new frmSearchProduct())
            {
                // A selection counts only on OK with a product set; cancel or OK without a product
                // leaves the current selection and text untouched.
                if (search.ShowDialog(this) == DialogResult.OK && search.TblProductInstance != null)
                {
                    TblProductInstance = search.TblProductInstance;
                    txtProductName.Text = TblProductInstance.ProductName;
                    txtProductSerial.Text = TblProductInstance.ProductSerial;
                    return true;
                }
            }
            return false;
        }

        private void MoveNext()
        {
            bolNoValidateLeave = true;
            // SendKeys sends Tab to whichever control has focus, which is the model box here, so
            // focus moves to the next control and its Leave sees the flag.
            SendKeys.Send("{Tab}");
        }

        private void txtProductSerial_KeyDown(object sender, KeyEventArgs e)
        {
            // Whitespace-only text counts as empty here, although Leave tests with IsNullOrEmpty.
            bool bolEmpty = string.IsNullOrWhiteSpace(txtProductSerial.Text);

            // Treat the list shortcut itself as an empty field so repeated
            // presses keep opening the list.
            if (!bolEmpty && IsListShortcut(txtProductSerial.Text))
            {
                // Only Enter and forward Tab clear the zero; F3 opens the list with the zero still
                // in the box.
                if (e.KeyCode == Keys.Enter || (e.KeyCode == Keys.Tab && !e.Shift))
                {
                    txtProductSerial.Text = string.Empty;
                    bolEmpty = true;
                }
            }

            // F3 (and the empty-field conventions above) open the product list.
            if (e.KeyCode == Keys.F3 || (e.KeyCode == Keys.Tab && !e.Shift && bolEmpty))
            {
                // Suppressing the key stops the Tab from also moving focus and stops the key from
                // reaching the box.
                e.Handled = e.SuppressKeyPress = true;
                // After a pick, focus moves on; after cancel, it returns to the model box so the
                // user can type.
                if (ShowSearchList())
                    MoveNext();
                else
                    txtProductSerial.Focus();
                return;
            }

            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = e.SuppressKeyPress = true;

                // Enter on an empty field opens the list; when cancelled, focus simply stays in
                // the box.
                if (bolEmpty)
                {
                    if (ShowSearchList())
                        MoveNext();
                }
                else if (ResolveProduct())
                {
                    MoveNext();
                }
            }

        }


        private void txtProductSerial_Enter(object sender, EventArgs e)
        {
            // Shows the shortcut hint for 1500 ms each time the box gains focus.
            toolTip1.Show("جستجو: F3 یا Tab یا ۰  |  تایپ مدل/کد کالا + Enter",
                          this.txtProductSerial, 1500);
        }

        private void txtProductSerial_Validated(object sender, EventArgs e)
        {
            // Hides the hint once validation has passed, in case it is still visible.
            toolTip1.Hide(this.txtProductSerial);
        }

        private void ProductSelect_Validating(object sender, CancelEventArgs e)
        {
            
        }

        /// <summary>
        /// Quantity taken from a "count*model" entry; ResolveProduct sets it to 0 when the count
        /// part does not parse and leaves it as it was when the text has no '*' or '×'.
        /// </summary>
        public decimal ProductCountInSerial { get; set; }

        private void txtProductSerial_Leave(object sender, EventArgs e)
        {
            if (bolNoValidateLeave == true)
            {
                bolNoValidateLeave = false;
                return;
            }

            // Leaving with empty text or a zero shortcut drops the selection, so a half-cleared
            // field never keeps a stale product.
            if (string.IsNullOrEmpty(txtProductSerial.Text) || IsListShortcut(txtProductSerial.Text))
            {
                // Leaving an empty or shortcut field clears the selection
                // without running a product lookup.
                txtProductSerial.Text = string.Empty;
                TblProductInstance = null;
                txtProductName.Text = "";
                return;
            }

            ResolveProduct();
        }

        // Resolves the typed model/code into a product. A numeric value is also
        // matched against the product code; an exact ProductSerial match wins.
        // 1 match -> selected, 0 -> message, 2+ -> search dialog.
        // Returns true if a product ended up selected.
        public bool ResolveProduct()
        {
            long lngCode;
            // Trimmed, so leading or trailing spaces never block an exact model match.
            string txt = this.txtProductSerial.Text.Trim();

            // Count × model
            if (txt.Contains("*") || txt.Contains("×"))
            {

                // "3*ABC" splits into "3" and "ABC"; any text after a second separator is dropped,
                // because only parts[1] is used.
                string[] parts = txt.Split(new char[] { '*', '×' });
                decimal de;
                var culture = CultureInfo.InvariantCulture;
                // Maps Persian and Arabic digits to ASCII and '/' or U+066B to '.', so "۱/۵"
                // becomes "1.5" and parses with the invariant culture.
                string persianMultStr = (new string(parts[0].Trim().Select(ch =>
                    (ch >= '\u06F0' && ch <= '\u06F9') ? (char)('0' + (ch - '\u06F0')) :
                    (ch >= '\u0660' && ch <= '\u0669') ? (char)('0' + (ch - '\u0660')) :
                    (ch == '/' || ch == '\u066B') ? '.' :
                    ch)
                    .ToArray()));

                // On success the box is rewritten to just the model, e.g. "2×ABC" leaves "ABC" and
                // ProductCountInSerial 2.
                if (parts.Length > 1 && decimal.TryParse(persianMultStr, NumberStyles.Number, culture, out de))
                {
                    this.ProductCountInSerial = de;
                    txt = parts[1].Trim();
                    this.txtProductSerial.Text = txt;
                }
                else
                {
                    // A count that fails to parse leaves txt unchanged, separator included, so the
                    // lookup below searches for that whole text.
                    this.ProductCountInSerial = 0.0M;
                }
            }

            // Numeric text is also tried as a product code; "120" matches a model "120" or a code
            // 120.
            bool bolIsCode = long.TryParse(txt, out lngCode);

            // Only rows with Recycle 1 and a positive ProductID are candidates.
            List<TblProduct> results = clsPublic.BellaVanRepositorydbmlDataContextInstance
                .TblProducts
                .Where(ps => ps.Recycle == 1
                          && ps.ProductID > 0
                          && (ps.ProductSerial == txt || (bolIsCode && ps.ProductCod == lngCode)))
                .ToList();

            // If any row matches the model exactly, code-only matches are dropped; with model
            // "120" on one product and code 120 on another, only the first remains.
            if (results.Any(p => p.ProductSerial == txt))
            {
                results = results.Where(p => p.ProductSerial == txt).ToList();
            }




            // No match: show a message, put focus back with the text selected, and clear the
            // selection; the method then returns false.
            if (results.Count == 0)
            {
                AppMessageBox.Show("کالایی با مدل یا کد وارد شده پیدا نشد.",
                       "عدم شناسایی کالا",
                       MessageBoxButtons.OK,
                       MessageBoxIcon.Information);
                this.txtProductSerial.Focus();
                this.txtProductSerial.SelectAll();
                TblProductInstance = null;
                txtProductName.Text = "";
                

            }
            else if (results.Count == 1)
            {
                // A single match is taken at once, and the box shows its stored model in place of
                // a typed code.
                TblProductInstance = results[0];
                txtProductName.Text = TblProductInstance.ProductName;
                txtProductSerial.Text = TblProductInstance.ProductSerial;
                return true;
            }
            else if (results.Count > 1)
            {
                // Several products match: let the user choose one from the
                // filtered list. On cancel, focus stays in the typing field
                // so the user can refine the search.
                using (frmSearchProduct search = new frmSearchProduct(results))
                {
                    // The dialog is given only the matching rows; cancel keeps the previous
                    // TblProductInstance and returns false.
                    if (search.ShowDialog(this) != DialogResult.OK
                        || search.TblProductInstance == null)
                    {
                        this.txtProductSerial.Focus();
                        this.txtProductSerial.SelectAll();
                        return false;
                    }

                    TblProductInstance = search.TblProductInstance;
                    txtProductName.Text = TblProductInstance.ProductName;
                    txtProductSerial.Text = TblProductInstance.ProductSerial;
                    return true;
                }
            }

            // Reached only after the no-match branch.
            return false;
        }

    }
}
