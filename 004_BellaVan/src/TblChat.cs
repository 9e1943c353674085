/*
 * Maps a row of the chat table to an object that LINQ to SQL can track, insert and update. It has
 * no associations: LinkWithChatID and DepartmentID are plain values here, with no navigation
 * property. Every setter first compares the new value with the stored one. Only when they differ
 * does it raise PropertyChanging, store the value and then raise PropertyChanged with the
 * property's name, so the change tracker can record the original values before they change.
 */
namespace BellaVan
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// A message of the support chat, kept locally. LINQ to SQL mapping of dbo.TblChat, like its neighbours.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblChat")]
    public partial class TblChat : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// A single static args object with an empty name is reused for every PropertyChanging
        /// notice. An empty name means the whole object may be changing.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private long _ChatID;
        private int _DepartmentID;
        private string _ChatHeader;
        private byte _Status;
        private string _SerialNumber;
        private byte _ChatType;
        private long _LinkWithChatID;
        private string _ChatContent;
        /// <summary>
        /// Nullable, so a chat row can have no timestamp, which matches the DbType of DateTime
        /// without NOT NULL.
        /// </summary>
        private System.Nullable<System.DateTime> _DateTime;

        public TblChat()
        {
        }

        /// <summary>
        /// Identity key filled by the database. After an insert, AutoSync.OnInsert copies it back,
        /// so before that a new TblChat keeps ChatID 0 unless it is set.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChatID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public long ChatID
        {
            get { return this._ChatID; }
            set
            {
                if ((this._ChatID != value))
                {
                    this.SendPropertyChanging();
                    this._ChatID = value;
                    this.SendPropertyChanged("ChatID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DepartmentID", DbType="Int NOT NULL")]
        public int DepartmentID
        {
            get { return this._DepartmentID; }
            set
            {
                if ((this._DepartmentID != value))
                {
                    this.SendPropertyChanging();
                    this._DepartmentID = value;
                    this.SendPropertyChanged("DepartmentID");
                }
            }
        }

        /// <summary>
        /// Strings compare by value in the setter, so assigning equal text raises no events. The
        /// setter checks neither length nor null, even though the column is declared NOT NULL with
        /// at most 500 characters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChatHeader", DbType="NVarChar(500) NOT NULL", CanBeNull=false)]
        public string ChatHeader
        {
            get { return this._ChatHeader; }
            set
            {
                if ((this._ChatHeader != value))
                {
                    this.SendPropertyChanging();
                    this._ChatHeader = value;
                    this.SendPropertyChanged("ChatHeader");
                }
            }
        }

        /// <summary>
        /// Status and ChatType are TinyInt columns held as byte, so they take values from 0 to 255.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="TinyInt NOT NULL")]
        public byte Status
        {
            get { return this._Status; }
            set
            {
                if ((this._Status != value))
                {
                    this.SendPropertyChanging();
                    this._Status = value;
                    this.SendPropertyChanged("Status");
                }
            }
        }

        /// <summary>
        /// There is no CanBeNull=false here, so unlike ChatHeader this column may hold null.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialNumber", DbType="VarChar(30)")]
        public string SerialNumber
        {
            get { return this._SerialNumber; }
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChatType", DbType="TinyInt NOT NULL")]
        public byte ChatType
        {
            get { return this._ChatType; }
            set
            {
                if ((this._ChatType != value))
                {
                    this.SendPropertyChanging();
                    this._ChatType = value;
                    this.SendPropertyChanged("ChatType");
                }
            }
        }

        /// <summary>
        /// A BigInt NOT NULL column has no null state, so a new chat holds 0 here unless it is set.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LinkWithChatID", DbType="BigInt NOT NULL")]
        public long LinkWithChatID
        {
            get { return this._LinkWithChatID; }
            set
            {
                if ((this._LinkWithChatID != value))
                {
                    this.SendPropertyChanging();
                    this._LinkWithChatID = value;
                    this.SendPropertyChanged("LinkWithChatID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChatContent", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
        public string ChatContent
        {
            get { return this._ChatContent; }
            set
            {
                if ((this._ChatContent != value))
                {
                    this.SendPropertyChanging();
                    this._ChatContent = value;
                    this.SendPropertyChanged("ChatContent");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateTime", DbType="DateTime")]
        public System.Nullable<System.DateTime> DateTime
        {
            get { return this._DateTime; }
            set
            {
                // This is a lifted comparison on Nullable. Null against null counts as equal and
                // raises nothing, while null against a date, or two different dates, counts as a
                // change.
                if ((this._DateTime != value))
                {
                    this.SendPropertyChanging();
                    this._DateTime = value;
                    this.SendPropertyChanged("DateTime");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual, so a subclass of this partial class can take over the notices. The null check
        /// skips the call when no handler is subscribed.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
                this.PropertyChanging(this, emptyChangingEventArgs);
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
