/*
 * Handles deleting rows from the check grid, picking a bank, and, on first load, rebuilding the
 * form's layout in code around the controls the designer already created. OnLoad calls BuildLayout
 * once. BuildLayout reads lblListeAsnad.Visible before hiding the old title panel, then moves the
 * grid, the selected-row strip and the total labels into a new card, tile row, header and footer.
 * It hides the old title and footer panels. The footer's exit action goes through ExitLikeEsc,
 * which uses the form's Tag to choose between the Escape-key handler and the cancel button.
 */
using ObvaVo.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BellaVan.Classes;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Localization;
using Telerik.WinControls.Data;

namespace BellaVan
{
    public partial class frmCheck : frmJaltelin
    {
        /// <summary>
        /// Unsaved rows only need a confirmation. For a saved check, every check whose CheckID or
        /// ParentID equals the current row's ID is loaded, newest first. In Daryaft mode, more than
        /// one match blocks the deletion and lists those records. Note that the ID is read from
        /// grdListeCheck.CurrentRow, not from e.Rows.
        /// </summary>
        private void grdListeCheck_UserDeletingRow(object sender, GridViewRowCancelEventArgs e)
        {
            // A null ID cell means the row has not been stored yet, so the history query is
            // skipped entirely.
            if (grdListeCheck.CurrentRow.Cells["clmCheckID"].Value == null)
            {
                if (AppMessageBox.Show("آیا این ردیف حذف شود؟", "حذف چک",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2)
                    == DialogResult.No)
                    e.Cancel = true;
                return;
            }

            // A CheckID match returns the check itself and ParentID matches return records derived
            // from it, so a count of 1 means the check has no follow-up records. Only accounts
            // with Recycle == 1 are counted.
            List<TblCheck> CheckList = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblChecks
                .Where(cid => cid.TblAccountDetail.TblAccount.Recycle == 1
                && (cid.CheckID == Convert.ToInt64(grdListeCheck.CurrentRow.Cells["clmCheckID"].Value.ToString()) ||
                cid.ParentID == Convert.ToInt64(grdListeCheck.CurrentRow.Cells["clmCheckID"].Value.ToString())))
                .OrderByDescending(cid => cid.CheckID).ToList();
            StringBuilder sb = new StringBuilder();

            // Only received checks are checked for history; every other mode goes straight to the
            // confirmation. Example: check 120 with child record 135 gives [135, 120], count 2, so
            // the deletion is cancelled.
            if (_noeChek == EnumarationAccount.NoeChek.Daryaft && CheckList.Count() > 1)
            {
                foreach (TblCheck chec in CheckList)
                {
                    // Each line shows the customer, account date, operation name from
                    // Check_Type_Name(RefrenceID) and document number; the check's own record is
                    // included in the list.
                    sb.Append(string.Format("نام شخص : {0} تاریخ عملکرد : {1} نوع عملکرد : {2} شماره سند : {3}\n",
                        chec.TblAccountDetail.TblAccount.TblCustomer.CustomerName,
                        chec.TblAccountDetail.TblAccount.AccountDate.ToShortDateString(),
                        clsCheckInstance.Check_Type_Name(chec.RefrenceID),
                        chec.TblAccountDetail.TblAccount.DocumentNumber));
                }
                AppMessageBox.Show("برای این چک عملیات های ذیل ثبت شده و امکان حذف آن وجود ندارد جهت حذف این چک در ابتدا باید دیگر سوابق را حذف نمایید.\n\n"
                    + sb.ToString(), "چک دارای گردش",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
            else if (AppMessageBox.Show("آیا از حذف این چک مطمئن هستید؟", "حذف چک",
                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2)
                == DialogResult.No)
                e.Cancel = true;
        }

        private void frmCheck_Shown(object sender, EventArgs e) { }

        /// <summary>
        /// The bank search dialog is modal, so the bank is read only after it closes; Tag keeps the
        /// bank ID as a string beside the displayed name.
        /// </summary>
        private void btnChangeBankName_Click(object sender, EventArgs e)
        {
            frmSearchBank frm = new frmSearchBank();
            frm.ShowDialog(this);
            txtBankName.Text = frm.TblBankInstance.BankName;
            txtBankName.Tag = frm.TblBankInstance.BankId.ToString();
        }

        /// <summary>
        /// در لود ساختار را می‌سازد (فقط یک بار) تا فرم در زمان طراحی آسیب نبیند.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Skips building in the designer and on a form that is already being torn down.
            if (DesignMode || IsDisposed || Disposing) return;
            // The flag is set before BuildLayout runs, so a build that throws is not retried on a
            // later OnLoad.
            if (layoutBuilt) return;
            layoutBuilt = true;
            try
            {
                BuildLayout();
            }
            catch (Exception)
            {
                // در صورت نبودِ عنصری، فرم را همچنان از کار نمی‌اندازیم.
            }
        }

        private string SubtitleText()
        {
            switch (_noeChek)
            {
                case EnumarationAccount.NoeChek.Daryaft: return "ثبت چک\u200Cهای دریافتی از مشتری";
                case EnumarationAccount.NoeChek.PardakhtAsnadeMoshtari: return "انتخاب چک\u200Cهای مشتری برای پرداخت";
                case EnumarationAccount.NoeChek.PardakhtAsnadeKhodeman: return "ثبت چک\u200Cهای صادرشده خودمان";
                case EnumarationAccount.NoeChek.GozashtaneChekBeHesab: return "چک\u200Cهای دریافتی را به حساب بانک می\u200Cگذارد";
                default: return "";
            }
        }

        private void BuildLayout()
        {
            // Reparenting below can move focus, so the focused control is remembered and restored
            // at the end.
            Control oldActive = ActiveControl;
            // Deposit mode puts document number, deposit date and bank fields into the header and
            // makes the date field the fallback focus.
            bool depositMode = _noeChek == EnumarationAccount.NoeChek.GozashtaneChekBeHesab;
            // Read before pnlTitleJaltelin is hidden below, because Visible reports false once a
            // parent is hidden. This value decides both the PageUp hint and the extra footer
            // button.
            bool shouldShowList = lblListeAsnad.Visible;
            // Paired with ResumeLayout(true) at the end, so all the docking changes are laid out
            // once.
            this.SuspendLayout();
            this.BackColor = CheckFormKit.PageBack;

            // Strips kashida characters and line breaks from the old title label; the delegate is
            // reused so the header follows later title changes.
            Func<string> title = delegate
            {
                return lblTitrJaltelin.Text.Replace("ـ", "").Replace("\r", " ").Replace("\n", " ").Trim();
            };

            var header = new DocHeader(title(), SubtitleText(),
                ((char)0xE825).ToString(), CheckFormKit.Accent);
            lblTitrJaltelin.TextChanged += delegate { header.Title = title(); };

            if (depositMode)
            {
                header.AddDocField("شماره سند", txtDocumentNumber);
                header.AddDocField("تاریخ واگذاری", mskTarikheVagozari);
                header.AddField("بانک مقصد", txtBankName, 0);
                ButtonStyler.StyleOutline(btnChangeBankName);
                header.AddField("", btnChangeBankName, 130);
            }

            // کارت بندی عملکرد
            pnlTitleJaltelin.Visible = false;
            // The PageUp part appears only when the document list was available.
            var hint = new System.Windows.Forms.Label
            {
                Text = "Enter: خانه بعدی  |  Delete: حذف ردیف" + (shouldShowList ? "  |  PageUp: لیست اسناد" : "")
            };
            Panel card = CheckFormKit.Card("چک\u200Cهای این سند", hint, CheckFormKit.Accent);
            Panel body = CheckFormKit.CardBody(card);

            // The designer's grid is moved into the card body and fills it.
            grdListeCheck.Parent = body;
            grdListeCheck.Dock = DockStyle.Fill;
            CheckFormKit.StyleRadGrid(grdListeCheck);

            // نوار خلاصه ردیف انتخاب‌شده
            pnlCheckProperty.Parent = body;
            // The strip docks under the grid at a fixed 34 px height, since AutoSize would
            // override the Height.
            pnlCheckProperty.Dock = DockStyle.Bottom;
            pnlCheckProperty.AutoSize = false;
            pnlCheckProperty.Height = 34;
            pnlCheckProperty.GripStyle = ToolStripGripStyle.Hidden;
            pnlCheckProperty.RenderMode = ToolStripRenderMode.System;
            pnlCheckProperty.RightToLeft = RightToLeft.Yes;
            pnlCheckProperty.BackColor = CheckFormKit.HeaderBack;
            pnlCheckProperty.Padding = new Padding(10, 0, 10, 0);
            // Draws a one-pixel line across the strip's top edge to separate it from the grid.
            pnlCheckProperty.Paint += (s, pe) =>
            {
                using (var p = new Pen(CheckFormKit.Hairline))
                    pe.Graphics.DrawLine(p, 0, 0, pnlCheckProperty.Width, 0);
            };
            // Each label's text is passed through clsDigits.Convert whenever it changes; the
            // comparison avoids reassigning, and so raising TextChanged again, when the text is
            // already converted.
            foreach (var t in new[] { toolStripLabel1, lblRaseCheckDate, toolStripLabel3, lblRozeHafte, lblCheckErrorShow })
            {
                t.Font = CheckFormKit.Regular(9f);
                t.ImageScaling = ToolStripItemImageScaling.None;
                t.AutoSize = true;
                t.Padding = new Padding(2, 0, 2, 0);
                t.TextChanged += delegate
                {
                    string s = clsDigits.Convert(t.Text);
                    if (s != t.Text) t.Text = s;
                };
            }
            toolStripLabel1.ForeColor = toolStripLabel3.ForeColor = CheckFormKit.Muted;
            lblRaseCheckDate.Font = lblRozeHafte.Font = CheckFormKit.Bold(9f);
            // A dash stands in until a selected row supplies a date and weekday.
            lblRaseCheckDate.Text = lblRozeHafte.Text = "—";
            lblCheckErrorShow.Font = CheckFormKit.Bold(9f);
            lblCheckErrorShow.ForeColor = CheckFormKit.Danger;
            lblCheckErrorShow.Alignment = ToolStripItemAlignment.Right;
            toolStripSeparator1.Visible = toolStripSeparator2.Visible = false;
            toolStripLabel3.Margin = new Padding(28, 1, 0, 2);
            lblCheckErrorShow.Margin = new Padding(0, 1, 0, 2);

            pnlCheckProperty.Items.AddRange(new ToolStripItem[] { toolStripLabel1, lblRaseCheckDate, toolStripSeparator1, toolStripLabel3, lblRozeHafte, toolStripSeparator2, lblCheckErrorShow });

            // Three equal columns hold the past-dated total, future-dated total and overall amount
            // labels moved here from the designer.
            var tiles = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                Margin = new Padding(0, 0, 0, 8),
                BackColor = Color.Transparent,
                RightToLeft = RightToLeft.Yes,
                ColumnCount = 3,
                RowCount = 1
            };
            for (int i = 0; i < 3; i++) tiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.333333f));
            tiles.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            tiles.Controls.Add(CheckFormKit.SummaryTile("اسناد تاریخ گذشته", lblJameAsnadeTarikhGozashte, false, true, 0, 3), 0, 0);
            tiles.Controls.Add(CheckFormKit.SummaryTile("اسناد تاریخ آینده", lblJameAsnadeTarikhAyande, false, true, 1, 3), 1, 0);
            tiles.Controls.Add(CheckFormKit.SummaryTile("مبلغ کل", lblJameKoleAsnad, true, true, 2, 3), 2, 0);

