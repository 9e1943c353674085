/*
 * Turns a custom form record into postings: an optional invoice with priced rows, a balanced
 * automatic accounting document, and cash or card receipt payments. Build evaluates the form's
 * formulas on a copy of the record values and returns a Plan, or throws PostingException carrying
 * the key of the field to focus. Prepare wraps Build with permission, invoice-number and stock
 * checks and shows any error to the user. Apply writes a plan through the shared data context,
 * marking earlier postings as edited or deleted, then stores the new CustomPost list for the
 * record. Remove, BlockNativeChange and OpenPost act on those stored posts, and Validate and
 * FormulaNames check the posting setup in the form designer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows;
using BellaVan;
using BellaVan.Classes;
using BellaVan.Core;
using BellaVan.Definition;
using BellaVan.TouchPos;

namespace BellaVan.CustomForms
{
    public static class CustomFormPosting
    {
        /// <summary>
        /// Kind codes stored in CustomPost.Kind. The rest of the class compares Kind against the
        /// literals 1, 2 and 3 directly, so these values must stay in step with those comparisons.
        /// </summary>
        public const byte KindInvoice = 1;
        public const byte KindDocument = 2;
        public const byte KindReceipt = 3;

        /// <summary>
        /// Values of the Recycle column. Exist marks live rows, Edited marks a version replaced by
        /// an edit, and Deleted marks a removed one. Queries here filter on Exist, so stale
        /// versions stay in the tables but are ignored.
        /// </summary>
        private const byte Exist = 1, Edited = 2, Deleted = 3;

        /// <summary>
        /// Invoice type codes with their display titles. InvoiceTitle scans this array linearly, so
        /// the order only affects the order in which the entries would be listed.
        /// </summary>
        public static readonly KeyValuePair<byte, string>[] InvoiceTypes = new[]
        {
            new KeyValuePair<byte, string>(2, "فاکتور فروش"),
            new KeyValuePair<byte, string>(1, "فاکتور خرید"),
            new KeyValuePair<byte, string>(4, "برگشت از فروش"),
            new KeyValuePair<byte, string>(3, "برگشت از خرید"),
        };

        /// <summary>
        /// Returns the title for a type code, or a generic title when the code is not in
        /// InvoiceTypes, so unknown types still produce readable messages.
        /// </summary>
        public static string InvoiceTitle(byte type)
        {
            foreach (var p in InvoiceTypes)
                if (p.Key == type) return p.Value;
            return "فاکتور";
        }

        /// <summary>
        /// Maps an invoice type to a feature prefix. Prepare appends ".new" or ".edit" to it for
        /// the permission check, and WriteInvoice passes it to CustomFormDb.MoveLinks. Any type not
        /// listed here, Sale included, falls back to the sale prefix.
        /// </summary>
        private static string InvoiceFeature(byte type)
        {
            switch ((ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type)type)
            {
                case ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Buy: return "inv.buy";
                case ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.ReturnOfSales: return "inv.returnsale";
                case ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.ReturnOfBuys: return "inv.returnbuy";
                default: return "inv.sale";
            }
        }

        /// <summary>
        /// True for Sale and ReturnOfBuys. ConfirmStock runs only for these types, and when an
        /// invoice is edited it counts only such rows of the old invoice as stock already held.
        /// </summary>
        private static bool IsOutflow(byte type)
        {
            return type == (byte)ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Sale
                || type == (byte)ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.ReturnOfBuys;
        }

        /// <summary>
        /// Reads a record value by key and returns an empty CustomValue for a null or empty key, so
        /// optional posting settings can be read without checks. Callers then treat a missing
        /// Number as zero or unset.
        /// </summary>
        private static CustomValue Value(CustomRecord rec, string key)
        {
            return string.IsNullOrEmpty(key) ? new CustomValue() : rec.Value(key);
        }

        /// <summary>
        /// Rounds to two decimals with midpoints away from zero, so 2.345 becomes 2.35 and -2.345
        /// becomes -2.35. Every money amount goes through here, which lets the debit and credit
        /// totals be compared exactly.
        /// </summary>
        private static decimal Money(decimal v)
        {
            return Math.Round(v, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Label of a field for use in messages, falling back to the raw key when the definition
        /// has no such field.
        /// </summary>
        private static string FieldTitle(CustomFormDef def, string key)
        {
            var f = def.Field(key);
            return f != null ? f.Label : key;
        }

        /// <summary>
        /// Numeric value of one grid column in one row, converted through that column's field
        /// rules. A missing column, or a value that yields no number, gives 0, so an unconfigured
        /// price column simply prices the row at zero.
        /// </summary>
        private static decimal NumberOfColumn(CustomField grid, string columnKey, Dictionary<string, CustomValue> row)
        {
            var col = grid.Columns.FirstOrDefault(c => c.Key == columnKey);
            if (col == null) return 0;
            return CustomFormEval.NumberOf(col.ToField(), CustomFormEval.Get(row, col.Key)) ?? 0;
        }

        /// <summary>
        /// Result of Build and input to Apply: the posting date, the party, an optional invoice,
        /// optional receipt payments and the accounting lines. Payments stays null unless the
        /// posting has payments and an invoice was built.
        /// </summary>
        public sealed class Plan
        {
            public DateTime Date;
            public long PartyId;
            public InvoicePlan Invoice;
            public List<PosPayment> Payments;
            public List<LinePlan> Lines = new List<LinePlan>();
        }

        /// <summary>
        /// Invoice header built from the form. Number stays null when the form gives none, and
        /// WriteInvoice then reuses the previous number or allocates a new one.
        /// </summary>
        public sealed class InvoicePlan
        {
            public byte Type;
            public long PartyId;
            public long? Number;
            public decimal Discount;
            public decimal Transfer;
            public int RepositoryId;

            /// <summary>
            /// Total of the invoice: for each row, total minus row discount plus tax, then minus
            /// the invoice discount plus transfer. Example: one row gives 100 - 10 + 9 = 99, and an
            /// invoice discount of 5 with a transfer of 20 gives 114. It is recomputed on every
            /// read, so it always reflects the current Rows.
            /// </summary>
            public decimal Payable
            {
                get
                {
                    decimal rows = Rows.Sum(r => r.Total - r.Discount + r.Tax);
                    return rows - Discount + Transfer;
                }
            }

            public List<InvoiceRow> Rows = new List<InvoiceRow>();
        }

        /// <summary>
        /// One invoice row. Index is the zero-based grid position; blank rows are skipped but keep
        /// their position in the numbering. Row keeps the grid row so that row description
        /// templates can be filled in later.
        /// </summary>
        public sealed class InvoiceRow
        {
            public int Index;
            public long ProductId;
            public string ProductName;
            public byte ProductType;
            public int FactoryId;
            public decimal Quantity;
            public decimal UnitPrice;
            public decimal Total;
            public decimal Discount;
            public decimal Tax;
            public decimal TaxPercent;
            public Dictionary<string, CustomValue> Row;
        }

        /// <summary>
        /// One side of an accounting line. After AddLine, Amount is positive and Debit tells the
        /// side. Template is the unfilled description, and Row is the grid row for per-row lines or
        /// null otherwise.
        /// </summary>
        public sealed class LinePlan
        {
            public bool Debit;
            public long AccountId;
            public decimal Amount;
            public string Template;
            public Dictionary<string, CustomValue> Row;
        }

        /// <summary>
        /// Thrown for problems the user can correct. FieldKey names the form field to focus, or is
        /// null when no single field is at fault. Prepare catches only this exception type.
        /// </summary>
        public sealed class PostingException : Exception
        {
            public readonly string FieldKey;
            public PostingException(string message, string fieldKey = null) : base(message)
            {
                FieldKey = fieldKey;
            }
        }

        /// <summary>
        /// Returns null when posting is missing or inactive; otherwise it returns the plan or
        /// throws a PostingException. Order matters here: the party is read before BuildInvoice,
        /// which requires it, and lines and payments are built after the invoice.
        /// </summary>
        public static CustomFormPosting.Plan Build(CustomFormDef def, CustomRecord rec)
        {
            var p = def.Posting;
            if (p == null || !p.IsActive) return null;

            // Values are cloned before ComputeAll, so computed formula results land in the copy
            // and the caller's record stays as entered. The evaluated record carries the same id,
            // number and date.
            var values = rec.Values.ToDictionary(k => k.Key, v => v.Value.Clone());
            CustomFormEval.ComputeAll(def, values);
            var evaluated = new CustomRecord
            {
                Id = rec.Id,
                Number = rec.Number,
                Date = rec.Date,
                Values = values,
            };

            var plan = new CustomFormPosting.Plan();
            // The date comes from the posting's date field, else from the form's own date field,
            // else from the record date. Only when all three yield no date is it an error, focused
            // on the date field when there is one.
            var dateField = def.Field(p.DateField) ?? def.DateField;
            DateTime? date = dateField != null
                ? CustomValue.ToDate(values.ContainsKey(dateField.Key) ? values[dateField.Key].Text : "")
                : null;
            if (!date.HasValue) date = CustomValue.ToDate(rec.Date);
            if (!date.HasValue)
                throw new PostingException("تاریخ سند را وارد کنید.", dateField != null ? dateField.Key : null);
            plan.Date = date.Value;

            // The party is optional at this point. A missing or non-positive number leaves PartyId
            // at 0, which BuildInvoice rejects and WriteDocument replaces with the first line's
            // account.
            if (!string.IsNullOrEmpty(p.PartyField))
            {
                var v = Value(evaluated, p.PartyField);
                if (v.Number.HasValue && v.Number.Value > 0) plan.PartyId = (long)v.Number.Value;
            }

            if (p.Kind == PostingKind.Invoice)
                plan.Invoice = BuildInvoice(def, evaluated, p, plan);

            BuildLines(def, evaluated, p, plan);

            // Payments are built only when there is an invoice. Negative cash or card is rejected,
            // naming the cash field when both are negative. Zero amounts add no payment, so a form
            // with nothing received leaves an empty list that is not null.
            if (p.HasPayments && plan.Invoice != null)
            {
                plan.Payments = new List<PosPayment>();
                decimal cash = Value(evaluated, p.CashField).Number ?? 0;
                decimal card = Value(evaluated, p.CardField).Number ?? 0;
                if (cash < 0 || card < 0)
                    throw new PostingException("مبلغ دریافت نباید منفی باشد.",
                        cash < 0 ? p.CashField : p.CardField);
                if (cash > 0)
                    plan.Payments.Add(new PosPayment { BankId = 0, Title = "نقد", Amount = Money(cash) });
                if (card > 0)
                {
                    // A configured card bank wins. Otherwise the first card reader's bank id is
                    // used; FirstOrDefault gives 0 when there are none, and the next check turns
                    // that into an error on the card field.
                    int bankId = p.CardBankId > 0 ? p.CardBankId
                        : clsInvoicePayment.CardReaders().Select(r => r.BankId).FirstOrDefault();
                    if (bankId <= 0)
                        throw new PostingException("برای دریافت کارت، کارتخوانی (بانک خودمان) تعریف نشده است." +
                            " ابتدا در تعریف بانک، حساب کارتخوان را تعریف کنید.", p.CardField);
                    plan.Payments.Add(new PosPayment { BankId = bankId, Title = "کارتخوان", Amount = Money(card) });
                }
            }

            // Only the accounting-only kind fails when there is nothing to post; an invoice kind
            // with no lines is fine. AddLine drops lines whose amount is zero, so this also fires
            // when every amount formula evaluated to zero.
            if (plan.Invoice == null && plan.Lines.Count == 0 && p.Kind == PostingKind.Accounting)
                throw new PostingException("مبلغ همه ردیف\u200Cهای سند صفر است؛ سندی برای ثبت نیست.");

            return plan;
        }

        /// <summary>
        /// Reads the header fields, then makes two passes over the grid. The first pass collects
        /// product ids and rejects rows with no product. The second uses the products, loaded in a
        /// single query, to build priced rows.
        /// </summary>
        private static CustomFormPosting.InvoicePlan BuildInvoice(CustomFormDef def, CustomRecord rec,
            CustomPosting p, CustomFormPosting.Plan plan)
        {
            var inv = new CustomFormPosting.InvoicePlan { Type = p.InvoiceType };

            // The party must already have been set by Build; the error message names the party
            // field by its label.
            if (plan.PartyId <= 0)
                throw new CustomFormPosting.PostingException("«" + FieldTitle(def, p.PartyField) + "» را انتخاب کنید؛ " +
                    InvoiceTitle(p.InvoiceType) + " برای این شخص ثبت می\u200Cشود.", p.PartyField);
            inv.PartyId = plan.PartyId;

            // A missing or non-positive number leaves Number null, so a number is assigned at
            // write time.
            if (!string.IsNullOrEmpty(p.NumberField))
            {
                var v = Value(rec, p.NumberField);
                if (v.Number.HasValue && v.Number.Value > 0)
                    inv.Number = (long)v.Number.Value;
            }

            var grid = def.Field(p.GridField);
            if (grid == null || !grid.IsGrid)
                throw new CustomFormPosting.PostingException("جدول اقلام فاکتور در فرم\u200Cساز («اثر در حسابداری و انبار») مشخص نشده است.");
            var rows = CustomFormEval.RowsOf(rec.Values, grid);
            var prodCol = grid.Columns.FirstOrDefault(c => c.Key == p.ProductColumn);
            if (prodCol == null)
                throw new CustomFormPosting.PostingException("ستون کالای جدول «" + grid.Label + "» در «اثر در حسابداری و انبار» مشخص نشده است.");

            var productIds = new List<long>();
            for (int i = 0; i < rows.Count; i++)
            {
                // Both passes skip rows that IsBlankRow reports as blank. Row numbers in messages
                // are i + 1, so they match the grid's numbering even when blank rows lie in
                // between.
                if (CustomFormEval.IsBlankRow(grid, rows[i])) continue;
                var pv = CustomFormEval.Get(rows[i], prodCol.Key);
                if (!pv.Number.HasValue || pv.Number.Value <= 0)
                    throw new CustomFormPosting.PostingException(
                        clsDigits.Convert("ردیف " + (i + 1) + " جدول «" + grid.Label + "»: «" + prodCol.Label + "» انتخاب نشده است."),
                        grid.Key);
                productIds.Add((long)pv.Number.Value);
            }
            if (productIds.Count == 0)
                throw new CustomFormPosting.PostingException(
                    "برای ثبت " + InvoiceTitle(p.InvoiceType) + " حداقل یک ردیف کالا در «" + grid.Label + "» لازم است.",
                    grid.Key);

            // One query covers all ids. Repeated ids in productIds do no harm to Contains, and
            // ToDictionary keys the results by product id.
            Dictionary<long, TblProduct> products = BellaVan.Core.Db.Read(db => db.TblProducts
                .Where(x => productIds.Contains(x.ProductID)).ToList())
                .ToDictionary(x => x.ProductID);

            for (int i = 0; i < rows.Count; i++)
            {
                var row = rows[i];
                if (CustomFormEval.IsBlankRow(grid, row)) continue;
                // The product number is known to be present and positive here, because the first
                // pass rejected non-blank rows without one.
                long pid = (long)CustomFormEval.Get(row, prodCol.Key).Number.Value;
                TblProduct product;
                string where = clsDigits.Convert("ردیف " + (i + 1) + " «" + grid.Label + "»: ");
                // A row fails when its product was not found, is not live (Recycle is not Exist),
                // or is a group.
                if (!products.TryGetValue(pid, out product) || product.Recycle != Exist || product.IsGroup)
                    throw new CustomFormPosting.PostingException(where + "کالای «" + CustomFormEval.Get(row, prodCol.Key).Text + "» پیدا نشد یا حذف شده است.", grid.Key);

                // Without a quantity column, every row counts as quantity 1, so in either price
                // mode the price column then acts as the row amount.
                decimal qty = p.QuantityColumn.Length > 0
                    ? NumberOfColumn(grid, p.QuantityColumn, row) : 1;
                if (qty <= 0)
                    throw new CustomFormPosting.PostingException(where + "مقدار باید بیشتر از صفر باشد.", grid.Key);

                decimal raw = NumberOfColumn(grid, p.PriceColumn, row);
                decimal total, unit;
                // In LineAmount mode the column is the row total, and a six-decimal unit price is
                // derived: raw 1000 with quantity 3 gives total 1000.00 and unit 333.333333.
                // Otherwise the column is the unit price and the total is quantity × price
                // rounded, so 3 × 12.345 = 37.035 becomes 37.04.
                if (p.PriceMode == InvoicePriceMode.LineAmount)
                {
                    total = Money(raw);
                    unit = Math.Round(total / qty, 6, MidpointRounding.AwayFromZero);
                }
                else
                {
                    unit = raw;
                    total = Money(qty * raw);
                }
                // A negative row total is accepted only for product type 2; for any other product
                // type it is an error.
                if (total < 0 && product.ProductTypeID != 2)
                    throw new CustomFormPosting.PostingException(where + "مبلغ نباید منفی باشد.", grid.Key);

                // The row discount is checked against the absolute total, so a row with a negative
                // total can still carry a discount up to its size.
                decimal discount = p.DiscountColumn.Length > 0 ? Money(NumberOfColumn(grid, p.DiscountColumn, row)) : 0;
                if (discount < 0 || discount > Math.Abs(total))
                    throw new CustomFormPosting.PostingException(where + "تخفیف ردیف نباید منفی یا بیشتر از مبلغ ردیف باشد.", grid.Key);

                decimal tax = 0, taxPercent = 0;
                // In Percent mode, tax is that percent of the discounted amount: total 200,
                // discount 20 and 9 percent give 16.20. Amount mode works the other way: tax 16.20
                // on a base of 180 gives 9.0000 percent, and a zero base gives percent 0. With
                // mode None, or no tax column, both stay 0.
                if (p.TaxMode == InvoiceTaxMode.Percent && p.TaxColumn.Length > 0)
                {
                    taxPercent = NumberOfColumn(grid, p.TaxColumn, row);
                    tax = Money((total - discount) * taxPercent / 100);
                }
                else if (p.TaxMode == InvoiceTaxMode.Amount && p.TaxColumn.Length > 0)
                {
                    tax = Money(NumberOfColumn(grid, p.TaxColumn, row));
                    taxPercent = (total - discount) != 0
                        ? Math.Round(tax * 100 / (total - discount), 4) : 0;
                }
                if (tax < 0)
                    throw new CustomFormPosting.PostingException(where + "مالیات نباید منفی باشد.", grid.Key);

                inv.Rows.Add(new CustomFormPosting.InvoiceRow
                {
                    Index = i,
                    ProductId = pid,
                    ProductName = (product.ProductName ?? "").Trim(),
                    ProductType = product.ProductTypeID,
                    FactoryId = product.FactoryID,
                    Quantity = qty,
                    UnitPrice = unit,
                    Total = total,
                    Discount = discount,
                    Tax = tax,
                    TaxPercent = taxPercent,
                    Row = row,
                });
            }

            // The invoice discount is rounded to cents, but the transfer is rounded to a whole
            // number (12.5 becomes 13) to fit the long Transfer column it is written to.
            inv.Discount = p.DiscountField.Length > 0 ? Money(Value(rec, p.DiscountField).Number ?? 0) : 0;
            inv.Transfer = p.TransferField.Length > 0 ? Math.Round(Value(rec, p.TransferField).Number ?? 0, 0, MidpointRounding.AwayFromZero) : 0;

            if (inv.Discount < 0 || inv.Transfer < 0)
                throw new CustomFormPosting.PostingException("تخفیف و هزینه حمل فاکتور نباید منفی باشد.",
                    inv.Discount < 0 ? p.DiscountField : p.TransferField);
            // This runs after the row and header amounts are known. A negative Payable means the
            // invoice discount exceeds what the rows add up to.
            if (inv.Payable < 0)
                throw new CustomFormPosting.PostingException("تخفیف فاکتور از جمع فاکتور بیشتر است.", p.DiscountField);

            inv.RepositoryId = p.RepositoryId;
            return inv;
        }

        /// <summary>
        /// Each posting line is evaluated once for the form, or once per non-blank grid row when it
        /// is per-row or takes its account from a column. Without a usable grid, such lines fall
        /// back to a single form-level evaluation. Afterwards, the debit and credit totals must
        /// match exactly.
        /// </summary>
        private static void BuildLines(CustomFormDef def, CustomRecord rec, CustomPosting p, CustomFormPosting.Plan plan)
        {
            var grid = def.Field(p.GridField);
            for (int n = 0; n < p.Lines.Count; n++)
            {
                var line = p.Lines[n];
                string where = clsDigits.Convert("ردیف " + (n + 1) + " سند خودکار");
                bool rows = line.PerRow || line.Account == PostingAccount.Column;
                if (!rows || grid == null || !grid.IsGrid)
                {
                    // A formula that yields null counts as zero, and AddLine then drops the line.
                    var amount = CustomFormEval.EvaluateForm(def, rec.Values, line.Amount);
                    AddLine(def, plan, line, rec, amount ?? 0, null, null, where);
                    continue;
                }
                var gridRows = CustomFormEval.RowsOf(rec.Values, grid);
                for (int i = 0; i < gridRows.Count; i++)
                {
                    var row = gridRows[i];
                    if (CustomFormEval.IsBlankRow(grid, row)) continue;
                    var amount = CustomFormEval.EvaluateRow(def, grid, row, rec.Values, line.Amount);
                    AddLine(def, plan, line, rec, amount ?? 0, grid, row,
                        where + clsDigits.Convert(" (ردیف " + (i + 1) + " «" + grid.Label + "»)"));
                }
            }

            // These sums are over amounts already rounded by Money, so 33.33 + 33.33 + 33.34
            // against 100.00 balances exactly, where unrounded thirds might not.
            decimal debit = plan.Lines.Where(l => l.Debit).Sum(l => l.Amount);
            decimal credit = plan.Lines.Where(l => !l.Debit).Sum(l => l.Amount);
            if (debit != credit)
                throw new CustomFormPosting.PostingException(clsDigits.Convert(
                    "سند حسابداری خودکار این فرم تراز نیست: جمع بدهکار " + CustomValue.FormatNumber(debit, 2)
                    + " و جمع بستانکار " + CustomValue.FormatNumber(credit, 2) + " است.\n\n"
                    + "ردیف\u200Cهای سند را در فرم\u200Cساز («اثر در حسابداری و انبار») طوری تنظیم کنید"
                    + " که جمع دو طرف برابر شود."), null);
        }

        /// <summary>
        /// Rounds the amount, drops zeros, and flips the side of a negative amount, so a debit line
        /// evaluating to -50 becomes a credit of 50. It then resolves the account from a fixed id,
        /// a form field or a grid column, and appends the line.
        /// </summary>
        private static void AddLine(CustomFormDef def, CustomFormPosting.Plan plan, PostingLine line, CustomRecord rec,
            decimal amount, CustomField grid, Dictionary<string, CustomValue> row, string at)
        {
            amount = Money(amount);
            if (amount == 0) return;
            bool debit = line.Side == PostingSide.Debit;
            if (amount < 0)
            {
                debit = !debit;
                amount = -amount;
            }

            long accountId = 0;
            switch (line.Account)
            {
                case PostingAccount.Fixed:
                    accountId = line.AccountId;
                    break;
                case PostingAccount.Field:
                    var v = Value(rec, line.FieldKey);
                    // A Field account takes the numeric value of a form field. A missing or
                    // non-positive value is an error that names and focuses that field.
                    accountId = v.Number.HasValue ? (long)v.Number.Value : 0;
                    if (accountId <= 0)
                        throw new CustomFormPosting.PostingException(at + ": «" + FieldTitle(def, line.FieldKey) + "» انتخاب نشده است.", line.FieldKey);
                    break;
                case PostingAccount.Column:
                    // A Column account is read from the current grid row. When the grid or the
                    // column is absent, the value is empty, and the error names the raw key and
                    // focuses the grid when there is one.
                    var col = grid == null ? null : grid.Columns.FirstOrDefault(c => c.Key == line.FieldKey);
                    var cv = col == null ? new CustomValue() : CustomFormEval.Get(row, col.Key);
                    accountId = cv.Number.HasValue ? (long)cv.Number.Value : 0;
                    if (accountId <= 0)
                        throw new CustomFormPosting.PostingException(at + ": «" + (col == null ? line.FieldKey : col.Label) + "» انتخاب نشده است.", grid == null ? null : grid.Key);
                    break;
            }
            // Catches a Fixed line with no account id and any other Account value, because
            // accountId stays 0 in those cases.
            if (accountId <= 0)
                throw new CustomFormPosting.PostingException(at + ": حساب ردیف در فرم\u200Cساز مشخص نشده است.");

            plan.Lines.Add(new CustomFormPosting.LinePlan
            {
                Debit = debit,
                AccountId = accountId,
                Amount = amount,
                Template = line.Description,
                Row = row,
            });
        }

        /// <summary>
        /// Runs before saving. It returns true with a null plan when posting is inactive, and true
        /// with a plan when every check passes. It returns false after showing a message, or when
        /// the user declines the stock warning. focusKey is set only from a PostingException.
        /// </summary>
        public static bool Prepare(IWin32Window owner, CustomFormDef def, CustomRecord rec,
            out CustomFormPosting.Plan plan, out string focusKey)
        {
            plan = null;
            focusKey = null;
            if (def.Posting == null || !def.Posting.IsActive) return true;

            try
            {
                CustomFormDb.Ensure();
                plan = CustomFormPosting.Build(def, rec);

                // For an existing record, the first earlier post of kind 1 is the invoice being
                // replaced. It decides between the new and edit permissions, is excluded from the
                // number check, and has its held stock credited back.
                var oldPosts = rec.Id > 0 ? CustomFormDb.Posts(rec.Id) : new List<CustomPost>();
                var oldInvoice = oldPosts.FirstOrDefault(x => x.Kind == 1);

                if (plan.Invoice != null)
                {
                    string feature = InvoiceFeature(plan.Invoice.Type);
                    bool editing = oldInvoice != null;
                    if (!clsAccess.Can(feature + (editing ? ".edit" : ".new")))
                        throw new CustomFormPosting.PostingException("اجازه " + (editing ? "اصلاح " : "ثبت ") + InvoiceTitle(plan.Invoice.Type)
                            + " را ندارید؛ این فرم " + InvoiceTitle(plan.Invoice.Type) + " ثبت می\u200Cکند.");
                    CheckNumber(def, plan.Invoice, oldInvoice);
                    // The stock check runs only when it is enabled in the posting setup and the
                    // type is an outflow type. A No answer cancels the save without any error
                    // message.
                    if (def.Posting.CheckStock && IsOutflow(plan.Invoice.Type) && !ConfirmStock(owner, plan.Invoice, oldInvoice))
                        return false;
                }
                if (plan.Lines.Count > 0 && !clsAccess.Can("doc.accounting.open"))
                    throw new CustomFormPosting.PostingException("اجازه ثبت سند حسابداری را ندارید؛ این فرم سند حسابداری خودکار ثبت می\u200Cکند.");
                // The receipt permission asked for is edit when any earlier post has kind 3, and
                // new otherwise. It is checked only when at least one payment will be written.
                if (plan.Payments != null && plan.Payments.Count > 0
                    && !clsAccess.Can("doc.receipt." + (oldPosts.Any(x => x.Kind == 3) ? "edit" : "new")))
                    throw new CustomFormPosting.PostingException("اجازه ثبت سند دریافت را ندارید؛ این فرم مبلغ دریافتی را سند دریافت می\u200Cزند.");
                return true;
            }
            catch (CustomFormPosting.PostingException ex)
            {
                focusKey = ex.FieldKey;
                AppMessageBox.Show(owner, clsDigits.Convert(ex.Message), "ثبت " + def.Title, MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                return false;
            }
        }

        /// <summary>
        /// Only an explicit number is checked. It must not match a live invoice of the same type
        /// other than the one being replaced. For sales with per-store numbering, it must also lie
        /// within the store's FactorFrom to FactorTo range, both ends included.
        /// </summary>
        private static void CheckNumber(CustomFormDef def, CustomFormPosting.InvoicePlan inv, CustomPost oldInvoice)
        {
            if (!inv.Number.HasValue) return;
            long number = inv.Number.Value;
            byte type = inv.Type;
            // For a new invoice, except is 0, so the InvoiceID comparison leaves out no stored
            // invoice.
            long except = oldInvoice != null ? oldInvoice.EntityId : 0;
            bool taken = BellaVan.Core.Db.Read(db => db.TblInvoices.Any(i => i.Recycle == Exist
                && i.InvoiceType == type && i.DocumentNumber == number && i.InvoiceID != except));
            if (taken)
                throw new CustomFormPosting.PostingException(clsDigits.Convert(InvoiceTitle(type) + " شماره " + number
                    + " قبلا ثبت شده است؛ شماره دیگری وارد کنید."), def.Posting.NumberField);

            if (type == (byte)ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Sale
                && clsOption.EachStoreUseOwnFactor && clsPublic.TblStoreInstance != null)
            {
                if (number < clsPublic.TblStoreInstance.FactorFrom || number > clsPublic.TblStoreInstance.FactorTo)
                    throw new CustomFormPosting.PostingException(clsDigits.Convert(string.Format(
                        "شماره فاکتور باید بین {0} تا {1} باشد.",
                        clsPublic.TblStoreInstance.FactorFrom, clsPublic.TblStoreInstance.FactorTo)), def.Posting.NumberField);
            }
        }

        /// <summary>
        /// Only rows of product type 1 are checked, and quantities of the same product are summed
        /// across rows before being compared with the repository's stock. Returns true when every
        /// product is covered or the user agrees to go over.
        /// </summary>
        private static bool ConfirmStock(IWin32Window owner, CustomFormPosting.InvoicePlan inv, CustomPost oldInvoice)
        {
            var rows = inv.Rows.Where(r => r.ProductType == 1).ToList();
            if (rows.Count == 0) return true;
            // The repository is resolved the same way as in WriteInvoice, so the check looks at
            // the store the rows will be written to.
            int repository = ResolveRepository(inv.RepositoryId);

            var alreadyHeld = new Dictionary<long, decimal>();
            // When editing, the quantities the old live invoice already took from this repository
            // (outflow types only) are added back, since that invoice will be replaced. Example:
            // stock 5, old invoice held 3, new need 7 gives 8 available, so there is no warning.
            if (oldInvoice != null)
            {
                long oldId = oldInvoice.EntityId;
                foreach (var d in BellaVan.Core.Db.Read(db => db.TblInvoiceDetails
                    .Where(x => x.InvoiceID == oldId && x.TblInvoice.Recycle == Exist)
                    .Select(x => new { x.ProductID, x.Quantity, x.RepositoryID, x.TblInvoice.InvoiceType }).ToList()))
                {
                    if (d.RepositoryID == repository && IsOutflow(d.InvoiceType))
                        alreadyHeld[d.ProductID] = (alreadyHeld.ContainsKey(d.ProductID) ? alreadyHeld[d.ProductID] : 0) + d.Quantity;
                }
            }

            var lack = new List<string>();
            foreach (var group in rows.GroupBy(r => r.ProductId))
            {
                long pid = group.Key;
                decimal needed = group.Sum(r => r.Quantity);
                decimal stock;
                // If reading stock for one product fails, the error is logged and that product is
                // skipped, so it never appears in the warning.
                try
                {
                    stock = BellaVan.Core.Db.Read(db => db.sp_TotalProduct(pid, repository, false)
                        .Where(x => x.ProductId == pid).Select(x => (decimal?)x.ProductTotalCount).FirstOrDefault() ?? 0);
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "موجودی کالا برای فرم سفارشی");
                    continue;
                }
                decimal returned;
                if (alreadyHeld.TryGetValue(pid, out returned)) stock += returned;
                if (needed > stock)
                    lack.Add("•  " + group.First().ProductName + ":  موجودی "
                        + CustomValue.FormatNumber(stock, 3) + "   درخواست " + CustomValue.FormatNumber(needed, 3));
            }
            if (lack.Count == 0) return true;
            // At most twelve shortages are listed, followed by an ellipsis line when there are
            // more. Only a Yes answer lets the outflow go ahead.
            return AppMessageBox.Show(owner, clsDigits.Convert("موجودی این کالاها در انبار کافی نیست:\n\n"
                + string.Join("\n", lack.Take(12)) + (lack.Count > 12 ? "\n..." : "") + "\n\nبیشتر از موجودی از انبار خارج شود؟"),
                "خروج بیش از موجودی", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
        }

        /// <summary>
        /// A positive id is used as it is. Otherwise the lowest repository id is used, or 0 when no
        /// repositories exist, which WriteInvoice rejects.
        /// </summary>
        private static int ResolveRepository(int id)
        {
            if (id > 0) return id;
            return BellaVan.Core.Db.Read(db => db.TblRepositories.OrderBy(r => r.RepositoryID).Select(r => r.RepositoryID).FirstOrDefault());
        }

        /// <summary>
        /// Writes a plan that Prepare built. own is the context for the record's post list, while
        /// entity writes go through the shared application context db. Old posted rows are
        /// refreshed first; then the invoice is written or removed, then the document. Finally the
        /// new post list replaces the old one in storage and on the record.
        /// </summary>
        public static void Apply(BellaVanRepositorydbmlDataContext own, CustomFormDef def,
            CustomRecord rec, CustomFormPosting.Plan plan)
        {
            if (plan == null) return;
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            var old = CustomFormDb.Posts(own, rec.Id);
            RefreshPosted(db, old);
            var oldInvoicePost = old.FirstOrDefault(x => x.Kind == 1);
            var oldDocPost = old.FirstOrDefault(x => x.Kind == 2);
            var oldInvoice = oldInvoicePost == null ? null
                : db.TblInvoices.FirstOrDefault(i => i.InvoiceID == oldInvoicePost.EntityId && i.Recycle == Exist);
            var posts = new List<CustomPost>();

            // If Build found no number but the record now has one in the number field, that number
            // is used.
            if (plan.Invoice != null && !string.IsNullOrEmpty(def.Posting.NumberField)
                && !plan.Invoice.Number.HasValue)
            {
                var nv = rec.Value(def.Posting.NumberField);
                if (nv.Number.HasValue && nv.Number.Value > 0) plan.Invoice.Number = (long)nv.Number.Value;
            }

            TblInvoice invoice = null;
            if (plan.Invoice != null)
            {
                invoice = WriteInvoice(own, db, def, rec, plan, oldInvoice);
                posts.Add(new CustomPost { Kind = 1, EntityId = invoice.InvoiceID, Number = invoice.DocumentNumber });
                // The new invoice id and the replaced invoice id (0 when new) go to the payment
                // save. A receipt post is recorded only when a positive receipt id comes back and
                // payments were planned.
                long receiptId = clsInvoicePayment.Save(invoice.InvoiceID, oldInvoice != null ? oldInvoice.InvoiceID : 0, plan.Payments);
                if (receiptId > 0 && plan.Payments != null)
                {
                    long receiptNumber = db.TblAccounts.Where(a => a.AccountID == receiptId)
                        .Select(a => a.DocumentNumber).FirstOrDefault();
                    posts.Add(new CustomPost { Kind = 3, EntityId = receiptId, Number = receiptNumber });
                }
            }
            else if (oldInvoice != null)
            {
                // The form no longer produces an invoice, so the earlier one is deleted, together
                // with its receipts when the posting has payments.
                RemoveInvoice(db, oldInvoice, def.Posting.HasPayments);
            }

            var oldDoc = oldDocPost == null ? null
                : db.TblAccounts.FirstOrDefault(a => a.AccountID == oldDocPost.EntityId && a.Recycle == Exist);

            if (plan.Lines.Count > 0)
            {
                var doc = WriteDocument(db, def, rec, plan, oldDoc, invoice);
                posts.Add(new CustomPost { Kind = 2, EntityId = doc.AccountID, Number = doc.DocumentNumber });
            }
            else if (oldDoc != null)
            {
                // There are no lines now, so an earlier document is marked with state 3, the
                // Deleted value.
                RemoveDocument(db, oldDoc, 3);
            }
            // Submits any changes still pending on the shared context before the post list is
            // written.
            db.SubmitChanges();

            CustomFormDb.WritePosts(own, rec.Id, posts);
            rec.Posts = posts;
        }

        /// <summary>
        /// Reloads, overwriting cached values, every invoice tied to the old posts, every account
        /// row matching a post or having one of those invoice ids as DraftID, and every main
        /// document they point to. This keeps the long-lived shared context from acting on rows
        /// changed since they were cached.
        /// </summary>
        private static void RefreshPosted(BellaVanRepositorydbmlDataContext db, List<CustomPost> old)
        {
            if (old.Count == 0) return;
            var invoiceIds = old.Where(p => p.Kind == 1).Select(p => p.EntityId).ToList();
            var accountIds = old.Where(p => p.Kind != 1).Select(p => p.EntityId).ToList();
            var entities = new List<object>();
            var invoices = db.TblInvoices.Where(i => invoiceIds.Contains(i.InvoiceID)).ToList();
            entities.AddRange(invoices);
            var drafts = invoiceIds.Select(i => (long?)i).ToList();
            var accounts = db.TblAccounts.Where(a => accountIds.Contains(a.AccountID) || drafts.Contains(a.DraftID)).ToList();
            entities.AddRange(accounts);
            var mains = invoices.Select(i => i.MainDocumentID).Concat(accounts.Select(a => a.MainDocumentID)).Distinct().ToList();
            entities.AddRange(db.TblMainDocuments.Where(m => mains.Contains(m.MainDocumentID)).ToList());
            if (entities.Count > 0)
                db.Refresh(System.Data.Linq.RefreshMode.OverwriteCurrentValues, entities);
        }

        /// <summary>
        /// Does not rewrite the old invoice's content. It marks the previous invoice and its main
        /// document Edited and inserts a new invoice with a new main document and a recycle entry.
        /// It then adds the detail rows, creates the invoice's automatic accounting entry, and
        /// moves links from the old id to the new one.
        /// </summary>
        private static TblInvoice WriteInvoice(BellaVanRepositorydbmlDataContext own, BellaVanRepositorydbmlDataContext db,
            CustomFormDef def, CustomRecord rec, CustomFormPosting.Plan plan, TblInvoice previous)
        {
            var inv = plan.Invoice;
            var type = (ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type)inv.Type;

            var customer = db.TblCustomers.FirstOrDefault(c => c.CustomerID == inv.PartyId);
            if (customer == null)
                throw new InvalidOperationException("طرف حساب فاکتور پیدا نشد؛ ممکن است حذف شده باشد.");

            // The number is the planned one if set, else the previous invoice's number when the
            // type is unchanged, else the next number for the type.
            long number;
            if (inv.Number.HasValue) number = inv.Number.Value;
            else if (previous != null && previous.InvoiceType == inv.Type) number = previous.DocumentNumber;
            else number = clsPublic.MaxDocumentNumberInvoice(type);
            if (number <= 0)
                throw new InvalidOperationException("شماره فاکتور گرفته نشد.");

            // An edit keeps the previous main document's serial; a new invoice, or a stored serial
            // of 0, takes the next serial.
            long serial = previous != null
                ? db.TblMainDocuments.Where(m => m.MainDocumentID == previous.MainDocumentID)
                    .Select(m => m.DocumentSerialNumber).FirstOrDefault()
                : 0;
            if (serial == 0) serial = clsMainDocument.MaxDocumentSerialNumber();

            if (previous != null)
            {
                previous.Recycle = Edited;
                var oldMain = db.TblMainDocuments.FirstOrDefault(m => m.MainDocumentID == previous.MainDocumentID);
                if (oldMain != null) oldMain.Recycle = Edited;
            }
            // A new main document id is created every time, for edits too, carrying the kept or
            // new serial.
            long mainDocumentId = clsMainDocument.NewDocumentID(type, customer.CustomerID, serial, 0);

            int repository = ResolveRepository(inv.RepositoryId);
            if (repository <= 0)
                throw new InvalidOperationException("انباری تعریف نشده است؛ ابتدا انبار را تعریف کنید.");
            // The lowest salesman id is used for every row, or 1 when there are no salesmen.
            int salesman = db.TblSalesMans.OrderBy(s => s.SalesManID).Select(s => s.SalesManID).FirstOrDefault();
            if (salesman == 0) salesman = 1;

            // The description comes from the posting template, cut to 250 characters. An empty
            // result falls back to the form title and the record number.
            string desc = CustomFormDb.Cut(CustomFormEval.Template(def, rec, def.Posting.Description, null, null), 250);
            if (desc.Length == 0) desc = CustomFormDb.Cut(def.Title + " شماره " + CustomFormDb.NumberText(def, rec), 250);
            var invoice = new TblInvoice
            {
                PrePay = 0,
                InstallerTypeID = 0,
                MainDocumentID = mainDocumentId,
                CustomerCodes = "",
                PostalCod = customer.CustomerPostalCod ?? "",
                Address = customer.CustomerAddress ?? "",
                CustomerID = customer.CustomerID,
                CustomerName = (customer.CustomerName ?? "").Trim(),
                InvoiceDate = plan.Date,
                DeliveryDate = plan.Date,
                Mob = customer.CustomerMob ?? "",
                Recycle = Exist,
                Tel = customer.CustomerTel ?? "",
                InstallerID = null,
                UserID = clsPublic.shortUserID,
                ChangeToFactor = 0,
                FromOtherDevice = false,
                InvoiceSystemDateTime = DateTime.Now,
                ChangeFromInvoiceID = 0,
                InvoiceType = inv.Type,
                DocumentNumber = number,
                Decisive = true,
                IsDelivery = 0,
                IsPreInvoice = false,
                TotalAmount = inv.Payable,
                DiscountType = (byte)(inv.Discount > 0 ? 2 : 0),
                DiscountPercent = 0,
                DiscountAmount = inv.Discount,
                Transfer = (long)inv.Transfer,
                Description = desc,
                NationalCod = string.IsNullOrEmpty(customer.CustomerNationalCod) ? "0" : customer.CustomerNationalCod,
                ReceiptAndOtherType = 0,
                StoreID = clsPublic.StoreId,
                SendEditToServer = 0,
                ClientInvoiceID = 0,
                ServerInvoiceID = 0,
            };
            db.TblInvoices.InsertOnSubmit(invoice);

            if (previous != null)
                db.TblRecycles.InsertOnSubmit(new TblRecycle
                {
                    ComputerName = Environment.MachineName,
                    DocumetMainIDBeforeEdit = previous.InvoiceID,
                    RecycleDateTime = DateTime.Now,
                    RecycleType = Edited,
                    RefrenceID = inv.Type,
                    UserID = clsPublic.shortUserID,
                });
            // Submitted here so the database assigns invoice.InvoiceID before the detail rows
            // refer to it.
            db.SubmitChanges();

            var gridField = def.Field(def.Posting.GridField);
            foreach (var row in inv.Rows)
            {
                string rowDesc = CustomFormDb.Cut(CustomFormEval.Template(def, rec, def.Posting.RowDescription, gridField, row.Row), 250);
                // Quantity3 is set equal to the quantity, and Quantity2 to zero. The discount
                // percent is derived, so 10 off 200 gives 5.0000, and 0 for a zero total.
                // TotalAmountTaxDiscount uses the same row term as Payable.
                db.TblInvoiceDetails.InsertOnSubmit(new TblInvoiceDetail
                {
                    InvoiceID = invoice.InvoiceID,
                    ProductID = row.ProductId,
                    FactoryID = row.FactoryId,
                    Quantity = row.Quantity,
                    Quantity2 = 0,
                    Quantity3 = row.Quantity,
                    UnitPrice = row.UnitPrice,
                    TotalAmount = row.Total,
                    DiscountAmount = row.Discount,
                    DiscountPercent = row.Total != 0 ? Math.Round(row.Discount * 100 / row.Total, 4) : 0,
                    TaxPercent = row.TaxPercent,
                    TaxCityPercent = 0,
                    TotalAmountTaxDiscount = row.Total - row.Discount + row.Tax,
                    RepositoryID = repository,
                    SalesManID = salesman,
                    RowDescription = rowDesc,
                    DateOfTsv = clsPublic.CurrentDateTime,
                });
            }
            db.SubmitChanges();

            // Called after the details are saved, with the previous id and Edit, or with 0 and
            // New.
            new clsAccount().Invoice_AccountingDocumentAtumatic(invoice.InvoiceID, type,
                previous != null ? previous.InvoiceID : 0,
                previous != null ? ObvaVo.Windows.Enumaration.Document_Type.Edit : ObvaVo.Windows.Enumaration.Document_Type.New);

            // Links are moved under the new type's feature, and also under the old type's feature
            // when the type changed. This way links made under either feature follow the new
            // invoice.
            if (previous != null)
            {
                string title = InvoiceTitle(inv.Type) + " شماره " + number + " - " + invoice.CustomerName;
                CustomFormDb.MoveLinks(own, InvoiceFeature(inv.Type), previous.InvoiceID, invoice.InvoiceID, title);
                if (previous.InvoiceType != inv.Type)
                    CustomFormDb.MoveLinks(own, InvoiceFeature(previous.InvoiceType), previous.InvoiceID, invoice.InvoiceID, title);
            }
            return invoice;
        }

        /// <summary>
        /// Marks the invoice and its main document Deleted, logs a recycle entry, saves, and asks
        /// the accounting code to delete the invoice's automatic entry. With removeReceipts set,
        /// live account rows with Automatic 0 whose DraftID is this invoice id are deleted as well.
        /// </summary>
        private static void RemoveInvoice(BellaVanRepositorydbmlDataContext db, TblInvoice invoice, bool removeReceipts)
        {
            invoice.Recycle = Deleted;
            var main = db.TblMainDocuments.FirstOrDefault(m => m.MainDocumentID == invoice.MainDocumentID);
            if (main != null) main.Recycle = Deleted;
            db.TblRecycles.InsertOnSubmit(new TblRecycle
            {
                ComputerName = Environment.MachineName,
                DocumetMainIDBeforeEdit = invoice.InvoiceID,
                RecycleDateTime = DateTime.Now,
                RecycleType = Deleted,
                RefrenceID = invoice.InvoiceType,
                UserID = clsPublic.shortUserID,
            });
            db.SubmitChanges();
            new clsAccount().Invoice_AccountingDocumentAtumatic(0, (ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type)invoice.InvoiceType,
                invoice.InvoiceID, ObvaVo.Windows.Enumaration.Document_Type.Delete);

            if (removeReceipts)
            {
                long invoiceId = invoice.InvoiceID;
                var receipts = db.TblAccounts
                    .Where(a => a.DraftID == invoiceId && a.Automatic == 0 && a.Recycle == Exist).ToList();
                foreach (var receipt in receipts) RemoveDocument(db, receipt, Deleted);
            }
        }

        /// <summary>
        /// Sets the given recycle state on the document and its main document and saves at once. It
        /// is used with Edited when a document is replaced and with Deleted when it is removed.
        /// </summary>
        private static void RemoveDocument(BellaVanRepositorydbmlDataContext db, TblAccount doc, byte state)
        {
            doc.Recycle = state;
            var main = db.TblMainDocuments.FirstOrDefault(m => m.MainDocumentID == doc.MainDocumentID);
            if (main != null) main.Recycle = state;
            db.SubmitChanges();
        }

        /// <summary>
        /// When editing, keeps the previous document's number and serial; otherwise new ones are
        /// taken. It marks the previous document Edited and inserts a new automatic document
        /// header, then its detail rows.
        /// </summary>
        private static TblAccount WriteDocument(BellaVanRepositorydbmlDataContext db, CustomFormDef def,
            CustomRecord rec, CustomFormPosting.Plan plan, TblAccount previous, TblInvoice invoice)
        {
            long number = previous != null ? previous.DocumentNumber : new clsAccount().MaxDocumentNumber();
            long serial = previous != null
                ? db.TblMainDocuments.Where(m => m.MainDocumentID == previous.MainDocumentID)
                    .Select(m => m.DocumentSerialNumber).FirstOrDefault()
                : 0;
            if (serial == 0) serial = clsMainDocument.MaxDocumentSerialNumber();
            if (previous != null) RemoveDocument(db, previous, Edited);

            // With no party, the first line's account stands in as the document's party. Apply
            // calls this only when Lines is not empty, so Lines[0] exists.
            long partyId = plan.PartyId > 0 ? plan.PartyId : plan.Lines[0].AccountId;
            long mainDocumentId = clsMainDocument.NewDocumentID(
                ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.AccountingDocument, partyId, serial, 0);

            // The description is the template, else the form title and record number, plus the
            // invoice title and number when an invoice was written; it is then cut to 250
            // characters.
            string desc = CustomFormEval.Template(def, rec, def.Posting.DocDescription, null, null);
            if (desc.Length == 0)
                desc = def.Title + " شماره " + CustomFormDb.NumberText(def, rec)
                    + (invoice != null ? " - " + InvoiceTitle(invoice.InvoiceType) + " " + invoice.DocumentNumber : "");
            desc = CustomFormDb.Cut(desc, 250);

            var doc = new TblAccount
            {
                StoreID = clsPublic.StoreId,
                Automatic = 1,
                MainDocumentID = mainDocumentId,
                Recycle = Exist,
                CustomerID = partyId,
                AccountDate = plan.Date,
                Description = desc,
                DocumentNumber = number,
                UserID = clsPublic.shortUserID,
                AccountDateTimeRegister = clsPublic.ServerDateTim(),
                AccountType = (byte)ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.AccountingDocument,
                BillNumber = invoice != null ? invoice.DocumentNumber : rec.Number,
                DraftID = 0,
            };
            db.TblAccounts.InsertOnSubmit(doc);
            db.SubmitChanges();

            // Each detail row names both sides. A debit row keeps its own account as DebitID and
            // takes the first credit line's account as CreditorID, and a credit row does the
            // reverse. With lines D1, D2 and C1, both debit rows get C1 as creditor, and C1 gets
            // D1 as debtor.
            long defaultDebit = plan.Lines.Where(l => l.Debit).Select(l => l.AccountId).FirstOrDefault();
            long defaultCredit = plan.Lines.Where(l => !l.Debit).Select(l => l.AccountId).FirstOrDefault();
            var gridField = def.Field(def.Posting.GridField);
            int rowIndex = 1;
            // Debit rows come first, then credit rows. OrderBy is stable, so each side keeps plan
            // order, and RowIndex counts up from 1.
            foreach (var line in plan.Lines.OrderBy(x => x.Debit ? 0 : 1))
            {
                // Per-row lines fill their template with their grid row. An empty result falls
                // back to the document description.
                string lineDesc = CustomFormEval.Template(def, rec, line.Template, line.Row != null ? gridField : null, line.Row);
                if (lineDesc.Length == 0) lineDesc = desc;
                db.TblAccountDetails.InsertOnSubmit(new TblAccountDetail
                {
                    AccountID = doc.AccountID,
                    BankId = 0,
                    Debit = line.Debit ? line.Amount : 0,
                    Creditor = line.Debit ? 0 : line.Amount,
                    DebitID = line.Debit ? line.AccountId : defaultDebit,
                    CreditorID = line.Debit ? defaultCredit : line.AccountId,
                    RowDescription = CustomFormDb.Cut(lineDesc, 250),
                    PayReceiptID = 8,
                    RowIndex = rowIndex++,
                });
            }
            db.SubmitChanges();
            return doc;
        }

        /// <summary>
        /// Deletes every live invoice and document recorded for the record. Receipts are removed
        /// with the invoice when any post has kind 3; posts of kind 3 are not handled on their own.
        /// </summary>
        public static void Remove(BellaVanRepositorydbmlDataContext own, CustomFormDef def, CustomRecord rec)
        {
            var posts = CustomFormDb.Posts(own, rec.Id);
            if (posts.Count == 0) return;
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            RefreshPosted(db, posts);
            foreach (var p in posts)
            {
                if (p.Kind == 1)
                {
                    var invoice = db.TblInvoices.FirstOrDefault(i => i.InvoiceID == p.EntityId && i.Recycle == Exist);
                    if (invoice != null)
                        RemoveInvoice(db, invoice, posts.Any(x => x.Kind == 3));
                }
                else if (p.Kind == 2)
                {
                    var doc = db.TblAccounts.FirstOrDefault(a => a.AccountID == p.EntityId && a.Recycle == Exist);
                    if (doc != null) RemoveDocument(db, doc, Deleted);
                }
            }
            db.SubmitChanges();
        }

        /// <summary>
        /// Used by screens outside the form. Returns true when the invoice (kind 1) or document was
        /// posted from a custom form, after telling the user and offering to open the form record
        /// in a modal entry window. Returns false for a non-positive id, when no owner is found, or
        /// when the lookup fails (the error is logged), so the caller goes on.
        /// </summary>
        public static bool BlockNativeChange(IWin32Window owner, byte kind, long entityId, string action)
        {
            if (entityId <= 0) return false;
            CustomFormDb.Owner origin;
            try { origin = CustomFormDb.FindOwner(kind, entityId); }
            catch (Exception ex) { clsErrorLog.Write(ex, "بررسی سند ثبت\u200Cشده از فرم سفارشی"); return false; }
            if (origin == null) return false;

            var def = CustomFormDb.Form(origin.FormId);
            string title = def != null ? def.Title : "فرم سفارشی";
            string what = kind == 1 ? "این فاکتور" : "این سند";
            var answer = AppMessageBox.Show(owner, clsDigits.Convert(what + " از فرم «" + title + "» (رکورد شماره "
                + origin.Number + ") ثبت شده و " + action
                + " آن فقط از همان فرم ممکن است تا اطلاعات فرم، فاکتور و سندها با هم بمانند.\n\n"
                + "رکورد فرم «" + title + "» باز شود؟"), "سند فرم سفارشی",
                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes;
            if (answer && def != null)
            {
                var rec = CustomFormDb.LoadRecord(origin.RecordId);
                if (rec != null)
                    using (frmCustomFormEntry frm = new frmCustomFormEntry(def, rec, null))
                        frm.ShowDialog(owner);
            }
            return true;
        }

        /// <summary>
        /// Opens an invoice in view mode with its type title, or looks up an account document by id
        /// and opens it by number and type. A missing document or a failed open shows a not-found
        /// message, and any exception is logged and shown.
        /// </summary>
        public static void OpenPost(IWin32Window owner, CustomPost post)
        {
            try
            {
                if (post.Kind == 1)
                {
                    // For a missing invoice, the type read is 0, and InvoiceTitle then returns the
                    // generic title.
                    byte type = BellaVan.Core.Db.Read(db => db.TblInvoices
                        .Where(i => i.InvoiceID == post.EntityId).Select(i => i.InvoiceType).FirstOrDefault());
                    clsDocumentOpener.OpenInvoice(owner, post.EntityId,
                        frmCustomerReport.DocumentAction.View, InvoiceTitle(type));
                }
                else
                {
                    var doc = BellaVan.Core.Db.Read(db => db.TblAccounts.FirstOrDefault(x => x.AccountID == post.EntityId));
                    if (doc == null || !clsDocumentOpener.OpenAccountingDocument(owner, doc.DocumentNumber, doc.AccountType, false, null))
                        AppMessageBox.Show(owner, "سند پیدا نشد؛ ممکن است حذف شده باشد.", "مشاهده سند",
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "مشاهده سند فرم سفارشی");
                AppMessageBox.Show(owner, "سند باز نشد:\n" + ex.Message, "مشاهده سند",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Checks the posting setup in the designer and returns the first problem as a message, or
        /// null when the setup is valid or inactive. The invoice kind checks party, grid, product,
        /// quantity, price, discount, tax, number and payment fields; any other kind needs at least
        /// one line. After that come common checks on party, date, and each line's account and
        /// amount formula.
        /// </summary>
        public static string Validate(CustomFormDef def)
        {
            var p = def.Posting;
            if (p == null || !p.IsActive) return null;

            Func<string, bool> isPerson = k => { var f = def.Field(k); return f != null && f.Type == FieldType.Person; };
            Func<string, bool> isNumber = k => { var f = def.Field(k); return f != null && f.IsNumeric; };

            if (p.Kind == PostingKind.Invoice)
            {
                if (!isPerson(p.PartyField)) return "طرف حساب فاکتور: یک فیلد «شخص» انتخاب کنید.";
                var grid = def.Field(p.GridField);
                if (grid == null || !grid.IsGrid) return "جدول اقلام فاکتور را انتخاب کنید.";
                Func<string, CustomColumn> col = key => grid.Columns.FirstOrDefault(c => c.Key == key);
                var prodCol = col(p.ProductColumn);
                if (prodCol == null || prodCol.Type != FieldType.Product) return "ستون کالای جدول «" + grid.Label + "» را انتخاب کنید.";
                var qtyCol = col(p.QuantityColumn);
                if (p.QuantityColumn.Length > 0 && (qtyCol == null || !qtyCol.IsNumeric)) return "ستون مقدار (تعداد یا وزن) باید عدد باشد.";
                var priceCol = col(p.PriceColumn);
                if (priceCol == null || !priceCol.IsNumeric)
                    return p.PriceMode == InvoicePriceMode.LineAmount ? "ستون مبلغ کل ردیف را انتخاب کنید." : "ستون فی (قیمت واحد) را انتخاب کنید.";
                if (p.DiscountColumn.Length > 0 && (col(p.DiscountColumn) == null || !col(p.DiscountColumn).IsNumeric))
                    return "ستون تخفیف ردیف باید عدد یا مبلغ باشد.";
                if (p.TaxMode != InvoiceTaxMode.None && (col(p.TaxColumn) == null || !col(p.TaxColumn).IsNumeric))
                    return "ستون مالیات ردیف را انتخاب کنید.";
                if (p.DiscountField.Length > 0 && !isNumber(p.DiscountField)) return "فیلد تخفیف فاکتور باید عدد یا مبلغ باشد.";
                if (p.TransferField.Length > 0 && !isNumber(p.TransferField)) return "فیلد حمل و نقل باید عدد یا مبلغ باشد.";
                // The invoice number may only come from a numbering field.
                if (p.NumberField.Length > 0)
                {
                    var nf = def.Field(p.NumberField);
                    if (nf == null || !nf.IsNumbering) return "شماره فاکتور فقط از فیلد «شماره سند» یا «شماره خودکار» گرفته می\u200Cشود.";
                }
                if (p.HasPayments && (
                    (p.CashField.Length > 0 && !isNumber(p.CashField)) || (p.CardField.Length > 0 && !isNumber(p.CardField))))
                    return "فیلد دریافت نقد و کارت باید مبلغ باشد.";
            }
            else if (p.Lines.Count == 0)
            {
                return "برای «فقط سند حسابداری» حداقل دو ردیف (بدهکار و بستانکار) تعریف کنید.";
            }

            if (p.PartyField.Length > 0 && !isPerson(p.PartyField)) return "طرف حساب باید فیلد «شخص» باشد.";
            if (p.DateField.Length > 0)
            {
                var df = def.Field(p.DateField);
                if (df == null || df.Kind != FieldType.Date) return "تاریخ سند باید فیلد تاریخ باشد.";
            }

            var names = FormulaNames(def, null);
            var grid2 = def.Field(p.GridField);
            for (int i = 0; i < p.Lines.Count; i++)
            {
                var line = p.Lines[i];
                string where = clsDigits.Convert("ردیف " + (i + 1) + " سند: ");
                switch (line.Account)
                {
                    case PostingAccount.Fixed:
                        if (line.AccountId <= 0) return where + "حساب را انتخاب کنید.";
                        break;
                    case PostingAccount.Field:
                        if (!isPerson(line.FieldKey)) return where + "فیلد شخص را انتخاب کنید.";
                        break;
                    case PostingAccount.Column:
                        if (grid2 == null || !grid2.IsGrid) return where + "حساب از ستون جدول است؛ در بخش فاکتور یا بالای ردیف\u200Cها جدول را انتخاب کنید.";
                        var c = grid2.Columns.FirstOrDefault(x => x.Key == line.FieldKey);
                        if (c == null || c.Type != FieldType.Person) return where + "ستون شخص جدول را انتخاب کنید.";
                        break;
                }
                // Form-level lines are checked against form names only. Per-row or column lines on
                // a valid grid also see that grid's bare column names, matching what EvaluateRow
                // evaluates against.
                var scope = (line.PerRow || line.Account == PostingAccount.Column) && grid2 != null && grid2.IsGrid
                    ? FormulaNames(def, grid2) : names;
                var err = CustomFormFormula.Validate(line.Amount, scope);
                if (err != null) return where + "فرمول مبلغ: " + err;
            }
            return null;
        }

        /// <summary>
        /// Builds the names a formula may use. Each field that holds a value and is not memo,
        /// person or product is added by label and by key. Each grid's columns, except person and
        /// product ones, are added as "Field.Column" by label and by key. When grid is given, its
        /// columns are also added bare, so a grid with key "g" and a column with key "qty" yields
        /// both "g.qty" and "qty".
        /// </summary>
        public static HashSet<string> FormulaNames(CustomFormDef def, CustomField grid)
        {
            var names = new HashSet<string>();
            foreach (var f in def.Fields.Where(f => f.HasValue && f.Type != FieldType.Memo
                && f.Type != FieldType.Person && f.Type != FieldType.Product))
            {
                names.Add(f.Label);
                names.Add(f.Key);
                if (f.IsGrid)
                    foreach (var c in f.Columns.Where(c => c.Type != FieldType.Person && c.Type != FieldType.Product))
                    {
                        names.Add(f.Label + "." + c.Label);
                        names.Add(f.Key + "." + c.Key);
                    }
            }
            if (grid != null)
                foreach (var c in grid.Columns.Where(c => c.Type != FieldType.Person && c.Type != FieldType.Product))
                {
                    names.Add(c.Label);
                    names.Add(c.Key);
                }
            return names;
        }
    }
}
