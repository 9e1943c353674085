using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Components.TextFormats;
using Stimulsoft.Base.Drawing;
namespace BellaVan
{
    /// <summary>
    /// این کلاس جداکنندهٔ اعشار فرمت‌های عدد، ارز و درصد گزارش‌های استیمول را به جداکنندهٔ
    /// نمایشی یکنواخت تغییر می‌دهد و پس از رندر، صفرهای اضافی متن‌های عددی را برش می‌دهد.
    /// </summary>
    public static class clsReportDecimalSeparator
    {
        // جداکنندهٔ دلخواه برای نمایش در گزارش‌ها. برای نوع‌های اعشاری محاسبه نمی‌شود، فقط در رشتهٔ نمایش
        // تعویض می‌شود.
        private const string DecimalSeparator = "/";

        /// <summary>
        /// Set on the first Install so that later calls do not attach the handlers a second time,
        /// which would run every handler twice per event.
        /// </summary>
        private static bool bolInstalled;
        /// <summary>
        /// یک بار برای کل برنامه نصب می‌شود و رویدادهای سراسری بارگذاری و رندر استیمول را هوک می‌کند.
        /// </summary>
        public static void Install()
        {
            if (bolInstalled) return;
            // The separator is applied both on load and before render, so formats set between
            // those two points still get it.
            Stimulsoft.Report.StiOptions.Engine.GlobalEvents.ReportLoaded += Report_Event;
            Stimulsoft.Report.StiOptions.Engine.GlobalEvents.ReportBeginRender += Report_Event;
            Stimulsoft.Report.StiOptions.Engine.GlobalEvents.ReportEndRender += Report_EndRender;
            bolInstalled = true;
        }
        private static void Report_EndRender(object sender, EventArgs e)
        {
            try
            {
                var rep = sender as StiReport;
                if (rep == null) return;
                TrimRendered(rep);
                // The compiled report can be a separate instance with its own rendered pages, so
                // it is trimmed as well.
                if (rep.CompiledReport != null && rep.CompiledReport != rep)
                    TrimRendered(rep.CompiledReport);
            }
            catch (Exception)
            {
                // خطای برش متن‌ها نادیده گرفته می‌شود.
            }
        }

        /// <summary>  
        /// پس از رندر استیمول، صفرهای دم رشته‌های عددِ رندر شده را با clsNumberDisplay.Trim برش
        /// می‌دهد. (بدون اجرای دوبارهٔ محاسبه، فقط متن نهایی هر کادر عددی تمیز می‌شود.)  
        /// </summary>  
        private static void TrimRendered(StiReport report)
        {
            if (report.RenderedPages == null || report.RenderedPages.Count == 0)
            {
                return;
            }
            // Rendered text boxes are matched by component name, so names are gathered from both
            // the template and the compiled report.
            var names = new HashSet<string>();
            CollectNumberTexts(report, names);
            if (report.CompiledReport != null && report.CompiledReport != report)
            {
                CollectNumberTexts(report.CompiledReport, names);
            }
            // If no text box has a fractional format, there is nothing to trim and the pages are
            // not walked.
            if (names.Count == 0)
            {
                return;
            }
            foreach (StiPage page in report.RenderedPages)
            {
                foreach (StiComponent comp in page.GetComponents())
                {
                    var text = comp as StiText;
                    if (text == null) continue;
                    if (!names.Contains(comp.Name)) continue;
                    string raw = text.Text.Value;
                    string clean = clsNumberDisplay.Trim(raw);
                    // Only text that Trim actually changed is written back.
                    if (clean != raw) text.SetTextInternal(clean);
                }
            }
        }

        private static void CollectNumberTexts(StiReport report, HashSet<string> names)
        {
            foreach (StiComponent comp in report.GetComponents())
            {
                var text = comp as StiText;
                if (text == null) continue;
                if (HasFractionDigits(text.TextFormat))
                {
                    names.Add(comp.Name);
                }
            }
        }

        private static bool HasFractionDigits(StiFormatService format)
        {
            if (format is StiNumberFormatService)
            {
                var nf = format as StiNumberFormatService;
                // Formats with zero decimal digits are left out, so whole-number fields never
                // reach Trim.
                return nf.DecimalDigits != 0;
            }
            if (format is StiCurrencyFormatService)
            {
                var cf = format as StiCurrencyFormatService;
                return cf.DecimalDigits != 0;
            }
            if (format is StiPercentageFormatService)
            {
                var pf = format as StiPercentageFormatService;
                return pf.DecimalDigits != 0;
            }
            // Any other format, or no format at all, is never trimmed.
            return false;
        }

        private static void Report_Event(object sender, EventArgs e)
        {
            try
            {
                var rep = sender as StiReport;
                if (rep == null) return;
                Apply(rep);
                // در حالت رندر، خود گزارش الگو (CompiledReport) ممکن است یک نمونهٔ مجزا باشد؛
                // آن هم بررسی می‌شود.
                if (rep.CompiledReport != null && rep.CompiledReport != rep)
                    Apply(rep.CompiledReport);
            }
            catch (Exception)
            {
                // یک گزارش قدیمی یا بدشکل هرگز اجازهٔ از کار افتادن برنامه را ندارد؛ ایرادی گزارش نمی‌شود.
            }
        }

        private static void Apply(StiReport report)
        {
            foreach (StiComponent comp in report.GetComponents())
            {
                // Only components that carry a text format can hold a number, currency or
                // percentage format.
                var formatable = comp as IStiTextFormat;
                if (formatable == null) continue;
                var nf = formatable.TextFormat as StiNumberFormatService;
                if (nf != null)
                {
                    nf.DecimalSeparator = DecimalSeparator;
                    // A component has one format, so the first matching type ends the checks for
                    // it.
                    continue;
                }
                var cf = formatable.TextFormat as StiCurrencyFormatService;
                if (cf != null)
                {
                    cf.DecimalSeparator = DecimalSeparator;
                    continue;
                }
                var pf = formatable.TextFormat as StiPercentageFormatService;
                if (pf != null)
                {
                    pf.DecimalSeparator = DecimalSeparator;
                    continue;
                }
            }
        }
    }
}
