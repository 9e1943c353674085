/*
 * Turns a confirmed assistant draft into posted records. Review collects every refusal and warning
 * first: completeness, access rights, the party, bank names, cheques, serials, stock and
 * below-cost sale prices. Post, PostFromBot and PostMobile each call Review, handle warnings in
 * their own way, and then write inside one Db.SaveQuiet call. WriteInvoice writes invoices and
 * WriteMoney writes receipt and payment documents, and an invoice's paid part becomes either a
 * tied retail payment or a money document that points back at the invoice. The writers leave the
 * new row's id and number in thread-static fields, which PostMobile clears before the write and
 * reads right after, while clsPublic.shortUserID is switched to the posting user for the save and
 * restored in finally.
 */
using static ObvaVo.Windows.Enumaration;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes.Mobile;
using BellaVan.Core;
using BellaVan.Forms_Report;
using BellaVan.TouchPos;

namespace BellaVan.Classes.Ai
{
    /// <summary>
    /// Reviews confirmed assistant drafts and posts them as invoices or as receipt/payment documents.
    /// </summary>
    internal static class clsAiPosting
    {
        /// <summary>
        /// Recycle value that the parent account row must hold for CheckProblem to count an
        /// existing cheque as a live duplicate.
        /// </summary>
        private const byte Exist = 1;

        /// <summary>
        /// Id of the invoice inserted by the last WriteInvoice on this thread. Because the field is
        /// [ThreadStatic], concurrent posting threads each see their own value. PostMobile zeroes
        /// it before writing and reads it straight after.
        /// </summary>
        [ThreadStatic] private static long lastInvoiceId;
        /// <summary>
        /// Id of the stand-alone account document last written by WriteMoney on this thread. It is
        /// set only when WriteMoney was not called for an invoice's payment, so a payment tied to
        /// an invoice never overwrites it.
        /// </summary>
        [ThreadStatic] private static long lastAccountId;
        /// <summary>
        /// Number of the last document written. WriteInvoice sets it to the invoice number, and
        /// WriteMoney overwrites it only for stand-alone documents, so an invoice with a deposit
        /// still reports the invoice number.
        /// </summary>
        [ThreadStatic] private static long lastNumber;
        /// <summary>
        /// Cached answer of SingleOwnBank, refreshed together with singleBankAt. It is a plain
        /// static, so every thread shares it.
        /// </summary>
        private static bool singleBank;

        /// <summary>
        /// Maps an assistant action to the invoice type that gets written. Any unlisted action,
        /// sale_invoice included, falls through to Sales. The two consignment returns take their
        /// types from clsConsignment.
        /// </summary>
        private static Invoice_And_PayReceipt_Type InvoiceType(string action)
        {
            switch (action)
            {
                case "purchase_invoice": return Invoice_And_PayReceipt_Type.Purchase;
                case "sale_return": return Invoice_And_PayReceipt_Type.SalesReturn;
                case "purchase_return": return Invoice_And_PayReceipt_Type.PurchaseReturn;
                case "pre_invoice": return Invoice_And_PayReceipt_Type.PreInvoice;
                case "consign_sale": return Invoice_And_PayReceipt_Type.ConsignmentSales;
                case "consign_buy": return Invoice_And_PayReceipt_Type.ConsignmentPurchase;
                case "consign_return_sale": return clsConsignment.BargashtForosheAmaniType;
                case "consign_return_buy": return clsConsignment.BargashtKharideAmaniType;
                default: return Invoice_And_PayReceipt_Type.Sales;
            }
        }

        /// <summary>Access feature that governs each assistant action (right = inv.x → inv.x.edit for corrections).</summary>
        public static string Feature(string action)
        {
            // All four consignment actions map to one feature, so a single consignment right
            // covers buying, selling and both returns. Any unlisted action, sale_invoice included,
            // is governed by the sale-invoice feature.
            switch (action)
            {
                case "purchase_invoice": return "inv.buy.new";
                case "sale_return": return "inv.returnsale.new";
                case "purchase_return": return "inv.returnbuy.new";
                case "pre_invoice": return "inv.pre.new";
                case "consign_buy":
                case "consign_sale":
                case "consign_return_sale":
                case "consign_return_buy": return "inv.amani.new";
                case "receipt": return "doc.receipt.new";
                case "payment": return "doc.pay.new";
                case "define_person": return "def.customer.open";
                case "define_product": return "def.product.open";
                default: return "inv.sale.new";
            }
        }

        /// <summary>Invoices whose stock leaves the store.</summary>
        private static bool Outflow(string action)
        {
            // Used only by Review to decide which invoice drafts get a stock check.
            // purchase_invoice, sale_return and consign_buy are not listed, so those drafts never
            // reach it.
            return action == "sale_invoice" || action == "purchase_return"
                || action == "pre_invoice" || action == "consign_sale"
                || action == "consign_return_buy";
        }

