/*
 * Sends an invoice or a receipt to its customer automatically once it has been saved, using the
 * channel and phone chosen for that customer. If the caller is inside an ambient transaction, the
 * whole call is posted back to the UI context after a commit and is skipped on rollback or when no
 * UI context exists. When the phone or channel is not ready, the send window opens with the
 * prepared document instead. Otherwise the rendered files are queued in the outbox and sent on a
 * background task, and failures other than offline are shown in a warning posted to the UI
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Transactions;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan.Classes
{
    /// <summary>
    /// ارسال خودکار فاکتور و سند پس از ثبت
    /// </summary>
    internal static class clsMessengerAuto
    {
        /// <summary>پس از ثبت فاکتور</summary>
        public static void AfterInvoiceSave(IWin32Window owner, long invoiceId)
        {
            // Non-positive ids and a missing connection string make the call a silent no-op.
            if (invoiceId <= 0 || string.IsNullOrEmpty(clsPublic.strConnectionString)) return;
            // The deferred re-call wraps the owner in Alive at commit time, so a form closed in
            // the meantime is not used as the owner.
            if (DeferUntilCommit(() => AfterInvoiceSave(Alive(owner), invoiceId))) return;
            try
            {
                clsMessengerOutbox.CustomerAuto auto = clsMessengerOutbox.AutoForInvoice(invoiceId);
                if (auto != null)
                    Send(owner, auto, clsMessengerDocuments.Invoice(invoiceId));
            }
            catch (Exception oEx) { clsErrorLog.Write(oEx, "ارسال خودکار فاکتور در پیام‌رسان"); }
        }

        /// <summary>پس از ثبت سند دریافت یا پرداخت</summary>
        public static void AfterReceiptSave(IWin32Window owner, long accountId)
        {
            if (accountId <= 0 || string.IsNullOrEmpty(clsPublic.strConnectionString)) return;
            if (DeferUntilCommit(() => AfterReceiptSave(Alive(owner), accountId))) return;
            try
            {
                clsMessengerOutbox.CustomerAuto auto = clsMessengerOutbox.AutoForAccount(accountId);
                if (auto != null)
                    Send(owner, auto, clsMessengerDocuments.PayReceipt(accountId));
            }
            catch (Exception oEx) { clsErrorLog.Write(oEx, "ارسال خودکار سند دریافت / پرداخت در پیام‌رسان"); }
        }

        /// <summary>
        /// اگر در یک تراکنش هستیم، ارسال تا پس از نهایی شدن آن عقب می‌افتد
        /// </summary>
        private static bool DeferUntilCommit(Action send)
        {
            // Whenever a transaction is ambient this returns true, so the caller stops. With no UI
            // context the send is dropped, and after a rollback nothing is posted.
            Transaction tr = Transaction.Current;
            if (tr == null) return false;
            SynchronizationContext ui = SynchronizationContext.Current;
            if (ui == null) return true;
            tr.TransactionCompleted += (s, e) =>
            {
                if (e.Transaction.TransactionInformation.Status == TransactionStatus.Committed)
                    ui.Post(_ => send(), null);
            };
            return true;
        }

        /// <summary>کنترلی که بسته یا پنهان شده باشد را کنار می‌گذارد</summary>
        private static IWin32Window Alive(IWin32Window owner)
        {
            Control c = owner as Control;
            // Owners that are not Controls pass through unchanged. A disposed or hidden control
            // becomes null.
            return c == null || (!c.IsDisposed && c.Visible) ? owner : null;
        }

        private static void Send(IWin32Window owner, clsMessengerOutbox.CustomerAuto auto, MessengerDocument doc)
        {
            MessengerSettings settings = clsMessenger.Load();
            // The customer's stored phone is normalized first. If it is invalid, the document's
            // first phone is used.
            string phone = clsMessenger.InternationalPhone(auto.Phone) ?? doc.Phones.FirstOrDefault();
            string app = clsMessenger.Title(auto.Channel);
            // WhatsApp needs a template. Other channels need a bot and a known chat id for this
            // phone.
            bool configured = phone != null &&
                              (auto.Channel == MessengerChannel.WhatsApp
                                   ? settings.WhatsAppTemplate != null
                                   : settings.HasBot(auto.Channel) && clsMessengerOutbox.ChatId(auto.Channel, phone) != null);

            // تلفن قابل ارسال نیست یا کانال آماده نیست ⇒ پنجره ارسال با همان مستند
            if (!configured)
            {
                frmSendMessenger.Open(owner, () => doc, auto.Channel, phone);
                return;
            }

            List<MessengerFile> files;
            // The wait cursor covers only rendering, and the finally block restores the previous
            // cursor even if Render throws.
            Cursor prev = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try { files = doc.Render(doc.HasLayouts ? clsMessengerDocuments.DefaultLayout(settings) : null, settings.SendAsImage); }
            finally { Cursor.Current = prev; }

            // Enqueue returns the ids of the queued jobs, and SendNow later receives exactly those
            // ids.
            List<long> ids = clsMessengerOutbox.Enqueue(new clsMessengerOutbox.Job
            {
                Channel = auto.Channel,
                Phone = phone,
                Text = clsMessenger.Expand(doc.TextTemplate(settings), doc.Values),
                Files = files,
                Title = doc.Title,
                CustomerId = doc.CustomerId
            });
            // An audit failure is swallowed so it cannot stop the send.
            try { clsAuditLog.Write("ارسال خودکار در " + app, null, null, doc.Title + " ← " + clsMessenger.DisplayPhone(phone)); }
            catch (Exception) { }

            // The UI context is captured here on the calling thread, because the continuation runs
            // on the thread pool.
            SynchronizationContext ui = SynchronizationContext.Current;
            string title = doc.Title;
            string target = clsMessenger.DisplayPhone(phone);
            Task.Run(() => clsMessengerOutbox.SendNow(ids, settings))
                .ContinueWith(run =>
                {
                    // A faulted task becomes an Unknown failure carrying the base exception's
                    // message.
                    ApiResult result = run.IsFaulted
                        ? new ApiResult { Failure = ApiFailure.Unknown, Message = run.Exception.GetBaseException().Message }
                        : run.Result;
                    // A null result, a success or an Offline failure produces no warning.
                    if (result == null || result.Ok || result.Failure == ApiFailure.Offline)
                        return;
                    if (run.IsFaulted) clsErrorLog.Write(run.Exception.GetBaseException(), "ارسال خودکار در پیام‌رسان");
                    // For Unknown failures, a note is added that delivery could not be confirmed.
                    string reason = result.Message +
                                    (result.Failure == ApiFailure.Unknown ? "\n\nمعلوم نشد پیام رسید یا نه." : "");
                    string text = "ارسال خودکار «" + title + "» در " + app + " برای " + target + " انجام نشد:\n\n" + reason;
                    SendOrPostCallback show = _ =>
                        AppMessageBox.Show(text, "ارسال خودکار در " + app, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // The warning is shown only through the captured context. Without one, no
                    // warning is shown.
                    if (ui != null) ui.Post(show, null);
                }, TaskScheduler.Default);
        }
    }
}
