/*
 * Drives the AI tab of the settings form: it builds the voice and bot card, loads saved AiSettings
 * into the controls, reads the controls back into a fresh AiSettings, and saves them. It also
 * fetches model lists and runs chat and speech tests. Slow work runs in Task.Run, and each
 * continuation checks IsDisposed and then uses BeginInvoke, so controls are only touched on the UI
 * thread. The aiUsers list is shared: it fills the grid's user combo and maps names back to
 * UserID. LoadAiVoiceSettings sets the card's controls, so BuildAiVoiceCard must have created them
 * before it runs.
 */
using ObvaVo;
using SSP1126.PcPos;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Media;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using BellaVan;
using BellaVan.Classes;
using BellaVan.Classes.Ai;


namespace BellaVan
{
    public partial class frmSettings : frmJaltelin
    {
        private void AiFetchModels(AiPanel p, bool silent)
        {
            if (p.Provider == AiProvider.IHesab)
            {
                this.AiFetchCredit(p, silent);
                return;
            }
            // Fetched is set before any result arrives, so the tab's Enter handler does not start
            // a second round, even if this fetch fails.
            p.Fetched = true;
            var provider = p.Provider;
            // Providers without a key box have p.Key null, and they proceed with an empty key.
            var key = p.Key == null ? "" : p.Key.Text.Trim();
            var defaultUrl = p.ChatUrl.Text.Trim();
            var tasks = new List<Tuple<AiTask, string, ComboBox, Label>>();
            tasks.Add(Tuple.Create(AiTask.Chat, defaultUrl, p.ChatModel, p.ChatState));
            tasks.Add(Tuple.Create(AiTask.Transcribe, p.SttUrl == null ? "" : p.SttUrl.Text.Trim(), p.SttModel, p.SttState));
            tasks.Add(Tuple.Create(AiTask.Speech, p.TtsUrl == null ? "" : p.TtsUrl.Text.Trim(), p.TtsModel, p.TtsState));
            if (!silent) lblAiStatus.Text = "";
            var fetched = new Dictionary<string, Task<List<string>>>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in tasks)
            {
                var task = item.Item1;
                var combo = item.Item3;
                var state = item.Item4;
                var job = item.Item2;
                // Offline speech with no URL of its own is reported as off, meaning replies are
                // text only, and no request is made.
                if (task == AiTask.Speech && provider == AiProvider.Offline && job.Length == 0)
                {
                    this.AiState(state, "خاموش؛ جواب فقط متن", false);
                    continue;
                }
                // The trailing slash is trimmed so "x/v1/" and "x/v1" map to the same dictionary
                // entry.
                var url = (job.Length > 0 ? job : defaultUrl).TrimEnd('/');
                // A row is dedicated only when it has its own URL that differs from the chat URL,
                // ignoring case and a trailing slash. Only then is that origin shown beside its
                // state label.
                var dedicated = job.Length > 0 && !string.Equals(job.TrimEnd('/'), defaultUrl.TrimEnd('/'), StringComparison.OrdinalIgnoreCase);
                if (url.Length == 0)
                {
                    this.AiState(state, "✗ آدرس وارد نشده", false);
                    continue;
                }
                // Only OpenAI is blocked on an empty key; other providers go on to the request.
                if (provider == AiProvider.OpenAI && key.Length == 0)
                {
                    this.AiState(state, "اول کلید را وارد کنید", false);
                    continue;
                }
                this.AiState(state, "در حال خواندن فهرست...", null);
                Task<List<string>> list;
                // The first row with a given URL starts the Task, and later rows with the same URL
                // reuse it and attach their own continuation. The dictionary ignores case, so URLs
                // differing only in case share one request.
                if (!fetched.TryGetValue(url, out list)) fetched[url] = list = Task.Run(() =>
                {
                    // LM first tries LmModels. If that gives no names, or for any other provider,
                    // the generic Models call runs with a 20 second timeout. Names matched by
                    // AiIsOthersModel are then removed.
                    List<string> names = provider == AiProvider.LM ? clsAiRequest.LmModels(url) : new List<string>();
                    if (names.Count == 0) names = clsAiRequest.Models(provider, url, key, TimeSpan.FromSeconds(20));
                    if (names.Count > 0) names.RemoveAll(AiIsOthersModel);
                    return names;
                });
                // combo, state and dedicated are locals declared inside the loop, so each
                // continuation fills its own row even when several share one Task.
                list.ContinueWith(t =>
                {
                    if (this.IsDisposed) return;
                    this.BeginInvoke((Action)(() =>
                    {
                        AiFillModels(combo, state, t, silent);
                        if (dedicated) this.AiSetOrigin(state, url);
                    }));
                });
            }
        }

