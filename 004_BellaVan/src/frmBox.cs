/*
 * Registers boxes and records their delivery to an office, with the form's Tag string ("entry" or
 * "exit") choosing the mode; Tag must be set before the form loads. The user types a code into
 * ucBoxCod1, and its Validating handler looks the code up among live boxes (Recycle == 1), loading
 * the match into tblBoxInstance. In entry mode a match can switch the form to editing by setting
 * btnSaveJaltelin.Tag to "edit" and tbEdit to the match. btnSaveJaltelin_Click then inserts a box,
 * updates the edited one, or stamps the delivery. btnCancelJaltelin_Click runs on load and after
 * each successful save or delete, resetting the inputs and reloading the grid.
 */
using Telerik.WinControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BellaVan;
using System.Data;
using ObvaVo.Windows.Forms;
using Telerik.WinControls.UI;
using System.Transactions;

namespace BellaVan
{
    public partial class frmBox : frmJaltelin
    {
        /// <summary>
        /// Set by txtBoxNumber_KeyPress to whether the last key pressed there was Enter.
        /// </summary>
        bool bolreturnKey = false;
        /// <summary>
        /// Loaded once when the form is built, sorted by store name; in exit mode frmBox_Load puts
        /// a placeholder at index 0 before binding it to cmbStore.
        /// </summary>
        List<TblStore> tblStores = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.OrderBy(od => od.StoreName).ToList();

        /// <summary>
        /// The box accepted for editing in entry mode; ucBoxCod1_Validating compares against it so
        /// the same box does not prompt twice, and the edit path of the save refetches it.
        /// </summary>
        TblBox tbEdit = new TblBox();

        /// <summary>
        /// BoxID -1 marks "nothing loaded"; a lookup that finds nothing sets 0, and a positive ID
        /// is an existing row.
        /// </summary>
        TblBox tblBoxInstance = new TblBox { BoxID = -1 };

        public frmBox()
        {
            InitializeComponent();


        }

        private void frmBox_Load(object sender, EventArgs e)
        {
            this.ActiveControl = ucBoxCod1;
            ucBoxCod1.txtDate.Focus();
            // Entry mode hides the delivery group, so the store combo is neither bound nor used.
            if (Tag.ToString().ToLower() == "entry")
            {
                grpDeliveryTo.Visible = false;
            }
            else
            {
                // The placeholder has StoreID 0, which the save rejects in exit mode until a real
                // office is picked.
                tblStores.Insert(0, new TblStore() { StoreID = 0, StoreName = "دفتر را انتخاب کنید" }); ;
                cmbStore.DataSource = tblStores;
                cmbStore.DisplayMember = "StoreName";
                cmbStore.ValueMember = "StoreID";
            }
            // Reuses the reset handler to clear the inputs and fill the grid for the current mode.
            this.btnCancelJaltelin_Click(sender, null);
        }



        private void lblTitr_Click(object sender, EventArgs e)
        {

        }

