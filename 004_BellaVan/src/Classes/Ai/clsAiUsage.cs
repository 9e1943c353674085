using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;

namespace BellaVan.Classes.Ai
{
    /// <summary>One task and model's usage summed over a period.</summary>
    internal sealed class AiUsageRow
    {
        public AiTask Task;
        public string Model = "";
        public int Requests;
        /// <summary>For speech this is the number of characters sent, not tokens.</summary>
        public long PromptTokens;
        public long CachedTokens;
        public long CompletionTokens;
        public long DurationMs;
        /// <summary>Tokens per second as the service measured it (only a local Ollama reports it); 0 when unknown.</summary>
        public double Speed;
        public long TotalTokens { get { return PromptTokens + CompletionTokens; } }

        /// <summary>Prices are per million tokens (characters for speech).</summary>
        public decimal Cost(AiPrice price)
        {
            if (price == null) return 0M;
            return (PromptTokens * price.Input + CompletionTokens * price.Output) / 1000000M;
        }
    }

    /// <summary>
    /// The token usage of the assistant, kept per financial book in TblAiUsage (bot messages too),
    /// and its sums for the settings page.
    /// </summary>
    internal static class clsAiUsage
    {
        const string Schema = "IF OBJECT_ID(N'dbo.TblAiUsage', N'U') IS NULL CREATE TABLE dbo.TblAiUsage (" +
            "UsageID BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblAiUsage PRIMARY KEY," +
            " UsageTime DATETIME NOT NULL CONSTRAINT DF_TblAiUsage_UsageTime DEFAULT GETDATE()," +
            " Task TINYINT NOT NULL, Model NVARCHAR(200) NOT NULL," +
            " PromptTokens INT NOT NULL, CachedTokens INT NOT NULL, CompletionTokens INT NOT NULL," +
            " DurationMs INT NOT NULL, Speed FLOAT NOT NULL)";

        public static string TaskTitle(AiTask task)
        {
            switch (task)
            {
                case AiTask.Transcribe: return "گفتار به متن";
                case AiTask.Speech: return "متن به گفتار";
                default: return "فهمیدن دستور";
            }
        }

        /// <summary>0 today, 1 this (Persian) month, 2 this (Persian) year, anything else all time.</summary>
        public static DateTime PeriodStart(int period)
        {
            var pc = new PersianCalendar();
            DateTime today = DateTime.Today;
            switch (period)
            {
                case 0: return today;
                case 1: return today.AddDays(1 - pc.GetDayOfMonth(today));
                case 2: return today.AddDays(1 - pc.GetDayOfYear(today));
                default: return new DateTime(1900, 1, 1);
            }
        }

        /// <summary>Writes one request's usage; a failure to write never stops the assistant.</summary>
        public static void Record(string cs, AiTask task, string model, AiUsage usage, long durationMs, double speed = 0)
        {
            try
            {
                using (var connection = new SqlConnection(cs))
                {
                    connection.Open();
                    using (var command = new SqlCommand(Schema, connection)) command.ExecuteNonQuery();
                    using (var command = new SqlCommand("INSERT INTO dbo.TblAiUsage (Task, Model, PromptTokens, CachedTokens, CompletionTokens, DurationMs, Speed) VALUES (@t, @m, @p, @c, @o, @d, @s)", connection))
                    {
                        command.Parameters.AddWithValue("@t", (byte)task);
                        command.Parameters.AddWithValue("@m", (model ?? "").Trim());
                        command.Parameters.AddWithValue("@p", usage == null ? 0 : usage.PromptTokens);
                        command.Parameters.AddWithValue("@c", usage == null ? 0 : usage.CachedTokens);
                        command.Parameters.AddWithValue("@o", usage == null ? 0 : usage.CompletionTokens);
                        command.Parameters.AddWithValue("@d", (int)Math.Min(int.MaxValue, Math.Max(0, durationMs)));
                        command.Parameters.AddWithValue("@s", speed);
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "ثبت مصرف توکن دستیار هوشمند"); }
        }

        /// <summary>The usage since from, one row per task and model.</summary>
        public static List<AiUsageRow> Summary(string cs, DateTime from)
        {
            var rows = new List<AiUsageRow>();
            using (var connection = new SqlConnection(cs))
            {
                connection.Open();
                using (var command = new SqlCommand(Schema, connection)) command.ExecuteNonQuery();
                using (var command = new SqlCommand("SELECT Task, Model, COUNT(*), SUM(CAST(PromptTokens AS BIGINT)), SUM(CAST(CachedTokens AS BIGINT)), SUM(CAST(CompletionTokens AS BIGINT)), SUM(CAST(DurationMs AS BIGINT)), ISNULL(AVG(CASE WHEN Speed > 0 THEN Speed END), 0) FROM dbo.TblAiUsage WHERE UsageTime >= @from GROUP BY Task, Model ORDER BY Task, Model", connection))
                {
                    command.Parameters.AddWithValue("@from", from);
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                            rows.Add(new AiUsageRow
                            {
                                Task = (AiTask)Convert.ToInt32(reader[0]), Model = Convert.ToString(reader[1]),
                                Requests = Convert.ToInt32(reader[2]), PromptTokens = Convert.ToInt64(reader[3]),
                                CachedTokens = Convert.ToInt64(reader[4]), CompletionTokens = Convert.ToInt64(reader[5]),
                                DurationMs = Convert.ToInt64(reader[6]), Speed = Convert.ToDouble(reader[7])
                            });
                }
            }
            return rows;
        }
    }
}
