/*
 * Holds the messenger configuration: bot tokens for two channels, the WhatsApp gateway key and its
 * field values, message templates with brace placeholders, and slip and layout flags. It also
 * decides, per channel, whether sending can be automatic. Token trims the stored value. HasBot
 * builds on Token. IsAutomatic uses the WhatsApp template lookup for WhatsApp and HasBot for every
 * other channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaVan.Classes
{
    /// <summary>پیکربندی پیام‌رسان: توکن‌های ربات‌ها، روش ارسال فاکتور و تنظیمات واتساپ</summary>
    internal sealed class MessengerSettings
    {
        public string TelegramToken = "";
        public string BaleToken = "";
        public string RubikaToken = "";
        public string TelegramProxy = "";
        public string TelegramApiUrl = "";
        public string BaleApiUrl = "";
        public string WhatsAppGateway = "";
        public Dictionary<string, string> WhatsAppFields = new Dictionary<string, string>();
        public bool SendAsImage;
        public string InvoiceText = "{نام} عزیز، سلام\n{نوع} شماره {شماره} به تاریخ {تاریخ} به مبلغ {مبلغ} {واحد} پیوست است.\nبا سپاس، {فروشگاه}";
        public string StatementText = "{نام} عزیز، سلام\nصورتحساب شما {بازه} پیوست است.\nمانده حساب: {مانده}\nبا سپاس، {فروشگاه}";
        public string ReceiptText = "{نام} عزیز، سلام\n{نوع} شماره {شماره} به تاریخ {تاریخ} به مبلغ {مبلغ} {واحد} پیوست است.\nمانده حساب: {مانده}\nبا سپاس، {فروشگاه}";
        public bool SlipEnabled = true;
        public bool SlipReply = true;
        public bool SlipWhatsApp;
        public int SlipWhatsAppSeconds = 45;
        public int InvoiceLayout;

        /// <summary>
        /// A null token becomes empty so callers can test Length. Any channel other than Telegram
        /// or Bale yields empty, so HasBot is false for it whatever the token fields hold.
        /// </summary>
        public string Token(MessengerChannel channel)
        {
            if (channel == MessengerChannel.Telegram) return (TelegramToken ?? "").Trim();
            if (channel == MessengerChannel.Bale) return (BaleToken ?? "").Trim();
            return "";
        }

        // درگاه واتساپ انتخاب‌شده از میان الگوهای موجود
        public ApiTemplate WhatsAppTemplate
        {
            // An empty gateway key returns null without reading the templates. Otherwise the key
            // is matched case-insensitively against the "whatsapp" templates, and an unknown key
            // also gives null.
            get
            {
                if (string.IsNullOrEmpty(WhatsAppGateway)) return null;
                return clsApiConnector.Templates("whatsapp").FirstOrDefault(t => string.Equals(t.Key, WhatsAppGateway, StringComparison.OrdinalIgnoreCase));
            }
        }

        // ارسال خودکار: برای واتساپ درگاه پیکربندی‌شده و برای بقیه توکن ربات لازم است
        public bool IsAutomatic(MessengerChannel channel)
        {
            if (channel == MessengerChannel.WhatsApp) return WhatsAppTemplate != null;
            return HasBot(channel);
        }

        public bool HasBot(MessengerChannel channel) { return Token(channel).Length > 0; }
    }
}
