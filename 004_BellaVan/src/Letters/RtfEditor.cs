/*
 * Edits a letter as a sheet of paper on screen: a body RichTextBox sits between header and footer
 * RichTextBoxes on a page panel, and all three are sized from a LetterPaper in millimetres and
 * scaled by the body's zoom. Three collapsible toolbar rows, a find bar, a top ruler for indents
 * and side margins, and a side ruler for vertical margins all act on whichever box holds the
 * caret, reached through Cur. PlacePage does the layout. Margin drags and the page-setup dialog
 * apply their values through SetEdge, which clamps the value, lays out the page again and raises
 * PaperChanged. Body edits raise Changed, zone and paper edits raise PaperChanged, and the syncing
 * flag silences both while text or controls are being set from code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BellaVan.Letters
{
    /// <summary>A page is a page: the paper you see is the paper that prints.
    /// Below it the formatting bar — font combo with editable size, bold, italic, underline,
    /// highlighter, colour, bullets, indents, alignment, line spacing.
    /// Ctrl+F / Ctrl+H search and replace. Tables and images.</summary>
    internal sealed class RtfEditor : Panel
    {
        /// <summary>
        /// The body box. The Rtf property reads and writes it, and its ZoomFactor is the zoom that
        /// every millimetre-to-pixel conversion in Px and K uses.
        /// </summary>
        public readonly RichTextBox Box;
        private readonly RichTextBox headerBox;
        private readonly RichTextBox footerBox;
        /// <summary>The box the formatting controls work on — follows the caret wherever you click.</summary>
        private RichTextBox active;
        /// <summary>
        /// Raised for edits to the body text; RaiseChanged sends edits made while a header or
        /// footer is current to PaperChanged instead.
        /// </summary>
        public event EventHandler Changed;
        public event EventHandler PaperChanged;

        /// <summary>
        /// Falls back to the body when active is null. Active is set in the constructor and is only
        /// ever reassigned to one of the three boxes, so the toolbar delegates always get a box.
        /// </summary>
        public RichTextBox Cur
        {
            get { return active ?? Box; }
        }

        private readonly ComboBox cmbFont, cmbSize, cmbSpacing, cmbZoom;
        private readonly CheckBox chkBold, chkItalic, chkUnderline, chkBullet, chkFirstPage, chkPrintImage;
        private readonly RadioButton rdRight, rdCenter, rdLeft;
        private readonly ScrollSurface scroller;
        private readonly Panel page;
        private readonly Panel findBar;
        private readonly PageRuler ruler;
        private readonly SideRuler sideRuler;
        private readonly CollapseBar toolBar;
        private readonly ToolTip tips = new ToolTip();
        /// <summary>
        /// Polls the page's position every 120 ms. Nothing else here repaints the rulers when the
        /// desk scrolls, so the tick compares the page with lastPageTop and lastPageLeft and
        /// repaints both rulers only after the page has moved.
        /// </summary>
        private readonly Timer scrollWatch = new Timer { Interval = 120 };
        /// <summary>
        /// Starting at int.MinValue makes the first tick count as a move, so the rulers are painted
        /// once.
        /// </summary>
        private int lastPageTop = int.MinValue, lastPageLeft = int.MinValue;
        private readonly TextBox txtFind, txtReplace;
        private readonly Label lblStatus;
        /// <summary>
        /// Width of the printable text in 96-dpi pixels at zoom 1. PlacePage recomputes it from the
        /// paper, and InsertTable and InsertImage size their content from it.
        /// </summary>
        private int textWidthPx = 640;
        /// <summary>
        /// Set while text or controls are filled from code. The event handlers check it, so loading
        /// a document or refreshing the toolbar is not reported as a user edit and does not loop
        /// back into formatting.
        /// </summary>
        private bool syncing;
        /// <summary>
        /// Re-entry guard for PlacePage, because resizing the boxes inside it can raise events that
        /// would call it again.
        /// </summary>
        private bool placing;
        /// <summary>
        /// Whether the body's content was taller than its box at the last layout. The body's
        /// TextChanged handler calls PlacePage again only when this state flips, so the scrollbar
        /// widening happens once per change of state.
        /// </summary>
        private bool bodyOverflow;
        /// <summary>
        /// The open external Word session, if any; StopWord disposes it before a new one starts and
        /// when the editor is disposed.
        /// </summary>
        private IDisposable wordSession;
        private FlowLayoutPanel pageRow;

        public bool ToolbarOpen { get { return toolBar.Open; } set { toolBar.Open = value; } }
        /// <summary>
        /// Last colours chosen in the palette. A plain click on a colour tool applies the matching
        /// one, and the stripe under each tool shows it.
        /// </summary>
        private Color lastColor = Color.FromArgb(0xB9, 0x1C, 0x1C);
        private Color lastHighlight = Color.Yellow;

        /// <summary>The whole design of the paper — margins, letterhead, footer, background.</summary>
        private LetterPaper paper = LetterPaper.Plain();
        private bool paperEditable = true;

        /// <summary>Edits the header/footer zones and margins as well; off for read-only viewers.</summary>
        public bool PaperEditable
        {
            get { return paperEditable; }
            // Read-only zones and a disabled page row lock the paper. SetEdge, FocusZone, the
            // rulers' margin handles and RaisePaperChanged also check the backing field.
            // Invalidate(true) repaints the child controls so the rulers show or drop their margin
            // guides.
            set
            {
                paperEditable = value;
                headerBox.ReadOnly = footerBox.ReadOnly = !value;
                if (pageRow != null) pageRow.Enabled = value;
                Invalidate(true);
            }
        }

        public LetterPaper Paper
        {
            // Copies the current zone text into the paper before returning it, so callers see what
            // is typed in the header and footer now, not what SetPaper loaded.
            get { paper.HeaderRtf = HeaderRtf; paper.FooterRtf = FooterRtf; return paper; }
        }
        public string HeaderRtf
        {
            // An empty zone gives an empty string rather than an RTF document with no text in it.
            get { return headerBox.TextLength == 0 ? "" : headerBox.Rtf; }
        }
        public string FooterRtf
        {
            get { return footerBox.TextLength == 0 ? "" : footerBox.Rtf; }
        }

        public RtfEditor()
        {
            BackColor = Color.White;
            Dock = DockStyle.Fill;

            FlowLayoutPanel row1 = Row();
            // Undo and redo check CanUndo and CanRedo first, so the buttons do nothing when the
            // history is empty.
            row1.Controls.Add(Tool(0xE7A7, "برگشت (Ctrl+Z)", delegate { if (Cur.CanUndo) Cur.Undo(); }));
            row1.Controls.Add(Tool(0xE7A6, "تکرار (Ctrl+Y)", delegate { if (Cur.CanRedo) Cur.Redo(); }));
            row1.Controls.Add(Separator());
            row1.Controls.Add(Tool(0xE8C6, "برش (Ctrl+X)", delegate { Cur.Cut(); }));
            row1.Controls.Add(Tool(0xE8C8, "کپی (Ctrl+C)", delegate { Cur.Copy(); }));
            row1.Controls.Add(Tool(0xE77F, "چسباندن (Ctrl+V)", delegate { Cur.Paste(); }));
            row1.Controls.Add(Separator());

            cmbFont = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDown, Width = 160, RightToLeft = RightToLeft.No,
                Font = CheckFormKit.Regular(9F), Margin = new Padding(4, 3, 0, 0)
            };
            cmbFont.Items.AddRange(LetterKit.FontNames().Cast<object>().ToArray());
            // Deferred with BeginInvoke so the combo has finished taking the picked item as its
            // text before ApplyFont reads it. Enter applies a typed name at once and suppresses
            // the key, so it neither beeps nor reaches the combo.
            cmbFont.SelectionChangeCommitted += delegate { BeginInvoke((Action)ApplyFont); };
            cmbFont.KeyDown += delegate(object s, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) { e.Handled = e.SuppressKeyPress = true; ApplyFont(); } };
            tips.SetToolTip(cmbFont, "قلم");
            row1.Controls.Add(cmbFont);

            cmbSize = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDown, Width = 56, RightToLeft = RightToLeft.No,
                Font = CheckFormKit.Regular(9F), Margin = new Padding(4, 3, 0, 0)
            };
            // These sizes are only suggestions. ApplySize accepts any typed value from 5 to 96
            // points, and Grow steps through its own list that goes up to 72.
            foreach (int size in new[] { 8, 9, 10, 11, 12, 13, 14, 16, 18, 20, 24, 28, 36, 48 })
                cmbSize.Items.Add(size.ToString(CultureInfo.InvariantCulture));
            cmbSize.SelectionChangeCommitted += delegate { BeginInvoke((Action)ApplySize); };
            cmbSize.KeyDown += delegate(object s, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) { e.Handled = e.SuppressKeyPress = true; ApplySize(); } };
            tips.SetToolTip(cmbSize, "اندازه قلم");
            row1.Controls.Add(cmbSize);

            row1.Controls.Add(Tool(0xE8E8, "بزرگ\u200Cتر (Ctrl+])", delegate { Grow(1); }));
            row1.Controls.Add(Tool(0xE8E7, "کوچک\u200Cتر (Ctrl+[)", delegate { Grow(-1); }));
            row1.Controls.Add(Separator());

            chkBold = Toggle(0xE8DD, "پررنگ (Ctrl+B)");
            // Click fires after the CheckBox has flipped Checked, so the new state is passed on.
            // SyncToolbar sets Checked from code, which does not raise Click.
            chkBold.Click += delegate { ToggleStyle(FontStyle.Bold, chkBold.Checked); };
            chkItalic = Toggle(0xE8DB, "کج (Ctrl+I)");
            chkItalic.Click += delegate { ToggleStyle(FontStyle.Italic, chkItalic.Checked); };
            chkUnderline = Toggle(0xE8DC, "زیرخط (Ctrl+U)");
            chkUnderline.Click += delegate { ToggleStyle(FontStyle.Underline, chkUnderline.Checked); };
            row1.Controls.Add(chkBold);
            row1.Controls.Add(chkItalic);
            row1.Controls.Add(chkUnderline);
            row1.Controls.Add(Separator());

            row1.Controls.Add(ColorTool(0xE8D3, "رنگ قلم", false));
            row1.Controls.Add(ColorTool(0xE7E6, "رنگ زمینه متن (ماژیک)", true));
            row1.Controls.Add(Tool(0xE894, "پاک کردن قالب\u200Cبندی (فقط قلم و اندازه)", ClearFormatting));

            FlowLayoutPanel row2 = Row();
            rdRight = Align(0xE8E2, "راست\u200Cچین (Ctrl+R)", HorizontalAlignment.Right);
            rdCenter = Align(0xE8E3, "وسط\u200Cچین (Ctrl+E)", HorizontalAlignment.Center);
            rdLeft = Align(0xE8E4, "چپ\u200Cچین (Ctrl+L)، مثلاً برای امضا", HorizontalAlignment.Left);
            row2.Controls.Add(rdRight);
            row2.Controls.Add(rdCenter);
            row2.Controls.Add(rdLeft);

            chkBullet = Toggle(0xE8FD, "فهرست نقطه\u200Cدار");
            // BulletIndent is set together with the bullet, so each bulleted paragraph gets the
            // same 14-pixel gap.
            chkBullet.Click += delegate { Cur.SelectionBullet = chkBullet.Checked; Cur.BulletIndent = 14; Done(); };
            row2.Controls.Add(chkBullet);

            // Each press moves the indent by 28 pixels; Indent never lets it go below zero.
            row2.Controls.Add(Tool(0xE291, "تورفتگی بیشتر", delegate { Indent(28); }));
            row2.Controls.Add(Tool(0xE290, "تورفتگی کمتر", delegate { Indent(-28); }));

            cmbSpacing = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList, Width = 96, RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(8.75F), Margin = new Padding(6, 3, 0, 0)
            };
            cmbSpacing.Items.AddRange(new object[] { "فاصله خط ۱", "فاصله خط ۱٫۱۵", "فاصله خط ۱٫۵", "فاصله خط ۲" });
            // The selected index picks the factor from an array in the same order as the items;
            // Math.Max turns the -1 of no selection into the first entry.
            cmbSpacing.SelectionChangeCommitted += delegate
            { RtfFormat.LineSpacing(Cur, new[] { 1F, 1.15F, 1.5F, 2F }[Math.Max(0, cmbSpacing.SelectedIndex)]); Done(); };
            row2.Controls.Add(cmbSpacing);
            row2.Controls.Add(Separator());

            row2.Controls.Add(TextTool(0xE80A, "جدول", "درج جدول", InsertTable));
            row2.Controls.Add(TextTool(0xEB9F, "تصویر", "درج تصویر (امضا، مهر، لوگو)", InsertPicture));
            row2.Controls.Add(TextTool(0xE721, "جستجو", "جستجو و جایگزینی (Ctrl+F / Ctrl+H)", delegate { ShowFind(false); }));
            row2.Controls.Add(Separator());

            row2.Controls.Add(TextTool(0xE8E5, "از Word", "باز کردن فایل Word (docx، doc، rtf) به جای این متن", ImportWord));
            row2.Controls.Add(TextTool(0xE74E, "ذخیره به Word", "ذخیره همین متن به فایل Word", ExportWord));
            row2.Controls.Add(TextTool(0xE70F, "ویرایش در Word", "متن در خود Word باز می\u200Cشود؛ هر بار آن\u200Cجا ذخیره کنید همین\u200Cجا می\u200Cآید", EditInWord));

            cmbZoom = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList, Width = 70, RightToLeft = RightToLeft.No,
                Font = CheckFormKit.Regular(8.75F), Margin = new Padding(10, 3, 0, 0)
            };
            cmbZoom.Items.AddRange(new object[] { "75%", "100%", "125%", "150%", "200%" });
            // Index 1 is 100%, which matches the boxes' starting ZoomFactor. It is set before the
            // handler is attached, so no layout runs here.
            cmbZoom.SelectedIndex = 1;
            cmbZoom.SelectedIndexChanged += delegate { ApplyZoom(); };
            tips.SetToolTip(cmbZoom, "بزرگ\u200Cنمایی");
            row2.Controls.Add(cmbZoom);

            // Row 3 — the paper itself: header, footer, numbering, and its first-page rule.
            FlowLayoutPanel row3 = Row();
            row3.Controls.Add(TextTool(0xE7C3, "تنظیم صفحه", "اندازه دقیق حاشیه\u200Cها و فاصله سرصفحه و پاصفحه از لبه کاغذ؛ با کشیدن خط\u200Cکش\u200Cها هم عوض می\u200Cشود", ShowPageSetup));
            row3.Controls.Add(Separator());
            row3.Controls.Add(TextTool(0xE8A5, "سرصفحه", "نوشتن در سرصفحه (روی بالای برگه هم کلیک کنید)", delegate { FocusZone(headerBox); }));
            row3.Controls.Add(TextTool(0xE8A5, "پاصفحه", "نوشتن در پاصفحه (روی پایین برگه هم کلیک کنید)", delegate { FocusZone(footerBox); }));
            row3.Controls.Add(TextTool(0xE8EF, "شماره صفحه", "درج شماره صفحه (در سرصفحه یا پاصفحه؛ از پاصفحه شروع می\u200Cشود)", delegate { InsertPageToken("شماره صفحه"); }));
            row3.Controls.Add(TextTool(0xE8EF, "تعداد صفحات", "درج تعداد کل صفحه\u200Cهای نامه", delegate { InsertPageToken("تعداد صفحات"); }));
            row3.Controls.Add(TextTool(0xE74D, "پاک کردن", "پاک کردن همه نوشته سرصفحه یا پاصفحه\u200Cای که در آن هستید", ClearZone));
            chkFirstPage = new CheckBox
            {
                Text = "در صفحه اول هم باشد", AutoSize = true, Checked = true, RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(8.75F), ForeColor = CheckFormKit.Ink, Margin = new Padding(10, 8, 0, 0),
                BackColor = CheckFormKit.HeaderBack
            };
            // Both paper check boxes write straight into paper and report the change. SetPaper
            // holds syncing while it sets Checked, so loading a paper is not reported as an edit.
            chkFirstPage.CheckedChanged += delegate
            {
                if (syncing) return;
                paper.HeaderFirstPage = chkFirstPage.Checked;
                RaisePaperChanged();
            };
            tips.SetToolTip(chkFirstPage, "خاموش: صفحه اول بدون سرصفحه و پاصفحه چاپ می\u200Cشود (وقتی سربرگ چاپی دارد)");
            row3.Controls.Add(chkFirstPage);
            // Hidden until SetPaper finds a background image, because the option only matters when
            // there is one.
            chkPrintImage = new CheckBox
            {
                Text = "تصویر زمینه هم چاپ شود", AutoSize = true, Visible = false, RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(8.75F), ForeColor = CheckFormKit.Ink, Margin = new Padding(10, 8, 0, 0),
                BackColor = CheckFormKit.HeaderBack
            };
            chkPrintImage.CheckedChanged += delegate
            {
                if (syncing) return;
                paper.PrintBackground = chkPrintImage.Checked;
                RaisePaperChanged();
            };
            tips.SetToolTip(chkPrintImage, "روشن: تصویر سربرگ یا فرم همراه نوشته\u200Cها چاپ می\u200Cشود (کاغذ سفید). خاموش: فقط نوشته\u200Cها چاپ می\u200Cشوند، برای کاغذ سربرگ\u200Cدار یا فرم چاپی؛ تصویر در پیش\u200Cنمایش همیشه دیده می\u200Cشود");
            row3.Controls.Add(chkPrintImage);
            row3.Controls.Add(Separator());
            row3.Controls.Add(TextTool(0xE790, "واترمارک", "نوشته کم\u200Cرنگ و مایل روی همه صفحه\u200Cها (مثل «پیش\u200Cنویس» یا «محرمانه»)؛ در پیش\u200Cنمایش و چاپ دیده می\u200Cشود", EditWatermark));
            pageRow = row3;

            // Find/replace bar — hidden until Ctrl+F.
            findBar = new Panel { Dock = DockStyle.Top, Height = 44, BackColor = Color.FromArgb(0xFF, 0xFB, 0xEB), Visible = false };
            FlowLayoutPanel fl = Row();
            fl.AutoSize = false;
            fl.WrapContents = false;
            fl.Dock = DockStyle.Fill;
            fl.BackColor = Color.Transparent;
            txtFind = new TextBox { Width = 170, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9F), Margin = new Padding(4, 6, 0, 0) };
            txtReplace = new TextBox { Width = 170, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9F), Margin = new Padding(4, 6, 0, 0) };
            // Enter searches forward and Escape closes the bar; both suppress the key so it
            // neither beeps nor reaches the text box.
            txtFind.KeyDown += delegate(object s, KeyEventArgs e)
            { if (e.KeyCode == Keys.Enter) { e.Handled = e.SuppressKeyPress = true; FindNext(); } if (e.KeyCode == Keys.Escape) { e.Handled = e.SuppressKeyPress = true; HideFind(); } };
            fl.Controls.Add(Caption("جستجو"));
            fl.Controls.Add(txtFind);
            fl.Controls.Add(Caption("جایگزین با"));
            fl.Controls.Add(txtReplace);
            fl.Controls.Add(TextTool(0xE721, "بعدی", "پیدا کردن بعدی (Enter)", delegate { FindNext(); }));
            fl.Controls.Add(TextTool(0xE8AC, "جایگزین", "جایگزین کردن همین مورد", ReplaceOne));
            fl.Controls.Add(TextTool(0xE8AC, "جایگزینی همه", "جایگزین کردن همه موارد", ReplaceAll));
            fl.Controls.Add(Tool(0xE711, "بستن (Esc)", delegate { HideFind(); }));
            findBar.Controls.Add(fl);

            // Transparent boxes, so the body does not paint over the header/footer zones drawn on the page.
            Box = new SeeThroughRichBox
            {
                Name = "rtbBody", BorderStyle = BorderStyle.None, RightToLeft = RightToLeft.Yes, DetectUrls = false,
                AcceptsTab = true, ScrollBars = RichTextBoxScrollBars.Vertical, Font = new Font("Tahoma", 11F),
                HideSelection = false, EnableAutoDragDrop = true
            };
            headerBox = ZoneBox("rtbHeader");
            footerBox = ZoneBox("rtbFooter");
            active = Box;

            // Each box gets the same wiring. The local copy mine holds the box of this iteration
            // for the delegates to use.
            foreach (RichTextBox box in new[] { Box, headerBox, footerBox })
            {
                RichTextBox mine = box;
                // Entering a box makes it the target of every formatting tool, then refreshes the
                // toolbar and the zone highlight drawn on the page.
                mine.Enter += delegate { active = mine; SyncToolbar(); UpdateZoneState(); };
                mine.SelectionChanged += delegate
                {
                    // Selection events from a box that is not current are ignored, so the toolbar
                    // keeps describing the box being worked in.
                    if (!ReferenceEquals(mine, active)) return;
                    SyncToolbar();
                    if (ruler != null) ruler.Invalidate();
                };
                mine.TextChanged += delegate
                {
                    // Body edits update the word count, lay out the page again only if the
                    // overflow state changed, and raise Changed. Zone edits always lay out again,
                    // because a zone's height decides where the body starts, and they raise
                    // PaperChanged unless the text was set from code.
                    if (ReferenceEquals(mine, Box)) { UpdateStatus(); if (Box.IsHandleCreated && (Box.TextLength > 0 && RtfFormat.ContentHeight(Box) > Box.ClientSize.Height) != bodyOverflow) PlacePage(); RaiseChanged(); }
                    else if (!syncing) { PlacePage(); RaisePaperChanged(); }
                };
                // The mouse wheel belongs to the page scroller, not to whatever zone it hovers —
                // a zone that can't overflow would otherwise swallow it.
                mine.KeyDown += BoxKeyDown;
                mine.MouseWheel += ZoneWheel;
            }

            // The page: a sheet centred on a grey "desk". The zones sit over the paper,
            // raised until the body block between them is exactly the printable area.
            page = new Panel { BackColor = Color.White };
            page.Paint += PaintPage;
            page.MouseDown += PageMouseDown;
            page.Controls.Add(Box);
            page.Controls.Add(headerBox);
            page.Controls.Add(footerBox);

            scroller = new ScrollSurface
            {
                Dock = DockStyle.Fill, BackColor = Color.FromArgb(0xE2, 0xE8, 0xF0), AutoScroll = true
            };
            scroller.Controls.Add(page);
            // Any resize of the desk centres the page again.
            scroller.Resize += delegate { PlacePage(); };
            scroller.Paint += PaintPageShadow;

            ruler = new PageRuler(this);
            sideRuler = new SideRuler(this);
            scrollWatch.Tick += delegate
            {
                if (page.Top == lastPageTop && page.Left == lastPageLeft) return;
                lastPageTop = page.Top;
                lastPageLeft = page.Left;
                ruler.Invalidate();
                sideRuler.Invalidate();
            };
            scrollWatch.Start();

            lblStatus = new Label
            {
                Dock = DockStyle.Bottom, Height = 24, BackColor = CheckFormKit.HeaderBack,
                ForeColor = CheckFormKit.Muted, Font = CheckFormKit.Regular(8.25F),
                RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(10, 0, 10, 0)
            };

            // Docking runs in reverse order of adding: the control added last takes its edge
            // first, so the toolbar added at the end sits at the very top.
            Controls.Add(scroller);
            Controls.Add(ruler);
            Controls.Add(sideRuler);
            Controls.Add(lblStatus);
            Controls.Add(findBar);
            Controls.Add(new Panel { Dock = DockStyle.Top, Height = 1, BackColor = CheckFormKit.Hairline });
            Controls.Add(row3);
            Controls.Add(row2);
            Controls.Add(row1);
            toolBar = new CollapseBar("نوار ابزار قلم، پاراگراف و صفحه", DockStyle.Top, row1, row2, row3);
            Controls.Add(toolBar);
            PlacePage();
            // Disposing the editor also closes any open Word session.
            Disposed += delegate { StopWord(); };
        }

        private static FlowLayoutPanel Row()
        {
            return new FlowLayoutPanel
            {
                Dock = DockStyle.Top, Height = 40, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink,
                RightToLeft = RightToLeft.Yes, FlowDirection = FlowDirection.LeftToRight, WrapContents = true,
                Padding = new Padding(6, 4, 6, 0), BackColor = CheckFormKit.HeaderBack
            };
        }

        private static Control Separator()
        {
            return new Panel { Width = 1, Height = 26, BackColor = CheckFormKit.Hairline, Margin = new Padding(6, 4, 4, 0) };
        }

        private static Label Caption(string text)
        {
            return new Label
            {
                Text = text, AutoSize = true, Font = CheckFormKit.Regular(8.75F), ForeColor = CheckFormKit.Ink,
                Margin = new Padding(8, 11, 0, 0), RightToLeft = RightToLeft.Yes
            };
        }

        /// <summary>
        /// After the action runs, focus goes back to the current box so typing continues at the
        /// caret. While the find bar holds focus it keeps it, so the find and replace buttons can
        /// be pressed one after another.
        /// </summary>
        private Button Tool(int glyph, string tip, Action click)
        {
            Button b = new Button
            {
                FlatStyle = FlatStyle.Flat, Size = new Size(32, 30), Margin = new Padding(1, 1, 0, 0),
                Image = ButtonStyler.RenderIcon(LetterKit.Glyph(glyph), CheckFormKit.Ink, 16), ImageAlign = ContentAlignment.MiddleCenter,
                Cursor = Cursors.Hand, BackColor = CheckFormKit.HeaderBack, TabStop = false, UseVisualStyleBackColor = false
            };
            b.FlatAppearance.BorderSize = 0;
            b.FlatAppearance.MouseOverBackColor = CheckFormKit.SelectBack;
            b.Click += delegate { click(); if (!findBar.ContainsFocus) Cur.Focus(); };
            tips.SetToolTip(b, tip);
            return b;
        }

        /// <summary>
        /// The width is the measured caption plus 36 px for the icon and padding.
        /// </summary>
        private Button TextTool(int glyph, string text, string tip, Action click)
        {
            Button b = Tool(glyph, tip, click);
            b.Text = text;
            b.Font = CheckFormKit.Regular(8.5F);
            b.ForeColor = CheckFormKit.Ink;
            b.RightToLeft = RightToLeft.Yes;
            b.TextImageRelation = TextImageRelation.ImageBeforeText;
            b.ImageAlign = ContentAlignment.MiddleRight;
            b.TextAlign = ContentAlignment.MiddleLeft;
            b.Width = TextRenderer.MeasureText(text, b.Font).Width + 36;
            return b;
        }

        private CheckBox Toggle(int glyph, string tip)
        {
            CheckBox c = new CheckBox
            {
                Appearance = Appearance.Button, FlatStyle = FlatStyle.Flat, Size = new Size(32, 30),
                Margin = new Padding(1, 1, 0, 0), Image = ButtonStyler.RenderIcon(LetterKit.Glyph(glyph), CheckFormKit.Ink, 16),
                ImageAlign = ContentAlignment.MiddleCenter, Cursor = Cursors.Hand, BackColor = CheckFormKit.HeaderBack, TabStop = false
            };
            c.FlatAppearance.BorderSize = 0;
            c.FlatAppearance.CheckedBackColor = CheckFormKit.SelectBack;
            c.FlatAppearance.MouseOverBackColor = Color.FromArgb(0xEF, 0xF6, 0xFF);
            tips.SetToolTip(c, tip);
            return c;
        }

        /// <summary>
        /// AutoCheck is off, so a click only applies the alignment. SyncToolbar decides which
        /// button looks pressed, from the selection's actual alignment.
        /// </summary>
        private RadioButton Align(int glyph, string tip, HorizontalAlignment align)
        {
            RadioButton r = new RadioButton
            {
                Appearance = Appearance.Button, FlatStyle = FlatStyle.Flat, Size = new Size(32, 30),
                Margin = new Padding(1, 1, 0, 0), Image = ButtonStyler.RenderIcon(LetterKit.Glyph(glyph), CheckFormKit.Ink, 16),
                ImageAlign = ContentAlignment.MiddleCenter, Cursor = Cursors.Hand, BackColor = CheckFormKit.HeaderBack,
                TabStop = false, AutoCheck = false
            };
            r.FlatAppearance.BorderSize = 0;
            r.FlatAppearance.CheckedBackColor = CheckFormKit.SelectBack;
            r.FlatAppearance.MouseOverBackColor = Color.FromArgb(0xEF, 0xF6, 0xFF);
            r.Click += delegate { Cur.SelectionAlignment = align; Done(); };
            tips.SetToolTip(r, tip);
            return r;
        }

        /// <summary>Colour tool: clicking applies the last colour, right-click opens the palette —
        /// Word's split button in one control.</summary>
        private Control ColorTool(int glyph, string tip, bool highlight)
        {
            // Holds the apply button docked right and a narrow picker filling the rest; Tag points
            // at the apply button.
            Panel holder = new Panel { Size = new Size(48, 30), Margin = new Padding(1, 1, 0, 0), BackColor = CheckFormKit.HeaderBack };

            Button main = Tool(glyph, tip + " (کلیک راست: انتخاب رنگ)", delegate { ApplyColor(highlight, highlight ? lastHighlight : lastColor); });
            main.Dock = DockStyle.Right;
            // Paints a 4 px stripe in the remembered colour along the bottom of the button, inset
            // 7 px from each side.
            main.Paint += delegate(object s, PaintEventArgs e)
            {
                using (SolidBrush b = new SolidBrush(highlight ? lastHighlight : lastColor))
                    e.Graphics.FillRectangle(b, 7, main.Height - 6, main.Width - 14, 4);
            };

            Button pick = Tool(0xE70D, "انتخاب رنگ", delegate { PickColor(highlight); });
            pick.Dock = DockStyle.Fill;
            pick.Image = ButtonStyler.RenderIcon(LetterKit.Glyph(0xE70D), CheckFormKit.Muted, 10);
            // A right click on the apply button opens the palette too, the same as the small
            // picker button.
            main.MouseUp += delegate(object s, MouseEventArgs e) { if (e.Button == MouseButtons.Right) PickColor(highlight); };
            holder.Controls.Add(pick);
            holder.Controls.Add(main);
            holder.Tag = main;
            return holder;
        }

        /// <summary>
        /// Common tail of the formatting actions: refresh the toolbar from the new selection, put
        /// focus back in the box, then report the edit.
        /// </summary>
        private void Done()
        {
            SyncToolbar();
            Cur.Focus();
            RaiseChanged();
        }

        /// <summary>Editing shortcuts shared by the body, header and footer boxes.</summary>
        private void BoxKeyDown(object sender, KeyEventArgs e)
        {
            // Matches the whole KeyData, so Ctrl+Shift+F and similar combinations fall through to
            // the box's own handling.
            switch (e.KeyData)
            {
                case Keys.Control | Keys.F: e.Handled = e.SuppressKeyPress = true; ShowFind(false); break;
                case Keys.Control | Keys.H: e.Handled = e.SuppressKeyPress = true; ShowFind(true); break;
                case Keys.Control | Keys.OemCloseBrackets: e.Handled = e.SuppressKeyPress = true; Grow(1); break;
                case Keys.Control | Keys.OemOpenBrackets: e.Handled = e.SuppressKeyPress = true; Grow(-1); break;
                case Keys.Control | Keys.Y: e.Handled = e.SuppressKeyPress = true; if (Cur.CanRedo) Cur.Redo(); break;
            }
        }

        /// <summary>
        /// Cancel leaves the remembered colour and the text untouched. OK stores the colour,
        /// applies it and repaints so the stripe shows the new choice.
        /// </summary>
        private void PickColor(bool highlight)
        {
            using (ColorDialog dialog = new ColorDialog { Color = highlight ? lastHighlight : lastColor, FullOpen = true })
            {
                if (dialog.ShowDialog(FindForm()) != DialogResult.OK) return;
                if (highlight) lastHighlight = dialog.Color; else lastColor = dialog.Color;
                ApplyColor(highlight, dialog.Color);
                Invalidate(true);
            }
        }

        private void ApplyColor(bool highlight, Color color)
        {
            if (highlight) Cur.SelectionBackColor = color; else Cur.SelectionColor = color;
            Done();
        }

        /// <summary>
        /// Keeps each run's family and size, drops bold, italic and underline, and sets black text
        /// with an empty highlight. Alignment, indents and bullets are left alone.
        /// </summary>
        private void ClearFormatting()
        {
            EachRun(f => new Font(f.FontFamily, f.SizeInPoints, FontStyle.Regular));
            Cur.SelectionColor = Color.Black;
            Cur.SelectionBackColor = Color.Empty;
            Done();
        }

        /// <summary>
        /// The indent is in pixels and is clamped at zero, so repeated decreases stop at the
        /// margin.
        /// </summary>
        private void Indent(int pixels)
        {
            Cur.SelectionIndent = Math.Max(0, Cur.SelectionIndent + pixels);
            Done();
        }

        /// <summary>
        /// Steps each run to the next size in the list that is strictly above or below its own,
        /// with 0.1 pt slack for fractional sizes. So 12 grows to 13, and 15 grows to 16 or shrinks
        /// to 14. At the ends, 72 and 8 stay where they are, because DefaultIfEmpty returns the
        /// last or first entry.
        /// </summary>
        private void Grow(int step)
        {
            int[] sizes = { 8, 9, 10, 11, 12, 13, 14, 16, 18, 20, 24, 28, 36, 48, 72 };
            EachRun(f =>
            {
                float current = f.SizeInPoints;
                float next = step > 0
                    ? sizes.Where(s => s > current + 0.1F).DefaultIfEmpty(sizes.Last()).First()
                    : sizes.Where(s => s < current - 0.1F).DefaultIfEmpty(sizes.First()).Last();
                return new Font(f.FontFamily, next, f.Style);
            });
            Done();
        }

        /// <summary>
        /// All three boxes get one factor, so the zones and the body stay on the same scale.
        /// PlacePage then resizes everything, because K follows Box.ZoomFactor.
        /// </summary>
        private void ApplyZoom()
        {
            float[] levels = { 0.75F, 1.0F, 1.25F, 1.5F, 2.0F };
            float factor = levels[Math.Max(0, cmbZoom.SelectedIndex)];
            foreach (RichTextBox box in new[] { Box, headerBox, footerBox })
            {
                box.ZoomFactor = 1;           // back to true size first, then the chosen zoom
                box.ZoomFactor = factor;
            }
            PlacePage();
        }

        /// <summary>
        /// Builds an RTF table with a thin single border on every cell side, right-to-left rows and
        /// right-aligned paragraphs, then inserts it at the caret in place of any selection.
        /// </summary>
        private void InsertTable()
        {
            int rows, cols;
            if (!AskTable(out rows, out cols)) return;
            // The cells share the text width in twips, less a small margin, split evenly.
            int widthTwips = (int)Math.Round(textWidthPx / 96f * 1440f) - 200;
            // Example: a textWidthPx of 640 gives 640/96*1440 = 9600 twips, less 200 is 9400. With
            // 3 columns each cell is 3133 twips, and no cell is made narrower than 600 twips.
            int cell = Math.Max(600, widthTwips / cols);
            StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\ansicpg1256\deff0{\fonttbl{\f0\fnil\fcharset178 Tahoma;}}");
            for (int r = 0; r < rows; r++)
            {
                rtf.Append(@"\trowd\trgaph80\rtlrow");
                for (int c = 1; c <= cols; c++)
                    rtf.Append(@"\clbrdrt\brdrs\brdrw10\clbrdrl\brdrs\brdrw10\clbrdrb\brdrs\brdrw10\clbrdrr\brdrs\brdrw10\cellx").Append(cell * c);
                rtf.Append(@"\pard\intbl\rtlpar\qr\f0\fs22 ");
                for (int c = 0; c < cols; c++) rtf.Append(@"\cell ");
                rtf.Append(@"\row ");
            }
            // A closing empty paragraph outside the table, so typing can go on below it.
            rtf.Append(@"\pard\rtlpar\qr\par}");
            Cur.SelectedRtf = rtf.ToString();
            Done();
        }

        /// <summary>
        /// Rows range from 1 to 50 and columns from 1 to 10, both starting at 3. On cancel both out
        /// values are zero and the method returns false.
        /// </summary>
        private bool AskTable(out int rows, out int cols)
        {
            using (Form form = new Form
            {
                Text = "درج جدول", FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent,
                ClientSize = new Size(300, 150), MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false,
                RightToLeft = RightToLeft.Yes, RightToLeftLayout = true, Font = CheckFormKit.Regular(9F), BackColor = Color.White
            })
            {
                NumericUpDown nr = new NumericUpDown { Minimum = 1, Maximum = 50, Value = 3, Location = new Point(20, 20), Width = 80 };
                NumericUpDown nc = new NumericUpDown { Minimum = 1, Maximum = 10, Value = 3, Location = new Point(20, 56), Width = 80 };
                form.Controls.Add(new Label { Text = "تعداد ردیف", Location = new Point(120, 22), AutoSize = true });
                form.Controls.Add(new Label { Text = "تعداد ستون", Location = new Point(120, 58), AutoSize = true });
                form.Controls.Add(nr);
                form.Controls.Add(nc);
                Button ok = new Button { Text = "درج", DialogResult = DialogResult.OK, Location = new Point(20, 100), Size = new Size(110, 34) };
                Button no = new Button { Text = "انصراف", DialogResult = DialogResult.Cancel, Location = new Point(150, 100), Size = new Size(110, 34) };
                form.Controls.Add(ok);
                form.Controls.Add(no);
                form.AcceptButton = ok;
                form.CancelButton = no;
                if (form.ShowDialog(FindForm()) != DialogResult.OK) { rows = cols = 0; return false; }
                rows = (int)nr.Value;
                cols = (int)nc.Value;
                return true;
            }
        }

        /// <summary>
        /// A file that fails to load shows its message instead of throwing. The Image is disposed
        /// after insertion, since InsertImage embeds PNG bytes it made from its own Bitmap.
        /// </summary>
        private void InsertPicture()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "تصویر|*.png;*.jpg;*.jpeg;*.bmp;*.gif|همه فایل\u200Cها|*.*", Title = "انتخاب تصویر" })
            {
                if (dialog.ShowDialog(FindForm()) != DialogResult.OK) return;
                try
                {
                    using (Image img = Image.FromFile(dialog.FileName))
                        InsertImage(img);
                }
                catch (Exception ex) { AppMessageBox.Show(FindForm(), "تصویر خوانده نشد:\n" + ex.Message, "درج تصویر", MessageBoxButtons.OK, MessageBoxIcon.Information); }
            }
        }

        /// <summary>Adds an image at the caret, scaled down in proportion to fit the text width,
        /// embedded as PNG.</summary>
        public void InsertImage(Image source)
        {
            // Converts pixels to inches using the image's own DPI, falling back to 96 when no
            // resolution is set; vertical DPI falls back to the horizontal value. Example:
            // 1200×600 at 300 dpi is 4×2 inches, under the 640/96 ≈ 6.67-inch limit, so the goal
            // sizes are 5760×2880 twips. A 2000-px-wide image at 96 dpi is 20.8 inches, so it is
            // cut to 6.67 inches and its height shrinks by the same ratio.
            float dpi = source.HorizontalResolution > 1 ? source.HorizontalResolution : 96F;
            float w = source.Width / dpi;
            float h = source.Height / (source.VerticalResolution > 1 ? source.VerticalResolution : dpi);
            float maxWidth = textWidthPx / 96f;
            if (w > maxWidth) { h *= maxWidth / w; w = maxWidth; }

            byte[] png;
            using (Bitmap bitmap = new Bitmap(source))                 // detach from the source file
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                png = memory.ToArray();
            }
            // picw and pich carry the pixel size, and picwgoal and pichgoal the displayed size in
            // twips (1440 per inch). The PNG bytes follow as two-digit hex.
            StringBuilder hex = new StringBuilder(@"{\rtf1\ansi{\pict\pngblip");
            hex.Append(@"\picw").Append(source.Width).Append(@"\pich").Append(source.Height);
            hex.Append(@"\picwgoal").Append((int)(w * 1440)).Append(@"\pichgoal").Append((int)(h * 1440)).Append(' ');
            foreach (byte b in png) hex.Append(b.ToString("x2"));
            hex.Append("}}");
            Cur.SelectedRtf = hex.ToString();
            Done();
        }

        // ---------- Find & replace ----------

        private void ShowFind(bool replace)
        {
            // A short single-line selection (under 60 characters, no newline) fills the search
            // box. With replace asked for and a search term present, focus goes to the replacement
            // box; otherwise it goes to the search box.
            findBar.Visible = true;
            if (Cur.SelectionLength > 0 && Cur.SelectionLength < 60 && !Cur.SelectedText.Contains("\n"))
                txtFind.Text = Cur.SelectedText;
            (replace && txtFind.Text.Length > 0 ? (Control)txtReplace : txtFind).Focus();
            txtFind.SelectAll();
        }

        private void HideFind()
        {
            findBar.Visible = false;
            Cur.Focus();
        }

        /// <summary>Searches inside whichever box was last used, wrapping round to the start.</summary>
        private bool FindNext()
        {
            // Searches from the end of the current selection, so pressing Enter again moves past
            // the last hit. If nothing is found before the end, or the caret is already at the
            // end, it searches again from 0. Without MatchCase the search ignores case. It returns
            // false for an empty term or no hit, and only the no-hit case writes to the status
            // line.
            string needle = txtFind.Text;
            if (needle.Length == 0) return false;
            int from = Cur.SelectionStart + Cur.SelectionLength;
            int hit = from < Cur.TextLength ? Cur.Find(needle, from, RichTextBoxFinds.None) : -1;
            if (hit < 0) hit = Cur.Find(needle, 0, System.Windows.Forms.RichTextBoxFinds.None);
            if (hit < 0)
            {
                lblStatus.Text = "«" + needle + "» پیدا نشد";
                return false;
            }
            Cur.Select(hit, needle.Length);
            Cur.ScrollToCaret();
            return true;
        }

        private void ReplaceOne()
        {
            // Replaces only when the selection already is the search text, compared ignoring case
            // like Find does; otherwise the first press just finds. Either way it then moves on to
            // the next hit.
            if (Cur.SelectionLength > 0 && string.Equals(Cur.SelectedText, txtFind.Text, StringComparison.CurrentCultureIgnoreCase))
                Cur.SelectedText = txtReplace.Text;
            FindNext();
            RaiseChanged();
        }

        /// <summary>
        /// Each search starts after the text just inserted, so replacing "a" with "aa" does not
        /// find its own output and cannot loop. The status line reports how many replacements were
        /// made.
        /// </summary>
        private void ReplaceAll()
        {
            string needle = txtFind.Text;
            if (needle.Length == 0) return;
            int count = 0, pos = 0;
            while (pos < Cur.TextLength)
            {
                int hit = Cur.Find(needle, pos, RichTextBoxFinds.None);
                if (hit < 0) break;
                Cur.Select(hit, needle.Length);
                Cur.SelectedText = txtReplace.Text;
                pos = hit + txtReplace.Text.Length;
                count++;
            }
            lblStatus.Text = clsDigits.Convert(count + " مورد جایگزین شد");
            RaiseChanged();
        }

        // ---------- Word import / export ----------

        private void ImportWord()
        {
            using (OpenFileDialog dialog = new OpenFileDialog
            {
                Filter = "فایل\u200Cهای Word و متن قالب\u200Cدار|*.docx;*.doc;*.rtf;*.odt;*.dotx;*.dot|Word (*.docx;*.doc)|*.docx;*.doc|RTF (*.rtf)|*.rtf|همه فایل\u200Cها|*.*",
                Title = "باز کردن فایل Word به عنوان متن قالب"
            })
            {
                if (dialog.ShowDialog(FindForm()) != DialogResult.OK) return;
                if (Box.TextLength > 0 && AppMessageBox.Show(FindForm(),
                    "متن فعلی با متن فایل «" + Path.GetFileName(dialog.FileName) + "» عوض شود؟",
                    "از Word", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes) return;
                LoadWordFile(dialog.FileName);
            }
        }

        /// <summary>Reads a Word or RTF file into the body in place of what is there.
        /// Used by the picker and by a dropped file.</summary>
        public bool LoadWordFile(string path)
        {
            // The wait cursor is restored in finally, so it is reset even if the import throws,
            // and the exception then goes on to the caller. A null RTF means failure and shows
            // info, or a general message. On success, info is shown as a note after the text has
            // loaded, when there is one.
            Cursor previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            string info, rtf;
            try { rtf = WordBridge.Import(path, out info); }
            finally { Cursor.Current = previous; }
            if (rtf == null) { AppMessageBox.Show(FindForm(), info ?? "فایل خوانده نشد.", "از Word", MessageBoxButtons.OK, MessageBoxIcon.Information); return false; }
            // The Rtf setter suppresses the box's own change events, so the import is reported
            // once, here.
            Rtf = rtf;
            RaiseChanged();
            if (!string.IsNullOrEmpty(info)) AppMessageBox.Show(FindForm(), info, "از Word", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }

        /// <summary>
        /// Offers docx, doc and rtf when WordBridge.WordInstalled is true, otherwise only rtf. Only
        /// the body is exported.
        /// </summary>
        private void ExportWord()
        {
            using (SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = WordBridge.WordInstalled
                    ? "Word (*.docx)|*.docx|Word 97-2003 (*.doc)|*.doc|RTF (*.rtf)|*.rtf"
                    : "RTF، باز می\u200Cشود در Word (*.rtf)|*.rtf",
                Title = "ذخیره متن قالب به Word",
                FileName = "قالب نامه" + (WordBridge.WordInstalled ? ".docx" : ".rtf")
            })
            {
                if (dialog.ShowDialog(FindForm()) != DialogResult.OK) return;
                string info;
                if (!WordBridge.Export(Box.Rtf, dialog.FileName, out info))
                { AppMessageBox.Show(FindForm(), "ذخیره نشد. " + info, "ذخیره به Word", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
                lblStatus.Text = "در «" + Path.GetFileName(dialog.FileName) + "» ذخیره شد";
            }
        }

        /// <summary>Opens a real Word window on the body. Every save posts back here, so the text
        /// can be fixed where Word is better at it and checked here without closing anything.</summary>
        private void EditInWord()
        {
            // Any earlier session is stopped first, so no more than one Word session is open at a
            // time.
            StopWord();
            try
            {
                wordSession = WordBridge.EditExternally(this, Box.Rtf, delegate(string rtf)
                {
                    int at = Box.SelectionStart;
                    Rtf = rtf;
                    Box.Select(Math.Min(at, Box.TextLength), 0);
                    RaiseChanged();
                    lblStatus.Text = "متن از Word به\u200Cروز شد (" + clsDigits.Convert(DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture)) + ")";
                });
                lblStatus.Text = "در Word ویرایش و ذخیره کنید (Ctrl+S)؛ هر ذخیره همین\u200Cجا می\u200Cآید. بعد Word را ببندید.";
            }
            catch (Exception ex)
            {
                // A failure to start is logged and then shown; the previous session has already
                // been closed.
                clsErrorLog.Write(ex, "ویرایش قالب در Word");
                AppMessageBox.Show(FindForm(), "Word باز نشد:\n" + ex.Message, "ویرایش در Word", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void StopWord()
        {
            if (wordSession != null) { wordSession.Dispose(); wordSession = null; }
        }

        /// <summary>Body width in millimetres, turned into the text width at 96 dpi.</summary>
        public void SetTextWidth(decimal mm)
        {
            // Example: 170 mm is 170/25.4*96 ≈ 642.5, rounded to 643 px. Anything that gives less
            // than 200 px is raised to 200.
            textWidthPx = Math.Max(200, (int)Math.Round((float)mm / 25.4F * 96F));
            PlacePage();
        }

        /// <summary>Screen pixels per millimetre of paper at 96 dpi; scaled by the zoom in K,
        /// which keeps the margins, zones and rulers on the same millimetre scale.</summary>
        private const float PxPerMm = 3.7795277f;

        /// <summary>Space kept between a zone's text and the body, in millimetres.</summary>
        private const decimal ZoneGap = 2m;

        /// <summary>
        /// Results of the last layout in millimetres: each zone's measured content height (0 when
        /// empty), and the body's top and bottom measured from the sheet's top edge. PageMouseDown
        /// and SideRuler read them between layouts.
        /// </summary>
        private decimal headerMm, footerMm, bodyTopMm, bodyBottomMm;

        private float Zoom { get { return Box != null ? Box.ZoomFactor : 1; } }
        private float K { get { return PxPerMm * Zoom; } }
        /// <summary>
        /// Example: 25 mm at zoom 1.25 is 25*3.7795*1.25 ≈ 118.1, so 118 px.
        /// </summary>
        private int Px(decimal mm) { return (int)Math.Round((float)mm * K); }

        public void SetPaper(LetterPaper source)
        {
            // Keeps the Clone of the source, or a plain paper when the source is null. Syncing is
            // held while the zones and check boxes are filled, so neither TextChanged nor
            // CheckedChanged raises PaperChanged; PlacePage then lays out once for the new paper.
            paper = (source ?? LetterPaper.Plain()).Clone();
            syncing = true;
            try
            {
                LoadZone(headerBox, paper.HeaderRtf);
                LoadZone(footerBox, paper.FooterRtf);
                chkFirstPage.Checked = paper.HeaderFirstPage;
                chkPrintImage.Visible = paper.Background != null && paper.Background.Length > 0;
                chkPrintImage.Checked = paper.PrintBackground;
            }
            finally { syncing = false; }
            PlacePage();
        }

        private static void LoadZone(RichTextBox box, string rtf)
        {
            // With no content the box is cleared and set to Tahoma 9 pt, right-aligned, so the
            // first typed text starts in that format. The caret goes to the start and the undo
            // history is cleared, so loading cannot be undone.
            if (LetterFields.HasContent(rtf)) LetterFields.SetRtf(box, rtf);
            else { box.Clear(); box.Font = new Font("Tahoma", 9F); box.SelectionAlignment = HorizontalAlignment.Right; }
            box.Select(0, 0);
            box.ClearUndo();
        }

        private RichTextBox ZoneBox(string name)
        {
            return new SeeThroughRichBox
            {
                Name = name, BorderStyle = BorderStyle.None, RightToLeft = RightToLeft.Yes, DetectUrls = false,
                AcceptsTab = true, ScrollBars = RichTextBoxScrollBars.None, Font = new Font("Tahoma", 9F),
                HideSelection = false, EnableAutoDragDrop = true
            };
        }

        /// <summary>How many millimetres a zone's text needs at its own width — measured before
        /// the zone is sized, because sizing it depends on the answer.</summary>
        private decimal ContentMm(RichTextBox box)
        {
            // Gives 0 for an empty box or one without a handle, since there is nothing to measure
            // yet. Otherwise it is pixels divided by K, rounded to 0.1 mm and at least 4 mm: 57 px
            // at zoom 1 is 15.1 mm, and 10 px would be 2.6 mm, so it becomes 4.
            if (box.TextLength == 0 || !box.IsHandleCreated) return 0;
            int h = RtfFormat.ContentHeight(box);
            return Math.Max(4, Math.Round((decimal)(h / K), 1));
        }

        /// <summary>Positions the paper and everything drawn on it. The zones are sized from their
        /// own text first, so the body block between them is the real printable area and can never
        /// be taller than they leave.</summary>
        private void PlacePage()
        {
            // Returns early until the constructor has created the boxes and the scroller, because
            // resizes can fire before that.
            if (placing || Box == null || headerBox == null || scroller == null) return;
            placing = true;
            try
            {
                int pageW = Math.Max(120, Px(paper.PageWidth));
                int pageH = Math.Max(120, Px(paper.PageHeight));
                int left = Px(paper.MarginLeft);
                int contentW = Math.Max(60, pageW - left - Px(paper.MarginRight));
                // A vertical scrollbar on the body would take width from the text, so an
                // overflowing body is widened by it.
                int sb = SystemInformation.VerticalScrollBarWidth;
                // Computed from millimetres at zoom 1, unlike the Px values, so inserted tables
                // and images get the same size at every zoom.
                textWidthPx = Math.Max(200, (int)Math.Round((float)(paper.PageWidth - paper.MarginLeft - paper.MarginRight) * PxPerMm));

                // The zones get their width first and keep their old position and height for now,
                // because their content height is measured at this width and wrapping changes it.
                headerBox.SetBounds(left, headerBox.Top, contentW, headerBox.Height);
                footerBox.SetBounds(left, footerBox.Top, contentW, footerBox.Height);

                // How tall each zone actually needs to be, and how far it stands off the edges.
                headerMm = ContentMm(headerBox);
                footerMm = ContentMm(footerBox);
                // Example: MarginTop 30, HeaderTop 10 and a header that needs 25 mm give max(30,
                // 10+25+2) = 37, so the body starts at 37 mm; with an empty header it starts at
                // the 30 mm margin. The bottom works the same way, from the footer's distance to
                // the lower edge.
                bodyTopMm = headerMm > 0 ? Math.Max(paper.MarginTop, paper.HeaderTop + headerMm + ZoneGap) : paper.MarginTop;
                decimal bottomClears = footerMm > 0 ? Math.Max(paper.MarginBottom, paper.FooterBottom + footerMm + ZoneGap) : paper.MarginBottom;
                bodyBottomMm = paper.PageHeight - bottomClears;

                int headerTop = Px(paper.HeaderTop);
                // A filled zone gets its text height plus 4 px. An empty one fills the gap between
                // its edge and the margin, at least 26 px so it stays clickable.
                int headerHeight = headerMm > 0 ? Px(headerMm) + 4 : Math.Max(26, Px(paper.MarginTop - paper.HeaderTop));
                headerBox.SetBounds(left, headerTop, contentW, headerHeight);

                int footerHeight = footerMm > 0 ? Px(footerMm) + 4 : Math.Max(26, Px(paper.MarginBottom - paper.FooterBottom));
                // The footer hangs upward from a point FooterBottom millimetres above the sheet's
                // lower edge.
                int bottom = pageH - Px(paper.FooterBottom);
                footerBox.SetBounds(left, bottom - footerHeight, contentW, footerHeight);

                int bodyTop = Px(bodyTopMm);
                // The body is never made shorter than 40 px, even when the zones leave less room.
                int bodyHeight = Math.Max(40, Px(bodyBottomMm) - bodyTop);
                bodyOverflow = Box.IsHandleCreated && Box.TextLength > 0 && RtfFormat.ContentHeight(Box) > bodyHeight;
                // The widened body moves left by the scrollbar width, so its right edge and text
                // width stay the same as when it does not overflow.
                Box.SetBounds(bodyOverflow ? left - sb : left, bodyTop, bodyOverflow ? contentW + sb : contentW, bodyHeight);

                // The scroll area is the page plus 24 px, which leaves a 12 px border of desk
                // around it. The page is centred across when the desk is wider, and
                // AutoScrollPosition, negative while scrolled, shifts it.
                scroller.AutoScrollMinSize = new Size(pageW + 24, pageH + 24);
                Point origin = scroller.AutoScrollPosition;
                page.SetBounds(Math.Max(12, (scroller.ClientSize.Width - pageW) / 2) + origin.X,
                    12 + origin.Y, pageW, pageH);
                scroller.Invalidate();
                page.Invalidate(true);
                if (ruler != null) ruler.Invalidate();
                if (sideRuler != null) sideRuler.Invalidate();
            }
            finally { placing = false; }
        }

        private decimal EdgeValue(Edge e)
        {
            switch (e)
            {
                case Edge.Left: return paper.MarginLeft;
                case Edge.Right: return paper.MarginRight;
                case Edge.Top: return paper.MarginTop;
                case Edge.Bottom: return paper.MarginBottom;
                case Edge.HeaderTop: return paper.HeaderTop;
                default: return paper.FooterBottom;
            }
        }

        /// <summary>
        /// Rounds to the nearest half millimetre and clamps at 0, so 23.3 becomes 23.5. Margins are
        /// capped so the printable block keeps at least 50 mm each way: on a 210 mm page with a 20
        /// mm right margin, the left margin can go up to 140. Header and footer distances stay at
        /// least 4 mm inside their margins, or at 0 when that margin is under 4.
        /// </summary>
        private void SetEdge(Edge e, decimal mm)
        {
            if (!paperEditable) return;
            mm = Math.Max(0, Math.Round(mm * 2) / 2);
            switch (e)
            {
                case Edge.Left: paper.MarginLeft = Math.Min(mm, paper.PageWidth - paper.MarginRight - 50); break;
                case Edge.Right: paper.MarginRight = Math.Min(mm, paper.PageWidth - paper.MarginLeft - 50); break;
                case Edge.Top: paper.MarginTop = Math.Min(mm, paper.PageHeight - paper.MarginBottom - 50); break;
                case Edge.Bottom: paper.MarginBottom = Math.Min(mm, paper.PageHeight - paper.MarginTop - 50); break;
                case Edge.HeaderTop: paper.HeaderTop = Math.Min(mm, Math.Max(0, paper.MarginTop - 4)); break;
                default: paper.FooterBottom = Math.Min(mm, Math.Max(0, paper.MarginBottom - 4)); break;
            }
            PlacePage();
            RaisePaperChanged();
        }

        private void RaisePaperChanged()
        {
            // Returns without raising while fields are being loaded from code, and while the paper
            // is locked.
            if (syncing || !paperEditable) return;
            EventHandler handler = PaperChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// The six paper values that can be dragged or typed; FooterBottom is the default branch in
        /// both EdgeValue and SetEdge.
        /// </summary>
        private enum Edge { Left, Right, Top, Bottom, HeaderTop, FooterBottom }

        /// <summary>The desk the page lies on. It does not jump to a focused control on its own;
        /// Reveal brings a zone into view, even when it is taller than the viewport.</summary>
        private sealed class ScrollSurface : Panel
        {
            /// <summary>
            /// Returning the current display location stops the panel from jumping whenever focus
            /// moves to a box inside it.
            /// </summary>
            protected override Point ScrollToControl(Control activeControl) { return DisplayRectangle.Location; }

            public void Reveal(Control c)
            {
                // Scrolls by the smallest amount that brings the control into view, plus a 12 px
                // gap. For a control taller than the view, the Math.Min with r.Top keeps its top
                // edge in sight rather than its bottom. AutoScrollPosition is read as negative and
                // set as positive, which is why the signs are flipped.
                Rectangle r = RectangleToClient(c.RectangleToScreen(c.ClientRectangle));
                int delta = 0;
                if (r.Top < 0) delta = r.Top - 12;
                else if (r.Bottom > ClientSize.Height) delta = Math.Min(r.Top, r.Bottom - ClientSize.Height + 12);
                if (delta != 0)
                    AutoScrollPosition = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y + delta);
            }
        }
        /// <summary>
        /// The caret goes to the end of the zone, after any text already there.
        /// </summary>
        private void FocusZone(RichTextBox box)
        {
            if (!paperEditable) return;
            scroller.Reveal(box);
            box.Focus();
            box.Select(box.TextLength, 0);
        }

        /// <summary>
        /// Clicks on the bare page, not on a box, pick a box by height: above the body's top go to
        /// the header, below its bottom go to the footer, and anything else goes to the body.
        /// </summary>
        private void PageMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Y < Px(bodyTopMm)) FocusZone(headerBox);
            else if (e.Y > Px(bodyBottomMm)) FocusZone(footerBox);
            else Box.Focus();
        }

        private void UpdateZoneState()
        {
            page.Invalidate();
            if (ruler != null) ruler.Invalidate();
        }

        /// <summary>
        /// The body keeps the wheel while its own content overflows and it can scroll. In every
        /// other case the event is marked handled and the desk scrolls by the wheel delta instead:
        /// one notch up (+120) moves the view 120 px up.
        /// </summary>
        private void ZoneWheel(object sender, MouseEventArgs e)
        {
            RichTextBox box = (RichTextBox)sender;
            if (box == Box && RtfFormat.ContentHeight(box) > box.ClientSize.Height) return;
            HandledMouseEventArgs handled = e as HandledMouseEventArgs;
            if (handled != null) handled.Handled = true;
            Point pos = scroller.AutoScrollPosition;
            scroller.AutoScrollPosition = new Point(-pos.X, -pos.Y - e.Delta);
        }

        /// <summary>Inserts a page token into the header or footer. When the body box is current,
        /// the footer takes it, centred if it is still empty.</summary>
        private void InsertPageToken(string name)
        {
            // From the body the token goes to the end of the footer, and an empty footer is
            // centred first. From a zone it goes in at the caret.
            if (!paperEditable) return;
            if (ReferenceEquals(Cur, Box)) FocusZone(footerBox);
            if (ReferenceEquals(Cur, footerBox) && footerBox.TextLength == 0)
                footerBox.SelectionAlignment = HorizontalAlignment.Center;
            Cur.SelectedText = LetterFields.Token(name);
            Done();
        }

        private void ClearZone()
        {
            // Refuses with a message when the body is current or the paper is locked. LoadZone
            // with an empty string resets the zone to its default empty format.
            if (ReferenceEquals(Cur, Box) || !paperEditable)
            { AppMessageBox.Show(FindForm(), "مکان\u200Cنما را در سرصفحه یا پاصفحه بگذارید و دوباره بزنید.", "پاک کردن", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            LoadZone(Cur, "");
            PlacePage();
            RaisePaperChanged();
            Cur.Focus();
        }

        private void EditWatermark()
        {
            if (!paperEditable) return;
            // The dialog edits a clone, so cancelling leaves paper untouched; on success only the
            // six watermark fields are taken over.
            LetterPaper edited = paper.Clone();
            if (!WatermarkDialog.Edit(FindForm(), edited)) return;
            paper.WatermarkText = edited.WatermarkText;
            paper.WatermarkFont = edited.WatermarkFont;
            paper.WatermarkSize = edited.WatermarkSize;
            paper.WatermarkAngle = edited.WatermarkAngle;
            paper.WatermarkColor = edited.WatermarkColor;
            paper.WatermarkBold = edited.WatermarkBold;
            RaisePaperChanged();
            lblStatus.Text = paper.HasWatermark
                ? "واترمارک «" + paper.WatermarkText + "» گذاشته شد (در پیش\u200Cنمایش و چاپ دیده می\u200Cشود، نه در همین صفحه ویرایش)"
                : "واترمارک برداشته شد";
        }

        /// <summary>Types the margins and the header/footer distances exactly, in millimetres.</summary>
        private void ShowPageSetup()
        {
            // Each field is capped at 400 mm by its spinner. The values go through SetEdge, so
            // they get the same rounding and limits as ruler drags, and each of the six calls lays
            // out the page and raises PaperChanged.
            if (!paperEditable) return;
            using (Form form = new Form
            {
                Text = "تنظیم صفحه", FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent,
                ClientSize = new Size(360, 300), MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false,
                RightToLeft = RightToLeft.Yes, RightToLeftLayout = false, Font = CheckFormKit.Regular(9F), BackColor = Color.White
            })
            {
                Func<decimal, NumericUpDown> number = v => new NumericUpDown
                {
                    DecimalPlaces = 1, Increment = 0.5M, Minimum = 0, Maximum = 400, Value = Math.Min(400, v),
                    Width = 80, RightToLeft = RightToLeft.No
                };
                NumericUpDown top = number(paper.MarginTop);
                NumericUpDown bottom = number(paper.MarginBottom);
                NumericUpDown right = number(paper.MarginRight);
                NumericUpDown left = number(paper.MarginLeft);
                NumericUpDown header = number(paper.HeaderTop);
                NumericUpDown footer = number(paper.FooterBottom);
                string[] captions =
                {
                    "حاشیه بالا (میلی\u200Cمتر)", "حاشیه پایین", "حاشیه راست", "حاشیه چپ",
                    "سرصفحه از لبه بالای کاغذ", "پاصفحه از لبه پایین کاغذ"
                };
                NumericUpDown[] boxes = { top, bottom, right, left, header, footer };
                for (int i = 0; i < boxes.Length; i++)
                {
                    form.Controls.Add(new Label { Text = captions[i], Location = new Point(150, 24 + i * 38), AutoSize = true });
                    boxes[i].Location = new Point(40, 20 + i * 38);
                    form.Controls.Add(boxes[i]);
                }
                Button ok = new Button { Text = "اعمال", DialogResult = DialogResult.OK, Location = new Point(40, 252), Size = new Size(120, 34) };
                Button no = new Button { Text = "انصراف", DialogResult = DialogResult.Cancel, Location = new Point(180, 252), Size = new Size(120, 34) };
                form.Controls.Add(ok);
                form.Controls.Add(no);
                form.AcceptButton = ok;
                form.CancelButton = no;
                if (form.ShowDialog(FindForm()) != DialogResult.OK) return;
                // Cleared first, so each edge is limited by the new values rather than the old ones.
                paper.MarginLeft = 0;
                paper.MarginRight = 0;
                paper.MarginTop = 0;
                paper.MarginBottom = 0;
                // Order matters: left comes before right and top before bottom, and the header and
                // footer come last, so they are checked against the new top and bottom margins.
                SetEdge(Edge.Left, left.Value);
                SetEdge(Edge.Right, right.Value);
                SetEdge(Edge.Top, top.Value);
                SetEdge(Edge.Bottom, bottom.Value);
                SetEdge(Edge.HeaderTop, header.Value);
                SetEdge(Edge.FooterBottom, footer.Value);
            }
        }

        /// <summary>The page's shadow on the desk: two offset translucent strips behind it.</summary>
        private void PaintPageShadow(object sender, PaintEventArgs e)
        {
            Rectangle r = page.Bounds;
            using (SolidBrush shadow = new SolidBrush(Color.FromArgb(0x22, 0x0F, 0x17, 0x2A)))
            {
                e.Graphics.FillRectangle(shadow, r.Left + 4, r.Top + 4, r.Width, r.Height);
                e.Graphics.FillRectangle(shadow, r.Left + 2, r.Top + 2, r.Width, r.Height);
            }
        }

        /// <summary>The background image scaled to the page, kept until the image or the page size changes.</summary>
        private Image scaledBack;
        private Image scaledSource;

        protected override void Dispose(bool disposing)
        {
            if (disposing) DropScaled();
            base.Dispose(disposing);
        }

        private Image PageImage()
        {
            // Scales the background again only when the source image object or the page size has
            // changed; otherwise the cached bitmap is reused. With no background the cache is
            // dropped and null is returned.
            Image source = LetterPrint.BackgroundOf(paper);
            if (source == null) { DropScaled(); return null; }
            if (scaledBack != null && ReferenceEquals(scaledSource, source)
                && scaledBack.Width == page.Width && scaledBack.Height == page.Height)
                return scaledBack;
            DropScaled();
            // At least 1×1, so a page that has no size yet still gets a valid bitmap. It is
            // cleared to white first, so transparent parts of the image show on white.
            Bitmap bmp = new Bitmap(Math.Max(1, page.Width), Math.Max(1, page.Height));
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                g.DrawImage(source, new Rectangle(0, 0, bmp.Width, bmp.Height));
            }
            scaledBack = bmp;
            scaledSource = source;
            return scaledBack;
        }

        private void DropScaled()
        {
            // Disposes only the scaled copy; the source image is not disposed here, only its
            // reference is cleared.
            if (scaledBack != null) scaledBack.Dispose();
            scaledBack = scaledSource = null;
        }

        private void PaintPage(object sender, PaintEventArgs e)
        {
            // The whole page paper is drawn here; the body corner marks and the
            // active-zone label sit on that same paper.
            Image back = PageImage();
            if (back != null) e.Graphics.DrawImageUnscaled(back, 0, 0);
            else e.Graphics.Clear(Color.White);
            using (Pen border = new Pen(Color.FromArgb(0x94, 0xA3, 0xB8))) e.Graphics.DrawRectangle(border, 0, 0, page.Width - 1, page.Height - 1);

            // Body area braces: four corners mark the spot between the zones, like Word's.
            Rectangle body = new Rectangle(headerBox.Left, Box.Top, headerBox.Width, Box.Height);
            using (Pen tick = new Pen(Color.FromArgb(0x94, 0xA3, 0xB8)))
            {
                // Each mark is an L with two 7-px arms, set 3 px outside one corner of the body.
                e.Graphics.DrawLines(tick, new[] { new Point(body.Left - 3, body.Top - 3 - 7), new Point(body.Left - 3, body.Top - 3), new Point(body.Left - 3 - 7, body.Top - 3) });
                e.Graphics.DrawLines(tick, new[] { new Point(body.Right + 3, body.Top - 3 - 7), new Point(body.Right + 3, body.Top - 3), new Point(body.Right + 3 + 7, body.Top - 3) });
                e.Graphics.DrawLines(tick, new[] { new Point(body.Left - 3, body.Bottom + 3 + 7), new Point(body.Left - 3, body.Bottom + 3), new Point(body.Left - 3 - 7, body.Bottom + 3) });
                e.Graphics.DrawLines(tick, new[] { new Point(body.Right + 3, body.Bottom + 3 + 7), new Point(body.Right + 3, body.Bottom + 3), new Point(body.Right + 3 + 7, body.Bottom + 3) });
            }

            PaintZone(e.Graphics, headerBox, "سرصفحه", true);
            PaintZone(e.Graphics, footerBox, "پاصفحه", false);
        }

        private void PaintZone(Graphics g, RichTextBox box, string caption, bool header)
        {
            // Only the current zone is marked: a dashed accent line just outside the body edge,
            // across the whole page width, and a filled caption tag near the right edge, at the
            // top of the header or the bottom of the footer.
            bool current = ReferenceEquals(active, box);
            Color accent = LetterKit.Accent;
            // A dashed rule between the zone and the body, labelled when it is the active one.
            int ruleY = header ? Box.Top - 1 : Box.Bottom + 1;
            if (current)
            {
                using (Pen p = new Pen(accent) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                    g.DrawLine(p, 0, ruleY, page.Width, ruleY);
                using (Font f = CheckFormKit.Bold(8F))
                using (SolidBrush b = new SolidBrush(accent))
                {
                    Size s = TextRenderer.MeasureText(caption, f);
                    int yLabel = header ? box.Top : box.Bottom - s.Height - 3;
                    Rectangle r = new Rectangle(page.Width - s.Width - 14, yLabel, s.Width + 12, s.Height + 3);
                    g.FillRectangle(b, r);
                    TextRenderer.DrawText(g, caption, f, r, Color.White,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.RightToLeft | TextFormatFlags.VerticalCenter);
                }
            }

        }

        // ---------- Document access ----------

        public string Rtf
        {
            get { return Box.Rtf; }
            set
            {
                // The body is set with syncing held so no Changed fires, the caret goes to the
                // start and undo is cleared. The toolbar and status line are refreshed after
                // syncing is off, since SyncToolbar returns while it is set.
                syncing = true;
                try { LetterFields.SetRtf(Box, value); Box.Select(0, 0); Box.ClearUndo(); }
                finally { syncing = false; }
                SyncToolbar();
                UpdateStatus();
            }
        }

        public void InsertField(string name)
        {
            // Inserts the field token into whichever box is current, in place of any selection;
            // that box's TextChanged handler reports the edit.
            Cur.SelectedText = LetterFields.Token(name);
            Cur.Focus();
        }

        private void RaiseChanged()
        {
            // Edits made in a zone count as paper edits, so they raise PaperChanged, not Changed.
            if (syncing) return;
            if (!ReferenceEquals(Cur, Box)) RaisePaperChanged();
            else { EventHandler h = Changed; if (h != null) h(this, EventArgs.Empty); }
        }

        private void UpdateStatus()
        {
            // Counts words by splitting on space, newline, tab and zero-width non-joiner and
            // dropping empty pieces. The field count comes from LetterFields.Used. Only the body
            // is counted.
            string text = Box.Text;
            int words = text.Split(new[] { ' ', '\n', '\t', '\u200C' }, StringSplitOptions.RemoveEmptyEntries).Length;
            int fields = LetterFields.Used(text).Count;
            lblStatus.Text = clsDigits.Convert(words.ToString("#,0") + " کلمه   •   " + fields + " جای خالی   •   Ctrl+F جستجو   •   Ctrl+H جایگزینی");
        }

        private void SyncToolbar()
        {
            // Holds syncing while it writes the controls, so their handlers (font, size, style
            // toggles, check boxes) do nothing. SelectionFont is null for a selection with mixed
            // fonts, and then the font controls keep their previous state.
            if (syncing) return;
            syncing = true;
            try
            {
                Font f = Cur.SelectionFont;
                if (f != null)
                {
                    cmbFont.Text = f.Name;
                    cmbSize.Text = f.SizeInPoints.ToString("0.#", CultureInfo.InvariantCulture);
                    chkBold.Checked = f.Bold;
                    chkItalic.Checked = f.Italic;
                    chkUnderline.Checked = f.Underline;
                }
                HorizontalAlignment a = Cur.SelectionAlignment;
                rdRight.Checked = a == HorizontalAlignment.Right;
                rdCenter.Checked = a == HorizontalAlignment.Center;
                rdLeft.Checked = a == HorizontalAlignment.Left;
                chkBullet.Checked = Cur.SelectionBullet;
                // The measured line spacing is shown as the nearest of the four entries.
                float spacing = RtfFormat.LineSpacing(Cur);
                // Example: 1.15 selects the second entry, 1.6 the third, and anything under 1.1
                // the first.
                cmbSpacing.SelectedIndex = spacing >= 1.9f ? 3 : spacing >= 1.4f ? 2 : spacing >= 1.1f ? 1 : 0;
            }
            finally { syncing = false; }
        }

        /// <summary>Applies a change to every character in the selection, honouring multi-font
        /// selections: each maximal run keeps its own font, just shifted by the change.</summary>
        private void EachRun(Func<Font, Font> change)
        {
            // With no selection the change applies to the font used for the next typed text,
            // starting from the box font when SelectionFont is null.
            int start = Cur.SelectionStart, len = Cur.SelectionLength;
            if (len == 0)
            {
                Font f = Cur.SelectionFont ?? Cur.Font;
                Cur.SelectionFont = change(f);
                return;
            }
            // A selection in uniform formatting is one run and is changed at once;
            // walking run by run is only needed where the fonts differ.
            Font uniform = Cur.SelectionFont;
            if (uniform != null) { Cur.SelectionFont = change(uniform); return; }
            // For a mixed selection, each run is measured by selecting one character at a time
            // until the font differs, and the change is applied to that run. For example, "ab" in
            // Tahoma 11 followed by "cd" in Arial 11 gives the runs 0–2 and 2–4. The original
            // selection is restored at the end.
            for (int i = start; i < start + len; )
            {
                Cur.Select(i, 1);
                Font current = Cur.SelectionFont ?? Cur.Font;
                int j = i + 1;
                while (j < start + len)
                {
                    Cur.Select(j, 1);
                    Font other = Cur.SelectionFont;
                    // A character whose SelectionFont is null, or not equal to the run's font,
                    // ends the run.
                    if (other == null || !other.Equals(current)) break;
                    j++;
                }
                Cur.Select(i, j - i);
                Cur.SelectionFont = change(current);
                i = j;
            }
            Cur.Select(start, len);
        }

        private void ToggleStyle(FontStyle style, bool on)
        {
            if (syncing) return;
            // Adds or removes only this style bit on each run, so turning on bold over italic text
            // gives bold italic.
            EachRun(f => new Font(f, on ? f.Style | style : f.Style & ~style));
            Done();
        }

        private void ApplyFont()
        {
            if (syncing) return;
            // An empty name does nothing. If creating the Font throws for a name, that run keeps
            // its font.
            string name = (cmbFont.SelectedItem as string ?? cmbFont.Text ?? "").Trim();
            if (name.Length == 0) return;
            EachRun(f =>
            {
                try { return new Font(name, f.SizeInPoints, f.Style); }
                catch (Exception) { return f; }
            });
            Done();
        }

        private void ApplySize()
        {
            if (syncing) return;
            float size;
            // Text that does not parse, or a size outside 5 to 96 points, is ignored and nothing
            // changes.
            if (!float.TryParse(LetterKit.Latin(cmbSize.Text), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out size) || size < 5 || size > 96) return;
            EachRun(f => new Font(f.FontFamily, size, f.Style));
            Done();
        }

        /// <summary>The ruler under the toolbar: the page from margin to margin, marked in
        /// centimetres, with the indent markers you drag. It is measured from the body's right
        /// edge, since its lines run right to left.</summary>
        private sealed class PageRuler : Control
        {
            private new const float PxPerMm = 3.7795277f;
            private readonly RtfEditor owner;
            private int drag, dragIndent, dragHanging;

            public PageRuler(RtfEditor owner)
            {
                this.owner = owner;
                Dock = DockStyle.Top;
                Height = 28;
                RightToLeft = RightToLeft.No;    // the coordinates ride the body's right edge
                SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            }

            /// <summary>
            /// All three boxes share one zoom factor, so reading it from the current box matches
            /// the page scale.
            /// </summary>
            private float Zoom { get { return owner.Cur.ZoomFactor; } }

            /// <summary>The white band: the current box across its full width.</summary>
            private Rectangle Band()
            {
                // Empty until the current box has a handle, which makes OnPaint and HitTest do
                // nothing.
                if (!owner.Cur.IsHandleCreated) return Rectangle.Empty;
                return new Rectangle(PointToClient(owner.Cur.PointToScreen(Point.Empty)).X, 0, owner.Cur.ClientSize.Width, Height);
            }

            private Rectangle Sheet()
            {
                return new Rectangle(PointToClient(owner.page.PointToScreen(Point.Empty)).X, 4, owner.page.Width, Height - 8);
            }

            /// <summary>
            /// Indents are in pixels at zoom 1, so they are scaled by the zoom and measured
            /// leftward from the band's right edge: an indent of 28 at 125% puts the first-line
            /// marker 35 px left of it. BodyX adds the hanging indent, and EndX measures the right
            /// indent from the band's left edge.
            /// </summary>
            private int FirstX(Rectangle band) { return band.Right - (int)Math.Round(owner.Cur.SelectionIndent * Zoom); }
            private int BodyX(Rectangle band) { return band.Right - (int)Math.Round((owner.Cur.SelectionIndent + owner.Cur.SelectionHangingIndent) * Zoom); }
            private int EndX(Rectangle band) { return band.Left + (int)Math.Round(owner.Cur.SelectionRightIndent * Zoom); }

            protected override void OnPaint(PaintEventArgs e)
            {
                Graphics g = e.Graphics;
                g.Clear(CheckFormKit.HeaderBack);
                Rectangle band = Band();
                if (band.IsEmpty) return;
                Rectangle sheet = Sheet();
                using (SolidBrush bg = new SolidBrush(Color.FromArgb(0xCB, 0xD5, 0xE1))) g.FillRectangle(bg, sheet);
                Rectangle body = new Rectangle(band.Left, 4, band.Width, Height - 8);
                g.FillRectangle(Brushes.White, body);
                using (Pen page = new Pen(Color.FromArgb(0x94, 0xA3, 0xB8))) g.DrawRectangle(page, sheet.Left, sheet.Top, sheet.Width - 1, sheet.Height - 1);

                // Margin guides — the white area is the printable region, as in Word's ruler.
                if (owner.paperEditable)
                using (Pen guide = new Pen(Color.FromArgb(0x64, 0x74, 0x8B), 2))
                {
                    g.DrawLine(guide, body.Left, 9, body.Left, Height - 10);
                    g.DrawLine(guide, body.Right, 9, body.Right, Height - 10);
                }

                float perMm = PxPerMm * Zoom;
                Color ink = Color.FromArgb(0x64, 0x74, 0x8B);
                using (Pen line = new Pen(ink))
                using (Font ticks = CheckFormKit.Regular(7.5F))
                using (StringFormat right = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                using (SolidBrush text = new SolidBrush(ink))
                {
                    int mid = Height / 2;
                    // Digits every centimetre, a tick every 5 mm, small ticks per millimetre when there is room.
                    for (int mm = 0; ; mm++)
                    {
                        // Counts millimetres leftward from the band's right edge until it passes
                        // the left edge. Every 10 mm gets a centimetre digit (none at 0), every 5
                        // mm a 6-px tick, and the rest 2-px ticks, but only when a millimetre
                        // spans at least 3 px.
                        float x = band.Right - mm * perMm;
                        if (x < band.Left) break;
                        if (mm % 10 == 0)
                        { if (mm > 0) g.DrawString(clsDigits.Convert((mm / 10).ToString(CultureInfo.InvariantCulture)), ticks, text, new RectangleF(x - 10, mid - 8, 20, 16), right); }
                        else if (mm % 5 == 0) g.DrawLine(line, x, mid - 3, x, mid + 3);
                        else if (perMm >= 3) g.DrawLine(line, x, mid - 1, x, mid + 1);
                    }
                }

                // Markers: first-line indent at the top; hanging indent and right indent at the bottom.
                using (SolidBrush marker = new SolidBrush(Color.FromArgb(0x47, 0x55, 0x69)))
                {
                    int fx = FirstX(band), bx = BodyX(band), ex = EndX(band);
                    g.FillPolygon(marker, new[] { new Point(fx - 5, 1), new Point(fx + 5, 1), new Point(fx, 8) });
                    g.FillPolygon(marker, new[] { new Point(bx - 5, Height - 2), new Point(bx + 5, Height - 2), new Point(bx, Height - 9) });
                    g.FillPolygon(marker, new[] { new Point(ex - 5, Height - 2), new Point(ex + 5, Height - 2), new Point(ex, Height - 9) });
                }
            }

            /// <summary>1: first-line indent, 2: hanging indent, 3: right indent,
            /// 4: paper right margin, 5: paper left margin.</summary>
            private int HitTest(Point p)
            {
                Rectangle band = Band();
                if (band.IsEmpty) return 0;
                // Indent markers are tested before margin edges. The top strip (y < 9) catches the
                // first-line marker within 7 px, and the bottom strip catches the hanging and
                // right markers. Margin edges need the middle strip and a hit within 3 px, and
                // only when the paper is editable.
                if (p.Y < 9 && Math.Abs(p.X - FirstX(band)) <= 7) return 1;
                if (p.Y >= Height - 10 && Math.Abs(p.X - BodyX(band)) <= 7) return 2;
                if (p.Y >= Height - 10 && Math.Abs(p.X - EndX(band)) <= 7) return 3;
                if (owner.paperEditable && p.Y >= 9 && p.Y < Height - 10)
                {
                    if (Math.Abs(p.X - band.Right) <= 3) return 4;
                    if (Math.Abs(p.X - band.Left) <= 3) return 5;
                }
                return 0;
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                if (e.Button != MouseButtons.Left) return;
                drag = HitTest(e.Location);
                if (drag == 0) return;
                // The indents at press time are kept, so each move is worked out from the start of
                // the drag rather than adding up changes.
                dragIndent = owner.Cur.SelectionIndent;
                dragHanging = owner.Cur.SelectionHangingIndent;
                Capture = true;
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                if (drag == 0)
                {
                    int h = HitTest(e.Location);
                    Cursor = h == 0 ? Cursors.Default : Cursors.SizeWE;
                    return;
                }
                if (drag >= 4)
                {
                    Rectangle sheet = Sheet();
                    float per = PxPerMm * Zoom;
                    // The right margin is the distance from the pointer to the sheet's right edge,
                    // and the left margin the distance from the sheet's left edge, both converted
                    // to millimetres at the zoomed scale.
                    decimal mm = drag == 4
                        ? (decimal)((sheet.Right - e.X) / per)
                        : (decimal)((e.X - sheet.Left) / per);
                    owner.SetEdge(drag == 4 ? Edge.Right : Edge.Left, mm);
                    owner.tips.Show((drag == 4 ? "حاشیه راست " : "حاشیه چپ ") + RtfEditor.SideRuler.Cm(owner.EdgeValue(drag == 4 ? Edge.Right : Edge.Left)), this, e.X + 14, Height + 2);
                    Invalidate();
                    return;
                }
                Rectangle band = Band();
                float perH = Zoom;
                // Indents are capped at the band width in unzoomed pixels less 40, so some text
                // width is left.
                int max = Math.Max(0, (int)(band.Width / perH) - 40);
                RichTextBox box = owner.Cur;
                if (drag == 3)
                    box.SelectionRightIndent = Math.Max(0, Math.Min(max, (int)Math.Round((e.X - band.Left) / perH)));
                else
                {
                    // 1 = first line (top marker), 2 = hanging indent (bottom marker)
                    int x = Math.Max(0, Math.Min(max, (int)Math.Round((band.Right - e.X) / perH)));
                    // Dragging the top marker changes the first-line indent but keeps indent plus
                    // hanging the same, so wrapped lines stay put: indent 20 and hanging 10
                    // dragged to 30 give indent 30 and hanging 0. The bottom marker puts wrapped
                    // lines at x and moves the first line with them: the same start dragged to 50
                    // gives indent 40 and hanging 10.
                    if (drag == 1) { box.SelectionIndent = x; box.SelectionHangingIndent = dragIndent + dragHanging - x; }
                    else { box.SelectionIndent = Math.Max(0, dragIndent + x - (dragIndent + dragHanging)); box.SelectionHangingIndent = dragHanging; }
                }
                Invalidate();
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                if (drag == 0) return;
                // Paper drags have already raised PaperChanged through SetEdge on each move;
                // indent drags report once, here, through Done.
                bool paperDrag = drag >= 4;
                drag = 0;
                Capture = false;
                owner.tips.Hide(this);
                if (!paperDrag) owner.Done();
                Invalidate();
            }
        }

        /// <summary>Down the paper's right edge: a ruler that paints and drags the page's top and
        /// bottom margins and the header and footer distances — the same values the page-setup
        /// dialog types exactly.</summary>
        private sealed class SideRuler : Control
        {
            private new const float PxPerMm = 3.7795277f;
            private readonly RtfEditor owner;
            private Edge? drag;

            public SideRuler(RtfEditor owner)
            {
                this.owner = owner;
                Dock = DockStyle.Right;
                Width = 28;
                RightToLeft = RightToLeft.No;
                SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            }

            /// <summary>Millimetres shown as centimetres with one decimal, in Persian digits.</summary>
            public static string Cm(decimal mm) { return clsDigits.Convert((mm / 10).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture)) + " سانتی\u200Cمتر"; }

            private float PerMm { get { return owner.K; } }

            /// <summary>Client y of the sheet's top edge.</summary>
            private int Origin() { return PointToClient(owner.page.PointToScreen(Point.Empty)).Y; }
            /// <summary>
            /// The sheet top's client y plus millimetres times the zoomed scale, so the ruler
            /// follows the page as it scrolls.
            /// </summary>
            private int Y(decimal mm) { return Origin() + (int)Math.Round((float)mm * PerMm); }

            protected override void OnPaint(PaintEventArgs e)
            {
                Graphics g = e.Graphics;
                g.Clear(CheckFormKit.HeaderBack);
                LetterPaper p = owner.paper;
                int left = 6, width = Width - 12;
                int top = Y(0), bottom = Y(p.PageHeight);
                Rectangle sheet = new Rectangle(left, top, width, bottom - top);
                using (SolidBrush shade = new SolidBrush(Color.FromArgb(0xCB, 0xD5, 0xE1))) g.FillRectangle(shade, sheet);
                int bodyTop = Y(owner.bodyTopMm), bodyBottom = Y(owner.bodyBottomMm);
                g.FillRectangle(Brushes.White, left, bodyTop, width, Math.Max(0, bodyBottom - bodyTop));
                using (Pen page = new Pen(Color.FromArgb(0x94, 0xA3, 0xB8))) g.DrawRectangle(page, sheet.Left, sheet.Top, sheet.Width - 1, sheet.Height - 1);

                // centimetre ticks
                float perMm = PerMm;
                Color ink = Color.FromArgb(0x64, 0x74, 0x8B);
                using (Pen line = new Pen(ink))
                using (Font ticks = CheckFormKit.Regular(7.5F))
                using (StringFormat center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                using (SolidBrush text = new SolidBrush(ink))
                {
                    int mid = Width / 2;
                    // Stops at the page bottom, and skips rows that lie more than 20 px outside
                    // the control. The last centimetre digit is left out when it falls within 4 mm
                    // of the lower edge.
                    for (int mm = 0; Y(mm) <= bottom && mm <= (int)p.PageHeight; mm++)
                    {
                        int y = Y(mm);
                        if (y < -20 || y > Height + 20) continue;
                        if (mm % 10 == 0)
                        { if (mm > 0 && mm < (int)p.PageHeight - 4) g.DrawString(clsDigits.Convert((mm / 10).ToString(CultureInfo.InvariantCulture)), ticks, text, new RectangleF(mid - 10, y - 8, 20, 16), center); }
                        else if (mm % 5 == 0) g.DrawLine(line, mid - 3, y, mid + 3, y);
                        else if (perMm >= 3) g.DrawLine(line, mid - 1, y, mid + 1, y);
                    }
                }
                if (!owner.paperEditable) return;

                // the two draggable margin lines, drawn bold across the sheet
                using (Pen edge = new Pen(Color.FromArgb(0x64, 0x74, 0x8B), 2))
                {
                    // The bottom margin line is drawn at page height minus the margin, so its
                    // position is measured from the sheet top like every other y here.
                    int yTop = Y(p.MarginTop), yBottom = Y(p.PageHeight - p.MarginBottom);
                    g.DrawLine(edge, left + 4, yTop, left + width - 4, yTop);
                    g.DrawLine(edge, left + 4, yBottom, left + width - 4, yBottom);
                }
                // header / footer zone edges, marked at the ruler's left
                using (SolidBrush zone = new SolidBrush(LetterKit.Accent))
                {
                    // Small accent triangles at the left edge mark how far the header edge is from
                    // the top and the footer edge from the bottom.
                    int yHeaderEdge = Y(p.HeaderTop), yFooterEdge = Y(p.PageHeight - p.FooterBottom);
                    g.FillPolygon(zone, new[] { new Point(left - 5, yHeaderEdge - 5), new Point(left - 5, yHeaderEdge + 5), new Point(left + 2, yHeaderEdge) });
                    g.FillPolygon(zone, new[] { new Point(left - 5, yFooterEdge - 5), new Point(left - 5, yFooterEdge + 5), new Point(left + 2, yFooterEdge) });
                }
            }

            /// <summary>
            /// The header and footer triangles are only hit in the leftmost 14 px, within 6 px.
            /// Margin lines are hit at any x within 3 px. The triangles are tested first, so they
            /// win where the two overlap.
            /// </summary>
            private Edge? HitTest(Point p)
            {
                if (!owner.paperEditable) return null;
                LetterPaper paper = owner.paper;
                if (p.X < 14)
                {
                    if (Math.Abs(p.Y - Y(paper.HeaderTop)) <= 6) return Edge.HeaderTop;
                    if (Math.Abs(p.Y - Y(paper.PageHeight - paper.FooterBottom)) <= 6) return Edge.FooterBottom;
                }
                if (Math.Abs(p.Y - Y(paper.MarginTop)) <= 3) return Edge.Top;
                if (Math.Abs(p.Y - Y(paper.PageHeight - paper.MarginBottom)) <= 3) return Edge.Bottom;
                return null;
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                if (e.Button != MouseButtons.Left) return;
                drag = HitTest(e.Location);
                if (drag != null) Capture = true;
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                if (drag == null) { Cursor = HitTest(e.Location) != null ? Cursors.SizeNS : Cursors.Default; return; }
                // The pointer's y becomes millimetres from the sheet top. The bottom margin and
                // the footer distance are measured from the lower edge, so they are turned round:
                // on a 297 mm page, a pointer at 272 mm sets 25 mm.
                decimal mm = (decimal)((e.Y - Origin()) / PerMm);
                if (drag == Edge.Bottom) mm = owner.paper.PageHeight - mm;
                else if (drag == Edge.FooterBottom) mm = owner.paper.PageHeight - mm;
                owner.SetEdge(drag.Value, mm);
                string name = drag == Edge.Top ? "حاشیه بالا "
                    : drag == Edge.Bottom ? "حاشیه پایین "
                    : drag == Edge.HeaderTop ? "سرصفحه از بالا " : "پاصفحه از پایین ";
                // The tooltip is placed 150 px to the left of the ruler, beside the pointer's
                // height, so it does not cover the ruler being dragged.
                owner.tips.Show(name + Cm(owner.EdgeValue(drag.Value)), this, -150, e.Y - 8);
                Invalidate();
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                if (drag == null) return;
                drag = null;
                Capture = false;
                owner.tips.Hide(this);
                Invalidate();
            }
        }
    }
}
