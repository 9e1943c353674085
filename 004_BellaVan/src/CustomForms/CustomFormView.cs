using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ObvaVo;

namespace BellaVan.CustomForms
{
    /// <summary>
    /// نمای فرم سفارشی — یک Panel که فیلدهای فرم را از روی تعریف می‌سازد و نمایش می‌دهد.
    ///
    /// <para><b>مبنای چینش:</b> ارتفاع هر فیلد با <c>PreferredHeightFor</c> همان فیلد برای عرض خودش
    /// محاسبه می‌شود.</para>
    ///
    /// <para><b>مدل سطر:</b> هر ردیف ۱۲ واحد دارد و فیلدها از راست به چپ چیده می‌شوند. اگر جمع واحدهای
    /// فیلدهای متوالی از عرض ردیف بگذرد، فیلد بعدی خودکار به ردیف بعد می‌رود.</para>
    /// </summary>
    public class CustomFormView : Panel
    {
        private CustomFormDef def;
        private readonly ViewStyle style;
        private readonly List<FieldBox> boxes = new List<FieldBox>();

        private bool readOnly;
        private bool loading;      // هنگام نوشتن مقدارها رویداد تغییر و محاسبه اجرا نمی‌شود
        private bool computing;    // جلوگیری از محاسبهٔ تو در تو
        private string selectedKey;
        private LinkInfo context;

        /// <summary>جابه‌جایی کنترل‌های موجود فرم.</summary>
        public const string DragFieldFormat = "NorroraCustomFormField";
        /// <summary>افزودن فیلد جدید از جعبه ابزار (مقدار = FieldType).</summary>
        public const string DragNewFormat = "NorroraCustomFormNewField";

        public const string LastToken = "{آخرین}";

        private readonly ToolTip tip = new ToolTip();

        /// <summary>
        /// شماره ردیف برگه در فهرست. <c>null</c> = برگه تازه. ست کردن آن فیلدهای شماره خودکار را
        /// به‌روز می‌کند و فرمول‌ها را دوباره حساب می‌کند.
        /// </summary>
        public long? RecordNumber
        {
            get { return recordNumber; }
            set
            {
                recordNumber = value;
                foreach (FieldBox b in boxes.Where(x => x.Field.Type == FieldType.AutoNumber))
                    b.ShowAutoNumber(value);
                // Formulas are computed again because they may use the record number.
                Compute();
            }
        }
        private long? recordNumber;
        public event EventHandler ValueChanged;
        public event EventHandler<FieldEventArgs> FieldClicked;
        public event EventHandler<FieldDropEventArgs> FieldDropped;
        public event EventHandler<FieldEventArgs> FieldResized;

        /// <summary>
        /// ارتفاع محتوای همه فیلدها همراه با حاشیه‌های بالا و پایین، که در آخرین چینش حساب شده است.
        /// </summary>
        public int ContentHeight { get { return contentHeight; } }
        private int contentHeight;
        private int lastWidth = -1;

        /// <summary>عرض هر واحد از ۱۲ (پیکسل)؛ برای تغییر اندازه با ماوس به کار می‌رود.</summary>
        internal double UnitWidth { get; private set; }

        internal const int Gap = 12;

        /// <summary>
        /// ارتفاع پیش‌فرض کادر ورودی.
        /// </summary>
        internal int InputHeight { get { return style == ViewStyle.Compact ? 32 : 38; } }
        internal int Pad { get { return style == ViewStyle.Compact ? 10 : 16; } }

        public CustomFormView(CustomFormDef def, ViewStyle style)
        {
            this.style = style;
            DoubleBuffered = true;   // پس‌زمینه و قاب انتخاب روی اسکرول بدون لرزش بماند
            AutoScroll = true;
            BackColor = Color.White;
            RightToLeft = RightToLeft.Yes;
            Font = CheckFormKit.Regular(9);
            // Children repaint while scrolling so the selection frames follow.
            Scroll += (s, e) => Invalidate(true);
            // فقط در حالت طراحی فیلدها با کشیدن و رها کردن جابه‌جا می‌شوند.
            AllowDrop = style == ViewStyle.Design;
            Build(def);
        }

        public CustomFormDef Definition { get { return def; } }
        public ViewStyle Style { get { return style; } }

