using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Just add this usercontrol to the form where you want to have it.
    /// Keep also in mind to have a inherited Background-Imacge. UserControls with
    /// a transparent BackColor do not display a background image and transparency.
    /// EXAMPLES :
    /// Add 100% opacity : ucOpacityControl.Opacity=100;
    /// Display full transparent control: ucOpacotyControl.Visible=false;
    /// <see cref="ucOpacityControl">ucOpacityControl</see> class
    /// </summary>
    public class ucOpacityControl : Panel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ucOpacityControl()
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            // Opaque tells WinForms to skip erasing the background, so whatever the parent already
            // painted shows through wherever OnPaint leaves pixels untouched.
            this.SetStyle(ControlStyles.Opaque, true); // opacity
            this.BackColor = Color.Transparent;

            InitializeComponent();
        }

        private int alpha;

        public bool drag = false;
        public bool enab = false;
        /// <summary>
        /// Gets or Sets the opacity (between 1 and 100)
        /// </summary>
        public int Opacity
        {
            get
            {
                // The getter clamps the stored value into 1..100 and writes it back. OnPaint reads
                // m_opacity directly, so an out-of-range value set through the property still
                // reaches the alpha formula until the getter runs.
                if (m_opacity > 100)
                {
                    m_opacity = 100;
                }
                else if (m_opacity < 1)
                {
                    m_opacity = 1;
                }

                return m_opacity;
            }
            set
            {
                m_opacity = value;

                // Lets redraw
                if (this.Parent != null)
                {
                    // The parent region is invalidated, not just this control, because with Opaque
                    // set the old blend would stay on screen under the new one.
                    this.Parent.Invalidate(this.Bounds, true);
                }
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // 0x20 is WS_EX_TRANSPARENT: the window is painted after its siblings, which keeps
                // the parent's drawing underneath this control's blend.
                cp.ExStyle |= 0x20;
                return cp;
            }
        }



        private int m_opacity = 100;

        private System.ComponentModel.IContainer components = null;

        #region "EventHandlers"


        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics gr = e.Graphics;
            Rectangle rect = new Rectangle(0, 0, Width - 1, Height - 1);
            //On ajoute la couleur du controle
            Color BgColor = this.Parent.BackColor;
            Brush BackBrush = null;
            // Calculate alpha value
            alpha = m_opacity * 255 / 100;

            // In drag mode the blend with the parent's color is computed by hand and painted fully
            // opaque, so it does not depend on what is already drawn underneath.
            if (drag)
            {

                Color test;
                test = new Color();
                if (BackColor != Color.Transparent)
                {
                    // Per channel: own * a/255 + parent * (255-a)/255. For example own R 200,
                    // parent R 0, a 127 gives 99 + 0 = 99.
                    int colorR = (int)(BackColor.R * alpha / 255 + BgColor.R * (255 - alpha) / 255);
                    int colorG = (int)(BackColor.G * alpha / 255 + BgColor.G * (255 - alpha) / 255);
                    int colorB = (int)(BackColor.B * alpha / 255 + BgColor.B * (255 - alpha) / 255);
                    test = Color.FromArgb(colorR, colorG, colorB);
                }
                else
                {
                    test = BgColor;
                }
                // Alpha is reset to 255 here because the color already carries the blend; drawing
                // it translucent would apply the opacity twice.
                alpha = 255;
                BackBrush = new SolidBrush(Color.FromArgb(alpha, test));

            }
            else
            {
                BackBrush = new SolidBrush(Color.FromArgb(alpha, BackColor));

            }
            // A transparent BackColor paints nothing outside drag mode, leaving only the parent's
            // pixels visible.
            if (BackColor != Color.Transparent | drag)
            {
                gr.FillRectangle(BackBrush, rect);
            }
            BackBrush.Dispose();

            base.OnPaint(e);
        }
        #endregion

        protected override void OnBackColorChanged(EventArgs e)
        {
            if (this.Parent != null)
            {
                this.Parent.Invalidate(this.Bounds, true);
            }
            base.OnBackColorChanged(e); // To change background color of non transparent usercontrols
        }

        protected override void OnParentBackColorChanged(EventArgs e)
        {
            this.Invalidate();

            base.OnParentBackColorChanged(e);
        }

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
            this.SuspendLayout();
            //
            //ucOpacityControl
            //
            this.Name = "ucOpacityControl";
            this.Size = new System.Drawing.Size(436, 108);
            this.ResumeLayout(false);
        }
    }
}
