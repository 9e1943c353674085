/*
 * Entity Framework 6 context for a SQL Server database that picks a connection string, registers
 * the entity mappings and DbSet properties that form the model, and exposes stored procedures as
 * typed methods. A caller normally creates it with the parameterless constructor, which runs
 * ResolveConnectionString, then reads or edits entities through the DbSet properties and persists
 * them with SubmitChanges. The static constructor switches off Entity Framework's own database
 * initialization, so UpgradeDatabase, which runs code-first migrations, is the only schema change
 * made here. Each stored-procedure wrapper that takes arguments builds its parameters through
 * Param, which turns null into database NULL. Every wrapper reads its whole result with ToList or
 * Single before returning.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using BellaVan.CodeFirst.Mapping;
using BellaVan.CodeFirst.StoredProcedures;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace BellaVan.CodeFirst
{
    /// <summary>
    /// Each instance has its own change tracker, so entities loaded through one instance are
    /// written only by that same instance's SubmitChanges.
    /// </summary>
    public class NorroraDbContext : DbContext
    {
        /// <summary>
        /// A static constructor runs once per AppDomain, before the first use of NorroraDbContext.
        /// </summary>
        static NorroraDbContext()
        {
            // A null initializer means Entity Framework neither creates, checks nor migrates the
            // database when a context is first used, so a missing table shows up only as a SQL
            // error on the first query that touches it.
            Database.SetInitializer<NorroraDbContext>(null);
        }

        /// <summary>
        /// The connection string is resolved again on every construction, so a change to
        /// ConnectionStringOverride affects only contexts created after it.
        /// </summary>
        public NorroraDbContext()
            : this(ResolveConnectionString())
        {
        }

        /// <summary>
        /// The base DbContext constructor accepts either a full connection string or a "name=..."
        /// reference to a configured connection string.
        /// </summary>
        public NorroraDbContext(string connectionString)
            : base(connectionString)
        {
        }

        /// <summary>
        /// With contextOwnsConnection set to false, disposing the context leaves the connection
        /// alone, so the caller keeps ownership and must dispose it; this lets several contexts
        /// share one connection.
        /// </summary>
        public NorroraDbContext(DbConnection existingConnection)
            : base(existingConnection, contextOwnsConnection: false)
        {
        }
        /// <summary>
        /// Static, so one value is shared by every context in the AppDomain; when non-empty it wins
        /// over every other source in ResolveConnectionString, and setting it back to null or empty
        /// restores the fallback chain.
        /// </summary>
        public static string ConnectionStringOverride
        {
            get;
            set;
        }

        /// <summary>
        /// Tries four sources in order and returns the first usable one: the override, the value on
        /// clsPublic, the named entry in the application config, and finally a built-in string. For
        /// example, with no override and clsPublic.strConnectionString set, the config file is
        /// never read.
        /// </summary>
        public static string ResolveConnectionString()
        {
            // IsNullOrEmpty treats an empty override the same as an unset one, so the override
            // only takes effect when it has content.
            if (!string.IsNullOrEmpty(ConnectionStringOverride))
            {
                return ConnectionStringOverride;
            }

            // Same empty-means-absent rule as the override: an empty string here falls through to
            // the config lookup.
            if (!string.IsNullOrEmpty(clsPublic.strConnectionString))
            {
                return clsPublic.strConnectionString;
            }

            // The string indexer on ConnectionStrings returns null when no entry has this name,
            // and the next line depends on that instead of an exception.
            var connectionStringSetting = ConfigurationManager.ConnectionStrings[
                "BellaVan.Properties.Settings.BellaVanRepositoryConnectionString"];
            // The config value is returned as is once the entry exists, even if its
            // ConnectionString is empty. The built-in string, which points at a local named
            // instance with Windows integrated security, is used only when the entry is absent.
            return connectionStringSetting != null
                ? connectionStringSetting.ConnectionString
                : @"Data Source=.\HRR_ASN;Initial Catalog=BellaVanRepository;Integrated Security=True";
        }

        /// <summary>
        /// Discards the count that SaveChanges returns; validation and update exceptions from
        /// SaveChanges reach the caller unchanged, and nothing is saved when one is thrown.
        /// </summary>
        public void SubmitChanges()
        {
            this.SaveChanges();
        }

        /// <summary>
        /// Static and independent of any context instance or of ResolveConnectionString: only the
        /// given connection string decides which database is upgraded.
        /// </summary>
        public static void UpgradeDatabase(string connectionString)
        {
            // Setting TargetDatabase with the SqlClient provider name points the migrator at the
            // passed connection string instead of the connection the migrations Configuration
            // would otherwise use.
            var configuration = new BellaVan.CodeFirst.Migrations.Configuration()
            {
                TargetDatabase = new DbConnectionInfo(connectionString, "System.Data.SqlClient"),
            };
            var migrator = new System.Data.Entity.Migrations.DbMigrator(configuration);
            // Update with no target migration applies all pending migrations up to the latest one
            // and does nothing when the database is already current.
            migrator.Update();
        }

        /// <summary>
        /// SqlQuery maps each result column to the property of the same name on the result type.
        /// ToList runs the query at once, so the reader is closed before the list is returned.
        /// </summary>
        public List<StoredProcedures.sp_ArchiveListResult> sp_ArchiveList()
        {
            return this.Database.SqlQuery<StoredProcedures.sp_ArchiveListResult>("EXEC [dbo].[sp_ArchiveList]").ToList();
        }
        /// <summary>
        /// Any of the nine arguments may be null; Param sends each null as database NULL rather
        /// than leaving the parameter out.
        /// </summary>
        public List<StoredProcedures.sp_DeleteTableDataResult> sp_DeleteTableData(long? DeleteSecurityCode, bool? DeleteSerial, bool? DeleteSendInformation, bool? DeleteFactory, bool? DeleteEmailSeting, bool? DeleteRepository, bool? DeleteArchive, bool? DeleteProduct, bool? DeleteCustomer)
        {
            // EXEC passes these values by position, so the order of the @names in the command text
            // must match the procedure's declared parameter order; reordering the text changes
            // which procedure parameter receives which value.
            return this.Database.SqlQuery<StoredProcedures.sp_DeleteTableDataResult>("EXEC [dbo].[sp_DeleteTableData] @DeleteSecurityCode, @DeleteSerial, @DeleteSendInformation, @DeleteFactory, @DeleteEmailSeting, @DeleteRepository, @DeleteArchive, @DeleteProduct, @DeleteCustomer", Param("@DeleteSecurityCode", SqlDbType.BigInt, DeleteSecurityCode), Param("@DeleteSerial", SqlDbType.Bit, DeleteSerial), Param("@DeleteSendInformation", SqlDbType.Bit, DeleteSendInformation), Param("@DeleteFactory", SqlDbType.Bit, DeleteFactory), Param("@DeleteEmailSeting", SqlDbType.Bit, DeleteEmailSeting), Param("@DeleteRepository", SqlDbType.Bit, DeleteRepository), Param("@DeleteArchive", SqlDbType.Bit, DeleteArchive), Param("@DeleteProduct", SqlDbType.Bit, DeleteProduct), Param("@DeleteCustomer", SqlDbType.Bit, DeleteCustomer)).ToList();
        }
        /// <summary>
        /// Returns the procedure's RETURN value rather than a row set; in T-SQL a procedure that
        /// ends without an explicit RETURN yields 0.
        /// </summary>
        public int sp_InsertDataTo_TblArchiveDetails(long? ArchiveMainID, string StrArchiveFileNamePath, string ArchiveFileExtension, int? FileTypeID, string FileName, string Path)
        {
            // The batch captures the return code in @ret and selects it as a one-row result, which
            // Single reads and which throws unless exactly one row comes back. Size -1 declares
            // the path and name parameters as nvarchar(max); the extension is declared as
            // nvarchar(10).
            return this.Database.SqlQuery<int>("DECLARE @ret int; EXEC @ret = [dbo].[sp_InsertDataTo_TblArchiveDetails] @ArchiveMainID, @StrArchiveFileNamePath, @ArchiveFileExtension, @FileTypeID, @FileName, @Path; SELECT @ret", Param("@ArchiveMainID", SqlDbType.BigInt, ArchiveMainID), Param("@StrArchiveFileNamePath", SqlDbType.NVarChar, StrArchiveFileNamePath, -1), Param("@ArchiveFileExtension", SqlDbType.NVarChar, ArchiveFileExtension, 10), Param("@FileTypeID", SqlDbType.Int, FileTypeID), Param("@FileName", SqlDbType.NVarChar, FileName, -1), Param("@Path", SqlDbType.NVarChar, Path, -1)).Single();
        }
        /// <summary>
        /// Takes no parameters, so the command text is fixed and nothing passes through Param.
        /// </summary>
        public List<StoredProcedures.ExistSerialListInRepositoryResult> ExistSerialListInRepository()
        {
            return this.Database.SqlQuery<StoredProcedures.ExistSerialListInRepositoryResult>("EXEC [dbo].[ExistSerialListInRepository]").ToList();
        }
        public List<StoredProcedures.sp_ProductRankingResult> sp_ProductRanking()
        {
            return this.Database.SqlQuery<StoredProcedures.sp_ProductRankingResult>("EXEC [dbo].[sp_ProductRanking]").ToList();
        }
        /// <summary>
        /// SqlDbType.Date sends only the date part, so a FromDate holding a time of 14:30 reaches
        /// the procedure as midnight of that day. A null CustomerID is sent as NULL.
        /// </summary>
        public List<StoredProcedures.sp_Report_Customer_CompleteResult> sp_Report_Customer_Complete(long? CustomerID, DateTime? FromDate, DateTime? Todate)
        {
            return this.Database.SqlQuery<StoredProcedures.sp_Report_Customer_CompleteResult>("EXEC [dbo].[sp_Report_Customer_Complete] @CustomerID, @FromDate, @Todate", Param("@CustomerID", SqlDbType.BigInt, CustomerID), Param("@FromDate", SqlDbType.Date, FromDate), Param("@Todate", SqlDbType.Date, Todate)).ToList();
        }
        /// <summary>
        /// Same date handling as the customer report: both bounds are sent as Date, and their time
        /// of day is dropped.
        /// </summary>
        public List<StoredProcedures.sp_Report_ProductResult> sp_Report_Product(long? ProductId, DateTime? FromDate, DateTime? ToDate)
        {
            return this.Database.SqlQuery<StoredProcedures.sp_Report_ProductResult>("EXEC [dbo].[sp_Report_Product] @ProductId, @FromDate, @ToDate", Param("@ProductId", SqlDbType.BigInt, ProductId), Param("@FromDate", SqlDbType.Date, FromDate), Param("@ToDate", SqlDbType.Date, ToDate)).ToList();
        }
        /// <summary>
        /// GroupRepository is sent as a bit, so true becomes 1, false becomes 0, and null becomes
        /// NULL.
        /// </summary>
        public List<StoredProcedures.sp_TotalProductResult> sp_TotalProduct(long? ProductID, long? RepositoryID, bool? GroupRepository)
        {
            return this.Database.SqlQuery<StoredProcedures.sp_TotalProductResult>("EXEC [dbo].[sp_TotalProduct] @ProductID, @RepositoryID, @GroupRepository", Param("@ProductID", SqlDbType.BigInt, ProductID), Param("@RepositoryID", SqlDbType.BigInt, RepositoryID), Param("@GroupRepository", SqlDbType.Bit, GroupRepository)).ToList();
        }
        public List<StoredProcedures.CustomerHierarchyListResult> CustomerHierarchyList(long? Parent)
        {
            return this.Database.SqlQuery<StoredProcedures.CustomerHierarchyListResult>("EXEC [dbo].[CustomerHierarchyList] @Parent", Param("@Parent", SqlDbType.BigInt, Parent)).ToList();
        }
        public List<StoredProcedures.AccHierarchyListResult> AccHierarchyList(long? Parent)
        {
            return this.Database.SqlQuery<StoredProcedures.AccHierarchyListResult>("EXEC [dbo].[AccHierarchyList] @Parent", Param("@Parent", SqlDbType.BigInt, Parent)).ToList();
        }
        public List<StoredProcedures.CustomerTotalAmountResult> CustomerTotalAmount()
        {
            return this.Database.SqlQuery<StoredProcedures.CustomerTotalAmountResult>("EXEC [dbo].[CustomerTotalAmount]").ToList();
        }
        /// <summary>
        /// ReceiptType is a byte sent as TinyInt, so its C# range 0 to 255 matches the SQL type
        /// exactly.
        /// </summary>
        public List<StoredProcedures.PayReceiptForPrintResult> PayReceiptForPrint(long? AccountID, byte? ReceiptType)
        {
            return this.Database.SqlQuery<StoredProcedures.PayReceiptForPrintResult>("EXEC [dbo].[PayReceiptForPrint] @AccountID, @ReceiptType", Param("@AccountID", SqlDbType.BigInt, AccountID), Param("@ReceiptType", SqlDbType.TinyInt, ReceiptType)).ToList();
        }
        /// <summary>
        /// RepositoryID, FactoryID and SalesManID are sent as Int while the other IDs are BigInt.
        /// FromDate and ToDate use SqlDbType.DateTime, so unlike the other reports their time of
        /// day reaches the procedure. All twelve values are passed by position.
        /// </summary>
        public List<StoredProcedures.Sp_Sales_ReportResult> Sp_Sales_Report(int? RepositoryID, long? ProductParentID, long? ProductId, int? FactoryID, long? CustomerID, int? SalesManID, DateTime? FromDate, DateTime? ToDate, byte? ProductType, byte? ReportType, byte? FactorType, byte? FactorRefrence)
        {
            return this.Database.SqlQuery<StoredProcedures.Sp_Sales_ReportResult>("EXEC [dbo].[Sp_Sales_Report] @RepositoryID, @ProductParentID, @ProductId, @FactoryID, @CustomerID, @SalesManID, @FromDate, @ToDate, @ProductType, @ReportType, @FactorType, @FactorRefrence", Param("@RepositoryID", SqlDbType.Int, RepositoryID), Param("@ProductParentID", SqlDbType.BigInt, ProductParentID), Param("@ProductId", SqlDbType.BigInt, ProductId), Param("@FactoryID", SqlDbType.Int, FactoryID), Param("@CustomerID", SqlDbType.BigInt, CustomerID), Param("@SalesManID", SqlDbType.Int, SalesManID), Param("@FromDate", SqlDbType.DateTime, FromDate), Param("@ToDate", SqlDbType.DateTime, ToDate), Param("@ProductType", SqlDbType.TinyInt, ProductType), Param("@ReportType", SqlDbType.TinyInt, ReportType), Param("@FactorType", SqlDbType.TinyInt, FactorType), Param("@FactorRefrence", SqlDbType.TinyInt, FactorRefrence)).ToList();
        }
        /// <summary>
        /// Both dates are sent as Date with the time dropped; lngPayReceiptValue goes as BigInt,
        /// and null becomes NULL.
        /// </summary>
        public List<StoredProcedures.PayReceiptReportResult> PayReceiptReport(DateTime? FromDate, DateTime? Todate, long? lngPayReceiptValue)
        {
            return this.Database.SqlQuery<StoredProcedures.PayReceiptReportResult>("EXEC [dbo].[PayReceiptReport] @FromDate, @Todate, @lngPayReceiptValue", Param("@FromDate", SqlDbType.Date, FromDate), Param("@Todate", SqlDbType.Date, Todate), Param("@lngPayReceiptValue", SqlDbType.BigInt, lngPayReceiptValue)).ToList();
        }
        /// <summary>
        /// SerialNumber is declared as nvarchar(50) and both serial dates as Date; the eight
        /// arguments are passed by position in the order written in the command text.
        /// </summary>
        public List<StoredProcedures.sp_ImportAndExportSerialReportResult> sp_ImportAndExportSerialReport(int? ProductTypeID, int? RepositoryID, long? ProductId, int? FactoryID, long? CustomerID, string SerialNumber, DateTime? SerialFromDate, DateTime? SerialToDate)
        {
            return this.Database.SqlQuery<StoredProcedures.sp_ImportAndExportSerialReportResult>("EXEC [dbo].[sp_ImportAndExportSerialReport] @ProductTypeID, @RepositoryID, @ProductId, @FactoryID, @CustomerID, @SerialNumber, @SerialFromDate, @SerialToDate", Param("@ProductTypeID", SqlDbType.Int, ProductTypeID), Param("@RepositoryID", SqlDbType.Int, RepositoryID), Param("@ProductId", SqlDbType.BigInt, ProductId), Param("@FactoryID", SqlDbType.Int, FactoryID), Param("@CustomerID", SqlDbType.BigInt, CustomerID), Param("@SerialNumber", SqlDbType.NVarChar, SerialNumber, 50), Param("@SerialFromDate", SqlDbType.Date, SerialFromDate), Param("@SerialToDate", SqlDbType.Date, SerialToDate)).ToList();
        }
        /// <summary>
        /// Takes the same filters as sp_ImportAndExportSerialReport without ProductTypeID, with the
        /// same types and sizes for the shared ones.
        /// </summary>
        public List<StoredProcedures.sp_SerilaImportAndExport_ShortReportResult> sp_SerilaImportAndExport_ShortReport(int? RepositoryID, long? ProductId, int? FactoryID, long? CustomerID, string SerialNumber, DateTime? SerialFromDate, DateTime? SerialToDate)
        {
            return this.Database.SqlQuery<StoredProcedures.sp_SerilaImportAndExport_ShortReportResult>("EXEC [dbo].[sp_SerilaImportAndExport_ShortReport] @RepositoryID, @ProductId, @FactoryID, @CustomerID, @SerialNumber, @SerialFromDate, @SerialToDate", Param("@RepositoryID", SqlDbType.Int, RepositoryID), Param("@ProductId", SqlDbType.BigInt, ProductId), Param("@FactoryID", SqlDbType.Int, FactoryID), Param("@CustomerID", SqlDbType.BigInt, CustomerID), Param("@SerialNumber", SqlDbType.NVarChar, SerialNumber, 50), Param("@SerialFromDate", SqlDbType.Date, SerialFromDate), Param("@SerialToDate", SqlDbType.Date, SerialToDate)).ToList();
        }
        /// <summary>
        /// Two date ranges, one for creation and one for delivery; all four bounds are sent as
        /// Date, so times are dropped, and any of them may be null.
        /// </summary>
        public List<StoredProcedures.sp_BoxTotalResult> sp_BoxTotal(int? StoreID, DateTime? DateOfCreateFrom, DateTime? DateOfCreateTo, DateTime? DateOfDeliveryFrom, DateTime? DateOfDeliveryTo)
        {
            return this.Database.SqlQuery<StoredProcedures.sp_BoxTotalResult>("EXEC [dbo].[sp_BoxTotal] @StoreID, @DateOfCreateFrom, @DateOfCreateTo, @DateOfDeliveryFrom, @DateOfDeliveryTo", Param("@StoreID", SqlDbType.Int, StoreID), Param("@DateOfCreateFrom", SqlDbType.Date, DateOfCreateFrom), Param("@DateOfCreateTo", SqlDbType.Date, DateOfCreateTo), Param("@DateOfDeliveryFrom", SqlDbType.Date, DateOfDeliveryFrom), Param("@DateOfDeliveryTo", SqlDbType.Date, DateOfDeliveryTo)).ToList();
        }
        public List<StoredProcedures.sp_SerilaDetailsWithBoxIDResult> sp_SerilaDetailsWithBoxID(long? BoxID)
        {
            return this.Database.SqlQuery<StoredProcedures.sp_SerilaDetailsWithBoxIDResult>("EXEC [dbo].[sp_SerilaDetailsWithBoxID] @BoxID", Param("@BoxID", SqlDbType.BigInt, BoxID)).ToList();
        }
        /// <summary>
        /// SerialNumber is declared as nvarchar(50), the same size used for the serial filters in
        /// the report methods.
        /// </summary>
        public List<StoredProcedures.sp_SearchSerialResult> sp_SearchSerial(string SerialNumber)
        {
            return this.Database.SqlQuery<StoredProcedures.sp_SearchSerialResult>("EXEC [dbo].[sp_SearchSerial] @SerialNumber", Param("@SerialNumber", SqlDbType.NVarChar, SerialNumber, 50)).ToList();
        }
        public List<StoredProcedures.sp_SerilaDetailsWithSerialMainIDResult> sp_SerilaDetailsWithSerialMainID(long? SerialMainID)
        {
            return this.Database.SqlQuery<StoredProcedures.sp_SerilaDetailsWithSerialMainIDResult>("EXEC [dbo].[sp_SerilaDetailsWithSerialMainID] @SerialMainID", Param("@SerialMainID", SqlDbType.BigInt, SerialMainID)).ToList();
        }
        /// <summary>
        /// Takes only an upper date bound, SerialToDate, sent as Date; the ID filters use the same
        /// Int and BigInt split as Sp_Sales_Report.
        /// </summary>
        public List<StoredProcedures.sp_ExistSerialListResult> sp_ExistSerialList(int? RepositoryID, long? ProductParentID, long? ProductId, int? FactoryID, long? CustomerID, DateTime? SerialToDate)
        {
            return this.Database.SqlQuery<StoredProcedures.sp_ExistSerialListResult>("EXEC [dbo].[sp_ExistSerialList] @RepositoryID, @ProductParentID, @ProductId, @FactoryID, @CustomerID, @SerialToDate", Param("@RepositoryID", SqlDbType.Int, RepositoryID), Param("@ProductParentID", SqlDbType.BigInt, ProductParentID), Param("@ProductId", SqlDbType.BigInt, ProductId), Param("@FactoryID", SqlDbType.Int, FactoryID), Param("@CustomerID", SqlDbType.BigInt, CustomerID), Param("@SerialToDate", SqlDbType.Date, SerialToDate)).ToList();
        }

        /// <summary>
        /// Builds one typed SqlParameter for the wrappers above. Declaring the SqlDbType fixes how
        /// the value is sent, instead of leaving SqlClient to infer it from the CLR type.
        /// </summary>
        private static SqlParameter Param(string name, SqlDbType type, object value, int size = 0)
        {
            // A SqlParameter whose Value is null is treated as not supplied, so null is replaced
            // with DBNull.Value to send an explicit SQL NULL.
            var parameter = new SqlParameter(name, type)
            {
                Value = value ?? DBNull.Value
            };
            // Size 0 leaves Size unset so SqlClient derives it from the value; -1 means max for
            // nvarchar. For example, Param("@SerialNumber", SqlDbType.NVarChar, s, 50) declares
            // nvarchar(50).
            if (size != 0)
            {
                parameter.Size = size;
            }

            return parameter;
        }

        /// <summary>
        /// Entity Framework 6 calls this once per context type and caches the resulting model, so
        /// changes made here take effect only when a new AppDomain builds the model.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without the pluralizing convention, a table name defaults to the entity class name,
            // for example TblAccount rather than TblAccounts, unless a mapping class sets another
            // name.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            // With this convention removed, required one-to-many relationships no longer cascade
            // deletes by default; a cascade happens only where a mapping configures one
            // explicitly.
            modelBuilder.Conventions.Remove<OneToManyCascadeDeleteConvention>();

            // The three helpers register into the same builder, so the split into groups does not
            // change the model.
            AddGeneratedConfigurations(modelBuilder);
            AddPosConfigurations(modelBuilder);
            AddTipConfigurations(modelBuilder);
        }
        /// <summary>
        /// Registers one EntityTypeConfiguration per entity from the BellaVan.CodeFirst.Mapping
        /// namespace; keys, columns and relationships for these entities come from those classes.
        /// </summary>
        private static void AddGeneratedConfigurations(DbModelBuilder modelBuilder)
        {
            modelBuilder.Configurations.Add(new TblAccountMap());
            modelBuilder.Configurations.Add(new TblAccountDetailMap());
            modelBuilder.Configurations.Add(new TblAccRelationMap());
            modelBuilder.Configurations.Add(new TblArchiveDetailMap());
            modelBuilder.Configurations.Add(new TblArchiveMainMap());
            modelBuilder.Configurations.Add(new TblArchiveTitleMap());
            modelBuilder.Configurations.Add(new TblAutoGenerateSerialDetailMap());
            modelBuilder.Configurations.Add(new TblAutoGenerateSerialMainMap());
            modelBuilder.Configurations.Add(new TblBankMap());
            modelBuilder.Configurations.Add(new TblBoxMap());
            modelBuilder.Configurations.Add(new TblCarMap());
            modelBuilder.Configurations.Add(new TblCashMap());
            modelBuilder.Configurations.Add(new TblChatMap());
            modelBuilder.Configurations.Add(new TblCheckMap());
            modelBuilder.Configurations.Add(new TblCheckStatusMap());
            modelBuilder.Configurations.Add(new TblChekRefrenceMap());
            modelBuilder.Configurations.Add(new TblCityMap());
            modelBuilder.Configurations.Add(new TblColorMap());
            modelBuilder.Configurations.Add(new TblCustomerMap());
            modelBuilder.Configurations.Add(new TblCustomerAccTypeMap());
            modelBuilder.Configurations.Add(new TblCustomerRelationMap());
            modelBuilder.Configurations.Add(new TblDepartmentMap());
            modelBuilder.Configurations.Add(new TblEmailSettingMap());
            modelBuilder.Configurations.Add(new TblEmploeeMap());
            modelBuilder.Configurations.Add(new TblEmploeeTypeOfWorkMap());
            modelBuilder.Configurations.Add(new TblExpressionMap());
            modelBuilder.Configurations.Add(new TblFactoryMap());
            modelBuilder.Configurations.Add(new TblFestivalMap());
            modelBuilder.Configurations.Add(new TblFestivalDetailMap());
            modelBuilder.Configurations.Add(new TblFileTypeMap());
            modelBuilder.Configurations.Add(new tblIdentityMap());
            modelBuilder.Configurations.Add(new TblImportanceMap());
            modelBuilder.Configurations.Add(new TblInstallerMap());
            modelBuilder.Configurations.Add(new TblInstallerTypeMap());
            modelBuilder.Configurations.Add(new TblInvoiceMap());
            modelBuilder.Configurations.Add(new TblInvoiceDetailMap());
            modelBuilder.Configurations.Add(new TblInvoiceForPrintMap());
            modelBuilder.Configurations.Add(new TblLevelMap());
            modelBuilder.Configurations.Add(new TblLocationMap());
            modelBuilder.Configurations.Add(new TblLocationDetailMap());
            modelBuilder.Configurations.Add(new TblMainDocumentMap());
            modelBuilder.Configurations.Add(new TblMessageMap());
            modelBuilder.Configurations.Add(new TblMessageDetailMap());
            modelBuilder.Configurations.Add(new TblMessageManagmentMap());
            modelBuilder.Configurations.Add(new TblMethodOfSalaryMap());
            modelBuilder.Configurations.Add(new TblMoreSerialMap());
            modelBuilder.Configurations.Add(new TblNewMap());
            modelBuilder.Configurations.Add(new TblNoteMap());
            modelBuilder.Configurations.Add(new TblOperationTypeMap());
            modelBuilder.Configurations.Add(new TblOptionMap());
            modelBuilder.Configurations.Add(new TblPayReceiptTypeMap());
            modelBuilder.Configurations.Add(new TblProductMap());
            modelBuilder.Configurations.Add(new TblProductTypeMap());
            modelBuilder.Configurations.Add(new TblRecycleMap());
            modelBuilder.Configurations.Add(new TblRefrenceMap());
            modelBuilder.Configurations.Add(new TblRepositoryMap());
            modelBuilder.Configurations.Add(new TblSalesManMap());
            modelBuilder.Configurations.Add(new TblSalesManShareMap());
            modelBuilder.Configurations.Add(new TblSendInformationDetailMap());
            modelBuilder.Configurations.Add(new TblSendInformationMainMap());
            modelBuilder.Configurations.Add(new TblSendInformationTypeMap());
            modelBuilder.Configurations.Add(new TblSerialDetailMap());
            modelBuilder.Configurations.Add(new TblSerialMainMap());
            modelBuilder.Configurations.Add(new TblServiceMap());
            modelBuilder.Configurations.Add(new tblSettlementMap());
            modelBuilder.Configurations.Add(new TblSmsSettingMap());
            modelBuilder.Configurations.Add(new TblSoftwareChangeLogMap());
            modelBuilder.Configurations.Add(new TblStoreMap());
            modelBuilder.Configurations.Add(new TblTurnMap());
            modelBuilder.Configurations.Add(new TblUnitMap());
            modelBuilder.Configurations.Add(new TblUserMap());
        }
        /// <summary>
        /// Holds the registration for TblDiningTable, kept apart from the larger generated list
        /// above.
        /// </summary>
        private static void AddPosConfigurations(DbModelBuilder modelBuilder)
        {
            modelBuilder.Configurations.Add(new TblDiningTableMap());
        }

        /// <summary>
        /// Holds the registration for TblMarketingTip, kept apart from the other groups.
        /// </summary>
        private static void AddTipConfigurations(DbModelBuilder modelBuilder)
        {
            modelBuilder.Configurations.Add(new TblMarketingTipMap());
        }

        /// <summary>
        /// DbContext's constructor assigns these public DbSet properties automatically, so they are
        /// never null on a constructed context. The property names are not table names; table names
        /// come from the mappings or the class names.
        /// </summary>
        public DbSet<TblAccount> TblAccounts { get; set; }
        public DbSet<TblAccountDetail> TblAccountDetails { get; set; }
        public DbSet<TblAccRelation> TblAccRelations { get; set; }
        public DbSet<TblArchiveDetail> TblArchiveDetails { get; set; }
        public DbSet<TblArchiveMain> TblArchiveMains { get; set; }
        public DbSet<TblArchiveTitle> TblArchiveTitles { get; set; }
        public DbSet<TblAutoGenerateSerialDetail> TblAutoGenerateSerialDetails { get; set; }
        public DbSet<TblAutoGenerateSerialMain> TblAutoGenerateSerialMains { get; set; }
        public DbSet<TblBank> TblBanks { get; set; }
        public DbSet<TblBox> TblBoxes { get; set; }
        public DbSet<TblCar> TblCars { get; set; }
        public DbSet<TblCash> TblCashes { get; set; }
        public DbSet<TblChat> TblChats { get; set; }
        public DbSet<TblCheck> TblChecks { get; set; }
        public DbSet<TblCheckStatus> TblCheckStatus { get; set; }
        public DbSet<TblChekRefrence> TblChekRefrences { get; set; }
        public DbSet<TblCity> TblCities { get; set; }
        public DbSet<TblColor> TblColors { get; set; }
        public DbSet<TblCustomer> TblCustomers { get; set; }
        public DbSet<TblCustomerAccType> TblCustomerAccTypes { get; set; }
        public DbSet<TblCustomerRelation> TblCustomerRelations { get; set; }
        public DbSet<TblDepartment> TblDepartments { get; set; }
        public DbSet<TblEmailSetting> TblEmailSettings { get; set; }
        public DbSet<TblEmploee> TblEmploees { get; set; }
        public DbSet<TblEmploeeTypeOfWork> TblEmploeeTypeOfWorks { get; set; }
        public DbSet<TblExpression> TblExpressions { get; set; }
        public DbSet<TblFactory> TblFactories { get; set; }
        public DbSet<TblFestival> TblFestivals { get; set; }
        public DbSet<TblFestivalDetail> TblFestivalDetails { get; set; }
        public DbSet<TblFileType> TblFileTypes { get; set; }
        public DbSet<tblIdentity> tblIdentities { get; set; }
        public DbSet<TblImportance> TblImportances { get; set; }
        public DbSet<TblInstaller> TblInstallers { get; set; }
        public DbSet<TblInstallerType> TblInstallerTypes { get; set; }
        public DbSet<TblInvoice> TblInvoices { get; set; }
        public DbSet<TblInvoiceDetail> TblInvoiceDetails { get; set; }
        public DbSet<TblInvoiceForPrint> TblInvoiceForPrints { get; set; }
        public DbSet<TblLevel> TblLevels { get; set; }
        public DbSet<TblLocation> TblLocations { get; set; }
        public DbSet<TblLocationDetail> TblLocationDetails { get; set; }
        public DbSet<TblMainDocument> TblMainDocuments { get; set; }
        public DbSet<TblMessage> TblMessages { get; set; }
        public DbSet<TblMessageDetail> TblMessageDetails { get; set; }
        public DbSet<TblMessageManagment> TblMessageManagments { get; set; }
        public DbSet<TblMethodOfSalary> TblMethodOfSalaries { get; set; }
        public DbSet<TblMoreSerial> TblMoreSerials { get; set; }
        public DbSet<TblNew> TblNews { get; set; }
        public DbSet<TblNote> TblNotes { get; set; }
        public DbSet<TblOperationType> TblOperationTypes { get; set; }
        public DbSet<TblOption> TblOptions { get; set; }
        public DbSet<TblPayReceiptType> TblPayReceiptTypes { get; set; }
        public DbSet<TblProduct> TblProducts { get; set; }
        public DbSet<TblProductType> TblProductTypes { get; set; }
        public DbSet<TblRecycle> TblRecycles { get; set; }
        public DbSet<TblRefrence> TblRefrences { get; set; }
        public DbSet<TblRepository> TblRepositories { get; set; }
        public DbSet<TblSalesMan> TblSalesMans { get; set; }
        public DbSet<TblSalesManShare> TblSalesManShares { get; set; }
        public DbSet<TblSendInformationDetail> TblSendInformationDetails { get; set; }
        public DbSet<TblSendInformationMain> TblSendInformationMains { get; set; }
        public DbSet<TblSendInformationType> TblSendInformationTypes { get; set; }
        public DbSet<TblSerialDetail> TblSerialDetails { get; set; }
        public DbSet<TblSerialMain> TblSerialMains { get; set; }
        public DbSet<TblService> TblServices { get; set; }
        public DbSet<tblSettlement> tblSettlements { get; set; }
        public DbSet<TblSmsSetting> TblSmsSettings { get; set; }
        public DbSet<TblSoftwareChangeLog> TblSoftwareChangeLogs { get; set; }
        public DbSet<TblStore> TblStores { get; set; }
        public DbSet<TblTurn> TblTurns { get; set; }
        public DbSet<TblUnit> TblUnits { get; set; }
        public DbSet<TblUser> TblUsers { get; set; }
        /// <summary>
        /// TblDiningTable gets its DbSet here, matching the registration in AddPosConfigurations.
        /// </summary>
        public DbSet<TblDiningTable> TblDiningTables { get; set; }

        /// <summary>
        /// TblMarketingTip gets its DbSet here, matching the registration in AddTipConfigurations.
        /// </summary>
        public DbSet<TblMarketingTip> TblMarketingTips { get; set; }
    }
}
