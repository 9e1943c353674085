/*
 * Builds the product form's main field grid and a few helpers around it. BuildStuffIdField and
 * BuildMainGrid create extra controls for the stuff id, the price unit and the opening quantity
 * and average. BuildMainGrid moves these, together with designer controls, into cardBasic and
 * describes them in _gridRows as rows of cells spanning a twelve-column width. Some cells appear
 * only for certain unit counts or when opening stock is chosen. It also places the type legend and
 * warehouse cards next to the image card, and CheckStuffIdBeforeSave validates the stuff id before
 * a save. ItemOfKey and UserHidden answer lookups for the movable layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI;
using static BellaVan.ResponsiveScaler;

namespace BellaVan
{
    public partial class frmProduct : frmJaltelin
    {
        /// <summary>The designer's controls, then the movable layout built over them (InitCustomization).</summary>
        public frmProduct()
        {
            InitializeComponent();
            InitCustomization();
        }

        // =====================================================================================
        // شناسه یکتای کالا
        // =====================================================================================

        /// <summary>
        /// کادر «شناسه یکتای کالا» — کد استاندارد ۱۳ رقمی کالا/خدمت که فاکتور PDF تأمین‌کننده
        /// با آن به کالا وصل می‌شود.
        /// </summary>
        private ObvaVo.Windows.Forms.Label lblStuffId;
        /// <summary>
        /// LoginField frame that holds txtStuffId at offset (12, 8); BuildMainGrid places and lays
        /// out the frame, not the bare text box.
        /// </summary>
        private LoginField fldStuffId;
        private ObvaVo.Windows.Forms.TextBox txtStuffId;

        private ObvaVo.Windows.Forms.Label lblPriceUnit;
        private ObvaVo.Windows.Forms.Label lblOpenQty;
        private ObvaVo.Windows.Forms.Label lblOpenAvg;
        private System.Windows.Forms.Label lblUnitPrices;
        private LoginField fldPriceUnit;
        private LoginField fldOpenQty;
        private LoginField fldOpenAvg;
        private System.Windows.Forms.ComboBox cmbPriceUnit;
        private ObvaVo.Windows.Forms.TextBox txtOpenQty;
        private ObvaVo.Windows.Forms.TextBox txtOpenAvg;

        /// <summary>
        /// Total column units in one grid row. The type row (4+4+4) and the name row (4+8) fill it
        /// exactly.
        /// </summary>
        private const int GridCols = 12;

        /// <summary>
        /// Set only at the end of BuildMainGrid, once every row, cell and tab index exists.
        /// </summary>
        private bool _gridReady;
        private bool _gridSyncing;
        private bool _warehouseHasData;

        private frmProduct.WarehouseList lstWarehouse;
        private frmProduct.TypeLegend lstTypes;
        private SettingsCard cardWarehouse;
        private SettingsCard cardTypes;

        private bool _priceSync;
        private System.Windows.Forms.ComboBox cmbPriceCurrency;
        private System.Windows.Forms.Label lblPriceCurrencyHint;
        private frmProduct.LoadedUnit3 _u3Loaded;
        private decimal _basePrice;

        private TblInvoice _savedOpeningInvoice;
        private bool _openingDialogOpen;
        private bool _openingComboSync;

        private ResponsiveScaler _scalerProduct;
        private ResponsiveScaler _scalerSerial;
        private ResponsiveScaler _scalerPrice;
        private TblProduct TblProductBeforeEdit;
        private long lngParentId;
        private bool bolShowFrmProductSearchInEditSearch;
        private bool bolSubGroupWasChecked;
        private System.ComponentModel.IContainer components;
        private Telerik.WinControls.Themes.Office2013LightTheme office2013LightTheme1;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Panel pnlHeaderText;
        private System.Windows.Forms.Label lblSubTitle;
        private ObvaVo.Windows.Forms.Label lblTitr;
        private System.Windows.Forms.Label lblHeaderIcon;
        private System.Windows.Forms.Panel pnlHeaderAccent;
        private System.Windows.Forms.Panel pnlHeaderLine;
        private System.Windows.Forms.Panel pnlFooter;
        private System.Windows.Forms.Panel pnlFooterLine;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private System.Windows.Forms.Panel pnlbtnDeleteJaltelin;
        public ObvaVo.Windows.Forms.Button btnDeleteJaltelin;
        private System.Windows.Forms.Panel pnlbtnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private System.Windows.Forms.Panel pnlBody;
        private System.Windows.Forms.Panel panel3;
        private SettingsCard cardPlacement;
        private System.Windows.Forms.Label lblPlacement;
        private System.Windows.Forms.RadioButton optMainGroup;
        private System.Windows.Forms.RadioButton optSubGroup;
        private ObvaVo.Windows.Forms.Label lblLastProduct;
        private System.Windows.Forms.Panel pnlHiddenHost;
        private ObvaVo.Windows.Forms.ComboBox cmbProductDocumentType;
        private Telerik.WinControls.UI.RadGridView radGridView1;
        private System.Windows.Forms.Button button1;
        private ucProductGroupSelect ucProductGroupSelect1;
        private Telerik.WinControls.UI.RadPageView radPageView1;
        private Telerik.WinControls.UI.RadPageViewPage pagProductProperty;
        private Telerik.WinControls.UI.RadPageViewPage pagSerial;
        private Telerik.WinControls.UI.RadPageViewPage pagUnitPrice;
        private Telerik.WinControls.UI.RadPageViewPage pagVisitor;
        private SettingsCard cardBasic;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel pnlSelectFactroyInProductDefine;
        private ObvaVo.Windows.Forms.ComboBox cmbFactory;
        private LoginField fld_cmbFactory;
        private ObvaVo.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel4;
        private ObvaVo.Windows.Forms.ComboBox cmbProductType;
        private LoginField fld_cmbProductType;
        private ObvaVo.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel panel2;
        private ObvaVo.Windows.Forms.Label label16;
        private ObvaVo.Windows.Forms.TextBox txtProductCod;
        private LoginField fld_txtProductCod;
        private ObvaVo.Windows.Forms.Label label5;
        private ObvaVo.Windows.Forms.TextBox txtProductSerial;
        private LoginField fld_txtProductSerial;
        private ObvaVo.Windows.Forms.Label label23;
        private ObvaVo.Windows.Forms.TextBox txtBarcodProduct;
        private LoginField fld_txtBarcodProduct;
        private ObvaVo.Windows.Forms.Label label4;
        private ObvaVo.Windows.Forms.TextBox txtProductName;
        private LoginField fld_txtProductName;
        private ObvaVo.Windows.Forms.Label lblFieForosh;
        private ObvaVo.Windows.Forms.TextBox txtSinglePrice;
        private LoginField fld_txtSinglePrice;
        private ObvaVo.Windows.Forms.Label lblSatatus;
        private ObvaVo.Windows.Forms.ComboBox cmbProductFactoryType;
        private LoginField fld_cmbProductFactoryType;
        private System.Windows.Forms.Panel panel6;
        private SettingsCard cardUnits;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Panel panel13;
        private ObvaVo.Windows.Forms.Label label7;
        private ObvaVo.Windows.Forms.ComboBox cmbUnit1;
        private LoginField fld_cmbUnit1;
        private System.Windows.Forms.Panel pnlUnit2_Unit;
        private ObvaVo.Windows.Forms.Label label24;
        private ObvaVo.Windows.Forms.ComboBox cmbUnit2;
        private LoginField fld_cmbUnit2;
        private System.Windows.Forms.Panel pnlUnit3_Unit;
        private ObvaVo.Windows.Forms.ComboBox cmbUnit3;
        private LoginField fld_cmbUnit3;
        private ObvaVo.Windows.Forms.Label label15;
        private System.Windows.Forms.Panel pnlUnit2;
        private ObvaVo.Windows.Forms.Label lblUnit2;
        private ObvaVo.Windows.Forms.TextBox txtUnitValue2;
        private LoginField fld_txtUnitValue2;
        private System.Windows.Forms.Panel pnlUnit3;
        private ObvaVo.Windows.Forms.Label label14;
        private ObvaVo.Windows.Forms.TextBox txtUnitValue3;
        private LoginField fld_txtUnitValue3;
        private SettingsCard cardStock;
        private ObvaVo.Windows.Forms.Label label22;
        private ObvaVo.Windows.Forms.TextBox txtPointOfOrder;
        private LoginField fld_txtPointOfOrder;
        private ObvaVo.Windows.Forms.Label label25;
        private ObvaVo.Windows.Forms.ComboBox cmbMojodieAvaleDore;
        private LoginField fld_cmbMojodieAvaleDore;
        private ObvaVo.Windows.Forms.Label label26;
        private ObvaVo.Windows.Forms.Label lblTotalMojodieAvaleDore;
        private SettingsCard cardImage;
        private ImagePickerBox image_UserControl1;
        private SettingsCard groupBox2;
        private ObvaVo.Windows.Forms.ChekBox chkSabteSerialEjbari;
        private ObvaVo.Windows.Forms.ChekBox chkShwoInOnlineList;
        private ObvaVo.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numSerialCaracterCount;
        private LoginField fld_numSerialCaracterCount;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.TextBox txtModelStart;
        private LoginField fld_txtModelStart;
        private SettingsCard grpCustomerIdEntry;
        private ucCustomerSelect ucCustomerSelect1;
        private SettingsCard grpCustomerIdExit;
        private ucCustomerSelect ucCustomerSelect2;
        private SettingsCard groupBox4;
        private ObvaVo.Windows.Forms.Label label6;
        private ObvaVo.Windows.Forms.TextBox txtMoreSerial;
        private LoginField fld_txtMoreSerial;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnCancelRow;
        private System.Windows.Forms.Button btnDeleteRow;
        public Telerik.WinControls.UI.RadGridView grdMoreSerial;
        private SettingsCard cardPrices;
        private ObvaVo.Windows.Forms.Label label17;
        private ObvaVo.Windows.Forms.TextBox txtCooperationUnitPrice;
        private LoginField fld_txtCooperationUnitPrice;
        private ObvaVo.Windows.Forms.Label label19;
        private ObvaVo.Windows.Forms.TextBox txtMajorUnitPrice;
        private LoginField fld_txtMajorUnitPrice;
        private ObvaVo.Windows.Forms.Label label20;
        private ObvaVo.Windows.Forms.TextBox txtAgencyUnitPrice;
        private LoginField fld_txtAgencyUnitPrice;
        private SettingsCard groupBox3;
        private ObvaVo.Windows.Forms.Label label21;
        private ObvaVo.Windows.Forms.TextBox txtUnitPriceAddInSales;
        private LoginField fld_txtUnitPriceAddInSales;
        private ObvaVo.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown mnuPercent;
        private LoginField fld_mnuPercent;
        private SettingsCard groupBox1;
        private ObvaVo.Windows.Forms.Label label27;
        private ObvaVo.Windows.Forms.TextBox txtProductDiscountAmount;
        private LoginField fld_txtProductDiscountAmount;
        private ObvaVo.Windows.Forms.Label label30;
        private System.Windows.Forms.NumericUpDown txtProductDiscountAmountPercent;
        private LoginField fld_txtProductDiscountAmountPercent;
        public Telerik.WinControls.UI.RadGridView grdSalesMan;
        private System.Windows.Forms.Label lblVisitorHint;

        private const string LockedHint = "کد و نام کالا همیشه نمایش داده می\u200Cشوند و قابل جابجایی نیستند.";
        private const int CustomFieldWidth = 250;
        private int _layoutSession;
        private bool _customizationLoaded;
        private long _lastSavedProductId;
        private System.Windows.Forms.Button btnCustomize;
        private System.Windows.Forms.ContextMenuStrip mnuCustomize;
        private System.Windows.Forms.ScrollableControl _layoutScrollPage;
        private System.Drawing.Point _layoutScroll;
        private const int TabRowTolerance = 10;
        private bool _designMode;
        private frmProduct.LayoutItem _selected;
        private frmProduct.DragState _drag;
        private frmProduct.DesignFilter _filter;
        private System.Windows.Forms.Panel pnlDesignBar;
        private const int MaxHistory = 100;
        private bool _restoring;
        /// <summary>
        /// Win32 window message identifiers, using their standard numeric values.
        /// </summary>
        private const int WM_SETCURSOR = 0x0020;
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_LBUTTONDBLCLK = 0x0203;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_RBUTTONUP = 0x0205;
        private const int WM_RBUTTONDBLCLK = 0x0206;
        private System.Windows.Forms.ToolTip _lockedTip;
        private const string GridHint = "جا و اندازه این کادر خودکار است. با کلیک راست می\u200Cتوانید آن را مخفی یا غیرفعال کنید؛ بقیه کادرهای ردیف خودشان جا را پر می\u200Cکنند.";
        private const int SnapDistance = 6;

        /// <summary>
        /// Creates the stuff-id label, frame and text box without adding them to any parent;
        /// BuildMainGrid places them. This must run before BuildMainGrid, whose tab-index loop
        /// dereferences the stuffId cell's Label and Field.
        /// </summary>
        private void BuildStuffIdField()
        {
            // Renames the existing product-name caption so it mentions the F3 search key.
            label4.Text = "نام کالا (F3 جستجو) :";

            lblStuffId = new ObvaVo.Windows.Forms.Label();
            lblStuffId.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblStuffId.BackColor = Color.Transparent;
            lblStuffId.Font = clsUiFont.Make(9f, FontStyle.Regular);
            lblStuffId.ForeColor = Color.FromArgb(75, 85, 99);
            lblStuffId.Name = "lblStuffId";
            lblStuffId.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            lblStuffId.Text = "شناسه یکتای کالا :";
            lblStuffId.TextAlign = ContentAlignment.MiddleLeft;
            // Fixed size with no AutoSize, matching NewGridLabel, so the grid layout controls the
            // label's width.
            lblStuffId.Size = new Size(100, 20);

            fldStuffId = new LoginField();
            fldStuffId.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            fldStuffId.Name = "fld_txtStuffId";
            fldStuffId.Padding = new System.Windows.Forms.Padding(12, 0, 12, 0);
            fldStuffId.Size = new Size(140, 42);

            txtStuffId = new ObvaVo.Windows.Forms.TextBox();
            txtStuffId.Back_Color_On_Focuse = Color.White;
            txtStuffId.Back_Color_On_Lost_Focuse = Color.White;
            txtStuffId.BorderStyle = System.Windows.Forms.BorderStyle.None;
            txtStuffId.Font = clsUiFont.Make(11f, FontStyle.Regular);
            txtStuffId.ForeColor = Color.FromArgb(17, 24, 39);
            // Input is English text because the value is a code, not a Persian name. MaxLength
            // below caps it at 13 characters.
            txtStuffId.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            txtStuffId.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            txtStuffId.Is_Require = false;
            txtStuffId.Location = new System.Drawing.Point(12, 8);
            txtStuffId.MaxLength = 13;
            txtStuffId.Name = "txtStuffId";
            txtStuffId.NullableText = "";
            txtStuffId.RightToLeft = System.Windows.Forms.RightToLeft.No;
            txtStuffId.Size = new Size(116, 22);
            txtStuffId.TabIndex = 0;
            // The text box is nested in the frame at (12, 8), the same inset that the other grid
            // frames use for their inner editors.
            fldStuffId.Controls.Add(txtStuffId);

            // Creates its own ToolTip instance, separate from the form's components container.
            new System.Windows.Forms.ToolTip().SetToolTip(txtStuffId,
                "شناسه استاندارد ۱۳ رقمی کالا / خدمت؛ با آن فاکتور PDF تامین\u200Cکننده کالا را خودکار پیدا می\u200Cکند");
        }

        /// <summary>
        /// Returns false to stop the save, either when the text fails cleaning or when the user
        /// declines a duplicate. On a false return stuffId still carries whatever Clean produced.
        /// </summary>
        private bool CheckStuffIdBeforeSave(out string stuffId)
        {
            string error;
            // Clean returns the normalized id and reports problems through error. A non-null error
            // is treated as invalid input.
            stuffId = clsProductStuffId.Clean(txtStuffId.Text, out error);
            // Invalid input is shown, focus returns to the box so it can be corrected, and the
            // save stops.
            if (error != null)
            {
                AppMessageBox.Show(error, "شناسه یکتای کالا", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                txtStuffId.Focus();
                return false;
            }

            // A null id skips the duplicate check and the method returns true.
            if (stuffId != null)
            {
                // A new product has no TblProductBeforeEdit, so 0 is passed. When editing, the
                // product's own id is passed so it is not reported as its own duplicate.
                long currentId = TblProductBeforeEdit != null ? TblProductBeforeEdit.ProductID : 0L;
                // Names of other products already using this id. An empty list means no conflict.
                List<string> others = clsProductStuffId.OtherProducts(stuffId, currentId);
                if (others.Count > 0)
                {
                    string message = "همین شناسه برای کالای دیگری هم ثبت شده است:\n"
                        + string.Join("\n", others.Select(n => "• " + n))
                        + "\n\nبا ورود فاکتور از PDF، بین کالاهای هم\u200Cشناسه با شباهت نام تصمیم گرفته می\u200Cشود. ادامه می\u200Cدهید؟";
                    // Duplicates are allowed but must be confirmed. Any answer other than Yes
                    // cancels the save.
                    if (AppMessageBox.Show(message, "شناسه یکتای کالا", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                        != System.Windows.Forms.DialogResult.Yes)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Configured number of units (1 to 3), read lazily from clsOption and cached in
        /// _unitCountCache. The Present conditions of the unit and price-unit cells read it.
        /// </summary>
        private int UnitCountSafe
        {
            get
            {
                // A negative cache value means not yet read. Once set, the option is not read
                // again for this form.
                if (_unitCountCache < 0)
                {
                    try
                    {
                        _unitCountCache = clsOption.UnitCount;
                    }
                    catch (System.Exception)
                    {
                        // If the option throws, the form falls back to a single unit rather than
                        // failing.
                        _unitCountCache = 1;
                    }
                    // Clamped into 1..3: a configured 0 becomes 1 and 5 becomes 3, because only
                    // three unit controls exist.
                    if (_unitCountCache < 1) _unitCountCache = 1;
                    if (_unitCountCache > 3) _unitCountCache = 3;
                }
                return _unitCountCache;
            }
        }

        /// <summary>
        /// Factory for grid captions. AutoSize is off, so the fixed 100x20 size stays until the
        /// layout resizes it.
        /// </summary>
        private ObvaVo.Windows.Forms.Label NewGridLabel(string name, string text)
        {
            return new ObvaVo.Windows.Forms.Label
            {
                Name = name,
                Text = text,
                AutoSize = false,
                BackColor = Color.Transparent,
                Font = clsUiFont.Make(9f, FontStyle.Regular),
                ForeColor = Color.FromArgb(75, 85, 99),
                RightToLeft = System.Windows.Forms.RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft,
                Size = new Size(100, 20)
            };
        }

        /// <summary>
        /// Factory for display-only grid editors. Both focus colours equal back, so focusing does
        /// not change the look, and TabStop is off so Tab skips them.
        /// </summary>
        private ObvaVo.Windows.Forms.TextBox NewReadOnlyBox(string name, Color back)
        {
            return new ObvaVo.Windows.Forms.TextBox
            {
                Back_Color_On_Focuse = back,
                Back_Color_On_Lost_Focuse = back,
                BorderStyle = System.Windows.Forms.BorderStyle.None,
                Font = clsUiFont.Make(11f, FontStyle.Regular),
                ForeColor = Color.FromArgb(17, 24, 39),
                Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English,
                Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text,
                Is_Require = false,
                Name = name,
                NullableText = "",
                RightToLeft = System.Windows.Forms.RightToLeft.No,
                ReadOnly = true,
                TabStop = false,
                Size = new Size(80, 22),
                BackColor = back
            };
        }

        /// <summary>
        /// Cell made of one whole panel. Without a present condition the cell always shows.
        /// </summary>
        private static frmProduct.GridCell PanelCell(string key, int span, Control panel, Func<bool> present = null)
        {
            return new frmProduct.GridCell
            {
                Key = key,
                Span = span,
                Panel = panel,
                Present = present ?? (() => true)
            };
        }

        /// <summary>
        /// Cell made of a caption and a field frame. The tab-index loop in BuildMainGrid expects
        /// both to be non-null whenever Panel is null.
        /// </summary>
        private static frmProduct.GridCell PairCell(string key, int span, Control label, Control field, Func<bool> present = null)
        {
            return new frmProduct.GridCell
            {
                Key = key,
                Span = span,
                Label = label,
                Field = field,
                Present = present ?? (() => true)
            };
        }

        /// <summary>
        /// Creates the grid-only controls, moves every grid control into cardBasic and hides the
        /// now-empty designer panels. It then builds the side cards and the row and cell model in
        /// _gridRows, assigns tab order, and runs the first layout.
        /// </summary>
        private void BuildMainGrid()
        {
            lblPriceUnit = NewGridLabel("lblPriceUnit", "قیمت برای کدام واحد است؟ :");
            cmbPriceUnit = new System.Windows.Forms.ComboBox
            {
                Name = "cmbPriceUnit",
                DropDownStyle = ComboBoxStyle.DropDownList,
                Font = clsUiFont.Make(11f, FontStyle.Regular),
                RightToLeft = System.Windows.Forms.RightToLeft.Yes,
                BackColor = Color.White,
                Location = new System.Drawing.Point(12, 8),
                Size = new Size(120, 26)
            };
            // The price-unit combo lives in its own LoginField, sized like the other grid frames
            // (140x42, 12 px side padding).
            fldPriceUnit = new LoginField
            {
                Name = "fld_cmbPriceUnit",
                Padding = new System.Windows.Forms.Padding(12, 0, 12, 0),
                Size = new Size(140, 42)
            };
            fldPriceUnit.Controls.Add(cmbPriceUnit);

            // One shared light background marks the opening quantity and average boxes and their
            // frames as read-only.
            Color readOnlyBack = Color.FromArgb(241, 245, 249);
            lblOpenQty = NewGridLabel("lblOpenQty", "تعداد :");
            lblOpenAvg = NewGridLabel("lblOpenAvg", "مبلغ میانگین :");
            txtOpenQty = NewReadOnlyBox("txtOpenQty", readOnlyBack);
            txtOpenAvg = NewReadOnlyBox("txtOpenAvg", readOnlyBack);
            fldOpenQty = new LoginField
            {
                Name = "fld_txtOpenQty",
                BackColor = readOnlyBack,
                Padding = new System.Windows.Forms.Padding(12, 0, 12, 0),
                Size = new Size(140, 42)
            };
            fldOpenAvg = new LoginField
            {
                Name = "fld_txtOpenAvg",
                BackColor = readOnlyBack,
                Padding = new System.Windows.Forms.Padding(12, 0, 12, 0),
                Size = new Size(140, 42)
            };
            fldOpenQty.Controls.Add(txtOpenQty);
            fldOpenAvg.Controls.Add(txtOpenAvg);

            // Plain WinForms label with AutoEllipsis, so long text is cut with an ellipsis instead
            // of wrapping. It is added to cardBasic but belongs to no grid row.
            lblUnitPrices = new System.Windows.Forms.Label
            {
                Name = "lblUnitPrices",
                AutoSize = false,
                AutoEllipsis = true,
                BackColor = Color.Transparent,
                Font = clsUiFont.Make(9f, FontStyle.Regular),
                ForeColor = Color.FromArgb(71, 85, 105),
                RightToLeft = System.Windows.Forms.RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft,
                Size = new Size(400, 22)
            };

            // Every control the grid positions; each one ends up a direct child of cardBasic.
            Control[] gridControls =
            {
                panel4, label16, fld_txtProductCod, lblStuffId, fldStuffId, label5, fld_txtProductSerial,
                label4, fld_txtProductName, panel13, pnlUnit2_Unit, pnlUnit2, pnlUnit3_Unit, pnlUnit3,
                lblFieForosh, fld_txtSinglePrice, lblPriceUnit, fldPriceUnit, lblUnitPrices, label25,
                fld_cmbMojodieAvaleDore, lblOpenQty, fldOpenQty, lblOpenAvg, fldOpenAvg, label22,
                fld_txtPointOfOrder, label23, fld_txtBarcodProduct, lblSatatus, fld_cmbProductFactoryType,
                pnlSelectFactroyInProductDefine
            };
            foreach (Control control in gridControls)
            {
                // A null entry is skipped instead of throwing.
                if (control == null) continue;
                // Controls already in cardBasic are not re-added.
                if (control.Parent != cardBasic)
                    cardBasic.Controls.Add(control);
                // Docking and right anchoring from the designer are cleared so the grid layout can
                // set absolute positions without them fighting it.
                control.Dock = DockStyle.None;
                control.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            }

            // Panel cells get a white background; their inner controls are not changed here.
            System.Windows.Forms.Panel[] whitePanels =
            {
                panel4, panel13, pnlUnit2_Unit, pnlUnit2, pnlUnit3_Unit, pnlUnit3, pnlSelectFactroyInProductDefine
            };
            foreach (System.Windows.Forms.Panel panel in whitePanels)
                panel.BackColor = Color.White;

            // These panels and cards are hidden because their grid controls were just moved into
            // cardBasic.
            panel1.Visible = panel2.Visible = false;
            cardUnits.Visible = cardStock.Visible = false;

            label7.Text = "واحد کالا :";
            label24.Text = "واحد دوم :";
            label15.Text = "واحد سوم :";
            label25.Text = "موجودی اول دوره :";
            // Unit captions use a smaller font and sit at the bottom-left of their label area.
            foreach (ObvaVo.Windows.Forms.Label unitLabel in new[] { label7, label24, label15, lblUnit2, label14 })
            {
                unitLabel.TextAlign = ContentAlignment.BottomLeft;
                unitLabel.Font = clsUiFont.Make(8.5f, FontStyle.Regular);
            }

            // The image card moves into panel6, where the type and warehouse cards are added next.
            cardImage.Parent = panel6;

            cardTypes = new SettingsCard
            {
                Name = "cardTypes",
                Title = "نوع کالا و کد",
                RightToLeft = System.Windows.Forms.RightToLeft.Yes,
                BackColor = Color.White,
                Font = clsUiFont.Make(9.75f, FontStyle.Regular),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            };
            lstTypes = new frmProduct.TypeLegend
            {
                Name = "lstTypes",
                Location = new System.Drawing.Point(8, 40),
                Size = new Size(200, 130),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };
            cardTypes.Controls.Add(lstTypes);
            panel6.Controls.Add(cardTypes);
            // Clicking a legend entry selects that product type and then applies the special code
            // with argument true.
            lstTypes.TypeClicked += id =>
            {
                SetProductType(id);
                ApplySpecialCode(true);
            };
            // Keeps the legend in step when the type is changed through the combo instead of the
            // legend.
            cmbProductType.SelectedValueChanged += (s, e) => SyncTypeLegend();
            // Fills the legend once, after the click and sync handlers are attached.
            FillTypeLegend();

            cardWarehouse = new SettingsCard
            {
                Name = "cardWarehouse",
                Title = "موجودی انبارها",
                RightToLeft = System.Windows.Forms.RightToLeft.Yes,
                BackColor = Color.White,
                Font = clsUiFont.Make(9.75f, FontStyle.Regular)
            };
            lstWarehouse = new frmProduct.WarehouseList
            {
                Name = "lstWarehouse",
                Location = new System.Drawing.Point(6, 40),
                Size = new Size(200, 120),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };
            cardWarehouse.Controls.Add(lstWarehouse);
            panel6.Controls.Add(cardWarehouse);

            cardImage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // The warehouse card also anchors to the bottom, so it takes the spare height of
            // panel6. The image card is anchored only to the top and sides.
            cardWarehouse.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            // NoFill is set only on this row. Its three cells span 4+4+4 = 12 columns.
            var typeRow = new frmProduct.GridRow { NoFill = true };
            typeRow.Cells.Add(PanelCell("productType", 4, panel4));
            typeRow.Cells.Add(PairCell("cod", 4, label16, fld_txtProductCod));
            typeRow.Cells.Add(PairCell("stuffId", 4, lblStuffId, fldStuffId));
            _gridRows.Add(typeRow);

            // Serial (4) plus name (8) fill the 12 columns.
            var nameRow = new frmProduct.GridRow();
            nameRow.Cells.Add(PairCell("serial", 4, label5, fld_txtProductSerial));
            nameRow.Cells.Add(PairCell("name", 8, label4, fld_txtProductName));
            _gridRows.Add(nameRow);

            // Units is set only on this row. With a unit count of 1 only unit1 is present, with 2
            // the unit2 pair is added, and with 3 all five cells are present.
            var unitRow = new frmProduct.GridRow { Units = true };
            unitRow.Cells.Add(PanelCell("unit1", 4, panel13));
            unitRow.Cells.Add(PanelCell("unit2", 4, pnlUnit2_Unit, () => UnitCountSafe >= 2));
            unitRow.Cells.Add(PanelCell("unitCount2", 4, pnlUnit2, () => UnitCountSafe >= 2));
            unitRow.Cells.Add(PanelCell("unit3", 4, pnlUnit3_Unit, () => UnitCountSafe >= 3));
            unitRow.Cells.Add(PanelCell("unitCount3", 4, pnlUnit3, () => UnitCountSafe >= 3));
            _gridRows.Add(unitRow);

            var priceRow = new frmProduct.GridRow();
            priceRow.Cells.Add(PairCell("singlePrice", 4, lblFieForosh, fld_txtSinglePrice));
            // Both cells share the key "singlePrice". The price-unit choice appears only when
            // there are at least two units.
            priceRow.Cells.Add(PairCell("singlePrice", 4, lblPriceUnit, fldPriceUnit, () => UnitCountSafe >= 2));
            _gridRows.Add(priceRow);

            var openingRow = new frmProduct.GridRow();
            openingRow.Cells.Add(PairCell("openingStock", 4, label25, fld_cmbMojodieAvaleDore));
            // The quantity and average cells share the opening-stock key and are present only
            // while the opening-stock combo has index 1 selected.
            openingRow.Cells.Add(PairCell("openingStock", 4, lblOpenQty, fldOpenQty, () => cmbMojodieAvaleDore.SelectedIndex == 1));
            openingRow.Cells.Add(PairCell("openingStock", 4, lblOpenAvg, fldOpenAvg, () => cmbMojodieAvaleDore.SelectedIndex == 1));
            _gridRows.Add(openingRow);

            var orderRow = new frmProduct.GridRow();
            orderRow.Cells.Add(PairCell("pointOfOrder", 4, label22, fld_txtPointOfOrder));
            _gridRows.Add(orderRow);

            // Barcode, factory type and factory panel, each 4 columns wide.
            var factoryRow = new frmProduct.GridRow();
            factoryRow.Cells.Add(PairCell("barcode", 4, label23, fld_txtBarcodProduct));
            factoryRow.Cells.Add(PairCell("factoryType", 4, lblSatatus, fld_cmbProductFactoryType));
            factoryRow.Cells.Add(PanelCell("factory", 4, pnlSelectFactroyInProductDefine));
            _gridRows.Add(factoryRow);

            // Tab order follows rows, then cells. A panel cell takes one index; a pair takes two,
            // caption then field. Trace: panel4=0, label16=1, code frame=2, lblStuffId=3,
            // fldStuffId=4, label5=5, serial frame=6, label4=7, name frame=8, panel13=9.
            int tabIndex = 0;
            foreach (frmProduct.GridRow row in _gridRows)
            {
                foreach (frmProduct.GridCell cell in row.Cells)
                {
                    // A cell is either a panel or a caption-and-field pair; the else branch
                    // assumes both Label and Field are set.
                    if (cell.Panel != null)
                    {
                        cell.Panel.TabIndex = tabIndex++;
                    }
                    else
                    {
                        cell.Label.TabIndex = tabIndex++;
                        cell.Field.TabIndex = tabIndex++;
                    }
                }
            }
            // lblUnitPrices is in no row, so the loop gives it no tab index.
            lblUnitPrices.TabStop = false;

            // Marked ready only after rows and tab indexes are complete; the first layout pass
            // follows.
            _gridReady = true;
            LayoutMainGrid();
        }

        /// <summary>
        /// Linear search returning the first layout item with this key. Returns null for a null or
        /// empty key or when nothing matches.
        /// </summary>
        private frmProduct.LayoutItem ItemOfKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return null;
            for (int i = 0; i < _layoutItems.Count; i++)
            {
                if (_layoutItems[i].Key == key)
                    return _layoutItems[i];
            }
            return null;
        }

        /// <summary>
        /// False for a null item and always false in design mode, so a Hidden flag only takes
        /// effect outside design mode.
        /// </summary>
        private bool UserHidden(frmProduct.LayoutItem item)
        {
            return item != null && item.Hidden && !_designMode;
        }
    }
}
