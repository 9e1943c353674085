/*
 * Builds the bank lists a phone client offers when entering a receipt or a payment, after checking
 * that the user may create at least one of them. Banks reads every non-deleted bank with a
 * positive id in one query, then filters that in-memory list once for each right. Customer banks
 * go to "other" only with the receipt right. Banks of the Own type with a nonzero CustomerID go to
 * both "own" and "accounts" only with the payment right. The last two use the same filter, order
 * and fields, so they carry identical entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using BellaVan.Core;

namespace BellaVan.Classes.Mobile
{
    /// <summary>
    /// لیستِ بانک‌ها برای ثبتِ رسید و پرداخت در گوشی؛ فقط بانک‌های حذف‌نشده.
    /// </summary>
    internal static class clsMobileChecks
    {
        public static JObject Banks(short userId)
        {
            // A non-null reason stops the call, and that text becomes the exception message.
            var reason = clsMobileCommands.UserProblem(userId);
            if (reason != null)
                throw new UnauthorizedAccessException(reason);
            var access = clsAccess.For(userId);
            bool canRec = access.Can("doc.receipt.new");
            bool canPay = access.Can("doc.pay.new");
            // Either right alone is enough to continue; the list tied to the missing right is then
            // returned empty rather than left out.
            if (!canRec && !canPay)
                throw new UnauthorizedAccessException(
                    "اجازه‌ی ثبت دریافت یا پرداخت را ندارید.");

            // Only rows whose Recycle equals Exist are kept, so deleted or recycled banks never
            // appear; BankId > 0 also drops rows with a zero or negative id.
            byte exist = (byte)ObvaVo.Windows.Enumaration.Recycle.Exist;
            var all = Db.Read(db => (
                from b in db.TblBanks
                where b.BankId > 0 && b.Recycle == exist
                select new
                {
                    BankId = b.BankId, BankName = b.BankName, Branch = b.Branch,
                    Jari = b.Jari, Type = b.Type, CustomerID = b.CustomerID,
                }).ToList());

            // All three arrays are always present in the result, even when empty.
            var other = new JArray();
            var own = new JArray();
            if (canRec)
                foreach (var b in all
                    .Where(b => b.Type == (byte)clsBankType.Customer)
                    .OrderBy(b => b.BankName))
                    other.Add(new JObject
                    {
                        { "id", b.BankId },
                        { "name", (b.BankName ?? "").Trim() },
                    });
            // A null Type is read as its default value here, while the customer filter above
            // compares Type directly; banks with CustomerID 0 are skipped, and entries are sorted
            // by BankName.
            if (canPay)
                foreach (var b in all
                    .Where(b => b.Type.GetValueOrDefault() == (byte)clsBankType.Own && b.CustomerID != 0)
                    .OrderBy(b => b.BankName))
                    own.Add(new JObject
                    {
                        { "id", b.BankId },
                        { "name", (b.BankName ?? "").Trim() },
                        { "branch", (b.Branch ?? "").Trim() },
                        { "account", (b.Jari ?? "").Trim() },
                    });

            // Same filter, order and fields as "own", so this array mirrors it entry for entry.
            var accounts = new JArray();
            if (canPay)
                foreach (var b in all
                    .Where(b => b.Type.GetValueOrDefault() == (byte)clsBankType.Own && b.CustomerID != 0)
                    .OrderBy(b => b.BankName))
                    accounts.Add(new JObject
                {
                    { "id", b.BankId }, { "name", (b.BankName ?? "").Trim() },
                    { "branch", (b.Branch ?? "").Trim() },
                    { "account", (b.Jari ?? "").Trim() },
                });

            return new JObject { { "other", other }, { "own", own }, { "accounts", accounts } };
        }
    }
}
