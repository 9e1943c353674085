/*
 * Restyles the main form's tool pages at runtime. ApplyPagesSkin resolves one UI font family and
 * passes it to builders for the calendar tab, the navigation strip, the notes tab and the phone
 * book tab. The notes and phone book builders move existing designer controls into new SoftCard
 * panels, clear each page and re-add the cards in a fixed order. Each layout method is hooked to a
 * Resize event and also called once directly, so positions are set before the first resize. Fields
 * shared between the builders and the later handlers carry the state: the note cards and info
 * label, the search field rectangle and the cached grid fonts.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace BellaVan
{
    /// <summary>
    /// Restyles the tool pages: the tab strip, notes and the phone book, plus the calendar tab.
    /// </summary>
    partial class frmMain2
    {
        /// <summary>
        /// Builds the calendar tab before BuildTabStrip, whose glyph map includes a page named
        /// tabCalendar, and styles the note and phone book pages last.
        /// </summary>
        private void ApplyPagesSkin()
        {
            // The family is resolved once and reused for every font created below. Character set
            // 178 in those fonts is the GDI Arabic set, used for the Persian text.
            string family = UiFontFamily();
            BuildCalendarTab(family);
            BuildTabStrip(family);
            SkinNoteTab(family);
            SkinPhoneBookTab(family);
        }

        // =====================================================================
        // Shell strip — hides the tab headers behind a navigation strip.
        // =====================================================================

        private void BuildTabStrip(string family)
        {
            // A fixed size mode with a one-pixel item height leaves the tab headers no visible
            // room, so pages are switched through navStrip instead.
            tabTools.Appearance = TabAppearance.FlatButtons;
            tabTools.ItemSize = new Size(0, 1);
            tabTools.SizeMode = TabSizeMode.Fixed;
            tabTools.Padding = new Point(0, 0);

            navStrip = new NavStrip();
            navStrip.Dock = DockStyle.Top;
            navStrip.Font = new Font(family, 10f, FontStyle.Bold, GraphicsUnit.Point, 178);
            // Maps each page by its Name to an icon-font code point. Any other page gets null, so
            // renaming a page in the designer silently drops its glyph.
            navStrip.GlyphFor = page =>
            {
                if (page.Name == "tabConect") return "\uE80F";
                if (page.Name == "tabNews") return "\uE12A";
                if (page.Name == "tabNote") return "\uE70B";
                if (page.Name == "tabTelBook") return "\uE779";
                if (page.Name == "tabPictureTemplate") return "\uE91B";
                if (page.Name == "tabCalendar") return "\uE787";
                return null;
            };
            Controls.Add(navStrip);
            // WinForms docks children from the highest child index down, so placing the strip just
            // after tabTools lets it claim the top edge before tabTools is laid out.
            Controls.SetChildIndex(navStrip, Controls.GetChildIndex(tabTools) + 1);
            // Bind runs only after the strip is parented and ordered, once the strip and the tab
            // control are both on the form.
            navStrip.Bind(tabTools);
        }

        // =====================================================================
        // Notes — header + ribbon tools + editor card + save footer.
        // =====================================================================

        private string NoteFilePath()
        {
            // Builds a separate note file per user in the startup folder. For example, a
            // shortUserID of 7 gives StartupPath\Note_7.nt.
            return Application.StartupPath + "\\Note_" + clsPublic.shortUserID.ToString() + ".nt";
        }

        /// <summary>
        /// Moves the designer's note controls into four cards: a header, the tool row, the editor
        /// and the footer.
        /// </summary>
        private void SkinNoteTab(string family)
        {
            tabNote.UseVisualStyleBackColor = false;
            tabNote.BackColor = PageUi.Surface;
            tabNote.Padding = new Padding(14, 12, 14, 4);
            // The date text is read once, before tabNote.Controls.Clear detaches label22, so later
            // changes to label22 do not reach the header subtitle.
            string noteDate = label22.Text;

            noteHeader = new SoftCard();
            noteHeader.Dock = DockStyle.Top;
            noteHeader.Height = 84;
            noteHeader.RightToLeft = RightToLeft.Yes;
            noteHeader.Font = new Font(family, 10f, FontStyle.Regular, GraphicsUnit.Point, 178);
            noteHeader.Glyph = "\uE70B";
            noteHeader.Title = "یادداشت روزانه";
            noteHeader.Subtitle = noteDate;

            noteTools = new SoftCard();
            noteTools.Dock = DockStyle.Top;
            // The card keeps GapBottom free below its content, so both the height and the bottom
            // padding add it.
            noteTools.Height = 96 + noteTools.GapBottom;
            noteTools.Padding = new Padding(SectionGap, 6, SectionGap, 6 + noteTools.GapBottom);
            noteTools.RightToLeft = RightToLeft.Yes;

            toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip1.Renderer = new FlatToolRenderer();
            toolStrip1.BackColor = Color.White;
            toolStrip1.Padding = new Padding(2, 0, 2, 0);
            toolStrip1.Dock = DockStyle.Top;
            toolStrip1.Font = new Font(family, 9f, FontStyle.Regular, GraphicsUnit.Point, 178);
            foreach (ToolStripItem item in toolStrip1.Items)
            {
                item.Margin = new Padding(1, 1, 1, 2);
            }
            btnFontName.ForeColor = PageUi.Ink;

            panel16.BackColor = Color.White;
            panel16.Dock = DockStyle.Fill;
            panel16.RightToLeft = RightToLeft.Yes;
            // panel16 (Fill) is added before toolStrip1 (Top). toolStrip1 therefore docks first
            // along the top, and panel16 takes the remaining space.
            noteTools.Controls.Add(panel16);
            noteTools.Controls.Add(toolStrip1);

            foreach (Label tag in new[] { label26, label28, label29 })
            {
                tag.Font = new Font(family, 9f, FontStyle.Regular, GraphicsUnit.Point, 178);
                tag.ForeColor = PageUi.Muted;
                tag.BackColor = Color.White;
            }
            foreach (Control field in new Control[] { txtfind, comboBox1, comsize })
            {
                field.Font = new Font(family, 9f, FontStyle.Regular, GraphicsUnit.Point, 178);
            }
            txtfind.BorderStyle = BorderStyle.FixedSingle;
            // SelectedIndex throws if comboBox1 has no items or comsize has fewer than five. The
            // size handler is attached only after index 4 is set, so this initial selection does
            // not change richNote's font.
            comboBox1.SelectedIndex = 0;
            comsize.SelectedIndex = 4;
            comsize.SelectedIndexChanged += comsizeApply_SelectedIndexChanged;

            btnfind.FlatStyle = FlatStyle.Flat;
            btnfind.FlatAppearance.BorderSize = 0;
            btnfind.FlatAppearance.MouseOverBackColor = Color.FromArgb(191, 219, 254);
            btnfind.FlatAppearance.MouseDownBackColor = Color.FromArgb(147, 197, 253);
            btnfind.UseVisualStyleBackColor = false;
            btnfind.BackColor = PageUi.BlueSoft;
            btnfind.ForeColor = PageUi.BlueHot;
            btnfind.Font = new Font(family, 9f, FontStyle.Bold, GraphicsUnit.Point, 178);
            btnfind.Cursor = Cursors.Hand;

            // The find controls are positioned by hand, so they are re-placed whenever panel16
            // resizes and once right away.
            panel16.Resize += (o, e) => LayoutNoteTools();
            LayoutNoteTools();

            noteEditor = new SoftCard();
            noteEditor.Dock = DockStyle.Fill;
            noteEditor.Padding = new Padding(SectionGap, SectionGap, SectionGap, SectionGap + noteEditor.GapBottom);
            noteEditor.RightToLeft = RightToLeft.Yes;
            richNote.BorderStyle = BorderStyle.None;
            richNote.BackColor = Color.White;
            richNote.Font = new Font(family, 12f, FontStyle.Regular, GraphicsUnit.Point, 178);
            richNote.RightToLeft = RightToLeft.Yes;
            richNote.Dock = DockStyle.Fill;
            // This is hooked before lblNoteInfo exists. Events raised in the meantime are absorbed
            // by the null guard in UpdateNoteState.
            richNote.TextChanged += (o, e) => UpdateNoteState();
            noteEditor.Controls.Add(richNote);

            noteFooter = new SoftCard();
            noteFooter.Dock = DockStyle.Bottom;
            noteFooter.Height = 62 + noteFooter.GapBottom;
            noteFooter.RightToLeft = RightToLeft.Yes;

            lblNoteInfo = new Label();
            lblNoteInfo.AutoSize = false;
            lblNoteInfo.BackColor = Color.White;
            lblNoteInfo.ForeColor = PageUi.Muted;
            lblNoteInfo.Font = new Font(family, 9.5f, FontStyle.Regular, GraphicsUnit.Point, 178);
            lblNoteInfo.RightToLeft = RightToLeft.Yes;
            lblNoteInfo.TextAlign = ContentAlignment.MiddleRight;

            btnSaveNote.Dock = DockStyle.None;
            btnCancelNote.Dock = DockStyle.None;
            btnSaveNote.Font = new Font(family, 10f, FontStyle.Bold, GraphicsUnit.Point, 178);
            btnCancelNote.Font = new Font(family, 10f, FontStyle.Bold, GraphicsUnit.Point, 178);
            btnSaveNote.TextAlign = ContentAlignment.MiddleCenter;
            btnCancelNote.TextAlign = ContentAlignment.MiddleCenter;
            btnCancelNote.Click += btnCancelNote_Click;
            noteFooter.Controls.Add(btnSaveNote);
            noteFooter.Controls.Add(btnCancelNote);
            noteFooter.Controls.Add(lblNoteInfo);
            noteFooter.Resize += (o, e) => LayoutNoteFooter();
            // Laid out once here because the footer may not be resized again before it first
            // shows.
            LayoutNoteFooter();
            ButtonStyler.StyleStandard(btnSaveNote);
            ButtonStyler.StyleStandard(btnCancelNote);

            // Controls are added in reverse of their visual order. Docking from the highest index
            // puts noteHeader at the very top, noteTools below it and noteFooter at the bottom,
            // and noteEditor fills what is left.
            tabNote.Controls.Clear();
            tabNote.Controls.Add(noteEditor);
            tabNote.Controls.Add(noteFooter);
            tabNote.Controls.Add(noteTools);
            tabNote.Controls.Add(noteHeader);

            // Fills in the character count for the text already loaded in richNote.
            UpdateNoteState();
        }

        /// <summary>
        /// Lays out the controls from the right edge leftward, each PlaceRtl call returning the
        /// next right edge. For an 800-wide panel: label26 (40 wide) spans 752–792, txtfind spans
        /// 574–744 and btnfind spans 488–566. The 28-pixel gap after btnfind then puts label28's
        /// right edge at 460.
        /// </summary>
        private void LayoutNoteTools()
        {
            int mid = panel16.ClientSize.Height / 2;
            int right = panel16.ClientSize.Width - 8;
            const int gapAfter = 8;
            right = PlaceRtl(label26, right, mid, label26.PreferredWidth, gapAfter);
            right = PlaceRtl(txtfind, right, mid, 170, gapAfter);
            right = PlaceRtl(btnfind, right, mid, 78, 28);
            right = PlaceRtl(label28, right, mid, label28.PreferredWidth, gapAfter);
            right = PlaceRtl(comboBox1, right, mid, 84, 28);
            right = PlaceRtl(label29, right, mid, label29.PreferredWidth, gapAfter);
            PlaceRtl(comsize, right, mid, 66, gapAfter);
        }

        /// <summary>
        /// Buttons get a fixed height of 28, and other controls use their preferred height, centred
        /// on mid. For example, mid 20 and height 23 give a top of 9. AutoSize is turned off so the
        /// given width holds.
        /// </summary>
        private static int PlaceRtl(Control c, int right, int mid, int width, int gapAfter)
        {
            int height = c is Button ? 28 : c.PreferredSize.Height;
            c.AutoSize = false;
            c.SetBounds(right - width, mid - height / 2, width, height);
            return right - width - gapAfter;
        }

        /// <summary>
        /// Centres a 40-high row in the footer area above GapBottom: a height of 62 plus the gap
        /// gives a top of 11. Save sits 16 pixels from the right edge and Cancel sits SectionGap to
        /// its left. The info label takes the space from x = 16 up to Cancel, never narrower than
        /// 20.
        /// </summary>
        private void LayoutNoteFooter()
        {
            int top = (noteFooter.Height - noteFooter.GapBottom - 40) / 2;
            int right = noteFooter.Width - 16;
            btnSaveNote.SetBounds(right - 156, top, 156, 40);
            btnCancelNote.SetBounds(btnSaveNote.Left - SectionGap - 120, top, 120, 40);
            lblNoteInfo.SetBounds(16, top, Math.Max(20, btnCancelNote.Left - 16 - 16), 40);
        }

        /// <summary>
        /// Returns early while lblNoteInfo is still unbuilt, since richNote's TextChanged can fire
        /// during setup. The unsaved chip is only ever raised here. Clearing it is left to
        /// MarkNoteSaved and btnCancelNote_Click.
        /// </summary>
        private void UpdateNoteState()
        {
            if (lblNoteInfo == null)
            {
                return;
            }
            // The count is richNote.TextLength converted to Persian digits, so 125 characters show
            // as ۱۲۵.
            lblNoteInfo.Text = "تعداد نویسه\u200Cها: " + ToPersianDigits(richNote.TextLength.ToString());
            if (richNote.Modified)
            {
                noteHeader.SetChip("تغییرات ذخیره نشده", PageUi.AmberSoft, PageUi.Amber);
            }
        }

        /// <summary>
        /// Resetting Modified lets the next edit raise the unsaved chip again. The chip shows the
        /// save time as HH:mm in Persian digits.
        /// </summary>
        private void MarkNoteSaved()
        {
            richNote.Modified = false;
            noteHeader.SetChip("ذخیره شد " + ToPersianDigits(DateTime.Now.ToString("HH:mm")), PageUi.GreenSoft, PageUi.Green);
        }

        /// <summary>
        /// Discards edits by reloading the user's note file, or by emptying the editor when no file
        /// exists.
        /// </summary>
        private void btnCancelNote_Click(object sender, EventArgs e)
        {
            string path = NoteFilePath();
            if (File.Exists(path))
            {
                // The note file holds plain text, as btnSaveNote_Click writes it.
                richNote.Text = File.ReadAllText(path);
            }
            else
            {
                richNote.Clear();
            }
            // Modified is cleared and the chip reset before UpdateNoteState runs, so the recount
            // does not raise the unsaved chip again.
            richNote.Modified = false;
            noteHeader.SetChip(null, PageUi.BlueSoft, PageUi.Blue);
            UpdateNoteState();
        }

        /// <summary>
        /// Applies the chosen size to the current selection and keeps its family and style; for
        /// example, "14" gives 14 points. Text that does not parse under the current culture, and
        /// zero or negative sizes, are ignored.
        /// </summary>
        private void comsizeApply_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!float.TryParse(comsize.Text, out float size) || size <= 0)
            {
                return;
            }
            // SelectionFont is null when the selection spans several fonts, so the control's base
            // font is used in that case.
            Font current = richNote.SelectionFont ?? richNote.Font;
            richNote.SelectionFont = new Font(current.FontFamily, size, current.Style);
        }

        // =====================================================================
        // Phone book — search card + the customer grid, zebra rows.
        // =====================================================================

        private void SkinPhoneBookTab(string family)
        {
            // Rebuilds the phone book page as a header card, a search card and a grid card.
            tabTelBook.UseVisualStyleBackColor = false;
            tabTelBook.BackColor = PageUi.Surface;
            tabTelBook.Padding = new Padding(14, 12, 14, 4);

            telHeader = new SoftCard();
            telHeader.Dock = DockStyle.Top;
            telHeader.Height = 84;
            telHeader.RightToLeft = RightToLeft.Yes;
            telHeader.Font = new Font(family, 10f, FontStyle.Regular, GraphicsUnit.Point, 178);
            telHeader.Glyph = "\uE779";
            telHeader.Title = tabTelBook.Text;
            telHeader.Subtitle = "جستجوی سریع شماره تلفن، همراه و آدرس اشخاص، ادارات و دفاتر";
            // Keeps the header title in step with later renames of the tab.
            tabTelBook.TextChanged += (o, e) => telHeader.Title = tabTelBook.Text;

            telSearch = new SoftCard();
            telSearch.Dock = DockStyle.Top;
            telSearch.Height = 64 + telSearch.GapBottom;
            telSearch.RightToLeft = RightToLeft.Yes;

            lblTelSearchIcon = new Label();
            lblTelSearchIcon.AutoSize = false;
            lblTelSearchIcon.BackColor = TelFieldBack;
            lblTelSearchIcon.ForeColor = PageUi.Muted;
            lblTelSearchIcon.TextAlign = ContentAlignment.MiddleCenter;
            // Without the icon font, the search icon label stays blank rather than showing a wrong
            // character.
            if (PageUi.HasIconFont)
            {
                lblTelSearchIcon.Font = new Font("Segoe MDL2 Assets", 16f, FontStyle.Regular, GraphicsUnit.Pixel);
                lblTelSearchIcon.Text = "\uE721";
            }
            txtCustomerSearch.BorderStyle = BorderStyle.None;
            txtCustomerSearch.Font = new Font(family, 12f, FontStyle.Regular, GraphicsUnit.Point, 178);
            txtCustomerSearch.BackColor = TelFieldBack;
            // Both focus colours equal the field background, so focus does not change the box's
            // colour. The focus cue is the blue ring drawn by PaintTelSearchField.
            txtCustomerSearch.Back_Color_On_Lost_Focuse = TelFieldBack;
            txtCustomerSearch.Back_Color_On_Focuse = TelFieldBack;
            // Undocked so that LayoutTelSearch can place the text box inside the painted field.
            txtCustomerSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            txtCustomerSearch.Dock = DockStyle.None;

            btnTelSearchList = new PillButton();
            btnTelSearchList.Text = "جستجو در لیست ادارات";
            btnTelSearchList.Glyph = "\uE716";
            btnTelSearchList.Font = new Font(family, 9.5f, FontStyle.Bold, GraphicsUnit.Point, 178);
            btnTelSearchList.RightToLeft = RightToLeft.Yes;
            // The list mode starts selected. Each button's click updates the pill highlight first,
            // then calls the existing search handler.
            btnTelSearchList.Selected = true;
            btnTelSearchList.Click += (o, e) =>
            {
                SelectTelSearchMode(btnTelSearchList);
                lblSearch_Click(o, e);
            };

            btnTelSearchBox = new PillButton();
            btnTelSearchBox.Text = "جستجو در دفاتر";
            btnTelSearchBox.Glyph = "\uE8F1";
            btnTelSearchBox.Font = btnTelSearchList.Font;
            btnTelSearchBox.RightToLeft = RightToLeft.Yes;
            btnTelSearchBox.Click += (o, e) =>
            {
                SelectTelSearchMode(btnTelSearchBox);
                lblSearchInBox_Click(o, e);
            };

            telSearch.Controls.Add(lblTelSearchIcon);
            telSearch.Controls.Add(txtCustomerSearch);
            telSearch.Controls.Add(btnTelSearchList);
            telSearch.Controls.Add(btnTelSearchBox);
            telSearch.Resize += (o, e) => LayoutTelSearch();
            telSearch.Paint += PaintTelSearchField;
            // Repaints on Enter and Leave so the ring switches between the focus colour and the
            // normal border colour.
            txtCustomerSearch.Enter += (o, e) => telSearch.Invalidate();
            txtCustomerSearch.Leave += (o, e) => telSearch.Invalidate();
            LayoutTelSearch();

            telGrid = new SoftCard();
            telGrid.Dock = DockStyle.Fill;
            telGrid.Padding = new Padding(6, 6, 6, 6 + telGrid.GapBottom);
            telGrid.RightToLeft = RightToLeft.Yes;
            grdCustomerTel.Dock = DockStyle.Fill;
            telGrid.Controls.Add(grdCustomerTel);
            SkinTelGrid(family);

            panel13.Visible = false;
            panel12.Visible = false;
            // Added in reverse visual order, as on the note page, so the header docks on top and
            // the grid fills the rest.
            tabTelBook.Controls.Clear();
            tabTelBook.Controls.Add(telGrid);
            tabTelBook.Controls.Add(telSearch);
            tabTelBook.Controls.Add(telHeader);
        }

        /// <summary>
        /// Exactly one pill ends up Selected, matched by reference. Passing any other object clears
        /// both.
        /// </summary>
        private void SelectTelSearchMode(PillButton active)
        {
            btnTelSearchList.Selected = ReferenceEquals(active, btnTelSearchList);
            btnTelSearchBox.Selected = ReferenceEquals(active, btnTelSearchBox);
        }

        /// <summary>
        /// Uses the height above GapBottom: with Height = 64 + GapBottom, the buttons sit at y 13
        /// and the 44-high field at y 10. For a width of 900, the "box" pill spans 16–156 and the
        /// "list" pill spans 164–368. The field then spans 384–882, the icon sits at x 844 and the
        /// text box is 446 wide.
        /// </summary>
        private void LayoutTelSearch()
        {
            int top = telSearch.Height - telSearch.GapBottom;
            const int midY = 44;
            btnTelSearchBox.SetBounds(16, (top - 38) / 2, 140, 38);
            btnTelSearchList.SetBounds(btnTelSearchBox.Right + 8, (top - 38) / 2, 204, 38);

            // Field carries a trailing magnifier, search glyph pinned at its right edge.
            int fieldLeft = btnTelSearchList.Right + 16;
            int fieldRight = telSearch.Width - 18;
            // The 80-pixel minimum keeps the field usable when the card is narrow, even if it then
            // overlaps the buttons.
            telFieldRect = new Rectangle(fieldLeft, (top - midY) / 2, Math.Max(80, fieldRight - fieldLeft), midY);
            lblTelSearchIcon.SetBounds(telFieldRect.Right - 38, telFieldRect.Y + 7, 30, 30);
            txtCustomerSearch.Width = Math.Max(40, lblTelSearchIcon.Left - telFieldRect.X - 14);
            txtCustomerSearch.Location = new Point(telFieldRect.X + 12, telFieldRect.Y + (telFieldRect.Height - txtCustomerSearch.Height) / 2);
            // The field outline is painted rather than being a control, so a new rectangle needs a
            // repaint.
            telSearch.Invalidate();
        }

        private void PaintTelSearchField(object sender, PaintEventArgs e)
        {
            // telFieldRect stays empty until LayoutTelSearch has run, and painting is skipped
            // until then.
            if (telFieldRect.IsEmpty)
            {
                return;
            }
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (GraphicsPath path = PageUi.Round(telFieldRect, 10))
            using (var fill = new SolidBrush(TelFieldBack))
            using (var ring = new Pen(txtCustomerSearch.Focused ? PageUi.Blue : LoginPaint.FieldBorder))
            {
                e.Graphics.FillPath(fill, path);
                e.Graphics.DrawPath(ring, path);
            }
        }

        private void SkinTelGrid(string family)
        {
            grdCustomerTel.ShowGroupPanel = false;
            // These fonts are created once and reused by every formatting event, instead of
            // allocating a font per cell.
            telCellFont = new Font(family, 10f, FontStyle.Regular, GraphicsUnit.Point, 178);
            telHeaderFont = new Font(family, 10f, FontStyle.Bold, GraphicsUnit.Point, 178);
            grdCustomerTel.ShowRowHeaderColumn = false;

            // Widths and minimum widths are set before fill mode is switched on. Names missing
            // from the grid are skipped by SetTelColumn.
            SetTelColumn("clmCustomerName", 200, 120);
            SetTelColumn("clmMob", 130, BotCardHeight);
            SetTelColumn("clmCustomerTel", 140, BotCardHeight);
            SetTelColumn("clmCustomerAddress", 300, 140);
            SetTelColumn("clmCustomerEmail", 200, BotCardHeight);
            SetTelColumn("clmCustomerWebSiteAddress", 160, 100);

            grdCustomerTel.EnableAlternatingRowColor = true;
            grdCustomerTel.MasterTemplate.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;
            grdCustomerTel.TableElement.RowHeight = 36;
            grdCustomerTel.TableElement.TableHeaderHeight = 40;
            grdCustomerTel.Font = new Font(family, 10f, FontStyle.Regular, GraphicsUnit.Point, 178);
            grdCustomerTel.ViewCellFormatting += grdCustomerTel_ViewCellFormatting;
            // The count chip is refreshed after each data bind.
            grdCustomerTel.DataBindingComplete += (o, e) => UpdateTelCount();
            // The empty-result label is recentred whenever the grid's size, or the label's text or
            // visibility, changes.
            grdCustomerTel.SizeChanged += (o, e) => CenterTelEmptyLabel();

            lblSearchResult.Font = new Font(family, 13f, FontStyle.Bold, GraphicsUnit.Point, 178);
            lblSearchResult.ForeColor = PageUi.Muted;
            lblSearchResult.AutoSize = true;
            lblSearchResult.TextChanged += (o, e) => CenterTelEmptyLabel();
            lblSearchResult.VisibleChanged += (o, e) => CenterTelEmptyLabel();
        }

        /// <summary>
        /// A column name that the grid lacks yields null and is ignored.
        /// </summary>
        private void SetTelColumn(string name, int width, int minWidth)
        {
            GridViewDataColumn column = grdCustomerTel.Columns[name];
            if (column == null)
            {
                return;
            }
            column.Width = width;
            column.MinWidth = minWidth;
        }

        /// <summary>
        /// Centres the label horizontally, a third of the way down the grid and at least 60 down;
        /// for a 600×300 grid and a 200-wide label, that gives (200, 100). Clamping x at 0 keeps a
        /// label wider than the grid from moving to a negative position.
        /// </summary>
        private void CenterTelEmptyLabel()
        {
            lblSearchResult.Location = new Point(
                Math.Max(0, (grdCustomerTel.Width - lblSearchResult.Width) / 2),
                Math.Max(60, grdCustomerTel.Height / 3));
        }

        /// <summary>
        /// Counts ChildRows and shows the number with Persian digits and the word for "items".
        /// </summary>
        private void UpdateTelCount()
        {
            int rows = grdCustomerTel.ChildRows.Count;
            telHeader.SetChip(ToPersianDigits(rows.ToString()) + " مورد", PageUi.BlueSoft, PageUi.Blue);
        }

        /// <summary>
        /// The grid reuses cell elements while scrolling, so every visual property is reassigned on
        /// each formatting call, in both the header branch and the data branch.
        /// </summary>
        private void grdCustomerTel_ViewCellFormatting(object sender, CellFormattingEventArgs e)
        {
            GridCellElement element = e.CellElement;
            if (element is GridHeaderCellElement)
            {
                element.DrawFill = true;
                element.NumberOfColors = 1;
                element.GradientStyle = GradientStyles.Solid;
                element.BackColor = PageUi.Navy;
                element.ForeColor = Color.White;
                element.Font = telHeaderFont;
                element.TextAlignment = ContentAlignment.MiddleCenter;
                element.BorderColor = PageUi.NavyHot;
            }
            else if (element is GridDataCellElement && e.Row is GridViewDataRowInfo)
            {
                // The selected or current row is tinted blue. Other rows alternate by index: even
                // rows are white and odd rows light grey, so row 3 gets grey.
                bool selected = e.Row.IsSelected || e.Row.IsCurrent;
                int index = e.Row.Index;
                element.DrawFill = true;
                element.NumberOfColors = 1;
                element.GradientStyle = GradientStyles.Solid;
                element.BackColor = selected
                    ? PageUi.BlueSoft
                    : (index % 2 == 0 ? Color.White : Color.FromArgb(248, 250, 252));
                element.ForeColor = PageUi.Ink;
                element.BorderBoxStyle = BorderBoxStyle.FourBorders;
                element.BorderTopColor = element.BorderBottomColor = PageUi.Line;
                element.BorderRightColor = element.BorderLeftColor = PageUi.Line;
                element.Font = telCellFont;
                element.TextAlignment = ContentAlignment.MiddleCenter;
                // Row borders are switched off so only the cell borders draw the grid lines. The
                // null check covers cells that have no row element.
                if (element.RowElement != null)
                {
                    element.RowElement.DrawBorder = false;
                }
            }
        }

    }
}
