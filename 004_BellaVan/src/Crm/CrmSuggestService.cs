using System;
using System.Collections.Generic;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace BellaVan.Crm
{
    public class SalesSuggestion
    {
        /// <summary>
        /// KindTitle is computed from Kind on each read, so changing Kind needs no separate title
        /// update.
        /// </summary>
        public SuggestKind Kind { get; set; }
        /// <summary>Nhãn hiển thị của gợi ý loại này.</summary>
        public string KindTitle { get { return CrmSuggest.Title(Kind); } }
        public long ProductId { get; set; }
        public string ProductName { get; set; }
        public string Unit { get; set; }
        /// <summary>"Vì sao" — đi kèm combo/nhóm/lý do gợi ý.</summary>
        public string Reason { get; set; }
        /// <summary>Gợi ý cách tiếp cận (cheap sample, match alternative, VIP...).</summary>
        public string Approach { get; set; }
        public decimal Price { get; set; }
        public int MaxDiscount { get; set; }
        public decimal Quantity { get; set; }
        public decimal Stock { get; set; }
        public double Score { get; set; }
        /// <summary>Mẫu tin nhắn chào bán sẵn.</summary>
        public string Message { get; set; }
        internal string Anchor { get; set; }
        /// <summary>Số ngày kể từ lần cuối bán món này.</summary>
        internal int DaysSince { get; set; }
    }

    /// <summary>
    /// Holds one customer's profile, warnings, offer limits and suggested items.
    /// </summary>
    public class CustomerSuggestions
    {
        public long CustomerId { get; set; }
        public string Name { get; set; }
        public string Mobile { get; set; }
        public string Segment { get; set; }       // VIP / Thường / Nợ cao
        public bool PriceSensitive { get; set; }
        public string Strategy { get; set; }       // Chiến lược chào giá hợp khách
        public string Channel { get; set; }        // Gọi trước / Viết tin
        public string History { get; set; }        // tóm tắt mua hàng
        public System.Nullable<System.DateTime> LastPurchase { get; set; }
        public List<string> Warnings { get; set; }
        public bool NoOffers { get; set; }
        public bool CashOnly { get; set; }
        public System.Nullable<System.DateTime> NextOfferDate { get; set; }
        public List<SalesSuggestion> Items { get; set; }
        /// <summary>Khách được phép nhận tin chào hàng chủ động (khóa chào hàng ⇒
        /// false; có lịch chào hàng kế tiếp ⇒ false; còn lại = còn món).</summary>
        public bool Contactable
        {
            // Any NextOfferDate value blocks contact, even a date already past; only its absence
            // counts. Items must not be null here, or this getter throws.
            get { return !NoOffers && !NextOfferDate.HasValue && Items.Count > 0; }
        }

        /// <summary>
        /// Both lists start empty so callers can add without null checks, and a new record reads as
        /// not contactable until it has items.
        /// </summary>
        public CustomerSuggestions()
        {
            Warnings = new List<string>();
            Items = new List<SalesSuggestion>();
        }
    }
}
