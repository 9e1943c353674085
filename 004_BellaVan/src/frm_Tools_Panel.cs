/*
 * Builds the tools panel: tiles are grouped under headers in one right-to-left flow panel, and a
 * live search box filters them. Some tiles come from InitializeComponent and the rest are made in
 * code. The constructor creates every extra tile through NewWheelTile, which appends it to pnl,
 * then moves some into place with SetChildIndex. It records each header's tiles in groups, the
 * dictionary that ApplyFilter, FitToContent, FirstVisibleTile and the arrow-key navigation all
 * read. Load marks tiles unavailable for some program types, then sizes and centres the form
 * before the first filter runs. The serial group stays hidden until something is typed unless its
 * option is on, and the form resizes whenever that changes.
 */
using static ObvaVo.Windows.Enumaration;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BellaVan {
   public partial class frm_Tools_Panel : frmJaltelin {
        /// <summary>
        /// Tiles per row that FitToContent sizes for. The client width is set to exactly this many
        /// tile widths plus margins, so the flow layout fits this many per line. Each group's tile
        /// count is rounded up to whole rows of this size.
        /// </summary>
        private const int TilesPerRow = 4;

        /// <summary>
        /// Search host and box, and the "no result" label below; all three are created in
        /// BuildSearch, not in InitializeComponent.
        /// </summary>
        private LoginField fldSearch;
        private TextBox txtSearch;
        private Label lblNoResult;
        /// <summary>
        /// Set by AddSerialGroup. ApplyFilter and FitToContent compare each header against it to
        /// treat the serial group specially.
        /// </summary>
        private DefinitionGroupHeader grpSerial;
        /// <summary>
        /// Copy of clsOption.ShowSerialManagement. It stays false if reading the option throws,
        /// which keeps the serial group hidden until the user searches.
        /// </summary>
        private bool serialShown;
        /// <summary>
        /// Whether the current form size includes the serial group's rows. ApplyFilter calls
        /// FitToContent only when this flag has to change, so ordinary typing does not resize the
        /// window.
        /// </summary>
        private bool serialSized;

        /// <summary>
        /// Unicode declaration so the string lParam reaches the edit control as wide characters.
        /// Only SetSearchCue calls it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

        /// <summary>
        /// Header to tile array, one entry per group. Only tiles listed here are filtered, counted
        /// for sizing and reached by arrow keys. A tile added to pnl without an entry stays visible
        /// regardless of the search.
        /// </summary>
        private readonly Dictionary<DefinitionGroupHeader, DefinitionTile[]> groups = new Dictionary<DefinitionGroupHeader, DefinitionTile[]>();
        /// <summary>
        /// Filled in Load. ApplyFilter always hides these tiles, and FitToContent leaves them out
        /// of the row count.
        /// </summary>
        private readonly HashSet<DefinitionTile> unavailableTiles = new HashSet<DefinitionTile>();

      /// <summary>
      /// Order matters. InitializeComponent must run first because the code below reads designer
      /// controls (grpSystem, btnTools1, pnl). BuildSearch comes after all groups so lblNoResult
      /// ends up last in pnl. Key handlers are attached last so tiles from the optional groups get
      /// them too.
      /// </summary>
      public frm_Tools_Panel() {
         InitializeComponent();
         ModernFields = false;
         // Lets the form see key presses before the focused tile, which frm_Tools_Panel_KeyPress
         // needs to forward typed characters into the search box.
         KeyPreview = true;
         try {
            serialShown = clsOption.ShowSerialManagement;
         }
         catch { }
         // Replaces the designer font with the tiles' font family at the same size, keeping
         // charset 178 as the other fonts here do.
         lblTitle.Font = new System.Drawing.Font(DefinitionTile.FontName, 12.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));

         // NewWheelTile appends to the end of pnl. SetChildIndex then moves the tile to just after
         // btnRestoreBackUp so it flows inside the system group. Example: with grpSystem,
         // btnTools1, btnBackUp and btnRestoreBackUp at 0–3, btnChangeDate lands at 4.
         DefinitionTile btnChangeDate = NewWheelTile("btnChangeDate", "تغییر تاریخ", "تاریخ پیش‌فرض ورودی‌ها در همه فرم‌ها", 59271, grpSystem.AccentColor);
         pnl.Controls.SetChildIndex(btnChangeDate, pnl.Controls.IndexOf(btnRestoreBackUp) + 1);
         btnChangeDate.Click += (s, e) => {
            // The using block disposes the dialog once ShowDialog returns. The other modal tiles
            // follow the same pattern.
            using (frmChangeWorkDate frm = new frmChangeWorkDate())
               frm.ShowDialog(this);
         };

         // Each new system tile goes right after the previous one, so on screen they keep the
         // order they are created in: 5, 6, 7 and so on in the example above.
         DefinitionTile btnShortcuts = NewWheelTile("btnShortcutKeys", "کلیدهای میانبر", "برای هر بخش برنامه و فروش لمسی کلید دلخواه تعریف کنید", 59237, grpSystem.AccentColor);
         pnl.Controls.SetChildIndex(btnShortcuts, pnl.Controls.IndexOf(btnChangeDate) + 1);
         btnShortcuts.Click += (s, e) => {
            using (frmShortcutKeys frm = new frmShortcutKeys())
               frm.ShowDialog(this);
         };

         DefinitionTile btnAuditLog = NewWheelTile("btnAuditLog", "لاگ سیستم", "ورود، فرم‌ها، ثبت‌ها، حذف‌ها و هشدارها؛ تنظیم لاگ هر کاربر از همین‌جا (F9)", 59420, grpSystem.AccentColor);
         pnl.Controls.SetChildIndex(btnAuditLog, pnl.Controls.IndexOf(btnShortcuts) + 1);
         btnAuditLog.Click += (s, e) => {
            using (frmAuditLog frm = new frmAuditLog())
               frm.ShowDialog(this);
         };

         DefinitionTile btnSendToMail = NewWheelTile("btnSendToMyEmail", "ارسال به ایمیل", "فایل یا توضیح به ایمیل خودتان؛ در هر پنجره هم Ctrl+Shift+E تصویر و جدول‌هایش را می‌فرستد", 59157, grpSystem.AccentColor);
         pnl.Controls.SetChildIndex(btnSendToMail, pnl.Controls.IndexOf(btnAuditLog) + 1);
         // Opens the send-to-email window with this form as owner, a fixed title and no
         // attachments passed in.
         btnSendToMail.Click += (s, e) => clsSendToEmail.Open(this, "اطلاعات از آی حساب", null, null);

         DefinitionTile btnAi = NewWheelTile("btnAiAssistant", "دستیار هوشمند", "فاکتور را بگویید یا بنویسید تا پر شود و شما تأیید کنید؛ در هر پنجره هم Ctrl+Shift+A", 59168, grpSystem.AccentColor);
         pnl.Controls.SetChildIndex(btnAi, pnl.Controls.IndexOf(btnSendToMail) + 1);
         btnAi.Click += (s, e) => frmAiAssistant.ShowOrActivate(this);

         DefinitionTile btnMobileApp = NewWheelTile("btnMobileApp", "اپ موبایل", "جفت‌سازی گوشی با QR، وضعیت اتصال و کاربر هر گوشی؛ ثبت از گوشی با همان مسیر ذخیره‌ی برنامه", 59626, grpSystem.AccentColor);
         pnl.Controls.SetChildIndex(btnMobileApp, pnl.Controls.IndexOf(btnAi) + 1);
         btnMobileApp.Click += (s, e) => { using (frmMobileApp frm = new frmMobileApp()) frm.ShowDialog(this); };

         // Array order here is also the order AllTiles yields, which decides FirstVisibleTile and
         // therefore what Enter in the search box opens.
         groups.Add(grpSystem, new[] { btnTools1, btnBackUp, btnRestoreBackUp, btnChangeDate, btnShortcuts, btnAuditLog, btnSendToMail, btnAi, btnMobileApp });
         groups.Add(grpDocuments, new[] { btnBayganieMadarek, lblPrintLabel });
         groups.Add(grpSupport, new[] { btnSendMessageToFactory, btnLearning, btnConnectFromInternet, btnContactUs });

         // Two documents tiles placed after lblPrintLabel, each one after the other, in the same
         // way as the system tiles.
         DefinitionTile btnCheckPrint = NewWheelTile("btnCheckPrint", "چاپ چک", "نوشتن تاریخ، مبلغ به عدد و حروف و گیرنده روی برگ چک", 59209, grpDocuments.AccentColor);
         pnl.Controls.SetChildIndex(btnCheckPrint, pnl.Controls.IndexOf(lblPrintLabel) + 1);
         btnCheckPrint.Click += (s, e) => frmSayadPrint.Open(this, null);
         DefinitionTile btnPriceList = NewWheelTile("btnPriceList", "لیست قیمت", "لیست قیمت کالا برای مشتری یا ویزیتور، بر اساس گروه کالا و انبار، با یا بدون قیمت و موجودی", 59628, grpDocuments.AccentColor);
         pnl.Controls.SetChildIndex(btnPriceList, pnl.Controls.IndexOf(btnCheckPrint) + 1);
         btnPriceList.Click += (s, e) => {
            // The price list opens non-modally and only if the access check for the product report
            // passes; otherwise nothing is shown.
            if (clsAccess.Demand("rep.product.open", this))
               new Forms_Report.frmPriceList().Show(this);
         };
         // Replaces the two-tile array registered above with all four documents tiles. The indexer
         // is needed because the key already exists and a second Add would throw.
         groups[grpDocuments] = new[] { btnBayganieMadarek, lblPrintLabel, btnCheckPrint, btnPriceList };

         StyleArchiveMenu();
         bool lettersOn = false, trainingOn = false;
         // A failure reading either option leaves both groups off.
         try { lettersOn = clsOption.LettersEnabled; trainingOn = clsOption.TrainingEnabled; }
         catch (Exception) { }
         // Each optional group needs both its option switched on and its license module present.
         if (lettersOn && Classes.clsLicenseModules.Letters) AddLettersGroup();
         if (trainingOn && Classes.clsLicenseModules.Training) AddTrainingGroup();
         // Each Add…Group call appends a header with a flow break plus its tiles to the end of
         // pnl. These groups appear below the designer groups in this call order.
         AddSerialGroup();
         AddWheelGroup();
         AddCustomFormsGroup();
         BuildSearch();
         // AllTiles covers every group registered by this point; a tile registered later would not
         // get arrow-key handling.
         foreach (DefinitionTile tile in AllTiles) {
            tile.PreviewKeyDown += tile_PreviewKeyDown;
            tile.KeyDown += tile_KeyDown;
         }
      }
      /// <summary>
      /// مدیریت سریال و همه گزارش‌های سریال در یک گروه از همین صفحه.
      /// </summary>
      private void AddSerialGroup() {
         // Fixed accent shared by the header and every serial tile.
         Color accent = Color.FromArgb(2, 132, 199);
         // Size is copied from grpSystem only as a start; FitToContent later sets every header's
         // width.
         grpSerial = new DefinitionGroupHeader {
            AccentColor = accent,
            Name = "grpSerial",
            Size = grpSystem.Size,
            TabStop = false,
            Text = "مدیریت سریال و گزارش‌های سریال",
         };
         pnl.Controls.Add(grpSerial);
         // The break after the header makes the group's tiles start on a new line.
         pnl.SetFlowBreak(grpSerial, true);
         List<DefinitionTile> tiles = new List<DefinitionTile>();
         // Local helper: it creates the tile, records it for the groups entry, and wraps its
         // action in the "serial.panel.open" access check. Every tile in this group therefore
         // needs that same permission, and open runs only when Demand returns true.
         Action<string, string, string, int, Action> add = (name, text, description, icon, open) => {
            DefinitionTile tile = NewWheelTile(name, text, description, icon, accent);
            tile.Click += (s, e) => { if (clsAccess.Demand("serial.panel.open", this)) open(); };
            tiles.Add(tile);
         };
         add("btnSerialPanel", "مدیریت سریال", "صفحه مدیریت سریال با ورود، خروج، انبارگردانی و همه گزارش‌های سریال", 59628, () => {
            // The new window is owned by this panel's owner when there is one, else by the panel
            // itself, and is shown non-modally. Most tiles below repeat this.
            new frm_Serial_ManageMent_Panel().Show(Owner ?? (IWin32Window)this);
         });
         // Entry and exit use the same form; only the serial type passed in differs.
         add("btnSerialEntry", "ورود سریال", "ثبت ورود سریال کالاها به انبار", 59542, () => {
            new frmEntryAndExitSerial(clsPublic.Serial_Type.Vorod).Show(Owner ?? (IWin32Window)this);
         });
         add("btnSerialExit", "خروج سریال", "ثبت خروج سریال کالاها از انبار", 59544, () => {
            new frmEntryAndExitSerial(clsPublic.Serial_Type.Khoroj).Show(Owner ?? (IWin32Window)this);
         });
         add("btnSerialEditEntry", "اصلاح ورود سریال", "مشاهده و اصلاح سند ورود سریال", 59151, () => {
            // Same form and type as the entry tile; the only difference is Tag set to "edit". The
            // exit-edit tile below pairs with the exit tile the same way.
            new frmEntryAndExitSerial(clsPublic.Serial_Type.Vorod) { Tag = "edit" }.Show(Owner ?? (IWin32Window)this);
         });
         add("btnSerialEditExit", "اصلاح خروج سریال", "مشاهده و اصلاح سند خروج سریال", 59151, () => {
            new frmEntryAndExitSerial(clsPublic.Serial_Type.Khoroj) { Tag = "edit" }.Show(Owner ?? (IWin32Window)this);
         });
         add("btnSerialStocktake", "انبارگردانی سریال", "انبارگردانی سریال‌ها و گزارش انبارگردانی", 59897, () => {
            // The report kind travels to the filter form as the enum name in Tag. Its labels and
            // panels are adjusted before Show so the form opens already set up for stocktaking.
            frmFilterSerialReport frm = new frmFilterSerialReport { Tag = clsPublic.NoeGozareshe_Serial.Anbargardani.ToString() };
            frm.lblTitr.Text = "انبارگردانی سریال";
            frm.lblSubTitle.Text = "جهت انبارگردانی بخشی خاص می توانید هر یک از آیتم های زیر را انتخاب کنید سپس نوع انبارگردانی را انتخاب نمایید و بر روی گزینه تایید کلیک کنید";
            frm.grpNoeAnbargardani.Visible = true;
            frm.grpDate.Visible = false;
            frm.Show(Owner ?? (IWin32Window)this);
         });
         add("btnSerialDiff", "مغایرت‌گیری سریال", "گزارش مغایرت سریال‌های موجود با شمارش انبار", 59897, () => {
            // Discrepancy report: the from-date panel is hidden and the to-date caption changed,
            // the same setup as the existing-serials report below.
            frmFilterSerialReport frm = new frmFilterSerialReport { Tag = clsPublic.NoeGozareshe_Serial.MoghayeratGiri.ToString() };
            frm.lblTitr.Text = "مغایرت گیری - لیست سریال های موجود";
            frm.pnlFromDate.Visible = false;
            frm.lblTodate.Text = "لیست سریال ها تا تاریخ :";
            frm.Show(Owner ?? (IWin32Window)this);
         });
         // The main window's own button for this job sits in its collapsed old serial menu.
         add("btnSerialDiffFiles", "مغایرت دو فایل سریال", "مقایسه سریال‌های دو فایل متنی و گزارش سریال‌های هر فایل", 59897, () => {
            (Owner as frmMain2)?.btnMoghayerat_Click(this, EventArgs.Empty);
         });
         // Search form opened with Tag "listeserial".
         add("btnSerialFind", "جستجوی سریال", "پیدا کردن یک سریال و سابقه ورود و خروج آن", 59169, () => {
            new frmSearchSerial { Tag = "listeserial" }.Show(Owner ?? (IWin32Window)this);
         });
         add("btnSerialReportExist", "گزارش سریال‌های موجود", "گزارش لیست سریال‌های موجود در انبار تا یک تاریخ", 59645, () => {
            frmFilterSerialReport frm = new frmFilterSerialReport { Tag = clsPublic.NoeGozareshe_Serial.SerialHayeMojod.ToString() };
            frm.lblTitr.Text = "لیست سریال های موجود";
            frm.pnlFromDate.Visible = false;
            frm.lblTodate.Text = "لیست سریال ها تا تاریخ :";
            frm.Show(Owner ?? (IWin32Window)this);
         });
         add("btnSerialReportExit", "گزارش سریال‌های خارج‌شده", "گزارش لیست سریال‌های خارج‌شده از انبار در یک بازه", 59645, () => {
            // Exit, entry and the two in/out reports differ only in Tag and title; all keep the
            // filter form's default date panels.
            frmFilterSerialReport frm = new frmFilterSerialReport { Tag = clsPublic.NoeGozareshe_Serial.KhorojeSerial.ToString() };
            frm.lblTitr.Text = "لیست سریال های خارج شده";
            frm.Show(Owner ?? (IWin32Window)this);
         });
         add("btnSerialReportEntry", "گزارش ورود سریال", "گزارش لیست سریال‌های واردشده به انبار در یک بازه", 59645, () => {
            frmFilterSerialReport frm = new frmFilterSerialReport { Tag = clsPublic.NoeGozareshe_Serial.VorodeSerial.ToString() };
            frm.lblTitr.Text = "لیست ورود سریال";
            frm.Show(Owner ?? (IWin32Window)this);
         });
         add("btnSerialReportInOutOne", "گزارش ورود و خروج سریال (یک ردیف)", "ورود و خروج هر سریال در یک ردیف", 59645, () => {
            frmFilterSerialReport frm = new frmFilterSerialReport { Tag = clsPublic.NoeGozareshe_Serial.VorodOKhorojeSerial_Serial_1_Radif.ToString() };
            frm.lblTitr.Text = "لیست ورود و خروج سریال";
            frm.Show(Owner ?? (IWin32Window)this);
         });
         add("btnSerialReportInOutTwo", "گزارش ورود و خروج سریال (ردیف جدا)", "ورود و خروج هر سریال در دو ردیف جدا", 59645, () => {
            frmFilterSerialReport frm = new frmFilterSerialReport { Tag = clsPublic.NoeGozareshe_Serial.VorodOKhorojeSerial_Serial_2_Radif.ToString() };
            frm.lblTitr.Text = "لیست ورود و خروج سریال";
            frm.Show(Owner ?? (IWin32Window)this);
         });
         add("btnSerialTransfer", "جابه‌جایی سریال و کالا", "انتقال سریال و کالا بین انبارها", 59563, () => {
            // Tag carries Document_Type.Vorod's name.
            new frm_Transfer_Serial_Or_Product_InRepository { Tag = Document_Type.Vorod.ToString() }.Show(Owner ?? (IWin32Window)this);
         });
         add("btnSerialTransferReport", "گزارش جابه‌جایی انبار", "گزارش انتقال سریال و کالا بین انبارها", 59645, () => {
            // No window is opened here; the report call is made directly on a new clsRepository.
            new Classes.clsRepository().Repository_Transfer_Report();
         });
         // Registered last, so the serial group is filtered and sized like the others, apart from
         // the special serial rules.
         groups.Add(grpSerial, tiles.ToArray());
      }
      /// <summary>
      /// کادر جستجوی امکانات و پیام «موردی یافت نشد»؛ در کد ساخته می‌شوند.
      /// </summary>
      private void BuildSearch() {
         // The host field is placed at a fixed spot in the header. txtSearch is added inside it as
         // the actual input.
         fldSearch = new LoginField {
            Icon = LoginFieldIcon.Search,
            Location = new Point(24, 13),
            Name = "fldSearch",
            RightToLeft = RightToLeft.Yes,
            Size = new Size(280, 42),
            TabIndex = 2,
         };
         txtSearch = new TextBox {
            Font = new Font("Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(178))),
            Name = "txtSearch",
            RightToLeft = RightToLeft.Yes,
            TabIndex = 0,
         };
         // Every edit re-runs the whole filter. There is no delay, so each keystroke hides and
         // shows tiles at once.
         txtSearch.TextChanged += (s, e) => ApplyFilter();
         txtSearch.KeyDown += txtSearch_KeyDown;
         fldSearch.Controls.Add(txtSearch);
         pnlHeader.Controls.Add(fldSearch);
         // Index 0 brings the field to the front, so it draws over pnlHeaderText, which fills the
         // header.
         pnlHeader.Controls.SetChildIndex(fldSearch, 0);
         // Starts hidden; ApplyFilter shows it when no tile matches. The width is replaced in
         // FitToContent.
         lblNoResult = new Label {
            Font = new Font("Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(178))),
            ForeColor = Color.FromArgb(100, 116, 139),
            Margin = new Padding(6, 40, 6, 0),
            Name = "lblNoResult",
            Size = new Size(836, 40),
            Text = "موردی یافت نشد.",
            TextAlign = ContentAlignment.MiddleCenter,
            Visible = false,
         };
         // Added after every group, so it always comes last in the flow.
         pnl.Controls.Add(lblNoResult);
         // Together with KeyPreview this sends typed characters to the search box from anywhere in
         // the form.
         KeyPress += frm_Tools_Panel_KeyPress;
      }

      /// <summary>
      /// نوشتار راهنمای جستجو داخل کادر خالی با EM_SETCUEBANNER.
      /// </summary>
      private void SetSearchCue() {
         // wParam 1 asks the edit control to keep the cue text visible even while it has focus.
         // This needs the window handle, which is why Load calls it.
         try { SendMessage(txtSearch.Handle, 0x1501, new IntPtr(1), "جستجوی امکانات..."); } catch (TypeLoadException) { } // no user32 under Mono: no cue text
      }

      /// <summary>
      /// Query words and tile text both pass through the same folding, so matching compares like
      /// with like.
      /// </summary>
      private static string NormalizeSearchText(string text) {
         return clsSearchWords.Fold(text);
      }

      /// <summary>
      /// فیلتر زنده: هر کاشی که با همه کلمات جستجو همخوان بود دیده می‌ماند و بقیه پنهان می‌شوند.
      /// گروه سریال تا چیزی تایپ نشده پنهان می‌ماند، مگر نمایش آن در تنظیمات روشن باشد. کاشی‌های ناموجود همیشه پنهان‌اند.
      /// </summary>
      private void ApplyFilter() {
         // An empty or all-space query gives zero words. All over an empty sequence is true, so
         // every available tile shows. Example: "چاپ لیست" gives two words, and a tile stays only
         // if its key contains both.
         string[] words = NormalizeSearchText(txtSearch.Text)
            .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
         bool anyVisible = false;
         // Suspending layout lets pnl rearrange once after all Visible changes, not once per tile.
         pnl.SuspendLayout();
         foreach (KeyValuePair<DefinitionGroupHeader, DefinitionTile[]> group in groups) {
            // The serial group is forced hidden only while the box is empty and the option is off.
            // Any typed word lets its tiles match normally.
            bool serialHidden = group.Key == grpSerial && !serialShown && words.Length == 0;
            bool groupMatch = false;
            foreach (DefinitionTile tile in group.Value) {
               // The header text is part of every tile's key, so typing a group's name shows all
               // of its tiles.
               string key = NormalizeSearchText(tile.Text + " " + tile.Description + " " + group.Key.Text);
               bool show = !serialHidden && !unavailableTiles.Contains(tile)
                  && words.All(w => key.Contains(w));
               tile.Visible = show;
               groupMatch |= show;
            }
            // A header is shown only while at least one of its tiles is.
            group.Key.Visible = groupMatch;
            anyVisible |= groupMatch;
         }
         lblNoResult.Visible = !anyVisible;
         pnl.ResumeLayout(true);
         // Example: with the option off, typing "سریال" shows serial tiles, so this becomes true
         // while serialSized is false and the form grows. Clearing the box flips both back and it
         // shrinks. FitToContent(false) resizes without re-centring.
         bool shouldShowSerial = serialShown || (words.Length > 0 && grpSerial.Visible);
         if (shouldShowSerial != serialSized) {
            serialSized = shouldShowSerial;
            FitToContent(false);
         }
      }

      /// <summary>
      /// Skips disabled tiles such as btnLearning. Order follows AllTiles, so the first match comes
      /// from the earliest group.
      /// </summary>
      private DefinitionTile FirstVisibleTile() {
         return AllTiles.FirstOrDefault(t => t.Visible && t.Enabled);
      }

      /// <summary>
      /// از جستجو: Enter اولین نتیجه را باز می‌کند، پایین به اولین کاشی می‌رود.
      /// </summary>
      private void txtSearch_KeyDown(object sender, KeyEventArgs e) {
         DefinitionTile first = FirstVisibleTile();
         // With no visible tile, Enter and Down reach the text box unchanged.
         if (first == null)
            return;
         if (e.KeyCode == Keys.Return) {
            // SuppressKeyPress keeps the Enter character from also reaching the text box after the
            // tile's click runs.
            e.Handled = e.SuppressKeyPress = true;
            first.PerformClick();
         } else if (e.KeyCode == Keys.Down) {
            e.Handled = true;
            first.Focus();
         }
      }
      /// <summary>
      /// نوشتن مستقیم: هر حرف چاپی بدون کلیک به کادر جستجو داده می‌شود.
      /// </summary>
      private void frm_Tools_Panel_KeyPress(object sender, KeyPressEventArgs e) {
         // Skips when the box already has focus (it receives the key itself), and skips control
         // and whitespace characters. A space pressed on a tile is therefore not typed into the
         // box.
         if (txtSearch.Focused || char.IsControl(e.KeyChar) || char.IsWhiteSpace(e.KeyChar))
            return;
         txtSearch.Focus();
         // SelectedText inserts the character at the caret, replacing any selection. This raises
         // TextChanged, which re-filters. Handled stops the original control from also getting the
         // key.
         txtSearch.SelectedText = e.KeyChar.ToString();
         e.Handled = true;
      }

        /// <summary>
        /// امکانات نامه‌نگاری و احکام ماموریت.
        /// </summary>
        private void AddLettersGroup() {
         // Letters group. Unlike the serial and custom-form tiles, these clicks run no access
         // check before opening their windows.
         Color accent = Letters.LetterKit.Accent;
         DefinitionGroupHeader grp = new DefinitionGroupHeader {
            AccentColor = accent,
            Name = "grpLetters",
            Size = grpSystem.Size,
            TabStop = false,
            Text = "نامه‌نگاری و احکام ماموریت",
         };
         pnl.Controls.Add(grp);
         pnl.SetFlowBreak(grp, true);

         // Both issue tiles open frmLetterIssue and differ only in the constructor argument. The
         // mission tile also has its own accent, separate from the header's.
         DefinitionTile btnLetter = NewWheelTile("btnLetterIssue", "صدور نامه", "برای چند شخص یا فهرست کد ملی با قالب آماده؛ مشخصات هر نفر خودکار پر می‌شود", 59157, accent);
         btnLetter.Click += (s, e) => new frmLetterIssue(1).Show(Owner ?? (IWin32Window)this);

         DefinitionTile btnMission = NewWheelTile("btnMissionIssue", "صدور حکم ماموریت", "مقصد، تاریخ رفت و برگشت، وسیله و موضوع؛ برای یک نفر یا یک گروه", 59145, Letters.LetterKit.MissionAccent);
         btnMission.Click += (s, e) => new frmLetterIssue(2).Show(Owner ?? (IWin32Window)this);

         DefinitionTile btnBook = NewWheelTile("btnLetterBook", "دفتر نامه‌ها و احکام", "گزارش نامه‌ها، اشخاص و روزهای ماموریت؛ چاپ دوباره، ابطال و Excel", 59897, accent);
         btnBook.Click += (s, e) => new frmLetterList().Show(Owner ?? (IWin32Window)this);

         DefinitionTile btnPersonList = NewWheelTile("btnLetterPersonList", "فهرست اشخاص با کد ملی", "فهرست کد ملی را بچسبانید؛ مشخصات دلخواه هر نفر از معرفی اشخاص، چاپ و Excel", 59604, accent);
         btnPersonList.Click += (s, e) => new frmLetterPersonList().Show(Owner ?? (IWin32Window)this);

         DefinitionTile btnTemplates = NewWheelTile("btnLetterTemplates", "قالب نامه‌ها", "ویرایشگر شبیه Word، ورود فایل Word، جای خالی‌ها با کشیدن و رها کردن، فرم روی تصویر", 59557, accent);
         btnTemplates.Click += (s, e) => new frmLetterTemplates().Show(Owner ?? (IWin32Window)this);

         DefinitionTile btnLetterPapers = NewWheelTile("btnLetterPapers", "قالب کاغذ و سربرگ", "اندازه کاغذ، حاشیه، تصویر سربرگ یا فرم چاپی و جای شماره و تاریخ", 59331, accent);
         btnLetterPapers.Click += (s, e) => new frmLetterPapers().Show(Owner ?? (IWin32Window)this);

         DefinitionTile btnLetterTitles = NewWheelTile("btnLetterTitles", "سرفصل‌ها", "سرفصل نامه‌ها با شماره‌گذاری و پیشوند جدا", 59628, accent);
         // Titles is the only letters tile opened as a modal dialog.
         btnLetterTitles.Click += (s, e) => { using (frmLetterTitles frm = new frmLetterTitles()) frm.ShowDialog(this); };

         groups.Add(grp, new[] { btnLetter, btnMission, btnBook, btnPersonList, btnTemplates, btnLetterPapers, btnLetterTitles });
      }

      /// <summary>
      /// امکانات دوره‌های آموزشی، حضور و غیاب، سوابق آموزشی اشخاص و طراحی چاپ‌ها.
      /// </summary>
      private void AddTrainingGroup() {
         // Training group, built the same way as the letters group.
         Color accent = Training.TrainingKit.Accent;
         DefinitionGroupHeader grp = new DefinitionGroupHeader {
            AccentColor = accent,
            Name = "grpTraining",
            Size = grpSystem.Size,
            TabStop = false,
            Text = "آموزش و دوره‌های آموزشی",
         };
         pnl.Controls.Add(grp);
         pnl.SetFlowBreak(grp, true);

         DefinitionTile btnNew = NewWheelTile("btnTrainingCourse", "دوره آموزشی تازه", "عنوان، استاد، مدت و شرکت‌کنندگان با کد ملی و نام؛ جلسه‌ها و مراحل آموزش", 59326, accent);
         btnNew.Click += (s, e) => new frmTrainingCourse().Show(Owner ?? (IWin32Window)this);

         DefinitionTile btnList = NewWheelTile("btnTrainingList", "فهرست آموزش‌ها", "همه دوره‌ها با استاد، تاریخ، نفرات و پیشرفت مراحل؛ اصلاح، چاپ و Excel", 59645, accent);
         // The list, attendance and people tiles all open frmTrainingList and differ only in
         // constructor arguments: (0), (0, 1) and (1).
         btnList.Click += (s, e) => new frmTrainingList(0).Show(Owner ?? (IWin32Window)this);

         DefinitionTile btnAttendance = NewWheelTile("btnTrainingAttendance", "حضور و غیاب", "دوره را انتخاب کنید؛ هر نفر یک ردیف و هر جلسه یک ستون، برگه امضای جلسه", 59861, Training.TrainingKit.AttendAccent);
         btnAttendance.Click += (s, e) => new frmTrainingList(0, 1).Show(Owner ?? (IWin32Window)this);

         DefinitionTile btnPerson = NewWheelTile("btnTrainingPeople", "سوابق آموزشی اشخاص", "دوره‌ها و ساعت حضور هر نفر با مشخصات و فیلدهای سفارشی اشخاص", 59604, accent);
         btnPerson.Click += (s, e) => new frmTrainingList(1).Show(Owner ?? (IWin32Window)this);

         DefinitionTile btnPrints = NewWheelTile("btnTrainingPrints", "طراحی چاپ‌های آموزش", "فهرست، مشخصات دوره، حضور و غیاب، برگه امضا، گواهی و سوابق با طراح Stimulsoft", 59280, accent);
         // The prints designer opens modally and receives null.
         btnPrints.Click += (s, e) => { using (frmTrainingPrints frm = new frmTrainingPrints(null)) frm.ShowDialog(this); };

         groups.Add(grp, new[] { btnNew, btnList, btnAttendance, btnPerson, btnPrints });
      }

        /// <summary>
        /// گردونه شانس: چرخاندن، تنظیم و گزارش گردونه.
        /// </summary>
        private void AddWheelGroup() {
         // Wheel group; its accent is the same colour StyleArchiveMenu uses.
         Color accent = Color.FromArgb(217, 119, 6);
         DefinitionGroupHeader grp = new DefinitionGroupHeader {
            AccentColor = accent,
            Name = "grpWheel",
            Size = grpSystem.Size,
            TabStop = false,
            Text = "گردونه شانس (جذب مشتری)",
         };
         pnl.Controls.Add(grp);
         pnl.SetFlowBreak(grp, true);
         DefinitionTile btnRun = NewWheelTile("btnWheelRun", "چرخاندن گردونه", "گردونه برای مشتری، با ثبت نام و موبایل", 59188, accent);
         btnRun.Click += (s, e) => {
            // The panel is hidden, not closed, before the wheel window shows; nothing here shows
            // it again.
            Hide();
            Wheel.frmWheel.ShowOrActivate(false);
         };
         DefinitionTile btnManage = NewWheelTile("btnWheelManage", "تنظیم گردونه‌ها", "عنوان‌ها، خانه‌ها، رنگ‌ها و مدت اعتبار جایزه", 59155, accent);
         btnManage.Click += (s, e) => {
            using (Wheel.frmWheelManage frm = new Wheel.frmWheelManage())
               frm.ShowDialog(this);
         };
         DefinitionTile btnReport = NewWheelTile("btnWheelReport", "گزارش گردونه", "افراد، موبایل و نتیجه هر چرخش؛ چاپ و Excel", 59897, accent);
         btnReport.Click += (s, e) => {
            using (Wheel.frmWheelReport frm = new Wheel.frmWheelReport(0))
               frm.ShowDialog(this);
         };
         groups.Add(grp, new[] { btnRun, btnManage, btnReport });
      }

        /// <summary>
        /// فرم‌ساز و فرم‌های سفارشی فعالی که در امکانات نمایش داده می‌شوند.
        /// </summary>
        private void AddCustomFormsGroup() {
         // Custom-forms group: the builder tile plus one tile per qualifying saved form.
         Color accent = Color.FromArgb(79, 70, 229);
         DefinitionGroupHeader grp = new DefinitionGroupHeader {
            AccentColor = accent,
            Name = "grpCustomForms",
            Size = grpSystem.Size,
            TabStop = false,
            Text = "فرم‌ساز و فرم‌های سفارشی",
         };
         pnl.Controls.Add(grp);
         pnl.SetFlowBreak(grp, true);
         List<DefinitionTile> tiles = new List<DefinitionTile>();

         DefinitionTile btnBuilder = NewWheelTile("btnFormBuilder", "فرم‌ساز", "فرم دلخواه بسازید و به فاکتور، سند، اشخاص و کالا وصل کنید", 59557, accent);
         btnBuilder.Click += (s, e) => { using (CustomForms.frmCustomForms frm = new CustomForms.frmCustomForms()) frm.ShowDialog(this); };
         tiles.Add(btnBuilder);

         List<CustomForms.CustomFormDef> defs;
         // If loading definitions fails, the error is logged and the group keeps only the builder
         // tile instead of stopping the panel from opening.
         try { defs = CustomForms.CustomFormDb.Forms(); }
         catch (Exception ex) {
            clsErrorLog.Write(ex, "فهرست فرم‌های سفارشی صفحه امکانات");
            defs = new List<CustomForms.CustomFormDef>();
         }
         int index = 0;
         // Only forms that are both active and marked for the tools panel get a tile.
         foreach (CustomForms.CustomFormDef def in defs.Where(d => d.Active && d.ShowInTools)) {
            // The click handler captures this local, so each tile keeps its own definition.
            CustomForms.CustomFormDef form = def;
            // A blank description falls back to the record count with thousands separators, e.g.
            // 1234 becomes "1,234 …", before clsDigits.Convert is applied to the whole string.
            string description = !string.IsNullOrEmpty(def.Description)
               ? def.Description
               : clsDigits.Convert(def.RecordCount.ToString("#,0") + " رکورد ثبت‌شده؛ ثبت، جستجو، چاپ و Excel");
            // ++index numbers the tile names btnCustomForm1, btnCustomForm2 and so on, in list
            // order.
            DefinitionTile tile = NewWheelTile("btnCustomForm" + ++index, def.Title, description, def.Glyph, def.AccentColor);
            tile.Click += (s, e) => {
               if (!clsAccess.Demand("tools.customforms.open", this))
                  return;
               // The definition is reloaded by Id at click time so the records window sees current
               // settings. If that lookup returns null, the copy captured when the panel was built
               // is used.
               CustomForms.CustomFormDef fresh = CustomForms.CustomFormDb.Form(form.Id) ?? form;
               using (CustomForms.frmCustomFormRecords frm = new CustomForms.frmCustomFormRecords(fresh))
                  frm.ShowDialog(this);
            };
            tiles.Add(tile);
         }
         groups.Add(grp, tiles.ToArray());
      }
        /// <summary>
        /// The glyph number is cast to one char as the icon string. Size copies btnTools1 so every
        /// tile matches the size FitToContent assumes. The tile is appended to pnl's end and must
        /// still be added to groups by the caller.
        /// </summary>
        private DefinitionTile NewWheelTile(string name, string text, string description, int glyph, Color accent) {
            DefinitionTile tile = new DefinitionTile {
                AccentColor = accent,
                Description = description,
                Glyph = ((char)glyph).ToString(),
                Name = name,
                Size = btnTools1.Size,
                Text = text,
            };
            pnl.Controls.Add(tile);
            return tile;
        }

        /// <summary>
        /// A flat view of all groups' tiles, rebuilt on each access, in the order groups yields
        /// them.
        /// </summary>
        private IEnumerable<DefinitionTile> AllTiles {
            get { return groups.Values.SelectMany(t => t); }
        }

      private void btnRasGirieChek_Click(object sender, EventArgs e) {
         AppMessageBox.Show("این قسمت در نسخه سیلور فعال میباشد.");
      }

      /// <summary>
      /// Opens the archive menu at the tile's right edge, 6 pixels above its bottom, instead of
      /// running an action directly.
      /// </summary>
      private void btnBayganieMadarek_Click(object sender, EventArgs e) {
         contextMenuStrip1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
         contextMenuStrip1.Show(
             btnBayganieMadarek,
             new Point(btnBayganieMadarek.Width, btnBayganieMadarek.Height - 6)
         );
      }

      private void btnSendMessageToFactory_Click(object sender, EventArgs e) {
         // The panel hides and the message window opens non-modally with no owner. Settings does
         // the same.
         Hide();
         frmSendMessageToFactory frm = new frmSendMessageToFactory();
         frm.Show();
      }

      /// <summary>
      /// Backup and restore share frmRestoreBackUp; Tag "backup" or "restore" is the only
      /// difference. The panel stays hidden after the dialog closes.
      /// </summary>
      private void btnBackUp_Click(object sender, EventArgs e) {
         Hide();
         new frmRestoreBackUp { Tag = "backup" }.ShowDialog(this);
      }

      private void btnRestoreBackUp_Click(object sender, EventArgs e) {
         Hide();
         new frmRestoreBackUp { Tag = "restore" }.ShowDialog(this);
      }

      private void btnTools1_Click(object sender, EventArgs e) {
         Hide();
         frmSettings frm = new frmSettings();
         frm.Show();
      }
        /// <summary>
        /// چیدمان و ظاهر منوی بایگانی مدارک، همراه با افزودن گروهی و ثبت خودکار از پوشه.
        /// </summary>
        private void StyleArchiveMenu() {
         // Reorders and restyles the designer menu and adds two items. Result: list, title, add,
         // batch, watch, edit. The list item is moved from third place to the top, batch goes in
         // after add, and watch after batch.
         Color accent = Color.FromArgb(217, 119, 6);
         contextMenuStrip1.Items.Remove(mnuDocumentList);
         contextMenuStrip1.Items.Insert(0, mnuDocumentList);
         mnuDocumentList.Text = "بایگانی مدارک";
         mnuAddDocument.Text = "بایگانی مدرک تازه";
         mnuEditdocument.Text = "اصلاح مدرک";
         mnuDocumentTitle.Text = "عنوان‌ها و گروه‌بندی";
         ToolStripMenuItem mnuBatch = new ToolStripMenuItem("افزودن گروهی مدرک");
         mnuBatch.Name = "mnuBatchDocument";
         mnuBatch.Click += (s, e) => ShowArchiveForm(new frmArchiveBatch());
         contextMenuStrip1.Items.Insert(contextMenuStrip1.Items.IndexOf(mnuAddDocument) + 1, mnuBatch);
         ToolStripMenuItem mnuWatch = new ToolStripMenuItem("ثبت خودکار مدارک از پوشه (OCR)");
         mnuWatch.Name = "mnuWatchDocument";
         mnuWatch.Click += (s, e) => ShowArchiveForm(new frmArchiveWatch());
         contextMenuStrip1.Items.Insert(contextMenuStrip1.Items.IndexOf(mnuBatch) + 1, mnuWatch);
         // MenuPanel calls run after every item is in place, so the two new items are styled too.
         MenuPanel.Attach(contextMenuStrip1, "مدیریت مدارک", "بایگانی قرارداد، نامه، تصویر و هر فایلی در عنوان‌های دلخواه", accent, false, null, 59320);
         MenuPanel.Item(mnuDocumentList, 59645, CheckFormKit.Accent, "جستجو در مدارک و فایل‌ها، پیش‌نمایش و باز کردن فایل");
         MenuPanel.Item(mnuAddDocument, 59152, CheckFormKit.Success, "شماره و تاریخ، عنوان، شرح و فایل‌های پیوست");
         MenuPanel.Item(mnuBatch, 59575, Color.FromArgb(13, 148, 136), "فایل‌ها یا یک پوشه؛ نام فایل = کد شخص، کد ملی یا فیلد دیگر");
         MenuPanel.Item(mnuWatch, 59170, Color.FromArgb(124, 58, 237),
            "تصویر مدرک را در پوشه بیندازید؛ با کد ملی یا شماره‌های دیگر به مدارک همان شخص می‌رود");
         MenuPanel.Item(mnuEditdocument, 59151, Color.FromArgb(234, 88, 12), "با شماره مدرک یا انتخاب از فهرست");
         // The title item is set as the start of its own group before its item styling is applied.
         MenuPanel.Group(mnuDocumentTitle, "تعریف‌ها");
         MenuPanel.Item(mnuDocumentTitle, 59628, accent, "عنوان‌ها مثل پوشه‌اند و زیرعنوان می‌گیرند");
        }

        /// <summary>
        /// All archive windows open non-modally, owned by the panel's owner when set, so the panel
        /// stays usable.
        /// </summary>
        private void ShowArchiveForm(Form form) {
         form.Show(Owner ?? (IWin32Window)this);
        }

        private void mnuDocumentTitle_Click(object sender, EventArgs e) {
         ShowArchiveForm(new frmArchive());
        }

        private void mnuAddDocument_Click(object sender, EventArgs e) {
         ShowArchiveForm(new frmArchiveDetails());
        }

        private void mnuDocumentList_Click(object sender, EventArgs e) {
         ShowArchiveForm(new frmArchiveList());
        }

        private void mnuEditdocument_Click(object sender, EventArgs e) {
         // Edit reuses the add form with Tag "edit".
         ShowArchiveForm(new frmArchiveDetails() { Tag = "edit" });
        }
        /// <summary>
        /// About and license dialog, modal and disposed on close.
        /// </summary>
        private void btnContactUs_Click(object sender, EventArgs e) {
         using (frmAboutLicense frm = new frmAboutLicense())
            frm.ShowDialog(this);
      }

      private void btnConnectFromInternet_Click(object sender, EventArgs e) {
         // The panel hides before the site opens and is not shown again here.
         Hide();
         clsPublic.OpenUrl("https://vendor.example");
      }

      /// <summary>
      /// The designer starts this tile disabled, so this handler cannot run until something enables
      /// it.
      /// </summary>
      private void btnLearning_Click(object sender, EventArgs e) {
         using (frmLearningSlides frm = new frmLearningSlides(0))
            frm.ShowDialog(this);
      }

      /// <summary>
      /// Label printing is modal. Load marks this tile unavailable for the Silver and Student
      /// program types, so it is never shown for them.
      /// </summary>
      private void lblPrintLabel_Click(object sender, EventArgs e) {
         frmPrintLabel frm = new frmPrintLabel();
         frm.ShowDialog(this);
      }

      private void frm_Tools_Panel_Load(object sender, EventArgs e) {
         // Only the label tile is withheld here; ApplyFilter and FitToContent both read
         // unavailableTiles.
         if (Program.int_Program_Type == (int)ObvaVo.Windows.Enumaration.ProgramType.Silver ||
             Program.int_Program_Type == (int)ObvaVo.Windows.Enumaration.ProgramType.Student) {
            unavailableTiles.Add(lblPrintLabel);
         }

         // Syncing first means the ApplyFilter call below, with an empty box, finds nothing to
         // change and does not resize a second time.
         serialSized = serialShown;
         SetSearchCue();
         // The first sizing also centres the form; later calls from ApplyFilter do not.
         FitToContent(true);
         ApplyFilter();
      }
        /// <summary>
        /// اندازه فرم بر اساس تعداد کاشی‌های هر گروه.
        /// </summary>
        private void FitToContent(bool center) {
            // Height adds, for each group with countable tiles, one header plus whole tile rows.
            // Example: 9 system tiles give (9 + 3) / 4 = 3 rows, 4 documents tiles give 1 row, and
            // 5 give 2.
            int rowHeight = btnTools1.Height + btnTools1.Margin.Vertical;
            // Starts from the 68-pixel header plus pnl's vertical padding (4 + 16), so 88 before
            // any group.
            int height = pnlHeader.Height + pnl.Padding.Vertical;
            foreach (KeyValuePair<DefinitionGroupHeader, DefinitionTile[]> group in groups) {
                // Search-hidden tiles still count; only unavailable tiles, and the whole serial
                // group while serialSized is false, are left out. Typing therefore changes the
                // size only through the serial rule.
                int tiles = (group.Key == grpSerial && !serialSized)
                    ? 0 : group.Value.Count(t => !unavailableTiles.Contains(t));
                if (tiles == 0) continue;
                height += group.Key.Height + group.Key.Margin.Vertical;
                height += ((tiles + TilesPerRow - 1) / TilesPerRow) * rowHeight;
            }
            int width = pnl.Padding.Horizontal
                + TilesPerRow * (btnTools1.Width + btnTools1.Margin.Horizontal);
            // The tallest client area that still fits the working area, after the window frame and
            // a further 40 pixels.
            int maxHeight = Screen.FromControl(this).WorkingArea.Height
                - (Height - ClientSize.Height) - 40;
            // When the content is taller than that, the panel scrolls instead. The width grows by
            // the scrollbar so four tiles still fit per row.
            pnl.AutoScroll = height > maxHeight;
            if (pnl.AutoScroll) {
                height = maxHeight;
                width += SystemInformation.VerticalScrollBarWidth;
            }
            // Height is never below header plus 180, e.g. 68 + 180 = 248, even when few groups
            // remain.
            ClientSize = new Size(width, Math.Max(height, pnlHeader.Height + 180));
            // The header width is the four-tile row minus the header's own horizontal margin, so
            // each header spans the row exactly. The no-result label gets the same width.
            int groupWidth = TilesPerRow * (btnTools1.Width + btnTools1.Margin.Horizontal) - grpSystem.Margin.Horizontal;
            foreach (DefinitionGroupHeader g in groups.Keys)
                g.Width = groupWidth;
            lblNoResult.Width = groupWidth;
            if (center)
                CenterToScreen();
        }
      /// <summary>
      /// علامت‌گذاری کلیدهای جهت به عنوان کلیدهای ورودی.
      /// </summary>
      private void tile_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
         // Without this the form treats arrow keys as focus-navigation keys and tile_KeyDown never
         // sees them.
         if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
            e.IsInputKey = true;
      }
        /// <summary>
        /// جابه‌جایی با کلیدهای جهت بین کاشی‌های دیده‌شده و فعال همه گروه‌ها؛ بالا در ردیف اول به کادر جستجو برمی‌گردد.
        /// </summary>
      private void tile_KeyDown(object sender, KeyEventArgs e) {
         // Picks the nearest visible, enabled tile in the arrow's direction by screen position,
         // across all groups. In this right-to-left flow, Left therefore moves to the next tile in
         // reading order.
         DefinitionTile current = (DefinitionTile)sender;
         Point from = Center(current);
         DefinitionTile best = null;
         int bestScore = int.MaxValue;
         foreach (DefinitionTile tile in AllTiles) {
            if (tile == current || !tile.Visible || !tile.Enabled) continue;
            Point to = Center(tile);
            int dx = to.X - from.X;
            int dy = to.Y - from.Y;
            int forward, across;
            switch (e.KeyCode) {
               case Keys.Down:
                  forward = dy;
                  across = Math.Abs(dx);
                  break;
               case Keys.Up:
                  forward = -dy;
                  across = Math.Abs(dx);
                  break;
               case Keys.Left:
                  forward = -dx;
                  across = Math.Abs(dy);
                  break;
               case Keys.Right:
                  forward = dx;
                  across = Math.Abs(dy);
                  break;
               default:
                  return;
            }
            // Tiles level with or behind the current one in the arrow's direction are skipped.
            if (forward <= 0)
               continue;
            // Sideways offset counts three times as much as forward distance. Example: from centre
            // (100,100), pressing Down, a tile at (100,190) scores 90. One at (330,190) scores 90
            // + 230 × 3 = 780, so the one straight below wins.
            int score = forward + across * 3;
            if (score < bestScore) {
               bestScore = score;
               best = tile;
            }
         }
         // When no tile lies in the direction, only Up moves on, to the search box; other arrows
         // keep focus where it is.
         if (best != null)
            best.Focus();
         else if (e.KeyCode == Keys.Up)
            txtSearch.Focus();
         e.Handled = true;
      }

      /// <summary>
      /// Uses the control's position in its parent. All tiles share pnl as parent, so their centres
      /// are comparable.
      /// </summary>
      private static Point Center(Control c) {
         return new Point(c.Left + c.Width / 2, c.Top + c.Height / 2);
      }
   }
}
