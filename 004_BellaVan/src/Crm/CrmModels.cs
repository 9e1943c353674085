namespace BellaVan.Crm
{
    // شبکه اجتماعی ـ اینستاگرام، تلگرام، لینکدین و ...
    public class SocialNetwork
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string UrlPrefix { get; set; }   // آدرس پایه، مثلاً https://instagram.com/
        public bool IsActive { get; set; }
        public int SortOrder { get; set; }
        /// <summary>
        /// Lists and combo boxes that call ToString show the title. A null Title yields null.
        /// </summary>
        public override string ToString() { return Title; }
    }

    // حساب یک مشتری در یک شبکه اجتماعی (نام کاربری یا لینک کامل)
    public class CustomerSocial
    {
        public long Id { get; set; }
        public long CustomerId { get; set; }
        public int NetworkId { get; set; }
        public string NetworkTitle { get; set; }
        public string UrlPrefix { get; set; }
        public string Account { get; set; }     // نام کاربری یا نشانی کامل
        public string Note { get; set; }

        // آدرس آماده باز شدن در مرورگر
        public string Link { get { return CrmDb.BuildLink(UrlPrefix, Account); } }
    }

    // اطلاعات تکمیلی بازاریابی هر مشتری ـ دسته‌بندی، منبع جذب و روش ارتباطی
    public class CrmProfile
    {
        public long CustomerId { get; set; }
        public string Category { get; set; }    // عمده‌فروش، خرده‌فروش و ...
        public string Source { get; set; }      // منبع جذب
        public string PreferredContact { get; set; }
        public string Notes { get; set; }

        /// <summary>
        /// True only when all four text fields are null, empty or whitespace. CustomerId is not
        /// considered.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return string.IsNullOrWhiteSpace(Category) && string.IsNullOrWhiteSpace(Source)
                    && string.IsNullOrWhiteSpace(PreferredContact) && string.IsNullOrWhiteSpace(Notes);
            }
        }
    }

    // یک تماس ثبت‌شده با مشتری
    public class CrmContact
    {
        public long Id { get; set; }
        public long CustomerId { get; set; }
        public string CustomerName { get; set; }
        /// <summary>
        /// Date is required here, while the next follow-up date, NextDate, is nullable.
        /// </summary>
        public System.DateTime Date { get; set; }
        public string ContactType { get; set; }   // تماس، پیام، جلسه و ...
        public string Subject { get; set; }
        public string Result { get; set; }
        public System.DateTime? NextDate { get; set; }
        public bool IsDone { get; set; }
        public string UserName { get; set; }
    }
}
