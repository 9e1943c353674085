/*
 * Runs the calendar tab of the main form and the form's keyboard shortcuts. It covers a header
 * showing today in three calendars, a list of the month's events and notes, a drop-down date
 * converter, a note box with add, edit, done and delete commands, and a one-time startup reminder.
 * Notes for the visible grid come from clsCalendarNote and are merged with appointment day totals,
 * added as extra notes, before being handed to calView. Every note change therefore ends in
 * RefreshCalendarNotes, which reloads them. calNoteEditing holds the note being edited; null means
 * the box adds a new note for calView.Selected. Shortcuts are found by name in a cached dictionary
 * and run later through BeginInvoke, and only when their gate button is enabled and visible.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    public partial class frmMain2 : frmJaltelin
    {
        /// <summary>
        /// سربرگ تقویم: تاریخ امروز در همه تقویم\u200Cها و ساعت فعلی. مقادیر در حافظه محاسبه می\u200Cشوند.
        /// </summary>
        private void UpdateCalendarHeader()
        {
            // The three date strings use DateTime.Today, while the clock chip below uses
            // DateTime.Now, so only the chip changes between calls on the same day.
            DateTime now = DateTime.Today;
            calHeader.Subtitle = "امروز: " +
                IranCalendar.FormatWithNumber(now, CalendarKind.Persian, persianDigits: true) + "    |    " +
                IranCalendar.FormatWithNumber(now, CalendarKind.Hijri, persianDigits: false) + "    |    " +
                IranCalendar.FormatWithNumber(now, CalendarKind.Gregorian, persianDigits: false);
            // HH gives a 24-hour clock, whose digits IranCalendar.Fa then converts.
            calHeader.SetChip(IranCalendar.Fa(DateTime.Now.ToString("HH:mm:ss")), PageUi.BlueSoft, PageUi.Blue);
        }

        /// <summary>
        /// Rebuilds the month's event list: it reloads notes, then collects the built-in events and
        /// notes of each day of the viewed month in date order.
        /// </summary>
        private void UpdateCalendarMonth()
        {
            CalendarKind mode = calView.Mode;
            // This must run first, so that NotesOf below reads the freshly loaded notes rather
            // than those of the previous month.
            LoadCalendarNotes();
            List<DayEvent> all = new List<DayEvent>();
            // The range includes both MonthFirst and MonthLast. Within a day, built-in events are
            // added before notes, and LINQ OrderBy is stable, so items of equal Rank keep that
            // events-then-notes order.
            for (DateTime d = calView.MonthFirst; d <= calView.MonthLast; d = d.AddDays(1))
            {
                List<DayEvent> day = new List<DayEvent>(calView.EventsOf(d));
                foreach (CalendarNote note in calView.NotesOf(d))
                    day.Add(DayEvent.FromNote(note));

                all.AddRange(
                    day.OrderBy(e => e.Rank));
            }

            // The Persian mode uses calEventsTitleFont; the other modes use the Latin title font.
            lblCalEventsTitle.Font = mode == CalendarKind.Persian ? calEventsTitleFont : calEventsTitleLatin;
            lblCalEventsTitle.Text = "مناسبت\u200Cها و یادداشت\u200Cهای " + IranCalendar.MonthYear(mode, calView.ViewYear, calView.ViewMonth);
            calEventList.SetItems(all, mode, calView.Selected);
            // Exactly one of the list and the empty-month label is visible.
            calEventList.Visible = all.Count > 0;
            lblCalEventsEmpty.Visible = all.Count == 0;
        }

        /// <summary>
        /// Shows the selected day on the day card and marks it in the list. The cue is refreshed
        /// only while no note is being edited, because the cue names the date a new note would go
        /// to.
        /// </summary>
        private void UpdateCalendarDay()
        {
            DateTime date = calView.Selected;
            calDayCard.SetDay(date, calView.Today, calView.Mode, calView.IsHoliday(date));
            calEventList.SetSelectedDate(date);
            if (calNoteEditing == null)
                SetCalendarNoteCue();
        }

        /// <summary>
        /// نوار پایین تقویم: تبدیل یک تاریخ بین شمسی، میلادی و قمری.
        /// </summary>
        private void BuildCalendarConverter(string family)
        {
            // calConvFont serves the Persian calendar and calConvLatin the other two;
            // ApplyConverterFonts switches between them whenever the kind changes.
            float size = 10f;
            calConvFont = new Font(family, size, FontStyle.Regular, GraphicsUnit.Point, 178);
            calConvLatin = new Font("Segoe UI", size, FontStyle.Regular, GraphicsUnit.Point);
            Font pillFont = new Font(family, 9.5f, FontStyle.Bold, GraphicsUnit.Point, 178);

            calConvPanel = new Panel();
            calConvPanel.Size = new Size(360, 148);
            calConvPanel.BackColor = Color.White;
            calConvPanel.RightToLeft = RightToLeft.Yes;
            calConvPanel.Padding = new Padding(0);

            lblCalConvTitle = new Label();
            lblCalConvTitle.AutoSize = false;
            lblCalConvTitle.BackColor = Color.White;
            lblCalConvTitle.ForeColor = PageUi.Ink;
            lblCalConvTitle.Font = new Font(family, 10.5f, FontStyle.Bold, GraphicsUnit.Point, 178);
            lblCalConvTitle.TextAlign = ContentAlignment.MiddleRight;
            lblCalConvTitle.Text = "تبدیل تاریخ";

            // Index i is cast to CalendarKind and also used to index KindNames, so the enum values
            // 0 to 2 and the order of KindNames must match.
            calConvKinds = new PillButton[3];
            for (int i = 0; i < 3; i++)
            {
                // kind is declared inside the loop, so each Click delegate captures its own copy;
                // capturing i directly would give every button the value 3 that ends the loop.
                CalendarKind kind = (CalendarKind)i;

                PillButton btn = new PillButton();
                btn.Text = IranCalendar.KindNames[i];
                btn.Font = pillFont;
                btn.RightToLeft = RightToLeft.Yes;
                btn.Selected = kind == calConvKind;
                btn.Click += delegate { SelectConverterKind(kind); };

                calConvKinds[i] = btn;
                calConvPanel.Controls.Add(btn);
            }

            // The day accepts 1 to 31 in every month; RunConverter reports when the number is
            // larger than the chosen month allows.
            calConvDay = new NumericUpDown();
            calConvDay.Minimum = 1;
            calConvDay.Maximum = 31;

            calConvYear = new NumericUpDown();
            calConvYear.Minimum = 1;
            // ShowInConverter clamps converted years to this 1..3000 range, because
            // NumericUpDown.Value throws for values outside Minimum and Maximum.
            calConvYear.Maximum = 3000;

            // Being read-only limits the field to the listed month names, and Wrap lets stepping
            // past the last entry go round to the first.
            calConvMonth = new DomainUpDown();
            calConvMonth.ReadOnly = true;
            calConvMonth.Wrap = true;
            calConvMonth.BackColor = Color.White;

            foreach (UpDownBase ctl in new UpDownBase[] { calConvDay, calConvMonth, calConvYear })
            {
                ctl.Font = calConvFont;
                ctl.TextAlign = HorizontalAlignment.Center;
                // Enter in any of the three fields runs the conversion; SuppressKeyPress keeps the
                // key from reaching the control itself.
                ctl.KeyDown += delegate (object sender, KeyEventArgs e)
                {
                    if (e.KeyCode == Keys.Return)
                    {
                        RunConverter();
                        e.SuppressKeyPress = true;
                    }
                };
            }
            // The day and year fields are left-to-right, while the month name field follows the
            // panel's right-to-left direction.
            calConvDay.RightToLeft = RightToLeft.No;
            calConvYear.RightToLeft = RightToLeft.No;
            calConvMonth.RightToLeft = RightToLeft.Yes;

            btnCalConvert = new PillButton();
            btnCalConvert.Text = "نمایش در تقویم";
            btnCalConvert.Font = pillFont;
            btnCalConvert.RightToLeft = RightToLeft.Yes;
            btnCalConvert.Selected = true;
            btnCalConvert.Click += delegate { RunConverter(); };

            lblCalConvError = new Label();
            lblCalConvError.AutoSize = false;
            lblCalConvError.BackColor = Color.White;
            lblCalConvError.ForeColor = CalendarMonthView.Red;
            lblCalConvError.Font = new Font(family, 9f, FontStyle.Regular, GraphicsUnit.Point, 178);
            lblCalConvError.TextAlign = ContentAlignment.MiddleRight;

            foreach (Label lbl in new Label[] { lblCalConvTitle, lblCalConvError })
                lbl.RightToLeft = RightToLeft.Yes;

            calConvPanel.Controls.Add(lblCalConvTitle);
            calConvPanel.Controls.Add(calConvDay);
            calConvPanel.Controls.Add(calConvMonth);
            calConvPanel.Controls.Add(calConvYear);
            calConvPanel.Controls.Add(btnCalConvert);
            calConvPanel.Controls.Add(lblCalConvError);

            // Layout runs before the months are filled; FillConverterMonths also applies the font
            // for calConvKind.
            LayoutCalendarConverter();
            FillConverterMonths();

            // The panel is hosted in a ToolStripDropDown, so it pops up under the calendar's
            // converter button as a floating box. The host takes the panel's fixed 360x148 size.
            ToolStripControlHost host = new ToolStripControlHost(calConvPanel);
            host.AutoSize = false;
            host.Size = calConvPanel.Size;
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;

            calConvDrop = new ToolStripDropDown();
            calConvDrop.Padding = new Padding(1);
            calConvDrop.DropShadowEnabled = true;
            calConvDrop.Items.Add(host);
        }

        private void LayoutCalendarConverter()
        {
            // With the panel 360 wide, width is 344. The kind buttons sit at x = 16 + (2 - i) *
            // 72, so index 0 is at 160, the rightmost, index 2 is at 16, and the title fills from
            // 234 to 336.
            int width = calConvPanel.Width - 2 * 8;
            const int left = 16;

            for (int i = 0; i < calConvKinds.Length; i++)
                calConvKinds[i].SetBounds(left + ((calConvKinds.Length - 1 - i) * 72), 14, 66, 32);

            lblCalConvTitle.SetBounds(calConvKinds[0].Right + 8, 14,
                Math.Max(20, width - calConvKinds[0].Right - 8), 32);

            int rowTop = 60;
            int rowH = calConvDay.PreferredHeight;
            // 344 - 16 - 60 - 80 - 16 gives 172. The day field takes 284 to 344 at the right, the
            // month 104 to 276, and the year 16 to 96, in right-to-left reading order.
            int monthWidth = width - left - 60 - 80 - 16;
            calConvDay.SetBounds(width - 60, rowTop, 60, rowH);
            calConvMonth.SetBounds(calConvDay.Left - 8 - monthWidth, rowTop, monthWidth, rowH);
            calConvYear.SetBounds(calConvMonth.Left - 8 - 80, rowTop, 80, rowH);

            // The convert button spans 16 to 166, and the error label fills from 174, but is never
            // narrower than SectionGap.
            btnCalConvert.SetBounds(left, 100, 150, 36);
            lblCalConvError.SetBounds(btnCalConvert.Right + 8, 100,
                Math.Max(SectionGap, width - btnCalConvert.Right - 8), 36);
        }

        /// <summary>
        /// Opens the converter preloaded with the calendar's selected date, placed 6 pixels below
        /// the converter button's bounds. It selects the day text so that typing replaces it.
        /// </summary>
        private void ShowCalendarConverter()
        {
            ShowInConverter(calView.Selected);

            Rectangle rect = calView.ConverterButtonBounds;
            calConvDrop.Show(calView, new Point(rect.X, rect.Bottom + 6), ToolStripDropDownDirection.BelowRight);
            calConvDay.Focus();
            calConvDay.Select(0, calConvDay.Text.Length);
        }

        /// <summary>
        /// Switching calendars converts what is typed into the new calendar. The fields must be
        /// read before calConvKind changes, since TryReadConverter interprets them in the current
        /// kind. An invalid entry falls back to calView.Selected.
        /// </summary>
        private void SelectConverterKind(CalendarKind kind)
        {
            DateTime current;
            if (!TryReadConverter(out current))
                current = calView.Selected;

            calConvKind = kind;
            for (int i = 0; i < calConvKinds.Length; i++)
                calConvKinds[i].Selected = i == (int)kind;

            // The month names are refilled for the new kind before ShowInConverter sets
            // ConverterMonth, so the index lands in the new list.
            FillConverterMonths();
            ShowInConverter(current);
        }

        private void ApplyConverterFonts()
        {
            Font font = calConvKind == CalendarKind.Persian ? calConvFont : calConvLatin;
            foreach (UpDownBase ctl in new UpDownBase[] { calConvDay, calConvMonth, calConvYear })
                ctl.Font = font;
        }

        /// <summary>
        /// ماه\u200Cها به ترتیب توصیفی: دوازدهمین ماه سال بالای فهرست، انتخاب بعدی ماه قبلی (قمری هم به همین روش).
        /// </summary>
        private void FillConverterMonths()
        {
            // The list holds twelve entries from month 12 down to month 1, so index 0 is month 12;
            // ConverterMonth converts between index and month number.
            ApplyConverterFonts();
            calConvMonth.Items.Clear();
            for (int m = 12; m >= 1; m--)
                calConvMonth.Items.Add(IranCalendar.MonthName(calConvKind, m) + " (" + IranCalendar.Digits(calConvKind, m) + ")");
        }

        private int ConverterMonth
        {
            get
            {
                // For example, index 0 reads as 12 and index 11 reads as 1; when nothing is
                // selected (-1), it reads as 0, which callers treat as no month.
                return calConvMonth.SelectedIndex < 0 ? 0 : 12 - calConvMonth.SelectedIndex;
            }
            set
            {
                // This is the inverse mapping: month 1 sets index 11, and month 12 sets index 0.
                calConvMonth.SelectedIndex = 12 - value;
            }
        }

        private void ShowInConverter(DateTime d)
        {
            // Converts d into the selected calendar and fills the three fields, clamping the year
            // to the field's range. It clears any earlier error.
            CalDate date = IranCalendar.From(d, calConvKind);
            calConvYear.Value = Math.Max(calConvYear.Minimum, Math.Min(calConvYear.Maximum, date.Year));
            ConverterMonth = date.Month;
            calConvDay.Value = date.Day;
            lblCalConvError.Text = "";
        }

        private bool TryReadConverter(out DateTime d)
        {
            // d is assigned up front because the month check can short-circuit the TryTo call.
            // Validity of the year, month and day combination is left to IranCalendar.TryTo.
            d = DateTime.MinValue;
            int month = ConverterMonth;
            return month >= 1 && IranCalendar.TryTo(calConvKind, (int)calConvYear.Value, month, (int)calConvDay.Value, out d);
        }

        /// <summary>
        /// Has three outcomes: an invalid date shows an error, a date outside
        /// IranCalendar.MinDate..MaxDate shows the range error, and a valid date closes the
        /// drop-down and selects it in the calendar.
        /// </summary>
        private void RunConverter()
        {
            DateTime result;
            int year = (int)calConvYear.Value;
            int month = ConverterMonth;
            int day = (int)calConvDay.Value;
            if (!TryReadConverter(out result))
            {
                // max stays 0 when no month is chosen or when DaysInMonth throws ArgumentException
                // for the year. Then the generic invalid-date text is shown. Only a known month
                // length that the day exceeds gives the specific message, for example day 30 in a
                // 29-day month names the month and 29.
                int max = 0;
                if (month >= 1)
                {
                    try
                    {
                        max = IranCalendar.DaysInMonth(calConvKind, year, month);
                    }
                    catch (ArgumentException)
                    {
                    }
                }
                lblCalConvError.Text = max > 0 && day > max
                    ? IranCalendar.MonthName(calConvKind, month) + " این سال " + IranCalendar.Fa(max) + " روز است"
                    : "تاریخ وارد شده معتبر نیست";
            }
            else if (result < IranCalendar.MinDate || result > IranCalendar.MaxDate)
            {
                lblCalConvError.Text = "بازه تقویم ۱۹۰۰ تا ۲۰۷۶ میلادی است";
            }
            else
            {
                lblCalConvError.Text = "";
                // The drop-down is closed before the date is selected, so focus can then move to
                // the calendar view.
                calConvDrop.Close();
                calView.SelectDate(result);
                calView.Focus();
            }
        }

        /// <summary>
        /// ورودی یادداشت تقویم: دکمه «افزودن» در کنار کادر متن قرار می\u200Cگیرد.
        /// </summary>
        private void BuildCalendarNoteInput(string family)
        {
            // The input strip is docked to the top and is 46 high; the save button sits at the
            // left edge and the text box fills the rest.
            calNoteInput = new Panel();
            calNoteInput.Dock = DockStyle.Top;
            calNoteInput.Height = 46;
            calNoteInput.BackColor = Color.White;
            calNoteInput.RightToLeft = RightToLeft.Yes;

            txtCalNote = new TextBox();
            txtCalNote.Font = new Font(family, 10f, FontStyle.Regular, GraphicsUnit.Point, 178);
            txtCalNote.RightToLeft = RightToLeft.Yes;
            txtCalNote.MaxLength = 1000;
            txtCalNote.BorderStyle = BorderStyle.FixedSingle;
            // Enter saves the note and Escape leaves edit mode; both keys are suppressed so the
            // text box does not also handle them.
            txtCalNote.KeyDown += delegate (object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Return)
                {
                    SaveCalendarNote();
                    e.SuppressKeyPress = true;
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    CancelCalendarNoteEdit();
                    e.SuppressKeyPress = true;
                }
            };
            // SetCalendarNoteCue returns early until the text box has a native handle, so the cue
            // is applied again once the handle is created.
            txtCalNote.HandleCreated += delegate { SetCalendarNoteCue(); };

            btnCalNoteSave = new PillButton();
            btnCalNoteSave.Text = "افزودن";
            btnCalNoteSave.Font = new Font(family, 9.5f, FontStyle.Bold, GraphicsUnit.Point, 178);
            btnCalNoteSave.RightToLeft = RightToLeft.Yes;
            btnCalNoteSave.Selected = true;
            btnCalNoteSave.Click += delegate { SaveCalendarNote(); };

            calNoteInput.Controls.Add(txtCalNote);
            calNoteInput.Controls.Add(btnCalNoteSave);
            // The layout is repeated on every resize, because the text box width depends on the
            // strip's width.
            calNoteInput.Resize += delegate { LayoutCalendarNoteInput(); };
            LayoutCalendarNoteInput();
        }

        private void LayoutCalendarNoteInput()
        {
            int height = calNoteInput.Height;
            // With height 46, the 34-high button gets top (46 - 34) / 2 - 2 = 4. The text box
            // starts at 4 + 76 + 8 = 88 and is never narrower than 40.
            btnCalNoteSave.SetBounds(4, (height - 34) / 2 - 2, 76, 34);
            int left = btnCalNoteSave.Right + 8;
            txtCalNote.SetBounds(left, (height - txtCalNote.PreferredHeight) / 2 - 2,
                Math.Max(40, calNoteInput.Width - left - 4), txtCalNote.PreferredHeight);
        }

        private void SetCalendarNoteCue()
        {
            // This can run before the text box, its handle or the calendar view exists, because
            // HandleCreated, UpdateCalendarDay and CancelCalendarNoteEdit all call it.
            if (txtCalNote == null || !txtCalNote.IsHandleCreated || calView == null)
                return;

            // calNotesAvailable is set by LoadCalendarNotes, so after a failed load the cue
            // explains that notes are unavailable instead of naming the date.
            string cue = calNotesAvailable
                ? "یادداشت برای " + IranCalendar.Format(calView.Selected, CalendarKind.Persian, persianDigits: true) + " ..."
                : "یادداشت\u200Cها در دسترس نیست (اتصال به دیتابیس)";
            try { SendCueMessage(txtCalNote.Handle, 0x1501, (IntPtr)1, cue); } catch (TypeLoadException) { } // no user32 under Mono: no cue text
        }

        /// <summary>
        /// یادداشت\u200Cهای شش هفته نمایش\u200Cشده از دیتابیس؛ بسته بودن دیتابیس نمودار را از کار نمی\u200Cاندازد.
        /// </summary>
        private void LoadCalendarNotes()
        {
            // Notes are grouped by NoteDate.Date, so notes on the same day with different times
            // share one list. When calNotesReady is false, the view gets an empty map and no
            // appointment totals either.
            Dictionary<DateTime, List<CalendarNote>> notes = new Dictionary<DateTime, List<CalendarNote>>();
            if (!calNotesReady)
            {
                calView.SetNotes(notes);
                return;
            }
            try
            {
                // The query covers the whole displayed grid (GridFirst..GridLast), not just the
                // month, so the leading and trailing days of the six weeks also show their notes.
                foreach (CalendarNote note in clsCalendarNote.Between(calView.GridFirst, calView.GridLast))
                {
                    List<CalendarNote> day;
                    if (!notes.TryGetValue(note.NoteDate.Date, out day))
                        notes[note.NoteDate.Date] = day = new List<CalendarNote>();

                    day.Add(note);
                }
                calNotesAvailable = true;
            }
            catch (Exception)
            {
                // Any exception only marks notes unavailable. Notes grouped before the failure
                // stay in the map, and appointment totals are still added below.
                calNotesAvailable = false;
            }
            // Appointment totals go into the same map after the notes, so on each day they follow
            // the notes.
            AddApptCalendarNotes(notes);
            calView.SetNotes(notes);
        }

        /// <summary>
        /// Rebuilding the month resets the list, so the selected date is marked in it again.
        /// </summary>
        private void RefreshCalendarNotes()
        {
            UpdateCalendarMonth();
            calEventList.SetSelectedDate(calView.Selected);
        }

        /// <summary>
        /// Leaves any edit first, so that the focused box adds a new note for d instead of saving
        /// over the edited one.
        /// </summary>
        private void BeginCalendarNote(DateTime d)
        {
            CancelCalendarNoteEdit();
            calView.SelectDate(d);
            txtCalNote.Focus();
        }

        private void SaveCalendarNote()
        {
            // Blank or whitespace-only text saves nothing and only returns focus to the box.
            string text = txtCalNote.Text.Trim();
            if (text.Length == 0)
            {
                txtCalNote.Focus();
                return;
            }
            try
            {
                // Without an edit in progress, the note is added for the calendar's selected date.
                // An edit changes only the text of calNoteEditing, found by NoteID, and keeps its
                // date.
                if (calNoteEditing == null)
                    clsCalendarNote.Add(calView.Selected, text);
                else
                    clsCalendarNote.UpdateText(calNoteEditing.NoteID, text);
            }
            catch (Exception ex)
            {
                // On failure it returns before clearing, so the typed text and edit state remain
                // for another try.
                AppMessageBox.Show("یادداشت ذخیره نشد.\n" + ex.Message, "تقویم", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // Edit state is cleared before the reload, so that the cue refresh in
            // UpdateCalendarDay applies again.
            CancelCalendarNoteEdit();
            RefreshCalendarNotes();
            txtCalNote.Focus();
        }

        private void CancelCalendarNoteEdit()
        {
            calNoteEditing = null;
            txtCalNote.Clear();
            btnCalNoteSave.Text = "افزودن";
            btnCalNoteSave.Invalidate();
            SetCalendarNoteCue();
        }

        private void EditCalendarNote(CalendarNote note)
        {
            // Moves the calendar to the note's date, loads its text fully selected for
            // replacement, and turns the button into save. The note is kept in calNoteEditing for
            // SaveCalendarNote.
            calView.SelectDate(note.NoteDate);
            calNoteEditing = note;
            txtCalNote.Text = note.Text;
            btnCalNoteSave.Text = "ذخیره";
            btnCalNoteSave.Invalidate();
            txtCalNote.Focus();
            txtCalNote.SelectAll();
        }

        private void CalEventList_NoteCommand(object sender, NoteCommandEventArgs e)
        {
            // Appointment entries are the extra notes made by AddApptCalendarNotes. They are
            // handed to ApptCalendarCommand and never reach clsCalendarNote.
            CalendarNote note = e.Note;
            if (note != null && note.IsAppt)
            {
                ApptCalendarCommand(note, e);
                return;
            }
            switch (e.Kind)
            {
                case NoteCommandKind.ToggleDone:
                    SetCalendarNoteDone(note, !note.IsDone);
                    break;

                case NoteCommandKind.Edit:
                    EditCalendarNote(note);
                    break;

                case NoteCommandKind.Menu:
                    // A new menu is created on each request. Its first item's label and action
                    // follow IsDone at the moment the menu opens.
                    ContextMenuStrip menu = new ContextMenuStrip();
                    menu.RightToLeft = RightToLeft.Yes;
                    menu.Font = calEventList.Font;
                    menu.Items.Add(note.IsDone ? "انجام نشده" : "انجام شد",
                        null, delegate (object sender2, EventArgs args) { SetCalendarNoteDone(note, !note.IsDone); });
                    menu.Items.Add("ویرایش", null, delegate (object sender2, EventArgs args) { EditCalendarNote(note); });
                    menu.Items.Add(new ToolStripSeparator());
                    menu.Items.Add("حذف یادداشت", null, delegate (object sender2, EventArgs args) { DeleteCalendarNote(note); });
                    menu.Closed += delegate (object sender2, ToolStripDropDownClosedEventArgs args)
                    {
                        // Disposal is deferred with BeginInvoke, so the menu is not disposed while
                        // it is still raising its own Closed event.
                        BeginInvoke((Action)menu.Dispose);
                    };
                    menu.Show(calEventList, e.Location);
                    break;
            }
        }

        private void SetCalendarNoteDone(CalendarNote note, bool done)
        {
            try
            {
                // The done flag is written by NoteID; on failure nothing is reloaded, so the list
                // keeps showing the old state.
                clsCalendarNote.SetDone(note.NoteID, done);
            }
            catch (Exception ex)
            {
                AppMessageBox.Show("تغییر ذخیره نشد.\n" + ex.Message, "تقویم", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            RefreshCalendarNotes();
        }

        private void DeleteCalendarNote(CalendarNote note)
        {
            // Deletion needs a Yes answer in a dialog that quotes the note's text.
            if (AppMessageBox.Show("یادداشت «" + note.Text + "» حذف شود؟", "تقویم",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            try
            {
                clsCalendarNote.Delete(note.NoteID);
            }
            catch (Exception ex)
            {
                AppMessageBox.Show("یادداشت حذف نشد.\n" + ex.Message, "تقویم", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // If the deleted note is the one being edited, edit mode is cleared so that a later
            // save does not update an ID that is gone.
            if (calNoteEditing != null && calNoteEditing.NoteID == note.NoteID)
                CancelCalendarNoteEdit();
            RefreshCalendarNotes();
        }

        private void ShowCalendarReminder()
        {
            // Runs at most once per form, because the flag is set before the options are read. A
            // failure or a zero setting therefore does not try again.
            if (calReminderShown || IsDisposed)
                return;
            calReminderShown = true;
            int days;
            List<CalendarNote> alerts;
            try
            {
                days = clsOption.CalendarReminderDays;
                // A setting of zero or less turns reminders off.
                if (days <= 0)
                    return;
                alerts = clsCalendarNote.Reminders(days);
            }
            catch (Exception)
            {
                // Any failure while reading the option or the reminders skips the reminder
                // silently.
                return;
            }
            if (alerts.Count == 0)
                return;

            using (frmCalendarReminder form = new frmCalendarReminder(alerts, days, UiFontFamily()))
            {
                form.ShowDialog(this);
                // After the dialog closes, the notes are reloaded if it changed any. If it asked
                // to show a date, the calendar tab is opened and moved to that date.
                if (form.Changed)
                    RefreshCalendarNotes();
                if (form.ShowDate.HasValue)
                {
                    tabTools.SelectedTab = tabCalendar;
                    calView.SelectDate(form.ShowDate.Value);
                    calView.Focus();
                }
            }
        }

        /// <summary>
        /// فعال\u200Cسازی هر کلید میان برِ اقدام\u200Cهای اصلی صفحه، از همان رویداد دکمه همنام؛ کلیدها در ویرایش «کلید میان برها» تعیین می\u200Cشوند.
        /// </summary>
        private Dictionary<string, MainShortcut> MainShortcuts()
        {
            // The map is built once and cached in mainShortcuts. Each name maps to a gate control,
            // which decides whether the shortcut may fire, and to an action, mostly the button's
            // own Click handler called with the button and EventArgs.Empty. Several names share
            // one gate, such as the three bank operations on btnBank and the report windows on
            // btnReport.
            if (mainShortcuts != null)
                return mainShortcuts;

            EventArgs none = EventArgs.Empty;
            mainShortcuts = new Dictionary<string, MainShortcut>
            {
                {"main.sell", new MainShortcut { Gate = btnSaveSell, Run = delegate { btnSaveSell_Click(btnSaveSell, none); } }},
                {"main.buy", new MainShortcut { Gate = btnSaveBuy, Run = delegate { btnSaveBuy_Click(btnSaveBuy, none); } }},
                {"main.returnSell", new MainShortcut { Gate = btnMenuReturnSell, Run = delegate { btnMenuReturnSell_Click(btnMenuReturnSell, none); } }},
                {"main.returnBuy", new MainShortcut { Gate = btnMenuReturnBuy, Run = delegate { btnMenuReturnBuy_Click(btnMenuReturnBuy, none); } }},
                {"main.preInvoice", new MainShortcut { Gate = btnOtherFactor, Run = delegate { mnuPreInvoice_Click(btnOtherFactor, none); } }},
                {"main.receipt", new MainShortcut { Gate = btnSaveReceipt, Run = delegate { btnSaveReceipt_Click(btnSaveReceipt, none); } }},
                {"main.pay", new MainShortcut { Gate = btnSavePay, Run = delegate { btnSavePay_Click(btnSavePay, none); } }},
                {"main.accounting", new MainShortcut { Gate = btnMenuAccounting, Run = delegate { btnMenuAccounting_Click(btnMenuAccounting, none); } }},
                {"main.edit", new MainShortcut { Gate = btnEdit, Run = delegate { btnEdit_Click(btnEdit, none); } }},
                {"main.bank", new MainShortcut { Gate = btnBank, Run = delegate { btnBank_Click(btnBank, none); } }},
                {"main.bankDeposit", new MainShortcut { Gate = btnBank, Run = delegate { ShowBankTransaction(Classes.clsBankOperation.Kind.Deposit); } }},
                {"main.bankWithdraw", new MainShortcut { Gate = btnBank, Run = delegate { ShowBankTransaction(Classes.clsBankOperation.Kind.Withdraw); } }},
                {"main.bankTransfer", new MainShortcut { Gate = btnBank, Run = delegate { ShowBankTransaction(Classes.clsBankOperation.Kind.Transfer); } }},
                {"main.check", new MainShortcut { Gate = btnChek, Run = delegate { btnChek_Click(btnChek, none); } }},
                {"main.other", new MainShortcut { Gate = btnOtherFactor, Run = delegate { btnOtherFactor_Click(btnOtherFactor, none); } }},
                {"main.reports", new MainShortcut { Gate = btnReport, Run = delegate { btnReport_Click(btnReport, none); } }},
                {"main.bankReport", new MainShortcut { Gate = btnReport, Run = delegate { new frmBankReport().Show(this); } }},
                {"main.bankCash", new MainShortcut { Gate = btnReport, Run = delegate { new frmBankCashSummary().Show(this); } }},
                {"main.fundStatus", new MainShortcut { Gate = btnReport, Run = delegate { new frmFundStatus().Show(this); } }},
                {"main.people", new MainShortcut { Gate = btnMenuPeople, Run = delegate { btnMenuPeople_Click(btnMenuPeople, none); } }},
                {"main.products", new MainShortcut { Gate = btnMenuProducts, Run = delegate { btnMenuProducts_Click(btnMenuProducts, none); } }},
                {"main.definitions", new MainShortcut { Gate = btnDefinationAcc, Run = delegate { btnDefination_Click(btnDefinationAcc, none); } }},
                {"main.tools", new MainShortcut { Gate = btnTools, Run = delegate { btnTools_Click(btnTools, none); } }},
                {"main.serial", new MainShortcut { Gate = btnSerialManegment, Run = delegate { btnSerialManegment_Click(btnSerialManegment, none); } }},
                {"main.backup", new MainShortcut { Gate = button12, Run = delegate
                    {
                        // Beyond the gate check, the backup shortcut also needs the
                        // tools.backup.open permission at the moment it runs.
                        if (clsAccess.Can("tools.backup.open"))
                            btnMenuBackUp_Click(button12, none);
                    } }},
                {"main.touch", new MainShortcut { Gate = btnSaveSell, Run = delegate { TouchPos.frmTouchPos.ShowOrActivate(TouchPos.PosMode.New); } }}
            };
            return mainShortcuts;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The key is looked up by name in the main scope. A match that may run is deferred
            // with BeginInvoke and the key is consumed by returning true; anything else goes to
            // the base handling.
            string name = clsShortcutKeys.Find(clsShortcutKeys.Scope.Main, keyData);
            MainShortcut shortcut;
            if (name != null && MainShortcuts().TryGetValue(name, out shortcut) && CanRunShortcut(shortcut, keyData))
            {
                BeginInvoke(shortcut.Run);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private bool CanRunShortcut(MainShortcut shortcut, Keys keyData)
        {
            // The form must be enabled, and the gate control must exist and be enabled and
            // visible.
            if (!Enabled || shortcut.Gate == null || !shortcut.Gate.Enabled || !shortcut.Gate.Visible)
                return false;

            // Masking with KeyCode drops the modifier bits, so for example Ctrl+F5 still counts as
            // F5. Function keys work even while typing; other shortcuts are ignored when the
            // focused control is a text box, so they do not take over typed keys.
            Keys key = keyData & Keys.KeyCode;
            if (key >= Keys.F1 && key <= Keys.F12)
                return true;
            return !(FocusedControl() is TextBoxBase);
        }

        /// <summary>
        /// کنترل فوکوس\u200Cدارِ داخل انواع کنترل\u200Cهای مرکب.
        /// </summary>
        private Control FocusedControl()
        {
            // Follows ActiveControl through nested container controls until it reaches the
            // innermost focused control.
            Control control = this;
            while (control is ContainerControl && ((ContainerControl)control).ActiveControl != null)
                control = ((ContainerControl)control).ActiveControl;
            return control;
        }

        /// <summary>
        /// Adds one extra, read-only note per day that has appointments, only when appointments are
        /// enabled and the user has appt.open.
        /// </summary>
        private void AddApptCalendarNotes(Dictionary<DateTime, List<CalendarNote>> byDay)
        {
            try
            {
                if (!clsOption.ApptEnabled || !clsAccess.Can("appt.open"))
                    return;

                int index = 0;
                foreach (Classes.clsAppt.DayTotal total in Classes.clsAppt.DayTotals(calView.GridFirst, calView.GridLast))
                {
                    // Days with neither booked nor cancelled appointments get no entry.
                    if (total.Booked == 0 && total.Cancelled == 0)
                        continue;

                    // For example, 3 booked, 1 open and 2 cancelled give the booking label with 3,
                    // then 1 open in brackets, then 2 cancelled. The open and cancelled parts
                    // appear only when nonzero, and all digits pass through clsDigits.Convert.
                    string text = Classes.ApptText.Booking + ": " + clsDigits.Convert(total.Booked.ToString(CultureInfo.InvariantCulture)) + " مورد"
                        + (total.Open > 0 ? " (" + clsDigits.Convert(total.Open.ToString(CultureInfo.InvariantCulture)) + " باز)" : "")
                        + (total.Cancelled > 0 ? "، " + clsDigits.Convert(total.Cancelled.ToString(CultureInfo.InvariantCulture)) + " لغو" : "");

                    List<CalendarNote> day;
                    if (!byDay.TryGetValue(total.Date.Date, out day))
                        byDay[total.Date.Date] = day = new List<CalendarNote>();

                    // IDs count down from ApptNoteBase (base, base - 1, and so on), so each entry
                    // gets its own ID. The entry shows as done when some are booked and none
                    // remain open.
                    day.Add(new CalendarNote
                    {
                        NoteID = ApptNoteBase - index++,
                        NoteDate = total.Date.Date,
                        Text = text,
                        IsDone = total.Open == 0 && total.Booked > 0,
                        IsAppt = true
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not shown. Any entries added before the failure stay in the
                // map.
                clsErrorLog.Write(ex, "نوبت\u200Cها در تقویم");
            }
        }
    }
}
