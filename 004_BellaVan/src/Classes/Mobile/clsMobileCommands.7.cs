/*
 * Nested helper classes that carry the values of one mobile request into LINQ to SQL queries and
 * writes. The invoice edit scope checks the old invoice's rows and records a "done" reply that
 * carries the new document's version. The delete scope marks an invoice, and optionally its manual
 * receipts, with Recycle 3 and logs each in TblRecycles, then removes serials, the installment
 * plan and the automatic accounting document. The account edit scope checks a stored version,
 * retires the old receipt or payment with Recycle 2, and inserts a new main document, account,
 * paired detail rows, checks, tracking codes and currency. The smaller scopes each hold one id
 * used inside query predicates.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using BellaVan.Classes.Ai;

namespace BellaVan.Classes.Mobile
{
    internal static partial class clsMobileCommands
    {
        /// <summary>
        /// داده‌های ویرایش یک فاکتور که از گوشی رسیده است.
        /// </summary>
        private sealed partial class InvoiceEditScope
        {
            /// <summary>
            /// آیا ردیف‌های فاکتور قدیم تخفیف، مالیات یا شرح دارند.
            /// </summary>
            internal bool HasRowAdjustments(BellaVanRepositorydbmlDataContext db)
            {
                // Looks at the rows of oldId. A single row with any nonzero discount or tax figure
                // makes the result true, and so does a description that is neither null nor empty.
                return db.TblInvoiceDetails.Any(x => x.InvoiceID == oldId
                    && (x.DiscountAmount != 0m
                        || x.DiscountPercent != 0m
                        || x.TaxPercent != 0m
                        || x.TaxCityPercent != 0m
                        || (x.RowDescription != null && x.RowDescription != "")));
            }

            /// <summary>
            /// آیا ردیفی از فاکتور قدیم در انباری جز انبار پیش‌فرض است.
            /// </summary>
            internal bool UsesOtherRepository(BellaVanRepositorydbmlDataContext db)
            {
                // Uses oldId, like the check above. The result is true as soon as one row's
                // RepositoryID differs from defaultRepository.
                return db.TblInvoiceDetails.Any(x => x.InvoiceID == oldId && x.RepositoryID != defaultRepository);
            }

            internal bool HasExtraKeys(JObject r)
            {
                // The JObject indexer gives C# null for a missing key. A key sent with an explicit
                // JSON null returns a Null-typed JValue instead, so such a key still counts as
                // present.
                return extraKeys.Any(k => r[k] != null);
            }

            internal List<TblInvoiceDetail> LoadDetails(BellaVanRepositorydbmlDataContext db)
            {
                // Filters on invoiceId, not oldId, and returns the full tracked detail entities.
                return db.TblInvoiceDetails.Where(x => x.InvoiceID == invoiceId).ToList();
            }

            internal List<long> OldDetailIds(BellaVanRepositorydbmlDataContext db)
            {
                // Filters on oldIdForCustom and projects only the detail ids.
                return db.TblInvoiceDetails.Where(x => x.InvoiceID == oldIdForCustom)
                    .Select(x => x.InvoiceDetailsID).ToList();
            }

            /// <summary>
            /// پاسخ موفق را با مشخصات سند تازه در همان تراکنش ثبت می‌کند.
            /// </summary>
            internal void RecordDone(string type, long entityId, long number, string title)
            {
                // The entity block gives the client the new document's type, id, number and
                // current version. Its "replaces" field names invoiceId. The version is read
                // inside the same transaction, so it reflects the rows just written.
                JObject reply = Reply(id, "done", null);
                reply["text"] = title;
                reply["entity"] = new JObject
                {
                    { "type", type },
                    { "id", entityId },
                    { "number", number },
                    { "version", VersionInTransaction(type, entityId) },
                    { "replaces", invoiceId },
                };
                RecordInTransaction(id, device, kind, userId, 1, reply);
            }

            internal bool IsUnchanged()
            {
                // True only while the stored version of invoiceId still equals baseVersion; any
                // write to that invoice since baseVersion was taken makes it false.
                return clsMobileStore.EntityVersion("Invoice", invoiceId) == baseVersion;
            }
        }

        /// <summary>
        /// حذف فروش، پیش‌فاکتور یا برگشت فروش از گوشی.
        /// </summary>
        private sealed class InvoiceDeleteScope
        {
            public long invoiceId;
            public BellaVan.CustomForms.CustomFormDb.Owner formOwner;
            public byte invoiceType;
            /// <summary>
            /// Only a value above zero causes an installment plan to be deleted.
            /// </summary>
            public long planIdToDelete;
            /// <summary>
            /// When true, DeleteInTransaction also recycles the manual receipts that Receipts would
            /// return.
            /// </summary>
            public bool withReceipts;

            internal List<TblAccount> Receipts(BellaVanRepositorydbmlDataContext db)
            {
                // A receipt belongs to the invoice through DraftID. Only manual (Automatic 0) and
                // active (Recycle 1) ones are returned, the same filter DeleteInTransaction uses.
                return db.TblAccounts.Where(a => a.DraftID == invoiceId && a.Automatic == 0 && a.Recycle == 1).ToList();
            }

            internal string Settlements(BellaVanRepositorydbmlDataContext db)
            {
                return clsConsignment.SettlementsOf(db, invoiceId);
            }

            internal string DeleteForm()
            {
                return DeleteFormRecord(formOwner);
            }

            /// <summary>
            /// حذف فاکتور، طرح اقساط و در صورت نیاز سندهای دریافت و پرداخت آن.
            /// </summary>
            internal string DeleteInTransaction()
            {
                // The invoice is reloaded with OverwriteCurrentValues so a cached copy cannot hide
                // a delete or edit made elsewhere. Only a row still at Recycle 1 is deleted;
                // otherwise the exception stops every later step.
                var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
                var inv = db.TblInvoices.First(i => i.InvoiceID == invoiceId);
                db.Refresh(RefreshMode.OverwriteCurrentValues, inv);
                if (inv.Recycle != 1)
                {
                    throw new InvalidOperationException("فاکتور همزمان حذف یا اصلاح شد.");
                }

                // Log row for the deletion: the before id is the invoice, the after id is 0
                // because nothing replaces it, and RecycleType 3 matches the Recycle value set
                // next.
                db.TblRecycles.InsertOnSubmit(new TblRecycle
                {
                    ComputerName = Environment.MachineName,
                    DocumetMainIDAfterEdit = 0,
                    DocumetMainIDBeforeEdit = invoiceId,
                    RecycleDateTime = DateTime.Now,
                    RecycleType = 3,
                    RefrenceID = invoiceType,
                    UserID = clsPublic.shortUserID,
                });
                inv.Recycle = 3;
                // The invoice change is saved before the serial, plan and accounting calls, which
                // run through other classes.
                db.SubmitChanges();

                // سریال‌های حذف شده به انبار برمی‌گردند.
                clsMobileSerials.Delete(invoiceId);

                // A non-null string from DeletePlan is treated as an error and thrown, so the
                // accounting document and the receipts are left untouched.
                if (planIdToDelete > 0)
                {
                    string planErr = clsInstallment.DeletePlan(planIdToDelete);
                    if (planErr != null)
                    {
                        throw new InvalidOperationException(planErr);
                    }
                }

                // Asks the automatic accounting routine to delete the document generated for this
                // invoice; the stored byte is cast to the invoice type enum.
                new clsAccount().Invoice_AccountingDocumentAtumatic(0,
                    (ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type)invoiceType, invoiceId,
                    ObvaVo.Windows.Enumaration.Document_Type.Delete);

                if (withReceipts)
                {
                    // Same filter as Receipts. Each receipt is refreshed before it is logged and
                    // its MainDocumentID becomes the before id of its own recycle row.
                    foreach (TblAccount receipt in db.TblAccounts
                        .Where(x => x.DraftID == invoiceId && x.Automatic == 0 && x.Recycle == 1).ToList())
                    {
                        db.Refresh(RefreshMode.OverwriteCurrentValues, receipt);
                        db.TblRecycles.InsertOnSubmit(new TblRecycle
                        {
                            ComputerName = Environment.MachineName,
                            DocumetMainIDAfterEdit = 0,
                            DocumetMainIDBeforeEdit = receipt.MainDocumentID,
                            RecycleDateTime = DateTime.Now,
                            RecycleType = 3,
                            RefrenceID = receipt.AccountType == 9 ? 5 : 4,
                            UserID = clsPublic.shortUserID,
                        });
                        receipt.Recycle = 3;
                    }
                    // One save covers all recycle rows and Recycle changes for the receipts.
                    db.SubmitChanges();
                }

                string name = clsAiAssistant.ActionTitle(InvoiceAction(invoiceType));
                // A null customer name becomes empty. Example: action title X, number 125 and name
                // " Ali " give "حذف X شماره 125 — Ali", plus the receipts suffix when withReceipts
                // is set.
                return "حذف " + name + " شماره " + inv.DocumentNumber + " — " + (inv.CustomerName ?? "").Trim()
                    + (withReceipts ? " و سندهای دریافت / پرداخت آن" : "");
            }
        }

        /// <summary>
        /// وضعیت موجودی سریال‌ها به تفکیک کلید.
        /// </summary>
        private sealed class StockScope
        {
            /// <summary>
            /// Keyed by serial alone; each list can hold entries for several products that share
            /// that serial.
            /// </summary>
            public Dictionary<string, List<clsMobileSerials.Stock>> states;

            /// <summary>
            /// کلید به شکل «کالا|سریال» است؛ آیا این سریال برای همان کالا دیگر در انبار نیست.
            /// </summary>
            internal bool IsSold(string key)
            {
                // Splits at the first '|'. Key "42|AB|7" gives serial "AB|7" and product 42. With
                // no '|', the product Substring gets length -1 and throws; a non-numeric product
                // part makes long.Parse throw.
                string serial = key.Substring(key.IndexOf('|') + 1);
                long productId = long.Parse(key.Substring(0, key.IndexOf('|')), CultureInfo.InvariantCulture);
                List<clsMobileSerials.Stock> stocks;
                // False when the serial is unknown or when every entry for this product is in
                // stock; entries for other products are ignored.
                return states.TryGetValue(serial, out stocks)
                    && stocks.Any(x => x.ProductId == productId && !x.InStock);
            }
        }

        /// <summary>
        /// ویرایش سند دریافت یا پرداخت از گوشی: سند قدیم کنار می‌رود و سند تازه جای آن ثبت می‌شود.
        /// </summary>
        private sealed class AccountEditScope
        {
            public long number;
            public long party;
            /// <summary>
            /// Keyed by MoneyPair.Index; a key's presence is what IsAmountChange tests.
            /// </summary>
            public Dictionary<int, decimal> amounts;
            /// <summary>
            /// Ids of checks the request drops from the document.
            /// </summary>
            public HashSet<long> removeChecks;
            public long oldId;
            public long baseVersion;
            /// <summary>
            /// Set only when ReplaceInTransaction finds a version mismatch, so the caller can tell
            /// a stale edit from a thrown failure.
            /// </summary>
            public bool changed;
            public long oldMainId;
            public byte accountType;
            public bool pay;
            public DateTime date;
            public string description;
            /// <summary>
            /// Filled with the new AccountID once the new account has been saved.
            /// </summary>
            public long newId;
            public List<MoneyItem> items;
            public List<clsPayTracking.RowCode> tracking;
            public clsCurrency.DocInfo oldCurrency;
            public decimal total;
            /// <summary>
            /// Result title built by ReplaceInTransaction.
            /// </summary>
            public string text;
            public TblCustomer person;
            public Guid id;
            public string device;
            public string kind;
            public short userId;

            /// <summary>
            /// تعداد قسط‌های پرداخت‌شده‌ی طرح‌های فعال که به این شماره سند بسته شده‌اند.
            /// </summary>
            internal int InstallmentPayCount(BellaVanRepositorydbmlDataContext db)
            {
                // If either installment table is missing, the query returns 0 instead of failing.
                // Otherwise it counts pays whose DocNumber equals number and whose plan has
                // Recycle 1; {0} is passed as a query parameter.
                return db.ExecuteQuery<int>(
                    "IF OBJECT_ID(N'dbo.TblInstallmentPay', N'U') IS NULL OR OBJECT_ID(N'dbo.TblInstallmentPlan', N'U') IS NULL SELECT 0 ELSE SELECT COUNT(*) FROM dbo.TblInstallmentPay a JOIN dbo.TblInstallmentPlan p ON p.PlanID = a.PlanID WHERE p.Recycle = 1 AND a.DocNumber = {0}",
                    number).First();
            }

            internal TblCustomer LoadParty(BellaVanRepositorydbmlDataContext db)
            {
                // Gives null when no customer has that id.
                return db.TblCustomers.FirstOrDefault(c => c.CustomerID == party);
            }

            internal bool IsAmountChange(MoneyPair p)
            {
                // Check pairs never count; other pairs count only when their index has an entry in
                // amounts.
                return !p.IsCheck && amounts.ContainsKey(p.Index);
            }

            internal bool IsKeptCheck(TblCheck c)
            {
                // Every check is kept unless its id is listed in removeChecks.
                return !removeChecks.Contains(c.CheckID);
            }

            /// <summary>
            /// اگر سند از آخرین خواندن تغییر نکرده، سند قدیم را کنار می‌گذارد و سند تازه را با ردیف‌ها،
            /// چک‌ها، کدهای رهگیری و ارز ثبت می‌کند.
            /// </summary>
            internal bool ReplaceInTransaction()
            {
                // On a version mismatch nothing is written; changed tells the caller why false
                // came back.
                if (clsMobileStore.EntityVersion("Account", oldId) != baseVersion)
                {
                    changed = true;
                    return false;
                }

                var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
                var tblAccount = db.TblAccounts.First(a => a.AccountID == oldId);
                // Refresh and Recycle test work as in invoice deletion: only an account still at 1
                // may be replaced.
                db.Refresh(RefreshMode.OverwriteCurrentValues, tblAccount);
                if (tblAccount.Recycle != 1)
                {
                    throw new InvalidOperationException("سند همزمان حذف یا اصلاح شد.");
                }

                var mainDocument = db.TblMainDocuments.FirstOrDefault(m => m.MainDocumentID == oldMainId);
                // The old main document's serial is reused so the replacement keeps its place. The
                // next maximum is used only when that main document is missing.
                long serialNumber = mainDocument != null ? mainDocument.DocumentSerialNumber : clsMainDocument.MaxDocumentSerialNumber();
                // Recycle 2 marks the old account and main document as edited, unlike 3, which
                // deletion uses.
                tblAccount.Recycle = 2;
                if (mainDocument != null)
                {
                    mainDocument.Recycle = 2;
                }

                // A new main document is created for the same type, party and serial; its id links
                // the recycle log and the new account.
                long newMainId = clsMainDocument.NewDocumentID(
                    (ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type)accountType, party, serialNumber, 0);
                db.TblRecycles.InsertOnSubmit(new TblRecycle
                {
                    ComputerName = Environment.MachineName,
                    DocumetMainIDAfterEdit = newMainId,
                    DocumetMainIDBeforeEdit = oldMainId,
                    RecycleDateTime = DateTime.Now,
                    RecycleType = 2,
                    RefrenceID = pay ? 5 : 4,
                    UserID = clsPublic.shortUserID,
                });

                // Store, document number, bill number and draft link are copied from the old
                // account, so the document keeps its number. Date, description, party and type
                // come from the request.
                var account = new TblAccount
                {
                    StoreID = tblAccount.StoreID,
                    MainDocumentID = newMainId,
                    Recycle = 1,
                    CustomerID = party,
                    AccountDate = date,
                    Description = description,
                    DocumentNumber = tblAccount.DocumentNumber,
                    UserID = clsPublic.shortUserID,
                    AccountDateTimeRegister = clsPublic.ServerDateTim(),
                    AccountType = accountType,
                    BillNumber = tblAccount.BillNumber,
                    DraftID = tblAccount.DraftID,
                    Automatic = 0,
                };
                db.TblAccounts.InsertOnSubmit(account);
                // Saving here assigns the new AccountID, which every detail row below needs.
                db.SubmitChanges();
                newId = account.AccountID;

                // One-based row index shared by both rows of an item's pair.
                int i = 1;
                var debitRows = new Dictionary<MoneyItem, long>();
                foreach (MoneyItem item in items)
                {
                    // A payment debits the party and credits the item's account; a receipt does
                    // the reverse. Example: a receipt of 500 into account 7 from party 12 gives
                    // two rows, Creditor 500 and Debit 500, both with DebitID 7 and CreditorID 12.
                    long debitId = pay ? party : item.AccountId;
                    long creditorId = pay ? item.AccountId : party;
                    // An item replacing an old row keeps that row's DraftCostID; a new item gets
                    // 0.
                    int draftCostId = item.Old != null ? item.Old.Credit.DraftCostID : 0;

                    db.TblAccountDetails.InsertOnSubmit(new TblAccountDetail
                    {
                        AccountID = newId,
                        BankId = item.BankId,
                        Creditor = item.Amount,
                        Debit = 0,
                        DraftCostID = draftCostId,
                        RowDescription = item.Text,
                        CreditorID = creditorId,
                        DebitID = debitId,
                        PayReceiptID = item.Kind,
                        RowIndex = i,
                    });
                    var debitRow = new TblAccountDetail
                    {
                        AccountID = newId,
                        BankId = item.BankId,
                        Creditor = 0,
                        Debit = item.Amount,
                        DraftCostID = draftCostId,
                        RowDescription = item.Text,
                        CreditorID = creditorId,
                        DebitID = debitId,
                        PayReceiptID = item.Kind,
                        RowIndex = i,
                    };
                    db.TblAccountDetails.InsertOnSubmit(debitRow);
                    // Saving per item gives debitRow its AccountDetailsID before checks attach to
                    // it. The id is stored in debitRows for the tracking step.
                    db.SubmitChanges();
                    debitRows[item] = debitRow.AccountDetailsID;

                    // چک‌های باقی‌مانده به ردیف تازه منتقل می‌شوند.
                    foreach (TblCheck kept in item.KeepChecks)
                    {
                        long keepId = kept.CheckID;
                        TblCheck check = db.TblChecks.First(c => c.CheckID == keepId);
                        db.Refresh(RefreshMode.OverwriteCurrentValues, check);
                        // Each kept check is reloaded and re-pointed through the association to
                        // the new debit row of its item.
                        check.TblAccountDetail = debitRow;
                    }
                    foreach (AiCheck newCheck in item.NewChecks)
                    {
                        // New checks hang on the debit row with the same pay direction and date as
                        // the document.
                        clsAiPosting.InsertCheck(db, debitRow, newCheck, pay, date, "ثبت با اپ موبایل");
                    }
                    db.SubmitChanges();
                    i++;
                }

                // کدهای رهگیری ردیف‌های قبلی روی ردیف‌های تازه می‌نشینند.
                int trackingIndex = 1;
                // trackingIndex advances for every item, even one without a code, so it stays
                // equal to the row index given above. A code is looked up by the item's old row
                // index, so new items carry none.
                foreach (MoneyItem item in items)
                {
                    clsPayTracking.RowCode code = item.Old == null
                        ? null
                        : tracking.FirstOrDefault(t => t.RowIndex == item.Old.Index);
                    if (code != null && !string.IsNullOrEmpty(code.TrackingCode))
                    {
                        clsPayTracking.Save(newId, debitRows[item], trackingIndex, code.TrackingCode, item.Amount);
                    }
                    trackingIndex++;
                }

                // Currency is saved only if the old document had one. The old rate is reused with
                // the new total.
                if (oldCurrency != null && oldCurrency.CurrencyID > 0)
                {
                    clsCurrency.SaveDoc(2, newId, oldCurrency.CurrencyID, oldCurrency.Rate, total);
                }

                // person is dereferenced here, so it must be loaded before the call. The total is
                // formatted invariantly: 1234567.5 becomes "1,234,567.5".
                text = (pay ? "اصلاح پرداخت" : "اصلاح دریافت") + " شماره " + account.DocumentNumber + " — "
                    + (person.CustomerName ?? "").Trim() + " " + total.ToString("#,0.##", CultureInfo.InvariantCulture);
                // Same reply shape as the invoice edit, with type Account and the replaced account
                // id.
                JObject reply = Reply(id, "done", null);
                reply["text"] = text;
                reply["entity"] = new JObject
                {
                    { "type", "Account" },
                    { "id", newId },
                    { "number", account.DocumentNumber },
                    { "version", VersionInTransaction("Account", newId) },
                    { "replaces", oldId },
                };
                RecordInTransaction(id, device, kind, userId, 1, reply);
                return true;
            }
        }

        private sealed class PairIndexScope
        {
            public int index;

            internal bool Matches(MoneyPair p)
            {
                // Used as a predicate to pick the pair at one index.
                return p.Index == index;
            }
        }

        private sealed class BankScope
        {
            public int bankId;

            /// <summary>
            /// بانک فعال و از نوع عادی با این شناسه.
            /// </summary>
            internal TblBank FindActiveBank(BellaVanRepositorydbmlDataContext db)
            {
                // For banks, active means Recycle 0, and a null Type counts as the normal type 0.
                return db.TblBanks.FirstOrDefault(b => b.BankId == bankId && b.Recycle == 0 && (b.Type ?? 0) == 0);
            }
        }

        private sealed class CheckIdScope
        {
            public long checkId;

            internal bool Matches(TblCheck c)
            {
                // Predicate matching one check by id.
                return c.CheckID == checkId;
            }
        }

        private sealed class CheckAccountScope
        {
            public long checkAccountId;

            internal long FindCustomerId(BellaVanRepositorydbmlDataContext db)
            {
                // Returns the id itself when such a customer exists and 0 when none does.
                return db.TblCustomers.Where(c => c.CustomerID == checkAccountId)
                    .Select(c => c.CustomerID).FirstOrDefault();
            }
        }

        private sealed class UserState
        {
            /// <summary>
            /// Both members are nullable so the projection can carry nullable column values as they
            /// are.
            /// </summary>
            public bool? Active { get; set; }
            public byte? Recycle { get; set; }
        }

        private sealed class UserScope
        {
            public short userId;

            internal UserState LoadState(BellaVanRepositorydbmlDataContext db)
            {
                // Reads only Active and Recycle. Null means no user has this id.
                return db.TblUsers.Where(u => u.UserID == userId)
                    .Select(u => new UserState { Active = u.Active, Recycle = u.Recycle })
                    .FirstOrDefault();
            }
        }
    }
}
