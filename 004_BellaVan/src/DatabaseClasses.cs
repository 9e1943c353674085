/*
 * Maps five database tables to entity classes for LINQ to SQL. Each property reads and writes a
 * private backing field that the ColumnAttribute binds to a table column through its Storage name.
 * Each real change to a value raises PropertyChanging before the write and PropertyChanged after
 * it, so a change tracker can record the old value first. Relations are held as an EntityRef on
 * the side that owns the foreign key and as an EntitySet on the other side. The child's reference
 * setter and the parent's attach and detach callbacks update each other, which keeps both ends and
 * the copied key field in step. A foreign-key ID setter throws once its matching reference has
 * been loaded or assigned, so a key that already has a reference has to be changed through the
 * reference property.
 */
namespace BellaVan {
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Data;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.ComponentModel;
    using System;


    /// <summary>
    /// A row of dbo.TblExpression. It is the child side of the TblFactory_TblExpression relation,
    /// and the relation is carried by FactoryID.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblExpression")]
    public class TblExpression : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        private int _ExpressionID;
        
        private int _FactoryID;
        
        private string _ExpressionText;
        
        private int _ExpressionRefrenceID;
        
        private bool _IsActive;
        
        private int _ExpressionTextLength;
        
        /// <summary>
        /// Holds the related factory, either loaded by the mapping or assigned in code. Its
        /// HasLoadedOrAssignedValue flag decides whether the FactoryID setter may still run and
        /// whether the TblFactory setter has work to do.
        /// </summary>
        private EntityRef<TblFactory> _TblFactory;

        public TblExpression()
        {
            // Starts as an empty reference with nothing loaded or assigned. A new object can
            // therefore take a FactoryID directly until TblFactory is first read from the database
            // or set.
            this._TblFactory = default(EntityRef<TblFactory>);
        }
        
