/*
 * Shows a cash report in a grid whose rows are supplied from outside this file, and prints it
 * through a Stimulsoft template. Printing reuses the grid's bound list as the report's business
 * object and adds the on-screen date range and title, the store name, the print time and the
 * current user's details as report variables. The grid's cell-formatting handler marks negative
 * balances.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Telerik.WinControls.UI;
using System.Linq;
using System.Windows.Forms.VisualStyles;
using BellaVan.Classes;
using System.Collections.Generic;
using Stimulsoft.Report.StiRecentConnections;
using Stimulsoft.Report;
using Telerik.WinControls;
using Stimulsoft.Report.Dictionary;


namespace BellaVan.Forms_Report
{
    [MarkableReport]
    public partial class frmPayReciptReport : frmJaltelin
    {
        #region Constructor
        public frmPayReciptReport()
        {
            InitializeComponent();
        }
        #endregion

        #region btnExitJaltelin_Click
        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            // Disposing the form both closes it and releases its controls.
            Dispose();
        }
        #endregion

        #region btnPrint_Click
        private void btnPrint_Click(object sender, EventArgs e)
        {
            StiReport _report = new StiReport();
            // The cast only succeeds when the grid is bound to a List<AccountingPrint>; the
            // template reads that list under the name "Cash_Report".
            _report.RegBusinessObject("Cash_Report", "Cash_Report", (List<AccountingPrint>)grdReport.DataSource);

            _report.ResetRenderedState();
            _report.Render(false);
            // The layout comes from the Reports folder beside the executable.
            _report.Load(Application.StartupPath + @"\Reports\rpt_Cash_Report.mrt");

            // Looks up the logged-in user by clsPublic.shortUserID, whose name and number are
            // passed to the report below.
            var user = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers
                        .Where(uid => uid.UserID == clsPublic.shortUserID)
                         .FirstOrDefault();

            // Each CashProperty variable copies text already shown on this form, so the printout
            // matches the screen.
            StiVariable Cashvariabledto = new StiVariable("CashProperty", "DateFrom", typeof(string), lblDateFrom.Text, false);
            StiVariable Cashvariabledto2 = new StiVariable("CashProperty", "DateTo", typeof(string), lblDateTo.Text, false);
            StiVariable Cashvariabledto3 = new StiVariable("CashProperty", "shoppingName", typeof(string), clsOption.StoreName, false);
            StiVariable Cashvariabledto4 = new StiVariable("CashProperty", "Title", typeof(string), lblTitr.Text, false);
            StiVariable Cashvariabledto5 = new StiVariable("CashProperty", "DateOfPrint", typeof(string), DateTime.Now.ToString(), false);

            StiVariable uservariable1 = new StiVariable("User", "UserName", typeof(string), user.UserName, false);
            StiVariable uservariable2 = new StiVariable("User", "UserCode", typeof(string), user.UserNumber.ToString(), false);

            _report.Dictionary.Variables.Add(Cashvariabledto4);
            _report.Dictionary.Variables.Add(Cashvariabledto);
            _report.Dictionary.Variables.Add(Cashvariabledto2);
            _report.Dictionary.Variables.Add(uservariable1);
            _report.Dictionary.Variables.Add(uservariable2);
            _report.Dictionary.Variables.Add(Cashvariabledto5);
            _report.Dictionary.Variables.Add(Cashvariabledto3);

            _report.Show(true);
        }
        #endregion

        #region grdReport_CellFormatting
        private void grdReport_CellFormatting(object sender, CellFormattingEventArgs e)
        {
            // Only the balance column is checked, and its value is unboxed as decimal; a balance
            // below zero, such as -1500, turns dark red.
            if (e.Column.Name == "clmTotalAmount" && (decimal)e.CellElement.Value < 0)
            {
                e.CellElement.ForeColor = System.Drawing.Color.DarkRed;
            }
        }
        #endregion
    }
}
