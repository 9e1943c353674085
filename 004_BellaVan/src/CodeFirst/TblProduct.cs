/*
 * Product entity holding identity, pricing, unit, discount, image and customer-link fields, with
 * navigation properties to its product type, three unit rows and six child collections. The
 * constructor fills every collection with an empty HashSet, so children can be added to a new
 * product without a null check. The class does not override Equals or GetHashCode, so a set
 * holding products compares them by reference, and adding the same instance twice keeps one entry.
 * Value fields that are not nullable start at 0 or false when left unset.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblProduct
    {
        public TblProduct()
        {
            this.TblMoreSerials = new HashSet<TblMoreSerial>();
            this.TblFestivalDetails = new HashSet<TblFestivalDetail>();
            this.TblSendInformationDetails = new HashSet<TblSendInformationDetail>();
            this.TblSalesManShares = new HashSet<TblSalesManShare>();
            this.TblInvoiceDetails = new HashSet<TblInvoiceDetail>();
            this.TblSerialDetails = new HashSet<TblSerialDetail>();
        }

        public long ProductID { get; set; }
        public string ProductName { get; set; }
        public string ProductSerial { get; set; }
        public int FactoryID { get; set; }
        public long ParentID { get; set; }
        public bool showInList { get; set; }
        public string BarcodModel { get; set; }
        public long ProductRefrenceID { get; set; }
        /// <summary>
        /// Stored as a byte, so the count can only run from 0 to 255.
        /// </summary>
        public byte SerialCharacterCount { get; set; }
        public Nullable<System.DateTime> DateOfUpdate { get; set; }
        public string ProductFactoryCode { get; set; }
        public bool IsGroup { get; set; }
        public int GroupID { get; set; }
        public byte Recycle { get; set; }
        /// <summary>
        /// UnitPrice is nullable while the other price fields are plain decimals defaulting to 0,
        /// so an unset UnitPrice can be told apart from a zero price.
        /// </summary>
        public Nullable<decimal> UnitPrice { get; set; }
        public string Image1 { get; set; }
        public string Image2 { get; set; }
        public string Image3 { get; set; }
        public string Description { get; set; }
        public bool SerialIsRequire { get; set; }
        public byte ProductFactoryType { get; set; }
        public decimal UnitPriceSalesPercent { get; set; }
        public decimal UnitPriceSalesAmount { get; set; }
        /// <summary>
        /// Each of the three unit id slots is nullable and may be left empty.
        /// </summary>
        public Nullable<int> UnitID1 { get; set; }
        public Nullable<int> UnitID2 { get; set; }
        public Nullable<int> UnitID3 { get; set; }
        public Nullable<decimal> Unit1Count { get; set; }
        public Nullable<decimal> Unit2Count { get; set; }
        public Nullable<decimal> Unit3Count { get; set; }
        /// <summary>
        /// A byte, matching the key type of TblProductType.ProductTypeID.
        /// </summary>
        public byte ProductTypeID { get; set; }
        public decimal SingleUnitPrice { get; set; }
        public decimal CooperationUnitPrice { get; set; }
        public decimal MajorUnitPrice { get; set; }
        public decimal AgencyUnitPrice { get; set; }
        public decimal PointOfOrder { get; set; }
        public long ProductCod { get; set; }
        public string ProductBarcod { get; set; }
        public decimal ProductDiscountAmount { get; set; }
        public decimal ProductDiscountAmountPercent { get; set; }
        public long LinkToCustomerIDInEntry { get; set; }
        public long LinkToCustomerIDInExit { get; set; }
        public long LinkToCustomerIDInCancel { get; set; }
    
        public virtual TblProductType TblProductType { get; set; }
        /// <summary>
        /// Three separate TblUnit references, matched by the three product collections on TblUnit.
        /// </summary>
        public virtual TblUnit TblUnit { get; set; }
        public virtual TblUnit TblUnit1 { get; set; }
        public virtual TblUnit TblUnit2 { get; set; }
        public virtual ICollection<TblMoreSerial> TblMoreSerials { get; set; }
        public virtual ICollection<TblFestivalDetail> TblFestivalDetails { get; set; }
        public virtual ICollection<TblSendInformationDetail> TblSendInformationDetails { get; set; }
        public virtual ICollection<TblSalesManShare> TblSalesManShares { get; set; }
        public virtual ICollection<TblInvoiceDetail> TblInvoiceDetails { get; set; }
        public virtual ICollection<TblSerialDetail> TblSerialDetails { get; set; }
    }
}
