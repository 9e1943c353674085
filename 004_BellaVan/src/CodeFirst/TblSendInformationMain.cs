/*
 * Header of a send-information batch for one factory. It holds a date, user and system
 * descriptions, one byte flag per channel, up to five file paths and a message header. Its detail
 * lines sit in a collection the constructor starts empty, and each line points back through
 * SendInformationID.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblSendInformationMain
    {
        public TblSendInformationMain()
        {
            this.TblSendInformationDetails = new HashSet<TblSendInformationDetail>();
        }

        public long SendInformationID { get; set; }
        public System.DateTime SendInformationDate { get; set; }
        public int FactoryID { get; set; }
        public string UserDescription { get; set; }
        public string SystemDescription { get; set; }
        public byte SendInformationByFax { get; set; }
        public byte SendInformationByEmail { get; set; }
        public byte SendInformationBySms { get; set; }
        public byte SendInformationByTel { get; set; }
        public byte SendInformationByWebSite { get; set; }
        /// <summary>
        /// Five fixed path slots, with no field for a sixth file.
        /// </summary>
        public string FilePath1 { get; set; }
        public string FilePath2 { get; set; }
        public string FilePath3 { get; set; }
        public string FilePath4 { get; set; }
        public string FilePath5 { get; set; }
        public string MessageHeader { get; set; }
    
        public virtual TblFactory TblFactory { get; set; }
        public virtual ICollection<TblSendInformationDetail> TblSendInformationDetails { get; set; }
    }
}
