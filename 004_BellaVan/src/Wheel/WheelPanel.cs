using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace BellaVan.Wheel
{
    /// <summary>
    /// صفحهٔ گردونه شانس: انتخاب گردونه، نام و موبایل مشتری، چرخاندن با صدای کلیک،
    /// ثبت نتیجه با بازهٔ اعتبار جایزه و چاپ برگهٔ جایزه. در حالت نمایش (پروژکتور)
    /// فقط چرخ و دکمهٔ چرخاندن دیده می‌شوند.
    /// </summary>
    public class WheelPanel : UserControl
    {
        /// <summary>دکمهٔ «نمایش تمام‌صفحه» زده شد.</summary>
        public event EventHandler PresentClicked;

        private readonly Panel side = new Panel();
        private readonly ComboBox cmbWheel = new ComboBox();
        private readonly TextBox txtPerson = new TextBox();
        private readonly TextBox txtMobile = new TextBox();
        private readonly Button btnSpin;
        private readonly Button btnPresent;
        private readonly Button btnVoucher;
        private readonly Label lblResult = new Label();
        private readonly WheelCanvas canvas = new WheelCanvas();
        private readonly Timer timer = new Timer { Interval = 16 };

        private List<WheelItem> items = new List<WheelItem>();
        private WheelInfo wheel;
        private WheelSpin lastSpin;
        private bool presentation;
        private bool loading;
        private bool loadedOnce;

        // چرخش: زاویه از start به target در duration میلی‌ثانیه با کند شدن تدریجی
        private double startAngle, targetAngle;
        private DateTime spinStart;
        private double duration;
        private int targetIndex = -1;
        private int lastTick = -1;
        private static readonly Random rnd = new Random();
        private static byte[] clickWav;

        public WheelPanel()
        {
            DoubleBuffered = true;
            RightToLeft = RightToLeft.Yes;
            BackColor = Color.FromArgb(15, 23, 42);
            Font = new Font("Tahoma", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 178);

            side.Dock = DockStyle.Right;
            side.Width = 330;
            side.Padding = new Padding(18);
            side.BackColor = Color.FromArgb(30, 41, 59);

            cmbWheel.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbWheel.SelectedIndexChanged += (s, e) => { if (!loading) LoadItems(); };
            txtPerson.MaxLength = 100;
            txtMobile.MaxLength = 20;
            txtMobile.RightToLeft = RightToLeft.No;

            btnSpin = frmWheelReport.MakeButton("چرخاندن گردونه", Color.FromArgb(217, 119, 6), (s, e) => Spin(), 0);
            btnPresent = frmWheelReport.MakeButton("نمایش تمام‌صفحه (F11)", Color.FromArgb(37, 99, 235), (s, e) => { if (PresentClicked != null) PresentClicked(this, EventArgs.Empty); }, 0);
            btnVoucher = frmWheelReport.MakeButton("چاپ برگه جایزه", Color.FromArgb(124, 58, 237), (s, e) => PrintVoucher(), 0);
            btnVoucher.Enabled = false;
            var btnReport = frmWheelReport.MakeButton("گزارش چرخش‌ها", Color.FromArgb(100, 116, 139), (s, e) =>
            {
                using (var frm = new frmWheelReport(wheel == null ? 0 : wheel.Id)) frm.ShowDialog(FindForm());
            }, 0);

            lblResult.Dock = DockStyle.Top;
            lblResult.Height = 90;
            lblResult.ForeColor = Color.FromArgb(250, 204, 21);
            lblResult.Font = new Font("Tahoma", 14f, FontStyle.Bold, GraphicsUnit.Point, 178);
            lblResult.TextAlign = ContentAlignment.MiddleCenter;

            // Docked from the last added to the first, so the list reads top to bottom.
            var stack = new Control[]
            {
                Caption("گردونه"), cmbWheel, Gap(), Caption("نام مشتری"), txtPerson, Gap(), Caption("موبایل"), txtMobile, Gap(),
                btnSpin, Gap(), lblResult, btnVoucher, Gap(), btnReport, Gap(), btnPresent
            };
            for (int i = stack.Length - 1; i >= 0; i--)
            {
                stack[i].Dock = DockStyle.Top;
                side.Controls.Add(stack[i]);
            }

            canvas.Dock = DockStyle.Fill;
            canvas.Click += (s, e) => { if (presentation) Spin(); };
            Controls.Add(canvas);
            Controls.Add(side);

            timer.Tick += (s, e) => Step();
        }

        /// <summary>نخستین بار که دیده می‌شود گردونه‌ها را می‌خواند (مثل زبانهٔ گردونه در صفحهٔ اصلی).</summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && !loadedOnce && !DesignMode)
            {
                loadedOnce = true;
                Reload();
            }
        }

        /// <summary>حالت نمایش: فقط چرخ؛ کلیک روی چرخ آن را می‌چرخاند.</summary>
        public bool Presentation
        {
            get { return presentation; }
            set
            {
                presentation = value;
                side.Visible = !value;
                canvas.Invalidate();
            }
        }

        /// <summary>خواندن دوباره گردونه‌ها و خانه‌های گردونهٔ انتخاب‌شده.</summary>
        public void Reload()
        {
            if (timer.Enabled) return;
            int keep = wheel == null ? 0 : wheel.Id;
            loading = true;
            try
            {
                cmbWheel.Items.Clear();
                foreach (var w in WheelDb.GetWheelsOrCreateDefault()) cmbWheel.Items.Add(w);
                int sel = 0;
                for (int i = 0; i < cmbWheel.Items.Count; i++)
                    if (((WheelInfo)cmbWheel.Items[i]).Id == keep) sel = i;
                if (cmbWheel.Items.Count > 0) cmbWheel.SelectedIndex = sel;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "گردونه شانس");
                lblResult.Text = "خواندن گردونه‌ها ممکن نشد";
            }
            finally { loading = false; }
            LoadItems();
        }

        private void LoadItems()
        {
            wheel = cmbWheel.SelectedItem as WheelInfo;
            try { items = wheel == null ? new List<WheelItem>() : WheelDb.GetItems(wheel.Id); }
            catch (Exception ex) { clsErrorLog.Write(ex, "گردونه شانس"); items = new List<WheelItem>(); }
            canvas.Items = items;
            canvas.Angle = 0;
            canvas.Invalidate();
            btnSpin.Enabled = items.Count > 1;
        }

        private void Spin()
        {
            if (timer.Enabled || wheel == null || items.Count < 2) return;
            string mobile = WheelDb.NormalizeMobile(txtMobile.Text);
            if (mobile == null)
            {
                AppMessageBox.Show(FindForm(), "شماره موبایل درست نیست؛ ۱۱ رقم با ۰۹ شروع شود یا خالی بماند.", "گردونه شانس",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtMobile.Focus();
                return;
            }
            txtMobile.Text = mobile;
            lastSpin = null;
            canvas.Message = null;
            btnVoucher.Enabled = false;
            lblResult.Text = "";
            targetIndex = rnd.Next(items.Count);
            // The pointer is at the top (-90°). Slice i spans [i*step, (i+1)*step) from the
            // wheel's own zero, so landing inside it means angle + centre of slice = -90 mod 360.
            double step = 360.0 / items.Count;
            double inside = step * (0.2 + rnd.NextDouble() * 0.6);
            double land = -90 - (targetIndex * step + inside);
            double from = canvas.Angle;
            double turns = 5 + rnd.Next(3);
            double delta = ((land - from) % 360 + 360) % 360;
            startAngle = from;
            targetAngle = from + turns * 360 + delta;
            duration = 4500 + rnd.Next(1500);
            spinStart = DateTime.Now;
            lastTick = SliceUnderPointer(from);
            btnSpin.Enabled = cmbWheel.Enabled = false;
            timer.Start();
        }

        private void Step()
        {
            double t = Math.Min(1.0, (DateTime.Now - spinStart).TotalMilliseconds / duration);
            // Cubic ease-out: fast start, slow stop.
            double eased = 1 - Math.Pow(1 - t, 3);
            canvas.Angle = startAngle + (targetAngle - startAngle) * eased;
            canvas.Invalidate();
            int slice = SliceUnderPointer(canvas.Angle);
            if (slice != lastTick)
            {
                lastTick = slice;
                ClickSound.Play(ClickWav());
            }
            if (t >= 1.0)
            {
                timer.Stop();
                btnSpin.Enabled = cmbWheel.Enabled = true;
                Finish();
            }
        }

        private int SliceUnderPointer(double angle)
        {
            if (items.Count == 0) return -1;
            double step = 360.0 / items.Count;
            double at = ((-90 - angle) % 360 + 360) % 360;
            return (int)(at / step) % items.Count;
        }

        private void Finish()
        {
            var item = items[targetIndex];
            DateTime? from, to;
            wheel.ValidityFor(DateTime.Now, out from, out to);
            var spin = new WheelSpin
            {
                WheelId = wheel.Id,
                WheelTitle = wheel.Title,
                Date = DateTime.Now,
                Person = txtPerson.Text.Trim(),
                Mobile = txtMobile.Text.Trim(),
                Result = item.Text,
                ValidFrom = from,
                ValidTo = to
            };
            try
            {
                spin.Id = WheelDb.AddSpin(wheel.Id, spin.Person, spin.Mobile, spin.Result, from, to);
                lastSpin = spin;
                btnVoucher.Enabled = true;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ثبت چرخش گردونه");
                AppMessageBox.Show(FindForm(), "ثبت نتیجه ممکن نشد:\r\n" + ex.Message, "گردونه شانس", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            lblResult.Text = item.Text + (lastSpin != null ? "\r\n" + WheelPrint.ValidityText(lastSpin) : "");
            canvas.Message = item.Text;
            canvas.Invalidate();
        }

        private void PrintVoucher()
        {
            if (lastSpin == null) return;
            try { WheelPrint.PrintVoucher(lastSpin, false, FindForm()); }
            catch (Exception ex) { AppMessageBox.Show(FindForm(), "چاپ ممکن نشد:\r\n" + ex.Message, "گردونه شانس", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
        }

        /// <summary>کلیک کوتاه ۲۵ میلی‌ثانیه‌ای، موج سینوسی میراشونده، PCM تک‌کاناله ۱۶ بیتی.</summary>
        private static byte[] ClickWav()
        {
            if (clickWav != null) return clickWav;
            const int rate = 22050;
            int samples = rate / 40;
            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms))
            {
                w.Write(new[] { (byte)'R', (byte)'I', (byte)'F', (byte)'F' }); w.Write(36 + samples * 2);
                w.Write(new[] { (byte)'W', (byte)'A', (byte)'V', (byte)'E' });
                w.Write(new[] { (byte)'f', (byte)'m', (byte)'t', (byte)' ' }); w.Write(16);
                w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
                w.Write(new[] { (byte)'d', (byte)'a', (byte)'t', (byte)'a' }); w.Write(samples * 2);
                for (int i = 0; i < samples; i++)
                {
                    double env = Math.Exp(-i / (samples / 6.0));
                    w.Write((short)(Math.Sin(2 * Math.PI * 1800 * i / rate) * env * 9000));
                }
                w.Flush();
                return clickWav = ms.ToArray();
            }
        }

        private static Label Caption(string text)
        {
            return new Label { Text = text, Height = 24, ForeColor = Color.FromArgb(203, 213, 225), TextAlign = ContentAlignment.BottomRight };
        }

        private static Control Gap() { return new Panel { Height = 10 }; }

        protected override void Dispose(bool disposing)
        {
            if (disposing) timer.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>رسم چرخ: برش‌ها به رنگ خانه‌ها، متن در امتداد شعاع، نشانگر بالای چرخ.</summary>
        private sealed class WheelCanvas : Control
        {
            public List<WheelItem> Items = new List<WheelItem>();
            public double Angle;
            public string Message;

            public WheelCanvas()
            {
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
                BackColor = Color.FromArgb(15, 23, 42);
                Cursor = Cursors.Hand;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                var g = e.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                float size = Math.Min(ClientSize.Width, ClientSize.Height) - 60;
                if (size < 60) return;
                var rect = new RectangleF((ClientSize.Width - size) / 2f, (ClientSize.Height - size) / 2f + 10, size, size);
                var center = new PointF(rect.X + size / 2f, rect.Y + size / 2f);
                if (Items.Count == 0)
                {
                    using (var f = new Font("Tahoma", 14f, FontStyle.Bold, GraphicsUnit.Point, 178))
                        TextRenderer.DrawText(g, "این گردونه خانه‌ای ندارد", f, Rectangle.Round(rect), Color.White,
                            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.RightToLeft);
                    return;
                }
                float step = 360f / Items.Count;
                using (var rim = new SolidBrush(Color.FromArgb(51, 65, 85)))
                    g.FillEllipse(rim, RectangleF.Inflate(rect, 12, 12));
                float fontSize = Math.Max(8f, Math.Min(16f, size / 30f));
                using (var font = new Font("Tahoma", fontSize, FontStyle.Bold, GraphicsUnit.Point, 178))
                using (var sf = new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.NoWrap) { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
                using (var edge = new Pen(Color.FromArgb(230, 255, 255, 255), 2f))
                {
                    for (int i = 0; i < Items.Count; i++)
                    {
                        float start = (float)(Angle + i * step);
                        using (var b = new SolidBrush(Items[i].Color))
                            g.FillPie(b, rect.X, rect.Y, rect.Width, rect.Height, start, step);
                        g.DrawPie(edge, rect.X, rect.Y, rect.Width, rect.Height, start, step);
                        var state = g.Save();
                        g.TranslateTransform(center.X, center.Y);
                        // Text on the left half is turned half a circle so it never reads upside down.
                        float mid = ((start + step / 2f) % 360f + 360f) % 360f;
                        bool flip = mid > 90f && mid < 270f;
                        g.RotateTransform(flip ? mid + 180f : mid);
                        var textRect = new RectangleF(flip ? -size * 0.48f : size * 0.14f, -fontSize * 1.4f, size * 0.34f, fontSize * 2.8f);
                        var ink = Items[i].Color.GetBrightness() > 0.6f ? Brushes.Black : Brushes.White;
                        g.DrawString(Items[i].Text, font, ink, textRect, sf);
                        g.Restore(state);
                    }
                }
                float hub = size * 0.12f;
                using (var b = new SolidBrush(Color.FromArgb(15, 23, 42)))
                    g.FillEllipse(b, center.X - hub / 2, center.Y - hub / 2, hub, hub);
                using (var p = new Pen(Color.White, 3f))
                    g.DrawEllipse(p, center.X - hub / 2, center.Y - hub / 2, hub, hub);
                // نشانگر بالای چرخ
                var tip = new PointF(center.X, rect.Y + 18);
                var pts = new[] { tip, new PointF(center.X - 18, rect.Y - 22), new PointF(center.X + 18, rect.Y - 22) };
                using (var b = new SolidBrush(Color.FromArgb(250, 204, 21)))
                    g.FillPolygon(b, pts);
                using (var p = new Pen(Color.FromArgb(15, 23, 42), 2f))
                    g.DrawPolygon(p, pts);
                // نتیجهٔ آخرین چرخش زیر چرخ (در حالت نمایش ستون کناری پنهان است)
                if (!string.IsNullOrEmpty(Message))
                    using (var f = new Font("Tahoma", 16f, FontStyle.Bold, GraphicsUnit.Point, 178))
                        TextRenderer.DrawText(g, Message, f, new Rectangle(0, ClientSize.Height - 40, ClientSize.Width, 36), Color.FromArgb(250, 204, 21),
                            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.RightToLeft);
            }
        }
    }
}
