/*
 * Builds the ready-made custom form definitions offered as suggestions. Each private factory
 * creates a new CustomFormDef, adds its fields through F in display order and, where the form ties
 * to an invoice, adds a link or a posting rule. F takes each field's key from the definition being
 * built and returns the field, so a factory can later wire those keys into its posting. C only
 * builds a grid column; the caller places it in a grid's Columns list under a fixed key. All pairs
 * each display title with its factory, so each call yields a fresh definition.
 */
using System.Collections.Generic;
using static BellaVan.CustomForms.FieldType;
using static BellaVan.CustomForms.PostingSide;

namespace BellaVan.CustomForms
{
    // پیشنهادهای آماده فرم‌های سفارشی.
    public static class CustomFormTemplates
    {
        // ---- کمک سازنده‌ها ----
        static CustomField F(CustomFormDef d, string label, FieldType type,
            System.Action<CustomField> setup = null)
        {
            // The key comes from the definition being built, so a field made here belongs to d
            // only.
            var f = new CustomField { Key = d.NewKey(), Label = label, Type = type };
            // For Memo, Attachment, Section and Note, Span is set to 0 and ShowInList always ends
            // up false, because inside this branch the type is always one of those four.
            if (type == Memo || type == Attachment || type == Section || type == Note)
            {
                f.Span = 0;
                f.ShowInList = type != Memo && type != Attachment
                    && type != Section && type != Note;
            }
            // setup runs after the type defaults, so a factory can override them, as the grid
            // field does by setting Span and ShowInList itself.
            setup?.Invoke(f);
            // Fields are appended in call order, so the order of F calls in a factory is the order
            // of the form's fields.
            d.Fields.Add(f);
            return f;
        }
        static CustomColumn C(string key, string label, FieldType type,
            System.Action<CustomColumn> setup = null)
        {
            var c = new CustomColumn { Key = key, Label = label, Type = type };
            // A Formula column starts with a Money result; setup may replace it.
            if (type == Formula) c.Result = FormulaResult.Money;
            setup?.Invoke(c);
            return c;
        }

        // ---- الگوها ----

