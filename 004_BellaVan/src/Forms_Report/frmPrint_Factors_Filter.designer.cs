namespace BellaVan.Forms_Report
{
    partial class frmPrint_Factors_Filter
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if resources should be disposed; otherwise, false.</param>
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPrint_Factors_Filter));
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.groupBox1 = new ObvaVo.Windows.Forms.GroupBox();
            this.txtFactorNumberTo = new ObvaVo.Windows.Forms.TextBox();
            this.txtFactorNumberFrom = new ObvaVo.Windows.Forms.TextBox();
            this.label10 = new ObvaVo.Windows.Forms.Label();
            this.label11 = new ObvaVo.Windows.Forms.Label();
            this.mskTodate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.label4 = new ObvaVo.Windows.Forms.Label();
            this.lblTodate = new ObvaVo.Windows.Forms.Label();
            this.mskFromDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.chkFactorNumber = new ObvaVo.Windows.Forms.ChekBox();
            this.ucProductGroupSelect1 = new BellaVan.ucProductGroupSelect();
            this.chkTaTarikheSabteSerial = new ObvaVo.Windows.Forms.ChekBox();
            this.label9 = new ObvaVo.Windows.Forms.Label();
            this.cmbInvoiceType = new ObvaVo.Windows.Forms.ComboBox();
            this.label8 = new ObvaVo.Windows.Forms.Label();
            this.cmbSalesMan = new ObvaVo.Windows.Forms.ComboBox();
            this.label7 = new ObvaVo.Windows.Forms.Label();
            this.cmbFactorType = new ObvaVo.Windows.Forms.ComboBox();
            this.label5 = new ObvaVo.Windows.Forms.Label();
            this.cmbTaxType = new ObvaVo.Windows.Forms.ComboBox();
            this.ucRepositorySelect1 = new BellaVan.ucRepositorySelect();
            this.ucProductSelect1 = new BellaVan.ucProductSelect();
            this.ucCustomerSelect1 = new BellaVan.ucCustomerSelect();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnOk = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.groupBox1.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Black;
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.Location = new System.Drawing.Point(0, 51);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(708, 2);
            this.label2.TabIndex = 59;
            this.label2.Text = "label2";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(244)))), ((int)(((byte)(233)))));
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(708, 51);
            this.label1.TabIndex = 58;
            this.label1.Text = "گــــــــزارش خــــریـــد و فــــــــروش";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtFactorNumberTo);
            this.groupBox1.Controls.Add(this.txtFactorNumberFrom);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.mskTodate);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.lblTodate);
            this.groupBox1.Controls.Add(this.mskFromDate);
            this.groupBox1.Controls.Add(this.chkFactorNumber);
            this.groupBox1.Controls.Add(this.ucProductGroupSelect1);
            this.groupBox1.Controls.Add(this.chkTaTarikheSabteSerial);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.cmbInvoiceType);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.cmbSalesMan);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.cmbFactorType);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.cmbTaxType);
            this.groupBox1.Controls.Add(this.ucRepositorySelect1);
            this.groupBox1.Controls.Add(this.ucProductSelect1);
            this.groupBox1.Controls.Add(this.ucCustomerSelect1);
            this.groupBox1.Location = new System.Drawing.Point(14, 55);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(682, 359);
            this.groupBox1.TabIndex = 60;
            this.groupBox1.TabStop = false;
            // 
            // txtFactorNumberTo
            // 
            this.txtFactorNumberTo.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFactorNumberTo.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFactorNumberTo.DisableCopyAndPaste = false;
            this.txtFactorNumberTo.DisablePasteString = true;
            this.txtFactorNumberTo.Enabled = false;
            this.txtFactorNumberTo.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtFactorNumberTo.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Numeric;
            this.txtFactorNumberTo.Is_Require = false;
            this.txtFactorNumberTo.Location = new System.Drawing.Point(273, 319);
            this.txtFactorNumberTo.Name = "txtFactorNumberTo";
            this.txtFactorNumberTo.NullableText = "0";
            this.txtFactorNumberTo.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtFactorNumberTo.Size = new System.Drawing.Size(127, 27);
            this.txtFactorNumberTo.TabIndex = 66;
            this.txtFactorNumberTo.Text = "0";
            // 
            // txtFactorNumberFrom
            // 
            this.txtFactorNumberFrom.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFactorNumberFrom.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFactorNumberFrom.DisableCopyAndPaste = false;
            this.txtFactorNumberFrom.DisablePasteString = true;
            this.txtFactorNumberFrom.Enabled = false;
            this.txtFactorNumberFrom.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtFactorNumberFrom.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Numeric;
            this.txtFactorNumberFrom.Is_Require = false;
            this.txtFactorNumberFrom.Location = new System.Drawing.Point(273, 286);
            this.txtFactorNumberFrom.Name = "txtFactorNumberFrom";
            this.txtFactorNumberFrom.NullableText = "0";
            this.txtFactorNumberFrom.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtFactorNumberFrom.Size = new System.Drawing.Size(127, 27);
            this.txtFactorNumberFrom.TabIndex = 65;
            this.txtFactorNumberFrom.Text = "0";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label10.Location = new System.Drawing.Point(406, 291);
            this.label10.Name = "label10";
            this.label10.Opacity = 0;
            this.label10.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label10.Size = new System.Drawing.Size(65, 16);
            this.label10.TabIndex = 64;
            this.label10.Text = "از شماره :";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label11.Location = new System.Drawing.Point(406, 322);
            this.label11.Name = "label11";
            this.label11.Opacity = 0;
            this.label11.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label11.Size = new System.Drawing.Size(65, 16);
            this.label11.TabIndex = 63;
            this.label11.Text = "تا شماره :";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // mskTodate
            // 
            this.mskTodate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskTodate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskTodate.Enabled = false;
            this.mskTodate.English_Date = new System.DateTime(0);
            this.mskTodate.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.mskTodate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskTodate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskTodate.Location = new System.Drawing.Point(495, 319);
            this.mskTodate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mskTodate.Masked = ObvaVo.Windows.Forms.Mask.Numeric;
            this.mskTodate.Name = "mskTodate";
            this.mskTodate.Persian_Date = null;
            this.mskTodate.Size = new System.Drawing.Size(101, 27);
            this.mskTodate.TabIndex = 1;
            this.mskTodate.Text = "13";
            this.mskTodate.YearForMask = 0;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label4.Location = new System.Drawing.Point(602, 291);
            this.label4.Name = "label4";
            this.label4.Opacity = 0;
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label4.Size = new System.Drawing.Size(59, 16);
            this.label4.TabIndex = 17;
            this.label4.Text = "از تاریخ  :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTodate
            // 
            this.lblTodate.AutoSize = true;
            this.lblTodate.BackColor = System.Drawing.Color.Transparent;
            this.lblTodate.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTodate.Location = new System.Drawing.Point(602, 322);
            this.lblTodate.Name = "lblTodate";
            this.lblTodate.Opacity = 0;
            this.lblTodate.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTodate.Size = new System.Drawing.Size(55, 16);
            this.lblTodate.TabIndex = 0;
            this.lblTodate.Text = "تا تاریخ :";
            this.lblTodate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // mskFromDate
            // 
            this.mskFromDate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskFromDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskFromDate.Enabled = false;
            this.mskFromDate.English_Date = new System.DateTime(0);
            this.mskFromDate.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.mskFromDate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskFromDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskFromDate.Location = new System.Drawing.Point(495, 286);
            this.mskFromDate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mskFromDate.Masked = ObvaVo.Windows.Forms.Mask.Numeric;
            this.mskFromDate.Name = "mskFromDate";
            this.mskFromDate.Persian_Date = null;
            this.mskFromDate.Size = new System.Drawing.Size(101, 27);
            this.mskFromDate.TabIndex = 0;
            this.mskFromDate.Text = "13";
            this.mskFromDate.YearForMask = 0;
            // 
            // chkFactorNumber
            // 
            this.chkFactorNumber.AutoSize = true;
            this.chkFactorNumber.Checked = true;
            this.chkFactorNumber.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkFactorNumber.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.chkFactorNumber.Location = new System.Drawing.Point(273, 261);
            this.chkFactorNumber.Name = "chkFactorNumber";
            this.chkFactorNumber.Size = new System.Drawing.Size(192, 22);
            this.chkFactorNumber.TabIndex = 4;
            this.chkFactorNumber.Text = "بدون توجه به شماره فاکتور";
            this.chkFactorNumber.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkFactorNumber.UseVisualStyleBackColor = true;
            this.chkFactorNumber.CheckedChanged += new System.EventHandler(this.chkFactorNumber_CheckedChanged);
            // 
            // ucProductGroupSelect1
            // 
            this.ucProductGroupSelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucProductGroupSelect1.CausesValidation = false;
            this.ucProductGroupSelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucProductGroupSelect1.Location = new System.Drawing.Point(347, 130);
            this.ucProductGroupSelect1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ucProductGroupSelect1.Name = "ucProductGroupSelect1";
            this.ucProductGroupSelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucProductGroupSelect1.Size = new System.Drawing.Size(328, 53);
            this.ucProductGroupSelect1.TabIndex = 26;
            // 
            // chkTaTarikheSabteSerial
            // 
            this.chkTaTarikheSabteSerial.AutoSize = true;
            this.chkTaTarikheSabteSerial.Checked = true;
            this.chkTaTarikheSabteSerial.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTaTarikheSabteSerial.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.chkTaTarikheSabteSerial.Location = new System.Drawing.Point(495, 261);
            this.chkTaTarikheSabteSerial.Name = "chkTaTarikheSabteSerial";
            this.chkTaTarikheSabteSerial.Size = new System.Drawing.Size(169, 22);
            this.chkTaTarikheSabteSerial.TabIndex = 3;
            this.chkTaTarikheSabteSerial.Text = "بدون توجه به تاریخ ثبت";
            this.chkTaTarikheSabteSerial.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkTaTarikheSabteSerial.UseVisualStyleBackColor = true;
            this.chkTaTarikheSabteSerial.CheckedChanged += new System.EventHandler(this.chkTaTarikheSabteSerial_CheckedChanged);
            this.chkTaTarikheSabteSerial.TextChanged += new System.EventHandler(this.chkTaTarikheSabteSerial_TextChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label9.Location = new System.Drawing.Point(605, 16);
            this.label9.Name = "label9";
            this.label9.Opacity = 0;
            this.label9.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label9.Size = new System.Drawing.Size(70, 16);
            this.label9.TabIndex = 25;
            this.label9.Text = "نوع فاکتور :";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbInvoiceType
            // 
            this.cmbInvoiceType.FormattingEnabled = true;
            this.cmbInvoiceType.Items.AddRange(new object[] {
            "کلیه فاکتورها",
            "فروش",
            "خرید",
            "برگشت از فروش",
            "برگشت از خرید",
            "پیش فاکتور"});
            this.cmbInvoiceType.Location = new System.Drawing.Point(511, 38);
            this.cmbInvoiceType.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbInvoiceType.Name = "cmbInvoiceType";
            this.cmbInvoiceType.Size = new System.Drawing.Size(164, 27);
            this.cmbInvoiceType.TabIndex = 24;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label8.Location = new System.Drawing.Point(397, 16);
            this.label8.Name = "label8";
            this.label8.Opacity = 0;
            this.label8.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label8.Size = new System.Drawing.Size(105, 16);
            this.label8.TabIndex = 23;
            this.label8.Text = "کارشناس فروش :";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbSalesMan
            // 
            this.cmbSalesMan.FormattingEnabled = true;
            this.cmbSalesMan.Location = new System.Drawing.Point(251, 38);
            this.cmbSalesMan.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbSalesMan.Name = "cmbSalesMan";
            this.cmbSalesMan.Size = new System.Drawing.Size(253, 27);
            this.cmbSalesMan.TabIndex = 22;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label7.Location = new System.Drawing.Point(273, 192);
            this.label7.Name = "label7";
            this.label7.Opacity = 0;
            this.label7.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label7.Size = new System.Drawing.Size(74, 16);
            this.label7.TabIndex = 21;
            this.label7.Text = "نوع تسویه :";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbFactorType
            // 
            this.cmbFactorType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFactorType.FormattingEnabled = true;
            this.cmbFactorType.Items.AddRange(new object[] {
            "کلیه فاکتورها",
            "تسویه شده",
            "تسویه نشده(دارای مانده)"});
            this.cmbFactorType.Location = new System.Drawing.Point(6, 214);
            this.cmbFactorType.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbFactorType.Name = "cmbFactorType";
            this.cmbFactorType.Size = new System.Drawing.Size(338, 27);
            this.cmbFactorType.TabIndex = 20;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label5.Location = new System.Drawing.Point(155, 16);
            this.label5.Name = "label5";
            this.label5.Opacity = 0;
            this.label5.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label5.Size = new System.Drawing.Size(80, 16);
            this.label5.TabIndex = 19;
            this.label5.Text = "ارزش افزوده :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbTaxType
            // 
            this.cmbTaxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTaxType.FormattingEnabled = true;
            this.cmbTaxType.Items.AddRange(new object[] {
            "کلیه فاکتورها",
            "فقط فاکتورهای دارای ارزش افزوده",
            "فقط فاکتورهای فاقد ارزش افزوده"});
            this.cmbTaxType.Location = new System.Drawing.Point(10, 38);
            this.cmbTaxType.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbTaxType.Name = "cmbTaxType";
            this.cmbTaxType.Size = new System.Drawing.Size(235, 27);
            this.cmbTaxType.TabIndex = 18;
            // 
            // ucRepositorySelect1
            // 
            this.ucRepositorySelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucRepositorySelect1.CausesValidation = false;
            this.ucRepositorySelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucRepositorySelect1.Location = new System.Drawing.Point(347, 191);
            this.ucRepositorySelect1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ucRepositorySelect1.Name = "ucRepositorySelect1";
            this.ucRepositorySelect1.ProductID = ((long)(0));
            this.ucRepositorySelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucRepositorySelect1.Size = new System.Drawing.Size(328, 63);
            this.ucRepositorySelect1.TabIndex = 16;
            // 
            // ucProductSelect1
            // 
            this.ucProductSelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucProductSelect1.CausesValidation = false;
            this.ucProductSelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucProductSelect1.Location = new System.Drawing.Point(6, 130);
            this.ucProductSelect1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ucProductSelect1.Name = "ucProductSelect1";
            this.ucProductSelect1.ProductCountInSerial = 0m;
            this.ucProductSelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucProductSelect1.Size = new System.Drawing.Size(328, 53);
            this.ucProductSelect1.TabIndex = 15;
            // 
            // ucCustomerSelect1
            // 
            this.ucCustomerSelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucCustomerSelect1.CausesValidation = false;
            this.ucCustomerSelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucCustomerSelect1.Location = new System.Drawing.Point(6, 73);
            this.ucCustomerSelect1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ucCustomerSelect1.Name = "ucCustomerSelect1";
            this.ucCustomerSelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucCustomerSelect1.Size = new System.Drawing.Size(669, 63);
            this.ucCustomerSelect1.TabIndex = 13;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 4;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 192F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 128F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 2, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 421);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(708, 52);
            this.tblLayoutJaltelin.TabIndex = 62;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnOk);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(325, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(186, 44);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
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
            this.btnOk.Image = global::BellaVan.Properties.Resources.checks;
            this.btnOk.Image_On_Focuse = null;
            this.btnOk.Image_On_Lost_Focuse = null;
            this.btnOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOk.Location = new System.Drawing.Point(0, 0);
            this.btnOk.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(186, 44);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "تایید (F2)\r\n";
            this.btnOk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOk.UseCompatibleTextRendering = true;
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(197, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(122, 44);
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
            this.btnExitJaltelin.Size = new System.Drawing.Size(122, 44);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            // 
            // frmPrint_Factors_Filter
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(708, 473);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.tblLayoutJaltelin);
            this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.Name = "frmPrint_Factors_Filter";
            this.Text = "گــــــــزارش خــــریـــد و فــــــــروش";
            this.Load += new System.EventHandler(this.frmPrint_Factors_Filter_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.Label label9;
        private ObvaVo.Windows.Forms.MaskedTextBox mskFromDate;
        private ObvaVo.Windows.Forms.Label label4;
        private ObvaVo.Windows.Forms.MaskedTextBox mskTodate;
        public ObvaVo.Windows.Forms.Label lblTodate;
        private ObvaVo.Windows.Forms.ComboBox cmbInvoiceType;
        private ObvaVo.Windows.Forms.GroupBox groupBox1;
        private ObvaVo.Windows.Forms.Label label8;
        private ObvaVo.Windows.Forms.ComboBox cmbSalesMan;
        private ObvaVo.Windows.Forms.Label label7;
        private ObvaVo.Windows.Forms.ComboBox cmbFactorType;
        private ObvaVo.Windows.Forms.Label label5;
        private ObvaVo.Windows.Forms.ComboBox cmbTaxType;
        private ucRepositorySelect ucRepositorySelect1;
        private ucProductSelect ucProductSelect1;
        private ucCustomerSelect ucCustomerSelect1;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private ObvaVo.Windows.Forms.ChekBox chkTaTarikheSabteSerial;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private ObvaVo.Windows.Forms.ChekBox chkFactorNumber;
        private ObvaVo.Windows.Forms.TextBox txtFactorNumberTo;
        private ObvaVo.Windows.Forms.TextBox txtFactorNumberFrom;
        private ObvaVo.Windows.Forms.Label label10;
        public ObvaVo.Windows.Forms.Label label11;
        private ucProductGroupSelect ucProductGroupSelect1;
    }
}
