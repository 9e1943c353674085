/*
 * Adds cards to the settings form at run time and saves what the user chooses on them. Each
 * Add…Card method builds a SettingsCard with its toggles, places it below an existing card (or,
 * for the print-logo card, at the top of tabPage2), and subscribes to Load to fill the controls
 * from clsOption or clsPrintLogo. The matching Save… method writes the control values back. The
 * print-logo section holds a chosen or removed image in printLogoPending and printLogoRemoved
 * until it is saved, and keeps the preview, slider and labels in step under the printLogoBusy
 * guard. The modules section shows a license summary and asks for a trial or a full license when a
 * module is newly turned on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    public partial class frmSettings : frmJaltelin
    {
        private void btnSelectAutoBackPath_Click(System.Object sender, System.EventArgs e)
        {
            folderBrowserDialog1.Description = "اطلاعات در کدام مسیر به صورت اتوماتیک ذخیره شود ؟";
            folderBrowserDialog1.ShowNewFolderButton = true;

            // Only an OK result replaces the path, so cancelling leaves txtAutoBackupPath
            // unchanged.
            if (folderBrowserDialog1.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                txtAutoBackupPath.Text = folderBrowserDialog1.SelectedPath.ToString();
            }
        }

        // کارت «امضای نرم‌افزار روی چاپ» را به انتهای برگهٔ تنظیمات می‌چسباند
        private void AddPrintCreditSettingsCard()
        {
            // Picks the lowest card that exists, in order of preference, so the new card lands
            // below it. The (Control) cast gives the ?? chain a common type.
            Control anchor = cardMultiCurrency ?? (Control)cardDigits ?? cardPaths;
            cardPrintCredit = new SettingsCard();
            cardPrintCredit.Title = "امضای نرم‌افزار روی چاپ";
            cardPrintCredit.Name = "cardPrintCredit";
            cardPrintCredit.RightToLeft = RightToLeft.Yes;
            // The card sits 12 pixels below the anchor, takes its width and anchoring, and has a
            // fixed height of 130 to fit one toggle and one info line.
            cardPrintCredit.Location = new Point(anchor.Left, anchor.Bottom + 12);
            cardPrintCredit.Size = new Size(anchor.Width, 130);
            cardPrintCredit.Anchor = anchor.Anchor;

            chkPrintCredit = new ToggleSwitch();
            chkPrintCredit.Name = "chkPrintCredit";
            chkPrintCredit.Text = "نمایش تبلیغات iHesab (نام و تلفن) کنار صفحه هنگام چاپ";
            chkPrintCredit.SetBounds(16, 52, cardPrintCredit.Width - 32, 28);
            chkPrintCredit.UseVisualStyleBackColor = true;

            Label lblInfo = new Label();
            lblInfo.AutoSize = false;
            lblInfo.BackColor = Color.Transparent;
            lblInfo.ForeColor = Color.FromArgb(107, 114, 128);
            lblInfo.RightToLeft = RightToLeft.Yes;
            lblInfo.TextAlign = ContentAlignment.MiddleRight;
            lblInfo.Text = "اگر خاموش باشد روی فاکتورها، گزارش‌ها و فیش‌ها نوشته iHesab چاپ نمی‌شود.";
            lblInfo.SetBounds(16, 88, cardPrintCredit.Width - 32, 22);

            cardPrintCredit.Controls.Add(chkPrintCredit);
            cardPrintCredit.Controls.Add(lblInfo);
            // The card goes into whatever container holds the anchor, not into a fixed tab.
            anchor.Parent.Controls.Add(cardPrintCredit);

            // The value is read only when Load fires, so this method must run before the form
            // loads. If reading the option throws, the empty catch leaves the toggle as it was.
            this.Load += (o, e) =>
            {
                try { chkPrintCredit.Checked = clsOption.PrintCredit; } catch (Exception) { }
            };
        }

        // ذخیره گزینه امضای نرم‌افزار روی چاپ
        private void SavePrintCreditSettings()
        {
            clsOption.PrintCredit = chkPrintCredit.Checked;
        }
        // کارت «لوگوی چاپ فاکتور و رسید» را به پایان برگهٔ تنظیمات (تب اصلی) می‌چسباند
        // و‌ کارت‌های موجود را پایین می‌آورد تا روی آن ننشینند
        private void AddPrintLogoSettingsCard()
        {
            // Moves every control already on tabPage2 down by 352, which is the card height of 340
            // plus a 12-pixel gap. This opens room at the top for the new card.
            foreach (Control c in tabPage2.Controls)
            {
                c.Top += 352;
            }

            cardPrintLogo = new SettingsCard();
            cardPrintLogo.Title = "لوگوی چاپ فاکتور و رسید";
            cardPrintLogo.Name = "cardPrintLogo";
            cardPrintLogo.BackColor = Color.White;
            cardPrintLogo.RightToLeft = RightToLeft.Yes;
            // cardInvoiceLayout has already been shifted if it belongs to tabPage2, so subtracting
            // 352 puts the new card at its old top. For example, an old Top of 20 becomes 372, and
            // the card then sits at 20 and ends at 360, 12 pixels above it.
            cardPrintLogo.Location = new Point(cardInvoiceLayout.Left, cardInvoiceLayout.Top - 340 - 12);
            cardPrintLogo.Size = new Size(cardInvoiceLayout.Width, 340);
            cardPrintLogo.Anchor = cardInvoiceLayout.Anchor;

            // The layout is measured from the right edge because the card is right-to-left. With a
            // card width of 800, inner and right are 784, the 440-wide settings column starts at
            // x=344, and the load button starts at 634.
            int inner = cardPrintLogo.Width - 16;             // عرض محتوای کارت (راست به چپ)
            int controlsWidth = 440;                          // عرض ناحیهٔ تنظیمات سمت راست
            int right = inner;

            // ---- ردیف بارگذاری: راست = توضیح وضعیت، چپ = دکمه‌های حذف و بارگذاری ----
            lblPrintLogoState = PrintLogoLabel("", right - controlsWidth, 50, controlsWidth, 22, ContentAlignment.MiddleRight);
            lblPrintLogoState.ForeColor = Color.FromArgb(75, 85, 99);
            btnPrintLogoLoad = PrintLogoButton("بارگذاری لوگو...", right - 150, 80, 150);
            // The remove button sits 10 pixels left of the 150-wide load button. With right at 784
            // it spans 514 to 624.
            btnPrintLogoRemove = PrintLogoButton("حذف لوگو", right - 150 - 10 - 110, 80, 110);
            btnPrintLogoLoad.Click += (a, b) => PrintLogoLoad();
            btnPrintLogoRemove.Click += (a, b) => PrintLogoRemove();

            // ---- گزینه‌های مقصد چاپ ----
            chkPrintLogoInvoice = PrintLogoToggle("چاپ لوگو روی فاکتورها (فروش، خرید، پیش‌فاکتور و ...)", right - controlsWidth, 122, controlsWidth);
            chkPrintLogoReceipt = PrintLogoToggle("چاپ لوگو روی رسید دریافت و پرداخت وجه", right - controlsWidth, 152, controlsWidth);

            // ---- اندازه لوگو (میلی‌متر روی برگهٔ چاپ) ----
            Label lblSize = PrintLogoLabel("اندازه لوگو:", right - 90, 190, 90, 24, ContentAlignment.MiddleRight);
            trkPrintLogoSize = new TrackBar();
            trkPrintLogoSize.Name = "trkPrintLogoSize";
            // The slider range of 8 to 60 is the logo height in millimetres. SyncPrintLogoControls
            // clamps stored heights into this range before assigning them.
            trkPrintLogoSize.Minimum = 8;
            trkPrintLogoSize.Maximum = 60;
            trkPrintLogoSize.TickFrequency = 6;
            trkPrintLogoSize.SmallChange = 1;
            trkPrintLogoSize.LargeChange = 4;
            // The slider sits left of the 90-wide caption, and the millimetre readout sits left of
            // the slider.
            trkPrintLogoSize.SetBounds(right - 90 - 250, 184, 250, 36);
            lblPrintLogoSize = PrintLogoLabel("", right - 90 - 250 - 80, 190, 76, 24, ContentAlignment.MiddleLeft);
            cardPrintLogo.Controls.Add(trkPrintLogoSize);

            // راهنما
            Label lblHint = PrintLogoLabel("لوگو را با موس روی برگه کوچک سمت چپ بکشید تا جایش عوض شود (با کلیدهای جهت‌دار هم می‌شود). لوگو هر شکلی (PNG با زمینه شفاف بهتر است) و هر اندازه‌ای باشد خودکار کوچک می‌شود. اگر طرح فاکتورتان را با طراح گزارش ساخته‌اید و یک کادر «تصویر» به نام StoreLogo در آن گذاشته‌اید، لوگو همان‌جا چاپ می‌شود.", right - controlsWidth, 226, controlsWidth, 100, ContentAlignment.TopRight);
            lblHint.ForeColor = Color.FromArgb(107, 114, 128);

            // ---- پیش‌نمایش زنده (چپ کارت) ----
            prvPrintLogo = new PrintLogoPreview();
            prvPrintLogo.Name = "prvPrintLogo";
            // The preview takes the left strip of the card, from 16 to 234, beside the settings
            // column.
            prvPrintLogo.SetBounds(16, 48, 218, 280);
            // When the user drags the logo in the preview, the controls are refreshed but the
            // slider keeps its value.
            prvPrintLogo.Changed += (a, b) => SyncPrintLogoControls(false);
            cardPrintLogo.Controls.Add(prvPrintLogo);

            trkPrintLogoSize.ValueChanged += (a, b) =>
            {
                // printLogoBusy is set while code assigns the slider itself. This stops that
                // assignment from being written back into the layout and repainting the preview.
                if (printLogoBusy) return;
                // The slider edits the preview's layout object directly. The change is saved only
                // when SavePrintLogoSettings clones that layout.
                prvPrintLogo.LogoLayout.HeightMm = trkPrintLogoSize.Value;
                prvPrintLogo.Invalidate();
                lblPrintLogoSize.Text = clsDigits.Convert(trkPrintLogoSize.Value + " میلی‌متر");
            };

            tabPage2.Controls.Add(cardPrintLogo);

            // مقدار اولیهٔ کنترل‌ها از مدل چاپ پس از ساخت فرم
            this.Load += (o, e) =>
            {
                try
                {
                    // printLogoBusy stays set while the preview receives the stored layout and
                    // image. It is cleared before SyncPrintLogoControls(true), which sets it again
                    // around the slider assignment.
                    clsPrintLogo.Settings s = clsPrintLogo.Get();
                    printLogoBusy = true;
                    chkPrintLogoInvoice.Checked = s.OnInvoice;
                    chkPrintLogoReceipt.Checked = s.OnReceipt;
                    prvPrintLogo.LogoLayout = s;
                    prvPrintLogo.Logo = clsPrintLogo.Current;
                    printLogoBusy = false;
                    SyncPrintLogoControls(true);
                }
                catch (Exception) { printLogoBusy = false; }
            };
        }
        #region لوگوی چاپ — ساخت و منطق

        /// <summary>
        /// Every label these helpers make is added straight to cardPrintLogo, so cardPrintLogo must
        /// exist before any of them is called.
        /// </summary>
        private Label PrintLogoLabel(string text, int x, int y, int width, int height, ContentAlignment align)
        {
            Label l = new Label();
            l.AutoSize = false;
            l.BackColor = Color.Transparent;
            l.ForeColor = Color.FromArgb(75, 85, 99);
            l.RightToLeft = RightToLeft.Yes;
            l.TextAlign = align;
            l.Font = MyEmailFont;
            l.Text = text;
            l.SetBounds(x, y, width, height);
            cardPrintLogo.Controls.Add(l);
            return l;
        }

        private Button PrintLogoButton(string text, int x, int y, int width)
        {
            Button b = new Button();
            b.Text = text;
            b.RightToLeft = RightToLeft.Yes;
            b.FlatStyle = FlatStyle.System;
            b.Font = MyEmailFont;
            // Buttons are always 30 pixels tall, and toggles 28, so rows line up across the card.
            b.SetBounds(x, y, width, 30);
            cardPrintLogo.Controls.Add(b);
            return b;
        }

        private ToggleSwitch PrintLogoToggle(string text, int x, int y, int width)
        {
            ToggleSwitch t = new ToggleSwitch();
            t.Text = text;
            t.UseVisualStyleBackColor = true;
            t.SetBounds(x, y, width, 28);
            cardPrintLogo.Controls.Add(t);
            return t;
        }

        // همگام‌سازی دکمه‌ها و برچسب‌ها با وضعیت فعلی لوگو
        private void SyncPrintLogoControls(bool updateSlider)
        {
            Image shown = prvPrintLogo.Logo;
            bool has = shown != null;

            // There are three states. A logo shows its pixel size, plus a note when it is still
            // pending. With no logo, the label shows either that the removal will happen on save,
            // or that no logo has been loaded. A pending 400 by 200 image reads "(400 × 200 …)"
            // with digits converted by clsDigits.
            lblPrintLogoState.Text = has
                ? clsDigits.Convert("لوگو آماده است (" + shown.Width + " × " + shown.Height + " پیکسل)"
                    + (printLogoPending != null ? " — با «ذخیره» ثبت می‌شود" : ""))
                : printLogoRemoved
                    ? "لوگو با «ذخیره» حذف می‌شود."
                    : "هنوز لوگویی بارگذاری نشده است.";

            btnPrintLogoRemove.Enabled = has;
            // With no logo, the target toggles and the size slider are disabled, because there is
            // nothing to place.
            chkPrintLogoInvoice.Enabled = chkPrintLogoReceipt.Enabled = trkPrintLogoSize.Enabled = has;

            if (updateSlider)
            {
                printLogoBusy = true;
                // The stored height is clamped into 8 to 60 before assignment. For example, 75
                // becomes 60 and 3 becomes 8. printLogoBusy keeps the handler from writing the
                // clamped value back.
                trkPrintLogoSize.Value = Math.Max(trkPrintLogoSize.Minimum, Math.Min(trkPrintLogoSize.Maximum, prvPrintLogo.LogoLayout.HeightMm));
                printLogoBusy = false;
            }
            // The readout shows the layout's own HeightMm rather than the slider value.
            lblPrintLogoSize.Text = clsDigits.Convert(prvPrintLogo.LogoLayout.HeightMm + " میلی‌متر");
        }

        // انتخاب فایل تصویر و کوچک‌سازی (با حفظ نسبت تصویر) تا سقف ابعاد لوگو
        private void PrintLogoLoad()
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = "انتخاب لوگو";
                dlg.Filter = "تصویر (*.png;*.jpg;*.jpeg;*.bmp;*.gif)|*.png;*.jpg;*.jpeg;*.bmp;*.gif";
                if (dlg.ShowDialog(this) != DialogResult.OK) return;

                try
                {
                    Bitmap bmp;
                    // The file is read into memory first, so ReadAllBytes closes the file before
                    // decoding. Only the bitmap returned by clsPrintLogo.Fit is kept; src is
                    // disposed when the using block ends.
                    using (Image src = Image.FromStream(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(dlg.FileName))))
                    {
                        bmp = clsPrintLogo.Fit(src);
                    }
                    // The form owns a pending bitmap until it is saved, so an earlier unsaved
                    // choice is disposed before it is replaced.
                    if (printLogoPending != null) printLogoPending.Dispose();
                    printLogoPending = bmp;
                    // Loading a new image cancels an earlier remove request.
                    printLogoRemoved = false;
                    prvPrintLogo.Logo = bmp;
                    SyncPrintLogoControls(false);
                }
                catch (Exception)
                {
                    // Any failure while reading or fitting leaves the previous pending image and
                    // preview untouched.
                    AppMessageBox.Show("این فایل تصویر نیست یا خوانده نشد. یک فایل PNG یا JPG انتخاب کنید.", "لوگو", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void PrintLogoRemove()
        {
            // Removal is only recorded here. The stored logo is cleared by SavePrintLogoSettings
            // through SetImage(null).
            if (printLogoPending != null) printLogoPending.Dispose();
            printLogoPending = null;
            printLogoRemoved = true;
            prvPrintLogo.Logo = null;
            SyncPrintLogoControls(false);
        }

        // ذخیره لوگو و تنظیم چاپ
        private void SavePrintLogoSettings()
        {
            try
            {
                // A pending image wins over a removal request. If neither is set, the stored image
                // is not touched.
                if (printLogoPending != null)
                {
                    clsPrintLogo.SetImage(printLogoPending);
                }
                else if (printLogoRemoved)
                {
                    clsPrintLogo.SetImage(null);
                }
                // The pending field is cleared without disposing, so the bitmap stays with
                // whatever SetImage did with it.
                printLogoPending = null;
                printLogoRemoved = false;

                // A clone is saved, so later edits in the preview do not change the saved settings
                // object.
                clsPrintLogo.Settings s = prvPrintLogo.LogoLayout.Clone();
                s.OnInvoice = chkPrintLogoInvoice.Checked;
                s.OnReceipt = chkPrintLogoReceipt.Checked;
                clsPrintLogo.Save(s);
                SyncPrintLogoControls(false);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره لوگوی چاپ");
                AppMessageBox.Show("ذخیره لوگو انجام نشد: " + ex.Message, "لوگو", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        // کارت «کدگذاری اشخاص» را به انتهای برگهٔ تنظیمات (تب اصلی) می‌چسباند
        private void AddCustomerCodesSettingsCard()
        {
            // کارت تنظیمات در همان کارت با بالاترین پایین
            Control anchor = cardDigits ?? (Control)cardPaths;
            // Moves the anchor to the SettingsCard with the greatest Bottom in the same container.
            // The new card therefore goes below every card added before it, so the order of the
            // Add…Card calls decides the order on screen.
            foreach (Control ctrl in anchor.Parent.Controls)
                if (ctrl is SettingsCard && ctrl.Bottom > anchor.Bottom)
                    anchor = ctrl;

            cardCustomerCodes = new SettingsCard();
            cardCustomerCodes.Title = "کدگذاری اشخاص";
            cardCustomerCodes.Name = "cardCustomerCodes";
            cardCustomerCodes.RightToLeft = RightToLeft.Yes;
            cardCustomerCodes.Location = new Point(anchor.Left, anchor.Bottom + 12);
            cardCustomerCodes.Size = new Size(anchor.Width, 130);
            cardCustomerCodes.Anchor = anchor.Anchor;

            chkFreeCustomerCodes = new ToggleSwitch();
            chkFreeCustomerCodes.Name = "chkFreeCustomerCodes";
            chkFreeCustomerCodes.Text = "کد آزاد: تعریف شخص بدون توجه به قالب کد گروه";
            chkFreeCustomerCodes.SetBounds(16, 52, cardCustomerCodes.Width - 32, 28);
            chkFreeCustomerCodes.UseVisualStyleBackColor = true;

            Label lblInfo = new Label();
            lblInfo.AutoSize = false;
            lblInfo.BackColor = Color.Transparent;
            lblInfo.ForeColor = Color.FromArgb(107, 114, 128);
            lblInfo.RightToLeft = RightToLeft.Yes;
            lblInfo.TextAlign = ContentAlignment.TopRight;
            lblInfo.Text = "اگر خاموش باشد کد هر شخص باید با کد گروهش شروع شود و با تغییر کد گروه، کد زیرمجموعه‌ها هم عوض می‌شود. اگر روشن باشد هر کد تکراری‌نشده‌ای پذیرفته می‌شود.";
            // The info label is 36 pixels tall, two lines, because its text is longer than the
            // one-line hints on the other cards.
            lblInfo.SetBounds(16, 86, cardCustomerCodes.Width - 32, 36);

            cardCustomerCodes.Controls.Add(chkFreeCustomerCodes);
            cardCustomerCodes.Controls.Add(lblInfo);
            anchor.Parent.Controls.Add(cardCustomerCodes);

            // As with the other cards, the option is loaded on Load, and a read error leaves the
            // toggle unchanged.
            this.Load += (o, e) =>
            {
                try { chkFreeCustomerCodes.Checked = clsOption.FreeCustomerCodes; } catch (Exception) { }
            };
        }

        // ذخیره گزینه کدگذاری آزاد اشخاص
        private void SaveCustomerCodesSettings()
        {
            clsOption.FreeCustomerCodes = chkFreeCustomerCodes.Checked;
        }


        // کارت «نمایش اعداد» را به انتهای برگهٔ تنظیمات (تب اصلی) می‌چسباند
        private void AddDigitsSettingsCard()
        {
            // The other cards fall back to cardPaths while cardDigits is null. They stack under
            // this card only if this method has run before them.
            Control anchor = cardAccountingPreview ?? (Control)cardPaths;

            cardDigits = new SettingsCard();
            cardDigits.Title = "نمایش اعداد";
            cardDigits.Name = "cardDigits";
            cardDigits.RightToLeft = RightToLeft.Yes;
            cardDigits.Location = new Point(anchor.Left, anchor.Bottom + 12);
            // The height of 190 holds two toggles at 52 and 118, each with an info line at 88 and
            // 154.
            cardDigits.Size = new Size(anchor.Width, 190);
            cardDigits.Anchor = anchor.Anchor;

            chkEnglishDigits = new ToggleSwitch();
            chkEnglishDigits.Name = "chkEnglishDigits";
            chkEnglishDigits.Text = "نمایش اعداد به صورت انگلیسی (1 2 3)";
            chkEnglishDigits.SetBounds(16, 52, cardDigits.Width - 32, 28);
            chkEnglishDigits.UseVisualStyleBackColor = true;

            Label lblInfo = new Label();
            lblInfo.AutoSize = false;
            lblInfo.BackColor = Color.Transparent;
            lblInfo.ForeColor = Color.FromArgb(107, 114, 128);
            lblInfo.RightToLeft = RightToLeft.Yes;
            lblInfo.TextAlign = ContentAlignment.MiddleRight;
            lblInfo.Text = "اگر خاموش باشد اعداد در برچسب‌ها و جدول‌ها فارسی (۱ ۲ ۳) نمایش داده می‌شود. تغییر از فرم‌های بعدی اعمال می‌شود.";
            lblInfo.SetBounds(16, 88, cardDigits.Width - 32, 22);
            // The first info label is also kept in lblDigitsHint so it can be reached after this
            // method returns.
            lblDigitsHint = lblInfo;

            chkUseDecimals = new ToggleSwitch();
            chkUseDecimals.Name = "chkUseDecimals";
            chkUseDecimals.Text = "استفاده از اعشار در مقدار، مبلغ و درصد (۱۲/۵)";
            chkUseDecimals.SetBounds(16, 118, cardDigits.Width - 32, 28);
            chkUseDecimals.UseVisualStyleBackColor = true;

            Label lblDecimals = new Label();
            lblDecimals.AutoSize = false;
            lblDecimals.BackColor = Color.Transparent;
            lblDecimals.ForeColor = Color.FromArgb(107, 114, 128);
            lblDecimals.RightToLeft = RightToLeft.Yes;
            lblDecimals.TextAlign = ContentAlignment.MiddleRight;
            lblDecimals.Text = "اگر خاموش باشد کلید «/» ممیز وارد نمی‌کند و مبلغ فی، تعداد و ... بدون رقم اعشار ویرایش می‌شوند.";
            lblDecimals.SetBounds(16, 154, cardDigits.Width - 32, 22);

            cardDigits.Controls.Add(chkEnglishDigits);
            cardDigits.Controls.Add(lblInfo);
            cardDigits.Controls.Add(chkUseDecimals);
            cardDigits.Controls.Add(lblDecimals);
            anchor.Parent.Controls.Add(cardDigits);

            this.Load += (o, e) =>
            {
                try { chkEnglishDigits.Checked = clsOption.EnglishDigits; } catch (Exception) { }
                try { chkUseDecimals.Checked = clsOption.UseDecimals; } catch (Exception) { }
            };
        }

        // ذخیره گزینه نمایش اعداد انگلیسی و اعشار در مبالغ
        private void SaveDigitsSettings()
        {
            clsOption.EnglishDigits = chkEnglishDigits.Checked;
            // Each choice is written both to clsOption and to clsDigits or clsNumberDisplay.
            clsDigits.English = chkEnglishDigits.Checked;
            clsOption.UseDecimals = chkUseDecimals.Checked;
            clsNumberDisplay.UseDecimals = chkUseDecimals.Checked;
        }


        // کارت «ماژول‌ها» را به انتهای برگهٔ تنظیمات (تب اصلی) می‌چسباند
        private void AddModulesSettingsCard()
        {
            // کارت تنظیمات در همان کارت با بالاترین پایین
            Control anchor = cardDigits ?? (Control)cardPaths;
            foreach (Control ctrl in anchor.Parent.Controls)
                if (ctrl is SettingsCard && ctrl.Bottom > anchor.Bottom)
                    anchor = ctrl;

            cardModules = new SettingsCard();
            cardModules.Title = "ماژول‌ها";
            cardModules.Name = "cardModules";
            cardModules.RightToLeft = RightToLeft.Yes;
            cardModules.Location = new Point(anchor.Left, anchor.Bottom + 12);
            cardModules.Anchor = anchor.Anchor;

            // The card height is not fixed here. It is set at the end from the bottom of the last
            // label.
            int fullWidth = anchor.Width;
            int y = 52;
            // Each call places a switch at y and then adds 36. Starting from 52, the switches sit
            // at 52, 88, 124 and 160, and y ends at 196.
            chkInstallmentEnabled = NewModuleSwitch(cardModules, "chkInstallmentEnabled", "امور اقساط (فروش اقساطی؛ «تبدیل به اقساط» در فاکتور فروش و منوی دیگر ثبت‌ها)", fullWidth, ref y);
            chkLettersEnabled = NewModuleSwitch(cardModules, "chkLettersEnabled", "نامه‌نگاری و احکام ماموریت (پنل ابزارها)", fullWidth, ref y);
            chkTrainingEnabled = NewModuleSwitch(cardModules, "chkTrainingEnabled", "دوره‌های آموزشی (پنل ابزارها)", fullWidth, ref y);
            chkApptEnabled = NewModuleSwitch(cardModules, "chkApptEnabled", "نوبت‌دهی (رزرو وقت؛ منوی دیگر ثبت‌ها، تقویم و فاکتور فروش)", fullWidth, ref y);

            lblModuleLicense = new Label();
            lblModuleLicense.AutoSize = false;
            lblModuleLicense.BackColor = Color.Transparent;
            lblModuleLicense.RightToLeft = RightToLeft.Yes;
            lblModuleLicense.TextAlign = ContentAlignment.TopRight;
            // The license label and the activation button share the row after the switches. The
            // label is narrowed by 200 so the 160-wide button fits on the left.
            lblModuleLicense.SetBounds(16, y + 4, fullWidth - 200, 40);
            cardModules.Controls.Add(lblModuleLicense);

            Button btnActivate = new Button();
            btnActivate.Name = "btnModuleActivation";
            btnActivate.Text = "کد فعال‌سازی ماژول‌ها";
            btnActivate.SetBounds(16, y + 6, 160, 30);
            // After the activation dialog closes, the summary is rebuilt so a newly entered code
            // shows at once.
            btnActivate.Click += (o, e) =>
            {
                using (frmModuleActivation f = new frmModuleActivation()) { f.ShowDialog(this); }
                ShowModuleLicense();
            };
            cardModules.Controls.Add(btnActivate);
            y += 48;

            Label lblHint = new Label();
            lblHint.AutoSize = false;
            lblHint.BackColor = Color.Transparent;
            lblHint.ForeColor = Color.FromArgb(107, 114, 128);
            lblHint.RightToLeft = RightToLeft.Yes;
            lblHint.TextAlign = ContentAlignment.TopRight;
            lblHint.Text = "ماژولی که خاموش باشد در هیچ منویی نمی‌آید. نامه‌نگاری و آموزش فقط وقتی دیده می‌شوند که در لایسنس هم فعال باشند؛ اقساط و نوبت‌دهی بدون کد فعال‌سازی ماژول تا ۱۰ سند (پرونده‌ی اقساط / نوبت) قابل ثبت‌اند؛ برای بیشتر، کد فعال‌سازی لازم است (تعداد کاربر مجاز در آن است).";
            lblHint.SetBounds(16, y + 4, fullWidth - 32, 54);
            cardModules.Controls.Add(lblHint);
            // With y at 244 after the button row, the hint spans 248 to 302, so the card is 316
            // pixels tall.
            cardModules.Size = new Size(fullWidth, lblHint.Bottom + 14);

            anchor.Parent.Controls.Add(cardModules);

            this.Load += (o, e) =>
            {
                try
                {
                    // The module switches load from InstallmentSwitch and ApptSwitch, while
                    // SaveModulesSettings writes InstallmentEnabled and ApptEnabled.
                    chkInstallmentEnabled.Checked = clsOption.InstallmentSwitch;
                    chkLettersEnabled.Checked = clsOption.LettersEnabled;
                    chkTrainingEnabled.Checked = clsOption.TrainingEnabled;
                    chkApptEnabled.Checked = clsOption.ApptSwitch;
                }
                catch (Exception) { }
                // The license summary is refreshed even if reading the switches failed.
                ShowModuleLicense();
            };
        }

        // خلاصه وضعیت لایسنس اقساط و نوبت‌دهی
        private void ShowModuleLicense()
        {
            // Returns without doing anything if AddModulesSettingsCard has not built the label.
            // AskTrialOrFull also calls this method.
            if (lblModuleLicense == null) return;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            LicenseModule[] mods = new LicenseModule[] { LicenseModule.Installment, LicenseModule.Appointment };
            foreach (LicenseModule mod in mods)
            {
                // The separator goes only between entries, so the two modules read "A | B".
                if (sb.Length > 0) sb.Append("   |   ");
                // When licenses are not enforced, each module is reported as a trial without
                // limits, and no license is read.
                if (!clsModuleLicense.Enforced)
                {
                    sb.Append(clsModuleLicense.Title(mod)).Append(": نسخه آزمایشی (بدون محدودیت)");
                    continue;
                }
                clsModuleLicense.Info info = clsModuleLicense.Read(mod);
                sb.Append(clsModuleLicense.Title(mod)).Append(": ");
                sb.Append(info.Status == ModuleLicenseStatus.Valid
                    ? "فعال، " + clsDigits.Convert(info.Users.ToString()) + " کاربر"
                    : info.Status == ModuleLicenseStatus.Expired ? "کد منقضی شده"
                    : info.Status == ModuleLicenseStatus.Invalid ? "کد نامعتبر" : "بدون کد");
                if (info.Status != ModuleLicenseStatus.Valid)
                {
                    // The trial count is capped at 10 for display. With 13 documents used, it
                    // reads 10 of 10.
                    int shown = Math.Min(10, clsModuleLicense.TrialUsed(mod));
                    sb.Append(" (آزمایشی: ").Append(clsDigits.Convert(shown.ToString())).Append(" از ")
                      .Append(clsDigits.Convert("10")).Append(" سند)");
                }
            }
            lblModuleLicense.Text = sb.ToString();
        }

        /// <summary>
        /// The top value is passed by reference so consecutive calls stack the switches 36 pixels
        /// apart without tracking rows in the caller.
        /// </summary>
        private static ToggleSwitch NewModuleSwitch(SettingsCard card, string name, string text, int cardWidth, ref int top)
        {
            ToggleSwitch t = new ToggleSwitch();
            t.Name = name;
            t.Text = text;
            t.SetBounds(16, top, cardWidth - 32, 28);
            t.UseVisualStyleBackColor = true;
            card.Controls.Add(t);
            top += 36;
            return t;
        }

        // فعال کردن یک ماژول: انتخاب نسخه آزمایشی یا کامل
        private bool AskTrialOrFull(LicenseModule module)
        {
            // An already licensed module is accepted without a prompt.
            if (clsModuleLicense.Licensed(module)) return true;
            string title = clsModuleLicense.Title(module);
            DialogResult r = AppMessageBox.Show(this,
                "ماژول «" + title + "» را چگونه فعال کنیم؟" + "\n\n" +
                "بله  ←  نسخه آزمایشی: تا " + clsDigits.Convert("10") + " سند قابل ثبت است." + "\n" +
                "خیر  ←  نسخه کامل: کد فعال‌سازی را وارد یا از سرور دریافت می‌کنید و سقف برداشته می‌شود." + "\n" +
                "انصراف  ←  روشن نشود.",
                "فعال‌سازی ماژول", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            // Yes keeps the module on as a trial, limited to 10 documents.
            if (r == DialogResult.Yes) return true; // آزمایشی: می‌تواند روشن بماند
            if (r == DialogResult.No)
            {
                using (frmModuleActivation f = new frmModuleActivation()) { f.ShowDialog(this); }
                ShowModuleLicense();
                // No opens activation, and the module stays on only if a license is valid after
                // the dialog closes.
                return clsModuleLicense.Licensed(module);
            }
            // Cancel, or closing the box, leaves the module off.
            return false; // انصراف: روشن نشود
        }

        // ذخیره گزینه‌های ماژول
        private void SaveModulesSettings()
        {
            // روشن کردن تازه یک ماژول = انتخاب آزمایشی یا کامل (انصراف = خاموش بماند)
            if (chkInstallmentEnabled.Checked && !clsOption.InstallmentSwitch)
                chkInstallmentEnabled.Checked = AskTrialOrFull(LicenseModule.Installment);
            // The prompt appears only when a switch is on now but was off in the stored option, so
            // saving again without a change does not ask again. The answer is written back into
            // the switch before the options are saved.
            if (chkApptEnabled.Checked && !clsOption.ApptSwitch)
                chkApptEnabled.Checked = AskTrialOrFull(LicenseModule.Appointment);
            clsOption.InstallmentEnabled = chkInstallmentEnabled.Checked;
            // Letters and training switches are saved without any license prompt.
            clsOption.LettersEnabled = chkLettersEnabled.Checked;
            clsOption.TrainingEnabled = chkTrainingEnabled.Checked;
            clsOption.ApptEnabled = chkApptEnabled.Checked;
        }

    }
}
