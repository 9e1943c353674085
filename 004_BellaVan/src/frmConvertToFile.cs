/*
 * Exports the serial rows shown in the owning form's grid to files, one set of files per factory,
 * in whichever formats are ticked. The save dialog fills the folder and file-name boxes, and the
 * export handler reads both later. The handler checks its inputs, finds which owner form opened
 * it, and takes that form's grid DataSource. It then runs two export passes for each ticked
 * format. F2 runs the same handler as the OK button.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Model = BellaVan;

namespace BellaVan
{
    public partial class frmConvertToFile : frmJaltelin
    {
        public frmConvertToFile()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens a save dialog and splits the chosen path between two boxes. For example,
        /// C:\data\s.txt puts "C:\data" in the disabled path box and "s.txt" in the name box.
        /// Cancelling leaves both boxes unchanged.
        /// </summary>
        private void btnSeletFileName_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.SaveFileDialog File1 = new System.Windows.Forms.SaveFileDialog();
            File1.Title = "سریال ها در چه مسیری و به چه نامی ذخیره شوند؟";

            if (File1.ShowDialog() == DialogResult.Cancel) return;
            txtFileName.Text = File1.FileName;
            txtFileNamePath.Text = System.IO.Path.GetDirectoryName(File1.FileName).ToString();
            // Replaces the full path written two lines above, so only the bare file name stays in
            // the name box.
            txtFileName.Text = System.IO.Path.GetFileName(File1.FileName).ToString();
        }


        /// <summary>
        /// Only the text-file export of existing serials receives this title; every other export
        /// call ignores it.
        /// </summary>
        public string strFileTitle = "";
        /// <summary>
        /// Validates the inputs, then exports the owner's grid rows per factory. The success
        /// message is shown only if the last export call made returned true.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // True means the owner is the serial-list form and false means the comparison form. An
            // owner whose name matches neither keeps the default of true.
            bool setForTab=true;
            if (!chkExcel.Checked && !chkTextFile.Checked && !chkPdf.Checked && !chkWord.Checked)
            {
                AppMessageBox.Show("فرمت فایل تایین نشده است ، نوع خروجی فایل را مشخص نمایید.", "نام فایل وارد نشده است", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                chkExcel.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtFileName.Text))
            {
                AppMessageBox.Show(" نام و مسیر فایل را جهت استخراج اطلاعات انتخاب نمایید.", "نام فایل وارد نشده است", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // When the name is empty, the save dialog is reopened and the handler stops, so
                // the user has to press OK again once a name is chosen.
                btnSeletFileName_Click(sender, null);
                return;
            }


            // Both validation returns happen before this call, so the splash screen is never
            // started without the matching end call below.
            clsPublic.DisplaySplashScreen_Start();

            // Each export call overwrites this flag. If only PDF is ticked, no call runs, the flag
            // stays false, and the form stays open with no message.
            bool chbool = false;

            if (Owner.Name.Contains("frmSerialList"))
            {
                setForTab = true;
            }
            else if (Owner.Name.Contains("frmMoghayerat"))
            {
                setForTab = false;
            }

            #region ExportToExcel
            if (chkExcel.Checked)
            {
                //Export Exist Serial
                try
                {
                    List<Model.sp_ExistSerialListResult> l = new List<Model.sp_ExistSerialListResult>();
                    if (setForTab)
                    {
                        // The DataSource is cast straight to the row type. If the grid holds
                        // another type, the cast throws and the catch below shows the exception
                        // text.
                        l = (List<Model.sp_ExistSerialListResult>)((frmSerialList)Owner).grdSerialList.DataSource;
                    }
                    else
                    {
                        l = (List<Model.sp_ExistSerialListResult>)((frmMoghayerateSerial)Owner).grdMoghayeratDetails.DataSource;
                    }
                    // Groups the rows by FactoryID. Each factory's rows are fetched again with
                    // Where rather than taken from the group value.
                    var qs = l.GroupBy(ts => ts.FactoryID).Select(g => new { g.Key, Value = g });
                    //<FactoryID,[multi products of fid]>
                    foreach (var item in qs)
                    {
                        // Reads the factory's StoreName and StoreCode from the database and passes
                        // both into the export call.
                        var fact = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories.Where(fid => fid.FactoryID == item.Key).FirstOrDefault();

                        // The output name is the factory name, an underscore and the chosen file
                        // name. For example, "Alpha" and "s.xls" give "Alpha_s.xls". It is passed
                        // by ref, so the export method may change it.
                        string newDirectory = l.Where(fid => fid.FactoryID == item.Key).FirstOrDefault().FactoryName + "_" + txtFileName.Text;
                        chbool = clsPublic.SendSerialToExcelFile(l.Where(fid => fid.FactoryID == item.Key).ToList(),
                            txtFileNamePath.Text, ref newDirectory, false, fact.StoreName, fact.StoreCode);
                        if (chbool == false)
                        {
                            // A failed call skips the remaining factories in this pass only. The
                            // next pass still runs and may set the flag back to true.
                            break;
                        }
                    }

                }
                catch (Exception ex)
                {
                    AppMessageBox.Show(ex.Message);
                }


                //Export T_Serial

                try
                {
                    // The second pass reads the same DataSource, this time as import/export report
                    // rows, and uses the same per-factory loop.
                    List<Model.sp_ImportAndExportSerialReportResult> lex = new List<Model.sp_ImportAndExportSerialReportResult>();
                    if (setForTab)
                    {
                        lex = (List<Model.sp_ImportAndExportSerialReportResult>)((frmSerialList)Owner).grdSerialList.DataSource;
                    }
                    else
                    {
                        lex = (List<Model.sp_ImportAndExportSerialReportResult>)((frmMoghayerateSerial)Owner).grdMoghayeratDetails.DataSource;
                    }
                    var qs = lex.GroupBy(ts => ts.FactoryID).Select(g => new { g.Key, Value = g });
                    //<FactoryID,[multi products of fid]>
                    foreach (var item in qs)
                    {
                        var fact = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories.Where(fid => fid.FactoryID == item.Key).FirstOrDefault();

                        string newDirectory = lex.Where(fid => fid.FactoryID == item.Key).FirstOrDefault().FactoryName + "_" + txtFileName.Text;
                        chbool = clsPublic.Send_ImportAndExportT_Serial_ToTextFile(lex.Where(fid => fid.FactoryID == item.Key).ToList(),
                            txtFileNamePath.Text, ref newDirectory, false, fact.StoreName, fact.StoreCode);
                        if (chbool == false)
                        {
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppMessageBox.Show(ex.Message);
                }

            }
            #endregion

            // The PDF box takes part in the validation above, but its block is empty, so ticking
            // it exports nothing.
            if (chkPdf.Checked)
            {
            }

            #region ExportToTextFile 
            if (chkTextFile.Checked)
            {
                //Export Exist Serial

                try
                {
                    // This block uses the same rows and grouping as the Excel block but calls the
                    // text-file writer. Here the catch blocks show nothing, so a failure ends the
                    // pass silently.
                    List<Model.sp_ExistSerialListResult> l = new List<Model.sp_ExistSerialListResult>();
                    if (setForTab)
                    {
                        l = (List<Model.sp_ExistSerialListResult>)((frmSerialList)Owner).grdSerialList.DataSource;
                    }
                    else
                    {
                        l = (List<Model.sp_ExistSerialListResult>)((frmMoghayerateSerial)Owner).grdMoghayeratDetails.DataSource;
                    }
                    var qs = l.GroupBy(ts => ts.FactoryID).Select(g => new { g.Key, Value = g });
                    //<FactoryID,[multi products of fid]>
                    foreach (var item in qs)
                    {
                        var fact = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories.Where(fid => fid.FactoryID == item.Key).FirstOrDefault();

                        string newDirectory = l.Where(fid => fid.FactoryID == item.Key).FirstOrDefault().FactoryName + "_" + txtFileName.Text;
                        chbool = clsPublic.SendSerialToTextFile(l.Where(fid => fid.FactoryID == item.Key).ToList(),
                            txtFileNamePath.Text, ref newDirectory, false, fact.StoreName, fact.StoreCode, strFileTitle);
                        if (chbool == false)
                        {
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }

                //Export T_Serial
                try
                {
                    List<Model.sp_ImportAndExportSerialReportResult> lex = new List<Model.sp_ImportAndExportSerialReportResult>();
                    if (setForTab)
                    {
                        lex = (List<Model.sp_ImportAndExportSerialReportResult>)((frmSerialList)Owner).grdSerialList.DataSource;
                    }
                    else
                    {
                        lex = (List<Model.sp_ImportAndExportSerialReportResult>)((frmMoghayerateSerial)Owner).grdMoghayeratDetails.DataSource;
                    }
                    var qs = lex.GroupBy(ts => ts.FactoryID).Select(g => new { g.Key, Value = g });
                    //<FactoryID,[multi products of fid]>
                    foreach (var item in qs)
                    {
                        var fact = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories.Where(fid => fid.FactoryID == item.Key).FirstOrDefault();

                        string newDirectory = lex.Where(fid => fid.FactoryID == item.Key).FirstOrDefault().FactoryName + "_" + txtFileName.Text;
                        chbool = clsPublic.Send_ImportAndExportT_Serial_ToTextFile((lex.Where(fid => fid.FactoryID == item.Key).ToList()),
                            txtFileNamePath.Text, ref newDirectory, false, fact.StoreName, fact.StoreCode);
                        if (chbool == false)
                        {
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }

            }
            #endregion

            // The splash screen is closed before any message is shown. On success the form is
            // hidden rather than closed.
            clsPublic.SplashScreen_End();
            if (chbool)
            {
                AppMessageBox.Show("اطلاعات با موفقیت انتقال پیدا کرد.", "انتقال اطلاعات", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Hide();
            }
        }

        /// <summary>
        /// F2 works as a shortcut for the OK button, but only while that button is enabled. The
        /// handler is called with null event arguments, which it does not read.
        /// </summary>
        private void frmConvertToFile_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2)
            {
                if (btnOk.Enabled)
                    btnOk_Click(sender, null);
            }
        }
    }
}
