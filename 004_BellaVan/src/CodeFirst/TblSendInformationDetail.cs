/*
 * Per-product line of a send-information batch. For each of five channels (website, email, fax,
 * SMS and telephone) it tracks a byte status, a nullable sent time and an error text.
 * SendInformationID ties the line to its TblSendInformationMain, and ProductID ties it to the
 * product.
 */
using System;

namespace BellaVan.CodeFirst
{
    public class TblSendInformationDetail
    {
        public long SendInformationDetailsID { get; set; }
        public long SendInformationID { get; set; }
        public long ProductID { get; set; }
        public byte SendByWebSiteStatus { get; set; }
        public string SerialNumber { get; set; }
        public byte ByEmailSendStatus { get; set; }
        public byte SendByFaxStatus { get; set; }
        public byte SendBySmsStatus { get; set; }
        public byte SendByTelStatus { get; set; }
        /// <summary>
        /// Each time stays null until a value is set, so null means no send time has been recorded
        /// for that channel.
        /// </summary>
        public Nullable<System.DateTime> DateTimeSendToWebSite { get; set; }
        public Nullable<System.DateTime> DateTimeSentToEmail { get; set; }
        public Nullable<System.DateTime> DateTimeSentToFax { get; set; }
        public Nullable<System.DateTime> DateTimeSentToSms { get; set; }
        public Nullable<System.DateTime> DateTimeSentToTel { get; set; }
        public string SendToWebSiteErrorDescription { get; set; }
        public string SendToEmailErrorDescription { get; set; }
        public string SendToFaxErrorDescription1 { get; set; }
        public string SendToSmsErrorDescription1 { get; set; }
        public string SendToTellErrorDescription1 { get; set; }
    
        public virtual TblSendInformationMain TblSendInformationMain { get; set; }
        public virtual TblProduct TblProduct { get; set; }
    }
}
