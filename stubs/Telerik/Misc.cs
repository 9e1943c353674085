// Part of a working replacement for Telerik's WinForms controls: drop-down list, button base, conditional formatting dialog, localization.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    /// <summary>Base of the button controls: a Windows Forms button.</summary>
    public class RadButtonBase : Button
    {
        /// <summary>
        /// ThemeName is only stored here and no theme is applied, whereas in Telerik setting it
        /// restyles the control with the named theme.
        /// </summary>
        public string ThemeName { get; set; }
    }

    public class RadDropDownListElement : LightVisualElement
    {
        readonly ComboBox box;
        internal RadDropDownListElement(ComboBox box) { this.box = box; }
        public bool IsPopupOpen { get { return box.DroppedDown; } }
    }

    /// <summary>A drop-down list: hosts a ComboBox.</summary>
    public class RadDropDownList : RadControl
    {
        protected override Size DefaultSize { get { return new Size(125, 20); } }
        readonly ComboBox box = new ComboBox { Dock = DockStyle.Fill };
        readonly RadDropDownListElement element;
        public RadDropDownList()
        {
            element = new RadDropDownListElement(box) { ElementTreeControl = this };
            Controls.Add(box);

            box.SelectedIndexChanged += (s, e) => { var h = SelectedIndexChanged; if (h != null) h(this, e); };
        }
        public RadDropDownListElement DropDownListElement { get { return element; } }
        public ComboBox.ObjectCollection Items { get { return box.Items; } }
        public object DataSource { get { return box.DataSource; } set { box.DataSource = value; } }
        public string DisplayMember { get { return box.DisplayMember; } set { box.DisplayMember = value; } }
        public string ValueMember { get { return box.ValueMember; } set { box.ValueMember = value; } }
        public int SelectedIndex { get { return box.SelectedIndex; } set { box.SelectedIndex = value; } }
        public object SelectedValue { get { return box.SelectedValue; } set { box.SelectedValue = value; } }
        public object SelectedItem { get { return box.SelectedItem; } set { box.SelectedItem = value; } }
        public RadDropDownStyle DropDownStyle { get { return box.DropDownStyle == ComboBoxStyle.DropDownList ? RadDropDownStyle.DropDownList : RadDropDownStyle.DropDown; } set { box.DropDownStyle = value == RadDropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; } }
        public override string Text { get { return box.Text; } set { box.Text = value; } }
        /// <summary>
        /// This is a plain EventHandler that passes on the ComboBox's own EventArgs, whereas
        /// Telerik's SelectedIndexChanged is a PositionChangedEventHandler whose arguments carry
        /// the new position, so handlers written against Telerik's signature do not fit it.
        /// </summary>
        public event EventHandler SelectedIndexChanged;
    }

    /// <summary>Lists the conditional formatting of a template's columns and lets rules be added or removed.</summary>
    public class ConditionalFormattingForm : Form
    {
        readonly GridViewTemplate template;
        readonly ListBox list = new ListBox { Dock = DockStyle.Fill };
        readonly ComboBox column = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
        readonly ComboBox type = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 100 };
        readonly TextBox value1 = new TextBox { Width = 70 }, value2 = new TextBox { Width = 70 };
        readonly CheckBox toRow = new CheckBox { Text = "Row", AutoSize = true };
        readonly Button color = new Button { Text = "Color", AutoSize = true }, add = new Button { Text = "+", Width = 30 }, remove = new Button { Text = "-", Width = 30 };
        Color chosen = Color.LightYellow;

        public ConditionalFormattingForm(GridViewTemplate template, GridViewDataColumn selectedColumn)
        {
            this.template = template;
            Text = "Conditional formatting";
            Size = new Size(620, 320);
            StartPosition = FormStartPosition.CenterParent;
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            bar.Controls.AddRange(new Control[] { column, type, value1, value2, toRow, color, add, remove });
            Controls.Add(list); Controls.Add(bar);
            foreach (var c in template.Columns) column.Items.Add(c.Name);
            if (selectedColumn != null) column.SelectedItem = selectedColumn.Name; else if (column.Items.Count > 0) column.SelectedIndex = 0;
            foreach (var t in Enum.GetValues(typeof(ConditionTypes))) type.Items.Add(t);
            type.SelectedItem = ConditionTypes.Equal;
            color.Click += (s, e) => { using (var d = new ColorDialog { Color = chosen }) if (d.ShowDialog(this) == DialogResult.OK) chosen = d.Color; };
            add.Click += (s, e) =>
            {
                var col = template.Columns[Convert.ToString(column.SelectedItem)];
                if (col == null) return;
                var cf = new ConditionalFormattingObject(col.Name + " " + type.SelectedItem + " " + value1.Text, (ConditionTypes)type.SelectedItem, value1.Text, value2.Text, toRow.Checked);
                if (toRow.Checked) cf.RowBackColor = chosen; else cf.CellBackColor = chosen;
                col.ConditionalFormattingObjectList.Add(cf);
                Fill(); template.Refresh();
            };
            remove.Click += (s, e) =>
            {
                var item = list.SelectedItem as Entry;
                if (item == null) return;
                item.Column.ConditionalFormattingObjectList.Remove(item.Rule);
                Fill(); template.Refresh();
            };
            Fill();
        }

        sealed class Entry
        {
            public GridViewDataColumn Column; public ConditionalFormattingObject Rule;
            public override string ToString() { return Column.Name + ": " + Rule.Name; }
        }

        void Fill()
        {
            list.Items.Clear();
            foreach (var c in template.Columns) foreach (var r in c.ConditionalFormattingObjectList) list.Items.Add(new Entry { Column = c, Rule = r });
        }
    }
}

namespace Telerik.WinControls.UI.Localization
{
    /// <summary>Texts the grid shows; set CurrentProvider to a subclass to translate them.</summary>
    public class RadGridLocalizationProvider
    {
        static RadGridLocalizationProvider current;
        public static RadGridLocalizationProvider CurrentProvider { get { return current ?? (current = new RadGridLocalizationProvider()); } set { current = value; } }
        /// <summary>The text for an id; the base returns the id itself.</summary>
        public virtual string GetLocalizedString(string id) { return id; }
    }
}

namespace Telerik.WinControls.Localization { internal static class LocalizationNamespace { } }
namespace Telerik.WinControls.UI.Data { internal static class DataNamespace { } }
namespace Telerik.WinControls.UI.Export { internal static class ExportNamespace { } }
namespace Telerik.WinControls.Export.GridViewExcelML.Serializer { internal static class SerializerNamespace { } }
namespace Telerik.WinControls.GridView.GroupExpand { internal static class GroupExpandNamespace { } }
namespace Telerik.WinControls.Demo.MultiPagePrinting { internal static class MultiPagePrintingNamespace { } }
