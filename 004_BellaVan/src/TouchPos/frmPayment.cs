/*
 * Collects how an invoice's payable amount is settled in a touch POS dialog: at most one cash line
 * plus any number of card-reader lines, each amount entered through frmNumPad. Ask builds the
 * dialog, shows it modally and returns Payments only when it closes with OK, otherwise null. Every
 * edit changes _lines and then calls RefreshView, which rebuilds the rows and the
 * received/remaining summary; Settle and RemoveLine then decide where keyboard focus lands.
 * Confirm builds a new list in which cash is capped at what the cards leave unpaid, and any
 * shortfall stays as customer credit once the user agrees. Card amounts can be pushed to a PcPos
 * device linked to that bank.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes.PcPos;
using BellaVan.TouchPos.Controls;

namespace BellaVan.TouchPos {
    public class frmPayment : PosDialog {
        const string CashTitle = "نقد";

        /// <summary>
        /// Clamped to zero or more in the constructor, so a negative invoice amount is handled as
        /// 0.
        /// </summary>
        readonly decimal _payable;
        readonly string _unit;
        readonly FlowLayoutPanel _list;
        readonly Label _lblEmpty;
        readonly Label _lblReceived;
        readonly Label _lblRemaining;
        readonly PosButton _btnOk;
        readonly PosButton _btnCash;
        /// <summary>
        /// Working list of entered payments; the constructor merge and EditCash together keep at
        /// most one IsCash line in it.
        /// </summary>
        readonly List<PosPayment> _lines = new List<PosPayment>();

        public frmPayment(decimal payable, IList<PosCardReader> readers, IEnumerable<PosPayment> initial, string currencyUnit) {
            _payable = Math.Max(0, payable);
            _unit = string.IsNullOrWhiteSpace(currencyUnit) ? "ریال" : currencyUnit.Trim();
            if (initial != null) {
                // Null entries and non-positive amounts are dropped. Several cash entries fold
                // into the first one, e.g. 30,000 and 20,000 become one 50,000 line; non-cash
                // entries are each stored as a Clone() result.
                foreach (var p in initial.Where(p => p != null && p.Amount > 0)) {
                    // نقد چندبار با هم یک سطر می‌شود
                    var exists = p.IsCash ? _lines.FirstOrDefault(l => l.IsCash) : null;
                    if (exists != null) exists.Amount += p.Amount;
                    else _lines.Add(p.Clone());
                }
            }

            Text = "دریافت وجه";
            BackColor = PosTheme.Background;
            Font = PosTheme.Font(10F);
            RightToLeft = RightToLeft.Yes;
            KeyPreview = true;
            var wa = Screen.FromPoint(Cursor.Position).WorkingArea;
            // Targets 980x680 but shrinks to the working area of the screen under the cursor,
            // leaving a 40-pixel margin.
            ClientSize = new Size(Math.Min(980, wa.Width - 40), Math.Min(680, wa.Height - 40));

            var lblTitle = new Label {
                Text = "دریافت وجه", Dock = DockStyle.Top, Height = 58,
                Font = PosTheme.Font(15F, FontStyle.Bold), ForeColor = Color.White, BackColor = PosTheme.Header,
                TextAlign = ContentAlignment.MiddleCenter
            };
            MakeDraggable(lblTitle);
            var lblPayable = new Label {
                Text = "مبلغ فاکتور:  " + Persian.Money(_payable) + " " + _unit,
                Dock = DockStyle.Top, Height = 64,
                Font = PosTheme.Font(18F, FontStyle.Bold), ForeColor = PosTheme.AccentDark,
                BackColor = PosTheme.Surface, TextAlign = ContentAlignment.MiddleCenter
            };

            // ---------- راست: گزینه‌های دریافت ----------
            var layout = new TableLayoutPanel {
                Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1,
                Padding = new Padding(10, 8, 10, 4)
            };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 46F));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 54F));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));

            var leftCol = new Panel { Dock = DockStyle.Fill, Margin = new Padding(4), BackColor = PosTheme.Background };
            var btnGrid = new FlowLayoutPanel {
                Dock = DockStyle.Fill, AutoScroll = true,
                FlowDirection = FlowDirection.LeftToRight, WrapContents = true,
                Padding = new Padding(2)
            };
            _btnCash = new PosButton {
                Text = CashTitle, SubText = "وجه نقد", Size = new Size(196, 76), Margin = new Padding(5),
                Color = PosTheme.Success, Font = PosTheme.Font(14F, FontStyle.Bold), KeyboardFocus = true
            };
            // After the cash pad closes, Settle moves focus to OK when the invoice is covered,
            // otherwise back to this button.
            _btnCash.Click += (s, e) => { EditCash(); Settle(_btnCash); };
            btnGrid.Controls.Add(_btnCash);
            if (readers != null) {
                foreach (var r in readers) {
                    // The reader is captured per button, so each click handler adds a line for its
                    // own reader.
                    var reader = r;
                    var b = new PosButton {
                        Text = reader.Name, SubText = string.IsNullOrEmpty(reader.Detail) ? "" : Persian.Digits(reader.Detail),
                        Size = new Size(196, 76), Margin = new Padding(5),
                        Color = PosTheme.Header, Font = PosTheme.Font(13F, FontStyle.Bold), KeyboardFocus = true
                    };
                    b.Click += (s, e) => { AddCard(reader); Settle(b); };
                    btnGrid.Controls.Add(b);
                }
            }
            // With no readers only the cash button and this hint appear in the grid.
            if (readers == null || readers.Count == 0) {
                btnGrid.Controls.Add(new Label {
                    Text = "کارتخوانی تعریف نشده است.\nبانک‌های «خودمان» را در تعریف بانک وارد کنید تا اینجا نمایش داده شوند.",
                    AutoSize = false, Size = new Size(400, 70), Margin = new Padding(6),
                    Font = PosTheme.Font(9.5F), ForeColor = PosTheme.MutedText, TextAlign = ContentAlignment.MiddleRight
                });
            }
            leftCol.Controls.Add(btnGrid);
            // The caption is added after the Fill grid so it docks first and takes the top edge;
            // the grid fills what is left.
            leftCol.Controls.Add(Caption("روش پرداخت را لمس کنید (برای هر کارت یک بار)"));

            // ---------- چپ: مبالغ ثبت‌شده ----------
            var rightCol = new Panel { Dock = DockStyle.Fill, Margin = new Padding(4), BackColor = PosTheme.Surface };
            _list = new FlowLayoutPanel {
                Dock = DockStyle.Fill, AutoScroll = true,
                FlowDirection = FlowDirection.TopDown, WrapContents = false,
                Padding = new Padding(6), BackColor = PosTheme.Surface
            };
            // Rows are given a fixed width, so they must be re-fitted whenever the list changes
            // size.
            _list.Resize += (s, e) => FitRows();
            _lblEmpty = new Label {
                Dock = DockStyle.Fill, Text = "هنوز مبلغی ثبت نشده است.\n«نقد» یا کارتخوان را لمس کنید.",
                Font = PosTheme.Font(11F), ForeColor = PosTheme.MutedText, BackColor = PosTheme.Surface,
                TextAlign = ContentAlignment.MiddleCenter
            };
            rightCol.Controls.Add(_list);
            // _lblEmpty and _list both fill the same area; RefreshView makes exactly one of them
            // visible.
            rightCol.Controls.Add(_lblEmpty);
            rightCol.Controls.Add(Caption("دریافت‌های این فاکتور (لمس یا Enter: تغییر مبلغ  •  Delete: حذف)"));

            layout.Controls.Add(leftCol, 0, 0);
            layout.Controls.Add(rightCol, 1, 0);

            // ---------- پایین: خلاصه و دکمه‌ها ----------
            var total = new TableLayoutPanel {
                Dock = DockStyle.Bottom, Height = 62, ColumnCount = 2, RowCount = 1,
                BackColor = PosTheme.Surface, Padding = new Padding(14, 4, 14, 4)
            };
            total.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 55F));
            total.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45F));
            _lblReceived = new Label {
                Dock = DockStyle.Fill, Font = PosTheme.Font(12F, FontStyle.Bold), ForeColor = PosTheme.Text,
                TextAlign = ContentAlignment.MiddleLeft
            };
            _lblRemaining = new Label {
                Dock = DockStyle.Fill, Font = PosTheme.Font(14F, FontStyle.Bold),
                TextAlign = ContentAlignment.MiddleRight
            };
            total.Controls.Add(_lblReceived, 0, 0);
            total.Controls.Add(_lblRemaining, 1, 0);

            var actions = new FlowLayoutPanel {
                Dock = DockStyle.Bottom, Height = 86, Padding = new Padding(12),
                FlowDirection = FlowDirection.LeftToRight, BackColor = PosTheme.Background
            };
            _btnOk = new PosButton {
                Text = "ثبت دریافت", SubText = "Ctrl+Enter", Size = new Size(260, 62),
                Color = PosTheme.Success, Font = PosTheme.Font(14F, FontStyle.Bold), KeyboardFocus = true
            };
            _btnOk.Click += (s, e) => Confirm();
            var btnNone = new PosButton {
                Text = "بدون دریافت", SubText = "همه مبلغ نسیه", Size = new Size(220, 62),
                Color = PosTheme.Warning, Outline = true, KeyboardFocus = true
            };
            btnNone.Click += (s, e) => NoPayment();
            var btnCancel = new PosButton {
                Text = "انصراف", SubText = "فاکتور ثبت نشود (Esc)", Size = new Size(170, 62),
                Color = PosTheme.MutedText, Outline = true, KeyboardFocus = true
            };
            // Payments stays null on cancel, so Ask returns null and the invoice is not saved.
            btnCancel.Click += (s, e) => DialogResult = DialogResult.Cancel;
            actions.Controls.Add(_btnOk);
            actions.Controls.Add(btnNone);
            actions.Controls.Add(btnCancel);

            // WinForms docks the last-added controls first, so the title takes the very top, the
            // payable label sits under it, actions take the bottom with the totals above them, and
            // layout fills the middle.
            Controls.Add(layout);
            Controls.Add(total);
            Controls.Add(actions);
            Controls.Add(lblPayable);
            Controls.Add(lblTitle);

            RefreshView();
            // When the initial lines already cover the invoice, OK gets focus so a single Enter
            // confirms.
            ActiveControl = (_lines.Count > 0 && Remaining <= 0) ? (Control)_btnOk : _btnCash;
        }

        // مبالغ به همان واحد کشور؛ null یعنی انصراف
        public List<PosPayment> Payments { get; private set; }

        public static List<PosPayment> Ask(IWin32Window owner, decimal payable, IList<PosCardReader> readers,
            IEnumerable<PosPayment> initial, string currencyUnit) {
            // Payments is read before the using block disposes the dialog.
            using (var f = new frmPayment(payable, readers, initial, currencyUnit))
                return f.ShowDialog(owner) == DialogResult.OK ? f.Payments : null;
        }

        decimal Cash { get { return _lines.Where(l => l.IsCash).Sum(l => l.Amount); } }
        decimal Cards { get { return _lines.Where(l => !l.IsCash).Sum(l => l.Amount); } }
        /// <summary>
        /// Goes negative when cash overshoots, which RefreshView shows as change: payable 100,000,
        /// card 60,000, cash 50,000 gives -10,000.
        /// </summary>
        decimal Remaining { get { return _payable - Cash - Cards; } }

        void EditCash() {
            var cur = _lines.FirstOrDefault(l => l.IsCash);
            decimal minimum = cur != null ? cur.Amount : 0;
            // The cash that would exactly settle the invoice: payable 100,000, card 70,000,
            // current cash 10,000 leaves 20,000 remaining, so 30,000 is handed to the pad.
            decimal max = minimum + Math.Max(0, Remaining);
            decimal? v = frmNumPad.Ask(this, "مبلغ نقد (" + _unit + ")", max, false);
            // Null means the pad was dismissed, so nothing changes; zero or less removes the cash
            // line.
            if (v == null) return;
            if (v <= 0) {
                if (cur != null) _lines.Remove(cur);
            } else if (cur == null) {
                // A new cash line is inserted first so it is listed as row 1.
                _lines.Insert(0, new PosPayment { BankId = 0, Title = CashTitle, Amount = v.Value });
            } else cur.Amount = v.Value;
            RefreshView();
        }

        void AddCard(PosCardReader reader) {
            // Capacity ignores cash: cards alone may never exceed the invoice, while cash may,
            // producing change. Payable 100,000 with 80,000 on cards gives capacity 20,000.
            decimal capacity = _payable - Cards;
            if (capacity <= 0) {
                Warn("جمع کارت‌ها به اندازه کل مبلغ فاکتور است. برای تغییر، مبلغ یکی از کارت‌ها را اصلاح کنید.");
                return;
            }
            // The suggested amount is the remainder clipped to 0..capacity, so it is 0 when cash
            // already covers everything.
            decimal suggest = Math.Min(capacity, Math.Max(0, Remaining));
            decimal? v = frmNumPad.Ask(this, "کارتخوان " + reader.Name + " (" + _unit + ")", suggest, false);
            if (v == null || v <= 0) return;
            if (v > capacity) {
                Warn("مبلغ کارت از مبلغ فاکتور بیشتر است. حداکثر: " + Persian.Money(capacity) + " " + _unit);
                return;
            }
            // Each tap adds a separate line, even for the same reader, so two cards on one device
            // become two lines.
            _lines.Add(new PosPayment { BankId = reader.BankId, Title = reader.Name, Amount = v.Value });
            // The line is added before sending so SendToPcPos can find its title by bank id.
            SendToPcPos(reader.BankId, v.Value);
            RefreshView();
        }

        // ارسال مبلغ روی کارتخوان PcPos متصل به این بانک
        void SendToPcPos(int bankId, decimal amount) {
            // Readers without a PcPos link are skipped silently.
            if (!PcPosService.IsLinked(bankId)) return;
            // The device is sent rials; when the unit text contains the toman word the amount is
            // multiplied by 10, e.g. 50,000 becomes 500,000.
            decimal amountRial = _unit.Contains("تومان") ? amount * 10 : amount;
            // The device name is the title of the first line with this bank id, or a generic label
            // if none matches.
            string bank = _lines.Where(l => l.BankId == bankId).Select(l => l.Title).FirstOrDefault() ?? "کارتخوان";
            if (AppMessageBox.Show(this, "مبلغ " + Persian.Money(amount) + " " + _unit
                + (amountRial != amount ? " (" + Persian.Money(amountRial) + " ریال)" : "")
                + " روی دستگاه «" + bank + "» نمایش داده شود؟",
                "ارسال به PcPos", MessageBoxButtons.YesNo) != DialogResult.Yes) return;
            amount = amountRial;
            // Failure results are posted through BeginInvoke onto the form's thread and dropped
            // once the form is disposed; null or successful results are ignored.
            PcPosService.Send(bankId, amount, r => {
                if (r != null && !r.Success && !IsDisposed)
                    BeginInvoke((Action)(() => Warn("PcPos: " + r.Message)));
            });
        }

        void EditLine(PosPayment line) {
            if (line.IsCash) { EditCash(); return; }
            // A card may grow to whatever the other cards leave: payable 100,000, cards 30,000 and
            // 50,000, editing the 50,000 line gives others 30,000 and max 70,000.
            decimal others = Cards - line.Amount;
            decimal max = _payable - others;
            decimal? v = frmNumPad.Ask(this, "کارتخوان " + line.Title + " (" + _unit + ")", line.Amount, false);
            if (v == null) return;
            if (v <= 0) _lines.Remove(line);
            else {
                // An over-limit amount only warns and returns, leaving the line and the view
                // unchanged.
                if (v > max) { Warn("مبلغ کارت از مبلغ فاکتور بیشتر است. حداکثر: " + Persian.Money(max) + " " + _unit); return; }
                line.Amount = v.Value;
                // The changed amount is offered to the device again.
                SendToPcPos(line.BankId, v.Value);
            }
            RefreshView();
        }

        void Confirm() {
            decimal cards = Cards;
            // Cash is capped at what cards leave unpaid: payable 100,000, cards 60,000, cash
            // 50,000 records 40,000 cash, the extra 10,000 being change. Math.Max guards cards
            // above the payable, which initial lines can bring in.
            decimal cash = Math.Min(Cash, Math.Max(0, _payable - cards));
            var result = new List<PosPayment>();
            if (cash > 0) result.Add(new PosPayment { BankId = 0, Title = CashTitle, Amount = cash });
            // The result lists cash first, then the card lines in entry order, with zero amounts
            // skipped.
            result.AddRange(_lines.Where(l => !l.IsCash && l.Amount > 0).Select(l => l.Clone()));
            decimal rest = _payable - result.Sum(p => p.Amount);
            // Any unpaid rest needs a yes answer; a no keeps the dialog open with the lines
            // intact.
            if (rest > 0) {
                string question = result.Count == 0
                    ? "هیچ مبلغی دریافت نشده است. کل فاکتور نسیه (بدهکار در حساب مشتری) ثبت شود؟"
                    : "مبلغ " + Persian.Money(rest) + " " + _unit + " دریافت نشده و به حساب مشتری بدهکار (نسیه) می‌ماند. ادامه می‌دهید؟";
                if (!Ask(question)) return;
            }
            Payments = result;
            DialogResult = DialogResult.OK;
        }

        void NoPayment() {
            // The question is asked only when something was entered. An empty list, unlike null,
            // tells Ask's caller the invoice is saved with no payment.
            if (_lines.Count > 0 && !Ask("مبالغ واردشده پاک شود و کل فاکتور بدون دریافت (نسیه) ثبت شود؟")) return;
            Payments = new List<PosPayment>();
            DialogResult = DialogResult.OK;
        }

        // ---------- نمایش ----------
        void RefreshView() {
            _list.SuspendLayout();
            // Old rows are disposed, since clearing the collection alone does not dispose them.
            // Rows are rebuilt on every refresh, so a held row reference goes stale and RowOf must
            // be used afterwards.
            foreach (Control c in _list.Controls.Cast<Control>().ToList()) c.Dispose();
            _list.Controls.Clear();
            int n = 0;
            // Rows are numbered from 1 in list order.
            foreach (var line in _lines) _list.Controls.Add(Row(line, ++n));
            _list.ResumeLayout();
            FitRows();
            _lblEmpty.Visible = _lines.Count == 0;
            _list.Visible = _lines.Count > 0;

            decimal received = Cash + Cards;
            decimal remain = Remaining;
            _lblReceived.Text = "دریافتی:  " + Persian.Money(received)
                + "     (نقد " + Persian.Money(Cash) + "  •  کارت " + Persian.Money(Cards) + ")";
            if (remain > 0) {
                _lblRemaining.Text = "باقی‌مانده (نسیه):  " + Persian.Money(remain);
                _lblRemaining.ForeColor = PosTheme.AccentDark;
            } else if (remain < 0) {
                _lblRemaining.Text = "پول خرد به مشتری:  " + Persian.Money(-remain);
                _lblRemaining.ForeColor = PosTheme.Warning;
            } else {
                _lblRemaining.Text = "تسویه کامل ✓";
                _lblRemaining.ForeColor = PosTheme.SuccessDark;
            }
            // The OK caption changes for a partial payment; with nothing received or full
            // settlement it keeps the plain text.
            _btnOk.Text = remain > 0 && received > 0 ? "ثبت دریافت (با مانده)" : "ثبت دریافت";
            _btnOk.Invalidate();
        }

        Control Row(PosPayment line, int number) {
            var row = new PaymentRow(line) { Height = 62, Margin = new Padding(0, 0, 0, 6), Cursor = Cursors.Hand };
            var stripe = new Panel { Dock = DockStyle.Right, Width = 7, BackColor = line.IsCash ? PosTheme.Success : PosTheme.Header };
            var title = new Label {
                Dock = DockStyle.Fill,
                Text = Persian.Number(number) + ".  " + (line.IsCash ? CashTitle : "کارت  •  " + line.Title),
                Font = PosTheme.Font(12F, FontStyle.Bold), ForeColor = PosTheme.Text,
                TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(0, 0, 10, 0), Cursor = Cursors.Hand
            };
            var amount = new Label {
                Dock = DockStyle.Left, Width = 190,
                Text = Persian.Money(line.Amount),
                Font = PosTheme.Font(15F, FontStyle.Bold), ForeColor = PosTheme.AccentDark,
                TextAlign = ContentAlignment.MiddleCenter, Cursor = Cursors.Hand
            };
            var remove = new PosButton {
                Text = "حذف", Dock = DockStyle.Left, Width = 78,
                Color = PosTheme.Accent, Outline = true, Radius = 10,
                Font = PosTheme.Font(10.5F, FontStyle.Bold), TabStop = false
            };
            remove.Click += (s, e) => RemoveLine(line);
            // One handler is shared so tapping the title, the amount or the blank row area all
            // edit the line.
            EventHandler editClick = (s, e) => EditRow(line);
            title.Click += editClick;
            amount.Click += editClick;
            row.Click += editClick;
            // Title fills while the others dock later: the stripe takes the right edge, remove the
            // left edge, and amount sits beside remove.
            row.Controls.Add(title);
            row.Controls.Add(amount);
            row.Controls.Add(remove);
            row.Controls.Add(stripe);
            return row;
        }

        /// <summary>
        /// Focusable row panel that remembers its PosPayment, used by RowOf and by the
        /// Enter/Space/Delete handling in ProcessCmdKey.
        /// </summary>
        sealed class PaymentRow : Panel {
            public PaymentRow(PosPayment line) {
                Line = line;
                // Selectable lets a plain panel take focus; ResizeRedraw repaints the focus border
                // when the width changes.
                SetStyle(ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.OptimizedDoubleBuffer, true);
                TabStop = true;
                Padding = new Padding(3);
                BackColor = PosTheme.Background;
            }
            public PosPayment Line { get; private set; }

            protected override void OnMouseDown(MouseEventArgs e) {
                base.OnMouseDown(e);
                // Clicking takes focus so the highlight and the keyboard actions follow the tapped
                // row.
                Focus();
            }

            protected override void OnGotFocus(EventArgs e) {
                base.OnGotFocus(e);
                BackColor = PosTheme.Lighten(PosTheme.Accent, 0.88F);
                var host = Parent as ScrollableControl;
                // Keeps the focused row visible when arrow keys move into a scrolled part of the
                // list.
                if (host != null) host.ScrollControlIntoView(this);
                Invalidate();
            }

            protected override void OnLostFocus(EventArgs e) {
                base.OnLostFocus(e);
                BackColor = PosTheme.Background;
                Invalidate();
            }

            protected override void OnPaint(PaintEventArgs e) {
                base.OnPaint(e);
                // The 3-pixel border appears only while focused; the 1.5 offset and
                // Width-3/Height-3 keep the whole stroke inside the panel.
                if (!Focused) return;
                using (var pen = new Pen(PosTheme.Accent, 3F))
                    e.Graphics.DrawRectangle(pen, 1.5F, 1.5F, Width - 3, Height - 3);
            }
        }

        // هر ردیف ناحیه مبالغ در همان عرض فهرست باشد
        void FitRows() {
            // At least 200 pixels wide; the padding and 2 extra pixels are subtracted from the
            // list's client width.
            int w = Math.Max(200, _list.ClientSize.Width - _list.Padding.Horizontal - 2);
            foreach (Control c in _list.Controls)
                c.Width = w;
        }

        void Settle(Control stay) {
            // Does nothing once the dialog is closing or disposed, since a pad or message box may
            // have finished after the result was set.
            if (IsDisposed || DialogResult != DialogResult.None) return;
            // Full settlement sends focus to OK; otherwise focus returns to the control that
            // started the action.
            if (_lines.Count > 0 && Remaining <= 0) _btnOk.Focus();
            else if (stay != null && !stay.IsDisposed) stay.Focus();
        }

        PaymentRow RowOf(PosPayment line) {
            return _list.Controls.OfType<PaymentRow>().FirstOrDefault(r => r.Line == line);
        }

        void EditRow(PosPayment line) {
            EditLine(line);
            var row = RowOf(line);
            // Looked up after the edit because RefreshView rebuilt the rows; a removed line has no
            // row, so focus falls back to the cash button.
            Settle(row ?? (Control)_btnCash);
        }

        void RemoveLine(PosPayment line) {
            int index = _lines.IndexOf(line);
            _lines.Remove(line);
            RefreshView();
            // Focus moves to the line now at the removed index, or the last one: removing row 3 of
            // 3 focuses the new row 2. With nothing left, cash is focused.
            Control next = _lines.Count > 0 ? RowOf(_lines[Math.Min(Math.Max(index, 0), _lines.Count - 1)]) : null;
            (next ?? (Control)_btnCash).Focus();
        }

        static Label Caption(string text) {
            return new Label {
                Text = text, Dock = DockStyle.Top, Height = 34, Font = PosTheme.Font(10F, FontStyle.Bold),
                ForeColor = PosTheme.MutedText, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(0, 0, 8, 0)
            };
        }

        void Warn(string text) {
            AppMessageBox.Show(this, text, "دریافت وجه",
                MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,
                MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading);
        }

        bool Ask(string text) {
            return AppMessageBox.Show(this, text, "دریافت وجه", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) == DialogResult.Yes;
        }

        // ---------- ناوبری با کلیدهای جهت؛ الویت فرم بر کلید جهت در ردیف‌ها ----------
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            // A focused payment row turns Enter, Space and Delete into edit or remove actions.
            var row = ActiveControl as PaymentRow;
            switch (keyData) {
                // Arrow keys are consumed here so MoveFocus handles them before child controls see
                // them.
                case Keys.Left: case Keys.Up: case Keys.Right: case Keys.Down:
                    MoveFocus(keyData);
                    return true;
                case Keys.Control | Keys.Enter:
                    Confirm();
                    return true;
                case Keys.Return:
                case Keys.Space:
                    if (row != null) { EditRow(row.Line); return true; }
                    // Enter confirms unless a PosButton is focused, where base handling lets that
                    // button act; Space outside a row also falls through.
                    if (keyData == Keys.Return && !(ActiveControl is PosButton)) { Confirm(); return true; }
                    break;
                case Keys.Delete:
                    // Delete acts only on a focused row; elsewhere it goes to the base handler.
                    if (row != null) { RemoveLine(row.Line); return true; }
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
