/*
 * Lets the user list, filter, add, rename and delete identity records through one text box and a
 * read-only grid, backed by a single LINQ to SQL context. Loading builds grid rows with a
 * per-identity customer count and a system flag, typing in the box filters those rows, and
 * double-clicking or pressing Enter on a row puts that record into edit mode. Save and Delete both
 * write through SubmitFormContext and then call the Cancel handler. That handler reloads the grid
 * from the database and returns the form to new-entry mode. The field
 * tblIdentityBeforeEditInstance is the shared state that decides whether Save inserts or updates
 * and whether Delete does anything.
 */
using BellaVan;
using ObvaVo.Windows.Forms;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Linq.Expressions;
using System.Data.Linq;
using System.Drawing;
using Telerik.WinControls.UI;
using Telerik.WinControls.Data;

namespace BellaVan.Definition
{
    public partial class frmIdentity : frmJaltelin
    {
        /// <summary>
        /// The tracked record being edited, set only by the grid double-click handler and only for
        /// non-system rows; null means new-entry mode, so Save inserts and Delete returns at once.
        /// Every reset path sets it back to null.
        /// </summary>
        private tblIdentity tblIdentityBeforeEditInstance;

        /// <summary>
        /// An identity with this ID counts as system whatever its name.
        /// </summary>
        private const int AccountIdentityID = 7;

        public frmIdentity()
        {
            InitializeComponent();
            this.UseActionBox = true;
            this.ModernFields = false;

            DefinitionFormKit.StyleFooter(
                this.btnSaveJaltelin, this.btnDeleteJaltelin,
                this.btnCancelJaltelin, this.btnExitJaltelin);
            CheckFormKit.StyleRadGrid(this.grdSearch);
        }

        /// <summary>
        /// A record is system when it has the reserved ID or a blank name; such rows are tagged in
        /// the grid, sorted after the others and refused for editing.
        /// </summary>
        private static bool IsSystem(int identityID, string identityName)
        {
            return identityID == AccountIdentityID || string.IsNullOrWhiteSpace(identityName);
        }

        private const string IdentityGlyph = "\uE8D4";
        /// <summary>
        /// Row count from the last load, kept so UpdateCount can compare it with the filtered
        /// count.
        /// </summary>
        private int identityTotal;

        /// <summary>
        /// One context serves the form for its whole life, so a record fetched for editing stays
        /// tracked until SubmitChanges; it is replaced only after a failed save.
        /// </summary>
        private BellaVanRepositorydbmlDataContext BellaVanEntitiesInstance =
            new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString);

        /// <summary>
        /// Set after each successful insert or rename to that record's ID, so code holding the form
        /// can read which identity was last saved.
        /// </summary>
        public int IdentityID { get; set; }

