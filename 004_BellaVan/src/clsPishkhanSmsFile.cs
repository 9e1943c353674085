/*
 * Plain holder of five string fields and a StoreID that stays null unless set. Every other value,
 * including DateOfDelivery, is kept as text.
 */
using System;

namespace BellaVan
{
    /// <summary>
    /// مدل داده‌ای لیست پیامک پیشخوان
    /// </summary>
    internal class clsPishkhanSmsFile
    {
        public string BoxCod { get; set; }
        public string NationalCod { get; set; }
        public string CustomerName { get; set; }
        public string DateOfDelivery { get; set; }
        public string Mob { get; set; }
        public Nullable<int> StoreID { get; set; }
    }
}
