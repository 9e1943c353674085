/*
 * Plain data holders for an installment schedule: InstallmentTerms carries the inputs, and
 * InstallmentSchedule returns the rows (ScheduleLine) with totals and an optional error. The
 * calculation itself is not here, so these types only fix the shape of the data passed in and out.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.Classes
{
    /// <summary>شرایط محاسبهٔ جدول اقساط.</summary>
    public sealed class InstallmentTerms
    {
        /// <summary>
        /// Defaults are 12 installments, an interval of 1 and WithRas, and Formula starts as an
        /// empty string rather than null.
        /// </summary>
        public int Count = 12;
        public decimal Principal;
        public decimal AnnualRate;
        public InstallmentMethod Method = InstallmentMethod.WithRas;
        public string Formula = "";

        public InstallmentFormulaTarget FormulaTarget;
        public InstallmentUnit Unit;
        public int Interval = 1;
        public DateTime BaseDate;
        public DateTime FirstDue;

        public decimal RoundTo;
        public bool RemainderOnFirst;
        public int Decimals;
    }

    /// <summary>سطر جدول.</summary>
    public sealed class ScheduleLine
    {
        public int No { get; set; }
        public DateTime Due { get; set; }
        public decimal Amount { get; set; }
        public decimal Principal { get; set; }
        public decimal Interest { get; set; }
        public decimal Balance { get; set; }
        public bool Edited { get; set; }
    }

    /// <summary>نتیجه.</summary>
    public sealed class InstallmentSchedule
    {
        public List<ScheduleLine> Lines = new List<ScheduleLine>();
        public decimal TotalInterest;
        public decimal Total;
        public decimal Typical;
        public double RasMonths;
        public double TermMonths;
        public double EffectiveAnnualRate;
        public string Error;

        /// <summary>
        /// Any non-null Error, even an empty string, makes Ok false.
        /// </summary>
        public bool Ok { get { return Error == null; } }
    }
}