        // فروش طلا و جواهر: همه محاسبات به فرمول.
        static CustomFormDef GoldSale()
        {
            var d = new CustomFormDef
            {
                Title = "فاکتور فروش طلا",
                Description = "وزن، عیار، اجرت، سود و مالیات هر قطعه؛ با ذخیره، فاکتور فروش، " +
                    "موجودی انبار، مانده مشتری، دریافت و سند حسابداری خودکار ثبت می‌شود",
                Columns = 4, Color = -2525434, Glyph = 0xE7BF
            };
            // Formulas below name fields by their exact labels in brackets, so renaming a label
            // means updating every formula and description text that uses it.
            F(d, "شماره سند", DocNumber, f => f.Unique = true);
            var fDate = F(d, "تاریخ", Date, f => { f.Required = true; f.Default = "{امروز}"; });
            var fParty = F(d, "مشتری", Person, f => { f.Required = true; f.Units = 6; });
            F(d, "نرخ روز طلا", Money, f =>
            {
                f.Required = true;
                f.Default = "{آخرین}";
                f.Min = "1";
                f.Help = "نرخ هر گرم طلای ۱۸ عیار؛ پیش‌فرض نرخ آخرین فاکتور";
            });
            // Worked example for one row: day rate 1,800,000 and purity 21 give a gram rate of
            // 1,800,000*21/18 = 2,100,000. Weight 2 gives gold 4,200,000, wage at 7% 294,000, and
            // profit at 7% of 4,494,000 = 314,580. Tax at 10% of wage plus profit (608,580) is
            // 60,858, the row amount is 4,808,580, and the total with tax is 4,869,438.
            var fGrid = F(d, "اقلام", Grid, f =>
            {
                f.Span = 0; f.Units = 12; f.Lines = 6; f.Required = true; f.ShowInList = false;
                // Column keys are fixed strings because the posting below refers to c1, c3, c10
                // and c11 directly. Changing a key here needs the matching change there.
                f.Columns = new List<CustomColumn>
                {
                    C("c1", "کالا", Product, c => c.Required = true),
                    C("c2", "عیار", Choice, c => { c.Options = new List<string> { "18", "21", "22", "24" }; c.Default = "18"; c.Required = true; }),
                    C("c3", "وزن", Number, c => { c.Decimals = 3; c.Required = true; c.Min = "0"; c.Total = ColumnTotal.Sum; c.Help = "وزن به گرم"; }),
                    C("c4", "نرخ گرم", Formula, c => c.Formula = "گرد([نرخ روز طلا] * [عیار] / 18; 0)"),
                    C("c5", "مبلغ طلا", Formula, c => { c.Formula = "گرد([وزن] * [نرخ گرم]; 0)"; c.Total = ColumnTotal.Sum; }),
                    C("c6", "اجرت درصد", Number, c => { c.Decimals = 1; c.Default = "7"; c.Min = "0"; }),
                    C("c7", "مبلغ اجرت", Formula, c => { c.Formula = "گرد([مبلغ طلا] * [اجرت درصد] / 100; 0)"; c.Total = ColumnTotal.Sum; }),
                    C("c8", "سود درصد", Number, c => { c.Decimals = 1; c.Default = "7"; c.Min = "0"; }),
                    C("c9", "مبلغ سود", Formula, c => { c.Formula = "گرد(([مبلغ طلا] + [مبلغ اجرت]) * [سود درصد] / 100; 0)"; c.Total = ColumnTotal.Sum; }),
                    C("c10", "مالیات", Formula, c => { c.Formula = "گرد(([مبلغ اجرت] + [مبلغ سود]) * 10 / 100; 0)"; c.Total = ColumnTotal.Sum; c.Help = "مالیات و عوارض ارزش افزوده فقط روی اجرت و سود"; }),
                    C("c11", "مبلغ ردیف", Formula, c => { c.Formula = "[مبلغ طلا] + [مبلغ اجرت] + [مبلغ سود]"; c.Total = ColumnTotal.Sum; }),
                    C("c12", "جمع با مالیات", Formula, c => { c.Formula = "[مبلغ ردیف] + [مالیات]"; c.Total = ColumnTotal.Sum; }),
                };
            });
            // A grid column is referenced as grid label, dot, column label.
            F(d, "جمع وزن", Formula, f => { f.Formula = "[اقلام.وزن]"; f.Result = FormulaResult.Number; f.Decimals = 3; });
            F(d, "جمع فاکتور", Formula, f => { f.Formula = "[اقلام.جمع با مالیات]"; f.Result = FormulaResult.Money; });
            var fDisc = F(d, "تخفیف", Money);
            F(d, "قابل پرداخت", Formula, f => { f.Formula = "[جمع فاکتور] - [تخفیف]"; f.Result = FormulaResult.Money; });
            var fCash = F(d, "دریافت نقد", Money);
            var fCard = F(d, "دریافت کارت", Money);
            // Example: a payable of 4,869,438 with 2,000,000 cash and 2,000,000 card leaves
            // 869,438.
            F(d, "مانده", Formula, f =>
            {
                f.Formula = "[قابل پرداخت] - [دریافت نقد] - [دریافت کارت]";
                f.Result = FormulaResult.Money;
                f.Help = "به حساب مشتری بدهکار می‌شود";
            });
            F(d, "توضیحات", Memo, f => f.Lines = 2);

            // The invoice takes its party, date and grid from the keys F returned. It uses c1 as
            // product, c3 (weight) as quantity, c11 as the line amount and c10 as the tax amount,
            // plus the discount, cash and card fields. The extra document debits the account
            // titled sales and credits the account titled service income by the grid's wage
            // column, moving wage out of sales.
            d.Posting = new CustomPosting
            {
                Kind = PostingKind.Invoice,
                InvoiceType = 2,
                PartyField = fParty.Key,
                DateField = fDate.Key,
                Description = "فروش طلا - فرم شماره {شماره} - [توضیحات]",
                GridField = fGrid.Key,
                ProductColumn = "c1",
                QuantityColumn = "c3",
                PriceMode = InvoicePriceMode.LineAmount,
                PriceColumn = "c11",
                TaxMode = InvoiceTaxMode.Amount,
                TaxColumn = "c10",
                RowDescription = "عیار [عیار]، وزن [وزن] گرم، اجرت [اجرت درصد]٪، سود [سود درصد]٪",
                DiscountField = fDisc.Key,
                CheckStock = true,
                CashField = fCash.Key,
                CardField = fCard.Key,
                // انتقال جدا: اجرت ساخت از درآمد فروش طلا به درآمد خدمات منتقل می‌شود
                DocDescription = "انتقال اجرت ساخت فاکتور طلا {شماره} به درآمد خدمات",
                Lines = new List<PostingLine>
                {
                    new PostingLine { Side = Debit, Account = PostingAccount.Fixed,
                        AccountId = 77, AccountTitle = "فروش",
                        Amount = "[اقلام.مبلغ اجرت]", Description = "اجرت ساخت - [مشتری]" },
                    new PostingLine { Side = Credit, Account = PostingAccount.Fixed,
                        AccountId = 78, AccountTitle = "درآمد حاصل از ارائه خدمات",
                        Amount = "[اقلام.مبلغ اجرت]", Description = "اجرت ساخت - [مشتری]" },
                }
            };
            return d;
        }

