/*
 * Carries out edit and delete commands sent from the phone for invoices, and hands receipt and
 * payment commands on to the money path. Modify checks the command data and invoice field
 * staleness, then sends the command to ModifyMoney or ModifyInvoice by its kind prefix.
 * ModifyInvoice loads the invoice, checks access, version and blockers, and gathers warnings
 * before choosing EditInvoice or DeleteInvoice. An edit posts a new draft that replaces the old
 * invoice; a delete runs a delete operation through RunModify. A command that has warnings and no
 * force gets a "review" reply instead of running, so the phone must resend it with force.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using BellaVan.CustomForms;
using BellaVan.Classes.Ai;
using BellaVan.Core;

namespace BellaVan.Classes.Mobile {
    // فرمان‌های حذف و اصلاح سند از گوشی.
    // هر فرمان قبل از اجرا «نسخه پایه»‌ی گوشی را با نسخه فعلیِ
    // سند می‌سنجد.
    internal static partial class clsMobileCommands {
        /// <summary>
        /// True for exactly these six kinds; any other string, null included, gives false.
        /// </summary>
        public static bool IsModify (string kind) =>
            kind == "invoice.edit" || kind == "invoice.delete" ||
            kind == "receipt.delete" || kind == "payment.delete" ||
            kind == "receipt.edit" || kind == "payment.edit";

        // نام نوع سند برای گوشی از شماره‌ی نوع فاکتور
        internal static string InvoiceTypeName (byte type) {
            // Turns the stored type byte into the name the phone uses, so 10 gives "consign_sale".
            // A byte not listed returns null, and ModifyInvoice rejects such invoices as not
            // editable from the phone.
            switch (type)
            {
                case 2: return "sale";
                case 1: return "purchase";
                case 4: return "sale_return";
                case 3: return "purchase_return";
                case 6: return "pre";
                case 10: return "consign_sale";
                case 7: return "consign_buy";
                case 17: return "consign_return_sale";
                case 18: return "consign_return_buy";
            }
            return null;
        }

        // کلید دسترسی هر نوع فاکتور
        internal static string InvoiceFeature (string typeName) {
            // Gives only the feature prefix; ModifyInvoice appends ".edit" or ".delete", so a
            // consign_buy delete checks "inv.amani.delete". "sale", null and any unknown name all
            // fall to "inv.sale".
            switch (typeName)
            {
                case "consign_sale":
                case "consign_buy":
                case "consign_return_sale":
                case "consign_return_buy":
                    return "inv.amani";
                case "purchase": return "inv.buy";
                case "sale_return": return "inv.returnsale";
                case "purchase_return": return "inv.returnbuy";
                case "pre": return "inv.pre";
                default: return "inv.sale";
            }
        }

        /// <summary>
        /// Rejects in a fixed order: missing data, then an entityId that is not above zero, then a
        /// baseVersion that is not above zero. A non-null reply from InvoiceFieldsStale is returned
        /// unchanged before any dispatch.
        /// </summary>
        static JObject Modify (
            Guid id, string kind, string device, short userId, bool force, JObject data) {
            if (data == null) return Reject (id, kind, device, userId, "داده فرمان خالی است.");
            long entityId = Long (data["entityId"]), baseVersion = Long (data["baseVersion"]);
            if (entityId <= 0)
                return Reject (id, kind, device, userId, "شناسه سند (entityId) مشخص نیست.");
            if (baseVersion <= 0)
                return Reject (id, kind, device, userId,
                    "نسخه پایه (baseVersion) مشخص نیست؛ گوشی باید نسخه‌ای را که از سند دیده بفرستد.");
            var stale = InvoiceFieldsStale (id, kind, data);
            if (stale != null) return stale;

            // Any kind that does not start with "invoice." counts as money, so receipt.* and
            // payment.* kinds go to ModifyMoney. The comparison is ordinal.
            bool isMoney = !kind.StartsWith ("invoice.", StringComparison.Ordinal);
            return isMoney
                ? ModifyMoney (id, kind, device, userId, data, entityId, baseVersion)
                : ModifyInvoice (id, kind, device, userId, force, data, entityId, baseVersion);
        }

        static JObject ModifyInvoice (
            Guid id, string kind, string device, short userId, bool force, JObject data,
            long entityId, long baseVersion) {
            bool edit = kind == "invoice.edit";
            // A missing invoice is rejected before type, access or version are checked.
            TblInvoice inv = Db.Read (db => db.TblInvoices
                .FirstOrDefault (i => i.InvoiceID == entityId));
            if (inv == null) return Reject (id, kind, device, userId, "فاکتور پیدا نشد.");
            string typeName = InvoiceTypeName (inv.InvoiceType);
            if (typeName == null)
                return Reject (id, kind, device, userId,
                    "این نوع سند از گوشی قابل " + (edit ? "اصلاح" : "حذف") + " نیست؛ در دسکتاپ انجام دهید.");
            // The feature permission for the invoice type and action must pass first, and then the
            // invoice's customer account must be usable by this user.
            AccessCheck access = clsAccess.For (userId);
            string action = edit ? "edit" : "delete";
            if (!access.Can (InvoiceFeature (typeName) + "." + action))
                return Reject (id, kind, device, userId,
                    "دسترسی " + (edit ? "اصلاح" : "حذف") + " این نوع فاکتور داده نشده است.");
            if (!access.CanUseAccount (inv.CustomerID))
                return Reject (id, kind, device, userId, "دسترسی به حساب این فاکتور داده نشده است.");

            // The version comparison runs only after access passes, and blockers are checked only
            // on a current document, so a stale command is answered as stale and not as blocked.
            JObject stale = CheckCurrent (id, "Invoice", entityId, baseVersion, inv.Recycle, inv.InvoiceType);
            if (stale != null) return stale;
            string blocker = InvoiceBlocker (inv, edit);
            if (blocker != null) return Reject (id, kind, device, userId, blocker);

            var warnings = new List<string> ();
            // Only type 1, which InvoiceTypeName maps to "purchase", gets the cost-of-goods
            // warning. If three invoices used this purchase, the warning names 3. An exception
            // from the lookup is caught and adds no warning.
            if (inv.InvoiceType == 1)
            {
                try
                {
                    int used = clsCostOfGoods.UsagesOfPurchase (entityId).Count;
                    if (used > 0)
                        warnings.Add (
                            "از این فاکتور خرید برای بهای تمام‌شده " + used +
                            " فاکتور استفاده شده است؛ با " + (edit ? "اصلاح" : "حذف") +
                            " آن‌ها دوباره محاسبه می‌شوند.");
                }
                catch (Exception) { }
            }
            // The warnings list is shared, and the edit or delete path may add more to it before
            // deciding whether to ask for review.
            return edit
                ? EditInvoice (id, kind, device, userId, force, data, inv, typeName, baseVersion, warnings)
                : DeleteInvoice (id, kind, device, userId, force, data, inv, access, baseVersion, warnings);
        }

        // موانعی که حذف/اصلاح فاکتور از گوشی را نمی‌گذارند
        // (سریال تولیدشده، فرم سفارشی، ردیف‌های ویژه).
        static string InvoiceBlocker (TblInvoice inv, bool edit) {
            // The generated-serial check applies to both edit and delete. The custom form owner
            // check and the special row check apply only to edit. The first blocker found is
            // returned.
            long id = inv.InvoiceID;
            bool hasSerial = Db.Read (db => db.TblAutoGenerateSerialMains.Any (a => a.InvoiceID == id));
            if (hasSerial)
                return "از این فاکتور سریال تولید شده است؛ اول سریال‌ها را در دسکتاپ (مدیریت سریال) ابطال کنید.";
            if (edit)
            {
                CustomFormDb.Owner owner = CustomFormDb.FindOwner (1, id);
                if (owner != null)
                    return OwnedMessage (owner, "این فاکتور") +
                        " اصلاح آن فقط در همان فرم (دسکتاپ) ممکن است تا اطلاعات فرم و فاکتور با هم بمانند.";
            }
            if (!edit) return null;
            // اصلاح فاکتورهایی که ردیف با مبلغ منفی، واحد دوم یا کارخانه
            // دارند به فرم دسکتاپ حواله می‌شود
            bool hasRows = Db.Read (db => db.TblInvoiceDetails
                .Where (x => x.InvoiceID == id).ToList ())
                .Any (x => x.TotalAmount < 0 || x.Quantity2 != 0 || x.FactoryID != 0);
            if (hasRows)
                return "ردیف‌های این فاکتور مشخصات ویژه (مبلغ منفی، واحد دوم یا کارخانه) دارد؛ اصلاحش در دسکتاپ انجام شود.";
            return null;
        }

        // اصلاح فاکتور = ثبت فاکتور تازه‌ای که جای فاکتور فعلی را
        // می‌گیرد، با همان موتور ثبت.
        static JObject EditInvoice (
            Guid id, string kind, string device, short userId, bool force, JObject data,
            TblInvoice inv, string typeName, long baseVersion, List<string> warnings) {
            // The edit must carry at least one row. A missing or empty rows array is rejected.
            JArray rows = data["rows"] as JArray;
            if (rows == null || rows.Count == 0)
                return Reject (id, kind, device, userId, "کالایی در فاکتور نیست.");

            JObject command = new JObject (data);
            // The type always comes from the stored invoice, never from the phone. The fields
            // below are filled from the current invoice only when the phone left them out, with
            // the date written as yyyy-MM-dd in the invariant culture.
            command["type"] = typeName;
            if (command["partyId"] == null) command["partyId"] = inv.CustomerID;
            if (command["date"] == null) command["date"] = inv.InvoiceDate.ToString ("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (command["description"] == null) command["description"] = inv.Description ?? "";
            // Discount is carried only when neither discount field was sent. DiscountType 1
            // carries the percent. DiscountType 2, or any nonzero amount, carries the amount.
            // DiscountType 0 with amount 0 sets neither.
            if (command["discountPercent"] == null && command["discountAmount"] == null)
            {
            if (inv.DiscountType == 1) command["discountPercent"] = inv.DiscountPercent;
                else if (inv.DiscountType == 2 || inv.DiscountAmount != 0) command["discountAmount"] = inv.DiscountAmount;
            }
            if (command["transfer"] == null) command["transfer"] = inv.Transfer;

            // ارز فاکتور: اگر گوشی ارز و نرخ نفرستاده، ارز و نرخ همین
            // فاکتور حفظ می‌شود
            if (command["currencyId"] == null && command["rate"] == null && clsCurrency.Enabled)
            {
                clsCurrency.DocInfo dc = clsCurrency.LoadDoc (1, inv.InvoiceID);
                if (dc != null && dc.CurrencyID > 0)
                {
                    command["currencyId"] = dc.CurrencyID;
                    command["rate"] = dc.Rate;
                    // علامت نرخ نگه‌داشته‌شده: ثبت، نرخ نگه‌داشته‌شده را
                    // نرخ روز حساب نمی‌کند
                    command["_currencyCarried"] = true;
                }
            }

            long oldId = inv.InvoiceID;
            // Any stored row with a nonzero discount or tax value, or a non-empty description,
            // makes explicit row values required below.
            bool rowExtras = Db.Read (db => db.TblInvoiceDetails
                .Any (x => x.InvoiceID == oldId &&
                    (x.DiscountAmount != 0 || x.DiscountPercent != 0 ||
                     x.TaxAmount != 0 || x.TaxPercent != 0 || x.TaxCityPercent != 0 ||
                     x.RowDescription != null && x.RowDescription != "")));
            // The default repository is the lowest RepositoryID, or 0 when there are no
            // repositories.
            int defaultRepository = Db.Read (db =>
                db.TblRepositories.OrderBy (r => r.RepositoryID).Select (r => r.RepositoryID).FirstOrDefault ());
            // ردیف‌هایی که در انبار غیر پیش‌فرض هستند: گوشی باید انبار
            // هر ردیف را بفرستد
            if (Db.Read (db => db.TblInvoiceDetails.Any (x => x.InvoiceID == oldId && x.RepositoryID != defaultRepository)))
            {
                // A single incoming row with repositoryId is enough to pass. The other rows are
                // not checked here.
                bool anyRepo = rows.OfType<JObject> ().Any (r => r["repositoryId"] != null);
                if (!anyRepo)
                    return Reject (id, kind, device, userId,
                        "ردیف‌های این فاکتور در انبار غیر پیش‌فرض هستند؛ در ویرایش، انبار هر ردیف را هم بفرستید (repositoryId، در rows[] خروجی همگام‌سازی است).");
            }
            // تخفیف/مالیات/توضیح ردیف‌ها: ویرایشی که آن‌ها را نفرستد
            // پنهانی صفرشان می‌کند، پس باید صریح بیایند
            var extraKeys = new[] { "discountPercent", "discountAmount", "tax", "taxPercent", "taxCityPercent", "description" };
            // Like the repository check, this passes when any one row has any one of these keys,
            // and a key with value zero counts.
            if (rowExtras && !rows.OfType<JObject> ().Any (r => extraKeys.Any (r.ContainsKey)))
                return Reject (id, kind, device, userId,
                    "ردیف‌های این فاکتور تخفیف، مالیات یا توضیح دارد؛ در ویرایش، مقدار هر ردیف را هم بفرستید (discountPercent / discountAmount / taxPercent / taxCityPercent / description، صفر هم معتبر است). مقدار فعلی در rows[] خروجی همگام‌سازی است.");
            // The edit is built as an ordinary invoice.create draft. When the build fails, its out
            // message becomes the rejection text. ReplacesInvoiceId then marks the draft as the
            // replacement.
            AiDraft draft = BuildDraft ("invoice.create", command, out string ignored);
            if (draft == null) return Reject (id, kind, device, userId, ignored);
            draft.ReplacesInvoiceId = inv.InvoiceID;
            long invoiceId = inv.InvoiceID;
            clsInstallment.HasPlan (invoiceId);
            // اصلاح فاکتور امانی یا سند تسویه‌ی آن نباید مانده‌ی امانی
            // را ناسازگار کند
            string prob = ConsignmentProblem (inv, draft);
            if (prob != null) return Reject (id, kind, device, userId, prob);
        // When the invoice was made from another invoice and the draft is a sale, the link is kept
        // only if that source invoice's type is a consignment source.
        if (inv.ChangeFromInvoiceID > 0 && draft.Action == "sale_invoice")
        {
                long fromId = inv.ChangeFromInvoiceID;
                byte? fromType = Db.Read (db => db.TblInvoices.Where (t => t.InvoiceID == fromId).Select (t => (byte?) t.InvoiceType).FirstOrDefault ());
                // مبدأ امانی به فاکتور فروش جایگزین متصل می‌ماند
                if (fromType.HasValue && clsConsignment.IsSource (fromType.Value)) draft.SourceInvoiceId = fromId;
            }
            // مقدار ردیف‌های فاکتور فعلی به تفکیک انبار و کالا، پیش از جایگزینی
            var before = Db.Read (db => (db.TblInvoiceDetails
                .Where (x => x.InvoiceID == inv.InvoiceID).ToList ()))
                .GroupBy (x => Tuple.Create (x.RepositoryID, x.ProductID))
                .ToDictionary (g => g.Key, g => g.Sum (x => x.Quantity));
            // فیلدهای سفارشی ردیف‌ها هم باید صریح بیایند تا ویرایش آن‌ها
            // را پنهانی پاک نکند
            List<long> detailIds = Db.Read (db => db.TblInvoiceDetails
                .Where (x => x.InvoiceID == oldId).Select (x => x.InvoiceDetailsID).ToList ());
            // Checked only when the old invoice has rows and row custom fields are defined. The
            // edit is rejected when no incoming row carries "custom" while some stored row has a
            // non-empty custom value.
            if (detailIds.Count > 0 && clsMobileInvoiceFields.RowFields ().Count > 0)
            {
                if (!rows.OfType<JObject> ().Any (r => r["custom"] != null) &&
                    clsInvoiceCustomValues.Load (detailIds).Values
                        .Any (v => v != null && v.Values.Any (x => !string.IsNullOrEmpty (x))))
                    return Reject (id, kind, device, userId,
                        "ردیف‌های این فاکتور فیلد سفارشی دارد؛ در ویرایش، مقدار هر ردیف را هم بفرستید (custom، مقدار فعلی در rows[] خروجی همگام‌سازی است).");
            }
            // Serials owned by the old invoice are attached to the draft. If there are any, the
            // draft itself must carry serials, or the edit is rejected.
            draft.OwnSerials = clsMobileSerials.OwnOf (invoiceId);
            if (draft.OwnSerials.Count > 0 && !clsMobileSerials.HasSerials (draft))
                return Reject (id, kind, device, userId,
                    "این فاکتور سریال دارد؛ در ویرایش، سریال‌های هر ردیف را هم بفرستید (serials). برای برداشتن سریال‌ها از فاکتور، آن را در دسکتاپ اصلاح کنید.");
            // The review reply comes only after every reject check has passed, so the phone is
            // asked to confirm only a command that would otherwise post.
            if (warnings.Count > 0 && !force)
                return Reply (id, "review", string.Join ("\n", warnings));

            // The scope carries the command identity into the posting callbacks. PostMobile also
            // receives the old invoice id and the before quantities, which are summed per
            // repository and product pair from the old rows.
            InvoiceEditScope edit = new InvoiceEditScope { id = id, kind = kind, device = device, userId = userId, invoiceId = invoiceId, baseVersion = baseVersion };
            string created = clsAiPosting.PostMobile (
                draft, userId, force,
                edit.RecordDone,
                out string err, out string number, invoiceId,
                edit.IsUnchanged,
                before);
            return Finish (id, kind, device, userId, "Invoice", invoiceId, baseVersion, inv.InvoiceType, created, err, number);
        }

        /// <summary>
        /// When the form definition is missing, a question mark is used in place of the form title.
        /// </summary>
        static string OwnedMessage (CustomFormDb.Owner owner, string what) {
            CustomFormDef def = CustomFormDb.Form (owner.FormId);
            return what + " از فرم سفارشی «" + (def != null ? def.Title : "؟") +
                   "» (رکورد شماره " + owner.Number + ") ثبت شده.";
        }

        /// <summary>
        /// Throws InvalidOperationException when the form definition or record is missing, or when
        /// the delete reports failure. On success it returns a description of what was removed.
        /// </summary>
        static string DeleteFormRecord (CustomFormDb.Owner owner) {
            CustomFormDef def = CustomFormDb.Form (owner.FormId);
            CustomRecord rec = CustomFormDb.LoadRecord (owner.RecordId);
            if (def == null || rec == null) throw new InvalidOperationException ("رکورد فرم سفارشی پیدا نشد.");
            if (!CustomFormDb.DeleteRecord (def, rec))
                throw new InvalidOperationException ("حذف رکورد فرم سفارشی انجام نشد.");
            return "حذف رکورد شماره " + owner.Number + " از فرم «" + def.Title + "» همراه فاکتور و سندهایش";
        }

        // کنترل مانده‌ی امانی هنگام اصلاح فاکتور امانی یا سند تسویه‌ی
        // (فروش، خرید یا برگشت) متصل به آن
        static string ConsignmentProblem (TblInvoice inv, AiDraft draft) {
            // Sums draft quantities per product. Two rows of product 5 with 2 and 3 give {5: 5}.
            var quantities = draft.Rows.GroupBy (r => r.ProductId)
                .ToDictionary (g => g.Key, g => g.Sum (r => r.Quantity));
            long invoiceId = inv.InvoiceID;
            long sourceId = inv.ChangeFromInvoiceID;
            byte type = inv.InvoiceType;
            try
            {
                // An invoice that is itself a consignment source is checked as a source edit.
                // Otherwise a settlement check runs only for a linked return, or a linked type 2
                // or type 1 invoice. For those two types the linked source must itself be a
                // consignment source, while returns skip that check. Any exception turns into its
                // message, so it becomes a rejection.
                if (clsConsignment.IsSource (type))
                    return Db.Read (db => clsConsignment.ValidateSourceEdit (db, invoiceId, quantities));
                bool settles = sourceId > 0 && (clsConsignment.IsReturn (type) || type == 2 || type == 1);
                if (!settles) return null;
                byte? srcType = Db.Read (db => db.TblInvoices.Where (t => t.InvoiceID == sourceId)
                    .Select (t => (byte?) t.InvoiceType).FirstOrDefault ());
                // فروش یا خرید فقط وقتی تسویه است که مبدأ آن سند امانی باشد
                if (!clsConsignment.IsReturn (type) && (!srcType.HasValue || !clsConsignment.IsSource (srcType.Value)))
                    return null;
                return Db.Read (db => clsConsignment.ValidateSettlement (db, sourceId, type, quantities, invoiceId));
            }
            catch (Exception e) { return e.Message; }
        }

        static JObject DeleteInvoice (
            Guid id, string kind, string device, short userId, bool force, JObject data,
            TblInvoice inv, AccessCheck access, long baseVersion, List<string> warnings) {
            long invoiceId = inv.InvoiceID;
            // The receipts list holds account records whose DraftID is this invoice and that match
            // the recycle and account type filter.
            byte invoiceType = inv.InvoiceType;
            // سندهای دریافت/پرداخت حذف‌نشده‌ی متصل به این فاکتور
        List<TblAccount> receipts = Db.Read (db => db.TblAccounts.Where (a => a.DraftID == invoiceId &&
            a.Recycle == 1 && (a.AccountType == 8 || a.AccountType == 10)).ToList ());
            // فاکتور امانی‌ای که سندهای دیگر به آن وصل است حذف نمی‌شود
            if (clsConsignment.IsSource (invoiceType))
            {
                // A non-null text from SettlementsOf lists the linked documents, and the delete is
                // refused until they are gone.
                string link = Db.Read (db => clsConsignment.SettlementsOf (db, invoiceId));
                if (link != null)
                    return Reject (id, kind, device, userId,
                        "برای این فاکتور امانی این سندها ثبت شده است: " + link + ". برای حذف فاکتور امانی ابتدا آن‌ها را حذف کنید.");
            }
            // رکورد فرم سفارشی متصل با خود فاکتور حذف می‌شود؛ بدون
            // درخواست صریح هیچ‌چیز پاک نمی‌شود
            CustomFormDb.Owner formOwner = CustomFormDb.FindOwner (1, invoiceId);
            // Requires deleteFormRecord to be the JSON boolean true, so a string or a number is
            // rejected. In this path the installment, receipt and serial checks below never run,
            // and the form record delete is the only operation.
            if (formOwner != null)
            {
                JToken dfr = data["deleteFormRecord"];
                if (dfr == null || dfr.Type != JTokenType.Boolean || !(bool) dfr)
                    return Reject (id, kind, device, userId,
                        OwnedMessage (formOwner, "این فاکتور") +
                        " حذف آن یعنی حذف کل رکورد فرم همراه فاکتور و سندهایش. برای این کار deleteFormRecord = true بفرستید.");
                if (warnings.Count > 0 && !force) return Reply (id, "review", string.Join ("\n", warnings));
                return RunModify (id, kind, device, userId, "Invoice", invoiceId, baseVersion, invoiceType,
                    () => DeleteFormRecord (formOwner), inv.DocumentNumber);
            }
            // حذف فاکتور با پرونده‌ی اقساط: فقط با درخواست صریح و
            // مجوز، پرونده و سندهای سود هم حذف می‌شوند
            InstallmentPlanInfo plan = clsInstallment.PlanOfInvoice (invoiceId);
            // All three conditions must pass: an explicit boolean true, the
            // "inv.installment.delete" permission, and no plan row with a nonzero Paid value.
            if (plan != null)
            {
                JToken dip = data["deleteInstallmentPlan"];
                if (dip == null || dip.Type != JTokenType.Boolean || !(bool) dip)
                    return Reject (id, kind, device, userId,
                        "این فاکتور پرونده اقساط شماره " + plan.PlanNumber +
                        " دارد. برای حذف فاکتور، حذف پرونده اقساط را هم بخواهید (deleteInstallmentPlan = true)؛ سند سود اقساط هم حذف می‌شود.");
                if (!access.Can ("inv.installment.delete"))
                    return Reject (id, kind, device, userId, "دسترسی حذف پرونده اقساط داده نشده است.");
                if (plan.Rows.Any (r => r.Paid != 0))
                    return Reject (id, kind, device, userId,
                        "برای پرونده اقساط این فاکتور قسط دریافت شده است؛ اول سندهای دریافت اقساط را در دسکتاپ حذف کنید یا پرونده را تسویه کنید.");
            }
            // 0 means there is no plan to delete.
            long planIdToDelete = plan == null ? 0 : plan.PlanID;
            JToken delr = data["deleteReceipts"];
            // There are three states. If the flag is absent or JSON null, it is null and only a
            // warning is added. If it is true, each receipt is checked and the first one that is
            // blocked rejects the command. If it is false, there is no warning and the receipts
            // stay. For example, two receipts with no flag produce one warning listing both
            // numbers, and force is then needed.
            bool? subReqCheck = delr != null && delr.Type != JTokenType.Null ? (bool?) (bool) delr : (bool?) null;
            if (receipts.Count > 0)
            {
                if (subReqCheck == true)
                {
                    // سند/اسناد دریافت و پرداخت مربوط به فاکتور هم حذف می‌شوند
                    foreach (TblAccount r in receipts)
                    {
                        string rb = MoneyBlocker (r, access);
                        if (rb != null)
                            return Reject (id, kind, device, userId,
                                "سند دریافت / پرداخت شماره " + r.DocumentNumber +
                                " را نمی‌شود حذف کرد: " + rb);
                    }
                }
                else if (subReqCheck == null)
                {
                    warnings.Add (
                        "این فاکتور " + receipts.Count +
                        " سند دریافت / پرداخت دارد (شماره " +
                        string.Join ("، ", receipts.Select (r => r.DocumentNumber.ToString ())) +
                        "). برای حذف آن‌ها هم deleteReceipts را درست بفرستید؛ با پذیرش (force) فقط فاکتور حذف می‌شود و سندها می‌مانند.");
                }
            }
            // فاکتور ورودی: سریال‌هایی که دیگر در انبار نیستند با حذف
            // فاکتور بی‌پشتوانه می‌مانند
            if (clsMobileSerials.IsEntry (InvoiceAction (invoiceType)))
            {
                Dictionary<string, int> own = clsMobileSerials.OwnOf (invoiceId);
                if (own.Count > 0)
                {
                    StockScope stock = new StockScope { states =
                clsMobileSerials.Load (own.Keys.Select (k => k.Substring (k.IndexOf ('|') + 1))) };
                    // A serial counts as gone when its product has no stock of it left.
                    int gone = own.Keys.Count (stock.IsSold);
                    if (gone > 0)
                        warnings.Add (
                            gone + " سریال این فاکتور خرید دیگر در انبار نیست (فروخته شده)؛ با حذف فاکتور، فروش آن‌ها بی‌پشتوانه می‌ماند.");
                }
            }
            // The warnings from cost of goods, receipts and serials are joined into one review
            // message. Without force nothing is deleted.
            if (warnings.Count > 0 && !force)
                return Reply (id, "review", string.Join ("\n", warnings));

            // True only when the phone asked for receipt deletion and receipts exist. A forced
            // delete with no flag removes the invoice alone.
            bool withReceipts = subReqCheck == true && receipts.Count > 0;
            // The scope's DeleteInTransaction is passed as the operation, and RunModify receives
            // the version data along with it.
            return RunModify (id, kind, device, userId,
                "Invoice", invoiceId, baseVersion, invoiceType,
                // پرونده اقساط فاکتور (در صورت درخواست) با ردیف‌ها و
                // سند سود مربوط؛ بدون deleteReceipts فقط خود فاکتور حذف می‌شود
                new InvoiceDeleteScope { invoiceId = invoiceId, invoiceType = invoiceType,
                    planIdToDelete = planIdToDelete, withReceipts = withReceipts }.DeleteInTransaction,
                inv.DocumentNumber);
        }

        // اسم فرمان سند عملیاتی، برای بررسی سریال در حذف فاکتور
        static string InvoiceAction (byte type) {
            // Goes through InvoiceTypeName, so an unknown type byte (null name) and "sale" both
            // end at "sale_invoice".
            switch (InvoiceTypeName (type))
            {
                case "purchase": return "purchase_invoice";
                case "sale_return": return "sale_return";
                case "purchase_return": return "purchase_return";
                case "pre": return "pre_invoice";
                case "consign_sale": return "consign_sale";
                case "consign_buy": return "consign_buy";
                case "consign_return_sale": return "consign_return_sale";
                case "consign_return_buy": return "consign_return_buy";
                default: return "sale_invoice";
            }
        }
    }
}
