/*
 * Receives events from Logger; the returned event goes to the next listener.
 */
using System;

namespace Telbebex.Logger
{
    public interface LogListener
    {
        LogEvent log(LogEvent ev);
        LogEvent log(LogEvent ev, String TermId);
    }


}