        static CustomFormDef Delivery()
        {
            var d = new CustomFormDef
            {
                Title = "چک‌لیست تحویل کالا",
                Description = "مشخصات تحویل کالای فاکتور فروش",
                Columns = 3, Color = -15293622, Glyph = 0xE9D5
            };
            // Section fields only open groups, so F has already given them Span 0 and kept them
            // out of the list.
            F(d, "مشخصات تحویل", Section);
            // Values in braces are placeholders filled at entry, here from the host document's
            // title. The field is read-only, so the user cannot change that value.
            F(d, "فاکتور", Text, f => { f.Default = "{سند.عنوان}"; f.ReadOnly = true; f.Span = 0; f.ShowInList = false; });
            F(d, "تحویل گیرنده", Text, f => { f.Required = true; f.Default = "{سند.طرف حساب}"; });
            F(d, "موبایل تحویل گیرنده", Text, f => f.Format = TextFormat.Mobile);
            F(d, "تاریخ تحویل", Date, f => { f.Required = true; f.Default = "{امروز}"; });
            F(d, "ساعت تحویل", Time, f => f.Default = "{ساعت}");
            F(d, "نحوه ارسال", Choice, f => f.Options = new List<string> { "حضوری", "پیک", "باربری", "پست", "تیپاکس" });
            F(d, "هزینه ارسال", Money);
            F(d, "کنترل", Section);
            // Being required, this check must be ticked before the checklist can be saved.
            F(d, "کالا سالم و کامل تحویل شد", Check, f => { f.Required = true; f.Span = 0; });
            F(d, "مدارک همراه", MultiChoice, f =>
            {
                f.Span = 0;
                f.Options = new List<string> { "فاکتور رسمی", "کارت گارانتی", "دفترچه راهنما", "لوازم جانبی" };
            });
            F(d, "توضیحات", Memo);
            F(d, "تصویر رسید", Attachment, f => f.Lines = 3);
            // The checklist is offered after a sale invoice is saved, for new invoices only, not
            // when one is edited.
            d.Links.Add(new CustomFormLink { Target = "inv.sale", Placement = LinkPlacement.AfterSave, OnNew = true, OnEdit = false });
            return d;
        }

        // برگه همراه: داخل فاکتور فروش (با همان ذخیره می‌گردد).
        static CustomFormDef InvoiceExtra()
        {
            var d = new CustomFormDef
            {
                Title = "اطلاعات تکمیلی فاکتور", Description = "همراه فاکتور فروش ذخیره می‌شود",
                Columns = 4, Color = -14326805, Glyph = 0xE8A5
            };
            F(d, "نحوه آشنایی", Choice, f => f.Options = new List<string> { "مشتری قبلی", "معرفی دوستان", "اینستاگرام", "سایت", "تابلو مغازه", "سایر" });
            F(d, "کد پیگیری", Text);
            // Read-only and filled from the host invoice's amount. Its help text says the value
            // appears after the invoice is saved.
            F(d, "مبلغ فاکتور", Money, f => { f.Default = "{سند.مبلغ}"; f.ReadOnly = true; f.Help = "بعد از ذخیره فاکتور پر می‌شود"; });
            F(d, "پیش پرداخت", Money);
            // No Result is set here, so this formula keeps whatever default a CustomField has.
            // Unlike the grid columns, C's Money default does not apply to fields.
            F(d, "مانده", Formula, f => f.Formula = "[مبلغ فاکتور] - [پیش پرداخت]");
            F(d, "تاریخ تسویه", Date);
            F(d, "یادداشت داخلی", Text, f => { f.Span = 2; f.ShowInList = false; });
            // Placed inside the sale invoice, docked at the bottom, on both new and edit, which is
            // how it is stored with the invoice's own save.
            d.Links.Add(new CustomFormLink { Target = "inv.sale", Placement = LinkPlacement.Inside, Dock = InsideDock.Bottom, OnNew = true, OnEdit = true });
            return d;
        }

        static CustomFormDef Warranty()
        {
            // No link or posting is added, so this form stands alone and is not tied to an
            // invoice.
            var d = new CustomFormDef
            {
                Title = "گارانتی و خدمات پس از فروش",
                Description = "پذیرش، تعمیر و تحویل کالای مشتری",
                Columns = 2, Color = -15887224, Glyph = 0xE90F
            };
            F(d, "پذیرش", Section);
            F(d, "مشتری", Person, f => f.Required = true);
            F(d, "کالا", Product, f => f.Required = true);
            // Serial numbers may repeat across entries.
            F(d, "شماره سریال", Text, f => f.Unique = false);
            F(d, "تاریخ پذیرش", Date, f => { f.Required = true; f.Default = "{امروز}"; });
            F(d, "شرح ایراد", Memo, f => f.Required = true);
            F(d, "تعمیر", Section);
            // Status starts at the first option and is moved through the later ones by hand.
            F(d, "وضعیت", Radio, f =>
            {
                f.Span = 0;
                f.Options = new List<string> { "پذیرش شد", "در حال تعمیر", "ارسال به نمایندگی", "آماده تحویل", "تحویل شد" };
                f.Default = "پذیرش شد";
            });
            F(d, "مشمول گارانتی", Check);
            F(d, "هزینه تعمیر", Money);
            F(d, "تاریخ تحویل", Date);
            F(d, "مدارک و تصاویر", Attachment);
            return d;
        }

