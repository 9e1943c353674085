/*
 * Builds the main menu window from a header strip and five fixed 345-pixel-wide panels of large
 * buttons, each button wired to a click handler in the other part of this class. Inside each panel
 * the buttons dock against each other, so the order of the Controls.Add calls decides the
 * stacking. The control added last takes the outermost docked slot, which is why each heading
 * label is added after its buttons and still ends up on top. All controls share one colour, font
 * and focus scheme.
 */
using System.Windows.Forms;
using BellaVan.Properties;

namespace BellaVan
{
    partial class frmMain1
    {
        /// <summary>
        /// Owns contextMenuStrip1, button1 and panelHeaderFooterBody1, because they are constructed
        /// with it, and it is released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;

        public ObvaVo.Windows.Forms.Label lblTitr;

        private System.Windows.Forms.Panel panel1;

        private ObvaVo.Button_Win8 btnTransferSerial;

        private ObvaVo.Button_Win8 btnEntrySerial;

        private ObvaVo.Button_Win8 btnExitSerial;

        private ObvaVo.Windows.Forms.Label label1;

        private System.Windows.Forms.Panel pnlTaarif;

        private ObvaVo.Button_Win8 btnRepository;

        private ObvaVo.Button_Win8 btnCustomer;

        private ObvaVo.Button_Win8 btnProduct;

        private ObvaVo.Windows.Forms.Label label2;

        private System.Windows.Forms.Panel pnlReport;

        private ObvaVo.Button_Win8 btnReportEntrySerial;

        private ObvaVo.Button_Win8 btnReportentryAndExitSerial;

        private ObvaVo.Button_Win8 btnReportExistSerial;

        private ObvaVo.Windows.Forms.Label label3;

        private System.Windows.Forms.Panel pnlTools;

        private ObvaVo.Button_Win8 btnContactUs;

        private ObvaVo.Button_Win8 btnLearning;

        private ObvaVo.Windows.Forms.Label label4;

        private System.Windows.Forms.Panel pnlEmkanat;

        private ObvaVo.Button_Win8 btnRasGirieChek;

        private ObvaVo.Windows.Forms.Label label5;

        private ObvaVo.Button_Win8 btnUser;

        private ObvaVo.Button_Win8 btnConnectFromInternet;

        private ObvaVo.Button_Win8 btnAnbargardani;

        private ObvaVo.Button_Win8 btnReportExitSerial;

        private ObvaVo.Button_Win8 btnExit;

        private System.Windows.Forms.Panel panel4;

        private System.Windows.Forms.Panel panel3;

        private ObvaVo.Button_Win8 btnFactory;

        private System.Windows.Forms.Panel panel2;

        private ObvaVo.Button_Win8 btnProductGroup;

        private ObvaVo.Windows.Forms.Button button1;

        private ObvaVo.Button_Win8 btnTools;

        private ObvaVo.Button_Win8 btnBayganieMadarek;

        private ObvaVo.Button_Win8 btnSendMessageToFactory;

        private ObvaVo.Button_Win8 button_Win81;

        private ObvaVo.Button_Win8 btnFindSerial;

        private ObvaVo.Button_Win8 btnOtherReport;

        /// <summary>
        /// Opens two ways: by right-clicking btnBayganieMadarek, which holds it as its
        /// ContextMenuStrip, and by left-clicking that button, whose handler shows it at a computed
        /// point.
        /// </summary>
        private ContextMenuStrip contextMenuStrip1;

        private ToolStripMenuItem mnuDocumentTitle;

        private ToolStripMenuItem mnuAddDocument;

        private ToolStripMenuItem mnuDocumentList;

        private ToolStripMenuItem mnuEditdocument;

