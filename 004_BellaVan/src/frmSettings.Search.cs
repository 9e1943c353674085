/*
 * Makes the settings form searchable. On the first search, every SettingsCard on each tab page,
 * and the captioned controls inside it, are indexed once and cached in settingsIndex, so controls
 * added to the pages later are not found. Typing filters that index into a drop-down list under
 * the search box. The arrow keys with Enter, or a mouse click, pass an entry to GoToSetting, which
 * switches to its page, scrolls its card into view and focuses its input.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmSettings
    {
        /// <summary>
        /// Null until the first search; after that, SettingsIndex returns this list without walking
        /// the pages again.
        /// </summary>
        private List<SettingsSearchEntry> settingsIndex;

        /// <summary>فهرست جستجو: هر کارت و هر کنترل متن‌دار داخل آن، با نام صفحه و کارت.</summary>
        private List<SettingsSearchEntry> SettingsIndex()
        {
            // The index is built only once; later calls return the same list.
            if (settingsIndex != null) return settingsIndex;
            settingsIndex = new List<SettingsSearchEntry>();
            // Walks every tab page and, on each page, every SettingsCard at any depth. The card
            // itself becomes an entry whose location is just the page title.
            foreach (TabPage page in tab.TabPages)
                foreach (SettingsCard card in Descendants(page).OfType<SettingsCard>())
                {
                    settingsIndex.Add(new SettingsSearchEntry { Text = card.Title, Location = page.Text, Key = card.Name, Page = page, Card = card, Target = card });
                    foreach (Control c in Descendants(card))
                    {
                        // Line breaks become spaces, so a multi-line caption matches a typed
                        // phrase and draws on one line.
                        string text = (c.Text ?? "").Replace("\r", " ").Replace("\n", " ").Trim();
                        // Captions under three characters are skipped. Text boxes and combo boxes
                        // are skipped because their Text holds the user's value, not a caption.
                        if (text.Length < 3 || c is TextBoxBase || c is ComboBox) continue;
                        // For a label, Input is the first tab-stop, non-label direct child of the
                        // card whose top lies from 4 pixels above the label's top to 30 pixels
                        // below its bottom. For example, a label spanning 100 to 120 accepts a box
                        // whose top is from 96 to 150. Any other control is its own input.
                        settingsIndex.Add(new SettingsSearchEntry
                        {
                            Text = text, Location = page.Text + " › " + card.Title, Key = c.Name, Page = page, Card = card, Target = c,
                            Input = c is Label ? card.Controls.Cast<Control>().FirstOrDefault(x => x.TabStop && x.Top >= c.Top - 4 && x.Top <= c.Bottom + 30 && !(x is Label)) : c
                        });
                    }
                }
            return settingsIndex;
        }

        /// <summary>
        /// Yields every control under parent depth-first, each parent before its children, lazily
        /// through nested iterators.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in Descendants(c)) yield return d;
            }
        }

        private void txtSettingsSearch_TextChanged(object sender, EventArgs e)
        {
            // Arabic yeh and kaf are changed to their Persian forms in both the query and the
            // searched text, so text typed on either keyboard layout matches. The query is then
            // split on spaces into words.
            string[] words = txtSettingsSearch.Text.Replace('ي', 'ی').Replace('ك', 'ک').Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // BeginUpdate and EndUpdate keep the list from redrawing once for each added item.
            lstSettingsSearch.BeginUpdate();
            lstSettingsSearch.Items.Clear();
            if (words.Length > 0)
                foreach (SettingsSearchEntry entry in SettingsIndex())
                {
                    string hay = (entry.Text + " " + entry.Location).Replace('ي', 'ی').Replace('ك', 'ک');
                    // An entry matches only when every word appears somewhere in its text or
                    // location, ignoring case, in any order.
                    if (words.All(w => hay.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
                        lstSettingsSearch.Items.Add(entry);
                    // At most 30 matches are listed; the scan stops once the list holds 30.
                    if (lstSettingsSearch.Items.Count >= 30) break;
                }
            lstSettingsSearch.EndUpdate();
            // The list hides itself when nothing matched, which includes an empty search box.
            lstSettingsSearch.Visible = lstSettingsSearch.Items.Count > 0;
            if (lstSettingsSearch.Visible)
            {
                // Fits up to six rows plus 4 pixels. Two matches give 2 × ItemHeight + 4; thirty
                // matches still give six rows, and the rest scroll.
                lstSettingsSearch.Height = Math.Min(6, lstSettingsSearch.Items.Count) * lstSettingsSearch.ItemHeight + 4;
                lstSettingsSearch.BringToFront();
            }
        }

        private void txtSettingsSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys are handled only while the result list is showing; otherwise they reach the
            // text box as usual.
            if (!lstSettingsSearch.Visible) return;
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
            {
                // Moves one row, clamped to the first and last rows. With nothing selected
                // (SelectedIndex -1), Down gives 0, and Up gives -2, which is clamped to 0.
                int i = lstSettingsSearch.SelectedIndex + (e.KeyCode == Keys.Down ? 1 : -1);
                lstSettingsSearch.SelectedIndex = Math.Max(0, Math.Min(lstSettingsSearch.Items.Count - 1, i));
                // Suppressing the key keeps the caret in the text box from moving as well.
                e.Handled = e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Enter)
            {
                // With no row selected, Enter opens the first match; the list is visible here, so
                // it holds at least one item.
                GoToSetting(lstSettingsSearch.SelectedItem as SettingsSearchEntry ?? lstSettingsSearch.Items[0] as SettingsSearchEntry);
                e.Handled = e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                lstSettingsSearch.Visible = false;
                e.Handled = e.SuppressKeyPress = true;
            }
        }

        private void lstSettingsSearch_MouseClick(object sender, MouseEventArgs e)
        {
            // A click below the last row gives -1 and is ignored.
            int i = lstSettingsSearch.IndexFromPoint(e.Location);
            if (i >= 0) GoToSetting(lstSettingsSearch.Items[i] as SettingsSearchEntry);
        }

        private void lstSettingsSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Handles keys once focus is in the list itself; Escape hands focus back to the search
            // box.
            if (e.KeyCode == Keys.Enter) { GoToSetting(lstSettingsSearch.SelectedItem as SettingsSearchEntry); e.Handled = true; }
            else if (e.KeyCode == Keys.Escape) { lstSettingsSearch.Visible = false; txtSettingsSearch.Focus(); e.Handled = true; }
        }

        private void lstSettingsSearch_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Rows are owner-drawn in two lines; nothing is drawn for index -1.
            if (e.Index < 0) return;
            var entry = (SettingsSearchEntry)lstSettingsSearch.Items[e.Index];
            bool selected = (e.State & DrawItemState.Selected) != 0;
            // The selected row gets a light blue background and the others get white.
            using (var back = new SolidBrush(selected ? Color.FromArgb(219, 234, 254) : Color.White)) e.Graphics.FillRectangle(back, e.Bounds);
            var flags = TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.EndEllipsis;
            // The top half holds the entry text and the bottom half holds the location, with 8
            // pixels kept free on each side. Both are right-aligned, right-to-left, and end in an
            // ellipsis when too long.
            var top = new Rectangle(e.Bounds.X + 8, e.Bounds.Y + 4, e.Bounds.Width - 16, e.Bounds.Height / 2 - 2);
            var bottom = new Rectangle(e.Bounds.X + 8, e.Bounds.Y + e.Bounds.Height / 2, e.Bounds.Width - 16, e.Bounds.Height / 2 - 4);
            TextRenderer.DrawText(e.Graphics, entry.Text, lstSettingsSearch.Font, top, Color.FromArgb(17, 24, 39), flags);
            // The location font is 1.5 points smaller; it is created for each drawn row and
            // disposed right after.
            using (var small = new Font(lstSettingsSearch.Font.FontFamily, lstSettingsSearch.Font.Size - 1.5f))
                TextRenderer.DrawText(e.Graphics, entry.Location, small, bottom, Color.FromArgb(100, 116, 139), flags);
        }

        /// <summary>صفحهٔ تنظیم را باز می‌کند، کارت را در دید می‌آورد و کادر ورودی آن را فوکوس می‌دهد.</summary>
        private void GoToSetting(SettingsSearchEntry entry)
        {
            // A null entry arrives from lstSettingsSearch_KeyDown when Enter is pressed with no
            // row selected.
            if (entry == null) return;
            lstSettingsSearch.Visible = false;
            // The page is selected first so the card is on screen before scrolling and focusing.
            tab.SelectedTab = entry.Page;
            // Starts with the card's direct parent, then takes the nearest ancestor with
            // AutoScroll, up to and including the page. If nothing on that path scrolls, no
            // scrolling happens.
            ScrollableControl scroller = entry.Card.Parent as ScrollableControl;
            for (Control p = entry.Card.Parent; p != null && p != entry.Page.Parent; p = p.Parent)
                if (p is ScrollableControl sc && sc.AutoScroll) { scroller = sc; break; }
            if (scroller != null && scroller.AutoScroll) scroller.ScrollControlIntoView(entry.Card);
            // Focuses the matched input if one was found, otherwise the matched control itself;
            // controls that cannot take focus are skipped.
            Control focus = entry.Input ?? entry.Target;
            if (focus != null && focus.CanFocus) focus.Focus();
        }
    }
}
