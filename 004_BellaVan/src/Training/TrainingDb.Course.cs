/*
 * Manages the custom fields of training courses: field definitions live in TblTrainingCourseField
 * and each course's values live in TblTrainingCourseValue. CourseFields reads the definitions once
 * per connection string under a lock and always hands out copies. Every method that writes
 * definitions calls ForgetCourseFields afterwards, so the next read reloads them. Values are
 * loaded into TrainingCourse.Custom by course id, and SaveCourseCustom writes them back inside a
 * course save that has already deleted the course's old value rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BellaVan.Core;

namespace BellaVan.Training
{
    /// <summary>فیلدهای دلخواهِ دوره آموزشی؛ جدول‌ها و سطرهای خاصِ خودِ افزونه.</summary>
    public static partial class TrainingDb
    {
        /// <summary>
        /// Cached field definitions built by CourseFields. Callers only ever receive copies, so
        /// this list is never handed out directly.
        /// </summary>
        static List<ProductCustomField> courseFieldCache;
        /// <summary>
        /// Connection string the cache was built for. When clsPublic.strConnectionString differs,
        /// the next CourseFields call reloads the cache.
        /// </summary>
        static string courseFieldCacheFor;
        /// <summary>
        /// Guards both cache fields. CourseFields and ForgetCourseFields both take this lock.
        /// </summary>
        static readonly object courseFieldLock = new object();

        /// <summary>جدول فیلدها: FieldID هویت SQL است و SortOrder ترتیب دلخواه را نگه می‌دارد.</summary>
        public class CourseFieldRow
        {
            public int FieldID { get; set; }
            public string Caption { get; set; }
            /// <summary>
            /// Raw byte from the table. CourseFields maps any byte not defined in ProductFieldType
            /// to Text.
            /// </summary>
            public byte FieldType { get; set; }
            public string ListItems { get; set; }
            public bool Required { get; set; }
            public bool IsActive { get; set; }
            public string DefaultValue { get; set; }
            public int SortOrder { get; set; }
        }

        /// <summary>مقدار یک فیلد دلخواه برای یک دوره.</summary>
        public class CourseValueRow
        {
            public long CourseID { get; set; }
            public int FieldID { get; set; }
            public string FieldValue { get; set; }
        }

        /// <summary>فیلدهای سفارشی دوره از جدول ویژهٔ آموزش؛ برای هر پایگاه یک بار خوانده و نگه داشته می‌شوند.</summary>
        internal static List<ProductCustomField> CourseFields()
        {
            lock (courseFieldLock)
            {
                // Reloads when the cache was cleared or was built for another database.
                if (courseFieldCache == null || courseFieldCacheFor != clsPublic.strConnectionString)
                {
                    // Ordering by SortOrder and then by FieldID makes fields with equal SortOrder
                    // keep insertion order. Null text columns become empty strings and the caption
                    // is trimmed. Every field is marked with TabKey "course" and no sections.
                    courseFieldCache = Read<CourseFieldRow>(
                            @"SELECT FieldID, Caption, FieldType, ListItems, Required, IsActive, DefaultValue, SortOrder
                              FROM dbo.TblTrainingCourseField
                              ORDER BY SortOrder, FieldID")
                        .Select(r => new ProductCustomField
                        {
                            FieldID = r.FieldID, Caption = (r.Caption ?? "").Trim(),
                            FieldType = Enum.IsDefined(typeof(ProductFieldType), r.FieldType) ? (ProductFieldType)r.FieldType : ProductFieldType.Text,
                            ListItems = r.ListItems ?? "", Required = r.Required, IsActive = r.IsActive,
                            DefaultValue = r.DefaultValue ?? "", SortOrder = r.SortOrder,
                            TabKey = "course", Sections = ProductFieldSections.None
                        }).ToList();
                    courseFieldCacheFor = clsPublic.strConnectionString;
                }
                // Returns a fresh copy of each field, so callers can edit captions or order
                // without changing the cached objects.
                return courseFieldCache.Select(Copy).ToList();
            }
        }

        /// <summary>
        /// Copies the properties one by one. Any property later added to ProductCustomField must be
        /// added here as well, or the copies will lose it.
        /// </summary>
        static ProductCustomField Copy(ProductCustomField f)
        {
            return new ProductCustomField
            {
                FieldID = f.FieldID, Caption = f.Caption, FieldType = f.FieldType, ListItems = f.ListItems,
                Required = f.Required, IsActive = f.IsActive, DefaultValue = f.DefaultValue,
                SortOrder = f.SortOrder, TabKey = f.TabKey, Sections = f.Sections
            };
        }

        /// <summary>فیلدهای فعال برای ستون‌های تنظیم و گزینش؛ کپی فهرست، پس ترتیب تنظیم به فهرست زنده زده نمی‌شود.</summary>
        internal static List<ProductCustomField> ActiveCourseFields()
        {
            // Any failure is logged, and an empty list is returned instead of the exception.
            try
            {
                // Keeps active fields whose caption is not blank and contains no brace. When
                // captions repeat, only the first field in sort order survives. For example, two
                // active fields both captioned "Grade" with SortOrder 2 and 5 leave only the one
                // at 2.
                return CourseFields()
                    .Where(f => f.IsActive && !string.IsNullOrWhiteSpace(f.Caption) && f.Caption.IndexOfAny(new[] { '{', '}' }) < 0)
                    .GroupBy(f => f.Caption.Trim())
                    .Select(g => g.First()).ToList();
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "فیلدهای دلخواه دوره آموزشی"); return new List<ProductCustomField>(); }
        }

        internal static void ForgetCourseFields()
        {
            // Clears only the list. The null check in CourseFields then forces a reload on the
            // next call.
            lock (courseFieldLock) courseFieldCache = null;
        }

        internal static int CourseFieldValueCount(int fieldId)
        {
            // Counts only non-empty stored values for the field. With no matching rows, COUNT
            // gives 0.
            return Read<int>(@"SELECT COUNT(*) FROM dbo.TblTrainingCourseValue WHERE FieldID = {0} AND FieldValue <> N''", fieldId).FirstOrDefault();
        }

        internal static void SaveCourseField(ProductCustomField f)
        {
            Ensure();
            // A FieldID of zero or less means the field has not been inserted yet.
            bool isNew = f.FieldID <= 0;
            bool ok = Db.Save(() =>
            {
                using (var db = Db.NewContext())
                {
                    if (isNew)
                    {
                        // The next position is the current maximum plus one, or 1 on an empty
                        // table. It is written back into f.SortOrder.
                        int order = Query<int>(db, "SELECT ISNULL(MAX(SortOrder), 0) + 1 FROM dbo.TblTrainingCourseField").First();
                        f.SortOrder = order;
                        // SCOPE_IDENTITY returns the identity of the row just inserted, and it
                        // becomes f.FieldID. Text is cut to the column sizes of 100, 1000 and 200.
                        f.FieldID = Query<int>(db,
                            @"INSERT INTO dbo.TblTrainingCourseField (Caption, FieldType, ListItems, Required, IsActive, DefaultValue, SortOrder)
                              VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6});
                              SELECT CAST(SCOPE_IDENTITY() AS int)", Cut(f.Caption, 100), (byte)f.FieldType,
                            Cut(f.ListItems ?? "", 1000), f.Required, f.IsActive, Cut(f.DefaultValue ?? "", 200), order).First();
                    }
                    else
                        Exec(db, @"UPDATE dbo.TblTrainingCourseField SET Caption = {0}, FieldType = {1}, ListItems = {2}, Required = {3}, IsActive = {4}, DefaultValue = {5}
                                   WHERE FieldID = {6}", Cut(f.Caption, 100), (byte)f.FieldType, Cut(f.ListItems ?? "", 1000),
                            f.Required, f.IsActive, Cut(f.DefaultValue ?? "", 200), f.FieldID);
                }
            });
            // The failure path throws before the cache is cleared and before the audit entry is
            // written.
            if (!ok) throw new InvalidOperationException("فیلد ذخیره نشد.");
            // Clearing the cache after the write makes the next CourseFields call see the new or
            // changed field.
            ForgetCourseFields();
            clsAuditLog.Write(isNew ? "ثبت" : "اصلاح", "فیلد دلخواه دوره آموزشی",
                f.FieldID.ToString(System.Globalization.CultureInfo.InvariantCulture), "فیلد «" + f.Caption + "» (" + ProductCustomField.TypeName(f.FieldType) + ")");
        }

        /// <summary>
        /// The ids arrive in display order, and position i gets SortOrder i+1. For example, [7, 3,
        /// 9] sets field 7 to 1, field 3 to 2 and field 9 to 3. Fields missing from the list keep
        /// their old order.
        /// </summary>
        internal static void SaveCourseFieldOrder(IList<int> ids)
        {
            Ensure();
            Db.Save(() =>
            {
                using (var db = Db.NewContext())
                    for (int i = 0; i < ids.Count; i++)
                        Exec(db, "UPDATE dbo.TblTrainingCourseField SET SortOrder = {0} WHERE FieldID = {1}", i + 1, ids[i]);
            });
            ForgetCourseFields();
        }

        /// <summary>حذف فیلد و مقدارهایش.</summary>
        internal static bool DeleteCourseField(ProductCustomField f)
        {
            Ensure();
            bool ok = Db.Save(() =>
            {
                using (var db = Db.NewContext())
                {
                    // Values are deleted before the field row, and both deletes run in the same
                    // Db.Save call.
                    Exec(db, "DELETE FROM dbo.TblTrainingCourseValue WHERE FieldID = {0}", f.FieldID);
                    Exec(db, "DELETE FROM dbo.TblTrainingCourseField WHERE FieldID = {0}", f.FieldID);
                }
            });
            // The cache is cleared whether or not the delete succeeded. The audit entry is written
            // only on success.
            ForgetCourseFields();
            if (ok) clsAuditLog.Write("حذف", "فیلد دلخواه دوره آموزشی", f.FieldID.ToString(System.Globalization.CultureInfo.InvariantCulture),
                "فیلد «" + f.Caption + "» با مقدارهایش حذف شد");
            return ok;
        }

        /// <summary>
        /// ids is the comma-joined numeric list built by IdList and placed directly inside the IN
        /// clause. Rows for courses missing from the dictionary are skipped.
        /// </summary>
        private static void LoadCourseCustom(Dictionary<long, TrainingCourse> courses, string ids)
        {
            foreach (var r in Read<CourseValueRow>("SELECT CourseID, FieldID, FieldValue FROM dbo.TblTrainingCourseValue WHERE CourseID IN (" + ids + ")"))
            {
                TrainingCourse c;
                // The table key (CourseID, FieldID) allows one row per field, and a null value is
                // stored in Custom as an empty string.
                if (courses.TryGetValue(r.CourseID, out c)) c.Custom[r.FieldID] = r.FieldValue ?? "";
            }
        }

        internal static void CourseCustomValues(IEnumerable<TrainingCourse> courses)
        {
            // Unsaved courses (Id of zero or less) are skipped. A repeated Id makes ToDictionary
            // throw.
            var all = courses.Where(c => c.Id > 0).ToList();
            for (int i = 0; i < all.Count; i += 300)
            {
                var chunk = all.Skip(i).Take(300).ToDictionary(c => c.Id);
                // Clearing first leaves a field empty when it has no stored row, instead of
                // keeping a stale value.
                foreach (var c in chunk.Values) c.Custom.Clear();
                LoadCourseCustom(chunk, IdList(chunk.Keys));
            }
        }

        /// <summary>
        /// Only values that are non-empty after trimming are written, trimmed and cut to 1000
        /// characters. The caller must already have removed the course's old value rows, because
        /// the table key rejects a second row for the same course and field.
        /// </summary>
        private static void SaveCourseCustom(BellaVanRepositorydbmlDataContext db, long courseId, TrainingCourse c)
        {
            InsertMany(db, "TblTrainingCourseValue", "CourseID, FieldID, FieldValue",
                c.Custom.Where(v => (v.Value ?? "").Trim().Length > 0)
                    .Select(v => new object[] { courseId, v.Key, Cut(v.Value.Trim(), 1000) }).ToList());
        }
    }
}
