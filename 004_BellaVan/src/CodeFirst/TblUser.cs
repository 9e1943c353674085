/*
 * User entity with a number, name, passwords, access level, UI colour strings and a store link. It
 * owns cash, box, invoice and note collections, which the constructor starts empty.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblUser
    {
        public TblUser()
        {
            this.TblCashes = new HashSet<TblCash>();
            this.TblBoxes = new HashSet<TblBox>();
            this.TblInvoices = new HashSet<TblInvoice>();
            this.TblNotes = new HashSet<TblNote>();
        }

        /// <summary>
        /// A short, ranging from -32768 to 32767. The same type is used for UserID in
        /// TblSerialMain, TblSerialDetail and TblRecycle.
        /// </summary>
        public short UserID { get; set; }
        public short UserNumber { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public short AccessLevel { get; set; }
        public string TitleColor { get; set; }
        public string HeaderColor { get; set; }
        public string FooterColor { get; set; }
        public string BodyColor { get; set; }
        public string SpecificColor { get; set; }
        public string focuscolor { get; set; }
        public string Edit_Password { get; set; }
        /// <summary>
        /// Recycle and Active are nullable here, unlike the plain Recycle byte on TblProduct and
        /// TblSerialMain, so readers must handle null.
        /// </summary>
        public Nullable<byte> Recycle { get; set; }
        public Nullable<bool> Active { get; set; }
        public int StoreID { get; set; }
    
        public virtual TblStore TblStore { get; set; }
        public virtual ICollection<TblCash> TblCashes { get; set; }
        public virtual ICollection<TblBox> TblBoxes { get; set; }
        public virtual ICollection<TblInvoice> TblInvoices { get; set; }
        public virtual ICollection<TblNote> TblNotes { get; set; }
    }
}
