using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// TblCheck.CheckType of a row that moves a received cheque. A move row keeps the type of the
    /// cheque it belongs to (0 a customer's cheque, 1 our own), so a customer's cheque handed on
    /// or deposited stays a customer's cheque.
    /// </summary>
    public enum clsCheckType
    {
        PardakhtAsnadeDariaftani = EnumarationAccount.Check_Type.Checke_Moshtari,
    }

    /// <summary>
    /// TblCheck.RefrenceID of a cheque's move row: the same codes as EnumarationAccount.Check_Refrence.
    /// A customer's cheque put to the bank account is a deposit (3), the code the deposit list
    /// reads back.
    /// </summary>
    public enum clsRefrenceId
    {
        TashkilAsnadeMoshtari = EnumarationAccount.Check_Refrence.Be_Hesab_Gozashtane_ChekeMoshtari,
    }
}
