/*
 * Shows and edits a person's CRM data in a right-to-left scrolling control with three cards: a
 * profile card with category, source, preferred contact and notes; an editable grid of social
 * accounts whose network column is a lookup; and a read-only list of contact records with their
 * follow-up state. The host calls Clear for a new person or LoadCustomer for an existing one. Both
 * load the network list through EnsureNetworks, bind the network column, fill the grids and reload
 * contacts. Before saving, the host can call Validate and then Save, which writes the profile and
 * account rows only when the id is positive. Profile fields are laid out lazily by TryPlace once
 * the card body has a usable width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.Crm
{
    /// قسمت «مشتری مداری» شخص: پروفایل CRM، شبکه‌های اجتماعی و سابقه ارتباط،
    /// هر کدام در کارت جداگانه. ثبت ارتباط بعد از ذخیره شدن شخص فعال
    /// می‌شود.
    public class ucCustomerCrm : UserControl
    {
        /// ارتفاع مطلوب محتوا.
        public const int ContentHeight = 740;
        private static readonly System.Drawing.Color Surface = System.Drawing.Color.FromArgb(248, 250, 252);

        /// <summary>
        /// A value of 0 or less means the person is not saved yet. Clear, LoadCustomer and Save set
        /// it; UpdateContactButtons, AddContact and AccountRows read it.
        /// </summary>
        private long customerId = 0;
        /// نام مشتری فعلی برای یادآوری در فرم ارتباط؛ رشته خالی هم مجاز است.
        private string customerName = "";
        /// <summary>
        /// Set once TryPlace has positioned the profile fields, so later resizes and visibility
        /// changes do not add them again.
        /// </summary>
        private bool placed = false;
        /// <summary>
        /// Becomes true only after a successful read. A failed read leaves it false, so the next
        /// EnsureNetworks call tries again.
        /// </summary>
        private bool networksLoaded = false;
        /// <summary>
        /// Network list from CrmDb.GetNetworks. BindNetworkColumn filters it for the column, and
        /// OpenSelectedAccount looks up link prefixes in it.
        /// </summary>
        private List<SocialNetwork> networks = new List<SocialNetwork>();

        private Panel cardProfile;
        private Panel cardSocial;
        private Panel cardContacts;
        private ComboBox cmbCategory;
        private ComboBox cmbSource;
        private TextBox txtPreferred;
        private TextBox txtNotes;
        private DataGridView grdSocial;
        private DataGridView grdContacts;
        private DataGridViewComboBoxColumn clmNetwork;
        private Button btnNetworks;
        private Button btnOpen;
        private Button btnAddContact;
        private Button btnEditContact;
        private Button btnToggleDone;
        private Label lblContactHint;

        public ucCustomerCrm()
        {
            RightToLeft = RightToLeft.Yes;
            BackColor = Surface;
            // خود کنترل اسکرول می‌شود تا روی مانیتورهای کوتاه همه کارت‌ها
            // دیده شوند.
            AutoScroll = true;
            Dock = DockStyle.Fill;
            Padding = new Padding(8);
            BuildCards();
        }

        /// کارت‌ها به‌صورت Top مرتب می‌شوند (ترتیب افزودن: ارتباط ← شبکه اجتماعی ←
        /// پرونده، چون Dock.Top آخرین افزوده را بالاترین می‌نشاند).
        private void BuildCards()
        {
            // DropDown style lets the user type free text, so the list items are only suggestions.
            // MaxLength bounds what can be typed.
            cmbCategory = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown, RightToLeft = RightToLeft.Yes, MaxLength = 50 };
            cmbSource = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown, RightToLeft = RightToLeft.Yes, MaxLength = 100 };
            txtPreferred = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 200 };
            txtNotes = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 1000 };

            cardProfile = CheckFormKit.Card("پرونده مشتری‌مداری", null, CheckFormKit.Accent);
            cardProfile.Dock = DockStyle.Top;
            cardProfile.Height = 196;

            cardSocial = CheckFormKit.Card("شبکه‌های اجتماعی مشتری",
                new Label { Text = "Delete: حذف ردیف" }, CheckFormKit.Teal);
            cardSocial.Dock = DockStyle.Top;
            cardSocial.Height = 244;
            grdSocial = CheckFormKit.Grid();
            // Turns on in-place editing and adding and deleting rows for this grid. The contacts
            // grid keeps whatever CheckFormKit.Grid sets.
            grdSocial.ReadOnly = false;
            grdSocial.AllowUserToAddRows = true;
            grdSocial.AllowUserToDeleteRows = true;
            grdSocial.SelectionMode = DataGridViewSelectionMode.CellSelect;
            // EditOnEnter starts editing as soon as a cell is entered. StandardTab false makes Tab
            // move between cells instead of leaving the grid.
            grdSocial.EditMode = DataGridViewEditMode.EditOnEnter;
            grdSocial.StandardTab = false;
            // Each cell stores the network Id and shows its Title. The DataSource is assigned
            // later by BindNetworkColumn, so it changes whenever the grid is refilled.
            clmNetwork = new DataGridViewComboBoxColumn
            {
                Name = "clmNetwork",
                HeaderText = "شبکه اجتماعی",
                Width = 170,
                FlatStyle = FlatStyle.Flat,
                DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox,
                MaxDropDownItems = 12,
                DisplayMember = "Title",
                ValueMember = "Id",
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            grdSocial.Columns.Add(clmNetwork);
            // متن راهنما در سلول خالی ستون شبکه.
            grdSocial.CellPainting += delegate (object s, DataGridViewCellPaintingEventArgs e)
            {
                // Only data cells of the network column get the placeholder; header cells have
                // RowIndex -1.
                if (e.RowIndex < 0 || e.ColumnIndex != clmNetwork.Index)
                {
                    return;
                }
                // Cells that already hold a network are left to normal painting.
                if (e.Value != null && e.Value != DBNull.Value)
                {
                    return;
                }
                // The default cell (background, border, drop-down button) is painted first, and
                // the hint text is drawn over it.
                e.Paint(e.CellBounds, DataGridViewPaintParts.All);
                // The hint skips the drop-down button area at the cell's left edge plus 4 px, and
                // loses 8 px more on the right, clamped at zero. If the scroll arrow is 17 px
                // wide, arrow is 21 and a 170-px cell gets a 141-px hint area.
                int arrow = System.Windows.Forms.SystemInformation.HorizontalScrollBarArrowWidth + 4;
                Rectangle hint = new Rectangle(e.CellBounds.X + arrow, e.CellBounds.Y,
                    Math.Max(0, e.CellBounds.Width - arrow - 8), e.CellBounds.Height);
                // When the column has no choices, the hint asks the user to define networks first
                // instead of asking them to pick one.
                string placeholder = NetworkChoices() == 0 ? "ابتدا شبکه‌ها را تعریف کنید" : "انتخاب شبکه ...";
                TextRenderer.DrawText(e.Graphics, placeholder, e.CellStyle.Font, hint,
                    CheckFormKit.Muted, TextFormatFlags.RightToLeft | TextFormatFlags.Right
                        | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                // Handled stops the grid from painting the cell again over the hint.
                e.Handled = true;
            };
            // کلیک روی ستون شبکه لیست‌کشویی را باز می‌کند.
            grdSocial.CellClick += delegate (object s, DataGridViewCellEventArgs e)
            {
                if (e.RowIndex < 0 || e.ColumnIndex != clmNetwork.Index)
                {
                    return;
                }
                // With an empty list there is nothing to drop down, so the user is offered the
                // network manager instead.
                if (NetworkChoices() == 0)
                {
                    if (AppMessageBox.Show("هنوز شبکه اجتماعی فعالی تعریف نشده است.\nالان تعریف می‌کنید؟", "شبکه‌های اجتماعی",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        ManageNetworks();
                    }
                    return;
                }
                // BeginEdit creates the editing control, and setting DroppedDown opens the list on
                // a single click. The cast is checked because the editing control might not be a
                // ComboBox.
                grdSocial.BeginEdit(false);
                ComboBox box = grdSocial.EditingControl as ComboBox;
                if (box != null)
                {
                    box.DroppedDown = true;
                }
            };
            CheckFormKit.AddColumn(grdSocial, "clmAccount", "شناسه / شماره / آدرس حساب", 280);
            CheckFormKit.AddColumn(grdSocial, "clmNote", "توضیح", 200).AutoSizeMode =
                DataGridViewAutoSizeColumnMode.Fill;
            // Handling DataError with ThrowException false stops grid data errors, such as a cell
            // value missing from the combo column's list, from raising an exception.
            grdSocial.DataError += delegate (object s, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
            grdSocial.CellFormatting += delegate (object s, DataGridViewCellFormattingEventArgs e)
            {
                // Only the account column is reformatted.
                if (e.RowIndex < 0 || e.ColumnIndex < 0 || grdSocial.Columns[e.ColumnIndex].Name != "clmAccount")
                {
                    return;
                }
                if (e.Value == null)
                {
                    return;
                }
                DataGridViewCell cur = grdSocial.CurrentCell;
                // The cell being edited is skipped, so the editor shows the raw text without the
                // added marks.
                if (grdSocial.IsCurrentCellInEditMode && cur.RowIndex == e.RowIndex && cur.ColumnIndex == e.ColumnIndex)
                {
                    return;
                }
                string raw = Convert.ToString(e.Value);
                if (raw.Length > 0)
                {
                    // Wrapping the text in Unicode LEFT-TO-RIGHT EMBEDDING (U+202A) and POP
                    // DIRECTIONAL FORMATTING (U+202C) makes IDs, numbers and URLs read left to
                    // right inside the RTL grid. Only the displayed value changes; the cell value
                    // stays raw.
                    e.Value = "\u202A" + raw + "\u202C";
                    e.FormattingApplied = true;
                }
            };
            grdSocial.KeyDown += delegate (object s, KeyEventArgs e)
            {
                // Delete removes the whole row only when no cell is being edited, so inside an
                // editor the key still deletes text. The new-row placeholder cannot be removed.
                if (e.KeyCode == Keys.Delete && !grdSocial.IsCurrentCellInEditMode
                    && grdSocial.CurrentRow != null && !grdSocial.CurrentRow.IsNewRow)
                {
                    grdSocial.Rows.Remove(grdSocial.CurrentRow);
                    e.Handled = true;
                }
            };
            Panel socialBar = ButtonBar();
            btnOpen = CheckFormKit.NewButton("باز کردن حساب", false);
            btnOpen.Width = 130;
            btnOpen.Click += delegate { OpenSelectedAccount(); };
            btnNetworks = CheckFormKit.NewButton("مدیریت شبکه‌های اجتماعی", false);
            btnNetworks.Width = 200;
            btnNetworks.Click += delegate { ManageNetworks(); };
            // The flow runs right to left, so btnNetworks ends up rightmost, with btnOpen to its
            // left.
            AddBarButtons(socialBar, btnNetworks, btnOpen);
            Panel socialBody = CheckFormKit.CardBody(cardSocial);
            socialBody.Controls.Add(grdSocial);
            socialBody.Controls.Add(socialBar);

            // Passed to the card as its header extra. UpdateContactButtons sets its text to the
            // unsaved-person hint or to empty.
            lblContactHint = new Label();
            cardContacts = CheckFormKit.Card("سابقه ارتباط و پیگیری", lblContactHint, CheckFormKit.Success);
            cardContacts.Dock = DockStyle.Top;
            cardContacts.Height = 264;
            grdContacts = CheckFormKit.Grid();
            grdContacts.TabStop = false;
            CheckFormKit.AddColumn(grdContacts, "clmDate", "تاریخ", 90);
            CheckFormKit.AddColumn(grdContacts, "clmType", "نوع ارتباط", 120);
            CheckFormKit.AddColumn(grdContacts, "clmSubject", "موضوع", 200).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grdContacts, "clmNext", "پیگیری بعدی", 100);
            CheckFormKit.AddColumn(grdContacts, "clmState", "وضعیت", 100);
            // Header double-clicks have RowIndex -1 and are ignored.
            grdContacts.CellDoubleClick += delegate (object s, DataGridViewCellEventArgs e)
            {
                if (e.RowIndex >= 0)
                {
                    EditContact();
                }
            };
            // Keeps the button states and the toggle caption in step with the selected contact.
            grdContacts.SelectionChanged += delegate { UpdateContactButtons(); };
            Panel contactBar = ButtonBar();
            btnAddContact = CheckFormKit.NewButton("ثبت ارتباط جدید", true);
            btnAddContact.Width = 150;
            btnAddContact.Click += delegate { AddContact(); };
            btnEditContact = CheckFormKit.NewButton("ویرایش", false);
            btnEditContact.Width = 90;
            btnEditContact.Click += delegate { EditContact(); };
            btnToggleDone = CheckFormKit.NewButton("پیگیری انجام شد", false);
            btnToggleDone.Width = 140;
            btnToggleDone.Click += delegate { ToggleDone(); };
            AddBarButtons(contactBar, btnAddContact, btnEditContact, btnToggleDone);
            Panel contactBody = CheckFormKit.CardBody(cardContacts);
            contactBody.Controls.Add(grdContacts);
            contactBody.Controls.Add(contactBar);

            // کارتی که آخر اضافه می‌شود بالاتر قرار می‌گیرد.
            Controls.Add(cardContacts);
            // 8-px spacer panels in the surface color separate the cards.
            Controls.Add(new Panel { Dock = DockStyle.Top, Height = 8, BackColor = Surface });
            Controls.Add(cardSocial);
            Controls.Add(new Panel { Dock = DockStyle.Top, Height = 8, BackColor = Surface });
            Controls.Add(cardProfile);
            // The cards and spacers total 196+8+244+8+264 = 720 px, plus 8 px padding top and
            // bottom = 736. So a minimum of 740 brings up the vertical scrollbar whenever the
            // control is shorter than that.
            AutoScrollMinSize = new Size(0, ContentHeight);
        }

        private static Panel ButtonBar()
        {
            // The bar is white and 50 px high, with a hairline painted along its top edge.
            Panel bar = new Panel { Dock = DockStyle.Bottom, Height = 50, BackColor = Color.White };
            bar.Paint += delegate (object s, PaintEventArgs e)
            {
                using (Pen pen = new Pen(CheckFormKit.Hairline))
                {
                    e.Graphics.DrawLine(pen, 0, 0, bar.Width, 0);
                }
            };
            return bar;
        }

        private static void AddBarButtons(Panel bar, params Button[] buttons)
        {
            // The flow itself stays left-to-right, and FlowDirection.RightToLeft alone places the
            // first button at the right edge. With 7 px top padding, the 36-px buttons end 43 px
            // down in the 50-px bar.
            FlowLayoutPanel flow = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, WrapContents = false,
                RightToLeft = RightToLeft.No, Padding = new Padding(10, 7, 10, 0), BackColor = Color.White
            };
            foreach (Button b in buttons)
            {
                b.Height = 36;
                b.Margin = new Padding(0, 0, 8, 0);
                flow.Controls.Add(b);
            }
            bar.Controls.Add(flow);
        }

        /// فیلدهای پرونده وقتی پهنای بدنه کارت معلوم شد یک بار جا می‌گیرند.
        private void TryPlace()
        {
            if (placed)
            {
                return;
            }
            Panel body = CheckFormKit.CardBody(cardProfile);
            // Before the control is shown, the body width is not meaningful. Placement waits for a
            // later OnVisibleChanged or OnResize with a body at least 400 px wide.
            if (body.Width < 400)
            {
                return;
            }
            placed = true;

            AnchorStyles ar = AnchorStyles.Top | AnchorStyles.Right;
            AnchorStyles arl = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            const int r1 = 8;
            // The second row starts at y = 76.
            const int r2 = r1 + 20 + 38 + 10;
            // w walks from right to left as an X coordinate. For an 800-px body: w = 784, so
            // category sits at 594 (190 wide) and source at 356 (230 wide, ending 8 px before
            // category). Then w = 348 and preferred contact runs from 16 to 348. Notes span 16 to
            // 784 on the second row.
            int w = body.Width - 16;
            w -= 190;
            CheckFormKit.PlaceField(body, "طبقه‌بندی مشتری", cmbCategory, w, 190, r1, ar);
            w -= 238;
            CheckFormKit.PlaceField(body, "نحوه آشنایی", cmbSource, w, 230, r1, ar);
            w -= 8;
            CheckFormKit.PlaceField(body, "روش و زمان مناسب تماس", txtPreferred, 16, w - 16, r1, arl);
            CheckFormKit.PlaceField(body, "یادداشت مشتری‌مداری (سلیقه، حساسیت‌ها، قول‌ها و ...)", txtNotes, 16, body.Width - 32, r2, arl);

            // Tab order follows the visual order: profile, then social, then contacts, and within
            // the profile from right to left, then notes.
            cardProfile.TabIndex = 0;
            cardSocial.TabIndex = 1;
            cardContacts.TabIndex = 2;
            cmbCategory.TabIndex = 0;
            cmbSource.TabIndex = 1;
            txtPreferred.TabIndex = 2;
            txtNotes.TabIndex = 3;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                // PerformLayout gives the docked card bodies their real widths before TryPlace
                // measures them. Scrolling is then reset to the top each time the control is
                // shown.
                PerformLayout();
                TryPlace();
                AutoScrollPosition = new Point(0, 0);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Covers the case where the body was still too narrow when the control first became
            // visible.
            TryPlace();
        }

        private void EnsureNetworks(bool reload = false)
        {
            // reload = true forces a new read after the network manager changed data.
            if (networksLoaded && !reload)
            {
                return;
            }
            try
            {
                networks = CrmDb.GetNetworks(false);
                networksLoaded = true;
                // The suggestion lists are refreshed together with the networks. Any exception
                // here, even after networksLoaded was set, turns the flag back to false.
                FillSuggestions(cmbCategory, "Category", CrmDb.DefaultCategories);
                FillSuggestions(cmbSource, "Source", new string[0]);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن شبکه‌های اجتماعی (CRM)");
                networksLoaded = false;
            }
        }

        /// لیست پیشنهادی کنار کنترل متن (ادیت‌بل است و آزاد هم تایپ می‌شود).
        private static void FillSuggestions(ComboBox box, string column, IEnumerable<string> defaults)
        {
            // The current text is saved and restored around clearing the items, so a typed or
            // loaded value survives the refill.
            string keep = box.Text;
            // Defaults come first, then previous values in their returned order. Exact-string
            // duplicates are skipped.
            List<string> items = defaults.ToList();
            foreach (string value in CrmDb.PreviousValues(column))
            {
                if (!items.Contains(value))
                {
                    items.Add(value);
                }
            }
            box.Items.Clear();
            box.Items.AddRange(items.ToArray());
            box.Text = keep;
        }

        /// لیست انتخاب ستون: همهٔ شبکه‌های فعال + شبکه‌های غیرفعال که رکوردی
        /// به آن‌ها گره خورده (تا انتخاب موجود از دست نرود).
        private void BindNetworkColumn(IEnumerable<int> usedIds)
        {
            HashSet<int> used = new HashSet<int>(usedIds);
            // Inactive networks stay in the list only when a row uses them, so an existing cell
            // value still has a matching item to display.
            clmNetwork.DataSource = networks.Where(n => n.IsActive || used.Contains(n.Id)).ToList();
        }

        private int NetworkChoices()
        {
            List<SocialNetwork> list = clmNetwork.DataSource as List<SocialNetwork>;
            // Returns 0 before the first bind or when the DataSource is not a List<SocialNetwork>.
            return list != null ? list.Count : 0;
        }

        private void ManageNetworks()
        {
            bool changed;
            using (frmCrmNetworks frm = new frmCrmNetworks())
            {
                frm.ShowDialog(FindForm());
                // Changed is read inside the using block, before the dialog is disposed.
                changed = frm.Changed;
            }
            if (!changed)
            {
                return;
            }
            // ردیف‌های فعلی حفظ و با لیست تازهٔ شبکه‌ها دوباره نمایش داده می‌شوند.
            List<CustomerSocial> accounts = AccountRows();
            // AccountRows must run first: FillSocialGrid clears the grid, and the grid rows are
            // the only copy of unsaved edits.
            EnsureNetworks(true);
            BindNetworkColumn(accounts.Select(r => r.NetworkId));
            FillSocialGrid(accounts);
        }

        private List<CustomerSocial> AccountRows()
        {
            List<CustomerSocial> list = new List<CustomerSocial>();
            foreach (DataGridViewRow row in grdSocial.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }
                int networkId = 0;
                object net = row.Cells["clmNetwork"].Value;
                // An empty or non-numeric network cell becomes NetworkId 0.
                if (net == null || !int.TryParse(Convert.ToString(net), out networkId))
                {
                    networkId = 0;
                }
                // Convert.ToString turns empty cells into empty strings, so Account and Note are
                // never null here.
                list.Add(new CustomerSocial
                {
                    CustomerId = customerId,
                    NetworkId = networkId,
                    Account = Convert.ToString(row.Cells["clmAccount"].Value),
                    Note = Convert.ToString(row.Cells["clmNote"].Value)
                });
            }
            return list;
        }

        private void FillSocialGrid(IEnumerable<CustomerSocial> accounts)
        {
            grdSocial.Rows.Clear();
            foreach (CustomerSocial a in accounts)
            {
                int i = grdSocial.Rows.Add();
                DataGridViewRow row = grdSocial.Rows[i];
                // A NetworkId of 0 or less leaves the cell empty, so the placeholder hint shows.
                if (a.NetworkId > 0)
                {
                    row.Cells["clmNetwork"].Value = a.NetworkId;
                }
                row.Cells["clmAccount"].Value = a.Account;
                row.Cells["clmNote"].Value = a.Note;
            }
        }

        /// باز کردن حساب ردیف انتخاب‌شده با لینک ساخته‌شده از پیشوند شبکه + حساب.
        private void OpenSelectedAccount()
        {
            // EndEdit commits a pending edit, so a just-chosen network or a just-typed account is
            // read.
            grdSocial.EndEdit();
            DataGridViewRow row = grdSocial.CurrentRow;
            if (row == null || row.IsNewRow)
            {
                AppMessageBox.Show("ردیف حساب را انتخاب کنید.", "باز کردن حساب", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            int networkId;
            // If parsing fails, networkId stays 0. If no network matches, BuildLink gets an empty
            // prefix and can only use the account text.
            int.TryParse(Convert.ToString(row.Cells["clmNetwork"].Value), out networkId);
            SocialNetwork network = networks.FirstOrDefault(n => n.Id == networkId);
            string url = CrmDb.BuildLink(network != null ? network.UrlPrefix : "",
                Convert.ToString(row.Cells["clmAccount"].Value));
            // An empty result means BuildLink could not make a link from the prefix and account.
            if (url.Length == 0)
            {
                AppMessageBox.Show("برای این شبکه «پیشوند لینک» تعریف نشده و حساب هم آدرس کامل نیست.\n"
                    + "پیشوند را در «مدیریت شبکه‌های اجتماعی» وارد کنید.", "باز کردن حساب", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                // Process.Start with a URL hands it to the system's default handler. Any failure
                // is logged and shown along with the URL.
                System.Diagnostics.Process.Start(url);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "باز کردن حساب شبکه اجتماعی");
                AppMessageBox.Show("آدرس باز نشد:\n" + url, "باز کردن حساب", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void LoadContacts()
        {
            // The grid is cleared first, so an unsaved person shows an empty list and only the
            // buttons are updated.
            grdContacts.Rows.Clear();
            if (customerId <= 0)
            {
                UpdateContactButtons();
                return;
            }
            List<CrmContact> contacts;
            try
            {
                contacts = CrmDb.GetContacts(customerId);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن ارتباط‌های مشتری");
                // A read failure is logged and shown as an empty list instead of an error.
                contacts = new List<CrmContact>();
            }
            DateTime today = clsDateInput.Today;
            foreach (CrmContact c in contacts)
            {
                // No follow-up date shows a dash. Done takes priority over overdue. Otherwise
                // dates are compared without time: a follow-up due yesterday is overdue, one due
                // today is open.
                string state = c.NextDate == null ? "—"
                    : c.IsDone ? "انجام شد" : (c.NextDate.Value.Date < today ? "عقب‌افتاده" : "باز");
                int i = grdContacts.Rows.Add(
                    clsPublic.ConvertEnglishDateToPersianDate(c.Date),
                    c.ContactType, c.Subject,
                    c.NextDate == null ? "" : clsPublic.ConvertEnglishDateToPersianDate(c.NextDate.Value),
                    state);
                DataGridViewRow row = grdContacts.Rows[i];
                // The Tag keeps the CrmContact, and SelectedContact reads it back for edit and
                // toggle.
                row.Tag = c;
                // Colours are chosen by comparing the state text set just above; the open state
                // keeps the default colour.
                if (state == "عقب‌افتاده")
                {
                    row.Cells["clmState"].Style.ForeColor = CheckFormKit.Danger;
                }
                else if (state == "انجام شد")
                {
                    row.Cells["clmState"].Style.ForeColor = CheckFormKit.Success;
                }
            }
            UpdateContactButtons();
        }

        private CrmContact SelectedContact
        {
            get { return grdContacts.CurrentRow == null ? null : grdContacts.CurrentRow.Tag as CrmContact; }
        }

        private void UpdateContactButtons()
        {
            bool saved = customerId > 0;
            CrmContact c = SelectedContact;
            btnAddContact.Enabled = saved;
            btnEditContact.Enabled = c != null;
            // Toggling only applies to contacts that have a follow-up date. The caption switches
            // to reopen when the selected contact is done.
            btnToggleDone.Enabled = c != null && c.NextDate != null;
            btnToggleDone.Text = c != null && c.IsDone ? "باز کردن مجدد پیگیری" : "پیگیری انجام شد";
            lblContactHint.Text = saved ? "" : "ثبت ارتباط بعد از ذخیره شدن شخص ممکن است";
        }

        private void AddContact()
        {
            if (customerId <= 0)
            {
                return;
            }
            // A new contact needs the saved id. The list reloads only when the dialog reports a
            // save.
            using (frmCrmContact frm = new frmCrmContact(customerId, customerName))
            {
                frm.ShowDialog(FindForm());
                if (frm.Saved)
                {
                    LoadContacts();
                }
            }
        }

        private void EditContact()
        {
            CrmContact c = SelectedContact;
            if (c == null)
            {
                return;
            }
            using (frmCrmContact frm = new frmCrmContact(c))
            {
                frm.ShowDialog(FindForm());
                if (frm.Saved)
                {
                    LoadContacts();
                }
            }
        }

        private void ToggleDone()
        {
            CrmContact c = SelectedContact;
            if (c == null)
            {
                return;
            }
            try
            {
                // IsDone is flipped in the database. LoadContacts then rebuilds the rows from the
                // database rather than changing c.
                CrmDb.SetDone(c.Id, !c.IsDone);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "تغییر وضعیت پیگیری");
                AppMessageBox.Show("وضعیت پیگیری تغییر نکرد:\n" + ex.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            LoadContacts();
        }

        /// حالت فرم جدید و پاک‌سازی.
        public void Clear()
        {
            customerId = 0;
            customerName = "";
            EnsureNetworks(false);
            // With no used ids, the column offers only active networks.
            BindNetworkColumn(new int[0]);
            // The chained assignment sets all four fields to the empty string.
            cmbCategory.Text = cmbSource.Text = txtPreferred.Text = txtNotes.Text = "";
            FillSocialGrid(new CustomerSocial[0]);
            LoadContacts();
        }

        /// نمایش شخص موجود. name فقط برای یادآوری در ثبت ارتباط است.
        public void LoadCustomer(long id, string name)
        {
            customerId = id;
            // A null name is stored as an empty string.
            customerName = name ?? "";
            EnsureNetworks(false);
            CrmProfile profile;
            List<CustomerSocial> accounts;
            try
            {
                profile = CrmDb.GetProfile(id);
                accounts = CrmDb.GetSocial(id);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن اطلاعات CRM شخص");
                // On a read failure, an empty profile is used, so the fields are cleared instead
                // of keeping the previous person's values.
                profile = new CrmProfile { CustomerId = id, Category = "", Source = "", PreferredContact = "", Notes = "" };
                accounts = new List<CustomerSocial>();
            }
            cmbCategory.Text = profile.Category;
            cmbSource.Text = profile.Source;
            txtPreferred.Text = profile.PreferredContact;
            txtNotes.Text = profile.Notes;
            // The column is bound before the grid is filled, so each stored network id finds its
            // item when displayed.
            BindNetworkColumn(accounts.Select(a => a.NetworkId));
            FillSocialGrid(accounts);
            LoadContacts();
        }

        /// خطای اعتبارسنجی (حساب بدون شبکه/شبکه بدون حساب)؛ null یعنی مشکلی نیست.
        public string Validate()
        {
            // Commits the cell being edited so its value is included in the check.
            grdSocial.EndEdit();
            foreach (DataGridViewRow row in grdSocial.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }
                // An account that is only whitespace counts as missing.
                bool hasAccount = !string.IsNullOrWhiteSpace(Convert.ToString(row.Cells["clmAccount"].Value));
                bool hasNetwork = row.Cells["clmNetwork"].Value != null
                    && Convert.ToString(row.Cells["clmNetwork"].Value).Length > 0;
                if (hasAccount && !hasNetwork)
                {
                    // The offending cell becomes current, so a later FocusSocial puts the user on
                    // it. The row number in the message is 1-based.
                    grdSocial.CurrentCell = row.Cells["clmNetwork"];
                    return "برای حساب ردیف " + clsDigits.Convert((row.Index + 1).ToString()) + " شبکه اجتماعی را انتخاب کنید.";
                }
                if (hasNetwork && !hasAccount)
                {
                    grdSocial.CurrentCell = row.Cells["clmAccount"];
                    return "برای شبکه ردیف " + clsDigits.Convert((row.Index + 1).ToString()) + " شناسه یا آدرس حساب را وارد کنید.";
                }
            }
            // Rows empty in both columns pass, so Save may still send such rows.
            return null;
        }

        public void FocusSocial()
        {
            grdSocial.Focus();
        }

        /// ذخیره پروفایل و لیست حساب‌های اجتماعی. id<=0 (فرم جدید) هیچ کاری
        /// نمی‌کند و true برمی‌گردد.
        public bool Save(long id, string name)
        {
            // The id and name are stored before the id check, so later contact actions use the
            // values given here.
            customerId = id;
            customerName = name ?? "";
            if (id <= 0)
            {
                return true;
            }
            // Commits a pending grid edit before the rows are read by AccountRows.
            grdSocial.EndEdit();
            try
            {
                CrmDb.SaveProfile(new CrmProfile
                {
                    CustomerId = id,
                    Category = cmbCategory.Text,
                    Source = cmbSource.Text,
                    PreferredContact = txtPreferred.Text,
                    Notes = txtNotes.Text
                });
                // Sends every non-placeholder row, including ones with NetworkId 0 and an empty
                // account.
                CrmDb.SaveSocial(id, AccountRows());
                return true;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره اطلاعات CRM شخص");
                // Any exception from either call is logged, shown and turned into false. Since the
                // profile is written first, a failure while saving accounts happens after
                // SaveProfile has returned.
                AppMessageBox.Show("شخص ذخیره شد ولی اطلاعات شبکه‌های اجتماعی و CRM ذخیره نشد:\n" + ex.Message,
                    "CRM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }
    }
}
