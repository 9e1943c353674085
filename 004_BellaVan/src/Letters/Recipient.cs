using System.Collections.Generic;
using System.Linq;

namespace BellaVan.Letters
{
    /// <summary>
    /// One addressee of a letter, with the values that fill its placeholders.
    /// </summary>
    internal sealed class Recipient
    {
        public long CustomerId;

        /// <summary>The full person record, when the letter is written for a known
        /// person.</summary>
        public LetterDb.PersonRow Person;
        public string Name = "";
        public string NationalCode = "";
        public string PersonalCode = "";
        public string Mobile = "";
        public Dictionary<string, string> Custom = new Dictionary<string, string>();
        public Dictionary<string, string> Extra = new Dictionary<string, string>();

        /// <summary>
        /// Null columns become empty strings and values are trimmed. Person keeps the row as it
        /// came.
        /// </summary>
        public static Recipient From(LetterDb.PersonRow p) => new Recipient
        {
            CustomerId = p.CustomerID,
            Name = (p.CustomerName ?? "").Trim(),
            NationalCode = (p.CustomerNationalCod ?? "").Trim(),
            PersonalCode = (p.PeronalCode ?? "").Trim(),
            Mobile = (p.CustomerMob ?? "").Trim(),
            Person = p
        };

        /// <summary>
        /// Later writes win. Person-record values come first, then the fixed fields, then Extra,
        /// and the per-recipient custom fields last of all.
        /// </summary>
        public Dictionary<string, string> Values(LetterTemplate template)
        {
            var v = new Dictionary<string, string>();
            if (Person != null) LetterFields.AddPerson(v, Person);
            v["نام"] = Name;
            v["کد ملی"] = NationalCode;
            // An empty code or mobile does not overwrite the value taken from the person record.
            if (PersonalCode.Length > 0) v["کد پرسنلی"] = PersonalCode;
            if (Mobile.Length > 0) v["موبایل"] = Mobile;
            foreach (var e in Extra) v[e.Key] = e.Value;
            // fields the creator asked to fill once, for each person, resolve to
            // this person's own collected value instead of one answer for everyone
            foreach (var cf in template.Fields.Where(f => f.PerRecipient))
            {
                // When no value was collected for this person, the field's Default is used.
                Custom.TryGetValue(cf.Name, out string own);
                v[cf.Name] = LetterFields.FormatCustom(cf, own ?? cf.Default);
            }
            return v;
        }
    }
}
