/*
 * Runs a touch dialog that picks the invoice customer in one of three ways: tapping a registered
 * customer found by search, confirming a typed mobile number as a walk-in customer, or choosing
 * the cash customer. Typing in the search box, from the physical keyboard or the on-screen pad,
 * refreshes the mobile button at once and restarts a 250 ms timer, so the search runs only after
 * typing pauses. Customer, Mobile and Cleared report the choice once DialogResult is OK. Digits
 * are shown in Persian form and converted to ASCII before they are validated or searched.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BellaVan.TouchPos
{
    /// <summary>
    /// Pick/clear a customer for the invoice header. Tap a row to choose; the big
    /// buttons switch to a walk-in cash customer or clear the selection.
    /// </summary>
    public class frmCustomerPick : PosDialog
    {
        private readonly PosService _service;
        private readonly TextBox _text;
        private readonly Controls.TileGrid _grid;
        private readonly Label _hint;
        private readonly Controls.PosButton _btnMobile;
        /// <summary>
        /// Restarted on every text change; its Tick stops it and runs a single Search, so a burst
        /// of keystrokes causes one service call.
        /// </summary>
        private readonly Timer _debounce = new Timer { Interval = 250 };

        public frmCustomerPick(PosService service, string initialText, PosCustomer cashCustomer = null)
        {
            _service = service;
            BackColor = PosTheme.Background;
            RightToLeft = RightToLeft.Yes;
            KeyPreview = true;

            // Fits the dialog to the working area of the screen under the cursor, capped at
            // 1040×740 with a 40 px margin on smaller screens.
            Rectangle wa = Screen.FromPoint(Cursor.Position).WorkingArea;
            ClientSize = new Size(Math.Min(1040, wa.Width - 40), Math.Min(740, wa.Height - 40));

            Label title = new Label
            {
                Text = "مشتری فاکتور", Dock = DockStyle.Top, Height = 64,
                Font = PosTheme.Font(16, FontStyle.Bold), ForeColor = Color.White,
                BackColor = PosTheme.Header, TextAlign = ContentAlignment.MiddleCenter
            };
            MakeDraggable(title);

            // --- input row -----------------------------------------------------
            Panel inputPanel = new Panel
            {
                Dock = DockStyle.Top, Height = 88,
                BackColor = PosTheme.Surface, Padding = new Padding(12)
            };
            DialogButton btnKeyboard = new DialogButton
            {
                Text = "کیبورد", SubText = "جستجوی نام", Dock = DockStyle.Left, Width = 130,
                Color = PosTheme.Header, Font = PosTheme.Font(11, FontStyle.Bold)
            };
            btnKeyboard.Click += delegate { ShowTouchKeyboard(); };
            _text = new TextBox
            {
                BorderStyle = BorderStyle.None, Font = PosTheme.Font(26, FontStyle.Bold),
                ForeColor = PosTheme.Text, TextAlign = HorizontalAlignment.Center,
                Text = Persian.Digits(initialText ?? "")
            };
            // UpdateState runs immediately so the mobile button follows each keystroke, while the
            // search waits for the debounce.
            _text.TextChanged += delegate { _debounce.Stop(); _debounce.Start(); UpdateState(); };
            _text.KeyPress += delegate(object s, KeyPressEventArgs e)
            {
                if (e.KeyChar >= '0' && e.KeyChar <= '9')   // type Persian digits anywhere
                    e.KeyChar = (char)(0x06F0 + (e.KeyChar - '0'));
            };
            _debounce.Tick += delegate { _debounce.Stop(); Search(); };
            inputPanel.Controls.Add(_text);
            inputPanel.Controls.Add(btnKeyboard);
            inputPanel.Layout += delegate
            {
                // Gives the text box the width left after padding, the keyboard button and a 12 px
                // gap, e.g. 690 − 24 − 130 − 12 = 524, never less than 100.
                int txtW = inputPanel.ClientSize.Width - inputPanel.Padding.Horizontal - btnKeyboard.Width - 12;
                _text.Width = Math.Max(100, txtW);
                _text.Left = inputPanel.Padding.Left + btnKeyboard.Width + 12;
                _text.Top = Math.Max(0, (inputPanel.ClientSize.Height - _text.Height) / 2);
            };

            // --- hint line ------------------------------------------------------
            _hint = new Label
            {
                Dock = DockStyle.Top, Height = 46,
                Font = PosTheme.Font(11.5f, FontStyle.Bold), ForeColor = PosTheme.MutedText,
                TextAlign = ContentAlignment.MiddleCenter
            };

            // --- right pad: compact numeric keypad fuelling the search box,
            //     with the green «ثبت موبایل» button fixed at its bottom ------------
            Panel pad = new Panel { Dock = DockStyle.Right, Width = 350, Padding = new Padding(8, 4, 8, 8) };

            TableLayoutPanel keypad = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 4,
                Padding = new Padding(0, 0, 0, 6), RightToLeft = RightToLeft.No
            };
            for (int i = 0; i < 3; i++) keypad.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33f));
            for (int i = 0; i < 4; i++) keypad.RowStyles.Add(new RowStyle(SizeType.Percent, 25f));

            string[] keys = { "7", "8", "9", "4", "5", "6", "1", "2", "3", "⌫", "0", "C" };
            for (int i = 0; i < keys.Length; i++)
            {
                string key = keys[i];
                DialogButton b = new DialogButton
                {
                    Text = key == "⌫" ? "حذف" : (key == "C" ? "پاک" : Persian.Digits(key)),
                    Dock = DockStyle.Fill, Margin = new Padding(5),
                    Color = (key.Length == 1 && char.IsDigit(key[0])) ? PosTheme.Neutral : PosTheme.NeutralDark,
                    ForeColor = PosTheme.Text, Font = PosTheme.Font(22, FontStyle.Bold)
                };
                b.Click += delegate { Press(key); };
                // Row-major placement: index i goes to column i % 3 and row i / 3, so "⌫" at index
                // 9 lands in column 0 of the bottom row.
                keypad.Controls.Add(b, i % 3, i / 3);
            }

            // Confirms the phone number (pad or physical keyboard) → walk-in customer.
            _btnMobile = new DialogButton
            {
                Text = "ثبت موبایل", Dock = DockStyle.Bottom, Height = 88, Margin = new Padding(0),
                Color = PosTheme.Success, Font = PosTheme.Font(15, FontStyle.Bold)
            };
            _btnMobile.Click += delegate { AcceptMobile(); };

            pad.Controls.Add(keypad);
            pad.Controls.Add(_btnMobile);

            // --- result tiles ----------------------------------------------------
            _grid = new Controls.TileGrid
            {
                Dock = DockStyle.Fill, TileStyle = TouchPos.Controls.TileStyle.Row, RowHeight = 84,
                EmptyText = "نام، موبایل یا کد مشتری را بنویسید"
            };
            _grid.TileClick += delegate(object s, Controls.TileEventArgs e)
            {
                PosCustomer c = e.Tile.Tag as PosCustomer;
                if (c == null) return;
                Customer = c;
                Mobile = c.Mobile;
                // Only tiles tagged with a PosCustomer close the dialog; Cleared stays false, so
                // the caller sees a registered customer and its stored mobile.
                DialogResult = DialogResult.OK;
            };

            // --- bottom bar -------------------------------------------------------
            FlowLayoutPanel bar = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom, Height = 84, Padding = new Padding(12),
                FlowDirection = FlowDirection.LeftToRight, BackColor = PosTheme.Surface
            };
            DialogButton btnCash = new DialogButton
            {
                Text = "مشتری نقدی", SubText = cashCustomer != null ? cashCustomer.Name : "بدون مشتری",
                Size = new Size(240, 62), Color = PosTheme.Header, Outline = true
            };
            // Cash choice: both results are cleared and Cleared marks it, which tells it apart
            // from a walk-in mobile where Mobile is set.
            btnCash.Click += delegate { Customer = null; Mobile = null; Cleared = true; DialogResult = DialogResult.OK; };
            DialogButton btnCancel = new DialogButton
            {
                Text = "انصراف", Size = new Size(160, 62), Color = PosTheme.MutedText, Outline = true
            };
            btnCancel.Click += delegate { DialogResult = DialogResult.Cancel; };
            bar.Controls.Add(btnCash);
            bar.Controls.Add(btnCancel);

            // Docking is applied from the last added control first, so title, input row and hint
            // stack from the top, the bar sits at the bottom, the pad on the right, and the grid
            // fills what remains.
            Controls.Add(_grid);
            Controls.Add(pad);
            Controls.Add(bar);
            Controls.Add(_hint);
            Controls.Add(inputPanel);
            Controls.Add(title);

            // Initialises the mobile button and loads the first results, including for any
            // initialText passed in.
            UpdateState();
            Search();
        }

        /// <summary>طول شماره موبایل ایران با صفر ابتدا.</summary>
        private const int MobileLength = 11; // 09 + ۹ رقم

        public PosCustomer Customer { get; private set; }
        public string Mobile { get; private set; }
        public bool Cleared { get; private set; }    // walk-in cash customer chosen

        // ---- mobile handling -------------------------------------------------------

        /// <summary>
        /// Normalizes a mobile number to the canonical 09XXXXXXXXX form, or returns
        /// null when it is not a valid Iranian mobile number.
        /// </summary>
        public static string NormalizeMobile(string text)
        {
            string s = Ascii(text);
            // Keep digits only (separators, signs and codes are dropped).
            s = new string(s.Where(char.IsDigit).ToArray());
            // Accepts the country-code form and the form without the leading zero, e.g. "+98 912
            // 123 4567" gives digits "989121234567", which becomes "09121234567"; null or empty
            // input ends up null.
            if (s.StartsWith("98") && s.Length == 12) s = "0" + s.Substring(2);
            else if (s.Length == 10 && s.StartsWith("9")) s = "0" + s;
            return System.Text.RegularExpressions.Regex.IsMatch(s, @"^09\d{9}$") ? s : null;
        }

        private static string Ascii(string text)
        {
            // Null and empty both give "", so callers never need their own null checks.
            if (string.IsNullOrEmpty(text)) return "";
            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                // Converts U+06F0..U+06F9 and U+0660..U+0669 digits to ASCII and keeps every other
                // character, so the result has the same length as the input.
                if (c >= (char)0x06F0 && c <= (char)0x06F9) sb.Append((char)('0' + (c - 0x06F0)));
                else if (c >= (char)0x0660 && c <= (char)0x0669) sb.Append((char)('0' + (c - 0x0660)));
                else sb.Append(c);
            }
            return sb.ToString();
        }

        private static string FormatMobile(string mobile)
        {
            // Expects an 11-character normalized number and splits it 4-3-4, e.g. "09121234567"
            // becomes "0912 123 4567" before the digits are converted.
            return Persian.Digits(mobile.Substring(0, 4) + " " + mobile.Substring(4, 3) + " " + mobile.Substring(7));
        }

        /// <summary>Shows the Windows touch keyboard (TabTip).</summary>
        internal static void ShowTouchKeyboard()
        {
            try
            {
                // ProgramW6432 points to the 64-bit Program Files folder even in a 32-bit process;
                // the ProgramFiles folder is the fallback.
                string progFiles = Environment.GetEnvironmentVariable("ProgramW6432")
                                   ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                string tabTip = Path.Combine(progFiles, @"Common Files\microsoft shared\ink\TabTip.exe");
                // Falls back to the On-Screen Keyboard when TabTip is not installed, and any
                // launch failure is swallowed so the dialog stays usable.
                Process.Start(File.Exists(tabTip) ? tabTip : "osk.exe");
            }
            catch (Exception) { }
        }

        private void AcceptMobile()
        {
            string mobile = NormalizeMobile(_text.Text);
            // An invalid number leaves the dialog open, so Enter and the green button do nothing
            // until the text normalizes.
            if (mobile == null) return;
            Customer = null;       // walk-in, matched by phone number
            Mobile = mobile;
            DialogResult = DialogResult.OK;
        }

        /// <summary>Enter works with the physical keyboard too.</summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter is taken only for a valid mobile; otherwise the key goes on to the base
            // dialog's handling.
            if (keyData == Keys.Return && NormalizeMobile(_text.Text) != null)
            {
                AcceptMobile();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void Press(string key)
        {
            string t = _text.Text;
            if (key == "⌫")
                t = t.Length > 0 ? t.Substring(0, t.Length - 1) : t;
            else if (key == "C")
                t = "";
            else
            {
                string digits = Ascii(t);
                // Stops adding digits once the box holds 11 or more characters that are all
                // digits, e.g. "09121234567" refuses a twelfth; text containing letters is not
                // capped.
                if (digits.Length >= MobileLength && digits.All(char.IsDigit)) return;
                t += Persian.Digits(key);
            }
            _text.Text = t;
            // Keeps the caret at the end so keyboard typing continues after pad input.
            _text.SelectionStart = _text.Text.Length;
        }

        private void UpdateState()
        {
            // The button is enabled only for a number that normalizes.
            string mobile = NormalizeMobile(_text.Text);
            _btnMobile.Enabled = (mobile != null);
            string digits = Ascii(_text.Text).Trim();
            bool allDigits = digits.Length > 0 && digits.All(char.IsDigit);
            if (mobile != null)
            {
                _btnMobile.SubText = FormatMobile(mobile);
            }
            else if (allDigits && digits.Length < MobileLength
                     && (digits.StartsWith("0") || digits.StartsWith("9")))
            {
                _btnMobile.SubText = Persian.Number(MobileLength - digits.Length) + " رقم دیگر";
            }
            else
            {
                _btnMobile.SubText = "شماره ۱۱ رقمی (۰۹…)";
            }
            // Forces a repaint so the new subtext and enabled state appear at once.
            _btnMobile.Invalidate();
        }

        private void SetHint(string text, Color color)
        {
            _hint.Text = text;
            _hint.ForeColor = color;
        }

        private void Search()
        {
            string text = Ascii(_text.Text).Trim();
            List<PosCustomer> list;
            try
            {
                // Searches with the ASCII, trimmed text, so an empty box also queries the service
                // and the result list is shown.
                list = _service.SearchCustomers(text);
            }
            catch (Exception ex)
            {
                while (ex.InnerException != null) ex = ex.InnerException;
                _grid.SetTiles(new Controls.Tile[0]);
                SetHint("خطا در جستجوی مشتری: " + ex.Message, PosTheme.AccentDark);
                return;
            }

            // A valid mobile with no match gets its own empty text and hint, because the number
            // can still be accepted as a walk-in.
            bool mobile = NormalizeMobile(text) != null;

            _grid.EmptyText = text.Length == 0
                ? "نام، موبایل یا کد مشتری را بنویسید"
                : (mobile ? "مشتری ثبت‌شده‌ای با این شماره نیست" : "مشتری پیدا نشد");

            _grid.SetTiles(list.Select(c => new Controls.Tile
            {
                Title = c.Name,
                SubTitle = (string.IsNullOrWhiteSpace(c.Mobile) ? "بدون موبایل" : Persian.Digits(c.Mobile))
                           + "   •   کد " + Persian.Number(c.Code),
                Color = PosTheme.PaletteColor(c.Id),
                Tag = c
            }).ToArray());

            if (text.Length == 0)
                SetHint("مشتری گذری: شماره موبایل را بزنید   |   مشتری ثبت‌شده: نام یا کد را بنویسید",
                        PosTheme.MutedText);
            else if (mobile)
                SetHint(list.Count == 0
                        ? "✓ شماره معتبر است؛ دکمه‌ی سبز «ثبت موبایل» را بزنید"
                        : "✓ شماره معتبر است؛ «ثبت موبایل» را بزنید یا مشتری ثبت‌شده را از لیست انتخاب کنید",
                        PosTheme.SuccessDark);
            else if (text.All(char.IsDigit) && text.Length >= 3 && list.Count == 0)
                SetHint("شماره موبایل باید ۱۱ رقم و با ۰۹ شروع شود", PosTheme.AccentDark);
            else
                SetHint(Persian.Number(list.Count) + " مشتری پیدا شد؛ روی مشتری بزنید تا انتخاب شود",
                        PosTheme.MutedText);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Puts the focus and caret at the end of the search box when the dialog appears, so
            // typing appends to any initial text.
            _text.Focus();
            _text.SelectionStart = _text.Text.Length;
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is not in the Controls collection, so it is disposed here.
            if (disposing) _debounce.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Action button that never steals keyboard focus (the search box keeps it),
        /// so the physical keyboard and the on-screen pad can be used together.
        /// </summary>
        private class DialogButton : Controls.PosButton
        {
            public DialogButton()
            {
                // Not selectable and not a tab stop, so clicking it leaves the focus in the search
                // box.
                SetStyle(ControlStyles.Selectable, false);
                TabStop = false;
            }
        }
    }
}
