/*
 * A fixed-size menu form whose buttons each open a new frmInvoice for one invoice kind, marked as
 * editing an existing document. Every wired handler follows the same sequence: it constructs
 * frmInvoice with an Invoice_And_PayReceipt_Type value, sets its lblTitr text, puts
 * Document_Type.اصلاح_سند into Tag as a string, shows it owned by this form, and then hides this
 * form.
 */
namespace BellaVan
{
    public class frm_Edit_Panel : frmJaltelin
    {
        /// <summary>
        /// Passed to each button's constructor, so Dispose releases those buttons with it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.Button btnSaveReturnBuy;
        private ObvaVo.Windows.Forms.Button btnBank;
        private ObvaVo.Windows.Forms.Button btnSavePay;
        private ObvaVo.Windows.Forms.Button btnSaveReturnSell;
        private ObvaVo.Windows.Forms.Button btnSaveSell;
        private ObvaVo.Windows.Forms.Button btnSaveBuy;
        private ObvaVo.Windows.Forms.Button btnSaveReceipt;
        private ObvaVo.Windows.Forms.Button btnSavePreInvoice;

        public frm_Edit_Panel()
        {
            this.InitializeComponent();
        }

        private void btnSaveSell_Click(object sender, System.EventArgs e)
        {
            // The constructor argument selects the invoice kind. The other handlers differ only in
            // this value and the title text.
            BellaVan.frmInvoice frmInvoice = new BellaVan.frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.فروش);
            frmInvoice.lblTitr.Text = "اصلاح فـاکـتـور فــروش";
            // Tag receives the enum member's name as text, not the enum value, so whatever reads
            // Tag gets a string.
            frmInvoice.Tag = ObvaVo.Windows.Enumaration.Document_Type.اصلاح_سند.ToString();
            // Show(this) makes this panel the owner of the new form. Hide keeps the panel alive
            // but invisible instead of closing it.
            frmInvoice.Show(this);
            this.Hide();
        }

