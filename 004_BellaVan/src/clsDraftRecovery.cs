using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// نسخهٔ پیش‌نویس فرم‌های سند باز: مقدارهایی که کاربر وارد کرده (و وضعیت IDraftForm) در پوشهٔ
    /// Drafts کنار برنامه نوشته می‌شود تا پس از بسته شدن ناگهانی برنامه قابل بازیابی باشد.
    /// ذخیرهٔ موفق یا بستن تأییدشدهٔ فرم، پیش‌نویس همان فرم را پاک می‌کند.
    /// </summary>
    internal static class clsDraftRecovery
    {
        private static readonly string Session = Guid.NewGuid().ToString("N");
        private static readonly Dictionary<Form, string> ids = new Dictionary<Form, string>();

        private static string Folder
        {
            get { return Path.Combine(Application.StartupPath, "Drafts"); }
        }

        private static string FileOf(string id)
        {
            return Path.Combine(Folder, id + ".xml");
        }

        private static string IdOf(Form form)
        {
            string id;
            if (!ids.TryGetValue(form, out id))
            {
                id = Guid.NewGuid().ToString("N");
                ids[form] = id;
                form.FormClosed += (s, e) => ids.Remove(form);
            }
            return id;
        }

        /// <summary>فرم‌های باز که پیش‌نویس می‌گیرند: IDraftForm ها و فرم‌هایی که در این نشست ثبت شده‌اند.</summary>
        private static List<Form> OpenDocumentForms()
        {
            return Application.OpenForms.Cast<Form>()
                .Where(f => !f.IsDisposed && (f is IDraftForm || ids.ContainsKey(f)))
                .ToList();
        }

        private static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in Descendants(c)) yield return d;
            }
        }

        /// <summary>وضعیت فرم؛ null وقتی چیزی وارد نشده است.</summary>
        private static DraftData Capture(Form form)
        {
            DraftData d = new DraftData
            {
                Id = IdOf(form),
                Session = Session,
                FormType = form.GetType().FullName,
                Title = form.Text,
                CreatedUtc = DateTime.UtcNow,
                UpdatedUtc = DateTime.UtcNow,
                Modal = form.Modal,
                UserId = clsPublic.shortUserID,
                Machine = Environment.MachineName,
                Tag = form.Tag == null ? null : form.Tag.ToString()
            };
            foreach (Control c in Descendants(form))
            {
                TextBoxBase t = c as TextBoxBase;
                if (t == null || t.ReadOnly || !t.Enabled || string.IsNullOrEmpty(c.Name) || t.Text.Trim().Length == 0 || !t.Modified) continue;
                d.Controls.Add(new DraftItem { Key = c.Name, Kind = "text", Text = t.Text, User = true });
            }
            IDraftForm own = form as IDraftForm;
            if (own != null)
            {
                try { d.Extra = own.SaveDraft(); }
                catch (Exception ex) { clsErrorLog.Write(ex, "پیش‌نویس فرم"); }
            }
            if (d.Controls.Count == 0 && string.IsNullOrEmpty(d.Extra)) return null;
            d.Summary = string.Join("، ", d.Controls.Take(3).Select(i => i.Text.Length > 30 ? i.Text.Substring(0, 30) : i.Text));
            return d;
        }

        private static void Write(Form form)
        {
            try
            {
                DraftData d = Capture(form);
                string file = FileOf(IdOf(form));
                if (d == null)
                {
                    if (File.Exists(file)) File.Delete(file);
                    return;
                }
                Directory.CreateDirectory(Folder);
                File.WriteAllText(file, d.ToXml(), Encoding.UTF8);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "نوشتن پیش‌نویس"); }
        }

        private static void Delete(Form form)
        {
            string id;
            if (!ids.TryGetValue(form, out id)) return;
            try
            {
                string file = FileOf(id);
                if (File.Exists(file)) File.Delete(file);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "حذف پیش‌نویس"); }
        }

        /// <summary>فرم سندش را ذخیره کرد؛ پیش‌نویس آن دیگر لازم نیست.</summary>
        public static void Saved(Form form)
        {
            Delete(form);
            IdOf(form);
        }

        /// <summary>کاربر بستن فرم بدون ذخیره را تأیید کرد.</summary>
        public static void CloseConfirmed(Form form)
        {
            Delete(form);
            ids.Remove(form);
        }

        /// <summary>فرم پیش‌نویس خود را رها می‌کند.</summary>
        public static void Release(Form form)
        {
            CloseConfirmed(form);
        }

        /// <summary>پیش‌نویس فرم را همین حالا به‌روز می‌کند.</summary>
        public static void Refresh(Form form)
        {
            if (form != null && !form.IsDisposed) Write(form);
        }

        /// <summary>
        /// پرسش خروج وقتی فرمی مقدار ذخیره‌نشده دارد (پیش‌نویس همه نوشته می‌شود)؛ null یعنی چیزی نمانده.
        /// </summary>
        public static string ExitQuestion()
        {
            var titles = new List<string>();
            foreach (Form f in OpenDocumentForms())
            {
                Write(f);
                if (File.Exists(FileOf(IdOf(f)))) titles.Add(f.Text);
            }
            if (titles.Count == 0) return null;
            return "در این فرم‌ها اطلاعات ذخیره‌نشده هست:\n" + string.Join("\n", titles.Select(t => "• " + t)) +
                   "\n\nبا خروج، این اطلاعات از دست می‌رود. خارج می‌شوید؟";
        }

        /// <summary>کاربر خروج با اطلاعات ذخیره‌نشده را پذیرفت؛ پیش‌نویس‌های این نشست پاک می‌شوند.</summary>
        public static void DiscardUnsaved()
        {
            foreach (Form f in ids.Keys.ToList()) Delete(f);
            ids.Clear();
        }

        /// <summary>پیش از ذخیرهٔ DataContext: فرم‌های سندی که اکنون باز اند و پیش‌نویسشان نوشته می‌شود.</summary>
        public static object BeforeSave(ICollection<Type> changedTables)
        {
            List<Form> forms = OpenDocumentForms();
            foreach (Form f in forms) Write(f);
            return forms;
        }

        /// <summary>پایان ذخیره؛ ناموفق پیش‌نویس را نگه می‌دارد. موفق: فرم خودش Saved را صدا می‌زند.</summary>
        public static void SaveEnded(object token, bool committed)
        {
            if (committed || !(token is List<Form> forms)) return;
            foreach (Form f in forms)
                if (!f.IsDisposed) Write(f);
        }
    }
}
