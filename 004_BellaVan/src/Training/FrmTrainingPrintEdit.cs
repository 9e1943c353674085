/*
 * Dialog that creates or edits one custom training print: its name, starter design, optional
 * letter template, default passed-only filter and copies per person. The constructor fills the
 * starter combo from TrainingStarter, showing LetterTemplate only when the license module allows
 * it or the print already uses it, and locks the starter for existing prints. Two handlers on the
 * starter combo enable or disable the template and copies controls, re-suggest the name while it
 * is still a suggestion, and set the passed-only default. Accept checks the name against other
 * custom prints and built-in titles, requires a template for the letter starter, copies the values
 * into the given print object and stores it with TrainingCustomPrint.Put.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Letters;

namespace BellaVan.Training;

/// <summary>طرح چاپی دلخواه: نام + طرح آغازین (فهرست، کارت، گواهی، قالب نامه، لوح تقدیر)</summary>
public class frmTrainingPrintEdit : frmJaltelin
{
   readonly TrainingCustomPrint print;
   readonly TextBox txtName;
   readonly ComboBox cmbStarter, cmbTemplate;
   readonly FlowLayoutPanel templateTools;
   readonly TextBox txtCopies;
   readonly CheckBox chkPassed;
   readonly Label lblMessage;

   internal frmTrainingPrintEdit(TrainingCustomPrint print, bool isNew)
   {
      this.print = print;
      ModernFields = false;
      KeyPreview = true;
      Text = isNew ? "چاپ تازه آموزش" : $"مشخصات چاپ «{print.Name}»";
      ClientSize = new(640, 560);
      StartPosition = FormStartPosition.CenterParent;
      BackColor = CheckFormKit.PageBack;
      RightToLeft = RightToLeft.Yes;
      ShowInTaskbar = false;
      txtName = new() { Name = "txtName", RightToLeft = RightToLeft.Yes, MaxLength = 100, Text = print.Name };
      cmbStarter = LetterKit.Combo("cmbStarter");
      var templates = clsLicenseModules.TemplatesForTraining;
      foreach (TrainingStarter s in Enum.GetValues(typeof(TrainingStarter)))
      {
         // An existing letter print keeps its starter listed even without the license, so the
         // combo can still show it.
         if (s == TrainingStarter.LetterTemplate && !templates && !print.IsLetter) continue;
         cmbStarter.Items.Add(new LetterKit.Item { Id = (int)s, Text = TrainingCustomPrint.StarterName(s) });
      }
      LetterKit.Select(cmbStarter, (int)print.Starter);
      cmbStarter.Enabled = isNew;   // طرح آغازینِ هر چاپ ثابت می‌ماند
      cmbTemplate = LetterKit.Combo("cmbLetterTemplate");
      TrainingTemplates.Fill(cmbTemplate, print.LetterTemplateId);
      templateTools = TrainingTemplates.Buttons(this, cmbTemplate,
         () => txtName.Text.Trim());
      // This handler uses chkPassed, which is created further down. It is attached after the
      // initial Select and starter changes happen only after construction, so it never runs before
      // chkPassed exists.
      cmbStarter.SelectedIndexChanged += (s, e) =>
      {
         var starter = (TrainingStarter)LetterKit.SelectedId(cmbStarter);
         cmbTemplate.Enabled = templateTools.Enabled = starter == TrainingStarter.LetterTemplate;
         // نام همچنان پیشنهادی بود (یا تهی) → بر اساس طرح تازه پیشنهاد بده
         if (txtName.Text.Trim().Length == 0
            || Enum.GetValues(typeof(TrainingStarter)).Cast<TrainingStarter>().Any(v => txtName.Text == Suggest(v)))
            txtName.Text = Suggest(starter);
         // Picking Certificate checks passed-only, and picking any other starter clears it.
         chkPassed.Checked = starter == TrainingStarter.Certificate;
      };
      chkPassed = new() { Name = "chkPassed", Text = "پیش‌فرض: فقط قبول‌شده‌ها (هنگام چاپ قابل تغییر است)", AutoSize = true, Checked = print.PassedOnly, RightToLeft = RightToLeft.Yes };
      var form = new FieldPanel();
      form.Add(0, "نام چاپ", txtName);
      form.Add(1, "طرح آغازین", cmbStarter);
      form.Add(2, "قالب نامه (فقط برای طرح «قالب نامه»)", cmbTemplate);
      form.Add(3, null, templateTools, 0, 40);
      // The initial state comes from the print itself, because the handlers have not fired yet.
      cmbTemplate.Enabled = templateTools.Enabled = print.IsLetter;
      form.Add(4, null, chkPassed);
      txtCopies = LetterKit.NumberBox("txtCopies", 2);
      // A stored count of 0 or less is shown as 1.
      txtCopies.Text = clsDigits.Convert(Math.Max(1, print.Copies).ToString(System.Globalization.CultureInfo.InvariantCulture));
      form.Add(5, "تعداد نسخه برای هر نفر", txtCopies, 170);
      // A second handler on the same event; both run on each change. Copies do not apply to
      // MemberList, so the box is disabled for it.
      cmbStarter.SelectedIndexChanged += (_, _) => txtCopies.Enabled = (int)LetterKit.SelectedId(cmbStarter) != (int)TrainingStarter.MemberList;
      txtCopies.Enabled = print.Starter != TrainingStarter.MemberList;
      var card = CheckFormKit.Card("چاپ دلخواه", null, TrainingKit.Accent);
      card.Margin = new(0, 10, 0, 8);
      var body = CheckFormKit.CardBody(card);
      form.Dock = DockStyle.Fill;
      body.Controls.Add(form);
      body.Controls.Add(new Label
      {
         Dock = DockStyle.Bottom, Height = 52, Padding = new(14, 4, 14, 0), ForeColor = CheckFormKit.Muted,
         Font = CheckFormKit.Regular(8.5f), RightToLeft = RightToLeft.Yes,
         Text = "طرح چاپی: بعد از ذخیره، طراح با همین طرح باز می‌شود؛ متن، قاب، تصویر زمینه، امضا و همه داده‌های دوره و اشخاص (با فیلدهای سفارشی) در دسترس است. قالب نامه: مثل نامه‌ها و احکام طراحی می‌شود (متن Word مانند یا فرم روی تصویر)، قالب کاغذ و سربرگ با نامه‌نگاری مشترک است.",
      });
      var root = CheckFormKit.Root(0);
      root.Controls.Add(card, 0, 0);
      lblMessage = new() { Font = CheckFormKit.Regular(9), AutoEllipsis = true };
      var save = LetterKit.Button("btnSaveJaltelin", "ذخیره", "F2", 0xE74E, true, Color.White, 110, Accept);
      var exit = LetterKit.Button("btnExitJaltelin", "انصراف", "Esc", 0xE711, false, CheckFormKit.Danger, 110, Close);
      Controls.Add(root);
      Controls.Add(CheckFormKit.Footer(lblMessage, exit, save));
      FormStyler.StyleShell(this);
      // A suggestion is filled in only for a new print whose name is empty.
      if (isNew && txtName.Text.Length == 0)
         txtName.Text = Suggest(print.Starter);
   }

   /// <summary>
   /// The discard arm covers MemberList and any other value.
   /// </summary>
   static string Suggest(TrainingStarter s) => s switch
   {
      TrainingStarter.Appreciation => "لوح تقدیر",
      TrainingStarter.Certificate => "گواهی",
      TrainingStarter.PersonPage => "کارت شرکت‌کننده",
      TrainingStarter.LetterTemplate => "نامه دوره",
      _ => "فهرست تحویل",
   };

   protected override void OnShown(EventArgs e)
   {
      base.OnShown(e);
      // The text is selected so that typing replaces a suggested name.
      txtName.Focus();
      txtName.SelectAll();
   }

   void Accept()
   {
      var name = txtName.Text.Trim();
      if (name.Length == 0)
      {
         LetterKit.Say(lblMessage, "نام چاپ را بنویسید.", false);
         txtName.Focus();
         return;
      }
      // نام نباید با چاپی دیگر (چاپ شخصی یا طرح پیش‌فرض) اشتباه شود
      if (TrainingCustomPrint.All().Any(p => p.Id != print.Id && p.Name == name)
         || Enum.GetValues(typeof(TrainingPrintKind)).Cast<TrainingPrintKind>().Any(k => TrainingPrint.Title(k) == name))
      {
         LetterKit.Say(lblMessage, "چاپی با همین نام هست.", false);
         txtName.Focus();
         return;
      }
      var starter = (TrainingStarter)LetterKit.SelectedId(cmbStarter);
      if (starter == TrainingStarter.LetterTemplate && LetterKit.SelectedId(cmbTemplate) == 0)
      {
         LetterKit.Say(lblMessage, "یک قالب نامه انتخاب کنید (قالب‌ها در نامه‌نگاری ساخته می‌شوند).", false);
         cmbTemplate.Focus();
         return;
      }
      // Any starter other than LetterTemplate resets the template id to 0.
      print.LetterTemplateId = starter == TrainingStarter.LetterTemplate
         ? (int)LetterKit.SelectedId(cmbTemplate) : 0;
      print.Name = name;
      print.Starter = starter;
      print.PassedOnly = chkPassed.Checked;
      // No error is shown here. Unparsable text or values of 1 or less become 1, and values above
      // 99 are capped, so "150" gives 99.
      print.Copies = int.TryParse(LetterKit.Latin(txtCopies.Text), out var n) && n > 1 ? Math.Min(n, 99) : 1;
      // The new values are already written into the print object, so they remain there even when
      // Put fails.
      if (!TrainingCustomPrint.Put(print))
      {
         LetterKit.Say(lblMessage, "ذخیره نشد.", false);
         return;
      }
      DialogResult = DialogResult.OK;
   }

   protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
   {
      // Same F2 shortcut as the save button. Returning true ends handling of the key.
      if (keyData == Keys.F2) { Accept(); return true; }
      return base.ProcessCmdKey(ref msg, keyData);
   }
}
