/*
 * Dialog that edits one employee's payroll record, identified by customer id. The constructor
 * builds a grid of number and money boxes plus two check boxes, then fills them from
 * clsPayroll.Employee, or from a blank record when none is stored. Save checks the
 * payroll.settings permission, rebuilds a PayrollEmployeeInfo from the boxes and passes it to
 * clsPayroll.SaveEmployeeInfo. On success the dialog closes with OK; on failure the error is
 * logged and shown, and the dialog stays open. F2 saves and Esc cancels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>مشخصات حقوقی یک کارمند (حق مسکن یا بن خالی = تنظیمات عمومی).</summary>
    internal sealed class frmPayrollEmployee : frmJaltelin
    {
        /// <summary>
        /// Set once in the constructor and written into every saved record, so this dialog can only
        /// change this one employee.
        /// </summary>
        private readonly long customerId;
        TextBox txtChildren, txtHousing, txtGrocery, txtSeniority, txtOther, txtDeduction;
        CheckBox chkMarried, chkInsured;

        public frmPayrollEmployee(long customerId, string name)
        {
            this.customerId = customerId;
            ModernFields = false;
            KeyPreview = true;
            Text = "مشخصات حقوقی کارمند"; ClientSize = new Size(720, 330);
            StartPosition = FormStartPosition.CenterParent; BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false; MinimizeBox = MaximizeBox = false; RightToLeft = RightToLeft.Yes;

            var card = InstallmentUi.Card(name);
            var grid = InstallmentUi.FieldGrid(card, 4, 2);
            txtChildren = InstallmentUi.NumberBox(2);
            txtHousing = InstallmentUi.MoneyBox();
            txtGrocery = InstallmentUi.MoneyBox();
            txtSeniority = InstallmentUi.MoneyBox();
            txtOther = InstallmentUi.MoneyBox();
            txtDeduction = InstallmentUi.MoneyBox();
            chkMarried = InstallmentUi.Check("متاهل", false);
            chkInsured = InstallmentUi.Check("بیمه تامین اجتماعی", true);
            InstallmentUi.Field(grid, "تعداد فرزند", txtChildren, 0, 0, 1);
            InstallmentUi.Field(grid, "حق مسکن (خالی = تنظیمات)", txtHousing, 1, 0, 1);
            InstallmentUi.Field(grid, "بن (خالی = تنظیمات)", txtGrocery, 2, 0, 1);
            InstallmentUi.CheckCell(grid, 3, 0, 1, chkMarried, chkInsured);
            InstallmentUi.Field(grid, "پایه سنوات ماهانه", txtSeniority, 0, 1, 1);
            InstallmentUi.Field(grid, "سایر مزایای ثابت", txtOther, 1, 1, 1);
            InstallmentUi.Field(grid, "کسور ثابت ماهانه", txtDeduction, 2, 1, 1);
            card.Dock = DockStyle.Fill;
            var pad = new Panel { Dock = DockStyle.Fill, Padding = new Padding(10), BackColor = CheckFormKit.PageBack };
            pad.Controls.Add(card);
            var save = CheckFormKit.NewButton("ذخیره" + Environment.NewLine + "(F2)", true); save.Width = 120;
            save.Click += (o, e) => Save();
            var close = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false); close.Width = 120;
            close.Click += (o, e) => Close();
            Controls.Add(pad);
            Controls.Add(CheckFormKit.Footer(new Label { Text = "حقوق، ضریب\u200Cها و کد پرسنلی در همین فرم اشخاص (مشخصات کارمندی) وارد می\u200Cشوند." }, save, close));
            // Makes Esc trigger the cancel button's handler, which closes the dialog without
            // saving.
            CancelButton = close;
            FormStyler.StyleShell(this);

            var db = clsPayroll.Employee(customerId);
            // With no stored row, a record holding only CustomerID is used, so the boxes show the
            // PayrollEmployeeInfo defaults.
            var info = db == null ? new PayrollEmployeeInfo { CustomerID = customerId } : db.ToInfo();
            txtChildren.Text = clsPayroll.Number(info.Children);
            chkMarried.Checked = info.Married;
            chkInsured.Checked = info.Insured;
            // A null housing or grocery value is shown as an empty box, and Save turns an empty
            // box back into null. Saving without edits therefore keeps the value unset.
            txtHousing.Text = info.Housing.HasValue ? clsPayroll.Money(info.Housing.Value) : "";
            txtGrocery.Text = info.Grocery.HasValue ? clsPayroll.Money(info.Grocery.Value) : "";
            // Zero amounts are also shown empty, but for these fields Save parses the box directly
            // rather than mapping empty to null.
            txtSeniority.Text = info.Seniority == 0 ? "" : clsPayroll.Money(info.Seniority);
            txtOther.Text = info.OtherBenefit == 0 ? "" : clsPayroll.Money(info.OtherBenefit);
            txtDeduction.Text = info.FixedDeduction == 0 ? "" : clsPayroll.Money(info.FixedDeduction);
        }

        private void Save()
        {
            // Permission is checked only when saving, so a user without it can still open and view
            // the values.
            if (!clsAccess.Can("payroll.settings"))
            {
                AppMessageBox.Show(this, "اجازه تغییر مشخصات حقوقی کارمندان را ندارید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                // Children is capped with Math.Min before the cast, so entering 25 stores 20.
                // Housing and grocery are trimmed first, so a box holding only spaces counts as
                // empty and stores null.
                var info = new PayrollEmployeeInfo
                {
                    CustomerID = customerId,
                    Children = (int)Math.Min(20, InstallmentUi.ParseNumber(txtChildren)),
                    Married = chkMarried.Checked,
                    Insured = chkInsured.Checked,
                    Housing = txtHousing.Text.Trim().Length == 0 ? (decimal?)null : InstallmentUi.ParseMoney(txtHousing),
                    Grocery = txtGrocery.Text.Trim().Length == 0 ? (decimal?)null : InstallmentUi.ParseMoney(txtGrocery),
                    Seniority = InstallmentUi.ParseMoney(txtSeniority),
                    OtherBenefit = InstallmentUi.ParseMoney(txtOther),
                    FixedDeduction = InstallmentUi.ParseMoney(txtDeduction)
                };
                // Any exception from parsing the boxes or from the save call lands in the catch
                // below.
                clsPayroll.SaveEmployeeInfo(info);
            }
            catch (Exception exc)
            {
                clsErrorLog.Write(exc, "مشخصات حقوقی کارمند");
                AppMessageBox.Show(this, "ذخیره نشد: " + exc.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Returning here skips the OK result and the close, so the dialog stays open with
                // the entered values intact for correction.
                return;
            }
            // This line is reached only after a successful save, so a caller can use
            // DialogResult.OK to tell that data changed.
            DialogResult = DialogResult.OK; Close();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handles F2 before the focused control sees it and returns true so the key goes no
            // further. Saving works even while the cursor is in a text box.
            if (keyData == Keys.F2) { Save(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
