/*
 * Rule tests for six areas: appointment slots, licence keys, quick AI requests, PC-POS payment
 * routing, bank-slip number matching and USB scanning. Each test class calls the engine's static
 * entry points directly, with no forms involved. The licence and PC-POS tests touch real per-user
 * state: registry values and an ini file under the user's AppData. They capture that state first
 * and put it back in a finally block, so a failing assertion still leaves the machine as it was.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BellaVan.Classes;
using BellaVan.Classes.Ai;
using BellaVan.Classes.BankSlip;
using BellaVan.Classes.PcPos;
using BellaVan.Classes.UsbGuard;
using Microsoft.Win32;
using Xunit;

namespace BellaVan.Tests.Engine
{
    public class AppointmentRuleTests
    {
        [Fact]
        public void SlotStateFollowsBookingsDaysOffAndTheBookingWindow()
        {
            var day = new DateTime(2026, 5, 4);   // a Monday
            var p = new ApptProvider { ProviderID = 7, AdvanceDays = 30 };
            // The shift runs 540 to 660 minutes past midnight, a 120-minute span. The assertions
            // expect it cut into four 30-minute slots starting at 540, 570, 600 and 630.
            p.Shifts.Add(new ApptShift { ShiftID = 1, ProviderID = 7, WeekDay = (int)day.DayOfWeek, StartMin = 540, EndMin = 660, Capacity = 4 });
            Func<int, byte, ApptBooking> at = (start, status) => new ApptBooking { ProviderID = 7, StartMin = start, EndMin = start + 30, Status = status };
            var bookings = new List<ApptBooking>
            {
                at(540, ApptStatusInfo.Moved),     // the old half of a move frees its slot
                at(570, ApptStatusInfo.NoShow),    // still held, as the booking table holds it
                at(600, ApptStatusInfo.Booked)
            };
            // This off entry has ProviderID 0, yet the 630 slot of provider 7 comes back Off. So
            // an entry with provider 0 applies to this provider as well.
            var offs = new List<ApptOff> { new ApptOff { ProviderID = 0, FromDate = day, ToDate = day, StartMin = 630, EndMin = 660, Reason = "جلسه" } };

            // The last argument is the moment taken as now. One day earlier puts the whole shift
            // in the future and inside the 30-day AdvanceDays window.
            var slots = clsAppt.BuildSlots(p, day, offs, bookings, null, day.AddDays(-1));
            Assert.Equal(new[] { 540, 570, 600, 630 }, slots.Select(s => s.StartMin));
            Assert.Equal(new[] { ApptSlotState.Free, ApptSlotState.Taken, ApptSlotState.Taken, ApptSlotState.Off },
                slots.Select(s => s.State).ToArray());

            // Forty days before the day exceeds AdvanceDays of 30, so every slot is TooFar, with
            // no bookings or offs involved.
            Assert.All(clsAppt.BuildSlots(p, day, null, null, null, day.AddDays(-40)), s => Assert.Equal(ApptSlotState.TooFar, s.State));
            // Noon on the day is after the shift ends at 660 minutes (11:00), so every slot is
            // Past.
            Assert.All(clsAppt.BuildSlots(p, day, null, null, null, day.AddHours(12)), s => Assert.Equal(ApptSlotState.Past, s.State));
        }
    }

    public class LicenceRuleTests
    {
        [Fact]
        public void StoredKeysThatDoNotValidateLeaveEverythingLocked()
        {
            // This key holds the program's own Serial and Key values. The test reads them first
            // and restores or deletes them in the finally block.
            const string path = @"Software\NorroraSetting\SoftLock";
            string modules = clsModuleLicense.RegistryPath;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
            {
                object serial = key.GetValue("Serial"), activation = key.GetValue("Key");
                // Module keys are redirected to a fresh subkey with a unique name, so stored
                // module licences are neither read nor overwritten.
                clsModuleLicense.RegistryPath = path + @"\TestModules" + Guid.NewGuid().ToString("N");
                try
                {
                    key.SetValue("Serial", "123456789012");
                    key.SetValue("Key", "11111-22222-33333-44444");
                    // A made-up serial and activation key must fail validation. That leaves the
                    // soft lock inactive and the Letters feature unavailable.
                    Assert.Equal(SoftLockStatus.Invalid, clsSoftLock.Load());
                    Assert.False(clsSoftLock.Active);
                    Assert.False(clsLicenseModules.Has(LicenseFeatures.Letters));

                    using (RegistryKey m = Registry.CurrentUser.CreateSubKey(clsModuleLicense.RegistryPath))
                        m.SetValue("Appointment", "99999-88888-77777-66666");
                    // An unvalidated module key reads as Invalid, reports no licence and yields
                    // zero users.
                    Assert.Equal(ModuleLicenseStatus.Invalid, clsModuleLicense.Read(LicenseModule.Appointment).Status);
                    Assert.False(clsModuleLicense.Licensed(LicenseModule.Appointment));
                    Assert.Equal(0, clsModuleLicense.Users(LicenseModule.Appointment));

                    LicenseModule module; int users; DateTime end;
                    // Storing a key that does not validate returns Invalid and writes nothing. The
                    // missing Installment value is how the test checks this.
                    Assert.Equal(ModuleLicenseStatus.Invalid, clsModuleLicense.Store("55555-44444-33333-22222", out module, out users, out end));
                    using (RegistryKey m = Registry.CurrentUser.OpenSubKey(clsModuleLicense.RegistryPath))
                        Assert.Null(m.GetValue("Installment"));
                }
                finally
                {
                    // Passing false makes the delete quiet when the redirected subkey was never
                    // created.
                    Registry.CurrentUser.DeleteSubKeyTree(clsModuleLicense.RegistryPath, false);
                    clsModuleLicense.RegistryPath = modules;
                    if (serial == null) key.DeleteValue("Serial", false); else key.SetValue("Serial", serial);
                    if (activation == null) key.DeleteValue("Key", false); else key.SetValue("Key", activation);
                }
            }
        }
    }

    public class AiRuleTests
    {
        [Fact]
        public void ShortReportRequestIsAnsweredWithoutTheModel()
        {
            // One request naming sales and expenses for today becomes a chain. The first command
            // is the sales query and Next holds the single expenses query, all without calling the
            // model.
            AiCommand c = clsAiQuick.Try("لطفا فروش و هزینه‌های امروز");
            Assert.NotNull(c);
            Assert.Equal("sales", c.Query.Type);
            Assert.Equal("today", c.Query.Period);
            Assert.Equal("expenses", c.Next.Single().Query.Type);

            // A word the rules don't know goes to the model, and so do two periods.
            Assert.Null(clsAiQuick.Try("فروش امروز به علی"));
            Assert.Null(clsAiQuick.Try("فروش امروز و دیروز"));

            // Spelled-out Persian number words are summed to 2,500,000: two million plus five
            // hundred thousand.
            Assert.Equal(2500000m, clsAiMatch.NumberValue("دو میلیون و پانصد هزار"));
        }
    }

    public class PcPosRuleTests
    {
        [Fact]
        public void PaymentGoesToTheProtocolOfTheLinkedProvider()
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NorveRex", "PcPos.ini");
            // The ini file's bytes are kept, or null if it did not exist, so the finally block can
            // restore or remove it.
            byte[] before = File.Exists(file) ? File.ReadAllBytes(file) : null;
            try
            {
                PcPosSettings.Enabled = true;
                PcPosSettings.Links = new List<PcPosLink> { new PcPosLink { BankId = 41, ProviderKey = "parsian", Host = "127.0.0.1", Port = 1 } };
                PcPosSettings.Save();

                Assert.True(PcPosService.IsLinked(41));
                Assert.False(PcPosService.IsLinked(42));
                PcPosResult result = null;
                using (var done = new ManualResetEvent(false))
                {
                    // Send reports through a callback. The event lets the test wait up to ten
                    // seconds for the result before reading it.
                    PcPosService.Send(41, 125000m, r => { result = r; done.Set(); });
                    Assert.True(done.WaitOne(10000));
                }
                // No protocol is registered for this provider: a failed result names it.
                Assert.False(result.Success);
                Assert.Contains("پارسیان", result.Message);
                Assert.Null(PcPosService.IdentifierFor("parsian"));
                Assert.NotNull(PcPosService.IdentifierFor("saman"));
            }
            finally
            {
                // After the file is restored, Load re-reads it so the static settings match the
                // disk again.
                if (before == null) File.Delete(file); else File.WriteAllBytes(file, before);
                PcPosSettings.Load();
            }
        }
    }

    public class BankSlipRuleTests
    {
        [Fact]
        public void SlipNumbersMatchSavedAccountsByMaskAndShebaTail()
        {
            // The asterisks stand for unknown digits and the hyphens are ignored. The same mask
            // therefore matches a card ending 1234 and rejects one ending 5678.
            Assert.True(clsBankSlip.MaskedMatch("6037-99**-****-1234", "6037991122331234"));
            Assert.False(clsBankSlip.MaskedMatch("6037-99**-****-1234", "6037991122335678"));
            // A 24-digit account number matches the 13-digit tail it ends with.
            Assert.True(clsBankSlip.SameNumber("120170000000123456789012", "0123456789012"));
            // The two equal five-digit strings are still not accepted as the same number.
            Assert.False(clsBankSlip.SameNumber("12345", "12345"));

            // Outcomes decided before any reading: the switch is off, or the picture is too small.
            var slip = new IncomingSlip { Channel = 1, MessageKey = "m1", Image = new byte[100] };
            Assert.Equal(SlipOutcome.Disabled, clsBankSlipInbox.Receive(slip, new MessengerSettings { SlipEnabled = false }).Outcome);
            // With default settings the switch is on, and the 100-byte image is rejected as
            // NotSlip before any reading.
            Assert.Equal(SlipOutcome.NotSlip, clsBankSlipInbox.Receive(slip, new MessengerSettings()).Outcome);
        }
    }

    public class UsbGuardRuleTests
    {
        [Fact]
        public void ScanFlagsDisguisedAndAutorunFilesOnly()
        {
            // The trailing separator makes the path a drive-like root, and the random name keeps
            // runs from colliding.
            string root = Path.Combine(Path.GetTempPath(), "usb" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Path.Combine(root, "RECYCLER"));
            try
            {
                File.WriteAllText(Path.Combine(root, "invoice.pdf.exe"), "x");
                File.WriteAllText(Path.Combine(root, "autorun.inf"), "[autorun]\r\nopen=run.exe\r\n");
                File.WriteAllText(Path.Combine(root, "RECYCLER", "S-1-5.dll"), "x");
                File.WriteAllText(Path.Combine(root, "report.pdf"), "x");
                File.WriteAllText(Path.Combine(root, "setup.exe"), "x");

                UsbScanResult r = clsUsbGuard.ScanRoot(root, false, false, null);
                // Three files are flagged: a double extension, an autorun.inf and a DLL under
                // RECYCLER. The plain report.pdf and setup.exe are not. Ordinal sorting makes the
                // comparison independent of scan order.
                Assert.Equal(new[] { "S-1-5.dll", "autorun.inf", "invoice.pdf.exe" },
                    r.Findings.Select(f => Path.GetFileName(f.Path)).OrderBy(n => n, StringComparer.Ordinal));
                Assert.True(File.Exists(Path.Combine(root, "invoice.pdf.exe")));   // no cleaning was asked for
            }
            finally { Directory.Delete(root, true); }
        }
    }
}
