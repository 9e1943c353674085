/*
 * A check lookup window that lists up to 500 checks, newest due date first, matched by the search
 * text and shown with their bank names, formatted amounts and Persian due dates. Enter in the box,
 * the search button and opening the form all run Find, which rebuilds the grid from the database
 * each time. When the form is not opened in view mode, a button opens frmCheckDeposit in bounce
 * mode and then searches again so the list reflects the result.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// مشخصات چک: جستجو با شمارهٔ چک، شماره جاری یا مبلغ و نمایش بانک، مبلغ، سررسید و شرح.
    /// با Tag = "view" فقط نمایش است؛ وگرنه «ثبت برگشت» فرم برگشت چک (frmCheckDeposit) را باز می‌کند.
    /// </summary>
    public class frmSabteCheckeBargashti : frmJaltelin
    {
        private readonly TextBox txtSearch;
        private readonly DataGridView grid;
        private readonly Button btnBounce;

        public frmSabteCheckeBargashti()
        {
            UiKit.Form(this, "مشخصات چک", new Size(760, 480));
            Name = "frmSabteCheckeBargashti";
            var top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 48, Padding = new Padding(10, 10, 10, 0) };
            txtSearch = new TextBox { Width = 240, RightToLeft = RightToLeft.No };
            // The key is suppressed so the Enter press goes no further than starting the search.
            txtSearch.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; Find(); } };
            Button btnFind = UiKit.Button("جستجو", true);
            btnFind.Click += (s, e) => Find();
            btnBounce = UiKit.Button("ثبت برگشت چک");
            btnBounce.Click += (s, e) =>
            {
                using (var f = new frmCheckDeposit(frmCheckDeposit.Mode.Bounce)) f.ShowDialog(this);
                // Searching again after the modal bounce dialog closes makes the list show any
                // changes made there.
                Find();
            };
            top.Controls.AddRange(new Control[] { UiKit.Label("شماره چک / جاری / مبلغ:"), txtSearch, btnFind, btnBounce });
            grid = UiKit.Grid();
            grid.Dock = DockStyle.Fill;
            grid.Columns.Add(UiKit.TextColumn("number", "شماره چک", 14));
            grid.Columns.Add(UiKit.TextColumn("bank", "بانک", 18));
            grid.Columns.Add(UiKit.TextColumn("jari", "شماره جاری", 14));
            grid.Columns.Add(UiKit.TextColumn("amount", "مبلغ", 14));
            grid.Columns.Add(UiKit.TextColumn("date", "سررسید", 12));
            grid.Columns.Add(UiKit.TextColumn("desc", "شرح", 28));
            Controls.Add(grid);
            Controls.Add(top);
            Load += (s, e) =>
            {
                // Tag is read at Load, so a caller must set it to "view" before showing the form
                // to hide the bounce button.
                btnBounce.Visible = Convert.ToString(Tag) != "view";
                Find();
            };
        }

        private void Find()
        {
            grid.Rows.Clear();
            string text = clsSoftLock.NormalizeDigits(txtSearch.Text).Trim();
            long n;
            // Whether the text is numeric decides the filter. For example, "123456" can match a
            // check number, an amount or a Jari, while text containing letters can match only a
            // Jari or the description.
            bool number = long.TryParse(text, out n);
            try
            {
                var dc = clsPublic.BellaVanRepositorydbmlDataContextInstance;
                // Banks are loaded once per search into a dictionary, so each row looks up its
                // bank name without another query.
                var banks = dc.TblBanks.ToList().ToDictionary(b => b.BankId, b => b.BankName);
                var checks = dc.TblChecks.AsQueryable();
                if (text.Length > 0)
                    checks = number ? checks.Where(c => c.CheckNumber == n || c.Amount == n || c.Jari == text) : checks.Where(c => c.Jari == text || c.Description.Contains(text));
                foreach (TblCheck c in checks.OrderByDescending(c => c.CheckDate).Take(500).ToList())
                {
                    string bank;
                    // A check whose BankId has no bank row gets an empty bank cell instead of
                    // failing.
                    banks.TryGetValue(c.BankId, out bank);
                    grid.Rows.Add(c.CheckNumber, bank ?? "", c.Jari, c.Amount.ToString("#,0", clsPublic.farsi_Languege_Culture),
                        clsPublic.ConvertEnglishDateToPersianDate(c.CheckDate), c.Description);
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "جستجوی چک"); }
        }
    }
}
