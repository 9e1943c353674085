using System;

namespace Telbebex.Logger
{
    /// <summary>
    /// A plain LogSource: holds the logger that its events go to and the realm they are dumped
    /// under.
    /// </summary>
    public class SimpleLogSource : LogSource
    {
        private Logger logger;
        private String realm;

        public SimpleLogSource(Logger logger, String realm)
        {
            setLogger(logger, realm);
        }

        public void setLogger(Logger logger, String realm)
        {
            this.logger = logger;
            this.realm = realm;
        }

        public String getRealm()
        {
            return realm;
        }

        public Logger getLogger()
        {
            return logger;
        }
    }
}
