/*
 * Holds a note's text and change time with the user and store that own it, and references both.
 */
using System;

namespace BellaVan.CodeFirst
{
    public class TblNote
    {
        public long NoteID { get; set; }
        public System.DateTime NoteDateChange { get; set; }
        public string NoteText { get; set; }
        public short UserID { get; set; }
        public int StoreID { get; set; }
    
        public virtual TblUser TblUser { get; set; }
        public virtual TblStore TblStore { get; set; }
    }
}
