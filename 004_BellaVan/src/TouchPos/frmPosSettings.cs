/*
 * Builds a modal settings dialog for printing, receipt layout, table count and tax. The
 * constructor copies each `PosSettings` value into a control, clamping numbers to the control's
 * range, and lays the controls out as label/control rows. `UpdateEnabled` keeps dependent controls
 * greyed out as checkboxes change. `Apply` copies the controls back into a settings object. Save
 * applies to the passed-in settings, saves them locally and closes with OK. Test print applies to
 * a fresh object instead, so the caller's settings only change on Save.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using BellaVan.TouchPos.Controls;

namespace BellaVan.TouchPos
{
    /// <summary>
    /// Per-device POS settings: receipt printers, invoice layout, tax, tables count.
    /// </summary>
    public class frmPosSettings : Form
    {
        /// <summary>
        /// The caller's settings object; it is written only by the Save handler, so Cancel or
        /// closing the window leaves it unchanged.
        /// </summary>
        private readonly PosSettings _settings;
        private readonly ComboBox _printer;
        private readonly TextBox _caption;
        private readonly NumericUpDown _copies;
        private readonly CheckBox _printer2On;
        private readonly ComboBox _printer2;
        private readonly TextBox _caption2;
        private readonly NumericUpDown _copies2;
        private readonly NumericUpDown _tables;
        private readonly RadioButton _w80, _w58;
        private readonly NumericUpDown _offset;
        private readonly CheckBox _direct;
        private readonly CheckBox _preview;
        private readonly CheckBox _tax;

        public frmPosSettings(PosSettings settings, Action<PosSettings> testPrint)
        {
            _settings = settings;
            Text = "تنظیمات فروش لمسی";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            BackColor = PosTheme.Surface;
            Font = PosTheme.Font(11f, FontStyle.Regular);
            // Sizes to the screen under the mouse cursor so the dialog fits the monitor it will
            // appear on.
            var wa = Screen.FromPoint(Cursor.Position).WorkingArea;
            // Height is capped at 760 or the working-area height minus 60, whichever is smaller;
            // for example, a 728-pixel working area gives 668.
            ClientSize = new Size(600, Math.Min(760, wa.Height - 60));

            // The label column is fixed at 190 pixels and the controls take the rest. AutoScroll
            // lets the rows scroll when the capped height is too short to show them all.
            var grid = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(20), AutoScroll = true };
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 190));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            _printer = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill, Font = PosTheme.Font(12f) };
            // Index 0 is a placeholder for the system default printer; `Apply` saves it as a null
            // printer name.
            _printer.Items.Add("(چاپگر پیش‌فرض ویندوز)");
            foreach (string p in PrinterSettings.InstalledPrinters) _printer.Items.Add(p);
            _printer.SelectedIndex = 0;
            // The saved name must exactly match an installed printer. If it doesn't, the
            // placeholder stays selected and Save stores null, which drops the old name.
            if (!string.IsNullOrEmpty(settings.PrinterName) && _printer.Items.Contains(settings.PrinterName))
                _printer.SelectedItem = settings.PrinterName;

            // `??` replaces only null, so a caption saved as an empty string reopens empty rather
            // than with the default text.
            _caption = new TextBox { Dock = DockStyle.Fill, Font = PosTheme.Font(12f), Text = settings.PrinterCaption ?? "صندوق", MaxLength = 30 };
            // The clamp is needed because `NumericUpDown` throws if `Value` is outside `Minimum`
            // to `Maximum`. The initializer sets the bounds before `Value`, so a stored 0 shows as
            // 1 and a stored 9 shows as 5.
            _copies = new NumericUpDown { Minimum = 1, Maximum = 5, Value = Math.Max(1, Math.Min(5, settings.PrintCopies)), Width = 90, Font = PosTheme.Font(14f) };

            _printer2On = new CheckBox { Text = "ارسال به چاپگر دوم (مثلاً آشپزخانه)", AutoSize = true, Checked = settings.Printer2Enabled };
            _printer2 = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill, Font = PosTheme.Font(12f) };
            // This placeholder means no second printer is chosen; Save refuses it while the second
            // printer is switched on.
            _printer2.Items.Add("(انتخاب چاپگر)");
            foreach (string p in PrinterSettings.InstalledPrinters) _printer2.Items.Add(p);
            _printer2.SelectedIndex = 0;
            if (!string.IsNullOrEmpty(settings.Printer2Name) && _printer2.Items.Contains(settings.Printer2Name))
                _printer2.SelectedItem = settings.Printer2Name;
            _caption2 = new TextBox { Dock = DockStyle.Fill, Font = PosTheme.Font(12f), Text = settings.Printer2Caption ?? "آشپزخانه", MaxLength = 30 };
            _copies2 = new NumericUpDown { Minimum = 1, Maximum = 5, Value = Math.Max(1, Math.Min(5, settings.Printer2Copies)), Width = 90, Font = PosTheme.Font(14f) };
            // The handler is attached after `Checked` is set in the initializer, so it doesn't
            // fire during construction; the explicit `UpdateEnabled` call below sets the initial
            // state.
            _printer2On.CheckedChanged += (s, e) => UpdateEnabled();

            _tables = new NumericUpDown { Minimum = 1, Maximum = 200, Value = Math.Max(1, Math.Min(200, settings.DefaultTableCount)), Width = 90, Font = PosTheme.Font(14f) };

            var widthPanel = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
            // Any stored width other than 58 shows as 80, and `Apply` writes only 58 or 80, so a
            // stored 76 becomes 80 on the next save.
            _w80 = new RadioButton { Text = "۸۰ میلی‌متر", AutoSize = true, Checked = settings.ReceiptWidthMm != 58 };
            _w58 = new RadioButton { Text = "۵۸ میلی‌متر", AutoSize = true, Checked = settings.ReceiptWidthMm == 58 };
            widthPanel.Controls.Add(_w80);
            widthPanel.Controls.Add(_w58);

            _offset = new NumericUpDown { Minimum = -10, Maximum = 10, Value = Math.Max(-10, Math.Min(10, settings.ReceiptOffsetMm)), Width = 90, Font = PosTheme.Font(14f) };

            _direct = new CheckBox { Text = "چاپ مستقیم (بدون پیش‌نمایش، یکراست روی چاپگر)", AutoSize = true, Checked = settings.DirectPrint };
            _direct.CheckedChanged += (s, e) => UpdateEnabled();
            _preview = new CheckBox { Text = "پیش‌نمایش قبل از چاپ", AutoSize = true, Checked = settings.PrintPreview };
            // The label shows the sum of the two tax rates, fixed when the dialog opens; for
            // example, 6 and 3 display as 9. The checkbox only toggles `ApplyTax`.
            _tax = new CheckBox { Text = "افزودن مالیات بر ارزش افزوده (" + Persian.Quantity(settings.TaxPercent + settings.TaxCityPercent) + "٪)", AutoSize = true, Checked = settings.ApplyTax };

            // Rows appear in the order of these calls, each call adding one row; an empty label
            // keeps a control in the second column.
            AddRow(grid, "", _direct);
            AddRow(grid, "", _preview);
            AddRow(grid, "عرض کاغذ:", widthPanel);
            AddRow(grid, "تنظیم افقی چاپ (میلی‌متر):", _offset);
            AddRow(grid, "", new Label { Text = "اگر فیش چاپ‌شده کمی از وسط به راست یا چپ کشیده بود، این عدد را کم یا زیاد کنید (منفی = به چپ).", AutoSize = true, MaximumSize = new Size(340, 0), ForeColor = PosTheme.MutedText, Font = PosTheme.Font(9f) });
            AddRow(grid, "چاپگر ۱:", _printer);
            AddRow(grid, "کپشن چاپگر ۱:", _caption);
            AddRow(grid, "تعداد نسخه چاپگر ۱:", _copies);
            AddRow(grid, "", _printer2On);
            AddRow(grid, "چاپگر ۲:", _printer2);
            AddRow(grid, "کپشن چاپگر ۲:", _caption2);
            AddRow(grid, "تعداد نسخه چاپگر ۲:", _copies2);
            AddRow(grid, "", new Label { Text = "کپشن بالای هر نسخه چاپ می‌شود تا مشخص باشد برای کدام بخش است (مثلاً صندوق / آشپزخانه).", AutoSize = true, MaximumSize = new Size(340, 0), ForeColor = PosTheme.MutedText, Font = PosTheme.Font(9f) });
            AddRow(grid, "تعداد میزها:", _tables);
            AddRow(grid, "", new Label { Text = "اگر جدول TblDiningTable خالی باشد، میزهای ۱ تا این عدد نمایش داده می‌شوند.", AutoSize = true, MaximumSize = new Size(320, 0), ForeColor = PosTheme.MutedText, Font = PosTheme.Font(9f) });
            AddRow(grid, "", _tax);
            // Must run after every control it touches has been created; it sets the enabled state
            // before the dialog is shown.
            UpdateEnabled();

            // ---- buttons ----
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 80, Padding = new Padding(16, 10, 16, 10), FlowDirection = FlowDirection.LeftToRight, BackColor = PosTheme.Background };
            var save = new PosButton { Text = "ذخیره", Size = new Size(140, 54), Color = PosTheme.Success };
            save.Click += (s, e) =>
            {
                // `SelectedIndex <= 0` catches both the placeholder (0) and no selection (-1).
                if (_printer2On.Checked && _printer2.SelectedIndex <= 0)
                {
                    AppMessageBox.Show(this, "چاپگر دوم را انتخاب کنید یا تیک «ارسال به چاپگر دوم» را بردارید.", Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading);
                    return;
                }
                // The order matters: copy the controls into the settings, save them, then set
                // `DialogResult`, which closes the modal dialog with OK.
                Apply(_settings);
                _settings.SaveLocal();
                DialogResult = DialogResult.OK;
            };
            var cancel = new PosButton { Text = "انصراف", Size = new Size(120, 54), Color = PosTheme.MutedText, Outline = true };
            cancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; };
            var test = new PosButton { Text = "چاپ آزمایشی", Size = new Size(160, 54), Color = PosTheme.Header };
            test.Click += (s, e) =>
            {
                // throw-away copy so the test print leaves the current settings untouched.
                var scratch = new PosSettings();
                // Fields that `Apply` doesn't set, such as the tax rates, keep whatever a new
                // `PosSettings` starts with. The shop header and footer are copied so the test
                // receipt looks like a real one.
                Apply(scratch);
                scratch.ShopName = _settings.ShopName;
                scratch.ShopSubTitle = _settings.ShopSubTitle;
                scratch.ShopAddress = _settings.ShopAddress;
                scratch.ShopTel = _settings.ShopTel;
                scratch.FooterMessage = _settings.FooterMessage;
                testPrint(scratch);
            };
            buttons.Controls.Add(save);
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(test);

            // The fill-docked grid is added before the bottom-docked bar so the bar takes its
            // strip first and the grid fills only the space left.
            Controls.Add(grid);
            Controls.Add(buttons);
        }

        /// <summary>
        /// `RowCount++` returns the old count, which becomes the new row's index. Each row gets its
        /// own AutoSize style, the label goes in column 0 and the control in column 1.
        /// </summary>
        private static void AddRow(TableLayoutPanel table, string label, Control control)
        {
            int r = table.RowCount++;
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Right, Margin = new Padding(3, 10, 3, 3) }, 0, r);
            control.Margin = new Padding(3, 6, 3, 6);
            table.Controls.Add(control, 1, r);
        }

        /// <summary>
        /// Preview is meaningless while direct printing is on, and the second printer's fields only
        /// matter when it is enabled.
        /// </summary>
        private void UpdateEnabled()
        {
            _preview.Enabled = !_direct.Checked;
            _printer2.Enabled = _caption2.Enabled = _copies2.Enabled = _printer2On.Checked;
        }

        /// <summary>
        /// Shared by Save and test print. It only writes to `s` and never reads from it, so any
        /// target object ends up with the same values from the current controls.
        /// </summary>
        private void Apply(PosSettings s)
        {
            s.PrinterName = _printer.SelectedIndex > 0 ? (string)_printer.SelectedItem : null;
            s.PrinterCaption = _caption.Text.Trim();
            s.PrintCopies = (int)_copies.Value;
            // Enabled only when the box is ticked and a real printer is selected. This matters for
            // test print, which skips the check Save makes.
            s.Printer2Enabled = _printer2On.Checked && _printer2.SelectedIndex > 0;
            s.Printer2Name = _printer2.SelectedIndex > 0 ? (string)_printer2.SelectedItem : null;
            s.Printer2Caption = _caption2.Text.Trim();
            s.Printer2Copies = (int)_copies2.Value;
            s.DefaultTableCount = (int)_tables.Value;
            // Unchecked 58 means 80, matching how the radio buttons were initialised.
            s.ReceiptWidthMm = _w58.Checked ? 58 : 80;
            s.ReceiptOffsetMm = (int)_offset.Value;
            s.DirectPrint = _direct.Checked;
            s.PrintPreview = _preview.Checked;
            s.ApplyTax = _tax.Checked;
        }
    }
}
