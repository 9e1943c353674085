/*
 * A settings dialog and a letter preview, both feeding LetterPrinter. The setup form loads the
 * stored LetterPrintSetup once, preselects the printer in a list and shows the two offsets. Save
 * and Test each collect the fields into a new LetterPrintSetup, clamp the offsets and save it.
 * Test then prints a calibration sheet with those values while the dialog stays open. The preview
 * form shows a Stimulsoft viewer with its own Print button hidden, so printing runs through
 * LetterPrinter.Print instead. It also offers the setup dialog without leaving the preview.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using Stimulsoft.Report;
using Stimulsoft.Report.Viewer;

namespace BellaVan.Letters
{
    /// <summary>
    /// "تنظیم جای چاپ نامه": the printer used for letters and a manual print offset
    /// (OffsetX to the right, OffsetY downward, in millimetres), saved per computer and
    /// checked with a test sheet.
    /// </summary>
    public class frmLetterPrintSetup : frmJaltelin
    {
        /// <summary>
        /// Placeholder entry at the top of the printer list; Collect turns this exact string into
        /// an empty Printer, and Build maps an empty Printer back to it.
        /// </summary>
        private const string DefaultPrinter = "(چاپگر پیش‌فرض ویندوز)";

        private System.Windows.Forms.ComboBox cmbPrinter;
        private System.Windows.Forms.TextBox txtX;
        private System.Windows.Forms.TextBox txtY;
        private System.Windows.Forms.Label lblMessage;

        /// <summary>
        /// Read once when the form is created and used only to fill the controls; Collect builds a
        /// fresh object rather than changing this one.
        /// </summary>
        private readonly LetterPrintSetup setup = LetterPrintSetup.Load();

        public frmLetterPrintSetup()
        {
            ModernFields = false;
            KeyPreview = true;

            Text = "تنظیم جای چاپ نامه";
            ClientSize = new System.Drawing.Size(700, 470);
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            ShowInTaskbar = false;

            Build();

            FormStyler.StyleShell(this);
        }

        private void Build()
        {
            cmbPrinter = new System.Windows.Forms.ComboBox
            {
                DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList,
                Font = CheckFormKit.Regular(9F),
                RightToLeft = System.Windows.Forms.RightToLeft.No
            };
            cmbPrinter.Items.Add(DefaultPrinter);

            foreach (string p in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                cmbPrinter.Items.Add(p);

            // Falls back to the placeholder when no printer is stored or the stored name is no
            // longer among the installed printers.
            cmbPrinter.SelectedItem = setup.Printer.Length > 0 && cmbPrinter.Items.Contains(setup.Printer)
                ? setup.Printer
                : DefaultPrinter;

            // Shown with at most two decimals in invariant culture, with '.' replaced by '/', then
            // passed through clsDigits.Convert; for example 1.5 becomes "1/5" before conversion.
            txtX = new System.Windows.Forms.TextBox
            {
                Font = CheckFormKit.Regular(9F),
                Text = clsDigits.Convert(setup.OffsetX.ToString("0.##",
                    System.Globalization.CultureInfo.InvariantCulture).Replace('.', '/'))
            };

            txtY = new System.Windows.Forms.TextBox
            {
                Font = CheckFormKit.Regular(9F),
                Text = clsDigits.Convert(setup.OffsetY.ToString("0.##",
                    System.Globalization.CultureInfo.InvariantCulture).Replace('.', '/'))
            };

            FieldPanel fields = new FieldPanel();
            fields.Add(0, "چاپگر نامه‌ها", cmbPrinter, 0, 0);
            fields.Add(1, "جابه‌جایی افقی (میلی‌متر؛ مثبت = به راست)", txtX, 250, 0);
            fields.Add(1, "جابه‌جایی عمودی (مثبت = پایین)", txtY, 250, 0);

            System.Windows.Forms.Label intro = new System.Windows.Forms.Label
            {
                Dock = System.Windows.Forms.DockStyle.Top,
                Height = 92,
                Padding = new System.Windows.Forms.Padding(14, 8, 14, 0),
                Font = CheckFormKit.Regular(8.75F),
                ForeColor = CheckFormKit.Muted,
                RightToLeft = System.Windows.Forms.RightToLeft.Yes,
                Text = "چاپگرها از لبه کاغذ چند میلی‌متر را چاپ نمی‌کنند؛ برنامه این فاصله را خودش جبران می‌کند تا هر نوشته سر جای میلی‌متری قالب بنشیند. اگر چاپگر شما باز هم کمی جابه‌جا چاپ می‌کند: «چاپ آزمایشی» را روی کاغذ سفید بزنید، برگه را روی فرم یا کاغذ سربرگ‌دار بگذارید و مقدار جابه‌جایی را برای همین کامپیوتر تنظیم کنید."
            };

            System.Windows.Forms.Panel card = CheckFormKit.Card("جای چاپ", null, LetterKit.Accent);
            card.Margin = new System.Windows.Forms.Padding(8, 10, 8, 8);
            System.Windows.Forms.Panel body = CheckFormKit.CardBody(card);
            body.Controls.Add(intro);
            body.Controls.Add(fields);

            System.Windows.Forms.TableLayoutPanel root = CheckFormKit.Root(new float[] { 0F });
            root.Controls.Add(card, 0, 0);

            lblMessage = new System.Windows.Forms.Label
            {
                Font = CheckFormKit.Regular(9F),
                Text = "F2 ذخیره   •   F4 چاپ آزمایشی"
            };

            KitButton save = LetterKit.Button("btnSave", "ذخیره", "F2",
                0xE74E, true, System.Drawing.Color.White, 120, Save);

            KitButton test = LetterKit.Button("btnTest", "چاپ آزمایشی", "F4",
                0xE749, false, LetterKit.Accent, 150, Test);

            KitButton close = LetterKit.Button("btnExitJaltelin", "انصراف", "Esc",
                0xE711, false, CheckFormKit.Danger, 110, Close);

            System.Windows.Forms.Panel banner = CheckFormKit.Banner(Text,
                "برای هر کامپیوتر جدا ذخیره می‌شود، چون به چاپگر همان کامپیوتر بسته است",
                LetterKit.Glyph(0xE749), LetterKit.Accent);

            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, save, test, close));
            Controls.Add(banner);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Runs after base.OnShown, once the constructor has built and styled every control, so
            // each FieldPanel lays out its fields at that point.
            FieldPanelArrange();
        }

        private void FieldPanelArrange()
        {
            foreach (FieldPanel p in AllControls(this).OfType<FieldPanel>())
                p.Arrange();
        }

        /// <summary>
        /// Depth-first walk that yields each control before its own children, so FieldPanels nested
        /// inside the card body are still found.
        /// </summary>
        private static IEnumerable<System.Windows.Forms.Control> AllControls(System.Windows.Forms.Control c)
        {
            foreach (System.Windows.Forms.Control child in c.Controls)
            {
                yield return child;

                foreach (System.Windows.Forms.Control g in AllControls(child))
                    yield return g;
            }
        }

        // ------------------------------------------------------------------

        private LetterPrintSetup Collect()
        {
            // Offsets are clamped after parsing, with 0F given to Parse as its second argument.
            // For example, 42 becomes Min(30, 42) = 30, and -45 becomes Max(-30, -45) = -30.
            return new LetterPrintSetup
            {
                Printer = (string)cmbPrinter.SelectedItem == DefaultPrinter
                    ? ""
                    : (string)cmbPrinter.SelectedItem,
                // offsets are limited to ±30 mm
                OffsetX = Math.Max(-30F, Math.Min(30F, LetterPrintSetup.Parse(txtX.Text, 0F))),
                OffsetY = Math.Max(-30F, Math.Min(30F, LetterPrintSetup.Parse(txtY.Text, 0F)))
            };
        }

        private void Save()
        {
            // The values are written before the dialog closes with OK, so the next
            // LetterPrintSetup.Load sees them.
            Collect().Save();
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void Test()
        {
            // Saved first so the test sheet and later letter prints use the same stored values;
            // the dialog stays open so the user can adjust and print again.
            LetterPrintSetup live = Collect();
            live.Save();
            LetterPrinter.PrintTest(this, live);
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            // Returning true marks F2 and F4 as handled here, so they run Save and Test from any
            // focused control, matching the footer buttons.
            if (keyData == System.Windows.Forms.Keys.F2) { Save(); return true; }
            if (keyData == System.Windows.Forms.Keys.F4) { Test(); return true; }

            return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    // ----------------------------------------------------------------------

    /// <summary>
    /// The page preview used by every task that shows a letter in proper layout: Stimulsoft's own
    /// viewer to read it, with the print-position setting one click away so a printer that
    /// is out of line can be realigned without leaving the form.
    /// </summary>
    internal sealed class LetterPreviewForm : System.Windows.Forms.Form
    {
        private readonly StiReport report;
        private readonly string title;
        /// <summary>
        /// Optional callback; PrintNow runs it only when LetterPrint.Print reports success, so a
        /// cancelled dialog or failed print leaves it uncalled.
        /// </summary>
        private readonly Action printed;

        public LetterPreviewForm(StiReport report, string title, Action printed)
        {
            this.report = report;
            this.title = title;
            this.printed = printed;

            Text = title;
            RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            WindowState = System.Windows.Forms.FormWindowState.Maximized;
            ShowInTaskbar = false;
            KeyPreview = true;

            // The viewer displays the same StiReport instance that PrintNow later sends to the
            // printer.
            StiViewerControl viewer = new StiViewerControl
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                // printing goes through LetterPrinter instead of the viewer's own Print button
                ShowPrint = false,
                Report = report
            };

            Controls.Add(viewer);

            Controls.Add(LetterKit.Toolbar(
                LetterKit.ToolButton("چاپ (F4)", 0xE749, LetterKit.Accent, PrintNow),
                LetterKit.ToolButton("تنظیم جای چاپ...", 0xE8A5, LetterKit.Accent, Setup)));
        }

        private void PrintNow()
        {
            // A null setup makes LetterPrinter.Print load the stored setup itself, so an offset
            // just saved through Setup applies without reopening the preview. Print returns false
            // when there are no pages, the print dialog is cancelled or printing throws.
            if (LetterPrinter.Print(this, report, title, null) && printed != null)
                printed();
        }

        private void Setup()
        {
            // Shown modally and disposed on return; nothing is read back here because the setup
            // form saves to storage itself.
            using (frmLetterPrintSetup form = new frmLetterPrintSetup())
                form.ShowDialog(this);
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            // Escape closes the preview and F4 prints, matching the toolbar's "چاپ (F4)" button.
            if (keyData == System.Windows.Forms.Keys.Escape) { Close(); return true; }
            if (keyData == System.Windows.Forms.Keys.F4) { PrintNow(); return true; }

            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
