using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmProduct
    {
        /// <summary>جدول موجودی اول دوره به تفکیک انبار را باز می‌کند و نتیجه را جایگزین ردیف‌ها می‌کند.</summary>
        void ShowOpeningStock()
        {
            if (_openingDialogOpen) return;
            _openingDialogOpen = true;
            try
            {
                string name = (txtProductName.Text ?? "").Trim();
                using (var f = new frmOpeningStock(name, _openingRows, ParseCount(txtUnitValue2.Text), StoredUnit3()))
                {
                    if (f.ShowDialog(this) == DialogResult.OK && f.Result != null)
                        _openingRows = f.Result;
                }
            }
            finally { _openingDialogOpen = false; }
            // With no quantity left, the combo goes back to "no opening stock".
            if (!OpeningHasAnyQuantity && _savedOpeningInvoice == null) SetOpeningCombo(0);
            UpdateOpeningLabel();
        }

        /// <summary>انتخاب «موجودی اول دوره» جدول انبارها را باز می‌کند؛ انتخاب «ندارد» ردیف‌ها را پاک می‌کند.</summary>
        void OpeningComboChanged()
        {
            if (_openingComboSync) return;
            if (cmbMojodieAvaleDore.SelectedIndex == 1)
            {
                ShowOpeningStock();
                return;
            }
            if (OpeningHasAnyQuantity &&
                AppMessageBox.Show("موجودی اول دوره وارد شده پاک شود؟", "موجودی اول دوره", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                SetOpeningCombo(1);
                return;
            }
            _openingRows = NewOpeningRows();
            UpdateOpeningLabel();
        }

        /// <summary>
        /// پیش از ذخیره: با «موجودی اول دوره» باید دست کم یک انبار تعداد داشته باشد و فی منفی نباشد.
        /// </summary>
        bool CheckOpeningStockBeforeSave()
        {
            if (cmbMojodieAvaleDore.SelectedIndex != 1) return true;
            if (_openingRows.Any(r => r.UnitPrice < 0 || r.Quantity < 0))
            {
                AppMessageBox.Show("تعداد و فی خرید موجودی اول دوره نمی‌تواند منفی باشد.", "موجودی اول دوره", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ShowOpeningStock();
                return false;
            }
            if (!OpeningHasAnyQuantity)
            {
                if (AppMessageBox.Show("برای هیچ انباری موجودی اول دوره وارد نشده است. بدون موجودی ذخیره شود؟", "موجودی اول دوره",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    ShowOpeningStock();
                    return false;
                }
                SetOpeningCombo(0);
            }
            return true;
        }
    }
}
