/*
 * Wires a Logger to a SimpleLogListener2 set to folder "pos", logs one event for terminal T1, then
 * checks the one file written. It checks the file's terminal tag, its category and message line,
 * and its place under newlog in the folder named for the current time. The working directory is
 * process-wide, so it is moved to a fresh temporary folder and restored in finally.
 */
namespace BellaVan.Tests.Libraries
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Telbebex.Logger;
    using Xunit;

    public class LoggerTests
    {
        [Fact]
        public void TerminalEventReachesTheHourlyFileOfTheListener()
        {
            // The test settings point LogBasePath at a relative folder, so the test runs in a
            // folder of its own.
            string cwd = Environment.CurrentDirectory;
            string dir = Path.Combine(Path.GetTempPath(), "logtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            try
            {
                Logger logger = Logger.getLogger("libraries-test");
                SimpleLogListener2 listener = new SimpleLogListener2();
                SimpleConfiguration cfg = new SimpleConfiguration();
                cfg.put("Folder", "pos");
                listener.setConfiguration(cfg);
                logger.addListener(listener);
                // Waits up to 50 × 100 ms for a file to appear in the folder before logging.
                for (int i = 0; i < 50 && Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Length == 0; i++)
                    Thread.Sleep(100);

                Logger.log(new LogEvent(new SimpleLogSource(logger, "test"), "sale", "invoice 12 saved"), "T1");
                // The file is read only after the listener is closed, and Single fails if the
                // folder holds more than one file.
                listener.close();

                string file = Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Single();
                string text = File.ReadAllText(file);
                Assert.Contains("<termid type='pos@T1' value='T1'>", text);
                Assert.Contains("[sale]\tinvoice 12 saved", text);
                // The file's path must contain newlog followed by the directory name
                // GetDirectoryName gives for the current time.
                Assert.Contains(Path.Combine("newlog", SimpleLogListener2.GetDirectoryName(DateTime.Now)), file);
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }
    }
}
