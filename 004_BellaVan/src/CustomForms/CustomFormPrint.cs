/*
 * Builds Stimulsoft reports for one custom-form record. The form definition and the record become
 * data tables: a one-row "Record" table, a vertical "Fields" table, and one "Rows_" table for each
 * grid. These tables are registered on the report. The report then either loads the form's saved
 * layout or has a default page laid out in code. CreateReport is the shared path behind
 * PrintRecord (viewer), Design (designer, which returns the layout string or null) and Preview.
 * SampleRecord and SampleRows supply demo values when no record is given. Display turns each value
 * into print text for every table builder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Stimulsoft.Base.Drawing;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;

namespace BellaVan.CustomForms
{
    /// <summary>چاپ و طراحی چاپ فرم سفارشی — استيمول‌سافت</summary>
    /// <remarks>
    /// داده‌های فرم روی یک جدول «Record» با یک ستون برای هر فیلد ارائه می‌شوند؛ محتوای هر «جدول» هم
    /// یک جدول داده جداگانه با همان نام کلید می‌گیرد (Rows_{کلید فیلد}).
    /// اگر فرم طرح چاپ سفارشی نداشته باشد، یک طرح پیش‌فرض روان ساخته می‌شود (عنوان، مشخصات بخش‌ها و
    /// جدول جدول‌ها با جمع ستون‌ها در پایان هر جدول).
    /// </remarks>
    public static class CustomFormPrint
    {
        #region نمایش مقدار

        /// <summary>متن قابل چاپ یک مقدار فیلد (ارقام طبق تنظیم برنامه)</summary>
        public static string Display(CustomField f, CustomValue v)
        {
            // A null or empty value prints as an empty string whatever the field kind.
            if (v == null || v.IsEmpty) return "";
            switch (f.Kind)
            {
                case FieldType.Number:
                case FieldType.Money:
                    // A numeric field with no parsed number falls back to its raw text, with only
                    // the digits converted.
                    if (!v.Number.HasValue) return clsDigits.Convert(v.Text);
                    // Money is capped at two decimals, so a money field with Decimals 4 prints two
                    // places. Number fields use their own Decimals unchanged.
                    return CustomValue.FormatNumber(v.Number.Value, f.Kind == FieldType.Money ? Math.Min(2, f.Decimals) : f.Decimals);
                case FieldType.AutoNumber:
                case FieldType.DocNumber:
                    // Numbering values are rounded to a whole number in invariant culture before
                    // digit conversion, so 1001.6 prints as 1002. Without a number, the stored
                    // text is used.
                    return clsDigits.Convert(v.Number.HasValue
                        ? Math.Round(v.Number.Value).ToString(CultureInfo.InvariantCulture) : v.Text);
                case FieldType.Check:
                    // Any nonzero number prints as yes. Zero or a missing number prints as no.
                    return v.Number.HasValue && v.Number.Value != 0 ? "بله" : "خیر";
                case FieldType.MultiChoice:
                case FieldType.Attachment:
                    // Multi-line selections and attachment lists are joined into one line with a
                    // Persian comma.
                    return clsDigits.Convert((v.Text ?? "").Replace("\n", "، "));
                case FieldType.Grid:
                    // The row count comes from the Rows list when present, otherwise from the
                    // stored number truncated to int. Three rows print as a digit-converted "3
                    // rows" text, and zero prints empty.
                    int rows = v.Rows != null ? v.Rows.Count : (int)(v.Number ?? 0);
                    return rows == 0 ? "" : clsDigits.Convert(rows + " ردیف");
                default:
                    // Other kinds have line breaks flattened to spaces, so the value fits a
                    // single-line cell.
                    return clsDigits.Convert((v.Text ?? "").Replace("\r\n", " ").Replace("\n", " "));
            }
        }

        #endregion

        #region داده چاپ

        /// <summary>جدول اصلی فرم — یک ردیف که فیلدها ستون‌هایش هستند</summary>
        static DataTable RecordTable(CustomFormDef def, CustomRecord rec)
        {
            // The table has a single row. Every field becomes a string column holding its
            // formatted text.
            var t = new DataTable("Record");
            // Each column carries a caption, which is the label a report designer shows for it.
            Action<string, string, Type> addColumn = (name, caption, type) =>
            {
                t.Columns.Add(new DataColumn(name, type) { Caption = caption });
            };
            addColumn("Title", "عنوان فرم", typeof(string));
            addColumn("Number", "شماره ثبت", typeof(string));
            addColumn("RecordDate", "تاریخ ثبت", typeof(string));
            addColumn("LinkTitle", "مرتبط با", typeof(string));
            addColumn("UserName", "کاربر", typeof(string));
            addColumn("PrintDate", "تاریخ چاپ", typeof(string));

            foreach (var f in def.ValueFields)
            {
                addColumn(f.Key, f.Label, typeof(string));
                // Numeric and numbering fields get a second decimal column, key_Value, so a custom
                // layout can compute with the raw number while the main column holds formatted
                // text.
                if (f.IsNumeric || f.IsNumbering) addColumn(f.Key + "_Value", f.Label + " (عدد)", typeof(decimal));
                // Each totalled grid column gets a string column named fieldKey_columnKey_Total.
                // AddGridTable's footer binds to exactly this name.
                foreach (var c in f.Columns.Where(x => x.Total != ColumnTotal.None))
                    addColumn(f.Key + "_" + c.Key + "_Total", "جمع " + f.Label + " ← " + c.Label, typeof(string));
            }

            var row = t.NewRow();
            row["Title"] = def.Title;
            // A record number of zero or less prints empty.
            row["Number"] = rec.Number > 0 ? clsDigits.Convert(rec.Number.ToString(CultureInfo.InvariantCulture)) : "";
            row["RecordDate"] = clsDigits.Convert(rec.Date ?? "");
            row["LinkTitle"] = clsDigits.Convert(rec.LinkTitle ?? "");
            string user = "";
            // When the record has no user, the current short user id is used. Any exception leaves
            // the name empty so printing still proceeds.
            try { user = clsAccess.UserName(rec.UserId > 0 ? rec.UserId : clsPublic.shortUserID) ?? ""; }
            catch (Exception) { /* نام کاربر اختیاری */ }
            row["UserName"] = user;
            // The print date is today's date text, two spaces, then the 24-hour time, with digits
            // converted.
            row["PrintDate"] = clsDigits.Convert(clsDateInput.ToText(clsDateInput.Today) + "  " + DateTime.Now.ToString("HH:mm", CultureInfo.InvariantCulture));

            // This loop walks the same fields in the same order as the column loop. The key_Value
            // cell is only written under the same numeric/numbering condition that created the
            // column.
            foreach (var f in def.ValueFields)
            {
                var v = rec.Value(f.Key);
                row[f.Key] = Display(f, v);
                // When the value has no number, the key_Value cell is left as DBNull.
                if ((f.IsNumeric || f.IsNumbering) && v.Number.HasValue) row[f.Key + "_Value"] = v.Number.Value;
                foreach (var c in f.Columns.Where(x => x.Total != ColumnTotal.None))
                {
                    // A grid without rows is aggregated over an empty list. A null aggregate
                    // prints as an empty cell.
                    decimal? aggregate = CustomFormEval.Aggregate(c, v.Rows ?? new List<Dictionary<string, CustomValue>>(), c.Total);
                    // Count totals are formatted with no decimals. Other totals use the column's
                    // decimals, capped at two for money columns.
                    row[f.Key + "_" + c.Key + "_Total"] = aggregate == null ? "" :
                        (c.Total == ColumnTotal.Count ? CustomValue.FormatNumber(aggregate.Value, 0)
                            : CustomValue.FormatNumber(aggregate.Value, c.Kind == FieldType.Money ? Math.Min(2, c.Decimals) : c.Decimals));
                }
            }
            t.Rows.Add(row);
            return t;
        }

        /// <summary>جدول یک «جدول» — نام جدول داده: Rows_ به‌علاوه کلید فیلد جدول</summary>
        static DataTable GridTable(CustomField grid, CustomRecord rec)
        {
            // The table name must be "Rows_" plus the grid key. Register uses that name, and so
            // does the data band in AddGridTable through DataSourceName.
            var t = new DataTable("Rows_" + grid.Key);
            // Row holds a 1-based sequence number, which the default layout shows in its
            // row-number column.
            t.Columns.Add(new DataColumn("Row", typeof(int)) { Caption = "ردیف" });
            foreach (var c in grid.Columns)
            {
                t.Columns.Add(new DataColumn(c.Key, typeof(string)) { Caption = c.Label });
                // Numeric columns also get a decimal key_Value column next to their formatted
                // text.
                if (c.IsNumeric) t.Columns.Add(new DataColumn(c.Key + "_Value", typeof(decimal)) { Caption = c.Label + " (عدد)" });
            }

            int n = 0;
            // A grid with no rows yields a table with columns only, so the data band prints
            // nothing.
            foreach (var r in rec.Value(grid.Key).Rows ?? new List<Dictionary<string, CustomValue>>())
            {
                var row = t.NewRow();
                // The pre-increment makes the first row 1.
                row["Row"] = ++n;
                foreach (var c in grid.Columns)
                {
                    var v = CustomFormEval.Get(r, c.Key);
                    // ToField lets each cell be formatted by Display with the same per-kind rules
                    // as a top-level field.
                    row[c.Key] = Display(c.ToField(), v);
                    if (c.IsNumeric && v.Number.HasValue) row[c.Key + "_Value"] = v.Number.Value;
                }
                t.Rows.Add(row);
            }
            return t;
        }

        /// <summary>جدول عمودی فیلدها — برای طرح‌های چاپ سفارشی</summary>
        static DataTable FieldsTable(CustomFormDef def, CustomRecord rec)
        {
            // One row per field, listed top to bottom. Custom layouts can print label/value pairs
            // from it without knowing the field keys.
            var t = new DataTable("Fields");
            t.Columns.Add(new DataColumn("Row", typeof(int)) { Caption = "ردیف" });
            t.Columns.Add(new DataColumn("Key", typeof(string)) { Caption = "کلید" });
            t.Columns.Add(new DataColumn("Label", typeof(string)) { Caption = "عنوان" });
            t.Columns.Add(new DataColumn("Value", typeof(string)) { Caption = "مقدار" });
            t.Columns.Add(new DataColumn("IsSection", typeof(bool)) { Caption = "عنوان بخش" });
            int n = 0;
            // Note fields are skipped, so Row numbers count only the remaining fields. Sections
            // stay in with IsSection true, and fields without a value get an empty Value.
            foreach (var f in def.Fields.Where(x => x.Type != FieldType.Note))
                t.Rows.Add(++n, f.Key, f.Label, f.HasValue ? Display(f, rec.Value(f.Key)) : "", f.Type == FieldType.Section);
            return t;
        }

        /// <summary>
        /// Registers the data under the names every layout binds to: "Record", "Fields" and "Rows_"
        /// plus each grid key. Synchronize refreshes the report dictionary so the designer lists
        /// the tables and columns.
        /// </summary>
        static void Register(StiReport report, CustomFormDef def, CustomRecord rec)
        {
            report.RegData("Record", RecordTable(def, rec));
            report.RegData("Fields", FieldsTable(def, rec));
            foreach (var g in def.Grids) report.RegData("Rows_" + g.Key, GridTable(g, rec));
            report.Dictionary.Synchronize();
        }

        #endregion

        #region گزارش

        /// <summary>
        /// isDefault stays true when the form has no layout or the layout fails to load. On failure
        /// the error is logged and a fresh report replaces the partly loaded one.
        /// </summary>
        static StiReport CreateReport(CustomFormDef def, CustomRecord rec, out bool isDefault)
        {
            var report = new StiReport();
            isDefault = true;
            if (!string.IsNullOrEmpty(def.PrintLayout))
            {
                try { report.LoadFromString(def.PrintLayout); isDefault = false; }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "خواندن طرح چاپ فرم سفارشی «" + def.Title + "»");
                    report = new StiReport();
                }
            }
            // Name and alias follow the form title for both loaded and default layouts.
            report.ReportName = def.Title;
            report.ReportAlias = def.Title;
            // Data is registered on every call, so a saved layout always receives this record's
            // values.
            Register(report, def, rec);
            // The code-built layout is only added when no saved layout was loaded.
            if (isDefault) BuildDefault(report, def);
            return report;
        }

        /// <summary>آکولادها در متن گزارش عبارت خوانده می‌شوند؛ در متن ثابت با پرانتز جایگزین می‌شوند.</summary>
        static string Safe(string text)
        {
            // For example, "Total {A}" becomes "Total (A)". A null label becomes an empty string.
            return (text ?? "").Replace("{", "(").Replace("}", ")");
        }

        /// <summary>
        /// Creates a text component at the given rectangle in page units. It starts left-aligned,
        /// vertically centred, word-wrapped and right-to-left, and callers override alignment where
        /// needed.
        /// </summary>
        static StiText Text(string name, double x, double y, double w, double h, string text, Font font, Color color)
        {
            var t = new StiText(
                new Stimulsoft.Base.Drawing.RectangleD(x, y, w, h));
            ((Stimulsoft.Report.StiBase)t).Name = name;
            ((StiSimpleText)t).Text = (Stimulsoft.Report.Components.StiExpression)text;
            ((StiText)t).Font = (Font)font;
            ((StiText)t).TextBrush = (Stimulsoft.Base.Drawing.StiBrush)new StiSolidBrush((Color)color);
            ((StiText)t).HorAlignment = Stimulsoft.Base.Drawing.StiTextHorAlignment.Left;
            ((StiText)t).VertAlignment = Stimulsoft.Base.Drawing.StiVertAlignment.Center;
            ((StiText)t).WordWrap = true;
            ((StiText)t).TextOptions.RightToLeft = true;
            return t;
        }

        /// <summary>عبارت عددی گزارش با ارقام فارسی — در حالت ارقام انگلیسی بدون تبدیل</summary>
        static string Digits(string expression)
        {
            // With English digits the expression is returned as is, for example {PageNumber}.
            if (clsDigits.English) return "{" + expression + "}";
            // Otherwise the expression's text goes through ten chained Replace calls, one for each
            // ASCII digit 0 to 9, each mapped to its Persian digit by adding i to the Persian
            // zero.
            var sb = new StringBuilder("{" + expression + ".ToString()");
            for (int i = 0; i <= 9; i++) sb.Append(".Replace(\"").Append((char)('0' + i)).Append("\", \"").Append((char)('۰' + i)).Append("\")");
            return sb.Append("}").ToString();
        }

        /// <summary>طرح پیش‌فرض: عنوان فرم، فیلدها در ۱۲ واحد عرض، جدول‌ها و پانویس صفحه</summary>
        static void BuildDefault(StiReport report, CustomFormDef def)
        {
            // Everything is laid out on the report's first page.
            var page = report.Pages[0];
            // Landscape is chosen when any grid has more than seven columns, the same threshold
            // AddGridTable uses for its compact fonts.
            page.Orientation = def.Grids.Any(g => g.Columns.Count > 7) ? Stimulsoft.Report.Components.StiPageOrientation.Landscape
                : Stimulsoft.Report.Components.StiPageOrientation.Portrait;
            // Sizes in this method are written in hundredths of an inch, and hi converts them to
            // the page's unit.
            Func<double, double> hi = (h) => page.Unit.ConvertFromHInches(h);
            // The usable width is the page width minus the left and right margins, and every x
            // below is measured within it.
            double width = page.Width - page.Margins.Left - page.Margins.Right;
            Color dark = def.AccentColor;
            Color ink = Color.FromArgb(17, 24, 39);
            Color muted = Color.FromArgb(100, 116, 139);

            // The info line only carries what the form does not show itself: the number when the
            // form has no own number field, the date when it has no date field, and the link title
            // when the form has links.
            var info = new List<string>();
            if (!def.HasOwnNumber) info.Add("شماره ثبت: {Record.Number}");
            if (def.DateField == null) info.Add("تاریخ ثبت: {Record.RecordDate}");
            if (def.Links.Count > 0) info.Add("{Record.LinkTitle}");

            var titleBand = new StiReportTitleBand();
            titleBand.Name = "TitleBand";
            // The title band is taller (78 rather than 52) when an info line sits below the title.
            titleBand.Height = hi(info.Count > 0 ? 78 : 52);
            page.Components.Add(titleBand);
            var formTitle = Text("FormTitle", 0, 0, width, hi(36), "{Record.Title}", new Font("Tahoma", 14f, FontStyle.Bold), dark);
            formTitle.HorAlignment = Stimulsoft.Base.Drawing.StiTextHorAlignment.Center;
            formTitle.Border = new Stimulsoft.Base.Drawing.StiBorder(Stimulsoft.Base.Drawing.StiBorderSides.Bottom, dark, 2, Stimulsoft.Base.Drawing.StiPenStyle.Solid);
            titleBand.Components.Add(formTitle);
            if (info.Count > 0)
            {
                // The info items are joined with eight spaces into one text, placed at 42 below
                // the 36-high title.
                titleBand.Components.Add(Text("RecordInfo", 0, hi(42), width, hi(24), string.Join("        ", info), new Font("Tahoma", 9f, FontStyle.Bold), ink));
            }

            var hairline = Color.FromArgb(203, 213, 225);
            // Counts the record bands opened after grids and gives them the names RecordBand1,
            // RecordBand2 and so on.
            int recordBandIndex = 0;
            var recordBand = new StiDataBand();
            recordBand.Name = "RecordBand";
            // Each record band binds to the one-row Record table, so it prints once.
            recordBand.DataSourceName = "Record";
            recordBand.CanGrow = true;
            page.Components.Add(recordBand);
            double gap = hi(10), rowGap = hi(8);
            double labelHeight = hi(18), valueHeight = hi(26);
            // Fields are placed on a 12-unit grid. Because unit is (width + gap) / 12, twelve
            // units minus one gap fill the width exactly. With width 700 and gap 10, unit is 59.17
            // and a 6-unit field is 345 wide.
            double unit = (width + gap) / 12;
            double y = hi(4);
            // used is the units taken in the current row, and band2 is the height of the tallest
            // item in it.
            int used = 0;
            double band2 = 0;            // بلندترین عنصر ردیف جاری
            var top = new Font("Tahoma", 8f);
            var value = new Font("Tahoma", 9.5f);
            // recordBandNo counts every field, grids included, so section and note component names
            // stay unique.
            int recordBandNo = 0;
            foreach (var f in def.Fields)
            {
                recordBandNo++;
                int units = f.EffectiveUnits(def.Columns);
                // A field that does not fit starts a new row, unless the row is empty. A field
                // wider than 12 units therefore still gets a row of its own instead of looping.
                if (used + units > 12 && used > 0)
                {
                    // ردیف پر شد: به ردیف بعد می‌رویم
                    y += band2 + rowGap;
                    used = 0;
                    band2 = 0;
                }
                double w = units * unit - gap;
                // Items are placed from the right edge, for right-to-left order. With width 700,
                // unit 59.17 and gap 10, the first 6-unit field gets x = 700 − 355 + 10 = 355,
                // spanning 355 to 700.
                double x = width - (used + units) * unit + gap;

                if (f.IsGrid)
                {
                    // A grid closes the current band: its height is set to cover the rows placed
                    // so far, and it is removed if it holds nothing. The grid's bands come next,
                    // then a fresh record band, so later fields print after the grid.
                    recordBand.Height = y + band2 + hi(6);
                    if (recordBand.Components.Count == 0) page.Components.Remove(recordBand);
                    AddGridTable(page, f, width, hi, dark, ink, muted, hairline);
                    recordBandIndex++;
                    recordBand = new StiDataBand();
                    recordBand.Name = "RecordBand" + recordBandIndex;
                    recordBand.DataSourceName = "Record";
                    recordBand.CanGrow = true;
                    page.Components.Add(recordBand);
                    y = hi(4); // فیلدهای ایستا بعد از جدول در ردیف جدیدی چیده می‌شوند.
                    used = 0; band2 = 0;
                    continue;
                }

                double rowH;
                if (f.Type == FieldType.Section)
                {
                    // A section title fills its units on a light background and takes a 32-high
                    // row.
                    var section = Text("Section" + recordBandNo, x, y + hi(4), w, hi(26), Safe(f.Label), new Font("Tahoma", 10.5f, FontStyle.Bold), dark);
                    section.Brush = (StiBrush)new Stimulsoft.Base.Drawing.StiSolidBrush(Color.FromArgb(241, 245, 249));
                    section.Margins = new Stimulsoft.Report.Components.StiMargins(4, 6, 0, 0);
                    recordBand.Components.Add(section);
                    rowH = hi(32);
                }
                else if (f.Type == FieldType.Note)
                {
                    // A note is a muted static text that can grow to fit longer labels.
                    var note = Text("Note" + recordBandNo, x, y, w, hi(22), Safe(f.Label), new Font("Tahoma", 8.5f), muted);
                    note.CanGrow = true;
                    recordBand.Components.Add(note);
                    rowH = hi(22);
                }
                else
                {
                    recordBand.Components.Add(Text("Label_" + f.Key, x, y, w, labelHeight, Safe(f.Label), top, muted));
                    // A memo's height comes from its line count (at least 2) × 16 + 8, so four
                    // lines give 72. Other values use the fixed 26.
                    double vh = f.Type == FieldType.Memo ? Math.Max(2, f.Lines) * hi(16) + hi(8) : valueHeight;
                    // The value binds to the Record column with the field's key, which holds the
                    // formatted text from Display.
                    var v = Text("Value_" + f.Key, x, y + labelHeight, w, vh, "{Record." + f.Key + "}", value, ink);
                    v.Border = new Stimulsoft.Base.Drawing.StiBorder(Stimulsoft.Base.Drawing.StiBorderSides.All, hairline, 1, Stimulsoft.Base.Drawing.StiPenStyle.Solid);
                    v.Margins = new Stimulsoft.Report.Components.StiMargins(4, 6, 2, 2);
                    ((StiComponent)v).CanGrow = f.Type == FieldType.Memo || f.Type == FieldType.MultiChoice || f.Type == FieldType.Attachment || f.Type == FieldType.Text;
                    // Multi-line memo text starts at the top of its box instead of the middle.
                    if (f.Type == FieldType.Memo) v.VertAlignment = Stimulsoft.Base.Drawing.StiVertAlignment.Top;
                    // اعداد، تاریخ و ساعت وسط‌چین
                    if (f.IsNumeric || f.IsNumbering || f.Kind == FieldType.Date || f.Kind == FieldType.Time) v.HorAlignment = Stimulsoft.Base.Drawing.StiTextHorAlignment.Center;
                    recordBand.Components.Add(v);
                    rowH = labelHeight + vh;
                }

                // The row height is the tallest item. used then advances by this field's units.
                band2 = Math.Max(band2, rowH);
                used += units;
                // A row that is exactly full wraps at once, so the next field starts on a new row
                // without waiting for the fit check.
                if (used >= 12)
                {
                    y += band2 + rowGap;
                    used = 0;
                    band2 = 0;
                }
            }
            // Sets the last band's height, and removes it if it is empty, as when the form ends
            // with a grid.
            recordBand.Height = y + band2 + hi(6);
            if (recordBand.Components.Count == 0) page.Components.Remove(recordBand);

            // The page footer prints on each page.
            var footer = new StiPageFooterBand { Name = "FooterBand", Height = hi(26) };
            page.Components.Add(footer);
            // The print date and user sit in the right half of the footer, above a hairline.
            var info2 = Text("PrintInfo", width / 2, hi(4), width / 2, hi(20), "چاپ: {Record.PrintDate}   {Record.UserName}", top, muted);
            info2.Border = new Stimulsoft.Base.Drawing.StiBorder(Stimulsoft.Base.Drawing.StiBorderSides.Top, hairline, 1, Stimulsoft.Base.Drawing.StiPenStyle.Solid);
            ((Stimulsoft.Report.Components.StiContainer)footer).Components.Add((Stimulsoft.Report.Components.StiComponent)info2);
            // The page number sits in the left half. Digits lets it follow the application's digit
            // setting.
            var pageNumber = Text("PageNumberText", 0, hi(4), width / 2, hi(20), "صفحه " + Digits("PageNumber") + " از " + Digits("TotalPageCount"), top, muted);
            pageNumber.HorAlignment = Stimulsoft.Base.Drawing.StiTextHorAlignment.Right;
            pageNumber.Border = new Stimulsoft.Base.Drawing.StiBorder(Stimulsoft.Base.Drawing.StiBorderSides.Top, hairline, 1, Stimulsoft.Base.Drawing.StiPenStyle.Solid);
            footer.Components.Add((Stimulsoft.Report.Components.StiComponent)pageNumber);
        }

        /// <summary>بخش چاپ یک «جدول» — عنوان بخش + سرستون تکرارشونده + ردیف داده + جمع ستون‌های جمع‌پذیر</summary>
        static void AddGridTable(StiPage page, CustomField grid, double width, Func<double, double> hi, Color accent, Color ink, Color muted, Color hairline)
        {
            var columns = grid.Columns.ToList();
            // A grid with no columns adds no bands at all.
            if (columns.Count == 0) return;
            // More than seven columns switches to smaller fonts and a slightly wider row-number
            // column (42 rather than 38).
            bool wide = columns.Count > 7;
            double rowNo = hi(wide ? 42 : 38);
            // An explicit column width wins. Otherwise text, product and person columns get 200,
            // check 55, numeric 110 and others 95.
            var widths = columns.Select(c => c.Width > 0 ? (double)c.Width
                : c.Type == FieldType.Product || c.Type == FieldType.Person || c.Type == FieldType.Text ? 200 : c.Type == FieldType.Check ? 55 : c.IsNumeric ? 110 : 95).ToArray();
            double total = widths.Sum();
            // عرض ستون‌ها متناسب با عرض باقی‌مانده صفحه
            double[] cw = widths.Select(wt => (width - rowNo) * wt / total).ToArray();
            var boldSmall = new Font("Tahoma", wide ? 7f : 8f, FontStyle.Bold);
            var small = new Font("Tahoma", wide ? 7.5f : 8.5f);
            var bold = new Font("Tahoma", wide ? 7.5f : 8.5f, FontStyle.Bold);
            var head = Color.FromArgb(241, 245, 249);
            double rowHeight = hi(24);

            // The header band holds the grid title (30 high) and the column header row.
            // PrintOnAllPages repeats both on each page the grid spans.
            var matrixHeader = new StiHeaderBand();
            matrixHeader.Name = "GridHeader_" + grid.Key;
            matrixHeader.Height = hi(30) + rowHeight;
            matrixHeader.PrintOnAllPages = true;
            page.Components.Add(matrixHeader);
            matrixHeader.Components.Add(Text("GridTitle_" + grid.Key, 0, hi(4), width, hi(22), Safe(grid.Label), new Font("Tahoma", 9.5f, FontStyle.Bold), accent));
            var rowBand = new StiDataBand();
            rowBand.Name = "GridBand_" + grid.Key;
            // The data band binds to this grid's Rows_ table from GridTable and prints one band
            // per row.
            rowBand.DataSourceName = "Rows_" + grid.Key;
            rowBand.Height = rowHeight;
            rowBand.CanGrow = true;
            page.Components.Add(rowBand);
            StiFooterBand sum = null;
            // A footer band is only added when at least one column has a total.
            if (columns.Any(c => c.Total != ColumnTotal.None))
            {
                var footerBand = new StiFooterBand();
                footerBand.Name = "GridFooter_" + grid.Key;
                footerBand.Height = rowHeight + hi(8);
                sum = footerBand;
                page.Components.Add(sum);
            }

            // frame gives every cell the same hairline border and inner margins, so header, data
            // and total cells line up.
            Func<StiText, StiText> frame = t =>
            {
                t.Border = new Stimulsoft.Base.Drawing.StiBorder(Stimulsoft.Base.Drawing.StiBorderSides.All, hairline, 1, Stimulsoft.Base.Drawing.StiPenStyle.Solid);
                t.Margins = new Stimulsoft.Report.Components.StiMargins(3, 3, 1, 1);
                return t;
            };
            // The row-number column is rightmost. The other columns follow leftwards in definition
            // order.
            double x = width - rowNo;
            var hNo = frame(Text("GridHeadNo_" + grid.Key, x, hi(30), rowNo, rowHeight, "ردیف", boldSmall, muted));
            ((StiText)hNo).Brush = (StiBrush)new Stimulsoft.Base.Drawing.StiSolidBrush(head);
            ((StiText)hNo).HorAlignment = Stimulsoft.Base.Drawing.StiTextHorAlignment.Center;
            matrixHeader.Components.Add(hNo);
            // The row number prints the Row column through Digits.
            var dNo = frame(Text("GridNo_" + grid.Key, x, 0, rowNo, rowHeight, Digits("Rows_" + grid.Key + ".Row"), small, muted));
            ((StiText)dNo).HorAlignment = Stimulsoft.Base.Drawing.StiTextHorAlignment.Center;
            rowBand.Components.Add(dNo);
            if (sum != null)
            {
                var caption = frame(Text("GridSumCaption_" + grid.Key, x, 0, rowNo, rowHeight, "جمع", bold, ink));
                ((StiText)caption).Brush = (StiBrush)new Stimulsoft.Base.Drawing.StiSolidBrush(head);
                ((StiText)caption).HorAlignment = Stimulsoft.Base.Drawing.StiTextHorAlignment.Center;
                sum.Components.Add(caption);
            }

            for (int i = 0; i < columns.Count; i++)
            {
                var c = columns[i];
                // x moves left by the column's width before placing it, so column i spans x to x +
                // cw[i].
                x -= cw[i];
                // Numeric, date and check columns are centred.
                bool mid = c.IsNumeric || c.Type == FieldType.Date || c.Type == FieldType.Check;
                var h = frame(Text("GridHead_" + grid.Key + "_" + c.Key, x, hi(30), cw[i], rowHeight, Safe(c.Label), boldSmall, muted));
                ((StiText)h).Brush = (StiBrush)new Stimulsoft.Base.Drawing.StiSolidBrush(head);
                ((StiText)h).HorAlignment = Stimulsoft.Base.Drawing.StiTextHorAlignment.Center;
                matrixHeader.Components.Add(h);
                // متن، نام شخص و نام کالا چندخطی می‌شوند
                var cell = frame(Text("GridCell_" + grid.Key + "_" + c.Key, x, 0, cw[i], rowHeight, "{Rows_" + grid.Key + "." + c.Key + "}", small, ink));
                ((StiComponent)cell).CanGrow = c.Type == FieldType.Text || c.Type == FieldType.Product || c.Type == FieldType.Person;
                ((StiText)cell).WordWrap = ((StiComponent)cell).CanGrow;
                // Text, product and person cells can grow and wrap. All other cells keep one line.
                if (mid) ((StiText)cell).HorAlignment = Stimulsoft.Base.Drawing.StiTextHorAlignment.Center;
                rowBand.Components.Add(cell);
                if (sum != null)
                {
                    // Total cells read the Record column that RecordTable builds under the same
                    // name. Columns without a total get an empty shaded cell so the footer row
                    // spans the full width.
                    var s = frame(Text("GridSum_" + grid.Key + "_" + c.Key, x, 0, cw[i], rowHeight, c.Total != ColumnTotal.None ? "{Record." + grid.Key + "_" + c.Key + "_Total}" : "", bold, ink));
                    ((StiText)s).Brush = (StiBrush)new Stimulsoft.Base.Drawing.StiSolidBrush(head);
                    ((StiText)s).HorAlignment = Stimulsoft.Base.Drawing.StiTextHorAlignment.Center;
                    ((StiText)s).WordWrap = false;
                    sum.Components.Add(s);
                }
            }

        }

        #endregion

        #region عمل‌ها

        public static void PrintRecord(IWin32Window owner, CustomFormDef def, CustomRecord rec)
        {
            try
            {
                bool d;
                var report = CreateReport(def, rec, out d);
                // Show opens the report viewer. Any failure while building or showing is logged
                // and reported to the user as a warning.
                report.Show();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "چاپ فرم سفارشی «" + def.Title + "»");
                AppMessageBox.Show(owner, "چاپ با خطا روبرو شد:\n" + ex.Message, "چاپ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>طراحی چاپ با داده نمونه — در صورت پذیرش، متن طرح و در غیر این صورت null برگردانده می‌شود</summary>
        public static string Design(IWin32Window owner, CustomFormDef def, CustomRecord sample)
        {
            try
            {
                bool isDefault;
                // Without a sample, SampleRecord supplies values so the designer has data to show.
                var report = CreateReport(def, sample ?? SampleRecord(def), out isDefault);
                report.Design();
                // When the designer returns, the user is asked whether to keep the layout. Any
                // answer other than Yes returns null.
                if (AppMessageBox.Show(owner, "طرح چاپ فرم «" + def.Title + "» نگه داشته شود؟\n\nبا «ذخیره فرم» در فرم‌ساز برای همه کاربران ثبت می‌شود.", "طراحی چاپ",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return null;
                // The returned string is the same text CreateReport later loads from PrintLayout.
                return report.SaveToString();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "طراحی چاپ فرم سفارشی «" + def.Title + "»");
                AppMessageBox.Show(owner, "طراح چاپ باز نشد:\n" + ex.Message, "طراحی چاپ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
        }

        /// <summary>پیش‌نمایش چاپ با داده نمونه</summary>
        public static void Preview(IWin32Window owner, CustomFormDef def, CustomRecord sample)
        {
            // Preview is PrintRecord with sample data when no record is given.
            PrintRecord(owner, def, sample ?? SampleRecord(def));
        }

        /// <summary>داده نمونه برای طراحی و پیش‌نمایش چاپ — مقدار نمونه برای هر نوع فیلد، همراه ردیف‌های نمونه جدول‌ها</summary>
        public static CustomRecord SampleRecord(CustomFormDef def)
        {
            // The sample record is number 1, dated today, with a link title only when the form has
            // links, and is owned by the current user.
            var rec = new CustomRecord { FormId = def.Id, Number = 1, Date = clsDateInput.ToText(clsDateInput.Today),
                LinkTitle = def.Links.Count > 0 ? "فاکتور فروش شماره ۱۲۳" : "", UserId = clsPublic.shortUserID };
            string today = clsDateInput.ToText(clsDateInput.Today);
            foreach (var f in def.ValueFields)
            {
                CustomValue v;
                switch (f.Kind)
                {
                    case FieldType.Number: v = new CustomValue("12", 12); break;
                    case FieldType.Money: v = new CustomValue("1250000", 1250000); break;
                    case FieldType.AutoNumber: v = new CustomValue("1", 1); break;
                    case FieldType.DocNumber: v = new CustomValue("1001", 1001); break;
                    case FieldType.Date: v = new CustomValue(today, CustomValue.DateNumber(today)); break;
                    // Time samples store the number 1030 for "10:30".
                    case FieldType.Time: v = new CustomValue("10:30", 1030); break;
                    case FieldType.Check: v = new CustomValue("بله", 1); break;
                    case FieldType.Choice: case FieldType.Radio: v = new CustomValue(f.Options.FirstOrDefault() ?? "گزینه", null); break;
                    // A multi-choice sample takes the first two options joined by line breaks. Its
                    // number is the count of options taken, at most 2.
                    case FieldType.MultiChoice: v = new CustomValue(string.Join("\n", f.Options.Take(2)), Math.Min(2, f.Options.Count)); break;
                    case FieldType.Person: v = new CustomValue("نام شخص", 1); break;
                    case FieldType.Product: v = new CustomValue("نام کالا", 1); break;
                    case FieldType.Attachment: v = new CustomValue("تصویر.jpg", 1); break;
                    case FieldType.Memo: v = new CustomValue("متن نمونه برای " + f.Label + "؛ متن چندخطی در چاپ به اندازه خودش بلند می‌شود.", null); break;
                    // Grid samples come from SampleRows. The record is passed along so formulas
                    // can read its values.
                    case FieldType.Grid: v = CustomValue.FromRows(SampleRows(def, f, rec)); break;
                    default: v = new CustomValue("نمونه " + f.Label, null); break;
                }
                // Values are stored by field key, which is how RecordTable and GridTable read them
                // back.
                rec.Values[f.Key] = v;
            }
            return rec;
        }

        static List<Dictionary<string, CustomValue>> SampleRows(CustomFormDef def, CustomField grid, CustomRecord rec)
        {
            var rows = new List<Dictionary<string, CustomValue>>();
            string today = clsDateInput.ToText(clsDateInput.Today);
            // Two sample rows are built, so number columns hold 2 and 4 and money columns 150000
            // and 300000.
            for (int i = 1; i <= 2; i++)
            {
                var r = new Dictionary<string, CustomValue>();
                foreach (var c in grid.Columns)
                {
                    switch (c.Type)
                    {
                        case FieldType.Number: r[c.Key] = new CustomValue((i * 2).ToString(CultureInfo.InvariantCulture), i * 2); break;
                        case FieldType.Money: r[c.Key] = new CustomValue((i * 150000).ToString(CultureInfo.InvariantCulture), i * 150000); break;
                        case FieldType.Date: r[c.Key] = new CustomValue(today, CustomValue.DateNumber(today)); break;
                        case FieldType.Check: r[c.Key] = new CustomValue("بله", 1); break;
                        case FieldType.Choice: r[c.Key] = new CustomValue(c.Options.FirstOrDefault() ?? "گزینه", null); break;
                        case FieldType.Product: r[c.Key] = new CustomValue("کالای نمونه " + i, i); break;
                        case FieldType.Person: r[c.Key] = new CustomValue("شخص نمونه " + i, i); break;
                        // Formula columns are left unset here, to be filled in by ComputeRow.
                        case FieldType.Formula: break;           // با محاسبه موتور
                        default: r[c.Key] = new CustomValue("نمونه " + c.Label, null); break;
                    }
                }
                // ComputeRow runs after every input cell in the row is set, so formulas see this
                // row's sample values along with the record's values.
                CustomFormEval.ComputeRow(def, grid, r, rec.Values);
                rows.Add(r);
            }
            return rows;
        }

        #endregion
    }
}
