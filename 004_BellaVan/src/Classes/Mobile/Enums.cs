using ObvaVo.Windows;

namespace BellaVan.Classes.Mobile
{
    /// <summary>
    /// The stored codes the mobile commands compare accounts, details, recycle rows and banks with,
    /// under the names those commands use; each takes the value the desktop stores.
    /// </summary>
    internal static class Enums
    {
        /// <summary>TblAccount.AccountType: receipt 8, payment 9.</summary>
        public enum enumAccountType : byte
        {
            atReceipt = EnumarationAccount.AccountNoeSanad.Daryaft,
            atPyament = EnumarationAccount.AccountNoeSanad.Pardakht,
        }

        /// <summary>TblAccount.Recycle of a voucher: live 1, deleted 3.</summary>
        public enum enumAccountStatus : byte
        {
            asNormal = Enumaration.Recycle.Exist,
            asRecycle = Enumaration.Recycle.Delete,
        }

        /// <summary>Recycle of an invoice or voucher: live 1, replaced by an edit 2, deleted 3.</summary>
        public enum enumDocumentStatus : byte
        {
            dsNormal = Enumaration.Recycle.Exist,
            dsRecycleAftreEdit = Enumaration.Recycle.Edit,
            dsRecycle = Enumaration.Recycle.Delete,
        }

        /// <summary>TblRecycle.RecycleType: an edit 2, a delete 3.</summary>
        public enum enumRecycle : byte
        {
            rcEditDocument = Enumaration.Recycle.Edit,
            rcDeleteDocument = Enumaration.Recycle.Delete,
        }

        /// <summary>
        /// TblRecycle.RefrenceID of a deleted voucher (4 receipt, 5 payment), and the
        /// PayReceiptID of a voucher's cheque rows (6 received cheques, 2 our own).
        /// </summary>
        public enum enumDocRefrence : byte
        {
            reacptReceipt = 4,
            readhPayment = 5,
            reacptCheque = EnumarationAccount.PayReciptType.AsnadeDaryaftiAzMoshtari,
            readhCheque = EnumarationAccount.PayReciptType.AsnadeKhodeman,
        }

        /// <summary>TblAccount.Automatic: a voucher entered by hand is 0.</summary>
        public enum enumAccountAutomaticType : byte
        {
            atManual = 0,
        }

        /// <summary>TblAccountDetail.PayReceiptID of the plain rows: 0 cash, 1 bank.</summary>
        public enum enumPayReceiptID : byte
        {
            prNone = EnumarationAccount.PayReciptType.Naghd,
            prCash = EnumarationAccount.PayReciptType.Bank,
        }

        /// <summary>TblBank.Type: a bank account is 0.</summary>
        public enum enumBankType : byte
        {
            btBank = Enumaration.ManageBatnek.BankAccount,
        }
    }
}
