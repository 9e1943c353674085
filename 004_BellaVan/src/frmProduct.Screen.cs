using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Core;
using Telerik.WinControls.UI;
using static ObvaVo.Windows.Enumaration;

namespace BellaVan
{
    public partial class frmProduct
    {
        /// <summary>نوع ثبت بازیافت برای فاکتور موجودی اول دوره که با ویرایش کالا جایگزین می‌شود.</summary>
        private enum Recycle_Type : byte { Invoice = (byte)Recycle.Edit }

        /// <summary>مرجع ردیف بازیافت: نوع همان فاکتور موجودی اول دوره.</summary>
        private enum Recycle_RefrenceID : byte { InvoiceId = (byte)Invoice_And_PayReceipt_Type.Sales }

        /// <summary>اندازهٔ فرم را به ناحیهٔ کاری صفحه‌نمایش محدود می‌کند.</summary>
        private void FitToScreen()
        {
            Rectangle area = Screen.FromControl(this).WorkingArea;
            Size = new Size(Math.Min(Width, area.Width), Math.Min(Height, area.Height));
            MinimumSize = new Size(Math.Min(MinimumSize.Width, Width), Math.Min(Height, 420));
            Left = Math.Max(area.Left, Math.Min(Left, area.Right - Width));
            Top = StartPosition == FormStartPosition.CenterScreen
                ? area.Top + (area.Height - Height) / 2
                : Math.Max(area.Top, Math.Min(Top, area.Bottom - Height));
        }

        /// <summary>صفحه‌های مشخصات، سریال و قیمت با تغییر اندازهٔ فرم بازچینی می‌شوند.</summary>
        private void EnableResponsiveLayout()
        {
            _scalerProduct = new ResponsiveScaler(pagProductProperty);
            _scalerSerial = new ResponsiveScaler(pagSerial);
            _scalerPrice = new ResponsiveScaler(pagUnitPrice);
            Resize += (s, e) =>
            {
                if (WindowState == FormWindowState.Minimized) return;
                foreach (ResponsiveScaler sc in new[] { _scalerProduct, _scalerSerial, _scalerPrice }.Concat(_customScalers.Values))
                    sc.Rebuild();
            };
        }

        /// <summary>در برنامهٔ خدمات، کارت‌های شناسهٔ مشتری ورودی و خروجی زیر کارت اصلی می‌آیند.</summary>
        private void PlaceServiceAccountCards()
        {
            foreach (Control card in new Control[] { grpCustomerIdEntry, grpCustomerIdExit })
            {
                if (card.Parent != cardBasic.Parent) cardBasic.Parent.Controls.Add(card);
                card.Visible = true;
            }
            SyncGridVisibility();
        }

        private void SetHeaderEditMode(bool edit)
        {
            lblTitr.ForeColor = edit ? EditColor : TitleColor;
            pnlHeaderAccent.BackColor = lblHeaderIcon.ForeColor = edit ? EditColor : AccentColor;
            Image old = lblHeaderIcon.Image;
            lblHeaderIcon.Text = "";
            lblHeaderIcon.ImageAlign = ContentAlignment.MiddleCenter;
            lblHeaderIcon.Image = ButtonStyler.RenderIcon(edit ? "\uE70F" : "\uE7B8", edit ? EditColor : AccentColor, 28);
            if (old != null) old.Dispose();
            btnSaveJaltelin.Text = edit ? "ذخیره اصلاحات (F2)" : "ذخیره  (F2)";
        }

        /// <summary>فهرست کالاهای گروه جاری (یا گروه‌های اصلی) در جدول پایین فرم.</summary>
        private void RefreshProductList()
        {
            try
            {
                long parent = optMainGroup.Checked ? 0 : lngParentId;
                radGridView1.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                    .Where(p => p.ParentID == parent && p.Recycle == 1 && p.ProductID > 0)
                    .OrderBy(p => p.ProductName).ThenBy(p => p.ProductSerial).ToList();
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "فهرست کالاها"); }
        }

        /// <summary>کالاها جای دیگری تغییر کرد: فهرست تازه می‌شود.</summary>
        private void OnProductsChanged(DataChangedEventArgs e)
        {
            if (IsDisposed) return;
            RefreshProductList();
        }
    }
}