        public bool ReadOnlyAll
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                foreach (FieldBox b in boxes)
                    b.ApplyReadOnly(value || AlwaysReadOnly(b.Field));
            }
        }

        private static bool AlwaysReadOnly(CustomField f)
        {
            // Formula and auto-number fields stay read-only whatever ReadOnlyAll says.
            return f.ReadOnly || f.Type == FieldType.Formula || f.Type == FieldType.AutoNumber;
        }

        public string SelectedKey
        {
            get { return selectedKey; }
            set
            {
                selectedKey = value;
                // All boxes repaint so both the old and the new selection frame update.
                foreach (FieldBox b in boxes) b.Invalidate();
                FieldBox sel = boxes.FirstOrDefault(b => b.Field.Key == value);
                if (sel != null) ScrollControlIntoView(sel);
            }
        }

        public LinkInfo Context { get { return context; } set { context = value; } }

        // ============================================================ ساخت
        /// <summary>
        /// فرم را از روی تعریف می‌سازد. مقدارهای فعلی اگر ستون‌هایشان هنوز در تعریف هست نگه داشته
        /// می‌شوند (جابه‌جایی/اضافه شدن فیلد در طراح بقیهٔ پر شده را از بین نمی‌برد).
        /// </summary>
        public void Build(CustomFormDef definition)
        {
            // Values are read before the old boxes are disposed. On the first build there is
            // nothing to keep, so defaults are applied instead.
            Dictionary<string, CustomValue> keep = boxes.Count > 0 ? GetValues() : null;
            def = definition;

            SuspendLayout();
            foreach (FieldBox b in boxes)
            {
                Controls.Remove(b);
                b.Dispose();
            }
            boxes.Clear();
            foreach (CustomField f in def.Fields)
            {
                FieldBox box = new FieldBox(this, f);
                boxes.Add(box);
                Controls.Add(box);
            }
            ResumeLayout(false);
            Relayout();

            // Loading suppresses Changed while the values are written. Compute then runs once at
            // the end.
            loading = true;
            try
            {
                if (keep != null) SetValuesCore(keep);
                else ApplyDefaults(null, false);
            }
            finally { loading = false; }
            Compute();

            // The current read-only state is applied again to the newly created boxes.
            ReadOnlyAll = readOnly;
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            Relayout();
        }

        /// <summary>
        /// عرض فیلدها از روی واحدها و عرض فعلی نما به‌دست می‌آید: وقتی نما بزرگ‌تر شود
        /// فیلدها هم با همان نسبت پهن‌تر می‌شوند.
        /// </summary>
        public void Relayout()
        {
            if (def == null || boxes.Count == 0) { AutoScrollMinSize = Size.Empty; return; }
            int width = ClientSize.Width;
            if (width <= 40) return;   // هنوز اندازهٔ قابل استفاده ندارد
            lastWidth = width;
            int margin = Pad;
            int vGap = style == ViewStyle.Compact ? 4 : 8;
            int minWidth = style == ViewStyle.Compact ? 200 : 170;

            // Each unit is one twelfth of the inner width plus one Gap, so a field of n units is
            // n*unit-Gap wide and neighbours sit Gap pixels apart. With width 800 and Pad 16, unit
            // = (800-32+12)/12 = 65. A 6-unit field is 378 px, and a full 12-unit row is 768 px,
            // which is exactly the width between the margins.
            double unit = (width - margin * 2 + Gap) / (double)Gap;   // پهنای هر واحد از همین ردیف نمایشی
            UnitWidth = unit;

            SuspendLayout();
            int top = margin;
            int cursor = 0;        // ستون بعدی در ردیف فعلی
            int rowHeight = 0;
            Point scroll = AutoScrollPosition;
            foreach (FieldBox b in boxes)
            {
                int units = b.Field.EffectiveUnits(def.Columns);
                // A field that would come out narrower than minWidth is widened to the fewest
                // units that reach it, capped at a full row. With unit 30 and minWidth 170,
                // ceil(182/30) gives 7, so a 3-unit field takes 7 units.
                if (units * unit - Gap < minWidth)
                    units = Math.Min(Gap, (int)Math.Ceiling((minWidth + Gap) / unit));
                // The wrap happens only when the row already holds something, so a field at the
                // start of a row is never pushed down again.
                if (cursor + units > Gap && cursor > 0)   // در ردیف فعلی جا نیست: فیلد می‌رود سر ردیف بعد
                {
                    top += rowHeight + vGap;
                    cursor = 0;
                    rowHeight = 0;
                }
                // The cursor counts units from the right edge because fields run right to left.
                // The box's left coordinate is this edge minus its width.
                int left = width - margin - (int)Math.Round(cursor * unit);
                int boxWidth = Math.Max(40, (int)Math.Round(units * unit) - Gap);
                int height = b.PreferredHeightFor(boxWidth);
                // موقعیت اسکرول فعلی (منفی) اضافه می‌شود تا فیلدها در جای نمایشی درست بمانند.
                b.SetBounds(left - boxWidth, top + scroll.Y, boxWidth, height);
                rowHeight = Math.Max(rowHeight, height);
                cursor += units;
                // A row that is filled exactly is closed at once, so the next field starts on a
                // new row.
                if (cursor >= Gap)
                {
                    top += rowHeight + vGap;
                    cursor = 0;
                    rowHeight = 0;
                }
            }
            top += rowHeight + margin;
            ResumeLayout(true);
            AutoScrollMinSize = new Size(0, top);
            contentHeight = top;   // ته محتوا
        }

        // ============================================================ مقدار
        public Dictionary<string, CustomValue> GetValues()
        {
            Dictionary<string, CustomValue> values = new Dictionary<string, CustomValue>();
            foreach (FieldBox b in boxes)
            {
                if (!b.Field.HasValue) continue;
                values[b.Field.Key] = b.Read();
            }
            return values;
        }

        public void SetValues(Dictionary<string, CustomValue> values)
        {
            loading = true;
            try { SetValuesCore(values ?? new Dictionary<string, CustomValue>()); }
            finally { loading = false; }
            Compute();
        }

        private void SetValuesCore(Dictionary<string, CustomValue> values)
        {
            foreach (FieldBox b in boxes)
            {
                if (!b.Field.HasValue || b.Field.Type == FieldType.Attachment) continue;
                CustomValue v;
                // A key missing from the dictionary writes an empty value, so stale content from
                // the previous record is cleared.
                b.Write(values.TryGetValue(b.Field.Key, out v) ? v : new CustomValue());
            }
            // Attachment fields take their content from the files list and are only refreshed.
            foreach (FieldBox a in boxes.Where(x => x.Field.Type == FieldType.Attachment))
                a.RefreshFiles();
        }

        /// <summary>
        /// برگه جدید: پیوست‌ها و مقدارها پاک می‌شوند و پیش‌فرض‌های قالب دوباره نوشته می‌شوند.
        /// </summary>
        public void Reset(LinkInfo info = null)
        {
            context = info;
            // The file lists are cleared before SetValues, whose refresh then shows the attachment
            // fields empty.
            files.Clear();
            deletedFiles.Clear();
            SetValues(new Dictionary<string, CustomValue>());
            loading = true;
            try { ApplyDefaults(info, false); }
            finally { loading = false; }
            Compute();
        }

        /// <summary>
        /// پیش‌فرض‌های قالب. <paramref name="onlyDocTokens"/> = true فقط مرجع‌های سند
        /// را دوباره (و این بار با زمینهٔ درست) می‌زند، بدون آنکه شماره ردیف یا پیش‌فرض آخرین مقدار
        /// را دست بزند — موقع تغییر زمینه استفاده می‌شود.
        /// </summary>
        public void ApplyDefaults(LinkInfo info, bool onlyDocTokens)
        {
            if (info != null) context = info;
            // The caller's loading state is restored afterwards. Compute runs only when the caller
            // was not already loading, so Build and Reset are not computed twice inside their own
            // load.
            bool saved = loading;
            loading = true;
            try
            {
                if (!onlyDocTokens) ProposeNumbers();
                foreach (FieldBox b in boxes)
                {
                    CustomField f = b.Field;
                    if (!f.HasValue || f.Type == FieldType.Formula || f.Type == FieldType.Attachment) continue;
                    if (f.IsNumbering || string.IsNullOrEmpty(f.Default)) continue;
                    if (onlyDocTokens && f.Default.IndexOf("{سند.", StringComparison.Ordinal) < 0) continue;
                    // Filled fields keep their value, except Check fields on a full pass, which
                    // always get their default.
                    if (!b.Read().IsEmpty && !(f.Type == FieldType.Check && !onlyDocTokens)) continue;

                    // A LastToken default is read from the database instead of being resolved as
                    // text, and the document-token pass skips it.
                    if (f.Default.IndexOf(LastToken, StringComparison.Ordinal) >= 0)
                    {
                        if (!onlyDocTokens) ApplyLast(b);
                        continue;
                    }
                    string text = ResolveTokens(f.Default, context);
                    // A null result leaves the field untouched rather than writing it blank.
                    if (text != null) b.WriteDefault(text);
                }
            }
            finally { loading = saved; }
            if (!saved) Compute();
        }

        // ============================================================ {آخرین}
        /// <summary>
        /// آخرین مقدار ذخیره‌شدهٔ این فیلد در این فرم را می‌نویسد؛ در حالت طراحی کاری نمی‌کند.
        /// </summary>
        private void ApplyLast(FieldBox b)
        {
            // Design mode never reads from the database.
            if (style == ViewStyle.Design) return;
            try
            {
                CustomValue v = CustomFormDb.LastValue(def, b.Field);
                if (v != null && !v.IsEmpty) b.Write(v);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "آخرین مقدار فیلد فرم سفارشی");
            }
        }

        /// <summary>
        /// برای فیلدهای شمارهٔ سند که خالی‌اند شمارهٔ بعدی پیشنهاد می‌شود.
        /// </summary>
        private void ProposeNumbers()
        {
            if (style == ViewStyle.Design) return;
            foreach (FieldBox b in boxes.Where(x => x.Field.Type == FieldType.DocNumber && x.Read().IsEmpty))
            {
                // A failure is logged for its own field, and the remaining fields are still
                // proposed.
                try { b.Propose(CustomFormDb.PeekDocNumber(def, b.Field)); }
                catch (Exception ex) { clsErrorLog.Write(ex, "شماره پیشنهادی فرم سفارشی"); }
            }
        }

        /// <summary>
        /// کلید فیلدهای شمارهٔ سند که هنوز پیشنهادی یا خالی‌اند؛ مقدار دستی کاربر جزو آنها نیست.
        /// </summary>
        public HashSet<string> ProposedKeys()
        {
            return new HashSet<string>(boxes
                .Where(b => b.Field.Type == FieldType.DocNumber && (b.IsProposed || b.Read().IsEmpty))
                .Select(b => b.Field.Key));
        }

        /// <summary>
        /// قالب پیش‌فرض متن را با مقدارها و مرجع‌های سند پر می‌کند.
        ///
        /// <para>توکن‌های ناشناخته همان‌طور می‌مانند. اگر مرجع سند بدون زمینهٔ سند بیاید و نتیجه
        /// کاملاً خالی شود، null برمی‌گردد.</para>
        /// </summary>
        public static string ResolveTokens(string text, LinkInfo info)
        {
            if (string.IsNullOrEmpty(text) || text.IndexOf('{') < 0) return text;
            bool unresolved = false;
            // The pattern matches only brace groups that contain no other brace, so nested braces
            // are left as they are.
            string result = Regex.Replace(text, @"\{([^{}]+)\}", m =>
            {
                string token = m.Groups[1].Value.Trim();
                switch (token)
                {
                    case "امروز": return clsDateInput.ToText(clsDateInput.Today);
                    case "ساعت": return DateTime.Now.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                    case "کاربر": { try { return clsAccess.UserName(clsPublic.shortUserID) ?? ""; } catch (Exception) { return ""; } }
                }
                if (token.StartsWith("سند.", StringComparison.Ordinal))
                {
                    if (info == null) { unresolved = true; return ""; }
                    // Substring(4) drops the four-character "سند." prefix, and a missing token
                    // resolves to empty text.
                    string v = info.Token(token.Substring(4));
                    return v ?? "";
                }
                // Unknown tokens, including LastToken, are returned unchanged.
                return m.Value;
            });
            // Null is returned only when a document token had no context and nothing else remains.
            // "{سند.x}" with no info gives null, but "ش {سند.x}" gives "ش ".
            if (unresolved && result.Trim().Length == 0) return null;
            return result;
        }

        // ============================================================ اعتبارسنجی
        /// <summary>خطای نخستین فیلد ناقص، یا null. کنترل ناقص در <paramref name="focus"/> برمی‌گردد.</summary>
        public string ValidateValues(out Control focus)
        {
            focus = null;
            foreach (FieldBox b in boxes)
            {
                // Formula and auto-number fields are not validated, and only the first error in
                // field order is returned.
                if (!b.Field.HasValue || b.Field.Type == FieldType.Formula || b.Field.Type == FieldType.AutoNumber) continue;
                string error = b.Validate();
                if (error == null) continue;
                focus = b.FocusTarget;
                ScrollControlIntoView(b);
                return error;
            }
            return null;
        }

        /// <summary>برچسب فیلدهای خالی اجباری.</summary>
        public List<string> MissingRequired()
        {
            List<string> result = new List<string>();
            foreach (FieldBox b in boxes)
                if (b.Field.HasValue && b.Field.Required && !b.Field.IsNumbering && b.IsMissing())
                    result.Add(b.Field.Label);
            return result;
        }

        /// <summary>آیا چیزی در فرم وارد شده (برای پرسش قبل از بستن پنجره).</summary>
        public bool HasAnyValue()
        {
            // Check fields are excluded because they always hold a state.
            if (boxes.Any(b => b.Field.HasValue && b.Field.Type != FieldType.Formula && b.Field.Type != FieldType.Check
                            && !b.Field.IsNumbering && !b.Read().IsEmpty)) return true;
            // ردیف پیشنهادی (پر شدهٔ خودکار) وارد شده به حساب نمی‌آید؛ شمارهٔ واردشده دستی هست
            return boxes.Any(b => b.Field.Type == FieldType.DocNumber && !b.IsProposed && !b.Read().IsEmpty)
                || files.Count > 0;
        }

        /// <summary>فوکوس به نخستین فیلد قابل ویرایش.</summary>
        public void FocusFirst()
        {
            FieldBox box = boxes.FirstOrDefault(b => b.Field.HasValue && b.FocusTarget != null
                && b.FocusTarget.Enabled && !b.IsReadOnly);
            if (box != null) box.FocusTarget.Focus();
        }

        /// <summary>بردن فوکوس به فیلدی با کلید داده‌شده.</summary>
        public void FocusField(string key)
        {
            FieldBox b = boxes.FirstOrDefault(x => x.Field.Key == key);
            if (b != null && b.FocusTarget != null)
            {
                ScrollControlIntoView(b);
                b.FocusTarget.Focus();
            }
        }

        internal void Changed(FieldBox source)
        {
            // Writes made while loading or computing raise no event and trigger no recompute.
            if (loading || computing) return;
            // Compute runs before ValueChanged is raised, so handlers see computed results.
            Compute();
            var handler = ValueChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// فیلدهای محاسباتی: ستون‌های محاسباتی جدول‌ها و فرمول‌ها، روی نسخه‌ای از مقدارهای فعلی.
        /// </summary>
        private void Compute()
        {
            // The computing flag also makes Changed ignore the writes that ShowFormula and
            // ComputeGrid cause.
            if (computing || !boxes.Any(b => b.Field.Type == FieldType.Formula || b.Field.IsGrid)) return;
            computing = true;
            try
            {
                Dictionary<string, CustomValue> values = GetValues();
                // چند دور: فرمولی که از فرمول دیگر یا از محدودهٔ جدول استفاده می‌کند بعد از منبعش حساب می‌شود
                for (int pass = 0; pass < 3; pass++)
                {
                    foreach (FieldBox g in boxes.Where(x => x.Field.IsGrid))
                    {
                        g.ComputeGrid(def, values);   // ستون‌های محاسباتی خود جدول
                        // The working copy is updated after each field so later formulas and grids
                        // see the new result.
                        values[g.Field.Key] = g.Read();
                    }
                    foreach (FieldBox f in boxes.Where(x => x.Field.Type == FieldType.Formula))
                    {
                        f.ShowFormula(CustomFormEval.EvaluateForm(def, values, f.Field.Formula));
                        values[f.Field.Key] = f.Read();
                    }
                }
            }
            finally { computing = false; }
        }

        /// <summary>آیا یکی از جدول‌ها در حال ویرایش است.</summary>
        public bool IsEditingGrid
        {
            get { return boxes.Any(b => b.IsEditingGrid); }
        }

        // ============================================================ پیوست‌ها
        private readonly List<CustomFile> files = new List<CustomFile>();
        private readonly List<long> deletedFiles = new List<long>();

        /// <summary>فایل‌های موجود (از بانک) روی فیلدها می‌افتند.</summary>
        public void LoadFiles(IEnumerable<CustomFile> existing)
        {
            files.Clear();
            deletedFiles.Clear();
            files.AddRange(existing);
            foreach (FieldBox b in boxes.Where(x => x.Field.Type == FieldType.Attachment))
                b.RefreshFiles();
        }

        public void CollectFiles(CustomRecord rec)
        {
            // Files whose Id is zero or below have not been stored yet and are sent as new.
            rec.NewFiles = files.Where(f => f.Id <= 0).ToList();
            rec.DeletedFiles = new List<long>(deletedFiles);
        }

        public void FilesSaved()
        {
            deletedFiles.Clear();
            foreach (CustomFile f in files)
                if (f.Id > 0) f.Data = null;   // ذخیره شد — بایت‌ها دیگر در حافظه نگه داشته نمی‌شوند
        }

        /// <summary>
        /// پیوستی را که باید هنگام ذخیره از بانک پاک شود علامت می‌زند.
        /// </summary>
        public void MarkDeleted(long fileId)
        {
            // Unsaved Ids and duplicates are ignored.
            if (fileId > 0 && !deletedFiles.Contains(fileId)) deletedFiles.Add(fileId);
        }

        internal List<CustomFile> FilesOf(string key)
        {
            return files.Where(f => f.FieldKey == key).ToList();
        }

        internal void AddFiles(FieldBox box)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Multiselect = true;
                dlg.Title = "انتخاب فایل برای «" + box.Field.Label + "»";
                dlg.Filter = "همه فایل‌ها|*.*|تصویر|*.jpg;*.jpeg;*.png;*.bmp;*.gif|PDF|*.pdf";
                if (dlg.ShowDialog(FindForm()) != DialogResult.OK) return;
                foreach (string path in dlg.FileNames)
                {
                    FileInfo fi = new FileInfo(path);
                    // The limit is 15 MB (15,728,640 bytes). A larger file is skipped with a
                    // message, and the other selected files are still added.
                    if (fi.Length > 15L * 1024 * 1024)
                    {
                        AppMessageBox.Show(FindForm(), clsDigits.Convert("حجم فایل «" + fi.Name + "» بیشتر از ۱۵ مگابایت است و اضافه نشد."),
                            "پیوست فایل", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        continue;
                    }
                    files.Add(new CustomFile
                    {
                        FieldKey = box.Field.Key, FileName = fi.Name, Size = fi.Length, Data = File.ReadAllBytes(path)
                    });
                }
                box.RefreshFiles();
                Changed(box);
            }
        }

        internal void RemoveFile(FieldBox box, CustomFile file)
        {
            if (file == null) return;
            if (AppMessageBox.Show(FindForm(), "پیوست «" + file.FileName + "» حذف شود؟",
                "حذف پیوست", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            files.Remove(file);
            if (file.Id > 0) deletedFiles.Add(file.Id);
            box.RefreshFiles();
            Changed(box);
        }

        /// <summary>فایل در پوشهٔ موقت نوشته و با برنامهٔ پیش‌فرض سیستم باز می‌شود.</summary>
        internal void OpenFile(CustomFile file)
        {
            if (file == null) return;
            try
            {
                byte[] bytes = file.Data ?? CustomFormDb.FileData(file.Id);
                if (bytes == null) { AppMessageBox.Show(FindForm(), "فایل پیدا نشد.", "پیوست", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
                // A random subfolder per opening keeps files with the same name from overwriting
                // each other.
                string dir = Path.Combine(Path.GetTempPath(), "IHesab", "CustomFormFiles", Guid.NewGuid().ToString("N").Substring(0, 8));
                Directory.CreateDirectory(dir);
                // Each character that is invalid in a file name becomes "_", and an empty result
                // falls back to "file".
                string safe = string.Join("_", file.FileName.Split(Path.GetInvalidFileNameChars()));
                string path = Path.Combine(dir, safe.Length == 0 ? "file" : safe);
                File.WriteAllBytes(path, bytes);
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "باز کردن پیوست فرم سفارشی");
                AppMessageBox.Show(FindForm(), "فایل باز نشد:\n" + ex.Message, "پیوست", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        // ============================================================ طراحی
        internal bool IsSelected(FieldBox box) { return style == ViewStyle.Design && box.Field.Key == selectedKey; }

        internal void Clicked(FieldBox box)
        {
            if (style != ViewStyle.Design) return;
            SelectedKey = box.Field.Key;
            var handler = FieldClicked;
            if (handler != null) handler(this, new FieldEventArgs { Key = box.Field.Key });
        }

        // ============================================================ جابه‌جایی و تغییر اندازه

        internal void SetTip(Control c, string text) { if (!string.IsNullOrEmpty(text)) tip.SetToolTip(c, text); }

        /// <summary>
        /// در حالت طراحی، کشیدن و رها کردن روی کنترل فرزند هم به همین نما سپرده می‌شود.
        /// </summary>
        internal void HookDrop(Control c)
        {
            if (style != ViewStyle.Design) return;
            c.AllowDrop = true;
            c.DragEnter += OnChildDrag;
            c.DragOver += OnChildDrag;
            c.DragDrop += OnChildDrop;
            c.DragLeave += (s, e) => HideMarker();
        }

        internal void DragMouseDown(FieldBox box, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            dragBox = box;
            dragStart = Control.MousePosition;
        }

        internal void DragMouseMove(FieldBox box, MouseEventArgs e)
        {
            if (dragBox != box || (Control.MouseButtons & MouseButtons.Left) == 0) return;
            Point now = Control.MousePosition;
            Size s = SystemInformation.DragSize;
            // A drag starts only after the mouse leaves the system drag rectangle, so plain clicks
            // still reach the field.
            if (Math.Abs(now.X - dragStart.X) < s.Width && Math.Abs(now.Y - dragStart.Y) < s.Height) return;
            FieldBox b = dragBox;
            // The drag box is cleared before DoDragDrop, which blocks until the drop ends, so no
            // second drag can start meanwhile.
            dragBox = null;
            DataObject data = new DataObject();
            data.SetData(DragFieldFormat, b.Field.Key);
            b.Dragging = true;
            try { DoDragDrop(data, DragDropEffects.Move); }
            finally { b.Dragging = false; HideMarker(); }
        }

        internal void DragMouseUp() { dragBox = null; }

        private void OnChildDrag(object sender, DragEventArgs e) { UpdateDrag(e); }
        private void OnChildDrop(object sender, DragEventArgs e) { Drop(e); }

        protected override void OnDragEnter(DragEventArgs drgevent) { base.OnDragEnter(drgevent); UpdateDrag(drgevent); }
        protected override void OnDragOver(DragEventArgs drgevent) { base.OnDragOver(drgevent); UpdateDrag(drgevent); }
        protected override void OnDragLeave(EventArgs e) { base.OnDragLeave(e); HideMarker(); }
        protected override void OnDragDrop(DragEventArgs drgevent) { base.OnDragDrop(drgevent); Drop(drgevent); }

        private static bool Accepts(IDataObject data)
        {
            return data != null && (data.GetDataPresent(DragFieldFormat) || data.GetDataPresent(DragNewFormat));
        }

        private void UpdateDrag(DragEventArgs e)
        {
            if (!Accepts(e.Data)) { e.Effect = DragDropEffects.None; return; }
            e.Effect = e.Data.GetDataPresent(DragFieldFormat) ? DragDropEffects.Move : DragDropEffects.Copy;
            Point p = PointToClient(new Point(e.X, e.Y));
            AutoScrollWhileDragging(p);
            Rectangle marker;
            DropIndex(p, out marker);
            ShowMarker(marker);
        }

        private void Drop(DragEventArgs e)
        {
            HideMarker();
            if (!Accepts(e.Data)) return;
            Point p = PointToClient(new Point(e.X, e.Y));
            Rectangle marker;
            int index = DropIndex(p, out marker);
            var args = new FieldDropEventArgs { Index = index };
            if (e.Data.GetDataPresent(DragFieldFormat)) args.Key = (string)e.Data.GetData(DragFieldFormat);
            else args.NewType = (FieldType)(int)e.Data.GetData(DragNewFormat);
            var handler = FieldDropped;
            if (handler != null)
                BeginInvoke(new Action(() => handler(this, args)));   // پس از پایان کشیدن و رها کردن اجرا شود
        }

        private int DropIndex(Point p, out Rectangle marker)
        {
            marker = Rectangle.Empty;
            // With no fields, the drop index is 0 and the marker lies across the top.
            if (boxes.Count == 0) { marker = new Rectangle(Pad, Pad, Math.Max(10, ClientSize.Width - Pad * 2), 4); return 0; }
            // درون یک فیلد: جابه‌جایی کنار همان فیلد (نسبت به وسطش راست یا چپ قرار می‌گیرد)
            for (int i = 0; i < boxes.Count; i++)
            {
                Rectangle r = boxes[i].Bounds;
                if (!r.Contains(p)) continue;
                // In right-to-left order the right half means before this field, so the index is
                // i, while the left half gives i+1.
                bool rightHalf = p.X >= r.Left + r.Width / 2;   // راست‌چین: نیمهٔ راست یعنی پیش از این فیلد
                marker = rightHalf ? new Rectangle(r.Right + 2, r.Top, 4, r.Height)
                                   : new Rectangle(r.Left - 6, r.Top, 4, r.Height);
                return rightHalf ? i : i + 1;
            }
            for (int i = 0; i < boxes.Count; i++)
            {
                Rectangle r = boxes[i].Bounds;
                bool inRow = p.Y >= r.Top && p.Y < r.Bottom;
                // Outside any field, the drop goes before the first field that starts below the
                // point or lies to its left on the same row.
                if (r.Top > p.Y || (inRow && p.X > r.Right))   // نخستین فیلدی که پس از این نقطه می‌آید
                {
                    marker = new Rectangle(r.Right + 2, r.Top, 4, r.Height);
                    return i;
                }
            }
            // A point below every field appends at the end, with the marker under the last field.
            Rectangle last = boxes[boxes.Count - 1].Bounds;
            marker = new Rectangle(Pad, last.Bottom + 3, Math.Max(10, ClientSize.Width - Pad * 2), 4);
            return boxes.Count;
        }

        private void ShowMarker(Rectangle r)
        {
            if (r.IsEmpty) { HideMarker(); return; }
            if (dropMarker == null)
            {
                // The marker is disabled so it takes no mouse input. It is not in boxes, so
                // Relayout never moves it.
                dropMarker = new Panel { BackColor = CheckFormKit.Accent, Enabled = false };
                Controls.Add(dropMarker);
            }
            dropMarker.Bounds = r;
            dropMarker.Visible = true;
            dropMarker.BringToFront();
        }

        private void HideMarker() { if (dropMarker != null) dropMarker.Visible = false; }

        private enum Edge { None, Left, Right, Bottom }

        private Edge EdgeAt(FieldBox box, Control source, Point location)
        {
            if (style != ViewStyle.Design || box.Field.Type == FieldType.Section || box.Field.Type == FieldType.Note)
                return Edge.None;
            // Mouse events arrive from child controls in their own coordinates, so the point is
            // mapped through the screen into the box.
            Point p = box.PointToClient(source.PointToScreen(location));
            // The left edge is tested first and wins when the box is narrower than two edge zones.
            if (p.X <= EdgeZone) return Edge.Left;
            if (p.X >= box.Width - EdgeZone) return Edge.Right;
            // ارتفاع فقط برای فیلدهایی که بزرگ می‌شوند (متن چند سطری / تعداد ردیف جدول)
            if (p.Y >= box.Height - EdgeZone && (box.Field.Type == FieldType.Memo || box.Field.Type == FieldType.Attachment || box.Field.Type == FieldType.Grid))
                return Edge.Bottom;
            return Edge.None;
        }

        internal bool ResizeMouseDown(FieldBox box, Control source, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return false;
            Edge edge = EdgeAt(box, source, e.Location);
            if (edge == Edge.None) return false;
            Point p = source.PointToScreen(e.Location);
            resizeBox = box;
            resizeEdge = edge;
            resizeStartX = p.X;
            resizeStartY = p.Y;
            resizeStartWidth = box.Width;
            resizeStartLines = box.Field.Lines;
            resized = false;
            return true;
        }

        internal bool ResizeMouseMove(FieldBox box, Control source, MouseEventArgs e)
        {
            // When no resize is in progress, this only picks the cursor and returns false so the
            // caller's own handling continues.
            if (resizeBox == null)
            {
                Edge edge = EdgeAt(box, source, e.Location);
                source.Cursor = edge == Edge.Bottom ? Cursors.SizeNS
                    : edge != Edge.None ? Cursors.SizeWE
                    : (object)source == box ? Cursors.Default : Cursors.SizeAll;
                return false;
            }
            // While one box is resizing, moves over other boxes are swallowed so they start
            // nothing of their own.
            if (resizeBox != box) return true;
            Point p = source.PointToScreen(e.Location);
            CustomField f = box.Field;
            if (resizeEdge == Edge.Bottom)
            {
                double perRow = f.Type == FieldType.Grid ? 30 : 18;
                // Each step is 30 px per grid row or 18 px per text line, kept to 2..30 rows for
                // grids and 2..20 lines otherwise. Dragging a 5-line memo down 40 px gives
                // round(40/18) = 2, so 7 lines.
                int lines = Math.Max(2, Math.Min(f.Type == FieldType.Grid ? 30 : 20, resizeStartLines + (int)Math.Round((p.Y - resizeStartY) / perRow)));
                // Layout runs only when the count actually changes, not on every mouse move.
                if (lines != f.Lines) { f.Lines = lines; resized = true; Relayout(); }
                tip.Show(clsDigits.Convert("ارتفاع: " + f.Lines + (f.Type == FieldType.Grid ? " ردیف" : " سطر")),
                    this, PointToClient(p).X + 16, PointToClient(p).Y + 18, 1200);
                return true;
            }
            // On the left edge, moving the mouse left widens the field, so the sign of the delta
            // is flipped.
            int delta = resizeEdge == Edge.Left ? resizeStartX - p.X : p.X - resizeStartX;
            // The floor of 1 avoids dividing by zero before the first layout has set UnitWidth.
            double unit = Math.Max(1, UnitWidth);
            // This inverts width = units*unit-Gap and clamps the result to 2..12 units. With unit
            // 65 and a start width of 378 (6 units), dragging 70 px gives (378+70+12)/65 = 7.08,
            // which rounds to 7 units.
            int units = Math.Max(2, Math.Min(Gap, (int)Math.Round((resizeStartWidth + delta + Gap) / unit)));
            if (units != f.EffectiveUnits(def.Columns)) { f.Units = units; resized = true; Relayout(); }
            tip.Show(clsDigits.Convert("عرض: " + WidthTitle(f.EffectiveUnits(def.Columns))), this, PointToClient(p).X + 16, PointToClient(p).Y + 18, 1200);
            return true;
        }

        internal void ResizeMouseUp(FieldBox box)
        {
            if (resizeBox == null) return;
            FieldBox b = resizeBox;
            resizeBox = null;
            tip.Hide(this);
            // FieldResized is raised only if the drag changed the size.
            if (!resized) return;
            resized = false;
            var handler = FieldResized;
            if (handler != null) handler(this, new FieldEventArgs { Key = b.Field.Key });
        }

        public static string WidthTitle(int units)
        {
            switch (units)
            {
                case 2: return "یک‌ششم";
                case 3: return "یک‌چهارم";
                case 4: return "یک‌سوم";
                case 6: return "نصف";
                case 8: return "دوسوم";
                case 9: return "سه‌چهارم";
                case 10: return "پنج‌ششم";
                case 12: return "تمام عرض";
                default: return units + " از ۱۲";
            }
        }

        private void AutoScrollWhileDragging(Point p)
        {
            if (!VerticalScroll.Visible) return;
            int y = -AutoScrollPosition.Y;
            // Within 24 px of the top or bottom edge, the view scrolls 20 px per drag event.
            // AutoScrollPosition is read negative and set positive.
            if (p.Y < 24) AutoScrollPosition = new Point(0, Math.Max(0, y - 20));
            else if (p.Y > ClientSize.Height - 24) AutoScrollPosition = new Point(0, y + 20);
        }

        private Panel dropMarker;
        private const int EdgeZone = 7;
        private Point dragStart;
        private FieldBox dragBox;
        private FieldBox resizeBox;
        private Edge resizeEdge;
        private int resizeStartX, resizeStartY;
        private int resizeStartWidth, resizeStartLines;
        private bool resized;

        // ============================================================ کلید Enter = کنترل بعدی
        /// <summary>در نمایش، Enter مثل Tab به کنترل بعدی می‌رود.
        /// متن چندخطی، لیست و دکمه Enter را برای خودشان نگه می‌دارند.</summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Return && style != ViewStyle.Design)
            {
                Control active = ActiveLeaf();
                var text = active as TextBoxBase;
                // Multiline text boxes, list boxes and buttons keep Enter, and Design mode leaves
                // Enter alone.
                if (active != null && !(text != null && text.Multiline) && !(active is ListBox) && !(active is Button))
                {
                    SelectNextControl(active, true, true, true, true);
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>کنترل واقعی دارای فوکوس درون این نما (ContainerControl های تو در تو پیمایش می‌شوند).</summary>
        private Control ActiveLeaf()
        {
            Form form = FindForm();
            Control active = form == null ? null : form.ActiveControl;
            while (active is ContainerControl && ((ContainerControl)active).ActiveControl != null)
                active = ((ContainerControl)active).ActiveControl;
            // Only a control inside this view counts as the active control.
            return active != null && Contains(active) ? active : null;
        }

        /// <summary>کلید فیلدی که در طراح کلیک یا تغییر اندازه داده شده.</summary>
        public sealed class FieldEventArgs : EventArgs
        {
            public string Key;
        }

        public sealed class FieldDropEventArgs : EventArgs
        {
            public string Key;
            public FieldType? NewType;
            /// <summary>جای درج در <c>Definition.Fields</c>.</summary>
            public int Index;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) tip.Dispose();
            base.Dispose(disposing);
        }
    }
}
