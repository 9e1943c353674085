/*
 * Lets the user add, rename and delete unit records, using the name text box both as the input
 * field and as a live filter for the grid below it. Double-clicking a grid row, or pressing Enter
 * on it, loads that unit into tblUnitBeforeEditInstance, which switches Save from insert to update
 * and enables Delete. After a successful save or a delete attempt, the cancel handler reloads the
 * list and returns the form to create mode. All handlers share one data context, which
 * SubmitFormContext replaces whenever a submit fails.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI;
using ObvaVo.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Core;

namespace BellaVan.Definition
{
    /// <summary>
    /// فرم واحد کالا: یک چیدمان ثابت کارت‌مانند شامل فیلد نام واحد و فهرست فیلترشونده.
    /// </summary>
    public partial class frmUnit : frmJaltelin
    {
        /// <summary>
        /// InitializeComponent must run first, because the styling calls below use the buttons and
        /// grid it creates.
        /// </summary>
        public frmUnit()
        {
            InitializeComponent();
            this.UseActionBox = true;
            this.ModernFields = false;   // استایل کارت داخلی فرم اعمال می‌شود
            DefinitionFormKit.StyleFooter(btnSaveJaltelin, btnDeleteJaltelin, btnCancelJaltelin, btnExitJaltelin);
            CheckFormKit.StyleRadGrid(grdSearch);
        }

        /// <summary>
        /// Set to the new row's ID after a successful insert; editing an existing unit leaves it
        /// unchanged.
        /// </summary>
        public int UnitID { get; set; }
        /// <summary>
        /// One context is shared by every handler. After a failed submit it is replaced, so pending
        /// changes held by the old context are no longer tracked.
        /// </summary>
        BellaVanRepositorydbmlDataContext BellaVanEntitiesInstance = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString);
        clsUnit clsUnitInstance = new clsUnit();
        /// <summary>
        /// Null means create mode. Otherwise it is the row loaded by a grid double-click, and Save
        /// and Delete act on its UnitID.
        /// </summary>
        TblUnit tblUnitBeforeEditInstance;

        #region accesorie method
        protected override void OnLoad(EventArgs e)
        {
            if (!DesignMode)
            {
                // The frame sits 4px below the label, at the text box's left edge and width and
                // 36px tall: with the designer layout the label's bottom is 46+20=66, so the frame
                // top is 70. This is skipped in the designer.
                FieldStyler.DecorateFramed(txtUnitName,
                    new System.Drawing.Rectangle(
                        txtUnitName.Left,
                        lblUnitName.Bottom + 4,
                        txtUnitName.Width,
                        36),
                    36);
                SetHeaderEditMode(false, null);
            }
            // base.OnLoad raises Load, so the frame and header are set before frmUnit_Load fills
            // the grid.
            base.OnLoad(e);
        }

        /// <summary>
        /// Returns whether Db.Save reported success. On failure it also swaps in a fresh context,
        /// and callers return early without resetting the form.
        /// </summary>
        bool SubmitFormContext()
        {
            if (BellaVan.Core.Db.Save(() => BellaVanEntitiesInstance.SubmitChanges()))
                return true;
            BellaVanEntitiesInstance = BellaVan.Core.Db.NewContext();
            return false;
        }

        // عنوان بالای فرم و متن دکمه ثبت در دو حالت ایجاد و اصلاح.
        void SetHeaderEditMode(bool edit, string unitName)
        {
            DefinitionFormKit.SetHeader(
                lblHeaderIcon, pnlHeaderAccent, lblTitr,
                edit ? "اصلاح واحد : " + unitName : "واحد کالا",
                "\uED5E", edit);
            btnSaveJaltelin.Text = edit ? "ذخیره اصلاحات (F2)" : "ذخیره  (F2)";
        }

        // شمارنده تعداد واحدهای نمایش‌داده‌شده (فیلتر فعال را هم در نظر می‌گیرد).
        void UpdateCount()
        {
            // ChildRows counts only the rows that pass the current filter. For example, with 12
            // units and 3 matching, the label reads "3 از 12 واحد"; with no filter it reads "12
            // واحد".
            int show = grdSearch.ChildRows.Count;
            lblUnitCount.Text = show == unitTotal ? unitTotal.ToString() + " واحد"
                                                  : show.ToString() + " از " + unitTotal.ToString() + " واحد";
        }
        #endregion

        #region events
        /// <summary>
        /// رویداد برای ذخیره و همچنین ویرایش
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // Only null or empty text is rejected; text made only of spaces passes this check.
            if (String.IsNullOrEmpty(txtUnitName.Text))
            {
                AppMessageBox.Show("جهت ثبت واحد ، وارد کردن نام واحد الزامیست.", "", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                return;
            }
            if (tblUnitBeforeEditInstance != null)
            {
                //ویرایش یک واحد قبلی
                if (!String.IsNullOrEmpty(txtUnitName.Text))
                {
                    // The row is fetched again by UnitID from the current context, so the new name
                    // is written on submit.
                    var Find = BellaVanEntitiesInstance.TblUnits.Where(find => find.UnitID == tblUnitBeforeEditInstance.UnitID).FirstOrDefault();
                    Find.UnitName = txtUnitName.Text;
                    if (!this.SubmitFormContext())
                        return;
                }
            }
            else
            {
                //افزودن یک واحد جدید
                var dbCounttant = BellaVanEntitiesInstance.TblUnits.Where(u => u.UnitName == txtUnitName.Text).Count();
                // An insert is refused when any stored unit has exactly the same name.
                if (dbCounttant > 0 && tblUnitBeforeEditInstance == null)
                {
                    AppMessageBox.Show($"واحد {txtUnitName.Text} قبلا تعریف شده و امکان تعریف مجدد آن وجود ندارد.", "واحد تکراری",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                    return;
                }
                TblUnit UnitInstance = new TblUnit();
                UnitInstance.UnitName = txtUnitName.Text;
                BellaVanEntitiesInstance.TblUnits.InsertOnSubmit(UnitInstance);
                if (!this.SubmitFormContext())
                    return;
                // UnitID is read only after a successful submit.
                UnitID = UnitInstance.UnitID;
            }
            tblUnitBeforeEditInstance = null;
            // Reloads the list and clears the field through the cancel handler, so the new or
            // renamed unit appears at once.
            btnCancelJaltelin_Click(sender, null);
        }

        /// <summary>
        /// Size of the full list from the last load; UpdateCount uses it as the total.
        /// </summary>
        int unitTotal = 0;
        /// <summary>
        /// رویداد مربوط به عمل لود فرم
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmUnit_Load(object sender, EventArgs e)
        {
            // This also runs on every cancel, so unitTotal and the grid always reflect the
            // database at that moment. The column lookups below expect the list items to expose
            // UnitID and UnitName.
            var list = clsUnitInstance.UnitList(false);
            unitTotal = list.Count;
            grdSearch.DataSource = list;
            grdSearch.Columns["UnitID"].IsVisible = false;
            grdSearch.Columns["UnitName"].HeaderText = "واحد شمارش";
            grdSearch.AllowAutoSizeColumns = true;
            grdSearch.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;
            // فهرست فیلترشونده از ابتدا همه واحدها را نشان می‌دهد.
            UpdateCount();
        }

        /// <summary>
        /// فیلتر فهرست واحدها بر اساس متن واردشده در فیلد نام واحد
        /// </summary>
        private void txtUnitName_TextChanged(object sender, EventArgs e)
        {
            // Clearing first makes each keystroke replace the previous filter instead of adding
            // another. With a single Contains descriptor, the Or operator has no effect. For
            // example, typing "کیلو" keeps every unit whose name contains it.
            grdSearch.FilterDescriptors.Clear();
            if (String.IsNullOrEmpty(txtUnitName.Text))
            {
                grdSearch.EnableFiltering = false;
            }
            else
            {
                grdSearch.FilterDescriptors.LogicalOperator = FilterLogicalOperator.Or;
                grdSearch.FilterDescriptors.Add("UnitName", FilterOperator.Contains, txtUnitName.Text);
                grdSearch.EnableFiltering = true;
            }
            UpdateCount();
        }

        /// <summary>
        /// رویداد برای لغو هر عملی
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            // Reloading comes first so unitTotal is current. Clearing the text then fires
            // TextChanged, which removes the filter and recounts.
            frmUnit_Load(sender, null);
            txtUnitName.Text = "";
            tblUnitBeforeEditInstance = null;
            btnDeleteJaltelin.Enabled = false;
            SetHeaderEditMode(false, null);
            txtUnitName.Focus();
        }

        /// <summary>
        /// رویداد حذف واحد کالا
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteJaltelin_Click(object sender, EventArgs e)
        {
            //در اینجا بررسی می شود که واحد مورد نظر در کالا ها استفاده نشده باشد
            if (BellaVanEntitiesInstance.TblProducts.Where(ae => ae.UnitID1 == tblUnitBeforeEditInstance.UnitID || ae.UnitID2 == tblUnitBeforeEditInstance.UnitID || ae.UnitID3 == tblUnitBeforeEditInstance.UnitID).Count() > 0)
            {
                //در این قسمت در صورت استفاده از واحد مورد نظر در کالا یک هشدار نمایش داده می شود
                AppMessageBox.Show($"واحد {txtUnitName.Text} در تعریف کالاها استفاده شده و امکان حذف آن وجود ندارد.", "",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                // Button2 makes "No" the default, so pressing Enter does not delete.
                DialogResult Result =
                    AppMessageBox.Show($"آیا واحد {txtUnitName.Text} راحذف میکنید؟.", "", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2);
                if (Result == DialogResult.Yes)
                {
                    var setUnitInstance = BellaVanEntitiesInstance.TblUnits.Where(ui => ui.UnitID == tblUnitBeforeEditInstance.UnitID).FirstOrDefault();
                    // A unit still referenced by any of a product's three unit columns never
                    // reaches this point.
                    BellaVanEntitiesInstance.TblUnits.DeleteOnSubmit(setUnitInstance);
                    if (!this.SubmitFormContext())
                        return;
                    txtUnitName.Text = null;
                }
            }

            // Runs after a refusal, a "No" answer or a successful delete, and always ends in
            // create mode. A failed submit returns earlier and leaves edit mode in place.
            btnCancelJaltelin_Click(sender, null);
        }
        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {

            tblUnitBeforeEditInstance = null;
            btnDeleteJaltelin.Enabled = false;
            // Edit state is cleared before closing the form.
            this.Close();
        }

        private void frmUnit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.F2))
            {
                // F2 calls the save handler with null args, which it does not read.
                btnSaveJaltelin_Click(sender, null);
            }
        }

        private void grdSearch_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Enter))
            {
                if (grdSearch.Rows != null)
                {
                    // Passing null args tells the double-click handler to use the current row.
                    grdSearch_CellDoubleClick(sender, null);
                }
            }
        }
        private void grdSearch_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            // Header and other non-data cells report a negative RowIndex and are ignored. Keyboard
            // calls arrive with null and skip this check.
            if (e != null && e.RowIndex < 0)
            {
                return;
            }

            if (grdSearch.RowCount > 0)
            {
                if (grdSearch.CurrentRow != null && grdSearch.CurrentRow.Cells["UnitID"].Value != null)
                {
                    // The ID is parsed as a byte, so a value above 255 throws.
                    byte bytUnitID = byte.Parse(grdSearch.CurrentRow.Cells["UnitID"].Value.ToString());
                    tblUnitBeforeEditInstance = BellaVanEntitiesInstance.TblUnits.Where(tu => tu.UnitID == bytUnitID).FirstOrDefault();
                    // Setting the text fires TextChanged, so the grid is filtered down to names
                    // containing the loaded name.
                    txtUnitName.Text = tblUnitBeforeEditInstance.UnitName;
                    SetHeaderEditMode(true, tblUnitBeforeEditInstance.UnitName);
                    btnDeleteJaltelin.Enabled = true;
                    txtUnitName.Focus();
                    // Selecting the text lets typing replace the whole name at once.
                    txtUnitName.SelectAll();
                }
            }
        }
        #endregion
    }
}
