namespace BellaVan
{
    public partial class frmSettings
    {
        /// <summary>
        /// Builds the designer's pages, then the cards and tabs made in code. The card chains
        /// anchor on each other (see each Add…Card), so the order below is the order they stack
        /// in; the security tab trims the pages the user may not open, so it comes after every
        /// tab, and the tab strip binds the final set of pages.
        /// </summary>
        public frmSettings()
        {
            InitializeComponent();

            AddPcPosSettingsCard();
            AddHafezBeitSettingsCard();
            AddSalePriceCheckSettingsCard();
            AddZeroAmountInvoiceSettingsCard();
            AddPayReceiptSettingsCard();
            AddTouchTableSettingsCard();
            AddInvoiceLayoutSettingsCard();
            AddPrintLogoSettingsCard();

            AddCalendarSettingsCard();
            AddAccountingPreviewSettingsCard();
            AddDigitsSettingsCard();
            AddMultiCurrencySettingsCard();
            AddPrintCreditSettingsCard();
            AddCustomerCodesSettingsCard();
            AddModulesSettingsCard();

            AddSmsConnectorControls();
            AddMyEmailSettingsCards();
            AddMessengerTab();
            AddAiTab();
            AddScaleTab();
            AddCurrencyConvertTab();
            AddSecurityTab();
            BuildSettingsChrome();
        }
    }
}