        static CustomFormDef Survey()
        {
            var d = new CustomFormDef
            {
                Title = "نظرسنجی رضایت مشتری",
                Description = "نظر مشتری درباره خرید",
                Columns = 1, Color = -2525434, Glyph = 0xE734
            };
            F(d, "مشتری", Text, f => { f.Default = "{سند.طرف حساب}"; f.ReadOnly = true; });
            F(d, "امتیاز کلی", Radio, f =>
                f.Options = new List<string> { "۵ عالی", "۴ خوب", "۳ متوسط", "۲ ضعیف", "۱ خیلی ضعیف" });
            F(d, "برخورد فروشنده", Radio, f =>
                f.Options = new List<string> { "عالی", "خوب", "متوسط", "ضعیف" });
            F(d, "دوباره از ما خرید می‌کند", Check);
            F(d, "پیشنهاد و انتقاد", Memo);
            // Like the delivery checklist, the survey is offered only after a new sale invoice is
            // saved.
            d.Links.Add(new CustomFormLink { Target = "inv.sale", Placement = LinkPlacement.AfterSave, OnNew = true, OnEdit = false });
            return d;
        }

        static CustomFormDef PurchaseCheck()
        {
            var d = new CustomFormDef
            {
                Title = "صورت‌جلسه بازدید خرید",
                Description = "قبل از ثبت فاکتور خرید",
                Columns = 2, Color = -1419252, Glyph = 0xE9D5
            };
            F(d, "تاریخ بازدید", Date, f => { f.Required = true; f.Default = "{امروز}"; });
            // The placeholder fills the visitor with the current user, and the field stays
            // editable.
            F(d, "بازدید کننده", Text, f => f.Default = "{کاربر}");
            F(d, "کیفیت کالا", Radio, f =>
            {
                f.Span = 0;
                f.Options = new List<string> { "مطابق سفارش", "با ایراد جزئی", "مردود" };
                f.Required = true;
            });
            F(d, "تعداد بازدید شده", Number);
            F(d, "تعداد مردودی", Number);
            // The if guards against dividing by zero when nothing was inspected. Example: 40
            // inspected with 3 rejected gives 3*100/40 = 7.5, shown with one decimal.
            F(d, "درصد مردودی", Formula, f => { f.Formula = "اگر([تعداد بازدید شده] > 0; [تعداد مردودی] * 100 / [تعداد بازدید شده]; 0)"; f.Decimals = 1; });
            F(d, "توضیحات", Memo);
            // Shown before a new purchase invoice. Required is false, so the purchase invoice does
            // not depend on filling it.
            d.Links.Add(new CustomFormLink { Target = "inv.buy", Placement = LinkPlacement.Before, OnNew = true, OnEdit = false, Required = false });
            return d;
        }

        // پیشنهادهای آماده (عنوان نمایشی ⇨ سازنده)
        public static readonly KeyValuePair<string, System.Func<CustomFormDef>>[] All =
        {
            new KeyValuePair<string, System.Func<CustomFormDef>>("فاکتور فروش طلا و جواهر (فاکتور فروش، انبار، مانده مشتری، دریافت و سند خودکار)", GoldSale),
            new KeyValuePair<string, System.Func<CustomFormDef>>("چک‌لیست تحویل کالا (بعد از ذخیره فاکتور فروش)", Delivery),
            new KeyValuePair<string, System.Func<CustomFormDef>>("اطلاعات تکمیلی فاکتور فروش (داخل فاکتور)", InvoiceExtra),
            new KeyValuePair<string, System.Func<CustomFormDef>>("گارانتی و خدمات پس از فروش (مستقل)", Warranty),
            new KeyValuePair<string, System.Func<CustomFormDef>>("نظرسنجی رضایت مشتری (بعد از ذخیره فاکتور فروش)", Survey),
            new KeyValuePair<string, System.Func<CustomFormDef>>("بازدید و صورت‌جلسه قبل از خرید (قبل از فاکتور خرید)", PurchaseCheck),
        };
    }
}
