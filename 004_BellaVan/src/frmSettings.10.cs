/*
 * Adds runtime-built settings cards (accounting preview, calendar reminders and due checks,
 * invoice layout) to the settings form, and restyles its chrome and layout. It also supplies
 * helpers for the currency-conversion feature: a connected-users warning, a summary line for a
 * past conversion, and an appended text log. Each Add…Card method builds its controls and places
 * them relative to an existing card. It also hooks the form's Load event to read the stored values
 * from clsOption, and a matching Save… method writes them back. BuildSettingsChrome hides the
 * built-in tab headers, wraps the TabControl in a host panel and adds a search field and a custom
 * tab strip. OnLoad then applies final colors, alignment and sizing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Microsoft.SqlServer.Management.Smo;
using BellaVan.Classes;
using System.IO.Ports;
using System.Data.SqlClient;
using System.IO;
using System.Data.OleDb;

namespace BellaVan
{
    public partial class frmSettings : frmJaltelin
    {
        /// <summary>
        /// Returns true when the list of other connected users is null or empty. Otherwise it shows
        /// a warning listing each entry as a bulleted line and returns false, so the caller can
        /// stop the amount conversion while others are connected.
        /// </summary>
        private bool CheckNoOtherUsers(List<string> others)
        {
            if (others == null || others.Count == 0) return true;
            AppMessageBox.Show(this, clsDigits.Convert(
                "تا وقتی کاربر دیگری به اطلاعات وصل است، تبدیل مبالغ انجام نمی‌شود\n" +
                "(اگر کاربر دیگری فاکتور یا سندی را باز کرده باشد و بعد از تبدیل ذخیره کند، مبالغ قدیمی دوباره ثبت می‌شود).\n\n" +
                "این کامپیوترها/برنامه‌ها هنوز وصل‌اند:\n" + string.Join("\n", others.Select(x => "   • " + x)) +
                "\n\nاز همه بخواهید از برنامه خارج شوند و دوباره امتحان کنید."),
                "تبدیل ریال و تومان", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>
        /// Builds a one-line summary of a previous conversion. It contains the date range, the
        /// source and target unit names (UnitName with false, then true), and the date and HH:mm
        /// time of the conversion. The user and machine names are added only when they are
        /// non-empty.
        /// </summary>
        private static string PreviousLine(clsCurrencyConversion.PreviousConversion p)
        {
            // Direction is cast to the enum so UnitName can pick the matching unit names.
            var dir = (clsCurrencyConversion.Direction)p.Direction;
            return PersianDate(p.FromDate) + " تا " + PersianDate(p.ToDate) +
                   " ، " + clsCurrencyConversion.UnitName(dir, false) + " به " + clsCurrencyConversion.UnitName(dir, true) +
                   " ، در تاریخ " + PersianDate(p.ConvertedAt) + " ساعت " + p.ConvertedAt.ToString("HH:mm") +
                   (string.IsNullOrEmpty(p.UserName) ? "" : " توسط " + p.UserName) +
                   (string.IsNullOrEmpty(p.MachineName) ? "" : " (" + p.MachineName + ")");
        }

        /// <summary>
        /// Every date in the messages and the log goes through this one Persian conversion, so they
        /// all look the same.
        /// </summary>
        private static string PersianDate(DateTime date)
        {
            return clsPublic.ConvertEnglishDateToPersianDate(date);
        }

        /// <summary>
        /// Formats with group separators and no decimals, using the current culture's separator;
        /// for example, 1234567 becomes "1,234,567" with a comma separator.
        /// </summary>
        private static string Count(int n)
        {
            return n.ToString("#,0");
        }

        /// <summary>
        /// Looks up the name of the user whose UserID equals clsPublic.shortUserID. It returns null
        /// when no row matches or the query throws, so callers must handle null; WriteCurrencyLog
        /// prints "-" in that case.
        /// </summary>
        private static string CurrentUserName()
        {
            try
            {
                return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers
                    .Where(u => u.UserID == clsPublic.shortUserID)
                    .Select(u => u.UserName)
                    .FirstOrDefault();
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Appends one block per conversion run to the log file in
        /// clsCurrencyConversion.LocalFolder. The block holds a separator line, time, machine and
        /// Windows account, program user, database and server, range and direction, the three
        /// option flags, the backup file and the outcome. Every exception is swallowed, so a
        /// logging failure never interrupts the caller.
        /// </summary>
        private static void WriteCurrencyLog(clsCurrencyConversion.Options o, string userName, string backupFile, string outcome)
        {
            try
            {
                string folder = clsCurrencyConversion.LocalFolder;
                // CreateDirectory has no effect when the folder already exists, so calling it
                // before every write is harmless.
                Directory.CreateDirectory(folder);

                // The local clock is only a fallback. When the server time can be read it replaces
                // the local time, so entries from different machines share one clock.
                DateTime now = DateTime.Now;
                try
                {
                    now = clsPublic.ServerDateTim();
                }
                catch (Exception)
                {
                }

                var sb = new System.Text.StringBuilder();
                sb.AppendLine("==================================================");
                sb.AppendLine(clsDigits.Convert("تاریخ : " + PersianDate(now) + "      ساعت : " + now.ToString("HH:mm:ss")));
                sb.AppendLine("دستگاه : " + Environment.MachineName + "      کاربر ویندوز : " + Environment.UserDomainName + "\\" + Environment.UserName);
                sb.AppendLine("کاربر برنامه : " + (userName ?? "-"));
                sb.AppendLine("دیتابیس : " + clsPublic.CurrentDBName + "      سرور : " + clsPublic.ServerName);
                sb.AppendLine(clsDigits.Convert("بازه : " + PersianDate(o.From) + " تا " + PersianDate(o.To) +
                              "      تبدیل : " + clsCurrencyConversion.UnitName(o.Direction, false) + " به " + clsCurrencyConversion.UnitName(o.Direction, true)));
                sb.AppendLine("قیمت کالاها : " + (o.Products ? "بله" : "خیر") + "      سقف اعتبار اشخاص : " + (o.CustomerCredits ? "بله" : "خیر") + "      تغییر واحد پول : " + (o.ChangeUnitSetting ? "بله" : "خیر"));
                sb.AppendLine("فایل پشتیبان : " + (backupFile ?? "-"));
                sb.AppendLine(clsDigits.Convert("نتیجه : " + outcome));
                sb.AppendLine();

                // AppendAllText creates the file if it is missing and otherwise appends, so
                // successive runs pile up in one file; UTF-8 keeps the Persian text intact.
                File.AppendAllText(Path.Combine(folder, CurrencyLogFileName), sb.ToString(), System.Text.Encoding.UTF8);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates the accounting-preview card 12 px below an anchor card, with the anchor's width
        /// and anchor style, holding one toggle and a hint label. The card is added to the anchor's
        /// parent. The toggle's stored value is read later, in the form's Load event, not here.
        /// </summary>
        private void AddAccountingPreviewSettingsCard()
        {
            // cardCalendar is still null if AddCalendarSettingsCard has not run yet; in that case
            // the card falls back to sitting below cardPaths, so call order decides the position.
            Control anchorAbove = cardCalendar != null ? (Control)cardCalendar : cardPaths;
            cardAccountingPreview = new SettingsCard();
            cardAccountingPreview.Title = "پیش‌نمایش سند حسابداری";
            cardAccountingPreview.Name = "cardAccountingPreview";
            cardAccountingPreview.RightToLeft = RightToLeft.Yes;
            cardAccountingPreview.Location = new System.Drawing.Point(anchorAbove.Left, anchorAbove.Bottom + 12);
            cardAccountingPreview.Size = new System.Drawing.Size(anchorAbove.Width, 124);
            cardAccountingPreview.Anchor = anchorAbove.Anchor;

            chkPreviewCheckDeposit = new ToggleSwitch();
            chkPreviewCheckDeposit.Name = "chkPreviewCheckDeposit";
            chkPreviewCheckDeposit.Text = "عملیات چک (گذاشتن به حساب، وصول، برگشت)";
            // Child controls keep 16 px margins on both sides of the card, hence the width minus
            // 32.
            chkPreviewCheckDeposit.SetBounds(16, 52, cardAccountingPreview.Width - 32, 28);
            chkPreviewCheckDeposit.UseVisualStyleBackColor = true;

            var lblHint = new System.Windows.Forms.Label();
            lblHint.AutoSize = false;
            lblHint.BackColor = System.Drawing.Color.Transparent;
            lblHint.ForeColor = System.Drawing.Color.FromArgb(107, 114, 128);
            lblHint.RightToLeft = RightToLeft.Yes;
            lblHint.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblHint.Text = "اگر روشن باشد، سندی که با ذخیره ثبت می‌شود (حساب‌ها و مبلغ بدهکار و بستانکار) پایین همان فرم نمایش داده می‌شود.";
            lblHint.SetBounds(16, 88, cardAccountingPreview.Width - 32, 22);
            lblAccountingPreviewHint = lblHint;

            cardAccountingPreview.Controls.Add(chkPreviewCheckDeposit);
            cardAccountingPreview.Controls.Add(lblHint);
            anchorAbove.Parent.Controls.Add(cardAccountingPreview);

            // If reading the option throws, the toggle simply keeps its default unchecked state.
            Load += (o, e) =>
            {
                try
                {
                    chkPreviewCheckDeposit.Checked = clsOption.ShowAccountingPreviewCheckDeposit;
                }
                catch (Exception)
                {
                }
            };
        }

        /// <summary>
        /// Counterpart of the Load handler above: copies the toggle state back into clsOption.
        /// </summary>
        private void SaveAccountingPreviewSettings()
        {
            clsOption.ShowAccountingPreviewCheckDeposit = chkPreviewCheckDeposit.Checked;
        }
        /// <summary>
        /// Builds a 204 px calendar card 12 px below cardPaths with two rows. The first row sets
        /// how many days ahead calendar notes are reminded. The second has a toggle for showing due
        /// checks at startup plus how many days ahead those checks are listed.
        /// </summary>
        private void AddCalendarSettingsCard()
        {
            cardCalendar = new SettingsCard();
            cardCalendar.Title = "تقویم و یادآوری";
            cardCalendar.Name = "cardCalendar";
            cardCalendar.RightToLeft = RightToLeft.Yes;
            cardCalendar.Location = new System.Drawing.Point(cardPaths.Left, cardPaths.Bottom + 12);
            cardCalendar.Size = new System.Drawing.Size(cardPaths.Width, 204);
            cardCalendar.Anchor = cardPaths.Anchor;

            var lblRemind = new System.Windows.Forms.Label();
            lblRemind.AutoSize = false;
            lblRemind.BackColor = System.Drawing.Color.Transparent;
            lblRemind.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            lblRemind.RightToLeft = RightToLeft.Yes;
            lblRemind.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblRemind.Text = "یادآوری یادداشت‌های تقویم هنگام ورود به برنامه، تا چند روز بعد :";
            // The right-to-left row is laid out by hand. The label's right edge is 16 px inside
            // the card, the numeric box sits 10 px to its left, and the "days" label 6 px further
            // left. For a 700 px card: label x = 700-16-470 = 214, numeric x = 214-10-84 = 120,
            // suffix x = 120-6-40 = 74.
            lblRemind.SetBounds(cardCalendar.Width - 16 - 470, 56, 470, 26);

            nudCalendarReminderDays = new System.Windows.Forms.NumericUpDown();
            // Range 0..365, where 0 means no reminder, as the hint label explains. The value 7 is
            // only a default until Load replaces it.
            nudCalendarReminderDays.Minimum = 0;
            nudCalendarReminderDays.Maximum = 365;
            nudCalendarReminderDays.Value = 7;
            nudCalendarReminderDays.TextAlign = HorizontalAlignment.Center;
            nudCalendarReminderDays.SetBounds(lblRemind.Left - 10 - 84, 57, 84, 23);

            var lblRemindDays = new System.Windows.Forms.Label();
            lblRemindDays.AutoSize = false;
            lblRemindDays.BackColor = System.Drawing.Color.Transparent;
            lblRemindDays.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            lblRemindDays.RightToLeft = RightToLeft.Yes;
            lblRemindDays.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblRemindDays.Text = "روز";
            lblRemindDays.SetBounds(nudCalendarReminderDays.Left - 6 - 40, 56, 40, 26);

            var lblRemindHint = new System.Windows.Forms.Label();
            lblRemindHint.AutoSize = false;
            lblRemindHint.BackColor = System.Drawing.Color.Transparent;
            lblRemindHint.ForeColor = System.Drawing.Color.FromArgb(107, 114, 128);
            lblRemindHint.RightToLeft = RightToLeft.Yes;
            lblRemindHint.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblRemindHint.Text = "کارهای انجام نشده از امروز تا این تعداد روز بعد (و کارهای عقب افتاده) یادآوری می‌شوند. صفر یعنی یادآوری نشان داده نشود.";
            lblRemindHint.SetBounds(16, 88, cardCalendar.Width - 32, 22);

            chkDueChecksAtStartup = new ToggleSwitch();
            chkDueChecksAtStartup.Name = "chkDueChecksAtStartup";
            chkDueChecksAtStartup.Text = "نمایش چک‌های سررسید رسیده (گذشته و پیش رو) هنگام باز شدن برنامه";
            chkDueChecksAtStartup.SetBounds(16, 120, cardCalendar.Width - 32, 28);
            chkDueChecksAtStartup.UseVisualStyleBackColor = true;

            var lblChecksDays = new System.Windows.Forms.Label();
            lblChecksDays.AutoSize = false;
            lblChecksDays.BackColor = System.Drawing.Color.Transparent;
            lblChecksDays.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            lblChecksDays.RightToLeft = RightToLeft.Yes;
            lblChecksDays.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblChecksDays.Text = "چک‌های پیش رو تا چند روز بعد نمایش داده شوند :";
            lblChecksDays.SetBounds(cardCalendar.Width - 16 - 340, 158, 340, 26);

            nudDueChecksDays = new System.Windows.Forms.NumericUpDown();
            // Unlike the reminder box, the minimum here is 1, so at least one day ahead is always
            // shown.
            nudDueChecksDays.Minimum = 1;
            nudDueChecksDays.Maximum = 365;
            nudDueChecksDays.Value = 7;
            nudDueChecksDays.TextAlign = HorizontalAlignment.Center;
            nudDueChecksDays.SetBounds(lblChecksDays.Left - 10 - 84, 159, 84, 23);

            var lblChecksDaysSuffix = new System.Windows.Forms.Label
            {
                AutoSize = false,
                BackColor = System.Drawing.Color.Transparent,
                ForeColor = System.Drawing.Color.FromArgb(75, 85, 99),
                RightToLeft = RightToLeft.Yes,
                TextAlign = System.Drawing.ContentAlignment.MiddleRight,
                Text = "روز",
            };
            lblChecksDaysSuffix.SetBounds(nudDueChecksDays.Left - 6 - 40, 158, 40, 26);

            cardCalendar.Controls.Add(lblChecksDays);
            cardCalendar.Controls.Add(nudDueChecksDays);
            cardCalendar.Controls.Add(lblChecksDaysSuffix);

            cardCalendar.Controls.Add(chkDueChecksAtStartup);
            cardCalendar.Controls.Add(lblRemind);
            cardCalendar.Controls.Add(nudCalendarReminderDays);
            cardCalendar.Controls.Add(lblRemindDays);
            cardCalendar.Controls.Add(lblRemindHint);
            cardPaths.Parent.Controls.Add(cardCalendar);

            // Each value is set in its own try block, so one failure skips only that control. For
            // example, a stored value outside the control's Minimum..Maximum makes
            // NumericUpDown.Value throw ArgumentOutOfRangeException.
            Load += (o, e) =>
            {
                try { nudCalendarReminderDays.Value = clsOption.CalendarReminderDays; }
                catch (Exception) { }
                try { chkDueChecksAtStartup.Checked = clsOption.ShowDueChecksAtStartup; }
                catch (Exception) { }
                try { nudDueChecksDays.Value = clsOption.DueChecksDays; }
                catch (Exception) { }
            };
        }

        private void SaveCalendarSettings()
        {
            // The decimal-to-int casts cannot overflow, because the controls limit the values to
            // 0..365 and 1..365.
            clsOption.CalendarReminderDays = (int)nudCalendarReminderDays.Value;
            clsOption.ShowDueChecksAtStartup = chkDueChecksAtStartup.Checked;
            clsOption.DueChecksDays = (int)nudDueChecksDays.Value;
        }

        /// <summary>
        /// Turns the plain TabControl into a header, a search bar, a custom strip and a page area.
        /// It hides the built-in tab headers and moves the tab into a fill-docked host panel at the
        /// same z-order. It then docks a SettingsTabStrip bound to the tab and grows the window if
        /// the new header and strip need more room.
        /// </summary>
        private void BuildSettingsChrome()
        {
            // Both values are captured before the header height and tab appearance change, because
            // the final growth calculation needs the old sizes.
            int headerReserved = panelHeaderFooterBody1.Height;
            int originalStripTop = tab.DisplayRectangle.Top;

            settingsSearchField = new SettingsSearchField(txtSettingsSearch, "جستجوی تنظیمات...  (Ctrl+F)");
            settingsSearchField.Font = txtSettingsSearch.Font;
            pnlSettingsSearch.Controls.Add(settingsSearchField);
            pnlSettingsSearch.Paint += (s, e) =>
            {
                // A new pen is created and disposed on each paint. The line is drawn at Height-1
                // because that is the last visible pixel row.
                using (var pen = new System.Drawing.Pen(FormStyler.Hairline))
                    e.Graphics.DrawLine(pen, 0, pnlSettingsSearch.Height - 1, pnlSettingsSearch.Width, pnlSettingsSearch.Height - 1);
            };

            panelHeaderFooterBody1.Height = SettingsHeaderHeight;

            tab.Appearance = TabAppearance.FlatButtons;
            // With fixed sizing and an item height of 1 the built-in header row all but
            // disappears; the custom strip takes over page switching.
            tab.ItemSize = new System.Drawing.Size(0, 1);
            tab.SizeMode = TabSizeMode.Fixed;
            tab.Padding = new System.Drawing.Point(0, 0);
            tab.ImageList = null;

            // WinForms docks by child order, so the tab's old index is captured here and given to
            // tabHost below to keep the same docking order.
            int tabIndex = Controls.GetChildIndex(tab);
            tabHost = new System.Windows.Forms.Panel();
            tabHost.Name = "tabHost";
            tabHost.Dock = DockStyle.Fill;
            tabHost.BackColor = FormStyler.PageBack;
            Controls.Remove(tab);
            tab.Dock = DockStyle.None;
            tabHost.Controls.Add(tab);
            Controls.Add(tabHost);
            Controls.SetChildIndex(tabHost, tabIndex);

            tabHost.Resize += (s, e) => FitTabToHost();
            // The fit runs on every host resize, again once the tab's handle exists (when its
            // DisplayRectangle is valid), and immediately in case both are already in place.
            tab.HandleCreated += (s, e) => FitTabToHost();
            FitTabToHost();

            settingsTabStrip = new SettingsTabStrip();
            settingsTabStrip.Dock = DockStyle.Top;
            settingsTabStrip.RightToLeft = RightToLeft.Yes;
            // Maps specific pages to a glyph code point; any page not listed gets null.
            settingsTabStrip.GlyphFor = page =>
            {
                int code = 0;
                if (page == tabEmailSetting) code = '\uE715';
                else if (page == tabSmsSetting) code = '\uE8BD';
                else if (page == tabMessenger) code = '\uE8F2';
                else if (page == tabSerial) code = '\uE8EC';
                else if (page == tabDeleteData) code = '\uE74D';
                else if (page == tabCurrencyConvert) code = '\uE8AB';
                else if (page == tabPage1) code = '\uE713';
                else if (page == tabPage2) code = '\uE8A5';
                else if (page == tabFinancialBooks) code = '\uE8F1';
                else if (page == tabSecurity) code = '\uE72E';
                else if (page == tabScale) code = '\uE7BF';
                else if (page == tabAi) code = '\uE99A';
                return code == 0 ? null : ((char)code).ToString();
            };
            Controls.Add(settingsTabStrip);
            // Controls with a higher child index dock first, so the strip placed just above
            // tabHost claims its top band before tabHost fills the rest.
            Controls.SetChildIndex(settingsTabStrip, Controls.GetChildIndex(tabHost) + 1);
            settingsTabStrip.Bind(tab);

            // Example: old header 60 and SettingsHeaderHeight 100, old strip top 24 and new strip
            // height 44, so extra = 40 + 20 = 60 and the client height grows by 60. A zero or
            // negative result never shrinks the form.
            int extra = (SettingsHeaderHeight - headerReserved) + (settingsTabStrip.Height - originalStripTop);
            if (extra > 0)
                ClientSize = new System.Drawing.Size(ClientSize.Width, ClientSize.Height + extra);
        }

        /// <summary>
        /// Moves and enlarges the tab so its border margins fall outside tabHost and its page area
        /// exactly covers the host. Example: DisplayRectangle (4,5)-(296,196) in a 300x200 tab
        /// gives margins 4, 5, 4, 4; a 500x400 host then yields bounds (-4, -5, 508, 409).
        /// </summary>
        private void FitTabToHost()
        {
            // Returns while the host is missing or not yet sized; a later Resize or HandleCreated
            // call retries.
            if (tabHost == null || tabHost.Width <= 0 || tabHost.Height <= 0) return;

            System.Drawing.Rectangle d = tab.DisplayRectangle;
            int ml = d.Left, mt = d.Top;
            int mr = tab.Width - d.Right, mb = tab.Height - d.Bottom;
            // Negative margins or an empty page area mean the tab's layout is not valid yet, so
            // the method waits for a later call instead of applying bad bounds.
            if (ml < 0 || mt < 0 || mr < 0 || mb < 0 || d.Width <= 0) return;

            System.Drawing.Rectangle target = new System.Drawing.Rectangle(
                -ml, -mt,
                tabHost.Width + ml + mr,
                tabHost.Height + mt + mb);

            // Bounds are assigned only when they differ, so repeated calls leave the tab alone.
            if (tab.Bounds != target) tab.Bounds = target;
        }

        /// <summary>
        /// Final layout touches: aligns two browse buttons with their field frames and tightens
        /// three captions next to their fields. It also tints disabled styled text boxes and
        /// restyles three secondary buttons. Last, it gives the currency preview button the top and
        /// height of the convert button.
        /// </summary>
        private void PolishSettingsLayout()
        {
            AlignButtonToField(btnSelectAutoBackPath, txtAutoBackupPath);
            AlignButtonToField(btnSelectWallPaperPath, txtWallPaperPath);

            PlaceAfterCaption(label25, mnuTax);
            PlaceAfterCaption(label24, mnuTaxCity);
            PlaceAfterCaption(label31, txtInvoiceSalesPrintCount);

            foreach (var box in DescendantsOf<System.Windows.Forms.TextBoxBase>(this))
            {
                // Only text boxes that are both disabled and decorated by FieldStyler get the
                // fixed background color.
                if (!box.Enabled && FieldStyler.IsDecorated(box))
                    box.BackColor = System.Drawing.Color.FromArgb(243, 244, 246);
            }

            var secondaryButtons = new[] { btnUsers, btnCreateFinancialBook, btnCurrencyPreview };
            foreach (var b in secondaryButtons)
            {
                b.FlatStyle = FlatStyle.Flat;
                b.UseVisualStyleBackColor = false;
                b.BackColor = System.Drawing.Color.White;
                b.ForeColor = FormStyler.Ink;
                b.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(203, 213, 225);
                b.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(241, 245, 249);
                b.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(226, 232, 240);
                b.Cursor = Cursors.Hand;
                b.Height = 46;
                b.Padding = new Padding(8, 0, 8, 0);
            }

            // These lines override the white fill and border set in the loop above, so they must
            // come after it.
            btnCurrencyPreview.BackColor = System.Drawing.Color.FromArgb(248, 250, 252);
            btnCurrencyPreview.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(148, 163, 184);
            btnCurrencyPreview.SetBounds(
                btnCurrencyPreview.Left,
                btnCurrencyConvert.Top,
                btnCurrencyPreview.Width,
                btnCurrencyConvert.Height);
        }

        /// <summary>
        /// Gives the button the field frame's top and height. It skips pairs with different
        /// parents, because their coordinates would belong to different controls.
        /// </summary>
        private static void AlignButtonToField(System.Windows.Forms.Control button, System.Windows.Forms.Control field)
        {
            if (button.Parent != field.Parent) return;
            System.Drawing.Rectangle frame = FieldStyler.FrameOf(field);
            button.SetBounds(button.Left, frame.Top, button.Width, frame.Height);
        }

        /// <summary>
        /// Shrinks the caption to its measured text width plus padding and 4 px while keeping its
        /// right edge, then moves the field's frame 10 px to the caption's left. Example: a caption
        /// at right 500 and width 200 that needs 120 becomes x = 380, and a 150 px frame moves to x
        /// = 380-10-150 = 220.
        /// </summary>
        private static void PlaceAfterCaption(System.Windows.Forms.Label caption, System.Windows.Forms.Control field)
        {
            if (caption.Parent != field.Parent || !FieldStyler.IsDecorated(field)) return;
            int needed = System.Windows.Forms.TextRenderer.MeasureText(caption.Text, caption.Font).Width
                         + caption.Padding.Horizontal + 4;
            // A caption that is already no wider than its text is left alone, and so is the field.
            if (needed >= caption.Width) return;

            caption.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            caption.SetBounds(caption.Right - needed, caption.Top, needed, caption.Height);

            System.Drawing.Rectangle frame = FieldStyler.FrameOf(field);
            FieldStyler.SetFrame(field, new System.Drawing.Rectangle(caption.Left - 10 - frame.Width, frame.Top, frame.Width, frame.Height));
        }

        /// <summary>
        /// Lazy depth-first walk that yields every descendant of type T, each parent before its
        /// children, at any depth.
        /// </summary>
        private static IEnumerable<T> DescendantsOf<T>(System.Windows.Forms.Control parent) where T : System.Windows.Forms.Control
        {
            foreach (System.Windows.Forms.Control c in parent.Controls)
            {
                if (c is T match) yield return match;
                if (c.HasChildren)
                    foreach (var nested in DescendantsOf<T>(c)) yield return nested;
            }
        }
        /// <summary>
        /// base.OnLoad raises Load, so the cards' Load handlers have already filled their controls
        /// before the styling below runs. The whole block is wrapped so any styling exception is
        /// ignored and the form still opens.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.White;
                panelHeaderFooterBody1.BodyBackColor = System.Drawing.Color.White;
                panelHeaderFooterBody1.FooterBackColor = System.Drawing.Color.White;
                panelHeaderFooterBody1.BackColor = System.Drawing.Color.White;
                panelHeaderFooterBody1.HeaderForeColor = FormStyler.Ink;
                pnlSettingsSearch.BackColor = System.Drawing.Color.White;
                lblTitr.ForeColor = FormStyler.Ink;

                PolishSettingsLayout();

                FitTabToHost();

                // The search field is centered vertically in its panel with 16 px margins on both
                // sides.
                settingsSearchField.SetBounds(16, (pnlSettingsSearch.Height - settingsSearchField.Height) / 2,
                                              pnlSettingsSearch.Width - 32, settingsSearchField.Height);
                // A point 4 px below the field is converted through screen coordinates into this
                // form's client coordinates and used as the list's Location; BringToFront lets the
                // list draw over the other controls.
                lstSettingsSearch.Location = PointToClient(settingsSearchField.PointToScreen(
                    new System.Drawing.Point(0, settingsSearchField.Height + 4)));
                lstSettingsSearch.BringToFront();

                var screen = System.Windows.Forms.Screen.FromControl(this).WorkingArea;
                // Keeps the form inside the screen's working area. For example, a 900 px form on a
                // 768 px working area becomes 760 px high and is re-centered.
                if (Height > screen.Height - 8)
                {
                    Height = screen.Height - 8;
                    CenterToScreen();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Inserts a 176 px card at the top of tabPage2. Every existing control is pushed down 188
        /// px (176 plus a 12 px gap), and the card is placed 188 px above cardInvoiceItems' new
        /// top. If cardInvoiceItems is among the shifted controls, the card lands at its old
        /// position.
        /// </summary>
        private void AddInvoiceLayoutSettingsCard()
        {
            foreach (Control existing in tabPage2.Controls) existing.Top += 188;

            cardInvoiceLayout = new SettingsCard();
            cardInvoiceLayout.Title = "طرح صفحه فاکتور";
            cardInvoiceLayout.Name = "cardInvoiceLayout";
            cardInvoiceLayout.BackColor = System.Drawing.Color.White;
            cardInvoiceLayout.RightToLeft = RightToLeft.Yes;
            cardInvoiceLayout.Location = new System.Drawing.Point(cardInvoiceItems.Left, cardInvoiceItems.Top - 176 - 12);
            cardInvoiceLayout.Size = new System.Drawing.Size(cardInvoiceItems.Width, 176);
            cardInvoiceLayout.Anchor = cardInvoiceItems.Anchor;

            var lblLayout = new System.Windows.Forms.Label();
            lblLayout.AutoSize = false;
            lblLayout.BackColor = System.Drawing.Color.Transparent;
            lblLayout.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            lblLayout.RightToLeft = RightToLeft.Yes;
            lblLayout.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblLayout.Text = "طرح صفحه صدور فاکتور :";
            lblLayout.SetBounds(cardInvoiceLayout.Width - 16 - 375, 48, 375, 20);

            cmbInvoiceLayout = new System.Windows.Forms.ComboBox();
            cmbInvoiceLayout.Name = "cmbInvoiceLayout";
            cmbInvoiceLayout.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbInvoiceLayout.RightToLeft = RightToLeft.Yes;
            cmbInvoiceLayout.Items.AddRange(new object[] { "طرح کارتی", "طرح فشرده (سربرگ یک‌خطی)" });
            // Index 0 is the card layout and index 1 the compact layout; the Save method relies on
            // this order.
            cmbInvoiceLayout.SelectedIndex = 0;
            cmbInvoiceLayout.SetBounds(cardInvoiceLayout.Width - 16 - 375, 70, 375, 24);

            chkInvoiceDetailsAlwaysOpen = new ToggleSwitch();
            chkInvoiceDetailsAlwaysOpen.Name = "chkInvoiceDetailsAlwaysOpen";
            chkInvoiceDetailsAlwaysOpen.Text = "در طرح فشرده، اطلاعات تکمیلی (کارشناس، تاریخ تحویل، نصاب، مشخصات خریدار) همیشه باز باشد";
            chkInvoiceDetailsAlwaysOpen.SetBounds(16, 104, cardInvoiceLayout.Width - 32, 28);
            chkInvoiceDetailsAlwaysOpen.UseVisualStyleBackColor = true;

            var lblLayoutHint = new System.Windows.Forms.Label();
            lblLayoutHint.AutoSize = false;
            lblLayoutHint.BackColor = System.Drawing.Color.Transparent;
            lblLayoutHint.ForeColor = System.Drawing.Color.FromArgb(107, 114, 128);
            lblLayoutHint.RightToLeft = RightToLeft.Yes;
            lblLayoutHint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblLayoutHint.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblLayoutHint.Text = "اگر خاموش باشد، این اطلاعات با دکمه «بیشتر» یا کلید F8 باز می‌شوند. طرح جدید از فاکتور بعدی که باز می‌کنید اعمال می‌شود.";
            lblLayoutHint.SetBounds(16, 138, cardInvoiceLayout.Width - 32, 22);
            lblInvoiceLayoutHint = lblLayoutHint;

            // The always-open toggle applies only to the compact layout, so it is enabled only at
            // index 1. It is disabled by hand next because SelectedIndex was set to 0 before this
            // handler existed.
            cmbInvoiceLayout.SelectedIndexChanged += (o, e) => chkInvoiceDetailsAlwaysOpen.Enabled = cmbInvoiceLayout.SelectedIndex == 1;
            chkInvoiceDetailsAlwaysOpen.Enabled = false;

            cardInvoiceLayout.Controls.Add(lblLayout);
            cardInvoiceLayout.Controls.Add(cmbInvoiceLayout);
            cardInvoiceLayout.Controls.Add(chkInvoiceDetailsAlwaysOpen);
            cardInvoiceLayout.Controls.Add(lblLayoutHint);
            tabPage2.Controls.Add(cardInvoiceLayout);

            Load += (o, e) =>
            {
                try
                {
                    // Uses != false, so any value other than false, including null if the option
                    // is nullable, selects compact. Setting SelectedIndex here also fires the
                    // handler above, which updates the toggle's Enabled state.
                    cmbInvoiceLayout.SelectedIndex = (clsOption.InvoiceCompactLayout != false) ? 1 : 0;
                    chkInvoiceDetailsAlwaysOpen.Checked = clsOption.InvoiceDetailsAlwaysOpen;
                }
                catch (Exception)
                {
                }
            };
        }

        /// <summary>
        /// Index 1 is stored as compact; the toggle state is saved even while it is disabled.
        /// </summary>
        private void SaveInvoiceLayoutSettings()
        {
            clsOption.InvoiceCompactLayout = (cmbInvoiceLayout.SelectedIndex == 1);
            clsOption.InvoiceDetailsAlwaysOpen = chkInvoiceDetailsAlwaysOpen.Checked;
        }
    }
}
