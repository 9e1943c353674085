/*
 * Watches the application's open forms on a 350 ms UI timer and attaches the custom form
 * definitions that CustomFormDb links to each form LinkTargets recognises. For each such form a
 * Session holds one Slot per link, plus either a tabbed panel docked onto the form, a bottom
 * button bar, or both. On each tick, Discover picks up new forms, Poll re-reads the document id
 * and new/view-only state and reloads slot records when the id changes, and ProcessQueue opens at
 * most one after-save entry window. Saving takes three calls in order: Capture before
 * SubmitChanges, Saved after it in the same DataContext, and SaveEnded to clear the session's
 * Saving flag. Capture only works on the thread that called Install.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Transactions;
using System.Windows.Forms;
using ObvaVo;

namespace BellaVan.CustomForms
{
    // هاست فرم‌های سفارشی.
    // هر 350ms فرم‌های باز را می‌بیند و برای هر فرمی که قالبی به آن متصل باشد یک «نشست» می‌سازد
    // که اسلات‌های همان فرم را در بر می‌گیرد؛ پنل زبانه‌دار یا نوار دکمه روی همان فرم ساخته می‌شود.
    // شماره سند، حالت «جدید» و «فقط نمایش» فقط با نظرسنجی خوانده می‌شود.
    // ذخیره همراه سند در همان تراکنش سند انجام می‌شود (Capture / Saved / SaveEnded).
    internal static class CustomFormHost
    {
        /// <summary>
        /// A Windows Forms timer raises Tick through the message loop of the thread that started
        /// it. OnTick therefore runs on the UI thread and can touch forms directly.
        /// </summary>
        static System.Windows.Forms.Timer timer;
        /// <summary>
        /// Managed thread id of the Install caller. Capture and the TransactionCompleted handler
        /// compare against it before touching sessions or controls.
        /// </summary>
        static int uiThread;
        /// <summary>
        /// installed makes Install run once. busy stops OnTick from re-entering while a dialog it
        /// opened pumps messages and the timer fires again. refreshDefinitions is set when
        /// CustomFormDb raises FormsChanged.
        /// </summary>
        static bool installed, busy, refreshDefinitions;

        /// <summary>
        /// Holds one entry per owner form that has at least one link. An entry leaves the list on
        /// FormClosed or when Discover finds its form disposed.
        /// </summary>
        static readonly List<Session> sessions = new List<Session>();
        /// <summary>
        /// First-in, first-out list of after-save entry windows. ProcessQueue opens only the head
        /// item, and Committed adds no second item for the same slot and link id.
        /// </summary>
        static readonly List<AfterItem> queue = new List<AfterItem>();

        /// <summary>
        /// Marks forms already examined without keeping closed forms alive. A target form that is
        /// not yet visible or has no handle is left unmarked, so a later tick tries it again.
        /// </summary>
        static readonly ConditionalWeakTable<Form, object> seen = new ConditionalWeakTable<Form, object>();
        /// <summary>
        /// Records save buttons whose Click handler has already been replaced. This stops
        /// WrapSaveButtons from wrapping the same button twice and running the required-field check
        /// in nested wrappers.
        /// </summary>
        static readonly ConditionalWeakTable<Control, object> wrapped = new ConditionalWeakTable<Control, object>();
        /// <summary>
        /// This is the key under which Control keeps its Click handlers in the non-public Events
        /// list. WrapSaveButtons uses it to take out the existing handler and put a checking
        /// wrapper in its place.
        /// </summary>
        // The key is EventClick in the .NET Framework and ClickEvent in Mono's Windows Forms.
        static readonly object EventClickKey = (typeof(Control).GetField("EventClick", BindingFlags.Static | BindingFlags.NonPublic)
            ?? typeof(Control).GetField("ClickEvent", BindingFlags.Static | BindingFlags.NonPublic)).GetValue(null);
        /// <summary>
        /// Non-public Component.Events: the EventHandlerList in which Control stores its handlers
        /// under keys such as EventClickKey.
        /// </summary>
        static readonly PropertyInfo EventsProperty = typeof(Component)
            .GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic);

        #region نصب و نظرسنجی

        /// <summary>
        /// Win32 disables an owner window while a modal dialog it owns is open. IsFree uses this to
        /// tell that a form is blocked.
        /// </summary>
        [DllImport("user32.dll")] static extern bool IsWindowEnabled(IntPtr hWnd);

        /// <summary>
        /// Must be called on the UI thread: it records that thread's id, and the timer ticks on the
        /// thread that created it. Calls after the first do nothing.
        /// </summary>
        public static void Install()
        {
            if (installed) return;
            installed = true;
            uiThread = Thread.CurrentThread.ManagedThreadId;
            timer = new System.Windows.Forms.Timer { Interval = 350 };
            timer.Tick += OnTick;
            timer.Start();
            var keyFilter = new SaveKeyFilter();
            // The same filter instance is added to the application's message loop and passed to
            // clsShortcutRemap.Chain.
            Application.AddMessageFilter(keyFilter);
            clsShortcutRemap.Chain(keyFilter);
            CustomFormDb.FormsChanged += (s, e) => refreshDefinitions = true;
        }

        static void OnTick(object sender, EventArgs e)
        {
            // Skips the tick until a connection string and a positive user id exist, and while an
            // earlier tick is still running.
            if (busy || string.IsNullOrEmpty(clsPublic.strConnectionString) || clsPublic.shortUserID <= 0)
                return;
            busy = true;
            try
            {
                Discover();
                // Iterates over a copy, because Poll can open dialogs during which a FormClosed
                // handler removes a session from the list.
                foreach (var session in sessions.ToList())
                    Poll(session);
                ProcessQueue();
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "فرم‌های سفارشی (اتصال به فرم‌ها)"); }
            finally { busy = false; }
        }

        static void Discover()
        {
            // Drops sessions of disposed forms before scanning, so Poll is not called for them.
            sessions.RemoveAll(s => s.Form.IsDisposed);
            // Takes a snapshot, since opening or closing forms during this loop changes
            // Application.OpenForms.
            var opened = Application.OpenForms.Cast<Form>().ToList();

            foreach (var form in opened)
            {
                // فرم‌های بدون هدف فقط یک بار بررسی می‌شوند.
                if (!seen.TryGetValue(form, out _))
                {
                    if (!LinkTargets.IsTargetForm(form))
                    {
                        seen.Add(form, null);
                        continue;
                    }
                    // A target form that is not ready yet is left out of seen, so it is checked
                    // again on a later tick.
                    if (form.IsDisposed || !form.IsHandleCreated || !form.Visible)
                        continue;
                    seen.Add(form, null);

                    // Only the first target LinkTargets returns for the form is used.
                    var target = LinkTargets.For(form).FirstOrDefault();
                    if (target == null)
                        continue;
                    List<KeyValuePair<CustomFormDef, CustomFormLink>> links;
                    // If reading links fails, the form is already in seen, so it gets no session
                    // and is not retried.
                    try { links = CustomFormDb.LinksFor(target.Key); }
                    catch (Exception ex) { clsErrorLog.Write(ex, "خواندن اتصال فرم‌های سفارشی"); continue; }
                    if (links.Count == 0)
                        continue;

                    // CurrentId starts at -1, while Poll clamps ids to 0 or more. The first Poll
                    // therefore always counts as a new record: it calls LoadRecord and RefreshUi.
                    var session = new Session { Form = form, Target = target, CurrentId = -1 };
                    foreach (var link in links)
                        session.Slots.Add(new Slot { Def = link.Key, Link = link.Value, Session = session });
                    sessions.Add(session);
                    // The session leaves the list as soon as the form closes, so later ticks and
                    // the F2 filter no longer find it.
                    form.FormClosed += (s, e) => sessions.Remove(session);

                    try
                    {
                        // If building fails, the error is logged but the session stays in the list
                        // with Initialized false, and later ticks still poll it.
                        CustomFormDb.Ensure();
                        BuildUi(session);
                        session.Initialized = true;
                        Poll(session);
                    }
                    catch (Exception ex) { clsErrorLog.Write(ex, "ساخت پنل فرم سفارشی در " + form.GetType().Name); }
                }
            }
        }

        /// <summary>
        /// For a saved document (CurrentId &gt; 0), the link's OnEdit flag decides. With id 0, the
        /// slot applies only if the form reports a new document and the link has OnNew. Example:
        /// CurrentId 0 and IsNew false gives false whatever the link says.
        /// </summary>
        static bool Applies(Slot slot)
        {
            var s = slot.Session;
            return s.CurrentId > 0 ? slot.Link.OnEdit : s.IsNew && slot.Link.OnNew;
        }

        static void Poll(Session s)
        {
            var form = s.Form;
            // No polling during a save, so a document id that changes mid-transaction is not read
            // as a move to another record.
            if (form.IsDisposed || !form.Visible || s.Saving)
                return;

            long id;
            bool isNew, viewOnly;
            try
            {
                id = s.Target.CurrentId(form);
                isNew = s.Target.IsNew(form);
                viewOnly = s.Target.ViewOnly(form);
            }
            catch (Exception)
            {
                // If any of the target's readers throws, the tick is skipped and the session keeps
                // its previous state.
                return;
            }
            // Negative ids are clamped, so 0 means "no saved document".
            if (id < 0) id = 0;

            if (id != s.CurrentId || isNew != s.IsNew || viewOnly != s.ViewOnly)
            {
                // Only an id change resets Moved and reloads slot records. A change in only IsNew
                // or ViewOnly just refreshes the UI. Example: id 0 going from not-new to new shows
                // no records again; it only re-enables views.
                bool otherRecord = id != s.CurrentId;
                s.CurrentId = id;
                if (otherRecord) s.Moved = 0;
                s.IsNew = isNew;
                s.ViewOnly = viewOnly;
                if (otherRecord)
                    LoadRecord(s);
                RefreshUi(s);
            }

            // تأیید قبل از ثبت: فقط روی سند جدید و وقتی فرم آزاد و فعال است نمایش داده می‌شود.
            if (s.IsNew && s.CurrentId == 0 && !queue.Any(q => ReferenceEquals(q.Slot.Session, s))
                && DateTime.UtcNow >= s.QuietUntil && IsFree(form)
                && (ReferenceEquals(Form.ActiveForm, form) || Form.ActiveForm == null))
            {
                // At most one prompt is shown per tick: the first Before slot not yet shown
                // for this document.
                var next = s.Slots.FirstOrDefault(x => x.Link.Placement == LinkPlacement.Before
                    && x.Link.OnNew && !x.BeforeDone);
                // ShowBefore marks the slot as done before opening its dialog. A cancelled prompt
                // is therefore not repeated until LoadRecord, on a move to id 0, or Committed,
                // after a new save, clears BeforeDone.
                if (next != null)
                    ShowBefore(next);
            }
        }

        // فرمی که جعبه گفتگوی مودال رویش باز است آزاد نیست.
        static bool IsFree(Form f)
        {
            // Returns false for null, disposed, handle-less or hidden forms, and for forms
            // disabled by a modal dialog.
            return f != null && !f.IsDisposed && f.IsHandleCreated && f.Visible && IsWindowEnabled(f.Handle);
        }

        /// <summary>
        /// Clears each slot's unsaved state and reloads its stored record for the current id.
        /// Document info is loaded only when there is a saved document.
        /// </summary>
        static void LoadRecord(Session s)
        {
            var info = s.CurrentId > 0 ? LinkTargets.LoadInfo(s.Target.Key, s.CurrentId) : null;
            foreach (var slot in s.Slots)
            {
                slot.Pending = null;
                slot.Touched = false;
                slot.Record = null;
                if (s.CurrentId > 0)
                {
                    // If the lookup fails, the error is logged and the slot is treated as having
                    // no record for this document.
                    try { slot.Record = CustomFormDb.FindLinked(slot.Def.Id, s.Target.Key, s.CurrentId); }
                    catch (Exception ex) { clsErrorLog.Write(ex, "خواندن فرم سفارشی سند"); }
                }
                else
                    slot.BeforeDone = false;

                if (slot.View != null)
                {
                    slot.View.RecordNumber = slot.Record != null ? (long?)slot.Record.Number : null;
                    // The view is reset with the document info first, then filled from the stored
                    // record and its files when one exists.
                    slot.View.Reset(info);
                    if (slot.Record != null)
                    {
                        slot.View.SetValues(slot.Record.Values);
                        slot.View.LoadFiles(CustomFormDb.Files(slot.Record.Id));
                    }
                    // Touched is cleared again in case filling the view raised ValueChanged, whose
                    // handler in BuildInside sets Touched.
                    slot.Touched = false;
                }
            }
        }

        #endregion
        #region ساخت پنل روی فرم

        /// <summary>
        /// Splits the slots into panel tabs (Inside) and bar buttons, builds them with layout
        /// suspended, then wraps the form's save buttons.
        /// </summary>
        static void BuildUi(Session s)
        {
            var form = s.Form;
            var inside = s.Slots.Where(x => x.Link.Placement == LinkPlacement.Inside).ToList();
            // A non-Inside link gets a button only when ShowButton is set. Without it, the slot is
            // reached only through the before-save prompt or the after-save queue.
            var actionSlots = s.Slots.Where(x => x.Link.Placement != LinkPlacement.Inside && x.Link.ShowButton).ToList();

            // اگر فرم کنترل پُرکننده ندارد، قالب‌های Inside هم به صورت دکمه نمایش داده می‌شوند.
            var full = form.Controls.Cast<Control>()
                .FirstOrDefault(c => c.Dock == DockStyle.Fill && c.Visible);
            // Without a visible Fill-docked child there is no area for the panel to take room
            // from, so every Inside slot becomes a bar button instead.
            if (full == null)
            {
                actionSlots.AddRange(inside);
                inside.Clear();
            }

            // Layout is suspended while the panel and bar are added, and resumed with a forced
            // layout in finally, even if building throws.
            form.SuspendLayout();
            try
            {
                if (inside.Count > 0) BuildInside(s, inside, full);
                if (actionSlots.Count > 0) BuildBar(s, actionSlots, full);
            }
            finally { form.ResumeLayout(true); }

            // Runs after the panel exists, so WrapSaveButtons can skip the panel's own controls.
            WrapSaveButtons(s);
        }

        // کنترل را به فرم اضافه می‌کند و پشت کنترل پُرکننده می‌گذارد تا جای خودش را بگیرد.
        static void Dock(Form f, Control c, Control fill)
        {
            // Windows Forms docks children from the highest child index down. Placing the new
            // control just after the fill control docks it first, so the fill control gets the
            // space that is left.
            f.Controls.Add(c);
            if (fill != null && f.Controls.Contains(fill))
                f.Controls.SetChildIndex(c, f.Controls.GetChildIndex(fill) + 1);
        }

        // فرم مالک را به اندازه پنل بزرگ می‌کند، در محدوده ناحیه کاری صفحه.
        static void Grow(Form f, int width, int height)
        {
            // A maximised or minimised form is not resized.
            if (f.WindowState != FormWindowState.Normal)
                return;
            var wa = Screen.FromControl(f).WorkingArea;
            // The size grows by the given amount, capped at the working area; the position then
            // shifts so the form stays on screen. Example: working area 0,0–1920×1040, form
            // 1000×700 at (1500,100), height +300: h=1000, left=min(1500,920)=920,
            // top=min(100,40)=40.
            int w = Math.Min(wa.Width, f.Width + width);
            int h = Math.Min(wa.Height, f.Height + height);
            f.SetBounds(Math.Max(wa.Left, Math.Min(f.Left, wa.Right - w)),
                        Math.Max(wa.Top, Math.Min(f.Top, wa.Bottom - h)), w, h);
        }

        // همه قالب‌های Inside یک پنل و یک نوار زبانه دارند؛ محل پنل از اتصال اول خوانده می‌شود.
        static void BuildInside(Session s, List<Slot> inside, Control fill)
        {
            var form = s.Form;
            var first = inside[0].Link;
            // Right and Left map to the same DockStyle; any other value docks at the bottom.
            var dock = first.Dock == InsideDock.Right ? DockStyle.Right
                     : first.Dock == InsideDock.Left ? DockStyle.Left : DockStyle.Bottom;
            // For a bottom panel, "size" means height; for side panels, it means width.
            bool horizontal = dock == DockStyle.Bottom;

            var panel = new Panel
            {
                Name = "pnlCustomForms",
                Dock = dock,
                BackColor = Color.White,
                RightToLeft = RightToLeft.Yes,
                Padding = new Padding(1)
            };
            panel.Paint += delegate (object sender, PaintEventArgs e)
            {
                using (var pen = new Pen(CheckFormKit.Hairline))
                    e.Graphics.DrawRectangle(pen, 0, 0, panel.Width - 1, panel.Height - 1);
            };

            // Header strip of 38 pixels holding the tabs, status label and tool buttons. Its
            // height is also added to the computed panel height.
            var head = new Panel { Dock = DockStyle.Top, Height = 38, BackColor = CheckFormKit.HeaderBack, RightToLeft = RightToLeft.Yes };
            // زبانه‌ها راست‌چین و با ترتیب قالب‌ها.
            var tabs = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, WrapContents = false,
                BackColor = Color.Transparent, Padding = new Padding(6, 4, 6, 0), RightToLeft = RightToLeft.No
            };
            var tools = new FlowLayoutPanel
            {
                Dock = DockStyle.Left, FlowDirection = FlowDirection.LeftToRight, WrapContents = false,
                BackColor = Color.Transparent, Padding = new Padding(4, 3, 4, 0), AutoSize = true, RightToLeft = RightToLeft.No
            };

            // The status label gets 300 pixels only in the bottom layout. Side panels get width 0,
            // which leaves no room for the text.
            var status = new Label
            {
                Dock = DockStyle.Left, AutoSize = false, Width = horizontal ? 300 : 0,
                ForeColor = CheckFormKit.Muted, Font = CheckFormKit.Regular(8.25f),
                TextAlign = ContentAlignment.MiddleLeft, RightToLeft = RightToLeft.Yes,
                BackColor = Color.Transparent, AutoEllipsis = true
            };
            var collapse = SmallButton('\uE70D'.ToString(), "جمع / باز کردن پنل");
            var open = SmallButton('\uE740'.ToString(), "باز کردن در پنجره کامل");
            var save = SmallButton('\uE74E'.ToString(), "ذخیره همین اطلاعات (بدون ذخیره دوباره سند)");
            // Added in this order to a LeftToRight flow, so they appear as collapse, open, save.
            tools.Controls.Add(collapse);
            tools.Controls.Add(open);
            tools.Controls.Add(save);

            // The Fill tabs strip is added first and the two Left-docked controls after it. Higher
            // indexes dock first, so tools sit at the far left, then status, and the tabs fill the
            // rest.
            head.Controls.Add(tabs);
            head.Controls.Add(status);
            head.Controls.Add(tools);
            head.Paint += delegate (object sender, PaintEventArgs e)
            {
                using (var pen = new Pen(CheckFormKit.Hairline))
                    e.Graphics.DrawLine(pen, 0, head.Height - 1, head.Width, head.Height - 1);
            };

            var body = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };

            // Body (Fill) is added before head (Top), so the head is docked first and the body
            // takes the remaining space.
            panel.Controls.Add(body);
            panel.Controls.Add(head);

            s.Inside = panel;
            s.InsideBody = body;
            s.InsideTabs = tabs;
            s.InsideStatus = status;
            s.InsideSave = save;
            s.InsideCollapse = collapse;

            int widest = 0;
            foreach (var slot in inside)
            {
                var current = slot;
                var view = new CustomFormView(slot.Def, ViewStyle.Compact) { Dock = DockStyle.Fill, Visible = false };
                // Any edit in a tab marks that slot Touched, so Saved writes it, and refreshes the
                // status line.
                view.ValueChanged += delegate
                {
                    current.Touched = true;
                    UpdateStatus(s);
                };
                slot.View = view;
                // Page and View refer to the same control for panel tabs.
                slot.Page = view;
                body.Controls.Add(view);

                var tab = new System.Windows.Forms.Button
                {
                    Text = slot.Def.Title,
                    AutoSize = true,
                    FlatStyle = FlatStyle.Flat,
                    Font = CheckFormKit.Bold(8.75f),
                    Height = 30,
                    Margin = new Padding(0, 0, 4, 0),
                    Padding = new Padding(8, 0, 8, 0),
                    Cursor = Cursors.Hand,
                    TabStop = false,
                    RightToLeft = RightToLeft.Yes
                };
                tab.FlatAppearance.BorderSize = 0;
                tab.Click += delegate { SelectInside(s, current); };
                slot.Button = tab;
                tabs.Controls.Add(tab);

                // A width is set before Relayout so ContentHeight is measured for the real layout.
                // Bottom panels use the form's client width minus 40, but at least 400; side
                // panels use 360.
                view.Width = horizontal
                    ? Math.Max(400, form.ClientSize.Width - 40)
                    : 360;
                view.Relayout();
                widest = Math.Max(widest, view.ContentHeight);
            }

            // An explicit Size on the first link wins. Otherwise a bottom panel is the tallest
            // content plus 6, clamped to 120–300, plus the 38-pixel header. Example: content 500 →
            // 300+38=338; content 50 → 120+38=158. Side panels are 380 wide.
            int size = first.Size > 0
                ? first.Size
                : horizontal
                    ? Math.Max(120, Math.Min(300, widest + 6)) + head.Height
                    : 380;
            // Remembered so SetCollapsed can restore the full size after collapsing.
            s.ExpandedSize = size;
            if (horizontal) panel.Height = size; else panel.Width = size;

            collapse.Click += delegate { SetCollapsed(s, !s.Collapsed); };
            open.Click += delegate { if (s.InsideCurrent != null) OpenFull(s.InsideCurrent); };
            save.Click += delegate { SaveInsideNow(s); };

            Dock(form, panel, fill);
            // Grows the form only in the docked direction, so the original client area is kept.
            Grow(form, horizontal ? 0 : size, horizontal ? size : 0);

            // The first tab is selected before applying the link's Collapsed setting, because
            // SelectInside expands a collapsed panel.
            SelectInside(s, inside[0]);
            if (first.Collapsed)
                SetCollapsed(s, true);
        }

        /// <summary>
        /// Builds a 32×30 flat icon button. Each button gets its own ToolTip instance for its text.
        /// </summary>
        static System.Windows.Forms.Button SmallButton(string glyph, string tipText)
        {
            var b = new System.Windows.Forms.Button
            {
                Size = new Size(32, 30),
                FlatStyle = FlatStyle.Flat,
                Margin = new Padding(0, 0, 4, 0),
                Cursor = Cursors.Hand,
                TabStop = false,
                BackColor = Color.White,
                Image = ButtonStyler.RenderIcon(glyph, CheckFormKit.Ink, 14)
            };
            b.FlatAppearance.BorderColor = CheckFormKit.Hairline;
            new ToolTip().SetToolTip(b, tipText);
            return b;
        }

        /// <summary>
        /// Shows only the chosen tab's view, colours its tab with the form's accent colour, and
        /// expands the panel if it was collapsed.
        /// </summary>
        static void SelectInside(Session s, Slot slot)
        {
            s.InsideCurrent = slot;
            foreach (var other in s.Slots.Where(y => y.View != null))
            {
                bool selected = ReferenceEquals(other, slot);
                other.View.Visible = selected;
                other.Button.BackColor = selected ? other.Def.AccentColor : Color.Transparent;
                other.Button.ForeColor = selected ? Color.White : CheckFormKit.Ink;
            }
            if (s.Collapsed)
                SetCollapsed(s, false);
            UpdateStatus(s);
        }

        /// <summary>
        /// Collapsed panels shrink to 40 pixels high (bottom) or 170 wide (sides) and keep only the
        /// header. Sessions with just a bar have no Inside and are left unchanged.
        /// </summary>
        static void SetCollapsed(Session s, bool collapsed)
        {
            if (s.Inside == null) return;
            s.Collapsed = collapsed;
            // The orientation is read back from the panel's Dock, so no separate flag is stored.
            bool horizontal = s.Inside.Dock == DockStyle.Bottom;
            if (horizontal) s.Inside.Height = collapsed ? 40 : s.ExpandedSize;
            else s.Inside.Width = collapsed ? 170 : s.ExpandedSize;
            s.InsideBody.Visible = !collapsed;
            s.InsideCollapse.Image = ButtonStyler.RenderIcon(
                (collapsed ? '\uE70E' : '\uE70D').ToString(),
                CheckFormKit.Ink, 14);
        }

        // نوار دکمه پایین فرم برای قالب‌هایی که جداگانه باز می‌شوند.
        static void BuildBar(Session s, List<Slot> slots, Control fill)
        {
            // Fixed 42-pixel strip docked at the bottom. Its RightToLeft flow places the caption
            // at the right edge, followed by the buttons.
            var bar = new FlowLayoutPanel
            {
                Name = "pnlCustomFormButtons",
                Dock = DockStyle.Bottom, Height = 42,
                FlowDirection = FlowDirection.RightToLeft, WrapContents = false,
                BackColor = CheckFormKit.HeaderBack, Padding = new Padding(8, 5, 8, 3),
                RightToLeft = RightToLeft.No
            };
            var caption = new Label
            {
                Text = "فرم‌های پیوست:", AutoSize = true, ForeColor = CheckFormKit.Muted,
                Font = CheckFormKit.Regular(8.5f), Margin = new Padding(6, 9, 6, 0),
                RightToLeft = RightToLeft.Yes
            };
            bar.Controls.Add(caption);

            foreach (var slot in slots)
            {
                var current = slot;
                var b = new KitButton(slot.Def.Title, null, slot.Def.GlyphText, false, slot.Def.AccentColor);
                b.Height = 32;
                // The width is measured with the " ✓" suffix that UpdateStatus adds later, plus 56
                // pixels, so the button needs no resize when the mark appears.
                b.Width = TextRenderer.MeasureText(slot.Def.Title + " ✓", b.Font).Width + 56;
                b.Margin = new Padding(0, 0, 6, 0);
                b.TabStop = false;
                b.Click += delegate { OpenFromButton(current); };
                slot.Button = b;
                bar.Controls.Add(b);
            }
            s.Bar = bar;

            Dock(s.Form, bar, fill);
            // The form grows by the bar's 42-pixel height.
            Grow(s.Form, 0, bar.Height);
        }

        #endregion
        #region فعال‌سازی، وضعیت و باز کردن فرم

        /// <summary>
        /// Panel views are read-only when the form is view-only or the link does not apply. They
        /// stay enabled whenever a saved document exists. Example: a saved document with OnEdit off
        /// shows its values read-only; a new document with OnNew off disables the view.
        /// </summary>
        static void RefreshUi(Session s)
        {
            foreach (var slot in s.Slots)
            {
                bool applies = Applies(slot);
                if (slot.View != null)
                {
                    slot.View.ReadOnlyAll = s.ViewOnly || !applies;
                    slot.View.Enabled = applies || s.CurrentId > 0;
                }
            }
            UpdateStatus(s);
        }

        /// <summary>
        /// Updates bar buttons first, then the status line and save tool of the selected panel tab.
        /// </summary>
        static void UpdateStatus(Session s)
        {
            foreach (var slot in s.Slots)
            {
                // Only bar buttons are handled here; panel tabs also have a Button but always have
                // a View.
                if (slot.Button != null && slot.View == null)
                {
                    // The check mark shows once data is waiting for the document save or is
                    // already stored.
                    bool done = slot.Pending != null || slot.Record != null;
                    slot.Button.Text = slot.Def.Title + (done ? " ✓" : "");
                    slot.Button.Enabled = s.CurrentId > 0 || (s.IsNew && slot.Link.OnNew);
                }
            }

            if (s.Inside == null || s.InsideCurrent == null)
                return;
            var slot2 = s.InsideCurrent;
            string text;
            // Checked in order: not applicable to an unsaved document, then view-only, then
            // missing required fields, then the saved and touched states.
            if (!Applies(slot2) && s.CurrentId == 0)
                text = s.IsNew ? "برای ثبت جدید فعال نیست" : "سند را باز کنید";
            else if (s.ViewOnly)
                text = slot2.Record == null ? "برای این سند ثبت نشده"
                    : clsDigits.Convert("ثبت شده (شماره " + slot2.Record.Number + ")");
            else
            {
                // Lists at most three missing field names, then " ..." when there are more.
                // Example: five missing → the first three and " ...".
                var missing = slot2.View.MissingRequired();
                text = missing.Count > 0
                    ? "اجباری: " + string.Join("، ", missing.Take(3)) + (missing.Count > 3 ? " ..." : "")
                    : s.CurrentId > 0
                        ? (slot2.Touched ? "تغییر کرده؛ با ذخیره سند یا دکمه ذخیره ثبت می\u200Cشود" :
                           slot2.Record == null ? "برای این سند ثبت نشده"
                           : clsDigits.Convert("ثبت شده (شماره " + slot2.Record.Number + ")"))
                        : "همراه سند ذخیره می\u200Cشود";
            }
            s.InsideStatus.Text = text;
            // Texts beginning with the required-fields prefix use the danger colour; all others
            // use the muted colour.
            s.InsideStatus.ForeColor = text.StartsWith("اجباری", StringComparison.Ordinal) ? CheckFormKit.Danger : CheckFormKit.Muted;
            // The separate save tool appears only for a saved, editable document whose link allows
            // editing.
            s.InsideSave.Visible = s.CurrentId > 0 && !s.ViewOnly && slot2.Link.OnEdit;
        }

        // مالکِ فرمِ ورود مستقل: اگر همان فرم آزاد نباشد به یک فرم بازِ برنامه برمی‌گردد.
        static Form Owner(Session s)
        {
            // Prefers a visible form named frmMain2 when the owner form is blocked or gone, and
            // otherwise any visible open form.
            if (IsFree(s.Form)) return s.Form;
            return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !f.IsDisposed && f.Name == "frmMain2")
                ?? Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !f.IsDisposed);
        }

        static void ShowBefore(Slot slot)
        {
            var s = slot.Session;
            // Marked before the dialog opens, so Poll does not prompt for this slot again on later
            // ticks even if the user cancels.
            slot.BeforeDone = true;
            var opts = new frmCustomFormEntry.Options
            {
                Target = s.Target.Key, CollectOnly = true, CollectCaption = "تایید و ادامه",
                Required = slot.Link.Required,
                Hint = "قبل از ثبت «" + s.Target.Title + "»؛ اطلاعات همراه سند ذخیره می‌شود   •   F2 تایید"
            };
            using (var f = new frmCustomFormEntry(slot.Def, null, opts))
            {
                // The confirmed record is only held in Pending. Saved writes it together with the
                // document.
                if (f.ShowDialog(s.Form) == DialogResult.OK)
                {
                    slot.Pending = f.Record;
                    UpdateStatus(s);
                    return;
                }
            }
            // Cancelling a required prompt closes the document form. The close is posted with
            // BeginInvoke so it runs after the current tick and dialog have returned, and any
            // error from Close is ignored.
            if (slot.Link.Required && !s.Form.IsDisposed)
            {
                // رد فرم اجباری، فرم سند را می‌بندد.
                var host = s.Form;
                host.BeginInvoke((Action)(delegate
                {
                    try { host.Close(); }
                    catch (Exception) { }
                }));
            }
        }

        static void OpenFromButton(Slot slot)
        {
            var s = slot.Session;
            if (s.CurrentId > 0)
            {
                // Uses EffectiveId, so after a save changed the document id, the dialog links to
                // the new id.
                OpenForSaved(slot, s.EffectiveId, null, false);
                return;
            }
            // With neither a saved nor a new document, the button does nothing.
            if (!s.IsNew)
                return;
            // New files from an earlier confirmation are passed back in, so attachments chosen
            // before appear again.
            var opts = new frmCustomFormEntry.Options
            {
                Target = s.Target.Key, CollectOnly = true, CollectCaption = "تایید",
                Files = slot.Pending != null ? slot.Pending.NewFiles : null,
                Hint = "همراه «" + s.Target.Title + "» ذخیره می‌شود"
            };
            using (var f = new frmCustomFormEntry(slot.Def, slot.Pending, opts))
            {
                if (f.ShowDialog(s.Form) == DialogResult.OK)
                    slot.Pending = f.Record;
            }
            UpdateStatus(s);
        }

        /// <summary>
        /// Reads the linked record fresh, opens the entry window on an available owner, and
        /// afterwards refreshes the slot. For afterSave calls the window is always editable, and
        /// required links are enforced.
        /// </summary>
        static void OpenForSaved(Slot slot, long linkId, LinkInfo info, bool afterSave)
        {
            var s = slot.Session;
            var rec = CustomFormDb.FindLinked(slot.Def.Id, s.Target.Key, linkId);
            if (info == null)
                info = LinkTargets.LoadInfo(s.Target.Key, linkId);
            // Read-only when opened from the button on a view-only form or when the link does not
            // allow editing; never in the after-save case.
            bool readOnly = !afterSave && (s.ViewOnly || !slot.Link.OnEdit);
            var opts = new frmCustomFormEntry.Options
            {
                Target = s.Target.Key, LinkId = linkId, Info = info, ReadOnly = readOnly,
                Required = afterSave && slot.Link.Required,
                Hint = (afterSave ? "بعد از ثبت " : "مربوط به ") + (info != null ? info.Title : s.Target.Title)
            };
            if (rec != null)
                rec.LinkTitle = info != null ? info.Title : rec.LinkTitle;
            using (var f = new frmCustomFormEntry(slot.Def, rec, opts))
                f.ShowDialog(Owner(s));

            // The record is reloaded only if the form is still open and the session still points
            // at the same document. A record for another document is not pulled into the slot.
            if (!s.Form.IsDisposed && s.EffectiveId == linkId)
            {
                slot.Record = CustomFormDb.FindLinked(slot.Def.Id, s.Target.Key, linkId);
                if (slot.View != null && slot.Record != null)
                {
                    slot.View.RecordNumber = slot.Record.Number;
                    slot.View.SetValues(slot.Record.Values);
                    slot.View.LoadFiles(CustomFormDb.Files(slot.Record.Id));
                    slot.Touched = false;
                }
            }
            UpdateStatus(s);
        }

        // برگه پنل را در پنجره کامل باز می‌کند؛ نتیجه به همان برگه برمی‌گردد و با سند ذخیره می‌شود.
        static void OpenFull(Slot slot)
        {
            var s = slot.Session;
            // Built from the view's current values, not the stored ones, so unsaved edits in the
            // tab are carried into the full window.
            var rec = new CustomRecord
            {
                Id = slot.Record != null ? slot.Record.Id : 0,
                Number = slot.Record != null ? slot.Record.Number : 0,
                Date = slot.Record != null ? slot.Record.Date : clsDateInput.ToText(clsDateInput.Today),
                Target = s.Target.Key, LinkId = s.CurrentId,
                LinkTitle = slot.Record != null ? slot.Record.LinkTitle : "",
                Values = slot.View.GetValues()
            };
            // A throwaway record collects the view's pending file changes. The file list is the
            // stored files minus those marked deleted, plus new ones.
            var capture = new CustomRecord();
            slot.View.CollectFiles(capture);
            var files = (slot.Record != null
                ? CustomFormDb.Files(slot.Record.Id).Where(x => !capture.DeletedFiles.Contains(x.Id))
                : Enumerable.Empty<CustomFile>())
                .Concat(capture.NewFiles).ToList();

            var opts = new frmCustomFormEntry.Options
            {
                Target = s.Target.Key, LinkId = s.CurrentId,
                CollectOnly = true, CollectCaption = "تایید",
                ReadOnly = slot.View.ReadOnlyAll, Files = files,
                Hint = s.CurrentId > 0 ? "با ذخیره سند یا دکمه ذخیره پنل ثبت می‌شود"
                    : "همراه «" + s.Target.Title + "» ذخیره می‌شود"
            };
            using (var f = new frmCustomFormEntry(slot.Def, rec, opts))
            {
                if (f.ShowDialog(s.Form) != DialogResult.OK)
                    return;
                // Merges deletions made in the tab with those made in the full window; Distinct
                // drops repeats.
                var removed = capture.DeletedFiles.Concat(f.DeletedFiles()).Distinct().ToList();
                slot.View.SetValues(f.Record.Values);
                slot.View.LoadFiles(f.CurrentFiles());
                // After loading the window's file list into the view, each removed file id is
                // marked deleted on the view again.
                foreach (long id in removed)
                    slot.View.MarkDeleted(id);
                // Marks the tab changed so Saved or the save tool writes the result; nothing is
                // written here.
                slot.Touched = true;
            }
            UpdateStatus(s);
        }

        // ذخیره برگه جاری پنل بدون ذخیره دوباره سند.
        static void SaveInsideNow(Session s)
        {
            // Only for a saved document. Validation errors show a message and focus the first
            // invalid control.
            var slot = s.InsideCurrent;
            if (slot == null || s.CurrentId <= 0)
                return;
            Control invalid;
            string msg = slot.View.ValidateValues(out invalid);
            if (msg != null)
            {
                AppMessageBox.Show(s.Form, clsDigits.Convert(msg), slot.Def.Title,
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                if (invalid != null)
                    invalid.Focus();
                return;
            }
            var info = LinkTargets.LoadInfo(s.Target.Key, s.EffectiveId);
            // Creates a new record dated today when this tab has no stored record yet.
            var rec = slot.Record ?? new CustomRecord { FormId = slot.Def.Id, Date = clsDateInput.ToText(clsDateInput.Today) };
            rec.Target = s.Target.Key;
            rec.LinkId = s.EffectiveId;
            rec.LinkTitle = info != null ? info.Title : rec.LinkTitle;
            rec.Values = slot.View.GetValues();
            rec.AutoKeys = slot.View.ProposedKeys();
            slot.View.CollectFiles(rec);
            // If the write fails, nothing is reset, so the tab stays Touched and can be saved with
            // the document.
            if (!CustomFormDb.SaveRecord(slot.Def, rec))
                return;
            slot.View.FilesSaved();
            slot.View.RecordNumber = rec.Number;
            slot.View.SetValues(rec.Values);
            slot.Record = rec;
            slot.Touched = false;
            UpdateStatus(s);
        }

        #endregion
        #region صف بعد از ثبت

        /// <summary>
        /// Handles only the head item per tick. Items for other forms wait behind it.
        /// </summary>
        static void ProcessQueue()
        {
            if (queue.Count == 0) return;
            var item = queue[0];
            var s = item.Slot.Session;
            // صبر تا فرم مالک (یا فرم جایگزین) آزاد شود.
            if (!s.Form.IsDisposed && s.Form.Visible)
            {
                // Waits until the owner form is not blocked by a dialog and the 800 ms quiet
                // period set by Committed has passed.
                if (!IsFree(s.Form) || DateTime.UtcNow < s.QuietUntil)
                    return;
            }
            else
            {
                // If the document form is gone or hidden, the fallback owner from Owner is used
                // instead, once it is enabled.
                var owner = Owner(s);
                if (owner == null || !IsWindowEnabled(owner.Handle))
                    return;
            }
            // The item is removed before the window opens, so it runs once even if the dialog
            // fails.
            queue.RemoveAt(0);
            OpenForSaved(item.Slot, item.LinkId, item.Info, true);
        }

        #endregion
        #region ذخیره همراه سند

        // دکمه‌های btnSave فرم مالک طوری پیچیده می‌شوند که قبل از ذخیره، فیلدهای اجباری بررسی شوند.
        static void WrapSaveButtons(Session s)
        {
            // Buttons are wrapped only when some panel tab has a required field; otherwise there
            // is nothing to check.
            if (!s.Slots.Any(x => x.View != null
                && x.Def.Fields.Any(f => f.Required)))
                return;
            // Depth-first walk over every control on the form, pushing children before testing the
            // control itself.
            var stack = new Stack<Control>();
            stack.Push(s.Form);
            while (stack.Count > 0)
            {
                var c = stack.Pop();
                foreach (Control child in c.Controls)
                    stack.Push(child);
                // Matches ButtonBase controls whose name starts with "btnSave", ignoring case.
                if (!(c is ButtonBase) || c.Name == null
                    || !c.Name.StartsWith("btnSave", StringComparison.OrdinalIgnoreCase))
                    continue;
                // Skips buttons inside the custom-form panel.
                if (s.Inside != null && s.Inside.Contains(c))
                    continue;
                object dummy;
                if (wrapped.TryGetValue(c, out dummy))
                    continue;
                // The combined Click delegate is taken out of the control's handler list. If
                // several handlers are attached, all of them run inside the wrapper.
                var events = (EventHandlerList)EventsProperty.GetValue(c, null);
                var original = events[EventClickKey] as EventHandler;
                // A button with no Click handler yet is not marked in wrapped, so a later call can
                // still wrap it.
                if (original == null)
                    continue;
                wrapped.Add(c, null);
                // The original handler is removed and the wrapper added under the same key, so a
                // click runs the check first and the form's save only if it passes.
                events.RemoveHandler(EventClickKey, original);
                var session = s;
                events.AddHandler(EventClickKey, new EventHandler(delegate (object sender, EventArgs e)
                {
                    if (CheckRequired(session))
                        original(sender, e);
                }));
            }
        }

        /// <summary>
        /// Validates each applicable panel tab in slot order. The first failure selects and expands
        /// that tab, shows the message with the form's title and focuses the invalid control.
        /// View-only or disposed forms pass.
        /// </summary>
        static bool CheckRequired(Session s)
        {
            if (s.ViewOnly || s.Form.IsDisposed) return true;
            foreach (var slot in s.Slots.Where(x => x.View != null && Applies(x)))
            {
                Control invalid;
                string msg = slot.View.ValidateValues(out invalid);
                if (msg != null)
                {
                    if (s.Collapsed) SetCollapsed(s, false);
                    SelectInside(s, slot);
                    AppMessageBox.Show(s.Form, clsDigits.Convert(msg + "\n\n(" + slot.Def.Title + ")"), "تکمیل اطلاعات",
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    if (invalid != null)
                        invalid.Focus();
                    return false;
                }
            }
            return true;
        }

        // قبل از SubmitChanges: رکوردهای سند هدف را از ChangeSet برمی‌دارد.
        public static object Capture(DataContext db)
        {
            // Returns null, which means no custom-form work, when there are no sessions or the
            // save runs off the UI thread.
            if (sessions.Count == 0 || Thread.CurrentThread.ManagedThreadId != uiThread)
                return null;
            try
            {
                var s = SavingSession();
                if (s == null)
                    return null;
                var cs = db.GetChangeSet();
                var type = s.Target.Entity;
                // Only entities of the target's entity type count, whether inserted or updated.
                var ins = cs.Inserts.Where(e => type.IsInstanceOfType(e)).ToList();
                var upd = cs.Updates.Where(e => type.IsInstanceOfType(e)).ToList();
                if (ins.Count == 0 && upd.Count == 0)
                    return null;
                // Saving makes Poll skip this session until Saved fails, SaveEnded or Committed
                // clears it.
                s.Saving = true;
                return new SaveToken { Session = s, Inserts = ins, Updates = upd };
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "فرم سفارشی: Capture"); return null; }
        }

        // نشستی که ذخیره از فرم آن شروع شده، از روی پشته فراخوانی پیدا می‌شود.
        static Session SavingSession()
        {
            var types = new HashSet<Type>(sessions.Select(x => x.Form.GetType()));
            Type formType = null;
            // Skips two frames, this method and Capture, and walks outward toward the code that
            // started the save.
            var trace = new StackTrace(2, false);
            var host = typeof(CustomFormHost).Assembly;
            for (int i = 0; i < trace.FrameCount && formType == null; i++)
            {
                var m = trace.GetFrame(i).GetMethod();
                var declaring = m == null ? null : m.DeclaringType;
                // Types nested inside a form, such as lambda and helper classes, are walked up to
                // their enclosing form type.
                while (declaring != null && declaring.IsNested && !typeof(Form).IsAssignableFrom(declaring))
                    declaring = declaring.DeclaringType;
                // Only forms from this assembly are considered; other frames are skipped.
                if (declaring == null || declaring.Assembly != host || !typeof(Form).IsAssignableFrom(declaring))
                    continue;
                // The first relevant form frame decides. A form that has a session is the answer.
                // frmCustomFormEntry frames are passed over. Any other form means the save is not
                // from a host form, and null is returned.
                if (types.Contains(declaring))
                    formType = declaring;
                else if (!typeof(frmCustomFormEntry).IsAssignableFrom(declaring))
                    return null;
            }
            if (formType == null)
                return null;
            var matching = sessions.Where(x => x.Form.GetType() == formType && !x.Form.IsDisposed).ToList();
            // With several open instances of the same form type, the active or focused one is
            // chosen, else the first.
            if (matching.Count <= 1)
                return matching.FirstOrDefault();
            var active = Form.ActiveForm;
            return matching.FirstOrDefault(x => ReferenceEquals(x.Form, active) || x.Form.ContainsFocus)
                ?? matching[0];
        }

        // بعد از SubmitChanges و در همان تراکنش: فرم‌های سفارشی سند را می‌نویسد.
        public static void Saved(BellaVanRepositorydbmlDataContext db, object token)
        {
            var tok = token as SaveToken;
            if (tok == null)
                return;
            var s = tok.Session;
            var target = s.Target;
            try
            {
                // An inserted entity of the target is preferred. Otherwise an update is used only
                // when its id equals the session's EffectiveId.
                var entity = tok.Inserts.FirstOrDefault(e => SafeMatch(target, e));
                bool inserted = entity != null;
                if (entity == null && s.EffectiveId > 0)
                    entity = tok.Updates.FirstOrDefault(e => SafeMatch(target, e)
                        && target.EntityId(e) == s.EffectiveId);
                if (entity == null)
                {
                    // No entity of the target is being saved, so only the Saving flag is cleared.
                    SaveEnded(tok, true);
                    return;
                }
                long newId = target.EntityId(entity);
                if (newId <= 0)
                {
                    SaveEnded(tok, true);
                    return;
                }

                // A positive old id makes this an edit; 0 means the document is being created.
                long oldId = s.EffectiveId > 0 ? s.EffectiveId : 0;
                bool isEdit = oldId > 0;
                LinkInfo info = null;
                try { info = target.Describe(db, entity); }
                catch (Exception ex) { clsErrorLog.Write(ex, "خلاصه سند برای فرم سفارشی"); }
                string title = info != null ? info.Title : target.Title;

                // An edit that inserted a new row with a different id moves the existing links to
                // the new id, inside the same DataContext.
                if (isEdit && inserted && oldId != newId)
                    CustomFormDb.MoveLinks(db, target.Key, oldId, newId, title);

                // مقدار قبلی هر رکورد نگه داشته می‌شود تا اگر تراکنش برگشت خورد، بازگردانده شود.
                var written = new List<KeyValuePair<CustomRecord, long>>();
                // undo restores each record's number, values and auto keys if the transaction does
                // not commit. after collects slots to open once the commit is done.
                var undo = new List<Action>();
                var after = new List<Slot>();
                foreach (var slot in s.Slots)
                {
                    // Only slots whose link applies to this kind of save (OnEdit for edits, OnNew
                    // for new documents) are handled.
                    if (!(isEdit ? slot.Link.OnEdit : slot.Link.OnNew))
                        continue;
                    CustomRecord rec = null;
                    if (slot.View != null && !s.ViewOnly)
                    {
                        // Defaults are applied before deciding whether the tab has anything to
                        // write.
                        slot.View.ApplyDefaults(info, true);
                        bool missing = slot.View.MissingRequired().Count > 0;
                        // A panel tab is written when touched, when it already has a record, or
                        // when it has any value and its form has required fields. Example: an
                        // untouched, empty new tab is not written, but if it has missing required
                        // fields it is still queued.
                        if (slot.Touched || slot.Record != null
                            || (slot.View.HasAnyValue() && slot.Def.Fields.Any(f => f.Required)))
                        {
                            rec = slot.Record ?? new CustomRecord
                            {
                                FormId = slot.Def.Id,
                                Date = clsDateInput.ToText(clsDateInput.Today)
                            };
                            rec.Values = slot.View.GetValues();
                            rec.AutoKeys = slot.View.ProposedKeys();
                            slot.View.CollectFiles(rec);
                        }
                        // Tabs still missing required fields get an after-save window for the new
                        // id.
                        if (missing) after.Add(slot);
                    }
                    else if (slot.Pending != null)
                        rec = slot.Pending;
                    // AfterSave links are always queued, whether or not anything was written.
                    if (slot.Link.Placement == LinkPlacement.AfterSave)
                        after.Add(slot);
                    if (rec == null)
                        continue;

                    // The id before writing is kept with the record: 0 marks a new row for the
                    // Audit label and is restored on rollback.
                    long id = rec.Id;
                    var saved = rec;
                    long numBefore = rec.Number;
                    // Copies are taken because WriteRecord and later edits can change the record's
                    // Number, Values and AutoKeys.
                    var valsBefore = new Dictionary<string, CustomValue>(rec.Values);
                    var autoBefore = new HashSet<string>(rec.AutoKeys);
                    undo.Add(delegate
                    {
                        saved.Number = numBefore;
                        saved.Values = valsBefore;
                        saved.AutoKeys = autoBefore;
                    });
                    rec.Target = target.Key;
                    rec.LinkId = newId;
                    rec.LinkTitle = title;
                    // Written through the same DataContext, so it shares the document's
                    // transaction.
                    CustomFormDb.WriteRecord(db, slot.Def, rec);
                    written.Add(new KeyValuePair<CustomRecord, long>(rec, id));
                }

                // The deferred step also gets the de-duplicated after-save slots, the new id and
                // the document info.
                Action<bool> completed = delegate (bool committed) { Committed(s, committed, written, undo, after.Distinct().ToList(), newId, info, isEdit); };
                var sysTransaction = Transaction.Current;
                // With an ambient System.Transactions transaction, the outcome is handled when it
                // completes, possibly on another thread, so the handler is posted to the form
                // unless this is the UI thread. Without one, the save counts as committed at once.
                if (sysTransaction != null)
                {
                    var myWindow = s.Form;
                    sysTransaction.TransactionCompleted += delegate (object sender, TransactionEventArgs e)
                    {
                        bool committed = e.Transaction.TransactionInformation.Status == TransactionStatus.Committed;
                        try
                        {
                            if (Thread.CurrentThread.ManagedThreadId == uiThread)
                                completed(committed);
                            else if (!myWindow.IsDisposed)
                                myWindow.BeginInvoke(completed, committed);
                        }
                        catch (Exception) { }
                    };
                }
                else
                    completed(true);
            }
            catch (Exception ex)
            {
                // On failure, the error is logged and Saving is cleared so polling resumes.
                clsErrorLog.Write(ex, "ذخیره فرم سفارشی همراه سند");
                s.Saving = false;
            }
        }

        /// <summary>
        /// Clears the session's Saving flag for a token from Capture; other tokens are ignored.
        /// </summary>
        public static void SaveEnded(object token, bool ok)
        {
            var tok = token as SaveToken;
            if (tok != null)
                tok.Session.Saving = false;
        }

        /// <summary>
        /// A target whose matcher throws on an entity is treated as not matching.
        /// </summary>
        static bool SafeMatch(LinkTarget target, object e)
        {
            try { return target.EntityMatch(e); }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Runs on the UI thread once the outcome is known. On rollback it restores ids and record
        /// contents. On commit it audits, clears pending state, resets or refreshes tabs, and
        /// queues after-save windows.
        /// </summary>
        static void Committed(Session s, bool committed, List<KeyValuePair<CustomRecord, long>> written,
            List<Action> undo, List<Slot> after, long newId, LinkInfo info, bool isEdit)
        {
            s.Saving = false;
            if (!committed)
            {
                // Each record gets back the id it had before writing, then the undo actions
                // restore number, values and auto keys.
                foreach (var w in written) w.Key.Id = w.Value;
                foreach (var u in undo) u();
                return;
            }
            foreach (var w in written)
            {
                // The slot is found by Pending, then Record, then a panel tab with the same form
                // id, only to label the audit entry as an edit or a new entry.
                var slot = s.Slots.FirstOrDefault(x => ReferenceEquals(x.Pending, w.Key)
                    || ReferenceEquals(x.Record, w.Key)
                    || (x.View != null && x.Def.Id == w.Key.FormId));
                if (slot != null)
                    CustomFormDb.Audit(w.Value > 0 ? "اصلاح" : "ثبت", slot.Def, w.Key);
            }
            foreach (var slot in s.Slots)
            {
                slot.Pending = null;
                slot.Touched = false;
                if (slot.View != null) slot.View.FilesSaved();
            }

            // After a new document, every slot is emptied for the next entry and its before-save
            // prompt is allowed again. After an edit, slots show the records just written.
            if (!isEdit)
                foreach (var slot in s.Slots)
                {
                    slot.Record = null;
                    slot.BeforeDone = false;
                    if (slot.View != null)
                    {
                        slot.View.RecordNumber = null;
                        slot.View.Reset(null);
                    }
                }
            else
                foreach (var slot in s.Slots)
                {
                    // Matches written records to slots by form id; slots with no written record
                    // keep their current one.
                    var rec = written.Select(w => w.Key).FirstOrDefault(r => r.FormId == slot.Def.Id);
                    slot.Record = rec ?? slot.Record;
                    if (rec != null && slot.View != null)
                    {
                        slot.View.RecordNumber = rec.Number;
                        slot.View.SetValues(rec.Values);
                        slot.Touched = false;
                    }
                }
            // When an edit moved the document to a new id, Moved makes EffectiveId return it until
            // Poll sees another id.
            if (isEdit && newId != s.CurrentId)
                s.Moved = newId;
            // The 800 ms pause delays both before-save prompts and the after-save queue while the
            // form settles after saving.
            s.QuietUntil = DateTime.UtcNow.AddMilliseconds(800);
            foreach (var slot in after)
            {
                // Skips a slot already queued for the same document id.
                if (!queue.Any(q => ReferenceEquals(q.Slot, slot) && q.LinkId == newId))
                    queue.Add(new AfterItem { Slot = slot, LinkId = newId, Info = info });
            }
            UpdateStatus(s);
        }

        #endregion
        #region نشست، اسلات و صف پس از ثبت

        /// <summary>
        /// One linked custom form within a session. It holds the definition, the link settings, its
        /// stored or pending record, and its panel tab or bar button.
        /// </summary>
        sealed class Slot
        {
            public CustomFormDef Def;
            public CustomFormLink Link;
            public Session Session;
            public CustomRecord Record;     // ردیف این قالب برای سند باز
            public CustomRecord Pending;    // داده تایید شده قبل از ذخیره سند
            public bool BeforeDone;         // تأیید قبل از ثبت برای این سند نمایش داده شده

            // ---- برگه داخل پنل فرم مالک ----
            public CustomFormView View;
            /// <summary>
            /// Set to the same control as View for panel tabs.
            /// </summary>
            public Control Page;
            /// <summary>
            /// A tab header in the panel, or a bar button when View is null.
            /// </summary>
            public System.Windows.Forms.Button Button;
            /// <summary>
            /// Set by edits in the tab; tells Saved to write the tab and the status line to report
            /// unsaved changes.
            /// </summary>
            public bool Touched;
        }

        // نشست وضعیت یک فرم مالک را نگه می‌دارد.
        sealed class Session
        {
            public Form Form;
            public LinkTarget Target;
            public List<Slot> Slots = new List<Slot>();
            /// <summary>
            /// Id of the open document; 0 when none is saved, and -1 only before the first Poll.
            /// </summary>
            public long CurrentId;
            /// <summary>
            /// Initialized is set once the panel or bar has been built without error.
            /// </summary>
            public bool IsNew, ViewOnly, Initialized;
            // ---- پنل داخل همان فرم مالک ----
            public Panel Inside;
            public Panel InsideBody;
            public FlowLayoutPanel InsideTabs;
            public Label InsideStatus;
            public System.Windows.Forms.Button InsideSave, InsideCollapse;
            public Slot InsideCurrent;
            public bool Collapsed;
            /// <summary>
            /// Full panel height (bottom) or width (sides), used to expand after collapsing.
            /// </summary>
            public int ExpandedSize;

            public FlowLayoutPanel Bar;
            /// <summary>
            /// Before-save prompts and queued windows wait until this UTC time.
            /// </summary>
            public DateTime QuietUntil;
            /// <summary>
            /// True between Capture and the end of the save; Poll skips the session while it is
            /// set.
            /// </summary>
            public bool Saving;
            public long Moved;              // شناسه جدید سند وقتی با ذخیره عوض شده
            /// <summary>
            /// Example: CurrentId 5 and Moved 9 → 9. Moved 0 → 5.
            /// </summary>
            public long EffectiveId { get { return Moved > 0 ? Moved : CurrentId; } }
        }

        /// <summary>
        /// One pending after-save window: the slot, the document id to link to, and the document
        /// info captured at save time.
        /// </summary>
        sealed class AfterItem
        {
            public Slot Slot;
            public long LinkId;
            public LinkInfo Info;
        }

        /// <summary>
        /// Returned from Capture and passed to Saved and SaveEnded. It holds the target's inserted
        /// and updated entities from the change set.
        /// </summary>
        sealed class SaveToken
        {
            public Session Session;
            public List<object> Inserts, Updates;
        }

        #endregion
        #region فیلتر F2

        // F2 روی فرم مالک: اگر فیلد اجباری خالی باشد، کلید به فرم نمی‌رسد.
        sealed class SaveKeyFilter : IMessageFilter
        {
            /// <summary>
            /// Standard Win32 key-down message id.
            /// </summary>
            const int WM_KEYDOWN = 0x100;

            public bool PreFilterMessage(ref Message m)
            {
                // Only plain F2 with no modifier keys, and only while at least one session exists.
                if (m.Msg != WM_KEYDOWN || (int)m.WParam != (int)Keys.F2 || sessions.Count == 0
                    || Control.ModifierKeys != Keys.None)
                    return false;
                try
                {
                    // Maps the window that received the key to its Windows Forms control, then to
                    // the form that holds it.
                    var control = Control.FromChildHandle(m.HWnd);
                    var form = control == null ? null : control.FindForm();
                    var s = sessions.FirstOrDefault(x => ReferenceEquals(x.Form, form));
                    // Forms without a session or without panel tabs let the key through.
                    if (s == null || !s.Slots.Any(x => x.View != null))
                        return false;
                    // Returning true removes the message, so F2 reaches the form only when every
                    // required field is filled.
                    return !CheckRequired(s);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        #endregion
    }
}
