using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaVan.Classes
{
    /// <summary>یک حساب هزینه در فهرست هزینه‌ها: جمع، سهم از کل، تعداد ثبت و آخرین تاریخ</summary>
    public class ExpenseItem
    {
        public long AccountID { get; set; }
        public long Code { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }
        /// <summary>درصد از جمع کل</summary>
        public decimal Share { get; set; }
        public int Count { get; set; }
        public DateTime LastDate { get; set; }
    }

    /// <summary>یک خانه از نمودار هزینه (یک روز یا یک ماه شمسی)</summary>
    public class ExpenseBucket
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Label { get; set; }
        public string Title { get; set; }
        public decimal Amount { get; set; }
    }

    /// <summary>هزینه‌ی یک حساب در یک روز</summary>
    public class ExpenseDay
    {
        public DateTime Date { get; set; }
        public long AccountID { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }
        public int Count { get; set; }
    }

    /// <summary>نتیجه‌ی فهرست هزینه‌ها در یک بازه</summary>
    public class ExpenseListResult
    {
        public ExpenseListResult()
        {
            Items = new List<ExpenseItem>();
            Buckets = new List<ExpenseBucket>();
        }

        public DateTime From { get; set; }
        public DateTime To { get; set; }
        /// <summary>خانه‌های نمودار روزانه‌اند (بازه کوتاه) یا ماهانه</summary>
        public bool Daily { get; set; }
        public List<ExpenseItem> Items { get; private set; }
        public List<ExpenseBucket> Buckets { get; private set; }
        public decimal Total { get { return Items.Sum(i => i.Amount); } }
        /// <summary>تعداد ثبت‌ها در همه‌ی حساب‌ها</summary>
        public int Entries { get { return Items.Sum(i => i.Count); } }
    }
}
