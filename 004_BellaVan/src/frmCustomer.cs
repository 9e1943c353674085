/*
 * Holds the part of the person-record form that builds the window, styles its header and footer,
 * fits it to the screen and opens the employee payroll and attendance dialogs. The constructor
 * calls InitializeComponent and then applies styling. OnLoad arranges cards and wires scroll bars
 * before base.OnLoad runs, and FitToScreen runs after it, so the size is measured on pages that
 * are already arranged. The header's title colour is more than decoration: SetHeaderEditMode
 * writes EditColor into it, and EscClosesWithoutAsking reads it back to tell whether a record is
 * being edited. lngCustomerID is also shared: the employee dialogs open only once it holds a
 * stored id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Label = ObvaVo.Windows.Forms.Label;
using TextBox = ObvaVo.Windows.Forms.TextBox;
using RadioButton = System.Windows.Forms.RadioButton;
using Button = System.Windows.Forms.Button;
using Panel = System.Windows.Forms.Panel;
using CheckBox = System.Windows.Forms.CheckBox;
using System.Transactions;
using Telerik.WinControls.UI;
using Telerik.WinControls.Data;
using ComboBox = ObvaVo.Windows.Forms.ComboBox;
using Telerik.WinControls;
using Telerik.WinControls.UI.Export;
using BellaVan.Crm;

namespace BellaVan
{
    public partial class frmCustomer : frmJaltelin
    {

        private System.ComponentModel.IContainer components = null;

        private const int CardGap = 10;          
        private const int SnapDistance = 6;

        
        /// <summary>
        /// Win32 import used by ScrollBarWhenNeeded to show or hide a text box's vertical scroll
        /// bar directly through its window handle.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool ShowScrollBar(IntPtr hWnd, int bar, bool show);

        /// <summary>
        /// Created when the form itself is constructed, as a field initializer, so it exists before
        /// any search is requested.
        /// </summary>
        private frmSearchCustomer frmSearchCustomerInstance = new frmSearchCustomer(false);
        private bool bolFirstSubGroupClick = true;
        private bool messengerPlaced;
        private Classes.MessengerSettings messengerSettings;
        private const int MessengerCardHeight = 192;
        /// <summary>
        /// Created eagerly with the form, like the search form above, so it exists before any
        /// fingerprint action.
        /// </summary>
        private frmEmployeeFingers frmEmployeeFingersInstance = new frmEmployeeFingers();
        #region Variables
        private Crm.ucCustomerCrm crmTab;
        private const string LockedHint =
            "کد و نام شخص همیشه نمایش داده می‌شوند و مخفی نمی‌شوند. کادر نام داخل کارت " +
            "خودش جابجا و با کشیدن لبه‌هایش پهن‌تر یا باریک‌تر می‌شود؛ کد ثابت است.";
        private const int CustomFieldWidth = 250;
        private bool _customizationLoaded;
        private Button btnCustomize;
        private ContextMenuStrip mnuCustomize;
        private const int TabRowTolerance = 10;
        private bool _designMode;
        private LayoutItem _selected;
        private DragState _drag;
        private DesignFilter _filter;
        private Panel pnlDesignBar;
        /// <summary>
        /// These fields hold the state of the layout-design mode: whether it is active, the
        /// selected item, the current drag and filter, and the undo history.
        /// </summary>
        private const int MaxHistory = 100;
        private bool _restoring;
        private const int Grip = 6;
        /// <summary>
        /// These are the standard Win32 window message codes for key-down and for left and right
        /// mouse button and move input.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_LBUTTONDBLCLK = 0x0203;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_RBUTTONUP = 0x0205;
        private const int WM_RBUTTONDBLCLK = 0x0206;
        private ToolTip _lockedTip;




        /// <summary>
        /// These are the document entries held by the form, and the detail ids of removed
        /// documents.
        /// </summary>
        List<PersonDoc> personDocs = new List<PersonDoc>();
        List<long> removedDocDetailIds = new List<long>();
        /// <summary>
        /// A copy of the record as loaded, kept for comparison while editing; null when no record
        /// is loaded.
        /// </summary>
        private TblCustomer TblCustomerBeforeEdit = null;
        /// <summary>
        /// Zero means no record is stored yet. EmployeeReady treats any value of zero or less as
        /// "not saved", and the payroll and attendance dialogs receive this id.
        /// </summary>
        private long lngCustomerID = 0;
        private bool bolEditCustomer = false;
        private bool bolHeadIdentityApplied = false;   

        private long lngParentId = 0;
        private bool bolShowFrmProductSearchInEditSearch = false;
        private bool _syncingOpening = false;
        /// <summary>
        /// These collections back the layout customiser. _itemOf maps each control to the item that
        /// owns it. _defaultTabIndex keeps tab orders so they can be restored, and _savedLayout
        /// holds the stored positions keyed by name.
        /// </summary>
        readonly List<LayoutItem> _layoutItems = new List<LayoutItem>();
        readonly Dictionary<Control, LayoutItem> _itemOf = new Dictionary<Control, LayoutItem>();
        readonly Dictionary<Control, int> _defaultTabIndex = new Dictionary<Control, int>();
        readonly List<RadPageViewPage> _customPages = new
            List<RadPageViewPage>();
        readonly HashSet<RadPageViewPage> _hiddenTabs = new HashSet<RadPageViewPage>();
        Dictionary<string, ProductLayoutItem> _savedLayout = new Dictionary<string,
            ProductLayoutItem>();
        readonly HashSet<Control> _paintHooked = new HashSet<Control>();
        readonly Dictionary<LayoutItem, string> _originalCaption = new Dictionary<LayoutItem,
            string>();
        /// <summary>
        /// This is the undo history with its cursor. _historyAt starts at -1, which means no
        /// snapshot has been taken yet; the first snapshot would sit at index 0.
        /// </summary>
        readonly List<LayoutSnapshot> _history = new List<LayoutSnapshot>();
        int _historyAt = -1;
        /// <summary>
        /// Each entry is one guide drawn as a point array.
        /// </summary>
        readonly List<Point[]> _guides = new List<Point[]>();

        #endregion

        #region UI Component Definition

        private Panel pnlBody;
        private RadPageView radPageView1;
        private RadPageViewPage radPageViewPage1;
        private SettingsCard cardIdentity;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.TextBox txtCustomerCod;
        private ObvaVo.Windows.Forms.Label lblHoviat;
        private ObvaVo.Windows.Forms.ComboBox cmbsex;
        private ObvaVo.Windows.Forms.Label lblNoeHesab;
        private ObvaVo.Windows.Forms.ComboBox cmbAccType;
        private ObvaVo.Windows.Forms.Label lblNoeShakhs;
        private ObvaVo.Windows.Forms.ComboBox cmbCustomerType;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.TextBox txtCustomerName;
        private ObvaVo.Windows.Forms.Label lblNameMostaar;
        private ObvaVo.Windows.Forms.TextBox txtAliasName;
        private ObvaVo.Windows.Forms.Label label43;
        private ObvaVo.Windows.Forms.ComboBox cmbLevel;
        private ObvaVo.Windows.Forms.Label label42;
        private ObvaVo.Windows.Forms.ComboBox cmbTurn;
        private ObvaVo.Windows.Forms.Label label13;
        private ObvaVo.Windows.Forms.TextBox txtAccountNumber;
        private SettingsCard cardContact;
        private ObvaVo.Windows.Forms.Label label4;
        private ObvaVo.Windows.Forms.TextBox txtTel;
        private ObvaVo.Windows.Forms.Label label6;
        private ObvaVo.Windows.Forms.TextBox txtMob;
        private ObvaVo.Windows.Forms.Label label24;
        private ObvaVo.Windows.Forms.TextBox txtEmail;
        private ObvaVo.Windows.Forms.Label label23;
        private ObvaVo.Windows.Forms.TextBox txtWebSite;
        private ObvaVo.Windows.Forms.Label label5;
        private ObvaVo.Windows.Forms.TextBox txtAddress;
        private ObvaVo.Windows.Forms.Label label41;
        private FlowLayoutPanel flowPossetion;
        private RadPageViewPage radPageViewPage2;
        private SettingsCard cardIds;
        private SettingsCard cardDates;
        private ObvaVo.Windows.Forms.Label label7;
        private ObvaVo.Windows.Forms.TextBox txtNationalCod;
        private ObvaVo.Windows.Forms.Label label11;
        private ObvaVo.Windows.Forms.TextBox txtCodes;
        private ObvaVo.Windows.Forms.Label label3;
        private ObvaVo.Windows.Forms.TextBox txtPostalCod;
        private ObvaVo.Windows.Forms.Label label63;
        private ObvaVo.Windows.Forms.TextBox textBox1;
        private ObvaVo.Windows.Forms.Label label14;
        private ObvaVo.Windows.Forms.MaskedTextBox mskBirthDay;
        private ObvaVo.Windows.Forms.Label label15;
        private ObvaVo.Windows.Forms.MaskedTextBox mskMarriedDate;
        private ObvaVo.Windows.Forms.Label label17;
        private ObvaVo.Windows.Forms.MaskedTextBox mskDate3;
        private ObvaVo.Windows.Forms.Label label16;
        private ObvaVo.Windows.Forms.MaskedTextBox mskDate4;
        private SettingsCard cardNotes;
        private SettingsCard cardExtraContact;
        private SettingsCard cardPersonKind;
        private ObvaVo.Windows.Forms.Label label8;
        private ObvaVo.Windows.Forms.TextBox txtDescription;
        private ObvaVo.Windows.Forms.Label label18;
        private ObvaVo.Windows.Forms.TextBox txtFavorites;
        private SettingsCard cardOpening;
        private SettingsCard cardLevelTurn;
        private ObvaVo.Windows.Forms.Label label33;
        private ObvaVo.Windows.Forms.ComboBox cmbMahiateHesab;
        private ObvaVo.Windows.Forms.Label label32;
        private ObvaVo.Windows.Forms.TextBox txtTotalAmount;
        private ObvaVo.Windows.Forms.TextBox txtOpeningDebt;
        private ObvaVo.Windows.Forms.TextBox txtOpeningCredit;
        private RadPageViewPage radPageViewPage3;
        private SettingsCard cardNotify;
        private ObvaVo.Windows.Forms.Label lblNotifyType;
        private ObvaVo.Windows.Forms.Label lblNotifySms;
        private ObvaVo.Windows.Forms.Label lblNotifyEmail;
        private ObvaVo.Windows.Forms.Label label35;
        private ToggleSwitch chkFactorForoshSms;
        private ToggleSwitch chkFactorForoshEmail;
        private Panel pnlNotifyTelbebex1;
        private ObvaVo.Windows.Forms.Label label36;
        private ToggleSwitch chkFactorKharidSms;
        private ToggleSwitch chkFactorKharidEmail;
        private Panel pnlNotifyTelbebex2;
        private ObvaVo.Windows.Forms.Label label37;
        private ToggleSwitch chkMablaghePardakhtiSms;
        private ToggleSwitch chkMablaghePardakhtiEmail;
        private Panel pnlNotifyTelbebex3;
        private ObvaVo.Windows.Forms.Label label38;
        private ToggleSwitch chkMablagheDaryaftiSms;
        private ToggleSwitch chkMablagheDaryaftiEmail;
        private Panel pnlNotifyTelbebex4;
        private ObvaVo.Windows.Forms.Label label39;
        private ToggleSwitch chkBargashteChekSms;
        private ToggleSwitch chkBargashteChekEmail;
        private Panel pnlNotifyTelbebex5;
        private ObvaVo.Windows.Forms.Label label40;
        private ToggleSwitch chkMandeHesabSms;
        private ToggleSwitch chkMandeHesabEmail;
        private Panel pnlNotifyTelbebex6;
        private ObvaVo.Windows.Forms.Label label60;
        private ToggleSwitch chkAghsateMoavagheSms;
        private ToggleSwitch chkAghsateMoavagheEmail;
        private RadPageViewPage rpvSaghfeEtebar;
        private SettingsCard cardCredit;
        private ObvaVo.Windows.Forms.Label label25;
        private ObvaVo.Windows.Forms.TextBox txtTotalCreditWithCheck;
        private ObvaVo.Windows.Forms.Label label26;
        private ObvaVo.Windows.Forms.TextBox txtTotalCreditWithOutCheck;
        private SettingsCard cardSettle;
        private ToggleSwitch chkSettlementAccount1;
        private ToggleSwitch chkSettlementAccount2;
        private ToggleSwitch chkSettlementAccount3;
        private ToggleSwitch chkSettlementAccount4;
        private ToggleSwitch chkSettlementAccount5;
        private ToggleSwitch chkSettlementAccount6;
        private ToggleSwitch chkSettlementAccount7;
        private RadPageViewPage radPageViewPage5;
        private SettingsCard cardEmployee;
        private ToggleSwitch chkIsEmploee;
        private ObvaVo.Windows.Forms.Button btnSaateKari;
        private ObvaVo.Windows.Forms.Button button2;
        private ObvaVo.Windows.Forms.Button btnFingerPrint;
        private ObvaVo.Windows.Forms.Button button3;
        private ObvaVo.Windows.Forms.Label label44;
        private ObvaVo.Windows.Forms.TextBox txtPeronalCode;
        private ObvaVo.Windows.Forms.Label label54;
        private ObvaVo.Windows.Forms.TextBox txtInsuranceCode;
        private ObvaVo.Windows.Forms.Label label50;
        private ObvaVo.Windows.Forms.TextBox txtPassword;
        private ObvaVo.Windows.Forms.Label label59;
        private ObvaVo.Windows.Forms.ComboBox cmbEmploeeTypeOfWorks;
        private ObvaVo.Windows.Forms.Label label58;
        private ObvaVo.Windows.Forms.MaskedTextBox mskEmploeeStartDate;
        private ObvaVo.Windows.Forms.Label label57;
        private ObvaVo.Windows.Forms.MaskedTextBox mskEmploeeEndDate;
        private ObvaVo.Windows.Forms.Label label49;
        private ObvaVo.Windows.Forms.ComboBox cmbMethodOfSalary;
        private ObvaVo.Windows.Forms.Label label45;
        private ObvaVo.Windows.Forms.TextBox txtSalary;
        private ObvaVo.Windows.Forms.Label label48;
        private ObvaVo.Windows.Forms.TextBox txtOverTimePrice;
        private ObvaVo.Windows.Forms.Label label56;
        private ObvaVo.Windows.Forms.TextBox txtMaxHoursOfDelay;
        private ObvaVo.Windows.Forms.Label lblWorkShift;
        private RadioButton optWorkOfDay;
        private RadioButton optWorkOfNight;
        private ObvaVo.Windows.Forms.Label label72;
        private ObvaVo.Windows.Forms.TextBox txtEmploeeDescription;
        private SettingsCard cardCoef;
        private ObvaVo.Windows.Forms.Label label53;
        private ObvaVo.Windows.Forms.TextBox txtCoAbsence;
        private ObvaVo.Windows.Forms.Label label52;
        private ObvaVo.Windows.Forms.TextBox txtCoDelay;
        private ObvaVo.Windows.Forms.Label label51;
        private ObvaVo.Windows.Forms.TextBox txtCoOverTime;
        private ObvaVo.Windows.Forms.Label label47;
        private ObvaVo.Windows.Forms.TextBox txtCoHoliday;
        private ObvaVo.Windows.Forms.Label label46;
        private ObvaVo.Windows.Forms.TextBox txtCoNightWork;
        private RadPageViewPage rpvDocument;
        private FlowLayoutPanel flAddDocument;
        private Panel panel4;
        private System.Windows.Forms.ComboBox cmbDocumentType;
        private Button btnAdd;
        private RadPageViewPage rpvDriver;
        private SettingsCard cardDriver;
        private ToggleSwitch chkIsDriver;
        private ObvaVo.Windows.Forms.Label label61;
        private ObvaVo.Windows.Forms.TextBox txtCertificate;
        private ObvaVo.Windows.Forms.Label label69;
        private ObvaVo.Windows.Forms.MaskedTextBox mskDriverStartDate;
        private ObvaVo.Windows.Forms.Label label68;
        private ObvaVo.Windows.Forms.MaskedTextBox mskDriverEndDate;
        private ObvaVo.Windows.Forms.Label label66;
        private ObvaVo.Windows.Forms.ComboBox cmbCar;
        private ObvaVo.Windows.Forms.Label label64;
        private ObvaVo.Windows.Forms.TextBox txtCarModel;
        private ObvaVo.Windows.Forms.Label label65;
        private ObvaVo.Windows.Forms.ComboBox cmbCarColor;
        private ObvaVo.Windows.Forms.Label label70;
        private ObvaVo.Windows.Forms.TextBox txtChassisNumber;
        private ObvaVo.Windows.Forms.Label lblPlate;
        private ObvaVo.Windows.Forms.Label label67;
        private ObvaVo.Windows.Forms.TextBox txtPelaqPart4;
        private ObvaVo.Windows.Forms.TextBox txtPelaqPart3;
        private ObvaVo.Windows.Forms.ComboBox cmbPelaqPart2;
        private ObvaVo.Windows.Forms.TextBox txtPelaqPart1;
        private ObvaVo.Windows.Forms.Label label71;
        private ObvaVo.Windows.Forms.TextBox txtDriverDescription;
        private System.Windows.Forms.Panel pnlHiddenHost;
        private ObvaVo.Windows.Forms.ComboBox cmbCustomerDocumentType;
        private Telerik.WinControls.UI.RadGridView radGridView1;
        private Panel panel3;
        private SettingsCard cardPlacement;
        private ObvaVo.Windows.Forms.Label lblLastCustomer;
        private RadioButton optSubGroup;
        private RadioButton optMainGroup;
        private System.Windows.Forms.Label lblPlacement;
        private Panel pnlFooter;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private Panel pnlbtnDeleteJaltelin;
        public ObvaVo.Windows.Forms.Button btnDeleteJaltelin;
        private Panel pnlbtnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        private Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private Panel pnlFooterLine;
        private Panel pnlHeader;
        private Panel pnlHeaderText;
        private System.Windows.Forms.Label lblSubTitle;
        private ObvaVo.Windows.Forms.Label lblTitr;
        private System.Windows.Forms.Label lblHeaderIcon;
        private Panel pnlHeaderAccent;
        private Panel pnlHeaderLine;

        #region پیام رسان
        private Panel cardMessenger;
        private CheckBox chkMessengerAuto;
        private CheckBox chkMessengerSale;
        private CheckBox chkMessengerReceipt;
        private CheckBox chkMessengerPayment;
        private System.Windows.Forms.ComboBox cmbMessengerChannel;
        private System.Windows.Forms.TextBox txtMessengerPhone;
        private System.Windows.Forms.Label lblMessengerStatus;
        #endregion
        private RadPageViewPage rpvCrm;
        #endregion

        #region تعیین تم و تعیین یک سری الگوریتم‌ها
        /// <summary>
        /// InitializeComponent must run first, because every later line touches controls it
        /// creates. UseActionBox and ModernFields are set before ApplyModernStyle so the styling
        /// sees the final base-class settings. The two employee buttons are wired with lambdas to
        /// the dialog openers below.
        /// </summary>
        public frmCustomer()
        {
            InitializeComponent();
            UseActionBox = true;
            ModernFields = false;
            ApplyModernStyle();
            PageViewStyler.Apply(radPageView1, AccentColor);
            button2.Click += (s, e) => OpenPayrollInfo();
            btnSaateKari.Click += (s, e) => OpenEmployeeAttendance();
        }

        /// <summary>
        /// Lets Esc close the form without a prompt only when no edit is in progress and the name
        /// box is blank. The title colour acts as the edit flag because SetHeaderEditMode paints it
        /// EditColor. For example, a new record with a name of only spaces closes silently. A
        /// loaded record in edit mode, or any non-blank name, makes the base form ask first.
        /// </summary>
        protected override bool EscClosesWithoutAsking()
        {
            return lblTitr.ForeColor != EditColor && txtCustomerName.Text.Trim().Length == 0;
        }
        #endregion
        #region فاکتور دستمزد
        /// <summary>
        /// Guard shared by both employee dialogs. With lngCustomerID at zero or below, it shows an
        /// information box with the action's name `what` inserted and returns false, so the caller
        /// stops before opening anything.
        /// </summary>
        bool EmployeeReady(string what)
        {
            if (lngCustomerID <= 0)
            {
                AppMessageBox.Show(this, "اول شخص را با «تعریف بعنوان کارمند» ذخیره کنید، بعد " + what +
                    " را وارد کنید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Opens payroll details for the stored person, passing the id and the trimmed name. The
        /// using block disposes the modal dialog once it closes.
        /// </summary>
        void OpenPayrollInfo()
        {
            if (!EmployeeReady("مشخصات حقوقی"))
            {
                return;
            }
            using (var frm = new frmPayrollEmployee(lngCustomerID, txtCustomerName.Text.Trim()))
            {
                frm.ShowDialog(this);
            }
        }
        /// <summary>
        /// Has two checks: the record must be saved, and clsPayroll.Employee must find an employee
        /// entry for the id. A stored person who is not an employee gets a message and no dialog.
        /// The attendance form is opened with the id and two zero arguments.
        /// </summary>
        void OpenEmployeeAttendance()
        {
            if (!EmployeeReady("تردد"))
            {
                return;
            }
            if (Classes.clsPayroll.Employee(lngCustomerID) == null)
            {
                AppMessageBox.Show(this, "این شخص هنوز به عنوان کارمند ذخیره نشده است.", Text, MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }
            using (var frm = new frmAttendance(lngCustomerID, 0, 0))
            {
                frm.ShowDialog(this);
            }
        }
        #endregion

        /// <summary>
        /// Layout work runs before base.OnLoad so the cards, location row and scroll bars are in
        /// place when the base form loads. FitToScreen runs after it, so it measures the final
        /// layout. The DesignMode checks keep all of this out of the designer.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!DesignMode)
            {
                PlaceLocationRow();
                ArrangeCards();
                StyleLocationBox();
                SetHeaderEditMode(false);
                ScrollBarWhenNeeded(txtAddress);
                ScrollBarWhenNeeded(txtDescription);
                ScrollBarWhenNeeded(txtFavorites);
            }
            base.OnLoad(e);
            if (!DesignMode)
            {
                FitToScreen();
            }
        }

        /// <summary>
        /// Sizes the form in several steps. First the height is fitted to the first page, then both
        /// dimensions are capped to the working area of the current screen. MinimumSize and
        /// MaximumSize both take the current Width, which pins the width so that only the height
        /// can be resized. The height can shrink to 420 at most, or less if the form is already
        /// shorter. Each page then gets a scroller, and the window is moved back inside the working
        /// area.
        /// </summary>
        private void FitToScreen()
        {
            FitHeightToFirstPage();
            var area = Screen.FromControl(this).WorkingArea;
            Size = new Size(Math.Min(Width, area.Width), Math.Min(Height, area.Height));
            MinimumSize = new Size(Width, Math.Min(Height, 420));
            MaximumSize = new Size(Width, area.Height);
            foreach (RadPageViewPage page in radPageView1.Pages)
            {
                AttachScroller(page);
            }

            // Clamps the position. With an area from 0 to 1920 and a Width of 900, a Left of 1500
            // becomes 1020, and a Left of -50 becomes 0. CenterScreen forms are re-centred
            // vertically; other forms are only clamped.
            Left = Math.Max(area.Left, Math.Min(Left, area.Right - Width));
            Top = StartPosition == FormStartPosition.CenterScreen
                ? area.Top + (area.Height - Height) / 2
                : Math.Max(area.Top, Math.Min(Top, area.Bottom - Height));
        }
        /// <summary>
        /// Finds the lowest bottom edge of the visible, undocked controls on the first page and
        /// changes the form height so that edge sits 10 pixels above the page's client bottom. For
        /// example, a need of 500 with a client height of 450 adds 60, and a need of 300 with 450
        /// removes 140. If no such control exists, need stays 0 and the height is left alone.
        /// </summary>
        private void FitHeightToFirstPage()
        {
            int need = 0;
            foreach (Control c in radPageViewPage1.Controls)
            {
                if (c.Visible && c.Dock == DockStyle.None)
                {
                    need = Math.Max(need, c.Bottom);
                }
            }
            if (need > 0)
            {
                Height = Height + ((need + 10) - radPageViewPage1.ClientSize.Height);
            }
        }
        /// <summary>
        /// After a manual resize or move, refreshes the height limits for the screen the form is
        /// now on. MaximumSize keeps the current width, so the width stays fixed. It also trims a
        /// height taller than the screen and pulls the window back inside the working area.
        /// Maximised and minimised states are skipped, because their bounds are managed by the
        /// window state.
        /// </summary>
        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
            if (DesignMode || WindowState != FormWindowState.Normal)
            {
                return;
            }
            Rectangle area = Screen.FromControl(this).WorkingArea;
            MaximumSize = new Size(Width, area.Height);
            if (Height > area.Height)
            {
                Height = area.Height;
            }

            if (Top < area.Top || Bottom > area.Bottom)
            {
                Top = Math.Max(area.Top, Math.Min(Top, area.Bottom - Height));
            }
        }
        /// <summary>
        /// Puts the caret in the code box once the form is visible, when that box can take focus.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (!DesignMode && txtCustomerCod.CanFocus)
            {
                ActiveControl = txtCustomerCod;
                txtCustomerCod.Focus();
            }
        }

        /// <summary>
        /// True when any control in the item has a Name listed in DefaultHiddenInputNames. An item
        /// with no members returns false.
        /// </summary>
        private static bool IsDefaultHidden(LayoutItem item)
        {
            return item.Members.Any(member => DefaultHiddenInputNames.Contains(member.Name));
        }

        /// <summary>
        /// Moves every other undocked SettingsCard on the same parent whose top is at or below
        /// fromTop by delta. The "- 1" gives a one-pixel tolerance, so a card at fromTop - 1 also
        /// moves. The card itself and docked siblings stay put, and a card with no parent changes
        /// nothing.
        /// </summary>
        private static void ShiftCardsBelow(SettingsCard card, int fromTop, int delta)
        {
            if (card.Parent == null)
            {
                return;
            }
            foreach (Control other in card.Parent.Controls)
            {
                if (other is SettingsCard && other != card && other.Dock == DockStyle.None && other.Top >= fromTop - 1)
                {
                    other.Top += delta;
                }
            }
        }

        /// <summary>
        /// CardLayout.Apply is called on each page while that page is the selected one, and the
        /// user's selection is restored afterward. The document page's top bar is then sized: with
        /// pad 4, panel4 is 36 + 8 = 44 high, and the type combo frame and the add button both sit
        /// 4 from its top at a height of 36.
        /// </summary>
        private void ArrangeCards()
        {
            RadPageViewPage selected = radPageView1.SelectedPage;
            foreach (RadPageViewPage page in radPageView1.Pages)
            {
                radPageView1.SelectedPage = page;
                CardLayout.Apply(page);
            }
            radPageView1.SelectedPage = selected;
            int pad = 4;
            panel4.Height = 36 + 2 * pad;
            panel4.BackColor = flAddDocument.BackColor = radPageViewPage1.BackColor;
            FieldStyler.DecorateFramed(cmbDocumentType, new Rectangle(cmbDocumentType.Left, pad, cmbDocumentType.Width, 36), 36);
            btnAdd.SetBounds(btnAdd.Left, pad, btnAdd.Width, 36);
        }

        /// <summary>
        /// The CRM page uses the control's own AutoScroll. Every other page gets
        /// PageScroller.Attach instead.
        /// </summary>
        private void AttachScroller(RadPageViewPage page)
        {
            if (rpvCrm != null && page == rpvCrm)
            {
                page.AutoScroll = true;
                return;
            }
            PageScroller.Attach(page);
        }
        #region حذف کادرهای اضافی متن‌ها

        /// <summary>
        /// Hooks one refresh handler to handle creation, text changes and resizes, then runs it
        /// once at once. The bar is re-evaluated whenever the content or the box size changes, and
        /// the early handle check avoids forcing a handle to exist before the box is shown.
        /// </summary>
        private static void ScrollBarWhenNeeded(TextBoxBase box)
        {
            EventHandler refresh = (_, __) =>
            {
                if (!box.IsHandleCreated)
                {
                    return;
                }
                // The line index of the character at the end of the text, plus one, gives the
                // number of lines in use; an empty box counts as one line.
                int lines = box.GetLineFromCharIndex(box.TextLength) + 1;
                // ShowScrollBar is the Win32 call, and bar 1 is SB_VERT, so only the vertical
                // scroll bar is toggled. The bar appears only when the displayed lines overflow
                // the client area. For example, with a font height of 15 and a client height of
                // 60, four lines (60) show no bar and five lines (75) show one.
                // user32 is absent under Mono, where the box keeps its own scroll bar setting.
                try { ShowScrollBar(box.Handle, 1 , lines * box.Font.Height > box.ClientSize.Height); } catch (TypeLoadException) { }
            };
            box.HandleCreated += refresh;
            box.TextChanged += refresh;
            box.Resize += refresh;
            refresh(box, EventArgs.Empty);
        }

        /// <summary>
        /// Styles the four footer buttons with ButtonStyler and then clears their focus and
        /// lost-focus images. The four employee-tab buttons get one shared style with no glyph, and
        /// the add-document button gets a rendered icon plus a hover background colour.
        /// </summary>
        private void ApplyModernStyle()
        {
            ButtonStyler.Style(btnSaveJaltelin, AccentColor, Color.FromArgb(29, 78, 216), "\uE74E");
            ButtonStyler.Style(btnDeleteJaltelin, EditColor, Color.FromArgb(185, 28, 28), "\uE74D");
            ButtonStyler.Style(btnCancelJaltelin, Color.FromArgb(100, 116, 139), Color.FromArgb(71, 85, 105), "\uE7A7");
            ButtonStyler.Style(btnExitJaltelin, Color.FromArgb(51, 65, 85), Color.FromArgb(30, 41, 59), "\uE711");
            foreach (var b in new[] { btnSaveJaltelin, btnDeleteJaltelin, btnCancelJaltelin, btnExitJaltelin })
            {
                b.Image_On_Lost_Focuse = null;
                b.Image_On_Focuse = null;
            }
            foreach (var b in new[] { btnSaateKari, button2, btnFingerPrint, button3 })
            {
                ButtonStyler.Style(b, Color.FromArgb(71, 85, 105), Color.FromArgb(51, 65, 85), null);
            }
            btnAdd.Image = ButtonStyler.RenderIcon("\uE710", AccentColor);
            btnAdd.FlatAppearance.MouseOverBackColor = Color.FromArgb(239, 246, 255);
        }

        /// <summary>
        /// Switches the header between edit and new-record looks: the title colour, the accent bar,
        /// the icon and the save button caption. The title colour set here is what
        /// EscClosesWithoutAsking reads.
        /// </summary>
        private void SetHeaderEditMode(bool edit)
        {
            lblTitr.ForeColor = edit ? EditColor : TitleColor;
            pnlHeaderAccent.BackColor = lblHeaderIcon.ForeColor = edit ? EditColor : AccentColor;
            // The previous icon bitmap is disposed only after the new one is assigned, which frees
            // its GDI resources without the label ever showing a disposed image.
            var old = lblHeaderIcon.Image;
            lblHeaderIcon.Text = "";
            lblHeaderIcon.ImageAlign = ContentAlignment.MiddleCenter;
            lblHeaderIcon.Image = ButtonStyler.RenderIcon(edit ? "\uE70F" : "\uE77B", edit ? EditColor : AccentColor, 28);
            if (old != null)
            {
                old.Dispose();
            }
            btnSaveJaltelin.Text = edit ? "ذخیره اصلاحات (F2)" : "ذخیره  (F2)";
        }

        #endregion
        #region طرح اداری و کارت‌دار
        /// <summary>
        /// Reduces the identity card to the code and name fields. It hides ten controls, moves the
        /// code label and field right, widens the name to 610 pixels from x=16, shrinks the
        /// identity card, places the contact card under it, and resets the client height to fit.
        /// </summary>
        private void ApplyOfficeLayout()
        {
            foreach (Control c in new Control[] {lblHoviat, cmbsex, lblNoeHesab, cmbAccType, lblNoeShakhs, cmbCustomerType,
                   lblNameMostaar, txtAliasName, cardOpening, panel3 })
            {
                c.Visible = false;
            }

            // span is the shift that puts label2's right edge where lblNoeHesab's right edge was.
            // For example, with lblNoeHesab at Left 500 and Width 80 (right edge 580), and label2
            // at Left 300 and Width 60, span is 220 and label2 moves to 520. The code field's
            // frame moves by the same amount.
            int span = lblNoeHesab.Left + lblNoeHesab.Width - label2.Width - label2.Left;
            Rectangle fCod = FieldStyler.FrameOf(txtCustomerCod);
            label2.Left += span;
            FieldStyler.SetFrame(txtCustomerCod, new Rectangle(fCod.X + span, fCod.Y, fCod.Width, fCod.Height));

            label1.SetBounds(16, label2.Top, 610, label1.Height);
            // The frame is read again after SetFrame, so the name field and the card height use
            // the code field's moved frame rather than the earlier copy.
            Rectangle fCode = FieldStyler.FrameOf(txtCustomerCod);
            FieldStyler.SetFrame(txtCustomerName, new Rectangle(16, fCode.Top, 610, fCode.Height));
            cardIdentity.Height = fCode.Bottom + 14;

            cardContact.Top = cardIdentity.Bottom + 10;

            int bodyBottom = cardContact.Bottom + 10;
            // The new client height adds up the header, the footer, the body's vertical padding,
            // the content bottom plus 10, and a further 50. The width is left unchanged.
            ClientSize = new Size(ClientSize.Width, pnlHeader.Height + pnlFooter.Height + pnlBody.Padding.Vertical + bodyBottom + 50);
        }
        #endregion
    }
}
