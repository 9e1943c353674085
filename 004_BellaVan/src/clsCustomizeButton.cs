using System.Drawing;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// دکمهٔ «سفارشی‌سازی» که همهٔ فرم‌های لیست سندها یک شکل داشته باشند.
    /// دکمه در سمت چپ نوار جستجو با فاصلهٔ ثابت و در وسط ارتفاع آن قرار
    /// می‌گیرد. منوی تنظیمات زیر همان دکمه باز می‌شود.
    /// </summary>
    public static class clsCustomizeButton
    {
        /// <summary>
        /// ResetColor marks the reset items; every other icon and button text uses AccentColor.
        /// </summary>
        public static readonly Color AccentColor = Color.FromArgb(37, 99, 235);
        public static readonly Color ResetColor = Color.FromArgb(220, 38, 38);
        // اندازهٔ دکمه‌های نوار جستجو
        public static readonly Size ButtonSize = new Size(136, 34);

        // کد نمادهای آیکن دکمه‌ها و گزینه‌ها
        public const string GlyphSettings = "\uE713";
        public const string GlyphLayout = "\uE7C9";
        public const string GlyphReport = "\uE9F9";
        public const string GlyphReset = "\uE777";
        public const string GlyphColumns = "\uE8A9";
        public const string GlyphFilter = "\uE71C";
        public const string GlyphPrint = "\uE749";

        /// <summary>
        /// Both AddToHeader overloads place their button at this x; further buttons go beside one
        /// through AddBeside.
        /// </summary>
        const int LeftMargin = 14;
        const int Gap = 8;

        public static ContextMenuStrip NewMenu()
        {
            return new ContextMenuStrip
            {
                RightToLeft = RightToLeft.Yes,
                Font = new Font("Tahoma", 9.5f)
            };
        }

        public static void AddItem(ContextMenuStrip menu, string text, string glyph, System.Action action, bool reset = false)
        {
            // The item runs action on click; reset picks ResetColor for its icon.
            menu.Items.Add(text, ButtonStyler.RenderIcon(glyph, reset ? ResetColor : AccentColor),
                (s, e) => action());
        }

        /// <summary>دکمهٔ منوی سفارشی‌سازی در نوار جستجو (چپ نوار، هم‌ارتفاع دکمه‌ها).</summary>
        public static Button AddToHeader(Control header, ContextMenuStrip menu, string toolTip)
        {
            Button button = HeaderButton(header, "سفارشی‌سازی", GlyphSettings, ButtonSize.Width, LeftMargin, toolTip);
            // The menu opens below the button, since (0, Height) is the button's bottom-left
            // corner in its own coordinates.
            button.Click += (s, e) => menu.Show(button, new Point(0, button.Height));
            return button;
        }

        /// <summary>دکمهٔ فرمان در نوار جستجو.</summary>
        public static Button AddToHeader(Control header, string text, string glyph, int width, string toolTip, System.Action action)
        {
            Button button = HeaderButton(header, text, glyph, width, LeftMargin, toolTip);
            button.Click += (s, e) => action();
            return button;
        }

        /// <summary>دکمهٔ کنار دکمهٔ همجوار در نوار جستجو (پس از لبهٔ راست آن با یک فاصله).</summary>
        public static Button AddBeside(Button beside, string text, string glyph, int width, string toolTip)
        {
            // beside must already sit in a header. Example: a button at x 14 and 136 wide ends at
            // 150, so the new one starts at 158. No click handler is attached here.
            return HeaderButton(beside.Parent, text, glyph, width, beside.Right + Gap, toolTip);
        }

        static Button HeaderButton(Control header, string text, string glyph, int width, int left, string toolTip)
        {
            // Vertically centered: a 50 px header gives a top of (50 − 34) / 2 = 8, and a header
            // shorter than 34 px gives 0.
            Button button = new Button
            {
                Text = text,
                Font = new Font("Tahoma", 9f),
                ForeColor = AccentColor,
                BackColor = Color.White,
                UseVisualStyleBackColor = false,
                FlatStyle = FlatStyle.Flat,
                Cursor = Cursors.Hand,
                RightToLeft = RightToLeft.Yes,
                Image = ButtonStyler.RenderIcon(glyph, AccentColor),
                TextImageRelation = TextImageRelation.ImageBeforeText,
                Size = new Size(width, ButtonSize.Height),
                Location = new Point(left, System.Math.Max(0, (header.Height - ButtonSize.Height) / 2)),
                Anchor = AnchorStyles.Top | AnchorStyles.Left,
                TabStop = false
            };
            button.FlatAppearance.BorderColor = Color.FromArgb(191, 219, 254);
            button.FlatAppearance.MouseOverBackColor = Color.FromArgb(239, 246, 255);
            // A ToolTip is created only when text is given.
            if (!string.IsNullOrEmpty(toolTip)) new ToolTip().SetToolTip(button, toolTip);
            header.Controls.Add(button);
            // Brought to front so it is drawn above controls already in the header.
            button.BringToFront();
            return button;
        }

        /// <summary>
        /// دکمهٔ سفارشی‌سازی جدول در نوار جستجو: تنظیم ستون‌ها، بازگشت به
        /// ستون‌های پیش‌فرض و گزینه‌های علامت‌گذاری ردیف‌ها.
        /// </summary>
        public static Button AddForGrid(Control header, IWin32Window owner, Control grid)
        {
            ContextMenuStrip menu = NewMenu();
            AddItem(menu, "تنظیم ستون‌ها (نمایش، مخفی کردن و ترتیب)...", GlyphColumns,
                () => clsGridColumns.ShowDialog(owner, grid));
            // بازگشت به پیش‌فرض جدا از گزینهٔ تنظیم می‌نشیند و گزینه‌های علامت‌گذاری
            // ردیف‌ها هنگام باز شدن منو افزوده می‌شوند
            menu.Items.Add(new ToolStripSeparator());
            AddItem(menu, "بازگشت به ستون‌های پیش‌فرض", GlyphReset,
                () => clsGridColumns.Reset(grid), true);
            // clsGridMarks.AppendTo runs on every opening of the menu.
            menu.Opening += (s, e) => clsGridMarks.AppendTo(menu, grid);
            return AddToHeader(header, menu, "نمایش/مخفی کردن و ترتیب ستون‌های جدول، نمایش فیلدهای سفارشی، تیک ردیف‌ها و رنگ آن‌ها");
        }
    }
}
