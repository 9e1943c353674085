using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaVan.Classes.Scale
{
    // یک برند ترازو و سازندهٔ درایور آن
    internal sealed class ScaleBrand
    {
        public string Key;
        public string Title;
        public string Note;
        public bool Ready; // آیا درایور این برند آماده است
        /// <summary>
        /// Null for brands with Ready false, such as Mahak, so callers must check Ready before
        /// calling it.
        /// </summary>
        public Func<IScaleSource> Create; // سازنده درایور همان برند
        public override string ToString()
        {
            if (!Ready)
            {
                return Title + "  (به\u200Cزودی)";
            }
            return Title;
        }
    }
    internal static class ScaleBrands
    {
        public const string Sadr = "sadr";
        public const string Mahak = "mahak";

        public static readonly ScaleBrand[] All = new[]
        {
            new ScaleBrand
            {
                Key = Sadr, Title = "صدر (Sadr Scales 5.9)", Ready = true,
                Create = () => new clsSadrScales(),
                Note = "نرم\u200Cافزار Sadr Scales فروش ترازوها را در SQL Server ذخیره می\u200Cکند؛ برنامه آن را خودکار پیدا می\u200Cکند."
            },
            new ScaleBrand
            {
                Key = Mahak, Title = "محک", Ready = false,
                Note = "اتصال ترازوی محک هنوز آماده نیست؛ مستندات بانک اطلاعاتی یا سرویس فروش نرم\u200Cافزار ترازوی محک برای ساخت آن لازم است."
            }
        };

        // یافتن برند با کلید آن
        public static ScaleBrand Find(string key)
        {
            // Matching ignores case. Returns null for an unknown or null key.
            return All.FirstOrDefault(b => string.Equals(b.Key, key, StringComparison.OrdinalIgnoreCase));
        }
    }

    // نتیجه کشف بانک اطلاعاتی ترازو
    internal sealed class ScaleProbe
    {
        public bool Ok;
        public string Message = "";
        public string Version = "";
        public List<ScaleDevice> Devices = new List<ScaleDevice>();
    }
    // یک ترازو از روی بانک اطلاعاتی ترازو
    internal sealed class ScaleDevice
    {
        public int Id;
        public string Model = "";
        public string Name = "";
        public string Ip = "";
        public string Status = "";
        public bool Active = true;
    }

    // یک کالای ترازو
    internal sealed class ScaleItem
    {
        public int Plu; // PLU ترازو
        public bool Weighted; // کالای توزینی
        public string Name = "";
        public string ItemCode = ""; // کد کالای فروشگاهی
        public string Barcode = ""; // بارکد کالا
        public string Group = ""; // گروه کالا
        public decimal Price;
    }

    // یک ردیف فروش ثبت شده در بانک ترازو
    internal sealed class ScaleLine
    {
        public int Plu;
        public decimal Quantity;
        public bool Weighted;
        public decimal UnitPrice;
        public decimal Gross; // قبل از تخفیف و مالیات
        public decimal Discount;
        public decimal Tax;
        public string ItemCode = "";
        public string Barcode = "";
        public string Name = "";
    }

    // یک سند فروش یا مرجوعی ترازو
    internal sealed class ScaleDoc
    {
        public const char KindSale = 'S';
        public const char KindReturn = 'R';

        public char Kind = KindSale;
        public long Sequence;
        public int ScaleId; // شماره ترازو
        public string Source = "";
        public string SourceId = "";
        public long ReceiptNo;
        public DateTime Date;
        public string Seller = ""; // فروشنده
        public byte PaymentMethod;
        public decimal? CardAmount;
        public decimal Final;
        public List<ScaleLine> Lines = new List<ScaleLine>();
        public long OriginalTotalId;
        public long OriginalReceiptNo;

        /// <summary>
        /// Becomes the unique SourceKey in TblScaleImport, which is varchar(100). For example,
        /// Source "x", Kind 'S' and SourceId "1042" give "x:S:1042". clsScaleStore.Cursor takes
        /// back whatever follows the last ':', so SourceId must not contain ':'.
        /// </summary>
        public string Key { get { return Source + ":" + Kind + ":" + SourceId; } }
    }
}
