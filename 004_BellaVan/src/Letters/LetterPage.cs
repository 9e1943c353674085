using System.Collections.Generic;

namespace BellaVan.Letters
{
    /// <summary>
    /// One letter, as an ordered run of pages. The same model both for display
    /// and for printing.
    /// </summary>
    internal sealed class LetterPage
    {
        public long LetterId;

        public LetterPaper Paper;

        public string Rtf;

        public string Number;

        public string Date;        // printed as-is — the Persian string stays a Persian string

        public string Attachment;

        public bool Cancelled;

        // Null = the letter never said, and Paper decides.
        public bool? PrintBackground;

        /// <summary>
        /// An explicit value on the letter always wins. With neither that value nor a Paper, the
        /// result is false.
        /// </summary>
        public bool PrintsBackground
        {
            get
            {
                if (!PrintBackground.HasValue)
                    return Paper != null && Paper.PrintBackground;
                return PrintBackground.Value;
            }
        }

        public List<LetterMember> Members;

        public List<FormItem> Items;

        public Dictionary<string, string> Values;

        /// <summary>
        /// A non-null but empty Items list still counts as a form.
        /// </summary>
        public bool IsForm { get { return Items != null; } }

        public List<FormItem> Floating;

        public float ListGap;
    }
}
