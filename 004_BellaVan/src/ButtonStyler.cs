/*
 * Gives buttons a flat, white-text look with a rendered font icon. Apply walks a control tree
 * recursively and styles each ObvaVo button through Flat, choosing a red or a blue palette from
 * the button name and an icon from the Icons table. StyleStandard instead builds a lowercase key
 * from name and text, then picks colours and an icon through an ordered chain of keyword tests.
 * For ObvaVo buttons it goes through the public Style, which adds RoundButtonSkin. Icons come from
 * RenderIcon, which draws one glyph into a new bitmap, and clsIconDirection.Bind supplies the
 * right-to-left flag to the rendering callbacks.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// دکمه‌ها را به‌صورت مسطح با متن سفید و آیکونی می‌آراید که از نام یا متن دکمه انتخاب می‌شود.
    /// </summary>
    public static class ButtonStyler
    {
        /// <summary>
        /// Default and red palettes for Apply. In each pair the first colour is the resting
        /// background and the second the hover and focused background. Flat derives the pressed
        /// colour from the hover colour.
        /// </summary>
        private static readonly Color Normal = Color.FromArgb(43, 58, 85);
        private static readonly Color Hover = Color.FromArgb(59, 130, 246);
        private static readonly Color ExitNormal = Color.FromArgb(92, 48, 62);
        private static readonly Color ExitHover = Color.FromArgb(239, 68, 68);
        /// <summary>
        /// Icon size in pixels for Apply's buttons and the short RenderIcon overloads; the bitmap
        /// drawn for it is 8 pixels wider and taller.
        /// </summary>
        private const int IconSize = 24;

        /// <summary>
        /// Name keys paired with glyphs, several keys sharing one glyph. FindGlyph searches them
        /// top to bottom with a substring test, so a key placed earlier wins over any later key
        /// that contains it.
        /// </summary>
        private static readonly string[,] Icons =
        {
            {"exit", "\uE7E8"}, {"jaltelin", "\uE72B"}, {"send", "\uE724"}, {"savenote", "\uE74E"}, {"cancel", "\uE711"},
            {"findserial", "\uE721"}, {"searchbox", "\uE721"}, {"finddocument", "\uE721"}, {"entrybox", "\uE7B8"},
            {"bastehayebaz", "\uE7B8"}, {"exitbox", "\uE7B8"}, {"excel", "\uE8F3"}, {"ebtal", "\uEA18"},
            {"mafghodi", "\uE7C1"}, {"karte", "\uE8D4"}, {"national", "\uE8D4"}, {"eslah", "\uE70F"},
            {"editentry", "\uE70F"}, {"editexit", "\uE70F"}, {"btnedit", "\uE70F"}, {"transfer", "\uE8AB"},
            {"moghayerat", "\uE895"}, {"anbargardani", "\uE81C"}, {"serialmanegment", "\uE8B7"}, {"serialentry", "\uE710"},
            {"serilaexit", "\uE711"}, {"reportentryandexit", "\uE8AB"}, {"report", "\uE9F9"}, {"listof", "\uE8FD"},
            {"list", "\uE8FD"}, {"button2", "\uE9F9"}, {"defination", "\uE713"}, {"tools", "\uE90F"}, {"accounting", "\uE8EF"},
            {"bank", "\uE8F1"}, {"chek", "\uE8C7"}, {"check", "\uE8C7"}, {"pay", "\uE8C7"}, {"receipt", "\uE8C7"},
            {"returnsell", "\uE8AB"}, {"returnbuy", "\uE8AB"}, {"buy", "\uE7BF"}, {"sell", "\uE7BF"},
            {"preinvoice", "\uE8A5"}, {"otherfactor", "\uE8A5"}, {"service", "\uE90F"}, {"button13", "\uE8FD"},
            {"button15", "\uE8D4"}, {"button18", "\uE8D4"}, {"button16", "\uE8D4"}, {"button7", "\uE8C7"}
        };

        public static void Apply(Control root)
        {
            // Recurses into every control that has children, so buttons inside panels and group
            // boxes are reached too.
            foreach (Control c in root.Controls)
            {
                if (c is ObvaVo.Windows.Forms.Button b) Style(b);
                if (c.HasChildren) Apply(c);
            }
        }

        private static void Style(ObvaVo.Windows.Forms.Button b)
        {
            // Buttons with blank text, and the one named button1, keep their current look.
            if (string.IsNullOrWhiteSpace(b.Text) || b.Name == "button1") return;
            // The red palette applies only to names containing "exit" and none of "box", "serila"
            // or "jaltelin". For example, btnExit is red and btnExitBox is not.
            bool exit = b.Name.IndexOf("exit", StringComparison.OrdinalIgnoreCase) >= 0 &&
                        b.Name.IndexOf("box", StringComparison.OrdinalIgnoreCase) < 0 &&
                        b.Name.IndexOf("serila", StringComparison.OrdinalIgnoreCase) < 0 &&
                        b.Name.IndexOf("jaltelin", StringComparison.OrdinalIgnoreCase) < 0;
            Flat(b, exit ? ExitNormal : Normal, exit ? ExitHover : Hover, FindGlyph(b.Name));
        }

        /// <summary>
        /// Public entry that also attaches RoundButtonSkin with the same two colours; the private
        /// one-argument Style only calls Flat.
        /// </summary>
        public static void Style(ObvaVo.Windows.Forms.Button b, Color normal, Color hover, string glyph)
        {
            Flat(b, normal, hover, glyph);
            RoundButtonSkin.Attach(b, normal, hover, Color.Empty, Color.White);
        }

        private static void Flat(ObvaVo.Windows.Forms.Button b, Color normal, Color hover, string glyph)
        {
            // Sets both the standard FlatAppearance colours and the ObvaVo focus colours, so the
            // button looks the same under mouse hover and keyboard focus. The pressed colour is
            // the hover colour darkened by 10 percent.
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.FlatAppearance.MouseOverBackColor = hover;
            b.FlatAppearance.MouseDownBackColor = ControlPaint.Dark(hover, 0.10f);
            b.UseVisualStyleBackColor = false;
            b.BackgroundImage = null;
            b.Cursor = Cursors.Hand;
            b.BackColor = normal;
            b.ForeColor = Color.White;
            b.Back_Color_On_Lost_Focuse = normal;
            b.Back_Color_On_Focuse = hover;
            b.Fore_Color_On_Lost_Focuse = Color.White;
            b.Fore_Color_On_Focuse = Color.White;
            if (glyph != null)
            {
                // The callback gets the direction flag from Bind, renders one white image and
                // shares it across Image and both focus image slots. With a null glyph no icon is
                // bound and the image properties stay as they were.
                clsIconDirection.Bind(b, glyph, rtl =>
                {
                    Image image = RenderIcon(glyph, Color.White, IconSize, rtl);
                    b.Image = image;
                    b.Image_On_Lost_Focuse = image;
                    b.Image_On_Focuse = image;
                });
                b.ImageAlign = ContentAlignment.MiddleLeft;
                b.TextImageRelation = TextImageRelation.ImageBeforeText;
            }
        }

        public static void StyleStandard(Button b)
        {
            if (string.IsNullOrWhiteSpace(b.Text)) return;
            // Name and text are joined, so a keyword in either one picks the branch; for example,
            // a button named button3 with the text ذخیره gets the save colours.
            string key = (b.Name + " " + b.Text).ToLowerInvariant();
            Color normal = Color.FromArgb(71, 85, 105);
            Color hover = Color.FromArgb(51, 65, 85);
            string glyph = null;
            // Branches are tested in order and only the first match applies: delete is checked
            // before everything else, and savenote before the general save test. With no match the
            // button keeps the slate default colours and gets no icon.
            if (key.Contains("delete") || key.Contains("حذف"))
            {
                normal = Color.FromArgb(220, 38, 38);
                hover = Color.FromArgb(185, 28, 28);
                glyph = "\uE74D";
            }
            else if (key.Contains("savenote"))
            {
                normal = Color.FromArgb(37, 99, 235);
                hover = Color.FromArgb(29, 78, 216);
                glyph = "\uE74E";
            }
            else if (key.Contains("print") || key.Contains("چاپ"))
            {
                glyph = "\uE749";
            }
            else if (key.Contains("messenger") || key.Contains("پیام‌رسان"))
            {
                normal = Color.FromArgb(22, 163, 74);
                hover = Color.FromArgb(21, 128, 61);
                glyph = "\uE724";
            }
            else if (key.Contains("save") || key.Contains("btnok") || key.Contains("ذخیره") || key.Contains("تایید") ||
                     key.Contains("تأیید") || key.Contains("ثبت") || key.Contains("ارسال"))
            {
                normal = Color.FromArgb(37, 99, 235);
                hover = Color.FromArgb(29, 78, 216);
                glyph = "\uE73E";
                // Within the confirm branch, save keywords get a different glyph from btnok, ثبت
                // or ارسال. For example, btnOk keeps the first glyph and btnSaveAll gets the
                // second.
                if (key.Contains("save") || key.Contains("ذخیره")) glyph = "\uE74E";
            }
            else if ((key.Contains("cancel") || key.Contains("منصرف") || key.Contains("انصراف")) && !key.Contains("خروج"))
            {
                normal = Color.FromArgb(100, 116, 139);
                hover = Color.FromArgb(71, 85, 105);
                glyph = "\uE7A7";
            }
            else if (key.Contains("exit") || key.Contains("خروج") || key.Contains("بستن"))
            {
                normal = Color.FromArgb(51, 65, 85);
                hover = Color.FromArgb(30, 41, 59);
                glyph = "\uE711";
            }
            else if (key.Contains("ادامه") || key.Contains("next") || key.Contains("continue"))
            {
                normal = Color.FromArgb(37, 99, 235);
                hover = Color.FromArgb(29, 78, 216);
                glyph = "\uE72A";
            }
            else if (key.Contains("جستجو") || key.Contains("search") || key.Contains("find"))
            {
                glyph = "\uE721";
            }
            else if (key.Contains("نمایش") || key.Contains("گزارش") || key.Contains("show") || key.Contains("report"))
            {
                glyph = "\uE9D9";
            }
            else if (key.Contains("طراحی") || key.Contains("design") || key.Contains("اصلاح") || key.Contains("ویرایش") || key.Contains("edit"))
            {
                glyph = "\uE70F";
            }
            else if (key.Contains("افزودن") || key.Contains("جدید") || key.Contains("add") || key.Contains("insert"))
            {
                glyph = "\uE710";
            }
            else if (key.Contains("انتخاب") || key.Contains("select") || key.Contains("browse"))
            {
                glyph = "\uE8B7";
            }
            // Narrow buttons get smaller icons: width 80 gives 16 and width 120 gives 20. A width
            // of 0 also gives 20.
            int iconSize = b.Width > 0 && b.Width < 100 ? 16 : 20;
            ObvaVo.Windows.Forms.Button hrrButton = b as ObvaVo.Windows.Forms.Button;
            if (hrrButton != null)
            {
                // A null glyph keeps Flat from binding its 24-pixel icon, so the icon bound below
                // uses iconSize instead; Style still attaches RoundButtonSkin.
                Style(hrrButton, normal, hover, null);
                if (glyph != null)
                {
                    // The focus image slots are set to null, and the callback below fills only
                    // Image.
                    hrrButton.Image_On_Focuse = null;
                    hrrButton.Image_On_Lost_Focuse = null;
                    clsIconDirection.Bind(hrrButton, glyph, rtl =>
                        hrrButton.Image = RenderIcon(glyph, Color.White, iconSize, rtl));
                    hrrButton.ImageAlign = ContentAlignment.MiddleLeft;
                    hrrButton.TextImageRelation = TextImageRelation.ImageBeforeText;
                }
                // Same width rule as iconSize: buttons narrower than 100 pixels get a 9-point
                // Tahoma font that keeps the current style.
                if (b.Width > 0 && b.Width < 100)
                    hrrButton.Font = new Font("Tahoma", 9f, hrrButton.Font.Style, GraphicsUnit.Point, 178);
                // Returning here keeps the plain Button path below from running on an ObvaVo
                // button.
                return;
            }
            // Plain Button path: the same flat settings as Flat, without the ObvaVo focus
            // properties, followed by the round skin.
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.FlatAppearance.MouseOverBackColor = hover;
            b.FlatAppearance.MouseDownBackColor = ControlPaint.Dark(hover, 0.10f);
            b.UseVisualStyleBackColor = false;
            b.BackgroundImage = null;
            b.Cursor = Cursors.Hand;
            b.BackColor = normal;
            b.ForeColor = Color.White;
            if (glyph != null)
            {
                clsIconDirection.Bind(b, glyph, rtl => b.Image = RenderIcon(glyph, Color.White, iconSize, rtl));
                b.ImageAlign = ContentAlignment.MiddleLeft;
                b.TextImageRelation = TextImageRelation.ImageBeforeText;
            }
            RoundButtonSkin.Attach(b, normal, hover, Color.Empty, Color.White);
        }

        public static void StyleOutline(Button b)
        {
            RoundButtonSkin.AttachOutline(b);
        }

        private static string FindGlyph(string name)
        {
            string key = name.ToLowerInvariant();
            // Returns the glyph of the first key the lowercased name contains. A name matching no
            // key gets the fallback glyph, so FindGlyph never returns null and every button Apply
            // styles gets an icon.
            for (int i = 0; i < Icons.GetLength(0); i++)
                if (key.Contains(Icons[i, 0])) return Icons[i, 1];
            return "\uE8A5";
        }

        public static Image RenderIcon(string glyph, Color color)
        {
            return RenderIcon(glyph, color, IconSize);
        }

        /// <summary>
        /// The shorter overloads default the size to IconSize and the direction to
        /// clsIconDirection.DefaultRtl.
        /// </summary>
        public static Image RenderIcon(string glyph, Color color, int iconSize)
        {
            return RenderIcon(glyph, color, iconSize, clsIconDirection.DefaultRtl);
        }

        public static Image RenderIcon(string glyph, Color color, int iconSize, bool rtl)
        {
            // The canvas is iconSize + 8 pixels square and the font is three quarters of iconSize
            // in pixels. Size 24 gives a 32 by 32 bitmap with an 18-pixel glyph; size 16 gives 24
            // by 24 with 12 pixels. The caller owns the returned bitmap.
            Bitmap bitmap = new Bitmap(iconSize + 8, iconSize + 8);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Font font = new Font("Segoe MDL2 Assets", iconSize * 0.75f, FontStyle.Regular, GraphicsUnit.Pixel))
            using (SolidBrush brush = new SolidBrush(color))
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                RectangleF canvas = new RectangleF(0, 0, bitmap.Width, bitmap.Height);
                // The mirror transform has to be set before DrawString to affect the glyph.
                // Whether it applies depends on the glyph and the flag, through
                // clsIconDirection.Mirrors.
                if (clsIconDirection.Mirrors(glyph, rtl))
                    clsIconDirection.Mirror(graphics, canvas);
                graphics.DrawString(glyph, font, brush, canvas, format);
            }
            return bitmap;
        }
    }
}
