/*
 * Adds three parts of the person form. The first is a social-networks (CRM) tab that carries a
 * messenger auto-send card. The second is an in-memory list of person documents that is written to
 * the archive tables when the person is saved. The third starts form customization. AddCrmTab
 * builds the page and the card, and LoadCrm, ValidateCrm, SaveCrm and ClearCrm pass each call on
 * to the ucCustomerCrm control and then to the matching messenger method. A null cardMessenger or
 * crmTab turns those methods into no-ops. Documents wait in personDocs and removedDocDetailIds
 * until SavePersonDocs applies additions and deletions inside one Db.Save call.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Core;
using Telerik.WinControls.UI;
using System.Data.Linq.SqlClient;
using BellaVan.Crm;
using BellaVan.Properties;

namespace BellaVan
{
    public partial class frmCustomer : frmJaltelin
    {
        #region CRM (شبکه‌های اجتماعی)

        /// <summary>
        /// Creates the card's controls and wires their events, but does not position them;
        /// PlaceMessengerFields does that once the card body has a usable width. If anything
        /// throws, cardMessenger is set to null, and every later messenger method checks that field
        /// and returns early.
        /// </summary>
        private void AddMessengerCard()
        {
            // Without the CRM tab there is nowhere to host the card, so cardMessenger is not
            // assigned here.
            if (crmTab == null)
                return;
            try
            {
                lblMessengerStatus = new Label();

                cardMessenger = CheckFormKit.Card(
                    "ارسال خودکار در پیام‌رسان", null, clsMessenger.Accent(MessengerChannel.WhatsApp));
                cardMessenger.Dock = DockStyle.Top;
                cardMessenger.Height = MessengerCardHeight;

                chkMessengerAuto = new CheckBox
                {
                    Text = "بعد از ذخیره، سندهای زیر برای این شخص فرستاده شود",
                    RightToLeft = RightToLeft.Yes, BackColor = Color.Transparent,
                    Font = CheckFormKit.Regular(9f), AutoSize = false
                };
                chkMessengerSale = DocumentCheck("فاکتور فروش");
                chkMessengerReceipt = DocumentCheck("رسید دریافت وجه");
                chkMessengerPayment = DocumentCheck("رسید پرداخت وجه");
                // The sales invoice is the default document, and ClearMessenger restores the same
                // default.
                chkMessengerSale.Checked = true;

                cmbMessengerChannel = new ComboBox
                {
                    DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes
                };
                foreach (MessengerChannel channel in clsMessenger.Channels)
                    cmbMessengerChannel.Items.Add(clsMessenger.Title(channel));
                // Items are added in the order of clsMessenger.Channels, so a combo index equals
                // an index into that array; SelectedMessengerChannel and LoadMessenger depend on
                // this one-to-one mapping.
                cmbMessengerChannel.SelectedIndex = 0;

                txtMessengerPhone = new TextBox
                {
                    RightToLeft = RightToLeft.No, MaxLength = 20
                };

                lblMessengerStatus.AutoSize = false;
                lblMessengerStatus.BackColor = Color.Transparent;
                lblMessengerStatus.Font = CheckFormKit.Regular(8.5f);
                lblMessengerStatus.ForeColor = CheckFormKit.Muted;
                lblMessengerStatus.RightToLeft = RightToLeft.Yes;
                lblMessengerStatus.TextAlign = ContentAlignment.TopRight;

                // Every input that changes the status text refreshes it, and that includes txtMob,
                // because an empty messenger number falls back to the person's mobile.
                chkMessengerAuto.CheckedChanged += (s, e) => UpdateMessengerStatus();
                foreach (CheckBox cb in new[] { chkMessengerSale, chkMessengerReceipt, chkMessengerPayment })
                    cb.CheckedChanged += (s, e) => UpdateMessengerStatus();
                cmbMessengerChannel.SelectedIndexChanged += (s, e) => UpdateMessengerStatus();
                txtMessengerPhone.TextChanged += (s, e) => UpdateMessengerStatus();
                txtMob.TextChanged += (s, e) => UpdateMessengerStatus();

                // Placement waits for a Resize of the card body because PlaceMessengerFields needs
                // a real width of at least 400 to lay out its columns.
                CheckFormKit.CardBody(cardMessenger).Resize += (s, e) => PlaceMessengerFields();

                // A thin spacer panel in the tab's own colour separates the card from the content
                // above it.
                crmTab.Controls.Add(new Panel { Dock = DockStyle.Top, Height = 8, BackColor = crmTab.BackColor });
                crmTab.Controls.Add(cardMessenger);
                // The minimum scroll height lets the tab scroll far enough to reach the added
                // card.
                crmTab.AutoScrollMinSize = new Size(0, 940);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "کارت ارسال خودکار پیام‌رسان فرم اشخاص");
                cardMessenger = null;
            }
        }

        /// <summary>
        /// AutoSize with an 18-pixel side margin spaces the document boxes inside the flow panel
        /// that PlaceMessengerFields builds.
        /// </summary>
        private static CheckBox DocumentCheck(string text)
        {
            return new CheckBox
            {
                Text = text, RightToLeft = RightToLeft.Yes, BackColor = Color.Transparent,
                Font = CheckFormKit.Regular(9f), AutoSize = true, Margin = new Padding(0, 4, 18, 0)
            };
        }

        /// <summary>
        /// Combines the three document boxes into flags. For example, Sale and Payment checked
        /// gives SaleInvoice | Payment. No box checked gives None, which the status label and
        /// ValidateMessenger both treat as an error while auto-send is on.
        /// </summary>
        private MessengerAutoDocs SelectedMessengerDocuments
        {
            get
            {
                MessengerAutoDocs docs = MessengerAutoDocs.None;
                if (chkMessengerSale.Checked)
                    docs |= MessengerAutoDocs.SaleInvoice;
                if (chkMessengerReceipt.Checked)
                    docs |= MessengerAutoDocs.Receipt;
                if (chkMessengerPayment.Checked)
                    docs |= MessengerAutoDocs.Payment;
                return docs;
            }
        }

        /// <summary>
        /// Lays out the card body from its right edge towards the left and runs at most once,
        /// guarded by messengerPlaced. After that, anchors handle any resizing.
        /// </summary>
        private void PlaceMessengerFields()
        {
            Panel body = CheckFormKit.CardBody(cardMessenger);

            // A body narrower than 400 is skipped without setting the flag, so a later, wider
            // Resize can still place the fields.
            if (messengerPlaced || body.Width < 400)
                return;
            messengerPlaced = true;

            AnchorStyles right = AnchorStyles.Top | AnchorStyles.Right;
            AnchorStyles across = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // Worked example for a body 800 wide: next is 784, then 634, so the channel combo sits
            // at x 634 with width 150. Next becomes 436 and the phone box sits at 436 with width
            // 190, which leaves an 8-pixel gap. Next becomes 428, so the auto checkbox spans from
            // 16 with width 412.
            int next = body.Width - 16;
            next -= 150;
            CheckFormKit.PlaceField(body, "پیام‌رسان", cmbMessengerChannel, next, 150, 8, right);
            next -= 198;
            CheckFormKit.PlaceField(body, "شماره (خالی: موبایل شخص)",
                txtMessengerPhone, next, 190, 8, right);
            next -= 8;

            chkMessengerAuto.Parent = body;
            // The main checkbox takes the space left of the phone field and is anchored on both
            // sides, so it stretches as the body widens.
            chkMessengerAuto.SetBounds(16, 28, next - 16, 38);
            chkMessengerAuto.Anchor = across;

            // The second row starts at y 74, and the status label goes 36 pixels below it, at y
            // 110.
            int y = 74;
            // With RightToLeft set, a LeftToRight flow lays its items out from the right edge, so
            // the caption comes first on the right.
            FlowLayoutPanel documents = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.Yes,
                WrapContents = false, BackColor = Color.Transparent
            };
            Label documentsCaption = new Label
            {
                Text = "سندها:", AutoSize = true, BackColor = Color.Transparent,
                Font = CheckFormKit.Regular(8.75f), ForeColor = Color.FromArgb(75, 85, 99),
                Margin = new Padding(0, 6, 12, 0)
            };
            documents.Controls.AddRange(new Control[]
            {
                documentsCaption, chkMessengerSale, chkMessengerReceipt, chkMessengerPayment
            });
            documents.Parent = body;
            documents.SetBounds(16, y, body.Width - 32, 30);
            documents.Anchor = across;

            lblMessengerStatus.Parent = body;
            lblMessengerStatus.SetBounds(16, y + 36, body.Width - 32, 38);
            lblMessengerStatus.Anchor = across;

            // ترتیب TabIndex: پیام‌رسان، شماره، گزینه اصلی.
            cmbMessengerChannel.TabIndex = 0;
            txtMessengerPhone.TabIndex = 1;
            chkMessengerAuto.TabIndex = 2;
        }

        private MessengerChannel SelectedMessengerChannel
        {
            get
            {
                // Math.Max maps a SelectedIndex of -1 (no selection) to the first channel.
                // LoadMessenger can produce -1 when a stored channel is not in the list.
                return clsMessenger.Channels[Math.Max(0, cmbMessengerChannel.SelectedIndex)];
            }
        }

        /// <summary>
        /// The checks run in a fixed order: auto-send off, then no document chosen, then no usable
        /// phone, then whether the channel is linked. The first failing check sets the label and
        /// returns. The document boxes are enabled only while auto-send is checked.
        /// </summary>
        private void UpdateMessengerStatus()
        {
            if (cardMessenger == null)
                return;

            // The colour is reset on every call because the branches below leave it as danger,
            // warning or success.
            lblMessengerStatus.ForeColor = CheckFormKit.Muted;
            foreach (CheckBox cb in new[] { chkMessengerSale, chkMessengerReceipt, chkMessengerPayment })
                cb.Enabled = chkMessengerAuto.Checked;

            if (!chkMessengerAuto.Checked)
            {
                lblMessengerStatus.Text = "خاموش؛ فاکتور فقط با دکمه «ارسال در پیام‌رسان (F11)» فرستاده می‌شود.";
                return;
            }
            if (SelectedMessengerDocuments == MessengerAutoDocs.None)
            {
                lblMessengerStatus.ForeColor = CheckFormKit.Danger;
                lblMessengerStatus.Text = "حداقل یک نوع سند را انتخاب کنید.";
                return;
            }

            MessengerChannel channel = SelectedMessengerChannel;
            string title = clsMessenger.Title(channel);
            // The messenger number box wins. When its text gives null (empty or not convertible),
            // the person's mobile is tried instead.
            string phone = clsMessenger.InternationalPhone(txtMessengerPhone.Text)
                           ?? clsMessenger.InternationalPhone(txtMob.Text);
            if (phone == null)
            {
                lblMessengerStatus.ForeColor = CheckFormKit.Danger;
                lblMessengerStatus.Text = "شماره موبایل شخص (یا شماره پیام‌رسان) را وارد کنید.";
                return;
            }

            try
            {
                // Settings are loaded lazily and cached. LoadMessenger and ClearMessenger null the
                // cache, so the next refresh reads them again.
                if (messengerSettings == null)
                    messengerSettings = clsMessenger.Load();
                // وصل بودن ربات تلگرام را همان ثبت chat_id شماره (دفترچه نشانی) نشان می‌دهد.
                bool linked = channel == MessengerChannel.WhatsApp
                    ? messengerSettings.WhatsAppTemplate != null
                    : messengerSettings.HasBot(channel)
                      && clsMessengerOutbox.ChatId(channel, phone) != null;

                // For WhatsApp, being linked depends only on the template setting; for the other
                // channels it needs both a registered bot and a chat id for this phone.
                if (linked)
                {
                    lblMessengerStatus.ForeColor = CheckFormKit.Success;
                    lblMessengerStatus.Text = "✓ بعد از ذخیره، خودکار و بدون باز شدن پنجره در "
                        + title + " برای " + clsMessenger.DisplayPhone(phone) + " فرستاده می‌شود.";
                }
                else
                {
                    lblMessengerStatus.ForeColor = CheckFormKit.WarnInk;
                    // The warning names the first missing piece, checked in order: WhatsApp
                    // template, then bot, then chat id for the number. It always ends by saying
                    // that a send window opens after saving.
                    lblMessengerStatus.Text = (channel == MessengerChannel.WhatsApp
                        ? "سامانه ارسال خودکار واتس‌اپ در تنظیمات انتخاب نشده است"
                        : !messengerSettings.HasBot(channel)
                            ? "ربات " + title + " در «تنظیمات ← پیام‌رسان‌ها» ثبت نشده است"
                            : "شماره " + clsMessenger.DisplayPhone(phone) + " هنوز به ربات " + title
                              + " وصل نشده است (مشتری باید ربات را باز کند و شماره‌اش را بفرستد)")
                        + "؛ تا آن موقع بعد از ذخیره، پنجره ارسال باز می‌شود تا دستی بفرستید.";
                }
            }
            catch (Exception ex)
            {
                // A failure to read settings shows the exception text in the label; the colour
                // stays muted from the reset at the top.
                lblMessengerStatus.Text = "وضعیت پیام‌رسان خوانده نشد: " + ex.Message;
            }
        }

        /// <summary>
        /// Restores the stored per-customer setting. Enabled is set last, and each assignment fires
        /// the change handlers. The explicit refresh at the end sits outside the try, so the label
        /// is updated even when reading fails.
        /// </summary>
        private void LoadMessenger(long customerId)
        {
            if (cardMessenger == null)
                return;
            try
            {
                messengerSettings = null;
                clsMessengerOutbox.CustomerAuto item = clsMessengerOutbox.GetCustomerAuto(customerId);
                cmbMessengerChannel.SelectedIndex =
                    Array.IndexOf(clsMessenger.Channels, item.Channel);
                // The stored number is shown in display form; SaveMessenger converts it back with
                // InternationalPhone.
                txtMessengerPhone.Text = string.IsNullOrEmpty(item.Phone)
                    ? ""
                    : clsMessenger.DisplayPhone(item.Phone);
                chkMessengerSale.Checked = (item.Documents & MessengerAutoDocs.SaleInvoice) != 0;
                chkMessengerReceipt.Checked = (item.Documents & MessengerAutoDocs.Receipt) != 0;
                chkMessengerPayment.Checked = (item.Documents & MessengerAutoDocs.Payment) != 0;
                chkMessengerAuto.Checked = item.Enabled;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن تنظیم پیام‌رسان شخص");
            }
            UpdateMessengerStatus();
        }

        /// <summary>
        /// Rejects a save in two cases: auto-send is on with no document type chosen, or a
        /// non-empty messenger number cannot be converted. In both cases it switches to the CRM
        /// page first, so the message refers to a visible field.
        /// </summary>
        private bool ValidateMessenger()
        {
            if (cardMessenger != null && chkMessengerAuto.Checked
                && SelectedMessengerDocuments == MessengerAutoDocs.None)
            {
                radPageView1.SelectedPage = rpvCrm;
                AppMessageBox.Show("برای ارسال خودکار در پیام‌رسان حداقل یک نوع سند (فاکتور فروش، دریافت یا پرداخت) را انتخاب کنید.",
                    "ارسال خودکار در پیام‌رسان", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // Blank or whitespace-only text passes, because the person's mobile is used instead;
            // non-empty text passes only when InternationalPhone returns a value for it.
            if (cardMessenger == null || txtMessengerPhone.Text.Trim().Length == 0
                || clsMessenger.InternationalPhone(txtMessengerPhone.Text) != null)
            {
                return true;
            }
            radPageView1.SelectedPage = rpvCrm;
            AppMessageBox.Show("شماره پیام‌رسان معتبر نیست (مثل ۰۹۱۲۱۲۳۴۵۶۷). برای استفاده از موبایل خود شخص آن را خالی بگذارید.",
                "ارسال خودکار در پیام‌رسان", MessageBoxButtons.OK, MessageBoxIcon.Information);
            txtMessengerPhone.Focus();
            return false;
        }

        /// <summary>
        /// A customerId of 0 means there is no saved person to attach the setting to. The number is
        /// stored in its converted form. A failure here is logged and reported but does not undo
        /// the person's own save.
        /// </summary>
        private void SaveMessenger(long customerId)
        {
            if (cardMessenger == null || customerId == 0)
                return;
            try
            {
                clsMessengerOutbox.SaveCustomerAuto(new clsMessengerOutbox.CustomerAuto
                {
                    CustomerId = customerId,
                    Enabled = chkMessengerAuto.Checked,
                    Channel = SelectedMessengerChannel,
                    Phone = clsMessenger.InternationalPhone(txtMessengerPhone.Text),
                    Documents = SelectedMessengerDocuments
                });
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره تنظیم پیام‌رسان شخص");
                AppMessageBox.Show("شخص ذخیره شد ولی تنظیم ارسال خودکار در پیام‌رسان ذخیره نشد:\n\n" + ex.Message,
                    "ارسال خودکار در پیام‌رسان", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Resets the card to the same defaults AddMessengerCard sets: auto-send off, only the
        /// sales invoice checked, first channel, empty number.
        /// </summary>
        private void ClearMessenger()
        {
            if (cardMessenger == null)
                return;
            messengerSettings = null;
            chkMessengerAuto.Checked = false;
            chkMessengerSale.Checked = true;
            chkMessengerReceipt.Checked = chkMessengerPayment.Checked = false;
            cmbMessengerChannel.SelectedIndex = 0;
            txtMessengerPhone.Text = "";
            UpdateMessengerStatus();
        }

        /// <summary>
        /// Builds the page, hosts ucCustomerCrm in it, then adds the messenger card. On failure the
        /// page is removed again and both fields are nulled, so every CRM wrapper below skips the
        /// tab.
        /// </summary>
        private void AddCrmTab()
        {
            // نسخه‌های ۳/۴ این تب را ندارند
            if (Program.int_Program_Type == 3 || Program.int_Program_Type == 4)
                return;
            try
            {
                rpvCrm = new RadPageViewPage();
                rpvCrm.Name = "rpvCrm";
                rpvCrm.Text = "شبکه‌های اجتماعی";
                rpvCrm.BackColor = radPageViewPage1.BackColor;
                rpvCrm.Font = radPageViewPage1.Font;
                rpvCrm.ItemSize = new SizeF(136, 38);
                crmTab = new ucCustomerCrm();
                rpvCrm.Controls.Add(crmTab);
                radPageView1.Pages.Add(rpvCrm);
                AddMessengerCard();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ساخت تب CRM فرم اشخاص");
                if (rpvCrm != null && radPageView1.Pages.Contains(rpvCrm))
                    radPageView1.Pages.Remove(rpvCrm);
                rpvCrm = null;
                crmTab = null;
            }
        }

        /// <summary>
        /// The messenger checks run before the social-network checks. crmTab.Validate returns an
        /// error text, or null when the data is valid.
        /// </summary>
        private bool ValidateCrm()
        {
            if (crmTab == null)
                return true;
            if (!ValidateMessenger())
                return false;
            string error = crmTab.Validate();
            if (error == null)
                return true;
            radPageView1.SelectedPage = rpvCrm;
            AppMessageBox.Show(error, "شبکه‌های اجتماعی", MessageBoxButtons.OK, MessageBoxIcon.Information);
            crmTab.FocusSocial();
            return false;
        }

        /// <summary>
        /// Saves the CRM tab with the current name text, then the messenger setting; each part is
        /// guarded separately.
        /// </summary>
        private void SaveCrm(long customerId)
        {
            if (crmTab != null)
                crmTab.Save(customerId, txtCustomerName.Text);
            SaveMessenger(customerId);
        }

        /// <summary>
        /// Loads the CRM tab and the messenger setting for the same customer id.
        /// </summary>
        private void LoadCrm(long customerId, string customerName)
        {
            if (crmTab != null)
                crmTab.LoadCustomer(customerId, customerName);
            LoadMessenger(customerId);
        }

        /// <summary>
        /// Clears both the CRM tab and the messenger card, in that order.
        /// </summary>
        private void ClearCrm()
        {
            if (crmTab != null)
                crmTab.Clear();
            ClearMessenger();
        }

        #endregion

        #region مدارک شخص

        /// <summary>
        /// افزودن یک مدرک به تب مدارک: نوع مدرک از تنظیمات انتخاب می‌شود و فایل از کامپیوتر.
        /// فایل فقط در حافظه نگهداری می‌شود و هنگام ذخیره شخص در بانک ثبت می‌شود.
        /// </summary>
        private void AddPersonDocument()
        {
            // A missing value, a non-numeric value or 0 all count as "no document type chosen".
            long titleId;
            if (cmbDocumentType.SelectedValue == null
                || !long.TryParse(cmbDocumentType.SelectedValue.ToString(), out titleId)
                || titleId == 0)
            {
                AppMessageBox.Show("نوع مدرک انتخاب نشده است در ابتدا نوع مدرک را انتخاب نمایید.",
                    "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                cmbDocumentType.Focus();
                return;
            }

            string fileName;
            byte[] data;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "انتخاب فایل مدرک: " + cmbDocumentType.Text;
                dialog.Filter = ArchiveKit.OpenFilter();
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    // The size is checked before reading, so files over 104857600 bytes (100 ×
                    // 1024 × 1024) are never loaded into memory. SizeText formats the same limit
                    // for the message.
                    if (new FileInfo(dialog.FileName).Length > 104857600L)
                    {
                        AppMessageBox.Show("حجم این فایل بیشتر از " + ArchiveKit.SizeText(104857600L)
                            + " است.", "مدارک", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    data = File.ReadAllBytes(dialog.FileName);
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "خواندن فایل مدرک شخص");
                    AppMessageBox.Show("فایل خوانده نشد.\n\n" + ex.Message, "مدارک", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    return;
                }
                // Only the file name is kept, without its folder; the file's content is already
                // held in data.
                fileName = Path.GetFileName(dialog.FileName);
            }

            // DetailId stays 0, which marks the document as new for SavePersonDocs; TitleName
            // comes from the visible combo text.
            PersonDoc doc = new PersonDoc
            {
                TitleId = titleId,
                TitleName = cmbDocumentType.Text,
                FileName = fileName,
                Data = data
            };
            personDocs.Add(doc);
            flAddDocument.Controls.Add(new PersonDocCard(doc, RemovePersonDocument));
        }

        /// <summary>
        /// A document already stored in the database (DetailId not 0) is queued for deletion on the
        /// next save; a new, unsaved document is simply dropped.
        /// </summary>
        private void RemovePersonDocument(PersonDocCard card)
        {
            if (card.Doc.DetailId != 0)
                removedDocDetailIds.Add(card.Doc.DetailId);
            personDocs.Remove(card.Doc);
            flAddDocument.Controls.Remove(card);
            card.Dispose();
        }

        private void ClearPersonDocs()
        {
            // ToList takes a snapshot first, because removing cards while enumerating Controls
            // would change the collection being read.
            foreach (PersonDocCard card in flAddDocument.Controls.OfType<PersonDocCard>().ToList())
            {
                flAddDocument.Controls.Remove(card);
                card.Dispose();
            }
            personDocs.Clear();
            removedDocDetailIds.Clear();
        }

        /// <summary>
        /// مدارکی که قبلاً برای این شخص در پایگاه داده ثبت شده‌اند.
        /// </summary>
        private void LoadPersonDocs(long customerId)
        {
            // Clearing first also empties removedDocDetailIds, so deletions queued for a
            // previously shown person are not carried over.
            ClearPersonDocs();
            try
            {
                // Loads each stored file with its full bytes, ordered by detail id. TitleName is
                // not filled here; SavePersonDocs reads it only for new documents, which always
                // have it.
                List<PersonDoc> docs = Db.Read(dc => dc.TblArchiveDetails
                                                      .Where(d => d.TblArchiveMain.CustomerID == customerId)
                                                      .OrderBy(d => d.ArchiveDetailsID)
                                                      .Select(d => new PersonDoc
                                                      {
                                                          TitleId = d.TblArchiveMain.ArchiveTitleID,
                                                          FileName = d.FileName,
                                                          Data = d.ArchiveFile.ToArray(),
                                                          DetailId = d.ArchiveDetailsID
                                                      }).ToList());
                foreach (PersonDoc doc in docs)
                {
                    personDocs.Add(doc);
                    flAddDocument.Controls.Add(new PersonDocCard(doc, RemovePersonDocument));
                }
            }
            catch (Exception ex)
            {
                // The failure is logged, and the document list is left as it was after clearing.
                clsErrorLog.Write(ex, "خواندن مدارک شخص");
            }
        }

        /// <summary>
        /// هر مدرک که رکورد دیتابیس (ArchiveDetailsID) ندارد جدید است: سند بایگانی (TblArchiveMain)
        /// از نوع مدرک و نام شخص می‌سازد و فایل را به عنوان جزء (TblArchiveDetail) ضمیمه می‌کند.
        /// مدارکی که در این باز نشست پاک شده‌اند از دیتابیس هم حذف می‌شوند.
        /// </summary>
        private void SavePersonDocs(long customerId)
        {
            // New documents are the ones without a detail id. When nothing was added or removed,
            // the database is not touched.
            List<PersonDoc> added = personDocs.Where(d => d.DetailId == 0).ToList();
            if (added.Count == 0 && removedDocDetailIds.Count == 0)
                return;

            string personName = (txtCustomerName.Text ?? "").Trim();
            // The queued ids are copied into a local list so the query below can use Contains on
            // it.
            List<long> removed = removedDocDetailIds.ToList();

            if (Db.Save(() =>
            {
                BellaVanRepositorydbmlDataContext dc = clsPublic.BellaVanRepositorydbmlDataContextInstance;
                if (removed.Count > 0)
                {
                    // An archive record is deleted only when it ends up with no details and
                    // belongs to this customer. Example: removing one of two files under a record
                    // keeps the record; removing both deletes it.
                    List<TblArchiveDetail> removedDetails = dc.TblArchiveDetails
                        .Where(d => removed.Contains(d.ArchiveDetailsID)).ToList();
                    // سند بایگانی فقط وقتی حذف می‌شود که خالی بماند؛ مدارک قبلی آن دست نمی‌خورند.
                    List<long> mainIds = removedDetails.Select(d => d.ArchiveMainID).Distinct().ToList();
                    dc.TblArchiveDetails.DeleteAllOnSubmit(removedDetails);
                    // Submitting here makes the deletions visible to the Any check below.
                    dc.SubmitChanges();
                    foreach (long mainId in mainIds)
                    {
                        if (!dc.TblArchiveDetails.Any(d => d.ArchiveMainID == mainId))
                        {
                            TblArchiveMain main = dc.TblArchiveMains.FirstOrDefault(
                                m => m.ArchiveMainID == mainId && m.CustomerID == customerId);
                            if (main != null)
                                dc.TblArchiveMains.DeleteOnSubmit(main);
                        }
                    }
                    dc.SubmitChanges();
                }

                foreach (PersonDoc doc in added)
                {
                    // If the proposed document number is already taken, the highest existing
                    // number plus one is used instead. Example: proposed 12 is taken and the
                    // maximum is 40, so 41 is used.
                    long number = clsArchive.NextDocumentNumber();
                    if (dc.TblArchiveMains.Any(m => m.DocumentNumber == number))
                        number = (dc.TblArchiveMains.Max(m => (long?)m.DocumentNumber) ?? 0) + 1;
                    // The name is the document type, followed by " - " and the person's name when
                    // a name exists; it is cut to CustomFieldWidth characters.
                    string archiveName = doc.TitleName + (personName.Length == 0 ? "" : " - " + personName);
                    TblArchiveMain main = new TblArchiveMain
                    {
                        DocumentNumber = number,
                        CustomerID = customerId,
                        CountOfChange = 0,
                        ArchiveTitleID = doc.TitleId,
                        ArchiveName = archiveName.Length > CustomFieldWidth
                            ? archiveName.Substring(0, CustomFieldWidth) : archiveName,
                        ArchiveDescription = "",
                        ArchiveDate = DateTime.Now
                    };
                    dc.TblArchiveMains.InsertOnSubmit(main);
                    // Submitting the main record on its own means main.ArchiveMainID is filled in
                    // by the insert before the detail row refers to it.
                    dc.SubmitChanges();

                    // The file name is cut to 150 characters, and the extension is lower-cased and
                    // cut to 10 characters; for example, ".PDF" is stored as ".pdf".
                    string detailName = doc.FileName.Length > 150
                        ? doc.FileName.Substring(0, 150) : doc.FileName;
                    string extension = Path.GetExtension(doc.FileName);
                    dc.TblArchiveDetails.InsertOnSubmit(new TblArchiveDetail
                    {
                        ArchiveMainID = main.ArchiveMainID,
                        FileName = detailName,
                        Path = "",
                        FileTypeID = ArchiveKit.KindOfFile(doc.FileName).Code,
                        ArchiveFileExtension = extension == null ? "" : extension.ToLowerInvariant().Length > 10
                            ? extension.ToLowerInvariant().Substring(0, 10) : extension.ToLowerInvariant(),
                        ArchiveFile = new Binary(doc.Data),
                        ArchiveDetialsDescription = ""
                    });
                    dc.SubmitChanges();
                }
            }))
            {
                // Db.ResetShared runs only when the whole save succeeds.
                Db.ResetShared();
            }
            else
            {
                // On failure the user is warned; personDocs and removedDocDetailIds are not
                // cleared here.
                AppMessageBox.Show("مشخصات شخص ذخیره شد ولی مدارک او ذخیره نشد. دوباره شخص را باز کنید و مدارک را اضافه کنید.",
                    "مدارک", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion
        #region سفارشی‌سازی فرم

        /// <summary>
        /// RectOf and SetRect are a pair: layout code reads and writes the same kind of rectangle
        /// (the frame for a decorated field, the bounds otherwise).
        /// </summary>
        internal static Rectangle RectOf(Control c)
        {
            // قاب طراحی گسترده = فیلد + زیرنویس. کد فرم با Left/Width/Top کار می‌کند.
            return FieldStyler.IsDecorated(c) ? FieldStyler.FrameOf(c) : c.Bounds;
        }
        private static void SetRect(Control c, Rectangle r)
        {
            // وقتی فیلد در قاب رنگ طراحی گسترده است جابه‌جایی فیلد دیگر کارساز نیست
            // (قاب روی آن می‌نشیند)؛ قاب و زیرنویس جابه‌جا می‌شوند.
            if (FieldStyler.IsDecorated(c)) FieldStyler.SetFrame(c, r);
            else c.SetBounds(r.X, r.Y, r.Width, r.Height);
        }

        /// <summary>
        /// Defaults are captured after the items are registered and built but before the saved
        /// layout is applied, so they reflect the designer positions. _customizationLoaded is set
        /// even when setup fails. The customize button and the close handler are created in both
        /// cases.
        /// </summary>
        private void InitCustomization()
        {
            try
            {
                RegisterBuiltInItems();
                BuildCustomControls();
                foreach (LayoutItem li in _layoutItems) CaptureDefaults(li);

                _customizationLoaded = true;
                _savedLayout = clsCustomerCustomization.Layout(clsCustomerCustomization.Profile);
                ApplySavedLayout();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "سفارشی‌سازی فرم اشخاص");
                _customizationLoaded = true;
            }

            CreateCustomizeButton();
            // Removes the design-mode filter when the form closes.
            this.FormClosed += delegate { RemoveDesignFilter(); };
        }

        /// <summary>
        /// The documents page and, when it exists, the CRM page are excluded from customization.
        /// </summary>
        private bool IsLockedPage(RadPageViewPage page) =>
            page == rpvDocument || (rpvCrm != null && page == rpvCrm);

        /// <summary>
        /// Returns a snapshot list, so callers can change pages while they iterate.
        /// </summary>
        private IEnumerable<RadPageViewPage> FormPages =>
            radPageView1.Pages.Cast<RadPageViewPage>().ToList();

        #endregion

        #region ثبت فیلدهای موجود

        /// <summary>
        /// Registers only SettingsCard children that are not docked and have a name; locked pages
        /// are skipped, and each remaining page gets a scroller.
        /// </summary>
        private void RegisterBuiltInItems()
        {
            foreach (RadPageViewPage page in FormPages)
            {
                if (IsLockedPage(page)) continue;
                AttachScroller(page);

                foreach (Control child in page.Controls.Cast<Control>().ToList())
                {
                    if (child is SettingsCard card && card.Dock == DockStyle.None && !string.IsNullOrEmpty(card.Name))
                        RegisterCard(card);
                }
            }
        }

        /// <summary>
        /// Counts as decoration any control that has no name or is docked, any label with blank
        /// text and no image, and any childless panel 4 pixels or thinner in either direction; for
        /// example, a 300×2 empty panel.
        /// </summary>
        private static bool IsDecoration(Control c)
        {
            if (string.IsNullOrEmpty(c.Name) || c.Dock != DockStyle.None) return true;
            if (c is Label lb) return lb.Text.Trim().Length == 0 && lb.Image == null;
            return c is Panel && !c.HasChildren && (c.Height <= 4 || c.Width <= 4);
        }

        #endregion
    }
}
