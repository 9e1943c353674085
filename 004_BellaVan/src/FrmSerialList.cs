/*
 * Turns the serial rows shown in one of two Telerik grids into Stimulsoft reports.
 * `grdReportSerial_1_Row` feeds a flat report. `grdSerialList` feeds three reports, chosen by
 * comparing the form's `Tag` case-insensitively with
 * `clsPublic.NoeGozareshe_Serial.SerialHayeMojod`. Every print path walks the top-level rows of
 * its grid. A row holding both a factory ID and a product ID becomes one record; any other row is
 * treated as a group, and its child rows add the records. Each report receives its record list
 * under a business-object name and two string variables in the "Header" category: the title from
 * `lblTitr` and today's date. The Load handler relabels and shows or hides columns and buttons
 * before the user can print.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using System.Linq.Expressions;
using ObvaVo.Windows.Forms;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
namespace BellaVan
{
    [MarkableReport]
    public partial class frmSerialList : BellaVan.frmJaltelin
    {
        public frmSerialList()
        {
            // Builds both grids with their named columns and the five `StiReport` components whose
            // templates come from the form resources. Every handler below finds columns by these
            // `Name` values, so this must run first.
            InitializeComponent();
        }

        private void panelHeaderFooterBody1_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Handler for `btnPrint`. The visibility of `grdReportSerial_1_Row` picks the source grid.
        /// For `grdSerialList`, the `Tag` then picks the existence report or the entry/exit report.
        /// Each path builds a fresh list, registers it, adds `vDate` and `vHeader`, and shows the
        /// report.
        /// </summary>
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // Built once before branching, so whichever report is shown gets the same title and
            // date values.
            StiVariable vHeader = new StiVariable("Header", "Title", typeof(string), lblTitr.Text,false);
            StiVariable vDate = new StiVariable("Header", "ReportDate", typeof(string), DateTime.Now.ToShortDateString(),false);

            // When the flat grid is hidden, the data comes from `grdSerialList`; otherwise the
            // else branch prints `grdReportSerial_1_Row` through `stiReport1`.
            if(grdReportSerial_1_Row.Visible==false)
            { 
            // Removes business objects registered by an earlier click and resets the design-time
            // component's render state. Without this, a second print would start from the previous
            // run.
            SerialExistReport.BusinessObjectsStore.Clear();
            SerialExistReport.Render(false);
            SerialExistReport.ResetRenderedState();
                SerialExistReport.ClearAllStates();
                List<sp_ExistSerialListResult> lstSerialExistReport = new List<sp_ExistSerialListResult>();


                // Requires a non-null `Tag`, because `ToString` is called on it directly. Both
                // sides are lowered, so differences in letter case between the tag and the enum
                // name do not matter.
                if (this.Tag.ToString().ToLower() == clsPublic.NoeGozareshe_Serial.SerialHayeMojod.ToString().ToLower())
                {
                    

                    // `FillReportSerial` appends into the list passed in and returns nothing.
                    this.FillReportSerial(lstSerialExistReport);

                    // The name "Serial" must match the data source in the template stored in the
                    // form resources, or the report gets no rows.
                    SerialExistReport.RegBusinessObject("Serial", "Serial", lstSerialExistReport);

                    SerialExistReport.Dictionary.Variables.Add(vDate);
                    SerialExistReport.Dictionary.Variables.Add(vHeader);


                    SerialExistReport.Show();
                    // Stops here so the entry/exit report below is not also prepared and shown.
                    return;
                }

                // Every `Tag` other than `SerialHayeMojod` prints the entry/exit report from the
                // same grid, reset the same way first.
                ExitAndEntryReport.BusinessObjectsStore.Clear();
                ExitAndEntryReport.Render(false);
                ExitAndEntryReport.ResetRenderedState();
                ExitAndEntryReport.ClearAllStates();

                System.Collections.Generic.List<sp_ImportAndExportSerialReportResult> lstExitAndEntry = new List<sp_ImportAndExportSerialReportResult>();


                // `MasterView.Rows` holds only top-level rows. Child rows are reached through
                // `ChildRows` in the else branch.
                foreach (GridViewRowInfo ri in grdSerialList.MasterView.Rows)
                {
                    // A row with both IDs is a data row. The dates are parsed from the cell text
                    // with `DateTime.Parse`, so they depend on the current culture. An empty
                    // `clmTime` gives a null time, an empty description stays null and an empty
                    // product group becomes "". Every other cell used here must be non-null.
                    if (ri.Cells["clmFactoryID"].Value != null && ri.Cells["clmProductID"].Value != null)
                    {
                        // Cell keys must equal the designer's column `Name` values exactly. In
                        // `grdSerialList`, `RepositoryID` comes from "clmRepositpryID" and
                        // `ProductSerial` from "clmProductModel".
                        lstExitAndEntry.Add(new sp_ImportAndExportSerialReportResult() {Description=ri.Cells["clmDescription"].Value==null?null:ri.Cells["clmDescription"].Value.ToString(),
                            CustomerName = ri.Cells["clmCustomerName"].Value.ToString(),
                            OperationDate = (DateTime?)DateTime.Parse(ri.Cells["clmDate"].Value.ToString()),
                            DocumentNumber = long.Parse(ri.Cells["clmDocumentNumber"].Value.ToString()),
                           OperationSystemDateTime = (DateTime?)(ri.Cells["clmTime"].Value==null?(DateTime?)null:DateTime.Parse(ri.Cells["clmTime"].Value.ToString()))
                          ,FactoryID=int.Parse( ri.Cells["clmFactoryID"].Value.ToString()),
                          FactoryName=ri.Cells["clmFactoryName"].Value.ToString(),
                          ParentID= long.Parse( ri.Cells["clmParentID"].Value.ToString()),
                          ProductGroupName=ri.Cells["clmProductGroupName"].Value==null?"":ri.Cells["clmProductGroupName"].Value.ToString(),
                           ProductID= long.Parse( ri.Cells["clmProductID"].Value.ToString()),
                           ProductName=ri.Cells["clmProductName"].Value.ToString(),
                            ProductSerial=ri.Cells["clmProductModel"].Value.ToString(),
                            RepositoryID= int.Parse(ri.Cells["clmRepositpryID"].Value.ToString()),
                            RepositoryName=ri.Cells["clmRepositoryName"].Value.ToString(),
                            SerialNumber=ri.Cells["clmSerialNumber"].Value.ToString(),
                            OperationTypeID=byte.Parse(ri.Cells["clmOperationTypeID"].Value.ToString()),
                            OperationTypeName=ri.Cells["clmOperationTypeName"].Value.ToString()
                        });
                    }
                    else
                    {
                        // A row missing either ID is handled as a group row, and one record is
                        // added for each of its child rows.
                        foreach(GridViewRowInfo ch in ri.ChildRows)
                        { 


                        lstExitAndEntry.Add(new sp_ImportAndExportSerialReportResult()
                        {
                            Description = ri.Cells["clmDescription"].Value == null ? null : ri.Cells["clmDescription"].Value.ToString(),
                            CustomerName = ri.Cells["clmCustomerName"].Value.ToString(),
                            OperationDate = (DateTime?)DateTime.Parse(ri.Cells["clmDate"].Value.ToString()),
                            DocumentNumber = long.Parse(ri.Cells["clmDocumentNumber"].Value.ToString()),
                            OperationSystemDateTime = (DateTime?)(ri.Cells["clmTime"].Value == null ? (DateTime?)null : DateTime.Parse(ri.Cells["clmTime"].Value.ToString())),
                            FactoryID = int.Parse(ri.Cells["clmFactoryID"].Value.ToString()),
                            FactoryName = ri.Cells["clmFactoryName"].Value.ToString(),
                            ParentID = long.Parse(ri.Cells["clmParentID"].Value.ToString()),
                            ProductGroupName = ri.Cells["clmProductGroupName"].Value.ToString(),
                            ProductID = long.Parse(ri.Cells["clmProductID"].Value.ToString()),
                            ProductName = ri.Cells["clmProductName"].Value.ToString(),
                            ProductSerial = ri.Cells["clmProductSerial"].Value.ToString(),
                            RepositoryID = int.Parse(ri.Cells["clmRepositoryID"].Value.ToString()),
                            RepositoryName = ri.Cells["clmRepositoryName"].Value.ToString(),
                            SerialNumber = ri.Cells["clmSerialNumber"].Value.ToString(),
                            OperationTypeID = byte.Parse(ri.Cells["clmOperationTypeID"].Value.ToString()),
                            OperationTypeName = ri.Cells["clmOperationTypeName"].Value.ToString()
                        });

                        }
                    }
                }
                    
              
                    // Registered under the same "Serial" name as the existence report, so this
                    // template must also define a "Serial" source.
                    ExitAndEntryReport.RegBusinessObject("Serial", "Serial", lstExitAndEntry);

                    ExitAndEntryReport.Dictionary.Variables.Add(vDate);
                    ExitAndEntryReport.Dictionary.Variables.Add(vHeader);


                    ExitAndEntryReport.Show();
                    return;
            }
            else
            {
                // Records for the flat report, built from `grdReportSerial_1_Row`, which holds
                // entry and exit columns side by side.
                List<sp_SerilaImportAndExport_ShortReportResult> lstShortReport = new List<sp_SerilaImportAndExport_ShortReportResult>();

                foreach (GridViewRowInfo item in grdReportSerial_1_Row.MasterView.Rows)
                {
                    // Same data-row test as above. The parent, product and repository name cells
                    // must be non-null.
                    if (item.Cells["clmFactoryID"].Value != null && item.Cells["clmProductID"].Value != null)
                    {
                        // Empty cells get defaults: IDs and document numbers become 0, text
                        // becomes "" and dates and times become null. For example, a serial that
                        // has entered but not yet left, with empty exit columns, yields
                        // `ExitCustomerID` 0, `ExitDocumentNumber` 0, and null `ExitDate` and
                        // `ExitTime`.
                        lstShortReport.Add(
                            new sp_SerilaImportAndExport_ShortReportResult()
                            {
                                Description = item.Cells["clmDescription"].Value == null ? "" : item.Cells["clmDescription"].Value.ToString(),
                                EntryCustomerID = (long?)(item.Cells["clmEntryCustomerID"].Value != null ? long.Parse(item.Cells["clmEntryCustomerID"].Value.ToString()) : 0),
                                EntryCustomerName = item.Cells["clmEntryCustomerName"].Value == null ? "" : item.Cells["clmEntryCustomerName"].Value.ToString(),
                                EntryDate = (DateTime?)(item.Cells["clmEntryDate"].Value == null ? (DateTime?)null : DateTime.Parse(item.Cells["clmEntryDate"].Value.ToString())),
                                EntryDocumentNumber = (long?)(item.Cells["clmEntryDocumentNumber"].Value != null ? long.Parse(item.Cells["clmEntryDocumentNumber"].Value.ToString()) : 0),
                                EntryTime = (DateTime?)(item.Cells["clmEntryTime"].Value == null ? (DateTime?)null : DateTime.Parse(item.Cells["clmEntryTime"].Value.ToString())),
                                ExitCustomerID = long.Parse(item.Cells["clmExitCustomerID"].Value == null ? "0" : item.Cells["clmExitCustomerID"].Value.ToString()),
                                ExitCustomerName = item.Cells["clmExitCustomerName"].Value == null ? "" : item.Cells["clmExitCustomerName"].Value.ToString(),
                                ExitDate = (DateTime?)(item.Cells["clmExitDate"].Value == null ? (DateTime?)null : DateTime.Parse(item.Cells["clmExitDate"].Value.ToString())),
                                ExitDocumentNumber = (long?)(item.Cells["clmExitDocumentNumber"].Value != null ? long.Parse(item.Cells["clmExitDocumentNumber"].Value.ToString()) : 0),
                                ExitTime = (DateTime?)(item.Cells["clmExitTime"].Value == null ? (DateTime?)null : DateTime.Parse(item.Cells["clmExitTime"].Value.ToString())),
                                FactoryID = item.Cells["clmFactoryID"].Value != null ? int.Parse(item.Cells["clmFactoryID"].Value.ToString()) : 0,
                                FactoryName = item.Cells["clmFactoryName"].Value == null ? "" : item.Cells["clmFactoryName"].Value.ToString(),
                                ParentID = long.Parse(item.Cells["clmParentID"].Value.ToString()),
                                ProductGroupName = item.Cells["clmProductGroupName"].Value.ToString(),
                                ProductID = long.Parse(item.Cells["clmProductID"].Value.ToString()),
                                ProductName = item.Cells["clmProductName"].Value.ToString(),
                                ProductSerial = item.Cells["clmProductSerial"].Value.ToString(),
                                RepositoryID = item.Cells["clmRepositoryID"].Value != null ? int.Parse(item.Cells["clmRepositoryID"].Value.ToString()) : 0,
                                RepositoryName = item.Cells["clmRepositoryName"].Value.ToString(),
                                SerialNumber = item.Cells["clmSerialNumber"].Value.ToString()
                            });
                    }
                    else
                    {
                        // One record is added for each child row of a group row. This branch has
                        // no null defaults, so every listed cell needs a value.
                        foreach(GridViewRowInfo ch in item.ChildRows)
                        { 
                            lstShortReport.Add(
                            new sp_SerilaImportAndExport_ShortReportResult()
                            {
                                Description = item.Cells["clmDescription"].Value.ToString(),
                                EntryCustomerID = long.Parse(item.Cells["clmEntryCustomerID"].Value.ToString()),
                                EntryCustomerName = item.Cells["clmEntryCustomerName"].Value.ToString(),
                                EntryDate = (DateTime?)( DateTime.Parse(item.Cells["clmEntryDate"].Value.ToString())),
                                EntryDocumentNumber = long.Parse(item.Cells["clmEntryDocumentNumber"].Value.ToString()),
                                EntryTime = (DateTime?)(DateTime.Parse(item.Cells["clmEntryTime"].Value.ToString())),
                                ExitCustomerID = long.Parse(item.Cells["clmExitCustomerID"].Value.ToString()),
                                ExitCustomerName = item.Cells["clmExitCustomerName"].Value.ToString(),
                                ExitDate = (DateTime?)(DateTime.Parse(item.Cells["clmExitDate"].Value.ToString())),
                                ExitDocumentNumber = long.Parse(item.Cells["clmExitDocumentNumber"].Value.ToString()),
                                ExitTime = (DateTime?)(DateTime.Parse(item.Cells["clmExitTime"].Value.ToString())),
                                FactoryID = int.Parse(item.Cells["clmFactoryID"].Value.ToString()),
                                FactoryName = item.Cells["clmFactoryName"].Value.ToString(),
                                ParentID = long.Parse(item.Cells["clmParentID"].Value.ToString()),
                                ProductGroupName = item.Cells["clmProductGroupName"].Value.ToString(),
                                ProductID = long.Parse(item.Cells["clmProductID"].Value.ToString()),
                                ProductName = item.Cells["clmProductName"].Value.ToString(),
                                ProductSerial = item.Cells["clmProductSerial"].Value.ToString(),
                                RepositoryID = int.Parse(item.Cells["clmRepositoryID"].Value.ToString()),
                                RepositoryName = item.Cells["clmRepositoryName"].Value.ToString(),
                                SerialNumber = item.Cells["clmSerialNumber"].Value.ToString()
                                         });
                        }
                    }
                }

                // This template expects the business-object name "SerialList", not the "Serial"
                // used by the other reports.
                stiReport1.RegBusinessObject("SerialList", "SerialList", lstShortReport);

                stiReport1.Dictionary.Variables.Add(vDate);
                stiReport1.Dictionary.Variables.Add(vHeader);

                // `stiReport1` is not cleared before registering, unlike the reports in the
                // `grdSerialList` path.
                stiReport1.Show();
            }
        }



        /// <summary>
        /// Runs once before the form is shown. It adjusts `grdSerialList` columns by program type
        /// and title, sets the position and visibility of the print buttons from `Tag`, and splits
        /// two headers of the flat grid.
        /// </summary>
        private void frmSerialList_Load(object sender, EventArgs e)
        {
            // Only when `Program.int_Program_Type` is 3 or 4: resize the columns, show box code
            // and store name, hide product group, model, repository and factory, and relabel the
            // serial and product headers.
            if(Program.int_Program_Type.Equals(3) || Program.int_Program_Type.Equals(4))
            {
                grdSerialList.Columns["clmBoxCode"].Width = 190;
                grdSerialList.Columns["clmRowNumber"].Width = 44;
                grdSerialList.Columns["clmStoreName"].Width = 250;
                grdSerialList.Columns["clmProductName"].Width = 140;
                grdSerialList.Columns["clmSerialNumber"].Width = 100;
                
                grdSerialList.Columns["clmDate"].Width = 96;
                grdSerialList.Columns["clmDescription"].Width = 140;
                
                grdSerialList.Columns["clmDocumentNumber"].Width = 77;
                grdSerialList.Columns["clmOperationTypeName"].Width = 90;
                grdSerialList.Columns["clmCustomerName"].Width = 96;


                // When the title contains this phrase, four box columns are rebound through
                // `FieldName` to `Total`, `Count`, `DateOfCreate` and `DateOfDelivery`. The bound
                // data must expose those properties or the cells stay empty. The per-operation
                // columns are hidden at the same time.
                if (lblTitr.Text.Contains("وضعیت دسته"))
                {
                    grdSerialList.Columns["clmExitBoxount"].HeaderText = "مانده";
                    grdSerialList.Columns["clmExitBoxount"].FieldName = "Total";
                    grdSerialList.Columns["clmBoxCount"].FieldName = "Count";
                    grdSerialList.Columns["clmMaxEntryDate"].FieldName = "DateOfCreate";
                    grdSerialList.Columns["clmMaxEntryDate"].HeaderText = "تاریخ ایجاد";
                    grdSerialList.Columns["clmMaxExitDate"].FieldName = "DateOfDelivery";
                    grdSerialList.Columns["clmMaxExitDate"].HeaderText = "تاریخ تحویل";
                    // A chained assignment: both date columns get width 110.
                    grdSerialList.Columns["clmMaxExitDate"].Width = grdSerialList.Columns["clmMaxEntryDate"].Width = 110;



                    // Each assignment yields its value, so all four box columns become visible in
                    // one statement; the next statement hides seven columns the same way.
                    grdSerialList.Columns["clmMaxEntryDate"].IsVisible = grdSerialList.Columns["clmMaxExitDate"].IsVisible =
                grdSerialList.Columns["clmBoxCount"].IsVisible = grdSerialList.Columns["clmExitBoxount"].IsVisible = true;


                    grdSerialList.Columns["clmTime"].IsVisible = grdSerialList.Columns["clmOperationTypeName"].IsVisible =
                        grdSerialList.Columns["clmCustomerName"].IsVisible = grdSerialList.Columns["clmDate"].IsVisible =
                        grdSerialList.Columns["clmRowNumber"].IsVisible = grdSerialList.Columns["clmSerialNumber"].IsVisible =
                        grdSerialList.Columns["clmProductName"].IsVisible = false;
                }

                // These header changes apply for program types 3 and 4 whether or not the title
                // check above matched.
                grdSerialList.Columns["clmSerialNumber"].HeaderText = "شناسه";
                grdSerialList.Columns["clmProductName"].HeaderText = "نوع خدمت";
                grdSerialList.Columns["clmProductGroupName"].IsVisible = grdSerialList.Columns["clmProductModel"].IsVisible =
                    grdSerialList.Columns["clmRepositoryName"].IsVisible = grdSerialList.Columns["clmFactoryName"].IsVisible = false;


                grdSerialList.Columns["clmBoxCode"].IsVisible = grdSerialList.Columns["clmStoreName"].IsVisible = true;
            }
            grdSerialList.TableElement.AlternatingRowColor = Color.Beige;


            // A null `Tag` gets the same layout as any non-matching `Tag`.
            if (this.Tag != null)
            {
                if (this.Tag.ToString().ToLower() == clsPublic.NoeGozareshe_Serial.SerialHayeMojod.ToString().ToLower())
                {
                    // Only the existence view shows `btnPrintTotalProduct`, whose handler acts
                    // only for that `Tag`. `btnPrint` then docks right beside it; otherwise it
                    // docks left.
                    btnPrintTotalProduct.Visible = true;
                    btnPrint.Dock = DockStyle.Right;
                }
                else
                {
                    btnPrintTotalProduct.Visible = false;
                    btnPrint.Dock = DockStyle.Left;
                }
            }
            else
            {
                btnPrintTotalProduct.Visible = false;
                btnPrint.Dock = DockStyle.Left;
            }

            // The "\n" splits each time header over two lines; `AutoSizeRows` is set on this grid.
            grdReportSerial_1_Row.Columns["clmExitTime"].HeaderText = "ساعت\nخروج";
            grdReportSerial_1_Row.Columns["clmEntryTime"].HeaderText = "ساعت\nورود";
        }

        /// <summary>
        /// Click handler of `btnSaveSerialToFile`, which the designer hides. It opens
        /// `frmConvertToFile` modally, owned by this form.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            frmConvertToFile sm = new frmConvertToFile();
            sm.Owner = this;
            sm.ShowDialog(this);
        }
        /// <summary>
        /// Click handler of `btnSendSerialToFactory`. It hands this form's `Tag` to `frmSendSerial`
        /// before showing it modally.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            frmSendSerial fr = new frmSendSerial();
            fr.Tag = this.Tag;
            fr.Owner = this;
            fr.ShowDialog(this);
        }

        private void chkFilterCells_CheckedChanged(object sender, EventArgs e)
        {
            // Shows or hides the grid's filter row to match the checkbox.
            grdSerialList.EnableFiltering = chkFilterCells.Checked;
        }



        /// <summary>
        /// Click handler of `btnPrintTotalProduct`. It prints the same records as the existence
        /// report, sorted by product name, through `stTotalProductReport`.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            stTotalProductReport.BusinessObjectsStore.Clear();
            stTotalProductReport.Render(false);
            stTotalProductReport.ResetRenderedState();
            stTotalProductReport.ClearAllStates();

            string strFillter = "";
            // The title is `lblTitr` alone while filtering is off. When the checkbox is checked, a
            // fixed suffix is appended; `strFillter` is "" so it adds nothing.
            StiVariable vHeader = new StiVariable("Header", "Title", typeof(string), chkFilterCells.Checked == false ? lblTitr.Text : lblTitr.Text + "فیلتر دلخواه" + strFillter,false);
            StiVariable vDate = new StiVariable("Header", "ReportDate", typeof(string), DateTime.Now.ToShortDateString(),false);


            // Needs a non-null `Tag`. For any other `Tag` the report is reset but nothing is
            // shown.
            if (this.Tag.ToString().ToLower() == clsPublic.NoeGozareshe_Serial.SerialHayeMojod.ToString().ToLower())
            {
                List<sp_ExistSerialListResult> lstSerialExistReport2 = new List<sp_ExistSerialListResult>();


                this.FillReportSerial(lstSerialExistReport2);
                // `OrderBy` is stable. Rows with products B(1), A, B(2) in grid order come out as
                // A, B(1), B(2).
                List<sp_ExistSerialListResult> q2 = lstSerialExistReport2.OrderBy(od => od.ProductName).ToList();

                stTotalProductReport.RegBusinessObject("Serial", "Serial", q2);
                stTotalProductReport.Dictionary.Variables.Add(vDate);
                stTotalProductReport.Dictionary.Variables.Add(vHeader);
                stTotalProductReport.Show();
            }
        }

        /// <summary>
        /// Appends one `sp_ExistSerialListResult` per data row of `grdSerialList` to `lstForPrint`
        /// and never clears it, so callers pass a new list. It is used by `btnSaveJaltelin_Click`,
        /// `button2_Click` and `button1_Click_2`.
        /// </summary>
        private void FillReportSerial(List<sp_ExistSerialListResult> lstForPrint)
        {
            foreach (GridViewRowInfo item in grdSerialList.MasterView.Rows)
            {
                // Empty description and product group cells become "". Empty max entry and exit
                // dates become null. The other cells must be non-null, and dates go through
                // `Convert.ToDateTime` with the current culture.
                if (item.Cells["clmFactoryID"].Value != null && item.Cells["clmProductID"].Value != null)
                {
                    
                {
                    lstForPrint.Add(
                        new sp_ExistSerialListResult()
                        {
                            CustomerName = item.Cells["clmCustomerName"].Value.ToString(),
                            Description = (item.Cells["clmDescription"].Value != null) ? item.Cells["clmDescription"].Value.ToString() : "",
                            FactoryName = item.Cells["clmFactoryName"].Value.ToString(),
                            FactoryID = int.Parse(item.Cells["clmFactoryID"].Value.ToString()),
                            MaxEntryDate = (item.Cells["clmMaxEntryDate"].Value == null ? (DateTime?)null : Convert.ToDateTime(item.Cells["clmMaxEntryDate"].Value.ToString())),
                            MaxExitDate = (item.Cells["clmMaxExitDate"].Value == null ? (DateTime?)null : Convert.ToDateTime(item.Cells["clmMaxExitDate"].Value.ToString())),
                            OperationTypeID = byte.Parse(item.Cells["clmOperationTypeID"].Value.ToString()),
                            OperationTypeName = item.Cells["clmOperationTypeName"].Value.ToString(),
                            ParentID = long.Parse(item.Cells["clmParentID"].Value.ToString()),
                            ProductGroupName = (item.Cells["clmProductGroupName"].Value != null ? item.Cells["clmProductGroupName"].Value.ToString() : ""),
                            ProductID = long.Parse(item.Cells["clmProductID"].Value.ToString()),
                            ProductName = item.Cells["clmProductName"].Value.ToString(),
                            ProductSerial = item.Cells["clmProductModel"].Value.ToString(),
                            RepositoryID = int.Parse(item.Cells["clmRepositpryID"].Value.ToString()),
                            RepositoryName = item.Cells["clmRepositoryName"].Value.ToString(),
                            SerialNumber = item.Cells["clmSerialNumber"].Value.ToString()
                        });
                }

                }
                else
                {
                    // Group rows contribute one record per child row, read from that child's
                    // cells. Here the description has no "" default.
                    foreach(GridViewRowInfo child in item.ChildRows)
                    { 


                    lstForPrint.Add(
                        new sp_ExistSerialListResult()
                        {
                            CustomerName = child.Cells["clmCustomerName"].Value.ToString(),
                            Description = child.Cells["clmDescription"].Value.ToString(),
                            FactoryName =child.Cells["clmFactoryName"].Value.ToString(),
                            FactoryID = int.Parse(child.Cells["clmFactoryID"].Value.ToString()),
                            MaxEntryDate = (child.Cells["clmMaxEntryDate"].Value == null ? (DateTime?)null : Convert.ToDateTime(child.Cells["clmMaxEntryDate"].Value.ToString())),
                            MaxExitDate = (child.Cells["clmMaxExitDate"].Value == null ? (DateTime?)null : Convert.ToDateTime(child.Cells["clmMaxExitDate"].Value.ToString())),
                            OperationTypeID = byte.Parse(child.Cells["clmOperationTypeID"].Value.ToString()),
                            OperationTypeName = child.Cells["clmOperationTypeName"].Value.ToString(),
                            ParentID = long.Parse(child.Cells["clmParentID"].Value.ToString()),
                            ProductGroupName = (child.Cells["clmProductGroupName"].Value != null ? child.Cells["clmProductGroupName"].Value.ToString() : ""),
                            ProductID = long.Parse(child.Cells["clmProductID"].Value.ToString()),
                            ProductName = child.Cells["clmProductName"].Value.ToString(),
                            ProductSerial = child.Cells["clmProductModel"].Value.ToString(),
                            RepositoryID = int.Parse(child.Cells["clmRepositpryID"].Value.ToString()),
                            RepositoryName = child.Cells["clmRepositoryName"].Value.ToString(),
                            SerialNumber = child.Cells["clmSerialNumber"].Value.ToString()
                        });
                    }
                }
            }

        }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            // Just closes the form; the designer also sets `CloseFormWithEsc`.
            Close();
        }

        private void grdSerialList_CustomFiltering(object sender, GridViewCustomFilteringEventArgs e)
        {

        }

        private void grdSerialList_FilterChanged(object sender, GridViewCollectionChangedEventArgs e)
        {

        }

        private void button1_Click_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Click handler of `btnAmar2`, with two modes picked by a phrase in the button's text.
        /// With the phrase, it prints the store-address card for the current row. Without it, it
        /// prints the `stiReport2` statistics for the existence view.
        /// </summary>
        private void button1_Click_2(object sender, EventArgs e)
        {
            if (btnAmar2.Text.Contains("پیشخوان"))
            {
                // A store-address card needs the current row to carry a `StoreID`; if it is empty,
                // only an information message is shown.
                if (grdSerialList.CurrentRow.Cells["clmStoreID"].Value != null)
                {

                    // A new `StiReport` is created on every click, then its template is loaded
                    // from the Reports folder under the startup path. The file must exist there at
                    // run time.
                    StiReport st = new StiReport();
                    st.ResetRenderedState();
                    st.Render(false);

                    st.Load(Application.StartupPath + "\\Reports\\" + "rpt_store_Address" + ".mrt");
                    // Looks up the store whose ID is parsed from the row. The following lines read
                    // `storeQry`'s fields, so a matching `TblStores` row is required.
                    var storeQry = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.Where(wh => wh.StoreID == int.Parse(grdSerialList.CurrentRow.Cells["clmStoreID"].Value.ToString())).FirstOrDefault();
                    // An empty row number cell gives "" instead of throwing; the serial number and
                    // box code cells below have no such guard.
                    StiVariable vRow_Index = new StiVariable("Header", "Row_Index", typeof(string), grdSerialList.CurrentRow.Cells["clmRowNumber"].Value != null ? grdSerialList.CurrentRow.Cells["clmRowNumber"].Value.ToString() : "",false);
                    StiVariable vStoreName = new StiVariable("Header", "StoreName", typeof(string), storeQry.StoreName,false);
                    StiVariable vTel_Fax = new StiVariable("Header", "Tel_Fax", typeof(string), storeQry.Tel,false);
                    StiVariable vStoreAddress = new StiVariable("Header", "StoreAddress", typeof(string), storeQry.Address,false);
                    // Variable names such as "NationalCod" and "BoxCod" must match the names used
                    // in the .mrt template.
                    StiVariable vNationalCode = new StiVariable("Header", "NationalCod", typeof(string), grdSerialList.CurrentRow.Cells["clmSerialNumber"].Value.ToString(),false);
                    StiVariable vNBoxCode = new StiVariable("Header", "BoxCod", typeof(string), grdSerialList.CurrentRow.Cells["clmBoxCode"].Value.ToString(),false);
                    // Takes the creation date of the first `TblBoxes` row with the current row's
                    // box code. That box must exist and have a `DateOfCreate` value.
                    StiVariable vBoxDate = new StiVariable("Header", "BoxDate", typeof(string), clsPublic.BellaVanRepositorydbmlDataContextInstance.TblBoxes.Where(bx => bx.BoxCod == grdSerialList.CurrentRow.Cells["clmBoxCode"].Value.ToString()).FirstOrDefault().DateOfCreate.Value.ToShortDateString(),false);
                    st.Dictionary.Variables.Add(vBoxDate);
                    st.Dictionary.Variables.Add(vRow_Index);
                    st.Dictionary.Variables.Add(vStoreName);
                    st.Dictionary.Variables.Add(vTel_Fax);
                    st.Dictionary.Variables.Add(vStoreAddress);
                    st.Dictionary.Variables.Add(vNationalCode);
                    st.Dictionary.Variables.Add(vNBoxCode);
                  

                    st.Show();
                }
                else
                {
                    AppMessageBox.Show("شناسه ای جهت نمایش مشخصات انتخاب نشده است", "شناسه انتخاب نشده است", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                // Store-address mode ends here, whether or not a report was shown.
                return;
            }

            // Resets `stTotalProductReport` and builds the same title and date variables as
            // `button2_Click`; the records below are registered on `stiReport2`.
            stTotalProductReport.BusinessObjectsStore.Clear();
            stTotalProductReport.Render(false);
            stTotalProductReport.ResetRenderedState();
            stTotalProductReport.ClearAllStates();
            string strFillter = "";
            StiVariable vHeader = new StiVariable("Header", "Title", typeof(string), chkFilterCells.Checked == false ? lblTitr.Text : lblTitr.Text + "فیلتر دلخواه" + strFillter,false);
            StiVariable vDate = new StiVariable("Header", "ReportDate", typeof(string), DateTime.Now.ToShortDateString(),false);

            
            // Unlike `button2_Click`, a null `Tag` is checked here and simply prints nothing. Any
            // `Tag` other than `SerialHayeMojod` also prints nothing.
            if (this.Tag != null)
            {
                if (this.Tag.ToString().ToLower() == clsPublic.NoeGozareshe_Serial.SerialHayeMojod.ToString().ToLower())
                {

                    List<sp_ExistSerialListResult> lstAmar2 = new List<sp_ExistSerialListResult>();

                    this.FillReportSerial(lstAmar2);
                    // `stiReport2` is not cleared first, so its template must accept a "Serial"
                    // source registered on each click.
                    stiReport2.RegBusinessObject("Serial", "Serial", lstAmar2);
                    stiReport2.Dictionary.Variables.Add(vDate);
                    stiReport2.Dictionary.Variables.Add(vHeader);
                    stiReport2.Show();

                }
            }
        }

        private void grdSerialList_CellClick(object sender, GridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Runs after the form first appears, once the grids have been filled by whoever opened the
        /// form. It counts the top-level rows of whichever grid is visible, so child rows under a
        /// group are not counted.
        /// </summary>
        private void frmSerialList_Shown(object sender, EventArgs e)
        {
            if(grdSerialList.Visible)
            { 
                lblRowCount.Text = grdSerialList.Rows.Count().ToString();
            }
            else
            {
                lblRowCount.Text = grdReportSerial_1_Row.Rows.Count().ToString();
            }
        }

        private void grdSerialList_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens a search form tagged "listeserial", owned by this form's parent, with its public
        /// title label set. This form is hidden rather than closed, so it stays alive and can be
        /// shown again.
        /// </summary>
        private void btnSearchSerial_Click(object sender, EventArgs e)
        {
            frmSearchSerial frmSearchSerial = new frmSearchSerial();
            frmSearchSerial.Tag = "listeserial";
            frmSearchSerial.lblTitr.Text = "جستجوی شناسه";
            frmSearchSerial.Show(ParentForm);
            this.Hide();
        }
    }
}
