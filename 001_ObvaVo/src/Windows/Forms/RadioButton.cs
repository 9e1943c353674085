using System.ComponentModel;
using System.Windows.Forms;

namespace ObvaVo.Windows.Forms
{
    /// <summary>
    /// Adds no behaviour of its own; only the designer components container is added.
    /// </summary>
    public class RadioButton : System.Windows.Forms.RadioButton
    {
        private System.ComponentModel.IContainer components = null;

        public RadioButton()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The components container is disposed before the base control, and only on an explicit
        /// Dispose.
        /// </summary>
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
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
