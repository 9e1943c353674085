using System;
using System.Linq;
using BellaVan.Classes;

namespace BellaVan
{
    public partial class frmProduct
    {
        // کد خاص: نوع‌های ۲ تا ۵ پیش‌شمارهٔ سه‌رقمی 994 + شناسهٔ نوع (996 تا 999) دارند و کدشان
        // هفت‌رقمی است: پیش‌شماره × 10000 + شماره (1 تا 9999)؛ همان بازهٔ 9960000 تا 9999999 که
        // clsProduct.MaxProductCod از کدهای گروه کنار می‌گذارد.
        private const int SpecialBase = 994;
        private const long SpecialSpan = 10000;

        static int SpecialCodePrefix(byte productTypeId)
        {
            return productTypeId >= 2 && productTypeId <= 5 ? SpecialBase + productTypeId : 0;
        }

        static byte ProductTypeOfPrefix(int prefix)
        {
            int type = prefix - SpecialBase;
            if (type < 2 || type > 5) return 0;
            try { return clsProduct.ProductTypeList().Any(t => t.ProductTypeID == type) ? (byte)type : (byte)0; }
            catch (Exception) { return 0; }
        }

        static bool IsSpecialCode(long code)
        {
            return code >= 1000000 && code <= 9999999 && ProductTypeOfPrefix((int)(code / SpecialSpan)) != 0;
        }

        /// <summary>کد بعدی آزاد یک پیش‌شماره؛ ۰ وقتی همهٔ شماره‌های آن پر است.</summary>
        static long NextSpecialCode(int prefix)
        {
            long first = prefix * SpecialSpan + 1, last = prefix * SpecialSpan + SpecialSpan - 1;
            long max = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                .Where(p => p.ProductCod >= first && p.ProductCod <= last && p.Recycle == (byte)1)
                .Select(p => (long?)p.ProductCod).Max() ?? 0;
            if (max == 0) return first;
            return max < last ? max + 1 : 0;
        }

        byte SelectedProductType()
        {
            byte id;
            return cmbProductType.SelectedValue != null && byte.TryParse(cmbProductType.SelectedValue.ToString(), out id) ? id : (byte)1;
        }

        void SetProductType(byte productTypeId)
        {
            cmbProductType.SelectedValue = productTypeId;
            SyncTypeLegend();
        }

        /// <summary>
        /// نوع دارای پیش‌شماره، کد خاص بعدی را به کالای تازه می‌دهد؛ برگشت به نوع بی‌پیش‌شماره
        /// (وقتی کد خاص بود) کد گروه را برمی‌گرداند. fromUser: انتخاب نوع از راهنمای نوع‌ها.
        /// </summary>
        void ApplySpecialCode(bool fromUser)
        {
            if (IsEditingProduct) return;
            int prefix = SpecialCodePrefix(SelectedProductType());
            long current;
            long.TryParse((txtProductCod.Text ?? "").Trim(), out current);
            if (prefix > 0)
            {
                long next = NextSpecialCode(prefix);
                if (next > 0) txtProductCod.Text = next.ToString();
                else if (fromUser) System.Media.SystemSounds.Beep.Play();
            }
            else if (IsSpecialCode(current))
                txtProductCod.Text = clsProduct.MaxProductCod(optMainGroup.Checked ? 0 : lngParentId).ToString();
        }
    }
}
