#pragma warning disable 1591

namespace BellaVan
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Linq;
	using System.Reflection;
	using System.Transactions;
	
	
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="BellaVanRepository")]
	public partial class BellaVanRepositorydbmlDataContext : System.Data.Linq.DataContext
	{
		
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
        /// <summary>
        /// Servers (DataSource|Database) whose CustomerTotalAmount procedure
        /// does not accept the CustomerID parameter.
        /// </summary>
        private static readonly System.Collections.Generic.HashSet<string> customerTotalAmountWithoutParameter =
            new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Totals of one customer. Calls CustomerTotalAmount with @CustomerID;
        /// when the server's procedure rejects the parameter with a SqlException,
        /// the server is remembered and the full list is filtered instead.
        /// </summary>
        public CustomerTotalAmountResult CustomerTotalAmountOf(long customerId)
        {
            string key = Connection.DataSource + "|" + Connection.Database;
            bool withoutParameter;
            lock (customerTotalAmountWithoutParameter)
            {
                withoutParameter = !customerTotalAmountWithoutParameter.Contains(key);
            }

            if (withoutParameter)
            {
                try
                {
                    return CustomerTotalAmountForCustomer(customerId).FirstOrDefault();
                }
                catch (System.Data.SqlClient.SqlException)
                {
                    // The procedure on this server does not take CustomerID; remember it.
                    lock (customerTotalAmountWithoutParameter) customerTotalAmountWithoutParameter.Add(key);
                }
            }

            return CustomerTotalAmount().FirstOrDefault(c => c.customerId == customerId);
        }

        /// <summary>
        /// CustomerTotalAmount procedure called with CustomerID.
        /// </summary>
        [Function(Name = "dbo.CustomerTotalAmount")]
        private ISingleResult<CustomerTotalAmountResult> CustomerTotalAmountForCustomer(
            [Parameter(Name = "CustomerID", DbType = "BigInt")] long? customerID)
        {
            return ((ISingleResult<CustomerTotalAmountResult>)(ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), customerID).ReturnValue));
        }

		protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BellaVan.Core.DbTransactionScope.Unregister(this);
            }

            base.Dispose(disposing);
        }

        public override void SubmitChanges(ConflictMode failureMode)
        {
            System.Collections.Generic.HashSet<System.Type> changedTables = ChangedTables();

            // Snapshot the audited objects before the write. On failure the
            // snapshot is not logged; a "failed change" entry is not recorded.
            System.Collections.Generic.List<clsAuditLog.Pending> auditPending = null;
            object draft = null;
            object formScript = null;
            if (changedTables.Count > 0)
            {
                // Every save passes the access check, also from callers that
                // skip the UI gate.
                clsAccess.CheckChangeSet(this);

                auditPending = clsAuditLog.Capture(this);

                BellaVan.Core.DbTransactionScope.NoteWrite(this);

                // Snapshot form drafts before the write; they are settled only
                // once the save's outcome is known (a failed save keeps the draft).
                draft = clsDraftRecovery.BeforeSave(changedTables);

                formScript = BellaVan.CustomForms.CustomFormHost.Capture(this);
            }

            try
            {
                SubmitResolvingConflicts();
            }
            catch
            {
                clsDraftRecovery.SaveEnded(draft, false);
                BellaVan.CustomForms.CustomFormHost.SaveEnded(formScript, false);
                throw;
            }

            // Post-save hooks of custom forms run before the
            // transaction-dependent work below.
            BellaVan.CustomForms.CustomFormHost.Saved(this, formScript);

            if (changedTables.Count == 0)
            {
                return;
            }

            System.Transactions.Transaction currentTransaction = System.Transactions.Transaction.Current;

            // Inside a System.Transactions scope the draft outcome waits for
            // the transaction's real outcome.
            if (draft != null)
            {
                if (currentTransaction != null)
                {
                    currentTransaction.TransactionCompleted += delegate(object sender, TransactionEventArgs e)
                    {
                        clsDraftRecovery.SaveEnded(
                            draft,
                            e.Transaction.TransactionInformation.Status == TransactionStatus.Committed);
                    };
                }
                else
                {
                    clsDraftRecovery.SaveEnded(draft, Transaction == null);
                }
            }

            // audit rows are written after the save, so new rows carry their keys.
            clsAuditLog.Commit(this, auditPending);

            // data-changed signal for committed data only
            if (currentTransaction == null)
            {
                BellaVan.Core.AppEvents.RaiseDataChanged(changedTables);
            }
            else
            {
                currentTransaction.TransactionCompleted += delegate(object sender, TransactionEventArgs e)
                {
                    if (e.Transaction.TransactionInformation.Status == TransactionStatus.Committed)
                    {
                        BellaVan.Core.AppEvents.RaiseDataChanged(changedTables);
                    }
                };
            }
            
        }

        private const int MaxConflictRetries = 3;

        /// <summary>
        /// Submits with ContinueOnConflict. A ChangeConflictException whose
        /// conflicts needed no refresh is retried up to MaxConflictRetries
        /// times, but only when no System.Transactions scope and no database
        /// transaction is active; otherwise it is rethrown as a
        /// clsConcurrencyException.
        /// </summary>
        private void SubmitResolvingConflicts()
        {
            bool canRetry = System.Transactions.Transaction.Current == null
                && Transaction == null;
            int attempt = 1;
            while (true)
            {
                try
                {
                    // ContinueOnConflict applies every queued change that does
                    // not conflict instead of stopping at the first conflict.
                    base.SubmitChanges(ConflictMode.ContinueOnConflict);
                    return;
                }
                catch (System.Data.Linq.ChangeConflictException ex)
                {
                    if (ResolveConflicts() || !canRetry
                        || attempt >= MaxConflictRetries)
                    {
                        throw new clsConcurrencyException(ex);
                    }
                }
                attempt++;
            }
        }

        /// <summary>
        /// Refresh-resolves conflicts whose database value differs from what
        /// this context actually read (or whose rows were deleted), returning
        /// whether any values were refreshed. A conflict whose database
        /// value is identical to the original is kept as this user's own
        /// unsaved change.
        /// </summary>
        private bool ResolveConflicts()
        {
            bool refreshed = false;
            foreach (ObjectChangeConflict conflict in ChangeConflicts)
            {
                if (conflict.IsDeleted)
                {
                    conflict.Resolve(RefreshMode.OverwriteCurrentValues, true);
                    refreshed = true;
                    continue;
                }

                bool databaseValueChanged = false;
                foreach (MemberChangeConflict memberConflict in conflict.MemberConflicts)
                {
                    if (memberConflict.IsModified
                        && !object.Equals(memberConflict.OriginalValue, memberConflict.DatabaseValue))
                    {
                        databaseValueChanged = true;
                        break;
                    }
                }

                if (databaseValueChanged)
                {
                    conflict.Resolve(RefreshMode.OverwriteCurrentValues);
                    refreshed = true;
                }
                else
                {
                    conflict.Resolve(RefreshMode.KeepChanges);
                }
            }
            return refreshed;
        }

        /// <summary>
        /// Entity types whose rows were added, updated or deleted, read before
        /// SubmitChanges (which clears the change set only on success). The
        /// caller decides whether the write can change anything.
        /// </summary>
        private System.Collections.Generic.HashSet<System.Type> ChangedTables()
        {
            var changedTables = new System.Collections.Generic.HashSet<System.Type>();
            if (!this.ObjectTrackingEnabled)
            {
                return changedTables;
            }

            System.Data.Linq.ChangeSet changeSet = this.GetChangeSet();

            foreach (object insert in changeSet.Inserts)
            {
                changedTables.Add(insert.GetType());
            }
            foreach (object update in changeSet.Updates)
            {
                changedTables.Add(update.GetType());
            }
            foreach (object delete in changeSet.Deletes)
            {
                changedTables.Add(delete.GetType());
            }
            return changedTables;
        }

        private void OnCreated()
        {
            Core.DbTransactionScope.Register(this);
        }
		
		public BellaVanRepositorydbmlDataContext() : 
				base(global::BellaVan.Properties.Settings.Default.BellaVanRepositoryConnectionString4, mappingSource)
		{
			OnCreated();
		}
		
		public BellaVanRepositorydbmlDataContext(string connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public BellaVanRepositorydbmlDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public BellaVanRepositorydbmlDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public BellaVanRepositorydbmlDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public System.Data.Linq.Table<TblOperationType> TblOperationTypes
		{
			get
			{
				return this.GetTable<TblOperationType>();
			}
		}
		
		public System.Data.Linq.Table<TblFileType> TblFileTypes
		{
			get
			{
				return this.GetTable<TblFileType>();
			}
		}
		
		public System.Data.Linq.Table<TblSendInformationType> TblSendInformationTypes
		{
			get
			{
				return this.GetTable<TblSendInformationType>();
			}
		}
		
		public System.Data.Linq.Table<TblEmailSetting> TblEmailSettings
		{
			get
			{
				return this.GetTable<TblEmailSetting>();
			}
		}
		
		public System.Data.Linq.Table<TblSmsSetting> TblSmsSettings
		{
			get
			{
				return this.GetTable<TblSmsSetting>();
			}
		}
		
		public System.Data.Linq.Table<TblSendInformationDetail> TblSendInformationDetails
		{
			get
			{
				return this.GetTable<TblSendInformationDetail>();
			}
		}
		
		public System.Data.Linq.Table<TblImportance> TblImportances
		{
			get
			{
				return this.GetTable<TblImportance>();
			}
		}
		
		public System.Data.Linq.Table<TblArchiveDetail> TblArchiveDetails
		{
			get
			{
				return this.GetTable<TblArchiveDetail>();
			}
		}
		
		public System.Data.Linq.Table<TblArchiveTitle> TblArchiveTitles
		{
			get
			{
				return this.GetTable<TblArchiveTitle>();
			}
		}
		
		public System.Data.Linq.Table<TblArchiveMain> TblArchiveMains
		{
			get
			{
				return this.GetTable<TblArchiveMain>();
			}
		}
		
		public System.Data.Linq.Table<TblOption> TblOptions
		{
			get
			{
				return this.GetTable<TblOption>();
			}
		}
		
		public System.Data.Linq.Table<TblSendInformationMain> TblSendInformationMains
		{
			get
			{
				return this.GetTable<TblSendInformationMain>();
			}
		}
		
		public System.Data.Linq.Table<TblFactory> TblFactories
		{
			get
			{
				return this.GetTable<TblFactory>();
			}
		}
		
		public System.Data.Linq.Table<TblRepository> TblRepositories
		{
			get
			{
				return this.GetTable<TblRepository>();
			}
		}
		
		public System.Data.Linq.Table<TblExpression> TblExpressions
		{
			get
			{
				return this.GetTable<TblExpression>();
			}
		}
		
		public System.Data.Linq.Table<TblSalesMan> TblSalesMans
		{
			get
			{
				return this.GetTable<TblSalesMan>();
			}
		}
		
		public System.Data.Linq.Table<TblPayReceiptType> TblPayReceiptTypes
		{
			get
			{
				return this.GetTable<TblPayReceiptType>();
			}
		}
		
		public System.Data.Linq.Table<TblAutoGenerateSerialDetail> TblAutoGenerateSerialDetails
		{
			get
			{
				return this.GetTable<TblAutoGenerateSerialDetail>();
			}
		}
		
		public System.Data.Linq.Table<TblAutoGenerateSerialMain> TblAutoGenerateSerialMains
		{
			get
			{
				return this.GetTable<TblAutoGenerateSerialMain>();
			}
		}
		
		public System.Data.Linq.Table<TblUnit> TblUnits
		{
			get
			{
				return this.GetTable<TblUnit>();
			}
		}
		
		public System.Data.Linq.Table<TblProductType> TblProductTypes
		{
			get
			{
				return this.GetTable<TblProductType>();
			}
		}
		
		public System.Data.Linq.Table<TblInvoiceForPrint> TblInvoiceForPrints
		{
			get
			{
				return this.GetTable<TblInvoiceForPrint>();
			}
		}
		
		public System.Data.Linq.Table<TblRefrence> TblRefrences
		{
			get
			{
				return this.GetTable<TblRefrence>();
			}
		}
		
		public System.Data.Linq.Table<TblChekRefrence> TblChekRefrences
		{
			get
			{
				return this.GetTable<TblChekRefrence>();
			}
		}
		
		public System.Data.Linq.Table<TblCheckStatus> TblCheckStatus
		{
			get
			{
				return this.GetTable<TblCheckStatus>();
			}
		}
		
		public System.Data.Linq.Table<tblSettlement> tblSettlements
		{
			get
			{
				return this.GetTable<tblSettlement>();
			}
		}
		
		public System.Data.Linq.Table<TblAccountDetail> TblAccountDetails
		{
			get
			{
				return this.GetTable<TblAccountDetail>();
			}
		}
		
		public System.Data.Linq.Table<TblSalesManShare> TblSalesManShares
		{
			get
			{
				return this.GetTable<TblSalesManShare>();
			}
		}
		
		public System.Data.Linq.Table<TblAccRelation> TblAccRelations
		{
			get
			{
				return this.GetTable<TblAccRelation>();
			}
		}
		
		public System.Data.Linq.Table<TblBank> TblBanks
		{
			get
			{
				return this.GetTable<TblBank>();
			}
		}
		
		public System.Data.Linq.Table<TblCustomerAccType> TblCustomerAccTypes
		{
			get
			{
				return this.GetTable<TblCustomerAccType>();
			}
		}
		
		public System.Data.Linq.Table<TblCash> TblCashes
		{
			get
			{
				return this.GetTable<TblCash>();
			}
		}
		
		public System.Data.Linq.Table<TblCity> TblCities
		{
			get
			{
				return this.GetTable<TblCity>();
			}
		}
		
		public System.Data.Linq.Table<TblDepartment> TblDepartments
		{
			get
			{
				return this.GetTable<TblDepartment>();
			}
		}
		
		public System.Data.Linq.Table<TblNew> TblNews
		{
			get
			{
				return this.GetTable<TblNew>();
			}
		}
		
		public System.Data.Linq.Table<TblChat> TblChats
		{
			get
			{
				return this.GetTable<TblChat>();
			}
		}
		
		public System.Data.Linq.Table<TblLocation> TblLocations
		{
			get
			{
				return this.GetTable<TblLocation>();
			}
		}
		
		public System.Data.Linq.Table<TblLocationDetail> TblLocationDetails
		{
			get
			{
				return this.GetTable<TblLocationDetail>();
			}
		}
		
		public System.Data.Linq.Table<tblIdentity> tblIdentities
		{
			get
			{
				return this.GetTable<tblIdentity>();
			}
		}
		
		public System.Data.Linq.Table<TblTurn> TblTurns
		{
			get
			{
				return this.GetTable<TblTurn>();
			}
		}
		
		public System.Data.Linq.Table<TblMethodOfSalary> TblMethodOfSalaries
		{
			get
			{
				return this.GetTable<TblMethodOfSalary>();
			}
		}
		
		public System.Data.Linq.Table<TblEmploeeTypeOfWork> TblEmploeeTypeOfWorks
		{
			get
			{
				return this.GetTable<TblEmploeeTypeOfWork>();
			}
		}
		
		public System.Data.Linq.Table<TblColor> TblColors
		{
			get
			{
				return this.GetTable<TblColor>();
			}
		}
		
		public System.Data.Linq.Table<TblCar> TblCars
		{
			get
			{
				return this.GetTable<TblCar>();
			}
		}
		
		public System.Data.Linq.Table<TblLevel> TblLevels
		{
			get
			{
				return this.GetTable<TblLevel>();
			}
		}
		
		public System.Data.Linq.Table<TblService> TblServices
		{
			get
			{
				return this.GetTable<TblService>();
			}
		}
		
		public System.Data.Linq.Table<TblEmploee> TblEmploees
		{
			get
			{
				return this.GetTable<TblEmploee>();
			}
		}
		
		public System.Data.Linq.Table<TblNote> TblNotes
		{
			get
			{
				return this.GetTable<TblNote>();
			}
		}
		
		public System.Data.Linq.Table<TblCustomer> TblCustomers
		{
			get
			{
				return this.GetTable<TblCustomer>();
			}
		}
		
		public System.Data.Linq.Table<TblInstaller> TblInstallers
		{
			get
			{
				return this.GetTable<TblInstaller>();
			}
		}
		
		public System.Data.Linq.Table<TblSerialDetail> TblSerialDetails
		{
			get
			{
				return this.GetTable<TblSerialDetail>();
			}
		}
		
		public System.Data.Linq.Table<TblMessage> TblMessages
		{
			get
			{
				return this.GetTable<TblMessage>();
			}
		}
		
		public System.Data.Linq.Table<TblInvoiceDetail> TblInvoiceDetails
		{
			get
			{
				return this.GetTable<TblInvoiceDetail>();
			}
		}
		
		public System.Data.Linq.Table<TblMainDocument> TblMainDocuments
		{
			get
			{
				return this.GetTable<TblMainDocument>();
			}
		}
		
		public System.Data.Linq.Table<TblProduct> TblProducts
		{
			get
			{
				return this.GetTable<TblProduct>();
			}
		}
		
		public System.Data.Linq.Table<TblUser> TblUsers
		{
			get
			{
				return this.GetTable<TblUser>();
			}
		}
		
		public System.Data.Linq.Table<TblFestival> TblFestivals
		{
			get
			{
				return this.GetTable<TblFestival>();
			}
		}
		
		public System.Data.Linq.Table<TblFestivalDetail> TblFestivalDetails
		{
			get
			{
				return this.GetTable<TblFestivalDetail>();
			}
		}
		
		public System.Data.Linq.Table<TblCustomerRelation> TblCustomerRelations
		{
			get
			{
				return this.GetTable<TblCustomerRelation>();
			}
		}
		
		public System.Data.Linq.Table<TblStore> TblStores
		{
			get
			{
				return this.GetTable<TblStore>();
			}
		}
		
		public System.Data.Linq.Table<TblBox> TblBoxes
		{
			get
			{
				return this.GetTable<TblBox>();
			}
		}
		
		public System.Data.Linq.Table<TblMoreSerial> TblMoreSerials
		{
			get
			{
				return this.GetTable<TblMoreSerial>();
			}
		}
		
		public System.Data.Linq.Table<TblSoftwareChangeLog> TblSoftwareChangeLogs
		{
			get
			{
				return this.GetTable<TblSoftwareChangeLog>();
			}
		}
		
		public System.Data.Linq.Table<TblCheck> TblChecks
		{
			get
			{
				return this.GetTable<TblCheck>();
			}
		}
		
		public System.Data.Linq.Table<TblAccount> TblAccounts
		{
			get
			{
				return this.GetTable<TblAccount>();
			}
		}
		
		public System.Data.Linq.Table<TblRecycle> TblRecycles
		{
			get
			{
				return this.GetTable<TblRecycle>();
			}
		}
		
		public System.Data.Linq.Table<TblSerialMain> TblSerialMains
		{
			get
			{
				return this.GetTable<TblSerialMain>();
			}
		}
		
		public System.Data.Linq.Table<TblInstallerType> TblInstallerTypes
		{
			get
			{
				return this.GetTable<TblInstallerType>();
			}
		}
		
		public System.Data.Linq.Table<TblMessageDetail> TblMessageDetails
		{
			get
			{
				return this.GetTable<TblMessageDetail>();
			}
		}
		
		public System.Data.Linq.Table<TblMessageManagment> TblMessageManagments
		{
			get
			{
				return this.GetTable<TblMessageManagment>();
			}
		}
		
		public System.Data.Linq.Table<TblInvoice> TblInvoices
		{
			get
			{
				return this.GetTable<TblInvoice>();
			}
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_ArchiveList")]
		public ISingleResult<sp_ArchiveListResult> sp_ArchiveList()
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())));
			return ((ISingleResult<sp_ArchiveListResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_DeleteTableData")]
		public ISingleResult<sp_DeleteTableDataResult> sp_DeleteTableData([global::System.Data.Linq.Mapping.ParameterAttribute(Name="DeleteSecurityCode", DbType="BigInt")] System.Nullable<long> deleteSecurityCode, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="DeleteSerial", DbType="Bit")] System.Nullable<bool> deleteSerial, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="DeleteSendInformation", DbType="Bit")] System.Nullable<bool> deleteSendInformation, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="DeleteFactory", DbType="Bit")] System.Nullable<bool> deleteFactory, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="DeleteEmailSeting", DbType="Bit")] System.Nullable<bool> deleteEmailSeting, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="DeleteRepository", DbType="Bit")] System.Nullable<bool> deleteRepository, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="DeleteArchive", DbType="Bit")] System.Nullable<bool> deleteArchive, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="DeleteProduct", DbType="Bit")] System.Nullable<bool> deleteProduct, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="DeleteCustomer", DbType="Bit")] System.Nullable<bool> deleteCustomer)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), deleteSecurityCode, deleteSerial, deleteSendInformation, deleteFactory, deleteEmailSeting, deleteRepository, deleteArchive, deleteProduct, deleteCustomer);
			return ((ISingleResult<sp_DeleteTableDataResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_InsertDataTo_TblArchiveDetails")]
		public int sp_InsertDataTo_TblArchiveDetails([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ArchiveMainID", DbType="BigInt")] System.Nullable<long> archiveMainID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="StrArchiveFileNamePath", DbType="NVarChar(MAX)")] string strArchiveFileNamePath, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ArchiveFileExtension", DbType="NVarChar(10)")] string archiveFileExtension, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileTypeID", DbType="Int")] System.Nullable<int> fileTypeID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileName", DbType="NVarChar(MAX)")] string fileName, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Path", DbType="NVarChar(MAX)")] string path)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), archiveMainID, strArchiveFileNamePath, archiveFileExtension, fileTypeID, fileName, path);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.ExistSerialListInRepository")]
		public ISingleResult<ExistSerialListInRepositoryResult> ExistSerialListInRepository()
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())));
			return ((ISingleResult<ExistSerialListInRepositoryResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_ProductRanking")]
		public ISingleResult<sp_ProductRankingResult> sp_ProductRanking()
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())));
			return ((ISingleResult<sp_ProductRankingResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_Report_Customer_Complete")]
		public ISingleResult<sp_Report_Customer_CompleteResult> sp_Report_Customer_Complete([global::System.Data.Linq.Mapping.ParameterAttribute(Name="CustomerID", DbType="BigInt")] System.Nullable<long> customerID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FromDate", DbType="Date")] System.Nullable<System.DateTime> fromDate, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Todate", DbType="Date")] System.Nullable<System.DateTime> todate)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), customerID, fromDate, todate);
			return ((ISingleResult<sp_Report_Customer_CompleteResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_Report_Product")]
		public ISingleResult<sp_Report_ProductResult> sp_Report_Product([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ProductId", DbType="BigInt")] System.Nullable<long> productId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FromDate", DbType="Date")] System.Nullable<System.DateTime> fromDate, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ToDate", DbType="Date")] System.Nullable<System.DateTime> toDate)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), productId, fromDate, toDate);
			return ((ISingleResult<sp_Report_ProductResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_TotalProduct")]
		public ISingleResult<sp_TotalProductResult> sp_TotalProduct([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ProductID", DbType="BigInt")] System.Nullable<long> productID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RepositoryID", DbType="BigInt")] System.Nullable<long> repositoryID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="GroupRepository", DbType="Bit")] System.Nullable<bool> groupRepository)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), productID, repositoryID, groupRepository);
			return ((ISingleResult<sp_TotalProductResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.CustomerHierarchyList")]
		public ISingleResult<CustomerHierarchyListResult> CustomerHierarchyList([global::System.Data.Linq.Mapping.ParameterAttribute(Name="Parent", DbType="BigInt")] System.Nullable<long> parent)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), parent);
			return ((ISingleResult<CustomerHierarchyListResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.AccHierarchyList")]
		public ISingleResult<AccHierarchyListResult> AccHierarchyList([global::System.Data.Linq.Mapping.ParameterAttribute(Name="Parent", DbType="BigInt")] System.Nullable<long> parent)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), parent);
			return ((ISingleResult<AccHierarchyListResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.CustomerTotalAmount")]
		public ISingleResult<CustomerTotalAmountResult> CustomerTotalAmount()
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())));
			return ((ISingleResult<CustomerTotalAmountResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.PayReceiptForPrint")]
		public ISingleResult<PayReceiptForPrintResult> PayReceiptForPrint([global::System.Data.Linq.Mapping.ParameterAttribute(Name="AccountID", DbType="BigInt")] System.Nullable<long> accountID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ReceiptType", DbType="TinyInt")] System.Nullable<byte> receiptType)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), accountID, receiptType);
			return ((ISingleResult<PayReceiptForPrintResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.Sp_Sales_Report")]
		public ISingleResult<Sp_Sales_ReportResult> Sp_Sales_Report([global::System.Data.Linq.Mapping.ParameterAttribute(Name="RepositoryID", DbType="Int")] System.Nullable<int> repositoryID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ProductParentID", DbType="BigInt")] System.Nullable<long> productParentID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ProductId", DbType="BigInt")] System.Nullable<long> productId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FactoryID", DbType="Int")] System.Nullable<int> factoryID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="CustomerID", DbType="BigInt")] System.Nullable<long> customerID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="SalesManID", DbType="Int")] System.Nullable<int> salesManID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FromDate", DbType="DateTime")] System.Nullable<System.DateTime> fromDate, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ToDate", DbType="DateTime")] System.Nullable<System.DateTime> toDate, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ProductType", DbType="TinyInt")] System.Nullable<byte> productType, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ReportType", DbType="TinyInt")] System.Nullable<byte> reportType, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FactorType", DbType="TinyInt")] System.Nullable<byte> factorType, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FactorRefrence", DbType="TinyInt")] System.Nullable<byte> factorRefrence)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), repositoryID, productParentID, productId, factoryID, customerID, salesManID, fromDate, toDate, productType, reportType, factorType, factorRefrence);
			return ((ISingleResult<Sp_Sales_ReportResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.PayReceiptReport")]
		public ISingleResult<PayReceiptReportResult> PayReceiptReport([global::System.Data.Linq.Mapping.ParameterAttribute(Name="FromDate", DbType="Date")] System.Nullable<System.DateTime> fromDate, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Todate", DbType="Date")] System.Nullable<System.DateTime> todate, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="BigInt")] System.Nullable<long> lngPayReceiptValue)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), fromDate, todate, lngPayReceiptValue);
			return ((ISingleResult<PayReceiptReportResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_ImportAndExportSerialReport")]
		public ISingleResult<sp_ImportAndExportSerialReportResult> sp_ImportAndExportSerialReport([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ProductTypeID", DbType="Int")] System.Nullable<int> productTypeID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RepositoryID", DbType="Int")] System.Nullable<int> repositoryID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ProductId", DbType="BigInt")] System.Nullable<long> productId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FactoryID", DbType="Int")] System.Nullable<int> factoryID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="CustomerID", DbType="BigInt")] System.Nullable<long> customerID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="SerialNumber", DbType="NVarChar(50)")] string serialNumber, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="SerialFromDate", DbType="Date")] System.Nullable<System.DateTime> serialFromDate, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="SerialToDate", DbType="Date")] System.Nullable<System.DateTime> serialToDate)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), productTypeID, repositoryID, productId, factoryID, customerID, serialNumber, serialFromDate, serialToDate);
			return ((ISingleResult<sp_ImportAndExportSerialReportResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_SerilaImportAndExport_ShortReport")]
		public ISingleResult<sp_SerilaImportAndExport_ShortReportResult> sp_SerilaImportAndExport_ShortReport([global::System.Data.Linq.Mapping.ParameterAttribute(Name="RepositoryID", DbType="Int")] System.Nullable<int> repositoryID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ProductId", DbType="BigInt")] System.Nullable<long> productId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FactoryID", DbType="Int")] System.Nullable<int> factoryID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="CustomerID", DbType="BigInt")] System.Nullable<long> customerID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="SerialNumber", DbType="NVarChar(50)")] string serialNumber, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="SerialFromDate", DbType="Date")] System.Nullable<System.DateTime> serialFromDate, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="SerialToDate", DbType="Date")] System.Nullable<System.DateTime> serialToDate)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), repositoryID, productId, factoryID, customerID, serialNumber, serialFromDate, serialToDate);
			return ((ISingleResult<sp_SerilaImportAndExport_ShortReportResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_BoxTotal")]
		public ISingleResult<sp_BoxTotalResult> sp_BoxTotal([global::System.Data.Linq.Mapping.ParameterAttribute(Name="StoreID", DbType="Int")] System.Nullable<int> storeID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="DateOfCreateFrom", DbType="Date")] System.Nullable<System.DateTime> dateOfCreateFrom, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="DateOfCreateTo", DbType="Date")] System.Nullable<System.DateTime> dateOfCreateTo, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="DateOfDeliveryFrom", DbType="Date")] System.Nullable<System.DateTime> dateOfDeliveryFrom, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="DateOfDeliveryTo", DbType="Date")] System.Nullable<System.DateTime> dateOfDeliveryTo)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), storeID, dateOfCreateFrom, dateOfCreateTo, dateOfDeliveryFrom, dateOfDeliveryTo);
			return ((ISingleResult<sp_BoxTotalResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_SerilaDetailsWithBoxID")]
		public ISingleResult<sp_SerilaDetailsWithBoxIDResult> sp_SerilaDetailsWithBoxID([global::System.Data.Linq.Mapping.ParameterAttribute(Name="BoxID", DbType="BigInt")] System.Nullable<long> boxID)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), boxID);
			return ((ISingleResult<sp_SerilaDetailsWithBoxIDResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_SearchSerial")]
		public ISingleResult<sp_SearchSerialResult> sp_SearchSerial([global::System.Data.Linq.Mapping.ParameterAttribute(Name="SerialNumber", DbType="NVarChar(50)")] string serialNumber)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), serialNumber);
			return ((ISingleResult<sp_SearchSerialResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_SerilaDetailsWithSerialMainID")]
		public ISingleResult<sp_SerilaDetailsWithSerialMainIDResult> sp_SerilaDetailsWithSerialMainID([global::System.Data.Linq.Mapping.ParameterAttribute(Name="SerialMainID", DbType="BigInt")] System.Nullable<long> serialMainID)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), serialMainID);
			return ((ISingleResult<sp_SerilaDetailsWithSerialMainIDResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_ExistSerialList")]
		public ISingleResult<sp_ExistSerialListResult> sp_ExistSerialList([global::System.Data.Linq.Mapping.ParameterAttribute(Name="RepositoryID", DbType="Int")] System.Nullable<int> repositoryID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ProductParentID", DbType="BigInt")] System.Nullable<long> productParentID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ProductId", DbType="BigInt")] System.Nullable<long> productId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FactoryID", DbType="Int")] System.Nullable<int> factoryID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="CustomerID", DbType="BigInt")] System.Nullable<long> customerID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="SerialToDate", DbType="Date")] System.Nullable<System.DateTime> serialToDate)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), repositoryID, productParentID, productId, factoryID, customerID, serialToDate);
			return ((ISingleResult<sp_ExistSerialListResult>)(result.ReturnValue));
		}

	}
}
#pragma warning restore 1591
