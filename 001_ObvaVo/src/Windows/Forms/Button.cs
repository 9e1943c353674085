/*
 * A WinForms button that swaps its background image, back color and fore color between two
 * designer-set states. Mouse movement and keyboard entry apply the focused state, though mouse
 * movement applies only its image. Mouse leave and focus loss apply the lost-focus state. Setting
 * either image property also shows that image at once, so whichever image was set last is
 * displayed until the first focus or mouse event. Both constructors run InitializeComponent, which
 * gives the button a hand cursor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ObvaVo.Windows.Forms
{
    public class Button : System.Windows.Forms.Button
    {
        private System.ComponentModel.IContainer components = null;

        public Button()
        {
            InitializeComponent();
            // The font is set after InitializeComponent and only in this constructor, so buttons
            // built through the container overload keep the inherited font.
            base.Font = new System.Drawing.Font("tahoma", 10F);

        }

        public Button(System.ComponentModel.IContainer container)
        {
            // Adding to the container ties this button's disposal to the container's lifetime.
            container.Add(this);
            InitializeComponent();
        }

        [Category("ObvaVo")]
        public Color Back_Color_On_Focuse { get; set; }
        private Image _imgControlOnFocuse;
        [Category("ObvaVo")]
        public Image Image_On_Focuse
        {
            get { return _imgControlOnFocuse; }

            set { _imgControlOnFocuse = value; this.BackgroundImage = value; }
        }

        private Image _imgControlOnLostFocuse;
        [Category("ObvaVo")]
        public Image Image_On_Lost_Focuse
        {
            get { return _imgControlOnLostFocuse; }

            set { _imgControlOnLostFocuse = value; this.BackgroundImage = value; }
        }
        [Category("ObvaVo")]
        public Color Back_Color_On_Lost_Focuse { get; set; }
        [Category("ObvaVo")]
        public Color Fore_Color_On_Focuse { get; set; }
        [Category("ObvaVo")]
        public Color Fore_Color_On_Lost_Focuse { get; set; }

        /// <summary>
        /// Only passes through to the base font.
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }

        }
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs mevent)
        {
            // Mouse movement fires many times while hovering, so the image is reassigned on each
            // move, but the colors are left unchanged.
            this.BackgroundImage = Image_On_Focuse;
            base.OnMouseMove(mevent);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            this.BackgroundImage = Image_On_Lost_Focuse;
            base.OnMouseLeave(e);
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);
        }
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // The base runs first, so Enter handlers see the old colors before the focused state
            // is applied.
            this.BackgroundImage = Image_On_Focuse;
            this.BackColor = Back_Color_On_Focuse;
            this.ForeColor = Fore_Color_On_Focuse;
        }
        protected override void OnLostFocus(EventArgs e)
        {
            // Focus loss, rather than Leave, restores the lost-focus image and colors set up in
            // OnEnter.
            base.OnLostFocus(e);
            this.BackgroundImage = Image_On_Lost_Focuse;
            this.BackColor = Back_Color_On_Lost_Focuse;
            this.ForeColor = Fore_Color_On_Lost_Focuse;
        }
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only when one exists, and then the base
            // releases the control itself.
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
            this.SuspendLayout();
            // 
            // Fennezo_Button
            // 
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
