using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using System.ServiceProcess;
using System.Management;
using Telerik.WinControls.UI;
using System.Transactions;
using Stimulsoft.Report.Dictionary;
using Telerik.WinControls.UI.Data;
using System.Globalization;

namespace BellaVan
{
    public partial class frmSettings : frmJaltelin
    {
        private void ScaleDelete()
        {
            Classes.Scale.ScaleLink link = grdScaleLinks.CurrentRow != null ? grdScaleLinks.CurrentRow.Tag as Classes.Scale.ScaleLink : null;
            if (link == null || !scaleEditable)
                return;
            if (AppMessageBox.Show(this, "اتصال ترازو «" + link.Title + "» حذف شود؟\n" + "فاکتورهایی که تا الان ثبت شده\u200cاند سر جایشان می\u200cمانند و اگر دوباره همین ترازو را تعریف کنید تکراری ثبت نمی\u200cشوند.", "حذف ترازو", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                return;
            try
            {
                Classes.Scale.clsScaleStore.Delete(link.Id);
                clsAuditLog.Write("حذف", "ترازو", link.Id.ToString(CultureInfo.InvariantCulture), "اتصال ترازو «" + link.Title + "» حذف شد.");
            }
            catch (Exception ex)
            {
                AppMessageBox.Show(this, "حذف نشد:\n" + ex.Message, "حذف ترازو", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            ScaleRefresh();
        }

        private void ScaleOpenImport()
        {
            Classes.Scale.ScaleImportRow row = grdScaleImports.CurrentRow != null ? grdScaleImports.CurrentRow.Tag as Classes.Scale.ScaleImportRow : null;
            if (row == null)
                return;
            if (row.InvoiceId != null)
            {
                Classes.clsDocumentOpener.OpenInvoice(this, row.InvoiceId.Value, Definition.frmCustomerReport.DocumentAction.View, row.Kind == 'R' ? "برگشت از فروش" : "فاکتور فروش");
                return;
            }
            AppMessageBox.Show(this, clsDigits.Convert(row.Message), row.State == 2 ? "فاکتور معطل ترازو" : "ترازو", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void ScaleSkip()
        {
            Classes.Scale.ScaleImportRow row = grdScaleImports.CurrentRow != null ? grdScaleImports.CurrentRow.Tag as Classes.Scale.ScaleImportRow : null;
            if (row == null || row.State != 2 || !scaleEditable)
                return;
            if (AppMessageBox.Show(this, "این فاکتور ترازو دیگر خودکار ثبت نشود؟ (مثلاً چون دستی ثبتش کرده\u200cاید)", "کنار گذاشتن", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            try
            {
                Classes.Scale.clsScaleStore.Skip(row.Id);
                clsAuditLog.Write("اصلاح", "ترازو", row.Key, "فاکتور معطل ترازو کنار گذاشته شد: " + row.Message);
            }
            catch (Exception ex)
            {
                AppMessageBox.Show(this, ex.Message, "کنار گذاشتن", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            ScaleRefresh();
        }

        // این کارت را دستی و با SetBounds می\u200cسازیم، نه در طراح فرم.
        private void AddTouchTableSettingsCard()
        {
            const int gap = 136;

            foreach (Control control in tabPage2.Controls)
            {
                if (control.Top > cardTouchInvoice.Bottom)
                    control.Top += gap;
            }

            cardTouchTable = new SettingsCard();
            cardTouchTable.Title = "میز / بیرون\u200cبر در فروش تاچ";
            cardTouchTable.Name = "cardTouchTable";
            cardTouchTable.BackColor = Color.White;
            cardTouchTable.RightToLeft = RightToLeft.Yes;
            cardTouchTable.Location = new Point(cardTouchInvoice.Left, cardTouchInvoice.Bottom + 12);
            cardTouchTable.Size = new Size(cardTouchInvoice.Width, 124);
            cardTouchTable.Anchor = cardTouchInvoice.Anchor;

            chkAskTable = new ToggleSwitch();
            chkAskTable.Name = "chkAskTable";
            chkAskTable.Text = "درخواست انتخاب میز یا بیرون\u200cبر برای هر فاکتور لمسی";
            chkAskTable.SetBounds(16, 52, cardTouchTable.Width - 32, 28);
            chkAskTable.UseVisualStyleBackColor = true;

            Label hint = new Label();
            hint.AutoSize = false;
            hint.BackColor = Color.Transparent;
            hint.ForeColor = Color.FromArgb(107, 114, 128);
            hint.RightToLeft = RightToLeft.Yes;
            hint.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(178)));
            hint.TextAlign = ContentAlignment.MiddleRight;
            hint.Text = "اگر خاموش باشد، فروشگاه\u200cهای بدون میز مجبور به انتخاب میز/بیرون\u200cبر نمی\u200cشوند؛ دکمه آن باز هم در دسترس است. فقط روی همین کامپیوتر ذخیره می\u200cشود.";
            hint.SetBounds(16, 88, cardTouchTable.Width - 32, 22);
            lblTouchTableHint = hint;

            cardTouchTable.Controls.Add(chkAskTable);
            cardTouchTable.Controls.Add(hint);
            tabPage2.Controls.Add(cardTouchTable);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
