/*
 * Runs the main window's other-records and document jobs through their own forms, reaching private
 * members by reflection. NewConnectedBook creates a fresh book, connects Core.Db to it, sets store
 * and user IDs to 1 in clsPublic, and resets the shared context. Every test here that touches data
 * depends on that global state, and MonoJobTests uses it as well. The OCR test needs a tesseract
 * on PATH. The API-key test unhooks the digit sweep it installs, so later tests are not affected.
 */
namespace BellaVan.Tests.Program
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using BellaVan.Classes.UsbGuard;
    using Xunit;

    /// <summary>Jobs of the main window's "other records" and documents menus, through their own forms.</summary>
    public class OtherDocsTests
    {
        /// <summary>
        /// Returns the connection string of the new book for tests that open their own context.
        /// </summary>
        internal static string NewConnectedBook(string prefix)
        {
            string database = NewBookTests.CreateBook(prefix + Guid.NewGuid().ToString("N").Substring(0, 8));
            // Uses the clsPublic.ServerName that CreateBook has just set.
            string cs = clsNetworkDb.BuildConnectionString(clsPublic.ServerName, database, "sa", "x");
            // ResetShared is called after Connect and after the IDs are set, so the shared context
            // is rebuilt on the new book.
            Core.Db.Connect(cs);
            clsPublic.StoreId = 1;
            clsPublic.shortUserID = 1;
            Core.Db.ResetShared();
            return cs;
        }

        [Fact]
        public void AddedDocumentIsArchivedWithItsFile()
        {
            string cs = NewConnectedBook("Arch");
            string path = Path.Combine(Path.GetTempPath(), "contract-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".txt");
            // Four bytes, one of them above 127, are enough to compare the stored file byte for
            // byte.
            byte[] content = { 1, 2, 3, 250 };
            File.WriteAllBytes(path, content);

            using (var form = new frmArchiveDetails())
            {
                form.Show();
                Application.DoEvents();
                const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                ((ComboBox)typeof(frmArchiveDetails).GetField("cmbTitle", flags).GetValue(form)).SelectedIndex = 0;
                // Adds the one file as if it had been chosen, then saves. This only works because
                // a title was selected first.
                typeof(frmArchiveDetails).GetMethod("AddFiles", flags).Invoke(form, new object[] { new[] { path } });
                typeof(frmArchiveDetails).GetMethod("DoSave", flags).Invoke(form, null);
                form.Close();
            }

            using (var db = new BellaVanRepositorydbmlDataContext(cs))
            {
                // There must be exactly one archive record, named after the file without its
                // extension, and its detail must hold the file's exact bytes.
                TblArchiveMain main = db.TblArchiveMains.Single();
                Assert.Equal(Path.GetFileNameWithoutExtension(path), main.ArchiveName);
                Assert.Equal(content, db.TblArchiveDetails.Single(d => d.ArchiveMainID == main.ArchiveMainID).ArchiveFile.ToArray());
            }
        }

        [Fact]
        public void PeriodEndShowsTheWorkDateAsAWholeDate()
        {
            NewConnectedBook("Period");
            using (var form = new frmPeriodEnd())
            {
                var box = (ObvaVo.Windows.Forms.MaskedTextBox)typeof(frmPeriodEnd).GetField("mskVatDate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                // The masked box must parse as a complete date equal to the default input date. A
                // partly filled mask would make ReadDate return false.
                Assert.True(InstallmentUi.ReadDate(box, out DateTime date));
                Assert.Equal(clsPublic.DefaultInputDate.Date, date.Date);
            }
        }

        [Fact]
        public void UsbDriveListWorksWithoutAWindowsFolder()
        {
            // Under Mono the Windows folder is an empty path; the drive list still comes back.
            Assert.NotNull(clsUsbGuard.Drives());
        }

        [Fact]
        public void ArchiveOcrReadsAnImageThroughTheSystemTesseract()
        {
            // The image goes to a uniquely named temporary file, which the finally block deletes.
            string image = Path.Combine(Path.GetTempPath(), "ocr-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".png");
            using (var bmp = new System.Drawing.Bitmap(900, 200))
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            using (var font = new System.Drawing.Font("DejaVu Sans", 40))
            {
                g.Clear(System.Drawing.Color.White);
                // Black 40-point text on a white 900×200 bitmap gives the OCR clear digits to
                // find.
                g.DrawString("Contract 0012345678", font, System.Drawing.Brushes.Black, 30, 60);
                bmp.Save(image, System.Drawing.Imaging.ImageFormat.Png);
            }
            try
            {
                Assert.Null(clsOcr.NotReadyReason()); // Debian's tesseract on PATH, its data under /usr/share/tesseract-ocr
                // Read is passed ArchiveOcr.HasCandidate, and the text it returns must contain the
                // drawn number.
                Assert.Contains("0012345678", clsOcr.Read(image, ArchiveOcr.HasCandidate));
            }
            finally { File.Delete(image); }
        }

        [Fact]
        public void NewApiKeyIsShownAsTheApiTakesIt()
        {
            NewConnectedBook("Api");
            var digits = typeof(clsDigits);
            const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;
            clsDigits.Install(); // the start's sweep: every label shows its digits in Persian
            string shown = null;
            // Every 200 ms the timer handles whichever visible modal dialog was opened last.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                if (dialog == null) return;
                // Gathers the text of the dialog's controls and their direct children. Controls
                // nested deeper are not searched.
                var texts = string.Join(" ", dialog.Controls.Cast<Control>().Concat(dialog.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>())).Select(c => c.Text));
                // The dialog titled for a new key gets a name and is accepted. The next dialog,
                // which contains the key prefix, gives the first run of non-space text starting
                // with ihk_.
                if (dialog.Text == "کلید تازه") { dialog.Controls.OfType<TextBox>().First().Text = "shop"; dialog.AcceptButton.PerformClick(); }
                else if (texts.Contains(Classes.OpenApi.clsOpenApiKeys.Prefix)) { shown = System.Text.RegularExpressions.Regex.Match(texts, "ihk_\\S+").Value; dialog.Close(); }
            };
            using (var form = new frmOpenApi())
                try
                {
                    form.Show();
                    timer.Start();
                    // NewKey blocks while its dialogs are open, and the timer's ticks answer them
                    // in the meantime.
                    typeof(frmOpenApi).GetMethod("NewKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
                }
                finally
                {
                    timer.Dispose();
                    // A delegate to the same static method compares equal, so the handler Install
                    // added to Application.Idle is removed. Clearing installed then lets a later
                    // Install hook it again.
                    Application.Idle -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), digits.GetMethod("Application_Idle", Static));
                    digits.GetField("installed", Static).SetValue(null, false);
                }
            // The key exactly as it was shown must be found by clsOpenApiKeys.Find.
            Assert.NotNull(Classes.OpenApi.clsOpenApiKeys.Find(shown)); // typed in Persian digits it was refused (401)
        }

        [Fact]
        public void DesignedFormIsLinkedToTheSalesInvoiceByItsKey()
        {
            NewConnectedBook("Link");
            using (var designer = new CustomForms.frmCustomFormDesigner(null))
            {
                designer.Show();
                Application.DoEvents();
                const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                typeof(CustomForms.frmCustomFormDesigner).GetMethod("AddLink", flags).Invoke(designer, null); // the sales invoice, inside it
                Application.DoEvents();
                // SaveCore must report success before the link is looked up.
                Assert.True((bool)typeof(CustomForms.frmCustomFormDesigner).GetMethod("SaveCore", flags).Invoke(designer, null));
                // The invoice asks for its forms by key; the shown «فاکتورها ← فاکتور فروش» was saved instead.
                var link = CustomForms.CustomFormDb.LinksFor("inv.sale").Single(l => l.Key.Id == designer.Definition.Id).Value;
                // Single requires exactly one link for this form under the invoice key, and it
                // must be placed inside.
                Assert.Equal(CustomForms.LinkPlacement.Inside, link.Placement);
                designer.Close();
            }
        }

        [Fact]
        public void CustomFormRecordsNameTheUserWhoSavedThem()
        {
            NewConnectedBook("Rec");
            // Builds the first template whose key starts with that word, and saves the form before
            // its record.
            var def = CustomForms.CustomFormTemplates.All.First(t => t.Key.StartsWith("گارانتی")).Value();
            CustomForms.CustomFormDb.SaveForm(def);
            Assert.True(CustomForms.CustomFormDb.SaveRecord(def, new CustomForms.CustomRecord { FormId = def.Id, Date = "1405/09/24" }));
            // The record's user must be the admin name given to CreateBook, since NewConnectedBook
            // set the user ID to 1.
            Assert.Equal("مدیر", CustomForms.CustomFormDb.Records(def.Id, null, null, null).Single().UserName); // the list's «کاربر»
        }

        [Fact]
        public void F6ReachesAFormWithItsOwnF6()
        {
            NewConnectedBook("Fsix");
            using (var list = new CustomForms.frmCustomForms())
            {
                list.Show();
                Application.DoEvents();
                // Closes any message box from the PersianMessageBox namespace that the key might
                // open, so it cannot block the test.
                var closer = new Timer { Interval = 100 };
                closer.Tick += (s, e) => { foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Namespace == "PersianMessageBox").ToList()) box.Close(); };
                closer.Start();
                // F6 is addressed to the list form's handle, as the application message filter
                // would receive it.
                var key = Message.Create(list.Handle, 0x100, (IntPtr)Keys.F6, IntPtr.Zero);
                // PreFilterMessage returns false when it lets the message through to the window.
                bool taken = new clsCashBalanceShortcut().PreFilterMessage(ref key);
                closer.Dispose();
                Assert.False(taken); // its «رکورد جدید» (F6); the cash balance box took the key in every window
                list.Close();
            }
        }
    }
}