        /// <summary>
        /// Shape of each grid row; the property names double as the column keys used in the load
        /// handler and in the double-click handler.
        /// </summary>
        private class IdentityRow
        {
            public int IdentityID { get; set; }
            public string IdentityName { get; set; }
            public int UsageCount { get; set; }
            public string Status { get; set; }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!this.DesignMode)
            {
                // The field frame is placed 4 pixels below the name label with a height of 36, and
                // the DesignMode guard keeps this out of the designer. It runs before base.OnLoad,
                // which raises Load and fills the grid.
                FieldStyler.DecorateFramed(txtIdentityName,
                    new Rectangle(txtIdentityName.Left, lblIdentityName.Bottom + 4,
                        txtIdentityName.Width, 36), 36);
                this.SetHeaderEditMode(false, null);
            }
            base.OnLoad(e);
        }

        private bool SubmitFormContext()
        {
            // Returns true when Core.Db.Save reports success. On failure the context is swapped
            // for a fresh one from Core.Db.NewContext, so the unsaved insert, rename or delete
            // held by the old context is not sent again on the next submit.
            if (Core.Db.Save(() => BellaVanEntitiesInstance.SubmitChanges()))
                return true;

            BellaVanEntitiesInstance = Core.Db.NewContext();
            return false;
        }

        private void SetHeaderEditMode(bool edit, string identityName)
        {
            // Switches the header and the Save button caption between new-entry mode and edit
            // mode; in edit mode the title includes the name being edited.
            DefinitionFormKit.SetHeader(lblHeaderIcon, pnlHeaderAccent, lblTitr,
                edit ? "اصلاح ماهیت : " + identityName : "ماهیت حساب",
                IdentityGlyph, edit);
            this.btnSaveJaltelin.Text = edit ? "ذخیره اصلاحات (F2)" : "ذخیره  (F2)";
        }

        private void UpdateCount()
        {
            // ChildRows holds only the rows left after filtering. With 12 loaded and a filter that
            // leaves 5, the label reads "5 از 12"; with no filter both counts match and only the
            // total shows.
            int shown = grdSearch.ChildRows.Count;
            lblIdentityCount.Text = shown == identityTotal
                ? identityTotal + " ماهیت"
                : shown + " از " + identityTotal + " ماهیت";
        }

        #region " Save HesabGroup "
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // The entered text is passed through clsExcelImport.Persian first, and an empty result
            // stops the save with a message.
            string name = BellaVan.Classes.clsExcelImport
                .Persian(txtIdentityName.Text);
            if (name.Length == 0)
            {
                AppMessageBox.Show("جهت ثبت ماهیت حساب ، وارد کردن نام ماهیت الزامیست."
                    , "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // In edit mode the record's own ID is left out of the duplicate check, so saving a
            // rename with the name unchanged does not clash with itself; in insert mode 0 is used.
            int editID = tblIdentityBeforeEditInstance != null
                ? tblIdentityBeforeEditInstance.IdentityID : 0;
            // Names are pulled into memory before comparing because both sides go through
            // clsExcelImport.Persian, a method call LINQ to SQL cannot turn into SQL; the check
            // therefore reads every identity name on each save.
            if (BellaVanEntitiesInstance.tblIdentities
                .Where(u => u.IdentityID != editID).Select(u => u.IdentityName).ToList()
                .Any(n => Classes.clsExcelImport.Persian(n) == name))
            {
                AppMessageBox.Show(string.Format(
                    "ماهیت {0} قبلا تعریف شده و امکان تعریف مجدد آن وجود ندارد.", name),
                    "ماهیت تکراری", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (tblIdentityBeforeEditInstance != null)
            {
                // The record is fetched again by ID rather than trusting the held instance, so a
                // row deleted elsewhere since editing began is detected and the form is reset
                // instead of submitted.
                var identityAeReCheck = BellaVanEntitiesInstance.tblIdentities
                    .FirstOrDefault(find => find.IdentityID == editID);
                if (identityAeReCheck == null)
                {
                    AppMessageBox.Show("این ماهیت در این فاصله از جای دیگری حذف شده است.",
                        "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.btnCancelJaltelin_Click(sender, null);
                    return;
                }
                identityAeReCheck.IdentityName = name;
                if (!SubmitFormContext()) return;
                IdentityID = tblIdentityBeforeEditInstance.IdentityID;
            }
            else
            {
                var newIdentity = new tblIdentity { IdentityName = name };
                BellaVanEntitiesInstance.tblIdentities.InsertOnSubmit(newIdentity);
                if (!SubmitFormContext()) return;
                // The new ID is read from the entity after the submit, which is when LINQ to SQL
                // writes back a database-generated key.
                IdentityID = newIdentity.IdentityID;
            }

            // After a successful save the edit state is dropped, and the Cancel handler reloads
            // the grid and clears the box.
            this.tblIdentityBeforeEditInstance = null;
            this.btnCancelJaltelin_Click(sender, null);
        }
        #endregion " Save HesabGroup "

        #region " Load HesabGroupFrm "
        private void frmIdentity_Load(object sender, EventArgs e)
        {
            // Counts customers per IdentityID in one grouped query, so each grid row can show its
            // usage without a query per row.
            var usage = BellaVanEntitiesInstance.TblCustomers
                .GroupBy(c => c.IdentityID)
                .Select(g => new { Key = g.Key, Count = g.Count() })
                .ToDictionary(g => g.Key, g => g.Count);

            // Raw rows are listed first so the blank-name placeholder and IsSystem run in memory.
            // IsSystem sees the stored name, so a blank name is flagged system even though the
            // placeholder is shown. Sorting on the bool puts non-system rows (false) first, then
            // orders by displayed name.
            var identityAEs = BellaVanEntitiesInstance.tblIdentities
                .Select(i => new { i.IdentityID, i.IdentityName })
                .ToList()
                .Select(i => new IdentityRow
                {
                    IdentityID = i.IdentityID,
                    IdentityName = string.IsNullOrWhiteSpace(i.IdentityName)
                        ? "(بدون عنوان)" : i.IdentityName,
                    UsageCount = usage.ContainsKey(i.IdentityID) ? usage[i.IdentityID] : 0,
                    Status = IsSystem(i.IdentityID, i.IdentityName) ? "سیستمی" : ""
                })
                .OrderBy(i => i.Status.Length > 0).ThenBy(i => i.IdentityName)
                .ToList();

            identityTotal = identityAEs.Count;
            grdSearch.DataSource = identityAEs;
            grdSearch.Columns["IdentityID"].IsVisible = false;
            grdSearch.Columns["IdentityName"].HeaderText = "نام ماهیت";
            grdSearch.Columns["UsageCount"].HeaderText = "تعداد حساب و شخص";
            grdSearch.Columns["UsageCount"].TextAlignment = ContentAlignment.MiddleCenter;
            grdSearch.Columns["Status"].HeaderText = "وضعیت";
            grdSearch.Columns["Status"].TextAlignment = ContentAlignment.MiddleCenter;
            grdSearch.AllowAutoSizeColumns = true;
            grdSearch.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;
            grdSearch.Columns["IdentityName"].Width = 260;
            grdSearch.Columns["UsageCount"].Width = 150;
            grdSearch.Columns["Status"].Width = 90;

            UpdateCount();
        }
        #endregion " Load HesabGroupFrm "

        #region " HesabGroup Search "
        private void txtIdentityName_TextChanged(object sender, EventArgs e)
        {
            // Filters are rebuilt from scratch on every change of the text; an empty box turns
            // filtering off so all rows show.
            grdSearch.FilterDescriptors.Clear();

            if (string.IsNullOrEmpty(txtIdentityName.Text))
            {
                grdSearch.EnableFiltering = false;
            }
            else
            {
                grdSearch.FilterDescriptors.LogicalOperator = FilterLogicalOperator.Or;
                grdSearch.FilterDescriptors.Add("IdentityName", FilterOperator.Contains
                    , txtIdentityName.Text);

                // A second Contains filter, with Persian yeh and kaf swapped for their Arabic
                // forms, is OR-ed in so a stored name spelled with either form still matches. It
                // is added only when the swap changed the text.
                string persianSearchText = txtIdentityName.Text.Replace('ی', 'ي').Replace('ک', 'ك');
                if (persianSearchText != txtIdentityName.Text)
                {
                    grdSearch.FilterDescriptors.Add("IdentityName", FilterOperator.Contains
                        , persianSearchText);
                }

                grdSearch.EnableFiltering = true;
            }
            UpdateCount();
        }
        #endregion " HesabGroup Search "

        #region " Cancel Button "
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            // Calling the load handler re-reads identities and counts from the database, so the
            // grid reflects any save or delete just made. Clearing the box then fires TextChanged,
            // which removes the filter and updates the count.
            this.frmIdentity_Load(sender, null);
            this.txtIdentityName.Text = "";

            this.tblIdentityBeforeEditInstance = null;
            this.btnDeleteJaltelin.Enabled = false;

            SetHeaderEditMode(false, null);
            this.txtIdentityName.Focus();
        }
        #endregion " Cancel Button "

        #region " Delete Button "
        private void btnDeleteJaltelin_Click(object sender, EventArgs e)
        {
            if (tblIdentityBeforeEditInstance == null) return;

            // Deletion is blocked while any customer refers to this identity; the count shown in
            // the message is passed through clsDigits.Convert.
            int useIdentity = BellaVanEntitiesInstance.TblCustomers
                .Where(ae => ae.IdentityID == tblIdentityBeforeEditInstance.IdentityID).Count();
            if (useIdentity > 0)
            {
                AppMessageBox.Show(string.Format("ماهیت {0} برای {1} حساب و شخص استفاده شده"
                    + " و امکان حذف آن وجود ندارد.",
                    tblIdentityBeforeEditInstance.IdentityName, clsDigits.Convert(useIdentity.ToString()))
                    , "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                // The confirmation defaults to the second button, No, so pressing Enter does not
                // delete.
                if (AppMessageBox.Show(string.Format("آیا ماهیت {0} را حذف میکنید؟"
                    , tblIdentityBeforeEditInstance.IdentityName), "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk
                    , MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                {
                    var identityAeIsExist = BellaVanEntitiesInstance.tblIdentities
                        .Where(tbi => tbi.IdentityID == tblIdentityBeforeEditInstance.IdentityID)
                        .FirstOrDefault();
                    // If the row is already gone nothing is submitted, and the form is still reset
                    // below.
                    if (identityAeIsExist != null)
                    {
                        BellaVanEntitiesInstance.tblIdentities.DeleteOnSubmit(identityAeIsExist);
                        if (!SubmitFormContext()) return;
                    }

                    this.txtIdentityName.Text = null;
                }
            }
            // Reached on every branch, including a blocked or declined delete, so the form leaves
            // edit mode; only a failed submit returns earlier and keeps edit mode.
            this.btnCancelJaltelin_Click(sender, null);
        }
        #endregion " Delete Button "

        #region " Exit Button "
        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            this.tblIdentityBeforeEditInstance = null;
            this.btnDeleteJaltelin.Enabled = false;
            this.Close();
        }
        #endregion " Exit Button "

        #region " Set Size And Visibale [ PuplicSub Form Jaltelin ] "
        private void frmIdentity_KeyDown(object sender, KeyEventArgs e)
        {
            // F2 runs the same path as clicking Save, with null event args.
            if (e.KeyCode == Keys.F2)
                this.btnSaveJaltelin_Click(sender, null);
        }


        #endregion " Set Size And Visibale [ PuplicSub Form Jaltelin ] "

        #region " شروع ویرایش برای ماهیت انتخاب شده در جستجو "
        private void grdSearch_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Enter on the grid reuses the double-click handler with null args, which that handler
            // accepts and then acts on the current row.
            if (e.KeyCode == Keys.Enter && grdSearch.Rows != null)
                grdSearch_CellDoubleClick(sender, null);
        }
        private void grdSearch_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            // A negative row index means a click outside the data rows, such as on the header, and
            // is ignored.
            if (e != null && e.RowIndex < 0) return;
            if (grdSearch.RowCount > 0 && grdSearch.CurrentRow != null)
            {
                if (grdSearch.CurrentRow.Cells["IdentityID"].Value == null) return;

                int intIdentityID = int.Parse(grdSearch.CurrentRow.Cells["IdentityID"].Value.ToString());

                // The record is read from the context rather than from the grid row, so a later
                // rename or delete applies to a tracked entity that SubmitChanges will write.
                var identityAEs = BellaVanEntitiesInstance.tblIdentities
                    .Where(tu => tu.IdentityID == intIdentityID).FirstOrDefault();

                if (identityAEs == null) return;

                // System identities never enter edit mode, which keeps them out of both rename and
                // delete.
                if (IsSystem(identityAEs.IdentityID, identityAEs.IdentityName))
                {
                    AppMessageBox.Show("این ماهیت سیستمی است و برنامه برای شناختن حساب‌ها"
                        + " از آن استفاده می‌کند؛ اصلاح و حذف آن ممکن نیست."
                        , "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                this.tblIdentityBeforeEditInstance = identityAEs;
                this.txtIdentityName.Text = identityAEs.IdentityName;
                SetHeaderEditMode(true, identityAEs.IdentityName);

                this.btnDeleteJaltelin.Enabled = true;

                this.txtIdentityName.Focus();
                // Selecting the whole name lets typing replace it at once.
                this.txtIdentityName.SelectAll();
            }
        }
        #endregion " شروع ویرایش برای ماهیت انتخاب شده در جستجو "
    }

}
