/*
 * Plain data holders for a bank-slip entry flow: a draft slip, the user's own bank accounts,
 * selectable people, key hit counters, duplicate-check results and guessed payee accounts. They
 * share no state, and display text is rebuilt from fields on each read.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.Classes.BankSlip
{
    internal sealed class BankSlipDraft
    {
        public DateTime? Date;
        public decimal Amount;
        public long CustomerId, BankCustomerId;
        public int BankId;
        public string Tracking = "", RowDescription = "";
        public string CustomerName = "", BankTitle = "";
        public bool DuplicateAcknowledged;
    }

    internal sealed class OwnBank
    {
        public int BankId;
        public string Title                      // "بانک ملی - ۰۱۲۳۴۵۶"
        {
            // Name and Jari are trimmed on every read, and the " - " suffix is added only when the
            // trimmed Jari is non-empty, so a blank Jari yields just the prefix and name.
            get { return "بانک " + Name.Trim() + (Jari.Trim().Length > 0 ? " - " + Jari.Trim() : ""); }
        }
        /// <summary>
        /// List controls show Title after clsDigits.Convert, while Title itself stays unconverted.
        /// </summary>
        public override string ToString() { return clsDigits.Convert(Title); }
        public string Name = "", Jari = "";
        public long CustomerId;
    }

    internal sealed class PersonOption
    {
        public long Id;
        public string Detail
        {
            // The Mobile part is added only when Mobile is non-empty; Mobile must not be null,
            // since its Length is read directly.
            get { return "کد " + Code + (Mobile.Length > 0 ? "   •   " + Mobile : ""); }
        }
        public override string ToString() { return Name; }
        public string Name = "", Code = "", Mobile = "";
    }

    internal sealed class KeyHit { public long Target; public int Hits; }

    internal sealed class SlipDuplicate
    {
        public bool Exact;
        public string Code = "";
        public List<clsPayTracking.Previous> Docs = new List<clsPayTracking.Previous>();
    }

    // A guessed payee account; Source is the reason shown to the user.
    internal sealed class SlipMatch
    {
        public long Id;
        public string Name = "", Via = "", Source = "";
        public int Hits;
        public string SourceTitle
        {
            get
            {
                // Any unrecognised Source, including the empty default, gives an empty title.
                switch (Source)
                {
                    case "learned": return "از فیش\u200Cهای قبلی یاد گرفته شده";
                    case "number": return "از شماره حساب/کارت ثبت\u200Cشده";
                    case "name": return "از نام روی فیش";
                    case "bankName": return "از نام بانک";
                    case "single": return "تنها حساب بانکی";
                    default: return "";
                }
            }
        }
    }
}
