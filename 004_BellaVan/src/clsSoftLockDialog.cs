/*
 * Shows an activation dialog for the soft lock. The machine code is displayed read-only, and the
 * serial, key and customer name the user types go to clsSoftLock.Activate when the primary button
 * is pressed. The dialog closes with OK only when that call returns Valid. Any other status leaves
 * it open with a warning, and the cancel button closes it with Cancel.
 */
using System.Drawing;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// فعال‌سازی (و تمدید) قفل نرم: کد این دستگاه را نشان می‌دهد و سریال، کلید فعال‌سازی و نام
    /// مشتری را به clsSoftLock.Activate می‌دهد؛ فقط با نتیجهٔ معتبر OK برمی‌گردد.
    /// </summary>
    internal sealed class clsSoftLockDialog : Form
    {
        private readonly TextBox txtSerial, txtKey, txtName;

        public clsSoftLockDialog(string serial, string customerName, string message)
        {
            UiKit.Form(this, "فعال‌سازی نرم‌افزار", new Size(480, 330));
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Label note = UiKit.Label(message ?? "", true);
            note.Location = new Point(16, 14);
            Label machine = UiKit.Label("کد این دستگاه:");
            machine.Location = new Point(16, 50);
            // The machine code is read once, when the dialog is built, so the user can copy it but
            // not edit it.
            TextBox txtMachine = new TextBox { Text = clsSoftLock.MachineCode(), ReadOnly = true, Bounds = new Rectangle(150, 46, 300, 24), RightToLeft = RightToLeft.No };
            // Field adds its own caption label and box to Controls at the given top, so each call
            // needs only the vertical offset, 36 pixels apart here.
            txtSerial = Field("سریال", serial, 86);
            txtKey = Field("کلید فعال‌سازی", "", 122);
            txtName = Field("نام مشتری", customerName, 158);
            // Field creates every box left-to-right for codes, so the name box is switched to
            // right-to-left text afterwards.
            txtName.RightToLeft = RightToLeft.Yes;
            Button ok = UiKit.Button("فعال‌سازی", true);
            ok.Location = new Point(16, 220);
            ok.Click += (s, e) => Activate();
            Button cancel = UiKit.Button("انصراف");
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Location = new Point(ok.Right + 8, 220);
            Controls.AddRange(new Control[] { note, machine, txtMachine, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private TextBox Field(string caption, string value, int top)
        {
            Label l = UiKit.Label(caption);
            l.Location = new Point(16, top + 4);
            TextBox t = new TextBox { Text = value ?? "", Bounds = new Rectangle(150, top, 300, 24), RightToLeft = RightToLeft.No };
            Controls.Add(l);
            Controls.Add(t);
            return t;
        }

        /// <summary>
        /// The new modifier hides Form.Activate inside this class, so the click handler runs this
        /// method and not the base one.
        /// </summary>
        private new void Activate()
        {
            // Digits in the serial and key are normalized before the check, while the name is
            // passed exactly as typed.
            SoftLockStatus status = clsSoftLock.Activate(clsSoftLock.NormalizeDigits(txtSerial.Text), clsSoftLock.NormalizeDigits(txtKey.Text), txtName.Text);
            if (status == SoftLockStatus.Valid)
            {
                DialogResult = DialogResult.OK;
                return;
            }
            // Expired gets its own message, and every other non-Valid status is reported as a
            // wrong serial or key. The dialog stays open for another try.
            AppMessageBox.Show(status == SoftLockStatus.Expired ? "مهلت این کلید به پایان رسیده است." : "سریال یا کلید فعال‌سازی درست نیست.",
                Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
