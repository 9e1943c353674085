/*
 * Event handlers for the main form. A background worker's news result is joined with the
 * importance table and bound to a grid whose importance cells are coloured by value. A second
 * worker loads recent pre-invoices. Most buttons and menu items open a serial, document, report or
 * tools form, passing the mode as the form's Tag and setting its title labels. One handler
 * reconciles two sets of serial text files into a rendered report, and another filters in-memory
 * customers by search words into a grid.
 */
using static ObvaVo.Windows.Enumaration;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BellaVan.Core;
using BellaVan.TouchPos;
using BellaVan.NorroraServerSide;
using Telerik.WinControls.UI;
using BellaVan.Classes;
using static BellaVan.clsPublic;
using NoeGozareshe_Serial = BellaVan.clsPublic.NoeGozareshe_Serial;
using Stimulsoft.Report;
using System.IO;

namespace BellaVan
{
    public partial class frmMain2 : frmJaltelin
    {

        /// <summary>
        /// Runs on the UI thread after the news worker finishes; e.Result is expected to hold a
        /// List&lt;TblNew&gt;, and a null result leaves the grid as it was.
        /// </summary>
        private void back_News_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Reading e.Result after the worker threw raises an exception, so that case also lands
            // in the catch and is shown as a message box.
            try
            {
                if (e.Result != null)
                {
                    var _newsResult = (List<TblNew>)e.Result;

                    // The outer sequence is an in-memory list, so this is a LINQ-to-Objects inner
                    // join that enumerates the whole importance table. News whose Importance has
                    // no matching ImportanceID is dropped, and news matching several rows appears
                    // once per match.
                    var items = _newsResult.Join(clsPublic.BellaVanRepositorydbmlDataContextInstance.TblImportances, 
                        N_result => N_result.Importance, 
                        imp => imp.ImportanceID,
                        (N_result, imp) => new { N_result.NewsEndDate, N_result.NewsGrouprID, N_result.NewsHeader, N_result.NewsID, N_result.NewsStartDate, N_result.NewsText, N_result.NewsWebPage, N_result.SerialNumber, imp.importanceName,imp.ImportanceGrade }).ToList();
                    grdNews.DataSource = items.ToList();
                }
            }
            catch (Exception ex)
            {
                AppMessageBox.Show(ex.Message);
            }
            // Sits outside the try so the progress indicator is hidden whether binding succeeded,
            // was skipped for a null result, or failed.
            rad_News_Prog.Visible = false;
        }
        private void grdNews_CellClick(object sender, GridViewCellEventArgs e)
        {
            // Copies the clicked row's content column into the rich text box; a null cell value
            // throws here.
            richNewsContent.Text = e.Row.Cells["clmNewsContent"].Value.ToString();
        }

        private void grdNews_CellFormatting(object sender, CellFormattingEventArgs e)
        {
            // Only the importance column is recoloured, keyed on the cell's value as a string: "1"
            // and "5" turn green, "4" red, "6" blue, and any other value keeps the default colour.
            if (e.Column.Name == "clmNewsImportance")
            {
                switch (e.CellElement.Value.ToString())
                {
                    case "1":
                    case "5":
                        e.CellElement.ForeColor = System.Drawing.Color.Green;
                        break;
                    case "4":
                        e.CellElement.ForeColor = System.Drawing.Color.Red;
                        break;
                    case "6":
                        e.CellElement.ForeColor = System.Drawing.Color.Blue;
                        break;
                }
            }
        }
        
