/*
 * Watches a hardware lock through a caller-supplied probe, run on a Windows Forms timer after a
 * random delay of 20 to 120 seconds. When the probe fails or throws, a topmost modal window opens
 * that rechecks every two seconds and refuses to close until the probe succeeds, though its exit
 * button ends the process. The timer stays stopped while the window is open and is re-armed with a
 * new delay once it closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan.Classes
{
    // Checks the lock on a random interval and blocks the screen until it is back.
    // A UI timer drives the checks; a check that comes while the blocking window
    // is still open is skipped.
    internal static class clsLockWatch
    {
        public const int MinSeconds = 20;
        public const int MaxSeconds = 120;

        private static readonly Random random = new Random();
        private static Func<bool> check;
        private static System.Windows.Forms.Timer timer;
        private static bool blocking;

        /// <summary>
        /// What the blocking window says when the lock is not usable, so the
        /// window can state why it is open. Null when the lock is simply missing.
        /// </summary>
        public static string Problem;

        public static void Start(Func<bool> lockPresent)
        {
            // Calls after the first are ignored, so the first probe stays in use for the life of
            // the process.
            if (timer != null) return;
            check = lockPresent;
            timer = new System.Windows.Forms.Timer();
            timer.Tick += (s, e) => Tick();
            Schedule();
        }

        private static void Schedule()
        {
            // Random.Next excludes its upper bound, hence the +1: the delay is 20 to 120 whole
            // seconds, e.g. a draw of 45 gives 45000 ms.
            timer.Interval = random.Next(MinSeconds, MaxSeconds + 1) * 1000;
            timer.Start();
        }

        private static void Tick()
        {
            // Stopping first matters because ShowDialog pumps messages, so a running timer would
            // keep ticking while the window is open.
            timer.Stop();
            try
            {
                if (blocking) return;                 // the window is still up
                if (!SafeCheck()) Block();
            }
            finally { Schedule(); }                   // re-armed after the window closes
        }

        /// <summary>
        /// A faulting probe counts as "lock not there" — but it must never escape
        /// onto the UI timer.
        /// </summary>
        private static bool SafeCheck()
        {
            try { return check(); }
            catch (Exception error)
            {
                clsErrorLog.Write(error, "بررسی دوره‌ای قفل سخت‌افزاری");
                return false;
            }
        }

        private static void Block()
        {
            // The flag is cleared in finally so a dialog that throws still lets later ticks check
            // again.
            blocking = true;
            try
            {
                using (var form = new LockMissingForm(SafeCheck))
                {
                    // A visible active form becomes the owner so the window stays over it;
                    // otherwise the window opens unowned.
                    var owner = Form.ActiveForm;
                    if (owner != null && owner.Visible) form.ShowDialog(owner);
                    else form.ShowDialog();
                }
            }
            finally { blocking = false; }
        }

        private sealed class LockMissingForm : Form
        {
            private readonly Func<bool> present;
            private readonly System.Windows.Forms.Timer poll = new System.Windows.Forms.Timer();
            private readonly Label status = new Label();
            private Label message;

            /// <summary>
            /// Called on each recheck, so a Problem set while the window is open shows up at the
            /// next poll.
            /// </summary>
            private static string MessageText()
            {
                if (!string.IsNullOrEmpty(Problem))
                    return "قفل سخت‌افزاری قبلی از کامپیوتر خارج شد و قفل دیگری وصل شده است.\n"
                         + Problem + "\nبرای ادامهٔ کار، قفل آی حساب را به کامپیوتر وصل کنید.";
                return "قفل سخت‌افزاری وصل نیست یا از کامپیوتر خارج شده است.\n"
                     + "برای ادامهٔ کار، قفل آی حساب را به کامپیوتر وصل کنید.";
            }

            public LockMissingForm(Func<bool> lockPresent)
            {
                present = lockPresent;
                Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Point, 178);
                Text = "قفل سخت‌افزاری";
                RightToLeft = RightToLeft.Yes;
                RightToLeftLayout = true;
                FormBorderStyle = FormBorderStyle.FixedDialog;
                StartPosition = FormStartPosition.CenterScreen;
                ControlBox = false;
                MinimizeBox = false;
                MaximizeBox = false;
                ShowInTaskbar = true;
                TopMost = true;
                ClientSize = new Size(480, 190);

                var message = new Label();
                message.AutoSize = false;
                message.TextAlign = ContentAlignment.MiddleCenter;
                message.SetBounds(16, 16, 448, 90);
                message.Text = MessageText();
                Controls.Add(message);

                status.AutoSize = false;
                status.TextAlign = ContentAlignment.MiddleCenter;
                status.ForeColor = Color.Firebrick;
                status.SetBounds(16, 108, 448, 26);
                status.Text = "در حال بررسی قفل ...";
                Controls.Add(status);

                var recheck = new Button();
                recheck.Text = "بررسی دوباره";
                recheck.SetBounds(250, 142, 130, 34);
                recheck.Click += (s, e) => Recheck();
                Controls.Add(recheck);

                var exit = new Button();
                exit.Text = "خروج از برنامه";
                exit.SetBounds(100, 142, 130, 34);
                // Ends the whole process at once, without going through the close guard below.
                exit.Click += (s, e) => Environment.Exit(0);
                Controls.Add(exit);

                poll.Interval = 2000;                 // rechecks every two seconds while open
                poll.Tick += (s, e) => Recheck();
                // Polling starts only once the window is shown, so the first automatic recheck
                // comes two seconds after it appears.
                Shown += (s, e) => poll.Start();
                // The local label is kept in the field so Recheck can rewrite its text later.
                this.message = message;
            }

            private void Recheck()
            {
                // Stopping the poll keeps a slow probe from being re-entered by further ticks; it
                // restarts in finally unless the lock was found.
                poll.Stop();
                try
                {
                    // Setting DialogResult on a modal window closes it, which ends ShowDialog in
                    // Block.
                    if (present()) { DialogResult = DialogResult.OK; return; }
                    message.Text = MessageText();
                    status.Text = string.IsNullOrEmpty(Problem)
                                ? "قفل پیدا نشد؛ آن را وصل کنید ..."
                                : "قفل آی حساب را وصل کنید ...";
                }
                finally
                {
                    if (DialogResult != DialogResult.OK) poll.Start();
                }
            }

            protected override void OnFormClosing(FormClosingEventArgs e)
            {
                // Any close other than a successful recheck, such as Alt+F4, is cancelled.
                if (DialogResult != DialogResult.OK) e.Cancel = true;
                base.OnFormClosing(e);
            }

            protected override void Dispose(bool disposing)
            {
                // The poll timer is not among the Controls, so it is disposed here.
                if (disposing) poll.Dispose();
                base.Dispose(disposing);
            }
        }
    }
}
