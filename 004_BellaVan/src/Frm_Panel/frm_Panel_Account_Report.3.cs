/*
 * Supports the customer statement on the account report panel and wires its report buttons to
 * other forms. Statement rows with a nonzero AccountID point to records in TblAccounts, and rows
 * with AccountID zero point to invoices by InvoiceID. Descriptions are fetched in batches into a
 * dictionary keyed by "I" or "A" plus the id. A row's document is opened, viewed or printed in the
 * form that matches its type. Titles, icon keys, row keys and balances are derived per row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management;
using Telerik.WinControls.UI;
using BellaVan.Classes;
using BellaVan.Definition;
using static BellaVan.Classes.EnumarationAccount;

namespace BellaVan.Frm_Panel
{
    public partial class frm_Panel_Account_Report : frmJaltelin
    {

        /// <summary>
        /// Builds a map from "I"+InvoiceID and "A"+AccountID to the stored Description. Ids are
        /// de-duplicated and queried 500 at a time, so each Contains list stays bounded; for
        /// example, 1200 ids give three queries of 500, 500 and 200. An id with no matching record
        /// gets no key.
        /// </summary>
        private static Dictionary<string, string> DocumentDescriptions(List<sp_Report_Customer_CompleteResult> rows)
        {

            System.Collections.Generic.Dictionary<string, string> d = new System.Collections.Generic.Dictionary<string, string>();
            BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            // Rows whose AccountID and InvoiceID are both zero match neither list and get no
            // description.
            System.Collections.Generic.List<long> invIds = rows.Where(r => r.AccountID == 0 && r.InvoiceID != 0).Select(r => r.InvoiceID).Distinct().ToList();
            for (int i = 0; i < invIds.Count; i += 500)
            {
                System.Collections.Generic.List<long> chunk = invIds.Skip(i).Take(500).ToList();
                var q = db.TblInvoices.Where(x => chunk.Contains(x.InvoiceID)).Select(x => new { x.InvoiceID, x.Description });
                foreach (var x in q) d["I" + x.InvoiceID] = x.Description;
            }
            System.Collections.Generic.List<long> accIds = rows.Where(r => r.AccountID != 0).Select(r => r.AccountID).Distinct().ToList();
            for (int i = 0; i < accIds.Count; i += 500)
            {
                System.Collections.Generic.List<long> chunk = accIds.Skip(i).Take(500).ToList();
                var q = db.TblAccounts.Where(x => chunk.Contains(x.AccountID)).Select(x => new { x.AccountID, x.Description });
                foreach (var x in q) d["A" + x.AccountID] = x.Description;
            }
            return d;
        }
        /// <summary>
        /// Print sets printOnly, Edit opens in edit mode, and any other action opens read-only. The
        /// form is configured here, while the loading and printing steps are handed as delegates to
        /// clsDocumentOpener.Show along with printOnly.
        /// </summary>
        private void OpenStatementDocument(sp_Report_Customer_CompleteResult row, frmCustomerReport.DocumentAction action)
        {
            bool printOnly = action == frmCustomerReport.DocumentAction.Print;
            bool bolEdit = action == frmCustomerReport.DocumentAction.Edit;
            string docType = (bolEdit ? ObvaVo.Windows.Enumaration.Document_Type.Edit
                : ObvaVo.Windows.Enumaration.Document_Type.View).ToString();
            string prefix = bolEdit ? "اصلاح " : "مشاهده ";
            string title = StatementTitle(row);
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            System.Windows.Forms.Form frm;
            Action load, print;
            if (row.AccountID != 0)
            {
                var acc = db.TblAccounts.FirstOrDefault(a => a.AccountID == row.AccountID);
                // A missing record shows a message and opens nothing.
                if (acc == null) { AppMessageBox.Show("سند پیدا نشد.", "اخطار...", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk); return; }
                long number = Convert.ToInt64(acc.DocumentNumber);
                AccountNoeSanad type = (AccountNoeSanad)acc.AccountType;
                if (type == AccountNoeSanad.SanadeHesabdari)
                {
                    var fa = new frmAccounting();
                    fa.lblTitr.Text = prefix + title;
                    fa.Text = prefix + title;
                    fa.Tag = docType.ToLower();
                    // In view mode the temporary-save button is relabelled as a print button, and
                    // save and delete are hidden.
                    if (!bolEdit)
                    {
                        fa.btnSaveMovaghat.Text = "چاپ (F4)";
                        fa.btnSaveMovaghat.Image = BellaVan.Properties.Resources.printer2;
                        fa.btnDelete.Visible = fa.btnSave.Visible = false;
                    }
                    frm = fa;
                    // View-only is applied after OpenDocument, so the loaded data is what gets
                    // locked.
                    load = () => { fa.OpenDocument(number); if (!bolEdit) fa.ApplyViewOnly(); };
                    print = fa.PrintLoaded;
                }
                else if (type == AccountNoeSanad.Daryaft || type == AccountNoeSanad.Pardakht || type == AccountNoeSanad.HazineKala)
                {
                    var pr = new Norrora.Forms.frmPayReceipt(type);
                    // For this form the view or edit mode comes from DraftCostType, while Tag is
                    // set to the Edit text in both modes.
                    pr.DraftCostType = bolEdit ? EnumarationAccount.Document_Type.Edit_Mode : EnumarationAccount.Document_Type.View_Mode;
                    pr.Tag = ObvaVo.Windows.Enumaration.Document_Type.Edit.ToString();
                    pr.lblTitrJaltelin.Text = prefix + title;
                    frm = pr;
                    load = () => { pr.OpenDocument(number); if (!bolEdit) pr.ApplyViewOnly(); };
                    print = pr.PrintLoaded;
                }
                else
                {
                    // Any other account type shows a message that it cannot be viewed or edited
                    // from the kardex, and the method returns.
                    AppMessageBox.Show("مشاهده و ویرایش این نوع سند از کاردکس پشتیبانی نمی\u200Cشود.", "اخطار...", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return;
                }
            }
            else
            {
                // Invoice rows are opened entirely by clsDocumentOpener, so the shared Show call
                // below is skipped.
                clsDocumentOpener.OpenInvoice(fcr, row.InvoiceID, action, title); return;
            }
            clsDocumentOpener.Show(fcr, frm, load, print, printOnly);
        }

        /// <summary>
        /// Maps a row to an icon key with one lookup per call. Daryaft gives "receipt", Pardakht
        /// and HazineKala give "pay", SanadeHesabdari gives "accounting", any other type gives
        /// "check", and a missing record gives "other". Invoice rows are delegated to
        /// clsDocumentOpener.InvoiceIcon.
        /// </summary>
        private static string StatementIcon(sp_Report_Customer_CompleteResult row)
        {
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            if (row.AccountID != 0)
            {
                var acc = db.TblAccounts.FirstOrDefault(a => a.AccountID == row.AccountID);
                if (acc == null) return "other";
                switch ((AccountNoeSanad)acc.AccountType)
                {
                    case AccountNoeSanad.Daryaft: return "receipt";
                    case AccountNoeSanad.Pardakht:
                    case AccountNoeSanad.HazineKala: return "pay";
                    case AccountNoeSanad.SanadeHesabdari: return "accounting";
                    default: return "check";
                }
            }
            return clsDocumentOpener.InvoiceIcon(row.InvoiceID);
        }
        /// <summary>
        /// For invoice rows the title joins RefrenceName, " شماره " and the number. For account
        /// rows the name is trimmed and prefixed with "سند " unless it already starts with it. For
        /// example, " دریافت " with number 15 gives "سند دریافت 15".
        /// </summary>
        private static string StatementTitle(sp_Report_Customer_CompleteResult first)
        {
            if (first.AccountID == 0)
                return first.RefrenceName + " شماره " + first.DocumentNumber;
            string t = (first.RefrenceName ?? "").Trim();
            if (!t.StartsWith("سند")) t = "سند " + t;
            return t + " " + first.DocumentNumber;
        }
        /// <summary>
        /// Builds an identity key for a row, with the checks applied in order. Both ids zero gives
        /// "O" plus the customer id. A check-detail row gives "K" plus AccountID, Quantity1 and
        /// Operation, so several checks on one account stay distinct. Next come
        /// "D"+AccountDetailsID and then "V"+InvoiceDetailsID. Otherwise the key is
        /// "I"+InvoiceID+":"+Operation. For example, AccountDetailsID 42 yields "D42" even when
        /// InvoiceDetailsID is also set.
        /// </summary>
        private static string StatementKeyOf(sp_Report_Customer_CompleteResult r, long lngCustomerId)
        {
            if (r.AccountID == 0 && r.InvoiceID == 0)
                return "O" + lngCustomerId;
            if (r.RefrenceName == "مشخصات چک")
                return "K" + r.AccountID + ":" + Convert.ToString(r.Quantity1, CultureInfo.InvariantCulture) + ":" + r.Operation;
            if (r.AccountDetailsID != 0) return "D" + r.AccountDetailsID;
            if (r.InvoiceDetailsID != 0) return "V" + r.InvoiceDetailsID;
            return "I" + r.InvoiceID + ":" + r.Operation;
        }
        /// <summary>
        /// Note rows show no amount and an empty type. Other rows get the balance and the type text
        /// that clsPublic.NoeHesab derives from it.
        /// </summary>
        private static void SetBalance(sp_Report_Customer_CompleteResult row, decimal dclBalance)
        {
            if (row.StatementNote)
            {
                row.TotalAmount = null;
                row.AccountType = "";
            }
            else
            {
                row.TotalAmount = dclBalance;
                row.AccountType = clsPublic.NoeHesab(dclBalance);
            }
        }
        private void btnCustomerTotal_Click(object sender, EventArgs e)
        {
            // Opens the menu just below the button's bottom-left corner.
            mnuTotalCustomer.Show(btnCustomerTotal, new System.Drawing.Point(0, btnCustomerTotal.Height), System.Windows.Forms.ToolStripDropDownDirection.BelowRight);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The panel is hidden before the search dialog opens. Cancelling returns without
            // opening a kardex.
            this.Visible = false;
            frmSearchProduct frm = new frmSearchProduct();
            if (frm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                return;
            Forms_Report.ReportLists.ShowProductKardex(this, frm.TblProductInstance.ProductID, frm.TblProductInstance.ProductName);
        }

        private void button4_Click(object sender, EventArgs e)
        {
        }

        private void btnSalesManReport_Click(object sender, EventArgs e)
        {
            // Opened modally with this panel as owner, unlike the installer and pre-invoice forms,
            // which open without an owner.
            new frm_Filter_Sales_Report_Type().ShowDialog(this);
        }

        private void btnInstallerReport_Click(object sender, EventArgs e)
        {
            frmInstallerReport frm = new frmInstallerReport();
            frm.Show();
        }

        private void btnProductTotal_Click(object sender, EventArgs e)
        {
            new BellaVan.Forms_Report.frmTotalProduct().Show(this);
        }

        private void btn_Kholase_Vaziate_DarAmadVaHazine_Click(object sender, EventArgs e)
        {
            new Forms_Report.frmIncomeExpenseSummary().Show(this);
        }

        private void btnListePishFactor_Click(object sender, EventArgs e)
        {
            frmPreInvoiceList frm = new frmPreInvoiceList();
            frm.Show();
        }
        private void btnTax_Click(object sender, EventArgs e)
        {
            ShowTaxMenu();
        }
    }
}