            TableLayoutPanel panel = CheckFormKit.Root(new float[] { 0, 80 });
            // The card goes in the root's first row and the tiles in the second.
            panel.Controls.Add(card, 0, 0);
            panel.Controls.Add(tiles, 0, 1);

            // Save and cancel are undocked and given fixed sizes so the new footer can lay them
            // out.
            btnSaveJaltelin.Dock = DockStyle.None;
            btnSaveJaltelin.Size = new Size(140, 48);
            btnCancelJaltelin.Dock = DockStyle.None;
            btnCancelJaltelin.Size = new Size(130, 48);

            Panel footer;
            System.Windows.Forms.Button[] footerButtons;
            if (shouldShowList)
            {
                var listBtn = new System.Windows.Forms.Button
                {
                    Name = "btnListeAsnad",
                    Text = "لیست اسناد (PageUp)",
                    Size = new Size(170, 48)
                };
                // The new button forwards to the existing lblListeAsnad_Click handler, so the
                // button and PageUp share one behaviour.
                listBtn.Click += delegate { lblListeAsnad_Click(listBtn, EventArgs.Empty); };
                footerButtons = new System.Windows.Forms.Button[] { btnSaveJaltelin, btnCancelJaltelin, listBtn };
            }
            else
            {
                footerButtons = new System.Windows.Forms.Button[] { btnSaveJaltelin, btnCancelJaltelin };
            }
            footer = CheckFormKit.Footer(null, footerButtons);
            // The old footer is hidden because its buttons now sit in the new footer.
            pnlFooterJaltelin.Visible = false;

