/*
 * Carries one cheque's values in public fields, and the empty constructor sets none, so numbers
 * start at zero and strings at null.
 */
namespace BellaVan.Classes
{
    public class clsChekProperty
    {
        public int Atf;
        public int BankId;
        public double Mablagh;
        public int viz;
        public string dat_tasvee;
        public string shr_r;
        public string shob_chk;
        public string jare_chk;
        public double shomareCheck;
        public clsChekProperty()
        {

        }
    }
}
