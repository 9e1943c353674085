using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace BellaVan
{
    /// <summary>
    /// Extensibility framework for the customer form.
    ///   - Every registered control can be moved, resized, hidden or disabled,
    ///     and that layout is remembered between sessions.
    ///   - Custom fields are created from the same settings window.
    /// Built-in features keep their code-assigned position unless the user has
    /// overridden it, so shipping a new built-in field can never wreck an
    /// existing layout.
    /// </summary>
    public partial class frmCustomer
    {
        #region layout registry

        // ─── LAYOUT REGISTRY ────────────────────────────────────
        //
        //  Every control a customer can have is registered ONCE, under a
        //  stable key, together with its code-assigned position, so the
        //  design mode only ever applies *overrides* on top of what the
        //  developer laid out.
        //
        //  This is what keeps a new build from destroying an existing
        //  layout: built-in features simply have no override until the
        //  user changes one.
        //
        //  KEYS ARE PERMANENT
        //      Once a key has been saved into LayoutConfig it must never be
        //      renamed, otherwise the user's saved layout stops applying to
        //      that control after an update.
        //      Built-in card    → "card:" + card.Name
        //      Built-in control → member.Name   (must already be unique)
        //      Custom field     → ProductCustomField.ItemKey
        //      Built-in tab     → "tab:" + page.Name

        private void RegisterCard(SettingsCard card)
        {
            // The identity card is locked but width-only, so only its width is restored.
            Register("card:" + card.Name, card.Title.Length > 0 ? card.Title : card.Name,
                     locked: card == cardIdentity, members: new Control[] { card }).WidthOnly = card == cardIdentity;

            // ── each input of the card becomes ONE item with its label ──
            // Label + box belong together: dragging a field drags its text
            // too.
            var rowCtrls = card.Controls.Cast<Control>().Where(c => !IsDecoration(c)).ToList();
            // Labels taller than 24 px are never taken as captions. They end up registered on
            // their own by the last loop.
            var labels = rowCtrls.OfType<Label>().Where(l => l.Height <= 24).ToList();
            var usedLabels = new HashSet<Label>();
            var placed = new HashSet<Control>();

            // Boxes are taken top to bottom and right to left. Because each label is used once,
            // when two boxes compete for a label the earlier box in this order wins.
            foreach (Control box in rowCtrls.Where(c => !(c is Label))
                                .OrderBy(c => RectOf(c).Top).ThenByDescending(c => RectOf(c).Right))
            {
                Rectangle r = RectOf(box);
                Label cap = null;
                int overlap = 0;
                foreach (Label l in labels)
                {
                    if (usedLabels.Contains(l)) continue;
                    // A caption must end within 8 px of the box's top edge, above or below it.
                    if (Math.Abs(r.Top - l.Bottom) > 8) continue;
                    // This is the horizontal overlap, and it is zero or negative when the two do
                    // not overlap. Example: box 100–300 and label 250–400 give 50. The label with
                    // the largest positive overlap wins.
                    int o = Math.Min(r.Right, l.Right) - Math.Max(r.Left, l.Left);
                    if (o > overlap) { overlap = o; cap = l; }
                }

                // The customer code and name boxes are never moved, hidden or disabled through the
                // layout.
                bool locked = box == txtCustomerCod || box == txtCustomerName;
                LayoutItem li;
                if (cap != null)
                {
                    usedLabels.Add(cap);
                    placed.Add(cap);
                    li = Register(box.Name, CleanCaption(cap.Text), locked, cap, box);
                }
                else
                {
                    li = Register(box.Name, CaptionOfSingle(box), locked, box);
                }
                li.WidthOnly = box == txtCustomerName;
                li.MoveWithin = box == txtCustomerName;
                placed.Add(box);
            }

            // labels that caption no input
            foreach (Label l in rowCtrls.OfType<Label>().Where(x => !placed.Contains(x)))
            {
                Register(l.Name, CleanCaption(l.Text), locked: false, members: new Control[] { l });
            }
        }

        private static string CaptionOfSingle(Control c)
        {
            if (c is CheckBox || c is Button || c is Label)
            {
                if (c.Text.Trim().Length > 0) return CleanCaption(c.Text);
            }
            // For a wrapper such as a field box, the first child label with text is used.
            foreach (Control sc in c.Controls)
                if (sc is Label && sc.Text.Trim().Length > 0) return CleanCaption(sc.Text);
            return c.Name;
        }

        private static string CleanCaption(string text)
        {
            // This removes the required marker and colon added to captions. Example: "Phone * :"
            // becomes "Phone". A null caption gives "".
            return (text ?? "").Replace(":", "").Replace("*", "").Trim();
        }

        private LayoutItem Register(string key, string caption, bool locked, params Control[] members)
        {
            // a key that is already taken gets the first member's name
            // appended — the first one keeps the plain key
            if (_layoutItems.Any(i => i.Key == key)) key = key + "#" + members[0].Name;

            var li = new LayoutItem
            {
                Key = key,
                Caption = string.IsNullOrEmpty(caption) ? members[members.Length - 1].Name : caption,
                Locked = locked,
                Members = members,
                DefaultParent = members[0].Parent
            };
            _layoutItems.Add(li);
            foreach (Control c in members)
            {
                // A control belongs to exactly one item; a later registration overwrites the
                // mapping.
                _itemOf[c] = li;
                // Only the first registration records the tab index, so a rebuild keeps the
                // code-assigned value.
                if (!_defaultTabIndex.ContainsKey(c)) _defaultTabIndex[c] = c.TabIndex;
            }

            // created after the saved layout has been applied (this is how a
            // new custom field gets its free space) → capture what is on
            // screen NOW as its default, so "restore defaults" does not snap
            // it back to where the newcomer was built
            if (_customizationLoaded) CaptureDefaults(li);
            return li;
        }

        private static void CaptureDefaults(LayoutItem item)
        {
            item.DefaultParent = item.Members[0].Parent;
            item.DefaultBounds.Clear();
            foreach (Control m in item.Members) item.DefaultBounds[m] = RectOf(m);
        }

        private void CreateCustomizeButton()
        {
            mnuCustomize = clsCustomizeButton.NewMenu();
            clsCustomizeButton.AddItem(mnuCustomize, "چیدمان با ماوس (جابجایی، تغییر اندازه، مخفی کردن)",
                                       "\uE7C9", EnterDesignMode, false);
            clsCustomizeButton.AddItem(mnuCustomize, "تنظیم کنترل‌ها، فیلدها و تب‌ها...",
                                       "\uE713", OpenCustomizeDialog, false);
            mnuCustomize.Items.Add(new ToolStripSeparator());
            clsCustomizeButton.AddItem(mnuCustomize, "بازگشت به چیدمان پیش‌فرض",
                                       "\uE777", ResetWholeLayout, true);

            btnCustomize = clsCustomizeButton.AddToHeader(pnlHeader, mnuCustomize,
                "نمایش/مخفی کردن و چیدمان کنترل‌ها، ساخت تب و فیلد جدید");
        }

        /// <summary>Create RadPageViewPages and fields from the saved definitions.</summary>
        private void BuildCustomControls()
        {
            // Tabs are built before fields, so a field's TabKey can resolve to a custom page.
            foreach (ProductCustomTab t in clsCustomerCustomization.Tabs())
            {
                var page = new RadPageViewPage
                {
                    Name = t.PageName,
                    Text = t.Caption,
                    BackColor = radPageViewPage1.BackColor,
                    Font = radPageViewPage1.Font,
                    ItemSize = radPageViewPage1.ItemSize
                };
                radPageView1.Pages.Add(page);
                page.Size = radPageViewPage1.Size;
                AttachScroller(page);
                _customPages.Add(page);
            }

            // Inactive fields get no controls and no layout item.
            foreach (ProductCustomField f in clsCustomerCustomization.AllFields().Where(x => x.IsActive))
                AddCustomFieldControls(f);
        }

        private void AddCustomFieldControls(ProductCustomField field)
        {
            // A field whose tab no longer exists falls back to the first page.
            Control host = FindContainer(field.TabKey) ?? radPageViewPage1;

            int boxHeight = field.FieldType == ProductFieldType.MultiLine ? 84 : 42;

            var lbl = new ObvaVo.Windows.Forms.Label
            {
                Name = "cfLbl_" + field.FieldID,
                Text = field.Caption + (field.Required ? " *" : "") + " :",
                BackColor = Color.Transparent,
                Font = new Font("Tahoma", 9F),
                ForeColor = Color.FromArgb(75, 85, 99),
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft,
                AutoSize = false,
                Anchor = AnchorStyles.Top | AnchorStyles.Right
            };

            var box = new LoginField
            {
                Name = "cfFld_" + field.FieldID,
                Padding = new Padding(12, 0, 12, 0),
                Anchor = AnchorStyles.Top | AnchorStyles.Right
            };
            Control input = frmProduct.CreateInput(field, boxHeight);
            box.Controls.Add(input);
            input.SizeChanged += (s, e) => box.PerformLayout();

            const int boxWidth = CustomFieldWidth;
            // Label 20 px plus a 2 px gap. Example: 22 + 42 = 64, or 106 for multi-line.
            Size used = new Size(boxWidth, 22 + boxHeight);

            // Nothing is ignored, because the new controls are not registered yet.
            Point p = FindFreeSpot(host, used, null);
            lbl.Bounds = new Rectangle(p.X, p.Y, boxWidth, 20);
            box.Bounds = new Rectangle(p.X, p.Y + 22, boxWidth, boxHeight);
            host.Controls.Add(lbl);
            host.Controls.Add(box);
            lbl.BringToFront();
            box.BringToFront();

            // Registration happens after placement, so once loaded, the free spot becomes this
            // field's default.
            LayoutItem li = Register(field.ItemKey, field.Caption, locked: false, members: new Control[] { lbl, box });
            li.Field = field;
            li.Input = input;
        }

        /// <summary>The control's own visibility flag. (.Visible would also return false while a parent is hidden.)</summary>
        private static bool IsSelfVisible(Control c)
        {
            try
            {
                // If the reflection call throws, Visible is used instead, and it also reports false
                // under a hidden parent; under Mono, which lacks it, clsDocActions reads the own flag.
                if (getState != null) return (bool)getState.Invoke(c, new object[] { 2 /* Visible */ });
            }
            catch (Exception) { }
            return getState == null ? clsDocActions.OwnVisible(c) : c.Visible;
        }

        private Point FindFreeSpot(Control container, Size size, LayoutItem ignore)
        {
            // Every page is measured by the first page's width, never less than 400 px.
            int right = container is RadPageViewPage
                ? Math.Max(radPageViewPage1.Width, 400)
                : container.ClientSize.Width;
            // The top 44 px of a card are kept free of placed fields.
            int top = container is SettingsCard ? 44 : 10;

            var used = new List<Rectangle>();
            foreach (Control c in container.Controls)
            {
                // Docked and self-hidden controls take up no room.
                if (c.Dock != DockStyle.None || !IsSelfVisible(c)) continue;
                if (ignore != null && ignore.Members.Contains(c)) continue;
                used.Add(RectOf(c));
            }

            var columns = new List<int>();
            // Columns are laid out from the right edge leftwards. Example: right 400 and width 180
            // give columns at 210 and 18; the next one, −174, is below 10.
            for (int x = right - 10 - size.Width; x >= 10; x -= size.Width + 12) columns.Add(x);
            // An item wider than the room gets a single column at x 0.
            if (columns.Count == 0) columns.Add(0);

            // Rows are tried every 6 px down to 4000, each row right to left. The first spot whose
            // 4 px margin touches no used rectangle wins.
            for (int y = top; y < 4000; y += 6)
            {
                foreach (int x in columns)
                {
                    var r = new Rectangle(x, y, size.Width, size.Height);
                    var padded = Rectangle.Inflate(r, 4, 4);
                    bool free = !used.Any(t => t.IntersectsWith(padded));
                    if (free) return r.Location;
                }
            }
            // If nothing is free, the spot is the top of the first column, even though it may
            // overlap.
            return new Point(columns[0], top);
        }

        /// <summary>
        /// Remove every custom field / tab from the form (also used when the
        /// personalization list is modified live).
        /// </summary>
        private void RemoveCustomControls()
        {
            // A copy is taken because items are removed from the list inside the loop.
            foreach (LayoutItem li in _layoutItems.Where(i => i.IsCustomField).ToList())
            {
                _layoutItems.Remove(li);
                _originalCaption.Remove(li);
                // The selection is cleared so it never points at disposed controls.
                if (_selected == li) _selected = null;
                foreach (Control c in li.Members)
                {
                    _itemOf.Remove(c);
                    if (c.Parent != null) c.Parent.Controls.Remove(c);
                    c.Dispose();
                }
            }
            foreach (RadPageViewPage p in _customPages)
            {
                // The first page is selected before a selected page is removed.
                if (radPageView1.SelectedPage == p) radPageView1.SelectedPage = radPageViewPage1;
                radPageView1.Pages.Remove(p);
                p.Dispose();
            }
            _customPages.Clear();
        }

        /// <summary>Re-reads the definitions and rebuilds the custom parts of the form.</summary>
        internal void ReloadCustomization()
        {
            // Values are read before the inputs are destroyed and written back after the rebuild.
            // This runs even when the rebuild failed, so typed values survive a reload.
            var values = CollectCustomValues();
            ResetHistory();
            try
            {
                // a page that was scrolled when it was rebuilt would no longer be at
                // the position the user saved for this controls
                UnscrollPages();

                // Built-in items go back to their default parents before the custom pages are
                // removed, because disposing a page also disposes any built-in control the user
                // had moved onto it.
                RestoreDefaults();
                RemoveCustomControls();
                BuildCustomControls();

                _savedLayout = clsCustomerCustomization.Layout(clsCustomerCustomization.Profile);
                ApplySavedLayout();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "بارگذاری فیلدهای سفارشی اشخاص");
                AppMessageBox.Show("بارگذاری فیلدهای سفارشی با خطا روبرو شد:\n" + ex.Message,
                    "سفارشی‌سازی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            foreach (LayoutItem li in CustomFieldItems())
                WriteInput(li, values.TryGetValue(li.Field.FieldID, out string v) ? v : frmProduct.DefaultValueOf(li.Field));
        }

        /// <summary>The tab/card a field should live in — null if it no longer exists.</summary>
        private Control FindContainer(string name)
        {
            // An empty name, or the form's own name, gives null so the caller's fallback applies.
            // The first match anywhere in the form is used.
            if (string.IsNullOrEmpty(name) || name == Name) return null;
            Control[] f = Controls.Find(name, true);
            return f.Length > 0 ? f[0] : null;
        }

        /// <summary>How many of the registered containers enclose this item.</summary>
        private int ItemDepth(LayoutItem item)
        {
            int d = 0;
            for (Control c = item.Members[0].Parent; c != null && c != this; c = c.Parent)
                if (_itemOf.ContainsKey(c)) d++;
            return d;
        }

        private static bool IsInsideItem(Control container, LayoutItem item)
        {
            for (Control c = container; c != null; c = c.Parent)
                if (item.Members.Contains(c)) return true;
            return false;
        }

        private Control SavedParent(LayoutItem item)
        {
            // Locked items ignore any saved container. A saved container that lies inside the item
            // itself is refused, because moving a card into its own content would form a cycle.
            if (!item.Locked && _savedLayout.TryGetValue(item.Key, out ProductLayoutItem s))
            {
                Control c = FindContainer(s.ContainerName);
                if (c != null && !IsInsideItem(c, item)) return c;
            }
            return item.Parent;
        }

        /// <summary>How many registered containers will enclose this item after the saved layout is applied.</summary>
        private int SavedDepth(LayoutItem item, int guard)
        {
            // This walks up from the container the item will end up in. At the first registered
            // ancestor, it adds that ancestor's own saved depth. The guard stops the recursion
            // after nine levels and returns 1, so cards saved into each other cannot loop forever.
            // Example: a field saved into a card that stays on a page gives depth 1.
            for (Control c = SavedParent(item); c != null && c != this; c = c.Parent)
                if (_itemOf.TryGetValue(c, out LayoutItem o) && o != item)
                    return guard > 8 ? 1 : SavedDepth(o, guard + 1) + 1;
            return 0;
        }

        /// <summary>
        /// Applies the saved layout on top of the code-assigned one:
        ///   - items are handled outermost container first, so a container is
        ///     in place before anything is moved into it,
        ///   - new custom fields with no saved position are placed in free room.
        /// </summary>
        private void ApplySavedLayout()
        {
            foreach (LayoutItem li in _layoutItems.OrderBy(i => SavedDepth(i, 0)).ToList())
            {
                // captured BEFORE the saved state is applied
                li.CodeHidden = !IsSelfVisible(li.Members[0]) && !IsDefaultHidden(li);

                // Locked items are skipped unless they are width-only.
                if (li.Locked && !li.WidthOnly) continue;

                if (!_savedLayout.TryGetValue(li.Key, out ProductLayoutItem saved))
                {
                    // Without a saved entry, an item that is hidden by default starts hidden.
                    if (IsDefaultHidden(li)) li.Hidden = true;
                    continue;
                }

                // width-only items keep their place — only their width comes back
                if (li.WidthOnly) { ApplyBounds(li, saved.Bounds); continue; }

                // the customer type and possession boxes are left where the
                // code put them when they were saved into the identity or contact card
                if (li.Members.Any(m => m.Name == "cmbCustomerType" || m.Name == "flowPossetion") &&
                    (saved.ContainerName == "cardIdentity" || saved.ContainerName == "cardContact"))
                    continue;

                Control target = FindContainer(saved.ContainerName);
                if (target != null && target != li.Parent && !IsInsideItem(target, li))
                    Reparent(li, target);

                // Bounds are applied after reparenting, so the saved numbers are relative to the
                // new container.
                ApplyBounds(li, saved.Bounds);
                li.Hidden = saved.Hidden;
                li.Disabled = saved.Disabled;
            }

            // custom fields that were created after the last save land in free room
            foreach (LayoutItem li in _layoutItems.Where(i => i.IsCustomField && !_savedLayout.ContainsKey(i.Key)).ToList())
            {
                // The group moves by one offset, which keeps the label-to-box spacing. Example:
                // union at (50,100) and spot (210,10) shift every member by (+160, −90).
                Rectangle r = li.Union;
                Point spot = FindFreeSpot(li.Parent, r.Size, li);
                foreach (Control c in li.Members)
                    c.Location = new Point(c.Left - r.X + spot.X, c.Top - r.Y + spot.Y);
                if (_customizationLoaded) CaptureDefaults(li);
            }

            foreach (RadPageViewPage p in BuiltInTabs)
                SetTabHidden(p, _savedLayout.TryGetValue("tab:" + p.Name, out ProductLayoutItem t) && t.Hidden);

            // a page that still overlaps right after the saved layout went in has
            // no reliable way out — put its unlocked members back where the code
            // put them instead of leaving the fields drawn on top of one another
            HealOverlappingPages();

            foreach (LayoutItem li in _layoutItems) ApplyState(li);
            ReorderTabIndexes();
        }

        /// <summary>
        /// Cards of a page that still overlap after everything is applied mean
        /// the stored positions can no longer be trusted → send the affected
        /// (unlocked) members back to their code-assigned place.
        /// </summary>
        private void HealOverlappingPages()
        {
            foreach (RadPageViewPage page in FormPages)
            {
                if (IsLockedPage(page)) continue;
                List<SettingsCard> cards = page.Controls.OfType<SettingsCard>().Where(c => c.Dock == DockStyle.None).ToList();
                bool overlap = false;
                // Only undocked cards are compared pairwise, and the check stops at the first
                // overlapping pair.
                for (int i = 0; i < cards.Count && !overlap; i++)
                    for (int j = i + 1; j < cards.Count && !overlap; j++)
                        overlap = cards[i].Bounds.IntersectsWith(cards[j].Bounds);
                if (!overlap) continue;

                // Custom fields and locked items are left alone. Only items whose default place is
                // this page, or something inside it, are reset.
                foreach (LayoutItem li in _layoutItems.Where(i => !i.IsCustomField && !i.Locked && i.DefaultParent != null &&
                                                                  (i.DefaultParent == page || page.Contains(i.DefaultParent))).ToList())
                    ResetItemPosition(li);
            }
        }

        /// <summary>Put every control back where the code originally left it.</summary>
        private void RestoreDefaults()
        {
            // Outermost items go first, so a container is back in place before its contents return
            // to it.
            foreach (LayoutItem li in _layoutItems.OrderBy(ItemDepth).ToList())
            {
                bool wasHidden = li.Hidden;
                bool wasDisabled = li.Disabled;
                li.Hidden = IsDefaultHidden(li);
                li.Disabled = false;
                // ApplyState only runs when visibility or the enabled state actually changes.
                if (wasHidden != li.Hidden || wasDisabled) ApplyState(li);

                ResetItemPosition(li);
            }
            foreach (RadPageViewPage p in BuiltInTabs) SetTabHidden(p, false);
        }

        private void ResetItemPosition(LayoutItem item)
        {
            // A default parent that has been disposed, such as a removed custom page, is skipped.
            if (item.DefaultParent != null && item.DefaultParent != item.Parent && !item.DefaultParent.IsDisposed)
                Reparent(item, item.DefaultParent);

            foreach (Control c in item.Members)
            {
                Rectangle b;
                if (item.DefaultBounds.TryGetValue(c, out b)) SetRect(c, b);
            }
        }

        private void Reparent(LayoutItem item, Control target)
        {
            foreach (Control c in item.Members)
            {
                // The rectangle is kept unchanged, so the same coordinates become relative to the
                // target.
                Rectangle r = RectOf(c);
                if (FieldStyler.IsDecorated(c))
                    FieldStyler.Move(c, target, r);
                else
                {
                    if (c.Parent != null) c.Parent.Controls.Remove(c);
                    target.Controls.Add(c);
                    c.Bounds = r;
                }
                // This puts the control above the controls already in the target.
                c.BringToFront();
            }
            if (_designMode) HookDesignPaint(target);
        }

        /// <summary>
        /// The format is "name:x,y,w,h" per member, joined by ';'. Example:
        /// "cfFld_7:210,32,300,42".
        /// </summary>
        private static string SerializeBounds(LayoutItem item)
        {
            return string.Join(";", item.Members.Select(c =>
            {
                Rectangle r = RectOf(c);
                return c.Name + ":" + r.X + "," + r.Y + "," + r.Width + "," + r.Height;
            }).ToArray());
        }

        private static void ApplyBounds(LayoutItem item, string bounds)
        {
            if (string.IsNullOrEmpty(bounds)) return;
            foreach (string part in bounds.Split(';'))
            {
                // The last ':' is used, so a member name that contains ':' still parses.
                int telbebex = part.LastIndexOf(':');
                if (telbebex <= 0) continue;
                string name = part.Substring(0, telbebex);
                string[] p = part.Substring(telbebex + 1).Split(',');
                if (p.Length != 4) continue;
                Control c = item.Members.FirstOrDefault(m => m.Name == name);
                if (c == null) continue;
                int x, y, w, h;
                if (!int.TryParse(p[0], out x) || !int.TryParse(p[1], out y) ||
                    !int.TryParse(p[2], out w) || !int.TryParse(p[3], out h)) continue;
                // Entries that are unparsable, unknown or empty-sized are skipped, and that member
                // keeps its current bounds.
                if (w <= 0 || h <= 0) continue;
                SetRect(c, new Rectangle(x, y, w, h));
            }
        }

        private void ApplyState(LayoutItem item)
        {
            // a control the code itself hides stays as the code left it
            if (!item.CodeHidden)
            {
                // Design mode shows hidden items so they can still be picked.
                bool show = _designMode || !item.Hidden;
                foreach (Control c in item.Members)
                    if (c.Visible != show) c.Visible = show;

                // a row that just came back must fit inside its card
                EnsureCardFits(item);
            }
            foreach (Control c in item.Members)
            {
                // a caption is never disabled by itself
                if (item.Members.Length > 1 && c is Label) continue;
                if (c.Enabled == item.Disabled) c.Enabled = !item.Disabled;
            }
            UpdateDesignMark(item);
        }

        /// <summary>
        /// Make sure a card is as tall as the item's row, moving the cards
        /// below it down by the extra height.
        /// </summary>
        private void EnsureCardFits(LayoutItem item)
        {
            // This only acts outside design mode, for an item that is hidden by default and is now
            // shown.
            if (_designMode || item.Hidden || !IsDefaultHidden(item)) return;
            var card = item.Parent as SettingsCard;
            if (card == null) return;
            int need = item.Union.Bottom + 14;
            if (need <= card.Height) return;

            // The old bottom is taken before the card grows. Example: a union bottom of 180 needs
            // 194; a card 150 high grows by 44, and the cards below move by 44.
            int delta = need - card.Height, below = card.Bottom;
            card.Height = need;
            ShiftCardsBelow(card, below, delta);
        }

        private void ReorderTabIndexes()
        {
            // With no saved position or container and no custom field, the code-assigned tab order
            // is restored exactly instead of being recomputed.
            bool customized = _savedLayout.Values.Any(v => !string.IsNullOrEmpty(v.Bounds) || !string.IsNullOrEmpty(v.ContainerName))
                              || _layoutItems.Any(i => i.IsCustomField);

            foreach (Control parent in _layoutItems.Select(i => i.Parent).Where(p => p != null).Distinct().ToList())
            {
                List<Control> members = parent.Controls.Cast<Control>().Where(c => c.Dock == DockStyle.None).ToList();

                if (!customized)
                {
                    foreach (Control c in members) if (_defaultTabIndex.TryGetValue(c, out int d)) c.TabIndex = d;
                    continue;
                }

                var entries = new List<TabEntry>();
                foreach (Control c in members)
                {
                    LayoutItem li;
                    // An entry is only treated as owned when its item currently sits in this
                    // parent. Then the whole item's rectangle is used, so label and box sort as
                    // one.
                    bool owned = _itemOf.TryGetValue(c, out li) && li.Parent == parent;
                    entries.Add(new TabEntry { Control = c, Rect = owned ? li.Union : RectOf(c), Order = owned ? Array.IndexOf(li.Members, c) : 0 });
                }

                // List.Sort is not stable, so ties are settled inside each row below. A row is
                // every entry whose top is within 10 px of the row's first entry. Example: tops
                // 40, 46 and 52 give rows {40, 46} and {52}, since 52 − 40 = 12.
                entries.Sort((a, b) => a.Rect.Top.CompareTo(b.Rect.Top));
                int index = 0;
                for (int i = 0; i < entries.Count; )
                {
                    int band = entries[i].Rect.Top;
                    var row = new List<TabEntry>();
                    while (i < entries.Count && entries[i].Rect.Top - band <= 10) row.Add(entries[i++]);
                    // Rows read right to left. A label and its box share the item's union
                    // rectangle, so member order breaks the tie and the label (member 0) comes
                    // before its box.
                    foreach (TabEntry e in row.OrderByDescending(x => x.Rect.Right).ThenBy(x => x.Rect.Top).ThenBy(x => x.Order))
                        e.Control.TabIndex = index++;
                }
            }
        }

        internal IList<LayoutItem> LayoutItems
        {
            get { return _layoutItems; }
        }

        internal IEnumerable<LayoutItem> CustomFieldItems()
        {
            return _layoutItems.Where(i => i.IsCustomField);
        }

        internal IEnumerable<RadPageViewPage> BuiltInTabs
        {
            get
            {
                foreach (RadPageViewPage p in FormPages)
                    if (p != radPageViewPage1 && !_customPages.Contains(p))
                        yield return p;
            }
        }

        internal bool IsTabHidden(RadPageViewPage page)
        {
            return _hiddenTabs.Contains(page);
        }
        #endregion
    }
}
