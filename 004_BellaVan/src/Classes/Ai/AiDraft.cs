/*
 * Holds a draft of an invoice, receipt, payment or definition assembled from a conversation: rows
 * with their candidate products, a candidate party, payments by cash, card, bank deposits and
 * checks. Totals come from chained computed properties: each row's Total gives RowDiscount and
 * Net, their sum gives RowsNet, then InvoiceDiscount and Goods. Amount picks Goods for invoices
 * and otherwise the sum of payments. Problems() turns whatever is still missing into Persian
 * questions for the user, and Ready is true only when that list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace BellaVan.Classes.Ai {
    /// <summary>
    /// کاندیدای شخص یا کالا.
    /// </summary>
    internal sealed class AiChoice {
        public long Id;
        public string Title = "";
        public string Detail = "";
        /// <summary>
        /// The dash separator and Detail are appended only when Detail is non-empty, and the joined
        /// text is then passed through clsDigits.Convert.
        /// </summary>
        public override string ToString() => clsDigits.Convert(Title + (Detail.Length > 0 ? "  —  " + Detail : ""));
    }

    /// <summary>یک ردیف پیش‌نویس — مبلغ گفته‌شدهٔ تعداد·قیمت یا جمع.</summary>
    internal sealed class AiDraftRow {
        public string Spoken = "";
        public long ProductId;
        public string ProductName = "";
        public List<AiChoice> Choices = new List<AiChoice>();
        /// <summary>
        /// Defaults to 1, so a row with no spoken count still has Total equal to UnitPrice.
        /// </summary>
        public decimal Quantity = 1;
        public decimal SaidPrice;
        /// <summary>
        /// "unclear" with a SaidPrice above zero and Quantity above 1 makes Problems() ask whether
        /// the price is per item or for the whole row.
        /// </summary>
        public string PriceKind = ""; // "unit" | "total" | "unclear"
        public decimal UnitPrice;
        public byte ProductType;
        public List<string> Serials = new List<string>();
        public string RowDescription = "";
        public bool DefaultPrice;
        /// <summary>تعریف همین کالا وقتی پیدا نشده است.</summary>
        public AiDefinition Define;
        /// <summary>property سفارشی کالا.</summary>
        public System.Collections.Generic.Dictionary<int, string> Custom;
        /// <summary>انبار ردیف.</summary>
        public int RepositoryId;
        public decimal DiscountPercent;
        public decimal DiscountAmount;
        public decimal TaxPercent;
        public decimal TaxCityPercent;

        /// <summary>
        /// Rounded to two decimals with midpoints away from zero; for example, Quantity 3 at
        /// UnitPrice 1.005 gives 3.015, which becomes 3.02.
        /// </summary>
        public decimal Total => Math.Round(Quantity * UnitPrice, 2, MidpointRounding.AwayFromZero);
        /// <summary>
        /// A positive percent takes precedence and the fixed DiscountAmount is ignored; for
        /// example, Total 200 at 10 percent gives 20.
        /// </summary>
        public decimal RowDiscount => DiscountPercent > 0
            ? Math.Round(Total * DiscountPercent / 100, 2, MidpointRounding.AwayFromZero) : DiscountAmount;
        public decimal Net {
            get {
                // Both tax rates are added together and applied after the discount; for example,
                // Total 200 less discount 20 gives 180, and 9 percent tax on that gives 196.2.
                var afterDisc = Total - RowDiscount;
                return Math.Round(afterDisc + afterDisc * (TaxPercent + TaxCityPercent) / 100, 2, MidpointRounding.AwayFromZero);
            }
        }
    }

    /// <summary>پیش‌نویس یک فاکتور یا سند مالی که از گفتگو ساخته می‌شود.</summary>
    internal sealed class AiDraft {
        public long Id;
        public string Action = "sale_invoice";
        public string Heard = "";
        public string PartySpoken = "";
        public long PartyId;        // صفر وقتی طرف‌حساب معلوم نیست
        public string PartyName = "";
        public List<AiChoice> PartyChoices = new List<AiChoice>();
        public AiDefinition PartyDefine;
        public List<AiDraftRow> Rows = new List<AiDraftRow>();
        /// <summary>
        /// Fields marked JsonIgnore are left out when Newtonsoft serializes the draft, so they are
        /// not restored from JSON.
        /// </summary>
        [JsonIgnore] public Dictionary<string, int> OwnSerials;
        [JsonIgnore] public bool Mobile;
        [JsonIgnore] public Dictionary<int, string> InvoiceCustom;
        [JsonIgnore] public long ReplacesInvoiceId;
        [JsonIgnore] public long SourceInvoiceId;
        public decimal Cash;       // نقدی
        public decimal Card;       // کارت
        public decimal Bank;       // واریز
        public string BankName = ""; // نام بانک واریز
        public List<AiDeposit> MoreBanks = new List<AiDeposit>();
        public string Settle = "";
        public List<AiCheck> Checks = new List<AiCheck>();
        public string Description = "";
        public System.DateTime Date = System.DateTime.Today;
        public decimal DiscountPercent;
        public decimal DiscountAmountInput;
        public decimal Transfer;
        public int CurrencyId;
        public decimal CurrencyRate;
        public byte BotChannel;
        public long BotChat;
        public long BotMessage;    // پیام تأیید
        [JsonIgnore] public short UserID;
        [JsonIgnore] public string UserName = "";
        [JsonIgnore] public System.DateTime Created;
        public const byte StatePending = 1;
        public const byte StatePosted = 2;
        public const byte StateDeleted = 3;
        public const byte StatePosting = 4;
        /// <summary>
        /// A new draft starts as StatePending; like the other ignored fields, State is not carried
        /// through JSON.
        /// </summary>
        [JsonIgnore] public byte State = StatePending;
        /// <summary>متن آخرین شکست ثبت.</summary>
        [JsonIgnore] public string LastFailure = "";
        public const string FailurePrefix = "ثبت ناموفق: ";
        /// <summary>
        /// Builds a throwaway AiCommand carrying the same Action so that AiCommand decides which
        /// actions count as invoices.
        /// </summary>
        public bool IsInvoice => new AiCommand { Action = Action }.IsInvoice;
        public bool IsDefine => Action == "define_person" || Action == "define_product";
        public bool IsMoney => Action == "receipt" || Action == "payment";
        /// <summary>جمع خالص ردیف‌ها.</summary>
        public decimal RowsNet => Rows.Sum(r => r.Net);
        /// <summary>تخفیف فاکتور — درصدی روی جمع خالص ردیف‌ها یا مبلغ ثابت.</summary>
        public decimal InvoiceDiscount => DiscountPercent > 0
            ? Math.Round(RowsNet * DiscountPercent / 100, 2, MidpointRounding.AwayFromZero) : DiscountAmountInput;
        /// <summary>جمع خالص فاکتور پس از تخفیف، با هزینهٔ حمل.</summary>
        public decimal Goods => RowsNet - InvoiceDiscount + Transfer;
        /// <summary>مبلغ سند — فاکتور جمع خالص، رسید و پرداخت مبلغ پرداختی.</summary>
        public decimal Amount {
            get {
                // For receipts, payments and every other non-invoice action, the amount is Cash +
                // Card + Bank + every extra deposit + every check; for example, 100 cash, 50 bank
                // and a 30 check give 180.
                if (IsInvoice) return Goods;
                var banks = Bank;
                foreach (var m in MoreBanks) banks += m.Amount;
                foreach (var c in Checks) banks += c.Amount;
                return Cash + Card + banks;
            }
        }
        /// <summary>افزودن واریز بانکی — مبالغ هم‌بانک جمع می‌شوند و
        /// بانک تازه ردیف جدا می‌گیرد.</summary>
        public void AddDeposit(decimal amount, string bankName) {
            // Zero or negative amounts are ignored without any change.
            if (amount <= 0) return;
            bankName = (bankName ?? "").Trim();
            // The first positive deposit always fills the primary Bank fields, whatever its name.
            if (Bank <= 0) { Bank = amount; BankName = bankName; return; }
            // Names are compared after clsAiMatch.Latin and trimming. The primary bank is checked
            // first, so with Bank 100 named X, adding 50 for X makes it 150, and adding 30 for Y
            // creates a new MoreBanks row.
            var key = clsAiMatch.Latin(bankName).Trim();
            var hit = MoreBanks.FirstOrDefault(m => clsAiMatch.Latin(m.BankName).Trim() == key);
            if (clsAiMatch.Latin(BankName).Trim() == key) Bank += amount;
            else if (hit != null) hit.Amount += amount;
            else MoreBanks.Add(new AiDeposit { Amount = amount, BankName = bankName });
        }
        /// <summary>همهٔ واریزهای بانکی با مبلغ مثبت.</summary>
        public List<AiDeposit> Deposits() {
            var a = new List<AiDeposit>();
            // The primary deposit is included only when positive; extra deposits are filtered the
            // same way.
            if (Bank > 0) a.Add(new AiDeposit { Amount = Bank, BankName = BankName });
            a.AddRange(MoreBanks.Where(m => m.Amount > 0));
            return a;
        }
        /// <summary>
        /// With Settle "cash", cash is taken to cover whatever card leaves unpaid, floored at zero;
        /// for example, Goods 500 and Card 200 give 300.
        /// </summary>
        public decimal PaidCash => Settle == "cash"
            ? Math.Max(0, Goods - Card)
            : Cash;
        /// <summary>
        /// Mirrors PaidCash: with Settle "card", card covers Goods minus Cash, floored at zero.
        /// </summary>
        public decimal PaidCard => Settle == "card"
            ? Math.Max(0, Goods - Cash)
            : Card;
        /// <summary>چه گم شده به فارسی ساده.</summary>
        public List<string> Problems() {
            var list = new List<string>();
            // Definition actions return early, so the party, row and payment checks below never
            // run for them.
            if (IsDefine) {
                AiDraftRow cur;
                // A pending definition step is reported as its question; only when none is pending
                // does a missing party or product id count as a failed definition.
                var d = clsAiDefine.Active(this, out cur);
                if (d != null) list.Add(d.Question());
                else if (Action == "define_person" ? PartyId <= 0 : Rows.Count == 0 || Rows[0].ProductId <= 0)
                    list.Add("تعریف انجام نشد");
                return list;
            }
            // Messages are tried in a fixed order: an active definition question, then several
            // candidates, then one suggested candidate, then a spoken name not found, and last no
            // party at all.
            if (PartyId <= 0) {
                list.Add(PartyDefine != null && PartyDefine.Active
                    ? PartyDefine.Question()
                    : PartyChoices.Count > 1
                    ? "کدام «" + PartySpoken + "»؟ طرف حساب را انتخاب کنید (یا بگویید «تعریف کن» تا شخص تازه تعریف شود)"
                    : PartyChoices.Count == 1
                        ? "شخص «" + PartySpoken + "» دقیق پیدا نشد؛ «" + PartyChoices[0].Title + "» را می‌خواهید (بله) یا «تعریف کن» تا شخص تازه تعریف شود؟"
                    : PartySpoken.Length > 0 ? "شخص «" + PartySpoken + "» پیدا نشد" : "طرف حساب گفته نشده است");
            }
            if (IsInvoice) {
                if (Rows.Count == 0) list.Add("کالایی گفته نشده است");
                foreach (var r in Rows) {
                    // For each row only the first matching product or price message is added,
                    // while the quantity check below runs on its own.
                    if (r.ProductId <= 0)
                        list.Add(r.Define != null && r.Define.Active
                            ? r.Define.Question()
                            : r.Choices.Count > 1
                            ? "کدام «" + r.Spoken + "»؟ کالا را انتخاب کنید (یا بگویید «تعریف کن» تا کالای تازه تعریف شود)"
                            : r.Choices.Count == 1
                                ? "کالای «" + r.Spoken + "» دقیق پیدا نشد؛ «" + r.Choices[0].Title + "» را می‌خواهید (بله) یا «تعریف کن» تا کالای تازه تعریف شود؟"
                            : "کالای «" + r.Spoken + "» پیدا نشد");
                    else if (r.PriceKind == "unclear" && r.SaidPrice > 0 && r.Quantity > 1)
                        list.Add("مبلغ «" + r.ProductName + "» برای هر عدد است یا جمع ردیف؟");
                    else if (r.UnitPrice <= 0)
                        list.Add("فی «" + r.ProductName + "» معلوم نیست");
                    // A row can therefore produce both a price message and a quantity message.
                    if (r.Quantity <= 0) list.Add("تعداد «" + r.ProductName + "» معلوم نیست");
                }
            } else if (IsMoney) {
                // Checks are not summed here; any check at all, even one with zero amount,
                // satisfies this test, and zero-amount checks are reported separately below.
                var banks = Bank + MoreBanks.Sum(m => m.Amount);
                if (Cash + Card + banks <= 0 && Checks.Count == 0) list.Add("مبلغ گفته نشده است");
            }
            // Checks are accepted for receipts, and for payments only when Mobile is set.
            if (Checks.Count > 0 && Action != "receipt")
                if (!Mobile || Action != "payment")
                    list.Add("پرداخت با چک از دستیار ممکن نیست؛ چک را در فرم پرداخت ثبت کنید");
            // Adds one message for each check with no positive amount, naming its number when one
            // was given.
            foreach (var c in Checks.Where(c => c.Amount <= 0))
                list.Add("مبلغ چک" + (c.Number.Length > 0 ? " شماره " + c.Number : "") + " معلوم نیست");
            // هر واریز بانکی نام بانک می‌خواهد، مگر تنها یک واریز و تنها یک حساب بانکی باشد.
            if (IsMoney && Deposits().Any(x => x.BankName.Trim().Length == 0))
                if (Deposits().Count != 1 || !clsAiPosting.SingleOwnBank())
                    list.Add("به کدام بانک واریز شد؟ نام بانک یا شماره حساب را بگویید");
            return list;
        }
        /// <summary>پیش‌نویس آماده تأیید.</summary>
        public bool Ready => Problems().Count == 0;
    }
}