        /// <summary>
        /// Everything needed before posting: is the draft complete, may this action be done (and this
        /// account used), are the records still there, and what risks were found (warnings). Returns
        /// null when the draft is good to post; any warnings are returned for the caller to confirm.
        /// </summary>
        public static string Review(AiDraft d, AccessCheck access, out List<string> warnings,
            string right = "new", Dictionary<Tuple<int, long>, decimal> giveBack = null)
        {
            // The list is assigned first, so every early return still hands the caller an empty
            // list rather than null.
            warnings = new List<string>();
            // Completeness is checked before anything else. An incomplete draft is refused with a
            // bulleted list of its problems, and no permission or database lookup is made.
            List <string> problems = d.Problems();
            if (problems.Count > 0)
                return "این سند هنوز کامل نیست:\n• " + string.Join("\n• ", problems);
            string feature = Feature(d.Action);
            // For any right other than new, the last segment of the feature name is replaced.
            // Example: inv.sale.new with right edit becomes inv.sale.edit, because LastIndexOf
            // finds the final dot and the +1 keeps that dot.
            if (right != "new") feature = feature.Substring(0, feature.LastIndexOf('.') + 1) + right;
            if (!access.Can(feature))
                return "دسترسی " + (right == "edit" ? "اصلاح" : "ثبت") + " «" +
                       clsAiAssistant.ActionTitle(d.Action) + "» داده نشده است.";
            // access is the desktop user in Post and the draft's user through clsAccess.For in the
            // bot and mobile paths, so account access follows the same user.
            if (!access.CanUseAccount(d.PartyId))
                return "دسترسی به حساب «" + d.PartyName + "» داده نشده است.";
            long party = d.PartyId;
            // The party must still exist and must not be in the recycle bin. A party deleted after
            // the draft was made stops posting here, before any write.
            bool alive = Db.Read(db => db.TblCustomers.Any(c => c.CustomerID == party && c.Recycle == false));
            if (!alive) return "طرف حساب این سند پیدا نشد (شاید حذف شده باشد).";
            // Only money documents resolve their bank deposits here. Each spoken name must give
            // exactly one of our banks through FindBank, the same lookup WriteMoney repeats during
            // the save, where a failed match throws instead of returning a message.
            if (d.IsMoney)
                foreach (AiDeposit dep in d.Deposits())
                {
                    string spoken = dep.BankName;
                    // A null from FindBank means either no match or several matches, which is why
                    // one refusal message covers both cases.
                    bool ok = Db.Read(db => FindBank(db, spoken)) != null;
                    if (!ok) return "بانک «" + spoken + "» در بانک\u200Cهای خودمان پیدا نشد " +
                                    "(یا چند بانک می\u200Cخورد)؛ نام بانک و شماره حساب را دقیق\u200Cتر " +
                                    "بگویید یا در فرم ثبت کنید.";
                }
            // Cheques are checked for invoices and for money documents alike, and pay is true only
            // for the payment action. The first cheque that returns a refusal ends the review;
            // softer issues are added to warnings and checking goes on.
            foreach (AiCheck ck in d.Checks)
            {
                string problem = CheckProblem(ck, d.Action == "payment", d.Date, warnings);
                if (problem != null) return problem;
            }
            if (!d.IsInvoice) return null; // money documents have none of the invoice checks below
            // Serial rules.
            string serialProblem = clsMobileSerials.Check(d, warnings);
            // The serial check can also add warnings to the same list. A serial refusal is
            // returned before the mobile-field and stock checks run.
            if (serialProblem != null) return serialProblem;
            // Mobile-only invoice fields.
            if (d.Mobile)
            {
                string mobileProblem = clsMobileInvoiceFields.Check(d);
                if (mobileProblem != null) return mobileProblem;
            }
            // Stock is checked only for drafts whose goods leave the store. A sale invoice made
            // from another invoice is left out, as the inline comment says.
            if (Outflow(d.Action) &&
                /* a sale invoice made from another invoice is not checked again */
                !(d.SourceInvoiceId > 0 && d.Action == "sale_invoice"))
            {
                // Rows with no repository of their own are counted against the lowest-id
                // repository. WriteInvoice gives such rows the same repository, so the check and
                // the posting agree.
                int defaultRepository = Repository();
                // Only rows of ProductType 1 are counted, grouped by repository and product so
                // that separate lines of one product in one store add up. Example: rows of 3 and 4
                // of product 10, with no repository and default repository 2, form one group (2,
                // 10) that asks for 7.
                foreach (var line in d.Rows.Where(r => r.ProductType == 1)
                                              .GroupBy(r => Tuple.Create(r.RepositoryId > 0
                                                        ? r.RepositoryId : defaultRepository, r.ProductId)))
                {
                    int repository = line.Key.Item1;
                    long productId = line.Key.Item2;
                    decimal asked = line.Sum(r => r.Quantity);
                    decimal inStock;
                    try
                    {
                        // sp_TotalProduct can return rows for several products, so only this
                        // product's row is taken. A missing row or a null total counts as zero
                        // stock.
                        inStock = Db.Read(db => db.sp_TotalProduct(productId, repository, false)
                            .Where(x => x.ProductId == productId)
                            .Select(x => x.ProductTotalCount)
                            .FirstOrDefault()) ?? 0;
                    }
                    catch (Exception ex)
                    {
                        // A failed stock query is logged and the product is skipped, so a lookup
                        // error adds no warning and does not block posting.
                        clsErrorLog.Write(ex, "موجودی کالا برای سند موقت دستیار");
                        continue;
                    }
                    // Stock the same office has promised back in earlier not-yet-posted drafts
                    // (e.g. "return X and sell 500 more") counts as if already back.
                    decimal returning;
                    // giveBack uses the same (repository, product) key as the group. Example:
                    // stock 200 plus 500 promised back gives 700, so a request for 600 raises no
                    // warning.
                    if (giveBack != null && giveBack.TryGetValue(line.Key, out returning)) inStock += returning;
                    // A shortage is only a warning, never a refusal. Amounts are shown with
                    // invariant thousands grouping and up to three decimals.
                    if (asked > inStock)
                        warnings.Add("موجودی «" + line.First().ProductName + "» کافی نیست: موجودی " +
                                     inStock.ToString("#,0.###", CultureInfo.InvariantCulture) +
                                     "، درخواست " + asked.ToString("#,0.###", CultureInfo.InvariantCulture));
                }
            }
            // Below-cost prices are checked only for plain sale invoices. Each row's net is its
            // total minus its row discount, and any non-null cost returned by clsSalePriceCheck is
            // shown next to the unit price in the warning.
            if (d.Action == "sale_invoice")
                foreach (AiDraftRow row in d.Rows)
                {
                    decimal? below = clsSalePriceCheck.BelowCostUnit(new clsSalePriceCheck.SaleLine
                    {
                        ProductID = row.ProductId, ProductName = row.ProductName,
                        Quantity = row.Quantity, NetTotal = row.Total - row.RowDiscount
                    }, d.Date, 0, null);
                    if (below != null)
                        warnings.Add("فی «" + row.ProductName + "» (" +
                                     row.UnitPrice.ToString("#,0.##", CultureInfo.InvariantCulture) +
                                     ") زیر قیمت خرید است (" +
                                     below.Value.ToString("#,0.##", CultureInfo.InvariantCulture) + ")");
                }
            // Null here, together with a non-empty warnings list, means the draft may be posted
            // once the user confirms.
            return null;
        }

