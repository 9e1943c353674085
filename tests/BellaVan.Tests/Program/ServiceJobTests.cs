/*
 * Runs the program's mail backup, SMS resend, messenger bot and AI assistant classes against local
 * services whose addresses come from environment variables, with fixed localhost ports as the
 * fallback. Each test opens a book through EngineBook.Open, writes the rows it needs, calls a
 * program class and checks both the returned result and what it left in the database or on the
 * service. The backup test makes a full round trip: the product count goes 1, then 0 after
 * deleting, then 1 after restoring.
 */
namespace BellaVan.Tests.Program
{
    using System;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;
    using BellaVan.Classes;
    using BellaVan.Classes.Ai;
    using BellaVan.Tests.Engine;
    using Newtonsoft.Json.Linq;
    using Xunit;

    /// <summary>
    /// Jobs that talk to outside services, run through the program's own classes against the mail, SMS,
    /// messenger-bot and AI stand-ins that tests/run.sh starts.
    /// </summary>
    public class ServiceJobTests
    {
        /// <summary>
        /// The environment variable overrides the built-in address only when it is set.
        /// </summary>
        private static string Env(string name, string fallback) => Environment.GetEnvironmentVariable(name) ?? fallback;

        private static int ProductCount(string cs)
        {
            // A new context per call, so the count reflects the database after each restore or
            // delete and not cached rows.
            using (var db = new BellaVanRepositorydbmlDataContext(cs)) return db.TblProducts.Count(p => p.ProductCod == 2001);
        }

        [Fact]
        public void BackupSentByMailIsRestoredFromTheMailbox()
        {
            string cs = EngineBook.Open(fresh: true);
            // The variable holds "smtp,imap" in that order; the first port is used for sending and
            // the second for reading the mailbox.
            string[] ports = Env("BELLAVAN_MAIL_PORTS", "2525,9993").Split(',');
            var account = new MyEmailSettings
            {
                ProviderKey = "custom", Address = "shop@example.com", Password = "app-password",
                SmtpHost = "localhost", SmtpPort = int.Parse(ports[0]), ImapHost = "localhost", ImapPort = int.Parse(ports[1])
            };
            using (var db = new BellaVanRepositorydbmlDataContext(cs))
            {
                db.TblProducts.InsertOnSubmit(new TblProduct
                {
                    ProductName = "کالای پشتیبان", ProductSerial = "", ProductCod = 2001, ParentID = 0, Recycle = 1, showInList = true,
                    ProductTypeID = 1, UnitID1 = 1, UnitID2 = 1, UnitID3 = 1, Unit1Count = 1, Image1 = "", BarcodModel = ""
                });
                db.SubmitChanges();
            }

            // Sends a backup that still contains product 2001; the delete that follows leaves 0 so
            // the restore has something to prove.
            clsEmailBackup.BackupAndSend(account, (text, percent) => { }, CancellationToken.None);
            using (var db = new BellaVanRepositorydbmlDataContext(cs))
            {
                db.TblProducts.DeleteOnSubmit(db.TblProducts.Single(p => p.ProductCod == 2001));
                db.SubmitChanges();
            }
            Assert.Equal(0, ProductCount(cs));

            // The mailbox must hold exactly one backup for the current database, and it must be
            // complete before it is downloaded.
            EmailBackupEntry entry = clsEmailBackup.List(account, text => { }, CancellationToken.None).Single(e => e.DatabaseName == clsPublic.CurrentDBName);
            Assert.True(entry.Complete);
            string bak = clsEmailBackup.Download(account, entry, (text, percent) => { }, CancellationToken.None);
            // The restore writes the downloaded file back over the current database, which brings
            // product 2001 back.
            clsSqlBackup.Restore(clsPublic.CurrentDBName, bak, clsSqlBackup.ReadInfo(bak), null, (text, percent) => { }, CancellationToken.None);
            Assert.Equal(1, ProductCount(cs));
        }

        [Fact]
        public void SmsFromTheSentListGoesToTheWebServiceAndTheTestCountsIt()
        {
            string cs = EngineBook.Open(fresh: true);
            // Points the program's web-service setting at the local SMS service before any message
            // is sent.
            BellaVan.Properties.Settings.Default["BellaVan_tc_iran_webservice_SMSWebServerService"] = Env("BELLAVAN_SMS_URL", "http://127.0.0.1:5181") + "/SMSWebServerService.asmx";
            // A random user name gives each run its own counter on the SMS service, so the test
            // call below sees only this test's message.
            string user = "shop" + Guid.NewGuid().ToString("N").Substring(0, 6);
            long detailId;
            using (var db = new BellaVanRepositorydbmlDataContext(cs))
            {
                TblSmsSetting setting = db.TblSmsSettings.First();
                setting.SMSNumber = "30001234"; setting.SmsUserName = user; setting.SmsPassword = clsPrinter.SavePrinterName("secret"); setting.SmsCenterType = clsSms.LegacyCenter;
                var message = new TblMessageManagment
                {
                    MessageDateTime = DateTime.Now, MessageType = 9, MessageSendFromDateTime = DateTime.Now, MessageSendToDateTime = DateTime.Now.AddDays(2),
                    SendTypeID = (int)clsSms.SendType.Sms, UserID = 1, Recycle = 1, RefrenceID = 2, DocumentID = 0
                };
                db.TblMessageManagments.InsertOnSubmit(message);
                db.SubmitChanges();
                // The number is written in Persian digits, so sending must handle them.
                var detail = new TblMessageDetail { MessageID = message.MessageID, Number = "۰۹۱۲۱۲۳۴۵۶۷", Message = "یادآوری قسط" };
                db.TblMessageDetails.InsertOnSubmit(detail);
                db.SubmitChanges();
                detailId = detail.MessageDetailsID;
            }

            // Mono's web-service client, in the runner's test AppDomain (not in the program's own), swaps the configuration for
            // System.Web's, which holds none of the test assembly's settings: the test puts them back for the tests after it.
            var configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            object testConfig = configSystem.GetValue(null);
            try
            {
                // ResendNow sends the stored detail row; its result message is shown if it fails.
                ApiResult sent = clsSmsOutbox.ResendNow(detailId);
                Assert.True(sent.Ok, sent.Message);
                using (var db = new BellaVanRepositorydbmlDataContext(cs))
                {
                    TblMessageDetail row = db.TblMessageDetails.Single(d => d.MessageDetailsID == detailId);
                    Assert.True(row.BeSent);
                    // The id the service returned must be saved on the row that was marked sent.
                    Assert.Equal(sent.Value("messageId"), row.MessageRefrenceID);
                    bool ok;
                    // The settings test reports the service's reply to this user, one message.
                    Assert.Equal("پاسخ سامانه: ۱", clsSms.Test(db.TblSmsSettings.First(), out ok));
                    Assert.True(ok);
                }
            }
            finally { configSystem.SetValue(null, testConfig); }
        }

