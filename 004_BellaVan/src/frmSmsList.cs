/*
 * Shows SMS messages whose record time falls in a chosen date range and lets the user resend one
 * message without blocking the form. The show button checks both date boxes, loads management rows
 * and their detail rows for that range, joins them with message types and binds the result to the
 * grid. A click in the resend column asks for confirmation and hands the row index to the
 * background worker. The worker reads that row through the UI thread, checks the settings and the
 * number, calls the outbox resend and writes a status line back into the same row.
 */
using System;
using System.Linq;
using ObvaVo.Windows.Forms;

namespace BellaVan
{
    public partial class frmSmsList : frmJaltelin
    {
        public frmSmsList()
        {
            InitializeComponent();
        }

        private void btnshow_Click(object sender, EventArgs e)
        {
            // A date text shorter than 10 characters counts as not entered, and the handler
            // returns before any query runs.
            if (mskDateFrom.Text.Length < 10)
            {
                AppMessageBox.Show("تاریخ شروع گزارش را وارد کنید.", "اخطار...",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                mskDateFrom.Focus();
                return;
            }
            if (mskDateTo.Text.Length < 10)
            {
                AppMessageBox.Show("تاریخ پایان گزارش را وارد کنید.", "اخطار...",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                mskDateTo.Focus();
                return;
            }


            var term = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            var dtFrom = mskDateFrom.English_Date;
            var dtTo = mskDateTo.English_Date;


            // Both bounds are inclusive. Management rows and detail rows are loaded separately and
            // joined in memory below. The detail query joins back to the management table, so it
            // returns only details whose parent falls in the same range.
            var smsMainList = term.TblMessageManagments.Where(m => m.MessageDateTime >= dtFrom && m.MessageDateTime <= dtTo).OrderBy(m => m.MessageID).ToList();

            TblMessageDetailInstance = (from d in term.TblMessageDetails
                                        join m in term.TblMessageManagments on d.MessageID equals m.MessageID
                                        where m.MessageDateTime >= dtFrom && m.MessageDateTime <= dtTo
                                        orderby d.MessageDetailsID
                                        select d).ToList();

            // These are inner joins, so some rows drop out of the grid. A detail whose MessageID
            // has no management row is left out. So is a management row whose MessageType matches
            // no TblMessages.MessageID. TblMessages is loaded whole, so this join runs in memory.
            smsList = (from a in smsMainList.Join(TblMessageDetailInstance, smsMain => smsMain.MessageID, smsDetails => smsDetails.MessageID, (smsMain, smsDetails) => new { smsMain, smsDetails })
                                .Join(term.TblMessages.ToList(), a => a.smsMain.MessageType, MessageType => MessageType.MessageID, (a, MessageType) => new { a, MessageType })
                            where a.a.smsMain.MessageDateTime >= mskDateFrom.English_Date
                            && a.a.smsMain.MessageDateTime <= mskDateTo.English_Date
                            select new
                            {
                                // A reference of more than two characters marks the row as sent.
                                // Null, empty or "ab" gives the not-sent text, while "12345" gives
                                // the sent text. CommandIsSend applies the same test as 0 or 1.
                                MessageDateTime = a.a.smsMain.MessageDateTime,
                                MessageName = a.MessageType.MessageName,
                                Number = a.a.smsDetails.Number,
                                Message = a.a.smsDetails.Message,
                                MessageSendFromDateTime = a.a.smsMain.MessageSendFromDateTime,
                                MessageRefrenceID = a.a.smsDetails.MessageRefrenceID,
                                IsSend = !string.IsNullOrEmpty(a.a.smsDetails.MessageRefrenceID) && a.a.smsDetails.MessageRefrenceID.Length > 2 ? "ارسال شده" : "ارسال نشده",
                                CommandIsSend = string.IsNullOrEmpty(a.a.smsDetails.MessageRefrenceID) || a.a.smsDetails.MessageRefrenceID.Length <= 2 ? 0 : 1,
                                MessageDetailsID = a.a.smsDetails.MessageDetailsID,
                                MessageID = a.a.smsDetails.MessageID,
                                DeliveryDateTime = a.a.smsDetails.DeliveryDateTime,
                                CountOfSent = a.a.smsDetails.CountOfSent

                            }).OrderBy(od => od.MessageDateTime).ToList();

            // The anonymous type's property names match the columns' FieldName values, and that
            // match is what fills the cells. Renaming a property leaves its column empty.
            radGridView1.DataSource = smsList;
        }

        private void radGridView1_DoubleClick(object sender, EventArgs e)
        {
            // Flips the status cell on each double-click. The return keeps the second test from
            // undoing the change just made.
            if (Convert.ToBoolean(radGridView1.CurrentRow.Cells["clmSendStatusChekBox"].Value))
            {
                radGridView1.CurrentRow.Cells["clmSendStatusChekBox"].Value = false;

                return;
            }

            if (!Convert.ToBoolean(radGridView1.CurrentRow.Cells["clmSendStatusChekBox"].Value))
            {
                radGridView1.CurrentRow.Cells["clmSendStatusChekBox"].Value = true;
            }
        }

        private void radGridView1_CellFormatting(object sender, Telerik.WinControls.UI.CellFormattingEventArgs e)
        {
        }

        private void radGridView1_CellClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            // Only the resend command column reacts. Clicks on other cells do nothing.
            if (e.Column.Name != "clmSendAgain") return;

            // One resend runs at a time. While the worker is busy, a click only writes a busy
            // notice into that row's status cell.
            if (!bakSendSms.IsBusy)
            {
                var res = AppMessageBox.Show(
                    $"آیا پیام به شماره {radGridView1.CurrentRow.Cells["clmnumber"].Value} ارسال شود ؟",
                    "ارسال مجدد پیام", System.Windows.Forms.MessageBoxButtons.YesNo,
                    System.Windows.Forms.MessageBoxIcon.Asterisk,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);

                if (res == System.Windows.Forms.DialogResult.No) return;

                // Only the row index is passed, and the worker reads the cell values itself.
                bakSendSms.RunWorkerAsync(radGridView1.CurrentRow.Index);
            }
            else
            {
                radGridView1.CurrentRow.Cells["clmErrorMessage"].Value = "خط اس ام اس مشغول است.";
            }
        }

        private void bakSendSms_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            int rowIndex = Convert.ToInt32(e.Argument);

            string strMob = null;
            long detailId = 0;
            // The worker runs off the UI thread, so grid cells are read and written only through
            // Invoke. The number and detail id are copied out before any sending starts.
            this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                var c = radGridView1.Rows[rowIndex].Cells;
                strMob = c["clmnumber"].Value?.ToString() ?? "";
                detailId = Convert.ToInt64(c["clmMessageDetailsID"].Value);
            }));

            // Writes a status text into the status column of the clicked row.
            Action<string> tell = text =>
            {
                this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                    radGridView1.Rows[rowIndex].Cells["clmErrorMessage"].Value = text));
            };

            try
            {
                // Settings are read again on each resend and kept in tsms. When MissingSettings
                // returns text, that text is shown and nothing is sent.
                tsms = Core.Db.Read(db => db.TblSmsSettings.FirstOrDefault());
                string missing = Classes.clsSms.MissingSettings(tsms);
                if (missing != null) { tell(missing); return; }

                if (string.IsNullOrEmpty(strMob)) { tell("شماره گیرنده پیام وارد نشده است."); return; }

                tell("در حال ارسال پیام.");
                var res = Classes.clsSmsOutbox.ResendNow(detailId);
                // An offline failure gets its own message. Any other failure shows the result's
                // message.
                if (res.Ok)
                    tell("پیام ارسال شد.");
                else if (res.Failure == Classes.ApiFailure.Offline)
                    tell("اینترنت در دسترس نیست؛ پیام در صف ماند و خودکار ارسال می\u200Cشود.");
                else
                    tell(res.Message);
            }
            catch (Exception exc)
            {
                // Any exception ends up as text in the row's status cell instead of leaving the
                // worker.
                tell(exc.Message);
            }
        }

        private void frmSmsList_Shown(object sender, EventArgs e)
        {
            clsDateInput.SetReportRange(mskDateFrom, mskDateTo);
            mskDateFrom.Focus();
        }
    }
}
