/*
 * Shows a modal dialog for entering one discount as either a percent of a basis total or a direct
 * amount, and keeps the two text boxes in step as the user types. Each box's TextChanged handler
 * recomputes the other box through SetText. SetText raises the _sync flag, so the write does not
 * trigger the reverse handler and start a loop. Confirm reads only the amount box, so percent
 * input counts only after it has been turned into an amount. On OK the caller reads Amount and
 * Percent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// دیالوگ مشترک تخفیف فاکتور/رسید
    /// (درخواست ۱۸، کنوانسیون اصلاح اعداد) — درصد و مبلغ به موازات و داینامیک
    /// هم\u200Cدیگر محاسبه می\u200Cشوند؛ هرکدام تغییر کند دیگری تنظیم می\u200Cگردد.
    /// </summary>
    public class frmDiscountEntry : Form
    {
        private readonly TextBox txtPercent = new TextBox();
        private readonly TextBox txtAmount = new TextBox();
        /// <summary>
        /// Total that the percent applies to. When it is zero or negative, the percent box is
        /// disabled and only an amount can be entered.
        /// </summary>
        private readonly decimal _basis;
        private readonly bool _decimals;
        /// <summary>
        /// True only while SetText is writing. The TextChanged handlers skip recomputation while it
        /// is set.
        /// </summary>
        private bool _sync;

        /// <summary>
        /// Valid only after Confirm sets DialogResult to OK. Before that, both properties keep
        /// their default of zero.
        /// </summary>
        public decimal Amount { get; private set; }
        public decimal Percent { get; private set; }

        public frmDiscountEntry(string productName, decimal basis, decimal amount, bool decimals)
        {
            _basis = basis;
            _decimals = decimals;
            string strCaption = string.IsNullOrEmpty(productName) ? "تخفیف" : productName;

            UiKit.Form(this, "تخفیف فاکتور", new Size(420, 236));
            MinimumSize = Size;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;

            var lblProduct = UiKit.Label(strCaption, true, false);
            lblProduct.Location = new Point(16, 14);
            var lblBasis = UiKit.Label(clsDigits.Convert("جمع فاکتور (مبنای درصد): " + Money(basis)), false, true);
            lblBasis.Location = new Point(16, 40);

            var lblPct = UiKit.Label("درصد تخفیف :", false, false);
            lblPct.Location = new Point(16, 76);
            var lblAmt = UiKit.Label("مبلغ تخفیف :", false, false);
            lblAmt.Location = new Point(16, 134);

            foreach (TextBox t in new[] { txtPercent, txtAmount })
                t.Font = clsUiFont.Make(11.0f, FontStyle.Regular);
            // The percent box always passes true for the flag that the amount box takes from the
            // caller's decimals setting.
            clsLiveNumber.Attach(txtPercent, true);
            clsLiveNumber.Attach(txtAmount, decimals);
            txtPercent.Bounds = new Rectangle(130, 72, 120, 28);
            txtAmount.Bounds = new Rectangle(130, 130, 200, 28);
            // Six characters leave room for a value like 100.00.
            txtPercent.MaxLength = 6;

            var lblHint = UiKit.Label("درصد خالی بماند: مبلغ را وارد کنید", false, true);
            lblHint.Location = new Point(130, 104);

            var btnOk = UiKit.Button("تأیید", true, false);
            var btnCancel = UiKit.Button("انصراف", false, false);
            btnOk.Location = new Point(16, 186);
            btnCancel.Location = new Point(btnOk.Right + 8, 186);
            btnOk.Click += (s, e) => Confirm();
            btnCancel.DialogResult = DialogResult.Cancel;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[]
            {
                lblProduct, lblBasis, lblPct, txtPercent, lblHint, lblAmt, txtAmount, btnOk, btnCancel
            });

            if (basis <= 0)
            {
                txtPercent.Enabled = false;
                lblHint.Text = "جمع فاکتور صفر است؛ مبلغ را وارد کنید";
            }
            // The handlers are attached only after this block. Filling the amount here does not
            // fire them, so the percent is computed once by the explicit call.
            if (amount > 0)
            {
                txtAmount.Text = Money(amount);
                UpdatePercentFromAmount();
            }

            // درصد ↔ مبلغ به موازات + داینامیک (درخواست ۱۸ ج #۱)
            txtPercent.TextChanged += (s, e) => { if (!_sync) UpdateAmountFromPercent(); };
            // Typing in either box rewrites the other one. SetText sets _sync during that write,
            // so the second handler returns without echoing the change back.
            txtAmount.TextChanged += (s, e) => { if (!_sync) UpdatePercentFromAmount(); };
            // هنگام خروج، مبلغ به قالب سه\u200Cرقم\u200Cسه\u200Cرقم برمی\u200Cگردد
            txtAmount.Leave += (s, e) =>
            {
                // Reformats a positive amount in the money format when focus leaves the box. Zero
                // or unparsable text is left exactly as typed.
                decimal d = Parse(txtAmount.Text);
                if (d > 0)
                    SetText(txtAmount, Money(d));
            };

            Shown += (s, e) =>
            {
                // Focuses the percent box when it can be used, otherwise the amount box, and
                // selects its text so typing replaces it.
                TextBox t = txtPercent.Enabled ? txtPercent : txtAmount;
                t.Focus();
                t.SelectAll();
            };
        }

        /// <summary>
        /// Strips both percent signs first, so a value typed with a percent sign still parses.
        /// </summary>
        private static decimal Parse(string text)
        {
            return clsLiveNumber.Parse((text ?? "").Replace("٪", "").Replace("%", ""));
        }

        private string Money(decimal d)
        {
            return clsLiveNumber.Format(d, _decimals);
        }

        private void SetText(TextBox t, string text)
        {
            _sync = true;
            try { t.Text = text; }
            finally { _sync = false; }
        }

        /// <summary>
        /// Example: basis 1,010 at 5% gives 50.5. Without decimals this rounds away from zero to
        /// 51; with decimals it stays 50.50. An empty or zero percent leaves the amount untouched.
        /// </summary>
        private void UpdateAmountFromPercent()
        {
            decimal pct = Parse(txtPercent.Text);
            if (pct <= 0 || _basis <= 0) return;
            decimal amt = _basis * pct / 100m;
            SetText(txtAmount,
                Money(_decimals ? Math.Round(amt, 2) : Math.Round(amt, 0, MidpointRounding.AwayFromZero)));
        }

        /// <summary>
        /// Unlike the reverse direction, a zero or empty amount clears the percent box. Example:
        /// amount 125 on basis 1,000 gives 12.5.
        /// </summary>
        private void UpdatePercentFromAmount()
        {
            decimal amt = Parse(txtAmount.Text);
            SetText(txtPercent,
                amt > 0 && _basis > 0
                    ? clsLiveNumber.Format(Math.Round(amt * 100m / _basis, 2), true)
                    : "");
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter در درصد خالی → برو روی مبلغ (درخواست ۱۹ ج#۵)
            if (keyData == Keys.Return)
            {
                // Enter on an empty or zero percent moves to the amount box instead of confirming.
                // Enter anywhere else confirms, and so does F2.
                if (txtPercent.Focused && Parse(txtPercent.Text) <= 0)
                {
                    txtAmount.Focus();
                    txtAmount.SelectAll();
                    return true;
                }
                Confirm();
                return true;
            }
            if (keyData == Keys.F2)
            {
                Confirm();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Rejects a non-positive amount and returns focus to the usable input. An amount above a
        /// positive basis needs an explicit Yes; the default button is No. Without decimals the
        /// stored Amount is rounded. Percent is then recomputed from that final Amount rather than
        /// taken from the percent box, so the two always agree. Setting DialogResult closes the
        /// modal dialog.
        /// </summary>
        private void Confirm()
        {
            decimal amt = Parse(txtAmount.Text);
            if (amt <= 0)
            {
                AppMessageBox.Show(this, "درصد یا مبلغ تخفیف را وارد کنید.", "تخفیف",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                (txtPercent.Enabled ? txtPercent : txtAmount).Focus();
                return;
            }
            if (_basis > 0 && amt > _basis)
            {
                if (AppMessageBox.Show(this, "مبلغ تخفیف از جمع فاکتور بیشتر است. ادامه می\u200Cدهید؟",
                        "تخفیف", MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button2)
                    != DialogResult.Yes)
                    return;
            }
            Amount = _decimals ? amt : Math.Round(amt, 0, MidpointRounding.AwayFromZero);
            Percent = _basis > 0 ? Math.Round(Amount * 100m / _basis, 2) : 0m;
            DialogResult = DialogResult.OK;
        }
    }
}
