/*
 * Lets the user list, add, rename and delete location records through a LINQ to SQL data context.
 * Load fills the grid from a short-lived context, adding per-location counts of non-recycled
 * customers, with location 1 first. A double-click or Enter on a row loads it into
 * tblLocationBeforeEditInstance, which puts Save and Delete into edit mode; when it is null, Save
 * inserts. Save, Delete and Cancel all end in Cancel, which reloads the grid and clears the edit
 * state. Typing in the name box filters the grid and refreshes the shown/total counter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using BellaVan.Core;
using Telerik.WinControls.Data;

namespace BellaVan.Definition
{
    /// <summary>
    /// حساب‌های شناور — تعریف برچسب دسته‌بندی اشخاص (LOOKUP).
    /// حساب شماره ۱ (عمومی) حذف‌ناپذیر است.
    /// </summary>
    public partial class frmLocation : frmJaltelin
    {
        #region |  Field(s)  |
        /// <summary>
        /// Long-lived context for all writes; the entity held for editing comes from it, so a
        /// rename is tracked and submitted here. SubmitFormContext swaps in a new instance after a
        /// failed submit.
        /// </summary>
        BellaVanRepositorydbmlDataContext BellaVanEntitiesInstance = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString);
        /// <summary>
        /// Non-null means edit mode for that row; null means Save inserts a new row.
        /// </summary>
        TblLocation tblLocationBeforeEditInstance;

        /// <summary>
        /// This location is sorted first, and the form never enables or performs a delete on it.
        /// </summary>
        const int GeneralLocationID = 1;
        const string LocationGlyph = "\uE819";
        /// <summary>
        /// Row count from the last load; UpdateCount compares it with the rows left visible after
        /// filtering.
        /// </summary>
        int locationTotal;
        #endregion

        #region |  Property(ies)  |
        /// <summary>
        /// Set after each successful save to the inserted or renamed row's ID.
        /// </summary>
        public int LocationID { get; set; }
        #endregion

        #region |  CTor(s)  |
        public frmLocation()
        {
            InitializeComponent();
            UseActionBox = true;
            ModernFields = false;
            DefinitionFormKit.StyleFooter(btnSaveJaltelin, btnDeleteJaltelin, btnCancelJaltelin, btnExitJaltelin);
            CheckFormKit.StyleRadGrid(grdSearch);
        }
        #endregion

        #region |  Method(s): Private | Protected  |
        protected override void OnLoad(EventArgs e)
        {
            // The frame and header are applied only at runtime; the frame starts 4 px below the
            // label and is 36 px tall.
            if (!DesignMode)
            {
                // TextBox با زبرنویس — قاب فعال ۳۶px
                FieldStyler.DecorateFramed(txtLocationName,
                    new Rectangle(txtLocationName.Left, lblLocationName.Bottom + 4, txtLocationName.Width, 36), 36);
                SetHeaderEditMode(false, null);
            }
            base.OnLoad(e);
        }

        private bool SubmitFormContext()
        {
            // On failure the context is replaced, which discards its pending inserts, deletes and
            // edits.
            if (Db.Save(() => BellaVanEntitiesInstance.SubmitChanges())) return true;
            BellaVanEntitiesInstance = Db.NewContext();   // Context با حالت خطا دور انداخته می‌شود
            return false;
        }

        /// <summary>سربرگ (آیکن + نوار تأکید + عنوان) با حالت درآمدن/ثبت یکی است.</summary>
        void SetHeaderEditMode(bool edit, string locationName)
        {
            DefinitionFormKit.SetHeader(lblHeaderIcon, pnlHeaderAccent, lblTitr,
                edit ? "اصلاح حساب : " + locationName : "حساب‌های شناور", LocationGlyph, edit);
            btnSaveJaltelin.Text = edit ? "ذخیره اصلاحات (F2)" : "ذخیره  (F2)";
        }

        /// <summary>
        /// ChildRows counts rows that pass the filter. Example: 12 loaded and 3 matching gives "3
        /// از 12 حساب"; with no filter it gives "12 حساب".
        /// </summary>
        void UpdateCount()
        {
            int shown = grdSearch.ChildRows.Count;
            lblLocationCount.Text = shown == locationTotal
                ? locationTotal + " حساب"
                : shown + " از " + locationTotal + " حساب";
        }
        #endregion

        #region |  Event Handler(s)  |
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // A name that is empty or only whitespace is rejected before any database call.
            var name = (txtLocationName.Text ?? "").Trim();
            if (name.Length == 0)
            {
                AppMessageBox.Show("جهت ثبت حساب ، وارد کردن نام حساب الزامیست.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // In edit mode the row's own ID is excluded, so re-saving an unchanged name passes the
            // duplicate check; insert mode uses 0.
            int editID = tblLocationBeforeEditInstance != null ? tblLocationBeforeEditInstance.LocationID : 0;
            // Exact match on the trimmed name, queried through the edit context.
            if (BellaVanEntitiesInstance.TblLocations.Any(u => u.LocationName == name && u.LocationID != editID))
            {
                AppMessageBox.Show($"حساب {name} قبلا تعریف شده و امکان تعریف مجدد آن وجود ندارد.", "حساب تکراری", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (tblLocationBeforeEditInstance != null)
            {
                BellaVanEntitiesInstance.TblLocations.FirstOrDefault(find => find.LocationID == editID).LocationName = name;
                // On a failed submit the edit state stays, so the user can retry.
                if (!SubmitFormContext()) return;

                LocationID = editID;
            }
            else
            {
                TblLocation location = new TblLocation() { LocationName = name };
                BellaVanEntitiesInstance.TblLocations.InsertOnSubmit(location);
                if (!SubmitFormContext()) return;

                // The new ID is read from the inserted entity after the submit.
                LocationID = location.LocationID;
            }
            tblLocationBeforeEditInstance = null;
            // Cancel reloads the grid and resets the text, edit state, Delete button and header.
            btnCancelJaltelin_Click(sender, null);
        }

        private void frmLocation_Load(object sender, EventArgs e)
        {
            List<LocationRow> data;
            // Members: detail rows are joined to customers, recycled customers are dropped, and
            // the rest are grouped per location, counting distinct customers so one listed twice
            // counts once. A location with no match gets 0 below.
            using (var ctx = Db.NewContext())                                   // Read-only over a disposable context
            {
                // برای هر حساب، تعداد اشخاصِ غیرحذف‌شده
                var members = ctx.TblLocationDetails
                    .Join(ctx.TblCustomers, d => d.CustomerID, c => c.CustomerID, (d, c) => new { d, c })
                    .Where(h => h.c.Recycle == false)
                    .GroupBy(h => h.d.LocationID, h => h.d)
                    .Select(g => new { LocationID = g.Key, Count = g.Select(x => x.CustomerID).Distinct().Count() })
                    .ToDictionary(x => x.LocationID, x => x.Count);

                // ToList runs the sorted query first, so the dictionary lookup in Select happens
                // in memory rather than in SQL.
                data = ctx.TblLocations
                    .OrderBy(l => l.LocationID == GeneralLocationID ? 0 : 1) // حساب عمومی همیشه در بالا
                    .ThenBy(l => l.LocationName)
                    .ToList()
                    .Select(l => new LocationRow()
                    {
                        LocationID = l.LocationID,
                        LocationName = l.LocationName,
                        MemberCount = members.ContainsKey(l.LocationID) ? members[l.LocationID] : 0,
                    })
                    .ToList();
            }

            locationTotal = data.Count;
            grdSearch.DataSource = data;

            // Column keys are the LocationRow property names.
            grdSearch.Columns["LocationID"].IsVisible = false;
            grdSearch.Columns["LocationName"].HeaderText = "نام حساب";
            grdSearch.Columns["MemberCount"].HeaderText = "تعداد اشخاص";
            grdSearch.Columns["MemberCount"].TextAlignment = ContentAlignment.MiddleCenter;
            grdSearch.AllowAutoSizeColumns = true;
            grdSearch.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            // With Fill mode, widths act as proportions, giving the name column about three times
            // the count column; Math.Max keeps a zero width from giving zero.
            grdSearch.Columns["LocationName"].Width = 3 * Math.Max(1, grdSearch.Columns["MemberCount"].Width);
            UpdateCount();
        }

        private void txtLocationName_TextChanged(object sender, EventArgs e)
        {
            // Cleared first, so each keystroke replaces the previous filter instead of adding to
            // it.
            grdSearch.FilterDescriptors.Clear();
            if (string.IsNullOrEmpty(txtLocationName.Text))
                grdSearch.EnableFiltering = false;
            else
            {
                grdSearch.FilterDescriptors.LogicalOperator = FilterLogicalOperator.Or;
                // Case handling of Contains is left to the grid's filtering.
                grdSearch.FilterDescriptors.Add("LocationName", FilterOperator.Contains, txtLocationName.Text);
                grdSearch.EnableFiltering = true;
            }
            // Called after every text change so the counter follows the filter.
            UpdateCount();
        }
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            // Load is re-run with null EventArgs, which it does not read.
            frmLocation_Load(sender, null);
            txtLocationName.Text = "";
            tblLocationBeforeEditInstance = null;
            btnDeleteJaltelin.Enabled = false;
            SetHeaderEditMode(false, null);
            txtLocationName.Focus();
        }
        /// <summary>
        /// Deletes the place opened by double-click, once no person is filed under it; the general
        /// place is never deleted.
        /// </summary>
        private void btnDeleteJaltelin_Click(object sender, EventArgs e)
        {
            // With nothing loaded, or the general location loaded, the click does nothing.
            if (tblLocationBeforeEditInstance == null || tblLocationBeforeEditInstance.LocationID == GeneralLocationID) return;
            int id = tblLocationBeforeEditInstance.LocationID;
            // Counts every detail row for this location, including customers marked Recycle that
            // the grid count leaves out, so this can refuse even when the grid shows 0.
            int members = BellaVanEntitiesInstance.TblLocationDetails.Count(d => d.LocationID == id);
            if (members > 0)
            {
                AppMessageBox.Show(string.Format("{0} برای {1} شخص استفاده شده و امکان حذف آن وجود ندارد.", tblLocationBeforeEditInstance.LocationName,
                    clsDigits.Convert(members.ToString())), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else if (AppMessageBox.Show(string.Format("آیا {0} را حذف میکنید؟", tblLocationBeforeEditInstance.LocationName), "",
                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                TblLocation location = BellaVanEntitiesInstance.TblLocations.FirstOrDefault(l => l.LocationID == id);
                if (location != null)
                {
                    BellaVanEntitiesInstance.TblLocations.DeleteOnSubmit(location);
                    if (!SubmitFormContext()) return;
                }
            }
            // Reached after a refusal, a No answer or a successful delete; a failed submit returns
            // earlier and keeps the edit state.
            btnCancelJaltelin_Click(sender, null);
        }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            tblLocationBeforeEditInstance = null;
            btnDeleteJaltelin.Enabled = false;
            Close();
        }
        #endregion

        private void frmLocation_KeyDown(object sender, KeyEventArgs e)
        {
            // F2 runs Save with null EventArgs, which Save does not read.
            if (e.KeyCode == Keys.F2) { btnSaveJaltelin_Click(sender, null); return; }   //ذخیره اطلاعات جاری
        }

        private void grdSearch_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Enter opens the current row as a double-click would, passing null args.
            if (e.KeyCode == Keys.Return && grdSearch.Rows != null)
            {
                grdSearch_CellDoubleClick(sender, null);
                return;
            }
        }

        private void grdSearch_CellDoubleClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            // The Enter path passes null, so the header-row check (negative RowIndex) runs only
            // for real clicks.
            if (e != null)
                if (e.RowIndex < 0) return;
            if (grdSearch.RowCount > 0 && grdSearch.CurrentRow != null)
            {
                if (grdSearch.CurrentRow.Cells["LocationID"].Value == null) return;
                var id = int.Parse(grdSearch.CurrentRow.Cells["LocationID"].Value.ToString());
                // The entity is loaded from the edit context, so a later rename changes this
                // tracked object.
                tblLocationBeforeEditInstance = BellaVanEntitiesInstance.TblLocations.Where(tu => tu.LocationID == id).FirstOrDefault();
                if (tblLocationBeforeEditInstance == null) return;
                txtLocationName.Text = tblLocationBeforeEditInstance.LocationName;
                SetHeaderEditMode(true, tblLocationBeforeEditInstance.LocationName);
                btnDeleteJaltelin.Enabled = (id != GeneralLocationID);          // حساب عمومی حذف‌ناپذیر است
                txtLocationName.Focus();
                txtLocationName.SelectAll();
            }
        }

        /// <summary>
        /// Grid row shape; its property names are the column keys used in Load and on double-click.
        /// </summary>
        class LocationRow
        {
            public int LocationID { get; set; }
            public string LocationName { get; set; }
            public int MemberCount { get; set; }
        }
    }
}
