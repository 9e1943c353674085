/*
 * Builds the speech card of the AI settings tab and keeps it in step with an AiSettings object. It
 * also runs the model speed test and the voice trial. LoadAiSpeechSettings pushes settings into
 * the controls and AiSpeechToSettings reads them back by combo index, so both depend on the combo
 * items being added in the same order as AiVoiceEngines, AiVoiceRates, AiCommaPauses and
 * AiPeriodPauses. Changing the engine goes through AiShowEngine, which toggles the engine rows and
 * calls AiRelayout, which restacks them. The speed test and voice trial do their work off the UI
 * thread and hand results back with BeginInvoke, but only while the form still exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;
using BellaVan.Classes;
using BellaVan.Classes.Ai;

namespace BellaVan
{
    public partial class frmSettings
    {
        /// <summary>
        /// Formats with thousands grouping and at most two decimals in invariant culture, then
        /// passes the text through DecimalText and clsDigits.Convert; for example 1234.5 becomes
        /// "1,234.5" before those two steps.
        /// </summary>
        private static string AiNumber(decimal value)
        {
            return clsDigits.Convert(clsAiAssistant.DecimalText(
                value.ToString("#,0.##", CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Below 10 one decimal is kept (3.46 gives "3.5"); from 10 up the value is rounded and
        /// grouped (1234.6 gives "1,235").
        /// </summary>
        private static string AiDecimal(double value)
        {
            return clsDigits.Convert(clsAiAssistant.DecimalText(
                value.ToString(value < 10 ? "0.0" : "#,0", CultureInfo.InvariantCulture)));
        }

        private void AiSpeedTest()
        {
            // Settings are read from the form, not from storage, so unsaved edits are what get
            // tested.
            AiSettings tested = AiSettingsFromForm();
            // The chat state label is captured before the work starts, so the continuation writes
            // its result to the same label that showed the "testing" text.
            Label state = AiActive.ChatState;
            if (!tested.IsReady)
            {
                AiState(state, tested.UsesCredit
                                   ? "✗ کد فعال‌سازی و مدل را وارد کنید"
                                   : "✗ آدرس و مدل را وارد کنید", false);
                return;
            }
            btnAiSpeed.Enabled = false;
            AiState(state, "در حال تست سرعت...", null);
            lblAiStatus.ForeColor = MyEmailMuted;
            lblAiStatus.Text = tested.Provider == AiProvider.Offline
                ? "دستور آزمایشی دو بار به مدل فرستاده می‌شود؛ روی CPU شاید یکی دو دقیقه طول بکشد..."
                : "یک دستور آزمایشی به مدل فرستاده می‌شود...";
            // SpeedTest blocks, so it runs on the thread pool; its out values cannot leave the
            // lambda directly, so they are packed as (success, long report, short message).
            Task.Run(() =>
            {
                bool success;
                string message;
                string result = clsAiAssistant.SpeedTest(tested, out success, out message);
                return Tuple.Create(success, result, message);
            }).ContinueWith(test =>
            {
                // The continuation runs on a pool thread; after the form is disposed nothing is
                // touched, otherwise the UI work is posted to the form's thread.
                if (IsDisposed)
                    return;
                BeginInvoke(new Action(() =>
                {
                    // The button is restored to aiEditable rather than true, so a form whose AI
                    // fields are locked stays locked.
                    btnAiSpeed.Enabled = aiEditable;
                    // A faulted task has no Result, and reading it would throw, so IsFaulted is
                    // checked first and the && stops there. The short message goes to the chat
                    // state and the long report to lblAiStatus.
                    bool ok = !test.IsFaulted && test.Result.Item1;
                    AiState(state, ok ? test.Result.Item3 : "✗ تست سرعت انجام نشد", ok);
                    lblAiStatus.ForeColor = ok ? Color.FromArgb(55, 65, 81) : MessengerError;
                    lblAiStatus.Text = clsDigits.Convert(test.IsFaulted
                        ? "تست سرعت انجام نشد: " + test.Exception.GetBaseException().Message
                        : test.Result.Item2);
                    // The status label grows to fit its wrapped right-to-left text plus 8 px,
                    // never below 56 px, and AiRelayout then moves the controls below it.
                    lblAiStatus.Height = Math.Max(56, TextRenderer.MeasureText(
                        lblAiStatus.Text, lblAiStatus.Font,
                        new Size(lblAiStatus.Width, 0),
                        TextFormatFlags.RightToLeft | TextFormatFlags.WordBreak).Height + 8);
                    AiRelayout();
                    AiLoadUsage();
                }));
            });
        }

        // کارت «موتور صدا و سرعت پاسخ»

        private void BuildAiSpeechCard(int left, int width)
        {
            cardAiSpeech = new SettingsCard
            {
                Title = "موتور صدا و سرعت پاسخ",
                Name = "cardAiSpeech",
                BackColor = Color.White,
                RightToLeft = RightToLeft.Yes
            };
            // The card starts 12 px below cardAiVoice, so that card must already exist; the height
            // of 600 is provisional until AiSpeechRelayout sets the real one.
            cardAiSpeech.SetBounds(left, cardAiVoice.Bottom + 12, width, 600);
            cardAiSpeech.AccentColor = Color.FromArgb(124, 58, 237);

            MyEmailLabel(cardAiSpeech, "موتور صدا:", 48);
            cmbAiVoiceEngine = MyEmailField(cardAiSpeech, new ComboBox
            {
                Name = "cmbAiVoiceEngine",
                DropDownStyle = ComboBoxStyle.DropDownList,
                RightToLeft = RightToLeft.Yes
            }, 48, 400, 0);
            // Item order must match AiVoiceEngines, because AiSelectedEngine maps SelectedIndex
            // straight into that array.
            cmbAiVoiceEngine.Items.AddRange(new object[]
            {
                "سرویس هوش مصنوعی (مدل و صدای «متن به گفتار» بالا)",
                "Azure Speech — صداهای فارسی ایران (دلارا، فرید)",
                "Piper — روی همین کامپیوتر، بدون اینترنت"
            });
            lblAiEngineHint = MyEmailHint(cardAiSpeech, 82, AiPanelHeader);

            // Labels and fields of the Azure rows are collected so AiShowEngine can hide them
            // together; the Piper rows below start at the same positions because only one of the
            // two sets is visible at a time.
            aiAzureRows.Add(MyEmailLabel(cardAiSpeech, "منطقه (Region):", 128));
            txtAiAzureRegion = MyEmailField(cardAiSpeech, new TextBox
            {
                Name = "txtAiAzureRegion",
                RightToLeft = RightToLeft.No,
                MaxLength = 300
            }, 128, 400, 0);
            AiCue(txtAiAzureRegion, "westeurope   یا آدرس کامل endpoint");
            aiAzureRows.Add(txtAiAzureRegion);
            aiAzureRows.Add(MyEmailLabel(cardAiSpeech, "کلید Azure Speech:", 162));
            txtAiAzureKey = MyEmailField(cardAiSpeech, new TextBox
            {
                Name = "txtAiAzureKey",
                RightToLeft = RightToLeft.No,
                UseSystemPasswordChar = true,
                MaxLength = 300
            }, 162, 400, 0);
            aiAzureRows.Add(txtAiAzureKey);
            aiAzureRows.Add(MyEmailLabel(cardAiSpeech, "صدا:", 196));
            // DropDown style lets a voice name be typed that is not in the list; the typed Text is
            // what gets saved.
            cmbAiAzureVoice = MyEmailField(cardAiSpeech, new ComboBox
            {
                Name = "cmbAiAzureVoice",
                DropDownStyle = ComboBoxStyle.DropDown,
                RightToLeft = RightToLeft.No
            }, 196, 260, 0);
            cmbAiAzureVoice.Items.AddRange(clsAiVoice.AzureVoices.Cast<object>().ToArray());
            aiAzureRows.Add(cmbAiAzureVoice);

            aiPiperRows.Add(MyEmailLabel(cardAiSpeech, "برنامه Piper:", 128));
            txtAiPiperPath = MyEmailField(cardAiSpeech, new TextBox
            {
                Name = "txtAiPiperPath",
                RightToLeft = RightToLeft.No,
                MaxLength = 400
            }, 128, 400, 0);
            AiCue(txtAiPiperPath,
                  "خالی = Voice\\piper\\piper.exe کنار برنامه، یا آدرس سرویس http");
            aiPiperRows.Add(txtAiPiperPath);
            aiPiperRows.Add(MyEmailLabel(cardAiSpeech, "مدل فارسی (onnx):", 162));
            txtAiPiperModel = MyEmailField(cardAiSpeech, new TextBox
            {
                Name = "txtAiPiperModel",
                RightToLeft = RightToLeft.No,
                MaxLength = 400
            }, 162, 400, 0);
            AiCue(txtAiPiperModel, "خالی = اولین fa_IR-*.onnx کنار piper.exe");
            aiPiperRows.Add(txtAiPiperModel);

            MyEmailLabel(cardAiSpeech, "سرعت خواندن:", 238);
            cmbAiVoiceRate = MyEmailField(cardAiSpeech, new ComboBox
            {
                Name = "cmbAiVoiceRate",
                DropDownStyle = ComboBoxStyle.DropDownList,
                RightToLeft = RightToLeft.Yes
            }, 238, AiUrlWidth, 0);
            // One item per entry of AiVoiceRates, in the same order: 0 gives the normal label, -5
            // gives "5% slower" plus the recommended marker, and 10 gives "10% faster".
            foreach (int rate in AiVoiceRates)
                cmbAiVoiceRate.Items.Add(clsDigits.Convert(
                    rate == 0 ? "عادی"
                              : rate < 0 ? (-rate) + "٪ آرام‌تر" : rate + "٪ تندتر")
                    + (rate == -5 ? " (پیشنهادی)" : ""));
            MyEmailLabel(cardAiSpeech, "مکث بعد از ویرگول:", 272);
            cmbAiCommaPause = MyEmailField(cardAiSpeech, new ComboBox
            {
                Name = "cmbAiCommaPause",
                DropDownStyle = ComboBoxStyle.DropDownList,
                RightToLeft = RightToLeft.Yes
            }, 272, AiUrlWidth, 0);
            // Comma pauses mark 350 ms as recommended and period pauses mark 700 ms.
            foreach (int pause in AiCommaPauses)
                cmbAiCommaPause.Items.Add(PauseTitle(pause, 350));
            MyEmailLabel(cardAiSpeech, "مکث بعد از نقطه:", 306);
            cmbAiPeriodPause = MyEmailField(cardAiSpeech, new ComboBox
            {
                Name = "cmbAiPeriodPause",
                DropDownStyle = ComboBoxStyle.DropDownList,
                RightToLeft = RightToLeft.Yes
            }, 306, AiUrlWidth, 0);
            foreach (int pause in AiPeriodPauses)
                cmbAiPeriodPause.Items.Add(PauseTitle(pause, 700));
            MyEmailLabel(cardAiSpeech, "ffmpeg (پیام صوتی):", 340);
            txtAiFfmpeg = MyEmailField(cardAiSpeech, new TextBox
            {
                Name = "txtAiFfmpeg",
                RightToLeft = RightToLeft.No,
                MaxLength = 400
            }, 340, 400, 0);
            AiCue(txtAiFfmpeg, "خالی = Voice\\ffmpeg.exe کنار برنامه یا PATH ویندوز");

            // Buttons are placed from the right edge, 16 px in, moving left; AiSpeechButton shifts
            // buttonRight past each one it adds.
            int buttonRight = cardAiSpeech.Width - 16;
            btnAiVoiceTry = AiSpeechButton("آزمایش این صدا", 384, ref buttonRight, 150);
            btnAiVoiceClear = AiSpeechButton("پاک کردن حافظه صداها", 384, ref buttonRight, 180);
            btnAiVoiceTry.Click += (_, __) => AiVoiceTry();
            btnAiVoiceClear.Click += (_, __) =>
            {
                // ClearCache returns how many cached clips it deleted, and that count is shown in
                // the state label.
                int deleted = clsAiVoice.ClearCache();
                AiVoiceState(clsDigits.Convert(deleted + " صدای ذخیره‌شده پاک شد."));
            };
            lblAiVoiceState = MyEmailHint(cardAiSpeech, 428, 26);

            // Pairs each field with the control added just before it in cardAiSpeech.Controls.
            // This works only as long as every listed field is added immediately after its own
            // label.
            var rowTops = cardAiSpeech.Controls.Cast<Control>().ToList();
            foreach (Control c in new Control[]
            {
                txtAiAzureRegion, txtAiAzureKey, cmbAiAzureVoice,
                txtAiPiperPath, txtAiPiperModel, cmbAiVoiceRate,
                cmbAiCommaPause, cmbAiPeriodPause, txtAiFfmpeg
            })
                aiSpeechRows.Add(new[] { rowTops[rowTops.IndexOf(c) - 1], c });

            (lblAiSpeechHelp = MyEmailHint(cardAiSpeech, 458, 130)).Text =
                "سرعت: جواب جمله به جمله خوانده می‌شود؛ اولین جمله که ساخته شد پخش می‌شود و بقیه همزمان ساخته می‌شوند. هر صدای ساخته‌شده روی همین کامپیوتر می‌ماند و تکرارش بی‌درنگ است؛ جمله‌های ثابت (\u00AB\u0633\u0646\u062F آماده تایید است\u00BB و مانند آن) با باز شدن دستیار از قبل ساخته می‌شوند. سؤال‌های پرتکرار (\u00AB\u0641\u0631\u0648\u0634 \u0627\u0645\u0631\u0648\u0632\u00BB، \u00AB\u06AF\u0632\u0627\u0631\u0634 \u06A9\u0627\u0631\u00BB، \u00AB\u0645\u0648\u062C\u0648\u062F\u06CC \u0635\u0646\u062F\u0648\u0642\u00BB، \u00AB\u0628\u062F\u0647\u06A9\u0627\u0631\u0627\u0646\u00BB) بدون مدل زبانی جواب داده می‌شوند. keep_alive: اتصال سرویس‌ها و برنامه Piper به اندازه «ماندن مدل در حافظه» (کارت بالا) باز می‌مانند تا درخواست بعدی منتظر اتصال تازه نماند.\nپیام صوتی ربات: Azure خودش OGG می‌دهد؛ برای بقیه، اگر ffmpeg باشد صدا با همین مکث‌ها پیام صوتی (OGG) می‌شود، وگرنه یک درخواست یک‌جا به سرویس.";

            // The handler is attached only after every control exists, because AiShowEngine
            // touches the row lists and the hint label.
            cmbAiVoiceEngine.SelectedIndexChanged += (_, __) => AiShowEngine();
            tabAi.Controls.Add(cardAiSpeech);
        }

        /// <summary>
        /// Adds a right-anchored 32 px button ending at right, then moves right left by the width
        /// plus an 8 px gap. With a 600 px card, right starts at 584, the 150 px button spans
        /// 434–584, and the next 180 px button spans 246–426.
        /// </summary>
        private Button AiSpeechButton(string text, int top, ref int right, int width)
        {
            var button = new Button
            {
                Text = text,
                Font = MyEmailFont,
                RightToLeft = RightToLeft.Yes,
                UseVisualStyleBackColor = true
            };
            button.SetBounds(right - width, top, width, 32);
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            right -= width + 8;
            cardAiSpeech.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// 350 gives "0.35" seconds with the recommended marker when recommended is 350; 1500 gives
        /// "1.5"; 0 gives the no-pause text.
        /// </summary>
        private static string PauseTitle(int ms, int recommended)
        {
            return clsDigits.Convert(clsAiAssistant.DecimalText(ms == 0
                       ? "بدون مکث"
                       : (ms / 1000.0).ToString("0.##", CultureInfo.InvariantCulture) + " ثانیه"))
                   + (ms == recommended ? " (پیشنهادی)" : "");
        }

        private AiVoiceEngine AiSelectedEngine
        {
            // With nothing selected SelectedIndex is -1, and Math.Max turns that into the first
            // engine.
            get { return AiVoiceEngines[Math.Max(0, cmbAiVoiceEngine.SelectedIndex)]; }
        }

        private void AiShowEngine()
        {
            AiVoiceEngine engine = AiSelectedEngine;
            // Only the Azure and Piper rows are toggled; the shared rate, pause and ffmpeg rows
            // stay visible.
            foreach (Control c in aiAzureRows)
                c.Visible = engine == AiVoiceEngine.Azure;
            foreach (Control c in aiPiperRows)
                c.Visible = engine == AiVoiceEngine.Piper;
            switch (engine)
            {
                case AiVoiceEngine.Azure:
                    lblAiEngineHint.Text =
                        "سرویس رسمی مایکروسافت با همان صداهای فارسی تهرانی؛ مکث‌ها دقیق (SSML) و پیام صوتی مستقیم OGG. کلید و منطقه از پرتال Azure (Speech service). دسترسی از ایران شاید محدود باشد.";
                    break;
                case AiVoiceEngine.Piper:
                    lblAiEngineHint.Text =
                        "رایگان و بدون اینترنت روی همین کامپیوتر؛ کیفیت از سرویس‌های اینترنتی کمتر است. piper.exe و مدل فارسی (fa_IR-*.onnx با فایل .onnx.json کنارش) لازم است.";
                    break;
                default:
                    lblAiEngineHint.Text =
                        "همان سرویس کارت بالا (مثلا با مدل gpt-4o-mini-tts)؛ به مدل گفته می‌شود فارسی روان با لهجه تهرانی و مکث سر ویرگول و نقطه بخواند.";
                    break;
            }
            // Relayout closes the gaps left by rows that were just hidden.
            AiRelayout();
        }

        // کارت صدا جدول ندارد؛ ردیف‌های دستی و هماهنگ با برپایندگی.
        private void AiSpeechRelayout()
        {
            // lblAiSpeechHelp is assigned last in BuildAiSpeechCard, so this returns early
            // whenever relayout runs before the card is fully built.
            if (cardAiSpeech == null || lblAiSpeechHelp == null)
                return;
            // Each visible row gets a 42 px slot plus a 10 px gap, with label and field centred in
            // it; a 23 px field sits (42 − 23) / 2 = 9 px down the slot.
            const int slot = 42;
            AiVoiceEngine engine = AiSelectedEngine;
            lblAiEngineHint.Top = cmbAiVoiceEngine.Bottom + 12;
            lblAiEngineHint.Height = 44;
            int y = lblAiEngineHint.Bottom + 10;
            foreach (Control[] pair in aiSpeechRows)
            {
                Control label = pair[0];
                Control field = pair[1];
                // Visibility is worked out from the engine rather than from Visible, which reads
                // false while the card itself is not shown. Rows in neither list are always laid
                // out.
                bool show = aiAzureRows.Contains(field) ? engine == AiVoiceEngine.Azure
                    : !aiPiperRows.Contains(field) || engine == AiVoiceEngine.Piper;
                if (!show)
                    continue;
                field.Top = y + (slot - field.Height) / 2;
                label.Top = y + (slot - label.Height) / 2;
                y += slot + 10;
            }
            // Buttons, state label and help text stack under the last visible row, and the card
            // height is set to end 14 px below the help text.
            btnAiVoiceTry.Top = btnAiVoiceClear.Top = y + 6;
            lblAiVoiceState.Top = btnAiVoiceTry.Bottom + 8;
            lblAiSpeechHelp.Top = lblAiVoiceState.Bottom + 4;
            cardAiSpeech.Height = lblAiSpeechHelp.Bottom + 14;
        }

        private void LoadAiSpeechSettings(AiSettings settings)
        {
            // An engine missing from AiVoiceEngines gives IndexOf -1, which falls back to index 0.
            cmbAiVoiceEngine.SelectedIndex = Math.Max(0,
                Array.IndexOf(AiVoiceEngines, settings.VoiceEngine));
            txtAiAzureRegion.Text = settings.AzureRegion;
            txtAiAzureKey.Text = settings.AzureKey;
            // A null or blank voice falls back to fa-IR-DilaraNeural.
            cmbAiAzureVoice.Text = (settings.AzureVoice ?? "").Trim().Length > 0
                                       ? settings.AzureVoice : "fa-IR-DilaraNeural";
            txtAiPiperPath.Text = settings.PiperPath;
            txtAiPiperModel.Text = settings.PiperModel;
            txtAiFfmpeg.Text = settings.FfmpegPath;
            // Stored numbers that are not among the offered options are snapped to the closest
            // one.
            cmbAiVoiceRate.SelectedIndex = Nearest(AiVoiceRates, settings.VoiceRate);
            cmbAiCommaPause.SelectedIndex = Nearest(AiCommaPauses, settings.CommaPauseMs);
            cmbAiPeriodPause.SelectedIndex = Nearest(AiPeriodPauses, settings.PeriodPauseMs);
            // Called explicitly because setting SelectedIndex to its current value raises no
            // SelectedIndexChanged.
            AiShowEngine();
        }

        /// <summary>
        /// Linear scan for the closest value; the strict &lt; keeps the earlier index on a tie. For
        /// {0, 250, 500} and 375, the distances are 375, 125 and 125, so index 1 wins.
        /// </summary>
        private static int Nearest(int[] values, int value)
        {
            int bestIndex = 0;
            for (int i = 1; i < values.Length; i++)
                if (Math.Abs(values[i] - value) < Math.Abs(values[bestIndex] - value))
                    bestIndex = i;
            return bestIndex;
        }

        /// <summary>
        /// Text fields are trimmed, and each combo index is mapped back through the same array used
        /// to fill it, with -1 treated as 0.
        /// </summary>
        private void AiSpeechToSettings(AiSettings settings)
        {
            settings.VoiceEngine = AiSelectedEngine;
            settings.AzureRegion = txtAiAzureRegion.Text.Trim();
            settings.AzureKey = txtAiAzureKey.Text.Trim();
            settings.AzureVoice = cmbAiAzureVoice.Text.Trim();
            settings.PiperPath = txtAiPiperPath.Text.Trim();
            settings.PiperModel = txtAiPiperModel.Text.Trim();
            settings.FfmpegPath = txtAiFfmpeg.Text.Trim();
            settings.VoiceRate = AiVoiceRates[Math.Max(0, cmbAiVoiceRate.SelectedIndex)];
            settings.CommaPauseMs = AiCommaPauses[Math.Max(0, cmbAiCommaPause.SelectedIndex)];
            settings.PeriodPauseMs = AiPeriodPauses[Math.Max(0, cmbAiPeriodPause.SelectedIndex)];
        }

        /// <summary>
        /// Returns a new list on each call of every editable speech control, including both
        /// buttons, for the caller to enable or disable together.
        /// </summary>
        private List<Control> AiSpeechLocked()
        {
            return new List<Control>
            {
                cmbAiVoiceEngine, txtAiAzureRegion, txtAiAzureKey, cmbAiAzureVoice,
                txtAiPiperPath, txtAiPiperModel, cmbAiVoiceRate, cmbAiCommaPause,
                cmbAiPeriodPause, txtAiFfmpeg, btnAiVoiceTry, btnAiVoiceClear
            };
        }

        private void AiVoiceState(string text, bool? ok = null)
        {
            // true shows the success colour, false the error colour, and null the muted colour
            // used for progress text.
            lblAiVoiceState.ForeColor = ok == true ? MessengerOk
                                      : ok == false ? MessengerError : MyEmailMuted;
            lblAiVoiceState.Text = text;
        }

        private void AiVoiceTry()
        {
            AiSettings settings = AiSettingsFromForm();
            // Checked on the current form values, with a message specific to the selected engine.
            if (!settings.CanSpeak)
            {
                AiVoiceState(settings.VoiceEngine == AiVoiceEngine.Azure
                    ? "✗ منطقه و کلید Azure Speech را وارد کنید."
                    : settings.VoiceEngine == AiVoiceEngine.Piper
                    ? "✗ piper.exe یا مدل فارسی آن پیدا نشد."
                    : "✗ مدل و آدرس «متن به گفتار» در کارت بالا وارد نشده است.", false);
                return;
            }
            // The trial player is created once and reused; the FormClosed handler is attached only
            // at creation, so playback is stopped once on close.
            if (aiTryVoice == null)
            {
                aiTryVoice = new AiVoicePlayer();
                FormClosed += (sender, e) => aiTryVoice.Stop();
            }
            btnAiVoiceTry.Enabled = false;
            AiVoiceState("در حال ساختن صدا...");
            // Player callbacks may arrive on other threads, so they are posted to the UI thread.
            // InvalidOperationException is swallowed for the case where the handle is destroyed
            // between the check and BeginInvoke.
            Action<Action> onUi = action =>
            {
                try
                {
                    if (!IsDisposed && IsHandleCreated)
                        BeginInvoke(action);
                }
                catch (InvalidOperationException) { }
            };
            // The first callback receives the milliseconds until the first audio and shows them
            // with one decimal (1234 gives "1.2"). The second runs at the end with an error, or
            // with null on success.
            aiTryVoice.Play(settings, AiVoiceSample,
                ms => onUi(() => AiVoiceState(clsDigits.Convert(clsAiAssistant.DecimalText(
                    (ms / 1000.0).ToString("0.0", CultureInfo.InvariantCulture)) + " ثانیه تا اولین صدا؛ در حال پخش..."), true)),
                error => onUi(() =>
                {
                    btnAiVoiceTry.Enabled = aiEditable;
                    // Only the first line of the error message is shown. On success the "playing"
                    // suffix of the current text is replaced, so the measured time stays visible.
                    if (error != null)
                        AiVoiceState(clsDigits.Convert("✗ "
                                         + error.Message.Split('\n').ElementAt(0)), false);
                    else
                        AiVoiceState(lblAiVoiceState.Text.Replace(
                            "در حال پخش...", "✓ پخش شد (تکرار از حافظه صداها، بی‌درنگ)."), true);
                }));
        }
    }
}
