/*
 * Builds and drives the AI assistant settings for the credit-based provider, plus the token-usage
 * card of the settings form. BuildAiIHesabPanel lays out the activation-code field, the recharge
 * and credit-check buttons, the credit labels and the model rows, then wires events that call
 * AiFetchCredit. AiFetchCredit queries clsAiCredit.Account on a worker task and marshals the
 * result back with BeginInvoke, where it fills the model lists and calls AiShowCredit.
 * AiShowCredit keeps the last shown account in aiCreditShown, which the recharge button and
 * chat-model changes reuse. BuildAiUsageCard creates a period selector and a grid; AiLoadUsage
 * reads usage rows in the background into aiUsageRows, AiFillUsage renders them with costs from
 * the aiPrices dictionary, and AiPriceEdited updates that dictionary and redraws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Classes.Ai;

namespace BellaVan
{
    /// <summary>
    /// تب دستیار هوشمند: پنل اعتباری آی حساب و اندازه\u200cگیری مصرف توکن.
    /// </summary>
    public partial class frmSettings
    {
        /// <summary>
        /// Lays out the credit panel top to bottom with a running top offset, then subscribes to
        /// model, audio and global credit events. AiBegin is called first because every later
        /// control is placed on panelInfo.Root or sized from it.
        /// </summary>
        private void BuildAiIHesabPanel()
        {
            var panelInfo = AiBegin(AiProvider.IHesab,
                "دستیار اعتباری آی حساب — فقط کد فعال\u200Cسازی، هزینه به ریال از اعتبار شما");
            // The first row sits 52 pixels down; later rows advance top by fixed steps (44, then
            // 92) or sit at fixed offsets below the header.
            int top = 52;

            AiLabel("کد فعال\u200Cسازی دستیار:", top);
            // Masked input capped at 30 characters; the Leave handler below trims it before
            // comparing.
            panelInfo.Key = AiField(new TextBox { Name = "txtAiKeyIHesab", RightToLeft = RightToLeft.No,
                                                  UseSystemPasswordChar = true, MaxLength = 30 },
                                    top, 400);
            AiCue(panelInfo.Key, "کد ۱۰ نویسه\u200Cای، مثل 7K3M9-XQ4TB");

            LinkLabel lnkAiPurchase = new LinkLabel {
                Text = "خرید کد و شارژ از assistant-credit.example",
                AutoSize = false, RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleRight,
                Font = MyEmailFont, BackColor = Color.Transparent, Tag = "nosearch"
            };
            // The link fills the space left of the key box, from x=16 to 16 pixels short of the
            // box's left edge.
            lnkAiPurchase.SetBounds(16, top, panelInfo.Key.Left - 32, 26);
            lnkAiPurchase.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // Recharge opens through clsPanelEntry.OpenAsync with a null URL here, unlike the
            // button below, which passes the URL of the last shown account.
            lnkAiPurchase.LinkClicked += delegate {
                clsPanelEntry.OpenAsync(this, delegate {
                    clsAiCredit.OpenRecharge(null);
                });
            };
            AiPart(lnkAiPurchase);

            // اعتبار فقط وقتی دوباره پرسیده می\u200cشود که کد با آخرین کد بررسی\u200cشده فرق کند
            panelInfo.Key.Leave += delegate {
                // When the key cannot be edited, AiFetchCredit uses the saved code instead, so
                // leaving the field has nothing new to check.
                if (!aiEditable)
                    return;
                string current = panelInfo.Key.Text.Trim();
                // AiFetchCredit sets aiCheckedCode on every call, even for an empty code, so
                // leaving the field twice with the same text sends only one request. Null is
                // compared as empty, so an untouched blank field does not fetch. Passing true
                // keeps lblAiStatus unchanged.
                if (current != (aiCheckedCode ?? ""))
                    AiFetchCredit(panelInfo, true);
            };
            // Hidden box that holds the base URL returned by the server in AiFetchCredit; it is
            // parented to Root so it lives with the panel.
            panelInfo.ChatUrl = new TextBox { Name = "txtAiIHesabUrl", Visible = false };
            panelInfo.Root.Controls.Add(panelInfo.ChatUrl);

            top += 44;
            btnAiRecharge = new Button {
                Text = "شارژ اعتبار", Name = "btnAiRecharge",
                RightToLeft = RightToLeft.Yes, FlatStyle = FlatStyle.System, Font = MyEmailFont
            };
            btnAiRecharge.SetBounds(16, top, 130, 30);
            btnAiRecharge.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            btnAiRecharge.Click += delegate {
                clsPanelEntry.OpenAsync(this, delegate {
                    // Uses the recharge URL of the last successfully shown account; when none is
                    // shown (never fetched, or the last fetch failed) null is passed, as the
                    // purchase link does.
                    clsAiCredit.OpenRecharge(aiCreditShown == null
                        ? null : aiCreditShown.RechargeUrl);
                });
            };
            AiPart(btnAiRecharge);

            btnAiCreditCheck = new Button {
                Text = "بررسی اعتبار", Name = "btnAiBalanceCheck",
                RightToLeft = RightToLeft.Yes, FlatStyle = FlatStyle.System, Font = MyEmailFont
            };
            btnAiCreditCheck.SetBounds(154, top, 130, 30);
            btnAiCreditCheck.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            // An explicit check is not silent, so it clears lblAiStatus before querying.
            btnAiCreditCheck.Click += delegate { AiFetchCredit(panelInfo, false); };
            AiPart(btnAiCreditCheck);

            lblAiCredit = new Label {
                AutoSize = false, BackColor = Color.Transparent,
                RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleRight,
                Font = new Font(MyEmailFont.FontFamily, MyEmailFont.Size + 2F, FontStyle.Bold),
                Tag = "nosearch", Text = "اعتبار: —"
            };
            // Starts at 292, just after the two 130-wide buttons at 16 and 154, and is the panel
            // width minus 308 wide, ending 16 pixels from the right edge.
            lblAiCredit.SetBounds(292, top, panelInfo.Root.Width - 48 - 260, 30);
            lblAiCredit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            AiPart(lblAiCredit);
            // Two-line hint under the credit line; AiShowCredit writes the usage, price and
            // warning text here.
            lblAiCreditMore = AiHint(top + 34, 44);

            top += 92;
            AiHeader(top, false);
            // Receives the key box that AiTaskRow hands back; this provider's key is the
            // activation-code field above, so the value is discarded for every row.
            TextBox keyUnused;
            AiTaskRow(top + 24,
                      "مدل (فهمیدن دستور و صدا)", "IHesabChat", false,
                      out keyUnused, out panelInfo.ChatModel, out panelInfo.ChatState);
            // The summary keeps Latin digits via clsDigits.KeepLatin; AiUpdateSummary rewrites it
            // whenever a model or the audio choice changes.
            panelInfo.Summary = AiHint(top + 68, AiPanelHeader);
            clsDigits.KeepLatin(panelInfo.Summary);
            panelInfo.More = new LinkLabel {
                Text = "تغییر مدل\u200Cهای صدا", AutoSize = false,
                RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleRight,
                Font = MyEmailFont, BackColor = Color.Transparent, Tag = "nosearch"
            };
            // A 200-wide link placed 16 pixels from the panel's right edge and anchored there.
            panelInfo.More.SetBounds(panelInfo.Root.Width - 16 - 200,
                                     top + 110, 200, 22);
            panelInfo.More.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // Flips ShowAdvanced, applies it to the panel, then relays out the tab so the controls
            // below move with the panel's new extent.
            panelInfo.More.LinkClicked += delegate {
                panelInfo.ShowAdvanced = !panelInfo.ShowAdvanced;
                AiApplyAdvanced(panelInfo);
                AiRelayout();
            };
            AiPart(panelInfo.More);
            // Raised only while the speech-to-text, text-to-speech, voice and audio rows are
            // created, and lowered before the panel height is computed.
            aiBuildingAdvanced = true;
            AiTaskRow(top + 146, "گفتار به متن (پیام صوتی ربات)", "IHesabStt", false,
                      out keyUnused, out panelInfo.SttModel, out panelInfo.SttState);
            AiTaskRow(top + 192, "متن به گفتار (جواب صوتی)", "IHesabTts", false,
                      out keyUnused, out panelInfo.TtsModel, out panelInfo.TtsState);
            panelInfo.Voice = AiVoiceRow(top + 238);
            panelInfo.Audio = AiAudioRow(top + 284);
            aiBuildingAdvanced = false;
            // The height ends 46 pixels below the last (audio) row at top+284.
            panelInfo.Root.Height = top + 284 + 46;

            // اوضاع صوت را وقتی مدل گفتگو عوض می\u200Cشود دوباره بخوان
            panelInfo.ChatModel.TextChanged += delegate {
                // Adjusts the audio combo only when it has exactly two entries: index 0 when
                // clsAiProfiles.HearsAudio accepts the new chat model, 1 otherwise.
                if (panelInfo.Audio.Items.Count == 2)
                    panelInfo.Audio.SelectedIndex = clsAiProfiles.HearsAudio(panelInfo.ChatModel.Text) ? 0 : 1;
                AiUpdateSummary(panelInfo);
                // هشدار کمبود اعتبار برای همان مدل تازه
                AiShowCredit(aiCreditShown, null);
            };
            panelInfo.SttModel.TextChanged += delegate { AiUpdateSummary(panelInfo); };
            panelInfo.TtsModel.TextChanged += delegate { AiUpdateSummary(panelInfo); };
            panelInfo.Audio.SelectedIndexChanged += delegate { AiUpdateSummary(panelInfo); };
            // بعد از خرید یا شارژ، همین فرم فوراً اعتبار تازه را نشان می\u200Cدهد.
            // رویداد سراسری است و با بستن تنظیمات باید برداشته شود، وگرنه هر
            // بار باز کردن فرم یک گیرنده اضافه می\u200Cماند و به‌روزرسانی تکراری می\u200Cشود.
            Action<AiCreditInfo> creditChanged = delegate(AiCreditInfo info) {
                // The global event can fire off the UI thread or after this form is gone; without
                // a handle BeginInvoke cannot run, so the update is dropped.
                if (IsDisposed || !IsHandleCreated)
                    return;
                // The handle can be destroyed between the check and the call, in which case
                // BeginInvoke throws InvalidOperationException, which is swallowed. IsDisposed is
                // checked again when the delegate runs on the UI thread.
                try { BeginInvoke(new Action(delegate {
                    if (!IsDisposed) AiShowCredit(info, null);
                })); } catch (InvalidOperationException) { }
            };
            clsAiCredit.Changed += creditChanged;
            FormClosed += delegate { clsAiCredit.Changed -= creditChanged; };

            // Cleared only after every control and handler of the panel is in place.
            aiBuilding = null;
        }

        /// <summary>
        /// پرسش سرور درباره اعتبار کلید، بدون لغو تنظیماتی که کاربر دستی عوض
        /// کرده. مدل\u200Cهای فعال در همین نوبت می\u200Cآیند.
        /// </summary>
        private void AiFetchCredit(AiPanel panelInfo, bool silent)
        {
            // Marked as fetched before any request, even when the code turns out empty.
            panelInfo.Fetched = true;
            // With an editable key, the trimmed text wins; otherwise the stored aiSavedCode is
            // queried. The value is captured here, so later edits do not change this request.
            string code = aiEditable ? panelInfo.Key.Text.Trim() : aiSavedCode;
            aiCheckedCode = code;
            // An empty code never reaches the server. The hint passed to AiShowCredit begins with
            // the phrase that AiShowCredit tests, so it is drawn in the muted colour rather than
            // the error colour.
            if (code.Length == 0)
            {
                AiState(panelInfo.ChatState, "اول کد فعال\u200Cسازی را وارد کنید", false);
                AiShowCredit(null, "کد فعال\u200Cسازی دستیار را همراه خرید اعتبار از assistant-credit.example می\u200Cگیرید؛ بعد از وارد کردن، «بررسی اعتبار» را بزنید.");
                return;
            }
            AiState(panelInfo.ChatState, "در حال بررسی اعتبار...", null);
            // A silent check (from leaving the key box) leaves lblAiStatus as it is.
            if (!silent) lblAiStatus.Text = "";
            // Stays disabled until the continuation re-enables it on the UI thread after success
            // or failure, so checks do not overlap from this button.
            btnAiCreditCheck.Enabled = false;
            // Account runs on a pool thread, and the continuation also runs off the UI thread, so
            // every control update inside goes through BeginInvoke.
            Task.Run(delegate { return clsAiCredit.Account(code); }).ContinueWith(
                delegate(Task<AiCreditInfo> task) {
                    if (IsDisposed)
                        return;
                    BeginInvoke(new Action(delegate {
                        btnAiCreditCheck.Enabled = true;
                        if (task.IsFaulted)
                        {
                            // GetBaseException unwraps the AggregateException so the underlying
                            // message is shown, both in the chat state label and under the credit
                            // line.
                            string message = task.Exception.GetBaseException().Message;
                            AiState(panelInfo.ChatState, "✗ " + message, false);
                            AiShowCredit(null, message);
                            return;
                        }
                        AiCreditInfo info = task.Result;
                        // The server URL replaces the hidden field only when non-empty; an empty
                        // value keeps the earlier one.
                        if (info.BaseUrl.Length > 0)
                            panelInfo.ChatUrl.Text = info.BaseUrl;
                        // مدل\u200Cهایی که واقعاً روی سرور این مشترک فعال\u200Cاند
                        Tuple<AiTask, ComboBox, Label>[] tasksPerBox = new[] {
                            Tuple.Create(AiTask.Chat, panelInfo.ChatModel, panelInfo.ChatState),
                            Tuple.Create(AiTask.Transcribe, panelInfo.SttModel, panelInfo.SttState),
                            Tuple.Create(AiTask.Speech, panelInfo.TtsModel, panelInfo.TtsState)
                        };
                        // Each tuple pairs a task with its model combo and state label, so the
                        // three rows share one update loop.
                        foreach (Tuple<AiTask, ComboBox, Label> part in tasksPerBox)
                        {
                            List<string> models = info.ModelsFor(part.Item1);
                            // With no model listed for a task, the combo keeps its items and text.
                            // Only chat reports this as a failure; the other tasks are reported as
                            // not offered.
                            if (models.Count == 0)
                            {
                                AiState(part.Item3, part.Item1 == AiTask.Chat
                                    ? "✗ هنوز مدلی روی سرور فعال نشده"
                                    : "این کار در سرویس اعتباری فعال نیست", false);
                                continue;
                            }
                            string current = part.Item2.Text.Trim();
                            // The user's choice survives if the server still lists it, compared
                            // case-insensitively; otherwise the first listed model is selected.
                            // For example, a current "m2" against ["M1","M2"] stays "m2", while
                            // against ["M1"] it becomes "M1".
                            bool kept = models.Any(delegate(string m) {
                                return string.Equals(m, current, StringComparison.OrdinalIgnoreCase);
                            });
                            AiSetItems(part.Item2, models, kept ? current : models[0]);
                            AiState(part.Item3, "✓ " + models.Count.ToString(CultureInfo.InvariantCulture)
                                + " مدل فعال", true);
                        }
                        // Runs after the combos are refilled, so the price lookup in AiShowCredit
                        // sees the chat model just selected.
                        AiShowCredit(info, null);
                    }));
                });
        }

        /// <summary>
        /// نمایش اعتبار و مصرف و قیمت مدل انتخاب شده. اگر اطلاعات تازه از سرور
        /// آمده باشد همان نمایش می\u200Cشود.
        /// </summary>
        private void AiShowCredit(AiCreditInfo info, string error)
        {
            // Nothing to update until BuildAiIHesabPanel has created the labels.
            if (lblAiCredit == null)
                return;
            if (info == null)
            {
                // Null info with a null error is the refresh-only call made on a chat-model
                // change; with nothing shown, the display stays as it is.
                if (error == null)
                    return;
                // Clearing aiCreditShown makes the recharge button fall back to a null URL and
                // makes later model changes show nothing.
                aiCreditShown = null;
                lblAiCredit.ForeColor = MyEmailMuted;
                lblAiCredit.Text = "اعتبار: —";
                // The activation-code hint from AiFetchCredit is advice, not a failure, so only
                // that text gets the muted colour; any other message uses the error colour.
                lblAiCreditMore.ForeColor = error.StartsWith("کد فعال\u200Cسازی دستیار را")
                    ? MyEmailMuted : MessengerError;
                lblAiCreditMore.Text = clsDigits.Convert(error);
                return;
            }
            aiCreditShown = info;
            lblAiCredit.Text = clsAiCredit.Brief(info);
            // Priority: blocked or a zero or negative balance shows the error colour, then low
            // credit, then normal.
            lblAiCredit.ForeColor = info.Blocked || info.Available <= 0L ? MessengerError
                : info.IsLow ? AiCreditLow : AiCreditOk;
            List<string> lines = new List<string>();
            if (info.Customer.Length > 0)
                lines.Add("مشترک: " + info.Customer);
            lines.Add("مصرف این ماه: "
                + clsAiCredit.Rial(info.UsedMonth) + " (" + clsDigits.Convert(
                    info.RequestsMonth.ToString(CultureInfo.InvariantCulture)) + " دستور)");
            // Lines for today's usage and the last charge appear only when positive; the monthly
            // line is always present.
            if (info.UsedToday > 0L)
                lines.Add("امروز: " + clsAiCredit.Rial(info.UsedToday));
            if (info.LastChargeAmount > 0L)
                lines.Add("آخرین شارژ: " + clsAiCredit.Rial(info.LastChargeAmount)
                    + " در " + clsAiCredit.PersianDate(info.LastChargeAt));
            string priceLine = string.Join("   •   ", lines.ToArray());
            // The chat model comes from this provider's panel in aiPanels; without that panel
            // currentModel is empty and no price matches.
            AiPanel chatPanel = aiPanels.ContainsKey(AiProvider.IHesab) ? aiPanels[AiProvider.IHesab] : null;
            string currentModel = chatPanel == null ? "" : chatPanel.ChatModel.Text.Trim();
            // قیمت مدل گفتگوی انتخاب\u200cشده
            AiCreditPrice price = info.Models.FirstOrDefault(delegate(AiCreditPrice m) {
                return m.Task == "chat" && string.Equals(m.Model, currentModel, StringComparison.OrdinalIgnoreCase);
            });
            if (price != null)
                priceLine += "\nقیمت هر هزار توکن: ورودی " + AiPerThousand(price.Input)
                    + "، خروجی " + AiPerThousand(price.Output)
                    + (info.AverageChatCost > 0L ? "   •   میانگین هر دستور حدود "
                        + clsAiCredit.Rial(info.AverageChatCost) : "");
            // A block message takes precedence over the empty-balance message, so at most one
            // warning line is prefixed.
            if (info.Blocked)
                priceLine = "دستیار این مشترک مسدود است؛ با پشتیبانی آی حساب تماس بگیرید.\n" + priceLine;
            else if (info.Available <= 0L)
                priceLine = "اعتبار تمام شده و دستیار تا شارژ دوباره کار نمی\u200Cکند («شارژ اعتبار»).\n" + priceLine;
            // Uses the same condition that turns lblAiCredit red, so the detail text matches the
            // headline colour.
            lblAiCreditMore.ForeColor = info.Available <= 0L || info.Blocked ? MessengerError : MyEmailMuted;
            lblAiCreditMore.Text = priceLine;
        }

        /// <summary>هزینهٔ هر هزار توکن همراه واحد پول را می\u200Cسازد.</summary>
        private static string AiPerThousand(double perMillion)
        {
            // Scales a per-million price to per-thousand. Values of 10 or more are rounded with
            // thousands grouping; smaller ones keep one optional decimal. So 15,000 gives "15",
            // 2,500 gives "2.5", 400 gives "0.4" and 12,345,000 gives "12,345". The digits then
            // pass through clsDigits.Convert before the currency word is appended.
            double perThousand = perMillion / 1000D;
            return clsDigits.Convert(perThousand >= 10 ? Math.Round(perThousand).ToString("#,0", CultureInfo.InvariantCulture)
                : perThousand.ToString("0.#", CultureInfo.InvariantCulture)) + " ریال";
        }

        /// <summary>
        /// کارت مصرف و سرعت: جدول توکن، زمان و هزینه تقریبی هر مدل در بازه
        /// انتخاب\u200cشده.
        /// </summary>
        private void BuildAiUsageCard(int left, int width)
        {
            // The card stacks under cardAiVoice with a 12-pixel gap and a fixed height of 420.
            cardAiUsage = new SettingsCard
            {
                Title = "مصرف توکن و سرعت", Name = "cardAiUsage",
                BackColor = Color.White, RightToLeft = RightToLeft.Yes
            };
            cardAiUsage.SetBounds(left, cardAiVoice.Bottom + 12, width, 420);
            cardAiUsage.AccentColor = Color.FromArgb(124, SettingsHeaderHeight, 237);

            MyEmailLabel(cardAiUsage, "بازه:", 48);
            cmbAiUsagePeriod = MyEmailField(cardAiUsage, new ComboBox {
                Name = "cmbAiUsagePeriod", DropDownStyle = ComboBoxStyle.DropDownList,
                RightToLeft = RightToLeft.Yes
            }, 48, 160, 0);
            // Item order matters: the selected index goes straight to clsAiUsage.PeriodStart.
            // Index 1 (this month) is the default.
            cmbAiUsagePeriod.Items.AddRange(new object[] { "امروز", "این ماه", "امسال", "همه" });
            cmbAiUsagePeriod.SelectedIndex = 1;
            // SelectedIndex is set before subscribing, so building the card does not start a load;
            // each later change reloads.
            cmbAiUsagePeriod.SelectedIndexChanged += delegate { AiLoadUsage(); };

            btnAiUsageRefresh = new Button {
                Name = "btnAiUsageRefresh", Text = "به\u200Cروزرسانی",
                RightToLeft = RightToLeft.Yes, FlatStyle = FlatStyle.System, Font = MyEmailFont
            };
            // Placed 8 pixels left of the period combo and anchored to the right with it.
            btnAiUsageRefresh.SetBounds(cmbAiUsagePeriod.Left - 8 - 110, 47, 110, 28);
            btnAiUsageRefresh.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnAiUsageRefresh.Click += delegate { AiLoadUsage(); };
            cardAiUsage.Controls.Add(btnAiUsageRefresh);

            grdAiUsage = new DataGridView {
                Name = "grdAiUsage", RightToLeft = RightToLeft.Yes,
                AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                BackgroundColor = Color.White, BorderStyle = BorderStyle.FixedSingle,
                Font = MyEmailFont, SelectionMode = DataGridViewSelectionMode.CellSelect,
                EditMode = DataGridViewEditMode.EditOnEnter,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize
            };
            grdAiUsage.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            // Column helper. Only columns flagged editable accept input, and they get a light tint
            // so the user can see where typing is possible. Sorting is off for every column.
            Action<string, string, int, bool> addColumn = delegate(string name, string header, int weight, bool editable) {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn {
                    Name = name, HeaderText = header, FillWeight = weight,
                    ReadOnly = !editable, SortMode = DataGridViewColumnSortMode.NotSortable
                };
                if (editable)
                    column.DefaultCellStyle.BackColor = Color.FromArgb(250, 245, 255);
                grdAiUsage.Columns.Add(column);
            };
            addColumn("clmTask", "کار", 105, false);
            addColumn("clmModel", "مدل", 125, false);
            addColumn("clmRequests", "درخواست", 60, false);
            addColumn("clmInput", "توکن ورودی", 80, false);
            addColumn("clmOutput", "توکن خروجی", 80, false);
            addColumn("clmTime", "میانگین زمان (ثانیه)", 75, false);
            addColumn("clmSpeed", "سرعت (توکن در ثانیه)", 75, false);
            // Prices are typed per million tokens and are editable only when aiEditable;
            // AiPriceEdited handles the edits.
            addColumn("clmPriceIn", "قیمت ورودی (هر میلیون)", 85, aiEditable);
            addColumn("clmPriceOut", "قیمت خروجی (هر میلیون)", 85, aiEditable);
            addColumn("clmCost", "هزینه تقریبی", 85, false);
            // Model names are left-aligned inside the right-to-left grid.
            grdAiUsage.Columns["clmModel"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            // Cell value errors are swallowed instead of raising the grid's default error; prices
            // are parsed by hand in AiPriceEdited.
            grdAiUsage.DataError += delegate(object sender, DataGridViewDataErrorEventArgs e) {
                e.ThrowException = false;
            };
            // Fires for every column; AiPriceEdited ignores non-price columns and invalid row
            // indexes.
            grdAiUsage.CellEndEdit += delegate(object sender, DataGridViewCellEventArgs e) {
                AiPriceEdited(e.RowIndex, e.ColumnIndex);
            };
            grdAiUsage.SetBounds(16, 86, width - 32, AiModelWidth);
            grdAiUsage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cardAiUsage.Controls.Add(grdAiUsage);

            // Totals label, filled by AiUsageTotal or with the load error message.
            lblAiUsageTotal = MyEmailHint(cardAiUsage, 284, 44);
            lblAiUsageTotal.ForeColor = Color.FromArgb(55, 65, 81);
            MyEmailHint(cardAiUsage, 330, 80).Text = "توکن\u200Cها همان است که خود سرویس گزارش می\u200Cدهد و برای هر دفتر مالی جدا ثبت می\u200Cشود (پیام\u200Cهای ربات هم). «سرعت» را فقط Ollama خودش اندازه می\u200Cگیرد؛ برای سرویس آنلاین زمان شامل اینترنت است. قیمت هر میلیون توکن هر مدل را به واحد پول برنامه از جدول قیمت سرویس وارد کنید تا هزینه تقریبی حساب شود (مدل آفلاین هزینه ندارد). متن به گفتار توکن گزارش نمی\u200Cکند و ورودی آن تعداد نویسه متن است. «تست سرعت» بالا زمان یک دستور آزمایشی را با جزئیات نشان می\u200Cدهد.";
            tabAi.Controls.Add(cardAiUsage);
        }

        /// <summary>
        /// خواندن مصرف ثبت\u200cشده در بازه انتخاب\u200cشده در پس\u200cزمینه و پر کردن جدول.
        /// </summary>
        private void AiLoadUsage()
        {
            // Guards calls made before the usage card exists.
            if (grdAiUsage == null)
                return;
            // Set when the request starts, not when it succeeds.
            aiUsageLoaded = true;
            // The start date and connection string are read on the UI thread before the task
            // starts, so the worker touches no controls.
            DateTime from = clsAiUsage.PeriodStart(cmbAiUsagePeriod.SelectedIndex);
            string cs = clsPublic.strConnectionString;
            // Re-enabled in the continuation after either outcome. A period change can still start
            // another load meanwhile, and whichever load completes last sets aiUsageRows.
            btnAiUsageRefresh.Enabled = false;
            Task.Run(delegate { return clsAiUsage.Summary(cs, from); }).ContinueWith(
                delegate(Task<List<AiUsageRow>> task) {
                    if (IsDisposed)
                        return;
                    BeginInvoke(new Action(delegate {
                        btnAiUsageRefresh.Enabled = true;
                        if (task.IsFaulted)
                        {
                            // A failure is logged and shown in the totals label; the grid keeps
                            // its previous rows.
                            clsErrorLog.Write(task.Exception.GetBaseException(),
                                "خواندن مصرف توکن دستیار هوشمند");
                            lblAiUsageTotal.Text = "مصرف خوانده نشد: "
                                + task.Exception.GetBaseException().Message;
                            return;
                        }
                        // Kept so that price edits can recompute costs without reading the
                        // database again.
                        aiUsageRows = task.Result;
                        AiFillUsage();
                    }));
                });
        }

        /// <summary>
        /// Rebuilds the grid from aiUsageRows, one grid row per usage entry, then writes the totals
        /// line; it runs after a load and after each price edit.
        /// </summary>
        private void AiFillUsage()
        {
            grdAiUsage.Rows.Clear();
            foreach (AiUsageRow row in aiUsageRows)
            {
                int i = grdAiUsage.Rows.Add();
                DataGridViewRow gridRow = grdAiUsage.Rows[i];
                // The usage object rides in Tag, so AiPriceEdited can find the model of an edited
                // row.
                gridRow.Tag = row;
                gridRow.Cells["clmTask"].Value = clsAiUsage.TaskTitle(row.Task);
                gridRow.Cells["clmModel"].Value = row.Model;
                gridRow.Cells["clmRequests"].Value = AiNumber(row.Requests);
                // ورودی متن به گفتار توکن نیست، تعداد نویسه است
                bool tokened = row.Task == AiTask.Chat || row.TotalTokens > 0;
                gridRow.Cells["clmInput"].Value = tokened
                    ? AiNumber(row.PromptTokens) + (row.Task == AiTask.Speech ? " نویسه" : "") : "—";
                // خروجی گفتار هم توکن نیست
                gridRow.Cells["clmOutput"].Value = tokened && row.Task != AiTask.Speech
                    ? AiNumber(row.CompletionTokens) : "—";
                // Average seconds per request: 9,000 ms over 3 requests gives 3. The cell is blank
                // when there are no requests.
                gridRow.Cells["clmTime"].Value = row.Requests > 0
                    ? AiDecimal(row.DurationMs / 1000D / row.Requests) : "";
                gridRow.Cells["clmSpeed"].Value = row.Speed > 0 ? AiDecimal(row.Speed) : "—";
                AiPrice price;
                // Prices are keyed by model name alone, so every task row using the same model
                // shares one price pair; a model with no entry leaves price null.
                aiPrices.TryGetValue(row.Model, out price);
                // A zero price shows as a blank cell, so blank and 0 mean the same thing.
                gridRow.Cells["clmPriceIn"].Value = price != null && price.Input > 0
                    ? AiNumber(price.Input) : "";
                gridRow.Cells["clmPriceOut"].Value = price != null && price.Output > 0
                    ? AiNumber(price.Output) : "";
                // Blank when the model has no price entry; otherwise the result of row.Cost,
                // rounded.
                gridRow.Cells["clmCost"].Value = price == null ? "" : AiNumber(Math.Round(row.Cost(price)));
            }
            AiUsageTotal();
        }

        /// <summary>
        /// Builds the one-line summary. Speech rows count toward requests and cost but are left out
        /// of the token sums, since their input is characters.
        /// </summary>
        private void AiUsageTotal()
        {
            if (aiUsageRows.Count == 0)
            {
                lblAiUsageTotal.Text = "در این بازه درخواستی به دستیار هوشمند ثبت نشده است.";
                return;
            }
            // طولِ متنی که به گفتار فرستاده شده کنارِ واژهٔ «توکن» نمی\u200Cرود
            List<AiUsageRow> tokenRows = aiUsageRows.Where(
                delegate(AiUsageRow r) { return r.Task != AiTask.Speech; }).ToList();
            // Cached tokens appear in parentheses only when positive.
            long cached = tokenRows.Sum(delegate(AiUsageRow r) { return r.CachedTokens; });
            // The cost sum covers all rows, speech included, with unpriced models adding zero; the
            // cost phrase is omitted unless the total is positive.
            decimal rows = aiUsageRows.Sum(delegate(AiUsageRow r) {
                AiPrice price;
                return aiPrices.TryGetValue(r.Model, out price) ? r.Cost(price) : 0M;
            });
            lblAiUsageTotal.Text = "جمع: " + AiNumber(aiUsageRows.Sum(
                delegate(AiUsageRow r) { return r.Requests; })) + " درخواست، "
                + AiNumber(tokenRows.Sum(delegate(AiUsageRow r) {
                    return r.PromptTokens;
                })) + " توکن ورودی" + (cached > 0 ? " (" + AiNumber(cached)
                    + " از حافظه سرویس)" : "") + "، "
                + AiNumber(tokenRows.Sum(delegate(AiUsageRow r) {
                    return r.CompletionTokens;
                })) + " توکن خروجی" + (rows > 0 ? "؛ هزینه تقریبی "
                    + AiNumber(Math.Round(rows)) : "") + ".";
        }

        /// <summary>
        /// Runs when a cell edit ends; writes the typed value into aiPrices for the row's model,
        /// then redraws.
        /// </summary>
        private void AiPriceEdited(int rowIndex, int columnIndex)
        {
            // Header rows and stale indexes are ignored.
            if (rowIndex < 0 || rowIndex >= grdAiUsage.Rows.Count)
                return;
            string column = grdAiUsage.Columns[columnIndex].Name;
            if (column != "clmPriceIn" && column != "clmPriceOut")
                return;
            AiUsageRow row = grdAiUsage.Rows[rowIndex].Tag as AiUsageRow;
            if (row == null)
                return;
            decimal price;
            // The text passes through clsAiMatch.Latin, loses Latin and Arabic thousands
            // separators, and has the Arabic decimal separator turned into a dot before invariant
            // parsing; for example "1,250.5" becomes 1250.5. Unparsable or negative input becomes
            // 0.
            if (!decimal.TryParse(clsAiMatch.Latin(Convert.ToString(grdAiUsage.Rows[rowIndex].Cells[column].Value))
                    .Replace(",", "").Replace("٬", "").Replace("٫", ".").Trim(),
                    NumberStyles.Number, CultureInfo.InvariantCulture, out price) || price < 0)
                price = 0;
            // وقتی برنامه اعشار نشان نمی\u200cدهد، قیمت گرد می\u200cشود
            if (!clsNumberDisplay.UseDecimals)
                price = Math.Round(price);
            // The first edit for a model creates its entry, leaving the other price at zero.
            AiPrice current;
            if (!aiPrices.TryGetValue(row.Model, out current))
                aiPrices[row.Model] = current = new AiPrice();
            if (column == "clmPriceIn")
                current.Input = price;
            else
                current.Output = price;
            // When both prices are zero the entry is dropped, so that model's cost cells turn
            // blank instead of showing 0.
            if (current.Input == 0 && current.Output == 0)
                aiPrices.Remove(row.Model);
            // The rebuild is posted rather than run directly, so the grid finishes its edit before
            // Rows.Clear runs from inside its own CellEndEdit.
            BeginInvoke(new Action(AiFillUsage));
        }
    }
}
