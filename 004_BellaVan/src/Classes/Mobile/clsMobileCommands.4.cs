/*
 * Carries out commands sent from the phone. It can rebuild a receipt or payment document with
 * changed rows and cheques, attach a photo to a product or a person, recognise note commands and
 * parse dates. Both write commands follow the same path. They check the input and the caller's
 * permissions, and any failed check returns a Reject reply. If the database has unsaved changes
 * they answer "busy". Otherwise they run one Db.SaveQuiet with clsPublic.shortUserID switched to
 * the phone user and restored afterwards. On failure they first look for a reply already stored
 * under the command id and return it as a duplicate before reporting an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using BellaVan.Classes.Ai;
using BellaVan.Core;
using BellaVan.CustomForms;

namespace BellaVan.Classes.Mobile
{
    internal static partial class clsMobileCommands
    {
        /// <summary>
        /// Edits a receipt or payment by rebuilding it. The old document is retired and the new
        /// one, under the same number, is inserted with its rows, all inside one save. The reply
        /// carries the new id and its version. Account type 9 is handled as a payment; any other
        /// type is built back as type 8.
        /// </summary>
        private static JObject EditMoney(Guid id, string kind, string device, short userId,
                                         JObject data, TblAccount acc, AccessCheck access, long baseVersion)
        {
            // The pay flag steers several later choices. It picks the permission key and which
            // side of each old credit row holds the money account: CreditorID for payments,
            // DebitID for receipts. It also picks the cheque coding (59 or 48) and the row kinds
            // (2 or 6).
            bool pay = acc.AccountType == 9;
            long oldId = acc.AccountID;

            // A non-null result from CheckCurrent ends the command with that reply before any
            // permission check runs.
            JObject moved = CheckCurrent(id, "Account", oldId, baseVersion, acc.Recycle, 0);
            if (moved != null)
                return moved;

            // There are two gates here: the edit permission for this document kind, then access to
            // the document's current party. The new party gets its own access check further down.
            if (!access.Can(pay ? "doc.pay.edit" : "doc.receipt.edit"))
                return Reject(id, kind, device, userId, "دسترسی اصلاح این سند داده نشده است.", null);
            if (!access.CanUseAccount(acc.CustomerID))
                return Reject(id, kind, device, userId, "دسترسی به حساب این سند داده نشده است.", null);

            // A document registered as the owner of a custom-form record cannot be rebuilt from
            // the phone.
            if (CustomFormDb.FindOwner(3, oldId) != null)
                return Reject(id, kind, device,
                    userId, "این سند از یک فرم سفارشی ثبت شده و فقط از همان فرم قابل تغییر است.", null);

            // The installment lookup is keyed by document number, not id. Any covered installment
            // count above zero refuses the edit.
            AccountEditScope installment = new AccountEditScope { number = acc.DocumentNumber };
            if (Db.Read(installment.InstallmentPayCount) > 0)
                return Reject(id, kind, device, userId,
                    "این سند قسط یک پرونده اقساط را پوشانده؛ در دسکتاپ از مدیریت اقساط انجام شود.", null);

            // ردیف‌های واقعی سند
            string cashProblem;
            // MoneyPairs gives null and fills cashProblem when the stored rows cannot be read as
            // pairs; that text becomes the rejection message.
            var pairs = MoneyPairs(acc, out cashProblem);
            if (pairs == null)
                return Reject(id, kind, device, userId, cashProblem, null);

            // طرف حساب و مشخصات سند — پیش‌فرض چیزی تغییر نمی‌کند
            long party = acc.CustomerID;
            // A missing partyId, or a JSON null, keeps the current party. Any other value is read
            // with Long.
            if (data["partyId"] != null && data["partyId"].Type != JTokenType.Null)
                party = Long(data["partyId"]);

            // The chosen party must exist and not be in the recycle bin. This applies even when
            // the party is unchanged.
            var person = Db.Read(dx => dx.TblCustomers.FirstOrDefault(c => c.CustomerID == party));
            if (person == null || person.Recycle)
                return Reject(id, kind, device, userId, "طرف حساب پیدا نشد.", null);
            if (!access.CanUseAccount(party))
                return Reject(id, kind, device, userId, "دسترسی به حساب «"
                    + (person.CustomerName ?? "").Trim() + "» داده نشده است.", null);

            // A blank date keeps the old one. Otherwise it is parsed with the invariant culture
            // and must fall in the years 1900 to 2200, so "1899-12-30" is rejected.
            DateTime date = acc.AccountDate;
            string rawDate = (string)data["date"];
            if (!string.IsNullOrWhiteSpace(rawDate))
            {
                if (!DateTime.TryParse(rawDate, System.Globalization.CultureInfo.InvariantCulture,
                                       System.Globalization.DateTimeStyles.None, out date)
                    || date.Year < 1900 || date.Year > 2200)
                    return Reject(id, kind, device, userId,
                        "تاریخ سند نادرست است (قالب درست: 2026-11-03).", null);
            }
            // A present description is trimmed, a missing or null one keeps the stored text, and
            // either way it is cut to 250 characters. A 300-character text keeps its first 250.
            string description = data["description"] != null && data["description"].Type != JTokenType.Null
                ? ((string)data["description"] ?? "").Trim()
                : (acc.Description ?? "");
            description = description.Length <= 250 ? description : description.Substring(0, 250);

            // اعداد جدید ردیف‌ها
            var amounts = new Dictionary<int, decimal>();   // ردیف قبلی ← مبلغ جدید
            // Without "lines", every non-cheque row keeps its amount. With "lines", only the rows
            // listed end up in amounts, so a cash or bank row left out of the list is dropped from
            // the new document.
            JArray lines = data["lines"] as JArray;
            if (lines == null)
            {
                foreach (var old in pairs.Where(p => !p.IsCheck)) amounts[old.Index] = old.Amount;
            }
            else
            {
                // مبلغ ردیف چک از lines عوض نمی‌شود؛ مبلغ چک را addChecks / removeChecks تعیین می‌کند.
                foreach (JObject line in lines.OfType<JObject>())
                {
                    // The amount is rounded to a whole number with halves away from zero: 1500.5
                    // becomes 1501 and 1500.4 becomes 1500.
                    int index = (int)Long(line["index"]);
                    decimal amount = Math.Round(Dec(line["amount"]), 0, MidpointRounding.AwayFromZero);
                    // The index must name an existing non-cheque row, appear once, and carry a
                    // positive amount. A row is removed by leaving it out, not by sending zero.
                    MoneyPair old = pairs.FirstOrDefault(p => p.Index == index);
                    if (old == null)
                        return Reject(id, kind, device, userId,
                            "ردیف شماره " + index + " در این سند نیست.", null);
                    if (old.IsCheck)
                        return Reject(id, kind, device, userId, "مبلغ ردیف چک (شماره " + index
                            + ") را lines عوض نمی‌کند؛ چک را با removeChecks / addChecks عوض کنید.", null);
                    if (amounts.ContainsKey(index))
                        return Reject(id, kind, device, userId, "ردیف شماره " + index + " دو بار آمده است.", null);
                    if (amount <= 0)
                        return Reject(id, kind, device, userId,
                            "مبلغ ردیف شماره " + index + " باید بیشتر از صفر باشد.", null);
                    amounts[index] = amount;
                }
            }

            // ردیف‌های نقدی و بانکی که می‌مانند
            var items = new List<MoneyItem>();
            // Kept rows copy their account, bank, row kind and row text from the old credit row.
            // Only the amount comes from the request.
            foreach (var old in pairs.Where(p => !p.IsCheck && amounts.ContainsKey(p.Index)))
            {
                items.Add(new MoneyItem
                {
                    Old = old,
                    Amount = amounts[old.Index],
                    AccountId = pay ? old.Credit.CreditorID : old.Credit.DebitID,
                    BankId = old.Credit.BankId,
                    Kind = old.Credit.PayReceiptID,
                    Text = old.Credit.RowDescription
                });
            }

            // ردیف‌های تازه
            JArray additions = data["newLines"] as JArray;
            if (additions != null)
            {
                foreach (JObject line in additions.OfType<JObject>())
                {
                    // The method is trimmed and lower-cased, so " Cash" is accepted as "cash".
                    string method = ((string)line["method"] ?? "").Trim().ToLowerInvariant();
                    decimal amount = Math.Round(Dec(line["amount"]), 0, MidpointRounding.AwayFromZero);
                    if (amount <= 0)
                        return Reject(id, kind, device, userId, "مبلغ ردیف تازه باید بیشتر از صفر باشد.", null);
                    if (method == "cash")
                    {
                        // Cash lines post to the customer account of the first cash-box row with
                        // kind 0 and no bank. A cash box whose CustomerID is 0 counts as
                        // undefined.
                        var cash = Db.Read(dx => dx.TblCashes.FirstOrDefault());
                        if (cash == null || cash.CustomerID == 0)
                            return Reject(id, kind, device, userId, "صندوق تعریف نشده است؛ ابتدا صندوق را تعریف کنید.", null);
                        items.Add(new MoneyItem { Amount = amount, AccountId = cash.CustomerID, BankId = 0,
                                                  Kind = 0, Text = pay ? "پرداخت نقد" : "دریافت نقد" });
                    }
                    else if (method == "bank")
                    {
                        // Bank lines post to the customer account of the named bank with kind 1.
                        // An unknown bankId, or a bank without an account, rejects the whole
                        // command.
                        int bankId = (int)Long(line["bankId"]);
                        var bank = Db.Read(dx => dx.TblBanks.FirstOrDefault(b => b.BankId == bankId));
                        if (bank == null || bank.CustomerID == 0)
                            return Reject(id, kind, device, userId,
                                "حساب بانکی خودمان برای ردیف تازه پیدا نشد.", null);
                        items.Add(new MoneyItem { Amount = amount, AccountId = bank.CustomerID, BankId = bank.BankId,
                                                  Kind = 1, Text = "" });
                    }
                    else
                        return Reject(id, kind, device, userId,
                            "روش ردیف تازه باید cash یا bank باشد.", null);
                }
            }

            // چک‌هایی که برداشته می‌شوند — فقط فقره‌هایی که گردش نخورده‌اند
            var removeChecks = new HashSet<long>();
            // The HashSet folds repeated ids together. Every id must belong to one of this
            // document's cheques and pass CheckUntouched; one failure rejects everything.
            JArray removes = data["removeChecks"] as JArray;
            if (removes != null)
                foreach (JToken t in removes) removeChecks.Add(Long(t));
            foreach (long checkId in removeChecks)
            {
                TblCheck hit = pairs.SelectMany(p => p.Checks).FirstOrDefault(c => c.CheckID == checkId);
                if (hit == null)
                    return Reject(id, kind, device, userId, "چک شماره‌ی شناسه " + checkId
                        + " در این سند نیست.", null);
                if (!CheckUntouched(hit))
                    return Reject(id, kind, device, userId, "چک شماره " + hit.CheckNumber
                        + " بعد از ثبت این سند گردش خورده (واگذار، وصول، برگشت و ...)؛ اول گردش آن را حذف کنید.", null);
            }

            // چک‌های تازه
            var newChecks = new List<AiCheck>();
            JArray news = data["addChecks"] as JArray;
            if (news != null && news.Count > 0)
            {
                string checkProblem;
                // ParseChecks is told whether the cheques are received (!pay) and returns null
                // with a message on bad input.
                newChecks = ParseChecks(news, !pay, out checkProblem);
                if (newChecks == null)
                    return Reject(id, kind, device, userId, checkProblem, null);
                var seen = new List<string>();
                foreach (AiCheck c in newChecks)
                {
                    // Each new cheque is checked against the document date, with one shared list
                    // passed to every call.
                    string problem = clsAiPosting.CheckProblem(c, pay, date, seen);
                    if (problem != null)
                        return Reject(id, kind, device, userId, problem, null);
                }
                // For payments, two new cheques with the same number are refused within one
                // request.
                if (pay && newChecks.GroupBy(c => c.Number)
                                    .Any(g => g.Count() > 1))
                    return Reject(id, kind, device, userId, "یک برگ چک در این درخواست دو بار آمده است.", null);
            }

            // All cheques, kept and new, go into a single cheque row whose amount is their sum.
            // For example, kept cheques of 2,000,000 and a new one of 3,000,000 give 5,000,000 and
            // the text "2 فقره ...". If every cheque is removed and none added, the sum is 0 and
            // no cheque row is written.
            var checkPair = pairs.FirstOrDefault(p => p.IsCheck);
            if (checkPair != null || newChecks.Count > 0)
            {
                var item = new MoneyItem { Old = checkPair };
                if (checkPair != null)
                    item.KeepChecks = checkPair.Checks.Where(c => !removeChecks.Contains(c.CheckID)).ToList();
                item.NewChecks = newChecks;
                item.Amount = item.KeepChecks.Sum(c => c.Amount) + newChecks.Sum(c => c.Amount);
                if (item.Amount > 0)
                {
                    int accountCode = pay ? 59 : 48;     // TblCoding: 59 پرداخت چک خودمان، 48 اسناد دریافتنی
                    // An existing cheque row keeps its old account. Only a document that gains its
                    // first cheque looks up the account from the coding, and a result of 0 means
                    // it was not found.
                    long accountId = checkPair != null
                        ? (pay ? checkPair.Credit.CreditorID : checkPair.Credit.DebitID)
                        : Db.Read(new CheckAccountScope { checkAccountId = accountCode }.FindCustomerId);
                    if (accountId == 0)
                        return Reject(id, kind, device, userId,
                            pay ? "حساب «پرداخت چک خودمان» در کدینگ پیدا نشد."
                                : "حساب «اسناد دریافتنی» در کدینگ پیدا نشد.", null);
                    item.AccountId = accountId;
                    item.Kind = pay ? 2 : 6;
                    int count = item.KeepChecks.Count + newChecks.Count;
                    item.Text = count + (pay ? " فقره اسناد خودمان" : " فقره اسناد مشتری");
                    items.Add(item);
                }
            }

            // Removing every cash, bank and cheque row is refused; deleting the document is the
            // way to empty it.
            if (items.Count == 0)
                return Reject(id, kind, device, userId, "سند باید دست‌کم یک ردیف داشته باشد (برای برداشتن کل سند آن را حذف کنید).", null);

            long oldMainId = acc.MainDocumentID;
            byte accountType = (byte)(pay ? 9 : 8);
            // The document total is the sum of every row built above, cheque row included.
            decimal total = items.Sum(i => i.Amount);

            // Currency lines and tracking codes are read before the save because the old document
            // is retired inside it. A failure while loading tracking leaves the list empty, so no
            // codes are carried over.
            var oldCurrency = clsCurrency.Enabled ? clsCurrency.LoadDoc(2, oldId) : null;
            var oldTracking = new List<clsPayTracking.RowCode>();
            try { oldTracking = clsPayTracking.Load(oldId); } catch (Exception) { }

            // Nothing is written while the database has unsaved changes; the "busy" reply tells
            // the phone to retry.
            if (Db.HasPendingChanges())
                return Reply(id, "busy", "الان کاربری در برنامه مشغول ثبت است؛ چند لحظه بعد دوباره تلاش می‌شود.");

            // The save re-checks the version inside it (a change sets changed, and the caller
            // reports a conflict instead of an error), retires the old document and writes the new
            // one with its rows, cheques, tracking codes and currency, and records the reply.
            AccountEditScope edit = new AccountEditScope
            {
                number = acc.DocumentNumber, party = party, amounts = amounts, removeChecks = removeChecks,
                oldId = oldId, baseVersion = baseVersion, oldMainId = oldMainId, accountType = accountType,
                pay = pay, date = date, description = description, items = items, tracking = oldTracking,
                oldCurrency = oldCurrency, total = total, person = person,
                id = id, device = device, kind = kind, userId = userId
            };
            // The user id is swapped only around the save and restored in finally, even when the
            // save throws.
            short previousUser = clsPublic.shortUserID;
            clsPublic.shortUserID = userId;
            bool ok;
            string message;
            try
            {
                ok = Db.SaveQuiet(edit.ReplaceInTransaction, out message);
            }
            finally { clsPublic.shortUserID = previousUser; }

            // Failures are sorted in a fixed order. A version change found inside the save becomes
            // a conflict. Otherwise, a reply already stored for this command id, unless it is in
            // "review", is returned marked duplicate. Only then is an error reported, with the
            // save's message or a generic text.
            if (!ok)
            {
                // ممیزی دوباره‌ی داخل تراکنش شکست خورد — باید قبل از تصمیم روی خطا بررسی شود
                if (edit.changed)
                    return Conflict(id, "Account", oldId, 0);

                JObject saved = Stored(id);
                if (saved != null && (string)saved["state"] != "review")
                { saved["duplicate"] = true; return saved; }

                return Reply(id, "error", string.IsNullOrWhiteSpace(message)
                    ? "ذخیره با خطا متوقف شد؛ چیزی تغییر نکرد (جزئیات در لاگ برنامه)."
                    : message.Trim());
            }
            // Success is reported by Finish, using the text the save set on edit.
            return Finish(id, kind, device, userId, "Account", oldId, baseVersion, 0, edit.text, null, null);
        }


        // ================================================================
        //  عکس کالا و شخص
        // ================================================================

        private static JObject Photo(Guid id, string kind, string device, short userId, JObject data)
        {
            // Photo takes a product or person id and a Base64 image. It checks the target, stores
            // the image, records the reply inside one save, then writes an audit line.
            if (data == null)
                return Reject(id, kind, device, userId, "داده فرمان خالی است.", null);

            // The target is compared lower-cased, so "Product" is accepted; any other value is
            // rejected.
            string target = (StringOf(data["target"]) ?? "").ToLowerInvariant();
            if (target != "product" && target != "customer")
                return Reject(id, kind, device, userId,
                              "نوع رکورد عکس (target) باید product یا customer باشد.", null);
            bool customer = target == "customer";

            AccessCheck access = clsAccess.For(userId);
            if (!access.Can(customer ? "def.customer.open" : "def.product.open"))
                return Reject(id, kind, device, userId,
                              "دسترسی به تعریف " + (customer ? "اشخاص" : "کالا") + " داده نشده است.", null);

            // A missing or non-positive entityId is rejected before any database read.
            long entityId = Long(data["entityId"]);
            if (entityId <= 0)
                return Reject(id, kind, device, userId, "شناسه رکورد (entityId) مشخص نیست.", null);

            // هدف باید موجود و از بازیافت بیرون باشد؛ روی رکورد حذف شده عکس گذاشته نمی‌شود
            string name;
            if (customer)
            {
                var person = Db.Read(delegate(BellaVanRepositorydbmlDataContext db)
                {
                    return db.TblCustomers.FirstOrDefault(c => c.CustomerID == entityId);
                });
                if (person == null || person.Recycle)
                    return Reject(id, kind, device, userId, "شخص پیدا نشد یا حذف شده است.", null);
                // Only customer rows with type code 1 take a photo; other codes are treated as
                // accounts, as the message says.
                if (person.CustomerTypeCode != 1)
                    return Reject(id, kind, device, userId,
                                  "این رکورد یک حساب است، نه شخص؛ برای آن عکس گذاشته نمی‌شود.", null);
                if (!access.CanUseAccount(entityId))
                    return Reject(id, kind, device, userId, "دسترسی به حساب این شخص داده نشده است.", null);
                name = (person.CustomerName ?? "").Trim();
            }
            else
            {
                var product = Db.Read(delegate(BellaVanRepositorydbmlDataContext db)
                {
                    return db.TblProducts.FirstOrDefault(p => p.ProductID == entityId);
                });
                // A product with Recycle equal to 3 counts as deleted, and group products cannot
                // take a photo.
                if (product == null || product.Recycle == 3)
                    return Reject(id, kind, device, userId, "کالا پیدا نشد یا حذف شده است.", null);
                if (product.IsGroup)
                    return Reject(id, kind, device, userId,
                                  "این رکورد گروه کالاست؛ برای آن عکس گذاشته نمی‌شود.", null);
                name = (product.ProductName ?? "").Trim();
            }

            byte[] bytes;
            // Text that is not valid Base64 is rejected. The size is then bounded on both sides,
            // and the over-size message shows kilobytes: 2,621,440 bytes is reported as 2560.
            try { bytes = Convert.FromBase64String(StringOf(data["photo"])); }
            catch (FormatException) { return Reject(id, kind, device, userId, "عکس فرستاده‌شده خوانده نشد.", null); }
            if (bytes.Length < 100)
                return Reject(id, kind, device, userId, "عکس فرستاده‌شده خالی است.", null);
            if (bytes.Length > MaxPhotoBytes)
                return Reject(id, kind, device, userId,
                              "عکس بزرگ‌تر از حد مجاز است (" + (bytes.Length / 1024) + " کیلوبایت)؛ گوشی باید آن را کوچک‌تر بفرستد.", null);

            string extension;
            // ImageProblem checks the real image format, not the claimed one, and also supplies
            // the file extension.
            string problem = ImageProblem(bytes, out extension);
            if (problem != null)
                return Reject(id, kind, device, userId, problem, null);

            if (Db.HasPendingChanges())
                return Reply(id, "busy", "الان کاربری در برنامه مشغول ثبت است؛ چند لحظه بعد دوباره تلاش می‌شود.");

            // The stamp uses local time in the yyyyMMdd_HHmmss pattern with invariant digits. It
            // names both the product file and the archived person photo.
            string stamp = DateTime.Now.ToString("yyyyMMdd_HHmmss", System.Globalization.CultureInfo.InvariantCulture);
            string file = null;

            short previousUser = clsPublic.shortUserID;
            clsPublic.shortUserID = userId;
            bool ok;
            string message;
            try
            {
                // Product photos go to disk before the save. The name is "m", the product id, the
                // stamp, the first six hex digits of the command id and the extension. The id part
                // keeps two commands in the same second apart.
                if (!customer)
                {
                    string folder = System.IO.Path.Combine(
                        System.Windows.Forms.Application.StartupPath, "Images", "ProductImage");
                    System.IO.Directory.CreateDirectory(folder);
                    string fileName = "m" + entityId + "_" + stamp + "_" + id.ToString("N").Substring(0, 6) + extension;
                    file = System.IO.Path.Combine(folder, fileName);
                    System.IO.File.WriteAllBytes(file, bytes);
                }

                // The delegate captures the full file path through row.
                string row = file;
                // Inside the save, a product row gets Image1 as a relative
                // "~/Images/productImage/" path and Image2 as the full disk path. A person gets an
                // archive entry instead. The reply, with the entity's version read inside the
                // save, is recorded in the same save.
                ok = Db.SaveQuiet(delegate()
                {
                    BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
                    if (!customer)
                        db.ExecuteCommand(
                            "UPDATE dbo.TblProduct SET Image1 = {0}, Image2 = {1} WHERE ProductID = {2}",
                            "~/Images/productImage/" + System.IO.Path.GetFileName(row), row, entityId);
                    else
                        WritePersonPhoto(db, entityId, name, bytes, extension, stamp);

                    JObject photoResult = Reply(id, "done", null);
                    photoResult["text"] = (customer ? "عکس شخص " : "عکس کالای ") + name;
                    photoResult["entity"] = new JObject
                    {
                        { "type", customer ? "Customer" : "Product" },
                        { "id", entityId },
                        { "version", VersionInTransaction(customer ? "Customer" : "Product", entityId) }
                    };
                    RecordInTransaction(id, device, kind, userId, 1, photoResult);
                    return true;
                }, out message);
            }
            catch (Exception owner)
            {
                // Any exception, from the file write or from the save, is logged and treated as a
                // failed save with its message.
                clsErrorLog.Write(owner, "نوشتن عکس گوشی");
                ok = false;
                message = owner.Message;
            }
            finally { clsPublic.shortUserID = previousUser; }

            if (!ok)
            {
                // As in EditMoney, a stored non-review reply for this command id is returned as a
                // duplicate first. Otherwise the product file written for this attempt is deleted,
                // ignoring any delete failure, and an error is returned.
                JObject saved = Stored(id);
                if (saved != null && (string)saved["state"] != "review")
                { saved["duplicate"] = true; return saved; }

                if (file != null)
                    try { System.IO.File.Delete(file); } catch (Exception) { }

                return Reply(id, "error", string.IsNullOrWhiteSpace(message)
                    ? "عکس ذخیره نشد؛ چیزی ثبت نشد (جزئیات در لاگ برنامه)."
                    : message.Trim());
            }
            // After a successful save the shared state is reset. The reply is then re-read from
            // storage, with a plain "done" reply if none is found. The audit text adds the device
            // only when one is given.
            Db.ResetShared();

            JObject result = Stored(id) ?? Reply(id, "done", null);
            clsAuditLog.Write("اصلاح", PhotoMark, id.ToString(),
                (string)result["text"] + (device.Length > 0 ? " (دستگاه " + device + ")" : "") + " — فرمان " + kind);
            return result;
        }

        /// <summary>
        /// Returns null for an acceptable image, or a message otherwise. extension is set to ".jpg"
        /// or ".png" from the decoded format, and stays ".jpg" whenever a message is returned.
        /// </summary>
        private static string ImageProblem(byte[] bytes, out string extension)
        {
            extension = ".jpg";
            try
            {
                // The image is decoded with validation on, so a truncated or corrupt file throws
                // and ends in the catch.
                using (var stream = new System.IO.MemoryStream(bytes))
                using (var image = System.Drawing.Image.FromStream(stream, false, true))
                {
                    if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
                        extension = ".jpg";
                    else if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
                        extension = ".png";
                    else
                        return "فقط عکس JPEG یا PNG پذیرفته می‌شود.";
                    // Each side must be 8 to 8000 pixels: 4000×3000 passes, 9000×10 fails.
                    if (image.Width < 8 || image.Height < 8 || image.Width > 8000 || image.Height > 8000)
                        return "اندازه‌ی عکس نادرست است (" + image.Width + "×" + image.Height + ").";
                }
                return null;
            }
            catch (Exception) { return "فایل فرستاده‌شده عکس سالم نیست."; }
        }

        /// <summary>
        /// Stores a person's photo inside the archive tables, under an archive title named
        /// PersonPhotoTitle. Older photo archives of that person are replaced. It runs on the
        /// context passed in, inside the caller's save.
        /// </summary>
        private static void WritePersonPhoto(BellaVanRepositorydbmlDataContext db, long customerId, string personName,
                                             byte[] bytes, string extension, string stamp)
        {
            TblArchiveTitle title = db.TblArchiveTitles.FirstOrDefault(t => t.ArchiveTitleName == PersonPhotoTitle);
            // If the title does not exist yet, it is created at the top level with the importance
            // of the lowest grade, or 0 when none exist. It is submitted at once so its generated
            // id can be used below.
            if (title == null)
            {
                int importance = db.TblImportances.OrderBy(i => i.ImportanceGrade)
                                                  .Select(i => (int?)i.ImportanceID).FirstOrDefault() ?? 0;
                title = new TblArchiveTitle
                {
                    ArchiveTitleName = PersonPhotoTitle,
                    ArchiveTitleParentID = 0,
                    ArchiveDescription = "",
                    DateOfCreate = DateTime.Now,
                    ImportanceID = importance
                };
                db.TblArchiveTitles.InsertOnSubmit(title);
                db.SubmitChanges();
            }

            // Only archives of this person under that title marked with PhotoMark are replaced;
            // other archives of the person are left alone.
            List<TblArchiveMain> previous = db.TblArchiveMains.Where(m => m.CustomerID == customerId
                                              && m.ArchiveTitleID == title.ArchiveTitleID
                                              && m.ArchiveDescription == PhotoMark).ToList();
            if (previous.Count > 0)
            {
                List<long> ids = previous.Select(m => m.ArchiveMainID).ToList();
                // Detail rows are deleted and submitted before their main rows, since they point
                // at them by ArchiveMainID.
                db.TblArchiveDetails.DeleteAllOnSubmit(
                    db.TblArchiveDetails.Where(d => ids.Contains(d.ArchiveMainID)).ToList());
                db.SubmitChanges();
                db.TblArchiveMains.DeleteAllOnSubmit(previous);
                db.SubmitChanges();
            }

            // If the proposed number is already taken, the highest number plus one is used: with
            // 57 taken and a maximum of 80, the number becomes 81.
            long number = clsArchive.NextDocumentNumber();
            if (db.TblArchiveMains.Any(m => m.DocumentNumber == number))
                number = (db.TblArchiveMains.Max(m => (long?)m.DocumentNumber) ?? 0) + 1;

            // The archive name is the title, plus " - " and the person's name when there is one,
            // cut to 250 characters.
            string displayName = PersonPhotoTitle + (personName.Length == 0 ? "" : " - " + personName);
            var main = new TblArchiveMain
            {
                DocumentNumber = number,
                CustomerID = customerId,
                CountOfChange = 0,
                ArchiveTitleID = title.ArchiveTitleID,
                ArchiveName = displayName.Length > 250 ? displayName.Substring(0, 250) : displayName,
                ArchiveDescription = PhotoMark,
                ArchiveDate = DateTime.Now
            };
            db.TblArchiveMains.InsertOnSubmit(main);
            // The main row is submitted first so its generated ArchiveMainID can be set on the
            // detail row.
            db.SubmitChanges();

            // The image bytes are stored in the detail row itself, so Path stays empty.
            db.TblArchiveDetails.InsertOnSubmit(new TblArchiveDetail
            {
                ArchiveMainID = main.ArchiveMainID,
                FileName = "photo_" + stamp + extension,
                Path = "",
                FileTypeID = ArchiveKit.KindOfFile("photo" + extension).Code,
                ArchiveFileExtension = extension,
                ArchiveFile = new System.Data.Linq.Binary(bytes),
                ArchiveDetialsDescription = ""
            });
            db.SubmitChanges();
        }
        // ================================================================
        //  یادداشت‌ها
        // ================================================================

        public static bool IsNote(string kind)
        {
            // Exactly these four kinds count as note commands.
            return kind == "note.create" || kind == "note.update"
                || kind == "note.done" || kind == "note.delete";
        }

        // ================================================================
        //  کمک‌ها
        // ================================================================

        private static bool TryDate(JToken token, out DateTime date)
        {
            // Returns true only for non-empty text that parses with the invariant culture and
            // falls in the years 1900 to 2200. If a date parses but its year is out of range, the
            // out value still holds it while the result is false.
            date = DateTime.MinValue;
            string text = StringOf(token);
            return text.Length > 0
                && DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture,
                                     System.Globalization.DateTimeStyles.None, out date)
                && date.Year >= 1900 && date.Year <= 2200;
        }
    }
}
