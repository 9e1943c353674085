namespace BellaVan
{
    partial class frmSendSerial
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSendSerial));
            this.grpDerscription = new ObvaVo.Windows.Forms.GroupBox();
            this.txtDescription = new ObvaVo.Windows.Forms.TextBox();
            this.grpAttachment = new ObvaVo.Windows.Forms.GroupBox();
            this.textBox4 = new ObvaVo.Windows.Forms.TextBox();
            this.textBox3 = new ObvaVo.Windows.Forms.TextBox();
            this.textBox2 = new ObvaVo.Windows.Forms.TextBox();
            this.button5 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.textBox1 = new ObvaVo.Windows.Forms.TextBox();
            this.txtFileName = new ObvaVo.Windows.Forms.TextBox();
            this.button3 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.grpFactoryList = new ObvaVo.Windows.Forms.GroupBox();
            this.tblLayoutFactoryName = new System.Windows.Forms.FlowLayoutPanel();
            this.grpFileFormat = new ObvaVo.Windows.Forms.GroupBox();
            this.chkPdf = new ObvaVo.Windows.Forms.ChekBox();
            this.chkHtml = new ObvaVo.Windows.Forms.ChekBox();
            this.chkTxt = new ObvaVo.Windows.Forms.ChekBox();
            this.chkExcel = new ObvaVo.Windows.Forms.ChekBox();
            this.grdMessageHeader = new ObvaVo.Windows.Forms.GroupBox();
            this.txtMasseageHeader = new ObvaVo.Windows.Forms.TextBox();
            this.groupBox1 = new ObvaVo.Windows.Forms.GroupBox();
            this.chkFax = new ObvaVo.Windows.Forms.ChekBox();
            this.chkEmail = new ObvaVo.Windows.Forms.ChekBox();
            this.chkWebSite = new ObvaVo.Windows.Forms.ChekBox();
            this.chkSms = new ObvaVo.Windows.Forms.ChekBox();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnOk = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.grpDerscription.SuspendLayout();
            this.grpAttachment.SuspendLayout();
            this.grpFactoryList.SuspendLayout();
            this.grpFileFormat.SuspendLayout();
            this.grdMessageHeader.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpDerscription
            // 
            this.grpDerscription.Controls.Add(this.txtDescription);
            this.grpDerscription.Location = new System.Drawing.Point(3, 216);
            this.grpDerscription.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.grpDerscription.Name = "grpDerscription";
            this.grpDerscription.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.grpDerscription.Size = new System.Drawing.Size(575, 127);
            this.grpDerscription.TabIndex = 2;
            this.grpDerscription.TabStop = false;
            this.grpDerscription.Text = "متن پیام";
            // 
            // txtDescription
            // 
            this.txtDescription.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtDescription.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtDescription.DisableCopyAndPaste = false;
            this.txtDescription.DisablePasteString = false;
            this.txtDescription.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtDescription.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtDescription.Is_Require = false;
            this.txtDescription.Location = new System.Drawing.Point(7, 25);
            this.txtDescription.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.NullableText = "";
            this.txtDescription.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDescription.Size = new System.Drawing.Size(556, 94);
            this.txtDescription.TabIndex = 0;
            // 
            // grpAttachment
            // 
            this.grpAttachment.Controls.Add(this.textBox4);
            this.grpAttachment.Controls.Add(this.textBox3);
            this.grpAttachment.Controls.Add(this.textBox2);
            this.grpAttachment.Controls.Add(this.button5);
            this.grpAttachment.Controls.Add(this.button4);
            this.grpAttachment.Controls.Add(this.textBox1);
            this.grpAttachment.Controls.Add(this.txtFileName);
            this.grpAttachment.Controls.Add(this.button3);
            this.grpAttachment.Controls.Add(this.button2);
            this.grpAttachment.Controls.Add(this.button1);
            this.grpAttachment.Location = new System.Drawing.Point(7, 12);
            this.grpAttachment.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.grpAttachment.Name = "grpAttachment";
            this.grpAttachment.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.grpAttachment.Size = new System.Drawing.Size(72, 200);
            this.grpAttachment.TabIndex = 25;
            this.grpAttachment.TabStop = false;
            this.grpAttachment.Text = "الصاق دیگر فایل ها";
            this.grpAttachment.Visible = false;
            // 
            // textBox4
            // 
            this.textBox4.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.textBox4.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.textBox4.DisableCopyAndPaste = false;
            this.textBox4.DisablePasteString = false;
            this.textBox4.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.textBox4.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.textBox4.Is_Require = false;
            this.textBox4.Location = new System.Drawing.Point(7, 167);
            this.textBox4.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox4.Name = "textBox4";
            this.textBox4.NullableText = "";
            this.textBox4.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.textBox4.Size = new System.Drawing.Size(455, 26);
            this.textBox4.TabIndex = 20;
            // 
            // textBox3
            // 
            this.textBox3.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.textBox3.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.textBox3.DisableCopyAndPaste = false;
            this.textBox3.DisablePasteString = false;
            this.textBox3.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.textBox3.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.textBox3.Is_Require = false;
            this.textBox3.Location = new System.Drawing.Point(7, 134);
            this.textBox3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox3.Name = "textBox3";
            this.textBox3.NullableText = "";
            this.textBox3.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.textBox3.Size = new System.Drawing.Size(455, 26);
            this.textBox3.TabIndex = 19;
            // 
            // textBox2
            // 
            this.textBox2.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.textBox2.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.textBox2.DisableCopyAndPaste = false;
            this.textBox2.DisablePasteString = false;
            this.textBox2.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.textBox2.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.textBox2.Is_Require = false;
            this.textBox2.Location = new System.Drawing.Point(7, 98);
            this.textBox2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox2.Name = "textBox2";
            this.textBox2.NullableText = "";
            this.textBox2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.textBox2.Size = new System.Drawing.Size(455, 26);
            this.textBox2.TabIndex = 18;
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(465, 166);
            this.button5.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(102, 29);
            this.button5.TabIndex = 12;
            this.button5.Text = "انتخاب فایل 5";
            this.button5.UseVisualStyleBackColor = true;
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(465, 133);
            this.button4.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(102, 29);
            this.button4.TabIndex = 12;
            this.button4.Text = "انتخاب فایل 4";
            this.button4.UseVisualStyleBackColor = true;
            // 
            // textBox1
            // 
            this.textBox1.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.textBox1.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.textBox1.DisableCopyAndPaste = false;
            this.textBox1.DisablePasteString = false;
            this.textBox1.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.textBox1.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.textBox1.Is_Require = false;
            this.textBox1.Location = new System.Drawing.Point(7, 62);
            this.textBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox1.Name = "textBox1";
            this.textBox1.NullableText = "";
            this.textBox1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.textBox1.Size = new System.Drawing.Size(455, 26);
            this.textBox1.TabIndex = 1;
            // 
            // txtFileName
            // 
            this.txtFileName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFileName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFileName.DisableCopyAndPaste = false;
            this.txtFileName.DisablePasteString = false;
            this.txtFileName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtFileName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtFileName.Is_Require = false;
            this.txtFileName.Location = new System.Drawing.Point(7, 26);
            this.txtFileName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.NullableText = "";
            this.txtFileName.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtFileName.Size = new System.Drawing.Size(455, 26);
            this.txtFileName.TabIndex = 17;
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(465, 97);
            this.button3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(102, 29);
            this.button3.TabIndex = 12;
            this.button3.Text = "انتخاب فایل 3";
            this.button3.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(465, 61);
            this.button2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(102, 29);
            this.button2.TabIndex = 12;
            this.button2.Text = "انتخاب فایل 2";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(465, 25);
            this.button1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(102, 29);
            this.button1.TabIndex = 12;
            this.button1.Text = "انتخاب فایل 1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // grpFactoryList
            // 
            this.grpFactoryList.Controls.Add(this.tblLayoutFactoryName);
            this.grpFactoryList.Controls.Add(this.grpAttachment);
            this.grpFactoryList.Location = new System.Drawing.Point(0, 424);
            this.grpFactoryList.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.grpFactoryList.Name = "grpFactoryList";
            this.grpFactoryList.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.grpFactoryList.Size = new System.Drawing.Size(575, 57);
            this.grpFactoryList.TabIndex = 4;
            this.grpFactoryList.TabStop = false;
            this.grpFactoryList.Text = "اطلاعات مربوط به کدامیک از شرکت ها ارسال شود";
            // 
            // tblLayoutFactoryName
            // 
            this.tblLayoutFactoryName.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tblLayoutFactoryName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblLayoutFactoryName.Location = new System.Drawing.Point(3, 23);
            this.tblLayoutFactoryName.Name = "tblLayoutFactoryName";
            this.tblLayoutFactoryName.Size = new System.Drawing.Size(569, 30);
            this.tblLayoutFactoryName.TabIndex = 0;
            // 
            // grpFileFormat
            // 
            this.grpFileFormat.Controls.Add(this.chkPdf);
            this.grpFileFormat.Controls.Add(this.chkHtml);
            this.grpFileFormat.Controls.Add(this.chkTxt);
            this.grpFileFormat.Controls.Add(this.chkExcel);
            this.grpFileFormat.Enabled = false;
            this.grpFileFormat.Location = new System.Drawing.Point(0, 352);
            this.grpFileFormat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.grpFileFormat.Name = "grpFileFormat";
            this.grpFileFormat.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.grpFileFormat.Size = new System.Drawing.Size(575, 58);
            this.grpFileFormat.TabIndex = 3;
            this.grpFileFormat.TabStop = false;
            this.grpFileFormat.Text = "فرمت فایل";
            // 
            // chkPdf
            // 
            this.chkPdf.AutoSize = true;
            this.chkPdf.Enabled = false;
            this.chkPdf.Location = new System.Drawing.Point(31, 27);
            this.chkPdf.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkPdf.Name = "chkPdf";
            this.chkPdf.Size = new System.Drawing.Size(124, 22);
            this.chkPdf.TabIndex = 3;
            this.chkPdf.Text = "PDF پی دی اف";
            this.chkPdf.UseVisualStyleBackColor = true;
            // 
            // chkHtml
            // 
            this.chkHtml.AutoSize = true;
            this.chkHtml.Enabled = false;
            this.chkHtml.Location = new System.Drawing.Point(201, 27);
            this.chkHtml.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkHtml.Name = "chkHtml";
            this.chkHtml.Size = new System.Drawing.Size(101, 22);
            this.chkHtml.TabIndex = 2;
            this.chkHtml.Text = "اچ تی ام ال";
            this.chkHtml.UseVisualStyleBackColor = true;
            // 
            // chkTxt
            // 
            this.chkTxt.AutoSize = true;
            this.chkTxt.Enabled = false;
            this.chkTxt.Location = new System.Drawing.Point(322, 28);
            this.chkTxt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkTxt.Name = "chkTxt";
            this.chkTxt.Size = new System.Drawing.Size(105, 22);
            this.chkTxt.TabIndex = 1;
            this.chkTxt.Text = "Text تکست";
            this.chkTxt.UseVisualStyleBackColor = true;
            // 
            // chkExcel
            // 
            this.chkExcel.AutoSize = true;
            this.chkExcel.Location = new System.Drawing.Point(456, 28);
            this.chkExcel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkExcel.Name = "chkExcel";
            this.chkExcel.Size = new System.Drawing.Size(103, 22);
            this.chkExcel.TabIndex = 0;
            this.chkExcel.Text = "Excel اکسل";
            this.chkExcel.UseVisualStyleBackColor = true;
            // 
            // grdMessageHeader
            // 
            this.grdMessageHeader.Controls.Add(this.txtMasseageHeader);
            this.grdMessageHeader.Location = new System.Drawing.Point(0, 139);
            this.grdMessageHeader.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.grdMessageHeader.Name = "grdMessageHeader";
            this.grdMessageHeader.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.grdMessageHeader.Size = new System.Drawing.Size(575, 58);
            this.grdMessageHeader.TabIndex = 1;
            this.grdMessageHeader.TabStop = false;
            this.grdMessageHeader.Text = "موضوع ارسال";
            // 
            // txtMasseageHeader
            // 
            this.txtMasseageHeader.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtMasseageHeader.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtMasseageHeader.DisableCopyAndPaste = false;
            this.txtMasseageHeader.DisablePasteString = false;
            this.txtMasseageHeader.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtMasseageHeader.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtMasseageHeader.Is_Require = false;
            this.txtMasseageHeader.Location = new System.Drawing.Point(7, 25);
            this.txtMasseageHeader.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtMasseageHeader.Name = "txtMasseageHeader";
            this.txtMasseageHeader.NullableText = "";
            this.txtMasseageHeader.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtMasseageHeader.Size = new System.Drawing.Size(559, 26);
            this.txtMasseageHeader.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkFax);
            this.groupBox1.Controls.Add(this.chkEmail);
            this.groupBox1.Controls.Add(this.chkWebSite);
            this.groupBox1.Controls.Add(this.chkSms);
            this.groupBox1.Location = new System.Drawing.Point(0, 71);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Size = new System.Drawing.Size(575, 58);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "نحوه ارسال به شرکت از طریق";
            // 
            // chkFax
            // 
            this.chkFax.AutoSize = true;
            this.chkFax.Location = new System.Drawing.Point(239, 25);
            this.chkFax.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkFax.Name = "chkFax";
            this.chkFax.Size = new System.Drawing.Size(60, 22);
            this.chkFax.TabIndex = 2;
            this.chkFax.Text = "فکس";
            this.chkFax.UseVisualStyleBackColor = true;
            // 
            // chkEmail
            // 
            this.chkEmail.AutoSize = true;
            this.chkEmail.Location = new System.Drawing.Point(353, 25);
            this.chkEmail.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkEmail.Name = "chkEmail";
            this.chkEmail.Size = new System.Drawing.Size(60, 22);
            this.chkEmail.TabIndex = 1;
            this.chkEmail.Text = "ایمیل";
            this.chkEmail.UseVisualStyleBackColor = true;
            this.chkEmail.CheckedChanged += new System.EventHandler(this.chkWebSite_CheckedChanged);
            // 
            // chkWebSite
            // 
            this.chkWebSite.AutoSize = true;
            this.chkWebSite.Location = new System.Drawing.Point(424, 25);
            this.chkWebSite.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkWebSite.Name = "chkWebSite";
            this.chkWebSite.Size = new System.Drawing.Size(134, 22);
            this.chkWebSite.TabIndex = 0;
            this.chkWebSite.Text = "وب سایت شرکت";
            this.chkWebSite.UseVisualStyleBackColor = true;
            this.chkWebSite.CheckedChanged += new System.EventHandler(this.chkWebSite_CheckedChanged);
            // 
            // chkSms
            // 
            this.chkSms.AutoSize = true;
            this.chkSms.Location = new System.Drawing.Point(59, 28);
            this.chkSms.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkSms.Name = "chkSms";
            this.chkSms.Size = new System.Drawing.Size(94, 22);
            this.chkSms.TabIndex = 3;
            this.chkSms.Text = "اس ام اس";
            this.chkSms.UseVisualStyleBackColor = true;
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Controls.Add(this.label1);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(575, 62);
            this.panelHeaderFooterBody1.TabIndex = 13;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Navy;
            this.label1.Location = new System.Drawing.Point(38, 37);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(533, 18);
            this.label1.TabIndex = 1;
            this.label1.Text = "اطلاعات را با چه روشی به شرکت ارسال می نمایید؟ ";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 0;
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(575, 31);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "ارسال اطلاعات به شرکت";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 4;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 171F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 149F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 2, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 489);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(575, 49);
            this.tblLayoutJaltelin.TabIndex = 5;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnOk);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(280, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(165, 41);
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
            this.btnOk.Size = new System.Drawing.Size(165, 41);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "انتقال (F2)\r\n";
            this.btnOk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOk.UseCompatibleTextRendering = true;
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(131, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(143, 41);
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
            this.btnExitJaltelin.Size = new System.Drawing.Size(143, 41);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج (انصراف)";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            this.btnExitJaltelin.Click += new System.EventHandler(this.btnExitJaltelin_Click);
            // 
            // frmSendSerial
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(575, 538);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.grpDerscription);
            this.Controls.Add(this.grpFactoryList);
            this.Controls.Add(this.grpFileFormat);
            this.Controls.Add(this.grdMessageHeader);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Controls.Add(this.tblLayoutJaltelin);
            this.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.FormType = ObvaVo.Windows.Enumaration.FormType.Dialog;
            this.Margin = new System.Windows.Forms.Padding(5);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(591, 698);
            this.Name = "frmSendSerial";
            this.Text = "ارسال اطلاعات به شرکت";
            this.Load += new System.EventHandler(this.frmSendSerial_Load);
            this.Shown += new System.EventHandler(this.frmSendSerial_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmSendSerial_KeyDown);
            this.grpDerscription.ResumeLayout(false);
            this.grpDerscription.PerformLayout();
            this.grpAttachment.ResumeLayout(false);
            this.grpAttachment.PerformLayout();
            this.grpFactoryList.ResumeLayout(false);
            this.grpFileFormat.ResumeLayout(false);
            this.grpFileFormat.PerformLayout();
            this.grdMessageHeader.ResumeLayout(false);
            this.grdMessageHeader.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.Label label1;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private ObvaVo.Windows.Forms.GroupBox groupBox1;
        private ObvaVo.Windows.Forms.ChekBox chkFax;
        private ObvaVo.Windows.Forms.ChekBox chkEmail;
        private ObvaVo.Windows.Forms.ChekBox chkWebSite;
        private ObvaVo.Windows.Forms.ChekBox chkSms;
        private ObvaVo.Windows.Forms.GroupBox grdMessageHeader;
        private ObvaVo.Windows.Forms.TextBox txtMasseageHeader;
        private ObvaVo.Windows.Forms.GroupBox grpFileFormat;
        private ObvaVo.Windows.Forms.ChekBox chkPdf;
        private ObvaVo.Windows.Forms.ChekBox chkHtml;
        private ObvaVo.Windows.Forms.ChekBox chkTxt;
        private ObvaVo.Windows.Forms.ChekBox chkExcel;
        private System.Windows.Forms.FlowLayoutPanel tblLayoutFactoryName;
        private ObvaVo.Windows.Forms.TextBox textBox4;
        private ObvaVo.Windows.Forms.TextBox textBox3;
        private ObvaVo.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button4;
        private ObvaVo.Windows.Forms.TextBox textBox1;
        private ObvaVo.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        public ObvaVo.Windows.Forms.GroupBox grpFactoryList;
        public ObvaVo.Windows.Forms.GroupBox grpAttachment;
        private ObvaVo.Windows.Forms.GroupBox grpDerscription;
        private ObvaVo.Windows.Forms.TextBox txtDescription;
    }
}
