namespace BellaVan.Classes.PcPos
{
    // The outcome of a payment request sent to a card terminal.
    public class PcPosResult
    {
        // True when the payment went through; otherwise Message is the reason it failed.
        public bool Success { get; set; }
        /// <summary>
        /// On success it may carry the terminal's reference; on a terminal failure it carries the
        /// response code.
        /// </summary>
        public string Message { get; set; }
    }
}
