/*
 * Dialog that picks how one training print kind is designed: the print designer, stored as
 * template id 0, or a letter template chosen from a combo, plus the number of copies per person.
 * The constructor loads the current template and copy count from TrainingTemplates and builds the
 * card and footer. Accept validates the input, writes both settings and closes with OK only when
 * both saves succeed. The save button and F2 both call Accept.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BellaVan.Letters;

namespace BellaVan.Training;

/// <summary>روش طراحی چاپ تخصصی: طرح چاپی (پیش‌فرض) یا قالب نامه‌نگاری + تعداد نسخه</summary>
public class frmTrainingMethod : frmJaltelin
{
   /// <summary>
   /// Key under which TrainingTemplates reads and stores both the template and the copy count.
   /// </summary>
   readonly TrainingPrintKind kind;
   readonly RadioButton optStimulsoft, optTemplate;
   readonly ComboBox cmbTemplate;
   readonly FlowLayoutPanel tools;
   readonly TextBox txtCopies;
   readonly Label lblMessage;

   internal frmTrainingMethod(TrainingPrintKind kind, TrainingCourse course)
   {
      this.kind = kind;
      ModernFields = false;
      KeyPreview = true;
      Text = "روش طراحی «" + TrainingPrint.Title(kind) + "»";
      ClientSize = new(640, 500);
      StartPosition = FormStartPosition.CenterParent;
      BackColor = CheckFormKit.PageBack;
      RightToLeft = RightToLeft.Yes;
      ShowInTaskbar = false;
      // A stored id of 0 checks the designer option, and a positive id checks the template option.
      int templateId = TrainingTemplates.TemplateFor(kind);
      optStimulsoft = new() { Name = "optStimulsoft", Text = "طراح چاپی (روش پیش‌فرض؛ گزارش‌ساز با همه داده‌ها)", AutoSize = true, Checked = templateId == 0, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.5f) };
      optTemplate = new() { Name = "optTemplate", Text = "قالب نامه‌نگاری (مثل نامه‌ها و احکام: متن Word مانند یا فرم روی تصویر)", AutoSize = true, Checked = templateId > 0, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.5f) };
      cmbTemplate = LetterKit.Combo("cmbLetterTemplate");
      TrainingTemplates.Fill(cmbTemplate, templateId);
      // The title and course are supplied by lambdas, so they are read when a button needs them.
      // The last callback switches to the template option whenever a button yields a positive id.
      tools = TrainingTemplates.Buttons(this, cmbTemplate,
         () => TrainingPrint.Title(kind),
         () => course, id => { if (id > 0) optTemplate.Checked = true; });
      // Only this radio button's event is wired. Because the pair toggles together, it fires on
      // either choice.
      optTemplate.CheckedChanged += (_, _) => cmbTemplate.Enabled = tools.Enabled = optTemplate.Checked;
      // Sets the initial enabled state. The Checked values were assigned in the initializers
      // before the handler existed, so no event fired for them.
      cmbTemplate.Enabled = tools.Enabled = optTemplate.Checked;
      var form = new FieldPanel();
      form.Add(0, null, optStimulsoft);
      form.Add(1, null, optTemplate);
      form.Add(2, "قالب نامه", cmbTemplate);
      form.Add(3, null, tools, 0, 40);
      txtCopies = LetterKit.NumberBox("txtCopies", 2);
      txtCopies.Text = clsDigits.Convert(TrainingTemplates.CopiesFor(kind).ToString(System.Globalization.CultureInfo.InvariantCulture));
      form.Add(4, "تعداد نسخه برای هر نفر", txtCopies, 150);
      var card = CheckFormKit.Card("روش طراحی و تعداد نسخه", null, TrainingKit.Accent);
      card.Margin = new(0, 10, 0, 8);
      var body = CheckFormKit.CardBody(card);
      form.Dock = DockStyle.Fill;
      body.Controls.Add(form);
      body.Controls.Add(new Label
      {
         Dock = DockStyle.Bottom, Height = 70, Padding = new(14, 4, 14, 0), ForeColor = CheckFormKit.Muted,
         Font = CheckFormKit.Regular(8.5f), RightToLeft = RightToLeft.Yes,
         Text = "با قالب نامه، چاپ همان صدور نامه برای نفرات انتخاب‌شده است: جای خالی‌های گروه «دوره آموزشی» ({عنوان دوره}، {نمره}، {شماره گواهی}، ...) و فیلدهای دلخواه دوره پر می‌شوند و نسخه‌ها در دفتر نامه‌ها می‌مانند. طرح چاپی پاک نمی‌شود و با برگشت به آن دوباره به کار می‌رود.",
      });
      var root = CheckFormKit.Root(0);
      root.Controls.Add(card, 0, 0);
      lblMessage = new() { Font = CheckFormKit.Regular(9), AutoEllipsis = true };
      var save = LetterKit.Button("btnSaveJaltelin", "ذخیره", "F2", 0xE74E, true, Color.White, 110, Accept);
      var exit = LetterKit.Button("btnExitJaltelin", "انصراف", "Esc", 0xE711, false, CheckFormKit.Danger, 110, Close);
      Controls.Add(root);
      Controls.Add(CheckFormKit.Footer(lblMessage, exit, save));
      FormStyler.StyleShell(this);
   }

   void Accept()
   {
      // The cast result is 0 for the designer option. It is also 0 when the template option has
      // nothing selected, which the next check rejects.
      int id = optTemplate.Checked ? (int)LetterKit.SelectedId(cmbTemplate) : 0;
      if (optTemplate.Checked && id == 0)
      {
         LetterKit.Say(lblMessage, "یک قالب نامه انتخاب کنید یا «قالب تازه» بسازید.", false);
         return;
      }
      // The text is passed through LetterKit.Latin before parsing. Values outside 1–99 are
      // refused: "0" shows the message and refocuses the box, while "12" passes.
      if (!int.TryParse(LetterKit.Latin(txtCopies.Text), out int copies) || copies < 1 || copies > 99)
      {
         LetterKit.Say(lblMessage, "تعداد نسخه باید عددی از ۱ تا ۹۹ باشد.", false);
         txtCopies.Focus();
         return;
      }
      // The copy count is saved first. If that save fails the template is not attempted, and if
      // the template save fails the new count stays stored.
      if (!TrainingTemplates.SetCopiesFor(kind, copies) || !TrainingTemplates.SetTemplateFor(kind, id))
      {
         LetterKit.Say(lblMessage, "ذخیره نشد.", false);
         return;
      }
      DialogResult = DialogResult.OK;
   }

   protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
   {
      // KeyPreview lets F2 reach the form from any field. Returning true stops the key from going
      // further.
      if (keyData == Keys.F2) { Accept(); return true; }
      return base.ProcessCmdKey(ref msg, keyData);
   }
}
