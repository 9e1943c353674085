/*
 * Part of the main window: it wires menu and toolbar buttons to the invoice, payment, cheque,
 * backup, accounting and report forms, and runs the side-panel tools. Invoice forms get a document
 * type and a mode string in Tag, and most buttons simply forward to the matching menu handler. The
 * tools tab holds a customer phone book refreshed by data-change events, and a per-user rich-text
 * note kept both in a file and in the notes table and printed page by page through one shared
 * reader. It also holds a support chat whose fetch and send run on BackgroundWorkers against a
 * remote web service. A timer rotates wallpaper images loaded into memory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using static ObvaVo.Windows.Enumaration;
using Telerik.WinControls.Data;
using BellaVan.Classes;
using BellaVan.Core;
using BellaVan.Forms_Report;
using BellaVan.TouchPos;
using Norrora.Forms;

namespace BellaVan
{
    public partial class frmMain2 : frmJaltelin
    {
        /// <summary>
        /// Holds the read position in the note text across successive PrintPage calls, so each page
        /// continues where the last stopped; it is reset to null once the last page is printed.
        /// </summary>
        private StringReader printReader;

        #region Menu

        #region InvoiceShow

        private void mnuViewInvoiceBuy_Click(object sender, EventArgs e)
        {
            // The invoice type picks the document kind, and Tag carries the mode as a string (view
            // here, save in the issuing handlers below) for frmInvoice to read.
            var frm = new frmInvoice(Invoice_And_PayReceipt_Type.Buy) { lblTitr = { Text = @"مـشـاهـده فـاکـتـور خـریـد " }, Tag = Document_Type.View_Mode.ToString() };
            frm.Show();
        }

        private void mnuViewReturnInvoiceBuy_Click(object sender, EventArgs e)
        {
            var frm = new frmInvoice(Invoice_And_PayReceipt_Type.BuyReturn) { lblTitr = { Text = @"مـشـاهـده فـاکـتـور بـرگـشـت از خـریـد " }, Tag = Document_Type.View_Mode.ToString() };
            frm.Show();
        }

        private void mnuViewReturnInvoiceSales_Click(object sender, EventArgs e)
        {
            var frm = new frmInvoice(Invoice_And_PayReceipt_Type.SellReturn) { lblTitr = { Text = @"مـشـاهـده فـاکـتـور بـرگـشـت از فـروش" }, Tag = Document_Type.View_Mode.ToString() };
            frm.Show();
        }

        private void btnViewBuy_Click(object sender, EventArgs e)
        {
            // Button handlers like this one only forward to the menu handler with null EventArgs,
            // so the menu handler is the single place where the form is configured.
            mnuViewInvoiceBuy_Click(sender, null);
        }

        #endregion

        private void btnViewPreInvoice_Click(object sender, EventArgs e)
        {
            mnuViewPreInvoice_Click(sender, null);
        }

        private void btnReturnSell_Click(object sender, EventArgs e)
        {
            mnuViewReturnInvoiceSales_Click(sender, null);
        }

        private void btnReturnBuy_Click(object sender, EventArgs e)
        {
            mnuViewReturnInvoiceBuy_Click(sender, null);
        }

        private void btnEditSell_Click(object sender, EventArgs e)
        {
            mnuEditInvoiceSales_Click(sender, null);
        }

        private void btnEditBuy_Click(object sender, EventArgs e)
        {
            mnuEditInvoiceBuy_Click(sender, null);
        }

        private void btnEditPreInvoice_Click(object sender, EventArgs e)
        {
            mnuEditPreInvoice_Click(sender, null);
        }

        private void btnEditReturnSell_Click(object sender, EventArgs e)
        {
            mnuEditReturnInvoiceSales_Click(sender, null);
        }

        private void btnEditReturnBuy_Click(object sender, EventArgs e)
        {
            mnuEditReturnInvoiceBuy_Click(sender, null);
        }

        private void btnSaveReceipt_Click(object sender, EventArgs e)
        {
            // Receipt and payment forms take the mode twice, as Tag and as DraftCostType, both set
            // to save mode.
            var frm = new frmPayReceipt(EnumarationAccount.AccountNoeSanad.Daryaft) { lblTitrJaltelin = { Text = @"ثبت سند دریافت" }, Tag = EnumarationAccount.Document_Type.Save_Mode, DraftCostType = EnumarationAccount.Document_Type.Save_Mode };
            frm.Show();
        }

        private void btnBankDefinition_Click(object sender, EventArgs e)
        {
        }

        private void btnSalesManReport_Click(object sender, EventArgs e)
        {
        }

        private void btnCheck_Click(object sender, EventArgs e)
        {
        }

        private void btnOtherFactor_Click(object sender, EventArgs e)
        {
            // The offset (0, button height) is in the button's own coordinates, so the drop-down
            // opens just under its lower-left corner.
            mnuOtherFactor.Show(btnOtherFactor, new Point(0, btnOtherFactor.Height), ToolStripDropDownDirection.BelowRight);
        }

        private void btnSaveBuy_Click(object sender, EventArgs e)
        {
            var frm = new frmInvoice(Invoice_And_PayReceipt_Type.Buy) { lblTitr = { Text = @"صدور فاکتور خـــــرید" }, Tag = Document_Type.Save_Mode.ToString() };
            frm.Show();
        }

        private void btnSavePay_Click(object sender, EventArgs e)
        {
            var frm = new frmPayReceipt(EnumarationAccount.AccountNoeSanad.Pardakht) { lblTitrJaltelin = { Text = @"ثبت سند پرداخت" }, Tag = EnumarationAccount.Document_Type.Save_Mode, DraftCostType = EnumarationAccount.Document_Type.Save_Mode };
            frm.Show();
        }

        private void btnMenuReturnSell_Click(object sender, EventArgs e)
        {
            var frm = new frmInvoice(Invoice_And_PayReceipt_Type.SellReturn) { lblTitr = { Text = @"صدور فـاکـتـور برگشت از فروش" }, Tag = Document_Type.Save_Mode.ToString() };
            frm.Show();
        }

        private void btnMenuReturnBuy_Click(object sender, EventArgs e)
        {
            var frm = new frmInvoice(Invoice_And_PayReceipt_Type.BuyReturn) { lblTitr = { Text = @"صدور فـاکـتـور برگشت از خرید" }, Tag = Document_Type.Save_Mode.ToString() };
            frm.Show();
        }

        private void mnuPreInvoice_Click(object sender, EventArgs e)
        {
            var frm = new frmInvoice(Invoice_And_PayReceipt_Type.PreInvoice) { lblTitr = { Text = @"صدور پـیــش فـاکـتـور " }, Tag = Document_Type.Save_Mode.ToString() };
            frm.Show();
        }

        private void btnBuyeAmani_Click(object sender, EventArgs e)
        {
            var frm = new frmInvoice(Invoice_And_PayReceipt_Type.BuyAmani) { lblTitr = { Text = @"صدور فـاکـتـور خــریــد امـانـی" }, Tag = Document_Type.Save_Mode.ToString() };
            frm.Show();
        }

        private void mnuSalesAmani_Click(object sender, EventArgs e)
        {
            var frm = new frmInvoice(Invoice_And_PayReceipt_Type.SellAmani) { lblTitr = { Text = @"صدور فـاکـتـور فـــروش امـانـی" }, Tag = Document_Type.Save_Mode.ToString() };
            frm.Show();
        }

        private void mnuPreInvoiceList_Click(object sender, EventArgs e)
        {
            var frm = new frmPreInvoiceList();
            frm.Show();
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            var frm = new Frm_Panel.frm_Panel_View_Or_Edit { Tag = Document_Type.Edit_Mode.ToString(), LblTitr = { Text = @"اصلاح سند" }, Text = @"اصلاح سند" };
            // Passing this as owner keeps the panel above the main window.
            frm.Show((IWin32Window)this);
        }

        private void btnSerialManegment_Click(object sender, EventArgs e)
        {
            var frm = new frm_Serial_ManageMent_Panel();
            frm.Show((IWin32Window)this);
        }

        private void lblShop_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            clsPublic.OpenUrl("https://vendor-shop.example");
        }
        #endregion

        private void btnBank_Click(object sender, EventArgs e)
        {
            mnuBank.Show(btnBank, new Point(0, btnBank.Height), ToolStripDropDownDirection.BelowRight);
        }

        private void btnChek_Click(object sender, EventArgs e)
        {
            mnuCheck.Show(btnChek, new Point(0, btnChek.Height), ToolStripDropDownDirection.BelowRight);
        }

        private void btnMenuAccounting_Click(object sender, EventArgs e)
        {
            var frm = new frmAccounting();
            frm.ShowDialog();
        }

        private void btnMenuBackUp_Click(object sender, EventArgs e)
        {
            var frm = new frmRestoreBackUp { Tag = "backup" };
            frm.ShowDialog((IWin32Window)this);
        }

        #region Check

        private void mnuGozashtaneChekBeHesab_Click(object sender, EventArgs e)
        {
            // Forms shown with ShowDialog are not disposed on close, so the using declaration
            // disposes each one after the dialog returns.
            using var frm = new frmCheckDeposit();
            frm.ShowDialog((IWin32Window)this);
        }

        private void mnuSabteChekeBargashti_Click(object sender, EventArgs e)
        {
            using var frm = new frmCheckDeposit(frmCheckDeposit.Mode.Bounce);
            frm.ShowDialog((IWin32Window)this);
        }

        private void mnuVosoleCheckeMoshtari_Click(object sender, EventArgs e)
        {
            using var frm = new frmCheckDeposit(frmCheckDeposit.Mode.Collect);
            frm.ShowDialog((IWin32Window)this);
        }

        private void mnuMoshahedeMoshakhasateChek_Click(object sender, EventArgs e)
        {
            using var frm = new frmSabteCheckeBargashti();
            frm.Tag = "view";
            frm.ShowDialog((IWin32Window)this);
        }

        #endregion

        #region Report

        private void mnuGozaresheAsnad_Click(object sender, EventArgs e)
        {
            CheckReports.Run(this);
        }

        #endregion

        #region PicMain


        private void imgTimer_Tick(object sender, EventArgs e)
        {
            // With no wallpapers listed, the timer does nothing.
            if (wallpaperFiles.Count == 0)
            {
                return;
            }

            // When the counter has run past the list, this tick only rewinds to the first file;
            // the next tick shows it, so the images cycle endlessly.
            if (intImageCounter >= wallpaperFiles.Count)
            {
                intImageCounter = 0;
                return;
            }

            var newImage = LoadImageWithoutLock(wallpaperFiles[intImageCounter]);
            // The counter advances even if loading fails, so an unreadable file is skipped rather
            // than retried every tick.
            intImageCounter++;

            if (newImage == null)
            {
                return;
            }

            var oldImage = currentWallpaper;
            // The new image is shown before the old one is disposed, so the picture box never
            // holds a disposed image.
            picMain.BackgroundImage = currentWallpaper = newImage;

            oldImage?.Dispose();
        }

        /// <summary>
        /// Image.FromStream needs its stream open for the life of the image, so the bytes are read
        /// into memory and copied into an independent Bitmap; the file and stream can then be
        /// closed. Any failure yields null, which the timer treats as skip.
        /// </summary>
        private static Image LoadImageWithoutLock(string path)
        {
            try
            {
                using var ms = new MemoryStream(File.ReadAllBytes(path));
                using var img = Image.FromStream(ms);
                return new Bitmap(img);
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region About Team

        private void lblNews_LinkClicked(object sender, EventArgs e)
        {
            clsPublic.OpenUrl("https://vendor-shop.example");
        }


        private void label3_Click(object sender, EventArgs e)
        {
            if (new frmOnlineChat().ShowDialog((IWin32Window)this) == DialogResult.OK)
            {
                return;
            }
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            var frm = new frm_PayReceipt_New { _noesanad = EnumarationAccount.AccountNoeSanad.Daryaft };
            frm.Show();
        }

        private void mnuOneSaleMultiBuye_Click(object sender, EventArgs e)
        {
            var frm = new frmSalesAgency();
            frm.ShowDialog();
        }

        private void button8_Click(object sender, EventArgs e)
        {
            var frm = new frmAccountNames();
            frm.ShowDialog();
        }

        private void button10_Click(object sender, EventArgs e)
        {
            frmTouchPos.ShowOrActivate(PosMode.New);
        }

        private void lblNewsDetails_Click(object sender, EventArgs e)
        {
        }

        private void lblDateOfGaranty_Paint(object sender, PaintEventArgs e)
        {
        }

        #endregion

        private void btnGoContact_Click(object sender, EventArgs e)
        {
            splitContainer1.Panel1Collapsed = true;
            splitContainer1.Panel2Collapsed = false;
            txtContactTitleName.Focus();
            // Setting ActiveControl as well as calling Focus makes the title box the focused
            // control even if the panel was only just uncollapsed.
            ActiveControl = txtContactTitleName;
            // The conversation so far is fetched in the background.
            if (!backChekChat.IsBusy)
                backChekChat.RunWorkerAsync();
        }

        private void optNoMessage_CheckedChanged(object sender, EventArgs e)
        {
            // Department id 0 is used when no department option is chosen; the chat fetch and send
            // both pass this value.
            intDepartmanID = 0;
        }

        private void optsoSupportftware_CheckedChanged(object sender, EventArgs e)
        {
            var opt = (ObvaVo.Windows.Forms.RadioButton)sender;
            // The option's Tag must hold a number from 0 to 255, otherwise byte.Parse throws.
            intDepartmanID = byte.Parse(opt.Tag.ToString());
            lblContactUsTitle.Text = @"ارتباط با بخش " + opt.Text;
        }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            splitContainer1.Panel1Collapsed = false;
            splitContainer1.Panel2Collapsed = true;
        }

        /// <summary>
        /// Caches every customer sorted by name; telBookLoaded records that the cache exists so
        /// change events only reload it after a first load.
        /// </summary>
        private void LoadTelBookCustomers()
        {
            tblCustomerInstance = Db.Read(db => db.TblCustomers.ToList())
                .OrderBy(od => od.CustomerName).ToList();

            telBookLoaded = true;
        }

        private void SubscribeToDataChanges()
        {
            // Runs whenever customer data changes: the cache is reloaded only if it was loaded
            // before, and the grid only if it was shown and its tab is selected, for program types
            // other than 3 and 4.
            AppEvents.Subscribe(this, e =>
            {
                if (telBookLoaded) LoadTelBookCustomers();
                if (customerListShown && tabTools.SelectedTab == tabTelBook &&
                    Program.int_Program_Type != 3 && Program.int_Program_Type != 4)
                    CustomerList();
            }, typeof(TblCustomer));
        }

        private void txtCustomerSearch_TextChanged(object sender, EventArgs e)
        {
            // Program types 3 and 4 do not use the phone-book grid.
            if (Program.int_Program_Type == 3 || Program.int_Program_Type == 4)
                return;

            // Old filters are cleared first so each keystroke filters from the full list, not from
            // the previous result.
            grdCustomerTel.FilterDescriptors.Clear();

            if (string.IsNullOrEmpty(txtCustomerSearch.Text))
            {
                // An empty search turns filtering off and reloads the whole list.
                grdCustomerTel.EnableFiltering = false;
                CustomerList();
                return;
            }

            clsSearchWords.Apply(grdCustomerTel, txtCustomerSearch.Text,
                "clmCustomerName", "clmCustomerCod", "clmMob");
        }

        private void tabControl2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabTools.SelectedTab == tabTelBook)
            {
                CustomerList();
                return;
            }

            if (tabTools.SelectedTab == tabNews)
            {
                rad_News_Prog.StartWaiting();
                rad_News_Prog.Visible = true;
                return;
            }

            if (tabTools.SelectedTab != tabNote)
                return;

            // The note file name includes the user id, so each user sees their own note, e.g. user
            // 5 reads Note_5.nt in the program folder.
            if (File.Exists(Application.StartupPath + "\\Note_" + clsPublic.shortUserID.ToString() + ".nt"))
                richNote.Text = File.ReadAllText(Application.StartupPath + "\\Note_" + clsPublic.shortUserID.ToString() + ".nt");

            // The freshly loaded text counts as unchanged, so UpdateNoteState starts from a clean
            // state.
            richNote.Modified = false;
            UpdateNoteState();
        }

        private void CustomerList()
        {
            var dt = Db.Read(db => db.CustomerList());
            grdCustomerTel.DataSource = dt;
            // Marks the grid as filled, which lets later customer change events refresh it.
            customerListShown = true;
        }


        #region Note


        private void btnSaveNote_Click(object sender, EventArgs e)
        {
            // The file copy is written before the database insert and stays written even if the
            // insert fails.
            File.WriteAllText(Application.StartupPath + "\\Note_" + clsPublic.shortUserID.ToString() + ".nt", richNote.Text);

            // Each save inserts a new note row rather than updating one; if Db.Save reports
            // failure the method returns and the note is not marked saved.
            if (!Db.Save(() =>
                {
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblNotes.InsertOnSubmit(
                        new TblNote
                        {
                            NoteDateChange = DateTime.Now,
                            NoteText = richNote.Text,
                            UserID = clsPublic.shortUserID,
                            StoreID = clsPublic.StoreId
                        });
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }))
                return;

            MarkNoteSaved();
        }

        private void toolppview_Click(object sender, EventArgs e)
        {
            // Code to view print preview.
            PrintPreviewDialog preview = new PrintPreviewDialog();
            preview.Document = printDocument1;

            if (preview.ShowDialog() == DialogResult.OK)
            {
                StringReader reader = new StringReader(richNote.Text);
                StringReader reader2 = new StringReader(richNote.Text);
                // Printing starts a series of PrintPage events, which read the text through
                // printReader.
                printDocument1.Print();
            }
        }

        private void toolprint_Click(object sender, EventArgs e)
        {
            // Code for print.
            PrintDialog PD = new PrintDialog();
            PD.Document = printDocument1;
            if (PD.ShowDialog() == DialogResult.OK)
            {
                StringReader reader = new StringReader(richNote.Text);
                StringReader reader2 = new StringReader(richNote.Text);
                printDocument1.Print();
            }

        }


        #region alignment

        private void pLA_Click(object sender, EventArgs e)
        {
            richNote.SelectionAlignment = HorizontalAlignment.Left;
        }

        private void toolCA_Click(object sender, EventArgs e)
        {
            richNote.SelectionAlignment = HorizontalAlignment.Center;

        }

        private void toolRA_Click(object sender, EventArgs e)
        {
            richNote.SelectionAlignment = HorizontalAlignment.Right;

        }

        #endregion

        #region find


        private void btnfind_Click(object sender, EventArgs e)
        {
            if (richNote.Text == "")
            {
                AppMessageBox.Show("شما اصلا نوشته ای ندارید که بخواهید ان را جستجو کنید", "خطا");
            }
            else
            {
                toolfind_Click(sender, null);
            }
        }


        #endregion

        #region Colour


        private void toolfontcolot_Click(object sender, EventArgs e)
        {
            if (cd.ShowDialog() == DialogResult.OK)
            {
                richNote.SelectionColor = cd.Color;

            }

        }

        private void toolbackcolor_Click(object sender, EventArgs e)
        {
            if (cd.ShowDialog() == DialogResult.OK)
            {
                richNote.SelectionBackColor = cd.Color;

            }

        }

        #endregion

        #region Style

        private void toolbold_Click(object sender, EventArgs e)
        {
            // SelectionFont is null when the selection mixes fonts, and then nothing changes.
            if (richNote.SelectionFont != null)
            {
                var currentFont = richNote.SelectionFont;
                FontStyle newFontStyle;
                if (richNote.SelectionFont.Bold)
                {
                    newFontStyle = FontStyle.Regular;
                }
                else
                {
                    newFontStyle = FontStyle.Bold;
                }
                // The new font carries only the toggled style, so underline or italic already on
                // the selection is not kept; turning bold off leaves it regular.
                richNote.SelectionFont = new Font(
                   currentFont.FontFamily,
                   currentFont.Size,
                  newFontStyle);

            }
        }

        private void toolunderline_Click(object sender, EventArgs e)
        {
            if (richNote.SelectionFont != null)
            {
                var currentFont = richNote.SelectionFont;
                FontStyle newFontStyle;
                if (richNote.SelectionFont.Underline)
                {
                    newFontStyle = FontStyle.Regular;
                }
                else
                {
                    newFontStyle = FontStyle.Underline;
                }
                richNote.SelectionFont = new Font(
                   currentFont.FontFamily,
                   currentFont.Size,
                  newFontStyle);

            }
        }

        private void toolitalic_Click(object sender, EventArgs e)
        {
            if (richNote.SelectionFont != null)
            {
                var currentFont = richNote.SelectionFont;
                FontStyle newFontStyle;
                if (richNote.SelectionFont.Italic)
                {
                    newFontStyle = FontStyle.Regular;
                }
                else
                {
                    newFontStyle = FontStyle.Italic;
                }
                richNote.SelectionFont = new Font(
                   currentFont.FontFamily,
                   currentFont.Size,
                  newFontStyle);

            }
        }

        #endregion

        private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // The reader is created only on the first page of a print job and reused for later
            // pages.
            if (printReader == null)
                printReader = new StringReader(richNote.Text);
            StringReader reader = printReader;
            float LinesPerPage = 0;
            float YPosition = 0;
            int Count = 0;
            float LeftMargin = e.MarginBounds.Left;
            float TopMargin = e.MarginBounds.Top;
            string Line = null;
            Font PrintFont = this.richNote.Font;
            SolidBrush PrintBrush = new SolidBrush(Color.Black);

            // Calculate the number of lines per page.
            LinesPerPage = e.MarginBounds.Height / PrintFont.GetHeight(e.Graphics);

            // Print each line of the file.
            while (Count < LinesPerPage &&
               ((Line = reader.ReadLine()) != null))
            {
                // Each line is drawn one line height below the previous one, starting at the top
                // margin.
                YPosition = TopMargin + (Count *
                   PrintFont.GetHeight(e.Graphics));
                e.Graphics.DrawString(Line, PrintFont, PrintBrush,
                   LeftMargin, YPosition, new StringFormat());
                Count++;
            }

            // A non-null Line means the loop stopped at the page limit rather than at the end of
            // the text, so another page is requested.
            if (Line != null)
                e.HasMorePages = true;
            else
                e.HasMorePages = false;
            PrintBrush.Dispose();

            if (!e.HasMorePages)
            {
                // Disposing and clearing the reader at the end lets the next print job start again
                // from the first line.
                printReader.Dispose();
                printReader = null;
            }
        }


        #region Edit

        private void toolundo_Click(object sender, EventArgs e)
        {
            richNote.Undo();
        }

        #endregion

        private void toolfind_Click(object sender, EventArgs e)
        {
            // Marks matches of the search box text in the note in blue-violet.
            clsPublic.HighlightText(richNote, txtfind.Text, Color.BlueViolet);
        }
        #region Font


        private void comfont_SelectedValueChanged(object sender, EventArgs e)
        {

        }

        private void comfont_TextChanged(object sender, EventArgs e)
        {

        }
        #region Zoom

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 maps to zoom 1 (normal size), index 1 to 2, and so on.
            richNote.ZoomFactor = comboBox1.SelectedIndex + 1;
        }
        #endregion
        private void comsize_SelectedIndexChanged(object sender, EventArgs e)
        {


        }

        #endregion
        private void btnFontName_Click(object sender, EventArgs e)
        {
            if (fd.ShowDialog() == DialogResult.OK)
            {
                // Unlike the style toggles, this replaces the selection's font family, size and
                // style together.
                richNote.SelectionFont = fd.Font;
            }
        }
        #endregion

        private void backChekChat_DoWork(object sender, DoWorkEventArgs e)
        {
            // This is a process-wide setting: later web-service requests stop sending the Expect:
            // 100-continue header.
            ServicePointManager.Expect100Continue = false;
            try
            {
                using (WebClient client = new WebClient())
                {
                    // The chat request runs only after a plain request to a public web address
                    // succeeds; any failure lands in the empty catch and leaves Result null.
                    using (client.OpenRead("http://www.bing.com/"))
                    {
                        var _dc = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString);
                        var x = new NorroraServerSide.ws_tpir();

                        System.Threading.Thread.Sleep(500);

                        // Fetches the chat for the chosen department over the last seven days,
                        // measured by the server's clock, which is read twice; a null server time
                        // throws and is swallowed below.
                        e.Result = x.Get_Message_Chat(clsPublic.Get_ServerName(), clsPrinterProperty.PrinterIndexMain ?? "-1", x.Get_DateTime(clsPublic.Get_ServerName()).Value.AddDays(-7),
                            x.Get_DateTime(clsPublic.Get_ServerName()).Value, 0, intDepartmanID, "", -1, "").ToList();
                    }

                }
            }
            catch (Exception)
            {
            }

        }

        private void label1_Click(object sender, EventArgs e)
        {
            var text = new clsSqlManagment();
            List<string> list = new List<string>();
            // "." names the local machine's SQL Server in connection syntax.
            list.Add(@".");
            text.StartSqlBrowserService(list);
        }

        private void backChekChat_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var lst = (List<NorroraServerSide.TblChat>)e.Result;
            // The chat box is redrawn only when the message count differs from the last draw, so
            // polling with no new messages leaves the text and scroll position alone.
            if (lst != null && int_chat_row != lst.Count())
            {
                int_chat_row = lst.Count();

                rich_AllChat.Clear();
                // Messages are shown in ChatID order; type 1 gets the green label used for the
                // user's own messages, any other type the blue label.
                foreach (var chat in lst.OrderBy(ch => ch.ChatID))
                {
                    if (chat.ChatType == 1)
                    {
                        rich_AllChat.SelectionColor = Color.Green;
                        rich_AllChat.AppendText("شما : \n");
                        rich_AllChat.SelectionColor = Color.Black;
                        rich_AllChat.AppendText(chat.ChatContent + "\n");
                    }
                    else
                    {
                        rich_AllChat.SelectionColor = Color.Blue;
                        rich_AllChat.AppendText("مدیر بخش : \n");
                        rich_AllChat.SelectionColor = Color.Black;
                        rich_AllChat.AppendText(chat.ChatContent + "\n");
                    }
                }
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(rich_Message_Content.Text))
            {
                AppMessageBox.Show("درخواستی جهت ارسال وارد نشده.", "متن پیام وارد نشده است", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                rich_Message_Content.Focus();
                return;
            }

            radSendMessage_Prog.StartWaiting();
            radSendMessage_Prog.Visible = true;
            // Disabling the button prevents a second RunWorkerAsync while the worker is busy; the
            // completion handler re-enables it.
            btnSend.Enabled = false;
            bak_Send_Message.RunWorkerAsync(rich_Message_Content.Text);
        }

        private void bak_Send_Message_DoWork(object sender, DoWorkEventArgs e)
        {
            ServicePointManager.Expect100Continue = false;
            using (WebClient client = new WebClient())
            {
                try
                {
                    using (client.OpenRead("http://www.bing.com/"))
                    {
                        var strRequest = (string)e.Argument;

                        var _dc = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString);
                        var x = new NorroraServerSide.ws_tpir();
                        // One server time stamps the message and is also prefixed to its text.
                        var dateTime = x.Get_DateTime(clsPublic.Get_ServerName()).Value;

                        System.Threading.Thread.Sleep(300);
                        var status = x.Send_Message_Chat(clsPublic.Get_ServerName() + "û_Set_Chat", clsPrinterProperty.PrinterIndexMain ?? "-1", dateTime, 1, intDepartmanID, "", 0, dateTime + " " + strRequest);

                        // The service's status number is the result; zero or a missing value
                        // counts as failure in the completion handler.
                        e.Result = status; //پیام ارسال شده با موفقیت
                    }

                }
                catch (Exception ex)
                {
                    // On failure Result stays null, so the completion handler also reports failure
                    // in the chat box.
                    AppMessageBox.Show("پیام ارسال نشد. \n علت : \n" + ex.Message + "\nپراکسی را چک نمایید.", "خطا در ارسال پیام.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
            }
        }

        private void bak_Send_Message_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // A null result from a failed send casts to null and is reported as not sent; any
                // other cast problem falls into the catch below.
                var intResult = (long?)e.Result;
                if (intResult == null || intResult.Value == 0)
                {
                    rich_AllChat.SelectionColor = Color.Red;
                    rich_AllChat.AppendText("پیام ارسال نشد ");
                }
                else
                {
                    rich_Message_Content.Text = "";
                    rich_Message_Content.Focus();
                }
            }
            catch (Exception ex)
            {
                rich_AllChat.SelectionColor = Color.Red;
                rich_AllChat.AppendText(ex.Message);
            }

            // Runs on every path, so the send button is always usable again after an attempt.
            btnSend.Enabled = true;
            radSendMessage_Prog.Visible = false;
        }

        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        private void back_News_DoWork(object sender, DoWorkEventArgs e)
        {
            ServicePointManager.Expect100Continue = false;
            try
            {
                using (WebClient client = new WebClient())
                {
                    using (client.OpenRead("http://www.bing.com/"))
                    {
                        var x = new NorroraServerSide.ws_tpir();

                        System.Threading.Thread.Sleep(500);

                        // Any failure is swallowed, leaving Result null for whoever handles
                        // completion.
                        e.Result = (x.Get_News(clsPublic.Get_ServerName(), clsPrinterProperty.PrinterIndexMain ?? "-1")).ToList();
                    }

                }
            }
            catch (Exception)
            {
            }
        }
    }
}
