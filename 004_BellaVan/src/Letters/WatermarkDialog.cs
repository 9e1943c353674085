/*
 * Modal dialog that edits the watermark settings of a LetterPaper: text, font, size, angle,
 * opacity, colour and bold. Every control starts from the paper's current values. Each edit
 * restarts a 250 ms one-shot timer, and when it fires, Render fills the object returned by
 * paper.Clone with the current values and draws a sample page into the preview. The paper itself
 * is written only by Apply, which runs from OK or from "remove", and Edit reports whether either
 * one closed the dialog.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.Letters
{
    internal sealed class WatermarkDialog : Form
    {
        private readonly LetterPaper paper;
        private readonly TextBox txtText;
        private readonly ComboBox cmbFont;
        private readonly NumericUpDown nSize;
        private readonly NumericUpDown nAngle;
        private readonly NumericUpDown nOpacity;
        private readonly CheckBox chkBold;
        private readonly Button btnColor;
        private readonly PictureBox preview;
        /// <summary>
        /// Opaque RGB part of the watermark colour; transparency is kept separately in nOpacity and
        /// joined back in Fill.
        /// </summary>
        private Color color;
        private readonly Timer timer = new Timer { Interval = 250 };

        private WatermarkDialog(LetterPaper paper)
        {
            this.paper = paper;
            Text = "واترمارک";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(760, 480);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = false;
            Font = CheckFormKit.Regular(9f);
            BackColor = Color.White;
            // The stored int is ARGB. Alpha goes to the opacity box and only R, G and B stay in
            // color; for example, alpha 128 gives round(128 * 100 / 255) = 50 percent.
            Color argb = Color.FromArgb(paper.WatermarkColor);
            color = Color.FromArgb(argb.R, argb.G, argb.B);

            const int right = 480;
            const int w = 250;
            Controls.Add(Caption("نوشته واترمارک", right, 16));
            txtText = new TextBox { Location = new Point(right - 10, 38), Width = w + 10, RightToLeft = RightToLeft.Yes, Text = paper.WatermarkText ?? "" };
            Controls.Add(txtText);
            // Preset buttons are laid out from right to left, starting at x = 730 and stepping 68
            // px. After the fifth button x is 390, which is below 440, so the break only matters
            // if more presets are added.
            int x = right + w;
            foreach (string preset in new[] { "پیش‌نویس", "محرمانه", "کپی", "باطل", "نسخه اصل" })
            {
                // Each click handler captures its own preset text.
                string text = preset;
                Button b = new Button { Text = text, Size = new Size(64, 26), Location = new Point(x - 64, 72), FlatStyle = FlatStyle.System };
                b.Click += (s, e) => { txtText.Text = text; };
                Controls.Add(b);
                x -= 68;
                if (x < right - 40) break;
            }

            Controls.Add(Caption("قلم", right, 112));
            cmbFont = new ComboBox { Location = new Point(right - 10, 134), Width = w + 10, DropDownStyle = ComboBoxStyle.DropDown, RightToLeft = RightToLeft.No, Text = paper.WatermarkFont };
            cmbFont.Items.AddRange(LetterKit.FontNames().Cast<object>().ToArray());
            Controls.Add(cmbFont);
            Controls.Add(Caption("اندازه (نقطه)", right, 176));
            // Clamp keeps out-of-range stored values from throwing, because NumericUpDown rejects
            // a Value outside Minimum..Maximum.
            nSize = new NumericUpDown { Location = new Point(right + w - 90, 172), Width = 90, Minimum = 10, Maximum = 400, Value = Clamp(paper.WatermarkSize, 10, 400), RightToLeft = RightToLeft.No };
            Controls.Add(nSize);
            Controls.Add(Caption("زاویه (درجه، خلاف ساعت)", right, 214));
            nAngle = new NumericUpDown { Location = new Point(right + w - 90, 210), Width = 90, Minimum = -90, Maximum = 90, Value = Clamp(paper.WatermarkAngle, -90, 90), RightToLeft = RightToLeft.No };
            Controls.Add(nAngle);
            Controls.Add(Caption("غلظت رنگ (درصد)", right, 252));
            nOpacity = new NumericUpDown { Location = new Point(right + w - 90, 248), Width = 90, Minimum = 5, Maximum = 100, Value = Clamp(Math.Round(argb.A * 100m / 255), 5, 100), RightToLeft = RightToLeft.No };
            Controls.Add(nOpacity);
            Controls.Add(Caption("رنگ", right, 292));
            btnColor = new Button { Location = new Point(right + w - 90, 288), Size = new Size(90, 26), FlatStyle = FlatStyle.Flat, BackColor = color };
            btnColor.Click += (s, e) =>
            {
                using (ColorDialog dialog = new ColorDialog { Color = color, FullOpen = true })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        color = dialog.Color;
                        btnColor.BackColor = color;
                        Refresh2();
                    }
                }
            };
            Controls.Add(btnColor);
            chkBold = new CheckBox { Text = "پررنگ", Location = new Point(right + w - 90, 328), AutoSize = true, Checked = paper.WatermarkBold, RightToLeft = RightToLeft.Yes };
            Controls.Add(chkBold);

            // OK carries DialogResult.OK, so the form closes after its Click handler has run
            // Apply.
            Button ok = new Button { Text = "تایید", DialogResult = DialogResult.OK, Location = new Point(right + w - 120, 430), Size = new Size(120, 34) };
            Button remove = new Button { Text = "برداشتن واترمارک", Location = new Point(right - 10, 370), Size = new Size(150, 34) };
            Button cancel = new Button { Text = "انصراف", DialogResult = DialogResult.Cancel, Location = new Point(right + w - 230, 430), Size = new Size(100, 34) };
            // Removing clears the text, writes the settings with an empty WatermarkText and closes
            // with OK, so Edit returns true for this path too.
            remove.Click += (s, e) =>
            {
                txtText.Text = "";
                Apply();
                DialogResult = DialogResult.OK;
            };
            ok.Click += (s, e) => Apply();
            Controls.Add(ok);
            Controls.Add(remove);
            Controls.Add(cancel);
            AcceptButton = ok;
            // Cancel never calls Apply, so the paper stays as it was.
            CancelButton = cancel;

            preview = new PictureBox { Location = new Point(16, 16), Size = new Size(430, 448), SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.FromArgb(226, 232, 240) };
            Controls.Add(preview);

            txtText.TextChanged += (s, e) => Refresh2();
            cmbFont.TextChanged += (s, e) => Refresh2();
            nSize.ValueChanged += (s, e) => Refresh2();
            nAngle.ValueChanged += (s, e) => Refresh2();
            nOpacity.ValueChanged += (s, e) => Refresh2();
            chkBold.CheckedChanged += (s, e) => Refresh2();
            // One-shot timer: stopping before Render keeps each burst of edits to a single render.
            timer.Tick += (s, e) => { timer.Stop(); Render(); };
            // The first preview is drawn as soon as the form is shown, without waiting for the
            // timer.
            Shown += (s, e) => Render();
            // Disposes the timer and the last preview bitmap; Render has already disposed the
            // earlier ones.
            FormClosed += (s, e) =>
            {
                timer.Dispose();
                if (preview.Image != null) preview.Image.Dispose();
            };
        }

        /// <summary>
        /// Caption labels sit 10 px left of the given x, lined up with the input boxes, which start
        /// at right - 10.
        /// </summary>
        private static Label Caption(string text, int x, int y)
        {
            return new Label { Text = text, Location = new Point(x - 10, y), AutoSize = true, ForeColor = CheckFormKit.Muted };
        }

        private static decimal Clamp(decimal v, decimal min, decimal max)
        {
            return Math.Max(min, Math.Min(max, v));
        }

        /// <summary>
        /// Stop then Start resets the countdown, so fast typing leads to one render 250 ms after
        /// the last change.
        /// </summary>
        private void Refresh2()
        {
            timer.Stop();
            timer.Start();
        }

        private void Fill(LetterPaper p)
        {
            p.WatermarkText = txtText.Text.Trim();
            // A blank font box falls back to Tahoma.
            p.WatermarkFont = string.IsNullOrWhiteSpace(cmbFont.Text) ? "Tahoma" : cmbFont.Text.Trim();
            p.WatermarkSize = nSize.Value;
            p.WatermarkAngle = nAngle.Value;
            p.WatermarkBold = chkBold.Checked;
            // Opacity percent becomes alpha: 50 gives 50 * 255 / 100 = 127.5, which decimal
            // Math.Round (to even) turns into 128. That reads back as 50 percent in the
            // constructor.
            p.WatermarkColor = Color.FromArgb((int)Math.Round(nOpacity.Value * 255 / 100), color).ToArgb();
        }

        private void Apply() { Fill(paper); }

        private void Render()
        {
            // Render works on the object returned by Clone, filled with the current values, so
            // previewing never writes to paper.
            LetterPaper p = paper.Clone();
            Fill(p);
            // The old image is disposed only after the new one (or null) has replaced it, so the
            // PictureBox never shows a disposed bitmap.
            Image old = preview.Image;
            try { preview.Image = LetterPrint.Render(frmLetterPapers.SamplePage(p), 900); }
            catch (Exception ex) { clsErrorLog.Write(ex, "پیش‌نمایش واترمارک"); preview.Image = null; }
            if (old != null) old.Dispose();
        }

        /// <summary>
        /// Returns true when the dialog closes with OK, either from the OK button or from remove;
        /// the using block disposes the form afterwards.
        /// </summary>
        public static bool Edit(IWin32Window owner, LetterPaper paper)
        {
            using (WatermarkDialog dialog = new WatermarkDialog(paper))
                return dialog.ShowDialog(owner) == DialogResult.OK;
        }
    }
}
