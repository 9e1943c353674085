/*
 * A Windows Forms dialog that books a new appointment or moves an existing one, depending on the
 * constructor used. The constructors store the wanted provider, date, start minute and customer.
 * BuildLayout creates the controls and wires their events. OnLoad runs once, fills providers and
 * the header fields, then loads the data. After that, provider, day and typed-date changes go
 * through SetDate or RefreshAll into LoadStrip and LoadSlots, which refill the day counts, slot
 * grid, per-provider free counts, summary card and nearest-free list. The loading flag mutes event
 * handlers during changes made by code, and dirty and saved decide whether IDraftForm saves a
 * draft and whether closing asks for confirmation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// After a successful save the dialog closes with DialogResult.OK, and Result holds the booking
    /// returned by clsAppt.
    /// </summary>
    public class frmApptBooking : frmJaltelin, IDraftForm
    {
        /// <summary>
        /// The booking being moved, or null when booking a new one. IsMove reads it, and the
        /// layout, validation, keys and draft handling all branch on it.
        /// </summary>
        private readonly ApptBooking moving;
        /// <summary>
        /// Linked person id; 0 means the name is free text. SetCustomer, move mode and LoadDraft
        /// set it, and editing the name resets it to 0.
        /// </summary>
        private long customerId;
        /// <summary>
        /// While true, control event handlers skip marking dirty and reloading, and LoadSlots
        /// returns at once. It is raised around every change made by code.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Set by the first OnLoad. Until then LoadStrip and LoadSlots do nothing, so events raised
        /// while the layout is built run no queries.
        /// </summary>
        private bool placed;
        /// <summary>
        /// Set after a successful booking or waitlist entry, which makes HasDraft false.
        /// </summary>
        private bool saved;
        /// <summary>
        /// Marks user edits since loading; HasDraft returns it once there is content.
        /// </summary>
        private bool dirty;
        /// <summary>
        /// Requested provider, date and customer from the constructor, applied once in OnLoad.
        /// </summary>
        private int wantProvider;
        private DateTime wantDate;
        private TblCustomer wantCustomer;
        private DocHeader header;
        private TextBox txtNumber;
        private TextBox txtName;
        private TextBox txtPhone;
        private TextBox txtService;
        private TextBox txtNotes;
        private TextBox txtReason;
        private ObvaVo.Windows.Forms.MaskedTextBox mskDate;
        private ApptProviderCards cards;
        private ApptDayStrip strip;
        private ApptSlotGrid grid;
        private SummaryCard summary;
        private KitButton btnPick;
        private Label lblMessage;
        private Label lblNear;
        private ListBox lstNear;
        private RadioButton rdoClient;
        private RadioButton rdoProvider;
        private Button btnSave;
        private Button btnWait;
        private Button btnCancel;

        private List<ApptProvider> providers = new List<ApptProvider>();
        /// <summary>
        /// Start minute to select in the grid after the next slot load; -1 means none. LoadSlots
        /// clears it when it uses it, and UseNearest and LoadDraft set it before a reload.
        /// </summary>
        private int wantStart = -1;
        private ToolTip tips = new ToolTip();
        /// <summary>
        /// Kept parallel to lstNear items, so a list index maps directly to a slot here.
        /// </summary>
        private List<ApptSlot> nearest = new List<ApptSlot>();

        /// <summary>
        /// Set only on a successful Book or Move; stays null otherwise.
        /// </summary>
        public ApptBooking Result { get; private set; }

        public bool IsMove
        {
            get { return moving != null; }
        }

        /// <summary>
        /// New booking with no preferences: provider 0 falls back to the first provider unless one
        /// has that id, and MinValue date falls back to clsPublic.DefaultInputDate in OnLoad.
        /// </summary>
        public frmApptBooking() : this(null, 0, DateTime.MinValue, -1, null)
        {
        }

        /// <summary>
        /// New booking opened at a given provider, day and start minute, with an optional customer
        /// to fill in.
        /// </summary>
        public frmApptBooking(int providerId, DateTime date, int startMin, TblCustomer customer) : this(null, providerId, date, startMin, customer)
        {
        }

        /// <summary>
        /// Move mode, opened on the booking's provider and day with no slot preselected; toMove is
        /// dereferenced here, so it must not be null.
        /// </summary>
        public frmApptBooking(ApptBooking toMove) : this(toMove, toMove.ProviderID, toMove.BookDate, -1, null)
        {
        }

        /// <summary>
        /// Size is capped at 1280x830 but shrinks to the working area minus 30/40 px, e.g. a
        /// 1366x728 area gives min(1280,1336)=1280 by min(830,688)=688.
        /// </summary>
        private frmApptBooking(ApptBooking toMove, int providerId, DateTime date, int startMin, TblCustomer customer)
        {
            moving = toMove;
            wantProvider = providerId;
            wantDate = date;
            wantStart = startMin;
            wantCustomer = customer;
            ModernFields = false;
            KeyPreview = true;
            this.Text = toMove == null ? "ثبت " + ApptText.Booking : "جابه\u200Cجایی " + ApptText.Booking;
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size(Math.Min(1280, area.Width - 30), Math.Min(830, area.Height - 40));
            this.MinimumSize = new Size(1040, 660);
            StartPosition = FormStartPosition.CenterParent;
            this.BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            this.RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        /// <summary>
        /// Builds the header, a left column (provider cards, day strip, slot grid), and a right
        /// column (summary plus details). It also builds the footer and the event wiring. In move
        /// mode lstNear, lblNear and btnWait are never created and stay null.
        /// </summary>
        private void BuildLayout()
        {
            Color accent = ApptUi.Accent;
            txtNumber = new TextBox { ReadOnly = true, TabStop = false, TextAlign = HorizontalAlignment.Center };
            mskDate = InstallmentUi.DateBox();
            txtName = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 150 };
            txtPhone = new TextBox { RightToLeft = RightToLeft.No, MaxLength = 30, TextAlign = HorizontalAlignment.Center };
            clsDigits.MarkNumberBox(txtPhone);
            btnPick = new KitButton("انتخاب از اشخاص", "F3", "", false, accent) { Width = 170 };

            header = new DocHeader(this.Text,
                IsMove
                    ? "تغییر ساعت، روز یا " + ApptText.Provider + "؛ نوبت قبلی آزاد می\u200Cشود و به " + ApptText.Client + " خبر می\u200Cرسد"
                    : "اول " + ApptText.Client + "، بعد " + ApptText.Provider + "، روز و ساعت آزاد؛ بیشتر از ظرفیت هر روز پذیرفته نمی\u200Cشود",
                "\uE787", accent);
            header.AddDocField("شماره " + ApptText.Booking, txtNumber);
            header.AddDocField("تاریخ " + ApptText.Booking, mskDate);
            header.AddField(ApptText.Client, txtName, 300);
            header.AddField("", btnPick, 170);
            header.AddField("موبایل", txtPhone, 160);

            cards = new ApptProviderCards { Dock = DockStyle.Fill };
            strip = new ApptDayStrip { Dock = DockStyle.Fill, BackColor = Color.White };
            grid = new ApptSlotGrid { Dock = DockStyle.Fill };

            SettingsCard providerCard = InstallmentUi.Card(ApptText.Provider);
            providerCard.Padding = new Padding(10, 40, 10, 6);
            providerCard.Controls.Add(cards);
            SettingsCard dayCard = InstallmentUi.Card("روز (برای روزهای بعد: فلش\u200Cها یا چرخ ماوس)");
            dayCard.Padding = new Padding(10, 40, 10, 6);
            dayCard.Controls.Add(strip);
            SettingsCard slotCard = InstallmentUi.Card("ساعت\u200Cها");
            slotCard.Padding = new Padding(10, 40, 10, 8);
            slotCard.Controls.Add(grid);

            // Provider and day cards get fixed heights of 128 and 140 px; the slot grid takes the
            // rest.
            TableLayoutPanel left = new TableLayoutPanel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, ColumnCount = 1, RowCount = 3, Margin = new Padding(0) };
            left.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            left.RowStyles.Add(new RowStyle(SizeType.Absolute, 128f));
            left.RowStyles.Add(new RowStyle(SizeType.Absolute, 140f));
            left.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            left.Controls.Add(providerCard, 0, 0);
            left.Controls.Add(dayCard, 0, 1);
            left.Controls.Add(slotCard, 0, 2);

            summary = new SummaryCard { Dock = DockStyle.Fill, Margin = new Padding(4) };
            txtService = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 200 };
            txtNotes = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 500 };
            txtReason = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 300 };
            rdoClient = new RadioButton { Text = "به درخواست " + ApptText.Client, Checked = true, AutoSize = true, RightToLeft = RightToLeft.Yes, BackColor = Color.Transparent, Font = CheckFormKit.Regular(9f) };
            rdoProvider = new RadioButton { Text = "از طرف " + ApptText.Provider, AutoSize = true, RightToLeft = RightToLeft.Yes, BackColor = Color.Transparent, Font = CheckFormKit.Regular(9f) };

            SettingsCard detailCard = InstallmentUi.Card(IsMove ? "علت جابه\u200Cجایی" : "جزئیات " + ApptText.Booking);
            detailCard.Padding = new Padding(12, 40, 12, 8);
            TableLayoutPanel details = new TableLayoutPanel { Dock = DockStyle.Fill, BackColor = Color.White, ColumnCount = 1, RightToLeft = RightToLeft.Yes };
            details.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            // Move mode shows who asked for the move and a reason text instead of service, notes
            // and the nearest-free list.
            if (IsMove)
            {
                details.RowCount = 2;
                details.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
                details.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
                details.Controls.Add(new FlowLayoutPanel { Dock = DockStyle.Fill, BackColor = Color.White, RightToLeft = RightToLeft.Yes, Controls = { rdoClient, rdoProvider } }, 0, 0);
                details.Controls.Add(new FieldHost("علت (در پیام به " + ApptText.Client + " می\u200Cآید)", txtReason), 0, 1);
            }
            else
            {
                // Booking mode rows: service, notes, the nearest-list caption, the list filling
                // the remaining height, and the waitlist button.
                details.RowCount = 5;
                details.RowStyles.Add(new RowStyle(SizeType.Absolute, 66f));
                details.RowStyles.Add(new RowStyle(SizeType.Absolute, 66f));
                details.RowStyles.Add(new RowStyle(SizeType.Absolute, 26f));
                details.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
                details.RowStyles.Add(new RowStyle(SizeType.Absolute, 46f));
                details.Controls.Add(new FieldHost("خدمت / علت مراجعه", txtService), 0, 0);
                details.Controls.Add(new FieldHost("توضیحات", txtNotes), 0, 1);
                lblNear = new Label { Text = "نزدیک\u200Cترین " + ApptText.Bookings + " آزاد (دوبار کلیک = انتخاب)", Dock = DockStyle.Fill, TextAlign = ContentAlignment.BottomLeft, BackColor = Color.Transparent, ForeColor = CheckFormKit.Muted, Font = CheckFormKit.Regular(8.5f), RightToLeft = RightToLeft.Yes };
                details.Controls.Add(lblNear, 0, 2);
                lstNear = new ListBox { Dock = DockStyle.Fill, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.5f), IntegralHeight = false, BorderStyle = BorderStyle.FixedSingle };
                // Double-click or Enter on an entry applies it through UseNearest.
                lstNear.DoubleClick += (s, e) => UseNearest();
                lstNear.KeyDown += (s, e) =>
                {
                    if (e.KeyCode == Keys.Return)
                    {
                        // SuppressKeyPress keeps the Enter from passing on to any further key
                        // handling once it has been used here.
                        e.SuppressKeyPress = true;
                        UseNearest();
                    }
                };
                details.Controls.Add(lstNear, 0, 3);
                btnWait = CheckFormKit.NewButton("ثبت در لیست انتظار" + Environment.NewLine + "(F6)", false);
                btnWait.Dock = DockStyle.Fill;
                btnWait.Click += (s, e) => AddToWaitlist();
                details.Controls.Add(btnWait, 0, 4);
            }
            detailCard.Controls.Add(details);

            TableLayoutPanel right = new TableLayoutPanel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, ColumnCount = 1, RowCount = 2, Margin = new Padding(0) };
            right.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            right.RowStyles.Add(new RowStyle(SizeType.Absolute, 130f));
            right.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            right.Controls.Add(summary, 0, 0);
            right.Controls.Add(detailCard, 0, 1);

            TableLayoutPanel body = new TableLayoutPanel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes, ColumnCount = 2, RowCount = 1, Padding = new Padding(10, 4, 10, 0) };
            body.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            // The details column is fixed at 380 px; the booking column takes all remaining width.
            body.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 380f));
            body.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            body.Controls.Add(left, 0, 0);
            body.Controls.Add(right, 1, 0);

            lblMessage = new Label();
            btnSave = CheckFormKit.NewButton((IsMove ? "جابه\u200Cجایی" : "ثبت " + ApptText.Booking) + Environment.NewLine + "(F2)", true);
            btnSave.Name = "btnSaveAppt";
            btnSave.Width = 150;
            btnSave.Click += (s, e) => SaveBooking();
            btnCancel = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false);
            btnCancel.Name = "btnCancelAppt";
            btnCancel.Width = 130;
            btnCancel.Click += (s, e) => Close();

            // Adding the fill-docked body first puts it at the front of the z-order, which
            // WinForms docks last, so it takes whatever space the footer and header leave.
            this.Controls.Add(body);
            Panel footer = CheckFormKit.Footer(lblMessage, new Button[] { btnSave, btnCancel });
            this.Controls.Add(footer);
            this.Controls.Add(header);
            header.MakeFirstInTabOrder();

            // btnWait is null in move mode, so only the save button is listed there.
            clsDocActions actions = IsMove
                ? clsDocActions.AttachFooter(this, footer, btnCancel, new Button[] { btnSave })
                : clsDocActions.AttachFooter(this, footer, btnCancel, new Button[] { btnSave, btnWait });
            actions.Title = () => "کارهای " + this.Text;
            actions.Accent = accent;
            // Description per button for the action list; anything other than save or wait gets an
            // empty string.
            actions.Describe = b => b == btnSave
                ? (IsMove ? "انتقال به زمان تازه و خبر به " + ApptText.Client : "ثبت " + ApptText.Booking + "، چاپ رسید و پیام تأیید")
                : b == btnWait
                    ? "اگر خانه\u200Cی خالی نیست، " + ApptText.Client + " برای جایگزینی در لیست انتظار ثبت شود"
                    : "";
            actions.AddTo(header);

            // Provider changes reload both the day counts and the slots. Selects made while
            // loading, as in OnLoad and LoadDraft, are ignored.
            cards.SelectedChanged += (s, e) =>
            {
                if (!loading)
                {
                    dirty = true;
                    RefreshAll();
                }
            };
            // A day picked on the strip goes through SetDate with fromMask false, so the date box
            // is rewritten to match.
            strip.SelectedChanged += (s, e) =>
            {
                if (!loading)
                {
                    dirty = true;
                    SetDate(strip.Selected, false);
                }
            };
            // Scrolling the strip range only needs new free counts for the visible days, not new
            // slots.
            strip.RangeChanged += (s, e) =>
            {
                if (!loading)
                    LoadStrip();
            };
            // Not gated by loading, so code selections such as the wantStart preselect also set
            // dirty; OnLoad clears dirty afterwards.
            grid.SelectedChanged += (s, e) =>
            {
                dirty = true;
                UpdateSummary();
            };
            // Activating a slot in the grid saves straight away, with the same checks as F2.
            grid.SlotActivated += (s, e) => SaveBooking();
            ((Control)mskDate).TextChanged += (s, e) =>
            {
                DateTime typed;
                // Only a fully readable typed date reacts; fromMask true keeps SetDate from
                // rewriting the box while the user is typing in it.
                if (!loading && InstallmentUi.ReadDate(mskDate, out typed))
                {
                    dirty = true;
                    SetDate(typed, true);
                }
            };
            btnPick.Click += (s, e) => PickPerson();
            txtName.TextChanged += (s, e) =>
            {
                if (!loading)
                {
                    dirty = true;
                    // Typing a name detaches any picked person, so the booking is saved with the
                    // typed name and customer id 0.
                    customerId = 0L;
                }
            };
            txtPhone.TextChanged += (s, e) => { if (!loading) dirty = true; };
            txtService.TextChanged += (s, e) => { if (!loading) dirty = true; };
            txtNotes.TextChanged += (s, e) => { if (!loading) dirty = true; };
            tips.SetToolTip(btnPick, "جستجو و انتخاب شخص از فهرست اشخاص دفتر (یا نام را مستقیم بنویسید)");
        }

        /// <summary>
        /// placed makes the setup run once and opens the gate for LoadStrip and LoadSlots. Loading
        /// stays raised throughout so the programmatic selects and texts raise no reloads.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                placed = true;
                loading = true;
                try
                {
                    // Providers without any shift are left out, so the cards never show a provider
                    // who has no schedule.
                    providers = clsAppt.LoadProviders(true).Where(p => p.Shifts.Count > 0).ToList();
                    cards.SetProviders(providers);
                    if (providers.Count == 0)
                    {
                        lblMessage.ForeColor = CheckFormKit.Danger;
                        lblMessage.Text = "هنوز " + ApptText.Provider + " با برنامه\u200Cی کاری تعریف نشده است (تنظیمات نوبت\u200Cدهی).";
                    }
                    else
                    {
                        // Falls back to the first provider when the wanted id is not present, e.g.
                        // the 0 passed by the default constructor.
                        cards.Select(providers.Any(p => p.ProviderID == wantProvider) ? wantProvider : providers[0].ProviderID);
                    }

                    // Date box and strip both start on this date; their change handlers are muted
                    // because loading is true.
                    DateTime start = wantDate > DateTime.MinValue ? wantDate : clsPublic.DefaultInputDate;
                    clsDateInput.SetDate(mskDate, start);
                    strip.Selected = start;

                    // In move mode the person cannot change: name and phone are read-only and
                    // picking is disabled.
                    if (moving != null)
                    {
                        txtNumber.Text = ApptUi.Num(moving.BookingNumber) + " (قبلی)";
                        txtName.Text = moving.Display;
                        txtName.ReadOnly = true;
                        txtPhone.Text = moving.PhoneToUse;
                        txtPhone.ReadOnly = true;
                        customerId = moving.CustomerID;
                        btnPick.Enabled = false;
                        lblMessage.ForeColor = CheckFormKit.Muted;
                        lblMessage.Text = "زمان فعلی: " + clsAppt.Describe(moving);
                    }
                    else
                    {
                        // This number is only shown; AfterSaved reports the number carried by the
                        // returned booking.
                        txtNumber.Text = ApptUi.Num(clsAppt.NextNumber());
                        if (wantCustomer != null)
                            SetCustomer(wantCustomer);
                    }
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "بارگذاری فرم نوبت");
                    AppMessageBox.Show("فرم " + ApptText.Booking + " بارگذاری نشد: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                finally
                {
                    loading = false;
                }
                // Runs after loading is cleared because LoadSlots returns while it is set; dirty
                // is then reset so the preselect and initial values don't count as edits.
                RefreshAll();
                dirty = false;
            }
            base.OnLoad(e);
        }

        private ApptProvider CurrentProvider
        {
            get { return cards.Selected; }
        }

        /// <summary>
        /// A readable typed date takes priority; otherwise the strip's selected day is used.
        /// </summary>
        private DateTime CurrentDate
        {
            get
            {
                DateTime typed;
                if (!InstallmentUi.ReadDate(mskDate, out typed))
                    return strip.Selected;
                return typed;
            }
        }

        /// <summary>
        /// Raises loading while writing the box and strip so their handlers don't call back in here
        /// in a loop. The previous value is restored, not false, so calls made during OnLoad or
        /// LoadDraft stay muted and LoadSlots still skips there.
        /// </summary>
        private void SetDate(DateTime date, bool fromMask)
        {
            bool wasLoading = loading;
            loading = true;
            if (!fromMask)
                clsDateInput.SetDate(mskDate, date);
            strip.Selected = date;
            loading = wasLoading;
            LoadStrip();
            LoadSlots();
        }

        private void RefreshAll()
        {
            LoadStrip();
            LoadSlots();
        }

        /// <summary>
        /// Asks clsAppt.FreeCounts for the current provider over 10 days from the strip's start. On
        /// failure the error is only logged and the strip keeps its previous data.
        /// </summary>
        private void LoadStrip()
        {
            ApptProvider provider = CurrentProvider;
            if (provider == null || !placed)
                return;
            try
            {
                strip.SetData(clsAppt.FreeCounts(new List<ApptProvider> { provider }, strip.Start, 10));
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "نوار روزهای نوبت");
            }
        }

        /// <summary>
        /// Central refresh: fills the grid for the current provider and date, updates every
        /// provider card's free count for that date, applies a pending wantStart, then refreshes
        /// the summary and nearest list.
        /// </summary>
        private void LoadSlots()
        {
            if (loading || !placed)
                return;
            ApptProvider provider = CurrentProvider;
            DateTime date = CurrentDate;
            // Past slots can be offered only for new bookings, never when moving.
            grid.AllowPast = ApptSettings.Current.AllowPast && moving == null;
            if (provider == null)
            {
                // With no provider the grid is cleared and the summary falls back to its empty
                // state.
                grid.SetSlots(null, null, "");
                UpdateSummary();
                return;
            }

            List<ApptSlot> slots;
            try
            {
                slots = clsAppt.Slots(provider, date);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خانه\u200Cهای برنامه\u200Cی روز");
                // A failed load leaves an empty list, so the grid shows the no-schedule message
                // instead of stale slots.
                slots = new List<ApptSlot>();
            }

            Dictionary<int, string> shiftTitles = provider.Shifts.ToDictionary(x => x.ShiftID, x => x.Title);
            grid.SetSlots(slots, shiftTitles, provider.Name + " در " + ApptUi.DateWithDay(date) + " برنامه\u200Cی کاری ندارد.");

            // Each provider's card shows how many bookable slots it has on this same date. The
            // current one reuses the slots just loaded; each other provider costs one more
            // clsAppt.Slots call, e.g. three providers mean two extra calls per refresh.
            Dictionary<int, int> free = new Dictionary<int, int>();
            foreach (ApptProvider other in providers)
            {
                free[other.ProviderID] = other.ProviderID == provider.ProviderID
                    ? slots.Count(x => x.Bookable)
                    : clsAppt.Slots(other, date).Count(x => x.Bookable);
            }
            cards.SetFree(free);

            // wantStart is cleared before Select so it applies once; e.g. UseNearest sets 600,
            // SetDate loads that day, and slot 600 gets selected here.
            if (wantStart >= 0)
            {
                int start = wantStart;
                wantStart = -1;
                grid.Select(start);
            }
            UpdateSummary();
            FillNearest();
        }

        /// <summary>
        /// With no slot selected, Ready becomes false and the footer message is left as it was.
        /// </summary>
        private void UpdateSummary()
        {
            ApptSlot slot = grid.Selected;
            summary.Ready = slot != null;
            if (slot != null)
            {
                summary.Time = slot.TimeText;
                summary.Day = ApptUi.DateWithDay(slot.Date);
                summary.Provider = CurrentProvider == null ? "" : CurrentProvider.Name;
                // Past slots can only be selected when the grid allows them, and the card marks
                // them as a manual entry.
                summary.Note = slot.State == ApptSlotState.Past ? "ساعت گذشته؛ ثبت دستی" : "";
                lblMessage.ForeColor = CheckFormKit.Muted;
                lblMessage.Text = "ساعت انتخاب\u200Cشده: " + slot.TimeText;
            }
            summary.Invalidate();
        }

        /// <summary>
        /// Does nothing in move mode, where lstNear was never created.
        /// </summary>
        private void FillNearest()
        {
            if (lstNear == null)
                return;
            lstNear.Items.Clear();
            nearest.Clear();
            ApptProvider provider = CurrentProvider;
            if (provider == null)
                return;
            try
            {
                // Asks for up to 8 free slots starting from the current date. On failure nearest
                // stays the cleared list, so the list box is empty and its indices still line up.
                nearest = clsAppt.NextFree(provider, CurrentDate, 8, 60);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "نزدیک\u200Cترین نوبت آزاد");
            }
            foreach (ApptSlot slot in nearest)
                lstNear.Items.Add(ApptUi.DateWithDay(slot.Date) + "   ساعت " + slot.TimeText);
        }

        /// <summary>
        /// Ignores clicks with no selection or an index outside nearest. Otherwise it queues the
        /// slot's start minute and switches to its day, and LoadSlots then selects it.
        /// </summary>
        private void UseNearest()
        {
            int index = lstNear == null ? -1 : lstNear.SelectedIndex;
            if (index < 0 || index >= nearest.Count)
                return;
            ApptSlot slot = nearest[index];
            wantStart = slot.StartMin;
            SetDate(slot.Date, false);
        }

        /// <summary>
        /// Loading is raised so the name's TextChanged doesn't reset customerId back to 0; dirty is
        /// set afterwards on purpose. A null mobile becomes an empty phone.
        /// </summary>
        private void SetCustomer(TblCustomer c)
        {
            loading = true;
            customerId = c.CustomerID;
            txtName.Text = c.CustomerName;
            txtPhone.Text = (c.CustomerMob ?? "").Trim();
            loading = false;
            dirty = true;
        }

        private void PickPerson()
        {
            TblCustomer picked = ApptUi.PickCustomer(this, ApptText.Client + " را انتخاب کنید");
            if (picked != null)
            {
                SetCustomer(picked);
                // After picking, focus moves on to the service field.
                this.ActiveControl = txtService ?? txtPhone;
            }
        }

        /// <summary>
        /// Checks run in order: a provider exists, a name is given (new bookings only), a usable
        /// slot is selected, and past slots are confirmed. Only then is Book or Move called.
        /// </summary>
        private void SaveBooking()
        {
            ApptProvider provider = CurrentProvider;
            DateTime date = CurrentDate;
            if (provider == null)
            {
                Warn("هنوز " + ApptText.Provider + " تعریف نشده است.");
                return;
            }
            if (!IsMove && txtName.Text.Trim().Length == 0)
            {
                Warn("نام " + ApptText.Client + " را وارد کنید یا از فهرست اشخاص انتخاب کنید.");
                this.ActiveControl = txtName;
                return;
            }
            ApptSlot slot = grid.Selected;
            // && binds before ||, so this rejects a missing slot or one that is neither bookable
            // nor past. A taken slot is rejected, while a past slot goes on to AskPast.
            if (slot == null || !slot.Bookable && slot.State != ApptSlotState.Past)
            {
                Warn("یکی از ساعت\u200Cهای آزاد را انتخاب کنید.");
                return;
            }
            if (slot.State == ApptSlotState.Past && !AskPast())
                return;

            ApptResult result;
            if (IsMove)
            {
                bool byProvider = rdoProvider.Checked;
                // The radio choice tells clsAppt whether the provider or the client asked for the
                // move; the reason text is passed along with it.
                result = clsAppt.Move(moving.BookingID, provider.ProviderID, date, slot.StartMin, byProvider, txtReason.Text, ApptUi.UserId, true, null);
            }
            else
            {
                // AllowPast is true because past slots were already confirmed by the user above.
                result = clsAppt.Book(new ApptRequest
                {
                    ProviderID = provider.ProviderID,
                    Date = date,
                    StartMin = slot.StartMin,
                    CustomerID = customerId,
                    PersonName = txtName.Text.Trim(),
                    Phone = txtPhone.Text.Trim(),
                    Service = txtService.Text.Trim(),
                    Notes = txtNotes.Text.Trim(),
                    Source = 0,
                    AllowPast = true,
                    UserID = ApptUi.UserId
                });
            }

            // On failure the error shows in the footer and in a box, and the slots reload so the
            // grid reflects current state; the form stays open.
            if (!result.Ok)
            {
                Warn(result.Error);
                AppMessageBox.Show(this, result.Error, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                LoadSlots();
                return;
            }

            // saved is set before closing so HasDraft is false and OnFormClosing doesn't ask.
            // Notes from the result are shown before the receipt and invoice steps.
            Result = result.Booking;
            saved = true;
            clsDraftRecovery.Saved(this);
            if (result.Notes.Count > 0)
                AppMessageBox.Show(this, string.Join("\n", result.Notes), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            AfterSaved(result.Booking);
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Defaults to No, so pressing Enter does not confirm a past booking.
        /// </summary>
        private bool AskPast()
        {
            return AppMessageBox.Show(this, "این ساعت گذشته است. برای ثبت دستی " + ApptText.Booking + " گذشته ادامه می\u200Cدهید؟", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
        }

        /// <summary>
        /// ReceiptMode 1 always prints, 0 asks, and any other value prints nothing. The invoice
        /// step is skipped for moves, bookings without a linked person (id &lt;= 0),
        /// InvoiceAfterBooking 2, or users without the appt.invoice right. Value 0 asks first;
        /// other values invoice directly through the owner form.
        /// </summary>
        private void AfterSaved(ApptBooking b)
        {
            ApptSettings settings = ApptSettings.Current;
            bool print = settings.ReceiptMode == 1;
            if (settings.ReceiptMode == 0)
            {
                print = AppMessageBox.Show(this,
                    ApptText.Booking + " شماره " + ApptUi.Num(b.BookingNumber) + " ثبت شد (" + ApptUi.DateWithDay(b.BookDate) + " ساعت " + ApptTime.Text(b.StartMin) + ").\n\nرسید برای " + ApptText.Client + " چاپ شود؟",
                    this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            }
            if (print)
                ApptPrint.PrintReceipt(b, false);

            if (IsMove || b.CustomerID <= 0L || settings.InvoiceAfterBooking == 2 || !clsAccess.Can("appt.invoice"))
                return;
            if (settings.InvoiceAfterBooking == 0
                && AppMessageBox.Show(this, "فاکتور همین الان برای «" + b.Display + "» صادر شود؟", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            ApptActions.Invoice(Owner, b);
        }

        /// <summary>
        /// Needs a provider and a name. It does not close the form, so the user can still book a
        /// slot afterwards.
        /// </summary>
        private void AddToWaitlist()
        {
            ApptProvider provider = CurrentProvider;
            if (provider == null)
                return;
            if (txtName.Text.Trim().Length == 0)
            {
                Warn("نام " + ApptText.Client + " را وارد کنید.");
                this.ActiveControl = txtName;
                return;
            }

            DateTime day;
            // With a readable date the user picks: Yes waits for that day, No means any day
            // (null). An unreadable date also gives null without asking.
            bool hasDay = InstallmentUi.ReadDate(mskDate, out day);
            bool anyDay = hasDay && AppMessageBox.Show(this, "انتظار برای همین روز (" + ApptUi.DateWithDay(day) + ") باشد؟\n\n«خیر» = هر روزی که نوبت خالی شد.", "لیست انتظار", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No;
            DateTime? wantedDay = !hasDay || anyDay ? (DateTime?)null : day;

            // AddWait returns null on success, or the error text to show.
            string error = clsAppt.AddWait(provider.ProviderID, wantedDay, customerId, txtName.Text.Trim(), txtPhone.Text.Trim(), txtNotes.Text.Trim(), ApptUi.UserId);
            if (error != null)
            {
                Warn(error);
                return;
            }
            lblMessage.ForeColor = CheckFormKit.Success;
            lblMessage.Text = "در لیست انتظار " + provider.Name + " ثبت شد؛ با لغو یک " + ApptText.Booking + " به او خبر داده یا جایگزین می\u200Cشود.";
            saved = true;
            clsDraftRecovery.Saved(this);
        }

        private void Warn(string text)
        {
            lblMessage.ForeColor = CheckFormKit.Danger;
            lblMessage.Text = text;
        }

        /// <summary>
        /// F2 always saves. F3 and F6 are handled only when picking is enabled or when not moving,
        /// and otherwise fall through to the base. PageDown/PageUp move the date one day unless the
        /// name, service or notes box has focus.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F2:
                    SaveBooking();
                    return true;
                case Keys.F3:
                    if (btnPick.Enabled)
                    {
                        PickPerson();
                        return true;
                    }
                    break;
                case Keys.F6:
                    if (!IsMove)
                    {
                        AddToWaitlist();
                        return true;
                    }
                    break;
                case Keys.PageDown:
                    if (!(txtName.Focused || txtService.Focused || txtNotes.Focused))
                    {
                        SetDate(CurrentDate.AddDays(1d), false);
                        return true;
                    }
                    break;
                case Keys.PageUp:
                    if (!(txtName.Focused || txtService.Focused || txtNotes.Focused))
                    {
                        SetDate(CurrentDate.AddDays(-1d), false);
                        return true;
                    }
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// True only for an unsaved new booking that has a name, service, notes or selected slot
        /// and has been edited; moves never count as drafts.
        /// </summary>
        internal bool HasDraft
        {
            get
            {
                if (!IsMove && !saved
                    && (txtName.Text.Trim().Length > 0 || txtService.Text.Trim().Length > 0 || txtNotes.Text.Trim().Length > 0 || grid.Selected != null))
                    return dirty;
                return false;
            }
        }

        /// <summary>
        /// Short text of the person's name plus, when present, the provider name.
        /// </summary>
        internal string DraftSummary()
        {
            return txtName.Text.Trim() + (CurrentProvider == null ? "" : "، " + CurrentProvider.Name);
        }

        /// <summary>
        /// Serializes the form into one &lt;appt&gt; element: customer id, name, phone, service,
        /// notes, provider id, date as yyyy-MM-dd (empty for MinValue) and selected start minute
        /// (-1 for none). Returns null when there is no draft.
        /// </summary>
        string IDraftForm.SaveDraft()
        {
            if (!HasDraft)
                return null;
            DateTime date = CurrentDate;
            XElement state = new XElement("appt",
                new XAttribute("c", customerId),
                new XAttribute("n", txtName.Text),
                new XAttribute("p", txtPhone.Text),
                new XAttribute("s", txtService.Text),
                new XAttribute("o", txtNotes.Text),
                new XAttribute("pr", CurrentProvider == null ? 0 : CurrentProvider.ProviderID),
                new XAttribute("d", date == DateTime.MinValue ? "" : date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
                new XAttribute("t", grid.Selected == null ? -1 : grid.Selected.StartMin));
            return state.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Restores a SaveDraft string with handlers muted. c, pr and t must be present because the
        /// non-nullable casts throw on a missing attribute. The provider is selected only if it is
        /// still listed. The saved start goes into wantStart, so RefreshAll's LoadSlots selects it.
        /// </summary>
        void IDraftForm.LoadDraft(string state)
        {
            XElement root = XElement.Parse(state);
            loading = true;
            try
            {
                customerId = (long)root.Attribute("c");
                txtName.Text = (string)root.Attribute("n") ?? "";
                txtPhone.Text = (string)root.Attribute("p") ?? "";
                txtService.Text = (string)root.Attribute("s") ?? "";
                txtNotes.Text = (string)root.Attribute("o") ?? "";
                int provider = (int)root.Attribute("pr");
                if (providers.Any(x => x.ProviderID == provider))
                    cards.Select(provider);
                string day = (string)root.Attribute("d");
                if (!string.IsNullOrEmpty(day))
                    clsDateInput.SetDate(mskDate, DateTime.ParseExact(day, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                wantStart = (int)root.Attribute("t");
            }
            finally
            {
                loading = false;
            }
            RefreshAll();
            // Set after RefreshAll so the restored draft counts as unsaved work.
            dirty = true;
        }

        /// <summary>
        /// Only user-initiated closes of an unsaved draft ask for confirmation; No cancels the
        /// close, Yes tells clsDraftRecovery the draft was given up.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (HasDraft && e.CloseReason == CloseReason.UserClosing && DialogResult != DialogResult.OK)
            {
                if (AppMessageBox.Show(this, ApptText.Booking + " ثبت نشده است. بدون ثبت خارج می\u200Cشوید؟", "خروج", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
                clsDraftRecovery.CloseConfirmed(this);
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Owner-drawn card showing the chosen slot; UpdateSummary sets the public fields and then
        /// calls Invalidate.
        /// </summary>
        private sealed class SummaryCard : Panel
        {
            public bool Ready;
            public string Time = "";
            public string Day = "";
            public string Provider = "";
            public string Note = "";

            public SummaryCard()
            {
                // UserPaint with double buffering and ResizeRedraw makes the card repaint fully on
                // each resize without flicker.
                this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                this.RightToLeft = RightToLeft.Yes;
                this.BackColor = CheckFormKit.PageBack;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                Graphics g = e.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                g.Clear(this.BackColor);
                // Inset by 1 px and shrunk by 3 so the 1 px border stays inside the bounds.
                RectangleF box = new RectangleF(1f, 1f, this.Width - 3, this.Height - 3);
                ApptDraw.Card(g, box, Ready ? ApptUi.Accent : Color.White, Ready ? ApptUi.Accent : ApptDraw.Line, 12f, 1f);
                Color main = Ready ? Color.White : ApptDraw.Muted;
                Color soft = Ready ? Color.FromArgb(207, 250, 254) : ApptDraw.Muted;
                // Fonts are created per paint and disposed by the using blocks, including on the
                // early return.
                using (Font big = CheckFormKit.Bold(26f))
                using (Font bold = CheckFormKit.Bold(11f))
                using (Font small = CheckFormKit.Regular(9f))
                {
                    if (!Ready)
                    {
                        ApptDraw.Text(g, "یک ساعت آزاد انتخاب کنید", bold, main, box, ApptDraw.RtlCenter);
                        return;
                    }
                    // Rows are stacked at y 8, 54, 78 and 96. In the 130 px row, minus 4 px
                    // margins, the box is 119 px high, so the note row ends at 114 and still fits.
                    ApptDraw.Text(g, Time, big, main, new RectangleF(box.X + 14f, box.Y + 8f, box.Width - 28f, 46f), ApptDraw.Rtl);
                    ApptDraw.Text(g, Day, bold, main, new RectangleF(box.X + 14f, box.Y + 54f, box.Width - 28f, 22f), ApptDraw.Rtl);
                    ApptDraw.Text(g, Provider, small, soft, new RectangleF(box.X + 14f, box.Y + 78f, box.Width - 28f, 18f), ApptDraw.Rtl);
                    if (!string.IsNullOrEmpty(Note))
                        ApptDraw.Text(g, Note, small, soft, new RectangleF(box.X + 14f, box.Y + 96f, box.Width - 28f, 18f), ApptDraw.Rtl);
                }
            }
        }
    }
}
