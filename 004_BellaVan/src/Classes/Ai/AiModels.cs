using System.Collections.Generic;

namespace BellaVan.Classes.Ai
{
    /// <summary>Honea's settings, remembered in one place.</summary>
    class AiSettings
    {
        public const string DefaultBaseUrl = "https://api.gapgpt.app/v1";
        public const string DefaultModel = "gemini-2.5-flash";
        public const string DefaultTranscribeModel = "whisper-1";
        public const string DefaultSpeechModel = "gpt-4o-mini-tts";
        public const string DefaultSpeechVoice = "nova";
        public const string DefaultKeepAlive = "-1";

        public AiAudioMode AudioMode;
        public bool BotReports;
        public int ReminderVia;

        public string BaseUrl = DefaultBaseUrl;
        public string ApiKey = "";
        public string Model = DefaultModel;
        public string TranscribeModel = DefaultTranscribeModel;
        public string TranscribeBaseUrl = "";
        public string SpeechModel = DefaultSpeechModel;
        public string SpeechVoice = DefaultSpeechVoice;
        public string SpeechBaseUrl = "";
        public bool SpeakInApp = true;
        /// <summary>
        /// This default voice name is repeated as the fallback in VoiceTitle; change both together.
        /// </summary>
        public string AzureRegion = "", AzureKey = "", AzureVoice = "fa-IR-DilaraNeural";
        public string PiperPath = "", PiperModel = "", FfmpegPath = "";
        public int VoiceRate = -5;
        /// <summary>Silence after a comma and after a sentence, in milliseconds.</summary>
        public int CommaPauseMs = 350, PeriodPauseMs = 700;
        public bool BotVoice = true;
        public List<AiBotUser> BotUsers = new List<AiBotUser>();
        /// <summary>
        /// A fresh settings object starts on NorveRex, so it uses credit and is only ready once
        /// ApiKey and Model are set.
        /// </summary>
        public AiProvider Provider = AiProvider.NorveRex;
        /// <summary>One address, one key and one model per provider, remembered on their own.</summary>
        public Dictionary<AiProvider, AiProfile> Profiles = new Dictionary<AiProvider, AiProfile>();

        public string KeepAlive = DefaultKeepAlive;

        /// <summary>
        /// Price lookups ignore case, so "Model-A" and "model-a" share one entry.
        /// </summary>
        public Dictionary<string, AiPrice> Prices = new Dictionary<string, AiPrice>(System.StringComparer.OrdinalIgnoreCase);
        public string ConnectionString = "";
        /// <summary>
        /// Offline and NorveRex always yield an empty key, even when ApiKey holds one.
        /// </summary>
        public string Key => Provider == AiProvider.Offline || Provider == AiProvider.NorveRex ? "" : ApiKey ?? "";
        public bool UsesCredit => Provider == AiProvider.NorveRex;
        /// <summary>
        /// A null or empty ConnectionString falls back to the program's own connection.
        /// </summary>
        public string UsageConnection => (ConnectionString ?? "").Length > 0 ? ConnectionString : clsPublic.strConnectionString;

        /// <summary>The address, key and model as belonging together - none of them means anything apart.</summary>
        public AiProfile CurrentProfile() => new AiProfile { BaseUrl = BaseUrl, Model = Model, AudioMode = AudioMode, TranscribeUrl = TranscribeBaseUrl, TranscribeModel = TranscribeModel, SpeechUrl = SpeechBaseUrl, SpeechModel = SpeechModel, SpeechVoice = SpeechVoice, Key = ApiKey ?? "" };
        /// <summary>
        /// Every field is overwritten, nulls included, except the key, which becomes "". Provider
        /// is not part of a profile and stays as it was.
        /// </summary>
        public void Apply(AiProfile p)
        {
            BaseUrl = p.BaseUrl; Model = p.Model; AudioMode = p.AudioMode;
            TranscribeBaseUrl = p.TranscribeUrl; TranscribeModel = p.TranscribeModel;
            SpeechBaseUrl = p.SpeechUrl; SpeechModel = p.SpeechModel; SpeechVoice = p.SpeechVoice;
            ApiKey = p.Key ?? ""; }

        /// <summary>Where to transcribe. An empty value follows the chat address.</summary>
        public string TranscribeUrl
        {
            // A whitespace-only address counts as empty. Either result comes back trimmed.
            get { string s = (TranscribeBaseUrl ?? "").Trim(); return s.Length > 0 ? s : (BaseUrl ?? "").Trim(); }
        }

        /// <summary>Where to send text to be spoken. An empty value follows the chat address, except offline.</summary>
        public string SpeechUrl
        {
            // Offline with no address of its own returns "", which makes ServiceCanSpeak false.
            get
            { string s = (SpeechBaseUrl ?? "").Trim(); if (s.Length > 0) return s; return Provider == AiProvider.Offline ? "" : (BaseUrl ?? "").Trim(); }
        }

        public bool CanSpeak
        {
            get
            {
                // Azure needs both a non-blank region and a non-blank key. Any engine other than
                // Azure or Piper depends on the speech service.
                switch (VoiceEngine)
                {
                    case AiVoiceEngine.Azure: return (AzureRegion ?? "").Trim().Length > 0 && (AzureKey ?? "").Trim().Length > 0;
                    case AiVoiceEngine.Piper: return clsAiVoice.PiperReady(this);
                    default: return ServiceCanSpeak;
                }
            }
        }
        /// <summary>Whether the speech service has an address and a model.</summary>
        public bool ServiceCanSpeak => SpeechUrl.Length > 0 && (SpeechModel ?? "").Trim().Length > 0;
        public AiVoiceEngine VoiceEngine;

