/*
 * Creates or edits one customer-contact record (a CrmContact), checks the entered dates, type and
 * text, and then passes the record to CrmDb.SaveContact or CrmDb.DeleteContact. Both public
 * constructors lead into the private one, which stores the record and builds the controls. OnLoad
 * positions the controls once and then Fill copies the record into them. PickCustomer writes the
 * chosen customer straight into the shared contact object, while Save copies the other fields back
 * only after every check passes. Saved and DialogResult.OK tell the caller that a record was
 * stored or removed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using BellaVan.Forms_Report;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;

namespace BellaVan.Crm
{
    /// <summary>
    /// ثبت / ویرایش ارتباط با یک مشتری.
    /// </summary>
    public class frmCrmContact : frmJaltelin
    {
        /// <summary>
        /// The record being edited. PickCustomer and Save assign to this same object, so a caller
        /// holding the instance it passed in sees those assignments.
        /// </summary>
        private readonly CrmContact contact;
        private readonly bool customerFixed;   // وقتی از کارت مشتری باز شده، مشتری تغییر نمی‌کند

        /// <summary>
        /// Required contact date; Save rejects the dialog when it does not parse.
        /// </summary>
        private MaskedTextBox mskDate;
        private TextBox txtCustomer;
        private Button btnPick;
        private ComboBox cmbType;
        private TextBox txtSubject;
        private TextBox txtResult;
        /// <summary>
        /// Optional follow-up date; Save treats a box with four or fewer digits as having no date.
        /// </summary>
        private MaskedTextBox mskNext;
        private CheckBox chkDone;
        private SettingsCard card;
        private Button btnSave;
        private Button btnDelete;
        private Button btnCancel;
        private Label lblMessage;
        /// <summary>
        /// Set on the first OnLoad so placement and Fill run only once.
        /// </summary>
        private bool placed;

        /// <summary>
        /// True after a successful save or a successful delete, so the caller can refresh either
        /// way.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// Starts a new record dated today with the first entry of CrmDb.ContactTypes. The customer
        /// is locked only when customerId is positive, so 0 or a negative id lets the user pick one
        /// with the button or F3.
        /// </summary>
        public frmCrmContact(long customerId, string customerName)
            : this(new CrmContact
            {
                CustomerId = customerId,
                CustomerName = customerName,
                Date = clsDateInput.Today,
                ContactType = CrmDb.ContactTypes[0]
            }, customerId > 0)
        {
        }

        /// <summary>
        /// Edits a stored record; the customer can never be changed here.
        /// </summary>
        public frmCrmContact(CrmContact existing)
            : this(existing, true)
        {
        }

        /// <summary>
        /// The fields are assigned before BuildLayout because BuildLayout reads contact.Id to
        /// decide whether the delete button is visible.
        /// </summary>
        private frmCrmContact(CrmContact contact, bool customerFixed)
        {
            this.contact = contact;
            this.customerFixed = customerFixed;

            ModernFields = false;
            KeyPreview = true;
            // An Id of 0 marks a record that has not been stored yet, which chooses the create
            // title over the edit title.
            Text = contact.Id == 0 ? "ثبت ارتباط با مشتری" : "ویرایش ارتباط با مشتری";
            ClientSize = new Size(780, 600);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            RightToLeft = RightToLeft.Yes;

            BuildLayout();
            FormStyler.StyleShell(this);
        }

        /// <summary>
        /// Both date boxes share this setup and are left-to-right so the digits read in order
        /// inside the right-to-left form.
        /// </summary>
        private static MaskedTextBox NewDate()
        {
            return new MaskedTextBox
            {
                Masked = Mask.Date,
                Text = "13",
                TextAlign = HorizontalAlignment.Center,
                RightToLeft = RightToLeft.No
            };
        }

        private void BuildLayout()
        {
            mskDate = NewDate();
            // The contact date is registered with Mark and the follow-up date with MarkOptional,
            // in line with Save, which demands the first and allows the second to be empty.
            clsDateInput.Mark(mskDate, DateRole.Operation);
            mskNext = NewDate();
            clsDateInput.MarkOptional(mskNext, DateRole.Operation);

            txtCustomer = new TextBox { RightToLeft = RightToLeft.Yes, ReadOnly = true };
            btnPick = CheckFormKit.NewButton("انتخاب (F3)");
            // The button is always created and wired, but PlaceFields adds it to the card only
            // when the customer is not fixed.
            btnPick.Click += (s, e) => PickCustomer();

            cmbType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            // Fill may append one extra item after these when the record holds a type that is not
            // in this list.
            cmbType.Items.AddRange(CrmDb.ContactTypes);

            txtSubject = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 200 };
            txtResult = new TextBox
            {
                RightToLeft = RightToLeft.Yes,
                MaxLength = 1000,
                Multiline = true,
                ScrollBars = ScrollBars.Vertical,
                AcceptsReturn = true
            };
            chkDone = new CheckBox
            {
                Text = "پیگیری انجام شد (از فهرست پیگیری‌های باز خارج شود)",
                RightToLeft = RightToLeft.Yes,
                AutoSize = false
            };

            card = CheckFormKit.FieldCard("مشخصات ارتباط", CheckFormKit.Teal);

            lblMessage = new Label();
            btnSave = CheckFormKit.NewButton("ذخیره" + Environment.NewLine + "(F2)", true);
            btnSave.Name = "btnSaveContact";
            btnSave.Width = 130;
            btnSave.Click += (s, e) => Save();
            btnDelete = CheckFormKit.NewButton("حذف");
            btnDelete.Name = "btnDeleteContact";
            btnDelete.Width = 110;
            // Hidden for unsaved records; DeleteContact also returns early when Id is 0.
            btnDelete.Visible = contact.Id != 0;
            btnDelete.Click += (s, e) => DeleteContact();
            btnCancel = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)");
            btnCancel.Name = "btnCancelContact";
            btnCancel.Width = 130;
            btnCancel.Click += (s, e) => Close();

            var root = CheckFormKit.Root(0);
            root.Controls.Add(card, 0, 0);
            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, btnSave, btnDelete, btnCancel));
            Controls.Add(CheckFormKit.Banner(Text,
                "تاریخ، نوع و نتیجه ارتباط را ثبت کنید؛ با تعیین «تاریخ پیگیری بعدی» در گزارش پیگیری‌ها یادآوری می‌شود   •   F2 ذخیره",
                "\uE717", CheckFormKit.Teal));
        }

        /// <summary>
        /// Positions every field from card.Width, so it must run after PerformLayout has sized the
        /// card. With a card width of 700, the date box starts at 544 and the type box at 336. The
        /// customer box then runs from 134 to 328 when the pick button sits at 16, or from 16 when
        /// the customer is fixed.
        /// </summary>
        private void PlaceFields()
        {
            const AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Right;
            const AnchorStyles stretch = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            int y0 = 44;
            int row = 68;

            int right = card.Width - 16;
            right -= 140;
            CheckFormKit.PlaceField(card, "تاریخ ارتباط", mskDate, right, 140, y0, anchor);
            right -= 208;
            CheckFormKit.PlaceField(card, "نوع ارتباط", cmbType, right, 200, y0, anchor);
            const int pickWidth = 110;
            // The customer box starts to the right of the 110-pixel pick button plus an 8-pixel
            // gap, but only when that button is shown.
            int left = 16 + (customerFixed ? 0 : pickWidth + 8);
            right -= 8;
            CheckFormKit.PlaceField(card, "مشتری", txtCustomer, left, right - left, y0, stretch);
            if (!customerFixed)
                CheckFormKit.PlaceButton(card, btnPick, 16, pickWidth, y0, AnchorStyles.Top | AnchorStyles.Left);

            int y1 = y0 + row;
            CheckFormKit.PlaceField(card, "موضوع", txtSubject, 16, card.Width - 32, y1, stretch);

            int y2 = y1 + row;
            // The result caption and the multiline box are placed by hand rather than through
            // PlaceField because the box is taller than a single row.
            var resultLabel = new Label
            {
                Parent = card,
                AutoSize = false,
                BackColor = Color.Transparent,
                Font = CheckFormKit.Regular(8.75f),
                ForeColor = Color.FromArgb(75, 85, 99),
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft,
                Text = "شرح و نتیجه گفتگو"
            };
            resultLabel.SetBounds(16, y2, card.Width - 32, 18);
            resultLabel.Anchor = stretch;
            const int resultH = 120;
            txtResult.Parent = card;
            txtResult.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            FieldStyler.DecorateFramed(txtResult, new Rectangle(16, y2 + 20, card.Width - 32, resultH), resultH);
            txtResult.Anchor = stretch;

            // Skips the 20-pixel caption, the 120-pixel box and a 10-pixel gap. With y0 = 44 the
            // rows fall at 112 and 180, so the follow-up row sits at 330 and the check box at 356.
            int y3 = y2 + 20 + resultH + 10;
            right = card.Width - 16;
            right -= 170;
            CheckFormKit.PlaceField(card, "تاریخ پیگیری بعدی (اختیاری)", mskNext, right, 170, y3, anchor);
            right -= 8;
            chkDone.Parent = card;
            chkDone.BackColor = Color.Transparent;
            chkDone.Font = CheckFormKit.Regular(8.75f);
            // The check box runs from the left margin to 8 pixels short of the follow-up date box,
            // one row lower.
            chkDone.SetBounds(16, y3 + 26, right - 16, 26);
            chkDone.Anchor = stretch;
        }

        /// <summary>
        /// PerformLayout gives the card its final width before PlaceFields reads it. The placed
        /// flag matters because PlaceFields creates a new caption label on each call, and Fill
        /// needs the controls to be in place first.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                placed = true;
                PerformLayout();
                PlaceFields();
                Fill();
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Focus goes to the date when a customer is already known, and to the pick button
            // otherwise.
            ActiveControl = contact.CustomerId != 0 ? (Control)mskDate : btnPick;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape) { Close(); return true; }
            if (keyData == Keys.F2) { Save(); return true; }
            // F3 does nothing special when the customer is fixed and passes on to the base
            // handling.
            if (keyData == Keys.F3 && !customerFixed) { PickCustomer(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void Fill()
        {
            clsDateInput.SetDate(mskDate, contact.Date);
            if (contact.NextDate.HasValue)
                clsDateInput.SetDate(mskNext, contact.NextDate.Value);
            else
                mskNext.Text = "";
            txtCustomer.Text = contact.CustomerName ?? "";

            // A stored type that is not in the list is appended so it survives editing and saving.
            // A null or empty type leaves ix at -1, which Math.Max turns into the first item. For
            // example, with four standard types, an unknown "X" becomes index 4.
            int ix = Array.IndexOf(CrmDb.ContactTypes, contact.ContactType);
            if (ix < 0 && !string.IsNullOrEmpty(contact.ContactType))
            {
                cmbType.Items.Add(contact.ContactType);
                ix = cmbType.Items.Count - 1;
            }
            cmbType.SelectedIndex = Math.Max(0, ix);

            txtSubject.Text = contact.Subject ?? "";
            txtResult.Text = contact.Result ?? "";
            chkDone.Checked = contact.IsDone;
        }

        /// <summary>
        /// Changes the record only when the search dialog returns OK with a customer; cancelling
        /// leaves the contact untouched. Focus then moves on to the type.
        /// </summary>
        private void PickCustomer()
        {
            using (var frm = new frmSearchCustomer(false))
            {
                frm.lblTitr.Text = "مشتری را انتخاب کنید";
                if (frm.ShowDialog(this) == DialogResult.OK && frm.TblCustomerInstance != null)
                {
                    contact.CustomerId = frm.TblCustomerInstance.CustomerID;
                    contact.CustomerName = frm.TblCustomerInstance.CustomerName;
                    txtCustomer.Text = contact.CustomerName;
                    ActiveControl = cmbType;
                }
            }
        }

        /// <summary>
        /// The checks run in this order: customer, contact date, follow-up date, text. Each failure
        /// shows a message, focuses the field and returns before the contact is changed. A missing
        /// customer also opens the picker at once, but Save still returns, so the user must save
        /// again.
        /// </summary>
        private void Save()
        {
            if (contact.CustomerId <= 0)
            {
                AppMessageBox.Show("مشتری را انتخاب کنید.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                PickCustomer();
                return;
            }
            var date = CheckReports.ParseDate(mskDate.Text);
            if (date == null)
            {
                AppMessageBox.Show("تاریخ ارتباط معتبر نیست.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                mskDate.Focus();
                return;
            }
            DateTime? next = null;
            // Four or fewer digits (the mask's slashes and blanks aside, as in an untouched "14  /  /")
            // count as no follow-up date rather than an invalid one.
            if (mskNext.Text.Replace(" ", "").Replace("/", "").Length > 4)
            {
                next = CheckReports.ParseDate(mskNext.Text);
                if (next == null)
                {
                    AppMessageBox.Show("تاریخ پیگیری بعدی معتبر نیست؛ آن را خالی بگذارید یا تاریخ کامل وارد کنید.",
                        "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    mskNext.Focus();
                    return;
                }
                // Only the calendar dates are compared, so a follow-up on the same day as the
                // contact is accepted.
                if (next.Value.Date < date.Value.Date)
                {
                    AppMessageBox.Show("تاریخ پیگیری بعدی نمی‌تواند قبل از تاریخ ارتباط باشد.",
                        "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    mskNext.Focus();
                    return;
                }
            }
            // Either the subject or the result is enough; both blank is rejected.
            if (string.IsNullOrWhiteSpace(txtSubject.Text) && string.IsNullOrWhiteSpace(txtResult.Text))
            {
                AppMessageBox.Show("موضوع یا شرح ارتباط را وارد کنید.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtSubject.Focus();
                return;
            }

            // The values are written only after validation. If SaveContact then throws, the dialog
            // stays open with these values already on the contact, and another save retries them.
            contact.Date = date.Value;
            contact.NextDate = next;
            // This may be the unknown type that Fill appended, so it is written back unchanged.
            contact.ContactType = Convert.ToString(cmbType.SelectedItem);
            contact.Subject = txtSubject.Text;
            contact.Result = txtResult.Text;
            contact.IsDone = chkDone.Checked;

            try
            {
                CrmDb.SaveContact(contact);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ثبت ارتباط با مشتری");
                AppMessageBox.Show("ارتباط ذخیره نشد:\n" + ex.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Set only after the store call returns without an exception.
            Saved = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Asks for a Yes before deleting. A delete also sets Saved so the caller reloads its list.
        /// </summary>
        private void DeleteContact()
        {
            if (contact.Id == 0) return;
            if (AppMessageBox.Show("این ارتباط حذف شود؟", "حذف ارتباط",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            try
            {
                CrmDb.DeleteContact(contact.Id);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "حذف ارتباط با مشتری");
                AppMessageBox.Show("ارتباط حذف نشد:\n" + ex.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Saved = true;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
