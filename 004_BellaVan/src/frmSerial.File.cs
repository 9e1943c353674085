using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmSerial
    {
        private static readonly char[] SerialSeparators = { ';', ',', '،', '\t', '\r', '\n', ' ' };

        /// <summary>
        /// Fills the list from serialFile when several serials were typed in the box, or else from
        /// a text file the user picks. A file replaces the list (btnReadSerialFromFile_Click has
        /// asked); typed serials join it. Each serial takes the fixed product of this form, or
        /// the product its serial model names. A serial already in the list goes to
        /// dataWrongSerial as a duplicate.
        /// </summary>
        private void ReadSerialFileIntoGrid()
        {
            string text;
            if (bolMultiSerialInTxtSerial)
            {
                text = serialFile.ToString();
                serialFile.Clear();
                bolMultiSerialInTxtSerial = false;
            }
            else
            {
                using (var dlg = new OpenFileDialog { Filter = "فایل سریال (*.txt;*.csv)|*.txt;*.csv|همه فایل\u200cها (*.*)|*.*" })
                {
                    if (dlg.ShowDialog(this) != DialogResult.OK) return;
                    text = File.ReadAllText(dlg.FileName);
                }
                dataTable.Rows.Clear();
            }

            var inList = new HashSet<string>(dataTable.AsEnumerable().Select(r => (r.Field<string>("ProductSerial") ?? "").ToUpper()));
            foreach (string part in text.Split(SerialSeparators, StringSplitOptions.RemoveEmptyEntries))
            {
                string serial = part.Trim().ToUpper();
                if (serial.Length == 0) continue;
                if (!inList.Add(serial))
                {
                    DataRow wrong = dataWrongSerial.NewRow();
                    wrong["ProductSerial"] = serial;
                    wrong["WrongSerialDescription"] = "سریال تکراری.";
                    dataWrongSerial.Rows.Add(wrong);
                    continue;
                }
                DataRow row = dataTable.NewRow();
                row["RowIndex"] = dataTable.Rows.Count + 1;
                row["ProductSerial"] = serial;
                long productID = lngProductIDForExitSerial > 0 ? lngProductIDForExitSerial
                    : lngProductID > 0 ? lngProductID : clsPublic.Get_ProductID_With_SerialModel(serial);
                if (productID > 0) row["ProductID"] = productID;
                if (lngRepositoryIDForSerial != 0) row["RepositoryID"] = lngRepositoryIDForSerial;
                dataTable.Rows.Add(row);
            }

            radGridView1.DataSource = null;
            radGridView1.DataSource = dataTable;
            if (dataWrongSerial.Rows.Count > 0)
            {
                if (frmEntrySerialGroupInstance.IsDisposed) frmEntrySerialGroupInstance = new frmEntrySerialGroup();
                frmEntrySerialGroupInstance.radGridView1.DataSource = dataWrongSerial;
                lblError.Visible = true;
            }
            btnDeleteSerialList.Enabled = dataTable.Rows.Count > 0;
            lblSerialCount.Text = string.Format("تعداد سریال {0}", radGridView1.Rows.Count().ToString());
        }
    }
}
