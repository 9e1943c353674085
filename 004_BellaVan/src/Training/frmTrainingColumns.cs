/*
 * Modal dialog for choosing and ordering column keys in a checked list. Keys already chosen are
 * listed first in their given order and checked, and every other column follows unchecked. The up
 * and down buttons move the selected row while keeping its check state. The confirm button or F2
 * collects the checked keys in list order into Result and closes with OK, and cancelling leaves
 * Result null.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Letters;

#endregion

namespace BellaVan.Training;

/// <summary>
///     فرم فارسی چیدمان ستون\u200Cهای آموزش: تیک/حذف تیک، جابه\u200Cجایی بالا/پایین و
///     بستن با تأیید.
/// </summary>
public class frmTrainingColumns : frmJaltelin
{
    private readonly CheckedListBox list;

    /// <summary>
    /// Null until Accept runs, and PickColumns and PickCourseColumns read it only after an OK
    /// result.
    /// </summary>
    internal List<string> Result { get; private set; }

    /// <summary>
    /// Person-column variant: passes no catalog, so the main constructor loads
    /// TrainingKit.AllColumns.
    /// </summary>
    internal frmTrainingColumns(string title, IList<string> current) : this(title, current, null, "★ فیلد سفارشی اشخاص") { }

    /// <summary>
    ///     همین فرم برای ستون\u200Cهای اشخاص و فهرست دوره\u200Cها. <paramref name="all"/>
    ///     همه‌ی ستون\u200Cهای قابل نمایش (پایه + دلخواه) و <paramref name="hint"/> برچسب فیلدهای دلخواه در کنار
    ///     فرمان‌های بالا/پایین.
    /// </summary>
    internal frmTrainingColumns(string title, IList<string> current, List<PersonColumn> all, string hint)
    {
        ModernFields = false; // انتخاب و چیدمان ستون\u200Cها فهرست/دکمه کلاسیک است
        KeyPreview = true;
        // The title argument becomes the window caption only when a catalog is passed, and it
        // always titles the card.
        Text = all == null ? "ستون\u200Cهای مشخصات اشخاص" : title;
        ClientSize = new Size(440, 560);
        StartPosition = FormStartPosition.CenterParent;
        BackColor = CheckFormKit.PageBack;
        RightToLeft = RightToLeft.Yes;
        ShowInTaskbar = false;
        if (all == null) all = TrainingKit.AllColumns();
        // Index used to turn the current keys into columns and to filter out keys missing from the
        // catalog.
        Dictionary<string, PersonColumn> byKey = all.ToDictionary(a => a.Key, a => a);
        list = new CheckedListBox
        {
            Dock = DockStyle.Fill, BorderStyle = BorderStyle.None, CheckOnClick = true,
            RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.5f), IntegralHeight = false
        };
        // Current keys that are known, without repeats, in the given order, all checked.
        foreach (PersonColumn c in current.Where(byKey.ContainsKey).Distinct().Select(k => byKey[k]))
            list.Items.Add(new LetterKit.Item { Text = c.Caption + (c.IsCustom ? "  ★" : ""), Tag = c.Key }, true);
        // Columns not in the current list follow in catalog order, unchecked.
        foreach (PersonColumn c in all.Where(a => !current.Contains(a.Key)))
            list.Items.Add(new LetterKit.Item { Text = c.Caption + (c.IsCustom ? "  ★" : ""), Tag = c.Key }, false);

        Panel card = CheckFormKit.Card(title, null, TrainingKit.Accent);
        card.Margin = new Padding(0, 10, 0, 8);
        Panel cs = CheckFormKit.CardBody(card);
        Panel box = new Panel { Dock = DockStyle.Fill, Padding = new Padding(10, 6, 10, 6), BackColor = Color.White };
        box.Controls.Add(list);
        cs.Controls.Add(box);
        cs.Controls.Add(LetterKit.Toolbar(
            LetterKit.ToolButton("بالا", TrainingKit.GUp, TrainingKit.Accent, () => Move(-1)),
            LetterKit.ToolButton("پایین", TrainingKit.GDown, TrainingKit.Accent, () => Move(1)),
            new Label { AutoSize = true, Text = hint, ForeColor = CheckFormKit.Muted, Font = CheckFormKit.Regular(8.25f), Margin = new Padding(10, 9, 0, 0) }));
        TableLayoutPanel layout = CheckFormKit.Root(0f);
        layout.Controls.Add(card, 0, 0);
        Button use = LetterKit.Button("btnSaveJaltelin", "تایید", "F2", 0xE74E, true, Color.White, 110, Accept);
        Button close = LetterKit.Button("btnExitJaltelin", "انصراف", "Esc", 0xE711, false, CheckFormKit.Danger, 110, Close);
        Controls.Add(layout);
        Controls.Add(CheckFormKit.Footer(null, close, use));
        FormStyler.StyleShell(this);
    }

    /// <summary>
    /// Moves the selected row by step (−1 up, +1 down), and does nothing without a selection or at
    /// either end, e.g. moving up from index 0.
    /// </summary>
    private void Move(int step)
    {
        int i = list.SelectedIndex, j = i + step;
        if (i < 0 || j < 0 || j >= list.Items.Count)
            return;
        object item = list.Items[i];
        // The check state is read before removal and set again after insertion, because a
        // reinserted item comes back unchecked.
        bool ch = list.GetItemChecked(i);
        list.Items.RemoveAt(i);
        list.Items.Insert(j, item);
        list.SetItemChecked(j, ch);
        list.SelectedIndex = j;
    }

    /// <summary>
    /// Each item's Tag holds the column key.
    /// </summary>
    private void Accept()
    {
        Result = new List<string>();
        for (int i = 0; i < list.Items.Count; i++)
            if (list.GetItemChecked(i))
                Result.Add((string)((LetterKit.Item)list.Items[i]).Tag);
        // Setting DialogResult closes the modal dialog and makes ShowDialog return OK.
        DialogResult = DialogResult.OK;
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // F2 runs Accept before the control with focus gets the key.
        if (keyData == Keys.F2)
        {
            Accept();
            return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }
}
