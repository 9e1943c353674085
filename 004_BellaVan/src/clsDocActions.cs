/*
 * Adds an Esc-driven action menu to a WinForms form. It hides the form's button bar and installs
 * an application-wide message filter that catches plain Escape key-downs aimed at that form, then
 * shows a modal ActionBox listing the bar's visible buttons, any Extras and a final exit item. A
 * chosen button is replayed by invoking its protected OnClick through reflection, a chosen Extra
 * runs its Run delegate, and the exit item runs ExitAction, clicks the exit button or closes the
 * form. An optional hint label docked beside the bar lists the Esc key and a few save/print
 * shortcuts, and is rebuilt on activation when clsShortcutKeys.Version changes. Instances come
 * only from the Attach factories, and the filter is removed when the form is disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace BellaVan
{
    // «عملیات» برای یک فرم: یک دکمه که یک پنجرهٔ کوچک با فهرست دکمه‌های فرم نشان می‌دهد
    // و انتخاب را از همان مسیر کلیکِ دکمه‌ها اجرا می‌کند. کلید Esc هم همین پنجره را باز می‌کند.
    internal sealed class clsDocActions : IMessageFilter
    {
        public const string ButtonText = "عملیات  (Esc)";
        public const string ButtonTip = "ذخیره، چاپ، منصرف و خروج (Esc)";

        public static readonly string ButtonGlyph = ((char)0xE700).ToString();

        private static readonly Color DefaultAccent = Color.FromArgb(37, 99, 235);
        /// <summary>
        /// Raises Click through the protected OnClick rather than PerformClick, which does nothing
        /// for a button that cannot be selected; every listed button sits in the hidden bar.
        /// </summary>
        private static readonly MethodInfo miOnClick = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);

        // Control.GetState(2) دیده‌شدنِ خودِ عنصر را می‌دهد، بدون توجه به والدها.
        private static readonly MethodInfo miGetState = typeof(Control).GetMethod("GetState", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(int) }, null);
        // Mono has no GetState; it keeps the control's own flag in is_visible.
        private static readonly FieldInfo fiIsVisible = typeof(Control).GetField("is_visible", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Matches a parenthesised shortcut such as "(F2)" or "( Ctrl + S )"; group 1 holds the key
        /// expression. A single-letter key must be uppercase to match.
        /// </summary>
        private static readonly Regex rxKey = new Regex(@"\(\s*((?:(?:Ctrl|Alt|Shift)\s*\+\s*)*(?:F\d{1,2}|Esc|ESC|Insert|PageUp|PageDown|Delete|[A-Z]))\s*\)");

        /// <summary>
        /// Only shortcut titles starting with one of these words appear in the hint label.
        /// </summary>
        private static readonly string[] HintTitleStarts = { "ذخیره", "صدور", "تایید", "تأیید", "چاپ" };

        /// <summary>
        /// Resolves the private ModalMenuFilter.GetActiveToolStrip by reflection; it stays null
        /// when the runtime lacks that nested type, and InMenuMode then reports false.
        /// </summary>
        private static readonly MethodInfo miActiveToolStrip = typeof(ToolStripManager).GetNestedType("ModalMenuFilter", BindingFlags.NonPublic) == null
            ? null
            : typeof(ToolStripManager).GetNestedType("ModalMenuFilter", BindingFlags.NonPublic).GetMethod("GetActiveToolStrip", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

        private const int WM_KEYDOWN = 0x0100;

        private readonly Form form;
        private readonly Control bar;
        /// <summary>
        /// Evaluated on every Show, so the Func overload of Attach can return a different set each
        /// time.
        /// </summary>
        private readonly Func<IEnumerable<Button>> buttons;
        private readonly Button exit;

        /// <summary>
        /// True while the ActionBox is open; it blocks a second Esc or Show from opening another
        /// one.
        /// </summary>
        private bool showing;

        public Func<string> Title;
        public Func<string> Subtitle;
        public string Glyph = ((char)0xE8A5).ToString();
        public Color Accent = DefaultAccent;
        public Color AccentSoft = Color.Empty;
        public Func<Button, string> Describe;
        public Func<Button, string> GlyphOf;
        /// <summary>
        /// True opens the menu even when the focused control is busy, false blocks it, and null
        /// falls back to EscBusy.
        /// </summary>
        public Func<bool?> CanOpen;
        public Action BeforeShow;
        public Action ExitAction;
        /// <summary>
        /// When it returns true, Esc exits without showing the menu; an exception from it counts as
        /// false.
        /// </summary>
        public Func<bool> CloseDirectly;
        public string ExitTitle = "خروج";
        public string ExitDescription = "بستن پنجره";
        /// <summary>
        /// Extras are listed after the buttons and before the exit item; an Extra with a null
        /// Visible is always listed.
        /// </summary>
        public readonly List<Extra> Extras = new List<Extra>();

        // خلاصهٔ کلیدهای میانبر کنار نوار عملیات (Esc و چند کلید ذخیره/چاپ).
        private const int HintHeight = 38;
        /// <summary>
        /// RefreshHint stops once the list exceeds this count, so the hint holds Esc plus at most
        /// three shortcuts.
        /// </summary>
        private const int MaxHintKeys = 3;

        private Label hint;
        /// <summary>
        /// The clsShortcutKeys.Version last rendered; RefreshHint returns early while it still
        /// matches.
        /// </summary>
        private int hintVersion = -1;
        /// <summary>
        /// Set by NewButton, so it holds the most recently created menu button.
        /// </summary>
        public Button HeaderButton { get; private set; }

        public sealed class Extra
        {
            public string Title;
            public string Description;
            public string Glyph;
            public Func<bool> Visible;
            public Action Run;
        }

        /// <summary>
        /// The bar is hidden and Esc handling is taken over here, so the menu becomes the only way
        /// to reach the bar's buttons.
        /// </summary>
        private clsDocActions(Form form, Control bar, Button exit, Func<IEnumerable<Button>> buttons)
        {
            this.form = form;
            this.bar = bar;
            this.exit = exit;
            this.buttons = buttons;
            Title = () => form.Text;
            Subtitle = () => "";

            if (bar != null) bar.Visible = false;
            var strategyForm = form as frmJaltelin;
            // Turns off frmJaltelin's own Esc handling so Esc opens the menu instead of closing
            // the form.
            if (strategyForm != null) strategyForm.CloseFormWithEsc = false;
            // Cleared so Esc is not consumed by a form cancel button before the filter acts.
            form.CancelButton = null;
            Application.AddMessageFilter(this);
            // Ties the filter's lifetime to the form; without it the filter would keep handling
            // Esc after disposal.
            form.Disposed += (a, b) => Application.RemoveMessageFilter(this);
            AttachHint();
        }

        /// <summary>
        /// Adds a hint only when the bar is docked at the bottom, or docked left in a host that
        /// already contains a Label; otherwise it returns with no hint.
        /// </summary>
        private void AttachHint()
        {
            if (bar == null || bar.Parent == null) return;
            var host = bar.Parent;
            bool inFooter = bar.Dock == DockStyle.Bottom;
            bool inSide = !inFooter && bar.Dock == DockStyle.Left && host.Controls.OfType<Label>().Any();
            if (!inFooter && !inSide) return;

            hint = new Label
            {
                Name = "lblKeyHint",
                AutoSize = false,
                Dock = inFooter ? DockStyle.Bottom : DockStyle.Left,
                Height = HintHeight,
                BackColor = Color.FromArgb(248, 250, 252),
                ForeColor = Color.FromArgb(51, 65, 85),
                Font = new Font("Tahoma", 11f, FontStyle.Regular, GraphicsUnit.Point, 178),
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleCenter,
                UseMnemonic = false,
                TabStop = false,
            };
            host.Controls.Add(hint);
            if (inFooter)
            {
                // Puts the hint at the bar's child index, which moves the bar one place along so
                // the two dock next to each other.
                host.Controls.SetChildIndex(hint, host.Controls.GetChildIndex(bar));
                // Restores the adjacency after any layout, in case other controls were inserted or
                // reordered between them.
                host.Layout += (a, b) => KeepHintBesideBar();
            }
            RefreshHint();
            // Re-checks the shortcut version each time the form is activated, so edited keys show
            // up.
            form.Activated += (a, b) => RefreshHint();
        }

        private void KeepHintBesideBar()
        {
            var host = bar.Parent;
            if (hint == null || hint.IsDisposed || host == null || hint.Parent != host) return;
            // A distance of exactly one in either direction means the hint and bar are already
            // adjacent in the child order.
            int distance = host.Controls.GetChildIndex(hint) - host.Controls.GetChildIndex(bar);
            if (distance != 1 && distance != -1)
                host.Controls.SetChildIndex(hint, host.Controls.GetChildIndex(bar));
        }

        private void RefreshHint()
        {
            if (hint == null || hint.IsDisposed || hintVersion == clsShortcutKeys.Version) return;
            hintVersion = clsShortcutKeys.Version;
            var parts = new List<string>();
            parts.Add(KeyChip("Esc") + " عملیات و خروج");
            foreach (var item in clsShortcutKeys.ForForm(form.GetType()))
            {
                Keys key = clsShortcutKeys.Get(item);
                if (key == Keys.None || !HintTitleStarts.Any(s => item.Title.StartsWith(s))) continue;
                // Drops a trailing parenthesised part, e.g. "چاپ (F5)" becomes "چاپ"; a title
                // beginning with " (" has cut 0 and is kept whole.
                int cut = item.Title.IndexOf(" (", StringComparison.Ordinal);
                string title = cut > 0 ? item.Title.Substring(0, cut) : item.Title;
                parts.Add(KeyChip(clsShortcutKeys.DescribeShort(key)) + " " + title);
                if (parts.Count > MaxHintKeys) break;
            }
            hint.Text = string.Join("      •      ", parts);
            if (hint.Dock == DockStyle.Left)
                hint.Width = TextRenderer.MeasureText(hint.Text, hint.Font).Width + 28;
        }

        private static string KeyChip(string key)
        {
            return key;
        }

        public static clsDocActions Attach(Form form, Control bar, Button exit, params Button[] order)
        {
            // The params array is captured once, so the button list is fixed for this instance.
            return new clsDocActions(form, bar, exit, () => order);
        }
        public static clsDocActions Attach(Form form, Control bar, Button exit, Func<IEnumerable<Button>> order)
        {
            return new clsDocActions(form, bar, exit, order);
        }
        /// <summary>
        /// When the footer holds a FlowLayoutPanel and a Label, only the flow panel becomes the
        /// hidden bar and the footer shrinks to 34 pixels; otherwise the whole footer is the bar.
        /// </summary>
        public static clsDocActions AttachFooter(Form form, Control footer, Button exit, params Button[] order)
        {
            var flow = footer.Controls.OfType<FlowLayoutPanel>().FirstOrDefault();
            if (flow == null || !footer.Controls.OfType<Label>().Any()) return Attach(form, footer, exit, order);
            footer.Height = 34;
            return Attach(form, flow, exit, order);
        }

        public Button AddTo(DocHeader header)
        {
            // Title and Subtitle are read from the header at each Show, while Glyph and Accent are
            // copied once here.
            Title = () => header.Title; Subtitle = () => header.Subtitle;
            Glyph = header.Glyph; Accent = header.Accent;
            Button pill = NewButton();
            pill.Text = ButtonText;
            header.AddTool(pill, ButtonGlyph);
            return pill;
        }

        /// <summary>
        /// Each call creates a new button wired to Show and replaces HeaderButton.
        /// </summary>
        public System.Windows.Forms.Button NewButton()
        {
            var button = new System.Windows.Forms.Button();
            button.Name = "btnActions";
            button.Text = ButtonText;
            button.TabStop = false;
            button.Click += (a, b) => Show();
            HeaderButton = button;
            return button;
        }

        public Button AddToHeaderPanel(Control header)
        {
            Button pill = NewButton();
            pill.FlatStyle = FlatStyle.Flat;
            pill.FlatAppearance.BorderSize = 1;
            pill.FlatAppearance.BorderColor = Color.FromArgb(226, 232, 240);
            pill.FlatAppearance.MouseOverBackColor = Color.FromArgb(239, 246, 255);
            pill.BackColor = Color.White;
            pill.ForeColor = Color.FromArgb(17, 24, 39);
            pill.UseVisualStyleBackColor = false;
            pill.Image = ButtonStyler.RenderIcon(ButtonGlyph, DefaultAccent, 16);
            pill.ImageAlign = ContentAlignment.MiddleLeft;
            pill.TextImageRelation = TextImageRelation.ImageBeforeText;
            pill.TextAlign = ContentAlignment.MiddleCenter;
            pill.RightToLeft = RightToLeft.Yes;
            pill.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 178);
            pill.Cursor = Cursors.Hand;
            ButtonStyler.StyleOutline(pill);
            // Width is the measured text plus 52 pixels for the icon and padding.
            int contentWidth = TextRenderer.MeasureText(pill.Text, pill.Font).Width + 52;
            pill.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            // Centres a 36-pixel-high button vertically, e.g. a 60-pixel header gives (60 - 1 -
            // 36) / 2 = 11; shorter headers clamp to 0.
            pill.SetBounds(14, Math.Max(0, (header.Height - 1 - 36) / 2), contentWidth, 36);
            header.Controls.Add(pill);
            pill.BringToFront();
            new ToolTip().SetToolTip(pill, ButtonTip);
            return pill;
        }

        public static bool OwnVisible(Control c)
        {
            // Without GetState (Mono) the control's own is_visible flag is read. Visible would
            // report false for everything inside the hidden bar.
            if (miGetState == null) return fiIsVisible == null ? c.Visible : (bool)fiIsVisible.GetValue(c);
            // Flag 2 is the control's own visible bit, as the comment on miGetState describes.
            return (bool)miGetState.Invoke(c, new object[] { 2 });
        }

        /// <summary>
        /// Walks from the control up to, but not including, the bar, so the bar's own hidden state
        /// is ignored while any hidden control in between hides the button; if bar is not an
        /// ancestor the walk goes to the top.
        /// </summary>
        public static bool Shown(Control b, Control bar)
        {
            for (Control c = b; c != null && c != bar; c = c.Parent)
                if (!OwnVisible(c)) return false;
            return true;
        }

        public bool Shown(Control b) { return Shown(b, bar); }

        public static void Click(Button b)
        {
            // clsControlLock.Deny can veto the click; a disabled or disposed button is also never
            // clicked.
            if (b != null && !b.IsDisposed && clsControlLock.Deny(b, b)) return;
            if (b != null && !b.IsDisposed && b.Enabled) miOnClick.Invoke(b, new object[] { EventArgs.Empty });
        }

        public bool PreFilterMessage(ref Message m)
        {
            // Only a plain Escape key-down is handled; returning false lets every other message
            // continue normally.
            if (m.Msg != WM_KEYDOWN || (Keys)(int)m.WParam != Keys.Escape || Control.ModifierKeys != Keys.None) return false;
            if (showing || form.IsDisposed || !form.Visible || !form.Enabled) return false;

            // Maps the target window to its control and ignores keys meant for other forms or
            // dialogs.
            Control focused = Control.FromChildHandle(m.HWnd);
            if (focused == null || focused.FindForm() != form) return false;

            bool? allowed = CanOpen != null ? CanOpen() : (bool?)null;
            // Esc is left to the focused control when it is busy (an open drop-down, a grid cell
            // in edit mode) or when a menu is open.
            if (allowed == false || (!allowed.HasValue && EscBusy(focused)) || InMenuMode()) return false;

            bool closeNow = false;
            try
            {
                closeNow = CloseDirectly != null && CloseDirectly();
            }
            catch (Exception)
            {
                closeNow = false;
            }

            if (closeNow)
            {
                // Work is posted with BeginInvoke so dialogs and closing run after the filter
                // returns, not inside message filtering.
                form.BeginInvoke(new Action(() =>
                {
                    if (form.IsDisposed) return;
                    // clsDraftRecovery.CloseConfirmed is called before the exit path, which then
                    // follows the same order as the end of Show.
                    clsDraftRecovery.CloseConfirmed(form);
                    if (ExitAction != null) { ExitAction(); return; }
                    if (exit != null) { Click(exit); return; }
                    form.Close();
                }));
                // Returning true swallows the Escape message so no other handler sees it.
                return true;
            }
            form.BeginInvoke(new Action(Show));
            return true;
        }

        private static bool InMenuMode()
        {
            try
            {
                // An open ToolStrip drop-down means a menu is active and should receive Esc; any
                // reflection failure is treated as no menu.
                var active = miActiveToolStrip == null ? null : miActiveToolStrip.Invoke(null, null) as ToolStripDropDown;
                return active != null && !active.IsDisposed && active.Visible;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks the focused control and each of its ancestors, so Esc inside a combo, grid or
        /// drop-down editor cancels that first.
        /// </summary>
        private static bool EscBusy(Control c)
        {
            for (; c != null; c = c.Parent)
            {
                var combo = c as ComboBox;
                if (combo != null && combo.DroppedDown) return true;
                var grid = c as DataGridView;
                if (grid != null && grid.IsCurrentCellInEditMode) return true;
                var radGrid = c as RadGridView;
                if (radGrid != null && radGrid.IsInEditMode) return true;
                var radDrop = c as RadDropDownList;
                if (radDrop != null && radDrop.DropDownListElement != null && radDrop.DropDownListElement.IsPopupOpen) return true;
            }
            return false;
        }

        public void Show()
        {
            if (showing || form.IsDisposed || !form.Visible) return;
            // Runs before the list is built, so it can change button visibility or state for this
            // showing.
            if (BeforeShow != null) BeforeShow();

            var shown = new List<Button>();
            foreach (Button b in buttons() ?? Enumerable.Empty<Button>())
            {
                if (b != null && b != exit && !shown.Contains(b) && !b.IsDisposed && Shown(b))
                {
                    // Control.Enabled is false when the parent is disabled, so this keeps a button
                    // disabled on its own but drops one disabled only by a disabled parent.
                    if (b.Enabled || b.Parent == null || b.Parent.Enabled)
                        shown.Add(b);
                }
            }
            // Disabled buttons whose text contains "حذف" are left out rather than listed greyed.
            shown.RemoveAll(b => !b.Enabled && (b.Text ?? "").Contains("حذف"));

            // Item indexes mirror the order shown, extras, exit; e.g. three buttons and two extras
            // give 0 to 2, 3 to 4 and 5 for exit, which the code after the dialog relies on.
            List<ActionBox.Item> items = shown.Select(ItemOf).ToList();
            List<Extra> extras = Extras.Where(e => e.Visible == null || e.Visible()).ToList();
            for (int i = 0; i < extras.Count; i++)
            {
                items.Add(new ActionBox.Item
                {
                    Title = extras[i].Title,
                    Description = extras[i].Description ?? "",
                    Glyph = extras[i].Glyph ?? ((char)0xE76C).ToString(),
                    SeparatorBefore = i == 0 && shown.Count > 0,
                });
            }
            items.Add(new ActionBox.Item
            {
                Title = ExitTitle,
                Description = ExitDescription,
                Glyph = ((char)0xE711).ToString(),
                Danger = true,
                SeparatorBefore = items.Count > 0,
            });

            // Without an explicit AccentSoft the accent is blended 86% toward white, e.g. the
            // default (37, 99, 235) gives (224, 233, 252).
            Color soft = AccentSoft.IsEmpty ? Blend(Accent, Color.White, 0.86) : AccentSoft;
            int chosen;
            showing = true;
            try
            {
                using (var box = new ActionBox(Title() ?? "", Subtitle() ?? "", Glyph, Accent, soft, items))
                {
                    box.CenterOn(form);
                    chosen = box.ShowDialog(form) == DialogResult.OK ? box.Chosen : -1;
                }
            }
            finally
            {
                // Reset in finally so an exception from the dialog does not leave Esc permanently
                // blocked.
                showing = false;
            }

            // A cancelled dialog gives -1; a form disposed while the dialog was open is also
            // skipped.
            if (chosen < 0 || form.IsDisposed) return;
            if (chosen < shown.Count)
            {
                Click(shown[chosen]);
                return;
            }
            if (chosen < shown.Count + extras.Count)
            {
                var extra = extras[chosen - shown.Count];
                if (extra.Run != null) extra.Run();
                return;
            }
            if (ExitAction != null) { ExitAction(); return; }
            if (exit != null) { Click(exit); return; }
            form.Close();
        }

        private ActionBox.Item ItemOf(Button b)
        {
            // Collapses runs of whitespace first so the key pattern and the title trimming see
            // single spaces.
            string text = Regex.Replace(b.Text ?? "", @"\s+", " ").Trim();
            string keyText = "";
            var kit = b as KitButton;
            // A KitButton's own Shortcut takes precedence over a key written in its text.
            if (kit != null && !string.IsNullOrEmpty(kit.Shortcut)) keyText = kit.Shortcut;

            Match match = rxKey.Match(text);
            if (match.Success)
            {
                if (keyText.Length == 0) keyText = Regex.Replace(match.Groups[1].Value, @"\s+", "");
                // Removes the key part and a trailing Persian or Latin comma, e.g. "ذخیره ، (Ctrl
                // + S)" gives title "ذخیره" and key "Ctrl+S".
                text = text.Remove(match.Index, match.Length).Trim().TrimEnd('،', ',').Trim();
            }
            // Esc is not shown as an item's key because Esc opens this menu.
            if (keyText.Equals("Esc", StringComparison.OrdinalIgnoreCase)) keyText = "";

            string description = Describe != null ? Describe(b) : null;
            string glyph = GlyphOf != null ? GlyphOf(b) : null;
            return new ActionBox.Item
            {
                Title = text,
                Description = description ?? DefaultDescription(text),
                KeyText = keyText,
                Key = ParseKey(keyText),
                Glyph = glyph ?? DefaultGlyph(text),
                Danger = text.Contains("حذف"),
                Enabled = b.Enabled,
            };
        }

        /// <summary>
        /// Joins "+"-separated parts into one Keys value, e.g. "Ctrl+S" gives Control | S; any part
        /// Enum.TryParse cannot read makes the whole result None.
        /// </summary>
        private static Keys ParseKey(string text)
        {
            if (string.IsNullOrEmpty(text)) return Keys.None;
            Keys result = Keys.None;
            foreach (string raw in text.Split('+'))
            {
                string part = raw.Trim();
                if (part.Equals("Ctrl", StringComparison.OrdinalIgnoreCase)) result |= Keys.Control;
                else if (part.Equals("Alt", StringComparison.OrdinalIgnoreCase)) result |= Keys.Alt;
                else if (part.Equals("Shift", StringComparison.OrdinalIgnoreCase)) result |= Keys.Shift;
                else
                {
                    Keys key;
                    if (Enum.TryParse(part, true, out key)) result |= key;
                    else return Keys.None;
                }
            }
            return result;
        }

        /// <summary>
        /// Checks run in order, so a title containing "حذف" gets the delete text even if it also
        /// names save or print, and save with print gets the combined text.
        /// </summary>
        private static string DefaultDescription(string text)
        {
            bool save = text.Contains("ذخیره") || text.Contains("ثبت") || text.Contains("تایید") || text.Contains("تأیید");
            bool print = text.Contains("چاپ");
            if (text.Contains("حذف")) return "حذف همین مورد";
            if (save && print) return "ذخیره اطلاعات و چاپ";
            if (save) return "ذخیره اطلاعات";
            if (print) return "چاپ بدون تغییر";
            if (text.Contains("منصرف") || text.Contains("انصراف")) return "پاک کردن فرم بدون ذخیره";
            if (text.Contains("جدید")) return "پاک کردن فرم برای مورد تازه";
            if (text.Contains("لیست") || text.Contains("فهرست")) return "باز کردن فهرست";
            return "";
        }

        /// <summary>
        /// The first matching word decides the glyph; text with no known word gets the same
        /// fallback glyph used for extras.
        /// </summary>
        private static string DefaultGlyph(string text)
        {
            if (text.Contains("حذف")) return ((char)0xE74D).ToString();
            if (text.Contains("چاپ")) return ((char)0xE749).ToString();
            if (text.Contains("ذخیره") || text.Contains("ثبت")) return ((char)0xE74E).ToString();
            if (text.Contains("تایید") || text.Contains("تأیید")) return ((char)0xE73E).ToString();
            if (text.Contains("منصرف") || text.Contains("انصراف")) return ((char)0xE7A7).ToString();
            if (text.Contains("جدید")) return ((char)0xE710).ToString();
            if (text.Contains("ارسال")) return ((char)0xE724).ToString();
            if (text.Contains("لیست") || text.Contains("فهرست")) return ((char)0xE8FD).ToString();
            return ((char)0xE76C).ToString();
        }

        /// <summary>
        /// Interpolates each channel linearly, t = 0 giving a and t = 1 giving b; alpha is not
        /// kept, since three-argument FromArgb returns an opaque colour.
        /// </summary>
        private static Color Blend(Color a, Color b, double t)
        {
            return Color.FromArgb(
                (int)(a.R + (b.R - a.R) * t),
                (int)(a.G + (b.G - a.G) * t),
                (int)(a.B + (b.B - a.B) * t));
        }
    }
}
