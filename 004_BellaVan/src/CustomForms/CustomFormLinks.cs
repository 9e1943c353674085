using System;
using System.Data.Linq;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace BellaVan.CustomForms
{
    /// <summary>
    /// A handle on what an amount field points at — enough to show the record's number,
    /// date and who it is with, without knowing which record type it is.
    /// </summary>
    public sealed class LinkInfo
    {
        /// <summary>
        /// Start every text as empty rather than null, so a formula token for a missing part yields
        /// empty text.
        /// </summary>
        public string Title = "", Number = "", Date = "", Party = "", Description = "";
        public decimal? Amount;

        /// <summary>جزء نام‌دار نتیجه یک «پیوند» در فرمول یک فرم دلخواه.</summary>
        public string Token(string name)
        {
            switch (name)
            {
                case "شماره": return Number;
                case "تاریخ": return Date;
                case "طرف حساب": return Party;
                // Invariant culture keeps "." as the decimal mark on every system, e.g. 1250.5, so
                // formulas can parse the amount.
                case "مبلغ": return Amount.HasValue ? Amount.Value.ToString(CultureInfo.InvariantCulture) : "";
                case "شرح": return Description;
                case "عنوان": return Title;
            }
            // An unknown token name gives null, while a known but empty part gives "". Callers can
            // tell the two apart.
            return null;
        }
    }

    /// <summary>
    /// One kind of linkable record. Everything that decides HOW a record is found, opened
    /// or valued lives on the target, so a new record type is one entry in the catalog and
    /// nothing else changes.
    /// </summary>
    public sealed class LinkTarget
    {
        public string Key, Title, Group;
        public int Glyph;
        public Color Color;
        public string FormName;
        /// <summary>Entity type mapped on BellaVanRepositorydbml, or null.</summary>
        public Type Entity;
        /// <summary>Id of an entity instance, null if it is not one.</summary>
        public Func<object, long> EntityId;
        /// <summary>Describes an entity instance already in memory (e.g. the form being opened).</summary>
        public Func<BellaVanRepositorydbmlDataContext, object, LinkInfo> Describe;
        /// <summary>Reads a saved record by id; null if it is gone.</summary>
        public Func<BellaVanRepositorydbmlDataContext, long, LinkInfo> Load;
        /// <summary>Opens one saved record in view mode.</summary>
        public Action<IWin32Window, long> Open;

        public string FullTitle { get { return Group + " ← " + Title; } }

        /// <summary>حالت فرم (Tag) را با حروف کوچک می‌خواند.</summary>
        internal static string Mode(Form f)
        {
            // A form without a Tag reads as "", which IsNew treats as a new record. Comparisons
            // use lower case, so "View_Mode" matches.
            return f.Tag == null ? "" : f.Tag.ToString().ToLowerInvariant();
        }

        public override string ToString() { return Title; }

        /// <summary>کدام فرم‌ها به این هدف متصل می‌شوند.</summary>
        public Func<Form, bool> FormMatch = (f => true);
        /// <summary>آیا این نمونهٔ حافظه از همین هدف است؟</summary>
        public Func<object, bool> EntityMatch = (e => true);
        /// <summary>شماره رکورد فرم باز (صفر = ندارد).</summary>
        public Func<Form, long> CurrentId = (f => 0);
        /// <summary>فرم باز برای نمایش است (نه ثبت تازه).</summary>
        public Func<Form, bool> ViewOnly = (f => Mode(f) == "view_mode");
        /// <summary>فرم باز یک ثبت تازه است و هنوز ذخیره نشده.</summary>
        public Func<Form, bool> IsNew = (f => { string m = Mode(f); return m.Length == 0 || m == "save_mode" || m == "save" || m == "new"; });
    }
}
