namespace ObvaVo.Properties {
    /// <summary>
    ///   یک کلاس منبع قوی از نوع بازشده و غیره برای جستجوی رشته‌های محلی شده و غیره.
    /// </summary>
    // این کلاس با کلاس نوشتار StronglyTypedResourceBuilder
    // توسط ابزاری مانند ResGen یا Visual Studio به طور خودکار تولید شده است.
    // برای اضافه کردن یا حذف یک عضو، فایل .ResX خود را ویرایش کنید و سپس دوباره
    // ResGen را با گزینه /str اجرا کنید، یا پروژه VS خود را دوباره بسازید.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   در حال بازگردانی نمونه کش شده از ResourceManager توسط این کلاس هستند.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ObvaVo.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   بازگرداندن فرهنگ رابط کاربری CurrentThread
        ///   تغییر خصوصیت CurrentUICulture توسط این ResourceMan
        ///   تمام جستجوهای منبع با استفاده از این کلاس منبع بازشده.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap accessories_text_editor {
            get {
                object obj = ResourceManager.GetObject("accessories_text_editor", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap box {
            get {
                object obj = ResourceManager.GetObject("box", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap Camera {
            get {
                object obj = ResourceManager.GetObject("Camera", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap Camera_Accept_icon {
            get {
                object obj = ResourceManager.GetObject("Camera-Accept-icon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap camera2 {
            get {
                object obj = ResourceManager.GetObject("camera2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap check {
            get {
                object obj = ResourceManager.GetObject("check", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap check1 {
            get {
                object obj = ResourceManager.GetObject("check1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap delete2 {
            get {
                object obj = ResourceManager.GetObject("delete2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap delete21 {
            get {
                object obj = ResourceManager.GetObject("delete21", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap delete22 {
            get {
                object obj = ResourceManager.GetObject("delete22", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap door32 {
            get {
                object obj = ResourceManager.GetObject("door32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap door48 {
            get {
                object obj = ResourceManager.GetObject("door48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap excel {
            get {
                object obj = ResourceManager.GetObject("excel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap filetype_pdf {
            get {
                object obj = ResourceManager.GetObject("filetype_pdf", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap film {
            get {
                object obj = ResourceManager.GetObject("film", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap FingerScan_icon_3232 {
            get {
                object obj = ResourceManager.GetObject("FingerScan_icon_3232", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap FingerScan_icon_3838 {
            get {
                object obj = ResourceManager.GetObject("FingerScan_icon_3838", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap folder_into {
            get {
                object obj = ResourceManager.GetObject("folder_into", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap loudspeaker {
            get {
                object obj = ResourceManager.GetObject("loudspeaker", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap media_play {
            get {
                object obj = ResourceManager.GetObject("media_play", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap ms_word_2 {
            get {
                object obj = ResourceManager.GetObject("ms_word_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap music {
            get {
                object obj = ResourceManager.GetObject("music", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap NoPhoto {
            get {
                object obj = ResourceManager.GetObject("NoPhoto", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap photo_scenery {
            get {
                object obj = ResourceManager.GetObject("photo_scenery", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap powerpoint {
            get {
                object obj = ResourceManager.GetObject("powerpoint", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap refresh {
            get {
                object obj = ResourceManager.GetObject("refresh", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap selection {
            get {
                object obj = ResourceManager.GetObject("selection", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap Start {
            get {
                object obj = ResourceManager.GetObject("Start", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap Start1 {
            get {
                object obj = ResourceManager.GetObject("Start1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap Stop_3 {
            get {
                object obj = ResourceManager.GetObject("Stop 3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap Stop_31 {
            get {
                object obj = ResourceManager.GetObject("Stop 31", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap text_rich_colored {
            get {
                object obj = ResourceManager.GetObject("text_rich_colored", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap unknown {
            get {
                object obj = ResourceManager.GetObject("unknown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap videocamera {
            get {
                object obj = ResourceManager.GetObject("videocamera", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap view {
            get {
                object obj = ResourceManager.GetObject("view", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap view_icon {
            get {
                object obj = ResourceManager.GetObject("view-icon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap view1 {
            get {
                object obj = ResourceManager.GetObject("view1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   یک تصویر از نوع Bitmap مشابه (نمایش) را بازمی گرداند.
        /// </summary>
        internal static System.Drawing.Bitmap web_camera {
            get {
                object obj = ResourceManager.GetObject("web_camera", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
