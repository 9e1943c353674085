using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Applies <see cref="FieldStyler"/> to every form that has not been hand-designed,
    /// while keeping each label on its own control.
    ///
    /// This styler never removes or recreates a control. It makes each row as tall
    /// as its content needs, and lets the caption sit beside the box it names.
    ///
    /// Every set of coordinates is computed before any is applied.
    /// </summary>
    internal static class FormStyler
    {
        public const int FieldHeight = 42;

        // Rows may still differ by a few pixels after the packing below.
        private const int Tolerance = 3;

        internal static string LastError;

        // Control.Visible is false until the form is shown, so the control's own
        // visible state is read instead.
        private static readonly System.Reflection.MethodInfo getState =
            typeof(Control).GetMethod(
                "GetState",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                null,
                new Type[] { typeof(int) },
                null);

        public static void Apply(Control root)
        {
            // A null root is ignored.
            if (root == null) return;

            // Forms built from LoginField are already laid out; they are only restyled.
            if (HasHandDesignedFields(root))
            {
                // One LoginField anywhere in the reachable tree turns off reflow and all
                // form-level styling for the whole form.
                FieldStyler.Apply(root);
                return;
            }
            Form form = root as Form;
            root.SuspendLayout();
            try
            {
                // If reflow cannot run on a particular screen, fall back to the
                // in-place restyle.
                bool reflowed = false;
                try
                {
                    reflowed = Reflow(root, form);
                }
                catch (Exception ex)
                {
                    // The failure is kept in LastError and the form falls back to the in-place
                    // restyle.
                    LastError = ex.ToString();
                    reflowed = false;
                }
                if (!reflowed) FieldStyler.Apply(root);
                if (form != null)
                {
                    // Captions are styled after reflow so they can be placed against the fields'
                    // final frames. The form-level passes run only when the root is a Form.
                    StyleSurface(form);
                    StyleCaptions(form);
                    StyleHeader(form);
                    StyleFooterAndButtons(form);
                }
            }
            finally { root.ResumeLayout(true); }
        }

        private static bool HasHandDesignedFields(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is LoginField) return true;
                // Opaque controls are not searched, so a LoginField inside one is not found.
                if (child.HasChildren && !IsOpaque(child) && HasHandDesignedFields(child)) return true;
            }
            return false;
        }

        // ---------------------------------------------------------------- reflow

        private static bool Reflow(Control root, Form form)
        {
            // Only a normal, non-auto-sized window is reflowed.
            if (form != null &&
                (form.WindowState != FormWindowState.Normal || form.AutoSize))
            {
                return false;
            }

            // Compact rows are the last resort, not the default.
            int[] ladder = { FieldHeight, 38, 34, 30 };
            Plan plan = null;
            foreach (int target in ladder)
            {
                plan = Build(root, target);
                // The first row height whose plan fits the screen wins. Without a form, 42 is
                // always used. If none fits, the 30-pixel plan from the last pass is kept and
                // executed anyway.
                if (form == null || FitsScreen(form, plan.Extra)) break;
            }
            if (form != null && plan.Extra > 0) GrowForm(form, plan.Extra);
            Execute(plan);
            return true;
        }

        private static bool FitsScreen(Form form, int extra)
        {
            Rectangle wa = Screen.FromControl(form).WorkingArea;
            // For example, a 700-pixel form needing 300 more fits a 1040-pixel working area,
            // because 1000 is no more than 1032.
            return form.Height + extra <= wa.Height - 8;
        }

        private static void GrowForm(Form form, int extra)
        {
            Rectangle wa = Screen.FromControl(form).WorkingArea;
            // The form never grows past the working area less 8 pixels, so a plan whose Extra is
            // too large is only partly absorbed.
            int target = Math.Min(form.Height + extra, wa.Height - 8);
            if (target <= form.Height) return;
            int delta = target - form.Height;
            // MaximumSize is raised by the same delta first, or the new Height would be clamped to
            // the old maximum. MinimumSize keeps its distance to the height.
            if (form.MaximumSize.Height > 0)
                form.MaximumSize = new Size(form.MaximumSize.Width, form.MaximumSize.Height + delta);
            if (form.MinimumSize.Height > 0)
                form.MinimumSize = new Size(form.MinimumSize.Width, form.MinimumSize.Height + delta);
            form.Height = target;
            // A centred form is re-centred. Otherwise it is pulled up only when its bottom leaves
            // the working area. For a working area of 0..1040, a 700-pixel form at top 600 moves
            // to 340.
            if (form.StartPosition == FormStartPosition.CenterScreen)
                form.Top = wa.Top + Math.Max(0, (wa.Height - form.Height) / 2);
            else if (form.Bottom > wa.Bottom)
                form.Top = Math.Max(wa.Top, wa.Bottom - form.Height);
        }

        private static bool IsHost(Control c)
        {
            return c is TabControl || c.GetType().Name == "RadPageView";
        }

        private static bool IsTableLike(Control c)
        {
            // Containers that arrange their children themselves; their children are
            // restyled in place.
            return c is TableLayoutPanel || c is FlowLayoutPanel || c is SplitContainer;
        }

        /// <summary>
        /// Controls whose content lays itself out and therefore must not be decorated
        /// the way input boxes are.
        /// </summary>
        private static bool IsOpaque(Control c)
        {
            if (c is DataGridView || c is RichTextBox || c is WebBrowser) return true;
            string full = c.GetType().FullName;
            if (full.StartsWith("Telerik.", StringComparison.Ordinal))
            {
                // Only Telerik's container panels are walked into.
                string n = c.GetType().Name;
                return n != "RadPageView" && n != "RadPageViewPage" && n != "RadGroupBox"
                    && n != "RadPanel" && n != "RadScrollablePanel";
            }
            if (full.StartsWith("Stimulsoft.", StringComparison.Ordinal)
                || full.StartsWith("Microsoft.Web.", StringComparison.Ordinal))
            {
                return true;
            }
            if (c is UpDownBase || c is DateTimePicker || c is MonthCalendar
                || c is ToolStrip    || c is StatusStrip)
            {
                return true;
            }
            // Anything that is not a known container is opaque, including plain controls such as
            // buttons. A UserControl is walked into because it is a ContainerControl.
            return !(c is Panel || c is GroupBox || c is TabControl || c is TabPage || c is ContainerControl);
        }

        /// <summary>Whether the designer would show this control.</summary>
        private static bool IsShown(Control c)
        {
            // GetState(2) reads the control's own visible flag, which can disagree
            // with Control.Visible.
            if (getState != null)
            {
                // If the call fails, Control.Visible is used instead.
                try { return (bool)getState.Invoke(c, new object[] { 2 }); }
                catch (Exception) { }
            }
            // Without the method (Mono), clsDocActions reads the control's own flag.
            return getState == null ? clsDocActions.OwnVisible(c) : c.Visible;
        }

        private static bool IsField(Control c)
        {
            // RichTextBox derives from TextBoxBase, so it has to be excluded before that check.
            if (c is RichTextBox) return false;
            // Only normally drawn combo boxes count. Owner-drawn ones are left alone.
            if (c is TextBoxBase || c is NumericUpDown) return true;
            ComboBox cb = c as ComboBox;
            return cb != null && cb.DrawMode == DrawMode.Normal;
        }

        /// <summary>Controls whose text must not be stretched by a reflow.</summary>
        private static bool KeepsSize(Control c)
        {
            return c is Label || c is CheckBox || c is RadioButton || c is PictureBox
                || c.GetType().Name == "RadRadioButton" || c.GetType().Name == "RadCheckBox";
        }

        /// <summary>
        /// Fields in a table are sized through RowStyles, and anything else that
        /// sits in one is restyled where it is.
        /// </summary>
        private static Plan BuildTable(TableLayoutPanel tlp, int h)
        {
            Plan plan = new Plan { Container = tlp, FieldHeight = h, RowHeights = new Dictionary<int, int>(), TableFields = new List<Control>() };
            int[] heights = tlp.GetRowHeights();
            Dictionary<int, int> wanted = new Dictionary<int, int>();

            List<Control> kids = new List<Control>();
            foreach (Control c in tlp.Controls) kids.Add(c);

            foreach (Control c in kids)
            {
                if (c is LoginField) continue;
                if (IsField(c))
                {
                    TableLayoutPanelCellPosition p = tlp.GetPositionFromControl(c);
                    if (p.Row >= 0 && p.Row < heights.Length && tlp.GetRowSpan(c) == 1
                        && (c.Dock == DockStyle.None || c.Dock == DockStyle.Fill))
                    {
                        plan.TableFields.Add(c);
                        // A row must hold the field plus its vertical margins. With h = 42 and
                        // margins of 3 and 3, the row needs 48. Several fields in one row keep the
                        // largest need.
                        int need = h + c.Margin.Vertical;
                        int cur;
                        wanted[p.Row] = wanted.TryGetValue(p.Row, out cur) ? Math.Max(cur, need) : need;
                        continue;
                    }
                    // Docked and cell-spanning inputs are restyled in place.
                    plan.InPlace.Add(c);
                }
                else if (c.HasChildren && !IsOpaque(c))
                {
                    plan.InPlace.Add(c);
                }
            }

            // Rows change only when a field needs more height than its row has.
            bool needsRows = false;
            foreach (var kv in wanted)
                if (kv.Value > heights[kv.Key]) needsRows = true;

            if (needsRows)
            {
                // When any row is not absolute, every row is fixed at its current
                // height as well.
                bool drivesHeight = true;
                // Rows beyond RowStyles.Count have no style, so they never clear drivesHeight.
                // When any styled row is percent or auto-sized, every row is pinned at its current
                // pixel height so the others do not redistribute the space.
                for (int i = 0; i < tlp.RowStyles.Count && i < heights.Length; i++)
                    if (tlp.RowStyles[i].SizeType != SizeType.Absolute) drivesHeight = false;

                for (int r = 0; r < heights.Length; r++)
                {
                    int need;
                    if (wanted.TryGetValue(r, out need) && need > heights[r])
                        plan.RowHeights[r] = need;
                    else if (!drivesHeight)
                        plan.RowHeights[r] = heights[r];
                }
            }

            // The extra height still has to reach the real window, because this
            // engine never does it by itself.
            double total = 0;
            for (int r = 0; r < heights.Length; r++)
            {
                int v;
                total += plan.RowHeights.TryGetValue(r, out v) ? v : heights[r];
            }
            // Extra is the table's new total less the height it has. With rows 30, 30 and 30
            // raised to 48, 48 and 30, the total is 126. With 100 available, the table needs 26
            // more.
            int avail = tlp.Dock == DockStyle.Fill && tlp.Parent != null
                ? tlp.Parent.DisplayRectangle.Height : tlp.Height;
            // An auto-sized table grows by itself.
            plan.Extra = tlp.AutoSize ? 0 : (int)Math.Max(0, Math.Ceiling(total) - avail);
            return plan;
        }

        private static Plan Build(Control container, int h)
        {
            TableLayoutPanel tlp = container as TableLayoutPanel;
            if (tlp != null)
            {
                Plan tablePlan = BuildTable(tlp, h);
                // A table with no qualifying field falls through to the generic path. There it is
                // table-like, so its fields and containers are restyled in place and it reports no
                // extra.
                if (tablePlan.TableFields.Count > 0) return tablePlan;
                // A table with no inputs in it falls through and is handled like any
                // other table-like container.
            }
            Plan plan = new Plan { Container = container, FieldHeight = h };
            bool host = IsHost(container);
            bool table = IsTableLike(container);
            var items = plan.Free;

            Control[] kids = new Control[container.Controls.Count];
            container.Controls.CopyTo(kids, 0);
            foreach (Control c in kids)
            {
                if (c is LoginField) continue;
                bool isField = IsField(c);
                // Fields are tested first, so a NumericUpDown counts as a field even though
                // IsOpaque would reject it as a container.
                bool container2 = !isField && c.HasChildren && !IsOpaque(c);
                if (table)
                {
                    if (isField || container2) plan.InPlace.Add(c);
                    continue;
                }

                var item = new Item { C = c, R = c.Bounds };
                if (isField)
                {
                    // Fields on a host page or docked to an edge cannot be moved, so they are only
                    // decorated.
                    if (host || c.Dock != DockStyle.None) { plan.InPlace.Add(c); continue; }
                    item.IsField = true;
                    items.Add(item);
                }
                else if (container2)
                {
                    item.Sub = Build(c, h);
                    var sc = c as ScrollableControl;
                    // An auto-scrolling container scrolls instead of growing, so it reports no
                    // extra to its parent. Its own plan is still executed.
                    item.Extra = (sc != null && sc.AutoScroll) ? 0 : item.Sub.Extra;
                    // On a host, every child is a page. They share the host's height, so the host
                    // needs only the largest page's extra.
                    if (host) plan.Pages.Add(item);
                    else if (c.Dock == DockStyle.None) items.Add(item);
                    else plan.Docked.Add(item);
                }
                else if (host) plan.Pages.Add(item);
                else if (c.Dock == DockStyle.None) items.Add(item);
                else plan.Docked.Add(item);
            }

            if (host)
            {
                foreach (Item it in plan.Pages) plan.Extra = Math.Max(plan.Extra, it.Extra);
                return plan;
            }
            if (table) return plan;

            // ---- 1. Rows: fields whose vertical centres agree. ----
            List<Line> lines = new List<Line>();
            var fieldItems = items.Where(i => i.IsField && IsShown(i.C)).OrderBy(i => i.R.Top + i.R.Height / 2).ToList();
            var clusters = new List<List<Item>>();
            var bounds = new List<int[]>();
            foreach (Item it in fieldItems)
            {
                int ci = -1;
                for (int k = 0; k < clusters.Count; k++)
                {
                    // A field joins a row when it overlaps it by half its height or
                    // their centres are close.
                    int overlap = Math.Min(it.R.Bottom, bounds[k][1]) - Math.Max(it.R.Top, bounds[k][0]);
                    int d = Math.Abs(it.R.Top + it.R.Height / 2 - (bounds[k][0] + bounds[k][1]) / 2);
                    // A field joins the first row it overlaps by half of the smaller of its height
                    // and the row's shortest member, or whose centre is within 12 pixels. For
                    // example, a 20-pixel field at 100..120 against a row at 105..125 overlaps by
                    // 15, which is at least 10, so it joins.
                    if (overlap >= 0.5 * Math.Min(it.R.Height, bounds[k][2]) || d <= 12) { ci = k; break; }
                }
                // Each row's bounds hold its top, its bottom and its shortest member's height.
                // These widen as members join, so later fields are matched against the whole row.
                if (ci < 0) { clusters.Add(new List<Item>()); bounds.Add(new[] { it.R.Top, it.R.Bottom, it.R.Height }); ci = clusters.Count - 1; }
                clusters[ci].Add(it);
                bounds[ci][0] = Math.Min(bounds[ci][0], it.R.Top);
                bounds[ci][1] = Math.Max(bounds[ci][1], it.R.Bottom);
                bounds[ci][2] = Math.Min(bounds[ci][2], it.R.Height);
                it.Cluster = ci;
            }
            // ---- 2. Each row needs room for its shortest member to reach the field height. ----
            for (int ci = 0; ci < clusters.Count; ci++)
            {
                int pad = 0, y = 0;
                foreach (Item m in clusters[ci])
                {
                    // The row's gap is set by its shortest member. With h = 42 and members 21 and
                    // 24 tall, 21 pixels are inserted at the members' average centre. A row whose
                    // members are all at least h tall gets no line.
                    pad = Math.Max(pad, h - m.R.Height);
                    y += m.R.Top + m.R.Height / 2;
                }
                if (pad > 0) AddLine(lines, y / clusters[ci].Count, pad, ci);
            }

            // ---- 3. Nested containers that grew. ----
            foreach (Item it in items)
            {
                if (it.IsField || it.Extra <= 0 || !IsShown(it.C)) continue;
                // Keyed to the child's own midpoint.
                AddLine(lines, it.R.Top + it.R.Height / 2, it.Extra, -1);
            }

            // ---- 4. Docked children the container has to leave room for. ----
            int below = 0, right = 0;
            foreach (Item it in plan.Docked)
            {
                if (it.Extra <= 0) continue;
                switch (it.C.Dock)
                {
                    case DockStyle.Top: AddLine(lines, it.R.Bottom, it.Extra, -1); break;
                    case DockStyle.Bottom: below += it.Extra; break;
                    default: right = Math.Max(right, it.Extra); break;
                }
            }

            int inserted = 0;
            foreach (Line l in lines) inserted += l.D;
            plan.Extra = inserted + below + right;

            foreach (Item it in items)
            {
                int top = it.R.Top, bot = it.R.Bottom;
                int before = 0, expand = 0, keep = 0;
                foreach (Line l in lines)
                {
                    // A field skips the line its own row created. It reaches h through the
                    // Math.Max below instead, so it is not also pushed down by its own gap.
                    if (it.IsField && it.Cluster >= 0 && l.Clusters.Contains(it.Cluster)) continue;
                    // Lines at or above the top push the item down. Lines inside its span, up to
                    // Tolerance below its bottom, stretch it. For example, with h = 42, a 21-pixel
                    // field at top 100 under a 10-pixel line at y 50 ends at Y 110 with height 42.
                    if (l.Y <= top) before += l.D;
                    else if (l.Y <= bot + Tolerance)
                    {
                        // Fixed-size controls are not stretched. They are moved down by half the
                        // crossing lines instead, so a 10-pixel line through a label shifts it by
                        // 5.
                        if (KeepsSize(it.C)) keep += l.D; else expand += l.D;
                    }
                }
                Rectangle r = it.R;
                r.Y = top + before + keep / 2;
                r.Height = it.R.Height + expand;
                if (it.IsField) r.Height = Math.Max(r.Height, h);
                AnchorStyles anch = it.C.Anchor;
                // Controls anchored to the bottom but not the top get Move false. Fields are
                // placed regardless.
                bool movesLastField = (anch & AnchorStyles.Bottom) != 0 && (anch & AnchorStyles.Top) == 0;
                it.New = r;
                // Controls anchored only to the bottom are left where they are.
                it.Move = it.IsField || !movesLastField;
            }

            // Members of a row that ended up within 14 pixels of each other share
            // the same top.
            foreach (var cl in clusters)
            {
                // Only members 40 pixels tall or less take part. If none qualify, the value stays
                // int.MaxValue and nothing is snapped.
                int tallest = int.MaxValue;
                foreach (Item m in cl)
                    if (m.R.Height <= 40) tallest = Math.Min(tallest, m.New.Y);
                foreach (Item m in cl)
                    if (m.R.Height <= 40 && m.New.Y - tallest <= 14)
                    {
                        Rectangle r = m.New; r.Y = tallest; m.New = r;
                    }
            }
            return plan;
        }

        /// <summary>Two horizontal gaps are one line when their centres are close.</summary>
        private static void AddLine(List<Line> lines, int y, int d, int cluster)
        {
            foreach (Line l in lines)
                if (Math.Abs(l.Y - y) <= Tolerance)
                {
                    // Merged gaps take the larger height rather than the sum, so rows within
                    // Tolerance of each other grow the container only once.
                    l.D = Math.Max(l.D, d);
                    if (cluster >= 0) l.Clusters.Add(cluster);
                    return;
                }
            Line nl = new Line { Y = y, D = d };
            if (cluster >= 0) nl.Clusters.Add(cluster);
            lines.Add(nl);
        }

        // ------------------------------------------------------------ execution

        private static void Execute(Plan plan)
        {
            // Only a table plan has TableFields set, so this tells a table plan from a free-layout
            // plan.
            if (plan.TableFields != null)
            {
                TableLayoutPanel tlp = (TableLayoutPanel)plan.Container;
                foreach (var kv in plan.RowHeights)
                {
                    // RowStyles can be shorter than the row count, so absolute styles are appended
                    // until the index exists, then that entry is replaced.
                    while (tlp.RowStyles.Count <= kv.Key)
                        tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, kv.Value));
                    tlp.RowStyles[kv.Key] = new RowStyle(SizeType.Absolute, kv.Value);
                }
                // Table fields are decorated at the chosen row height. In-place fields below get
                // FieldStyler's default.
                foreach (Control f in plan.TableFields) FieldStyler.Decorate(f, plan.FieldHeight);
                foreach (Control c in plan.InPlace)
                {
                    if (IsField(c)) FieldStyler.Decorate(c);
                    else FieldStyler.Apply(c);
                }
                return;
            }
            if (plan.Pages.Count > 0)
                foreach (Item it in plan.Pages)
                    if (it.Sub != null) Execute(it.Sub);

            // Containers that Dock along the edge the lines were inserted at.
            foreach (Item it in plan.Docked)
            {
                if (it.Extra <= 0) continue;
                // Only top- and bottom-docked containers are grown here. Left, right and fill
                // docking take their size from the parent.
                if (it.C.Dock == DockStyle.Top || it.C.Dock == DockStyle.Bottom)
                    it.C.Height = it.R.Height + it.Extra;
            }

            // Free children are placed first, nested containers after.
            foreach (Item it in plan.Free)
            {
                if (it.IsField) FieldStyler.DecorateFramed(it.C, it.New, plan.FieldHeight);
                else if (it.Move) it.C.SetBounds(it.New.X, it.New.Y, it.New.Width, it.New.Height);
            }
            // Nested plans run after their containers are placed, in their own coordinates.
            foreach (Item it in plan.Free)
                if (it.Sub != null) Execute(it.Sub);
            foreach (Item it in plan.Docked)
                if (it.Sub != null) Execute(it.Sub);

            foreach (Control c in plan.InPlace)
            {
                if (IsField(c)) FieldStyler.Decorate(c);
                else FieldStyler.Apply(c);
            }
        }

        // ------------------------------------------------------------ captions

        public static readonly Color PageBack = Color.FromArgb(241, 245, 249);
        public static readonly Color Ink = Color.FromArgb(17, 24, 39);
        public static readonly Color CaptionInk = Color.FromArgb(75, 85, 99);
        public static readonly Color Muted = Color.FromArgb(100, 116, 139);
        public static readonly Color Accent = Color.FromArgb(37, 99, 235);
        public static readonly Color Hairline = Color.FromArgb(226, 232, 240);

        /// <summary>The stock grey of system controls.</summary>
        private static bool IsClassic(Color c)
        {
            // Color equality also compares whether a colour is a known or named colour. A plain
            // 240,240,240 value therefore never equals SystemColors.Control, so it is checked by
            // its components.
            return c == SystemColors.Control || c == SystemColors.ButtonFace
                || (c.A == 255 && c.R == 240 && c.G == 240 && c.B == 240);
        }

        private static bool HasInput(Control parent)
        {
            // A header band with no inputs is the title panel.
            foreach (Control child in parent.Controls)
            {
                if (IsField(child) || FieldStyler.IsDecorated(child)) return true;
                if (child.HasChildren && !IsOpaque(child) && HasInput(child)) return true;
            }
            return false;
        }

        /// <summary>
        /// A PanelHeaderFooterBody paints three backgrounds of its own, so all of
        /// them are set together with <see cref="Control.BackColor"/>.
        /// </summary>
        private static void PaintBand(ObvaVo.Windows.Forms.PanelHeaderFooterBody band, Color color)
        {
            band.HeaderBackColor = color;
            band.BodyBackColor = color;
            band.FooterBackColor = color;
            band.BackColor = color;
        }

        /// <summary>Replaces the stock grey of the form and its containers with the
        /// page colour.</summary>
        private static void StyleSurface(Form form)
        {
            if (IsClassic(form.BackColor)) form.BackColor = PageBack;
            StyleSurface(form, new Dictionary<int, Color>());
        }

        private static void StyleSurface(Control parent, Dictionary<int, Color> map)
        {
            foreach (Control child in parent.Controls)
            {
                bool stock = child is Panel || child is GroupBox || child is TabPage
                             || child is TableLayoutPanel || child is FlowLayoutPanel;
                if (IsOpaque(child) && !(child is ToolStrip)) continue;
                Color original = child.BackColor;
                Color target = Color.Empty;
                var band = child as ObvaVo.Windows.Forms.PanelHeaderFooterBody;
                if (band != null)
                {
                    // The bottom band and a header without inputs go white; other
                    // bands take the page colour.
                    bool foot = child.Dock == DockStyle.Bottom;
                    bool head = child.Dock == DockStyle.Top && !HasInput(band);
                    target = foot || head ? Color.White : PageBack;
                    PaintBand(band, target);
                }
                else if (stock)
                {
                    if (original != Color.Transparent)
                    {
                        if (IsClassic(original)) target = PageBack;
                        else if (!map.TryGetValue(original.ToArgb(), out target))
                            target = Color.Empty;
                        if (!target.IsEmpty) child.BackColor = target;
                    }
                }
                // Nested areas of the same original colour follow the same mapping.
                if (!target.IsEmpty && original != Color.Transparent && !map.ContainsKey(original.ToArgb()))
                    map[original.ToArgb()] = target;
                // Recursion continues even under controls whose colour was left unchanged.
                if (child.HasChildren) StyleSurface(child, map);
            }
        }

        /// <summary>
        /// Restyles the labels that name decorated fields. This runs after the
        /// fields have been placed, so it sees where they are.
        /// </summary>
        private static void StyleCaptions(Control parent)
        {
            List<Control> fields = new List<Control>();
            List<Label> labels = new List<Label>();
            foreach (Control c in parent.Controls)
            {
                if (FieldStyler.IsDecorated(c) && c.Dock == DockStyle.None && IsShown(c)) fields.Add(c);
                Label l = c as Label;
                if (l != null && l.Dock == DockStyle.None && IsShown(l)
                    && l.Height <= 40 && l.Text.IndexOf('\n') < 0)
                    labels.Add(l);
            }

            if (fields.Count > 0)
            {
                // A label is a caption only inside a free container. Inside a table
                // it is a cell.
                if (!(parent is TableLayoutPanel) && !(parent is FlowLayoutPanel))
                    foreach (Label l in labels)
                        Associate(l, fields);
            }

            foreach (Control c in parent.Controls)
                if (c.HasChildren && !IsOpaque(c)) StyleCaptions(c);
        }

        /// <summary>
        /// A label names the field just below it, or a field beside it on the same
        /// row; the field with the lowest score wins.
        /// </summary>
        private static void Associate(Label l, List<Control> fields)
        {
            Control best = null;
            bool sideward = false;
            double bestScore = double.MaxValue;
            Rectangle lb = l.Bounds;
            foreach (Control f in fields)
            {
                Rectangle fb = FieldStyler.FrameOf(f);

                // Above the field.
                int gap = fb.Top - lb.Bottom;
                if (gap >= -8 && gap <= 28)
                {
                    int near = Math.Abs(lb.Right - fb.Right);
                    if (lb.Right > fb.Left && lb.Left < fb.Right || near <= 40)
                    {
                        // An above-field candidate scores its gap plus 0.15 of the right-edge
                        // offset. A beside-field candidate starts at 100, so a label 10 pixels
                        // above with right edges 20 apart (score 13) beats one 5 pixels beside
                        // (score 105).
                        double score = Math.Max(gap, 0) + 0.15 * near;
                        if (score < bestScore) { bestScore = score; best = f; sideward = true; }
                    }

                }

                // Beside it on the same row.
                int cy = lb.Top + lb.Height / 2;
                if (cy >= fb.Top - 4 && cy <= fb.Bottom + 4)
                {
                    // The side gap allows 6 pixels of overlap on either edge. A label straddling
                    // the field gets int.MaxValue and is never matched beside it.
                    int side = lb.Left >= fb.Right - 6 ? lb.Left - fb.Right : (lb.Right <= fb.Left + 6 ? fb.Left - lb.Right : int.MaxValue);
                    if (side <= 70)
                    {
                        double score = 100 + side;
                        if (score < bestScore) { bestScore = score; best = f; sideward = false; }
                    }
                }
            }
            if (best == null) return;
            Rectangle nb = FieldStyler.FrameOf(best);

            l.SuspendLayout();
            l.AutoSize = false;
            l.BackColor = Color.Transparent;
            l.ForeColor = CaptionInk;
            l.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)178);
            l.AutoEllipsis = true;
            l.Padding = Padding.Empty;
            if (sideward)
            {
                // As wide as the field, or as its text if that is wider, just above it.
                int cw = Math.Max(nb.Width, TextRenderer.MeasureText(l.Text, l.Font).Width + 10);
                l.RightToLeft = RightToLeft.Yes;
                l.TextAlign = ContentAlignment.MiddleLeft;
                // The caption is right-aligned to the field frame, 22 pixels above its top and 20
                // tall. It is widened to its text plus 10 when that exceeds the field width.
                l.SetBounds(nb.Right - cw, nb.Top - 22, cw, 20);
            }
            else
            {
                l.TextAlign = l.RightToLeft == RightToLeft.Yes ? ContentAlignment.MiddleLeft : ContentAlignment.MiddleRight;
                // The caption keeps its X position and width, and is centred on the frame. A frame
                // at top 100 and 42 tall puts it at 111.
                l.SetBounds(l.Left, nb.Top + (nb.Height - 20) / 2, l.Width, 20);
            }
            l.ResumeLayout(false);
        }

        /// <summary>Styles form titles, subtitles and divider rules.</summary>
        private static void StyleHeader(Form form)
        {
            foreach (Label l in Descendants<Label>(form))
            {
                string name = l.Name ?? "";
                // A title is named lblTitr, or is a large docked label with text.
                bool subTitle = name.IndexOf("SubTitle", StringComparison.OrdinalIgnoreCase) >= 0;
                bool title = !subTitle && (name.StartsWith("lblTitr", StringComparison.OrdinalIgnoreCase)
                    || (l.Dock != DockStyle.None && l.Font.Size >= 14 && l.Height >= 30
                        && l.Text.Trim().Length > 0 && l.Image == null));
                // A thin dark divider rule becomes a hairline.
                if (l.Dock == DockStyle.Top && l.Height <= 3 && l.BackColor.GetBrightness() < 0.5f)
                { l.BackColor = Hairline; continue; }
                // The divider check runs before this one, so a thin rule is never treated as a
                // title.
                if (!title && !subTitle) continue;

                Control box = l.Parent;
                bool docked = l.Dock == DockStyle.Top || l.Dock == DockStyle.Fill;
                if (docked && box != null && box != (Control)form
                    && box.Dock == DockStyle.Top && box.Controls.Cast<Control>().All(x => x is Label))
                {
                    // A top band holding only captions turns white with them.
                    { var band = box as ObvaVo.Windows.Forms.PanelHeaderFooterBody; if (band != null) PaintBand(band, Color.White); else box.BackColor = Color.White; }
                }

                l.BackColor = docked ? Color.White : Color.Transparent;
                l.RightToLeft = RightToLeft.Yes;
                l.TextAlign = ContentAlignment.MiddleLeft;
                // The larger right padding on docked titles leaves room for the 5-pixel accent
                // stripe TitlePaint draws at the right edge.
                l.Padding = new Padding(10, 0, docked ? 22 : 12, 0);
                if (subTitle)
                {
                    l.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)178);
                    l.ForeColor = Muted;
                }
                else
                {
                    l.Font = FittingFont(l, 12.75f);
                    l.ForeColor = Ink;
                    if (docked) l.Paint += TitlePaint;
                }
            }
        }

        private static Font FittingFont(Label title, float size)
        {
            int room = Math.Max(40, title.Width - title.Padding.Horizontal);
            // Sizes step down by one point: 12.75, 11.75, 10.75 and 9.75. Below that, 9 is
            // returned even if the text still does not fit. The room never drops below 40 pixels.
            for (float f = size; f >= 9f; f--)
            {
                Font candidate = new Font("Tahoma", f, FontStyle.Bold, GraphicsUnit.Point, (byte)178);
                if (TextRenderer.MeasureText(title.Text, candidate).Width <= room) return candidate;
                candidate.Dispose();
            }
            return new Font("Tahoma", 9f, FontStyle.Bold, GraphicsUnit.Point, (byte)178);
        }

        private static void TitlePaint(object sender, PaintEventArgs e)
        {
            Control c = (Control)sender;
            using (SolidBrush b = new SolidBrush(Accent))
                e.Graphics.FillRectangle(b, c.Width - 5, 0, 5, c.Height);
            using (Pen pen = new Pen(Hairline))
                e.Graphics.DrawLine(pen, 0, c.Height - 1, c.Width, c.Height - 1);
        }

        private static IEnumerable<T> Descendants<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T t = c as T;
                if (t != null) yield return t;
                // Parents are yielded before their children. Opaque controls are not walked into.
                if (c.HasChildren && !IsOpaque(c))
                    foreach (T d in Descendants<T>(c)) yield return d;
            }
        }

        // ----------------------------------------------------- form foot and buttons

        /// <summary>Styles only the foot and its buttons.</summary>
        internal static void StyleShell(Form form)
        {
            StyleFooterAndButtons(form);
        }

        /// <summary>
        /// Styles the foot buttons and whitens the bottom bands that hold them, with
        /// a hairline along their top edge.
        /// </summary>
        private static void StyleFooterAndButtons(Form form)
        {
            HashSet<Control> bands = new HashSet<Control>();
            foreach (Button b in Descendants<Button>(form))
            {
                Control band = b;
                bool kit = b is KitButton;
                while (band.Parent != null && band.Parent != (Control)form) band = band.Parent;
                // A button placed directly on the form is its own top-level control, so it never
                // counts as being in a foot band.
                bool docked = band != (Control)b && band.Dock == DockStyle.Bottom;
                bool conventional = (b.Name ?? "").EndsWith("Jaltelin", StringComparison.OrdinalIgnoreCase);
                bool untagged = b.GetType() == typeof(Button) && b.Image == null && b.BackgroundImage == null;
                // Only buttons in a bottom band, buttons with the Jaltelin suffix, or plain
                // Button instances without images are touched.
                if (!docked && !conventional && !untagged) continue;
                if (!kit) ButtonStyler.StyleStandard(b);
                // A band is whitened only for a docked button with text. The set makes each band
                // be processed once, however many buttons it holds.
                if (docked && b.Text.Length > 0) bands.Add(band);
            }
            foreach (Control band in bands)
            {
                var body = band as ObvaVo.Windows.Forms.PanelHeaderFooterBody;
                if (body != null) PaintBand(body, Color.White); else band.BackColor = Color.White;
                WhitenFooter(band);
                FooterFit.Attach(band);
                band.Paint += FooterPaint;
            }
        }

        /// <summary>Whitens the panels inside a foot band; buttons and other controls keep their own colours.</summary>
        private static void WhitenFooter(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is Button) continue;
                if (c is Panel || c is TableLayoutPanel || c is FlowLayoutPanel)
                {
                    if (c.BackColor != Color.Transparent) c.BackColor = Color.White;
                    WhitenFooter(c);
                }
            }
        }

        private static void FooterPaint(object sender, PaintEventArgs e)
        {
            Control c = (Control)sender;
            using (Pen p = new Pen(Hairline))
                e.Graphics.DrawLine(p, 0, 0, c.Width, 0);
        }

        /// <summary>
        /// R is the original bounds and New the target bounds. Extra is the height the item's
        /// container must add, and Cluster is the row index, or -1 when not in a row.
        /// </summary>
        private sealed class Item
        {
            public Control C;
            public Rectangle R;
            public bool IsField;
            public int Extra;
            public Plan Sub;
            public Rectangle New;
            public bool Move;
            public int Cluster = -1;
        }

        /// <summary>
        /// Y is where the gap is inserted in the container's coordinates, and D its height.
        /// Clusters lists the rows whose own gap this is.
        /// </summary>
        private sealed class Line
        {
            public int Y;
            public int D;
            public List<int> Clusters = new List<int>();
        }

        /// <summary>
        /// Extra is the height this container needs beyond its current size. RowHeights maps a row
        /// index to its new absolute height.
        /// </summary>
        private sealed class Plan
        {
            public Control Container;
            public int Extra;
            public int FieldHeight;
            public Dictionary<int, int> RowHeights;
            public List<Control> TableFields;
            public List<Item> Free = new List<Item>();
            public List<Item> Docked = new List<Item>();
            public List<Item> Pages = new List<Item>();
            public List<Control> InPlace = new List<Control>();
        }
    }
}
