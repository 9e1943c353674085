/*
 * Builds the five other tabs (booking list, cancellations, waiting list, reports and message log)
 * and holds the fill and action methods behind them. Each Build method creates its filter
 * controls, wires their change events to the matching Fill method behind the loading guard, and
 * lays the grid out with Bar, Boxed, Btn and Compose. The Fill methods read the date boxes through
 * DateOf, so a blank or invalid date falls back to a default instead of failing. Grid rows carry a
 * Row or ApptWait in their Tag, and the actions read the selection back from that Tag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using BellaVan.Classes;
using BellaVan.Forms_Report;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;

namespace BellaVan
{
    /// <summary>Appointments, cancellations, waiting list, reports and
    /// the message log for the Provider booking domain.</summary>
    public partial class frmAppointments
    {
        #region Appointments list

        /// <summary>
        /// The status combo's item order is what StatusFilter and FillList switch on. Reordering
        /// the captions changes which status codes each entry sends to the search.
        /// </summary>
        private Control BuildListPage()
        {
            mskFrom = InstallmentUi.DateBox(); mskTo = InstallmentUi.DateBox();
            cmbProvider = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(10f) };
            cmbStatus = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(10f) };
            cmbStatus.Items.AddRange(new object[] { "رزرو و حاضر (باز)", "همه\u200Cی وضعیت\u200Cها", "انجام\u200Cشده", "غیبت", "فاکتور نشده (انجام\u200Cشده/حاضر)" });
            cmbStatus.SelectedIndex = 0;
            txtSearch = new TextBox { RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(10f) };
            tips.SetToolTip(txtSearch, "جستجو در نام، موبایل، خدمت، شماره\u200Cی " + ApptText.Booking + " و نام " + ApptText.Provider);

            var bar = Bar();
            bar.Controls.Add(Boxed(txtSearch, 200, 6));
            bar.Controls.Add(Boxed(cmbStatus, 190, 6));
            bar.Controls.Add(Boxed(cmbProvider, 180, 6));
            bar.Controls.Add(Boxed(mskFrom, 125, 4));
            bar.Controls.Add(Boxed(mskTo, 125, 6));
            // The first button that is shown runs FillList and nothing else. The search box and
            // the two combos also refill on every change once loading is false.
            bar.Controls.Add(Btn("نمایش", null, "", true, 85, () => FillList()));
            bar.Controls.Add(Btn("چاپ لیست", null, "\ue749", false, 115, () => PrintGrid(grdList, ApptText.Bookings, mskFrom, mskTo)));

            var actions = Bar();
            // The row buttons get a getter rather than a booking, so each click reads the grid's
            // current row at that moment.
            AddRowButtons(actions, () => RowOf(grdList) == null ? null : RowOf(grdList).Booking);
            txtSearch.TextChanged += (s, e) => { if (!loading) FillList(); };
            cmbStatus.SelectedIndexChanged += (s, e) => { if (!loading) FillList(); };
            cmbProvider.SelectedIndexChanged += (s, e) => { if (!loading) FillList(); };

            lblListSide = new Label();
            var panel = CheckFormKit.Card("فهرست " + ApptText.Bookings, lblListSide, Color.FromArgb(37, 99, 235));
            lblListSide.Width = 420;
            grdList = BookingGrid(false);
            // RowIndex is -1 for a header double-click, which is ignored.
            grdList.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) OpenDetails(grdList); };
            // Enter is marked handled and its key press suppressed so the grid does not also run
            // its own Enter handling; it opens the details of the current row instead.
            grdList.KeyDown += (s, e) => { if (e.KeyCode == Keys.Return) { e.Handled = e.SuppressKeyPress = true; OpenDetails(grdList); } };
            CheckFormKit.CardBody(panel).Controls.Add(grdList);
            // MakeTiles fills listValue and listNote through its out parameters. It has to run
            // before FillList writes to those labels, and the four captions match the four-slot
            // arrays.
            return Compose(bar, panel, actions, MakeTiles(new[] { "کل " + ApptText.Bookings + " فهرست", "باز (رزرو و حاضر)", "انجام\u200Cشده", "لغو، غیبت و جابه\u200Cجایی" }, listValue, listNote));
        }

        #endregion

        #region Cancellations

        private Control BuildCancelPage()
        {
            mskCanFrom = InstallmentUi.DateBox(); mskCanTo = InstallmentUi.DateBox();
            cmbCanProvider = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(10f) };
            cmbCanKind = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(10f) };
            // FillCancel maps these four entries by index: 0 to codes 4, 5 and 7 together, 1 to 4,
            // 2 to 5 and 3 to 7.
            cmbCanKind.Items.AddRange(new object[] { "لغوها و جابه\u200Cجایی\u200Cها", "لغو توسط " + ApptText.Client, "لغو توسط " + ApptText.Provider, "جابه\u200Cجاشده\u200Cها" });
            cmbCanKind.SelectedIndex = 0;

            var bar = Bar();
            bar.Controls.Add(Boxed(cmbCanKind, 220, 6));
            bar.Controls.Add(Boxed(cmbCanProvider, 180, 6));
            bar.Controls.Add(Boxed(mskCanFrom, 125, 4));
            bar.Controls.Add(Boxed(mskCanTo, 125, 6));
            bar.Controls.Add(Btn("نمایش", null, "", true, 85, () => FillCancel()));
            // Replacing works on the selected cancelled row and fills its freed time from the
            // waiting list, through ReplaceFromCancelled.
            bar.Controls.Add(Btn("جایگزینی از لیست انتظار", null, "\ue8ab", true, 230, () => ReplaceFromCancelled()));
            bar.Controls.Add(Btn("جزئیات", "F3", "", false, 100, () => OpenDetails(grdCancel)));
            bar.Controls.Add(Btn("چاپ لیست", null, "\ue749", false, 115, () => PrintGrid(grdCancel, "لغو و جابه\u200Cجایی " + ApptText.Bookings, mskCanFrom, mskCanTo)));

            cmbCanKind.SelectedIndexChanged += (s, e) => { if (!loading) FillCancel(); };
            cmbCanProvider.SelectedIndexChanged += (s, e) => { if (!loading) FillCancel(); };

            lblCancelSide = new Label();
            var panel = CheckFormKit.Card("لغوها و جابه\u200Cجایی\u200Cها", lblCancelSide, Color.FromArgb(185, 28, 28));
            lblCancelSide.Width = 420;
            grdCancel = CheckFormKit.Grid();
            InstallmentUi.NumberColumn(grdCancel, "clmNumber", "شماره", 65);
            InstallmentUi.NumberColumn(grdCancel, "clmDate", "تاریخ", 90);
            InstallmentUi.NumberColumn(grdCancel, "clmTime", "ساعت", 65);
            CheckFormKit.AddColumn(grdCancel, "clmProvider", ApptText.Provider, 140);
            CheckFormKit.AddColumn(grdCancel, "clmClient", ApptText.Client, 170);
            InstallmentUi.NumberColumn(grdCancel, "clmStatus", "وضعیت", 135);
            InstallmentUi.NumberColumn(grdCancel, "clmAt", "زمان لغو", 130);
            CheckFormKit.AddColumn(grdCancel, "clmReason", "علت", 180).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // The waiter column is filled by FillCancel, and only for rows whose booking has not
            // ended yet.
            InstallmentUi.NumberColumn(grdCancel, "clmWaiters", "منتظر", 70);
            grdCancel.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) OpenDetails(grdCancel); };
            CheckFormKit.CardBody(panel).Controls.Add(grdCancel);
            // There is no action bar here, so Compose builds three rows: bar, tiles and the grid.
            return Compose(bar, panel, null, MakeTiles(new[] { "کل مورد", "لغو توسط " + ApptText.Client, "لغو توسط " + ApptText.Provider, "جابه\u200Cجاشده" }, canValue, canNote));
        }

        #endregion

        #region Waiting list

        private Control BuildWaitPage()
        {
            cmbWaitProvider = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(10f) };
            cmbWaitState = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(10f) };
            // FillWait maps index 0 to 2 onto wait states 1 to 3, and leaves the state unfiltered
            // for the last entry.
            cmbWaitState.Items.AddRange(new object[] { "منتظر", "جایگزین\u200Cشده", "حذف\u200Cشده", "همه" });
            cmbWaitState.SelectedIndex = 0;

            var bar = Bar();
            bar.Controls.Add(Boxed(cmbWaitProvider, 200, 6));
            bar.Controls.Add(Boxed(cmbWaitState, 150, 6));
            bar.Controls.Add(Btn("افزودن به لیست انتظار", "Ctrl+N", "\ue710", true, 220, () => AddWait()));
            bar.Controls.Add(Btn("جایگزین کردن در ساعت خالی", null, "\ue8ab", true, 250, () => ReplaceWaiter()));
            bar.Controls.Add(Btn("حذف از لیست", "Del", "\ue711", false, 130, () => RemoveWait()));
            bar.Controls.Add(Btn("چاپ لیست", null, "\ue749", false, 115, () => PrintGrid(grdWait, "لیست انتظار", null, null)));

            cmbWaitProvider.SelectedIndexChanged += (s, e) => { if (!loading) FillWait(); };
            cmbWaitState.SelectedIndexChanged += (s, e) => { if (!loading) FillWait(); };

            lblWaitSide = new Label();
            var panel = CheckFormKit.Card("لیست انتظار", lblWaitSide, Color.FromArgb(124, 58, 237));
            lblWaitSide.Width = 420;
            grdWait = CheckFormKit.Grid();
            CheckFormKit.AddColumn(grdWait, "clmClient", ApptText.Client, 200);
            InstallmentUi.NumberColumn(grdWait, "clmPhone", "موبایل", 110);
            CheckFormKit.AddColumn(grdWait, "clmProvider", ApptText.Provider, 150);
            InstallmentUi.NumberColumn(grdWait, "clmWant", "روز دلخواه", 110);
            InstallmentUi.NumberColumn(grdWait, "clmCreated", "ثبت", 120);
            InstallmentUi.NumberColumn(grdWait, "clmState", "وضعیت", 100);
            CheckFormKit.AddColumn(grdWait, "clmNote", "توضیحات", 200).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.CardBody(panel).Controls.Add(grdWait);
            // With only bar and grid, Compose gives this page two rows.
            return Compose(bar, panel);
        }

        #endregion

        #region Reports

        private Control BuildReportPage()
        {
            mskRepFrom = InstallmentUi.DateBox(); mskRepTo = InstallmentUi.DateBox();
            var bar = Bar();
            bar.Controls.Add(Boxed(mskRepFrom, 125, 4));
            bar.Controls.Add(Boxed(mskRepTo, 125, 6));
            bar.Controls.Add(Btn("نمایش گزارش", null, "", true, 140, () => FillReport()));
            bar.Controls.Add(Btn("چاپ گزارش ارائه\u200Cدهنده\u200Cها", null, "\ue749", false, 220, () => PrintGrid(grdStats, "گزارش عملکرد " + ApptText.Providers, mskRepFrom, mskRepTo)));
            bar.Controls.Add(Btn("چاپ گزارش روزانه", null, "\ue749", false, 190, () => PrintGrid(grdDays, "گزارش روزانه " + ApptText.Bookings, mskRepFrom, mskRepTo)));

            var tiles = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack,
                ColumnCount = 4, RowCount = 1, Margin = new Padding(0)
            };
            // Four equal columns of 25 percent each, one per tile.
            for (int i = 0; i < 4; i++) tiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
            string[] caps = { "کل " + ApptText.Bookings + " ثبت\u200Cشده", "انجام\u200Cشده", "لغو و غیبت", "درصد پرشدن ظرفیت" };
            for (int i = 0; i < 4; i++)
                tiles.Controls.Add(InstallmentUi.Tile(caps[i], out repValue[i], out repNote[i], i == 3), i, 0);

            var left = CheckFormKit.Card("عملکرد " + ApptText.Providers, new Label(), Color.FromArgb(234, 88, 12));
            grdStats = CheckFormKit.Grid();
            CheckFormKit.AddColumn(grdStats, "clmName", ApptText.Provider, 160).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            InstallmentUi.NumberColumn(grdStats, "clmCapacity", "ظرفیت", 75);
            InstallmentUi.NumberColumn(grdStats, "clmUsed", "اشغال", 70);
            InstallmentUi.NumberColumn(grdStats, "clmBooked", "رزرو باز", 75);
            InstallmentUi.NumberColumn(grdStats, "clmDone", "انجام", 70);
            InstallmentUi.NumberColumn(grdStats, "clmCanClient", "لغو " + ApptText.Client, 95);
            InstallmentUi.NumberColumn(grdStats, "clmCanProvider", "لغو " + ApptText.Provider, 105);
            InstallmentUi.NumberColumn(grdStats, "clmNoShow", "غیبت", 65);
            InstallmentUi.NumberColumn(grdStats, "clmMoved", "جابه\u200Cجا", 70);
            InstallmentUi.NumberColumn(grdStats, "clmFill", "پرشدن ٪", 85);
            CheckFormKit.CardBody(left).Controls.Add(grdStats);

            var right = CheckFormKit.Card("روزبه\u200Cروز", new Label(), Color.FromArgb(37, 99, 235));
            grdDays = CheckFormKit.Grid();
            InstallmentUi.NumberColumn(grdDays, "clmDate", "تاریخ", 100);
            InstallmentUi.NumberColumn(grdDays, "clmDay", "روز", 90);
            InstallmentUi.NumberColumn(grdDays, "clmCapacity", "ظرفیت", 80);
            InstallmentUi.NumberColumn(grdDays, "clmBooked", ApptText.Bookings, 80);
            InstallmentUi.NumberColumn(grdDays, "clmCancelled", "لغو", 70);
            InstallmentUi.NumberColumn(grdDays, "clmFill", "پرشدن ٪", 90);
            CheckFormKit.CardBody(right).Controls.Add(grdDays);

            // Report layout: the bar and the tiles span both columns, and below them the provider
            // grid takes 62 percent of the width and the daily grid 38 percent.
            var page = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, ColumnCount = 2, RowCount = 3,
                Padding = new Padding(10, 0, 10, 0),
                ColumnStyles = { new ColumnStyle(SizeType.Percent, 62f), new ColumnStyle(SizeType.Percent, 38f) },
                RowStyles = { new RowStyle(SizeType.Absolute, 54), new RowStyle(SizeType.Absolute, 120), new RowStyle(SizeType.Percent, 100) },
                Controls = { { bar, 0, 0 } }
            };
            page.SetColumnSpan(bar, 2);
            page.Controls.Add(tiles, 0, 1); page.SetColumnSpan(tiles, 2);
            page.Controls.Add(left, 0, 2);
            page.Controls.Add(right, 1, 2);
            return page;
        }

        #endregion

        #region Messages

        private Control BuildMessagePage()
        {
            mskMsgFrom = InstallmentUi.DateBox(); mskMsgTo = InstallmentUi.DateBox();
            var bar = Bar();
            bar.Controls.Add(Boxed(mskMsgFrom, 125, 4));
            bar.Controls.Add(Boxed(mskMsgTo, 125, 6));
            bar.Controls.Add(Btn("نمایش", null, "", true, 85, () => FillMessages()));
            // Both send buttons report how many items were queued and then refresh this grid.
            bar.Controls.Add(Btn("ارسال برنامه\u200Cی امروز به " + ApptText.Providers, null, "\uea8f", false, 300, () => SendAgendaNow()));
            bar.Controls.Add(Btn("ارسال یادآوری\u200Cهای رسیده", null, "\uea8f", false, 230, () => RunRemindersNow()));

            lblMsgSide = new Label();
            var panel = CheckFormKit.Card("سابقه\u200Cی پیام\u200Cهای " + ApptText.Section, lblMsgSide, Color.FromArgb(22, 163, 74));
            lblMsgSide.Width = 420;
            grdMsg = CheckFormKit.Grid();
            InstallmentUi.NumberColumn(grdMsg, "clmAt", "زمان", 140);
            InstallmentUi.NumberColumn(grdMsg, "clmNumber", "شماره", 65);
            CheckFormKit.AddColumn(grdMsg, "clmClient", "گیرنده", 160);
            CheckFormKit.AddColumn(grdMsg, "clmKind", "نوع", 170);
            InstallmentUi.NumberColumn(grdMsg, "clmChannel", "کانال", 90);
            InstallmentUi.NumberColumn(grdMsg, "clmState", "وضعیت", 130);
            CheckFormKit.AddColumn(grdMsg, "clmBody", "متن", 300).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.CardBody(panel).Controls.Add(grdMsg);
            return Compose(bar, panel);
        }

        #endregion

        #region Shared actions

        /// <summary>
        /// Turns the status combo index into the status codes handed to Search. Index 1, the
        /// all-statuses entry, and any index outside the listed cases give null. Index 4 sends
        /// codes 2 and 3, and FillList then narrows that result further.
        /// </summary>
        private byte[] StatusFilter()
        {
            switch (cmbStatus.SelectedIndex)
            {
                case 0: return new byte[] { 1, 2 };
                case 2: return new byte[] { 3 };
                case 3: return new byte[] { 6 };
                case 4: return new byte[] { 2, 3 };
                default: return null;
            }
        }

        private void FillList()
        {
            // Returns at once while the form is loading, so the handlers that fire during setup do
            // not run a search.
            if (loading) return;
            // A blank From box falls back to DefaultInputDate, and a blank To box to 30 days after
            // the start that was used.
            var from = DateOf(mskFrom, clsPublic.DefaultInputDate); var to = DateOf(mskTo, from.AddDays(30));
            string key = RowKey(grdList);
            listRows = clsAppt.Search(from, to, ProviderOf(cmbProvider), StatusFilter(), txtSearch.Text, 0, 0, 0);
            // Index 4 keeps only bookings with no invoice and a linked customer. This filter runs
            // in memory after the search.
            if (cmbStatus.SelectedIndex == 4) listRows = listRows.Where(b => b.InvoiceID == 0 && b.CustomerID > 0).ToList();
            grdList.Rows.Clear();
            foreach (var b in listRows) AddBookingRow(grdList, b, null);
            lblListSide.Text = ApptUi.Num(listRows.Count) + " " + ApptText.Booking + " از " + ApptUi.Date(from) + " تا " + ApptUi.Date(to);
            listValue[0].Text = ApptUi.Num(listRows.Count); listNote[0].Text = ApptUi.Date(from) + " تا " + ApptUi.Date(to);
            listValue[1].Text = ApptUi.Num(listRows.Count(b => b.IsOpen)); listNote[1].Text = "رزرو شده یا حاضر";
            listValue[2].Text = ApptUi.Num(listRows.Count(b => b.Status == 3));
            listNote[2].Text = "فاکتور نشده: " + ApptUi.Num(listRows.Count(b => b.Status == 3 && b.InvoiceID == 0));
            // The fourth tile counts cancelled statuses together with no-shows (code 6), and its
            // note shows the no-shows on their own.
            listValue[3].Text = ApptUi.Num(listRows.Count(b => ApptStatusInfo.IsCancelled(b.Status) || b.Status == 6));
            listNote[3].Text = "غیبت: " + ApptUi.Num(listRows.Count(b => b.Status == 6));
            RestoreRow(grdList, key);
        }

        private void FillCancel()
        {
            if (loading) return;
            // A blank From box falls back to the start of the month of DefaultInputDate, and a
            // blank To box to 60 days after that start.
            var from = DateOf(mskCanFrom, clsDateInput.MonthStart(clsPublic.DefaultInputDate)); var to = DateOf(mskCanTo, from.AddDays(60));
            byte[] kinds;
            switch (cmbCanKind.SelectedIndex)
            {
                case 1: kinds = new byte[] { 4 }; break;
                case 2: kinds = new byte[] { 5 }; break;
                case 3: kinds = new byte[] { 7 }; break;
                default: kinds = new byte[] { 4, 5, 7 }; break;
            }
            string key = RowKey(grdCancel);
            cancelRows = clsAppt.Search(from, to, ProviderOf(cmbCanProvider), kinds, null, 0, 0, 0);
            grdCancel.Rows.Clear();
            // Caches the waiter count per provider and day, so WaitersFor is called once per pair
            // and not once per row.
            var waiters = new Dictionary<string, int>();
            foreach (var b in cancelRows)
            {
                // The key joins the provider id with the date's ticks. Provider 3 on a given day
                // always yields the same string, whatever time the booking starts.
                string wk = b.ProviderID + ":" + b.BookDate.Date.Ticks;
                // A booking that has already ended gets 0 and so an empty waiter cell. The check
                // uses the first booking seen for that provider and day.
                if (!waiters.ContainsKey(wk)) waiters[wk] = b.End > DateTime.Now ? clsAppt.WaitersFor(b.ProviderID, b.BookDate).Count : 0;
                int r = grdCancel.Rows.Add(ApptUi.Num(b.BookingNumber), ApptUi.Date(b.BookDate), ApptTime.Text(b.StartMin),
                    b.ProviderName, b.Display, ApptStatusInfo.Name(b.Status),
                    b.CancelledAt.HasValue ? ApptUi.Date(b.CancelledAt.Value) + " " + clsDigits.Convert(b.CancelledAt.Value.ToString("HH:mm")) : "",
                    b.CancelReason, waiters[wk] > 0 ? ApptUi.Num(waiters[wk]) : "");
                ApptUi.StyleRow(grdCancel.Rows[r], b);
                // The Tag lets RowOf, RowKey and OpenDetails read the booking back from the grid.
                grdCancel.Rows[r].Tag = new Row { Booking = b };
            }
            canValue[0].Text = ApptUi.Num(cancelRows.Count); canNote[0].Text = "در بازه\u200Cی انتخاب\u200Cشده";
            canValue[1].Text = ApptUi.Num(cancelRows.Count(b => b.Status == 4)); canNote[1].Text = "به درخواست " + ApptText.Client;
            canValue[2].Text = ApptUi.Num(cancelRows.Count(b => b.Status == 5)); canNote[2].Text = "از طرف " + ApptText.Provider;
            canValue[3].Text = ApptUi.Num(cancelRows.Count(b => b.Status == 7)); canNote[3].Text = "به زمان دیگر";
            lblCancelSide.Text = ApptUi.Num(cancelRows.Count) + " مورد - لغو مراجع " + ApptUi.Num(cancelRows.Count(b => b.Status == 4)) +
                "، لغو " + ApptText.Provider + " " + ApptUi.Num(cancelRows.Count(b => b.Status == 5)) +
                "، جابه\u200Cجاشده " + ApptUi.Num(cancelRows.Count(b => b.Status == 7));
            RestoreRow(grdCancel, key);
        }

        private void ReplaceFromCancelled()
        {
            var row = RowOf(grdCancel);
            if (row == null || row.Booking == null) return;
            var b = row.Booking;
            // A booking whose end time has passed cannot be refilled, and the user is told so.
            if (b.End <= DateTime.Now)
            {
                AppMessageBox.Show(this, "زمان این " + ApptText.Booking + " گذشته است.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Rebuilds the provider's slots for that day and needs one that starts at the same
            // minute and is still bookable. This catches a slot that was booked again after the
            // cancellation.
            if (!clsAppt.Slots(clsAppt.LoadProvider(b.ProviderID), b.BookDate).Any(s => s.StartMin == b.StartMin && s.Bookable))
            {
                AppMessageBox.Show(this, "این ساعت دیگر خالی نیست.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            var waiters = clsAppt.WaitersFor(b.ProviderID, b.BookDate);
            if (waiters.Count == 0)
            {
                AppMessageBox.Show(this, "کسی در لیست انتظار این " + ApptText.Provider + " برای این روز نیست.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The whole tab is reloaded only when the replace dialog reports success.
            if (ApptActions.Replace(this, b.ProviderID, b.BookDate, b.StartMin, waiters)) ReloadAll();
        }

        private void FillWait()
        {
            if (loading) return;
            // Stays null for the all entry, which asks LoadWaits for every state.
            byte? state = null;
            switch (cmbWaitState.SelectedIndex)
            {
                case 0: state = 1; break;
                case 1: state = 2; break;
                case 2: state = 3; break;
            }
            waitRows = clsAppt.LoadWaits(ProviderOf(cmbWaitProvider), state);
            grdWait.Rows.Clear();
            foreach (var w in waitRows)
            {
                int r = grdWait.Rows.Add(w.Display, clsDigits.Convert(w.PhoneToUse), w.ProviderName,
                    w.WantDate.HasValue ? ApptUi.Date(w.WantDate.Value) : "هر روز",
                    ApptUi.Date(w.CreatedAt) + " " + clsDigits.Convert(w.CreatedAt.ToString("HH:mm")),
                    w.State == 1 ? "منتظر" : w.State == 2 ? "جایگزین شد" : "حذف شد", w.Note);
                grdWait.Rows[r].Tag = w;
                // Only waiting entries (state 1) keep the normal colour. Replaced and removed ones
                // are muted.
                if (w.State != 1) grdWait.Rows[r].DefaultCellStyle.ForeColor = CheckFormKit.Muted;
            }
            lblWaitSide.Text = ApptUi.Num(waitRows.Count) + " نفر";
        }

        /// <summary>
        /// Reads the ApptWait that FillWait put into the row's Tag. It is null when no row is
        /// current or the Tag holds something else.
        /// </summary>
        private ApptWait CurrentWait => grdWait.CurrentRow == null ? null : grdWait.CurrentRow.Tag as ApptWait;

        private void AddWait()
        {
            // Needs the same appt.new permission as a booking, and does nothing when no providers
            // are loaded.
            if (!clsAccess.Demand("appt.new", this)) return;
            if (providers.Count == 0) return;
            var customer = ApptUi.PickCustomer(this, ApptText.Client + " را برای لیست انتظار انتخاب کنید");
            if (customer == null) return;
            // When the combo shows the all entry, SelectedItem is a string, the cast gives null,
            // and the user has to pick a provider.
            var p = cmbWaitProvider.SelectedItem as ApptProvider;
            if (p == null)
            {
                int pick = frmApptPick.Pick(this, ApptText.Provider, "لیست انتظار برای کدام " + ApptText.Provider + "؟",
                    providers.Where(x => x.Active).Select(x => x.Name).ToList());
                if (pick < 0) return;
                // The pick index points into the list of active providers in the same order that
                // was offered to the dialog, so the same Where is used to look it up.
                p = providers.Where(x => x.Active).ElementAt(pick);
            }
            DateTime? want = null;
            string ws = AppInputBox.Show(this, "روز دلخواه", "تاریخ دلخواه (مثل ۱۴۰۵/۰۸/۲۰) یا خالی = هر روزی که " + ApptText.Booking + " خالی شد:", "");
            // A null reply from the input box ends the method. An empty or whitespace reply means
            // any day.
            if (ws == null) return;
            if (ws.Trim().Length > 0)
            {
                if (!InstallmentUi.ParsePersianDate(ws, out DateTime d))
                {
                    AppMessageBox.Show(this, "تاریخ درست نیست.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                want = d;
            }
            string result = clsAppt.AddWait(p.ProviderID, want, customer.CustomerID, customer.CustomerName, customer.CustomerMob, "", ApptUi.UserId);
            // A non-null result from AddWait is treated as a message to show as a warning. The
            // list is refilled either way.
            if (result != null) AppMessageBox.Show(this, result, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            FillWait();
        }

        private void RemoveWait()
        {
            var w = CurrentWait;
            // Only entries still waiting (state 1) can be removed.
            if (w == null || w.State != 1) return;
            clsAppt.RemoveWait(w.WaitID);
            FillWait();
        }

        private void ReplaceWaiter()
        {
            var w = CurrentWait;
            if (w == null || w.State != 1) return;
            if (!clsAccess.Demand("appt.new", this)) return;
            var p = clsAppt.LoadProvider(w.ProviderID);
            if (p == null) return;
            // The search starts at the wanted date if that date is today or later, otherwise at
            // today.
            var from = w.WantDate.HasValue && w.WantDate.Value >= DateTime.Today
                ? w.WantDate.Value : DateTime.Today;
            var free = clsAppt.NextFree(p, from, 12, 60);
            // When a wanted date is set, only slots on that date are kept. If the wanted date is
            // already past, the search started at today, no slot matches, and the not-found
            // message follows.
            if (w.WantDate.HasValue) free = free.Where(s => s.Date.Date == w.WantDate.Value.Date).ToList();
            if (free.Count == 0)
            {
                AppMessageBox.Show(this, "خانه\u200Cی خالی مناسبی برای " + p.Name + " پیدا نشد.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            int pick = frmApptPick.Pick(this, "انتخاب ساعت", "ساعت خالی برای «" + w.Display + "»",
                free.Select(s => ApptUi.DateWithDay(s.Date) + "   ساعت " + s.TimeText).ToList());
            if (pick < 0) return;
            // The chosen slot's date and start minute come from the same free list the pick dialog
            // showed, indexed by pick.
            var res = clsAppt.ReplaceWith(w, p.ProviderID, free[pick].Date, free[pick].StartMin, ApptUi.UserId, true);
            if (!res.Ok)
            {
                AppMessageBox.Show(this, res.Error, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // A receipt is printed straight away only when ReceiptMode is 1.
            if (ApptSettings.Current.ReceiptMode == 1) ApptPrint.PrintReceipt(res.Booking, false);
            FillWait();
        }

        private void FillReport()
        {
            var from = DateOf(mskRepFrom, clsDateInput.MonthStart(clsPublic.DefaultInputDate));
            var to = DateOf(mskRepTo, clsPublic.DefaultInputDate);
            // An end date before the start is clamped to the start, giving a one-day range.
            if (to < from) to = from;
            var stats = clsAppt.Stats(from, to);
            grdStats.Rows.Clear();
            // A running total row labelled with the Persian word for sum. Its counters are added
            // up per provider in the loop below.
            var total = new ApptProviderStat { Name = "جمع" };
            foreach (var s in stats)
            {
                grdStats.Rows.Add(s.Name, ApptUi.Num(s.Capacity), ApptUi.Num(s.Used), ApptUi.Num(s.Booked + s.Arrived),
                    ApptUi.Num(s.Done), ApptUi.Num(s.CancelledByClient), ApptUi.Num(s.CancelledByProvider), ApptUi.Num(s.NoShow),
                    ApptUi.Num(s.Moved), clsDigits.Convert(s.Fill.ToString("0.#", CultureInfo.InvariantCulture)));
                total.Capacity += s.Capacity; total.Booked += s.Booked; total.Arrived += s.Arrived; total.Done += s.Done;
                total.CancelledByClient += s.CancelledByClient; total.CancelledByProvider += s.CancelledByProvider;
                total.NoShow += s.NoShow; total.Moved += s.Moved;
            }
            // The total row is added and shown in bold only when at least one provider row exists.
            // The tiles below are still written from the zero totals otherwise.
            if (stats.Count > 0)
            {
                int r = grdStats.Rows.Add(total.Name, ApptUi.Num(total.Capacity), ApptUi.Num(total.Used),
                    ApptUi.Num(total.Booked + total.Arrived), ApptUi.Num(total.Done), ApptUi.Num(total.CancelledByClient),
                    ApptUi.Num(total.CancelledByProvider), ApptUi.Num(total.NoShow), ApptUi.Num(total.Moved),
                    clsDigits.Convert(total.Fill.ToString("0.#", CultureInfo.InvariantCulture)));
                grdStats.Rows[r].DefaultCellStyle.Font = CheckFormKit.Bold(9f);
                grdStats.Rows[r].DefaultCellStyle.BackColor = CheckFormKit.HeaderBack;
            }
            // The registered count adds the used bookings to client and provider cancellations and
            // moves.
            repValue[0].Text = ApptUi.Num(total.Used + total.CancelledByClient + total.CancelledByProvider + total.Moved);
            repNote[0].Text = "از " + ApptUi.Date(from) + " تا " + ApptUi.Date(to);
            repValue[1].Text = ApptUi.Num(total.Done); repNote[1].Text = "حاضر و باز: " + ApptUi.Num(total.Arrived + total.Booked);
            repValue[2].Text = ApptUi.Num(total.CancelledByClient + total.CancelledByProvider + total.NoShow);
            repNote[2].Text = "لغو " + ApptText.Client + " " + ApptUi.Num(total.CancelledByClient) + "، لغو " + ApptText.Provider + " " + ApptUi.Num(total.CancelledByProvider) + "، غیبت " + ApptUi.Num(total.NoShow);
            repValue[3].Text = clsDigits.Convert(total.Fill.ToString("0.#", CultureInfo.InvariantCulture)) + "٪";
            repNote[3].Text = "ظرفیت " + ApptUi.Num(total.Capacity) + "، اشغال " + ApptUi.Num(total.Used);

            grdDays.Rows.Clear();
            // Daily rows are built only for ranges of at most 400 days, otherwise this grid stays
            // empty. Days with no capacity, bookings or cancellations are skipped.
            if ((to - from).TotalDays <= 400)
                foreach (var d in clsAppt.DayCounts(from, to, 0).Where(x => x.Capacity > 0 || x.Booked > 0 || x.Cancelled > 0))
                    grdDays.Rows.Add(ApptUi.Date(d.Date), ApptTime.DayName(d.Date.DayOfWeek), ApptUi.Num(d.Capacity),
                        ApptUi.Num(d.Booked), ApptUi.Num(d.Cancelled),
                        d.Capacity > 0 ? clsDigits.Convert((d.Booked * 100.0 / d.Capacity).ToString("0.#", CultureInfo.InvariantCulture)) : "");
        }

        private void FillMessages()
        {
            // Defaults to the last seven days up to today when a date box is blank.
            var from = DateOf(mskMsgFrom, DateTime.Today.AddDays(-7)); var to = DateOf(mskMsgTo, DateTime.Today);
            var rows = clsApptNotify.History(from, to, 0);
            grdMsg.Rows.Clear();
            foreach (var r in rows)
            {
                int idx = grdMsg.Rows.Add(ApptUi.Date(r.CreatedAt) + " " + clsDigits.Convert(r.CreatedAt.ToString("HH:mm")),
                    r.BookingNumber > 0 ? ApptUi.Num(r.BookingNumber) : "", r.Display, clsApptNotify.KindName(r.Kind),
                    clsApptNotify.ChannelName(r.Channel), clsApptNotify.StateName(r.State) + (string.IsNullOrEmpty(r.Error) || r.State != 3 ? "" : ": " + r.Error), r.Body);
                if (r.State == 3 || r.State == 4) grdMsg.Rows[idx].DefaultCellStyle.ForeColor = CheckFormKit.Danger;
            }
            lblMsgSide.Text = ApptUi.Num(rows.Count) + " پیام";
        }

        private void SendAgendaNow()
        {
            // Queues today's agendas and reports how many providers were queued. A count of 0
            // shows the explanation message.
            int count = clsApptNotify.SendAgendas(ApptSettings.Current, DateTime.Today);
            AppMessageBox.Show(this, count > 0
                ? "برنامه\u200Cی امروز برای " + ApptUi.Num(count) + " " + ApptText.Provider + " در صف ارسال قرار گرفت."
                : "نوبت بازِ امروز یا " + ApptText.Provider + " با شماره\u200Cی موبایل ثبت\u200Cشده پیدا نشد.",
                Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            FillMessages();
        }

        private void RunRemindersNow()
        {
            // Uses the current time, so only reminders that are already due are queued.
            int count = clsApptNotify.RunReminders(ApptSettings.Current, DateTime.Now);
            AppMessageBox.Show(this, count > 0
                ? "یادآوری " + ApptUi.Num(count) + " " + ApptText.Booking + " در صف ارسال قرار گرفت."
                : "یادآوری رسیده\u200Cای نبود (یا ساعت سکوت است).",
                Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            FillMessages();
        }

        #endregion
    }
}
