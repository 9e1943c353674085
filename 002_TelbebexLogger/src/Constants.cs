/*
 * Reads two logging settings from the application's appSettings on every access and falls back to
 * fixed values when a setting is missing or unreadable.
 */
using System;
using System.Configuration;

namespace Telbebex.Logger
{
    public class Constants
    {
        /// <summary>
        /// Only a value that parses to 0 disables logging. A missing setting, a non-numeric value
        /// or any other number gives 1.
        /// </summary>
        public static int logPermission
        {
            get
            {
                try
                {
                    string val = ConfigurationSettings.AppSettings["LogPermission"];
                    if (val != null)
                    {
                        if (int.Parse(val) == 0)
                            return 0;
                        else
                            return 1;
                    }
                    else
                        return 1;
                }
                catch (Exception ex)
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Root folder for log files. It falls back to the fixed path on drive C when LogBasePath
        /// is absent or reading it throws.
        /// </summary>
        public static string BaseAddress
        {
            get
            {
                try
                {
                    string path = ConfigurationSettings.AppSettings["LogBasePath"];
                    if (path != null)
                        return path.ToString();
                    else
                        path = "c:\\Telbebex-SSP";
                    return path;
                }
                catch (Exception ex)
                {
                    return "c:\\Telbebex-SSP";
                }
            }

        }
    }
}