        private void BuildAiVoiceCard(int left, int width)
        {
            cardAiVoice = new SettingsCard
            {
                Title = "جواب صوتی و گزارش از ربات بله و تلگرام",
                Name = "cardAiVoice",
                BackColor = Color.White,
                RightToLeft = RightToLeft.Yes
            };
            // The card sits 12 pixels below cardAi and is 540 pixels high.
            cardAiVoice.SetBounds(left, cardAi.Bottom + 12, width, 540);
            cardAiVoice.AccentColor = Color.FromArgb(124, SettingsHeaderHeight, 237);

            chkAiSpeakInApp = new ToggleSwitch { Name = "chkAiSpeakInApp", Text = "جواب گزارش در پنجره دستیار با صدا هم خوانده شود (موتور صدا: کارت «موتور صدا و سرعت پاسخ»)", UseVisualStyleBackColor = true };
            chkAiSpeakInApp.SetBounds(16, 48, width - 32, 28);
            chkAiSpeakInApp.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cardAiVoice.Controls.Add(chkAiSpeakInApp);

            chkAiBotReports = new ToggleSwitch { Name = "chkAiBotReports", Text = "شماره‌های زیر از ربات بله و تلگرام با پیام صوتی یا متن گزارش بگیرند و سند بدهند", UseVisualStyleBackColor = true };
            chkAiBotReports.SetBounds(16, 84, width - 32, 28);
            chkAiBotReports.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cardAiVoice.Controls.Add(chkAiBotReports);
            chkAiBotVoice = new ToggleSwitch { Name = "chkAiBotVoice", Text = "جواب ربات با پیام صوتی هم فرستاده شود", UseVisualStyleBackColor = true };
            chkAiBotVoice.SetBounds(16, 116, width - 32, 28);
            chkAiBotVoice.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cardAiVoice.Controls.Add(chkAiBotVoice);
            chkAiBotAgent = new ToggleSwitch { Name = "chkAiBotAgent", Text = "سرویس ربات: وقتی برنامه بسته است هم کار کند (با ویندوز روی همین کامپیوتر؛ همه دفترهای مالی که ربات‌شان روشن است)", UseVisualStyleBackColor = true };
            chkAiBotAgent.SetBounds(16, 148, width - 32, 28);
            chkAiBotAgent.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cardAiVoice.Controls.Add(chkAiBotAgent);

            // A failure here is only logged. The card is still built from whatever aiUsers already
            // holds.
            try { aiUsers = clsAccess.Users(); }
            catch (Exception ex) { clsErrorLog.Write(ex, "فهرست کاربران برای گزارش ربات"); }
            grdAiBotUsers = new DataGridView
            {
                Name = "grdAiBotUsers",
                RightToLeft = RightToLeft.Yes,
                AllowUserToAddRows = true,
                AllowUserToDeleteRows = true,
                AllowUserToResizeRows = false,
                RowHeadersWidth = 28,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                BackgroundColor = Color.White,
                BorderStyle = BorderStyle.FixedSingle,
                Font = MyEmailFont,
                EditMode = DataGridViewEditMode.EditOnEnter
            };
            grdAiBotUsers.Columns.Add(new DataGridViewTextBoxColumn { Name = "clmPhone", HeaderText = "شماره موبایل", FillWeight = 45 });
            var clmUser = new DataGridViewComboBoxColumn { Name = "clmUser", HeaderText = "کاربر برنامه (دسترسی‌های همین کاربر)", FillWeight = 55, FlatStyle = FlatStyle.Flat };
            // The combo holds user names, not IDs. AiBotUsersFromForm maps a name back with
            // FirstOrDefault, so two users with the same name both resolve to the first.
            foreach (var u in aiUsers) clmUser.Items.Add(u.Name);
            grdAiBotUsers.Columns.Add(clmUser);
            // Suppressing DataError stops the grid from raising its exception dialog when a cell
            // value is not among the combo items.
            grdAiBotUsers.DataError += (s, e) => { e.ThrowException = false; };
            var lblVia = new Label { Text = "یادآوری‌های دستیار در وقتش به این شماره‌ها برسد از طریق:", BackColor = Color.Transparent, RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleRight, Font = MyEmailFont, Tag = "nosearch" };
            lblVia.SetBounds(width - 16 - 330, 184, 330, 26);
            lblVia.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cardAiVoice.Controls.Add(lblVia);
            cmbAiReminderVia = new ComboBox { Name = "cmbAiReminderVia", DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Font = MyEmailFont };
            // The item order is stored as ReminderVia, index 0 to 3, so reordering the items
            // changes the meaning of saved values.
            cmbAiReminderVia.Items.AddRange(new object[] { "ربات بله / تلگرام؛ اگر در دسترس نبود پیامک", "فقط ربات بله / تلگرام", "فقط پیامک", "هم ربات هم پیامک" });
            // The combo takes the width left of the 330 pixel label, never less than 200 pixels.
            cmbAiReminderVia.SetBounds(16, 184, Math.Max(200, width - 16 - 330 - 24), 26);
            cmbAiReminderVia.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cardAiVoice.Controls.Add(cmbAiReminderVia);
            grdAiBotUsers.SetBounds(16, 222, width - 32, 150);
            grdAiBotUsers.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cardAiVoice.Controls.Add(grdAiBotUsers);
            this.MyEmailHint(cardAiVoice, 380, 150).Text =
                "ربات‌ها در بخش «پیام‌رسان‌ها» تنظیم می‌شوند. صاحب هر شماره یک بار ربات را باز می‌کند و دکمه «ارسال شماره موبایل» را می‌زند؛ پیام‌رسان شماره را تایید می‌کند، پس با شماره دیگری کاری نمی‌شود. از آن به بعد پیام صوتی یا متن می‌فرستد: گزارش («گزارش کار امروز»، «مانده حساب رحیمی») با متن و صدا جواب داده می‌شود و سند («برای رحیمی دو تا کولر فاکتور کن، نقد تسویه کن») سند موقت می‌شود و کارتش با دکمه «تایید و ثبت» برای همان کاربر (یا کاربر دیگری از این فهرست که دسترسی ثبت همان سند را دارد) می‌آید؛ تایید همان‌جا ثبت می‌کند. هر کار فقط با دسترسی کاربر انتخاب‌شده انجام می‌شود. «وقتی برنامه بسته است»: دستیار با ویندوز این کامپیوتر بدون پنجره اجرا می‌شود (آیکون کنار ساعت ویندوز) و به همین دفتر مالی وصل است؛ کامپیوتر باید روشن و ویندوز باز باشد. یادآوری: به دستیار بگویید «دو ساعت دیگه بهم یادآوری کن ...» یا «فردا ساعت هشت صبح با پیامک یادم بنداز ...»؛ در تقویم همان روز ثبت می‌شود و در وقتش به شماره‌ای که به همان کاربر وصل است (ربات بله / تلگرام یا پیامک، طبق انتخاب بالا) فرستاده می‌شود.";
            tabAi.Controls.Add(cardAiVoice);
        }
        private void LoadAiVoiceSettings(AiSettings s)
        {
            this.chkAiSpeakInApp.Checked = s.SpeakInApp;
            this.chkAiBotReports.Checked = s.BotReports;
            this.chkAiBotVoice.Checked = s.BotVoice;
            // The box is checked when the agent is explicitly wanted, or when no decision was ever
            // made and the bot is enabled. aiBotAgentShown records the value shown here so that
            // SaveAiSettings can tell whether the user changed it.
            this.chkAiBotAgent.Checked = clsAiAgent.BotWanted || (!clsAiAgent.BotDecided && clsAiBot.Enabled);
            this.aiBotAgentShown = this.chkAiBotAgent.Checked;
            // Out-of-range stored values are clamped: 7 gives 3 and -1 gives 0.
            this.cmbAiReminderVia.SelectedIndex = Math.Max(0, Math.Min(3, s.ReminderVia));
            grdAiBotUsers.Rows.Clear();
            foreach (var u in s.BotUsers)
            {
                // A row whose UserID is no longer among aiUsers keeps its phone but has an empty
                // user cell. The next AiBotUsersFromForm then drops that row.
                var user = aiUsers.FirstOrDefault(x => x.UserID == u.UserID);
                var row = grdAiBotUsers.Rows.Add();
                grdAiBotUsers.Rows[row].Cells["clmPhone"].Value = clsMessenger.DisplayPhone(u.Phone);
                grdAiBotUsers.Rows[row].Cells["clmUser"].Value = user == null ? null : user.Name;
            }
        }
        private List<AiBotUser> AiBotUsersFromForm()
        {
            var result = new List<AiBotUser>();
            foreach (DataGridViewRow row in grdAiBotUsers.Rows)
            {
                if (row.IsNewRow) continue;
                // The phone text is converted to Latin digits, then to international form, and a
                // null result means the number was rejected. Rows are skipped when they are the
                // new-row placeholder, have an invalid phone, name no known user, or repeat an
                // earlier phone. For example, two rows with the same number keep only the first.
                var phone = clsMessenger.InternationalPhone(clsAiMatch.Latin(Convert.ToString(row.Cells["clmPhone"].Value)));
                var name = Convert.ToString(row.Cells["clmUser"].Value);
                var user = aiUsers.FirstOrDefault(x => x.Name == name);
                if (phone == null || user == null || result.Any(x => x.Phone == phone)) continue;
                result.Add(new AiBotUser { Phone = phone, UserID = user.UserID });
            }
            return result;
        }
        private void AiSpeechTest()
        {
            // The settings come from the current, unsaved form, so the test uses whatever is being
            // edited.
            var s = this.AiSettingsFromForm();
            var state = AiActive.TtsState;
            if (!s.ServiceCanSpeak)
            {
                AiState(state, "✗ مدل و آدرس متن به گفتار را وارد کنید", false);
                return;
            }
            // The button stays disabled until the result arrives, and is then re-enabled only if
            // the form is editable.
            btnAiSpeechTest.Enabled = false;
            AiState(state, "در حال ساختن صدای آزمایشی...", null);
            // A fixed sample sentence is synthesised as WAV on a pool thread.
            Task.Run(() => clsAiAssistant.Speak(s, "فروش امروز دوازده میلیون و پانصد هزار ریال در هفت فاکتور.", "wav")).ContinueWith(t =>
            {
                if (this.IsDisposed) return;
                this.BeginInvoke((Action)(() =>
                {
                    btnAiSpeechTest.Enabled = aiEditable;
                    if (t.IsFaulted)
                    {
                        AiState(state, "✗ صدا ساخته نشد", false);
                        lblAiStatus.ForeColor = MessengerError;
                        lblAiStatus.Text = clsDigits.Convert("متن به گفتار: " + t.Exception.GetBaseException().Message);
                        return;
                    }
                    try
                    {
                        // WAV bytes pass through FixWav and play from memory. The player is kept
                        // in a field, so it stays referenced while Play runs asynchronously. Any
                        // other bytes are treated as MP3.
                        if (clsAiAudio.IsWav(t.Result))
                        {
                            aiTestPlayer = new SoundPlayer(new MemoryStream(clsAiAudio.FixWav(t.Result)));
                            aiTestPlayer.Load();
                            aiTestPlayer.Play();
                        }
                        else clsAiAudio.PlayMp3(t.Result);
                        AiState(state, "✓ صدا ساخته و پخش شد", true);
                    }
                    catch (Exception ex)
                    {
                        // Playback failures are reported separately from synthesis failures,
                        // because the audio did arrive.
                        AiState(state, "✗ صدا رسید ولی پخش نشد", false);
                        lblAiStatus.ForeColor = MessengerError;
                        lblAiStatus.Text = ex.Message;
                    }
                }));
            });
        }
        private void LoadAiSettings()
        {
            AiSettings s;
            // If loading fails, the error is logged and the form shows default settings instead.
            try { s = clsAiAssistant.Load(); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن تنظیمات دستیار هوشمند");
                s = new AiSettings();
            }
            foreach (var p in aiPanels.Values)
            {
                AiProfile profile;
                // A provider with no saved profile gets that provider's defaults.
                if (!s.Profiles.TryGetValue(p.Provider, out profile)) profile = clsAiProfiles.Defaults(p.Provider);
                this.AiShowProfile(p, profile, false);
            }
            // aiSavedCode holds the IHesab profile key, or "" when there is none.
            AiProfile waste; this.aiSavedCode = s.Profiles.TryGetValue(AiProvider.IHesab, out waste) ? waste.Key ?? "" : "";
            // A provider not in AiProviderOrder gives -1, which Math.Max turns into 0, the first
            // provider.
            cmbAiProvider.SelectedIndex = Math.Max(0, Array.IndexOf(AiProviderOrder, s.Provider));
            this.AiShowPanel(AiProviderOrder[cmbAiProvider.SelectedIndex]);
            lblAiStatus.ForeColor = MyEmailMuted;
            lblAiStatus.Text = s.IsReady ? "" : "هنوز تنظیم نشده است.";
            LoadAiVoiceSettings(s);
            LoadAiSpeechSettings(s);
            // A KeepAlive value not in AiKeepAliveValues, including null, selects index 0.
            var keep = Array.IndexOf(AiKeepAliveValues, (s.KeepAlive ?? "").Trim());
            cmbAiKeepAlive.SelectedIndex = keep < 0 ? 0 : keep;
            // The prices are copied, so edits on the form do not change s.Prices until saved.
            aiPrices = new Dictionary<string, AiPrice>(s.Prices, StringComparer.OrdinalIgnoreCase);
            // On entering the tab, models are fetched silently once per active panel, and usage is
            // loaded once. The handler is added every time this method runs.
            this.tabAi.Enter += (sender, e) =>
            {
                if ((aiEditable || aiProvider == AiProvider.IHesab) && !AiActive.Fetched) AiFetchModels(AiActive, true);
                if (!aiUsageLoaded) AiLoadUsage();
            };
        }

