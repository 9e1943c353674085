/*
 * Collects product serial numbers for one serial operation (entry, exit or transfer, chosen by the
 * Serial_Type given to the constructor). The user enters them one at a time, through a serial
 * search dialog or as a separated list. A single typed serial goes through btnAddSerial_Click,
 * which runs length and pattern rules, stock and history lookups and a duplicate scan of the grid,
 * and resolves a product and repository. It then writes the row into radGridView1 and into
 * dataTable. Several serials separated by ';', ',' or the Arabic comma are collected in serialFile
 * and handed to the file-reading path, which runs through backgroundWorker1. Rejected duplicates
 * build up in dataWrongSerial, which lblError opens for viewing, and btnSaveJaltelin closes the
 * form with DialogResult.OK so the caller can read the collected rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using System.Management;
using System.Globalization;
using System.Text.RegularExpressions;
using Telerik.WinControls.Data;
using System.ServiceModel.Channels;

namespace BellaVan
{
    public partial class frmSerial : frmJaltelin
    {
        #region Class Members

        /// <summary>
        /// Collects the raw text of multi-serial input before btnReadSerialFromFile_Click starts
        /// the background read.
        /// </summary>
        protected internal StringBuilder serialFile = new StringBuilder();
        /// <summary>
        /// Main list of accepted serials; its column names match the grid's FieldName values
        /// (RowIndex, ProductSerial, ProductID, RepositoryID) set in the designer.
        /// </summary>
        public DataTable dataTable = new DataTable();
        /// <summary>
        /// Serials rejected as duplicates, with a description; it becomes the grid source of
        /// frmEntrySerialGroupInstance.
        /// </summary>
        public DataTable dataWrongSerial = new DataTable();
        private clsPublic.Serial_Type _serial_type;
        /// <summary>
        /// Product already fixed for the current serial; -1 means none is fixed yet, and
        /// btnAddSerial_Click puts it back to -1 after each add.
        /// </summary>
        private long lngProductIDForExitSerial = -1;
        /// <summary>
        /// Product chosen for this form; -1 means none. A value of 0 or -1 turns off the check at
        /// the exit path that rejects a serial stored under another product.
        /// </summary>
        public long lngProductID;
        /// <summary>
        /// Reused dialog that shows dataWrongSerial; btnAddSerial_Click creates a new one if this
        /// instance has been disposed.
        /// </summary>
        private frmEntrySerialGroup frmEntrySerialGroupInstance = new frmEntrySerialGroup();
        /// <summary>
        /// A DataColumn can belong to only one DataTable, so dataWrongSerial gets its own separate
        /// column objects below.
        /// </summary>
        private DataColumn integerColumn = new DataColumn("RowIndex", System.Type.GetType("System.Int32"));
        private DataColumn serialColumn = new DataColumn("ProductSerial", System.Type.GetType("System.String"));
        private DataColumn ProductIDColumn = new DataColumn("ProductID", System.Type.GetType("System.Int64"));
        private DataColumn RepositoryIDColumn = new DataColumn("RepositoryID", System.Type.GetType("System.Int32"));
        /// <summary>
        /// True when the last text added held a separator, or when serials came in as a list; it
        /// skips the single-serial checks and the overwrite prompt in btnReadSerialFromFile_Click.
        /// </summary>
        bool bolMultiSerialInTxtSerial = false;
        /// <summary>
        /// Enabled state of txtSerial and btnAddSerial saved when Insert is pressed in the grid,
        /// restored at the end of btnAddSerial_Click.
        /// </summary>
        bool bolEnableAddSerial = true;
        /// <summary>
        /// Set by the caller when the form is opened with a fixed product; it stops
        /// btnAddSerial_Click from resetting the product IDs to -1, and closing the form clears it.
        /// </summary>
        public bool bolInsertSerialFromFrmEntryAndExitSerial;
        /// <summary>
        /// Exit records loaded in frmSerial_Load, newest first, used to report when a serial not in
        /// stock was already taken out.
        /// </summary>
        private List<TblSerialDetail> lastExitSerial;
        private List<sp_ExistSerialListResult> _controleVorodeKala;
        /// <summary>
        /// Stored serials from sp_ExistSerialList called with all-zero filters and a null last
        /// argument, loaded on first read and then kept for the life of the form; the exit path
        /// searches this list for the typed serial.
        /// </summary>
        private List<sp_ExistSerialListResult> ControleVorodeKala
        {
            get
            {
                // The null-coalescing assignment runs the query only while the field is null, so
                // setting the property to null forces a reload on next read.
                return _controleVorodeKala ??
                       (_controleVorodeKala =
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ExistSerialList(0, 0, 0, 0,0,null).ToList());
            }
            set { _controleVorodeKala = value; }
        }

        sp_ExistSerialListResult sp_ExistSerialListResultInstance;
        private List<TblRepository> _tblRepository;
        /// <summary>
        /// Cached list of all repositories; several paths take the first entry as the default
        /// repository when none is chosen.
        /// </summary>
        private List<TblRepository> tblRepository
        {
            get
            {
                return _tblRepository ??
                       (_tblRepository =clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.ToList());
            }
            set { _tblRepository = value; }
        }
        private List<TblProduct> _tblProduct;

        /// <summary>
        /// Cached products whose Recycle flag equals 1; product lookups by ID in btnAddSerial_Click
        /// use this list, so products with another flag value resolve to null.
        /// </summary>
        private List<TblProduct> tblProduct
        {
            get
            {
                return _tblProduct ??
                       (_tblProduct =
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(tpr=>tpr.Recycle==1).ToList());
            }
            set { _tblProduct = value; }
        }
        /// <summary>
        /// Set when Enter adds a serial so txtSerial_Leave pulls focus back into the text box once,
        /// then cleared.
        /// </summary>
        bool bol;
        /// <summary>
        /// Set by Insert in the grid: the next serial is placed after the current row instead of at
        /// the end.
        /// </summary>
        bool bolInsertBetweenRow;
        /// <summary>
        /// When true, serials come from a file: pattern checks are skipped and the add path only
        /// resolves the product.
        /// </summary>
        public bool bolSelectSerialFromFile;
        /// <summary>
        /// Repository for the next added serial; 0 means not chosen, and the first repository is
        /// used instead.
        /// </summary>
        public long lngRepositoryIDForSerial = 0;
        private List<TblProduct> tblProductAddInRegardLessFactroy = new List<TblProduct>();
        bool bolAddSerialWithException = false;
        DataRow WrongRow;
        DataColumn WrongSerialintegerColumn = new DataColumn("RowIndex", System.Type.GetType("System.Int32"));
        DataColumn WrongSerialserialColumn = new DataColumn("ProductSerial", System.Type.GetType("System.String"));
        DataColumn WrongSerialDescriptionColumn = new DataColumn("WrongSerialDescription", System.Type.GetType("System.String"));
        DataRow row;
        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Builds the two in-memory tables before any row is added; a failure while adding columns
        /// is shown in a message box and the form is still created.
        /// </summary>
        public frmSerial(clsPublic.Serial_Type Serial_Type)
        {
            InitializeComponent();
            _serial_type = Serial_Type;
            try
            {

                dataTable.Columns.Add(integerColumn);
                dataTable.Columns.Add(serialColumn);
                dataTable.Columns.Add(ProductIDColumn);
                dataTable.Columns.Add(RepositoryIDColumn);


                dataWrongSerial.Columns.Add(WrongSerialintegerColumn);
                dataWrongSerial.Columns.Add(WrongSerialserialColumn);
                dataWrongSerial.Columns.Add(WrongSerialDescriptionColumn);
            }
            catch (Exception ex)
            {
                AppMessageBox.Show(ex.Message);
            }
        }

        #endregion
        /// <summary>
        /// Upper limit on rows in the grid; 0 or less means no limit, since the check in
        /// btnAddSerial_Click only runs when it is above 0.
        /// </summary>
        public int SerialCount { get; set; }
        #region Methods
        /// <summary>
        /// Reached with F6 through frmSerial_KeyDown; it has no body, so F6 does nothing.
        /// </summary>
        private void btnAddSerialFromRange_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Runs the file read on backgroundWorker1. If the grid already has rows and the input was
        /// not a multi-serial list, it first asks (default No) whether to replace the list, and a
        /// No answer stops here.
        /// </summary>
        public void btnReadSerialFromFile_Click(object sender, EventArgs e)
        {
            if (radGridView1.Rows.Count() > 0 && !bolMultiSerialInTxtSerial &&
                AppMessageBox.Show("در صورت انتخاب سریال از فایل اطلاعات موجود در لیست حذف شده و سریال های موجود در فایل انتخاب شده جایگزین میشود." +
                "\nدرصورتیکه سریال های موجود در لیست را نیاز دارید در ابتدا گزینه خیر این پنجره را انتخاب نمایید " +
                "\nسپس بر روی گزینه تایید در لیست سریال ها کلیک کنید و مجددا سریال های جدید را به لیست اضافه نمایید." +
                "\n\n آیا سریال های موجود در لیست حذف شود؟", "اخطار...", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                return;
            }
            // RunWorkerAsync throws if the worker is still busy, so a second F5 press during a
            // read raises an exception.
            backgroundWorker1.RunWorkerAsync();

        }
        private void ReadSerialFromFileOrBarCodeReader()
        {

        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Adds the serial in txtSerial. The steps run in order: separator detection, length and
        /// pattern rules, at least one repository, cleanup, count limit, stock and history checks,
        /// the duplicate scan of the grid, product and repository resolution, then the grid row and
        /// the dataTable row. Each failed step shows a message and returns with nothing added.
        /// </summary>
        private void btnAddSerial_Click(object sender, EventArgs e)
        {
            txtSerial.Text = txtSerial.Text;
            // Any of ';', ',' or the Arabic comma marks the text as a list of serials rather than
            // one serial.
            if (txtSerial.Text.Contains(";") || txtSerial.Text.Contains(",") || txtSerial.Text.Contains("،"))
            {
                bolMultiSerialInTxtSerial = true;
            }
            else
            {
                bolMultiSerialInTxtSerial = false;
            }
            // Length and pattern rules apply only to a single typed serial. They are skipped for
            // file input, when RegardlessFactoryPatternInEntry is set and when no company pattern is
            // active; the product's serial model (its model start) then names the product below.
            if (!bolMultiSerialInTxtSerial && !bolSelectSerialFromFile && !clsOption.RegardlessFactoryPatternInEntry
                && clsPublic.BellaVanRepositorydbmlDataContextInstance.TblExpressions.Any(ex => ex.IsActive))
            {
                string Regis = null;
                // Distinct lengths of active patterns, sorted. While scanning, Regis builds the
                // message text: for lengths 10, 12 and 15 and a 13-character input it becomes "10
                // ، 12" followed by the word for "or" and 15.
                var ln = (from result in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblExpressions
                          where result.IsActive == true
                          select new { ExpressionTextLength = result.ExpressionTextLength })
                    .Distinct().OrderBy(od => od.ExpressionTextLength).ToList();
                bool bol = false;
                for (int i = 0; i < ln.Count(); i++)
                {
                    // A match on any length ends the scan, so only the patterns of that exact
                    // length are tried next.
                    if (txtSerial.TextLength == ln[i].ExpressionTextLength)
                    {
                        bol = true;
                        Regis = "";
                        break;
                    }
                    if (i < ln.Count() - 1)
                    {
                        Regis += ln[i].ExpressionTextLength + " ، ";
                    }
                    else
                    {
                        // On the last length, the trailing separator added by the previous pass is
                        // cut off before the final length is joined.
                        Regis = Regis.Remove(Regis.Length - 2);
                        Regis += " و یا " + ln[i].ExpressionTextLength;
                    }
                }
                if (!bol)
                {
                    AppMessageBox.Show($"طول سریال وارد شده معتبر نمیباشد طول سریال {Regis} رقمی معتبر است. .", "سریال اشتباه", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    txtSerial.Focus();
                    return;
                }
                bol = false;
                // Only active patterns whose stored length equals the input length are tried; one
                // case-insensitive regex match is enough.
                var rl = (from result in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblExpressions
                          where result.IsActive == true && result.ExpressionTextLength == txtSerial.TextLength
                          select new { result.ExpressionText, result.ExpressionTextLength }).Distinct().ToList();
                foreach (var item in rl)
                {
                    if (Regex.IsMatch(txtSerial.Text, item.ExpressionText, RegexOptions.IgnoreCase))
                    {
                        bol = true;
                        break;
                    }
                    else
                    {
                        bol = false;
                    }
                }
                if (!bol)
                {
                    AppMessageBox.Show($"فرمت سریال وارد شده معتبر نمیباشد.", "سریال اشتباه", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    txtSerial.Focus();
                    return;
                }

            }
            // Serials need a repository: the loop opens the repository form modally and checks
            // again until one exists or the user answers No.
            while (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.Count() == 0)
            {
                if (AppMessageBox.Show(@"جهت ثبت ورود و خروج سریال در ابتدا باید از قسمت تعاریف نام حداقل یک انبار را تعریف نمایید." + "\n\n" + @" آیا تمایل دارید هم اکنون نام انبار را تعریف کنید ؟", "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                    return;
                }
                new frmRepository().ShowDialog();
            }

            // Percent signs and apostrophes are removed before any lookup, and an input that is
            // empty afterwards adds nothing.
            txtSerial.Text = txtSerial.Text.Replace("%", "").Replace("'", "");

            if (string.IsNullOrEmpty(txtSerial.Text))
            {
                return;
            }

            // For example, with SerialCount 5 and five grid rows, a sixth serial is refused.
            if (SerialCount > 0 && radGridView1.Rows.Count() >= SerialCount)
            {
                AppMessageBox.Show("تعداد سریال نمی تواند بیش از تعداد کالای انتخاب شده باشد.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }


            // Single serial path; text with a separator goes to the else branch at the end, which
            // passes it to the file-reading path.
            if (!txtSerial.Text.Contains(";") && !txtSerial.Text.Contains(",") && !txtSerial.Text.Contains("،"))
            {
                // Stock and history checks run only for entry, exit and transfer-out operations;
                // other types skip straight to the duplicate scan.
                if (_serial_type == clsPublic.Serial_Type.Vorod || _serial_type == clsPublic.Serial_Type.Khoroj || _serial_type == clsPublic.Serial_Type.KhorojeEnteghalBeAnbar)
                {
                    string strSerialType = null;
                    switch (_serial_type)
                    {
                        case clsPublic.Serial_Type.Vorod:
                            strSerialType = "ورود";
                            break;
                        case clsPublic.Serial_Type.Khoroj:
                            strSerialType = "خروج";
                            break;
                        case clsPublic.Serial_Type.VorodeAnbargardani:
                            strSerialType = "انتقال بین انبار";
                            break;
                        case clsPublic.Serial_Type.KhorojeEnteghalBeAnbar:
                            strSerialType = "جابه جایی کالا در انبار";
                            break;
                        case clsPublic.Serial_Type.Moghayeratgiri:
                            strSerialType = "مغایرت گیری";
                            break;
                    }

                    // Exit operations must find the serial among stored serials, or the user must
                    // confirm exiting a serial the system does not hold.
                    if (_serial_type == clsPublic.Serial_Type.Khoroj || _serial_type == clsPublic.Serial_Type.KhorojeEnteghalBeAnbar)
                    {
                        frmSearchProduct frmSearchProductInstance = new frmSearchProduct();
                        // With a product already fixed, only an exact case-insensitive match for
                        // that product counts. Otherwise a stored serial also matches when it
                        // contains the typed text minus a trailing letter, so "AB123X" matches
                        // stored "AB123".
                        List<sp_ExistSerialListResult> treOutputSerialResult =
                            lngProductIDForExitSerial>-1?
                         ControleVorodeKala.Where
                          (lng => lng.ProductID == lngProductIDForExitSerial && lng.SerialNumber.ToUpper() == txtSerial.Text.ToUpper()).ToList():
                         ControleVorodeKala.Where
                          (lng => lng.SerialNumber.ToUpper() == txtSerial.Text.ToUpper() ||
                          lng.SerialNumber.Contains(char.IsLetter(System.Convert.ToChar(txtSerial.Text.Substring(txtSerial.Text.Trim().Length - 1))) == true ? txtSerial.Text.Substring(0, txtSerial.Text.Length - 1) : txtSerial.Text)
                          ).ToList();
                        bool bolis = char.IsLetter(System.Convert.ToChar(txtSerial.Text.Substring(txtSerial.Text.Trim().Length - 1)));
                        // Not in stock: first look for a previous exit of the serial, then fall
                        // back to resolving a product by serial model or by the product search
                        // dialog.
                        if (treOutputSerialResult == null || treOutputSerialResult.Count() == 0)
                        {
                            TblSerialDetail LastExitSerialResult =
                                lastExitSerial.Where
                                    (sn => sn.SerialNumber.ToUpper() == txtSerial.Text.ToUpper() || 
                                    sn.SerialNumber.Contains(char.IsLetter(System.Convert.ToChar(txtSerial.Text.Substring(txtSerial.Text.Trim().Length - 1))) == true ? txtSerial.Text.Substring(0, txtSerial.Text.Length - 1) : txtSerial.Text)
                                    ).FirstOrDefault();
                            // Because lastExitSerial is ordered newest first, this is the most
                            // recent exit; accepting adopts its stored spelling and product.
                            if (LastExitSerialResult != null)
                            {
                                if (AppMessageBox.Show(string.Format(@"سریال {0} در تاریخ {1} از سیستم خارج شده و مجود نیست آیا خروج آنرا ثبت میکنید؟", txtSerial.Text, LastExitSerialResult.TblSerialMain.OperationDate.ToShortDateString()), "خروج سریال وارد نشده",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.No)
                                    return;
                                txtSerial.Text = LastExitSerialResult.SerialNumber;
                                lngProductIDForExitSerial = LastExitSerialResult.ProductID;
                            }
                            else
                            {
                                if (AppMessageBox.Show(string.Format(@"سریال {0} در سیستم موجود نیست آیا خروج آنرا ثبت میکنید؟",txtSerial.Text.ToUpper()), "خروج سریال وارد نشده",
                                   MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.No)
                                    return;

                                frmSearchProductInstance.lblTitr.Text = " کالایی جهت خروج سریال پیدا نشد لطفا نام کالای مورد نظر را انتخاب نمایید.  ";

                                // The serial model lookup runs when no product is fixed or when it
                                // finds a non-zero ID; a result of -1 then opens the product
                                // search dialog.
                                if (lngProductID == -1 || clsPublic.Get_ProductID_With_SerialModel(txtSerial.Text) != 0)
                                {
                                    lngProductID = clsPublic.Get_ProductID_With_SerialModel(txtSerial.Text);
                                }
                                lngRepositoryIDForSerial = tblRepository.FirstOrDefault().RepositoryID;
                                if (lngProductID == -1)
                                {
                                    frmSearchProductInstance.ShowDialog(this);
                                }
                                else
                                {
                                    frmSearchProductInstance.TblProductInstance = tblProduct.Where(pid => pid.ProductID == lngProductID).FirstOrDefault();
                                }

                                // Without a product chosen in the dialog or found in the cache,
                                // the exit is refused and nothing is added.
                                if (frmSearchProductInstance.TblProductInstance != null && frmSearchProductInstance.TblProductInstance.ProductID != -1)
                                {
                                    lngProductIDForExitSerial = frmSearchProductInstance.TblProductInstance.ProductID;
                                }
                                else
                                {
                                    lngProductIDForExitSerial = -1;
                                    AppMessageBox.Show("بدلیل انتخاب نکردن نام کالا امکان خروج سریال وجود ندارد", "خروج سریال وارد نشده", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // In stock: the stored product, serial spelling and repository of the
                            // first match replace the typed values.
                            lngProductIDForExitSerial = treOutputSerialResult.FirstOrDefault().ProductID.Value;
                            txtSerial.Text = treOutputSerialResult.FirstOrDefault().SerialNumber;
                            // A form opened for one product refuses a serial stored under a
                            // different product; 0 and -1 mean no product is fixed.
                            if (lngProductID != 0 && lngProductID != -1 && lngProductID != lngProductIDForExitSerial)
                            {
                                lngProductIDForExitSerial = -1;

                                AppMessageBox.Show(
                                        string.Format("این سریال مربوط به {0} میباشد و امکان خروج آن با {1} وجود ندارد.",
                                            lngProductIDForExitSerial > -1 ? clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(pid => pid.Recycle == 1).Where(pid => pid.ProductID == lngProductIDForExitSerial).FirstOrDefault().ProductName : "کالای دیگری",
                                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(pid => pid.Recycle == 1).Where(pid => pid.ProductID == lngProductID).FirstOrDefault().ProductName),
                                        "خروج سریال وارد نشده", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                            lngRepositoryIDForSerial = treOutputSerialResult.FirstOrDefault().RepositoryID.Value;
                            txtSerial.Text = treOutputSerialResult.FirstOrDefault().SerialNumber;
                        }
                    }
                    List<TblSerialDetail> treResultSerialDetais = null;
                    // History lookup: entry types search operation types 1 and 3, exit types 2 and
                    // 6, and both keep only records whose main entry has Recycle 1, with the same
                    // trailing-letter matching as above.
                    if (_serial_type == clsPublic.Serial_Type.VorodeAnbargardani || _serial_type == clsPublic.Serial_Type.Vorod)
                    {
                        treResultSerialDetais = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.Where
                             (sn => (sn.SerialNumber.ToUpper() == txtSerial.Text.ToUpper() || sn.SerialNumber.Contains(char.IsLetter(System.Convert.ToChar(txtSerial.Text.Substring(txtSerial.Text.Trim().Length - 1))) == true ? txtSerial.Text.Substring(0, txtSerial.Text.Length - 1) : txtSerial.Text)) && (sn.TblSerialMain.OperationTypeID == 1 || sn.TblSerialMain.OperationTypeID == 3)
                             ).Where(tsmRecycle => tsmRecycle.TblSerialMain.Recycle == 1).ToList();
                    }
                    else if (_serial_type == clsPublic.Serial_Type.Khoroj || _serial_type == clsPublic.Serial_Type.KhorojeAnbarGardani)
                    {
                        treResultSerialDetais = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.Where
                       (sn => (sn.SerialNumber.ToUpper() == txtSerial.Text.ToUpper() || sn.SerialNumber.Contains(char.IsLetter(System.Convert.ToChar(txtSerial.Text.Substring(txtSerial.Text.Trim().Length - 1))) == true ? txtSerial.Text.Substring(0, txtSerial.Text.Length - 1) : txtSerial.Text)) && (sn.TblSerialMain.OperationTypeID == 2 || sn.TblSerialMain.OperationTypeID == 6)
                       ).Where(tsmRecycle => tsmRecycle.TblSerialMain.Recycle == 1).ToList();
                    }

                    // Each earlier record is listed as product, repository, operation and date,
                    // and the user may still register the serial again (default Yes).
                    if (treResultSerialDetais != null && treResultSerialDetais.Count() > 0)
                    {
                        StringBuilder strTypeOperation = new StringBuilder();
                        foreach (var item in treResultSerialDetais)
                        {
                            strTypeOperation.Append(item.TblProduct.ProductName + " - " + item.TblRepository.RepositoryName + "( " + item.TblSerialMain.TblOperationType.OperationTypeName + @" ) - در تاریخ : " + item.TblSerialMain.OperationDate.ToShortDateString() + "\n\n");
                        }
                        if (AppMessageBox.Show(string.Format("{0} این سریال قبلا برای\n\n {1} ثبت شده است آیا آنرا مجددا ثبت میکنید؟", strSerialType, strTypeOperation),
                            "سریال تکراری",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) == DialogResult.No)
                        {
                            txtSerial.Focus();
                            txtSerial.SelectAll();
                            return;
                        }
                    }
                }
                int intTedad = 0;
                string strRow = null;
                try
                {
                    // Duplicate scan of the grid. A row counts when its serial equals the input
                    // ignoring case, or when one of the two is the other plus one trailing letter,
                    // so "12345A" in the grid matches an input of "12345". strRow collects the
                    // 1-based row numbers of the matches.
                    for (int i = 0; i < radGridView1.Rows.Count; i++)
                    {
                        if (radGridView1.Rows[i].Cells["clmProductSerial"].Value != null)
                            if (radGridView1.CurrentRow.Index != -1 && radGridView1.Rows[radGridView1.CurrentRow.Index].Cells["clmProductSerial"].Value != null)
                                if (radGridView1.Rows[i].Cells["clmProductSerial"].Value.ToString().ToUpper() == txtSerial.Text.ToUpper() || (radGridView1.Rows[i].Cells["clmProductSerial"].Value.ToString().Length != txtSerial.Text.Length && radGridView1.Rows[i].Cells["clmProductSerial"].Value.ToString().Length > txtSerial.Text.Length && (radGridView1.Rows[i].Cells["clmProductSerial"].Value.ToString().Substring(0, radGridView1.Rows[i].Cells["clmProductSerial"].Value.ToString().Length - 1) == txtSerial.Text && char.IsLetter(System.Convert.ToChar(radGridView1.Rows[i].Cells["clmProductSerial"].Value.ToString().Substring(radGridView1.Rows[i].Cells["clmProductSerial"].Value.ToString().Length - 1))))) || (radGridView1.Rows[i].Cells["clmProductSerial"].Value.ToString().Length != txtSerial.Text.Length && txtSerial.Text.Length > radGridView1.Rows[i].Cells["clmProductSerial"].Value.ToString().Length && radGridView1.Rows[i].Cells["clmProductSerial"].Value.ToString() == txtSerial.Text.Substring(0, txtSerial.Text.Length - 1) && char.IsLetter(System.Convert.ToChar(txtSerial.Text.ToString().Substring(txtSerial.Text.ToString().Length - 1)))))
                                {
                                    intTedad += 1;
                                    if (strRow == null)
                                        strRow = Convert.ToString((1 + i));
                                    else
                                        strRow += @" ، " + (1 + i);
                                }
                    }
                    // A duplicate is not added: it is logged in dataWrongSerial, bound to the
                    // review dialog, and lblError becomes visible so the user can open that list.
                    if (intTedad > 0)
                    {
                        WrongRow = dataWrongSerial.NewRow();
                        WrongRow["ProductSerial"] = txtSerial.Text.ToUpper();
                        WrongRow["WrongSerialDescription"] = "سریال تکراری.";
                        dataWrongSerial.Rows.Add(WrongRow);

                        if (frmEntrySerialGroupInstance.IsDisposed)
                        {
                            frmEntrySerialGroupInstance = new frmEntrySerialGroup();
                        }
                        frmEntrySerialGroupInstance.radGridView1.DataSource = dataWrongSerial;
                        lblError.Visible = true;
                        txtSerial.Focus();
                        txtSerial.SelectAll();

                        return;
                    }
                }
                catch (Exception ex)
                {
                    AppMessageBox.Show(ex.Message);
                    return;
                }

                // Normal add at the end of the grid. With no product fixed, entry-type operations
                // resolve one from the serial model, or from the search dialog when
                // RegardlessFactoryPatternInEntry is set.
                if (!bolInsertBetweenRow && !bolSelectSerialFromFile)
                {
                    if (lngProductID == -1)
                    {
                        if (_serial_type == clsPublic.Serial_Type.Vorod || _serial_type == clsPublic.Serial_Type.Anbargardani || _serial_type == clsPublic.Serial_Type.KhorojeEnteghalBeAnbar)
                        {
                            frmSearchProduct frmSearchProductInstance = new frmSearchProduct();

                            frmSearchProductInstance.lblTitr.Text = " کالایی جهت ورود سریال پیدا نشد لطفا نام کالای مورد نظر را انتخاب نمایید.  ";
                            lngProductID = clsPublic.Get_ProductID_With_SerialModel(txtSerial.Text);
                            // The dialog only opens when the model lookup fails and the option is
                            // on; otherwise a failed lookup ends with a warning.
                            if (lngProductID == -1 && clsOption.RegardlessFactoryPatternInEntry)
                            {
                                frmSearchProductInstance.ShowDialog(this);
                            }
                            else
                            {
                                frmSearchProductInstance.TblProductInstance = tblProduct.Where(pid => pid.ProductID == lngProductID).FirstOrDefault();
                                if (frmSearchProductInstance.TblProductInstance == null || frmSearchProductInstance.TblProductInstance.ProductID == -1)
                                {
                                    AppMessageBox.Show("کالایی مرتبط با این سریال پیدا نشد", "پترن سریال پیدا نشد.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return;
                                }
                            }
                            if (lngRepositoryIDForSerial == 0)
                            {
                                lngRepositoryIDForSerial = tblRepository.FirstOrDefault().RepositoryID;
                            }
                            //دریافت کالا از طریق انتخاب نام آن
                            if (frmSearchProductInstance.TblProductInstance != null && frmSearchProductInstance.TblProductInstance.ProductID != -1)
                            {
                                lngProductID = frmSearchProductInstance.TblProductInstance.ProductID;
                                // The new grid row takes the upper-cased serial, a 1-based row
                                // number equal to the new row count, the product, and the
                                // repository chosen above.
                                radGridView1.Rows.AddNew();
                                radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmProductSerial"].Value = txtSerial.Text.ToUpper();
                                radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmRowIndex"].Value = radGridView1.Rows.Count;
                                radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmProductID"].Value = lngProductID;
                                radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmRepositoryID"].Value = lngRepositoryIDForSerial;
                                frmSearchProductInstance.TblProductInstance = new TblProduct();
                              }
                            else
                            {
                                lngProductIDForExitSerial = -1;
                                AppMessageBox.Show("بدلیل انتخاب نکردن نام کالا امکان ورود سریال وجود ندارد", "ورود سریال وارد نشده", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                    }
                    else
                    {
                        //دریافت کالا از طریق قالب سریال کالا

                        radGridView1.Rows.AddNew();

                        // Product already fixed: the row is added directly, with the exit product
                        // if one was chosen and the selected or first repository.
                        radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmProductSerial"].Value = txtSerial.Text.ToUpper();
                        radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmRowIndex"].Value = radGridView1.Rows[radGridView1.Rows.Count - 1].Index + 1;
                        if (lngProductIDForExitSerial != -1)//برای خروج سریال
                        {
                            radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmProductID"].Value = lngProductIDForExitSerial;
                        }
                        //برای ورود سریال
                        if (lngRepositoryIDForSerial != 0)
                        {
                            radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmRepositoryID"].Value = lngRepositoryIDForSerial.ToString();
                        }
                        else
                        {
                            radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmRepositoryID"].Value = tblRepository.FirstOrDefault().RepositoryID;
                        }
                    }

                }
                else if (bolInsertBetweenRow && !bolSelectSerialFromFile)
                {
                    try
                    {
                        // Insert mode: a new row goes right after the current row, then every
                        // RowIndex is renumbered from 1 as a string; any exception here is
                        // swallowed.
                        GridViewDataRowInfo row = new GridViewDataRowInfo(this.radGridView1.MasterView);
                        row.Cells["clmProductSerial"].Value = txtSerial.Text.ToUpper();
                        if (lngProductIDForExitSerial != -1)
                        {
                            row.Cells["clmProductID"].Value = lngProductIDForExitSerial;
                        }
                        radGridView1.Rows.Insert(radGridView1.CurrentRow.Index + 1, row);
                        for (int i = 0; i < radGridView1.Rows.Count(); i++)
                        {
                            radGridView1.Rows[i].Cells["clmrowindex"].Value = (1 + i).ToString();
                        }
                    }
                    catch (Exception)
                    {
                    }

                }
                else if (bolInsertBetweenRow && bolSelectSerialFromFile)
                {
                    // File insert mode only resolves a product, by serial model or the search
                    // dialog; the row itself is written to dataTable below.
                    frmSearchProduct frmSearchProductInstance = new frmSearchProduct();

                    frmSearchProductInstance.lblTitr.Text = " لطفا نام کالا را جهت ثبت سریال انتخاب نمایید.  ";
                    lngProductID = clsPublic.Get_ProductID_With_SerialModel(txtSerial.Text.ToUpper());
                    if (lngProductID == -1)
                    {
                        frmSearchProductInstance.ShowDialog(this);
                    }
                    else
                    {
                        frmSearchProductInstance.TblProductInstance = tblProduct.Where(pid => pid.ProductID == lngProductID).FirstOrDefault();
                    }

                    if (frmSearchProductInstance.TblProductInstance != null && frmSearchProductInstance.TblProductInstance.ProductID != -1)
                    {
                        lngProductIDForExitSerial = frmSearchProductInstance.TblProductInstance.ProductID;
                    }
                    else
                    {
                        lngProductIDForExitSerial = -1;
                        AppMessageBox.Show("بدلیل انتخاب نکردن نام کالا امکان خروج سریال وجود ندارد", "نام کالا انتخاب نشد", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }
            else
            {
                // A list of serials is appended to serialFile and handed to the file-reading path
                // instead of being checked here.
                bolMultiSerialInTxtSerial = true;
                serialFile.Append(txtSerial.Text.ToUpper());
                btnReadSerialFromFile_Click(sender, null);
            }
            if (!bolMultiSerialInTxtSerial)
            {
                if (dataTable == null)
                {
                    dataTable = new DataTable();
                }

                // dtInvalid is the same table object as dataTable, not a copy.
                DataTable dtInvalid = dataTable;
                var resultsInvalid = dataTable.AsEnumerable().Where(r => r.Field<string>("ProductSerial").ToString().ToUpper() == txtSerial.Text.ToUpper());// فیلتر ردیف های نا معتبر 
                DataTable dt = new DataTable();
                // CopyToDataTable throws on an empty sequence, so it only runs when a match
                // exists.
                if (resultsInvalid.Count() > 0)
                {
                    dt = resultsInvalid.CopyToDataTable();
                }

                // The table row is skipped when dataTable already holds the same serial (ignoring
                // case), so repeated adds keep one row per serial.
                if (dt.Rows.Count == 0)// اگر نتیجه فیلتر 0 بودبه اینصورت است که هیچ کدام از ردیف های جدول فعلی شامل عبارت موردنظر نمیشوند
                {

                    DataRow dataRow = dtInvalid.NewRow();// پس عبارت موردنظر در ردیف جدیدی اضافه و به دیتا گرید الحاق میشود

                    dataRow["ProductSerial"] = txtSerial.Text.ToUpper();
                    // Row number is the table size plus one, and the exit product is preferred
                    // over lngProductID; a value of -1 leaves the product empty.
                    dataRow["RowIndex"] = dtInvalid.Rows.Count + 1;
                    if (lngProductIDForExitSerial != -1)
                        dataRow["Productid"] = lngProductIDForExitSerial;
                    else
                        if (lngProductID != -1)
                        dataRow["Productid"] = lngProductID;
                    if (lngRepositoryIDForSerial != 0)
                        dataRow["RepositoryID"] = lngRepositoryIDForSerial;
                    // Inserted after the grid's current row, or at position 0 when there is no
                    // current row.
                    dataTable.Rows.InsertAt(dataRow, radGridView1.CurrentRow != null ? radGridView1.CurrentRow.Index + 1 : 0);
                }
            }


            // Clears the input and ends insert-between mode so the next Enter appends at the end
            // again.
            txtSerial.Text = "";
            txtSerial.Focus();
            bolInsertBetweenRow = false;
            // Product IDs go back to -1 (no product fixed) unless the form was opened from the
            // entry/exit screen with a fixed product.
            if (!bolInsertSerialFromFrmEntryAndExitSerial)
            {
                lngProductIDForExitSerial = lngProductID = -1;
            }
            // Restores the enabled state saved when Insert was pressed; the default is true.
            txtSerial.Enabled = btnAddSerial.Enabled = bolEnableAddSerial;

            if (dataTable != null)
            {
                btnDeleteSerialList.Enabled = true;
            }
            else
            {
                btnDeleteSerialList.Enabled = false;
            }

            // The count shown comes from the grid rows, not from dataTable.
            lblSerialCount.Text = string.Format("تعداد سریال {0}", radGridView1.Rows.Count().ToString());
        }
        /// <summary>
        /// Arrow keys are swallowed so the multi-line box does not move between lines; Enter adds
        /// the current text as a serial.
        /// </summary>
        private void txtSerial_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
            { e.Handled = true; return; }
            if (e.KeyCode == Keys.Enter )
            {
                // Marks that Enter caused the add, so a focus loss from a dialog opened during the
                // add returns focus here.
                bol = true;
                // Mono's RichTextBox still types the newline unless its key press is suppressed; the
                // serial then ended in "\n" and Convert.ToChar in the serial queries threw.
                e.Handled = e.SuppressKeyPress = true;
                btnAddSerial_Click(sender, null);
                txtSerial.Focus();
            }
        }

        /// <summary>
        /// Pulls focus back once after an Enter-triggered add, then clears the flag so normal
        /// tabbing works.
        /// </summary>
        private void txtSerial_Leave(object sender, EventArgs e)
        {
            if (bol)
            { txtSerial.Focus(); }
            bol = false;
        }

        /// <summary>
        /// Pending text is either added (default Yes) or discarded before the form closes with OK;
        /// a modal form closes when DialogResult is set.
        /// </summary>
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtSerial.Text))
            {
                if (AppMessageBox.Show("آیا سریال وارد شده را به لیست اضافه میکنید؟", "سریال ثبت نشده", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    txtSerial.Text = string.Empty;
                else
                    btnAddSerial_Click(sender, null);

            }
            lblError.Visible = false;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Closes a modal form with Cancel; CausesValidation is off on this button in the designer.
        /// </summary>
        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Shows the grid count minus one.
        /// </summary>
        private void radGridView1_UserDeletedRow(object sender, GridViewRowEventArgs e)
        {
            lblSerialCount.Text = string.Format("تعداد سریال {0}", (radGridView1.Rows.Count() - 1).ToString());
        }


        /// <summary>
        /// Wired to the grid in the designer; it takes no action.
        /// </summary>
        private void radGridView1_DataBindingComplete(object sender, GridViewBindingCompleteEventArgs e)
        {

        }

        private void radGridView1_ControlRemoved(object sender, ControlEventArgs e)
        {

        }

        /// <summary>
        /// Insert saves the current enabled state of the input, switches to
        /// insert-after-current-row mode and enables the input box.
        /// </summary>
        private void radGridView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Insert)
            {
                bolEnableAddSerial = btnAddSerial.Enabled;
                bolInsertBetweenRow = true;
                txtSerial.Enabled = btnAddSerial.Enabled = true;
                txtSerial.Focus();
            }
            if ((radGridView1.CurrentRow != null && e.KeyCode == Keys.Delete))
            {
                var t = radGridView1.CurrentRow.Index;
            }
        }


        private void radGridView1_DataError(object sender, GridViewDataErrorEventArgs e)
        {
        }

        /// <summary>
        /// Built-in grid deletion is always cancelled. When dataTable has rows, the row at the
        /// grid's current index is removed from dataTable and the grid is rebound. This assumes
        /// grid order matches dataTable order; otherwise the grid row is deleted directly.
        /// </summary>
        private void radGridView1_UserDeletingRow(object sender, GridViewRowCancelEventArgs e)
        {
            e.Cancel = true;
            try
            {
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    dataTable.Rows.RemoveAt(radGridView1.CurrentRow.Index);
                    // Setting the source to null before reassigning it forces the grid to rebuild
                    // from the changed table.
                    radGridView1.DataSource = null;
                    radGridView1.DataSource = dataTable;
                }
                else
                {
                    radGridView1.CurrentRow.Delete();
                }
            }
            catch (Exception exeption)
            {
                AppMessageBox.Show(exeption.ToString());
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Wired to KeyDown of the file and search buttons; it takes no action.
        /// </summary>
        private void btnReadSerialFromFile_KeyDown(object sender, KeyEventArgs e)
        {

        }



        #endregion

        /// <summary>
        /// Keyboard shortcuts: F2 saves only while the save button is enabled, F3 opens serial
        /// search, F5 reads from file, F6 calls the empty range handler.
        /// </summary>
        private void frmSerial_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2 && btnSaveJaltelin.Enabled)
            {
                btnSaveJaltelin_Click(sender, null);
            }
            if (e.KeyCode == Keys.F3)
            {
                btnSearchBarcode_Click(sender, null);
            }
            if (e.KeyCode == Keys.F5)
            {
                btnReadSerialFromFile_Click(sender, null);
            }
            if (e.KeyCode == Keys.F6)
            {
                btnAddSerialFromRange_Click(sender, null);
            }

        }

        /// <summary>
        /// The search dialog gets the Tag "findSerial". On OK, and only while adding is enabled,
        /// the found serial and the product of its current row (0 when no row is selected) are
        /// copied in and the normal add runs.
        /// </summary>
        private void btnSearchBarcode_Click(object sender, EventArgs e)
        {
            frmSearchSerial frmSearchSerialInstance = new frmSearchSerial();
            frmSearchSerialInstance.Tag = "findSerial";
            frmSearchSerialInstance.ShowDialog();
            if (frmSearchSerialInstance.DialogResult == DialogResult.OK && btnAddSerial.Enabled)
            {
                txtSerial.Text = frmSearchSerialInstance.txtSerial.Text.ToUpper();
                // The product value is read through ToString and Int64.Parse, so a null or
                // non-numeric cell throws here.
                lngProductIDForExitSerial = Int64.Parse(frmSearchSerialInstance.radGridView1.CurrentRow != null ? ((frmSearchSerialInstance.radGridView1.CurrentRow).Cells["clmproductid"].Value).ToString() : "0");
                btnAddSerial_Click(sender, null);
            }
        }

        private void frmSerial_Shown(object sender, EventArgs e)
        {
            txtSerial.Focus();
        }

        private void frmSerial_FormClosed(object sender, FormClosedEventArgs e)
        {
            bolInsertSerialFromFrmEntryAndExitSerial = false;
        }

        private void button1_Click(object sender, EventArgs e)
        {

        }

        private void txtSerial_RegionChanged(object sender, EventArgs e)
        {

        }

        private void txtSerial_MouseDown(object sender, MouseEventArgs e)
        {

        }

        private void txtSerial_KeyPress(object sender, KeyPressEventArgs e)
        {

        }

        private void txtSerial_Enter(object sender, EventArgs e)
        {

        }

        private void txtSerial_RightToLeftChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The first, empty Invoke tests whether the form can still accept calls on the UI thread;
        /// if it throws, the read is skipped. ReadSerialFileIntoGrid then runs on the UI thread
        /// through Invoke, and the worker thread waits for it to finish.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.Invoke((MethodInvoker)delegate { });
            }
            catch { return; }
            this.Invoke(new MethodInvoker(ReadSerialFileIntoGrid));


        }

        /// <summary>
        /// Loads exit records (operation types 2 or 6, non-null serial, main record Recycle 1)
        /// ordered by descending SerialDetailsID, so the first match in btnAddSerial_Click is the
        /// latest exit.
        /// </summary>
        private void frmSerial_Load(object sender, EventArgs e)
        {
            lastExitSerial =
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.Where
                    (sn => sn.SerialNumber!=null && (sn.TblSerialMain.OperationTypeID == 2 || sn.TblSerialMain.OperationTypeID == 6)).Select(lstserialExit=>lstserialExit).OrderByDescending(od => od.SerialDetailsID).Where(tsmRecycle => tsmRecycle.TblSerialMain.Recycle == 1).ToList();
        }

        /// <summary>
        /// Each time the form is activated, the keyboard switches to the en-US input language so
        /// serials are typed in Latin characters.
        /// </summary>
        private void frmSerial_Activated(object sender, EventArgs e)
        {
            InputLanguage.CurrentInputLanguage = InputLanguage.FromCulture(new CultureInfo("en-US"));
        }

        /// <summary>
        /// Opens the list of rejected duplicates that btnAddSerial_Click bound to this dialog.
        /// </summary>
        private void lblError_Click(object sender, EventArgs e)
        {
            frmEntrySerialGroupInstance.ShowDialog(this);
        }

        /// <summary>
        /// Clears the input box only after a confirmation whose default answer is No.
        /// </summary>
        private void btnDeleteSerialText_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtSerial.Text))
            {
                if (AppMessageBox.Show(@"آیا سریال های وارد شده در کادر انتخاب سریال حذف شود؟", @"حذف متن سریال ها", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    txtSerial.Text = string.Empty;
                    txtSerial.Focus();
                }
            }
        }

        /// <summary>
        /// The clear-text button is enabled only while the input box holds text.
        /// </summary>
        private void txtSerial_TextChanged(object sender, EventArgs e)
        {
            btnDeleteSerialText.Enabled = txtSerial.TextLength > 0;
        }

        /// <summary>
        /// When dataTable has rows it is cleared and the grid rebound; otherwise grid rows are
        /// removed from the last to the first so the indices stay valid. Errors are shown in full,
        /// and the button is disabled in both cases.
        /// </summary>
        private void btnDeleteSerialList_Click(object sender, EventArgs e)
        {
            try
            {
                if (dataTable.Rows.Count > 0)
                {
                    for (int i = radGridView1.Rows.Count(); i > 0; i--)
                    {
                        dataTable.Rows.Clear();
                    }
                    radGridView1.DataSource = null;
                    radGridView1.DataSource = dataTable;
                }
                else
                {
                    for (int i = radGridView1.Rows.Count() - 1; i >= 0; i--)
                    {
                        radGridView1.Rows.Remove(radGridView1.Rows[i]);
                    }
                }
            }
            catch (Exception exeption)
            {
                AppMessageBox.Show(exeption.ToString());
            }
            btnDeleteSerialList.Enabled = false;
        }
    }
}
