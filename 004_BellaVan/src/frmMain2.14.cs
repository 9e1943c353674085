/*
 * Handles commands raised on calendar notes by opening the appointment management form for the
 * note's day, either directly or through a one-item right-to-left context menu. The day is opened
 * only after an access check passes. The file also holds a static internet-connection flag, a set
 * of fixed menu colours and a small type pairing a control with an action.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using BellaVan;
using BellaVan.Classes;
using BellaVan.Forms_Report;
namespace BellaVan
{
    public partial class frmMain2 : frmJaltelin
    {
        private void ApptCalendarCommand(CalendarNote note, NoteCommandEventArgs e)
        {
            // Generic commands do nothing and Edit opens the day at once; every other kind falls
            // through to the context menu shown at the event's location.
            if (e.Kind == NoteCommandKind.Generic) return;
            if (e.Kind == NoteCommandKind.Edit) { OpenApptDay(note.NoteDate); return; }
            var menu = new ContextMenuStrip { RightToLeft = RightToLeft.Yes, Font = calEventList.Font };
            menu.Items.Add("باز کردن برنامه‌ی این روز", null,
                           (o, a) => OpenApptDay(note.NoteDate));
            // Disposal is queued with BeginInvoke instead of being run inside the Closed handler,
            // so the menu is not disposed while its own event is still running.
            menu.Closed += (o, a) => BeginInvoke(new Action(menu.Dispose));
            menu.Show(calEventList, e.Location);
        }
        /// <summary>
        /// ورود به مدیریت برنامه‌ی یک روز.
        /// </summary>
        void OpenApptDay(DateTime day)
        {
            // The form is passed along with the permission key, and the method returns without
            // opening anything when access is denied.
            if (!clsAccess.Demand("appt.open", this)) return;
            new frmAppointments { StartDay = day }.Show(this);
        }
        public static bool bolInternetConnection = false;
        static readonly Color TelFieldBack = Color.FromArgb(248, 250, 252);
        static readonly Color MenuBlue = Color.FromArgb(37, 99, 235);
        static readonly Color MenuGreen = Color.FromArgb(22, 163, 74);
        static readonly Color MenuOrange = Color.FromArgb(234, 88, 12);
        static readonly Color MenuRed = Color.FromArgb(220, 38, 38);
        static readonly Color MenuTeal = Color.FromArgb(13, 148, 136);
        static readonly Color MenuViolet = Color.FromArgb(124, 58, 237);
        static readonly Color MenuAmber = Color.FromArgb(217, 119, 6);
        static readonly Color MenuSky = Color.FromArgb(2, 132, 199);
        sealed class MainShortcut
        {
            public Control Gate;
            public Action Run;
        }
    }
}
