using System;
using System.Collections.Generic;

namespace BellaVan.Classes.Scale
{
    /// <summary>
    /// تنظیم یک بکند ترازو برای اپراتور.
    /// </summary>
    internal sealed class ScaleLink
    {
        public int Id;
        public string Title = "";
        public string Brand = "sadr";
        public string Server = "";
        public string Database = "";
        public bool WindowsAuth = true;
        public string User = "";
        public string Password = "";
        public long CustomerId;
        public int RepositoryId;
        public byte ProductMatch;
        public bool Enabled = true;
        public string ScaleIds = "";
        public int PriceFactor = 1;       // 10 = قیمت ترازو ×۱۰ در نرم‌افزار — -10 = ÷۱۰
        public byte Settle;
        public bool ImportReturns = true;
        public bool PushPrices;
        public bool ImportProducts;       // کالاهای جدید ترازو را در محصول بساز
        public DateTime StartFrom = DateTime.Now;
        public short UserId;
        public bool LastOk = true;
        public string LastMessage = "";
        public DateTime? LastRunAt;

        /// <summary>
        /// مبلغ ترازو را به واحد نرم‌افزار تبدیل می‌کند.
        /// </summary>
        public decimal ToApp(decimal scaleAmount)
        {
            // Only 10 and -10 change amounts. Any other PriceFactor, including the default 1,
            // passes the amount through. Example with 10: 12,500 on the scale is 125,000 in the
            // app.
            if (PriceFactor == 10) return scaleAmount * 10;
            if (PriceFactor == -10) return scaleAmount / 10;
            return scaleAmount;
        }

        /// <summary>
        /// مبلغ نرم‌افزار را به واحد ترازو تبدیل می‌کند.
        /// </summary>
        public decimal ToScale(decimal appAmount)
        {
            // Reverses ToApp. With 10, 125,000 in the app sends 12,500 to the scale.
            if (PriceFactor == 10) return appAmount / 10;
            if (PriceFactor == -10) return appAmount * 10;
            return appAmount;
        }

        public HashSet<int> ScaleFilter()
        {
            HashSet<int> set = new HashSet<int>();
            // IDs may be separated by Latin or Arabic commas, spaces or semicolons. Non-numeric,
            // zero and negative entries are dropped, so "3، 7;x" gives {3, 7}.
            foreach (string part in (ScaleIds ?? "").Split(new char[] { ',', '،', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int n;
                if (int.TryParse(clsSms.Latin(part).Trim(), out n) && n > 0) set.Add(n);
            }
            return set;
        }

        public ScaleLink Clone()
        {
            // A shallow copy is enough, because every field is a value type or a string.
            return (ScaleLink)MemberwiseClone();
        }

        public const byte MatchPlu = 0;
        public const byte MatchBarcode = 1;
        public const byte MatchItemCode = 2;

        public const byte SettleByScale = 0;   // تسویه مطابق ترازو
        public const byte SettleCash = 1;      // نقداً = پرداخت کامل هر فاکتور ترازو
        public const byte SettleCredit = 2;    // همیشه نسیه
    }
}
