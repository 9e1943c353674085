/*
 * A composite entry control of five text boxes that joins them into one space-separated string on
 * validation and splits such a string back into the boxes when PelaqeNumber is set. Auto-advance
 * handlers move focus once a box reaches its length, and txtH accepts only letters.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;
using System.Resources;
namespace ObvaVo
{
  public class Pelaq : UserControl
    {

      public Pelaq()
      {
          InitializeComponent();
      }
      string _pelaqNumber=null;
      
    
      private void txtNum1_TextChanged(object sender, EventArgs e)
      {     
      }
      /// <summary>
      /// Only advances while txtH has focus, so filling it through PelaqeNumber does not send Tab.
      /// </summary>
      private void txtH_TextChanged(object sender, EventArgs e)
      {
          if (txtH.TextLength == 1 && ActiveControl == txtH)
              SendKeys.Send("{Tab}");
      }

      private void txtNum2_TextChanged(object sender, EventArgs e)
      {
          if (txtNum2.TextLength == 3 && ActiveControl == txtNum2)
              SendKeys.Send("{Tab}");            
      }
      private void txtNum3_TextChanged(object sender, EventArgs e)
      {
          
      }


      private void txtH_KeyDown(object sender, KeyEventArgs e)
      {
          
      }

      private void txtH_KeyPress(object sender, KeyPressEventArgs e)
      {
       
         // Backspace arrives as char 8 and is let through so the letter can be erased; any other
         // non-letter is swallowed.
         if (!char.IsLetter(e.KeyChar) && e.KeyChar != 8)
         {
             e.Handled = true;
         }
         
      }
      /// <summary>
      /// Only a 17-character string is split, and its parts go to the country box, txtNum3,
      /// txtNum2, txtH and txtNum1 in that order. Full boxes give 2+3+1+2 = 8 characters plus 4
      /// spaces, leaving 5 for the country part. Null puts the country text back and empties the
      /// other four boxes, while empty or other lengths leave the boxes as they are.
      /// </summary>
      public string PelaqeNumber
      {
          get { return _pelaqNumber; }
          set {
              _pelaqNumber = value;
                if (!string.IsNullOrEmpty(value) &&  value.Length == 17)
                {
                    string[] pelaq;
                    pelaq = value.Split(' ');
                    txtCountry.Text = pelaq[0];
                    txtNum3.Text = pelaq[1];
                    txtNum2.Text =pelaq[2];
                    txtH.Text = pelaq[3];
                    txtNum1.Text = pelaq[4];    
                }
                if (value == null)
                {
                    txtCountry.Text = "ایران";
                    txtNum3.Text = "";
                    txtNum2.Text = "";
                    txtH.Text = "";
                    txtNum1.Text = "";  
                }
          }
      }


      private void Pelaq_Leave(object sender, EventArgs e)
      {
      }

      private void Pelaq_Validating(object sender, System.ComponentModel.CancelEventArgs e)
      {
          // Builds the parts in the same order the setter splits them, so a full 17-character
          // entry is split back the same way; a shorter result is only stored.
          PelaqeNumber = txtCountry.Text + " " + txtNum3.Text + " " + txtNum2.Text + " " + txtH.Text + " " + txtNum1.Text;
      }

      private void txtNum1_KeyPress(object sender, KeyPressEventArgs e)
      {
      }

      private void txtNum1_KeyUp(object sender, KeyEventArgs e)
      {

          
  
      }

      /// <summary>
      /// PreviewKeyDown runs before the key reaches the box, so TextLength is the count before this
      /// keystroke: with one digit already typed, the next key press moves focus to txtH.
      /// </summary>
      private void txtNum1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
      {           
          if (txtNum1.TextLength == 1 && ActiveControl == txtNum1)
          {

              ActiveControl = txtH;
              txtH.Focus();
          }
         
      }

      private void txtNum3_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
      {
          // The arguments ask for the next control after the active one, going forward, tab stops
          // only, nested, with wrap-around.
          if (txtNum3.TextLength == 1 && ActiveControl == txtNum3)
          {
              Control txt = (Control)sender;
              txt.SelectNextControl(ActiveControl, true, true, true, true);
          }
      }  

      private ObvaVo.Windows.Forms.TextBox txtNum1;
      private ObvaVo.Windows.Forms.TextBox txtH;
      private ObvaVo.Windows.Forms.TextBox txtNum2;
      private ObvaVo.Windows.Forms.TextBox txtCountry;
      private ObvaVo.Windows.Forms.TextBox txtNum3;
      private System.ComponentModel.IContainer components = null;

      protected override void Dispose(bool disposing)
      {
          if (disposing && components != null)
          {
              components.Dispose();
          }
          base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
          this.txtCountry = new ObvaVo.Windows.Forms.TextBox();
          this.txtNum2 = new ObvaVo.Windows.Forms.TextBox();
          this.txtH = new ObvaVo.Windows.Forms.TextBox();
          this.txtNum3 = new ObvaVo.Windows.Forms.TextBox();
          this.txtNum1 = new ObvaVo.Windows.Forms.TextBox();
          this.SuspendLayout();
          // 
          // txtCountry
          // 
          this.txtCountry.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
          this.txtCountry.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
          this.txtCountry.DisableCopyAndPaste = false;
          this.txtCountry.DisablePasteString = false;
          this.txtCountry.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
          this.txtCountry.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
          this.txtCountry.Is_Require = false;
          this.txtCountry.Location = new System.Drawing.Point(44, 26);
          this.txtCountry.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
          this.txtCountry.Name = "txtCountry";
          this.txtCountry.NullableText = "ایران";
          this.txtCountry.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
          this.txtCountry.Size = new System.Drawing.Size(70, 23);
          this.txtCountry.TabIndex = 2;
          this.txtCountry.TabStop = false;
          this.txtCountry.Text = "ایران";
          this.txtCountry.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
          // 
          // txtNum2
          // 
          this.txtNum2.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
          this.txtNum2.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
          this.txtNum2.DisableCopyAndPaste = false;
          this.txtNum2.DisablePasteString = true;
          this.txtNum2.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
          this.txtNum2.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Number;
          this.txtNum2.Is_Require = false;
          this.txtNum2.Location = new System.Drawing.Point(69, 1);
          this.txtNum2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
          this.txtNum2.MaxLength = 3;
          this.txtNum2.Name = "txtNum2";
          this.txtNum2.NullableText = "0";
          this.txtNum2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
          this.txtNum2.Size = new System.Drawing.Size(45, 23);
          this.txtNum2.TabIndex = 3;
          this.txtNum2.Text = "0";
          this.txtNum2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
          this.txtNum2.TextChanged += new System.EventHandler(this.txtNum2_TextChanged);
          // 
          // txtH
          // 
          this.txtH.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
          this.txtH.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
          this.txtH.DisableCopyAndPaste = false;
          this.txtH.DisablePasteString = false;
          this.txtH.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
          this.txtH.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
          this.txtH.Is_Require = false;
          this.txtH.Location = new System.Drawing.Point(44, 1);
          this.txtH.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
          this.txtH.MaxLength = 1;
          this.txtH.Name = "txtH";
          this.txtH.NullableText = "";
          this.txtH.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
          this.txtH.Size = new System.Drawing.Size(26, 23);
          this.txtH.TabIndex = 1;
          this.txtH.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
          this.txtH.TextChanged += new System.EventHandler(this.txtH_TextChanged);
          this.txtH.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtH_KeyDown);
          this.txtH.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtH_KeyPress);
          // 
          // txtNum3
          // 
          this.txtNum3.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
          this.txtNum3.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
          this.txtNum3.DisableCopyAndPaste = false;
          this.txtNum3.DisablePasteString = true;
          this.txtNum3.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
          this.txtNum3.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Number;
          this.txtNum3.Is_Require = false;
          this.txtNum3.Location = new System.Drawing.Point(0, 26);
          this.txtNum3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
          this.txtNum3.MaxLength = 2;
          this.txtNum3.Name = "txtNum3";
          this.txtNum3.NullableText = "0";
          this.txtNum3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
          this.txtNum3.Size = new System.Drawing.Size(45, 23);
          this.txtNum3.TabIndex = 3;
          this.txtNum3.Text = "0";
          this.txtNum3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
          this.txtNum3.TextChanged += new System.EventHandler(this.txtNum3_TextChanged);
          this.txtNum3.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.txtNum3_PreviewKeyDown);
          // 
          // txtNum1
          // 
          this.txtNum1.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
          this.txtNum1.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
          this.txtNum1.DisableCopyAndPaste = false;
          this.txtNum1.DisablePasteString = true;
          this.txtNum1.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
          this.txtNum1.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Number;
          this.txtNum1.Is_Require = false;
          this.txtNum1.Location = new System.Drawing.Point(0, 1);
          this.txtNum1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
          this.txtNum1.MaxLength = 2;
          this.txtNum1.Name = "txtNum1";
          this.txtNum1.NullableText = "0";
          this.txtNum1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
          this.txtNum1.Size = new System.Drawing.Size(45, 23);
          this.txtNum1.TabIndex = 0;
          this.txtNum1.Text = "0";
          this.txtNum1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
          this.txtNum1.TextChanged += new System.EventHandler(this.txtNum1_TextChanged);
          this.txtNum1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtNum1_KeyPress);
          this.txtNum1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtNum1_KeyUp);
          this.txtNum1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.txtNum1_PreviewKeyDown);
          // 
          // Pelaq
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.BackColor = System.Drawing.Color.Transparent;
          this.Controls.Add(this.txtCountry);
          this.Controls.Add(this.txtNum2);
          this.Controls.Add(this.txtH);
          this.Controls.Add(this.txtNum3);
          this.Controls.Add(this.txtNum1);
          this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
          this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
          this.Name = "Pelaq";
          this.Size = new System.Drawing.Size(114, 49);
          this.Leave += new System.EventHandler(this.Pelaq_Leave);
          this.Validating += new System.ComponentModel.CancelEventHandler(this.Pelaq_Validating);
          this.ResumeLayout(false);
          this.PerformLayout();
      }
    }
}
