/*
 * Describes a factory with contact, web login and store text, an optional image and the e-mail
 * setting it sends from. It starts its expression, send-information and invoice-detail collections
 * empty.
 */
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblFactory
    {
        public TblFactory()
        {
            this.TblExpressions = new HashSet<TblExpression>();
            this.TblSendInformationMains = new HashSet<TblSendInformationMain>();
            this.TblInvoiceDetails = new HashSet<TblInvoiceDetail>();
        }

        public int FactoryID { get; set; }
        public string FactoryName { get; set; }
        public string FactoryWebSiteAddress { get; set; }
        public string FactorySmsCenterNumber { get; set; }
        public string FactoryEmail { get; set; }
        public string FactoryWebSiteUserName { get; set; }
        public string FactoryWebSitePassword { get; set; }
        public string FactoryFaxNumber { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Raw image bytes; this is null when no image was assigned.
        /// </summary>
        public byte[] FactoryImage { get; set; }
        public string StoreName { get; set; }
        public string StoreCode { get; set; }
        /// <summary>
        /// SendEmailFromEmailID and TblEmailSetting are separate properties. Setting one does not
        /// change the other, so both must be set for them to agree.
        /// </summary>
        public int SendEmailFromEmailID { get; set; }
        public int FactoryRefrenceID { get; set; }
    
        public virtual TblEmailSetting TblEmailSetting { get; set; }
        public virtual ICollection<TblExpression> TblExpressions { get; set; }
        public virtual ICollection<TblSendInformationMain> TblSendInformationMains { get; set; }
        public virtual ICollection<TblInvoiceDetail> TblInvoiceDetails { get; set; }
    }
}
