namespace BellaVan.Classes
{
    /// <summary>
    /// Kinds of pay/receipt rows, as TblPayReceiptType.PayReceiptValue holds them (the new book seeds
    /// 1-10; 9, deposit to others' accounts, is not named by any caller).
    /// </summary>
    public enum Gooder_PayReceiptTypeForm
    {
        Diposit = 1,
        RestoreAccounting = 2,
        LendToMe = 3,
        LendFromMe = 4,
        MoneyReturn = 5,
        IncomeInterest = 6,
        AmountPayable = 7,
        MillitaryCharges = 8,
        AccountingAccount = 10,
    }
}
