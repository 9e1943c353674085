/*
 * Plain data holders for a product spreadsheet import, with no logic beyond small lookups and
 * labels. ImportField describes one column, ImportOptions holds the user's import choices,
 * ImportRow carries one parsed row with its state, values and messages, and ImportResult collects
 * the counts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.SqlClient;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using System.Data.SqlClient;
using BellaVan.Classes;


using BellaVan.Definition;
using ObvaVo.Windows;

namespace BellaVan.Classes
{
	#region exceldata

	sealed class ImportField
	{
		public string Key;
		public string Caption;
		public string[] Aliases = new string[0];
		public ImportFieldKind Kind;
		public bool Required;
		public int MaxLength;
		public string Hint;
		/// <summary>فقط برای ایجاد.</summary>
		public bool OnlyNew;
		public ProductCustomField CustomField;
		public string Sample;
		/// <summary>
		/// Returning Caption makes list controls show the field's caption.
		/// </summary>
		public override string ToString() { return Caption; }
	}

	/// <summary>گزینه‌های وارد کردن.</summary>
	sealed class ImportOptions
	{
		public ImportTarget Target;
		public long ParentId;
		public string NewGroupName;
		/// <summary>گروه خودِ کالا.</summary>
		public const long GroupDefault = 0;
		/// <summary>ایجاد گروه جدید با همان نام ردیف.</summary>
		public const long GroupNew = -1;
		public bool CreateMissingGroups = true;
		/// <summary>نام ستون ← شماره گروه. ۰ = گروه خودِ کالا، ۱- = ایجاد گروه با همان نام.</summary>
		public readonly Dictionary<string, long> GroupMap = new Dictionary<string, long>();
		public bool CreateMissingLookups = true;
		public DuplicateAction Duplicates;
		public readonly List<string> DuplicateKeys = new List<string>();
		/// <summary>
		/// AccTypeId starts at 1; the other numeric options start at zero.
		/// </summary>
		public int AccTypeId = 1;
		public int IdentityId;
		public int CustomerType;
		public byte ProductTypeId;
		public int UnitId;
		public int RepositoryId;
	}

	sealed class ImportRow
	{
		public int ExcelRow;
		public ImportRowState State;
		public long ExistingId;
		public long SavedId;
		public long Code;
		public int ReservedPrefix;
		public bool ReservedOk;
		public string ReservedText = "";
		public string GroupName;
		public long GroupId;
		public string GroupText;
		/// <summary>در اصلاح کالا، نام گرفتن همیشه تأیید می‌خواهد.</summary>
		public bool RenameOnUpdate;
		/// <summary>
		/// Cell values are keyed by field Key.
		/// </summary>
		public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
		/// <summary>خالی به‌معنی پاک کردن مقدار فعلی هنگام اصلاح است.</summary>
		public readonly HashSet<string> Clear = new HashSet<string>();
		public readonly List<string> Messages = new List<string>();
		/// <summary>
		/// A missing key yields "" rather than null, so an absent cell and an empty one read the
		/// same here; Clear is what marks a blank that should erase the current value.
		/// </summary>
		public string Get(string key)
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : "";
		}
		public string StateText
		{
			get
			{
				// Every state other than New, Update and Skip, including any unlisted value, is
				// shown as the error label.
				switch (State)
				{
					case ImportRowState.New: return "ثبت جدید";
					case ImportRowState.Update: return "اصلاح موجود";
					case ImportRowState.Skip: return "تکراری - ثبت نمی\u200Cشود";
					default: return "خطا";
				}
			}
		}
		/// <summary>
		/// Messages are joined with the Arabic semicolon and a space; an empty list gives "".
		/// </summary>
		public string MessageText { get { return string.Join("؛ ", Messages); } }
	}

	sealed class ImportResult
	{
		public int Added;
		public int Updated;
		public int Skipped;
		public int Errors;
		public int GroupsCreated;
		public int LookupsCreated;
		/// <summary>اسناد افتتاحی ساخته‌شده هنگام وارد کردن.</summary>
		public int OpeningDocuments;
		public string CustomValuesError;
	}

	#endregion
}
