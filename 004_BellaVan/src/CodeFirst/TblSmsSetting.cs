/*
 * Stores one SMS account's number, user name and password, plus a byte center type.
 */
namespace BellaVan.CodeFirst
{
    public class TblSmsSetting
    {
        public int SmsID { get; set; }
        public string SMSNumber { get; set; }
        public string SmsUserName { get; set; }
        public string SmsPassword { get; set; }
        public byte SmsCenterType { get; set; }
    }
}
