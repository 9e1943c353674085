/*
 * Holds one named option row with typed value slots for a number, a date, text and a boolean, plus
 * a parent id and a description. No navigation properties link it to other entities.
 */
using System;

namespace BellaVan.CodeFirst
{
    public class TblOption
    {
        public int OptionID { get; set; }
        public int OptionParentID { get; set; }
        public string OptionName { get; set; }
        public decimal OptionValueNumber { get; set; }
        public Nullable<System.DateTime> OptionValueDateTime { get; set; }
        public string OptionValueText { get; set; }
        public bool OptionValueBoolean { get; set; }
        public string OptionDescription { get; set; }
        public string ControlVal { get; set; }
    }
}
