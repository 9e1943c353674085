/*
 * Shows a fixed list of title-and-body tips in a right-to-left dialog, starting at a caller-given
 * index that is clamped into range. Next and Previous move the index field, and ShowSlide redraws
 * the labels and button states from it. On closing, the index after the current one is stored in a
 * per-user registry value, wrapping to 0 after the last slide, so a caller can read NextIndex to
 * resume there. The checkbox can also set AutoShowDisabled. Registry reads and writes swallow
 * every exception, so a failed read gives 0 and a failed write is lost.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BellaVan
{
    /// <summary>
    ///     اسلایدهای آموزشی ساده: نکات کوتاه مرحله‌به‌مرحله نمایش داده می‌شوند
    ///     و در نوبت بعد از اسلاید بعدی ادامه پیدا می‌کند.
    /// </summary>
    public class frmLearningSlides : Form
    {
        /// <summary>
        /// Key under HKEY_CURRENT_USER that holds the NextIndex and AutoShowDisabled DWORD values.
        /// </summary>
        private const string RegPath = @"Software\BellaVan\LearningSlides";
        /// <summary>
        /// Each entry is a pair: element 0 is the title and element 1 is the body, and ShowSlide
        /// reads both.
        /// </summary>
        private static readonly string[][] Slides =
        {
            new[] {"خوش آمدید", "این اسلایدها به‌صورت مرحله‌به‌مرحله با بخش‌های اصلی نرم افزار آشنایتان می‌کنند.\r\nبا دکمه «بعدی» ادامه دهید؛ دفعه بعد از همین‌جا ادامه پیدا می‌کند."},
            new[] {"تعریف اطلاعات پایه", "قبل از شروع کار، کالاها، گروه کالا، مشتریان و انبارها را از بخش «تعریف» وارد کنید.\r\nهرچه اطلاعات پایه کامل‌تر باشد، ثبت فاکتور سریع‌تر و گزارش‌ها دقیق‌تر است."},
            new[] {"ثبت فاکتور فروش", "از دکمه «فاکتور فروش» در منوی اصلی فاکتور جدید ثبت کنید.\r\nمشتری و کالا را با جستجو انتخاب کنید و پس از ذخیره، فاکتور را چاپ کنید."},
            new[] {"جستجوی سریع", "در فرم‌های انتخاب کالا و مشتری، بخشی از نام را تایپ کنید تا فهرست فیلتر شود.\r\nنیازی به تایپ نام کامل نیست."},
            new[] {"گزارش‌گیری", "از بخش گزارش‌ها می‌توانید فروش، موجودی، حساب مشتریان و تراز را در بازه تاریخ دلخواه ببینید.\r\nخروجی گزارش‌ها قابل چاپ و ذخیره است."},
            new[] {"پشتیبان‌گیری", "به‌طور منظم از اطلاعات نسخه پشتیبان بگیرید: بخش «ابزار» ← «پشتیبان‌گیری».\r\nنسخه پشتیبان را روی فلش یا هارد دیگری نیز نگه دارید."},
            new[] {"پشتیبانی", "برای راهنمایی بیشتر از بخش «ابزار» ← «درباره ما» شماره پشتیبانی را ببینید.\r\nاین اسلایدها را هر زمان از دکمه «آموزش» دوباره مشاهده کنید."},
        };
        /// <summary>
        /// Current slide position, kept within 0..Slides.Length-1 by the constructor clamp and the
        /// button handlers.
        /// </summary>
        private int index;
        private readonly Label lblStep = new Label();
        private readonly Label lblTitle = new Label();
        private readonly Label lblBody = new Label();
        private readonly Button btnNext = new Button();
        private readonly Button btnPrev = new Button();
        private readonly Button btnClose = new Button();
        private readonly CheckBox chkNever = new CheckBox();

        public frmLearningSlides(int startIndex)
        {
            // With 7 slides, -3 becomes 0 and 10 becomes 6, so a stale stored value cannot index
            // past the array.
            index = Math.Max(0, Math.Min(Slides.Length - 1, startIndex));
            Text = "نکات آموزشی";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            Font = new System.Drawing.Font("Tahoma", 9.75f);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(520, 300);
            BackColor = System.Drawing.Color.White;

            lblStep.SetBounds(16, 12, 488, 22);
            lblStep.ForeColor = System.Drawing.Color.Gray;
            lblTitle.SetBounds(16, 40, 488, 36);
            lblTitle.Font = new System.Drawing.Font("Tahoma", 14f, System.Drawing.FontStyle.Bold);
            lblTitle.ForeColor = System.Drawing.Color.FromArgb(0, 102, 153);
            lblBody.SetBounds(16, 86, 488, 130);
            chkNever.SetBounds(16, 226, 488, 24);
            chkNever.Text = "دیگر به‌صورت خودکار نمایش نده";

            btnNext.SetBounds(16, 258, 100, 30);
            // On the last slide this closes the form instead of advancing, and ShowSlide changes
            // the caption to the finish text there.
            btnNext.Click += delegate
            {
                if (index < Slides.Length - 1)
                {
                    index++;
                    ShowSlide();
                }
                else Close();
            };
            btnPrev.SetBounds(124, 258, 100, 30);
            btnPrev.Text = "قبلی";
            btnPrev.Click += delegate { if (index > 0) { index--; ShowSlide(); } };
            btnClose.SetBounds(404, 258, 100, 30);
            btnClose.Text = "بستن";
            btnClose.Click += delegate { Close(); };
            // Escape triggers btnClose, which goes through the same FormClosing handler as every
            // other way of closing.
            CancelButton = btnClose;

            Controls.AddRange(new Control[] { lblStep, lblTitle, lblBody, chkNever, btnNext, btnPrev, btnClose });
            // Draws the clamped starting slide before any button is clicked.
            ShowSlide();

            // Runs on every close, including Escape and the title-bar button: with 7 slides,
            // closing on index 3 stores 4 and closing on index 6 stores 0.
            FormClosing += delegate
            {
                // در نوبت بعد از اسلاید بعدی ادامه می‌دهد
                SaveNextIndex(index >= Slides.Length - 1 ? 0 : index + 1);
                // Only sets the flag, so an unchecked box never clears an earlier disabled
                // setting.
                if (chkNever.Checked) AutoShowDisabled = true;
            };
        }

        private void ShowSlide()
        {
            // The shown number is 1-based, so index 0 displays as tip 1 of 7.
            lblStep.Text = "نکته " + (index + 1) + " از " + Slides.Length;
            lblTitle.Text = Slides[index][0];
            lblBody.Text = Slides[index][1];
            btnNext.Text = index < Slides.Length - 1 ? "بعدی" : "پایان";
            // Disabling Previous on the first slide matches the click handler's index > 0 guard.
            btnPrev.Enabled = index > 0;
        }

        /// <summary>غیرفعال کردن نمایش خودکار</summary>
        public static bool AutoShowDisabled
        {
            // A missing value, an unreadable value or any stored number other than 1 reads as
            // false.
            get { return ReadInt("AutoShowDisabled") == 1; }
            set { WriteInt("AutoShowDisabled", value ? 1 : 0); }
        }

        /// <summary>اندیس اسلایدی که در نوبت بعد باید نمایش داده شود</summary>
        public static int NextIndex { get { return ReadInt("NextIndex"); } }

        /// <summary>
        /// Private writer, so outside code can only read NextIndex.
        /// </summary>
        private static void SaveNextIndex(int value) { WriteInt("NextIndex", value); }

        private static int ReadInt(string name)
        {
            try
            {
                // OpenSubKey returns null when the key was never created, and that case reads as 0
                // below.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegPath))
                {
                    object v = key == null ? null : key.GetValue(name);
                    // Convert.ToInt32 can throw on a non-numeric value, and the catch turns that
                    // into 0 as well.
                    return v == null ? 0 : Convert.ToInt32(v);
                }
            }
            catch { return 0; }
        }

        private static void WriteInt(string name, int value)
        {
            try
            {
                // CreateSubKey opens the key or creates it, so the first write also creates the
                // path; any exception is discarded.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegPath))
                    key.SetValue(name, value, RegistryValueKind.DWord);
            }
            catch { }
        }
    }
}
