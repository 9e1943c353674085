/*
 * Remaps configurable per-form shortcut keys at the message-filter level and keeps on-screen key
 * hints in step. PreFilterMessage finds the focused window's form and gets a cached Remap built by
 * For from clsShortcutKeys. It then either replays a custom key as the form's default key through
 * Send and Deliver, or swallows a default key that has been moved. On idle, Application_Idle
 * rescans the active form, throttled to about once a second, and rewrites parenthesised key hints
 * in button, label and tool strip texts through Rewrite. Install registers both hooks, and Chain
 * adds filters that replayed messages pass through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// فیلتر سراسری پیام‌های صفحه‌کلید برای کلیدهای میانبر قابل تنظیم فرم‌ها.
    /// کلید سفارشی کاربر به کلید پیش‌فرضی که فرم انتظار دارد ترجمه می‌شود و کلید پیش‌فرضی که
    /// جابه‌جا شده مسدود می‌شود. در زمان بیکاری برنامه هم راهنمای کلید در متن دکمه‌ها، برچسب‌ها
    /// و نوار ابزارها با کلید جدید به‌روز می‌شود.
    /// </summary>
    public sealed class clsShortcutRemap : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105;
        private const int VK_SHIFT = 0x10, VK_CONTROL = 0x11, VK_MENU = 0x12;
        private const int VK_LSHIFT = 0xA0, VK_RSHIFT = 0xA1, VK_LCONTROL = 0xA2, VK_RCONTROL = 0xA3, VK_LMENU = 0xA4, VK_RMENU = 0xA5;

        [DllImport("user32.dll")] private static extern bool GetKeyboardState(byte[] state);
        [DllImport("user32.dll")] private static extern bool SetKeyboardState(byte[] state);
        [DllImport("user32.dll")] private static extern short GetAsyncKeyState(int vk);
        [DllImport("user32.dll")] private static extern uint MapVirtualKey(uint code, uint mapType);
        [DllImport("user32.dll")] private static extern bool IsWindow(IntPtr hWnd);
        [DllImport("user32.dll")] private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        public bool PreFilterMessage(ref Message m)
        {
            // Only key-down messages are handled, and key-up messages of both kinds pass through
            // untouched.
            if (m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN) return false;

            // The low word of wParam carries the virtual-key code. Modifiers come separately from
            // Control.ModifierKeys, and a bare Ctrl, Shift or Alt press is let through so it can
            // be held before the main key.
            Keys code = (Keys)(int)(m.WParam.ToInt64() & 0xFFFF);
            if (code == Keys.ControlKey || code == Keys.ShiftKey || code == Keys.Menu) return false;

            try
            {
                // The focused window handle decides which form's remap applies. Windows that are
                // not WinForms controls, or controls on no form, get no remap and their messages
                // pass through.
                Control focused = Control.FromChildHandle(m.HWnd);
                Form form = focused == null ? null : focused.FindForm();
                Remap remap = form == null ? null : For(form.GetType());
                Keys entered = code | Control.ModifierKeys;

                Keys target;
                // A custom key is replayed as the form's default key and the original message is
                // consumed. For example, with default F5 customised to Ctrl+F5, pressing Ctrl+F5
                // makes the form receive F5.
                if (remap != null && remap.Map.TryGetValue(entered, out target))
                {
                    Send(m.HWnd, target);
                    return true;
                }
                // کلید پیش‌فرضی که برای این فرم جابه‌جا شده و کار دیگری ندارد، مصرف می‌شود
                // و هرگز به پردازش فرم نمی‌رسد.
                return remap != null && remap.Blocked.Contains(entered);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "کلیدهای میانبر فرم\u200Cها"); return false; }
        }

        /// <summary>
        /// Returns the cached Remap for a form type, or null when the type has no configurable keys
        /// or no item differs from its default. An entry is rebuilt whenever
        /// clsShortcutKeys.Version differs from the version it was built for.
        /// </summary>
        private static Remap For(Type type)
        {
            var items = clsShortcutKeys.ForForm(type);
            if (items.Count == 0) return null;

            Remap remap;
            if (!remaps.TryGetValue(type, out remap) || remap.Version != clsShortcutKeys.Version)
            {
                remap = new Remap { Version = clsShortcutKeys.Version };
                // taken holds every key currently assigned to some item, so a default that another
                // item now uses, or that is still assigned unchanged, is not blocked.
                var taken = new HashSet<Keys>(items.Select(clsShortcutKeys.Get).Where(k => (uint)(int)k != 0));
                foreach (var item in items)
                {
                    Keys custom = clsShortcutKeys.Get(item);
                    if (custom == item.Default) continue;
                    // custom == Keys.None یعنی کلید حذف شده و همان پیش‌فرض مصرف می‌شود.
                    if ((int)custom != 0) remap.Map[custom] = item.Default;
                    // Example: default F5 moved to Ctrl+F5 gives Map[Ctrl+F5] = F5 and blocks F5
                    // unless some item's current key is F5. Captions maps F5's short description
                    // to Ctrl+F5's.
                    if ((int)item.Default != 0 && !taken.Contains(item.Default)) remap.Blocked.Add(item.Default);
                    remap.Captions[clsShortcutKeys.DescribeShort(item.Default)] = clsShortcutKeys.DescribeShort(custom);
                }
                remaps[type] = remap;
            }
            // The built entry stays cached even when empty, and null tells callers there is
            // nothing to remap.
            return remap.Map.Count == 0 && remap.Blocked.Count == 0 && remap.Captions.Count == 0 ? null : remap;
        }

        /// <summary>
        /// کلید پیش‌فرض را با تنظیم موقت وضعیت Ctrl/Shift/Alt به همان پنجره می‌فرستد؛ پیام ابتدا
        /// از فیلترهای زنجیر شده و پیش‌پردازش کنترل می‌گذرد و سپس مستقیماً به پنجره فرستاده می‌شود.
        /// </summary>
        private static void Send(IntPtr hwnd, Keys target)
        {
            // Control.ModifierKeys reads the thread keyboard state, so the target's Ctrl, Shift
            // and Alt are written into it while the message is delivered.
            byte[] state = new byte[256];
            GetKeyboardState(state);
            SetModifier(state, VK_CONTROL, VK_LCONTROL, VK_RCONTROL, (target & Keys.Control) != 0);
            SetModifier(state, VK_SHIFT, VK_LSHIFT, VK_RSHIFT, (target & Keys.Shift) != 0);
            SetModifier(state, VK_MENU, VK_LMENU, VK_RMENU, (target & Keys.Alt) != 0);
            SetKeyboardState(state);
            try
            {
                Keys code = target & Keys.KeyCode;
                // F10 goes as a system key even without Alt, as Windows itself sends it, and any
                // Alt combination also uses WM_SYSKEYDOWN.
                bool alt = (target & Keys.Alt) != 0 || code == Keys.F10;
                // lParam packs a repeat count of 1 in the low bits and the key's scan code in bits
                // 16 to 23.
                IntPtr lParam = new IntPtr(1 | (int)(MapVirtualKey((uint)(int)code, 0) & 0xFF) << 16);
                Deliver(hwnd, alt ? WM_SYSKEYDOWN : WM_KEYDOWN, code, lParam);
            }
            finally
            {
                // وضعیت واقعی کلیدهای تغییردهنده از روی صفحه‌کلید فیزیکی بازگردانده می‌شود.
                GetKeyboardState(state);
                // Only the down bit is taken from GetAsyncKeyState, and each modifier's toggle bit
                // is kept.
                foreach (int key in new[] { VK_CONTROL, VK_LCONTROL, VK_RCONTROL, VK_SHIFT, VK_LSHIFT, VK_RSHIFT, VK_MENU, VK_LMENU, VK_RMENU })
                    state[key] = (byte)((state[key] & 0x01) | ((GetAsyncKeyState(key) & 0x8000) != 0 ? 0x80 : 0));
                SetKeyboardState(state);
            }
        }

        /// <summary>
        /// Sets or clears the down bit on the generic and left-hand codes and always clears it on
        /// the right-hand code, keeping toggle bits, so a replayed modifier looks like its
        /// left-hand key.
        /// </summary>
        private static void SetModifier(byte[] state, int vk, int left, int right, bool down)
        {
            state[vk] = (byte)((state[vk] & 0x01) | (down ? 0x80 : 0));
            state[left] = (byte)((state[left] & 0x01) | (down ? 0x80 : 0));
            state[right] = (byte)(state[right] & 0x01);
        }

        /// <summary>
        /// Replays the message along a real one's path: chained filters, then the control's
        /// preprocessing (where command keys are handled), then the window procedure. The first
        /// stage that handles it stops the rest, and a handle that is no longer a window is
        /// ignored.
        /// </summary>
        private static void Deliver(IntPtr hwnd, int msg, Keys code, IntPtr lParam)
        {
            if (!IsWindow(hwnd)) return;
            Message message = Message.Create(hwnd, msg, new IntPtr((int)code), lParam);
            // The list is copied so a filter may call Chain while it runs.
            foreach (IMessageFilter filter in chained.ToList())
                if (filter.PreFilterMessage(ref message)) return;
            Control activeControl = Control.FromChildHandle(hwnd);
            if (activeControl != null && activeControl.PreProcessControlMessage(ref message) == PreProcessControlState.MessageProcessed) return;
            SendMessage(hwnd, message.Msg, message.WParam, message.LParam);
        }

        private static readonly Dictionary<Type, Remap> remaps = new Dictionary<Type, Remap>();
        private static readonly List<IMessageFilter> chained = new List<IMessageFilter>();
        /// <summary>
        /// Map sends a custom key to the default the form expects, and Blocked holds moved defaults
        /// to swallow. Captions maps a default's short description to the custom one, ignoring
        /// case.
        /// </summary>
        private sealed class Remap
        {
            public int Version;
            public readonly Dictionary<Keys, Keys> Map = new Dictionary<Keys, Keys>();
            public readonly HashSet<Keys> Blocked = new HashSet<Keys>();
            public readonly Dictionary<string, string> Captions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Registers a filter that replayed messages reach before preprocessing, and adding the
        /// same instance twice has no effect.
        /// </summary>
        public static void Chain(IMessageFilter filter)
        {
            if (!chained.Contains(filter)) chained.Add(filter);
        }

        // راهنمای کلید داخل پرانتز، مانند (Ctrl+F5).
        private static readonly Regex KeyHint = new Regex(
            @"\(\s*((?:(?:Ctrl|Alt|Shift)\s*\+\s*)*F[0-9۰-۹]{1,2})\s*\)",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Compiled);

        /// <summary>
        /// Original is the text with default-key hints, Written is the last text set here, and
        /// Version is the settings version it was written for.
        /// </summary>
        private sealed class CaptionState
        {
            public string Original;
            public string Written;
            public int Version;
        }

        /// <summary>
        /// Weak tables hold per-control state without keeping disposed controls alive.
        /// </summary>
        private static readonly ConditionalWeakTable<Control, CaptionState> captions = new ConditionalWeakTable<Control, CaptionState>();
        private static int lastVersion = -1;

        private static readonly ConditionalWeakTable<ToolStripItem, CaptionState> itemCaptions = new ConditionalWeakTable<ToolStripItem, CaptionState>();

        /// <summary>
        /// Returns the text to assign, or null to leave the caption alone. Text that no longer
        /// matches what was last written, with Persian and Latin digits treated alike, becomes a
        /// new original if it holds a key hint and is otherwise left alone. Each original is
        /// rewritten at most once per settings version.
        /// </summary>
        private static string Rewrite(string current, CaptionState state, Remap remap)
        {
            if (string.IsNullOrEmpty(current)) return null;

            if (state.Written == null || Latin(current) != Latin(state.Written))
            {
                if (!KeyHint.IsMatch(current)) return null;
                state.Original = current;
                state.Version = -1;
            }
            if (state.Version == clsShortcutKeys.Version) return null;

            state.Version = clsShortcutKeys.Version;
            string text = state.Original;
            // With no remap the original is written back, which restores default hints after
            // custom keys are reset.
            if (remap != null)
                text = KeyHint.Replace(state.Original, match =>
                {
                    // Example: (Ctrl + F5) is looked up as Ctrl+F5. If Captions maps that to
                    // Ctrl+F6 the hint becomes (Ctrl+F6), an empty mapping removes the hint, and
                    // an unknown key leaves it as it is.
                    string written = Normalize(match.Groups[1].Value);
                    string canonical;
                    if (!remap.Captions.TryGetValue(written, out canonical)) return match.Value;
                    return canonical.Length == 0 ? "" : "(" + canonical + ")";
                });
            state.Written = text;
            // Null is returned when only the digit script differs, so Text is not reset to an
            // equivalent value.
            return Latin(text) == Latin(current) ? null : text;
        }

        private static string Normalize(string key)
        {
            return Latin(key.Replace(" ", ""));
        }

        /// <summary>
        /// Maps Persian digits to ASCII digits one for one so hints compare equal in either script.
        /// </summary>
        private static string Latin(string text)
        {
            char[] chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
                if (chars[i] >= '۰' && chars[i] <= '۹') chars[i] = (char)('0' + (chars[i] - '۰'));
            return new string(chars);
        }

        /// <summary>
        /// All exceptions are swallowed so a failing scan does not break the idle loop.
        /// </summary>
        private static void Application_Idle(object sender, EventArgs e)
        {
            try
            {
                Form active = Form.ActiveForm;
                if (active == null || active.IsDisposed) return;

                int now = Environment.TickCount;
                // The unchecked subtraction keeps the one-second throttle working when TickCount
                // wraps past int.MaxValue.
                if (ReferenceEquals(active, lastForm) && lastVersion == clsShortcutKeys.Version && unchecked(now - lastScan) < 1000) return;
                lastForm = active;
                lastScan = now;
                lastVersion = clsShortcutKeys.Version;

                Remap remap = For(active.GetType());
                // A form with configurable keys but no remap is still scanned so earlier rewritten
                // captions return to their originals.
                if (remap != null || clsShortcutKeys.ForForm(active.GetType()).Count > 0)
                    UpdateCaptions(active, remap);
            }
            catch (Exception) { }
        }

        private static Form lastForm;
        private static int lastScan;

        /// <summary>
        /// متن دکمه‌ها، برچسب‌ها و اقلام نوار ابزار فرم و همه فرزندانش را به‌روز می‌کند.
        /// </summary>
        private static void UpdateCaptions(Control parent, Remap remap)
        {
            // Only a ToolStrip's top-level Items are updated, and drop-down children are not
            // visited.
            foreach (Control child in parent.Controls)
            {
                if (child is ButtonBase || child is Label || child is Telerik.WinControls.UI.RadButtonBase || child is Telerik.WinControls.UI.RadLabel)
                    UpdateCaption(child, remap);
                else if (child is ToolStrip)
                    foreach (ToolStripItem item in ((ToolStrip)(object)child).Items) UpdateCaption(item, remap);
                if (child.HasChildren) UpdateCaptions(child, remap);
            }
        }

        private static void UpdateCaption(Control c, Remap remap)
        {
            // A control seen for the first time gets a blank state, so its current text becomes
            // the original if it holds a hint.
            CaptionState state = captions.GetOrCreateValue(c);
            string text = Rewrite(c.Text, state, remap);
            if (text != null) c.Text = text;
        }

        private static void UpdateCaption(ToolStripItem item, Remap remap)
        {
            CaptionState state = itemCaptions.GetOrCreateValue(item);
            string text = Rewrite(item.Text, state, remap);
            if (text != null) item.Text = text;
        }

        /// <summary>
        /// Repeat calls do nothing, so only one filter instance and one idle handler are
        /// registered.
        /// </summary>
        public static void Install()
        {
            if (installed) return;
            installed = true;
            Application.AddMessageFilter(new clsShortcutRemap());
            Application.Idle += Application_Idle;
        }

        private static bool installed;
    }
}
