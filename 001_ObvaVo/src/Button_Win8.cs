/*
 * A flat, Windows 8 style button: a user control whose whole surface is one docked, right-to-left
 * label. Mouse enter on either the control or the label applies the focus look (centred bold text
 * at Font_Size_On_Focuse, Back_Color_On_Focuse, a single border, Image_On_Focuse), and mouse leave
 * restores the lost-focus look, which Load also applies so the control starts in that state.
 * Clicks on the label are forwarded as this control's Click, the default event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ObvaVo
{
    [DefaultEvent("Click")]
    public class Button_Win8 : UserControl
    {
        private ObvaVo.Windows.Forms.Label lblText;
        private System.ComponentModel.IContainer components = null;

        public Button_Win8()
        {
            InitializeComponent();
            // These are the defaults for the hover and leave handlers; both build a new font from
            // this.Font.Name at these point sizes.
            Font_Size_On_Focuse = 12;
            Font_Size_On_LostFocuse = 9;
        }
        /// <summary>
        /// Applies the lost-focus look: left-aligned regular text at Font_Size_On_LostFocuse, no
        /// border, and the lost-focus colour and image.
        /// </summary>
        private void tableLayoutPanel1_MouseLeave(object sender, EventArgs e)
        {
            
            lblText.TextAlign = ContentAlignment.MiddleLeft;
            this.BackColor = Back_Color_On_Lost_Focuse;
            this.BorderStyle = BorderStyle.None;
            lblText.Image = Image_On_Lost_Focuse;
            lblText.Font = new Font(this.Font.Name, Font_Size_On_LostFocuse, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        }
        [Category("ObvaVo")]
        public float Font_Size_On_Focuse { get; set; }
        [Category("ObvaVo")]
        public float Font_Size_On_LostFocuse { get; set; }
        [Category("ObvaVo")]
        public Color Back_Color_On_Focuse { get; set; }
        [Category("ObvaVo")]
        public Image Image_On_Focuse 
        { 
            // Reading this property also puts the stored image onto lblText, so the getter has a
            // visible side effect.
            get
            {
                lblText.Image = _imgControlOnFocuse;
                return  _imgControlOnFocuse;
            }
            set { _imgControlOnFocuse = value; }
        }
        /// <summary>
        /// Focus loss resets the image, back colour and fore colour but, unlike the mouse-leave
        /// handler, leaves the font, alignment and border as they are.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            lblText.Image = this.Image_On_Lost_Focuse;
            this.BackColor = this.Back_Color_On_Lost_Focuse;
            this.ForeColor = this.Fore_Color_On_Lost_Focuse;
        }
        public override Font Font { get { return base.Font; } set { base.Font = value; } }
        /// <summary>
        /// The text is kept on lblText, trimmed and prefixed with eight spaces, so setting Text to
        /// " Save " stores eight spaces plus "Save", and reading Text returns that padded value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(true)]
        public override string Text { get { return lblText.Text; } set { lblText.Text = "        " + value.Trim(); } }
        [Category("ObvaVo")]
        private Image _imgControlOnFocuse { get; set; }
        [Category("ObvaVo")]
        public Image Image_On_Lost_Focuse { get; set; }
        [Category("ObvaVo")]
        public Color Back_Color_On_Lost_Focuse { get; set; }
        [Category("ObvaVo")]
        public Color Fore_Color_On_Lost_Focuse { get; set; }

        private void tableLayoutPanel1_Enter(object sender, EventArgs e)
        {
            tableLayoutPanel1_MouseHover(sender,null);
        }

        /// <summary>
        /// Applies the focus look. It is wired to MouseEnter of both the control and the label,
        /// since the label fills the control and would otherwise take the mouse.
        /// </summary>
        private void tableLayoutPanel1_MouseHover(object sender, EventArgs e)
        {
            lblText.TextAlign = ContentAlignment.MiddleCenter;
            this.BackColor = this.Back_Color_On_Focuse;
            this.BorderStyle = BorderStyle.FixedSingle;
            lblText.Image = this.Image_On_Focuse;
            lblText.Font = new Font(this.Font.Name, Font_Size_On_Focuse, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        }

        private void Button_Win8_Paint(object sender, PaintEventArgs e)
        {

        }

        private void Button_Win8_Load(object sender, EventArgs e)
        {
            tableLayoutPanel1_MouseLeave(null, null);
        }

        protected override void OnEnter(EventArgs e)
        {
           
            base.OnEnter(e);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }

        /// <summary>
        /// The docked label receives every click, so each one is raised as this control's Click
        /// through base.OnClick.
        /// </summary>
        private void lblText_Click(object sender, EventArgs e)
        {
            base.OnClick(e);
        }

        private void lblText_Enter(object sender, EventArgs e)
        {
            lblText.MouseClick += new MouseEventHandler(this.tableLayoutPanel1_MouseHover);
            base.OnEnter(e);
        }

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
            this.lblText = new ObvaVo.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblText.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblText.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblText.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblText.Location = new System.Drawing.Point(0, 0);
            this.lblText.Name = "lblText";
            this.lblText.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblText.Size = new System.Drawing.Size(239, 75);
            this.lblText.TabIndex = 5;
            this.lblText.Text = "Btn";
            this.lblText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblText.UseCompatibleTextRendering = true;
            this.lblText.Click += new System.EventHandler(this.lblText_Click);
            this.lblText.Enter += new System.EventHandler(this.lblText_Enter);
            this.lblText.MouseEnter += new System.EventHandler(this.tableLayoutPanel1_MouseHover);
            this.lblText.MouseLeave += new System.EventHandler(this.tableLayoutPanel1_MouseLeave);
            // 
            // Button_Win8
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.lblText);
            this.Name = "Button_Win8";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Size = new System.Drawing.Size(239, 75);
            this.Load += new System.EventHandler(this.Button_Win8_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Button_Win8_Paint);
            this.MouseEnter += new System.EventHandler(this.tableLayoutPanel1_MouseHover);
            this.MouseLeave += new System.EventHandler(this.tableLayoutPanel1_MouseLeave);
            this.ResumeLayout(false);
        }
    }
}
