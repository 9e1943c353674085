using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// The date boxes of the forms: their starting dates by role (the working date for a document,
    /// the month's first day and the working date for a report range) and the Persian text they show
    /// ("1403/02/15"). A MaskedTextBox keeps its English_Date in step with its text.
    /// </summary>
    internal static class clsDateInput
    {
        private static readonly PersianCalendar Pc = new PersianCalendar();

        /// <summary>Today's date (the machine's), without time.</summary>
        public static DateTime Today { get { return DateTime.Today; } }

        /// <summary>The first day of the Persian month that holds the date.</summary>
        public static DateTime MonthStart(DateTime date)
        {
            return Pc.ToDateTime(Pc.GetYear(date), Pc.GetMonth(date), 1, 0, 0, 0, 0);
        }

        /// <summary>The date a box of this role starts with.</summary>
        public static DateTime DefaultFor(DateRole role)
        {
            DateTime work = clsPublic.DefaultInputDate;
            return role == DateRole.ReportStart ? MonthStart(work) : work;
        }

        /// <summary>The date as the boxes show it: Persian year/month/day with Latin digits.</summary>
        public static string ToText(DateTime date)
        {
            return Pc.GetYear(date).ToString("0000", CultureInfo.InvariantCulture) + "/"
                + Pc.GetMonth(date).ToString("00", CultureInfo.InvariantCulture) + "/"
                + Pc.GetDayOfMonth(date).ToString("00", CultureInfo.InvariantCulture);
        }

        /// <summary>Reads "yyyy/mm/dd" (Persian or Latin digits); false when it is not a whole date.</summary>
        public static bool TryParse(string text, out DateTime date)
        {
            date = DateTime.MinValue;
            if (string.IsNullOrEmpty(text)) return false;
            string digits = new string(text.Select(c => c >= '۰' && c <= '۹' ? (char)('0' + (c - '۰')) : c >= '٠' && c <= '٩' ? (char)('0' + (c - '٠')) : c).ToArray());
            string[] parts = digits.Split(new[] { '/', '-', '.' }, StringSplitOptions.RemoveEmptyEntries);
            int y, m, d;
            if (parts.Length != 3 || !int.TryParse(parts[0].Trim(), out y) || !int.TryParse(parts[1].Trim(), out m) || !int.TryParse(parts[2].Trim(), out d)) return false;
            if (y < 100) y += 1300;
            try
            {
                if (m < 1 || m > 12 || d < 1 || d > Pc.GetDaysInMonth(y, m)) return false;
                date = Pc.ToDateTime(y, m, d, 0, 0, 0, 0);
                return true;
            }
            catch (ArgumentOutOfRangeException) { return false; }
        }

        /// <summary>Shows the date in the box.</summary>
        public static void SetDate(Control box, DateTime date)
        {
            if (box == null) return;
            box.Text = ToText(date);
            ObvaVo.Windows.Forms.MaskedTextBox mask = box as ObvaVo.Windows.Forms.MaskedTextBox;
            if (mask != null) mask.English_Date = date.Date;
        }

        /// <summary>Sets the English_Date of a masked box from the text typed in it.</summary>
        public static void SyncHrr(Control box)
        {
            DateTime date;
            ObvaVo.Windows.Forms.MaskedTextBox mask = box as ObvaVo.Windows.Forms.MaskedTextBox;
            if (mask != null && TryParse(box.Text, out date)) mask.English_Date = date;
        }

        /// <summary>Gives the box its role and, while empty, the role's date; the date follows the typed text.</summary>
        public static void Mark(Control box, DateRole role)
        {
            Attach(box, role);
            if (box != null && !HasDate(box)) SetDate(box, DefaultFor(role));
        }

        /// <summary>Gives the box its role but leaves it empty: the date is not required.</summary>
        public static void MarkOptional(Control box, DateRole role)
        {
            Attach(box, role);
        }

        /// <summary>Marks a grid date column that must be typed in: it gets no starting date.</summary>
        public static void MarkRequired(Telerik.WinControls.UI.GridViewDataColumn column)
        {
            if (column == null) return;
            column.Tag = DateRole.Operation;
        }

        /// <summary>Keeps the box's date in step with its text and remembers its role.</summary>
        public static void Attach(Control box, DateRole role)
        {
            if (box == null) return;
            box.Tag = box.Tag ?? role;
            box.Leave -= SyncOnLeave;
            box.Leave += SyncOnLeave;
        }

        /// <summary>A report range: the month's first day and the working date.</summary>
        public static void SetReportRange(Control from, Control to)
        {
            SetDate(from, DefaultFor(DateRole.ReportStart));
            SetDate(to, DefaultFor(DateRole.ReportEnd));
        }

        private static bool HasDate(Control box)
        {
            DateTime date;
            return TryParse(box.Text, out date);
        }

        private static void SyncOnLeave(object sender, EventArgs e)
        {
            SyncHrr((Control)sender);
        }
    }
}
