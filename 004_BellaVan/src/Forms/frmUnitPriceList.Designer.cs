namespace BellaVan.Forms
{
    partial class frmUnitPriceList
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        public ObvaVo.Windows.Forms.Button btnOk;
        public ObvaVo.Windows.Forms.Button button1;
        public ObvaVo.Windows.Forms.Label lblTitr;
        protected internal Telerik.WinControls.UI.RadGridView grdPriceList;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn1 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btnOk = new ObvaVo.Windows.Forms.Button(this.components);
            this.button1 = new ObvaVo.Windows.Forms.Button(this.components);
            this.grdPriceList = new Telerik.WinControls.UI.RadGridView();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdPriceList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdPriceList.MasterTemplate)).BeginInit();
            this.SuspendLayout();
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(580, 49);
            this.panelHeaderFooterBody1.TabIndex = 5;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Child;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 0;
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(580, 49);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "لیست قیمت فروش ";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 4;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this.btnOk, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.button1, 2, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 392);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(580, 38);
            this.tableLayoutPanel2.TabIndex = 6;
            // 
            // btnOk
            // 
            this.btnOk.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOk.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnOk.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Image = global::BellaVan.Properties.Resources.check;
            this.btnOk.Image_On_Focuse = null;
            this.btnOk.Image_On_Lost_Focuse = null;
            this.btnOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOk.Location = new System.Drawing.Point(198, 4);
            this.btnOk.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(108, 30);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "تایید";
            this.btnOk.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOk.UseCompatibleTextRendering = true;
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // button1
            // 
            this.button1.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button1.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Font = new System.Drawing.Font("Tahoma", 10F);
            this.button1.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button1.Image = global::BellaVan.Properties.Resources.redo1;
            this.button1.Image_On_Focuse = null;
            this.button1.Image_On_Lost_Focuse = null;
            this.button1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button1.Location = new System.Drawing.Point(84, 4);
            this.button1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(108, 30);
            this.button1.TabIndex = 1;
            this.button1.Text = "منصرف";
            this.button1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.button1.UseCompatibleTextRendering = true;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // grdPriceList
            // 
            this.grdPriceList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdPriceList.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.grdPriceList.Location = new System.Drawing.Point(0, 49);
            this.grdPriceList.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // grdPriceList
            // 
            this.grdPriceList.MasterTemplate.AllowAddNewRow = false;
            this.grdPriceList.MasterTemplate.AllowCellContextMenu = false;
            this.grdPriceList.MasterTemplate.AllowDeleteRow = false;
            this.grdPriceList.MasterTemplate.AllowDragToGroup = false;
            this.grdPriceList.MasterTemplate.AllowEditRow = false;
            this.grdPriceList.MasterTemplate.AutoGenerateColumns = false;
            this.grdPriceList.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.HeaderText = "نوع قیمت";
            gridViewTextBoxColumn1.Name = "clmUnitPriceName";
            gridViewTextBoxColumn1.Width = 400;
            gridViewTextBoxColumn1.WrapText = true;
            gridViewDecimalColumn1.FormatString = "{0:#,###0.####}";
            gridViewDecimalColumn1.HeaderText = "مبلغ فی";
            gridViewDecimalColumn1.Name = "clmUnitPriceAmount";
            gridViewDecimalColumn1.ThousandsSeparator = true;
            gridViewDecimalColumn1.Width = 160;
            this.grdPriceList.MasterTemplate.Columns.Add(gridViewTextBoxColumn1);
            this.grdPriceList.MasterTemplate.Columns.Add(gridViewDecimalColumn1);
            this.grdPriceList.MasterTemplate.EnableAlternatingRowColor = true;
            this.grdPriceList.MasterTemplate.EnableFiltering = true;
            this.grdPriceList.MasterTemplate.EnableGrouping = false;
            this.grdPriceList.Name = "grdPriceList";
            this.grdPriceList.ReadOnly = true;
            this.grdPriceList.Size = new System.Drawing.Size(580, 343);
            this.grdPriceList.TabIndex = 7;
            this.grdPriceList.Text = "radGridView1";
            this.grdPriceList.ThemeName = "ControlDefault";
            this.grdPriceList.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdPriceList_CellDoubleClick);
            this.grdPriceList.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.grdPriceList_PreviewKeyDown);
            // 
            // frmUnitPriceList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(580, 430);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.grdPriceList);
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.FormType = ObvaVo.Windows.Enumaration.FormType.MaterialForm;
            this.Name = "frmUnitPriceList";
            this.Text = "لیست قیمت فروش کالا";
            this.Shown += new System.EventHandler(this.frmUnitPriceList_Shown);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdPriceList.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdPriceList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
