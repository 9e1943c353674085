/*
 * Chooses a product group by code. The user types a code into txtProductSerial or picks one from
 * frmSearchProductGroup. Select stores the chosen group in TblProductInstance and shows its name
 * in the read-only box. Tab, Enter or F3 on an empty or shortcut box opens the list. Enter on a
 * typed code resolves it, and leaving the box resolves a code that differs from the current group.
 * After a successful pick, MoveNext sets bolNoValidateLeave so the Leave it triggers does not
 * resolve again.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// انتخاب گروه کالا: مانند ucProductSelect، با کد (مدل) گروه و نام آن. F3، Tab یا Enter روی کادر
    /// خالی، یا «۰»، فهرست گروه‌ها (frmSearchProductGroup) را باز می‌کند؛ کد تایپ‌شده + Enter یا
    /// ترک کادر، گروه همان کد را برمی‌گزیند.
    /// </summary>
    public class ucProductGroupSelect : UserControl
    {
        /// <summary>
        /// The chosen group, or null when none is chosen.
        /// </summary>
        public TblProduct TblProductInstance;
        public ObvaVo.Windows.Forms.TextBox txtProductSerial;
        public ObvaVo.Windows.Forms.TextBox txtProductName;
        private readonly TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Set just before the control sends its own Tab; the next Leave clears it and skips
        /// validation.
        /// </summary>
        private bool bolNoValidateLeave;

        public ucProductGroupSelect()
        {
            tableLayoutPanel1 = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2 };
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 65F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            txtProductSerial = new ObvaVo.Windows.Forms.TextBox { Dock = DockStyle.Fill, Name = "txtProductSerial" };
            txtProductName = new ObvaVo.Windows.Forms.TextBox { Dock = DockStyle.Fill, Name = "txtProductName", ReadOnly = true, TabStop = false };
            tableLayoutPanel1.Controls.Add(new System.Windows.Forms.Label { Text = "کد گروه", AutoSize = true, Dock = DockStyle.Fill }, 0, 0);
            tableLayoutPanel1.Controls.Add(new System.Windows.Forms.Label { Text = "نام گروه کالا", AutoSize = true, Dock = DockStyle.Fill }, 1, 0);
            tableLayoutPanel1.Controls.Add(txtProductSerial, 0, 1);
            tableLayoutPanel1.Controls.Add(txtProductName, 1, 1);
            Controls.Add(tableLayoutPanel1);
            RightToLeft = RightToLeft.Yes;
            Size = new System.Drawing.Size(291, 53);
            txtProductSerial.PreviewKeyDown += (s, e) =>
            {
                // Tab normally moves focus before KeyDown sees it. Marking it as an input key on
                // an empty or shortcut box lets KeyDown open the list instead, while Shift+Tab
                // still moves back.
                if (e.KeyCode == Keys.Tab && !e.Shift
                    && (string.IsNullOrWhiteSpace(txtProductSerial.Text) || ucProductSelect.IsListShortcut(txtProductSerial.Text)))
                    e.IsInputKey = true;
            };
            txtProductSerial.KeyDown += txtProductSerial_KeyDown;
            txtProductSerial.Leave += txtProductSerial_Leave;
        }

        /// <summary>
        /// Null clears the name but leaves the typed code in place, so a code that was not found
        /// stays visible for correction.
        /// </summary>
        private void Select(TblProduct group)
        {
            TblProductInstance = group;
            txtProductName.Text = group == null ? "" : group.ProductName;
            if (group != null) txtProductSerial.Text = group.ProductSerial;
        }

        /// <summary>فهرست گروه‌ها را باز می‌کند؛ اگر گروهی برگزیده شد true.</summary>
        public bool ShowSearchList()
        {
            using (frmSearchProductGroup search = new frmSearchProductGroup())
            {
                // A cancelled list, or one closed without a group, leaves the previous selection
                // untouched.
                if (search.ShowDialog(this) == DialogResult.OK && search.TblProductInstance != null)
                {
                    Select(search.TblProductInstance);
                    return true;
                }
            }
            return false;
        }

        /// <summary>گروه کد تایپ‌شده؛ یکی → انتخاب، هیچ → پیام، چند → فهرست.</summary>
        public bool ResolveGroup()
        {
            string txt = txtProductSerial.Text.Trim();
            // Groups are products with FactoryID 0, showInList true and a positive ProductID whose
            // code equals the trimmed text exactly.
            var groups = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                .Where(p => p.FactoryID == 0 && p.showInList == true && p.ProductID > 0 && p.ProductSerial == txt)
                .ToList();
            if (groups.Count == 1)
            {
                Select(groups[0]);
                return true;
            }
            if (groups.Count == 0)
            {
                Select(null);
                AppMessageBox.Show("گروه کالایی با این کد پیدا نشد.", "گروه کالا", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // When several groups share the code, the list opens limited to just those groups.
            using (frmSearchProductGroup search = new frmSearchProductGroup(groups))
            {
                if (search.ShowDialog(this) == DialogResult.OK && search.TblProductInstance != null)
                {
                    Select(search.TblProductInstance);
                    return true;
                }
            }
            return false;
        }

        private void MoveNext()
        {
            bolNoValidateLeave = true;
            // SendKeys queues a Tab, so focus moves on after the current handler returns.
            SendKeys.Send("{Tab}");
        }

        private void txtProductSerial_KeyDown(object sender, KeyEventArgs e)
        {
            bool empty = string.IsNullOrWhiteSpace(txtProductSerial.Text) || ucProductSelect.IsListShortcut(txtProductSerial.Text);
            // F3 always opens the list; Tab without Shift, and Enter, open it only when the box is
            // blank or holds the list shortcut.
            if (e.KeyCode == Keys.F3 || ((e.KeyCode == Keys.Tab && !e.Shift || e.KeyCode == Keys.Enter) && empty))
            {
                e.Handled = e.SuppressKeyPress = true;
                // Blank or shortcut text is cleared so it is not left behind as a code.
                txtProductSerial.Text = empty ? string.Empty : txtProductSerial.Text;
                // After a pick, focus moves on; otherwise it returns to the code box.
                if (ShowSearchList()) MoveNext();
                else txtProductSerial.Focus();
                return;
            }
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = e.SuppressKeyPress = true;
                // Enter on a typed code moves on only when a group was actually chosen.
                if (ResolveGroup()) MoveNext();
            }
        }

        private void txtProductSerial_Leave(object sender, EventArgs e)
        {
            // Skips the single Leave caused by MoveNext.
            if (bolNoValidateLeave)
            {
                bolNoValidateLeave = false;
                return;
            }
            // A blank box or the shortcut clears both the text and the selection.
            if (string.IsNullOrWhiteSpace(txtProductSerial.Text) || ucProductSelect.IsListShortcut(txtProductSerial.Text))
            {
                txtProductSerial.Text = string.Empty;
                Select(null);
                return;
            }
            // Queries only when the text differs from the chosen group's code, so leaving right
            // after a pick does not search again. A failed lookup shows its message, but focus
            // still leaves.
            if (TblProductInstance == null || TblProductInstance.ProductSerial != txtProductSerial.Text.Trim()) ResolveGroup();
        }
    }
}
