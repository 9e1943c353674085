/*
 * Checks that a soft-licence activation request is refused by the licence server and leaves no
 * licence active. The server's address comes from an environment variable and is written into the
 * current user's registry setting that the program reads. The setting's earlier value is put back
 * afterwards, or the setting is deleted if there was none.
 */
namespace BellaVan.Tests.Program
{
    using System;
    using BellaVan.Classes;
    using Microsoft.Win32;
    using Xunit;

    /// <summary>
    /// Soft-licence activation against the licence-server stand-in that tests/run.sh starts
    /// (BELLAVAN_LICENSE_URL), through the setting the program reads.
    /// </summary>
    public class LicenceTests
    {
        [Fact]
        public void ActivationIsRefusedAndNoLicenceBecomesActive()
        {
            string url = Environment.GetEnvironmentVariable("BELLAVAN_LICENSE_URL") ?? "http://127.0.0.1:5180";
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\NorroraSetting\SoftLock"))
            {
                // This value is kept so that the finally block can restore the user's own setting;
                // null means the setting did not exist.
                object before = key.GetValue("ServerUrl");
                key.SetValue("ServerUrl", url);
                try
                {
                    SoftLockOnlineResult result = clsSoftLockOnline.Request("123456789012");
                    Assert.False(result.Ok);
                    Assert.Equal("refused", result.Code);
                    Assert.False(clsSoftLock.Active);
                }
                finally
                {
                    if (before == null) key.DeleteValue("ServerUrl", false);
                    else key.SetValue("ServerUrl", before);
                }
            }
        }
    }
}
