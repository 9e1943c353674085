/*
 * Creates or updates a customer or product from a phone command, then answers with a reply object.
 * Definition splits the kind into customer/product and create/update. It checks access, the schema
 * version and, on update, the record's base version, then validates each sent value against the
 * form's fields and lookups. The values go into one import row, which is saved through
 * clsExcelImport inside Db.SaveQuiet. DefinitionConflict reports the current version back to the
 * phone. The appointment helpers record a done result once in TblMobileCommand, and Day parses a
 * fixed yyyy-MM-dd date.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Transactions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BellaVan.Core;

namespace BellaVan.Classes.Mobile
{
	static partial class clsMobileCommands
	{
		#region تعریف

		/// <summary>
		/// ثبت اشخاص و کالا از گوشی.
		///
		/// گوشی یک فرمان «ثبت» می\u200Cفرستد: نوع آن، شماره کاربری گیرنده و مقدار فیلدها با همان
		/// کلید فیلدهایی که خودش از پایگاه گرفته.
		/// </summary>
		/// <param name="kind">customer.create / customer.update / product.create / product.update</param>
		static JObject Definition( Guid id, string kind, string device, short userId, bool force, JObject data )
		{
			// A missing payload is rejected before anything is read from the database.
			if ( data == null )
				return Reject( id, kind, device, userId, "داده فرمان خالی است." );

			// Kind is matched only by prefix and suffix. Any kind not starting with "customer." is
			// handled as a product, and any kind not ending in ".create" as an update; for example
			// "product.update" gives customer false, create false, form 2 and type "Product".
			bool customer = kind.StartsWith( "customer.", StringComparison.Ordinal );
			bool create   = kind.EndsWith( ".create", StringComparison.Ordinal );
			// The form number selects the field list, lookups, schema and version counter used in
			// every later step.
			int  form     = customer ? 1 : 2;
			string type   = customer ? "Customer" : "Product";

			// Rights are checked for the phone user in userId, not for the user signed in on the
			// desktop.
			AccessCheck access = clsAccess.For( userId );
			if ( !access.Can( customer ? "def.customer.open" : "def.product.open" ) )
				return Reject( id, kind, device, userId,
					"دسترسی به تعریف " + ( customer ? "اشخاص" : "کالا" ) + " داده نشده است." );

			// If the phone's schemaVersion differs from the stored one, its field keys may be
			// stale, so the reply carries the current schema version instead of a plain rejection.
			long schemaNow = clsMobileStore.EntityVersion( "Schema", form );
			if ( Long( data[ "schemaVersion" ] ) != schemaNow )
				return SchemaChanged( id, form, schemaNow );

			/* ------------- در حالت اصلاح، رکورد و نسخه پایه ------------- */

			long entityId   = 0;
			long baseVersion = 0;
			TblCustomer old = null;
			TblProduct  oldProduct = null;
			JObject oldValues = null;

			if ( !create )
			{
				entityId    = Long( data[ "entityId" ] );
				baseVersion = Long( data[ "baseVersion" ] );
				if ( entityId <= 0 )
					return Reject( id, kind, device, userId, "شناسه رکورد (entityId) مشخص نیست." );
				if ( baseVersion <= 0 )
					return Reject( id, kind, device, userId,
						"نسخه پایه (baseVersion) مشخص نیست؛ گوشی باید نسخه\u200Cای را که از رکورد دیده بفرستد." );

				bool assigned;
				if ( customer )
				{
					// Here assigned is true when the record is missing or recycled (Recycle true
					// for customers, Recycle == 3 for products); it is later passed to
					// DefinitionConflict as the deleted flag.
					old = Db.Read( db => db.TblCustomers.FirstOrDefault( c => c.CustomerID == entityId ) );
					assigned = old == null || old.Recycle;
					// Only rows with CustomerTypeCode 1 are edited from the phone; other customer
					// rows are refused.
					if ( old != null && old.CustomerTypeCode != 1 )
						return Reject( id, kind, device, userId,
							"این رکورد یک حساب است، نه شخص؛ از گوشی تغییر نمی\u200Cکند." );
					if ( old != null && !access.CanUseAccount( entityId ) )
						return Reject( id, kind, device, userId,
							"دسترسی به حساب این شخص داده نشده است." );
				}
				else
				{
					oldProduct = Db.Read( db => db.TblProducts.FirstOrDefault( p => p.ProductID == entityId ) );
					assigned = oldProduct == null || oldProduct.Recycle == 3;
					if ( oldProduct != null && oldProduct.IsGroup )
						return Reject( id, kind, device, userId,
							"این رکورد گروه کالاست؛ از گوشی تغییر نمی\u200Cکند." );
				}

				// A missing record gets a not-found rejection here, so only a recycled record
				// reaches the conflict below.
				if ( old == null && oldProduct == null )
					return Reject( id, kind, device, userId,
						( customer ? "شخص" : "کالا" ) + " پیدا نشد." );

				// This is an optimistic version check: if the phone saw version 7 and the desktop
				// has since saved version 8, the reply is a conflict carrying version 8.
				if ( assigned ||
				     clsMobileStore.EntityVersion( type, entityId ) != baseVersion )
					return DefinitionConflict( id, type, entityId, assigned );

				// The stored values, keyed by field key, are used to compare locked fields and to
				// restore the name.
				oldValues = customer ? clsMobileDefinitions.CustomerValues( new[] { old } )[ entityId ]
				                     : clsMobileDefinitions.ProductValues( new[] { oldProduct } )[ entityId ];
			}

			/* ------------- مقدار فیلدها ------------- */

			var fields = clsMobileDefinitions.Fields( form );
			var byKey  = fields.ToDictionary( f => f.Key );
			JObject values = data[ "values" ] as JObject ?? new JObject();
			var text = new Dictionary<string, string>();
			var lookups = clsMobileDefinitions.Lookups( form );

			// Each sent property is checked in turn, and the first failure rejects the whole
			// command before anything is saved.
			foreach ( JProperty prop in values.Properties() )
			{
				ImportField field;
				if ( !byKey.TryGetValue( prop.Name, out field ) )
					return Reject( id, kind, device, userId,
						"فیلد «" + prop.Name + "» در فرم نیست (تعریف فرم عوض شده یا کلید نادرست است)." );

				string v = StringOf( prop.Value );
				string caption = field.CustomField != null ? field.CustomField.Caption : field.Caption;

				// OnlyNew fields are refused on update even when the sent value is unchanged.
				if ( !create && field.OnlyNew )
					return Reject( id, kind, device, userId,
						"«" + caption + "» فقط هنگام ثبت تازه گرفته می\u200Cشود." );

				/* مشخصات اصلی (کد، نوع حساب و نام اشخاص) در اصلاح عوض نمی\u200Cشود. */
				if ( !create && ( field.Key == "code" || field.Key == "acctype" ||
				                  ( customer && field.Key == "name" ) ) )
				{
					// A locked field may be sent unchanged, compared after clsExcelImport.Norm on
					// both sides. Because of the continue it never enters text, so it is neither
					// written nor cleared.
					if ( clsExcelImport.Norm( v ) == clsExcelImport.Norm( (string) oldValues[ field.Key ] ) )
						continue;
					return Reject( id, kind, device, userId,
						"«" + caption + "» در اصلاح تغییر نمی\u200Cکند." );
				}

				/* مقدار فهرستی باید از گزینه\u200Cهای همان فهرست باشد. */
				string listName = clsMobileDefinitions.LookupOf( form, field.Key );
				// An empty value skips the lookup check, so clearing a list field is allowed.
				if ( listName != null && v.Length > 0 )
				{
					JArray choices = lookups[ listName ] as JArray;
					if ( choices == null || !choices.Any( o => clsExcelImport.Norm( (string) o[ "name" ] ) == clsExcelImport.Norm( v ) ) )
						return Reject( id, kind, device, userId,
							"«" + v + "» در فهرست «" + caption + "» نیست." );
				}

				/* فیلد آزاد از نوع فهرست یا بله/خیر باید مقدار مجاز همان نوع را داشته باشد. */
				if ( field.CustomField != null && v.Length > 0 )
				{
					ProductCustomField cf = field.CustomField;
					if ( cf.FieldType == ProductFieldType.List &&
					     !cf.Options().Any( o => clsExcelImport.Norm( o ) == clsExcelImport.Norm( v ) ) )
						return Reject( id, kind, device, userId, "«" + v + "» در گزینه\u200Cهای «" + cf.Caption + "» نیست." );
					// A YesNo field accepts only "0", "1" or the two Persian yes/no words.
					if ( cf.FieldType == ProductFieldType.YesNo && v != "0" && v != "1" &&
					     v != "بله" && v != "خیر" )
						return Reject( id, kind, device, userId, "«" + cf.Caption + "» باید بله یا خیر باشد." );
				}

				text[ field.Key ] = v;
			}

			/* ------------- مشخصات ثبت ------------- */

			var options = new ImportOptions
			{
				Target     = clsMobileDefinitions.TargetOf( form ),
				Duplicates = create ? DuplicateAction.Error : DuplicateAction.Update,
				CreateMissingGroups = false,
				CreateMissingLookups = false,
				AccTypeId  = 1,
				CustomerType = 0
			};
			// A create treats a duplicate as an error, while an update lets the match update. For
			// customers the name is also a duplicate key, so a person with the same name counts as
			// a duplicate.
			if ( customer )
				options.DuplicateKeys.Add( "name" );

			if ( !create && !customer )
			{
				options.ParentId = oldProduct.ParentID;   // گوشی جابه\u200Cجایی درخت کالا را نمی\u200Cزند
			}

			if ( create )
			{
				long groupId = Long( data[ "groupId" ] );
				if ( customer )
				{
					// A customer group must be active, have CustomerCod above 100 and AccMainCod
					// 0. A groupId of 0 skips the check and leaves ParentId at 0.
					if ( groupId > 0 && !Db.Read( db => db.TblCustomers.Any(
							c => c.CustomerID == groupId && c.Recycle == false && c.CustomerCod > 100 && c.AccMainCod == 0 ) ) )
						return Reject( id, kind, device, userId, "سرگروه شماره " + groupId + " پیدا نشد." );

					// The lowest IdentityID is used, or 1 when the table is empty.
					options.IdentityId = Db.Read( db => db.tblIdentities.OrderBy( i => i.IdentityID ).Select( i => (int?) i.IdentityID ).FirstOrDefault() ) ?? 1;
				}
				else
				{
					/* بدون گروه: پرکاربردترین گروه، وگرنه نخستین گروه کالا. */
					if ( groupId <= 0 )
					{
						// The fallback is the parent with the most active children; if no product
						// has a parent, the lowest-numbered active group is used instead.
						groupId = Db.Read( db => ( from p in db.TblProducts
						                            where p.Recycle == 1 && p.ParentID != 0
						                            group p by p.ParentID into g
						                            orderby g.Count() descending
						                            select (long?) g.Key ).FirstOrDefault() ) ?? 0;
						if ( groupId <= 0 )
							groupId = Db.Read( db => db.TblProducts
										.Where( p => p.Recycle == 1 && p.IsGroup )
										.OrderBy( p => p.ProductID ).Select( p => (long?) p.ProductID ).FirstOrDefault() ) ?? 0;
						if ( groupId <= 0 )
							return Reject( id, kind, device, userId,
								"در دسکتاپ هیچ گروه کالایی تعریف نشده است؛ ابتدا یک گروه کالا بسازید." );
					}
					// The chosen group must be active and be either a group or a top-level
					// product.
					if ( !Db.Read( db => db.TblProducts.Any(
							p => p.ProductID == groupId && p.Recycle == 1 &&
							     ( p.IsGroup || p.ParentID == 0 ) ) ) )
						return Reject( id, kind, device, userId,
							"گروه کالا شماره " + groupId + " پیدا نشد." );

					// The lowest unit, repository and product type ids are taken. Only a missing
					// unit is rejected; the repository falls back to 0 and the product type to 1.
					options.UnitId       = Db.Read( db => db.TblUnits.OrderBy( u => u.UnitID ).Select( u => (int?) u.UnitID ).FirstOrDefault() ) ?? 0;
					options.RepositoryId = Db.Read( db => db.TblRepositories.OrderBy( r => r.RepositoryID ).Select( r => (int?) r.RepositoryID ).FirstOrDefault() ) ?? 0;
					options.ProductTypeId = Db.Read( db => db.TblProductTypes.OrderBy( t => t.ProductTypeID ).Select( t => (byte?) t.ProductTypeID ).FirstOrDefault() ) ?? (byte) 1;
					if ( options.UnitId == 0 )
						return Reject( id, kind, device, userId, "هیچ واحد شمارشی تعریف نشده است." );
				}
				options.ParentId = groupId;
			}

			var schema = clsMobileDefinitions.Schema( form );
			var hidden = new HashSet<string>( schema[ "fields" ].Where( f => (bool) f[ "hidden" ] ).Select( f => (string) f[ "key" ] ) );

			/* فیلد آزاد اجباری؛ فیلدی که کاربر از نمایش برداشته اجباری نمی\u200Cشود. */
			Dictionary<int, string> custom = create ? new Dictionary<int, string>()
			                    : clsMobileDefinitions.CustomValues( form, new[] { entityId } ).TryGetValue( entityId, out custom ) ? custom : new Dictionary<int, string>();
			// A required custom field that was not sent still passes if it has a value: on create
			// its default is used, on update the stored value. For example, an unsent required
			// field with default "A" passes on create. A value of only spaces fails.
			foreach ( ImportField field in fields.Where( x => x.CustomField != null && x.CustomField.Required && !hidden.Contains( x.Key ) ) )
			{
				string t;
				if ( !text.TryGetValue( field.Key, out t ) )
				{
					if ( create )
						t = field.CustomField.DefaultValue ?? "";
					else
						t = custom.TryGetValue( field.CustomField.FieldID, out t ) ? t : "";
				}
				if ( t.Trim().Length == 0 )
					return Reject( id, kind, device, userId,
						"«" + field.CustomField.Caption + "» اجباری است." );
			}

			/* سطر ورودی برای بازبینی؛ فیلدی که گوشی نفرستاده خالی است. */
			var index = new Dictionary<string, int>();
			// One input row in field order: index maps each key to its column, and unsent fields
			// are "".
			var record = new string[ fields.Count ];
			for ( int i = 0; i < fields.Count; i++ )
			{
				index[ fields[ i ].Key ] = i;
				string sent;
				record[ i ] = text.TryGetValue( fields[ i ].Key, out sent ) ? sent : "";
			}
			// When the phone omits the name on update, the old name is put into the row so
			// validation sees the existing name and not an empty one.
			if ( !create && !text.ContainsKey( "name" ) )   // نام در اصلاح قفل است: همان قبلی، نه خالی
				record[ index[ "name" ] ] = (string) oldValues[ "name" ];

			/* کالای تازه بی\u200Cنام پذیرفته نمی\u200Cشود. */
			if ( create && !customer )
			{
				string candidates;
				// A new product needs a non-empty name.
				if ( !text.TryGetValue( "name", out candidates ) || candidates.Length == 0 )
					return Reject( id, kind, device, userId, "نام کالا خالی است." );
			}

			var rows = clsExcelImport.Prepare( options, fields, index, null, new List<string[]> { record }, 1 );
			if ( rows.Count == 0 )
				return Reject( id, kind, device, userId, "هیچ مقداری فرستاده نشده است." );

			ImportRow row = rows[ 0 ];
			// An Error row is rejected with its own message. On create, any state other than
			// Insert (such as a match with an existing record) is also rejected.
			if ( row.State == ImportRowState.Error )
				return Reject( id, kind, device, userId, row.MessageText );
			if ( create && row.State != ImportRowState.Insert )
				return Reject( id, kind, device, userId, row.MessageText.Length > 0 ? row.MessageText : "تکراری است." );

			/* در اصلاح، تکرار با رکورد دیگری رد می\u200Cشود و پیام تکرارِ همین رکورد کنار می\u200Cرود. */
			if ( !create )
			{
				// On update, a match with a different record is refused. A match with this same
				// record is accepted, and the first message is dropped as that match's notice.
				if ( row.ExistingId != 0 && row.ExistingId != entityId )
					return Reject( id, kind, device, userId,
						"کد، نام یا بارکد با رکورد دیگری یکی است: " + ( row.Messages.Count > 0 ? row.Messages[ 0 ] : "" ) );
				if ( row.ExistingId != 0 && row.Messages.Count > 0 )
					row.Messages.RemoveAt( 0 );
				// The row is forced to update entityId whatever Prepare chose. Sent-but-empty
				// fields are added to Clear, and renaming applies only to products.
				row.State          = ImportRowState.Update;
				row.ExistingId     = entityId;
				row.RenameOnUpdate = !customer;
				/* فیلد فرستاده\u200Cشده و خالی = گوشی پاک کرده؛ فیلد نفرستاده دست نخورده می\u200Cماند. */
				foreach ( KeyValuePair<string, string> g in text.Where( g => g.Value.Length == 0 ) )
					row.Clear.Add( g.Key );
			}

			/* ------------- نتیجه بازبینی ------------- */

			if ( row.Messages.Count > 0 )
				return Reject( id, kind, device, userId, string.Join( "؛ ", row.Messages ) );

			/* فیلدهای آزاد: شماره فیلد ← مقدار. */
			var customWrite = new Dictionary<int, string>();
			// A custom value that was sent takes the row's value through row.Get. On create, an
			// unsent field with a default gets that default. On update, an unsent field is left as
			// stored.
			foreach ( ImportField field in fields.Where( x => x.CustomField != null ) )
			{
				if ( text.ContainsKey( field.Key ) )
					customWrite[ field.CustomField.FieldID ] = row.Get( field.Key );
				else if ( create && !string.IsNullOrEmpty( field.CustomField.DefaultValue ) )
					customWrite[ field.CustomField.FieldID ] = field.CustomField.DefaultValue;
			}

			// Unsaved desktop edits would mix into this save, so the phone gets "busy" and retries
			// later.
			if ( Db.HasPendingChanges() )
				return Reply( id, "busy", "الان کاربری در برنامه مشغول ثبت است؛ چند لحظه بعد دوباره تلاش می\u200Cشود." );

			bool changed = false;
			long savedId = 0;
			long code = 0;
			// The save is attributed to the phone user. The finally block restores the previous
			// user even if saving throws.
			short oldUser = clsPublic.shortUserID;
			clsPublic.shortUserID = userId;
			string saveError;
			bool ok;
			try
			{
				// The version is checked again inside the save, because the desktop may have saved
				// after the first check. Returning false aborts the save, and ok becomes false.
				ok = Db.SaveQuiet( () =>
				{
					if ( !create && clsMobileStore.EntityVersion( type, entityId ) != baseVersion )
					{
						changed = true;
						return false;
					}
					/* ثبت رکورد و فیلدهای آزاد در همان تراکنش. */
					savedId = clsExcelImport.SaveInTransaction( options, row );
					clsMobileDefinitions.WriteCustomValues( form, savedId, customWrite );

					BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
					// The code is read back after saving. First throws if the saved row is
					// missing, which fails the save.
					code = customer ? db.TblCustomers.Where( c => c.CustomerID == savedId ).Select( c => c.CustomerCod ).First()
					                : db.TblProducts.Where( p => p.ProductID == savedId ).Select( p => p.ProductCod ).First();

					JObject r = Reply( id, "done" );
					r[ "text" ] = ( create ? "ثبت " : "اصلاح " ) + ( customer ? "شخص " : "کالای " ) + row.Get( "name" ) + " کد " + code;
					r[ "entity" ] = new JObject
					{
						{ "type", type },
						{ "id", savedId },
						{ "number", code },
						{ "version", VersionInTransaction( type, savedId ) }
					};
					r[ "schemaVersion" ] = schemaNow;
					// The reply is stored in the same transaction, so Stored(id) later returns
					// exactly this object.
					RecordInTransaction( id, device, kind, userId, 1, r );
					return true;
				}, out saveError );
			}
			finally
			{
				clsPublic.shortUserID = oldUser;
			}

			if ( !ok )
			{
				if ( changed )
					return DefinitionConflict( id, type, entityId, false );

				/* اگر پاسخ این فرمان پیش\u200Cتر ثبت شده، همان را برگردان. */
				JObject already = Stored( id );
				// A command id already recorded by an earlier call returns that stored reply
				// marked duplicate, unless its state is "review". This makes a resent command
				// harmless.
				if ( already != null && (string) already[ "state" ] != "review" )
				{
					already[ "duplicate" ] = true;
					return already;
				}
				return Reply( id, "error", string.IsNullOrWhiteSpace( saveError )
					? "ذخیره با خطا متوقف شد؛ چیزی ثبت نشد (جزئیات در لاگ برنامه)." : saveError.Trim() );
			}

			// On success the stored reply is read back, with a bare done reply used only if none
			// is found.
			JObject result = Stored( id ) ?? Reply( id, "done" );
			// The device is added to the audit text only when it is non-empty.
			clsAuditLog.Write( create ? "ثبت" : "اصلاح", clsMobileCommands.PhotoMark, id.ToString(), (string) result[ "text" ] + ( device.Length > 0 ? " (دستگاه " + device + ")" : "" ) + " — فرمان " + kind );
			return result;
		}

		/// <summary>تداخل در فرمان تعریف: نسخه فعلی را هم به گوشی می\u200Cدهد.</summary>
		static JObject DefinitionConflict( Guid id, string type, long entityId, bool deleted )
		{
			// The version is read at call time, so even a deleted record reports its last stored
			// version.
			JObject result = Reply( id, "conflict",
				deleted ? "این رکورد در دسکتاپ حذف شده است."
				        : "این رکورد بعد از آخرین همگام\u200Cسازی گوشی در دسکتاپ تغییر کرده است." );
			result[ "current" ] = new JObject
			{
				{ "type", type },
				{ "id", entityId },
				{ "version", clsMobileStore.EntityVersion( type, entityId ) },
				{ "deleted", deleted }
			};
			return result;
		}

		#endregion

		/// <summary>فرمان نوبت از گوشی (appt.*).</summary>
		public static bool IsAppt( string kind )
		{
			// A null kind returns false instead of throwing.
			return kind != null && kind.StartsWith( "appt.", StringComparison.Ordinal );
		}

		/// <summary>نتیجه موفق فرمان نوبت؛ آن را هم ثبت می\u200Cکند.</summary>
		static JObject Done( Guid id, string kind, string device, short userId, string text, long entityId, long number )
		{
			// Appointment replies always carry version 0.
			JObject r = Reply( id, "done" );
			r[ "text" ] = text;
			r[ "entity" ] = new JObject
			{
				{ "type", "Appt" },
				{ "id", entityId },
				{ "number", number },
				{ "version", 0 }
			};
			// A failure to record is only logged, so the phone still receives done for an
			// appointment that was saved.
			try
			{
				RecordDone( id, device, kind, userId, r );
			}
			catch ( Exception ex )
			{
				/* ثبت نتیجه نشد؛ خطا فقط در لاگ می\u200Cرود و پاسخ برمی\u200Cگردد. */
				clsErrorLog.Write( ex, "ثبت نتیجه فرمان نوبت" );
			}
			return r;
		}

		/// <summary>نتیجه فرمان را یک بار در TblMobileCommand می\u200Cنویسد.</summary>
		static void RecordDone( Guid id, string device, string kind, short userId, JObject result )
		{
			clsMobileStore.Run( c =>
			{
				// IF NOT EXISTS makes a second call with the same id a no-op, so the first
				// recorded result is kept.
				using ( var cmd = new SqlCommand(
					"IF NOT EXISTS (SELECT 1 FROM dbo.TblMobileCommand WHERE CommandID = @id) " +
					"INSERT dbo.TblMobileCommand (CommandID, DeviceID, Kind, UserID, State, ResultJson, CreatedAt) " +
					"VALUES (@id, @d, @k, @u, @s, @j, GETDATE())", c ) )
				{
					cmd.Parameters.Add( "@id", SqlDbType.UniqueIdentifier ).Value = id;
					// Device and kind are cut to the declared sizes of 60 and 30; for example, a
					// 35-character kind keeps its first 30 characters.
					cmd.Parameters.Add( "@d", SqlDbType.NVarChar, 60 ).Value = device.Length > 60 ? device.Substring( 0, 60 ) : device;
					cmd.Parameters.Add( "@k", SqlDbType.VarChar, 30 ).Value = kind.Length > 30 ? kind.Substring( 0, 30 ) : kind;
					cmd.Parameters.Add( "@u", SqlDbType.SmallInt ).Value = userId;
					cmd.Parameters.Add( "@s", SqlDbType.TinyInt ).Value = (byte) 1;
					// A size of -1 means nvarchar(max); the JSON is written without indentation.
					cmd.Parameters.Add( "@j", SqlDbType.NVarChar, -1 ).Value = ( (JToken) result ).ToString( Formatting.None );
					cmd.ExecuteNonQuery();
				}
			} );
		}

		/// <summary>تشخیص روز: کلید yyyy-MM-dd یک تقویم ثابت و مستقل از فارسی/میلادی ویندوز</summary>
		static bool Day( JToken token, out DateTime date )
		{
			// Parsing is exact and culture-independent: "2024-03-05" parses, but "2024-3-5" fails
			// and leaves date at its default value.
			return DateTime.TryParseExact( StringOf( token ), "yyyy-MM-dd", CultureInfo.InvariantCulture,
				DateTimeStyles.None, out date );
		}
	}
}
