/*
 * Adds an application-wide message filter that turns a plain F6 press in any window into a message
 * box listing cash-box balances. Install registers one filter instance. PreFilterMessage lets
 * other keys pass, leaves F6 to forms whose own catalogue shortcut is F6, checks access, and
 * builds the text with BalanceText. BalanceText totals ledger debits minus credits for each active
 * cash box's account. A static flag keeps a second box from opening while one is shown.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// کلید میانبر کل برنامه برای مشاهده موجودی صندوق: F6
    /// </summary>
    public class clsCashBalanceShortcut : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x100, WM_SYSKEYDOWN = 0x104;
        /// <summary>
        /// Static, so shared by the single installed filter; bolShowing is true only while the
        /// balance box is open.
        /// </summary>
        private static bool bolInstalled, bolShowing;

        public static void Install()
        {
            // Without this guard, a second Install would add another filter and show the box twice
            // per key press.
            if (bolInstalled) return;
            Application.AddMessageFilter(new clsCashBalanceShortcut());
            bolInstalled = true;
        }

        public bool PreFilterMessage(ref Message m)
        {
            // Returning false lets every other message continue to normal handling.
            if ((m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN) ||
                m.WParam.ToInt32() != (int)Keys.F6)
                return false;

            // کلید میانبر فقط روی F6 بدون کلید کمکی کار می‌کند.
            if (Control.ModifierKeys != Keys.None || bolShowing)
                return bolShowing;

            // The control that received the key (or, failing that, the active form) decides which
            // form's shortcuts are checked and which form owns the box.
            Control owner = Control.FromHandle(m.HWnd);
            Form parent = owner != null ? owner.FindForm() : Form.ActiveForm;
            // A form whose own shortcut in the catalogue is F6 (a letter's preview, a test print ...) keeps the key.
            if (parent != null && clsShortcutKeys.ForForm(parent.GetType()).Any(i => clsShortcutKeys.Get(i) == Keys.F6))
                return false;

            // Set before showing, so an F6 pressed while the modal box is open is swallowed by the
            // earlier check instead of opening another box; finally clears it even if Show throws.
            bolShowing = true;
            try
            {
                string text;
                MessageBoxIcon icon = MessageBoxIcon.Information;
                try
                {
                    // Without permission the box still opens, showing a refusal. A failing query
                    // is shown as a warning instead of escaping the message filter.
                    text = clsAccess.CanSeeBankBalance
                        ? BalanceText()
                        : "شما اجازه مشاهده موجودی صندوق را ندارید.\n\nبرای گرفتن دسترسی با مدیر سیستم تماس بگیرید.";
                }
                catch (Exception ex)
                {
                    text = "موجودی صندوق خوانده نشد:\n\n" + ex.Message;
                    icon = MessageBoxIcon.Warning;
                }
                AppMessageBox.Show(parent, text, "موجودی نقدی صندوق",
                    MessageBoxButtons.OK, icon);
            }
            finally
            {
                bolShowing = false;
            }
            // True marks F6 as handled, so the focused control does not also receive it.
            return true;
        }

        /// <summary>
        /// موجودی هر صندوق فعال (بدهکار منهای بستانکار حساب آن)، به ترتیب نام صندوق،
        /// و جمع کل وقتی بیش از یک صندوق هست.
        /// </summary>
        private static string BalanceText()
        {
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            const byte exist = 1;
            // Recycle 1 marks an active row; boxes with CashID 0 or no linked account (CustomerID
            // 0) are left out.
            List<TblCash> cashes = db.TblCashes
                .Where(c => c.Recycle == exist && c.CashID > 0 && c.CustomerID != 0)
                .OrderBy(c => c.CashName)
                .ToList();
            if (cashes.Count == 0) return "صندوقی تعریف نشده است.";

            StringBuilder sb = new StringBuilder();
            decimal total = 0;
            foreach (TblCash cash in cashes)
            {
                long accountId = cash.CustomerID;
                // Sums Debit over detail rows whose DebitID is this box's account, counting only
                // rows whose header account has Recycle 1; the nullable sum turns "no rows" into
                // 0.
                decimal debit = db.TblAccountDetails
                    .Join(db.TblAccounts, d => d.AccountID, a => a.AccountID,
                          (d, a) => new { d, a })
                    .Where(x => x.a.Recycle == exist && x.d.DebitID == accountId)
                    .Sum(x => (decimal?)x.d.Debit) ?? 0;
                decimal credit = db.TblAccountDetails
                    .Join(db.TblAccounts, d => d.AccountID, a => a.AccountID,
                          (d, a) => new { d, a })
                    .Where(x => x.a.Recycle == exist && x.d.CreditorID == accountId)
                    .Sum(x => (decimal?)x.d.Creditor) ?? 0;
                // Debits of 5,000,000 and credits of 1,200,000 give 3,800,000, printed with the
                // current culture's N0 digit grouping.
                decimal balance = debit - credit;
                total += balance;
                sb.AppendLine((cash.CashName ?? "").Trim() + ":  " +
                              balance.ToString("N0"));
            }
            // The grand total appears only when there are two or more boxes.
            if (cashes.Count > 1)
            {
                sb.AppendLine();
                sb.AppendLine("جمع کل:  " + total.ToString("N0"));
            }
            // TrimEnd removes the final line break left by AppendLine.
            return sb.ToString().TrimEnd();
        }
    }
}
