/*
 * Builds the AI assistant settings tab in code: a service card with a provider combo and one
 * hidden panel per provider, followed by voice, speech and usage cards. While a panel is being
 * built, aiBuilding points at it. The row helpers place controls against that panel's right-hand
 * label column and register each one through AiPart as a normal or advanced part. A panel's boxes
 * take an AiProfile in and give one back out, and model combos are filled from list requests.
 * Whenever the shown panel or its folded rows change, AiRelayout restacks the card's rows and the
 * cards below it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Classes.Ai;

namespace BellaVan
{
    /// <summary>
    /// تب دستیار هوشمند: کارت سرویس (پنل هر سرویس‌دهنده با ردیف مدل‌ها)، ساختن تب و وضعیت آن.
    /// </summary>
    public partial class frmSettings
    {
        /// <summary>Height of a hint under a row; also the 32 px button plus its 8 px gap.</summary>
        private const int AiPanelHeader = 40;
        /// <summary>
        /// Width of the address column in the header and task rows; the keep-alive combo reuses it.
        /// </summary>
        private const int AiUrlWidth = 220;
        /// <summary>
        /// Width of the model column, also used for the voice box.
        /// </summary>
        private const int AiModelWidth = 190;
        private const string AiVoiceSample = "سلام. فروش امروز دوازده میلیون و پانصد هزار ریال در هفت فاکتور بود، و دو چک تا آخر هفته سررسید می‌شود.";

        private TabPage tabAi;
        private SettingsCard cardAi;
        private ComboBox cmbAiProvider, cmbAiKeepAlive;
        private Label lblAiKeepAlive, lblAiStatus, lblAiCreditMore;
        private Button btnAiTest, btnAiSpeed, btnAiSpeechTest;
        private bool aiEditable, aiBotAgentShown;
        /// <summary>
        /// The provider whose panel shows; AiShowPanel sets it and AiRelayout lays the card out by
        /// it.
        /// </summary>
        private AiProvider aiProvider = AiProvider.NorveRex;
        /// <summary>
        /// One panel per provider; a second AiBegin for the same provider replaces the earlier
        /// entry.
        /// </summary>
        private readonly Dictionary<AiProvider, AiPanel> aiPanels = new Dictionary<AiProvider, AiPanel>();
        /// <summary>The panel whose controls AiPart and the row helpers add to while it is built.</summary>
        private AiPanel aiBuilding;
        private string aiSavedCode = "", aiCheckedCode;
        private AiCreditInfo aiCreditShown;
        private List<AccessUser> aiUsers = new List<AccessUser>();
        private List<AiUsageRow> aiUsageRows = new List<AiUsageRow>();
        private SoundPlayer aiTestPlayer;
        private readonly List<Control> aiAzureRows = new List<Control>();
        private readonly List<Control> aiPiperRows = new List<Control>();
        private readonly List<Control[]> aiSpeechRows = new List<Control[]>();

        /// <summary>
        /// Win32 SendMessageW with a Unicode string lParam, called only through AiSendCue.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageW", CharSet = CharSet.Unicode)]
        private static extern IntPtr AiSendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

        /// <summary>The cue banner of a text box; where the window messages are missing (Mono) the box keeps no cue.</summary>
        private static void AiSendCue(IntPtr hWnd, int msg, IntPtr wParam, string text)
        {
            // A missing library or entry point is swallowed, so the box just has no cue; any other
            // exception still propagates.
            try { AiSendMessage(hWnd, msg, wParam, text); }
            catch (DllNotFoundException) { }
            catch (EntryPointNotFoundException) { }
        }

        /// <summary>
        /// Builds the AI tab after the messenger tab: the service card, the bot and voice cards and
        /// the usage card, then loads the stored settings. Only the main user edits it.
        /// </summary>
        void AddAiTab()
        {
            // The tab copies the SMS settings tab's back colour so it matches the pages beside it.
            tabAi = new TabPage
            {
                Name = "tabAi", Text = "دستیار هوشمند", AutoScroll = true,
                AutoScrollMargin = new Size(0, 12), BackColor = tabSmsSetting.BackColor,
                Padding = new Padding(3), RightToLeft = RightToLeft.Yes,
            };
            // If reading the main-user flag throws, the tab falls back to read-only.
            try { aiEditable = clsAccess.IsMain; }
            catch (Exception) { aiEditable = false; }

            cardAi = new SettingsCard
            {
                Title = "سرویس دستیار هوشمند (فرمان صوتی و متنی)", Name = "cardAi",
                BackColor = Color.White, RightToLeft = RightToLeft.Yes
            };
            // The 600 height is only a start; AiRelayout later sets the height from the status
            // label's bottom.
            cardAi.SetBounds(12, 12, 806, 600);
            cardAi.AccentColor = AiTabInk;
            MyEmailLabel(cardAi, "سرویس:", 48);
            // Items are added in AiProviderOrder, so the change handler maps a selected index back
            // through that same array.
            cmbAiProvider = MyEmailField(cardAi, new ComboBox
            {
                Name = "cmbAiProvider", DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes
            }, 48, 400, 0);
            foreach (AiProvider p in AiProviderOrder) cmbAiProvider.Items.Add(clsAiProfiles.Title(p));
            tabAi.Controls.Add(cardAi);

            BuildAiIHesabPanel();
            BuildAiOfflinePanel();
            // The voice rows start folded under «تغییر مدل‌های صدا».
            foreach (AiPanel p in aiPanels.Values)
                if (p.More != null) AiApplyAdvanced(p);

            // Keep-alive label and combo start at top 0; AiRelayout moves them under the active
            // panel and shows them only for the offline provider.
            lblAiKeepAlive = MyEmailLabel(cardAi, "ماندن مدل در حافظه:", 0);
            cmbAiKeepAlive = MyEmailField(cardAi, new ComboBox
            {
                Name = "cmbAiKeepAlive", DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes
            }, 0, AiUrlWidth, 0);
            cmbAiKeepAlive.Items.AddRange(new object[] { "همیشه", "۴ ساعت", "۱ ساعت", "۳۰ دقیقه", "۵ دقیقه" });
            // Buttons go right to left: each call takes its width off right and then moves right
            // past an 8 px gap. From 790 this gives test at 660..790, speed at 532..652 and speech
            // at 364..524.
            int right = cardAi.Width - 16;
            btnAiTest = AiCardButton("آزمایش دستور", ref right, 130);
            btnAiSpeed = AiCardButton("تست سرعت", ref right, 120);
            btnAiSpeechTest = AiCardButton("آزمایش متن به گفتار", ref right, 160);
            btnAiTest.Click += delegate { AiTest(btnAiTest); };
            btnAiSpeed.Click += delegate { AiSpeedTest(); };
            btnAiSpeechTest.Click += delegate { AiSpeechTest(); };
            // The status hint is 56 px high; its top is set by AiRelayout.
            lblAiStatus = MyEmailHint(cardAi, 0, 56);

            // These cards get their tops from AiRelayout, which stacks each one 12 px under the
            // one before.
            BuildAiVoiceCard(12, 806);
            BuildAiSpeechCard(12, 806);
            BuildAiUsageCard(12, 806);

            // The page list is copied and the AI tab inserted right after the messenger tab, or
            // appended if that tab is absent. The strip is then refilled from the list and its
            // first page selected.
            var tabs = tab.TabPages.Cast<TabPage>().ToList();
            int at = tabs.IndexOf(tabMessenger);
            tabs.Insert(at < 0 ? tabs.Count : at + 1, tabAi);
            tab.TabPages.Clear();
            tab.TabPages.AddRange(tabs.ToArray());
            tab.SelectedIndex = 0;

            // Settings load before the provider handler is attached, so no combo change made while
            // loading starts a fetch.
            LoadAiSettings();
            cmbAiProvider.SelectedIndexChanged += delegate
            {
                // A cleared selection (-1) is clamped to the first provider.
                AiShowPanel(AiProviderOrder[Math.Max(0, cmbAiProvider.SelectedIndex)]);
                // Each panel is fetched once, tracked by its Fetched flag; a read-only user
                // triggers a fetch only for the IHesab provider.
                if ((aiEditable || aiProvider == AiProvider.IHesab) && !AiActive.Fetched) AiFetchModels(AiActive, true);
            };
            if (!aiEditable)
            {
                // For a read-only user the listed controls and the speech card's own list are
                // disabled. In each panel only its text boxes and combos are disabled, so its
                // labels keep their normal look.
                var locked = new List<Control> { cmbAiProvider, cmbAiKeepAlive, btnAiTest, btnAiSpeed, btnAiSpeechTest,
                    chkAiSpeakInApp, chkAiBotReports, chkAiBotVoice, chkAiBotAgent, cmbAiReminderVia, grdAiBotUsers };
                locked.AddRange(AiSpeechLocked());
                foreach (AiPanel p in aiPanels.Values)
                    locked.AddRange(p.Parts.Concat(p.Advanced).Where(c => c is TextBox || c is ComboBox));
                foreach (Control c in locked) c.Enabled = false;
            }
            // The final layout runs here, because AiRelayout returns early until cardAi and
            // lblAiStatus exist.
            AiRelayout();
        }

        private Button AiCardButton(string text, ref int right, int width)
        {
            var button = new Button { Text = text, Font = MyEmailFont, RightToLeft = RightToLeft.Yes, UseVisualStyleBackColor = true };
            button.SetBounds(right - width, 0, width, 30);
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            right -= width + 8;
            cardAi.Controls.Add(button);
            return button;
        }

        /// <summary>The local service panel: an address and a model for each task, and no key.</summary>
        private void BuildAiOfflinePanel()
        {
            // Rows start at top 52 and are 46 px apart, below the title hint that AiBegin put at
            // top 8.
            var p = AiBegin(AiProvider.Offline, clsAiProfiles.Description(AiProvider.Offline));
            int top = 52;
            AiHeader(top, true);
            AiTaskRow(top + 24, "گفتگو (فهمیدن دستور)", "OfflineChat", true, out p.ChatUrl, out p.ChatModel, out p.ChatState);
            AiTaskRow(top + 70, "گفتار به متن", "OfflineStt", true, out p.SttUrl, out p.SttModel, out p.SttState);
            AiTaskRow(top + 116, "متن به گفتار", "OfflineTts", true, out p.TtsUrl, out p.TtsModel, out p.TtsState);
            p.Voice = AiVoiceRow(top + 162);
            p.Audio = AiAudioRow(top + 208);
            p.Summary = AiHint(top + 254, AiPanelHeader);
            // Panel height is the summary's bottom plus 8: 52 + 254 + 40 + 8 = 354.
            p.Root.Height = top + 254 + AiPanelHeader + 8;
            // Editing any model, or changing the audio mode, rewrites the summary line.
            p.ChatModel.TextChanged += delegate { AiUpdateSummary(p); };
            p.SttModel.TextChanged += delegate { AiUpdateSummary(p); };
            p.TtsModel.TextChanged += delegate { AiUpdateSummary(p); };
            p.Audio.SelectedIndexChanged += delegate { AiUpdateSummary(p); };
            // Clearing aiBuilding closes this panel; the row helpers need the next AiBegin before
            // they are used again.
            aiBuilding = null;
        }

        /// <summary>Starts a provider's panel inside the service card; the row helpers add to it until aiBuilding is cleared.</summary>
        private AiPanel AiBegin(AiProvider provider, string title)
        {
            var p = new AiPanel { Provider = provider, Title = title ?? "" };
            // Panels start hidden 84 px down the card, below the provider row; AiShowPanel makes
            // one visible.
            p.Root = new Panel { Name = "pnlAi" + provider, BackColor = Color.Transparent, RightToLeft = RightToLeft.Yes, Visible = false };
            p.Root.SetBounds(0, 84, cardAi.Width, 400);
            p.Root.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cardAi.Controls.Add(p.Root);
            aiPanels[provider] = p;
            aiBuilding = p;
            // The first part of each panel is its description hint at top 8.
            AiHint(8, 40).Text = p.Title;
            return p;
        }

        /// <summary>Adds a control to the panel being built, as an advanced part while aiBuildingAdvanced is set.</summary>
        private T AiPart<T>(T c) where T : Control
        {
            // Every part is added to the panel root and to exactly one list, Parts or Advanced.
            // AiApplyAdvanced and the read-only lock walk these lists.
            aiBuilding.Root.Controls.Add(c);
            (aiBuildingAdvanced ? aiBuilding.Advanced : aiBuilding.Parts).Add(c);
            return c;
        }

        private Label AiLabel(string text, int top)
        {
            var l = new Label { AutoSize = false, BackColor = Color.Transparent, RightToLeft = RightToLeft.Yes, Text = text, TextAlign = ContentAlignment.MiddleRight, Font = MyEmailFont };
            // Label column: 160 wide, ending 16 px from the panel's right edge; fields and headers
            // measure from its left edge, Root.Width - 176.
            l.SetBounds(aiBuilding.Root.Width - 176, top, 160, 26);
            l.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            return AiPart(l);
        }

        /// <summary>A field left of the label column, as MyEmailField places it on a card.</summary>
        private T AiField<T>(T c, int top, int width) where T : Control
        {
            c.Font = MyEmailFont;
            // The field ends 8 px left of the label column; for example, a 400-wide field on an
            // 806 panel spans 222..622.
            c.SetBounds(aiBuilding.Root.Width - 176 - width - 8, top, width, 26);
            c.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            return AiPart(c);
        }

        private Label AiHint(int top, int height)
        {
            var l = new Label { AutoSize = false, BackColor = Color.Transparent, ForeColor = MyEmailMuted, RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.TopRight, Font = MyEmailFont, Tag = "nosearch" };
            // A hint spans the whole panel with a 16 px margin on each side.
            l.SetBounds(16, top, aiBuilding.Root.Width - 32, height);
            l.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            return AiPart(l);
        }

        /// <summary>The column titles over the task rows; the address column only where the rows have one.</summary>
        private void AiHeader(int top, bool withUrl)
        {
            // Titles run leftward from the label column: task, then the optional address, then
            // model; the state title takes what is left down to x 16.
            int x = aiBuilding.Root.Width - 176;
            Action<string, int, int> title = delegate(string text, int left, int width)
            {
                var l = new Label { AutoSize = false, BackColor = Color.Transparent, ForeColor = AiTabInk, RightToLeft = RightToLeft.Yes, Text = text, TextAlign = ContentAlignment.MiddleRight, Font = AccessBoldFont, Tag = "nosearch" };
                l.SetBounds(left, top, width, 22);
                l.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                AiPart(l);
            };
            title("کار", x, 160);
            if (withUrl) { x -= 8 + AiUrlWidth; title("آدرس سرویس", x, AiUrlWidth); }
            x -= 8 + AiModelWidth;
            title("مدل", x, AiModelWidth);
            // With an address on an 806 panel, x goes 630 → 402 → 204, so the state title spans
            // 16..196 (width 180).
            title("وضعیت", 16, x - 24);
        }

        /// <summary>
        /// One task row: its title, the address box when withUrl (else url is null), the model box
        /// (a name may be typed) and the state label that fills the rest.
        /// </summary>
        private void AiTaskRow(int top, string title, string name, bool withUrl, out TextBox url, out ComboBox model, out Label state)
        {
            AiLabel(title, top);
            int x = aiBuilding.Root.Width - 176;
            url = null;
            if (withUrl)
            {
                x -= 8 + AiUrlWidth;
                // Addresses are entered left to right and capped at 300 characters.
                url = AiPart(new TextBox { Name = "txtAiUrl" + name, RightToLeft = RightToLeft.No, MaxLength = 300, Font = MyEmailFont });
                url.SetBounds(x, top, AiUrlWidth, 26);
                url.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            }
            x -= 8 + AiModelWidth;
            model = AiPart(new ComboBox { Name = "cmbAiModel" + name, DropDownStyle = ComboBoxStyle.DropDown, RightToLeft = RightToLeft.No, Font = MyEmailFont });
            model.SetBounds(x, top, AiModelWidth, 26);
            model.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            state = AiPart(new Label { Name = "lblAiState" + name, AutoSize = false, BackColor = Color.Transparent, ForeColor = MyEmailMuted, RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleRight, Font = MyEmailFont, Tag = "nosearch" });
            // The state label is 40 px high, taller than the 26 px boxes, and it stretches with
            // the panel.
            state.SetBounds(16, top, x - 24, 40);
            state.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        }

        /// <summary>The voice of the speech model.</summary>
        private ComboBox AiVoiceRow(int top)
        {
            AiLabel("صدای جواب:", top);
            var voice = AiField(new ComboBox { DropDownStyle = ComboBoxStyle.DropDown, RightToLeft = RightToLeft.No }, top, AiModelWidth);
            voice.Name = "cmbAiVoice" + aiBuilding.Provider;
            // The voice list comes from clsAiProfiles.Voices; the DropDown style also lets another
            // name be typed.
            voice.Items.AddRange(clsAiProfiles.Voices.Cast<object>().ToArray());
            return voice;
        }

        /// <summary>Index 0: the chat model hears the recording itself (AiAudioMode.Direct); 1: it is transcribed first.</summary>
        private ComboBox AiAudioRow(int top)
        {
            AiLabel("پیام صوتی:", top);
            var audio = AiField(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes }, top, 400);
            audio.Name = "cmbAiAudio" + aiBuilding.Provider;
            // Item order matters: AiShowProfile, AiProfileOf and AiUpdateSummary all read index 1
            // as Transcribe and any other index as Direct.
            audio.Items.AddRange(new object[] { "مدل گفتگو خودش صدا را می‌شنود", "صدا اول با «گفتار به متن» نوشته می‌شود" });
            return audio;
        }

        /// <summary>null: in progress (muted), true: done (green), false: failed (red).</summary>
        private void AiState(Label state, string text, bool? ok)
        {
            // A row without a state label is skipped.
            if (state == null) return;
            state.ForeColor = ok == true ? MessengerOk : ok == false ? MessengerError : MyEmailMuted;
            state.Text = clsDigits.Convert(text);
        }

        /// <summary>Puts a model list in a combo and shows the chosen one.</summary>
        private static void AiSetItems(ComboBox combo, List<string> items, string selected)
        {
            // The refill is wrapped in BeginUpdate/EndUpdate; Text is set rather than an item, so
            // a name missing from the list still shows.
            combo.BeginUpdate();
            combo.Items.Clear();
            combo.Items.AddRange(items.Cast<object>().ToArray());
            combo.EndUpdate();
            combo.Text = selected ?? "";
        }

        /// <summary>The result of a model list request; a model already typed stays.</summary>
        private void AiFillModels(ComboBox combo, Label state, Task<List<string>> list, bool silent)
        {
            // A faulted task returns before Result is read, since reading it would rethrow. The
            // message shows on the row, and on the status label too unless silent.
            if (list.IsFaulted)
            {
                string message = list.Exception.GetBaseException().Message;
                AiState(state, "✗ " + message, false);
                if (!silent) { lblAiStatus.ForeColor = MessengerError; lblAiStatus.Text = clsDigits.Convert(message); }
                return;
            }
            List<string> names = list.Result;
            // An empty list leaves the combo's items and text as they were.
            if (names.Count == 0)
            {
                AiState(state, "✗ مدلی پیدا نشد", false);
                return;
            }
            string current = combo.Text.Trim();
            // A typed model stays even when the service did not list it; an empty box gets the
            // first listed name.
            AiSetItems(combo, names, current.Length > 0 ? current : names[0]);
            AiState(state, "✓ " + names.Count + " مدل", true);
        }

        /// <summary>Names the service a row's own address points at.</summary>
        private void AiSetOrigin(Label state, string url)
        {
            Uri uri;
            string host = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.Host + (uri.IsDefaultPort ? "" : ":" + uri.Port) : url;
            // The host is appended to the text already in the state label, so it follows the
            // message set before it.
            state.Text += " (" + host + ")";
        }

        /// <summary>An id that none of the three tasks uses (embeddings, images, moderation …).</summary>
        private static bool AiIsOthersModel(string model)
        {
            var one = new List<string> { model };
            return clsAiProfiles.Filter(one, AiTask.Chat, false).Count == 0
                && clsAiProfiles.Filter(one, AiTask.Transcribe, false).Count == 0
                && clsAiProfiles.Filter(one, AiTask.Speech, false).Count == 0;
        }

        /// <summary>Shows a profile in its panel; fetch asks the service for its models afterwards.</summary>
        private void AiShowProfile(AiPanel p, AiProfile profile, bool fetch)
        {
            // Key and address boxes exist only on some panels, so each is filled only when
            // present; null profile values become empty text.
            if (p.Key != null) p.Key.Text = profile.Key ?? "";
            if (p.ChatUrl != null) p.ChatUrl.Text = profile.BaseUrl ?? "";
            if (p.SttUrl != null) p.SttUrl.Text = profile.TranscribeUrl ?? "";
            if (p.TtsUrl != null) p.TtsUrl.Text = profile.SpeechUrl ?? "";
            p.ChatModel.Text = profile.Model ?? "";
            p.SttModel.Text = profile.TranscribeModel ?? "";
            p.TtsModel.Text = profile.SpeechModel ?? "";
            p.Voice.Text = profile.SpeechVoice ?? "";
            // Any audio mode other than Transcribe selects index 0.
            p.Audio.SelectedIndex = profile.AudioMode == AiAudioMode.Transcribe ? 1 : 0;
            AiUpdateSummary(p);
            // The fetch comes after the boxes hold the profile.
            if (fetch) AiFetchModels(p, true);
        }

        private AiProfile AiProfileOf(AiPanel p)
        {
            // The reverse of AiShowProfile: a missing box gives an empty string, every text is
            // trimmed, and any audio index other than 1 maps to Direct.
            return new AiProfile
            {
                Key = p.Key == null ? "" : p.Key.Text.Trim(),
                BaseUrl = p.ChatUrl == null ? "" : p.ChatUrl.Text.Trim(),
                TranscribeUrl = p.SttUrl == null ? "" : p.SttUrl.Text.Trim(),
                SpeechUrl = p.TtsUrl == null ? "" : p.TtsUrl.Text.Trim(),
                Model = p.ChatModel.Text.Trim(),
                TranscribeModel = p.SttModel.Text.Trim(),
                SpeechModel = p.TtsModel.Text.Trim(),
                SpeechVoice = p.Voice.Text.Trim(),
                AudioMode = p.Audio.SelectedIndex == 1 ? AiAudioMode.Transcribe : AiAudioMode.Direct
            };
        }

        /// <summary>Shows the provider's panel alone; the keep-alive row belongs to the local service.</summary>
        private void AiShowPanel(AiProvider provider)
        {
            aiProvider = provider;
            // Only the chosen provider's panel shows; if it has no panel, none shows.
            foreach (AiPanel p in aiPanels.Values) p.Root.Visible = p.Provider == provider;
            AiRelayout();
        }

        /// <summary>The voice rows show only while «تغییر مدل‌های صدا» is open; the panel shrinks to what shows.</summary>
        private void AiApplyAdvanced(AiPanel p)
        {
            foreach (Control c in p.Advanced) c.Visible = p.ShowAdvanced;
            if (p.More != null) p.More.Text = p.ShowAdvanced ? "بستن مدل‌های صدا" : "تغییر مدل‌های صدا";
            // Height is the lowest bottom among the counted controls plus 8; folded advanced
            // controls are left out of the measure.
            p.Root.Height = p.Root.Controls.Cast<Control>().Where(c => p.ShowAdvanced || !p.Advanced.Contains(c)).Max(c => c.Bottom) + 8;
        }

        /// <summary>One line on the models the panel uses for the three tasks.</summary>
        private void AiUpdateSummary(AiPanel p)
        {
            if (p.Summary == null) return;
            string chat = p.ChatModel.Text.Trim(), stt = p.SttModel.Text.Trim(), tts = p.TtsModel.Text.Trim();
            // The voice-message part names the speech-to-text model only in transcribe mode, and
            // an empty speech model reads as off.
            p.Summary.Text = "دستور: " + (chat.Length > 0 ? chat : "—")
                + "   •   پیام صوتی: " + (p.Audio.SelectedIndex == 1 ? (stt.Length > 0 ? stt : "—") : "مستقیم به همان مدل")
                + "   •   جواب صوتی: " + (tts.Length > 0 ? tts : "خاموش");
        }

        /// <summary>Stacks the service card's rows under the shown panel and the other cards under it.</summary>
        private void AiRelayout()
        {
            // Returns until the card and status label exist, since this can run while the tab is
            // still being built.
            if (cardAi == null || lblAiStatus == null) return;
            AiPanel active;
            // Rows go 8 px under the shown panel, or at 84 when the provider has no panel.
            int y = aiPanels.TryGetValue(aiProvider, out active) ? active.Root.Bottom + 8 : 84;
            bool offline = aiProvider == AiProvider.Offline;
            lblAiKeepAlive.Visible = cmbAiKeepAlive.Visible = offline;
            if (offline)
            {
                lblAiKeepAlive.Top = cmbAiKeepAlive.Top = y;
                // The offline provider adds a 36 px keep-alive row. At the built height its panel
                // ends at 84 + 354 = 438, so keep-alive sits at 446, the buttons at 482, the
                // status at 520, and the card is 588 high.
                y += 36;
            }
            btnAiTest.Top = btnAiSpeed.Top = btnAiSpeechTest.Top = y;
            lblAiStatus.Top = y + 38;
            cardAi.Height = lblAiStatus.Bottom + 12;
            // Each later card is placed only once it and the ones before it exist, because they
            // are built after this can first run.
            if (cardAiVoice == null) return;
            cardAiVoice.Top = cardAi.Bottom + 12;
            if (cardAiSpeech == null) return;
            // The speech card lays out its own rows before its bottom is used to place the usage
            // card.
            AiSpeechRelayout();
            cardAiSpeech.Top = cardAiVoice.Bottom + 12;
            if (cardAiUsage != null) cardAiUsage.Top = cardAiSpeech.Bottom + 12;
        }
    }
}
