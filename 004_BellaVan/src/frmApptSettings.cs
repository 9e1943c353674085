/*
 * Edits the booking module's configuration on four tab pages: providers with their weekly
 * schedules, off periods, general rules with receipt options, and message channels with templates.
 * The constructor builds every page once through BuildLayout and puts it in a host panel. ShowPage
 * then shows the page whose position matches the tab strip's selected index, so tabs and pages
 * must be added in the same order. OnLoad reads the settings object, fills the general and message
 * controls, then loads providers and off periods while the loading flag mutes selection and preset
 * events. Provider and off-period changes are written at once through clsAppt, each from its own
 * button. The general and message pages are written together only by SaveSettings, on the save
 * button or F2.
 */
namespace BellaVan
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using BellaVan.Classes;
    using BellaVan.Core;
    using BellaVan.Forms_Report;

    /// <summary>Settings of the booking module: terminology, rules, reservations per provider and the recurring weekly schedule.</summary>
    internal sealed class frmApptSettings : frmJaltelin
    {
        public frmApptSettings()
        {
            this.ModernFields = false;
            this.KeyPreview = true;
            this.Text = "تنظیمات " + ApptText.Section;
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // Clamps the preferred size to the screen's working area. For example, a 1366×768
            // working area gives a client size of 1260×738.
            this.ClientSize = new Size(Math.Min(1260, area.Width - 20), Math.Min(860, area.Height - 30));
            this.MinimumSize = new Size(1040, 700);
            this.StartPosition = FormStartPosition.CenterParent;
            this.BackColor = CheckFormKit.PageBack;
            this.ShowInTaskbar = false;
            this.MinimizeBox = false;
            this.RightToLeft = RightToLeft.Yes;
            // Builds every page in the constructor, so all the editing controls exist before
            // OnLoad fills them.
            this.BuildLayout();
            FormStyler.StyleShell(this);
        }

        /// <summary>
        /// True for the main user or for either of two permission keys. It is read again on each
        /// access, so every save path checks the current access rights instead of a cached value.
        /// </summary>
        private static bool CanEdit
        {
            get { return clsAccess.IsMain || clsAccess.Can("appt.settings") || clsAccess.Can("tools.settings.open"); }
        }

        /// <summary>
        /// The settings last loaded or saved. SaveSettings builds a fresh object and assigns it
        /// here only after the save succeeds.
        /// </summary>
        private ApptSettings s;
        /// <summary>
        /// Makes the body of OnLoad run once, even if the load event is raised again.
        /// </summary>
        private bool placed;
        /// <summary>
        /// Set while code refills grids and combos. The provider grid's SelectionChanged and the
        /// preset combo's SelectedIndexChanged ignore their events while it is true, so code-driven
        /// changes don't reload the editor or overwrite the label boxes.
        /// </summary>
        private bool loading;
        private StatsTabs tabs;
        private Panel host;
        private Label lblMessage;
        /// <summary>
        /// Kept in the same order as the tabs: entry i is the page shown when tab i is selected.
        /// </summary>
        private readonly List<Control> pages = new List<Control>();

        private void BuildLayout()
        {
            Color accent = ApptUi.Accent;
            this.tabs = new StatsTabs { Dock = DockStyle.Fill, Margin = new Padding(0, 6, 0, 0) };
            this.host = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, Margin = new Padding(0) };
            // These four calls fix the tab indices: 0 providers, 1 off days, 2 general, 3
            // messages. ShowPage depends on the pages list and the tab strip following this same
            // order.
            this.AddPage(ApptText.Providers, '\uE716', accent, this.BuildProvidersPage());
            this.AddPage("تعطیلی", '\uE787', Color.FromArgb(234, 88, 12), this.BuildOffPage());
            this.AddPage("عمومی", '\uE713', CheckFormKit.Teal, this.BuildGeneralPage());
            this.AddPage("پیام\u200cها", '\uEA8F', Color.FromArgb(22, 163, 74), this.BuildMessagePage());
            // Page switching is driven only by the tab strip's selection event. No page is
            // rebuilt; ShowPage only changes visibility.
            this.tabs.SelectedChanged += delegate { this.ShowPage(); };
            TableLayoutPanel shell = CheckFormKit.Root(48, 0);
            shell.Controls.Add(this.tabs, 0, 0);
            shell.Controls.Add(this.host, 0, 1);
            this.lblMessage = new Label();
            // F2 also reaches SaveSettings through ProcessCmdKey, so the button and the key share
            // one path.
            Button btnSave = CheckFormKit.NewButton("ذخیره تنظیمات" + Environment.NewLine + "(F2)", true);
            btnSave.Width = 160;
            btnSave.Click += delegate { this.SaveSettings(); };
            Button btnClose = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false);
            btnClose.Width = 120;
            btnClose.Click += delegate { this.Close(); };
            this.Controls.Add(shell);
            this.Controls.Add(CheckFormKit.Footer(this.lblMessage, new[] { btnSave, btnClose }));
            this.Controls.Add(CheckFormKit.Banner(this.Text, ApptText.Providers + "، برنامه و تعداد " + ApptText.Bookings
                + " هر روز، تعطیلی، نام\u200cهای بخش، رسید و پیام\u200cها   •   F2 ذخیره", "\uE713", accent));
        }

        /// <summary>
        /// Only the first page added starts visible; each later page stays hidden until ShowPage
        /// selects it. The page is added to the host and to the tab strip together, which keeps
        /// their indices aligned.
        /// </summary>
        private void AddPage(string title, char glyph, Color color, Control page)
        {
            page.Dock = DockStyle.Fill;
            page.Visible = this.pages.Count == 0;
            this.pages.Add(page);
            this.host.Controls.Add(page);
            this.tabs.Add(title, glyph, color);
        }

        /// <summary>
        /// Makes exactly one page visible when the selected index is in range. With four pages and
        /// SelectedIndex 2, only the general page shows. An index of -1 or one past the end hides
        /// all pages.
        /// </summary>
        private void ShowPage()
        {
            for (int i = 0; i < this.pages.Count; i++)
            {
                this.pages[i].Visible = i == this.tabs.SelectedIndex;
            }
        }

        #region 'Providers'

        private DataGridView grdProviders;
        private DataGridView grdShifts;
        private CheckBox chkActive;
        private TextBox txtAdvance, txtNotice, txtTitle, txtNotes, txtProduct;
        private TextBox txtTplStart, txtTplEnd, txtTplCap;
        /// <summary>
        /// Indexed by the numeric DayOfWeek value, not by display position. The loops below map
        /// display order to this index through ApptTime.WeekOrder.
        /// </summary>
        private readonly CheckBox[] chkDays = new CheckBox[7];
        /// <summary>
        /// The product chosen for the provider being edited. It is kept apart from txtProduct
        /// because that box shows only the product name. Zero means no product.
        /// </summary>
        private long productId;
        /// <summary>
        /// The providers from the last LoadProviders call. LoadOffs looks up provider names in this
        /// list, so providers must be loaded before off periods, as OnLoad does.
        /// </summary>
        private List<ApptProvider> providers = new List<ApptProvider>();

        /// <summary>
        /// The provider shown in the editor, taken from the grid's current row by ShowProvider.
        /// SaveProvider copies its ProviderID and SalesManID, so edits are written for the provider
        /// selected when ShowProvider last ran.
        /// </summary>
        private ApptProvider current;

        private Control BuildProvidersPage()
        {
            Color accent = ApptUi.Accent;
            Panel left = CheckFormKit.Card(ApptText.Providers, new Label(), accent);
            this.grdProviders = CheckFormKit.Grid();
            CheckFormKit.AddColumn(this.grdProviders, "clmName", "نام", 150).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            InstallmentUi.NumberColumn(this.grdProviders, "clmWeek", "نوبت هفته", 80);
            InstallmentUi.NumberColumn(this.grdProviders, "clmActive", "وضعیت", 70);
            // LoadProviders clears and refills this grid, which raises SelectionChanged. The
            // loading check skips those events, and callers run ShowProvider themselves once the
            // grid is settled.
            this.grdProviders.SelectionChanged += delegate { if (!this.loading) { this.ShowProvider(); } };
            Panel body = CheckFormKit.CardBody(left);
            var row = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 46,
                FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes,
                BackColor = Color.White,
                Padding = new Padding(0, 4, 0, 0)
            };
            // Providers are created only from existing salespeople; see AddProvider.
            var addJob = new KitButton("افزودن از فروشنده/ویزیتور", null, "", true, accent) { Width = 230, Margin = new Padding(4, 0, 4, 0) };
            addJob.Click += delegate { this.AddProvider(); };
            var removeJob = new KitButton("حذف", null, "", false, CheckFormKit.Danger) { Width = 80, Margin = new Padding(4, 0, 4, 0) };
            removeJob.Click += delegate { this.RemoveProvider(); };
            row.Controls.AddRange(new Control[] { addJob, removeJob });
            body.Controls.Add(this.grdProviders);
            body.Controls.Add(row);

            SettingsCard info = InstallmentUi.Card("مشخصات و محدودیت\u200cها");
            TableLayoutPanel grid = InstallmentUi.FieldGrid(info, 6, 2);
            this.chkActive = InstallmentUi.Check("فعال (نوبت می\u200Cگیرد)", true);
            this.txtAdvance = InstallmentUi.NumberBox(4);
            this.txtNotice = InstallmentUi.NumberBox(5);
            this.txtTitle = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 100 };
            // Read-only and opened by clicking. Only PickProduct changes the value, which keeps
            // productId and the shown name in step.
            this.txtProduct = new TextBox { ReadOnly = true, RightToLeft = RightToLeft.Yes, Cursor = Cursors.Hand, BackColor = Color.White };
            this.txtProduct.Click += delegate { this.PickProduct(); };
            this.txtNotes = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 400 };
            InstallmentUi.Field(grid, "تخصص / عنوان", this.txtTitle, 0, 0, 2);
            InstallmentUi.Field(grid, "نوبت تا چند روز آینده (۰ = نامحدود)", this.txtAdvance, 2, 0, 2);
            InstallmentUi.Field(grid, "حداقل فاصله\u200Cی ثبت تا شروع (دقیقه)", this.txtNotice, 4, 0, 2);
            InstallmentUi.Field(grid, "خدمت پیش\u200Cفرض برای فاکتور (کلیک برای انتخاب)", this.txtProduct, 0, 1, 3);
            InstallmentUi.Field(grid, "توضیحات", this.txtNotes, 3, 1, 2);
            InstallmentUi.CheckCell(grid, 5, 1, 1, new[] { this.chkActive });

            SettingsCard shift = InstallmentUi.Card("افزودن برنامه: روزها، ساعت کار و تعداد " + ApptText.Booking);
            TableLayoutPanel shiftGrid = InstallmentUi.FieldGrid(shift, 6, 2);
            FlowLayoutPanel days = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes,
                BackColor = Color.White,
                Padding = new Padding(0, 4, 0, 0),
                WrapContents = false
            };
            // Walks the days in display order but stores each check box under its DayOfWeek value.
            // The first five displayed days start checked.
            for (int i = 0; i < 7; i++)
            {
                DayOfWeek day = ApptTime.WeekOrder[i];
                this.chkDays[(int)day] = InstallmentUi.Check(ApptTime.DayName(day), i < 5);
                this.chkDays[(int)day].Margin = new Padding(0, 0, 14, 0);
                days.Controls.Add(this.chkDays[(int)day]);
            }
            shiftGrid.Controls.Add(days, 0, 0);
            shiftGrid.SetColumnSpan(days, 6);
            // The start and end default values are minute counts formatted by ApptTime.Text.
            // AddShifts reads them back with ApptTime.Parse.
            this.txtTplStart = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, Text = ApptTime.Text(480), MaxLength = 5 };
            this.txtTplEnd = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, Text = ApptTime.Text(720), MaxLength = 5 };
            this.txtTplCap = InstallmentUi.NumberBox(3);
            // The default capacity goes through clsDigits.Convert so it matches how other numbers
            // are shown; ParseNumber reads it back.
            this.txtTplCap.Text = clsDigits.Convert("12");
            var addShift = new KitButton("افزودن به برنامه", null, "", true, accent);
            addShift.Click += delegate { this.AddShifts(); };
            InstallmentUi.Field(shiftGrid, "از ساعت", this.txtTplStart, 0, 1, 1);
            InstallmentUi.Field(shiftGrid, "تا ساعت", this.txtTplEnd, 1, 1, 1);
            InstallmentUi.Field(shiftGrid, "تعداد " + ApptText.Booking + " این بازه", this.txtTplCap, 2, 1, 1);
            shiftGrid.Controls.Add(addShift, 3, 1);
            shiftGrid.SetColumnSpan(addShift, 2);
            addShift.Margin = new Padding(8, 22, 8, 2);
            addShift.Dock = DockStyle.Top;
            addShift.Height = 38;

            Panel tableCard = CheckFormKit.Card("برنامه\u200Cی هفتگی (هر ردیف یک بازه)", new Label(), accent);
            this.grdShifts = CheckFormKit.Grid();
            // The grid is made editable. Only the columns named in the loop below are switched to
            // editable, and the slot column stays computed.
            this.grdShifts.ReadOnly = false;
            this.grdShifts.AllowUserToAddRows = false;
            var dayColumn = new DataGridViewComboBoxColumn { Name = "clmDay", HeaderText = "روز", Width = 120, FlatStyle = FlatStyle.Flat };
            foreach (DayOfWeek day in ApptTime.WeekOrder)
            {
                dayColumn.Items.Add(ApptTime.DayName(day));
            }
            this.grdShifts.Columns.Add(dayColumn);
            InstallmentUi.NumberColumn(this.grdShifts, "clmStart", "از ساعت", 90);
            InstallmentUi.NumberColumn(this.grdShifts, "clmEnd", "تا ساعت", 90);
            InstallmentUi.NumberColumn(this.grdShifts, "clmCap", "تعداد نوبت", 90);
            // Minutes per booking is derived from start, end and capacity. RefreshSlotColumn
            // recalculates it; it is never typed in or saved.
            InstallmentUi.NumberColumn(this.grdShifts, "clmSlot", "هر نوبت (دقیقه)", 110).ReadOnly = true;
            CheckFormKit.AddColumn(this.grdShifts, "clmTitle", "عنوان (صبح، عصر)", 150).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            foreach (string name in new[] { "clmStart", "clmEnd", "clmCap", "clmTitle" })
            {
                this.grdShifts.Columns[name].ReadOnly = false;
            }
            // After any cell edit, every row's slot length is recomputed, so a changed start, end
            // or capacity updates at once.
            this.grdShifts.CellEndEdit += delegate { this.RefreshSlotColumn(); };
            Panel tableBody = CheckFormKit.CardBody(tableCard);
            var tableRow = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 46,
                FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes,
                BackColor = Color.White,
                Padding = new Padding(0, 4, 0, 0)
            };
            var removeRow = new KitButton("حذف ردیف", null, "", false, CheckFormKit.Danger) { Width = 120, Margin = new Padding(4, 0, 4, 0) };
            // Removes the row from the grid only. Nothing is stored until the provider is saved.
            removeRow.Click += delegate
            {
                if (this.grdShifts.CurrentRow != null)
                {
                    this.grdShifts.Rows.Remove(this.grdShifts.CurrentRow);
                }
            };
            // Ctrl+S reaches the same SaveProvider call through ProcessCmdKey.
            var saveProvider = new KitButton("ذخیره این " + ApptText.Provider, "Ctrl+S", "", true, accent) { Width = 210, Margin = new Padding(4, 0, 4, 0) };
            saveProvider.Click += delegate { this.SaveProvider(); };
            tableRow.Controls.AddRange(new Control[] { saveProvider, removeRow });
            tableBody.Controls.Add(this.grdShifts);
            tableBody.Controls.Add(tableRow);

            var right = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = CheckFormKit.PageBack,
                ColumnCount = 1,
                RowCount = 3,
                Margin = new Padding(0)
            };
            right.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            // The info and schedule-template cards get fixed heights of 190 each; the weekly table
            // takes the remaining height.
            right.RowStyles.Add(new RowStyle(SizeType.Absolute, 190));
            right.RowStyles.Add(new RowStyle(SizeType.Absolute, 190));
            right.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            right.Controls.Add(info, 0, 0);
            right.Controls.Add(shift, 0, 1);
            right.Controls.Add(tableCard, 0, 2);
            // The provider list has a fixed 340-pixel column; the editor on the other side fills
            // the rest of the width.
            return new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = CheckFormKit.PageBack,
                RightToLeft = RightToLeft.Yes,
                ColumnCount = 2,
                RowCount = 1,
                Padding = new Padding(10, 4, 10, 0),
                ColumnStyles = { new ColumnStyle(SizeType.Absolute, 340), new ColumnStyle(SizeType.Percent, 100) },
                RowStyles = { new RowStyle(SizeType.Percent, 100) },
                Controls = { { left, 0, 0 }, { right, 1, 0 } }
            };
        }

        /// <summary>
        /// Returns null when no row is current or when the row's Tag is not an ApptProvider.
        /// </summary>
        private ApptProvider SelectedProvider
        {
            get { return this.grdProviders.CurrentRow == null ? null : this.grdProviders.CurrentRow.Tag as ApptProvider; }
        }

        /// <summary>
        /// Rebuilds the editor from the selected provider. It always clears the schedule grid
        /// first, then enables the inputs only when a provider is selected. With no selection it
        /// clears the text fields and productId but leaves the check box and number boxes as they
        /// were, disabled.
        /// </summary>
        private void ShowProvider()
        {
            this.current = this.SelectedProvider;
            this.grdShifts.Rows.Clear();
            bool has = this.current != null;
            foreach (Control c in new Control[] { this.chkActive, this.txtAdvance, this.txtNotice, this.txtTitle, this.txtProduct, this.txtNotes,
                this.txtTplStart, this.txtTplEnd, this.txtTplCap, this.grdShifts })
            {
                c.Enabled = has;
            }
            if (!has)
            {
                this.txtNotes.Text = this.txtProduct.Text = this.txtTitle.Text = "";
                this.productId = 0;
                return;
            }
            this.chkActive.Checked = this.current.Active;
            this.txtAdvance.Text = Num(this.current.AdvanceDays);
            this.txtNotice.Text = Num(this.current.MinNoticeMin);
            this.txtTitle.Text = this.current.Title;
            this.txtNotes.Text = this.current.Notes;
            this.productId = this.current.ProductID;
            this.txtProduct.Text = ProductName(this.productId);
            // Sorts rows by the weekday's position in WeekOrder, then by start minute. The table
            // then follows the same week order as the day check boxes, and two ranges on one day
            // appear earliest first.
            foreach (ApptShift shift in this.current.Shifts.OrderBy(x => Array.IndexOf(ApptTime.WeekOrder, (DayOfWeek)x.WeekDay)).ThenBy(x => x.StartMin))
            {
                this.AddShiftRow(shift.WeekDay, shift.StartMin, shift.EndMin, shift.Capacity, shift.Title);
            }
        }

        /// <summary>
        /// Returns an empty string for an ID of zero or less, for a product not found, or for any
        /// exception during the read. A failed lookup therefore shows an empty box instead of
        /// stopping the form.
        /// </summary>
        private static string ProductName(long id)
        {
            if (id <= 0)
            {
                return "";
            }
            try
            {
                return Db.Read(db => db.TblProducts.Where(p => p.ProductID == id).Select(p => p.ProductName).FirstOrDefault()) ?? "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Changes productId only when the dialog returns OK with a product whose ID is positive.
        /// Cancelling keeps the previous choice. The choice is stored only when the provider is
        /// saved.
        /// </summary>
        private void PickProduct()
        {
            if (this.current == null)
            {
                return;
            }
            using (var pick = new frmSearchProduct())
            {
                pick.lblTitr.Text = "خدمت (کالا) پیش\u200Cفرض را انتخاب کنید";
                if (pick.ShowDialog(this) == DialogResult.OK && pick.TblProductInstance != null && pick.TblProductInstance.ProductID > 0)
                {
                    this.productId = pick.TblProductInstance.ProductID;
                    this.txtProduct.Text = (pick.TblProductInstance.ProductName ?? "").Trim();
                }
            }
        }

        /// <summary>
        /// Writes display text: the day name, formatted times and converted digits. SaveProvider
        /// later parses these same cells back. Each call recomputes the slot column for all rows,
        /// so loading n shifts recomputes it n times.
        /// </summary>
        private void AddShiftRow(int weekDay, int start, int end, int cap, string title)
        {
            int index = this.grdShifts.Rows.Add();
            DataGridViewRow row = this.grdShifts.Rows[index];
            row.Cells["clmDay"].Value = ApptTime.DayName((DayOfWeek)weekDay);
            row.Cells["clmStart"].Value = ApptTime.Text(start);
            row.Cells["clmEnd"].Value = ApptTime.Text(end);
            row.Cells["clmCap"].Value = clsDigits.Convert(cap.ToString(CultureInfo.InvariantCulture));
            row.Cells["clmTitle"].Value = title ?? "";
            this.RefreshSlotColumn();
        }

        /// <summary>
        /// Slot length is (end − start) / capacity, shown with at most one decimal. For example,
        /// start 480, end 720 and capacity 12 give 240 / 12 = "20"; capacity 7 gives 34.28… shown
        /// as "34.3". The cell is left empty when a time fails to parse (negative), end is not
        /// after start, or capacity is not positive.
        /// </summary>
        private void RefreshSlotColumn()
        {
            foreach (DataGridViewRow row in this.grdShifts.Rows)
            {
                int start = ApptTime.Parse(Convert.ToString(row.Cells["clmStart"].Value));
                int end = ApptTime.Parse(Convert.ToString(row.Cells["clmEnd"].Value));
                // ParseNumber takes a TextBox, so a temporary one wraps the cell text.
                // SaveProvider reads capacity the same way.
                int cap = (int)InstallmentUi.ParseNumber(new TextBox { Text = Convert.ToString(row.Cells["clmCap"].Value) });
                row.Cells["clmSlot"].Value = start >= 0 && end > start && cap > 0
                    ? clsDigits.Convert((((double)(end - start)) / cap).ToString("0.#", CultureInfo.InvariantCulture))
                    : "";
            }
        }

        /// <summary>
        /// Adds the template range as one row for each checked day, in display order. Rows already
        /// in the grid are left as they are, and nothing is saved until SaveProvider.
        /// </summary>
        private void AddShifts()
        {
            int start = ApptTime.Parse(this.txtTplStart.Text);
            int end = ApptTime.Parse(this.txtTplEnd.Text);
            int cap = (int)InstallmentUi.ParseNumber(this.txtTplCap);
            if (start < 0 || end <= start)
            {
                this.Warn("ساعت شروع و پایان درست نیست.");
                return;
            }
            // Capacity must lie between 1 and the number of minutes in the range. For 480–720 that
            // allows 1 to 240, so each booking gets at least one minute.
            if (cap <= 0 || cap > end - start)
            {
                this.Warn("تعداد " + ApptText.Booking + " باید بین ۱ و دقیقه\u200Cهای بازه باشد.");
                return;
            }
            int added = 0;
            foreach (DayOfWeek day in ApptTime.WeekOrder)
            {
                if (this.chkDays[(int)day].Checked)
                {
                    this.AddShiftRow((int)day, start, end, cap, "");
                    added++;
                }
            }
            // This warning comes after the loop; when it shows, no row has been added.
            if (added == 0)
            {
                this.Warn("حداقل یک روز را تیک بزنید.");
                return;
            }
            this.lblMessage.ForeColor = CheckFormKit.Muted;
            this.lblMessage.Text = "برنامه به جدول اضافه شد؛ با «ذخیره\u200Cی این " + ApptText.Provider + "» ثبت می\u200Cشود.";
        }

        /// <summary>
        /// Builds a new provider from the editor and the schedule grid and passes it to
        /// clsAppt.SaveProvider. The call happens only after every row parses, so one bad row saves
        /// nothing.
        /// </summary>
        private void SaveProvider()
        {
            if (this.current == null)
            {
                return;
            }
            if (!CanEdit)
            {
                this.Warn("اجازه\u200Cی ذخیره\u200Cی تنظیمات را ندارید.");
                return;
            }
            // Commits a cell that is still being edited; otherwise its new value would not be in
            // the cell when the rows are read below.
            if (this.grdShifts.IsCurrentCellInEditMode)
            {
                this.grdShifts.EndEdit();
            }
            // Negative values typed into the advance-days and notice boxes are raised to zero.
            var provider = new ApptProvider
            {
                ProviderID = this.current.ProviderID,
                SalesManID = this.current.SalesManID,
                Active = this.chkActive.Checked,
                AdvanceDays = (int)Math.Max(0, InstallmentUi.ParseNumber(this.txtAdvance)),
                MinNoticeMin = (int)Math.Max(0, InstallmentUi.ParseNumber(this.txtNotice)),
                Title = this.txtTitle.Text.Trim(),
                Notes = this.txtNotes.Text.Trim(),
                ProductID = this.productId
            };
            foreach (DataGridViewRow row in this.grdShifts.Rows)
            {
                string dayName = Convert.ToString(row.Cells["clmDay"].Value);
                int day = -1;
                // Turns the displayed day name back into a DayOfWeek value by comparing it with
                // each DayName. A name that matches none leaves day at -1, and the row check below
                // rejects it.
                foreach (DayOfWeek candidate in ApptTime.WeekOrder)
                {
                    if (ApptTime.DayName(candidate) == dayName)
                    {
                        day = (int)candidate;
                    }
                }
                int start = ApptTime.Parse(Convert.ToString(row.Cells["clmStart"].Value));
                int end = ApptTime.Parse(Convert.ToString(row.Cells["clmEnd"].Value));
                int cap = (int)InstallmentUi.ParseNumber(new TextBox { Text = Convert.ToString(row.Cells["clmCap"].Value) });
                // Unlike AddShifts, this check does not limit capacity to the range length; it
                // only requires a positive capacity. The row number in the message is 1-based.
                if (day < 0 || start < 0 || end <= start || cap <= 0)
                {
                    this.Warn("ردیف " + clsDigits.Convert((row.Index + 1).ToString(CultureInfo.InvariantCulture)) + " برنامه کامل یا درست نیست.");
                    return;
                }
                provider.Shifts.Add(new ApptShift
                {
                    WeekDay = day,
                    StartMin = start,
                    EndMin = end,
                    Capacity = cap,
                    Title = Convert.ToString(row.Cells["clmTitle"].Value) ?? ""
                });
            }
            // Returns null on success, or an error text that is shown in the footer label.
            string error = clsAppt.SaveProvider(provider);
            if (error != null)
            {
                this.Warn(error);
                return;
            }
            // LoadProviders replaces the row objects, so the saved provider is found again by its
            // ID. Setting CurrentCell raises SelectionChanged, which loads the editor. The
            // explicit ShowProvider also covers the case where no row matches.
            int keep = provider.ProviderID;
            this.LoadProviders();
            foreach (DataGridViewRow row in this.grdProviders.Rows)
            {
                if (((ApptProvider)row.Tag).ProviderID == keep)
                {
                    this.grdProviders.CurrentCell = row.Cells[0];
                }
            }
            this.ShowProvider();
            this.lblMessage.ForeColor = CheckFormKit.Success;
            this.lblMessage.Text = "ذخیره شد.";
        }

        /// <summary>
        /// Lets the user pick one salesperson who is not yet a provider and saves that person at
        /// once as a new provider: active, 60 advance days and an empty schedule. The user then
        /// adds schedule rows and saves again.
        /// </summary>
        private void AddProvider()
        {
            if (!CanEdit)
            {
                this.Warn("اجازه\u200Cی تغییر تنظیمات را ندارید.");
                return;
            }
            List<KeyValuePair<int, string>> free = clsAppt.FreeSalesmen();
            if (free.Count == 0)
            {
                AppMessageBox.Show(this, "فروشنده یا ویزیتور فعالی که هنوز " + ApptText.Provider + " نشده باشد وجود ندارد.\n\nابتدا از «تعاریف ← فروشنده/ویزیتور» فرد را تعریف کنید.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Returns a position in the free list, or a negative value when the user cancels.
            int index = frmApptPick.Pick(this, ApptText.Provider + " جدید", "از فهرست فروشنده/ویزیتورهای دفتر انتخاب کنید", free.Select(f => f.Value).ToList());
            if (index < 0)
            {
                return;
            }
            var provider = new ApptProvider { SalesManID = free[index].Key, Active = true, AdvanceDays = 60, Title = "", Notes = "" };
            string error = clsAppt.SaveProvider(provider);
            if (error != null)
            {
                this.Warn(error);
                return;
            }
            // The new row is found by the ProviderID read from the object after SaveProvider
            // returns.
            int keep = provider.ProviderID;
            this.LoadProviders();
            foreach (DataGridViewRow row in this.grdProviders.Rows)
            {
                if (((ApptProvider)row.Tag).ProviderID == keep)
                {
                    this.grdProviders.CurrentCell = row.Cells[0];
                }
            }
            this.ShowProvider();
            this.lblMessage.ForeColor = CheckFormKit.Muted;
            this.lblMessage.Text = "حالا روزها و تعداد " + ApptText.Booking + " را اضافه و ذخیره کنید.";
        }

        /// <summary>
        /// Returns silently when nothing is selected or the user lacks permission. Other editing
        /// actions show a warning in that case. The confirmation defaults to the second button.
        /// </summary>
        private void RemoveProvider()
        {
            if (this.current == null || !CanEdit)
            {
                return;
            }
            if (AppMessageBox.Show(this, "«" + this.current.Name + "» از " + ApptText.Providers + " نوبت\u200Cدهی حذف شود؟\n\nاگر "
                + ApptText.Booking + " ثبت\u200Cشده داشته باشد فقط غیرفعال می\u200Cشود تا سابقه بماند.", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }
            // The returned flag chooses the footer text: true means the provider was removed,
            // false means it was only made inactive.
            bool hard = clsAppt.DeleteProvider(this.current.ProviderID);
            this.LoadProviders();
            this.ShowProvider();
            this.lblMessage.ForeColor = CheckFormKit.Muted;
            this.lblMessage.Text = hard ? "حذف شد." : "به\u200Cخاطر سابقه\u200Cی نوبت\u200Cها فقط غیرفعال شد.";
        }

        #endregion

        #region 'Off days'

        private DataGridView grdOffs;
        private ComboBox cmbOffProvider;
        private ObvaVo.Windows.Forms.MaskedTextBox mskOffFrom;
        private ObvaVo.Windows.Forms.MaskedTextBox mskOffTo;
        private TextBox txtOffStart, txtOffEnd, txtOffReason;
        /// <summary>
        /// The off periods from the last LoadOffs call. Each grid row's Tag holds its ApptOff, and
        /// SelectedOff reads that Tag.
        /// </summary>
        private List<ApptOff> offs = new List<ApptOff>();

        private Control BuildOffPage()
        {
            Color accent = Color.FromArgb(234, 88, 12);
            SettingsCard form = InstallmentUi.Card("ثبت تعطیلی یا مرخصی");
            TableLayoutPanel grid = InstallmentUi.FieldGrid(form, 6, 2);
            // Item 0 is a plain string meaning the whole business; the other items are
            // ApptProvider objects. AddOff casts the selected item with "as", so the string gives
            // ProviderID 0.
            this.cmbOffProvider = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.5F) };
            this.mskOffFrom = InstallmentUi.DateBox();
            this.mskOffTo = InstallmentUi.DateBox();
            this.txtOffStart = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 5 };
            this.txtOffEnd = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 5 };
            this.txtOffReason = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 200 };
            var add = new KitButton("ثبت تعطیلی", null, "", true, accent);
            add.Click += delegate { this.AddOff(); };
            InstallmentUi.Field(grid, ApptText.Provider, this.cmbOffProvider, 0, 0, 2);
            InstallmentUi.Field(grid, "از تاریخ", this.mskOffFrom, 2, 0, 1);
            InstallmentUi.Field(grid, "تا تاریخ", this.mskOffTo, 3, 0, 1);
            InstallmentUi.Field(grid, "از ساعت (خالی = تمام روز)", this.txtOffStart, 4, 0, 1);
            InstallmentUi.Field(grid, "تا ساعت", this.txtOffEnd, 5, 0, 1);
            InstallmentUi.Field(grid, "علت (در پیام می\u200Cآید)", this.txtOffReason, 0, 1, 4);
            grid.Controls.Add(add, 4, 1);
            grid.SetColumnSpan(add, 2);
            add.Margin = new Padding(8, 22, 8, 2);
            add.Dock = DockStyle.Top;
            add.Height = 38;

            Panel list = CheckFormKit.Card("تعطیلی\u200Cها و مرخصی\u200Cهای پیش رو", new Label(), accent);
            this.grdOffs = CheckFormKit.Grid();
            CheckFormKit.AddColumn(this.grdOffs, "clmProvider", ApptText.Provider, 180);
            InstallmentUi.NumberColumn(this.grdOffs, "clmFrom", "از", 100);
            InstallmentUi.NumberColumn(this.grdOffs, "clmTo", "تا", 100);
            InstallmentUi.NumberColumn(this.grdOffs, "clmTime", "ساعت", 130);
            CheckFormKit.AddColumn(this.grdOffs, "clmReason", "علت", 200).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            InstallmentUi.NumberColumn(this.grdOffs, "clmAffected", "نوبت\u200Cهای درگیر", 110);
            Panel body = CheckFormKit.CardBody(list);
            var row = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 46,
                FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes,
                BackColor = Color.White,
                Padding = new Padding(0, 4, 0, 0)
            };
            var move = new KitButton("جابه\u200Cجایی گروهی نوبت\u200Cهای درگیر", null, "", false, accent) { Width = 260, Margin = new Padding(4, 0, 4, 0) };
            move.Click += delegate { this.MoveAffected(); };
            var remove = new KitButton("حذف تعطیلی", null, "", false, CheckFormKit.Danger) { Width = 130, Margin = new Padding(4, 0, 4, 0) };
            remove.Click += delegate { this.DeleteOff(); };
            row.Controls.AddRange(new Control[] { move, remove });
            body.Controls.Add(this.grdOffs);
            body.Controls.Add(row);
            return new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = CheckFormKit.PageBack,
                RightToLeft = RightToLeft.Yes,
                ColumnCount = 1,
                RowCount = 2,
                Padding = new Padding(10, 4, 10, 0),
                ColumnStyles = { new ColumnStyle(SizeType.Percent, 100) },
                RowStyles = { new RowStyle(SizeType.Absolute, 190), new RowStyle(SizeType.Percent, 100) },
                Controls = { { form, 0, 0 }, { list, 0, 1 } }
            };
        }

        /// <summary>
        /// Lists off periods starting from 30 days before today, each with the count of bookings it
        /// affects. An exception while counting leaves that row's count at 0 rather than stopping
        /// the list. A count above zero is shown in the danger colour.
        /// </summary>
        private void LoadOffs()
        {
            this.offs = clsAppt.LoadAllOffs(DateTime.Today.AddDays(-30));
            this.grdOffs.Rows.Clear();
            foreach (ApptOff o in this.offs)
            {
                int affected = 0;
                try
                {
                    affected = clsAppt.AffectedBy(o).Count;
                }
                catch (Exception)
                {
                }
                ApptProvider pr = this.providers.FirstOrDefault(x => x.ProviderID == o.ProviderID);
                // ProviderID 0 is shown as the whole business. A provider missing from the loaded
                // list, such as one removed since, leaves the name cell empty.
                int index = this.grdOffs.Rows.Add(o.ProviderID == 0 ? "همه" : pr == null ? "" : pr.Name,
                    ApptUi.Date(o.FromDate), ApptUi.Date(o.ToDate),
                    o.WholeDay ? "تمام روز" : ApptTime.Text(o.StartMin.Value) + " تا " + ApptTime.Text(o.EndMin.Value),
                    o.Reason, ApptUi.Num(affected));
                this.grdOffs.Rows[index].Tag = o;
                if (affected > 0)
                {
                    this.grdOffs.Rows[index].Cells["clmAffected"].Style.ForeColor = CheckFormKit.Danger;
                }
            }
        }

        /// <summary>
        /// Returns null when no row is current or when the row's Tag is not an ApptOff.
        /// </summary>
        private ApptOff SelectedOff { get { return this.grdOffs.CurrentRow == null ? null : this.grdOffs.CurrentRow.Tag as ApptOff; } }

        /// <summary>
        /// Validates the date range and the optional time range, saves the off period, and reports
        /// how many existing bookings fall inside it. Bookings are not moved here; that is left to
        /// MoveAffected.
        /// </summary>
        private void AddOff()
        {
            if (!CanEdit)
            {
                this.Warn("اجازه\u200Cی تغییر تنظیمات را ندارید.");
                return;
            }
            DateTime from, to;
            // Both dates must read and the end may not be before the start. A one-day period has
            // equal dates.
            if (!InstallmentUi.ReadDate(this.mskOffFrom, out from) || !InstallmentUi.ReadDate(this.mskOffTo, out to) || to < from)
            {
                this.Warn("تاریخ شروع و پایان تعطیلی را درست وارد کنید.");
                return;
            }
            int? start = null, end = null;
            // Leaving both time boxes empty means the whole day. If either box has text, both are
            // parsed and must give start < end.
            if (this.txtOffStart.Text.Trim().Length > 0 || this.txtOffEnd.Text.Trim().Length > 0)
            {
                int s = ApptTime.Parse(this.txtOffStart.Text);
                int e = ApptTime.Parse(this.txtOffEnd.Text);
                if (s < 0 || e <= s)
                {
                    this.Warn("ساعت شروع و پایان درست نیست (یا هر دو را خالی بگذارید).");
                    return;
                }
                start = s;
                end = e;
            }
            ApptProvider who = this.cmbOffProvider.SelectedItem as ApptProvider;
            var off = new ApptOff { ProviderID = who == null ? 0 : who.ProviderID, FromDate = from, ToDate = to, StartMin = start, EndMin = end, Reason = this.txtOffReason.Text.Trim() };
            clsAppt.SaveOff(off);
            // Only the reason is cleared; dates, times and the provider stay set for the next
            // entry.
            this.txtOffReason.Text = "";
            this.LoadOffs();
            int hit = clsAppt.AffectedBy(off).Count;
            this.lblMessage.ForeColor = CheckFormKit.Success;
            this.lblMessage.Text = "تعطیلی ثبت شد." + (hit > 0
                ? " " + ApptUi.Num(hit) + " " + ApptText.Booking + " در این بازه هست؛ با «جابه\u200Cجایی گروهی» به روزهای بعد منتقل و به مراجعان خبر داده می\u200Cشود."
                : "");
        }

        /// <summary>
        /// Deletes the selected off period without asking for confirmation. It returns silently
        /// when nothing is selected or the user lacks permission.
        /// </summary>
        private void DeleteOff()
        {
            ApptOff off = this.SelectedOff;
            if (off == null || !CanEdit)
            {
                return;
            }
            clsAppt.DeleteOff(off.OffID);
            this.LoadOffs();
        }

        /// <summary>
        /// Moves each booking affected by the selected off period to the first slot NextFree finds,
        /// starting the day after the period ends, for the same provider. It needs the separate
        /// "appt.move" permission through clsAccess.Demand rather than CanEdit.
        /// </summary>
        private void MoveAffected()
        {
            ApptOff off = this.SelectedOff;
            if (off == null)
            {
                return;
            }
            if (!clsAccess.Demand("appt.move", this))
            {
                return;
            }
            List<ApptBooking> affected = clsAppt.AffectedBy(off);
            if (affected.Count == 0)
            {
                AppMessageBox.Show(this, "نوبت بازی در این بازه نیست.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (AppMessageBox.Show(this, ApptUi.Num(affected.Count) + " " + ApptText.Booking + " در این تعطیلی است.\n\nهر کدام به نزدیک\u200Cترین خانه\u200Cی خالی بعد از تعطیلی (همان " + ApptText.Provider
                + ") منتقل و به " + ApptText.Client + " پیام می\u200Cشود. ادامه می\u200Cدهید؟", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            int done = 0, missed = 0;
            // An empty reason is replaced by a default word, so the move text always has a reason.
            string reason = string.IsNullOrWhiteSpace(off.Reason) ? "تعطیلی" : off.Reason;
            foreach (ApptBooking b in affected)
            {
                // Each booking's provider is read from the store per booking. A provider that
                // cannot be loaded counts the booking as missed.
                ApptProvider provider = clsAppt.LoadProvider(b.ProviderID);
                if (provider == null)
                {
                    missed++;
                    continue;
                }
                // Only the first returned slot is used; an empty result counts as missed.
                List<ApptSlot> free = clsAppt.NextFree(provider, off.ToDate.AddDays(1), 1, 90);
                if (free.Count == 0)
                {
                    missed++;
                    continue;
                }
                // Any Move result whose Ok is false counts as missed, and the loop carries on with
                // the next booking.
                if (clsAppt.Move(b.BookingID, provider.ProviderID, free[0].Date, free[0].StartMin, true, reason, ApptUi.UserId, false, null).Ok)
                {
                    done++;
                }
                else
                {
                    missed++;
                }
            }
            // Reloading recalculates the affected counts, so moved bookings no longer appear in
            // the count.
            this.LoadOffs();
            AppMessageBox.Show(this, ApptUi.Num(done) + " " + ApptText.Booking + " منتقل شد." + (missed > 0
                ? "\n" + ApptUi.Num(missed) + " مورد جای خالی پیدا نکرد یا منتقل نشد؛ از فهرست " + ApptText.Bookings + " دستی جابه\u200Cجا کنید."
                : ""), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion

        #region 'General'

        private Control BuildGeneralPage()
        {
            SettingsCard words = InstallmentUi.Card("نام\u200Cهای بخش (برای هر کسب\u200Cوکار عوض می\u200Cشود)");
            TableLayoutPanel grid = InstallmentUi.FieldGrid(words, 6, 2);
            // Each preset is a string array: item 0 is the name shown in the combo, items 1 to 3
            // are the booking, provider and client labels.
            this.cmbPreset = InstallmentUi.Combo(BellaVan.Classes.ApptSettings.Presets.Select(p => p[0]).ToArray());
            // Choosing a preset overwrites the three label boxes, except while loading. Typing in
            // the boxes does not change the combo.
            this.cmbPreset.SelectedIndexChanged += delegate
            {
                if (!this.loading && this.cmbPreset.SelectedIndex >= 0)
                {
                    string[] p = BellaVan.Classes.ApptSettings.Presets[this.cmbPreset.SelectedIndex];
                    this.txtBooking.Text = p[1];
                    this.txtProvider.Text = p[2];
                    this.txtClient.Text = p[3];
                }
            };
            this.txtBooking = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 30 };
            this.txtProvider = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 30 };
            this.txtClient = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 30 };
            InstallmentUi.Field(grid, "نوع کسب\u200Cوکار (پیشنهاد نام\u200Cها)", this.cmbPreset, 0, 0, 2);
            InstallmentUi.Field(grid, "به «نوبت» چه بگوییم؟", this.txtBooking, 2, 0, 2);
            InstallmentUi.Field(grid, "به «ارائه\u200Cدهنده» چه بگوییم؟", this.txtProvider, 4, 0, 2);
            InstallmentUi.Field(grid, "به «مراجع» چه بگوییم؟", this.txtClient, 0, 1, 2);
            Label note = InstallmentUi.Info(8.5F);
            note.Dock = DockStyle.Fill;
            note.Text = "این نام\u200Cها در منو، صفحه\u200Cها، پیام\u200Cها و رسید جایگزین می\u200Cشوند؛ مثلاً «نوبت / پزشک / بیمار» یا «وقت / آرایشگر / مشتری».";
            grid.Controls.Add(note, 2, 1);
            grid.SetColumnSpan(note, 4);

            SettingsCard rules = InstallmentUi.Card("قواعد رزرو و لیست انتظار");
            TableLayoutPanel ruleGrid = InstallmentUi.FieldGrid(rules, 2, 3);
            this.chkSkipHolidays = InstallmentUi.Check("در تعطیلات رسمی نوبت داده نشود", true);
            this.chkAllowPast = InstallmentUi.Check("کاربر بتواند ساعت گذشته\u200Cی امروز را هم ثبت کند", true);
            this.chkAutoReplace = InstallmentUi.Check("با لغو نوبت، اولین نفر لیست انتظار خودکار جایگزین شود", false);
            this.chkOffer = InstallmentUi.Check("اگر جایگزینی خودکار نیست، خبر خالی\u200Cشدن به منتظرها برود", true);
            this.chkStartup = InstallmentUi.Check("هنگام ورود، " + ApptText.Bookings + " امروز نشان داده شود", true);
            InstallmentUi.CheckCell(ruleGrid, 0, 0, 1, new[] { this.chkSkipHolidays, this.chkAllowPast, this.chkStartup });
            InstallmentUi.CheckCell(ruleGrid, 1, 0, 1, new[] { this.chkAutoReplace, this.chkOffer });
            SettingsCard receipt = InstallmentUi.Card("رسید " + ApptText.Booking);
            TableLayoutPanel receiptGrid = InstallmentUi.FieldGrid(receipt, 6, 2);
            // The selected index is stored as ReceiptMode, so the order of these three options is
            // part of the saved value.
            this.cmbReceipt = InstallmentUi.Combo(new[] { "بعد از ثبت بپرس", "همیشه چاپ کن", "چاپ نکن" });
            this.txtWidth = InstallmentUi.NumberBox(3);
            this.txtFooter = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 300 };
            InstallmentUi.Field(receiptGrid, "چاپ رسید", this.cmbReceipt, 0, 0, 2);
            InstallmentUi.Field(receiptGrid, "عرض کاغذ رسید (میلی\u200Cمتر؛ ۰ = اندازه\u200Cی چاپگر)", this.txtWidth, 2, 0, 2);
            // Stored as InvoiceAfterBooking by index; the option order matters here as well.
            this.cmbInvoiceAfter = InstallmentUi.Combo(new[] { "بعد از ثبت نوبت بپرس: فاکتور صادر شود؟", "بعد از ثبت نوبت مستقیم برو به صدور فاکتور", "بعد از ثبت نوبت فاکتور پیشنهاد نشود" });
            InstallmentUi.Field(receiptGrid, "بعد از نوبت\u200Cگیری", this.cmbInvoiceAfter, 4, 0, 2);
            InstallmentUi.Field(receiptGrid, "متن پایین رسید", this.txtFooter, 0, 1, 6);

            // Four rows are declared but only three cards are placed; the last percent row takes
            // the leftover height.
            return new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = CheckFormKit.PageBack,
                ColumnCount = 1,
                RowCount = 4,
                Padding = new Padding(10, 4, 10, 0),
                ColumnStyles = { new ColumnStyle(SizeType.Percent, 100) },
                RowStyles = { new RowStyle(SizeType.Absolute, 190), new RowStyle(SizeType.Absolute, 154), new RowStyle(SizeType.Absolute, 190), new RowStyle(SizeType.Percent, 100) },
                Controls = { { words, 0, 0 }, { rules, 0, 1 }, { receipt, 0, 2 } }
            };
        }

        #endregion

        #region 'Messages'

        private CheckBox chkNotify, chkSms, chkBale, chkTelegram, chkWhatsApp, chkAll;
        private CheckBox chkConfirm, chkCancel, chkMove, chkReminder, chkProviderNew, chkAgenda;
        private ComboBox cmbTemplate;
        private TextBox txtTemplate;
        /// <summary>
        /// One slot for each cmbTemplate item, in the same order. The text box edits only the slot
        /// at templateIndex, and the others stay in this array until saved.
        /// </summary>
        private readonly string[] templates = new string[9];
        /// <summary>
        /// The slot currently shown in txtTemplate. Its text must be written back before switching
        /// or saving; the combo handler and SaveSettings both do that.
        /// </summary>
        private int templateIndex;

        private Control BuildMessagePage()
        {
            SettingsCard channels = InstallmentUi.Card("کانال و زمان پیام\u200Cها");
            TableLayoutPanel grid = InstallmentUi.FieldGrid(channels, 6, 4);
            this.chkNotify = InstallmentUi.Check("پیام\u200Cهای " + ApptText.Section + " فرستاده شود", true);
            this.chkConfirm = InstallmentUi.Check("تأیید ثبت", true);
            this.chkCancel = InstallmentUi.Check("لغو", true);
            this.chkMove = InstallmentUi.Check("جابه\u200Cجایی", true);
            this.chkReminder = InstallmentUi.Check("یادآوری قبل از " + ApptText.Booking, true);
            this.chkProviderNew = InstallmentUi.Check("خبر به " + ApptText.Provider, true);
            this.chkAgenda = InstallmentUi.Check("برنامه\u200Cی روز برای " + ApptText.Provider, true);
            InstallmentUi.CheckCell(grid, 0, 0, 6, new[] { this.chkNotify });
            var rowA = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes,
                BackColor = Color.White,
                Padding = new Padding(0, 10, 4, 0),
                Margin = new Padding(4, 2, 4, 2)
            };
            foreach (CheckBox c in new[] { this.chkConfirm, this.chkCancel, this.chkMove, this.chkReminder, this.chkProviderNew, this.chkAgenda })
            {
                c.Margin = new Padding(0, 0, 18, 0);
                rowA.Controls.Add(c);
            }
            grid.Controls.Add(rowA, 0, 1);
            grid.SetColumnSpan(rowA, 6);
            this.chkSms = InstallmentUi.Check("پیامک", true);
            this.chkBale = InstallmentUi.Check("بله", true);
            this.chkTelegram = InstallmentUi.Check("تلگرام", true);
            this.chkWhatsApp = InstallmentUi.Check("واتس\u200Cاپ", true);
            this.chkAll = InstallmentUi.Check("ارسال در همه\u200Cی کانال\u200Cها (وگرنه فقط اولین کانال آماده)", false);
            var rowB = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes,
                BackColor = Color.White,
                Padding = new Padding(0, 10, 4, 0),
                Margin = new Padding(4, 2, 4, 2)
            };
            foreach (CheckBox c in new[] { this.chkBale, this.chkTelegram, this.chkWhatsApp, this.chkSms, this.chkAll })
            {
                c.Margin = new Padding(0, 0, 18, 0);
                rowB.Controls.Add(c);
            }
            grid.Controls.Add(rowB, 0, 2);
            grid.SetColumnSpan(rowB, 6);
            this.txtRemind = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 20 };
            this.txtQuietFrom = InstallmentUi.NumberBox(2);
            this.txtQuietTo = InstallmentUi.NumberBox(2);
            this.txtAgendaHour = InstallmentUi.NumberBox(2);
            InstallmentUi.Field(grid, "یادآوری چند ساعت مانده (مثلاً ۲۴،۲)", this.txtRemind, 0, 3, 2);
            InstallmentUi.Field(grid, "ساعت سکوت از (یادآوری نرود)", this.txtQuietFrom, 2, 3, 1);
            InstallmentUi.Field(grid, "تا", this.txtQuietTo, 3, 3, 1);
            InstallmentUi.Field(grid, "برنامه\u200Cی روز ساعت", this.txtAgendaHour, 4, 3, 2);

            SettingsCard body = InstallmentUi.Card("متن پیام\u200Cها");
            body.Padding = new Padding(12, 40, 12, 8);
            this.cmbTemplate = InstallmentUi.Combo(new[] { "تأیید ثبت", "یادآوری", "لغو (درخواست مراجع)", "لغو (از طرف ارائه\u200Cدهنده)", "جابه\u200Cجایی", "خبر خالی\u200Cشدن (لیست انتظار)", "جایگزینی از لیست انتظار", "خبر به ارائه\u200Cدهنده", "برنامه\u200Cی روز ارائه\u200Cدهنده" });
            // Stores the text box into the old slot before moving to the new index. The reverse
            // order would lose the edits made to the template being left.
            this.cmbTemplate.SelectedIndexChanged += delegate
            {
                this.templates[this.templateIndex] = this.txtTemplate.Text;
                this.templateIndex = this.cmbTemplate.SelectedIndex;
                this.txtTemplate.Text = this.templates[this.templateIndex];
            };
            var tplTop = new Panel { Dock = DockStyle.Top, Height = 46, BackColor = Color.White };
            tplTop.Controls.Add(this.cmbTemplate);
            FieldStyler.DecorateFramed(this.cmbTemplate, new Rectangle(0, 2, 320, 38), 38);
            var defaults = CheckFormKit.NewButton("متن پیش\u200Cفرض", false);
            defaults.SetBounds(330, 2, 130, 38);
            // Replaces only the text box contents. The slot array takes the new text on the next
            // switch or save.
            defaults.Click += delegate { this.txtTemplate.Text = DefaultTemplate(this.cmbTemplate.SelectedIndex); };
            tplTop.Controls.Add(defaults);
            // Multiline with AcceptsReturn, so Enter adds a line break in the template instead of
            // acting as a form key.
            this.txtTemplate = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(10F), AcceptsReturn = true };
            Label keys = InstallmentUi.Info(8.25F);
            keys.Dock = DockStyle.Bottom;
            keys.Height = 54;
            // Lists the placeholder keys that may be used in the template text.
            keys.Text = "کلیدها: {نام}  {نوبت}  {ارائه_دهنده}  {روز}  {تاریخ}  {ساعت}  {شماره}  {خدمت}  {علت}  {قبلی_روز}  {قبلی_تاریخ}  {قبلی_ساعت}  {فروشگاه}  {تلفن}  {واحد}";
            var holder = new Panel { Dock = DockStyle.Fill, BackColor = Color.White, Padding = new Padding(0, 4, 0, 4) };
            holder.Controls.Add(this.txtTemplate);
            body.Controls.Add(holder);
            body.Controls.Add(keys);
            // Added in this order so the top bar and key label take their docked edges and the
            // holder fills the space left between them.
            body.Controls.Add(tplTop);

            return new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = CheckFormKit.PageBack,
                RightToLeft = RightToLeft.Yes,
                ColumnCount = 1,
                RowCount = 2,
                Padding = new Padding(10, 4, 10, 0),
                ColumnStyles = { new ColumnStyle(SizeType.Percent, 100) },
                RowStyles = { new RowStyle(SizeType.Absolute, 322), new RowStyle(SizeType.Percent, 100) },
                Controls = { { channels, 0, 0 }, { body, 0, 1 } }
            };
        }

        /// <summary>
        /// Index order matches cmbTemplate. Index 0, and any index outside 1 to 8, returns the
        /// confirmation text.
        /// </summary>
        private static string DefaultTemplate(int index)
        {
            switch (index)
            {
                case 1:
                    return "{نام} عزیز، سلام\nیادآوری {نوبت} شما نزد {ارائه_دهنده}: {روز} {تاریخ} ساعت {ساعت}.\nشماره پیگیری: {شماره}\nدر صورت عدم امکان حضور لطفاً اطلاع دهید.\n{فروشگاه} {تلفن}";
                case 2:
                    return "{نام} عزیز، {نوبت} شما نزد {ارائه_دهنده} برای {روز} {تاریخ} ساعت {ساعت} (شماره {شماره}) لغو شد.\n{فروشگاه} {تلفن}";
                case 3:
                    return "{نام} عزیز، سلام\nمتأسفانه {نوبت} شما نزد {ارائه_دهنده} برای {روز} {تاریخ} ساعت {ساعت} (شماره {شماره}) توسط ما لغو شد.{علت}\nبرای دریافت {نوبت} جدید تماس بگیرید.\n{فروشگاه} {تلفن}";
                case 4:
                    return "{نام} عزیز، سلام\n{نوبت} شما نزد {ارائه_دهنده} از {قبلی_روز} {قبلی_تاریخ} ساعت {قبلی_ساعت} به {روز} {تاریخ} ساعت {ساعت} تغییر کرد.{علت}\nشماره پیگیری: {شماره}\n{فروشگاه} {تلفن}";
                case 5:
                    return "{نام} عزیز، سلام\nیک {نوبت} خالی نزد {ارائه_دهنده} برای {روز} {تاریخ} ساعت {ساعت} پیش آمد. برای رزرو با ما تماس بگیرید.\n{فروشگاه} {تلفن}";
                case 6:
                    return "{نام} عزیز، سلام\nبه\u200Cدلیل خالی شدن زمان، {نوبت} شما نزد {ارائه_دهنده} برای {روز} {تاریخ} ساعت {ساعت} ثبت شد.\nشماره پیگیری: {شماره}\n{فروشگاه} {تلفن}";
                case 7:
                    return "{نوبت} تازه: {نام} - {روز} {تاریخ} ساعت {ساعت} {خدمت}";
                case 8:
                    return "برنامه {نوبت}های امروز ({تاریخ}): {تعداد} مورد\n{فهرست}";
                default:
                    return "{نام} عزیز، سلام\n{نوبت} شما نزد {ارائه_دهنده} برای {روز} {تاریخ} ساعت {ساعت} ثبت شد.\nشماره پیگیری: {شماره}\n{فروشگاه} {تلفن}";
            }
        }

        #endregion

        #region 'Load / save settings'

        /// <summary>
        /// Runs the load steps only once. loading stays true while the grids and combos are filled,
        /// so their events stay quiet. A failure is logged and shown, and the form still opens with
        /// whatever was filled before the error.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!this.placed)
            {
                this.placed = true;
                this.loading = true;
                try
                {
                    this.s = ApptSettings.Load();
                    this.FillSettings();
                    this.LoadProviders();
                    this.LoadOffs();
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "تنظیمات نوبت\u200Cدهی");
                    AppMessageBox.Show("تنظیمات بارگذاری نشد: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                finally
                {
                    this.loading = false;
                }
                // Runs after loading is cleared, so the editor shows the row the provider grid
                // ended on, or is disabled when there are no providers.
                this.ShowProvider();
                // Without edit rights the controls stay usable, but every save path refuses; this
                // notice explains why in advance.
                if (!CanEdit)
                {
                    this.lblMessage.ForeColor = CheckFormKit.Danger;
                    this.lblMessage.Text = "تنظیمات " + ApptText.Section + " را فقط کاربر اصلی یا کاربر دارای دسترسی تنظیمات ثبت می\u200Cکند.";
                }
            }
            base.OnLoad(e);
        }

        private TextBox txtBooking, txtProvider, txtClient;
        private ComboBox cmbPreset;
        private CheckBox chkSkipHolidays, chkAllowPast, chkAutoReplace, chkOffer, chkStartup;
        private ComboBox cmbReceipt, cmbInvoiceAfter;
        private TextBox txtWidth, txtFooter;
        private TextBox txtRemind, txtQuietFrom, txtQuietTo, txtAgendaHour;

        /// <summary>
        /// Formats a number through InstallmentUi.NumberText. Integer settings are widened to
        /// decimal when passed in.
        /// </summary>
        private static string Num(decimal v)
        {
            return InstallmentUi.NumberText(v);
        }

        /// <summary>
        /// Copies the settings object into the general and message controls. It runs while loading
        /// is true, so the preset handler does not overwrite the label boxes.
        /// </summary>
        private void FillSettings()
        {
            this.cmbPreset.SelectedIndex = -1;
            // Picks the preset whose three labels all match the saved labels. No match leaves the
            // combo empty; if several match, the last one wins.
            for (int i = 0; i < BellaVan.Classes.ApptSettings.Presets.Length; i++)
            {
                string[] p = BellaVan.Classes.ApptSettings.Presets[i];
                if (p[1] == this.s.BookingLabel && p[2] == this.s.ProviderLabel && p[3] == this.s.ClientLabel)
                {
                    this.cmbPreset.SelectedIndex = i;
                }
            }
            this.txtBooking.Text = this.s.BookingLabel;
            this.txtProvider.Text = this.s.ProviderLabel;
            this.txtClient.Text = this.s.ClientLabel;
            this.chkSkipHolidays.Checked = this.s.SkipHolidays;
            this.chkAllowPast.Checked = this.s.AllowPast;
            this.chkAutoReplace.Checked = this.s.AutoReplace;
            this.chkOffer.Checked = this.s.OfferWaiting;
            this.chkStartup.Checked = this.s.StartupToday;
            // Out-of-range stored indices are clamped to 0–2. For example, 5 selects option 2 and
            // -1 selects option 0.
            this.cmbReceipt.SelectedIndex = Math.Max(0, Math.Min(2, this.s.ReceiptMode));
            this.txtWidth.Text = Num(this.s.ReceiptWidthMm);
            this.cmbInvoiceAfter.SelectedIndex = Math.Max(0, Math.Min(2, this.s.InvoiceAfterBooking));
            this.txtFooter.Text = this.s.ReceiptFooter;
            this.chkNotify.Checked = this.s.NotifyEnabled;
            this.chkConfirm.Checked = this.s.SendConfirm;
            this.chkCancel.Checked = this.s.SendCancel;
            this.chkMove.Checked = this.s.SendMove;
            this.chkReminder.Checked = this.s.SendReminder;
            this.chkProviderNew.Checked = this.s.NotifyProvider;
            this.chkAgenda.Checked = this.s.ProviderAgenda;
            this.chkSms.Checked = this.s.NotifySms;
            this.chkBale.Checked = this.s.NotifyBale;
            this.chkTelegram.Checked = this.s.NotifyTelegram;
            this.chkWhatsApp.Checked = this.s.NotifyWhatsApp;
            this.chkAll.Checked = this.s.NotifyAllChannels;
            this.txtRemind.Text = clsDigits.Convert(this.s.RemindHours);
            this.txtQuietFrom.Text = Num(this.s.QuietFrom);
            this.txtQuietTo.Text = Num(this.s.QuietTo);
            this.txtAgendaHour.Text = Num(this.s.AgendaHour);
            this.templates[0] = this.s.TextConfirm;
            this.templates[1] = this.s.TextReminder;
            this.templates[2] = this.s.TextCancelClient;
            this.templates[3] = this.s.TextCancelProvider;
            this.templates[4] = this.s.TextMove;
            this.templates[5] = this.s.TextOffer;
            this.templates[6] = this.s.TextReplaced;
            this.templates[7] = this.s.TextProvider;
            this.templates[8] = this.s.TextAgenda;
            // templateIndex is set before SelectedIndex so the combo handler, if it fires, uses
            // slot 0. The text box is then set directly, because setting a ComboBox to the index
            // it already has raises no change event.
            this.templateIndex = 0;
            this.cmbTemplate.SelectedIndex = 0;
            this.txtTemplate.Text = this.templates[0];
        }

        /// <summary>
        /// Writes the general and message pages as one new settings object. It does not touch
        /// providers or off periods, which are saved by their own buttons.
        /// </summary>
        private void SaveSettings()
        {
            if (!CanEdit)
            {
                AppMessageBox.Show(this, "اجازه\u200Cی ذخیره\u200Cی تنظیمات را ندارید.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Flushes the template being edited into its slot; otherwise the last edits would be
            // missing from the array read below.
            this.templates[this.templateIndex] = this.txtTemplate.Text;
            var next = new ApptSettings();
            // An empty label falls back to a default word, so the section never gets a blank name.
            next.BookingLabel = Clean(this.txtBooking.Text, "نوبت");
            next.ProviderLabel = Clean(this.txtProvider.Text, "ارائه\u200Cدهنده");
            next.ClientLabel = Clean(this.txtClient.Text, "مشتری");
            next.SkipHolidays = this.chkSkipHolidays.Checked;
            next.AllowPast = this.chkAllowPast.Checked;
            next.AutoReplace = this.chkAutoReplace.Checked;
            next.OfferWaiting = this.chkOffer.Checked;
            next.StartupToday = this.chkStartup.Checked;
            next.ReceiptMode = this.cmbReceipt.SelectedIndex;
            // Receipt width is clamped to 0–300, where 0 means the printer's own size. For
            // example, 450 is saved as 300.
            next.ReceiptWidthMm = (int)Math.Max(0, Math.Min(300, InstallmentUi.ParseNumber(this.txtWidth)));
            next.ReceiptFooter = this.txtFooter.Text.Trim();
            next.InvoiceAfterBooking = this.cmbInvoiceAfter.SelectedIndex;
            next.NotifyEnabled = this.chkNotify.Checked;
            next.SendConfirm = this.chkConfirm.Checked;
            next.SendCancel = this.chkCancel.Checked;
            next.SendMove = this.chkMove.Checked;
            next.SendReminder = this.chkReminder.Checked;
            next.NotifyProvider = this.chkProviderNew.Checked;
            next.ProviderAgenda = this.chkAgenda.Checked;
            next.NotifySms = this.chkSms.Checked;
            next.NotifyBale = this.chkBale.Checked;
            next.NotifyTelegram = this.chkTelegram.Checked;
            next.NotifyWhatsApp = this.chkWhatsApp.Checked;
            next.NotifyAllChannels = this.chkAll.Checked;
            // Reminder hours are kept as text after ApptTime.Latin converts the digits and
            // trailing spaces are removed.
            next.RemindHours = ApptTime.Latin(this.txtRemind.Text).Trim();
            // Hour fields are clamped to 0–23. For example, 25 is saved as 23 and -2 as 0.
            next.QuietFrom = (int)Math.Max(0, Math.Min(23, InstallmentUi.ParseNumber(this.txtQuietFrom)));
            next.QuietTo = (int)Math.Max(0, Math.Min(23, InstallmentUi.ParseNumber(this.txtQuietTo)));
            next.AgendaHour = (int)Math.Max(0, Math.Min(23, InstallmentUi.ParseNumber(this.txtAgendaHour)));
            next.TextConfirm = this.templates[0];
            next.TextReminder = this.templates[1];
            next.TextCancelClient = this.templates[2];
            next.TextCancelProvider = this.templates[3];
            next.TextMove = this.templates[4];
            next.TextOffer = this.templates[5];
            next.TextReplaced = this.templates[6];
            next.TextProvider = this.templates[7];
            next.TextAgenda = this.templates[8];
            try
            {
                // s is replaced only after Save succeeds. If it throws, the previous settings stay
                // in memory and the error is logged and shown.
                ApptSettings.Save(next);
                this.s = next;
                this.lblMessage.ForeColor = CheckFormKit.Success;
                this.lblMessage.Text = "تنظیمات ذخیره شد.";
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره تنظیمات نوبت\u200Cدهی");
                AppMessageBox.Show(this, "ذخیره نشد: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Trims the text and returns the fallback when nothing remains. Null and "   " both give
        /// the fallback.
        /// </summary>
        private static string Clean(string text, string fallback)
        {
            text = (text ?? "").Trim();
            return text.Length == 0 ? fallback : text;
        }

        /// <summary>
        /// Reloads the provider list and rebuilds both the provider grid and the off-period
        /// provider combo from it. The previous loading value is saved and restored, so a call from
        /// OnLoad leaves the flag still set.
        /// </summary>
        private void LoadProviders()
        {
            this.providers = clsAppt.LoadProviders(false);
            bool oldLoading = this.loading;
            this.loading = true;
            this.grdProviders.Rows.Clear();
            foreach (ApptProvider p in this.providers)
            {
                // The weekly count is the sum of TotalCapacity over all seven days in WeekOrder.
                int week = ApptTime.WeekOrder.Sum(d => p.TotalCapacity(d));
                int row = this.grdProviders.Rows.Add(p.Name, clsDigits.Convert(week.ToString(CultureInfo.InvariantCulture)), p.Active ? "فعال" : "غیرفعال");
                this.grdProviders.Rows[row].Tag = p;
            }
            // The off-period combo is rebuilt with the whole-business entry first and reset to it.
            // Any provider chosen on the off page is lost after a provider is added, saved or
            // removed.
            this.cmbOffProvider.Items.Clear();
            this.cmbOffProvider.Items.Add("همه (تعطیلی کل مجموعه)");
            foreach (ApptProvider p in this.providers)
            {
                this.cmbOffProvider.Items.Add(p);
            }
            // DisplayMember makes the provider items show their Name property; the string entry
            // shows as itself.
            this.cmbOffProvider.DisplayMember = "Name";
            this.cmbOffProvider.SelectedIndex = 0;
            this.loading = oldLoading;
        }

        #endregion

        /// <summary>
        /// Shows a message in the footer in the danger colour. Success and info messages set their
        /// own colours at the call site.
        /// </summary>
        private void Warn(string text)
        {
            this.lblMessage.ForeColor = CheckFormKit.Danger;
            this.lblMessage.Text = text;
        }

        /// <summary>
        /// Handles the shortcuts before the focused control sees them, so they work while a text
        /// box or grid cell has focus. Ctrl+S saves the provider whichever page is visible;
        /// SaveProvider returns early when no provider is selected.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F2)
            {
                this.SaveSettings();
                return true;
            }
            if (keyData == (Keys.Control | Keys.S))
            {
                this.SaveProvider();
                return true;
            }
            if (keyData == Keys.Escape)
            {
                this.Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
