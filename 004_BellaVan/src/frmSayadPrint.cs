/*
 * Edits and prints a single cheque on a Sayad leaf. A CheckData object is shared between the text
 * boxes and a read-only SayadLeafView: each edit writes every field back into it and repaints the
 * preview. Printing and preview both check that the amount and due date are present before handing
 * the settings and data to clsSayadPrint.Print. The layout settings are loaded when the form is
 * built and reloaded only after the settings dialog closes with OK. ApplyHolders is a separate
 * helper that fills the payee fields of a CheckData from a list of holders.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// Prints one cheque on a Sayad leaf: the leaf is shown with the current layout and the amount,
    /// date, payee and description can still be changed. F2 prints, F5 previews, F4 opens the
    /// layout settings.
    /// </summary>
    internal class frmSayadPrint : frmJaltelin
    {
        private readonly clsSayadPrint.CheckData data;
        private clsSayadPrint.Settings settings;
        private readonly SayadLeafView view;
        private readonly TextBox txtAmount = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center };
        private readonly TextBox txtDate = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 10 };
        private readonly TextBox txtPayee = new TextBox();
        private readonly TextBox txtPayeeId = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center };
        private readonly TextBox txtDescription = new TextBox();
        private readonly Label lblMessage = new Label { AutoSize = false };

        /// <summary>Opens the print window for the cheque (an empty one when data is null).</summary>
        public static void Open(IWin32Window owner, clsSayadPrint.CheckData data = null)
        {
            // The window is modeless: it is owned by the owner only when the owner is a Form, and
            // otherwise shown without an owner.
            frmSayadPrint form = new frmSayadPrint(data ?? new clsSayadPrint.CheckData());
            Form parent = owner as Form;
            if (parent != null) form.Show(parent); else form.Show();
        }

        /// <summary>Writes the holders' names and national codes as the payee, joined by "، ".</summary>
        public static void ApplyHolders(clsSayadPrint.CheckData data, List<clsSayad.Holder> holders)
        {
            if (data == null || holders == null || holders.Count == 0) return;
            // Holders with neither a name nor a national code are skipped, and when none remain
            // the data is left unchanged.
            List<clsSayad.Holder> named = holders.Where(h => !string.IsNullOrWhiteSpace(h.Name) || !string.IsNullOrWhiteSpace(h.NationalCode)).ToList();
            if (named.Count == 0) return;
            // Names and codes are joined separately, and blank parts are dropped from each. A
            // holder with a name only and another with a code only give a Payee of one name and a
            // PayeeCode of one code, so the two lists need not line up.
            data.Payee = string.Join("، ", named.Select(h => (h.Name ?? "").Trim()).Where(n => n.Length > 0));
            data.PayeeCode = string.Join("، ", named.Select(h => (h.NationalCode ?? "").Trim()).Where(n => n.Length > 0));
        }

        public frmSayadPrint(clsSayadPrint.CheckData data)
        {
            this.data = data;
            settings = clsSayadPrint.Load();
            Text = "چاپ چک صیادی";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            KeyPreview = true;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(900, 560);
            BackColor = CheckFormKit.PageBack;
            Font = CheckFormKit.Regular(9.5F);
            CloseFormWithEsc = true;

            // The preview draws the same data object the fields write into. Editable = false
            // leaves all input to the text boxes.
            view = new SayadLeafView { Dock = DockStyle.Fill, Settings = settings, Data = data, Editable = false };
            Panel previewCard = CheckFormKit.Card("برگ چک", null, CheckFormKit.Teal);
            CheckFormKit.CardBody(previewCard).Controls.Add(view);
            previewCard.Dock = DockStyle.Fill;

            TableLayoutPanel fields = new TableLayoutPanel { Dock = DockStyle.Right, Width = 300, ColumnCount = 1, Padding = new Padding(12), AutoScroll = true };
            AddField(fields, "مبلغ (ریال)", txtAmount);
            AddField(fields, "تاریخ سررسید", txtDate);
            AddField(fields, "در وجه", txtPayee);
            AddField(fields, "کد/شناسه ملی گیرنده", txtPayeeId);
            AddField(fields, "بابت", txtDescription);

            Button btnPrint = CheckFormKit.NewButton("چاپ (F2)", true);
            Button btnPreview = CheckFormKit.NewButton("پیش‌نمایش (F5)", false);
            Button btnSettings = CheckFormKit.NewButton("تنظیمات (F4)", false);
            Button btnClose = CheckFormKit.NewButton("بستن", false);
            foreach (Button b in new[] { btnPrint, btnPreview, btnSettings, btnClose }) b.Width = 130;
            btnPrint.Click += delegate { PrintNow(false); };
            btnPreview.Click += delegate { PrintNow(true); };
            btnSettings.Click += delegate { OpenSettings(); };
            btnClose.Click += delegate { Close(); };

            Controls.Add(previewCard);
            Controls.Add(fields);
            Controls.Add(CheckFormKit.Footer(lblMessage, btnPrint, btnPreview, btnSettings, btnClose));

            // The amount is shown with invariant thousands separators, for example 1500000 becomes
            // "1,500,000"; Latin strips them again when the text is read back. An amount of 0 or
            // less shows an empty box.
            txtAmount.Text = data.Amount > 0 ? data.Amount.ToString("#,0", CultureInfo.InvariantCulture) : "";
            txtDate.Text = data.Date.HasValue ? clsDateInput.ToText(data.Date.Value) : "";
            txtPayee.Text = data.Payee;
            txtPayeeId.Text = data.PayeeCode;
            txtDescription.Text = data.Description;
            // The handlers are attached only after the boxes are filled, so the initial values do
            // not trigger ReadFields. After that, every keystroke rewrites all five values and
            // repaints the leaf.
            foreach (TextBox t in new[] { txtAmount, txtDate, txtPayee, txtPayeeId, txtDescription })
                t.TextChanged += delegate { ReadFields(); view.Invalidate(); };
        }

        private static void AddField(TableLayoutPanel table, string caption, TextBox box)
        {
            box.Dock = DockStyle.Top;
            table.Controls.Add(new Label { Text = caption, AutoSize = true, Margin = new Padding(0, 8, 0, 2) });
            // The table has one column, so each caption and its box stack in the order AddField is
            // called.
            table.Controls.Add(box);
        }

        private void ReadFields()
        {
            long amount;
            // An amount that does not parse becomes 0, and a date that does not parse becomes
            // null; PrintNow refuses to print with either.
            data.Amount = long.TryParse(Latin(txtAmount.Text), NumberStyles.Integer, CultureInfo.InvariantCulture, out amount) ? amount : 0;
            DateTime date;
            data.Date = clsDateInput.TryParse(txtDate.Text, out date) ? (DateTime?)date : null;
            data.Payee = txtPayee.Text.Trim();
            data.PayeeCode = txtPayeeId.Text.Trim();
            data.Description = txtDescription.Text.Trim();
        }

        /// <summary>Persian and Arabic digits as Latin ones, without thousands separators.</summary>
        private static string Latin(string text)
        {
            // Commas, the Arabic thousands separator and spaces are removed, then Persian (۰–۹)
            // and Arabic-Indic (٠–٩) digits are shifted to '0'–'9'. For example, "۱٬۲۵۰" becomes
            // "1250".
            return new string(text.Where(c => c != ',' && c != '٬' && c != ' ')
                .Select(c => c >= '۰' && c <= '۹' ? (char)('0' + (c - '۰')) : c >= '٠' && c <= '٩' ? (char)('0' + (c - '٠')) : c).ToArray());
        }

        private void PrintNow(bool preview)
        {
            // The fields are read again here, so the check uses the current text even if no
            // TextChanged has fired.
            ReadFields();
            if (data.Amount <= 0 || !data.Date.HasValue)
            {
                lblMessage.Text = "مبلغ و تاریخ سررسید را کامل وارد کنید.";
                return;
            }
            lblMessage.Text = "";
            // A previous error message is cleared before printing. The preview flag is passed
            // through, so preview and print share this validation.
            clsSayadPrint.Print(settings, data, preview, this);
        }

        private void OpenSettings()
        {
            using (frmSayadPrintSettings form = new frmSayadPrintSettings())
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // Settings are reloaded from clsSayadPrint.Load only on OK, and the preview is
                    // repainted with them; a cancel keeps the current layout.
                    settings = clsSayadPrint.Load();
                    view.Settings = settings;
                    view.Invalidate();
                }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The shortcuts are handled at form level and return true, so they work while a text
            // box has focus and go no further.
            switch (keyData)
            {
                case Keys.F2: PrintNow(false); return true;
                case Keys.F5: PrintNow(true); return true;
                case Keys.F4: OpenSettings(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
