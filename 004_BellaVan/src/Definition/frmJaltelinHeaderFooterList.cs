/*
 * Builds a base form with a title strip docked on top, a footer row of action buttons docked at
 * the bottom, and a split container filling the space between. Each footer button sits in its own
 * panel in a one-row table whose outer columns take 50% each, so the buttons stay centered. On
 * Load, five of the button panels take their button's visibility.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Label = ObvaVo.Windows.Forms.Label;
using Button = ObvaVo.Windows.Forms.Button;
using Panel = System.Windows.Forms.Panel;

namespace BellaVan.Definition
{
    /// <summary>
    /// The controls are public so derived forms can set the title text and hide buttons before Load
    /// runs.
    /// </summary>
    public class frmJaltelinHeaderFooterList : frmJaltelin
    {
        private IContainer components;

        public Panel pnlTitleJaltelin;

        public Panel pnlFooterJaltelin;

        public Button btnHelpJaltelin;

        public Panel pnlHelpJaltelin;

        public Label lblTitrJaltelin;

        public TableLayoutPanel tblLayoutJaltelin;

        public Button btnSaveJaltelin;

        public Button btnSavePrintJaltelin;

        public Button btnPrintJaltelin;

        public Button btnDeleteJaltelin;

        public Button btnCancelJaltelin;

        public Button btnExitJaltelin;

        private Panel pnlbtnSaveJaltelin;

        private Panel pnlbtnSavePrintJaltelin;

        private Panel pnlbtnPrintJaltelin;

        private Panel pnlbtnDeleteJaltelin;

        private Panel pnlbtnCancelJaltelin;

        private Panel pnlbtnExitJaltelin;

        public SplitContainer spltContainerJaltelin;

        public frmJaltelinHeaderFooterList()
        {
            InitializeComponent();
        }

        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {

        }

        private void frmJaltelinHeaderFooterList_Load(object sender, EventArgs e)
        {
            // Table columns 1–6 auto-size, so a hidden panel takes no width and the remaining
            // buttons close up around the center.
            pnlbtnCancelJaltelin.Visible = btnCancelJaltelin.Visible ? true : false;
            pnlbtnDeleteJaltelin.Visible = btnDeleteJaltelin.Visible ? true : false;
            pnlbtnPrintJaltelin.Visible = btnPrintJaltelin.Visible ? true : false;
            pnlbtnSavePrintJaltelin.Visible = btnSavePrintJaltelin.Visible ? true : false;
            pnlbtnSaveJaltelin.Visible = btnSaveJaltelin.Visible ? true : false;
        }

        /// <summary>
        /// The container also owns the custom buttons, which are built with this.components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmJaltelinHeaderFooterList));
            this.pnlFooterJaltelin = new System.Windows.Forms.Panel();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnSavePrintJaltelin = new System.Windows.Forms.Panel();
            this.btnSavePrintJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnPrintJaltelin = new System.Windows.Forms.Panel();
            this.btnPrintJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnDeleteJaltelin = new System.Windows.Forms.Panel();
            this.btnDeleteJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnCancelJaltelin = new System.Windows.Forms.Panel();
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlTitleJaltelin = new System.Windows.Forms.Panel();
            this.lblTitrJaltelin = new ObvaVo.Windows.Forms.Label();
            this.pnlHelpJaltelin = new System.Windows.Forms.Panel();
            this.btnHelpJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.spltContainerJaltelin = new System.Windows.Forms.SplitContainer();
            this.pnlFooterJaltelin.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnSavePrintJaltelin.SuspendLayout();
            this.pnlbtnPrintJaltelin.SuspendLayout();
            this.pnlbtnDeleteJaltelin.SuspendLayout();
            this.pnlbtnCancelJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.pnlTitleJaltelin.SuspendLayout();
            this.pnlHelpJaltelin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spltContainerJaltelin)).BeginInit();
            this.spltContainerJaltelin.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlFooterJaltelin
            // 
            this.pnlFooterJaltelin.Controls.Add(this.tblLayoutJaltelin);
            this.pnlFooterJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlFooterJaltelin.Location = new System.Drawing.Point(0, 465);
            this.pnlFooterJaltelin.Name = "pnlFooterJaltelin";
            this.pnlFooterJaltelin.Size = new System.Drawing.Size(850, 53);
            this.pnlFooterJaltelin.TabIndex = 0;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.InsetDouble;
            this.tblLayoutJaltelin.ColumnCount = 8;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSavePrintJaltelin, 2, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnPrintJaltelin, 3, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnDeleteJaltelin, 4, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnCancelJaltelin, 5, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 6, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 0);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(850, 53);
            this.tblLayoutJaltelin.TabIndex = 0;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(614, 6);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(79, 41);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
            // 
            // btnSaveJaltelin
            // 
            this.btnSaveJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSaveJaltelin.FlatAppearance.BorderSize = 0;
            this.btnSaveJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Image = global::BellaVan.Properties.Resources.checks;
            this.btnSaveJaltelin.Image_On_Focuse = null;
            this.btnSaveJaltelin.Image_On_Lost_Focuse = null;
            this.btnSaveJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(79, 41);
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Text = "ذخیره\r\n (F2)\r\n";
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseCompatibleTextRendering = true;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Click += new System.EventHandler(this.btnSaveJaltelin_Click);
            // 
            // pnlbtnSavePrintJaltelin
            // 
            this.pnlbtnSavePrintJaltelin.Controls.Add(this.btnSavePrintJaltelin);
            this.pnlbtnSavePrintJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSavePrintJaltelin.Location = new System.Drawing.Point(499, 6);
            this.pnlbtnSavePrintJaltelin.Name = "pnlbtnSavePrintJaltelin";
            this.pnlbtnSavePrintJaltelin.Size = new System.Drawing.Size(106, 41);
            this.pnlbtnSavePrintJaltelin.TabIndex = 0;
            // 
            // btnSavePrintJaltelin
            // 
            this.btnSavePrintJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSavePrintJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSavePrintJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSavePrintJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSavePrintJaltelin.FlatAppearance.BorderSize = 0;
            this.btnSavePrintJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSavePrintJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSavePrintJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSavePrintJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSavePrintJaltelin.Image_On_Focuse = null;
            this.btnSavePrintJaltelin.Image_On_Lost_Focuse = null;
            this.btnSavePrintJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSavePrintJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnSavePrintJaltelin.Name = "btnSavePrintJaltelin";
            this.btnSavePrintJaltelin.Size = new System.Drawing.Size(106, 41);
            this.btnSavePrintJaltelin.TabIndex = 0;
            this.btnSavePrintJaltelin.Text = "ذخیره چاپ\r\n(F4)";
            this.btnSavePrintJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSavePrintJaltelin.UseCompatibleTextRendering = true;
            this.btnSavePrintJaltelin.UseVisualStyleBackColor = true;
            // 
            // pnlbtnPrintJaltelin
            // 
            this.pnlbtnPrintJaltelin.Controls.Add(this.btnPrintJaltelin);
            this.pnlbtnPrintJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnPrintJaltelin.Location = new System.Drawing.Point(403, 6);
            this.pnlbtnPrintJaltelin.Name = "pnlbtnPrintJaltelin";
            this.pnlbtnPrintJaltelin.Size = new System.Drawing.Size(87, 41);
            this.pnlbtnPrintJaltelin.TabIndex = 0;
            // 
            // btnPrintJaltelin
            // 
            this.btnPrintJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnPrintJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnPrintJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPrintJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnPrintJaltelin.FlatAppearance.BorderSize = 0;
            this.btnPrintJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPrintJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnPrintJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnPrintJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnPrintJaltelin.Image = global::BellaVan.Properties.Resources.printer2;
            this.btnPrintJaltelin.Image_On_Focuse = null;
            this.btnPrintJaltelin.Image_On_Lost_Focuse = null;
            this.btnPrintJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnPrintJaltelin.Name = "btnPrintJaltelin";
            this.btnPrintJaltelin.Size = new System.Drawing.Size(87, 41);
            this.btnPrintJaltelin.TabIndex = 0;
            this.btnPrintJaltelin.Text = "چاپ\r\n(Ctrl+P)\r\n";
            this.btnPrintJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnPrintJaltelin.UseCompatibleTextRendering = true;
            this.btnPrintJaltelin.UseVisualStyleBackColor = true;
            // 
            // pnlbtnDeleteJaltelin
            // 
            this.pnlbtnDeleteJaltelin.Controls.Add(this.btnDeleteJaltelin);
            this.pnlbtnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnDeleteJaltelin.Location = new System.Drawing.Point(328, 6);
            this.pnlbtnDeleteJaltelin.Name = "pnlbtnDeleteJaltelin";
            this.pnlbtnDeleteJaltelin.Size = new System.Drawing.Size(66, 41);
            this.pnlbtnDeleteJaltelin.TabIndex = 0;
            // 
            // btnDeleteJaltelin
            // 
            this.btnDeleteJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnDeleteJaltelin.FlatAppearance.BorderSize = 0;
            this.btnDeleteJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnDeleteJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Image = global::BellaVan.Properties.Resources.delete2;
            this.btnDeleteJaltelin.Image_On_Focuse = null;
            this.btnDeleteJaltelin.Image_On_Lost_Focuse = null;
            this.btnDeleteJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnDeleteJaltelin.Name = "btnDeleteJaltelin";
            this.btnDeleteJaltelin.Size = new System.Drawing.Size(66, 41);
            this.btnDeleteJaltelin.TabIndex = 0;
            this.btnDeleteJaltelin.Text = "حذف";
            this.btnDeleteJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDeleteJaltelin.UseCompatibleTextRendering = true;
            this.btnDeleteJaltelin.UseVisualStyleBackColor = true;
            // 
            // pnlbtnCancelJaltelin
            // 
            this.pnlbtnCancelJaltelin.Controls.Add(this.btnCancelJaltelin);
            this.pnlbtnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(238, 6);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.Size = new System.Drawing.Size(81, 41);
            this.pnlbtnCancelJaltelin.TabIndex = 0;
            // 
            // btnCancelJaltelin
            // 
            this.btnCancelJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancelJaltelin.FlatAppearance.BorderSize = 0;
            this.btnCancelJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnCancelJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Image = global::BellaVan.Properties.Resources.redo1;
            this.btnCancelJaltelin.Image_On_Focuse = null;
            this.btnCancelJaltelin.Image_On_Lost_Focuse = null;
            this.btnCancelJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.Size = new System.Drawing.Size(81, 41);
            this.btnCancelJaltelin.TabIndex = 0;
            this.btnCancelJaltelin.Text = "منصرف";
            this.btnCancelJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancelJaltelin.UseVisualStyleBackColor = true;
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(158, 6);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(71, 41);
            this.pnlbtnExitJaltelin.TabIndex = 0;
            // 
            // btnExitJaltelin
            // 
            this.btnExitJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnExitJaltelin.FlatAppearance.BorderSize = 0;
            this.btnExitJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExitJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnExitJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Image = ((System.Drawing.Image)(resources.GetObject("btnExitJaltelin.Image")));
            this.btnExitJaltelin.Image_On_Focuse = null;
            this.btnExitJaltelin.Image_On_Lost_Focuse = null;
            this.btnExitJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.Size = new System.Drawing.Size(71, 41);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            // 
            // pnlTitleJaltelin
            // 
            this.pnlTitleJaltelin.BackColor = System.Drawing.SystemColors.Control;
            this.pnlTitleJaltelin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTitleJaltelin.Controls.Add(this.lblTitrJaltelin);
            this.pnlTitleJaltelin.Controls.Add(this.pnlHelpJaltelin);
            this.pnlTitleJaltelin.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitleJaltelin.Location = new System.Drawing.Point(0, 0);
            this.pnlTitleJaltelin.Name = "pnlTitleJaltelin";
            this.pnlTitleJaltelin.Size = new System.Drawing.Size(850, 65);
            this.pnlTitleJaltelin.TabIndex = 0;
            // 
            // lblTitrJaltelin
            // 
            this.lblTitrJaltelin.BackColor = System.Drawing.Color.Transparent;
            this.lblTitrJaltelin.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitrJaltelin.Font = new System.Drawing.Font("B Sina", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitrJaltelin.Location = new System.Drawing.Point(53, 0);
            this.lblTitrJaltelin.Name = "lblTitrJaltelin";
            this.lblTitrJaltelin.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitrJaltelin.Size = new System.Drawing.Size(795, 36);
            this.lblTitrJaltelin.TabIndex = 5;
            this.lblTitrJaltelin.Text = "تیتر";
            this.lblTitrJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlHelpJaltelin
            // 
            this.pnlHelpJaltelin.Controls.Add(this.btnHelpJaltelin);
            this.pnlHelpJaltelin.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlHelpJaltelin.Location = new System.Drawing.Point(0, 0);
            this.pnlHelpJaltelin.Name = "pnlHelpJaltelin";
            this.pnlHelpJaltelin.Size = new System.Drawing.Size(53, 63);
            this.pnlHelpJaltelin.TabIndex = 7;
            // 
            // btnHelpJaltelin
            // 
            this.btnHelpJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnHelpJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnHelpJaltelin.BackColor = System.Drawing.Color.Transparent;
            this.btnHelpJaltelin.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnHelpJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnHelpJaltelin.FlatAppearance.BorderSize = 0;
            this.btnHelpJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHelpJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnHelpJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnHelpJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnHelpJaltelin.Location = new System.Drawing.Point(6, 4);
            this.btnHelpJaltelin.Name = "btnHelpJaltelin";
            this.btnHelpJaltelin.Size = new System.Drawing.Size(47, 55);
            this.btnHelpJaltelin.TabIndex = 2;
            this.btnHelpJaltelin.UseVisualStyleBackColor = false;
            // 
            // spltContainerJaltelin
            // 
            this.spltContainerJaltelin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.spltContainerJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spltContainerJaltelin.Location = new System.Drawing.Point(0, 65);
            this.spltContainerJaltelin.Name = "spltContainerJaltelin";
            // 
            // spltContainerJaltelin.Panel1
            // 
            this.spltContainerJaltelin.Panel1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            // 
            // spltContainerJaltelin.Panel2
            // 
            this.spltContainerJaltelin.Panel2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.spltContainerJaltelin.Size = new System.Drawing.Size(850, 400);
            this.spltContainerJaltelin.SplitterDistance = 240;
            this.spltContainerJaltelin.TabIndex = 2;
            // 
            // frmJaltelinHeaderFooterList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(850, 518);
            this.Controls.Add(this.spltContainerJaltelin);
            this.Controls.Add(this.pnlFooterJaltelin);
            this.Controls.Add(this.pnlTitleJaltelin);
            this.Name = "frmJaltelinHeaderFooterList";
            this.Text = "frmJaltelinHeaderFooterList";
            this.Load += new System.EventHandler(this.frmJaltelinHeaderFooterList_Load);
            this.pnlFooterJaltelin.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnSavePrintJaltelin.ResumeLayout(false);
            this.pnlbtnPrintJaltelin.ResumeLayout(false);
            this.pnlbtnDeleteJaltelin.ResumeLayout(false);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.pnlTitleJaltelin.ResumeLayout(false);
            this.pnlHelpJaltelin.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spltContainerJaltelin)).EndInit();
            this.spltContainerJaltelin.ResumeLayout(false);
            this.ResumeLayout(false);

}
    }
}
