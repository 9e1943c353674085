// Stand-in for the report engine (Stimulsoft): the preview is a plain window listing the report's data, variables and texts.
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Stimulsoft.Report.Viewer
{
    /// <summary>Shows the plain listing of the report it is given.</summary>
    public class StiViewerControl : UserControl
    {
        private readonly TextBox listing;
        private StiReport report;

        public StiViewerControl()
        {
            listing = new TextBox
            {
                Dock = DockStyle.Fill,
                Multiline = true,
                ReadOnly = true,
                WordWrap = false,
                ScrollBars = ScrollBars.Both,
                BackColor = Color.White,
                Font = new Font(FontFamily.GenericMonospace, 9f)
            };
            Controls.Add(listing);
        }

        public bool ShowPrint { get; set; }
        public bool ShowOpen { get; set; }
        public bool ShowThumbsPanel { get; set; }

        /// <summary>Heading of the listing, e.g. preview or print.</summary>
        internal string Purpose { get; set; }

        public StiReport Report
        {
            get { return report; }
            set
            {
                report = value;
                string text = value == null ? "" : StiPlainText.Write(value, Purpose ?? "پیش‌نمایش");
                // Left-to-right marks at each line start and beside each column rule keep Persian
                // cells from turning a row around; the exported text carries no such marks.
                const string ltr = "\u200E";
                listing.Text = string.Join("\r\n", text.Replace("\r\n", "\n").Split('\n')
                    .Select(line => ltr + line.Replace(" | ", ltr + " | " + ltr)));
                listing.Select(0, 0);
            }
        }

        /// <summary>The listing is text: it always fits the width of the control.</summary>
        public void SetZoomPageWidth()
        {
        }
    }

    /// <summary>The window that previews, prints and designs open.</summary>
    internal sealed class StiPreviewForm : Form
    {
        private StiPreviewForm(StiReport report, string purpose)
        {
            StiViewerControl viewer = new StiViewerControl { Dock = DockStyle.Fill, Purpose = purpose, Report = report };
            Text = purpose + " - " + (report.ReportAlias ?? report.ReportName ?? "Report");
            Size = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(viewer);
        }

        /// <summary>The listing is taken when the window opens, so later changes to the report do not reach it.</summary>
        internal static void Open(IWin32Window owner, StiReport report, string purpose, bool dialog)
        {
            StiPreviewForm form = new StiPreviewForm(report, purpose);
            if (dialog)
            {
                using (form) form.ShowDialog(owner);
            }
            else if (owner != null) form.Show(owner);
            else form.Show();
        }
    }
}
