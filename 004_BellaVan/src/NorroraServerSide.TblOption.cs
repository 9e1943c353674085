namespace BellaVan.NorroraServerSide
{
    /// <summary>The option values the server sends with each option, under the TblOption column names.</summary>
    public partial class TblOption
    {
        public decimal OptionValueNumber { get; set; }
        public System.DateTime? OptionValueDateTime { get; set; }
        public string OptionValueText { get; set; }
        public bool OptionValueBoolean { get; set; }
    }
}