        public string VoiceTitle
        {
            get
            {
                switch (VoiceEngine)
                {
                    // A blank voice shows the default voice's name, not an empty title.
                    case AiVoiceEngine.Azure: return "Azure: " + ((AzureVoice ?? "").Trim().Length > 0 ? AzureVoice.Trim() : "fa-IR-DilaraNeural");
                    case AiVoiceEngine.Piper: return "Piper";
                    default: return (SpeechModel ?? "").Trim();
                }
            }
        }
        /// <summary>The model is named and, on credit, a key is given - otherwise an address - so the brain does not light up with nothing behind it.</summary>
        public bool IsReady => UsesCredit ? (ApiKey ?? "").Trim().Length > 0 && (Model ?? "").Trim().Length > 0 : (BaseUrl ?? "").Trim().Length > 0 && (Model ?? "").Trim().Length > 0;
    }

    /// <summary>A number the teller has adopted, and the user on it.</summary>
    class AiBotUser { public short UserID; public string Phone = ""; }
    /// <summary>One earlier turn in a conversation.</summary>
    class AiTurn { public string Role = "user"; public string Content = ""; }

    /// <summary>One line of a spoken invoice - the screen's own row, filled the way a teller would fill it.</summary>
    class AiItem
    {
        /// <summary>The words that name it, as one string - the product, then the model when it was spoken.</summary>
        public string Spoken => (Product + " " + Model).Trim();
        public string Product = "", Model = "", PriceKind = "", Description = "";
        public decimal Quantity, Price, DiscountPercent, DiscountAmount, TaxPercent;
    }

    /// <summary>A cheque that was spoken - by number or by due date, whichever was given, with the amount.</summary>
    class AiCheck { public string Number = "", Sayad = "", DueDate = "", Bank = ""; public int BankId; public decimal Amount; }
    /// <summary>
    /// One extra bank beyond the first. The first bank's name lives on the command itself.
    /// </summary>
    class AiDeposit { public string BankName = ""; public decimal Amount; }

    /// <summary>What Honea says it heard. Nothing here has been put into anything yet.</summary>
    class AiCommand
    {
        /// <summary>
        /// Action starts as Unknown, so a command that was never filled answers false to every Is
        /// check.
        /// </summary>
        public string Heard = "", Action = Unknown;
        public string Party = "", Mobile = "", Identity = "";
        /// <summary>A new person's detail as the teller would type it, keyed by the control's name, so the define screen reads them the way it reads what is typed.</summary>
        public Dictionary<string, string> Fields = new Dictionary<string, string>();
        public string DateText = "";
        /// <summary>The grouping the teller named.</summary>
        public string Group = "";
        public List<AiItem> Items = new List<AiItem>();
        /// <summary>What a party owed or was owed before, then the invoice's discount and transfer.</summary>
        public decimal OpeningDebit, OpeningCredit, DiscountPercent, DiscountAmount, Transfer;
        public bool AsGroup;
        /// <summary>What was paid - in cash, by card and at the bank.</summary>
        public decimal Cash, Card, Bank;
        /// <summary>What this turn cost.</summary>
        public AiUsage Usage;
        /// <summary>That the words were understood locally, with nothing sent.</summary>
        public bool Local;
        public string BankName = "", Check = "", Settle = "";
        /// <summary>More than one bank - the named bank first (`BankName`), the rest here.</summary>
        public List<AiDeposit> MoreBanks = new List<AiDeposit>();
        public List<AiCheck> Checks = new List<AiCheck>();
        public string Description = "", Question = "", Currency = "";
        /// <summary>Commands said in the same breath after this one, each going to its own screen in turn.</summary>
        public List<AiCommand> Next = new List<AiCommand>();
        /// <summary>
        /// These exact strings are what Action is compared against. Renaming one changes what
        /// IsInvoice, IsDefine and the rest report.
        /// </summary>
        public const string SaleInvoice = "sale_invoice", PurchaseInvoice = "purchase_invoice", SaleReturn = "sale_return", PurchaseReturn = "purchase_return", PreInvoice = "pre_invoice", ConsignSale = "consign_sale", ConsignBuy = "consign_buy", ConsignReturnSale = "consign_return_sale", ConsignReturnBuy = "consign_return_buy", Receipt = "receipt", Payment = "payment", Report = "report", DefinePerson = "define_person", DefineProduct = "define_product", Reminder = "reminder", Unknown = "unknown";
        public bool IsDefine => Action == DefinePerson || Action == DefineProduct;
        public bool IsReport => Action == Report;
        public bool IsReminder => Action == Reminder;
        /// <summary>
        /// Pre-invoices and all four consignment actions count as invoices; receipt and payment do
        /// not.
        /// </summary>
        public bool IsInvoice => Action == SaleInvoice || Action == PurchaseInvoice || Action == SaleReturn || Action == PurchaseReturn || Action == PreInvoice || IsConsignment(Action);
        /// <summary>
        /// Static so a bare action string can be tested without building a command.
        /// </summary>
        public static bool IsConsignment(string action) => action == ConsignSale || action == ConsignBuy || action == ConsignReturnSale || action == ConsignReturnBuy;
        /// <summary>
        /// Query and Remind are never null on a new command, even when the action is neither a
        /// report nor a reminder.
        /// </summary>
        public AiReportQuery Query = new AiReportQuery();
        public AiReminder Remind = new AiReminder();
        public string Raw = "";
    }
}
