using System;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.Frm_Panel
{
    public partial class frm_Panel_Account_Report
    {
        /// <summary>
        /// Makes the report buttons and their menus. ApplyModernStyle lays them out as rows
        /// afterwards, so only names, menus and click handlers are set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.stiReport1 = new Stimulsoft.Report.StiReport();

            this.btnCustomerReport = NewButton("btnCustomerReport", this.btnCustomerReport_Click);
            this.button1 = NewButton("button1", this.button1_Click);
            this.btnCustomerTotal = NewButton("btnCustomerTotal", this.btnCustomerTotal_Click);
            this.btn_Kholase_Vaziate_DarAmadVaHazine = NewButton("btn_Kholase_Vaziate_DarAmadVaHazine", this.btn_Kholase_Vaziate_DarAmadVaHazine_Click);
            this.btnInstallerReport = NewButton("btnInstallerReport", this.btnInstallerReport_Click);
            this.btnSalesManReport = NewButton("btnSalesManReport", this.btnSalesManReport_Click);
            this.btnProductTotal = NewButton("btnProductTotal", this.btnProductTotal_Click);
            this.btnListePishFactor = NewButton("btnListePishFactor", this.btnListePishFactor_Click);
            this.btnTax = NewButton("btnTax", this.btnTax_Click);
            this.btn_view = NewButton("btn_view", this.btn_view_Click);
            this.btnCashReport = NewButton("btnCashReport", this.btnCashReport_Click);
            this.btnFactors = NewButton("btnFactors", this.btnFactors_Click);
            this.btn_Dafater = NewButton("btn_Dafater", this.btn_Dafater_Click);
            this.btnCost = NewButton("btnCost", this.btnCost_Click);
            this.btnRepositoryTransferReport = NewButton("btnRepositoryTransferReport", this.btnRepositoryTransferReport_Click);
            this.btnSorateMali = NewButton("btnSorateMali", this.btnSorateMali_Click);
            this.btnBankReport = NewButton("btnBankReport", this.btnBankReport_Click);

            // مالیات و عوارض
            this.mnuSoratHesabeMalyatVaAvarez1 = NewItem("mnuSoratHesabeMalyatVaAvarez1", "صورتحساب مالیات و عوارض", this.mnuSoratHesabeMalyatVaAvarez1_Click);
            this.mnuSoratHesabeMalyatVaAvarezRiz = NewItem("mnuSoratHesabeMalyatVaAvarezRiz", "ریز مالیات و عوارض", this.mnuSoratHesabeMalyatVaAvarezRiz_Click);
            this.mnuGozaresheMalyatAzJameFactor = NewItem("mnuGozaresheMalyatAzJameFactor", "عوارض از جمع فاکتورها", this.mnuGozaresheMalyatAzJameFactor_Click);
            this.mnuJameMalyatVaAvarez = NewItem("mnuJameMalyatVaAvarez", "جمع مالیات و عوارض", this.mnuJameMalyatVaAvarez_Click);
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.mnuTTMSExport = NewItem("mnuTTMSExport", "گزارش فصلی آفلاین TTMS", this.mnuTTMSExport_Click);
            this.mnuTax = new ContextMenuStrip(this.components) { Name = "mnuTax", RightToLeft = RightToLeft.Yes };
            this.mnuTax.Items.AddRange(new ToolStripItem[] { this.mnuSoratHesabeMalyatVaAvarez1, this.mnuSoratHesabeMalyatVaAvarezRiz,
                this.mnuGozaresheMalyatAzJameFactor, this.mnuJameMalyatVaAvarez, this.toolStripMenuItem2, this.mnuTTMSExport });
            this.btnTax.ContextMenuStrip = this.mnuTax;

            // مانده حساب اشخاص: همه، بدهکاران، بستانکاران
            this.mnuAllCustomerTotalAmount = NewItem("mnuAllCustomerTotalAmount", "کلیه اشخاص", this.mnuAllCustomerTotalAmount_Click);
            this.mnuCustomerDebit = NewItem("mnuCustomerDebit", "بدهکاران", this.mnuAllCustomerTotalAmount_Click);
            this.mnuCustomerCreditor = NewItem("mnuCustomerCreditor", "بستانکاران", this.mnuAllCustomerTotalAmount_Click);
            this.mnuTotalCustomer = new ContextMenuStrip(this.components) { Name = "mnuTotalCustomer", RightToLeft = RightToLeft.Yes };
            this.mnuTotalCustomer.Items.AddRange(new ToolStripItem[] { this.mnuAllCustomerTotalAmount, this.mnuCustomerDebit, this.mnuCustomerCreditor });

            // صورت‌های مالی
            this.mnuSorattarazeGozreshiMaliat = NewItem("mnuSorattarazeGozreshiMaliat", "تراز کل", this.mnuSorattarazeGozreshiMaliat_Click);
            this.mnuTarazeKol = NewItem("mnuTarazeKol", "تراز کل با همه سطوح", this.mnuTarazeKol_Click);
            this.mnuSodVaZianAzAsnad = NewItem("mnuSodVaZianAzAsnad", "صورت سود و زیان", this.mnuSodVaZianAzAsnad_Click);
            this.mnuTaraznameh = NewItem("mnuTaraznameh", "ترازنامه", this.mnuTaraznameh_Click);
            this.mnuSorateSodVaZian = NewItem("mnuSorateSodVaZian", "سود و زیان خلاصه از فاکتورها", this.mnuSorateSodVaZian_Click);
            this.mnuSodVaZianKala = NewItem("mnuSodVaZianKala", "سود و زیان کالا", this.mnuSodVaZianKala_Click);
            this.mnuSorateDarAmadVaHazine = NewItem("mnuSorateDarAmadVaHazine", "خلاصه درآمد و هزینه", this.mnuSorateDarAmadVaHazine_Click);
            this.mnuSorathayeMali = new ContextMenuStrip(this.components) { Name = "mnuSorathayeMali", RightToLeft = RightToLeft.Yes };
            this.mnuSorathayeMali.Items.AddRange(new ToolStripItem[] { this.mnuSorattarazeGozreshiMaliat, this.mnuTarazeKol, this.mnuSodVaZianAzAsnad,
                this.mnuTaraznameh, this.mnuSorateSodVaZian, this.mnuSodVaZianKala, this.mnuSorateDarAmadVaHazine });
            this.btnSorateMali.ContextMenuStrip = this.mnuSorathayeMali;

            this.label1.Name = "label1";
            this.label2.Name = "label2";
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Name = "frm_Panel_Account_Report";
            this.Text = "گزارشات";
            this.KeyPreview = true;
            this.RightToLeft = RightToLeft.Yes;
            this.Load += new EventHandler(this.frm_Panel_Account_Report_Load);
        }

        private static Button NewButton(string name, EventHandler click)
        {
            Button b = new Button { Name = name, Size = new System.Drawing.Size(RowWidth, RowHeight) };
            b.Click += click;
            return b;
        }

        private static ToolStripMenuItem NewItem(string name, string text, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text) { Name = name };
            item.Click += click;
            return item;
        }

        /// <summary>Asks for a person and a date range and shows that person's statement.</summary>
        private void btnCustomerReport_Click(object sender, EventArgs e)
        {
            TblCustomer customer;
            using (frmSearchCustomer search = new frmSearchCustomer(false))
            {
                if (search.ShowDialog(this) != DialogResult.OK || search.TblCustomerInstance == null) return;
                customer = search.TblCustomerInstance;
            }
            if (frmReportSelectDateAndCustomerInstance.ShowDialog(this) != DialogResult.OK) return;
            ShowCustomerStatement(customer, frmReportSelectDateAndCustomerInstance.dateInput1.English_Date.Date,
                frmReportSelectDateAndCustomerInstance.dateInput2.English_Date.Date, this);
        }

        /// <summary>Shows one person's statement for the range, as the persons' kardex does.</summary>
        public static void OpenCustomerStatement(long customerId, DateTime from, DateTime to, IWin32Window owner)
        {
            TblCustomer customer = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.FirstOrDefault(c => c.CustomerID == customerId);
            if (customer == null) return;
            new frm_Panel_Account_Report().ShowCustomerStatement(customer, from.Date, to.Date, owner);
        }
    }

    /// <summary>The person and the range of a statement.</summary>
    internal sealed class boq
    {
        public TblCustomer customer;
        public DateTime dateFrom;
        public DateTime dateTo;
    }
}
