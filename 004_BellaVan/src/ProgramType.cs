/*
 * Lists the program variants as cases of one nested enum.
 */
namespace BellaVan
{
    public class ProgramType
    {
        public enum Program_Type
        {
            Serial , Serial_Acc  , Acc , Pishkhan,Pishkhan_Acc, Leraning , Learning_Acc , Agancy
        }
    }
}
