namespace ObvaVo.Windows
{
    partial class DateInput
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.HideSelection = false;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
