/*
 * Holds one pending product or person definition and turns its state into Persian text for the
 * user. Stage picks the prompt that Question returns, and Detail summarizes the collected details.
 * Members marked JsonIgnore are left out of Newtonsoft serialization, so the new ids, codes and
 * Made flag are not part of the serialized form.
 */
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace BellaVan.Classes.Ai
{
    internal sealed class AiDefinition
    {
        /// <summary>
        /// StageAsk is the default Stage. Question's default branch handles it, so any unmatched
        /// value also gets the "define it?" prompt.
        /// </summary>
        public const byte StageAsk = 1, StageKind = 2, StageParent = 3, StageDeclined = 4, StageNewGroup = 5;

        public bool IsProduct;            // کالا ← true / شخص ← false
        public long GroupId;              // گروه/سرگروه انتخابی یا پیشنهادی
        public bool AsMain;               // کالا: کد اصلی (سرگروه)
        public decimal OpeningDebit, OpeningCredit;
        public decimal Quantity, Price;
        [JsonIgnore] public long NewId;
        [JsonIgnore] public long NewCode;
        [JsonIgnore] public long MadeGroupId;   // گروهی که با تأیید «NewGroup» ساخته می‌شود
        [JsonIgnore] public long MadeGroupCode;
        [JsonIgnore] public bool Made;

        // جزئیات تکمیلی — «کلید = مقدار»
        public Dictionary<string, string> Fields = new Dictionary<string, string>();

        // خلاصهٔ فارسیِ جزئیات (مدل، موجودی، فی خرید، جزئیات تکمیلی و مانده اول دوره)
        public string Detail()
        {
            // Parts are added only when non-empty or positive, so zero quantity and price are
            // omitted. For example, Quantity 2.5 gives "2.5" and Price 1234567 gives "1,234,567".
            var parts = new List<string>();
            if (Model.Length > 0) parts.Add("مدل " + Model);
            if (Quantity > 0) parts.Add("موجودی اول دوره " + Quantity.ToString("0.####", CultureInfo.InvariantCulture));
            if (Price > 0) parts.Add("فی خرید " + Price.ToString("#,##0.##", CultureInfo.InvariantCulture));
            foreach (var f in Fields) parts.Add(clsAiFields.Caption(IsProduct, f.Key) + " " + f.Value);
            // The opening balance is shown only for persons. Debit wins when both amounts are
            // positive, and nothing is added when both are zero.
            if (!IsProduct && OpeningDebit > 0) parts.Add("مانده اول دوره " + OpeningDebit.ToString("#,##0.##", CultureInfo.InvariantCulture) + " بدهکار");
            else if (!IsProduct && OpeningCredit > 0) parts.Add("مانده اول دوره " + OpeningCredit.ToString("#,##0.##", CultureInfo.InvariantCulture) + " بستانکار");
            // Parts are joined with the Persian comma, and an empty list yields an empty string.
            return string.Join("، ", parts);
        }

        [JsonIgnore]
        public bool Active { get { return Stage != StageDeclined; } }

        public string Name = "";
        public string GroupName = "";
        public string WantedGroup = "";          // گروه/سرگروه گفته‌شده‌ای که تازه ساخته می‌شود
        public string Mobile = "";
        public string Identity = "";
        public string Model = "";
        public List<AiChoice> Groups = new List<AiChoice>();
        public byte Stage = StageAsk;

        public string Question()
        {
            string subject = IsProduct ? "کالای" : "شخص";
            string group = IsProduct ? "سرگروه" : "گروه";
            switch (Stage)
            {
                // This prompt always names a product, whatever IsProduct holds.
                case StageKind: return "کالای «" + Name + "» سرگروه (کد اصلی) است یا زیرمجموعه؟ اگر زیرمجموعه است نام سرگروهش را بگویید.";
                // The hint quoting WantedGroup is added only when a name was given.
                case StageParent: return subject + " «" + Name + "» زیرمجموعه کدام " + group + " است" + (WantedGroup.Length > 0 ? " (گفتید «" + WantedGroup + "»)" : "") + "؟";
                case StageNewGroup: return group + " «" + WantedGroup + "» تعریف نشده است؛ اول «" + WantedGroup + "» را به عنوان " + (IsProduct ? "سرگروه (کد اصلی)" : "گروه اصلی") + " بسازم و «" + Name + "» را زیر آن تعریف کنم؟ (بله / نه، یا نام " + group + " دیگری را بگویید)";
                // The suggested group is mentioned only when GroupId is positive.
                default: return subject + " «" + Name + "» تعریف نشده است؛ تعریفش کنم؟" + (GroupId > 0 ? " (زیر " + group + " «" + GroupName + "»؛ " + group + " دیگری است نامش را بگویید)" : "") + " (بله / نه)";
            }
        }
    }
}
