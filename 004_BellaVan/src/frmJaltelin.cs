/*
 * A base window that gates each form on load through clsAccess.CheckFormOnLoad and then prepares
 * it for use. A form that fails the check is hidden and closed as soon as OnLoad returns. A form
 * that passes gets optional styling, delete buttons whose visibility follows their Enabled state,
 * control rules from clsAccess.ApplyControls and an optional action box. Once shown, focus moves
 * to the first input control in tab order. Esc handling runs through KeyPreview and depends on
 * CloseFormWithEsc and FormType.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows;
using static ObvaVo.Windows.Enumaration;
using System.Drawing;

namespace BellaVan
{
    public class frmJaltelin : Form
    {
        bool _CloseFormWithEsc;
        FormType _FormType;
        private System.ComponentModel.IContainer components;

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        [System.ComponentModel.Description("Close Form With Esc")]
        [System.ComponentModel.Category("Hrr")]
        public FormType FormType { get; set; }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        [System.ComponentModel.Description("Close Form With Esc")]
        [System.ComponentModel.Category("Hrr")]
        public bool CloseFormWithEsc { get; set; }

        private bool _modernFields = true;

        public frmJaltelin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Places this form 30 pixels right of and below the owner, clamped to the owner's screen
        /// working area; a null owner leaves the position unchanged. Example: right edge 1920,
        /// width 500, owner.Left 1600 gives Min(1420, 1630) = 1420, and Max(0, 1420) = 1420.
        /// </summary>
        protected void CascadeOver(Form owner) {
            if (owner == null) return;

            var area = Screen.FromControl(owner).WorkingArea;
            // Manual is required so the CenterScreen start position set in InitializeComponent
            // does not replace these coordinates when the form is shown.
            StartPosition = FormStartPosition.Manual;

            Left = Math.Max(area.Left, Math.Min(area.Right - Width, owner.Left + 30));

            Top = Math.Max(area.Top, Math.Min(area.Bottom - Height, owner.Top + 30));
        }


        [System.ComponentModel.Browsable(false)]
     [System.ComponentModel.DesignerSerializationVisibility(
      System.ComponentModel.DesignerSerializationVisibility.Hidden)]
     public bool ModernFields { get => _modernFields; set => _modernFields = value; }

        protected override void OnLoad(EventArgs e)
        {
            // Design mode skips the check so the designer can open subclasses.
            if (!DesignMode && !clsAccess.CheckFormOnLoad(this))
            {
                try
                {
                    ShowInTaskbar = false;
                    Opacity = 0;
                }
                catch (Exception)
                {
                }

                // Close is queued to run after OnLoad finishes, and the early return skips
                // base.OnLoad, so Load handlers never run for a rejected form.
                BeginInvoke((Action)(() =>
                {
                    try
                    {
                        Close();
                    }
                    catch (Exception)
                    {
                    }
                }));

                return;
            }

            // Styling failures are swallowed and loading continues unstyled.
            if (!DesignMode && ModernFields)
            {
                try
                {
                    FormStyler.Apply(this);
                }
                catch (Exception)
                {
                }
            }

            if (!DesignMode)
            {
                // Runs before base.OnLoad so that enabling or disabling these buttons in Load
                // handlers already updates their visibility.
                HideDeleteWhenNotEditing(this);
            }

            base.OnLoad(e);

            if (!DesignMode)
            {
                // Runs after base.OnLoad, so controls added or changed by Load handlers are
                // covered too.
                clsAccess.ApplyControls(this);
            }

            // A Load handler may have closed the form, so IsDisposed is checked before attaching
            // actions.
            if (!DesignMode &&
                UseActionBox &&
                !IsDisposed)
            {
                try
                {
                    DefinitionFormKit.AttachActions(this);
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "کادر کارهای فرم");
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(
			System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public bool UseActionBox { get; set; }

        protected virtual bool EscClosesWithoutAsking()
        {
            return false;
        }

        /// <summary>
        /// Exposes the protected virtual answer to other code in the assembly.
        /// </summary>
        internal bool EscClosesWithoutAskingInternal()
        {
            return EscClosesWithoutAsking();
        }

        static void HideDeleteWhenNotEditing(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                // Buttons are matched by Name at any nesting depth, and the handler keeps Visible
                // equal to Enabled for the button's lifetime.
                if (child.Name == "btnDeleteJaltelin" ||
                    child.Name == "btnDelete")
                {
                    Control btn = child;

                    btn.Visible = btn.Enabled;

                    btn.EnabledChanged += (s, ev) =>
                    {
                        btn.Visible = btn.Enabled;
                    };
                }

                if (child.HasChildren)
                {
                    HideDeleteWhenNotEditing(child);
                }
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (DesignMode)
            {
                return;
            }

            // Any failure while searching leaves the default focus in place.
            try
            {
                var firstControl = FindFirstFocusable(this);

                if (firstControl != null)
                {
                    ActiveControl = firstControl;
                }
            }
            catch (Exception)
            {
            }
        }

        static Control FindFirstFocusable(Control parent) {
            // Each level is walked in TabIndex order over a snapshot array.
            foreach (Control child in parent.Controls.Cast<Control>().OrderBy(c => c.TabIndex).ToArray()) {
                if (!child.Visible || !child.Enabled)
                    continue;

                // For a TabControl, only the selected page is searched, and the tab control itself
                // is never returned.
                var tab = child as TabControl;
                if (tab != null) {
                    var firstInTab = tab.SelectedTab != null
                        ? FindFirstFocusable(tab.SelectedTab)
                        : null;

                    if (firstInTab != null)
                        return firstInTab;

                    continue;
                }

                // The ButtonBase check also skips check boxes and radio buttons.
                if (child.TabStop && child.CanSelect &&
                    !(child is Label) &&
                    !(child is Button) &&
                    !(child is ButtonBase)) {
                    // A selectable container is searched first and returned itself only if nothing
                    // inside it qualifies.
                    if (child.HasChildren && child is ContainerControl) {
                        var nested = FindFirstFocusable(child);
                        if (nested != null)
                            return nested;
                    }

                    return child;
                }

                // Non-selectable containers such as panels are searched for inner controls.
                if (child.HasChildren) {
                    var nested = FindFirstFocusable(child);
                    if (nested != null)
                        return nested;
                }
            }

            return null;
        }

        private void frmJaltelin_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview makes this handler see keys before the focused control does.
            if (!CloseFormWithEsc) return;
            if (e.KeyCode == Keys.Escape && CloseFormWithEsc && FormType == FormType.InputForm)
            {
                // Yes sets DialogResult, notifies clsDraftRecovery, then closes; No leaves the
                // form open.
                if (AppMessageBox.Show("آیا بدون ذخیره کردن اطلاعات از این بخش خارج میشوید.", "خروج", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
                {
                    DialogResult = System.Windows.Forms.DialogResult.Yes;
                    clsDraftRecovery.CloseConfirmed(this);
                    Close();
                }

            }
            // Forms of type Form are disposed without a prompt.
            if (e.KeyCode == Keys.Escape && CloseFormWithEsc && FormType == FormType.Form)
            {
                base.Dispose(true);
            }

        }

        /// Clean up any resources being used.
        protected override void Dispose( bool disposing ) {
            // components stays null unless assigned elsewhere, because InitializeComponent never
            // creates it.
            if ( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        void InitializeComponent()
        {
            this.SuspendLayout();
            AutoScaleDimensions = new SizeF(7F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(481, 412);
            Font = new Font("Vazir", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(178)));
            KeyPreview = true;
            Margin = new Padding(4, 6, 4, 6);
            Name = "frmJaltelin";
            RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "frmJaltelin";
            KeyDown += new KeyEventHandler(this.frmJaltelin_KeyDown);
            this.ResumeLayout(false);

        }
    }
}
