/*
 * Lets an editor choose, per user, which optional categories of activity go into the system log,
 * shown as one checkbox column per category in a grid. On first show the form fills the grid from
 * clsLogSettings.Load and clsAccess.Users, keeps each user's stored value in loaded, and reads the
 * log tables' sizes straight from SQL Server. Saving compares every row against loaded and passes
 * only changed users to clsLogSettings.Save, then records the saved values so the next save again
 * sends only differences. Editing is allowed only when clsLogSettings.CanEdit is true; otherwise
 * the grid is locked and saving refuses.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Transactions;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    // تنظیم لاگ سیستم: همه ورود و خروج ثبت می‌شود و بقیه کارها به انتخاب هر کاربر
    public class frmLogSettings : frmJaltelin
    {
        private DataGridView grid;
        private Label lblMessage;
        private Label lblSize;

        // مقدار خوانده شده از دیتابیس؛ فقط کاربرانی که عوض شده‌اند نوشته می‌شوند
        private readonly Dictionary<short, LogCategory> loaded = new Dictionary<short, LogCategory>();
        /// <summary>
        /// Source of the display names passed to Save for each changed user id.
        /// </summary>
        private readonly List<AccessUser> users = new List<AccessUser>();

        public frmLogSettings()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "تنظیم لاگ سیستم";
            Rectangle working = Screen.PrimaryScreen.WorkingArea;
            // Caps the size at the screen's working area minus a margin: on a 1024-wide screen the
            // width is 980, but on an 800-wide one it becomes 780.
            ClientSize = new Size(Math.Min(980, working.Width - 20), Math.Min(680, working.Height - 40));
            MinimumSize = new Size(820, 560);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            Color accent = Color.FromArgb(79, 70, 229);

            lblSize = new Label();
            Panel card = CheckFormKit.Card("دسته‌های اختیاری برای هر کاربر", lblSize, accent);
            grid = CheckFormKit.Grid();
            grid.ReadOnly = false;
            grid.EditMode = DataGridViewEditMode.EditOnEnter;
            CheckFormKit.AddColumn(grid, "clmUser", "کاربر", 170).ReadOnly = true;
            // Builds one checkbox column per entry of clsLogSettings.Titles, with Send wider than
            // the rest; the column Tag keeps the category flag, which LoadUsers, ValueOf and
            // SetAll use to find category columns and tell them apart from the user-name column.
            foreach (KeyValuePair<LogCategory, string> pair in clsLogSettings.Titles)
            {
                DataGridViewCheckBoxColumn column = new DataGridViewCheckBoxColumn
                {
                    Name = "clm" + pair.Key,
                    HeaderText = pair.Value,
                    Width = pair.Key == LogCategory.Send ? 190 : 130,
                    Tag = pair.Key,
                    SortMode = DataGridViewColumnSortMode.NotSortable
                };
                grid.Columns.Add(column);
            }
            // ستون آخر عرض پنجره را می‌گیرد و متن طولانی جا می‌شود
            grid.Columns[grid.Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // جعبه تیک با یک کلیک عوض می‌شود
            grid.CurrentCellDirtyStateChanged += (s, e) =>
            {
                // Commits the checkbox change at once, so the cell Value read by ValueOf reflects
                // the click even before the cell loses focus.
                if (grid.IsCurrentCellDirty)
                {
                    grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            };
            CheckFormKit.CardBody(card).Controls.Add(grid);

            Panel always = CheckFormKit.Card(
                "همیشه و برای همه کاربران ثبت می‌شود (قابل خاموش کردن نیست)", new Label(), CheckFormKit.Danger);
            TextBox reasons = new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.None,
                BackColor = Color.White,
                RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(9f),
                TabStop = false
            };
            StringBuilder sb = new StringBuilder();
            foreach (string reason in clsLogSettings.AlwaysLogged)
            {
                sb.AppendLine("• " + reason);
            }
            sb.AppendLine();
            sb.AppendLine("اصلاح، حذف و بازیابی فاکتورها، دریافت و پرداخت، اسناد و چک‌ها هم همیشه در «دفتر اصلاحات» ثبت می‌شود.");
            sb.AppendLine("کاربری که تنظیم نشده فقط «ورود و خروج» دارد. «ثبت رکورد تازه» بیشترین حجم را دارد (همه مشخصات هر ردیف ذخیره می‌شود)؛ فقط برای کاربری که لازم است روشن کنید.");
            sb.Append("تغییر روی کامپیوترهای دیگر حداکثر بعد از دو دقیقه اعمال می‌شود.");
            // Line breaks are first folded to a bare newline and then expanded to
            // Environment.NewLine, so mixed endings all break correctly in the multi-line TextBox.
            reasons.Text = clsDigits.Convert(sb.ToString().Replace("\r\n", "\n").Replace("\n", Environment.NewLine));
            CheckFormKit.CardBody(always).Controls.Add(reasons);

            TableLayoutPanel content = CheckFormKit.Root(new float[] { 0f, 200f });
            content.Padding = new Padding(14, 14, 14, 0);
            content.Controls.Add(card, 0, 0);
            content.Controls.Add(always, 0, 1);

            lblMessage = new Label();
            Button save = CheckFormKit.NewButton("ذخیره" + Environment.NewLine + "(F2)", primary: true);
            save.Width = 120;
            save.Click += (s, e) => SaveSettings();

            // دکمه‌های عمومی: همه روشن
            Button all = CheckFormKit.NewButton("همه روشن", primary: false);
            all.Width = 110;
            // ORs the five categories together; like the other two preset buttons it only changes
            // the grid, and nothing is stored until save.
            all.Click += (s, e) => SetAll(LogCategory.Login | LogCategory.OpenForm | LogCategory.Insert | LogCategory.Update | LogCategory.Send);

            Button defaults = CheckFormKit.NewButton("پیش فرض" + Environment.NewLine + "(فقط ورود)", primary: false);
            defaults.Width = 150;
            defaults.Click += (s, e) => SetAll(LogCategory.Login);

            Button none = CheckFormKit.NewButton("همه خاموش", primary: false);
            none.Width = 110;
            none.Click += (s, e) => SetAll(LogCategory.None);

            Button exit = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", primary: false);
            exit.Width = 110;
            exit.Click += (s, e) => Close();

            Controls.Add(content);
            Controls.Add(CheckFormKit.Footer(lblMessage, exit, save, all, defaults, none));
            Controls.Add(CheckFormKit.Banner("تنظیم لاگ سیستم",
                "برای هر کاربر انتخاب کنید کدام کارها در لاگ سیستم ثبت شود؛ هر دسته حجم دیتابیس را بیشتر می‌کند"
                + "   •   F2 ذخیره   •   Esc بستن", '\uE713'.ToString(), accent));
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            LoadUsers();
            ShowSize();
            // Locking the grid also disables SetAll, which returns early on a read-only grid;
            // SaveSettings checks CanEdit again because F2 reaches it directly.
            if (!clsLogSettings.CanEdit)
            {
                grid.ReadOnly = true;
                ShowMessage("فقط کاربر اصلی یا مدیر کاربران می‌تواند تنظیم لاگ را عوض کند.", warn: true);
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // KeyPreview is on, so F2 and Esc work from whichever control has focus.
            if (keyData == Keys.F2)
            {
                SaveSettings();
                return true;
            }
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }


        private void LoadUsers()
        {
            // All three collections are cleared first, so a repeat call does not duplicate rows or
            // keep stale stored values.
            grid.Rows.Clear();
            users.Clear();
            loaded.Clear();
            try
            {
                Dictionary<short, LogCategory> values = clsLogSettings.Load(true);
                users.AddRange(clsAccess.Users());
                foreach (AccessUser user in users)
                {
                    LogCategory value;
                    // A user with no stored setting gets Login only, matching the note shown to
                    // the user that an unset user has just sign-in logging.
                    if (!values.TryGetValue(user.UserID, out value))
                    {
                        value = LogCategory.Login;
                    }
                    loaded[user.UserID] = value;
                    int index = grid.Rows.Add();
                    DataGridViewRow row = grid.Rows[index];
                    // The row Tag holds the user id as a short; SaveSettings casts it back to read
                    // it.
                    row.Tag = user.UserID;
                    row.Cells[0].Value = user.Name + (user.IsMain ? " (کاربر اصلی)" : "");
                    foreach (DataGridViewColumn column in grid.Columns)
                    {
                        if (column.Tag is LogCategory)
                        {
                            // A box is ticked when the user's flags share the column's bit; for
                            // example, Login|Insert ticks the Login and Insert columns and leaves
                            // OpenForm, Update and Send clear.
                            row.Cells[column.Index].Value = ((value & (LogCategory)column.Tag) != 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن تنظیم لاگ سیستم");
                ShowMessage("تنظیمات خوانده نشد: " + ex.Message, warn: true);
            }
        }

        /// <summary>
        /// Rebuilds a row's flags by OR-ing the Tag of every category column whose cell holds true;
        /// a null or non-bool cell counts as unticked, and the user-name column is skipped because
        /// its Tag is not a LogCategory.
        /// </summary>
        private LogCategory ValueOf(DataGridViewRow row)
        {
            LogCategory value = LogCategory.None;
            foreach (DataGridViewColumn column in grid.Columns)
            {
                if (column.Tag is LogCategory && row.Cells[column.Index].Value is bool && (bool)row.Cells[column.Index].Value)
                {
                    value |= (LogCategory)column.Tag;
                }
            }
            return value;
        }


        // همه ردیف‌ها به یک تنظیم؛ کاربر اصلی هم مثل بقیه عوض می‌شود
        private void SetAll(LogCategory value)
        {
            if (grid.ReadOnly)
            {
                return;
            }
            // Closes any open cell edit before the values are overwritten.
            grid.EndEdit();
            foreach (DataGridViewRow row in grid.Rows)
            {
                foreach (DataGridViewColumn column in grid.Columns)
                {
                    if (column.Tag is LogCategory)
                    {
                        row.Cells[column.Index].Value = ((value & (LogCategory)column.Tag) != 0);
                    }
                }
            }
            ShowMessage("برای همه کاربران اعمال شد؛ برای ثبت «ذخیره» را بزنید.", warn: false);
        }

        private void SaveSettings()
        {
            if (!clsLogSettings.CanEdit)
            {
                ShowMessage("فقط کاربر اصلی یا مدیر کاربران می‌تواند تنظیم لاگ را عوض کند.", warn: true);
                return;
            }
            // Commits a pending cell edit so the last change is counted.
            grid.EndEdit();

            Dictionary<short, LogCategory> values = new Dictionary<short, LogCategory>();
            foreach (DataGridViewRow row in grid.Rows)
            {
                short userId = (short)row.Tag;
                LogCategory value = ValueOf(row);
                LogCategory original;
                // A user is written when missing from loaded or when the flags differ; for
                // example, stored Login and now Login|Send is sent, while an unchanged row is
                // skipped.
                if (!loaded.TryGetValue(userId, out original) || original != value)
                {
                    values[userId] = value;
                }
            }
            if (values.Count == 0)
            {
                ShowMessage("تغییری نکرده است.", warn: false);
                return;
            }

            try
            {
                // The name lookup passed to Save returns the user's name, or the id as invariant
                // text when no loaded user has that id.
                clsLogSettings.Save(values, id => users.Where(u => u.UserID == id).Select(u => u.Name).FirstOrDefault() ?? id.ToString(CultureInfo.InvariantCulture));
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره تنظیم لاگ سیستم");
                AppMessageBox.Show(this, clsDigits.Convert("تنظیمات ذخیره نشد:\n" + ex.Message), "تنظیم لاگ سیستم",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Only after a successful save are the new values copied into loaded, so a second save
            // with no further edits reports no change.
            foreach (KeyValuePair<short, LogCategory> pair in values)
            {
                loaded[pair.Key] = pair.Value;
            }
            ShowMessage("ذخیره شد (" + values.Count.ToString(CultureInfo.InvariantCulture) + " کاربر).", warn: false);
        }

        // حجم جدول‌های لاگ که هر روز بزرگ‌تر می‌شوند (ردیف و مگابایت)
        private void ShowSize()
        {
            try
            {
                List<string> parts = new List<string>();
                // Suppress runs the size query outside any ambient transaction.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                {
                    using (SqlConnection connection = new SqlConnection(clsPublic.strConnectionString))
                    {
                        // Rows are summed only for index_id 0 or 1, the heap or clustered index,
                        // so nonclustered indexes do not count rows again; pages are summed over
                        // all allocation units and multiplied by 8 because a SQL Server page is 8
                        // KB.
                        using (SqlCommand command = new SqlCommand(@"SELECT t.[name],
       SUM(CASE WHEN p.[index_id] IN (0, 1) THEN p.[rows] ELSE 0 END),
       SUM(a.[total_pages]) * 8
FROM sys.tables t
JOIN sys.partitions p ON p.[object_id] = t.[object_id]
JOIN sys.allocation_units a ON a.[container_id] = p.[partition_id]
WHERE t.[name] IN (N'TblAuditLog', N'TblChangeBook', N'TblDeletedRecord')
GROUP BY t.[name]", connection))
                        {
                            connection.Open();
                            Dictionary<string, string> names = new Dictionary<string, string>
                            {
                                {"TblAuditLog", "لاگ سیستم"},
                                {"TblChangeBook", "دفتر اصلاحات"},
                                {"TblDeletedRecord", "بایگانی حذف‌ها"}
                            };
                            using (SqlDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    long rows = Convert.ToInt64(reader.GetValue(1), CultureInfo.InvariantCulture);
                                    long kb = Convert.ToInt64(reader.GetValue(2), CultureInfo.InvariantCulture);
                                    // Sizes of 1024 KB or more are shown in megabytes with one
                                    // decimal, so 24,000 KB becomes 23.4 MB, while 900 KB stays in
                                    // kilobytes.
                                    parts.Add(names[reader.GetString(0)] + ": " + rows.ToString("#,0") + " ردیف، "
                                        + (kb >= 1024 ? ((decimal)kb / 1024).ToString("#,0.#") + " مگابایت" : kb.ToString("#,0") + " کیلوبایت"));
                                }
                            }
                        }
                    }
                }
                lblSize.Text = clsDigits.Convert(string.Join("   •   ", parts));
            }
            catch (Exception ex)
            {
                // A failure is only logged; the size label keeps whatever text it already had.
                clsErrorLog.Write(ex, "حجم جدول‌های لاگ");
            }
        }

        /// <summary>
        /// warn selects the Danger color instead of Muted.
        /// </summary>
        private void ShowMessage(string text, bool warn)
        {
            lblMessage.Text = clsDigits.Convert(text);
            lblMessage.ForeColor = warn ? CheckFormKit.Danger : CheckFormKit.Muted;
        }
    }
}