        /// <summary>Posts with one database transaction, returns the saved document's description to display.</summary>
        public static string Post(IWin32Window owner, AiDraft d, out string message)
        {
            List <string> warnings;
            // The desktop path reviews with the logged-in user's rights and the default new right,
            // and passes no giveBack amounts.
            message = Review(d, AccessCheck.CurrentUser, out warnings);
            // A refusal leaves its text in message and returns null. A cancelled confirmation also
            // returns null but leaves message null, and callers can tell the two apart that way.
            if (message != null) return null;
            if (warnings.Count > 0)
            {
                // Warnings are shown in a Yes/No box after clsDigits converts the digits. Any
                // answer other than Yes abandons the post without writing anything.
                if (AppMessageBox.Show(owner,
                        clsDigits.Convert("• " + string.Join("\n• ", warnings) + "\n\nبا وجود این هشدارها ثبت شود؟"),
                        "هشدار ثبت " + clsAiAssistant.ActionTitle(d.Action),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    return null;
            }
            // The desktop path commits under the current user's id, so the swap inside Commit
            // changes nothing visible.
            return Commit(d, clsPublic.shortUserID, out message);
        }

        /// <summary>
        /// Posting from the bot checks the draft's user's permissions (and account access), not the
        /// current desktop user's. When the draft has warnings, returns them with needsForce=true and
        /// does not post until the user confirms.
        /// </summary>
        public static string PostFromBot(AiDraft d, short userId, bool force, out string message,
            out bool needsForce)
        {
            needsForce = false;
            List<string> warnings;
            // Rights come from the user id supplied by the bot, not from whoever is logged in at
            // the desktop.
            message = Review(d, clsAccess.For(userId), out warnings);
            if (message != null) return null;
            // Without force, the warnings go back as the message with needsForce set. A later call
            // with force runs Review again from the start before committing.
            if (warnings.Count > 0 && !force)
            {
                needsForce = true;
                message = "⚠\uFE0F " + string.Join("\n⚠\uFE0F ", warnings);
                return null;
            }
            // When the shared data layer reports unsaved changes, the bot does not post. It
            // records an audit note and returns; the draft is not claimed, so it stays pending and
            // no document number is used.
            if (Db.HasPendingChanges())
            {
                message = "الان کاربری در برنامه مشغول ثبت است؛ چند لحظه بعد دوباره «تایید» را بزنید.";
                clsAuditLog.Write("هشدار", "دستیار هوشمند",
                    d.Id.ToString(CultureInfo.InvariantCulture),
                    "تایید سند موقت «" + clsAiDrafts.Title(d) + "» در ربات انجام نشد (هیچ شماره\u200Cای " +
                    "مصرف نشد)؛ علت: فرمی در برنامه تغییر ذخیره\u200Cنشده دارد و ثبت همزمان خطرناک است. " +
                    "سند موقت در انتظار تایید است.");
                return null;
            }
            return Commit(d, userId, out message);
        }

        /// <summary>The atomic part shared by every posting path: writes the document and closes the draft.</summary>
        private static string Commit(AiDraft d, short userId, out string failure)
        {
            // failure stays null on success. Every failing path sets it and returns null.
            failure = null;
            string result = null;
            // Database-level claim: updates only if still pending, so two concurrent posting
            // paths cannot both win.
            if (!clsAiDrafts.Close(d.Id, 4, "در حال ثبت", 1, userId))
            {
                failure = "این سند را کاربر دیگری همین حالا ثبت یا حذف کرده است.";
                return null;
            }
            // The writers stamp clsPublic.shortUserID on the rows they create, so it holds the
            // posting user during the save and is restored in finally even if the save throws.
            short savedUser = clsPublic.shortUserID;
            clsPublic.shortUserID = userId;
            bool saved;
            string saveError;
            try
            {
                // No message box from inside the save: a posting service cannot wait out a dialog.
                saved = Db.SaveQuiet(() =>
                {
                    // Any exception from the writers makes SaveQuiet report failure through
                    // saveError. The invoice and any payment written in the same save are rolled
                    // back together.
                    result = d.IsInvoice ? WriteInvoice(d) : WriteMoney(d, d.Action == "payment",
                                                         d.Cash, d.Card, null, d.Description);
                    return true;
                }, out saveError);
            }
            finally { clsPublic.shortUserID = savedUser; }
            if (!saved)
            {
                // An empty error text is replaced with a generic reason that points to the
                // application log before it is stored, logged and shown.
                saveError = string.IsNullOrWhiteSpace(saveError) ? "علت نامشخص (جزئیات در لاگ برنامه)" : saveError.Trim();
                // The same Close call with the states swapped releases the claim and stores the
                // failure text, so the draft can be confirmed again once the cause is fixed.
                clsAiDrafts.Close(d.Id, 1, "ثبت ناموفق: " + saveError, 4, userId);
                // The audit note records whether confirmation came from the bot (BotChat not 0) or
                // from the desktop, along with the sentence that was originally heard.
                clsAuditLog.Write("هشدار", "دستیار هوشمند",
                    d.Id.ToString(CultureInfo.InvariantCulture),
                    "ثبت سند موقت «" + clsAiDrafts.Title(d) + "» (" +
                    (d.BotChat != 0 ? "تایید در ربات" : "تایید در برنامه") + ") انجام نشد: ذخیره با خطا متوقف شد، " +
                    "هیچ سندی ساخته نشد و چیزی در موجودی و حساب\u200Cها تغییر نکرد؛ سند موقت هنوز در انتظار " +
                    "تایید است.\nعلت: " + saveError + "\nجمله: «" + d.Heard + "»");
                failure = "سند ثبت نشد. ذخیره با خطا متوقف شد؛ هیچ فاکتور یا سندی ساخته نشد و موجودی و " +
                          "حساب\u200Cها تغییر نکرد (این مرجوعی نیست).\nعلت: " + saveError +
                          "\nسند موقت سر جایش است؛ بعد از رفع مشکل دوباره تایید کنید.";
                return null;
            }
            // Success closes the draft with the description of the written document as its result.
            clsAiDrafts.Close(d.Id, 2, result, 4, userId);
            clsAuditLog.Write("ثبت", "دستیار هوشمند",
                d.Id.ToString(CultureInfo.InvariantCulture),
                result + " (تایید سند موقت: «" + d.Heard + "»)");
            // The bot chat is told only when the draft came from a chat that has a known message
            // id.
            if (d.BotChat != 0 && d.BotMessage != 0)
                clsAiBot.Posted(d, "✅ ثبت شد: " + result);
            return result;
        }

        /// <summary>Posts a phone draft without the desktop UI and reports the sync state.</summary>
        internal static string PostMobile(AiDraft d, short userId, bool force, Action<string, long, long, string> record,
            out string state, out string message, long replaceInvoiceId = 0,
            Func<bool> stillCurrent = null, Dictionary<Tuple<int, long>, decimal> giveBack = null)
        {
            // state starts as rejected, so every refusal from Review returns that state. Later
            // branches set review, busy, conflict, error or done.
            state = "rejected";
            List<string> warnings;
            // A non-zero replaceInvoiceId marks a correction, so Review checks the edit right.
            // giveBack lets the stock check count stock that earlier drafts promise back.
            message = Review(d, clsAccess.For(userId), out warnings,
                             replaceInvoiceId > 0 ? "edit" : "new", giveBack);
            if (message != null) return null;
            if (warnings.Count > 0 && !force)
            {
                state = "review";
                message = string.Join("\n", warnings);
                return null;
            }
            // Unlike the bot path, no audit note is written and no draft is claimed here. Only the
            // busy state and message go back to the caller.
            if (Db.HasPendingChanges())
            {
                state = "busy";
                message = "الان کاربری در برنامه مشغول ثبت است؛ چند لحظه بعد دوباره تلاش می\u200Cشود.";
                return null;
            }
            string result = null, type = null;
            long entityId = 0, number = 0;
            bool conflict = false;
            short savedUser = clsPublic.shortUserID;
            clsPublic.shortUserID = userId;
            bool saved;
            string saveError;
            try
            {
                saved = Db.SaveQuiet(() =>
                {
                    // stillCurrent runs inside the save, so the version check and the write share
                    // one transaction. Returning false makes SaveQuiet report not saved, and
                    // conflict tells that case apart from an error.
                    if (stillCurrent != null && !stillCurrent())
                    {
                        conflict = true;
                        return false;
                    }
                    // The fields are cleared before writing so that ids from an earlier post on
                    // this thread cannot reach the record callback.
                    lastNumber = lastAccountId = lastInvoiceId = 0;
                    // Unlike Commit, this path claims and closes no draft. The record callback
                    // stores the outcome inside the same transaction, so an exception it throws
                    // rolls the document back too.
                    result = d.IsInvoice ? WriteInvoice(d, replaceInvoiceId)
                                         : WriteMoney(d, d.Action == "payment", d.Cash, d.Card, null, d.Description);
                    type = d.IsInvoice ? "Invoice" : "Account";
                    // An invoice reports its invoice id and a money document its account id.
                    // number stays the invoice number even when a deposit document was written as
                    // well.
                    entityId = d.IsInvoice ? lastInvoiceId : lastAccountId;
                    number = lastNumber;
                    record(type, entityId, number, result);
                    return true;
                }, out saveError);
            }
            finally { clsPublic.shortUserID = savedUser; }
            if (!saved)
            {
                // A stillCurrent mismatch becomes conflict; any other failed save becomes error,
                // with the trimmed error text or a generic message pointing to the log.
                state = conflict ? "conflict" : "error";
                message = conflict ? "این سند بعد از آخرین همگام\u200Cسازی گوشی در دسکتاپ تغییر کرده است."
                                   : string.IsNullOrWhiteSpace(saveError)
                                   ? "ذخیره با خطا متوقف شد؛ چیزی ثبت نشد (جزئیات در لاگ برنامه)."
                                   : saveError.Trim();
                return null;
            }
            state = "done";
            message = null;
            return result;
        }

        /// <summary>
        /// Returns the lowest RepositoryID, or 0 when none exist. It is the default store both for
        /// the stock check and for detail rows that have no repository.
        /// </summary>
        private static int Repository()
        {
            return Db.Read(db => db.TblRepositories.OrderBy(r => r.RepositoryID)
                                   .Select(r => r.RepositoryID).FirstOrDefault());
        }

        private static string WriteInvoice(AiDraft d, long replaceInvoiceId = 0)
        {
            // All inserts below go through this one context. It is submitted in several steps so
            // that generated ids exist before the rows that refer to them.
            BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            Invoice_And_PayReceipt_Type type = InvoiceType(d.Action);
            TblCustomer party = db.TblCustomers.FirstOrDefault(c => c.CustomerID == d.PartyId);
            if (party == null) throw new InvalidOperationException("طرف حساب فاکتور پیدا نشد.");
            TblInvoice old = null;
            // For a correction, the original is loaded and then refreshed from the database to
            // pick up changes made since it was read. After the refresh it must still be valid and
            // still be of the type being written, or the save aborts.
            if (replaceInvoiceId > 0)
            {
                old = db.TblInvoices.FirstOrDefault(i => i.InvoiceID == replaceInvoiceId);
                if (old == null || old.Recycle != (byte)Recycle.Valid)
                    throw new InvalidOperationException("فاکتوری که باید اصلاح شود پیدا نشد یا دیگر معتبر نیست.");
                db.Refresh(RefreshMode.OverwriteCurrentValues, old);
                if (old.Recycle != (byte)Recycle.Valid || old.InvoiceType != (byte)type)
                    throw new InvalidOperationException("فاکتوری که باید اصلاح شود تغییر کرده است.");
            }
            // A correction keeps the original invoice's number.
            long number = old != null ? old.DocumentNumber : clsPublic.MaxDocumentNumberInvoice(type);
            if (number <= 0) throw new InvalidOperationException("شماره فاکتور گرفته نشد.");
            // A new main document is made even for a correction; the original's main document is
            // marked deleted further down.
            long mainDocumentId = clsMainDocument.NewDocumentID(type, party.CustomerID,
                clsMainDocument.MaxDocumentSerialNumber(), 0);
            int repository = Repository();
            if (repository <= 0)
                throw new InvalidOperationException("انباری تعریف نشده است؛ ابتدا انبار را تعریف کنید.");
            // Every row gets the lowest salesman id, and with no salesman rows at all it falls
            // back to 1.
            int salesMan = db.TblSalesMans.OrderBy(s => s.SalesManID).Select(s => s.SalesManID).FirstOrDefault();
            if (salesMan == 0) salesMan = 1;
            // The draft's own description wins. Otherwise a correction gets an empty text, and a
            // new invoice gets a note that depends on whether the bot or the desktop assistant
            // made it.
            string description = d.Description.Length > 0 ? d.Description
                : old != null ? "" : d.BotChat != 0 ? "ثبت با ربات دستیار هوشمند" : "ثبت با دستیار هوشمند";
            // On a correction, fields the assistant does not fill (prepay, installer, delivery,
            // customer codes, receipt type, source invoice) are copied from the original, while
            // contact fields always come fresh from the party. DiscountType is Nothing for a zero
            // discount, Percent when DiscountPercent is above 0, and Value otherwise. Transfer is
            // rounded half away from zero, and the description is cut to 250 characters.
            TblInvoice invoice = new TblInvoice
            {
                PrePay = old != null ? old.PrePay : 0,
                InstallerTypeID = old != null ? old.InstallerTypeID : 0,
                MainDocumentID = mainDocumentId,
                CustomerCodes = old != null ? old.CustomerCodes : "",
                PostalCod = party.CustomerPostalCod ?? "",
                Address = party.CustomerAddress ?? "",
                CustomerID = party.CustomerID,
                CustomerName = (party.CustomerName ?? "").Trim(),
                InvoiceDate = d.Date,
                DeliveryDate = old != null ? old.DeliveryDate : (DateTime?)d.Date,
                Mob = party.CustomerMob ?? "",
                Recycle = (byte)Recycle.Valid,
                Tel = party.CustomerTel ?? "",
                InstallerID = old != null ? old.InstallerID : (int?)null,
                UserID = clsPublic.shortUserID,
                ChangeToFactor = 0,
                FromOtherDevice = false,
                InvoiceSystemDateTime = DateTime.Now,
                ChangeFromInvoiceID = old != null ? old.ChangeFromInvoiceID : d.SourceInvoiceId,
                InvoiceType = (byte)type,
                DocumentNumber = number,
                Decisive = true,
                IsDelivery = old != null ? old.IsDelivery : (byte)0,
                IsPreInvoice = false,
                TotalAmount = d.Goods,
                DiscountType = (byte)(d.InvoiceDiscount == 0 ? (byte)DiscountType.Nothing
                             : (d.DiscountPercent > 0 ? (byte)DiscountType.Percent : (byte)DiscountType.Value)),
                DiscountPercent = d.DiscountPercent,
                DiscountAmount = d.InvoiceDiscount,
                Transfer = (long)Math.Round(d.Transfer, 0, MidpointRounding.AwayFromZero),
                Description = description.Length > 250 ? description.Substring(0, 250) : description,
                NationalCod = string.IsNullOrEmpty(party.CustomerNationalCod) ? "0" : party.CustomerNationalCod,
                ReceiptAndOtherType = old != null ? old.ReceiptAndOtherType : (byte)Invoice_ReceiptAndOther_Type.Nothing,
                StoreID = clsPublic.StoreId,
                SendEditToServer = 0,
                ClientInvoiceID = 0, ServerInvoiceID = 0
            };
            db.TblInvoices.InsertOnSubmit(invoice);
            // Submitted on its own so that the generated InvoiceID exists before the detail rows
            // refer to it.
            db.SubmitChanges();
            lastInvoiceId = invoice.InvoiceID;   // read from the inserted row itself
            lastNumber = number;
            // Pairs each draft row with its detail row, so the serial and mobile-field writers can
            // match them once ids are generated.
            var detailSources = new List<KeyValuePair<AiDraftRow, TblInvoiceDetail>>();
            foreach (AiDraftRow row in d.Rows)
            {
                // Quantity3 copies Quantity and Quantity2 stays 0. A row without its own
                // repository takes the default one, and TotalAmountTaxDiscount takes the net
                // already computed on the draft.
                TblInvoiceDetail detail = new TblInvoiceDetail
                {
                    InvoiceID = invoice.InvoiceID,
                    ProductID = row.ProductId,
                    FactoryID = 0,
                    Quantity = row.Quantity,
                    Quantity2 = 0,
                    Quantity3 = row.Quantity,
                    UnitPrice = row.UnitPrice,
                    TotalAmount = row.Total,
                    DiscountAmount = row.RowDiscount,
                    DiscountPercent = row.DiscountPercent,
                    TaxPercent = row.TaxPercent,
                    TaxCityPercent = row.TaxCityPercent,
                    TotalAmountTaxDiscount = row.Net,
                    RepositoryID = row.RepositoryId > 0 ? row.RepositoryId : repository,
                    SalesManID = salesMan,
                    RowDescription = row.RowDescription ?? "",
                    DateOfTsv = clsPublic.CurrentDateTime
                };
                db.TblInvoiceDetails.InsertOnSubmit(detail);
                detailSources.Add(new KeyValuePair<AiDraftRow, TblInvoiceDetail>(row, detail));
            }
            // Detail ids exist only after this submit, and the serial and mobile writers below
            // need them.
            db.SubmitChanges();
            // Serials are written for every invoice, from the phone or not. The extra invoice
            // fields are written only for phone drafts.
            clsMobileSerials.Write(d, invoice, detailSources, old);
            if (d.Mobile) clsMobileInvoiceFields.Write(d, invoice, detailSources, old);
            // A CurrencyId of 0 or less writes no currency record. Otherwise the record uses the
            // draft's rate and the invoice total.
            if (d.CurrencyId > 0)   // written before a correction closes the original
                clsCurrency.SaveDoc(1, invoice.InvoiceID, d.CurrencyId, d.CurrencyRate,
                                    invoice.TotalAmount);
            /* A correction: close the original invoice, record the edit, repoint its manual payment
               documents, and reschedule the installments. All inside the surrounding save transaction:
               the new invoice was saved above, so a failure below rolls it back too. */
            if (old != null)
            {
                // The original invoice and its main document are marked deleted, and a recycle row
                // of type Edit links the ids before and after the edit.
                old.Recycle = (byte)Recycle.Deleted;
                TblMainDocument oldMain = db.TblMainDocuments.FirstOrDefault(m => m.MainDocumentID == old.MainDocumentID);
                if (oldMain != null) oldMain.Recycle = (byte)Recycle.Deleted;
                db.TblRecycles.InsertOnSubmit(new TblRecycle
                {
                    ComputerName = Environment.MachineName,
                    DocumetMainIDAfterEdit = invoice.InvoiceID,
                    DocumetMainIDBeforeEdit = old.InvoiceID,
                    RecycleDateTime = DateTime.Now,
                    RecycleType = (int)Recycle.Edit,
                    RefrenceID = (int)type,
                    UserID = clsPublic.shortUserID
                });
                // Only manual account documents that are still valid (Automatic 0) and pointed at
                // the original are moved to the new invoice. Automatic ones are not touched here.
                foreach (TblAccount ac in db.TblAccounts.Where(a => a.DraftID == old.InvoiceID && a.Automatic == 0
                                                                    && a.Recycle == (byte)Recycle.Valid).ToList())
                    ac.DraftID = invoice.InvoiceID;
                db.SubmitChanges();
                // Consignment links are moved only when the original's type is a consignment
                // source.
                if (clsConsignment.IsSource(old.InvoiceType)) clsConsignment.Relink(db, old.InvoiceID, invoice.InvoiceID);
                string installmentNote = null;
                // When the original had an installment plan, it is rescheduled against the new id,
                // number and total. Any note it returns is added to the result text.
                if (clsInstallment.HasPlan(old.InvoiceID))
                    installmentNote = clsInstallment.AfterInvoiceEdited(old.InvoiceID, invoice.InvoiceID,
                                                                        number, invoice.TotalAmount);
                // A correction carries the original invoice's custom values over to the new one.
                if (!d.Mobile)   // the mobile path writes the values itself
                {
                    Dictionary<int, string> assigned = clsInvoiceCustomValues.LoadInvoice(old.InvoiceID);
                    if (assigned != null && assigned.Count > 0)
                        clsInvoiceCustomValues.SaveInvoice(invoice.InvoiceID, assigned);
                }
                // The automatic accounting document is rebuilt in Edit mode with the original's
                // id. The method then returns, so a correction never writes a payment for PaidCash
                // or PaidCard.
                new clsAccount().Invoice_AccountingDocumentAtumatic(invoice.InvoiceID, type, old.InvoiceID,
                    Document_Type.Edit);
                return clsAiAssistant.ActionTitle(d.Action) + " شماره " + number + " — " + invoice.CustomerName +
                       " (اصلاح)" + (string.IsNullOrEmpty(installmentNote) ? "" : "؛ " + installmentNote);
            }
            /* The accounting document of the new invoice. */
            new clsAccount().Invoice_AccountingDocumentAtumatic(invoice.InvoiceID, type, 0,
                Document_Type.Insert);
            string result = clsAiAssistant.ActionTitle(d.Action) + " شماره " + number + " — " +
                            invoice.CustomerName;
            // Pre-invoices and consignments take no money, even when the draft holds paid amounts.
            bool cashLess = d.Action == "pre_invoice" || AiCommand.IsConsignment(d.Action);
            decimal deposit = cashLess ? 0 : d.PaidCash;
            decimal depositCard = cashLess ? 0 : d.PaidCard;
            // Example: PaidCash 300 and PaidCard 200 on a purchase invoice produce one payment
            // document of 500 that points at the invoice, and the result text gains the paid
            // total.
            if (deposit + depositCard > 0)
            {
                // Only sale invoices record money as a retail-point payment. Every other invoice
                // goes through WriteMoney: purchase invoices and sale returns as a payment, the
                // rest as a receipt.
                if (d.Action == "sale_invoice")
                {
                    // Sale invoices: the tied payment of the retail point (see clsInvoicePayment).
                    var parts = new List<PosPayment>();
                    if (deposit > 0) parts.Add(new PosPayment { BankId = 0, Title = "نقد", Amount = deposit });
                    // Card money needs a card-reader bank. CardBank throws when none is set up,
                    // which aborts the whole save, invoice included.
                    if (depositCard > 0) parts.Add(new PosPayment
                        { BankId = CardBank(), Title = "کارتخوان", Amount = depositCard });
                    clsInvoicePayment.Save(invoice.InvoiceID, 0, parts);
                }
                else
                    WriteMoney(d, d.Action == "purchase_invoice" || d.Action == "sale_return",
                               deposit, depositCard, invoice, "");
                result += " و " + (d.Action == "purchase_invoice" || d.Action == "sale_return"
                                    ? "پرداخت" : "دریافت") + " " +
                          (deposit + depositCard).ToString("#,0.##", CultureInfo.InvariantCulture);
            }
            return result;
        }

        /// <summary>
        /// True when exactly one bank account of our own exists, so the phone need not ask which
        /// account. Cached for a minute.
        /// </summary>
        public static bool SingleOwnBank()
        {
            // The count is refreshed when it is older than a minute. singleBankAt starts at
            // DateTime.MinValue, so the first call always queries.
            if (DateTime.UtcNow - singleBankAt > TimeSpan.FromMinutes(1))
            {
                try
                {
                    // Counts our own bank accounts: not deleted, a positive id, and Type
                    // BankAccount, with a null Type treated as BankAccount. The answer is true
                    // only when the count is exactly 1.
                    singleBank = Db.Read(db => db.TblBanks.Count(b => b.Recycle != (byte)ObvaVo.Windows.Enumaration.Recycle.Deleted && b.BankId > 0
                    && (b.Type ?? (byte)ObvaVo.Windows.Enumaration.ManageBatnek.BankAccount) == (byte)ObvaVo.Windows.Enumaration.ManageBatnek.BankAccount)) == 1;
                }
                catch (Exception) { singleBank = false; }
                // The timestamp is set even after a failed query, so a cached false then lasts a
                // full minute.
                singleBankAt = DateTime.UtcNow;
            }
            return singleBank;
        }
        /// <summary>
        /// Shared by all threads together with singleBank, since neither field is thread-static.
        /// </summary>
        private static DateTime singleBankAt = DateTime.MinValue;

        /// <summary>The number in a text, with digits of any script; 0 when there is none or it is too long.</summary>
        internal static long Digits(string s)
        {
            // Digits are kept after clsAiMatch.Latin and everything else is dropped, so separate
            // digit groups join into one number. Example: 12-34 gives 1234, and a run of 19 or
            // more digits gives 0.
            string clean = new string(clsAiMatch.Latin(s ?? "").Where(char.IsDigit).ToArray());
            long n;
            return clean.Length > 0 && clean.Length <= 18 && long.TryParse(clean, out n) ? n : 0;
        }

        /// <summary>
        /// Finds the office bank a spoken name and number point at — the desktop forms work on BankId,
        /// so the assistant must never store just the name it heard. Digit groups (account number) and
        /// name words are matched independently, and ambiguity is never guessed: among several banks
        /// only a unique match is accepted.
        /// </summary>
        internal static TblBank FindBank(BellaVanRepositorydbmlDataContext db, string spoken)
        {
            // Uses the same own-account filter as SingleOwnBank. The banks are loaded into memory
            // so the matching below can call clsAiMatch.
            var own = db.TblBanks.Where(b => b.Recycle != (byte)ObvaVo.Windows.Enumaration.Recycle.Deleted && b.BankId > 0
                && (b.Type ?? (byte)ObvaVo.Windows.Enumaration.ManageBatnek.BankAccount) == (byte)ObvaVo.Windows.Enumaration.ManageBatnek.BankAccount).ToList();
            string latin = clsAiMatch.Latin(spoken ?? "");
            // Digits and words are split from the same Latin-normalized text, and a fixed set of
            // filler words is removed from the words.
            string digits = new string(latin.Where(char.IsDigit).ToArray());
            string[] words = clsAiMatch.Phonetic(new string(latin.Where(ch => !char.IsDigit(ch)).ToArray()))
                .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(w => w != "بانک" && w != "حساب" && w != "شماره" && w != "به" && w != "جاری").ToArray();
            // When nothing usable was spoken, the bank is accepted only if it is the only one; any
            // other count gives null.
            if (digits.Length == 0 && words.Length == 0)
                return own.Count == 1 ? own[0] : null;
            var matches = own.Where(b =>
            {
                /* Jari / BankCod go through clsAiMatch.Latin as well as the spoken side: an account
                   number typed in Persian digits must still be reachable by voice. */
                string hay = new string(clsAiMatch.Latin(b.Jari + " " + b.BankCod)
                    .Where(ch => char.IsDigit(ch) || ch == ' ').ToArray());
                string name = clsAiMatch.Phonetic(b.BankName + " " + b.Branch);
                // The spoken digits must appear as one unbroken run in Jari and BankCod once
                // spaces are removed, and every remaining word must appear in the phonetic bank
                // name plus branch. Example: spoken 4567 matches a Jari of 12 4567 89 through
                // 12456789.
                bool numberOk = digits.Length == 0 || hay.Replace(" ", "").Contains(digits);
                bool wordsOk = words.Length == 0 || words.All(w => name.Contains(w));
                return numberOk && wordsOk;
            }).ToList();
            // No match and several matches both give null. Review turns that into a refusal, and
            // WriteMoney and InsertCheck throw on it.
            return matches.Count == 1 ? matches[0] : null;
        }

        /// <summary>The cheque bank (type 1) whose name holds the spoken name; 0 when none.</summary>
        private static int CheckBank(BellaVanRepositorydbmlDataContext db, string spoken)
        {
            // The spoken name is made phonetic and the bank word is removed. Only type 1 banks are
            // searched, the first whose phonetic name contains the name is taken without any
            // ambiguity check, and an empty name gives 0.
            string name = clsAiMatch.Phonetic(spoken ?? "").Replace("بانک", "").Trim();
            if (name.Length == 0) return 0;
            return db.TblBanks.Where(b => b.Type == 1 && b.BankId > 0).ToList()
                     .Where(b => clsAiMatch.Phonetic(b.BankName ?? "").Contains(name))
                     .Select(b => b.BankId).FirstOrDefault();
        }

        /// <summary>The bank that card payments are recorded against: the first card reader's bank.</summary>
        private static int CardBank()
        {
            // Only the first card reader's bank is used. A missing or non-positive id throws,
            // which aborts any save in progress.
            int id = clsInvoicePayment.CardReaders().Select(r => r.BankId).FirstOrDefault();
            if (id <= 0) throw new InvalidOperationException(
                "برای دریافت یا پرداخت کارت، کارتخوانی (بانک خودمان) تعریف نشده است. " +
                "ابتدا در تعریف بانک، حساب کارتخوان را تعریف کنید.");
            return id;
        }

        /// <summary>
        /// Checks one cheque of the draft: a missing due date (the document date is used) or number is
        /// a warning, an invalid sayad id is refused, and for our own cheques the bank account must be
        /// known and the same leaf must not already be recorded.
        /// </summary>
        internal static string CheckProblem(AiCheck c, bool pay, DateTime docDate, List<string> warnings)
        {
            string label = "چک " + c.Amount.ToString("#,0.##", CultureInfo.InvariantCulture) +
                           (c.Number.Length > 0 ? " شماره " + c.Number : "");
            // A missing or unreadable due date is only a warning. InsertCheck falls back to the
            // document date in that case.
            if (CheckReports.ParseDate(c.DueDate) == null)
                warnings.Add(label + ": سررسید گفته نشد؛ تاریخ سند (" + clsDateInput.ToText(docDate) + ") گذاشته می\u200Cشود");
            // Digits also returns 0 for more than 18 digits, so such a number counts as not given.
            if (Digits(c.Number) == 0) warnings.Add(label + ": شماره چک گفته نشد");
            // A non-blank sayad id must pass validation or the cheque is refused. A blank one is
            // allowed.
            if (c.Sayad.Trim().Length > 0)
            {
                string sayadProblem = clsSayad.ValidateSayadId(c.Sayad);
                if (sayadProblem != null) return label + ": " + sayadProblem;
            }
            // Received cheques stop here. Our own cheques also need a bank account that can be
            // found and a cheque number.
            if (pay)
            {
                /* Our own cheque of the same account with the same serial, still live. */
                TblBank own = Db.Read(db => c.BankId > 0 ? db.TblBanks.FirstOrDefault(b => b.BankId == c.BankId)
                                                         : FindBank(db, c.Bank));
                if (own == null) return label + ": حساب بانکی خودمان برای این چک مشخص نیست.";
                long number = Digits(c.Number);
                // A missing number, only a warning above, becomes a refusal for our own cheques.
                if (number == 0) return label + ": شماره\u200Cی چک خودمان لازم است.";
                byte ownType = 1, exist = Exist;
                // A duplicate is one of our own cheques (type 1) on the same bank with the same
                // number, whose account document still has the Exist recycle value.
                bool duplicate = Db.Read(db => db.TblChecks.Any(x => x.CheckType == ownType && x.BankId == own.BankId
                    && x.CheckNumber == number && x.TblAccountDetail.TblAccount.Recycle == exist));
                if (duplicate)
                    return label + ": این برگ چک قبلاً در حساب " + (own.BankName ?? "").Trim() + " ثبت شده است.";
            }
            return null;
        }

        /// <summary>Saves the cheque row of a cheque line, with its status row and, when valid, its sayad record.</summary>
        internal static TblCheck InsertCheck(BellaVanRepositorydbmlDataContext db, TblAccountDetail debitRow,
            AiCheck c, bool pay, DateTime docDate, string source)
        {
            DateTime due = CheckReports.ParseDate(c.DueDate) ?? docDate;
            // Our own cheque must resolve to a bank or the save aborts. A received cheque uses the
            // given BankId or a match from CheckBank, which may be 0.
            TblBank own = pay ? (c.BankId > 0 ? db.TblBanks.FirstOrDefault(b => b.BankId == c.BankId)
                                              : FindBank(db, c.Bank)) : null;
            if (pay && own == null) throw new InvalidOperationException("حساب بانکی چک خودمان پیدا نشد.");
            byte refrence = (byte)(pay
                ? EnumarationAccount.Check_Refrence.Pardakhte_Checke_Khodeman  // our own cheque
                : EnumarationAccount.Check_Refrence.Daryafte_Check_Az_Moshtari);      // received cheque
            // The amount is rounded half away from zero to whole units. Branch and Jari come from
            // our bank only for our own cheques.
            TblCheck chk = new TblCheck
            {
                AccountDetailsID = debitRow.AccountDetailsID,
                Amount = (long)Math.Round(c.Amount, 0, MidpointRounding.AwayFromZero),
                BankId = pay ? own.BankId : (c.BankId > 0 ? c.BankId : CheckBank(db, c.Bank)),
                BranchName = pay ? own.Branch : null,
                CheckDate = due,
                CheckNumber = Digits(c.Number),
                CheckType = (byte)(pay ? 1 : 0),   // 1 our own cheque, 0 received
                Jari = pay ? (own.Jari ?? "0") : "0",
                ParentID = 0,
                RefrenceID = refrence,
                /* the cheque row keeps the raw sayad value in its description */
                Description = c.Sayad.Length > 0 ? "صیادی " + c.Sayad : null
            };
            db.TblChecks.InsertOnSubmit(chk);
            // Submitted so that CheckID exists for the status row and the sayad record.
            db.SubmitChanges();
            // The first status takes the same value as the cheque's reference kind. This row is
            // left pending and goes out with the caller's next SubmitChanges.
            db.TblCheckStatus.InsertOnSubmit(new TblCheckStatus { CheckID = chk.CheckID, CheckStatus = refrence });
            /* Only a valid sayad id is registered; otherwise the value stays in the description above. */
            if (clsSayad.ValidateSayadId(c.Sayad) == null)
                clsSayad.SaveCheck(c.Sayad, chk.CheckID, chk.CheckNumber, chk.Amount, chk.CheckDate,
                    chk.BankId, pay ? clsSayad.Direction.Issued : clsSayad.Direction.Received, source);
            return chk;
        }

        /// <remarks>
        /// Writes a receipt or payment document: one account with a creditor and a debit row for each
        /// cash, card, bank or cheque line. An invoice's own payment passes that invoice.
        /// </remarks>
        private static string WriteMoney(AiDraft d, bool pay, decimal cash, decimal card,
            TblInvoice invoice, string description)
        {
            BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            TblCustomer party = db.TblCustomers.FirstOrDefault(c => c.CustomerID == d.PartyId);
            if (party == null) throw new InvalidOperationException("طرف حساب پیدا نشد.");
            // Each tuple holds account id, bank id, amount and kind, and the kind becomes
            // PayReceiptID on both detail rows of that line.
            var lines = new List<Tuple<long, int, decimal, int>>(); // account, bank, amount, kind
            if (cash > 0)
            {
                // Cash goes to the account of the lowest-id valid till. No till, or a till without
                // an account, aborts the save.
                TblCash till = db.TblCashes.Where(c => c.Recycle == (byte)ObvaVo.Windows.Enumaration.Recycle.Valid)
                                 .OrderBy(c => c.CashID).FirstOrDefault();
                if (till == null || till.CustomerID == 0) throw new InvalidOperationException("صندوق تعریف نشده است؛ ابتدا صندوق را تعریف کنید.");
                lines.Add(Tuple.Create(till.CustomerID, 0, cash, 0));
            }
            if (card > 0)
            {
                int bankId = CardBank();
                TblBank terminal = db.TblBanks.FirstOrDefault(b => b.BankId == bankId);
                if (terminal == null || terminal.CustomerID == 0) throw new InvalidOperationException("حساب کارتخوان در تعریف بانک مشخص نشده است.");
                lines.Add(Tuple.Create(terminal.CustomerID, terminal.BankId, card, 1));
            }
            // Bank deposits and cheques belong only to stand-alone documents. An invoice's payment
            // carries just cash and card.
            if (invoice == null)
                foreach (AiDeposit deposit in d.Deposits())
                {
                    TblBank bank = FindBank(db, deposit.BankName);
                    if (bank == null) throw new InvalidOperationException("بانک «" + deposit.BankName + "» پیدا نشد.");
                    lines.Add(Tuple.Create((long)bank.CustomerID, (int)bank.BankId, deposit.Amount, 1));
                }
            /* Cheques ride along as their own line on the fixed cheque account, and each cheque gets
               its checks row once the line's rows are written. */
            List<AiCheck> checks = invoice == null
                ? d.Checks.Where(c => c.Amount > 0).ToList() : new List<AiCheck>();
            if (checks.Count > 0)
            {
                // All cheques share one line on a fixed account from the chart of accounts: our
                // own cheques for payments and receivable notes for receipts. Kind 2 or 6 marks
                // that line.
                long checkAccountId = pay ? (long)EnumarationAccount.Main_cod.Pardakhte_ChekeKhodeman
                                          : (long)EnumarationAccount.Main_cod.AsnadeDaryafti;
                long checkCustomer = db.TblCustomers.Where(c => c.CustomerID == checkAccountId)
                                       .Select(c => c.CustomerID).FirstOrDefault();
                if (checkCustomer == 0)
                    throw new InvalidOperationException(pay ? "حساب «پرداخت چک خودمان» در کدینگ پیدا نشد."
                                                            : "حساب «اسناد دریافتنی» در کدینگ پیدا نشد.");
                // Example: cheques of 1,000 and 2,500 become one line of 3,500. Cheques with an
                // amount of 0 or less were filtered out above.
                lines.Add(Tuple.Create(checkCustomer, 0, checks.Sum(c => c.Amount), pay ? 2 : 6));
            }
            EnumarationAccount.AccountNoeSanad docType = pay ? EnumarationAccount.AccountNoeSanad.Pardakht
                                                             : EnumarationAccount.AccountNoeSanad.Daryaft;
            /* Drawn from the shared counter (see clsMainDocument.NewDocumentID). */
            long mainDocumentId = clsMainDocument.NewDocumentID((Invoice_And_PayReceipt_Type)(byte)docType,
                party.CustomerID, clsMainDocument.MaxDocumentSerialNumber(), 0);
            // An explicit description wins. Otherwise an invoice payment names the action and the
            // invoice number, and a stand-alone document gets the bot or assistant note.
            string desc = description.Length > 0 ? description
                : invoice != null ? (pay ? "پرداخت وجه " : "دریافت وجه ") + clsAiAssistant.ActionTitle(d.Action) +
                  " شماره " + invoice.DocumentNumber
                : d.BotChat != 0 ? "ثبت با ربات دستیار هوشمند" : "ثبت با دستیار هوشمند";
            // An invoice payment takes the invoice's date, its number as BillNumber and its id as
            // DraftID. DraftID is what a later correction uses to move this document to the new
            // invoice.
            TblAccount account = new TblAccount
            {
                StoreID = clsPublic.StoreId,
                MainDocumentID = mainDocumentId,
                Recycle = (byte)ObvaVo.Windows.Enumaration.Recycle.Valid,
                CustomerID = party.CustomerID,
                AccountDate = invoice != null ? invoice.InvoiceDate : d.Date,
                Description = desc.Length > 250 ? desc.Substring(0, 250) : desc,
                DocumentNumber = new clsAccount().MaxDocumentNumber(),
                UserID = clsPublic.shortUserID,
                AccountDateTimeRegister = clsPublic.ServerDateTim(),
                AccountType = (byte)docType,
                BillNumber = invoice != null ? invoice.DocumentNumber : 0,
                DraftID = invoice != null ? invoice.InvoiceID : 0,
                Automatic = 0
            };
            db.TblAccounts.InsertOnSubmit(account);
            // Submitted first so that AccountID is generated for the detail rows.
            db.SubmitChanges();
            if (invoice == null)                  // stand-alone document: the caller reads these back
            {
                lastAccountId = account.AccountID;
                lastNumber = account.DocumentNumber;
            }
            int index = 1;
            foreach (Tuple<long, int, decimal, int> line in lines)
            {
                // For a receipt, the line's account is debited and the party credited; for a
                // payment it is the other way round. Each line writes a creditor row and a debit
                // row with the same RowIndex and the same debit and creditor ids.
                long debit = pay ? party.CustomerID : line.Item1;
                long creditor = pay ? line.Item1 : party.CustomerID;
                bool cheques = line.Item4 == 6 || line.Item4 == 2;
                /* PayReceiptID marks the kind of line: 0 cash, 1 card or bank, 2/6 cheques. */
                db.TblAccountDetails.InsertOnSubmit(new TblAccountDetail
                {
                    AccountID = account.AccountID, BankId = line.Item2,
                    Creditor = line.Item3, Debit = 0, DraftCostID = 0,
                    RowDescription = line.Item4 == 0 ? (pay ? "پرداخت نقد" : "دریافت نقد")
                                   : (cheques ? checks.Count + (pay ? " فقره اسناد خودمان"
                                                                    : " فقره اسناد مشتری") : ""),
                    CreditorID = creditor, DebitID = debit, PayReceiptID = line.Item4, RowIndex = index
                });
                // The debit row is kept in a variable because the cheque rows attach to it.
                TblAccountDetail deposit = new TblAccountDetail
                {
                    AccountID = account.AccountID, BankId = line.Item2,
                    Creditor = 0, Debit = line.Item3, DraftCostID = 0,
                    RowDescription = line.Item4 == 0 ? (pay ? "پرداخت نقد" : "دریافت نقد")
                                   : (cheques ? checks.Count + (pay ? " فقره اسناد خودمان"
                                                                    : " فقره اسناد مشتری") : ""),
                    CreditorID = creditor, DebitID = debit, PayReceiptID = line.Item4, RowIndex = index
                };
                db.TblAccountDetails.InsertOnSubmit(deposit);
                index++;
                if (cheques)
                {
                    // The debit row is submitted so its id exists before the cheques refer to it.
                    // Every cheque of the document attaches to this one row.
                    db.SubmitChanges();
                    foreach (AiCheck c in checks)
                        InsertCheck(db, deposit, c, pay, account.AccountDate,
                            d.Mobile ? "ثبت با اپ موبایل" : "ثبت با دستیار هوشمند");
                }
            }
            db.SubmitChanges();
            // The total in the result covers cash, card, bank and cheque lines together.
            decimal total = lines.Sum(r => r.Item3);
            return (pay ? "پرداخت" : "دریافت") + " شماره " + account.DocumentNumber + " — " +
                   (party.CustomerName ?? "").Trim() + " " +
                   total.ToString("#,0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Opens an invoice draft in the invoice form for the user to finish.
        /// </summary>
        public static System.Windows.Forms.Form OpenInForm(AiDraft d)
        {
            // Only invoice drafts with a party can open the form; anything else returns null.
            if (!d.IsInvoice || d.PartyId <= 0) return null;
            // InvoiceType already maps pre_invoice to PreInvoice, so both branches give the same
            // type.
            var edit = new AiInvoiceDraft
            {
                CustomerID = d.PartyId,
                Date = d.Date,
                InvoiceDiscount = d.InvoiceDiscount,
                Type = d.Action == "pre_invoice" ? Invoice_And_PayReceipt_Type.PreInvoice
                                                 : InvoiceType(d.Action)
            };
            // Rows without a product are dropped, a row on the default price passes 0 as its
            // price, and the two tax percents are added into one.
            foreach (AiDraftRow row in d.Rows.Where(x => x.ProductId > 0))
                edit.Rows.Add(new AiInvoiceDraft.Row
                {
                    ProductID = row.ProductId,
                    Quantity = row.Quantity,
                    UnitPrice = row.DefaultPrice ? 0 : row.UnitPrice,
                    DiscountAmount = row.RowDiscount,
                    TaxPercent = row.TaxPercent + row.TaxCityPercent,
                    Description = row.RowDescription ?? ""
                });
            return frmInvoice.ForAiCommand(edit);
        }
    }
}
