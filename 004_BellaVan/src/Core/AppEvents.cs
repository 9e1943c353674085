/*
 * Publishes app-wide notices that data in some tables changed or that the database connection
 * changed, and lets WinForms controls receive table changes in batches. The two Raise methods call
 * each subscriber in turn. Subscribe builds a UiSubscription that filters the changed tables and
 * collects them in a pending set under a lock. It then restarts a 300 ms UI timer through
 * BeginInvoke, so a burst of changes reaches the callback as one call on the UI thread. The
 * subscription unhooks itself and disposes its timer when its owner control is disposed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BellaVan.Core
{
    public static class AppEvents
    {
        public static event EventHandler<DataChangedEventArgs> DataChanged;
        public static event EventHandler ConnectionChanged;

        internal static void RaiseDataChanged(ICollection<Type> tables)
        {
            // A null or empty table list raises nothing, so handlers never see an empty change.
            if (tables == null || tables.Count == 0)
                return;

            // The delegate is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave it null.
            var handler = DataChanged;
            if (handler == null)
                return;

            var args = new DataChangedEventArgs(tables);
            // Each subscriber is called on its own and its exception is dropped, so one failing
            // handler does not stop the rest; the sender is always null.
            foreach (EventHandler<DataChangedEventArgs> d in handler.GetInvocationList())
            {
                try { d(null, args); }
                catch (Exception) { }
            }
        }

        internal static void RaiseConnectionChanged()
        {
            var handler = ConnectionChanged;
            if (handler == null)
                return;

            foreach (EventHandler d in handler.GetInvocationList())
            {
                try { d(null, EventArgs.Empty); }
                catch (Exception) { }
            }
        }

        public static void Subscribe(Control owner,
                                     Action<DataChangedEventArgs> handler,
                                     params Type[] tables)
        {
            if (owner == null || handler == null)
                throw new ArgumentNullException(owner == null ? "owner" : "handler");

            // The event and the owner's Disposed hook are the only references to the subscription,
            // and they keep it alive until the owner is disposed.
            new UiSubscription(owner, handler, tables);
        }

        private sealed class UiSubscription
        {
            private const int DebounceMilliseconds = 300;
            private readonly Control owner;
            private readonly Action<DataChangedEventArgs> handler;
            /// <summary>
            /// Null means no filter: every changed table is accepted.
            /// </summary>
            private readonly HashSet<Type> filter;
            private readonly Timer timer;
            private readonly object sync = new object();
            private HashSet<Type> pending = new HashSet<Type>();

            public UiSubscription(Control owner,
                                  Action<DataChangedEventArgs> handler,
                                  Type[] tables)
            {
                this.owner = owner;
                this.handler = handler;
                this.filter = tables != null && tables.Length > 0
                    ? new HashSet<Type>(tables)
                    : null;

                this.timer = new Timer();
                this.timer.Interval = DebounceMilliseconds;
                this.timer.Tick += Flush;

                AppEvents.DataChanged += OnDataChanged;
                owner.Disposed += OnOwnerDisposed;
            }

            /// <summary>
            /// This can run on whatever thread raised DataChanged, so pending is touched only under
            /// sync and the timer is restarted on the owner's thread. When the owner has no handle
            /// yet, the tables stay in pending and go out with a later flush. Example: changes to A
            /// and then B within 300 ms restart the timer twice and give one callback with {A, B}.
            /// </summary>
            private void OnDataChanged(object sender, DataChangedEventArgs e)
            {
                bool relevant = false;
                lock (sync)
                {
                    foreach (var table in e.Tables)
                    {
                        if (filter != null && !filter.Contains(table))
                            continue;

                        pending.Add(table);
                        relevant = true;
                    }
                }

                if (!relevant || owner.IsDisposed || !owner.IsHandleCreated)
                    return;

                try
                {
                    // BeginInvoke throws InvalidOperationException if the handle is destroyed
                    // between the check above and this call; that change is then skipped.
                    owner.BeginInvoke((MethodInvoker)delegate
                    {
                        timer.Stop();
                        timer.Start();
                    });
                }
                catch (InvalidOperationException)
                {
                }
            }

            /// <summary>
            /// The timer is stopped first so that each burst gives one callback. The pending set is
            /// swapped for a new one under the lock, so changes that arrive while the handler runs
            /// fall into the next batch.
            /// </summary>
            private void Flush(object sender, EventArgs e)
            {
                timer.Stop();

                HashSet<Type> batch;
                lock (sync)
                {
                    batch = pending;
                    pending = new HashSet<Type>();
                }

                if (batch.Count == 0 || owner.IsDisposed)
                    return;

                try { handler(new DataChangedEventArgs(batch)); }
                catch (Exception) { }
            }

            /// <summary>
            /// Removing both hooks lets the static event release this subscription and its control.
            /// </summary>
            private void OnOwnerDisposed(object sender, EventArgs e)
            {
                AppEvents.DataChanged -= OnDataChanged;
                owner.Disposed -= OnOwnerDisposed;
                timer.Dispose();
            }
        }
    }
}
