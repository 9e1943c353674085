/*
 * Draws a Button in one of four looks, picked by ButtonStyle, with colours from one of five
 * themes, picked by ColorTheme. Setting either property runs setButtonStyle, which loads the theme
 * into the per-state colour fields and repaints the idle state through draw. For Glass and Normal,
 * draw renders a control-sized bitmap of gradients and sets it as BackgroundImage; for Classic and
 * System it only sets flat-appearance or standard properties. The mouse, keyboard, focus, resize
 * and enabled overrides each call draw again with the state's colour pair and alpha triple, and
 * some also swap between bold and regular Tahoma.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
namespace GlassButton
{
    /// <summary>
    /// glassButton는 System.Windows.Forms.Button Class의 파생 클래스로 다수의 버튼 모양과 색상을 조합 선택할 수 
    /// 있습니다.
    /// <br></br>
    /// <br>It is inherited from System.Windows.Forms.Button
    /// It is possible to choose from a wide variety of color map button.
    ///<br>
    /// ex) 
    /// GlassButton.glassButton myButton = new GlassButton.glassButton();
    /// myButton.Parent = this;
    /// myButton.ButtonStyle = GlassButton.glassButton.buttonStyle.Glass;
    /// myButton.ColorTheme = GlassButton.glassButton.colorTheme.Green;
    /// myButton.Top = 10;
    /// myButton.Left = 10;
    /// myButton.Text = "Glass & Green";
    /// 
    /// </summary>
    public class glassButton : Button
    {


        #region ENUM
        /// <summary>
        /// Glass and Normal both paint the gradient bitmap: Glass with a dark inner border and a
        /// translucent gray idle fill, Normal with a white inner border. Classic is a flat button
        /// with a one-pixel border, and System restores the standard look.
        /// </summary>
        [DefaultValue(buttonStyle.Classic)]
        public enum buttonStyle
        {
            Glass,
            Normal,
            Classic,
            System,
        }

        /// <summary>
        /// Selects the palette that setButtonStyle loads; Glass maps every state to the same
        /// translucent gray.
        /// </summary>
        [DefaultValue(colorTheme.Glass)]

        public enum colorTheme
        {
            Green,
            Blue,
            Red,
            Yellow,
            Glass
        }
        #endregion

        #region Variables
        buttonStyle _buttonStyle = buttonStyle.Classic;
        colorTheme _colorTheme = colorTheme.Glass;




        /// <summary>
        /// These are the top and bottom gradient colours for each state: out is idle, enter is
        /// focused, on is hovered or released, down is pressed and disable is disabled.
        /// setButtonStyle overwrites all of them, so these initial values matter only until the
        /// constructor runs.
        /// </summary>
        private Color _out = Color.Black;
        private Color _outBottom = Color.Green;
        private Color _enter = Color.Green;
        private Color _enterButtom = Color.LimeGreen;
        private Color _on = Color.Green;
        private Color _onBottom = Color.GreenYellow;
        private Color _down = Color.DarkGreen;
        private Color _downBottom = Color.Green;
        private Color _disable = Color.Gray;


        /// <summary>
        /// Text colour for each state, passed to draw and applied as ForeColor only by the Glass
        /// and Normal styles.
        /// </summary>
        private Color _foreOut = Color.White;
        private Color _foreEnter = Color.Black;
        private Color _foreOn = Color.Black;
        private Color _foreDown = Color.White;
        private Color _foreDisable = Color.LightGray;
        #endregion


        #region Constructor
        /// <summary>
        /// glassButton의 새로운 인스턴스를 만듭니다.
        /// <br> Create a new instance of glassButton </br>
        /// </summary>
        public glassButton()
        {
            // The ButtonStyle setter already runs setButtonStyle and draw, so the next two calls
            // repeat them; this first bitmap is drawn at the Button's default size.
            this.ButtonStyle = buttonStyle.Glass;
            setButtonStyle();
            draw(_out, _outBottom, _foreOut, 200, 100, 100);
            // Defalut Size
            this.Width = 100;
            // Changing Width and Height raises OnResize, which draws the bitmap again at 100 by 28
            // so that it fits the new bounds.
            this.Height = 28;
            //Default Font
            Font font1 = new Font("Tahoma", 10, FontStyle.Regular);
            Font = font1;

            this.TextAlign = ContentAlignment.MiddleLeft;
            this.ImageAlign = ContentAlignment.MiddleRight;
        }
        #endregion

        #region Properties & Methods
        /// <summary>
        /// glassButton Class의 모양을 선택합니다. 
        /// <br>Get or Set glassButton Style</br>
        /// </summary>
        public buttonStyle ButtonStyle
        {
            get
            {
                return this._buttonStyle;
            }
            set
            {

                // Any style change reloads the palette and redraws at once; for the Glass style,
                // setButtonStyle also replaces the idle colours after the theme is loaded.
                this._buttonStyle = value;
                setButtonStyle();
            }

        }
        /// <summary>
        /// glassButton Class의 색상을 선택합니다. 
        /// <br>Get or Set glassButton Color</br>
        /// </summary>
        public colorTheme ColorTheme
        {
            get
            {
                return this._colorTheme;
            }
            set
            {
                // Reloads the palette for the current style and repaints the idle state.
                this._colorTheme = value;
                setButtonStyle();
            }
        }

        /// <summary>
        /// This base class method sets the back color according to the Enabled property. 
        /// We need Transparent
        /// </summary> 
        /// <exception cref="T:System.ArgumentException"> 
        /// The color specified is one of the new values added in the Common Language Runtime
        /// that is not supported in Windows. Colors that are not supported in Windows are
        /// unspecified and have a value of 0. 
        /// </exception> 
        [DefaultValue(typeof(System.Drawing.Color), "Transparent")]
        public override System.Drawing.Color BackColor
        {
            get
            {
                // Passes straight through to the base; the override exists to carry the
                // DefaultValue attribute, so the designer serializes BackColor only when it is not
                // Transparent.
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }
        /// <summary>
        /// This base class method sets the text color according to the Enabled property. 
        /// We need Color.Black
        /// </summary>
        /// <exception cref="T:System.ArgumentException">
        /// The color specified is one of the new values added in the Common Language Runtime 
        /// that is not supported in Windows. Colors that are not supported in Windows are
        /// unspecified and have a value of 0. 
        /// </exception> 
        [DefaultValue(typeof(System.Drawing.Color), "Black")]
        public override System.Drawing.Color ForeColor
        {
            get
            {
                // The same pass-through, with Black as its DefaultValue; the themes set ForeColor
                // through draw.
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }
        /// <summary>
        /// Gets or sets the font of the button text.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Font), "Tahoma,10pt, style=Regular")]
        public override System.Drawing.Font Font
        {
            get
            {
                // A pass-through that carries the Tahoma 10pt default set by the constructor and
                // the leave handlers.
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }

        private void setButtonStyle()
        {
            // Each theme sets every colour field, so the result does not depend on the previous
            // theme, except in the Glass case below.
            switch (this._colorTheme)
            {
                case colorTheme.Green:
                    _out = Color.DarkGray;
                    this._outBottom = Color.LightGray;
                    this._downBottom = Color.Green; this._enter = Color.Green; this._on = Color.Green;
                    this._onBottom = Color.GreenYellow;
                    this._down = Color.DarkGreen;
                    this._enterButtom = Color.FromArgb(150, 200, 50);
                    this._disable = Color.Gray;
                    this._foreDisable = Color.DimGray;
                    this._foreDown = Color.White; this._foreEnter = this._foreOn = this._foreOut = Color.Black;
                    break;
                case colorTheme.Blue:
                    _out = Color.DarkGray;
                    this._outBottom = Color.LightGray;
                    this._downBottom = Color.Blue; this._enter = Color.Blue; this._on = Color.Blue;
                    this._onBottom = Color.Cyan;
                    this._down = Color.DarkBlue;
                    this._enterButtom = Color.DarkCyan;
                    this._disable = Color.Gray;
                    this._foreDisable = Color.DimGray;
                    this._foreDown = this._foreEnter = Color.White; this._foreOn = this._foreOut = Color.Black;
                    break;
                case colorTheme.Red:
                    _out = Color.DarkGray;
                    this._outBottom = Color.LightGray;
                    this._downBottom = Color.Red; this._enter = Color.Red; this._on = Color.Red;
                    this._onBottom = Color.Pink;
                    this._down = Color.DarkRed;
                    this._enterButtom = Color.Red;
                    this._disable = Color.Gray;
                    this._foreDisable = Color.DimGray;
                    this._foreDown = this._foreEnter = Color.White; this._foreOn = this._foreOut = Color.Black;
                    break;
                case colorTheme.Yellow:
                    _out = Color.DarkGray;
                    this._outBottom = Color.LightGray;
                    this._downBottom = Color.Orange; this._enter = Color.Orange; this._on = Color.Orange;
                    this._onBottom = Color.Yellow;
                    this._down = Color.Orange;
                    this._enterButtom = Color.Gold;
                    this._disable = Color.Gray;
                    this._foreDisable = Color.DimGray;
                    this._foreDown = Color.White; this._foreEnter = this._foreOn = this._foreOut = Color.Black;
                    break;
                case colorTheme.Glass:
                    _out = Color.FromArgb(80, Color.Gray);
                    // The idle bottom colour is taken from _downBottom before the next line
                    // replaces it, so it is the previous theme's pressed colour at alpha 10; right
                    // after construction that colour is Green.
                    this._outBottom = Color.FromArgb(10, this._downBottom);
                    // Every other state then shares the translucent gray _out, so hover and press
                    // differ only in the alpha values passed to draw.
                    this._downBottom = _out; this._enter = _out; this._on = _out;
                    this._onBottom = _out;
                    this._down = _out;
                    this._enterButtom = _out;
                    this._disable = _out;
                    this._foreDisable = Color.DimGray;
                    this._foreDown = Color.White; this._foreEnter = this._foreOn = this._foreOut = Color.Black;
                    break;

            }

            // This runs after the switch, so _downBottom already holds the theme's pressed colour.
            // With the Green theme, the idle look becomes gray at alpha 80 on top and Green at
            // alpha 10 at the bottom, replacing DarkGray and LightGray.
            if (this._buttonStyle == buttonStyle.Glass)
            {
                _out = Color.FromArgb(80, Color.Gray);
                this._outBottom = Color.FromArgb(10, this._downBottom);
            }
            // Paints the idle state; the alphas 200, 100 and 100 set the start and end of the top
            // highlight and the centre of the bottom glow.
            draw(_out, _outBottom, _foreOut, 200, 100, 100);
        }

        /// <summary>
        /// Applies the look for one state. topAlpha and middleAlpha are the white alphas at the top
        /// and middle of the upper highlight, and buttomAlpha is the white alpha at the centre of
        /// the bottom glow. bgColor and bgColorButtom form the vertical fill.
        /// </summary>
        private void draw(Color bgColor, Color bgColorButtom, Color foreColor, int topAlpha, int middleAlpha, int buttomAlpha)
        {
            // The System style hands painting back to the visual style and drops any bitmap; the
            // colour and alpha arguments are ignored.
            if (this._buttonStyle == buttonStyle.System)
            {
                this.FlatStyle = FlatStyle.Standard;
                this.FlatAppearance.BorderSize = 0;
                this.BackgroundImage = null;
                this.BackColor = System.Drawing.Color.FromKnownColor(KnownColor.Control);
                this.UseVisualStyleBackColor = true;
            }
                 
            else if (this._buttonStyle == buttonStyle.Classic)
            {
                // Classic lets the flat button paint itself: hover and press use the theme's on
                // and down colours, with a one-pixel DimGray border.
                this.BackColor = Color.Transparent;
                this.FlatStyle = FlatStyle.Flat;
                this.BackgroundImage = null;
                this.FlatAppearance.MouseOverBackColor = _on;
                this.FlatAppearance.MouseDownBackColor = _down;
                this.FlatAppearance.BorderSize = 1;
                this.FlatAppearance.BorderColor = Color.DimGray;
                BackColor = Color.Transparent;
                this.UseVisualStyleBackColor = false;
             

            }
            else
            {

                // For Glass and Normal, all flat back colours are Transparent, so only the bitmap
                // shows, and hovering or pressing adds no colour of its own.
                this.UseVisualStyleBackColor = false;
                    BackColor = Color.Transparent;
                    this.FlatStyle = FlatStyle.Flat;
                    this.FlatAppearance.BorderSize = 0;
                    this.FlatAppearance.MouseOverBackColor = BackColor =
                    this.FlatAppearance.MouseDownBackColor = Color.Transparent;


                    // The bitmap matches the current size, which is why OnResize redraws. Width
                    // and Height must be at least 1, since Bitmap rejects a zero dimension.
                    int width = this.Width;
                    int height = this.Height;
                    Bitmap btmToLoad = new Bitmap(width, height);
                    Graphics g = Graphics.FromImage(btmToLoad);
                    Rectangle rectAll = new Rectangle(0, 0, width, height);
                    Rectangle rectTop = new Rectangle(0, 0, width, height / 2);
                    Rectangle rectBottom = new Rectangle(0, (int)(height * 0.6f), width, (int)(height * 0.4f));

                    GraphicsPath path = new GraphicsPath(FillMode.Alternate);
                    LinearGradientBrush brushTop = new LinearGradientBrush(rectTop, Color.FromArgb(topAlpha, Color.White), Color.FromArgb(middleAlpha, Color.White), LinearGradientMode.Vertical);
                    LinearGradientBrush brushBackColor = new LinearGradientBrush(rectAll, bgColor, bgColorButtom, LinearGradientMode.Vertical);

                    // The outer shape is a rectangle with its four corner pixels cut off, filled
                    // with the vertical gradient from bgColor to bgColorButtom.
                    path.Reset();
                    path.AddLine(0, 1, 1, 1);
                    path.AddLine(1, 1, 1, 0);
                    path.AddLine(1, 0, width - 2, 0);
                    path.AddLine(width - 2, 0, width - 2, 1);
                    path.AddLine(width - 2, 1, width - 1, 1);
                    path.AddLine(width - 1, 1, width - 1, height - 2);
                    path.AddLine(width - 1, height - 2, width - 2, height - 2);
                    path.AddLine(width - 2, height - 2, width - 2, height - 1);
                    path.AddLine(width - 2, height - 1, 1, height - 1);
                    path.AddLine(1, height - 1, 1, height - 2);
                    path.AddLine(1, height - 2, 0, height - 2);
                    path.AddLine(0, height - 2, 0, 1);
                    g.FillPath(brushBackColor, path);

                    // An inner outline one pixel inside the fill, drawn with a 70-alpha white pen,
                    // or a 70-alpha black pen for Glass.
                    path.Reset();
                    path.AddLine(1, 2, 2, 2);
                    path.AddLine(2, 2, 2, 1);
                    path.AddLine(2, 1, width - 3, 1);
                    path.AddLine(width - 4, 1, width - 4, 2);
                    path.AddLine(width - 4, 2, width - 3, 2);
                    path.AddLine(width - 3, 2, width - 3, height - 3);
                    path.AddLine(width - 3, height - 3, width - 4, height - 3);
                    path.AddLine(width - 4, height - 3, width - 3, height - 3);
                    path.AddLine(width - 3, height - 3, 2, height - 3);
                    path.AddLine(2, height - 3, 2, height - 4);
                    path.AddLine(2, height - 4, 1, height - 4);
                    path.AddLine(1, height - 4, 1, 1);
                    Pen pen = new Pen(Color.FromArgb(70, Color.White));
                    if (this._buttonStyle == buttonStyle.Glass) pen.Color = Color.FromArgb(70, Color.Black);
                    g.DrawPath(pen, path);

                    // The upper highlight covers the top half and is filled with white fading from
                    // topAlpha to middleAlpha.
                    path.Reset();
                    path.AddLine(1, 2, 2, 2);
                    path.AddLine(2, 2, 2, 1);
                    path.AddLine(2, 1, width - 3, 1);
                    path.AddLine(width - 3, 1, width - 3, 2);
                    path.AddLine(width - 3, 2, width - 2, 2);
                    path.AddLine(width - 2, 2, width - 2, height / 2);
                    path.AddLine(width - 3, height / 2, 2, height / 2);
                    path.AddLine(1, height / 2, 1, 2);
                    g.FillPath(brushTop, path);


                    // For the bottom glow, two Bézier curves rise from 70% of the height at the
                    // sides to 40% at the centre, and the path then runs along the bottom edge.
                    // With a Height of 28, the curve ends sit at 19.6 and the peak at 11.2.
                    path.Reset();
                    path.AddBezier(1, height * 0.7f, width * 0.16f, height * 0.65f, width * 0.32f, height * 0.6f
                        , width * 0.5f, height * 0.4f);
                    path.AddBezier(width * 0.5f, height * 0.4f, width * 0.66f, height * 0.6f, width * 0.82f, height * 0.65f
                        , width - 2, height * 0.7f);
                    path.AddLine(width - 2, height - 3, width - 3, height - 3);
                    path.AddLine(width - 3, height - 3, width - 3, height - 2);
                    path.AddLine(width - 2, height - 2, 3, height - 2);
                    path.AddLine(2, height - 2, 2, height - 3);
                    path.AddLine(2, height - 3, 1, height - 2);

                    // The glow is white at buttomAlpha at the bottom centre and fades to fully
                    // transparent at the path edge; a buttomAlpha of 0 removes it.
                    PathGradientBrush brushButtom = new PathGradientBrush(path);
                    brushButtom.CenterColor = Color.FromArgb(buttomAlpha, Color.White);
                    brushButtom.CenterPoint = new PointF(width * 0.5f, height - 2);
                    brushButtom.SurroundColors = new Color[] { Color.FromArgb(0, Color.White) };

                    g.FillPath(brushButtom, path);

                    // Every call creates a new bitmap, so the previous one is disposed before it
                    // is replaced.
                    if (this.BackgroundImage != null) { this.BackgroundImage.Dispose(); }
                    this.BackgroundImage = btmToLoad;
                    // Only this branch sets ForeColor, so Classic and System keep whatever text
                    // colour was last set.
                    this.ForeColor = foreColor;

                 
                    brushButtom.Dispose();
                    pen.Dispose();
         
                    g.Dispose();

                    path.Dispose();
                    brushTop.Dispose();
                    brushBackColor.Dispose();
            }
        }
        #endregion

        #region Event
        /// <summary>
        /// Hover uses the on palette with stronger highlight alphas and bold text; a new Font is
        /// created on each entry.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            draw(_on, _onBottom, _foreOn, 235, 140, 200);
            Font font1 = new Font("Tahoma", 10, FontStyle.Bold);
            Font = font1;
            base.OnMouseEnter(e);
        }

        protected override void OnResize(EventArgs e)
        {
            // The bitmap must be redrawn at the new size; a focused button keeps its focused
            // colours.
            if (!Focused)
                draw(_out, _outBottom, _foreOut, 200, 100, 100);
            else
                draw(_enter, _enterButtom, _foreEnter, 230, 130, 150);
            base.OnResize(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // When the mouse leaves, the button returns to its focused or idle colours, depending
            // on focus, and back to regular text.
            if (!Focused)
                draw(_out, _outBottom, _foreOut, 200, 100, 100);
            else
                draw(_enter, _enterButtom, _foreEnter, 230, 130, 150);
            Font font2 = new Font("Tahoma", 10, FontStyle.Regular);
            Font = font2;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            // For the pressed look, the low highlight alphas 80 and 20 dim the upper half.
            draw(_down, _downBottom, _foreDown, 80, 20, 100);
            base.OnMouseDown(mevent);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            // Release returns to the hover palette, with highlight alphas 230 and 130.
            draw(_on, _onBottom, _foreOn, 230, 130, 200);
            base.OnMouseUp(mevent);

        }


        protected override void OnEnabledChanged(EventArgs e)
        {
            // When enabled, the idle top colour is mixed with the hover bottom colour. When
            // disabled, _disable is used for both and the glow alpha is 0, so no bottom glow is
            // painted.
            if (this.Enabled)
                draw(_out, _onBottom, _foreOut, 200, 100, 100);
            else
                draw(_disable, _disable, _foreDisable, 200, 100, 0);
            base.OnEnabledChanged(e);
        }

        protected override void OnKeyDown(KeyEventArgs kevent)
        {
            // Only a bare Space matches, since KeyData includes modifiers; it gives the pressed
            // look with a weaker glow of 50.
            if (kevent.KeyData == Keys.Space)
                draw(_down, _downBottom, _foreDown, 80, 20, 50);
            base.OnKeyDown(kevent);
        }

        protected override void OnKeyUp(KeyEventArgs kevent)
        {
            // Releasing Space returns to the focused palette.
            if (kevent.KeyData == Keys.Space)
            {
                draw(_enter, _enterButtom, _foreEnter, 230, 130, 50);
            }
            base.OnKeyUp(kevent);
        }

        protected override void OnLeave(EventArgs e)
        {
            // Losing focus returns to the idle colours and regular text.
            draw(_out, _outBottom, _foreOut, 200, 100, 50);
            Font font1 = new Font("Tahoma", 10, FontStyle.Regular);
            Font = font1;
            base.OnLeave(e);
        }

        protected override void OnEnter(EventArgs e)
        {
            // Gaining focus draws the focused palette and bold text, then sets ForeColor to Brown,
            // which replaces the _foreEnter colour that draw has just applied.
            draw(_enter, _enterButtom, _foreEnter, 230, 130, 50);
            Font font1 = new Font("Tahoma", 10, FontStyle.Bold);
            Font = font1;
            this.ForeColor = Color.Brown;
            base.OnEnter(e);
        }
        #endregion
    }
}
