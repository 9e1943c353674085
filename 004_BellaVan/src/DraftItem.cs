using System.Collections.Generic;

namespace BellaVan
{
    /// <summary>
    /// A form that keeps part of its state in a draft by itself: SaveDraft returns that state as text
    /// (null when there is nothing to keep) and LoadDraft puts it back.
    /// </summary>
    public interface IDraftForm
    {
        string SaveDraft();
        void LoadDraft(string state);
    }

    /// <summary>
    /// One saved value of a draft: a member, a title, a control or an entity. Index -1 means none;
    /// User marks a value the user typed, which alone counts in DraftData.ContentKey.
    /// </summary>
    internal sealed class DraftItem
    {
        public string Key;
        public string Kind;
        public string Value;
        public string Text;
        public int Index = -1;
        public bool User;
    }

    /// <summary>One saved grid row of a draft: its cells in column order and an optional tag.</summary>
    internal sealed class DraftRow
    {
        public string Tag;
        public List<string> Cells = new List<string>();
    }
}
