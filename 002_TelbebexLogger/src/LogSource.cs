/*
 * Supplies the logger and realm that an event's source reports.
 */
using System;

namespace Telbebex.Logger
{
    public interface LogSource
    {
        void setLogger(Logger logger, String realm);

        String getRealm();

        Logger getLogger();
    }
}