        private void grpBoxProperty_Enter(object sender, EventArgs e)
        {

        }



        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // In exit mode SelectedValue must be the int StoreID from ValueMember; 0 means the
            // placeholder is still selected.
            if (Tag.ToString().ToLower() != "entry" && int.Parse(cmbStore.SelectedValue.ToString()) == 0)
            {
                AppMessageBox.Show("نام پیشخوان انتخاب نشده است. به کدام پیشخوان دسته را تحویل میدهید؟.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                cmbStore.Focus();
                return;
            }
            //Check If Editing
            if (btnSaveJaltelin.Tag.ToString() == "edit")
            {
                // The duplicate check skips the row whose ID tblBoxInstance holds, so saving a box
                // under its own code passes.
                if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblBoxes.Where(wh => wh.BoxCod == ucBoxCod1.eID_Prop && wh.BoxID != tblBoxInstance.BoxID).FirstOrDefault() != null)
                {
                    AppMessageBox.Show("این شماره دسته قبلا ثبت شده و امکان ثبت مجدد آن وجود ندارد.", "دسته تکراری", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // Fields are copied onto a freshly refetched tbEdit inside Core.Db.Save; when Save
                // reports false, tbEdit is refetched again and the form keeps its inputs instead
                // of resetting.
                if (!Core.Db.Save(() =>
                {
                    tbEdit = Core.Db.Refetch(tbEdit);
                    tbEdit.BoxCod = ucBoxCod1.eID_Prop;
                    tbEdit.Count = int.Parse(txtNationalCount.Text);
                    if (Tag.ToString().ToLower() != "entry")
                    {
                        tbEdit.DeliveryToStoreID = int.Parse(cmbStore.SelectedValue.ToString());
                    }
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }))
                {
                    tbEdit = Core.Db.Refetch(tbEdit);
                    return;
                }
                this.btnCancelJaltelin_Click(sender, null);

                return;


            }

            // Keeps the object held before the lambda may replace tblBoxInstance, so the failure
            // path refetches the box that was current when Save was pressed.
            var bx = tblBoxInstance;
            if (!Core.Db.Save(() =>
            {
                if (Tag.ToString().ToLower() == "entry")
                {
                    // When a positive BoxID is loaded, the filter looks for another row with the
                    // same code; otherwise it matches only rows whose BoxID is -1. Example: after
                    // a reset BoxID is -1, so a row stored with BoxID 12 and the same code does
                    // not match, and a new box is inserted.
                    if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblBoxes.Where(wh => wh.BoxCod == ucBoxCod1.eID_Prop && (tblBoxInstance != null && tblBoxInstance.BoxID > 0 ? wh.BoxID != tblBoxInstance.BoxID && tblBoxInstance.BoxID > 0 : wh.BoxID == -1)).FirstOrDefault() == null)
                    {
                        tblBoxInstance = new TblBox();
                        tblBoxInstance.DateOfCreate = DateTime.Now;
                        // Recycle 1 marks a live box; the grid and the lookups show only these,
                        // and delete sets 3.
                        tblBoxInstance.Recycle = 1;
                        tblBoxInstance.BoxCod = ucBoxCod1.eID_Prop;
                        tblBoxInstance.Count = int.Parse(txtNationalCount.Text);
                        tblBoxInstance.ReceiveFromCustomerID = 105;
                        tblBoxInstance.UserID = clsPublic.shortUserID;

                        clsPublic.BellaVanRepositorydbmlDataContextInstance.TblBoxes.InsertOnSubmit(tblBoxInstance);
                    }
                    else
                    {
                        AppMessageBox.Show("این دسته قبلا ثبت شده و امکان ثبت مجدد آن وجود ندارد", "دسته تکراری", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                }
                else
                {
                    // Exit mode updates the already-registered box found by validation: it
                    // refetches the box, then stamps the delivery time, the chosen office and the
                    // current user.
                    tblBoxInstance = Core.Db.Refetch(tblBoxInstance);
                    tblBoxInstance.DateOfDelivery = DateTime.Now;
                    tblBoxInstance.DeliveryToStoreID = (int)cmbStore.SelectedValue;
                    tblBoxInstance.UserID = clsPublic.shortUserID;
                }

                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                return true;
            }))
            {
                // Restores tblBoxInstance from the pre-save reference rather than from whatever
                // the lambda left in the field.
                tblBoxInstance = Core.Db.Refetch(bx);
                return;

            }
            this.btnCancelJaltelin_Click(sender, null);


        }

        /// <summary>
        /// Clears the entry for the next box and lists the boxes: in entry mode those still waiting,
        /// in exit mode every live box with the office it went to.
        /// </summary>
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            // Back to the "nothing loaded" sentinel, so the next save inserts or looks up afresh.
            tblBoxInstance = new TblBox { BoxID = -1 };
            ucBoxCod1.eID_Prop = "";
            txtNationalCount.Text = "";
            txtNationalCount.Enabled = true;
            // Only in exit mode, and only when the combo is bound, is it moved back to the
            // placeholder.
            if (grpDeliveryTo.Visible && cmbStore.Items.Count > 0) cmbStore.SelectedIndex = 0;
            // Save stays disabled until ucBoxCod1_Validating accepts a code of at least 17
            // characters.
            btnSaveJaltelin.Enabled = false;
            bool entry = Tag != null && Tag.ToString().ToLower() == "entry";
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            // Left join: a box whose DeliveryToStoreID matches no store shows an empty office
            // name. In entry mode only boxes with DeliveryToStoreID 0 are listed; in exit mode
            // every live box is listed, newest ID first.
            grdBox.DataSource = (from b in db.TblBoxes
                                 where b.Recycle == 1 && (!entry || b.DeliveryToStoreID == 0)
                                 join st in db.TblStores on b.DeliveryToStoreID equals st.StoreID into stores
                                 from st in stores.DefaultIfEmpty()
                                 orderby b.BoxID descending
                                 select new { b.BoxID, Storename = st == null ? "" : st.StoreName, b.BoxCod, b.Count, b.DateOfCreate, b.DateOfDelivery }).ToList();
            this.ActiveControl = ucBoxCod1;
            ucBoxCod1.txtDate.Focus();
        }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            this.Close();
        }