        private void btnSaveBuy_Click(object sender, System.EventArgs e)
        {
            BellaVan.frmInvoice frmInvoice = new BellaVan.frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.خرید);
            frmInvoice.lblTitr.Text = "اصلاح فـاکـتـور خــریـد";
            frmInvoice.Tag = ObvaVo.Windows.Enumaration.Document_Type.اصلاح_سند.ToString();
            frmInvoice.Show(this);
            this.Hide();
        }

        private void btnSavePreInvoice_Click(object sender, System.EventArgs e)
        {
            BellaVan.frmInvoice frmInvoice = new BellaVan.frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.پیش_فاکتور_فروش);
            frmInvoice.lblTitr.Text = "اصلاح پـیـش فـاکـتـور ";
            frmInvoice.Tag = ObvaVo.Windows.Enumaration.Document_Type.اصلاح_سند.ToString();
            frmInvoice.Show(this);
            this.Hide();
        }

        private void btnSaveReturnSell_Click(object sender, System.EventArgs e)
        {
            BellaVan.frmInvoice frmInvoice = new BellaVan.frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.برگشت_فروش);
            frmInvoice.lblTitr.Text = "اصلاح فـاکـتـور بـرگـشت از فـروش";
            frmInvoice.Tag = ObvaVo.Windows.Enumaration.Document_Type.اصلاح_سند.ToString();
            frmInvoice.Show(this);
            this.Hide();
        }

        private void btnSaveReturnBuy_Click(object sender, System.EventArgs e)
        {
            BellaVan.frmInvoice frmInvoice = new BellaVan.frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.برگشت_خرید);
            frmInvoice.lblTitr.Text = "اصلاح فـاکـتـور بـرگـشت از خـرید";
            frmInvoice.Tag = ObvaVo.Windows.Enumaration.Document_Type.اصلاح_سند.ToString();
            frmInvoice.Show(this);
            this.Hide();
        }

        private void btnSaveReceipt_Click(object sender, System.EventArgs e)
        {
        }

        private void btnSavePay_Click(object sender, System.EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // components is only set by InitializeComponent. When disposing is false, managed
            // parts are left alone and only the base class runs.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The buttons are 222 by 54 and sit in two columns, at x 0 and x 222. Rows step by 54 from
        /// y 57, which is below the 53-pixel title and the 2-pixel black rule at y 53. For example,
        /// the last row starts at y 327 and ends at 327 + 54 = 381, the client height.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.btnSaveReturnBuy = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnBank = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSavePay = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSaveReturnSell = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSaveSell = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSaveBuy = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSaveReceipt = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSavePreInvoice = new ObvaVo.Windows.Forms.Button(this.components);
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Black;
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.Location = new System.Drawing.Point(0, 53);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(445, 2);
            this.label2.TabIndex = 64;
            this.label2.Text = "label2";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.FromArgb(248, 244, 233);
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(192, 64, 0);
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(445, 53);
            this.label1.TabIndex = 63;
            this.label1.Text = "اصــــلاح ســـنــد";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnSaveReturnBuy
            // 
            this.btnSaveReturnBuy.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReturnBuy.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReturnBuy.BackgroundImage = BellaVan.Properties.Resources.Return_Of_Buye_Blue;
            this.btnSaveReturnBuy.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveReturnBuy.FlatAppearance.BorderSize = 0;
            this.btnSaveReturnBuy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveReturnBuy.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveReturnBuy.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReturnBuy.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReturnBuy.Image_On_Focuse = BellaVan.Properties.Resources.Return_Of_Buye_Red;
            this.btnSaveReturnBuy.Image_On_Lost_Focuse = BellaVan.Properties.Resources.Return_Of_Buye_Blue;
            this.btnSaveReturnBuy.Location = new System.Drawing.Point(222, 327);
            this.btnSaveReturnBuy.Name = "btnSaveReturnBuy";
            this.btnSaveReturnBuy.Size = new System.Drawing.Size(222, 54);
            this.btnSaveReturnBuy.TabIndex = 78;
            this.btnSaveReturnBuy.UseVisualStyleBackColor = true;
            this.btnSaveReturnBuy.Click += new System.EventHandler(this.btnSaveReturnBuy_Click);
            // 
            // btnBank
            // 
            this.btnBank.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnBank.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnBank.BackgroundImage = BellaVan.Properties.Resources.Bank_Blue;
            this.btnBank.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBank.FlatAppearance.BorderSize = 0;
            this.btnBank.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBank.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnBank.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnBank.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnBank.Image_On_Focuse = BellaVan.Properties.Resources.Bank_Red;
            this.btnBank.Image_On_Lost_Focuse = BellaVan.Properties.Resources.Bank_Blue;
            this.btnBank.Location = new System.Drawing.Point(0, 111);
            this.btnBank.Name = "btnBank";
            this.btnBank.Size = new System.Drawing.Size(222, 54);
            this.btnBank.TabIndex = 80;
            this.btnBank.UseVisualStyleBackColor = true;
            // 
            // btnSavePay
            // 
            this.btnSavePay.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSavePay.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSavePay.BackgroundImage = BellaVan.Properties.Resources.Pay_Blue;
            this.btnSavePay.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSavePay.FlatAppearance.BorderSize = 0;
            this.btnSavePay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSavePay.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSavePay.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSavePay.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSavePay.Image_On_Focuse = BellaVan.Properties.Resources.Pay_Red;
            this.btnSavePay.Image_On_Lost_Focuse = BellaVan.Properties.Resources.Pay_Blue;
            this.btnSavePay.Location = new System.Drawing.Point(222, 219);
            this.btnSavePay.Name = "btnSavePay";
            this.btnSavePay.Size = new System.Drawing.Size(222, 54);
            this.btnSavePay.TabIndex = 79;
            this.btnSavePay.UseVisualStyleBackColor = true;
            this.btnSavePay.Click += new System.EventHandler(this.btnSavePay_Click);
            // 
            // btnSaveReturnSell
            // 
            this.btnSaveReturnSell.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReturnSell.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReturnSell.BackgroundImage = BellaVan.Properties.Resources.Return_Of_Sales_Blue;
            this.btnSaveReturnSell.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveReturnSell.FlatAppearance.BorderSize = 0;
            this.btnSaveReturnSell.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveReturnSell.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveReturnSell.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReturnSell.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReturnSell.Image_On_Focuse = BellaVan.Properties.Resources.Return_Of_Sales_Red;
            this.btnSaveReturnSell.Image_On_Lost_Focuse = BellaVan.Properties.Resources.Return_Of_Sales_Blue;
            this.btnSaveReturnSell.Location = new System.Drawing.Point(222, 273);
            this.btnSaveReturnSell.Name = "btnSaveReturnSell";
            this.btnSaveReturnSell.Size = new System.Drawing.Size(222, 54);
            this.btnSaveReturnSell.TabIndex = 77;
            this.btnSaveReturnSell.UseVisualStyleBackColor = true;
            this.btnSaveReturnSell.Click += new System.EventHandler(this.btnSaveReturnSell_Click);
            // 
            // btnSaveSell
            // 
            this.btnSaveSell.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveSell.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveSell.BackgroundImage = BellaVan.Properties.Resources.Sales_Blue;
            this.btnSaveSell.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveSell.FlatAppearance.BorderSize = 0;
            this.btnSaveSell.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveSell.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveSell.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveSell.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveSell.Image_On_Focuse = BellaVan.Properties.Resources.Sales_Red;
            this.btnSaveSell.Image_On_Lost_Focuse = BellaVan.Properties.Resources.Sales_Blue;
            this.btnSaveSell.Location = new System.Drawing.Point(222, 57);
            this.btnSaveSell.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnSaveSell.Name = "btnSaveSell";
            this.btnSaveSell.Size = new System.Drawing.Size(222, 54);
            this.btnSaveSell.TabIndex = 73;
            this.btnSaveSell.UseVisualStyleBackColor = true;
            this.btnSaveSell.Click += new System.EventHandler(this.btnSaveSell_Click);
            // 
            // btnSaveBuy
            // 
            this.btnSaveBuy.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveBuy.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveBuy.BackgroundImage = BellaVan.Properties.Resources.Buye_Blue;
            this.btnSaveBuy.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveBuy.FlatAppearance.BorderSize = 0;
            this.btnSaveBuy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveBuy.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveBuy.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveBuy.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveBuy.Image_On_Focuse = BellaVan.Properties.Resources.Buye_Red;
            this.btnSaveBuy.Image_On_Lost_Focuse = BellaVan.Properties.Resources.Buye_Blue;
            this.btnSaveBuy.Location = new System.Drawing.Point(222, 111);
            this.btnSaveBuy.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnSaveBuy.Name = "btnSaveBuy";
            this.btnSaveBuy.Size = new System.Drawing.Size(222, 54);
            this.btnSaveBuy.TabIndex = 74;
            this.btnSaveBuy.UseVisualStyleBackColor = true;
            this.btnSaveBuy.Click += new System.EventHandler(this.btnSaveBuy_Click);
            // 
            // btnSaveReceipt
            // 
            this.btnSaveReceipt.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReceipt.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReceipt.BackgroundImage = BellaVan.Properties.Resources.Receipt_Blue;
            this.btnSaveReceipt.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveReceipt.FlatAppearance.BorderSize = 0;
            this.btnSaveReceipt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveReceipt.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveReceipt.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReceipt.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveReceipt.Image_On_Focuse = BellaVan.Properties.Resources.Receipt_Red;
            this.btnSaveReceipt.Image_On_Lost_Focuse = BellaVan.Properties.Resources.Receipt_Blue;
            this.btnSaveReceipt.Location = new System.Drawing.Point(222, 165);
            this.btnSaveReceipt.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnSaveReceipt.Name = "btnSaveReceipt";
            this.btnSaveReceipt.Size = new System.Drawing.Size(222, 54);
            this.btnSaveReceipt.TabIndex = 76;
            this.btnSaveReceipt.UseVisualStyleBackColor = true;
            this.btnSaveReceipt.Click += new System.EventHandler(this.btnSaveReceipt_Click);
            // 
            // btnSavePreInvoice
            // 
            this.btnSavePreInvoice.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSavePreInvoice.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSavePreInvoice.BackgroundImage = BellaVan.Properties.Resources.PishFactor_Blue;
            this.btnSavePreInvoice.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSavePreInvoice.FlatAppearance.BorderSize = 0;
            this.btnSavePreInvoice.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSavePreInvoice.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSavePreInvoice.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSavePreInvoice.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSavePreInvoice.Image_On_Focuse = BellaVan.Properties.Resources.PishFactor_Red;
            this.btnSavePreInvoice.Image_On_Lost_Focuse = BellaVan.Properties.Resources.PishFactor_Blue;
            this.btnSavePreInvoice.Location = new System.Drawing.Point(0, 57);
            this.btnSavePreInvoice.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnSavePreInvoice.Name = "btnSavePreInvoice";
            this.btnSavePreInvoice.Size = new System.Drawing.Size(222, 54);
            this.btnSavePreInvoice.TabIndex = 75;
            this.btnSavePreInvoice.UseVisualStyleBackColor = true;
            this.btnSavePreInvoice.Click += new System.EventHandler(this.btnSavePreInvoice_Click);
            // 
            // frm_Edit_Panel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(445, 381);
            this.Controls.Add(this.btnSaveReturnBuy);
            this.Controls.Add(this.btnBank);
            this.Controls.Add(this.btnSavePay);
            this.Controls.Add(this.btnSaveReturnSell);
            this.Controls.Add(this.btnSaveSell);
            this.Controls.Add(this.btnSaveBuy);
            this.Controls.Add(this.btnSaveReceipt);
            this.Controls.Add(this.btnSavePreInvoice);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "frm_Edit_Panel";
            this.Text = "اصــــلاح ســـنــد";
            this.ResumeLayout(false);
        }
    }
}
