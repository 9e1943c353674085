/*
 * Rearranges settings cards laid out in the designer. Apply finds every SettingsCard under a root,
 * and Arrange lays out each card that holds an edit field: its visible children are grouped into
 * rows by the caption above them, the rows are stacked from a fixed top, and the card is resized
 * to fit. On each page holding such a card, the undocked cards are then regrouped by equal Top,
 * stretched to the tallest card in their row and stacked with a fixed gap. The result is the
 * largest amount by which a page's stacked cards pass its client height, or zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan
{
    // Lays out the fields of each settings card in rows: captions on top, edit fields
    // below them at one uniform height, and the card sized to its own contents.
    // Cards on a page that share a top share one row height.
    internal static class CardLayout
    {
        /// <summary>
        /// Every single-line edit field gets this height; the other values are pixel spacings used
        /// by Arrange and Apply.
        /// </summary>
        public const int FieldHeight = 36;
        private const int CaptionHeight = 20;
        private const int CaptionGap = 4;
        private const int RowGap = 8;
        private const int FirstRowTop = 46;
        private const int BottomPad = 14;
        private const int CardGap = 10;
        private const int TallMinHeight = 64;

        // Returns how far the tallest rearranged page overflows its client area.
        public static int Apply(Control root)
        {
            List<SettingsCard> cards = new List<SettingsCard>();
            Collect(root, cards);
            List<Control> pages = new List<Control>();
            foreach (SettingsCard card in cards)
            {
                // Cards without an edit field are not arranged, and their page is restacked only
                // if another card on it is.
                if (!HasInput(card)) continue;
                Arrange(card);
                if (!pages.Contains(card.Parent)) pages.Add(card.Parent);
            }

            int overflow = 0;
            foreach (Control page in pages)
            {
                List<SettingsCard> list = new List<SettingsCard>();
                foreach (Control c in page.Controls)
                {
                    SettingsCard card = c as SettingsCard;
                    if (card != null && card.Dock == DockStyle.None) list.Add(card);
                }
                // Sorting by Top puts cards with equal tops into contiguous runs, and each run
                // becomes one row.
                list.Sort((a, b) => a.Top.CompareTo(b.Top));

                // Stacking starts from the topmost card's current Top, so the page's top margin is
                // kept.
                int top = list[0].Top;
                int i = 0;
                while (i < list.Count)
                {
                    int rowTop = list[i].Top;
                    int end = i;
                    int height = 0;
                    while (end < list.Count && list[end].Top == rowTop)
                    {
                        height = Math.Max(height, list[end].Height);
                        end++;
                    }
                    for (; i < end; i++)
                        list[i].SetBounds(list[i].Left, top, list[i].Width, height);
                    top += height + CardGap;
                }
                // Top ends one CardGap past the last row. For example, rows of heights 120 and 80
                // starting at 10 end at 10+120+10+80+10 = 230, and a 200-pixel client area gives
                // an overflow of 30. Because overflow starts at 0, it is never negative.
                overflow = Math.Max(overflow, top - page.ClientSize.Height);
            }
            return overflow;
        }

        private static void Collect(Control parent, List<SettingsCard> cards)
        {
            foreach (Control c in parent.Controls)
            {
                SettingsCard card = c as SettingsCard;
                // Recursion stops at a card, so cards nested inside a card are not collected.
                if (card != null) cards.Add(card);
                else if (c.HasChildren) Collect(c, cards);
            }
        }

        private static bool IsEditField(Control c)
        {
            // RichTextBox is excluded even though it is a TextBoxBase, so it keeps its own height.
            if (c is RichTextBox) return false;
            if (c is TextBoxBase || c is NumericUpDown) return true;
            ComboBox combo = c as ComboBox;
            // Only ComboBoxes with DrawMode.Normal count; owner-drawn ones keep their own height.
            return combo != null && combo.DrawMode == DrawMode.Normal;
        }

        private static bool IsMultiline(Control c)
        {
            TextBoxBase box = c as TextBoxBase;
            return box != null && box.Multiline;
        }

        private static bool HasInput(Control card)
        {
            foreach (Control c in card.Controls)
                if (IsEditField(c)) return true;
            return false;
        }

        // The caption of a control is the label ending just above it that overlaps it most.
        private static Label FindCaption(Control c, List<Label> labels)
        {
            Label best = null;
            int bestOverlap = 0;
            foreach (Label label in labels)
            {
                // Only labels whose bottom is within 4 pixels of the control's top qualify; if
                // none overlaps it horizontally by a positive amount, null is returned.
                if (Math.Abs(c.Top - label.Bottom) > 4) continue;
                int overlap = Math.Min(c.Right, label.Right) - Math.Max(c.Left, label.Left);
                if (overlap > bestOverlap)
                {
                    bestOverlap = overlap;
                    best = label;
                }
            }
            return best;
        }

        private static void Arrange(SettingsCard card)
        {
            List<Control> controls = new List<Control>();
            List<Label> captions = new List<Label>();
            foreach (Control c in card.Controls)
            {
                // Docked and hidden children are left where they are.
                if (c.Dock != DockStyle.None || !c.Visible) continue;
                controls.Add(c);
                Label label = c as Label;
                // Only labels at most 24 pixels tall become captions; taller labels are treated as
                // content.
                if (label != null && label.Height <= 24) captions.Add(label);
            }

            // Each control joins the row of the caption above it; captions form their own row key.
            Dictionary<int, Band> byKey = new Dictionary<int, Band>();
            foreach (Control c in controls)
            {
                Label label = c as Label;
                bool isCaption = label != null && captions.Contains(label);
                Label caption = isCaption ? label : FindCaption(c, captions);
                // Keys come from the designed positions, so a caption and the fields just below it
                // land in the same band.
                int key = caption != null ? caption.Top : c.Top;
                Band band;
                if (!byKey.TryGetValue(key, out band))
                {
                    band = new Band { Key = key };
                    byKey.Add(key, band);
                }
                if (isCaption) band.Captions.Add(label);
                else band.Content.Add(c);
            }

            List<Band> bands = new List<Band>(byKey.Values);
            bands.Sort((a, b) => a.Key.CompareTo(b.Key));

            // Uncaptioned rows only a few pixels apart are one row.
            for (int i = bands.Count - 1; i > 0; i--)
            {
                Band below = bands[i];
                Band above = bands[i - 1];
                // Walking from the bottom lets merges chain. Keys 100, 105 and 111 become one band
                // keyed 100, because each band is compared by its own key before it is folded
                // upward.
                if (below.Captions.Count == 0 && above.Captions.Count == 0 && below.Key - above.Key <= 8)
                {
                    above.Content.AddRange(below.Content);
                    bands.RemoveAt(i);
                }
            }

            int top = FirstRowTop;
            foreach (Band band in bands)
            {
                bool captioned = band.Captions.Count > 0;
                // In a captioned band, the captions take the first 20 pixels and the fields start
                // 4 pixels below them.
                int fieldTop = top + (captioned ? CaptionHeight + CaptionGap : 0);
                foreach (Label caption in band.Captions)
                    caption.SetBounds(caption.Left, top, caption.Width, CaptionHeight);
                int height = 0;
                foreach (Control c in band.Content)
                    height = Math.Max(height, NaturalHeight(c));
                foreach (Control c in band.Content)
                    Place(c, fieldTop, height);
                // For example, a captioned band of single-line fields starting at 46 puts its
                // fields at 70 with height 36, and the next band starts at 114.
                top = fieldTop + height + RowGap;
            }
            // The trailing RowGap is swapped for BottomPad, so that single band gives a card
            // height of 114 - 8 + 14 = 120; a card with no bands gets 52.
            card.Height = top - RowGap + BottomPad;
        }

        private static int NaturalHeight(Control c)
        {
            if (IsEditField(c))
                return IsMultiline(c) ? Math.Max(TallMinHeight, c.Height + CardGap) : FieldHeight;
            if (c is FlowLayoutPanel)
                return Math.Max(TallMinHeight, c.Height + CardGap);
            return c.Height;
        }

        private static void Place(Control c, int top, int rowHeight)
        {
            if (IsEditField(c))
            {
                // Single-line fields stay 36 pixels tall and sit at the top of a taller row, while
                // multiline fields fill the row.
                int height = IsMultiline(c) ? rowHeight : FieldHeight;
                FieldStyler.DecorateFramed(c, new Rectangle(c.Left, top, c.Width, height), height);
                return;
            }
            if (c is FlowLayoutPanel)
            {
                // Flow panels are stretched to the full row height.
                c.SetBounds(c.Left, top, c.Width, rowHeight);
                return;
            }
            // Anything else is centred vertically in its row.
            c.Top = top + (rowHeight - c.Height) / 2;
        }

        /// <summary>
        /// One row of a card: Key is the designed Top that grouped it, and its Captions are placed
        /// above its Content.
        /// </summary>
        private sealed class Band
        {
            public int Key;
            public List<Label> Captions = new List<Label>();
            public List<Control> Content = new List<Control>();
        }
    }
}
