/*
 * Marker attribute for classes; derived classes inherit it.
 */
using System;

namespace BellaVan
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class MarkableReportAttribute : Attribute { }
}
