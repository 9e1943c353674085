/*
 * Runs the form's layout design mode. Entering it re-applies item states, hooks outline painting
 * on every item parent, shows a header bar and registers an application message filter. Leaving it
 * unhooks all of these and then saves or reverts the layout. While it is active, keyboard and
 * mouse messages are hit-tested to a layout item and become selection, drags, context menus or key
 * commands; drag progress lives in _drag and alignment lines in _guides. Checkpoint records a
 * bounded history of snapshots holding each item's parent, bounds, hidden and disabled flags plus
 * the hidden tabs, and StepHistory replays them. When a dragged item overflows a card, the card
 * grows and the cards below it are pushed down.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Media;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using BellaVan.Properties;

namespace BellaVan
{
    public partial class frmCustomer : frmJaltelin
    {
        // ----- حالت چیدمان ---------------------------------------------
        private static RadPageViewPage PageOf(Control c)
        {
            // Walks up the parent chain to the nearest RadPageViewPage; returns null for a null
            // control or one that sits on no page.
            while (c != null)
            {
                if (c is RadPageViewPage p) return p;
                c = c.Parent;
            }
            return null;
        }

        private void EnterDesignMode()
        {
            // Re-entry guard, so a second call cannot register a second DesignFilter.
            if (_designMode) return;
            _designMode = true;
            _selected = null;
            UnscrollPages();
            foreach (var item in _layoutItems)
            {
                // _designMode is already true here, so ApplyState sees each item in design mode.
                ApplyState(item);
                if (item.Parent != null) HookDesignPaint(item.Parent);
            }
            ShowDesignBar();
            // The history starts over with the entry layout as snapshot 0, so undo never goes past
            // the state at entry; Checkpoint needs _designMode set, hence this order.
            ResetHistory();
            Checkpoint();
            _filter = new DesignFilter(this);
            Application.AddMessageFilter(_filter);
            InvalidateAllDesign();
        }

        private void ExitDesignMode(bool save)
        {
            if (!_designMode) return;
            // The filter is removed first so no message reaches design handling while the mode is
            // being torn down.
            RemoveDesignFilter();
            if (_drag != null) { _drag = null; }
            _selected = null;
            // Cleared before save or revert and the final ApplyState pass, so items get their
            // normal state back.
            _designMode = false;
            ResetHistory();
            // Detaches DesignPaint from every hooked parent and repaints it so the outlines
            // disappear.
            foreach (var c in _paintHooked)
            {
                c.Paint -= DesignPaint;
                c.Invalidate();
            }
            _paintHooked.Clear();
            if (pnlDesignBar != null)
            {
                pnlHeader.Controls.Remove(pnlDesignBar);
                pnlDesignBar.Dispose();
                pnlDesignBar = null;
            }
            // A failed save or revert is logged and shown as a warning, and the item states below
            // are still re-applied.
            try
            {
                if (save) SaveCurrentLayout();
                else RevertLayout();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره چیدمان فرم اشخاص");
                AppMessageBox.Show("چیدمان ذخیره نشد:\n" + ex.Message, "سفارشی‌سازی",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // Runs after saving or reverting, so states and tab order follow the final parents and
            // bounds.
            foreach (var item in _layoutItems) ApplyState(item);
            ReorderTabIndexes();
        }

        private void ResetHistory()
        {
            _history.Clear();
            // -1 means no current snapshot, so the next Checkpoint skips the duplicate comparison
            // and becomes entry 0.
            _historyAt = -1;
        }

        /// <summary>
        /// Stores the parent reference, CurrentBounds and flags for each item, and copies the
        /// hidden tabs into the snapshot's own set so later tab changes don't alter it.
        /// </summary>
        private LayoutSnapshot TakeSnapshot()
        {
            var snap = new LayoutSnapshot();
            foreach (var item in _layoutItems)
                snap.Items[item] = new ItemState
                {
                    Parent = item.Parent,
                    Bounds = CurrentBounds(item),
                    Hidden = item.Hidden,
                    Disabled = item.Disabled
                };
            foreach (var page in _hiddenTabs) snap.HiddenTabs.Add(page);
            return snap;
        }

        private static bool SameSnapshot(LayoutSnapshot a, LayoutSnapshot b)
        {
            // Snapshots match only with equal item counts, equal hidden-tab sets, and for every
            // item the same parent reference, flags and bounds entries; rectangles are compared by
            // value.
            if (a.Items.Count != b.Items.Count || !a.HiddenTabs.SetEquals(b.HiddenTabs)) return false;
            foreach (var kv in a.Items)
            {
                if (!b.Items.TryGetValue(kv.Key, out var o)) return false;
                var s = kv.Value;
                if (!ReferenceEquals(s.Parent, o.Parent) || s.Hidden != o.Hidden || s.Disabled != o.Disabled
                    || s.Bounds.Count != o.Bounds.Count) return false;
                foreach (var r in s.Bounds)
                    if (!o.Bounds.TryGetValue(r.Key, out var rb) || rb != r.Value) return false;
            }
            return true;
        }

        /// <summary>پس از هر تغییر ماندگار فراخوانی می‌شود؛ تا MaxHistory مرحله برگشت نگه می‌دارد.</summary>
        private void Checkpoint()
        {
            // _restoring keeps changes made by RestoreSnapshot from being recorded as new steps.
            if (!_designMode || _restoring) return;
            var snap = TakeSnapshot();
            // A change that leaves the layout as it was, such as a click without movement, adds no
            // step.
            if (_historyAt >= 0 && SameSnapshot(_history[_historyAt], snap)) return;
            // After an undo, a new change drops the redo tail: with 5 entries and _historyAt 2,
            // RemoveRange(3, 2) leaves 3 entries and the new snapshot becomes index 3.
            if (_historyAt < _history.Count - 1)
                _history.RemoveRange(_historyAt + 1, _history.Count - _historyAt - 1);
            _history.Add(snap);
            // Past MaxHistory the oldest entry is dropped, and the position still ends on the last
            // entry.
            if (_history.Count > MaxHistory) _history.RemoveAt(0);
            _historyAt = _history.Count - 1;
        }

        private void StepHistory(int direction)
        {
            // A target outside 0..Count-1 beeps and leaves the position unchanged; for example, at
            // index 0 with direction -1 the target is -1.
            int target = _historyAt + direction;
            if (target < 0 || target >= _history.Count)
            {
                SystemSounds.Beep.Play();
                return;
            }
            _historyAt = target;
            RestoreSnapshot(_history[target]);
        }

        private void RestoreSnapshot(LayoutSnapshot snap)
        {
            // The flag is cleared in finally, so an exception during restore cannot leave
            // Checkpoint disabled.
            _restoring = true;
            try
            {
                // The processing order is fixed by ItemDepth and materialised before the loop, so
                // reparenting inside the loop does not change the sequence.
                foreach (var item in _layoutItems.OrderBy(ItemDepth).ToList())
                {
                    // Items that are not in the snapshot are left as they are.
                    if (!snap.Items.TryGetValue(item, out var s)) continue;
                    // Moves back only to a saved parent that still exists, differs from the
                    // current one and is not inside the item itself, since that would nest the
                    // item in its own contents.
                    if (s.Parent != null && !ReferenceEquals(s.Parent, item.Parent) && !s.Parent.IsDisposed
                        && !IsInsideItem(s.Parent, item))
                        Reparent(item, s.Parent);
                    foreach (var b in s.Bounds) SetRect(b.Key, b.Value);
                    item.Hidden = s.Hidden;
                    item.Disabled = s.Disabled;
                }
                // Each built-in tab is shown or hidden by its membership in the snapshot's set.
                foreach (var page in BuiltInTabs)
                    SetTabHidden(page, snap.HiddenTabs.Contains(page));
                // A second pass, run after all moves, so ApplyState and paint hooks see the final
                // parents.
                foreach (var item in _layoutItems)
                {
                    ApplyState(item);
                    HookDesignPaint(item.Parent);
                }
                InvalidateAllDesign();
            }
            finally
            {
                _restoring = false;
            }
        }

        private void RemoveDesignFilter()
        {
            // Nulling the field makes a second call a no-op.
            if (_filter != null)
            {
                Application.RemoveMessageFilter(_filter);
                _filter = null;
            }
        }

        // ----- نوار حالت چیدمان ------------------------------------------
        private void ShowDesignBar()
        {
            // The bar covers the header minus the icon and accent areas, with a floor of 100
            // pixels.
            int barW = Math.Max(100, pnlHeader.Width - lblHeaderIcon.Width - pnlHeaderAccent.Width);
            pnlDesignBar = new Panel
            {
                Bounds = new Rectangle(0, 0, barW, pnlHeader.Height - pnlHeaderLine.Height),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                BackColor = Color.FromArgb(254, 243, 199),
                RightToLeft = RightToLeft.Yes
            };
            var btnSave = DesignBarButton("ذخیره چیدمان", AccentColor, Color.White);
            var btnCancel = DesignBarButton("انصراف", Color.White, Color.FromArgb(71, 85, 105));
            var btnCustomize = DesignBarButton("تنظیمات...", Color.White, AccentColor);
            // Save and cancel both leave design mode; only the save flag differs.
            btnSave.Click += (s, e) => ExitDesignMode(true);
            btnCancel.Click += (s, e) => ExitDesignMode(false);
            btnCustomize.Click += (s, e) => OpenCustomizeDialog();

            // Buttons go left to right from x=12 with an 8-pixel gap: a 110-wide button, then an
            // 84-wide one, then another 110-wide one give x=12, 130, 222 and end at 340, so the
            // hint starts at 344.
            int x = 12;
            foreach (var b in new[] { btnSave, btnCancel, btnCustomize })
            {
                // Centred against the full header height, not the bar's, which is shorter by
                // pnlHeaderLine's height.
                b.Location = new Point(x, (pnlHeader.Height - b.Height) / 2);
                b.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                pnlDesignBar.Controls.Add(b);
                x += b.Width + 8;
            }
            var hint = new Label
            {
                Text = "کشیدن: جابجایی؛ کشیدن لبه‌ها: تغییر اندازه.  کشیدن روی کارت یا عنوان تب دیگر: انتقال با زیرمجموعه (Shift: بماند).\n" +
                       "خط صورتی: هم‌ترازی.  راست‌کلیک: مخفی، غیرفعال، انتقال.\n" +
                       "جهت‌نما: جابجایی دقیق (Shift: هشت پیکسل).  Delete: مخفی/نمایش.  Ctrl+Z: برگشت به مرحله قبل، Ctrl+R: مرحله بعد.",
                Font = new Font("Tahoma", 8.5f),
                ForeColor = Color.FromArgb(120, 53, 15),
                TextAlign = ContentAlignment.MiddleRight,
                RightToLeft = RightToLeft.Yes,
                Bounds = new Rectangle(x + 4, 0, Math.Max(100, barW - x - 16), pnlDesignBar.Height),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };
            pnlDesignBar.Controls.Add(hint);
            pnlHeader.Controls.Add(pnlDesignBar);
            // Brings the bar to the front of the header's z-order so it covers the other header
            // contents.
            pnlDesignBar.BringToFront();
        }

        private static Button DesignBarButton(string text, Color back, Color fore)
        {
            return new Button
            {
                Text = text,
                Font = new Font("Tahoma", 9f, FontStyle.Bold),
                BackColor = back,
                ForeColor = fore,
                FlatStyle = FlatStyle.Flat,
                Size = new Size(text.Length > 8 ? 110 : 84, 34),
                Cursor = Cursors.Hand,
                TabStop = false,
                FlatAppearance = { BorderColor = back == Color.White ? Color.FromArgb(203, 213, 225) : back }
            };
        }

        // ----- خط‌کشیدن مرزها --------------------------------------------
        private void HookDesignPaint(Control parent)
        {
            // The HashSet rejects a parent that is already hooked, so DesignPaint is attached at
            // most once per control; null is ignored.
            if (parent == null || !_paintHooked.Add(parent)) return;
            parent.Paint += DesignPaint;
            parent.Invalidate();
        }

        private void InvalidateAllDesign()
        {
            foreach (var c in _paintHooked) c.Invalidate();
        }

        private void InvalidateDesign(LayoutItem item)
        {
            // The parent is hooked before repainting because after a move it may be a container
            // that has not been seen yet.
            if (_designMode && item.Parent != null)
            {
                HookDesignPaint(item.Parent);
                item.Parent.Invalidate();
            }
        }

        private void DesignPaint(object sender, PaintEventArgs e)
        {
            // Draws an outline 3 pixels outside Union for each item whose parent is the control
            // being painted, skipping CodeHidden items.
            if (!_designMode) return;
            var parent = (Control)sender;
            var g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (var item in _layoutItems)
            {
                if (!ReferenceEquals(item.Parent, parent) || item.CodeHidden) continue;
                var r = Rectangle.Inflate(item.Union, 3, 3);
                // Colour precedence: selected, then hidden, then disabled, then locked, then
                // normal.
                Color color = ReferenceEquals(item, _selected) ? AccentColor
                            : item.Hidden ? Color.FromArgb(220, 38, 38)
                            : item.Disabled ? Color.FromArgb(217, 119, 6)
                            : item.Locked ? Color.FromArgb(156, 163, 175)
                            : Color.FromArgb(96, 165, 250);
                using (var pen = new Pen(color, ReferenceEquals(item, _selected) ? 2f : 1f))
                {
                    // Only the selected outline is solid and 2 pixels wide; locked items are
                    // dotted and all others dashed.
                    if (!ReferenceEquals(item, _selected))
                        pen.DashStyle = item.Locked ? DashStyle.Dot : DashStyle.Dash;
                    // Width and height are reduced by one so the right and bottom edges fall
                    // inside r.
                    g.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
                }
                // Hidden and disabled items also get a faint fill (alpha 28) in their outline
                // colour.
                if (item.Hidden || item.Disabled)
                    using (var br = new SolidBrush(Color.FromArgb(28, color)))
                        g.FillRectangle(br, r);
            }
            // While an item is being moved inside a non-page container, the whole container is
            // tinted and outlined.
            if (_drag != null && _drag.Edge == DragEdge.Move && ReferenceEquals(_drag.Item.Parent, parent)
                && !(parent is RadPageViewPage))
            {
                var cz = parent.ClientRectangle;
                using (var br = new SolidBrush(Color.FromArgb(18, AccentColor)))
                    g.FillRectangle(br, cz);
                using (var pen = new Pen(AccentColor, 2f) { DashStyle = DashStyle.Dash })
                    g.DrawRectangle(pen, cz.X + 1, cz.Y + 1, cz.Width - 3, cz.Height - 3);
            }
            PaintGuides(g, parent);
        }

        private void PaintGuides(Graphics g, Control parent)
        {
            // Guides are drawn only on the dragged item's parent; each entry is a start and end
            // point pair.
            if (_drag == null || !ReferenceEquals(_drag.Item.Parent, parent) || _guides.Count == 0) return;
            using (var pen = new Pen(Color.FromArgb(236, 72, 153), 1f) { DashStyle = DashStyle.Dash })
                foreach (var pts in _guides)
                    g.DrawLine(pen, pts[0], pts[1]);
        }

        private void UpdateDesignMark(LayoutItem item)
        {
            // The caption is a card's title, or else the first Label or CheckBox among the
            // members; items with neither are skipped.
            var card = item.Members[0] as SettingsCard;
            var label = card == null
                ? item.Members.FirstOrDefault(c => c is Label || c is CheckBox)
                : null;
            if (card == null && label == null) return;
            // The first caption seen is cached, so repeated calls add one marker instead of
            // stacking them, e.g. "Name" hidden gives "Name" plus the hidden marker each time.
            if (!_originalCaption.TryGetValue(item, out string original))
            {
                original = card != null ? card.Title : label.Text;
                _originalCaption[item] = original;
            }
            string text = original;
            if (_designMode && item.Hidden) text += "  (مخفی)";
            else if (_designMode && item.Disabled) text += "  (غیرفعال)";
            if (card != null) card.Title = text;
            else label.Text = text;
            // The cache entry is dropped outside design mode, so the next session re-reads the
            // caption, which may have changed meanwhile.
            if (!_designMode) _originalCaption.Remove(item);
        }

        // ----- تشخیص آیتم زیر نشانگر ---------------------------------------
        private LayoutItem HitItem(Control target, Point screen)
        {
            // Climbs from the control under the cursor toward the form. At each level it gathers
            // visible items placed directly in that container whose Union grown by 6 pixels holds
            // the point, and prefers one whose exact Union holds it.
            Control c = target;
            while (c != null && !ReferenceEquals(c, this))
            {
                var p = c.PointToClient(screen);
                var candidates = _layoutItems
                    .Where(i => ReferenceEquals(i.Parent, c) && !i.CodeHidden && IsSelfVisible(i.Members[0])
                        && Rectangle.Inflate(i.Union, 6, 6).Contains(p))
                    .ToList();
                if (candidates.Count > 0)
                    return candidates.FirstOrDefault(i => i.Union.Contains(p)) ?? candidates[0];
                // With no candidate at this level, a control that is itself an item member
                // resolves to that item; reaching the form returns null.
                if (_itemOf.TryGetValue(c, out var item)) return item;
                c = c.Parent;
            }
            return null;
        }

        private DragEdge EdgeAt(LayoutItem item, Point screen)
        {
            // Locked items have no handles unless WidthOnly; && binds before ||, so a missing
            // parent also gives None.
            if (item.Locked && !item.WidthOnly || item.Parent == null) return DragEdge.None;
            var r = item.Parent.RectangleToScreen(item.Union);
            // Screen X within 6 pixels of an edge picks it, with Left checked first: if Union
            // spans screen x 200 to 400, x=205 gives Left and x=396 gives Right.
            if (Math.Abs(screen.X - r.Left) <= 6) return DragEdge.Left;
            if (Math.Abs(screen.X - r.Right) <= 6) return DragEdge.Right;
            // The bottom handle exists only for items that can change height.
            if (item.CanResizeHeight && Math.Abs(screen.Y - r.Bottom) <= 6) return DragEdge.Bottom;
            // Away from the handles, only unlocked items or MoveWithin items can be moved; a
            // locked WidthOnly item gives None.
            return (!item.Locked || item.MoveWithin) ? DragEdge.Move : DragEdge.None;
        }

        private static Cursor CursorFor(DragEdge edge)
        {
            switch (edge)
            {
                case DragEdge.Left:
                case DragEdge.Right: return Cursors.SizeWE;
                case DragEdge.Bottom: return Cursors.SizeNS;
                case DragEdge.Move: return Cursors.SizeAll;
                default: return Cursors.Default;
            }
        }

        // ----- رویدادهای ماوس/صفحه‌کلید حالت چیدمان -----------------------
        private bool DesignMessage(ref Message m)
        {
            // Returns true to consume a message and false to let it reach its control normally.
            if (!_designMode || IsDisposed) return false;
            // During a drag, mouse moves and the left-button release are handled here whatever
            // control lies under the cursor.
            if (_drag != null)
            {
                switch (m.Msg)
                {
                    case WM_MOUSEMOVE:
                        // گاهی WM_LBUTTONUP جایی تحویل نمی‌شود؛ از روی رها بودن واقعی دکمه فهمیده می‌شود
                        if ((Control.MouseButtons & MouseButtons.Left) == 0) EndDrag();
                        else
                        {
                            Cursor.Current = CursorFor(_drag.Edge);
                            DragTo(Cursor.Position);
                        }
                        return true;
                    case 0x0202: // WM_LBUTTONUP
                        EndDrag();
                        return true;
                }
            }
            // Besides key-downs, only messages in the WM_MOUSEMOVE..WM_RBUTTONDBLCLK range are
            // considered, and only those for controls on this form.
            if (m.Msg != WM_KEYDOWN && (m.Msg < WM_MOUSEMOVE || m.Msg > WM_RBUTTONDBLCLK)) return false;
            var target = Control.FromChildHandle(m.HWnd);
            if (target == null || target.FindForm() != this) return false;
            if (m.Msg == WM_KEYDOWN)
                return DesignKey((Keys)(int)(long)m.WParam | Control.ModifierKeys);
            var screen = Cursor.Position;
            var item = HitItem(target, screen);
            if (item == null) return false;   // بقیه ماوس‌ها سر جای خودشان برسند
            switch (m.Msg)
            {
                case WM_MOUSEMOVE:
                    Cursor.Current = CursorFor(EdgeAt(item, screen));
                    return true;
                case 0x0201: // WM_LBUTTONDOWN
                    SelectItem(item);
                    // Unlocked items always start a drag; a locked WidthOnly item starts one only
                    // on a handle; any other locked item gets the hint.
                    if (!item.Locked) BeginDrag(item, screen);
                    else if (item.WidthOnly && EdgeAt(item, screen) != DragEdge.None) BeginDrag(item, screen);
                    else ShowLockedHint(screen);
                    return true;
                case 0x0203: // WM_LBUTTONDBLCLK
                    // Editing is posted with BeginInvoke so it runs after the message filter
                    // returns.
                    if (item.IsCustomField) BeginInvoke((Action)(() => EditCustomField(item)));
                    return true;
                case 0x0204: // WM_RBUTTONDOWN
                    SelectItem(item);
                    return true;
                case 0x0205: // WM_RBUTTONUP
                    BeginInvoke((Action)(() => ShowItemMenu(item, screen)));
                    return true;
                default:
                    // Other mouse messages over an item are swallowed, so the underlying controls
                    // don't react in design mode.
                    return true;
            }
        }

        private void ShowLockedHint(Point screen)
        {
            // One tooltip is created lazily and reused; it shows 18 pixels below the cursor for
            // 2.5 seconds.
            if (_lockedTip == null) _lockedTip = new System.Windows.Forms.ToolTip { IsBalloon = false };
            var p = PointToClient(screen);
            _lockedTip.Show(LockedHint, this, p.X, p.Y + 18, 2500);
        }

        private void SelectItem(LayoutItem item)
        {
            var previous = _selected;
            _selected = item;
            // Both the old and new parents repaint, erasing the previous selection outline and
            // drawing the new one.
            if (previous != null && previous.Parent != null) previous.Parent.Invalidate();
            if (item != null && item.Parent != null) item.Parent.Invalidate();
        }

        private void BeginDrag(LayoutItem item, Point screen)
        {
            // A press off every handle starts no drag.
            var edge = EdgeAt(item, screen);
            if (edge == DragEdge.None) return;
            // Grab is the cursor's offset from the item's top-left: an item at screen (300,200)
            // clicked at (315,210) gives (15,10).
            var itemOrigin = item.Parent.PointToScreen(item.Union.Location);
            _drag = new DragState
            {
                Item = item,
                Edge = edge,
                Start = screen,
                StartUnion = item.Union,
                StartBounds = CurrentBounds(item),
                Grab = new Point(screen.X - itemOrigin.X, screen.Y - itemOrigin.Y),
                Siblings = SiblingCards(item)
            };
            // Capturing the mouse on the parent keeps mouse messages coming while the cursor
            // leaves it.
            item.Parent.Capture = true;
        }

        /// <summary>مکان هر کارت دیگر در این ظرف.</summary>
        private static Dictionary<Control, Point> SiblingCards(LayoutItem item)
        {
            // Null unless the first member is a card with a parent; docked cards and the dragged
            // card are left out.
            var card = item.Members[0] as SettingsCard;
            if (card == null || card.Parent == null) return null;
            return card.Parent.Controls.OfType<SettingsCard>()
                .Where(c => !ReferenceEquals(c, card) && c.Dock == DockStyle.None)
                .ToDictionary(c => (Control)c, c => c.Location);
        }

        /// <summary>هر کارت پایین‌تر که با همسایه‌ای قبلی هم‌پوشانی پیدا کرده به زیر آن هل داده می‌شود.</summary>
        private static void PushOverlappedCards(Control anchor)
        {
            // Visits undocked sibling cards from top to bottom; a card that intersects any
            // rectangle already placed is moved to 10 pixels below it.
            if (anchor.Parent == null) return;
            var placed = new List<Rectangle> { anchor.Bounds };
            foreach (var card in anchor.Parent.Controls.OfType<SettingsCard>()
                .Where(c => !ReferenceEquals(c, anchor) && c.Dock == DockStyle.None)
                .OrderBy(c => c.Top).ToList())
            {
                var r = card.Bounds;
                bool moved = true;
                // Repeats until no overlap is left, because moving below one rectangle can land on
                // another: an anchor spanning Y 0 to 200 sends a card at top 150 to 210.
                while (moved)
                {
                    moved = false;
                    foreach (var p in placed)
                        if (p.IntersectsWith(r))
                        {
                            r.Y = p.Bottom + 10;
                            moved = true;
                        }
                }
                // Only Top changes; the card's left and size stay the same.
                if (r.Y != card.Top) card.Top = r.Y;
                placed.Add(r);
            }
        }

        private void EndDrag()
        {
            var d = _drag;
            // _drag is cleared before anything else, so a second release message finds no drag and
            // returns at once.
            _drag = null;
            _guides.Clear();
            if (d == null || d.Item.Parent == null) return;
            var canvas = d.Item.Parent;
            canvas.Capture = false;
            canvas.Invalidate();
            var page = PageOf(canvas);
            // Switches to the page holding the drop container, so the dropped item is in view.
            if (page != null && !ReferenceEquals(radPageView1.SelectedPage, page))
                radPageView1.SelectedPage = page;
            page?.Invalidate();
            // Records the result; a drag that changed nothing adds no step, because Checkpoint
            // ignores identical snapshots.
            Checkpoint();
        }

        private static int MinTop(Control parent)
        {
            return parent is SettingsCard ? 36 : 0;
        }

        private bool IsGrowableCard(Control c)
        {
            // A card can grow only if it belongs to an item that is unlocked or WidthOnly.
            return c is SettingsCard && _itemOf.TryGetValue(c, out var owner) && (!owner.Locked || owner.WidthOnly);
        }

        /// <summary>ابعاد کارت‌هایی که هنگام جابجایی جا خالی کرده‌اند به قبل از جابجایی بازگردانده می‌شود.</summary>
        private static void RestoreGrown(DragState d)
        {
            // Puts every card recorded in Grown back to its bounds from before the drag step, then
            // empties the record.
            foreach (var kv in d.Grown)
                if (kv.Key.Bounds != kv.Value) kv.Key.Bounds = kv.Value;
            d.Grown.Clear();
        }

        /// <summary>
        /// اگر آیتم از پایین کارت مقصد بیرون بزند، کارت مقصد تا زیرش قد می‌کشد
        /// و کارت‌های هم‌پوشان به پایین رانده می‌شوند.
        /// </summary>
        private void GrowCardsFor(DragState d, LayoutItem item)
        {
            // The previous step's growth is undone first, so moving the item back up shrinks the
            // card again.
            RestoreGrown(d);
            var canvas = item.Parent;
            // Skipped when the container is not a growable card or is one of the item's own
            // members.
            if (!IsGrowableCard(canvas) || item.Members.Contains(canvas)) return;
            // Needs 10 pixels below the item: with client height 200 and item bottom 230, needed
            // is 240 and the card grows by 40.
            int needed = item.Union.Bottom + 10;
            if (needed <= canvas.ClientSize.Height) return;
            // All undocked cards in the container, including the growing one, are recorded before
            // anything moves, so RestoreGrown can undo the pushes too.
            foreach (var c in canvas.Parent.Controls.OfType<SettingsCard>().Where(c => c.Dock == DockStyle.None))
                d.Grown[c] = c.Bounds;
            canvas.Height += needed - canvas.ClientSize.Height;
            PushOverlappedCards(canvas);
            canvas.Parent.Invalidate();
        }

        private void GrowCardNow(LayoutItem item)
        {
            // Same growth as GrowCardsFor, but nothing is recorded in Grown, so the change is
            // never rolled back.
            var canvas = item.Parent;
            if (!IsGrowableCard(canvas) || item.Members.Contains(canvas)) return;
            int needed = item.Union.Bottom + 10;
            if (needed <= canvas.ClientSize.Height) return;
            canvas.Height += needed - canvas.ClientSize.Height;
            PushOverlappedCards(canvas);
            canvas.Parent.Invalidate();
        }

        private int ContainerWidth(Control parent)
        {
            // For pages, the width is the larger of the page's client width and radPageViewPage1's
            // width.
            return (parent is RadPageViewPage page)
                ? Math.Max(parent.ClientSize.Width, radPageViewPage1.Width)
                : parent.ClientSize.Width;
        }

        private Control DropContainerAt(Point screen, LayoutItem item)
        {
            // Drops go only onto the selected tab, and only when it is unlocked, visible and under
            // the cursor.
            var page = radPageView1.SelectedPage;
            if (page == null || IsLockedPage(page) || !page.Visible
                || !page.ClientRectangle.Contains(page.PointToClient(screen)))
                return null;
            var parent = (Control)page;
            var container = (Control)page;
            // Descends through the first child at the point, skipping the item's own members; the
            // deepest drop container passed on the way becomes the target.
            while (true)
            {
                var p = container.PointToClient(screen);
                Control hit = null;
                foreach (Control c in container.Controls)
                    if (c.Visible && !item.Members.Contains(c) && c.Bounds.Contains(p)) { hit = c; break; }
                if (hit == null) break;
                if (IsDropContainer(hit)) parent = hit;
                container = hit;
            }
            // A container inside the dragged item itself is rejected.
            return IsInsideItem(parent, item) ? null : parent;
        }

        private bool IsDropContainer(Control c)
        {
            // Unnamed controls and LoginFields never accept drops.
            if (string.IsNullOrEmpty(c.Name) || c is LoginField) return false;
            // Only pages, cards, or the default parent of some item qualify.
            if (!(c is RadPageViewPage) && !(c is SettingsCard)
                && !_layoutItems.Any(i => ReferenceEquals(i.DefaultParent, c))) return false;
            // Rejected when the control or any ancestor belongs to a hidden item or an item with
            // more than one member.
            for (var a = c; a != null && !ReferenceEquals(a, this); a = a.Parent)
                if (_itemOf.TryGetValue(a, out var owner) && (owner.Hidden || owner.Members.Length > 1)) return false;
            // The name must be unique across the form's control tree.
            return Controls.Find(c.Name, true).Length == 1;
        }

        private RadPageViewPage TabPageAt(Point screen)
        {
            // Hit-tests the tab strip's element tree and climbs to the nearest tab item; returns
            // its page, or null outside the control or off the tab headers.
            var p = radPageView1.PointToClient(screen);
            if (!radPageView1.ClientRectangle.Contains(p)) return null;
            RadElement e = radPageView1.ElementTree.GetElementAtPoint(p);
            while (e != null)
            {
                if (e is RadPageViewItem item) return item.Page;
                e = e.Parent;
            }
            return null;
        }
    }
}
