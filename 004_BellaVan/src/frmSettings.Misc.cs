/*
 * Runs two settings areas of the settings form: point-of-sale device search, connection test and
 * save, plus a scale tab built entirely in code. Device search and connection test run on a
 * thread-pool task. Their continuations skip work when the form is disposed and otherwise switch
 * back to the UI thread with BeginInvoke before touching controls. The scale tab is created by
 * AddScaleTab, which inserts it after tabPage2 and wires a five-second timer and the
 * clsScaleImport.Changed event to ScaleRefresh. ScaleRefresh reads links, counts and recent
 * imports in the background, then ScaleShow rebuilds both grids while keeping the selected row and
 * scroll position. ScaleButtonsState gates every scale button on scaleEditable and the current
 * grid selections.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Classes.PcPos;
using BellaVan.Classes.Scale;

namespace BellaVan
{
    public partial class frmSettings : frmJaltelin
    {
        // ---------------------------------------------------------- دستگاه پوز ----

        private void PcPosScan()
        {
            // The button stays disabled until the continuation re-enables it, so a second search
            // cannot overlap a running one.
            btnPcPosScan.Enabled = false;
            lblPcPosStatus.Text = "در حال جستجوی دستگاه‌ها در شبکه و پورت‌های سریال و تشخیص نوع آن‌ها... (چند ثانیه صبر کنید)";
            // ContinueWith gives no UI-thread guarantee, so every control access inside it goes
            // through BeginInvoke; the IsDisposed check drops the result when the form has already
            // closed.
            Task.Run(() => PcPosDiscovery.Detect()).ContinueWith(t =>
            {
                if (IsDisposed) { return; }
                BeginInvoke(new Action(() =>
                {
                    btnPcPosScan.Enabled = true;
                    // A faulted task is treated as an empty result, so it falls through to the
                    // "nothing found" message; reading t.Result on a faulted task would rethrow
                    // instead.
                    var found = t.IsFaulted ? new List<PcPosFound>() : t.Result;
                    cmbPcPosFound.Items.Clear();
                    foreach (var f in found) { cmbPcPosFound.Items.Add(f); }

                    // Only entries with a ProviderKey count as recognized; the first of them is
                    // selected, and when more than one exists the status also says that others are
                    // in the list.
                    var recognized = found.FirstOrDefault(f => f.ProviderKey != null);
                    var recognizedCount = found.Count(f => f.ProviderKey != null);
                    if (recognized != null)
                    {
                        cmbPcPosFound.SelectedItem = recognized;
                        lblPcPosStatus.Text = "«" + recognized.Display + "» شناسایی و انتخاب شد."
                                              + (recognizedCount > 1 ? " دستگاه‌های دیگر هم در فهرست «دستگاه شناسایی‌شده» هستند." : "")
                                              + " برای ثبت، تنظیمات را ذخیره کنید.";
                    }
                    else if (found.Count > 0)
                    {
                        // Open ports with no recognized provider still fill the list, and the user
                        // must pick one and set the provider by hand.
                        lblPcPosStatus.Text = "پورت باز پیدا شد ولی نوع دستگاه شناخته نشد؛ از فهرست «دستگاه شناسایی‌شده» انتخاب کنید و شرکت را دستی تعیین کنید.";
                        SearchPopup.Open(cmbPcPosFound);
                    }
                    else
                    {
                        lblPcPosStatus.Text = "دستگاهی پیدا نشد. از روشن بودن دستگاه و اتصال کابل یا شبکه آن مطمئن شوید یا آدرس را دستی وارد کنید.";
                    }
                }));
            });
        }

        /// <summary>
        /// Tests either the typed host and port or, when no host is typed, the serial port of the
        /// entry selected in the found list.
        /// </summary>
        private void PcPosTest()
        {
            var host = txtPcPosHost.Text.Trim();
            var provider = cmbPcPosProvider.SelectedItem as PcPosProvider;
            // A typed host wins: the selected entry's ComPort is used only when the host box is
            // empty. With host "" and a selected entry on COM3, serial is "COM3". With any host
            // typed, serial stays null.
            var serial = host.Length == 0 && cmbPcPosFound.SelectedItem is PcPosFound sel ? sel.ComPort : null;
            if (!int.TryParse(txtPcPosPort.Text, out var port))
            {
                port = 0;
            }
            // An unparsable, zero or negative port falls back to the provider's DefaultPort. With
            // no provider selected it stays as parsed, or 0. Example: port text "abc" with a
            // provider whose default is 8888 gives 8888.
            if (port <= 0 && provider != null) { port = provider.DefaultPort; }
            if (host.Length == 0 && serial == null)
            {
                lblPcPosStatus.Text = "آدرس IP را وارد کنید یا پورت سریال را از فهرست «دستگاه شناسایی‌شده» انتخاب کنید.";
                return;
            }
            var where = serial ?? (host + ":" + port);
            // The key is read here on the UI thread so the background task does not touch the
            // combo box.
            var providerKey = provider?.Key;
            btnPcPosTest.Enabled = false;
            lblPcPosStatus.Text = "در حال تست اتصال...";
            Task.Run(() => PcPosDiscovery.Test(providerKey, host, port, serial)).ContinueWith(t =>
            {
                if (IsDisposed) { return; }
                BeginInvoke(new Action(() =>
                {
                    btnPcPosTest.Enabled = true;
                    // A faulted test and a false result both show the failure message.
                    lblPcPosStatus.Text = !t.IsFaulted && t.Result
                        ? "اتصال به " + where + " برقرار است."
                        : "اتصال به " + where + " برقرار نشد.";
                }));
            });
        }

        private void SavePcPosSettings()
        {
            try
            {
                // PcPosStoreCurrent runs before Links is assigned, so anything it updates in
                // pcPosLinks is in place when Save writes.
                PcPosStoreCurrent();
                PcPosSettings.Enabled = chkPcPosEnabled.Checked;
                PcPosSettings.Links = pcPosLinks;
                PcPosSettings.Save();
            }
            catch (Exception ex)
            {
                // Any exception from storing or saving is shown in a message box and swallowed,
                // and the form stays open.
                AppMessageBox.Show("تنظیم PcPos ذخیره نشد:\n" + ex.Message, "اخطار...",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        // ----------------------------------------------------------- ترازو ----

        /// <summary>
        /// باز کردن فرم تنظیمات و رفتن مستقیم به تب ترازو.
        /// </summary>
        internal static void OpenScale(Form owner)
        {
            // Each call opens a new, non-modal settings window.
            var frm = new frmSettings();
            frm.Shown += (s, e) =>
            {
                // Selecting the tab is deferred to Shown. If tabScale was never created or added,
                // the form simply opens on its default tab.
                if (frm.tabScale != null && frm.tab.TabPages.Contains(frm.tabScale))
                {
                    frm.tab.SelectedTab = frm.tabScale;
                }
            };
            if (owner != null) { frm.Show(owner); } else { frm.Show(); }
        }

        // ------------------------------------------------ تب و رابط ترازو -----

        private void AddScaleTab()
        {
            // The page copies tabSmsSetting's background so it matches the other tabs.
            tabScale = new TabPage
            {
                Name = "tabScale",
                Text = "ترازو",
                AutoScroll = true,
                AutoScrollMargin = new Size(0, 12),
                BackColor = tabSmsSetting.BackColor,
                Padding = new Padding(3),
                RightToLeft = RightToLeft.Yes
            };

            // اتصال به پایگاه داده ترازوها (اضافه کردن / حذف کردن) فقط بر عهده کاربر اصلی است؛
            // بقیه فقط می بینند و فاکتوری که ترازو صادر کرده در همین برنامه ثبت می شود.
            try { scaleEditable = clsAccess.IsMain; } catch { scaleEditable = false; }

            cardScaleLinks = new SettingsCard
            {
                Title = "ترازوهای فروشگاهی (صدر، محک...) — ثبت خودکار فاکتور ترازو",
                Name = "cardScaleLinks",
                BackColor = Color.White,
                RightToLeft = RightToLeft.Yes
            };
            // Fixed layout: this card spans 12 to 384 vertically, and the imports card is placed
            // 12 pixels under its Bottom, at 396.
            cardScaleLinks.SetBounds(12, 12, 806, 372);
            cardScaleLinks.AccentColor = Color.FromArgb(13, 148, 136);

            var hint1 = ScaleHint(cardScaleLinks, 46, 38);
            // The hint depends on scaleEditable. Users who cannot edit get the restriction notice
            // in the warning color.
            hint1.Text = scaleEditable
                ? "فاکتوری که ترازو صادر می‌کند هر ۳۰ ثانیه خودکار در همین برنامه «فاکتور فروش» با سند حسابداری و دریافت نقد / کارت می‌شود و مرجوعی ترازو «برگشت از فروش». کالا با کد (یا بارکد) پیدا می‌شود؛ هر فاکتور فقط یک بار ثبت می‌شود، حتی اگر چند کامپیوتر برنامه باز باشد."
                : "فقط کاربر اصلی (اولین کاربر تعریف‌شده) می‌تواند ترازو تعریف یا اصلاح کند.";
            if (!scaleEditable) { hint1.ForeColor = ScaleWarn; }

            btnScaleAdd = UiKit.Button("افزودن ترازو", true, false);
            btnScaleEdit = UiKit.Button("اصلاح", false, false);
            btnScaleDelete = UiKit.Button("حذف", false, true);
            btnScaleRun = UiKit.Button("دریافت همین حالا", false, false);
            btnScalePush = UiKit.Button("ارسال نام و قیمت به ترازو", false, false);

            // Buttons stack vertically in a panel at the card's left. The grid is then laid out to
            // the panel's right.
            var panel1 = ScaleButtons(cardScaleLinks, 90, btnScaleAdd, btnScaleEdit, btnScaleDelete, btnScaleRun, btnScalePush);

            grdScaleLinks = UiKit.Grid();
            grdScaleLinks.Columns.Add(UiKit.TextColumn("colTitle", "نام", 22f));
            grdScaleLinks.Columns.Add(UiKit.TextColumn("colBrand", "برند", 16f));
            grdScaleLinks.Columns.Add(UiKit.TextColumn("colWhere", "سرور / بانک", 26f));
            grdScaleLinks.Columns.Add(UiKit.TextColumn("colToday", "امروز", 9f));
            grdScaleLinks.Columns.Add(UiKit.TextColumn("colPending", "معطل", 9f));
            grdScaleLinks.Columns.Add(UiKit.TextColumn("colState", "آخرین دریافت", 40f));
            // The grid starts 8 pixels right of the button panel and ends at x = 782 (790 − 8),
            // whatever the panel's width.
            grdScaleLinks.SetBounds(panel1.Right + 8, 90, 790 - panel1.Right - 8, 230);
            grdScaleLinks.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // RowIndex −1 is the header row, so double-clicking a column header does not open the
            // editor.
            grdScaleLinks.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) { ScaleEdit(); } };
            // Selection changes in either grid re-evaluate which buttons are enabled.
            grdScaleLinks.SelectionChanged += (s, e) => ScaleButtonsState();
            cardScaleLinks.Controls.Add(grdScaleLinks);

            // The status label sits at 326, just under the grid, which ends at 90 + 230 = 320.
            lblScaleStatus = ScaleHint(cardScaleLinks, 326, 36);

            cardScaleImports = new SettingsCard
            {
                Title = "فاکتورهای دریافت‌شده از ترازو (معطل‌ها اول)",
                Name = "cardScaleImports",
                BackColor = Color.White,
                RightToLeft = RightToLeft.Yes
            };
            cardScaleImports.SetBounds(12, cardScaleLinks.Bottom + 12, 806, 420);
            cardScaleImports.AccentColor = Color.FromArgb(37, 99, 235);

            var hint2 = ScaleHint(cardScaleImports, 46, 38);
            hint2.Text = "«معطل» یعنی کالای آن فاکتور در برنامه پیدا نشد یا ثبت با خطا برگشت؛ علت را بخوانید، کد کالا را در تعریف کالا درست کنید — خودکار دوباره ثبت می‌شود. اگر خودتان دستی ثبتش کرده‌اید «کنار گذاشتن» را بزنید.";

            btnScaleOpen = UiKit.Button("مشاهده فاکتور", false, false);
            btnScaleSkip = UiKit.Button("کنار گذاشتن معطل", false, false);
            var btnRefresh = UiKit.Button("بازخوانی فهرست", false, false);
            var panel2 = ScaleButtons(cardScaleImports, 90, btnScaleOpen, btnScaleSkip, btnRefresh);

            grdScaleImports = UiKit.Grid();
            grdScaleImports.Columns.Add(UiKit.TextColumn("colWhen", "زمان", 17f));
            grdScaleImports.Columns.Add(UiKit.TextColumn("colKind", "نوع", 9f));
            grdScaleImports.Columns.Add(UiKit.TextColumn("colScale", "ترازو / فاکتور", 14f));
            grdScaleImports.Columns.Add(UiKit.TextColumn("colAmount", "مبلغ", 13f));
            grdScaleImports.Columns.Add(UiKit.TextColumn("colResult", "نتیجه", 47f));
            grdScaleImports.SetBounds(panel2.Right + 8, 90, 790 - panel2.Right - 8, 316);
            grdScaleImports.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            grdScaleImports.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) { ScaleOpenImport(); } };
            grdScaleImports.SelectionChanged += (s, e) => ScaleButtonsState();
            // The tooltip shows the stored message with its line breaks, while the cell text for
            // pending rows has newlines flattened to spaces.
            grdScaleImports.CellToolTipTextNeeded += (s, e) =>
            {
                if (e.RowIndex >= 0 && grdScaleImports.Rows[e.RowIndex].Tag is ScaleImportRow line)
                {
                    e.ToolTipText = clsDigits.Convert(line.Message);
                }
            };
            cardScaleImports.Controls.Add(grdScaleImports);

            tabScale.Controls.Add(cardScaleLinks);
            tabScale.Controls.Add(cardScaleImports);

            btnScaleAdd.Click += (s, e) => ScaleAdd();
            btnScaleEdit.Click += (s, e) => ScaleEdit();
            btnScaleDelete.Click += (s, e) => ScaleDelete();
            btnScaleRun.Click += (s, e) =>
            {
                // RunNow(false) starts a receive cycle and RunNow(true) starts the name-and-price
                // push. Only the status text changes here; the grids update later through the
                // Changed event or the timer.
                clsScaleImport.RunNow(false);
                lblScaleStatus.Text = "دریافت شروع شد...";
            };
            btnScalePush.Click += (s, e) =>
            {
                clsScaleImport.RunNow(true);
                lblScaleStatus.Text = "ارسال نام و قیمت کالاها به ترازو شروع شد...";
            };
            btnScaleOpen.Click += (s, e) => ScaleOpenImport();
            btnScaleSkip.Click += (s, e) => ScaleSkip();
            btnRefresh.Click += (s, e) => ScaleRefresh();

            // The pages are rebuilt as a list so the scale tab lands right after tabPage2, or at
            // the end if tabPage2 is absent. For example, [A, tabPage2, C] becomes [A, tabPage2,
            // tabScale, C]; the first tab is then reselected.
            var tabs = tab.TabPages.Cast<TabPage>().ToList();
            var at = tabs.IndexOf(tabPage2);
            tabs.Insert(at < 0 ? tabs.Count : at + 1, tabScale);
            tab.TabPages.Clear();
            tab.TabPages.AddRange(tabs.ToArray());
            tab.SelectedIndex = 0;

            // The timer refreshes only while the scale tab is selected and the form is visible;
            // SelectedIndexChanged starts and stops it.
            scaleTimer = new Timer { Interval = 5000 };
            scaleTimer.Tick += (s, e) =>
            {
                if (tab.SelectedTab == tabScale && Visible) { ScaleRefresh(); }
            };

            // The handler posts to the UI thread whatever thread raises Changed. The handle check
            // avoids BeginInvoke before a window handle exists, which would throw.
            Action changed = () =>
            {
                if (IsHandleCreated && !IsDisposed)
                {
                    BeginInvoke(new Action(() => { if (tab.SelectedTab == tabScale) { ScaleRefresh(); } }));
                }
            };
            clsScaleImport.Changed += changed;

            tab.SelectedIndexChanged += (s, e) =>
            {
                if (tab.SelectedTab == tabScale)
                {
                    // Entering the tab refreshes immediately instead of waiting up to five seconds
                    // for the first tick.
                    ScaleRefresh();
                    scaleTimer.Start();
                }
                else
                {
                    scaleTimer.Stop();
                }
            };

            Disposed += (s, e) =>
            {
                // Unsubscribing on dispose stops Changed from invoking this closed form and
                // keeping it referenced.
                clsScaleImport.Changed -= changed;
                scaleTimer.Dispose();
            };

            // Sets the initial enabled state before any data has loaded.
            ScaleButtonsState();
        }

        private static Label ScaleHint(SettingsCard card, int top, int height)
        {
            var label = new Label
            {
                AutoSize = false,
                BackColor = Color.Transparent,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.TopRight,
                ForeColor = Color.FromArgb(107, 114, 128),
                Font = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, 178)
            };
            // The label spans the card width with 16-pixel margins on each side.
            label.SetBounds(16, top, card.Width - 32, height);
            label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label.Tag = "nosearch";
            card.Controls.Add(label);
            return label;
        }

        private static FlowLayoutPanel ScaleButtons(SettingsCard card, int top, params Button[] buttons)
        {
            var pad = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                BackColor = Color.Transparent,
                RightToLeft = RightToLeft.Yes
            };
            // Panel height grows with the number of buttons passed.
            pad.SetBounds(16, top, AiModelWidth, buttons.Length * AiPanelHeader);
            foreach (var button in buttons)
            {
                button.AutoSize = false;
                // Each button gets a fixed 186 × 32 size with an 8-pixel gap below, so the stack
                // is uniform regardless of caption length.
                button.Width = 186;
                button.Height = 32;
                button.Margin = new Padding(0, 0, 0, 8);
                pad.Controls.Add(button);
            }
            card.Controls.Add(pad);
            return pad;
        }

        private void ScaleButtonsState()
        {
            // Returns without doing anything until AddScaleTab has created the buttons.
            if (btnScaleAdd == null) { return; }
            // A selected link row is needed for edit and delete. Receiving needs only an enabled
            // link, not edit rights, while pushing needs edit rights and an enabled link with
            // PushPrices.
            var hasLink = grdScaleLinks.CurrentRow?.Tag is ScaleLink;
            btnScaleAdd.Enabled = scaleEditable;
            btnScaleEdit.Enabled = btnScaleDelete.Enabled = scaleEditable && hasLink;
            btnScaleRun.Enabled = scaleLinks.Any(l => l.Enabled);
            btnScalePush.Enabled = scaleEditable && scaleLinks.Any(l => l.Enabled && l.PushPrices);
            var line = grdScaleImports.CurrentRow?.Tag as ScaleImportRow;
            // Opening needs a row with a stored invoice id. Setting aside needs edit rights and a
            // row in state 2, the same state ScaleShow paints as pending.
            btnScaleOpen.Enabled = line != null && line.InvoiceId != null;
            btnScaleSkip.Enabled = scaleEditable && line != null && line.State == 2;
        }

        private static string When(DateTime t)
        {
            // The date text comes from clsDateInput, and the time is 24-hour with invariant digits
            // before clsDigits converts the whole string.
            return clsDigits.Convert(clsDateInput.ToText(t) + " " + t.ToString("HH:mm", CultureInfo.InvariantCulture));
        }

        private static string Money(decimal amount)
        {
            // Groups thousands and keeps at most two decimals: 1234.5 gives "1,234.5", 1000 gives
            // "1,000", and 0 gives "0".
            return clsDigits.Convert(amount.ToString("#,0.##", CultureInfo.InvariantCulture));
        }

        private void ScaleRefresh()
        {
            // scaleRefreshing stops timer ticks, Changed events and button clicks from starting
            // overlapping loads. It is cleared only in the UI continuation.
            if (scaleRefreshing || tabScale == null) { return; }
            scaleRefreshing = true;
            // Links, per-link counts and the 200 most recent import rows are read together in one
            // background task, so the grids are filled from a single pass.
            Task.Run(() => new Tuple<List<ScaleLink>, Dictionary<int, Tuple<int, int>>, List<ScaleImportRow>>(
                clsScaleStore.Links(), clsScaleStore.Counts(), clsScaleStore.Recent(200, false)))
                .ContinueWith(t =>
                {
                    if (IsDisposed || !IsHandleCreated) { return; }
                    BeginInvoke(new Action(() =>
                    {
                        scaleRefreshing = false;
                        // On failure the base exception's message is shown in the warning color,
                        // and the grids keep their previous contents.
                        if (t.IsFaulted)
                        {
                            lblScaleStatus.ForeColor = ScaleWarn;
                            lblScaleStatus.Text = "فهرست ترازوها خوانده نشد: " + t.Exception.GetBaseException().Message;
                            return;
                        }
                        ScaleShow(t.Result.Item1, t.Result.Item2, t.Result.Item3);
                    }));
                });
        }

        private void ScaleShow(List<ScaleLink> links, Dictionary<int, Tuple<int, int>> counts, List<ScaleImportRow> rows)
        {
            // The selected ids and scroll offsets are captured before the grids are cleared, so
            // they can be restored after the rebuild.
            var currentLink = grdScaleLinks.CurrentRow?.Tag is ScaleLink selectedLink ? selectedLink.Id : 0;
            var currentImport = grdScaleImports.CurrentRow?.Tag is ScaleImportRow selectedImport ? selectedImport.Id : 0L;
            var scrollLinks = grdScaleLinks.FirstDisplayedScrollingRowIndex;
            var scrollImports = grdScaleImports.FirstDisplayedScrollingRowIndex;

            scaleLinks = links;
            grdScaleLinks.Rows.Clear();
            foreach (var link in links)
            {
                var brand = ScaleBrands.Find(link.Brand);
                // A link with no entry in counts gets null, and both count columns then show 0.
                // Item1 fills the "today" column and Item2 the pending column.
                counts.TryGetValue(link.Id, out var count);
                var ago = !link.Enabled ? "غیرفعال"
                    : link.LastRunAt == null ? "هنوز دریافت نشده"
                    : When(link.LastRunAt.Value) + " — " + clsDigits.Convert(link.LastMessage);
                var r = grdScaleLinks.Rows.Add(link.Title, brand?.Title ?? link.Brand,
                    link.Server + " / " + link.Database, clsDigits.Convert((count?.Item1 ?? 0).ToString()),
                    clsDigits.Convert((count?.Item2 ?? 0).ToString()), ago);
                var row = grdScaleLinks.Rows[r];
                row.Tag = link;
                row.Cells["colWhere"].Style.Font = new Font("Tahoma", 8.5f);
                // A disabled link greys the whole row. A failed last run is warning-colored when
                // pending rows exist and danger-colored otherwise, and a good run uses the OK
                // color.
                if (!link.Enabled) { row.DefaultCellStyle.ForeColor = UiKit.Muted; }
                else if (!link.LastOk) { row.Cells["colState"].Style.ForeColor = count?.Item2 > 0 ? ScaleWarn : UiKit.Danger; }
                else { row.Cells["colState"].Style.ForeColor = ScaleOk; }
                if ((count?.Item2 ?? 0) > 0) { row.Cells["colPending"].Style.ForeColor = ScaleWarn; }
                if (link.Id == currentLink) { grdScaleLinks.CurrentCell = row.Cells[0]; }
            }

            grdScaleImports.Rows.Clear();
            foreach (var line in rows)
            {
                var kind = line.Kind == 'R' ? "مرجوعی" : "فروش";
                // Example: scale 3, receipt 57 gives "ترازو 3 / 57". A receipt number of 0 or less
                // leaves the suffix off.
                var code = "ترازو " + line.ScaleNo + (line.ReceiptNo > 0 ? " / " + line.ReceiptNo : "");
                // State 1 gets a check mark and state 3 shows the message as is. Any other state
                // is shown as pending with its try count and newlines flattened.
                var msg = line.State == 1 ? "✓ " + line.Message
                    : line.State == 3 ? line.Message
                    : "معطل (" + line.Tries + " بار): " + line.Message.Replace("\n", " ");
                var r = grdScaleImports.Rows.Add(When(line.UpdatedAt), kind, clsDigits.Convert(code), Money(line.Amount), clsDigits.Convert(msg));
                var row = grdScaleImports.Rows[r];
                row.Tag = line;
                row.Cells["colResult"].Style.ForeColor = line.State == 1 ? ScaleOk
                    : line.State == 2 ? ScaleWarn : UiKit.Muted;
                if (line.Kind == 'R') { row.Cells["colKind"].Style.ForeColor = UiKit.Danger; }
                if (line.Id == currentImport) { grdScaleImports.CurrentCell = row.Cells[0]; }
            }

            try
            {
                // Saved offsets are checked against the new row counts. Setting the scroll index
                // can still throw InvalidOperationException, for example when the grid has no room
                // to show rows, and that case is ignored.
                if (scrollLinks >= 0 && scrollLinks < grdScaleLinks.RowCount) { grdScaleLinks.FirstDisplayedScrollingRowIndex = scrollLinks; }
                if (scrollImports >= 0 && scrollImports < grdScaleImports.RowCount) { grdScaleImports.FirstDisplayedScrollingRowIndex = scrollImports; }
            }
            catch (InvalidOperationException) { }

            // Precedence: a running cycle first, then the last cycle time with any status text,
            // then a hint that depends on whether an enabled link exists.
            var status = clsScaleImport.Running ? "در حال دریافت..."
                : clsScaleImport.LastCycle != null
                    ? "آخرین دور سرویس: " + When(clsScaleImport.LastCycle.Value)
                      + (clsScaleImport.Status.Length > 0 ? " — " + clsScaleImport.Status : "")
                : links.Any(l => l.Enabled) ? "سرویس ترازو چند ثانیه بعد از باز شدن برنامه شروع می‌کند."
                : "هنوز ترازوی فعالی نیست؛ «افزودن ترازو» را بزنید.";
            lblScaleStatus.ForeColor = UiKit.Muted;
            lblScaleStatus.Text = clsDigits.Convert(status);

            ScaleButtonsState();
        }

        private void ScaleAdd()
        {
            // A null link opens the dialog for a new scale. The list reloads only when the dialog
            // returns OK.
            using (var frm = new frmScaleLink(null))
            {
                if (frm.ShowDialog(this) == DialogResult.OK) { ScaleRefresh(); }
            }
        }

        private void ScaleEdit()
        {
            // Edit rights are checked here too, because the grid's double-click reaches this
            // method without going through the disabled Edit button.
            if (!(grdScaleLinks.CurrentRow?.Tag is ScaleLink link) || !scaleEditable) { return; }
            using (var frm = new frmScaleLink(link))
            {
                if (frm.ShowDialog(this) == DialogResult.OK) { ScaleRefresh(); }
            }
        }
    }
}
