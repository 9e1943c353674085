/*
 * Holds one log entry: a tag, an optional source and a list of payload objects. It renders the
 * entry either as lines on a StreamWriter or as text appended to a StringBuilder. Logger.log hands
 * the event to listeners, which call dump to write it; dumpHeader starts each rendering with a
 * timestamp and dumpTrailer ends it. Each payload item is formatted by its kind: Loggeable objects
 * render themselves, exceptions get a category label, message and stack trace, object arrays are
 * joined with commas, and anything else uses ToString. Constants.logPermission can stop messages
 * from being collected at all.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using System.ServiceModel;
using System.Text;


namespace Telbebex.Logger
{

    /// <summary>
    /// Implements IDisposable only to release the payload list; the event holds no other resources.
    /// </summary>
    public class LogEvent : IDisposable
    {
        /// <summary>
        /// Optional. When it is null the event has no realm, and Logger.log drops the event without
        /// calling any listener.
        /// </summary>
        private LogSource source;
        public String tag;
        /// <summary>
        /// Public and mutable, and items are rendered in insertion order. The initial capacity of 1
        /// fits the single-message constructors; the list grows as needed.
        /// </summary>
        public ArrayList payLoad;

        public LogEvent()
        {
            tag = "info";
            payLoad = new ArrayList(1);
        }

        public LogEvent(String tag)
        {
            this.tag = tag;
            payLoad = new ArrayList(1);
        }

        /// <summary>
        /// Goes through addMessage, so msg is dropped when logging is switched off, leaving an
        /// event with only a tag.
        /// </summary>
        public LogEvent(String tag, Object msg)
        {
            this.tag = tag;
            payLoad = new ArrayList(1);
            addMessage(msg);
        }

        public LogEvent(LogSource source, String tag)
        {
            this.source = source;
            this.tag = tag;
            payLoad = new ArrayList(1);
        }

        public LogEvent(LogSource source, String tag, Object msg)
        {
            this.source = source;
            this.tag = tag;
            payLoad = new ArrayList(1);
            addMessage(msg);
        }

        public void addMessage(Object msg)
        {
            // logPermission rereads the app settings on every call. A value of 0 discards the
            // message; any other result keeps it.
            if (Constants.logPermission == 0)
                return;
            payLoad.Add(msg);
        }

        /// <summary>
        /// Wraps the text in an element named tagname, so ("user","x") stores
        /// &lt;user&gt;x&lt;/user&gt;. This overload adds even when logPermission is 0, and it
        /// escapes neither string.
        /// </summary>
        public void addMessage(string tagname, string message)
        {
            payLoad.Add("<" + tagname + ">" + message + "</" + tagname + ">");
        }

        public LogSource getSource()
        {
            return source;
        }

        public void setSource(LogSource source)
        {
            this.source = source;
        }

        /// <summary>
        /// Writes an &lt;indent&gt; line only when indent has visible characters, then a
        /// &lt;date&gt; line in local time. It returns an empty string, so dump's indent is always
        /// empty whatever outer is.
        /// </summary>
        protected string dumpHeader(StreamWriter p, String indent)
        {
            if (!string.IsNullOrWhiteSpace(indent))
                p.WriteLine("<indent>" + indent + "</indent>");
            p.WriteLine("<date>" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "</date>");
            return "";
        }

        /// <summary>
        /// Starts a new line with outer, then the local timestamp, two spaces and the realm inside
        /// brackets; the realm is empty when there is no source. Like the StreamWriter form, it
        /// returns an empty string.
        /// </summary>
        protected string dumpHeader(StringBuilder p, String indent)
        {
            p.Append(System.Environment.NewLine + indent + "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "  " + getRealm() + "]");
            return "";
        }

        protected void dumpTrailer(StreamWriter p, String indent)
        {

        }

        protected void dumpTrailer(StringBuilder p, String indent)
        {

        }


        /// <summary>
        /// With no payload, writes only the bracketed tag line, or nothing if tag is null. With
        /// payload, writes that tag line and then one line per item, each prefixed with the tag and
        /// a tab. Example: tag "err" with the single string "x" gives the date line, then
        /// "[err]&lt;tab&gt;", then "[err]&lt;tab&gt;x".
        /// </summary>
        public void dump(StreamWriter p, String outer)
        {
            String indent = dumpHeader(p, outer);
            string message_type = "ApplicationException";
            if (payLoad.Count == 0)
            {
                if (tag != null)
                {
                    p.WriteLine(indent + "[" + tag + "]");
                }
            }
            else
            {
                string inner;
                if (tag != null)
                {
                    p.WriteLine(indent + "[" + tag + "]" + "	");
                    inner = "";
                }
                else
                    inner = "";

                IEnumerator it = payLoad.GetEnumerator();
                while (it.MoveNext())
                {
                    if (tag != null)
                        p.Write(indent + "[" + tag + "]" + "	");
                    else
                        p.Write(indent + "	");
                    Object o = it.Current;
                    // Loggeable items write themselves and supply their own line ending.
                    if (o is Loggeable)
                        ((Loggeable)o).dump(p, inner);
                    else if (o is Exception)
                    {
                        Exception e = (Exception)o;
                        // The checks run in order and the first match wins; ArgumentNullException
                        // and ArgumentOutOfRangeException derive from ArgumentException, so the
                        // first argument test already covers them. An unlisted type gets
                        // ApplicationException followed by its full type name in parentheses, for
                        // example "ApplicationException (System.InvalidOperationException)".
                        if (o is SqlException)
                        {
                            message_type = "SQLException";
                        }
                        else if (o is System.IO.FileLoadException)
                        {
                            message_type = "FileException";
                        }
                        else if (o is ArgumentException
                            || o is ArgumentNullException
                            || o is ArgumentOutOfRangeException)
                        {
                            message_type = "ArgumentException";
                        }
                        else if (o is NullReferenceException)
                        {
                            message_type = "NullReferenceException";
                        }
                        else if (o is ActionNotSupportedException)
                        {
                            message_type = "ServiceException";
                        }
                        else if (o is EndpointNotFoundException)
                        {
                            message_type = "ServiceEndpointException";
                        }
                        else
                        {
                            message_type = string.Format("{0} ({1})", "ApplicationException", e.GetType().ToString());
                        }
                        // Writes the label and message on one line, then the stack trace wrapped
                        // in <StackTrace> with a line break on each side. An exception that was
                        // never thrown has a null stack trace, which concatenates as empty.
                        p.WriteLine("{0}[{1}]: '{2}'", inner, message_type, e.Message);
                        p.WriteLine(string.Format("{0}<{1}>{2}</{1}>", inner, "StackTrace", Environment.NewLine + e.StackTrace + Environment.NewLine));
                    }
                    else if (o is Object[])
                    {
                        // Joins the elements with commas inside brackets on one line, so {1,"a"}
                        // becomes [1,a].
                        Object[] a = (Object[])o;
                        p.Write(inner + "[");
                        for (int i = 0; i < a.Length; i++)
                        {
                            if (i > 0)
                                p.Write(",");
                            p.Write(a[i].ToString());
                        }
                        p.WriteLine("]");
                    }
                    else if (o != null)
                    {
                        p.WriteLine(inner + o.ToString());
                    }
                    else
                    {
                        // A null item is written as the word null rather than skipped.
                        p.WriteLine(inner + "null");
                    }
                }
            }
            dumpTrailer(p, outer);
        }

        /// <summary>
        /// Mirrors the StreamWriter overload but builds one string. Each piece starts with
        /// Environment.NewLine instead of ending with one, and tableName is passed on only to
        /// Loggeable items.
        /// </summary>
        public void dump(StringBuilder p, String outer, string tableName)
        {
            String indent = dumpHeader(p, outer);
            string message_type = "ApplicationException";
            if (payLoad.Count == 0)
            {
                if (tag != null)
                {
                    p.Append(Environment.NewLine + indent + "[" + tag + "]");
                }
            }
            else
            {
                string inner;
                if (tag != null)
                {
                    p.Append(Environment.NewLine + indent + "[" + tag + "]" + "	");
                    inner = "";
                }
                else
                    inner = "";

                IEnumerator it = payLoad.GetEnumerator();
                while (it.MoveNext())
                {
                    if (tag != null)
                        p.Append(indent + "[" + tag + "]" + "	");
                    else
                        p.Append(indent + "	");
                    Object o = it.Current;
                    if (o is Loggeable)
                        ((Loggeable)o).dump(p, inner, tableName);
                    else if (o is Exception)
                    {
                        Exception e = (Exception)o;
                        if (o is SqlException)
                        {
                            message_type = "SQLException";
                        }
                        else if (o is System.IO.FileLoadException)
                        {
                            message_type = "FileException";
                        }
                        else if (o is ArgumentException
                            || o is ArgumentNullException
                            || o is ArgumentOutOfRangeException)
                        {
                            message_type = "ArgumentException";
                        }
                        else if (o is NullReferenceException)
                        {
                            message_type = "NullReferenceException";
                        }
                        else if (o is ActionNotSupportedException)
                        {
                            message_type = "ServiceException";
                        }
                        else if (o is EndpointNotFoundException)
                        {
                            message_type = "ServiceEndpointException";
                        }
                        else
                        {
                            message_type = string.Format("{0} ({1})", "ApplicationException", e.GetType().ToString());
                        }
                        p.Append(Environment.NewLine + string.Format("{0}[{1}]: '{2}'", inner, message_type, e.Message));
                        p.Append(Environment.NewLine + string.Format("{0}<{1}>{2}</{1}>", inner, "StackTrace", Environment.NewLine + e.StackTrace + Environment.NewLine));
                    }
                    else if (o is Object[])
                    {
                        Object[] a = (Object[])o;
                        p.Append(inner + "[");
                        for (int i = 0; i < a.Length; i++)
                        {
                            if (i > 0)
                                p.Append(",");
                            p.Append(a[i].ToString());
                        }
                        // Here the closing bracket goes on a line of its own, unlike in the
                        // StreamWriter form.
                        p.Append(Environment.NewLine + "]");
                    }
                    else if (o != null)
                    {
                        p.Append(Environment.NewLine + inner + o.ToString());
                    }
                    else
                    {
                        p.Append(Environment.NewLine + inner + "null");
                    }
                }
            }
            dumpTrailer(p, outer);
        }


        /// <summary>
        /// Returns an empty string rather than null when no source is set, so the result can be
        /// concatenated directly.
        /// </summary>
        public String getRealm()
        {
            if (source == null)
                return "";
            return source.getRealm();
        }

        /// <summary>
        /// Returns the live list, not a copy, so a caller's changes show up in later dumps.
        /// </summary>
        public ArrayList getPayLoad()
        {
            return payLoad;
        }

        /// <summary>
        /// Renders through the StreamWriter overload into memory. The flush is needed because the
        /// writer buffers. Only ms.Length bytes are decoded, since GetBuffer can return an array
        /// larger than what was written.
        /// </summary>
        public String toString()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (StreamWriter p = new StreamWriter(ms))
                {
                    dump(p, "");
                    p.Flush();
                    return System.Text.Encoding.ASCII.GetString(ms.GetBuffer(), 0, (int)ms.Length);
                }
            }
        }
        /// <summary>
        /// After Dispose, payLoad is null, so the event must not be dumped, added to or disposed
        /// again.
        /// </summary>
        public void Dispose()
        {
            payLoad.Clear();
            payLoad = null;
        }
    }
}