        /// <summary>
        /// Releases the components container only when disposing is true, meaning an explicit
        /// Dispose rather than finalization, and always lets the base form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every container suspends layout before its properties are set and resumes at the end, so
        /// docking is worked out once rather than after each property assignment.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            mnuDocumentTitle = new System.Windows.Forms.ToolStripMenuItem();
            mnuAddDocument = new System.Windows.Forms.ToolStripMenuItem();
            mnuDocumentList = new System.Windows.Forms.ToolStripMenuItem();
            mnuEditdocument = new System.Windows.Forms.ToolStripMenuItem();
            pnlEmkanat = new System.Windows.Forms.Panel();
            btnTools = new ObvaVo.Button_Win8();
            btnBayganieMadarek = new ObvaVo.Button_Win8();
            btnSendMessageToFactory = new ObvaVo.Button_Win8();
            btnRasGirieChek = new ObvaVo.Button_Win8();
            label5 = new ObvaVo.Windows.Forms.Label();
            pnlTools = new System.Windows.Forms.Panel();
            btnConnectFromInternet = new ObvaVo.Button_Win8();
            btnContactUs = new ObvaVo.Button_Win8();
            btnLearning = new ObvaVo.Button_Win8();
            label4 = new ObvaVo.Windows.Forms.Label();
            pnlReport = new System.Windows.Forms.Panel();
            btnOtherReport = new ObvaVo.Button_Win8();
            btnFindSerial = new ObvaVo.Button_Win8();
            btnReportExitSerial = new ObvaVo.Button_Win8();
            btnReportEntrySerial = new ObvaVo.Button_Win8();
            btnReportentryAndExitSerial = new ObvaVo.Button_Win8();
            btnReportExistSerial = new ObvaVo.Button_Win8();
            label3 = new ObvaVo.Windows.Forms.Label();
            pnlTaarif = new System.Windows.Forms.Panel();
            panel4 = new System.Windows.Forms.Panel();
            btnUser = new ObvaVo.Button_Win8();
            btnRepository = new ObvaVo.Button_Win8();
            panel3 = new System.Windows.Forms.Panel();
            btnFactory = new ObvaVo.Button_Win8();
            btnCustomer = new ObvaVo.Button_Win8();
            panel2 = new System.Windows.Forms.Panel();
            btnProductGroup = new ObvaVo.Button_Win8();
            btnProduct = new ObvaVo.Button_Win8();
            label2 = new ObvaVo.Windows.Forms.Label();
            panel1 = new System.Windows.Forms.Panel();
            btnAnbargardani = new ObvaVo.Button_Win8();
            btnTransferSerial = new ObvaVo.Button_Win8();
            btnEntrySerial = new ObvaVo.Button_Win8();
            btnExitSerial = new ObvaVo.Button_Win8();
            label1 = new ObvaVo.Windows.Forms.Label();
            button1 = new ObvaVo.Windows.Forms.Button(components);
            button_Win81 = new ObvaVo.Button_Win8();
            panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(components);
            btnExit = new ObvaVo.Button_Win8();
            lblTitr = new ObvaVo.Windows.Forms.Label();
            contextMenuStrip1.SuspendLayout();
            pnlEmkanat.SuspendLayout();
            pnlTools.SuspendLayout();
            pnlReport.SuspendLayout();
            pnlTaarif.SuspendLayout();
            panel4.SuspendLayout();
            panel3.SuspendLayout();
            panel2.SuspendLayout();
            panel1.SuspendLayout();
            panelHeaderFooterBody1.SuspendLayout();
            SuspendLayout();
            //
            // contextMenuStrip1
            //
            contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { mnuDocumentTitle, mnuAddDocument, mnuDocumentList, mnuEditdocument });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.RightToLeft = RightToLeft.Yes;
            contextMenuStrip1.Size = new System.Drawing.Size(174, 156);
            contextMenuStrip1.Opening += contextMenuStrip1_Opening;
            //
            // mnuDocumentTitle
            //
            mnuDocumentTitle.Image = Resources.address_book2;
            mnuDocumentTitle.ImageScaling = ToolStripItemImageScaling.None;
            mnuDocumentTitle.Name = "mnuDocumentTitle";
            mnuDocumentTitle.Size = new System.Drawing.Size(173, 38);
            mnuDocumentTitle.Text = "مدیرت عنوان مدرک";
            mnuDocumentTitle.Click += mnuDocumentTitle_Click;
            //
            // mnuAddDocument
            //
            mnuAddDocument.Image = Resources.document_add;
            mnuAddDocument.ImageScaling = ToolStripItemImageScaling.None;
            mnuAddDocument.Name = "mnuAddDocument";
            mnuAddDocument.Size = new System.Drawing.Size(173, 38);
            mnuAddDocument.Text = "افزودن مدرک جدید";
            mnuAddDocument.Click += mnuAddDocument_Click;
            //
            // mnuDocumentList
            //
            mnuDocumentList.Image = Resources.folder_document;
            mnuDocumentList.ImageScaling = ToolStripItemImageScaling.None;
            mnuDocumentList.Name = "mnuDocumentList";
            mnuDocumentList.Size = new System.Drawing.Size(173, 38);
            mnuDocumentList.Text = "لیست مدارک";
            mnuDocumentList.Click += mnuDocumentList_Click;
            //
            // mnuEditdocument
            //
            mnuEditdocument.Image = Resources.document_edit;
            mnuEditdocument.ImageScaling = ToolStripItemImageScaling.None;
            mnuEditdocument.Name = "mnuEditdocument";
            mnuEditdocument.Size = new System.Drawing.Size(173, 38);
            mnuEditdocument.Text = "اصلاح مدرک";
            mnuEditdocument.Click += mnuEditdocument_Click;
            //
            // pnlEmkanat
            //
            pnlEmkanat.Controls.Add(btnTools);
            pnlEmkanat.Controls.Add(btnBayganieMadarek);
            pnlEmkanat.Controls.Add(btnSendMessageToFactory);
            pnlEmkanat.Controls.Add(btnRasGirieChek);
            pnlEmkanat.Controls.Add(label5);
            pnlEmkanat.Location = new System.Drawing.Point(701, 314);
            pnlEmkanat.Name = "pnlEmkanat";
            pnlEmkanat.Size = new System.Drawing.Size(345, 251);
            pnlEmkanat.TabIndex = 22;
            //
            // btnTools
            //
            btnTools.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnTools.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnTools.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnTools.Dock = System.Windows.Forms.DockStyle.Right;
            btnTools.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnTools.Font_Size_On_Focuse = 14F;
            btnTools.Font_Size_On_LostFocuse = 12F;
            btnTools.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnTools.Image_On_Focuse = Resources.wrench;
            btnTools.Image_On_Lost_Focuse = Resources.wrench;
            btnTools.Location = new System.Drawing.Point(0, 108);
            btnTools.Margin = new System.Windows.Forms.Padding(7, 12, 7, 12);
            btnTools.Name = "btnTools";
            btnTools.RightToLeft = RightToLeft.Yes;
            btnTools.Size = new System.Drawing.Size(198, 74);
            btnTools.TabIndex = 22;
            btnTools.Text = "        تنظیمات نرم افزر";
            btnTools.Click += btnTools_Click;
            //
            // btnBayganieMadarek
            //
            btnBayganieMadarek.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnBayganieMadarek.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnBayganieMadarek.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnBayganieMadarek.ContextMenuStrip = contextMenuStrip1;
            btnBayganieMadarek.Dock = System.Windows.Forms.DockStyle.Right;
            btnBayganieMadarek.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnBayganieMadarek.Font_Size_On_Focuse = 14F;
            btnBayganieMadarek.Font_Size_On_LostFocuse = 12F;
            btnBayganieMadarek.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnBayganieMadarek.Image_On_Focuse = Resources.document;
            btnBayganieMadarek.Image_On_Lost_Focuse = Resources.document;
            btnBayganieMadarek.Location = new System.Drawing.Point(198, 108);
            btnBayganieMadarek.Margin = new System.Windows.Forms.Padding(5, 8, 5, 8);
            btnBayganieMadarek.Name = "btnBayganieMadarek";
            btnBayganieMadarek.RightToLeft = RightToLeft.Yes;
            btnBayganieMadarek.Size = new System.Drawing.Size(147, 74);
            btnBayganieMadarek.TabIndex = 21;
            btnBayganieMadarek.Text = "        مدیریت مدارک";
            btnBayganieMadarek.Click += btnBayganieMadarek_Click;
            //
            // btnSendMessageToFactory
            //
            btnSendMessageToFactory.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnSendMessageToFactory.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnSendMessageToFactory.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnSendMessageToFactory.Dock = System.Windows.Forms.DockStyle.Bottom;
            btnSendMessageToFactory.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnSendMessageToFactory.Font_Size_On_Focuse = 14F;
            btnSendMessageToFactory.Font_Size_On_LostFocuse = 12F;
            btnSendMessageToFactory.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnSendMessageToFactory.Image_On_Focuse = Resources.message;
            btnSendMessageToFactory.Image_On_Lost_Focuse = Resources.message;
            btnSendMessageToFactory.Location = new System.Drawing.Point(0, 182);
            btnSendMessageToFactory.Margin = new System.Windows.Forms.Padding(7, 12, 7, 12);
            btnSendMessageToFactory.Name = "btnSendMessageToFactory";
            btnSendMessageToFactory.RightToLeft = RightToLeft.Yes;
            btnSendMessageToFactory.Size = new System.Drawing.Size(345, 69);
            btnSendMessageToFactory.TabIndex = 20;
            btnSendMessageToFactory.Text = "        ارسال پیغام به شرکت";
            btnSendMessageToFactory.Click += btnSendMessageToFactory_Click;
            //
            // btnRasGirieChek
            //
            btnRasGirieChek.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnRasGirieChek.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnRasGirieChek.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnRasGirieChek.Dock = System.Windows.Forms.DockStyle.Top;
            btnRasGirieChek.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnRasGirieChek.Font_Size_On_Focuse = 14F;
            btnRasGirieChek.Font_Size_On_LostFocuse = 12F;
            btnRasGirieChek.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnRasGirieChek.Image_On_Focuse = Resources.calendar;
            btnRasGirieChek.Image_On_Lost_Focuse = Resources.calendar;
            btnRasGirieChek.Location = new System.Drawing.Point(0, 39);
            btnRasGirieChek.Margin = new System.Windows.Forms.Padding(7, 12, 7, 12);
            btnRasGirieChek.Name = "btnRasGirieChek";
            btnRasGirieChek.RightToLeft = RightToLeft.Yes;
            btnRasGirieChek.Size = new System.Drawing.Size(345, 69);
            btnRasGirieChek.TabIndex = 18;
            btnRasGirieChek.Text = "        راس گیری و بایگانی چک";
            //
            // label5
            //
            label5.BackColor = System.Drawing.Color.FromArgb(138, 180, 249);
            label5.Dock = System.Windows.Forms.DockStyle.Top;
            label5.Font = new System.Drawing.Font("B Homa", 15.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            label5.ForeColor = System.Drawing.Color.White;
            label5.Location = new System.Drawing.Point(0, 0);
            label5.Name = "label5";
            label5.RightToLeft = RightToLeft.Yes;
            label5.Size = new System.Drawing.Size(345, 39);
            label5.TabIndex = 0;
            label5.Text = "امکانات";
            label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // pnlTools
            //
            pnlTools.Controls.Add(btnConnectFromInternet);
            pnlTools.Controls.Add(btnContactUs);
            pnlTools.Controls.Add(btnLearning);
            pnlTools.Controls.Add(label4);
            pnlTools.Location = new System.Drawing.Point(352, 314);
            pnlTools.Name = "pnlTools";
            pnlTools.Size = new System.Drawing.Size(345, 251);
            pnlTools.TabIndex = 21;
            //
            // btnConnectFromInternet
            //
            btnConnectFromInternet.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnConnectFromInternet.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnConnectFromInternet.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnConnectFromInternet.Dock = System.Windows.Forms.DockStyle.Top;
            btnConnectFromInternet.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnConnectFromInternet.Font_Size_On_Focuse = 14F;
            btnConnectFromInternet.Font_Size_On_LostFocuse = 12F;
            btnConnectFromInternet.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnConnectFromInternet.Image_On_Focuse = Resources.environment;
            btnConnectFromInternet.Image_On_Lost_Focuse = Resources.environment;
            btnConnectFromInternet.Location = new System.Drawing.Point(0, 177);
            btnConnectFromInternet.Margin = new System.Windows.Forms.Padding(9, 18, 9, 18);
            btnConnectFromInternet.Name = "btnConnectFromInternet";
            btnConnectFromInternet.RightToLeft = RightToLeft.Yes;
            btnConnectFromInternet.Size = new System.Drawing.Size(345, 72);
            btnConnectFromInternet.TabIndex = 20;
            btnConnectFromInternet.Text = "        ارتباط اینترنتی";
            btnConnectFromInternet.Click += btnConnectFromInternet_Click;
            //
            // btnContactUs
            //
            btnContactUs.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnContactUs.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnContactUs.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnContactUs.Dock = System.Windows.Forms.DockStyle.Top;
            btnContactUs.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnContactUs.Font_Size_On_Focuse = 14F;
            btnContactUs.Font_Size_On_LostFocuse = 12F;
            btnContactUs.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnContactUs.Image_On_Focuse = Resources.telephone;
            btnContactUs.Image_On_Lost_Focuse = Resources.telephone;
            btnContactUs.Location = new System.Drawing.Point(0, 108);
            btnContactUs.Margin = new System.Windows.Forms.Padding(9, 18, 9, 18);
            btnContactUs.Name = "btnContactUs";
            btnContactUs.RightToLeft = RightToLeft.Yes;
            btnContactUs.Size = new System.Drawing.Size(345, 69);
            btnContactUs.TabIndex = 19;
            btnContactUs.Text = "        تماس با ما";
            btnContactUs.Click += btnContactUs_Click;
            //
            // btnLearning
            //
            btnLearning.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnLearning.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnLearning.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnLearning.Dock = System.Windows.Forms.DockStyle.Top;
            btnLearning.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnLearning.Font_Size_On_Focuse = 14F;
            btnLearning.Font_Size_On_LostFocuse = 12F;
            btnLearning.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnLearning.Image_On_Focuse = Resources.film;
            btnLearning.Image_On_Lost_Focuse = Resources.film;
            btnLearning.Location = new System.Drawing.Point(0, 39);
            btnLearning.Margin = new System.Windows.Forms.Padding(5, 8, 5, 8);
            btnLearning.Name = "btnLearning";
            btnLearning.RightToLeft = RightToLeft.Yes;
            btnLearning.Size = new System.Drawing.Size(345, 69);
            btnLearning.TabIndex = 17;
            btnLearning.Text = "        آموزش";
            btnLearning.Click += btnLearning_Click;
            //
            // label4
            //
            label4.BackColor = System.Drawing.Color.FromArgb(138, 180, 249);
            label4.Dock = System.Windows.Forms.DockStyle.Top;
            label4.Font = new System.Drawing.Font("B Homa", 15.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            label4.ForeColor = System.Drawing.Color.White;
            label4.Location = new System.Drawing.Point(0, 0);
            label4.Name = "label4";
            label4.RightToLeft = RightToLeft.Yes;
            label4.Size = new System.Drawing.Size(345, 39);
            label4.TabIndex = 0;
            label4.Text = "خدمات";
            label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // pnlReport
            //
            pnlReport.Controls.Add(btnOtherReport);
            pnlReport.Controls.Add(btnFindSerial);
            pnlReport.Controls.Add(btnReportExitSerial);
            pnlReport.Controls.Add(btnReportEntrySerial);
            pnlReport.Controls.Add(btnReportentryAndExitSerial);
            pnlReport.Controls.Add(btnReportExistSerial);
            pnlReport.Controls.Add(label3);
            pnlReport.Location = new System.Drawing.Point(3, 57);
            pnlReport.Name = "pnlReport";
            pnlReport.Size = new System.Drawing.Size(345, 505);
            pnlReport.TabIndex = 20;
            //
            // btnOtherReport
            //
            btnOtherReport.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnOtherReport.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnOtherReport.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnOtherReport.Dock = System.Windows.Forms.DockStyle.Top;
            btnOtherReport.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnOtherReport.Font_Size_On_Focuse = 14F;
            btnOtherReport.Font_Size_On_LostFocuse = 12F;
            btnOtherReport.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnOtherReport.Image_On_Focuse = Resources.mail_attachment;
            btnOtherReport.Image_On_Lost_Focuse = Resources.redo1;
            btnOtherReport.Location = new System.Drawing.Point(0, 384);
            btnOtherReport.Margin = new System.Windows.Forms.Padding(9, 18, 9, 18);
            btnOtherReport.Name = "btnOtherReport";
            btnOtherReport.RightToLeft = RightToLeft.Yes;
            btnOtherReport.Size = new System.Drawing.Size(345, 69);
            btnOtherReport.TabIndex = 23;
            btnOtherReport.Text = "        ارسال های انجام شده به شرکت";
            btnOtherReport.Visible = false;
            //
            // btnFindSerial
            //
            btnFindSerial.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnFindSerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnFindSerial.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnFindSerial.Dock = System.Windows.Forms.DockStyle.Top;
            btnFindSerial.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnFindSerial.Font_Size_On_Focuse = 14F;
            btnFindSerial.Font_Size_On_LostFocuse = 12F;
            btnFindSerial.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnFindSerial.Image_On_Focuse = Resources.index_view;
            btnFindSerial.Image_On_Lost_Focuse = Resources.index_view;
            btnFindSerial.Location = new System.Drawing.Point(0, 315);
            btnFindSerial.Margin = new System.Windows.Forms.Padding(9, 18, 9, 18);
            btnFindSerial.Name = "btnFindSerial";
            btnFindSerial.RightToLeft = RightToLeft.Yes;
            btnFindSerial.Size = new System.Drawing.Size(345, 69);
            btnFindSerial.TabIndex = 22;
            btnFindSerial.Text = "        جستجوی سریال";
            btnFindSerial.Click += btnFindSerial_Click;
            //
            // btnReportExitSerial
            //
            btnReportExitSerial.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnReportExitSerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnReportExitSerial.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnReportExitSerial.Dock = System.Windows.Forms.DockStyle.Top;
            btnReportExitSerial.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnReportExitSerial.Font_Size_On_Focuse = 14F;
            btnReportExitSerial.Font_Size_On_LostFocuse = 12F;
            btnReportExitSerial.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnReportExitSerial.Image_On_Focuse = Resources.index_up;
            btnReportExitSerial.Image_On_Lost_Focuse = Resources.index_up;
            btnReportExitSerial.Location = new System.Drawing.Point(0, 246);
            btnReportExitSerial.Margin = new System.Windows.Forms.Padding(9, 18, 9, 18);
            btnReportExitSerial.Name = "btnReportExitSerial";
            btnReportExitSerial.RightToLeft = RightToLeft.Yes;
            btnReportExitSerial.Size = new System.Drawing.Size(345, 69);
            btnReportExitSerial.TabIndex = 20;
            btnReportExitSerial.Text = "        سریال های خارج شده";
            btnReportExitSerial.Click += btnReportExitSerial_Click;
            //
            // btnReportEntrySerial
            //
            btnReportEntrySerial.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnReportEntrySerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnReportEntrySerial.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnReportEntrySerial.Dock = System.Windows.Forms.DockStyle.Top;
            btnReportEntrySerial.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnReportEntrySerial.Font_Size_On_Focuse = 14F;
            btnReportEntrySerial.Font_Size_On_LostFocuse = 12F;
            btnReportEntrySerial.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnReportEntrySerial.Image_On_Focuse = Resources.index_down;
            btnReportEntrySerial.Image_On_Lost_Focuse = Resources.index_down;
            btnReportEntrySerial.Location = new System.Drawing.Point(0, 177);
            btnReportEntrySerial.Margin = new System.Windows.Forms.Padding(9, 18, 9, 18);
            btnReportEntrySerial.Name = "btnReportEntrySerial";
            btnReportEntrySerial.RightToLeft = RightToLeft.Yes;
            btnReportEntrySerial.Size = new System.Drawing.Size(345, 69);
            btnReportEntrySerial.TabIndex = 19;
            btnReportEntrySerial.Text = "        سریال های وارد شده";
            btnReportEntrySerial.Click += btnReportEntrySerial_Click;
            //
            // btnReportentryAndExitSerial
            //
            btnReportentryAndExitSerial.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnReportentryAndExitSerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnReportentryAndExitSerial.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnReportentryAndExitSerial.Dock = System.Windows.Forms.DockStyle.Top;
            btnReportentryAndExitSerial.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnReportentryAndExitSerial.Font_Size_On_Focuse = 14F;
            btnReportentryAndExitSerial.Font_Size_On_LostFocuse = 12F;
            btnReportentryAndExitSerial.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnReportentryAndExitSerial.Image_On_Focuse = Resources.index_replace;
            btnReportentryAndExitSerial.Image_On_Lost_Focuse = Resources.index_replace;
            btnReportentryAndExitSerial.Location = new System.Drawing.Point(0, 108);
            btnReportentryAndExitSerial.Margin = new System.Windows.Forms.Padding(7, 12, 7, 12);
            btnReportentryAndExitSerial.Name = "btnReportentryAndExitSerial";
            btnReportentryAndExitSerial.RightToLeft = RightToLeft.Yes;
            btnReportentryAndExitSerial.Size = new System.Drawing.Size(345, 69);
            btnReportentryAndExitSerial.TabIndex = 18;
            btnReportentryAndExitSerial.Text = "        لیست ورود و خروج سریال";
            btnReportentryAndExitSerial.Click += btnReportentryAndExitSerial_Click;
            //
            // btnReportExistSerial
            //
            btnReportExistSerial.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnReportExistSerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnReportExistSerial.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnReportExistSerial.Dock = System.Windows.Forms.DockStyle.Top;
            btnReportExistSerial.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnReportExistSerial.Font_Size_On_Focuse = 14F;
            btnReportExistSerial.Font_Size_On_LostFocuse = 12F;
            btnReportExistSerial.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnReportExistSerial.Image_On_Focuse = Resources.index_preferences;
            btnReportExistSerial.Image_On_Lost_Focuse = Resources.index_preferences;
            btnReportExistSerial.Location = new System.Drawing.Point(0, 39);
            btnReportExistSerial.Margin = new System.Windows.Forms.Padding(5, 8, 5, 8);
            btnReportExistSerial.Name = "btnReportExistSerial";
            btnReportExistSerial.RightToLeft = RightToLeft.Yes;
            btnReportExistSerial.Size = new System.Drawing.Size(345, 69);
            btnReportExistSerial.TabIndex = 17;
            btnReportExistSerial.Text = "        لیست سریال های موجود";
            btnReportExistSerial.Click += btnReportExistSerial_Click;
            //
            // label3
            //
            label3.BackColor = System.Drawing.Color.FromArgb(138, 180, 249);
            label3.Dock = System.Windows.Forms.DockStyle.Top;
            label3.Font = new System.Drawing.Font("B Homa", 15.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            label3.ForeColor = System.Drawing.Color.White;
            label3.Location = new System.Drawing.Point(0, 0);
            label3.Name = "label3";
            label3.RightToLeft = RightToLeft.Yes;
            label3.Size = new System.Drawing.Size(345, 39);
            label3.TabIndex = 0;
            label3.Text = "گزارشات";
            label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // pnlTaarif
            //
            pnlTaarif.Controls.Add(panel4);
            pnlTaarif.Controls.Add(panel3);
            pnlTaarif.Controls.Add(panel2);
            pnlTaarif.Controls.Add(label2);
            pnlTaarif.Location = new System.Drawing.Point(352, 57);
            pnlTaarif.Name = "pnlTaarif";
            pnlTaarif.Size = new System.Drawing.Size(345, 251);
            pnlTaarif.TabIndex = 16;
            //
            // panel4
            //
            panel4.Controls.Add(btnUser);
            panel4.Controls.Add(btnRepository);
            panel4.Dock = System.Windows.Forms.DockStyle.Top;
            panel4.Location = new System.Drawing.Point(0, 177);
            panel4.Name = "panel4";
            panel4.Size = new System.Drawing.Size(345, 69);
            panel4.TabIndex = 3;
            //
            // btnUser
            //
            btnUser.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnUser.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnUser.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnUser.Dock = System.Windows.Forms.DockStyle.Fill;
            btnUser.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnUser.Font_Size_On_Focuse = 14F;
            btnUser.Font_Size_On_LostFocuse = 12F;
            btnUser.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnUser.Image_On_Focuse = Resources.user1;
            btnUser.Image_On_Lost_Focuse = Resources.user1;
            btnUser.Location = new System.Drawing.Point(0, 0);
            btnUser.Margin = new System.Windows.Forms.Padding(9, 18, 9, 18);
            btnUser.Name = "btnUser";
            btnUser.RightToLeft = RightToLeft.Yes;
            btnUser.Size = new System.Drawing.Size(184, 69);
            btnUser.TabIndex = 20;
            btnUser.Text = "        کاریر";
            //
            // btnRepository
            //
            btnRepository.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnRepository.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnRepository.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnRepository.Dock = System.Windows.Forms.DockStyle.Right;
            btnRepository.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnRepository.Font_Size_On_Focuse = 14F;
            btnRepository.Font_Size_On_LostFocuse = 12F;
            btnRepository.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnRepository.Image_On_Focuse = Resources.Cydia_Package32;
            btnRepository.Image_On_Lost_Focuse = Resources.Cydia_Package32;
            btnRepository.Location = new System.Drawing.Point(184, 0);
            btnRepository.Margin = new System.Windows.Forms.Padding(9, 18, 9, 18);
            btnRepository.Name = "btnRepository";
            btnRepository.RightToLeft = RightToLeft.Yes;
            btnRepository.Size = new System.Drawing.Size(161, 69);
            btnRepository.TabIndex = 19;
            btnRepository.Text = "        انبار";
            btnRepository.Click += btnRepository_Click;
            //
            // panel3
            //
            panel3.Controls.Add(btnFactory);
            panel3.Controls.Add(btnCustomer);
            panel3.Dock = System.Windows.Forms.DockStyle.Top;
            panel3.Location = new System.Drawing.Point(0, 108);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(345, 69);
            panel3.TabIndex = 2;
            //
            // btnFactory
            //
            btnFactory.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnFactory.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnFactory.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnFactory.Dock = System.Windows.Forms.DockStyle.Fill;
            btnFactory.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnFactory.Font_Size_On_Focuse = 14F;
            btnFactory.Font_Size_On_LostFocuse = 12F;
            btnFactory.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnFactory.Image_On_Focuse = Resources.factory;
            btnFactory.Image_On_Lost_Focuse = Resources.factory;
            btnFactory.Location = new System.Drawing.Point(0, 0);
            btnFactory.Margin = new System.Windows.Forms.Padding(7, 12, 7, 12);
            btnFactory.Name = "btnFactory";
            btnFactory.RightToLeft = RightToLeft.Yes;
            btnFactory.Size = new System.Drawing.Size(184, 69);
            btnFactory.TabIndex = 19;
            btnFactory.Text = "        شرکت";
            btnFactory.Click += btnFactory_Click;
            //
            // btnCustomer
            //
            btnCustomer.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnCustomer.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnCustomer.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnCustomer.Dock = System.Windows.Forms.DockStyle.Right;
            btnCustomer.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnCustomer.Font_Size_On_Focuse = 14F;
            btnCustomer.Font_Size_On_LostFocuse = 12F;
            btnCustomer.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnCustomer.Image_On_Focuse = Resources.businessman2;
            btnCustomer.Image_On_Lost_Focuse = Resources.businessman2;
            btnCustomer.Location = new System.Drawing.Point(184, 0);
            btnCustomer.Margin = new System.Windows.Forms.Padding(7, 12, 7, 12);
            btnCustomer.Name = "btnCustomer";
            btnCustomer.RightToLeft = RightToLeft.Yes;
            btnCustomer.Size = new System.Drawing.Size(161, 69);
            btnCustomer.TabIndex = 18;
            btnCustomer.Text = "        اشخاص";
            btnCustomer.Click += btnCustomer_Click;
            //
            // panel2
            //
            panel2.Controls.Add(btnProductGroup);
            panel2.Controls.Add(btnProduct);
            panel2.Dock = System.Windows.Forms.DockStyle.Top;
            panel2.Location = new System.Drawing.Point(0, 39);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(345, 69);
            panel2.TabIndex = 1;
            //
            // btnProductGroup
            //
            btnProductGroup.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnProductGroup.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnProductGroup.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnProductGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            btnProductGroup.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnProductGroup.Font_Size_On_Focuse = 14F;
            btnProductGroup.Font_Size_On_LostFocuse = 12F;
            btnProductGroup.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnProductGroup.Image_On_Focuse = Resources.package;
            btnProductGroup.Image_On_Lost_Focuse = Resources.package;
            btnProductGroup.Location = new System.Drawing.Point(0, 0);
            btnProductGroup.Margin = new System.Windows.Forms.Padding(5, 8, 5, 8);
            btnProductGroup.Name = "btnProductGroup";
            btnProductGroup.RightToLeft = RightToLeft.Yes;
            btnProductGroup.Size = new System.Drawing.Size(184, 69);
            btnProductGroup.TabIndex = 18;
            btnProductGroup.Text = "        گروه کالایی";
            btnProductGroup.Click += btnProductGroup_Click;
            //
            // btnProduct
            //
            btnProduct.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnProduct.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnProduct.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnProduct.Dock = System.Windows.Forms.DockStyle.Right;
            btnProduct.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnProduct.Font_Size_On_Focuse = 14F;
            btnProduct.Font_Size_On_LostFocuse = 12F;
            btnProduct.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnProduct.Image_On_Focuse = Resources.box;
            btnProduct.Image_On_Lost_Focuse = Resources.box;
            btnProduct.Location = new System.Drawing.Point(184, 0);
            btnProduct.Margin = new System.Windows.Forms.Padding(5, 8, 5, 8);
            btnProduct.Name = "btnProduct";
            btnProduct.RightToLeft = RightToLeft.Yes;
            btnProduct.Size = new System.Drawing.Size(161, 69);
            btnProduct.TabIndex = 17;
            btnProduct.Text = "        کالا";
            btnProduct.Click += btnProduct_Click;
            //
            // label2
            //
            label2.BackColor = System.Drawing.Color.FromArgb(138, 180, 249);
            label2.Dock = System.Windows.Forms.DockStyle.Top;
            label2.Font = new System.Drawing.Font("B Homa", 15.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            label2.ForeColor = System.Drawing.Color.White;
            label2.Location = new System.Drawing.Point(0, 0);
            label2.Name = "label2";
            label2.RightToLeft = RightToLeft.Yes;
            label2.Size = new System.Drawing.Size(345, 39);
            label2.TabIndex = 0;
            label2.Text = "تعاریف";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // panel1
            //
            panel1.Controls.Add(btnAnbargardani);
            panel1.Controls.Add(btnTransferSerial);
            panel1.Controls.Add(btnEntrySerial);
            panel1.Controls.Add(btnExitSerial);
            panel1.Controls.Add(label1);
            panel1.Location = new System.Drawing.Point(701, 57);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(345, 251);
            panel1.TabIndex = 15;
            //
            // btnAnbargardani
            //
            btnAnbargardani.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnAnbargardani.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnAnbargardani.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnAnbargardani.Dock = System.Windows.Forms.DockStyle.Fill;
            btnAnbargardani.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnAnbargardani.Font_Size_On_Focuse = 14F;
            btnAnbargardani.Font_Size_On_LostFocuse = 12F;
            btnAnbargardani.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnAnbargardani.Image_On_Focuse = Resources.package_ok;
            btnAnbargardani.Image_On_Lost_Focuse = Resources.package_ok;
            btnAnbargardani.Location = new System.Drawing.Point(0, 177);
            btnAnbargardani.Margin = new System.Windows.Forms.Padding(9, 18, 9, 18);
            btnAnbargardani.Name = "btnAnbargardani";
            btnAnbargardani.RightToLeft = RightToLeft.Yes;
            btnAnbargardani.Size = new System.Drawing.Size(155, 74);
            btnAnbargardani.TabIndex = 20;
            btnAnbargardani.Text = "        انبار گردانی";
            btnAnbargardani.Click += btnAnbargardani_Click;
            //
            // btnTransferSerial
            //
            btnTransferSerial.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnTransferSerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnTransferSerial.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnTransferSerial.Dock = System.Windows.Forms.DockStyle.Right;
            btnTransferSerial.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnTransferSerial.Font_Size_On_Focuse = 14F;
            btnTransferSerial.Font_Size_On_LostFocuse = 12F;
            btnTransferSerial.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnTransferSerial.Image_On_Focuse = Resources.refresh;
            btnTransferSerial.Image_On_Lost_Focuse = Resources.refresh;
            btnTransferSerial.Location = new System.Drawing.Point(155, 177);
            btnTransferSerial.Margin = new System.Windows.Forms.Padding(9, 18, 9, 18);
            btnTransferSerial.Name = "btnTransferSerial";
            btnTransferSerial.RightToLeft = RightToLeft.Yes;
            btnTransferSerial.Size = new System.Drawing.Size(190, 74);
            btnTransferSerial.TabIndex = 19;
            btnTransferSerial.Text = "        جابجایی بین انبار";
            btnTransferSerial.Visible = false;
            //
            // btnEntrySerial
            //
            btnEntrySerial.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnEntrySerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnEntrySerial.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnEntrySerial.Dock = System.Windows.Forms.DockStyle.Top;
            btnEntrySerial.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnEntrySerial.Font_Size_On_Focuse = 14F;
            btnEntrySerial.Font_Size_On_LostFocuse = 12F;
            btnEntrySerial.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnEntrySerial.Image_On_Focuse = Resources.import11;
            btnEntrySerial.Image_On_Lost_Focuse = Resources.import11;
            btnEntrySerial.Location = new System.Drawing.Point(0, 108);
            btnEntrySerial.Margin = new System.Windows.Forms.Padding(7, 12, 7, 12);
            btnEntrySerial.Name = "btnEntrySerial";
            btnEntrySerial.RightToLeft = RightToLeft.Yes;
            btnEntrySerial.Size = new System.Drawing.Size(345, 69);
            btnEntrySerial.TabIndex = 18;
            btnEntrySerial.Text = "        ورود سریال";
            btnEntrySerial.Click += btnEntrySerial_Click;
            //
            // btnExitSerial
            //
            btnExitSerial.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(177, 241, 192);
            btnExitSerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(192, 225, 200);
            btnExitSerial.BackColor = System.Drawing.Color.FromArgb(192, 225, 200);
            btnExitSerial.Dock = System.Windows.Forms.DockStyle.Top;
            btnExitSerial.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            btnExitSerial.Font_Size_On_Focuse = 14F;
            btnExitSerial.Font_Size_On_LostFocuse = 12F;
            btnExitSerial.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnExitSerial.Image_On_Focuse = Resources.export2;
            btnExitSerial.Image_On_Lost_Focuse = Resources.export2;
            btnExitSerial.Location = new System.Drawing.Point(0, 39);
            btnExitSerial.Margin = new System.Windows.Forms.Padding(5, 8, 5, 8);
            btnExitSerial.Name = "btnExitSerial";
            btnExitSerial.RightToLeft = RightToLeft.Yes;
            btnExitSerial.Size = new System.Drawing.Size(345, 69);
            btnExitSerial.TabIndex = 17;
            btnExitSerial.Text = "        خروج سریال";
            btnExitSerial.Click += btnExitSerial_Click;
            //
            // label1
            //
            label1.BackColor = System.Drawing.Color.FromArgb(138, 180, 249);
            label1.Dock = System.Windows.Forms.DockStyle.Top;
            label1.Font = new System.Drawing.Font("B Homa", 15.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            label1.ForeColor = System.Drawing.Color.White;
            label1.Location = new System.Drawing.Point(0, 0);
            label1.Name = "label1";
            label1.RightToLeft = RightToLeft.Yes;
            label1.Size = new System.Drawing.Size(345, 39);
            label1.TabIndex = 0;
            label1.Text = "مدیریت سریال";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // button1
            //
            button1.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            button1.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            button1.Cursor = System.Windows.Forms.Cursors.Hand;
            button1.Font = new System.Drawing.Font("Tahoma", 10F);
            button1.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            button1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            button1.Image_On_Focuse = null;
            button1.Image_On_Lost_Focuse = null;
            button1.Location = new System.Drawing.Point(255, 525);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(75, 23);
            button1.TabIndex = 1;
            button1.Text = "button1";
            button1.UseVisualStyleBackColor = true;
            button1.Visible = false;
            button1.Click += button1_Click;
            //
            // button_Win81
            //
            button_Win81.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            button_Win81.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            button_Win81.Font_Size_On_Focuse = 12F;
            button_Win81.Font_Size_On_LostFocuse = 9F;
            button_Win81.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            button_Win81.Image_On_Focuse = null;
            button_Win81.Image_On_Lost_Focuse = null;
            button_Win81.Location = new System.Drawing.Point(84, 514);
            button_Win81.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            button_Win81.Name = "button_Win81";
            button_Win81.RightToLeft = RightToLeft.Yes;
            button_Win81.Size = new System.Drawing.Size(85, 60);
            button_Win81.TabIndex = 22;
            button_Win81.Text = "        send fax";
            button_Win81.Visible = false;
            button_Win81.Click += button_Win81_Click;
            //
            // panelHeaderFooterBody1
            //
            panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(255, 224, 192);
            panelHeaderFooterBody1.Controls.Add(btnExit);
            panelHeaderFooterBody1.Controls.Add(lblTitr);
            panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(255, 224, 192);
            panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            panelHeaderFooterBody1.Size = new System.Drawing.Size(1043, 54);
            panelHeaderFooterBody1.TabIndex = 9;
            panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.MainForm;
            //
            // btnExit
            //
            btnExit.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(255, 128, 0);
            btnExit.Back_Color_On_Lost_Focuse = System.Drawing.Color.SteelBlue;
            btnExit.BackColor = System.Drawing.Color.SteelBlue;
            btnExit.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold);
            btnExit.Font_Size_On_Focuse = 14F;
            btnExit.Font_Size_On_LostFocuse = 12F;
            btnExit.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnExit.Image_On_Focuse = Resources.mail_attachment;
            btnExit.Image_On_Lost_Focuse = Resources.redo1;
            btnExit.Location = new System.Drawing.Point(2, 0);
            btnExit.Margin = new System.Windows.Forms.Padding(9, 18, 9, 18);
            btnExit.Name = "btnExit";
            btnExit.RightToLeft = RightToLeft.Yes;
            btnExit.Size = new System.Drawing.Size(167, 58);
            btnExit.TabIndex = 24;
            btnExit.Text = "        خروچ";
            btnExit.Click += btnExit_Click;
            //
            // lblTitr
            //
            lblTitr.BackColor = System.Drawing.Color.Transparent;
            lblTitr.Dock = System.Windows.Forms.DockStyle.Top;
            lblTitr.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblTitr.ForeColor = System.Drawing.Color.Black;
            lblTitr.Location = new System.Drawing.Point(0, 0);
            lblTitr.Name = "lblTitr";
            lblTitr.RightToLeft = RightToLeft.Yes;
            lblTitr.Size = new System.Drawing.Size(1043, 51);
            lblTitr.TabIndex = 0;
            lblTitr.Text = "نرم افزار ثبت سریال";
            lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblTitr.UseCompatibleTextRendering = true;
            //
            // frmMain1
            //
            AutoScaleDimensions = new System.Drawing.SizeF(8f, 20f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1043, 611);
            Controls.Add(button1);
            Controls.Add(button_Win81);
            Controls.Add(pnlEmkanat);
            Controls.Add(pnlTools);
            Controls.Add(pnlReport);
            Controls.Add(pnlTaarif);
            Controls.Add(panel1);
            Controls.Add(panelHeaderFooterBody1);
            Margin = new System.Windows.Forms.Padding(5, 8, 5, 8);
            Name = "frmMain1";
            Text = "نرم افزار ثبت سریال ";
            Load += frmMain1_Load;
            contextMenuStrip1.ResumeLayout(false);
            pnlEmkanat.ResumeLayout(false);
            pnlTools.ResumeLayout(false);
            pnlReport.ResumeLayout(false);
            pnlTaarif.ResumeLayout(false);
            panel4.ResumeLayout(false);
            panel3.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panelHeaderFooterBody1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
