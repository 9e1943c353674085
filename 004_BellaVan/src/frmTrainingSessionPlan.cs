/*
 * Builds a list of training sessions from a start date, a session count, chosen weekdays, a time
 * range and a topic, and hands it back through Result. Build holds all the validation and date
 * stepping. Preview and Accept both call it: Preview shows either a summary or the error in a
 * label, and Accept either warns in a message box or stores the list and closes with OK. Every
 * text edit and every weekday toggle runs Build again, so the preview always matches the current
 * inputs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using BellaVan.Forms_Report;
using BellaVan.Letters;
using BellaVan.Training;

namespace BellaVan
{
    /// <summary>برنامهٔ جلسه‌های خودکار: انتخاب روزهای هفته، تعداد جلسه و پیش‌نمایش قبل از ساخت جلسه‌ها.</summary>
    public class frmTrainingSessionPlan : frmJaltelin
    {
        private readonly ObvaVo.Windows.Forms.MaskedTextBox mskFrom;
        private readonly TextBox txtCount, txtFrom, txtTo, txtTopic;
        private readonly Label lblPreview;
        /// <summary>
        /// One checkbox per weekday, in the same index order as Order and DayNames, so days[i]
        /// stands for Order[i].
        /// </summary>
        private readonly CheckBox[] days = new CheckBox[7];
        /// <summary>
        /// Starts as an empty list and is replaced only by Accept after a successful Build.
        /// </summary>
        internal List<TrainingSession> Result { get; private set; }
        /// <summary>
        /// Offset for the session numbers added after the topic, so numbering continues after
        /// sessions that already exist.
        /// </summary>
        private readonly int existing;

        /// <param name="existing">تعداد جلسه‌های موجود؛ شمارهٔ موضوع ادامه می‌یابد.</param>
        internal frmTrainingSessionPlan(DateTime start, string from, string to, int existing)
        {
            this.existing = existing;
            ModernFields = false;
            KeyPreview = true;
            Text = "ساخت خودکار جلسه‌ها";
            ClientSize = new Size(620, 430);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            ShowInTaskbar = false;
            Result = new List<TrainingSession>();

            mskFrom = new ObvaVo.Windows.Forms.MaskedTextBox { Name = "mskFrom", Masked = Mask.YearMonthDay, Text = "13", TextAlign = HorizontalAlignment.Center, RightToLeft = RightToLeft.No };
            clsDateInput.Mark(mskFrom, DateRole.Operation);
            clsDateInput.SetDate(mskFrom, start);
            txtCount = LetterKit.NumberBox("txtCount", 3); txtCount.Text = "8";
            // An empty incoming time falls back to a default, so the time boxes are never blank at
            // the start.
            txtFrom = new TextBox { Name = "txtFromTime", RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 5, Text = from.Length > 0 ? from : "08:00" };
            txtTo = new TextBox { Name = "txtToTime", RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 5, Text = to.Length > 0 ? to : "10:00" };
            clsDigits.MarkNumberBox(txtFrom); clsDigits.MarkNumberBox(txtTo);
            txtTopic = new TextBox { Name = "txtTopic", RightToLeft = RightToLeft.Yes, MaxLength = 200, Text = "جلسه" };

            var fields = new FieldPanel();
            fields.Add(0, "از تاریخ", mskFrom, 120);
            fields.Add(0, "تعداد جلسه", txtCount, 90);
            fields.Add(0, "از ساعت", txtFrom, 80);
            fields.Add(0, "تا ساعت", txtTo, 80);
            fields.Add(1, "موضوع (شماره جلسه بعد از آن می‌آید)", txtTopic);

            var dayHost = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 44, RightToLeft = RightToLeft.Yes, FlowDirection = FlowDirection.LeftToRight, WrapContents = false, Padding = new Padding(16, 10, 16, 0), BackColor = Color.White };
            dayHost.Controls.Add(new Label { AutoSize = true, Text = "روزهای کلاس:", Font = CheckFormKit.Bold(8.75f), Margin = new Padding(8, 4, 0, 0) });
            for (int i = 0; i < 7; i++)
            {
                // Only the weekday of the start date is checked at first, so a fresh form already
                // passes the "at least one day" check.
                days[i] = new CheckBox { Text = DayNames[i], AutoSize = true, Font = CheckFormKit.Regular(9f), Margin = new Padding(8, 2, 0, 0), RightToLeft = RightToLeft.Yes, Checked = Order[i] == start.DayOfWeek };
                // The handler is attached after Checked is set in the initializer, so building the
                // form does not start a preview.
                days[i].CheckedChanged += (s, e) => Preview();
                dayHost.Controls.Add(days[i]);
            }
            lblPreview = new Label { Dock = DockStyle.Fill, Font = CheckFormKit.Regular(9f), ForeColor = CheckFormKit.Muted, Padding = new Padding(16, 10, 16, 0), RightToLeft = RightToLeft.Yes };
            // These handlers are attached after every initial Text is set, so construction itself
            // triggers no preview.
            foreach (Control c in new Control[] { mskFrom, txtCount, txtFrom, txtTo, txtTopic }) c.TextChanged += (s, e) => Preview();

            var card = CheckFormKit.Card("برنامه جلسه‌ها", null, TrainingKit.AttendAccent);
            card.Margin = new Padding(0, 10, 0, 8);
            Panel body = CheckFormKit.CardBody(card);
            // The preview label is added first so that its Fill docking takes whatever space the
            // controls added after it leave.
            body.Controls.Add(lblPreview);
            body.Controls.Add(dayHost);
            body.Controls.Add(fields);
            TableLayoutPanel root = CheckFormKit.Root(0f);
            root.Controls.Add(card, 0, 0);
            var btnSave = LetterKit.Button("btnSaveJaltelin", "ساخت جلسه‌ها", "F2", 0xE945, true, Color.White, 150, Accept);
            var btnExit = LetterKit.Button("btnExitJaltelin", "انصراف", "Esc", 0xE711, false, CheckFormKit.Danger, 110, Close);
            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(null, btnExit, btnSave));
            FormStyler.StyleShell(this);
            // Fields are laid out and the first preview runs only once the form loads.
            Load += (s, e) => { fields.Arrange(); Preview(); };
        }

        /// <summary>جلسه‌ها را تا ۱۰۹۸ روز جست‌وجو می‌کند؛ خطا پیام مشخص می‌دهد.</summary>
        private List<TrainingSession> Build(out string problem)
        {
            // On each failure path the list is empty and problem is set, so callers must check
            // problem before using the list.
            problem = null;
            var sessions = new List<TrainingSession>();
            var start = CheckReports.ParseDate(mskFrom.Text);
            if (start == null) { problem = "تاریخ شروع درست نیست."; return sessions; }
            // The count must parse and fall between 1 and 365, otherwise a message is returned.
            if (!int.TryParse(LetterKit.Latin(txtCount.Text), out int count) || count < 1 || count > 365) { problem = "تعداد جلسه بین ۱ و ۳۶۵ باشد."; return sessions; }
            if (!days.Any(d => d.Checked)) { problem = "دست کم یک روز هفته را انتخاب کنید."; return sessions; }
            string from = TrainingKit.ParseTime(txtFrom.Text), to = TrainingKit.ParseTime(txtTo.Text);
            string topic = txtTopic.Text.Trim();
            // Order is filtered by index, so a weekday is kept only when its checkbox at the same
            // position is checked.
            var chosen = new HashSet<DayOfWeek>(Order.Where((d, i) => days[i].Checked));
            var day = start.Value.Date;
            // The loop walks one calendar day at a time and stops at count sessions or after 1098
            // days. With one weekday chosen that is at most 157 sessions, so a large count can
            // return fewer sessions without any problem message.
            for (int guard = 0; sessions.Count < count && guard < 1098; guard++, day = day.AddDays(1))
            {
                if (!chosen.Contains(day.DayOfWeek)) continue;
                // Numbers follow existing plus position: with existing = 3, the first new session
                // becomes "topic 4". An empty topic leaves Topic empty with no number. Every
                // session gets the same times and hours.
                sessions.Add(new TrainingSession { Date = day, From = from, To = to, Hours = TrainingKit.HoursBetween(from, to), Topic = topic.Length > 0 ? topic + " " + clsDigits.Convert((existing + sessions.Count + 1).ToString(System.Globalization.CultureInfo.InvariantCulture)) : "" });
            }
            return sessions;
        }

        private void Preview()
        {
            var sessions = Build(out string problem);
            // An error shows in the danger color. A valid result resets the label to the muted
            // color.
            if (problem != null) { lblPreview.ForeColor = CheckFormKit.Danger; lblPreview.Text = problem; return; }
            lblPreview.ForeColor = CheckFormKit.Muted;
            decimal total = sessions.Sum(s => s.Hours);
            // Indexing sessions[0] is sound here: with no problem at least one weekday is checked,
            // and 1098 days always contain it. The hours total is left out of the text when it is
            // zero.
            lblPreview.Text = clsDigits.Convert(sessions.Count + " جلسه از " + clsDateInput.ToText(sessions[0].Date) + " (" + TrainingKit.WeekDay(sessions[0].Date) + ") تا " + clsDateInput.ToText(sessions[sessions.Count - 1].Date) + " (" + TrainingKit.WeekDay(sessions[sessions.Count - 1].Date) + ")" + (total > 0 ? "، جمعاً " + LetterKit.Text(total) + " ساعت" : ""));
        }

        private void Accept()
        {
            var sessions = Build(out string problem);
            // On failure Result keeps its previous value and the dialog stays open.
            if (problem != null) { AppMessageBox.Show(this, problem, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            Result = sessions;
            // Setting DialogResult closes the dialog when it is shown modally.
            DialogResult = DialogResult.OK;
        }
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        { if (keyData == Keys.F2) { Accept(); return true; } return base.ProcessCmdKey(ref msg, keyData); }

        /// <summary>
        /// The week starts on Saturday, and DayNames uses the same order.
        /// </summary>
        private static readonly DayOfWeek[] Order = { DayOfWeek.Saturday, DayOfWeek.Sunday, DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday };
        private static readonly string[] DayNames = { "شنبه", "یکشنبه", "دوشنبه", "سه‌شنبه", "چهارشنبه", "پنجشنبه", "جمعه" };
    }
}
