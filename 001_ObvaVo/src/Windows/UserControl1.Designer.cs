using Telerik.WinControls.UI;

namespace ObvaVo.Windows
{
    partial class UserControl1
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
            this.gridViewTemplate1 = ((Telerik.WinControls.UI.GridViewTemplate)(new Telerik.WinControls.UI.GridViewTemplate()));

            ((System.ComponentModel.ISupportInitialize)(this.gridViewTemplate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MasterTemplate)).BeginInit();
            this.SuspendLayout();

            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            // 
            // gridViewTextBoxColumn1
            // 
            gridViewTextBoxColumn1.HeaderText = "salam";
            gridViewTextBoxColumn1.Name = "salam";
            // 
            // gridViewTextBoxColumn2
            // 
            gridViewTextBoxColumn2.HeaderText = "s2";
            gridViewTextBoxColumn2.Name = "column1";
            // 
            // gridViewTemplate1
            // 
            this.gridViewTemplate1.Columns.Add(gridViewTextBoxColumn1);
            this.gridViewTemplate1.Columns.Add(gridViewTextBoxColumn2);
            // 
            // MasterTemplate.Templates
            // 
            this.MasterTemplate.Templates.AddRange(new Telerik.WinControls.UI.GridViewTemplate[] {
            this.gridViewTemplate1});
            ((System.ComponentModel.ISupportInitialize)(this.gridViewTemplate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        private GridViewTemplate gridViewTemplate1;
        #endregion
    }
}
