/*
 * Dialog that hosts ucSalesSuggest for one customer with a product preselected. It records whether
 * the view raised Changed, so the caller can refresh that customer, and it closes on Escape.
 */
using System;
using Telerik.WinControls;

namespace BellaVan.Crm
{
    /// <summary>فرم مستقل پیشنهاد فروش یک مشتری (فرصت‌های فروش).</summary>
    public class frmSalesSuggest : frmJaltelin
    {
        readonly ucSalesSuggest view;

        public bool Changed { get; private set; }

        public frmSalesSuggest(CustomerSuggestions result, long productId)
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "پیشنهاد فروش — " + result.Name;
            // The size is capped at 1180×680, and each side is kept at least 40 pixels smaller
            // than the primary screen's working area.
            ClientSize = new System.Drawing.Size(Math.Min(1180, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - 40),
                Math.Min(680, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - 40));
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            MinimizeBox = false;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            Padding = new System.Windows.Forms.Padding(10);
            view = new ucSalesSuggest();
            // Changed only ever becomes true; nothing resets it while the dialog is open.
            view.Changed += (s, e) => Changed = true;
            Controls.Add(view);
            FormStyler.StyleShell(this);
            view.ShowResult(result);
            // Runs after ShowResult, so the product is chosen from the suggestions already loaded
            // into the view.
            view.SelectProduct(productId);
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            // Escape closes the dialog whichever control has focus, and returning true marks the
            // key as handled.
            if (keyData == System.Windows.Forms.Keys.Escape)
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
