/*
 * Lets the report panel open its financial-statement and tax report menus as a dialog box instead
 * of context menus. ShowFinancialMenu and ShowTaxMenu each build a list of MenuEntry records that
 * wrap existing ToolStripMenuItems. ShowReportMenu turns that list into ActionBox items, shows the
 * box modally, and clicks the chosen menu item so that item's own handler opens the report. Each
 * entry's availability is read from its menu item's Enabled state at the moment the box is built.
 * UseProfessionalMenus detaches the context menus from the two buttons and leaves the menu items
 * in place, because the box still reads and clicks them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Data.Linq.SqlClient;
using ObvaVo;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Dictionary;
using BellaVan.Classes;
using BellaVan.Forms_Report;


namespace BellaVan.Frm_Panel
{
    public partial class frm_Panel_Account_Report : frmJaltelin
    {
        // ---------------- پالت رنگی (هماهنگی با کارت‌های کف پنل) ----------------
        private static readonly Color PageBack   = Color.FromArgb(243, 245, 249);
        private static readonly Color CardBorder = Color.FromArgb(226, 232, 240);
        private static readonly Color TextDark   = Color.FromArgb(15, 23, 42);
        private static readonly Color TextMuted  = Color.FromArgb(100, 116, 139);
        private static readonly Color BlueAccent = Color.FromArgb(37, 99, 235);
        private static readonly Color BlueTint   = Color.FromArgb(232, 240, 255);

        // تضاد دستی: گزارش‌های مالی و مالیاتی با رنگ برجستهٔ خود، جدا از دستهٔ عادی
        private static readonly Color FinancialAccent = Color.FromArgb(13, 148, 136);  // فیروزه
        private static readonly Color TaxAccent       = Color.FromArgb(217, 119, 6);    // عنبری

        // هر کارت نماینده یک ردیف منوی متناظر است
        private class ReportRow
        {
            public Button Button;
            public string Title, Tag, Description;
            public Image Icon;
            public bool Hot;
            public int Row;
            public int Col;
        }

        // ---------------- منوهای هر دکمه — در جعبهٔ انتخاب ختم می‌شوند ----------------
        private static MenuEntry Entry(ToolStripMenuItem item, string title, string description,
            int glyph, string section = null)
        {
            return new MenuEntry { Item = item, Title = title, Description = description,
                                   Glyph = glyph, Section = section };
        }

        private sealed class MenuEntry
        {
            public ToolStripMenuItem Item;
            public string Title;
            public string Description;
            public int Glyph;
            public string Section;   // گروه‌بندی به سبک منوی کاربری IHesab
        }

        private void UseProfessionalMenus()
        {
            // Only the strips are detached; the menu items stay alive because ShowReportMenu reads
            // their Enabled state and calls PerformClick on them.
            btnTax.ContextMenuStrip = null;
            btnSorateMali.ContextMenuStrip = null;
        }

        // جعبهٔ انتخاب پانل؛ فیلتر امنیتی هر منو حفظ می‌شود چون از خودِ ToolStripMenuItem می‌خوانیم
        private void ShowFinancialMenu()
        {
            ShowReportMenu("صورت‌های مالی", "تراز، سود و زیان، ترازنامه و درآمد و هزینه",
                0xE9D2, FinancialAccent, new List<MenuEntry>
                {
                    Entry(mnuSorattarazeGozreshiMaliat, "تراز کل",
                          "مانده اول و پایان دوره و گردش بدهکار و بستانکار حساب‌های کل", 0xE8EF, "از اسناد حسابداری"),
                    Entry(mnuTarazeKol, "تراز کل با همه سطوح",
                          "از گروه و کل تا معین و تفصیلی در یک جدول", 0xE8B9),
                    Entry(mnuSodVaZianAzAsnad, "صورت سود و زیان",
                          "درآمد، بهای تمام شده و هزینه‌ها از اسناد حسابداری", 0xE9D9),
                    Entry(mnuTaraznameh, "ترازنامه",
                          "دارایی‌ها، بدهی‌ها و حقوق صاحبان سرمایه", 0xE9F9),
                    Entry(mnuSorateSodVaZian, "سود و زیان خلاصه از فاکتورها",
                          "فروش، تخفیف، گردش موجودی و سود ناخالص", 0xEAFC, "از فاکتورها و کالا"),
                    Entry(mnuSodVaZianKala, "سود و زیان کالا",
                          "بهای تمام شده با روش FIFO، LIFO، میانگین یا نقطه به نقطه", 0xE7B8),
                    Entry(mnuSorateDarAmadVaHazine, "خلاصه درآمد و هزینه",
                          "وضعیت درآمد و هزینه در یک نگاه", 0xEB05, "درآمد و هزینه")
                });
        }

        private void ShowTaxMenu()
        {
            ShowReportMenu("مالیات و عوارض", "صورتحساب، ریز و جمع مالیات و عوارض فاکتورها",
                0xE94C, TaxAccent, new List<MenuEntry>
                {
                    Entry(mnuSoratHesabeMalyatVaAvarez1, "صورتحساب مالیات و عوارض",
                          "فاکتورهای دارای مالیات و عوارض با مانده تجمعی", 0xE8A5, "گزارش‌های مالیاتی"),
                    Entry(mnuSoratHesabeMalyatVaAvarezRiz, "ریز مالیات و عوارض",
                          "ریز اقلام به تفکیک فروش، خرید و برگشتی‌ها", 0xE8FD),
                    Entry(mnuGozaresheMalyatAzJameFactor, "عوارض از جمع فاکتورها",
                          "ریز اقلام همراه با نشانی، تلفن و کدهای مشتری", 0xE779),
                    Entry(mnuJameMalyatVaAvarez, "جمع مالیات و عوارض",
                          "برگه اظهارنامه ارزش افزوده با مانده بدهی یا بستانکاری", 0xE94C),
                    Entry(mnuTTMSExport, "گزارش فصلی آفلاین TTMS",
                          "تهیه فایل فصلی برای نرم‌افزار TTMS", 0xE898, "ارسال به سازمان")
                });
        }

        private void ShowReportMenu(string title, string subtitle, int headerGlyph,
            Color accent, List<MenuEntry> entries)
        {
            var items = new List<ActionBox.Item>();
            // The position i also sets the shortcut, so entry 0 gets Keys.D1 and label 1, and
            // entry 6 of the financial list gets Keys.D7; the label text goes through
            // clsDigits.Convert.
            for (int i = 0; i < entries.Count; i++)
            {
                // ToolStrip از فراخواننده مستقل است؛ Enabled را خود جعبه به عهده می‌گیرد
                var e = entries[i];
                bool allowed = e.Item.Enabled;
                items.Add(new ActionBox.Item
                {
                    Title = e.Title,
                    Description = allowed ? e.Description : "شما به این گزارش دسترسی ندارید",
                    Glyph = ((char)e.Glyph).ToString(),
                    KeyText = clsDigits.Convert((i + 1).ToString()),
                    Key = Keys.D1 + i,
                    Section = e.Section,
                    Enabled = allowed
                });
            }
            // رنگ پس‌زمینهٔ هدر: همان رنگ اصلی با شفافیت زیاد، نسخهٔ بدون گرادیان
            var headerBack = Color.FromArgb(
                (int)(accent.R + (255 - accent.R) * 0.86),
                (int)(accent.G + (255 - accent.G) * 0.86),
                (int)(accent.B + (255 - accent.B) * 0.86));

            int chosen;
            using (var box = new ActionBox(title, subtitle, ((char)headerGlyph).ToString(),
                       accent, headerBack, items))
            {
                box.CenterOn(this);
                // Chosen is read only when the box returns OK; any other result, such as closing
                // the box, gives -1 and nothing is clicked. The box is disposed before the click,
                // so the report opens after the dialog is gone.
                chosen = box.ShowDialog(this) == DialogResult.OK ? box.Chosen : -1;
            }
            // The chosen index maps straight back into entries because items were added in the
            // same order. The IsDisposed check skips the click if this form was disposed while the
            // modal box was open.
            if (chosen >= 0 && !IsDisposed)
                entries[chosen].Item.PerformClick();
        }
    }
}