        /// <summary>
        /// IsDbGenerated with AutoSync.OnInsert means the database assigns this identity. The value
        /// is copied back into _ExpressionID after the row is inserted, so a new object holds 0
        /// until then.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExpressionID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public int ExpressionID
        {
            get
            {
                return this._ExpressionID;
            }
            set
            {
                // An assignment of the value already held is a no-op and raises no events, so
                // listeners only hear about real changes.
                if ((this._ExpressionID != value))
                {
                    // Raised before the field is overwritten, so a listener that snapshots the
                    // object still sees the old value.
                    this.SendPropertyChanging();
                    this._ExpressionID = value;
                    this.SendPropertyChanged("ExpressionID");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactoryID", DbType="Int NOT NULL")]
        public int FactoryID
        {
            get
            {
                return this._FactoryID;
            }
            set
            {
                if ((this._FactoryID != value))
                {
                    // Once a factory is loaded or assigned, the key must follow that reference.
                    // For example, with _FactoryID 3 and TblFactory loaded, setting 5 throws
                    // ForeignKeyReferenceAlreadyHasValueException, while setting 3 again does
                    // nothing because of the equality check above.
                    if (this._TblFactory.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._FactoryID = value;
                    this.SendPropertyChanged("FactoryID");
                }
            }
        }
        
        /// <summary>
        /// CanBeNull=false and NOT NULL describe the column to the mapping. The setter itself
        /// checks neither null nor the 150-character length.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExpressionText", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
        public string ExpressionText
        {
            get
            {
                return this._ExpressionText;
            }
            set
            {
                if ((this._ExpressionText != value))
                {
                    this.SendPropertyChanging();
                    this._ExpressionText = value;
                    this.SendPropertyChanged("ExpressionText");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExpressionRefrenceID", DbType="Int NOT NULL")]
        public int ExpressionRefrenceID
        {
            get
            {
                return this._ExpressionRefrenceID;
            }
            set
            {
                if ((this._ExpressionRefrenceID != value))
                {
                    this.SendPropertyChanging();
                    this._ExpressionRefrenceID = value;
                    this.SendPropertyChanged("ExpressionRefrenceID");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsActive", DbType="Bit NOT NULL")]
        public bool IsActive
        {
            get
            {
                return this._IsActive;
            }
            set
            {
                if ((this._IsActive != value))
                {
                    this.SendPropertyChanging();
                    this._IsActive = value;
                    this.SendPropertyChanged("IsActive");
                }
            }
        }
        
        /// <summary>
        /// A separate stored column. The ExpressionText setter does not touch it, so it matches the
        /// text only if callers set both.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExpressionTextLength", DbType="Int NOT NULL")]
        public int ExpressionTextLength
        {
            get
            {
                return this._ExpressionTextLength;
            }
            set
            {
                if ((this._ExpressionTextLength != value))
                {
                    this.SendPropertyChanging();
                    this._ExpressionTextLength = value;
                    this.SendPropertyChanged("ExpressionTextLength");
                }
            }
        }
        
        /// <summary>
        /// IsForeignKey marks this class as the holder of the key. ThisKey FactoryID here is
        /// matched against FactoryID on TblFactory.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblFactory_TblExpression", Storage="_TblFactory", ThisKey="FactoryID", OtherKey="FactoryID", IsForeignKey=true)]
        public TblFactory TblFactory
        {
            get
            {
                return this._TblFactory.Entity;
            }
            set
            {
                // Captured before anything changes so that the old factory can be unhooked below.
                TblFactory previousValue = this._TblFactory.Entity;
                // The second clause lets the body run when the reference has never been loaded or
                // assigned, even if the value is unchanged. For example, assigning null to a fresh
                // object still marks the reference as assigned and zeroes the key.
                if (((previousValue != value) 
                            || (this._TblFactory.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // Cleared before calling Remove so a callback that sets this property back
                        // to null finds previousValue null and the reference already assigned.
                        // That makes the nested call a no-op instead of a recursion.
                        // TblAutoGenerateSerialDetail and the detach callback in
                        // TblAutoGenerateSerialMain show the same round trip.
                        this._TblFactory.Entity = null;
                        previousValue.TblExpressions.Remove(this);
                    }
                    // Stored before calling Add, so an attach callback that sets this property to
                    // the same factory sees previousValue equal to value and stops.
                    this._TblFactory.Entity = value;
                    if ((value != null))
                    {
                        value.TblExpressions.Add(this);
                        // Writes the field directly rather than through FactoryID. That setter
                        // would throw here because the reference has just been assigned. For
                        // example, moving to a factory whose FactoryID is 7 leaves _FactoryID at
                        // 7.
                        this._FactoryID = value.FactoryID;
                    }
                    else
                    {
                        // Detaching from any factory resets the key to 0.
                        this._FactoryID = default(int);
                    }
                    this.SendPropertyChanged("TblFactory");
                }
            }
        }
        
        /// <summary>
        /// Raised with an empty property name by SendPropertyChanging before any mapped value or
        /// reference changes.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;
        
        /// <summary>
        /// Raised after a change and carries the name of the property that changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Reuses the shared empty-name arguments. Listeners learn that this object is about to
        /// change, but not which property.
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
                // Builds new arguments for each call because the property name differs from one
                // call to the next.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// One instance is shared by all TblExpression objects. Its property name cannot be
        /// changed, so it is never altered after this initialiser.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    }
    
    /// <summary>
    /// A row of dbo.TblSalesMan. It is the parent side of three relations keyed by SalesManID:
    /// shares, cash records and invoice details.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblSalesMan")]
    public class TblSalesMan : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        private int _SalesManID;
        
        private string _SalesManName;
        
        private string _SalesManTel;
        
        private string _SalesManMob;
        
        private string _SalesManAddress;
        
        /// <summary>
        /// Nullable dates map to nullable Date columns. The lifted != treats null and null as
        /// equal, so clearing an already empty date raises no events.
        /// </summary>
        private System.Nullable<System.DateTime> _DateOfStart;
        
        private System.Nullable<System.DateTime> _DateOfEnd;
        
        private string _password;
        
        private bool _IsActive;
        
        private int _SalesManCod;
        
        private string _SalesManDescription;
        
        /// <summary>
        /// Mapped to BigInt, so it holds values outside the int range.
        /// </summary>
        private long _NationalCod;
        
        /// <summary>
        /// Holds the share rows linked by SalesManID. The callbacks given in the constructor keep
        /// each child's back-reference in step with this set.
        /// </summary>
        private EntitySet<TblSalesManShare> _TblSalesManShares;
        
        private EntitySet<TblCash> _TblCashes;

        private EntitySet<TblInvoiceDetail> _TblInvoiceDetails;

        public TblSalesMan()
        {
            // EntitySet invokes the first delegate when an entity is added and the second when one
            // is removed. These callbacks are what push the relation change onto the child.
            this._TblSalesManShares = new EntitySet<TblSalesManShare>(new Action<TblSalesManShare>(this.attach_TblSalesManShares), new Action<TblSalesManShare>(this.detach_TblSalesManShares));
            this._TblCashes = new EntitySet<TblCash>(new Action<TblCash>(this.attach_TblCashes), new Action<TblCash>(this.detach_TblCashes));
            // The method groups convert to Action delegates here, which is the same wiring as the
            // two explicit lines above.
            this._TblInvoiceDetails = new EntitySet<TblInvoiceDetail>(attach_TblInvoiceDetails, detach_TblInvoiceDetails);
        }
        
        /// <summary>
        /// The database assigns this identity, and AutoSync.OnInsert reads it back after insert.
        /// Until then it is 0, and children attached before insert copy that 0 through their own
        /// setters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesManID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public int SalesManID
        {
            get
            {
                return this._SalesManID;
            }
            set
            {
                if ((this._SalesManID != value))
                {
                    this.SendPropertyChanging();
                    this._SalesManID = value;
                    this.SendPropertyChanged("SalesManID");
                }
            }
        }
        
        /// <summary>
        /// Required in the database (NOT NULL, up to 250 characters). The setter does not check
        /// either.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesManName", DbType="NVarChar(250) NOT NULL", CanBeNull=false)]
        public string SalesManName
        {
            get
            {
                return this._SalesManName;
            }
            set
            {
                if ((this._SalesManName != value))
                {
                    this.SendPropertyChanging();
                    this._SalesManName = value;
                    this.SendPropertyChanged("SalesManName");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesManTel", DbType="NVarChar(50)")]
        public string SalesManTel
        {
            get
            {
                return this._SalesManTel;
            }
            set
            {
                if ((this._SalesManTel != value))
                {
                    this.SendPropertyChanging();
                    this._SalesManTel = value;
                    this.SendPropertyChanged("SalesManTel");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesManMob", DbType="NVarChar(50)")]
        public string SalesManMob
        {
            get
            {
                return this._SalesManMob;
            }
            set
            {
                if ((this._SalesManMob != value))
                {
                    this.SendPropertyChanging();
                    this._SalesManMob = value;
                    this.SendPropertyChanged("SalesManMob");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesManAddress", DbType="NVarChar(MAX)")]
        public string SalesManAddress
        {
            get
            {
                return this._SalesManAddress;
            }
            set
            {
                if ((this._SalesManAddress != value))
                {
                    this.SendPropertyChanging();
                    this._SalesManAddress = value;
                    this.SendPropertyChanged("SalesManAddress");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateOfStart", DbType="Date")]
        public System.Nullable<System.DateTime> DateOfStart
        {
            get
            {
                return this._DateOfStart;
            }
            set
            {
                if ((this._DateOfStart != value))
                {
                    this.SendPropertyChanging();
                    this._DateOfStart = value;
                    this.SendPropertyChanged("DateOfStart");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateOfEnd", DbType="Date")]
        public System.Nullable<System.DateTime> DateOfEnd
        {
            get
            {
                return this._DateOfEnd;
            }
            set
            {
                if ((this._DateOfEnd != value))
                {
                    this.SendPropertyChanging();
                    this._DateOfEnd = value;
                    this.SendPropertyChanged("DateOfEnd");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_password", DbType="NVarChar(50)")]
        public string password
        {
            get
            {
                return this._password;
            }
            set
            {
                if ((this._password != value))
                {
                    this.SendPropertyChanging();
                    this._password = value;
                    this.SendPropertyChanged("password");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsActive", DbType="Bit NOT NULL")]
        public bool IsActive
        {
            get
            {
                return this._IsActive;
            }
            set
            {
                if ((this._IsActive != value))
                {
                    this.SendPropertyChanging();
                    this._IsActive = value;
                    this.SendPropertyChanged("IsActive");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesManCod", DbType="Int NOT NULL")]
        public int SalesManCod
        {
            get
            {
                return this._SalesManCod;
            }
            set
            {
                if ((this._SalesManCod != value))
                {
                    this.SendPropertyChanging();
                    this._SalesManCod = value;
                    this.SendPropertyChanged("SalesManCod");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesManDescription", DbType="NVarChar(250)")]
        public string SalesManDescription
        {
            get
            {
                return this._SalesManDescription;
            }
            set
            {
                if ((this._SalesManDescription != value))
                {
                    this.SendPropertyChanging();
                    this._SalesManDescription = value;
                    this.SendPropertyChanged("SalesManDescription");
                }
            }
        }
        
        /// <summary>
        /// NOT NULL with a value type, so an unset object writes 0 rather than a missing value.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NationalCod", DbType="BigInt NOT NULL")]
        public long NationalCod
        {
            get
            {
                return this._NationalCod;
            }
            set
            {
                if ((this._NationalCod != value))
                {
                    this.SendPropertyChanging();
                    this._NationalCod = value;
                    this.SendPropertyChanged("NationalCod");
                }
            }
        }
        
        /// <summary>
        /// OtherKey SalesManID names the matching column on TblSalesManShare. There is no
        /// IsForeignKey flag because the key lives on the child.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblSalesMan_TblSalesManShare", Storage="_TblSalesManShares", ThisKey="SalesManID", OtherKey="SalesManID")]
        public EntitySet<TblSalesManShare> TblSalesManShares
        {
            get
            {
                return this._TblSalesManShares;
            }
            set
            {
                // Assign replaces the contents of the existing set rather than swapping the
                // object, so the callbacks wired in the constructor stay attached.
                this._TblSalesManShares.Assign(value);
            }
        }
        
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblSalesMan_TblCash", Storage="_TblCashes", ThisKey="SalesManID", OtherKey="SalesManID")]
        public EntitySet<TblCash> TblCashes
        {
            get
            {
                return this._TblCashes;
            }
            set
            {
                // Same replacement approach as TblSalesManShares: the set keeps its identity and
                // its attach and detach callbacks.
                this._TblCashes.Assign(value);
            }
        }
        
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblSalesMan_TblInvoiceDetail", Storage="_TblInvoiceDetails", ThisKey="SalesManID", OtherKey="SalesManID")]
        public EntitySet<TblInvoiceDetail> TblInvoiceDetails
        {
            get
            {
                return this._TblInvoiceDetails;
            }
            set
            {
                // Same replacement approach as the other two sets.
                this._TblInvoiceDetails.Assign(value);
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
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
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
                
        /// <summary>
        /// Runs when a share is added to TblSalesManShares. It first signals that this parent is
        /// changing, then points the share's TblSalesMan at this object so both ends of the
        /// relation agree.
        /// </summary>
        private void attach_TblSalesManShares(TblSalesManShare entity)
        {
            this.SendPropertyChanging();
            entity.TblSalesMan = this;
        }
        
        /// <summary>
        /// Runs when a share is removed from the set. It clears the share's TblSalesMan so the
        /// share no longer refers to this parent.
        /// </summary>
        private void detach_TblSalesManShares(TblSalesManShare entity)
        {
            this.SendPropertyChanging();
            entity.TblSalesMan = null;
        }
        
        /// <summary>
        /// Same handling as for shares, applied to cash records in TblCashes.
        /// </summary>
        private void attach_TblCashes(TblCash entity)
        {
            this.SendPropertyChanging();
            entity.TblSalesMan = this;
        }
        
        /// <summary>
        /// Counterpart of attach_TblCashes for a cash record leaving the set.
        /// </summary>
        private void detach_TblCashes(TblCash entity)
        {
            this.SendPropertyChanging();
            entity.TblSalesMan = null;
        }

        /// <summary>
        /// Same handling as for shares, applied to invoice details in TblInvoiceDetails.
        /// </summary>
        private void attach_TblInvoiceDetails(TblInvoiceDetail entity)
        {
            this.SendPropertyChanging();
            entity.TblSalesMan = this;
        }

        /// <summary>
        /// Counterpart of attach_TblInvoiceDetails for a detail leaving the set.
        /// </summary>
        private void detach_TblInvoiceDetails(TblInvoiceDetail entity)
        {
            this.SendPropertyChanging();
            entity.TblSalesMan = null;
        }

        /// <summary>
        /// Shared by all TblSalesMan objects and reused for every PropertyChanging event they
        /// raise.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    }
    
    /// <summary>
    /// A row of dbo.TblPayReceiptType. It has no EntityRef or EntitySet, so none of its setters has
    /// a foreign-key guard and there is no relation to keep in step.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblPayReceiptType")]
    public class TblPayReceiptType : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        /// <summary>
        /// Mapped to a BigInt identity. The database assigns it and it is read back after insert.
        /// </summary>
        private long _PayReceiptID;
        
        private string _PayReceiptName;
        
        private int _RefrenceID;
        
        private int _PayReceiptValue;
        
            /// <summary>
            /// Has nothing to wire because there are no relation fields.
            /// </summary>
            public TblPayReceiptType()
            {
            }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PayReceiptID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public long PayReceiptID
        {
            get
            {
                return this._PayReceiptID;
            }
            set
            {
                if ((this._PayReceiptID != value))
                {
                    this.SendPropertyChanging();
                    this._PayReceiptID = value;
                    this.SendPropertyChanged("PayReceiptID");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PayReceiptName", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
        public string PayReceiptName
        {
            get
            {
                return this._PayReceiptName;
            }
            set
            {
                if ((this._PayReceiptName != value))
                {
                    this.SendPropertyChanging();
                    this._PayReceiptName = value;
                    this.SendPropertyChanged("PayReceiptName");
                }
            }
        }
        
        /// <summary>
        /// A plain int column. This mapping declares no relation on it, so setting it has no effect
        /// on any other object.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RefrenceID", DbType="Int NOT NULL")]
        public int RefrenceID
        {
            get
            {
                return this._RefrenceID;
            }
            set
            {
                if ((this._RefrenceID != value))
                {
                    this.SendPropertyChanging();
                    this._RefrenceID = value;
                    this.SendPropertyChanged("RefrenceID");
                }
            }
        }
        
        /// <summary>
        /// Mapped to a NOT NULL int. A new object writes 0 unless this is set.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PayReceiptValue", DbType="Int NOT NULL")]
        public int PayReceiptValue
        {
            get
            {
                return this._PayReceiptValue;
            }
            set
            {
                if ((this._PayReceiptValue != value))
                {
                    this.SendPropertyChanging();
                    this._PayReceiptValue = value;
                    this.SendPropertyChanged("PayReceiptValue");
                }
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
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
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    }
    
    /// <summary>
    /// Maps to dbo.TblAutoGenerateSerialDetails. Each row is a child of TblAutoGenerateSerialMain,
    /// linked through AutoGenerateSerialMainID.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblAutoGenerateSerialDetails")]
    public class TblAutoGenerateSerialDetail : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        private long _AutoGenerateSerialDetailsID;
        
        private long _AutoGenerateSerialMainID;
        
        /// <summary>
        /// A plain BigInt column. No relation to a product is declared in this mapping.
        /// </summary>
        private long _ProductID;
        
        private string _SerialNumber;
        
        /// <summary>
        /// The column name is spelled the same way as the property, so renaming either side breaks
        /// the mapping.
        /// </summary>
        private int _SeiralIndex;
        
        /// <summary>
        /// Holds the parent main row. It starts empty so that AutoGenerateSerialMainID can be set
        /// directly until the parent is loaded or assigned.
        /// </summary>
        private EntityRef<TblAutoGenerateSerialMain> _TblAutoGenerateSerialMain;

        public TblAutoGenerateSerialDetail()
        {
            this._TblAutoGenerateSerialMain = default(EntityRef<TblAutoGenerateSerialMain>);
        }

        /// <summary>
        /// The database assigns this BigInt identity, and it is copied back after insert.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AutoGenerateSerialDetailsID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public long AutoGenerateSerialDetailsID
        {
            get
            {
                return this._AutoGenerateSerialDetailsID;
            }
            set
            {
                if ((this._AutoGenerateSerialDetailsID != value))
                {
                    this.SendPropertyChanging();
                    this._AutoGenerateSerialDetailsID = value;
                    this.SendPropertyChanged("AutoGenerateSerialDetailsID");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AutoGenerateSerialMainID", DbType="BigInt NOT NULL")]
        public long AutoGenerateSerialMainID
        {
            get
            {
                return this._AutoGenerateSerialMainID;
            }
            set
            {
                if ((this._AutoGenerateSerialMainID != value))
                {
                    // Once a parent is loaded or assigned, the key can only move through the
                    // TblAutoGenerateSerialMain property, which copies the parent's ID itself.
                    if (this._TblAutoGenerateSerialMain.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._AutoGenerateSerialMainID = value;
                    this.SendPropertyChanged("AutoGenerateSerialMainID");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductID", DbType="BigInt NOT NULL")]
        public long ProductID
        {
            get
            {
                return this._ProductID;
            }
            set
            {
                if ((this._ProductID != value))
                {
                    this.SendPropertyChanging();
                    this._ProductID = value;
                    this.SendPropertyChanged("ProductID");
                }
            }
        }
        
        /// <summary>
        /// NOT NULL and limited to 50 characters in the database. The setter does not check either.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialNumber", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string SerialNumber
        {
            get
            {
                return this._SerialNumber;
            }
            set
            {
                if ((this._SerialNumber != value))
                {
                    this.SendPropertyChanging();
                    this._SerialNumber = value;
                    this.SendPropertyChanged("SerialNumber");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SeiralIndex", DbType="Int NOT NULL")]
        public int SeiralIndex
        {
            get
            {
                return this._SeiralIndex;
            }
            set
            {
                if ((this._SeiralIndex != value))
                {
                    this.SendPropertyChanging();
                    this._SeiralIndex = value;
                    this.SendPropertyChanged("SeiralIndex");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblAutoGenerateSerialMain_TblAutoGenerateSerialDetail", Storage="_TblAutoGenerateSerialMain", ThisKey="AutoGenerateSerialMainID", OtherKey="AutoGenerateSerialMainID", IsForeignKey=true)]
        public TblAutoGenerateSerialMain TblAutoGenerateSerialMain
        {
            get
            {
                return this._TblAutoGenerateSerialMain.Entity;
            }
            set
            {
                TblAutoGenerateSerialMain previousValue = this._TblAutoGenerateSerialMain.Entity;
                // The body runs on a real change, or on the first assignment to a reference that
                // has never been loaded or assigned.
                if (((previousValue != value) 
                            || (this._TblAutoGenerateSerialMain.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // Suppose the detail moves from main A to main B. Clearing the reference
                        // first means A's detach callback, which sets this property to null, meets
                        // previousValue null and exits at once.
                        this._TblAutoGenerateSerialMain.Entity = null;
                        previousValue.TblAutoGenerateSerialDetails.Remove(this);
                    }
                    // Set before calling B's Add, so B's attach callback, which assigns this
                    // property to B, finds the value unchanged and exits.
                    this._TblAutoGenerateSerialMain.Entity = value;
                    if ((value != null))
                    {
                        value.TblAutoGenerateSerialDetails.Add(this);
                        // Copies the parent's key straight into the field, for example 12 from
                        // main B. Going through the property setter would throw, because the
                        // reference is now assigned.
                        this._AutoGenerateSerialMainID = value.AutoGenerateSerialMainID;
                    }
                    else
                    {
                        // Clearing the parent leaves the key at 0.
                        this._AutoGenerateSerialMainID = default(long);
                    }
                    this.SendPropertyChanged("TblAutoGenerateSerialMain");
                }
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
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
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Shared by all TblAutoGenerateSerialDetail objects for their PropertyChanging events.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    }
    
    /// <summary>
    /// A row of dbo.TblAutoGenerateSerialMain. It is the parent of serial detail rows and the child
    /// of both TblSerialMain, through SerialMainID, and TblInvoice, through InvoiceID.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblAutoGenerateSerialMain")]
    public class TblAutoGenerateSerialMain : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        private long _AutoGenerateSerialMainID;
        
        /// <summary>
        /// Mapped to DateTime2, so the time of day is kept. DateOfCreate is mapped to Date, so only
        /// its calendar day reaches the column.
        /// </summary>
        private System.DateTime _LastDateOfPrint;
        
        private long _InvoiceID;
        
        private System.DateTime _DateOfCreate;
        
        private long _SerialMainID;
        
        /// <summary>
        /// TinyInt maps to byte, which holds 0 to 255.
        /// </summary>
        private byte _Recycle;
        
        private EntitySet<TblAutoGenerateSerialDetail> _TblAutoGenerateSerialDetails;
        
        /// <summary>
        /// Holds the parent serial row. A separate EntityRef guards each foreign key, so
        /// SerialMainID and InvoiceID are locked independently.
        /// </summary>
        private EntityRef<TblSerialMain> _TblSerialMain;

        private EntityRef<TblInvoice> _TblInvoice;

        public TblAutoGenerateSerialMain()
        {
            // Wires the detail set so that adding or removing a detail runs the callbacks at the
            // end of this class.
            this._TblAutoGenerateSerialDetails = new EntitySet<TblAutoGenerateSerialDetail>(new Action<TblAutoGenerateSerialDetail>(this.attach_TblAutoGenerateSerialDetails), new Action<TblAutoGenerateSerialDetail>(this.detach_TblAutoGenerateSerialDetails));
            // Both references start empty, leaving SerialMainID and InvoiceID free to set directly
            // until each reference is first loaded or assigned.
            this._TblSerialMain = default(EntityRef<TblSerialMain>);
            this._TblInvoice = default(EntityRef<TblInvoice>);
        }
        
        /// <summary>
        /// The database assigns this identity on insert. Details attached before insert take the
        /// value this property holds at the moment they attach.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AutoGenerateSerialMainID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public long AutoGenerateSerialMainID
        {
            get
            {
                return this._AutoGenerateSerialMainID;
            }
            set
            {
                if ((this._AutoGenerateSerialMainID != value))
                {
                    this.SendPropertyChanging();
                    this._AutoGenerateSerialMainID = value;
                    this.SendPropertyChanged("AutoGenerateSerialMainID");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastDateOfPrint", DbType="DateTime2 NOT NULL")]
        public System.DateTime LastDateOfPrint
        {
            get
            {
                return this._LastDateOfPrint;
            }
            set
            {
                if ((this._LastDateOfPrint != value))
                {
                    this.SendPropertyChanging();
                    this._LastDateOfPrint = value;
                    this.SendPropertyChanged("LastDateOfPrint");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceID", DbType="BigInt NOT NULL")]
        public long InvoiceID
        {
            get
            {
                return this._InvoiceID;
            }
            set
            {
                if ((this._InvoiceID != value))
                {
                    // Guarded by the TblInvoice reference only. A loaded TblSerialMain does not
                    // block this setter.
                    if (this._TblInvoice.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._InvoiceID = value;
                    this.SendPropertyChanged("InvoiceID");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateOfCreate", DbType="Date NOT NULL")]
        public System.DateTime DateOfCreate
        {
            get
            {
                return this._DateOfCreate;
            }
            set
            {
                if ((this._DateOfCreate != value))
                {
                    this.SendPropertyChanging();
                    this._DateOfCreate = value;
                    this.SendPropertyChanged("DateOfCreate");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialMainID", DbType="BigInt NOT NULL")]
        public long SerialMainID
        {
            get
            {
                return this._SerialMainID;
            }
            set
            {
                if ((this._SerialMainID != value))
                {
                    // Guarded by the TblSerialMain reference only. It throws once that reference
                    // is loaded or assigned, whatever the state of TblInvoice.
                    if (this._TblSerialMain.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._SerialMainID = value;
                    this.SendPropertyChanged("SerialMainID");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Recycle", DbType="TinyInt NOT NULL")]
        public byte Recycle
        {
            get
            {
                return this._Recycle;
            }
            set
            {
                if ((this._Recycle != value))
                {
                    this.SendPropertyChanging();
                    this._Recycle = value;
                    this.SendPropertyChanged("Recycle");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblAutoGenerateSerialMain_TblAutoGenerateSerialDetail", Storage="_TblAutoGenerateSerialDetails", ThisKey="AutoGenerateSerialMainID", OtherKey="AutoGenerateSerialMainID")]
        public EntitySet<TblAutoGenerateSerialDetail> TblAutoGenerateSerialDetails
        {
            get
            {
                return this._TblAutoGenerateSerialDetails;
            }
            set
            {
                // Replaces the contents while keeping the same set, so the attach and detach
                // callbacks still fire for the details.
                this._TblAutoGenerateSerialDetails.Assign(value);
            }
        }
        
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblSerialMain_TblAutoGenerateSerialMain", Storage="_TblSerialMain", ThisKey="SerialMainID", OtherKey="SerialMainID", IsForeignKey=true)]
        public TblSerialMain TblSerialMain
        {
            get
            {
                return this._TblSerialMain.Entity;
            }
            set
            {
                // Uses the same sequence as the detail's parent setter, applied to the serial
                // side: unhook from the old parent, store the new one, add to its
                // TblAutoGenerateSerialMains, then copy its SerialMainID.
                TblSerialMain previousValue = this._TblSerialMain.Entity;
                if (((previousValue != value) 
                            || (this._TblSerialMain.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // Cleared before calling Remove, so a nested reset of this property during
                        // the removal finds nothing left to undo.
                        this._TblSerialMain.Entity = null;
                        previousValue.TblAutoGenerateSerialMains.Remove(this);
                    }
                    this._TblSerialMain.Entity = value;
                    if ((value != null))
                    {
                        value.TblAutoGenerateSerialMains.Add(this);
                        // Written to the field directly because the SerialMainID setter would
                        // throw now that the reference is assigned.
                        this._SerialMainID = value.SerialMainID;
                    }
                    else
                    {
                        // Detaching from the serial parent sets the key to 0.
                        this._SerialMainID = default(long);
                    }
                    this.SendPropertyChanged("TblSerialMain");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblInvoice_TblAutoGenerateSerialMain", Storage="_TblInvoice", ThisKey="InvoiceID", OtherKey="InvoiceID", IsForeignKey=true)]
        public TblInvoice TblInvoice
        {
            get
            {
                return this._TblInvoice.Entity;
            }
            set
            {
                // Works like the TblSerialMain setter, applied to the invoice side and to
                // InvoiceID.
                TblInvoice previousValue = this._TblInvoice.Entity;
                if (((previousValue != value) 
                            || (this._TblInvoice.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // Cleared before calling Remove, so a nested reset of this property during
                        // the removal finds nothing left to undo.
                        this._TblInvoice.Entity = null;
                        previousValue.TblAutoGenerateSerialMains.Remove(this);
                    }
                    this._TblInvoice.Entity = value;
                    if ((value != null))
                    {
                        value.TblAutoGenerateSerialMains.Add(this);
                        // Copies the invoice key into the field without going through the guarded
                        // InvoiceID setter.
                        this._InvoiceID = value.InvoiceID;
                    }
                    else
                    {
                        // Detaching from any invoice sets InvoiceID to 0.
                        this._InvoiceID = default(long);
                    }
                    this.SendPropertyChanged("TblInvoice");
                }
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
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
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
                
        /// <summary>
        /// Runs when a detail is added to TblAutoGenerateSerialDetails. Setting the detail's
        /// reference to this object runs the detail's setter. That setter unhooks the detail from
        /// any previous main and copies this object's AutoGenerateSerialMainID into it, so adding
        /// to the set is enough to set the child's key.
        /// </summary>
        private void attach_TblAutoGenerateSerialDetails(TblAutoGenerateSerialDetail entity)
        {
            this.SendPropertyChanging();
            entity.TblAutoGenerateSerialMain = this;
        }
        
        /// <summary>
        /// Runs when a detail is removed from the set. Setting its reference to null makes the
        /// detail's setter clear the reference and reset its AutoGenerateSerialMainID to 0.
        /// </summary>
        private void detach_TblAutoGenerateSerialDetails(TblAutoGenerateSerialDetail entity)
        {
            this.SendPropertyChanging();
            entity.TblAutoGenerateSerialMain = null;
        }

        /// <summary>
        /// Shared by all TblAutoGenerateSerialMain objects for their PropertyChanging events.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    }
}
