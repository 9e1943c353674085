using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaVan.Training
{
    /// <summary>
    /// The in-memory picture of one training course, edited as a whole in the editor.
    /// </summary>
    public sealed class TrainingCourse
    {
        public long Id;
        public long Number;
        public string Title = "";
        public string Category = "";
        public long TeacherId;
        public string TeacherName = "";
        // Every teacher assigned to the course; ApplyTeachers derives TeacherId, TeacherName and Teacher from it.
        public List<TrainingTeacher> Teachers = new List<TrainingTeacher>();
        public bool ShowAllTeachers = true;
        /// <summary>
        /// This must be called after Teachers changes, or the derived fields go stale. Entries with
        /// Id 0 are dropped, and a repeated Id keeps its first entry in order. Example: [5 A, 0 B,
        /// 5 C, 7 D] becomes [5 A, 7 D], TeacherId 5, and TeacherName "A، D" ("A" alone when
        /// ShowAllTeachers is false).
        /// </summary>
        public void ApplyTeachers()
        {
            Teachers = Teachers
                .Where(t => t.Id != 0L)
                .GroupBy(t => t.Id)
                .Select(g => g.First())
                .ToList();

            TeacherId = Teachers.Count > 0 ? Teachers[0].Id : 0L;
            TeacherName = Teachers.Count == 0
                ? ""
                : string.Join("، ", (ShowAllTeachers ? Teachers : Teachers.Take(1)).Select(t => t.Name));
            Teacher = Teachers.Count > 0 ? Teachers[0].Person : null;
        }

        public List<string> TeacherNames
        {
            get
            {
                return LocationPicker.Split(TeacherName);
            }
        }
        public string ExecutorRank = "";
        public string ApproverRank = "";
        public string Location = "";
        public DateTime Start = DateTime.Today;
        public DateTime? End;
        public CourseStatus Status = CourseStatus.Planned;
        public decimal Hours;
        public int Capacity;
        public decimal? PassScore;
        /// <summary>The first teacher's person record.</summary>
        public TrainingPerson Teacher;
        public string Description = "";
        public short UserId;
        public DateTime CreatedAt;
        public int CountOfChange;
        public List<TrainingSession> Sessions = new List<TrainingSession>();
        public List<TrainingMember> Members = new List<TrainingMember>();
        public List<TrainingStage> Stages = new List<TrainingStage>();
        /// <summary>Custom properties by property key.</summary>
        public Dictionary<int, string> Custom = new Dictionary<int, string>();
        /// <summary>
        /// These stored totals are used by TotalHours and Progress only when Sessions or Stages are
        /// empty.
        /// </summary>
        public int MemberCount;
        public int SessionCount;
        public int StageCount;
        public int StagesDone;
        public int PassedCount;
        public decimal SessionHours;

        /// <summary>The sessions that count as held: those for which at least one trainee has an
        /// attendance entry. Recomputed rather than stored.</summary>
        public HashSet<Guid> HeldSessions()
        {
            // Keys of sessions no longer in Sessions may appear here. Sum ignores them because it
            // walks Sessions.
            return new HashSet<Guid>(Members.SelectMany(m => m.Attendance
                .Where(a => a.Value != Presence.None)
                .Select(a => a.Key)));
        }

        /// <summary>Attendance tally of one trainee over the course's held sessions.</summary>
        public AttendanceSum Sum(TrainingMember m)
        {
            return Sum(m, HeldSessions());
        }

        /// <summary>
        /// The second overload takes a precomputed held set, so a tally over many trainees builds
        /// it once. A held session with no entry for this trainee counts in Held and HeldHours
        /// only. So Held can exceed Present + Late + Absent + Excused.
        /// </summary>
        public AttendanceSum Sum(TrainingMember m, HashSet<Guid> held)
        {
            AttendanceSum a = default(AttendanceSum);
            foreach (TrainingSession item in Sessions)
            {
                if (!held.Contains(item.Key))
                {
                    continue;
                }
                a.Held++;
                a.HeldHours += item.Hours;
                switch (m.At(item.Key))
                {
                    // Late counts as attended and earns the session's hours. Absent and Excused
                    // earn none.
                    case Presence.Present:
                        a.Present++;
                        a.Hours += item.Hours;
                        break;
                    case Presence.Late:
                        a.Late++;
                        a.Hours += item.Hours;
                        break;
                    case Presence.Absent:
                        a.Absent++;
                        break;
                    case Presence.Excused:
                        a.Excused++;
                        break;
                }
            }

            return a;
        }
        /// <summary>The course's own hours, or else the sum of its session hours.</summary>
        public decimal TotalHours
        {
            get
            {
                // Hours of zero or less count as unset. With no sessions loaded, the stored
                // SessionHours is used.
                if (!(Hours > 0))
                {
                    if (Sessions.Count <= 0)
                    {
                        return SessionHours;
                    }
                    return Sessions.Sum(s => s.Hours);
                }
                return Hours;
            }
        }
        /// <summary>Completed stages out of all stages, or empty when there are none.</summary>
        public string Progress
        {
            get
            {
                // The loaded Stages take precedence, and the stored counts are used only when the
                // list is empty. Example: 2 done of 5 gives "2 از 5".
                int stageCount = Stages.Count > 0 ? Stages.Count : StageCount;
                int doneCount = Stages.Count > 0 ? Stages.Count(s => s.Done) : StagesDone;
                if (stageCount != 0)
                {
                    return doneCount.ToString() + " از " + stageCount.ToString();
                }
                return "";
            }
        }
    }

    public sealed class TrainingTeacher
    {
        public long Id;
        public string Name = "";
        public TrainingPerson Person;
    }

    public sealed class TrainingPerson
    {
        public BellaVan.Letters.LetterDb.PersonRow Row;
        public Dictionary<int, string> Custom = new Dictionary<int, string>();
        internal Dictionary<string, string> Display;
    }

    /// <summary>One trainee of a course with status, score, certificate and attendance.</summary>
    public sealed class TrainingMember
    {
        public int Row;
        public long CustomerId;
        public string Name = "";
        public string NationalCode = "";
        public MemberStatus Status = MemberStatus.Registered;
        public decimal? Score;
        public string Quality = "";
        public string CertificateNo = "";
        public DateTime? CertificateDate;
        public string Description = "";
        public Guid Key = Guid.NewGuid();
        /// <summary>Attendance by session key; a session missing here reads as <see cref="Presence.None"/>.</summary>
        public Dictionary<Guid, Presence> Attendance = new Dictionary<Guid, Presence>();
        public Presence At(Guid session)
        {
            if (!Attendance.TryGetValue(session, out var p))
            {
                return Presence.None;
            }
            return p;
        }
        public TrainingPerson Person;
    }
    /// <summary>One trainee's attendance over a course: sessions held, present, absent, late, excused, and hours attended.</summary>
    public struct AttendanceSum
    {
        public int Held;
        public int Present;
        public int Absent;
        public int Late;
        public int Excused;
        public decimal Hours;
        public decimal HeldHours;
        /// <summary>Present or late.</summary>
        public int Attended => Present + Late;
        /// <summary>Percentage of held sessions attended.</summary>
        public decimal Percent
        {
            get
            {
                if (Held != 0)
                {
                    // Decimal rounding sends halves to even. Example: 2 of 3 gives 67, and 1 of 8
                    // (12.5) gives 12. With nothing held the result is 0.
                    return Math.Round(100m * (decimal)Attended / (decimal)Held, 0);
                }
                return 0m;
            }
        }
    }
    /// <summary>One session of a course: date, time span, topic and hours.</summary>
    public sealed class TrainingSession
    {
        public Guid Key = Guid.NewGuid();
        public int Row;
        public DateTime Date;
        public string From = "";
        public string To = "";
        public string Topic = "";
        public string Description = "";
        public decimal Hours;
    }
    /// <summary>One stage of a course: title, times, dates, days, hours, teacher and location.</summary>
    public sealed class TrainingStage
    {
        public Guid Key = Guid.NewGuid();
        public int Row;
        public string Title = "";
        public string StartTime = "";
        public string EndTime = "";
        public DateTime? Planned;
        public DateTime? DoneDate;
        public DateTime? EndDate;
        public int? DaysManual;
        public bool Done;
        // Days and hours come from the stage's own dates and times unless entered by hand.
        public int? AutoDays
        {
            get
            {
                if (!DoneDate.HasValue)
                {
                    return null;
                }
                // The days are counted inclusively on dates, ignoring the time of day. Example:
                // the 1st to the 3rd gives 3. With no EndDate, or an end before the start, the
                // result is 1.
                DateTime endDate = (EndDate ?? DoneDate.Value).Date;
                DateTime doneDate = DoneDate.Value.Date;
                return Math.Max(1, (int)(endDate - doneDate).TotalDays + 1);
            }
        }
        public decimal? AutoHours
        {
            get
            {
                // With no dates, one day is assumed. Example: 2.5 hours a day over 3 days gives
                // 7.5. A non-positive daily span gives null.
                decimal perDay = TrainingKit.HoursBetween(StartTime, EndTime);
                if (!(perDay <= 0m))
                {
                    return perDay * (decimal)(AutoDays ?? 1);
                }
                return null;
            }
        }
        /// <summary>
        /// A value entered by hand wins, even zero, over the computed one. The same holds for
        /// Hours.
        /// </summary>
        public int? Days => DaysManual ?? AutoDays;
        public decimal? HoursManual;
        public decimal? Hours => HoursManual ?? AutoHours;
        public long TeacherId;
        public string TeacherName = "";
        public string Location = "";
        public string Description = "";
    }
}
