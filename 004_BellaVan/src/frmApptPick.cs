/*
 * Modal chooser over a short list of strings. Pick returns -1 at once for a null or empty list.
 * Otherwise it shows the dialog and returns the selected index only when the dialog closed with
 * OK. The first item starts selected, so pressing OK without touching the list returns 0.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Chooses one line from a short list (a provider, a free time, a booking): Pick returns the
    /// chosen index, or -1 when cancelled or the list is empty. A double click or Enter chooses.
    /// </summary>
    internal sealed class frmApptPick : Form
    {
        private readonly ListBox list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, BorderStyle = BorderStyle.None };

        public static int Pick(IWin32Window owner, string title, string message, List<string> items)
        {
            if (items == null || items.Count == 0) return -1;
            using (frmApptPick f = new frmApptPick(title, message, items))
                return f.ShowDialog(owner) == DialogResult.OK ? f.list.SelectedIndex : -1;
        }

        private frmApptPick(string title, string message, List<string> items)
        {
            Text = title ?? "";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            Font = CheckFormKit.Regular(10F);
            BackColor = Color.White;
            list.ItemHeight = 28;
            list.Items.AddRange(items.ToArray());
            // Selecting index 0 relies on Pick having rejected empty lists, and the private
            // constructor makes Pick the only way in.
            list.SelectedIndex = 0;
            Label caption = new Label { Dock = DockStyle.Top, Height = 36, Text = message ?? "", TextAlign = ContentAlignment.MiddleRight, Padding = new Padding(8, 0, 8, 0), ForeColor = ApptUi.Accent };
            Button ok = CheckFormKit.NewButton("انتخاب", true), cancel = CheckFormKit.NewButton("انصراف");
            ok.DialogResult = DialogResult.OK;
            cancel.DialogResult = DialogResult.Cancel;
            // The filling list is added first, so the caption and footer added after it dock to
            // their edges before the list takes the space left over.
            Controls.Add(list);
            Controls.Add(caption);
            Controls.Add(CheckFormKit.Footer(null, ok, cancel));
            AcceptButton = ok;
            CancelButton = cancel;
            // Setting DialogResult on a modal form closes it, so a double click acts like the OK
            // button.
            list.DoubleClick += delegate { if (list.SelectedIndex >= 0) DialogResult = DialogResult.OK; };
            // Height adds 36, 64 and 8 to 28 pixels per item, counts at least three items and is
            // capped at 520. Two items give 36+64+84+8 = 192 and five give 248. Twenty would give
            // 668, so they are held at 520 and the list scrolls.
            ClientSize = new Size(420, Math.Min(520, 36 + 64 + Math.Max(3, items.Count) * list.ItemHeight + 8));
        }
    }
}
