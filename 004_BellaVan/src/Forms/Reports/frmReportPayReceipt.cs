/*
 * Shows pay and receipt rows in a read-only grid and sums them into separate cash and bank footer
 * totals. When the form is shown, Debit and Creditor cells are added up for rows whose
 * PayReceiptId column (clmOperationTypeNumber) is 0 (cash) or 1 (bank). The ReportType passed to
 * the constructor decides which of the two columns counts as paid and which as received. The print
 * button and F9 both build a Stimulsoft report from the grid's data source and the footer label
 * texts, so they reflect whatever the Shown handler last wrote into the labels.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace BellaVan.Forms.Reports
{
    [MarkableReport]
    public partial class frmReportPayReceipt : frmJaltelin
    {
        /// <summary>
        /// Set once by the constructor; the Shown handler reads it to choose whether Debit or
        /// Creditor counts as the paid side.
        /// </summary>
        public ReportType _Report_Type;
        public System.Threading.Thread TmainSplash;

        public frmReportPayReceipt(ReportType ReportType)
        {
            InitializeComponent();
            _Report_Type = ReportType;
        }
        /// <summary>
        /// Runs on the TmainSplash thread started in Load and steps through the grid rows once.
        /// </summary>
        public void ThreadProc()
        {
            var rowCount = 0.0;
            for (var i = 0; i < radGridView2.Rows.Count; i++)
            {
                rowCount++;
            }
        }
        private void frmReportPayReceipt_Load(object sender, EventArgs e)
        {
            // Adds line breaks above and below the row-number caption, giving the header cell
            // extra text lines.
            radGridView2.Columns["clmRadif"].HeaderText = "\nردیف\n\n";
            TmainSplash = new System.Threading.Thread(ThreadProc);
            TmainSplash.Start();
        }
        private void frmReportPayReceipt_Shown(object sender, EventArgs e)
        {
            // The sums start at zero. If any Evaluate or Parse call throws, the empty catch keeps
            // the sums already computed, and the labels below are still filled from them.
            decimal SumCash = 0;
            decimal SumStockCash = 0;
            decimal SumBank = 0;
            decimal SumStockBank = 0;

            try
            {
                // DailyReport, and any value other than Bank or Cash, treats Debit as paid and
                // Creditor as received. Bank and Cash reports swap the two columns.
                if (_Report_Type != ReportType.Bank && _Report_Type != ReportType.Cash)
                {
                    // Evaluate sums clmDebit over the filtered rows only. Cash rows (type 0) with
                    // Debit 500 and 300, plus a bank row with Debit 200, give SumCash 800.
                    SumCash = decimal.Parse(radGridView2.Evaluate("Sum(clmDebit)", radGridView2.Rows.Where(i => i.Cells["clmOperationTypeNumber"].Value != null && i.Cells["clmOperationTypeNumber"].Value.ToString() == "0" && i.Cells["clmDebit"].Value != null && i.Cells["clmDebit"].Value.ToString() != "0")).ToString());
                    SumStockCash = decimal.Parse(radGridView2.Evaluate("Sum(clmCreditor)", radGridView2.Rows.Where(i => i.Cells["clmOperationTypeNumber"].Value != null && i.Cells["clmOperationTypeNumber"].Value.ToString() == "0" && i.Cells["clmCreditor"].Value != null && i.Cells["clmCreditor"].Value.ToString() != "0")).ToString());
                    SumBank = decimal.Parse(radGridView2.Evaluate("Sum(clmDebit)", radGridView2.Rows.Where(i => i.Cells["clmOperationTypeNumber"].Value != null && i.Cells["clmOperationTypeNumber"].Value.ToString() == "1" && i.Cells["clmDebit"].Value != null && i.Cells["clmDebit"].Value.ToString() != "1")).ToString());
                    SumStockBank = decimal.Parse(radGridView2.Evaluate("Sum(clmCreditor)", radGridView2.Rows.Where(i => i.Cells["clmOperationTypeNumber"].Value != null && i.Cells["clmOperationTypeNumber"].Value.ToString() == "1" && i.Cells["clmCreditor"].Value != null && i.Cells["clmCreditor"].Value.ToString() != "1")).ToString());
                }
                else
                {
                    SumCash = decimal.Parse(radGridView2.Evaluate("Sum(clmCreditor)", radGridView2.Rows.Where(i => i.Cells["clmOperationTypeNumber"].Value != null && i.Cells["clmOperationTypeNumber"].Value.ToString() == "0" && i.Cells["clmDebit"].Value != null && i.Cells["clmCreditor"].Value.ToString() != "0")).ToString());
                    SumStockCash = decimal.Parse(radGridView2.Evaluate("Sum(clmDebit)", radGridView2.Rows.Where(i => i.Cells["clmOperationTypeNumber"].Value != null && i.Cells["clmOperationTypeNumber"].Value.ToString() == "0" && i.Cells["clmCreditor"].Value != null && i.Cells["clmDebit"].Value.ToString() != "0")).ToString());
                    SumBank = decimal.Parse(radGridView2.Evaluate("Sum(clmCreditor)", radGridView2.Rows.Where(i => i.Cells["clmOperationTypeNumber"].Value != null && i.Cells["clmOperationTypeNumber"].Value.ToString() == "1" && i.Cells["clmCreditor"].Value != null && i.Cells["clmCreditor"].Value.ToString() != "1")).ToString());
                    SumStockBank = decimal.Parse(radGridView2.Evaluate("Sum(clmDebit)", radGridView2.Rows.Where(i => i.Cells["clmOperationTypeNumber"].Value != null && i.Cells["clmOperationTypeNumber"].Value.ToString() == "1" && i.Cells["clmDebit"].Value != null && i.Cells["clmDebit"].Value.ToString() != "1")).ToString());
                }
            }
            catch (Exception)
            {
            }

            // The "#,#" pattern groups thousands in the Farsi culture, but a zero sum formats as
            // an empty string. btnPrint_Click turns that empty text back into "0".
            lblSumPay.Text = SumCash.ToString("#,#", clsPublic.farsi_Languege_Culture);
            lblSumReceipt.Text = SumStockCash.ToString("#,#", clsPublic.farsi_Languege_Culture);
            // Only the size of the balance is shown; the word added below carries its direction.
            // Received 800 and paid 1000 gives "200", which is then shown in red with بستانکار.
            lblTotalCash.Text = Math.Abs(SumStockCash - SumCash).ToString("#,#", clsPublic.farsi_Languege_Culture);

            lblSumPayBank.Text = SumBank.ToString("#,#", clsPublic.farsi_Languege_Culture);
            lblSumReceiptBank.Text = SumStockBank.ToString("#,#", clsPublic.farsi_Languege_Culture);
            lblTotalBank.Text = Math.Abs(SumStockBank - SumBank).ToString("#,#", clsPublic.farsi_Languege_Culture);
            
            // A negative difference is shown in red with بستانکار, a positive one in black with
            // بدهکار, and zero in black with تسویه. Together the three branches cover every
            // decimal value, so the colour is set on each call.
            if (SumStockBank - SumBank < 0)
            {
                lblTotalBank.ForeColor = System.Drawing.Color.Red;
                lblTotalBank.Text += " بستانکار ";
            }
            else if (SumStockBank - SumBank > 0)
            {
                lblTotalBank.ForeColor = System.Drawing.Color.Black;
                lblTotalBank.Text += " بدهکار ";
            }
            else if (SumStockBank - SumBank == 0)
            {
                lblTotalBank.ForeColor = System.Drawing.Color.Black;
                lblTotalBank.Text += " تسویه ";
            }
            if (SumStockCash - SumCash < 0)
            {
                lblTotalCash.ForeColor = System.Drawing.Color.Red;
                lblTotalCash.Text += " بستانکار ";
            }
            else if (SumStockCash - SumCash > 0)
            {
                lblTotalCash.ForeColor = System.Drawing.Color.Black;
                lblTotalCash.Text += " بدهکار ";
            }
            else if (SumStockCash - SumCash == 0)
            {
                lblTotalCash.ForeColor = System.Drawing.Color.Black;
                lblTotalCash.Text += " تسویه ";
            }

        }
        private void btnPrint_Click(object sender, EventArgs e)
        {
            // The grid's data source is registered as business object "PayReceipt". The template
            // rpt_PayReceipt_Report.mrt is then loaded from the Reports folder under the startup
            // path.
            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
            report.RegBusinessObject("PayReceipt", "PayReceipt", radGridView2.DataSource);
            report.ResetRenderedState();
            report.Render(false);
            report.Load(Application.StartupPath + @"\Reports\" + "rpt_PayReceipt_Report.mrt");


            //////VariablS
            Stimulsoft.Report.Dictionary.StiVariable variable1 = new Stimulsoft.Report.Dictionary.StiVariable(@"Header", "Title", lblTitr.Text);
            // The formatted label text is converted back to a decimal; empty text from a zero sum
            // is replaced with "0" first.
            Stimulsoft.Report.Dictionary.StiVariable variable2 = new Stimulsoft.Report.Dictionary.StiVariable(@"Footer", "SumPayCash", Convert.ToDecimal(!string.IsNullOrEmpty(lblSumPay.Text) ? lblSumPay.Text : "0"));
            Stimulsoft.Report.Dictionary.StiVariable variable3 = new Stimulsoft.Report.Dictionary.StiVariable(@"Footer", "SumReceiptCash", Convert.ToDecimal(!string.IsNullOrEmpty(lblSumReceipt.Text) ? lblSumReceipt.Text : "0"));
            Stimulsoft.Report.Dictionary.StiVariable variable4 = new Stimulsoft.Report.Dictionary.StiVariable(@"Footer", "SumPayBank", Convert.ToDecimal(!string.IsNullOrEmpty(lblSumPayBank.Text) ? lblSumPayBank.Text : "0"));
            Stimulsoft.Report.Dictionary.StiVariable variable5 = new Stimulsoft.Report.Dictionary.StiVariable(@"Footer", "SumReceiptBank", Convert.ToDecimal(!string.IsNullOrEmpty(lblSumReceiptBank.Text) ? lblSumReceiptBank.Text : "0"));
            // The balance labels are passed as strings because they include the word suffix, which
            // a decimal could not hold.
            Stimulsoft.Report.Dictionary.StiVariable variable6 = new Stimulsoft.Report.Dictionary.StiVariable("Footer", "TotalAmountCash", typeof(string), lblTotalCash.Text, true);
            Stimulsoft.Report.Dictionary.StiVariable variable7 = new Stimulsoft.Report.Dictionary.StiVariable("Footer", "TotalAmountBank", typeof(string), lblTotalBank.Text, true);
            report.Dictionary.Variables.Add(variable5);
            report.Dictionary.Variables.Add(variable3);
            report.Dictionary.Variables.Add(variable2);
            report.Dictionary.Variables.Add(variable4);
            report.Dictionary.Variables.Add(variable6);
            report.Dictionary.Variables.Add(variable7);
            report.Dictionary.Variables.Add(variable1);

            // Show is called only after all seven variables are in the dictionary, so the template
            // can resolve the Header and Footer names.
            report.Show();
            
        }
        private void frmReportPayReceipt_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F9:
                    {
                        // F9 calls the print handler with null event args, which that handler
                        // never reads.
                        btnPrint_Click(sender, null);
                        break;
                    }
            }
        }//کلیدهای میانبار
        /// <summary>
        /// Bank and Cash swap the debit and credit roles in the Shown handler; DailyReport uses the
        /// default mapping.
        /// </summary>
        public enum ReportType
        {
            Bank = 0,
            Cash = 1,
            DailyReport = 2,
        }
    }
}
