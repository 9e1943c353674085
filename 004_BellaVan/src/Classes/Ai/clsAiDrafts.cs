/*
 * Turns recognized speech commands into accounting drafts and keeps them in a SQL Server table.
 * Build first corrects the parsed commands against the raw sentence and may add a definition read
 * from the sentence. It then groups the commands into drafts: repeated receipts or payments for
 * one person merge, and a plain cash or card line folds into the invoice before it. Each new draft
 * gets its party and products resolved through clsAiMatch and its unit prices filled from speech
 * or from past invoices and product prices. ApplyAnswer later settles one open question on a
 * stored draft from a short reply. Storage goes through Run; Save inserts, then updates while
 * State is 1, and Close moves a draft only out of an expected state.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Transactions;
using BellaVan.Core;
using BellaVan.Forms_Report;

namespace BellaVan.Classes.Ai
{
    /// <summary>
    /// Turns commands into drafts, resolves names, and answers back questions.
    ///
    /// Drafts are kept in TblAiDraft, shared by every terminal. A draft closes
    /// in one conditional update, so one of two terminals that pick it at once
    /// loses cleanly.
    /// </summary>
    internal static class clsAiDrafts
    {
        /// <summary>
        /// Correct turns a parsed payment into a receipt when the sentence contains one of these
        /// words and none of PayWords.
        /// </summary>
        private static readonly string[] ReceiveWords = { "بگیر", "گرفتم", "دریافت", "بگیرید" };
        /// <summary>
        /// The mirror of ReceiveWords: a parsed receipt becomes a payment only when one of these
        /// appears and no receive word does.
        /// </summary>
        private static readonly string[] PayWords = { "بده", "دادم", "پرداخت", "بپرداز", "بدید", "بدهید" };
        /// <summary>
        /// Connection strings whose TblAiDraft create check has already run in this process. It
        /// also serves as the lock object in Run.
        /// </summary>
        private static readonly HashSet<string> ensured = new HashSet<string>();

        /// <summary>Groups the statements of one order into structured drafts.</summary>
        public static List<AiDraft> Build(IList<AiCommand> commands, clsAiMatch match, string heard, AiSettings ai = null)
        {
            // Correct runs first so that flipped actions, cleared settle flags and repaired bank
            // and cheque amounts are what the grouping below sees.
            Correct(commands, heard);
            // The sentence is scanned for a definition only when no command is already an invoice,
            // report, definition, receipt or payment. A parsed order therefore never gains an
            // extra definition.
            if (!commands.Any(c => c.IsInvoice || c.IsReport || c.IsDefine || c.Action == "receipt" || c.Action == "payment"))
            {
                var define = DefineFromSentence(heard);
                if (define != null)
                {
                    // A new list is built, so the caller's list gains no element.
                    commands = new List<AiCommand>(commands) { define };
                }
            }
            if (match != null)
            {
                commands = clsAiDefine.FillGroups(commands, heard, match);
            }
            var all = new List<AiDraft>();
            // lastSale is the most recent invoice draft built in this call. person carries the
            // last named party, so a later line that names nobody inherits it.
            AiDraft lastSale = null;
            string person = "";
            foreach (var cmd in commands)
            {
                var voucher = cmd.Action == "receipt" || cmd.Action == "payment";
                if (cmd.IsDefine)
                {
                    // A definition becomes a draft too, so a missing item is
                    // asked for like any other missing item.
                    var define = clsAiDefine.BuildDefine(cmd, heard, match, ai);
                    if (define != null)
                    {
                        all.Add(define);
                    }
                    continue;
                }
                if (!cmd.IsInvoice && !voucher)
                {
                    continue;
                }
                // Example: "sell to Ali …, and take 500 cash" parses the second line with an empty
                // Party; it takes "Ali" from person, and person stays "Ali".
                var who = cmd.Party.Trim().Length > 0 ? cmd.Party.Trim() : person;
                person = who;
                // Only receipts and payments merge, and only into an earlier draft of the same
                // action with IsMoney set whose spoken party matches through SamePerson. Two lines
                // with no party at all also count as the same person.
                var clone = voucher ? all.LastOrDefault(x => x.Action == cmd.Action && x.IsMoney && SamePerson(who, x.PartySpoken)) : null;
                if (clone != null)
                {
                    // Amounts add up. Cash 100 followed by cash 50 for the same person gives one
                    // draft with Cash 150, and its deposits and cheques are appended, not
                    // replaced.
                    clone.Cash += cmd.Cash;
                    clone.Card += cmd.Card;
                    if (cmd.Bank > 0)
                    {
                        clone.AddDeposit(cmd.Bank, cmd.BankName);
                    }
                    foreach (var more in cmd.MoreBanks)
                    {
                        clone.AddDeposit(more.Amount, more.BankName);
                    }
                    clone.Checks.AddRange(cmd.Checks);
                    continue;
                }
                // A plain cash or card line for the same person right after a
                // sale or purchase is that invoice's payment.
                if (voucher && lastSale != null && cmd.Checks.Count == 0 && cmd.Bank <= 0 && cmd.MoreBanks.Count == 0 && SamePerson(who, lastSale.PartySpoken)
                    && ((cmd.Action == "receipt" && lastSale.Action == "sale_invoice")
                        || (cmd.Action == "payment" && lastSale.Action == "purchase_invoice")))
                {
                    // Example: a sale_invoice to Ali, then a receipt of 500 cash from Ali, yields
                    // one invoice with Cash raised by 500 and no separate receipt. A payment folds
                    // only into a purchase_invoice, and a receipt only into a sale_invoice.
                    lastSale.Cash += cmd.Cash;
                    lastSale.Card += cmd.Card;
                    if (cmd.Settle.Length > 0)
                    {
                        // A settle request on the payment line carries over to the invoice, but an
                        // empty one does not clear the invoice's own.
                        lastSale.Settle = cmd.Settle;
                    }
                    continue;
                }
                var d = new AiDraft { Action = cmd.Action };
                d.Heard = heard ?? "";
                d.PartySpoken = who;
                d.Cash = cmd.Cash;
                d.Card = cmd.Card;
                // Bank deposits belong to receipts and payments only.
                d.Bank = cmd.IsInvoice ? 0 : cmd.Bank;
                d.BankName = cmd.IsInvoice ? "" : cmd.BankName;
                // Deposits are copied into new AiDeposit objects, so the draft shares none with
                // the command.
                d.MoreBanks = cmd.IsInvoice ? new List<AiDeposit>() : cmd.MoreBanks.Select(m => new AiDeposit { Amount = m.Amount, BankName = m.BankName }).ToList();
                // Settle is kept for invoices only; on a receipt or payment it is dropped.
                d.Settle = cmd.IsInvoice ? cmd.Settle : "";
                d.Checks = cmd.Checks.ToList();
                d.Description = cmd.Description;
                // Order of fallbacks: the command's own date text, then "پریروز" or "دیروز" in the
                // whole sentence, then today. Example: no DateText and "دیروز" in the sentence
                // gives yesterday.
                d.Date = SaidDate(cmd.DateText) ?? SaidDate(heard, true) ?? DateTime.Today;
                if (cmd.IsInvoice)
                {
                    d.DiscountPercent = cmd.DiscountPercent;
                    // When a percent is given, the amount discount is zeroed, so the two never
                    // both apply. The same rule holds per row below.
                    d.DiscountAmountInput = cmd.DiscountPercent > 0 ? 0 : cmd.DiscountAmount;
                    d.Transfer = cmd.Transfer;
                }
                // The party is resolved before the rows because FillPrices needs PartyId for the
                // per-customer last sale price.
                ResolveParty(d, match);
                foreach (var it in cmd.Items)
                {
                    var row = new AiDraftRow
                    {
                        Spoken = it.Spoken,
                        Quantity = it.Quantity > 0 ? it.Quantity : 1,
                        SaidPrice = it.Price,
                        PriceKind = it.PriceKind,
                        DiscountPercent = it.DiscountPercent,
                        DiscountAmount = it.DiscountPercent > 0 ? 0 : it.DiscountAmount,
                        TaxPercent = it.TaxPercent,
                        RowDescription = it.Description
                    };
                    // ProductItem may turn a bare numeric product into a model search before
                    // matching.
                    ResolveProduct(row, ProductItem(it), match);
                    d.Rows.Add(row);
                }
                clsAiDefine.Propose(d, heard, match, ai);
                // FillPrices runs last because default prices need the resolved ProductId, PartyId
                // and Action.
                FillPrices(d);
                all.Add(d);
                // Only invoices become lastSale, so a receipt or payment draft built in between
                // does not stop a later plain line from folding into that invoice.
                if (cmd.IsInvoice)
                {
                    lastSale = d;
                }
            }
            return all;
        }

        // A command's own date text wins; only without it may the whole
        // sentence be read for "پریروز" or "دیروز".
        private static DateTime? SaidDate(string text, bool looseSentence = false)
        {
            // Blank text gives null, so the caller moves on to its next fallback.
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            if (looseSentence)
            {
                // The zero-width non-joiner becomes a space so the look-arounds treat the joined
                // parts as separate words.
                var t = text.Replace('\u200C', ' ');
                // The look-arounds reject a match glued to another word or Persian letter. The
                // two-days-ago word is checked first, so it wins when both appear.
                if (Regex.IsMatch(t, @"(?<![\wآ-ی])پریروز(?![\wآ-ی])"))
                {
                    return DateTime.Today.AddDays(-2);
                }
                if (Regex.IsMatch(t, @"(?<![\wآ-ی])دیروز(?![\wآ-ی])")
                    && !t.Contains("امروز"))
                {
                    return DateTime.Today.AddDays(-1);
                }
                return null;
            }
            // Without the loose flag, the command's own date text goes to CheckReports.ParseDate.
            return CheckReports.ParseDate(text);
        }

        /// <summary>A sentence asking to define a person or a product becomes a definition.</summary>
        private static readonly Regex DefineVerb = new Regex("(تعریف|معرفی|اضافه)", RegexOptions.Compiled);
        /// <summary>
        /// Takes one to four space-separated words lazily, ending before a marker word, a comma or
        /// period, or the end of text. Example: "رضا احمدی به عنوان مشتری" yields "رضا احمدی".
        /// </summary>
        private static readonly Regex DefineStop = new Regex(@"(?<n>\S+(?:\s+\S+){0,3}?)(?=\s+(?:به\s*عنوان|با\s*شماره|شماره|موبایل|را|رو|مشتری|شخص|شرکت|آقای|خانم|حساب|طرف\s*حساب|تعریف|معرفی|اضافه|یک\s*نفر|بعنوان)\b|[،,.]|$)", RegexOptions.Compiled);
        // A rough sentence may glue an amount or debt words straight onto the
        // name. Cut that tail only when it starts with a number or such a word.
        private static readonly Regex OpeningCut = new Regex(@"\s+(?:[\d۰-۹٠-٩]|(?:یک|دو|سه|چهار|پنج|شش|هفت|هشت|نه|ده|بیست|سی|چهل|پنجاه|شصت|هفتاد|هشتاد|نود|صد|هزار|میلیون|میلیارد|مانده|بدهی|بدهکار|بستانکار|طلب)(?![\wآ-ی])).*$", RegexOptions.Compiled);
        private static AiCommand DefineFromSentence(string heard)
        {
            // Arabic yeh and kaf are folded to their Persian forms, so the patterns match text
            // typed on either keyboard.
            var t = (heard ?? "").Replace('\u200C', ' ').Replace('ي', 'ی').Replace('ك', 'ک');
            if (t.Length == 0 || !DefineVerb.IsMatch(t))
            {
                return null;
            }
            // A product definition needs "کالا" anywhere in the sentence. When both a product and
            // a person word appear, the product reading wins.
            var product = t.Contains("کالا");
            var person = Regex.Match(t, @"(?<![\wآ-ی])(مشتری|شخص|حساب|شرکت|آقای|آقا|خانم|طرف\s*حساب)(?![\wآ-ی])").Success;
            if (!product && !person)
            {
                return null;
            }
            // Says which kind of account, so two people by one name can both be kept.
            var identity = "";
            var kind = Regex.Match(t, @"(?<![\wآ-ی])(شرکت|آقای|آقا|خانم)(?![\wآ-ی])");
            if (kind.Success)
            {
                // "آقا" is stored as "آقای", so both spoken forms give one identity.
                identity = kind.Value == "آقا" ? "آقای" : kind.Value;
            }
            string tail;
            if (product)
            {
                var at = t.IndexOf("کالا", StringComparison.Ordinal);
                // The four letters of "کالا" are skipped, then a joined "ی" and spaces are
                // trimmed. Example: "کالای جدید میز" leaves "جدید میز", and the next step leaves
                // "میز".
                tail = t.Substring(at + 4).TrimStart('ی', ' ');
                if (tail.StartsWith("جدید", StringComparison.Ordinal))
                {
                    tail = tail.Substring(4).TrimStart();
                }
            }
            else
            {
                // A name introduced by "اسم" or "نام" runs to the end of the sentence and takes
                // priority over the word-order rule below.
                var named = Regex.Match(t, @"(?:به\s*)?(?:اسم|نام)\s+(?<t>.+)$");
                if (named.Success)
                {
                    tail = named.Groups["t"].Value;
                }
                else
                {
                    // Words said right after the kind of account ARE its name.
                    var order = Regex.Match(t, @"(?<![\wآ-ی])(?:مشتری|شخص|شرکت|آقای|آقا|خانم|حساب)\s+(?<t>.+)$");
                    if (!order.Success)
                    {
                        // A person sentence with no name marker and nothing after the kind word
                        // gives no definition.
                        return null;
                    }
                    tail = order.Groups["t"].Value;
                }
            }
            // When the sentence speaks of a debt, the rest after the name may
            // carry the account's opening balance; drop that tail.
            if (!product && Regex.IsMatch(t, @"بدهی|بدهکار|بستانکار|طلب|مانده"))
            {
                // The opening-balance cut applies to people only, and only when debt or balance
                // words are present anywhere in the sentence.
                tail = OpeningCut.Replace(tail, "");
            }
            var stop = DefineStop.Match(tail.Trim());
            var name = stop.Success ? stop.Groups["n"].Value.Trim() : "";
            // An empty name, or a tail that DefineStop cannot split, gives no definition.
            if (name.Length == 0)
            {
                return null;
            }
            var cmd = new AiCommand { Action = product ? "define_product" : "define_person", Heard = heard };
            if (product)
            {
                cmd.Items.Add(new AiItem { Product = name });
            }
            else
            {
                cmd.Party = name;
                cmd.Identity = identity;
                // A phone number said in the same sentence is kept with the account.
                cmd.Mobile = new string(clsAiMatch.Latin(t).Where(char.IsDigit).ToArray());
                if (cmd.Mobile.Length < 8)
                {
                    cmd.Mobile = "";
                }
            }
            return cmd;
        }

        /// <summary>Guards known speech errors so one mistake does not become a large amount.</summary>
        private static void Correct(IList<AiCommand> commands, string heard)
        {
            // Returns with no change for an empty sentence, so commands built without one keep
            // their settle flags and amounts.
            var s = (heard ?? "").Replace('\u200C', ' ');
            if (s.Length == 0)
            {
                return;
            }
            // "تسویه" anywhere in the sentence counts; without it, every command's Settle is
            // cleared below.
            var forTheInvoice = s.Contains("تسویه");
            var said = ReceiveWords.Any(w => s.Contains(w));
            var paid = PayWords.Any(w => s.Contains(w));
            foreach (var c in commands)
            {
                // Settling is only meant when the sentence says so.
                if (!forTheInvoice)
                {
                    c.Settle = "";
                }
                // "بگیر" before the thanks is still a receipt.
                if (said && !paid && c.Action == "payment")
                {
                    c.Action = "receipt";
                }
                else if (paid && !said && c.Action == "receipt")
                {
                    c.Action = "payment";
                }
            }
            var latin = clsAiMatch.Latin(s);
            // Captures a bank name in Persian letters and an account number of three or more
            // digits that follows, optionally after one of the listed words.
            var bank = Regex.Match(latin, @"بانک\s+(?<name>[آ-ی]+)\s+(?:حساب\s+|جاری\s+|شماره\s+)?(?<acc>\d{3,})");
            // Only receipts and payments with an empty Currency are repaired; foreign-currency
            // lines keep their parsed amounts.
            foreach (var c in commands.Where(x => (x.Action == "receipt" || x.Action == "payment") && x.Currency.Length == 0))
            {
                // A spoken account number read as the deposit amount is replaced
                // by the amount said before "واریز".
                var bankAmount = clsAiMatch.AmountBefore(s, "واریز");
                // When the parsed deposit equals the spoken account number, the number was taken
                // as the amount. Example: "بانک ملت 12345" with Bank 12345 and "… واریز" preceded
                // by 2000 gives Bank 2000; with no amount before "واریز" it stays.
                if (bank.Success && c.Bank > 0 && c.Bank.ToString("0", CultureInfo.InvariantCulture) == bank.Groups["acc"].Value)
                {
                    if (bankAmount > 0)
                    {
                        c.Bank = bankAmount;
                    }
                }
                // A bank name that has no digits gains the spoken name and account, so the deposit
                // points at one account.
                if (bank.Success && c.Bank > 0 && new string(clsAiMatch.Latin(c.BankName).Where(char.IsDigit).ToArray()).Length == 0)
                {
                    c.BankName = (bank.Groups["name"].Value + " " + bank.Groups["acc"].Value).Trim();
                }
                // A single cheque takes the amount said before "چک".
                var checkAmount = clsAiMatch.AmountBefore(s, "چک");
                // Only a lone cheque is repaired; with several cheques one amount cannot be
                // assigned to any of them.
                if (c.Checks.Count == 1 && checkAmount > 0 && c.Checks[0].Amount != checkAmount)
                {
                    c.Checks[0].Amount = checkAmount;
                }
            }
            // When settling was said but no command carries it, the first invoice that is not a
            // pre_invoice is made to settle. With no such invoice, nothing changes.
            if (forTheInvoice && !commands.Any(c => c.Settle.Length > 0))
            {
                var invoice = commands.FirstOrDefault(c => c.IsInvoice && c.Action != "pre_invoice");
                if (invoice != null)
                {
                    // Settling is by card when the card is named beside it, else by cash.
                    invoice.Settle = Regex.IsMatch(s, @"(کارت|کارتی)\s*(کن\s*)?تسویه|تسویه\s*(کن\s*)?(با\s*)?(کارت|کارتی)") ? "card" : "cash";
                }
            }
        }

        private static bool SamePerson(string a, string b)
        {
            // Compares trimmed Latin forms, ignoring case; null counts as empty, so two empty
            // names are equal.
            return string.Equals(clsAiMatch.Latin(a ?? "").Trim(), clsAiMatch.Latin(b ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>A product said as a bare model number is searched as a model, not a name.</summary>
        private static AiItem ProductItem(AiItem item)
        {
            // Returns a new item only when no model was given and the product text reduces to
            // digits alone; in every other case the original item comes back unchanged.
            var product = (item.Product ?? "").Trim();
            if ((item.Model ?? "").Trim().Length == 0 && product.Length > 0)
            {
                var code = clsAiMatch.ModelText(product);
                if (code.Length > 0 && code.All(char.IsDigit))
                {
                    return new AiItem { Product = "", Model = code };
                }
            }
            return item;
        }

        // ---------------------------------------------------------------- names

        private static void ResolveParty(AiDraft d, clsAiMatch match)
        {
            // Old choices are cleared first, so re-resolving never mixes in earlier candidates. A
            // blank spoken name leaves the draft with no party and no choices.
            d.PartyChoices.Clear();
            if (d.PartySpoken.Length == 0)
            {
                return;
            }
            // Eight matches are fetched; when IsSure does not accept them, the first six become
            // choices for the speaker.
            var found = match.People(d.PartySpoken, 8);
            if (clsAiMatch.IsSure(found))
            {
                d.PartyId = found[0].ID;
                d.PartyName = found[0].Title.Trim();
            }
            else
            {
                d.PartyChoices = found.Take(6).Select(Choice).ToList();
            }
        }

        private static void ResolveProduct(AiDraftRow row, AiItem item, clsAiMatch match)
        {
            row.Choices.Clear();
            var found = match.Products(item, 8);
            // A product is also taken when it is the only match and scores at least 0.7, a looser
            // rule than for people.
            if (clsAiMatch.IsSure(found) || (found.Count == 1 && found[0].Score >= 0.7))
            {
                SetProduct(row, found[0].ID, found[0].Title.Trim());
            }
            else
            {
                row.Choices = found.Take(6).Select(Choice).ToList();
            }
        }

        private static AiChoice Choice(AiMatch m)
        {
            return new AiChoice { Id = m.ID, Title = m.Title.Trim(), Detail = m.Detail };
        }

        /// <summary>Picks a product and reads which product type it is.</summary>
        public static void SetProduct(AiDraftRow row, long id, string name)
        {
            row.ProductId = id;
            row.ProductName = name;
            row.Choices.Clear();
            // The product type is read from TblProducts; when no row is found it defaults to 1.
            row.ProductType = Db.Read(db => db.TblProducts.Where(p => p.ProductID == id)
                .Select(p => (byte?)p.ProductTypeID).FirstOrDefault()) ?? (byte)1;
        }

        /// <summary>Picks a person.</summary>
        public static void SetParty(AiDraft d, long id, string name)
        {
            d.PartyId = id;
            d.PartyName = name;
            d.PartyChoices.Clear();
        }

        /// <summary>Fills unit prices from what was said, or from a default price.</summary>
        public static void FillPrices(AiDraft d)
        {
            foreach (var r in d.Rows)
            {
                // The flag is reset on every call, so a row that now has a said price no longer
                // shows as defaulted.
                r.DefaultPrice = false;
                if (r.SaidPrice > 0 && r.PriceKind != "unclear")
                {
                    // A "total" price is divided by the quantity. Example: 300000 said for 3
                    // pieces gives a unit price of 100000, rounded to four decimals.
                    r.UnitPrice = r.PriceKind == "total" && r.Quantity > 0 ? Math.Round(r.SaidPrice / r.Quantity, 4) : r.SaidPrice;
                }
                else if (r.SaidPrice > 0 && r.Quantity <= 1)
                {
                    // One piece with an unclear number: the number is its price.
                    r.UnitPrice = r.SaidPrice;
                }
                else if (r.SaidPrice <= 0 && r.ProductId > 0)
                {
                    r.UnitPrice = DefaultPrice(d.Action, r.ProductId, d.PartyId);
                    // DefaultPrice is flagged only when the lookup found a positive price.
                    r.DefaultPrice = r.UnitPrice > 0;
                }
            }
        }

        /// <summary>
        /// Picks a default price the way the ordinary document screens pick one,
        /// decided by the configured price-display type: the last invoice line
        /// for this product (this customer's sale first) or one of the product's
        /// own prices. A price said aloud always wins; this is only the fallback.
        /// </summary>
        private static decimal DefaultPrice(string action, long productId, long partyId)
        {
            // Invoice type 2 selects sales lines and 1 purchase lines. Only invoices whose Recycle
            // equals exist are read.
            const byte sale = 2;
            const byte buy = 1;
            const byte exist = 1;
            try
            {
                return Db.Read(db =>
                {
                    // Returns the newest matching line's unit price by InvoiceDetailsID. A
                    // customer of 0 means any customer; with no line, it returns 0.
                    Func<byte, long, decimal> last = (type, customer) =>
                        (from x in db.TblInvoiceDetails
                         where x.ProductID == productId && x.TblInvoice.InvoiceType == type
                            && x.TblInvoice.Recycle == exist
                            && (customer == 0 || x.TblInvoice.CustomerID == customer)
                         orderby x.InvoiceDetailsID descending
                         select (decimal?)x.UnitPrice).FirstOrDefault() ?? 0;
                    // A buy (or return) line prices from the last purchase (no per-customer rule).
                    if (action == "purchase_invoice" || action == "purchase_return")
                    {
                        // Purchases and purchase returns ignore the display setting and the party.
                        return last(buy, 0);
                    }
                    if (partyId > 0)
                    {
                        // This customer's last sale price comes before the configured display type
                        // whenever it is positive.
                        var sold = last(sale, partyId);
                        if (sold > 0)
                        {
                            return sold;
                        }
                    }
                    var p = db.TblProducts.FirstOrDefault(x => x.ProductID == productId);
                    if (p == null)
                    {
                        return 0;
                    }
                    // TypeOfShowUnitPriceInSales chooses the source; an unlisted value gives no
                    // default.
                    switch (clsOption.TypeOfShowUnitPriceInSales)
                    {
                        case 1:
                            return last(sale, 0);
                        case 2:
                            return partyId > 0 ? last(sale, partyId) : 0;
                        case 3:
                            return p.SingleUnitPrice;
                        case 4:
                            return p.CooperationUnitPrice;
                        case 5:
                            return p.MajorUnitPrice;
                        case 6:
                            return p.AgencyUnitPrice;
                        case 7:
                        {
                            var buyPrice = last(buy, 0);
                            // Example: last buy price 1000 and UnitPriceSalesAmount 200 give 1200.
                            // With no past purchase, the result is 0, not the bare margin.
                            return buyPrice > 0 ? buyPrice + p.UnitPriceSalesAmount : 0;
                        }
                        case 8:
                        {
                            var buyPrice = last(buy, 0);
                            // Example: last buy price 1000 and UnitPriceSalesPercent 15 give 1000
                            // + 150 = 1150.
                            return buyPrice > 0 ? buyPrice + buyPrice * p.UnitPriceSalesPercent / 100 : 0;
                        }
                        default:
                            return 0;
                    }
                });
            }
            catch (Exception ex)
            {
                // Any failure is logged and yields 0, so FillPrices leaves the row unpriced and
                // not flagged as a default.
                clsErrorLog.Write(ex, "فی پیش\u200Cفرض سند موقت دستیار");
                return 0;
            }
        }

        /// <summary>Reads an answer for a question asked on an unfinished draft.</summary>
        public static AiDraft ApplyAnswer(IEnumerable<AiDraft> drafts, string said, clsAiMatch match, AccessCheck access, out string note)
        {
            note = null;
            said = (said ?? "").Trim();
            // An empty reply, or one longer than twelve space-separated words, is not treated as
            // an answer, and null comes back.
            if (said.Length == 0 || said.Split(' ').Length > 12)
            {
                return null;
            }
            // Drafts are tried in order, and the first one that takes the reply is returned.
            // Within a draft: open definition, then a yes to a lone choice, then the party, then
            // unresolved product rows.
            foreach (var d in drafts)
            {
                AiDraftRow editRow;
                AiDefinition live = clsAiDefine.Active(d, out editRow);
                if (live == null && clsAiDefine.WantsDefine(said))
                {
                    // The speaker asks to define the missing item after all.
                    live = clsAiDefine.Start(d, match, d.Heard, out editRow);
                }
                // A definition that Answer completes is closed in storage by FinishDefine before
                // the draft is returned.
                if (live != null && clsAiDefine.Answer(d, live, editRow, said, match, access, out note))
                {
                    // Everything the account needs is there: close the definition.
                    FinishDefine(d, note);
                    return d;
                }
                if (live == null && clsAiDefine.IsYes(said))
                {
                    AiDraftRow row;
                    AiDefinition review;
                    // The lone-choice shortcut applies only when Current reports a pending pick
                    // that is not a definition review. No row means the question is about the
                    // party.
                    var choices = clsAiDefine.Current(d, out row, out review) && review == null
                        ? (row == null ? d.PartyChoices : row.Choices) : null;
                    if (choices != null && choices.Count == 1)
                    {
                        // "Yes" to the one choice that was found picks it.
                        if (row == null) { SetParty(d, choices[0].Id, choices[0].Title); }
                        else { SetProduct(row, choices[0].Id, choices[0].Title); }
                        FillPrices(d);
                        return d;
                    }
                }
                if (d.PartyId <= 0)
                {
                    // The stored party choices are tried first; a fresh people search is used only
                    // when they give no single hit.
                    var person = PickChoice(d.PartyChoices, said, () => match.People(said, 8));
                    if (person != null)
                    {
                        SetParty(d, person.Id, person.Title);
                        FillPrices(d);
                        return d;
                    }
                }
                foreach (var row in d.Rows.Where(x => x.ProductId <= 0))
                {
                    // The reply is searched as a product item, so a bare number is matched as a
                    // model.
                    var product = PickChoice(row.Choices, said, () => match.Products(ProductItem(new AiItem { Product = said }), 8));
                    if (product != null)
                    {
                        SetProduct(row, product.Id, product.Title);
                        FillPrices(d);
                        return d;
                    }
                }
            }
            // Null means no draft took the reply; note then holds whatever the last definition
            // check set.
            return null;
        }

        /// <summary>Closes a stored definition draft once nothing is left to ask.</summary>
        public static bool FinishDefine(AiDraft d, string note)
        {
            // Only definition drafts that already have a stored Id can be closed here.
            if (!d.IsDefine || d.Id <= 0)
            {
                return false;
            }
            AiDraftRow row;
            // While a definition still has something to ask, the draft stays open.
            if (clsAiDefine.Active(d, out row) != null)
            {
                return false;
            }
            // Moves the row from state 1 to 2, recording the note or a default text; false when
            // another terminal already moved it.
            return Close(d.Id, 2, note ?? "تعریف");
        }

        /// <summary>Picks one of the drafts' stored choices, or a sure new match.</summary>
        private static AiChoice PickChoice(List<AiChoice> choices, string said, Func<List<AiMatch>> search)
        {
            // Both the reply and each choice go through Normal, so letter forms, spacing and case
            // do not stop a match.
            var key = Normal(said);
            if (choices.Count > 0)
            {
                // The reply must be contained in the choice's title plus detail. Exactly one hit
                // is needed; two or more fall through to the search.
                var hits = choices.Where(c => Normal(c.Title + " " + c.Detail).Contains(key)).ToList();
                if (hits.Count == 1)
                {
                    return hits[0];
                }
            }
            var found = search();
            if (!clsAiMatch.IsSure(found))
            {
                return null;
            }
            // When stored choices exist, a sure search result counts only if it is one of them.
            // Without choices, any sure result is taken.
            return choices.Count == 0 || choices.Any(c => c.Id == found[0].ID) ? Choice(found[0]) : null;
        }

        internal static string Normal(string s)
        {
            // Brings Arabic letter forms, the non-joiner and case to one form; the same text
            // always gives the same key.
            return clsAiMatch.Latin(s ?? "").Replace('ي', 'ی').Replace('ك', 'ک').Replace('\u200C', ' ').Trim().ToLowerInvariant();
        }

        // ---------------------------------------------------------------- sentence

        /// <summary>One line naming the document, for the list and the heading.</summary>
        public static string Title(AiDraft d)
        {
            // Shows the resolved party name, else the spoken one in guillemets, else only the
            // action title.
            return clsAiAssistant.ActionTitle(d.Action) + (d.PartyName.Length > 0 ? " — " + d.PartyName : d.PartySpoken.Length > 0 ? " — «" + d.PartySpoken + "»" : "");
        }

        private static string Money(decimal d)
        {
            // Thousands separators and up to two decimals in the invariant culture. Example:
            // 1234567.5 gives "1,234,567.5".
            return d.ToString("#,0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>A row's discount and extra text as one spoken fragment, or nothing.</summary>
        public static string RowExtras(AiDraftRow r)
        {
            var bits = new List<string>();
            // A percent discount is shown instead of an amount discount when both are set; an
            // empty list yields an empty string.
            if (r.DiscountPercent > 0)
            {
                bits.Add("تخفیف " + r.DiscountPercent.ToString("0.##", CultureInfo.InvariantCulture) + "٪");
            }
            else if (r.DiscountAmount > 0)
            {
                bits.Add("تخفیف " + Money(r.DiscountAmount));
            }
            if (r.TaxPercent > 0)
            {
                bits.Add("مالیات " + r.TaxPercent.ToString("0.##", CultureInfo.InvariantCulture) + "٪");
            }
            if (r.RowDescription.Length > 0)
            {
                bits.Add(r.RowDescription);
            }
            return string.Join("، ", bits);
        }

        /// <summary>
        /// Everything the user is about to commit, spoken in plain words.
        /// </summary>
        public static string Summary(AiDraft d)
        {
            var parts = new List<string>();
            if (d.IsInvoice)
            {
                foreach (var r in d.Rows)
                {
                    // An unresolved product shows its spoken text in guillemets, so the speaker
                    // sees what still has to be picked.
                    parts.Add((r.ProductId > 0 ? r.ProductName : "«" + r.Spoken + "»")
                        + " × " + r.Quantity.ToString("0.##", CultureInfo.InvariantCulture)
                        + (r.UnitPrice > 0 ? " فی " + Money(r.UnitPrice) : "")
                        + ((r.DiscountPercent > 0 || r.DiscountAmount > 0 || r.TaxPercent > 0)
                            ? " (" + RowExtras(r) + ")" : ""));
                }
                if (d.InvoiceDiscount > 0)
                {
                    parts.Add("تخفیف " + Money(d.InvoiceDiscount));
                }
                if (d.Transfer > 0)
                {
                    parts.Add("حمل " + Money(d.Transfer));
                }
                // The date is mentioned only when it is not today.
                if (d.Date.Date != DateTime.Today)
                {
                    parts.Add("تاریخ " + clsDateInput.ToText(d.Date));
                }
                // A cash line appears when cash was paid or a cash settle was asked. A settle is
                // marked even when the paid amount is zero.
                if (d.PaidCash > 0 || d.Settle == "cash")
                {
                    parts.Add((d.IsInvoice && d.Action == "purchase_invoice" ? "پرداخت" : "دریافت")
                        + " نقد " + (d.Settle == "cash" ? "(تسویه) " : "") + Money(d.PaidCash));
                }
                if (d.PaidCard > 0 || d.Settle == "card")
                {
                    parts.Add((d.Action == "purchase_invoice" ? "پرداخت" : "دریافت")
                        + " کارت " + (d.Settle == "card" ? "(تسویه) " : "") + Money(d.PaidCard));
                }
            }
            else if (d.IsDefine)
            {
                // A definition is summarized by the spoken product, or else the spoken party name.
                parts.Add(d.Rows.Count > 0 ? d.Rows[0].Spoken : d.PartySpoken);
            }
            else
            {
                // Receipts and payments list cash, card, each deposit and each cheque in that
                // order.
                if (d.Cash > 0)
                {
                    parts.Add("نقد " + Money(d.Cash));
                }
                if (d.Card > 0)
                {
                    parts.Add("کارت " + Money(d.Card));
                }
                foreach (var dep in d.Deposits())
                {
                    parts.Add("واریز به بانک" + (dep.BankName.Length > 0 ? " " + dep.BankName : "") + " " + Money(dep.Amount));
                }
                foreach (var k in d.Checks)
                {
                    parts.Add("چک " + Money(k.Amount));
                }
            }
            if (d.Description.Length > 0)
            {
                parts.Add(d.Description);
            }
            if (d.LastFailure.Length > 0)
            {
                // A draft with a refused save says so, so the speaker knows at
                // once that nothing was written from here.
                parts.Add("⛔ آخرین تلاش برای ثبت ناموفق بود و سندی ساخته نشد؛ علت: " + d.LastFailure);
            }
            return string.Join("، ", parts);
        }

        // ---------------------------------------------------------------- storage

        /// <summary>
        /// Draft storage runs in a suppressed scope on its own connection, so
        /// talking to the server never touches the caller's transaction: it
        /// commits and survives a later rollback.
        /// </summary>
        private static void Run(Action<SqlConnection> work)
        {
            // Suppress keeps the connection out of any ambient transaction, so these writes stand
            // on their own.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var c = new SqlConnection(clsPublic.strConnectionString))
            {
                c.Open();
                // The check and the create run under one lock and once per connection string per
                // process. IF OBJECT_ID makes a repeat on another process harmless.
                lock (ensured)
                {
                    // Several terminals opening the screen at once raced on this create.
                    if (!ensured.Contains(clsPublic.strConnectionString ?? ""))
                    {
                        using (var s = new SqlCommand("IF OBJECT_ID(N'dbo.TblAiDraft', N'U') IS NULL CREATE TABLE dbo.TblAiDraft (DraftID BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblAiDraft PRIMARY KEY, Action NVARCHAR(30) NOT NULL, Title NVARCHAR(300) NULL, Json NVARCHAR(MAX) NOT NULL, State TINYINT NOT NULL, UserID SMALLINT NOT NULL, CreateDateTime DATETIME NOT NULL, PostedUserID SMALLINT NULL, PostedDateTime DATETIME NULL, PostedText NVARCHAR(300) NULL)", c))
                        {
                            s.ExecuteNonQuery();
                        }
                        ensured.Add(clsPublic.strConnectionString ?? "");
                    }
                }
                // The caller's work runs on the open connection after the table is known to exist;
                // the connection closes when the using block ends.
                work(c);
            }
        }

        /// <summary>Saves a new or edited draft. Calling this again updates it.</summary>
        public static void Save(AiDraft d, short creator = 0)
        {
            // A positive creator overrides the logged-in user as the draft's owner.
            var user = creator > 0 ? creator : clsPublic.shortUserID;
            // JSON and title are built before connecting; for a new draft the stored JSON carries
            // Id 0, and Query later overwrites Id from the row.
            var json = JsonConvert.SerializeObject(d);
            var title = Title(d);
            Run(c =>
            {
                // Id 0 or less means the draft was never stored. The insert reads SCOPE_IDENTITY
                // back into Id, so the next Save on this object updates that row.
                if (d.Id <= 0)
                {
                    using (var s = new SqlCommand("INSERT INTO dbo.TblAiDraft (Action, Title, Json, State, UserID, CreateDateTime) VALUES (@a, @t, @j, @s, @u, GETDATE()); SELECT CAST(SCOPE_IDENTITY() AS BIGINT)", c))
                    {
                        s.Parameters.Add("@a", SqlDbType.NVarChar, 30).Value = d.Action;
                        // The title is cut to 300 characters to fit the column.
                        s.Parameters.Add("@t", SqlDbType.NVarChar, 300).Value = title.Length > 300 ? title.Substring(0, 300) : title;
                        s.Parameters.Add("@j", SqlDbType.NVarChar, -1).Value = json;
                        s.Parameters.Add("@s", SqlDbType.TinyInt).Value = (byte)1;
                        s.Parameters.Add("@u", SqlDbType.SmallInt).Value = user;
                        d.Id = (long)s.ExecuteScalar();
                        d.UserID = user;
                        d.Created = DateTime.Now;
                    }
                }
                else
                {
                    // The update only touches rows still in state 1, so a closed or guarded draft
                    // is not rewritten; the call then changes zero rows without error.
                    using (var s = new SqlCommand("UPDATE dbo.TblAiDraft SET Title = @t, Json = @j WHERE DraftID = @id AND State = @s", c))
                    {
                        s.Parameters.Add("@id", SqlDbType.BigInt).Value = d.Id;
                        s.Parameters.Add("@t", SqlDbType.NVarChar, 300).Value = title.Length > 300 ? title.Substring(0, 300) : title;
                        s.Parameters.Add("@j", SqlDbType.NVarChar, -1).Value = json;
                        s.Parameters.Add("@s", SqlDbType.TinyInt).Value = (byte)1;
                        s.ExecuteNonQuery();
                    }
                }
            });
        }

        public static AiDraft Load(long id)
        {
            // Only a pending draft, state 1, is returned; any other state or a missing id gives
            // null.
            return Query("d.State = @s AND d.DraftID = @id", id).FirstOrDefault();
        }

        /// <summary>The pending drafts, oldest first.</summary>
        public static List<AiDraft> Pending()
        {
            // The id argument is unused by this filter; only state 1 rows are read.
            return Query("d.State = @s", 0);
        }

        private static List<AiDraft> Query(string where, long id)
        {
            var list = new List<AiDraft>();
            Run(c =>
            {
                // Both @s and @id are always bound, whether or not the filter uses them.
                using (var s = new SqlCommand("SELECT d.DraftID, d.Json, d.UserID, d.CreateDateTime, u.UserName, d.PostedText FROM dbo.TblAiDraft d LEFT JOIN dbo.TblUser u ON u.UserID = d.UserID WHERE " + where + " ORDER BY d.DraftID", c))
                {
                    s.Parameters.Add("@s", SqlDbType.TinyInt).Value = (byte)1;
                    s.Parameters.Add("@id", SqlDbType.BigInt).Value = id;
                    using (var r = s.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            AiDraft d;
                            try
                            {
                                d = JsonConvert.DeserializeObject<AiDraft>(r.GetString(1));
                            }
                            catch (Exception)
                            {
                                // A row whose JSON cannot be read is skipped instead of failing
                                // the whole list.
                                continue;
                            }
                            if (d == null)
                            {
                                continue;
                            }
                            // Id, owner and creation time come from the columns, overriding
                            // whatever the JSON held.
                            d.Id = r.GetInt64(0);
                            d.UserID = r.GetInt16(2);
                            d.Created = r.GetDateTime(3);
                            d.UserName = r.IsDBNull(4) ? "" : r.GetString(4).Trim();
                            // A refused save records its reason in the posted-text line,
                            // so the screen can show why the sentence has not become a document.
                            var note = r.IsDBNull(5) ? "" : r.GetString(5);
                            // Only a posted text with the refused-save prefix fills LastFailure;
                            // any other text is ignored.
                            if (note.StartsWith("ثبت ناموفق: ", StringComparison.Ordinal))
                            {
                                d.LastFailure = note.Substring("ثبت ناموفق: ".Length);
                            }
                            list.Add(d);
                        }
                    }
                }
            });
            return list;
        }

        /// <summary>
        /// Closes a draft. Only drafts still in the expected state move, so
        /// however many terminals try at once one row changes at most. A zero
        /// user means this terminal's login.
        /// </summary>
        public static bool Close(long id, byte state, string text, byte from = 1, short by = 0)
        {
            var changed = 0;
            Run(c =>
            {
                // The row moves only while still in the from state. Two terminals closing one
                // draft at once change at most one row, and the other gets false.
                using (var s = new SqlCommand("UPDATE dbo.TblAiDraft SET State = @n, PostedUserID = @u, PostedDateTime = GETDATE(), PostedText = @t WHERE DraftID = @id AND State = @s", c))
                {
                    s.Parameters.Add("@id", SqlDbType.BigInt).Value = id;
                    s.Parameters.Add("@n", SqlDbType.TinyInt).Value = state;
                    s.Parameters.Add("@s", SqlDbType.TinyInt).Value = from;
                    s.Parameters.Add("@u", SqlDbType.SmallInt).Value = by > 0 ? by : clsPublic.shortUserID;
                    // Null text is stored as empty, and longer text is cut to 300 characters.
                    s.Parameters.Add("@t", SqlDbType.NVarChar, 300).Value = (text ?? "").Length <= 300 ? (text ?? "") : text.Substring(0, 300);
                    changed = s.ExecuteNonQuery();
                }
            });
            // True only when this call moved the row.
            return changed > 0;
        }

        /// <summary>
        /// Puts drafts stuck in the guarded state for more than ten minutes
        /// back to pending, so a terminal that crashed mid-save does not leave
        /// them unreachable forever.
        /// </summary>
        public static void ReleaseStale()
        {
            Run(c =>
            {
                // Rows in state 4 with no posted time, or one older than ten minutes by the server
                // clock, return to state 1.
                using (var s = new SqlCommand("UPDATE dbo.TblAiDraft SET State = @p WHERE State = @g AND (PostedDateTime IS NULL OR PostedDateTime < DATEADD(minute, -10, GETDATE()))", c))
                {
                    s.Parameters.Add("@p", SqlDbType.TinyInt).Value = (byte)1;
                    s.Parameters.Add("@g", SqlDbType.TinyInt).Value = (byte)4;
                    s.ExecuteNonQuery();
                }
            });
        }
    }
}
