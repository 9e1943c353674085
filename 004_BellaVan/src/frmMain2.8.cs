/*
 * Sets up the buttons, news grid, note editor toolbar and phone-book grid on the main form, and
 * wires their click handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace BellaVan
{
	public partial class frmMain2 : frmJaltelin
	{
		/// <summary>
		/// Grid columns are created locally and added to each grid's template in display order.
		/// </summary>
		private void InitializeComponentPart5()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmMain2));
			GridViewTextBoxColumn col_NewsID = new GridViewTextBoxColumn();
			GridViewDateTimeColumn col_NewsStartDate = new GridViewDateTimeColumn();
			GridViewTextBoxColumn col_NewsIsuImportance = new GridViewTextBoxColumn();
			GridViewTextBoxColumn col_NewsHeader = new GridViewTextBoxColumn();
			GridViewTextBoxColumn col_NewsDestination = new GridViewTextBoxColumn();
			GridViewCheckBoxColumn col_Read = new GridViewCheckBoxColumn();
			GridViewTextBoxColumn col_NewsText = new GridViewTextBoxColumn();
			Telerik.WinControls.Data.SortDescriptor sortDescriptor3 = new Telerik.WinControls.Data.SortDescriptor();
			GridViewTextBoxColumn col_CustomerCode = new GridViewTextBoxColumn();
			GridViewTextBoxColumn col_BoxCode = new GridViewTextBoxColumn();
			GridViewTextBoxColumn col_CustomerName = new GridViewTextBoxColumn();
			GridViewTextBoxColumn col_CustomerId = new GridViewTextBoxColumn();
			GridViewTextBoxColumn col_CustomerMob = new GridViewTextBoxColumn();
			GridViewTextBoxColumn col_CustomerTel = new GridViewTextBoxColumn();
			GridViewTextBoxColumn col_CustomerAddress = new GridViewTextBoxColumn();
			GridViewTextBoxColumn col_CustomerEmail = new GridViewTextBoxColumn();
			GridViewTextBoxColumn col_CustomerUrl = new GridViewTextBoxColumn();
			Telerik.WinControls.Data.SortDescriptor sortDescriptor4 = new Telerik.WinControls.Data.SortDescriptor();
			// 
			// btnService
			// 
			btnService.Back_Color_On_Focuse = System.Drawing.Color.Empty;
			btnService.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnService.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			btnService.Cursor = System.Windows.Forms.Cursors.Hand;
			btnService.FlatAppearance.BorderSize = 0;
			btnService.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			btnService.Font = new System.Drawing.Font("Tahoma", 10F);
			btnService.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
			btnService.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnService.Image_On_Focuse = null;
			btnService.Image_On_Lost_Focuse = null;
			btnService.Location = new System.Drawing.Point(0, 222);
			btnService.Name = "btnService";
			btnService.Size = new System.Drawing.Size(288, 54);
			btnService.TabIndex = 30;
			btnService.UseVisualStyleBackColor = true;
			btnService.Click += new EventHandler(btnService_Click);
			btnSaveBuy1.Back_Color_On_Focuse = System.Drawing.Color.Empty;
			btnSaveBuy1.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnSaveBuy1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			btnSaveBuy1.Cursor = System.Windows.Forms.Cursors.Hand;
			btnSaveBuy1.FlatAppearance.BorderSize = 0;
			btnSaveBuy1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			btnSaveBuy1.Font = new System.Drawing.Font("Tahoma", 10F);
			btnSaveBuy1.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
			btnSaveBuy1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnSaveBuy1.Image_On_Focuse = null;
			btnSaveBuy1.Image_On_Lost_Focuse = null;
			btnSaveBuy1.Location = new System.Drawing.Point(317, 60);
			btnSaveBuy1.Name = "btnSaveBuy1";
			btnSaveBuy1.Size = new System.Drawing.Size(219, 54);
			btnSaveBuy1.TabIndex = 1;
			btnSaveBuy1.UseVisualStyleBackColor = true;
			btnSaveBuy1.Click += new EventHandler(btnSaveBuy_Click);
			btnSaveReturnBuy.Back_Color_On_Focuse = System.Drawing.Color.Empty;
			btnSaveReturnBuy.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnSaveReturnBuy.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			btnSaveReturnBuy.Cursor = System.Windows.Forms.Cursors.Hand;
			btnSaveReturnBuy.FlatAppearance.BorderSize = 0;
			btnSaveReturnBuy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			btnSaveReturnBuy.Font = new System.Drawing.Font("Tahoma", 10F);
			btnSaveReturnBuy.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
			btnSaveReturnBuy.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnSaveReturnBuy.Image_On_Focuse = null;
			btnSaveReturnBuy.Image_On_Lost_Focuse = null;
			btnSaveReturnBuy.Location = new System.Drawing.Point(56, 133);
			btnSaveReturnBuy.Name = "btnSaveReturnBuy";
			btnSaveReturnBuy.Size = new System.Drawing.Size(219, 54);
			btnSaveReturnBuy.TabIndex = 4;
			btnSaveReturnBuy.UseVisualStyleBackColor = true;
			btnSaveReturnBuy.Click += new EventHandler(btnSaveReturnBuy_Click);
			btnAccounting.Back_Color_On_Focuse = System.Drawing.Color.Empty;
			btnAccounting.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnAccounting.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			btnAccounting.Cursor = System.Windows.Forms.Cursors.Hand;
			btnAccounting.FlatAppearance.BorderSize = 0;
			btnAccounting.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			btnAccounting.Font = new System.Drawing.Font("Tahoma", 15F);
			btnAccounting.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
			btnAccounting.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnAccounting.ForeColor = System.Drawing.Color.White;
			btnAccounting.Image_On_Focuse = null;
			btnAccounting.Image_On_Lost_Focuse = null;
			btnAccounting.Location = new System.Drawing.Point(0, 60);
			btnAccounting.Name = "btnAccounting";
			btnAccounting.Size = new System.Drawing.Size(288, 54);
			btnAccounting.TabIndex = 27;
			btnAccounting.UseVisualStyleBackColor = true;
			btnAccounting.Click += new EventHandler(btnAccounting_Click);
			btnSavePay1.Back_Color_On_Focuse = System.Drawing.Color.Empty;
			btnSavePay1.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnSavePay1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			btnSavePay1.Cursor = System.Windows.Forms.Cursors.Hand;
			btnSavePay1.FlatAppearance.BorderSize = 0;
			btnSavePay1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			btnSavePay1.Font = new System.Drawing.Font("Tahoma", 10F);
			btnSavePay1.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
			btnSavePay1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnSavePay1.Image_On_Focuse = null;
			btnSavePay1.Image_On_Lost_Focuse = null;
			btnSavePay1.Location = new System.Drawing.Point(337, 228);
			btnSavePay1.Name = "btnSavePay1";
			btnSavePay1.Size = new System.Drawing.Size(217, 54);
			btnSavePay1.TabIndex = 36;
			btnSavePay1.UseVisualStyleBackColor = true;
			btnSavePay1.Click += new EventHandler(btnSavePay_Click);
			btnSaveReceipt1.Back_Color_On_Focuse = System.Drawing.Color.Empty;
			btnSaveReceipt1.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnSaveReceipt1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			btnSaveReceipt1.Cursor = System.Windows.Forms.Cursors.Hand;
			btnSaveReceipt1.FlatAppearance.BorderSize = 0;
			btnSaveReceipt1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			btnSaveReceipt1.Font = new System.Drawing.Font("Tahoma", 10F);
			btnSaveReceipt1.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
			btnSaveReceipt1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnSaveReceipt1.Image_On_Focuse = null;
			btnSaveReceipt1.Image_On_Lost_Focuse = null;
			btnSaveReceipt1.Location = new System.Drawing.Point(172, 366);
			btnSaveReceipt1.Name = "btnSaveReceipt1";
			btnSaveReceipt1.Size = new System.Drawing.Size(217, 54);
			btnSaveReceipt1.TabIndex = 35;
			btnSaveReceipt1.UseVisualStyleBackColor = true;
			btnSaveReceipt1.Click += new EventHandler(btnSaveReceipt_Click);
			btnSaveReturnSell.Back_Color_On_Focuse = System.Drawing.Color.Empty;
			btnSaveReturnSell.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnSaveReturnSell.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			btnSaveReturnSell.Cursor = System.Windows.Forms.Cursors.Hand;
			btnSaveReturnSell.FlatAppearance.BorderSize = 0;
			btnSaveReturnSell.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			btnSaveReturnSell.Font = new System.Drawing.Font("Tahoma", 10F);
			btnSaveReturnSell.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
			btnSaveReturnSell.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnSaveReturnSell.Image_On_Focuse = null;
			btnSaveReturnSell.Image_On_Lost_Focuse = null;
			btnSaveReturnSell.Location = new System.Drawing.Point(331, 306);
			btnSaveReturnSell.Name = "btnSaveReturnSell";
			btnSaveReturnSell.Size = new System.Drawing.Size(219, 54);
			btnSaveReturnSell.TabIndex = 3;
			btnSaveReturnSell.UseVisualStyleBackColor = true;
			btnSaveReturnSell.Click += new EventHandler(btnSaveReturnSell_Click);
			btnSavePreInvoice.Back_Color_On_Focuse = System.Drawing.Color.Empty;
			btnSavePreInvoice.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnSavePreInvoice.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			btnSavePreInvoice.Cursor = System.Windows.Forms.Cursors.Hand;
			btnSavePreInvoice.FlatAppearance.BorderSize = 0;
			btnSavePreInvoice.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			btnSavePreInvoice.Font = new System.Drawing.Font("Tahoma", 10F);
			btnSavePreInvoice.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
			btnSavePreInvoice.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnSavePreInvoice.Image_On_Focuse = null;
			btnSavePreInvoice.Image_On_Lost_Focuse = null;
			btnSavePreInvoice.Location = new System.Drawing.Point(337, 120);
			btnSavePreInvoice.Name = "btnSavePreInvoice";
			btnSavePreInvoice.Size = new System.Drawing.Size(219, 54);
			btnSavePreInvoice.TabIndex = 2;
			btnSavePreInvoice.UseVisualStyleBackColor = true;
			btnSavePreInvoice.Click += new EventHandler(btnSavePreInvoice_Click);
			// 
			// label14
			// 
			label14.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			label14.AutoSize = true;
			label14.BackColor = System.Drawing.Color.Transparent;
			label14.Font = (new System.Drawing.Font("B Mitra", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178))));
			label14.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(227)))));
			label14.Location = new System.Drawing.Point(210, 34);
			label14.Name = "label14";
			label14.Opacity = 100;
			label14.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			label14.Size = new System.Drawing.Size(91, 35);
			label14.TabIndex = 35;
			label14.Text = "مدت گارانتی :";
			label14.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			label14.UseCompatibleTextRendering = true;
			// 
			// lblDateOfGaranty
			// 
			this.lblDateOfGaranty.BackColor = System.Drawing.Color.Transparent;
			this.lblDateOfGaranty.Font = (new System.Drawing.Font("B Mitra", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178))));
			this.lblDateOfGaranty.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
			this.lblDateOfGaranty.Location = new System.Drawing.Point(3, 41);
			this.lblDateOfGaranty.Name = "lblDateOfGaranty";
			this.lblDateOfGaranty.Opacity = 100;
			this.lblDateOfGaranty.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.lblDateOfGaranty.Size = new System.Drawing.Size(201, 26);
			this.lblDateOfGaranty.TabIndex = 36;
			this.lblDateOfGaranty.Text = "0 روز مانده";
			this.lblDateOfGaranty.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblDateOfGaranty.UseCompatibleTextRendering = true;
			// The guarantee's days: a soft lock is renewed by activating its renewed serial again, a hardware lock by its guarantee code.
			this.lblDateOfGaranty.Click += (s, e) => { if (BellaVan.Classes.clsSoftLock.Active) RenewSoftLock(); else ShowLockRenewal(); };
			// 
			// lblCustomerName
			// 
			lblCustomerName.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			lblCustomerName.BackColor = System.Drawing.Color.Transparent;
			lblCustomerName.Font = (new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178))));
			lblCustomerName.ForeColor = System.Drawing.Color.Black;
			lblCustomerName.Location = new System.Drawing.Point(47, 24);
			lblCustomerName.Name = "lblCustomerName";
			lblCustomerName.Opacity = 100;
			lblCustomerName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			lblCustomerName.Size = new System.Drawing.Size(233, 26);
			lblCustomerName.TabIndex = 26;
			lblCustomerName.Text = "---";
			lblCustomerName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			lblCustomerName.Visible = false;
			// 
			// label7
			// 
			label7.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			label7.AutoSize = true;
			label7.BackColor = System.Drawing.Color.Transparent;
			label7.Font = (new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178))));
			label7.ForeColor = System.Drawing.Color.Black;
			label7.Location = new System.Drawing.Point(262, 24);
			label7.Name = "label7";
			label7.Opacity = 100;
			label7.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			label7.Size = new System.Drawing.Size(69, 20);
			label7.TabIndex = 26;
			label7.Text = "نام مشترک :";
			label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			label7.Visible = false;
			// 
			// tabNews
			// 
			tabNews.BackColor = System.Drawing.Color.Black;
			tabNews.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			tabNews.Controls.Add(richNewsContent);
			tabNews.Controls.Add(grdNews);
			tabNews.Controls.Add(label3);
			tabNews.ImageKey = "news2-24.png";
			tabNews.Location = new System.Drawing.Point(4, 31);
			tabNews.Name = "tabNews";
			tabNews.Padding = new System.Windows.Forms.Padding(3);
			tabNews.Size = new System.Drawing.Size(771, 673);
			tabNews.TabIndex = 1;
			tabNews.Text = "اخبار";
			// 
			// richNewsContent
			// 
			richNewsContent.Dock = System.Windows.Forms.DockStyle.Fill;
			richNewsContent.Location = new System.Drawing.Point(3, 3);
			richNewsContent.Name = "richNewsContent";
			richNewsContent.Size = new System.Drawing.Size(240, 667);
			richNewsContent.TabIndex = 3;
			richNewsContent.Text = "";
			// 
			// grdNews
			// 
			grdNews.AutoSizeRows = true;
			grdNews.BackColor = System.Drawing.Color.Transparent;
			grdNews.Controls.Add(rad_News_Prog);
			grdNews.Dock = System.Windows.Forms.DockStyle.Right;
			grdNews.EnterKeyMode = Telerik.WinControls.UI.RadGridViewEnterKeyMode.EnterMovesToNextRow;
			grdNews.Font = (new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178))));
			grdNews.GroupExpandAnimationType = Telerik.WinControls.UI.GridExpandAnimationType.ExpandAndCollapse;
			grdNews.Location = new System.Drawing.Point(243, 3);
			grdNews.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			grdNews.MasterTemplate.AllowAddNewRow = false;
			grdNews.MasterTemplate.AllowDeleteRow = false;
			grdNews.MasterTemplate.AllowEditRow = false;
			grdNews.MasterTemplate.AutoGenerateColumns = false;
			grdNews.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
			col_NewsID.FieldName = "NewsID";
			col_NewsID.HeaderText = "clmNewsID";
			col_NewsID.IsVisible = false;
			col_NewsID.Name = "clmNewsID";
			col_NewsID.VisibleInColumnChooser = false;
			col_NewsID.Width = 331;
			col_NewsStartDate.FieldName = "NewsStartDate";
			col_NewsStartDate.HeaderText = "تاریخ خبر";
			col_NewsStartDate.Name = "clmNewsDate";
			col_NewsStartDate.Width = 135;
			col_NewsStartDate.WrapText = true;
			col_NewsIsuImportance.FieldName = "importanceName";
			col_NewsIsuImportance.HeaderText = "اهمیت خبر";
			col_NewsIsuImportance.Name = "clmNewsImportance";
			col_NewsIsuImportance.Width = 66;
			col_NewsIsuImportance.WrapText = true;
			col_NewsHeader.FieldName = "NewsHeader";
			col_NewsHeader.HeaderText = "عنوان خبر";
			col_NewsHeader.Name = "clmNewsTitle";
			col_NewsHeader.Width = 306;
			col_NewsHeader.WrapText = true;
			col_NewsDestination.FieldName = "NewsContact";
			col_NewsDestination.HeaderText = "مخاطب";
			col_NewsDestination.IsVisible = false;
			col_NewsDestination.Name = "clmNewsDestination";
			col_NewsDestination.Width = 100;
			col_NewsDestination.WrapText = true;
			col_Read.HeaderText = "خوانده شده";
			col_Read.IsVisible = false;
			col_Read.Name = "clmRead";
			col_Read.Width = 49;
			col_Read.WrapText = true;
			col_NewsText.FieldName = "NewsText";
			col_NewsText.HeaderText = "متن خبر";
			col_NewsText.IsVisible = false;
			col_NewsText.Name = "clmNewsContent";
			col_NewsText.Width = 45;
			grdNews.MasterTemplate.Columns.Add(col_NewsID);
			grdNews.MasterTemplate.Columns.Add(col_NewsStartDate);
			grdNews.MasterTemplate.Columns.Add(col_NewsIsuImportance);
			grdNews.MasterTemplate.Columns.Add(col_NewsHeader);
			grdNews.MasterTemplate.Columns.Add(col_NewsDestination);
			grdNews.MasterTemplate.Columns.Add(col_Read);
			grdNews.MasterTemplate.Columns.Add(col_NewsText);
			sortDescriptor3.PropertyName = "clmFactoryName";
			grdNews.MasterTemplate.SortDescriptors.AddRange(new Telerik.WinControls.Data.SortDescriptor[] {
			sortDescriptor3});
			grdNews.Name = "grdNews";
			grdNews.ReadOnly = true;
			grdNews.RootElement.AccessibleDescription = null;
			grdNews.RootElement.AccessibleName = null;
			grdNews.RootElement.ControlBounds = new System.Drawing.Rectangle(243, 3, 240, 150);
			grdNews.Size = new System.Drawing.Size(525, 667);
			grdNews.TabIndex = 1;
			grdNews.Text = "radGridView1";
			grdNews.CellFormatting += new Telerik.WinControls.UI.CellFormattingEventHandler(grdNews_CellFormatting);
			grdNews.CellClick += new Telerik.WinControls.UI.GridViewCellEventHandler(grdNews_CellClick);
			// 
			// rad_News_Prog
			// 
			rad_News_Prog.BackColor = System.Drawing.SystemColors.ControlLightLight;
			rad_News_Prog.Font = (new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178))));
			rad_News_Prog.Location = new System.Drawing.Point(137, 257);
			rad_News_Prog.Name = "rad_News_Prog";
			rad_News_Prog.RootElement.AccessibleDescription = null;
			rad_News_Prog.RootElement.AccessibleName = null;
			rad_News_Prog.RootElement.ControlBounds = new System.Drawing.Rectangle(137, 257, 130, 24);
			rad_News_Prog.ShowText = true;
			rad_News_Prog.Size = new System.Drawing.Size(220, 38);
			rad_News_Prog.TabIndex = 4;
			rad_News_Prog.Text = "در حال بارگذاری ...";
			rad_News_Prog.Visible = false;
			rad_News_Prog.WaitingStyle = Telerik.WinControls.Enumerations.WaitingBarStyles.Throbber;
			// 
			// label3
			// 
			label3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(210)))), ((int)(((byte)(239)))));
			label3.Font = (new System.Drawing.Font("2  Titr", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178))));
			label3.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			label3.Location = new System.Drawing.Point(3, 3);
			label3.Name = "label3";
			label3.Opacity = 0;
			label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			label3.Size = new System.Drawing.Size(296, 58);
			label3.TabIndex = 2;
			label3.Text = "متن خبر";
			label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			label3.Click += new System.EventHandler(label3_Click);
			// 
			// tabNote
			// 
			tabNote.Controls.Add(richNote);
			tabNote.Controls.Add(panel16);
			tabNote.Controls.Add(toolStrip1);
			tabNote.Controls.Add(panel5);
			tabNote.Controls.Add(panel3);
			tabNote.ImageIndex = 4;
			tabNote.Location = new System.Drawing.Point(4, 31);
			tabNote.Name = "tabNote";
			tabNote.Padding = new System.Windows.Forms.Padding(3);
			tabNote.Size = new System.Drawing.Size(771, 673);
			tabNote.TabIndex = 3;
			tabNote.Text = "یادداشت روزانه";
			tabNote.UseVisualStyleBackColor = true;
			// 
			// richNote
			// 
			richNote.Dock = System.Windows.Forms.DockStyle.Fill;
			richNote.Location = new System.Drawing.Point(3, 115);
			richNote.Name = "richNote";
			richNote.Size = new System.Drawing.Size(765, 506);
			richNote.TabIndex = 85;
			richNote.Text = "";
			// 
			// panel16
			// 
			panel16.BackColor = System.Drawing.Color.White;
			panel16.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			panel16.Controls.Add(label29);
			panel16.Controls.Add(label28);
			panel16.Controls.Add(btnfind);
			panel16.Controls.Add(label26);
			panel16.Controls.Add(txtfind);
			panel16.Controls.Add(comboBox1);
			panel16.Controls.Add(comsize);
			panel16.Dock = System.Windows.Forms.DockStyle.Top;
			panel16.Location = new System.Drawing.Point(3, 71);
			panel16.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			panel16.Name = "panel16";
			panel16.Size = new System.Drawing.Size(765, 44);
			panel16.TabIndex = 3;
			// 
			// label29
			// 
			label29.AutoSize = true;
			label29.Font = (new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178))));
			label29.Location = new System.Drawing.Point(269, 18);
			label29.Name = "label29";
			label29.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			label29.Size = new System.Drawing.Size(62, 13);
			label29.TabIndex = 88;
			label29.Text = "سایز فونت :";
			// 
			// label28
			// 
			label28.AutoSize = true;
			label28.Font = (new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178))));
			label28.Location = new System.Drawing.Point(426, 18);
			label28.Name = "label28";
			label28.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			label28.Size = new System.Drawing.Size(94, 13);
			label28.TabIndex = 87;
			label28.Text = "میزان بزرگ نمایی :";
			// 
			// btnfind
			// 
			btnfind.Font = (new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178))));
			btnfind.ForeColor = System.Drawing.Color.Red;
			btnfind.Location = new System.Drawing.Point(526, 13);
			btnfind.Name = "btnfind";
			btnfind.Size = new System.Drawing.Size(72, 23);
			btnfind.TabIndex = 6;
			btnfind.Text = "جستجو";
			btnfind.UseVisualStyleBackColor = true;
			btnfind.Click += new EventHandler(btnfind_Click);
			// 
			// label26
			// 
			label26.AutoSize = true;
			label26.Font = (new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178))));
			label26.Location = new System.Drawing.Point(733, 18);
			label26.Name = "label26";
			label26.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			label26.Size = new System.Drawing.Size(78, 13);
			label26.TabIndex = 5;
			label26.Text = "کلمه مورد نظر :";
			// 
			// txtfind
			// 
			txtfind.Font = (new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178))));
			txtfind.Location = new System.Drawing.Point(604, 15);
			txtfind.Name = "txtfind";
			txtfind.Size = new System.Drawing.Size(123, 21);
			txtfind.TabIndex = 3;
			// 
			// comboBox1
			// 
			comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBox1.FormattingEnabled = true;
			comboBox1.Items.AddRange(new object[] {
			"100%",
			"200%",
			"300%",
			"400%",
			"500%"});
			comboBox1.Location = new System.Drawing.Point(337, 13);
			comboBox1.Name = "comboBox1";
			comboBox1.Size = new System.Drawing.Size(83, 24);
			comboBox1.TabIndex = 4;
			comboBox1.SelectedIndexChanged += new EventHandler(comboBox1_SelectedIndexChanged);
			// 
			// comsize
			// 
			comsize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comsize.FormattingEnabled = true;
			comsize.Items.AddRange(new object[] {
			"2",
			"4",
			"8",
			"10",
			"12",
			"14",
			"15",
			"16",
			"18",
			"20",
			"22",
			"24",
			"28",
			"30",
			"32",
			"36",
			"48",
			"52",
			"64",
			"72"});
			comsize.Location = new System.Drawing.Point(206, 13);
			comsize.Name = "comsize";
			comsize.Size = new System.Drawing.Size(62, 24);
			comsize.TabIndex = 2;
			comsize.SelectedIndexChanged += new EventHandler(comsize_SelectedIndexChanged);
			// 
			// toolStrip1
			// 
			toolStrip1.BackColor = System.Drawing.Color.White;
			toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			toolundo,
			toolStripSeparator7,
			toolppview,
			toolprint,
			toolStripSeparator8,
			toolRA,
			toolCA,
			pLA,
			toolStripSeparator9,
			toolfind,
			toolStripSeparator10,
			toolcopy,
			toolcut,
			toolpaste,
			toolStripSeparator11,
			toolfontcolot,
			toolbackcolor,
			toolStripSeparator12,
			toolbold,
			toolunderline,
			toolitalic,
			btnFontName});
			toolStrip1.Location = new System.Drawing.Point(3, 40);
			toolStrip1.Name = "toolStrip1";
			toolStrip1.Size = new System.Drawing.Size(765, 31);
			toolStrip1.TabIndex = 2;
			toolStrip1.Text = "toolStrip1";
			// 
			// toolundo
			// 
			toolundo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			toolundo.Image = ((System.Drawing.Image)(resources.GetObject("toolundo.Image")));
			toolundo.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			toolundo.ImageTransparentColor = System.Drawing.Color.Magenta;
			toolundo.Name = "toolundo";
			toolundo.Size = new System.Drawing.Size(28, 28);
			toolundo.Text = "Undo";
			toolundo.Click += new EventHandler(toolundo_Click);
			// 
			// toolStripSeparator7
			// 
			toolStripSeparator7.Name = "toolStripSeparator7";
			toolStripSeparator7.Size = new System.Drawing.Size(6, 31);
			// 
			// toolppview
			// 
			toolppview.AutoSize = false;
			toolppview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			toolppview.Image = ((System.Drawing.Image)(resources.GetObject("toolppview.Image")));
			toolppview.ImageTransparentColor = System.Drawing.Color.Magenta;
			toolppview.Name = "toolppview";
			toolppview.Size = new System.Drawing.Size(23, 28);
			toolppview.Text = "printPreviewDialog";
			toolppview.Click += new EventHandler(toolppview_Click);
			// 
			// toolprint
			// 
			toolprint.AutoSize = false;
			toolprint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			toolprint.Image = ((System.Drawing.Image)(resources.GetObject("toolprint.Image")));
			toolprint.ImageTransparentColor = System.Drawing.Color.Magenta;
			toolprint.Name = "toolprint";
			toolprint.Size = new System.Drawing.Size(23, 28);
			toolprint.Text = "Print";
			toolprint.Click += new EventHandler(toolprint_Click);
			// 
			// toolStripSeparator8
			// 
			toolStripSeparator8.Name = "toolStripSeparator8";
			toolStripSeparator8.Size = new System.Drawing.Size(6, 31);
			// 
			// toolRA
			// 
			toolRA.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			toolRA.Image = ((System.Drawing.Image)(resources.GetObject("toolRA.Image")));
			toolRA.ImageTransparentColor = System.Drawing.Color.Magenta;
			toolRA.Name = "toolRA";
			toolRA.Size = new System.Drawing.Size(23, 28);
			toolRA.Text = "Align Right";
			toolRA.Click += new EventHandler(toolRA_Click);
			// 
			// toolCA
			// 
			toolCA.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			toolCA.Image = ((System.Drawing.Image)(resources.GetObject("toolCA.Image")));
			toolCA.ImageTransparentColor = System.Drawing.Color.Magenta;
			toolCA.Name = "toolCA";
			toolCA.Size = new System.Drawing.Size(23, 28);
			toolCA.Text = "Align Center";
			toolCA.Click += new EventHandler(toolCA_Click);
			// 
			// pLA
			// 
			pLA.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			pLA.Image = ((System.Drawing.Image)(resources.GetObject("pLA.Image")));
			pLA.ImageTransparentColor = System.Drawing.Color.Magenta;
			pLA.Name = "pLA";
			pLA.Size = new System.Drawing.Size(23, 28);
			pLA.Text = "Align Left";
			pLA.Click += new EventHandler(pLA_Click);
			// 
			// toolStripSeparator9
			// 
			toolStripSeparator9.Name = "toolStripSeparator9";
			toolStripSeparator9.Size = new System.Drawing.Size(6, 31);
			// 
			// toolfind
			// 
			toolfind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			toolfind.Image = ((System.Drawing.Image)(resources.GetObject("toolfind.Image")));
			toolfind.ImageTransparentColor = System.Drawing.Color.Magenta;
			toolfind.Name = "toolfind";
			toolfind.Size = new System.Drawing.Size(23, 28);
			toolfind.Text = "Find Text";
			toolfind.Click += new EventHandler(toolfind_Click);
			// 
			// toolStripSeparator10
			// 
			toolStripSeparator10.Name = "toolStripSeparator10";
			toolStripSeparator10.Size = new System.Drawing.Size(6, 31);
			// 
			// toolcopy
			// 
			toolcopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			toolcopy.Image = ((System.Drawing.Image)(resources.GetObject("toolcopy.Image")));
			toolcopy.ImageTransparentColor = System.Drawing.Color.Magenta;
			toolcopy.Name = "toolcopy";
			toolcopy.Size = new System.Drawing.Size(23, 28);
			toolcopy.Text = "Copy";
			// 
			// toolcut
			// 
			toolcut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			toolcut.Image = ((System.Drawing.Image)(resources.GetObject("toolcut.Image")));
			toolcut.ImageTransparentColor = System.Drawing.Color.Magenta;
			toolcut.Name = "toolcut";
			toolcut.Size = new System.Drawing.Size(23, 28);
			toolcut.Text = "Cut";
			// 
			// toolpaste
			// 
			toolpaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			toolpaste.Image = ((System.Drawing.Image)(resources.GetObject("toolpaste.Image")));
			toolpaste.ImageTransparentColor = System.Drawing.Color.Magenta;
			toolpaste.Name = "toolpaste";
			toolpaste.Size = new System.Drawing.Size(23, 28);
			toolpaste.Text = "Paste";
			// 
			// toolStripSeparator11
			// 
			toolStripSeparator11.Name = "toolStripSeparator11";
			toolStripSeparator11.Size = new System.Drawing.Size(6, 31);
			// 
			// toolfontcolot
			// 
			toolfontcolot.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			toolfontcolot.Image = ((System.Drawing.Image)(resources.GetObject("toolfontcolot.Image")));
			toolfontcolot.ImageTransparentColor = System.Drawing.Color.Magenta;
			toolfontcolot.Name = "toolfontcolot";
			toolfontcolot.Size = new System.Drawing.Size(23, 28);
			toolfontcolot.Text = "Text Color";
			toolfontcolot.Click += new EventHandler(toolfontcolot_Click);
			// 
			// toolbackcolor
			// 
			toolbackcolor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			toolbackcolor.Image = ((System.Drawing.Image)(resources.GetObject("toolbackcolor.Image")));
			toolbackcolor.ImageTransparentColor = System.Drawing.Color.Magenta;
			toolbackcolor.Name = "toolbackcolor";
			toolbackcolor.Size = new System.Drawing.Size(23, 28);
			toolbackcolor.Text = "Text Back color";
			toolbackcolor.Click += new EventHandler(toolbackcolor_Click);
			// 
			// toolStripSeparator12
			// 
			toolStripSeparator12.Name = "toolStripSeparator12";
			toolStripSeparator12.Size = new System.Drawing.Size(6, 31);
			// 
			// toolbold
			// 
			toolbold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			toolbold.Image = ((System.Drawing.Image)(resources.GetObject("toolbold.Image")));
			toolbold.ImageTransparentColor = System.Drawing.Color.Magenta;
			toolbold.Name = "toolbold";
			toolbold.Size = new System.Drawing.Size(23, 28);
			toolbold.Text = "Bold";
			toolbold.Click += new EventHandler(toolbold_Click);
			// 
			// toolunderline
			// 
			toolunderline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			toolunderline.Image = ((System.Drawing.Image)(resources.GetObject("toolunderline.Image")));
			toolunderline.ImageTransparentColor = System.Drawing.Color.Magenta;
			toolunderline.Name = "toolunderline";
			toolunderline.Size = new System.Drawing.Size(23, 28);
			toolunderline.Text = "Under Line";
			toolunderline.Click += new EventHandler(toolunderline_Click);
			// 
			// toolitalic
			// 
			toolitalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			toolitalic.Image = ((System.Drawing.Image)(resources.GetObject("toolitalic.Image")));
			toolitalic.ImageTransparentColor = System.Drawing.Color.Magenta;
			toolitalic.Name = "toolitalic";
			toolitalic.Size = new System.Drawing.Size(23, 28);
			toolitalic.Text = "Italic";
			toolitalic.Click += new EventHandler(toolitalic_Click);
			// 
			// btnFontName
			// 
			btnFontName.Font = (new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))));
			btnFontName.Image = ((System.Drawing.Image)(resources.GetObject("btnFontName.Image")));
			btnFontName.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			btnFontName.ImageTransparentColor = System.Drawing.Color.Magenta;
			btnFontName.Name = "btnFontName";
			btnFontName.Size = new System.Drawing.Size(95, 28);
			btnFontName.Text = "انتخاب فونت";
			btnFontName.Click += new EventHandler(btnFontName_Click);
			// 
			// panel5
			// 
			panel5.Controls.Add(tableLayoutPanel1);
			panel5.Dock = System.Windows.Forms.DockStyle.Bottom;
			panel5.Location = new System.Drawing.Point(3, 621);
			panel5.Name = "panel5";
			panel5.Size = new System.Drawing.Size(765, 49);
			panel5.TabIndex = 1;
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 4;
			tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 135F));
			tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 118F));
			tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			tableLayoutPanel1.Controls.Add(panel14, 1, 0);
			tableLayoutPanel1.Controls.Add(panel15, 2, 0);
			tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			tableLayoutPanel1.ForeColor = System.Drawing.Color.Black;
			tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 1;
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel1.Size = new System.Drawing.Size(765, 49);
			tableLayoutPanel1.TabIndex = 89;
			// 
			// panel14
			// 
			panel14.Controls.Add(btnSaveNote);
			panel14.Dock = System.Windows.Forms.DockStyle.Fill;
			panel14.Location = new System.Drawing.Point(377, 4);
			panel14.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			panel14.Name = "panel14";
			panel14.Size = new System.Drawing.Size(129, 41);
			panel14.TabIndex = 0;
			// 
			// btnSaveNote
			// 
			btnSaveNote.Back_Color_On_Focuse = System.Drawing.Color.Empty;
			btnSaveNote.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnSaveNote.Cursor = System.Windows.Forms.Cursors.Hand;
			btnSaveNote.Dock = System.Windows.Forms.DockStyle.Fill;
			btnSaveNote.FlatAppearance.BorderSize = 0;
			btnSaveNote.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			btnSaveNote.Font = new System.Drawing.Font("Tahoma", 10F);
			btnSaveNote.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
			btnSaveNote.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnSaveNote.Image_On_Focuse = null;
			btnSaveNote.Image_On_Lost_Focuse = null;
			btnSaveNote.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			btnSaveNote.Location = new System.Drawing.Point(0, 0);
			btnSaveNote.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			btnSaveNote.Name = "btnSaveNote";
			btnSaveNote.Size = new System.Drawing.Size(129, 41);
			btnSaveNote.TabIndex = 0;
			btnSaveNote.Text = "ثبت تغییرات";
			btnSaveNote.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			btnSaveNote.UseCompatibleTextRendering = true;
			btnSaveNote.UseVisualStyleBackColor = true;
			btnSaveNote.Click += new EventHandler(btnSaveNote_Click);
			// 
			// panel15
			// 
			panel15.Controls.Add(btnCancelNote);
			panel15.Dock = System.Windows.Forms.DockStyle.Fill;
			panel15.Location = new System.Drawing.Point(259, 4);
			panel15.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			panel15.Name = "panel15";
			panel15.Size = new System.Drawing.Size(112, 41);
			panel15.TabIndex = 0;
			// 
			// btnCancelNote
			// 
			btnCancelNote.Back_Color_On_Focuse = System.Drawing.Color.Empty;
			btnCancelNote.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnCancelNote.CausesValidation = false;
			btnCancelNote.Cursor = System.Windows.Forms.Cursors.Hand;
			btnCancelNote.Dock = System.Windows.Forms.DockStyle.Fill;
			btnCancelNote.FlatAppearance.BorderSize = 0;
			btnCancelNote.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			btnCancelNote.Font = new System.Drawing.Font("Tahoma", 10F);
			btnCancelNote.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
			btnCancelNote.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
			btnCancelNote.Image_On_Focuse = null;
			btnCancelNote.Image_On_Lost_Focuse = null;
			btnCancelNote.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			btnCancelNote.Location = new System.Drawing.Point(0, 0);
			btnCancelNote.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			btnCancelNote.Name = "btnCancelNote";
			btnCancelNote.Size = new System.Drawing.Size(112, 41);
			btnCancelNote.TabIndex = 0;
			btnCancelNote.Text = "منصرف";
			btnCancelNote.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			btnCancelNote.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			btnCancelNote.UseVisualStyleBackColor = true;
			// 
			// panel3
			// 
			panel3.Controls.Add(label22);
			panel3.Dock = System.Windows.Forms.DockStyle.Top;
			panel3.Location = new System.Drawing.Point(3, 3);
			panel3.Name = "panel3";
			panel3.Size = new System.Drawing.Size(765, 37);
			panel3.TabIndex = 0;
			// 
			// label22
			// 
			label22.BackColor = System.Drawing.Color.MistyRose;
			label22.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			label22.Dock = System.Windows.Forms.DockStyle.Fill;
			label22.Font = (new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178))));
			label22.ForeColor = System.Drawing.Color.Black;
			label22.Location = new System.Drawing.Point(0, 0);
			label22.Name = "label22";
			label22.Opacity = 100;
			label22.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			label22.Size = new System.Drawing.Size(765, 37);
			label22.TabIndex = 83;
			label22.Text = "متن مورد نظر را وارد کنید و جهت ثبت تغییرات ، ذخیره یادداشت را انتخاب نمایید.";
			label22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tabTelBook
			// 
			tabTelBook.Controls.Add(grdCustomerTel);
			tabTelBook.Controls.Add(panel13);
			tabTelBook.Controls.Add(panel12);
			tabTelBook.ImageKey = "address_book.png";
			tabTelBook.Location = new System.Drawing.Point(4, 31);
			tabTelBook.Name = "tabTelBook";
			tabTelBook.Padding = new System.Windows.Forms.Padding(3);
			tabTelBook.Size = new System.Drawing.Size(771, 673);
			tabTelBook.TabIndex = 4;
			tabTelBook.Text = "دفتر تلفن";
			tabTelBook.UseVisualStyleBackColor = true;
			// 
			// grdCustomerTel
			// 
			grdCustomerTel.BackColor = System.Drawing.SystemColors.ControlLightLight;
			grdCustomerTel.Controls.Add(lblSearchResult);
			grdCustomerTel.Dock = System.Windows.Forms.DockStyle.Fill;
			grdCustomerTel.Font = (new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178))));
			grdCustomerTel.Location = new System.Drawing.Point(3, 84);
			grdCustomerTel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			grdCustomerTel.MasterTemplate.AllowAddNewRow = false;
			grdCustomerTel.MasterTemplate.AllowDeleteRow = false;
			grdCustomerTel.MasterTemplate.AllowDragToGroup = false;
			grdCustomerTel.MasterTemplate.AllowEditRow = false;
			grdCustomerTel.MasterTemplate.AutoGenerateColumns = false;
			col_CustomerCode.FieldName = "CustomerCod";
			col_CustomerCode.HeaderText = "کد شخص";
			col_CustomerCode.IsVisible = false;
			col_CustomerCode.Name = "clmCustomerCod";
			col_CustomerCode.Width = 140;
			col_BoxCode.FieldName = "BoxCod";
			col_BoxCode.HeaderText = "کد بسته";
			col_BoxCode.IsVisible = false;
			col_BoxCode.Name = "clmBoxCode";
			col_BoxCode.Width = 100;
			col_CustomerName.FieldName = "CustomerName";
			col_CustomerName.HeaderText = "نام شخص";
			col_CustomerName.Name = "clmCustomerName";
			col_CustomerName.Width = 230;
			col_CustomerName.WrapText = true;
			col_CustomerId.FieldName = "CustomerID";
			col_CustomerId.HeaderText = "CustomerID";
			col_CustomerId.IsVisible = false;
			col_CustomerId.Name = "clmCustomerID";
			col_CustomerId.VisibleInColumnChooser = false;
			col_CustomerMob.FieldName = "CustomerMob";
			col_CustomerMob.HeaderText = "شماره همراه";
			col_CustomerMob.Name = "clmMob";
			col_CustomerMob.Width = 100;
			col_CustomerTel.FieldName = "CustomerTel";
			col_CustomerTel.HeaderText = "تلفن";
			col_CustomerTel.Name = "clmCustomerTel";
			col_CustomerTel.Width = 100;
			col_CustomerAddress.FieldName = "CustomerAddress";
			col_CustomerAddress.HeaderText = "آدرس";
			col_CustomerAddress.Name = "clmCustomerAddress";
			col_CustomerAddress.Width = 350;
			col_CustomerEmail.FieldName = "Email";
			col_CustomerEmail.HeaderText = "ایمیل";
			col_CustomerEmail.Name = "clmCustomerEmail";
			col_CustomerEmail.Width = 220;
			col_CustomerUrl.FieldName = "CustomerWebSiteAddress";
			col_CustomerUrl.HeaderText = "وب سایت";
			col_CustomerUrl.Name = "clmCustomerWebSiteAddress";
			col_CustomerUrl.Width = 100;
			grdCustomerTel.MasterTemplate.Columns.Add(col_CustomerCode);
			grdCustomerTel.MasterTemplate.Columns.Add(col_BoxCode);
			grdCustomerTel.MasterTemplate.Columns.Add(col_CustomerName);
			grdCustomerTel.MasterTemplate.Columns.Add(col_CustomerId);
			grdCustomerTel.MasterTemplate.Columns.Add(col_CustomerMob);
			grdCustomerTel.MasterTemplate.Columns.Add(col_CustomerTel);
			grdCustomerTel.MasterTemplate.Columns.Add(col_CustomerAddress);
			grdCustomerTel.MasterTemplate.Columns.Add(col_CustomerEmail);
			grdCustomerTel.MasterTemplate.Columns.Add(col_CustomerUrl);
			grdCustomerTel.MasterTemplate.EnableGrouping = false;
			sortDescriptor4.PropertyName = "clmFactoryName";
			grdCustomerTel.MasterTemplate.SortDescriptors.AddRange(new Telerik.WinControls.Data.SortDescriptor[] {
			sortDescriptor4});
			grdCustomerTel.Name = "grdCustomerTel";
			grdCustomerTel.RootElement.AccessibleDescription = null;
			grdCustomerTel.RootElement.AccessibleName = null;
			grdCustomerTel.RootElement.ControlBounds = new System.Drawing.Rectangle(3, 84, 240, 150);
			grdCustomerTel.Size = new System.Drawing.Size(765, 586);
			grdCustomerTel.TabIndex = 91;
			grdCustomerTel.Text = "radGridView1";
			grdCustomerTel.Click += new EventHandler(grdCustomerTel_Click);
			// 
			// lblSearchResult
			// 
			lblSearchResult.AutoSize = true;
			lblSearchResult.BackColor = System.Drawing.Color.Transparent;
			lblSearchResult.Font = (new System.Drawing.Font("2  Titr", 26.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178))));
			lblSearchResult.Location = new System.Drawing.Point(406, 140);
			lblSearchResult.Name = "lblSearchResult";
			lblSearchResult.Opacity = 0;
			lblSearchResult.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			lblSearchResult.Size = new System.Drawing.Size(233, 62);
			lblSearchResult.TabIndex = 1;
			lblSearchResult.Text = "موردی پیدا نشد.";
			lblSearchResult.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			lblSearchResult.Visible = false;
			// 
			// panel13
			// 
			panel13.Controls.Add(lblSearchInBox);
			panel13.Controls.Add(lblSearch);
			panel13.Controls.Add(txtCustomerSearch);
		}
	}
}
