/*
 * Provides a settings dialog for the Moadian invoicing service. The dialog holds the seller and
 * tax-memory identifiers, the signing key and certificate (either as PEM/DER files or as a
 * password-protected PFX), invoice defaults, and a grid of 13-digit product codes. OnLoad loads
 * one settings object and a product list. The text boxes, key-file pickers and grid edits all
 * write into that settings object or into those product objects. Product edits are tracked by
 * ProductID so that Save writes only the changed rows, and closing without saving asks for
 * confirmation. Key generation writes a key pair and a CSR to disk. The connection test runs on a
 * worker thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// تنظیمات سامانه مودیان (صورتحساب الکترونیکی): حافظه مالیاتی، فایل‌های امضا و گواهی، شناسه کالای ۱۳ رقمی و آزمون اتصال.
    /// </summary>
    public class frmMoadianSettings : frmJaltelin
    {
        #region Fields

        private TextBox txtMemoryId, txtEconomicCode, txtBranch, txtBaseUrl;
        private ComboBox cmbKeySource, cmbSettlement, cmbKind;
        private Button btnKeyFile, btnCertFile, btnPfxFile;
        private TextBox txtPfxPassword;
        private Label lblKeyInfo;
        private TextBox txtDefaultStuff, txtDefaultUnit;
        private CheckBox chkToman;
        private TextBox txtSearch;
        private DataGridView grid;
        private Label lblMessage;
        private Button btnSave, btnTest, btnGenerate;
        private SettingsCard cardSeller, cardKey, cardDefaults;
        /// <summary>
        /// Guards the one-time setup in OnLoad (field placement and data load) so that a second
        /// OnLoad on the same instance does not place the controls again or reload the data.
        /// </summary>
        private bool placed;

        /// <summary>
        /// Holds the single settings object that every handler reads and writes. It stays null
        /// until OnLoad runs, and several handlers check for null because combo and text events can
        /// fire before it is assigned.
        /// </summary>
        private BellaVan.Classes.Moadian.MoadianSettings settings;
        /// <summary>
        /// Holds the full product list. The grid rows hold references to these same objects in
        /// their Tag, so a cell edit changes the entry in this list directly.
        /// </summary>
        private List<BellaVan.Classes.Moadian.clsMoadian.ProductCode> products = new List<BellaVan.Classes.Moadian.clsMoadian.ProductCode>();
        /// <summary>
        /// Holds the ProductID of every product whose code cell has finished an edit. Save writes
        /// only these products, and OnFormClosing warns while the set is not empty.
        /// </summary>
        private readonly HashSet<long> changedProducts = new HashSet<long>();

        #endregion

        #region Construction

        public frmMoadianSettings()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "تنظیمات سامانه مودیان";
            var area = Screen.PrimaryScreen.WorkingArea;
            // Caps the requested 1240x880 client size to the screen's working area, so on a
            // 1024-pixel-wide screen the width becomes 1004.
            ClientSize = new Size(Math.Min(1240, area.Width - 20), Math.Min(880, area.Height - 40));
            MinimumSize = new Size(1040, 700);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            RightToLeft = RightToLeft.Yes;

            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private static TextBox Box(int max, bool ltr)
        {
            // Left-to-right boxes are centred for codes and identifiers, while right-to-left boxes
            // are right-aligned for Persian text.
            return new TextBox { MaxLength = max, RightToLeft = ltr ? RightToLeft.No : RightToLeft.Yes, TextAlign = ltr ? HorizontalAlignment.Center : HorizontalAlignment.Right };
        }

        private void BuildLayout()
        {
            Color accent = CheckFormKit.Teal;

            txtMemoryId = Box(6, true);
            txtMemoryId.CharacterCasing = CharacterCasing.Upper;
            txtEconomicCode = Box(14, true);
            txtBranch = Box(10, true);
            txtBaseUrl = Box(200, true);
            txtBaseUrl.TextAlign = HorizontalAlignment.Left;

            cardSeller = CheckFormKit.FieldCard("حافظه مالیاتی و فروشنده", accent);

            cmbKeySource = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            cmbKeySource.Items.AddRange(new object[] { "کلید خصوصی و فایل گواهی", "فایل PFX با رمز" });
            // This handler also fires when ShowSettings sets the index programmatically, and
            // UpdateKeyControls then writes KeySource back into settings.
            cmbKeySource.SelectedIndexChanged += delegate { UpdateKeyControls(); };
            btnKeyFile = CheckFormKit.NewButton("فایل کلید خصوصی...", false);
            btnKeyFile.Click += delegate { PickKey(); };
            btnCertFile = CheckFormKit.NewButton("فایل گواهی...", false);
            btnCertFile.Click += delegate { PickCertificate(); };
            btnPfxFile = CheckFormKit.NewButton("فایل PFX...", false);
            btnPfxFile.Click += delegate { PickPfx(); };
            txtPfxPassword = Box(100, true);
            txtPfxPassword.UseSystemPasswordChar = true;
            // ShowSettings assigns this text, which fires the handler. The null check skips the
            // handler while the layout is still being built, before any settings exist.
            txtPfxPassword.TextChanged += delegate
            {
                if (settings != null)
                {
                    settings.PfxPassword = txtPfxPassword.Text;
                    ShowKeyInfo();
                }
            };
            lblKeyInfo = new Label { AutoSize = false, AutoEllipsis = true, BackColor = Color.Transparent, Font = CheckFormKit.Regular(8.5f), RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleLeft };

            cardKey = CheckFormKit.FieldCard("کلید و گواهی امضای الکترونیکی", accent);

            txtDefaultStuff = Box(13, true);
            txtDefaultUnit = Box(10, true);
            cmbSettlement = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            cmbSettlement.Items.AddRange(new object[] { "نقدی", "نسیه" });
            cmbKind = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            cmbKind.Items.AddRange(new object[] { "خودکار (نوع اول اگر شناسه خریدار هست)", "همیشه نوع اول (با خریدار)", "همیشه نوع دوم (بدون خریدار)" });
            chkToman = new CheckBox { Text = "مبلغ‌های برنامه به تومان است (برای سامانه در ۱۰ ضرب می‌شود)", AutoSize = true, BackColor = Color.Transparent, RightToLeft = RightToLeft.Yes };

            cardDefaults = CheckFormKit.FieldCard("پیش‌فرض‌های صورتحساب", accent);

            // --- grid ---
            Label hint = new Label { Text = "شناسه کالا/خدمت ۱۳ رقمی از سامانه جامع تجارت یا فهرست شناسه‌های عمومی؛ کد واحد از جدول واحدهای سامانه" };
            Panel cardGrid = CheckFormKit.Card("شناسه کالا و خدمات", hint, accent);
            // Sets the width after Card has taken the label, because Card may size the hint
            // itself.
            hint.Width = 620;

            txtSearch = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 60, Dock = DockStyle.Fill };
            txtSearch.TextChanged += delegate { FillProducts(); };
            Panel searchBar = new Panel { Dock = DockStyle.Top, Height = 42, Padding = new Padding(16, 6, 16, 6), BackColor = Color.White };
            Label lblSearch = new Label { Text = "جستجوی کالا:", Dock = DockStyle.Right, Width = 90, TextAlign = ContentAlignment.MiddleLeft, ForeColor = CheckFormKit.Muted, BackColor = Color.Transparent };
            searchBar.Controls.Add(txtSearch);
            searchBar.Controls.Add(lblSearch);

            grid = CheckFormKit.Grid();
            // The shared grid factory is overridden so that the two unlocked code columns can be
            // edited. F2 and keystrokes start an edit, which is why ProcessCmdKey does not treat
            // F2 as Save while a cell is being edited.
            grid.ReadOnly = false;
            grid.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            AddColumn("clmCode", "کد کالا", 80, true);
            AddColumn("clmName", "نام کالا", 260, true).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            AddColumn("clmUnit", "واحد برنامه", 100, true);
            AddColumn("clmStuff", "شناسه کالا/خدمت (۱۳ رقم)", 190, false);
            AddColumn("clmUnitCode", "کد واحد سامانه", 120, false);
            grid.CellValidating += new DataGridViewCellValidatingEventHandler(GridCellValidating);
            grid.CellEndEdit += new DataGridViewCellEventHandler(GridCellEndEdit);

            Panel gridHost = new Panel { Dock = DockStyle.Fill };
            gridHost.Controls.Add(grid);
            // The grid is added before the search bar so that the top-docked bar takes its strip
            // first and the fill-docked grid takes the rest.
            gridHost.Controls.Add(searchBar);
            CheckFormKit.CardBody(cardGrid).Controls.Add(gridHost);

            // --- root layout ---
            TableLayoutPanel root = CheckFormKit.Root(new float[] { 118f, 118f, 118f, 0f });
            root.Controls.Add(cardSeller, 0, 0);
            root.Controls.Add(cardKey, 0, 1);
            root.Controls.Add(cardDefaults, 0, 2);
            root.Controls.Add(cardGrid, 0, 3);

            lblMessage = new Label();
            btnSave = CheckFormKit.NewButton("ذخیره" + Environment.NewLine + "(F2)", true);
            btnSave.Name = "btnSaveMoadianSettings";
            btnSave.Width = 120;
            btnSave.Click += delegate { Save(); };
            btnTest = CheckFormKit.NewButton("آزمون اتصال" + Environment.NewLine + "(F5)", false);
            btnTest.Name = "btnTestMoadian";
            btnTest.Width = 130;
            btnTest.Click += delegate { TestConnection(); };
            btnGenerate = CheckFormKit.NewButton("ساخت کلید و درخواست گواهی", false);
            btnGenerate.Name = "btnGenerateMoadianKey";
            btnGenerate.Width = 190;
            btnGenerate.Click += delegate { GenerateKeys(); };
            Button btnExit = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false);
            btnExit.Name = "btnExitMoadianSettings";
            btnExit.Width = 110;
            btnExit.Click += delegate { Close(); };

            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, new Button[] { btnSave, btnTest, btnGenerate, btnExit }));
            Controls.Add(CheckFormKit.Banner("تنظیمات سامانه مودیان", "شناسه حافظه را پس از بارگذاری کلید عمومی در کارپوشه مودیان (tp.tax.gov.ir) بگیرید   •   F2 ذخیره   •   F5 آزمون اتصال", '\uE713'.ToString(), accent));
        }

        /// <summary>
        /// Read-only columns are shown in muted text. Editable columns get a tinted background and
        /// an input cap: 13 characters for the product code column and 10 for the unit code.
        /// </summary>
        private DataGridViewTextBoxColumn AddColumn(string name, string header, int width, bool readOnly)
        {
            DataGridViewTextBoxColumn column = CheckFormKit.AddColumn(grid, name, header, width);
            column.ReadOnly = readOnly;
            if (readOnly)
                column.DefaultCellStyle.ForeColor = CheckFormKit.Muted;
            else
            {
                column.DefaultCellStyle.BackColor = Color.FromArgb(240, 253, 250);
                column.MaxInputLength = name == "clmStuff" ? 13 : 10;
            }
            return column;
        }

        /// <summary>
        /// Lays out fields from the right edge leftwards for right-to-left reading, stepping by
        /// each width plus an 8-pixel gap. On a 1200-wide seller card the memory ID sits at x=1014,
        /// the economic code at 816 and the branch at 688. The URL then spans from x=16 to 680,
        /// with a width of 664, and stretches with the card.
        /// </summary>
        private void PlaceFields()
        {
            AnchorStyles anchorTopRight = AnchorStyles.Top | AnchorStyles.Right;
            AnchorStyles anchorWide = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            int top = 44;

            int right = cardSeller.Width - 16 - 170;
            CheckFormKit.PlaceField(cardSeller, "شناسه یکتای حافظه مالیاتی", txtMemoryId, right, 170, top, anchorTopRight);
            right = right - 198;
            CheckFormKit.PlaceField(cardSeller, "شماره اقتصادی فروشنده", txtEconomicCode, right, 190, top, anchorTopRight);
            right = right - 128;
            CheckFormKit.PlaceField(cardSeller, "کد شعبه (اختیاری)", txtBranch, right, 120, top, anchorTopRight);
            right = right - 8;
            CheckFormKit.PlaceField(cardSeller, "آدرس وب‌سرویس (نسخه ۲)", txtBaseUrl, 16, Math.Max(160, right - 16), top, anchorWide);

            right = cardKey.Width - 16 - 250;
            CheckFormKit.PlaceField(cardKey, "نوع کلید", cmbKeySource, right, 250, top, anchorTopRight);
            right = right - 168;
            // The key-file and PFX buttons share one slot, and UpdateKeyControls keeps only one of
            // them visible at a time.
            CheckFormKit.PlaceButton(cardKey, btnKeyFile, right, 160, top, anchorTopRight);
            CheckFormKit.PlaceButton(cardKey, btnPfxFile, right, 160, top, anchorTopRight);
            right = right - 148;
            CheckFormKit.PlaceButton(cardKey, btnCertFile, right, 140, top, anchorTopRight);
            // The certificate button and the PFX password field share a slot. The control returned
            // by PlaceField is given a fixed name so that UpdateKeyControls can find it and hide
            // it.
            CheckFormKit.PlaceField(cardKey, "رمز فایل PFX", txtPfxPassword, right, 140, top, anchorTopRight).Name = "lblPfxPassword";
            right = right - 8;
            lblKeyInfo.Parent = cardKey;
            // The key status label fills the space to the left of the buttons, with a minimum
            // width of 120, one row below the field row.
            lblKeyInfo.SetBounds(16, top + 20, Math.Max(120, right - 16), 38);
            lblKeyInfo.Anchor = anchorWide;

            right = cardDefaults.Width - 16 - 170;
            CheckFormKit.PlaceField(cardDefaults, "شناسه کالا/خدمت پیش‌فرض", txtDefaultStuff, right, 170, top, anchorTopRight);
            right = right - 128;
            CheckFormKit.PlaceField(cardDefaults, "کد واحد پیش‌فرض", txtDefaultUnit, right, 120, top, anchorTopRight);
            right = right - 118;
            CheckFormKit.PlaceField(cardDefaults, "روش تسویه", cmbSettlement, right, 110, top, anchorTopRight);
            right = right - 338;
            CheckFormKit.PlaceField(cardDefaults, "نوع صورتحساب", cmbKind, right, 330, top, anchorTopRight);
            right = right - 16;
            chkToman.Parent = cardDefaults;
            // The checkbox is right-aligned against the remaining space but never placed left of
            // x=16, so a long caption can spill under the other fields instead of off the card.
            chkToman.Location = new Point(Math.Max(16, right - chkToman.PreferredSize.Width), top + 28);
            chkToman.Anchor = anchorTopRight;
        }

        #endregion

        #region Data

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                // Forces docking to run first so that the card widths read in PlaceFields are the
                // real ones rather than their design-time defaults.
                PerformLayout();
                PlaceFields();
                placed = true;

                try
                {
                    settings = BellaVan.Classes.Moadian.clsMoadian.LoadSettings();
                    ShowSettings();
                    products = BellaVan.Classes.Moadian.clsMoadian.Products();
                    FillProducts();
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "تنظیمات سامانه مودیان");
                    // Keeps a usable settings object even when loading fails, because later
                    // handlers such as the key pickers dereference settings without checking it.
                    settings = settings ?? new BellaVan.Classes.Moadian.MoadianSettings();
                    ShowMessage("تنظیمات خوانده نشد: " + ex.Message, true);
                }
                if (!clsAccess.IsMain)
                {
                    // Only the main user may save or generate keys. The connection test stays
                    // available. Save also checks btnSave.Enabled because F2 reaches it without
                    // going through the button.
                    btnSave.Enabled = btnGenerate.Enabled = false;
                    ShowMessage("فقط کاربر اصلی می‌تواند تنظیمات سامانه مودیان را تغییر دهد.", true);
                }
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            txtMemoryId.Focus();
        }

        private void ShowSettings()
        {
            txtMemoryId.Text = settings.MemoryId;
            txtEconomicCode.Text = settings.EconomicCode;
            txtBranch.Text = settings.BranchCode;
            txtBaseUrl.Text = settings.BaseUrl;
            // KeySource 2 selects the PFX entry, and any other value selects the
            // key-plus-certificate entry. Settlement below uses the same 2-to-index-1 mapping.
            cmbKeySource.SelectedIndex = settings.KeySource == 2 ? 1 : 0;
            txtPfxPassword.Text = settings.PfxPassword;
            txtDefaultStuff.Text = settings.DefaultStuffId;
            txtDefaultUnit.Text = settings.DefaultUnitCode;
            cmbSettlement.SelectedIndex = settings.Settlement == 2 ? 1 : 0;
            // InvoiceKind is used directly as the list index, so it must be 0, 1 or 2 to match the
            // three entries.
            cmbKind.SelectedIndex = (int)settings.InvoiceKind;
            chkToman.Checked = settings.AmountsInToman;
            UpdateKeyControls();
        }

        /// <summary>
        /// Copies every control back into settings, trimming text and passing codes through
        /// clsSayad.Digits. Validate calls it, so the settings object is updated even when
        /// validation then fails.
        /// </summary>
        private void ReadSettings()
        {
            settings.MemoryId = txtMemoryId.Text.Trim().ToUpperInvariant();
            settings.EconomicCode = BellaVan.Classes.clsSayad.Digits(txtEconomicCode.Text).Trim();
            settings.BranchCode = txtBranch.Text.Trim();
            // An empty URL box falls back to the built-in v2 endpoint rather than staying empty.
            settings.BaseUrl = txtBaseUrl.Text.Trim().Length > 0 ? txtBaseUrl.Text.Trim() : "https://tp.tax.gov.ir/requestsmanager/api/v2";
            settings.KeySource = cmbKeySource.SelectedIndex == 1 ? (byte)2 : (byte)1;
            settings.PfxPassword = txtPfxPassword.Text;
            settings.DefaultStuffId = BellaVan.Classes.clsSayad.Digits(txtDefaultStuff.Text).Trim();
            settings.DefaultUnitCode = BellaVan.Classes.clsSayad.Digits(txtDefaultUnit.Text).Trim();
            settings.Settlement = cmbSettlement.SelectedIndex == 1 ? (byte)2 : (byte)1;
            // Math.Max turns a missing selection (-1) into kind 0.
            settings.InvoiceKind = (byte)Math.Max(0, cmbKind.SelectedIndex);
            settings.AmountsInToman = chkToman.Checked;
        }

        /// <summary>
        /// Switches the key card between file mode (index 0) and PFX mode (index 1) by showing one
        /// set of controls and hiding the other.
        /// </summary>
        private void UpdateKeyControls()
        {
            bool pfx = cmbKeySource.SelectedIndex == 1;
            btnKeyFile.Visible = btnCertFile.Visible = !pfx;
            btnPfxFile.Visible = txtPfxPassword.Visible = pfx;
            foreach (Control child in cardKey.Controls)
                if (child.Name == "lblPfxPassword")
                    child.Visible = pfx;
            // If PlaceField wrapped the password box in its own container, that container is
            // hidden as well so no empty frame remains.
            if (txtPfxPassword.Parent != null && txtPfxPassword.Parent != cardKey)
                txtPfxPassword.Parent.Visible = pfx;
            if (settings != null)
            {
                settings.KeySource = pfx ? (byte)2 : (byte)1;
                ShowKeyInfo();
            }
        }

        /// <summary>نمایش مشخصات کلید و گواهی برای اطمینان قبل از ذخیره.</summary>
        private void ShowKeyInfo()
        {
            try
            {
                // A private key without a certificate is not yet a full credential. The key is
                // still parsed, so a bad key shows its error in red instead of this warning.
                if (settings.KeySource == 1 && settings.PrivateKeyPem.Length > 0 && settings.CertificatePem.Length == 0)
                {
                    BellaVan.Classes.Moadian.MoadianCrypto.ReadPrivateKey(settings.PrivateKeyPem).Dispose();
                    SetKeyInfo("کلید خصوصی ثبت شده است؛ فایل گواهی امضا را هم انتخاب کنید.", CheckFormKit.WarnInk);
                    return;
                }
                if (!settings.HasCredentials)
                {
                    SetKeyInfo(settings.KeySource == 2 ? "فایل PFX انتخاب نشده است." : "کلید خصوصی و گواهی انتخاب نشده‌اند.", CheckFormKit.WarnInk);
                    return;
                }
                System.Security.Cryptography.RSA key;
                System.Security.Cryptography.X509Certificates.X509Certificate2 certificate;
                // LoadCredentials is used only for checking here. The RSA key is disposed at once
                // and only the certificate's name and expiry are shown. The "key matches
                // certificate" text appears whenever this call returns without throwing.
                BellaVan.Classes.Moadian.clsMoadian.LoadCredentials(settings, out key, out certificate);
                key.Dispose();
                string owner = certificate.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.SimpleName, false);
                // Expiry is compared with local time. An expired certificate is still reported, in
                // the danger colour, instead of being rejected.
                bool expired = certificate.NotAfter < DateTime.Now;
                SetKeyInfo("گواهی: " + owner + "   •   اعتبار تا " + certificate.NotAfter.ToShortDateString() + (expired ? " (منقضی شده)" : "") + "   •   کلید با گواهی جفت است",
                    expired ? CheckFormKit.Danger : CheckFormKit.Success);
            }
            catch (Exception ex)
            {
                // Any parse or load failure, such as a wrong PFX password typed in the password
                // box, is shown in the label rather than in a dialog.
                SetKeyInfo(ex.Message, CheckFormKit.Danger);
            }
        }

        private void SetKeyInfo(string text, Color color)
        {
            lblKeyInfo.ForeColor = color;
            lblKeyInfo.Text = clsDigits.Convert(text);
        }

        private void FillProducts()
        {
            // The query is normalised the same way codes are stored, then matched as a substring
            // against the code, name and product ID. For example, "12" matches product 1203 as
            // well as any name containing "12".
            string q = BellaVan.Classes.clsSayad.Digits(txtSearch.Text).Trim();
            IEnumerable<BellaVan.Classes.Moadian.clsMoadian.ProductCode> source = products;
            if (q.Length > 0)
                source = source.Where(p => p.ProductCod.ToString().Contains(q) || (p.ProductName ?? "").Contains(q) || (p.StuffID ?? "").Contains(q));
            grid.SuspendLayout();
            grid.Rows.Clear();
            // At most 3000 matching rows are added to keep the grid responsive. The summary below
            // still counts the whole list, not the filtered rows.
            foreach (BellaVan.Classes.Moadian.clsMoadian.ProductCode product in source.Take(3000))
            {
                int rowIndex = grid.Rows.Add(product.ProductCod, product.ProductName, product.UnitName, product.StuffID, product.UnitCode);
                // Stores the product object in the row so that GridCellEndEdit can write edits
                // straight back into the shared list.
                grid.Rows[rowIndex].Tag = product;
            }
            grid.ResumeLayout();
            int missing = products.Count(p => string.IsNullOrEmpty(p.StuffID));
            // Reports the total and the products lacking a code. It also notes that the default
            // code will be used when that default is exactly 13 characters long.
            ShowMessage(clsDigits.Convert(products.Count.ToString("#,0") + " کالا" + (missing > 0 ? "، " + missing.ToString("#,0") + " کالا شناسه ندارد" + (settings != null && settings.DefaultStuffId.Length == 13 ? " (شناسه پیش‌فرض به کار می‌رود)" : "") : "")), false);
        }

        private void GridCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (grid.Columns[e.ColumnIndex].Name != "clmStuff")
                return;
            // ValidateStuffId returns null when the value is acceptable and an error text
            // otherwise. Cancelling keeps the editor open on the bad value.
            string error = BellaVan.Classes.Moadian.clsMoadian.ValidateStuffId(Convert.ToString(e.FormattedValue));
            if (error != null)
            {
                e.Cancel = true;
                ShowMessage(error, true);
            }
        }

        private void GridCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            BellaVan.Classes.Moadian.clsMoadian.ProductCode product = grid.Rows[e.RowIndex].Tag as BellaVan.Classes.Moadian.clsMoadian.ProductCode;
            if (product == null)
                return;
            // The normalised value is written back into both the cell and the product, so what is
            // shown matches what Save will store.
            string value = BellaVan.Classes.clsSayad.Digits(Convert.ToString(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value)).Trim();
            grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = value;
            if (grid.Columns[e.ColumnIndex].Name == "clmStuff")
                product.StuffID = value;
            else if (grid.Columns[e.ColumnIndex].Name == "clmUnitCode")
                product.UnitCode = value;
            // The ID is recorded even if the text did not actually change, so leaving an edited
            // cell is enough to mark the product dirty.
            changedProducts.Add(product.ProductID);
        }

        private void ShowMessage(string text, bool error)
        {
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
            lblMessage.Text = clsDigits.Convert(text ?? "");
        }

        #endregion

        #region Files

        private static string PickFile(string title, string filter)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = title;
                dialog.Filter = filter;
                dialog.CheckFileExists = true;
                // Returns null when the dialog is cancelled, and each caller stops on null.
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }

        /// <summary>فایل متنی PEM همان‌گونه برگردانده می‌شود و فایل دودویی به صورت Base64.</summary>
        private static string ReadKeyText(string path)
        {
            byte[] bytes = System.IO.File.ReadAllBytes(path);
            // ASCII decoding is used only to look for a PEM header. A file without one is treated
            // as binary and returned Base64-encoded, so a 1,200-byte DER file becomes a
            // 1,600-character string.
            string text = System.Text.Encoding.ASCII.GetString(bytes);
            if (!text.Contains("-----BEGIN"))
                return Convert.ToBase64String(bytes);
            return text;
        }

        private void PickKey()
        {
            string path = PickFile("کلید خصوصی", "کلید خصوصی (*.pem;*.key;*.txt)|*.pem;*.key;*.txt|همه فایل‌ها|*.*");
            if (path == null)
                return;
            try
            {
                string text = ReadKeyText(path);
                // The key is parsed and disposed only to prove that it reads. Settings change only
                // after the parse succeeds, so a bad file leaves the previous key in place.
                BellaVan.Classes.Moadian.MoadianCrypto.ReadPrivateKey(text).Dispose();
                settings.PrivateKeyPem = text;
                ShowKeyInfo();
            }
            catch (Exception ex)
            {
                AppMessageBox.Show("کلید خصوصی خوانده نشد:\n" + ex.Message, "سامانه مودیان", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void PickCertificate()
        {
            string path = PickFile("گواهی امضای الکترونیکی", "گواهی (*.crt;*.cer;*.pem)|*.crt;*.cer;*.pem|همه فایل‌ها|*.*");
            if (path == null)
                return;
            try
            {
                string text = ReadKeyText(path);
                BellaVan.Classes.Moadian.MoadianCrypto.ReadCertificate(text).Dispose();
                settings.CertificatePem = text;
                ShowKeyInfo();
            }
            catch (Exception ex)
            {
                AppMessageBox.Show("گواهی خوانده نشد:\n" + ex.Message, "سامانه مودیان", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void PickPfx()
        {
            string path = PickFile("فایل PFX", "گواهی با کلید (*.pfx;*.p12)|*.pfx;*.p12|همه فایل‌ها|*.*");
            if (path == null)
                return;
            // The PFX is stored without being parsed here. Wrong data or a wrong password is
            // reported by ShowKeyInfo in the status label, and focus then moves to the password
            // box.
            settings.PfxBase64 = Convert.ToBase64String(System.IO.File.ReadAllBytes(path));
            settings.PfxPassword = txtPfxPassword.Text;
            ShowKeyInfo();
            txtPfxPassword.Focus();
        }

        /// <summary>ساخت جفت کلید و فایل CSR برای ثبت گواهی در کارپوشه مودیان.</summary>
        private void GenerateKeys()
        {
            // Replacing an existing key needs confirmation, because a certificate issued for the
            // old key will no longer match the new one.
            if (settings.PrivateKeyPem.Length > 0 && AppMessageBox.Show("کلید خصوصی دیگری ثبت شده است. کلید تازه جای آن را می‌گیرد و گواهی قبلی دیگر با آن کار نمی‌کند.\nادامه می‌دهید؟",
                "ساخت کلید", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                return;
            string cn = AppInputBox.Show(this, "ساخت کلید و CSR", "نام مودی یا شرکت به انگلیسی (برای CN درخواست گواهی):", "");
            if (string.IsNullOrWhiteSpace(cn))
                return;
            string id = BellaVan.Classes.clsSayad.Digits(AppInputBox.Show(this, "ساخت کلید و CSR", "شناسه ملی (حقوقی، ۱۱ رقم) یا کد ملی (حقیقی، ۱۰ رقم):", "") ?? "").Trim();
            // Accepts an 11-digit legal-entity ID or a 10-digit personal ID. The length also
            // decides the O attribute of the subject below.
            if (id.Length != 10 && id.Length != 11)
            {
                AppMessageBox.Show("شناسه ملی ۱۱ رقم یا کد ملی ۱۰ رقم را وارد کنید.", "ساخت کلید", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "پوشه ذخیره کلیدها و درخواست گواهی";
            string folder;
            using (dialog)
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                folder = dialog.SelectedPath;
            }
            try
            {
                // For example, name "Acme, Ltd" with a 10-digit ID gives: CN="Acme, Ltd",
                // SERIALNUMBER=<id>, O=Individual, C=IR.
                string subject = "CN=" + EscapeDn(cn.Trim()) + ", SERIALNUMBER=" + id + ", O=" + (id.Length == 11 ? "Non-Governmental" : "Individual") + ", C=IR";
                BellaVan.Classes.Moadian.MoadianCrypto.GeneratedKeys keys = BellaVan.Classes.Moadian.MoadianCrypto.GenerateKeys(subject);
                // Fixed file names are used, so generating again into the same folder overwrites
                // the earlier key, public key and request.
                System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "moadian-private.key"), keys.PrivateKeyPem);
                System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "moadian-public.pem"), keys.PublicKeyPem);
                System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "moadian-request.csr"), keys.CsrPem);
                settings.PrivateKeyPem = keys.PrivateKeyPem;
                // The certificate is cleared because it belongs to the replaced key. Setting the
                // combo to key-file mode sets KeySource to 1 through UpdateKeyControls. All of
                // this stays in memory until Save.
                settings.CertificatePem = "";
                cmbKeySource.SelectedIndex = 0;
                ShowKeyInfo();
                AppMessageBox.Show("کلیدها در این پوشه ساخته شد:\n" + folder + "\n\n" +
                    "• moadian-private.key : کلید خصوصی — محرمانه نگه دارید و پشتیبان بگیرید.\n" +
                    "• moadian-public.pem : کلید عمومی — در کارپوشه مودیان (حافظه‌های مالیاتی) بارگذاری کنید تا شناسه یکتای حافظه بگیرید.\n" +
                    "• moadian-request.csr : درخواست گواهی امضا — برای صدور گواهی به مرکز صدور گواهی بدهید و گواهی را با «فایل گواهی» انتخاب کنید.\n\n" +
                    "برای ثبت کلید در برنامه «ذخیره» را بزنید.", "ساخت کلید و CSR", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "سامانه مودیان: ساخت کلید");
                AppMessageBox.Show("کلید ساخته نشد:\n" + ex.Message, "ساخت کلید", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Wraps the value in double quotes when it contains a distinguished-name special
        /// character, and backslash-escapes any inner quotes. For example, a"b,c becomes "a\"b,c".
        /// Values without such characters are returned unchanged.
        /// </summary>
        private static string EscapeDn(string value)
        {
            return value.IndexOfAny(new char[] { ',', '+', '"', '\\', '<', '>', ';', '=' }) < 0
                ? value
                : "\"" + value.Replace("\"", "\\\"") + "\"";
        }

        #endregion

        #region Save

        private string Validate()
        {
            ReadSettings();
            // The memory ID is optional here. When present it must be exactly 6 letters or digits.
            // TestConnection requires it separately.
            if (settings.MemoryId.Length > 0 && (settings.MemoryId.Length != 6 || !settings.MemoryId.All(char.IsLetterOrDigit)))
                return "شناسه یکتای حافظه مالیاتی ۶ نویسه (حرف انگلیسی و رقم) است.";
            // An empty economic code passes. Otherwise lengths of 10, 11 and 14 are accepted and
            // any other length is rejected.
            if (settings.EconomicCode.Length > 0 && settings.EconomicCode.Length != 10 && settings.EconomicCode.Length != 11 && settings.EconomicCode.Length != 14)
                return "شماره اقتصادی فروشنده باید ۱۱ یا ۱۴ رقم باشد.";
            if (settings.DefaultStuffId.Length > 0 && settings.DefaultStuffId.Length != 13)
                return "شناسه کالا/خدمت پیش‌فرض باید ۱۳ رقم باشد.";
            Uri uri;
            if (!Uri.TryCreate(settings.BaseUrl, UriKind.Absolute, out uri) || uri.Scheme != Uri.UriSchemeHttps)
                return "آدرس وب‌سرویس باید با https شروع شود.";
            return null;
        }

        private void Save()
        {
            if (!btnSave.Enabled)
                return;
            // Commits any cell still being edited so that GridCellEndEdit records it in
            // changedProducts before the products are written.
            grid.EndEdit();
            string error = Validate();
            if (error != null)
            {
                ShowMessage(error, true);
                AppMessageBox.Show(error, "تنظیمات سامانه مودیان", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            try
            {
                BellaVan.Classes.Moadian.clsMoadian.SaveSettings(settings);
                // Only the products edited in this session are written, filtered from the shared
                // list by ProductID.
                BellaVan.Classes.Moadian.clsMoadian.SaveProductCodes(products.Where(p => changedProducts.Contains(p.ProductID)));
                // The set is cleared and DialogResult is set to OK before Close, so OnFormClosing
                // does not ask about unsaved changes.
                changedProducts.Clear();
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره تنظیمات سامانه مودیان");
                AppMessageBox.Show("تنظیمات ذخیره نشد:\n" + ex.Message, "اطلاعات ذخیره نشد", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region Connection test

        /// <summary>
        /// Validates first, and additionally requires a 6-character memory ID because the service
        /// cannot be reached without one.
        /// </summary>
        private async void TestConnection()
        {
            string error = Validate();
            if (error == null && settings.MemoryId.Length != 6)
                error = "شناسه یکتای حافظه مالیاتی را وارد کنید.";
            if (error != null)
            {
                ShowMessage(error, true);
                return;
            }
            // The button is disabled while the call runs to block repeated clicks. F5 goes through
            // ProcessCmdKey and does not check it.
            btnTest.Enabled = false;
            ShowMessage("در حال اتصال به سامانه مودیان...", false);
            BellaVan.Classes.Moadian.MoadianSettings copy = settings;
            bool ok = false;
            string result;
            try
            {
                // Runs the blocking test on a thread-pool thread. The captured ok is read after
                // the await, once the worker has set it.
                result = await System.Threading.Tasks.Task.Run(delegate { return BellaVan.Classes.Moadian.clsMoadian.TestConnection(copy, out ok); });
            }
            catch (Exception ex) { result = ex.Message; }
            btnTest.Enabled = true;
            ShowMessage(ok ? "اتصال برقرار است." : "اتصال برقرار نشد.", !ok);
            AppMessageBox.Show(clsDigits.Convert(result), "آزمون اتصال سامانه مودیان", MessageBoxButtons.OK, ok ? MessageBoxIcon.Information : MessageBoxIcon.Error);
        }

        #endregion

        #region Keyboard

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // While a cell is being edited, Enter and Escape go to the grid to commit or cancel
            // the edit, instead of closing the form through the Escape case below.
            if (grid.IsCurrentCellInEditMode && (keyData == Keys.Escape || keyData == Keys.Return))
                return base.ProcessCmdKey(ref msg, keyData);
            switch (keyData)
            {
                case Keys.F2:
                    // F2 also starts a grid edit, so it saves only when no cell is in edit mode.
                    // Otherwise it falls through to the grid's default handling.
                    if (!grid.IsCurrentCellInEditMode)
                    {
                        Save();
                        return true;
                    }
                    break;
                case Keys.F5:
                    TestConnection();
                    return true;
                case Keys.F | Keys.Control:
                    txtSearch.Focus();
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only unsaved product-code edits trigger the prompt. Changes to the setting fields
            // are discarded on close without a warning.
            if (DialogResult != DialogResult.OK && changedProducts.Count > 0 &&
                AppMessageBox.Show("شناسه‌های کالا تغییر کرده و ذخیره نشده است. بدون ذخیره بسته شود؟", "تنظیمات سامانه مودیان",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                e.Cancel = true;
                return;
            }
            base.OnFormClosing(e);
        }

        #endregion
    }
}
