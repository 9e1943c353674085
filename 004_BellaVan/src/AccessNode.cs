/*
 * Holds a tree of access entries, each with a title, key, glyph number, hint and colour (slate
 * grey by default). Add links a child to its parent, and Descendants walks the subtree below a
 * node.
 */
using System.Collections.Generic;
using System.Drawing;

namespace BellaVan
{
    // گره‌ی درخت دسترسی
    public sealed class AccessNode
    {
        public string Title;
        public string Key;
        public int Glyph;
        public string Hint;
        public Color Color = Color.FromArgb(100, 116, 139);
        public AccessNode Parent;
        public readonly List<AccessNode> Children = new List<AccessNode>();
        public AccessNode Add(AccessNode child)
        {
            child.Parent = this;
            Children.Add(child);
            // Returns the parent rather than the child, so sibling Add calls can be chained on the
            // same node.
            return this;
        }

        // همه‌ی فرزندان (بازگشتی)
        public IEnumerable<AccessNode> Descendants()
        {
            foreach (AccessNode c in Children)
            {
                yield return c;
                // Pre-order: each child comes before its own subtree; the starting node itself is
                // never yielded.
                foreach (AccessNode d in c.Descendants()) yield return d;
            }
        }
    }
}
