using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// منوی فیلتر نوع سند برای فرم\u200Cهای لیست سندها.
    /// کاربر می\u200Cتواند هر نوع را نمایش یا پنهان کند.
    /// </summary>
    public static class clsDocumentTypeFilter
    {
        /// <summary>
        /// منوی جدید که هنگام تغییر انتخاب‌ها فراخوان <paramref name="changed"/> را اجرا می‌کند.
        /// منو با کلیک روی گزینه‌ها بسته نمی‌شود.
        /// </summary>
        public static ContextMenuStrip Build(IList<string> types, HashSet<string> hidden, Action changed)
        {
            ContextMenuStrip context = new ContextMenuStrip();
            context.RightToLeft = RightToLeft.Yes;
            context.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0xB2);
            context.ShowCheckMargin = true;
            context.ShowImageMargin = false;

            List<ToolStripMenuItem> items = new List<ToolStripMenuItem>();
            bool bolUpdating = false;

            ToolStripMenuItem all = new ToolStripMenuItem("همه سندها");
            all.Font = new Font(context.Font, FontStyle.Bold);
            // With an empty type list All is true, so "all" starts checked.
            all.Checked = types.All(t => !hidden.Contains(t));
            all.Click += delegate
            {
                // The click toggles: if any type is hidden, all are shown; if none is hidden, all
                // are hidden.
                bool bolAll = !types.All(t => !hidden.Contains(t));
                // پشت سر هم تغییر چک ها باید تک رسانی باشد تا فرمی که پشت این منوست یک بار تازه شود نه به تعداد هر ردیف
                bolUpdating = true;
                // Clear also drops hidden names that are not in types.
                hidden.Clear();
                if (!bolAll)
                {
                    foreach (string t in types) hidden.Add(t);
                }
                foreach (ToolStripMenuItem item in items) item.Checked = bolAll;
                all.Checked = bolAll;
                bolUpdating = false;
                changed();
            };
            context.Items.Add(all);
            context.Items.Add(new ToolStripSeparator());

            foreach (string type in types)
            {
                string t = type;
                // Only the label goes through clsDigits; hidden keeps the raw type string.
                ToolStripMenuItem item = new ToolStripMenuItem(clsDigits.Convert(t));
                item.CheckOnClick = true;
                item.Checked = !hidden.Contains(t);
                item.CheckedChanged += delegate
                {
                    if (bolUpdating) return;
                    if (item.Checked) hidden.Remove(t); else hidden.Add(t);
                    all.Checked = types.All(x => !hidden.Contains(x));
                    changed();
                };
                items.Add(item);
                context.Items.Add(item);
            }

            // انتخاب چند نوع همزمان کار همیشگی است، پس منو فقط با کلیک بیرون
            // یا Esc بسته می\u200Cشود
            context.Closing += (s, e) =>
            {
                if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked) e.Cancel = true;
            };
            return context;
        }

        /// <summary>نوشتهٔ کادر فیلتر، مثال: «نوع سندها: ۳ از ۵».</summary>
        public static string Caption(IList<string> types, HashSet<string> hidden)
        {
            // Names in hidden that are not in types do not lower the count, and an empty list
            // reads as "all". Example: 5 types with 2 hidden gives "3 of 5".
            int shown = types.Count(t => !hidden.Contains(t));
            return clsDigits.Convert(shown == types.Count
                ? "نوع سندها: همه"
                : string.Format("نوع سندها: {0} از {1}", shown, types.Count));
        }
    }
}
