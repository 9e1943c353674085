/*
 * Sets the layout, fonts, colors and click handlers of the form's search bar, picture tab, thin
 * black border strips and right-docked menu buttons.
 */
using ObvaVo.Windows;
using StimulsoftPrinting;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Threading;
using ObvaVo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Timers;
using System.Drawing.Text;
using System.Security.Authentication;
using System.Data.SqlClient;
using System.Data.Entity;
using Label = System.Windows.Forms.Label;
using BellaVan.Properties;
#pragma warning disable 1591

namespace BellaVan
{
    public partial class frmMain2 : frmJaltelin
    {

        /// <summary>
        /// The Controls.Add order of the top-docked menu buttons sets their vertical order, and
        /// splitContainer2 starts with Panel2 collapsed.
        /// </summary>
        private void InitializeComponentPart6()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain2));
            // 
            // panel13
            // 
            this.panel13.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel13.Location = new System.Drawing.Point(3, 34);
            this.panel13.Name = "panel13";
            this.panel13.Size = new System.Drawing.Size(765, 50);
            this.panel13.TabIndex = 90;
            this.panel13.Paint += new System.Windows.Forms.PaintEventHandler(this.panel13_Paint);
            // 
            // lblSearchInBox
            // 
            this.lblSearchInBox.BackColor = System.Drawing.Color.Transparent;
            this.lblSearchInBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSearchInBox.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSearchInBox.ForeColor = System.Drawing.Color.Black;
            this.lblSearchInBox.Image = global::BellaVan.Properties.Resources.Search1;
            this.lblSearchInBox.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSearchInBox.Location = new System.Drawing.Point(67, 6);
            this.lblSearchInBox.Name = "lblSearchInBox";
            this.lblSearchInBox.Opacity = 0;
            this.lblSearchInBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblSearchInBox.Size = new System.Drawing.Size(137, 37);
            this.lblSearchInBox.TabIndex = 90;
            this.lblSearchInBox.Text = "جستجو در دفاتر ";
            this.lblSearchInBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblSearchInBox.Click += new System.EventHandler(this.lblSearchInBox_Click);
            // 
            // lblSearch
            // 
            this.lblSearch.BackColor = System.Drawing.Color.Transparent;
            this.lblSearch.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSearch.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSearch.ForeColor = System.Drawing.Color.Black;
            this.lblSearch.Image = global::BellaVan.Properties.Resources.Search;
            this.lblSearch.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSearch.Location = new System.Drawing.Point(210, 6);
            this.lblSearch.Name = "lblSearch";
            this.lblSearch.Opacity = 0;
            this.lblSearch.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblSearch.Size = new System.Drawing.Size(180, 37);
            this.lblSearch.TabIndex = 89;
            this.lblSearch.Text = "جستجو در لیست ادارات";
            this.lblSearch.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblSearch.Click += new System.EventHandler(this.lblSearch_Click);
            // 
            // txtCustomerSearch
            // 
            this.txtCustomerSearch.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtCustomerSearch.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtCustomerSearch.BackColor = System.Drawing.Color.White;
            this.txtCustomerSearch.DisableCopyAndPaste = false;
            this.txtCustomerSearch.DisablePasteString = false;
            this.txtCustomerSearch.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtCustomerSearch.ForeColor = System.Drawing.Color.DimGray;
            this.txtCustomerSearch.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtCustomerSearch.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.PersianCharacterOnly;
            this.txtCustomerSearch.Is_Require = false;
            this.txtCustomerSearch.Location = new System.Drawing.Point(396, 8);
            this.txtCustomerSearch.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtCustomerSearch.Name = "txtCustomerSearch";
            this.txtCustomerSearch.NullableText = "متن مورد جستجو";
            this.txtCustomerSearch.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtCustomerSearch.Size = new System.Drawing.Size(591, 33);
            this.txtCustomerSearch.TabIndex = 88;
            this.txtCustomerSearch.Text = "متن مورد جستجو";
            this.txtCustomerSearch.TextChanged += new System.EventHandler(this.txtCustomerSearch_TextChanged);
            // 
            // panel12
            // 
            this.panel12.Controls.Add(this.label27);
            this.panel12.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel12.Location = new System.Drawing.Point(3, 3);
            this.panel12.Name = "panel12";
            this.panel12.Size = new System.Drawing.Size(765, 31);
            this.panel12.TabIndex = 89;
            this.panel12.Visible = false;
            // 
            // label27
            // 
            this.label27.BackColor = System.Drawing.Color.MistyRose;
            this.label27.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label27.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label27.Font = new System.Drawing.Font("2  Titr", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label27.ForeColor = System.Drawing.Color.Black;
            this.label27.Location = new System.Drawing.Point(0, 0);
            this.label27.Name = "label27";
            this.label27.Opacity = 100;
            this.label27.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label27.Size = new System.Drawing.Size(765, 31);
            this.label27.TabIndex = 83;
            this.label27.Text = "جستجو در دفتر تلفن";
            this.label27.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label27.Visible = false;
            // 
            // tabPictureTemplate
            // 
            this.tabPictureTemplate.Controls.Add(this.lblLog);
            this.tabPictureTemplate.Controls.Add(this.picMain);
            this.tabPictureTemplate.ImageKey = "Pictures.png";
            this.tabPictureTemplate.Location = new System.Drawing.Point(4, 31);
            this.tabPictureTemplate.Name = "tabPictureTemplate";
            this.tabPictureTemplate.Padding = new System.Windows.Forms.Padding(3);
            this.tabPictureTemplate.Size = new System.Drawing.Size(771, 673);
            this.tabPictureTemplate.TabIndex = 0;
            this.tabPictureTemplate.Text = "قاب عکس";
            this.tabPictureTemplate.UseVisualStyleBackColor = true;
            // 
            // lblLog
            // 
            this.lblLog.BackColor = System.Drawing.Color.Transparent;
            this.lblLog.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblLog.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblLog.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblLog.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblLog.ForeColor = System.Drawing.Color.Black;
            this.lblLog.Location = new System.Drawing.Point(3, 647);
            this.lblLog.Name = "lblLog";
            this.lblLog.Opacity = 100;
            this.lblLog.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblLog.Size = new System.Drawing.Size(765, 23);
            this.lblLog.TabIndex = 43;
            this.lblLog.Text = "----";
            this.lblLog.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // picMain
            // 
            this.picMain.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picMain.BackgroundImage")));
            this.picMain.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.picMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picMain.Location = new System.Drawing.Point(3, 3);
            this.picMain.Name = "picMain";
            this.picMain.Size = new System.Drawing.Size(765, 667);
            this.picMain.TabIndex = SerialBodyHeight;
            this.picMain.TabStop = false;
            // 
            // button11
            // 
            this.button11.Location = new System.Drawing.Point(89, 76);
            this.button11.Name = "button11";
            this.button11.Size = new System.Drawing.Size(181, 87);
            this.button11.TabIndex = 51;
            this.button11.Text = "button11";
            this.button11.UseVisualStyleBackColor = true;
            this.button11.Visible = false;
            // 
            // button8
            // 
            this.button8.Location = new System.Drawing.Point(406, 217);
            this.button8.Name = "button8";
            this.button8.Size = new System.Drawing.Size(181, 87);
            this.button8.TabIndex = 46;
            this.button8.Text = "button8";
            this.button8.UseVisualStyleBackColor = true;
            this.button8.Visible = false;
            this.button8.Click += new System.EventHandler(this.button8_Click);
            // 
            // button1
            // 
            this.button1.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button1.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button1.Font = new System.Drawing.Font("Tahoma", 10F);
            this.button1.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button1.Image_On_Focuse = null;
            this.button1.Image_On_Lost_Focuse = null;
            this.button1.Location = new System.Drawing.Point(241, 140);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 45;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click_1);
            // 
            // label19
            // 
            this.label19.BackColor = System.Drawing.Color.Black;
            this.label19.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label19.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label19.Location = new System.Drawing.Point(3, 758);
            this.label19.Name = "label19";
            this.label19.Opacity = 100;
            this.label19.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label19.Size = new System.Drawing.Size(779, 3);
            this.label19.TabIndex = 41;
            this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label18
            // 
            this.label18.BackColor = System.Drawing.Color.Black;
            this.label18.Dock = System.Windows.Forms.DockStyle.Left;
            this.label18.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label18.Location = new System.Drawing.Point(0, 50);
            this.label18.Name = "label18";
            this.label18.Opacity = 100;
            this.label18.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label18.Size = new System.Drawing.Size(3, 711);
            this.label18.TabIndex = 40;
            this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label17
            // 
            this.label17.BackColor = System.Drawing.Color.Black;
            this.label17.Dock = System.Windows.Forms.DockStyle.Right;
            this.label17.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label17.Location = new System.Drawing.Point(782, 50);
            this.label17.Name = "label17";
            this.label17.Opacity = 100;
            this.label17.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label17.Size = new System.Drawing.Size(3, 711);
            this.label17.TabIndex = 39;
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label16
            // 
            this.label16.BackColor = System.Drawing.Color.Black;
            this.label16.Dock = System.Windows.Forms.DockStyle.Top;
            this.label16.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label16.Location = new System.Drawing.Point(0, 47);
            this.label16.Name = "label16";
            this.label16.Opacity = 100;
            this.label16.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label16.Size = new System.Drawing.Size(785, 3);
            this.label16.TabIndex = 38;
            this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlMenu
            // 
            this.pnlMenu.AutoScroll = true;
            this.pnlMenu.Controls.Add(this.splitContainer2);
            this.pnlMenu.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlMenu.Location = new System.Drawing.Point(785, 47);
            this.pnlMenu.Name = "pnlMenu";
            this.pnlMenu.Size = new System.Drawing.Size(227, 714);
            this.pnlMenu.TabIndex = 0;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.IsSplitterFixed = true;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.AllowDrop = true;
            this.splitContainer2.Panel1.AutoScroll = false;
            this.splitContainer2.Panel1.Controls.Add(this.button12);
            this.splitContainer2.Panel1.Controls.Add(this.btnTools);
            this.splitContainer2.Panel1.Controls.Add(this.btnSerialManegment);
            this.splitContainer2.Panel1.Controls.Add(this.btnEdit);
            this.splitContainer2.Panel1.Controls.Add(this.btnOtherFactor);
            this.splitContainer2.Panel1.Controls.Add(this.btnMenuReturnBuy);
            this.splitContainer2.Panel1.Controls.Add(this.btnMenuReturnSell);
            this.splitContainer2.Panel1.Controls.Add(this.btnDefinationAcc);
            this.splitContainer2.Panel1.Controls.Add(this.btnMenuProducts);
            this.splitContainer2.Panel1.Controls.Add(this.btnMenuPeople);
            this.splitContainer2.Panel1.Controls.Add(this.btnChek);
            this.splitContainer2.Panel1.Controls.Add(this.btnMenuAccounting);
            this.splitContainer2.Panel1.Controls.Add(this.btnBank);
            this.splitContainer2.Panel1.Controls.Add(this.btnReport);
            this.splitContainer2.Panel1.Controls.Add(this.btnSavePay);
            this.splitContainer2.Panel1.Controls.Add(this.btnSaveReceipt);
            this.splitContainer2.Panel1.Controls.Add(this.btnSaveBuy);
            this.splitContainer2.Panel1.Controls.Add(this.btnSaveSell);
            this.splitContainer2.Panel1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.BackColor = System.Drawing.Color.Transparent;
            this.splitContainer2.Panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.splitContainer2.Panel2.Controls.Add(this.btnExit1);
            this.splitContainer2.Panel2.Controls.Add(this.tableLayoutPanel2);
            this.splitContainer2.Panel2.Controls.Add(this.btnFindSerial);
            this.splitContainer2.Panel2.Controls.Add(this.btnReportExistSerial);
            this.splitContainer2.Panel2.Controls.Add(this.btnReportentryAndExitSerial);
            this.splitContainer2.Panel2.Controls.Add(this.btnReportExitSerial);
            this.splitContainer2.Panel2.Controls.Add(this.btnReportEntrySerial);
            this.splitContainer2.Panel2.Controls.Add(this.btnEditEntrySerial);
            this.splitContainer2.Panel2.Controls.Add(this.btnEditExitSerial);
            this.splitContainer2.Panel2.Controls.Add(this.btnTransferSerial);
            this.splitContainer2.Panel2.Controls.Add(this.btnMoghayerat);
            this.splitContainer2.Panel2.Controls.Add(this.btnAnbarGardani);
            this.splitContainer2.Panel2.Controls.Add(this.btnSerialEntry);
            this.splitContainer2.Panel2.Controls.Add(this.btnSerilaExit);
            this.splitContainer2.Panel2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.splitContainer2.Panel2Collapsed = true;
            this.splitContainer2.Size = new System.Drawing.Size(227, 714);
            this.splitContainer2.SplitterDistance = 332;
            this.splitContainer2.TabIndex = 85;
            // 
            // button12
            // 
            this.button12.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.button12.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.button12.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.button12.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.button12.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.button12.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.button12.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.button12.ForeColor = System.Drawing.Color.White;
            this.button12.Image_On_Focuse = null;
            this.button12.Image_On_Lost_Focuse = null;
            this.button12.Text = "خروج";
            this.button12.UseVisualStyleBackColor = false;
            this.button12.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button12.Dock = System.Windows.Forms.DockStyle.Top;
            this.button12.FlatAppearance.BorderSize = 0;
            this.button12.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button12.Location = new System.Drawing.Point(0, 864);
            this.button12.Name = "button12";
            this.button12.Size = new System.Drawing.Size(227, 54);
            this.button12.TabIndex = 16;
            this.button12.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnSerialManegment
            // 
            this.btnSerialManegment.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnSerialManegment.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnSerialManegment.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnSerialManegment.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnSerialManegment.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnSerialManegment.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnSerialManegment.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnSerialManegment.ForeColor = System.Drawing.Color.White;
            this.btnSerialManegment.Image_On_Focuse = null;
            this.btnSerialManegment.Image_On_Lost_Focuse = null;
            this.btnSerialManegment.Text = "مدیریت سریال";
            this.btnSerialManegment.UseVisualStyleBackColor = false;
            this.btnSerialManegment.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSerialManegment.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnSerialManegment.FlatAppearance.BorderSize = 0;
            this.btnSerialManegment.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSerialManegment.Location = new System.Drawing.Point(0, 702);
            this.btnSerialManegment.Name = "btnSerialManegment";
            this.btnSerialManegment.Size = new System.Drawing.Size(227, 54);
            this.btnSerialManegment.TabIndex = 13;
            this.btnSerialManegment.Click += new System.EventHandler(this.btnSerialManegment_Click);
            // 
            // btnReport
            // 
            this.btnReport.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnReport.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnReport.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnReport.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnReport.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnReport.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnReport.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnReport.ForeColor = System.Drawing.Color.White;
            this.btnReport.Image_On_Focuse = null;
            this.btnReport.Image_On_Lost_Focuse = null;
            this.btnReport.Text = "گزارشات";
            this.btnReport.UseVisualStyleBackColor = false;
            this.btnReport.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnReport.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnReport.FlatAppearance.BorderSize = 0;
            this.btnReport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReport.Location = new System.Drawing.Point(0, 216);
            this.btnReport.Name = "btnReport";
            this.btnReport.Size = new System.Drawing.Size(227, 54);
            this.btnReport.TabIndex = 4;
            this.btnReport.Click += new System.EventHandler(this.btnReport_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnEdit.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnEdit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnEdit.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnEdit.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnEdit.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnEdit.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnEdit.ForeColor = System.Drawing.Color.White;
            this.btnEdit.Image_On_Focuse = null;
            this.btnEdit.Image_On_Lost_Focuse = null;
            this.btnEdit.Text = "اصلاحات";
            this.btnEdit.UseVisualStyleBackColor = false;
            this.btnEdit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnEdit.FlatAppearance.BorderSize = 0;
            this.btnEdit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEdit.Location = new System.Drawing.Point(0, 648);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(227, 54);
            this.btnEdit.TabIndex = 12;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDefinationAcc
            // 
            this.btnDefinationAcc.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnDefinationAcc.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnDefinationAcc.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnDefinationAcc.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnDefinationAcc.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnDefinationAcc.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnDefinationAcc.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnDefinationAcc.ForeColor = System.Drawing.Color.White;
            this.btnDefinationAcc.Image_On_Focuse = null;
            this.btnDefinationAcc.Image_On_Lost_Focuse = null;
            this.btnDefinationAcc.Text = "دیگر تعاریف";
            this.btnDefinationAcc.UseVisualStyleBackColor = false;
            this.btnDefinationAcc.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDefinationAcc.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnDefinationAcc.FlatAppearance.BorderSize = 0;
            this.btnDefinationAcc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDefinationAcc.Location = new System.Drawing.Point(0, 432);
            this.btnDefinationAcc.Name = "btnDefinationAcc";
            this.btnDefinationAcc.Size = new System.Drawing.Size(227, 54);
            this.btnDefinationAcc.TabIndex = 8;
            this.btnDefinationAcc.Click += new System.EventHandler(this.btnDefination_Click);
            // 
            // btnMenuPeople
            // 
            this.btnMenuPeople.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnMenuPeople.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnMenuPeople.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnMenuPeople.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnMenuPeople.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnMenuPeople.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnMenuPeople.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnMenuPeople.ForeColor = System.Drawing.Color.White;
            this.btnMenuPeople.Image_On_Focuse = null;
            this.btnMenuPeople.Image_On_Lost_Focuse = null;
            this.btnMenuPeople.Text = "معرفی حساب‌ها و اشخاص";
            this.btnMenuPeople.UseVisualStyleBackColor = false;
            this.btnMenuPeople.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMenuPeople.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnMenuPeople.FlatAppearance.BorderSize = 0;
            this.btnMenuPeople.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMenuPeople.Location = new System.Drawing.Point(0, 432);
            this.btnMenuPeople.Name = "btnMenuPeople";
            this.btnMenuPeople.Size = new System.Drawing.Size(227, 54);
            this.btnMenuPeople.TabIndex = 18;
            this.btnMenuPeople.Click += new System.EventHandler(this.btnMenuPeople_Click);
            // 
            // btnMenuProducts
            // 
            this.btnMenuProducts.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnMenuProducts.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnMenuProducts.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnMenuProducts.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnMenuProducts.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnMenuProducts.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnMenuProducts.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnMenuProducts.ForeColor = System.Drawing.Color.White;
            this.btnMenuProducts.Image_On_Focuse = null;
            this.btnMenuProducts.Image_On_Lost_Focuse = null;
            this.btnMenuProducts.Text = "معرفی کالا";
            this.btnMenuProducts.UseVisualStyleBackColor = false;
            this.btnMenuProducts.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMenuProducts.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnMenuProducts.FlatAppearance.BorderSize = 0;
            this.btnMenuProducts.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMenuProducts.Location = new System.Drawing.Point(0, 432);
            this.btnMenuProducts.Name = "btnMenuProducts";
            this.btnMenuProducts.Size = new System.Drawing.Size(227, 54);
            this.btnMenuProducts.TabIndex = 19;
            this.btnMenuProducts.Click += new System.EventHandler(this.btnMenuProducts_Click);
            // 
            // btnTools
            // 
            this.btnTools.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnTools.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnTools.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnTools.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnTools.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnTools.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnTools.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnTools.ForeColor = System.Drawing.Color.White;
            this.btnTools.Image_On_Focuse = null;
            this.btnTools.Image_On_Lost_Focuse = null;
            this.btnTools.Text = "امکانات";
            this.btnTools.UseVisualStyleBackColor = false;
            this.btnTools.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTools.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnTools.FlatAppearance.BorderSize = 0;
            this.btnTools.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTools.Location = new System.Drawing.Point(0, 756);
            this.btnTools.Name = "btnTools";
            this.btnTools.Size = new System.Drawing.Size(227, 54);
            this.btnTools.TabIndex = 14;
            this.btnTools.Click += new System.EventHandler(this.btnTools_Click);
            // 
            // btnChek
            // 
            this.btnChek.ContextMenuStrip = this.mnuOtherFactor;
            this.btnChek.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnChek.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnChek.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnChek.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnChek.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnChek.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnChek.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnChek.ForeColor = System.Drawing.Color.White;
            this.btnChek.Image_On_Focuse = null;
            this.btnChek.Image_On_Lost_Focuse = null;
            this.btnChek.Text = "امور چک";
            this.btnChek.UseVisualStyleBackColor = false;
            this.btnChek.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnChek.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnChek.FlatAppearance.BorderSize = 0;
            this.btnChek.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChek.Location = new System.Drawing.Point(0, 378);
            this.btnChek.Name = "btnChek";
            this.btnChek.Size = new System.Drawing.Size(227, 54);
            this.btnChek.TabIndex = 7;
            this.btnChek.Click += new System.EventHandler(this.btnChek_Click);
            // 
            // btnBank
            // 
            this.btnBank.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnBank.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnBank.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnBank.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnBank.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnBank.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnBank.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnBank.ForeColor = System.Drawing.Color.White;
            this.btnBank.Image_On_Focuse = null;
            this.btnBank.Image_On_Lost_Focuse = null;
            this.btnBank.Text = "عملیات بانکی";
            this.btnBank.UseVisualStyleBackColor = false;
            this.btnBank.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBank.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnBank.FlatAppearance.BorderSize = 0;
            this.btnBank.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBank.Location = new System.Drawing.Point(0, 270);
            this.btnBank.Name = "btnBank";
            this.btnBank.Size = new System.Drawing.Size(227, 54);
            this.btnBank.TabIndex = 5;
            this.btnBank.Click += new System.EventHandler(this.btnBank_Click);
            // 
            // btnOtherFactor
            // 
            this.btnOtherFactor.ContextMenuStrip = this.mnuOtherFactor;
            this.btnOtherFactor.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnOtherFactor.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnOtherFactor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnOtherFactor.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnOtherFactor.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnOtherFactor.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnOtherFactor.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnOtherFactor.ForeColor = System.Drawing.Color.White;
            this.btnOtherFactor.Image_On_Focuse = null;
            this.btnOtherFactor.Image_On_Lost_Focuse = null;
            this.btnOtherFactor.Text = "دیگر ثبت ها";
            this.btnOtherFactor.UseVisualStyleBackColor = false;
            this.btnOtherFactor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOtherFactor.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnOtherFactor.FlatAppearance.BorderSize = 0;
            this.btnOtherFactor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOtherFactor.Location = new System.Drawing.Point(0, 594);
            this.btnOtherFactor.Name = "btnOtherFactor";
            this.btnOtherFactor.Size = new System.Drawing.Size(227, 54);
            this.btnOtherFactor.TabIndex = 11;
            this.btnOtherFactor.Click += new System.EventHandler(this.btnOtherFactor_Click);
            // 
            // btnSavePay
            // 
            this.btnSavePay.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnSavePay.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnSavePay.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnSavePay.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnSavePay.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnSavePay.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnSavePay.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnSavePay.ForeColor = System.Drawing.Color.White;
            this.btnSavePay.Image_On_Focuse = null;
            this.btnSavePay.Image_On_Lost_Focuse = null;
            this.btnSavePay.Text = "پرداخت";
            this.btnSavePay.UseVisualStyleBackColor = false;
            this.btnSavePay.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSavePay.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnSavePay.FlatAppearance.BorderSize = 0;
            this.btnSavePay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSavePay.Location = new System.Drawing.Point(0, 162);
            this.btnSavePay.Name = "btnSavePay";
            this.btnSavePay.Size = new System.Drawing.Size(227, 54);
            this.btnSavePay.TabIndex = 3;
            this.btnSavePay.Click += new System.EventHandler(this.btnSavePay_Click);
            // 
            // btnMenuReturnSell
            // 
            this.btnMenuReturnSell.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnMenuReturnSell.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnMenuReturnSell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnMenuReturnSell.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnMenuReturnSell.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnMenuReturnSell.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnMenuReturnSell.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnMenuReturnSell.ForeColor = System.Drawing.Color.White;
            this.btnMenuReturnSell.Image_On_Focuse = null;
            this.btnMenuReturnSell.Image_On_Lost_Focuse = null;
            this.btnMenuReturnSell.Text = "برگشت از فروش";
            this.btnMenuReturnSell.UseVisualStyleBackColor = false;
            this.btnMenuReturnSell.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMenuReturnSell.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnMenuReturnSell.FlatAppearance.BorderSize = 0;
            this.btnMenuReturnSell.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMenuReturnSell.Location = new System.Drawing.Point(0, 486);
            this.btnMenuReturnSell.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnMenuReturnSell.Name = "btnMenuReturnSell";
            this.btnMenuReturnSell.Size = new System.Drawing.Size(227, 54);
            this.btnMenuReturnSell.TabIndex = 9;
            this.btnMenuReturnSell.Click += new System.EventHandler(this.btnMenuReturnSell_Click);
            // 
            // btnMenuReturnBuy
            // 
            this.btnMenuReturnBuy.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnMenuReturnBuy.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnMenuReturnBuy.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnMenuReturnBuy.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnMenuReturnBuy.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnMenuReturnBuy.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnMenuReturnBuy.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnMenuReturnBuy.ForeColor = System.Drawing.Color.White;
            this.btnMenuReturnBuy.Image_On_Focuse = null;
            this.btnMenuReturnBuy.Image_On_Lost_Focuse = null;
            this.btnMenuReturnBuy.Text = "برگشت از خرید";
            this.btnMenuReturnBuy.UseVisualStyleBackColor = false;
            this.btnMenuReturnBuy.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMenuReturnBuy.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnMenuReturnBuy.FlatAppearance.BorderSize = 0;
            this.btnMenuReturnBuy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMenuReturnBuy.Location = new System.Drawing.Point(0, 540);
            this.btnMenuReturnBuy.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnMenuReturnBuy.Name = "btnMenuReturnBuy";
            this.btnMenuReturnBuy.Size = new System.Drawing.Size(227, 54);
            this.btnMenuReturnBuy.TabIndex = SectionGap;
            this.btnMenuReturnBuy.Click += new System.EventHandler(this.btnMenuReturnBuy_Click);
            // 
            // btnMenuAccounting
            // 
            this.btnMenuAccounting.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnMenuAccounting.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnMenuAccounting.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnMenuAccounting.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnMenuAccounting.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnMenuAccounting.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnMenuAccounting.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnMenuAccounting.ForeColor = System.Drawing.Color.White;
            this.btnMenuAccounting.Image_On_Focuse = null;
            this.btnMenuAccounting.Image_On_Lost_Focuse = null;
            this.btnMenuAccounting.Text = "سند حسابداری";
            this.btnMenuAccounting.UseVisualStyleBackColor = false;
            this.btnMenuAccounting.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMenuAccounting.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnMenuAccounting.FlatAppearance.BorderSize = 0;
            this.btnMenuAccounting.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMenuAccounting.Location = new System.Drawing.Point(0, 324);
            this.btnMenuAccounting.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnMenuAccounting.Name = "btnMenuAccounting";
            this.btnMenuAccounting.Size = new System.Drawing.Size(227, 54);
            this.btnMenuAccounting.TabIndex = 6;
            this.btnMenuAccounting.Click += new System.EventHandler(this.btnMenuAccounting_Click);
            // 
            // btnSaveReceipt
            // 
            this.btnSaveReceipt.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnSaveReceipt.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnSaveReceipt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnSaveReceipt.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnSaveReceipt.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnSaveReceipt.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnSaveReceipt.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnSaveReceipt.ForeColor = System.Drawing.Color.White;
            this.btnSaveReceipt.Image_On_Focuse = null;
            this.btnSaveReceipt.Image_On_Lost_Focuse = null;
            this.btnSaveReceipt.Text = "دریافت";
            this.btnSaveReceipt.UseVisualStyleBackColor = false;
            this.btnSaveReceipt.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveReceipt.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnSaveReceipt.FlatAppearance.BorderSize = 0;
            this.btnSaveReceipt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveReceipt.Location = new System.Drawing.Point(0, 108);
            this.btnSaveReceipt.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnSaveReceipt.Name = "btnSaveReceipt";
            this.btnSaveReceipt.Size = new System.Drawing.Size(227, 54);
            this.btnSaveReceipt.TabIndex = 2;
            this.btnSaveReceipt.Click += new System.EventHandler(this.btnSaveReceipt_Click);
            // 
            // btnSaveBuy
            // 
            this.btnSaveBuy.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnSaveBuy.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnSaveBuy.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnSaveBuy.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnSaveBuy.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnSaveBuy.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnSaveBuy.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnSaveBuy.ForeColor = System.Drawing.Color.White;
            this.btnSaveBuy.Image_On_Focuse = null;
            this.btnSaveBuy.Image_On_Lost_Focuse = null;
            this.btnSaveBuy.Text = "خرید";
            this.btnSaveBuy.UseVisualStyleBackColor = false;
            this.btnSaveBuy.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveBuy.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnSaveBuy.FlatAppearance.BorderSize = 0;
            this.btnSaveBuy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveBuy.Location = new System.Drawing.Point(0, 54);
            this.btnSaveBuy.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnSaveBuy.Name = "btnSaveBuy";
            this.btnSaveBuy.Size = new System.Drawing.Size(227, 54);
            this.btnSaveBuy.TabIndex = 1;
            this.btnSaveBuy.Click += new System.EventHandler(this.btnSaveBuy_Click);
            // 
            // btnSaveSell
            // 
            this.btnSaveSell.ContextMenuStrip = this.mnuFactor;
            this.btnSaveSell.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnSaveSell.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnSaveSell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.btnSaveSell.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.btnSaveSell.Font = new System.Drawing.Font("B Mitra", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnSaveSell.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnSaveSell.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnSaveSell.ForeColor = System.Drawing.Color.White;
            this.btnSaveSell.Image_On_Focuse = null;
            this.btnSaveSell.Image_On_Lost_Focuse = null;
            this.btnSaveSell.Text = "فروش";
            this.btnSaveSell.UseVisualStyleBackColor = false;
            this.btnSaveSell.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveSell.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnSaveSell.FlatAppearance.BorderSize = 0;
            this.btnSaveSell.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveSell.Location = new System.Drawing.Point(0, 0);
            this.btnSaveSell.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnSaveSell.Name = "btnSaveSell";
            this.btnSaveSell.Size = new System.Drawing.Size(227, 54);
            this.btnSaveSell.TabIndex = 0;
            this.btnSaveSell.Click += new System.EventHandler(this.btnSaveSell_Click);
            // 
            // btnExit1
            // 
            this.btnExit1.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(102)))));
            this.btnExit1.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(153)))), ((int)(((byte)(166)))));
            this.btnExit1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(153)))), ((int)(((byte)(166)))));
            this.btnExit1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExit1.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnExit1.FlatAppearance.BorderSize = 0;
            this.btnExit1.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.btnExit1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExit1.Font = new System.Drawing.Font("B Mitra", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnExit1.Fore_Color_On_Focuse = System.Drawing.Color.Thistle;
            this.btnExit1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(((int)(((byte)(231)))), ((int)(((byte)(235)))), ((int)(((byte)(237)))));
            this.btnExit1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(231)))), ((int)(((byte)(235)))), ((int)(((byte)(237)))));
            this.btnExit1.Image_On_Focuse = null;
            this.btnExit1.Image_On_Lost_Focuse = null;
            this.btnExit1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExit1.Location = new System.Drawing.Point(0, 532);
            this.btnExit1.Name = "btnExit1";
            this.btnExit1.Size = new System.Drawing.Size(150, 40);
            this.btnExit1.TabIndex = 143;
            this.btnExit1.Text = "خروج";
            this.btnExit1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExit1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExit1.UseCompatibleTextRendering = true;
            this.btnExit1.UseVisualStyleBackColor = false;
            this.btnExit1.Click += new System.EventHandler(this.btnExit1_Click);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this.btnTools2, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnDefination1, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 492);
        }
    }
}
