using System;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Opens a print layout (.mrt) in the report designer. The window itself shows nothing: once
    /// shown it hands the layout to StiReport.Design and closes when the designer does.
    /// </summary>
    public class frmReportDesigner : Form
    {
        private readonly string layoutPath;

        public frmReportDesigner(string layoutPath)
        {
            this.layoutPath = layoutPath;
            Text = "طراح گزارش";
            Name = "frmReportDesigner";
            RightToLeft = RightToLeft.Yes;
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterParent;
            Opacity = 0;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            try
            {
                var report = new Stimulsoft.Report.StiReport();
                report.Load(layoutPath);
                report.Design();
            }
            catch (Exception ex)
            {
                AppMessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Close();
        }
    }
}
