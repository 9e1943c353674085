/*
 * Holds the settings form's shared colours, fonts and fixed option arrays, along with the small
 * item types its lists and combo boxes use for display. It also defines frmButtonManager, a dialog
 * that lists customised buttons and changes them through clsButtonCustom. The dialog's constructor
 * builds a hint label, the list, an optional user filter for the main user and a bottom button
 * bar, then calls Fill. Fill rebuilds the rows either from the current user's entries or from
 * another user's entries. After each action has changed clsButtonCustom, it calls Fill again, so
 * the list always shows the stored state rather than edits made in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Font = System.Drawing.Font;
using BellaVan.Classes;
using BellaVan.Classes.Ai;

namespace BellaVan
{
    public partial class frmSettings : frmJaltelin
    {
        /// <summary>
        /// These colours and fonts are static, so every instance of the settings form shares one
        /// set instead of creating its own.
        /// </summary>
        private static readonly Color AccessAccent = Color.FromArgb(79, 70, 229);
        private static readonly Color AccessOverride = Color.FromArgb(194, 65, 12);
        private static readonly Color AccessMuted = Color.FromArgb(107, 114, 128);
        private static readonly Font AccessRegularFont = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, 178);
        private static readonly Font AccessBoldFont = new Font("Tahoma", 9f, FontStyle.Bold, GraphicsUnit.Point, 178);
        // رنگ‌های پیام (سبز = موفق، قرمز = خطا)
        private static readonly Color MessengerOk = Color.FromArgb(21, 128, 61);
        private static readonly Color MessengerError = Color.FromArgb(185, 28, 28);
        private static readonly string[] AiKeepAliveValues = { "-1", "4h", "1h", "30m", "5m" };

        /// <summary>
        /// Fixed order of the two providers; anything that walks this array sees NorveRex first and
        /// Offline second.
        /// </summary>
        private static readonly AiProvider[] AiProviderOrder = { AiProvider.NorveRex, AiProvider.Offline };
        // سبک تب‌های هوش مصنوعی
        private static readonly Color AiTabBack = Color.FromArgb(245, 243, 255);
        private static readonly Color AiTabBorder = Color.FromArgb(221, 214, 254);
        private static readonly Color AiTabInk = Color.FromArgb(91, 33, 182);
        // رنگ‌های سبک «شارژ سرویس»
        private static readonly Color AiCreditOk = Color.FromArgb(21, 128, 61);
        private static readonly Color AiCreditLow = Color.FromArgb(180, 83, 9);

        private static readonly AiVoiceEngine[] AiVoiceEngines =
        {
            AiVoiceEngine.Service, AiVoiceEngine.Azure, AiVoiceEngine.Piper,
        };

        /// <summary>
        /// The rate and pause choices are fixed arrays, so a value not listed in them has no
        /// matching entry to select.
        /// </summary>
        private static readonly int[] AiVoiceRates = { -15, -10, -5, 0, 5, 10 };
        private static readonly int[] AiCommaPauses = { 0, 200, 350, 500, 700 };
        private static readonly int[] AiPeriodPauses = { 300, 500, 700, 900, 1200 };

        /// <summary>
        /// Links a searchable piece of settings text to where it lives: the tab page, the card, the
        /// control to bring into view and the input control.
        /// </summary>
        private class SettingsSearchEntry
        {
            public string Text;
            public string Location;
            public string Key;
            public TabPage Page;
            public SettingsCard Card;
            public Control Target;
            public Control Input;
        }

        /// <summary>
        /// A row in the owner list is either a header (IsHeader set, only Text used) or an entry
        /// carrying a role or a user plus a badge text.
        /// </summary>
        private sealed class AccessOwnerItem
        {
            public bool IsHeader;
            public string Text;
            public AccessRole Role;
            public AccessUser User;
            public string Badge;
        }

        private sealed class AccessFlatButton : Button
        {
        }

        private sealed class WhatsAppMethodItem
        {
            public ApiTemplate Template;

            /// <summary>
            /// A combo box shows ToString, so a null Template gives the manual desktop/web option
            /// and any other value names the template's Title.
            /// </summary>
            public override string ToString()
            {
                if (Template != null)
                {
                    return "ارسال خودکار با سامانه " + Template.Title;
                }
                return "واتس‌اپ دسکتاپ یا وب (باز کردن گفتگو، ارسال دستی و رایگان)";
            }
        }

        private sealed class MessengerLayoutItem
        {
            public string Title;
            public int FileIndex;

            public override string ToString()
            {
                return Title;
            }
        }

        /// <summary>
        /// Groups every control built for one AI provider's panel. Parts and Advanced are created
        /// empty and readonly, so callers can add to them without a null check, and Title starts as
        /// an empty string rather than null.
        /// </summary>
        private sealed class AiPanel
        {
            public AiProvider Provider;
            public Panel Root;
            public bool ShowAdvanced;
            public Label Summary;
            public LinkLabel More;
            public TextBox Key;
            public TextBox ChatUrl;
            public TextBox SttUrl;
            public TextBox TtsUrl;
            public ComboBox ChatModel;
            public ComboBox SttModel;
            public ComboBox TtsModel;
            public ComboBox Voice;
            public ComboBox Audio;
            public Label ChatState;
            public Label SttState;
            public Label TtsState;
            public bool Fetched;
            public string Title = "";
            public readonly List<Control> Parts = new List<Control>();
            public readonly List<Control> Advanced = new List<Control>();
        }

        #region بخش تغییر ارز
        private static readonly Color CurrencyAccent = Color.FromArgb(217, 119, 6);
        private static readonly Color CurrencyAccentDark = Color.FromArgb(180, 83, 9);
        private static readonly Color CurrencyMuted = Color.FromArgb(107, 114, 128);

        /// <summary>
        /// Bundles the results of one currency-conversion check: its options, the summary, earlier
        /// conversions, other entries and whether those can be checked too.
        /// </summary>
        private class CurrencyCheck
        {
            public clsCurrencyConversion.Options Options;
            public clsCurrencyConversion.Summary Summary;
            public List<clsCurrencyConversion.PreviousConversion> Previous;
            public List<string> Others;
            public bool CanCheckOthers;
        }

        #endregion

        private class PcPosBankItem
        {
            public int BankId;
            public string Name;

            /// <summary>
            /// The bank combo displays Name, while BankId travels with the item for lookups.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        private static readonly Font MyEmailFont = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, 178);
        private static readonly Color MyEmailMuted = Color.FromArgb(107, 114, 128);

        private static readonly Color ScaleOk = Color.FromArgb(21, 128, 61);
        private static readonly Color ScaleWarn = Color.FromArgb(180, 83, 9);
    }

    #region پنجره مدیریت دکمه‌های شخصی‌سازی

    /// <summary>
    /// مدیریت دکمه‌های شخصی‌سازی: در حالت عادی فقط دکمه‌های همین کاربر و فقط برای خودش بازگردانده می‌شوند؛
    /// کاربر اصلی می‌تواند دکمه‌های کاربران دیگر را ببیند و دکمه بسته‌شده را برای همان کاربر باز کند.
    /// </summary>
    internal sealed class frmButtonManager : Form
    {
        private readonly ListView list = new ListView();
        private readonly Label hint = new Label();
        private readonly ComboBox cmbUser = new ComboBox();
        /// <summary>
        /// Buttons that act only on the current user's own entries; Fill enables them only while
        /// "myself" is selected in the filter.
        /// </summary>
        private readonly List<Button> ownActions = new List<Button>();
        /// <summary>
        /// Stays null unless the current user is the main user, which is why Fill checks it before
        /// use.
        /// </summary>
        private Button btnUnlock;
        /// <summary>
        /// Starts as an empty list, so if loading the users throws, the loop that fills the combo
        /// still runs with no items.
        /// </summary>
        private List<AccessUser> users = new List<AccessUser>();

        public frmButtonManager()
        {
            Text = "مدیریت دکمه‌ها";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            Font = new System.Drawing.Font("Tahoma", 9.5f);
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(960, 500);
            MinimumSize = new System.Drawing.Size(600, 380);
            ShowInTaskbar = false;
            // The main-user flag is read once here; the filter row and unlock button are built or
            // skipped by this value and are not rebuilt later.
            var main = clsButtonCustom.IsMainUser;
            hint.Dock = DockStyle.Top;
            hint.Height = 54;
            hint.Padding = new Padding(10, 8, 10, 0);
            hint.Text = "دکمه‌هایی که مخفی کرده‌اید یا به صفحه اصلی آورده‌اید اینجاست؛ فقط برای کاربر جاری است. موردهایی که کاربر اصلی بسته، قابل تغییر نیست.\r\nبرای دکمه تازه «شروع شخصی‌سازی» را بزنید (Ctrl+Shift+B) و روی دکمه مورد نظر کلیک کنید.";
            Controls.Add(hint);
            list.Dock = DockStyle.Fill;
            list.View = View.Details;
            list.FullRowSelect = true;
            list.MultiSelect = true;
            list.HideSelection = false;
            list.RightToLeft = RightToLeft.Yes;
            list.RightToLeftLayout = true;
            list.Columns.Add("دکمه", 220);
            list.Columns.Add("فرم", 260);
            list.Columns.Add("وضعیت", 230);
            Controls.Add(list);
            // The list is fill-docked and brought to the front, so it is laid out after the docked
            // top and bottom panels and takes only the space they leave.
            list.BringToFront();

            if (main)
            {
                var filter = new FlowLayoutPanel();
                filter.Dock = DockStyle.Top;
                filter.Height = 38;
                filter.FlowDirection = FlowDirection.RightToLeft;
                filter.Padding = new Padding(8, 4, 8, 0);
                var lblUser = new Label { Text = "نمایش دکمه‌های:", AutoSize = true, Margin = new Padding(3, 7, 3, 0) };
                cmbUser.DropDownStyle = ComboBoxStyle.DropDownList;
                cmbUser.Width = 260;
                // Index 0 is a plain string, not an AccessUser, so selecting it makes OtherUser
                // null and Fill shows the current user's own entries.
                cmbUser.Items.Add("خودم");
                try
                {
                    // The main user is left out, because their own entries are already reached
                    // through the "myself" item.
                    users = clsAccess.Users().Where(u => !u.IsMain).ToList();
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "فهرست کاربران مدیریت دکمه‌ها");
                }
                foreach (var u in users)
                {
                    cmbUser.Items.Add(u);
                }
                // The index is set before the handler is attached, so no extra Fill runs here; the
                // constructor's final Fill call does the first load.
                cmbUser.SelectedIndex = 0;
                cmbUser.SelectedIndexChanged += (s, e) => Fill();
                filter.Controls.Add(lblUser);
                filter.Controls.Add(cmbUser);
                Controls.Add(filter);
            }

            var bottom = new FlowLayoutPanel();
            bottom.Dock = DockStyle.Bottom;
            bottom.Height = 46;
            bottom.Padding = new Padding(8, 6, 8, 6);
            bottom.FlowDirection = FlowDirection.RightToLeft;
            Controls.Add(bottom);

            bottom.Controls.Add(MakeButton("بستن", 90, false, (s, e) => Close()));
            // Closes the dialog first and then switches customisation mode on, so the user can
            // click buttons on the other forms.
            bottom.Controls.Add(MakeButton("شروع شخصی‌سازی", 140, true, (s, e) => { Close(); clsButtonCustom.Toggle(); }));
            bottom.Controls.Add(MakeButton("بازگردانی به پیش‌فرض", 160, true, (s, e) =>
            {
                if (AppMessageBox.Show(this, "همه دکمه‌ها به حالت اولیه برنامه برگردند؟ مخفی‌ها دوباره دیده می‌شوند و میانبرهای صفحه اصلی پاک می‌شوند (موردهای بسته‌شده توسط کاربر اصلی می‌مانند).", "مدیریت دکمه‌ها", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    clsButtonCustom.ResetAll();
                    Fill();
                }
            }));
            bottom.Controls.Add(MakeButton("برگرداندن همه مخفی‌ها", 170, true, (s, e) =>
            {
                if (AppMessageBox.Show(this, "همه دکمه‌های مخفی‌شده دوباره نشان داده شوند؟", "مدیریت دکمه‌ها", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    clsButtonCustom.ShowAllHidden();
                    Fill();
                }
            }));
            // Both actions go through ApplyToSelection, which skips locked entries; one clears
            // Pinned and the other clears Hidden.
            bottom.Controls.Add(MakeButton("برداشتن از صفحه اصلی", 160, true, (s, e) => ApplyToSelection(x => { x.Pinned = false; })));
            bottom.Controls.Add(MakeButton("نشان دادن دوباره", 130, true, (s, e) => ApplyToSelection(x => { x.Hidden = false; })));
            if (main)
            {
                // Created hidden; Fill shows it only while another user is selected in the filter.
                btnUnlock = MakeButton("برداشتن قفل برای این کاربر", 200, false, (s, e) => UnlockSelection());
                btnUnlock.Visible = false;
                bottom.Controls.Add(btnUnlock);
            }
            Fill();
        }

        /// <summary>
        /// Null both when "myself" is selected and for non-main users, whose combo is never filled
        /// and so has no selected item.
        /// </summary>
        private AccessUser OtherUser => cmbUser.SelectedItem as AccessUser;

        private Button MakeButton(string text, int width, bool own, EventHandler click)
        {
            var b = new Button();
            b.Text = text;
            b.Width = width;
            b.Height = 30;
            b.Click += click;
            if (own)
            {
                ownActions.Add(b);
            }
            return b;
        }

        private void Fill()
        {
            var other = OtherUser;
            var own = clsButtonCustom.CanCustomize;
            foreach (var b in ownActions)
            {
                // The "start customising" button is matched by its text. For example, when the
                // user may not customise (own false) and "myself" is selected, only that button
                // stays enabled; when another user is selected, every own action is disabled.
                b.Enabled = other == null && (own || b.Text == "شروع شخصی‌سازی");
            }
            if (btnUnlock != null)
            {
                btnUnlock.Visible = other != null;
            }
            // This replaces the constructor's hint text only for a user whose customisation has
            // been blocked, and only while viewing their own entries.
            if (other == null && !own)
            {
                hint.Text = "شخصی‌سازی دکمه‌ها برای شما توسط کاربر اصلی بسته شده است؛ فقط می‌توانید فهرست را ببینید.";
            }
            var items = other == null ? clsButtonCustom.All() : clsButtonCustom.ForUser(other.UserID);
            list.BeginUpdate();
            list.Items.Clear();
            foreach (var e in items.OrderBy(x => x.FormTitle).ThenBy(x => x.Caption))
            {
                // Checked in precedence order: Locked wins, then Hidden plus Pinned means moved to
                // the home screen, Pinned alone means shown on the home screen and still on the
                // form, and anything else is plain hidden. For example, Hidden true, Pinned false,
                // Locked false gives "hidden".
                var state = e.Locked ? "بسته‌شده توسط کاربر اصلی" : (e.Hidden && e.Pinned) ? "منتقل‌شده به صفحه اصلی" : e.Pinned ? "روی صفحه اصلی (در فرم هم هست)" : "مخفی";
                // An empty caption falls back to ControlKey, so the first column is never blank.
                var row = new ListViewItem(e.Caption.Length > 0 ? e.Caption : e.ControlKey);
                row.SubItems.Add(e.FormTitle);
                row.SubItems.Add(state);
                // The entry is stored on the row so that ApplyToSelection and UnlockSelection can
                // read it back from the selection.
                row.Tag = e;
                if (e.Locked)
                {
                    row.ForeColor = Color.FromArgb(185, 28, 28);
                }
                list.Items.Add(row);
            }
            list.EndUpdate();
        }

        /// <summary>
        /// Applies one change to every selected row. Locked entries are skipped and counted, so
        /// with three rows selected and one locked, two are updated and the message reports one.
        /// </summary>
        private void ApplyToSelection(Action<clsButtonCustom.Entry> change)
        {
            var blocked = 0;
            // The selection is copied to a list first, so the loop works on a fixed set of rows.
            foreach (ListViewItem row in list.SelectedItems.Cast<ListViewItem>().ToList())
            {
                var entry = (clsButtonCustom.Entry)row.Tag;
                if (entry.Locked)
                {
                    blocked++;
                    continue;
                }
                clsButtonCustom.Update(entry.FormKey, entry.ControlKey, null, null, change);
            }
            // Refreshes after all updates so the states and enabled buttons match the stored data.
            Fill();
            if (blocked > 0)
            {
                // The count is passed through clsDigits.Convert before being joined into the
                // message text.
                AppMessageBox.Show(this, clsDigits.Convert(blocked.ToString()) + " مورد را کاربر اصلی بسته است و قابل تغییر نیست.", "مدیریت دکمه‌ها", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Only works while another user is selected. Only entries that are Locked or Hidden are
        /// passed to AdminUnlock for that user; other selected rows are ignored without any
        /// message, and then the list is refreshed.
        /// </summary>
        private void UnlockSelection()
        {
            var other = OtherUser;
            if (other == null)
            {
                return;
            }
            foreach (ListViewItem row in list.SelectedItems.Cast<ListViewItem>().ToList())
            {
                var entry = (clsButtonCustom.Entry)row.Tag;
                if (entry.Locked || entry.Hidden)
                {
                    clsButtonCustom.AdminUnlock(other.UserID, entry);
                }
            }
            Fill();
        }
    }
    #endregion
}
