/*
 * Collects report filters and opens one of several serial reports or a stock-taking form; which
 * one depends on the string in the form's Tag. Load fills the company-or-office combo with
 * factories or stores, depending on Program.int_Program_Type, and rearranges controls for program
 * types 3 and 4. Shown then shrinks the window for any group left hidden. OK (button or F2) runs
 * ShowReport under the splash: it turns each selection into an ID with 0 for none and calls a
 * stored procedure through the shared data context. In program types 3 and 4 it also filters rows
 * by store, then hands the list to a new frmSerialList, frmAnbarGardani or frmMoghayerateSerial.
 * Tag must be set before the form loads, because Load and ShowReport both call Tag.ToString().
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using System.Data.SqlClient;
using ObvaVo.Windows.Forms;
using Telerik.WinControls.UI;
using System.Data.Linq;

namespace BellaVan
{
    public partial class frmFilterSerialReport : frmJaltelin
    {
        /// <summary>
        /// Stores bound to cmbFactory in program types 3 and 4. Load inserts an extra entry at
        /// index 0 with StoreID 1, and the store filters in ShowReport treat a selected value of 1
        /// as "any store with a positive StoreID".
        /// </summary>
        List<TblStore> tblStores = new List<TblStore>();
        /// <summary>
        /// Factories bound to cmbFactory in the other program types. Load inserts an entry at index
        /// 0 with FactoryID 0, so choosing it passes 0 as the factory to the stored procedures.
        /// </summary>
        List<TblFactory> tf = new List<TblFactory>();

        /// <summary>
        /// The constructor does not set Tag. The caller has to assign it before the form is shown,
        /// or the Tag.ToString() call in Load throws.
        /// </summary>
        public frmFilterSerialReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Also called by frmFilterSerialReport_KeyDown for F2, with null event args. The args are
        /// never read, so that is harmless.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // The wait splash ends on every way out. A check that fails leaves the filter shown for
            // the correction; the report or stock-taking form hides it otherwise.
            clsPublic.DisplaySplashScreen_Start();
            // There is no catch here. An exception from a query or a parse still ends the splash
            // in the finally block and then reaches the caller.
            try { ShowReport(); }
            finally { clsPublic.SplashScreen_End(); }
        }

        /// <summary>
        /// Reads the filter controls, picks a branch by Tag and fills a grid on a target form. Most
        /// branches fall through to the shared title tail at the end, which shows frmSerialList.
        /// The stock-taking and comparison branches return early and show their own forms. Any
        /// validation message returns before this form is hidden, so the user can correct the input
        /// and press OK again.
        /// </summary>
        private void ShowReport()
        {
            // Created before the switch so each report branch can set its grids and title. The
            // tail then shows it. Branches that return early never show it.
            frmSerialList frmReportSerial = new frmSerialList();
            // Nothing is selected when the combo has no bound items or no current item. The method
            // stops here before any query runs.
            if (cmbFactory.SelectedValue == null)
            {
                AppMessageBox.Show("در ابتدا نام شرکت را انخاب نمایید.", "نام شرکت انتخاب نشده است.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Parses the bound ID from the selected item, so the value must print as an integer.
            // Index 0 yields 0 in factory mode and 1 in store mode, from the entries inserted in
            // Load.
            int? intFactoryID = int.Parse(cmbFactory.SelectedValue.ToString());
            // A selector with no instance gives 0, which every procedure call below receives in
            // place of a filter. For example, no repository chosen means repositoryID is 0. A
            // chosen repository passes its RepositoryID.
            int? repositoryID = (ucRepositorySelect1.TblRepositoryInstance == null ? 0 : ucRepositorySelect1.TblRepositoryInstance.RepositoryID);
            long? producttID = (ucProductSelect1.TblProductInstance == null ? 0 : ucProductSelect1.TblProductInstance.ProductID);
            long? customerID = (ucCustomerSelect1.TblCustomerInstance == null ? 0 : ucCustomerSelect1.TblCustomerInstance.CustomerID);
            // The product group comes from ucProductGroupSelect1's TblProductInstance, so a group
            // is identified by a product row's ProductID.
            long? productGroupID = (ucProductGroupSelect1.TblProductInstance == null ? 0 : ucProductGroupSelect1.TblProductInstance.ProductID);

            var sp_ExistSerialListInstance = new List<sp_ExistSerialListResult>();

            // Matched against the exact case labels below. A Tag matching none of them skips every
            // branch and reaches the tail, which shows frmSerialList without a data source.
            switch (Tag.ToString())
            {
                #region انبارگردانی

                // Stock-taking. Opens frmAnbarGardani in one of two modes and returns without the
                // shared title tail.
                case "Anbargardani":
                    {
                        // Index 0 is the "all" entry inserted in Load, so stock-taking requires a
                        // specific company or office.
                        if (cmbFactory.SelectedIndex == 0)
                        {
                            AppMessageBox.Show("جهت انبارگردانی انتخاب نام شرکت الزامیست.", "نام شرکت انتخاب نشده است", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        if (optEntekhabBarAsaseSerialeMojod.Checked)
                        {
                            // In program types 3 and 4 the factory argument is forced to 0. The
                            // other IDs pass through as read above, and the final constructor
                            // argument is 0.
                            frmAnbarGardani frm = new frmAnbarGardani(clsPublic.Noe_AnbarGardani.EntekhabAzSerialHayeMojod, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, repositoryID, productGroupID, producttID, 0);
                            frm.lblTitr.Text = "لیست سریال های موجود";
                            frm.lblSubTitle.Text = "تاریخ انبار گردانی و در صورت تمایل توضیحات مربوط به آنرا وارد کرده و جهت ثبت سریال برروی علامت + کلیک کنید." +
                                "سریال هایی که تیک موجود آن فعال باشد پس از ذخیره اطلاعات جزء سریال های موجود قرار میگیرد و سریال های نا موجود از لیست سریال ها خارج میشوند.";

                            // Loads the current serial list with the same factory rule and the
                            // chosen customer, sorted by product name. This list becomes the
                            // stock-taking grid, so the user works on existing serials rather than
                            // adding new ones.
                            sp_ExistSerialListInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ExistSerialList(repositoryID, productGroupID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, null).Select(result => result).OrderBy(od=>od.ProductName).ToList();
                            frm.grdSerialList.DataSource = sp_ExistSerialListInstance;
                            // The child form receives the string "save" in its Tag. Whatever it
                            // means is decided inside frmAnbarGardani.
                            frm.Tag = "save";
                            // In this mode the serials come from stock, so the product-type combo
                            // and the add-serial button are disabled.
                            frm.cmbTypeOfProductName.Enabled = frm.btnAddSerial.Enabled = false;
                            frm.Show(this);
                        }
                        else if (optVaredKardaneSerialeMojodBeSorateDasti.Checked)
                        {
                            // Builds a warning that names the scope. With a group chosen and no
                            // product, the group name is added with a plural suffix. With a
                            // product chosen, that product name is used whether or not a group is
                            // set. With neither, only the company text follows.
                            string strMessage = "1 - در صورت انبار گردانی " ;

                            if (ucProductGroupSelect1.TblProductInstance != null && ucProductSelect1.TblProductInstance == null)
                            {
                                strMessage += ucProductGroupSelect1.TblProductInstance.ProductName + " های ";
                            }
                            else if (ucProductSelect1.TblProductInstance != null)
                            {
                                strMessage += ucProductSelect1.TblProductInstance.ProductName;
                            }
                            strMessage += " شرکت " + cmbFactory.Text + " ، ";

                            // The repository clauses are added only when a repository is chosen.
                            // Otherwise the sentence speaks of all related serials without a
                            // place.
                            strMessage += " کلیه سریال های مرتبط به آن" + (ucRepositorySelect1.TblRepositoryInstance != null ? " در انبار " + ucRepositorySelect1.TblRepositoryInstance.RepositoryName : "") + " حذف میشود و سریال هایی که وارد میکنید" + (ucRepositorySelect1.TblRepositoryInstance != null ? " در این انبار" : "") + " جایگزین میشود \n\n";
                            // Count() runs a query on the repositories table. A second warning is
                            // added only when there is more than one repository and none is
                            // chosen, since the replacement then spans every repository.
                            if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.Count() > 1 && ucRepositorySelect1.TblRepositoryInstance == null)
                            {
                                strMessage += " 2 - شما بیش از یک انبار دارید و جهت انبارگردانی نام انبار را انتخاب نکرده اید.\n در صورت ادامه عملیات کل سریال های موجود (در همه انبار ها) از سیستم خارج شده و سریال هایی که وارد میکنید جزء سریال های موجود قرار میگیرد.\n\n";
                            }

                            strMessage += " آیا با این شرایط موافق هستید؟ ";
                            // Button2 (No) is the default, so pressing Enter cancels. Only an
                            // explicit Yes continues to the manual form.
                            var userSelect = AppMessageBox.Show(strMessage, "اخطار حذف سریال ها", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                            if (userSelect == DialogResult.No) return;

                            frmAnbarGardani frm = new frmAnbarGardani(clsPublic.Noe_AnbarGardani.EnteghalBeSorateDasti, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, repositoryID, productGroupID, producttID, 0);
                            // In manual mode the all-present and all-absent checkboxes are hidden.
                            // Adding serials is enabled instead, the reverse of the other mode.
                            frm.chkHameMojod.Visible = frm.chkHameNaMojod.Visible = false;
                            frm.lblTitr.Text = "لیست سریال های موجود";
                            frm.lblSubTitle.Text = "تاریخ انبار گردانی و در صورت تمایل توضیحات مربوط به آنرا وارد کرده و جهت ثبت سریال برروی علامت + کلیک کنید." +
                                "سریال هایی که تیک موجود آن فعال باشد پس از ذخیره اطلاعات جزء سریال های موجود قرار میگیرد و سریال های نا موجود از لیست سریال ها خارج میشوند.";


                            frm.Tag = "save";
                            frm.cmbTypeOfProductName.Enabled = frm.btnAddSerial.Enabled = true;
                            frm.Show(this);

                        }

                        // Runs after either option, hiding the filter behind the stock-taking form
                        // it owns. If neither option were checked, no form would open but this one
                        // would still hide.
                        Hide();
                    }
                    // Returns instead of breaking, so the shared title tail, which targets
                    // frmSerialList, is skipped.
                    return;

                #endregion

                #region سریال های موجود درانبار

                // Current-stock report. It shows the serial-list grid with the save-to-file and
                // send buttons visible.
                case "SerialHayeMojod":
                    {
                        frmReportSerial.grdReportSerial_1_Row.Visible = false;
                        frmReportSerial.grdSerialList.Visible = true;
                        frmReportSerial.grdSerialList.Dock = DockStyle.Fill;
                        frmReportSerial.lblTitr.Text = "لیست سریال های موجود";
                        frmReportSerial.btnSaveSerialToFile.Visible = frmReportSerial.btnSendSerialToFactory.Visible = true;

                        // Rows are kept when the program type is not 3 or 4, or when
                        // OperationTypeID is 9. Otherwise the row's store must match the combo. A
                        // selected value of 1 keeps any row with StoreID above 0, and a value of 7
                        // keeps only StoreID 7.
                        sp_ExistSerialListInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ExistSerialList(repositoryID, productGroupID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, null).Select(result => result).Where((wh) =>
                        {
                            if (wh.OperationTypeID == 9 || !(Program.int_Program_Type == 3 || Program.int_Program_Type == 4))
                            {
                                return true;
                            }

                            return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));

                        }).OrderBy(od => od.ProductName).Distinct().ToList();

                        frmReportSerial.grdSerialList.DataSource = sp_ExistSerialListInstance.Distinct().ToList();

                        // These columns are looked up by name, so the names must match the columns
                        // defined on frmSerialList's grid before their IsVisible flags are
                        // cleared.
                        Telerik.WinControls.UI.GridViewDataColumn clmDate = frmReportSerial.grdSerialList.Columns["clmDate"];
                        Telerik.WinControls.UI.GridViewDataColumn clmTime = frmReportSerial.grdSerialList.Columns["clmTime"];
                        Telerik.WinControls.UI.GridViewDataColumn clmDocumentNumber = frmReportSerial.grdSerialList.Columns["clmDocumentNumber"];
                        // Date, time, document number, operation type and customer are hidden
                        // because this report lists serials in stock, not movements.
                        frmReportSerial.grdSerialList.Columns["clmOperationTypeName"].IsVisible = frmReportSerial.grdSerialList.Columns["clmCustomerName"].IsVisible = clmDocumentNumber.IsVisible = clmDate.IsVisible = clmTime.IsVisible = false;

                        // Checked after the grid is filled. A complete entry in the date mask
                        // fills 10 characters. When the ignore-date box is clear and the end date
                        // is shorter, the method returns, frmReportSerial is never shown and this
                        // form stays open.
                        if (!chkTaTarikheSabteSerial.Checked && mskTodate.Text.ToString().Length < 10)
                        {
                            AppMessageBox.Show("سریال های موجود منتهی تا چه تاریخی نمایش داده شود؟", "تاریخ ، منتهی به تاریخ کامل وارد نشده است", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            mskTodate.Focus();
                            return;
                        }

                    }
                    break;

                #endregion

                #region گزارش 1 ردیفه

                // One-row movement report. It uses a separate grid and procedure and picks the
                // date arguments from the ignore-date box and the two masks.
                case "VorodOKhorojeSerial_Serial_1_Radif":
                    {
                        frmReportSerial.lblTitr.Text = "لیست ورود و خروج سریال";

                        var grdReportSerial_1_RowSource = new List<sp_SerilaImportAndExport_ShortReportResult>();
                        // With the ignore-date box checked, both date arguments are null. The
                        // branches below then test which masks are complete. For example, a full
                        // from-date with a 7-character to-date takes the from-only branch.
                        if (chkTaTarikheSabteSerial.Checked)
                        {
                            // Passes null as the fifth argument in every branch of this report.
                            // Only the last two date arguments change between the branches.
                            grdReportSerial_1_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_SerilaImportAndExport_ShortReport(repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, null, null, null).Select(result => result).
                              Where(wh => {

                                  // Outside program types 3 and 4, every row is kept. Otherwise
                                  // the same store rule applies as in the current-stock report.
                                  if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                  return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                              }).OrderBy(od => od.ProductName).ToList();
                        }
                        else if (mskFromDate.Text.Length == 10 && mskTodate.Text.Length == 10)
                        {
                            // Sorting before filtering here, or after it in the branch above,
                            // gives the same order, because Where keeps the relative order of
                            // rows.
                            grdReportSerial_1_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_SerilaImportAndExport_ShortReport(repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, null, mskFromDate.English_Date, mskTodate.English_Date).
                              Select(result => result).OrderBy(od => od.ProductName).Where(wh => {

                                  if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                  return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                              }).ToList();


                        }
                        else if (mskFromDate.Text.Length == 10 && mskTodate.Text.Length < 10)
                        {
                            grdReportSerial_1_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_SerilaImportAndExport_ShortReport(repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, null, mskFromDate.English_Date, null).
                              Select(result => result).OrderBy(od => od.ProductName).Where(wh => {

                                  if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                  return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                              }).ToList();

                        }
                        else if (mskFromDate.Text.Length < 10 && mskTodate.Text.Length == 10)
                        {
                            grdReportSerial_1_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_SerilaImportAndExport_ShortReport(repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, null, null, mskTodate.English_Date).
                              Select(result => result).OrderBy(od => od.ProductName).Where(wh =>
                              {

                                  if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                  return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                              }).ToList();
                        }
                        else
                        {
                            // Reached when the box is clear and neither date is complete. A single
                            // full date is enough, as the two middle branches show.
                            AppMessageBox.Show("تاریخ شروع و پایان گزارش وارد نشده است.\n\nجهت دریافت گزارش میتوانید فقط یکی از تاریخ های شروع و یا پایان گزارش را وارد نمایید.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        // The grids are swapped only after a branch has produced data, so a failed
                        // date check leaves frmReportSerial untouched.
                        frmReportSerial.grdSerialList.Visible = false;
                        frmReportSerial.grdReportSerial_1_Row.Visible = true;
                        frmReportSerial.grdReportSerial_1_Row.Dock = DockStyle.Fill;
                        frmReportSerial.grdReportSerial_1_Row.DataSource = grdReportSerial_1_RowSource;
                    }
                    break;

                #endregion


                #region گزارش 2 ردیفه

                // Two-row movement report. It calls sp_ImportAndExportSerialReport with 0 as its
                // first argument. The entry and exit reports below pass 1 and 2.
                case "VorodOKhorojeSerial_Serial_2_Radif":
                    {
                        frmReportSerial.grdReportSerial_1_Row.Visible = false;
                        frmReportSerial.grdSerialList.Visible = true;
                        frmReportSerial.grdSerialList.Dock = DockStyle.Fill;
                        frmReportSerial.lblTitr.Text = "لیست ورود و خروج سریال";

                        var grdReportSerial_2_RowSource = new List<sp_ImportAndExportSerialReportResult>();
                        if (chkTaTarikheSabteSerial.Checked)
                        {
                            // The sixth argument is the string "0" in every call of this procedure
                            // in this method. The date arguments follow the same four-way choice
                            // as the one-row report.
                            grdReportSerial_2_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ImportAndExportSerialReport(0, repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, "0", null, null).Select(result => result).OrderBy(od => od.ProductName).Where(wh =>
                            {

                                if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                            }).ToList();
                        }
                        else if (mskFromDate.Text.Length == 10 && mskTodate.Text.Length == 10)
                        {
                            grdReportSerial_2_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ImportAndExportSerialReport(0, repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, "0", mskFromDate.English_Date, mskTodate.English_Date).Select(result => result).OrderBy(od => od.ProductName).Where(wh =>
                            {

                                if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                            }).ToList();

                        }
                        else if (mskFromDate.Text.Length == 10 && mskTodate.Text.Length < 10)
                        {
                            grdReportSerial_2_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ImportAndExportSerialReport(0, repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, "0", mskFromDate.English_Date, null).Select(result => result).OrderBy(od => od.ProductName).Where(wh =>
                            {

                                if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                            }).ToList();

                        }
                        else if (mskFromDate.Text.Length < 10 && mskTodate.Text.Length == 10)
                        {
                            grdReportSerial_2_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ImportAndExportSerialReport(0, repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, "0", null, mskTodate.English_Date).Select(result => result).OrderBy(od => od.ProductName).Where(wh =>
                            {

                                if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                            }).ToList();
                        }
                        else
                        {
                            AppMessageBox.Show("تاریخ شروع و پایان گزارش وارد نشده است.\n\nجهت دریافت گزارش میتوانید فقط یکی از تاریخ های شروع و یا پایان گزارش را وارد نمایید.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        // Bound to grdSerialList, which was made visible at the top of this
                        // branch.
                        frmReportSerial.grdSerialList.DataSource = grdReportSerial_2_RowSource;
                    }
                    break;

                #endregion

                #region گزارش ورود

                // Entry report. It is the same procedure and date choice as the two-row report,
                // with 1 as the first argument.
                case "VorodeSerial":
                    {
                        frmReportSerial.grdReportSerial_1_Row.Visible = false;
                        frmReportSerial.grdSerialList.Visible = true;
                        frmReportSerial.grdSerialList.Dock = DockStyle.Fill;
                        frmReportSerial.lblTitr.Text = "لیست ورود سریال";

                        var grdVorodeSerial_2_RowSource = new List<sp_ImportAndExportSerialReportResult>();
                        if (chkTaTarikheSabteSerial.Checked)
                        {
                            grdVorodeSerial_2_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ImportAndExportSerialReport(1, repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, "0", null, null).Select(result => result).Where(wh =>
                            {

                                if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                            })
                                .OrderBy(od => od.ProductName).ToList();
                        }
                        else if (mskFromDate.Text.Length == 10 && mskTodate.Text.Length == 10)
                        {
                            grdVorodeSerial_2_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ImportAndExportSerialReport(1, repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, "0", mskFromDate.English_Date, mskTodate.English_Date).Select(result => result).Where(wh =>
                            {

                                if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                            })
                                .OrderBy(od => od.ProductName).ToList();

                        }
                        else if (mskFromDate.Text.Length == 10 && mskTodate.Text.Length < 10)
                        {
                            grdVorodeSerial_2_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ImportAndExportSerialReport(1, repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, "0", mskFromDate.English_Date, null).Select(result => result).Where(wh =>
                            {

                                if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                            })
                                .OrderBy(od => od.ProductName).ToList();

                        }
                        else if (mskFromDate.Text.Length < 10 && mskTodate.Text.Length == 10)
                        {
                            grdVorodeSerial_2_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ImportAndExportSerialReport(1, repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, "0", null, mskTodate.English_Date).Select(result => result).Where(wh =>
                            {

                                if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                            })
                                .OrderBy(od => od.ProductName).ToList();
                        }
                        else
                        {
                            AppMessageBox.Show("تاریخ شروع و پایان گزارش وارد نشده است.\n\nجهت دریافت گزارش میتوانید فقط یکی از تاریخ های شروع و یا پایان گزارش را وارد نمایید.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        frmReportSerial.grdSerialList.DataSource = grdVorodeSerial_2_RowSource;
                    }
                    break;

                #endregion

                #region گزارش خروج

                // Exit report. It is the same procedure and date choice, with 2 as the first
                // argument.
                case "KhorojeSerial":
                    {
                        frmReportSerial.grdReportSerial_1_Row.Visible = false;
                        frmReportSerial.grdSerialList.Visible = true;
                        frmReportSerial.grdSerialList.Dock = DockStyle.Fill;
                        frmReportSerial.lblTitr.Text = "لیست خروج سریال";

                        var grdKhorojeSerial_2_RowSource = new List<sp_ImportAndExportSerialReportResult>();
                        if (chkTaTarikheSabteSerial.Checked)
                        {
                            grdKhorojeSerial_2_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ImportAndExportSerialReport(2, repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, "0", null, null).Select(result => result).Where(wh =>
                            {

                                if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                            })
                               .OrderBy(od => od.ProductName).ToList();
                        }
                        else if (mskFromDate.Text.Length == 10 && mskTodate.Text.Length == 10)
                        {
                            grdKhorojeSerial_2_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ImportAndExportSerialReport(2, repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, "0", mskFromDate.English_Date, mskTodate.English_Date).Select(result => result).Where(wh =>
                            {

                                if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                            })
                               .OrderBy(od => od.ProductName).ToList();

                        }
                        else if (mskFromDate.Text.Length == 10 && mskTodate.Text.Length < 10)
                        {
                            grdKhorojeSerial_2_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ImportAndExportSerialReport(2, repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, "0", mskFromDate.English_Date, null).Select(result => result).Where(wh =>
                            {

                                if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                            })
                               .OrderBy(od => od.ProductName).ToList();

                        }
                        else if (mskFromDate.Text.Length < 10 && mskTodate.Text.Length == 10)
                        {
                            grdKhorojeSerial_2_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ImportAndExportSerialReport(2, repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, "0", null, mskTodate.English_Date).Select(result => result).Where(wh =>
                            {

                                if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                            })
                               .OrderBy(od => od.ProductName).ToList();
                        }
                        else
                        {
                            AppMessageBox.Show("تاریخ شروع و پایان گزارش وارد نشده است.\n\nجهت دریافت گزارش میتوانید فقط یکی از تاریخ های شروع و یا پایان گزارش را وارد نمایید.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        frmReportSerial.grdSerialList.DataSource = grdKhorojeSerial_2_RowSource;
                    }
                    break;

                #endregion

                #region گزارش ابطالی

                // Void report. It runs exactly the exit-report query (first argument 2) and
                // narrows the result afterwards.
                case "Ebtali":
                    {
                        frmReportSerial.grdReportSerial_1_Row.Visible = false;
                        frmReportSerial.grdSerialList.Visible = true;
                        frmReportSerial.grdSerialList.Dock = DockStyle.Fill;
                        frmReportSerial.lblTitr.Text = "لیست  سریال های ابطالی";

                        var grdEbtali_2_RowSource = new List<sp_ImportAndExportSerialReportResult>();
                        if (chkTaTarikheSabteSerial.Checked)
                        {
                            grdEbtali_2_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ImportAndExportSerialReport(2, repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, "0", null, null).Select(result => result).Where(wh =>
                            {

                                if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                            })
                                .OrderBy(od => od.ProductName).ToList();
                        }
                        else if (mskFromDate.Text.Length == 10 && mskTodate.Text.Length == 10)
                        {
                            grdEbtali_2_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ImportAndExportSerialReport(2, repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, "0", mskFromDate.English_Date, mskTodate.English_Date).Select(result => result).Where(wh =>
                            {

                                if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                            })
                                .OrderBy(od => od.ProductName).ToList();

                        }
                        else if (mskFromDate.Text.Length == 10 && mskTodate.Text.Length < 10)
                        {
                            grdEbtali_2_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ImportAndExportSerialReport(2, repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, "0", mskFromDate.English_Date, null).Select(result => result).Where(wh =>
                            {

                                if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                            })
                                .OrderBy(od => od.ProductName).ToList();

                        }
                        else if (mskFromDate.Text.Length < 10 && mskTodate.Text.Length == 10)
                        {
                            grdEbtali_2_RowSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ImportAndExportSerialReport(2, repositoryID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, "0", null, mskTodate.English_Date).Select(result => result).Where(wh =>
                            {

                                if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                            })
                                .OrderBy(od => od.ProductName).ToList();
                        }
                        else
                        {
                            AppMessageBox.Show("تاریخ شروع و پایان گزارش وارد نشده است.\n\nجهت دریافت گزارش میتوانید فقط یکی از تاریخ های شروع و یا پایان گزارش را وارد نمایید.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                        // Of the rows returned with first argument 2, only those with
                        // OperationTypeID 9 reach the grid.
                        frmReportSerial.grdSerialList.DataSource = grdEbtali_2_RowSource.Where(wh => wh.OperationTypeID == 9).ToList();
                    }
                    break;

                #endregion

                #region گزارش مغایرات
                
                // Comparison of current stock with a newly entered serial set. It shows
                // frmMoghayerateSerial with a per-serial grid and a per-product summary, and
                // returns without the shared tail.
                case "MoghayeratGiri":
                    {
                        // SerialCount is set to 30000 on the entry dialog before it is shown
                        // modally below.
                        var frmSerial = new frmSerial(clsPublic.Serial_Type.Moghayeratgiri) { SerialCount = 30000 };

                        frmMoghayerateSerial frm = new frmMoghayerateSerial();


                        // Current stock is loaded before the dialog opens, using the same factory
                        // and store rules as the current-stock report. It is the "current" side of
                        // every comparison below.
                        var currentDataModel = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ExistSerialList(repositoryID, productGroupID, producttID, (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? 0 : intFactoryID, customerID, null)
                                             .Select(result => result)
                                              .Where(wh =>
                                              {

                                                  if (Program.int_Program_Type != 3 && Program.int_Program_Type != 4) return true;
                                                  return (int.Parse(cmbFactory.SelectedValue.ToString()) == 1 ? wh.StoreID > 0 : wh.StoreID == int.Parse(cmbFactory.SelectedValue.ToString()));
                                              }).OrderBy(od => od.ProductName).Distinct().ToList();




                        // The comparison is built only when the dialog returns OK. On any other
                        // result the code skips to Hide and shows frm without setting its grids.
                        if (frmSerial.ShowDialog(this) == DialogResult.OK)
                        {
                            // Joins the dialog's DataTable rows to TblProducts by ProductID. It
                            // keeps products whose Recycle is 1 and serial strings with no
                            // parenthesis. Distinct on the anonymous type compares all four fields
                            // by value, so a serial entered twice for the same product appears
                            // once.
                            var ShomaresheJadid = frmSerial.dataTable.AsEnumerable().Join(
    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts,
    p => p.Field<long>("ProductID"),
    tp => tp.ProductID,
    (p, tp) => new { p, tp }).Where(a => a.tp.Recycle == 1 && !a.p.Field<string>("ProductSerial").Contains("(") && !a.p.Field<string>("ProductSerial").Contains(")")).Select(a => new { SerialNumber = a.p.Field<string>("ProductSerial"), ProductID = a.p.Field<long>("ProductID"), a.tp.ProductName, a.tp.ProductSerial }).Distinct().ToList();




                            // Loads every product into memory once. The parent-name lookup and the
                            // later join then run without further queries.
                            var tblProduct = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.ToList();

                            // Turns each new serial into a result row with RepositoryID 0 and a
                            // placeholder repository name, flagged as present only in the new set.
                            // The product's parent must be in tblProduct, since ProductName is
                            // read from FirstOrDefault() without a null check.
                            var aefe = ShomaresheJadid
    .Join(tblProduct,
          ShomaresheJadidResult => ShomaresheJadidResult.ProductID,
          tbProduct => tbProduct.ProductID,
          (ShomaresheJadidResult, tbProduct) => new { ShomaresheJadidResult, tbProduct })
    .Join(clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories,
          a => a.tbProduct.FactoryID,
          tbFactory => tbFactory.FactoryID,
          (a, tbFactory) => new sp_ExistSerialListResult
          {
              ProductName = a.tbProduct.ProductName,
              ProductSerial = a.tbProduct.ProductSerial,
              RepositoryID = 0,
              RepositoryName = "ندارد",
              FactoryName = tbFactory.FactoryName,
              FactoryID = tbFactory.FactoryID,
              ProductGroupName = tblProduct.Where(wh => wh.ProductID == a.tbProduct.ParentID).FirstOrDefault().ProductName,
              ProductID = a.ShomaresheJadidResult.ProductID,
              ExistInCurrentTotal = false,
              ExistInNewTotal = true,
              SerialNumber = a.ShomaresheJadidResult.SerialNumber
          })
    .Distinct()
    .ToList();

                            // Copies current rows, flagged as present only in current stock. The
                            // .Value calls require RepositoryID, FactoryID and ProductID to be
                            // non-null in every row.
                            var AfterAdd = currentDataModel.Select(exitSerial => new sp_ExistSerialListResult
                            {
                                ProductName = exitSerial.ProductName,
                                ProductSerial = exitSerial.ProductSerial,
                                RepositoryID = exitSerial.RepositoryID.Value,
                                RepositoryName = exitSerial.RepositoryName,
                                FactoryName = exitSerial.FactoryName,
                                FactoryID = exitSerial.FactoryID.Value,
                                ProductGroupName = exitSerial.ProductGroupName,
                                ProductID = exitSerial.ProductID.Value,
                                ExistInCurrentTotal = true,
                                ExistInNewTotal = false,
                                SerialNumber = exitSerial.SerialNumber
                            }).Distinct().ToList();



                            // A serial found on both sides now appears twice, once per flag set.
                            // The grouping below merges such pairs.
                            var compare = aefe.Concat(AfterAdd.ToList()).ToList();



                            // Groups by product, serial, group name and factory, so the two copies
                            // of a serial merge only when all these fields agree. Each group then
                            // takes its repository from the first matching current row and sets
                            // its flags by lookup in both sources.
                            var fullResult = compare
    .GroupBy(fullresult => new
    {
        fullresult.ProductName,
        fullresult.ProductSerial,
        fullresult.ProductID,
        fullresult.SerialNumber,
        fullresult.ProductGroupName,
        fullresult.FactoryID,
        fullresult.FactoryName   // 👈 group by factory
    })
    .Select(g => new sp_ExistSerialListResult
    {
        RepositoryID = currentDataModel
            .Where(wh => wh.SerialNumber == g.Key.SerialNumber && wh.ProductID == g.Key.ProductID)
            .FirstOrDefault()?.RepositoryID ?? 0,
        RepositoryName = currentDataModel
            .Where(wh => wh.SerialNumber == g.Key.SerialNumber && wh.ProductID == g.Key.ProductID)
            .FirstOrDefault()?.RepositoryName ?? "",
        ProductGroupName = g.Key.ProductGroupName,
        FactoryID = g.Key.FactoryID,    // 👈 from group key
        FactoryName = g.Key.FactoryName,   // 👈 from group key
        ProductName = g.Key.ProductName,
        ProductSerial = g.Key.ProductSerial,
        ProductID = g.Key.ProductID,
        SerialNumber = g.Key.SerialNumber,
        ExistInCurrentTotal = currentDataModel
            .Where(wh => wh.SerialNumber == g.Key.SerialNumber && wh.ProductID == g.Key.ProductID)
            .FirstOrDefault() != null,
        ExistInNewTotal = ShomaresheJadid
            .Where(wh => wh.SerialNumber == g.Key.SerialNumber && wh.ProductID == g.Key.ProductID)
            .FirstOrDefault() != null,
        NewTotalCount = ShomaresheJadid
            .Where(wh => wh.SerialNumber == g.Key.SerialNumber && wh.ProductID == g.Key.ProductID)
            .FirstOrDefault() != null
            ? ShomaresheJadid
                .Where(wh => wh.SerialNumber == g.Key.SerialNumber && wh.ProductID == g.Key.ProductID)
                .Count()
            : 0
    })
    .ToList();


                            // Lookups keyed by ProductID let the per-product counts below avoid
                            // rescanning each list. A product missing from a lookup yields an
                            // empty sequence, so its count is 0.
                            var currentByProduct = currentDataModel.ToLookup(x => x.ProductID);
                            // The cast to long? matches the nullable ProductID key used when the
                            // lookups are indexed with g.Key.ProductID below.
                            var newByProduct = ShomaresheJadid.ToLookup(x => (long?)x.ProductID);
                            var compareByProduct = fullResult.ToLookup(x => x.ProductID);


                            

                            // Builds one summary row per product and factory. It joins the
                            // per-serial results to products and factories, then counts from the
                            // lookups rather than from the group's own rows.
                            var data = fullResult
    .Join(tblProduct.ToList(),
          q => q.ProductID,
          product => (long?)product.ProductID,
          (q, product) => new { q, product })
    .Join(clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories,
          a => a.product.FactoryID,
          factory => factory.FactoryID,
          (a, factory) => new { a.q, a.product, factory })
    .GroupBy(qd => new
    {
        qd.q.ProductID,
        qd.product.ProductName,
        qd.product.ProductSerial,
        qd.factory.FactoryName,
        qd.factory.FactoryID
    })
    .Select(g =>
    {
        // Counts every current row for the product, including any repeated serial rows that the
        // procedure returned.
        int currentCount = currentByProduct[g.Key.ProductID].Count();
        int newCount = newByProduct[g.Key.ProductID].Count();
        int sameCount = compareByProduct[g.Key.ProductID].Where(wh => wh.ExistInCurrentTotal == true && wh.ExistInNewTotal == true).Count();
        // The absolute value of current count minus matching serials minus serials found only in
        // the new set. With 10 current, 8 matching and 1 new-only, it gives |10 - 8 - 1| = 1.
        int diffCount = Math.Abs(currentCount - sameCount - compareByProduct[g.Key.ProductID].Where(wh => wh.ExistInCurrentTotal == false && wh.ExistInNewTotal == true).Count());

        return new sp_ExistSerialListResult
        {
            FactoryName = g.Key.FactoryName,
            ProductID = g.Key.ProductID,
            ProductName = g.Key.ProductName,
            ProductSerial = g.Key.ProductSerial,
            RepositoryTotalCount = currentCount,
            NewTotalCount = newCount,
            SameSerialCount = sameCount,
            DiferentSerialCount = diffCount
        };
    })
    .ToList();







                            // The details grid gets one row per serial group. The summary grid
                            // below gets one row per product.
                            frm.grdMoghayeratDetails.DataSource = fullResult.Distinct().ToList();
                            
                            frm.grdSerialList.DataSource = data.ToList();

                            // Checked after both grids are filled. Returning here skips Hide and
                            // Show, so the comparison form stays hidden and this form remains open
                            // for the date to be entered.
                            if (!chkTaTarikheSabteSerial.Checked && mskTodate.Text.ToString().Length < 10)
                            {
                                AppMessageBox.Show("سریال های موجود منتهی تا چه تاریخی نمایش داده شود؟", "تاریخ ، منتهی به تاریخ کامل وارد نشده است", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                mskTodate.Focus();
                                return;
                            }
                            

                        }

                        // This form is hidden and the comparison form is shown without an owner,
                        // unlike the other branches, which pass this form to Show.
                        Hide();
                        frm.Show();
                    }
                    // Returns so the frmSerialList title tail below does not run for this branch.
                    return;

                #endregion
            }

            // Shared tail for the list reports. Each chosen filter is appended to the title, and
            // index 0 (the "all" entry) adds nothing for the combo.
            if (cmbFactory.SelectedIndex > 0) frmReportSerial.lblTitr.Text += "-> محصولات " + cmbFactory.Text;
            if (ucProductGroupSelect1.TblProductInstance != null) frmReportSerial.lblTitr.Text += "->" + ucProductGroupSelect1.TblProductInstance.ProductName;
            if (ucProductSelect1.TblProductInstance != null) frmReportSerial.lblTitr.Text += "->" + ucProductSelect1.TblProductInstance.ProductName;
            if (ucRepositorySelect1.TblRepositoryInstance != null) frmReportSerial.lblTitr.Text += "-> انبار " + ucRepositorySelect1.TblRepositoryInstance.RepositoryName;

            if (!chkTaTarikheSabteSerial.Checked)
            {
                // With the ignore-date box clear, the title gets the masks' Persian_Date values.
                // Only the end date is used when Tag matches the Anbargardani name, ignoring case.
                // Otherwise both dates are shown.
                frmReportSerial.lblTitr.Text += this.Tag.ToString().ToLower() == clsPublic.NoeGozareshe_Serial.Anbargardani.ToString().ToLower() ? string.Format(" تا تاریخ {0}  ", mskTodate.Persian_Date) : string.Format(" از تاریخ {0} تا تاریخ {1}  ", mskFromDate.Persian_Date, mskTodate.Persian_Date);
            }

            if (ucCustomerSelect1.TblCustomerInstance != null) frmReportSerial.lblTitr.Text += " نسبت به " + ucCustomerSelect1.TblCustomerInstance.CustomerName;

            // The list form receives the same report key that chose the branch here.
            frmReportSerial.Tag = this.Tag;
            // The report is shown owned by this form, which is then hidden rather than closed, so
            // the filter stays alive as the owner.
            frmReportSerial.Show(this);
            this.Hide();
        }

        /// <summary>
        /// Chooses store mode or factory mode from Program.int_Program_Type, binds the combo and
        /// rearranges controls. ShowReport's ID and filter rules depend on the entries set up here.
        /// </summary>
        private void frmSerialReport_Load(object sender, EventArgs e)
        {
            if(Program.int_Program_Type == 3 || Program.int_Program_Type == 4)
            {
                tblStores = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.OrderBy(od => od.StoreName).ToList();
                cmbFactory.DataSource = tblStores;
                // The entry at index 0 gets StoreID 1. This is the value the store filters in
                // ShowReport read as "any store with a positive StoreID".
                tblStores.Insert(0, new TblStore() { StoreName = "کلیه دفاتر", StoreID = 1 });
                cmbFactory.DisplayMember = "StoreName"; cmbFactory.ValueMember = "StoreID";
                ucProductSelect1.lblModel.Text = "نوع خدمت F3";
                ucProductSelect1.lblProductName.Text = "نام خدمت";
                // In store mode the product selector moves into the hidden customer selector's
                // place. The group box shrinks to 147 and the date group is placed 20 pixels below
                // it, giving a form height of 558.
                ucProductSelect1.Top = ucCustomerSelect1.Top;
                groupBox1.Height = 147;
                grpDate.Top = groupBox1.Height + groupBox1.Top + 20;
                Height = 558;
                ucCustomerSelect1.Visible = false;
                lblCmbFactory.Text = "دفتر :";

                // A user whose StoreId is 1 can pick any office. Any other user gets the combo
                // locked to their own store by value.
                if (clsPublic.StoreId == 1)
                {
                    cmbFactory.Enabled = true;
                }
                else
                {
                    cmbFactory.Enabled = false;
                    cmbFactory.SelectedValue = clsPublic.StoreId;
                }




                // These are hidden in store mode, so their instances stay null and ShowReport
                // passes 0 for group and repository.
                grpNoeAnbargardani.Visible = ucProductGroupSelect1.Visible = ucRepositorySelect1.Visible = false;
            }
            else
            {
                tf = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories.OrderBy(od => od.FactoryName).ToList();
                // The entry at index 0 gets FactoryID 0, so choosing it sends factory 0 to the
                // procedures. Stock-taking rejects it by index.
                tf.Insert(0, new TblFactory { FactoryName = "کلیه شرکت های ثبت شده", FactoryID = 0 });
                cmbFactory.DataSource = tf; cmbFactory.DisplayMember = "FactoryName"; cmbFactory.ValueMember = "FactoryID";
            }

            // Stock-taking does not use a customer, so the customer selector is disabled when Tag
            // names that report, compared ignoring case.
            if (this.Tag.ToString().ToLower() == clsPublic.NoeGozareshe_Serial.Anbargardani.ToString().ToLower())
            {
                ucCustomerSelect1.Enabled = false;
            }

            clsDateInput.SetReportRange(mskFromDate, mskTodate);
        }

        /// <summary>
        /// Runs after Load, so any visibility changes made there are counted. The window height
        /// shrinks by the height of each hidden group. With both hidden it shrinks by 93 + 65 = 158
        /// using the designer sizes.
        /// </summary>
        private void frmFilterSerialReport_Shown(object sender, EventArgs e)
        {
            if (!grpDate.Visible)
            {
                // The stock-taking group takes the date group's place, so the space freed at the
                // bottom matches the height removed.
                grpNoeAnbargardani.Top = grpDate.Top;
                Height -= grpDate.Height;
            }
            if (!grpNoeAnbargardani.Visible){Height -= grpNoeAnbargardani.Height;}
        }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            // Closing with Cancel lets a caller that used ShowDialog tell an exit apart from a
            // finished report.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void frmFilterSerialReport_KeyDown(object sender, KeyEventArgs e)
        {
            // F2 acts as OK only while the OK button is enabled, and it goes through the same
            // splash-wrapped handler.
            if (e.KeyCode == Keys.F2 && btnOk.Enabled == true)
            {
                btnOk_Click(sender, null);
            }
        }

        /// <summary>
        /// Keeps the date masks in step with the ignore-date box. They are enabled only when it is
        /// clear. On clearing, each mask's text is copied into its Persian_Date, which the report
        /// title reads later.
        /// </summary>
        private void chkTaTarikheSabteSerial_CheckedChanged(object sender, EventArgs e)
        {
            if (!chkTaTarikheSabteSerial.Checked)
            {
                mskFromDate.Persian_Date = mskFromDate.Text;
                mskTodate.Persian_Date = mskTodate.Text;
            }
            mskFromDate.Enabled = mskTodate.Enabled = !(chkTaTarikheSabteSerial.CheckState == CheckState.Checked);

            if (chkTaTarikheSabteSerial.CheckState == CheckState.Checked)
            {
                if (pnlFromDate.Visible) mskFromDate.Focus();
                else mskTodate.Focus();
            }
        }

        /// <summary>
        /// The designer attaches this handler to the button layout's Paint event. It has to stay
        /// while that wiring exists.
        /// </summary>
        private void tblLayoutJaltelin_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// The designer attaches this handler to the stock-taking group's Enter event. It has to
        /// stay while that wiring exists.
        /// </summary>
        private void grpNoeAnbargardani_Enter(object sender, EventArgs e)
        {
        }
    }
}
