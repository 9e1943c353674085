/*
 * Turns a JSON command envelope from the mobile app into a reply object, and stores final replies
 * in TblMobileCommand under the command's GUID. When the same GUID is sent again, the stored reply
 * comes back marked as a duplicate. Execute first checks the user. It answers serial and scale
 * kinds straight away without storing them. Appointment, photo, note, modify and definition kinds
 * go to their own handlers. Invoice, receipt and payment kinds are turned into an AiDraft by
 * BuildDraft, checked against a consignment source invoice when needed, and posted through
 * clsAiPosting.PostMobile. A successful post stores its reply through a callback during posting,
 * while Reject stores refusals on its own connection. The Text, Long and Dec helpers turn missing
 * or malformed tokens into an empty string or zero.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BellaVan.Classes.Ai;
using BellaVan.Classes.Scale;
using BellaVan.Core;

namespace BellaVan.Classes.Mobile;

/// <summary>
/// فرمان‌هایی که از اپ موبایل می‌رسد (فاکتور، دریافت و پرداخت، قرار، یادداشت، عکس شخص و ...).
/// هر سند با همان مسیر ثبت دسکتاپ (<see cref="clsAiPosting.PostMobile"/>) و به نام همان کاربر ثبت می‌شود.
/// </summary>
internal static partial class clsMobileCommands
{
    /// <summary>
    /// These are the State values written to TblMobileCommand: 1 by the record callback in Execute
    /// when a document is posted, 2 by Reject.
    /// </summary>
    private const byte StoredDone = 1, StoredRejected = 2;

    /// <summary>
    /// فرمان از راه API رسیده است؛ در این حالت اجازه استفاده از اپ موبایل بررسی نمی‌شود.
    /// </summary>
    [ThreadStatic]
    internal static bool ViaApi;

    private const byte Exist = 1;

    /// <summary>
    /// سقف حجم هر عکس.
    /// </summary>
    public const int MaxPhotoBytes = 450_000;
    /// <summary>
    /// PhotoMark is also used as the Heard value of every draft built here and as the source name
    /// in the audit log.
    /// </summary>
    public const string PersonPhotoTitle = "عکس شخص", PhotoMark = "اپ موبایل";
    internal const byte RemindViaPhone = 4;

    /// <summary>
    /// Base reply shared by every path. The message key is left out when the message is null or
    /// empty, so clients should not expect it to be present.
    /// </summary>
    private static JObject Reply(Guid id, string state, string message = null)
    {
        var r = new JObject
        {
            ["id"] = id.ToString(),
            ["state"] = state
        };
        if (!string.IsNullOrEmpty(message))
            r["message"] = message;
        return r;
    }

    /// <summary>
    /// دلیل اینکه این کاربر نمی‌تواند ثبت کند؛ null یعنی مجاز است.
    /// </summary>
    public static string UserProblem(short userId)
    {
        // Only Active and Recycle are read. A user id with no row gives null and the "not found"
        // message.
        var u = Db.Read(db =>
            db.TblUsers.Where(i => i.UserID == userId)
                .Select(i => new { i.Active, i.Recycle })
                .FirstOrDefault());
        if (u == null)
            return $"کاربر «{userId}» در این دفتر پیدا نشد؛ دسترسی ثبت ندارد.";
        // A Recycle value of 3 counts as deleted here, the same test used below for products and
        // banks.
        if (u.Active == false || u.Recycle == 3)
            return "این کاربر غیرفعال یا حذف شده است؛ دسترسی ثبت ندارد.";
        if (!clsAccess.CanLogin(userId))
            return "این کاربر اجازه ورود به برنامه ندارد؛ دسترسی ثبت ندارد.";
        // The checks run in a fixed order and the first failure wins. For example, an inactive
        // user gets the inactive message even if mobile use is also switched off.
        if (!ViaApi && !clsAccess.CanUseMobile(userId))
            return "مدیر استفاده‌ی شما از اپ موبایل را غیرفعال کرده است. برای فعال شدن دوباره با مدیر تماس بگیرید.";
        return null;
    }

    /// <summary>
    /// ثبت یک فرمان در صف دفتر: اگر همین شناسه قبلاً ثبت/رد شده، همان پاسخ قبلی برگردانده
    /// می‌شود (idempotent)؛ در غیر این صورت ثبت و اجرا.
    /// </summary>
    public static JObject Execute(string json, short userId)
    {
        JObject envelope;
        try
        {
            // Unparsable JSON is answered with an empty GUID and is not stored, because there is
            // no id to store it under.
            envelope = JObject.Parse(json);
        }
        catch (Exception)
        {
            return Reply(Guid.Empty, "rejected", "فرمان خوانده نشد (JSON نادرست).");
        }

        // The GUID is the key in the command store. A missing, malformed or all-empty id is
        // refused without storing anything.
        if (!Guid.TryParse((string)envelope["id"], out var id) || id == Guid.Empty)
            return Reply(Guid.Empty, "rejected", "شناسه فرمان (GUID) نادرست یا خالی است.");
        var kind = ((string)envelope["kind"] ?? "").Trim();
        var device = ((string)envelope["device"] ?? "").Trim();
        var force = envelope["force"] != null && (bool)envelope["force"];
        // data is null when the key is missing or is not a JSON object. BuildDraft refuses a null
        // data, so later steps can index it safely.
        var data = envelope["data"] as JObject;
        // Store setup has to run before UserProblem's rejection or Stored can touch
        // TblMobileCommand.
        clsMobileStore.EnsureReady();
        // The user is checked before the stored-reply lookup. A resend from a user who has since
        // lost access is refused again instead of getting its old reply. Reject's IF NOT EXISTS
        // stops this from adding a second row.
        var problem = UserProblem(userId);
        if (problem != null)
            return Reject(id, kind, device, userId, problem);
        // جستجوی سریال و خواندن مانده فقط خواندنی است و در صف ثبت نمی‌شود
        if (kind == "serial.lookup")
            return clsMobileSerials.Lookup(id, data, userId);
        // Scale kinds are handled entirely by clsScaleImport.Api and never reach the command
        // store.
        if (kind == "scale.status" || kind == "scale.sync")
            return clsScaleImport.Api(id, kind, data, userId);

        // همان فرمان قبلاً ثبت/رد شده؛ همان پاسخ قبلی برگردانده می‌شود
        var done = Stored(id);
        // A stored "review" reply is not final, so the command is run again. Any other stored
        // state, including "rejected", is returned as it is with duplicate set to true.
        if (done != null && (string)done["state"] != "review")
        {
            done["duplicate"] = true;
            return done;
        }

        // The dispatch order matters because each test claims its kinds before the draft path.
        // Only Modify and Definition receive the force flag.
        if (IsAppt(kind)) return Appt(id, kind, device, userId, data);
        if (kind == "photo.set") return Photo(id, kind, device, userId, data);
        if (IsNote(kind)) return Note(id, kind, device, userId, data);
        if (IsModify(kind)) return Modify(id, kind, device, userId, force, data);
        if (IsDefinition(kind)) return Definition(id, kind, device, userId, force, data);
        // A non-null result from InvoiceFieldsStale ends the command here, before any draft is
        // built.
        var stale = InvoiceFieldsStale(id, kind, data);
        if (stale != null) return stale;
        var draft = BuildDraft(kind, data, out var buildError);
        if (draft == null)
            return Reject(id, kind, device, userId, buildError);

        // A consignment return always needs a source invoice. A sale or purchase invoice only goes
        // through the consignment check when it carries a positive sourceInvoiceId. data is
        // non-null here because BuildDraft has already accepted it.
        var consignReturn = draft.Action is "consign_return_sale" or "consign_return_buy";
        // فاکتور قطعی با sourceInvoiceId = تسویه فاکتور امانی مبدا
        var invoiceSettle = (draft.Action == "sale_invoice" ||
                             draft.Action == "purchase_invoice") &&
                            Long(data["sourceInvoiceId"]) > 0;
        if (consignReturn || invoiceSettle)
        {
            // When it succeeds, PrepareConsignReturn changes the draft: it fills in missing row
            // warehouses and sets SourceInvoiceId.
            var consignedReturn = PrepareConsignReturn(draft, data);
            if (consignedReturn != null)
                return Reject(id, kind, device, userId, consignedReturn);
        }

        // Callback handed to PostMobile. It builds the success reply with the posted entity's
        // type, id, number and current change version, then stores it with state StoredDone.
        var record = (string type, long entityId, long number, string title) =>
        {
            var reply = Reply(id, "done", null);
            reply["text"] = title;
            reply["entity"] = new JObject
            {
                ["type"] = type,
                ["id"] = entityId,
                ["number"] = number,
                // نسخه همین سند برای همگام‌سازی
                ["version"] = VersionInTransaction(type, entityId)
            };
            // پاسخ در همان تراکنش ثبت سند ذخیره می‌شود تا تکرار فرمان دوباره ثبت نکند
            RecordInTransaction(id, device, kind, userId, StoredDone, reply);
            return;
        };
        // A non-null result means the document was posted. Otherwise type2 holds the outcome state
        // and text holds its message.
        var posted = clsAiPosting.PostMobile(draft, userId, force, record, out var type2, out var text, 0L, null, null);
        if (posted != null)
        {
            // The stored copy is read back so the caller gets exactly what a later duplicate would
            // get. A plain "done" reply is used only if the callback stored nothing.
            var reply = Stored(id) ?? Reply(id, "done", null);
            AfterApptInvoice(data, reply);
            // The audit text adds the device id only when one was sent, then the command kind.
            clsAuditLog.Write("ثبت", PhotoMark, id.ToString(),
                posted + (device.Length > 0 ? " (دستگاه " + device + ")" : "") + " — فرمان " + kind);
            return reply;
        }

        // شاید همین فرمان هم‌زمان ثبت شده باشد
        done = Stored(id);
        if (done != null && (string)done["state"] != "review")
        {
            done["duplicate"] = true;
            return done;
        }

        // Only a "rejected" outcome is stored. Other states such as "review" are returned without
        // storing, so a resend runs the command again.
        return type2 == "rejected" ? Reject(id, kind, device, userId, text) : Reply(id, type2, text);
    }

    private static JObject Reject(Guid id, string kind, string device, short userId, string message,
        JObject extra = null)
    {
        var result = Reply(id, "rejected", message);
        // extra is merged before storing, so a duplicate later returns the same extra keys.
        if (extra != null) result.Merge(extra);
        try
        {
            clsMobileStore.Run(connection =>
            {
                // IF NOT EXISTS keeps the first stored result for a GUID. A later rejection under
                // the same id is still returned to the caller but never overwrites an earlier
                // "done" or rejected row.
                using var command = new SqlCommand(
                    "IF NOT EXISTS (SELECT 1 FROM dbo.TblMobileCommand WHERE CommandID = @id) " +
                    "INSERT dbo.TblMobileCommand (CommandID, DeviceID, Kind, UserID, State, ResultJson, CreatedAt) " +
                    "VALUES (@id, @d, @k, @u, @s, @j, GETDATE())", connection);
                command.Parameters.Add("@id", System.Data.SqlDbType.UniqueIdentifier).Value = id;
                // Device and kind are cut to the declared parameter lengths of 60 and 30
                // characters. For example, a 75-character device id keeps its first 60 characters.
                command.Parameters.Add("@d", System.Data.SqlDbType.NVarChar, 60).Value =
                    device.Length > 60 ? device.Substring(0, 60) : device;
                command.Parameters.Add("@k", System.Data.SqlDbType.VarChar, 30).Value =
                    kind.Length > 30 ? kind.Substring(0, 30) : kind;
                command.Parameters.Add("@u", System.Data.SqlDbType.SmallInt).Value = userId;
                command.Parameters.Add("@s", System.Data.SqlDbType.TinyInt).Value = StoredRejected;
                command.Parameters.Add("@j", System.Data.SqlDbType.NVarChar, -1).Value =
                    result.ToString(Formatting.None);
                command.ExecuteNonQuery();
            });
        }
        catch (Exception ex)
        {
            // Failing to store the rejection is only logged. The caller still gets the rejection,
            // and a resend would be evaluated from scratch.
            clsErrorLog.Write(ex, "ثبت فرمان ردشده اپ موبایل");
        }

        return result;
    }

    /// <summary>پاسخ ذخیره‌شده یک فرمان؛ اگر نباشد null.</summary>
    public static JObject Stored(Guid id)
    {
        // Returns null both when no row exists and when ResultJson is DBNull. The text is parsed
        // back into a new JObject, so callers can add keys such as duplicate without touching the
        // stored text.
        JObject result = null;
        clsMobileStore.Run(connection =>
        {
            using var command = new SqlCommand(
                "SELECT ResultJson FROM dbo.TblMobileCommand WHERE CommandID = @id", connection);
            command.Parameters.Add("@id", System.Data.SqlDbType.UniqueIdentifier).Value = id;
            var stored = command.ExecuteScalar();
            if (stored != null && stored != DBNull.Value)
                result = JObject.Parse((string)stored);
        });
        return result;
    }

    /// <summary>
    /// ذخیره پاسخ فرمان در همان اتصال و تراکنش ثبت سند.
    /// </summary>
    private static void RecordInTransaction(Guid id, string device, string kind, short userId,
        byte state, JObject result)
    {
        // Runs on the shared data context that PostMobile posts through. The {0}…{6} placeholders
        // become query parameters. Truncation matches Reject, and the time comes from the
        // application clock rather than GETDATE().
        clsPublic.BellaVanRepositorydbmlDataContextInstance.ExecuteCommand(
            "INSERT INTO dbo.TblMobileCommand (CommandID, DeviceID, Kind, UserID, State, ResultJson, CreatedAt) " +
            "VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6})",
            id,
            device.Length > 60 ? device.Substring(0, 60) : device,
            kind.Length > 30 ? kind.Substring(0, 30) : kind,
            userId,
            state,
            result.ToString(Formatting.None),
            DateTime.Now);
    }

    private static long VersionInTransaction(string type, long entityId)
    {
        // ISNULL(MAX(...), 0) gives 0 when the entity has no change rows. For example, changes 5
        // and 9 for the same invoice give version 9.
        return clsPublic.BellaVanRepositorydbmlDataContextInstance.ExecuteQuery<long>(
                "SELECT ISNULL(MAX(ChangeID), 0) FROM dbo.TblMobileChange " +
                "WHERE EntityType = {0} AND EntityID = {1}", type, entityId)
            .FirstOrDefault();
    }

    /// <summary>
    /// برگشت امانی یا قطعی کردن فاکتور امانی را با فاکتور مبدا می‌سنجد؛ پیام خطا یا null.
    /// </summary>
    private static string PrepareConsignReturn(AiDraft draft, JObject data)
    {
        // This check matters for consignment returns. Settlement invoices only get here when the
        // id is already positive.
        var sourceId = Long(data["sourceInvoiceId"]);
        if (sourceId <= 0)
            return "برگشت امانی باید برای یک فاکتور امانی ثبت شود (sourceInvoiceId)؛ از «مانده کالای امانی» همان فاکتور انجام دهید.";
        var source = Db.Read(db => db.TblInvoices.FirstOrDefault(t => t.InvoiceID == sourceId));
        // The source must exist, have Recycle equal to 1, and be a consignment source type.
        // Anything else asks the app to sync and retry.
        if (source == null || source.Recycle != 1 || !clsConsignment.IsSource(source.InvoiceType))
            return "فاکتور امانی پیدا نشد یا حذف / اصلاح شده است؛ همگام‌سازی کنید و دوباره از مانده کالای امانی انجام دهید.";
        var settlementInvoice = draft.Action == "sale_invoice" || draft.Action == "purchase_invoice";
        // Maps the action to the invoice type byte that must settle the source: sale_invoice gives
        // 2, purchase_invoice gives 1, consign_return_sale gives 17, and consign_return_buy gives
        // 18.
        var requiredTypeInt = settlementInvoice
            ? (draft.Action == "sale_invoice" ? 2 : 1)
            : (draft.Action == "consign_return_sale" ? 17 : 18);
        var settlementType = (byte)requiredTypeInt;
        // The error names the type the source actually needs: its return type for return drafts,
        // or its final type for settlement invoices.
        if (!clsConsignment.Settles(source.InvoiceType, settlementType))
        {
            if (!settlementInvoice)
                return $"این برگشت با نوع فاکتور امانی نمی‌خواند؛ {clsConsignment.Title(source.InvoiceType)} را باید با «{clsConsignment.Title((byte)clsConsignment.ReturnTypeOf(source.InvoiceType))}» برگرداند.";
            return $"این فاکتور با نوع فاکتور امانی نمی‌خواند؛ {clsConsignment.Title(source.InvoiceType)} را باید با «{clsConsignment.Title((byte)clsConsignment.FinalTypeOf(source.InvoiceType))}» قطعی کرد.";
        }
        if (draft.PartyId != source.CustomerID)
            return "طرف حساب باید همان طرف حساب فاکتور امانی باشد.";
        // Quantities are summed per product before validation. For example, two rows of product 7
        // with 2 and 3 become {7: 5}.
        var quantities = draft.Rows.GroupBy(r => r.ProductId)
            .ToDictionary(g => g.Key, g => g.Sum(r => r.Quantity));
        var error = Db.Read(db =>
            clsConsignment.ValidateSettlement(db, sourceId, settlementType, quantities));
        if (error != null) return error;
        // ردیف بدون انبار: همان انباری که کالای امانی از آن رفته است
        var balance = Db.Read(db => clsConsignment.Lines(db, sourceId));
        var repository = balance.GroupBy(l => l.ProductID)
            .ToDictionary(g => g.Key, g => g.First().RepositoryID);
        foreach (var row in draft.Rows)
            if (row.RepositoryId <= 0 && repository.TryGetValue(row.ProductId, out var repositoryId) &&
                repositoryId > 0 && !clsRepository.IsLockedForConsign(repositoryId))
                row.RepositoryId = repositoryId;
        // The source link is set only after every check has passed, so a refused draft is never
        // tied to the source.
        draft.SourceInvoiceId = sourceId;
        return null;
    }

    /// <summary>
    /// ساخت پیش‌نویس سند (فاکتور یا دریافت/پرداخت) از داده فرمان؛ در خطا null و پیام در error.
    /// </summary>
    private static AiDraft BuildDraft(string kind, JObject data, out string error)
    {
        error = null;
        if (data == null)
        {
            error = "داده فرمان خالی است.";
            return null;
        }

        string action;
        // Maps the command kind, and for invoices the data "type" field, to a posting action. A
        // missing type counts as "sale", and any unknown type or kind fails.
        switch (kind)
        {
            case "invoice.create":
            {
                switch (((string)data["type"] ?? "sale").Trim())
                {
                    case "sale":
                        action = "sale_invoice";
                        break;
                    case "purchase":
                        action = "purchase_invoice";
                        break;
                    case "sale_return":
                        action = "sale_return";
                        break;
                    case "purchase_return":
                        action = "purchase_return";
                        break;
                    case "pre":
                        action = "pre_invoice";
                        break;
                    case "consign_sale":
                        action = "consign_sale";
                        break;
                    case "consign_buy":
                        action = "consign_buy";
                        break;
                    case "consign_return_sale":
                        action = "consign_return_sale";
                        break;
                    case "consign_return_buy":
                        action = "consign_return_buy";
                        break;
                    default:
                        error = "نوع فاکتور شناخته نشد.";
                        return null;
                }

                break;
            }
            case "receipt.create":
                action = "receipt";
                break;
            case "payment.create":
                action = "payment";
                break;
            default:
                error = $"این فرمان پشتیبانی نمی‌شود: «{kind}».";
                return null;
        }

        // Every draft built here is marked as coming from mobile, with PhotoMark as its Heard
        // text.
        var draft = new AiDraft {Action = action, Heard = PhotoMark, Mobile = true};

        // طرف حساب
        var party = Long(data["partyId"]);
        // partyId must be positive and must match an existing customer row. The trimmed customer
        // name is copied into the draft.
        if (party <= 0)
        {
            error = "طرف حساب مشخص نشده است.";
            return null;
        }

        var customer = Db.Read(db =>
            db.TblCustomers.FirstOrDefault(c => c.CustomerID == party));
        if (customer == null)
        {
            error = "طرف حساب پیدا نشد.";
            return null;
        }

        draft.PartyId = party;
        draft.PartyName = (customer.CustomerName ?? "").Trim();

        // تاریخ سند؛ خالی = امروز
        var dateText = (string)data["date"];
        if (string.IsNullOrWhiteSpace(dateText))
        {
            draft.Date = DateTime.Today;
        }
        else if (!DateTime.TryParse(dateText, CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsedDate) ||
                 parsedDate.Year < 1900 || parsedDate.Year > 2200)
        {
            error = "تاریخ سند نادرست است (قالب درست: 2026-11-03).";
            return null;
        }
        else
        {
            draft.Date = parsedDate.Date;
        }

        draft.Description = ((string)data["description"] ?? "").Trim();
        // Missing or unparsable amounts become 0 through Dec. Only negative values are refused
        // below.
        draft.Cash = Dec(data["cash"]);
        draft.Card = Dec(data["card"]);
        draft.Settle = ((string)data["settle"] ?? "").Trim();
        // settle may only be empty, "cash" or "card".
        if (draft.Settle != "" && draft.Settle != "cash" && draft.Settle != "card")
        {
            error = "روش تسویه نادرست است.";
            return null;
        }

        if (draft.Cash < 0 || draft.Card < 0)
        {
            error = "مبلغ منفی مجاز نیست.";
            return null;
        }

        // واریزی‌ها: نام بانک از bankId یا bankName
        if (data["deposits"] is JArray depositList)
            foreach (var depositToken in depositList.OfType<JObject>())
            {
                var name = DepositBankName(Long(depositToken["bankId"]), (string)depositToken["bankName"], out error);
                if (name == null) return null;
                draft.AddDeposit(Dec(depositToken["amount"]), name);
            }

        // چک‌ها فقط در دریافت و پرداخت
        if (data["checks"] is JArray checkList && checkList.Count > 0)
        {
            // Checks belong only to receipts and payments. The receipt flag tells ParseChecks
            // which direction the checks go.
            if (draft.IsInvoice)
            {
                error = "چک فقط برای سند دریافت و پرداخت است.";
                return null;
            }

            var checks = ParseChecks(checkList, draft.Action == "receipt", out error);
            if (checks == null) return null;
            draft.Checks.AddRange(checks);
        }

        if (draft.IsInvoice)
        {
            if (data["rows"] is not JArray rowList || rowList.Count == 0)
            {
                error = "کالایی در فاکتور نیست.";
                return null;
            }

            // Products for all distinct row ids are loaded in one batched read through Db.ByIds
            // and keyed by id. A missing or deleted product is reported per row below.
            var products = Db.ByIds<long, TblProduct>(
                    rowList.OfType<JObject>().Select(r => Long(r["productId"])).Distinct().ToList(),
                    part => Db.Read(db => db.TblProducts.Where(p => part.Contains(p.ProductID)).ToList()))
                .ToDictionary(p => p.ProductID);
            foreach (var row in rowList.OfType<JObject>())
            {
                var productId = Long(row["productId"]);
                if (!products.TryGetValue(productId, out var product) || product.Recycle == 3)
                {
                    error = $"کالای شماره {productId} پیدا نشد.";
                    return null;
                }

                if (product.IsGroup)
                {
                    error = $"«{product.ProductName}» گروه کالاست، نه کالا.";
                    return null;
                }

                var quantity = Dec(row["quantity"]);
                var unitPrice = Dec(row["unitPrice"]);
                // Quantity must be positive, while a zero unit price is allowed.
                if (quantity <= 0 || unitPrice < 0)
                {
                    error = $"تعداد یا فی «{product.ProductName}» نادرست است.";
                    return null;
                }

                var line = new AiDraftRow
                {
                    ProductId = productId, ProductName = (product.ProductName ?? "").Trim(),
                    ProductType = product.ProductTypeID,
                    Quantity = quantity, UnitPrice = unitPrice, SaidPrice = unitPrice, PriceKind = "unit"
                };
                line.DiscountPercent = Dec(row["discountPercent"]);
                line.DiscountAmount = Dec(row["discountAmount"]);
                // A row discount is either a percent from 0 to 100 or an amount, never both. For
                // example, percent 10 with amount 500 is refused.
                if (line.DiscountPercent < 0 || line.DiscountPercent > 100 || line.DiscountAmount < 0 ||
                    (line.DiscountPercent > 0 && line.DiscountAmount > 0))
                {
                    error = $"تخفیف «{line.ProductName}» نادرست است (یا درصد بین ۰ تا ۱۰۰، یا مبلغ؛ نه هر دو).";
                    return null;
                }

                // RowDiscount and Total are computed on the row itself from the fields set above,
                // so this comparison must come after them.
                if (line.RowDiscount > line.Total)
                {
                    error = $"تخفیف «{line.ProductName}» از جمع ردیف بیشتر است.";
                    return null;
                }

                // tax = true یعنی نرخ‌های مالیات تنظیمات؛ taxPercent/taxCityPercent جایگزین آن‌اند
                if (row["tax"] is {Type: JTokenType.Boolean} && (bool)row["tax"])
                {
                    line.TaxPercent = clsOption.Tax;
                    line.TaxCityPercent = clsOption.TaxCity;
                }

                if (row["taxPercent"] != null) line.TaxPercent = Dec(row["taxPercent"]);
                if (row["taxCityPercent"] != null) line.TaxCityPercent = Dec(row["taxCityPercent"]);
                // The two rates together may not exceed 100. For example, 60 plus 50 gives 110 and
                // is refused.
                if (line.TaxPercent < 0 || line.TaxCityPercent < 0 || line.TaxPercent + line.TaxCityPercent > 100)
                {
                    error = $"درصد مالیات «{line.ProductName}» نادرست است.";
                    return null;
                }

                // انبار اختیاری ردیف
                var repositoryId = Long(row["repositoryId"]);
                // A positive warehouse id must exist. Zero leaves the row without a warehouse so
                // PrepareConsignReturn can fill it later.
                if (repositoryId > 0)
                {
                    if (!Db.Read(db => db.TblRepositories.Any(x => x.RepositoryID == repositoryId)))
                    {
                        error = $"انبار شماره {repositoryId} پیدا نشد.";
                        return null;
                    }

                    line.RepositoryId = (int)repositoryId;
                }

                line.RowDescription = (Text(row["description"]) ?? "").Trim();
                // The row description is trimmed and then cut to 250 characters.
                if (line.RowDescription.Length > 250)
                    line.RowDescription = line.RowDescription.Substring(0, 250);
                // فیلدهای سفارشی ردیف
                if (row["custom"] != null)
                {
                    // Custom row values are checked against the row field set. Any field error
                    // stops the build with that message.
                    line.Custom = clsMobileInvoiceFields.Parse(row["custom"], clsMobileInvoiceFields.RowFields(),
                        "ردیف", out var fieldError);
                    if (fieldError != null)
                    {
                        error = fieldError;
                        return null;
                    }
                }

                // سریال‌های ردیف
                if (row["serials"] is JArray serialList)
                    foreach (var token in serialList)
                    {
                        // Each serial goes through clsMobileSerials.Clean, and a null result means
                        // it was empty or too long.
                        var serial = clsMobileSerials.Clean(Text(token));
                        if (serial == null)
                        {
                            error = $"سریال خالی یا بیش از حد طولانی در ردیف «{line.ProductName}».";
                            return null;
                        }

                        line.Serials.Add(serial);
                    }

                draft.Rows.Add(line);
            }

            if (data["custom"] != null)
            {
                draft.InvoiceCustom = clsMobileInvoiceFields.Parse(data["custom"],
                    clsMobileInvoiceFields.LevelFields(), "هدر / فوتر", out var invoiceFieldError);
                if (invoiceFieldError != null)
                {
                    error = invoiceFieldError;
                    return null;
                }
            }

            // واحد پولی فاکتور
            if (data["currencyId"] != null && data["currencyId"].Type != JTokenType.Null)
            {
                var currencyId = Long(data["currencyId"]);
                // واحد پولی پیش‌فرض نیازی به نرخ ندارد
                if (currencyId > 0 && currencyId != clsCurrency.DefaultId())
                {
                    // واحد پولی منتقل‌شده از فاکتور مبدا
                    var carried = data["_currencyCarried"] != null;
                    if (!clsCurrency.Enabled)
                    {
                        error = "انتخاب واحد پولی در تنظیمات دسکتاپ روشن نیست.";
                        return null;
                    }

                    if (!carried && !clsCurrency.DocChangeEnabled)
                    {
                        error = "تغییر واحد پولی در سندها در تنظیمات دسکتاپ خاموش است.";
                        return null;
                    }

                    var currency = clsCurrency.Find((int)currencyId);
                    if (currency == null || !carried && !currency.Active)
                    {
                        error = $"واحد پولی شماره {currencyId} پیدا نشد یا غیرفعال است.";
                        return null;
                    }

                    // A sent rate above zero wins. Otherwise the stored rate for the draft date is
                    // used, which is why the date must already be set.
                    var rate = Dec(data["rate"]);
                    if (rate <= 0) rate = clsCurrency.RateOn((int)currencyId, draft.Date);
                    if (rate <= 0)
                    {
                        error =
                            $"برای «{currency.Name}» نرخی در تاریخ فاکتور ثبت نشده است؛ نرخ (rate) را بفرستید.";
                        return null;
                    }

                    draft.CurrencyId = (int)currencyId;
                    draft.CurrencyRate = rate;
                }
            }

            // تخفیف کل فاکتور و هزینه حمل
            draft.DiscountPercent = Dec(data["discountPercent"]);
            draft.DiscountAmountInput = Dec(data["discountAmount"]);
            // Transfer cost is rounded to whole units away from zero, so 12.5 becomes 13 and 12.4
            // becomes 12.
            draft.Transfer = Math.Round(Dec(data["transfer"]), 0, MidpointRounding.AwayFromZero);
            if (draft.DiscountPercent < 0 || draft.DiscountPercent > 100 || draft.DiscountAmountInput < 0 ||
                draft.Transfer < 0 || (draft.DiscountPercent > 0 && draft.DiscountAmountInput > 0))
            {
                error = "تخفیف کل یا هزینه حمل نادرست است (تخفیف: یا درصد بین ۰ تا ۱۰۰، یا مبلغ؛ نه هر دو).";
                return null;
            }

            // InvoiceDiscount and RowsNet come from the rows already added, so this check must run
            // after the row loop and the whole-invoice discount fields.
            if (draft.InvoiceDiscount > draft.RowsNet)
            {
                error = "تخفیف کل از جمع ردیف‌ها بیشتر است.";
                return null;
            }
        }

        return draft;
    }

    /// <summary>
    /// نام بانک یک واریزی: با bankId از جدول بانک‌ها، وگرنه همان bankName.
    /// </summary>
    /// <param name="bankId">شماره بانک؛ صفر یا منفی یعنی استفاده از bankName.</param>
    /// <param name="bankName">نام بانک فرستاده‌شده.</param>
    /// <param name="error">پیام خطا وقتی بانک پیدا نشود.</param>
    /// <returns>نام بانک، یا null وقتی بانک پیدا نشود.</returns>
    private static string DepositBankName(long bankId, string bankName, out string error)
    {
        error = null;
        // With no positive bankId, the sent bankName is returned as it is, without any lookup.
        if (bankId <= 0) return bankName;
        string result = null, problem = null;
        // Db.Read needs a return value, so 0 is returned and thrown away. The result and problem
        // are passed out through the captured locals.
        Db.Read(db =>
        {
            var row = db.TblBanks.Select(b => new {BankID = b.BankId, b.BankName, b.Recycle})
                .FirstOrDefault(b => b.BankID == bankId);
            if (row == null || row.Recycle == 3)
                problem = $"بانک شماره «{bankId}» پیدا نشد.";
            else
                result = (row.BankName ?? "").Trim();
            return 0;
        });
        error = problem;
        return result;
    }

    /// <summary>
    /// Objects, arrays and missing keys all give an empty string, so Long and Dec then give 0.
    /// </summary>
    private static string Text(JToken token)
        => token is JValue value
            ? value.ToString(CultureInfo.InvariantCulture)
            : "";

    /// <summary>
    /// Only integer forms are accepted, so "12.0" or "abc" gives 0. Callers treat 0 as "not given".
    /// </summary>
    private static long Long(JToken token)
        => long.TryParse(Text(token), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n)
            ? n
            : 0;

    /// <summary>
    /// NumberStyles.Number allows a decimal point and thousands separators, so "1,250.5" gives
    /// 1250.5. Unparsable text gives 0.
    /// </summary>
    private static decimal Dec(JToken token)
        => decimal.TryParse(Text(token), NumberStyles.Number, CultureInfo.InvariantCulture, out var n)
            ? n
            : 0;
}
