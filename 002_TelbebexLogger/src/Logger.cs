/*
 * Named dispatcher that passes log events to a list of listeners. Loggers are found by name
 * through NameRegistrar under the key logger.<name>, and getLogger creates and registers one on
 * first use. An event reaches a logger through its source: the static log methods read
 * evt.getSource().getLogger() and run each listener in turn, passing along whatever the previous
 * listener returned. Every access to the listener list locks on the list itself.
 */
using System;
using System.Collections;

namespace Telbebex.Logger
{
    public class Logger
    {
        private String name;
        /// <summary>
        /// Holds LogListener objects in the order they were added, which is the order in which they
        /// see each event.
        /// </summary>
        private ArrayList listeners;

        public Logger()
        {
            listeners = new ArrayList();
            name = "";
        }

        public void addListener(LogListener l)
        {
            lock (listeners) { listeners.Add(l); }
        }

        public void removeListener(LogListener l)
        {
            lock (listeners) { listeners.Remove(l); }
        }

        /// <summary>
        /// Disposes each listener that implements IDisposable, then clears the list, all under the
        /// list lock.
        /// </summary>
        public void removeAllListeners()
        {
            lock (listeners)
            {
                IEnumerator li = listeners.GetEnumerator();

                while (li.MoveNext())
                {
                    Object l = (LogListener)li.Current;
                    if (l is IDisposable)
                    {
                        ((IDisposable)l).Dispose();
                    }
                }
                listeners.Clear();
            }
        }

        /// <summary>
        /// the log-event should have its source set, so that the source's logger
        /// can pass it to its listeners. If the source is not specified, the
        /// log-event is not logged, and no exception is thrown.
        /// </summary>

        public static void log(LogEvent evt)
        {
            try
            {
                Logger logger = null;
                LogSource src = evt.getSource();
                if (src != null)
                    logger = src.getLogger();
                // The lock is held for the whole pass, so addListener and removeListener wait
                // until every listener has run.
                if (logger != null && logger.hasListeners())
                {
                    lock (logger.listeners)
                    {
                        // A listener that returns null stops the chain, so later listeners never
                        // see the event. Any exception, whether from a listener or from a null
                        // evt, is swallowed, so logging never fails the caller.
                        for (int i = 0; i < logger.listeners.Count && evt != null; i++)
                        {
                            evt = ((LogListener)logger.listeners[i]).log(evt);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public static void log(LogEvent evt, string TermId)
        {
            // A null TermId falls back to the plain overload, so listeners get log(evt) instead of
            // log(evt, null).
            if (TermId == null)
            {
                log(evt);
                return;
            }
            try
            {
                Logger logger = null;
                LogSource src = evt.getSource();
                if (src != null)
                    logger = src.getLogger();
                if (logger != null && logger.hasListeners())
                {
                    lock (logger.listeners)
                    {
                        for (int i = 0; i < logger.listeners.Count && evt != null; i++)
                        {
                            evt = ((LogListener)logger.listeners[i]).log(evt, TermId);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public void setName(String name)
        {
            this.name = name;
            // Hashtable.Add throws when the key already exists, so setName with a name that is
            // already registered fails.
            NameRegistrar.register("logger." + name, this);
        }

        public void destroy()
        {
            // Removes the registry entry first so getLogger no longer returns this instance, then
            // disposes and drops the listeners.
            NameRegistrar.unregister("logger." + name);
            removeAllListeners();
        }

        public static Logger getLogger(String name)
        {
            Logger logger;
            try
            {
                // If the entry under this key is not a Logger, the cast throws
                // InvalidCastException, which is not caught here.
                logger = (Logger)NameRegistrar.get("logger." + name);
            }
            catch (NotFoundException e)
            {
                // Only NotFoundException leads to creation. The new logger is registered at once
                // and starts with no listeners.
                logger = new Logger();
                logger.setName(name);
            }
            return logger;
        }

        public String getName()
        {
            return name;
        }

        public bool hasListeners()
        {
            lock (listeners)
            {
                return listeners.Count > 0;
            }
        }
    }
}
