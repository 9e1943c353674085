using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;

namespace BellaVan.Frm_Panel
{
    /// <summary>Which tax report the filter is asked for; it decides the choices shown.</summary>
    public enum TaxFilterKind
    {
        /// <summary>Statement of recorded tax and levy: a date range.</summary>
        Statement,
        /// <summary>Tax and levy per invoice line: range, invoice type, taxed lines only, store identity.</summary>
        Tax,
        /// <summary>As Tax, with the buyers' details in the report.</summary>
        TaxAndCustomer,
        /// <summary>Yearly totals: the year of operation and the store identity.</summary>
        Total
    }

    /// <summary>Which store identity goes in the report's header.</summary>
    public enum TaxIdentity
    {
        NationalCode,
        EconomicCode
    }

    /// <summary>The filter of the tax and levy reports of the accounting reports panel.</summary>
    public class frm_Filter_Tax : frmJaltelin
    {
        private static readonly PersianCalendar Pc = new PersianCalendar();
        private readonly TaxFilterKind kind;
        private readonly MaskedTextBox mskFrom = InstallmentUi.DateBox(), mskTo = InstallmentUi.DateBox();
        private readonly NumericUpDown nudYear = new NumericUpDown { Minimum = 1300, Maximum = 1500, Width = 100, TextAlign = HorizontalAlignment.Center };
        private readonly System.Windows.Forms.ComboBox cmbType = new System.Windows.Forms.ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 180 };
        private readonly CheckBox chkOnlyTax = new CheckBox { Text = "فقط ردیف‌های دارای مالیات و عوارض", Checked = true, AutoSize = true };
        private readonly RadioButton optNational = new RadioButton { Text = "شناسه ملی فروشگاه", Checked = true, AutoSize = true };
        private readonly RadioButton optEconomic = new RadioButton { Text = "کد اقتصادی فروشگاه", AutoSize = true };
        private readonly Label lblMessage = new Label { AutoSize = false };

        // Invoice types of TblInvoice.InvoiceType the tax reports read.
        private static readonly byte[] Types = { 2, 1, 4, 3 };
        private static readonly string[] TypeNames = { "فاکتور فروش", "فاکتور خرید", "برگشت از فروش", "برگشت از خرید" };

        public DateTime DateFrom { get; private set; }
        public DateTime DateTo { get; private set; }
        /// <summary>The invoice type (TblInvoice.InvoiceType) of the per-line reports.</summary>
        public byte FactorType { get; private set; }
        public bool OnlyWithTax { get { return chkOnlyTax.Checked; } }
        public TaxIdentity Identity { get { return optEconomic.Checked ? TaxIdentity.EconomicCode : TaxIdentity.NationalCode; } }
        /// <summary>The solar year of the yearly report, as text.</summary>
        public string OperationYears { get; private set; }

        public frm_Filter_Tax(TaxFilterKind kind)
        {
            this.kind = kind;
            Text = kind == TaxFilterKind.Total ? "جمع مالیات و عوارض سالانه" : kind == TaxFilterKind.Statement ? "صورت حساب مالیات و عوارض" : "گزارش مالیات و عوارض";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            Font = CheckFormKit.Regular(9.5F);
            BackColor = Color.White;
            CloseFormWithEsc = true;

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(16, 12, 16, 4), AutoSize = true };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            if (kind == TaxFilterKind.Total)
            {
                nudYear.Value = Pc.GetYear(clsPublic.DefaultInputDate);
                Row(table, "سال عملکرد", nudYear);
            }
            else
            {
                Row(table, "از تاریخ", mskFrom);
                Row(table, "تا تاریخ", mskTo);
                clsDateInput.SetReportRange(mskFrom, mskTo);
            }
            if (kind == TaxFilterKind.Tax || kind == TaxFilterKind.TaxAndCustomer)
            {
                cmbType.Items.AddRange(TypeNames);
                cmbType.SelectedIndex = 0;
                Row(table, "نوع فاکتور", cmbType);
                Row(table, "", chkOnlyTax);
            }
            if (kind != TaxFilterKind.Statement)
            {
                var identity = new FlowLayoutPanel { AutoSize = true, RightToLeft = RightToLeft.Yes, WrapContents = false };
                identity.Controls.Add(optNational);
                identity.Controls.Add(optEconomic);
                Row(table, "شناسه در سربرگ", identity);
            }

            Button btnOk = CheckFormKit.NewButton("نمایش", true), btnCancel = CheckFormKit.NewButton("انصراف");
            btnOk.Click += delegate { Confirm(); };
            btnCancel.Click += delegate { DialogResult = DialogResult.Cancel; };
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Controls.Add(table);
            Controls.Add(CheckFormKit.Footer(lblMessage, btnOk, btnCancel));
            ClientSize = new Size(460, table.PreferredSize.Height + 80);
        }

        private static void Row(TableLayoutPanel table, string caption, Control input)
        {
            table.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Right, Margin = new Padding(3, 8, 3, 3) });
            input.Margin = new Padding(3, 4, 3, 4);
            table.Controls.Add(input);
        }

        private void Confirm()
        {
            if (kind == TaxFilterKind.Total)
            {
                int year = (int)nudYear.Value;
                DateFrom = Pc.ToDateTime(year, 1, 1, 0, 0, 0, 0);
                DateTo = Pc.ToDateTime(year, 12, Pc.GetDaysInMonth(year, 12), 0, 0, 0, 0);
                OperationYears = year.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                DateTime from, to;
                if (!clsDateInput.TryParse(mskFrom.Text, out from) || !clsDateInput.TryParse(mskTo.Text, out to))
                {
                    lblMessage.Text = "تاریخ شروع و پایان گزارش را کامل وارد کنید.";
                    mskFrom.Focus();
                    return;
                }
                if (from > to) { lblMessage.Text = "تاریخ شروع بعد از تاریخ پایان است."; return; }
                DateFrom = from;
                DateTo = to;
                OperationYears = Pc.GetYear(from).ToString(CultureInfo.InvariantCulture);
            }
            FactorType = cmbType.SelectedIndex >= 0 ? Types[cmbType.SelectedIndex] : Types[0];
            DialogResult = DialogResult.OK;
        }
    }
}
