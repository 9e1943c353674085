using System;

namespace BellaVan
{
    /// <summary>
    /// A save that met a change another user made to the same rows and could not be resolved by
    /// retrying; the message says so in the user's words, the conflict is the inner exception.
    /// </summary>
    [Serializable]
    public class clsConcurrencyException : Exception
    {
        public clsConcurrencyException(Exception inner)
            : base("این اطلاعات هم‌زمان توسط کاربر دیگری تغییر کرده است. فرم را دوباره باز کنید و تغییرات را دوباره وارد کنید.", inner)
        {
        }
    }
}