        private void txtBoxNumber_Validating(object sender, CancelEventArgs e)
        {
            // Nothing is checked while the sender is still the active control.
            if (ActiveControl.Equals(sender))
                return;

            btnSaveJaltelin.Enabled = !string.IsNullOrEmpty(ucBoxCod1.eID_Prop);
            if (string.IsNullOrEmpty(ucBoxCod1.eID_Prop)) return;
            // Case-insensitive match among live boxes; a miss becomes BoxID 0 on the next line, so
            // the later checks need no null handling.
            tblBoxInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblBoxes.Where(wh => wh.Recycle == 1 && (wh.BoxCod.ToLower() == ucBoxCod1.eID_Prop.ToLower())).FirstOrDefault();
            if (tblBoxInstance == null) tblBoxInstance = new TblBox() { BoxID = 0 };
            if (Tag.ToString().ToLower() == "exit")
            {

                // Exit mode can only deliver a box that already exists.
                if (tblBoxInstance == null || tblBoxInstance.BoxID <= 0)
                {
                    AppMessageBox.Show("این دسته قبلا ثبت نشده است", "خروج دسته", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.ActiveControl = ucBoxCod1;
                    ucBoxCod1.txtDate.Focus();
                    return;
                }

                txtNationalCount.Text = tblBoxInstance.Count.ToString();
                txtNationalCount.Enabled = false;





            }
            else
            {
                if (tblBoxInstance != null && tblBoxInstance.BoxID > 0)
                {


                    // Defaults to No; answering No cancels validation and returns focus to the
                    // code field.
                    if (AppMessageBox.Show("این دسته قبلا ثبت شده است آیا آنرا اصلاح میکنید؟ ", "دسته تکراری", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.No)
                    {
                        e.Cancel = true;
                        this.ActiveControl = ucBoxCod1;
                        ucBoxCod1.txtDate.Focus();
                        return;
                    }

                    btnSaveJaltelin.Tag = "edit";
                    btnDelete.Enabled = true;
                    ucBoxCod1.eID_Prop = tblBoxInstance.BoxCod.ToString();
                    txtNationalCount.Text = tblBoxInstance.Count.ToString();
                    cmbStore.SelectedValue = tblBoxInstance.DeliveryToStoreID;

                }
            }



        }

        private void txtBoxNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter moves on to the count field, or to the office combo when the count is locked
            // because the box already exists in exit mode.
            if (e.KeyChar == '\r')
                bolreturnKey = true;
            else
                bolreturnKey = false;

            if (e.KeyChar == '\r' && txtNationalCount.Enabled)
            {
                e.Handled = true;
                txtNationalCount.Focus();
            }
            else if (e.KeyChar == '\r' && !txtNationalCount.Enabled)
            {
                e.Handled = true;
                cmbStore.Focus();
            }
        }

        private void txtNationalCount_TextChanged(object sender, EventArgs e)
        {

        }

        private void radGridView1_Click(object sender, EventArgs e)
        {

        }

        private void tblLayoutJaltelin_Paint(object sender, PaintEventArgs e)
        {

        }

     

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // A box referenced by any serial detail whose serial header is still live (Recycle 1)
            // cannot be deleted.
            if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.Where(eh => eh.BoxID == tblBoxInstance.BoxID && eh.TblSerialMain.Recycle == 1).FirstOrDefault() != null)
            {
                AppMessageBox.Show("این دسته در دفاتر سابقه دارد و قابل حذف نمیباشد.", "حذف  دسته", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (AppMessageBox.Show("آیا از حذف این دسته مطمئن هستید ؟.", "حذف  دسته", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
                return;
            // Soft delete: Recycle is set to 3 both on the held instance and on the row fetched by
            // ID, so the box leaves every Recycle == 1 list after the reset.
            if (!Core.Db.Save(() =>
            {
                tblBoxInstance.Recycle = 3;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblBoxes.FirstOrDefault(wh => wh.BoxID == tblBoxInstance.BoxID).Recycle = 3;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            }))
            {
                tblBoxInstance = Core.Db.Refetch(tblBoxInstance); ;
                return;
            }
            this.btnCancelJaltelin_Click(sender, null);



        }

        private void frmBox_KeyPress(object sender, KeyPressEventArgs e)
        {

        }

        private void grdBox_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            // The hidden clmBoxID column carries the row's key; the box is reloaded from the
            // database instead of read from the grid cells.
            tblBoxInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblBoxes.Where(wh => wh.BoxID == int.Parse(grdBox.CurrentRow.Cells["clmBoxID"].Value.ToString())).FirstOrDefault();
            if (tblBoxInstance != null)
            {

                ucBoxCod1.eID_Prop = tblBoxInstance.BoxCod;
                txtNationalCount.Text = tblBoxInstance.Count.ToString();
                // Switches the save to the edit path and allows deleting; tbEdit is not changed
                // here.
                btnSaveJaltelin.Tag = "edit";
                btnDelete.Enabled = true;
                this.ActiveControl = ucBoxCod1;
                ucBoxCod1.txtDate.Focus();
                btnDelete.Enabled = true;
            }
        }

        private void grdBox_Click(object sender, EventArgs e)
        {

            // In exit mode, outside editing, a single click copies the row's code into ucBoxCod1
            // so the user need not type it; validation fills the rest when focus leaves.
            if (Tag.ToString().ToLower() == "exit" && btnSaveJaltelin.Tag.ToString() != "edit")
            {
                if (grdBox.CurrentRow != null && grdBox.CurrentRow.Cells["clmBoxID"].Value != null)
                {
                    ucBoxCod1.eID_Prop = (grdBox.CurrentRow.Cells["clmBoxCod"].Value).ToString();
                    this.ActiveControl = ucBoxCod1;
                    ucBoxCod1.txtDate.Focus();
                }

            }
        }





        private void mskBoxCode_Validating(object sender, CancelEventArgs e)
        {


        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {

        }

        private void textBox3_TextChanged(object sender, EventArgs e)
        {

        }

        private void textBox4_TextChanged(object sender, EventArgs e)
        {

        }

        private void textBox2_TextChanged(object sender, EventArgs e)
        {

        }

        private void textBox6_TextChanged(object sender, EventArgs e)
        {

        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void ucBoxCod1_Validating(object sender, CancelEventArgs e)
        {
            if (ActiveControl.Equals(sender))
                return;

            // Codes shorter than 17 characters keep Save disabled and skip the lookup. Example: a
            // 16-character code disables Save and returns; a 17-character code enables it and is
            // looked up.
            btnSaveJaltelin.Enabled = !(string.IsNullOrEmpty(ucBoxCod1.eID_Prop) || (ucBoxCod1.eID_Prop.Length < 17));
            if (ucBoxCod1.eID_Prop.Length < 17) return;
            // Case-insensitive lookup among live boxes; BoxID 0 stands for "not found".
            tblBoxInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblBoxes.Where(wh => wh.Recycle == 1 && (wh.BoxCod.ToLower() == ucBoxCod1.eID_Prop.ToLower())).FirstOrDefault();
            if (tblBoxInstance == null) tblBoxInstance = new TblBox() { BoxID = 0 };
            if (Tag.ToString().ToLower() == "exit")
            {

                if (tblBoxInstance == null || tblBoxInstance.BoxID <= 0)
                {
                    AppMessageBox.Show("این دسته قبلا ثبت نشده است", "خروج دسته", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.ActiveControl = ucBoxCod1;
                    ucBoxCod1.txtDate.Focus();
                    return;
                }

                // The count comes from the stored box and is locked; the combo preselects the
                // box's current office, which is 0 (the placeholder) for a box not yet delivered.
                txtNationalCount.Text = tblBoxInstance.Count.ToString();
                txtNationalCount.Enabled = false;
                cmbStore.SelectedValue = tblBoxInstance.DeliveryToStoreID;





            }
            else
            {
                if (tblBoxInstance != null && tblBoxInstance.BoxID > 0)
                {
                    // The prompt appears only for a box other than the one already being edited,
                    // so leaving the field again on the same code does not ask again.
                    if ((tbEdit != null && tbEdit.BoxID != tblBoxInstance.BoxID) || tbEdit == null)
                    {
                        if (AppMessageBox.Show("این دسته قبلا ثبت شده است آیا آنرا اصلاح میکنید؟ ", "دسته تکراری", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.No)
                        {
                            e.Cancel = true;
                            this.ActiveControl = ucBoxCod1;
                            ucBoxCod1.txtDate.Focus();
                            return;
                        }

                        btnSaveJaltelin.Tag = "edit";
                        btnDelete.Enabled = true;
                        ucBoxCod1.eID_Prop = tblBoxInstance.BoxCod.ToString();
                        txtNationalCount.Text = tblBoxInstance.Count.ToString();
                        cmbStore.SelectedValue = tblBoxInstance.DeliveryToStoreID;
                        // Remembers the accepted box; the edit path of the save updates this
                        // object.
                        tbEdit = tblBoxInstance;
                    }
                }
            }

        }

        private void txtBoxNumber_TextChanged(object sender, EventArgs e)
        {



        }

        private void label2_Click(object sender, EventArgs e)
        {

        }

        private void ucBoxCod1_Load(object sender, EventArgs e)
        {

        }
    }
}