        [Fact]
        public void BotAnswersTheTestAndLinksTheCustomerWhoSendsTheirNumber()
        {
            string cs = EngineBook.Open();
            // The token is a random number, a colon and a fixed word, so the service keeps this
            // run apart from others and the bot name can be derived from the number.
            string api = Env("BELLAVAN_BOT_URL", "http://127.0.0.1:5182"), token = new Random().Next(100000, 999999) + ":StandInToken";
            var settings = new MessengerSettings { TelegramToken = token, TelegramApiUrl = api };
            ApiResult me = clsMessengerBot.GetMe(settings, MessengerChannel.Telegram);
            Assert.True(me.Ok, me.Message);
            // The bot name is built from the numeric part of the token, which shows the reply came
            // for this token.
            Assert.Equal("standin" + token.Split(':')[0] + "_bot", (string)me.Values["result"]["username"]);

            using (var web = new WebClient { Encoding = Encoding.UTF8 })
            {
                web.Headers[HttpRequestHeader.ContentType] = "application/json";
                // Queues an update in which chat 4242 shares a contact with its phone number, as a
                // customer sends their number.
                web.UploadString(api + "/bot" + token + "/standin/update",
                    "{\"message\":{\"chat\":{\"id\":4242,\"type\":\"private\"},\"from\":{\"id\":4242,\"first_name\":\"رحیمی\"},"
                    + "\"contact\":{\"phone_number\":\"+989121234567\",\"user_id\":4242,\"first_name\":\"رحیمی\"}}}");
                // Polling from offset 0 picks up the queued update and lets the program answer it.
                ApiResult polled = clsMessengerOutbox.PollBot(settings, MessengerChannel.Telegram, 0);
                Assert.True(polled.Ok, polled.Message);

                JArray sent = (JArray)JObject.Parse(web.DownloadString(api + "/bot" + token + "/standin/sent"))["result"];
                // The reply must be a sendMessage to chat 4242 confirming the registration.
                Assert.Contains(sent, s => (string)s["method"] == "sendMessage" && (long)s["chat_id"] == 4242 && ((string)s["text"]).Contains("ثبت شد"));
            }
            using (var cn = new SqlConnection(cs))
            using (var cmd = new SqlCommand("SELECT ChatID FROM dbo.TblMessengerLink WHERE Channel = 2 AND Phone = @p", cn))
            {
                // The phone is normalised the same way the program stores it before it is looked
                // up.
                cmd.Parameters.AddWithValue("@p", clsMessenger.InternationalPhone("+989121234567"));
                cn.Open();
                // The link row for that phone on channel 2 must carry the chat id that sent the
                // contact.
                Assert.Equal(4242L, Convert.ToInt64(cmd.ExecuteScalar()));
            }
        }

        [Fact]
        public void AssistantTakesTheOfflineModelsCommandAndKeepsTheReminder()
        {
            string cs = EngineBook.Open();
            var ai = new AiSettings { Provider = AiProvider.Offline, BaseUrl = Env("BELLAVAN_AI_URL", "http://127.0.0.1:11434/v1"), Model = "stand-in", ConnectionString = cs };
            // A time on the next day, so the reminder lies in the future.
            string when = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") + " 10:00";

            // The text is a reminder action written as JSON; Interpret must return a reminder and
            // count the prompt tokens it used.
            AiCommand command = clsAiAssistant.Interpret(ai, "{\"action\":\"reminder\",\"remind\":{\"text\":\"تماس با رحیمی\",\"when\":\"" + when + "\"}}", null, "", null, "wav");
            Assert.True(command.IsReminder);
            Assert.True(command.Usage.PromptTokens > 0);

            // The reminder is stored from the command and its heard text; the result text is shown
            // if it fails.
            AiReminderResult kept = clsAiReminder.Create(command, command.Heard, ai, 1, 0, 0L, DateTime.Now);
            Assert.True(kept.Ok, kept.Text);
            // A plain request that is not a command must come back as Unknown.
            Assert.Equal(AiCommand.Unknown, clsAiAssistant.Interpret(ai, "گزارش فروش امروز", null, "", null, "wav").Action);
        }
    }
}
