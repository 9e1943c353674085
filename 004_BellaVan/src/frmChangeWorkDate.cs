/*
 * Lets the user pick a working date in the Persian, Gregorian and Hijri calendars at once, keeping
 * the three boxes in step. Typing in any box parses the text for that calendar. A complete,
 * in-range date is written to the other two boxes through ShowDate, and the syncing flag stops the
 * TextChanged events this causes from feeding back. The field current keeps the last valid date.
 * OK parses the Persian box again and stores the result in clsPublic.WorkDate, while the Today
 * button clears that value.
 */
namespace BellaVan {
    using ObvaVo.Windows.Forms;
using Button = System.Windows.Forms.Button;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
    using System;
    using System.Drawing;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    // تغییر تاریخ کاری — تاریخ شمسی، میلادی و قمری کنار هم و همگام.
    // تاریخ قمری ممکن است تخمینی باشد و علامت تخمینی کنار آن نمایش داده می‌شود.
    public class frmChangeWorkDate : frmJaltelin {
        /// <summary>
        /// Matches three digit runs separated by any non-digit characters, such as "1403/05/09" or
        /// "9-5-2024". The first and last runs may have up to four digits and the middle run one or
        /// two, so the year can come first or last.
        /// </summary>
        private static readonly Regex DateParts =
            new Regex(@"^\s*(\d{1,4})\D+(\d{1,2})\D+(\d{1,4})\s*$");
        /// <summary>
        /// Last valid date shown, with the time part removed. The Leave handlers redraw the boxes
        /// from it.
        /// </summary>
        private DateTime current;
        /// <summary>
        /// True while ShowDate writes into the boxes, so DateTyped ignores the TextChanged events
        /// those writes raise.
        /// </summary>
        private bool syncing;

        private readonly Label lblInfo = new Label();
        private readonly Label lblDate = new Label();
        private readonly ObvaVo.Windows.Forms.MaskedTextBox mskDate = new ObvaVo.Windows.Forms.MaskedTextBox();
        private readonly Label lblPersianName = new Label();
        private readonly Label lblGregorian = new Label();
        private readonly TextBox txtGregorian = new TextBox();
        private readonly Label lblGregorianName = new Label();
        private readonly Label lblHijri = new Label();
        private readonly TextBox txtHijri = new TextBox();
        private readonly Label lblHijriName = new Label();
        private readonly Label lblState = new Label();
        private readonly Button btnOk = new Button();
        private readonly Button btnToday = new Button();
        private readonly Button btnCancel = new Button();

