/*
 * Manages store records in one window: a read-only grid of stores with a search box and a status
 * filter, beside an edit panel split into cards. In counter mode (program type 3 or 4) the records
 * are counter offices; otherwise they are sales offices. The constructor builds the designer
 * controls, then BuildModernLayout moves them into a new header, cards, toolbar and footer and
 * drops the old layout. On Load the province and city lists are filled and the cancel handler
 * runs, which reloads stores and invoice counts and resets the form to new-record mode.
 * Double-clicking a row, pressing Enter in the grid, or accepting a duplicate code loads a store
 * into TblStoreBeforeEdit; save reads it to choose between insert and update, and delete reads it
 * to pick the row to remove.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BellaVan.Core;

namespace BellaVan
{
    /// <summary>
    /// Form for adding, editing and deleting stores. A null TblStoreBeforeEdit means new-record
    /// mode, and a non-null one means editing that row.
    /// </summary>
    public class frmStore : frmJaltelin
    {
        // دفاتر فروش (یا در نسخهٔ پیشخوان، دفاتر پیشخوان و کاربران آنها).
        private static bool Pishkhan =>
            Program.int_Program_Type == 3 || Program.int_Program_Type == 4;

        /// <summary>
        /// Spliced into captions and messages so the same texts read as one noun in counter mode
        /// and another otherwise.
        /// </summary>
        private static string Noun => Pishkhan ? "دفتر" : "دفتر فروش";

        /// <summary>
        /// Used as the window text and as the header title whenever no record is being edited.
        /// </summary>
        private static string PageTitle => Pishkhan ? "مدیریت دفاتر پیشخوان" : "مدیریت دفتر فروش";

        /// <summary>
        /// Every store ordered by name, reloaded by the cancel handler. ApplyListFilter filters
        /// this list in memory, so typing in the search box never queries the database.
        /// </summary>
        private List<TblStore> allStores = new List<TblStore>();
        /// <summary>
        /// Invoice count per StoreID. A store with no invoices has no key here, and the grid shows
        /// "-" for it rather than 0.
        /// </summary>
        private Dictionary<int, int> invoiceCounts = new Dictionary<int, int>();
        /// <summary>
        /// All city rows, loaded once in Load. Province rows are those whose CityCode ends in five
        /// zeros. Cities are tied to their province through a shared OstanCode.
        /// </summary>
        private List<TblCity> tblCities = new List<TblCity>();
        /// <summary>
        /// Raised while the province combo is set from code, so cmbOstanName_SelectedIndexChanged
        /// does not rebuild the city list in the middle of an update.
        /// </summary>
        private bool fillingCities;
        /// <summary>
        /// The store being edited, or null for a new one. Save updates this row instead of
        /// inserting, and both duplicate-code checks allow a match only when it has this row's
        /// StoreID.
        /// </summary>
        private TblStore TblStoreBeforeEdit;
        private static readonly Color TitleColor = DefinitionFormKit.TitleColor;
        /// <summary>
        /// Caption colour that Place gives to field labels inside the cards.
        /// </summary>
        private static readonly Color CaptionColor = Color.FromArgb(75, 85, 99);
        private static readonly Color MutedColor = Color.FromArgb(100, 116, 139);
        private static readonly Color HairlineColor = Color.FromArgb(226, 232, 240);
        /// <summary>
        /// Fore colour the grid's CellFormatting handler gives to rows of inactive stores.
        /// </summary>
        private static readonly Color InactiveColor = Color.FromArgb(148, 163, 184);

        /// <summary>
        /// The toolbar above the grid. Its fields are ToolbarFieldHeight (36) tall at y 8, which
        /// leaves 8 pixels below them (52 - 8 - 36).
        /// </summary>
        private const int ToolbarHeight = 52;
        private const int ToolbarFieldHeight = 36;
        /// <summary>
        /// Width of each settings card. Place puts full-width fields at x 16 with width 408, so
        /// they end at 424 and leave a 16-pixel margin on each side.
        /// </summary>
        private const int CardWidth = 440;

        /// <summary>
        /// Designer component container, disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private System.Windows.Forms.Panel pnlbtnDeleteJaltelin;
        public ObvaVo.Windows.Forms.Button btnDeleteJaltelin;
        private System.Windows.Forms.Panel pnlbtnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private ObvaVo.Windows.Forms.TextBox txtAddress;
        private ObvaVo.Windows.Forms.TextBox txtDescription;
        private ObvaVo.Windows.Forms.TextBox txtstoreCod;
        private ObvaVo.Windows.Forms.TextBox txtTel;
        private ObvaVo.Windows.Forms.Label lblStoreCode;
        private ObvaVo.Windows.Forms.TextBox txtstoreName;
        private ObvaVo.Windows.Forms.Label label5;
        private ObvaVo.Windows.Forms.Label label4;
        private ObvaVo.Windows.Forms.Label label8;
        private ObvaVo.Windows.Forms.Label lblStoreName;
        private ObvaVo.Windows.Forms.ComboBox cmbsex;
        private ObvaVo.Windows.Forms.Label label9;
        private ObvaVo.Windows.Forms.MaskedTextBox mskEndDate;
        private ObvaVo.Windows.Forms.MaskedTextBox mskStartDate;
        private ObvaVo.Windows.Forms.Label label7;
        private ObvaVo.Windows.Forms.Label label3;
        private Telerik.WinControls.UI.RadGridView radGridView1;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.TextBox txtFactorTo;
        private ObvaVo.Windows.Forms.TextBox txtFactorFrom;
        private ObvaVo.Windows.Forms.Label lblFactorTo;
        private ObvaVo.Windows.Forms.Label lblfactorFrom;
        private ObvaVo.Windows.Forms.ComboBox cmbOstanName;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.ComboBox cmbCityName;

        /// <summary>
        /// Native message call used only to give the search box its placeholder text once its
        /// handle exists.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);
        /// <summary>
        /// InitializeComponent must run first, because BuildModernLayout moves and restyles the
        /// controls it creates.
        /// </summary>
        public frmStore()
        {
            InitializeComponent();
            this.UseActionBox = true;
            this.ModernFields = false;
            BuildModernLayout();
        }
        // ===== نسخه ۱٫۱: چیدمان صفحه‌ای مدرن =====
        private Panel pnlEdit, pnlList, pnlToolbar, pnlHeaderAccent;
        private SettingsCard cardMain, cardPeriod, cardAddress;
        private Label lblHeaderIcon, lblSubTitle, lblCount;
        private TextBox txtSearch;
        private ComboBox cmbFilter;
        /// <summary>
        /// Checks the code, name, city, invoice number range, dates and code uniqueness, in that
        /// order. It stops at the first failure with a message and focuses the field at fault.
        /// Otherwise it inserts or updates inside Db.Save and resets the form on success.
        /// </summary>
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            int storeCod;
            // Persian or Arabic digits are converted before parsing, so "۱۲" is accepted as 12. An
            // empty, non-numeric or zero code is rejected.
            if (!int.TryParse(LatinDigits(txtstoreCod.Text.Trim()), out storeCod) || storeCod == 0)
            {
                AppMessageBox.Show("وارد کردن کد " + Noun + " الزامیست.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtstoreCod.Focus();
                return;
            }

            if (String.IsNullOrEmpty(txtstoreName.Text.Trim()))
            {
                AppMessageBox.Show("وارد کردن نام " + Noun + " الزامیست.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtstoreName.Focus();
                return;
            }
            // A city must be selected. The province alone does not satisfy this check.
            if (cmbCityName.SelectedValue == null)
            {
                AppMessageBox.Show("استان و شهر " + Noun + " را انتخاب کنید.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                cmbOstanName.Focus();
                return;
            }

            // Empty or invalid boxes read as 0. A "to" value of 0 means no upper bound, so the
            // range is compared only when "to" is nonzero: 500 to 0 passes, 500 to 400 is
            // rejected.
            long factorFrom = ReadNumber(txtFactorFrom);
            long factorTo = ReadNumber(txtFactorTo);
            if (factorTo != 0 && factorFrom > factorTo)
            {
                AppMessageBox.Show("شماره فاکتور «از» نباید بزرگ‌تر از «تا» باشد.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtFactorFrom.Focus();
                return;
            }
            // A date with fewer than eight digits reads as null, and the order check runs only
            // when both dates are present.
            DateTime? startDate = ReadDate(mskStartDate);
            DateTime? endDate = ReadDate(mskEndDate);
            if (startDate.HasValue && endDate.HasValue && endDate.Value < startDate.Value)
            {
                AppMessageBox.Show("تاریخ پایان فعالیت قبل از تاریخ شروع است.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                mskEndDate.Focus();
                return;
            }

            // Checks the database for another store with the same code. A match is allowed only
            // when it is the record currently being edited.
            TblStore TblStore = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.FirstOrDefault(s => s.StoreCod == storeCod);
            if (TblStore != null)
            {
                if (TblStoreBeforeEdit == null || TblStore.StoreID != TblStoreBeforeEdit.StoreID)
                {
                    AppMessageBox.Show(String.Format("کد {0} قبلا به نام {1} تعریف شده است.", storeCod, (TblStore.StoreName ?? "").Trim()), "کد تکراری", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    txtstoreCod.Focus();
                    return;
                }
            }

            // نسخه ۱٫۳.۹۱: ذخیره ایمن
            if (!Db.Save(() =>
            {
                // The edited row is passed through Db.Refetch at the start of the save action, and
                // again after a failed save. Later steps work on the instance it returns.
                TblStoreBeforeEdit = Db.Refetch(TblStoreBeforeEdit);
                // Holds the form values. In insert mode it becomes the new row; in edit mode its
                // fields are copied onto the edited row. The first status item maps to active.
                TblStore cls = new TblStore()
                {
                    StoreCod = storeCod,
                    StoreName = txtstoreName.Text.Trim(),
                    Description = txtDescription.Text.Trim(),
                    Tel = txtTel.Text.Trim(),
                    Address = txtAddress.Text.Trim(),
                    IsActive = cmbsex.SelectedIndex == 0,
                    StoreEndDate = endDate,
                    StoreStartDate = startDate,
                    FactorFrom = factorFrom,
                    FactorTo = factorTo,
                    CityID = int.Parse(cmbCityName.SelectedValue.ToString()),
                };

                // Insert path. The store is submitted first so its generated StoreID exists before
                // the user row that refers to it is built.
                if (TblStoreBeforeEdit == null)
                {
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.InsertOnSubmit(cls);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                    // Each new store gets its own user with UserNumber 1. The user is submitted at
                    // once so that UserID is generated.
                    var user = new TblUser
                    {
                        UserNumber = 1,
                        StoreID = cls.StoreID,
                        Password = "01200144",
                        UserName = "مدير سيستم",
                        Recycle = 1,
                        Active = true
                    };
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers.InsertOnSubmit(user);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                    {
                        // The new user's password is then replaced with the output of
                        // clsPrinter.SavePrinterName over a string that joins the generated UserID
                        // with fixed parts. This is why the step can only run after the user's
                        // SubmitChanges.
                        short userID = user.UserID;
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers.Where(userid => userid.UserID == userID).FirstOrDefault().Password = Classes.clsPrinter.SavePrinterName(userID + "@asnRep" + "مدیر سیستم" + "@asnRep" + "12345" + "@asnRep");
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                    }
                }
                else
                {
                    // Edit path. Each field is copied onto the edited row, and
                    // clsStore.UpdateStore persists it.
                    TblStoreBeforeEdit.FactorFrom = cls.FactorFrom;
                    TblStoreBeforeEdit.FactorTo = cls.FactorTo;
                    TblStoreBeforeEdit.StoreName = cls.StoreName;
                    TblStoreBeforeEdit.StoreCod = cls.StoreCod;
                    TblStoreBeforeEdit.Description = cls.Description;
                    TblStoreBeforeEdit.Address = cls.Address;
                    TblStoreBeforeEdit.StoreEndDate = cls.StoreEndDate;
                    TblStoreBeforeEdit.StoreStartDate = cls.StoreStartDate;
                    TblStoreBeforeEdit.IsActive = cls.IsActive;
                    TblStoreBeforeEdit.Tel = cls.Tel;
                    TblStoreBeforeEdit.CityID = cls.CityID;
                    clsStore ClsStore = new clsStore();
                    ClsStore.UpdateStore(TblStoreBeforeEdit);
                }
            }))
            {
                // Db.Save reported failure. The form keeps its contents so the user can retry, and
                // the edited row is refreshed through Db.Refetch.
                TblStoreBeforeEdit = Db.Refetch(TblStoreBeforeEdit);
                return;
            }
            // On success the cancel handler reloads the list and returns the form to new-record
            // mode.
            btnCancelJaltelin_Click(sender, null);
        }

        /// <summary>
        /// Also called from PreviewKeyDown with a null argument, so it works only from CurrentRow
        /// and never reads e.
        /// </summary>
        private void radGridView1_CellDoubleClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            if (radGridView1.CurrentRow == null || radGridView1.CurrentRow.Cells.Count == 0)
                return;
            if ((radGridView1.CurrentRow == null) || (radGridView1.CurrentRow.Cells["clmStoreID"] == null) || (radGridView1.CurrentRow.Cells["clmStoreID"].Value == null))
                return;

            // The key comes from the hidden clmStoreID column. The store is then loaded from the
            // database, not from the grid's display object, so every field is available for
            // editing.
            int id = int.Parse(radGridView1.CurrentRow.Cells["clmStoreID"].Value.ToString());
            TblStoreBeforeEdit = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.Where(fid => fid.StoreID == id).FirstOrDefault();
            if (TblStoreBeforeEdit == null)
                return;
            StorePropertyShow();
        }

        /// <summary>
        /// Returns the form to new-record mode. It clears the edited row, reloads stores and
        /// per-store invoice counts, reapplies the filter, empties the fields and proposes the next
        /// code from clsStore.MaxStoreCod. It also serves as the refresh step after Load, a save
        /// and a delete.
        /// </summary>
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            TblStoreBeforeEdit = null;
            SetHeaderEditMode(false, null);
            allStores = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.OrderBy(od => od.StoreName).ToList();
            // Invoices are grouped by StoreID and counted, so only stores with at least one
            // invoice get a dictionary entry.
            this.invoiceCounts = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices
                .GroupBy(i => i.StoreID)
                .Select(g => new { StoreID = g.Key, Count = g.Count() })
                .ToDictionary(g => g.StoreID, g => g.Count);
            ApplyListFilter();
            // Index 0 is the active item, so new stores start as active.
            this.cmbsex.SelectedIndex = 0;
            this.txtstoreName.Text = this.txtAddress.Text = this.txtDescription.Text = this.txtTel.Text = "";
            this.txtFactorFrom.Text = this.txtFactorTo.Text = "";
            this.mskStartDate.Text = this.mskEndDate.Text = "";
            // Falls back to the city of the logged-in store; see DefaultCityID.
            SelectCity(DefaultCityID());
            // Set to "save" here and to "edit" by StorePropertyShow.
            this.Tag = "save";
            this.btnDeleteJaltelin.Enabled = false;
            // The proposed code is written last, after every other field has been cleared.
            txtstoreCod.Text = clsStore.MaxStoreCod().ToString();

            this.txtstoreCod.Focus();
        }

        /// <summary>
        /// اعمال فیلتر جستجو و وضعیت روی فهرست دفاتر (نسخه ۱٫۱)
        /// </summary>
        private void ApplyListFilter()
        {
            string key = (txtSearch.Text ?? "").Trim();
            // Converted so a search typed in Persian digits still matches phones and codes stored
            // with Latin digits.
            string digitsKey = LatinDigits(key);
            int mode = cmbFilter.SelectedIndex;

            // Grouping by CityID keeps ToDictionary from throwing if an ID repeats; the first name
            // wins.
            var cityNames = tblCities.GroupBy(c => c.CityID)
                .ToDictionary(g => g.Key, g => (g.First().CityName ?? "").Trim());
            // A row matches when the key is empty, or is a case-insensitive substring of the name
            // or city, or a substring of the phone after digit conversion, or exactly equals the
            // code. For example, "۱۲" becomes "12", which matches code 12 exactly and any phone
            // containing 12.
            var list = allStores
                .Where(s => mode == 0 || (mode == 1) == s.IsActive)
                .Select(s => new
                {
                    s.StoreID,
                    s.StoreCod,
                    s.StoreName,
                    s.Tel,
                    CityText = cityNames.ContainsKey(s.CityID) ? cityNames[s.CityID] : "",
                    InvoiceCountText = invoiceCounts.ContainsKey(s.StoreID) ? invoiceCounts[s.StoreID].ToString("#,0") : "-",
                    StatusText = s.IsActive ? "فعال" : "غیرفعال"
                })
                .Where(s => key.Length == 0 ||
                    (s.StoreName ?? "").IndexOf(key, StringComparison.CurrentCultureIgnoreCase) >= 0 ||
                       s.CityText.IndexOf(key, StringComparison.CurrentCultureIgnoreCase) >= 0 ||
                       LatinDigits(s.Tel ?? "").Contains(digitsKey) ||
                       (s.StoreCod.ToString() == digitsKey))
                .ToList();
            // The grid columns bind by property name to this projection: StoreCod, StoreName, Tel,
            // CityText, InvoiceCountText, StatusText and the hidden StoreID.
            radGridView1.DataSource = list;
            // When nothing is hidden the label shows the count followed by the noun. Otherwise it
            // shows shown-of-total, for example "3 از 12". The result passes through
            // clsDigits.Convert.
            lblCount.Text = clsDigits.Convert((list.Count == allStores.Count)
                ? list.Count.ToString() + " دفتر"
                : list.Count.ToString() + " از " + allStores.Count.ToString());
        }

        /// <summary>۱,۳: ارقام فارسی و عربی (جست‌وجو، میدان کد) به انگلیسی</summary>
        private static string LatinDigits(string text)
        {
            var sb = new System.Text.StringBuilder(text.Length);
            foreach (char ch in text)
            {
                if (ch >= '۰' && ch <= '۹') sb.Append((char)('0' + (ch - '۰')));
                else if (ch >= '٠' && ch <= '٩') sb.Append((char)('0' + (ch - '٠')));
                else sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>۱,۳: عدد از کادر متنی؛ خالی یا نامعتبر = ۰</summary>
        private static long ReadNumber(Control box)
        {
            long value;
            return long.TryParse(LatinDigits(box.Text.Trim()).Replace(",", ""), out value) ? value : 0L;
        }

        /// <summary>۱,۳,۹۰: خواندن تاریخ یکدست عمومی-اختیاری از کادر</summary>
        private static DateTime? ReadDate(ObvaVo.Windows.Forms.MaskedTextBox box)
        {
            if (box.Text.Count(char.IsDigit) < 8) return null;   // تاریخ ناقص یا خالی
            clsDateInput.SyncHrr(box);
            return box.English_Date;
        }

        /// <summary>۱,۳,۹۰: نمایش تاریخ؛ تاریخ خالی یا قدیمی‌تر از ۱۹۰۰ کادر را خالی می‌گذارد</summary>
        private static void ShowDate(ObvaVo.Windows.Forms.MaskedTextBox box, DateTime? date)
        {
            if (date.HasValue && date.Value.Year > 1900) clsDateInput.SetDate(box, date.Value);
            else box.Text = "";
        }

        /// <summary>کلید Enter در گرید: رفتن به حالت اصلاح (۱,۳)</summary>
        private void radGridView1_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
                radGridView1_CellDoubleClick(sender, null);
        }

        /// <summary>
        /// Works from any control because BuildModernLayout turns on KeyPreview.
        /// </summary>
        private void frmStore_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2) btnSaveJaltelin_Click(sender, null);
        }

        /// <summary>
        /// Checks, in order, invoices, serial records, customers, accounts and installers that
        /// refer to the store, and reports the first one found. After confirmation it deletes the
        /// store's users and then the store inside Db.Save, and finally resets the form.
        /// </summary>
        private void btnDeleteJaltelin_Click(object sender, EventArgs e)
        {
            if (TblStoreBeforeEdit == null) return;
            // فروشگاه پیش‌فرض قابل حذف نیست (۱٫۱)
            if (TblStoreBeforeEdit.StoreID == 1)
            {
                AppMessageBox.Show("این نام  قابل حذف نمیباشد.", "حذف کد رزرو شده", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            try
            {
                string title = "حذف " + Noun;
                // موجودیت‌های وابسته را از قبل بررسی می‌کنیم تا خطای پایگاه داده به جای پیام منطقی نمایش داده نشود.
                var referencing = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(wh => wh.StoreID == TblStoreBeforeEdit.StoreID).FirstOrDefault();
                if (referencing != null)
                {
                    AppMessageBox.Show("این " + Noun + " در دفاتر (خرید و فروش) وجود دارد و امکان حذف آن وجود ندارد.\nبه جای حذف، وضعیت آن را «غیرفعال» کنید.", title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                var serialMain = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.Where(wh => wh.StoreID == TblStoreBeforeEdit.StoreID).FirstOrDefault();
                if (serialMain != null)
                {
                    AppMessageBox.Show("این " + Noun + " در دفاتر (سریال) وجود دارد و امکان حذف آن وجود ندارد.\nبه جای حذف، وضعیت آن را «غیرفعال» کنید.", title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                var customer = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(wh => wh.StoreID == TblStoreBeforeEdit.StoreID).FirstOrDefault();
                if (customer != null)
                {
                    AppMessageBox.Show("حساب اشخاص مرتبط با این " + Noun + " پیدا شد و امکان حذف آن وجود ندارد.", title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                var account = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts.Where(wh => wh.StoreID == TblStoreBeforeEdit.StoreID).FirstOrDefault();
                if (account != null)
                {
                    AppMessageBox.Show("این " + Noun + " در دفاتر (دریافت پرداخت) وجود دارد و امکان حذف آن وجود ندارد.\nبه جای حذف، وضعیت آن را «غیرفعال» کنید.", title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                var installer = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInstallers.Where(wh => wh.StoreID == TblStoreBeforeEdit.StoreID).FirstOrDefault();
                if (installer != null)
                {
                    AppMessageBox.Show("نصاب مرتبط به این " + Noun + " پیدا شد و امکان حذف آن وجود ندارد.", title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // The confirmation defaults to No (Button2), so pressing Enter by accident keeps
                // the store.
                if (AppMessageBox.Show("آیا  " + this.txtstoreName.Text + " از سیستم حذف شود؟ ", "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.No) return;
                // نسخه ۱٫۳.۹۱: ابتدا کاربران این دفتر، سپس خود دفتر
                if (!Db.Save(() =>
            {
                TblStoreBeforeEdit = Db.Refetch(TblStoreBeforeEdit);
                // ToList loads the matching users before any of them is deleted from the same
                // table.
                foreach (TblUser u in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers.Where(wh => wh.StoreID == TblStoreBeforeEdit.StoreID).ToList())
                {
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers.DeleteOnSubmit(u);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.DeleteOnSubmit(TblStoreBeforeEdit);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            }))
                {
                    // The delete failed. The edited row is refreshed, and the form stays on this
                    // store.
                    TblStoreBeforeEdit = Db.Refetch(TblStoreBeforeEdit);
                    return;
                }
                btnCancelJaltelin_Click(sender, null);
            }
            catch (Exception exc)
            {
                // Any exception thrown by the reference queries is shown as a plain message.
                AppMessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Runs when focus leaves the code box. If the code belongs to a different store, the user
        /// can switch to editing that store. Answering No cancels validation, which keeps focus in
        /// the code box.
        /// </summary>
        private void txtstoreCod_Validating(object sender, CancelEventArgs e)
        {
            // Nothing is checked while the code box is still the active control.
            if (this.ActiveControl.Equals(sender)) return;
            int storeCod;
            if (!int.TryParse(LatinDigits(txtstoreCod.Text.Trim()), out storeCod)) return;
            clsStore cls = new clsStore();
            TblStore TblStore = cls.StoreProperty(storeCod);
            if (TblStore == null) return;

            // رکورد موجود همین پنجره است یا خودِ همین دفتر (ویرایش مجدداً ذخیره/حذف شود) — پیام تکراری لازم نیست.
            if (TblStoreBeforeEdit == null || TblStoreBeforeEdit.StoreID != TblStore.StoreID)
            {
                if (AppMessageBox.Show(String.Format("کد {0} قبلا به نام {1} تعریف شده است آیا آن را اصلاح میکنید؟", txtstoreCod.Text, TblStore.StoreName), "کد تکراری", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // Accepting switches the form to edit that existing store.
                    TblStoreBeforeEdit = TblStore;
                    StorePropertyShow();
                    txtstoreCod.Focus();
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Fills every field from TblStoreBeforeEdit, which callers must set first. Invoice numbers
        /// of 0 show as empty, and ReadNumber turns empty back into 0 on save.
        /// </summary>
        private void StorePropertyShow()
        {

            this.btnDeleteJaltelin.Enabled = true;
            this.Tag = "edit";
            this.txtstoreCod.Text = TblStoreBeforeEdit.StoreCod.ToString();
            this.txtstoreName.Text = TblStoreBeforeEdit.StoreName;
            ShowDate(mskStartDate, TblStoreBeforeEdit.StoreStartDate);
            ShowDate(mskEndDate, TblStoreBeforeEdit.StoreEndDate);
            // Active maps to index 0 and inactive to index 1, the reverse of the test used in
            // save.
            this.cmbsex.SelectedIndex = TblStoreBeforeEdit.IsActive ? 0 : 1;
            this.txtDescription.Text = TblStoreBeforeEdit.Description;
            this.txtTel.Text = TblStoreBeforeEdit.Tel;
            this.txtAddress.Text = TblStoreBeforeEdit.Address;
            this.txtFactorFrom.Text = TblStoreBeforeEdit.FactorFrom == 0 ? "" : TblStoreBeforeEdit.FactorFrom.ToString();
            this.txtFactorTo.Text = TblStoreBeforeEdit.FactorTo == 0 ? "" : TblStoreBeforeEdit.FactorTo.ToString();
            SelectCity(TblStoreBeforeEdit.CityID);
            SetHeaderEditMode(true, TblStoreBeforeEdit.StoreName);
        }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The province combo lists only rows whose CityCode ends in "00000", with fillingCities
        /// raised while its data source is assigned. The city combo gets its members here, but its
        /// data source is filled later by SelectCity when the cancel handler runs.
        /// </summary>
        private void frmStore_Load(object sender, EventArgs e)
        {
            tblCities = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCities.ToList();
            fillingCities = true;
            this.cmbOstanName.DisplayMember = "OstanName";
            this.cmbOstanName.ValueMember = "CityID";
            this.cmbOstanName.DataSource = tblCities.Where(os => os.CityCode.ToString().EndsWith("00000")).OrderBy(od => od.OstanName).ToList();
            this.cmbCityName.DisplayMember = "CityName";
            this.cmbCityName.ValueMember = "CityID";
            fillingCities = false;
            this.btnCancelJaltelin_Click(sender, null);
        }

        /// <summary>
        /// Needs allStores loaded, which the cancel handler does just before calling this. Returns
        /// the city of the store whose ID is clsPublic.StoreId when that city exists in tblCities,
        /// and city ID 3 otherwise.
        /// </summary>
        private int DefaultCityID()
        {
            var current = allStores.FirstOrDefault(s => s.StoreID == clsPublic.StoreId);
            if (current != null && tblCities.Any(c => c.CityID == current.CityID))
                return current.CityID;
            return 3;
        }

        /// <summary>
        /// Selects the province row that shares the city's OstanCode, with fillingCities raised so
        /// the city list is built only once. It then fills the cities for that province and selects
        /// the city. An unknown ID leaves both combos unchanged.
        /// </summary>
        private void SelectCity(int cityID)
        {
            TblCity city = tblCities.FirstOrDefault(c => c.CityID == cityID);
            if (city == null) return;
            TblCity ostan = tblCities.FirstOrDefault(c => c.OstanCode == city.OstanCode && c.CityCode.ToString().EndsWith("00000"));
            fillingCities = true;
            if (ostan != null) cmbOstanName.SelectedValue = ostan.CityID;
            fillingCities = false;
            FillCities(city.OstanCode);
            cmbCityName.SelectedValue = cityID;
        }

        /// <summary>
        /// Every row with the given OstanCode is listed by name, including the province row itself,
        /// since it shares the code.
        /// </summary>
        private void FillCities(string ostanCode)
        {
            cmbCityName.DataSource = tblCities
                .Where(c => c.OstanCode == ostanCode)
                .OrderBy(od => od.CityName).ToList();
        }

        /// <summary>
        /// The province's SelectedValue is its CityID. That ID is resolved back to the row's
        /// OstanCode to refill the city list.
        /// </summary>
        private void cmbOstanName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (fillingCities || cmbOstanName.SelectedValue == null) return;
            int ostanID;
            if (!int.TryParse(cmbOstanName.SelectedValue.ToString(), out ostanID)) return;
            TblCity ostan = tblCities.FirstOrDefault(c => c.CityID == ostanID);
            if (ostan != null) FillCities(ostan.OstanCode);
        }

        /// <summary>
        /// Disposes the designer component container before the base form's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout. BuildModernLayout later moves most of these controls into
        /// new panels and restyles them, so many positions and sizes set here are overwritten.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.Data.SortDescriptor sortDescriptor1 = new Telerik.WinControls.Data.SortDescriptor();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmStore));
            this.panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.cmbCityName = new ObvaVo.Windows.Forms.ComboBox();
            this.cmbOstanName = new ObvaVo.Windows.Forms.ComboBox();
            this.txtFactorTo = new ObvaVo.Windows.Forms.TextBox();
            this.txtFactorFrom = new ObvaVo.Windows.Forms.TextBox();
            this.mskEndDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.mskStartDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.cmbsex = new ObvaVo.Windows.Forms.ComboBox();
            this.label9 = new ObvaVo.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.panel2 = new System.Windows.Forms.Panel();
            this.txtAddress = new ObvaVo.Windows.Forms.TextBox();
            this.txtDescription = new ObvaVo.Windows.Forms.TextBox();
            this.txtstoreCod = new ObvaVo.Windows.Forms.TextBox();
            this.txtTel = new ObvaVo.Windows.Forms.TextBox();
            this.lblStoreCode = new ObvaVo.Windows.Forms.Label();
            this.lblFactorTo = new ObvaVo.Windows.Forms.Label();
            this.txtstoreName = new ObvaVo.Windows.Forms.TextBox();
            this.lblfactorFrom = new ObvaVo.Windows.Forms.Label();
            this.label7 = new ObvaVo.Windows.Forms.Label();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.label5 = new ObvaVo.Windows.Forms.Label();
            this.label4 = new ObvaVo.Windows.Forms.Label();
            this.label8 = new ObvaVo.Windows.Forms.Label();
            this.lblStoreName = new ObvaVo.Windows.Forms.Label();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnDeleteJaltelin = new System.Windows.Forms.Panel();
            this.btnDeleteJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnCancelJaltelin = new System.Windows.Forms.Panel();
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody3.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).BeginInit();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnDeleteJaltelin.SuspendLayout();
            this.pnlbtnCancelJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeaderFooterBody3
            // 
            this.panelHeaderFooterBody3.BackColor = System.Drawing.Color.Transparent;
            this.panelHeaderFooterBody3.BodyBackColor = System.Drawing.Color.Transparent;
            this.panelHeaderFooterBody3.Controls.Add(this.label2);
            this.panelHeaderFooterBody3.Controls.Add(this.label1);
            this.panelHeaderFooterBody3.Controls.Add(this.cmbCityName);
            this.panelHeaderFooterBody3.Controls.Add(this.cmbOstanName);
            this.panelHeaderFooterBody3.Controls.Add(this.txtFactorTo);
            this.panelHeaderFooterBody3.Controls.Add(this.txtFactorFrom);
            this.panelHeaderFooterBody3.Controls.Add(this.mskEndDate);
            this.panelHeaderFooterBody3.Controls.Add(this.mskStartDate);
            this.panelHeaderFooterBody3.Controls.Add(this.cmbsex);
            this.panelHeaderFooterBody3.Controls.Add(this.label9);
            this.panelHeaderFooterBody3.Controls.Add(this.panel1);
            this.panelHeaderFooterBody3.Controls.Add(this.txtAddress);
            this.panelHeaderFooterBody3.Controls.Add(this.txtDescription);
            this.panelHeaderFooterBody3.Controls.Add(this.txtstoreCod);
            this.panelHeaderFooterBody3.Controls.Add(this.txtTel);
            this.panelHeaderFooterBody3.Controls.Add(this.lblStoreCode);
            this.panelHeaderFooterBody3.Controls.Add(this.lblFactorTo);
            this.panelHeaderFooterBody3.Controls.Add(this.txtstoreName);
            this.panelHeaderFooterBody3.Controls.Add(this.lblfactorFrom);
            this.panelHeaderFooterBody3.Controls.Add(this.label7);
            this.panelHeaderFooterBody3.Controls.Add(this.label3);
            this.panelHeaderFooterBody3.Controls.Add(this.label5);
            this.panelHeaderFooterBody3.Controls.Add(this.label4);
            this.panelHeaderFooterBody3.Controls.Add(this.label8);
            this.panelHeaderFooterBody3.Controls.Add(this.lblStoreName);
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 49);
            this.panelHeaderFooterBody3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(881, 497);
            this.panelHeaderFooterBody3.TabIndex = 0;
            this.panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Body;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(648, 191);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(46, 23);
            this.label2.TabIndex = 14;
            this.label2.Text = "شهر :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.UseCompatibleTextRendering = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(820, 191);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(55, 23);
            this.label1.TabIndex = 14;
            this.label1.Text = "استان :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.UseCompatibleTextRendering = true;
            // 
            // cmbCityName
            // 
            this.cmbCityName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCityName.FormattingEnabled = true;
            this.cmbCityName.Location = new System.Drawing.Point(527, 221);
            this.cmbCityName.Name = "cmbCityName";
            this.cmbCityName.Size = new System.Drawing.Size(173, 28);
            this.cmbCityName.TabIndex = 5;
            // 
            // cmbOstanName
            // 
            this.cmbOstanName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOstanName.FormattingEnabled = true;
            this.cmbOstanName.Location = new System.Drawing.Point(706, 221);
            this.cmbOstanName.Name = "cmbOstanName";
            this.cmbOstanName.Size = new System.Drawing.Size(169, 28);
            this.cmbOstanName.TabIndex = 4;
            this.cmbOstanName.SelectedIndexChanged += new System.EventHandler(this.cmbOstanName_SelectedIndexChanged);
            // 
            // txtFactorTo
            // 
            this.txtFactorTo.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFactorTo.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFactorTo.DisableCopyAndPaste = false;
            this.txtFactorTo.DisablePasteString = true;
            this.txtFactorTo.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtFactorTo.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Number;
            this.txtFactorTo.Is_Require = false;
            this.txtFactorTo.Location = new System.Drawing.Point(530, 292);
            this.txtFactorTo.Name = "txtFactorTo";
            this.txtFactorTo.NullableText = "0";
            this.txtFactorTo.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtFactorTo.Size = new System.Drawing.Size(70, 27);
            this.txtFactorTo.TabIndex = 10;
            this.txtFactorTo.Text = "0";
            // 
            // txtFactorFrom
            // 
            this.txtFactorFrom.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFactorFrom.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFactorFrom.DisableCopyAndPaste = false;
            this.txtFactorFrom.DisablePasteString = true;
            this.txtFactorFrom.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtFactorFrom.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Number;
            this.txtFactorFrom.Is_Require = false;
            this.txtFactorFrom.Location = new System.Drawing.Point(604, 292);
            this.txtFactorFrom.Name = "txtFactorFrom";
            this.txtFactorFrom.NullableText = "0";
            this.txtFactorFrom.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtFactorFrom.Size = new System.Drawing.Size(70, 27);
            this.txtFactorFrom.TabIndex = 9;
            this.txtFactorFrom.Text = "0";
            // 
            // mskEndDate
            // 
            this.mskEndDate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskEndDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskEndDate.English_Date = new System.DateTime(((long)(0)));
            this.mskEndDate.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.mskEndDate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskEndDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskEndDate.Location = new System.Drawing.Point(679, 292);
            this.mskEndDate.Masked = ObvaVo.Windows.Forms.Mask.Date;
            this.mskEndDate.Name = "mskEndDate";
            this.mskEndDate.Persian_Date = null;
            this.mskEndDate.Size = new System.Drawing.Size(96, 26);
            this.mskEndDate.TabIndex = 8;
            // 
            // mskStartDate
            // 
            this.mskStartDate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskStartDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskStartDate.English_Date = new System.DateTime(((long)(0)));
            this.mskStartDate.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.mskStartDate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskStartDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskStartDate.Location = new System.Drawing.Point(779, 292);
            this.mskStartDate.Masked = ObvaVo.Windows.Forms.Mask.Date;
            this.mskStartDate.Name = "mskStartDate";
            this.mskStartDate.Persian_Date = null;
            this.mskStartDate.Size = new System.Drawing.Size(96, 26);
            this.mskStartDate.TabIndex = 7;
            // 
            // cmbsex
            // 
            this.cmbsex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbsex.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.cmbsex.FormattingEnabled = true;
            this.cmbsex.Items.AddRange(new object[] {
            "فعال",
            "غیر فعال"});
            this.cmbsex.Location = new System.Drawing.Point(527, 36);
            this.cmbsex.Name = "cmbsex";
            this.cmbsex.Size = new System.Drawing.Size(186, 26);
            this.cmbsex.TabIndex = 1;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Location = new System.Drawing.Point(599, 6);
            this.label9.Name = "label9";
            this.label9.Opacity = 0;
            this.label9.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label9.Size = new System.Drawing.Size(112, 23);
            this.label9.TabIndex = 11;
            this.label9.Text = "وضعیت عملکرد :";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label9.UseCompatibleTextRendering = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radGridView1);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.ForeColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(523, 497);
            this.panel1.TabIndex = 9;
            // 
            // radGridView1
            // 
            this.radGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radGridView1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.radGridView1.Location = new System.Drawing.Point(0, 35);
            this.radGridView1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // 
            // 
            this.radGridView1.MasterTemplate.AllowAddNewRow = false;
            this.radGridView1.MasterTemplate.AllowDeleteRow = false;
            this.radGridView1.MasterTemplate.AllowDragToGroup = false;
            this.radGridView1.MasterTemplate.AllowEditRow = false;
            this.radGridView1.MasterTemplate.AutoGenerateColumns = false;
            this.radGridView1.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.FieldName = "storeCod";
            gridViewTextBoxColumn1.HeaderText = "کد دفتر فروش";
            gridViewTextBoxColumn1.Name = "clmStoreCod";
            gridViewTextBoxColumn1.Width = 112;
            gridViewTextBoxColumn2.FieldName = "StoreName";
            gridViewTextBoxColumn2.HeaderText = "نام دفتر فروش";
            gridViewTextBoxColumn2.Name = "clmStoreName";
            gridViewTextBoxColumn2.Width = 262;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.FieldName = "StoreID";
            gridViewTextBoxColumn3.HeaderText = "StoreID";
            gridViewTextBoxColumn3.IsVisible = false;
            gridViewTextBoxColumn3.Name = "clmStoreID";
            gridViewTextBoxColumn3.VisibleInColumnChooser = false;
            gridViewTextBoxColumn4.FieldName = "Tel";
            gridViewTextBoxColumn4.HeaderText = "تلفن";
            gridViewTextBoxColumn4.Name = "clmTel";
            gridViewTextBoxColumn4.Width = 131;
            this.radGridView1.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2,
            gridViewTextBoxColumn3,
            gridViewTextBoxColumn4});
            this.radGridView1.MasterTemplate.EnableGrouping = false;
            sortDescriptor1.PropertyName = "clmFactoryName";
            this.radGridView1.MasterTemplate.SortDescriptors.AddRange(new Telerik.WinControls.Data.SortDescriptor[] {
            sortDescriptor1});
            this.radGridView1.Name = "radGridView1";
            this.radGridView1.Size = new System.Drawing.Size(523, 462);
            this.radGridView1.TabIndex = 1;
            this.radGridView1.Text = "radGridView1";
            this.radGridView1.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.radGridView1_CellDoubleClick);
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(523, 35);
            this.panel2.TabIndex = 1;
            // 
            // txtAddress
            // 
            this.txtAddress.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtAddress.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtAddress.DisableCopyAndPaste = false;
            this.txtAddress.DisablePasteString = false;
            this.txtAddress.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtAddress.ForeColor = System.Drawing.Color.Black;
            this.txtAddress.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtAddress.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtAddress.Is_Require = false;
            this.txtAddress.Location = new System.Drawing.Point(527, 357);
            this.txtAddress.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtAddress.Multiline = true;
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.NullableText = "";
            this.txtAddress.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtAddress.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtAddress.Size = new System.Drawing.Size(348, 41);
            this.txtAddress.TabIndex = 11;
            // 
            // txtDescription
            // 
            this.txtDescription.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtDescription.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtDescription.DisableCopyAndPaste = false;
            this.txtDescription.DisablePasteString = false;
            this.txtDescription.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtDescription.ForeColor = System.Drawing.Color.Black;
            this.txtDescription.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtDescription.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtDescription.Is_Require = false;
            this.txtDescription.Location = new System.Drawing.Point(527, 432);
            this.txtDescription.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.NullableText = "";
            this.txtDescription.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDescription.Size = new System.Drawing.Size(348, 49);
            this.txtDescription.TabIndex = 12;
            // 
            // txtstoreCod
            // 
            this.txtstoreCod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtstoreCod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtstoreCod.DisableCopyAndPaste = false;
            this.txtstoreCod.DisablePasteString = false;
            this.txtstoreCod.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtstoreCod.ForeColor = System.Drawing.Color.Black;
            this.txtstoreCod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtstoreCod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtstoreCod.Is_Require = false;
            this.txtstoreCod.Location = new System.Drawing.Point(719, 35);
            this.txtstoreCod.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtstoreCod.Name = "txtstoreCod";
            this.txtstoreCod.NullableText = "";
            this.txtstoreCod.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtstoreCod.Size = new System.Drawing.Size(151, 26);
            this.txtstoreCod.TabIndex = 0;
            this.txtstoreCod.Validating += new System.ComponentModel.CancelEventHandler(this.txtstoreCod_Validating);
            // 
            // txtTel
            // 
            this.txtTel.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtTel.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtTel.DisableCopyAndPaste = false;
            this.txtTel.DisablePasteString = false;
            this.txtTel.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtTel.ForeColor = System.Drawing.Color.Black;
            this.txtTel.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtTel.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtTel.Is_Require = false;
            this.txtTel.Location = new System.Drawing.Point(527, 157);
            this.txtTel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtTel.Name = "txtTel";
            this.txtTel.NullableText = "";
            this.txtTel.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtTel.Size = new System.Drawing.Size(348, 26);
            this.txtTel.TabIndex = 3;
            // 
            // lblStoreCode
            // 
            this.lblStoreCode.AutoSize = true;
            this.lblStoreCode.BackColor = System.Drawing.Color.Transparent;
            this.lblStoreCode.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblStoreCode.ForeColor = System.Drawing.Color.Black;
            this.lblStoreCode.Location = new System.Drawing.Point(765, 6);
            this.lblStoreCode.Name = "lblStoreCode";
            this.lblStoreCode.Opacity = 0;
            this.lblStoreCode.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblStoreCode.Size = new System.Drawing.Size(105, 23);
            this.lblStoreCode.TabIndex = 5;
            this.lblStoreCode.Text = "کد دفتر فروش :";
            this.lblStoreCode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblStoreCode.UseCompatibleTextRendering = true;
            // 
            // lblFactorTo
            // 
            this.lblFactorTo.AutoSize = true;
            this.lblFactorTo.BackColor = System.Drawing.Color.Transparent;
            this.lblFactorTo.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblFactorTo.ForeColor = System.Drawing.Color.Black;
            this.lblFactorTo.Location = new System.Drawing.Point(533, 262);
            this.lblFactorTo.Name = "lblFactorTo";
            this.lblFactorTo.Opacity = 0;
            this.lblFactorTo.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblFactorTo.Size = new System.Drawing.Size(66, 23);
            this.lblFactorTo.TabIndex = 1;
            this.lblFactorTo.Text = "تا فاکتور :";
            this.lblFactorTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblFactorTo.UseCompatibleTextRendering = true;
            // 
            // txtstoreName
            // 
            this.txtstoreName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtstoreName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtstoreName.DisableCopyAndPaste = false;
            this.txtstoreName.DisablePasteString = false;
            this.txtstoreName.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtstoreName.ForeColor = System.Drawing.Color.Black;
            this.txtstoreName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtstoreName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtstoreName.Is_Require = false;
            this.txtstoreName.Location = new System.Drawing.Point(527, 96);
            this.txtstoreName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtstoreName.Name = "txtstoreName";
            this.txtstoreName.NullableText = "";
            this.txtstoreName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtstoreName.Size = new System.Drawing.Size(348, 26);
            this.txtstoreName.TabIndex = 2;
            // 
            // lblfactorFrom
            // 
            this.lblfactorFrom.AutoSize = true;
            this.lblfactorFrom.BackColor = System.Drawing.Color.Transparent;
            this.lblfactorFrom.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblfactorFrom.ForeColor = System.Drawing.Color.Black;
            this.lblfactorFrom.Location = new System.Drawing.Point(605, 262);
            this.lblfactorFrom.Name = "lblfactorFrom";
            this.lblfactorFrom.Opacity = 0;
            this.lblfactorFrom.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblfactorFrom.Size = new System.Drawing.Size(66, 23);
            this.lblfactorFrom.TabIndex = 1;
            this.lblfactorFrom.Text = "از فاکتور :";
            this.lblfactorFrom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblfactorFrom.UseCompatibleTextRendering = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Location = new System.Drawing.Point(697, 262);
            this.label7.Name = "label7";
            this.label7.Opacity = 0;
            this.label7.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label7.Size = new System.Drawing.Size(78, 23);
            this.label7.TabIndex = 1;
            this.label7.Text = "تاریخ پایان :";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label7.UseCompatibleTextRendering = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(782, 262);
            this.label3.Name = "label3";
            this.label3.Opacity = 0;
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(88, 23);
            this.label3.TabIndex = 1;
            this.label3.Text = "تاریخ شروع :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label3.UseCompatibleTextRendering = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(819, 328);
            this.label5.Name = "label5";
            this.label5.Opacity = 0;
            this.label5.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label5.Size = new System.Drawing.Size(51, 23);
            this.label5.TabIndex = 1;
            this.label5.Text = "آدرس :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label5.UseCompatibleTextRendering = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(830, 127);
            this.label4.Name = "label4";
            this.label4.Opacity = 0;
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label4.Size = new System.Drawing.Size(45, 23);
            this.label4.TabIndex = 3;
            this.label4.Text = "تلفن :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label4.UseCompatibleTextRendering = true;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Location = new System.Drawing.Point(798, 403);
            this.label8.Name = "label8";
            this.label8.Opacity = 0;
            this.label8.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label8.Size = new System.Drawing.Size(72, 23);
            this.label8.TabIndex = 1;
            this.label8.Text = "توضیحات :";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label8.UseCompatibleTextRendering = true;
            // 
            // lblStoreName
            // 
            this.lblStoreName.AutoSize = true;
            this.lblStoreName.BackColor = System.Drawing.Color.Transparent;
            this.lblStoreName.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblStoreName.ForeColor = System.Drawing.Color.Black;
            this.lblStoreName.Location = new System.Drawing.Point(765, 67);
            this.lblStoreName.Name = "lblStoreName";
            this.lblStoreName.Opacity = 0;
            this.lblStoreName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblStoreName.Size = new System.Drawing.Size(107, 23);
            this.lblStoreName.TabIndex = 0;
            this.lblStoreName.Text = "نام دفتر فروش :";
            this.lblStoreName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblStoreName.UseCompatibleTextRendering = true;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 6;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 171F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnDeleteJaltelin, 2, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnCancelJaltelin, 3, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 4, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 546);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(881, 47);
            this.tblLayoutJaltelin.TabIndex = 1;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(529, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(165, 39);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
            // 
            // btnSaveJaltelin
            // 
            this.btnSaveJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSaveJaltelin.FlatAppearance.BorderSize = 0;
            this.btnSaveJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Image = global::BellaVan.Properties.Resources.checks;
            this.btnSaveJaltelin.Image_On_Focuse = null;
            this.btnSaveJaltelin.Image_On_Lost_Focuse = null;
            this.btnSaveJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(165, 39);
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Text = "ذخیره  (F2)\r\n";
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseCompatibleTextRendering = true;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Click += new System.EventHandler(this.btnSaveJaltelin_Click);
            // 
            // pnlbtnDeleteJaltelin
            // 
            this.pnlbtnDeleteJaltelin.Controls.Add(this.btnDeleteJaltelin);
            this.pnlbtnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnDeleteJaltelin.Location = new System.Drawing.Point(415, 4);
            this.pnlbtnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnDeleteJaltelin.Name = "pnlbtnDeleteJaltelin";
            this.pnlbtnDeleteJaltelin.Size = new System.Drawing.Size(108, 39);
            this.pnlbtnDeleteJaltelin.TabIndex = 0;
            // 
            // btnDeleteJaltelin
            // 
            this.btnDeleteJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnDeleteJaltelin.Enabled = false;
            this.btnDeleteJaltelin.FlatAppearance.BorderSize = 0;
            this.btnDeleteJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnDeleteJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Image = global::BellaVan.Properties.Resources.delete2;
            this.btnDeleteJaltelin.Image_On_Focuse = null;
            this.btnDeleteJaltelin.Image_On_Lost_Focuse = null;
            this.btnDeleteJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnDeleteJaltelin.Name = "btnDeleteJaltelin";
            this.btnDeleteJaltelin.Size = new System.Drawing.Size(108, 39);
            this.btnDeleteJaltelin.TabIndex = 0;
            this.btnDeleteJaltelin.Text = "حذف";
            this.btnDeleteJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDeleteJaltelin.UseCompatibleTextRendering = true;
            this.btnDeleteJaltelin.UseVisualStyleBackColor = true;
            this.btnDeleteJaltelin.Click += new System.EventHandler(this.btnDeleteJaltelin_Click);
            // 
            // pnlbtnCancelJaltelin
            // 
            this.pnlbtnCancelJaltelin.Controls.Add(this.btnCancelJaltelin);
            this.pnlbtnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(301, 4);
            this.pnlbtnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.Size = new System.Drawing.Size(108, 39);
            this.pnlbtnCancelJaltelin.TabIndex = 0;
            // 
            // btnCancelJaltelin
            // 
            this.btnCancelJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.CausesValidation = false;
            this.btnCancelJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancelJaltelin.FlatAppearance.BorderSize = 0;
            this.btnCancelJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnCancelJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Image = global::BellaVan.Properties.Resources.redo1;
            this.btnCancelJaltelin.Image_On_Focuse = null;
            this.btnCancelJaltelin.Image_On_Lost_Focuse = null;
            this.btnCancelJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.Size = new System.Drawing.Size(108, 39);
            this.btnCancelJaltelin.TabIndex = 0;
            this.btnCancelJaltelin.Text = "منصرف";
            this.btnCancelJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancelJaltelin.UseVisualStyleBackColor = true;
            this.btnCancelJaltelin.Click += new System.EventHandler(this.btnCancelJaltelin_Click);
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(187, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(108, 39);
            this.pnlbtnExitJaltelin.TabIndex = 0;
            // 
            // btnExitJaltelin
            // 
            this.btnExitJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.CausesValidation = false;
            this.btnExitJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnExitJaltelin.FlatAppearance.BorderSize = 0;
            this.btnExitJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExitJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnExitJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Image = ((System.Drawing.Image)(resources.GetObject("btnExitJaltelin.Image")));
            this.btnExitJaltelin.Image_On_Focuse = null;
            this.btnExitJaltelin.Image_On_Lost_Focuse = null;
            this.btnExitJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.Size = new System.Drawing.Size(108, 39);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            this.btnExitJaltelin.Click += new System.EventHandler(this.btnExitJaltelin_Click);
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(881, 49);
            this.panelHeaderFooterBody1.TabIndex = 2;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 0;
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(881, 49);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "مدیریت دفتر فروش ";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // frmStore
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(881, 593);
            this.Controls.Add(this.panelHeaderFooterBody3);
            this.Controls.Add(this.tblLayoutJaltelin);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Name = "frmStore";
            this.Text = "مدیریت دفتر فروش ";
            this.Load += new System.EventHandler(this.frmStore_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmStore_KeyDown);
            this.panelHeaderFooterBody3.ResumeLayout(false);
            this.panelHeaderFooterBody3.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).EndInit();
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnDeleteJaltelin.ResumeLayout(false);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Builds the header, the footer, the edit cards and the list panel, and moves the designer
        /// controls into them. It then clears the form's controls and adds the three new top-level
        /// panels.
        /// </summary>
        private void BuildModernLayout()
        {
            this.SuspendLayout();
            BackColor = FormStyler.PageBack;
            Font = new Font("Tahoma", 9.75f);
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.CloseFormWithEsc = true;
            this.KeyPreview = true;
            ClientSize = new Size(1080, 740);
            MinimumSize = new Size(900, 560);
            // Shrinks the window to fit the primary screen's working area, so on a short screen
            // the 740-pixel client height is reduced.
            var wa = Screen.PrimaryScreen.WorkingArea;
            Size = new Size(Math.Min(Width, wa.Width), Math.Min(Height, wa.Height));
            StartPosition = FormStartPosition.CenterScreen;
            Text = PageTitle;

            // --- نوار بالا ---
            Panel pnlHeader = new Panel { Dock = DockStyle.Top, Height = 68, BackColor = Color.White };
            Panel pnlHeaderLine = new Panel { Dock = DockStyle.Bottom, Height = 1, BackColor = HairlineColor };
            pnlHeaderAccent = new Panel { Dock = DockStyle.Right, Width = 4, BackColor = DefinitionFormKit.Accent };
            lblHeaderIcon = new Label { Dock = DockStyle.Right, Width = 60, TextAlign = ContentAlignment.MiddleCenter, ImageAlign = ContentAlignment.MiddleCenter };
            Panel pnlHeaderText = new Panel { Dock = DockStyle.Fill, Padding = new Padding(16, 9, 0, 0) };
            lblSubTitle = new Label
            {
                Dock = DockStyle.Top, Height = 20, Font = new Font("Tahoma", 8.25f),
                ForeColor = MutedColor, RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleLeft,
                Text = (Pishkhan ? "دفاتر پیشخوان و کاربران هر کدام" : "شعبه‌ها و دفاتر فروش؛ هر دفتر کاربران و بازه شماره فاکتور خودش را دارد") +
                       "   •   برای اصلاح، روی ردیف دوبار کلیک کنید   •   F2 ذخیره   •   Esc عملیات و خروج"
            };
            lblTitr.Parent = pnlHeaderText;                 // از سرصفحهٔ طراحی‌کننده به سرصفحهٔ جدید می‌رود
            lblTitr.Dock = DockStyle.Top;
            lblTitr.Height = 30;
            lblTitr.Font = new Font("Tahoma", 12.75f, FontStyle.Bold);
            lblTitr.ForeColor = TitleColor;
            lblTitr.BackColor = Color.Transparent;
            lblTitr.TextAlign = ContentAlignment.MiddleLeft;
            lblTitr.Padding = Padding.Empty;
            pnlHeaderText.Controls.Add(lblSubTitle);
            pnlHeaderText.Controls.Add(lblTitr);
            pnlHeader.Controls.Add(pnlHeaderText);
            pnlHeader.Controls.Add(lblHeaderIcon);
            pnlHeader.Controls.Add(pnlHeaderAccent);
            pnlHeader.Controls.Add(pnlHeaderLine);

            // --- نوار دکمه‌ها ---
            Panel pnlNav = new Panel { Dock = DockStyle.Bottom, Height = 64, BackColor = Color.White };
            Panel pnlNavLine = new Panel { Dock = DockStyle.Top, Height = 1, BackColor = HairlineColor };
            tblLayoutJaltelin.Parent = pnlNav;             // از پایین فرم طراحی‌کننده به نوار دکمه‌ها می‌رود
            tblLayoutJaltelin.Dock = DockStyle.Fill;
            // Columns 0 and 5 take 50% each, which centres the four button columns; the save
            // column is wider than the other three.
            tblLayoutJaltelin.ColumnStyles[1].Width = 160F;
            tblLayoutJaltelin.ColumnStyles[2].Width = 124F;
            tblLayoutJaltelin.ColumnStyles[3].Width = 124F;
            tblLayoutJaltelin.ColumnStyles[4].Width = 124F;
            foreach (Panel wrap in new[] { pnlbtnSaveJaltelin, pnlbtnDeleteJaltelin, pnlbtnCancelJaltelin, pnlbtnExitJaltelin })
                wrap.Margin = new Padding(5, 11, 5, 11);
            pnlNav.Controls.Add(pnlNavLine);
            DefinitionFormKit.StyleFooter(btnSaveJaltelin, btnDeleteJaltelin, btnCancelJaltelin, btnExitJaltelin);
            foreach (var b in new[] { btnSaveJaltelin, btnDeleteJaltelin, btnCancelJaltelin, btnExitJaltelin })
                b.Font = new Font("Tahoma", 9.75f, FontStyle.Bold);
            btnCancelJaltelin.Text = "انصراف";

            // --- پنل ویرایش ---
            pnlEdit = new Panel { Dock = DockStyle.Right, Width = 462, BackColor = Color.Transparent };
            cardMain = new SettingsCard { Title = "مشخصات " + Noun, Location = new Point(10, 0), Size = new Size(CardWidth, 200), Font = new Font("Tahoma", 9.75f) };
            cardPeriod = new SettingsCard
            {
                Title = Pishkhan ? "دوره فعالیت" : "دوره فعالیت و شماره فاکتورها",
                Location = new Point(10, 10), Size = new Size(CardWidth, 200), Font = new Font("Tahoma", 9.75f)
            };
            cardAddress = new SettingsCard { Title = "نشانی و توضیحات", Location = new Point(10, 20), Size = new Size(CardWidth, 200), Font = new Font("Tahoma", 9.75f) };
            pnlEdit.Controls.Add(cardMain);
            pnlEdit.Controls.Add(cardPeriod);
            pnlEdit.Controls.Add(cardAddress);

            // جانمایی ردیف‌ها: برچسب بالا، شروع ۴۶، فاصلهٔ عمودی ۷۰
            Place(cardMain, lblStoreCode, "کد " + Noun + " :", txtstoreCod, x: 226, width: 198, row: 0);
            Place(cardMain, label9, "وضعیت :", cmbsex, x: 16, width: 198, row: 0);
            Place(cardMain, lblStoreName, "نام " + Noun + " :", txtstoreName, x: 16, width: 408, row: 1);
            Place(cardMain, label4, "تلفن :", txtTel, x: 226, width: 198, row: 2);
            Place(cardPeriod, label3, "تاریخ شروع فعالیت :", mskStartDate, x: 226, width: 198, row: 0);
            Place(cardPeriod, label7, "تاریخ پایان فعالیت :", mskEndDate, x: 16, width: 198, row: 0);
            Place(cardPeriod, lblfactorFrom, "شماره فاکتور از :", txtFactorFrom, x: 226, width: 198, row: 1);
            Place(cardPeriod, lblFactorTo, "شماره فاکتور تا :", txtFactorTo, x: 16, width: 198, row: 1);
            // نسخه ۱٫۳: در پیشخوان شماره فاکتور ندارد و خودِ کادرهای ذخیره نیز صفر دارند
            lblFactorTo.Visible = lblfactorFrom.Visible = txtFactorTo.Visible = txtFactorFrom.Visible = !Pishkhan;
            Place(cardAddress, label1, "استان :", cmbOstanName, x: 226, width: 198, row: 0);
            Place(cardAddress, label2, "شهر :", cmbCityName, x: 16, width: 198, row: 0);
            Place(cardAddress, label5, "آدرس :", txtAddress, x: 16, width: 408, row: 1);
            Place(cardAddress, label8, "توضیحات :", txtDescription, x: 16, width: 408, row: 2);
            txtAddress.Multiline = false;
            txtDescription.Multiline = true;                 // نسخه ۱٫۳: توضیحات ۲ سطر
            txtDescription.Height = 54;
            // حداکثر طول میدان‌ها
            txtstoreCod.MaxLength = 9;
            txtstoreName.MaxLength = 50;
            txtTel.MaxLength = 50;
            txtAddress.MaxLength = 50;
            txtDescription.MaxLength = 250;
            txtFactorFrom.MaxLength = txtFactorTo.MaxLength = 18;
            cmbsex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // Replaces the text of the inactive item; the index-based mapping to IsActive is
            // unchanged.
            cmbsex.Items[1] = "غیرفعال";

            // ترتیب تب‌استاپ رشته‌وار از بالا به پایین
            int order = 0;
            foreach (var c in new Control[] { txtstoreCod, cmbsex, txtstoreName, txtTel })
                c.TabIndex = order++;
            order = 0;
            foreach (var c in new Control[] { mskStartDate, mskEndDate, txtFactorFrom, txtFactorTo })
                c.TabIndex = order++;
            order = 0;
            foreach (var c in new Control[] { cmbOstanName, cmbCityName, txtAddress, txtDescription })
                c.TabIndex = order++;
            cardMain.TabIndex = 0;
            cardPeriod.TabIndex = 1;
            cardAddress.TabIndex = 2;
            // تاریخ شروع / پایان اختیاری است (خالی = بدون بازه محدود)
            clsDateInput.MarkOptional(mskStartDate, DateRole.Operation);
            clsDateInput.MarkOptional(mskEndDate, DateRole.Operation);

            // --- پنل فهرست دفاتر ---
            pnlList = new Panel { Dock = DockStyle.Fill, Padding = new Padding(0, 0, 10, 0), BackColor = Color.Transparent };
            // Holds the count label, the status filter and the search box above the grid.
            pnlToolbar = new Panel { Dock = DockStyle.Top, Height = ToolbarHeight, BackColor = Color.Transparent };
            txtSearch = new TextBox
            {
                Font = new Font("Tahoma", 9.75f), ForeColor = TitleColor,
                RightToLeft = RightToLeft.Yes, TabIndex = 0
            };
            cmbFilter = new ComboBox
            {
                Font = new Font("Tahoma", 9.75f), DropDownStyle = ComboBoxStyle.DropDownList,
                RightToLeft = RightToLeft.Yes, TabIndex = 1
            };
            cmbFilter.Items.AddRange(new object[] { "همه", "فقط فعال‌ها", "فقط غیرفعال‌ها" });
            cmbFilter.SelectedIndex = 0;
            // چیدمان کادرهای جست‌وجو در LayoutToolbar بر حسب عرض واقعی نوار
            lblCount = new Label { Bounds = new Rectangle(0, 8, 110, ToolbarFieldHeight), ForeColor = MutedColor, TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Tahoma", 9f) };
            pnlToolbar.Controls.Add(lblCount);
            pnlToolbar.Controls.Add(cmbFilter);
            pnlToolbar.Controls.Add(txtSearch);
            // کادر قاب‌دار برای جست‌وجو و فیلتر وضعیت
            FieldStyler.DecorateFramed(txtSearch, new Rectangle(256, 8, 300, ToolbarFieldHeight), ToolbarFieldHeight);
            FieldStyler.DecorateFramed(cmbFilter, new Rectangle(118, 8, 130, ToolbarFieldHeight), ToolbarFieldHeight);
            // Keeps the search box stretched to the toolbar's current width.
            pnlToolbar.Resize += (x, y) => LayoutToolbar();

            // Placeholder text can only be sent once the native handle exists. A TypeLoadException
            // is swallowed, leaving the box without placeholder text.
            txtSearch.HandleCreated += (x, y) => { try { SendMessage(txtSearch.Handle, 0x1501, (IntPtr)1, "جستجو در نام، کد، شهر یا تلفن..."); } catch (TypeLoadException) { } }; // no user32 under Mono: no cue text
            // Each keystroke or filter change re-filters the in-memory list; the database is not
            // queried.
            txtSearch.TextChanged += (x, y) => ApplyListFilter();
            cmbFilter.SelectedIndexChanged += (x, y) => ApplyListFilter();

            // قاب گرید (نازک، مرتب با اندازهٔ داخلی)
            Panel gridHost = new Panel { Dock = DockStyle.Fill, BackColor = Color.White, Padding = new Padding(1) };
            // The grid sits inside a one-pixel padding, and this painter draws the border in that
            // gap.
            gridHost.Paint += (s, pe) =>
            {
                using (var p = new Pen(Color.FromArgb(221, 225, 230)))
                    pe.Graphics.DrawRectangle(p, 0, 0, gridHost.Width - 1, gridHost.Height - 1);
            };
            // The grid moves from the designer panel into the framed host before StyleGrid adds
            // columns.
            radGridView1.Parent = gridHost;
            radGridView1.Dock = DockStyle.Fill;
            StyleGrid();

            pnlList.Controls.Add(gridHost);
            pnlList.Controls.Add(pnlToolbar);
            pnlList.TabIndex = 1;
            pnlEdit.TabIndex = 0;

            Panel content = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12, 12, 2, 12) };
            content.Controls.Add(pnlList);
            content.Controls.Add(pnlEdit);
            // Must come after all the moves above; it removes only the designer's top-level
            // panels, which are no longer needed.
            Controls.Clear();                               // حذف چیدمان طراحی‌کننده
            // Docking runs from the last added control back to the first, so the header and footer
            // are placed before the content panel fills the remaining space.
            Controls.Add(content);
            Controls.Add(pnlNav);
            Controls.Add(pnlHeader);

            SetHeaderEditMode(false, null);
            ResumeLayout(true);
            // Runs after ResumeLayout so the toolbar has its real width.
            LayoutToolbar();
        }

        /// <summary>جانمایی برچسب بالای میدان درون کارت</summary>
        private static void Place(SettingsCard card, Label caption, string text, Control field, int x, int width, int row)
        {
            int top = 46 + row * 70;
            caption.Parent = card;                          // طراحی‌کننده در پانل اصلی است؛ به کارت می‌رود
            caption.AutoSize = false;
            caption.Dock = DockStyle.None;
            caption.Text = text;
            caption.Font = new Font("Tahoma", 9f);
            caption.ForeColor = CaptionColor;
            caption.BackColor = Color.Transparent;
            caption.RightToLeft = RightToLeft.Yes;
            caption.TextAlign = ContentAlignment.MiddleLeft;
            caption.SetBounds(x, top, width, 20);

            field.Parent = card;                            // میدان متنی نیز از پانل اصلی به کارت منتقل می‌شود
            field.Dock = DockStyle.None;
            field.Font = new Font("Tahoma", 9.75f);
            field.ForeColor = TitleColor;
            field.SetBounds(x, top + 22, width, 27);
        }

        /// <summary>چیدمان نوار جست‌وجو بر حسب عرض واقعی (جست‌وجو گسترده و عمودمرکز)</summary>
        private void LayoutToolbar()
        {
            // Skips work before the search box exists or while the toolbar is under 300 pixels
            // wide.
            if (txtSearch == null || pnlToolbar.Width < 300) return;
            FieldStyler.SetFrame(cmbFilter, new Rectangle(118, 8, 130, ToolbarFieldHeight));
            // The search box stretches from x 256 to the right edge, so a 700-pixel toolbar gives
            // it a width of 444.
            FieldStyler.SetFrame(txtSearch, new Rectangle(256, 8, pnlToolbar.Width - 256, ToolbarFieldHeight));
        }

        /// <summary>ظاهر گرید دفاتر (همسان صفحات نسخه ۱٫۱)</summary>
        private void StyleGrid()
        {
            radGridView1.ShowGroupPanel = false;
            radGridView1.AllowAddNewRow = false;
            radGridView1.AllowDeleteRow = false;
            radGridView1.AllowEditRow = false;
            radGridView1.MasterTemplate.ShowRowHeaderColumn = false;
            radGridView1.MasterTemplate.EnableFiltering = false;
            radGridView1.MasterTemplate.AllowColumnReorder = false;
            radGridView1.MasterTemplate.AllowColumnChooser = false;
            radGridView1.MasterTemplate.EnableAlternatingRowColor = true;
            radGridView1.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            // Without this, the designer's sort descriptor would keep applying to the grid.
            radGridView1.MasterTemplate.SortDescriptors.Clear();   // حذف مرتب‌سازی پیش‌فرض طراحی‌کننده
            radGridView1.ReadOnly = true;
            radGridView1.RightToLeft = RightToLeft.Yes;
            radGridView1.TableElement.RowHeight = 34;
            radGridView1.TableElement.TableHeaderHeight = 38;
            radGridView1.Font = new Font("Tahoma", 9.75f);
            var clmCod = radGridView1.MasterTemplate.Columns["clmStoreCod"];
            clmCod.FieldName = "StoreCod";
            clmCod.HeaderText = "کد";
            clmCod.Width = 60;
            clmCod.MinWidth = 50;
            var clmName = radGridView1.MasterTemplate.Columns["clmStoreName"];
            clmName.HeaderText = "نام " + Noun;
            clmName.Width = 200;
            clmName.MinWidth = 120;
            var clmTel = radGridView1.MasterTemplate.Columns["clmTel"];
            clmTel.Width = 110;
            clmTel.MinWidth = 80;
            var clmCity = new Telerik.WinControls.UI.GridViewTextBoxColumn("clmCity", "CityText")
            {
                HeaderText = "شهر", Width = 100, MinWidth = 70
            };
            // Index 2 places the city column just after the name and before the hidden StoreID
            // column.
            radGridView1.MasterTemplate.Columns.Insert(2, clmCity);
            var clmCount = new Telerik.WinControls.UI.GridViewTextBoxColumn("clmInvoiceCount", "InvoiceCountText")
            {
                HeaderText = "فاکتورها", Width = 80, MinWidth = 64,
                TextAlignment = ContentAlignment.MiddleCenter
            };
            radGridView1.MasterTemplate.Columns.Add(clmCount);
            var clmStatus = new Telerik.WinControls.UI.GridViewTextBoxColumn("clmStatus", "StatusText")
            {
                HeaderText = "وضعیت", Width = 80, MinWidth = 64
            };
            radGridView1.MasterTemplate.Columns.Add(clmStatus);

            radGridView1.PreviewKeyDown += radGridView1_PreviewKeyDown;
            // Rows whose status text is the inactive label are greyed. For all other rows the
            // local fore colour is reset, because cell elements are reused while scrolling and
            // would otherwise keep the grey.
            radGridView1.CellFormatting += (s, e) =>
            {
                var row = e.Row as Telerik.WinControls.UI.GridViewDataRowInfo;
                bool inactive = row != null && row.Cells["clmStatus"] != null
                    && "غیرفعال".Equals(row.Cells["clmStatus"].Value as string);
                if (inactive) e.CellElement.ForeColor = InactiveColor;
                else e.CellElement.ResetValue(Telerik.WinControls.VisualElement.ForeColorProperty,
                    Telerik.WinControls.ValueResetFlags.Local);
            };
        }

        /// <summary>
        /// Sets the header to the store's name in edit mode or to the page title otherwise, and
        /// sets the save button text to match.
        /// </summary>
        private void SetHeaderEditMode(bool edit, string name)
        {
            DefinitionFormKit.SetHeader(lblHeaderIcon, pnlHeaderAccent, lblTitr,
                edit ? "اصلاح مشخصات : " + name : PageTitle, "\uE719", edit);
            btnSaveJaltelin.Text = edit ? "ذخیره اصلاحات (F2)" : "ذخیره  (F2)";
        }

        /// <summary>
        /// The card layout and page scroller are attached only at run time. They are attached
        /// before base.OnLoad raises Load, so the cards are arranged before frmStore_Load fills the
        /// data.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!DesignMode)
            {
                CardLayout.Apply(pnlEdit);
                PageScroller.Attach(pnlEdit);
            }
            base.OnLoad(e);
        }
    }
}
