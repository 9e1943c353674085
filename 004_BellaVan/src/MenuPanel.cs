/*
 * Turns a WinForms ContextMenuStrip into a custom-drawn floating panel. Attach cancels the menu's
 * own opening and calls Open. Open builds a View from the menu's visible items, hosts it in a
 * Popup drop-down placed beside or under the source control, and passes the chosen row to Execute.
 * Choose reuses the same View and Popup modally: it pumps messages until the popup closes, then
 * returns the clicked item. Row styling set through Item and Group is kept in the static entries
 * dictionary and read only while rows are built, so it must be set before the menu opens. The
 * lastSource and lastClosedAt fields are written when a popup closes and read by the next Opening.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// پنل زیبای منوها و پنجره‌های انتخاب برنامه.
    /// <see cref="Attach"/> هر منوی برنامه را به شکل یک پنجره شناور با سربرگ وسط‌چین و ردیف‌های
    /// شماره‌دار می‌سازد؛ ترتیب، متن و فعال/غیرفعال بودن موارد منو همان می‌ماند و رویدادهای
    /// آیتم‌ها ثابت‌اند (<see cref="Execute"/> همان کلیک آیتم را اجرا می‌کند).
    /// </summary>
    internal static class MenuPanel
    {
        /// <summary>سربرگ پنل.</summary>
        internal sealed class Header
        {
            /// <summary>
            /// Measured and drawn on a single line with an ellipsis; a null title is measured as an
            /// empty string.
            /// </summary>
            public string Title;
            public string Subtitle;
            /// <summary>
            /// When non-null it is drawn in place of the accent-filled box and Glyph.
            /// </summary>
            public Image Icon;
            /// <summary>
            /// Cast to a char and drawn only when Icon is null.
            /// </summary>
            public int Glyph;
            /// <summary>
            /// Fills the strip under the header and the fallback icon box, and colors rows whose
            /// item has no Entry.
            /// </summary>
            public Color Accent;
            /// <summary>پنجره کنار کنترل (بالای سمت چپ) باز شود؛ در غیر این صورت زیر کنترل.</summary>
            public bool Beside;
        }

        /// <summary>تنظیم ظاهر یک ردیف منو.</summary>
        internal sealed class Entry
        {
            /// <summary>
            /// Cast to a char and drawn in the row's icon box; zero draws no glyph.
            /// </summary>
            public int Glyph;
            /// <summary>
            /// Tints the icon box, the hover fill and the side stripe. Get defaults it to
            /// PageUi.Blue, while BuildRows uses the header accent for items that have no Entry.
            /// </summary>
            public Color Color;
            /// <summary>
            /// A non-empty description makes the row 52 scaled pixels tall instead of 40 and adds a
            /// second, muted line.
            /// </summary>
            public string Description;
            /// <summary>
            /// A non-empty caption inserts a caption row above the item and replaces any gap left
            /// by a preceding separator.
            /// </summary>
            public string Group;
        }

        /// <summary>
        /// Shared by every attached menu and keyed by item instance. Entries are never removed
        /// here, so settings persist across every opening of the menu.
        /// </summary>
        private static readonly Dictionary<ToolStripItem, Entry> entries = new Dictionary<ToolStripItem, Entry>();

        /// <summary>
        /// Set only when a popup was dismissed by a click outside it (AppClicked). It is paired
        /// with the tick count of that close so Opening can recognise the same click.
        /// </summary>
        private static Control lastSource;
        private static int lastClosedAt;

        /// <summary>
        /// فهرست رویدادهای کامپوننت و کلید رویداد <see cref="ToolStripItem.Click"/> با بازتاب خوانده
        /// می‌شوند تا معلوم شود یک ردیف منو تابع Click دارد یا نه.
        /// </summary>
        private static readonly PropertyInfo eventsProperty =
            typeof(Component).GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance);
        /// <summary>
        /// If either lookup returns null, HasClickHandler reports a handler for every item, so
        /// Execute falls back to PerformClick.
        /// </summary>
        private static readonly FieldInfo clickEventKey =
            typeof(ToolStripItem).GetField("EventClick", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// باز شدن منو لغو می‌شود و به‌جای آن پنل کنار کنترل پایه باز می‌شود. اگر همین کنترل پنل را
        /// کمتر از ۴۰۰ میلی‌ثانیه پیش با کلیک بیرون از آن بسته باشد (کلیک دوباره روی دکمه)، پنل
        /// دوباره باز نمی‌شود.
        /// </summary>
        public static void Attach(ContextMenuStrip menu, string title, string subtitle,
            Color accent, bool beside, Image icon, int glyph = 0)
        {
            // Captured once by the Opening closure, so every later opening of this menu reuses the
            // same header.
            Header header = new Header
            {
                Title = title, Subtitle = subtitle, Accent = accent,
                Beside = beside, Icon = icon, Glyph = glyph
            };
            menu.Opening += (o, e) =>
            {
                // Cancelling stops the stock drop-down from showing; only the panel appears.
                e.Cancel = true;
                Control source = menu.SourceControl;
                // Example: with the panel open, the user clicks its menu button. That outside
                // click closes the panel with AppClicked, which records this source and the time.
                // The same click then raises Opening within 400 ms, so it is swallowed instead of
                // reopening the panel.
                if (source != null && ReferenceEquals(source, lastSource)
                    && Environment.TickCount - lastClosedAt < 400)
                {
                    // Clearing the source means the next click on the button opens the panel
                    // normally.
                    lastSource = null;
                    return;
                }
                // source is null when the menu is shown without a control; Open then anchors at
                // the cursor.
                Open(menu, header, source);
            };
        }

        /// <summary>تنظیم نماد رنگی، رنگ و توضیح یک ردیف منو.</summary>
        public static void Item(ToolStripItem item, int glyph, Color color, string description)
        {
            // Creates the entry on first use, so Item and Group can be called in either order.
            Entry entry = Get(item);
            entry.Glyph = glyph;
            entry.Color = color;
            entry.Description = description;
        }

        /// <summary>سرتیتر گروه قبل از این ردیف.</summary>
        public static void Group(ToolStripItem firstItem, string caption)
        {
            // The caption row appears only if this item is available when the panel is built.
            Get(firstItem).Group = caption;
        }

        /// <summary>
        /// Returns the stored entry, or creates one with the default blue, glyph 0 and no
        /// description.
        /// </summary>
        private static Entry Get(ToolStripItem item)
        {
            Entry entry;
            if (!entries.TryGetValue(item, out entry))
            {
                entry = new Entry { Color = PageUi.Blue };
                entries[item] = entry;
            }
            return entry;
        }

        /// <summary>
        /// پنجره پنل را کنار کنترل (بالای سمت چپ) یا زیر آن و در صورت نبود جا روبه‌روی بالایش باز کن.
        /// سربرگ و ردیف‌ها از روی ContextMenuStrip خوانده می‌شوند.
        /// </summary>
        private static void Open(ContextMenuStrip menu, Header h, Control source)
        {
            // View measures and sizes itself in its constructor, and Popup copies that size, so
            // popup.Width and Height are final before placement.
            View view = new View(menu, h);
            Popup popup = new Popup(view);
            // Screen coordinates of the control's client area; the cursor fallback is a zero-size
            // rectangle.
            Rectangle anchor = source != null
                ? source.RectangleToScreen(source.ClientRectangle)
                : new Rectangle(Cursor.Position, Size.Empty);
            Rectangle area = Screen.FromRectangle(anchor).WorkingArea;
            // Px scales by DPI: at 144 DPI the scale is 1.5, so the gap becomes 9 pixels.
            int gap = view.Px(6);

            Point location;
            if (h.Beside)
            {
                // کنار کنترل: بالای لبه سمت چپ آن؛ اگر جا نبود، بالای لبه سمت راست.
                location = new Point(anchor.Left - popup.Width - gap, anchor.Top);
                // Example: anchor.Left 200, popup 320 wide, gap 6 gives X = -126. That is left of
                // the working area, so the popup moves to anchor.Right + 6.
                if (location.X < area.Left)
                    location.X = anchor.Right + gap;
            }
            else
            {
                // زیر کنترل؛ در صورت نبود جا در پایین صفحه، بالای آن باز می‌شود.
                location = new Point(anchor.Right - popup.Width, anchor.Bottom + gap);
                // Flips above the control only when the popup overflows the bottom and there is
                // room above. Otherwise the clamp below pulls it up.
                if (location.Y + popup.Height > area.Bottom && anchor.Top - popup.Height - gap >= area.Top)
                    location.Y = anchor.Top - popup.Height - gap;
            }
            // Clamps into the working area. If the popup is wider than the area, Max wins and its
            // left edge is pinned to area.Left.
            location.X = Math.Max(area.Left, Math.Min(location.X, area.Right - popup.Width));
            location.Y = Math.Max(area.Top, Math.Min(location.Y, area.Bottom - popup.Height));

            // Closes the popup before running the command. BeginInvoke defers Execute to a later
            // message-loop turn, after the key or mouse handler that triggered it has returned.
            view.Run = item =>
            {
                popup.Close(ToolStripDropDownCloseReason.ItemClicked);
                // Without a created handle BeginInvoke is not used, and Execute runs immediately.
                Control invoker = source != null && source.IsHandleCreated ? source : null;
                if (invoker != null)
                    invoker.BeginInvoke(new Action(() => Execute(item, source)));
                else
                    Execute(item, source);
            };
            // Resets the button skin, records how and when the popup closed for the check in
            // Attach, and defers disposal to the next Application.Idle instead of disposing inside
            // the popup's own Closed event.
            popup.Closed += (o, e) =>
            {
                MenuButtonSkin.SetActive(source, false);
                // Only a click outside the popup records the source; item clicks, Escape and other
                // reasons clear it, so the next open is never suppressed.
                lastSource = e.CloseReason == ToolStripDropDownCloseReason.AppClicked ? source : null;
                lastClosedAt = Environment.TickCount;
                // The idle handler removes itself first, so the popup is disposed exactly once.
                EventHandler idle = null;
                idle = (o2, e2) =>
                {
                    Application.Idle -= idle;
                    popup.Dispose();
                };
                Application.Idle += idle;
            };
            // Marked active before Show; the Closed handler sets it back to inactive.
            MenuButtonSkin.SetActive(source, true);
            popup.Show(location);
        }

        /// <summary>
        /// نسخه مدال برای انتخاب از فهرست: با سربرگ و ردیف‌های شماره‌دار همان پنل، وسط پنجره والد
        /// باز می‌شود و تا بستن پنل منتظر می‌ماند (بدون ShowDialog). آیتم کلیک‌شده بازگردانده
        /// می‌شود؛ با Esc یا بستن پنل null. هر ردیف ContextMenuStrip همان موردی است که انتخاب می‌شود.
        /// </summary>
        public static ToolStripItem Choose(Form owner, ContextMenuStrip menu, string title,
            string subtitle, Color accent, Image icon)
        {
            // Beside is irrelevant here because Choose centres the popup itself; Glyph stays 0.
            Header header = new Header
            {
                Title = title, Subtitle = subtitle, Accent = accent, Beside = false, Icon = icon
            };
            // Both locals are captured by the lambdas below and read after the loop ends.
            ToolStripItem chosen = null;
            bool closed = false;
            // Both are disposed when the wait loop ends, so the popup is already closed by then.
            using (View view = new View(menu, header))
            using (Popup popup = new Popup(view))
            {
                // وسط پنجره والد (یا صفحه اصلی) و درون محدوده صفحه.
                Rectangle anchor = owner != null && owner.Visible
                    ? owner.Bounds
                    : Screen.PrimaryScreen.WorkingArea;
                Rectangle area = Screen.FromRectangle(anchor).WorkingArea;
                // Example: owner bounds (100,100) 800×600 and popup 320×400 give (100+240,
                // 100+100) = (340, 200).
                Point location = new Point(
                    anchor.Left + (anchor.Width - popup.Width) / 2,
                    anchor.Top + (anchor.Height - popup.Height) / 2);
                location.X = Math.Max(area.Left, Math.Min(location.X, area.Right - popup.Width));
                location.Y = Math.Max(area.Top, Math.Min(location.Y, area.Bottom - popup.Height));

                // Only records the item and closes. Custom-button, lock and Click handling are
                // left to the caller that receives the returned item.
                view.Run = item =>
                {
                    chosen = item;
                    popup.Close(ToolStripDropDownCloseReason.ItemClicked);
                };
                // Any close reason ends the wait. Escape or an outside click leaves chosen null.
                popup.Closed += (o, e) => closed = true;
                // Preselects the first enabled row so Enter picks it at once. The Attach path
                // starts with nothing selected.
                view.SelectFirst();
                popup.Show(location);
                // پمپ رویدادها تا بسته شدن پنل.
                while (!closed)
                {
                    // Processes pending messages so the popup stays responsive. The 10 ms sleep
                    // keeps the loop from spinning while idle.
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }
            return chosen;
        }

        /// <summary>
        /// ابتدا انتخاب دکمه‌های سفارشی و قفل کنترل‌ها بررسی می‌شود؛ آیتمی که تابع Click دارد با
        /// <c>PerformClick</c> اجرا می‌شود و برای بقیه پیام آماده شدن به‌زودی نشان داده می‌شود.
        /// </summary>
        private static void Execute(ToolStripItem item, Control source)
        {
            // Order matters: the custom-button pick, then the lock pick or deny, can each consume
            // the item before its Click is reached.
            if (clsButtonCustom.Pick(item, source))
                return;
            if (clsControlLock.Pick(item, source) || clsControlLock.Deny(item, source))
                return;
            if (HasClickHandler(item))
            {
                // PerformClick raises the item's own Click, so existing handlers run unchanged.
                item.PerformClick();
                return;
            }
            // Items with no Click handler get an informational notice captioned with their trimmed
            // text. It is owned by the source's form when there is one.
            AppMessageBox.Show(source != null ? source.FindForm() : null,
                "این بخش به‌زودی به برنامه اضافه می‌شود.", item.Text.Trim(),
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private static bool HasClickHandler(ToolStripItem item)
        {
            // If the reflection lookups failed, the method answers true so PerformClick is still
            // tried.
            if (eventsProperty == null || clickEventKey == null)
                return true;
            EventHandlerList handlers = eventsProperty.GetValue(item, null) as EventHandlerList;
            // The handler list's indexer returns null when no Click delegate is stored under the
            // key. A missing list is treated as having a handler.
            return handlers == null || handlers[clickEventKey.GetValue(null)] != null;
        }

        private static string PersianDigit(int n)
        {
            // Maps 0–9 onto the Extended Arabic-Indic digits U+06F0–U+06F9. PaintItem calls it
            // only for 1–9.
            return ((char)(0x06F0 + n)).ToString();
        }

        private static Color Blend(Color c, Color back, float amount)
        {
            // Per-channel linear mix: amount 0 gives back and 1 gives c. Example: c (0,100,200)
            // over white at 0.09 gives (232,241,250). The result is always opaque.
            return Color.FromArgb(
                (int)(back.R + (c.R - back.R) * amount),
                (int)(back.G + (c.G - back.G) * amount),
                (int)(back.B + (c.B - back.B) * amount));
        }

        // ==================================================================================
        // پنجرهٔ شناور
        // ==================================================================================

        /// <summary>
        /// پنجره شناور بدون حاشیه که View را در خود نگه می‌دارد و با محو تدریجی ظاهر می‌شود.
        /// </summary>
        private sealed class Popup : ToolStripDropDown
        {
            /// <summary>
            /// Held so ProcessCmdKey can offer each key to the view first.
            /// </summary>
            private readonly View view;
            /// <summary>
            /// Each 15 ms tick raises Opacity by 0.2, so the popup is fully opaque after five
            /// ticks, about 75 ms.
            /// </summary>
            private readonly System.Windows.Forms.Timer fade = new System.Windows.Forms.Timer { Interval = 15 };

            public Popup(View view)
            {
                this.view = view;
                // AutoSize off with zero padding and margin makes the drop-down exactly the view's
                // size, with no ToolStrip chrome around it.
                AutoSize = false;
                Padding = Padding.Empty;
                Margin = Padding.Empty;
                // سایهٔ طبیعی پنجره.
                DropShadowEnabled = true;
                // Keeps the drop-down itself left-to-right; the View aligns its own text with
                // right-to-left TextFormatFlags.
                RightToLeft = RightToLeft.No;
                Renderer = new BlankRenderer();
                // The host is sized explicitly because AutoSize is off for it as well.
                ToolStripControlHost host = new ToolStripControlHost(view);
                host.AutoSize = false;
                host.Margin = Padding.Empty;
                host.Padding = Padding.Empty;
                host.Size = view.Size;
                Items.Add(host);
                Size = view.Size;
                // Starts invisible; the timer started in OnOpened brings it up to 1.
                Opacity = 0;
                fade.Tick += (o, e) =>
                {
                    double next = Opacity + 0.2;
                    if (next >= 1) { next = 1; fade.Stop(); }
                    Opacity = next;
                };
            }

            protected override void OnOpened(EventArgs e)
            {
                base.OnOpened(e);
                // Fading starts only once the popup is actually shown.
                fade.Start();
            }

            protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
            {
                // Under Mono, Close leaves the drop-down as the keyboard target (only its internal
                // dismiss lets go), so the next key after the idle disposal fails on a disposed popup.
                typeof(ToolStrip).GetProperty("KeyboardActive", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(this, false, null);
                base.OnClosed(e);
            }

            /// <summary>ترجیح گوشه گرد پنجره؛ ویندوزهای قدیمی‌تر آن را نادیده می‌گیرند.</summary>
            private const int DwmwaWindowCornerPreference = 33;
            [DllImport("dwmapi.dll")]
            private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attribute, ref int value, int size);

            /// <summary>
            /// Runs whenever the window handle is created, so the corner preference applies to each
            /// new handle.
            /// </summary>
            protected override void OnHandleCreated(EventArgs e)
            {
                base.OnHandleCreated(e);
                try
                {
                    int value = 2; // گوشه کاملاً گرد
                    // The size argument 4 is the byte size of the int passed by reference.
                    DwmSetWindowAttribute(Handle, DwmwaWindowCornerPreference, ref value, 4);
                }
                catch (Exception)
                {
                    // روی ویندوزهای قدیمی تر کار نمی کند؛ گوشه تیز مشکلی ایجاد نمی کند.
                }
            }

            /// <summary>
            /// Keys are offered to the view first. Escape closes with the Keyboard reason, which
            /// clears lastSource. Anything else goes to the base drop-down.
            /// </summary>
            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                if (view.HandleKey(keyData))
                    return true;
                if (keyData == Keys.Escape)
                {
                    Close(ToolStripDropDownCloseReason.Keyboard);
                    return true;
                }
                return base.ProcessCmdKey(ref msg, keyData);
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // The timer is owned by this popup and released with it.
                    fade.Dispose();
                }
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// پس‌زمینه و حاشیهٔ ToolStrip را نمی‌کشد تا فقط خود پنل دیده شود.
        /// </summary>
        private sealed class BlankRenderer : ToolStripRenderer
        {
            /// <summary>
            /// Left empty so neither the drop-down background nor its border is drawn over the
            /// view.
            /// </summary>
            protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
            {
            }
            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
            }
        }

        /// <summary>
        /// تصویر کامل پنل: سربرگ وسط‌چین با نماد و دو خطی، ردیف‌های شماره‌دار (همان ترتیب منو) و
        /// نوار راهنمای کلیدهای میان‌بر. پیمایش ماوس و کیبورد (جهت‌نما، Home/End، PageUp/PageDown،
        /// Enter/Space و شماره ردیف).
        /// </summary>
        private sealed class View : Control
        {
            private readonly Header header;
            /// <summary>
            /// Screen DPI divided by 96: 1.0 at 96 DPI, 1.25 at 120 DPI. Every Px value is
            /// multiplied by it.
            /// </summary>
            private readonly float scale;
            private readonly Font titleFont;
            private readonly Font subtitleFont;
            private readonly Font itemFont;
            private readonly Font descFont;
            private readonly Font captionFont;
            private readonly Font hintFont;
            /// <summary>
            /// Holds caption and gap rows as well as items. selected and the keyboard navigation
            /// index into this list.
            /// </summary>
            private readonly List<Row> rows = new List<Row>();
            /// <summary>
            /// -1 means nothing is highlighted.
            /// </summary>
            private int selected = -1;
            /// <summary>
            /// True when the last selection came from a key, so OnMouseLeave keeps it highlighted.
            /// </summary>
            private bool keyboard;
            /// <summary>
            /// Header and footer heights are set by LayoutRows and used by the paint methods.
            /// </summary>
            private int headerH;
            private int footerH;
            /// <summary>
            /// The (-1,-1) sentinel guarantees that the next real mouse move is handled. It also
            /// lets OnMouseMove ignore repeated moves at the same point.
            /// </summary>
            private Point lastMouse = new Point(-1, -1);

            /// <summary>
            /// Set by Open or Choose; Activate does nothing while it is null.
            /// </summary>
            public Action<ToolStripItem> Run;

            /// <summary>
            /// Measured by LayoutRows, so it can widen the panel.
            /// </summary>
            private const string FooterHint = "کلیدهای جهت و Enter یا شماره ردیف؛ Esc بستن";

            private static readonly Color HeaderTop = Color.FromArgb(30, 41, 59);
            private static readonly Color HeaderBottom = Color.FromArgb(51, 65, 85);
            private static readonly Color Border = Color.FromArgb(203, 213, 225);

            public View(ContextMenuStrip menu, Header header)
            {
                this.header = header;
                SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                    | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                // کنترل فوکوس نمی‌گیرد؛ کلیدها از پنجره پنل به HandleKey می‌رسند.
                SetStyle(ControlStyles.Selectable, false);
                TabStop = false;
                BackColor = Color.White;
                using (Graphics g = CreateGraphics())
                    scale = g.DpiX / 96f;
                string family = AppMessageBoxForm.PickFont();
                // Families whose name contains "Yekan" get 1.5 points added to every font size
                // below.
                float extra = family.IndexOf("Yekan", StringComparison.OrdinalIgnoreCase) >= 0 ? 1.5f : 0f;
                titleFont = new Font(family, 11.5f + extra, FontStyle.Bold);
                subtitleFont = new Font(family, 8.75f + extra, FontStyle.Regular);
                itemFont = new Font(family, 9.75f + extra, FontStyle.Bold);
                descFont = new Font(family, 8.25f + extra, FontStyle.Regular);
                captionFont = new Font(family, 8.25f + extra, FontStyle.Bold);
                hintFont = new Font(family, 7.75f + extra, FontStyle.Regular);

                // Rows must exist before LayoutRows measures them and sets the control's size.
                BuildRows(menu);
                LayoutRows();
            }

            public int Px(int v)
            {
                // Example: at scale 1.25, Px(36) = 45.
                return (int)Math.Round(v * scale);
            }

            /// <summary>
            /// ردیف‌ها از موارد قابل نمایش منو و به همان ترتیب ساخته می‌شوند؛ جداکننده به یک ردیف
            /// فاصله تبدیل می‌شود و فقط موارد فعال شماره می‌گیرند.
            /// </summary>
            private void BuildRows(ContextMenuStrip menu)
            {
                // Marks a pending separator. It is set only when rows already exist, so leading
                // separators add nothing. A gap row is added only before a later item, so trailing
                // separators add nothing either.
                bool gap = false;
                int number = 0;
                foreach (ToolStripItem item in menu.Items)
                {
                    // Hidden items are skipped entirely and take no number.
                    if (!item.Available)
                        continue;
                    if (item is ToolStripSeparator)
                    {
                        gap = rows.Count > 0;
                        continue;
                    }
                    Entry info;
                    if (!entries.TryGetValue(item, out info))
                    {
                        // The fallback entry is not stored in the dictionary and takes the
                        // header's accent colour.
                        info = new Entry { Color = header.Accent };
                    }
                    // A group caption takes precedence, so a separator followed by a grouped item
                    // yields only the caption.
                    if (!string.IsNullOrEmpty(info.Group))
                        rows.Add(new Row { Caption = info.Group });
                    else if (gap)
                        rows.Add(new Row { Gap = true });
                    gap = false;
                    // Only enabled items are numbered, consecutively. Example: enabled, disabled,
                    // enabled gives 1, 0, 2. Numbers above 9 are assigned but neither drawn nor
                    // reachable by digit keys.
                    rows.Add(new Row { Item = item, Info = info, Number = item.Enabled ? ++number : 0 });
                }
            }

            /// <summary>متن مورد منو بدون &amp; و با فاصله‌های یکسان‌شده.</summary>
            private static string Clean(string text)
            {
                // Removes every '&' and collapses runs of whitespace. Example: "&Open   file "
                // becomes "Open file".
                return Regex.Replace((text ?? "").Replace("&", ""), "\\s+", " ").Trim();
            }

            /// <summary>پنجره از روی طول واقعی متن‌های موارد و سربرگ، بین حداقل و حداکثر عرض پهن می‌شود.</summary>
            private void LayoutRows()
            {
                int pad = Px(8);
                int iconBox = Px(36);
                int number = Px(20);
                int labelNeed = 0;
                foreach (Row r in rows)
                {
                    if (r.Item == null)
                        continue;
                    // Measures the cleaned label the same way PaintItem draws it, keeping the
                    // widest label or description.
                    int n = TextRenderer.MeasureText(Clean(r.Item.Text), itemFont, Size.Empty,
                        TextFormatFlags.NoPadding | TextFormatFlags.SingleLine).Width;
                    if (!string.IsNullOrEmpty(r.Info.Description))
                        n = Math.Max(n, TextRenderer.MeasureText(r.Info.Description, descFont, Size.Empty,
                            TextFormatFlags.NoPadding | TextFormatFlags.SingleLine).Width);
                    labelNeed = Math.Max(labelNeed, n);
                }
                // Adds the 36-pixel icon box, the 20-pixel number box and 52 pixels of margins and
                // spacing to the widest text.
                int itemNeed = labelNeed + iconBox + number + Px(52);
                // --- سربرگ نیز پنجره را پهن می‌کند: عنوان بزرگ + دوخطی ---
                int headerIcon = Px(44);
                int titleNeed = Math.Max(
                    TextRenderer.MeasureText(header.Title ?? "", titleFont, Size.Empty,
                        TextFormatFlags.NoPadding | TextFormatFlags.SingleLine).Width,
                    TextRenderer.MeasureText(header.Subtitle ?? "", subtitleFont, Size.Empty,
                        TextFormatFlags.NoPadding | TextFormatFlags.SingleLine).Width);
                // Adds the 44-pixel header icon and 44 pixels of margins to the wider of title and
                // subtitle.
                int headerNeed = titleNeed + headerIcon + Px(44);
                int hintNeed = TextRenderer.MeasureText(FooterHint, hintFont, Size.Empty,
                    TextFormatFlags.NoPadding | TextFormatFlags.SingleLine).Width + Px(24);
                // Example at 96 DPI: items need 258, the header 288, the hint 274. The result is
                // max(288+16, 274, 300) = 304, which is under the 460 cap. Text wider than the cap
                // is ellipsised when painted.
                int width = Math.Max(Math.Max(Math.Max(itemNeed, headerNeed) + pad * 2, hintNeed), Px(300));
                width = Math.Min(width, Px(460));

                headerH = Px(68);
                footerH = Px(28);
                int y = headerH + pad;
                foreach (Row r in rows)
                {
                    int h;
                    // A caption in the first row is 24 pixels tall instead of 30, since no item
                    // above it needs separating.
                    if (r.Caption != null)
                        h = Px(ReferenceEquals(r, rows[0]) ? 24 : 30);
                    else if (r.Gap)
                        h = Px(11);
                    else
                        h = Px(string.IsNullOrEmpty(r.Info.Description) ? 40 : 52);
                    // Rows are inset by pad on both sides and stacked downward from just below the
                    // header.
                    r.Bounds = new Rectangle(pad, y, width - pad * 2, h);
                    y += h;
                }
                y += pad;
                // Total height is header + pad + all rows + pad + footer.
                Size = new Size(width, y + footerH);
            }

            /// <summary>
            /// Returns only item rows; caption and gap rows give -1. Disabled items can be
            /// returned, so callers check Selectable.
            /// </summary>
            private int RowAt(Point p)
            {
                for (int i = 0; i < rows.Count; i++)
                    if (rows[i].Item != null && rows[i].Bounds.Contains(p))
                        return i;
                return -1;
            }

            private bool Selectable(int i)
            {
                // True only for an in-range row that holds an enabled item.
                return i >= 0 && i < rows.Count && rows[i].Item != null && rows[i].Item.Enabled;
            }

            private int FirstSelectable(int from, int step)
            {
                // Scans from 'from' in the direction of step and returns -1 when no enabled item
                // lies that way.
                for (int i = from; i >= 0 && i < rows.Count; i += step)
                    if (Selectable(i))
                        return i;
                return -1;
            }

            /// <summary>اندیس اولین ردیف گروه برای پیمایش PageUp.</summary>
            private int GroupStart(int i)
            {
                // Walks back while the previous row is an item, stopping at a caption, a gap or
                // row 0. Example: for rows [caption, A, B, gap, C], GroupStart(2) = 1 and
                // GroupStart(4) = 4.
                while (i > 0 && rows[i - 1].Item != null)
                    i--;
                return i;
            }

            public void SelectFirst()
            {
                int first = FirstSelectable(0, 1);
                if (first >= 0)
                    SelectByKey(first);
            }

            private void SelectByKey(int i)
            {
                // Marks the selection as keyboard-driven so a mouse leaving the panel does not
                // clear it.
                keyboard = true;
                Select(i);
            }

            private void Select(int i)
            {
                // Skips the repaint when the selection is unchanged. Otherwise the whole control
                // is invalidated.
                if (i == selected)
                    return;
                selected = i;
                Invalidate();
            }

            private void Activate(int i)
            {
                // Ignores -1, caption, gap and disabled rows, so a click on them does nothing.
                if (Selectable(i) && Run != null)
                    Run(rows[i].Item);
            }

            /// <summary>
            /// کلیدهای پنل: جهت‌نمای پایین و بالا ردیف فعال بعدی یا قبلی (چرخشی)، Home و End ردیف
            /// نخست و آخر، PageDown و PageUp گروه بعدی یا ابتدای گروه، Enter یا Space اجرای ردیف
            /// انتخاب‌شده و شماره ۱ تا ۹ اجرای مستقیم همان ردیف. کلید پردازش‌شده true برمی‌گرداند.
            /// </summary>
            public bool HandleKey(Keys key)
            {
                switch (key)
                {
                    case Keys.Down:
                    case Keys.Up:
                        int step = key == Keys.Down ? 1 : -1;
                        int i = selected;
                        // Wraps around the list. The guard caps the scan at rows.Count steps, so
                        // it ends when nothing is selectable. Example: with 5 rows and 4 selected,
                        // Down tries (4+1+5)%5 = 0.
                        for (int guard = 0; guard < rows.Count; guard++)
                        {
                            i = (i + step + rows.Count) % rows.Count;
                            if (Selectable(i)) { SelectByKey(i); break; }
                        }
                        return true;
                    case Keys.End:
                    case Keys.Home:
                        // Home scans forward from the first row and End scans backward from the
                        // last.
                        int last = key == Keys.Home ? 0 : rows.Count - 1;
                        int stride = key == Keys.Home ? 1 : -1;
                        for (int i2 = last; i2 >= 0 && i2 < rows.Count; i2 += stride)
                        {
                            if (Selectable(i2)) { SelectByKey(i2); break; }
                        }
                        return true;
                    case Keys.PageUp:
                    case Keys.PageDown:
                        int target = -1;
                        if (key == Keys.PageDown)
                        {
                            // Skips the rest of the current group's items, then takes the first
                            // enabled item after them, or the last enabled item if none follows.
                            // Example: for [caption, A, B, gap, C, D] with A selected, the scan
                            // stops at the gap and selects C.
                            int i4 = selected < 0 ? 0 : selected + 1;
                            while (i4 < rows.Count && rows[i4].Item != null) i4++;
                            target = FirstSelectable(i4, 1);
                            if (target < 0) target = FirstSelectable(rows.Count - 1, -1);
                        }
                        else
                        {
                            // Goes to the top of the current group, or to the previous group if
                            // already there. Example: in [caption, A, B, gap, C, D] with C
                            // selected, groupTop equals C's index, so GroupStart of the gap row
                            // yields A.
                            int groupTop = selected < 0 ? 0 : GroupStart(selected);
                            target = FirstSelectable(groupTop, 1);
                            if (target == selected && groupTop > 0)
                                target = FirstSelectable(GroupStart(groupTop - 1), 1);
                        }
                        if (target >= 0)
                            SelectByKey(target);
                        return true;
                    case Keys.Enter:
                    case Keys.Space:
                        // Does nothing when no row is selected.
                        Activate(selected);
                        return true;
                }
                int number = -1;
                // keyData carries modifier bits, so Shift or Ctrl with a digit falls outside these
                // ranges and is not treated as a row number.
                if (key >= Keys.D1 && key <= Keys.D9) number = key - Keys.D0;
                else if (key >= Keys.NumPad1 && key <= Keys.NumPad9) number = key - Keys.NumPad0;
                if (number > 0)
                {
                    // Selects the first enabled row with that number and runs it immediately.
                    for (int i5 = 0; i5 < rows.Count; i5++)
                        if (rows[i5].Number == number && Selectable(i5))
                        {
                            SelectByKey(i5);
                            Activate(i5);
                            break;
                        }
                    // The digit is consumed even when no row carries that number.
                    return true;
                }
                // Unhandled keys return false so Popup can treat Escape or pass them to the base
                // drop-down.
                return false;
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                // Skips moves that report the same position, so only real movement switches to
                // mouse mode.
                if (e.Location == lastMouse)
                    return;
                lastMouse = e.Location;
                keyboard = false;
                int at = RowAt(e.Location);
                // Hovering over a caption, gap or disabled row clears the highlight.
                Select(Selectable(at) ? at : -1);
                Cursor = Selectable(at) ? Cursors.Hand : Cursors.Default;
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);
                lastMouse = new Point(-1, -1);
                // A keyboard selection stays highlighted when the pointer leaves.
                if (!keyboard)
                    Select(-1);
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                // Uses the row under the release point; releasing outside an item runs nothing.
                if (e.Button == MouseButtons.Left)
                    Activate(RowAt(e.Location));
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                Graphics g = e.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.White);
                // Paint order is header, rows, footer, then the border last so nothing covers it.
                PaintHeader(g);
                for (int i = 0; i < rows.Count; i++)
                {
                    Row r = rows[i];
                    if (r.Caption != null)
                        PaintCaption(g, r);
                    else if (r.Gap)
                        PaintGap(g, r);
                    else
                        PaintItem(g, r, i == selected);
                }
                PaintFooter(g);
                // Width-1 and Height-1 keep the one-pixel border inside the client area.
                using (Pen pen = new Pen(Border))
                    g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }

            private void PaintHeader(Graphics g)
            {
                Rectangle bar = new Rectangle(0, 0, Width, headerH);
                // A 90-degree gradient runs from HeaderTop at the top to HeaderBottom at the
                // bottom.
                using (LinearGradientBrush brush = new LinearGradientBrush(bar,
                    HeaderTop, HeaderBottom, 90f))
                    g.FillRectangle(brush, bar);
                using (SolidBrush accent = new SolidBrush(header.Accent))
                    g.FillRectangle(accent, 0, headerH - Px(3), Width, Px(3));
                int box = Px(44);
                // The icon box sits 14 pixels from the right edge, centred vertically in the
                // header above the 3-pixel accent strip.
                Rectangle iconBox = new Rectangle(Width - Px(14) - box, (headerH - Px(3) - box) / 2, box, box);
                if (header.Icon != null)
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.DrawImage(header.Icon, iconBox);
                }
                else
                {
                    using (GraphicsPath path = PageUi.Round(iconBox, Px(10)))
                    using (SolidBrush back = new SolidBrush(header.Accent))
                        g.FillPath(back, path);
                    // The glyph is sized from 22 points times the DPI scale, drawn in white on the
                    // accent square.
                    PageUi.DrawGlyph(g, ((char)header.Glyph).ToString(), Color.White, iconBox, 22f * scale);
                }
                // متن راست‌چین است و بلوک عنوان+زیرعنوان به‌طور عمودی وسط سربرگ می‌ماند؛
                // اگر جا نباشد با «…» کوتاه می‌شوند.
                Rectangle text = new Rectangle(Px(12), 0, iconBox.Left - Px(24), headerH - Px(3));
                int titleH = TextRenderer.MeasureText(header.Title ?? "", titleFont, Size.Empty,
                    TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis
                    | TextFormatFlags.Right | TextFormatFlags.RightToLeft).Height;
                bool hasSubtitle = !string.IsNullOrEmpty(header.Subtitle);
                int subtitleH = hasSubtitle
                    ? TextRenderer.MeasureText(header.Subtitle, subtitleFont, Size.Empty,
                        TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis
                        | TextFormatFlags.Right | TextFormatFlags.RightToLeft).Height
                    : 0;
                // Centres title plus subtitle as one block. Example: text height 65, title 20,
                // subtitle 15 plus the 3-pixel gap gives (65-38)/2 = 13.
                int blockTop = text.Top + (text.Height - titleH - (hasSubtitle ? subtitleH + Px(3) : 0)) / 2;
                TextRenderer.DrawText(g, header.Title, titleFont,
                    new Rectangle(text.X, blockTop, text.Width, titleH), Color.White,
                    TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis
                    | TextFormatFlags.Right | TextFormatFlags.RightToLeft);
                if (hasSubtitle)
                    TextRenderer.DrawText(g, header.Subtitle, subtitleFont,
                        new Rectangle(text.X, blockTop + titleH + Px(3), text.Width, subtitleH),
                        Color.FromArgb(203, 213, 225),
                        TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis
                        | TextFormatFlags.Right | TextFormatFlags.RightToLeft);
            }

            private void PaintCaption(Graphics g, Row r)
            {
                // Insets the caption 8 pixels from the right and 5 from the bottom; the text is
                // bottom- and right-aligned there.
                Rectangle bounds = new Rectangle(r.Bounds.X, r.Bounds.Y,
                    r.Bounds.Width - Px(8), r.Bounds.Height - Px(5));
                TextRenderer.DrawText(g, r.Caption, captionFont, bounds, PageUi.Muted,
                    TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.Bottom
                    | TextFormatFlags.Right | TextFormatFlags.RightToLeft);
                int textWidth = TextRenderer.MeasureText(r.Caption, captionFont, Size.Empty,
                    TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.Bottom
                    | TextFormatFlags.Right | TextFormatFlags.RightToLeft).Width;
                // The rule sits at half the text height above the caption's bottom edge and runs
                // from the left inset to 10 pixels short of the text.
                int rule = bounds.Bottom - TextRenderer.MeasureText(r.Caption, captionFont, Size.Empty,
                    TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.Bottom
                    | TextFormatFlags.Right | TextFormatFlags.RightToLeft).Height / 2;
                using (Pen pen = new Pen(PageUi.Line))
                    g.DrawLine(pen, r.Bounds.X + Px(8), rule, bounds.Right - textWidth - Px(10), rule);
            }

            private void PaintGap(Graphics g, Row r)
            {
                // Draws a horizontal line across the middle of the gap row, inset 8 pixels on each
                // side.
                int y = r.Bounds.Y + r.Bounds.Height / 2;
                using (Pen pen = new Pen(PageUi.Line))
                    g.DrawLine(pen, r.Bounds.X + Px(8), y, r.Bounds.Right - Px(8), y);
            }

            /// <summary>
            /// یک ردیف: کادر رنگی نماد (سمت راست)، زمینه و نوار رنگی هنگام انتخاب (لبه راست)،
            /// کادر شمارهٔ ترتیب (سمت چپ) و عنوان+توضیح در فاصلهٔ میان این دو.
            /// </summary>
            private void PaintItem(Graphics g, Row r, bool hot)
            {
                bool enabled = r.Item.Enabled;
                Color tone = r.Info.Color;
                Rectangle b = r.Bounds;
                if (hot && enabled)
                {
                    // The selected row gets a 9% tint of its colour and a 4-pixel stripe on the
                    // right edge, inset 10 pixels top and bottom.
                    using (GraphicsPath path = PageUi.Round(
                        new Rectangle(b.X, b.Y + Px(1), b.Width - 1, b.Height - Px(2)), Px(8)))
                    using (SolidBrush fill = new SolidBrush(Blend(tone, Color.White, 0.09f)))
                        g.FillPath(fill, path);
                    using (GraphicsPath stripe = PageUi.Round(
                        new Rectangle(b.Right - Px(4), b.Y + Px(10), Px(4), b.Height - Px(20)), Px(2)))
                    using (SolidBrush bar = new SolidBrush(tone))
                        g.FillPath(bar, stripe);
                }
                // کادر نماد سمت راست.
                int icon = Px(36);
                Rectangle iconBox = new Rectangle(b.Right - Px(12) - icon, b.Y + (b.Height - icon) / 2, icon, icon);
                // Disabled rows draw their icon box and glyph in the muted colour instead of the
                // row colour.
                Color disc = enabled ? tone : PageUi.Muted;
                using (GraphicsPath path = PageUi.Round(iconBox, Px(9)))
                using (SolidBrush back = new SolidBrush(Blend(disc, Color.White, hot && enabled ? 0.2f : 0.12f)))
                    g.FillPath(back, path);
                if (r.Info.Glyph != 0)
                    PageUi.DrawGlyph(g, ((char)r.Info.Glyph).ToString(), disc, iconBox, 18f * scale);
                // کادر شمارهٔ ترتیب سمت چپ.
                int numberBox = Px(20);
                Rectangle numberRect = new Rectangle(b.X + Px(8), b.Y + (b.Height - numberBox) / 2,
                    numberBox, numberBox);
                // Only 1–9 get a visible box, matching the digit keys HandleKey accepts.
                if (r.Number > 0 && r.Number <= 9)
                {
                    using (GraphicsPath path = PageUi.Round(numberRect, Px(5)))
                    {
                        // Uses white when highlighted, so the box stands out against the tinted
                        // row.
                        using (SolidBrush back = new SolidBrush(hot ? Color.White : PageUi.Surface))
                            g.FillPath(back, path);
                        using (Pen pen = new Pen(PageUi.Line))
                            g.DrawPath(pen, path);
                    }
                    TextRenderer.DrawText(g, PersianDigit(r.Number), hintFont, numberRect,
                        PageUi.Muted, TextFormatFlags.NoPadding | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
                // متن عنوان و (در صورت وجود) توضیح: جای خالی بین دو کادر.
                Rectangle textRow = new Rectangle(numberRect.Right + Px(8), b.Y,
                    iconBox.Left - Px(10) - numberRect.Right - Px(8), b.Height);
                string label = Clean(r.Item.Text);
                Color labelTone = enabled ? PageUi.Ink : PageUi.Muted;
                if (string.IsNullOrEmpty(r.Info.Description))
                {
                    // بدون توضیح: یک خط، به‌طور عمودی وسط ردیف.
                    TextRenderer.DrawText(g, label, itemFont, textRow, labelTone,
                        TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter
                        | TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.EndEllipsis);
                    return;
                }
                // Heights are measured so the two lines can be centred together.
                int labelH = TextRenderer.MeasureText(label, itemFont, Size.Empty,
                    TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.Right
                    | TextFormatFlags.RightToLeft | TextFormatFlags.EndEllipsis).Height;
                int descH = TextRenderer.MeasureText(r.Info.Description, descFont, Size.Empty,
                    TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.Right
                    | TextFormatFlags.RightToLeft | TextFormatFlags.EndEllipsis).Height;
                // Example: row height 52, label 18, description 14 and a 2-pixel gap give a top
                // offset of (52-34)/2 = 9.
                int top = b.Y + (b.Height - labelH - descH - Px(2)) / 2;
                TextRenderer.DrawText(g, label, itemFont, new Rectangle(textRow.X, top, textRow.Width, labelH),
                    labelTone, TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.Right
                    | TextFormatFlags.RightToLeft | TextFormatFlags.EndEllipsis);
                TextRenderer.DrawText(g, r.Info.Description, descFont,
                    new Rectangle(textRow.X, top + labelH + Px(2), textRow.Width, descH),
                    PageUi.Muted, TextFormatFlags.NoPadding | TextFormatFlags.SingleLine
                    | TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.EndEllipsis);
            }

            private void PaintFooter(Graphics g)
            {
                // The footer band is pinned to the bottom; its top line separates it from the
                // rows.
                Rectangle bar = new Rectangle(0, Height - footerH, Width, footerH);
                using (SolidBrush brush = new SolidBrush(PageUi.Surface))
                    g.FillRectangle(brush, bar);
                using (Pen pen = new Pen(PageUi.Line))
                    g.DrawLine(pen, 0, bar.Top, Width, bar.Top);
                TextRenderer.DrawText(g, FooterHint, hintFont, bar, PageUi.Muted,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter
                    | TextFormatFlags.HorizontalCenter | TextFormatFlags.RightToLeft);
            }

            /// <summary>
            /// BuildRows sets exactly one of Item, Caption or Gap per row. Number is 0 for disabled
            /// items and non-item rows. Bounds are set by LayoutRows.
            /// </summary>
            private sealed class Row
            {
                public ToolStripItem Item;
                public Entry Info;
                public string Caption;
                public bool Gap;
                public int Number;
                public Rectangle Bounds;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // The six fonts are created by this view in its constructor and released here.
                    titleFont.Dispose();
                    subtitleFont.Dispose();
                    itemFont.Dispose();
                    descFont.Dispose();
                    captionFont.Dispose();
                    hintFont.Dispose();
                }
                base.Dispose(disposing);
            }
        }
    }
}
