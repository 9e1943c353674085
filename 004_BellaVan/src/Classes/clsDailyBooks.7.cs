/*
 * Declares the fixed list of daily-book definitions and the nested data shapes the book
 * calculations work on. Ledger lines are Posting objects grouped under a Doc, whose Lines list
 * starts empty, and a Period collects Docs together with an id-to-name map. MoneySplit and
 * CashItem each point back to a Doc and read their figures from it. DetailSource bundles a Period
 * with per-invoice item details, a list of side invoices and check texts keyed by id.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using BellaVan.Forms;

namespace BellaVan.Classes
{
    internal partial class clsDailyBooks
    {
        /// <summary>
        /// Def builds each entry, with ids 1 to 21 in ascending order and a title and description
        /// for each. Book 19 is the only one passed empty: false; every other book passes true.
        /// </summary>
        public static readonly DailyBookDef[] Books = new[]
        {
            Def(1, "دفتر روزنامه",
                "همه ثبت‌های روزانه به ترتیب تاریخ: فروش، خرید، دریافت، پرداخت، چک، هزینه و سندهای دستی",
                empty: true),
            Def(2, "دفتر کل فروش",
                "فاکتورهای فروش با مبلغ کالا، تخفیف، مالیات و مبلغ نهایی",
                empty: true),
            Def(3, "دفتر کل خرید",
                "فاکتورهای خرید با مبلغ کالا، تخفیف، مالیات و مبلغ نهایی",
                empty: true),
            Def(4, "دفتر مرجوعی",
                "برگشت از فروش و برگشت از خرید",
                empty: true),
            Def(5, "دفتر کل دریافتی",
                "همه دریافت‌ها از اشخاص به تفکیک نقد، بانک، چک و تخفیف",
                empty: true),
            Def(6, "دفتر کل پرداختی",
                "همه پرداخت‌ها و هزینه‌ها به تفکیک نقد، بانک، چک و تخفیف",
                empty: true),
            Def(7, "دریافتی صندوق",
                "هر پولی که وارد صندوق شده است",
                empty: true),
            Def(8, "پرداختی صندوق",
                "هر پولی که از صندوق خارج شده است",
                empty: true),
            Def(9, "دفتر صندوق",
                "ورود و خروج صندوق با مانده بعد از هر ثبت",
                empty: true),
            Def(10, "تخفیفات دریافتی",
                "تخفیف‌هایی که هنگام دریافت وجه از اشخاص داده شده",
                empty: true),
            Def(11, "تخفیفات پرداختی",
                "تخفیف‌هایی که هنگام پرداخت وجه به اشخاص گرفته شده",
                empty: true),
            Def(12, "تخفیفات",
                "همه تخفیف‌ها: فاکتور فروش، فاکتور خرید، دریافت و پرداخت",
                empty: true),
            Def(13, "خرید و فروش خالص",
                "فروش و خرید هر روز بعد از کم کردن برگشتی‌ها",
                empty: true),
            Def(14, "کنترل ورود و خروج",
                "ورودی و خروجی هر کالا از انبار در بازه",
                empty: true),
            Def(15, "کنترل خرید و فروش",
                "تعداد و مبلغ خرید و فروش هر کالا کنار هم",
                empty: true),
            Def(16, "دفتر اسناد",
                "همه گردش چک‌ها: دریافت، واگذاری، وصول، برگشت و پرداخت",
                empty: true),
            Def(17, "دفتر اسناد برگشتی",
                "چک‌هایی که برگشت خورده‌اند",
                empty: true),
            Def(18, "دفتر اسناد وصولی",
                "چک‌هایی که وصول یا پاس شده‌اند",
                empty: true),
            Def(19, "دفتر حسابداری",
                "روزنامه، کل، معین و تفضیلی حسابداری",
                empty: false),
            Def(20, "دفتر روزنامه با جزئیات",
                "دفتر دوبل: سطرهای بدهکار و بستانکار هر سند، با ریز کالاهای هر فاکتور",
                empty: true),
            Def(21, "دفتر روزنامه یک‌طرفه",
                "هر ثبت یک سطر بدهکار یا بستانکار با ریز کالا؛ طرف دوبل خودکار سند نمی‌آید",
                empty: true),
        };

        /// <summary>
        /// Fixed RGB colours, created once when the class is first initialised.
        /// </summary>
        private static readonly Color Blue = Color.FromArgb(37, 99, 235);
        private static readonly Color Orange = Color.FromArgb(194, 65, 12);
        private static readonly Color Green = Color.FromArgb(21, 128, 61);
        private static readonly Color Teal = Color.FromArgb(13, 148, 136);
        private static readonly Color Slate = Color.FromArgb(71, 85, 105);
        private static readonly Color Red = Color.FromArgb(185, 28, 28);

        // ═══════════════════════════════════════════════════════════════════
        // جمع‌زدن تعداد و مبلغ هر ردیف
        // ═══════════════════════════════════════════════════════════════════

        internal sealed class OpTotal
        {
            /// <summary>
            /// Running total for one row: Amount sums money and Count counts the entries added.
            /// Both start at zero.
            /// </summary>
            public decimal Amount;
            public int Count;
        }

        // ═══════════════════════════════════════════════════════════════════
        // محاسبه
        // ═══════════════════════════════════════════════════════════════════

        private class Posting
        {
            /// <summary>
            /// One debit or credit line of a document. Automatic is a byte here but a bool in Doc,
            /// so copying between the two needs a conversion.
            /// </summary>
            public long AccountID;
            public long DetailID;
            public int RowIndex;
            public long DocumentNumber;
            public DateTime Date;
            public string DocumentDescription;
            public byte DocumentType;
            public byte Automatic;
            public long? DraftID;
            public long BillNumber;
            public long PartyID;
            public decimal Debit;
            public decimal Credit;
            public long DebitID;
            public long CreditID;
            public int PayType;
            public string RowDescription;
        }

        private class Doc
        {
            /// <summary>
            /// Header of one document with its own Debit and Credit totals. Nothing in this class
            /// keeps those totals equal to the sums over Lines.
            /// </summary>
            public long AccountID;
            public long Number;
            public DateTime Date;
            public string Description;
            public byte Type;
            public bool Automatic;
            public long? DraftID;
            public long BillNumber;
            public long PartyID;
            public DailyOp Op;
            public decimal Debit;
            public decimal Credit;
            public List<Posting> Lines = new List<Posting>();
        }

        private class Period
        {
            /// <summary>
            /// Docs and Names both start empty. Names maps an id to the display name that Name
            /// looks up.
            /// </summary>
            public List<Doc> Docs = new List<Doc>();
            public Dictionary<long, string> Names = new Dictionary<long, string>();

            public string Name(long id)
            {
                // Returns an empty string for an id of 0 or below, for an id missing from Names,
                // or for a stored null. Any other name is trimmed, so id 7 mapped to " Main Cash "
                // gives "Main Cash".
                return (id > 0 && Names.TryGetValue(id, out var n) ? (n ?? "") : "").Trim();
            }
        }

        private class MoneySplit
        {
            /// <summary>
            /// Total always adds all five buckets: Cash 100, Bank 50 and Discount 10 give 160.
            /// </summary>
            public Doc Doc;
            public decimal Cash;
            public decimal Bank;
            public decimal Check;
            public decimal Discount;
            public decimal Other;
            public decimal Total => Cash + Bank + Check + Discount + Other;
        }

        private class CashItem
        {
            public Doc Doc;
            public Posting Line;
            public bool Receipt;
            /// <summary>
            /// A receipt reads the line's Debit and a payment reads its Credit. A line with Debit 0
            /// and Credit 300 yields 300 only when Receipt is false. Line must be set before Amount
            /// is read.
            /// </summary>
            public decimal Amount => Receipt ? Line.Debit : Line.Credit;
            public long CashID;
            public long CounterID;
        }

        // ═══════════════════════════════════════════════════════════════════
        // ریز فاکتورها
        // ═══════════════════════════════════════════════════════════════════

        private class DetailLine
        {
            /// <summary>
            /// One product row of an invoice, tied to its invoice by InvoiceID and InvoiceType.
            /// </summary>
            public long ProductID;
            public string ProductName;
            public long InvoiceID;
            public byte InvoiceType;
            public decimal Quantity;
            public decimal Amount;
        }

        private class ItemLine
        {
            /// <summary>
            /// Quantity, UnitPrice and Amount are stored separately, and nothing here derives
            /// Amount from the other two.
            /// </summary>
            public string Name;
            public decimal Quantity;
            public decimal UnitPrice;
            public decimal Amount;
        }

        private class InvoiceDetail
        {
            /// <summary>
            /// Invoice-level Discount and Transfer are kept apart from the item rows, and Items
            /// starts empty.
            /// </summary>
            public decimal Discount;
            public decimal Transfer;
            public List<ItemLine> Items = new List<ItemLine>();
        }

        private class SideInvoice
        {
            /// <summary>
            /// Header fields of one invoice: ids, customer, type, date and description, with no
            /// item rows.
            /// </summary>
            public long InvoiceID;
            public long DocumentNumber;
            public long CustomerID;
            public byte InvoiceType;
            public DateTime InvoiceDate;
            public string Description;
        }

        private class DetailSource
        {
            /// <summary>
            /// Invoices and Checks start as empty maps keyed by id. Side stays null until it is
            /// assigned, so it must be set before anything reads it.
            /// </summary>
            public Period Period;
            public Dictionary<long, InvoiceDetail> Invoices = new Dictionary<long, InvoiceDetail>();
            public List<SideInvoice> Side;
            public Dictionary<long, string> Checks = new Dictionary<long, string>();
        }

        /// <summary>
        /// Both arrays are static readonly, which fixes the references but still lets their
        /// elements be changed.
        /// </summary>
        private static readonly int[] BouncedReferences = { 5, 6, 15, 10 };
        private static readonly int[] CollectedReferences = { 4, 9 };
    }
}
