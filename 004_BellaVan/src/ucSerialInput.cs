/*
 * Fills a grid with product serials in three ways: a single typed serial appended as one row, a
 * numeric range expanded into rows, or a text file whose semicolon-terminated lines become rows.
 * Single serials go straight into the grid's rows. The range and file paths build a DataTable with
 * RowIndex and ProductSerial columns and bind it as the grid's DataSource. Pressing Enter in
 * either serial box runs the add logic, and the shared flag bol pulls focus back to txtSerial
 * afterwards.
 */
using System;
using System.Data;
using System.Windows.Forms;
using static ObvaVo.Windows.Enumaration;
using ObvaVo.Windows.Forms;
using BellaVan.Properties;

namespace BellaVan
{
    /// <summary>
    /// ثبت سریال چند کالا با قابلیت خواندن از فایل و نگهداری ترتیب
    /// </summary>
    public partial class ucSerialInput : UserControl
    {
        public ucSerialInput()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Appends one row only when txtSerial has no ';' and txtFromSerial is both hidden and
        /// empty. Otherwise the range ends come from the two boxes or from splitting txtSerial on
        /// ';'. An empty txtSerial returns without changing anything.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.txtSerial.Text))
                return;
            
            if (!this.txtSerial.Text.Contains(";") && txtFromSerial.Visible == false && string.IsNullOrEmpty(txtFromSerial.Text))
            {
                this.radGridView1.Rows.AddNew();
                // The new row is the last one, and its number is its zero-based Index plus one, so
                // the third row gets 3.
                this.radGridView1.Rows[this.radGridView1.Rows.Count - 1].Cells["clmProductSerial"].Value =
                    this.txtSerial.Text;
                this.radGridView1.Rows[this.radGridView1.Rows.Count - 1].Cells["clmRowIndex"].Value =
                    this.radGridView1.Rows[this.radGridView1.Rows.Count - 1].Index + 1;
            }
            else
            {
                string[] str1 = new string[2];
                // اگر تکست باکس سریال از حتم فیزیکی نمایش داده شده باشد
                if (txtFromSerial.Visible == true)
                {
                    // An empty range end falls back to "1".
                    str1[0] = !string.IsNullOrEmpty(txtFromSerial.Text) ? txtFromSerial.Text : "1";
                    str1[1] = !string.IsNullOrEmpty(txtSerial.Text) ? txtSerial.Text : "1";
                }
                else
                    str1 = this.txtSerial.Text.Split(';');

                // Both ends are parsed with double.Parse, which throws on non-numeric text.
                var str2 = double.Parse(str1[0]);
                var str3 = double.Parse(str1[1]);
                // For example, ends 100 and 50200 differ by 50100, so they are refused.
                if (Math.Abs(str3-str2) > 50000)
                {
                    AppMessageBox.Show("رنج سریال نمی تواند بیش از پنجاه هزار عدد باشد.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                var dataTable = new DataTable();
                var dataColumn1 = new DataColumn("RowIndex",typeof (int));
                var dataColumn2 = new DataColumn("ProductSerial",typeof (string));
                dataTable.Columns.Add(dataColumn1);
                dataTable.Columns.Add(dataColumn2);
                dataTable.BeginLoadData();
                var num = 1;
                // Counts up inclusively, so 5;8 yields serials 5, 6, 7 and 8 numbered 1 to 4. If
                // the first end is larger, the loop adds no rows.
                for (var index = str2; index <= str3; index++)
                {
                    var dataRow = dataTable.NewRow();
                    dataRow["RowIndex"] =  num;
                    dataRow["ProductSerial"] =  index;
                    dataTable.Rows.Add(dataRow);
                    ++num;
                }
                // Binding the new table replaces any rows already in the grid instead of appending
                // to them.
                this.radGridView1.DataSource = dataTable;
            }
            // Clears both boxes and hides the range box, so the next add starts in single mode.
            this.txtSerial.Text = "";
            txtSerial.Focus();
            this.txtFromSerial.Text = "";
            this.txtFromSerial.Visible = false;
        }

        private void txtSerial_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void txtSerial_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Set when Enter triggered an add, so the Leave that follows returns focus to txtSerial
        /// once.
        /// </summary>
        private bool bol;
        private void txtSerial_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                bol = true;
                e.Handled = true;
                // Passes null EventArgs, which btnAdd_Click never reads.
                this.btnAdd_Click(sender, null);
                this.txtSerial.Focus();
            }
        }

        private void txtSerial_Leave(object sender, EventArgs e)
        {
            // Both serial boxes share this handler, and focus always goes back to txtSerial.
            if (bol)
            {
                this.txtSerial.Focus();
            }
            bol = false;
        }

        private void btnReadSerialFromFile_Click(object sender, EventArgs e)
        {
            var openFileDialog = new OpenFileDialog
            {
                Filter = @"txt File|*.txt"

            };
            openFileDialog.ShowDialog(this);
            // Cancelling the dialog leaves FileName empty, so nothing is loaded.
            if (openFileDialog.FileName == "")
                return;
            var dataTable = new DataTable();
            var str1 = string.Empty;
            using (var streamReader = new System.IO.StreamReader(openFileDialog.FileName))
            {
                var dataColumn1 = new DataColumn("RowIndex", typeof(int));
                var dataColumn2 = new DataColumn("ProductSerial", typeof(string));
                dataTable.Columns.Add(dataColumn1);
                dataTable.Columns.Add(dataColumn2);
                dataTable.BeginLoadData();
                var num = 1;
                while ((str1 = streamReader.ReadLine()) != null)
                {
                    // Keeps only non-empty lines ending in ';' and strips that character, so
                    // "A123;" becomes "A123". Skipped lines do not advance the row number.
                    if (str1 != "" && str1[str1.Length - 1] == ';')
                    {
                        var dataRow = dataTable.NewRow();
                        dataRow["RowIndex"] =  num;
                        dataRow["ProductSerial"] =  str1.Substring(0, str1.Length - 1);
                        dataTable.Rows.Add(dataRow);
                        ++num;
                    }
                }
            }
            dataTable.EndLoadData();
            this.radGridView1.DataSource = dataTable;
        }

        private void btnAddSerialFromRange_Click(object sender, EventArgs e)
        {
            // Showing this box switches btnAdd_Click into range mode, with this box as the start
            // and txtSerial as the end.
            this.txtFromSerial.Visible = true;
            this.txtFromSerial.Focus();
        }

        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {

        }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {

        }
    }
}
