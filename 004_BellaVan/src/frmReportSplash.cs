using System;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// صفحهٔ انتظار که روی نخ جداگانهٔ خودش (Program.ThreadProc) اجرا می‌شود تا کار طولانی نخ اصلی
    /// آن را از کار نیندازد. با CloseRequested یا Close از نخ دیگر بسته می‌شود.
    /// </summary>
    public class frmReportSplash : Form
    {
        private readonly Label lblTitle;
        private readonly Timer poll;

        /// <summary>Set from another thread when the splash should go; polled on the splash's own thread.</summary>
        public volatile bool CloseRequested;

        /// <summary>The splash stays hidden this long, so a short wait shows nothing.</summary>
        public int ShowDelayMs { get; set; }

        public string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        public frmReportSplash()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            RightToLeft = RightToLeft.Yes;
            BackColor = Color.White;
            Size = new Size(360, 90);
            // A still label: the splash runs its own message loop beside the main one, and under Mono
            // a control that keeps repainting (a marquee bar) from that second thread can break GDI+.
            lblTitle = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = "لطفا صبر کنید ..." };
            Controls.Add(lblTitle);
            poll = new Timer { Interval = 100 };
            poll.Tick += (s, e) => Poll();
        }

        private DateTime shownAt;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            shownAt = DateTime.Now;
            if (ShowDelayMs > 0) Opacity = 0;
            poll.Start();
        }

        private void Poll()
        {
            if (CloseRequested)
            {
                poll.Stop();
                Close();
            }
            else if (Opacity < 1 && (DateTime.Now - shownAt).TotalMilliseconds >= ShowDelayMs)
            {
                Opacity = 1;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) poll.Dispose();
            base.Dispose(disposing);
        }
    }
}
