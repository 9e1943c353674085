namespace BellaVan.Definition
{
    partial class frmTaxOffline
    {
        private System.ComponentModel.IContainer components;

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
            this.panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblFileMessage = new System.Windows.Forms.Label();
            this.radGroupBox2 = new Telerik.WinControls.UI.RadGroupBox();
            this.textBox1 = new ObvaVo.Windows.Forms.TextBox();
            this.lblBuyeFactorSum = new System.Windows.Forms.Label();
            this.lblEmtenaeFactorSum = new System.Windows.Forms.Label();
            this.lblSalesFactorSum = new System.Windows.Forms.Label();
            this.lblBuyeFactorCount = new System.Windows.Forms.Label();
            this.lblEmtenaeCount = new System.Windows.Forms.Label();
            this.lblSalesFactorCount = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.radGroupBox1 = new Telerik.WinControls.UI.RadGroupBox();
            this.toDate = new ObvaVo.Windows.DateInput();
            this.label16 = new System.Windows.Forms.Label();
            this.fromDate = new ObvaVo.Windows.DateInput();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.cmbFasl = new ObvaVo.Windows.Forms.ComboBox();
            this.chkdeleteIncorrectNationalCode = new ObvaVo.Windows.Forms.ChekBox();
            this.chkDeleteCustomerCodesIfCustomerTypeCodeIsHaghighi = new ObvaVo.Windows.Forms.ChekBox();
            this.chkOnlyWithTax = new ObvaVo.Windows.Forms.ChekBox();
            this.chkSaveFactorInEmtenaInNationalCodNotExit = new ObvaVo.Windows.Forms.ChekBox();
            this.chkIfCustomerCodesIsExitNationalCodNotSave = new ObvaVo.Windows.Forms.ChekBox();
            this.chkOnlyWithAddress = new ObvaVo.Windows.Forms.ChekBox();
            this.lblTtmsPath = new ObvaVo.Windows.Forms.Label();
            this.button1 = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.cmbCityName = new ObvaVo.Windows.Forms.ComboBox();
            this.cmbOstanName = new ObvaVo.Windows.Forms.ComboBox();
            this.btnTransmitData = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.radGroupBox3 = new Telerik.WinControls.UI.RadGroupBox();
            this.label23 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.txtMablagheHadeNesab = new ObvaVo.Windows.Forms.TextBox();
            this.panelHeaderFooterBody3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox2)).BeginInit();
            this.radGroupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox1)).BeginInit();
            this.radGroupBox1.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox3)).BeginInit();
            this.radGroupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeaderFooterBody3
            // 
            this.panelHeaderFooterBody3.Controls.Add(this.radGroupBox3);
            this.panelHeaderFooterBody3.Controls.Add(this.lblFileMessage);
            this.panelHeaderFooterBody3.Controls.Add(this.radGroupBox2);
            this.panelHeaderFooterBody3.Controls.Add(this.radGroupBox1);
            this.panelHeaderFooterBody3.Controls.Add(this.lblTtmsPath);
            this.panelHeaderFooterBody3.Controls.Add(this.button1);
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 53);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(545, 442);
            this.panelHeaderFooterBody3.TabIndex = 2;
            this.panelHeaderFooterBody3.UserControlType = default(ObvaVo.Windows.Enumaration.UserControlType);
            // 
            // lblFileMessage
            // 
            this.lblFileMessage.ForeColor = System.Drawing.Color.Red;
            this.lblFileMessage.Location = new System.Drawing.Point(3, 3);
            this.lblFileMessage.Name = "lblFileMessage";
            this.lblFileMessage.Size = new System.Drawing.Size(220, 39);
            this.lblFileMessage.TabIndex = 7;
            this.lblFileMessage.Text = "بانک اطلاعاتی بار گذاری نشده است.";
            this.lblFileMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // radGroupBox2
            // 
            this.radGroupBox2.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.radGroupBox2.Controls.Add(this.textBox1);
            this.radGroupBox2.Controls.Add(this.lblBuyeFactorSum);
            this.radGroupBox2.Controls.Add(this.lblEmtenaeFactorSum);
            this.radGroupBox2.Controls.Add(this.lblSalesFactorSum);
            this.radGroupBox2.Controls.Add(this.lblBuyeFactorCount);
            this.radGroupBox2.Controls.Add(this.lblEmtenaeCount);
            this.radGroupBox2.Controls.Add(this.lblSalesFactorCount);
            this.radGroupBox2.Controls.Add(this.label4);
            this.radGroupBox2.Controls.Add(this.label5);
            this.radGroupBox2.Controls.Add(this.label6);
            this.radGroupBox2.Controls.Add(this.label3);
            this.radGroupBox2.Controls.Add(this.label2);
            this.radGroupBox2.Controls.Add(this.label1);
            this.radGroupBox2.Font = new System.Drawing.Font("Tahoma", 10F);
            this.radGroupBox2.GroupBoxStyle = Telerik.WinControls.UI.RadGroupBoxStyle.Office;
            this.radGroupBox2.HeaderText = "مشخصات انتقالی";
            this.radGroupBox2.Location = new System.Drawing.Point(3, 226);
            this.radGroupBox2.Name = "radGroupBox2";
            this.radGroupBox2.Padding = new System.Windows.Forms.Padding(2, 17, 2, 2);
            this.radGroupBox2.Size = new System.Drawing.Size(538, 117);
            this.radGroupBox2.TabIndex = 6;
            this.radGroupBox2.Text = "مشخصات انتقالی";
            // 
            // textBox1
            // 
            this.textBox1.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.textBox1.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.textBox1.DisableCopyAndPaste = false;
            this.textBox1.DisablePasteString = false;
            this.textBox1.Input_Languge = default(ObvaVo.Windows.Enumaration.Input_Languege);
            this.textBox1.Input_Text_Type = default(ObvaVo.Windows.Enumaration.Text_Input_Type);
            this.textBox1.Is_Require = false;
            this.textBox1.Location = new System.Drawing.Point(12, 22);
            this.textBox1.Name = "textBox1";
            this.textBox1.NullableText = "";
            this.textBox1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBox1.Size = new System.Drawing.Size(100, 27);
            this.textBox1.TabIndex = 12;
            // 
            // lblBuyeFactorSum
            // 
            this.lblBuyeFactorSum.Location = new System.Drawing.Point(20, 89);
            this.lblBuyeFactorSum.Name = "lblBuyeFactorSum";
            this.lblBuyeFactorSum.Size = new System.Drawing.Size(194, 20);
            this.lblBuyeFactorSum.TabIndex = 11;
            this.lblBuyeFactorSum.Text = "0";
            // 
            // lblEmtenaeFactorSum
            // 
            this.lblEmtenaeFactorSum.Location = new System.Drawing.Point(20, 59);
            this.lblEmtenaeFactorSum.Name = "lblEmtenaeFactorSum";
            this.lblEmtenaeFactorSum.Size = new System.Drawing.Size(194, 20);
            this.lblEmtenaeFactorSum.TabIndex = 10;
            this.lblEmtenaeFactorSum.Text = "0";
            // 
            // lblSalesFactorSum
            // 
            this.lblSalesFactorSum.Location = new System.Drawing.Point(20, 29);
            this.lblSalesFactorSum.Name = "lblSalesFactorSum";
            this.lblSalesFactorSum.Size = new System.Drawing.Size(194, 20);
            this.lblSalesFactorSum.TabIndex = 9;
            this.lblSalesFactorSum.Text = "0";
            // 
            // lblBuyeFactorCount
            // 
            this.lblBuyeFactorCount.Location = new System.Drawing.Point(338, 89);
            this.lblBuyeFactorCount.Name = "lblBuyeFactorCount";
            this.lblBuyeFactorCount.Size = new System.Drawing.Size(70, 20);
            this.lblBuyeFactorCount.TabIndex = 8;
            this.lblBuyeFactorCount.Text = "0";
            // 
            // lblEmtenaeCount
            // 
            this.lblEmtenaeCount.Location = new System.Drawing.Point(338, 59);
            this.lblEmtenaeCount.Name = "lblEmtenaeCount";
            this.lblEmtenaeCount.Size = new System.Drawing.Size(70, 20);
            this.lblEmtenaeCount.TabIndex = 7;
            this.lblEmtenaeCount.Text = "0";
            // 
            // lblSalesFactorCount
            // 
            this.lblSalesFactorCount.Location = new System.Drawing.Point(338, 29);
            this.lblSalesFactorCount.Name = "lblSalesFactorCount";
            this.lblSalesFactorCount.Size = new System.Drawing.Size(70, 20);
            this.lblSalesFactorCount.TabIndex = 6;
            this.lblSalesFactorCount.Text = "0";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(220, 89);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(74, 17);
            this.label4.TabIndex = 5;
            this.label4.Text = "جمع خرید :";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(220, 59);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(79, 17);
            this.label5.TabIndex = 4;
            this.label5.Text = "جمع امتناع :";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(220, 29);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(82, 17);
            this.label6.TabIndex = 3;
            this.label6.Text = "جمع فروش :";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(414, 89);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(114, 17);
            this.label3.TabIndex = 2;
            this.label3.Text = "تعداد فاکتور خرید :";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(414, 59);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(119, 17);
            this.label2.TabIndex = 1;
            this.label2.Text = "تعداد فاکتور امتناع :";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(414, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(122, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "تعداد فاکتور فروش :";
            // 
            // radGroupBox1
            // 
            this.radGroupBox1.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.radGroupBox1.Controls.Add(this.toDate);
            this.radGroupBox1.Controls.Add(this.label16);
            this.radGroupBox1.Controls.Add(this.fromDate);
            this.radGroupBox1.Controls.Add(this.label15);
            this.radGroupBox1.Controls.Add(this.label14);
            this.radGroupBox1.Controls.Add(this.cmbFasl);
            this.radGroupBox1.Controls.Add(this.chkdeleteIncorrectNationalCode);
            this.radGroupBox1.Controls.Add(this.chkDeleteCustomerCodesIfCustomerTypeCodeIsHaghighi);
            this.radGroupBox1.Controls.Add(this.chkOnlyWithTax);
            this.radGroupBox1.Controls.Add(this.chkSaveFactorInEmtenaInNationalCodNotExit);
            this.radGroupBox1.Controls.Add(this.chkIfCustomerCodesIsExitNationalCodNotSave);
            this.radGroupBox1.Controls.Add(this.chkOnlyWithAddress);
            this.radGroupBox1.Font = new System.Drawing.Font("Tahoma", 10F);
            this.radGroupBox1.GroupBoxStyle = Telerik.WinControls.UI.RadGroupBoxStyle.Office;
            this.radGroupBox1.HeaderText = "تنظیمات انتقال اطلاعات";
            this.radGroupBox1.Location = new System.Drawing.Point(3, 73);
            this.radGroupBox1.Name = "radGroupBox1";
            this.radGroupBox1.Padding = new System.Windows.Forms.Padding(2, 17, 2, 2);
            this.radGroupBox1.Size = new System.Drawing.Size(538, 146);
            this.radGroupBox1.TabIndex = 3;
            this.radGroupBox1.Text = "تنظیمات انتقال اطلاعات";
            // 
            // toDate
            // 
            this.toDate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.toDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.toDate.English_Date = new System.DateTime(0L);
            this.toDate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.toDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.toDate.HideSelection = false;
            this.toDate.Location = new System.Drawing.Point(20, 30);
            this.toDate.Mask = "13##/##/##";
            this.toDate.Name = "toDate";
            this.toDate.Persian_Date = null;
            this.toDate.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.toDate.Size = new System.Drawing.Size(89, 27);
            this.toDate.TabIndex = 14;
            this.toDate.YearForMask = 0;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(113, 33);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(56, 17);
            this.label16.TabIndex = 13;
            this.label16.Text = "تا تاریخ :";
            // 
            // fromDate
            // 
            this.fromDate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.fromDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.fromDate.English_Date = new System.DateTime(0L);
            this.fromDate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.fromDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.fromDate.HideSelection = false;
            this.fromDate.Location = new System.Drawing.Point(175, 30);
            this.fromDate.Mask = "13##/##/##";
            this.fromDate.Name = "fromDate";
            this.fromDate.Persian_Date = null;
            this.fromDate.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.fromDate.Size = new System.Drawing.Size(89, 27);
            this.fromDate.TabIndex = 12;
            this.fromDate.YearForMask = 0;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(270, 33);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(56, 17);
            this.label15.TabIndex = 8;
            this.label15.Text = "از تاریخ :";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(442, 33);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(86, 17);
            this.label14.TabIndex = 7;
            this.label14.Text = "گزارش فصل :";
            // 
            // cmbFasl
            // 
            this.cmbFasl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFasl.FormattingEnabled = true;
            this.cmbFasl.Items.AddRange(new object[] {
            "بهار",
            "تابستان",
            "پاییز",
            "زمستان"});
            this.cmbFasl.Location = new System.Drawing.Point(340, 30);
            this.cmbFasl.Name = "cmbFasl";
            this.cmbFasl.Size = new System.Drawing.Size(100, 27);
            this.cmbFasl.TabIndex = 6;
            this.cmbFasl.SelectedIndexChanged += new System.EventHandler(this.cmbFasl_SelectedIndexChanged);
            // 
            // chkdeleteIncorrectNationalCode
            // 
            this.chkdeleteIncorrectNationalCode.AutoSize = true;
            this.chkdeleteIncorrectNationalCode.Checked = true;
            this.chkdeleteIncorrectNationalCode.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkdeleteIncorrectNationalCode.Location = new System.Drawing.Point(356, 120);
            this.chkdeleteIncorrectNationalCode.Name = "chkdeleteIncorrectNationalCode";
            this.chkdeleteIncorrectNationalCode.Size = new System.Drawing.Size(176, 21);
            this.chkdeleteIncorrectNationalCode.TabIndex = 5;
            this.chkdeleteIncorrectNationalCode.Text = "حذف کد های ملی اشتباه";
            this.chkdeleteIncorrectNationalCode.UseVisualStyleBackColor = true;
            // 
            // chkDeleteCustomerCodesIfCustomerTypeCodeIsHaghighi
            // 
            this.chkDeleteCustomerCodesIfCustomerTypeCodeIsHaghighi.AutoSize = true;
            this.chkDeleteCustomerCodesIfCustomerTypeCodeIsHaghighi.Location = new System.Drawing.Point(66, 120);
            this.chkDeleteCustomerCodesIfCustomerTypeCodeIsHaghighi.Name = "chkDeleteCustomerCodesIfCustomerTypeCodeIsHaghighi";
            this.chkDeleteCustomerCodesIfCustomerTypeCodeIsHaghighi.Size = new System.Drawing.Size(257, 21);
            this.chkDeleteCustomerCodesIfCustomerTypeCodeIsHaghighi.TabIndex = 4;
            this.chkDeleteCustomerCodesIfCustomerTypeCodeIsHaghighi.Text = "حذف کد اقتصادی از حساب های حقیقی";
            this.chkDeleteCustomerCodesIfCustomerTypeCodeIsHaghighi.UseVisualStyleBackColor = true;
            // 
            // chkOnlyWithTax
            // 
            this.chkOnlyWithTax.AutoSize = true;
            this.chkOnlyWithTax.Checked = true;
            this.chkOnlyWithTax.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkOnlyWithTax.Location = new System.Drawing.Point(340, 93);
            this.chkOnlyWithTax.Name = "chkOnlyWithTax";
            this.chkOnlyWithTax.Size = new System.Drawing.Size(192, 21);
            this.chkOnlyWithTax.TabIndex = 3;
            this.chkOnlyWithTax.Text = "فقط فاکتور های دارای عوارض";
            this.chkOnlyWithTax.UseVisualStyleBackColor = true;
            // 
            // chkSaveFactorInEmtenaInNationalCodNotExit
            // 
            this.chkSaveFactorInEmtenaInNationalCodNotExit.AutoSize = true;
            this.chkSaveFactorInEmtenaInNationalCodNotExit.Location = new System.Drawing.Point(5, 66);
            this.chkSaveFactorInEmtenaInNationalCodNotExit.Name = "chkSaveFactorInEmtenaInNationalCodNotExit";
            this.chkSaveFactorInEmtenaInNationalCodNotExit.Size = new System.Drawing.Size(318, 21);
            this.chkSaveFactorInEmtenaInNationalCodNotExit.TabIndex = 2;
            this.chkSaveFactorInEmtenaInNationalCodNotExit.Text = "فاکتورهایی که کد ملی ندارند در امتناء ذخیره شوند";
            this.chkSaveFactorInEmtenaInNationalCodNotExit.UseVisualStyleBackColor = true;
            // 
            // chkIfCustomerCodesIsExitNationalCodNotSave
            // 
            this.chkIfCustomerCodesIsExitNationalCodNotSave.AutoSize = true;
            this.chkIfCustomerCodesIsExitNationalCodNotSave.Location = new System.Drawing.Point(46, 93);
            this.chkIfCustomerCodesIsExitNationalCodNotSave.Name = "chkIfCustomerCodesIsExitNationalCodNotSave";
            this.chkIfCustomerCodesIsExitNationalCodNotSave.Size = new System.Drawing.Size(277, 21);
            this.chkIfCustomerCodesIsExitNationalCodNotSave.TabIndex = 1;
            this.chkIfCustomerCodesIsExitNationalCodNotSave.Text = "دارای کد اقتصادی بدون کد ملی ذخیره شود";
            this.chkIfCustomerCodesIsExitNationalCodNotSave.UseVisualStyleBackColor = true;
            // 
            // chkOnlyWithAddress
            // 
            this.chkOnlyWithAddress.AutoSize = true;
            this.chkOnlyWithAddress.Checked = true;
            this.chkOnlyWithAddress.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkOnlyWithAddress.Location = new System.Drawing.Point(367, 66);
            this.chkOnlyWithAddress.Name = "chkOnlyWithAddress";
            this.chkOnlyWithAddress.Size = new System.Drawing.Size(166, 21);
            this.chkOnlyWithAddress.TabIndex = 0;
            this.chkOnlyWithAddress.Text = "فقط اسامی دارای آدرس";
            this.chkOnlyWithAddress.UseVisualStyleBackColor = true;
            // 
            // lblTtmsPath
            // 
            this.lblTtmsPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblTtmsPath.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblTtmsPath.Location = new System.Drawing.Point(3, 47);
            this.lblTtmsPath.Name = "lblTtmsPath";
            this.lblTtmsPath.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblTtmsPath.Size = new System.Drawing.Size(538, 23);
            this.lblTtmsPath.TabIndex = 2;
            this.lblTtmsPath.Text = ": مسیر فایل";
            this.lblTtmsPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button1
            // 
            this.button1.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button1.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button1.Font = new System.Drawing.Font("Tahoma", 10F);
            this.button1.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button1.Image_On_Focuse = null;
            this.button1.Image_On_Lost_Focuse = null;
            this.button1.Location = new System.Drawing.Point(224, 9);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(318, 35);
            this.button1.TabIndex = 0;
            this.button1.Text = "جهت انتخاب فایل TTMS بر روی این گزینه کلیک کنید.";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.Controls.Add(this.btnTransmitData);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 495);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(545, 44);
            this.panelHeaderFooterBody2.TabIndex = 1;
            this.panelHeaderFooterBody2.UserControlType = default(ObvaVo.Windows.Enumaration.UserControlType);
            // 
            // cmbCityName
            // 
            this.cmbCityName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCityName.FormattingEnabled = true;
            this.cmbCityName.Items.AddRange(new object[] {
            "بهار",
            "تابستان",
            "پاییز",
            "زمستان"});
            this.cmbCityName.Location = new System.Drawing.Point(175, 50);
            this.cmbCityName.Name = "cmbCityName";
            this.cmbCityName.Size = new System.Drawing.Size(175, 27);
            this.cmbCityName.TabIndex = 8;
            // 
            // cmbOstanName
            // 
            this.cmbOstanName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOstanName.FormattingEnabled = true;
            this.cmbOstanName.Items.AddRange(new object[] {
            "بهار",
            "تابستان",
            "پاییز",
            "زمستان"});
            this.cmbOstanName.Location = new System.Drawing.Point(353, 50);
            this.cmbOstanName.Name = "cmbOstanName";
            this.cmbOstanName.Size = new System.Drawing.Size(177, 27);
            this.cmbOstanName.TabIndex = 8;
            this.cmbOstanName.SelectedValueChanged += new System.EventHandler(this.cmbOstanName_SelectedValueChanged);
            // 
            // btnTransmitData
            // 
            this.btnTransmitData.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnTransmitData.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnTransmitData.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTransmitData.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnTransmitData.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnTransmitData.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnTransmitData.Image_On_Focuse = null;
            this.btnTransmitData.Image_On_Lost_Focuse = null;
            this.btnTransmitData.Location = new System.Drawing.Point(3, 3);
            this.btnTransmitData.Name = "btnTransmitData";
            this.btnTransmitData.Size = new System.Drawing.Size(538, 35);
            this.btnTransmitData.TabIndex = 4;
            this.btnTransmitData.Text = "انتقال اطلاعات";
            this.btnTransmitData.UseVisualStyleBackColor = true;
            this.btnTransmitData.Click += new System.EventHandler(this.btnTransmitData_Click);
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(545, 53);
            this.panelHeaderFooterBody1.TabIndex = 0;
            this.panelHeaderFooterBody1.UserControlType = default(ObvaVo.Windows.Enumaration.UserControlType);
            // 
            // radGroupBox3
            // 
            this.radGroupBox3.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.radGroupBox3.Controls.Add(this.txtMablagheHadeNesab);
            this.radGroupBox3.Controls.Add(this.label10);
            this.radGroupBox3.Controls.Add(this.label9);
            this.radGroupBox3.Controls.Add(this.label23);
            this.radGroupBox3.Controls.Add(this.cmbOstanName);
            this.radGroupBox3.Controls.Add(this.cmbCityName);
            this.radGroupBox3.Font = new System.Drawing.Font("Tahoma", 10F);
            this.radGroupBox3.GroupBoxStyle = Telerik.WinControls.UI.RadGroupBoxStyle.Office;
            this.radGroupBox3.HeaderText = "حوزه مالیاتی و حد نصاب 10٪";
            this.radGroupBox3.Location = new System.Drawing.Point(3, 349);
            this.radGroupBox3.Name = "radGroupBox3";
            this.radGroupBox3.Padding = new System.Windows.Forms.Padding(2, 17, 2, 2);
            this.radGroupBox3.Size = new System.Drawing.Size(538, 87);
            this.radGroupBox3.TabIndex = 8;
            this.radGroupBox3.Text = "حوزه مالیاتی و حد نصاب 10٪";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(476, 27);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(52, 17);
            this.label23.TabIndex = 0;
            this.label23.Text = "استان :";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(308, 27);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(45, 17);
            this.label9.TabIndex = 9;
            this.label9.Text = "شهر :";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(8, 27);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(161, 17);
            this.label10.TabIndex = 10;
            this.label10.Text = "10٪ مبلغ حد نصاب تجمیع\u200C:";
            // 
            // txtMablagheHadeNesab
            // 
            this.txtMablagheHadeNesab.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtMablagheHadeNesab.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtMablagheHadeNesab.DisableCopyAndPaste = false;
            this.txtMablagheHadeNesab.DisablePasteString = true;
            this.txtMablagheHadeNesab.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtMablagheHadeNesab.Input_Languge = default(ObvaVo.Windows.Enumaration.Input_Languege);
            this.txtMablagheHadeNesab.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Number;
            this.txtMablagheHadeNesab.Is_Require = false;
            this.txtMablagheHadeNesab.Location = new System.Drawing.Point(5, 50);
            this.txtMablagheHadeNesab.Name = "txtMablagheHadeNesab";
            this.txtMablagheHadeNesab.NullableText = "";
            this.txtMablagheHadeNesab.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtMablagheHadeNesab.Size = new System.Drawing.Size(161, 27);
            this.txtMablagheHadeNesab.TabIndex = 13;
            // 
            // frmTaxOffline
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(545, 539);
            this.Controls.Add(this.panelHeaderFooterBody3);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTaxOffline";
            this.Text = "انتقال اطلاعات ارزش افزوده به صورت آفلاین";
            this.Load += new System.EventHandler(this.frmTaxOffline_Load);
            this.panelHeaderFooterBody3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox2)).EndInit();
            this.radGroupBox2.ResumeLayout(false);
            this.radGroupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox1)).EndInit();
            this.radGroupBox1.ResumeLayout(false);
            this.radGroupBox1.PerformLayout();
            this.panelHeaderFooterBody2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox3)).EndInit();
            this.radGroupBox3.ResumeLayout(false);
            this.radGroupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody3;
        private ObvaVo.Windows.Forms.Label lblTtmsPath;
        private ObvaVo.Windows.Forms.Button button1;
        private Telerik.WinControls.UI.RadGroupBox radGroupBox1;
        private ObvaVo.Windows.Forms.ChekBox chkOnlyWithTax;
        private ObvaVo.Windows.Forms.ChekBox chkSaveFactorInEmtenaInNationalCodNotExit;
        private ObvaVo.Windows.Forms.ChekBox chkIfCustomerCodesIsExitNationalCodNotSave;
        private ObvaVo.Windows.Forms.ChekBox chkOnlyWithAddress;
        private System.Windows.Forms.Label lblFileMessage;
        private Telerik.WinControls.UI.RadGroupBox radGroupBox2;
        private System.Windows.Forms.Label lblBuyeFactorSum;
        private System.Windows.Forms.Label lblEmtenaeFactorSum;
        private System.Windows.Forms.Label lblSalesFactorSum;
        private System.Windows.Forms.Label lblBuyeFactorCount;
        private System.Windows.Forms.Label lblEmtenaeCount;
        private System.Windows.Forms.Label lblSalesFactorCount;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.ChekBox chkdeleteIncorrectNationalCode;
        private ObvaVo.Windows.Forms.ChekBox chkDeleteCustomerCodesIfCustomerTypeCodeIsHaghighi;
        private ObvaVo.Windows.Forms.Button btnTransmitData;
        private ObvaVo.Windows.DateInput toDate;
        private System.Windows.Forms.Label label16;
        private ObvaVo.Windows.DateInput fromDate;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private ObvaVo.Windows.Forms.ComboBox cmbFasl;
        private ObvaVo.Windows.Forms.TextBox textBox1;
        private ObvaVo.Windows.Forms.ComboBox cmbCityName;
        private ObvaVo.Windows.Forms.ComboBox cmbOstanName;
        private Telerik.WinControls.UI.RadGroupBox radGroupBox3;
        private ObvaVo.Windows.Forms.TextBox txtMablagheHadeNesab;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label23;
    }
}
