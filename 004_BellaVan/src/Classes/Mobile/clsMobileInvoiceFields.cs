/*
 * Picks the custom product fields shown on invoices, splits them into per-row and whole-invoice
 * sets, and fingerprints their definition so a client can tell when the layout changed. Values
 * arriving as a JSON object with "cf:<id>" keys go through Parse, TryField, Stored and One, which
 * check each value against its field type and give back either stored text or an error message.
 * RowJson and ToJson do the reverse for sending. Check and Write both work out effective values
 * the same way: the user's entry, then values carried over from a replaced invoice (invoice-level
 * only), then product values, then field defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using BellaVan.Classes.Ai;

namespace BellaVan.Classes.Mobile
{
  /// <summary>فیلدهای ستون‌های فاکتور: نگاشت کلید ثابت قرارداد «‎cf:‎» به فیلدهای سفارشی، و اثر انگشت نسخه قرارداد</summary>
  static class clsMobileInvoiceFields
  {
    /// <summary>فیلدهای فعالی که در فاکتور نمایش داده می‌شوند، به ترتیب نمایش</summary>
    public static List<ProductCustomField> All()
    {
      // Ties on SortOrder are broken by FieldID, so the order is fixed; Version depends on it
      // because the hash input is built in this order.
      return clsProductCustomization.ActiveFields()
        .Where(f => f.ShowInInvoice).OrderBy(f => f.SortOrder).ThenBy(f => f.FieldID).ToList();
    }

    /// <summary>فیلدهای سطر فاکتور</summary>
    public static List<ProductCustomField> RowFields()
    {
      return All().Where(f => f.IsInvoiceRowField).ToList();
    }

    /// <summary>فیلدهای سطح فاکتور؛ یک مقدار برای کل فاکتور</summary>
    public static List<ProductCustomField> LevelFields()
    {
      return All().Where(f => f.IsInvoiceLevelField).ToList();
    }

    /// <summary>اثر انگشت تعریف؛ هر تغییری در ستون‌های فاکتور یا گزینه‌هایشان آن را عوض می‌کند</summary>
    public static string Version()
    {
      var fs = All();
      // With no invoice fields the version is an empty string, not the hash of empty text.
      if (fs.Count == 0) return "";
      var sb = new StringBuilder();
      // Each field adds its properties joined by '|' and ends with ';', so changing any listed
      // property, including caption, list items or default, changes the hash. Booleans are written
      // through StringBuilder.Append(bool).
      foreach (var f in fs)
        sb.Append(f.FieldID).Append('|').Append(f.Caption).Append('|').Append((int)f.FieldType).Append('|')
          .Append(f.ListItems).Append('|').Append(f.Required).Append('|').Append((int)f.InvoicePlace).Append('|')
          .Append(f.InvoiceEditable).Append('|').Append((int)f.InvoiceRepeat).Append('|').Append(f.DefaultValue)
          .Append('|').Append(f.ShowInProductForm).Append(';');
      // SHA-1 gives 40 hex digits; BitConverter puts dashes between them, which are removed, and
      // only the first 12 digits are kept in lower case.
      using (var sha = SHA1.Create())
        return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString())))
          .Replace("-", "").Substring(0, 12).ToLowerInvariant();
    }

    /// <summary>کلید «‎cf:‎۱۲۳» را به فیلد همان مجموعه نگاشت می‌کند</summary>
    public static bool TryField(string key, List<ProductCustomField> pool, out ProductCustomField field)
    {
      field = null;
      // The prefix check is ordinal and case-sensitive, so "CF:5" is rejected.
      if (key == null || !key.StartsWith("cf:", StringComparison.Ordinal)) return false;
      int id;
      // "cf:12" gives id 12; "cf:" or "cf:x" fails. NumberStyles.Integer allows a sign and
      // surrounding spaces, so "cf: 7" still parses.
      if (!int.TryParse(key.Substring(3), NumberStyles.Integer, CultureInfo.InvariantCulture, out id)) return false;
      // Only the given pool is searched, so a row-field key fails when the invoice-level pool is
      // passed.
      field = pool.FirstOrDefault(f => f.FieldID == id);
      return field != null;
    }

    /// <summary>مقدار سیم را به صورت ذخیره‌شدهٔ همین فیلد می‌آورد؛ خطا را در error می‌نویسد</summary>
    public static string Stored(ProductCustomField f, JToken token, out string error)
    {
      error = null;
      // Per-unit fields take either a JSON array or one string, which SplitValues breaks into
      // parts.
      if (f.IsPerUnitField)
      {
        var parts = new List<string>();
        var arr = token as JArray;
        if (arr != null) parts.AddRange(arr.Select(t => Scalar(t)));
        else parts.AddRange(clsProductCustomization.SplitValues(Scalar(token)));
        for (var k = 0; k < parts.Count; k++)
        {
          // Each part is checked and normalized in turn. The first bad part ends the call with ""
          // and its error, because One resets error on every call.
          parts[k] = One(f, parts[k], out error);
          if (error != null) return "";
        }
        return clsProductCustomization.JoinValues(parts);
      }
      // Single-valued fields reject arrays outright instead of taking an element.
      if (token is JArray)
      {
        error = "«" + f.Caption + "» یک مقدار می‌گیرد، نه فهرست.";
        return "";
      }
      return One(f, Scalar(token), out error);
    }

    private static string Scalar(JToken token)
    {
      // JSON booleans become "1"/"0" so the YesNo check accepts them. Objects and arrays are not
      // JValue and become "", which One treats as an empty value.
      if (token == null || token.Type == JTokenType.Null) return "";
      if (token.Type == JTokenType.Boolean) return (bool)token ? "1" : "0";
      var v = token as JValue;
      // Invariant culture keeps numbers such as 1.5 as "1.5" whatever the server culture.
      return v != null ? v.ToString(CultureInfo.InvariantCulture).Trim() : "";
    }

    private static string One(ProductCustomField f, string text, out string error)
    {
      error = null;
      text = (text ?? "").Trim();
      // Empty input is stored as "" without type checks; required fields are enforced separately
      // in Check.
      if (text.Length == 0) return "";
      // The 2000-character limit applies after trimming.
      if (text.Length > 2000) { error = "«" + f.Caption + "» بیش از " + 2000 + " نویسه است."; return ""; }
      switch (f.FieldType)
      {
        case ProductFieldType.List:
          // Both the option and the input go through clsExcelImport.Norm before comparing, but
          // ToStored receives the user's text, not the matched option.
          if (!f.Options().Any(o => clsExcelImport.Norm(o) == clsExcelImport.Norm(text)))
            error = "«" + text + "» در گزینه‌های «" + f.Caption + "» نیست.";
          break;
        case ProductFieldType.YesNo:
          // Only "0", "1" and the two Persian words for yes and no are accepted, matched exactly.
          if (text != "0" && text != "1" && text != "بله" && text != "خیر")
            error = "«" + f.Caption + "» باید بله یا خیر باشد.";
          break;
        case ProductFieldType.Number:
        case ProductFieldType.Amount:
          decimal n;
          if (!clsProductCustomization.TryNumber(text, out n)) error = "«" + f.Caption + "» عدد نیست.";
          break;
        case ProductFieldType.Date:
          if (clsProductCustomization.NormalizeDate(text) == null)
            error = "تاریخ «" + f.Caption + "» معتبر نیست.";
          break;
      }
      // Types outside the switch, such as plain text, are only length-checked before ToStored.
      if (error == null) return clsProductCustomization.ToStored(f, text);
      return "";
    }

    /// <summary>شیء «‎cf:‎» رسیده از سیم را به مقدارهای ذخیره‌شده می‌برد؛ فقط فیلدهای قابل ویرایش پذیرفته می‌شوند</summary>
    public static Dictionary<int, string> Parse(JToken custom, List<ProductCustomField> pool, string where, out string error)
    {
      error = null;
      var obj = custom as JObject;
      // A missing or non-object value returns null with a null error, while a failure returns null
      // with an error set.
      if (obj == null) return null;
      var values = new Dictionary<int, string>();
      foreach (var prop in obj.Properties())
      {
        ProductCustomField f;
        if (!TryField(prop.Name, pool, out f))
        {
          // One unknown key fails the whole object; no partial result is returned.
          error = "فیلد «" + prop.Name + "» برای " + where + " در فرم فاکتور نیست (تعریف فیلدهای فاکتور عوض شده یا کلید نادرست است).";
          return null;
        }
        // Read-only fields sent by the client are rejected instead of ignored.
        if (!f.InvoiceEditable)
        {
          error = "«" + f.Caption + "» در فاکتور فقط نمایشی است و مقدارش از کالا می‌آید.";
          return null;
        }
        var v = Stored(f, prop.Value, out error);
        if (error != null) return null;
        values[f.FieldID] = v;
      }
      return values;
    }

    /// <summary>مقدار ذخیره‌شده را برای سیم می‌سازد؛ فیلد تک‌واحدی به صورت فهرست</summary>
    public static JToken ToJson(ProductCustomField f, string stored)
    {
      // Per-unit values go out as an array of the split parts; other values go out as one string,
      // with null sent as "".
      if (f != null && f.IsPerUnitField) return new JArray(clsProductCustomization.SplitValues(stored));
      return new JValue(stored ?? "");
    }

    /// <summary>مقدارهای یک سطر را به شیء «‎cf:‎» برای سیم می‌برد</summary>
    public static JObject RowJson(Dictionary<int, string> values, List<ProductCustomField> pool)
    {
      var o = new JObject();
      if (values == null) return o;
      foreach (var pair in values)
      {
        // Values whose field is not in the pool are left out of the output without an error.
        var f = pool.FirstOrDefault(x => x.FieldID == pair.Key);
        if (f != null) o["cf:" + pair.Key] = ToJson(f, pair.Value);
      }
      return o;
    }

    /// <summary>مقدار مؤثر ستون ردیف: انتخاب کاربر، وگرنه مقدار روی کالا، وگرنه مقدار پیش‌فرض</summary>
    private static string RowValue(AiDraftRow r, ProductCustomField f, Dictionary<long, Dictionary<int, string>> products)
    {
      string v;
      // The user's entry counts only for editable fields.
      if (r.Custom != null && f.InvoiceEditable && r.Custom.TryGetValue(f.FieldID, out v)) return v;
      // Per-unit fields never fall back to product values or defaults.
      if (f.IsPerUnitField) return "";
      Dictionary<int, string> p;
      if (products.TryGetValue(r.ProductId, out p) && p.TryGetValue(f.FieldID, out v))
        return v ?? "";
      // If the field is on the product form but the product has no value, the result is empty;
      // otherwise it is the field default.
      return f.ShowInProductForm ? "" : clsProductCustomization.DefaultStored(f);
    }

    /// <summary>مقدار هر ستون سطح فاکتور: انتخاب کاربر، وگرنه ستون همین فاکتور را برای متمم/اصلاح، وگرنه مقدار نخستین کالایی که دارد</summary>
    private static Dictionary<int, string> LevelValues(AiDraft d, List<ProductCustomField> level,
      Dictionary<long, Dictionary<int, string>> products, Dictionary<int, string> carried)
    {
      var V = new Dictionary<int, string>();
      foreach (var f in level)
      {
        string v;
        if (d.InvoiceCustom != null && f.InvoiceEditable && d.InvoiceCustom.TryGetValue(f.FieldID, out v)) { V[f.FieldID] = v; continue; }
        if (carried != null && carried.TryGetValue(f.FieldID, out v)) { V[f.FieldID] = v ?? ""; continue; }
        v = null;
        // Rows are scanned in order and the first non-empty product value wins: if the first row's
        // product has "" and the second has "x", the result is "x".
        foreach (var r in d.Rows)
        {
          Dictionary<int, string> p;
          string x;
          if (products.TryGetValue(r.ProductId, out p) && p.TryGetValue(f.FieldID, out x) &&
              !string.IsNullOrEmpty(x)) { v = x; break; }
        }
        // Every level field gets an entry, which the lookup V[f.FieldID] in Check relies on.
        V[f.FieldID] = v ?? clsProductCustomization.DefaultStored(f);
      }
      return V;
    }

    /// <summary>ستون‌های اجباری سطح فاکتور و ستون‌های اجباری تک‌واحدی ردیف را بررسی می‌کند؛ پیام خطا یا null</summary>
    public static string Check(AiDraft d)
    {
      // With no invoice fields there is nothing to require.
      if (All().Count == 0) return null;
      var products = clsProductCustomization.Values(d.Rows.Select(r => r.ProductId).Distinct());
      // A positive ReplacesInvoiceId loads that invoice's stored level values so they act as
      // fallbacks.
      var carried = d.ReplacesInvoiceId > 0 ? clsInvoiceCustomValues.LoadInvoice(d.ReplacesInvoiceId) : null;
      var V = LevelValues(d, LevelFields(), products, carried);
      // Only required, editable level fields are checked; required read-only ones are not.
      foreach (var f in LevelFields().Where(x => x.Required && x.InvoiceEditable))
        if ((V[f.FieldID] ?? "").Trim().Length == 0) return "«" + f.Caption + "» را وارد کنید.";
      // For row fields, only required per-unit fields are checked, once per row.
      foreach (var f in RowFields().Where(x => x.IsPerUnitField && x.Required))
        for (var i = 0; i < d.Rows.Count; i++)
        {
          // A quantity of 2.6 needs 3 values. If FilledCount reports 2, the message names the row
          // (1-based), the product and both counts.
          var need = PerUnitCount(d.Rows[i], f);
          var have = clsProductCustomization.FilledCount(RowValue(d.Rows[i], f, products));
          if (have < need)
            return "ردیف " + (i + 1) + " (" + d.Rows[i].ProductName + "): برای «" + f.Caption + "» به تعداد کالا " + need + " مقدار لازم است و " + have + " مقدار آمده.";
        }
      return null;
    }

    /// <summary>تعداد مقدارهایی که ستون تک‌واحدی ردیف لازم دارد؛ برابر تعداد کالای ردیف</summary>
    private static int PerUnitCount(AiDraftRow r, ProductCustomField f)
    {
      switch (f.InvoiceRepeat)
      {
        // Math.Round uses banker's rounding by default, so 2.5 rounds to 2.
        case InvoiceFieldRepeat.PerUnit1: return (int)Math.Round(r.Quantity);
        case InvoiceFieldRepeat.PerUnit3: return (int)Math.Round(r.Quantity);
        // Other repeat modes need 0 values, so the check never fails for them.
        default: return 0;
      }
    }

    /// <summary>مقدارهای تأییدشده را روی سطرها و خود فاکتور ذخیره می‌کند</summary>
    public static void Write(AiDraft d, TblInvoice inv, List<KeyValuePair<AiDraftRow, TblInvoiceDetail>> lines, TblInvoice old)
    {
      var rows = RowFields();
      var level = LevelFields();
      // With an old invoice, the method continues even when no fields exist, so its stored level
      // values are still copied to the new invoice.
      if (rows.Count == 0 && level.Count == 0 && old == null) return;
      var products = clsProductCustomization.Values(d.Rows.Select(r => r.ProductId).Distinct());
      if (rows.Count > 0)
        foreach (var pair in lines)
        {
          var V = new Dictionary<int, string>();
          // Every row field is written for each line, including empty values.
          foreach (var f in rows) V[f.FieldID] = RowValue(pair.Key, f, products);
          clsInvoiceCustomValues.Save(pair.Value.InvoiceDetailsID, V);
        }
      var carried = old != null ? clsInvoiceCustomValues.LoadInvoice(old.InvoiceID) : null;
      // Starting from the carried values keeps entries for fields no longer shown; fresh level
      // values then overwrite matching ids.
      var all = new Dictionary<int, string>(carried ?? new Dictionary<int, string>());
      foreach (var pair in LevelValues(d, level, products, carried)) all[pair.Key] = pair.Value;
      // Nothing is saved on the invoice when there are no values at all.
      if (all.Count > 0) clsInvoiceCustomValues.SaveInvoice(inv.InvoiceID, all);
    }
  }
}
