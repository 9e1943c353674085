/*
 * A fixed dialog that lists the notes it is given, each as a DayEvent whose title starts with a
 * relative-day word, and counts how many are past due. It builds a header, a CalendarEventList and
 * a footer, then reports back through two properties. ShowDate holds the date to open in the
 * calendar, and stays null when the dialog simply closes. Changed is set once any done flag has
 * been saved. List clicks and NoteCommand events either toggle a note through
 * clsCalendarNote.SetDone, open a context menu, or set ShowDate and close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan
{
    // "Coming up" — the undone notes of the next few days together with the overdue ones. The
    // user can tick a note done right here or jump to its date in the calendar.
    internal sealed class frmCalendarReminder : Form
    {
        readonly CalendarEventList list;

        public DateTime? ShowDate { get; private set; }
        public bool Changed { get; private set; }

        public frmCalendarReminder(List<CalendarNote> notes, int days, String family)
        {
            Text = "یادآوری کارها";
            RightToLeft = RightToLeft.Yes;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            KeyPreview = true;
            BackColor = PageUi.Surface;
            Font = new Font(family, 10, FontStyle.Regular, GraphicsUnit.Point, 178);
            // Height starts at 220 and grows 60 px per note, capped at 560: 3 notes give 400, and
            // 6 or more give 560.
            ClientSize = new Size(600, Math.Min(560, 220 + notes.Count * 60));
            Padding = new Padding(14, 12, 14, 4);

            DateTime today = DateTime.Today;
            int overdue = 0;
            List<DayEvent> events = new List<DayEvent>();

            foreach (CalendarNote note in notes)
            {
                DayEvent ev = DayEvent.FromNote(note);
                // Whole days from today to the note's date; negative values count as overdue and
                // get the overdue word.
                int diff = (note.NoteDate.Date - today).Days;

                if (diff < 0)
                    overdue++;

                string when = diff < 0 ? "عقب افتاده" : diff == 0 ? "امروز" : diff == 1 ? "فردا" :
                    IranCalendar.Fa(diff) + " روز دیگر";
                ev.Title = when + ": " + note.Display;
                events.Add(ev);
            }

            SoftCard header = new SoftCard();
            header.Dock = DockStyle.Top;
            header.Height = 84;
            header.RightToLeft = RightToLeft.Yes;
            header.Font = Font;
            header.Glyph = "\uE7ED";
            header.Title = "یادآوری کارها";
            header.Subtitle = "کارهای انجام نشده تا " + IranCalendar.Fa(days) + " روز آینده" +
                (overdue > 0 ? "، به همراه " + IranCalendar.Fa(overdue) + " کار عقب افتاده" : "");
            header.SetChip(IranCalendar.Fa(notes.Count) + " کار", overdue > 0 ? PageUi.AmberSoft : PageUi.BlueSoft,
                overdue > 0 ? PageUi.Amber : PageUi.Blue);

            SoftCard card = new SoftCard();
            card.Dock = DockStyle.Fill;
            // GapBottom is added to the bottom padding so the list stops above the card's bottom
            // gap.
            card.Padding = new Padding(8, 8, 8, 8 + card.GapBottom);
            card.RightToLeft = RightToLeft.Yes;

            list = new CalendarEventList();
            list.Dock = DockStyle.Fill;
            list.Font = new Font(family, 9.5f, FontStyle.Regular, GraphicsUnit.Point, 178);
            // DateTime.MinValue as the selected date keeps every row drawn unselected.
            list.SetItems(events, CalendarKind.Persian, DateTime.MinValue);
            // A plain row click chooses that row's date and closes the dialog.
            list.DateClicked += delegate(object o, DateEventArgs e) { ShowDate = e.Date; Close(); };
            list.NoteCommand += List_NoteCommand;
            card.Controls.Add(list);

            Panel footer = new Panel();
            footer.Dock = DockStyle.Bottom;
            footer.Height = 58;
            footer.BackColor = PageUi.Surface;
            footer.RightToLeft = RightToLeft.Yes;

            PillButton btnShow = new PillButton();
            btnShow.Text = "نمایش در تقویم";
            btnShow.Font = new Font(family, 9.5f, FontStyle.Bold, GraphicsUnit.Point, 178);
            btnShow.RightToLeft = RightToLeft.Yes;
            btnShow.Selected = true;
            btnShow.BackColor = PageUi.Surface;
            btnShow.Click += delegate(object o, EventArgs e)
            {
                // This reads notes[0], so the list must hold at least one note. A past date is
                // replaced by today.
                ShowDate = notes[0].NoteDate.Date < today ? today : notes[0].NoteDate.Date;
                Close();
            };

            PillButton btnClose = new PillButton();
            btnClose.Text = "بستن";
            btnClose.Font = btnShow.Font;
            btnClose.RightToLeft = RightToLeft.Yes;
            btnClose.BackColor = PageUi.Surface;
            btnClose.Click += delegate(object o, EventArgs e) { Close(); };

            Label hint = new Label();
            hint.AutoSize = false;
            hint.ForeColor = PageUi.Muted;
            hint.BackColor = PageUi.Surface;
            hint.RightToLeft = RightToLeft.Yes;
            hint.TextAlign = ContentAlignment.MiddleRight;
            hint.Font = new Font(family, 9, FontStyle.Regular, GraphicsUnit.Point, 178);
            hint.Text = "با کلیک روی دایره، کار انجام شده علامت می\u200Cخورد.";

            footer.Controls.Add(btnShow);
            footer.Controls.Add(btnClose);
            footer.Controls.Add(hint);
            footer.Resize += delegate(object o, EventArgs e)
            {
                // Buttons are laid from the panel's left edge, and the hint takes the remaining
                // width, at least 10 px.
                btnClose.SetBounds(0, 8, 96, 38);
                btnShow.SetBounds(btnClose.Right + 8, 8, 150, 38);
                hint.SetBounds(btnShow.Right + 12, 8, Math.Max(10, footer.Width - btnShow.Right - 12), 38);
            };

            Controls.Add(card);
            Controls.Add(footer);
            // Docked controls lay out from the last added, so the header takes the top first, the
            // footer the bottom next, and the card fills the rest.
            Controls.Add(header);

            // Escape is handled in OnKeyDown instead; KeyPreview lets the form see the key even
            // while the list has focus.
            CancelButton = null;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.KeyCode == Keys.Escape)
                Close();
        }

        /// <summary>
        /// Menu opens a context menu at the click point with toggle and show-in-calendar items.
        /// ToggleDone toggles the note. Any other kind, such as Edit from a double click, jumps to
        /// the note's date.
        /// </summary>
        void List_NoteCommand(object sender, NoteCommandEventArgs e)
        {
            CalendarNote note = e.Note;

            if (e.Kind == NoteCommandKind.Menu)
            {
                ContextMenuStrip menu = new ContextMenuStrip();
                menu.RightToLeft = RightToLeft.Yes;
                menu.Font = list.Font;
                menu.Items.Add(note.IsDone ? "انجام نشده" : "انجام شد", null, delegate(object o, EventArgs a) { ToggleDone(note); });
                menu.Items.Add("نمایش در تقویم", null, delegate(object o, EventArgs a)
                {
                    ShowDate = note.NoteDate.Date;
                    Close();
                });
                // Disposal is posted with BeginInvoke rather than done inside the Closed handler,
                // so the menu is not disposed while its own event is still running.
                menu.Closed += delegate(object o, ToolStripDropDownClosedEventArgs a) { BeginInvoke(new Action(menu.Dispose)); };
                menu.Show(list, e.Location);

                return;
            }

            if (e.Kind == NoteCommandKind.ToggleDone)
                ToggleDone(note);
            else
            {
                ShowDate = note.NoteDate.Date;
                Close();
            }
        } // List_NoteCommand

        /// <summary>
        /// The inverted flag is saved first. Only on success does the in-memory note flip, Changed
        /// get set, and the list repaint its circle and strikeout. On failure a warning shows the
        /// exception message and the note stays as it was.
        /// </summary>
        void ToggleDone(CalendarNote note)
        {
            try
            {
                clsCalendarNote.SetDone(note.NoteID, !note.IsDone);
            }
            catch (Exception ex)
            {
                AppMessageBox.Show("تغییر ذخیره نشد.\n" + ex.Message, "یادآوری", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            note.IsDone = !note.IsDone;
            Changed = true;
            list.Invalidate();
        } // ToggleDone
    }
}