        public frmChangeWorkDate() {
            Text = "تغییر تاریخ";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            BackColor = Color.White;
            ClientSize = new Size(520, 320);

            lblInfo.SetBounds(16, 14, 488, 54);
            lblInfo.Text = "تاریخی که اینجا انتخاب کنید تا پایان کار با برنامه، مقدار پیش‌فرض تاریخ همه "
                + "فرم‌ها (سند، فاکتور، چک، گزارش‌ها و...) می‌شود و بر تاریخ امروز اولویت دارد.";

            AddRow(lblDate, "تاریخ شمسی :", mskDate, lblPersianName, 82);
            mskDate.Masked = ObvaVo.Windows.Forms.Mask.iranian_date;
            // Each box reports its own calendar kind, so the same text is read as a date in that
            // calendar.
            mskDate.TextChanged += (s, e) => DateTyped(mskDate, CalendarKind.Persian);
            AddRow(lblGregorian, "تاریخ میلادی :", txtGregorian, lblGregorianName, 128);
            txtGregorian.TextChanged += (s, e) => DateTyped(txtGregorian, CalendarKind.Gregorian);
            // On leaving, every box is rewritten from current, so partial or invalid Gregorian
            // text is replaced by the last valid date.
            txtGregorian.Leave += (s, e) => ShowDate(current, null);
            // The Gregorian name is shown left to right inside the right-to-left form.
            lblGregorianName.RightToLeft = RightToLeft.No;
            lblGregorianName.TextAlign = ContentAlignment.MiddleRight;
            AddRow(lblHijri, "تاریخ قمری :", txtHijri, lblHijriName, 174);
            txtHijri.TextChanged += (s, e) => DateTyped(txtHijri, CalendarKind.Hijri);
            txtHijri.Leave += (s, e) => ShowDate(current, null);

            lblState.SetBounds(16, 220, 488, 28);
            lblState.TextAlign = ContentAlignment.MiddleLeft;
            lblState.ForeColor = Color.FromArgb(75, 85, 99);

            btnOk.SetBounds(384, 264, 120, 38);
            btnOk.Text = "تایید";
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += btnOk_Click;
            btnToday.SetBounds(206, 264, 164, 38);
            btnToday.Text = "بازگشت به تاریخ امروز";
            btnToday.UseVisualStyleBackColor = true;
            btnToday.Click += btnToday_Click;
            btnCancel.SetBounds(16, 264, 120, 38);
            btnCancel.Text = "انصراف";
            btnCancel.UseVisualStyleBackColor = true;
            // Cancel closes the dialog without touching clsPublic.WorkDate.
            btnCancel.DialogResult = DialogResult.Cancel;

            Panel client = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            client.Controls.AddRange(new Control[] { lblInfo, lblDate, mskDate, lblPersianName,
                lblGregorian, txtGregorian, lblGregorianName, lblHijri, txtHijri, lblHijriName,
                lblState, btnOk, btnToday, btnCancel });
            Controls.Add(client);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Load += frmChangeWorkDate_Load;
        }

        // یک ردیف: برچسب در راست، کادر و نام تاریخ در وسط و چپ
        private static void AddRow(Label caption, string text, Control box, Label name, int top) {
            caption.SetBounds(384, top, 120, 28);
            caption.Text = text;
            caption.TextAlign = ContentAlignment.MiddleRight;
            box.SetBounds(230, top, 144, 28);
            name.SetBounds(16, top, 206, 28);
            name.TextAlign = ContentAlignment.MiddleLeft;
            name.ForeColor = Color.FromArgb(75, 85, 99);
        }

        private void frmChangeWorkDate_Load(object sender, EventArgs e) {
            // A null except fills all three boxes from the default input date.
            ShowDate(clsPublic.DefaultInputDate, null);
            ShowState();
            ActiveControl = mskDate;
        }

        // تایپ هر سه تقویم همگام می‌شود؛ مقدارهای ناقص را رها می‌کنیم
        private void DateTyped(Control box, CalendarKind kind) {
            // Skips events raised by ShowDate's own writes, which would otherwise re-parse and
            // rewrite the boxes again.
            if (syncing) return;
            DateTime date;
            // Incomplete or invalid text leaves the other boxes and current as they were. The
            // source box is passed as except so its text is not overwritten while being typed.
            if (TryParse(box.Text, kind, out date)) ShowDate(date, box);
        }

        // نمایش تاریخ در همهٔ کادرها به جز منبع تغییر
        private void ShowDate(DateTime date, Control except) {
            current = date.Date;
            syncing = true;
            try {
                if (except != mskDate) {
                    mskDate.Text = clsPublic.ConvertEnglishDateToPersianDate(current);
                    // The masked box is given both its Persian text and the matching Gregorian
                    // value.
                    mskDate.English_Date = current;
                }
                if (except != txtGregorian) txtGregorian.Text = ToText(current, CalendarKind.Gregorian);
                if (except != txtHijri) txtHijri.Text = ToText(current, CalendarKind.Hijri);
            } finally {
                // Resetting the flag in finally keeps typing live even if a conversion throws.
                syncing = false;
            }
            lblPersianName.Text = IranCalendar.Format(current, CalendarKind.Persian, true);
            lblGregorianName.Text = IranCalendar.Format(current, CalendarKind.Gregorian, true)
                .Trim('\u202A', '\u202C');
            lblHijriName.Text = IranCalendar.Format(current, CalendarKind.Hijri, false)
                + (IranCalendar.IsHijriEstimated(current) ? " (تخمینی)" : "");
        }

