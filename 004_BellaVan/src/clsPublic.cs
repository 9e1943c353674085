/*
 * Shared static helpers and process-wide state for the application. The fields hold the current
 * user, the connection string, one shared LINQ-to-SQL context, the store id and the store row, and
 * the methods read them rather than taking them as arguments. The SMS method saves a message
 * header and detail in one transaction, then checks settings and queues it. The document-number
 * methods take the database maximum plus one and pass it to clsNetworkDb.ReserveNumber. The serial
 * exports filter by active TblExpressions patterns, drop duplicates and write text or Excel files;
 * the rest covers dates, the splash thread, images, Excel row counts, the system time and external
 * programs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceProcess;
using System.Data.SqlClient;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using System.Management;
using System.IO.Compression;
using System.Drawing;
using System.Drawing.Imaging;
using BellaVan.Core;
using BellaVan.Classes;
using System.Globalization;
using static ObvaVo.Windows.Enumaration;
using System.Threading;
using System.Transactions;

namespace BellaVan
{
    public static class clsPublic
    {
        public static System.Globalization.CultureInfo farsi_Languege_Culture;

        #region متغیر های عمومی
        /// <summary>
        /// Written as UserID on every TblMessageManagment row that SendMessage_Sms creates; it
        /// stays 0 until something assigns it.
        /// </summary>
        public static short shortUserID;
        /// <summary>
        /// AccID of the top-level account groups that decide a new account's commerce type; the
        /// same rule as the payroll accounts (group 7 gives type 2, group 6 type 3, others 1).
        /// </summary>
        public enum HesabTypeDetail : long
        {
            ModirMali = 6,
            ModirAmel = 7
        }

        /// <summary>TblCustomer.CustomerAccType of a new account.</summary>
        public enum CommerceType
        {
            DealerOrAssociate = 1,
            Supplier = 2,
            Customer = 3
        }

        public static string ServerName;
        public static string CurrentDBName;
        public static string DBUserName;
        public static string DBPassword;
        public static bool bolConnectionFromNet;


        /// <summary>
        /// Numbering starts at 1, so a default int value of 0 matches no member.
        /// </summary>
        public enum Enum_FileTypeID : int
        { Excel = 1, Word = 2, PowerPoint = 3, Pdf = 4, Text = 5, Online = 6, Html = 7 };


        /// <summary>
        /// Sequential layout keeps the eight 16-bit fields in declared order, which is the layout
        /// the kernel32 time functions read and write.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEMTIME
        {
            public UInt16 wYear;
            public UInt16 wMonth;
            public UInt16 wDayOfWeek;
            public UInt16 wDay;
            public UInt16 wHour;
            public UInt16 wMinute;
            public UInt16 wSecond;
            public UInt16 wMilliseconds;
        }
        /// <summary>
        /// SetSystemTime and Win32SetSystemTime bind to the same kernel32 entry, which takes UTC;
        /// SetLastError lets Marshal.GetLastWin32Error give the reason when false comes back.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetSystemTime", SetLastError = true)]
        public static extern bool SetSystemTime(ref SYSTEMTIME st);
        // P/Invoke:
        [DllImport("kernel32.dll", EntryPoint = "GetSystemTime", SetLastError = true)]
        public static extern void Win32GetSystemTime(ref SYSTEMTIME sysTime);

        // P/Invoke:
        [DllImport("kernel32.dll", EntryPoint = "SetSystemTime", SetLastError = true)]
        public static extern bool Win32SetSystemTime(ref SYSTEMTIME sysTime);

        /// <summary>
        /// MaxDocumentNumberInvoice reads its FactorFrom as the lowest number for per-store sales
        /// invoices; until it is replaced this is a blank TblStore.
        /// </summary>
        public static TblStore TblStoreInstance = new TblStore();
        public static List<clsDataBasePropperty> ListeDatabase = new List<clsDataBasePropperty>();
        public static Server sqlServer = new Server();
        /// <summary>
        /// SendMessage_Sms and MaxDocumentNumberInvoice each open their own short-lived context
        /// with this string; it is null until assigned.
        /// </summary>
        public static String strConnectionString = null;
        /// <summary>
        /// The serial exports, Get_ProductID_With_SerialModel, MaxDocumentNumber and
        /// MaxProductGroupID all query through this one context. While it is null they throw
        /// NullReferenceException, except MaxProductGroupID, which catches that and returns 1.
        /// </summary>
        public static BellaVanRepositorydbmlDataContext BellaVanRepositorydbmlDataContextInstance = null;
        /// <summary>
        /// Filters sales invoices by store and becomes part of the reservation key in
        /// MaxDocumentNumberInvoice when each store numbers its own invoices.
        /// </summary>
        public static int StoreId = 1; // کد انبار
        /// <summary>
        /// No explicit values, so Add, Edit and Delete are 0, 1 and 2.
        /// </summary>
        public enum Operation_Type : int
        {
            Add, Edit, Delete
        };
        /// <summary>
        /// No explicit values, so the members run from 0 to 3 in declared order.
        /// </summary>
        public enum Noe_AnbarGardani : int
        {
            EntekhabAzSerialHayeMojod,
            EnteghalAzFileExcel,
            EnteghalAzFilteText,
            EnteghalBeSorateDasti
        };

        /// <summary>
        /// Values 1 to 6 equal TblSerialMains.OperationTypeID in MaxDocumentNumber, where they pair
        /// into three shared sequences: 1 with 3, 2 with 6, and 4 with 5.
        /// </summary>
        public enum Serial_Type : int
        {
            Vorod = 1,
            Khoroj = 2,
            VorodeAnbargardani = 3,
            VorodeEnteghalAzAnbar = 4,
            KhorojeEnteghalBeAnbar = 5,
            KhorojeAnbarGardani = 6,
            Anbargardani = 7,
            Moghayeratgiri = 8,
            EbtaleSerial = 9
        };

        /// <summary>
        /// No member has the value 8; Ebtali is 9.
        /// </summary>
        public enum NoeGozareshe_Serial : int
        {
            SerialHayeMojod = 1,
            VorodOKhorojeSerial_Serial_2_Radif = 2,
            VorodeSerial = 3,
            KhorojeSerial = 4,
            Anbargardani = 5,
            VorodOKhorojeSerial_Serial_1_Radif = 6,
            MoghayeratGiri = 7,
            Ebtali = 9
        }
        public enum NoeMadrak_Pishkhan : int
        {
            KarteMeliHoshmand = 1,
            KarteMeliGhadim = 2
        }
        #endregion



        /// <summary>
        /// Returns 1 when the message was queued, 0 otherwise. The header and detail rows are saved
        /// before any check runs, so they stay in the database even when 0 comes back for missing
        /// settings, a missing number or a queueing error.
        /// </summary>
        internal static int SendMessage_Sms(long lngDocumentID, DateTime MessageSendDateTime, Invoice_And_PayReceipt_Type Refrence_TypeInstance, Message_Type Message_Refrence_TypeInstance, string strMob, string strMessage)
        {
            using (BellaVanRepositorydbmlDataContext conn = new BellaVanRepositorydbmlDataContext(strConnectionString))
            {
                // The send window runs from MessageSendDateTime to two days later: a time of 10:00
                // gives an end of 10:00 two days on. Recycle = 1 is the same active marker that
                // other queries here filter on.
                TblMessageManagment Message_ManagmentInsertInstance = new TblMessageManagment()
                {
                    MessageDateTime = DateTime.Now,
                    MessageType = (int)Message_Refrence_TypeInstance,
                    MessageSendFromDateTime = MessageSendDateTime,
                    MessageSendToDateTime = MessageSendDateTime.AddDays(2),
                    SendTypeID = (byte)clsSms.SendType.Sms,
                    UserID = shortUserID,
                    Recycle = 1,
                    RefrenceID = (byte)Refrence_TypeInstance,
                    DocumentID = lngDocumentID
                };

                long lngInsertedMessage_ManagmentID;

                TblMessageDetail Message_DetailInstance;
                using (var scope = Db.BeginTransaction())
                {
                    //معرفی اطلاعات جدول اصلی 

                    conn.TblMessageManagments.InsertOnSubmit(Message_ManagmentInsertInstance);
                    // This first SubmitChanges has to run before the detail row is built, because
                    // only then does the header carry its database-generated MessageID.
                    conn.SubmitChanges();
                    lngInsertedMessage_ManagmentID = Message_ManagmentInsertInstance.MessageID;

                    //معرفی اطلاعات جدول جزئیات
                    Message_DetailInstance =
                                        new TblMessageDetail()
                                        {
                                            Message = strMessage,
                                            MessageID = lngInsertedMessage_ManagmentID,
                                            Number = strMob
                                        };
                    conn.TblMessageDetails.InsertOnSubmit(Message_DetailInstance);
                    conn.SubmitChanges();

                    scope.Complete();
                }
                // Only the first settings row is used. With no row the method returns 0 without
                // showing any message.
                var setting = conn.TblSmsSettings.FirstOrDefault();
                if (setting == null)
                    return 0;

                // Any non-null text from MissingSettings is shown to the user as the reason the
                // message was not sent.
                var description = clsSms.MissingSettings(setting);
                if (description != null)
                {
                    AppMessageBox.Show(description, "پیام ارسال نشد.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return 0;
                }

                // A null or empty number stops the send here, after both rows are already saved.
                if (string.IsNullOrEmpty(strMob))
                {
                    AppMessageBox.Show("شماره گیرنده پیام وارد نشده است.", "پیام ارسال نشد.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return 0;
                }

                try
                {
                    // The second argument is true when the scheduled time is less than a minute
                    // ahead or already past. For example, 30 seconds ahead gives true and 5
                    // minutes ahead gives false.
                    clsSmsOutbox.Enqueue(Message_DetailInstance.MessageDetailsID, MessageSendDateTime.AddMinutes(-1) < DateTime.Now);
                    return 1;
                }
                catch (Exception ex)
                {
                    // Only exceptions from queueing are logged and turned into 0; exceptions
                    // raised by the inserts earlier reach the caller.
                    clsErrorLog.Write(ex, "SendMessage_Sms");
                    return 0;
                }
            }
        }


        /// <summary>
        /// Extension method that colours each non-overlapping occurrence of word. Searching resumes
        /// at the end of each match, so "aa" in "aaa" colours only the first two characters.
        /// IndexOf here uses the current culture's comparison, and a null word makes IndexOf throw.
        /// </summary>
        public static void HighlightText(this RichTextBox myRtb, string word, Color color)
        {
            // IndexOf with an empty string matches at startIndex every time, so without this
            // return the loop would never end.
            if (word == "")
                return;

            int s_start = myRtb.SelectionStart, startIndex = 0, index;

            while ((index = myRtb.Text.IndexOf(word, startIndex)) != -1)
            {
                myRtb.Select(index, word.Length);
                myRtb.SelectionColor = color;

                startIndex = index + word.Length;
            }

            // Puts the caret back where it was and clears the selection. Setting the colour to
            // black means text typed next is not drawn in the highlight colour.
            myRtb.SelectionStart = s_start;
            myRtb.SelectionLength = 0;
            myRtb.SelectionColor = Color.Black;
        }

        /// <summary>
        /// Uses the Persian calendar with the time part dropped. The year is written unpadded, and
        /// month and day go through "{0:0#}", so 5 becomes "05" and 12 stays "12", with '/' between
        /// the parts.
        /// </summary>
        public static String ConvertEnglishDateToPersianDate(DateTime Datetime)
        {
            PersianCalendar pc = new PersianCalendar();
            return (pc.GetYear(Datetime.Date)).ToString() + "/" + string.Format("{0:0#}", pc.GetMonth(Datetime.Date)) + "/" + string.Format("{0:0#}", pc.GetDayOfMonth(Datetime.Date));
        }
        internal static DateTime CurrentDateTime { get; set; }
        /// <summary>
        /// Returns clsNetworkDb.ServerNow instead of the local clock, so dates follow the database
        /// server.
        /// </summary>
        internal static DateTime ServerDateTim()
        {
            return clsNetworkDb.ServerNow;
        }

        // for Workdate functionality
        public static DateTime? WorkDate { get; set; }
        /// <summary>
        /// Uses the date part of WorkDate when one is set, and otherwise the server's current date;
        /// the time is always midnight.
        /// </summary>
        public static DateTime DefaultInputDate => WorkDate?.Date ?? ServerDateTim().Date;

        // روال تشخیص نوع حساب
        public static string NoeHesab(decimal Amount)
        {
            if (Amount == decimal.Zero)
                return "تسویه";

            if (Amount > 0)
                return "بدهکـار";

            if (Amount < 0)
                return "بستانکار";

            return "نا مشخص";
        }

        #region تغییر تاریخ و زمان سیستم
        public static void setDate(string dateInYourSystemFormat)
        {
        }
        /// <summary>
        /// The pattern allows only letters, digits, ':', '.' and spaces, so nothing else from the
        /// argument reaches the cmd command line. A null argument skips the check.
        /// </summary>
        public static void setTime(string timeInYourSystemFormat)
        {
            if (timeInYourSystemFormat != null && !Regex.IsMatch(timeInYourSystemFormat, @"^[\p{L}\p{N}:. ]*$"))
            {
                AppMessageBox.Show("Error to change time of your system");
                return;
            }
            var psi = new ProcessStartInfo();
            // Verb "runas" only takes effect with UseShellExecute set to true, and it asks Windows
            // for elevation because changing the clock needs administrator rights.
            psi.UseShellExecute = true;
            psi.WorkingDirectory = @"C:\Windows\System32";
            psi.CreateNoWindow = true;
            psi.FileName = @"C:\Windows\System32\cmd.exe";
            psi.Verb = "runas";
            psi.Arguments = "/C time " + timeInYourSystemFormat;
            try
            {
                // Start returns without waiting for cmd to finish. A declined elevation prompt
                // throws, and the catch below reports it.
                Process.Start(psi);
            }
            catch
            {
                AppMessageBox.Show("Error to change time of your system");
            }
        }
        #endregion







        /// <summary>Opens an address in the desktop's browser. Mono's shell execute of an address fails without
        /// reaching xdg-open, so under Mono xdg-open is run itself.</summary>
        public static void OpenUrl(string url)
        {
            // Type.GetType("Mono.Runtime") is non-null only under Mono. The address is wrapped in
            // quotes so xdg-open receives it as one argument.
            if (Type.GetType("Mono.Runtime") == null) Process.Start(url);
            else Process.Start("xdg-open", "\"" + url + "\"");
        }

        #region Dispaly/Close Splash (for loading databases)

        /// <summary>
        /// Starts the splash with the form's own title and no delay.
        /// </summary>
        public static void DisplaySplashScreen_Start()
        {
            DisplaySplashScreen_Start(null);
        }


        /// <summary>
        /// Starts the splash with no show delay.
        /// </summary>
        public static void DisplaySplashScreen_Start(string title)
        {
            DisplaySplashScreen_Start(title, 0);
        }

        /// <summary>
        /// Pair every call with SplashScreen_End. A second call replaces Program.frs and
        /// Program.TmainSplash, which leaves the earlier splash unreachable through them.
        /// </summary>
        public static void DisplaySplashScreen_Start(string title, int showDelayMs)
        {
            try
            {
                //This will create a new thread and show the SplashForm till the tmainSplash didnt shutdown by StopThread
                Program.frs = new frmReportSplash();
                if (!string.IsNullOrEmpty(title))
                {
                    Program.frs.Title = title;
                }
                // A negative delay is clamped to 0.
                Program.frs.ShowDelayMs = Math.Max(0, showDelayMs);
                Program.TmainSplash = new Thread(Program.ThreadProc);
                // WinForms windows need a single-threaded apartment. Marking the thread as
                // background means it does not keep the process alive after the main thread exits.
                Program.TmainSplash.SetApartmentState(ApartmentState.STA);
                Program.TmainSplash.IsBackground = true;
                Program.TmainSplash.Start();
            }
            catch (Exception)
            {
            }
        }

    #endregion


        #region Send Serial To TextFile - کپی سریال ها به تکست فایل
        public static bool Send_ImportAndExportT_Serial_ToTextFile(List<sp_ImportAndExportSerialReportResult> sp_ExistSerialListResult, string strFileAddress, ref string strFileName, bool bolCreateFileFromCod, string strNameForoshgah, string strCodeForoshgah)
        {
            // @سازمان@.9
            var strSerials = new StringBuilder();
            strSerials.Append("@" + strNameForoshgah + ":" + strCodeForoshgah + "@" + ",");

            // Id Important field //  "ID","Code","Name","SerialNumber","FirstDateTime","SecondDateTime"
            List<sp_ExistSerialListResult> spCheckedSerial = new List<sp_ExistSerialListResult>();
            int counterWrongSerialInserctCompleted = 0;
            int intRow = sp_ExistSerialListResult.Count();




            // Both pattern lists are loaded into memory once, before the loop. The second holds
            // only the distinct lengths in ascending order.
            var ListRegexELement = (from result in BellaVanRepositorydbmlDataContextInstance.TblExpressions
                                    .Where(result => result.IsActive == true)
                                    select new { result.ExpressionText, result.ExpressionTextLength }).Distinct().ToList();

            var ListRegexEleInt = (from result in BellaVanRepositorydbmlDataContextInstance.TblExpressions
                                .Where(result => result.IsActive == true)
                                   select new { t = result.ExpressionTextLength }).Distinct().OrderBy(od => od.t).ToList();

            bool bolResultRegex = false;
            bool LengthMatch = false;
            for (int i = 0; i < intRow; i++)
            {
                // This list is already filtered to the serial's length, so the loop below only
                // finds out whether it is empty.
                var ListRegexEleInt2 = ListRegexEleInt.Where(ln => ln.t == sp_ExistSerialListResult[i].SerialNumber.Length).ToList();
                for (int o = 0; o < ListRegexEleInt2.Count(); o++)
                {
                    LengthMatch = false;
                    bolResultRegex = false;
                    if (sp_ExistSerialListResult[i].SerialNumber.Length == ListRegexEleInt2[o].t)
                    {
                        LengthMatch = true;
                        break;
                    }
                    else LengthMatch = false;
                }

                if (LengthMatch == true)
                {
                    bolResultRegex = false;
                    var ListRegexELement2 = ListRegexELement.Where(rl => rl.ExpressionTextLength == sp_ExistSerialListResult[i].SerialNumber.Length).ToList();
                    foreach (var expression in ListRegexELement2)
                    {
                        if (Regex.IsMatch(sp_ExistSerialListResult[i].SerialNumber, expression.ExpressionText,
                            RegexOptions.IgnoreCase))
                        {
                            bolResultRegex = true;
                            LengthMatch = true;
                            break;
                        }
                        else
                        {
                            LengthMatch = false;
                            bolResultRegex = false;
                        }
                    }
                    if (!bolResultRegex || !LengthMatch)
                    {
                        // Redundant serial*
                        if (spCheckedSerial.Where(pr => pr.SerialNumber.ToUpper() == sp_ExistSerialListResult[i].SerialNumber.ToUpper() && pr.ProductID == sp_ExistSerialListResult[i].ProductID).FirstOrDefault() == null)
                        {
                            strSerials.Append(sp_ExistSerialListResult[i].SerialNumber.ToUpper() + ",");
                            spCheckedSerial.Add(new sp_ExistSerialListResult()
                            {
                                ProductID = sp_ExistSerialListResult[i].ProductID,
                                SerialNumber = sp_ExistSerialListResult[i].SerialNumber.ToUpper()
                            });
                            counterWrongSerialInserctCompleted++;
                        }
                    }
                }
            }
            // Turns '/', '\' and ':' into '-' and appends ".txt", so "a/b:c" becomes "a-b-c.txt".
            // Because the parameter is ref, the caller sees the final name.
            strFileName = strFileName.Replace("/", "-").Replace(@"\", "-").Replace(":", "-");
            strFileName = strFileName + ".txt";
            string strNewFileAddress = strFileAddress + @"\" + strFileName; // address of file for *userName expression
            Boolean SerialTextFileIsCreated = false;
            // When the code itself asks for the file, an existing file is deleted without asking.
            // Otherwise the user is asked with No as the default button, and No returns false with
            // no file written.
            if (File.Exists(strNewFileAddress))
            {
                if (bolCreateFileFromCod == true)
                    File.Delete(strNewFileAddress);
                else
                {
                    if (AppMessageBox.Show(string.Format("{0}", "تکست فایل " + "'" + strFileName + "'" + "وجود دارد آیا می خواهید فایل جدید جایگزین فایل قدیمی شود؟"), "", MessageBoxButtons.YesNo,
                   MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                    {
                        AppMessageBox.Show($"{"تکست فایل " + "'" + strFileName + "'" + "ساخته نشد."}", "خروجی با نام مشابه");
                        return false;
                    }
                }
            }
            // WriteAllText overwrites any file still there, and the return value is just whether
            // the file exists afterwards.
            File.WriteAllText(strNewFileAddress, strSerials.ToString());

            if (File.Exists(strNewFileAddress)) SerialTextFileIsCreated = true;
            return SerialTextFileIsCreated;
        }
        #endregion


        #region Send Serial To ExcelFile - کپی سریال ها به فایل اکسل
        /// <summary>
        /// Builds six columns per row: row number, product code, product name, uppercased serial
        /// (null becomes ""), and the last entry and exit dates. Unlike the text export, no pattern
        /// filtering is applied.
        /// </summary>
        public static bool SendSerialToExcelFile(List<sp_ExistSerialListResult> sp_ExistSerialListResult, string strFileAddress, ref string strFileName, bool bolCreateFileFromCod, string strNameForoshgah, string strCodeForoshgah)
        {
            return WriteSerialExcel(sp_ExistSerialListResult.Select(s => new[] { Convert.ToString(s.RowNumber), s.ProductSerial, s.ProductName, (s.SerialNumber ?? "").ToUpper(), DateText(s.MaxEntryDate), DateText(s.MaxExitDate) }),
                strFileAddress, ref strFileName, bolCreateFileFromCod, strNameForoshgah, strCodeForoshgah);
        }

        /// <summary>
        /// Same six-column shape as above, filled from the document number and the operation and
        /// system dates.
        /// </summary>
        public static bool Send_ImportAndExportT_Serial_ToExcelFile(List<sp_ImportAndExportSerialReportResult> sp_ExistSerialListResult, string strFileAddress, ref string strFileName, bool bolCreateFileFromCod, string strNameForoshgah, string strCodeForoshgah)
        {
            return WriteSerialExcel(sp_ExistSerialListResult.Select(s => new[] { Convert.ToString(s.DocumentNumber), s.ProductSerial, s.ProductName, (s.SerialNumber ?? "").ToUpper(), DateText(s.OperationDate), DateText(s.OperationSystemDateTime) }),
                strFileAddress, ref strFileName, bolCreateFileFromCod, strNameForoshgah, strCodeForoshgah);
        }

        /// <summary>
        /// Invariant culture keeps the Gregorian calendar and a literal '/' whatever culture the
        /// thread runs under. Null becomes an empty cell.
        /// </summary>
        private static string DateText(DateTime? date)
        {
            return date.HasValue ? date.Value.ToString("yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture) : "";
        }

        /// <summary>
        /// The Excel form of the text files above: one sheet named after the store, the fields
        /// "ID","Code","Name","SerialNumber","FirstDateTime","SecondDateTime", and the same file name
        /// and replace rules, with ".xlsx".
        /// </summary>
        private static bool WriteSerialExcel(IEnumerable<string[]> rows, string strFileAddress, ref string strFileName, bool bolCreateFileFromCod, string strNameForoshgah, string strCodeForoshgah)
        {
            // Sanitises the name the same way as the text exports, ending in ".xlsx" instead.
            strFileName = strFileName.Replace("/", "-").Replace(@"\", "-").Replace(":", "-") + ".xlsx";
            string strNewFileAddress = strFileAddress + @"\" + strFileName;
            if (File.Exists(strNewFileAddress))
            {
                if (bolCreateFileFromCod == true)
                    File.Delete(strNewFileAddress);
                else if (AppMessageBox.Show("فایل اکسل " + "'" + strFileName + "'" + "وجود دارد آیا می خواهید فایل جدید جایگزین فایل قدیمی شود؟", "", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    AppMessageBox.Show("فایل اکسل " + "'" + strFileName + "'" + "ساخته نشد.", "خروجی با نام مشابه");
                    return false;
                }
            }
            // The sheet is named from the store name and code joined by a space. Distinct keeps
            // the first row of each code and serial pair, in input order.
            clsExcelReader.WriteXlsx(strNewFileAddress, strNameForoshgah + " " + strCodeForoshgah,
                new[] { "ID", "Code", "Name", "SerialNumber", "FirstDateTime", "SecondDateTime" }, rows.Distinct(new SerialRowComparer()).ToList());
            return File.Exists(strNewFileAddress);
        }

        /// <summary>A serial is written once per product code, whatever its case.</summary>
        private sealed class SerialRowComparer : IEqualityComparer<string[]>
        {
            /// <summary>
            /// Compares only column 1 (code) and column 3 (serial), and exactly. Case is ignored
            /// only because the callers uppercase column 3 first. For example, rows with code P1
            /// and serial AB under two different row numbers count as one.
            /// </summary>
            public bool Equals(string[] a, string[] b) { return a[1] == b[1] && a[3] == b[3]; }
            /// <summary>
            /// The hash uses the same two columns, with a null code treated as "", so rows that are
            /// equal always share a hash.
            /// </summary>
            public int GetHashCode(string[] row) { return ((row[1] ?? "") + "|" + row[3]).GetHashCode(); }
        }
        #endregion

        /// <summary>
        /// کالایی که شروع بارکد (مدل سریال) آن، در خود کالا یا در سریال‌های بیشتر، ابتدای این سریال است؛
        /// بدون کالا -1.
        /// </summary>
        public static long Get_ProductID_With_SerialModel(string serial)
        {
            // Null or blank input returns -1 before any query runs. Trimming and uppercasing make
            // the prefix test case-insensitive.
            string text = (serial ?? "").Trim().ToUpper();
            if (text.Length == 0) return -1;
            var db = BellaVanRepositorydbmlDataContextInstance;
            // Loads every non-empty model from products and from TblMoreSerials into memory and
            // then tests prefixes there. With models "AB" and "ABC12", the serial "ABC123" matches
            // both and "ABC12" wins. The ordering is stable, so a tie on length keeps product
            // models ahead of TblMoreSerials ones.
            var product = db.TblProducts.Where(p => p.ProductID > 0 && p.BarcodModel != null && p.BarcodModel != "")
                .Select(p => new { p.ProductID, p.BarcodModel }).ToList()
                .Concat(db.TblMoreSerials.Where(m => m.BarcodModel != null && m.BarcodModel != "")
                    .Select(m => new { m.ProductID, m.BarcodModel }).ToList())
                .Where(p => text.StartsWith(p.BarcodModel.Trim().ToUpper()))
                // The longest model is the most specific match.
                .OrderByDescending(p => p.BarcodModel.Trim().Length)
                .FirstOrDefault();
            return product == null ? -1 : product.ProductID;
        }

        /// <summary>
        /// پیامک فاکتور: متن SMSMessage به شمارهٔ Mob آن. روی نخ جداگانه اجرا می‌شود، پس خطا فقط ثبت می‌شود.
        /// </summary>
        internal static void SendSms(TblSmsSetting setting, TblInvoice invoice)
        {
            try
            {
                // A failed result is logged with its message and an exception is logged too;
                // nothing is rethrown to the calling thread.
                ApiResult result = clsSms.Send(setting, invoice.Mob, invoice.SMSMessage);
                if (!result.Ok) clsErrorLog.Write("پیامک فاکتور ارسال نشد: " + result.Message, false);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "پیامک فاکتور");
            }
        }

        #region Send Serial To TextFile - با مغایرت گیری کپی سریال ها به تکست فایل 

        /// <summary>
        /// Same output shape as the import/export text method, with strMoghayeratTitle added to the
        /// header after a space when it is given. Here the filter is the other way round: only
        /// serials that match an active pattern of their own length are written. When
        /// RegardlessFactoryPatternInEntry is on, every serial passes and duplicates are still
        /// removed.
        /// </summary>
        public static bool SendSerialToTextFile(List<sp_ExistSerialListResult> sp_ExistSerialListResult, string strFileAddress, ref string strFileName, bool bolCreateFileFromCod, string strNameForoshgah, string strCodeForoshgah, string strMoghayeratTitle)
        {
            // The option is read once, so one call uses the same setting for all rows.
            bool RegardlessFactoryPattern = clsOption.RegardlessFactoryPatternInEntry;
            // @سازمان@
            var strSerials = new StringBuilder();
            strSerials.Append(
                "@" + strNameForoshgah + ":" + strCodeForoshgah + (!string.IsNullOrEmpty(strMoghayeratTitle) ? " " + strMoghayeratTitle : "") + "@" + ",");

            List<sp_ExistSerialListResult> spCheckedSerial = new List<sp_ExistSerialListResult>();
            var ListRegexELement = (from result in BellaVanRepositorydbmlDataContextInstance.TblExpressions
                                    .Where(result => result.IsActive == true)
                                    select new { result.ExpressionText, result.ExpressionTextLength }).Distinct().ToList();

            var ListRegexEleInt = (from result in BellaVanRepositorydbmlDataContextInstance.TblExpressions
                                .Where(result => result.IsActive == true)
                                   select new { t = result.ExpressionTextLength })
                                   .Distinct()
                                   .OrderBy(od => od.t)
                                   .ToList();

            bool bolResultRegex = false;
            bool LengthMatch = false;
            int intRow = sp_ExistSerialListResult.Count();
            int counterWrongSerialInserctCompleted = 0;
            for (int i = 0; i < intRow; i++)
            {
                var ListRegexEleInt2 = ListRegexEleInt.Where(ln => ln.t == sp_ExistSerialListResult[i].SerialNumber.Length).ToList();
                if (!RegardlessFactoryPattern)
                {
                    for (int o = 0; o < ListRegexEleInt2.Count(); o++)
                    {
                        bolResultRegex = false;
                        LengthMatch = false;
                        if (sp_ExistSerialListResult[i].SerialNumber.Length == ListRegexEleInt2[o].t)
                        {
                            LengthMatch = true;
                            break;
                        }
                        else LengthMatch = false;
                    }
                }
                else
                {
                    // With the option on, length and pattern checks are skipped and both flags are
                    // forced true.
                    LengthMatch = true;
                }

                if (LengthMatch == true)
                {
                    if (!RegardlessFactoryPattern)
                    {
                        bolResultRegex = false;
                        var ListRegexELement2 = ListRegexELement.Where(rl => rl.ExpressionTextLength == sp_ExistSerialListResult[i].SerialNumber.Length).ToList();
                        foreach (var expression in ListRegexELement2)
                        {
                            if (Regex.IsMatch(sp_ExistSerialListResult[i].SerialNumber, expression.ExpressionText,
                                RegexOptions.IgnoreCase))
                            {
                                bolResultRegex = true;
                                LengthMatch = true;
                                break;
                            }
                            else
                            {
                                LengthMatch = false;
                                bolResultRegex = false;
                            }
                        }
                    }
                    else
                    {
                        bolResultRegex = true;
                        LengthMatch = true;
                    }

                    if (bolResultRegex == true)
                    {
                        if (LengthMatch == true)
                        {
                            // Redundant serial*
                            if (spCheckedSerial.Where(pr => pr.SerialNumber.ToUpper() == sp_ExistSerialListResult[i].SerialNumber.ToUpper() && pr.ProductID == sp_ExistSerialListResult[i].ProductID).FirstOrDefault() == null)
                            {
                                strSerials.Append(sp_ExistSerialListResult[i].SerialNumber.ToUpper() + ",");
                                spCheckedSerial.Add(new sp_ExistSerialListResult()
                                {
                                    ProductID = sp_ExistSerialListResult[i].ProductID,
                                    SerialNumber = sp_ExistSerialListResult[i].SerialNumber.ToUpper()
                                });
                                spCheckedSerial.Add(new sp_ExistSerialListResult()
                                {
                                    ProductID = sp_ExistSerialListResult[i].ProductID,
                                    SerialNumber = sp_ExistSerialListResult[i].SerialNumber.ToUpper()
                                });
                                counterWrongSerialInserctCompleted++;
                            }
                        }
                    }
                }
            }

            // Sanitises the name and applies the replace rules the same way as the import/export
            // text method.
            strFileName = strFileName.Replace(@"/", "-").Replace(@"\", "-").Replace(@":", "-");
            strFileName = strFileName + ".txt";
            string strNewFileAddress = strFileAddress + @"\" + strFileName;// address of file for *userName expression
            Boolean SerialTextFileIsCreated = false;
            if (File.Exists(strNewFileAddress))
            {
                if (bolCreateFileFromCod == true)
                    File.Delete(strNewFileAddress);
                else
                {
                    if (
                        AppMessageBox.Show(string.Format("{0}", "تکست فایل " + "'" + strFileName + "' " + "وجود دارد آیا می خواهید فایل جدید جایگزین فایل قدیمی شود؟"), "", MessageBoxButtons.YesNo,
                   MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                    {
                        AppMessageBox.Show($"{"تکست فایل " + "'" + strFileName + "'" + "ساخته نشد."}", "خروجی با نام مشابه");
                        return false;
                    }
                }
            }
            File.WriteAllText(strNewFileAddress, strSerials.ToString());

            if (File.Exists(strNewFileAddress)) SerialTextFileIsCreated = true;
            return SerialTextFileIsCreated;
        }
        #endregion

        #region MaxDocumentNumberInvoice
        /// <summary>
        /// Returns the next document number for an invoice type: the highest DocumentNumber among
        /// active invoices of that type plus one, or 1 when there are none. That candidate is then
        /// passed to clsNetworkDb.ReserveNumber, and its result is returned. Any exception shows
        /// its message and returns 0.
        /// </summary>
        public static long MaxDocumentNumberInvoice(Invoice_And_PayReceipt_Type _Invoice_Type)
        {
            try
            {
                var db = new BellaVanRepositorydbmlDataContext(strConnectionString);
                long? MaxDocumentNumber_LocationFrom = 0;


                // Without per-store numbering, and always for types other than sales and
                // aggregated, numbering is shared across every store.
                if (!clsOption.EachStoreUseOwnFactor ||
                    (_Invoice_Type != Invoice_And_PayReceipt_Type.InvoiceSales && _Invoice_Type != Invoice_And_PayReceipt_Type.InvoiceAggregated)) //#12026
                {
                    // مبنای فروش و جمع حسابداری
                    MaxDocumentNumber_LocationFrom = (from y in db.TblInvoices
                                                          where y.Recycle == 1 && y.InvoiceType == (Byte)_Invoice_Type
                                                      select (long?)y.DocumentNumber).Max();
                }
                else if (clsOption.EachStoreUseOwnFactor)
                {
                    if (_Invoice_Type == Invoice_And_PayReceipt_Type.InvoiceSales ||
                        _Invoice_Type == Invoice_And_PayReceipt_Type.InvoiceAggregated) // فروش
                    {
                        MaxDocumentNumber_LocationFrom = (from y in db.TblInvoices
                                                          where
                                                              y.Recycle == 1 && y.InvoiceType == (Byte)_Invoice_Type &&
                                                              y.StoreID == StoreId
                                                          select (long?)y.DocumentNumber).Max();
                        // The store's own range starts at FactorFrom. With FactorFrom 5000 and a
                        // store maximum of 120, the value becomes 4999, so the candidate is 5000.
                        if (MaxDocumentNumber_LocationFrom == null || MaxDocumentNumber_LocationFrom < TblStoreInstance.FactorFrom)
                        {
                            MaxDocumentNumber_LocationFrom = TblStoreInstance.FactorFrom - 1;
                        }
                    }
                }


                // For example, a maximum of 41 gives a candidate of 42.
                var MaxDocumentNumber =
                (MaxDocumentNumber_LocationFrom) == null ? 1 : long.Parse(MaxDocumentNumber_LocationFrom.ToString()) + 1;

                // The reservation key is "Invoice:" plus the numeric type, with ":Store" and the
                // store id added for per-store sales, so each store keeps its own reserved
                // sequence.
                var expression = "Invoice:" + (byte)_Invoice_Type;
                if (clsOption.EachStoreUseOwnFactor)
                {
                    if (_Invoice_Type == Invoice_And_PayReceipt_Type.InvoiceSales ||
                        _Invoice_Type == Invoice_And_PayReceipt_Type.InvoiceAggregated) // فروش
                    {
                        expression += ":Store" + StoreId;
                    }
                }
                var uniqNumber = clsNetworkDb.ReserveNumber(expression, MaxDocumentNumber);

                return uniqNumber;
            }
            catch (Exception ex)
            {
                AppMessageBox.Show(ex.Message);
                return 0;
            }
        }
        #endregion

        /// <summary>
        /// Releases a COM wrapper and forces a garbage collection on every call, even when
        /// releasing fails. A failure shows the exception text and returns false.
        /// </summary>
        private static bool releaseObject(object obj)
        {
            try
            {
                Marshal.ReleaseComObject(obj);
                obj = null;
                return true;
            }
            catch (Exception ex)
            {
                obj = null;
                AppMessageBox.Show("Exception Occured while releasing object " + ex.ToString());
                return false;
            }
            finally
            {
                GC.Collect();
            }
        }

        #region MaxDocumentNumber
        /// <summary>
        /// Each pair of serial types shares one sequence and one key: 1 and 3 use "Vorod", 2 and 6
        /// use "Khoroj", 4 and 5 use "Enteghal". For the other types no query runs, the value stays
        /// 0, and 1 is returned without any reservation.
        /// </summary>
        public static long MaxDocumentNumber(Serial_Type _Serila_Type)
        {
            var DocumentNumber_LocationFrom = new Nullable<long>(0);
            if (_Serila_Type == Serial_Type.Vorod || _Serila_Type == Serial_Type.VorodeAnbargardani)
            {
                DocumentNumber_LocationFrom = (from y in BellaVanRepositorydbmlDataContextInstance.TblSerialMains
                                               where y.Recycle == 1 && (y.OperationTypeID == 1 || y.OperationTypeID == 3)
                                               select (long?)y.DocumentNumber).Max();
            }
            else if (_Serila_Type == Serial_Type.Khoroj || _Serila_Type == Serial_Type.KhorojeAnbarGardani)
            {
                DocumentNumber_LocationFrom = (from y in BellaVanRepositorydbmlDataContextInstance.TblSerialMains
                                               where y.Recycle == 1 && (y.OperationTypeID == 2 || y.OperationTypeID == 6)
                                               select (long?)y.DocumentNumber).Max();
            }
            else if (_Serila_Type == Serial_Type.KhorojeEnteghalBeAnbar || _Serila_Type == Serial_Type.VorodeEnteghalAzAnbar)
            {
                DocumentNumber_LocationFrom = (from y in BellaVanRepositorydbmlDataContextInstance.TblSerialMains
                                               where y.Recycle == 1 && (y.OperationTypeID == 4 || y.OperationTypeID == 5)
                                               select (long?)y.DocumentNumber).Max();
            }

            // When a pair has no active rows, Max returns null and the candidate is 1.
            var MaxDocumentNumber =
            (DocumentNumber_LocationFrom) == null ? 1 : long.Parse(DocumentNumber_LocationFrom.ToString()) + 1;

            string expression;
            if (_Serila_Type == Serial_Type.Vorod || _Serila_Type == Serial_Type.VorodeAnbargardani)
            {
                expression = "Vorod";
            }
            else if (_Serila_Type == Serial_Type.Khoroj || _Serila_Type == Serial_Type.KhorojeAnbarGardani)
            {
                expression = "Khoroj";
            }
            else if (_Serila_Type == Serial_Type.KhorojeEnteghalBeAnbar || _Serila_Type == Serial_Type.VorodeEnteghalAzAnbar)
            {
                expression = "Enteghal";
            }
            else return MaxDocumentNumber;

            var uniqNumber = clsNetworkDb.ReserveNumber("Serial:" + expression, MaxDocumentNumber);
            return uniqNumber;
        }

        #endregion

        #region  MaxProductGroupID
        /// <summary>
        /// Highest GroupID among active products plus one. Any exception, including the one when no
        /// active product exists or the shared context is null, returns 1.
        /// </summary>
        public static int MaxProductGroupID()
        {
            try
            {
                var MaxProductGroup_ContainerFrom = (from y in BellaVanRepositorydbmlDataContextInstance.TblProducts
                                                     where y.Recycle == 1
                                                     select y.GroupID).Max();
                return int.Parse(MaxProductGroup_ContainerFrom.ToString()) + 1;

            }
            catch (Exception) { return 1; }
        }
        #endregion
        #region open Microsoft Word
        /// <summary>
        /// Starts Word by executable name without waiting. If the name cannot be resolved, the
        /// exception reaches the caller.
        /// </summary>
        public static void OpenMicrosoftWord()
        {
            Process p = new Process();
            p.StartInfo.FileName = "WINWORD.EXE";
            p.Start();
        }
        #endregion
        #region open Calculator
        /// <summary>
        /// Starts the calculator by executable name without waiting; a failure to start reaches the
        /// caller.
        /// </summary>
        public static void OpenCalculator()
        {
            Process p = new Process();
            p.StartInfo.FileName = "calc.EXE";
            p.Start();
        }
        #endregion

        #region LoadPictureFromDatabase
        /// <summary>
        /// GDI+ needs the source stream to stay open for the image's whole lifetime, which is why
        /// the MemoryStream is not disposed here.
        /// </summary>
        public static System.Drawing.Image LoadPictureFromDatabase(byte[] imgField)
        {
            if (imgField == null)
            {
                return null;
            }
            MemoryStream mStream = new MemoryStream(imgField);
            Image img = Image.FromStream(mStream);
            return img;
        }

        /// <summary>
        /// Always saves as JPEG, whatever the source format, so the bytes are lossy and any
        /// transparency is lost.
        /// </summary>
        public static byte[] ConvertImageTobinary(System.Drawing.Image imagen)
        {
            if (imagen == null)
            {
                return null;
            }
            MemoryStream ms = new MemoryStream();
            imagen.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            return ms.ToArray();
        }
        #endregion

        #region Closeing the Splash
        /// <summary>
        /// Does nothing when the form or thread is missing or the thread has already ended.
        /// </summary>
        internal static void CloseSplash(frmReportSplash splash, Thread thread)
        {
            if (splash == null || thread == null || !thread.IsAlive)
                return;

            // بستن ایمن از thread دیگر
            splash.CloseRequested = true;

            try
            {
                if (splash.IsHandleCreated && !splash.IsDisposed)
                {
                    // A form must be closed on the thread that owns it, so Close is posted to the
                    // splash thread rather than called here. The flag above is set first, so it is
                    // already in place even when the form has no handle yet and this call is
                    // skipped.
                    splash.BeginInvoke(new MethodInvoker(splash.Close));
                }
            }
            catch (InvalidOperationException)
            {
                // ممکن است بین چک کردن و Invoke فرم بسته شود؛ مهم نیست
            }

            // صبر کوتاه تا اسپلش بسته شود
            thread.Join(1000);
        }
        /// <summary>
        /// Closes the splash started by DisplaySplashScreen_Start through the form and thread it
        /// stored on Program.
        /// </summary>
        internal static void SplashScreen_End()
        {
            try
            {
                CloseSplash(Program.frs, Program.TmainSplash);
            }
            catch (Exception ex) { AppMessageBox.Show(ex.Message); }
        }

        
        #endregion

        #region GetNistTimeFromInternet
        /// <summary>
        /// Takes the time from the HTTP Date header of a web server's response instead of the local
        /// clock. It parses the header's RFC 1123 form with invariant culture; AssumeUniversal
        /// reads it as UTC and returns local time. Network failures and a missing header throw to
        /// the caller.
        /// </summary>
        public static DateTime GetNistTimeFromInternet()
        {
            // Specify The Microsoft's website (in this case) ...
            var myHttpWebRequest = (HttpWebRequest)WebRequest.Create(@"http://www.microsoft.com");

            // To a HttpWebRequest object we can get a HttpWebResponce object ...
            using (WebResponse myHttpWebResponse = myHttpWebRequest.GetResponse())
            {
                // The HttpWebResponse object contains a date-time object with the Microsoft server's date-time...
                string strDateTime = myHttpWebResponse.Headers["date"];

                return DateTime.ParseExact(strDateTime, "ddd, dd MMM yyyy HH:mm:ss 'GMT'",
                    CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeUniversal);
            }
        }

        public static Nullable<DateTime> LastDateTimeFromInternet { get; set; }
        #endregion
        #region Excel Function Manipulation
        /// <summary>
        /// Picks the ACE provider for ".xlsx" and Jet for ".xls". HDR=NO means a header row is
        /// counted as data. EndsWith is case-sensitive here, so any other ending, including
        /// ".XLSX", leaves the connection string empty and Open throws.
        /// </summary>
        public static string Get_Excel_NumberOfRows(string filename, string sheetName)
        {
            string strNumberOfRow = "";
            string strConnectString = "";
            if (filename.EndsWith(".xlsx"))
            {
                strConnectString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + filename + ";Mode=ReadWrite;Extended Properties=\"Excel 12.0;HDR=NO\"";
            }
            else if (filename.EndsWith(".xls"))
            {
                strConnectString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filename + ";Mode=ReadWrite;Extended Properties=\"Excel 8.0;HDR=NO;\"";
            }

            // The sheet name has ']' removed so it cannot close the bracket, and '$' is appended
            // as the OLE DB form of a worksheet name.
            var connection = string.Format("SELECT count(*) FROM [{0}$]", (sheetName ?? "").Replace("]", ""));
            using (var excelConnection = new OleDbConnection(strConnectString))
            {
                excelConnection.Open();
                using (var command = new OleDbCommand(connection, excelConnection))
                {
                    using (var dr = command.ExecuteReader())
                    {
                        dr.Read();
                        strNumberOfRow = dr[0].ToString();
                    }
                }
                excelConnection.Close();
            }
            return strNumberOfRow;
        }
        #endregion
        #region Get Sql Server Name
        /// <summary>
        /// Builds a lowercase string by taking single characters at fixed positions of Expression.
        /// </summary>
        internal static string Get_ServerName()
        {
            string Expression = "!@#$%^&*()_+QWERTYUIOP{}ASDFGHJKL:|ZXCVBNM<>?1234567890qwertyuiop[]asdfghjkl;'\\zxcvbnm,./";
            return (Expression.Substring(19, 1) + Expression.Substring(40, 1) + Expression.Substring(16, 1) + Expression.Substring(29, 1) + Expression.Substring(14, 1) +
                Expression.Substring(40, 1) + Expression.Substring(24, 1) + Expression.Substring(41, 1) + Expression.Substring(14, 1) + Expression.Substring(20, 1) +
                Expression.Substring(27, 1) + Expression.Substring(28, 1) + Expression.Substring(20, 1) + Expression.Substring(26, 1)).ToString().ToLower();
        }
        #endregion

        #region Check SQL connection

        /// <summary>
        /// Delegates to clsNetworkDb.TestConnection and discards its error text, leaving only the
        /// true or false result.
        /// </summary>
        public static bool CheckSqlConnectionFromThread(string strServerInstanceName, string strUser, string strPassword)
        {
            string strError;
            return clsNetworkDb.TestConnection(strServerInstanceName, strUser, strPassword, out strError);
        }
        private static bool CheckSqlConnection(string strServerInstanceName, string strUser, string strPassword)
        {
            try
            {
                // Opens the SMO server against master with SQL login credentials. Looking up the
                // master database forces a real connection, so a bad server or login shows its
                // message and returns false.
                var CN = new SqlConnection("server=" + strServerInstanceName + ";Database=master;user id = " + strUser + ";Password = " + strPassword);
                var srv = new Server(new ServerConnection(CN));
                var sys_db = srv.Databases["master"];
                return true;
            }
            catch (Exception ex)
            {
                AppMessageBox.Show(ex.Message);
                return false;
            }
        }
        #endregion
    }
}
