/*
 * Lets the user edit the customer form's layout in design mode. Rows of controls can be dragged to
 * move or resize them, snapped to neighbouring rows with guide lines, carried onto another tab or
 * container, nudged or hidden from the keyboard, and changed from a per-row context menu. DragTo
 * runs on each mouse move. It calls DragAcrossContainers first, which may switch tab or reparent
 * the row and rebase the DragState. It then builds a target rectangle from the drag's starting
 * values, passes it through SnapToSiblings, and applies it. The moves share _drag, _selected,
 * _layoutItems and _guides. The file also declares the row, drag, undo-snapshot and document-card
 * types.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace BellaVan
{
    /// <summary>
    /// فرم اطلاعات شخص با حالت طراحی برای جابجایی، تغییر اندازه و مخفی کردن کنترل‌ها و فیلدهای سفارشی.
    /// </summary>
    public partial class frmCustomer : frmJaltelin
    {
        /// <summary>رنگ عنوان منوی ردیف در حالت طراحی.</summary>
        private static readonly Color AccentColor = Color.FromArgb(37, 99, 235);
        private static readonly Color EditColor = Color.FromArgb(220, 38, 38);
        /// <summary>
        /// Text colour of each document card's title strip.
        /// </summary>
        private static readonly Color TitleColor = Color.FromArgb(17, 24, 39);
        private static readonly string[] DefaultHiddenInputNames = new string[0];

        /// <summary>متد داخلی GetState کنترل‌ها.</summary>
        private static readonly MethodInfo getState = typeof(Control)
            .GetMethod("GetState", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// اگر ماوس روی زبانهٔ دیگری برود همان زبانه باز می‌شود؛ اگر روی ظرف دیگری برود ردیف به آن منتقل می‌شود.
        /// </summary>
        private void DragAcrossContainers(DragState drag, Point screen)
        {
            // A hovered tab other than the current one wins over a container drop. Locked tabs,
            // hidden tabs and pages that IsInsideItem matches against the dragged row are skipped.
            RadPageViewPage page = TabPageAt(screen);
            if (page != null && page != radPageView1.SelectedPage && !IsLockedPage(page)
                && !_hiddenTabs.Contains(page) && !IsInsideItem(page, drag.Item))
            {
                // Guides from the old page are dropped. The method returns without moving the row,
                // so the row stays put and later move events act on the newly opened page.
                _guides.Clear();
                radPageView1.SelectedPage = page;
                return;
            }

            // Nothing happens when there is no target or the target is the current parent. While
            // sibling cards are tracked, only a page may receive the row.
            Control target = DropContainerAt(screen, drag.Item);
            if (target == null || target == drag.Item.Parent) return;
            if (drag.Siblings != null && !(target is RadPageViewPage)) return;
            // A SettingsCard only takes the row once the pointer is at least 12 pixels inside its
            // client area. Grazing a card's edge while passing does not pull the row in.
            if (target is SettingsCard
                && !Rectangle.Inflate(target.ClientRectangle, -12, -12).Contains(target.PointToClient(screen)))
                return;

            LayoutItem item = drag.Item;
            Control oldParent = item.Parent;
            // The old parent gives up mouse capture here, and the target takes it at the end.
            // Mouse messages then follow the row into its new container.
            oldParent.Capture = false;
            _guides.Clear();
            // Cards grown for the row and siblings pushed aside are put back before the row
            // leaves. The old container is then left as it was before the drag.
            RestoreGrown(drag);
            if (drag.Siblings != null)
            {
                foreach (KeyValuePair<Control, Point> sibling in drag.Siblings) sibling.Key.Location = sibling.Value;
            }

            Rectangle union = item.Union;
            int containerWidth = ContainerWidth(target);
            // The width is kept inside the target. For example, a union 500 wide in a container
            // 300 wide becomes min(500, 292) = 292, and a container 50 wide still gives at least
            // 60.
            int width = Math.Min(union.Width, Math.Max(60, containerWidth - 8));
            Point local = target.PointToClient(screen);
            // The grab offset is kept but clamped to the new width, then the whole row is clamped
            // into the container. For example, local X 250, grab 40, width 292 and container 300
            // give min(210, 8) = 8.
            int x = Math.Max(0, Math.Min(local.X - Math.Min(drag.Grab.X, width), containerWidth - width));
            int y = Math.Max(MinTop(target), local.Y - drag.Grab.Y);
            Reparent(item, target);
            // The members' current bounds are mapped from the old union onto the new rectangle.
            SetItemRect(item, CurrentBounds(item), union, new Rectangle(x, y, width, union.Height));
            // Growth records refer to the old container and were already undone, so they are
            // cleared before GrowCardsFor records fresh ones.
            drag.Grown.Clear();
            GrowCardsFor(drag, item);
            oldParent.Invalidate();

            // The drag is rebased at the crossing point. DragTo's deltas then count from the row's
            // new place and new parent coordinates, not from where the drag began.
            drag.Start = screen;
            drag.StartUnion = item.Union;
            drag.StartBounds = CurrentBounds(item);
            drag.Siblings = SiblingCards(item);
            target.Capture = true;
            target.Invalidate();
        }

        /// <summary>کوچک‌ترین فاصلهٔ تا ۶ پیکسل بین لبه‌های متحرک و لبه‌های هدف؛ اگر نباشد int.MaxValue.</summary>
        private static int NearestDelta(int[] moving, IEnumerable<int> targets)
        {
            // int.MaxValue means no match. Each delta is target minus edge, so adding it lands the
            // edge exactly on the target. Ties keep the first pair found. For example, edges {100,
            // 150, 200} and targets {103, 198} give 3 and -2, so -2 is returned.
            int best = int.MaxValue;
            foreach (int edge in moving)
            {
                foreach (int target in targets)
                {
                    int delta = target - edge;
                    if (Math.Abs(delta) <= 6 && Math.Abs(delta) < Math.Abs(best)) best = delta;
                }
            }
            return best;
        }

        /// <summary>مستطیل را به لبه‌ها و وسط ردیف‌های هم‌ظرف می‌چسباند و خطوط راهنما را می‌سازد.</summary>
        private Rectangle SnapToSiblings(DragState drag, Rectangle to)
        {
            // Guides are rebuilt on every call, so only alignments for the current rectangle are
            // drawn.
            _guides.Clear();
            // Candidates are other visible rows in the same parent; each row's visibility is
            // judged by its first member.
            List<Rectangle> others = _layoutItems
                .Where(i => i != drag.Item && i.Parent == drag.Item.Parent && !i.CodeHidden && !i.Hidden
                            && IsSelfVisible(i.Members[0]))
                .Select(i => i.Union)
                .ToList();
            // With no candidates the rectangle is returned unchanged and no guides are shown.
            if (others.Count == 0) return to;

            bool moving = drag.Edge == DragEdge.Move;
            // A move tests left, centre and right. A left or right drag tests only that edge, and
            // a bottom drag tests none horizontally.
            Func<Rectangle, int[]> horizontalEdges = r => moving ? new[] { r.Left, r.Left + r.Width / 2, r.Right }
                : drag.Edge == DragEdge.Left ? new[] { r.Left }
                : drag.Edge == DragEdge.Right ? new[] { r.Right }
                : new int[0];
            // A move tests top, middle and bottom, and a bottom drag tests only the bottom. Left
            // and right drags test nothing, so dy stays int.MaxValue.
            Func<Rectangle, int[]> verticalEdges = r => moving ? new[] { r.Top, r.Top + r.Height / 2, r.Bottom }
                : drag.Edge == DragEdge.Bottom ? new[] { r.Bottom }
                : new int[0];

            // Neighbours always offer all three lines per axis, even when only one edge of the
            // dragged rectangle moves.
            int dx = NearestDelta(horizontalEdges(to), others.SelectMany(o => new[] { o.Left, o.Left + o.Width / 2, o.Right }));
            int dy = NearestDelta(verticalEdges(to), others.SelectMany(o => new[] { o.Top, o.Top + o.Height / 2, o.Bottom }));
            if (dx != int.MaxValue)
            {
                // A left-edge snap shifts X and changes the width by the opposite amount, so the
                // right edge stays fixed. For example, X 100 and width 200 with dx -4 give X 96
                // and width 204, still ending at 300.
                if (moving) to.X += dx;
                else if (drag.Edge == DragEdge.Left) to = new Rectangle(to.X + dx, to.Y, to.Width - dx, to.Height);
                else to.Width += dx;
            }
            if (dy != int.MaxValue)
            {
                if (moving) to.Y += dy;
                else to.Height += dy;
            }

            // Guides are computed after snapping, so they sit on coordinates the row now shares
            // exactly. X coordinates produce vertical lines, hence true.
            AddGuideLines(to, others, horizontalEdges(to), true);
            AddGuideLines(to, others, verticalEdges(to), false);
            return to;
        }

        /// <summary>برای نزدیک‌ترین ردیف هم‌تراز خطوط راهنما را اضافه می‌کند.</summary>
        private void AddGuideLines(Rectangle to, List<Rectangle> others, int[] edges, bool vertical)
        {
            // start and end span the rectangle along the direction of the guide line.
            if (edges.Length == 0) return;
            int start = vertical ? to.Top : to.Left;
            int end = vertical ? to.Bottom : to.Right;
            Rectangle nearest = Rectangle.Empty;
            int bestGap = int.MaxValue;
            foreach (Rectangle other in others)
            {
                int[] otherEdges = vertical
                    ? new[] { other.Left, other.Left + other.Width / 2, other.Right }
                    : new[] { other.Top, other.Top + other.Height / 2, other.Bottom };
                // Only rows sharing an exact coordinate with one of the tested edges count.
                if (!edges.Any(e => otherEdges.Contains(e))) continue;
                int otherStart = vertical ? other.Top : other.Left;
                int otherEnd = vertical ? other.Bottom : other.Right;
                // The gap is measured along the line and is zero when the spans overlap. For
                // example, a span of 100–140 against 200–230 gives max(0, max(60, -130)) = 60.
                int gap = Math.Max(0, Math.Max(otherStart - end, start - otherEnd));
                if (gap < bestGap)
                {
                    bestGap = gap;
                    nearest = other;
                }
            }
            // No aligned row was found, so no guide is drawn.
            if (bestGap == int.MaxValue) return;

            int[] nearestEdges = vertical
                ? new[] { nearest.Left, nearest.Right, nearest.Left + nearest.Width / 2 }
                : new[] { nearest.Top, nearest.Bottom, nearest.Top + nearest.Height / 2 };
            // When several lines of the nearest row match, the centre line is dropped so that edge
            // lines are preferred.
            List<int> lines = nearestEdges.Where(p => edges.Contains(p)).Distinct().ToList();
            if (lines.Count > 1) lines.Remove(nearestEdges[2]);
            // Each guide covers both rectangles and, below, overruns by 6 pixels at each end.
            int from = Math.Min(start, vertical ? nearest.Top : nearest.Left);
            int until = Math.Max(end, vertical ? nearest.Bottom : nearest.Right);
            foreach (int line in lines)
            {
                _guides.Add(vertical
                    ? new[] { new Point(line, from - 6), new Point(line, until + 6) }
                    : new[] { new Point(from - 6, line), new Point(until + 6, line) });
            }
        }

        /// <summary>مقدار را به نزدیک‌ترین مضرب ۴ گرد می‌کند.</summary>
        private static int Snap(int value)
        {
            // Math.Round rounds halves to even. So 6 gives 1.5 → 2 → 8, 10 gives 2.5 → 2 → 8, and
            // -6 gives -8.
            return (int)Math.Round(value / 4d) * 4;
        }

        /// <summary>ردیف در حال کشیدن را با موقعیت فعلی ماوس جابجا یا اندازه می‌کند.</summary>
        private void DragTo(Point screen)
        {
            DragState drag = _drag;
            // A row whose first member has no parent cannot be placed.
            if (drag.Item.Parent == null) return;
            // Holding Shift keeps a moved row inside its current container. Locked rows never
            // change container.
            if (drag.Edge == DragEdge.Move && !drag.Item.Locked && (ModifierKeys & Keys.Shift) == 0)
                DragAcrossContainers(drag, screen);

            // The parent is read again because DragAcrossContainers may have reparented the row.
            Control parent = drag.Item.Parent;
            // Position updates are skipped while PageOf(parent) is not the selected page, for
            // example right after another tab was opened.
            if (PageOf(parent) != radPageView1.SelectedPage) return;

            // Offsets are taken from the drag's start, not from the previous event, so rounding
            // and snapping do not pile up across moves.
            int dx = screen.X - drag.Start.X;
            int dy = screen.Y - drag.Start.Y;
            Rectangle start = drag.StartUnion;
            int width = ContainerWidth(parent);
            int minTop = MinTop(parent);
            // Pages and growable cards get an effectively open bottom of 3000. Other containers
            // keep the row inside: a client height of 400, a row height of 60 and a minTop of 10
            // give a maxTop of 340.
            int maxTop = parent is RadPageViewPage || IsGrowableCard(parent)
                ? 3000
                : Math.Max(minTop, parent.ClientSize.Height - start.Height);

            Rectangle to = start;
            switch (drag.Edge)
            {
                case DragEdge.Move:
                    // For example, start X 100 with dx 13 snaps to 112, then is clamped so the
                    // right edge stays within the container.
                    to.X = Math.Max(0, Math.Min(Snap(start.X + dx), width - start.Width));
                    to.Y = Math.Max(minTop, Math.Min(Snap(start.Y + dy), maxTop));
                    break;
                case DragEdge.Left:
                    // The right edge stays fixed and at least 60 pixels of width remain.
                    int left = Math.Max(0, Math.Min(Snap(start.Left + dx), start.Right - 60));
                    to = new Rectangle(left, start.Y, start.Right - left, start.Height);
                    break;
                case DragEdge.Right:
                    // The right edge stays inside the container and at least 60 pixels from the
                    // left edge.
                    int right = Math.Min(width, Math.Max(Snap(start.Right + dx), start.Left + 60));
                    to = new Rectangle(start.X, start.Y, right - start.X, start.Height);
                    break;
                case DragEdge.Bottom:
                    // Only the bottom edge resizes height, with a floor of 40.
                    to = new Rectangle(start.X, start.Y, start.Width, Math.Max(40, Snap(start.Height + dy)));
                    break;
            }

            to = SnapToSiblings(drag, to);
            // Layout is suspended while several members move. ResumeLayout(false) then skips an
            // immediate layout pass.
            parent.SuspendLayout();
            // Members are mapped from their bounds at drag start, using the start union as the
            // reference.
            SetItemRect(drag.Item, drag.StartBounds, start, to);
            if (drag.Siblings != null)
            {
                foreach (KeyValuePair<Control, Point> sibling in drag.Siblings)
                {
                    // Siblings go back to their saved spots on every move before
                    // PushOverlappedCards pushes them again. This keeps pushes from accumulating.
                    if (sibling.Key.Location != sibling.Value) sibling.Key.Location = sibling.Value;
                }
                PushOverlappedCards(drag.Item.Members[0]);
            }
            GrowCardsFor(drag, drag.Item);
            parent.ResumeLayout(false);
            parent.Invalidate();
        }

        /// <summary>کلیدهای حالت طراحی: Esc، Ctrl+Z و Ctrl+R، جهت‌ها برای جابجایی و Delete برای مخفی کردن.</summary>
        private bool DesignKey(Keys keys)
        {
            // Modifier bits are stripped so keys are compared by key code alone.
            Keys code = keys & Keys.KeyCode;
            if (code == Keys.Escape)
            {
                SelectItem(null);
                return true;
            }
            // Ctrl+Z steps history back and Ctrl+R steps it forward, only without Shift or Alt.
            // During a drag the key is still consumed but history is untouched.
            if ((keys & Keys.Control) != 0 && (keys & (Keys.Shift | Keys.Alt)) == 0
                && (code == Keys.Z || code == Keys.R))
            {
                if (_drag == null) StepHistory(code == Keys.Z ? -1 : 1);
                return true;
            }

            LayoutItem item = _selected;
            // This reads as item == null || (Locked && !MoveWithin), so locked rows flagged
            // MoveWithin can still be nudged. Returning false leaves the key to normal handling.
            if (item == null || item.Locked && !item.MoveWithin) return false;

            // Shift nudges by 8 pixels instead of 1.
            int step = (keys & Keys.Shift) != 0 ? 8 : 1;
            int dx = 0;
            int dy = 0;
            switch (code)
            {
                case Keys.Left:
                    dx = -step;
                    break;
                case Keys.Right:
                    dx = step;
                    break;
                case Keys.Up:
                    dy = -step;
                    break;
                case Keys.Down:
                    dy = step;
                    break;
                case Keys.Delete:
                    // Delete toggles hiding. Unlike a nudge, it records no checkpoint here.
                    SetItemHidden(item, !item.Hidden);
                    return true;
                default:
                    return false;
            }

            // Every member shifts by the same offset, but clamping at zero is per member. At the
            // left or top edge, members already at 0 stay while the others still move.
            foreach (Control member in item.Members)
            {
                Rectangle rect = RectOf(member);
                SetRect(member, new Rectangle(Math.Max(0, rect.X + dx), Math.Max(0, rect.Y + dy), rect.Width, rect.Height));
            }
            GrowCardNow(item);
            item.Parent.Invalidate();
            // Each nudge becomes its own undo step.
            Checkpoint();
            return true;
        }

        /// <summary>منوی کلیک راست یک ردیف در حالت طراحی.</summary>
        private void ShowItemMenu(LayoutItem item, Point screen)
        {
            // The menu is right-to-left to match the Persian captions.
            ContextMenuStrip menu = new ContextMenuStrip { RightToLeft = RightToLeft.Yes, Font = new Font("Tahoma", 9F) };
            // The header shows the row's caption and marks custom fields.
            menu.Items.Add(new ToolStripLabel(item.Caption + (item.IsCustomField ? "  (فیلد سفارشی)" : ""))
            {
                Font = new Font("Tahoma", 9F, FontStyle.Bold),
                ForeColor = AccentColor
            });
            menu.Items.Add(new ToolStripSeparator());

            // Locked rows get only a hint line and no actions.
            if (item.Locked)
            {
                menu.Items.Add(new ToolStripLabel(LockedHint) { ForeColor = Color.FromArgb(100, 116, 139) });
            }
            else
            {
                // Each handler reads item.Hidden or item.Disabled when clicked, so the toggle uses
                // the current state even if it changed after the menu opened.
                ToolStripMenuItem hide = new ToolStripMenuItem("مخفی", null, (s, e) => SetItemHidden(item, !item.Hidden))
                {
                    Checked = item.Hidden,
                    ShortcutKeyDisplayString = "Delete"
                };
                ToolStripMenuItem disable = new ToolStripMenuItem("غیرفعال (فقط نمایش، قابل تغییر نیست)", null,
                    (s, e) => SetItemDisabled(item, !item.Disabled))
                {
                    Checked = item.Disabled
                };
                menu.Items.Add(hide);
                menu.Items.Add(disable);

                ToolStripMenuItem moveTo = new ToolStripMenuItem("انتقال به");
                // One submenu entry per container from TargetContainers. Each entry moves the row
                // there and then reselects it.
                foreach (KeyValuePair<Control, string> target in TargetContainers(item))
                {
                    Control container = target.Key;
                    moveTo.DropDownItems.Add(target.Value, null, (s, e) =>
                    {
                        MoveItemTo(item, container);
                        SelectItem(item);
                    });
                }
                // The submenu is disabled when there is no other container to move to.
                moveTo.Enabled = moveTo.DropDownItems.Count > 0;
                menu.Items.Add(moveTo);

                // MoveItemStep is called with -1 for the previous control and +1 for the next one.
                menu.Items.Add("جابجایی با کنترل قبلی", null, (s, e) => MoveItemStep(item, -1));
                menu.Items.Add("جابجایی با کنترل بعدی", null, (s, e) => MoveItemStep(item, 1));
                menu.Items.Add(new ToolStripSeparator());
                if (item.IsCustomField)
                {
                    menu.Items.Add("ویرایش فیلد...", null, (s, e) => EditCustomField(item));
                }
                menu.Items.Add("جای و اندازه پیش‌فرض", null, (s, e) => ResetItem(item));
            }

            // Disposal is posted with BeginInvoke so the menu is freed only after its Closed
            // handling finishes.
            menu.Closed += (s, e) => BeginInvoke(new Action(menu.Dispose));
            menu.Show(screen);
        }

        /// <summary>فرم ویرایش فیلد سفارشی را باز می‌کند و پس از تأیید، چیدمان را ذخیره و دوباره بار می‌کند.</summary>
        private void EditCustomField(LayoutItem item)
        {
            // The field is fetched again by FieldID from the full list. If it no longer exists,
            // nothing opens.
            if (!item.IsCustomField) return;
            ProductCustomField field = clsCustomerCustomization.AllFields()
                .FirstOrDefault(f => f.FieldID == item.Field.FieldID);
            if (field == null) return;

            // The editor is disposed whatever the result. Any result other than OK returns before
            // saving or reloading.
            using (frmProductFieldEdit editor = new frmProductFieldEdit(field, FieldTabChoices(), new CustomerFieldStore(), null))
            {
                if (editor.ShowDialog(this) != DialogResult.OK) return;
            }

            // The current layout is saved before reloading, so design edits made so far are not
            // lost by the reload.
            SaveCurrentLayout();
            ReloadCustomization();
            // In design mode, each row's state is re-applied and design painting re-hooked on its
            // parent, then an undo checkpoint is taken.
            if (_designMode)
            {
                foreach (LayoutItem layoutItem in _layoutItems)
                {
                    ApplyState(layoutItem);
                    HookDesignPaint(layoutItem.Parent);
                }
                Checkpoint();
            }
        }

        /// <summary>یک مدرک پیوست مشتری.</summary>
        private sealed class PersonDoc
        {
            /// <summary>شناسهٔ ردیف جزئیات مدرک.</summary>
            public long DetailId;
            /// <summary>شناسهٔ مدرک اصلی مشتری.</summary>
            public long MainId;
            /// <summary>شناسهٔ عنوان مدرک.</summary>
            public long TitleId;
            /// <summary>نام نمایشی عنوان مدرک.</summary>
            public string TitleName;
            /// <summary>نام فایل مدرک.</summary>
            public string FileName;
            /// <summary>محتوای فایل.</summary>
            public byte[] Data;
        }

        /// <summary>نمایش یک مدرک پیوست مشتری با پیش‌نمایش و نام مدرک.</summary>
        private sealed class PersonDocCard : Panel
        {
            /// <summary>مدرک نمایش‌داده‌شده.</summary>
            public readonly PersonDoc Doc;
            /// <summary>
            /// Owned by the card and freed in Dispose. It is null for non-images, in which case the
            /// shared file-kind icon is shown instead and is not disposed.
            /// </summary>
            private readonly Image thumbnail;

            /// <summary>
            /// یک کارت مدرک با پیش‌نمایش، نام مدرک، نام فایل و دکمهٔ حذف می‌سازد.
            /// </summary>
            public PersonDocCard(PersonDoc doc, Action<PersonDocCard> onRemove)
            {
                Doc = doc;
                // Each card has a fixed 150×176 size.
                Size = new Size(150, 176);
                Margin = new Padding(6);
                BackColor = Color.White;
                RightToLeft = RightToLeft.Yes;

                Label title = new Label
                {
                    Dock = DockStyle.Top, Height = 28,
                    Text = doc.TitleName,
                    TextAlign = ContentAlignment.MiddleCenter,
                    BackColor = Color.FromArgb(219, 234, 254),
                    ForeColor = TitleColor,
                    Font = new Font("Tahoma", 9.5F, FontStyle.Bold),
                    AutoEllipsis = true
                };

                Label file = new Label
                {
                    Dock = DockStyle.Bottom, Height = 22,
                    Text = doc.FileName,
                    TextAlign = ContentAlignment.MiddleCenter,
                    ForeColor = Color.FromArgb(100, 116, 139),
                    Font = new Font("Tahoma", 8F),
                    AutoEllipsis = true
                };

                PictureBox pictureBox = new PictureBox
                {
                    Dock = DockStyle.Fill,
                    SizeMode = PictureBoxSizeMode.Zoom,
                    Cursor = Cursors.Hand,
                    BackColor = Color.FromArgb(248, 250, 252)
                };
                // A thumbnail is used when one can be made; otherwise an icon picked from the file
                // name's kind.
                thumbnail = MakeThumbnail(doc);
                pictureBox.Image = thumbnail
                    ?? ArchiveKit.Icon(ArchiveKit.KindOfFile(doc.FileName), 64);
                // Clicking the preview hands the document's name and bytes to ArchiveKit.OpenFile.
                pictureBox.Click += (s, e) => ArchiveKit.OpenFile(Doc.FileName, Doc.Data);

                Label remove = new Label
                {
                    Text = "✕", AutoSize = false, Size = new Size(22, 22),
                    TextAlign = ContentAlignment.MiddleCenter,
                    ForeColor = Color.White,
                    BackColor = Color.FromArgb(220, 38, 38),
                    Cursor = Cursors.Hand
                };
                // The card never removes itself; the owner decides through onRemove.
                remove.Click += (s, e) => onRemove(this);

                ToolTip tip = new ToolTip();
                tip.SetToolTip(remove, "حذف این مدرک");
                tip.SetToolTip(pictureBox, "کلیک: نمایش بزرگ با برنامه پیش‌فرض ویندوز");

                // Docking is laid out from the last-added control backwards. The title and
                // file-name labels take the top and bottom first, and the fill-docked picture gets
                // the space between them.
                Controls.Add(pictureBox);
                Controls.Add(file);
                Controls.Add(title);
                Controls.Add(remove);
                // y = 34 puts the remove button just below the 28-pixel title strip. BringToFront
                // keeps it above the picture.
                remove.Location = new Point(2, 34);
                remove.BringToFront();
            }

            /// <summary>برای تصاویر یک بندانگشتی کوچک می‌سازد.</summary>
            private static Image MakeThumbnail(PersonDoc doc)
            {
                // With no bytes, or a file kind that is not a picture, null is returned and the
                // constructor falls back to an icon.
                if (doc.Data == null || !ArchiveKit.IsPicture(ArchiveKit.KindOfFile(doc.FileName).Code)) return null;
                try
                {
                    using (MemoryStream stream = new MemoryStream(doc.Data))
                    using (Image original = Image.FromStream(stream))
                    {
                        const int Limit = 240;
                        // The scale never exceeds 1, so small images are not enlarged. For
                        // example, 960×480 gives 0.25 and a 240×120 thumbnail.
                        double scale = Math.Min(1, (double)Limit / Math.Max(original.Width, original.Height));
                        // The new Bitmap is separate from the stream and the original, so both can
                        // be disposed. Math.Max(1, …) keeps very thin images from reaching zero:
                        // 2400×5 becomes 240×1.
                        return new Bitmap(original,
                            Math.Max(1, (int)(original.Width * scale)),
                            Math.Max(1, (int)(original.Height * scale)));
                    }
                }
                catch
                {
                    return null; // تصویر خراب یا فرمت ناشناخته
                }
            }

            protected override void Dispose(bool disposing)
            {
                // The thumbnail is freed only on an explicit dispose, not from a finalizer path.
                base.Dispose(disposing);
                if (disposing && thumbnail != null) thumbnail.Dispose();
            }
        }

        /// <summary>یک ردیف چیدمان: چند کنترل کوچک که یک بلوک منطقی را می‌سازند.</summary>
        public sealed class LayoutItem
        {
            public string Key;
            public string Caption;
            /// <summary>
            /// Parent, Union and CanResizeHeight all index into this array, so it must hold at
            /// least one control.
            /// </summary>
            public Control[] Members;
            /// <summary>ثابت است و همیشه نمایش داده می‌شود.</summary>
            public bool Locked;
            public bool WidthOnly;
            /// <summary>
            /// Lets a locked row still be nudged with the arrow keys.
            /// </summary>
            public bool MoveWithin;
            /// <summary>اگر مقدار دارد، همین ردیف یک فیلد سفارشی است.</summary>
            public ProductCustomField Field;
            public Control Input;
            public Control DefaultParent;
            public bool Hidden;
            public bool Disabled;
            /// <summary>
            /// Rows with this flag are left out of snapping and guide lines.
            /// </summary>
            public bool CodeHidden;

            public Control Parent
            {
                // The row's container is taken from its first member.
                get { return Members[0].Parent; }
            }

            public bool IsCustomField
            {
                get { return Field != null; }
            }

            public Rectangle Union
            {
                get
                {
                    // The bounding box of all members. For example, (0,0,100,20) and (0,24,100,30)
                    // give (0,0,100,54).
                    Rectangle union = RectOf(Members[0]);
                    for (int i = 1; i < Members.Length; i++) union = Rectangle.Union(union, RectOf(Members[i]));
                    return union;
                }
            }

            public readonly Dictionary<Control, Rectangle> DefaultBounds = new Dictionary<Control, Rectangle>();

            /// <summary>آیا ارتفاع ردیف با کشیدن لبهٔ پایین قابل تغییر است.</summary>
            public bool CanResizeHeight
            {
                get
                {
                    // The last member decides. A custom field is resizable only when its type is
                    // MultiLine.
                    Control control = Members[Members.Length - 1];
                    if (Field != null) return Field.FieldType == ProductFieldType.MultiLine;
                    TextBoxBase textBox = control as TextBoxBase;
                    if (textBox != null) return textBox.Multiline;
                    return control is SettingsCard || control is FlowLayoutPanel;
                }
            }
        }

        /// <summary>یک کنترل با محدوده و ترتیبش.</summary>
        private sealed class TabEntry
        {
            public Control Control;
            public Rectangle Rect;
            public int Order;
        }

        /// <summary>ستونی از ردیف‌ها با یک بازهٔ افقی.</summary>
        private sealed class RowColumn
        {
            public int Left;
            public int Right;
            public bool Fixed;
            public bool IsSelf;
            public readonly List<LayoutItem> Items = new List<LayoutItem>();

            public int Width
            {
                // Derived from the horizontal span; negative if Right is less than Left.
                get { return Right - Left; }
            }
        }

        /// <summary>
        /// There is no top edge, so height changes only by dragging the bottom.
        /// </summary>
        private enum DragEdge { None, Move, Left, Right, Bottom }

        private sealed class DragState
        {
            public LayoutItem Item;
            public DragEdge Edge;
            /// <summary>
            /// Screen point the current offsets are measured from; DragAcrossContainers resets it
            /// on reparenting.
            /// </summary>
            public Point Start;
            public Rectangle StartUnion;
            public Dictionary<Control, Rectangle> StartBounds;
            public Point Grab; // نقطهٔ برداشت نسبت به گوشهٔ ردیف
            /// <summary>
            /// Saved sibling locations that DragTo restores before each push.
            /// </summary>
            public Dictionary<Control, Point> Siblings;
            /// <summary>کارت‌هایی که هنگام جابجایی برای جا دادن فیلد موقتاً قد گرفته‌اند؛ جهت بازگردانی.</summary>
            public readonly Dictionary<Control, Rectangle> Grown = new Dictionary<Control, Rectangle>();
        }

        /// <summary>پیام‌های ویندوز را پیش از رسیدن به کنترل‌ها به فرم می‌دهد.</summary>
        private sealed class DesignFilter : IMessageFilter
        {
            private readonly frmCustomer _form;

            public DesignFilter(frmCustomer form)
            {
                _form = form;
            }

            /// <summary>
            /// Returning true stops Windows Forms from passing the message on, so DesignMessage
            /// decides which input the controls see.
            /// </summary>
            public bool PreFilterMessage(ref Message m)
            {
                return _form.DesignMessage(ref m);
            }
        }

        /// <summary>حالت ذخیره‌شدهٔ یک ردیف: والد، محدوده‌ها، مخفی و غیرفعال بودن.</summary>
        private sealed class ItemState
        {
            public Control Parent;
            public Dictionary<Control, Rectangle> Bounds;
            public bool Hidden;
            public bool Disabled;
        }

        /// <summary>وضعیت چیدمان همهٔ ردیف‌ها و تب‌های مخفی در یک لحظه.</summary>
        private sealed class LayoutSnapshot
        {
            /// <summary>
            /// States are keyed by row reference, so a snapshot applies only to these same
            /// LayoutItem objects.
            /// </summary>
            public readonly Dictionary<LayoutItem, ItemState> Items = new Dictionary<LayoutItem, ItemState>();
            public readonly HashSet<RadPageViewPage> HiddenTabs = new HashSet<RadPageViewPage>();
        }
    }
}
