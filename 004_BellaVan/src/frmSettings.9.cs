/*
 * Builds a "rial and toman" settings tab that converts stored document amounts between rial and
 * toman, and then runs that conversion. The preview and convert buttons both go through
 * RunCurrencyCheck. It checks the date range and collects a CurrencyCheck holding the options, a
 * summary of counts, earlier conversions and other open connections. Preview only displays that
 * check. Convert displays it, asks for two confirmations, takes a backup, checks connections
 * again, runs clsCurrencyConversion.Run, can rebase currency rates to the new unit, writes a log
 * entry and restarts the application. Any change to the inputs resets the preview label so an old
 * result is never shown against new inputs.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Label = System.Windows.Forms.Label;
using ComboBox = System.Windows.Forms.ComboBox;
using BellaVan.Classes;
using BellaVan.Forms_Report;

namespace BellaVan
{
    public partial class frmSettings : frmJaltelin
    {
        #region currency conversion

        /// <summary>اضافه کردن تب «ریال و تومان» - بعد از تب حذف اطلاعات</summary>
        private void AddCurrencyConvertTab()
        {
            // The new page copies tabDeleteData's back color, so tabDeleteData must already exist
            // when this method runs.
            tabCurrencyConvert = new TabPage
            {
                Name = "tabCurrencyConvert",
                Text = "ریال و تومان",
                AutoScroll = true,
                AutoScrollMargin = new Size(0, 12),
                BackColor = tabDeleteData.BackColor,
                Padding = new Padding(3),
                RightToLeft = RightToLeft.Yes
            };

            // The main card spans the page width and holds the direction, the date range, the
            // three toggles, the hint and both buttons.
            cardCurrencyConvert = new SettingsCard
            {
                Name = "cardCurrencyConvert",
                Title = "تبدیل مبالغ اسناد بین ریال و تومان",
                AccentColor = CurrencyAccent,
                RightToLeft = RightToLeft.Yes
            };
            cardCurrencyConvert.SetBounds(12, 12, 806, 306);

            // Index 0 means rial to toman and index 1 means toman to rial. The CurrencyDirection
            // property and the Load handler both depend on this item order.
            cmbCurrencyDirection = new ComboBox
            {
                Name = "cmbCurrencyDirection",
                DropDownStyle = ComboBoxStyle.DropDownList,
                FormattingEnabled = true,
                RightToLeft = RightToLeft.Yes
            };
            cmbCurrencyDirection.Items.AddRange(new object[]
            {
                "ریال به تومان (مبالغ تقسیم بر ۱۰)",
                "تومان به ریال (مبالغ ضرب در ۱۰)"
            });
            // Starts on rial to toman. The Load handler may switch it to match the configured
            // price unit.
            cmbCurrencyDirection.SelectedIndex = 0;

            // Both range boxes use the Shamsi date mask. RunCurrencyCheck reads them back through
            // CheckReports.ParseDate.
            mskCurrencyFrom = NewCurrencyDateBox("mskCurrencyFrom");
            mskCurrencyTo = NewCurrencyDateBox("mskCurrencyTo");

            // The three fields share one row. Each caption sits above its input with the same x
            // and width: direction at x 406 with width 384, then the two dates at x 214 and x 18
            // with width 184 each.
            AddCurrencyField(cardCurrencyConvert, "نوع تبدیل :", cmbCurrencyDirection, 406, 384, 24);
            AddCurrencyField(cardCurrencyConvert, "از تاریخ :", mskCurrencyFrom, 214, 184, 23);
            AddCurrencyField(cardCurrencyConvert, "تا تاریخ :", mskCurrencyTo, 18, 184, 23);

            // The toggles are stacked 34 pixels apart, at tops 110, 144 and 178. Their states
            // become the Products, CustomerCredits and ChangeUnitSetting options.
            chkCurrencyProducts = NewCurrencyToggle("chkCurrencyProducts",
                "قیمت‌های تعریف شده کالاها هم تبدیل شود (همه کالاها، بدون توجه به تاریخ)", 110);
            chkCurrencyCredits = NewCurrencyToggle("chkCurrencyCredits",
                "سقف اعتبار اشخاص هم تبدیل شود (همه اشخاص، بدون توجه به تاریخ)", 144);

            // Created with empty text. UpdateCurrencyUnitToggleText fills it with the target unit
            // name, so the wording follows the selected direction. It starts checked.
            chkCurrencyUnitSetting = NewCurrencyToggle("chkCurrencyUnitSetting",
                "", 178);
            chkCurrencyUnitSetting.Checked = true;

            lblCurrencyHint = new Label
            {
                Name = "lblCurrencyHint",
                AutoSize = false,
                BackColor = Color.Transparent,
                ForeColor = CurrencyMuted,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.TopLeft,
                Text = "تبدیل می‌شود: فاکتورهای خرید، فروش، برگشتی و پیش فاکتور (قیمت، جمع، تخفیف، مالیات، کرایه و پیش پرداخت)، اسناد دریافت، پرداخت، بانک، هزینه و سایر اسناد حسابداری، و چک‌ها و چک‌های صیادی همین اسناد."
            };
            // Placed below the last toggle (top 178 plus height 28) and above the buttons at y
            // 258.
            lblCurrencyHint.SetBounds(16, 214, 774, 38);

            // The convert button uses the ObvaVo button with separate focus and lost-focus colors.
            // The preview button is a plain WinForms button.
            btnCurrencyConvert = new ObvaVo.Windows.Forms.Button
            {
                Name = "btnCurrencyConvert",
                Back_Color_On_Focuse = CurrencyAccentDark,
                Back_Color_On_Lost_Focuse = CurrencyAccent,
                BackColor = CurrencyAccent,
                Cursor = Cursors.Hand,
                FlatAppearance={BorderSize=0},
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Tahoma", 10F, FontStyle.Bold),
                Fore_Color_On_Focuse = Color.White,
                Fore_Color_On_Lost_Focuse = Color.White,
                ForeColor = Color.White,
                Image_On_Focuse = null,
                Image_On_Lost_Focuse = null,
                Text = "تبدیل مبالغ",
                UseVisualStyleBackColor = false
            };
            btnCurrencyConvert.SetBounds(580, 258, 210, 30);
            btnCurrencyConvert.Click += btnCurrencyConvert_Click;

            btnCurrencyPreview = new System.Windows.Forms.Button
            {
                Name = "btnCurrencyPreview",
                Text = "بررسی بازه (بدون تغییر)"
            };
            btnCurrencyPreview.SetBounds(374, 258, 196, 30);
            btnCurrencyPreview.Click += btnCurrencyPreview_Click;

            // The combo box and date boxes were already added to the card by AddCurrencyField.
            // Only the remaining controls are added here.
            cardCurrencyConvert.Controls.Add(chkCurrencyProducts);
            cardCurrencyConvert.Controls.Add(chkCurrencyCredits);
            cardCurrencyConvert.Controls.Add(chkCurrencyUnitSetting);
            cardCurrencyConvert.Controls.Add(lblCurrencyHint);
            cardCurrencyConvert.Controls.Add(btnCurrencyConvert);
            cardCurrencyConvert.Controls.Add(btnCurrencyPreview);

            // The preview card starts at y 330, which is the main card's top 12 plus its height
            // 306 plus a 12 pixel gap.
            cardCurrencyPreview = new SettingsCard
            {
                Name = "cardCurrencyPreview",
                Title = "نتیجه بررسی بازه",
                RightToLeft = RightToLeft.Yes
            };
            cardCurrencyPreview.SetBounds(12, 330, 806, 236);

            lblCurrencyPreview = new Label
            {
                Name = "lblCurrencyPreview",
                AutoSize = false,
                BackColor = Color.Transparent,
                ForeColor = Color.FromArgb(31, 41, 55),
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.TopLeft
            };
            lblCurrencyPreview.SetBounds(16, 50, 774, 172);
            cardCurrencyPreview.Controls.Add(lblCurrencyPreview);

            // The notes card follows the same spacing: 330 + 236 + 12 = 578. Its red accent and
            // red text set it apart as a warning.
            cardCurrencyNotes = new SettingsCard
            {
                Name = "cardCurrencyNotes",
                Title = "نکات مهم قبل از تبدیل",
                AccentColor = Color.FromArgb(220, 38, 38),
                RightToLeft = RightToLeft.Yes
            };
            cardCurrencyNotes.SetBounds(12, 578, 806, 172);

            lblCurrencyNotes = new Label
            {
                Name = "lblCurrencyNotes",
                AutoSize = false,
                BackColor = Color.Transparent,
                ForeColor = Color.FromArgb(185, 28, 28),
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.TopLeft,
                Text = "•  قبل از تبدیل، برنامه به صورت خودکار از کل اطلاعات نسخه پشتیبان می‌گیرد؛ اگر پشتیبان گرفته نشود تبدیل انجام نمی‌شود.\n"
                    + "•  در شبکه، همه کاربران دیگر باید از برنامه خارج شوند؛ تا وقتی کامپیوتر دیگری به اطلاعات وصل است تبدیل شروع نمی‌شود.\n"
                    + "•  اسناد بیرون از بازه تبدیل نمی‌شوند؛ اگر فقط بخشی از سال را تبدیل کنید، مانده حساب‌ها ترکیبی از ریال و تومان می‌شود.\n"
                    + "•  هر بازه را فقط یک بار تبدیل کنید؛ تبدیل دوباره، مبالغ را دوباره تقسیم (یا ضرب) می‌کند. سابقه تبدیل‌ها نگه داشته می‌شود.\n"
                    + "•  تبدیل در یک مرحله انجام می‌شود (یا همه یا هیچ) و بعد از آن برنامه بسته و دوباره اجرا می‌شود."
            };
            lblCurrencyNotes.SetBounds(16, 50, 774, 110);
            cardCurrencyNotes.Controls.Add(lblCurrencyNotes);

            tabCurrencyConvert.Controls.Add(cardCurrencyConvert);
            tabCurrencyConvert.Controls.Add(cardCurrencyPreview);
            tabCurrencyConvert.Controls.Add(cardCurrencyNotes);

            // The page collection is rebuilt through a list. The new tab goes right after
            // tabDeleteData, or last if IndexOf returns -1. For example, if tabDeleteData is at
            // index 3, the new tab lands at index 4 and later pages shift by one.
            var tabs = tab.TabPages.Cast<TabPage>().ToList();
            int anchor = tabs.IndexOf(tabDeleteData);
            tabs.Insert(anchor < 0 ? tabs.Count : anchor + 1, tabCurrencyConvert);
            tab.TabPages.Clear();
            tab.TabPages.AddRange(tabs.ToArray());
            // Clearing and re-adding the pages changes the selection, so the first tab is selected
            // again explicitly.
            tab.SelectedIndex = 0;

            // The target unit name in the toggle text depends on the direction, so a direction
            // change rewrites that text and also invalidates any shown preview.
            cmbCurrencyDirection.SelectedIndexChanged += (s, e) =>
            {
                UpdateCurrencyUnitToggleText();
                ClearCurrencyPreview();
            };
            chkCurrencyProducts.CheckedChanged += (s, e) => ClearCurrencyPreview();
            chkCurrencyCredits.CheckedChanged += (s, e) => ClearCurrencyPreview();
            mskCurrencyFrom.TextChanged += (s, e) => ClearCurrencyPreview();
            mskCurrencyTo.TextChanged += (s, e) => ClearCurrencyPreview();
            // Runs once at build time so the toggle text and the preview placeholder are filled
            // before the form is shown.
            UpdateCurrencyUnitToggleText();
            ClearCurrencyPreview();

            // On Load, the direction follows clsOption.UnitPrice. A trimmed value equal to toman
            // selects index 1 (toman to rial); anything else, including null, selects index 0. A
            // failure here is swallowed and leaves the current index. Changing the index raises
            // SelectedIndexChanged, which updates the toggle text.
            Load += (o, e) =>
            {
                try
                {
                    cmbCurrencyDirection.SelectedIndex =
                        (clsOption.UnitPrice ?? "").Trim() == "تومان" ? 1 : 0;
                }
                catch (Exception)
                {
                }

                // The date boxes are filled through clsDateInput.SetReportRange. The explicit
                // clear afterwards also covers the case where the text did not change, so no
                // TextChanged fired.
                clsDateInput.SetReportRange(mskCurrencyFrom, mskCurrencyTo);
                ClearCurrencyPreview();
            };
        }

        /// <summary>
        /// Shared factory for the two range boxes. The caller places them and wires their events.
        /// </summary>
        private static ObvaVo.Windows.Forms.MaskedTextBox NewCurrencyDateBox(string name)
        {
            return new ObvaVo.Windows.Forms.MaskedTextBox
            {
                Name = name,
                Back_Color_On_Focuse = Color.Empty,
                Back_Color_On_Lost_Focuse = Color.Empty,
                Fore_Color_On_Focuse = Color.Empty,
                Fore_Color_On_Lost_Focuse = Color.Empty,
                Font = new Font("Tahoma", 9.75F, FontStyle.Regular,
                                GraphicsUnit.Point, (byte)(178)),
                Masked = ObvaVo.Windows.Forms.Mask.ShamsiDate,
                Text = "13"
            };
        }

        /// <summary>
        /// Puts a caption label at y 48 (height 20) and its input at y 70 with the given height,
        /// both at the same x and width, and adds both to the card. The order of the two Add calls
        /// only affects z-order.
        /// </summary>
        private static void AddCurrencyField(SettingsCard card, string caption,
                                             Control input, int x, int width,
                                             int height)
        {
            var lbl = new Label
            {
                AutoSize = false,
                BackColor = Color.Transparent,
                ForeColor = Color.FromArgb(75, 85, 99),
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft,
                Text = caption
            };
            lbl.SetBounds(x, 48, width, 20);
            input.SetBounds(x, 70, width, height);
            card.Controls.Add(lbl);
            card.Controls.Add(input);
        }

        /// <summary>
        /// Every toggle takes the full inner width (774) at x 16 and a height of 28. The caller
        /// picks the top and adds the toggle to the card.
        /// </summary>
        private ToggleSwitch NewCurrencyToggle(string name, string text, int top)
        {
            var chk = new ToggleSwitch
            {
                Name = name,
                Text = text,
                UseVisualStyleBackColor = true
            };
            chk.SetBounds(16, top, 774, 28);
            return chk;
        }

        /// <summary>جهت تبدیل انتخاب شده</summary>
        private clsCurrencyConversion.Direction CurrencyDirection
        {
            // Any index other than 1, including -1 when nothing is selected, maps to RialToToman.
            get
            {
                return cmbCurrencyDirection.SelectedIndex == 1
                    ? clsCurrencyConversion.Direction.TomanToRial
                    : clsCurrencyConversion.Direction.RialToToman;
            }
        }

        private void UpdateCurrencyUnitToggleText()
        {
            // UnitName with true gives the target unit of the direction; with false it gives the
            // source unit, as the convert handler uses them.
            chkCurrencyUnitSetting.Text =
                "بعد از تبدیل، «واحد پول» برنامه (دیگر امکانات › دفتر مالی و سرور آمار) «"
                + clsCurrencyConversion.UnitName(CurrencyDirection, true)
                + "» شود";
        }

        /// <summary>پاک کردن نتیجه بررسی بازه - هر بار که ورودی عوض می شود نتیجه قدیمی دیگر معتبر نیست</summary>
        private void ClearCurrencyPreview()
        {
            // Guarded because this can run from control events before or after the label exists.
            if (lblCurrencyPreview != null)
                lblCurrencyPreview.Text = "برای دیدن تعداد فاکتورها، اسناد و چک‌هایی که تبدیل می‌شوند، «بررسی بازه» را بزنید. بررسی هیچ تغییری در اطلاعات نمی‌دهد.";
        }

        private void btnCurrencyPreview_Click(object sender, EventArgs e)
        {
            // On failure RunCurrencyCheck has already shown its own message, so null needs no
            // further handling here.
            CurrencyCheck check = RunCurrencyCheck();
            if (check != null)
                ShowCurrencyPreview(check);
        }

        private void btnCurrencyConvert_Click(object sender, EventArgs e)
        {
            // The check runs again instead of reusing the shown preview, so the conversion uses
            // the current inputs and fresh counts from the database. Showing it also refreshes the
            // preview label.
            CurrencyCheck check = RunCurrencyCheck();
            if (check == null)
                return;

            ShowCurrencyPreview(check);

            clsCurrencyConversion.Options o = check.Options;
            clsCurrencyConversion.Summary s = check.Summary;
            string fromUnit = clsCurrencyConversion.UnitName(o.Direction, false);
            string toUnit = clsCurrencyConversion.UnitName(o.Direction, true);
            string range = PersianDate(o.From) + " تا " + PersianDate(o.To);

            // An empty range stops here, before any backup or confirmation.
            if (s.IsEmpty)
            {
                AppMessageBox.Show(this, clsDigits.Convert("در بازه " + range + " فاکتور، سند یا چکی برای تبدیل پیدا نشد."),
                    "تبدیل ریال و تومان", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The connection list comes from the check. A second check after the backup catches
            // users who connect while the dialogs are open.
            if (!CheckNoOtherUsers(check.Others))
                return;

            // Only earlier conversions in the same direction are treated as a double-conversion
            // risk; the comparison is on the enum's byte value. The preview label still lists
            // earlier conversions of every direction.
            List<clsCurrencyConversion.PreviousConversion> same =
                check.Previous.Where(p => p.Direction == (byte)o.Direction).ToList();

            // Builds the first confirmation text: range and direction, what will change, possible
            // side effects, and any earlier same-direction conversions.
            var msg = new System.Text.StringBuilder();
            msg.AppendLine("شما در حال تبدیل مبالغ اطلاعات برنامه هستید!");
            msg.AppendLine();
            msg.AppendLine("بازه : " + range + "      تبدیل : " + fromUnit + " به " + toUnit
                         + (o.Direction == clsCurrencyConversion.Direction.RialToToman
                            ? " (تقسیم بر ۱۰)" : " (ضرب در ۱۰)"));
            msg.AppendLine();
            msg.AppendLine("آنچه تبدیل می‌شود:");
            msg.Append(CurrencySummaryLines(s));
            msg.AppendLine();
            msg.AppendLine("مشکلاتی که ممکن است پیش بیاید:");
            msg.AppendLine("   • اسناد بیرون از این بازه تبدیل نمی‌شوند و مانده‌ها ترکیبی از " + fromUnit + " و "
                         + toUnit + " می‌شود.");
            msg.AppendLine("   • گزارش‌ها و چاپ‌های قبلی (فایل‌های خروجی) با مبالغ جدید یکی نیستند.");
            // The rounding and fractional-value warnings appear only when the summary counted such
            // values.
            if (s.RoundedValues > 0)
                msg.AppendLine("   • " + Count(s.RoundedValues) + " مبلغ (چک، کرایه، پیش پرداخت یا سقف اعتبار) بر ۱۰ بخش‌پذیر نیست و به نزدیک‌ترین تومان گرد می‌شود.");
            if (s.FractionalValues > 0)
                msg.AppendLine("   • " + Count(s.FractionalValues) + " ردیف فاکتور یا سند بعد از تبدیل اعشار تومان پیدا می‌کند (بدون گرد کردن نگه داشته می‌شود تا تراز اسناد به هم نخورد).");
            // When the SQL user cannot see other connections, the user is asked to confirm by hand
            // that everyone has left.
            if (!check.CanCheckOthers)
                msg.AppendLine("   • کاربر SQL اجازه دیدن اتصال‌های دیگر را ندارد؛ خودتان مطمئن شوید همه کاربران شبکه از برنامه خارج شده‌اند.");
            if (same.Count > 0)
            {
                msg.AppendLine();
                msg.AppendLine("هشدار جدی: تمام یا بخشی از این بازه قبلاً از " + fromUnit + " به " + toUnit + " تبدیل شده است:");
                foreach (clsCurrencyConversion.PreviousConversion p in same)
                    msg.AppendLine("   • " + PreviousLine(p));
                msg.AppendLine("تبدیل دوباره، مبالغ همان اسناد را دوباره " + (o.Direction == clsCurrencyConversion.Direction.RialToToman ? "تقسیم بر ۱۰" : "ضرب در ۱۰") + " می‌کند!");
            }
            msg.AppendLine();
            msg.AppendLine("برنامه قبل از تبدیل به صورت خودکار نسخه پشتیبان می‌گیرد و بعد از تبدیل بسته و دوباره اجرا می‌شود.");
            msg.AppendLine();
            msg.Append("آیا ادامه می‌دهید؟");

            // The default button is No (Button2). Any result other than Yes, including closing the
            // box, cancels before the backup.
            if (AppMessageBox.Show(this, clsDigits.Convert(msg.ToString()), "تبدیل ریال و تومان",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            // The final confirmation repeats the invoice and document counts and also defaults to
            // No.
            if (AppMessageBox.Show(this, clsDigits.Convert(
                    "آخرین تایید!\n\nمبالغ " + Count(s.Invoices) + " فاکتور و " + Count(s.Accounts)
                    + " سند حسابداری بازه " + range + " از «" + fromUnit + "» به «" + toUnit + "» تبدیل می‌شود.\n"
                    + "برگشت این کار فقط با بازگرداندن نسخه پشتیبان ممکن است.\n\nآیا از تبدیل مبالغ مطمئن هستید؟"),
                    "تبدیل ریال و تومان", MessageBoxButtons.YesNo, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            // The user name is read once and used in every log entry below.
            string userName = CurrentUserName();
            string backupFile;
            string backupError;
            bool backedUp;

            // The splash is closed in finally, so even if Backup throws it does not stay open. The
            // exception then leaves this handler.
            clsPublic.DisplaySplashScreen_Start("در حال تهیه نسخه پشتیبان قبل از تبدیل مبالغ");
            try
            {
                backedUp = clsCurrencyConversion.Backup(out backupFile, out backupError);
            }
            finally
            {
                clsPublic.SplashScreen_End();
            }

            // Without a backup the conversion never starts. The log entry gets a null backup path.
            if (!backedUp)
            {
                WriteCurrencyLog(o, userName, null, "پشتیبان گرفته نشد؛ تبدیل انجام نشد. " + backupError);
                AppMessageBox.Show(this, "نسخه پشتیبان قبل از تبدیل تهیه نشد، بنابراین هیچ مبلغی تبدیل نشد."
                    + (string.IsNullOrEmpty(backupError) ? "" : "\n\n" + backupError),
                    "تبدیل ریال و تومان", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Connections are checked again because time has passed during the dialogs and the
            // backup. The permission flag is ignored here. If this check throws, the conversion
            // still goes ahead.
            try
            {
                bool canCheck;
                List<string> nowOthers = clsCurrencyConversion.OtherConnections(out canCheck);
                if (!CheckNoOtherUsers(nowOthers))
                {
                    WriteCurrencyLog(o, userName, backupFile, "کاربر دیگری وصل شد؛ تبدیل انجام نشد.");
                    return;
                }
            }
            catch (Exception)
            {
                // اگر در این لحظه بررسی ممکن نشد، تبدیل ادامه پیدا می کند
            }

            // The default currency id is read before Run. If it stays 0 because the read failed,
            // the rate rebase below is skipped.
            int oldUnitId = 0;
            try
            {
                oldUnitId = clsCurrency.DefaultId(); // برای بعد از تبدیل
            }
            catch (Exception)
            {
            }

            // If Run throws, the splash is closed, the error is logged with the backup path and
            // shown to the user, and the handler returns without restarting.
            clsPublic.DisplaySplashScreen_Start("در حال تبدیل مبالغ");
            clsCurrencyConversion.Summary result;
            try
            {
                result = clsCurrencyConversion.Run(o, backupFile, userName);
            }
            catch (Exception ex)
            {
                clsPublic.SplashScreen_End();
                WriteCurrencyLog(o, userName, backupFile, "خطا؛ هیچ مبلغی تبدیل نشد: " + ex.Message);
                AppMessageBox.Show(this, clsDigits.Convert(ex.Message),
                    "تبدیل ریال و تومان", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The success path closes the splash here rather than in finally, because the catch
            // block closes it itself before showing its dialog.
            clsPublic.SplashScreen_End();

            string extra = "";
            // Rebasing runs only when the unit toggle was checked and the old id is known. It
            // looks for a currency whose name matches the new unit through clsCurrency.SameName. A
            // missing currency or a non-null string from Rebase becomes a note in extra. Rebase
            // problems never undo the conversion; they only add to the log and the final message.
            if (o.ChangeUnitSetting && oldUnitId > 0)
            {
                try
                {
                    string newUnit = clsCurrencyConversion.UnitName(o.Direction, true);
                    clsCurrency.Currency target = clsCurrency.List(false)
                        .FirstOrDefault(c => clsCurrency.SameName(c.Name, newUnit));
                    string err = target == null
                        ? "«" + newUnit + "» در فهرست ارزها نیست."
                        : clsCurrency.Rebase(oldUnitId, target.CurrencyID);
                    if (err != null)
                        extra = "\n\nنرخ ارزها نسبت به واحد تازه دوباره حساب نشد:\n" + err
                              + "\nنرخ‌ها را در تعاریف ← ارزها و نرخ تبدیل بررسی کنید.";
                }
                catch (Exception ex)
                {
                    // An unexpected error during the rebase goes to the error log, and only a
                    // generic note is shown to the user.
                    clsErrorLog.Write(ex, "مبنای نرخ ارزها بعد از تبدیل");
                    extra = "\n\nنرخ ارزها نسبت به واحد تازه دوباره حساب نشد؛ نرخ‌ها را در تعاریف ← ارزها و نرخ تبدیل بررسی کنید.";
                }
            }

            // The log records the counts from Run's result, not the preview counts, together with
            // any rebase note.
            WriteCurrencyLog(o, userName, backupFile,
                "تبدیل انجام شد.\n" + CurrencySummaryLines(result).TrimEnd() + extra);

            // The backup path is shown. When the server is not local, an extra line says the path
            // refers to the server computer.
            AppMessageBox.Show(this, clsDigits.Convert(
                "تبدیل مبالغ با موفقیت انجام شد.\n\n" + CurrencySummaryLines(result)
                + "\nنسخه پشتیبان قبل از تبدیل:\n" + backupFile
                + (clsNetworkDb.IsCurrentServerLocal ? "" : "\n(این مسیر روی کامپیوتر سرور است)") + extra
                + "\n\nبرنامه بسته و دوباره اجرا می‌شود."),
                "تبدیل ریال و تومان", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // The frmMain flag is set right before Application.Restart, which closes this instance
            // and starts a new one.
            frmMain.bolEndOrRestartProgramFromCode = true;
            Application.Restart();
        }

        /// <summary>کنترل سطح دو ورودی بازه و بررسی جامع در منبع (تبدیل نمی کند)</summary>
        private CurrencyCheck RunCurrencyCheck()
        {
            // ParseDate returns null for an incomplete date. Focus goes to the To box when only To
            // is missing; otherwise it goes to the From box.
            DateTime? from = CheckReports.ParseDate(mskCurrencyFrom.Text);
            DateTime? to = CheckReports.ParseDate(mskCurrencyTo.Text);
            if (!from.HasValue || !to.HasValue)
            {
                AppMessageBox.Show(this, "«از تاریخ» و «تا تاریخ» را کامل وارد کنید.",
                    "تبدیل ریال و تومان", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                (from.HasValue ? mskCurrencyTo : mskCurrencyFrom).Focus();
                return null;
            }
            // Equal dates pass, so a single day is a valid range.
            if (from.Value > to.Value)
            {
                AppMessageBox.Show(this, "«از تاریخ» نباید بعد از «تا تاریخ» باشد.",
                    "تبدیل ریال و تومان", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                mskCurrencyFrom.Focus();
                return null;
            }

            // The options snapshot the controls at check time. Both the preview and the conversion
            // use this snapshot, not the live controls.
            var check = new CurrencyCheck();
            check.Options = new clsCurrencyConversion.Options
            {
                From = from.Value,
                To = to.Value,
                Direction = CurrencyDirection,
                Products = chkCurrencyProducts.Checked,
                CustomerCredits = chkCurrencyCredits.Checked,
                ChangeUnitSetting = chkCurrencyUnitSetting.Checked
            };

            // The wait cursor is reset in finally on the success, error and exception paths alike.
            Cursor = Cursors.WaitCursor;
            try
            {
                // EnsureSchema runs first so the preview, history and connection queries below can
                // read what they need.
                clsCurrencyConversion.EnsureSchema();
                check.Summary = clsCurrencyConversion.Preview(check.Options);
                check.Previous = clsCurrencyConversion.PreviousConversions(check.Options.From, check.Options.To);
                // CanCheckOthers is filled through the out parameter. When it is false, an empty
                // Others list does not mean that nobody is connected.
                check.Others = clsCurrencyConversion.OtherConnections(out check.CanCheckOthers);
                return check;
            }
            catch (Exception ex)
            {
                // A network-specific description is shown when DescribeNetworkError returns one;
                // otherwise the raw exception message is shown.
                string dbMessage = clsNetworkDb.DescribeNetworkError(ex);
                AppMessageBox.Show(this, dbMessage ?? ex.Message,
                    "تبدیل ریال و تومان", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Writes only to the preview label and changes no data. The text has four parts: a header
        /// with the range and units, the summary or a no-data line, the connection status, and
        /// every earlier conversion in the range.
        /// </summary>
        private void ShowCurrencyPreview(CurrencyCheck check)
        {
            clsCurrencyConversion.Options o = check.Options;
            var msg = new System.Text.StringBuilder();
            msg.AppendLine("بازه " + PersianDate(o.From) + " تا " + PersianDate(o.To) + " ، "
                         + clsCurrencyConversion.UnitName(o.Direction, false) + " به "
                         + clsCurrencyConversion.UnitName(o.Direction, true) + ":");
            if (check.Summary.IsEmpty)
                msg.AppendLine("   در این بازه فاکتور، سند یا چکی برای تبدیل نیست.");
            else
                msg.Append(CurrencySummaryLines(check.Summary));
            // A non-empty connection list takes priority. The permission note appears only when
            // the list is empty and listing was not allowed.
            if (check.Others.Count > 0)
                msg.AppendLine("هنوز به اطلاعات وصل‌اند (باید از برنامه خارج شوند): " + string.Join(" ، ", check.Others));
            else if (!check.CanCheckOthers)
                msg.AppendLine("بررسی کاربران متصل ممکن نیست (کاربر SQL اجازه ندارد)؛ مطمئن شوید همه از برنامه خارج شده‌اند.");
            foreach (clsCurrencyConversion.PreviousConversion p in check.Previous)
                msg.AppendLine("قبلاً تبدیل شده: " + PreviousLine(p));

            // clsDigits.Convert is applied to the whole text, and the final line break is trimmed
            // so the label does not end in a blank line.
            lblCurrencyPreview.Text = clsDigits.Convert(msg.ToString().TrimEnd());
        }

        /// <summary>خطوط خلاصه عملیات - مشترک بین بررسی و نتیجه تبدیل</summary>
        private static string CurrencySummaryLines(clsCurrencyConversion.Summary s)
        {
            var msg = new System.Text.StringBuilder();
            msg.AppendLine("   • " + Count(s.Invoices) + " فاکتور با " + Count(s.InvoiceRows) + " ردیف"
                         + (s.InvoicesLinkedOutsideRange > 0
                            ? " (" + Count(s.InvoicesLinkedOutsideRange) + " فاکتور بیرون بازه که سندش در بازه است)" : ""));
            msg.AppendLine("   • " + Count(s.Accounts) + " سند حسابداری (دریافت، پرداخت، فاکتور، بانک و ...) با " + Count(s.AccountRows) + " ردیف"
                         + (s.AccountsLinkedOutsideRange > 0
                            ? " (" + Count(s.AccountsLinkedOutsideRange) + " سند بیرون بازه که فاکتورش در بازه است)" : ""));
            // The Sayad check count is appended only when it is positive.
            msg.AppendLine("   • " + Count(s.Checks) + " چک" + (s.SayadChecks > 0 ? " و " + Count(s.SayadChecks) + " چک صیادی" : ""));
            // The product and customer lines appear only for non-zero counts, so they are absent
            // when those toggles were off and nothing was counted.
            if (s.Products > 0)
                msg.AppendLine("   • قیمت‌های " + Count(s.Products) + " کالا");
            if (s.Customers > 0)
                msg.AppendLine("   • سقف اعتبار " + Count(s.Customers) + " شخص");
            return msg.ToString();
        }

        #endregion
    }
}
