/*
 * Styles the side menu buttons and header panel, wires their click handlers, sets the form's
 * properties, then resumes layout on every container.
 */
using System;
using Telerik.WinControls;
using Telerik.WinControls.UI;

using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Stimulsoft.Base;
using Stimulsoft.Report;
using Stimulsoft.Report.Export;
using Console = System.Console;

namespace BellaVan
{
    public partial class frmMain2 : frmJaltelin

    {

        /// <summary>
        /// Ends with the ResumeLayout and EndInit calls, so layout is applied only after all the
        /// properties above are set.
        /// </summary>
        private void InitializeComponentPart7( )
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( frmMain2 ) );
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tableLayoutPanel2.Size = new System.Drawing.Size( 150, 40 );
            this.tableLayoutPanel2.TabIndex = 142;
            this.btnTools2.Back_Color_On_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 0 ) ) ), ( ( int ) ( ( byte ) ( 51 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ) );
            this.btnTools2.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 89 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ), ( ( int ) ( ( byte ) ( 115 ) ) ) );
            this.btnTools2.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 89 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ), ( ( int ) ( ( byte ) ( 115 ) ) ) );
            this.btnTools2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTools2.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnTools2.FlatAppearance.BorderSize = 0;
            this.btnTools2.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 192 ) ) ), ( ( int ) ( ( byte ) ( 64 ) ) ), ( ( int ) ( ( byte ) ( 0 ) ) ) );
            this.btnTools2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTools2.Font = new System.Drawing.Font( "B Mitra", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.btnTools2.Fore_Color_On_Focuse = System.Drawing.Color.Thistle;
            this.btnTools2.Fore_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 227 ) ) ) );
            this.btnTools2.ForeColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 227 ) ) ) );
            this.btnTools2.Image_On_Focuse = null;
            this.btnTools2.Image_On_Lost_Focuse = null;
            this.btnTools2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTools2.Location = new System.Drawing.Point( 3, 3 );
            this.btnTools2.Name = "btnTools2";
            this.btnTools2.Size = new System.Drawing.Size( 69, 34 );
            this.btnTools2.TabIndex = 95;
            this.btnTools2.Text = "امکانات";
            this.btnTools2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTools2.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnTools2.UseCompatibleTextRendering = true;
            this.btnTools2.UseVisualStyleBackColor = false;
            this.btnTools2.Click += new System.EventHandler( this.btnTools_Click );
            // 
            // btnDefination1
            // 
            this.btnDefination1.Back_Color_On_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 0 ) ) ), ( ( int ) ( ( byte ) ( 51 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ) );
            this.btnDefination1.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 89 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ), ( ( int ) ( ( byte ) ( 115 ) ) ) );
            this.btnDefination1.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 89 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ), ( ( int ) ( ( byte ) ( 115 ) ) ) );
            this.btnDefination1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDefination1.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnDefination1.FlatAppearance.BorderSize = 0;
            this.btnDefination1.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 192 ) ) ), ( ( int ) ( ( byte ) ( 64 ) ) ), ( ( int ) ( ( byte ) ( 0 ) ) ) );
            this.btnDefination1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDefination1.Font = new System.Drawing.Font( "B Mitra", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.btnDefination1.Fore_Color_On_Focuse = System.Drawing.Color.Thistle;
            this.btnDefination1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 227 ) ) ) );
            this.btnDefination1.ForeColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 227 ) ) ) );
            this.btnDefination1.Image_On_Focuse = null;
            this.btnDefination1.Image_On_Lost_Focuse = null;
            this.btnDefination1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDefination1.Location = new System.Drawing.Point( 78, 3 );
            this.btnDefination1.Name = "btnDefination1";
            this.btnDefination1.Size = new System.Drawing.Size( 69, 34 );
            this.btnDefination1.TabIndex = 94;
            this.btnDefination1.Text = "تعاریف";
            this.btnDefination1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDefination1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDefination1.UseCompatibleTextRendering = true;
            this.btnDefination1.UseVisualStyleBackColor = false;
            this.btnDefination1.Click += new System.EventHandler( this.btnDefination_Click );
            // 
            // btnFindSerial
            // 
            this.btnFindSerial.Back_Color_On_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 0 ) ) ), ( ( int ) ( ( byte ) ( 51 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ) );
            this.btnFindSerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 140 ) ) ), ( ( int ) ( ( byte ) ( 153 ) ) ), ( ( int ) ( ( byte ) ( 166 ) ) ) );
            this.btnFindSerial.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 140 ) ) ), ( ( int ) ( ( byte ) ( 153 ) ) ), ( ( int ) ( ( byte ) ( 166 ) ) ) );
            this.btnFindSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnFindSerial.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnFindSerial.FlatAppearance.BorderSize = 0;
            this.btnFindSerial.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 192 ) ) ), ( ( int ) ( ( byte ) ( 64 ) ) ), ( ( int ) ( ( byte ) ( 0 ) ) ) );
            this.btnFindSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFindSerial.Font = new System.Drawing.Font( "B Mitra", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.btnFindSerial.Fore_Color_On_Focuse = System.Drawing.Color.Thistle;
            this.btnFindSerial.Fore_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 231 ) ) ), ( ( int ) ( ( byte ) ( 235 ) ) ), ( ( int ) ( ( byte ) ( 237 ) ) ) );
            this.btnFindSerial.ForeColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 231 ) ) ), ( ( int ) ( ( byte ) ( 235 ) ) ), ( ( int ) ( ( byte ) ( 237 ) ) ) );
            this.btnFindSerial.Image_On_Focuse = null;
            this.btnFindSerial.Image_On_Lost_Focuse = null;
            this.btnFindSerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnFindSerial.Location = new System.Drawing.Point( 0, 451 );
            this.btnFindSerial.Name = "btnFindSerial";
            this.btnFindSerial.Size = new System.Drawing.Size( 150, 41 );
            this.btnFindSerial.TabIndex = 141;
            this.btnFindSerial.Text = "جستجوی سریال";
            this.btnFindSerial.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnFindSerial.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnFindSerial.UseCompatibleTextRendering = true;
            this.btnFindSerial.UseVisualStyleBackColor = false;
            this.btnFindSerial.Click += new System.EventHandler( this.btnFindSerial_Click_1 );
            this.btnReportExistSerial.Back_Color_On_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 0 ) ) ), ( ( int ) ( ( byte ) ( 51 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ) );
            this.btnReportExistSerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 89 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ), ( ( int ) ( ( byte ) ( 115 ) ) ) );
            this.btnReportExistSerial.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 89 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ), ( ( int ) ( ( byte ) ( 115 ) ) ) );
            this.btnReportExistSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnReportExistSerial.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnReportExistSerial.FlatAppearance.BorderSize = 0;
            this.btnReportExistSerial.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 192 ) ) ), ( ( int ) ( ( byte ) ( 64 ) ) ), ( ( int ) ( ( byte ) ( 0 ) ) ) );
            this.btnReportExistSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReportExistSerial.Font = new System.Drawing.Font( "B Mitra", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.btnReportExistSerial.Fore_Color_On_Focuse = System.Drawing.Color.Thistle;
            this.btnReportExistSerial.Fore_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 227 ) ) ) );
            this.btnReportExistSerial.ForeColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 227 ) ) ) );
            this.btnReportExistSerial.Image_On_Focuse = null;
            this.btnReportExistSerial.Image_On_Lost_Focuse = null;
            this.btnReportExistSerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnReportExistSerial.Location = new System.Drawing.Point( 0, 410 );
            this.btnReportExistSerial.Name = "btnReportExistSerial";
            this.btnReportExistSerial.Size = new System.Drawing.Size( 150, 41 );
            this.btnReportExistSerial.TabIndex = 140;
            this.btnReportExistSerial.Text = " لیست سریال های موجود";
            this.btnReportExistSerial.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnReportExistSerial.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnReportExistSerial.UseCompatibleTextRendering = true;
            this.btnReportExistSerial.UseVisualStyleBackColor = false;
            this.btnReportExistSerial.Click += new System.EventHandler( this.btnReportExistSerial_Click_1 );
            // 
            // btnReportentryAndExitSerial
            // 
            this.btnReportentryAndExitSerial.Back_Color_On_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 0 ) ) ), ( ( int ) ( ( byte ) ( 51 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ) );
            this.btnReportentryAndExitSerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 140 ) ) ), ( ( int ) ( ( byte ) ( 153 ) ) ), ( ( int ) ( ( byte ) ( 166 ) ) ) );
            this.btnReportentryAndExitSerial.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 140 ) ) ), ( ( int ) ( ( byte ) ( 153 ) ) ), ( ( int ) ( ( byte ) ( 166 ) ) ) );
            this.btnReportentryAndExitSerial.ContextMenuStrip = this.mnuListeSerial;
            this.btnReportentryAndExitSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnReportentryAndExitSerial.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnReportentryAndExitSerial.FlatAppearance.BorderSize = 0;
            this.btnReportentryAndExitSerial.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 192 ) ) ), ( ( int ) ( ( byte ) ( 64 ) ) ), ( ( int ) ( ( byte ) ( 0 ) ) ) );
            this.btnReportentryAndExitSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReportentryAndExitSerial.Font = new System.Drawing.Font( "B Mitra", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.btnReportentryAndExitSerial.Fore_Color_On_Focuse = System.Drawing.Color.Thistle;
            this.btnReportentryAndExitSerial.Fore_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 231 ) ) ), ( ( int ) ( ( byte ) ( 235 ) ) ), ( ( int ) ( ( byte ) ( 237 ) ) ) );
            this.btnReportentryAndExitSerial.ForeColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 231 ) ) ), ( ( int ) ( ( byte ) ( 235 ) ) ), ( ( int ) ( ( byte ) ( 237 ) ) ) );
            this.btnReportentryAndExitSerial.Image_On_Focuse = null;
            this.btnReportentryAndExitSerial.Image_On_Lost_Focuse = null;
            this.btnReportentryAndExitSerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnReportentryAndExitSerial.Location = new System.Drawing.Point( 0, 369 );
            this.btnReportentryAndExitSerial.Name = "btnReportentryAndExitSerial";
            this.btnReportentryAndExitSerial.Size = new System.Drawing.Size( 150, 41 );
            this.btnReportentryAndExitSerial.TabIndex = 139;
            this.btnReportentryAndExitSerial.Text = "لیست ورود و خروج سریال";
            this.btnReportentryAndExitSerial.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnReportentryAndExitSerial.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnReportentryAndExitSerial.UseCompatibleTextRendering = true;
            this.btnReportentryAndExitSerial.UseVisualStyleBackColor = false;
            this.btnReportentryAndExitSerial.Click += new System.EventHandler( this.btnReportentryAndExitSerial_Click_1 );
            // 
            // btnReportExitSerial
            // 
            this.btnReportExitSerial.Back_Color_On_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 0 ) ) ), ( ( int ) ( ( byte ) ( 51 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ) );
            this.btnReportExitSerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 89 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ), ( ( int ) ( ( byte ) ( 115 ) ) ) );
            this.btnReportExitSerial.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 89 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ), ( ( int ) ( ( byte ) ( 115 ) ) ) );
            this.btnReportExitSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnReportExitSerial.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnReportExitSerial.FlatAppearance.BorderSize = 0;
            this.btnReportExitSerial.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 192 ) ) ), ( ( int ) ( ( byte ) ( 64 ) ) ), ( ( int ) ( ( byte ) ( 0 ) ) ) );
            this.btnReportExitSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReportExitSerial.Font = new System.Drawing.Font( "B Mitra", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.btnReportExitSerial.Fore_Color_On_Focuse = System.Drawing.Color.Thistle;
            this.btnReportExitSerial.Fore_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 227 ) ) ) );
            this.btnReportExitSerial.ForeColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 227 ) ) ) );
            this.btnReportExitSerial.Image_On_Focuse = null;
            this.btnReportExitSerial.Image_On_Lost_Focuse = null;
            this.btnReportExitSerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnReportExitSerial.Location = new System.Drawing.Point( 0, 328 );
            this.btnReportExitSerial.Name = "btnReportExitSerial";
            this.btnReportExitSerial.Size = new System.Drawing.Size( 150, 41 );
            this.btnReportExitSerial.TabIndex = 138;
            this.btnReportExitSerial.Text = "سریال های خارج شده";
            this.btnReportExitSerial.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnReportExitSerial.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnReportExitSerial.UseCompatibleTextRendering = true;
            this.btnReportExitSerial.UseVisualStyleBackColor = false;
            this.btnReportExitSerial.Click += new System.EventHandler( this.btnReportExitSerial_Click_1 );
            // 
            // btnReportEntrySerial
            // 
            this.btnReportEntrySerial.Back_Color_On_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 0 ) ) ), ( ( int ) ( ( byte ) ( 51 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ) );
            this.btnReportEntrySerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 140 ) ) ), ( ( int ) ( ( byte ) ( 153 ) ) ), ( ( int ) ( ( byte ) ( 166 ) ) ) );
            this.btnReportEntrySerial.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 140 ) ) ), ( ( int ) ( ( byte ) ( 153 ) ) ), ( ( int ) ( ( byte ) ( 166 ) ) ) );
            this.btnReportEntrySerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnReportEntrySerial.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnReportEntrySerial.FlatAppearance.BorderSize = 0;
            this.btnReportEntrySerial.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 192 ) ) ), ( ( int ) ( ( byte ) ( 64 ) ) ), ( ( int ) ( ( byte ) ( 0 ) ) ) );
            this.btnReportEntrySerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReportEntrySerial.Font = new System.Drawing.Font( "B Mitra", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.btnReportEntrySerial.Fore_Color_On_Focuse = System.Drawing.Color.Thistle;
            this.btnReportEntrySerial.Fore_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 231 ) ) ), ( ( int ) ( ( byte ) ( 235 ) ) ), ( ( int ) ( ( byte ) ( 237 ) ) ) );
            this.btnReportEntrySerial.ForeColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 231 ) ) ), ( ( int ) ( ( byte ) ( 235 ) ) ), ( ( int ) ( ( byte ) ( 237 ) ) ) );
            this.btnReportEntrySerial.Image_On_Focuse = null;
            this.btnReportEntrySerial.Image_On_Lost_Focuse = null;
            this.btnReportEntrySerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnReportEntrySerial.Location = new System.Drawing.Point( 0, 287 );
            this.btnReportEntrySerial.Name = "btnReportEntrySerial";
            this.btnReportEntrySerial.Size = new System.Drawing.Size( 150, 41 );
            this.btnReportEntrySerial.TabIndex = 137;
            this.btnReportEntrySerial.Text = "سریال های وارد شده";
            this.btnReportEntrySerial.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnReportEntrySerial.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnReportEntrySerial.UseCompatibleTextRendering = true;
            this.btnReportEntrySerial.UseVisualStyleBackColor = false;
            this.btnReportEntrySerial.Click += new System.EventHandler( this.btnReportEntrySerial_Click_1 );
            this.btnEditEntrySerial.Back_Color_On_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 0 ) ) ), ( ( int ) ( ( byte ) ( 51 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ) );
            this.btnEditEntrySerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 89 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ), ( ( int ) ( ( byte ) ( 115 ) ) ) );
            this.btnEditEntrySerial.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 89 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ), ( ( int ) ( ( byte ) ( 115 ) ) ) );
            this.btnEditEntrySerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnEditEntrySerial.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnEditEntrySerial.FlatAppearance.BorderSize = 0;
            this.btnEditEntrySerial.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 192 ) ) ), ( ( int ) ( ( byte ) ( 64 ) ) ), ( ( int ) ( ( byte ) ( 0 ) ) ) );
            this.btnEditEntrySerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEditEntrySerial.Font = new System.Drawing.Font( "B Mitra", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.btnEditEntrySerial.Fore_Color_On_Focuse = System.Drawing.Color.Thistle;
            this.btnEditEntrySerial.Fore_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 227 ) ) ) );
            this.btnEditEntrySerial.ForeColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 227 ) ) ) );
            this.btnEditEntrySerial.Image_On_Focuse = null;
            this.btnEditEntrySerial.Image_On_Lost_Focuse = null;
            this.btnEditEntrySerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnEditEntrySerial.Location = new System.Drawing.Point( 0, 246 );
            this.btnEditEntrySerial.Name = "btnEditEntrySerial";
            this.btnEditEntrySerial.Size = new System.Drawing.Size( 150, 41 );
            this.btnEditEntrySerial.TabIndex = 135;
            this.btnEditEntrySerial.Text = "اصلاح ورود سریال";
            this.btnEditEntrySerial.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnEditEntrySerial.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnEditEntrySerial.UseCompatibleTextRendering = true;
            this.btnEditEntrySerial.UseVisualStyleBackColor = false;
            this.btnEditEntrySerial.Click += new System.EventHandler( this.btnEditEntrySerial_Click_1 );
            // 
            // btnEditExitSerial
            // 
            this.btnEditExitSerial.Back_Color_On_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 0 ) ) ), ( ( int ) ( ( byte ) ( 51 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ) );
            this.btnEditExitSerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 140 ) ) ), ( ( int ) ( ( byte ) ( 153 ) ) ), ( ( int ) ( ( byte ) ( 166 ) ) ) );
            this.btnEditExitSerial.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 140 ) ) ), ( ( int ) ( ( byte ) ( 153 ) ) ), ( ( int ) ( ( byte ) ( 166 ) ) ) );
            this.btnEditExitSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnEditExitSerial.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnEditExitSerial.FlatAppearance.BorderSize = 0;
            this.btnEditExitSerial.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 192 ) ) ), ( ( int ) ( ( byte ) ( 64 ) ) ), ( ( int ) ( ( byte ) ( 0 ) ) ) );
            this.btnEditExitSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEditExitSerial.Font = new System.Drawing.Font( "B Mitra", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.btnEditExitSerial.Fore_Color_On_Focuse = System.Drawing.Color.Thistle;
            this.btnEditExitSerial.Fore_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 231 ) ) ), ( ( int ) ( ( byte ) ( 235 ) ) ), ( ( int ) ( ( byte ) ( 237 ) ) ) );
            this.btnEditExitSerial.ForeColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 231 ) ) ), ( ( int ) ( ( byte ) ( 235 ) ) ), ( ( int ) ( ( byte ) ( 237 ) ) ) );
            this.btnEditExitSerial.Image_On_Focuse = null;
            this.btnEditExitSerial.Image_On_Lost_Focuse = null;
            this.btnEditExitSerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnEditExitSerial.Location = new System.Drawing.Point( 0, 205 );
            this.btnEditExitSerial.Name = "btnEditExitSerial";
            this.btnEditExitSerial.Size = new System.Drawing.Size( 150, 41 );
            this.btnEditExitSerial.TabIndex = 134;
            this.btnEditExitSerial.Text = "اصلاح خروج سریال";
            this.btnEditExitSerial.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnEditExitSerial.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnEditExitSerial.UseCompatibleTextRendering = true;
            this.btnEditExitSerial.UseVisualStyleBackColor = false;
            this.btnEditExitSerial.Click += new System.EventHandler( this.btnEditExitSerial_Click_1 );
            // 
            // btnTransferSerial
            // 
            this.btnTransferSerial.Back_Color_On_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 0 ) ) ), ( ( int ) ( ( byte ) ( 51 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ) );
            this.btnTransferSerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 89 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ), ( ( int ) ( ( byte ) ( 115 ) ) ) );
            this.btnTransferSerial.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 89 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ), ( ( int ) ( ( byte ) ( 115 ) ) ) );
            this.btnTransferSerial.ContextMenuStrip = this.mnutransferSerial;
            this.btnTransferSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTransferSerial.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnTransferSerial.FlatAppearance.BorderSize = 0;
            this.btnTransferSerial.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 192 ) ) ), ( ( int ) ( ( byte ) ( 64 ) ) ), ( ( int ) ( ( byte ) ( 0 ) ) ) );
            this.btnTransferSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTransferSerial.Font = new System.Drawing.Font( "B Mitra", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.btnTransferSerial.Fore_Color_On_Focuse = System.Drawing.Color.Thistle;
            this.btnTransferSerial.Fore_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 227 ) ) ) );
            this.btnTransferSerial.ForeColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 227 ) ) ) );
            this.btnTransferSerial.Image_On_Focuse = null;
            this.btnTransferSerial.Image_On_Lost_Focuse = null;
            this.btnTransferSerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTransferSerial.Location = new System.Drawing.Point( 0, 164 );
            this.btnTransferSerial.Name = "btnTransferSerial";
            this.btnTransferSerial.Size = new System.Drawing.Size( 150, 41 );
            this.btnTransferSerial.TabIndex = 133;
            this.btnTransferSerial.Text = "جابجایی سریال در انبار";
            this.btnTransferSerial.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTransferSerial.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnTransferSerial.UseCompatibleTextRendering = true;
            this.btnTransferSerial.UseVisualStyleBackColor = false;
            this.btnTransferSerial.Click += new System.EventHandler( this.btnTransferSerial_Click );
            // 
            // btnMoghayerat
            // 
            this.btnMoghayerat.Back_Color_On_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 0 ) ) ), ( ( int ) ( ( byte ) ( 51 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ) );
            this.btnMoghayerat.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 140 ) ) ), ( ( int ) ( ( byte ) ( 153 ) ) ), ( ( int ) ( ( byte ) ( 166 ) ) ) );
            this.btnMoghayerat.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 140 ) ) ), ( ( int ) ( ( byte ) ( 153 ) ) ), ( ( int ) ( ( byte ) ( 166 ) ) ) );
            this.btnMoghayerat.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMoghayerat.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnMoghayerat.FlatAppearance.BorderSize = 0;
            this.btnMoghayerat.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 192 ) ) ), ( ( int ) ( ( byte ) ( 64 ) ) ), ( ( int ) ( ( byte ) ( 0 ) ) ) );
            this.btnMoghayerat.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoghayerat.Font = new System.Drawing.Font( "B Mitra", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.btnMoghayerat.Fore_Color_On_Focuse = System.Drawing.Color.Thistle;
            this.btnMoghayerat.Fore_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 231 ) ) ), ( ( int ) ( ( byte ) ( 235 ) ) ), ( ( int ) ( ( byte ) ( 237 ) ) ) );
            this.btnMoghayerat.ForeColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 231 ) ) ), ( ( int ) ( ( byte ) ( 235 ) ) ), ( ( int ) ( ( byte ) ( 237 ) ) ) );
            this.btnMoghayerat.Image_On_Focuse = null;
            this.btnMoghayerat.Image_On_Lost_Focuse = null;
            this.btnMoghayerat.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnMoghayerat.Location = new System.Drawing.Point( 0, 123 );
            this.btnMoghayerat.Name = "btnMoghayerat";
            this.btnMoghayerat.Size = new System.Drawing.Size( 150, 41 );
            this.btnMoghayerat.TabIndex = 114;
            this.btnMoghayerat.Text = "مغایرت گیری";
            this.btnMoghayerat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnMoghayerat.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnMoghayerat.UseCompatibleTextRendering = true;
            this.btnMoghayerat.UseVisualStyleBackColor = false;
            this.btnMoghayerat.Click += new System.EventHandler( this.btnMoghayerat_Click );
            // 
            // btnAnbarGardani
            // 
            this.btnAnbarGardani.Back_Color_On_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 0 ) ) ), ( ( int ) ( ( byte ) ( 51 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ) );
            this.btnAnbarGardani.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 89 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ), ( ( int ) ( ( byte ) ( 115 ) ) ) );
            this.btnAnbarGardani.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 89 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ), ( ( int ) ( ( byte ) ( 115 ) ) ) );
            this.btnAnbarGardani.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAnbarGardani.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnAnbarGardani.FlatAppearance.BorderSize = 0;
            this.btnAnbarGardani.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 192 ) ) ), ( ( int ) ( ( byte ) ( 64 ) ) ), ( ( int ) ( ( byte ) ( 0 ) ) ) );
            this.btnAnbarGardani.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAnbarGardani.Font = new System.Drawing.Font( "B Mitra", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.btnAnbarGardani.Fore_Color_On_Focuse = System.Drawing.Color.Thistle;
            this.btnAnbarGardani.Fore_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 227 ) ) ) );
            this.btnAnbarGardani.ForeColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 227 ) ) ) );
            this.btnAnbarGardani.Image_On_Focuse = null;
            this.btnAnbarGardani.Image_On_Lost_Focuse = null;
            this.btnAnbarGardani.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAnbarGardani.Location = new System.Drawing.Point( 0, BotCardMinHeight );
            this.btnAnbarGardani.Name = "btnAnbarGardani";
            this.btnAnbarGardani.Size = new System.Drawing.Size( 150, 41 );
            this.btnAnbarGardani.TabIndex = 113;
            this.btnAnbarGardani.Text = "انبارگردانی";
            this.btnAnbarGardani.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAnbarGardani.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnAnbarGardani.UseCompatibleTextRendering = true;
            this.btnAnbarGardani.UseVisualStyleBackColor = false;
            this.btnAnbarGardani.Click += new System.EventHandler( this.btnAnbarGardani_Click_1 );
            // 
            // btnSerialEntry
            // 
            this.btnSerialEntry.Back_Color_On_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 0 ) ) ), ( ( int ) ( ( byte ) ( 51 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ) );
            this.btnSerialEntry.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 140 ) ) ), ( ( int ) ( ( byte ) ( 153 ) ) ), ( ( int ) ( ( byte ) ( 166 ) ) ) );
            this.btnSerialEntry.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 140 ) ) ), ( ( int ) ( ( byte ) ( 153 ) ) ), ( ( int ) ( ( byte ) ( 166 ) ) ) );
            this.btnSerialEntry.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSerialEntry.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnSerialEntry.FlatAppearance.BorderSize = 0;
            this.btnSerialEntry.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 192 ) ) ), ( ( int ) ( ( byte ) ( 64 ) ) ), ( ( int ) ( ( byte ) ( 0 ) ) ) );
            this.btnSerialEntry.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSerialEntry.Font = new System.Drawing.Font( "B Mitra", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.btnSerialEntry.Fore_Color_On_Focuse = System.Drawing.Color.Thistle;
            this.btnSerialEntry.Fore_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 231 ) ) ), ( ( int ) ( ( byte ) ( 235 ) ) ), ( ( int ) ( ( byte ) ( 237 ) ) ) );
            this.btnSerialEntry.ForeColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 231 ) ) ), ( ( int ) ( ( byte ) ( 235 ) ) ), ( ( int ) ( ( byte ) ( 237 ) ) ) );
            this.btnSerialEntry.Image_On_Focuse = null;
            this.btnSerialEntry.Image_On_Lost_Focuse = null;
            this.btnSerialEntry.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSerialEntry.Location = new System.Drawing.Point( 0, 41 );
            this.btnSerialEntry.Name = "btnSerialEntry";
            this.btnSerialEntry.Size = new System.Drawing.Size( 150, 41 );
            this.btnSerialEntry.TabIndex = 2;
            this.btnSerialEntry.Text = "ورود سریال";
            this.btnSerialEntry.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSerialEntry.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSerialEntry.UseCompatibleTextRendering = true;
            this.btnSerialEntry.UseVisualStyleBackColor = false;
            this.btnSerialEntry.Click += new System.EventHandler( this.btnSerialEntry_Click );
            // 
            // btnSerilaExit
            // 
            this.btnSerilaExit.Back_Color_On_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 0 ) ) ), ( ( int ) ( ( byte ) ( 51 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ) );
            this.btnSerilaExit.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 89 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ), ( ( int ) ( ( byte ) ( 115 ) ) ) );
            this.btnSerilaExit.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 89 ) ) ), ( ( int ) ( ( byte ) ( 102 ) ) ), ( ( int ) ( ( byte ) ( 115 ) ) ) );
            this.btnSerilaExit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSerilaExit.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnSerilaExit.FlatAppearance.BorderSize = 0;
            this.btnSerilaExit.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 192 ) ) ), ( ( int ) ( ( byte ) ( 64 ) ) ), ( ( int ) ( ( byte ) ( 0 ) ) ) );
            this.btnSerilaExit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSerilaExit.Font = new System.Drawing.Font( "B Mitra", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.btnSerilaExit.Fore_Color_On_Focuse = System.Drawing.Color.Thistle;
            this.btnSerilaExit.Fore_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 227 ) ) ) );
            this.btnSerilaExit.ForeColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 217 ) ) ), ( ( int ) ( ( byte ) ( 227 ) ) ) );
            this.btnSerilaExit.Image_On_Focuse = null;
            this.btnSerilaExit.Image_On_Lost_Focuse = null;
            this.btnSerilaExit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSerilaExit.Location = new System.Drawing.Point( 0, 0 );
            this.btnSerilaExit.Name = "btnSerilaExit";
            this.btnSerilaExit.Size = new System.Drawing.Size( 150, 41 );
            this.btnSerilaExit.TabIndex = 1;
            this.btnSerilaExit.Text = "خروج سریال";
            this.btnSerilaExit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSerilaExit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSerilaExit.UseCompatibleTextRendering = true;
            this.btnSerilaExit.UseVisualStyleBackColor = false;
            this.btnSerilaExit.Click += new System.EventHandler( this.btnSerilaExit_Click );
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 46 ) ) ), ( ( int ) ( ( byte ) ( 46 ) ) ), ( ( int ) ( ( byte ) ( 46 ) ) ) );
            this.panel4.Controls.Add( this.panel8 );
            this.panel4.Controls.Add( this.label2 );
            this.panel4.Controls.Add( this.lblTitr );
            this.panel4.Controls.Add( this.label15 );
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point( 0, 0 );
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size( 1012, 47 );
            this.panel4.TabIndex = 2;
            // 
            // panel8
            // 
            this.panel8.BackgroundImage = ( ( System.Drawing.Image ) ( resources.GetObject( "panel8.BackgroundImage" ) ) );
            this.panel8.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panel8.Controls.Add( this.label4 );
            this.panel8.Controls.Add( this.pictureBox1 );
            this.panel8.Location = new System.Drawing.Point( 13, 12 );
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size( 155, 34 );
            this.panel8.TabIndex = 149;
            this.panel8.Visible = false;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font( "B Homa", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.label4.ForeColor = System.Drawing.Color.Blue;
            this.label4.Location = new System.Drawing.Point( 305, 2 );
            this.label4.Name = "label4";
            this.label4.Opacity = 100;
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label4.Size = new System.Drawing.Size( 131, 26 );
            this.label4.TabIndex = 91;
            this.label4.Text = "    آوا سافت";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label4.UseCompatibleTextRendering = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = ( ( System.Drawing.Image ) ( resources.GetObject( "pictureBox1.BackgroundImage" ) ) );
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Location = new System.Drawing.Point( 437, 3 );
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size( 54, 53 );
            this.pictureBox1.TabIndex = 89;
            this.pictureBox1.TabStop = false;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font( "B Homa", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point( 7, 9 );
            this.label2.Name = "label2";
            this.label2.Opacity = 100;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size( 184, 26 );
            this.label2.TabIndex = 90;
            this.label2.Text = " طراحی ، تولید ، توسعه و پشتیبانی سیستم های نوین نرم افزاری";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.UseCompatibleTextRendering = true;
            this.label2.Visible = false;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 144 ) ) ), ( ( int ) ( ( byte ) ( 2 ) ) ), ( ( int ) ( ( byte ) ( 49 ) ) ) );
            this.lblTitr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitr.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblTitr.Font = new System.Drawing.Font( "B Sina", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.lblTitr.ForeColor = System.Drawing.Color.White;
            this.lblTitr.Location = new System.Drawing.Point( 0, 0 );
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 100;
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size( 785, 47 );
            this.lblTitr.TabIndex = 46;
            this.lblTitr.Text = "نرم افزار سروش - ویژه دفاتر پیشخوان دولت";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // label15
            // 
            this.label15.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 41 ) ) ), ( ( int ) ( ( byte ) ( 7 ) ) ), ( ( int ) ( ( byte ) ( 46 ) ) ) );
            this.label15.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label15.Dock = System.Windows.Forms.DockStyle.Right;
            this.label15.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.label15.Font = new System.Drawing.Font( "B Homa", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 178 ) ) );
            this.label15.ForeColor = System.Drawing.Color.Cornsilk;
            this.label15.Location = new System.Drawing.Point( 785, 0 );
            this.label15.Name = "label15";
            this.label15.Opacity = 100;
            this.label15.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label15.Size = new System.Drawing.Size( 227, 47 );
            this.label15.TabIndex = 45;
            this.label15.Text = "بسم الله الرحمن الرحیم";
            this.label15.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.label15.Click += new System.EventHandler( this.label15_Click );
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.SteelBlue;
            this.pnlMain.Location = new System.Drawing.Point( 89, 189 );
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size( MailLogScanLimit, 246 );
            this.pnlMain.TabIndex = 30;
            this.pnlMain.Visible = false;
            // 
            // mnuBox
            // 
            this.mnuBox.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.لیستکلدستههایبازToolStripMenuItem,
            this.لیستدستههاییکدفترToolStripMenuItem} );
            this.mnuBox.Name = "mnuBox";
            this.mnuBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.mnuBox.Size = new System.Drawing.Size( 138, 80 );
            this.mnuBox.Opening += new System.ComponentModel.CancelEventHandler( this.mnuBox_Opening );
            // 
            // لیستکلدستههایبازToolStripMenuItem
            // 
            this.لیستکلدستههایبازToolStripMenuItem.Image = global::BellaVan.Properties.Resources.index_preferences;
            this.لیستکلدستههایبازToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.لیستکلدستههایبازToolStripMenuItem.Name = "لیستکلدستههایبازToolStripMenuItem";
            this.لیستکلدستههایبازToolStripMenuItem.Size = new System.Drawing.Size( 137, 38 );
            this.لیستکلدستههایبازToolStripMenuItem.Text = "کلیه دفاتر";
            this.لیستکلدستههایبازToolStripMenuItem.Click += new System.EventHandler( this.لیستکلدستههایبازToolStripMenuItem_Click );
            // 
            // لیستدستههاییکدفترToolStripMenuItem
            // 
            this.لیستدستههاییکدفترToolStripMenuItem.Image = global::BellaVan.Properties.Resources.index_preferences;
            this.لیستدستههاییکدفترToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.لیستدستههاییکدفترToolStripMenuItem.Name = "لیستدستههاییکدفترToolStripMenuItem";
            this.لیستدستههاییکدفترToolStripMenuItem.Size = new System.Drawing.Size( 137, 38 );
            this.لیستدستههاییکدفترToolStripMenuItem.Text = "یک دفتر";
            this.لیستدستههاییکدفترToolStripMenuItem.Click += new System.EventHandler( this.لیستدستههاییکدفترToolStripMenuItem_Click );
            // 
            // timTransferData
            // 
            this.timTransferData.Interval = 1500000;
            this.timTransferData.Tick += new System.EventHandler( this.timTransferData_Tick );
            // 
            // frmMain2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( byte ) ( 46 ) ) ), ( ( int ) ( ( byte ) ( 46 ) ) ), ( ( int ) ( ( byte ) ( 46 ) ) ) );
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size( 1012, 761 );
            this.Controls.Add( this.tabTools );
            this.Controls.Add( this.button11 );
            this.Controls.Add( this.button8 );
            this.Controls.Add( this.button1 );
            this.Controls.Add( this.label19 );
            this.Controls.Add( this.label18 );
            this.Controls.Add( this.label17 );
            this.Controls.Add( this.label16 );
            this.Controls.Add( this.pnlMenu );
            this.Controls.Add( this.panel4 );
            this.Controls.Add( this.pnlMain );
            this.DoubleBuffered = true;
            this.HelpButton = true;
            this.Icon = ( ( System.Drawing.Icon ) ( resources.GetObject( "$this.Icon" ) ) );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.MinimumSize = new System.Drawing.Size( 900, 650 );
            this.Name = "frmMain2";
            this.Text = "آوا";
            this.TransparencyKey = System.Drawing.Color.Maroon;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.frmMain2_FormClosing );
            this.Load += new System.EventHandler( this.frmMain2_Load );
            this.Shown += new System.EventHandler( this.frmMain2_Shown );
            this.Paint += new System.Windows.Forms.PaintEventHandler( this.frmMain2_Paint );
            this.contextMenuStrip1.ResumeLayout( false );
            this.mnuListeSerial.ResumeLayout( false );
            this.mnuFactor.ResumeLayout( false );
            this.mnuBank.ResumeLayout( false );
            this.mnuOtherFactor.ResumeLayout( false );
            this.mnuCheck.ResumeLayout( false );
            this.contextMenuStrip2.ResumeLayout( false );
            this.mnutransferSerial.ResumeLayout( false );
            this.mnuPishkhanDocumentEdit.ResumeLayout( false );
            this.tabTools.ResumeLayout( false );
            this.tabConect.ResumeLayout( false );
            this.panel6.ResumeLayout( false );
            this.splitContainer1.Panel1.ResumeLayout( false );
            this.splitContainer1.Panel2.ResumeLayout( false );
            ( ( System.ComponentModel.ISupportInitialize ) ( this.splitContainer1 ) ).EndInit();
            this.splitContainer1.ResumeLayout( false );
            ( ( System.ComponentModel.ISupportInitialize ) ( this.webView21 ) ).EndInit();
            this.panel17.ResumeLayout( false );
            this.panel17.PerformLayout();
            this.panel11.ResumeLayout( false );
            this.panel11.PerformLayout();
            this.panel10.ResumeLayout( false );
            this.panel10.PerformLayout();
            this.tblLayoutJaltelin.ResumeLayout( false );
            this.pnlbtnSaveJaltelin.ResumeLayout( false );
            this.pnlbtnExitJaltelin.ResumeLayout( false );
            ( ( System.ComponentModel.ISupportInitialize ) ( this.radSendMessage_Prog ) ).EndInit();
            this.panel7.ResumeLayout( false );
            this.panel1.ResumeLayout( false );
            ( ( System.ComponentModel.ISupportInitialize ) ( this.pictureBox2 ) ).EndInit();
            this.pnlPishKhan.ResumeLayout( false );
            this.panel9.ResumeLayout( false );
            this.panel9.PerformLayout();
            this.tabControl1.ResumeLayout( false );
            this.tabPage1.ResumeLayout( false );
            this.tabHesabdari.ResumeLayout( false );
            this.tabSodor.ResumeLayout( false );
            this.tabView.ResumeLayout( false );
            ( ( System.ComponentModel.ISupportInitialize ) ( this.radGroupBox3 ) ).EndInit();
            this.tabEdit.ResumeLayout( false );
            ( ( System.ComponentModel.ISupportInitialize ) ( this.radGroupBox5 ) ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize ) ( this.radGroupBox4 ) ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize ) ( this.pictureBox5 ) ).EndInit();
            this.tabPage2.ResumeLayout( false );
            this.tabPage3.ResumeLayout( false );
            this.tabPage4.ResumeLayout( false );
            this.tabPage5.ResumeLayout( false );
            this.tabAccounting.ResumeLayout( false );
            this.tabNews.ResumeLayout( false );
            ( ( System.ComponentModel.ISupportInitialize ) ( this.grdNews.MasterTemplate ) ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize ) ( this.grdNews ) ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize ) ( this.rad_News_Prog ) ).EndInit();
            this.tabNote.ResumeLayout( false );
            this.tabNote.PerformLayout();
            this.panel16.ResumeLayout( false );
            this.panel16.PerformLayout();
            this.toolStrip1.ResumeLayout( false );
            this.toolStrip1.PerformLayout();
            this.panel5.ResumeLayout( false );
            this.tableLayoutPanel1.ResumeLayout( false );
            this.panel14.ResumeLayout( false );
            this.panel15.ResumeLayout( false );
            this.panel3.ResumeLayout( false );
            this.tabTelBook.ResumeLayout( false );
            ( ( System.ComponentModel.ISupportInitialize ) ( this.grdCustomerTel.MasterTemplate ) ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize ) ( this.grdCustomerTel ) ).EndInit();
            this.panel13.ResumeLayout( false );
            this.panel13.PerformLayout();
            this.panel12.ResumeLayout( false );
            this.tabPictureTemplate.ResumeLayout( false );
            ( ( System.ComponentModel.ISupportInitialize ) ( this.picMain ) ).EndInit();
            this.pnlMenu.ResumeLayout( false );
            this.splitContainer2.Panel1.ResumeLayout( false );
            this.splitContainer2.Panel2.ResumeLayout( false );
            ( ( System.ComponentModel.ISupportInitialize ) ( this.splitContainer2 ) ).EndInit();
            this.splitContainer2.ResumeLayout( false );
            this.tableLayoutPanel2.ResumeLayout( false );
            this.panel4.ResumeLayout( false );
            this.panel8.ResumeLayout( false );
            ( ( System.ComponentModel.ISupportInitialize ) ( this.pictureBox1 ) ).EndInit();
            this.mnuBox.ResumeLayout( false );
            this.ResumeLayout( false );

        }
    }

}
