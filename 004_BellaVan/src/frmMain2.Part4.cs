/*
 * Lays out the older tab pages of the main panel and wires up their buttons. Page names a tab and
 * places its children, and Group sizes a group box and sets its buttons two per row. Wire gives
 * each button its caption, hand cursor and click handler. The remaining handlers cover a one-shot
 * timer, tooltips for the internet and e-mail status labels, and the three-way exit question.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmMain2
    {
        /// <summary>
        /// صفحه‌های قدیمی پنل اصلی (صدور، مشاهده، اصلاح، گزارش‌ها، ابزار، ارتباط، تعاریف و حسابداری)
        /// با دکمه‌هایشان؛ بقیهٔ بخش‌ها را Part2، 3، 5، 6 و 7 می‌چینند.
        /// </summary>
        private void InitializeComponentPart4()
        {
            Page(tabSodor, "tabSodor", "صدور", button10);
            Page(tabView, "tabView", "مشاهده", radGroupBox3);
            Group(radGroupBox3, "radGroupBox3", "مشاهده سند", btnViewSell, btnViewBuy, btnViewPreInvoice, btnReturnSell, btnReturnBuy);
            Page(tabEdit, "tabEdit", "اصلاح", radGroupBox4, radGroupBox5);
            Group(radGroupBox4, "radGroupBox4", "اصلاح سند", btnEditSell, btnEditBuy, btnEditPreInvoice, btnEditReturnSell, btnEditReturnBuy);
            Group(radGroupBox5, "radGroupBox5", "اصلاح انبار", button4, button5, button6, button9);
            radGroupBox5.Left = radGroupBox4.Right + 8;
            Page(tabPage2, "tabPage2", "گزارشات", btnSalesManReport, btnListePishFactor, btnInstallerReport, btnOtherReport);
            Page(tabPage3, "tabPage3", "ابزار", btnBackUp, btnRestoreBackUp, btnInvoice, btnSendMessageToFactory, btnBayganieMadarek, btnTools1, btnRasGirieChek, button3, button7);
            Page(tabPage4, "tabPage4", "ارتباط", btnContactUs, btnConnectFromInternet, btnLearning);
            Page(tabPage5, "tabPage5", "تعاریف", btnProduct, btnCustomer, btnProductGroup, btnRepository, btnFactory, btnSalesMan, btnInstaller, btnBankDefinition, btnUser);
            Page(tabAccounting, "tabAccounting", "حسابداری", btnSaveSell1, btnCheck, btnDefination);
            pictureBox5.Name = "pictureBox5";
            pictureBox5.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox5.Size = new Size(64, 64);

            Wire(button10, "فاکتور فروش", btnSaveSell_Click);
            Wire(btnViewSell, "فاکتور فروش", btnViewSell_Click);
            Wire(btnViewBuy, "فاکتور خرید", btnViewBuy_Click);
            Wire(btnViewPreInvoice, "پیش فاکتور", btnViewPreInvoice_Click);
            Wire(btnReturnSell, "برگشت از فروش", btnReturnSell_Click);
            Wire(btnReturnBuy, "برگشت از خرید", btnReturnBuy_Click);
            Wire(btnEditSell, "فاکتور فروش", btnEditSell_Click);
            Wire(btnEditBuy, "فاکتور خرید", btnEditBuy_Click);
            Wire(btnEditPreInvoice, "پیش فاکتور", btnEditPreInvoice_Click);
            Wire(btnEditReturnSell, "برگشت از فروش", btnEditReturnSell_Click);
            Wire(btnEditReturnBuy, "برگشت از خرید", btnEditReturnBuy_Click);
            Wire(button4, "اصلاح ورود سریال", btnEditEntrySerial_Click);
            Wire(button5, "اصلاح خروج سریال", btnEditExitSerial_Click);
            Wire(button6, "مدرک تحویل‌شده", btnEslaheMadrakeTahvilShodeh_Click);
            Wire(button9, "مدرک ابطال‌شده", btnEslaheMadrakeEbtalShodeh_Click);
            Wire(btnSalesManReport, "گزارش خرید و فروش", btnSalesManReport_Click);
            Wire(btnListePishFactor, "لیست پیش فاکتور", btnListePishFactor_Click);
            Wire(btnInstallerReport, "دفتر نصب", btnInstallerReport_Click);
            Wire(btnOtherReport, "سایر گزارشات", btnOtherReport_Click);
            Wire(btnBackUp, "پشتیبان گیری", btnBackUp_Click);
            Wire(btnRestoreBackUp, "بازیابی پشتیبان", btnRestoreBackUp_Click);
            Wire(btnInvoice, "ابزار فاکتور", btnTools1_Click);
            Wire(btnSendMessageToFactory, "ارسال پیام به کارخانه", btnSendMessageToFactory_Click);
            Wire(btnBayganieMadarek, "بایگانی مدارک", btnBayganieMadarek_Click);
            Wire(btnTools1, "ابزار", btnTools1_Click);
            Wire(btnRasGirieChek, "راس گیری چک", btnRasGirieChek_Click);
            Wire(button3, "تنظیمات", button3_Click_1);
            Wire(button7, "سند دریافت", button7_Click);
            Wire(btnContactUs, "تماس با ما", btnContactUs_Click);
            Wire(btnConnectFromInternet, "اتصال از اینترنت", btnConnectFromInternet_Click);
            Wire(btnLearning, "آموزش", btnLearning_Click);
            Wire(btnProduct, "کالا", btnProduct_Click);
            Wire(btnCustomer, "اشخاص", btnCustomer_Click);
            Wire(btnProductGroup, "گروه کالا", btnProductGroup_Click);
            Wire(btnRepository, "انبار", btnRepository_Click);
            Wire(btnFactory, "کارخانه", btnFactory_Click);
            Wire(btnSalesMan, "بازاریاب", btnSalesMan_Click);
            Wire(btnInstaller, "نصاب", btnInstaller_Click);
            Wire(btnBankDefinition, "بانک", btnBankDefinition_Click);
            Wire(btnUser, "کاربران", btnUser_Click);
            Wire(btnSaveSell1, "فاکتور فروش", btnSaveSell_Click);
            Wire(btnCheck, "چک", btnCheck_Click);
            Wire(btnDefination, "تعاریف", btnDefination_Click);
        }

        private static void Page(TabPage page, string name, string text, params Control[] children)
        {
            page.Name = name;
            page.Text = text;
            page.RightToLeft = RightToLeft.Yes;
            page.UseVisualStyleBackColor = true;
            // Buttons flow left to right 158 pixels apart, 150 wide plus an 8-pixel gap. Once x
            // passes 640, the next row starts 52 lower. The five buttons of a row sit at x 8, 166,
            // 324, 482 and 640; after the fifth, x becomes 798, so the sixth goes to (8, 60).
            int x = 8, y = 8;
            foreach (Control c in children)
            {
                page.Controls.Add(c);
                c.Location = new Point(x, y);
                // Other children, such as group boxes, are placed at the current spot without
                // moving it forward. That is why the edit page's second group box is moved right
                // afterwards by setting its Left.
                if (c is Button || c is ObvaVo.Windows.Forms.Button)
                {
                    c.Size = new Size(150, 44);
                    x += 158;
                    if (x > 640) { x = 8; y += 52; }
                }
            }
        }

        private static void Group(Telerik.WinControls.UI.RadGroupBox group, string name, string text, params Control[] buttons)
        {
            group.Name = name;
            group.Text = text;
            // The height allows 52 pixels per row of two buttons. Five buttons make (5+1)/2 = 3
            // rows, so 60+156 = 216, and four buttons make 2 rows, so 164.
            group.Size = new Size(330, 60 + 52 * ((buttons.Length + 1) / 2));
            for (int i = 0; i < buttons.Length; i++)
            {
                // Even indexes go in the left column at x 10 and odd indexes at x 168.
                buttons[i].Location = new Point(10 + 158 * (i % 2), 28 + 52 * (i / 2));
                buttons[i].Size = new Size(150, 44);
                group.Controls.Add(buttons[i]);
            }
        }

        private static void Wire(Control button, string text, EventHandler click)
        {
            // An existing Name is kept, and the caption is used only when the name is empty.
            button.Name = button.Name.Length > 0 ? button.Name : text;
            button.Text = text;
            button.Cursor = Cursors.Hand;
            button.Click += click;
        }

        /// <summary>چهار ثانیه پس از باز شدن، یک بار هشدار پیش‌فاکتورهای باز را راه می‌اندازد.</summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            // Stopping the timer first makes this tick run only once.
            timer2.Stop();
            Start_PreInvoice_List();
        }

        private void frmMain2_Shown(object sender, EventArgs e)
        {
            ReadSendMailLog();
        }

        private void lblInternet_MouseEnter(object sender, EventArgs e)
        {
            // The tooltip appears just below the label and hides after 3000 ms.
            toolTip1.Show(bolInternetConnection ? "اتصال به اینترنت برقرار است" : "اتصال به اینترنت برقرار نیست", lblInternet, 0, lblInternet.Height, 3000);
        }

        private void lblInternet_MouseHover(object sender, EventArgs e)
        {
            // Hover repeats the enter handler, so the tooltip comes back after its timeout while
            // the pointer stays on the label.
            lblInternet_MouseEnter(sender, e);
        }

        private void lblInternet_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.Hide(lblInternet);
        }

        private void lblEmailServiceStatus_MouseHover(object sender, EventArgs e)
        {
            // State 1 reads as running, 2 as stopped, and any other value as not installed.
            string text = lastEmailServiceState == 1 ? "سرویس ارسال ایمیل در حال اجراست"
                : lastEmailServiceState == 2 ? "سرویس ارسال ایمیل متوقف است" : "سرویس ارسال ایمیل نصب نشده است";
            toolTip1.Show(text, lblEmailServiceStatus, 0, lblEmailServiceStatus.Height, 3000);
        }

        /// <summary>پرسش خروج برای کاربرانی که پشتیبان می‌گیرند: ۰ انصراف، ۱ پشتیبان و خروج، ۲ خروج.</summary>
        private int AskExitChoice()
        {
            using (Form f = new Form())
            {
                UiKit.Form(f, "خروج از نرم افزار", new Size(420, 150));
                f.FormBorderStyle = FormBorderStyle.FixedDialog;
                f.MaximizeBox = false;
                Label l = UiKit.Label("آیا از برنامه خارج می‌شوید؟");
                l.Location = new Point(16, 18);
                Button backup = UiKit.Button("پشتیبان و خروج", true);
                Button exit = UiKit.Button("خروج");
                Button cancel = UiKit.Button("انصراف");
                backup.DialogResult = DialogResult.Yes;
                exit.DialogResult = DialogResult.No;
                cancel.DialogResult = DialogResult.Cancel;
                backup.Location = new Point(16, 90);
                exit.Location = new Point(backup.Right + 8, 90);
                cancel.Location = new Point(exit.Right + 8, 90);
                f.Controls.AddRange(new Control[] { l, backup, exit, cancel });
                // Cancel is both the accept and the cancel button, so Enter and Escape both mean
                // stay in the program.
                f.AcceptButton = cancel;
                f.CancelButton = cancel;
                f.ActiveControl = cancel;   // else the first button, backup-and-exit, took the next Enter
                DialogResult r = f.ShowDialog(this);
                // Yes maps to 1 (backup and exit) and No to 2 (exit). Anything else, including
                // closing the window, maps to 0.
                return r == DialogResult.Yes ? 1 : r == DialogResult.No ? 2 : 0;
            }
        }
    }
}
