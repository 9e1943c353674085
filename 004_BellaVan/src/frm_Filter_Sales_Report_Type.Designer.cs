using System.ComponentModel;
using ObvaVo.Windows.Forms;

namespace BellaVan
{
    partial class frm_Filter_Sales_Report_Type
    {
        private clsFilterItems filterItems;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frm_Filter_Sales_Report_Type));
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.grpDate = new ObvaVo.Windows.Forms.GroupBox();
            this.chkTaTarikheSabteSerial = new ObvaVo.Windows.Forms.ChekBox();
            this.pnlToDate = new System.Windows.Forms.Panel();
            this.mskTodate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.lblTodate = new ObvaVo.Windows.Forms.Label();
            this.pnlFromDate = new System.Windows.Forms.Panel();
            this.mskFromDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.label4 = new ObvaVo.Windows.Forms.Label();
            this.groupBox1 = new ObvaVo.Windows.Forms.GroupBox();
            this.label9 = new ObvaVo.Windows.Forms.Label();
            this.cmbFactorRefrence = new ObvaVo.Windows.Forms.ComboBox();
            this.label8 = new ObvaVo.Windows.Forms.Label();
            this.cmbSalesMan = new ObvaVo.Windows.Forms.ComboBox();
            this.label7 = new ObvaVo.Windows.Forms.Label();
            this.cmbFactorType = new ObvaVo.Windows.Forms.ComboBox();
            this.label6 = new ObvaVo.Windows.Forms.Label();
            this.label5 = new ObvaVo.Windows.Forms.Label();
            this.cmbReportType = new ObvaVo.Windows.Forms.ComboBox();
            this.cmbProductFactoryType = new ObvaVo.Windows.Forms.ComboBox();
            this.ucProductGroupSelect1 = new BellaVan.ucProductGroupSelect();
            this.ucRepositorySelect1 = new BellaVan.ucRepositorySelect();
            this.ucProductSelect1 = new BellaVan.ucProductSelect();
            this.ucCustomerSelect1 = new BellaVan.ucCustomerSelect();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.cmbFactory = new ObvaVo.Windows.Forms.ComboBox();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.btnOk = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.grpDate.SuspendLayout();
            this.pnlToDate.SuspendLayout();
            this.pnlFromDate.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 4;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 171F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 2, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 501);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(627, 55);
            this.tblLayoutJaltelin.TabIndex = 57;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnOk);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(288, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(165, 47);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(174, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(108, 47);
            this.pnlbtnExitJaltelin.TabIndex = 0;
            // 
            // grpDate
            // 
            this.grpDate.Controls.Add(this.chkTaTarikheSabteSerial);
            this.grpDate.Controls.Add(this.pnlToDate);
            this.grpDate.Controls.Add(this.pnlFromDate);
            this.grpDate.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.grpDate.Location = new System.Drawing.Point(12, 418);
            this.grpDate.Name = "grpDate";
            this.grpDate.Size = new System.Drawing.Size(606, 77);
            this.grpDate.TabIndex = 56;
            this.grpDate.TabStop = false;
            this.grpDate.Text = "تاریخ عملیات";
            // 
            // chkTaTarikheSabteSerial
            // 
            this.chkTaTarikheSabteSerial.AutoSize = true;
            this.chkTaTarikheSabteSerial.Location = new System.Drawing.Point(114, 46);
            this.chkTaTarikheSabteSerial.Name = "chkTaTarikheSabteSerial";
            this.chkTaTarikheSabteSerial.Size = new System.Drawing.Size(169, 22);
            this.chkTaTarikheSabteSerial.TabIndex = 3;
            this.chkTaTarikheSabteSerial.Text = "بدون توجه به تاریخ ثبت";
            this.chkTaTarikheSabteSerial.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkTaTarikheSabteSerial.UseVisualStyleBackColor = true;
            // 
            // pnlToDate
            // 
            this.pnlToDate.Controls.Add(this.mskTodate);
            this.pnlToDate.Controls.Add(this.lblTodate);
            this.pnlToDate.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlToDate.Location = new System.Drawing.Point(328, 22);
            this.pnlToDate.Name = "pnlToDate";
            this.pnlToDate.Size = new System.Drawing.Size(134, 52);
            this.pnlToDate.TabIndex = 2;
            // 
            // mskTodate
            // 
            this.mskTodate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskTodate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskTodate.English_Date = new System.DateTime(0L);
            this.mskTodate.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.mskTodate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskTodate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskTodate.Location = new System.Drawing.Point(3, 24);
            this.mskTodate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mskTodate.Masked = ObvaVo.Windows.Forms.Mask.Persian_Date_Month_Year;
            this.mskTodate.Name = "mskTodate";
            this.mskTodate.Persian_Date = null;
            this.mskTodate.Size = new System.Drawing.Size(127, 23);
            this.mskTodate.TabIndex = 1;
            this.mskTodate.Text = "13";
            this.mskTodate.YearForMask = 0;
            // 
            // lblTodate
            // 
            this.lblTodate.BackColor = System.Drawing.Color.Transparent;
            this.lblTodate.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTodate.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTodate.Location = new System.Drawing.Point(0, 0);
            this.lblTodate.Name = "lblTodate";
            this.lblTodate.Opacity = 0;
            this.lblTodate.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTodate.Size = new System.Drawing.Size(134, 16);
            this.lblTodate.TabIndex = 0;
            this.lblTodate.Text = "تا تاریخ :";
            this.lblTodate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlFromDate
            // 
            this.pnlFromDate.Controls.Add(this.mskFromDate);
            this.pnlFromDate.Controls.Add(this.label4);
            this.pnlFromDate.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlFromDate.Location = new System.Drawing.Point(462, 22);
            this.pnlFromDate.Name = "pnlFromDate";
            this.pnlFromDate.Size = new System.Drawing.Size(141, 52);
            this.pnlFromDate.TabIndex = 1;
            // 
            // mskFromDate
            // 
            this.mskFromDate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskFromDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskFromDate.English_Date = new System.DateTime(0L);
            this.mskFromDate.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.mskFromDate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskFromDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskFromDate.Location = new System.Drawing.Point(6, 24);
            this.mskFromDate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mskFromDate.Masked = ObvaVo.Windows.Forms.Mask.Persian_Date_Month_Year;
            this.mskFromDate.Name = "mskFromDate";
            this.mskFromDate.Persian_Date = null;
            this.mskFromDate.Size = new System.Drawing.Size(132, 23);
            this.mskFromDate.TabIndex = 0;
            this.mskFromDate.Text = "13";
            this.mskFromDate.YearForMask = 0;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Dock = System.Windows.Forms.DockStyle.Top;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label4.Location = new System.Drawing.Point(0, 0);
            this.label4.Name = "label4";
            this.label4.Opacity = 0;
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label4.Size = new System.Drawing.Size(141, 16);
            this.label4.TabIndex = 17;
            this.label4.Text = "از تاریخ  :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.cmbFactorRefrence);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.cmbSalesMan);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.cmbFactorType);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.cmbReportType);
            this.groupBox1.Controls.Add(this.cmbProductFactoryType);
            this.groupBox1.Controls.Add(this.ucProductGroupSelect1);
            this.groupBox1.Controls.Add(this.ucRepositorySelect1);
            this.groupBox1.Controls.Add(this.ucProductSelect1);
            this.groupBox1.Controls.Add(this.ucCustomerSelect1);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.cmbFactory);
            this.groupBox1.Location = new System.Drawing.Point(12, 58);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(606, 354);
            this.groupBox1.TabIndex = 55;
            this.groupBox1.TabStop = false;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label9.Location = new System.Drawing.Point(538, 19);
            this.label9.Name = "label9";
            this.label9.Opacity = 0;
            this.label9.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label9.Size = new System.Drawing.Size(62, 14);
            this.label9.TabIndex = 25;
            this.label9.Text = "نوع فاکتور :";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbFactorRefrence
            // 
            this.cmbFactorRefrence.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFactorRefrence.FormattingEnabled = true;
            this.cmbFactorRefrence.Items.AddRange(new object[] {
            "کلیه فاکتورها",
            "فروش",
            "خرید",
            "برگشت از فروش",
            "برگشت از خرید",
            "پیش فاکتور"});
            this.cmbFactorRefrence.Location = new System.Drawing.Point(430, 40);
            this.cmbFactorRefrence.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbFactorRefrence.Name = "cmbFactorRefrence";
            this.cmbFactorRefrence.Size = new System.Drawing.Size(170, 24);
            this.cmbFactorRefrence.TabIndex = 24;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label8.Location = new System.Drawing.Point(126, 20);
            this.label8.Name = "label8";
            this.label8.Opacity = 0;
            this.label8.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label8.Size = new System.Drawing.Size(98, 14);
            this.label8.TabIndex = 23;
            this.label8.Text = "کارشناس فروش :";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbSalesMan
            // 
            this.cmbSalesMan.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSalesMan.FormattingEnabled = true;
            this.cmbSalesMan.Location = new System.Drawing.Point(24, 40);
            this.cmbSalesMan.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbSalesMan.Name = "cmbSalesMan";
            this.cmbSalesMan.Size = new System.Drawing.Size(197, 24);
            this.cmbSalesMan.TabIndex = 22;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(104, 300);
            this.label7.Name = "label7";
            this.label7.Opacity = 0;
            this.label7.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label7.Size = new System.Drawing.Size(70, 16);
            this.label7.TabIndex = 21;
            this.label7.Text = "نوع فاکتور :";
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
            this.cmbFactorType.Location = new System.Drawing.Point(6, 322);
            this.cmbFactorType.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbFactorType.Name = "cmbFactorType";
            this.cmbFactorType.Size = new System.Drawing.Size(164, 24);
            this.cmbFactorType.TabIndex = 20;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(374, 300);
            this.label6.Name = "label6";
            this.label6.Opacity = 0;
            this.label6.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label6.Size = new System.Drawing.Size(74, 16);
            this.label6.TabIndex = 19;
            this.label6.Text = "نوع گزارش :";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(546, 300);
            this.label5.Name = "label5";
            this.label5.Opacity = 0;
            this.label5.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label5.Size = new System.Drawing.Size(57, 16);
            this.label5.TabIndex = 19;
            this.label5.Text = "نوع کالا :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbReportType
            // 
            this.cmbReportType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbReportType.FormattingEnabled = true;
            this.cmbReportType.Items.AddRange(new object[] {
            "بر اساس ریز تعداد و مبلغ فی هر کالا",
            "بر اساس جمع تعداد و مبلغ کل هر کالا + فروشنده",
            "بر اساس جمع تعداد و مبلغ کل هر کالا - فروشنده",
            "بــر اســاس جــمــع کـل فــاکــــتــــور"});
            this.cmbReportType.Location = new System.Drawing.Point(176, 322);
            this.cmbReportType.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbReportType.Name = "cmbReportType";
            this.cmbReportType.Size = new System.Drawing.Size(269, 24);
            this.cmbReportType.TabIndex = 18;
            // 
            // cmbProductFactoryType
            // 
            this.cmbProductFactoryType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProductFactoryType.FormattingEnabled = true;
            this.cmbProductFactoryType.Items.AddRange(new object[] {
            "اقلام شرکتی و مصرفی",
            "فقط اقلام شرکتی",
            "فقط اقلام مصرفی"});
            this.cmbProductFactoryType.Location = new System.Drawing.Point(447, 322);
            this.cmbProductFactoryType.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbProductFactoryType.Name = "cmbProductFactoryType";
            this.cmbProductFactoryType.Size = new System.Drawing.Size(153, 24);
            this.cmbProductFactoryType.TabIndex = 18;
            // 
            // ucProductGroupSelect1
            // 
            this.ucProductGroupSelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucProductGroupSelect1.CausesValidation = false;
            this.ucProductGroupSelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucProductGroupSelect1.Location = new System.Drawing.Point(24, 132);
            this.ucProductGroupSelect1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.ucProductGroupSelect1.Name = "ucProductGroupSelect1";
            this.ucProductGroupSelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucProductGroupSelect1.Size = new System.Drawing.Size(576, 50);
            this.ucProductGroupSelect1.TabIndex = 14;
            // 
            // ucRepositorySelect1
            // 
            this.ucRepositorySelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucRepositorySelect1.CausesValidation = false;
            this.ucRepositorySelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucRepositorySelect1.Location = new System.Drawing.Point(24, 245);
            this.ucRepositorySelect1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.ucRepositorySelect1.Name = "ucRepositorySelect1";
            this.ucRepositorySelect1.ProductID = ((long)(0));
            this.ucRepositorySelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucRepositorySelect1.Size = new System.Drawing.Size(576, 50);
            this.ucRepositorySelect1.TabIndex = 16;
            // 
            // ucProductSelect1
            // 
            this.ucProductSelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucProductSelect1.CausesValidation = false;
            this.ucProductSelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucProductSelect1.Location = new System.Drawing.Point(24, 188);
            this.ucProductSelect1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.ucProductSelect1.Name = "ucProductSelect1";
            this.ucProductSelect1.ProductCountInSerial = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.ucProductSelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucProductSelect1.Size = new System.Drawing.Size(576, 50);
            this.ucProductSelect1.TabIndex = 15;
            // 
            // ucCustomerSelect1
            // 
            this.ucCustomerSelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucCustomerSelect1.CausesValidation = false;
            this.ucCustomerSelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucCustomerSelect1.Location = new System.Drawing.Point(24, 77);
            this.ucCustomerSelect1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.ucCustomerSelect1.Name = "ucCustomerSelect1";
            this.ucCustomerSelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucCustomerSelect1.Size = new System.Drawing.Size(576, 49);
            this.ucCustomerSelect1.TabIndex = 13;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label3.Location = new System.Drawing.Point(328, 20);
            this.label3.Name = "label3";
            this.label3.Opacity = 0;
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(98, 14);
            this.label3.TabIndex = 12;
            this.label3.Text = "محصولات شرکت :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbFactory
            // 
            this.cmbFactory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFactory.FormattingEnabled = true;
            this.cmbFactory.Location = new System.Drawing.Point(227, 40);
            this.cmbFactory.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbFactory.Name = "cmbFactory";
            this.cmbFactory.Size = new System.Drawing.Size(197, 24);
            this.cmbFactory.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Black;
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.Location = new System.Drawing.Point(0, 53);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(627, 2);
            this.label2.TabIndex = 54;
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
            this.label1.Size = new System.Drawing.Size(627, 53);
            this.label1.TabIndex = 53;
            this.label1.Text = "گــــــــزارش خــــریـــد و فــــــــروش";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
            this.btnOk.Size = new System.Drawing.Size(165, 47);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "تایید (F2)\r\n";
            this.btnOk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOk.UseCompatibleTextRendering = true;
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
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
            this.btnExitJaltelin.Size = new System.Drawing.Size(108, 47);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            // 
            // frm_Filter_Sales_Report_Type
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(627, 556);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.tblLayoutJaltelin);
            this.Controls.Add(this.grpDate);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.FormType = ObvaVo.Windows.Enumaration.FormType.DashBord;
            this.Name = "frm_Filter_Sales_Report_Type";
            this.Text = "گزارش فروش";
            this.Load += new System.EventHandler(this.frm_Select_Sales_Report_Type_Load);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.grpDate.ResumeLayout(false);
            this.grpDate.PerformLayout();
            this.pnlToDate.ResumeLayout(false);
            this.pnlToDate.PerformLayout();
            this.pnlFromDate.ResumeLayout(false);
            this.pnlFromDate.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.GroupBox groupBox1;
        private ObvaVo.Windows.Forms.Label label3;
        private ObvaVo.Windows.Forms.ComboBox cmbFactory;
        private ucProductGroupSelect ucProductGroupSelect1;
        private ucRepositorySelect ucRepositorySelect1;
        private ucProductSelect ucProductSelect1;
        private ucCustomerSelect ucCustomerSelect1;
        public ObvaVo.Windows.Forms.GroupBox grpDate;
        public System.Windows.Forms.Panel pnlToDate;
        private ObvaVo.Windows.Forms.MaskedTextBox mskTodate;
        public ObvaVo.Windows.Forms.Label lblTodate;
        public System.Windows.Forms.Panel pnlFromDate;
        private ObvaVo.Windows.Forms.MaskedTextBox mskFromDate;
        private ObvaVo.Windows.Forms.Label label4;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private ObvaVo.Windows.Forms.Label label6;
        private ObvaVo.Windows.Forms.Label label5;
        private ObvaVo.Windows.Forms.ComboBox cmbReportType;
        private ObvaVo.Windows.Forms.ComboBox cmbProductFactoryType;
        private ObvaVo.Windows.Forms.Label label7;
        private ObvaVo.Windows.Forms.ComboBox cmbFactorType;
        private ObvaVo.Windows.Forms.ChekBox chkTaTarikheSabteSerial;
        private ObvaVo.Windows.Forms.Label label8;
        private ObvaVo.Windows.Forms.ComboBox cmbSalesMan;
        private ObvaVo.Windows.Forms.Label label9;
        private ObvaVo.Windows.Forms.ComboBox cmbFactorRefrence;
    }
}
