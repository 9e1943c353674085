using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// The code of a box of national cards, typed in two parts: the date part (eight digits, such
    /// as 14030215) and the box number. eID_Prop joins them as "eID-" + date + "-CP-" + number, so
    /// an empty box reads "eID--CP-"; setting it splits a code of that shape back into the parts.
    /// </summary>
    public class ucBoxCod : UserControl
    {
        private const string Head = "eID-", Middle = "-CP-";
        public readonly TextBox txtDate = new TextBox { MaxLength = 8, TextAlign = HorizontalAlignment.Center, RightToLeft = RightToLeft.No };
        public readonly TextBox txtNumber = new TextBox { MaxLength = 20, TextAlign = HorizontalAlignment.Center, RightToLeft = RightToLeft.No };

        public ucBoxCod()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4, RowCount = 1, RightToLeft = RightToLeft.No };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            table.Controls.Add(new Label { Text = Head, AutoSize = true, Anchor = AnchorStyles.Left, Font = new Font("Tahoma", 9F) }, 0, 0);
            txtDate.Dock = txtNumber.Dock = DockStyle.Fill;
            table.Controls.Add(txtDate, 1, 0);
            table.Controls.Add(new Label { Text = Middle, AutoSize = true, Anchor = AnchorStyles.Left, Font = new Font("Tahoma", 9F) }, 2, 0);
            table.Controls.Add(txtNumber, 3, 0);
            Controls.Add(table);
            // Only digits go in the parts; Persian digits are turned into Latin ones.
            foreach (TextBox t in new[] { txtDate, txtNumber })
                t.KeyPress += (s, e) =>
                {
                    if (e.KeyChar >= '۰' && e.KeyChar <= '۹') e.KeyChar = (char)('0' + (e.KeyChar - '۰'));
                    if (!char.IsControl(e.KeyChar) && !(e.KeyChar >= '0' && e.KeyChar <= '9')) e.Handled = true;
                };
            // A full date part moves on to the number.
            txtDate.TextChanged += delegate { if (txtDate.Focused && txtDate.Text.Length == txtDate.MaxLength) txtNumber.Focus(); };
        }

        public string eID_Prop
        {
            get { return Head + txtDate.Text.Trim() + Middle + txtNumber.Text.Trim(); }
            set
            {
                string code = value ?? "";
                if (code.StartsWith(Head, StringComparison.OrdinalIgnoreCase)) code = code.Substring(Head.Length);
                int at = code.IndexOf(Middle, StringComparison.OrdinalIgnoreCase);
                txtDate.Text = at >= 0 ? code.Substring(0, at) : code;
                txtNumber.Text = at >= 0 ? code.Substring(at + Middle.Length) : "";
            }
        }
    }
}
