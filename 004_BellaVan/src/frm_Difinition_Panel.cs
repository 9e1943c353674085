/*
 * Builds a keyboard-driven launcher of definition tiles: the designer lays out grouped tiles in a
 * flow panel, and the constructor adds three more controls and registers every tile under its
 * group header in a dictionary. On load, the program type and store id decide which tiles become
 * unavailable, then FitToContent sizes the window to the remaining rows and ApplyFilter shows the
 * tiles that match the search box. Typing anywhere on the form goes to the search box, Enter opens
 * the first match, and the arrow keys move focus between tiles by screen position. Each tile's
 * click handler closes or hides this panel and opens the matching form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using static ObvaVo.Windows.Enumaration;

namespace BellaVan
{
    public partial class frm_Difinition_Panel : frmJaltelin
    {
        /// <summary>
        /// FitToContent and SizeGroupHeaders both set widths from this count, so the flow panel
        /// wraps after exactly this many tiles.
        /// </summary>
        private const int TilesPerRow = 4;
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

        /// <summary>
        /// Maps each group header to its tiles, and AllTiles walks it to reach every tile;
        /// filtering, sizing and arrow-key navigation all go through it.
        /// </summary>
        private readonly Dictionary<DefinitionGroupHeader, DefinitionTile[]> groups = new Dictionary<DefinitionGroupHeader, DefinitionTile[]>();
        /// <summary>
        /// Tiles hidden whatever the search text says; filled in Load and read by FitToContent and
        /// ApplyFilter, so it must be complete before those run.
        /// </summary>
        private readonly HashSet<DefinitionTile> unavailableTiles = new HashSet<DefinitionTile>();
        /// <summary>
        /// Created in code rather than the designer, so the constructor sets its place in the panel
        /// and its size, font and click handler.
        /// </summary>
        private readonly DefinitionGroupHeader grpImport = new DefinitionGroupHeader
        {
            Name = "grpImport",
            Text = "انتقال اطلاعات اولیه",
            AccentColor = Color.FromArgb(22, 163, 74)
        };
        private readonly DefinitionTile btnExcelImport = new DefinitionTile
        {
            Name = "btnExcelImport",
            Text = "ورود از اکسل",
            Description = "اشخاص، کالا و خدمات از فایل اکسل",
            Glyph = "\uE8B5",
            AccentColor = Color.FromArgb(22, 163, 74)
        };
        private readonly DefinitionTile btnCurrency = new DefinitionTile
        {
            Name = "btnCurrency",
            Text = "ارزها و نرخ تبدیل",
            Description = "ریال، تومان، دلار و ... با نرخ هر کدام",
            Glyph = "\uE8AB",
            AccentColor = Color.FromArgb(124, 58, 237)
        };

        /// <summary>
        /// Also registers the tile groups and hooks the keyboard handlers; anything added to a
        /// group after this would get no arrow-key handling.
        /// </summary>
        public frm_Difinition_Panel()
        {
            InitializeComponent();
            ModernFields = false;
            lblTitle.Font = new Font(DefinitionTile.FontName, 12.75f, FontStyle.Bold, GraphicsUnit.Point, 178);
            // ارز و نرخ تبدیل: همسو با بخش مالی و به اندازه کارت‌های مجاور
            btnCurrency.Size = btnLocation.Size;
            btnCurrency.Font = btnLocation.Font;
            btnCurrency.Click += btnCurrency_Click;
            pnl.Controls.Add(btnCurrency);
            // Moving btnCurrency to one past btnLocation's index puts it right after that tile in
            // flow order instead of after lblNoResult.
            pnl.Controls.SetChildIndex(btnCurrency, pnl.Controls.GetChildIndex(btnLocation) + 1);
            groups.Add(grpPeople, new[] { btnCustomer, btnSalesMan, btnInstaller, btnUser });
            groups.Add(grpProducts, new[] { btnProduct, btnProductGroup, btnUnit, btnRepository, btnStore, btnFactory });
            groups.Add(grpFinance, new[] { btnBankDefinition, btnCash, btnAcoountigCod, btnIdentity, btnLocation, btnCurrency });
            // انتقال اطلاعات اولیه از اکسل
            btnExcelImport.Size = btnCustomer.Size;
            btnExcelImport.Font = btnCustomer.Font;
            btnExcelImport.Click += btnExcelImport_Click;
            pnl.Controls.Add(grpImport);
            pnl.Controls.Add(btnExcelImport);
            // Moving grpImport to lblNoResult's index pushes the label one place later;
            // btnExcelImport then takes the label's new index, so the order ends as grpImport,
            // btnExcelImport, lblNoResult.
            pnl.Controls.SetChildIndex(grpImport, pnl.Controls.GetChildIndex(lblNoResult));
            pnl.Controls.SetChildIndex(btnExcelImport, pnl.Controls.GetChildIndex(lblNoResult));
            groups.Add(grpImport, new[] { btnExcelImport });
            // Arrow-key navigation covers only tiles that are in a group at this point.
            foreach (var tile in AllTiles)
            {
                tile.PreviewKeyDown += tile_PreviewKeyDown;
                tile.KeyDown += tile_KeyDown;
            }
        }

        private IEnumerable<DefinitionTile> AllTiles
        {
            get { return groups.Values.SelectMany(t => t); }
        }

        private void btnFactory_Click(object sender, EventArgs e)
        {
            var fa = new frmFactories();
            AddOwnedForm(fa);
            fa.Show();
            Hide();
        }

        private void btnProductGroup_Click(object sender, EventArgs e)
        {
            frmProductGroup productGroup = new frmProductGroup();
            productGroup.Show(this);
            this.Hide();
        }

        private void btnProduct_Click(object sender, EventArgs e)
        {
            frmProduct frm = new frmProduct();
            frm.Show(this);
            frm.Owner = this;
            this.Hide();
        }

        /// <summary>
        /// Owner is read before Close so the new form is shown owned by whatever owned this panel
        /// rather than by the form being closed.
        /// </summary>
        private void CloseAndShow(Form form)
        {
            var owner = Owner;
            Close();
            form.Show(owner);
        }

        private void btnRepository_Click(object sender, EventArgs e)
        {
            frmRepository repository = new frmRepository();
            repository.StartPosition = FormStartPosition.CenterScreen;
            CloseAndShow(repository);
        }

        private void btnCustomer_Click(object sender, EventArgs e)
        {
            frmCustomer customer = new frmCustomer();
            customer.StartPosition = FormStartPosition.CenterScreen;
            CloseAndShow(customer);
        }

        private void btnSalesMan_Click(object sender, EventArgs e)
        {
            CloseAndShow(new frmSalesMan());
        }

        private void btnInstaller_Click(object sender, EventArgs e)
        {
            CloseAndShow(new frmInstaller());
        }

        private void btnUser_Click(object sender, EventArgs e)
        {
            // Close is only requested here; the modal dialog then runs inside this click handler
            // before it returns.
            Close();
            new frmUsers().ShowDialog();   // کاربران نرم‌افزار
        }

        private void btnBankDefinition_Click(object sender, EventArgs e)
        {
            CloseAndShow(new BellaVan.Definition.frmBank());
        }

        private void btnUnit_Click(object sender, EventArgs e)
        {
            CloseAndShow(new BellaVan.Definition.frmUnit());
        }

        private void btnIdentity_Click(object sender, EventArgs e)
        {
            // Hiding rather than closing keeps this panel alive as the owner of the form shown
            // next.
            Hide();
            new BellaVan.Definition.frmIdentity().Show(this);
        }

        private void frm_Difinition_Panel_Load(object sender, EventArgs e)
        {
            unavailableTiles.Add(btnProductGroup);
            unavailableTiles.Add(btnFactory);
            // For program type 3 or 4 the people and product tiles are relabelled, and most other
            // tiles become unavailable.
            if (Program.int_Program_Type == 3 || Program.int_Program_Type == 4)
            {
                btnCustomer.Text = "ادارات";
                btnCustomer.Description = "ادارات و سازمان‌های طرف حساب";
                btnProduct.Text = "خدمت";
                btnProduct.Description = "خدمات قابل ارائه و تعرفه آن‌ها";
                btnStore.Text = "دفاتر پیشخوان";
                btnStore.Description = "دفاتر پیشخوان زیرمجموعه";
                grpProducts.Text = "خدمات و دفاتر";
                if (clsPublic.StoreId != 1)
                {
                    unavailableTiles.Add(btnCustomer);
                    unavailableTiles.Add(btnProduct);
                    unavailableTiles.Add(btnStore);
                }
                foreach (var t in new[] { btnIdentity, btnCash, btnRepository, btnSalesMan, btnFactory,
                                          btnInstaller, btnUnit, btnBankDefinition, btnAcoountigCod,
                                          btnLocation, btnCurrency })
                    unavailableTiles.Add(t);
            }
            else if (clsPublic.StoreId != 1)
            {
                // The store tile stays visible but disabled here, so FirstVisibleTile and
                // tile_KeyDown both skip it.
                btnStore.Enabled = false;
                btnStore.Description = "فقط در دفتر مرکزی قابل تعریف است";
            }
            // Excel import is hidden only when both the customer and product tiles are
            // unavailable.
            if (unavailableTiles.Contains(btnCustomer) && unavailableTiles.Contains(btnProduct))
                unavailableTiles.Add(btnExcelImport);
            SetSearchCue();
            // Must run after unavailableTiles is final, because the window height is counted from
            // the tiles that can be shown.
            FitToContent();
            ApplyFilter();
        }

        private void btnAcoountigCod_Click(object sender, EventArgs e)
        {
            Close();
            frmAccountNames accountNames = new frmAccountNames();
            accountNames.ShowDialog();
        }

        private void btnCash_Click(object sender, EventArgs e)
        {
            Close();
            new frmCash().ShowDialog();   // تعاریف صندوق / بانک
        }

        private void btnLocation_Click(object sender, EventArgs e)
        {
            Close();
            new BellaVan.Definition.frmLocation().ShowDialog();
        }

        private void btnCurrency_Click(object sender, EventArgs e)
        {
            CloseAndShow(new frmCurrency());
        }

        private void btnExcelImport_Click(object sender, EventArgs e)
        {
            Close();
            using (var dlg = new frmExcelImport())
                dlg.ShowDialog();
        }

        private void btnStore_Click(object sender, EventArgs e)
        {
            CloseAndShow(new frmStore());
        }

        private void FitToContent()
        {
            const int step = TilesPerRow;   // کارت در هر ردیف
            int tileH = btnCustomer.Height + btnCustomer.Margin.Vertical;
            int height = pnlHeader.Height + pnl.Padding.Vertical;
            foreach (var g in groups)
            {
                // Groups with no available tiles add no height, matching ApplyFilter, which hides
                // their headers.
                int shown = g.Value.Count(t => !unavailableTiles.Contains(t));
                if (shown == 0)
                    continue;
                height += g.Key.Height + g.Key.Margin.Vertical;
                // Rounds up to whole rows: 6 shown tiles with step 4 give (6 + 3) / 4 = 2 rows of
                // tileH.
                height += (shown + step - 1) / step * tileH;
            }
            int width = pnl.Padding.Horizontal + step * (btnCustomer.Width + btnCustomer.Margin.Horizontal);
            // اگر بیشتر از ارتفاع کار جا نشد، پنجره محدود می‌شود و اسکرول می‌شود
            int maxHeight = Screen.FromControl(this).WorkingArea.Height - (Height - ClientSize.Height) - 40;
            pnl.AutoScroll = height > maxHeight;
            if (pnl.AutoScroll)
            {
                height = maxHeight;
                // Extra width for the scrollbar keeps the four-tile row from wrapping once
                // scrolling turns on.
                width += SystemInformation.VerticalScrollBarWidth;
            }
            // The floor of header height plus 180 leaves room for the no-result label when few or
            // no tiles are shown.
            ClientSize = new Size(width, Math.Max(height, pnlHeader.Height + 180));
            SizeGroupHeaders();
            CenterToScreen();
        }

        private void SizeGroupHeaders()
        {
            // One full tile row minus the header's own margin, so each header fills the row and
            // the tiles after it start a new line.
            int width = TilesPerRow * (btnCustomer.Width + btnCustomer.Margin.Horizontal) - grpPeople.Margin.Horizontal;
            foreach (var g in groups.Keys)
                g.Width = width;
            lblNoResult.Width = width;
        }

        private void SetSearchCue()
        {
            try { SendMessage(txtSearch.Handle, 0x1501, new IntPtr(1), "جستجوی تعاریف..."); } catch (TypeLoadException) { } // no user32 under Mono: no cue text
        }

        /// <summary>
        /// The query and the tile text both pass through the same fold, so matching compares them
        /// in one normalized form.
        /// </summary>
        private static string NormalizeSearchText(string text)
        {
            return clsSearchWords.Fold(text);
        }

        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            ApplyFilter();
        }

        private void ApplyFilter()
        {
            // Splitting on spaces with empty entries removed turns an empty or all-space search
            // into zero words, and All over zero words is true, so every available tile shows.
            string[] searchWords = NormalizeSearchText(txtSearch.Text)
                .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            bool anyVisible = false;
            pnl.SuspendLayout();
            foreach (var group in groups)
            {
                bool groupVisible = false;
                foreach (var tile in group.Value)
                {
                    // The group title is part of the searched text, so typing a group's name shows
                    // every available tile in that group.
                    string tileText = NormalizeSearchText(tile.Text + " " + tile.Description + " " + group.Key.Text);
                    bool match = !unavailableTiles.Contains(tile) &&
                                 searchWords.All(word => tileText.Contains(word));
                    tile.Visible = match;
                    groupVisible |= match;
                }
                group.Key.Visible = groupVisible;
                anyVisible |= groupVisible;
            }
            lblNoResult.Visible = !anyVisible;
            // Suspending layout during the loop lets the panel reflow once for all visibility
            // changes instead of once per tile.
            pnl.ResumeLayout(true);
        }

        private DefinitionTile FirstVisibleTile()
        {
            // Takes the first visible, enabled tile in AllTiles order; Enter and the Down key in
            // the search box both use it.
            return AllTiles.FirstOrDefault(t => t.Visible && t.Enabled);
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            var first = FirstVisibleTile();
            // With no match, Enter and Down keep their default behaviour in the text box.
            if (first == null)
                return;
            if (e.KeyCode == Keys.Return)
            {
                // SuppressKeyPress also stops the Enter character from reaching the text box.
                e.Handled = e.SuppressKeyPress = true;
                first.PerformClick();
            }
            else if (e.KeyCode == Keys.Down)
            {
                e.Handled = true;
                first.Focus();
            }
        }

        // تایپ مستقیم روی فرم هم جستجو را فعال می‌کند
        private void frm_Difinition_Panel_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control and whitespace characters stay with the focused control; only printable
            // characters are redirected to the search box.
            if (txtSearch.Focused || char.IsControl(e.KeyChar) || char.IsWhiteSpace(e.KeyChar))
                return;
            txtSearch.Focus();
            // Setting SelectedText inserts the character at the caret (or replaces the selection),
            // which raises TextChanged and so re-runs the filter.
            txtSearch.SelectedText = e.KeyChar.ToString();
            e.Handled = true;
        }

        private void tile_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Marking arrows as input keys makes them reach tile_KeyDown instead of being taken by
            // the form's own focus navigation.
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
                e.IsInputKey = true;
        }

        /// <summary>
        /// Finds the nearest visible, enabled tile in the arrow's direction by comparing tile
        /// centres, which all share the flow panel's coordinates.
        /// </summary>
        private void tile_KeyDown(object sender, KeyEventArgs e)
        {
            var current = (DefinitionTile)sender;
            Point c = Center(current);
            DefinitionTile best = null;
            int bestScore = int.MaxValue;
            foreach (var tile in AllTiles)
            {
                if (tile == current || !tile.Visible || !tile.Enabled)
                    continue;
                Point p = Center(tile);
                int dx = p.X - c.X;
                int dy = p.Y - c.Y;
                int along, across;
                switch (e.KeyCode)
                {
                    case Keys.Down: along = dy; across = Math.Abs(dx); break;
                    case Keys.Up: along = -dy; across = Math.Abs(dx); break;
                    case Keys.Left: along = -dx; across = Math.Abs(dy); break;
                    case Keys.Right: along = dx; across = Math.Abs(dy); break;
                    // A non-arrow key returns before e.Handled is set, as soon as the loop reaches
                    // a candidate tile.
                    default: return;
                }
                // Tiles level with or behind the current one in the pressed direction are never
                // chosen.
                if (along <= 0)
                    continue;
                // Side offset counts three times, so a tile straight ahead wins: pressing Right
                // from (100,50), (330,50) scores 230, but (330,140) scores 230 + 90*3 = 500.
                int score = along + across * 3;   // نزدیک‌ترین در جهت فشرده
                if (score < bestScore)
                {
                    bestScore = score;
                    best = tile;
                }
            }
            if (best != null)
                best.Focus();
            else if (e.KeyCode == Keys.Up)
                txtSearch.Focus();   // به بالاترین ردیف که برسد، به جستجو می‌رود
            // Set even when nothing moves, so an arrow press at the edge is consumed instead of
            // falling through to other handling.
            e.Handled = true;
        }

        private static Point Center(Control c)
        {
            return new Point(c.Left + c.Width / 2, c.Top + c.Height / 2);
        }
    }
}
