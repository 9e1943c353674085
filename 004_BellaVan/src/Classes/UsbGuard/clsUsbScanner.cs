using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using Newtonsoft.Json;

namespace BellaVan.Classes.UsbGuard
{
    /// <summary>
    /// نتیجهٔ بازرسی یک حافظهٔ USB.
    /// </summary>
    internal sealed class UsbScanResult
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes.
        /// </summary>
        public string Id = Guid.NewGuid().ToString("N");            //شناسهٔ یکتای بازرسی
        public DateTime Time = DateTime.Now;
        public string Trigger = "auto";                             //عامل شروع بازرسی
        //مشخصات حافظه
        public string Drive = "";                                   //حرف درایو هنگام اتصال
        public string Label = "";                                   //برچسب حجم
        public string Format = "";                                  //NTFS / exFAT / ...
        public string VolumeSerial = "";                            //شماره سریال حجم
        public string Model = "";                                   //مدل فیزیکی (دستگاه)
        public string DeviceSerial = "";                            //شماره سریال دستگاه
        public long Size;                                           //حجم کل
        public long Free;                                           //فضای آزاد
        public int Entries;                                         //تعداد کل فایل و پوشهٔ شمارش‌شده
        public int HiddenRestored;                                  //فایل‌های پنهان و سیستمی که برگردانده شد
        public List<UsbFinding> Findings = new List<UsbFinding>();  //یافته‌های مشکوک
        public bool DefenderDone;                                   //بازرسی Defender انجام شد؟
        public string DefenderState = "";                           //وضعیت Defender
        public List<string> DefenderThreats = new List<string>();   //تهدیدهای شناسایی‌شدهٔ Defender
        public string Error = "";                                   //خطای کلی بازرسی
        public bool Cleaned;                                        //پاکسازی انجام شد
        public bool Partial;                                        //پاکسازی ناقص
        public long FreeAfter;                                      //فضای آزاد پس از پاکسازی

        /// <summary>
        /// The computed properties are not serialized. They are recomputed from the stored fields
        /// after loading.
        /// </summary>
        [JsonIgnore]
        public bool Infected { get { return Findings.Count > 0 || DefenderThreats.Count > 0; } }
        [JsonIgnore]
        public int Quarantined { get { return Findings.Count(f => f.QuarantineId.Length > 0); } }
        [JsonIgnore]
        public string Status
        {
            get
            {
                // Precedence is error, then found, then hidden, then ok. A scan with both an error
                // and findings reports "error".
                if (Error.Length > 0) return "error";
                if (Infected) return "found";
                if (HiddenRestored > 0) return "hidden";
                return "ok";
            }
        }
        /// <summary>
        /// Unlike the computed properties above, this one is serialized.
        /// </summary>
        public int DurationSeconds;                                 //مدت بازرسی به ثانیه
    }

    /// <summary>یک یافتهٔ مشکوک: فایل یا پوشه در حافظه</summary>
    internal sealed class UsbFinding
    {
        public string Path = "";          //مسیر فایل یا پوشه
        public string Reason = "";        //دلیل شناسایی
        public string QuarantineId = "";  //شناسهٔ قورخانه (خالی اگر به قورخانه نرفته)
        public string Error = "";         //خطای انزوا
    }

    /// <summary>یک رکورد قورخانه برای پنجرهٔ بازیابی</summary>
    internal sealed class UsbQuarantineRow
    {
        public DateTime Time;
        public string Id = "";
        public string Stored = "";        //نام داخل قورخانه
        public string Original = "";      //مسیر اصلی روی حافظهٔ USB
        public string Reason = "";
        public string Drive = "";         //حرف درایو هنگام اتصال
    }

    /// <summary>مشخصات یک درایو متصل</summary>
    internal sealed class UsbDriveRow
    {
        public string Letter = "";
        public long Size;
        public long Free;
        public bool Removable;
        public string Label = "";      //برچسب حجم
        public string Format = "";     //نوع فایل‌سیستم
        public string VolumeSerial = "";
        public string Model = "";      //مدل دیسک
        public string DeviceSerial = "";
    }
}
