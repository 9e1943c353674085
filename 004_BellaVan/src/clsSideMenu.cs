/*
 * Keeps a per-user list of shortcut buttons for the right-hand menu of the main form, drawn from a
 * fixed catalog of features, and stores each user's choice and order in TblUserSideButton.
 * clsSideMenu builds the catalog once, reads and writes the user's rows, and creates the table on
 * first use for each connection string. Mine and the picker form both read the saved keys and drop
 * any key whose feature is unknown or not available right now. Save replaces all of the user's
 * rows in one transaction, keeps hidden keys the user could not see, and raises Changed only when
 * it succeeds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>دکمه‌های منوی راست صفحهٔ اصلی برای هر کاربر</summary>
    /// <remarks>
    /// کاتالوگ قابلیت‌های نرم‌افزار که کاربر می‌تواند آن‌ها را در بخش راست فرمِ
    /// «صفحه اصلی» ظاهر کند. منبع تیک‌ها جدول TblUserSideButton است و فقط همان کاربر
    /// آن‌ها را می‌بیند.
    /// 
    /// هر ردیف فقط به این شکل معتبر است: کد دکمه + ترتیب نمایش.
    /// اگر کد دکمه در کاتالوگ نباشد یا دسترسی کاربر افتاده باشد دکمه رسم نمی‌شود اما تیک
    /// خودکار پاک نمی‌شود؛ بنابراین با برگشت دسترسی یا به‌روزرسانی نرم‌افزار دوباره ظاهر می‌شود.
    /// </remarks>
    internal static class clsSideMenu
    {
        /// <summary>پیشوند نام همهٔ دکمه‌های این بخش</summary>
        public const string ButtonPrefix = "btnSide_";

        /// <summary>کلید بدون قابلیت: فقط نشان می‌دهد این کاربر دست‌کم یک بار انتخاب خود را ذخیره کرده است</summary>
        /// <remarks>این ردیف حتی اگر همهٔ دکمه‌ها برداشته شوند نوشته می‌شود و در فهرست دکمه‌ها دیده نمی‌شود.</remarks>
        private const string ChoiceMarker = "#chosen";

        /// <summary>کاتالوگ یک بار ساخته می‌شود؛ لامبداها در زمان صدا زدن Available و Title اجرا می‌شوند</summary>
        private static List<SideMenuItem> catalog;

        /// <summary>تغییر دکمه‌های کاربر</summary>
        public static event Action Changed;

        /// <summary>فهرست کامل امکاناتی که قابل گذاشتن در منو هستند</summary>
        public static IList<SideMenuItem> Catalog
        {
            // The catalog is built lazily on first access and then cached, so each key maps to the
            // same SideMenuItem instance for the rest of the run. The picker's reference
            // comparisons rely on that.
            get { return catalog ?? (catalog = BuildCatalog()); }
        }

        /// <summary>کاربر به کد دسترسی داده شده دسترسی دارد؟ خواندن خطا هرگز اجازه نمی‌دهد</summary>
        private static bool Can(string key)
        {
            // Any exception from the access check counts as "no access", so a failing check hides
            // a button instead of breaking the menu.
            try { return clsAccess.Can(key); }
            catch (Exception) { return false; }
        }

        /// <summary>کاربر اصلی است؟ باز هم خواندن خطا اجازه نمی‌دهد</summary>
        private static bool Main()
        {
            // Same rule as Can: if reading the main-user flag throws, the item is treated as
            // unavailable.
            try { return clsAccess.IsMain; }
            catch (Exception) { return false; }
        }

        /// <summary>کاتالوگ امکانات</summary>
        private static List<SideMenuItem> BuildCatalog()
        {
            // The list order is the order unchecked features appear in the picker. Key is the
            // value stored in ButtonKey, so a key must stay unique and unchanged or saved choices
            // stop matching. Title and Available are delegates, so they are evaluated each time
            // they are called, not once here.
            return new List<SideMenuItem>
            {
                new SideMenuItem
                {
                    Key = "installments",
                    Title = () => "فروش اقساطی",
                    Description = "پرونده‌های اقساط، دریافت قسط، اقساط معوق، گزارش و یادآوری",
                    Icon = "installment",
                    Available = () => Can("inv.installment.open"),
                    Open = owner =>
                    {
                        // Available checks only the permission, so this button can show while the
                        // module is off. The module check happens here, at click time, and shows a
                        // message instead of opening the form.
                        if (!clsOption.InstallmentEnabled)
                        {
                            AppMessageBox.Show(owner, "ماژول اقساط فعال نیست. در «تنظیمات ← ماژول‌ها» آن را روشن و با کد فعال‌سازی فعال کنید.",
                                "فروش اقساطی", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                        // Shown modeless with the main form as owner, so the form stays above it
                        // without blocking it.
                        new frmInstallments().Show(owner);
                    }
                },
                new SideMenuItem
                {
                    Key = "payroll",
                    Title = () => "حقوق و دستمزد",
                    Description = "سند حقوق ماهانه کارمندان، فیش حقوق، تردد و تنظیمات قانون کار",
                    Icon = "payroll",
                    Available = () => Can("payroll.open"),
                    Open = owner => new frmPayroll().Show(owner)
                },
                new SideMenuItem
                {
                    Key = "periodend",
                    Title = () => "عملیات پایان دوره",
                    Description = "تسویه مالیات بر ارزش افزوده، دارایی‌های ثابت و استهلاک",
                    Icon = "stats",
                    Available = () => Can("periodend.open"),
                    Open = owner => new frmPeriodEnd().Show(owner)
                },
                new SideMenuItem
                {
                    Key = "appt",
                    Title = () => BellaVan.Classes.ApptText.Section,
                    Description = "برنامه‌ی روز، رزروها، لغو، لیست انتظار، گزارش و پیام‌ها",
                    Icon = "appt",
                    Available = () => clsOption.ApptEnabled && Can("appt.open"),
                    Open = owner => new frmAppointments().Show(owner)
                },
                new SideMenuItem
                {
                    Key = "letters",
                    Title = () => "نامه‌ها و احکام",
                    Description = "دفتر نامه‌ها و احکام، صدور و چاپ دوباره",
                    Icon = "letters",
                    Available = () => BellaVan.Classes.clsLicenseModules.Letters && Can("tools.letters.open"),
                    Open = owner => new frmLetterList().Show(owner)
                },
                new SideMenuItem
                {
                    Key = "training",
                    Title = () => "آموزش",
                    Description = "دوره‌ها، حضور و غیاب، مراحل و گواهی‌ها",
                    Icon = "training",
                    Available = () => BellaVan.Classes.clsLicenseModules.Training && Can("tools.training.open"),
                    Open = owner => new frmTrainingList(0).Show(owner)
                },
                new SideMenuItem
                {
                    Key = "profit2",
                    Title = () => "تراز سود و زیان دو ستونی",
                    Description = "خرید، فروش، موجودی اول و پایان دوره، هزینه‌ها و درآمدها با سود ویژه، از تاریخ تا تاریخ",
                    Icon = "profit2",
                    Available = () => Can("rep.financial.open"),
                    Open = owner => new Forms_Report.frmTwoColumnProfit().Show(owner)
                },
                new SideMenuItem
                {
                    Key = "trial2",
                    Title = () => "تراز کل دو ستونی",
                    Description = "مانده صندوق، بانک، اشخاص، اسناد، سرمایه و سود ویژه از اولین سند تا تاریخ",
                    Icon = "trial2",
                    Available = () => Can("rep.financial.open"),
                    Open = owner => new Forms_Report.frmTwoColumnTrial().Show(owner)
                },
                new SideMenuItem
                {
                    Key = "stats",
                    Title = () => "آمار و نمودارها",
                    Description = "رتبه‌بندی و روند کالا، اشخاص و هزینه‌ها",
                    Icon = "stats",
                    Available = () => Can("rep.financial.open"),
                    Open = owner => new Forms_Report.frmStatsDashboard().Show(owner)
                },
                new SideMenuItem
                {
                    Key = "archive",
                    Title = () => "مدیریت مدارک",
                    Description = "جستجو و بازکردن مدارک بایگانی‌شده‌ی اشخاص و اسناد",
                    Icon = "archive",
                    Available = () => Can("tools.archive.open"),
                    Open = owner => new frmArchiveList().Show(owner)
                },
                new SideMenuItem
                {
                    Key = "bankslip",
                    Title = () => "خواندن فیش بانکی",
                    Description = "عکس یا اسکرین‌شات فیش (کارت به کارت، پایا، ساتنا، کارتخوان) خوانده و سند دریافت با مبلغ، تاریخ، کد پیگیری و بانک پر می‌شود",
                    Icon = "bankslip",
                    Available = () => Can("doc.receipt.new"),
                    Open = owner => Norrora.Forms.frmPayReceipt.OpenReceiptFromSlip(owner)
                },
                new SideMenuItem
                {
                    Key = "bankslipinbox",
                    Title = () => "فیش‌های دریافتی",
                    Description = "فیش مشتری‌ها از ربات بله، تلگرام و روبیکا، واتس‌اپ و API؛ فرستنده با شماره‌ی موبایلش شناخته و فیش برای ثبت سند دریافت بازبینی می‌شود",
                    Icon = "slipinbox",
                    Available = () => Can("doc.receipt.new"),
                    Open = owner => new BellaVan.Forms.frmBankSlipInbox().Show(owner)
                },
                new SideMenuItem
                {
                    Key = "mobile",
                    Title = () => "اپ موبایل",
                    Description = "جفت‌سازی گوشی با QR، وضعیت اتصال و کاربر هر گوشی",
                    Icon = "mobile",
                    Available = Main,
                    Open = owner => { using (var f = new frmMobileApp()) f.ShowDialog(owner); }
                },
                new SideMenuItem
                {
                    Key = "openapi",
                    Title = () => "API عمومی",
                    Description = "اتصال سایت، CRM و هر سیستم دیگر با کلید API جدا برای هر سیستم؛ اشتراک سالانه",
                    Icon = "api",
                    Available = Main,
                    Open = owner => { using (var f = new frmOpenApi()) f.ShowDialog(owner); }
                },
                new SideMenuItem
                {
                    Key = "scale",
                    Title = () => "ترازو",
                    Description = "اتصال ترازوهای فروشگاهی (صدر، محک...)؛ فاکتور ترازو خودکار فاکتور فروش با سند حسابداری می‌شود",
                    Icon = "scale",
                    Available = Main,
                    Open = owner => frmSettings.OpenScale(owner)
                },
                new SideMenuItem
                {
                    Key = "userpanel",
                    Title = () => "پنل کاربری",
                    Description = "ورود یک‌کلیکی به پنل کاربری روی سرور (شارژ پیامک و دستیار، اپ موبایل، تمدید گارانتی) بدون نام کاربری و رمز؛ فقط کاربر اصلی",
                    Icon = "userpanel",
                    Available = Main,
                    Open = owner => BellaVan.Classes.clsPanelEntry.OpenAsync(owner, () =>
                    {
                        // The trailing slash is trimmed before "/login" is appended, so a server
                        // URL with or without a final slash yields one separator. If the browser
                        // cannot be opened, the user gets a message and no exception escapes.
                        try { clsPublic.OpenUrl(BellaVan.Classes.clsSoftLock.ServerUrl.TrimEnd('/') + "/login"); }
                        catch (Exception) { AppMessageBox.Show("مرورگر باز نشد.", "پنل کاربری", MessageBoxButtons.OK, MessageBoxIcon.Information); }
                    })
                },
                new SideMenuItem
                {
                    Key = "about",
                    Title = () => "درباره ما و لایسنس",
                    Description = "مشخصات لایسنس و گارانتی، شمارهٔ پشتیبانی و شرایط استفاده از نرم‌افزار",
                    Icon = "about",
                    Available = () => true,
                    Open = owner => { using (var f = new frmAboutLicense()) f.ShowDialog(owner); }
                }
            };
        }

        /// <summary>جست‌و‌جوی امکان با کد آن</summary>
        public static SideMenuItem Find(string key)
        {
            // Linear search that returns the first match, or null when the key is not in the
            // catalog (for example a stored key this build does not know). Callers must handle
            // null.
            foreach (var item in Catalog) if (item.Key == key) return item;
            return null;
        }

        /// <summary>دکمه‌های تیک‌خورده‌ی کاربر جاری که در این نسخه در دسترس هستند، به ترتیب نمایش</summary>
        public static List<SideMenuItem> Mine()
        {
            // Keeps the order from ReadKeys and includes only keys that resolve to a catalog item
            // whose Available returns true. An Available that throws is treated as false.
            var mine = new List<SideMenuItem>();
            foreach (var key in ReadKeys())
            {
                var item = Find(key);
                bool available;
                try { available = item != null && item.Available(); } catch (Exception) { available = false; }
                if (available) mine.Add(item);
            }
            return mine;
        }

        /// <summary>کلید امکان‌هایی که در دیتابیس تیک خورده‌اند، به ترتیب نمایش</summary>
        public static List<string> ReadKeys()
        {
            // On any error the exception is logged and an empty list is returned, so callers see a
            // read failure the same way as a user with no buttons.
            var keys = new List<string>();
            try
            {
                using (var cn = Open())
                using (var cmd = new SqlCommand(
                    "SELECT ButtonKey FROM [dbo].[TblUserSideButton] WHERE UserID = @u ORDER BY ButtonOrder, ButtonKey", cn))
                {
                    // Rows are scoped to the current user, so each user has an independent set of
                    // buttons.
                    cmd.Parameters.Add("@u", SqlDbType.Int).Value = clsPublic.shortUserID;
                    using (var rd = cmd.ExecuteReader())
                        while (rd.Read())
                        {
                            // ORDER BY uses ButtonKey as a tiebreak, so rows with equal
                            // ButtonOrder (for example the column default 0) still come back in a
                            // stable order.
                            string key = rd.GetString(0);
                            // نشانگر بدون قابلیت بین دکمه‌های کاربر دیده نمی‌شود
                            if (key == ChoiceMarker) continue;
                            keys.Add(key);
                        }
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن دکمه‌های منوی راست صفحه اصلی");
            }
            return keys;
        }

        /// <summary>ذخیرهٔ تیک‌های کاربر. ترتیب همان ترتیب فهرست ورودی است</summary>
        public static bool Save(IList<string> keys)
        {
            try
            {
                // دکمه‌هایی که کاربر بابت افتادن دسترسی اصلاً ندیده و نمی‌تواند پاک کند
                // حفظ می‌شوند تا با برگشت دسترسی دوباره ظاهر شوند؛ فقط همان‌هایی که
                // کاربر در این صفحه دید و برداشت از بین می‌روند
                var foreign = new List<string>();
                // Collects stored keys that are currently unavailable and not in the new list.
                // These are kept so they reappear when access returns. Example: stored [payroll,
                // letters], letters now unavailable, keys = [stats]. Payroll is available and not
                // chosen, so it is dropped. Letters is kept, giving [#chosen, stats, letters].
                foreach (string key in ReadKeys())
                {
                    var item = Find(key);
                    bool available;
                    try { available = item != null && item.Available(); } catch (Exception) { available = false; }
                    // Keys in the new list are never added to foreign, so a key is not inserted
                    // twice from both sources.
                    if (!available && !keys.Contains(key)) foreign.Add(key);
                }
                // نشانگر همیشه اول نوشته می‌شود، حتی وقتی هیچ دکمه‌ای تیک نخورده باشد
                var normalized = new List<string> { ChoiceMarker }.Concat(keys).Concat(foreign).ToList();

                // The delete and all inserts share one transaction. If any statement throws,
                // Commit is never reached and disposing the transaction rolls it back, so the
                // user's old rows remain.
                using (var cn = Open())
                using (var tran = cn.BeginTransaction())
                {
                    using (var del = new SqlCommand(
                        "DELETE FROM [dbo].[TblUserSideButton] WHERE UserID = @u", cn, tran))
                    {
                        del.Parameters.Add("@u", SqlDbType.Int).Value = clsPublic.shortUserID;
                        del.ExecuteNonQuery();
                    }
                    // Order starts at 1, and the marker always takes 1. The chosen keys follow in
                    // list order, then the preserved foreign keys. (UserID, ButtonKey) is the
                    // primary key, so keys must be distinct or the insert fails and Save returns
                    // false.
                    int order = 1;
                    foreach (string key in normalized)
                    {
                        using (var ins = new SqlCommand(
                            "INSERT INTO [dbo].[TblUserSideButton] (UserID, ButtonKey, ButtonOrder) VALUES (@u, @k, @o)", cn, tran))
                        {
                            ins.Parameters.Add("@u", SqlDbType.Int).Value = clsPublic.shortUserID;
                            ins.Parameters.Add("@k", SqlDbType.NVarChar, 100).Value = key;
                            ins.Parameters.Add("@o", SqlDbType.Int).Value = order++;
                            ins.ExecuteNonQuery();
                        }
                    }
                    // Commit is the last step inside the using block. Nothing is persisted unless
                    // every insert succeeded.
                    tran.Commit();
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged, the user is told, and false is returned. Changed
                // is not raised, so listeners keep showing the previous buttons.
                clsErrorLog.Write(ex, "ذخیره دکمه‌های منوی راست صفحه اصلی");
                AppMessageBox.Show("ذخیره‌ی دکمه‌های منو در پایگاه داده انجام نشد.",
                    "دکمه‌های منو", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            // Runs only after a successful commit, once the connection is disposed. The handler is
            // copied to a local first, so an unsubscription between the null check and the call
            // cannot cause a null call.
            var h = Changed; if (h != null) h();
            return true;
        }

        /// <summary>
        /// اتصال به بانک و اطمینان از وجود جدول؛ این بررسی برای هر رشتهٔ اتصال یک بار انجام می‌شود.
        /// </summary>
        private static SqlConnection Open()
        {
            // Returns an already open connection. The caller owns it and must dispose it, as every
            // caller here does with using.
            var cn = new SqlConnection(clsPublic.strConnectionString);
            cn.Open();
            // The lock guards ensuredFor, so concurrent callers do not run the table check for the
            // same connection string at the same time.
            lock (sync)
            {
                // نسخهٔ بانک عوض شده (ورود کاربر دیگر، بازکردن بانک دیگر) دوباره بررسی شود
                if (ensuredFor != clsPublic.strConnectionString)
                {
                    try
                    {
                        // Creates the table only when it is missing. The primary key on (UserID,
                        // ButtonKey) allows each key at most once per user, and ButtonOrder
                        // defaults to 0.
                        using (var cmd = new SqlCommand(
                            "IF OBJECT_ID(N'[dbo].[TblUserSideButton]', N'U') IS NULL CREATE TABLE [dbo].[TblUserSideButton] ("
                            + " [UserID] INT NOT NULL,"
                            + " [ButtonKey] NVARCHAR(100) NOT NULL,"
                            + " [ButtonOrder] INT NOT NULL CONSTRAINT [DF_TblUserSideButton_Order] DEFAULT 0,"
                            + " CONSTRAINT [PK_TblUserSideButton] PRIMARY KEY ([UserID], [ButtonKey]));", cn))
                            cmd.ExecuteNonQuery();
                    }
                    catch (SqlException)
                    {
                        // ساختن جدول همان لحظه در یک اتصال دیگر انجام شده است یا کاربر شرایط ساخت جدول را ندارد
                        using (var chk = new SqlCommand(
                            "SELECT CASE WHEN OBJECT_ID(N'[dbo].[TblUserSideButton]', N'U') IS NULL THEN 0 ELSE 1 END", cn))
                            if ((int)chk.ExecuteScalar() == 0) throw;
                    }
                    // Reached only after creation succeeded, or when the table turned out to exist
                    // after a SqlException. A real failure rethrows before this point, so
                    // ensuredFor stays unchanged and the next Open retries the check.
                    ensuredFor = clsPublic.strConnectionString;
                }
            }
            return cn;
        }

        /// <summary>رشتهٔ اتصالی که برای آن اطمینان از وجود جدول انجام شده</summary>
        private static string ensuredFor;
        /// <summary>
        /// Lock object shared by all callers of Open to serialize the table check.
        /// </summary>
        private static readonly object sync = new object();
    }

    /// <summary>فرم تیک‌زدن و ترتیب امکان‌های منوی راست صفحه اصلی برای کاربر جاری</summary>
    internal sealed class frmSideButtonsPicker : Form
    {
        /// <summary>
        /// Row i of the list always shows items[i]. Move and Commit depend on this index pairing.
        /// </summary>
        private readonly ListView list = new ListView();
        /// <summary>
        /// Features in display order: checked ones first as saved, then the remaining available
        /// ones in catalog order.
        /// </summary>
        private readonly List<SideMenuItem> items = new List<SideMenuItem>();

        /// <summary>
        /// Builds the whole dialog in code, fills it from the database, and then wires Enter to
        /// Save and Esc to Cancel.
        /// </summary>
        public frmSideButtonsPicker()
        {
            Text = "دکمه‌های منوی سمت راست";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            Font = new System.Drawing.Font("Tahoma", 9.5f);
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(700, 440);
            MinimumSize = new System.Drawing.Size(560, 340);
            ShowInTaskbar = false;
            KeyPreview = true;

            var note = new Label();
            note.Dock = DockStyle.Top;
            note.Height = 52;
            note.Padding = new Padding(10, 8, 10, 0);
            note.Text = "امکان‌های تیک‌خورده به‌صورت یک دکمه با آیکون در منوی سمت راست صفحه اصلی می‌آیند و فقط برای شما هستند. با Ctrl+Shift+B هم می‌توانید هر دکمه را مخفی یا به «میانبرهای من» منتقل کنید.";
            Controls.Add(note);

            list.Dock = DockStyle.Fill;
            list.View = View.Details;
            list.CheckBoxes = true;
            list.FullRowSelect = true;
            list.MultiSelect = false;
            list.HideSelection = false;
            list.RightToLeft = RightToLeft.Yes;
            list.RightToLeftLayout = true;
            list.Columns.Add("امکان", 230);
            list.Columns.Add("توضیح", 400);
            Controls.Add(list);
            // Bringing the list to the front of the z-order makes it dock last, so it fills only
            // the space left between the top label and the bottom panel.
            list.BringToFront();

            var bottom = new FlowLayoutPanel();
            bottom.Dock = DockStyle.Bottom;
            bottom.Height = 46;
            bottom.Padding = new Padding(8, 6, 8, 6);
            // With right-to-left flow the first button added sits at the right edge. The visual
            // order from the right is Cancel, Save, Down, Up.
            bottom.FlowDirection = FlowDirection.RightToLeft;
            Controls.Add(bottom);
            bottom.Controls.Add(MakeButton("انصراف", 90, delegate
            {
                // Cancel closes without saving. Nothing in the database changes until Save
                // succeeds.
                DialogResult = DialogResult.Cancel;
                Close();
            }));
            // Save closes the form only if Commit's save succeeds. On failure the dialog stays
            // open with the user's edits.
            bottom.Controls.Add(MakeButton("ذخیره", 110, delegate { Commit(); }));
            bottom.Controls.Add(MakeButton("پایین‌تر", 90, delegate { Move(1); }));
            bottom.Controls.Add(MakeButton("بالاتر", 90, delegate { Move(-1); }));

            Fill();
            // The buttons are looked up by their text. First throws if a label is changed here but
            // not in the MakeButton calls above.
            AcceptButton = bottom.Controls.OfType<Button>()
                .First(b => b.Text == "ذخیره");
            CancelButton = bottom.Controls.OfType<Button>()
                .First(b => b.Text == "انصراف");
        }

        /// <summary>دکمهٔ پایین فرم با اندازهٔ یکسان</summary>
        private static Button MakeButton(string text, int width, EventHandler click)
        {
            // Fixed height of 32 and a per-button width keep the bottom row uniform.
            var button = new Button { Text = text, Size = new System.Drawing.Size(width, 32) };
            button.Click += click;
            return button;
        }

        /// <summary>پر کردن فهرست: ابتدا آنچه تیک خورده (به ترتیب دلخواه)، سپس بقیه</summary>
        private void Fill()
        {
            // Saved keys whose feature is no longer available are not shown, so the user can
            // neither see nor remove them here. Save keeps those keys.
            var chosen = clsSideMenu.ReadKeys();
            var available = new List<SideMenuItem>();
            foreach (var item in clsSideMenu.Catalog)
            {
                bool ok;
                try { ok = item.Available(); } catch (Exception) { ok = false; }
                if (ok) available.Add(item);
            }

            items.Clear();
            foreach (string key in chosen)
            {
                // Matches saved keys against available items in the saved order. Keys missing from
                // the catalog or unavailable are skipped silently.
                var item = available.FirstOrDefault(i => i.Key == key);
                if (item != null) items.Add(item);
            }
            // The first checkedCount entries are the saved ones. Example: saved [stats, payroll]
            // gives items [stats, payroll, installments, ...], with rows 0 and 1 checked.
            int checkedCount = items.Count;
            // Contains compares references, which works because the catalog instances are cached
            // and shared.
            items.AddRange(available.Where(i => !items.Contains(i)));

            list.Items.Clear();
            for (int i = 0; i < items.Count; i++)
            {
                var row = new ListViewItem(items[i].Title());
                row.SubItems.Add(items[i].Description ?? "");
                row.Checked = i < checkedCount;
                list.Items.Add(row);
            }
            // With nothing available, a grey placeholder row is shown and checkboxes are turned
            // off. Commit checks CheckBoxes, so the placeholder is never saved as a key.
            if (list.Items.Count == 0)
            {
                var row = new ListViewItem("امکانی که به آن دسترسی داشته باشید و فعال باشد برای افزودن به منو وجود ندارد.");
                row.ForeColor = System.Drawing.SystemColors.GrayText;
                list.Items.Add(row);
                list.CheckBoxes = false;
            }
            else list.Items[0].Selected = true;
        }

        /// <summary>جابه‌جایی امکان انتخاب‌شده به بالا/پایین</summary>
        private void Move(int delta)
        {
            // Does nothing with no items or no selection. The index check keeps Up on the first
            // row and Down on the last row from moving anything.
            if (items.Count == 0 || list.SelectedIndices.Count == 0) return;
            int a = list.SelectedIndices[0];
            int b = a + delta;
            if (b < 0 || b >= items.Count) return;

            // The entries in items are swapped, but the ListViewItem objects stay in place. Each
            // row's texts are then rewritten from items, and the two check states are swapped by
            // hand.
            var t = items[a]; items[a] = items[b]; items[b] = t;
            bool ca = list.Items[a].Checked;
            bool cb = list.Items[b].Checked;

            list.BeginUpdate();
            for (int i = 0; i < items.Count; i++)
            {
                list.Items[i].Text = items[i].Title();
                list.Items[i].SubItems[1].Text = items[i].Description ?? "";
            }
            // The check marks belong to the row objects, not to the features, so they are
            // exchanged explicitly to follow the moved features.
            list.Items[a].Checked = cb;
            list.Items[b].Checked = ca;
            list.EndUpdate();
            list.Items[a].Selected = false;
            // Selection moves with the feature, so pressing Up or Down again keeps moving the same
            // item.
            list.Items[b].Selected = true;
            list.Items[b].EnsureVisible();
        }

        /// <summary>ذخیرهٔ تیک‌ها با همین ترتیب</summary>
        private void Commit()
        {
            // Builds the key list from checked rows in their current on-screen order, which
            // becomes ButtonOrder in Save. With no checks, or with the placeholder, the list is
            // empty and Save stores only the marker plus any preserved hidden keys.
            var keys = new List<string>();
            if (items.Count > 0 && list.CheckBoxes)
                for (int i = 0; i < items.Count && i < list.Items.Count; i++)
                    if (list.Items[i].Checked) keys.Add(items[i].Key);
            if (clsSideMenu.Save(keys))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
