/*
 * Drives the actions of the public API window. ShowState repaints the four header labels from
 * clsOpenApi's state, license and counters. ReloadKeys refills the key grid and keeps each
 * OpenApiKey in its row's Tag. Escape opens ShowActions, a numbered menu whose chosen index
 * dispatches to toggling the API, picking its user, creating or revoking keys, refreshing or
 * entering the license, buying, network settings, docs and copying the address. Most actions end
 * with ShowState or ReloadKeys so the window matches the new state. The busy flag stops
 * overlapping license refreshes, and small modal dialogs are built on demand through Dialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using BellaVan.Classes;
using BellaVan.Classes.OpenApi;

namespace BellaVan
{
    partial class frmOpenApi
    {
        private void ShowState()
        {
            // Returns early on a disposed form, because this method is also reached from the timer
            // and after awaited work.
            if (IsDisposed) return;
            bool enabled = false;
            short user = 0;
            // Reading Enabled or UserId may throw; a failure leaves the API shown as off with no
            // user selected.
            try { enabled = clsOpenApi.Enabled; user = clsOpenApi.UserId; }
            catch (Exception) { }
            string state = clsOpenApi.State;
            if (!enabled)
            {
                lblState.ForeColor = CheckFormKit.Muted;
                lblState.Text = "API عمومی خاموش است  —  برای روشن کردن Esc ← «روشن کردن API»";
            }
            else
            {
                // The colour follows State: "ok" is success, "standby" is warning and any other
                // value is danger.
                lblState.ForeColor = state == "ok" ? CheckFormKit.Success : state == "standby" ? CheckFormKit.WarnInk : CheckFormKit.Danger;
                // An empty StateMessage is replaced by a starting-up text.
                lblState.Text = "API عمومی " + (clsOpenApi.StateMessage.Length > 0 ? clsOpenApi.StateMessage : "در حال راه‌اندازی…");
            }

            clsModuleLicense.Info info = clsOpenApi.License;
            // When licensing is not enforced, the subscription line shows the developer-trial note
            // and the license status is not inspected.
            if (!clsModuleLicense.Enforced)
            {
                lblSub.ForeColor = CheckFormKit.Muted;
                lblSub.Text = "نسخه‌ی آزمایشی برنامه‌نویس: اشتراک سنجیده نمی‌شود";
            }
            else if (info.Status == ModuleLicenseStatus.Valid)
            {
                // Days left count both today and the end day, measured against today's date at a
                // fixed UTC+3:30. Ending today gives 0+1 = 1, ending tomorrow gives 2, and an end
                // two days ago gives -1, which is clamped to 0.
                int left = Math.Max(0, (int)(info.End.Date - DateTime.UtcNow.AddHours(3.5).Date).TotalDays + 1);
                // The trial flag comes from the last server status JSON. A missing status or a
                // missing "trial" field counts as an annual subscription.
                bool trial = clsOpenApi.LastStatus != null && (bool)(clsOpenApi.LastStatus["trial"] ?? false);
                // Fifteen or fewer days left turns the line to the warning colour.
                lblSub.ForeColor = left <= 15 ? CheckFormKit.WarnInk : CheckFormKit.Ink;
                lblSub.Text = (trial ? "دوره‌ی آزمایشی" : "اشتراک سالانه") + " تا " + clsDigits.Convert(clsPublic.ConvertEnglishDateToPersianDate(info.End)) + " (" + Fa(left) + " روز مانده)  —  سقف " + Fa(info.Users) + " سیستم وصل‌شده";
            }
            else
            {
                // Any status other than Valid is shown in the danger colour, and Expired gets its
                // own wording.
                lblSub.ForeColor = CheckFormKit.Danger;
                lblSub.Text = (info.Status == ModuleLicenseStatus.Expired ? "اشتراک API تمام شده" : "اشتراک API فعال نیست") + " — همه‌ی درخواست‌ها رد می‌شوند. Esc ← «خرید و تمدید» یا «ورود کد اشتراک»";
            }

            var addresses = clsOpenApi.Addresses();
            // At most three addresses are shown. Each is wrapped in left-to-right marks so the
            // address keeps its character order inside the right-to-left label.
            lblAddress.Text = "آدرس: " + string.Join("   ", addresses.Take(3).Select(a => "\u200E" + a + "\u200E"));
            // A user id of zero or less means none is chosen. An id not found among the users
            // falls back to a generic label that shows the number.
            string userName = user <= 0 ? "انتخاب نشده" : (clsAccess.Users().Where(u => u.UserID == user).Select(u => u.Name).FirstOrDefault() ?? "کاربر " + Fa(user));
            lblUser.Text = "کاربر API: " + userName + "  —  کد سیستم برای شرکت: \u200E" + clsOpenApi.MachineCode + "\u200E  —  درخواست‌های پاسخ‌داده: " + Fa(clsOpenApi.Served);
        }

        /// <summary>
        /// Rebuilds the key grid from clsOpenApiKeys.List(). A failing load is logged and leaves
        /// the grid empty instead of throwing into the caller.
        /// </summary>
        private void ReloadKeys()
        {
            List<OpenApiKey> keys;
            try { keys = clsOpenApiKeys.List(); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "API عمومی: کلیدها");
                keys = new List<OpenApiKey>();
            }
            gridKeys.Rows.Clear();
            foreach (OpenApiKey k in keys)
            {
                // An empty Types array means the key sees every type, which is what AskKey
                // produces when every box is ticked. Otherwise each type is shown by its catalog
                // title.
                string scopes = k.Types.Length == 0 ? "همه" : string.Join("، ", k.Types.Select(TypeTitle));
                // The second column is left blank here because the grid's CellFormatting fills it
                // from the key's Prefix.
                int row = gridKeys.Rows.Add(k.Name, "", k.Write ? "خواندن و ثبت" : "فقط خواندن", scopes,
                    Stamp(k.CreatedAt), Stamp(k.LastUsedAt), k.Revoked ? "باطل" : "فعال");
                // The row's Tag holds the key object, which CurrentKey and the prefix formatting
                // read back.
                gridKeys.Rows[row].Tag = k;
                if (k.Revoked) gridKeys.Rows[row].DefaultCellStyle.ForeColor = CheckFormKit.Muted;
            }
        }

        /// <summary>
        /// Finds the catalog title for a type name, ignoring case; an unknown type is shown as its
        /// raw name.
        /// </summary>
        private static string TypeTitle(string type)
        {
            return clsOpenApiCatalog.Records.Where(r => string.Equals(r.Type, type, StringComparison.OrdinalIgnoreCase)).Select(r => r.Title).FirstOrDefault() ?? type;
        }

        /// <summary>
        /// Asks the server for a fresh license off the UI thread, then restarts the API and
        /// repaints the state. With report false, as called from OnLoad, no message is shown.
        /// </summary>
        private async void RefreshLicense(bool report)
        {
            // A refresh already running makes this call do nothing.
            if (busy) return;
            busy = true;
            string message = null;
            try
            {
                // Task.Run keeps the network call off the UI thread, and the code after the await
                // resumes on the UI thread.
                var r = await Task.Run(() => clsOpenApi.RefreshLicense());
                // Only an inactive response sets a message, taken from its "message" field; a null
                // message is reported as success.
                if (!(bool)(r["active"] ?? false)) message = (string)r["message"];
            }
            catch (Exception ex)
            {
                // Failures become the reported message instead of propagating, since an async void
                // method has no caller to catch them.
                message = "از سرور آی حساب پرسیده نشد (" + ex.Message + "). کد ذخیره‌شده تا تاریخ خودش بدون اینترنت کار می‌کند.";
            }
            finally { busy = false; }
            // busy was already cleared in finally, so a disposed form still leaves the flag reset.
            if (IsDisposed) return;
            // Restart and ShowState run whether or not the refresh succeeded.
            clsOpenApi.Restart();
            ShowState();
            if (report) AppMessageBox.Show(this, message ?? "اشتراک API به‌روز شد.", "API عمومی", MessageBoxButtons.OK, message == null ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Takes a license code typed by the user, with the machine code shown in the prompt, and
        /// reports whether clsOpenApi accepted it as valid, expired or invalid.
        /// </summary>
        private void EnterCode()
        {
            string code = AppInputBox.Show(this, "کد اشتراک API", "کد ۲۰ رقمی اشتراک API را که شرکت داده وارد کنید.\nبرای گرفتن کد، این کد سیستم را به شرکت اعلام نمایید: " + clsOpenApi.MachineCode, "");
            // A null result from the input box ends the method without action.
            if (code == null) return;
            ModuleLicenseStatus status;
            // An exception from EnterCode is shown and ends the method before the state is
            // repainted.
            try { status = clsOpenApi.EnterCode(code); }
            catch (Exception ex) { AppMessageBox.Show(this, ex.Message, "API عمومی", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            AppMessageBox.Show(this, status == ModuleLicenseStatus.Valid ? "کد اشتراک API ثبت شد." : status == ModuleLicenseStatus.Expired ? "این کد تمام شده است؛ کد تازه را از شرکت بگیرید." : "کد برای این سریال و این سیستم معتبر نیست.", "API عمومی", MessageBoxButtons.OK, status == ModuleLicenseStatus.Valid ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
            ShowState();
        }

        /// <summary>
        /// Opens the online customer panel for the panelCode in the last server status. When the
        /// status or its panelCode is missing, it explains the offline route instead of opening
        /// anything.
        /// </summary>
        private void Buy()
        {
            string panel = clsOpenApi.LastStatus != null ? ((string)clsOpenApi.LastStatus["panelCode"] ?? "") : "";
            if (panel.Length == 0)
            {
                AppMessageBox.Show(this, "برای خرید آنلاین، اول «به‌روزرسانی اشتراک» را با اینترنت بزنید. بدون اینترنت: کد سیستم را به شرکت اعلام نمایید تا کد اشتراک بدهد.", "API عمومی", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            OpenUrl(clsOpenApi.PanelUrl(panel));
        }

        /// <summary>
        /// Returns the key stored in the current row's Tag, or null when no row is current.
        /// </summary>
        private OpenApiKey CurrentKey()
        {
            return gridKeys.CurrentRow == null ? null : gridKeys.CurrentRow.Tag as OpenApiKey;
        }

        /// <summary>
        /// Shows the numbered action menu and runs the chosen action. Each item's position in the
        /// list is the index matched in the switch below, so reordering items means reordering the
        /// cases too.
        /// </summary>
        private void ShowActions()
        {
            bool enabled;
            // If Enabled throws, the menu offers to turn the API on.
            try { enabled = clsOpenApi.Enabled; }
            catch (Exception) { enabled = false; }
            // The selected key is captured before the menu opens, so Revoke acts on the row that
            // was selected at that moment.
            OpenApiKey key = CurrentKey();

            // The first nine items are bound to the digit keys 1 to 9 and the last item to 0.
            // Revoke is enabled only for a selected key that is not already revoked.
            var items = new List<ActionBox.Item>
            {
                new ActionBox.Item { Title = enabled ? "خاموش کردن API" : "روشن کردن API", Description = enabled ? "پورت بسته می‌شود (کلیدها می‌مانند)" : "کاربر API را انتخاب کنید؛ پورت روی همین سرور باز می‌شود", Glyph = "", KeyText = Fa(1), Key = Keys.D1 },
                new ActionBox.Item { Title = "کاربر API", Description = "کاربری که فرمان‌ها به نامش ثبت می‌شوند و دسترسی‌هایش برای داده‌ها حساب می‌شود", Glyph = "", KeyText = Fa(2), Key = Keys.D2 },
                new ActionBox.Item { Title = "کلید تازه برای یک سیستم", Description = "نام سیستم، اجازه‌ی ثبت و داده‌هایی که ببیند؛ کلید فقط همین یک بار نشان داده می‌شود", Glyph = "", KeyText = Fa(3), Key = Keys.D3, SeparatorBefore = true },
                new ActionBox.Item { Title = "باطل کردن کلید انتخاب‌شده", Description = "آن سیستم دیگر وصل نمی‌شود", Glyph = "", KeyText = Fa(4), Key = Keys.D4, Danger = true, Enabled = key != null && !key.Revoked },
                new ActionBox.Item { Title = "به‌روزرسانی اشتراک از اینترنت", Description = "تمدید یا تغییر اشتراک از سرور آی حساب گرفته می‌شود (خودکار هم هر ۶ ساعت)", Glyph = "", KeyText = Fa(5), Key = Keys.D5, SeparatorBefore = true },
                new ActionBox.Item { Title = "ورود کد اشتراک (بدون اینترنت)", Description = "کد سیستم را به شرکت اعلام نمایید و کد ۲۰ رقمی را وارد کنید", Glyph = "", KeyText = Fa(6), Key = Keys.D6 },
                new ActionBox.Item { Title = "خرید و تمدید اشتراک سالانه", Description = "پنل مشتری در مرورگر؛ اشتراک که تمام شود همه‌ی درخواست‌های API رد می‌شوند", Glyph = "", KeyText = Fa(7), Key = Keys.D7 },
                new ActionBox.Item { Title = "پورت و دسترسی شبکه", Description = "شماره‌ی پورت و اینکه فقط همین کامپیوتر وصل شود یا شبکه هم", Glyph = "", KeyText = Fa(8), Key = Keys.D8, SeparatorBefore = true },
                new ActionBox.Item { Title = "راهنمای API برای برنامه‌نویس", Description = "احراز هویت، آدرس‌ها، فرمان‌ها، خطاها و نمونه — در مرورگر", Glyph = "", KeyText = Fa(9), Key = Keys.D9 },
                new ActionBox.Item { Title = "کپی آدرس API", Description = "آدرس پایه‌ای که برنامه‌نویس سیستم دیگر لازم دارد", Glyph = "", KeyText = "0", Key = Keys.D0 },
            };
            int index;
            using (var box = new ActionBox("API عمومی", "کارهای این پنجره", "", Accent, Color.FromArgb(224, 242, 254), items))
            {
                box.CenterOn(this);
                // Cancelling or closing the menu yields -1, which matches no case.
                index = box.ShowDialog(this) == DialogResult.OK ? box.Chosen : -1;
            }
            if (IsDisposed) return;
            switch (index)
            {
                // Toggle receives the enabled state read before the menu opened, not a fresh
                // reading.
                case 0: Toggle(enabled); break;
                case 1: PickUser(); break;
                case 2: NewKey(); break;
                case 3: Revoke(key); break;
                case 4: RefreshLicense(true); break;
                case 5: EnterCode(); break;
                case 6: Buy(); break;
                case 7: NetworkSettings(); break;
                case 8: OpenUrl(clsOpenApi.DocsUrl); break;
                case 9:
                    // Only the first address is copied. A clipboard failure is ignored, and the
                    // address still appears in the message.
                    string address = clsOpenApi.Addresses().First();
                    try { Clipboard.SetText(address); } catch (Exception) { }
                    AppMessageBox.Show(this, "آدرس API کپی شد:\n\n" + address + "\n\nبرای دسترسی از اینترنت، پورت " + Fa(clsOpenApi.Port) + " را در مودم/فایروال به همین سرور باز کنید (ترجیحاً پشت HTTPS یا VPN).", "API عمومی", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
            }
        }

        /// <summary>
        /// Hands the URL to the shell. If that fails, the URL is shown in the warning so it can be
        /// opened by hand.
        /// </summary>
        private void OpenUrl(string url)
        {
            try { Process.Start(url); }
            catch (Exception ex) { AppMessageBox.Show(this, "مرورگر باز نشد: " + ex.Message + "\n\n" + url, "API عمومی", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
        }

        /// <summary>
        /// When enabled is true, turns the API off after confirmation. Otherwise turns it on with
        /// the saved API user, asking for one when none is set.
        /// </summary>
        private void Toggle(bool enabled)
        {
            try
            {
                if (enabled)
                {
                    // Declining returns from inside the try, so finally still resets the cursor
                    // but ShowState is skipped.
                    if (AppMessageBox.Show(this, "API خاموش شود؟ سیستم‌های وصل‌شده تا روشن شدن دوباره وصل نمی‌شوند.", "API عمومی", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
                    clsOpenApi.Disable();
                }
                else
                {
                    short user = clsOpenApi.UserId;
                    // AskUser returns 0 when cancelled or when no named user exists, and that ends
                    // the method at the next check.
                    if (user <= 0) user = AskUser();
                    if (user <= 0) return;
                    // The wait cursor covers Enable, and finally restores it even when Enable
                    // throws.
                    Cursor = Cursors.WaitCursor;
                    clsOpenApi.Enable(user);
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "API عمومی: روشن/خاموش"); AppMessageBox.Show(this, ex.Message, "API عمومی", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
            finally { Cursor = Cursors.Default; }
            ShowState();
        }

        /// <summary>
        /// While the API runs, the new user is applied by calling Enable again. While the API is
        /// off, the id is only stored in the OpenApiUser text option, written with invariant
        /// digits.
        /// </summary>
        private void PickUser()
        {
            short user = AskUser();
            if (user <= 0) return;
            try
            {
                if (clsOpenApi.Enabled) clsOpenApi.Enable(user);
                else clsOption.TextOptionSet("OpenApiUser", user.ToString(CultureInfo.InvariantCulture));
            }
            catch (Exception ex) { AppMessageBox.Show(this, ex.Message, "API عمومی", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
            ShowState();
        }

        /// <summary>
        /// Shows a drop-down of the users that have a non-empty name and returns the chosen UserID.
        /// Returns 0 on cancel or when there are no such users.
        /// </summary>
        private short AskUser()
        {
            var users = clsAccess.Users().Where(u => u.Name.Length > 0).ToList();
            if (users.Count == 0) { AppMessageBox.Show(this, "کاربری در این دفتر نیست.", "API عمومی", MessageBoxButtons.OK, MessageBoxIcon.Warning); return 0; }
            short current = clsOpenApi.UserId;
            using (Form dialog = Dialog("کاربر API", 420, 150))
            {
                Label info = new Label { Text = "فرمان‌های سیستم‌های وصل‌شده به نام این کاربر ثبت می‌شوند و فقط داده‌هایی که او اجازه دارد خوانده می‌شود. کاربری با دسترسی محدود بسازید و همان را انتخاب کنید.", Font = CheckFormKit.Regular(9f), Location = new Point(14, 10), Size = new Size(392, 54) };
                ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Font = CheckFormKit.Regular(10f), Location = new Point(14, 68), Width = 392 };
                combo.Items.AddRange(users.Cast<object>().ToArray());
                // Preselection prefers the current API user, then the first user that is not the
                // main user, then the first user in the list.
                var selected = users.FirstOrDefault(u => u.UserID == current) ?? users.FirstOrDefault(u => !u.IsMain) ?? users[0];
                combo.SelectedItem = selected;
                Button ok = CheckFormKit.NewButton("انتخاب", true);
                ok.Location = new Point(14, 106);
                ok.Width = 120;
                ok.DialogResult = DialogResult.OK;
                dialog.AcceptButton = ok;
                dialog.Controls.AddRange(new Control[] { info, combo, ok });
                FormStyler.StyleShell(dialog);
                // A dialog closed without OK, including by Escape, returns 0.
                if (dialog.ShowDialog(this) != DialogResult.OK || combo.SelectedItem == null) return 0;
                return ((AccessUser)combo.SelectedItem).UserID;
            }
        }

        /// <summary>
        /// Builds a fixed-size right-to-left modal shell with key preview. Escape sets DialogResult
        /// to Cancel, which closes a dialog shown with ShowDialog.
        /// </summary>
        private static Form Dialog(string title, int width, int height)
        {
            Form f = new Form { Text = title, RightToLeft = RightToLeft.Yes, RightToLeftLayout = true, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, ClientSize = new Size(width, height), BackColor = Color.White, KeyPreview = true };
            f.KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) f.DialogResult = DialogResult.Cancel; };
            return f;
        }

        /// <summary>
        /// Edits the port and the local-only flag. The port text is digit-normalised and parsed as
        /// an invariant integer, and a non-number is reported through the same warning as errors
        /// from SaveNetwork.
        /// </summary>
        private void NetworkSettings()
        {
            using (Form dialog = Dialog("پورت و دسترسی شبکه", 420, 190))
            {
                Label intro = new Label { Text = "پورت API (پیش‌فرض " + 47660 + ")", Font = CheckFormKit.Regular(9f), Location = new Point(14, 12), Size = new Size(392, 20) };
                TextBox port = new TextBox { Font = CheckFormKit.Regular(10f), Location = new Point(14, 34), Width = 140, RightToLeft = RightToLeft.No, Text = clsOpenApi.Port.ToString(CultureInfo.InvariantCulture) };
                CheckBox local = new CheckBox { Text = "فقط همین کامپیوتر (127.0.0.1) — سیستم دیگری که روی همین سرور نصب است", Font = CheckFormKit.Regular(9f), Location = new Point(14, 70), Size = new Size(392, 40), Checked = clsOpenApi.LocalOnly };
                Button ok = CheckFormKit.NewButton("ذخیره", true);
                ok.Location = new Point(14, 142);
                ok.Width = 120;
                ok.DialogResult = DialogResult.OK;
                dialog.AcceptButton = ok;
                dialog.Controls.AddRange(new Control[] { intro, port, local, ok });
                FormStyler.StyleShell(dialog);
                // Cancelling returns before ShowState.
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    int value;
                    if (!int.TryParse(clsLicenseKey.NormalizeDigits(port.Text.Trim()), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) throw new InvalidOperationException("پورت عدد نیست.");
                    // No port range is checked here; SaveNetwork receives any parsed integer.
                    clsOpenApi.SaveNetwork(value, local.Checked);
                }
                catch (Exception ex) { AppMessageBox.Show(this, ex.Message, "API عمومی", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
            }
            ShowState();
        }

        /// <summary>
        /// Gets the name, write flag and types from AskKey and creates the key with the MaxSystems
        /// cap and the current user's id. The full key is copied to the clipboard, shown once in a
        /// read-only box, and then the grid is reloaded.
        /// </summary>
        private void NewKey()
        {
            string name;
            bool write;
            string[] types;
            if (!AskKey(out name, out write, out types)) return;
            string key;
            try { key = clsOpenApiKeys.Create(name, write, types, clsOpenApi.MaxSystems, clsPublic.shortUserID); }
            catch (Exception ex) { AppMessageBox.Show(this, "کلید ساخته نشد: " + ex.Message, "API عمومی", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            // If the clipboard fails, the key is still shown once in the dialog below.
            try { Clipboard.SetText(key); } catch (Exception) { }
            // The key sits in a text box, not in a message: every label shows its digits in Persian, and the key typed
            // that way is refused.
            using (Form dialog = Dialog("کلید API", 460, 190))
            {
                Label note = new Label { Text = "کلید «" + name + "» ساخته و کپی شد. آن را فقط به برنامه‌نویس همان سیستم بدهید؛ دیگر نشان داده نمی‌شود (اگر گم شد، باطلش کنید و کلید تازه بسازید):", Font = CheckFormKit.Regular(9f), Location = new Point(14, 12), Size = new Size(432, 60) };
                TextBox keyBox = new TextBox { Text = key, ReadOnly = true, RightToLeft = RightToLeft.No, Font = CheckFormKit.Regular(10f), Location = new Point(14, 80), Width = 432 };
                Button ok = CheckFormKit.NewButton("تأیید", true);
                ok.Location = new Point(14, 140);
                ok.DialogResult = DialogResult.OK;
                dialog.AcceptButton = ok;
                dialog.Controls.AddRange(new Control[] { note, keyBox, ok });
                FormStyler.StyleShell(dialog);
                dialog.ShowDialog(this);
            }
            ReloadKeys();
        }

        /// <summary>
        /// Returns false on cancel. Otherwise it fills name, write and types, where an empty types
        /// array stands for all types.
        /// </summary>
        private bool AskKey(out string name, out bool write, out string[] types)
        {
            name = "";
            write = false;
            types = new string[0];
            using (Form dialog = Dialog("کلید تازه", 460, 470))
            {
                Label l1 = new Label { Text = "نام سیستمی که وصل می‌شود (مثلاً «سایت فروشگاه» یا «CRM شرکت»)", Font = CheckFormKit.Regular(9f), Location = new Point(14, 12), Size = new Size(432, 20) };
                TextBox nameBox = new TextBox { Font = CheckFormKit.Regular(10f), Location = new Point(14, 34), Width = 432, MaxLength = 80 };
                CheckBox writeBox = new CheckBox { Text = "اجازه‌ی ثبت (فاکتور، دریافت، شخص، ...) — بدون آن فقط خواندن", Font = CheckFormKit.Regular(9f), Location = new Point(14, 68), Size = new Size(432, 24) };
                Label l3 = new Label { Text = "داده‌هایی که این سیستم می‌بیند (همه تیک = همه، حتی نوع‌های تازه‌ی بعدی)", Font = CheckFormKit.Regular(9f), Location = new Point(14, 100), Size = new Size(432, 20) };
                CheckedListBox list = new CheckedListBox { Font = CheckFormKit.Regular(9.5f), Location = new Point(14, 122), Size = new Size(432, 290), CheckOnClick = true, IntegralHeight = false };
                // Every catalog type starts ticked. List positions follow the order of Records,
                // and the index-to-type mapping below relies on that.
                foreach (var r in clsOpenApiCatalog.Records) list.Items.Add(r.Title + "  (" + r.Type + ")", true);
                Button ok = CheckFormKit.NewButton("ساخت کلید", true);
                ok.Location = new Point(14, 424);
                ok.Width = 140;
                ok.DialogResult = DialogResult.OK;
                dialog.AcceptButton = ok;
                dialog.Controls.AddRange(new Control[] { l1, nameBox, writeBox, l3, list, ok });
                FormStyler.StyleShell(dialog);
                // After a validation message the same dialog is shown again, keeping what was
                // typed, until it passes or is cancelled.
                while (true)
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK) return false;
                    if (nameBox.Text.Trim().Length == 0) { AppMessageBox.Show(this, "نام سیستم را بنویسید.", "کلید تازه", MessageBoxButtons.OK, MessageBoxIcon.Warning); continue; }
                    if (list.CheckedIndices.Count == 0) { AppMessageBox.Show(this, "دست‌کم یک نوع داده را انتخاب کنید.", "کلید تازه", MessageBoxButtons.OK, MessageBoxIcon.Warning); continue; }
                    break;
                }
                name = nameBox.Text.Trim();
                write = writeBox.Checked;
                // Ticking every box gives an empty array, so the key also covers types added to
                // the catalog later. For example, 5 of 5 ticked gives [], while 3 of 5 gives those
                // three type names.
                types = list.CheckedIndices.Count == list.Items.Count
                    ? new string[0]
                    : list.CheckedIndices.Cast<int>().Select(i => clsOpenApiCatalog.Records[i].Type).ToArray();
                return true;
            }
        }

        /// <summary>
        /// A null key does nothing. After confirmation the key is revoked by Id and the grid
        /// reloaded; a failure is shown and leaves the grid unchanged.
        /// </summary>
        private void Revoke(OpenApiKey key)
        {
            if (key == null) return;
            if (AppMessageBox.Show(this, "کلید «" + key.Name + "» باطل شود؟ آن سیستم دیگر وصل نمی‌شود و این کار برنمی‌گردد.", "باطل کردن کلید", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            try { clsOpenApiKeys.Revoke(key.Id); }
            catch (Exception ex) { AppMessageBox.Show(this, "باطل نشد: " + ex.Message, "API عمومی", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            ReloadKeys();
        }

        /// <summary>
        /// Escape opens the action menu and is marked handled, so it never reaches the base form's
        /// key handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                ShowActions();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
