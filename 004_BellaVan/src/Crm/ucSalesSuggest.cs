/*
 * A WinForms panel shows sales suggestions for one customer. Compute runs CrmSuggest.For on a
 * background task and posts the result back to the UI thread, where Fill loads the grid, the
 * labels and the opt-out checkbox; ShowResult shows a result computed elsewhere, and ShowState
 * clears the panel for an empty or waiting state. The version counter and the filling flag are
 * shared by these paths, so stale task results and checkbox changes made by code are ignored.
 * Logging an offer or toggling the opt-out raises Changed and then recomputes, because both change
 * the data the suggestions depend on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BellaVan.Crm
{
    /// <summary>
    /// پیشنهاد فروش عملی: چه کالایی به مشتری پیشنهاد شود، با چه قیمتی،
    /// تا چه تخفیفی و چطور — همراه با متن آماده پیام و ثبت پیشنهاد در سابقه ارتباط.
    /// </summary>
    public class ucSalesSuggest : UserControl
    {
        /// <summary>
        /// Used both as the card's accent colour and as the colour for clearance suggestions in
        /// KindColor.
        /// </summary>
        private static readonly Color SuggestAccent = Color.FromArgb(217, 119, 6);

        /// <summary>
        /// A value of zero or less means no customer is loaded; Compute, LogOffer and SetNoOffers
        /// all do nothing in that case.
        /// </summary>
        private long customerId;
        private string customerName = "";
        private readonly Panel card;
        private Label lblHint, lblInfo, lblWarn;
        private DataGridView grid;
        private TextBox txtMessage;
        private Button btnLogOffer, btnCopyMessage, btnRefresh;
        private CheckBox chkNoOffers;
        /// <summary>
        /// Holds the last result passed to Fill; ShowState sets it to null, so Result is null while
        /// a waiting or error message is shown.
        /// </summary>
        private CustomerSuggestions suggestions;
        private int version;              // هر محاسبه تازه؛ پاسخ قدیمی نادیده گرفته می شود
        /// <summary>
        /// True while Fill or ShowState sets chkNoOffers from code, so SetNoOffers does not treat
        /// that change as a user action that should be saved.
        /// </summary>
        private bool filling;

        public CustomerSuggestions Result
        {
            get { return suggestions; }
        }

        public ucSalesSuggest()
        {
            RightToLeft = RightToLeft.Yes;
            BackColor = Color.White;
            Dock = DockStyle.Fill;

            lblHint = new Label();
            // lblHint appears in the card header; Fill writes the customer summary there and
            // CopyMessage overwrites it with a confirmation.
            card = CheckFormKit.Card("پیشنهاد فروش: چه بفروشم و چطور", lblHint, SuggestAccent);
            card.Dock = DockStyle.Fill;

            lblInfo = new Label
            {
                Dock = DockStyle.Top, AutoSize = false,
                Font = CheckFormKit.Regular(8.75f),
                ForeColor = CheckFormKit.Ink, BackColor = Color.White,
                Padding = new Padding(16, 6, 16, 4),
                TextAlign = ContentAlignment.TopLeft
            };
            lblWarn = new Label
            {
                Dock = DockStyle.Top, AutoSize = false,
                Font = CheckFormKit.Regular(8.5f),
                ForeColor = CheckFormKit.WarnInk, BackColor = CheckFormKit.WarnBack,
                Padding = new Padding(16, 5, 16, 5),
                TextAlign = ContentAlignment.TopLeft, Visible = false
            };

            grid = CheckFormKit.Grid();
            grid.DefaultCellStyle.WrapMode = DataGridViewTriState.True;   // متن کامل: جای «چرا» و «چطور بفروشم» است
            grid.DefaultCellStyle.Padding = new Padding(4, 4, 4, 4);
            grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            CheckFormKit.AddColumn(grid, "clmKind", "نوع پیشنهاد", 105);
            CheckFormKit.AddColumn(grid, "clmProduct", "کالا", 150);
            CheckFormKit.AddColumn(grid, "clmReason", "چرا", 250).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grid, "clmPrice", "فی پیشنهادی", 90);
            CheckFormKit.AddColumn(grid, "clmDiscount", "تخفیف تا", 62);
            CheckFormKit.AddColumn(grid, "clmHow", "چطور بفروشم", 260);
            // Keeps the message box and the button states in step with whichever row is current,
            // including when SelectProduct sets the row from code.
            grid.SelectionChanged += (s, e) => ShowSelectedMessage();

            // پایین کارت: متن آماده پیام + دکمه ها
            txtMessage = new TextBox
            {
                Dock = DockStyle.Fill, Multiline = true, ReadOnly = true,
                ScrollBars = ScrollBars.Vertical, BorderStyle = BorderStyle.None,
                BackColor = CheckFormKit.HeaderBack, Font = CheckFormKit.Regular(9f),
                RightToLeft = RightToLeft.Yes, TabStop = false
            };
            Panel pm = new Panel
            {
                Dock = DockStyle.Bottom, Height = 70, BackColor = CheckFormKit.HeaderBack,
                Padding = new Padding(14, 6, 14, 4)
            };
            pm.Controls.Add(txtMessage);

            Panel bar = new Panel { Dock = DockStyle.Bottom, Height = 50, BackColor = Color.White };
            bar.Paint += (s, e) =>
            {
                using (Pen p = new Pen(CheckFormKit.Hairline))
                    e.Graphics.DrawLine(p, 0, 0, bar.Width, 0);
            };
            // Right-to-left flow with RightToLeft off puts the first button added, btnLogOffer, at
            // the right edge, with the others following to its left.
            FlowLayoutPanel flow = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft,
                WrapContents = false, RightToLeft = RightToLeft.No,
                Padding = new Padding(10, 7, 10, 0), BackColor = Color.White
            };
            btnLogOffer = BarButton(flow, "ثبت پیشنهاد در سابقه ارتباط", true, 200);
            btnLogOffer.Click += (s, e) => LogOffer();
            btnCopyMessage = BarButton(flow, "کپی متن پیام", false, 120);
            btnCopyMessage.Click += (s, e) => CopyMessage();
            btnRefresh = BarButton(flow, "محاسبه دوباره", false, 120);
            btnRefresh.Click += (s, e) => Compute();
            chkNoOffers = new CheckBox
            {
                Text = "مشتری پیشنهاد فروش نمی\u200Cخواهد",
                AutoSize = true, RightToLeft = RightToLeft.Yes, BackColor = Color.White,
                Font = CheckFormKit.Regular(8.75f), Margin = new Padding(10, 10, 8, 0)
            };
            // Every real toggle saves the opt-out and recomputes; changes made by code are
            // filtered out by the filling flag.
            chkNoOffers.CheckedChanged += (s, e) => SetNoOffers();
            flow.Controls.Add(chkNoOffers);
            bar.Controls.Add(flow);

            Panel body = CheckFormKit.CardBody(card);
            // Docking runs from the last control added backwards, so bar takes the very bottom
            // with pm above it, lblInfo docks above lblWarn, and grid fills what is left.
            body.Controls.Add(grid);
            body.Controls.Add(lblWarn);
            body.Controls.Add(lblInfo);
            body.Controls.Add(pm);
            body.Controls.Add(bar);
            // Label heights depend on the body width, so they are measured again on every resize.
            body.Resize += (s, e) => SizeLabels();

            Controls.Add(card);
            // Starts blank with every action button disabled, because customerId is still zero.
            ShowState("");
        }

        private static Button BarButton(FlowLayoutPanel flow, string text, bool primary, int width)
        {
            Button b = CheckFormKit.NewButton(text, primary);
            b.Width = width;
            b.Height = 36;
            b.Margin = new Padding(0, 0, 8, 0);
            flow.Controls.Add(b);
            return b;
        }

        /// <summary>نمایش نتیجه ای که همین الان حساب شده است؛ بی محاسبه تکراری.</summary>
        public void ShowResult(CustomerSuggestions result)
        {
            // Raising version drops any Compute result that is still running, so an older task
            // cannot overwrite this result.
            version++;
            customerId = result.CustomerId;
            customerName = result.Name ?? "";
            Fill(result);
        }

        /// <summary>محاسبه برای مشتری داده شده.</summary>
        public void LoadCustomer(long id, string name)
        {
            customerId = id;
            customerName = name ?? "";
            Compute();
        }

        public void Compute()
        {
            // This task's version number; the UI callback compares it with the current version and
            // discards the result if a newer Compute or ShowResult has run since.
            int current = ++version;
            if (customerId <= 0)
            {
                ShowState("");
                return;
            }
            long id = customerId;
            // The date is read on the UI thread before the task starts, so the background work
            // does not touch clsDateInput.
            DateTime today = clsDateInput.Today;
            ShowState("در حال بررسی فاکتورها، موجودی و مانده حساب ...");
            // This must follow ShowState, because ShowState turns the button back on whenever a
            // customer is loaded.
            btnRefresh.Enabled = false;
            Task.Run(() => CrmSuggest.For(id, today))
                .ContinueWith(t =>
                {
                    // The fault is logged even if the control is already gone and the user never
                    // sees the message.
                    if (t.IsFaulted) clsErrorLog.Write(t.Exception.GetBaseException(), "محاسبه پیشنهاد فروش");
                    if (IsDisposed || !IsHandleCreated) return;
                    try
                    {
                        // BeginInvoke throws InvalidOperationException if the window handle is
                        // destroyed after the check above; the catch below ignores that.
                        BeginInvoke(new Action(() =>
                        {
                            if (current != version || IsDisposed) return;   // پاسخ یک مشتری پیشین
                            btnRefresh.Enabled = true;
                            if (t.IsFaulted)
                                ShowState("پیشنهاد فروش محاسبه نشد: " + t.Exception.GetBaseException().Message);
                            else
                                Fill(t.Result);
                        }));
                    }
                    catch (InvalidOperationException) { }
                });
        }

        /// <summary>
        /// Resets the panel to a single message line; the opt-out box is unchecked under the
        /// filling flag so nothing is saved.
        /// </summary>
        private void ShowState(string text)
        {
            suggestions = null;
            grid.Rows.Clear();
            lblInfo.Text = text;
            lblWarn.Visible = false;
            lblHint.Text = "";
            txtMessage.Text = "";
            filling = true;
            chkNoOffers.Checked = false;
            filling = false;
            chkNoOffers.Enabled = false;
            btnLogOffer.Enabled = btnCopyMessage.Enabled = false;
            btnRefresh.Enabled = customerId > 0;
            SizeLabels();
        }

        /// <summary>
        /// Warnings show only when there is at least one; each appears on its own line with a
        /// bullet.
        /// </summary>
        private void Fill(CustomerSuggestions result)
        {
            suggestions = result;
            grid.Rows.Clear();

            lblHint.Text = result.Name + " — گروه مشتری: " + result.Segment
                + (result.PriceSensitive ? "، حساس به قیمت" : "");
            lblInfo.Text = result.Strategy + "\n" + result.History + "\nتماس: " + result.Channel;
            lblWarn.Text = string.Join("\n", result.Warnings.Select(w => "• " + w));
            lblWarn.Visible = result.Warnings.Count > 0;

            foreach (SalesSuggestion s in result.Items)
            {
                // A price of zero or less shows a dash; a discount is written with invariant
                // digits plus a percent sign, so 10 becomes "10٪".
                int r = grid.Rows.Add(
                    s.KindTitle,
                    s.ProductName,
                    s.Reason,
                    s.Price > 0 ? clsNumberDisplay.Format(s.Price, "#,0") : "—",
                    s.MaxDiscount > 0 ? s.MaxDiscount.ToString(System.Globalization.CultureInfo.InvariantCulture) + "٪" : "—",
                    s.Approach);
                DataGridViewRow row = grid.Rows[r];
                row.Tag = s;
                row.Cells["clmKind"].Style.ForeColor = KindColor(s.Kind);
                row.Cells["clmKind"].Style.Font = CheckFormKit.Bold(8.25f);
            }
            // With no rows there is no selection, so ShowSelectedMessage leaves this explanation
            // in the message box instead of replacing it.
            if (result.Items.Count == 0)
                txtMessage.Text = result.Segment == "بدون خرید"
                    ? "هنوز فروشی در دفتر نیست که بشود از روی آن پیشنهاد داد."
                    : "فعلاً پیشنهادی نیست: کالای خرید دوباره، مکمل یا راکدِ موجود برای این مشتری پیدا نشد.";

            filling = true;
            chkNoOffers.Checked = result.NoOffers;
            filling = false;
            chkNoOffers.Enabled = true;
            btnRefresh.Enabled = true;
            SizeLabels();
            ShowSelectedMessage();
        }

        /// <summary>
        /// Any kind not listed here, including ones added later, falls back to teal.
        /// </summary>
        public static Color KindColor(SuggestKind kind)
        {
            switch (kind)
            {
                case SuggestKind.Replenish: return CheckFormKit.Success;
                case SuggestKind.CrossSell: return CheckFormKit.Accent;
                case SuggestKind.UpSell: return Color.FromArgb(124, 58, 237);
                case SuggestKind.WinBack: return CheckFormKit.Danger;
                case SuggestKind.Clearance: return SuggestAccent;
                default: return CheckFormKit.Teal;
            }
        }

        private void SizeLabels()
        {
            foreach (Label l in new[] { lblInfo, lblWarn })
            {
                // The width is the body width minus the horizontal padding, never below 200: a
                // 600-pixel body with 16+16 padding gives 568.
                int w = Math.Max(200, CheckFormKit.CardBody(card).Width - l.Padding.Horizontal);
                // An empty text is measured as one space, so the label keeps the height of one
                // line.
                Size sz = TextRenderer.MeasureText(l.Text.Length == 0 ? " " : l.Text, l.Font, new Size(w, 0),
                    TextFormatFlags.RightToLeft | TextFormatFlags.WordBreak);
                // For lblInfo the height is the text height plus 10 (6 top + 4 bottom) plus 2
                // spare pixels.
                l.Height = sz.Height + l.Padding.Vertical + 2;
            }
        }

        /// <summary>انتخاب ردیف کالا.</summary>
        public void SelectProduct(long productId)
        {
            // Setting CurrentCell raises SelectionChanged, which updates the message box; if no
            // row matches, the selection stays as it was.
            foreach (DataGridViewRow row in grid.Rows)
                if (row.Tag is SalesSuggestion && ((SalesSuggestion)row.Tag).ProductId == productId)
                {
                    grid.CurrentCell = row.Cells["clmProduct"];
                    return;
                }
        }

        /// <summary>پیشنهاد انتخاب شده.</summary>
        private SalesSuggestion SelectedSuggestion
        {
            get { return grid.CurrentRow == null ? null : grid.CurrentRow.Tag as SalesSuggestion; }
        }

        private void ShowSelectedMessage()
        {
            // When nothing is selected the message box keeps its old text, but copy and log are
            // disabled.
            SalesSuggestion s = SelectedSuggestion;
            if (s != null) txtMessage.Text = s.Message.Replace("\n", Environment.NewLine);
            btnCopyMessage.Enabled = s != null;
            // This uses the NoOffers value from the last computed result, so a checkbox change
            // only affects this button after the next Fill.
            btnLogOffer.Enabled = s != null && suggestions != null && !suggestions.NoOffers;
        }

        private void CopyMessage()
        {
            SalesSuggestion s = SelectedSuggestion;
            if (s == null) return;
            // The header hint shows a confirmation only if the clipboard write succeeded.
            if (CopyText(s.Message)) lblHint.Text = "متن پیام «" + s.ProductName + "» کپی شد";
        }

        /// <summary>متن با پایان خط ویندوز در کلیپ برد.</summary>
        public static bool CopyText(string message)
        {
            // Clipboard errors are logged and reported as false rather than thrown, so callers
            // only need to check the return value.
            try
            {
                Clipboard.SetText(message.Replace("\n", Environment.NewLine));
                return true;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "کپی متن پیشنهاد فروش");
                return false;
            }
        }

        private void LogOffer()
        {
            SalesSuggestion s = SelectedSuggestion;
            if (s == null || suggestions == null || customerId <= 0) return;
            // Success means the contact form was saved; if the dialog is cancelled, nothing is
            // raised and nothing is recomputed.
            if (LogOffer(FindForm(), suggestions, s))
            {
                OnChanged();
                Compute();   // «پیشنهاد تازه»ی همین پنل بر پایه سابقه تازه
            }
        }

        /// <summary>ثبت پیشنهاد در سابقه ارتباط: انصراف مشتری مانع می شود و پیشنهاد اخیر
        /// تأیید می خواهد؛ فرم سابقه تماس با پیام آماده در نتیجه باز می شود.</summary>
        public static bool LogOffer(IWin32Window owner, CustomerSuggestions customer, SalesSuggestion s)
        {
            // A customer who opted out is refused outright, with no way for the user to override
            // it.
            if (customer.NoOffers)
            {
                AppMessageBox.Show(owner, "این مشتری خواسته پیشنهاد فروش نگیرد.", "پیشنهاد فروش",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // Any NextOfferDate value means a recent offer exists; the user must answer Yes to
            // continue, and closing the box counts as No.
            if (customer.NextOfferDate.HasValue
                && AppMessageBox.Show(owner, "این مشتری در " + clsDigits.Convert(CrmSuggest.OfferGapDays.ToString())
                    + " روز گذشته پیشنهاد فروش گرفته است.\nباز هم پیشنهاد تازه ثبت شود؟",
                    "پیشنهاد فروش", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return false;

            CrmContact c = new CrmContact();
            c.CustomerId = customer.CustomerId;
            c.CustomerName = customer.Name;
            c.Date = clsDateInput.Today;
            c.ContactType = "پیامک";
            c.Subject = "پیشنهاد فروش: " + s.ProductName + " (" + s.KindTitle + ")";
            // The contact result stores the message on one line, with its line breaks replaced by
            // spaces.
            c.Result = s.Message.Replace("\n", " ");
            using (frmCrmContact f = new frmCrmContact(c))
            {
                f.ShowDialog(owner);
                // The form is disposed after it closes, so its Saved flag is read inside the using
                // block.
                return f.Saved;
            }
        }

        private void SetNoOffers()
        {
            // On a save failure the method returns before raising Changed or recomputing.
            if (filling || customerId <= 0) return;
            try
            {
                CrmDb.SetNoOffers(customerId, chkNoOffers.Checked);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره انصراف از پیشنهاد فروش");
                AppMessageBox.Show("ذخیره نشد:\n" + ex.Message, "پیشنهاد فروش",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            OnChanged();
            Compute();
        }

        /// <summary>
        /// Raised after an offer is logged or the opt-out is saved, so hosts can refresh their own
        /// views.
        /// </summary>
        public event EventHandler Changed;
        private void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }
    }
}
