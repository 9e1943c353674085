#region

using System;
using System.Collections.Generic;
using BellaVan.Letters;

#endregion

namespace BellaVan.Training;

/// <summary>
///     داده چاپ ماژول آموزش: فهرست شرکت\u200Cکنندگان، حضور و غیاب (خالی/پر) و فهرست دوره\u200Cها.
/// </summary>
internal sealed class TrainingPrintData
{
    public string Title = "", Filter = "";
    public DateTime? From, To;
    /// <summary>
    /// Print copies, defaulting to one.
    /// </summary>
    public int Copies = 1;
    public TrainingCourse Course;
    public List<TrainingMember> Members;
    public TrainingSession Session;
    /// <summary>
    /// Selects the empty attendance sheet instead of a filled one.
    /// </summary>
    public bool Blank;
    /// <summary>
    /// Initialised empty, so never null. Members and PersonKeys stay null until assigned.
    /// </summary>
    public List<TrainingCourse> Courses = new List<TrainingCourse>();

    /// <summary>
    ///     کلیدهای ستون\u200Cهای شخص برای چاپ.
    /// </summary>
    public HashSet<string> PersonKeys;
}
