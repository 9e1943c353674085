/*
 * Builds the cash (till) report and opens the other report windows from this panel's buttons and
 * menu items. The cash report reads account detail rows for the dates picked in the shared
 * date-and-customer dialog and swaps their debit and credit sides. It then puts a carried-forward
 * row first, made from entries dated before the start date, and computes a running balance on each
 * row. The list and its totals go into a new report form. The other handlers each create a fresh
 * report form, either modal with ShowDialog or modeless with Show, usually with this panel as
 * owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaVan.Classes;

namespace BellaVan.Frm_Panel
{
    public partial class frm_Panel_Account_Report : frmJaltelin
    {
        private void btnCashReport_Click(object sender, EventArgs e)
        {
            Forms_Report.frmPayReciptReport objfrmPayReciptReport = new Forms_Report.frmPayReciptReport();
            // A result of No cancels the report and any other result goes on. The dialog instance
            // is reused, so its dates stay from the previous run.
            if (frmReportSelectDateAndCustomerInstance.ShowDialog() == System.Windows.Forms.DialogResult.No) return;
            List<AccountingPrint> AccountingPrintlst = new List<AccountingPrint>();
            // Keeps rows with Recycle 1 and PayReceiptID 0 whose account customer is the row's
            // counterpart side: DebitID when Creditor is 0, otherwise CreditorID. Both dates pass
            // through ToShortDateString and Parse, which drops the time, and both ends of the
            // range are inclusive. Duplicates are removed before the rows are ordered by date.
            AccountingPrintlst = BellaVan.clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccountDetails
                .Where(ta => (ta.TblAccount.Recycle == 1) && (ta.PayReceiptID == 0) && (ta.TblAccount.CustomerID == ((ta.Creditor == 0) ? ta.DebitID : ta.CreditorID)) && (ta.TblAccount.AccountDate >= DateTime.Parse(frmReportSelectDateAndCustomerInstance.dateInput1.English_Date.ToShortDateString())) && (ta.TblAccount.AccountDate <= DateTime.Parse(frmReportSelectDateAndCustomerInstance.dateInput2.English_Date.ToShortDateString())))
                .Select(ta => new AccountingPrint()
                {
                    DocumentNumber = ta.TblAccount.DocumentNumber,
                    CreditorID = ((decimal?)ta.DebitID),
                    DebitID = ((decimal?)ta.CreditorID),
                    Creditor = ta.Debit,
                    Debit = ta.Creditor,
                    Operation = ((ta.Creditor > 0) ? "دریافت وجه " : "پرداخت وجه "),
                    RowDescription = ta.RowDescription,
                    CustomerName = ((ta.Creditor > 0) ? ta.TblCustomer.CustomerName : ta.TblCustomer1.CustomerName),
                    OperationDate = ((DateTime?)ta.TblAccount.AccountDate)
                }).Distinct().OrderBy(od => od.OperationDate).ToList();

            //تراز جاری
            decimal? TotalCreditorSum = BellaVan.clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccountDetails
                .Where(ta => (ta.TblAccount.Recycle == 1) && (ta.PayReceiptID == 0) && (ta.TblAccount.CustomerID == ((ta.Creditor == 0) ? ta.DebitID : ta.CreditorID)) && (ta.TblAccount.AccountDate < DateTime.Parse(frmReportSelectDateAndCustomerInstance.dateInput1.English_Date.ToShortDateString())))
                .ToList().Sum(sm => sm.Debit);

            // These totals cover entries dated before the start date and are swapped like the
            // rows above (the person's credit is the till's debit). Sum gives null when there are
            // no rows, so the code below treats that as 0.
            decimal? TotalDebitSum = BellaVan.clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccountDetails
                .Where(ta => (ta.TblAccount.Recycle == 1) && (ta.PayReceiptID == 0) && (ta.TblAccount.CustomerID == ((ta.Creditor == 0) ? ta.DebitID : ta.CreditorID)) && (ta.TblAccount.AccountDate < DateTime.Parse(frmReportSelectDateAndCustomerInstance.dateInput1.English_Date.ToShortDateString())))
                .ToList().Sum(sm => sm.Creditor);
            // افزودن سطر تراز جاری

            AccountingPrintlst.Insert(0, new AccountingPrint() { Creditor = (TotalCreditorSum.HasValue ? TotalCreditorSum.Value : 0), Debit = (TotalDebitSum.HasValue ? TotalDebitSum.Value : 0), Operation = "نقل از قبل" });
            // The opening balance is prior debit minus prior credit. For example, TotalDebitSum
            // 500 and TotalCreditorSum 200 give 300, and null sums count as 0.
            decimal TotalAmountfromFirst = (TotalDebitSum.HasValue ? TotalDebitSum.Value : 0) - (TotalCreditorSum.HasValue ? TotalCreditorSum.Value : 0);
            // تراز
            AccountingPrintlst.FirstOrDefault().TotalAmount = TotalAmountfromFirst;
            // Starts at 1 because the carried-forward row at index 0 already holds its balance.
            for (int i = 1; i < AccountingPrintlst.Count(); i++)
            {
                // A row with a positive Debit adds that Debit and ignores its Creditor; any other
                // row subtracts its Creditor. Starting from 300, a row with Debit 100 gives 400,
                // and a following row with Creditor 50 gives 350.
                if (AccountingPrintlst[i].Debit > 0)
                { TotalAmountfromFirst = TotalAmountfromFirst + AccountingPrintlst[i].Debit; }
                else { TotalAmountfromFirst = TotalAmountfromFirst - AccountingPrintlst[i].Creditor; }

                AccountingPrintlst[i].TotalAmount = TotalAmountfromFirst;
            }
            // تراز

            objfrmPayReciptReport.grdReport.DataSource = AccountingPrintlst.ToList();
            // The labels show the same truncated dates that the query used.
            objfrmPayReciptReport.lblDateFrom.Text = frmReportSelectDateAndCustomerInstance.dateInput1.English_Date.ToShortDateString();
            objfrmPayReciptReport.lblDateTo.Text = frmReportSelectDateAndCustomerInstance.dateInput2.English_Date.ToShortDateString();
            // These sums include the carried-forward row, so the net total starts from the opening
            // balance and not from zero.
            objfrmPayReciptReport.lblTotalPrice.Text = (AccountingPrintlst.Sum(sm => sm.Debit) - AccountingPrintlst.Sum(sm => sm.Creditor)).ToString("#,#.##", clsPublic.farsi_Languege_Culture);
            objfrmPayReciptReport.lblCreditorSum.Text = AccountingPrintlst.Sum(sm => sm.Creditor).ToString("#,#.##", clsPublic.farsi_Languege_Culture);
            objfrmPayReciptReport.lblDebitSum.Text = AccountingPrintlst.Sum(sm => sm.Debit).ToString("#,#.##", clsPublic.farsi_Languege_Culture);
            objfrmPayReciptReport.Tag = "cash";
            objfrmPayReciptReport.lblTitr.Text = "*** گــزارش صـنـدوق ***";
            objfrmPayReciptReport.Show();
        }

        private void btnFactors_Click(object sender, EventArgs e)
        {
            // Modal with this panel as owner, so the panel waits until the filter form closes.
            new Forms_Report.frmPrint_Factors_Filter().ShowDialog(this);
        }

        private void btn_Dafater_Click(object sender, EventArgs e)
        {
            // Modeless and owned by this panel, so it stays above the panel without blocking it.
            new Forms_Report.frmAccountingBooks().Show(this);
        }

        private void btnCost_Click(object sender, EventArgs e)
        {
            new Forms_Report.frmExpenseList().Show(this);
        }

        private void frm_Panel_Account_Report_Load(object sender, EventArgs e)
        {
            // Centers the panel on screen only when it was opened without an owner.
            if (Owner == null) CenterToScreen();
        }

        private void btnRepositoryTransferReport_Click(object sender, EventArgs e)
        {
            // The transfer report is produced entirely by clsRepository, which builds and shows
            // it.
            clsRepository objClsRepository = new clsRepository();
            objClsRepository.Repository_Transfer_Report();
        }

        private void btnInstallerBook_Click(object sender, EventArgs e)
        {
        }

        // ── Financial reports menu ───────────────────────────────────────

        private void btnSorateMali_Click(object sender, EventArgs e)
        {
            // Both the button and the menu items below lead to financial report forms.
            ShowFinancialMenu();
        }

        private void mnuSorateSodVaZian_Click(object sender, EventArgs e) =>
            new Forms_Report.frmInvoiceProfitLoss().ShowDialog(this);

        private void mnuSorateDarAmadVaHazine_Click(object sender, EventArgs e) =>
            new Forms_Report.frmIncomeExpenseSummary().Show(this);

        /// <summary>
        /// frmFinancialStatements takes the tab to open and a TrialBalanceLevel. This item and
        /// mnuTarazeKol both open the trial balance but pass different levels.
        /// </summary>
        private void mnuSorattarazeGozreshiMaliat_Click(object sender, EventArgs e) =>
            new Forms_Report.frmFinancialStatements(
                    Forms_Report.frmFinancialStatements.ReportTab.TrialBalance,
                    Classes.TrialBalanceLevel.Kol)
                .ShowDialog(this);

        private void mnuTarazeKol_Click(object sender, EventArgs e) =>
            new Forms_Report.frmFinancialStatements(
                    Forms_Report.frmFinancialStatements.ReportTab.TrialBalance,
                    Classes.TrialBalanceLevel.All)
                .ShowDialog(this);

        private void mnuSodVaZianAzAsnad_Click(object sender, EventArgs e) =>
            new Forms_Report.frmFinancialStatements(
                    Forms_Report.frmFinancialStatements.ReportTab.ProfitAndLoss,
                    Classes.TrialBalanceLevel.Kol)
                .ShowDialog(this);

        private void mnuTaraznameh_Click(object sender, EventArgs e) =>
            new Forms_Report.frmFinancialStatements(
                    Forms_Report.frmFinancialStatements.ReportTab.BalanceSheet,
                    Classes.TrialBalanceLevel.Kol)
                .ShowDialog(this);

        private void mnuSodVaZianKala_Click(object sender, EventArgs e) =>
            new Forms_Report.frmCostOfGoodsReport().ShowDialog(this);

        private void btnBankReport_Click(object sender, EventArgs e)
        {
            // The bank report is owned by this panel's own Owner, not by the panel, so it does not
            // close with the panel.
            new frmBankReport().Show(this.Owner);
        }

        /// <summary>
        /// Designer components are released only on an explicit dispose, not from a finalizer, and
        /// then the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