            this.Controls.Add(panel);
            this.Controls.Add(footer);
            this.Controls.Add(header);
            // WinForms docks controls from the last child index down to index 0, so the header is
            // placed first, the footer next, and the panel last takes the remaining space.
            this.Controls.SetChildIndex(panel, 0);
            this.Controls.SetChildIndex(footer, 1);
            this.Controls.SetChildIndex(header, this.Controls.Count - 1);
            header.MakeFirstInTabOrder();

            // ExitAction makes the footer's exit follow the same route as the Escape key.
            clsDocActions docActions = clsDocActions.AttachFooter(this, footer, btnCancelJaltelin, footerButtons);
            docActions.ExitAction = ExitLikeEsc;
            docActions.AddTo(header);
            FormStyler.StyleShell(this);

            // The size is clamped to the screen's working area. Example: on a 1366×728 area,
            // MinimumSize is 760×520 and Size becomes at least 980×660, without shrinking a larger
            // current size.
            Rectangle wa = Screen.FromControl(this).WorkingArea;
            MinimumSize = new Size(Math.Min(760, wa.Width), Math.Min(520, wa.Height));
            Size = new Size(Math.Max(this.Width, Math.Min(980, wa.Width - 20)),
                             Math.Max(this.Height, Math.Min(660, wa.Height - 40)));
            if (Owner != null) CenterToParent();
            this.ResumeLayout(true);
            // The remembered control may now be hidden, for example inside the hidden title panel,
            // so focus falls back to the date field in deposit mode or the grid otherwise.
            if (oldActive == null || !oldActive.Visible)
            {
                oldActive = depositMode ? (Control)mskTarikheVagozari : (Control)grdListeCheck;
            }
            if (oldActive != null && oldActive.CanFocus)
            {
                ActiveControl = oldActive;
                oldActive.Focus();
            }
        }

        /// <summary>
        /// Forms opened for search, marked by a Tag equal to the Search document type name, exit
        /// through the Escape handler; all others exit through the cancel button.
        /// </summary>
        private void ExitLikeEsc()
        {
            if (Tag != null
                && Tag.ToString() == ObvaVo.Windows.Enumaration.Document_Type.Search.ToString())
                frmCheck_KeyDown(this, new KeyEventArgs(Keys.Escape));
            else
                btnCancelJaltelin_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Releases the designer's components container before the base form disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
