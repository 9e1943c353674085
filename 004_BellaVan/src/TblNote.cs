/*
 * Maps each row of dbo.TblNote to an object through LINQ to SQL attributes. A row holds an
 * identity key, a change timestamp, note text, and foreign keys to a user and a store. Every
 * setter raises PropertyChanging before the write and PropertyChanged after it, so a change
 * tracker can snapshot and then flag the entity. The TblUser and TblStore association setters keep
 * the matching key fields and each related entity's TblNotes collection in step. Once an
 * association is loaded or assigned, its raw key can no longer be set directly.
 */
namespace BellaVan
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblNote")]
    public class TblNote : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        /// <summary>
        /// One empty-named args object is reused for every PropertyChanging raise, so nothing is
        /// allocated per write, but listeners are not told which property is changing.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private long _NoteID;
        
        private System.DateTime _NoteDateChange;
        
        private string _NoteText;
        
        private short _UserID;
        
        private int _StoreID;

        /// <summary>
        /// Holds the related user, either loaded or assigned; its HasLoadedOrAssignedValue flag
        /// decides whether UserID may still be set directly.
        /// </summary>
        private EntityRef<TblUser> _TblUser;

        private EntityRef<TblStore> _TblStore;


        public TblNote()
        {
            // Starts both references empty, with nothing loaded or assigned, so UserID and StoreID
            // stay writable until an association is touched.
            this._TblUser = default(EntityRef<TblUser>);
            this._TblStore = default(EntityRef<TblStore>);
        }

        /// <summary>
        /// The database generates this identity value, and AutoSync.OnInsert reads it back into
        /// _NoteID after an insert.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NoteID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public long NoteID
        {
            get
            {
                return this._NoteID;
            }
            set
            {
                // Only a real change raises events, so assigning the current value again does not
                // mark the entity as changed.
                if ((this._NoteID != value))
                {
                    // Raised before the field is written so a listener can still read the old
                    // value.
                    this.SendPropertyChanging();
                    this._NoteID = value;
                    this.SendPropertyChanged("NoteID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NoteDateChange", DbType="DateTime NOT NULL")]
        public System.DateTime NoteDateChange
        {
            get
            {
                return this._NoteDateChange;
            }
            set
            {
                if ((this._NoteDateChange != value))
                {
                    this.SendPropertyChanging();
                    this._NoteDateChange = value;
                    this.SendPropertyChanged("NoteDateChange");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NoteText", DbType="NVarChar(MAX)")]
        public string NoteText
        {
            get
            {
                return this._NoteText;
            }
            set
            {
                if ((this._NoteText != value))
                {
                    this.SendPropertyChanging();
                    this._NoteText = value;
                    this.SendPropertyChanged("NoteText");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID", DbType="SmallInt NOT NULL")]
        public short UserID
        {
            get
            {
                return this._UserID;
            }
            set
            {
                if ((this._UserID != value))
                {
                    // If the user entity is already present, a new raw key would disagree with it,
                    // so the write is refused; change TblUser instead.
                    if (this._TblUser.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._UserID = value;
                    this.SendPropertyChanged("UserID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoreID", DbType="Int NOT NULL")]
        public int StoreID
        {
            get
            {
                return this._StoreID;
            }
            set
            {
                if ((this._StoreID != value))
                {
                    // Same guard as UserID: once TblStore is loaded or assigned, the store must be
                    // changed through the association.
                    if (this._TblStore.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._StoreID = value;
                    this.SendPropertyChanged("StoreID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblUser_TblNote", Storage="_TblUser", ThisKey="UserID", OtherKey="UserID", IsForeignKey=true)]
        public TblUser TblUser
        {
            get
            {
                return this._TblUser.Entity;
            }
            set
            {
                TblUser previousValue = this._TblUser.Entity;
                // Also runs when the value is unchanged but nothing was ever loaded or assigned,
                // so the first assignment, even of null, always records the reference as assigned.
                if (((previousValue != value) 
                            || (this._TblUser.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // Clearing the reference before the Remove means that if the removal calls
                        // back into this setter with null, the check above finds nothing to
                        // change.
                        this._TblUser.Entity = null;
                        previousValue.TblNotes.Remove(this);
                    }
                    this._TblUser.Entity = value;
                    if ((value != null))
                    {
                        value.TblNotes.Add(this);
                        // Copies the user's key into the field directly, bypassing the guarded
                        // UserID setter; for example, a user with UserID 7 sets _UserID to 7.
                        this._UserID = value.UserID;
                    }
                    else
                    {
                        // A null user resets the key to 0.
                        this._UserID = default(short);
                    }
                    this.SendPropertyChanged("TblUser");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblStore_TblNote", Storage="_TblStore", ThisKey="StoreID", OtherKey="StoreID", IsForeignKey=true)]
        public TblStore TblStore
        {
            get
            {
                return this._TblStore.Entity;
            }
            set
            {
                TblStore previousValue = this._TblStore.Entity;
                if (((previousValue != value) 
                            || (this._TblStore.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._TblStore.Entity = null;
                        // Detaches this note from the old store's collection after clearing the
                        // reference, mirroring the user case.
                        previousValue.TblNotes.Remove(this);
                    }
                    this._TblStore.Entity = value;
                    if ((value != null))
                    {
                        value.TblNotes.Add(this);
                        // Writes the store's key straight to _StoreID, bypassing the guarded
                        // StoreID setter and its events.
                        this._StoreID = value.StoreID;
                    }
                    else
                    {
                        this._StoreID = default(int);
                    }
                    this.SendPropertyChanged("TblStore");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual, so a subclass can change how change notices are raised; with no subscribers
        /// nothing happens.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                // Unlike the changing event, each changed notice gets a new args object carrying
                // the property's name.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
