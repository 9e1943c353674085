using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using static ObvaVo.Windows.Enumaration;
using Telerik.WinControls.UI;
using Label = ObvaVo.Windows.Forms.Label;
namespace BellaVan.Forms.Reports
{
    partial class frmReportPayReceipt
    {
        private IContainer components;
        private System.Windows.Forms.Panel panel1;
        private PanelHeaderFooterBody panelHeaderFooterBody2;
        private PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.Button btnPrint;
        public ObvaVo.Windows.Forms.Label lblTitr;
        public ObvaVo.Windows.Forms.Label lblJameDaryaftiCaption;
        public ObvaVo.Windows.Forms.Label lblMandeBankCaption;
        public ObvaVo.Windows.Forms.Label lblJameKolePardakhAzBankCaption;
        public ObvaVo.Windows.Forms.Label lblMandeNaghdiCaption;
        public ObvaVo.Windows.Forms.Label lblVarizBeBankCaption;
        public ObvaVo.Windows.Forms.Label lblJameKolePardakhtCaption;
        public ObvaVo.Windows.Forms.Label lblSumPay;
        public ObvaVo.Windows.Forms.Label lblSumReceipt;
        public ObvaVo.Windows.Forms.Label lblTotalBank;
        public ObvaVo.Windows.Forms.Label lblSumPayBank;
        public ObvaVo.Windows.Forms.Label lblSumReceiptBank;
        public ObvaVo.Windows.Forms.Label lblTotalCash;
        internal MasterGridViewTemplate radGridView1;
        internal RadGridView radGridView2;
        private Label lblMessage;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            components = new Container();
            GridViewTextBoxColumn gridViewTextBoxColumn1 = new GridViewTextBoxColumn();
            GridViewDateTimeColumn gridViewDateTimeColumn1 = new GridViewDateTimeColumn();
            GridViewTextBoxColumn gridViewTextBoxColumn2 = new GridViewTextBoxColumn();
            GridViewTextBoxColumn gridViewTextBoxColumn3 = new GridViewTextBoxColumn();
            GridViewTextBoxColumn gridViewTextBoxColumn4 = new GridViewTextBoxColumn();
            GridViewDecimalColumn gridViewDecimalColumn1 = new GridViewDecimalColumn();
            GridViewDecimalColumn gridViewDecimalColumn2 = new GridViewDecimalColumn();
            GridViewDecimalColumn gridViewDecimalColumn3 = new GridViewDecimalColumn();
            GridViewDateTimeColumn gridViewDateTimeColumn2 = new GridViewDateTimeColumn();
            GridViewTextBoxColumn gridViewTextBoxColumn5 = new GridViewTextBoxColumn();
            GridViewDecimalColumn gridViewDecimalColumn4 = new GridViewDecimalColumn();
            GridViewTextBoxColumn gridViewTextBoxColumn6 = new GridViewTextBoxColumn();
            GridViewDateTimeColumn gridViewDateTimeColumn3 = new GridViewDateTimeColumn();
            GridViewTextBoxColumn gridViewTextBoxColumn7 = new GridViewTextBoxColumn();
            GridViewTextBoxColumn gridViewTextBoxColumn8 = new GridViewTextBoxColumn();
            GridViewTextBoxColumn gridViewTextBoxColumn9 = new GridViewTextBoxColumn();
            GridViewDecimalColumn gridViewDecimalColumn5 = new GridViewDecimalColumn();
            GridViewDecimalColumn gridViewDecimalColumn6 = new GridViewDecimalColumn();
            GridViewDecimalColumn gridViewDecimalColumn7 = new GridViewDecimalColumn();
            GridViewDateTimeColumn gridViewDateTimeColumn4 = new GridViewDateTimeColumn();
            GridViewTextBoxColumn gridViewTextBoxColumn10 = new GridViewTextBoxColumn();
            GridViewDecimalColumn gridViewDecimalColumn8 = new GridViewDecimalColumn();
            panelHeaderFooterBody2 = new PanelHeaderFooterBody(components);
            btnPrint = new ObvaVo.Windows.Forms.Button(components);
            lblMandeBankCaption = new Label();
            lblJameKolePardakhAzBankCaption = new Label();
            lblMandeNaghdiCaption = new Label();
            lblVarizBeBankCaption = new Label();
            lblTotalBank = new Label();
            lblSumPayBank = new Label();
            lblSumReceiptBank = new Label();
            lblSumReceipt = new Label();
            lblTotalCash = new Label();
            lblSumPay = new Label();
            lblJameKolePardakhtCaption = new Label();
            lblJameDaryaftiCaption = new Label();
            panelHeaderFooterBody1 = new PanelHeaderFooterBody(components);
            panel1 = new System.Windows.Forms.Panel();
            lblTitr = new Label();
            radGridView1 = new MasterGridViewTemplate();
            radGridView2 = new RadGridView();
            lblMessage = new Label();
            panelHeaderFooterBody2.SuspendLayout();
            panelHeaderFooterBody1.SuspendLayout();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)radGridView1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)radGridView2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)radGridView2.MasterTemplate).BeginInit();
            radGridView2.SuspendLayout();
            SuspendLayout();
            // 
            // panelHeaderFooterBody2
            // 
            panelHeaderFooterBody2.Controls.Add(btnPrint);
            panelHeaderFooterBody2.Controls.Add(lblMandeBankCaption);
            panelHeaderFooterBody2.Controls.Add(lblJameKolePardakhAzBankCaption);
            panelHeaderFooterBody2.Controls.Add(lblMandeNaghdiCaption);
            panelHeaderFooterBody2.Controls.Add(lblVarizBeBankCaption);
            panelHeaderFooterBody2.Controls.Add(lblTotalBank);
            panelHeaderFooterBody2.Controls.Add(lblSumPayBank);
            panelHeaderFooterBody2.Controls.Add(lblSumReceiptBank);
            panelHeaderFooterBody2.Controls.Add(lblSumReceipt);
            panelHeaderFooterBody2.Controls.Add(lblTotalCash);
            panelHeaderFooterBody2.Controls.Add(lblSumPay);
            panelHeaderFooterBody2.Controls.Add(lblJameKolePardakhtCaption);
            panelHeaderFooterBody2.Controls.Add(lblJameDaryaftiCaption);
            panelHeaderFooterBody2.Dock = DockStyle.Bottom;
            panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 538);
            panelHeaderFooterBody2.Margin = new Padding(3, 4, 3, 4);
            panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            panelHeaderFooterBody2.Size = new System.Drawing.Size(1196, 71);
            panelHeaderFooterBody2.TabIndex = 5;
            panelHeaderFooterBody2.UserControlType = UserControlType.Header;
            // 
            // btnPrint
            // 
            btnPrint.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            btnPrint.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnPrint.Cursor = Cursors.Hand;
            btnPrint.FlatAppearance.BorderSize = 0;
            btnPrint.FlatStyle = FlatStyle.Flat;
            btnPrint.Font = new System.Drawing.Font("Tahoma", 10F);
            btnPrint.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            btnPrint.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            btnPrint.Image_On_Focuse = null;
            btnPrint.Image_On_Lost_Focuse = null;
            btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btnPrint.Location = new System.Drawing.Point(3, 12);
            btnPrint.Margin = new Padding(3, 4, 3, 4);
            btnPrint.Name = "btnPrint";
            btnPrint.Size = new System.Drawing.Size(130, 35);
            btnPrint.TabIndex = 4;
            btnPrint.Text = "چاپ F9";
            btnPrint.UseVisualStyleBackColor = true;
            btnPrint.Click += btnPrint_Click;
            // 
            // lblMandeBankCaption
            // 
            lblMandeBankCaption.AutoSize = true;
            lblMandeBankCaption.Font = new System.Drawing.Font("Tahoma", 9.75F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblMandeBankCaption.Location = new System.Drawing.Point(314, 35);
            lblMandeBankCaption.Name = "lblMandeBankCaption";
            lblMandeBankCaption.RightToLeft = RightToLeft.Yes;
            lblMandeBankCaption.Size = new System.Drawing.Size(74, 16);
            lblMandeBankCaption.TabIndex = 3;
            lblMandeBankCaption.Text = "مانده بانک :";
            lblMandeBankCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblJameKolePardakhAzBankCaption
            // 
            lblJameKolePardakhAzBankCaption.AutoSize = true;
            lblJameKolePardakhAzBankCaption.Font = new System.Drawing.Font("Tahoma", 9.75F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblJameKolePardakhAzBankCaption.Location = new System.Drawing.Point(576, 35);
            lblJameKolePardakhAzBankCaption.Name = "lblJameKolePardakhAzBankCaption";
            lblJameKolePardakhAzBankCaption.RightToLeft = RightToLeft.Yes;
            lblJameKolePardakhAzBankCaption.Size = new System.Drawing.Size(126, 16);
            lblJameKolePardakhAzBankCaption.TabIndex = 3;
            lblJameKolePardakhAzBankCaption.Text = "جمع پرداخت از بانک :";
            lblJameKolePardakhAzBankCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMandeNaghdiCaption
            // 
            lblMandeNaghdiCaption.AutoSize = true;
            lblMandeNaghdiCaption.Font = new System.Drawing.Font("Tahoma", 9.75F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblMandeNaghdiCaption.Location = new System.Drawing.Point(314, 5);
            lblMandeNaghdiCaption.Name = "lblMandeNaghdiCaption";
            lblMandeNaghdiCaption.RightToLeft = RightToLeft.Yes;
            lblMandeNaghdiCaption.Size = new System.Drawing.Size(78, 16);
            lblMandeNaghdiCaption.TabIndex = 3;
            lblMandeNaghdiCaption.Text = "مانده نقدی :";
            lblMandeNaghdiCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblVarizBeBankCaption
            // 
            lblVarizBeBankCaption.AutoSize = true;
            lblVarizBeBankCaption.Font = new System.Drawing.Font("Tahoma", 9.75F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblVarizBeBankCaption.Location = new System.Drawing.Point(877, 35);
            lblVarizBeBankCaption.Name = "lblVarizBeBankCaption";
            lblVarizBeBankCaption.RightToLeft = RightToLeft.Yes;
            lblVarizBeBankCaption.Size = new System.Drawing.Size(112, 16);
            lblVarizBeBankCaption.TabIndex = 3;
            lblVarizBeBankCaption.Text = "جمع واریز به بانک :";
            lblVarizBeBankCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTotalBank
            // 
            lblTotalBank.Font = new System.Drawing.Font("Tahoma", 9.75F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblTotalBank.Location = new System.Drawing.Point(150, 34);
            lblTotalBank.Name = "lblTotalBank";
            lblTotalBank.RightToLeft = RightToLeft.Yes;
            lblTotalBank.Size = new System.Drawing.Size(163, 24);
            lblTotalBank.TabIndex = 3;
            lblTotalBank.Text = "0";
            lblTotalBank.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSumPayBank
            // 
            lblSumPayBank.Font = new System.Drawing.Font("Tahoma", 9.75F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblSumPayBank.Location = new System.Drawing.Point(417, 34);
            lblSumPayBank.Name = "lblSumPayBank";
            lblSumPayBank.RightToLeft = RightToLeft.Yes;
            lblSumPayBank.Size = new System.Drawing.Size(163, 24);
            lblSumPayBank.TabIndex = 3;
            lblSumPayBank.Text = "0";
            lblSumPayBank.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSumReceiptBank
            // 
            lblSumReceiptBank.Font = new System.Drawing.Font("Tahoma", 9.75F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblSumReceiptBank.Location = new System.Drawing.Point(717, 34);
            lblSumReceiptBank.Name = "lblSumReceiptBank";
            lblSumReceiptBank.RightToLeft = RightToLeft.Yes;
            lblSumReceiptBank.Size = new System.Drawing.Size(163, 24);
            lblSumReceiptBank.TabIndex = 3;
            lblSumReceiptBank.Text = "0";
            lblSumReceiptBank.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSumReceipt
            // 
            lblSumReceipt.Font = new System.Drawing.Font("Tahoma", 9.75F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblSumReceipt.Location = new System.Drawing.Point(717, 4);
            lblSumReceipt.Name = "lblSumReceipt";
            lblSumReceipt.RightToLeft = RightToLeft.Yes;
            lblSumReceipt.Size = new System.Drawing.Size(163, 24);
            lblSumReceipt.TabIndex = 3;
            lblSumReceipt.Text = "0";
            lblSumReceipt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTotalCash
            // 
            lblTotalCash.Font = new System.Drawing.Font("Tahoma", 9.75F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblTotalCash.Location = new System.Drawing.Point(150, 4);
            lblTotalCash.Name = "lblTotalCash";
            lblTotalCash.RightToLeft = RightToLeft.Yes;
            lblTotalCash.Size = new System.Drawing.Size(163, 24);
            lblTotalCash.TabIndex = 3;
            lblTotalCash.Text = "0";
            lblTotalCash.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSumPay
            // 
            lblSumPay.Font = new System.Drawing.Font("Tahoma", 9.75F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblSumPay.Location = new System.Drawing.Point(417, 4);
            lblSumPay.Name = "lblSumPay";
            lblSumPay.RightToLeft = RightToLeft.Yes;
            lblSumPay.Size = new System.Drawing.Size(163, 24);
            lblSumPay.TabIndex = 3;
            lblSumPay.Text = "0";
            lblSumPay.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblJameKolePardakhtCaption
            // 
            lblJameKolePardakhtCaption.AutoSize = true;
            lblJameKolePardakhtCaption.Font = new System.Drawing.Font("Tahoma", 9.75F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblJameKolePardakhtCaption.Location = new System.Drawing.Point(576, 5);
            lblJameKolePardakhtCaption.Name = "lblJameKolePardakhtCaption";
            lblJameKolePardakhtCaption.RightToLeft = RightToLeft.Yes;
            lblJameKolePardakhtCaption.Size = new System.Drawing.Size(137, 16);
            lblJameKolePardakhtCaption.TabIndex = 3;
            lblJameKolePardakhtCaption.Text = "جمع کل پرداخت نقدی :";
            lblJameKolePardakhtCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblJameDaryaftiCaption
            // 
            lblJameDaryaftiCaption.AutoSize = true;
            lblJameDaryaftiCaption.Font = new System.Drawing.Font("Tahoma", 9.75F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblJameDaryaftiCaption.Location = new System.Drawing.Point(877, 5);
            lblJameDaryaftiCaption.Name = "lblJameDaryaftiCaption";
            lblJameDaryaftiCaption.RightToLeft = RightToLeft.Yes;
            lblJameDaryaftiCaption.Size = new System.Drawing.Size(134, 16);
            lblJameDaryaftiCaption.TabIndex = 3;
            lblJameDaryaftiCaption.Text = "جمع کل دریافت نقدی :";
            lblJameDaryaftiCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelHeaderFooterBody1
            // 
            panelHeaderFooterBody1.Controls.Add(panel1);
            panelHeaderFooterBody1.Dock = DockStyle.Top;
            panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            panelHeaderFooterBody1.Margin = new Padding(3, 4, 3, 4);
            panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            panelHeaderFooterBody1.Size = new System.Drawing.Size(1196, 53);
            panelHeaderFooterBody1.TabIndex = 4;
            panelHeaderFooterBody1.UserControlType = UserControlType.Header;
            // 
            // panel1
            // 
            panel1.Controls.Add(lblTitr);
            panel1.Dock = DockStyle.Right;
            panel1.Location = new System.Drawing.Point(428, 0);
            panel1.Margin = new Padding(3, 4, 3, 4);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(768, 53);
            panel1.TabIndex = 0;
            // 
            // lblTitr
            // 
            lblTitr.Dock = DockStyle.Top;
            lblTitr.Font = new System.Drawing.Font("Tahoma", 14.25F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblTitr.Location = new System.Drawing.Point(0, 0);
            lblTitr.Name = "lblTitr";
            lblTitr.RightToLeft = RightToLeft.Yes;
            lblTitr.Size = new System.Drawing.Size(768, 42);
            lblTitr.TabIndex = 1;
            lblTitr.Text = "صورتحساب مالی روزانه";
            lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // radGridView1
            // 
            radGridView1.AllowAddNewRow = false;
            gridViewTextBoxColumn1.AutoEllipsis = false;
            gridViewTextBoxColumn1.HeaderText = "ردیف";
            gridViewTextBoxColumn1.Name = "clmRadif";
            gridViewTextBoxColumn1.Width = 45;
            gridViewTextBoxColumn1.WrapText = true;
            gridViewDateTimeColumn1.FieldName = "Date";
            gridViewDateTimeColumn1.Format = DateTimePickerFormat.Short;
            gridViewDateTimeColumn1.FormatString = "{0:d}";
            gridViewDateTimeColumn1.HeaderText = "تاریخ";
            gridViewDateTimeColumn1.Name = "clmDate";
            gridViewDateTimeColumn1.Width = 87;
            gridViewTextBoxColumn2.FieldName = "AccountID";
            gridViewTextBoxColumn2.HeaderText = "AccountID";
            gridViewTextBoxColumn2.IsVisible = false;
            gridViewTextBoxColumn2.Name = "clmAccountID";
            gridViewTextBoxColumn3.FieldName = "CustomerName";
            gridViewTextBoxColumn3.HeaderText = "طرف حساب";
            gridViewTextBoxColumn3.Name = "clmCustomerName";
            gridViewTextBoxColumn3.Width = 179;
            gridViewTextBoxColumn3.WrapText = true;
            gridViewTextBoxColumn4.FieldName = "Operation";
            gridViewTextBoxColumn4.HeaderText = "نوع عملکرد";
            gridViewTextBoxColumn4.Name = "clmOperation";
            gridViewTextBoxColumn4.Width = 224;
            gridViewTextBoxColumn4.WrapText = true;
            gridViewDecimalColumn1.DataEditFormatString = "{0:#,###0.####}";
            gridViewDecimalColumn1.FieldName = "Debit";
            gridViewDecimalColumn1.FormatString = "{0:#,###0.####}";
            gridViewDecimalColumn1.HeaderText = "بدهکار";
            gridViewDecimalColumn1.Name = "clmDebit";
            gridViewDecimalColumn1.ThousandsSeparator = true;
            gridViewDecimalColumn1.Width = 116;
            gridViewDecimalColumn2.DataEditFormatString = "{0:#,###0.####}";
            gridViewDecimalColumn2.FieldName = "Creditor";
            gridViewDecimalColumn2.FormatString = "{0:#,###0.####}";
            gridViewDecimalColumn2.HeaderText = "بستانکار";
            gridViewDecimalColumn2.Name = "clmCreditor";
            gridViewDecimalColumn2.ThousandsSeparator = true;
            gridViewDecimalColumn2.Width = 116;
            gridViewDecimalColumn3.DataEditFormatString = "{0:#,###0.####}";
            gridViewDecimalColumn3.FieldName = "Total";
            gridViewDecimalColumn3.FormatString = "{0:#,###0.####}";
            gridViewDecimalColumn3.HeaderText = "مانده ";
            gridViewDecimalColumn3.Name = "clmTotal";
            gridViewDecimalColumn3.ThousandsSeparator = true;
            gridViewDecimalColumn3.Width = 145;
            gridViewDateTimeColumn2.FieldName = "AccountDateTimeRegister";
            gridViewDateTimeColumn2.HeaderText = "تاریخ ثبت";
            gridViewDateTimeColumn2.IsVisible = false;
            gridViewDateTimeColumn2.Name = "clmAccountDateTimeRegister";
            gridViewDateTimeColumn2.Width = 130;
            gridViewDateTimeColumn2.WrapText = true;
            gridViewTextBoxColumn5.HeaderText = "توضیحات";
            gridViewTextBoxColumn5.Name = "clmRowDescription";
            gridViewTextBoxColumn5.Width = 224;
            gridViewTextBoxColumn5.WrapText = true;
            gridViewDecimalColumn4.DecimalPlaces = 0;
            gridViewDecimalColumn4.FieldName = "PayReceiptId";
            gridViewDecimalColumn4.HeaderText = "OperationTypeNumber";
            gridViewDecimalColumn4.Name = "clmOperationTypeNumber";
            gridViewDecimalColumn4.Width = 48;
            radGridView1.Columns.AddRange(new GridViewDataColumn[] { gridViewTextBoxColumn1, gridViewDateTimeColumn1, gridViewTextBoxColumn2, gridViewTextBoxColumn3, gridViewTextBoxColumn4, gridViewDecimalColumn1, gridViewDecimalColumn2, gridViewDecimalColumn3, gridViewDateTimeColumn2, gridViewTextBoxColumn5, gridViewDecimalColumn4 });
            // 
            // radGridView2
            // 
            radGridView2.AutoSizeRows = true;
            radGridView2.Controls.Add(lblMessage);
            radGridView2.Dock = DockStyle.Fill;
            radGridView2.Font = new System.Drawing.Font("Tahoma", 9.75F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            radGridView2.Location = new System.Drawing.Point(0, 53);
            radGridView2.Margin = new Padding(3, 4, 3, 4);
            radGridView2.MasterTemplate.AllowAddNewRow = false;
            radGridView2.MasterTemplate.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn6.AutoEllipsis = false;
            gridViewTextBoxColumn6.HeaderText = "ردیف";
            gridViewTextBoxColumn6.Name = "clmRadif";
            gridViewTextBoxColumn6.Width = 48;
            gridViewTextBoxColumn6.WrapText = true;
            gridViewDateTimeColumn3.FieldName = "Date";
            gridViewDateTimeColumn3.Format = DateTimePickerFormat.Short;
            gridViewDateTimeColumn3.FormatString = "{0:d}";
            gridViewDateTimeColumn3.HeaderText = "تاریخ";
            gridViewDateTimeColumn3.Name = "clmDate";
            gridViewDateTimeColumn3.Width = 92;
            gridViewTextBoxColumn7.FieldName = "AccountID";
            gridViewTextBoxColumn7.HeaderText = "AccountID";
            gridViewTextBoxColumn7.IsVisible = false;
            gridViewTextBoxColumn7.Name = "clmAccountID";
            gridViewTextBoxColumn8.FieldName = "CustomerName";
            gridViewTextBoxColumn8.HeaderText = "طرف حساب";
            gridViewTextBoxColumn8.Name = "clmCustomerName";
            gridViewTextBoxColumn8.Width = 186;
            gridViewTextBoxColumn8.WrapText = true;
            gridViewTextBoxColumn9.FieldName = "Operation";
            gridViewTextBoxColumn9.HeaderText = "نوع عملکرد";
            gridViewTextBoxColumn9.Name = "clmOperation";
            gridViewTextBoxColumn9.Width = 232;
            gridViewTextBoxColumn9.WrapText = true;
            gridViewDecimalColumn5.DataEditFormatString = "{0:#,###0.####}";
            gridViewDecimalColumn5.FieldName = "Debit";
            gridViewDecimalColumn5.FormatString = "{0:#,###0.####}";
            gridViewDecimalColumn5.HeaderText = "بدهکار";
            gridViewDecimalColumn5.Name = "clmDebit";
            gridViewDecimalColumn5.ThousandsSeparator = true;
            gridViewDecimalColumn5.Width = 121;
            gridViewDecimalColumn6.DataEditFormatString = "{0:#,###0.####}";
            gridViewDecimalColumn6.FieldName = "Creditor";
            gridViewDecimalColumn6.FormatString = "{0:#,###0.####}";
            gridViewDecimalColumn6.HeaderText = "بستانکار";
            gridViewDecimalColumn6.Name = "clmCreditor";
            gridViewDecimalColumn6.ThousandsSeparator = true;
            gridViewDecimalColumn6.Width = 121;
            gridViewDecimalColumn7.DataEditFormatString = "{0:#,###0.####}";
            gridViewDecimalColumn7.FieldName = "TotalAmount";
            gridViewDecimalColumn7.FormatString = "{0:#,###0.####}";
            gridViewDecimalColumn7.HeaderText = "مانده ";
            gridViewDecimalColumn7.Name = "clmTotal";
            gridViewDecimalColumn7.ThousandsSeparator = true;
            gridViewDecimalColumn7.Width = 151;
            gridViewDateTimeColumn4.FieldName = "AccountDateTimeRegister";
            gridViewDateTimeColumn4.HeaderText = "تاریخ ثبت";
            gridViewDateTimeColumn4.IsVisible = false;
            gridViewDateTimeColumn4.Name = "clmAccountDateTimeRegister";
            gridViewDateTimeColumn4.Width = 130;
            gridViewDateTimeColumn4.WrapText = true;
            gridViewTextBoxColumn10.HeaderText = "توضیحات";
            gridViewTextBoxColumn10.Name = "clmRowDescription";
            gridViewTextBoxColumn10.Width = 232;
            gridViewTextBoxColumn10.WrapText = true;
            gridViewDecimalColumn8.DecimalPlaces = 0;
            gridViewDecimalColumn8.FieldName = "PayReceiptId";
            gridViewDecimalColumn8.HeaderText = "OperationTypeNumber";
            gridViewDecimalColumn8.IsVisible = false;
            gridViewDecimalColumn8.Name = "clmOperationTypeNumber";
            gridViewDecimalColumn8.VisibleInColumnChooser = false;
            gridViewDecimalColumn8.Width = 48;
            radGridView2.MasterTemplate.Columns.AddRange(new GridViewDataColumn[] { gridViewTextBoxColumn6, gridViewDateTimeColumn3, gridViewTextBoxColumn7, gridViewTextBoxColumn8, gridViewTextBoxColumn9, gridViewDecimalColumn5, gridViewDecimalColumn6, gridViewDecimalColumn7, gridViewDateTimeColumn4, gridViewTextBoxColumn10, gridViewDecimalColumn8 });
            radGridView2.Name = "radGridView2";
            radGridView2.ReadOnly = true;
            radGridView2.Size = new System.Drawing.Size(1196, 485);
            radGridView2.TabIndex = 9;
            radGridView2.Text = "radGridView2";
            // 
            // lblMessage
            // 
            lblMessage.BackColor = System.Drawing.Color.Transparent;
            lblMessage.Dock = DockStyle.Bottom;
            lblMessage.Font = new System.Drawing.Font("Tahoma", 18F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblMessage.Location = new System.Drawing.Point(0, 196);
            lblMessage.Name = "lblMessage";
            lblMessage.RightToLeft = RightToLeft.Yes;
            lblMessage.Size = new System.Drawing.Size(1196, 289);
            lblMessage.TabIndex = 9;
            lblMessage.Text = "نتیجه ای جهت نمایش پیدا نشد";
            lblMessage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            lblMessage.Visible = false;
            // 
            // frmReportPayReceipt
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1196, 609);
            Controls.Add(radGridView2);
            Controls.Add(panelHeaderFooterBody2);
            Controls.Add(panelHeaderFooterBody1);
            Name = "frmReportPayReceipt";
            Text = "صورتحساب مالی روزانه";
            Load += new EventHandler(frmReportPayReceipt_Load);
            Shown += new EventHandler(frmReportPayReceipt_Shown);
            KeyDown += new KeyEventHandler(frmReportPayReceipt_KeyDown);
            panelHeaderFooterBody2.ResumeLayout(false);
            panelHeaderFooterBody2.PerformLayout();
            panelHeaderFooterBody1.ResumeLayout(false);
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)radGridView1).EndInit();
            ((System.ComponentModel.ISupportInitialize)radGridView2.MasterTemplate).EndInit();
            ((System.ComponentModel.ISupportInitialize)radGridView2).EndInit();
            radGridView2.ResumeLayout(false);
            radGridView2.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
    }
}
