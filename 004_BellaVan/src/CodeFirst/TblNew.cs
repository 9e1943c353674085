/*
 * Holds a news item with header, text, image and web page strings, a required start date and an
 * end date that may be null. It also has an importance byte, NewsGrouprID and a reference ID.
 */
using System;

namespace BellaVan.CodeFirst
{
    public class TblNew
    {
        public long NewsID { get; set; }
        public long NewsGrouprID { get; set; }
        public string NewsHeader { get; set; }
        public string NewsText { get; set; }
        public string NewsHeaderImage { get; set; }
        public System.DateTime NewsStartDate { get; set; }
        public Nullable<System.DateTime> NewsEndDate { get; set; }
        public byte Importance { get; set; }
        public string SerialNumber { get; set; }
        public long NewsRefrenceID { get; set; }
        public string NewsWebPage { get; set; }
    }
}