        private void pictureBox6_Click(object sender, EventArgs e)
        {
            frmTouchPos.ShowOrActivate(PosMode.New);
        }
        /// <summary>
        /// Worker body: a query through Db.Read whose list becomes e.Result. Any exception is
        /// swallowed, which leaves the result null.
        /// </summary>
        private void bak_Alert_PreInvoice_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Keeps rows dated within the last seven days counted from the current moment,
                // time of day included, with Recycle 1, IsPreInvoice true, Decisive false and
                // InvoiceType 6. They are sorted newest first, with ties broken by
                // InvoiceSystemDateTime descending.
                e.Result = Db.Read(db =>
                     db.TblInvoices.Where(inv =>
                     inv.InvoiceDate >= DateTime.Now.AddDays(-7) &&
                     inv.Recycle == 1 &&
                     inv.IsPreInvoice == true &&
                     inv.Decisive == false &&
                     inv.InvoiceType == 6)
                    .OrderByDescending(od => od.InvoiceDate)
                    .ThenByDescending(odd => odd.InvoiceSystemDateTime)
                    .ToList());
            }
            catch (Exception)
            { }
        }

        private void bak_Alert_PreInvoice_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        /// <summary>
        /// Hit-tests the alert popup at the mouse position so that presses on its buttons are left
        /// to the button, and any other press opens a new pre-invoice list form.
        /// </summary>
        private void Popup_MouseDown(object sender, MouseEventArgs e)
        {
            var obj = ((Telerik.WinControls.RadElementTree)((DesktopAlertPopup)sender).ElementTree).GetElementAtPoint(e.Location);
            if (obj is RadButtonElement)
                return;

            frmPreInvoiceList frm = new frmPreInvoiceList();
            frm.Show();
        }
        /// <summary>
        /// RunWorkerAsync throws if the worker is already busy, so it is only started when idle.
        /// </summary>
        private void Start_PreInvoice_List()
        {
            if (!bak_Alert_PreInvoice.IsBusy)
            {
                bak_Alert_PreInvoice.RunWorkerAsync();
            }
            // CancelAsync only sets CancellationPending, and only when the worker supports
            // cancellation; it does not stop the worker by itself.
            if (bak_Alert_PreInvoice.WorkerSupportsCancellation)
            {
                bak_Alert_PreInvoice.CancelAsync();
            }
        }

        private void bak_Alert_PreInvoice_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        private void btnEditEntrySerial_Click(object sender, EventArgs e)
        {
        }

        private void btnEditExitSerial_Click(object sender, EventArgs e)
        {
        }

        private void btnEditExitSerial_ChangeUICues(object sender, UICuesEventArgs e)
        {

        }

        private void btnExit1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The report kind travels to the filter form as the NoeGozareshe_Serial member name in
        /// Tag. This variant shows the stock-count type group and hides the date group.
        /// </summary>
        private void btnAnbarGardani_Click_1(object sender, EventArgs e)
        {
            var frmrpt = new frmFilterSerialReport()
            {
                Tag = NoeGozareshe_Serial.Anbargardani.ToString()
            };
            frmrpt.lblTitr.Text = "انبارگردانی سریال";
            frmrpt.lblSubTitle.Text = "جهت انبارگردانی بخشی خاص می توانید هر یک از آیتم های زیر را انتخاب کنید سپس نوع انبارگردانی را انتخاب نمایید و بر روی گزینه تایید کلیک کنید";
            frmrpt.grpNoeAnbargardani.Visible = true;
            frmrpt.grpDate.Visible = false;
            frmrpt.Show(this);
        }

        /// <summary>
        /// Opens the entry/exit serial form for Vorod with Tag "edit"; the exit variant below
        /// differs only in Serial_Type.Khoroj.
        /// </summary>
        private void btnEditEntrySerial_Click_1(object sender, EventArgs e)
        {
            var frm = new frmEntryAndExitSerial(Serial_Type.Vorod)
            {
                Tag = "edit"
            };
            frm.Show();
        }

        private void btnEditExitSerial_Click_1(object sender, EventArgs e)
        {
            var frm = new frmEntryAndExitSerial(Serial_Type.Khoroj)
            {
                Tag = "edit"
            };
            frm.Show();
        }

        private void btnTransferSerial_Click(object sender, EventArgs e)
        {
            
            // Drops the transfer menu down from the button's bottom-left corner, giving it the
            // look of a split button; the other menu buttons here use the same placement.
            mnutransferSerial.Show(this.btnTransferSerial, new System.Drawing.Point(0, btnTransferSerial.Height), ToolStripDropDownDirection.BelowRight);
            
            
        }
        /// <summary>
        /// Existing-serials report: hides the from-date panel and relabels the to-date, so the
        /// report is limited only by an end date.
        /// </summary>
        private void btnReportExistSerial_Click_1(object sender, EventArgs e)
        {
            frmFilterSerialReport frmrpt = new frmFilterSerialReport()
            {
                Tag = NoeGozareshe_Serial.SerialHayeMojod.ToString()
            };
            frmrpt.lblTitr.Text = "لیست سریال های موجود";

            frmrpt.pnlFromDate.Visible = false;
            frmrpt.lblTodate.Text = "لیست سریال ها تا تاریخ :";
            frmrpt.Show(this);
        }

        private void btnFindSerial_Click_1(object sender, EventArgs e)
        {
            frmSearchSerial frmSrch = new frmSearchSerial()
            {
                Tag = "listeserial"
            };
            frmSrch.Show(this);
        }

        private void btnReportentryAndExitSerial_Click_1(object sender, EventArgs e)
        {
            mnuListeSerial.Show(this.btnReportentryAndExitSerial, new System.Drawing.Point(0, btnReportentryAndExitSerial.Height), ToolStripDropDownDirection.BelowRight);
        }

        private void btnReportExitSerial_Click_1(object sender, EventArgs e)
        {
            var frmrpt = new frmFilterSerialReport()
            {
                Tag = NoeGozareshe_Serial.KhorojeSerial.ToString()
            };
            frmrpt.lblTitr.Text = "لیست سریال های خارج شده";
            frmrpt.Show(this);
        }

        private void btnReportEntrySerial_Click_1(object sender, EventArgs e)
        {
            var frmrpt = new frmFilterSerialReport()
            {
                Tag = NoeGozareshe_Serial.VorodeSerial.ToString()
            };
            frmrpt.lblTitr.Text = "لیست ورود سریال";
            frmrpt.Show(this);
        }

        private void button13_Click(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// View and edit both enable and focus the document-number box so an existing document can
        /// be looked up; a new document leaves it untouched.
        /// </summary>
        private void mnuViewAndedit_Click(object sender, EventArgs e)
        {
            var frm = new frm_Transfer_Serial_Or_Product_InRepository()
            {
                Tag = Document_Type.View_Document.ToString()
            };
            frm.txtDocumentNumber.Enabled = true;
            frm.txtDocumentNumber.Focus();
            frm.Show();
        }

        private void mnuSaveTransferSerial_Click(object sender, EventArgs e)
        {
            var frm = new frm_Transfer_Serial_Or_Product_InRepository()
            {
                Tag = Document_Type.New_Document.ToString()
            };
            frm.Show();
        }

        private void mnuEditTransferSerial_Click(object sender, EventArgs e)
        {
            var frm = new frm_Transfer_Serial_Or_Product_InRepository()
            {
                Tag = Document_Type.Edit_Document.ToString()
            };
            frm.txtDocumentNumber.Enabled = true;
            frm.txtDocumentNumber.Focus();
            frm.Show();
        }

        /// <summary>
        /// The transfer report is produced entirely by clsRepository.Repository_Transfer_Report.
        /// </summary>
        private void mnuTransferReport_Click(object sender, EventArgs e)
        {
            clsRepository rep= new clsRepository();
            rep.Repository_Transfer_Report();
        }

        private void button15_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Compares a "serials on record" file set with a "newly counted" file set, both chosen
        /// through multi-select dialogs, and renders a report showing which set or sets each serial
        /// appears in.
        /// </summary>
        internal void btnMoghayerat_Click(object sender, EventArgs e)
        {
            DataTable dt1 = new DataTable();
            DataTable dt2 = new DataTable();

            dt1.Clear();
            dt1.Clear();
            dt2.Clear();
            OpenFileDialog op1 = new OpenFileDialog();
            op1.Multiselect = true;
            OpenFileDialog op2 = new OpenFileDialog();
            op2.Multiselect = true;
            string smsg = string.Empty;
            op1.Title = "فایل سریال موجود را انتخاب نمایید.";
            op1.Filter = "txt File|*.txt";
            op1.ShowDialog(this);
            // An empty FileName means the dialog was cancelled with nothing chosen, so the
            // comparison stops before the second dialog opens.
            if (op1.FileName == "")
            {
                return;
            }

            op2.Title = "فایل سریال شمارش جدید شده را انتخاب نمایید.";
            op2.Filter = "txt File|*.txt";
            op2.ShowDialog(this);
            if (op2.FileName == "")
            {
                return;
            }


            StringBuilder allFile1 = new StringBuilder();
            StringBuilder allFile2 = new StringBuilder();

            // Every selected file is read whole and uppercased before being appended, so later
            // matching ignores letter case between the two sets.
            foreach (string itm in op1.FileNames)
            {
                StreamReader sr1 = new StreamReader(itm);
                allFile1.Append(sr1.ReadToEnd().ToUpper());
            }
            foreach (string itm in op2.FileNames)
            {

                StreamReader sr2 = new StreamReader(itm);
                allFile2.Append(sr2.ReadToEnd().ToUpper());

            }

            dt1.BeginLoadData();
            dt2.BeginLoadData();


            // Splits on ')', ';', newline, comma, tab and carriage return. For example,
            // "AB1;AB2\r\nAB3" becomes "AB1", "AB2", "", "AB3", and the empty pieces are removed
            // next.
            var SerialCodeInProgram = allFile1.ToString().Split(new char[] { ')', ';', '\n', ',', '\t', '\r' })
                .Where(it => !it.Any(p => p.ToString() == "\r") || it.StartsWith(")"))
                .ToList();

            var SerialCodeInMoghayerat = allFile2.ToString().Split(new char[] { ')', ';', '\n', ',', '\t', '\r' })
               .Where(it => !it.Any(p => p.ToString() == "\r") || it.StartsWith(")"))
               .ToList();

            // Drops tokens that are empty or only whitespace. Kept tokens are not trimmed, so " X"
            // and "X" stay distinct serials.
            SerialCodeInProgram = SerialCodeInProgram.Where(dd => dd.ToString().Trim() != "").ToList();
            SerialCodeInMoghayerat = SerialCodeInMoghayerat.Where(dd => dd.ToString().Trim() != "").ToList();
            // Serials from the first set seed the result with ExitInRepository set; the second set
            // is merged into this same list below.
            List<clsMoghayerateSerial> lstBanksWithCode = SerialCodeInProgram.Select(result => new clsMoghayerateSerial { ExitInRepository = true, SerialNumber = result })
                    .Distinct().ToList();


            // Merge step: a serial absent from the list is added with only ExitInMoghayerat set,
            // and an existing one gets ExitInMoghayerat on its first match. For example, first
            // {A,B} and second {B,C} give A (first only), B (both) and C (second only).
            foreach (var item in SerialCodeInMoghayerat.Select(result => new clsMoghayerateSerial { ExitInMoghayerat = true, SerialNumber = result }).Distinct().ToList())
            {

                if (lstBanksWithCode.Where(w => w.SerialNumber == item.SerialNumber).FirstOrDefault() == null)
                {

                    lstBanksWithCode.Add(new clsMoghayerateSerial
                    {
                        SerialNumber = item.SerialNumber,
                        ExitInMoghayerat = true
                    });
                }
                else
                {
                    lstBanksWithCode.Where(w => w.SerialNumber == item.SerialNumber).FirstOrDefault().ExitInMoghayerat = true;
                }
            }



          


            // The layout is loaded from Reports\rpt_Reconciliation.mrt under the startup folder.
            // The merged list, sorted by serial, is registered as business object
            // "MoghayeratSerial", which the template is expected to bind to.
            StiReport rp = new StiReport();
            rp.ResetRenderedState();
            rp.Render(false);
            string path = Path.Combine(Application.StartupPath, "Reports", "rpt_Reconciliation.mrt");
            rp.Load(path);
            rp.RegBusinessObject("MoghayeratSerial", "MoghayeratSerial", lstBanksWithCode.OrderBy(od => od.SerialNumber).ToList());
            // Title and Description carry the same text, built from the first chosen file name of
            // each dialog without extension plus the current short date and time.
            Stimulsoft.Report.Dictionary.StiVariable Rp_Header_Title = new Stimulsoft.Report.Dictionary.StiVariable("Header", "Title", typeof(string), $"وضعیت مغایرت {Path.GetFileNameWithoutExtension(op1.FileName)} و {Path.GetFileNameWithoutExtension(op2.FileName)} تاریخ گزارش {DateTime.Now.ToShortDateString()}" +
                $" ساعت {DateTime.Now.ToShortTimeString()}", false);
            Stimulsoft.Report.Dictionary.StiVariable Rp_Header_Body = new Stimulsoft.Report.Dictionary.StiVariable("Header", "Description", typeof(string), $"وضعیت مغایرت {Path.GetFileNameWithoutExtension(op1.FileName)} و {Path.GetFileNameWithoutExtension(op2.FileName)} تاریخ گزارش {DateTime.Now.ToShortDateString()}" +
                $" ساعت {DateTime.Now.ToShortTimeString()}", false);
            rp.Dictionary.Variables.Add(Rp_Header_Title);
            rp.Dictionary.Variables.Add(Rp_Header_Body);
            rp.Show(this,true);
        }

        private void btnAppPath_Click(object sender, EventArgs e)
        {
            // Passing a folder path to Process.Start opens it through the shell.
            Process.Start(Application.StartupPath);
        }

        private void lblTechnicalSupport_Click(object sender, EventArgs e)
        {
            try
            {
                // Tries two browser executables by name in turn; only when both launches throw
                // does it fall back to clsPublic.OpenUrl.
                System.Diagnostics.Process.Start("firefox.exe", "https://vendor-support.example");
            }
            catch (Exception)
            {
                try
                {
                    System.Diagnostics.Process.Start("chrome.exe", "https://vendor-support.example");
                }
                catch (Exception)
                {
                    clsPublic.OpenUrl("https://vendor-support.example");
                }
            }
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {

        }

        private void panel8_Paint(object sender, PaintEventArgs e)
        {

        }

        private void button21_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Receive old national card. The second constructor argument is 2L on both old-card
        /// buttons and 1L on both smart-card buttons, while Serial_Type selects receive (Vorod) or
        /// deliver (Khoroj).
        /// </summary>
        private void btnDaryafteMadrakeGhadim_Click(object sender, EventArgs e)
        {
            var frm = new frmEntryNationalFromCenter(Serial_Type.Vorod, 2L);
            frm.lblTitr.Text = frm.Text = "دریافت کارت ملی قدیم";
            // The national-document forms receive the Document_Type name lowercased, unlike the
            // transfer forms above, which get it unchanged.
            frm.Tag = Document_Type.New_Document.ToString().ToLower();
            frm.Show();
        }

        private void btnTahvileMadrakKarteMeliHoshmand_Click(object sender, EventArgs e)
        {
            var frm = new frmEntryNationalFromCenter(Serial_Type.Khoroj, 1L);
            frm.lblTitr.Text = frm.Text = "تحویل کارت هوشمند ملی";
            frm.Tag = Document_Type.New_Document.ToString().ToLower();
            frm.Show();

        }

        /// <summary>
        /// Cancellation uses Serial_Type.EbtaleSerial and the constructor without the second
        /// argument.
        /// </summary>
        private void btnEbtaleMadrak_Click(object sender, EventArgs e)
        {
            var frm = new frmEntryNationalFromCenter(Serial_Type.EbtaleSerial);
            frm.lblTitr.Text = frm.Text = "ابطال مدرک";
            frm.Tag = Document_Type.New_Document.ToString().ToLower();
            frm.Show();
        }

        /// <summary>
        /// Cancelled-documents report, limited only by an end date like the existing-serials
        /// report.
        /// </summary>
        private void btnListeEbtaliha_Click(object sender, EventArgs e)
        {
            var frmrpt = new frmFilterSerialReport();
            frmrpt.Tag = NoeGozareshe_Serial.Ebtali.ToString();
           
            frmrpt.lblTitr.Text = "لیست مدارک ابطال شده";


            frmrpt.pnlFromDate.Visible = false;
            frmrpt.lblTodate.Text = "لیست مدارک ابطال شده تا تاریخ :";
            frmrpt.Show(this);
        }

        /// <summary>
        /// Opens the correction menu, whose three items below open the same national-document form
        /// in Edit_Document mode for receipt, delivery or cancellation.
        /// </summary>
        private void btnEslaeMadrakeDaryaftShodeh_Click(object sender, EventArgs e)
        {
            mnuPishkhanDocumentEdit.Show(this.btnEslaeMadrakeDaryaftShodeh, new System.Drawing.Point(0, btnEslaeMadrakeDaryaftShodeh.Height), ToolStripDropDownDirection.BelowRight); 
        }

        private void btnEslaheMadrakeTahvilShodeh_Click(object sender, EventArgs e)
        {
            
        }

        private void btnEslaheMadrakeEbtalShodeh_Click(object sender, EventArgs e)
        {
            
        }

        private void btnBastehayeBaz_Click(object sender, EventArgs e)
        {
            mnuBox.Show(this.btnBastehayeBaz, new System.Drawing.Point(0, btnBastehayeBaz.Height), ToolStripDropDownDirection.BelowRight);
        }

        /// <summary>
        /// Same existing-serials report as btnReportExistSerial_Click_1, with document wording in
        /// the titles.
        /// </summary>
        private void button13_Click_1(object sender, EventArgs e)
        {
            var frmrpt = new frmFilterSerialReport()
            {
                Tag = NoeGozareshe_Serial.SerialHayeMojod.ToString()
            };
            frmrpt.lblTitr.Text = "لیست مدارک موجود";

            frmrpt.pnlFromDate.Visible = false;
            frmrpt.lblTodate.Text = "لیست مدارک تا تاریخ :";
            frmrpt.Show(this);
        }

        /// <summary>
        /// Same search form and Tag as the serial search, retitled for document identifiers.
        /// </summary>
        private void btnFindDocument_Click(object sender, EventArgs e)
        {
            frmSearchSerial frmSrch = new frmSearchSerial()
            {
                Tag = "listeserial"
            };
            frmSrch.lblTitr.Text = "جستجوی شناسه";
            frmSrch.Show(this);
        }

        private void btnListOfExitDocument_Click(object sender, EventArgs e)
        {
            var frmrpt = new frmFilterSerialReport()
            {
                Tag = NoeGozareshe_Serial.KhorojeSerial.ToString()
            };
            frmrpt.lblTitr.Text = "گزارش مدارک  خارج شده";
            frmrpt.Show(this);
        }

        private void btnListOfEntryDocument_Click(object sender, EventArgs e)
        {
            var frmrpt = new frmFilterSerialReport()
            {
                Tag = NoeGozareshe_Serial.VorodeSerial.ToString()
            };
            frmrpt.lblTitr.Text = "گزارش مدارک وارد شده";
            frmrpt.Show(this);
        }

        private void دریافتشدهToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var frm = new frmEntryNationalFromCenter(Serial_Type.Vorod);
            frm.lblTitr.Text = frm.Text = "اصلاح دریافت مدرک";
            frm.Tag = Document_Type.Edit_Document.ToString().ToLower();
            frm.Show();
        }

        private void تحویلشدهToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var frm = new frmEntryNationalFromCenter(Serial_Type.Khoroj);
            frm.lblTitr.Text = frm.Text = "اصلاح تحویل مدرک";
            frm.Tag = Document_Type.Edit_Document.ToString().ToLower();
            frm.Show();
        }

        private void ابطالشدهToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var frm = new frmEntryNationalFromCenter(Serial_Type.EbtaleSerial);
            frm.lblTitr.Text = frm.Text = "اصلاح ابطال مدرک";
            frm.Tag = Document_Type.Edit_Document.ToString().ToLower();
            frm.Show();
        }

        private void btnToolsPishkhan_Click(object sender, EventArgs e)
        {
            frm_Tools_Panel frm = new frm_Tools_Panel();
            frm.Show(this);
        }

        /// <summary>
        /// Empties pnlMain before showing the definition panel as an owned form.
        /// </summary>
        private void btnDenifationPishkhan_Click(object sender, EventArgs e)
        {
            pnlMain.Controls.Clear();
            frm_Difinition_Panel frm = new frm_Difinition_Panel();
            frm.Show(this);
        }

        private void btnExitPishkhan_Click(object sender, EventArgs e)
        {
            this.Close();
            
        }

        private void button15_Click_1(object sender, EventArgs e)
        {
            
        }



        private void label4_Click(object sender, EventArgs e)
        {
           
        }

        private void label2_Click(object sender, EventArgs e)
        {
            
        }

        private void button15_Click_2(object sender, EventArgs e)
        {
        }

        private void splitContainer1_Panel1_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// The using block disposes the modal license form once it closes.
        /// </summary>
        private void lblSerial_Click(object sender, EventArgs e)
        {
            using (var frm = new frmAboutLicense())
            {
                frm.ShowDialog(this);
            }
        }

        private void btnDeliveryOfOldNational_Click(object sender, EventArgs e)
        {
            var frm = new frmEntryNationalFromCenter(Serial_Type.Khoroj, 2L);
            frm.lblTitr.Text = frm.Text = "تحویل کارت ملی قدیم";
            frm.Tag = Document_Type.New_Document.ToString().ToLower();
            frm.Show();
        }

        private void btnDaryafteMadrakKarteHoshmandeMeli_Click(object sender, EventArgs e)
        {
            var frm = new frmEntryNationalFromCenter(Serial_Type.Vorod, 1L); 
            frm.lblTitr.Text = frm.Text = "دریافت کارت هوشمند ملی";
            frm.Tag = Document_Type.New_Document.ToString().ToLower();
            frm.Show();
        }

        /// <summary>
        /// The result label's text is chosen up front: a prompt for empty input, otherwise "nothing
        /// found". It only becomes visible once the search leaves the grid empty.
        /// </summary>
        private void lblSearch_Click(object sender, EventArgs e)
        {
            if(string.IsNullOrEmpty( txtCustomerSearch.Text))
            {
                lblSearchResult.Text = "عبارتی جهت جستجو وارد نشده است.";
            }
            else
            {
                lblSearchResult.Text = "موردی پیدا نشد.";
            }
            // Column setup runs on every search: the box-code column is hidden and the other three
            // get headers and field bindings matching the customer properties.
            grdCustomerTel.Columns["clmBoxCode"].IsVisible = false;
            grdCustomerTel.Columns["clmCustomerName"].HeaderText = "نام";
            grdCustomerTel.Columns["clmCustomerTel"].HeaderText = "شماره";
            grdCustomerTel.Columns["clmCustomerAddress"].HeaderText = "آدرس";
            grdCustomerTel.Columns["clmCustomerName"].FieldName = "CustomerName";
            grdCustomerTel.Columns["clmCustomerTel"].FieldName = "CustomerTel";
            grdCustomerTel.Columns["clmCustomerAddress"].FieldName = "CustomerAddress";
            var searchWords = clsSearchWords.Split(txtCustomerSearch.Text);

            // Only customers with CustomerTypeCode 1 are searched. A customer matches when
            // MatchesAll succeeds against the split search words for the telephone, the code as
            // text, or the name.
            grdCustomerTel.DataSource = tblCustomerInstance.Where(wh => wh.CustomerTypeCode == 1)
                .Where(wh => clsSearchWords.MatchesAll(wh.CustomerTel, searchWords) ||
                clsSearchWords.MatchesAll(wh.CustomerCod.ToString(), searchWords) ||
                clsSearchWords.MatchesAll(wh.CustomerName, searchWords)).ToList();

            // Shows the "not found" or "empty" message only when the bound grid has no rows.
            lblSearchResult.Visible = grdCustomerTel.Rows.Count() > 0 ? false : true;
        }

        private void grdCustomerTel_Click(object sender, EventArgs e)
        {

        }

        private void panel13_Paint(object sender, PaintEventArgs e)
        {

        }
    }
}
