/*
 * A modal dialog for choosing a report date range in two masked date boxes. Load fills a default
 * range if the start box is incomplete, then converts each box's text into both Persian_Date and
 * English_Date. The show button closes the dialog with OK only when both boxes hold full dates,
 * and cancel closes it with Cancel.
 */
using ObvaVo.Windows.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static ObvaVo.Windows.Enumaration;
using Button = ObvaVo.Windows.Forms.Button;
using Label = ObvaVo.Windows.Forms.Label;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;

namespace BellaVan.Definition
{
    public class frmReportSelectDateAndCustomer : frmJaltelin
    {
        private IContainer components;
        private PanelHeaderFooterBody panelHeaderFooterBody1;
        private PanelHeaderFooterBody panelHeaderFooterBody2;
        private PanelHeaderFooterBody panelHeaderFooterBody3;
        private Label label3;
        private Label label2;
        private Label label1;
        private Button btnCancel;
        private Button btnShow;
        public MaskedTextBox dateInput1;
        public MaskedTextBox dateInput2;

        public frmReportSelectDateAndCustomer()
        {
            this.InitializeComponent();
        }

        private void btnShow_Click(object sender, EventArgs e)
        {
            // Ten characters is a full yyyy/MM/dd date such as 1402/07/15, so the initial "13"
            // text fails this check.
            if (((TextBoxBase)this.dateInput1).Text.Length < 10 || ((TextBoxBase)this.dateInput2).Text.Length < 10)
            {
                AppMessageBox.Show("تاریخ شروع و پایان گزارش باید کامل وارد شود.", "اشکال  در تاریخ گزارش", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                if (((TextBoxBase)this.dateInput1).Text.Length < 10)
                    ((Control)this.dateInput1).Focus();
                // If both boxes are short, this second Focus call runs last, so the end box gets
                // focus.
                if (((TextBoxBase)this.dateInput2).Text.Length < 10)
                    ((Control)this.dateInput2).Focus();
            }
            else
                this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e) => this.DialogResult = DialogResult.Cancel;

        private void frmReportSelectDateAndCustomer_Load(object sender, EventArgs e)
        {
            // The range is reset only while the start box is incomplete, as it is with its initial
            // "13".
            if (((TextBoxBase)this.dateInput1).Text.Length < 10)
                clsDateInput.SetReportRange(this.dateInput1, this.dateInput2);
            // The "13" prefix alone is skipped. Otherwise the fields are read by fixed positions:
            // "1402/07/15" gives year 1402, month 07 and day 15.
            if (((TextBoxBase)this.dateInput1).Text.Length > 2)
            {
                string str1 = string.Format("{0:0#}", (object)int.Parse(((TextBoxBase)this.dateInput1).Text.Substring(8, 2)));
                string str2 = string.Format("{0:0#}", (object)int.Parse(((TextBoxBase)this.dateInput1).Text.Substring(5, 2)));
                string str3 = ((TextBoxBase)this.dateInput1).Text.Substring(0, 4);
                // The DateTime constructor that takes a calendar reads these numbers as a Persian
                // date and stores the matching Gregorian date.
                this.dateInput1.English_Date = new DateTime(int.Parse(str3), int.Parse(str2), int.Parse(str1), (System.Globalization.Calendar)new System.Globalization.PersianCalendar());
                this.dateInput1.Persian_Date = ((TextBoxBase)this.dateInput1).Text;
            }
            // The end box goes through the same conversion. If it holds only the prefix, Load ends
            // here.
            if (((TextBoxBase)this.dateInput2).Text.Length <= 2)
                return;
            string str4 = string.Format("{0:0#}", (object)int.Parse(((TextBoxBase)this.dateInput2).Text.Substring(8, 2)));
            string str5 = string.Format("{0:0#}", (object)int.Parse(((TextBoxBase)this.dateInput2).Text.Substring(5, 2)));
            string str6 = ((TextBoxBase)this.dateInput2).Text.Substring(0, 4);
            this.dateInput2.English_Date = new DateTime(int.Parse(str6), int.Parse(str5), int.Parse(str4), (System.Globalization.Calendar)new System.Globalization.PersianCalendar());
            this.dateInput2.Persian_Date = ((TextBoxBase)this.dateInput2).Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.panelHeaderFooterBody1 = new PanelHeaderFooterBody(this.components);
            this.label3 = new Label();
            this.panelHeaderFooterBody2 = new PanelHeaderFooterBody(this.components);
            this.btnCancel = new Button(this.components);
            this.btnShow = new Button(this.components);
            this.panelHeaderFooterBody3 = new PanelHeaderFooterBody(this.components);
            this.dateInput2 = new MaskedTextBox();
            this.dateInput1 = new MaskedTextBox();
            this.label2 = new Label();
            this.label1 = new Label();
            ((Control)this.panelHeaderFooterBody1).SuspendLayout();
            ((Control)this.panelHeaderFooterBody2).SuspendLayout();
            ((Control)this.panelHeaderFooterBody3).SuspendLayout();
            this.SuspendLayout();
            ((Control)this.panelHeaderFooterBody1).Controls.Add((Control)this.label3);
            ((Control)this.panelHeaderFooterBody1).Dock = DockStyle.Top;
            ((Control)this.panelHeaderFooterBody1).ForeColor = Color.Black;
            ((Control)this.panelHeaderFooterBody1).Location = new Point(0, 0);
            ((Control)this.panelHeaderFooterBody1).Margin = new Padding(3, 4, 3, 4);
            ((Control)this.panelHeaderFooterBody1).Name = "panelHeaderFooterBody1";
            ((Control)this.panelHeaderFooterBody1).Size = new Size(355, 59);
            ((Control)this.panelHeaderFooterBody1).TabIndex = 0;
            this.panelHeaderFooterBody1.UserControlType = default(UserControlType);
            ((Control)this.label3).AutoSize = true;
            ((Control)this.label3).Font = new Font("Tahoma", 11.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)178);
            ((Control)this.label3).Location = new Point(97, 19);
            ((Control)this.label3).Name = "label3";
            ((Control)this.label3).RightToLeft = RightToLeft.Yes;
            ((Control)this.label3).Size = new Size(221, 18);
            ((Control)this.label3).TabIndex = 0;
            ((Control)this.label3).Text = "محدوده گزارش را انتخاب نمایید";
            this.label3.TextAlign = ContentAlignment.MiddleLeft;
            ((Control)this.panelHeaderFooterBody2).Controls.Add((Control)this.btnCancel);
            ((Control)this.panelHeaderFooterBody2).Controls.Add((Control)this.btnShow);
            ((Control)this.panelHeaderFooterBody2).Dock = DockStyle.Bottom;
            ((Control)this.panelHeaderFooterBody2).ForeColor = Color.Black;
            ((Control)this.panelHeaderFooterBody2).Location = new Point(0, 206);
            ((Control)this.panelHeaderFooterBody2).Margin = new Padding(3, 4, 3, 4);
            ((Control)this.panelHeaderFooterBody2).Name = "panelHeaderFooterBody2";
            ((Control)this.panelHeaderFooterBody2).Size = new Size(355, 60);
            ((Control)this.panelHeaderFooterBody2).TabIndex = 1;
            this.panelHeaderFooterBody2.UserControlType = default(UserControlType);
            this.btnCancel.Back_Color_On_Focuse = Color.Empty;
            this.btnCancel.Back_Color_On_Lost_Focuse = Color.Empty;
            ((Control)this.btnCancel).Cursor = Cursors.Hand;
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatStyle = FlatStyle.Flat;
            ((Control)this.btnCancel).Font = new Font("Tahoma", 10f);
            this.btnCancel.Fore_Color_On_Focuse = Color.Empty;
            this.btnCancel.Fore_Color_On_Lost_Focuse = Color.Empty;
            this.btnCancel.Image = (Image)Properties.Resources.door32;
            this.btnCancel.Image_On_Focuse = (Image)null;
            this.btnCancel.Image_On_Lost_Focuse = (Image)null;
            ((ButtonBase)this.btnCancel).ImageAlign = ContentAlignment.MiddleRight;
            ((Control)this.btnCancel).Location = new Point(62, 9);
            ((Control)this.btnCancel).Margin = new Padding(3, 5, 3, 5);
            ((Control)this.btnCancel).Name = "btnCancel";
            ((Control)this.btnCancel).Size = new Size(115, 44);
            ((Control)this.btnCancel).TabIndex = 1;
            ((Control)this.btnCancel).Text = "انصراف";
            ((ButtonBase)this.btnCancel).TextAlign = ContentAlignment.MiddleLeft;
            ((ButtonBase)this.btnCancel).UseVisualStyleBackColor = true;
            ((Control)this.btnCancel).Click += new EventHandler(this.btnCancel_Click);
            this.btnShow.Back_Color_On_Focuse = Color.Empty;
            this.btnShow.Back_Color_On_Lost_Focuse = Color.Empty;
            ((Control)this.btnShow).Cursor = Cursors.Hand;
            this.btnShow.FlatAppearance.BorderSize = 0;
            this.btnShow.FlatStyle = FlatStyle.Flat;
            ((Control)this.btnShow).Font = new Font("Tahoma", 10f);
            this.btnShow.Fore_Color_On_Focuse = Color.Empty;
            this.btnShow.Fore_Color_On_Lost_Focuse = Color.Empty;
            this.btnShow.Image = (Image)Properties.Resources.check;
            this.btnShow.Image_On_Focuse = (Image)null;
            this.btnShow.Image_On_Lost_Focuse = (Image)null;
            ((ButtonBase)this.btnShow).ImageAlign = ContentAlignment.MiddleRight;
            ((Control)this.btnShow).Location = new Point(205, 9);
            ((Control)this.btnShow).Margin = new Padding(3, 5, 3, 5);
            ((Control)this.btnShow).Name = "btnShow";
            ((Control)this.btnShow).Size = new Size(90, 44);
            ((Control)this.btnShow).TabIndex = 0;
            ((Control)this.btnShow).Text = "ادامه";
            ((ButtonBase)this.btnShow).TextAlign = ContentAlignment.MiddleLeft;
            ((ButtonBase)this.btnShow).UseVisualStyleBackColor = true;
            ((Control)this.btnShow).Click += new EventHandler(this.btnShow_Click);
            ((Control)this.panelHeaderFooterBody3).Controls.Add((Control)this.dateInput2);
            ((Control)this.panelHeaderFooterBody3).Controls.Add((Control)this.dateInput1);
            ((Control)this.panelHeaderFooterBody3).Controls.Add((Control)this.label2);
            ((Control)this.panelHeaderFooterBody3).Controls.Add((Control)this.label1);
            ((Control)this.panelHeaderFooterBody3).Dock = DockStyle.Fill;
            ((Control)this.panelHeaderFooterBody3).ForeColor = Color.Black;
            ((Control)this.panelHeaderFooterBody3).Location = new Point(0, 59);
            ((Control)this.panelHeaderFooterBody3).Margin = new Padding(3, 4, 3, 4);
            ((Control)this.panelHeaderFooterBody3).Name = "panelHeaderFooterBody3";
            ((Control)this.panelHeaderFooterBody3).Size = new Size(355, 147);
            ((Control)this.panelHeaderFooterBody3).TabIndex = 0;
            this.panelHeaderFooterBody3.UserControlType = default(UserControlType);
            this.dateInput2.Back_Color_On_Focuse = Color.Empty;
            this.dateInput2.Back_Color_On_Lost_Focuse = Color.Empty;
            this.dateInput2.English_Date = new DateTime(0L);
            this.dateInput2.Fore_Color_On_Focuse = Color.Empty;
            this.dateInput2.Fore_Color_On_Lost_Focuse = Color.Empty;
            ((Control)this.dateInput2).Location = new Point(69, 89);
            ((Control)this.dateInput2).Margin = new Padding(3, 4, 3, 4);
            this.dateInput2.Masked = Mask.Date;
            ((Control)this.dateInput2).Name = "dateInput2";
            this.dateInput2.Persian_Date = (string)null;
            ((Control)this.dateInput2).Size = new Size(114, 27);
            ((Control)this.dateInput2).TabIndex = 1;
            ((Control)this.dateInput2).Text = "13";
            this.dateInput2.YearForMask = 0;
            this.dateInput1.Back_Color_On_Focuse = Color.Empty;
            this.dateInput1.Back_Color_On_Lost_Focuse = Color.Empty;
            this.dateInput1.English_Date = new DateTime(0L);
            this.dateInput1.Fore_Color_On_Focuse = Color.Empty;
            this.dateInput1.Fore_Color_On_Lost_Focuse = Color.Empty;
            ((Control)this.dateInput1).Location = new Point(69, 35);
            ((Control)this.dateInput1).Margin = new Padding(3, 4, 3, 4);
            this.dateInput1.Masked = Mask.Date;
            ((Control)this.dateInput1).Name = "dateInput1";
            this.dateInput1.Persian_Date = (string)null;
            ((Control)this.dateInput1).Size = new Size(114, 27);
            ((Control)this.dateInput1).TabIndex = 0;
            ((Control)this.dateInput1).Text = "13";
            this.dateInput1.YearForMask = 0;
            ((Control)this.label2).AutoSize = true;
            ((Control)this.label2).Font = new Font("Tahoma", 9f);
            ((Control)this.label2).Location = new Point(190, 94);
            ((Control)this.label2).Name = "label2";
            ((Control)this.label2).RightToLeft = RightToLeft.Yes;
            ((Control)this.label2).Size = new Size(100, 14);
            ((Control)this.label2).TabIndex = 1;
            ((Control)this.label2).Text = "تاریخ پایان گزارش :";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            ((Control)this.label1).AutoSize = true;
            ((Control)this.label1).Font = new Font("Tahoma", 9f);
            ((Control)this.label1).Location = new Point(190, 40);
            ((Control)this.label1).Name = "label1";
            ((Control)this.label1).RightToLeft = RightToLeft.Yes;
            ((Control)this.label1).Size = new Size(107, 14);
            ((Control)this.label1).TabIndex = 1;
            ((Control)this.label1).Text = "تاریخ شروع گزارش :";
            this.label1.TextAlign = ContentAlignment.MiddleLeft;
            this.AutoScaleDimensions = new SizeF(8f, 20f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(355, 266);
            this.CloseFormWithEsc = true;
            this.Controls.Add((Control)this.panelHeaderFooterBody3);
            this.Controls.Add((Control)this.panelHeaderFooterBody2);
            this.Controls.Add((Control)this.panelHeaderFooterBody1);
            this.FormType = FormType.Form;
            this.Margin = new Padding(3, 6, 3, 6);
            this.MaximizeBox = false;
            this.MaximumSize = new Size(371, 304);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(371, 304);
            this.Name = nameof(frmReportSelectDateAndCustomer);
            this.Text = "محدوده گزارش";
            this.Load += new EventHandler(this.frmReportSelectDateAndCustomer_Load);
            ((Control)this.panelHeaderFooterBody1).ResumeLayout(false);
            ((Control)this.panelHeaderFooterBody1).PerformLayout();
            ((Control)this.panelHeaderFooterBody2).ResumeLayout(false);
            ((Control)this.panelHeaderFooterBody3).ResumeLayout(false);
            ((Control)this.panelHeaderFooterBody3).PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
