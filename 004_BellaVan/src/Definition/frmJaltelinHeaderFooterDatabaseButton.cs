/*
 * Gives frmJaltelin a title header, a body panel that fills the middle of the form and a footer
 * with one row of action buttons. Each footer button sits in its own panel in an eight-column
 * table, and the two outer percent columns share the width left over. Each time the form is
 * activated, it sets whether the panels of five buttons are shown from clsDocActions.OwnVisible;
 * the exit panel keeps its designed state.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace BellaVan.Definition
{
    public class frmJaltelinHeaderFooterDatabaseButton : frmJaltelin
    {
        private IContainer components = null;
        public Panel pnlFooterJaltelin;
        public TableLayoutPanel tblLayoutJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnSavePrintJaltelin;
        public ObvaVo.Windows.Forms.Button btnPrintJaltelin;
        public ObvaVo.Windows.Forms.Button btnDeleteJaltelin;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        public Panel pnlTitleJaltelin;
        public ObvaVo.Windows.Forms.Label lblTitrJaltelin;
        protected ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody_Header_Jaltelin;
        public ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody_Body_Jaltelin;
        public Panel pnlbtnSaveJaltelin;
        public Panel pnlbtnSavePrintJaltelin;
        public Panel pnlbtnPrintJaltelin;
        public Panel pnlbtnDeleteJaltelin;
        public Panel pnlbtnCancelJaltelin;
        public Panel pnlbtnExitJaltelin;

        public frmJaltelinHeaderFooterDatabaseButton()
        {
            InitializeComponent();
        }

        private void frmJaltelinHeaderFooterDatabaseButton_Load(object sender, EventArgs e)
        {

        }

        private void frmJaltelinHeaderFooterDatabaseButton_Activated(object sender, EventArgs e)
        {
            // This runs on every Activated event, so the footer panels are checked again each time
            // the form comes back to the front.
            pnlbtnCancelJaltelin.Visible = clsDocActions.OwnVisible(btnCancelJaltelin);
            pnlbtnDeleteJaltelin.Visible = clsDocActions.OwnVisible(btnDeleteJaltelin);
            pnlbtnPrintJaltelin.Visible = clsDocActions.OwnVisible(btnPrintJaltelin);
            pnlbtnSavePrintJaltelin.Visible = clsDocActions.OwnVisible(btnSavePrintJaltelin);
            pnlbtnSaveJaltelin.Visible = clsDocActions.OwnVisible(btnSaveJaltelin);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The body is added to Controls before the title and footer, so it docks last and fills
        /// only the space between them.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmJaltelinHeaderFooterDatabaseButton));
            this.panelHeaderFooterBody_Body_Jaltelin = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.pnlTitleJaltelin = new System.Windows.Forms.Panel();
            this.panelHeaderFooterBody_Header_Jaltelin = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblTitrJaltelin = new ObvaVo.Windows.Forms.Label();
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
            this.pnlTitleJaltelin.SuspendLayout();
            this.panelHeaderFooterBody_Header_Jaltelin.SuspendLayout();
            this.pnlFooterJaltelin.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnSavePrintJaltelin.SuspendLayout();
            this.pnlbtnPrintJaltelin.SuspendLayout();
            this.pnlbtnDeleteJaltelin.SuspendLayout();
            this.pnlbtnCancelJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeaderFooterBody_Body_Jaltelin
            // 
            this.panelHeaderFooterBody_Body_Jaltelin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(254)))), ((int)(((byte)(255)))));
            this.panelHeaderFooterBody_Body_Jaltelin.BodyBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(254)))), ((int)(((byte)(255)))));
            this.panelHeaderFooterBody_Body_Jaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeaderFooterBody_Body_Jaltelin.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody_Body_Jaltelin.Location = new System.Drawing.Point(0, 48);
            this.panelHeaderFooterBody_Body_Jaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody_Body_Jaltelin.Name = "panelHeaderFooterBody_Body_Jaltelin";
            this.panelHeaderFooterBody_Body_Jaltelin.Size = new System.Drawing.Size(706, 387);
            this.panelHeaderFooterBody_Body_Jaltelin.TabIndex = 1;
            this.panelHeaderFooterBody_Body_Jaltelin.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Body;
            // 
            // pnlTitleJaltelin
            // 
            this.pnlTitleJaltelin.BackColor = System.Drawing.SystemColors.Control;
            this.pnlTitleJaltelin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTitleJaltelin.Controls.Add(this.panelHeaderFooterBody_Header_Jaltelin);
            this.pnlTitleJaltelin.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitleJaltelin.Location = new System.Drawing.Point(0, 0);
            this.pnlTitleJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlTitleJaltelin.Name = "pnlTitleJaltelin";
            this.pnlTitleJaltelin.Size = new System.Drawing.Size(706, 48);
            this.pnlTitleJaltelin.TabIndex = 0;
            // 
            // panelHeaderFooterBody_Header_Jaltelin
            // 
            this.panelHeaderFooterBody_Header_Jaltelin.Controls.Add(this.lblTitrJaltelin);
            this.panelHeaderFooterBody_Header_Jaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeaderFooterBody_Header_Jaltelin.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody_Header_Jaltelin.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody_Header_Jaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody_Header_Jaltelin.Name = "panelHeaderFooterBody_Header_Jaltelin";
            this.panelHeaderFooterBody_Header_Jaltelin.Size = new System.Drawing.Size(704, 46);
            this.panelHeaderFooterBody_Header_Jaltelin.TabIndex = 0;
            this.panelHeaderFooterBody_Header_Jaltelin.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // lblTitrJaltelin
            // 
            this.lblTitrJaltelin.BackColor = System.Drawing.Color.Transparent;
            this.lblTitrJaltelin.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitrJaltelin.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitrJaltelin.ForeColor = System.Drawing.Color.Black;
            this.lblTitrJaltelin.Location = new System.Drawing.Point(0, 0);
            this.lblTitrJaltelin.Name = "lblTitrJaltelin";
            this.lblTitrJaltelin.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitrJaltelin.Size = new System.Drawing.Size(704, 32);
            this.lblTitrJaltelin.TabIndex = 5;
            this.lblTitrJaltelin.Text = "تیتر";
            this.lblTitrJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlFooterJaltelin
            // 
            this.pnlFooterJaltelin.Controls.Add(this.tblLayoutJaltelin);
            this.pnlFooterJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlFooterJaltelin.Location = new System.Drawing.Point(0, 435);
            this.pnlFooterJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlFooterJaltelin.Name = "pnlFooterJaltelin";
            this.pnlFooterJaltelin.Size = new System.Drawing.Size(706, 66);
            this.pnlFooterJaltelin.TabIndex = 5;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.tblLayoutJaltelin.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.InsetDouble;
            this.tblLayoutJaltelin.ColumnCount = 8;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 26.66667F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 73.33334F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSavePrintJaltelin, 2, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnPrintJaltelin, 3, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnDeleteJaltelin, 4, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnCancelJaltelin, 5, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 6, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 0);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(706, 66);
            this.tblLayoutJaltelin.TabIndex = 0;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(538, 7);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(154, 52);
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
            this.btnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(154, 52);
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Text = "ذخیره\r\n (F2)\r\n";
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseCompatibleTextRendering = true;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            // 
            // pnlbtnSavePrintJaltelin
            // 
            this.pnlbtnSavePrintJaltelin.Controls.Add(this.btnSavePrintJaltelin);
            this.pnlbtnSavePrintJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSavePrintJaltelin.Location = new System.Drawing.Point(408, 7);
            this.pnlbtnSavePrintJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSavePrintJaltelin.Name = "pnlbtnSavePrintJaltelin";
            this.pnlbtnSavePrintJaltelin.Size = new System.Drawing.Size(121, 52);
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
            this.btnSavePrintJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSavePrintJaltelin.Name = "btnSavePrintJaltelin";
            this.btnSavePrintJaltelin.Size = new System.Drawing.Size(121, 52);
            this.btnSavePrintJaltelin.TabIndex = 0;
            this.btnSavePrintJaltelin.Text = "ذخیره چاپ\r\n(F4)";
            this.btnSavePrintJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSavePrintJaltelin.UseCompatibleTextRendering = true;
            this.btnSavePrintJaltelin.UseVisualStyleBackColor = true;
            this.btnSavePrintJaltelin.Visible = false;
            // 
            // pnlbtnPrintJaltelin
            // 
            this.pnlbtnPrintJaltelin.Controls.Add(this.btnPrintJaltelin);
            this.pnlbtnPrintJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnPrintJaltelin.Location = new System.Drawing.Point(300, 7);
            this.pnlbtnPrintJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnPrintJaltelin.Name = "pnlbtnPrintJaltelin";
            this.pnlbtnPrintJaltelin.Size = new System.Drawing.Size(99, 52);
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
            this.btnPrintJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrintJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnPrintJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnPrintJaltelin.Name = "btnPrintJaltelin";
            this.btnPrintJaltelin.Size = new System.Drawing.Size(99, 52);
            this.btnPrintJaltelin.TabIndex = 0;
            this.btnPrintJaltelin.Text = "چاپ\r\n(Ctrl+P)\r\n";
            this.btnPrintJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnPrintJaltelin.UseCompatibleTextRendering = true;
            this.btnPrintJaltelin.UseVisualStyleBackColor = true;
            this.btnPrintJaltelin.Visible = false;
            // 
            // pnlbtnDeleteJaltelin
            // 
            this.pnlbtnDeleteJaltelin.Controls.Add(this.btnDeleteJaltelin);
            this.pnlbtnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnDeleteJaltelin.Location = new System.Drawing.Point(216, 7);
            this.pnlbtnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnDeleteJaltelin.Name = "pnlbtnDeleteJaltelin";
            this.pnlbtnDeleteJaltelin.Size = new System.Drawing.Size(75, 52);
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
            this.btnDeleteJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnDeleteJaltelin.Name = "btnDeleteJaltelin";
            this.btnDeleteJaltelin.Size = new System.Drawing.Size(75, 52);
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
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(114, 7);
            this.pnlbtnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.Size = new System.Drawing.Size(93, 52);
            this.pnlbtnCancelJaltelin.TabIndex = 0;
            // 
            // btnCancelJaltelin
            // 
            this.btnCancelJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.CausesValidation = false;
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
            this.btnCancelJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.Size = new System.Drawing.Size(93, 52);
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
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(24, 7);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(81, 52);
            this.pnlbtnExitJaltelin.TabIndex = 0;
            // 
            // btnExitJaltelin
            // 
            this.btnExitJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.CausesValidation = false;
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
            this.btnExitJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.Size = new System.Drawing.Size(81, 52);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            // 
            // frmJaltelinHeaderFooterDatabaseButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(706, 501);
            this.Controls.Add(this.panelHeaderFooterBody_Body_Jaltelin);
            this.Controls.Add(this.pnlTitleJaltelin);
            this.Controls.Add(this.pnlFooterJaltelin);
            this.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.Name = "frmJaltelinHeaderFooterDatabaseButton";
            this.Text = "frmJaltelinHeaderFooterDatabaseButton";
            this.Activated += new System.EventHandler(this.frmJaltelinHeaderFooterDatabaseButton_Activated);
            this.Load += new System.EventHandler(this.frmJaltelinHeaderFooterDatabaseButton_Load);
            this.pnlTitleJaltelin.ResumeLayout(false);
            this.panelHeaderFooterBody_Header_Jaltelin.ResumeLayout(false);
            this.pnlFooterJaltelin.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnSavePrintJaltelin.ResumeLayout(false);
            this.pnlbtnPrintJaltelin.ResumeLayout(false);
            this.pnlbtnDeleteJaltelin.ResumeLayout(false);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
