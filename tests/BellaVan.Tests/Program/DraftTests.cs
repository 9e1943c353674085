namespace BellaVan.Tests.Program
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Xunit;

    /// <summary>Drafts an earlier run left behind, offered after the login through clsDraftRecovery.</summary>
    public class DraftTests
    {
        [Fact]
        public void CrashDraftIsOfferedAndItsFormReopened()
        {
            string database = NewBookTests.CreateBook("Draft" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Core.Db.Connect(clsNetworkDb.BuildConnectionString(clsPublic.ServerName, database, "sa", "x"));
            clsPublic.shortUserID = 1;
            Assert.Null(clsDraftRecovery.ExitQuestion()); // nothing unsaved: the exit asks its own question alone

            // A booking typed in a run that ended without closing it (its session holds no lock any more).
            string dir = (string)typeof(clsDraftRecovery).GetMethod("Directory", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            var draft = new DraftData
            {
                Id = clsDraftStore.NewId(), Session = "ended", FormType = typeof(frmApptBooking).FullName, Title = "ثبت نوبت",
                CreatedUtc = DateTime.UtcNow, UpdatedUtc = DateTime.UtcNow, UserId = 1,
                Extra = "<appt c=\"0\" n=\"مشتری پیش‌نویس\" p=\"\" s=\"\" o=\"\" pr=\"0\" d=\"\" t=\"-1\" />"
            };
            draft.Path = clsDraftStore.PathOf(dir, draft.Id);
            clsDraftStore.WriteNow(draft);

            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var offer = Application.OpenForms.OfType<frmDraftRecovery>().FirstOrDefault(f => f.Visible);
                if (offer == null) return;
                timer.Stop();
                ((Button)offer.AcceptButton).PerformClick(); // «بازیابی و ادامه کار» with every draft checked
            };
            timer.Start();
            clsDraftRecovery.Offer(null);
            timer.Dispose();

            var booking = Application.OpenForms.OfType<frmApptBooking>().Single();
            try
            {
                var name = (TextBox)typeof(frmApptBooking).GetField("txtName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(booking);
                Assert.Equal("مشتری پیش‌نویس", name.Text);
            }
            finally
            {
                clsDraftRecovery.CloseConfirmed(booking); // its draft file goes too
                booking.Dispose();
            }
        }
    }
}
