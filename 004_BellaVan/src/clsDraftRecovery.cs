using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Keeps drafts of the open forms that save their own state (IDraftForm) in clsDraftStore, so
    /// unsaved work survives a crash or a closed window. Every few seconds each such form is asked
    /// for its state and, when it changed, the draft file is rewritten in the background. A form
    /// that saved its data, or whose close was confirmed, loses its draft. Around a database save
    /// the drafts of the open forms carry the "saving" marker, so recovery can tell an interrupted
    /// save.
    /// </summary>
    internal static class clsDraftRecovery
    {
        private sealed class Entry
        {
            public DraftData Data;
            public string LastState;
            public bool Written;
        }

        private static readonly Dictionary<Form, Entry> tracked = new Dictionary<Form, Entry>();
        private static Timer timer;

        private static string Directory()
        {
            string server = "", database = "";
            try
            {
                SqlConnectionStringBuilder b = new SqlConnectionStringBuilder(clsPublic.strConnectionString);
                server = b.DataSource;
                database = b.InitialCatalog;
            }
            catch (Exception) { }
            return clsDraftStore.ScopeDir(server, database, clsPublic.shortUserID);
        }

        private static void EnsureTimer()
        {
            if (timer != null) return;
            timer = new Timer { Interval = 5000 };
            timer.Tick += delegate { CaptureAll(); };
            timer.Start();
        }

        /// <summary>Starts following every open form that keeps its own draft.</summary>
        private static void CaptureAll()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                if (f is IDraftForm && !f.IsDisposed) Capture(f);
        }

        private static Entry Track(Form form)
        {
            Entry e;
            if (tracked.TryGetValue(form, out e)) return e;
            DateTime now = DateTime.UtcNow;
            string id = clsDraftStore.NewId();
            e = new Entry
            {
                Data = new DraftData
                {
                    Id = id, Session = clsDraftStore.Session, FormType = form.GetType().FullName, Title = form.Text,
                    CreatedUtc = now, UpdatedUtc = now, Modal = form.Modal, UserId = clsPublic.shortUserID,
                    Machine = Environment.MachineName, Path = clsDraftStore.PathOf(Directory(), id)
                }
            };
            tracked[form] = e;
            form.FormClosed += delegate { Release(form); };
            EnsureTimer();
            return e;
        }

        private static void Capture(Form form)
        {
            IDraftForm source = form as IDraftForm;
            if (source == null) return;
            Entry e = Track(form);
            string state;
            try { state = source.SaveDraft(); }
            catch (Exception ex) { clsErrorLog.Write(ex, "پیش‌نویس فرم " + form.Text); return; }
            if (state == e.LastState) return;
            e.LastState = state;
            if (state == null)
            {
                // Nothing worth keeping any more: the old copy goes.
                if (e.Written) clsDraftStore.Delete(e.Data.Path);
                e.Written = false;
                return;
            }
            e.Data.Extra = state;
            e.Data.Title = form.Text;
            e.Data.UpdatedUtc = DateTime.UtcNow;
            clsDraftStore.WriteAsync(e.Data);
            e.Written = true;
        }

        /// <summary>Takes the form's state now (after a change the timer should not wait for).</summary>
        public static void Refresh(Form form)
        {
            Capture(form);
        }

        /// <summary>The form saved its data: its draft is no longer needed.</summary>
        public static void Saved(Form form)
        {
            Entry e;
            if (!tracked.TryGetValue(form, out e)) return;
            if (e.Written) clsDraftStore.Delete(e.Data.Path);
            e.Written = false;
            // The saved state is the new starting point; only later changes make a draft.
            try { e.LastState = ((IDraftForm)form).SaveDraft(); } catch (Exception) { e.LastState = null; }
        }

        /// <summary>The user agreed to close the form without saving: its draft goes with it.</summary>
        public static void CloseConfirmed(Form form)
        {
            Entry e;
            if (tracked.TryGetValue(form, out e) && e.Written) clsDraftStore.Delete(e.Data.Path);
            tracked.Remove(form);
        }

        /// <summary>Stops following the form; a draft already written stays for recovery.</summary>
        public static void Release(Form form)
        {
            tracked.Remove(form);
        }

        /// <summary>Marks the open drafts as being saved before a database write; the result goes to SaveEnded.</summary>
        public static object BeforeSave(HashSet<Type> changedTables)
        {
            List<string> paths = tracked.Values.Where(e => e.Written).Select(e => e.Data.Path).ToList();
            foreach (string p in paths) clsDraftStore.MarkSaving(p, true);
            return paths;
        }

        /// <summary>The save is over (saved or not): the markers of BeforeSave are taken off.</summary>
        public static void SaveEnded(object draft, bool saved)
        {
            List<string> paths = draft as List<string>;
            if (paths == null) return;
            foreach (string p in paths) clsDraftStore.MarkSaving(p, false);
        }

        /// <summary>The question asked before the program closes; it names the forms with unsaved work (null when there is none).</summary>
        public static string ExitQuestion()
        {
            CaptureAll();
            List<string> open = tracked.Where(kv => kv.Value.Written && !kv.Key.IsDisposed).Select(kv => kv.Key.Text).ToList();
            if (open.Count == 0) return null; // no unsaved form: the caller asks its own plain question
            return clsDigits.Convert(open.Count + " فرم اطلاعات ذخیره نشده دارد (" + string.Join("، ", open) + ").") + Environment.NewLine
                + "با خروج، پیش‌نویس آن‌ها پاک می‌شود. آیا از برنامه خارج می‌شوید؟";
        }

        /// <summary>
        /// After the login: the open forms are followed from now on, and the drafts an earlier run of this user left behind
        /// (a crash, a power cut) are offered in frmDraftRecovery; the chosen ones reopen their forms, the discarded ones are
        /// deleted, the rest wait for the next start.
        /// </summary>
        public static void Offer(Form owner)
        {
            EnsureTimer();
            clsDraftStore.CleanSessions();
            List<DraftData> drafts = clsDraftStore.Orphans(Directory(), TimeSpan.FromDays(30));
            if (drafts.Count == 0) return;
            using (frmDraftRecovery dlg = new frmDraftRecovery(drafts))
            {
                if (dlg.ShowDialog(owner) != DialogResult.OK) return;
                foreach (DraftData d in dlg.Discarded) clsDraftStore.Delete(d.Path);
                // Modal forms last: their dialog holds the loop until closed.
                foreach (DraftData d in dlg.Restored.OrderBy(x => x.Modal)) Restore(d, owner);
            }
        }

        private static void Restore(DraftData d, Form owner)
        {
            try
            {
                Type type = typeof(clsDraftRecovery).Assembly.GetType(d.FormType);
                // Forms with an opener of their own (permission, a single instance) come back through it, already shown.
                Form form = type == typeof(CustomForms.frmCustomFormEntry) ? CustomForms.frmCustomFormEntry.OpenForDraft(d.Extra)
                    : type == typeof(TouchPos.frmTouchPos) ? TouchPos.frmTouchPos.OpenForDraft()
                    : (Form)Activator.CreateInstance(type);
                if (form == null) return;
                // The form goes on in the same draft file, now owned by this run.
                d.Session = clsDraftStore.Session;
                tracked[form] = new Entry { Data = d, LastState = d.Extra, Written = true };
                form.FormClosed += delegate { Release(form); };
                EnsureTimer();
                IDraftForm source = (IDraftForm)form;
                // The state goes in once the form has loaded its lists.
                if (form.Visible) source.LoadDraft(d.Extra);
                else if (d.Modal)
                {
                    form.Shown += delegate { source.LoadDraft(d.Extra); };
                    using (form) form.ShowDialog(owner);
                }
                else { form.Show(owner); source.LoadDraft(d.Extra); }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "بازیابی پیش‌نویس " + d.Title); }
        }

        /// <summary>The user chose to leave: the drafts of the open forms are dropped.</summary>
        public static void DiscardUnsaved()
        {
            foreach (Entry e in tracked.Values) if (e.Written) clsDraftStore.Delete(e.Data.Path);
            tracked.Clear();
        }
    }
}
