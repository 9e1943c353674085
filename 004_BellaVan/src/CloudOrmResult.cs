/*
 * Maps two database tables to change-tracking entity classes for LINQ to SQL, with each Column
 * attribute tying a property to a column through its backing field. Every property setter does
 * nothing when the value is unchanged. Otherwise it raises PropertyChanging before writing the
 * field and PropertyChanged after, so a listener can capture the old value first. Each foreign-key
 * scalar is paired with an EntityRef, and once that reference holds an entity the raw key can no
 * longer be set directly. Association setters keep both sides consistent: they detach the row from
 * the old parent's child collection, attach it to the new one, and copy the parent's key into the
 * field.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace BellaVan;

/// <summary>
/// Binds this class to dbo.TblInvoiceDetails; each instance stands for one row, keyed by
/// InvoiceDetailsID.
/// </summary>
[Table(Name = "dbo.TblInvoiceDetails")]
public class TblInvoiceDetail : INotifyPropertyChanging, INotifyPropertyChanged
{
    /// <summary>
    /// One shared instance with an empty property name is reused for every changing notification,
    /// so that event never says which property is about to change and costs no allocation.
    /// </summary>
    private static readonly PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

    /// <summary>
    /// Column attributes name these fields through Storage, so LINQ to SQL reads and writes them
    /// directly when it loads rows, bypassing the setters and their events.
    /// </summary>
    private long _InvoiceID;
    private long _InvoiceDetailsID;
    private long _ProductID;
    private decimal _Quantity;
    private decimal _UnitPrice;
    private decimal _TotalAmount;
    private decimal _DiscountAmount;
    private decimal _DiscountPercent;
    private int _SalesManID;
    private int _RepositoryID;
    private decimal? _Quantity2;
    private decimal? _Quantity3;
    private string _RowDescription;
    private DateTime? _DateOfTsv;
    private decimal _TotalAmountTaxDiscount;
    private decimal _TaxCityPercent;
    private decimal _TaxCityAmount;
    private decimal _TaxPercent;
    private decimal _TaxAmount;
    private int _FactoryID;
    /// <summary>
    /// Each EntityRef holds the related parent row for one foreign key field above. Its default
    /// state has no loaded or assigned entity, so HasLoadedOrAssignedValue starts false.
    /// </summary>
    private EntityRef<TblFactory> _TblFactory;
    private EntityRef<TblRepository> _TblRepository;
    private EntityRef<TblSalesMan> _TblSalesMan;
    private EntityRef<TblProduct> _TblProduct;
    private EntityRef<TblInvoice> _TblInvoice;

    public event PropertyChangingEventHandler PropertyChanging;
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Sets every reference to its default, empty state, matching the field defaults; the key
    /// setters stay writable until a reference is loaded or assigned.
    /// </summary>
    public TblInvoiceDetail()
    {
        _TblFactory = default(EntityRef<TblFactory>);
        _TblRepository = default(EntityRef<TblRepository>);
        _TblSalesMan = default(EntityRef<TblSalesMan>);
        _TblProduct = default(EntityRef<TblProduct>);
        _TblInvoice = default(EntityRef<TblInvoice>);
    }

    /// <summary>
    /// Foreign key to the invoice row; it is kept in step with the TblInvoice association below.
    /// </summary>
    [Column(Storage = "_InvoiceID", DbType = "BigInt NOT NULL")]
    public long InvoiceID
    {
        get { return _InvoiceID; }
        set
        {
            // Equal values return early, so re-assigning the same key raises no events and skips
            // the association check.
            if (_InvoiceID == value)
                return;
            // Once the invoice entity is loaded or assigned, the key may only change by assigning
            // TblInvoice; changing it here would let the key and the referenced entity disagree,
            // so it throws.
            if (_TblInvoice.HasLoadedOrAssignedValue)
                throw new ForeignKeyReferenceAlreadyHasValueException();
            // Changing is raised before the write so a tracker can still read the old value.
            SendPropertyChanging();
            _InvoiceID = value;
            SendPropertyChanged("InvoiceID");
        }
    }

    /// <summary>
    /// Identity primary key: the database generates it, and AutoSync.OnInsert copies the generated
    /// value back into this property after an insert.
    /// </summary>
    [Column(Storage = "_InvoiceDetailsID", AutoSync = AutoSync.OnInsert, DbType = "BigInt NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
    public long InvoiceDetailsID
    {
        get { return _InvoiceDetailsID; }
        set
        {
            if (_InvoiceDetailsID == value)
                return;
            SendPropertyChanging();
            _InvoiceDetailsID = value;
            SendPropertyChanged("InvoiceDetailsID");
        }
    }

    /// <summary>
    /// Same guard as InvoiceID, tied to the TblProduct reference.
    /// </summary>
    [Column(Storage = "_ProductID", DbType = "BigInt NOT NULL")]
    public long ProductID
    {
        get { return _ProductID; }
        set
        {
            if (_ProductID == value)
                return;
            if (_TblProduct.HasLoadedOrAssignedValue)
                throw new ForeignKeyReferenceAlreadyHasValueException();
            SendPropertyChanging();
            _ProductID = value;
            SendPropertyChanged("ProductID");
        }
    }

    /// <summary>
    /// Money columns map to decimal; these plain value columns have no association, so the setter
    /// only compares, notifies and stores.
    /// </summary>
    [Column(Storage = "_Quantity", DbType = "Money NOT NULL")]
    public decimal Quantity
    {
        get { return _Quantity; }
        set
        {
            if (_Quantity == value)
                return;
            SendPropertyChanging();
            _Quantity = value;
            SendPropertyChanged("Quantity");
        }
    }

    [Column(Storage = "_UnitPrice", DbType = "Money NOT NULL")]
    public decimal UnitPrice
    {
        get { return _UnitPrice; }
        set
        {
            if (_UnitPrice == value)
                return;
            SendPropertyChanging();
            _UnitPrice = value;
            SendPropertyChanged("UnitPrice");
        }
    }

    [Column(Storage = "_TotalAmount", DbType = "Money NOT NULL")]
    public decimal TotalAmount
    {
        get { return _TotalAmount; }
        set
        {
            if (_TotalAmount == value)
                return;
            SendPropertyChanging();
            _TotalAmount = value;
            SendPropertyChanged("TotalAmount");
        }
    }

    [Column(Storage = "_DiscountAmount", DbType = "Money NOT NULL")]
    public decimal DiscountAmount
    {
        get { return _DiscountAmount; }
        set
        {
            if (_DiscountAmount == value)
                return;
            SendPropertyChanging();
            _DiscountAmount = value;
            SendPropertyChanged("DiscountAmount");
        }
    }

    /// <summary>
    /// SmallMoney keeps four decimal places in a narrower range than Money, so percentages are
    /// stored with at most four fractional digits.
    /// </summary>
    [Column(Storage = "_DiscountPercent", DbType = "SmallMoney NOT NULL")]
    public decimal DiscountPercent
    {
        get { return _DiscountPercent; }
        set
        {
            if (_DiscountPercent == value)
                return;
            SendPropertyChanging();
            _DiscountPercent = value;
            SendPropertyChanged("DiscountPercent");
        }
    }

    /// <summary>
    /// The int key is guarded by the TblSalesMan reference in the same way as the other foreign
    /// keys.
    /// </summary>
    [Column(Storage = "_SalesManID", DbType = "Int NOT NULL")]
    public int SalesManID
    {
        get { return _SalesManID; }
        set
        {
            if (_SalesManID == value)
                return;
            if (_TblSalesMan.HasLoadedOrAssignedValue)
                throw new ForeignKeyReferenceAlreadyHasValueException();
            SendPropertyChanging();
            _SalesManID = value;
            SendPropertyChanged("SalesManID");
        }
    }

    /// <summary>
    /// Guarded by the TblRepository reference; it changes freely only while no repository entity is
    /// attached.
    /// </summary>
    [Column(Storage = "_RepositoryID", DbType = "Int NOT NULL")]
    public int RepositoryID
    {
        get { return _RepositoryID; }
        set
        {
            if (_RepositoryID == value)
                return;
            if (_TblRepository.HasLoadedOrAssignedValue)
                throw new ForeignKeyReferenceAlreadyHasValueException();
            SendPropertyChanging();
            _RepositoryID = value;
            SendPropertyChanged("RepositoryID");
        }
    }

    /// <summary>
    /// Nullable column; lifted equality treats null == null as equal, but null against 0 as
    /// different, so going from null to 0 raises both events.
    /// </summary>
    [Column(Storage = "_Quantity2", DbType = "Money")]
    public decimal? Quantity2
    {
        get { return _Quantity2; }
        set
        {
            if (_Quantity2 == value)
                return;
            SendPropertyChanging();
            _Quantity2 = value;
            SendPropertyChanged("Quantity2");
        }
    }

    [Column(Storage = "_Quantity3", DbType = "Money")]
    public decimal? Quantity3
    {
        get { return _Quantity3; }
        set
        {
            if (_Quantity3 == value)
                return;
            SendPropertyChanging();
            _Quantity3 = value;
            SendPropertyChanged("Quantity3");
        }
    }

    /// <summary>
    /// String == compares contents, so an equal new string is ignored, while null and an empty
    /// string count as different and trigger a change.
    /// </summary>
    [Column(Storage = "_RowDescription", DbType = "NVarChar(MAX)")]
    public string RowDescription
    {
        get { return _RowDescription; }
        set
        {
            if (_RowDescription == value)
                return;
            SendPropertyChanging();
            _RowDescription = value;
            SendPropertyChanged("RowDescription");
        }
    }

    /// <summary>
    /// Nullable date column; assigning the same date or null again is ignored by the lifted
    /// comparison.
    /// </summary>
    [Column(Storage = "_DateOfTsv", DbType = "DateTime")]
    public DateTime? DateOfTsv
    {
        get { return _DateOfTsv; }
        set
        {
            if (_DateOfTsv == value)
                return;
            SendPropertyChanging();
            _DateOfTsv = value;
            SendPropertyChanged("DateOfTsv");
        }
    }

    /// <summary>
    /// Stored as given; nothing here recalculates it from the amounts, percentages or taxes.
    /// </summary>
    [Column(Storage = "_TotalAmountTaxDiscount", DbType = "Money NOT NULL")]
    public decimal TotalAmountTaxDiscount
    {
        get { return _TotalAmountTaxDiscount; }
        set
        {
            if (_TotalAmountTaxDiscount == value)
                return;
            SendPropertyChanging();
            _TotalAmountTaxDiscount = value;
            SendPropertyChanged("TotalAmountTaxDiscount");
        }
    }

    [Column(Storage = "_TaxCityPercent", DbType = "SmallMoney NOT NULL")]
    public decimal TaxCityPercent
    {
        get { return _TaxCityPercent; }
        set
        {
            if (_TaxCityPercent == value)
                return;
            SendPropertyChanging();
            _TaxCityPercent = value;
            SendPropertyChanged("TaxCityPercent");
        }
    }

    [Column(Storage = "_TaxCityAmount", DbType = "Money NOT NULL")]
    public decimal TaxCityAmount
    {
        get { return _TaxCityAmount; }
        set
        {
            if (_TaxCityAmount == value)
                return;
            SendPropertyChanging();
            _TaxCityAmount = value;
            SendPropertyChanged("TaxCityAmount");
        }
    }

    [Column(Storage = "_TaxPercent", DbType = "SmallMoney NOT NULL")]
    public decimal TaxPercent
    {
        get { return _TaxPercent; }
        set
        {
            if (_TaxPercent == value)
                return;
            SendPropertyChanging();
            _TaxPercent = value;
            SendPropertyChanged("TaxPercent");
        }
    }

    [Column(Storage = "_TaxAmount", DbType = "Money NOT NULL")]
    public decimal TaxAmount
    {
        get { return _TaxAmount; }
        set
        {
            if (_TaxAmount == value)
                return;
            SendPropertyChanging();
            _TaxAmount = value;
            SendPropertyChanged("TaxAmount");
        }
    }

    /// <summary>
    /// Foreign key to the factory row, locked once TblFactory is loaded or assigned.
    /// </summary>
    [Column(Storage = "_FactoryID", DbType = "Int NOT NULL")]
    public int FactoryID
    {
        get { return _FactoryID; }
        set
        {
            if (_FactoryID == value)
                return;
            if (_TblFactory.HasLoadedOrAssignedValue)
                throw new ForeignKeyReferenceAlreadyHasValueException();
            SendPropertyChanging();
            _FactoryID = value;
            SendPropertyChanged("FactoryID");
        }
    }

    /// <summary>
    /// IsForeignKey marks this side as holding FactoryID; assigning an entity here is how the key
    /// should be changed once the reference is in use.
    /// </summary>
    [Association(Name = "TblFactory_TblInvoiceDetail", Storage = "_TblFactory", ThisKey = "FactoryID", OtherKey = "FactoryID", IsForeignKey = true)]
    public TblFactory TblFactory
    {
        get { return _TblFactory.Entity; }
        set
        {
            // The early return needs both the same entity and an existing value, so assigning null
            // to a fresh row still runs through, marks the reference assigned and sets FactoryID
            // to 0.
            TblFactory previous = _TblFactory.Entity;
            if (previous == value && _TblFactory.HasLoadedOrAssignedValue)
                return;
            SendPropertyChanging();
            if (previous != null)
            {
                // The link is cleared before removing this row from the old parent's collection,
                // so during that removal this row no longer points at the old parent.
                _TblFactory.Entity = null;
                previous.TblInvoiceDetails.Remove(this);
            }
            _TblFactory.Entity = value;
            if (value != null)
            {
                // The key is written to the field, not the FactoryID property, because that setter
                // would now throw, since the reference has an assigned value; no FactoryID change
                // event is raised.
                value.TblInvoiceDetails.Add(this);
                _FactoryID = value.FactoryID;
            }
            else
            {
                // Detaching leaves the key at 0 rather than the old parent's ID.
                _FactoryID = 0;
            }
            // Only the association name is reported as changed, even though FactoryID changed too.
            SendPropertyChanged("TblFactory");
        }
    }

    /// <summary>
    /// Same pattern as TblFactory, keeping RepositoryID and the repository's TblInvoiceDetails
    /// collection in step with this reference.
    /// </summary>
    [Association(Name = "TblRepository_TblInvoiceDetail", Storage = "_TblRepository", ThisKey = "RepositoryID", OtherKey = "RepositoryID", IsForeignKey = true)]
    public TblRepository TblRepository
    {
        get { return _TblRepository.Entity; }
        set
        {
            TblRepository previous = _TblRepository.Entity;
            if (previous == value && _TblRepository.HasLoadedOrAssignedValue)
                return;
            SendPropertyChanging();
            if (previous != null)
            {
                _TblRepository.Entity = null;
                previous.TblInvoiceDetails.Remove(this);
            }
            _TblRepository.Entity = value;
            if (value != null)
            {
                value.TblInvoiceDetails.Add(this);
                _RepositoryID = value.RepositoryID;
            }
            else
            {
                _RepositoryID = 0;
            }
            SendPropertyChanged("TblRepository");
        }
    }

    /// <summary>
    /// Same pattern, syncing SalesManID with the assigned salesman and that entity's
    /// TblInvoiceDetails collection.
    /// </summary>
    [Association(Name = "TblSalesMan_TblInvoiceDetail", Storage = "_TblSalesMan", ThisKey = "SalesManID", OtherKey = "SalesManID", IsForeignKey = true)]
    public TblSalesMan TblSalesMan
    {
        get { return _TblSalesMan.Entity; }
        set
        {
            TblSalesMan previous = _TblSalesMan.Entity;
            if (previous == value && _TblSalesMan.HasLoadedOrAssignedValue)
                return;
            SendPropertyChanging();
            if (previous != null)
            {
                _TblSalesMan.Entity = null;
                previous.TblInvoiceDetails.Remove(this);
            }
            _TblSalesMan.Entity = value;
            if (value != null)
            {
                value.TblInvoiceDetails.Add(this);
                _SalesManID = value.SalesManID;
            }
            else
            {
                _SalesManID = 0;
            }
            SendPropertyChanged("TblSalesMan");
        }
    }

    /// <summary>
    /// Same pattern for the product; the key is a long, so clearing it writes 0L.
    /// </summary>
    [Association(Name = "TblProduct_TblInvoiceDetail", Storage = "_TblProduct", ThisKey = "ProductID", OtherKey = "ProductID", IsForeignKey = true)]
    public TblProduct TblProduct
    {
        get { return _TblProduct.Entity; }
        set
        {
            TblProduct previous = _TblProduct.Entity;
            if (previous == value && _TblProduct.HasLoadedOrAssignedValue)
                return;
            SendPropertyChanging();
            if (previous != null)
            {
                _TblProduct.Entity = null;
                previous.TblInvoiceDetails.Remove(this);
            }
            _TblProduct.Entity = value;
            if (value != null)
            {
                value.TblInvoiceDetails.Add(this);
                _ProductID = value.ProductID;
            }
            else
            {
                _ProductID = 0L;
            }
            SendPropertyChanged("TblProduct");
        }
    }

    /// <summary>
    /// Same pattern for the owning invoice; moving a row to another invoice removes it from the old
    /// invoice's collection and adds it to the new one, updating InvoiceID.
    /// </summary>
    [Association(Name = "TblInvoice_TblInvoiceDetail", Storage = "_TblInvoice", ThisKey = "InvoiceID", OtherKey = "InvoiceID", IsForeignKey = true)]
    public TblInvoice TblInvoice
    {
        get { return _TblInvoice.Entity; }
        set
        {
            TblInvoice previous = _TblInvoice.Entity;
            if (previous == value && _TblInvoice.HasLoadedOrAssignedValue)
                return;
            SendPropertyChanging();
            if (previous != null)
            {
                _TblInvoice.Entity = null;
                previous.TblInvoiceDetails.Remove(this);
            }
            _TblInvoice.Entity = value;
            if (value != null)
            {
                value.TblInvoiceDetails.Add(this);
                _InvoiceID = value.InvoiceID;
            }
            else
            {
                _InvoiceID = 0L;
            }
            SendPropertyChanged("TblInvoice");
        }
    }

    /// <summary>
    /// Virtual so a subclass can change notification; with no subscribers the null-conditional call
    /// does nothing.
    /// </summary>
    protected virtual void SendPropertyChanging()
    {
        PropertyChanging?.Invoke(this, emptyChangingEventArgs);
    }

    /// <summary>
    /// Unlike the changing event, each call allocates fresh arguments carrying the property name
    /// passed by the setter.
    /// </summary>
    protected virtual void SendPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

/// <summary>
/// Binds this class to dbo.TblMainDocument, using the same notification pattern with a single
/// association to TblStore.
/// </summary>
[Table(Name = "dbo.TblMainDocument")]
public class TblMainDocument : INotifyPropertyChanging, INotifyPropertyChanged
{
    /// <summary>
    /// Shared empty-name arguments, as in TblInvoiceDetail; changing notifications do not identify
    /// the property.
    /// </summary>
    private static readonly PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

    private long _MainDocumentID;
    /// <summary>
    /// RefrenceID, CustomerID and BankID have no EntityRef here, so their setters have no guard and
    /// may change at any time.
    /// </summary>
    private int _RefrenceID;
    /// <summary>
    /// TinyInt maps to byte, so values run from 0 to 255.
    /// </summary>
    private byte _Recycle;
    private long _CustomerID;
    private long _BankID;
    private long _DocumentSerialNumber;
    private int _StoreID;
    private EntityRef<TblStore> _TblStore;

    public event PropertyChangingEventHandler PropertyChanging;
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Leaves the store reference empty, so StoreID can be set directly until a store is loaded or
    /// assigned.
    /// </summary>
    public TblMainDocument()
    {
        _TblStore = default(EntityRef<TblStore>);
    }

    /// <summary>
    /// Identity key produced by the database and copied back after insert.
    /// </summary>
    [Column(Storage = "_MainDocumentID", AutoSync = AutoSync.OnInsert, DbType = "BigInt NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
    public long MainDocumentID
    {
        get { return _MainDocumentID; }
        set
        {
            if (_MainDocumentID == value)
                return;
            SendPropertyChanging();
            _MainDocumentID = value;
            SendPropertyChanged("MainDocumentID");
        }
    }

    [Column(Storage = "_RefrenceID", DbType = "Int NOT NULL")]
    public int RefrenceID
    {
        get { return _RefrenceID; }
        set
        {
            if (_RefrenceID == value)
                return;
            SendPropertyChanging();
            _RefrenceID = value;
            SendPropertyChanged("RefrenceID");
        }
    }

    [Column(Storage = "_Recycle", DbType = "TinyInt NOT NULL")]
    public byte Recycle
    {
        get { return _Recycle; }
        set
        {
            if (_Recycle == value)
                return;
            SendPropertyChanging();
            _Recycle = value;
            SendPropertyChanged("Recycle");
        }
    }

    [Column(Storage = "_CustomerID", DbType = "BigInt NOT NULL")]
    public long CustomerID
    {
        get { return _CustomerID; }
        set
        {
            if (_CustomerID == value)
                return;
            SendPropertyChanging();
            _CustomerID = value;
            SendPropertyChanged("CustomerID");
        }
    }

    [Column(Storage = "_BankID", DbType = "BigInt NOT NULL")]
    public long BankID
    {
        get { return _BankID; }
        set
        {
            if (_BankID == value)
                return;
            SendPropertyChanging();
            _BankID = value;
            SendPropertyChanged("BankID");
        }
    }

    /// <summary>
    /// An ordinary column; the database does not generate it, unlike MainDocumentID.
    /// </summary>
    [Column(Storage = "_DocumentSerialNumber", DbType = "BigInt NOT NULL")]
    public long DocumentSerialNumber
    {
        get { return _DocumentSerialNumber; }
        set
        {
            if (_DocumentSerialNumber == value)
                return;
            SendPropertyChanging();
            _DocumentSerialNumber = value;
            SendPropertyChanged("DocumentSerialNumber");
        }
    }

    [Column(Storage = "_StoreID", DbType = "Int NOT NULL")]
    public int StoreID
    {
        get { return _StoreID; }
        set
        {
            if (_StoreID == value)
                return;
            // Locked once TblStore is loaded or assigned; the key must then change by assigning
            // the store.
            if (_TblStore.HasLoadedOrAssignedValue)
                throw new ForeignKeyReferenceAlreadyHasValueException();
            SendPropertyChanging();
            _StoreID = value;
            SendPropertyChanged("StoreID");
        }
    }

    /// <summary>
    /// Keeps StoreID and the store's TblMainDocuments collection consistent with the assigned
    /// store.
    /// </summary>
    [Association(Name = "TblStore_TblMainDocument", Storage = "_TblStore", ThisKey = "StoreID", OtherKey = "StoreID", IsForeignKey = true)]
    public TblStore TblStore
    {
        get { return _TblStore.Entity; }
        set
        {
            TblStore previous = _TblStore.Entity;
            // As with the invoice-detail associations, assigning null to a never-assigned
            // reference still proceeds and sets StoreID to 0.
            if (previous == value && _TblStore.HasLoadedOrAssignedValue)
                return;
            SendPropertyChanging();
            if (previous != null)
            {
                _TblStore.Entity = null;
                // The reference is cleared before leaving the old store's collection, then this
                // row is added to the new store's collection.
                previous.TblMainDocuments.Remove(this);
            }
            _TblStore.Entity = value;
            if (value != null)
            {
                value.TblMainDocuments.Add(this);
                // The key is copied straight into the field because the StoreID setter would throw
                // once the reference is assigned.
                _StoreID = value.StoreID;
            }
            else
            {
                _StoreID = 0;
            }
            SendPropertyChanged("TblStore");
        }
    }

    /// <summary>
    /// Invoked before every field write; with no handlers attached, nothing happens.
    /// </summary>
    protected virtual void SendPropertyChanging()
    {
        PropertyChanging?.Invoke(this, emptyChangingEventArgs);
    }

    /// <summary>
    /// Raised after the write with the name supplied by each setter, which is the association name
    /// for association setters.
    /// </summary>
    protected virtual void SendPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
