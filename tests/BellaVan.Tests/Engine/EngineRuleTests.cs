/*
 * Checks the calculation engines against figures worked by hand: cost of goods under three costing
 * methods, an instalment schedule, payroll tax, insurance and attendance, and the tax ID with its
 * check digit. Each test builds its input in memory and calls one engine method directly. The
 * expected numbers are traced beside each case, so a change to a rule shows up here as a changed
 * figure.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BellaVan.Classes;
using BellaVan.Classes.Moadian;
using Xunit;

namespace BellaVan.Tests.Engine
{
    public class CostOfGoodsRuleTests
    {
        /// <summary>
        /// Builds one movement of product 1 on the given day of the first month. The same id serves
        /// as both its invoice and detail id, so each movement stands as its own invoice.
        /// </summary>
        private static CostMovement Move(long id, int day, CostMovementType type, decimal qty, decimal amount)
        {
            return new CostMovement
            {
                InvoiceDetailsID = id, InvoiceID = id, ProductID = 1, Date = new DateTime(2024, 1, day),
                Type = type, Quantity = qty, Amount = amount
            };
        }

        /// <summary>
        /// Two purchases of 10 units at different unit prices, then a sale of 10 units on the third
        /// day. None of the costing methods below costs the sale at its 3000.
        /// </summary>
        private static readonly List<CostMovement> Movements = new List<CostMovement>
        {
            Move(1, 1, CostMovementType.Purchase, 10, 1000),   // 10 at 100
            Move(2, 2, CostMovementType.Purchase, 10, 2000),   // 10 at 200
            Move(3, 3, CostMovementType.Sale, 10, 3000)
        };

        [Fact]
        public void SaleIsCostedByTheChosenMethod()
        {
            // Sums only the lines that are not adjustments, so the figure is the cost the engine
            // puts on the sale itself.
            decimal Cost(CostMethod m) => new CostOfGoodsEngine(m).Calculate(Movements, null, null)
                .Lines.Where(l => !l.IsAdjustment).Sum(l => l.CostAmount);

            // Weighted average: 3000 over 20 units is 150 a unit, and 10 sold gives 1500. FIFO
            // takes the first 10 at 100 (1000), and LIFO the last 10 at 200 (2000).
            Assert.Equal(1500m, Cost(CostMethod.WeightedAverage));
            Assert.Equal(1000m, Cost(CostMethod.Fifo));
            Assert.Equal(2000m, Cost(CostMethod.Lifo));
        }

        [Fact]
        public void StockLeftAfterTheSaleKeepsItsValue()
        {
            // At the sale day FIFO has used up the first purchase, so the 10 units left are the
            // second purchase at 200 each, worth 2000.
            CostSnapshot fifo = new CostOfGoodsEngine(CostMethod.Fifo).Snapshot(Movements, new DateTime(2024, 1, 3));
            Assert.Equal(10m, fifo.StockQuantity);
            Assert.Equal(2000m, fifo.StockValue);
        }
    }

    public class InstallmentRuleTests
    {
        /// <summary>
        /// Persian calendar used to build the base and first due dates from year, month and day.
        /// </summary>
        private static readonly PersianCalendar Pc = new PersianCalendar();

        [Fact]
        public void InterestWithRasFollowsTheAverageMonth()
        {
            // Twelve monthly terms at 24% a year, that is 2% a month, with the first due one month
            // after BaseDate.
            var terms = new InstallmentTerms
            {
                Principal = 1200000m, AnnualRate = 24m, Count = 12, Method = InstallmentMethod.WithRas,
                Unit = InstallmentUnit.Month, Interval = 1,
                BaseDate = Pc.ToDateTime(1403, 1, 1, 0, 0, 0, 0), FirstDue = Pc.ToDateTime(1403, 2, 1, 0, 0, 0, 0)
            };
            InstallmentSchedule s = InstallmentCalc.Build(terms);

            Assert.True(s.Ok, s.Error);
            // The terms fall due 1 to 12 months after BaseDate, and their mean (1 + 12) ÷ 2 is
            // 6.5. The third argument is the precision in decimal places.
            Assert.Equal(6.5, s.RasMonths, 6);
            // 1,200,000 × 2% a month × 6.5 months.
            Assert.Equal(156000m, s.TotalInterest);
            // With interest of 156,000 on 1,200,000, the twelve lines must add exactly to Total
            // and leave no balance after the last.
            Assert.Equal(12, s.Lines.Count);
            Assert.Equal(s.Total, s.Lines.Sum(l => l.Amount));
            Assert.Equal(0m, s.Lines.Last().Balance);
        }

        [Fact]
        public void ZeroPrincipalIsRefused()
        {
            // Only Principal is set. A zero principal must be reported through Ok being false.
            var s = InstallmentCalc.Build(new InstallmentTerms { Principal = 0m });
            Assert.False(s.Ok);
        }
    }

    public class PayrollRuleTests
    {
        /// <summary>
        /// Yearly income up to 120,000,000 is free. The second slab, with UpTo 0, takes 10% of
        /// everything above that, as the figures in these tests show.
        /// </summary>
        private static PayrollSettings Settings()
        {
            var s = new PayrollSettings();
            s.TaxBrackets.Add(new TaxBracket { UpTo = 120000000m, Rate = 0m });
            s.TaxBrackets.Add(new TaxBracket { UpTo = 0m, Rate = 10m });
            return s;
        }

        [Fact]
        public void TaxIsTakenSlabBySlabOnTheYearlyBase()
        {
            // 15,000,000 a month is 180,000,000 a year: 60,000,000 above the free slab at 10%.
            Assert.Equal(500000m, PayrollCalc.MonthlyTax(15000000m, Settings().TaxBrackets));
            // 10,000,000 a month is exactly 120,000,000 a year, all inside the free slab, so no
            // tax.
            Assert.Equal(0m, PayrollCalc.MonthlyTax(10000000m, Settings().TaxBrackets));
        }

        [Fact]
        public void MonthlySlipGivesInsuranceTaxAndNet()
        {
            var s = Settings();
            var line = new PayrollLine
            {
                Method = PayMethod.Monthly, Rate = 20000000m, MonthDays = 30, EmployedDays = 30, Insured = true
            };
            // Compute fills the line's derived amounts in place.
            PayrollCalc.Compute(line, s, 0);

            // A full month worked gives the whole monthly rate as base pay, and with no other
            // earnings Gross equals it.
            Assert.Equal(20000000m, line.BasePay);
            Assert.Equal(20000000m, line.Gross);
            Assert.Equal(1400000m, line.EmployeeInsurance);          // 7%
            Assert.Equal(4600000m, line.EmployerInsurance);          // 23%
            // Two sevenths of the employee's share is free of tax: 20,000,000 − 400,000.
            Assert.Equal(19600000m, line.Taxable);
            Assert.Equal(960000m, line.Tax);                         // (235.2M − 120M) × 10% ÷ 12
            // Net is gross less the employee's insurance and the tax. The employer's share is not
            // taken from it.
            Assert.Equal(20000000m - 1400000m - 960000m, line.Net);
        }

        [Fact]
        public void HalfMonthWorkedHalvesTheMonthlyPay()
        {
            var line = new PayrollLine { Method = PayMethod.Monthly, Rate = 20000000m, MonthDays = 30, EmployedDays = 15 };
            PayrollCalc.Compute(line, new PayrollSettings(), 0);
            // Pay is prorated by EmployedDays over MonthDays: 20,000,000 × 15 ÷ 30.
            Assert.Equal(10000000m, line.BasePay);
        }

        [Fact]
        public void AnAmountSetByHandIsKept()
        {
            var line = new PayrollLine { Method = PayMethod.Monthly, Rate = 20000000m, MonthDays = 30, EmployedDays = 30 };
            // An entry in Overrides under the amount's name replaces the computed value, and Gross
            // is then built on the overridden amount.
            line.Overrides["BasePay"] = 18000000m;
            PayrollCalc.Compute(line, new PayrollSettings(), 0);
            Assert.Equal(18000000m, line.BasePay);
            Assert.Equal(18000000m, line.Gross);
        }

        [Fact]
        public void EmployeesSalaryMethodBecomesTheLinesMethod()
        {
            var s = new PayrollSettings();
            var monthly = new clsPayroll.EmployeeDb { MethodOfSalaryID = (int)PayMethod.Monthly, Salary = 20000000m };
            // MethodOfSalaryID maps onto PayMethod by its number. An id with no PayMethod member,
            // such as 99, falls back to Daily.
            Assert.Equal(PayMethod.Monthly, clsPayroll.NewLine(monthly, s, 30).Method);
            Assert.Equal(PayMethod.Daily, clsPayroll.NewLine(new clsPayroll.EmployeeDb { MethodOfSalaryID = 99 }, s, 30).Method);
        }

        [Fact]
        public void AttendanceCountsOvertimeAndAbsence()
        {
            var s = new PayrollSettings { DailyHours = 8, ThursdayHours = 4 };
            var monday = new DateTime(2024, 1, 1);
            var days = new List<AttendanceDay>
            {
                new AttendanceDay { Date = monday, In = 8 * 60, Out = 18 * 60, Kind = AttendanceKind.Present },   // 10 h: 2 h over
                new AttendanceDay { Date = monday.AddDays(1), Kind = AttendanceKind.Absent }
            };
            // In and Out are minutes since midnight, so 480 to 1080 is 10 hours, 2 over the 8-hour
            // day. The range runs 30 days inclusive, all of them employed, and the one Absent day
            // counts as one day of absence. The last argument returns false for every date.
            AttendanceSummary sum = PayrollCalc.Summarize(days, monday, monday.AddDays(29), null, null, s, d => false);
            Assert.True(sum.Tracked);
            Assert.Equal(30, sum.EmployedDays);
            Assert.Equal(2m, sum.OvertimeHours);
            Assert.Equal(1m, sum.AbsenceDays);
        }
    }

    public class TaxIdRuleTests
    {
        [Fact]
        public void TaxIdCarriesMemoryDaysSerialAndCheckDigit()
        {
            // 2023-01-01 UTC is day 19358 (0x4B9E) after the epoch.
            string id = MoadianCrypto.TaxId("a11216", 1672531200000L, 1);
            // 22 characters: the 21 asserted below (the memory id upper-cased, the days as five
            // hex digits, the serial as ten digits) plus one check digit.
            Assert.Equal(22, id.Length);
            Assert.StartsWith("A1121604B9E0000000001", id);
            // The check digit on its own: the Verhoeff scheme gives 3 for the digits 236.
            Assert.Equal(3, MoadianCrypto.Verhoeff("236"));
        }
    }
}
