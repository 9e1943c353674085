/*
 * A Panel acts as the header, body or footer of a layout, chosen by UserControlType, and keeps a
 * back and fore color for each of the three roles. Only the pair for the current role reaches the
 * panel. A role's color setter applies its value at once when the role matches and otherwise only
 * stores it, and switching UserControlType copies the stored pair onto the panel. The BackColor
 * override discards whatever value it receives and reapplies the role's colors, and
 * ForeColorMethod pushes a fore color down to the direct child controls.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static ObvaVo.Windows.Enumaration;

namespace ObvaVo.Windows.Forms
{
    public class PanelHeaderFooterBody : System.Windows.Forms.Panel
    {
        #region Fiels

        /// <summary>
        /// Each role keeps its own colors even while it is inactive, so a later switch of
        /// UserControlType can apply them.
        /// </summary>
        Color _headerbackcolor;
        Color _bodybackcolor;
        Color _footerbackcolor;
        Color _headerforecolor;
        Color _bodyforecolor;
        Color _footerforekcolor;
        UserControlType _usercontroltype;
        #endregion

        #region الگوی طراحی
        [DefaultValue(typeof(Color), "White")]
        [Category("ObvaVo")]


        public Color HeaderBackColor
        {
            get { return _headerbackcolor; }
            set
            {
                _headerbackcolor = value;
                // While the panel plays another role the value is only stored. base.BackColor is
                // used so the overriding BackColor setter below does not run.
                if (this.UserControlType == UserControlType.Header) base.BackColor = _headerbackcolor;
            }
        }
        [DefaultValue(typeof(Color), "White")]
        [Category("ObvaVo")]
        public Color BodyBackColor
        {
            get { return _bodybackcolor; }
            set
            {
                _bodybackcolor = value;
                if (this.UserControlType == UserControlType.Body) base.BackColor = _bodybackcolor;
            }
        }
        [DefaultValue(typeof(Color), "White")]
        [Category("ObvaVo")]
        public Color FooterBackColor
        {
            get { return _footerbackcolor; }
            set
            {
                _footerbackcolor = value;
                if (this.UserControlType == UserControlType.Footer) base.BackColor = _footerbackcolor;
            }
        }




        [DefaultValue(typeof(Color), "Black")]
        [Category("ObvaVo")]
        public Color HeaderForeColor
        {
            get { return _headerforecolor; }
            set
            {
                _headerforecolor = value;
                // Unlike the Body and Footer setters, this one recolors only the child controls;
                // the panel's own ForeColor changes only when UserControlType is set to Header.
                if (this.UserControlType == UserControlType.Header) ForeColorMethod(_headerforecolor);
            }
        }
        [DefaultValue(typeof(Color), "Black")]
        [Category("ObvaVo")]
        public Color BodyForeColor
        {
            get { return _bodyforecolor; }
            set
            {
                _bodyforecolor = value;
                if (this.UserControlType == UserControlType.Body)
                {
                    this.ForeColor = _bodyforecolor;
                    ForeColorMethod(_bodyforecolor);
                }
            }
        }
        [DefaultValue(typeof(Color), "Black")]
        [Category("ObvaVo")]
        public Color FooterForeColor
        {
            get { return _footerforekcolor; }
            set
            {
                _footerforekcolor = value;
                if (this.UserControlType == UserControlType.Footer)
                {
                    this.ForeColor = _footerforekcolor;
                    ForeColorMethod(_footerforekcolor);
                }
            }
        }
        [Category("ObvaVo")]
        public UserControlType UserControlType
        {
            get { return _usercontroltype; }
            set
            {
                _usercontroltype = value;
                // Copies the stored pair for the new role onto the panel. It sets the panel's own
                // ForeColor but does not visit the child controls as ForeColorMethod does. Any
                // other value leaves both colors as they were.
                switch (_usercontroltype)
                {
                    case UserControlType.Header:
                        base.BackColor = this.HeaderBackColor;
                        this.ForeColor = this.HeaderForeColor;

                        break;
                    case UserControlType.Body:
                        base.BackColor = this.BodyBackColor;
                        this.ForeColor = this.BodyForeColor;




                        break;
                    case UserControlType.Footer:
                        base.BackColor = this.FooterBackColor;
                        this.ForeColor = this.FooterForeColor;

                        break;
                    default:
                        break;
                }
            }
        }

        #region پشتیبانی از تم  Telerik
        [DefaultValue(typeof(Color), "White")]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            // The assigned value is ignored and the panel always takes its role's back color, so a
            // theme or designer that sets BackColor cannot override it. For example, with role
            // Body and BodyBackColor White, assigning Red leaves the panel White and reapplies
            // BodyForeColor to the children. Without a known role the panel falls back to
            // CadetBlue with black text.
            set
            {
                switch (this.UserControlType)
                {
                    case UserControlType.Header:
                        base.BackColor = this.HeaderBackColor;
                        this.ForeColorMethod(this.HeaderForeColor);

                        break;
                    case UserControlType.Body:
                        base.BackColor = this.BodyBackColor;
                        this.ForeColorMethod(this.BodyForeColor);

                        break;
                    case UserControlType.Footer:
                        base.BackColor = this.FooterBackColor;
                        this.ForeColorMethod(this.FooterForeColor);
                        break;
                    default:
                        base.BackColor = Color.CadetBlue;
                        this.ForeColorMethod(Color.Black);
                        break;
                }
            }
        }

        #endregion

        #endregion


        public PanelHeaderFooterBody()
        {
            InitializeComponent();
            // Chained assignments run right to left, and each setter applies its color only if
            // UserControlType already matches its role.
            this.BodyBackColor = this.HeaderBackColor = this.FooterBackColor = Color.White;
            this.HeaderForeColor = this.BodyForeColor = this.FooterForeColor = Color.Black;
        }


        /// <summary>
        /// Walks only the direct children in Controls, not controls nested deeper. Labels also get
        /// a transparent background so the panel's color shows through them.
        /// </summary>
        private void ForeColorMethod(Color forecolor)
        {

            foreach (Control item in this.Controls)
            {
                if (item is Label || item is Label) item.BackColor = System.Drawing.Color.Transparent;
                item.ForeColor = forecolor;
            }


        }

        /// <summary>
        /// This overload registers the panel with the given container but does not set the default
        /// colors, so all six color fields keep Color's default, Color.Empty, until they are
        /// assigned.
        /// </summary>
        public PanelHeaderFooterBody(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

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

        /// <summary>
        /// Creates the components container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
