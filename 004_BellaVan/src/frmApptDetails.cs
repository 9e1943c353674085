/*
 * Shows one booking in a details window and lets the user edit its mobile number, service and
 * notes, move it, cancel it, change its status, print a receipt, send a message or issue an
 * invoice. The constructor builds the controls, and the first OnLoad calls Reload. Reload fetches
 * the booking by the fixed id into the field b and fills the text boxes, status chip, hero panel
 * and the change-log and message grids. Every action reads b, does nothing while it is null, and
 * calls Reload after a successful change so the screen shows what is stored.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// جزئیات یک نوبت: اطلاعات، وضعیت، تاریخچه و پیام‌های ارسال‌شده.
    /// </summary>
    internal sealed class frmApptDetails : frmJaltelin
    {
        /// <summary>
        /// The booking last loaded by Reload. It is null before the first load or after a lookup
        /// returned nothing, and every action checks it before use.
        /// </summary>
        private ApptBooking b;
        /// <summary>
        /// Guards OnLoad so the first Reload happens only once.
        /// </summary>
        private bool placed;

        private DocHeader header;
        private TextBox txtNumber, txtDate, txtProvider, txtClient, txtPhone;
        private TextBox txtStatus, txtService, txtNotes, txtReason, txtInvoice, txtCreated;
        private DataGridView grdLog, grdMsg;
        private Label lblMessage;
        private ApptHero hero;
        private DocChip chip;
        private clsDocActions actions;
        private Button btnSave, btnMove, btnCancelAppt, btnReceipt, btnClose;
        /// <summary>
        /// Fixed for the window's lifetime. Reload always fetches by this id, so after a move the
        /// window still shows the booking it was opened for, not the new one.
        /// </summary>
        private readonly long bookingId;

        public frmApptDetails(long id)
        {
            bookingId = id;
            ModernFields = false;
            KeyPreview = true;
            Text = "جزئیات " + ApptText.Booking;
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            // The size is capped by the primary screen's working area. For example, a 1280×720
            // area gives min(1240, 1250)=1240 wide and min(780, 680)=680 high.
            ClientSize = new Size(Math.Min(1240, wa.Width - 30), Math.Min(780, wa.Height - 40));
            MinimumSize = new Size(1000, 620);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            Color accent = ApptUi.Accent;
            txtNumber = Ro();
            txtDate = Ro();
            txtProvider = Ro();
            txtClient = Ro();
            txtStatus = Ro();
            txtInvoice = Ro();
            txtCreated = Ro();
            txtReason = Ro();
            // Mobile, service and notes are the only editable boxes, and they are the three values
            // SaveEdits writes. The phone box is left-to-right and centred for digits.
            txtPhone = new TextBox { RightToLeft = RightToLeft.No, MaxLength = 30, TextAlign = HorizontalAlignment.Center };
            clsDigits.MarkNumberBox(txtPhone);
            txtService = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 200 };
            txtNotes = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 500 };

            header = new DocHeader(Text, "وضعیت، تغییرها و پیام\u200Cهای این " + ApptText.Booking, "\uE787", accent);
            header.AddDocField("شماره " + ApptText.Booking, txtNumber);
            header.AddDocField("تاریخ و ساعت", txtDate, 190);
            header.AddField("موبایل", txtPhone, 150);
            chip = new DocChip();
            header.SetTrailing(chip, 0);

            SettingsCard c = InstallmentUi.Card("مشخصات");
            // Two columns by five rows. The Field calls give the column, the row and the column
            // span, so service, reason and created-at span both columns.
            TableLayoutPanel grid = InstallmentUi.FieldGrid(c, 2, 5);
            InstallmentUi.Field(grid, "وضعیت", txtStatus, 0, 0, 1);
            InstallmentUi.Field(grid, "فاکتور", txtInvoice, 1, 0, 1);
            InstallmentUi.Field(grid, "خدمت / علت مراجعه", txtService, 0, 1, 2);
            InstallmentUi.Field(grid, "علت لغو یا جابه\u200Cجایی", txtReason, 0, 2, 2);
            InstallmentUi.Field(grid, "ثبت\u200Cشده در", txtCreated, 0, 3, 2);
            // The last row takes all leftover height and holds the notes box across both columns.
            grid.RowStyles[4] = new RowStyle(SizeType.Percent, 100f);
            FieldHost notesHost = new FieldHost("توضیحات", txtNotes);
            grid.Controls.Add(notesHost, 0, 4);
            grid.SetColumnSpan(notesHost, 2);

            Panel logCard = CheckFormKit.Card("سابقه\u200Cی تغییرها", new Label(), accent);
            grdLog = CheckFormKit.Grid();
            CheckFormKit.AddColumn(grdLog, "clmAt", "زمان", 150);
            CheckFormKit.AddColumn(grdLog, "clmAction", "کار", 110);
            CheckFormKit.AddColumn(grdLog, "clmUser", "کاربر", 110);
            CheckFormKit.AddColumn(grdLog, "clmDetail", "توضیح", 200).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.CardBody(logCard).Controls.Add(grdLog);

            Panel msgCard = CheckFormKit.Card("پیام\u200Cهای فرستاده\u200Cشده", new Label(), accent);
            grdMsg = CheckFormKit.Grid();
            CheckFormKit.AddColumn(grdMsg, "clmAt", "زمان", 150);
            CheckFormKit.AddColumn(grdMsg, "clmKind", "نوع", 150);
            CheckFormKit.AddColumn(grdMsg, "clmChannel", "کانال", 90);
            CheckFormKit.AddColumn(grdMsg, "clmState", "وضعیت", 120);
            CheckFormKit.AddColumn(grdMsg, "clmBody", "متن", 200).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.CardBody(msgCard).Controls.Add(grdMsg);

            // Splits the right-hand column evenly between the change log and the sent-messages
            // grid.
            TableLayoutPanel stack = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = CheckFormKit.PageBack,
                ColumnCount = 1,
                RowCount = 2,
                Margin = new Padding(0)
            };
            stack.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            stack.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            stack.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            stack.Controls.Add(logCard, 0, 0);
            stack.Controls.Add(msgCard, 0, 1);

            // Gives the details card a fixed 480 px and the grids the rest. Under right-to-left,
            // column 0 appears on the right.
            TableLayoutPanel body = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = CheckFormKit.PageBack,
                RightToLeft = RightToLeft.Yes,
                ColumnCount = 2,
                RowCount = 1,
                Padding = new Padding(10, 4, 10, 0)
            };
            body.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 480f));
            body.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            body.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            body.Controls.Add(c, 0, 0);
            body.Controls.Add(stack, 1, 0);

            lblMessage = new Label();
            btnSave = CheckFormKit.NewButton("ذخیره تغییرها" + Environment.NewLine + "(F2)", true);
            btnSave.Width = 150;
            // Each button and its F-key in ProcessCmdKey call the same method, so both paths share
            // the same null and read-only guards.
            btnSave.Click += delegate { SaveEdits(); };
            btnMove = CheckFormKit.NewButton("جابه\u200Cجایی" + Environment.NewLine + "(F7)", false);
            btnMove.Width = 130;
            btnMove.Click += delegate { DoMove(); };
            btnCancelAppt = CheckFormKit.NewButton("لغو " + ApptText.Booking + Environment.NewLine + "(F8)", false);
            btnCancelAppt.Width = 130;
            btnCancelAppt.Click += delegate { DoCancel(); };
            btnReceipt = CheckFormKit.NewButton("چاپ رسید" + Environment.NewLine + "(F4)", false);
            btnReceipt.Width = 130;
            btnReceipt.Click += delegate { if (b != null) ApptActions.Receipt(b); };
            btnClose = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false);
            btnClose.Width = 120;
            btnClose.Click += delegate { Close(); };

            hero = new ApptHero();
            // WinForms docks controls from the last added to the first. Adding the Fill body first
            // means it is laid out last and takes only the space left by the others.
            Controls.Add(body);
            Panel footer = CheckFormKit.Footer(lblMessage, new Button[] { btnSave, btnMove, btnCancelAppt, btnReceipt, btnClose });
            Controls.Add(footer);
            Controls.Add(hero);
            Controls.Add(header);
            header.MakeFirstInTabOrder();
            // The close button is passed apart from the four action buttons. Describe gives a hint
            // for each action button and an empty string for any other.
            actions = clsDocActions.AttachFooter(this, footer, btnClose,
                new Button[] { btnSave, btnMove, btnCancelAppt, btnReceipt });
            actions.Title = delegate { return "کارهای " + ApptText.Booking; };
            actions.Accent = accent;
            actions.Describe = delegate(Button x)
            {
                if (x == btnSave) return "ذخیره\u200Cی موبایل، خدمت و توضیحات";
                if (x == btnMove) return "تغییر ساعت، روز یا " + ApptText.Provider + " و خبر به " + ApptText.Client;
                if (x == btnCancelAppt) return "لغو به درخواست " + ApptText.Client + " یا از طرف " + ApptText.Provider;
                if (x == btnReceipt) return "چاپ رسید برای تحویل به " + ApptText.Client;
                return "";
            };
            AddStatus("حاضر شد", "مراجع رسیده و منتظر است", ApptStatus.Arrived);
            AddStatus("انجام شد", "خدمت انجام شد", ApptStatus.Done);
            AddStatus("غیبت", "مراجع نیامد", ApptStatus.NoShow);
            AddStatus("بازگشت به رزرو", "وضعیت به «رزرو شده» برگردد", ApptStatus.Booked);
            // Reloads after sending so the new message appears in the message grid.
            actions.Extras.Add(new clsDocActions.Extra
            {
                Title = "ارسال پیام به " + ApptText.Client,
                Description = "یادآوری یا پیام دلخواه با پیامک، بله، تلگرام یا واتس\u200Cاپ",
                Glyph = "\uEA8F",
                Visible = delegate { return b != null; },
                Run = delegate { ApptActions.Message(this, b); Reload(); }
            });
            actions.Extras.Add(new clsDocActions.Extra
            {
                Title = "صدور فاکتور",
                Description = "فاکتور فروش با همین " + ApptText.Client + " و " + ApptText.Provider,
                Glyph = "\uE710",
                Visible = delegate
                {
                    // Offered only when the booking has no invoice, its status is not 7, it is not
                    // cancelled, and the current user has the "appt.invoice" permission.
                    return b != null && b.InvoiceID == 0 && b.Status != 7
                        && !ApptStatusInfo.IsCancelled(b.Status) && clsAccess.Can("appt.invoice");
                },
                Run = delegate { ApptActions.Invoice(this, b); }
            });
            actions.AddTo(header);
        }

        /// <summary>
        /// Adds one status-change entry to the actions menu. Visible runs each time it is asked and
        /// reads the current b, so the entry follows the booking as loaded. It shows only for
        /// statuses 1, 2, 3 or 6 and hides the entry whose target equals the current status. For
        /// example, a booking with status 7 shows none of the four, and one with status 3 hides
        /// only the entry whose enum value is 3. The status parameter is captured per entry, and
        /// Reload runs only when SetStatus reports success.
        /// </summary>
        private void AddStatus(string title, string description, ApptStatus status)
        {
            actions.Extras.Add(new clsDocActions.Extra
            {
                Title = title,
                Description = description,
                Glyph = "\uE823",
                Visible = delegate
                {
                    return b != null && (b.Status == 1 || b.Status == 2
                        || b.Status == 3 || b.Status == 6) && b.Status != (byte)status;
                },
                Run = delegate { if (ApptActions.SetStatus(this, b, status)) Reload(); }
            });
        }

        /// <summary>
        /// Builds a display-only box: read-only, skipped by Tab, centred, on a light background.
        /// </summary>
        private static TextBox Ro()
        {
            return new TextBox { ReadOnly = true, TabStop = false, RightToLeft = RightToLeft.Yes,
                TextAlign = HorizontalAlignment.Center, BackColor = Color.FromArgb(248, 250, 252) };
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!placed) { placed = true; Reload(); }
            base.OnLoad(e);
        }

        private void Reload()
        {
            // If the lookup throws, the error is logged and b keeps its previous value, so the
            // rest of the method repaints the earlier booking, or stops below on the first load.
            try { b = clsAppt.GetBooking(bookingId); }
            catch (Exception ex) { clsErrorLog.Write(ex, "جزئیات نوبت"); }
            // On a missing booking, only the message label changes; the boxes and grids keep
            // whatever they showed.
            if (b == null)
            {
                lblMessage.ForeColor = CheckFormKit.Danger;
                lblMessage.Text = ApptText.Booking + " پیدا نشد.";
                return;
            }

            hero.Booking = b;
            txtNumber.Text = ApptUi.Num(b.BookingNumber);
            txtDate.Text = ApptUi.Date(b.BookDate) + "  " + ApptTime.Text(b.StartMin);
            txtProvider.Text = b.ProviderName;
            txtClient.Text = b.Display;
            txtPhone.Text = b.PhoneToUse;
            txtStatus.Text = ApptStatusInfo.Name(b.Status);
            txtStatus.ForeColor = ApptStatusInfo.Color(b.Status);
            txtInvoice.Text = b.InvoiceID > 0 ? "شماره " + ApptUi.Num(b.InvoiceNumber) : "صادر نشده";
            txtService.Text = b.Service;
            txtNotes.Text = b.Notes;
            txtReason.Text = b.CancelReason;
            // For a moved booking this appends the earlier booking's number, which PrevNumber
            // fetches separately. If that booking is gone, it shows 0.
            txtCreated.Text = ApptUi.Date(b.CreatedAt) + " " + clsDigits.Convert(b.CreatedAt.ToString("HH:mm"))
                + (b.PrevBookingID > 0 ? " - جابه\u200Cجاشده از شماره " + ApptUi.Num(PrevNumber(b.PrevBookingID)) : "");
            chip.SetText(ApptStatusInfo.Name(b.Status), ApptStatusInfo.Back(b.Status),
                ApptStatusInfo.Color(b.Status));

            // Move and cancel need an open booking. The three edit boxes stay editable when the
            // booking is open or its status is 3, so a closed booking with status 3 can still be
            // edited but not moved. SaveEdits uses txtPhone.ReadOnly as its gate.
            bool open = b.IsOpen;
            btnMove.Enabled = btnCancelAppt.Enabled = open;
            txtPhone.ReadOnly = txtService.ReadOnly = txtNotes.ReadOnly = !open && b.Status != 3;

            // Both grids are cleared before refilling so repeated reloads do not duplicate rows.
            grdLog.Rows.Clear();
            foreach (ApptLogRow r in clsAppt.LogOf(b.BookingID))
                grdLog.Rows.Add(ApptUi.Date(r.At) + " " + clsDigits.Convert(r.At.ToString("HH:mm")), ActionName(r.Action), r.UserName, r.Detail);
            grdMsg.Rows.Clear();
            // Asks for this booking's messages from 1 January 2000 up to the start of tomorrow,
            // which covers everything created through the end of today.
            foreach (ApptEventRow r in clsApptNotify.History(new DateTime(2000, 1, 1), DateTime.Today.AddDays(1), b.BookingID))
                grdMsg.Rows.Add(ApptUi.Date(r.CreatedAt) + " " + clsDigits.Convert(r.CreatedAt.ToString("HH:mm")),
                    clsApptNotify.KindName(r.Kind), clsApptNotify.ChannelName(r.Channel),
                    clsApptNotify.StateName(r.State), r.Body);
        }

        /// <summary>
        /// Looks up a booking only for its display number. It returns 0 when the id finds nothing.
        /// </summary>
        private static long PrevNumber(long id)
        {
            ApptBooking old = clsAppt.GetBooking(id);
            return old == null ? 0 : old.BookingNumber;
        }

        /// <summary>
        /// Turns a stored log action code into a Persian label. An unknown code gives an empty cell
        /// rather than an error.
        /// </summary>
        private static string ActionName(byte action)
        {
            switch ((ApptAction)action)
            {
                case ApptAction.Created: return "ثبت";
                case ApptAction.Cancelled: return "لغو";
                case ApptAction.Moved: return "جابه\u200Cجایی";
                case ApptAction.Status: return "تغییر وضعیت";
                case ApptAction.Edited: return "ویرایش";
                case ApptAction.Invoiced: return "فاکتور";
                case ApptAction.Replaced: return "جایگزینی";
                case ApptAction.Message: return "پیام";
                default: return "";
            }
        }

        /// <summary>
        /// Writes the trimmed service, notes and phone with the current user's id. The success
        /// message stays visible after Reload, because Reload touches the label only when the
        /// booking is not found.
        /// </summary>
        private void SaveEdits()
        {
            // The read-only check stops saves on bookings whose fields are locked by Reload,
            // including through F2.
            if (b == null || txtPhone.ReadOnly) return;
            clsAppt.UpdateDetails(b.BookingID, txtService.Text.Trim(), txtNotes.Text.Trim(),
                txtPhone.Text.Trim(), ApptUi.UserId);
            lblMessage.ForeColor = CheckFormKit.Success;
            lblMessage.Text = "ذخیره شد.";
            Reload();
        }

        /// <summary>
        /// Move returns the new booking, or null when nothing was moved. The message shows the new
        /// number, then Reload refreshes the original booking because bookingId does not change.
        /// </summary>
        private void DoMove()
        {
            if (b == null) return;
            ApptBooking fresh = ApptActions.Move(this, b);
            if (fresh != null)
            {
                lblMessage.ForeColor = CheckFormKit.Success;
                lblMessage.Text = "جابه\u200Cجا شد؛ شماره\u200Cی تازه: " + ApptUi.Num(fresh.BookingNumber)
                    + " (" + clsAppt.Describe(fresh) + ")";
                Reload();
            }
        }

        /// <summary>
        /// Reloads only when Cancel reports that the booking was cancelled.
        /// </summary>
        private void DoCancel()
        {
            if (b == null) return;
            if (ApptActions.Cancel(this, b)) Reload();
        }

        /// <summary>
        /// Handles the F-keys before the focused control sees them. Returning true consumes the key
        /// even when the called method does nothing, for example F2 on a locked booking. Other keys
        /// go to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F2: SaveEdits(); return true;
                case Keys.F4: if (b != null) ApptActions.Receipt(b); return true;
                case Keys.F7: DoMove(); return true;
                case Keys.F8: DoCancel(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }
    }
}
