/*
 * Builds a borderless launcher panel of image buttons that open accounting windows. These are
 * invoice forms for sales, purchases, pre-invoices and both kinds of return, pay and receipt
 * document forms, a view-or-edit panel, and a report panel. Each handler creates a new window,
 * sets its title, passes the mode through Tag and shows it. The panel keeps no state besides its
 * controls. Several button handlers forward to the matching menu-style handler, so changing that
 * handler changes the button too.
 */
using System;
using static ObvaVo.Windows.Enumaration;
using ObvaVo.Windows.Forms;
using Norrora.Forms;
using BellaVan.Classes;
using BellaVan.Frm_Panel;

namespace BellaVan
{
    /// <summary>
    /// components is declared in this class, so Dispose below releases it before handing off to the
    /// frmJaltelin base.
    /// </summary>
    public class frmAccountPanel: frmJaltelin
    {
        #region
        #region Controls
        /// <summary>
        /// Each button is assigned in InitializeComponent; btnCheck, btnBank and button1 are
        /// created disabled and get no Click handler there.
        /// </summary>
        Button btnSaveSell;
        Button btnSaveBuy;
        Button btnSaveReceipt;
        Button btnSavePreInvoice;
        Button btnCheck;
        Button btnSaveReturnBuy;
        Button btnBank;
        Button btnSavePay;
        Button btnSaveReturnSell;
        Button btn_view;
        Button button1;
        Button button2;
        Button btnReport;
        /// <summary>
        /// label1 is the title strip, label2 a 2-pixel black rule under it, label3 a 5-pixel black
        /// bar on the right edge.
        /// </summary>
        Label label1;
        private Button button4;
        Label label2;
        Label label3;  
        #endregion
        public frmAccountPanel()
        {
            // Creates and wires every control; until it runs, all control fields are null and no
            // Click handler is attached.
            InitializeComponent();
        }
        #region Button
        /// <summary>
        /// Forwards with null EventArgs; the target never reads e, so null is harmless as long as
        /// that stays true.
        /// </summary>
        private void btnSaveSell_Click(object sender, EventArgs e)
        {
            mnuNewInvoiceSales_Click(sender, null);
        }
        private void btnSaveBuy_Click(object sender, EventArgs e)
        {
            mnuSaveInvoiceBuy_Click(sender, null);
        }
        private void btnSaveReceipt_Click(object sender, EventArgs e)
        {
            // frmPayReceipt gets the document kind in its constructor and the save mode twice: as
            // the enum value in Tag (not a string, unlike frmInvoice) and in DraftCostType.
            frmPayReceipt frm = new frmPayReceipt(EnumarationAccount.AccountNoeSanad.Daryaft)
            {
                Tag = EnumarationAccount.Document_Type.Save_Mode,
                DraftCostType = EnumarationAccount.Document_Type.Save_Mode
            };
            // The title is set after the object initializer and before Show, so it is in place
            // when the window first appears.
            frm.lblTitrJaltelin.Text = "ثبت سند دریافت";
            frm.Show();
        }
        private void btnSavePreInvoice_Click(object sender, EventArgs e)
        {
            mnuSavePreInvoice_Click(sender, null);
        }
        private void btnSavePay_Click(object sender, EventArgs e)
        {
            // Matches the receipt handler except for the constructor argument, so the two must be
            // kept in step if the save setup changes.
            frmPayReceipt frm = new frmPayReceipt(EnumarationAccount.AccountNoeSanad.Pardakht)
            {
                Tag = EnumarationAccount.Document_Type.Save_Mode,
                DraftCostType = EnumarationAccount.Document_Type.Save_Mode
            };
            frm.lblTitrJaltelin.Text = "ثبت سند پرداخت";
            frm.Show();
        }
        private void btnSaveReturnSell_Click(object sender, EventArgs e)
        {
            mnuSaveReturnInvoiceSales_Click(sender,null);
        }
        private void btnSaveReturnBuy_Click(object sender, EventArgs e)
        {
            mnuSaveReturnInvoiceBuy_Click(sender, null);
        }
        #endregion
        protected override void Dispose(bool disposing)
        {
            // Releases the container only on an explicit dispose, not from a finalizer, and only
            // once it exists; base.Dispose runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Edit
        /// <summary>
        /// frmInvoice receives the invoice kind in its constructor and the mode as the enum name
        /// string in Tag, e.g. Edit_Mode becomes "Edit_Mode". Code reading Tag must therefore
        /// compare strings, not enum values.
        /// </summary>
        private void mnuEditInvoiceSales_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(Invoice_And_PayReceipt_Type.Sell);
            frm.lblTitr.Text = "اصلاح فـاکـتـور فــروش";
            frm.Tag = Document_Type.Edit_Mode.ToString();
            frm.Show();
        }
        private void mnuEditPreInvoice_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(Invoice_And_PayReceipt_Type.PreInvoice);
            frm.lblTitr.Text = "اصلاح پـیـش فـاکـتـور ";
            frm.Tag = Document_Type.Edit_Mode.ToString();
            frm.Show();
        }
        private void mnuEditInvoiceBuy_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(Invoice_And_PayReceipt_Type.Buye);
            frm.lblTitr.Text = "اصلاح فـاکـتـور خــریـد";
            frm.Tag = Document_Type.Edit_Mode.ToString();
            frm.Show();
        }
        private void mnuEditReturnInvoiceBuy_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(Invoice_And_PayReceipt_Type.Return_Buy);
            frm.lblTitr.Text = "اصلاح فـاکـتـور بـرگـشت از خـرید";
            frm.Tag = Document_Type.Edit_Mode.ToString();
            frm.Show();
        }
        private void mnuEditReturnInvoiceSales_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(Invoice_And_PayReceipt_Type.Return_Sell);
            frm.lblTitr.Text = "اصلاح فـاکـتـور بـرگـشت از فـروش";
            frm.Tag = Document_Type.Edit_Mode.ToString();
            frm.Show();
        }
        #endregion
        #region view
        /// <summary>
        /// View handlers mirror the edit ones and differ only in the title and the View_Mode string
        /// in Tag.
        /// </summary>
        private void mnuViewInvoiceSales_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(Invoice_And_PayReceipt_Type.Sell);
            frm.lblTitr.Text = "مـشـاهـده فـاکـتـور فـروش ";
            frm.Tag = Document_Type.View_Mode.ToString();
            frm.Show();
        }
        private void mnuViewPreInvoice_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(Invoice_And_PayReceipt_Type.PreInvoice);
            frm.lblTitr.Text = "مـشـاهـده پـیـش فـاکـتـور ";
            frm.Tag = Document_Type.View_Mode.ToString();
            frm.Show();
        }
        private void mnuViewInvoiceBuy_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(Invoice_And_PayReceipt_Type.Buye);
            frm.lblTitr.Text = "مـشـاهـده فـاکـتـور خـریـد ";
            frm.Tag = Document_Type.View_Mode.ToString();
            frm.Show();
        }
        private void mnuViewReturnInvoiceBuy_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(Invoice_And_PayReceipt_Type.Return_Buy);
            frm.lblTitr.Text = "مـشـاهـده فـاکـتـور بـرگـشـت از خـریـد ";
            frm.Tag = Document_Type.View_Mode.ToString();
            frm.Show();
        }
        private void mnuViewReturnInvoiceSales_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(Invoice_And_PayReceipt_Type.Return_Sell);
            frm.lblTitr.Text = "مـشـاهـده فـاکـتـور بـرگـشـت از فـروش";
            frm.Tag = Document_Type.View_Mode.ToString();
            frm.Show();
        }
        #endregion
        #region  Save
        /// <summary>
        /// The panel buttons forward to these handlers. Each opens a new window with no owner in
        /// Save_Mode, so repeated clicks open several invoice windows.
        /// </summary>
        private void mnuNewInvoiceSales_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(Invoice_And_PayReceipt_Type.Sell);
            frm.lblTitr.Text = "صدور فاکتور فـــــروش";
            frm.Tag = Document_Type.Save_Mode.ToString();
            frm.Show();
        }
        private void mnuSaveInvoiceBuy_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(Invoice_And_PayReceipt_Type.Buye);
            frm.lblTitr.Text = "صدور فاکتور خـــــرید";
            frm.Tag = Document_Type.Save_Mode.ToString();
            frm.Show();
        }
        private void mnuSavePreInvoice_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(Invoice_And_PayReceipt_Type.PreInvoice);
            frm.lblTitr.Text = "صدور پـیــش فـاکـتـور ";
            frm.Tag = Document_Type.Save_Mode.ToString();
            frm.Show();
        }
        private void mnuSaveReturnInvoiceBuy_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(Invoice_And_PayReceipt_Type.Return_Buy);
            frm.lblTitr.Text = "صدور فـاکـتـور برگشت از خرید";
            frm.Tag = Document_Type.Save_Mode.ToString();
            frm.Show();
        }
        private void mnuSaveReturnInvoiceSales_Click(object sender, EventArgs e)
        {
            frmInvoice frm = new frmInvoice(Invoice_And_PayReceipt_Type.Return_Sell);
            frm.lblTitr.Text = "صدور فـاکـتـور برگشت از فروش";
            frm.Tag = Document_Type.Save_Mode.ToString();
            frm.Show();
        }
        #endregion
        /// <summary>
        /// Opens the view-or-edit panel in edit mode and sets both its inner title label and its
        /// caption. Show(this) makes this panel the owner, so the new window stays above it and
        /// closes with it.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            frm_Panel_View_Or_Edit Frm = new frm_Panel_View_Or_Edit();
            Frm.Tag = Document_Type.Edit_Mode.ToString();
            Frm.LblTitr.Text = "اصلاح سند";

            Frm.Text = "اصلاح سند";
            Frm.Show(this);
        }
        /// <summary>
        /// Same panel in view mode; only the Tag string and the two titles differ from
        /// button2_Click.
        /// </summary>
        private void btn_view_Click(object sender, EventArgs e)
        {
            frm_Panel_View_Or_Edit Frm = new frm_Panel_View_Or_Edit();
            Frm.Tag = Document_Type.View_Mode.ToString();
            Frm.LblTitr.Text = "مشاهده سند";

            Frm.Text = "مشاهده سند";
            Frm.Show(this);
        }
        private void button4_Click(object sender, EventArgs e)
        {
            // Names Norrora.Forms.frmPayReceipt in full and sets DraftCostType but leaves Tag
            // unset, unlike btnSaveReceipt_Click; its button is created hidden.
            Norrora.Forms.frmPayReceipt frm = new Norrora.Forms.frmPayReceipt(EnumarationAccount.AccountNoeSanad.Daryaft)
            {
                DraftCostType = EnumarationAccount.Document_Type.Save_Mode
            };
            frm.lblTitrJaltelin.Text = "ثبت سند دریافت";
            frm.Show();
        }
        private void btnReport_Click(object sender, EventArgs e)
        {
            // Opens the report panel with no owner and no mode in Tag.
            frm_Panel_Account_Report frm = new frm_Panel_Account_Report();
            frm.Show();
        }
        #endregion
        #region Code Dizayner
        /// <summary>
        /// Passed to each Button constructor below; Dispose releases it only when disposing is
        /// true.
        /// </summary>
        System.ComponentModel.IContainer components;
        /// <summary>
        /// Layout is suspended while controls are built and added, then resumed without an
        /// immediate layout pass. Docking follows Controls order: label1, added after label2 and
        /// label3, docks first at the top (0 to 53), and label2 takes the next 2 pixels (53 to 55).
        /// label3 then fills the right edge below them, 379 - 55 = 324 pixels high. The 222x54
        /// buttons form columns at x = 344 and x = 122, with rows stepping by their height: 56,
        /// 110, 164, 218, 272, 326.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.btn_view = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnReport = new ObvaVo.Windows.Forms.Button(this.components);
            this.button1 = new ObvaVo.Windows.Forms.Button(this.components);
            this.button2 = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnCheck = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSaveReturnBuy = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnBank = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSavePay = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSaveReturnSell = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSaveSell = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSaveBuy = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSaveReceipt = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSavePreInvoice = new ObvaVo.Windows.Forms.Button(this.components);
            this.button4 = new ObvaVo.Windows.Forms.Button(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(244)))), ((int)(((byte)(233)))));
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(571, 53);
            this.label1.TabIndex = 48;
            this.label1.Text = "حـــــســــابـــداری";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Black;
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.Location = new System.Drawing.Point(0, 53);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(571, 2);
            this.label2.TabIndex = 51;
            this.label2.Text = "label2";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Black;
            this.label3.Dock = System.Windows.Forms.DockStyle.Right;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label3.Location = new System.Drawing.Point(566, 55);
            this.label3.Name = "label3";
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(5, 324);
            this.label3.TabIndex = 52;
            this.label3.Text = "label3";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btn_view
            // 
            this.btn_view.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btn_view.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btn_view.BackgroundImage = global::BellaVan.Properties.Resources.Moshahede_Blue;
            this.btn_view.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btn_view.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btn_view.FlatAppearance.BorderSize = 0;
            this.btn_view.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_view.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btn_view.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btn_view.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btn_view.Image_On_Focuse = global::BellaVan.Properties.Resources.Moshahede_Red;
            this.btn_view.Image_On_Lost_Focuse = global::BellaVan.Properties.Resources.Moshahede_Blue;
            this.btn_view.Location = new System.Drawing.Point(64, 58);
            this.btn_view.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btn_view.Name = "btn_view";
            this.btn_view.Size = new System.Drawing.Size(56, 223);
            this.btn_view.TabIndex = 12;
            this.btn_view.UseVisualStyleBackColor = true;
            this.btn_view.Click += new System.EventHandler(this.btn_view_Click);
            // 
            // btnReport
            // 
            this.btnReport.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnReport.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnReport.BackgroundImage = global::BellaVan.Properties.Resources.Report_Sub_Menu_Blue;
            this.btnReport.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnReport.FlatAppearance.BorderSize = 0;
            this.btnReport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReport.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnReport.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnReport.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnReport.Image_On_Focuse = global::BellaVan.Properties.Resources.Report_Sub_Menu_Red;
            this.btnReport.Image_On_Lost_Focuse = global::BellaVan.Properties.Resources.Report_Sub_Menu_Blue;
            this.btnReport.Location = new System.Drawing.Point(122, 326);
            this.btnReport.Name = "btnReport";
            this.btnReport.Size = new System.Drawing.Size(222, 54);
            this.btnReport.TabIndex = 11;
            this.btnReport.UseVisualStyleBackColor = true;
            this.btnReport.Click += new System.EventHandler(this.btnReport_Click);
            // 
            // button1
            // 
            this.button1.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button1.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button1.BackgroundImage = global::BellaVan.Properties.Resources.Enteghale_Kala_Blue;
            this.button1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button1.Enabled = false;
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Font = new System.Drawing.Font("Tahoma", 10F);
            this.button1.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button1.Image_On_Focuse = global::BellaVan.Properties.Resources.Enteghale_Kala_Red;
            this.button1.Image_On_Lost_Focuse = global::BellaVan.Properties.Resources.Enteghale_Kala_Blue;
            this.button1.Location = new System.Drawing.Point(122, 218);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(222, 54);
            this.button1.TabIndex = 9;
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button2.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button2.BackgroundImage = global::BellaVan.Properties.Resources.Eslahat_Blue;
            this.button2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button2.FlatAppearance.BorderSize = 0;
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.Font = new System.Drawing.Font("Tahoma", 10F);
            this.button2.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button2.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button2.Image_On_Focuse = global::BellaVan.Properties.Resources.Eslahat_Red;
            this.button2.Image_On_Lost_Focuse = global::BellaVan.Properties.Resources.Eslahat_Blue;
            this.button2.Location = new System.Drawing.Point(122, 272);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(222, 54);
            this.button2.TabIndex = 10;
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // btnCheck
            // 
            this.btnCheck.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCheck.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCheck.BackgroundImage = global::BellaVan.Properties.Resources.Check_Blue;
            this.btnCheck.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCheck.Enabled = false;
            this.btnCheck.FlatAppearance.BorderSize = 0;
            this.btnCheck.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCheck.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnCheck.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCheck.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCheck.Image_On_Focuse = global::BellaVan.Properties.Resources.Check_Red;
            this.btnCheck.Image_On_Lost_Focuse = global::BellaVan.Properties.Resources.Check_Blue;
            this.btnCheck.Location = new System.Drawing.Point(122, 164);
            this.btnCheck.Name = "btnCheck";
            this.btnCheck.Size = new System.Drawing.Size(222, 54);
            this.btnCheck.TabIndex = 8;
            this.btnCheck.UseVisualStyleBackColor = true;
            // 
            // btnSaveReturnBuy
            // 
            this.btnSaveReturnBuy.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReturnBuy.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReturnBuy.BackgroundImage = global::BellaVan.Properties.Resources.Return_Of_Buye_Blue;
            this.btnSaveReturnBuy.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveReturnBuy.FlatAppearance.BorderSize = 0;
            this.btnSaveReturnBuy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveReturnBuy.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveReturnBuy.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReturnBuy.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReturnBuy.Image_On_Focuse = global::BellaVan.Properties.Resources.Return_Of_Buye_Red;
            this.btnSaveReturnBuy.Image_On_Lost_Focuse = global::BellaVan.Properties.Resources.Return_Of_Buye_Blue;
            this.btnSaveReturnBuy.Location = new System.Drawing.Point(344, 326);
            this.btnSaveReturnBuy.Name = "btnSaveReturnBuy";
            this.btnSaveReturnBuy.Size = new System.Drawing.Size(222, 54);
            this.btnSaveReturnBuy.TabIndex = 5;
            this.btnSaveReturnBuy.UseVisualStyleBackColor = true;
            this.btnSaveReturnBuy.Click += new System.EventHandler(this.btnSaveReturnBuy_Click);
            // 
            // btnBank
            // 
            this.btnBank.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnBank.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnBank.BackgroundImage = global::BellaVan.Properties.Resources.Bank_Blue;
            this.btnBank.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBank.Enabled = false;
            this.btnBank.FlatAppearance.BorderSize = 0;
            this.btnBank.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBank.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnBank.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnBank.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnBank.Image_On_Focuse = global::BellaVan.Properties.Resources.Bank_Red;
            this.btnBank.Image_On_Lost_Focuse = global::BellaVan.Properties.Resources.Bank_Blue;
            this.btnBank.Location = new System.Drawing.Point(122, 110);
            this.btnBank.Name = "btnBank";
            this.btnBank.Size = new System.Drawing.Size(222, 54);
            this.btnBank.TabIndex = 7;
            this.btnBank.UseVisualStyleBackColor = true;
            // 
            // btnSavePay
            // 
            this.btnSavePay.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSavePay.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSavePay.BackgroundImage = global::BellaVan.Properties.Resources.Pay_Blue;
            this.btnSavePay.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSavePay.FlatAppearance.BorderSize = 0;
            this.btnSavePay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSavePay.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSavePay.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSavePay.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSavePay.Image_On_Focuse = global::BellaVan.Properties.Resources.Pay_Red;
            this.btnSavePay.Image_On_Lost_Focuse = global::BellaVan.Properties.Resources.Pay_Blue;
            this.btnSavePay.Location = new System.Drawing.Point(344, 218);
            this.btnSavePay.Name = "btnSavePay";
            this.btnSavePay.Size = new System.Drawing.Size(222, 54);
            this.btnSavePay.TabIndex = 3;
            this.btnSavePay.UseVisualStyleBackColor = true;
            this.btnSavePay.Click += new System.EventHandler(this.btnSavePay_Click);
            // 
            // btnSaveReturnSell
            // 
            this.btnSaveReturnSell.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReturnSell.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReturnSell.BackgroundImage = global::BellaVan.Properties.Resources.Return_Of_Sales_Blue;
            this.btnSaveReturnSell.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveReturnSell.FlatAppearance.BorderSize = 0;
            this.btnSaveReturnSell.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveReturnSell.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveReturnSell.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReturnSell.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReturnSell.Image_On_Focuse = global::BellaVan.Properties.Resources.Return_Of_Sales_Red;
            this.btnSaveReturnSell.Image_On_Lost_Focuse = global::BellaVan.Properties.Resources.Return_Of_Sales_Blue;
            this.btnSaveReturnSell.Location = new System.Drawing.Point(344, 272);
            this.btnSaveReturnSell.Name = "btnSaveReturnSell";
            this.btnSaveReturnSell.Size = new System.Drawing.Size(222, 54);
            this.btnSaveReturnSell.TabIndex = 4;
            this.btnSaveReturnSell.UseVisualStyleBackColor = true;
            this.btnSaveReturnSell.Click += new System.EventHandler(this.btnSaveReturnSell_Click);
            // 
            // btnSaveSell
            // 
            this.btnSaveSell.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveSell.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveSell.BackgroundImage = global::BellaVan.Properties.Resources.Sales_Blue;
            this.btnSaveSell.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveSell.FlatAppearance.BorderSize = 0;
            this.btnSaveSell.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveSell.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveSell.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveSell.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveSell.Image_On_Focuse = global::BellaVan.Properties.Resources.Sales_Red;
            this.btnSaveSell.Image_On_Lost_Focuse = global::BellaVan.Properties.Resources.Sales_Blue;
            this.btnSaveSell.Location = new System.Drawing.Point(344, 56);
            this.btnSaveSell.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnSaveSell.Name = "btnSaveSell";
            this.btnSaveSell.Size = new System.Drawing.Size(222, 54);
            this.btnSaveSell.TabIndex = 0;
            this.btnSaveSell.UseVisualStyleBackColor = true;
            this.btnSaveSell.Click += new System.EventHandler(this.btnSaveSell_Click);
            // 
            // btnSaveBuy
            // 
            this.btnSaveBuy.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveBuy.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveBuy.BackgroundImage = global::BellaVan.Properties.Resources.Buye_Blue;
            this.btnSaveBuy.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveBuy.FlatAppearance.BorderSize = 0;
            this.btnSaveBuy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveBuy.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveBuy.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveBuy.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveBuy.Image_On_Focuse = global::BellaVan.Properties.Resources.Buye_Red;
            this.btnSaveBuy.Image_On_Lost_Focuse = global::BellaVan.Properties.Resources.Buye_Blue;
            this.btnSaveBuy.Location = new System.Drawing.Point(344, 110);
            this.btnSaveBuy.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnSaveBuy.Name = "btnSaveBuy";
            this.btnSaveBuy.Size = new System.Drawing.Size(222, 54);
            this.btnSaveBuy.TabIndex = 1;
            this.btnSaveBuy.UseVisualStyleBackColor = true;
            this.btnSaveBuy.Click += new System.EventHandler(this.btnSaveBuy_Click);
            // 
            // btnSaveReceipt
            // 
            this.btnSaveReceipt.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReceipt.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReceipt.BackgroundImage = global::BellaVan.Properties.Resources.Receipt_Blue;
            this.btnSaveReceipt.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveReceipt.FlatAppearance.BorderSize = 0;
            this.btnSaveReceipt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveReceipt.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveReceipt.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReceipt.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReceipt.Image_On_Focuse = global::BellaVan.Properties.Resources.Receipt_Red;
            this.btnSaveReceipt.Image_On_Lost_Focuse = global::BellaVan.Properties.Resources.Receipt_Blue;
            this.btnSaveReceipt.Location = new System.Drawing.Point(344, 164);
            this.btnSaveReceipt.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnSaveReceipt.Name = "btnSaveReceipt";
            this.btnSaveReceipt.Size = new System.Drawing.Size(222, 54);
            this.btnSaveReceipt.TabIndex = 2;
            this.btnSaveReceipt.UseVisualStyleBackColor = true;
            this.btnSaveReceipt.Click += new System.EventHandler(this.btnSaveReceipt_Click);
            // 
            // btnSavePreInvoice
            // 
            this.btnSavePreInvoice.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSavePreInvoice.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSavePreInvoice.BackgroundImage = global::BellaVan.Properties.Resources.PishFactor_Blue;
            this.btnSavePreInvoice.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSavePreInvoice.FlatAppearance.BorderSize = 0;
            this.btnSavePreInvoice.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSavePreInvoice.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSavePreInvoice.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSavePreInvoice.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSavePreInvoice.Image_On_Focuse = global::BellaVan.Properties.Resources.PishFactor_Red;
            this.btnSavePreInvoice.Image_On_Lost_Focuse = global::BellaVan.Properties.Resources.PishFactor_Blue;
            this.btnSavePreInvoice.Location = new System.Drawing.Point(122, 56);
            this.btnSavePreInvoice.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnSavePreInvoice.Name = "btnSavePreInvoice";
            this.btnSavePreInvoice.Size = new System.Drawing.Size(222, 54);
            this.btnSavePreInvoice.TabIndex = 6;
            this.btnSavePreInvoice.UseVisualStyleBackColor = true;
            this.btnSavePreInvoice.Click += new System.EventHandler(this.btnSavePreInvoice_Click);
            // 
            // button4
            // 
            this.button4.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button4.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button4.Font = new System.Drawing.Font("Tahoma", 10F);
            this.button4.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button4.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button4.Image_On_Focuse = null;
            this.button4.Image_On_Lost_Focuse = null;
            this.button4.Location = new System.Drawing.Point(41, 303);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(75, 23);
            this.button4.TabIndex = 53;
            this.button4.Text = "button4";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Visible = false;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // frmAccountPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(244)))), ((int)(((byte)(233)))));
            this.ClientSize = new System.Drawing.Size(571, 379);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.btn_view);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnReport);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.btnCheck);
            this.Controls.Add(this.btnSaveReturnBuy);
            this.Controls.Add(this.btnBank);
            this.Controls.Add(this.btnSavePay);
            this.Controls.Add(this.btnSaveReturnSell);
            this.Controls.Add(this.btnSaveSell);
            this.Controls.Add(this.btnSaveBuy);
            this.Controls.Add(this.btnSaveReceipt);
            this.Controls.Add(this.btnSavePreInvoice);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(5, 8, 5, 8);
            this.Name = "frmAccountPanel";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "frmAccountPanel";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
