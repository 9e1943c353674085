/*
 * Keeps the store's mailbox settings as option rows named with a "MyEmail." prefix, and sends HTML
 * mail through that mailbox over SMTP. Load copies every row into a detached MyEmailSettings that
 * callers edit and hand back to Save, which only the main user may call. FindProvider and
 * ProviderForAddress map a key or an address's domain onto the preset table. Send builds a UTF-8
 * message with base64 attachments and polls a background send until it finishes, the token is
 * cancelled or a size-based deadline passes. Describe turns the exceptions that come out of this
 * into a status-line sentence with a hint.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaVan
{
    /// <summary>
    /// A mail provider preset for the store's own mailbox settings.
    /// </summary>
    internal sealed class MyEmailProvider
    {
        /// <summary>
        /// FindProvider matches Key case-insensitively, and ProviderForAddress matches an exact
        /// lower-case domain against Domains.
        /// </summary>
        public string Key, Title, SmtpHost, ImapHost, Hint;
        public int SmtpPort = 587, ImapPort = 993;
        public string[] Domains = new string[0];
        /// <summary>
        /// Megabytes per part for this provider; the presets set values from 10 to 14.
        /// </summary>
        public int PartMegabytes = 14;

        /// <summary>
        /// Returning Title lets list controls show a preset by its title.
        /// </summary>
        public override string ToString() { return Title; }
    }

    /// <summary>A detached copy of the mailbox settings (see clsMyEmail.Load()).</summary>
    internal sealed class MyEmailSettings
    {
        /// <summary>
        /// These defaults match the fallbacks Load uses when an option row is missing.
        /// </summary>
        public string ProviderKey = "gmail";
        public string Address = "";
        public string Password = "";
        public string SmtpHost = "";
        public int SmtpPort = 587;
        public bool SmtpSsl = true;
        public string ImapHost = "";
        public int ImapPort = 993;
        public string ExtraRecipients = "";

        public bool IsConfigured
        {
            // Password and SmtpHost must not be null here, because both are read without null
            // checks.
            get { return clsMyEmail.IsValidAddress(Address) && Password.Length > 0 && SmtpHost.Trim().Length > 0; }
        }
        public bool CanRead
        {
            // Reading needs everything sending needs, plus an IMAP host and a positive port.
            get { return IsConfigured && ImapHost.Trim().Length > 0 && ImapPort > 0; }
        }
        public MyEmailProvider Provider
        {
            // Never null, because an unknown or null key falls back to the last (manual) preset.
            get { return clsMyEmail.FindProvider(ProviderKey); }
        }
        public List<string> Recipients()
        {
            List<string> result = new List<string>();
            if (clsMyEmail.IsValidAddress(Address)) result.Add(Address.Trim());
            foreach (string extra in clsMyEmail.SplitAddresses(ExtraRecipients))
                if (!result.Any(x => string.Equals(x, extra, StringComparison.OrdinalIgnoreCase))) result.Add(extra);
            return result;
        }

        /// <summary>
        /// A shallow copy is enough, since every field is a string, int or bool.
        /// </summary>
        public MyEmailSettings Clone() { return (MyEmailSettings)this.MemberwiseClone(); }
    }

    /// <summary>
    /// Stores the mailbox settings as option rows and sends mail through that mailbox.
    /// </summary>
    internal static class clsMyEmail
    {
        private const string Prefix = "MyEmail.";
        // Presets for common providers; the last entry is the manual fallback.
        public static readonly MyEmailProvider[] Providers =
        {
            new MyEmailProvider {Key = "gmail", Title = "جیمیل (Gmail)",
                SmtpHost = "smtp.gmail.com", ImapHost = "imap.gmail.com", PartMegabytes = 14,
                Domains = new[] {"gmail.com", "googlemail.com"},
                Hint = "در جیمیل باید «تأیید دومرحله\u200Cای» حساب روشن باشد و به جای رمز اصلی، یک «رمز برنامه» (App password) از صفحه myaccount.google.com/apppasswords بسازید و همان را این\u200Cجا وارد کنید."},
            new MyEmailProvider {Key = "yahoo", Title = "یاهو (Yahoo)",
                SmtpHost = "smtp.mail.yahoo.com", ImapHost = "imap.mail.yahoo.com", PartMegabytes = 14,
                Domains = new[] {"yahoo.com", "ymail.com", "rocketmail.com"},
                Hint = "در یاهو از بخش Account security یک «رمز برنامه» (App password) بسازید و همان را این\u200Cجا وارد کنید."},
            new MyEmailProvider {Key = "outlook", Title = "اوت\u200Cلوک / هات\u200Cمیل (Outlook)",
                SmtpHost = "smtp-mail.outlook.com", ImapHost = "outlook.office365.com", PartMegabytes = 12,
                Domains = new[] {"outlook.com", "hotmail.com", "live.com", "msn.com"},
                Hint = "در اوت\u200Cلوک اگر تأیید دومرحله\u200Cای روشن است، از account.microsoft.com یک «رمز برنامه» بسازید."},
            new MyEmailProvider {Key = "yandex", Title = "یاندکس (Yandex)",
                SmtpHost = "smtp.yandex.com", ImapHost = "imap.yandex.com", PartMegabytes = 14,
                Domains = new[] {"yandex.com", "yandex.ru", "ya.ru"},
                Hint = "در یاندکس از تنظیمات Mail clients دسترسی IMAP را روشن کنید و یک «رمز برنامه» بسازید."},
            new MyEmailProvider {Key = "zoho", Title = "زوهو (Zoho)",
                SmtpHost = "smtp.zoho.com", ImapHost = "imap.zoho.com", PartMegabytes = 12,
                Domains = new[] {"zoho.com", "zohomail.com"},
                Hint = "در زوهو دسترسی IMAP را از تنظیمات ایمیل روشن کنید."},
            new MyEmailProvider {Key = "custom", Title = "سایر (تنظیم دستی)",
                SmtpHost = "", ImapHost = "", PartMegabytes = 10,
                Hint = "آدرس و پورت SMTP (ارسال، معمولا ۵۸۷ با TLS) و IMAP (خواندن، معمولا ۹۹۳) را از سرویس\u200Cدهنده ایمیل بپرسید."}
        };

        /// <summary>
        /// Falls back to the manual preset, so callers always get a preset with usable defaults.
        /// </summary>
        public static MyEmailProvider FindProvider(string key)
        {
            return Providers.FirstOrDefault(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase))
                ?? Providers.Last();
        }
        public static MyEmailProvider ProviderForAddress(string address)
        {
            int at = (address ?? "").LastIndexOf('@');
            if (at < 0) return null;
            string domain = address.Substring(at + 1).Trim().ToLowerInvariant();
            // Returns null when no preset lists the domain; the manual preset has no domains, so
            // it is never returned here.
            return Providers.FirstOrDefault(p => p.Domains.Contains(domain));
        }
        /// <summary>
        /// Runs once before the class is first used and adds TLS 1.2 to the process-wide protocol
        /// set; a failure is ignored.
        /// </summary>
        static clsMyEmail()
        {
            // Older .NET Framework defaults may leave out TLS 1.2, which mail providers require.
            try { System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12; }
            catch (Exception) { }
        }

        public static bool IsValidAddress(string address)
        {
            address = (address ?? "").Trim();
            // Rejects anything under five characters or containing a space before parsing.
            if (address.Length < 5 || address.Contains(" ")) return false;
            try { return new System.Net.Mail.MailAddress(address).Address == address; }
            catch (Exception) { return false; }
        }
        public static List<string> SplitAddresses(string text)
        {
            // The separators include the Arabic comma and plain spaces; empty pieces are dropped
            // and nothing is validated.
            return (text ?? "").Split(new[] {',', ';', '،', '\n', '\r', ' '}, StringSplitOptions.RemoveEmptyEntries)
                .Select(a => a.Trim()).Where(a => a.Length > 0).ToList();
        }

        /// <summary>
        /// Every setting, copied out of the option rows; changes are written back only by <see cref="Save"/>.
        /// </summary>
        public static MyEmailSettings Load()
        {
            MyEmailSettings s = new MyEmailSettings();
            s.ProviderKey = Text("Provider", "gmail");
            s.Address = Text("Address", "");
            s.SmtpHost = Text("SmtpHost", "");
            s.SmtpPort = Number("SmtpPort", 587);
            // SSL is off only when the stored value is exactly "0"; a missing or other value turns
            // it on.
            s.SmtpSsl = Text("SmtpSsl", "1") != "0";
            s.ImapHost = Text("ImapHost", "");
            s.ImapPort = Number("ImapPort", 993);
            s.ExtraRecipients = Text("Recipients", "");
            s.Password = "";
            // The password row holds a sealed form written by Save, never the plain text.
            string sealed_ = Text("Password", "");
            if (sealed_.Length > 0)
            {
                // Trailing NUL characters are trimmed from the unsealed text, and any failure
                // leaves the password empty, so IsConfigured becomes false.
                try { s.Password = BellaVan.Classes.clsPrinter.ReturnPrinterName(sealed_).TrimEnd(new char[1]); }
                catch (Exception) { s.Password = ""; }
            }
            return s;
        }
        public static void Save(MyEmailSettings s)
        {
            // The check runs before any row is written; after it, rows are written one by one, so
            // a failure midway leaves the earlier rows updated.
            if (!clsAccess.IsMain) throw new AccessDeniedException("تنظیمات ایمیل را فقط کاربر اصلی می\u200Cتواند ثبت یا ویرایش کند.");
            Set("Provider", s.ProviderKey);
            Set("Address", (s.Address ?? "").Trim());
            // An empty password is stored as an empty row rather than being sealed.
            Set("Password", string.IsNullOrEmpty(s.Password) ? "" : BellaVan.Classes.clsPrinter.SavePrinterName(s.Password));
            Set("SmtpHost", (s.SmtpHost ?? "").Trim());
            Set("SmtpPort", s.SmtpPort.ToString());
            Set("SmtpSsl", s.SmtpSsl ? "1" : "0");
            Set("ImapHost", (s.ImapHost ?? "").Trim());
            Set("ImapPort", s.ImapPort.ToString());
            // The extra addresses are normalised by splitting them and joining them again with ",
            // ".
            Set("Recipients", string.Join(", ", SplitAddresses(s.ExtraRecipients).ToArray()));
        }
        internal static string Text(string name, string fallback)
        {
            // A missing row (null) or any read exception gives the fallback.
            try { return clsOption.TextOptionGet(Prefix + name) ?? fallback; } catch (Exception) { return fallback; }
        }
        internal static int Number(string name, int fallback)
        {
            // Passing "" as Text's fallback means a missing or non-numeric row both give this
            // method's fallback.
            int result; return int.TryParse(Text(name, ""), out result) ? result : fallback;
        }
        internal static void Set(string name, string value)
        {
            // A null value is stored as an empty string.
            clsOption.TextOptionSet(Prefix + name, value ?? "");
        }

        /// <summary>
        /// One file attachment, taken either from <see cref="Path"/> or from <see cref="Content"/>.
        /// </summary>
        internal sealed class MailFile
        {
            public string Name, Path;
            public byte[] Content;

            public long Length
            {
                // Content takes precedence over Path; a missing file counts as zero bytes. Send
                // uses this sum to size its time budget.
                get { return Content != null ? Content.Length : (Path != null && System.IO.File.Exists(Path) ? new System.IO.FileInfo(Path).Length : 0L); }
            }
        }

        /// <summary>
        /// Sends one HTML message with any number of attachments to the given recipients.
        /// The wait grows with the attachments' size and can be cancelled through <paramref name="token"/>.
        /// </summary>
        public static void Send(MyEmailSettings s, IEnumerable<string> to, string subject, string htmlBody,
            IEnumerable<MailFile> files, IDictionary<string, string> headers, System.Threading.CancellationToken token)
        {
            // Both checks run before the message or client is created.
            if (!s.IsConfigured) throw new InvalidOperationException("حساب ایمیل در تنظیمات (بخش ایمیل) کامل ثبت نشده است.");
            // Port 465 is refused because SmtpClient only upgrades a plain connection with
            // STARTTLS and cannot open an implicit-SSL connection.
            if (s.SmtpPort == 465) throw new InvalidOperationException("پورت ۴۶۵ (SSL مستقیم) پشتیبانی نمی\u200Cشود؛ پورت SMTP را ۵۸۷ (TLS) بگذارید.");
            // Attachment streams opened in the loop below are disposed in the finally block,
            // whether or not the send succeeds.
            List<IDisposable> opened = new List<IDisposable>();
            using (System.Net.Mail.MailMessage mail = new System.Net.Mail.MailMessage())
            using (System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient(s.SmtpHost.Trim(), s.SmtpPort))
            {
                try
                {
                    // The display name comes from SenderName and is encoded as UTF-8.
                    mail.From = new System.Net.Mail.MailAddress(s.Address.Trim(), SenderName(), System.Text.Encoding.UTF8);
                    foreach (string addr in to) mail.To.Add(addr);
                    if (mail.To.Count == 0) throw new InvalidOperationException("گیرنده\u200Cای برای ایمیل مشخص نشده است.");
                    mail.Subject = subject;
                    mail.SubjectEncoding = System.Text.Encoding.UTF8;
                    // The caller's HTML is wrapped in a right-to-left block and followed by an
                    // HTML-encoded credit line.
                    mail.Body = "<div dir=\"rtl\" style=\"font-family:Tahoma,Arial;font-size:13px;line-height:1.8\">" + htmlBody
                        + "<hr style=\"border:0;border-top:1px solid #ddd\"><div style=\"color:#888;font-size:11px\">" + System.Net.WebUtility.HtmlEncode(clsPrintCredit.Text) + "</div></div>";
                    mail.BodyEncoding = System.Text.Encoding.UTF8;
                    mail.IsBodyHtml = true;
                    // Extra headers are added as given, without any checks.
                    if (headers != null) foreach (KeyValuePair<string, string> kv in headers) mail.Headers.Add(kv.Key, kv.Value);
                    if (files != null)
                        foreach (MailFile file in files)
                        {
                            // Content takes precedence over Path when both are set, matching
                            // Length.
                            System.IO.Stream stream = file.Content != null ? (System.IO.Stream)new System.IO.MemoryStream(file.Content) : System.IO.File.OpenRead(file.Path);
                            System.IO.Stream attach = stream; opened.Add(attach);
                            // A null Name falls back to the file name from Path.
                            System.Net.Mail.Attachment attachment = new System.Net.Mail.Attachment(attach, file.Name ?? System.IO.Path.GetFileName(file.Path));
                            attachment.NameEncoding = System.Text.Encoding.UTF8;
                            attachment.TransferEncoding = System.Net.Mime.TransferEncoding.Base64; // Never quoted-printable: binary content must arrive intact.
                            mail.Attachments.Add(attachment);
                        }
                    client.EnableSsl = s.SmtpSsl;
                    client.UseDefaultCredentials = false;
                    client.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
                    client.Credentials = new System.Net.NetworkCredential(s.Address.Trim(), s.Password);
                    // Allow at least two minutes, plus one minute per megabyte of attachments.
                    long bytes = files == null ? 0L : files.Sum(f => f.Length);
                    // Integer division rounds the size down to whole megabytes: 0 bytes gives
                    // Max(2, 1) = 2 minutes, and 5,767,168 bytes (5.5 MB) gives 1 + 5 = 6 minutes.
                    TimeSpan budget = TimeSpan.FromMinutes(Math.Max(2, 1 + bytes / (1024L * 1024)));
                    // Task.Run unwraps the async delegate, so this task completes when the SMTP
                    // exchange does.
                    System.Threading.Tasks.Task send = System.Threading.Tasks.Task.Run(() => client.SendMailAsync(mail));
                    // Despite its name, this holds the deadline rather than the start time.
                    DateTime started = DateTime.UtcNow + budget;
                    // Polling every 250 ms lets a cancellation or a passed deadline be noticed
                    // within about a quarter second.
                    while (!send.Wait(250))
                    {
                        if (token.IsCancellationRequested || DateTime.UtcNow > started)
                        {
                            // The send is cancelled and given up to five seconds to wind down; if
                            // the token was cancelled, that is reported ahead of a timeout.
                            client.SendAsyncCancel();
                            try { send.Wait(5000); } catch (Exception) { }
                            if (token.IsCancellationRequested) throw new OperationCanceledException(token);
                            throw new TimeoutException("ارسال ایمیل بیش از حد طول کشید (اینترنت کند یا قطع است).");
                        }
                    }
                    if (send.IsFaulted) throw send.Exception.InnerException ?? send.Exception;
                    if (send.IsCanceled) throw new OperationCanceledException(token);
                }
                finally { foreach (IDisposable d in opened) d.Dispose(); }
            }
        }

        /// <summary>
        /// The store name is used when it can be read and is non-blank; otherwise a fixed
        /// application name is used.
        /// </summary>
        private static string SenderName()
        {
            string shop = null;
            try { shop = clsOption.StoreName; } catch (Exception) { }
            shop = (shop ?? "").Trim();
            return shop.Length > 0 ? shop + " - آی حساب" : "آی حساب (iHesab)";
        }
        /// <summary>
        /// One sentence for the status line when a send, read or test fails. Authentication
        /// refusals get a hint about app passwords; connection failures get a hint about the
        /// server address and port. Aggregate exceptions are unwrapped first.
        /// </summary>
        public static string Describe(Exception ex)
        {
            while (ex is AggregateException && ex.InnerException != null) ex = ex.InnerException;
            // AggregateException has already been unwrapped above, so this cast sees the real SMTP
            // failure.
            System.Net.Mail.SmtpException smtp = ex as System.Net.Mail.SmtpException;
            string text = ex.Message;
            // The inner message is appended in parentheses, except for cancellations.
            if (ex.InnerException != null && !(ex is OperationCanceledException)) text += " (" + ex.InnerException.Message + ")";
            // Any SMTP failure that asks for STARTTLS, carries a "5.7." enhanced status code or
            // mentions authentication or a dropped connection is reported with the app-password
            // hint.
            if (smtp != null && (smtp.StatusCode == System.Net.Mail.SmtpStatusCode.MustIssueStartTlsFirst ||
                text.IndexOf("5.7.", StringComparison.Ordinal) >= 0 ||
                text.IndexOf("authentic", StringComparison.OrdinalIgnoreCase) >= 0 ||
                text.IndexOf("protocol violation", StringComparison.OrdinalIgnoreCase) >= 0 ||
                text.IndexOf("net_io_connectionclosed", StringComparison.OrdinalIgnoreCase) >= 0 ||
                text.IndexOf("transport connection", StringComparison.OrdinalIgnoreCase) >= 0))
                return "سرویس ایمیل نام کاربری یا رمز را نپذیرفت. در جیمیل و یاهو باید «رمز برنامه» (App password) وارد شود، نه رمز اصلی حساب.\n\n" + text;
            // IMAP login failures get their own hint about app passwords and whether IMAP access
            // is turned on.
            if (ex is ImapException && text.IndexOf("AUTHENTICATIONFAILED", StringComparison.OrdinalIgnoreCase) >= 0)
                return "سرویس ایمیل نام کاربری یا رمز را برای خواندن صندوق (IMAP) نپذیرفت. «رمز برنامه» و روشن بودن IMAP را بررسی کنید.\n\n" + text;
            // Socket, web and I/O failures, and an SMTP general failure, are treated as connection
            // problems with the server address or port.
            if (ex is System.Net.WebException || ex is System.Net.Sockets.SocketException || ex is System.IO.IOException ||
                (smtp != null && smtp.StatusCode == System.Net.Mail.SmtpStatusCode.GeneralFailure))
                return "اتصال به سرور ایمیل برقرار نشد؛ اینترنت و آدرس و پورت سرور را بررسی کنید.\n\n" + text;
            // Anything else is reported as its message alone, plus any inner message.
            return text;
        }
    }
}
