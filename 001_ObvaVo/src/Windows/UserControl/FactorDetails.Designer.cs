namespace ObvaVo.Windows.UserControl
{
    partial class FactorDetails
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Telerik.WinControls.UI.GridViewTextBoxColumn ClmRadif = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn ClmProductCode0 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn ClmProductCode = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn ClmSerial = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn ClmProductName = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn ClmRepositoryUnitName = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn ClmDescription = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn ClmFailure = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn ClmProductCount1 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn ClmUnit1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn ClmProductCount2 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn ClmUnit2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn ClmProductCount3 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn ClmUnit3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn clmUnitUnitPrice = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn ClmPercentDiscount = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn ClmTotalAmount = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn clmProductID = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn clmRepositoryUnitID = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn clmDraftDetailsID = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MasterTemplate)).BeginInit();
            this.SuspendLayout();
            // 
            // ClmRadif
            // 
            ClmRadif.AllowResize = false;
            ClmRadif.HeaderText = "ردیف";
            ClmRadif.MaxLength = 3;
            ClmRadif.Name = "clmRadif";
            ClmRadif.Width = 37;
            // 
            // ClmProductCode0
            // 
            ClmProductCode0.DecimalPlaces = 0;
            ClmProductCode0.FieldName = "ProductCode";
            ClmProductCode0.HeaderText = "کد کالا";
            ClmProductCode0.IsVisible = false;
            ClmProductCode0.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            ClmProductCode0.Name = "clmProductCode0";
            ClmProductCode0.ShowUpDownButtons = false;
            ClmProductCode0.VisibleInColumnChooser = false;
            ClmProductCode0.Width = 53;
            ClmProductCode0.WrapText = true;
            // 
            // ClmProductCode
            // 
            ClmProductCode.FieldName = "ProductCode";
            ClmProductCode.HeaderText = "کد کالا";
            ClmProductCode.Name = "clmProductCode";
            ClmProductCode.Width = 53;
            ClmProductCode.WrapText = true;
            // 
            // ClmSerial
            // 
            ClmSerial.FieldName = "serial";
            ClmSerial.HeaderText = "سریال کالا";
            ClmSerial.MaxLength = 18;
            ClmSerial.Name = "clmSerial";
            ClmSerial.Width = 89;
            ClmSerial.WrapText = true;
            // 
            // ClmProductName
            // 
            ClmProductName.FieldName = "ProductName";
            ClmProductName.HeaderText = "شرح کالا";
            ClmProductName.Name = "clmProductName";
            ClmProductName.Width = 213;
            ClmProductName.WrapText = true;
            // 
            // ClmRepositoryUnitName
            // 
            ClmRepositoryUnitName.FieldName = "RepositoryUnitName";
            ClmRepositoryUnitName.HeaderText = "نام انبار";
            ClmRepositoryUnitName.Name = "clmRepositoryUnitName";
            ClmRepositoryUnitName.Width = 100;
            ClmRepositoryUnitName.WrapText = true;
            // 
            // ClmDescription
            // 
            ClmDescription.FieldName = "RowDescription";
            ClmDescription.HeaderText = "توضیحات";
            ClmDescription.Name = "clmDescription";
            ClmDescription.Width = 126;
            ClmDescription.WrapText = true;
            // 
            // ClmFailure
            // 
            ClmFailure.HeaderText = "ناقصی";
            ClmFailure.IsVisible = false;
            ClmFailure.Name = "clmFailure";
            ClmFailure.Width = 150;
            ClmFailure.WrapText = true;
            // 
            // ClmProductCount1
            // 
            ClmProductCount1.FieldName = "Quantity1";
            ClmProductCount1.FormatString = "{0:#,###0.####}";
            ClmProductCount1.HeaderText = "تعداد";
            ClmProductCount1.Maximum = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
            ClmProductCount1.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            ClmProductCount1.Name = "clmProductCount1";
            ClmProductCount1.Width = 64;
            ClmProductCount1.WrapText = true;
            // 
            // ClmUnit1
            // 
            ClmUnit1.FieldName = "UnitName1";
            ClmUnit1.HeaderText = "واحد شمارش";
            ClmUnit1.Name = "clmUnit1";
            ClmUnit1.WrapText = true;
            // 
            // ClmProductCount2
            // 
            ClmProductCount2.FieldName = "Quantity2";
            ClmProductCount2.FormatString = "{0:#,###0.####}";
            ClmProductCount2.HeaderText = "تعداد 2";
            ClmProductCount2.IsVisible = false;
            ClmProductCount2.Maximum = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
            ClmProductCount2.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            ClmProductCount2.Name = "clmProductCount2";
            ClmProductCount2.WrapText = true;
            // 
            // ClmUnit2
            // 
            ClmUnit2.FieldName = "UnitName2";
            ClmUnit2.HeaderText = "واحد شمارش 2";
            ClmUnit2.IsVisible = false;
            ClmUnit2.Name = "clmUnit2";
            ClmUnit2.WrapText = true;
            // 
            // ClmProductCount3
            // 
            ClmProductCount3.FieldName = "Quantity3";
            ClmProductCount3.FormatString = "{0:#,###0.####}";
            ClmProductCount3.HeaderText = "تعداد 3";
            ClmProductCount3.IsVisible = false;
            ClmProductCount3.Maximum = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
            ClmProductCount3.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            ClmProductCount3.Name = "clmProductCount3";
            ClmProductCount3.WrapText = true;
            // 
            // ClmUnit3
            // 
            ClmUnit3.FieldName = "UnitName3";
            ClmUnit3.HeaderText = "واحد شمارش 3";
            ClmUnit3.IsVisible = false;
            ClmUnit3.Name = "clmUnit3";
            ClmUnit3.WrapText = true;
            // 
            // clmUnitUnitPrice
            // 
            clmUnitUnitPrice.FieldName = "Price";
            clmUnitUnitPrice.FormatString = "{0:#,###0.####}";
            clmUnitUnitPrice.HeaderText = "مبلغ فی";
            clmUnitUnitPrice.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            clmUnitUnitPrice.Name = "clmPrice";
            clmUnitUnitPrice.ThousandsSeparator = true;
            clmUnitUnitPrice.Width = 88;
            clmUnitUnitPrice.WrapText = true;
            // 
            // ClmPercentDiscount
            // 
            ClmPercentDiscount.FormatString = "{0:#,###0.####}";
            ClmPercentDiscount.HeaderText = "درصد تخفیف";
            ClmPercentDiscount.IsVisible = false;
            ClmPercentDiscount.Name = "clmDiscount";
            ClmPercentDiscount.WrapText = true;
            // 
            // ClmTotalAmount
            // 
            ClmTotalAmount.FormatString = "{0:#,###0.####}";
            ClmTotalAmount.HeaderText = "مبلغ کل";
            ClmTotalAmount.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            ClmTotalAmount.Name = "clmTotalAmount";
            ClmTotalAmount.ThousandsSeparator = true;
            ClmTotalAmount.Width = 103;
            ClmTotalAmount.WrapText = true;
            // 
            // clmProductID
            // 
            clmProductID.FieldName = "ProductID";
            clmProductID.HeaderText = "ID";
            clmProductID.Name = "ID";
            clmProductID.VisibleInColumnChooser = false;
            clmProductID.Width = 49;
            clmProductID.WrapText = true;
            // 
            // clmRepositoryUnitID
            // 
            clmRepositoryUnitID.FieldName = "RepositoryUnitID";
            clmRepositoryUnitID.HeaderText = "RepositoryUnuitID";
            clmRepositoryUnitID.IsVisible = false;
            clmRepositoryUnitID.Name = "clmRepositoryUnitID";
            clmRepositoryUnitID.VisibleInColumnChooser = false;
            clmRepositoryUnitID.WrapText = true;
            // 
            // clmDraftDetailsID
            // 
            clmDraftDetailsID.FieldName = "DraftDetailsID";
            clmDraftDetailsID.HeaderText = "DraftDetailsID";
            clmDraftDetailsID.IsVisible = false;
            clmDraftDetailsID.Name = "clmDraftDetailsID";
            clmDraftDetailsID.VisibleInColumnChooser = false;
            clmDraftDetailsID.WrapText = true;
            // 
            // MasterTemplate
            // 
            this.MasterTemplate.AllowAddNewRow = false;
            this.MasterTemplate.AllowRowReorder = true;
            this.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            ClmRadif,
            ClmProductCode0,
            ClmProductCode,
            ClmSerial,
            ClmProductName,
            ClmRepositoryUnitName,
            ClmDescription,
            ClmFailure,
            ClmProductCount1,
            ClmUnit1,
            ClmProductCount2,
            ClmUnit2,
            ClmProductCount3,
            ClmUnit3,
            clmUnitUnitPrice,
            ClmPercentDiscount,
            ClmTotalAmount,
            clmProductID,
            clmRepositoryUnitID,
            clmDraftDetailsID});
            this.MasterTemplate.EnableGrouping = false;
            this.MasterTemplate.EnableSorting = false;
            this.MasterTemplate.SelectionMode = Telerik.WinControls.UI.GridViewSelectionMode.FullRowSelect;
            this.MasterTemplate.ShowFilteringRow = false;
            this.MasterTemplate.ShowHeaderCellButtons = true;
            // 
            // factorDetails
            // 
            this.AutoScroll = true;
            this.AutoSizeRows = true;
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.Name = "factorDetails";
            this.NewRowEnterKeyMode = Telerik.WinControls.UI.RadGridViewNewRowEnterKeyMode.EnterMovesToNextCell;
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ShowGroupPanel = false;
            this.ShowHeaderCellButtons = true;
            this.Size = new System.Drawing.Size(835, 271);
            this.StandardTab = true;
            this.Text = "factorDetails";
            this.CellBeginEdit += new Telerik.WinControls.UI.GridViewCellCancelEventHandler(this.FactorDetails_CellBeginEdit);
            this.UserAddedRow += new Telerik.WinControls.UI.GridViewRowEventHandler(this.FactorDetails_UserAddedRow);
            this.UserDeletedRow += new Telerik.WinControls.UI.GridViewRowEventHandler(this.FactorDetails_UserDeletedRow);
            this.DefaultValuesNeeded += new Telerik.WinControls.UI.GridViewRowEventHandler(this.FactorDetails_DefaultValuesNeeded);
            this.Initialized += new System.EventHandler(this.FactorDetails_Initialized);
            ((System.ComponentModel.ISupportInitialize)(this.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
