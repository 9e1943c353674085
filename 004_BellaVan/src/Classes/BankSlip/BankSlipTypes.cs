/*
 * Defines plain data holders for bank slip messages. IncomingSlip carries a raw message before it
 * is stored. SlipItem mirrors one stored inbox record for display, and SlipHint is a condensed
 * view built from a SlipItem through Of. SlipReceipt bundles the outcome of processing one
 * incoming slip with the stored item, the OCR result, any duplicate found and the sender match.
 * Channel titles, sender keys and phone formatting come from clsBankSlipInbox and clsMessenger.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.Classes.BankSlip
{
    internal sealed class SenderMatch
    {
        public long PersonId;
        public string Name = "";
        public string Source = "";
        public List<string> Ambiguous = new List<string>();
    }

    /// <summary>پیام ورودی قبل ذخیره — برای هر کانال هر فیلدی که ندارد خالی می‌ماند.</summary>
    internal sealed class IncomingSlip
    {
        public byte Channel;
        public string MessageKey = "";
        public long ChatId;
        public string ChatTitle = "";
        public bool IsGroup;
        public long SenderId;
        public string SenderPhone;
        public string SenderName = "";
        public byte[] Image;                 // بایت عکس ضمیمه
        public string Caption = "";
        /// <summary>
        /// Defaults to local time at the moment the object is constructed, unless the caller sets
        /// it.
        /// </summary>
        public DateTime When = DateTime.Now;
    }

    /// <summary>نشانهٔ یک فیش ذخیره‌شده.</summary>
    internal sealed class SlipHint
    {
        public long InboxId;
        public string SenderText = "";
        public string ChannelTitle = "";
        public long? PersonId;
        public string PersonSource = "";
        public string Note = "";
        public System.Collections.Generic.List<string> SenderKeys =
            new System.Collections.Generic.List<string>();

        public static SlipHint Of(BellaVan.Classes.BankSlip.SlipItem item)
        {
            return new SlipHint
            {
                InboxId = item.Id,
                SenderText = item.SenderText,
                ChannelTitle = item.ChannelTitle + (item.IsGroup && item.ChatTitle.Length > 0 ? " — گروه «" + item.ChatTitle + "»" : ""),
                PersonId = item.PersonId,
                PersonSource = item.PersonSource,
                Note = item.Note,
                SenderKeys = clsBankSlipInbox.SenderKeysOf(item.Id)
            };
        }
    }

    /// <summary>نتیجهٔ پردازش یک فیش ورودی — رابط می‌داند چه نشان دهد.</summary>
    internal sealed class SlipReceipt
    {
        public SlipOutcome Outcome;
        public SlipItem Item;
        public ReceiptOcr.ReceiptResult Result;
        public SlipDuplicate Dup;
        public SenderMatch Sender = new SenderMatch();
        public string Message = "";
    }

    /// <summary>یک رکورد صندوق فیش — برای نمایش در رابط کاربری.</summary>
    internal sealed class SlipItem
    {
        /// <summary>
        /// Values kept in Status. New is 0, so a SlipItem whose Status is never set counts as New.
        /// </summary>
        public const byte New = 0;
        public const byte Ignored = 1;
        public const byte Done = 2;
        public const byte Duplicate = 3;

        public long Id;
        public byte Channel;
        public string ChatTitle = "";
        public bool IsGroup;
        public string SenderPhone = "";
        public string SenderName = "";
        public long? PersonId;
        public string PersonName = "";
        public string PersonSource = "";
        public string Caption = "";
        public DateTime Received;
        public string SlipDate = "";
        public decimal Amount;
        public string Tracking = "";
        public byte Status;
        public string Note = "";
        public long DocNumber;
        public long AccountId;

        public string SenderText
        {
            get
            {
                // The phone is formatted only when present, so an empty or null SenderPhone
                // contributes nothing.
                string p = string.IsNullOrEmpty(SenderPhone) ? "" : clsMessenger.DisplayPhone(SenderPhone);
                // Two spaces separate name and phone. Trim drops the leading gap when SenderName
                // is empty, so the result is just the formatted phone, and an empty string when
                // both are missing.
                return (SenderName + (p.Length > 0 ? "  " + p : "")).Trim();
            }
        }

        public string ChannelTitle => clsBankSlipInbox.ChannelTitle(Channel);
    }
}
