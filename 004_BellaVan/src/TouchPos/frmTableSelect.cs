/*
 * Lets the user pick a table for an order from tiles, type any other table number, or mark the
 * order as takeaway. Each choice sets SelectedTable and Takeaway and then closes the dialog with
 * OK. The caller supplies the table numbers, the busy tables, which are drawn muted, and the
 * current choice, which is highlighted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.TouchPos.Controls;

namespace BellaVan.TouchPos
{
    /// <summary>
    /// انتخاب میز برای سفارش. عدد دلخواه و بیرون‌بر هم گزینه دارند.
    /// </summary>
    public class frmTableSelect : PosDialog
    {
        /// <summary>شماره میز منتخب؛ اگر بیرون‌بر باشد یا انصراف، تهی است</summary>
        public int? SelectedTable { get; private set; }

        /// <summary>آیا سفارش «بیرون‌بر» است یا بدون میز</summary>
        public bool Takeaway { get; private set; }

        /// <summary>
        /// tables is enumerated directly; busyTables may be null, and current is highlighted only
        /// when takeaway is false.
        /// </summary>
        public frmTableSelect(IList<int> tables, ICollection<int> busyTables, int? current, bool takeaway)
        {
            BackColor = PosTheme.Background;
            RightToLeft = RightToLeft.Yes;
            KeyPreview = true;
            ClientSize = new Size(Math.Min(980, Screen.FromPoint(Cursor.Position).WorkingArea.Width - 40), Math.Min(700, Screen.FromPoint(Cursor.Position).WorkingArea.Height - 40));

            var header = new Label
            {
                Text = "انتخاب میز",
                Dock = DockStyle.Top,
                Height = 64,
                Font = PosTheme.Font(16f, FontStyle.Bold),
                ForeColor = Color.White,
                BackColor = PosTheme.Header,
                TextAlign = ContentAlignment.MiddleCenter
            };
            MakeDraggable(header);

            var hint = new Label
            {
                Text = "میزهای نارنجی امروز سفارش داشته‌اند",
                Dock = DockStyle.Top,
                Height = 34,
                Font = PosTheme.Font(9.5f),
                ForeColor = PosTheme.MutedText,
                TextAlign = ContentAlignment.MiddleCenter
            };

            var grid = new TileGrid { Dock = DockStyle.Fill, TileStyle = TileStyle.Big, MinTileWidth = 120 };
            // Each tile's Tag holds its table number as an int, which TileClick unboxes.
            grid.SetTiles(tables.Select(n => new Tile
            {
                Title = Persian.Number(n),
                SubTitle = "میز",
                Tag = n,
                Selected = !takeaway && current == n,
                Muted = busyTables != null && busyTables.Contains(n)
            }).ToList());
            grid.TileClick += (s, e) =>
            {
                // Muted busy tables can still be picked; any tile click selects its number.
                SelectedTable = (int)e.Tile.Tag;
                Takeaway = false;
                DialogResult = DialogResult.OK;
            };

            var footer = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 88,
                Padding = new Padding(12),
                FlowDirection = FlowDirection.LeftToRight,
                BackColor = PosTheme.Surface
            };

            var out_ = new PosButton { Text = "بیرون‌بر", SubText = "بدون میز", Size = new Size(220, 62), Color = PosTheme.Success };
            out_.Click += (s, e) =>
            {
                // Takeaway always clears the table number.
                SelectedTable = null;
                Takeaway = true;
                DialogResult = DialogResult.OK;
            };
            var other = new PosButton { Text = "شماره دیگر", SubText = "با صفحه کلید", Size = new Size(200, 62), Color = PosTheme.Header };
            other.Click += (s, e) =>
            {
                // The numpad starts at 0. A null result fails both lifted comparisons, so
                // cancelling, zero, negatives and values of 100000 or more leave the dialog open.
                var n = frmNumPad.Ask(this, "شماره میز", 0, false);
                if (n > 0 && n < 100000)
                {
                    SelectedTable = (int)n.Value;
                    Takeaway = false;
                    DialogResult = DialogResult.OK;
                }
            };
            var cancel = new PosButton { Text = "انصراف", Size = new Size(160, 62), Color = PosTheme.MutedText, Outline = true };
            // Cancel leaves both properties at their defaults, null and false, because they are
            // set only on OK paths.
            cancel.Click += (s, e) => DialogResult = DialogResult.Cancel;

            footer.Controls.Add(out_);
            footer.Controls.Add(other);
            footer.Controls.Add(cancel);

            Controls.Add(grid);
            Controls.Add(footer);
            Controls.Add(hint);
            Controls.Add(header);
        }
    }
}
