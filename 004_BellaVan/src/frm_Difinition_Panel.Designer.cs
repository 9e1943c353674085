namespace BellaVan
{
    partial class frm_Difinition_Panel
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Panel pnlHeaderText;
        private System.Windows.Forms.Label lblHeaderIcon;
        private System.Windows.Forms.Panel pnlHeaderAccent;
        private System.Windows.Forms.Panel pnlHeaderLine;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblSubtitle;
        private LoginField fldSearch;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.FlowLayoutPanel pnl;
        private System.Windows.Forms.Label lblNoResult;
        private DefinitionGroupHeader grpPeople;
        private DefinitionGroupHeader grpProducts;
        private DefinitionGroupHeader grpFinance;
        private DefinitionTile btnCustomer;
        private DefinitionTile btnSalesMan;
        private DefinitionTile btnInstaller;
        private DefinitionTile btnUser;
        private DefinitionTile btnProduct;
        private DefinitionTile btnProductGroup;
        private DefinitionTile btnUnit;
        private DefinitionTile btnRepository;
        private DefinitionTile btnStore;
        private DefinitionTile btnFactory;
        private DefinitionTile btnBankDefinition;
        private DefinitionTile btnCash;
        private DefinitionTile btnAcoountigCod;
        private DefinitionTile btnIdentity;
        private DefinitionTile btnLocation;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            pnlHeader = new System.Windows.Forms.Panel();
            pnlHeaderText = new System.Windows.Forms.Panel();
            lblHeaderIcon = new System.Windows.Forms.Label();
            pnlHeaderAccent = new System.Windows.Forms.Panel();
            pnlHeaderLine = new System.Windows.Forms.Panel();
            lblTitle = new System.Windows.Forms.Label();
            lblSubtitle = new System.Windows.Forms.Label();
            fldSearch = new LoginField();
            txtSearch = new System.Windows.Forms.TextBox();
            pnl = new System.Windows.Forms.FlowLayoutPanel();
            grpPeople = new DefinitionGroupHeader();
            btnCustomer = new DefinitionTile();
            btnSalesMan = new DefinitionTile();
            btnInstaller = new DefinitionTile();
            btnUser = new DefinitionTile();
            grpProducts = new DefinitionGroupHeader();
            btnProduct = new DefinitionTile();
            btnProductGroup = new DefinitionTile();
            btnUnit = new DefinitionTile();
            btnRepository = new DefinitionTile();
            btnStore = new DefinitionTile();
            btnFactory = new DefinitionTile();
            grpFinance = new DefinitionGroupHeader();
            btnBankDefinition = new DefinitionTile();
            btnCash = new DefinitionTile();
            btnAcoountigCod = new DefinitionTile();
            btnIdentity = new DefinitionTile();
            btnLocation = new DefinitionTile();
            lblNoResult = new System.Windows.Forms.Label();
            pnlHeader.SuspendLayout();
            pnlHeaderText.SuspendLayout();
            fldSearch.SuspendLayout();
            pnl.SuspendLayout();
            SuspendLayout();
            // 
            // pnlHeader
            // 
            pnlHeader.BackColor = System.Drawing.Color.White;
            pnlHeader.Controls.Add(fldSearch);
            pnlHeader.Controls.Add(pnlHeaderText);
            pnlHeader.Controls.Add(lblHeaderIcon);
            pnlHeader.Controls.Add(pnlHeaderAccent);
            pnlHeader.Controls.Add(pnlHeaderLine);
            pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            pnlHeader.Location = new System.Drawing.Point(0, 0);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Size = new System.Drawing.Size(876, 68);
            pnlHeader.TabIndex = 0;
            // 
            // pnlHeaderText
            // 
            pnlHeaderText.Controls.Add(lblSubtitle);
            pnlHeaderText.Controls.Add(lblTitle);
            pnlHeaderText.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlHeaderText.Location = new System.Drawing.Point(0, 0);
            pnlHeaderText.Name = "pnlHeaderText";
            pnlHeaderText.Padding = new System.Windows.Forms.Padding(16, 9, 0, 0);
            pnlHeaderText.Size = new System.Drawing.Size(812, 67);
            pnlHeaderText.TabIndex = 0;
            // 
            // lblSubtitle
            // 
            lblSubtitle.Dock = System.Windows.Forms.DockStyle.Top;
            lblSubtitle.Font = new System.Drawing.Font("Tahoma", 8.25F);
            lblSubtitle.ForeColor = System.Drawing.Color.FromArgb(100, 116, 139);
            lblSubtitle.Location = new System.Drawing.Point(16, 39);
            lblSubtitle.Name = "lblSubtitle";
            lblSubtitle.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            lblSubtitle.Size = new System.Drawing.Size(796, 20);
            lblSubtitle.TabIndex = 1;
            lblSubtitle.Text = "اطلاعات پایه را تعریف و ویرایش کنید   •   تایپ کنید تا جستجو شود   •   Enter باز کردن   •   Esc خروج";
            lblSubtitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTitle
            // 
            lblTitle.BackColor = System.Drawing.Color.Transparent;
            lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            lblTitle.Font = new System.Drawing.Font("Tahoma", 12.75F, System.Drawing.FontStyle.Bold);
            lblTitle.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            lblTitle.Location = new System.Drawing.Point(16, 9);
            lblTitle.Name = "lblTitle";
            lblTitle.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            lblTitle.Size = new System.Drawing.Size(796, 30);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "تعاریف";
            lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblHeaderIcon
            // 
            lblHeaderIcon.Dock = System.Windows.Forms.DockStyle.Right;
            lblHeaderIcon.Font = new System.Drawing.Font("Segoe MDL2 Assets", 20F);
            lblHeaderIcon.ForeColor = System.Drawing.Color.FromArgb(37, 99, 235);
            lblHeaderIcon.Location = new System.Drawing.Point(812, 0);
            lblHeaderIcon.Name = "lblHeaderIcon";
            lblHeaderIcon.Size = new System.Drawing.Size(60, 67);
            lblHeaderIcon.TabIndex = 1;
            lblHeaderIcon.Text = "\uE713";
            lblHeaderIcon.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlHeaderAccent
            // 
            pnlHeaderAccent.BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            pnlHeaderAccent.Dock = System.Windows.Forms.DockStyle.Right;
            pnlHeaderAccent.Location = new System.Drawing.Point(872, 0);
            pnlHeaderAccent.Name = "pnlHeaderAccent";
            pnlHeaderAccent.Size = new System.Drawing.Size(4, 67);
            pnlHeaderAccent.TabIndex = 2;
            // 
            // pnlHeaderLine
            // 
            pnlHeaderLine.BackColor = System.Drawing.Color.FromArgb(226, 232, 240);
            pnlHeaderLine.Dock = System.Windows.Forms.DockStyle.Bottom;
            pnlHeaderLine.Location = new System.Drawing.Point(0, 67);
            pnlHeaderLine.Name = "pnlHeaderLine";
            pnlHeaderLine.Size = new System.Drawing.Size(876, 1);
            pnlHeaderLine.TabIndex = 3;
            // 
            // fldSearch
            // 
            fldSearch.Controls.Add(txtSearch);
            fldSearch.Icon = LoginFieldIcon.Search;
            fldSearch.Location = new System.Drawing.Point(24, 13);
            fldSearch.Name = "fldSearch";
            fldSearch.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            fldSearch.Size = new System.Drawing.Size(280, 42);
            fldSearch.TabIndex = 2;
            // 
            // txtSearch
            // 
            txtSearch.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            txtSearch.Name = "txtSearch";
            txtSearch.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            txtSearch.TabIndex = 0;
            txtSearch.TextChanged += txtSearch_TextChanged;
            txtSearch.KeyDown += txtSearch_KeyDown;
            // 
            // pnl
            // 
            pnl.BackColor = System.Drawing.Color.FromArgb(241, 245, 249);
            pnl.Controls.Add(grpPeople);
            pnl.Controls.Add(btnCustomer);
            pnl.Controls.Add(btnSalesMan);
            pnl.Controls.Add(btnInstaller);
            pnl.Controls.Add(btnUser);
            pnl.Controls.Add(grpProducts);
            pnl.Controls.Add(btnProduct);
            pnl.Controls.Add(btnProductGroup);
            pnl.Controls.Add(btnUnit);
            pnl.Controls.Add(btnRepository);
            pnl.Controls.Add(btnStore);
            pnl.Controls.Add(btnFactory);
            pnl.Controls.Add(grpFinance);
            pnl.Controls.Add(btnBankDefinition);
            pnl.Controls.Add(btnCash);
            pnl.Controls.Add(btnAcoountigCod);
            pnl.Controls.Add(btnIdentity);
            pnl.Controls.Add(btnLocation);
            pnl.Controls.Add(lblNoResult);
            pnl.Dock = System.Windows.Forms.DockStyle.Fill;
            pnl.Location = new System.Drawing.Point(0, 84);
            pnl.Name = "pnl";
            pnl.Padding = new System.Windows.Forms.Padding(14, 4, 14, 16);
            pnl.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            pnl.Size = new System.Drawing.Size(876, 476);
            pnl.TabIndex = 1;
            // 
            // grpPeople
            // 
            grpPeople.AccentColor = System.Drawing.Color.FromArgb(37, 99, 235);
            pnl.SetFlowBreak(grpPeople, true);
            grpPeople.Name = "grpPeople";
            grpPeople.Size = new System.Drawing.Size(836, 34);
            grpPeople.TabStop = false;
            grpPeople.Text = "اشخاص و کاربران";
            // 
            // btnCustomer
            // 
            btnCustomer.AccentColor = System.Drawing.Color.FromArgb(37, 99, 235);
            btnCustomer.Description = "مشتریان، تأمین‌کنندگان و طرف حساب‌ها";
            btnCustomer.Glyph = "\uE716";
            btnCustomer.Name = "btnCustomer";
            btnCustomer.Size = new System.Drawing.Size(214, 78);
            btnCustomer.TabIndex = 0;
            btnCustomer.Text = "اشخاص";
            btnCustomer.Click += btnCustomer_Click;
            // 
            // btnSalesMan
            // 
            btnSalesMan.AccentColor = System.Drawing.Color.FromArgb(37, 99, 235);
            btnSalesMan.Description = "کارشناسان فروش و اطلاعات تماس";
            btnSalesMan.Glyph = "\uE77B";
            btnSalesMan.Name = "btnSalesMan";
            btnSalesMan.Size = new System.Drawing.Size(214, 78);
            btnSalesMan.TabIndex = 1;
            btnSalesMan.Text = "کارشناس فروش";
            btnSalesMan.Click += btnSalesMan_Click;
            // 
            // btnInstaller
            // 
            btnInstaller.AccentColor = System.Drawing.Color.FromArgb(37, 99, 235);
            btnInstaller.Description = "نصاب‌ها و اطلاعات تماس آن‌ها";
            btnInstaller.Glyph = "\uE90F";
            btnInstaller.Name = "btnInstaller";
            btnInstaller.Size = new System.Drawing.Size(214, 78);
            btnInstaller.TabIndex = 2;
            btnInstaller.Text = "نصاب";
            btnInstaller.Click += btnInstaller_Click;
            // 
            // btnUser
            // 
            btnUser.AccentColor = System.Drawing.Color.FromArgb(37, 99, 235);
            btnUser.Description = "کاربران نرم‌افزار، رمز و سطح دسترسی";
            btnUser.Glyph = "\uE7EF";
            btnUser.Name = "btnUser";
            btnUser.Size = new System.Drawing.Size(214, 78);
            btnUser.TabIndex = 3;
            btnUser.Text = "کاربر";
            btnUser.Click += btnUser_Click;
            // 
            // grpProducts
            // 
            grpProducts.AccentColor = System.Drawing.Color.FromArgb(5, 150, 105);
            pnl.SetFlowBreak(grpProducts, true);
            grpProducts.Name = "grpProducts";
            grpProducts.Size = new System.Drawing.Size(836, 34);
            grpProducts.TabStop = false;
            grpProducts.Text = "کالا و انبار";
            // 
            // btnProduct
            // 
            btnProduct.AccentColor = System.Drawing.Color.FromArgb(5, 150, 105);
            btnProduct.Description = "کالاها، قیمت و مشخصات";
            btnProduct.Glyph = "\uE719";
            btnProduct.Name = "btnProduct";
            btnProduct.Size = new System.Drawing.Size(214, 78);
            btnProduct.TabIndex = 4;
            btnProduct.Text = "کالا";
            btnProduct.Click += btnProduct_Click;
            // 
            // btnProductGroup
            // 
            btnProductGroup.AccentColor = System.Drawing.Color.FromArgb(5, 150, 105);
            btnProductGroup.Description = "دسته‌بندی کالاها";
            btnProductGroup.Glyph = "\uE8F1";
            btnProductGroup.Name = "btnProductGroup";
            btnProductGroup.Size = new System.Drawing.Size(214, 78);
            btnProductGroup.TabIndex = 5;
            btnProductGroup.Text = "گروه کالایی";
            btnProductGroup.Visible = false;
            btnProductGroup.Click += btnProductGroup_Click;
            // 
            // btnUnit
            // 
            btnUnit.AccentColor = System.Drawing.Color.FromArgb(5, 150, 105);
            btnUnit.Description = "عدد، کیلوگرم، متر و ...";
            btnUnit.Glyph = "\uED5E";
            btnUnit.Name = "btnUnit";
            btnUnit.Size = new System.Drawing.Size(214, 78);
            btnUnit.TabIndex = 6;
            btnUnit.Text = "واحد کالا";
            btnUnit.Click += btnUnit_Click;
            // 
            // btnRepository
            // 
            btnRepository.AccentColor = System.Drawing.Color.FromArgb(5, 150, 105);
            btnRepository.Description = "انبارهای نگهداری کالا";
            btnRepository.Glyph = "\uE7B8";
            btnRepository.Name = "btnRepository";
            btnRepository.Size = new System.Drawing.Size(214, 78);
            btnRepository.TabIndex = 7;
            btnRepository.Text = "انبار";
            btnRepository.Click += btnRepository_Click;
            // 
            // btnStore
            // 
            btnStore.AccentColor = System.Drawing.Color.FromArgb(5, 150, 105);
            btnStore.Description = "شعبه‌ها و دفاتر فروش";
            btnStore.Glyph = "\uE80F";
            btnStore.Name = "btnStore";
            btnStore.Size = new System.Drawing.Size(214, 78);
            btnStore.TabIndex = 8;
            btnStore.Text = "دفتر فروش";
            btnStore.Click += btnStore_Click;
            // 
            // btnFactory
            // 
            btnFactory.AccentColor = System.Drawing.Color.FromArgb(5, 150, 105);
            btnFactory.Description = "شرکت‌های تولیدکننده و خدمات پس از فروش";
            btnFactory.Glyph = "\uE821";
            btnFactory.Name = "btnFactory";
            btnFactory.Size = new System.Drawing.Size(214, 78);
            btnFactory.TabIndex = 9;
            btnFactory.Text = "شرکت";
            btnFactory.Visible = false;
            btnFactory.Click += btnFactory_Click;
            // 
            // grpFinance
            // 
            grpFinance.AccentColor = System.Drawing.Color.FromArgb(124, 58, 237);
            pnl.SetFlowBreak(grpFinance, true);
            grpFinance.Name = "grpFinance";
            grpFinance.Size = new System.Drawing.Size(836, 34);
            grpFinance.TabStop = false;
            grpFinance.Text = "مالی و حسابداری";
            // 
            // btnBankDefinition
            // 
            btnBankDefinition.AccentColor = System.Drawing.Color.FromArgb(124, 58, 237);
            btnBankDefinition.Description = "بانک‌ها و حساب‌های بانکی";
            btnBankDefinition.Glyph = "\uE825";
            btnBankDefinition.Name = "btnBankDefinition";
            btnBankDefinition.Size = new System.Drawing.Size(214, 78);
            btnBankDefinition.TabIndex = 10;
            btnBankDefinition.Text = "بانک";
            btnBankDefinition.Click += btnBankDefinition_Click;
            // 
            // btnCash
            // 
            btnCash.AccentColor = System.Drawing.Color.FromArgb(124, 58, 237);
            btnCash.Description = "صندوق‌های دریافت و پرداخت نقدی";
            btnCash.Glyph = "\uE8C7";
            btnCash.Name = "btnCash";
            btnCash.Size = new System.Drawing.Size(214, 78);
            btnCash.TabIndex = 11;
            btnCash.Text = "صندوق";
            btnCash.Click += btnCash_Click;
            // 
            // btnAcoountigCod
            // 
            btnAcoountigCod.AccentColor = System.Drawing.Color.FromArgb(124, 58, 237);
            btnAcoountigCod.Description = "سرفصل‌ها و کدهای حساب";
            btnAcoountigCod.Glyph = "\uE943";
            btnAcoountigCod.Name = "btnAcoountigCod";
            btnAcoountigCod.Size = new System.Drawing.Size(214, 78);
            btnAcoountigCod.TabIndex = 12;
            btnAcoountigCod.Text = "کدینگ حسابداری";
            btnAcoountigCod.Click += btnAcoountigCod_Click;
            // 
            // btnIdentity
            // 
            btnIdentity.AccentColor = System.Drawing.Color.FromArgb(124, 58, 237);
            btnIdentity.Description = "عنوان پیش از نام: آقای، خانم، شرکت و ...";
            btnIdentity.Glyph = "\uE8CB";
            btnIdentity.Name = "btnIdentity";
            btnIdentity.Size = new System.Drawing.Size(214, 78);
            btnIdentity.TabIndex = 13;
            btnIdentity.Text = "ماهیت حساب";
            btnIdentity.Click += btnIdentity_Click;
            // 
            // btnLocation
            // 
            btnLocation.AccentColor = System.Drawing.Color.FromArgb(124, 58, 237);
            btnLocation.Description = "حساب‌های تفصیلی شناور";
            btnLocation.Glyph = "\uE8EC";
            btnLocation.Name = "btnLocation";
            btnLocation.Size = new System.Drawing.Size(214, 78);
            btnLocation.TabIndex = 14;
            btnLocation.Text = "حساب‌های شناور";
            btnLocation.Click += btnLocation_Click;
            // 
            // lblNoResult
            // 
            lblNoResult.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblNoResult.ForeColor = System.Drawing.Color.FromArgb(100, 116, 139);
            lblNoResult.Margin = new System.Windows.Forms.Padding(6, 40, 6, 0);
            lblNoResult.Name = "lblNoResult";
            lblNoResult.Size = new System.Drawing.Size(836, 40);
            lblNoResult.TabIndex = 99;
            lblNoResult.Text = "موردی یافت نشد.";
            lblNoResult.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblNoResult.Visible = false;
            // 
            // frm_Difinition_Panel
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            BackColor = System.Drawing.Color.FromArgb(241, 245, 249);
            ClientSize = new System.Drawing.Size(876, 560);
            CloseFormWithEsc = true;
            Controls.Add(pnl);
            Controls.Add(pnlHeader);
            Font = new System.Drawing.Font("Vazir", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            FormType = ObvaVo.Windows.Enumaration.FormType.AddUpdateWithHelp;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frm_Difinition_Panel";
            Text = "تعاریف";
            Load += frm_Difinition_Panel_Load;
            KeyPress += frm_Difinition_Panel_KeyPress;
            pnlHeader.ResumeLayout(false);
            pnlHeaderText.ResumeLayout(false);
            fldSearch.ResumeLayout(false);
            fldSearch.PerformLayout();
            pnl.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