        /// <summary>
        /// Writes the date as zero-padded year/month/day in the given calendar. For example, year
        /// 2024, month 5, day 9 gives "2024/05/09".
        /// </summary>
        private static string ToText(DateTime date, CalendarKind kind) {
            CalDate cal = IranCalendar.From(date, kind);
            return cal.Year.ToString("0000") + "/" + cal.Month.ToString("00") + "/"
                + cal.Day.ToString("00");
        }

        // سال چهاررقمی در ابتدا برای هر سه تقویم؛ سال در انتها فقط برای میلادی
        private static bool TryParse(string text, CalendarKind kind, out DateTime date) {
            date = DateTime.MinValue;
            Match m = DateParts.Match(LatinDigits(text ?? ""));
            if (!m.Success) return false;
            string a = m.Groups[1].Value, b = m.Groups[2].Value, c = m.Groups[3].Value;
            int year, month, day;
            // A four-digit first part is always read as the year. "1403/5/9" gives year 1403,
            // month 5, day 9. "9/5/2024" in the Gregorian box gives day 9, month 5, year 2024. The
            // same text in the Hijri or Persian box returns false.
            if (a.Length == 4) { year = int.Parse(a); month = int.Parse(b); day = int.Parse(c); }
            else if (c.Length == 4 && kind == CalendarKind.Gregorian) { day = int.Parse(a); month = int.Parse(b); year = int.Parse(c); }
            else return false;
            // A date that converts but falls outside the calendar helper's supported range is
            // rejected as well.
            return IranCalendar.TryTo(kind, year, month, day, out date)
                && date >= IranCalendar.MinDate && date <= IranCalendar.MaxDate;
        }

        private static string LatinDigits(string s) {
            char[] chars = s.ToCharArray();
            for (int i = 0; i < chars.Length; i++) {
                // Persian digits (U+06F0–U+06F9) and Arabic-Indic digits (U+0660–U+0669) are
                // shifted to ASCII by their offset, so '۵' becomes '5'. All other characters stay
                // as they are.
                if (chars[i] >= '۰' && chars[i] <= '۹') chars[i] = (char)('0' + (chars[i] - '۰'));
                else if (chars[i] >= '٠' && chars[i] <= '٩') chars[i] = (char)('0' + (chars[i] - '٠'));
            }
            return new string(chars);
        }

        private void ShowState() {
            DateTime date = clsPublic.DefaultInputDate;
            string names = IranCalendar.Format(date, CalendarKind.Persian, true) + "  —  "
                + IranCalendar.Format(date, CalendarKind.Gregorian, true).Trim('\u202A', '\u202C');
            // The wording depends on whether a working date is set. The shown date is the default
            // input date in both cases.
            lblState.Text = clsPublic.WorkDate.HasValue
                ? "تاریخ کاری فعلی: " + names
                : "تاریخ کاری تعیین نشده؛ امروز: " + names;
        }

        private void btnOk_Click(object sender, EventArgs e) {
            DateTime date;
            // Only the Persian box is validated here, so partial text left in it blocks OK even
            // when current holds a valid date.
            if (!TryParse(mskDate.Text, CalendarKind.Persian, out date)) {
                AppMessageBox.Show("تاریخ را کامل وارد کنید.", "تغییر تاریخ",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                mskDate.Focus();
                return;
            }
            // Choosing the server's today stores null instead of a fixed date, so the default
            // follows today's date.
            clsPublic.WorkDate = date == clsPublic.ServerDateTim().Date ? (DateTime?)null : date;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnToday_Click(object sender, EventArgs e) {
            // Clearing the working date makes the default input date fall back to today.
            clsPublic.WorkDate = null;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
