/*
 * A WinForms user control that lets the user pick one customer by typing its numeric code or by
 * opening a search dialog, and keeps the chosen row in TblCustomerInstance. A typed code is looked
 * up when the code box loses focus or validates: it keeps only non-recycled rows of customer type
 * 1, then filters them by account access when that restriction is on. A non-digit key or F3 opens
 * the search dialog instead. After a pick from that dialog, a flag tells the next Leave to skip
 * the lookup, because the control moves focus itself with a simulated Tab.
 */
using static ObvaVo.Windows.Enumaration;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class ucCustomerSelect : UserControl
    {
        #region Member variable

        /// <summary>
        /// The customer currently selected; every path that rejects or clears the code sets it back
        /// to null, so callers can test it for a valid choice.
        /// </summary>
        public TblCustomer TblCustomerInstance;
        /// <summary>
        /// Set only after a pick from the search dialog, so that the Leave caused by the simulated
        /// Tab skips one lookup; Leave resets it.
        /// </summary>
        private bool bolNoValidateLeave = false;

        AccLevel _AccLevel = AccLevel.None;
        TypeOfSelect _TypeOfSelect = TypeOfSelect.Customer;

        string _CustomerCodeHeader = "کد شخص  :";
        string _CustomerNameHeader = "نام شخص :";

        #endregion Member variable

        #region Enum

        /// <summary>
        /// Numbered from 1; None goes with TypeOfSelect.Customer and any other level forces Acc.
        /// </summary>
        public enum AccLevel
        {
            None = 1,
            Kol = 2,
            Moein = 3,
            Tafzili1 = 4,
            Tafzili2 = 5,
            Tafzili3 = 6,
            Tafzili4 = 7,
            Tafzili5 = 8,
            Tafzili6 = 9,
            AllTafzil = 10
        }

        public enum TypeOfSelect
        {
            Customer = 1,
            Acc = 2
        }

        #endregion


        #region Properties

        [DefaultValue(AccLevel.None)]
        [DisplayName("AccLevel")]
        [Description("اگر TypeOfSelect برابر با Customer باشه AccLevel باید None باشد")]
        [Category("Hrr Image User Control")]
        public AccLevel ACCLevel
        {
            get
            {
                return _AccLevel;
            }
            set
            {
                // Setting a level other than None switches the type to Acc. That does not loop,
                // because TypeOFselect only writes back when given Customer.
                _AccLevel = value;
                if (value != AccLevel.None)
                    TypeOFselect = TypeOfSelect.Acc;
            }
        }

        [DefaultValue(TypeOfSelect.Customer)]
        [DisplayName("Type Of Customer")]
        [Description("نوع حساب")]
        [Category("Hrr Image User Control")]
        public TypeOfSelect TypeOFselect
        {
            get
            {
                return _TypeOfSelect;
            }
            set
            {
                // Choosing Customer resets the level to None before storing the type. For example,
                // ACCLevel = Kol gives Acc, and a later TypeOFselect = Customer gives None and
                // Customer.
                if (value == TypeOfSelect.Customer)
                    ACCLevel = AccLevel.None;

                _TypeOfSelect = value;
            }
        }

        [DefaultValue("کد شخص :")]
        [DisplayName("Customer Code Header")]
        [Description("هدر کد شخص")]
        [Category("Hrr Image User Control")]
        public string CustomerCodeHeader
        {
            get
            {
                return _CustomerCodeHeader;
            }
            set
            {
                _CustomerCodeHeader = value;
                // The label is updated as soon as the property is set, so a value given in the
                // designer or at run time shows at once.
                lblCustomerCode.Text = _CustomerCodeHeader;
            }
        }

        [DefaultValue("نام شخص :")]
        [DisplayName("Customer Name Header")]
        [Description("هدر نام شخص")]
        [Category("Hrr Image User Control")]
        public string CustomerNameHeader
        {
            get
            {
                return _CustomerNameHeader;
            }
            set
            {
                _CustomerNameHeader = value;
                lblCustomerName.Text = _CustomerNameHeader;
            }
        }

        #endregion

        #region User control event

        public ucCustomerSelect()
        {
            InitializeComponent();
        }

        public void Get_CustomerProperty(long CustomerID)
        {
            // Loads the row by its key through the shared data context and fills both boxes. The
            // name box is disabled in the designer, so only this code and the lookups fill it.
            TblCustomerInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(cid => cid.CustomerID == CustomerID).FirstOrDefault();
            txtCustomerCod.Text = TblCustomerInstance.CustomerCod.ToString();
            txtCustomerName.Text = TblCustomerInstance.CustomerName;
        }

        #endregion User control event

        #region User Control Details Event
        private void txtCustomerSerial_KeyDown(object sender, KeyEventArgs e)
        {
            // Cleared on every key down, so the flag only covers the synthetic key press sent for
            // F3.
            nonNumberEntered = false;
            if (e.KeyCode == Keys.F3)
            {
                nonNumberEntered = true;
                // F3 produces no character, so a fake non-digit key press is sent; the KeyPress
                // handler then treats it like any other letter and opens the search dialog.
                txtCustomerCod_KeyPress(sender, new KeyPressEventArgs('A') { KeyChar = 'A', Handled = true });
                return;
            }
        }

        private void txtCustomerSerial_Enter(object sender, EventArgs e)
        {
            toolTip1.Show("جستجو کلید F3", txtCustomerCod, 1200);
        }

        private void txtCustomerSerial_Validated(object sender, EventArgs e)
        {
            toolTip1.Hide(txtCustomerCod);
        }

        private void CustomerSelect_Validating(object sender, CancelEventArgs e)
        {
        }

        bool nonNumberEntered = false;//Check Non Numeric Number.
        private void txtCustomerSerial_Leave(object sender, EventArgs e)
        {
            // Skips exactly one Leave after a dialog pick, because the fields are already filled
            // and a lookup would only repeat the work.
            if (bolNoValidateLeave)
            {
                bolNoValidateLeave = false;
                return;
            }

            // An emptied code box clears the selection and the name without querying.
            if (string.IsNullOrEmpty(txtCustomerCod.Text))
            {
                TblCustomerInstance = null;
                txtCustomerName.Text = "";
                return;
            }

            // A fresh CancelEventArgs is passed, so nothing the lookup might set on Cancel reaches
            // the focus logic.
            txtCustomerCod_Validating(sender, new CancelEventArgs() { Cancel = false });
        }
        private void txtCustomerCod_Validating(object sender, CancelEventArgs e)
        {
            if (string.IsNullOrEmpty(txtCustomerCod.Text))
            {
                return;
            }

            // Compares the code as text against the whole box, so "0012" matches no code 12 and
            // only exact digit strings succeed.
            List<TblCustomer> TblCustomerlist = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(ps => ps.Recycle == false && ps.CustomerCod.ToString() == txtCustomerCod.Text && ps.CustomerTypeCode == 1).ToList();

            //در صورت فعال بودن محدودیت کاربران برای حسابها
            //میبایست دسترسی کاربر نیز چک شود
            if (TblCustomerlist.Count > 0 && clsAccess.HasAccountRestriction)
            {
                // Keeps only customers that this user may use; if none remain, the first
                // unfiltered match is handed to DemandAccount for the denial.
                var accessTblCustomerlist = TblCustomerlist.Where(c=> clsAccess.CanUseAccount(c.CustomerID)).ToList();

                 if(accessTblCustomerlist.Count ==0)
                 {
                    //باید پیغام منع دسترسی به َان داد
                    //و به حالت اولیه باز گردد
                    clsAccess.DemandAccount(TblCustomerlist[0].CustomerID,TblCustomerlist[0].CustomerName,this);

                    txtCustomerCod.Focus();
                    txtCustomerCod.Clear();
                    txtCustomerName.Text = "";
                    TblCustomerInstance = null;
                    return;
                 }
                 else
                 {
                    // From here on only accessible rows take part, so a code shared by an allowed
                    // and a barred customer resolves to the allowed one alone.
                    TblCustomerlist = accessTblCustomerlist;
                 }
            }

            if (TblCustomerlist.Count() == 0 || TblCustomerlist == null)
            {
                // No match at all: the user is told, the box is cleared and focus returns to it.
                AppMessageBox.Show("شخص با کد وارد شده پیدا نشد.", "عدم شناسایی کد شخص", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                txtCustomerCod.Focus();
                txtCustomerCod.Clear();
                txtCustomerCod.SelectAll();
                TblCustomerInstance = null;
                return;
            }
            else if (TblCustomerlist.Count() == 1)
            {
                // A single match is accepted directly without a dialog.
                txtCustomerName.Text = TblCustomerlist.FirstOrDefault().CustomerName;
                TblCustomerInstance = TblCustomerlist.FirstOrDefault();
                return;
            }
            else if (TblCustomerlist.Count() > 1)
            {
                // Several customers share the code, so the dialog is opened on just those rows for
                // the user to choose.
                frmSearchCustomer frm = new frmSearchCustomer(TblCustomerlist, false);

                if (frm.ShowDialog(this) != DialogResult.OK)
                {
                    // On cancel the previous TblCustomerInstance and name are left as they were
                    // and the code text is selected for retyping.
                    txtCustomerCod.Focus();
                    txtCustomerCod.SelectAll();
                    return;
                }
                else if (frm.TblCustomerInstance != null)
                {
                    TblCustomerInstance = frm.TblCustomerInstance;
                    txtCustomerName.Text = this.TblCustomerInstance.CustomerName;
                    txtCustomerCod.Text = this.TblCustomerInstance.CustomerCod.ToString();
                }
            }

        }
        private void txtCustomerCod_KeyPress(object sender, KeyPressEventArgs e)//Check Non Numeric Number.
        {
            // The synthetic F3 press arrives with Handled already true; this keeps it swallowed so
            // no character is typed.
            if (nonNumberEntered == true)
            {
                e.Handled = true;
            }
            // Backspace, Enter, Tab and Escape pass through untouched so editing and navigation
            // still work.
            if ((e.KeyChar == (char)Keys.Back) || (e.KeyChar == (char)Keys.Return) || (e.KeyChar == (char)Keys.Tab) || (e.KeyChar == (char)Keys.Escape))
            {
                return;
            }

            // Any other non-digit is swallowed and opens the full search dialog; digits fall
            // through and are typed normally.
            if (Regex.IsMatch(Convert.ToString(e.KeyChar), "[^0-9]"))
            {
                e.Handled = true;

                frmSearchCustomer frm = new frmSearchCustomer(false);
                if (frm.ShowDialog(this) == DialogResult.OK && frm.TblCustomerInstance != null)
                {
                    TblCustomerInstance = frm.TblCustomerInstance;
                    txtCustomerName.Text = this.TblCustomerInstance.CustomerName;
                    txtCustomerCod.Text = this.TblCustomerInstance.CustomerCod.ToString();
                    // Moves focus on past the code box; the flag set next makes the Leave this
                    // raises skip the lookup.
                    SendKeys.Send("{Tab}");

                    bolNoValidateLeave = true;
                    e.Handled = true;
                }
            }
        }
        #endregion User Control Details Event
    }
}
