namespace BellaVan
{
    partial class frmSmsList
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn1 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn2 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn3 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn5 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewCheckBoxColumn gridViewCheckBoxColumn1 = new Telerik.WinControls.UI.GridViewCheckBoxColumn();
            Telerik.WinControls.UI.GridViewCommandColumn gridViewCommandColumn1 = new Telerik.WinControls.UI.GridViewCommandColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn6 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn7 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn8 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            this.bakSendSms = new System.ComponentModel.BackgroundWorker();
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnshow = new ObvaVo.Windows.Forms.Button(this.components);
            this.cmbSendStatus = new ObvaVo.Windows.Forms.ComboBox();
            this.mskDateTo = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.mskDateFrom = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.button4 = new ObvaVo.Windows.Forms.Button(this.components);
            this.button3 = new ObvaVo.Windows.Forms.Button(this.components);
            this.button2 = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).BeginInit();
            this.panelHeaderFooterBody3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // bakSendSms
            // 
            this.bakSendSms.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bakSendSms_DoWork);
            // 
            // radGridView1
            // 
            this.radGridView1.AutoSizeRows = true;
            this.radGridView1.BeginEditMode = Telerik.WinControls.RadGridViewBeginEditMode.BeginEditProgrammatically;
            this.radGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radGridView1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radGridView1.Location = new System.Drawing.Point(0, 102);
            this.radGridView1.MasterTemplate.AllowDeleteRow = false;
            this.radGridView1.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewDateTimeColumn1.FieldName = "MessageDateTime";
            gridViewDateTimeColumn1.HeaderText = "تاریخ ثبت";
            gridViewDateTimeColumn1.Name = "clmDateOfOperation";
            gridViewDateTimeColumn1.Width = 95;
            gridViewDateTimeColumn1.WrapText = true;
            gridViewTextBoxColumn1.FieldName = "MessageName";
            gridViewTextBoxColumn1.HeaderText = "نوع پیام";
            gridViewTextBoxColumn1.Name = "clmMessageType";
            gridViewTextBoxColumn1.Width = 48;
            gridViewTextBoxColumn1.WrapText = true;
            gridViewTextBoxColumn2.FieldName = "Number";
            gridViewTextBoxColumn2.HeaderText = "گیرنده";
            gridViewTextBoxColumn2.Name = "clmNumber";
            gridViewTextBoxColumn2.Width = 113;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.FieldName = "Message";
            gridViewTextBoxColumn3.HeaderText = "متن پیام";
            gridViewTextBoxColumn3.Name = "clmMessageText";
            gridViewTextBoxColumn3.Width = 230;
            gridViewTextBoxColumn3.WrapText = true;
            gridViewDateTimeColumn2.FieldName = "MessageSendFromDateTime";
            gridViewDateTimeColumn2.HeaderText = "زمان ارسال";
            gridViewDateTimeColumn2.Name = "زمان ارسال";
            gridViewDateTimeColumn2.Width = 95;
            gridViewDateTimeColumn2.WrapText = true;
            gridViewTextBoxColumn4.FieldName = "MessageRefrenceID";
            gridViewTextBoxColumn4.HeaderText = "کد دریافتی";
            gridViewTextBoxColumn4.Name = "clmMessageReturnCode";
            gridViewTextBoxColumn4.Width = 103;
            gridViewDateTimeColumn3.FieldName = "DeliveryDateTime";
            gridViewDateTimeColumn3.HeaderText = "زمان تحویل";
            gridViewDateTimeColumn3.Name = "clmDeliveryDateTime";
            gridViewDateTimeColumn3.Width = 95;
            gridViewDateTimeColumn3.WrapText = true;
            gridViewTextBoxColumn5.FieldName = "CountOfSent";
            gridViewTextBoxColumn5.HeaderText = "تعداد دفعات ارسال";
            gridViewTextBoxColumn5.HeaderTextAlignment = System.Drawing.ContentAlignment.BottomCenter;
            gridViewTextBoxColumn5.Name = "clmCountOFSend";
            gridViewTextBoxColumn5.Width = 55;
            gridViewTextBoxColumn5.WrapText = true;
            gridViewCheckBoxColumn1.FieldName = "IsSend";
            gridViewCheckBoxColumn1.HeaderText = "وضعیت ارسال";
            gridViewCheckBoxColumn1.Name = "clmSendStatusChekBox";
            gridViewCheckBoxColumn1.Width = 55;
            gridViewCheckBoxColumn1.WrapText = true;
            gridViewCommandColumn1.HeaderText = "ارسال مجدد";
            gridViewCommandColumn1.Name = "clmSendAgain";
            gridViewCommandColumn1.Width = 44;
            gridViewCommandColumn1.WrapText = true;
            gridViewTextBoxColumn6.FieldName = "MessageDetailsID";
            gridViewTextBoxColumn6.HeaderText = "MessageDetailsID";
            gridViewTextBoxColumn6.IsVisible = false;
            gridViewTextBoxColumn6.Name = "clmMessageDetailsID";
            gridViewTextBoxColumn6.Width = 44;
            gridViewTextBoxColumn7.FieldName = "MessageID";
            gridViewTextBoxColumn7.HeaderText = "MessageID";
            gridViewTextBoxColumn7.IsVisible = false;
            gridViewTextBoxColumn7.Name = "clmMessageID";
            gridViewTextBoxColumn8.HeaderText = "وضعیت ارسال مجدد";
            gridViewTextBoxColumn8.Name = "clmErrorMessage";
            gridViewTextBoxColumn8.Width = 97;
            gridViewTextBoxColumn8.WrapText = true;
            this.radGridView1.MasterTemplate.Columns.Add(gridViewDateTimeColumn1);
            this.radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn1);
            this.radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn2);
            this.radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn3);
            this.radGridView1.MasterTemplate.Columns.Add(gridViewDateTimeColumn2);
            this.radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn4);
            this.radGridView1.MasterTemplate.Columns.Add(gridViewDateTimeColumn3);
            this.radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn5);
            this.radGridView1.MasterTemplate.Columns.Add(gridViewCheckBoxColumn1);
            this.radGridView1.MasterTemplate.Columns.Add(gridViewCommandColumn1);
            this.radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn6);
            this.radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn7);
            this.radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn8);
            this.radGridView1.MasterTemplate.EnableAlternatingRowColor = true;
            this.radGridView1.Name = "radGridView1";
            this.radGridView1.Size = new System.Drawing.Size(1040, 544);
            this.radGridView1.TabIndex = 4;
            this.radGridView1.Text = "radGridView1";
            this.radGridView1.CellFormatting += radGridView1_CellFormatting;
            this.radGridView1.CellClick += radGridView1_CellClick;
            this.radGridView1.DoubleClick += radGridView1_DoubleClick;
            // 
            // panelHeaderFooterBody3
            // 
            this.panelHeaderFooterBody3.Controls.Add(this.panel1);
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 57);
            this.panelHeaderFooterBody3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(1040, 45);
            this.panelHeaderFooterBody3.TabIndex = 3;
            this.panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType._None;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnshow);
            this.panel1.Controls.Add(this.cmbSendStatus);
            this.panel1.Controls.Add(this.mskDateTo);
            this.panel1.Controls.Add(this.mskDateFrom);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(133, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(907, 45);
            this.panel1.TabIndex = 6;
            // 
            // btnshow
            // 
            this.btnshow.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnshow.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnshow.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnshow.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnshow.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnshow.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnshow.Image_On_Focuse = null;
            this.btnshow.Image_On_Lost_Focuse = null;
            this.btnshow.Location = new System.Drawing.Point(115, 7);
            this.btnshow.Name = "btnshow";
            this.btnshow.Size = new System.Drawing.Size(102, 28);
            this.btnshow.TabIndex = 7;
            this.btnshow.Text = "نمایش";
            this.btnshow.UseVisualStyleBackColor = true;
            this.btnshow.Click += new System.EventHandler(this.btnshow_Click);
            // 
            // cmbSendStatus
            // 
            this.cmbSendStatus.FormattingEnabled = true;
            this.cmbSendStatus.Items.AddRange(new object[] { "کلیه پیام ها", "ارسال شده", "ارسال نشده" });
            this.cmbSendStatus.Location = new System.Drawing.Point(365, 7);
            this.cmbSendStatus.Name = "cmbSendStatus";
            this.cmbSendStatus.Size = new System.Drawing.Size(121, 28);
            this.cmbSendStatus.TabIndex = 12;
            this.cmbSendStatus.Visible = false;
            // 
            // mskDateTo
            // 
            this.mskDateTo.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskDateTo.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskDateTo.English_Date = new System.DateTime(((long)(0)));
            this.mskDateTo.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.mskDateTo.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskDateTo.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskDateTo.Location = new System.Drawing.Point(606, 7);
            this.mskDateTo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mskDateTo.Masked = ObvaVo.Windows.Forms.Mask.Persian;
            this.mskDateTo.Name = "mskDateTo";
            this.mskDateTo.Persian_Date = null;
            this.mskDateTo.Size = new System.Drawing.Size(88, 27);
            this.mskDateTo.TabIndex = 11;
            this.mskDateTo.Text = "13";
            this.mskDateTo.YearForMask = 0;
            // 
            // mskDateFrom
            // 
            this.mskDateFrom.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskDateFrom.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskDateFrom.English_Date = new System.DateTime(((long)(0)));
            this.mskDateFrom.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.mskDateFrom.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskDateFrom.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskDateFrom.Location = new System.Drawing.Point(750, 7);
            this.mskDateFrom.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mskDateFrom.Masked = ObvaVo.Windows.Forms.Mask.Persian;
            this.mskDateFrom.Name = "mskDateFrom";
            this.mskDateFrom.Persian_Date = null;
            this.mskDateFrom.Size = new System.Drawing.Size(88, 27);
            this.mskDateFrom.TabIndex = 10;
            this.mskDateFrom.Text = "13";
            this.mskDateFrom.YearForMask = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label3.Location = new System.Drawing.Point(495, 11);
            this.label3.Name = "label3";
            this.label3.Opacity = 0;
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(105, 18);
            this.label3.TabIndex = 9;
            this.label3.Text = "وضعیت ارسال :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label3.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label2.Location = new System.Drawing.Point(698, 11);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(46, 18);
            this.label2.TabIndex = 8;
            this.label2.Text = "تاریخ :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.Location = new System.Drawing.Point(844, 11);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(60, 18);
            this.label1.TabIndex = 6;
            this.label1.Text = "از تاریخ :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.Controls.Add(this.button4);
            this.panelHeaderFooterBody2.Controls.Add(this.button3);
            this.panelHeaderFooterBody2.Controls.Add(this.button2);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 646);
            this.panelHeaderFooterBody2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(1040, 57);
            this.panelHeaderFooterBody2.TabIndex = 2;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType._None;
            // 
            // button4
            // 
            this.button4.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button4.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button4.Font = new System.Drawing.Font("Tahoma", 10F);
            this.button4.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button4.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button4.Image_On_Focuse = null;
            this.button4.Image_On_Lost_Focuse = null;
            this.button4.Location = new System.Drawing.Point(12, 9);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(163, 39);
            this.button4.TabIndex = 2;
            this.button4.Text = "خروج";
            this.button4.UseVisualStyleBackColor = true;
            // 
            // button3
            // 
            this.button3.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button3.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button3.Font = new System.Drawing.Font("Tahoma", 10F);
            this.button3.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button3.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button3.Image_On_Focuse = null;
            this.button3.Image_On_Lost_Focuse = null;
            this.button3.Location = new System.Drawing.Point(380, 9);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(271, 39);
            this.button3.TabIndex = 2;
            this.button3.Text = "ارسال مجدد کلیه پیام ها";
            this.button3.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button2.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button2.Font = new System.Drawing.Font("Tahoma", 10F);
            this.button2.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button2.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button2.Image_On_Focuse = null;
            this.button2.Image_On_Lost_Focuse = null;
            this.button2.Location = new System.Drawing.Point(657, 9);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(271, 39);
            this.button2.TabIndex = 2;
            this.button2.Text = "ارسال مجدد پیام های به مقصد نرسیده";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(1040, 57);
            this.panelHeaderFooterBody1.TabIndex = 1;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType._None;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.Location = new System.Drawing.Point(700, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 0;
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(340, 57);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "گزارش پیامک";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // frmSmsList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1040, 703);
            this.Controls.Add(this.radGridView1);
            this.Controls.Add(this.panelHeaderFooterBody3);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Margin = new System.Windows.Forms.Padding(5, 8, 5, 8);
            this.Name = "frmSmsList";
            this.Text = "گزارش پیامک";
            this.Shown += new System.EventHandler(this.frmSmsList_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).EndInit();
            this.panelHeaderFooterBody3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private BellaVan.TblSmsSetting tsms = new BellaVan.TblSmsSetting();
        private System.Collections.Generic.List<BellaVan.TblMessageDetail> TblMessageDetailInstance = new System.Collections.Generic.List<BellaVan.TblMessageDetail>();
        private object smsList;
        private long lngMessageID;

        public ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody3;
        private Telerik.WinControls.UI.RadGridView radGridView1;
        private ObvaVo.Windows.Forms.Button button4;
        private ObvaVo.Windows.Forms.Button button3;
        private ObvaVo.Windows.Forms.Button button2;
        private System.Windows.Forms.Panel panel1;
        private ObvaVo.Windows.Forms.Button btnshow;
        private ObvaVo.Windows.Forms.ComboBox cmbSendStatus;
        private ObvaVo.Windows.Forms.MaskedTextBox mskDateTo;
        private ObvaVo.Windows.Forms.MaskedTextBox mskDateFrom;
        private ObvaVo.Windows.Forms.Label label3;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.Label label1;
        private System.ComponentModel.BackgroundWorker bakSendSms;
    }
}
