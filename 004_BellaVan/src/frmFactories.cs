/*
 * Runs a form for listing, adding, editing and deleting factory records, with a grid of factories
 * on one side and entry fields on the other. On load it clears the form through the cancel handler
 * and fills the sender-email combo. Double-clicking a grid row, or pressing Enter on it, loads
 * that row into the fields and sets Tag to "edit". Save then inserts a new factory or updates the
 * loaded one, depending on Tag. Delete removes the loaded row. After a successful save or delete,
 * the cancel handler resets TblFactoryBeforeEdit, lngFactoryID and Tag.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls.Data;
using System.Drawing.Imaging;

namespace BellaVan
{
    public partial class frmFactories : frmJaltelin
    {
        #region Fields

        /// <summary>
        /// Holds the factory row loaded from the grid, or null in new-record mode. Save copies the
        /// field values onto it and Delete removes it.
        /// </summary>
        TblFactory TblFactoryBeforeEdit;
        /// <summary>
        /// Holds the id read from the grid's hidden id column for the row being edited; the cancel
        /// handler resets it to 0.
        /// </summary>
        long lngFactoryID;

        #endregion

        #region Constructor

        public frmFactories()
        {
            InitializeComponent();
            UseActionBox =true;
        }

        #endregion

        #region Methods

        private void panelHeaderFooterBody1_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Checks run in this order: the sender-email combo, then the factory name, then our store
        /// name. The first check that fails shows a message and returns before any database work.
        /// </summary>
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is chosen, which is also the case when
            // TblEmailSettings returned no rows at load.
            if (cmbOurEmailAssress.SelectedIndex < 0)
            {
                AppMessageBox.Show(@"آدرس ایمیل خود را جهت ارسال ایمیل به شرکت انتخاب نمایید.", @"آدرس ایمیل وارد نشده است");
                return;
            }

            if (string.IsNullOrEmpty(txtFactoryName.Text))
            {
                AppMessageBox.Show(@"نام شرکت انتخاب نشده است.", @"آدرس ایمیل وارد نشده است");
                return;
            }

            if (string.IsNullOrEmpty(txtStoryName.Text))
            {
                AppMessageBox.Show(@"نام فروشگاه ما نزد شرکت وارد نشده است.", @"آدرس ایمیل وارد نشده است");
                return;
            }

            //این متد برای ذخیره سازی اطلاعات ثبت شده لازم است
            //This method is used to save information
            if (!Core.Db.Save(() =>
            {
                TblFactoryBeforeEdit = Core.Db.Refetch(TblFactoryBeforeEdit);

                // Builds a fresh entity from the fields. In insert mode this object becomes the
                // new row. In edit mode it only carries values that are then copied onto
                // TblFactoryBeforeEdit. SendEmailFromEmailID is parsed from SelectedValue, which
                // is the EmailID column bound in the Load handler.
                TblFactory TblFactory = new TblFactory
                {
                    FactoryEmail = txtFactoryEmail.Text,
                    FactoryFaxNumber = txtFactoryFax.Text,
                    FactoryImage = (System.Data.Linq.Binary)clsPublic.ConvertImageTobinary(image_UserControl1.MainImage),
                    FactoryName = txtFactoryName.Text,
                    FactorySmsCenterNumber = txtFactorySms.Text,
                    FactoryWebSiteAddress = txtFactoryWebSite.Text,
                    FactoryWebSitePassword = txtFactoryPassword.Text,
                    FactoryWebSiteUserName = txtFactoryUserName.Text,
                    Description = txtDescription.Text,
                    SendEmailFromEmailID = int.Parse(cmbOurEmailAssress.SelectedValue.ToString()),
                    StoreName = txtStoryName.Text,
                    StoreCode = txtStoryCode.Text,
                };
                // Tag is "save" after cancel or load and "edit" after a row is opened, so it alone
                // picks insert or update.
                if (Tag.ToString().ToLower() == "save")
                {
                    //Insert
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories.InsertOnSubmit(TblFactory);
                }
                else//Update
                    if (TblFactoryBeforeEdit != null)
                    {
                        // The update runs only when a row is loaded, so each field is copied onto
                        // the row the data context already tracks.
                        TblFactoryBeforeEdit.Description = TblFactory.Description;
                        TblFactoryBeforeEdit.FactoryEmail = TblFactory.FactoryEmail;
                        TblFactoryBeforeEdit.FactoryFaxNumber = TblFactory.FactoryFaxNumber;
                        TblFactoryBeforeEdit.FactoryImage = TblFactory.FactoryImage;
                        TblFactoryBeforeEdit.FactoryName = TblFactory.FactoryName;
                        TblFactoryBeforeEdit.FactorySmsCenterNumber = TblFactory.FactorySmsCenterNumber;
                        TblFactoryBeforeEdit.FactoryWebSiteAddress = TblFactory.FactoryWebSiteAddress;
                        TblFactoryBeforeEdit.FactoryWebSitePassword = TblFactory.FactoryWebSitePassword;
                        TblFactoryBeforeEdit.FactoryWebSiteUserName = TblFactory.FactoryWebSiteUserName;
                        TblFactoryBeforeEdit.SendEmailFromEmailID = TblFactory.SendEmailFromEmailID;
                        TblFactoryBeforeEdit.StoreCode = TblFactory.StoreCode;
                        TblFactoryBeforeEdit.StoreName = TblFactory.StoreName;

                        //---UPDATE Product for this factory
                        TblProduct TblProduct = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(fid => fid.FactoryID == TblFactoryBeforeEdit.FactoryID).FirstOrDefault();
                        // Only the first product with this FactoryID is renamed. It uses the same
                        // name format as the product created on insert, so the product name
                        // follows the factory name.
                        if (TblProduct != null)
                        {
                            TblProduct.ProductName = string.Format("انبارگردانی کالاهای {0}", TblFactory.FactoryName);
                        }
                    }

                // In the insert branch, TblFactory.FactoryID is read only after this submit, which
                // is what lets the companion product reference the new factory.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

                //---ADD Product for this factory
                if (Tag.ToString().ToLower() == "save")
                {
                    // Adds one companion product per new factory, with fixed values: ProductTypeID
                    // 1, ParentID 0, showInList false and Recycle 0. This second submit is
                    // separate from the first.
                    int factoryID = TblFactory.FactoryID;
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.InsertOnSubmit(new TblProduct
                    {
                        ProductTypeID = 1,
                        FactoryID = factoryID,
                        ProductSerial = "---",
                        ParentID = 0,
                        ProductName = string.Format("انبارگردانی کالاهای {0}", TblFactory.FactoryName),
                        showInList = false,
                        Recycle = 0,
                    });
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }
            }))
            {
                // When Core.Db.Save returns false, TblFactoryBeforeEdit is replaced with the
                // result of Core.Db.Refetch. The handler then returns, so the fields and edit mode
                // stay as they were.
                TblFactoryBeforeEdit = Core.Db.Refetch(TblFactoryBeforeEdit);
                return;
            }

            // On success, the cancel handler clears the fields, reloads the grid and returns the
            // form to insert mode.
            btnCancelJaltelin_Click(sender, null);

        }

        /// <summary>
        /// This handler is also called from PreviewKeyDown with a null e. It only reads
        /// radGridView1.CurrentRow, never e.
        /// </summary>
        private void radGridView1_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            // Proceeds only when there is a current row and its name cell has a value, so a click
            // on an empty grid does nothing.
            if (radGridView1.Rows != null && radGridView1.CurrentRow != null && radGridView1.CurrentRow.Cells["clmFactoryName"].Value != null)
            {
                btnDeleteJaltelin.Enabled = true;
                // The id comes from the hidden column added in the designer, and the factory row
                // is then queried by that id.
                lngFactoryID = long.Parse(radGridView1.CurrentRow.Cells["clmFactoryid"].Value.ToString());
                TblFactoryBeforeEdit = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories.Where(fid => fid.FactoryID == lngFactoryID).FirstOrDefault();

                txtDescription.Text = TblFactoryBeforeEdit.Description;
                txtFactoryEmail.Text = TblFactoryBeforeEdit.FactoryEmail;
                txtFactoryFax.Text = TblFactoryBeforeEdit.FactoryFaxNumber;
                txtFactoryName.Text = TblFactoryBeforeEdit.FactoryName;
                txtFactoryPassword.Text = TblFactoryBeforeEdit.FactoryWebSitePassword;
                txtFactorySms.Text = TblFactoryBeforeEdit.FactorySmsCenterNumber;
                txtFactoryUserName.Text = TblFactoryBeforeEdit.FactoryWebSiteUserName;
                txtFactoryWebSite.Text = TblFactoryBeforeEdit.FactoryWebSiteAddress;
                TblFactoryBeforeEdit.FactoryName = TblFactoryBeforeEdit.FactoryName;
                txtStoryCode.Text = TblFactoryBeforeEdit.StoreCode;
                txtStoryName.Text = TblFactoryBeforeEdit.StoreName;

                // A null or zero-length image leaves the picker empty instead of decoding nothing.
                if (TblFactoryBeforeEdit.FactoryImage != null && TblFactoryBeforeEdit.FactoryImage.Length > 0)
                {
                    image_UserControl1.MainImage = clsPublic.LoadPictureFromDatabase(TblFactoryBeforeEdit.FactoryImage.ToArray());
                }
                else
                {
                    image_UserControl1.MainImage = null;
                }

                // Setting Tag to "edit" switches the next Save to update, and the red title marks
                // edit mode.
                this.Tag = "edit";
                lblTitr.Text = "اصلاح مشخصات " + TblFactoryBeforeEdit.FactoryName;
                lblTitr.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// The cancel handler runs first, so the grid is loaded and Tag is "save" before the combo
        /// gets its data.
        /// </summary>
        private void frmFactories_Load(object sender, EventArgs e)
        {
            this.StartPosition = FormStartPosition.CenterScreen;
            this.btnCancelJaltelin_Click(sender, null);
            // DisplayMember and ValueMember are set after DataSource; SelectedValue then yields
            // EmailID, which Save parses.
            cmbOurEmailAssress.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblEmailSettings.ToList();
            cmbOurEmailAssress.DisplayMember = "EmailUserName";
            cmbOurEmailAssress.ValueMember = "EmailID";
        }

        private void radGridView1_CellFormatting(object sender, CellFormattingEventArgs e)
        {
            if (e.Column.Name == "clmFactoryImage")
            {
                var img = e.Row.Cells["clmFactoryImage"].Value;
            }
        }

        /// <summary>
        /// Returns the form to new-record mode. It is called from load, after a successful save or
        /// delete, and from the button.
        /// </summary>
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            TblFactoryBeforeEdit = null;
            lblTitr.Text = "مدیریت شرکت ها";
            lblTitr.ForeColor = Color.Black;
            lngFactoryID = 0;

            // Lists only rows with FactoryID greater than 0, ordered by name; the grid's designer
            // sort on clmFactoryName is also ascending.
            radGridView1.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories.Where(od => od.FactoryID > 0).OrderBy(od => od.FactoryName).ToList();

            // The chained assignment clears eight text boxes with one empty string. Clearing
            // txtFactoryName also fires its TextChanged handler, which removes the grid filter.
            txtDescription.Text = txtFactoryEmail.Text = txtFactoryFax.Text = txtFactoryName.Text = txtFactoryPassword.Text = txtFactorySms.Text = txtFactoryUserName.Text = txtFactoryWebSite.Text = "";
            image_UserControl1.MainImage = null;
            this.Tag = "save";
            btnDeleteJaltelin.Enabled = false;
        }

        /// <summary>
        /// Enter on the grid opens the current row exactly as a double-click does.
        /// </summary>
        private void radGridView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                this.radGridView1_CellDoubleClick(sender, null);
        }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The factory name box doubles as a live grid filter. Each change drops the old filters;
        /// empty text turns filtering off. Otherwise one Contains filter on clmFactoryName is
        /// added, so typing "ab" keeps only rows whose name contains "ab".
        /// </summary>
        private void txtFactoryName_TextChanged(object sender, EventArgs e)
        {
            this.radGridView1.FilterDescriptors.Clear();
            if (string.IsNullOrEmpty(txtFactoryName.Text))
            {
                radGridView1.EnableFiltering = false;
                return;
            }

            radGridView1.FilterDescriptors.LogicalOperator = FilterLogicalOperator.Or;
            if (!string.IsNullOrEmpty(txtFactoryName.Text))
                radGridView1.FilterDescriptors.Add("clmFactoryName", FilterOperator.Contains, txtFactoryName.Text);
            radGridView1.EnableFiltering = true;
        }

        /// <summary>
        /// F2 saves only while the save button is enabled, matching the "(F2)" in its caption.
        /// </summary>
        private void frmFactories_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2 && btnSaveJaltelin.Enabled == true)
                this.btnSaveJaltelin_Click(sender, null);
        }

        private void btnDeleteJaltelin_Click(object sender, EventArgs e)
        {
            // The factory with id 1 is refused with a message and never reaches the confirmation
            // prompt.
            if (TblFactoryBeforeEdit.FactoryID == 1)
            {
                AppMessageBox.Show("از این نام بابت انبارگردانی استفاده میشود و قابل حذف نمیباشد.", "حذف کد رزرو شده", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // The prompt's default button is the second one (No), so pressing Enter does not
            // delete.
            if (AppMessageBox.Show("آیا شرکت " + txtFactoryName.Text + " از سیستم حذف شود؟ ", "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                return;
            }

            // The delete runs inside Core.Db.Save. If Save returns false, TblFactoryBeforeEdit is
            // refetched and the handler returns with the form left unchanged.
            if (!Core.Db.Save(() =>
            {
                TblFactoryBeforeEdit = Core.Db.Refetch(TblFactoryBeforeEdit);

                //این متد برای حذف اطلاعات ثبت شده لازم است
                //This method is used to remove the information
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories.DeleteOnSubmit(TblFactoryBeforeEdit);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            }))
            {
                TblFactoryBeforeEdit = Core.Db.Refetch(TblFactoryBeforeEdit);
                return;
            }

            btnCancelJaltelin_Click(sender, null);
        }



        #endregion

        private void label8_Click(object sender, EventArgs e)
        {

        }

        private void label12_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Checking the box shows the password as plain text; unchecking masks it again, as the
        /// designer default does.
        /// </summary>
        private void chkHidenPass_CheckedChanged(object sender, EventArgs e)
        {
            if (chkHidenPass.Checked)
                txtFactoryPassword.UseSystemPasswordChar = false;
            else
                txtFactoryPassword.UseSystemPasswordChar = true;
        }


        /// <summary>
        /// Each '/' typed in the email box becomes '.', so "a/b" becomes "a.b". Assigning Text
        /// moves the caret, so it is put back at the end.
        /// </summary>
        private void txtFactoryEmail_TextChanged(object sender, EventArgs e)
        {
            txtFactoryEmail.Text = txtFactoryEmail.Text.Replace('/', '.');
            txtFactoryEmail.SelectionStart = txtFactoryEmail.Text.Length;
        }
    }
}
