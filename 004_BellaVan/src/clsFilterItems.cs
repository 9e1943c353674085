using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace BellaVan
{
    /// <summary>
    /// سفارشی\u200Cسازی بخش فیلتر فرم\u200Cها
    /// کاربر آیتم\u200Cهای فیلتر را تیک می\u200Cزند؛ آیتمی که تیک نخورد در واقع نشان داده نمی\u200Cشود
    /// (و در بازخوانی رکوردها بدون فیلتر می\u200Cماند) و آیتم\u200Cهای باقی\u200Cمانده فضای آن را
    /// پر می\u200Cکنند. ارتفاع نوار فیلتر هم به اندازه همان سطرهای کم شده کوتاه می\u200Cشود.
    /// انتخاب کاربر به ازای هر فرم در رجیستری همین کامپیوتر ماندگار می\u200Cشود.
    /// </summary>
    public sealed class clsFilterItems
    {
        /// <summary>
        /// Under HKEY_CURRENT_USER, one value per form key holds the hidden item keys joined by
        /// commas. Item keys must not contain a comma.
        /// </summary>
        const string RegistryPath = @"Software\NorroraSetting\FilterItems";

        readonly Form form;
        readonly string key;
        readonly Control box;
        /// <summary>
        /// Taken as the designed height, so this object must be built before anything resizes the
        /// form.
        /// </summary>
        readonly int defaultClientHeight;
        /// <summary>
        /// نوار فیلتر و کنترل\u200Cهای زیر آن که به ترتیب روی هم چیده می\u200Cشوند و با کوتاه شدن
        /// یا مخفی شدن کنترل\u200Cهای بالاتر، بالا کشیده می\u200Cشوند.
        /// </summary>
        readonly List<Control> stack = new List<Control>();
        /// <summary>
        /// Designer bounds of each stack control, recorded once. Every re-layout starts from them.
        /// </summary>
        readonly List<Rectangle> stackDefault = new List<Rectangle>();

        /// <summary>
        /// box is the filter bar. below lists the controls under it from top to bottom, because
        /// each visible one is placed under the one before it.
        /// </summary>
        public clsFilterItems(Form form, string key, Control box, params Control[] below)
        {
            this.form = form;
            this.key = key;
            this.box = box;
            this.defaultClientHeight = form.ClientSize.Height;
            stack.Add(box);
            stack.AddRange(below);
            foreach (var c in stack) stackDefault.Add(c.Bounds);
        }

        /// <summary>
        /// ثبت یک آیتم فیلتر.
        /// row &gt;= 0: آیتم در یک «ردیف فیلتر» است (ستون\u200Cهای هم\u200Cارتفاع تعریف\u200Cشده روی طراح).
        ///   با مخفی شدن آیتم\u200Cها، آیتم\u200Cهای دیگر ردیف به سمت جای\u200Cخالی کشیده می\u200Cشوند و
        ///   اگر همه آیتم\u200Cهای یک ردیف مخفی بشوند آن ردیف هم بالا کشیده می\u200Cشود و نوار فیلتر
        ///   به اندازه آن کوتاه می\u200Cشود.
        /// row &lt; 0: کنترل اضافه زیر نوار (مثل دکمه پالت قیمت)؛ با مخفی شدنش خودش بالا کشیده
        ///   می\u200Cشود و نوار فیلتر باز هم به اندازه خودش کوتاه می\u200Cشود.
        /// </summary>
        public void Add(string itemKey, string caption, int row, params Control[] members)
        {
            Register(itemKey, caption, row, members);
        }

        /// <summary>
        /// The stack layout shows, hides and moves this control only if it was also passed in the
        /// constructor's below list.
        /// </summary>
        public void AddBelow(string itemKey, string caption, Control control)
        {
            Register(itemKey, caption, -1, new[] { control });
        }

        sealed class Item
        {
            public string Key;
            public string Caption;
            public int Row;
            public Control[] Members;
            public Rectangle[] Default;
            public Rectangle Union;
            public bool Hidden;
        }
        readonly List<Item> items = new List<Item>();

        void Register(string itemKey, string caption, int row, Control[] members)
        {
            var item = new Item { Key = itemKey, Caption = caption, Row = row, Members = members };
            item.Default = members.Select(RectOf).ToArray();
            // Default positions are captured here, so items must be registered before Apply moves
            // anything. Aggregate throws on an empty members array.
            item.Union = item.Default.Aggregate(Rectangle.Union);
            items.Add(item);
        }

        /// <summary>
        /// برای کنترلی که قاب تزئینی دارد محدوده قاب، و در غیر این صورت محدوده خود کنترل.
        /// </summary>
        static Rectangle RectOf(Control c)
        {
            // Decorated controls are measured and moved by their frame. SetRect makes the same
            // choice, so both sides agree.
            return FieldStyler.IsDecorated(c) ? FieldStyler.FrameOf(c) : c.Bounds;
        }

        static void SetRect(Control c, Rectangle r)
        {
            if (FieldStyler.IsDecorated(c)) FieldStyler.SetFrame(c, r);
            else c.SetBounds(r.X, r.Y, r.Width, r.Height);
        }

        /// <summary>
        /// مخفی کردن آیتم\u200Cهای ذخیره شده (با پاک کردن محتوای آنها تا فیلتر روی همه اطلاعات کار کند)
        /// و چینش دوباره ردیف\u200Cهای فیلتر و ارتفاع نوار.
        /// </summary>
        public void Apply()
        {
            HashSet<string> hidden = LoadHidden();
            // Saved keys that match no registered item are ignored. Every item not in the set
            // becomes shown.
            foreach (var i in items) i.Hidden = hidden.Contains(i.Key);
            Layout();
        }

        public bool IsShown(string itemKey)
        {
            // An unregistered key counts as shown.
            Item i = items.FirstOrDefault(x => x.Key == itemKey);
            return i == null || !i.Hidden;
        }

        /// <summary>
        /// اضافه کردن دکمه سفارشی\u200Cسازی به گوشه نوار (بالای نوار، کنار عنوان فیلتر)
        /// </summary>
        public Button AttachButton(Control header)
        {
            var menu = clsCustomizeButton.NewMenu();
            clsCustomizeButton.AddItem(menu, "انتخاب آیتم\u200Cهای قابل نمایش فرم...", "\uE713", delegate { Edit(); }, false);
            menu.Items.Add(new ToolStripSeparator());
            clsCustomizeButton.AddItem(menu, "نمایش همه آیتم\u200Cها (پیش\u200Cفرض)", "\uE777", delegate { ShowAll(); }, true);
            return clsCustomizeButton.AddToHeader(header, menu, "نمایش یا مخفی کردن آیتم\u200Cهای این فرم");
        }

        // ------------------------------------------------------------------
        // چینش

        void Layout()
        {
            form.SuspendLayout();
            try
            {
                foreach (var i in items)
                {
                    // مختصات پیش\u200Cفرض دوباره گذاشته می\u200Cشود
                    for (int k = 0; k < i.Members.Length; k++) SetRect(i.Members[k], i.Default[k]);
                    if (!i.Hidden) continue;
                    // آیتم مخفی در بازخوانی بدون فیلتر لحاظ می\u200Cشود:
                    // کامبوهای آن به گزینه اول برمی\u200Cگردند
                    foreach (var cb in i.Members.OfType<ComboBox>().Where(x => x.Items.Count > 0))
                        cb.SelectedIndex = 0;
                }
                bool boxShown = LayoutRows();
                LayoutStack(boxShown);
            }
            finally { form.ResumeLayout(true); }
        }

        /// <summary>
        /// چینش ردیف\u200Cهای فیلتر و محاسبه ارتفاع نوار فیلتر.
        /// خروجی: آیا ردیفی قابل نمایش هست؟ (اگر هیچ ردیفی نمایش داده نماند، نوار فیلتر مخفی می\u200Cشود.)
        /// </summary>
        bool LayoutRows()
        {
            // Row numbers need not be consecutive; only their order counts.
            var rows = items.Where(i => i.Row >= 0).GroupBy(i => i.Row)
                            .OrderBy(g => g.Key).Select(g => g.ToList()).ToList();
            if (rows.Count == 0) return false;
            int[] rowTop = rows.Select(r => r.Min(i => i.Union.Top)).ToArray();
            int desired = rowTop[0];                       // جای ردیف قابل نمایش نخست همان بالای ردیف اول
            bool any = false;
            for (int ri = 0; ri < rows.Count; ri++)
            {
                // A row's height is the distance to the next row's top, and the last row runs to
                // the designed bar height. Example: tops 10, 40 and 70 with bar height 100 give 30
                // each. With the middle row hidden, the third row moves up 30 and the bar ends at
                // 70.
                int height = (ri + 1 < rows.Count ? rowTop[ri + 1] : stackDefault[0].Height) - rowTop[ri];
                // Sorted by right edge, highest first, so row[0] is the rightmost item and items
                // are packed from the right.
                var row = rows[ri].OrderByDescending(i => i.Union.Right).ToList();  // راست به چپ (RTL)
                if (row.All(i => i.Hidden))
                {
                    foreach (var i in row) SetVisible(i, false);
                    continue;
                }
                // نخستین ردیفِ قابل نمایش همان سطر اصلی (بالای نوار) می\u200Cماند،
                // در غیر این صورت به ابتدای جای ردیف\u200Cهای بالاتر کشیده می\u200Cشود
                any = true;
                int dy = desired - rowTop[ri];
                desired += height;
                int rowRight = row[0].Union.Right;
                int prevLeft = rowRight;
                bool first = true;
                for (int i = 0; i < row.Count; i++)
                {
                    Item item = row[i];
                    if (item.Hidden)
                    {
                        SetVisible(item, false);
                        continue;
                    }
                    // آیتم\u200Cها اندازه\u200Cهای مختلف دارند و ردیف جدول ستون\u200Cهای هم\u200Cاندازه:
                    // آیتم بعدی بلافاصله بعد از اندازه واقعی آیتم قبلی می\u200Cآید
                    int left = (first ? rowRight : prevLeft - (row[i - 1].Union.Left - item.Union.Right))
                               - item.Union.Right;
                    for (int k = 0; k < item.Members.Length; k++)
                    {
                        Rectangle d = item.Default[k];
                        SetRect(item.Members[k], new Rectangle(d.X + left, d.Y + dy, d.Width, d.Height));
                    }
                    SetVisible(item, true);
                    prevLeft = item.Union.Left + left;
                    first = false;
                }
            }
            // With every row shown this equals the designed bar height.
            if (any) box.Height = desired;     // همه ردیف\u200Cهای قابل نمایش با هم جمع می\u200Cشوند
            return any;
        }

        static void SetVisible(Item item, bool visible)
        {
            foreach (var c in item.Members) c.Visible = visible;
        }

        void LayoutStack(bool boxShown)
        {
            int below = 0, lastBottom = 0;
            bool first = true;
            for (int i = 0; i < stack.Count; i++)
            {
                Control c = stack[i];
                // Stack controls are matched to AddBelow items by their first member. A stack
                // control with no such item is always shown.
                Item item = items.FirstOrDefault(x => x.Row < 0 && x.Members[0] == c);
                bool visible = i == 0 ? boxShown : item == null || !item.Hidden;
                c.Visible = visible;
                if (!visible) continue;
                // فاصله همان فاصله طراحی می\u200Cماند و فقط تا جای قابل نمایش اول بالا می\u200Cآید
                int gap = i == 0 ? 0 : stackDefault[i].Top - stackDefault[i - 1].Bottom;
                // The first visible control keeps its designed top; later ones follow the one
                // above.
                int top = first ? stackDefault[i].Top : below + gap;
                c.Top = top;
                below = top + c.Height;
                lastBottom = below;
                first = false;
            }
            // فرم فقط به اندازه همان سطرهایی که باقی مانده\u200Cاند کوتاه می\u200Cشود
            int belowMargin = defaultClientHeight - stackDefault[stackDefault.Count - 1].Bottom;
            // With nothing visible, only the designed top of the stack plus that margin remain.
            int clientHeight = first ? (stackDefault[0].Top + belowMargin) : (lastBottom + belowMargin);
            int shrink = clientHeight - form.ClientSize.Height;
            if (shrink == 0) return;
            form.ClientSize = new Size(form.ClientSize.Width, clientHeight);
            // shrink is negative when the form gets shorter, and moving Top by half of it keeps
            // the form's vertical centre. Example: 60 px shorter moves it down 30. Applies only to
            // a visible form in normal state.
            if (form.Visible && form.WindowState == FormWindowState.Normal) form.Top -= shrink / 2;
        }

        // ------------------------------------------------------------------
        // دیالوگ انتخاب + ذخیره (مخفی = بدون فیلتر همه اطلاعات)

        void ShowAll()
        {
            foreach (var i in items) i.Hidden = false;
            Layout();
            SaveHidden();
        }

        void Edit()
        {
            using (var d = new Form())
            {
                d.Text = "سفارشی\u200Cسازی آیتم\u200Cهای فرم";
                d.Font = new Font("Tahoma", 9.5f);
                d.RightToLeft = RightToLeft.Yes;
                d.FormBorderStyle = FormBorderStyle.FixedDialog;
                d.StartPosition = FormStartPosition.CenterParent;
                d.MinimizeBox = d.ShowInTaskbar = d.MaximizeBox = false;

                var note = new Label
                {
                    Text = "آیتم\u200Cهایی که تیک دارند در فرم نمایش داده می\u200Cشوند. آیتم مخفی یعنی بدون فیلتر (همه موارد) و جای آن در فرم جمع می\u200Cشود.",
                    AutoSize = false, ForeColor = Color.FromArgb(96, 110, 134)
                };
                // The note height follows the wrapped text at width 356, and the dialog height
                // grows with it.
                int noteH = TextRenderer.MeasureText(note.Text, d.Font,
                    new Size(356, int.MaxValue), TextFormatFlags.WordBreak | TextFormatFlags.RightToLeft).Height + 4;
                note.Bounds = new Rectangle(12, 10, 356, noteH);
                int listTop = note.Bounds.Bottom + 6;
                d.ClientSize = new Size(380, listTop + 340 + 12);

                var list = new CheckedListBox
                {
                    CheckOnClick = true,
                    IntegralHeight = false,
                    Bounds = new Rectangle(12, listTop, 270, 340),
                    BorderStyle = BorderStyle.FixedSingle
                };
                // List order follows items, and the checks are read back by index, so items must
                // not change while the dialog is open.
                foreach (var i in items) list.Items.Add(i.Caption, !i.Hidden);

                Button all = Small("نمایش همه", 290, listTop);
                // With height 32, OK ends 46 px and Cancel 8 px above the list's bottom edge.
                Button ok = Small("تأیید", 290, listTop + 340 - 78);
                Button cancel = Small("انصراف", 290, listTop + 340 - 40);
                ok.DialogResult = DialogResult.OK;
                cancel.DialogResult = DialogResult.Cancel;
                d.AcceptButton = ok;
                d.CancelButton = cancel;
                all.Click += delegate { for (int i = 0; i < list.Items.Count; i++) list.SetItemChecked(i, true); };
                d.Controls.AddRange(new Control[] { note, list, all, ok, cancel });

                // Cancel or closing the dialog changes nothing and saves nothing.
                if (d.ShowDialog(form) != DialogResult.OK) return;
                for (int i = 0; i < items.Count; i++) items[i].Hidden = !list.GetItemChecked(i);
            }
            Layout();
            SaveHidden();
        }

        static Button Small(string text, int x, int y)
        {
            return new Button
            {
                Text = text, Bounds = new Rectangle(x, y, 78, 32),
                FlatStyle = FlatStyle.Flat, BackColor = Color.White, UseVisualStyleBackColor = false,
                FlatAppearance = { BorderColor = Color.FromArgb(203, 213, 225) },
                Cursor = Cursors.Hand
            };
        }

        HashSet<string> LoadHidden()
        {
            var set = new HashSet<string>();
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(RegistryPath))
                {
                    string all = rk == null ? null : rk.GetValue(key) as string;
                    // A missing key or value, or any registry error, gives an empty set, so every
                    // item is shown.
                    if (!string.IsNullOrEmpty(all)) set.UnionWith(all.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                }
            }
            catch (Exception) { }
            return set;
        }

        void SaveHidden()
        {
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(RegistryPath))
                {
                    string[] hidden = items.Where(i => i.Hidden).Select(i => i.Key).ToArray();
                    // Passing false keeps DeleteValue from throwing when the value is missing, so
                    // with nothing hidden no value remains. Registry errors while saving are
                    // swallowed.
                    if (hidden.Length == 0) rk.DeleteValue(key, false);
                    else rk.SetValue(key, string.Join(",", hidden));
                }
            }
            catch (Exception) { }
        }
    }
}