        private AiSettings AiSettingsFromForm()
        {
            // SelectedIndex is -1 when nothing is selected; Math.Max turns that into 0, which
            // avoids an invalid array index.
            var s = new AiSettings
            {
                Provider = aiProvider,
                SpeakInApp = chkAiSpeakInApp.Checked,
                BotReports = chkAiBotReports.Checked,
                BotVoice = chkAiBotVoice.Checked,
                ReminderVia = Math.Max(0, cmbAiReminderVia.SelectedIndex),
                BotUsers = AiBotUsersFromForm(),
                KeepAlive = AiKeepAliveValues[Math.Max(0, cmbAiKeepAlive.SelectedIndex)],
                Prices = new Dictionary<string, AiPrice>(aiPrices, StringComparer.OrdinalIgnoreCase)
            };
            // Profiles are collected from every provider panel, not only the active one. Apply
            // then copies the active provider's profile into the top-level settings.
            foreach (var p in aiPanels.Values) s.Profiles[p.Provider] = AiProfileOf(p);
            s.Apply(s.Profiles[aiProvider]);
            AiSpeechToSettings(s);
            return s;
        }
        private void AiTest(Button button)
        {
            var s = this.AiSettingsFromForm();
            var state = AiActive.ChatState;
            // The hint depends on the provider: credit-based providers need an activation code and
            // a model, others need an address and a model.
            if (!s.IsReady)
            {
                AiState(state, s.UsesCredit ? "✗ کد فعال‌سازی و مدل را وارد کنید" : "✗ آدرس و مدل را وارد کنید", false);
                return;
            }
            button.Enabled = false;
            AiState(state, "در حال آزمایش...", null);
            lblAiStatus.ForeColor = MyEmailMuted;
            lblAiStatus.Text = "یک دستور متنی آزمایشی به مدل فرستاده می‌شود...";
            // started is used to show whole elapsed seconds; for example, 3.7 seconds is shown as
            // 3.
            var started = DateTime.Now;
            Task.Run(() =>
            {
                bool ok;
                var result = clsAiAssistant.Test(s, out ok);
                return Tuple.Create(ok, result);
            }).ContinueWith(t =>
            {
                if (this.IsDisposed) return;
                this.BeginInvoke((Action)(() =>
                {
                    button.Enabled = aiEditable;
                    // A faulted task and a test that returned ok = false both count as failure.
                    // Checking IsFaulted first avoids reading Result from a faulted task.
                    var ok = !t.IsFaulted && t.Result.Item1;
                    int sec = (int)(DateTime.Now - started).TotalSeconds;
                    AiState(state, ok ? "✓ درست فهمید (" + sec + " ثانیه)" : "✗ آزمایش نشد", ok);
                    lblAiStatus.ForeColor = ok ? MessengerOk : MessengerError;
                    // On success, the note reminds the user that the settings only take effect
                    // after saving.
                    lblAiStatus.Text = clsDigits.Convert(t.IsFaulted ? "آزمایش انجام نشد: " + t.Exception.GetBaseException().Message : t.Result.Item2 + (ok ? "  (بعد از «ثبت» تنظیمات فعال می‌شود)" : ""));
                }));
            });
        }
        private void SaveAiSettings()
        {
            // Nothing is saved when the tab was never built or the settings are read-only.
            if (tabAi == null || !aiEditable) return;
            try
            {
                clsAiAssistant.Save(AiSettingsFromForm());
                clsAiBot.Reload();
                // Configure runs when the user toggled the box, or when the box is checked but the
                // agent is not yet wanted, such as the default shown when no decision was made.
                // Otherwise only EnsureMobileDefault runs.
                if (chkAiBotAgent.Checked != aiBotAgentShown || (chkAiBotAgent.Checked && !clsAiAgent.BotWanted)) clsAiAgent.Configure(chkAiBotAgent.Checked);
                else clsAiAgent.EnsureMobileDefault();
                // The box and aiBotAgentShown are resynced to BotWanted. If Configure did not take
                // effect, the box reverts.
                aiBotAgentShown = chkAiBotAgent.Checked = clsAiAgent.BotWanted;
            }
            catch (Exception ex)
            {
                // A failure in save, reload or agent setup is shown in a message box, and the
                // steps after the failing one do not run.
                AppMessageBox.Show("تنظیمات دستیار هوشمند ذخیره نشد:\n" + ex.Message, "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
    }
}
