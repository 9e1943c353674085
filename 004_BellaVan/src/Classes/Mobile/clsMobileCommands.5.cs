/*
 * Handles the mobile app's calendar-note commands. Note validates the JSON payload, then inside
 * one SQL transaction inserts, partially updates, marks done, or archives and deletes a
 * TblCalendarNote row owned by the calling user. After the write it reads the note's latest change
 * id as a version, builds the reply, and stores that reply in TblMobileCommand under the command
 * id before committing, so the note change and its command record commit or roll back together.
 * OwnNote supplies the ownership check and row lock for every non-create command. The other
 * helpers classify command kinds, build schema replies for phones holding stale form or
 * invoice-field definitions, and turn JSON tokens into trimmed strings.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes.Mobile
{
    /// <summary>
    /// فرمان‌های «یادداشت تقویم» اپ موبایل (note.create / note.update / note.done / note.delete). شکل داده‌ها:
    ///   ثبت جدید:  {"text":"...","date":"2026-05-09","remindAt":"2026-05-09T10:00","alsoDesktop":true}
    ///   ویرایش/حذف/انجام: {"entityId":530,"text":...,"date":...,"done":true}
    /// reject اگر: متن خالی، تاریخ نامعتبر، یا یادداشت متعلق به کاربر دیگر باشد.
    /// </summary>
    internal static partial class clsMobileCommands
    {
        /// <summary>
        /// Validation runs before any connection is opened, so a rejected payload never touches the
        /// database. For any kind other than note.create, the note is located only by entityId
        /// together with userId.
        /// </summary>
        private static JObject Note(Guid id, string kind, string device, short userId, JObject data)
        {
            if (data == null) return Reject(id, kind, device, userId, "داده فرمان خالی است.");

            long entityId = Long(data["entityId"]);
            string text   = null;
            DateTime date = DateTime.MinValue;
            DateTime? remindAt = null;
            bool hasText     = data["text"] != null;
            bool hasDate     = data["date"] != null;
            bool hasRemindAt = data["remindAt"] != null;
            bool hasAlsoDesktop = data["alsoDesktop"] != null;
            // A present but non-boolean alsoDesktop still counts as sent (hasAlsoDesktop) and
            // reads as false, so an update writes the value 4 for it.
            bool alsoDesktop = hasAlsoDesktop && data["alsoDesktop"].Type == JTokenType.Boolean && (bool)data["alsoDesktop"];
            // isDone is used only when creating. note.done re-reads the token itself, because it
            // must reject a missing or non-boolean value rather than treat it as false.
            bool isDone      = data["done"] != null && data["done"].Type == JTokenType.Boolean && (bool)data["done"];

            // On update, text is read and checked only when the key is present. For done and
            // delete it stays null, and the 1000 limit matches the NVarChar(1000) parameter.
            if (kind == "note.create" || (kind == "note.update" && hasText))
            {
                text = StringOf(data["text"]);
                if (text.Length == 0) return Reject(id, kind, device, userId, "متن یادداشت خالی است.");
                if (text.Length > 1000) return Reject(id, kind, device, userId, "متن یادداشت از 1000 نویسه بلندتر است.");
            }
            // An absent date is not an error here. Only create requires a day, further down.
            if (hasDate && !TryDate(data["date"], out date))
                return Reject(id, kind, device, userId, "تاریخ یادداشت نادرست است (قالب درست: 2026-11-08).");
            //  remindAt «دقیق تا دقیقه»
            if (hasRemindAt && StringOf(data["remindAt"]).Length > 0)
            {
                DateTime rAt;
                if (!TryDate(data["remindAt"], out rAt))
                    return Reject(id, kind, device, userId, "زمان یادآوری نادرست است (قالب درست: 2026-11-08T09:30).");
                // Seconds and fractions are dropped, so a parsed 09:30:45 is stored as 09:30:00.
                remindAt = new DateTime(rAt.Year, rAt.Month, rAt.Day, rAt.Hour, rAt.Minute, 0);
            }
            if (kind == "note.create")
            {
                // A reminder time alone is enough for a new note. When both are sent, the
                // reminder's day replaces the date field.
                if (!hasDate && remindAt == null) return Reject(id, kind, device, userId, "روز یادداشت مشخص نیست.");
                //  روز یادداشت = تاریخِ همین زمانِ یادآوری
                if (remindAt != null) date = remindAt.Value.Date;
            }
            else if (entityId <= 0) return Reject(id, kind, device, userId, "شناسه یادداشت (entityId) مشخص نیست.");

            JObject reply = Reply(id, "done");
            string summary = null;
            try
            {
                // The same connection and transaction carry the note write, the version read and
                // the command record, so an exception before Commit leaves none of them saved.
                using (SqlConnection con = clsCalendarNote.Open())
                using (SqlTransaction tx = con.BeginTransaction())
                {
                    if (kind == "note.create")
                    {
                        using (SqlCommand cmd = new SqlCommand(
                            "INSERT INTO [dbo].[TblCalendarNote] " +
                            "([UserID], [NoteDate], [NoteText], [IsDone], [RemindAt], [RemindState], [RemindVia]) " +
                            "VALUES (@user, @date, @text, @isdone, @at, @state, @via); SELECT CAST(SCOPE_IDENTITY() AS INT)", con, tx))
                        {
                            cmd.Parameters.Add("@user",   SqlDbType.SmallInt).Value = userId;
                            cmd.Parameters.Add("@date",   SqlDbType.Date).Value = date.Date;
                            cmd.Parameters.Add("@text",   SqlDbType.NVarChar, 1000).Value = text;
                            cmd.Parameters.Add("@isdone", SqlDbType.Bit).Value = isDone;
                            cmd.Parameters.Add("@at",     SqlDbType.DateTime).Value = remindAt == null ? (object)DBNull.Value : remindAt.Value;
                            // The initial reminder state is set only when a reminder exists: 5 for
                            // a note created already done, 1 otherwise.
                            cmd.Parameters.Add("@state",  SqlDbType.TinyInt).Value = remindAt == null ? (object)DBNull.Value : (object)(isDone ? (byte)5 : (byte)1);
                            cmd.Parameters.Add("@via",    SqlDbType.TinyInt).Value = remindAt == null ? (object)DBNull.Value : (object)(alsoDesktop ? (byte)0 : (byte)4);
                            // SCOPE_IDENTITY is cast to INT in the SQL, which is why the scalar is
                            // unboxed as int. The new id then serves as entityId for the version
                            // lookup and reply.
                            entityId = (int)cmd.ExecuteScalar();
                        }
                        summary = (remindAt == null ? "یادداشت تقویم: " : "یادآوری تقویم: ") + text;
                    }
                    else
                    {
                        // Reads the stored text under an update lock before any change, so the
                        // summary can show the old text and a missing or foreign note is rejected.
                        string oldText = OwnNote(con, tx, entityId, userId);
                        // The explicit rollback releases the lock taken by OwnNote before the
                        // rejection is returned.
                        if (oldText == null) { tx.Rollback(); return Reject(id, kind, device, userId, "یادداشت پیدا نشد (در دسکتاپ حذف شده یا مال کاربر دیگری است)."); }
                        summary = "یادداشت تقویم: " + oldText;
                        if (kind == "note.delete")
                        {
                            //  پیش از حذف، نسخه‌ای در سطل بازیافت نگه داشته می‌شود
                            clsRecycleBin.ArchiveForDelete(con, tx, "dbo.TblCalendarNote", "یادداشت تقویم", "[NoteID] = @id AND [UserID] = @user",
                                new[]
                                {
                                    new SqlParameter("@id", SqlDbType.Int) { Value = (int)entityId },
                                    new SqlParameter("@user", SqlDbType.SmallInt) { Value = userId }
                                }, true);
                            using (SqlCommand cmd = new SqlCommand(
                                "DELETE FROM [dbo].[TblCalendarNote] WHERE [NoteID] = @id AND [UserID] = @user", con, tx))
                            {
                                cmd.Parameters.Add("@id", SqlDbType.Int).Value = (int)entityId;
                                cmd.Parameters.Add("@user", SqlDbType.SmallInt).Value = userId;
                                cmd.ExecuteNonQuery();
                            }
                        }
                        else if (kind == "note.done")
                        {
                            JToken done = data["done"];
                            // The effective SQL is: done=1 with state 1 becomes 5, and done=0 with
                            // state 5 becomes 1 only when RemindAt is still later than GETDATE().
                            // Every other state is left as it was.
                            if (done == null || done.Type != JTokenType.Boolean) { tx.Rollback(); return Reject(id, kind, device, userId, "وضعیت انجام (done) مشخص نیست."); }
                            using (SqlCommand cmd = new SqlCommand(
                                "UPDATE [dbo].[TblCalendarNote] SET [IsDone] = @done, " +
                                "[RemindState] = CASE " +
                                //  انجام‌شده: یادآوریِ در انتظار کنار می‌رود (5)؛ برگشت از انجام، اگر زمانش نگذشته، دوباره در انتظار (1)
                                " WHEN @done = 1 AND [RemindState] = 1 THEN 5 " +
                                " WHEN @done = 0 AND [RemindState] = 5 AND [RemindAt] > GETDATE() THEN 1 ELSE [RemindState] END " +
                                "WHERE [NoteID] = @id AND [UserID] = @user", con, tx))
                            {
                                cmd.Parameters.Add("@done", SqlDbType.Bit).Value = (bool)done;
                                cmd.Parameters.Add("@id", SqlDbType.Int).Value = (int)entityId;
                                cmd.Parameters.Add("@user", SqlDbType.SmallInt).Value = userId;
                                cmd.ExecuteNonQuery();
                            }
                        }
                        else
                        {
                            //  ویرایشِ «بخشی»: فقط متن/تاریخ/یادآوری که فرستاده شده‌اند نوشته می‌شوند
                            string set = ""; using (SqlCommand cmd = new SqlCommand("", con, tx))
                            {
                                // The command is built up piece by piece. Every fragment starts
                                // with ", ", and the whole SET list is assembled only after all
                                // optional fields have been seen.
                                cmd.Parameters.Add("@id", SqlDbType.Int).Value = (int)entityId;
                                cmd.Parameters.Add("@user", SqlDbType.SmallInt).Value = userId;
                                if (hasText)
                                {
                                    set += ", [NoteText] = @text"; cmd.Parameters.Add("@text", SqlDbType.NVarChar, 1000).Value = text;
                                }
                                if (hasRemindAt)
                                {
                                    // Sending a new reminder time also reopens the note and clears
                                    // every earlier delivery field. Its day becomes NoteDate,
                                    // which is why a date field sent with it is ignored below.
                                    if (remindAt != null)
                                    {
                                        //  یادآوری تازه: وضعیت ارسال از نو و یادداشت انجام‌نشده؛ روز یادداشت = تاریخ همین زمان
                                        set += ", [NoteDate] = @at_date, [RemindAt] = @at, [RemindState] = 1, [RemindTryAt] = NULL, [RemindTries] = NULL, [RemindSentAt] = NULL, [RemindError] = NULL, [IsDone] = 0";
                                        cmd.Parameters.Add("@at", SqlDbType.DateTime).Value = remindAt.Value;
                                        cmd.Parameters.Add("@at_date", SqlDbType.Date).Value = remindAt.Value.Date;
                                        //  مسیر فرستاده نشده: مقدار پیشین می‌ماند، وگرنه «فقط موبایل»
                                        if (hasAlsoDesktop) { set += ", [RemindVia] = @via"; cmd.Parameters.Add("@via", SqlDbType.TinyInt).Value = alsoDesktop ? (byte)0 : (byte)4; }
                                        else set += ", [RemindVia] = ISNULL([RemindVia], " + (byte)4 + ")";
                                    }
                                    else
                                        //  حذف یادآوری
                                        set += ", [RemindAt] = NULL, [RemindState] = NULL, [RemindVia] = NULL, [RemindChannel] = NULL, [RemindChat] = NULL, [RemindTryAt] = NULL, [RemindTries] = NULL, [RemindSentAt] = NULL, [RemindError] = NULL";
                                }
                                else if (hasAlsoDesktop)
                                {
                                    //  جابه‌جایی مسیر تنها: فقط روی یادآوریِ تنظیم‌شده
                                    set += ", [RemindVia] = CASE WHEN [RemindAt] IS NULL THEN [RemindVia] ELSE @via END";
                                    cmd.Parameters.Add("@via", SqlDbType.TinyInt).Value = alsoDesktop ? (byte)0 : (byte)4;
                                }
                                if (hasDate)
                                {
                                    //  هنگامی که یادآوری تازه فرستاده شده، روز یادداشت را خودِ یادآوری می‌برد (بالا)
                                    if (!hasRemindAt || remindAt == null)
                                    {
                                        set += ", [NoteDate] = @date";
                                        cmd.Parameters.Add("@date", SqlDbType.Date).Value = date.Date;
                                    }
                                }
                                // When no field was sent, nothing would follow SET, so the command
                                // is rejected instead.
                                if (set.Length == 0) { tx.Rollback(); return Reject(id, kind, device, userId, "چیزی برای تغییر فرستاده نشده است."); }
                                // Substring(2) strips the leading ", ". For example, text plus
                                // date gives ", [NoteText] = @text, [NoteDate] = @date", which
                                // becomes "[NoteText] = @text, [NoteDate] = @date".
                                cmd.CommandText = "UPDATE [dbo].[TblCalendarNote] SET " + set.Substring(2) + " WHERE [NoteID] = @id AND [UserID] = @user";
                                cmd.ExecuteNonQuery();
                            }
                            // The summary shows the new text when it was sent, otherwise the text
                            // read by OwnNote.
                            summary = "یادداشت تقویم: " + (text ?? oldText);
                        }
                    }
                    long version;
                    // The version is the highest ChangeID recorded for this note, or 0 when there
                    // is none. It is read inside the transaction, after the note write.
                    using (SqlCommand cmd = new SqlCommand("SELECT ISNULL(MAX(ChangeID), 0) FROM dbo.TblMobileChange WHERE EntityType = @t AND EntityID = @e", con, tx))
                    {
                        cmd.Parameters.Add("@t", SqlDbType.VarChar, 30).Value = "Note";
                        cmd.Parameters.Add("@e", SqlDbType.BigInt).Value = entityId;
                        version = Convert.ToInt64(cmd.ExecuteScalar(), CultureInfo.InvariantCulture);
                    }
                    reply["text"] = summary;
                    reply["entity"] = new JObject { { "type", "Note" }, { "id", entityId }, { "version", version } };
                    using (SqlCommand cmd = new SqlCommand(
                        "INSERT dbo.TblMobileCommand (CommandID, DeviceID, Kind, UserID, State, ResultJson, CreatedAt) " +
                        "VALUES (@id, @d, @k, @u, @s, @j, GETDATE())", con, tx))
                    {
                        cmd.Parameters.Add("@id", SqlDbType.UniqueIdentifier).Value = id;
                        // The device id is cut to 60 characters to fit the NVarChar(60) column.
                        cmd.Parameters.Add("@d",  SqlDbType.NVarChar, 60).Value = device.Length > 60 ? device.Substring(0, 60) : device;
                        cmd.Parameters.Add("@k",  SqlDbType.VarChar, 30).Value = kind;
                        cmd.Parameters.Add("@u",  SqlDbType.SmallInt).Value = userId;
                        cmd.Parameters.Add("@s",  SqlDbType.TinyInt).Value = (byte)1;
                        // The reply is serialized only after text and entity are filled in, so the
                        // stored JSON matches what is returned.
                        cmd.Parameters.Add("@j",  SqlDbType.NVarChar, -1).Value = reply.ToString(Formatting.None);
                        cmd.ExecuteNonQuery();
                    }
                    tx.Commit();
                }
            }
            catch (Exception ex)
            {
                // If Stored yields an object for this command id and its state is not "review",
                // that object is returned with duplicate set, instead of an error. Otherwise the
                // exception is logged and an error reply is returned.
                JObject stored = Stored(id);
                if (stored != null && (string)stored["state"] != "review") { stored["duplicate"] = true; return stored; }
                clsErrorLog.Write(ex, "یادداشت تقویم از اپ موبایل");
                return Reply(id, "error", "یادداشت ذخیره نشد؛ چیزی ثبت نشد (" + ex.Message + ").");
            }
            return reply;
        }

        /// <summary>
        /// Returns the note's text only when the row exists and belongs to userId, and null
        /// otherwise, including when NoteText is NULL. UPDLOCK holds the row until the caller's
        /// transaction ends, so a concurrent command on the same note waits.
        /// </summary>
        private static string OwnNote(SqlConnection con, SqlTransaction tx, long noteId, short userId)
        {
            using (SqlCommand cmd = new SqlCommand(
                "SELECT [NoteText] FROM [dbo].[TblCalendarNote] WITH (UPDLOCK) WHERE [NoteID] = @id AND [UserID] = @user", con, tx))
            {
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = (int)noteId;
                cmd.Parameters.Add("@user", SqlDbType.SmallInt).Value = userId;
                object v = cmd.ExecuteScalar();
                return v == null || v == DBNull.Value ? null : (string)v;
            }
        }

        /// <summary>فرمان‌های تعریف مشتری و کالا (ایجاد/ویرایش).</summary>
        public static bool IsDefinition(string kind)
        {
            // True for exactly four kinds: customer.create, customer.update, product.create and
            // product.update.
            return kind == "customer.create" || kind == "customer.update" || kind == "product.create" || kind == "product.update";
        }

        /// <summary>گوشی با تعریفِ کهنهٔ فرم فرمان داده است: پاسخ «schema» همراه تعریف تازه برمی‌گردد.</summary>
        private static JObject SchemaChanged(Guid id, int form, long current)
        {
            // The reply carries the current schema version, the current invoice-field version and
            // the form's schema, so the phone can rebuild the form from this one response.
            JObject r = Reply(id, "schema", "تعریف فرم در دسکتاپ تغییر کرده است؛ فرم را با تعریف تازه بسازید و دوباره بفرستید (چیزی ثبت نشد).");
            r["schemaVersion"] = current;
            r["invoiceFieldsVersion"] = clsMobileInvoiceFields.Version(); //  تعریفِ تازه = فیلدهای تازهٔ فاکتور هم
            r["schema"] = clsMobileDefinitions.Schema(form);
            return r;
        }

        /// <summary>فیلدهای سفارشی فاکتور در دسکتاپ تغییر کرده‌اند: فرم را با تعریفِ تازه
        /// بسازید و دوباره بفرستید؛ چیزی ثبت نمی‌شود (همان هدایتِ فرمِ کهنه).</summary>
        private static JObject InvoiceFieldsStale(Guid id, string kind, JObject data)
        {
            // Applies only to invoice.create and invoice.edit with a payload. For anything else,
            // null means the caller continues normally.
            if ((kind != "invoice.create" && kind != "invoice.edit") || data == null) return null;
            string version = clsMobileInvoiceFields.Version();
            // The phone's invoiceFieldsVersion is compared as a trimmed string, and a missing key
            // compares as an empty string.
            if (StringOf(data["invoiceFieldsVersion"]) == version) return null;
            // Form 2 is used with its current Schema version. The message is then replaced so the
            // phone sees the invoice-field reason rather than the general form one.
            JObject r = SchemaChanged(id, 2, clsMobileStore.EntityVersion("Schema", 2L));
            r["message"] = "فیلدهای سفارشی فاکتور در دسکتاپ تغییر کرده است؛ فرم فاکتور را با تعریف تازه بسازید و دوباره بفرستید (چیزی ثبت نشد).";
            return r;
        }
        private static string StringOf(JToken token)
        {
            // JSON null and a missing token both become an empty string, and booleans become "1"
            // or "0". Any other token goes through Text and is trimmed, so whitespace-only text
            // has length 0.
            if (token == null || token.Type == JTokenType.Null) return "";
            if (token.Type == JTokenType.Boolean) return (bool)token ? "1" : "0";
            return Text(token).Trim();
        }
    }
}
