/*
 * Lets the user choose how and in which formats serial records are sent to factories, then writes
 * an export file for each chosen factory and logs the send in the database. On Load the form
 * copies the owner grid's rows into one of two lists, picked by Tag, and adds one checked ChekBox
 * per FactoryID to tblLayoutFactoryName, with that box's Tag holding the ID. btnOk_Click, reached
 * by click or F2, checks the channel and format choices and prepares the SendFile folder. It then
 * hands control to SerialExistList or SerialImportAndExportList using the same Tag test. Each of
 * those walks the factory boxes, checks the factory's contact data, calls a clsPublic export
 * helper, and saves a main row plus detail rows through Db.Save. Tag must be set and Owner must be
 * a frmSerialList before Load runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using BellaVan.Core;
using Telerik.WinControls.UI;
namespace BellaVan
{
    public partial class frmSendSerial : frmJaltelin
    {
       /// <summary>
       /// Filled in frmSendSerial_Load when Tag is "SerialHayeMojod"; SerialExistList filters it by
       /// FactoryID to get each factory's rows.
       /// </summary>
       public List<sp_ExistSerialListResult> lstExistSerialList;
       /// <summary>
       /// Filled in frmSendSerial_Load for any other Tag value; SerialImportAndExportList reads it
       /// the same way.
       /// </summary>
       public List<sp_ImportAndExportSerialReportResult> lstImportAndExportSerialReport;
        public frmSendSerial()
        {
          
            InitializeComponent();
        }

        /// <summary>
        /// Shared CheckedChanged handler for chkEmail and chkWebSite. The format group stays
        /// enabled while either box is checked. When both are cleared, the group is disabled and
        /// all four format boxes are unchecked, so btnOk_Click never sees format flags the user can
        /// no longer change.
        /// </summary>
        private void chkWebSite_CheckedChanged(object sender, EventArgs e)
        {
            if (chkEmail.Checked ||  chkWebSite.Checked)
            {
                grpFileFormat.Enabled = true;
            }
            else
            {
                grpFileFormat.Enabled = false;
                // Chained assignment: every box receives false, starting with chkExcel and ending
                // with chkHtml.
                chkHtml.Checked = chkPdf.Checked = chkTxt.Checked=
                chkExcel.Checked =false;
            }
        }

        /// <summary>
        /// Checks run in this order: at least one channel, then at least one format when email or
        /// website is chosen. Only then is the output folder touched and the per-factory work
        /// started.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Ends any splash screen before validation; the send loops start it again for each
            // factory they visit.
            clsPublic.SplashScreen_End();
            // Fax or SMS on its own passes here and skips the format check below.
            if (!chkEmail.Checked && !chkFax.Checked && !chkSms.Checked && !chkWebSite.Checked)
            {
                AppMessageBox.Show("جهت ارسال اطلاعات باید حداقل یکی از گزینه های سایت،ایمیل و... را انتخاب نمایید.", "نوع ارسال اطلاعات به شرکت انتخاب نشده است.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (chkEmail.Checked || chkWebSite.Checked)
            {
                // chkTxt is not part of this test, so choosing Text alone with email or website
                // still shows the message and returns.
                if (!chkExcel.Checked && !chkHtml.Checked && !chkPdf.Checked)
                {
                    AppMessageBox.Show("جهت ارسال اطلاعات از طریق " + "" + " سایت و یا ایمیل باید حداقل ، یک نوع فرمت فایل را انتخاب نمایید.", "نوع ارسال اطلاعات به شرکت انتخاب نشده است.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
            }
            try
            {
                string strFolderName;
                string strArchiveFolderName;
                // Output goes to SendFile beside the executable, and older files go to
                // ArchiveFiles inside it. CreateDirectory runs only when a folder is absent.
                strFolderName = Application.StartupPath + "\\" + "SendFile";
                strArchiveFolderName = Application.StartupPath + "\\" + "SendFile" + "\\" + "ArchiveFiles";
                if (!Directory.Exists(strFolderName))
                {
                    Directory.CreateDirectory(strFolderName);
                }
                if (!Directory.Exists(strArchiveFolderName))
                {
                    Directory.CreateDirectory(strArchiveFolderName);
                }
                // GetFiles lists only the top level, so ArchiveFiles contents are never revisited.
                // Taken together, the year, month and day tests move every file created before
                // today. For example, a file created on day 10 of the current month, checked on
                // day 15, fails the year and month tests and is moved by the day test.
                foreach (string file in Directory.GetFiles(strFolderName))
                {
                    if (File.GetCreationTime(file).Year < DateTime.Now.Year)
                    {
                        // File.Move throws IOException when ArchiveFiles already holds a file of
                        // that name. The catch below then shows the message and no factory is
                        // processed.
                        File.Move(file, Path.Combine(strArchiveFolderName, Path.GetFileName(file)));
                    }
                    else if (File.GetCreationTime(file).Month < DateTime.Now.Month)
                    {
                        File.Move(file, Path.Combine(strArchiveFolderName, Path.GetFileName(file)));
                    }
                    else if (File.GetCreationTime(file).Day < DateTime.Now.Day)
                    {
                        File.Move(file, Path.Combine(strArchiveFolderName, Path.GetFileName(file)));
                    }
                }

                bool bolCreateFile = false;
                bool bolSelecetedFactory = false;

                // frmSendSerial_Load uses the same Tag test to decide which list it filled, so
                // both places must see the same value. A null Tag throws here.
                if (Tag.ToString() == "SerialHayeMojod")
                {
                    SerialExistList(strFolderName, ref bolCreateFile, ref bolSelecetedFactory);
                }
                else
                {
                    SerialImportAndExportList(strFolderName, ref bolCreateFile, ref bolSelecetedFactory);
                }
         
            }
            
            catch (IOException ex)
            {
                // Only IOException is caught. Any other exception from the loops, such as a failed
                // int.Parse or a missing factory row, leaves the click handler.
                AppMessageBox.Show(ex.Message);
            }

           
        }

        /// <summary>
        /// Handles the existing-serial case. Each checked factory box runs inside a start/end
        /// splash pair. If strError is non-empty, no file is made, the warning is shown and the
        /// loop moves on. If no checked box reached the file step, the user is told and the form
        /// stays open; otherwise the form is hidden.
        /// </summary>
        private void SerialExistList(string strFolderName,ref bool bolCreateFile,ref bool bolSelecetedFactory )
        {
            foreach (Control item in tblLayoutFactoryName.Controls)
            {
                try
                {
                    // Errors from starting the splash are swallowed so the send continues without
                    // it.
                    clsPublic.DisplaySplashScreen_Start();
                }
                catch (Exception)
                { }

                // Controls other than ChekBox are skipped. item.Tag is the FactoryID string set in
                // frmSendSerial_Load.
                if (item is ChekBox && ((ChekBox)item).Checked)
                {
                  
                    // The per-factory work, including marking a factory as selected, runs only
                    // while chkExcel is checked. With Excel cleared, nothing is written or saved,
                    // and the "no factory" message below appears.
                    if (chkExcel.Checked)
                    {
                        bolSelecetedFactory = true;
                        // Reset for every factory so a success for the previous factory does not
                        // count for this one.
                        bolCreateFile = false;
                        // FirstOrDefault returns null when no TblFactories row matches, and
                        // reading factory's fields below would then throw.
                        TblFactory factory = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories
                                            .Where(fid => fid.FactoryID == int.Parse(item.Tag.ToString())).FirstOrDefault();
                        string strError = null;
                        // The email message is assigned and the website message appended with +=.
                        // Concatenating onto null yields just the text, so one or both messages
                        // can appear in the warning.
                        if (chkEmail.Checked)
                        {
                            if (String.IsNullOrEmpty(factory.FactoryEmail))
                            {
                                strError = String.Format("امکان ارسال ایمیل به {0} وجود ندارد.آدرس ایمیل در مشخصات شرکت وارد نشده است\n", factory.FactoryName);
                            }
                        }
                        if (chkWebSite.Checked)
                        {
                            if (String.IsNullOrEmpty(factory.FactoryWebSiteAddress) || string.IsNullOrEmpty(factory.FactoryWebSiteUserName) ||
                                         string.IsNullOrEmpty(factory.FactoryWebSitePassword))
                            {
                                strError += String.Format("امکان ارسال اطلاعات به سایت {0} وجود ندارد.مشخصات سایت شرکت وارد نشده است.\nاز صفحه اصلی وارد قسمت تعاریف شده گزینه شرکت را انتخاب کرده و مشخصات را وارد نمایید.\n", factory.FactoryName);
                            }
                        }
                        // This list is never empty for a checked box, because the box was built
                        // from a group of these same rows. That is why
                        // FirstOrDefault().FactoryName below returns a value.
                        List<sp_ExistSerialListResult> ListeSerial = lstExistSerialList.Where(fid =>
                                  fid.FactoryID == int.Parse(item.Tag.ToString())).ToList();
                        string strExcelFileName = "";
                        string strTxtFileName = "";
                        string strHtmlFileName = "";
                        string strPDFFileName = "";
                        if (chkExcel.Checked && string.IsNullOrEmpty(strError))
                        {
                            // The name is the short date, "_", the hour and minute in 24-hour
                            // form, "_", and the factory name. It is passed by ref, so the value
                            // left after the helper returns is what FilePath1 stores.
                            strExcelFileName = DateTime.Now.ToShortDateString() + "_" +
                                                DateTime.Now.ToString("HH:mm") + "_" + ListeSerial.FirstOrDefault().FactoryName;
                            bolCreateFile = clsPublic.SendSerialToExcelFile(lstExistSerialList.Where(fid =>
                                     fid.FactoryID == int.Parse(item.Tag.ToString())).ToList(),
                                                  strFolderName, ref strExcelFileName, false,
                                                  factory.StoreName, factory.StoreCode);
                        }
                        if (chkTxt.Checked && string.IsNullOrEmpty(strError))
                        {
                            
                            strTxtFileName = DateTime.Now.ToShortDateString() + "_" +
                                                DateTime.Now.ToString("HH:mm") + "_" + ListeSerial.FirstOrDefault().FactoryName;
                            bolCreateFile = clsPublic.SendSerialToTextFile(lstExistSerialList.Where(fid =>
                                     fid.FactoryID == int.Parse(item.Tag.ToString())).ToList(),
                                                  strFolderName, ref strExcelFileName, false,
                                                  factory.StoreName,
                                                  factory.StoreCode, "");

                        }
                        if (chkHtml.Checked && string.IsNullOrEmpty(strError))
                        {
                            strHtmlFileName = DateTime.Now.ToShortDateString() + "_" +
                                                DateTime.Now.ToString("HH:mm") + "_" + ListeSerial.FirstOrDefault().FactoryName;
                        }
                        if (chkPdf.Checked && string.IsNullOrEmpty(strError))
                        {
                            strPDFFileName = DateTime.Now.ToShortDateString() + "_" +
                                                DateTime.Now.ToString("HH:mm") + "_" + ListeSerial.FirstOrDefault().FactoryName;
                        }
                        // bolCreateFile is false either when strError blocked the file or when the
                        // helper returned false. In the second case strError is null and the
                        // warning shows only its first line.
                        if (!bolCreateFile)
                        {
                            clsPublic.SplashScreen_End();
                            AppMessageBox.Show(String.Format("فایل جهت ارسال به {0} ساخته نشد.", factory.FactoryName) + "\n" 
                                     + strError, "مشکل در ساخت فایل.", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                            continue;
                        }
                        else
                        {
                            // All inserts run inside the action given to Db.Save. The website step
                            // below runs only when Db.Save returns true.
                            if (Db.Save(new Action(() =>
                            {
                                TblSendInformationMain sendInformationMain = new TblSendInformationMain();
                                sendInformationMain.FactoryID = int.Parse(item.Tag.ToString());
                                // An empty file name stores an empty path rather than a bare
                                // folder path.
                                sendInformationMain.FilePath1 = strExcelFileName != "" ? strFolderName + "\\" + strExcelFileName : "";
                                sendInformationMain.FilePath2 = strTxtFileName != "" ? strFolderName + "\\" + strTxtFileName : "";
                                sendInformationMain.FilePath3 = strHtmlFileName != "" ? strFolderName + "\\" + strHtmlFileName : "";
                                sendInformationMain.FilePath4 = strPDFFileName != "" ? strFolderName + "\\" + strPDFFileName : "";
                                sendInformationMain.FilePath5 = "";
                                sendInformationMain.SendInformationDate = DateTime.Now;
                                // Convert.ToByte on a bool gives 1 for checked and 0 for
                                // unchecked.
                                sendInformationMain.SendInformationByEmail = Convert.ToByte(chkEmail.Checked);
                                sendInformationMain.SendInformationByFax = Convert.ToByte(chkFax.Checked);
                                sendInformationMain.SendInformationBySms = Convert.ToByte(chkSms.Checked);
                                sendInformationMain.SendInformationByTel = Convert.ToByte(0);
                                sendInformationMain.SendInformationByWebSite = Convert.ToByte(chkWebSite.Checked);
                                sendInformationMain.UserDescription = txtDescription.Text;
                                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSendInformationMains.InsertOnSubmit(sendInformationMain);
                                // The main row is submitted first and its SendInformationID is
                                // read afterwards, so every detail row can carry that ID. The
                                // details then go in one second SubmitChanges.
                                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                                long lngsendInformationMainID = sendInformationMain.SendInformationID;
                                foreach (sp_ExistSerialListResult serial in ListeSerial)
                                {
                                    TblSendInformationDetail sendInformationDetail = new TblSendInformationDetail();
                                    // ProductID is nullable, and .Value throws
                                    // InvalidOperationException for a row without one, inside the
                                    // Db.Save action.
                                    sendInformationDetail.ProductID = serial.ProductID.Value;
                                    sendInformationDetail.SendInformationID = lngsendInformationMainID;
                                    sendInformationDetail.SerialNumber = serial.SerialNumber;
                                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSendInformationDetails.InsertOnSubmit(sendInformationDetail);
                                }
                                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                            })))
                            {
                                if (chkWebSite.Checked)
                                {
                                        // A separate frmWebBrowser is opened for each saved
                                        // factory, using its FactoryID. Its button1_Click_1 is
                                        // then invoked directly with null arguments.
                                        frmWebBrowser frmWebBrowser = new frmWebBrowser(int.Parse(item.Tag.ToString()));
                                        frmWebBrowser.TopLevel = true;
                                        frmWebBrowser.Show();
                                        frmWebBrowser.button1_Click_1(null, null);
                                }
                            }
                        }
                        
                    }
                }
                // Ends the splash started at the top of this iteration, whether or not the box was
                // checked.
                clsPublic.SplashScreen_End();
            }
            if (!bolSelecetedFactory)
            {
                clsPublic.SplashScreen_End();
                AppMessageBox.Show("جهت ارسال اطلاعات انتخاب حداقل  نام یک شرکت الزامیست.", "نوع ارسال اطلاعات به شرکت انتخاب نشده است.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Hide, not Close, leaves this instance alive after a run in which at least one
            // factory reached the file step.
            this.Hide();
        }
        /// <summary>
        /// Same flow as SerialExistList, applied to lstImportAndExportSerialReport. The Excel file
        /// comes from Send_ImportAndExportT_Serial_ToExcelFile. The Text choice only builds a name,
        /// which is stored in FilePath2.
        /// </summary>
        private void SerialImportAndExportList(string strFolderName, ref bool bolCreateFile, ref bool bolSelecetedFactory)
        {
            foreach (Control item in tblLayoutFactoryName.Controls)
            {
                try
                {
                    // Errors from starting the splash are swallowed, as in SerialExistList.
                    clsPublic.DisplaySplashScreen_Start();
                }
                catch (Exception)
                { }

                // Only checked ChekBox controls count; their Tag carries the FactoryID.
                if (item is ChekBox && ((ChekBox)item).Checked)
                {
                    if (chkExcel.Checked)
                    {
                        bolSelecetedFactory = true;
                        // Reset per factory so one factory's result never decides another's.
                        bolCreateFile = false;
                        TblFactory factory = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories
                                            .Where(fid => fid.FactoryID == int.Parse(item.Tag.ToString())).FirstOrDefault();
                        string strError = null;
                        if (chkEmail.Checked)
                        {
                            if (String.IsNullOrEmpty(factory.FactoryEmail))
                            {
                                strError = String.Format("امکان ارسال ایمیل به {0} وجود ندارد.آدرس ایمیل در مشخصات شرکت وارد نشده است\n", factory.FactoryName);
                            }
                        }
                        // The website message is appended after any email message, so the warning
                        // can list both problems.
                        if (chkWebSite.Checked)
                        {
                            if (String.IsNullOrEmpty(factory.FactoryWebSiteAddress) || string.IsNullOrEmpty(factory.FactoryWebSiteUserName) ||
                                         string.IsNullOrEmpty(factory.FactoryWebSitePassword))
                            {
                                strError += String.Format("امکان ارسال به سایت {0} وجود ندارد.مشخصات سایت در مشخصات شرکت وارد نشده است\n", factory.FactoryName);
                            }
                        }
                        // Non-empty for every checked box, since each box comes from a FactoryID
                        // group of this list.
                        List<sp_ImportAndExportSerialReportResult> ListeSerial = lstImportAndExportSerialReport.Where(fid =>
                            fid.FactoryID == int.Parse(item.Tag.ToString())).ToList();
                        string strExcelFileName = "";
                        string strWordFileName = "";
                        string strHtmlFileName = "";
                        string strPDFFileName = "";
                        if (chkExcel.Checked && string.IsNullOrEmpty(strError))
                        {
                            strExcelFileName = DateTime.Now.ToShortDateString() + "_" +
                                                  DateTime.Now.ToString("HH:mm") + "_" + ListeSerial.FirstOrDefault().FactoryName;
                            bolCreateFile = clsPublic.Send_ImportAndExportT_Serial_ToExcelFile(lstImportAndExportSerialReport.Where(fid =>
                                fid.FactoryID == int.Parse(item.Tag.ToString())).ToList(),
                                        strFolderName, ref strExcelFileName, false,
                                        factory.StoreName, factory.StoreCode);
                        }
                        if (chkTxt.Checked && string.IsNullOrEmpty(strError))
                        {
                            strWordFileName = DateTime.Now.ToShortDateString() + "_" +
                                                 DateTime.Now.ToString("HH:mm") + "_" + ListeSerial.FirstOrDefault().FactoryName;
                        }
                        if (chkHtml.Checked && string.IsNullOrEmpty(strError))
                        {
                            strHtmlFileName = DateTime.Now.ToShortDateString() + "_" +
                                                 DateTime.Now.ToString("HH:mm") + "_" + ListeSerial.FirstOrDefault().FactoryName;
                        }
                        if (chkPdf.Checked && string.IsNullOrEmpty(strError))
                        {
                            strPDFFileName = DateTime.Now.ToShortDateString() + "_" +
                                                 DateTime.Now.ToString("HH:mm") + "_" + ListeSerial.FirstOrDefault().FactoryName;
                        }
                        // No file, whether because of strError or because the helper returned
                        // false, means no database rows for this factory; the loop continues with
                        // the next control.
                        if (!bolCreateFile)
                        {
                            clsPublic.SplashScreen_End();
                            AppMessageBox.Show(String.Format("فایل جهت ارسال به {0} ساخته نشد.", factory.FactoryName) + "\n" 
                                       + strError, "مشکل در ساخت فایل.", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                            continue;
                        }
                        else
                        {
                            if (Db.Save(new Action(() =>
                            {
                                TblSendInformationMain sendInformationMain = new TblSendInformationMain();
                                sendInformationMain.FactoryID = int.Parse(item.Tag.ToString());
                                sendInformationMain.FilePath1 = strExcelFileName != "" ? strFolderName + "\\" + strExcelFileName : "";
                                sendInformationMain.FilePath2 = strWordFileName != "" ? strFolderName + "\\" + strWordFileName : "";
                                sendInformationMain.FilePath3 = strHtmlFileName != "" ? strFolderName + "\\" + strHtmlFileName : "";
                                sendInformationMain.FilePath4 = strPDFFileName != "" ? strFolderName + "\\" + strPDFFileName : "";
                                sendInformationMain.FilePath5 = "";
                                sendInformationMain.SendInformationDate = DateTime.Now;
                                sendInformationMain.SendInformationByEmail = Convert.ToByte(chkEmail.Checked);
                                sendInformationMain.SendInformationByFax = Convert.ToByte(chkFax.Checked);
                                sendInformationMain.SendInformationBySms = Convert.ToByte(chkSms.Checked);
                                sendInformationMain.SendInformationByTel = 0;
                                sendInformationMain.SendInformationByWebSite = Convert.ToByte(chkWebSite.Checked);
                                sendInformationMain.UserDescription = txtDescription.Text;
                                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSendInformationMains.InsertOnSubmit(sendInformationMain);
                                // Submitting the main row first makes its SendInformationID
                                // readable for the detail rows added next.
                                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                                long lngsendInformationMainID = sendInformationMain.SendInformationID;
                                foreach (sp_ImportAndExportSerialReportResult serial in ListeSerial)
                                {
                                    TblSendInformationDetail sendInformationDetail = new TblSendInformationDetail();
                                    sendInformationDetail.ProductID = serial.ProductID.Value;
                                    sendInformationDetail.SendInformationID = lngsendInformationMainID;
                                    sendInformationDetail.SerialNumber = serial.SerialNumber;
                                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSendInformationDetails.InsertOnSubmit(sendInformationDetail);
                                }
                                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                            })))
                            {
                                // Runs only after Db.Save returned true for this factory.
                                if (chkWebSite.Checked)
                                {
                                        frmWebBrowser frmWebBrowser = new frmWebBrowser(int.Parse(item.Tag.ToString()));
                                        frmWebBrowser.TopLevel = true;
                                        frmWebBrowser.Show();
                                        frmWebBrowser.button1_Click_1(null, null);
                                }
                            }
                        }
                    }
                }
                // Pairs with the splash start at the top of the loop body.
                clsPublic.SplashScreen_End();
            }
            if (!bolSelecetedFactory)
            {
                clsPublic.SplashScreen_End();
                AppMessageBox.Show("جهت ارسال اطلاعات انتخاب حداقل  نام یک شرکت الزامیست.", "نوع ارسال اطلاعات به شرکت انتخاب نشده است.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Reached only when at least one checked factory was processed with Excel selected.
            this.Hide();
        }

        /// <summary>
        /// Runs after Load has filled the panel. A single factory box leaves nothing to choose, so
        /// the group is hidden and the form shrinks by its height to close the gap.
        /// </summary>
        private void frmSendSerial_Shown(object sender, EventArgs e)
        {
            if (tblLayoutFactoryName.Controls.Count == 1)
            {
                grpFactoryList.Visible = false;
                this.Height -= grpFactoryList.Height;
            }
        }
  
        /// <summary>
        /// Owner must be a frmSerialList whose grdSerialList.DataSource is a List of the result
        /// type matching Tag, or the cast throws. ToList makes a new list, so later changes to the
        /// grid's list do not change the one used for sending.
        /// </summary>
        private void frmSendSerial_Load(object sender, EventArgs e)
        {
            if (Tag.ToString() == "SerialHayeMojod")
            {
                // Chained assignment sets chkExcel first, then chkWebSite. The second fires
                // chkWebSite_CheckedChanged, which enables the format group with Excel already
                // checked.
                chkWebSite.Checked = chkExcel.Checked = true;
                lstExistSerialList = ((List<sp_ExistSerialListResult>)((frmSerialList)(Owner)).grdSerialList.DataSource).ToList();

                // The query is deferred, so Count() and the foreach below each run the grouping
                // again over the list.
                var query = from ts in lstExistSerialList
                            group ts by ts.FactoryID into g
                            select new
                            {
                                FactoryID = g.Key,
                                item = g
                            };

                // Hiding here covers the single-factory case at load time; frmSendSerial_Shown
                // also shrinks the form.
                if (query.Count() == 1)
                {
                    grpFactoryList.Visible = false;
                 
                }
                foreach (var item in query)
                {
                   
                    ChekBox CheckBox = new ChekBox();

                    // Label is the factory name, then "(", the number of rows for that FactoryID,
                    // and a suffix. A factory with 3 rows shows its name followed by "(3". This
                    // makes one TblFactories query per factory and throws if no row matches.
                    CheckBox.Text = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories.
                        Where(fid => fid.FactoryID == item.FactoryID).FirstOrDefault().FactoryName + "(" + lstExistSerialList.Where(ts => ts.FactoryID == item.FactoryID).Count().ToString() + " مورد )";

                    // Stored as a string and parsed back with int.Parse in the send loops.
                    CheckBox.Tag = item.FactoryID.ToString();
                    // Every factory starts checked, so by default all of them are sent.
                    CheckBox.Checked = true;
                    CheckBox.AutoSize = true;
                    CheckBox.Font = new Font("Tahoma", 12);

                    tblLayoutFactoryName.Controls.Add(CheckBox);
                }
            }
            else
            {
                // No channel is preselected on this path, so the format group stays disabled until
                // the user checks email or website.
                lstImportAndExportSerialReport = ((List<sp_ImportAndExportSerialReportResult>)((frmSerialList)(Owner)).grdSerialList.DataSource).ToList();

                var query = from ts in lstImportAndExportSerialReport
                            group ts by ts.FactoryID into g
                            select new
                            {
                                FactoryID = g.Key,
                                item = g
                            };

                // With one FactoryID group the list is hidden, as on the other path.
                if (query.Count() == 1)
                {
                    grpFactoryList.Visible = false;
                }
                foreach (var item in query)
                {
                    ChekBox CheckBox = new ChekBox();
                    CheckBox.Text = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories.
                        Where(fid => fid.FactoryID == item.FactoryID).FirstOrDefault().FactoryName + "(" + lstImportAndExportSerialReport.Where(ts => ts.FactoryID == item.FactoryID).Count().ToString() + " مورد )";
                    CheckBox.Tag = item.FactoryID.ToString();
                    CheckBox.Checked = true;
                    CheckBox.AutoSize = true;
                    CheckBox.Font = new Font("Tahoma", 12);
                    tblLayoutFactoryName.Controls.Add(CheckBox);
                }
            }
           
        }

        /// <summary>
        /// Wired to the exit button.
        /// </summary>
        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// F2 acts like btnOk only while btnOk is enabled. The null EventArgs it passes is never
        /// read by btnOk_Click.
        /// </summary>
        private void frmSendSerial_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2)
            {
                if (btnOk.Enabled == true)
                {
                    btnOk_Click(sender, null);
                }
            }
        }
    }
}
