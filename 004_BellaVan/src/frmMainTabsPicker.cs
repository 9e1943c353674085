/*
 * Shows, as a dialog, the forms from clsMainTabs.Catalog whose Available() returns true, with
 * previously saved keys ticked and listed first in their saved order. The up and down buttons swap
 * entries in items and rewrite the row texts, carrying each row's tick along with its form. Save
 * collects the ticked keys in row order and hands them to clsMainTabs.Save, and the dialog closes
 * with OK only when that call returns true. Move and Commit both rely on items and list rows
 * staying index-aligned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// pick the multi_separated forms that should get their own tab next to the work tab - and in which
    /// order they come after it. the list is for this person only.
    /// </summary>
    internal sealed class frmMainTabsPicker : Form
    {
        readonly ListView list = new ListView();
        /// <summary>
        /// items[i] is the form shown in list.Items[i]; when nothing is available it stays empty
        /// while the list holds one placeholder row.
        /// </summary>
        readonly List<MainTabItem> items = new List<MainTabItem>();

        public frmMainTabsPicker()
        {
            Text = "تب‌های فرم‌ها در صفحه اصلی";
            RightToLeft = RightToLeft.Yes; RightToLeftLayout = true; Font = new Font("Tahoma", 9.5f);
            StartPosition = FormStartPosition.CenterParent; Size = new Size(700, 440); MinimumSize = new Size(560, 340);
            ShowInTaskbar = false; KeyPreview = true;

            var lblInfo = new Label { Dock = DockStyle.Top, Height = 52, Padding = new Padding(10, 8, 10, 0),
                                       Text = "فرم‌های تیک‌خورده به‌صورت یک تب کنار «میز کار» و «تقویم» می‌آیند و فقط برای شما هستند. با کلیک راست روی نوار تب‌ها هم می‌توانید همین پنجره را باز کنید یا یک تب را بردارید." };
            Controls.Add(lblInfo);

            list.Dock = DockStyle.Fill; list.View = View.Details; list.CheckBoxes = true; list.FullRowSelect = true;
            list.MultiSelect = false; list.HideSelection = false; list.RightToLeft = RightToLeft.Yes; list.RightToLeftLayout = true;
            list.Columns.Add("فرم", 230); list.Columns.Add("توضیح", 400);
            Controls.Add(list); list.BringToFront();

            var pnl = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 46, Padding = new Padding(8, 6, 8, 6), FlowDirection = FlowDirection.RightToLeft };
            Controls.Add(pnl);
            pnl.Controls.Add(MakeButton("انصراف", 90, (s, e) => { DialogResult = DialogResult.Cancel; Close(); }));
            pnl.Controls.Add(MakeButton("ذخیره", 110, (s, e) => Commit()));
            pnl.Controls.Add(MakeButton("پایین‌تر", 90, (s, e) => Move(1)));
            pnl.Controls.Add(MakeButton("بالاتر", 90, (s, e) => Move(-1)));

            Fill();
            // both lookups match the captions given to MakeButton above, so a caption must change
            // in both places or First throws.
            AcceptButton = pnl.Controls.OfType<Button>().First(b => b.Text == "ذخیره");
            CancelButton = pnl.Controls.OfType<Button>().First(b => b.Text == "انصراف");
        }

        static Button MakeButton(string text, int width, EventHandler click)
        {
            var b = new Button { Text = text, Size = new Size(width, 32) }; b.Click += click; return b;
        }

        // the ordered chosen list first (in that order), then the rest of the forms this person can
        // open at all, in catalog order, unticked. a forgotten choice (form no longer there) just drops.
        void Fill()
        {
            var chosen = clsMainTabs.ReadKeys();
            var available = new List<MainTabItem>();
            // an Available() that throws counts as not available, so one bad entry does not stop
            // the dialog from opening.
            foreach (var it in clsMainTabs.Catalog) { bool ok = false; try { ok = it.Available(); } catch (Exception) { } if (ok) available.Add(it); }

            items.Clear();
            // saved keys whose form is gone or no longer available are skipped here.
            foreach (var key in chosen) { var it = available.FirstOrDefault(i => i.Key == key); if (it != null) items.Add(it); }
            // example: saved keys [b, a] and available [a, b, c] give items [b, a, c] with
            // tickedCount 2, so b and a are ticked and c is not.
            int tickedCount = items.Count;
            items.AddRange(available.Where(i => !items.Contains(i)));

            list.Items.Clear();
            for (int i = 0; i < items.Count; i++)
            {
                var it = new ListViewItem(items[i].Title()); it.SubItems.Add(items[i].Description ?? "");
                it.Checked = i < tickedCount;
                list.Items.Add(it);
            }
            // turning checkboxes off for the placeholder makes Commit save an empty key list.
            if (list.Items.Count == 0) { var it = new ListViewItem("فرمی که به آن دسترسی داشته باشید برای افزودن به صفحه اصلی وجود ندارد."); it.ForeColor = SystemColors.GrayText; list.Items.Add(it); list.CheckBoxes = false; }
            else list.Items[0].Selected = true;
        }

        void Move(int delta)
        {
            if (items.Count == 0 || list.SelectedIndices.Count == 0) return;
            int at = list.SelectedIndices[0], to = at + delta;
            // moving the top row up or the bottom row down does nothing.
            if (to < 0 || to >= items.Count) return;
            var it = items[at]; items[at] = items[to]; items[to] = it;
            // rows stay in place and only their texts are rewritten, so the ticks are read first
            // and swapped below to follow the moved forms.
            bool ck1 = list.Items[at].Checked, ck2 = list.Items[to].Checked;
            list.BeginUpdate();
            for (int i = 0; i < items.Count; i++) { list.Items[i].Text = items[i].Title(); list.Items[i].SubItems[1].Text = items[i].Description ?? ""; }
            list.Items[at].Checked = ck2; list.Items[to].Checked = ck1;
            list.EndUpdate();
            list.Items[at].Selected = false; list.Items[to].Selected = true; list.Items[to].EnsureVisible();
        }

        void Commit()
        {
            var keys = new List<string>();
            // with the placeholder shown, keys stays empty.
            if (items.Count > 0 && list.CheckBoxes)
                for (int i = 0; i < items.Count && i < list.Items.Count; i++)
                    if (list.Items[i].Checked) keys.Add(items[i].Key);
            // if Save returns false the dialog stays open with the user's choices intact.
            if (clsMainTabs.Save(keys)) { DialogResult = DialogResult.OK; Close(); }
        }
    }
}
