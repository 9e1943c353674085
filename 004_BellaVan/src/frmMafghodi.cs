/*
 * Marks a received card as lost. Pressing Enter in the code box, or leaving it, finds every serial
 * detail with that number in documents whose Recycle is 1, newest first. It then shows the
 * product, last operation date, document number, state and any customer name. Only when that
 * latest document is neither a delivery nor a cancellation does the detail go into card and the
 * save button become enabled. Save asks for confirmation, writes a cancellation document with one
 * detail copied from the card, and then clears the box and looks up again.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Registers a national card of the service office (Pishkhan) as lost: the card is found by its
    /// national code among the serials received and not yet handed over, and a cancellation
    /// document (Serial_Type.EbtaleSerial) marked "مفقودی" takes it out of stock, the way the
    /// cancel form does.
    /// </summary>
    public class frmMafghodi : frmJaltelin
    {
        private const string LostText = "مفقودی";
        private readonly TextBox txtNationalCod = new TextBox { Dock = DockStyle.Top, MaxLength = 70, TextAlign = HorizontalAlignment.Center };
        /// <summary>
        /// The description starts as the lost wording, and Save falls back to that same wording
        /// when the box is left blank.
        /// </summary>
        private readonly TextBox txtDescription = new TextBox { Dock = DockStyle.Top, Text = LostText };
        private readonly Label lblState = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.TopRight, Padding = new Padding(6) };
        private readonly Button btnSave = CheckFormKit.NewButton("ثبت مفقودی", true);
        private readonly Button btnExit = CheckFormKit.NewButton("خروج", false);
        /// <summary>
        /// Set only by FindCard for an entry still in stock; Save does nothing while it is null.
        /// </summary>
        private TblSerialDetail card;

        public frmMafghodi()
        {
            Text = "ثبت مفقودی";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(460, 300);
            Font = CheckFormKit.Regular(9.5F);
            BackColor = CheckFormKit.PageBack;
            CloseFormWithEsc = true;

            Panel body = new Panel { Dock = DockStyle.Fill, Padding = new Padding(16, 12, 16, 8) };
            // Top-docked controls added later sit higher, so on screen the order is reversed: code
            // caption, code box, description caption, description box, then the state label
            // filling the rest.
            body.Controls.Add(lblState);
            body.Controls.Add(txtDescription);
            body.Controls.Add(new Label { Dock = DockStyle.Top, Height = 24, Text = "توضیحات", TextAlign = ContentAlignment.BottomRight });
            body.Controls.Add(txtNationalCod);
            body.Controls.Add(new Label { Dock = DockStyle.Top, Height = 24, Text = "کد ملی (سریال کارت)", TextAlign = ContentAlignment.BottomRight });
            Controls.Add(body);
            Controls.Add(CheckFormKit.Footer(null, btnSave, btnExit));

            // Save stays disabled until a lookup finds a card still in stock.
            btnSave.Enabled = false;
            txtNationalCod.Leave += delegate { FindCard(); };
            // SuppressKeyPress keeps the Enter from being passed on as a keystroke. Both this and
            // Leave run FindCard, so pressing Enter and then leaving the box looks up twice.
            txtNationalCod.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; FindCard(); } };
            btnSave.Click += delegate { Save(); };
            btnExit.Click += delegate { Close(); };
        }

        /// <summary>The last received entry of the code that is still in stock, or null.</summary>
        private void FindCard()
        {
            string code = txtNationalCod.Text.Trim();
            // Clearing card and disabling the button first means every early return below leaves
            // nothing to save.
            card = null;
            btnSave.Enabled = false;
            if (code.Length == 0) { lblState.Text = ""; return; }
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            // Only documents with Recycle 1 count. Ordering by system time and then by document ID
            // makes moves[0] the latest entry even when two documents share a timestamp.
            var moves = (from d in db.TblSerialDetails
                         join m in db.TblSerialMains on d.SerialMainID equals m.SerialMainID
                         where d.SerialNumber == code && m.Recycle == 1
                         orderby m.OperationSystemDateTime descending, m.SerialMainID descending
                         select new { Detail = d, Main = m }).ToList();
            if (moves.Count == 0)
            {
                lblState.Text = "کارتی با این کد ملی دریافت نشده است.";
                return;
            }
            var last = moves[0];
            // A missing product gives null here, and the state text then starts with an empty
            // line.
            string product = db.TblProducts.Where(p => p.ProductID == last.Detail.ProductID).Select(p => p.ProductName).FirstOrDefault();
            string state;
            // Any operation type other than delivery or cancellation, such as a receipt, reads as
            // still in stock.
            switch ((clsPublic.Serial_Type)last.Main.OperationTypeID)
            {
                case clsPublic.Serial_Type.Khoroj: state = "به صاحب کارت تحویل شده است"; break;
                case clsPublic.Serial_Type.EbtaleSerial: state = "ابطال شده است"; break;
                default: state = "در پیشخوان موجود است"; break;
            }
            lblState.Text = clsDigits.Convert(product + Environment.NewLine + "آخرین عملیات: " + clsDateInput.ToText(last.Main.OperationDate)
                + " (سند " + last.Main.DocumentNumber + ")" + Environment.NewLine + "وضعیت: " + state
                + (string.IsNullOrEmpty(last.Main.CustomerName) ? "" : Environment.NewLine + "نام: " + last.Main.CustomerName));
            // Example: if the latest document for the code is a delivery, its state is shown, but
            // card stays null and Save stays disabled.
            if (last.Main.OperationTypeID == (byte)clsPublic.Serial_Type.Khoroj || last.Main.OperationTypeID == (byte)clsPublic.Serial_Type.EbtaleSerial) return;
            card = last.Detail;
            btnSave.Enabled = true;
        }

        private void Save()
        {
            if (card == null) return;
            // Answering No writes nothing and keeps the found card for another try.
            if (AppMessageBox.Show("کارت " + card.SerialNumber + " مفقود ثبت شود؟", "ثبت مفقودی", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            TblSerialMain main = new TblSerialMain
            {
                StoreID = clsPublic.StoreId,
                UserID = clsPublic.shortUserID,
                Description = string.IsNullOrWhiteSpace(txtDescription.Text) ? LostText : txtDescription.Text.Trim(),
                OperationDate = clsPublic.DefaultInputDate,
                OperationSystemDateTime = DateTime.Now,
                OperationTypeID = (byte)clsPublic.Serial_Type.EbtaleSerial,
                CustomerID = db.TblCustomers.Where(c => c.CustomerCod == 100).Select(c => c.CustomerID).FirstOrDefault(),
                DocumentNumber = clsPublic.MaxDocumentNumber(clsPublic.Serial_Type.EbtaleSerial),
                Recycle = 1
            };
            // The header is submitted on its own first so that main.SerialMainID is filled in
            // before the detail that points to it is inserted.
            db.TblSerialMains.InsertOnSubmit(main);
            db.SubmitChanges();
            // The detail copies product, number, repository and box from the found entry, so the
            // cancellation refers to the same stock item.
            db.TblSerialDetails.InsertOnSubmit(new TblSerialDetail
            {
                ProductID = card.ProductID,
                SerialMainID = main.SerialMainID,
                SerialNumber = card.SerialNumber,
                RepositoryID = card.RepositoryID,
                SerialType = (byte)clsPublic.Serial_Type.EbtaleSerial,
                UserID = clsPublic.shortUserID,
                BoxID = card.BoxID
            });
            db.SubmitChanges();
            AppMessageBox.Show("کارت مفقود ثبت شد (سند " + main.DocumentNumber + ").", "ثبت مفقودی", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // FindCard on the now-empty box returns early after clearing the label, card and
            // button, ready for the next code.
            txtNationalCod.Clear();
            FindCard();
            txtNationalCod.Focus();
        }
    }
}
