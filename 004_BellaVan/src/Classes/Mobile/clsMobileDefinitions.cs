/*
 * Builds the JSON that the mobile client uses for the customer form (id 1) and the product form
 * (any other id): a schema of fields, tabs, invoice fields and reference lists, the stored values
 * of each record, and the write-back of custom field values. Schema takes its field list from
 * Fields. It marks each field hidden through the customization layout and the built-in control
 * maps, then attaches the lookup lists from Lookups. CustomerValues and ProductValues load each
 * id-to-name table once per call and batch-read custom values through CustomValues. They then emit
 * one JObject per record, and AddCustom uses the same Fields list as Schema, so value keys match
 * schema keys. WriteCustomValues updates, inserts or deletes one custom value per submitted field
 * on the shared data context.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using BellaVan.Core;

namespace BellaVan.Classes.Mobile
{
    internal static class clsMobileDefinitions
    {
        /// <summary>Form ids in the bundle: 1 = Customer, 2 = Product.</summary>
        public const int FormCustomer = 1;
        /// <summary>
        /// TargetOf, Schema, Lookups and the custom value table choice all test only for
        /// FormCustomer, so any other form id, including 0, takes the product path.
        /// </summary>
        public const int FormProduct = 2;

        /// <summary>Built-in controls behind each key.</summary>
        private static readonly Dictionary<string, string[]> CustomerControls = new Dictionary<string, string[]>
        {
            ["identity"] = new[] { "cmbsex" },
            ["acctype"] = new[] { "cmbAccType" },
            ["custtype"] = new[] { "cmbCustomerType" },
            ["alias"] = new[] { "txtAliasName" },
            ["mob"] = new[] { "txtMob" },
            ["tel"] = new[] { "txtTel" },
            ["address"] = new[] { "txtAddress" },
            ["national"] = new[] { "txtNationalCod" },
            ["economic"] = new[] { "txtCodes" },
            ["postal"] = new[] { "txtPostalCod" },
            ["email"] = new[] { "txtEmail" },
            ["website"] = new[] { "txtWebSite" },
            ["account"] = new[] { "txtAccountNumber" },
            ["birthday"] = new[] { "mskBirthDay" },
            ["married"] = new[] { "mskMarriedDate" },
            ["creditcheck"] = new[] { "txtTotalCreditWithCheck" },
            ["creditnocheck"] = new[] { "txtTotalCreditWithOutCheck" },
            ["favorites"] = new[] { "txtFavorites" },
            ["description"] = new[] { "txtDescription" },
        };

        /// <summary>
        /// Keys match the import field keys. A built-in field with no entry here, such as "code" or
        /// "name", gets null from TryGetValue in Schema, so HiddenIn reports it visible whatever
        /// the layout says.
        /// </summary>
        private static readonly Dictionary<string, string[]> ProductControls = new Dictionary<string, string[]>
        {
            ["serial"] = new[] { "txtProductSerial" },
            ["barcode"] = new[] { "txtBarcodProduct" },
            ["producttype"] = new[] { "cmbProductType" },
            ["factory"] = new[] { "cmbFactory" },
            ["unit1"] = new[] { "cmbUnit1" },
            ["unit2"] = new[] { "cmbUnit2" },
            ["unit3"] = new[] { "cmbUnit3" },
            ["unit2count"] = new[] { "txtUnitValue2" },
            ["unit3count"] = new[] { "txtUnitValue3" },
            ["single"] = new[] { "txtSinglePrice" },
            ["major"] = new[] { "txtMajorUnitPrice" },
            ["cooperation"] = new[] { "txtCooperationUnitPrice" },
            ["agency"] = new[] { "txtAgencyUnitPrice" },
            ["discount"] = new[] { "txtProductDiscountAmount" },
            ["discountpercent"] = new[] { "txtProductDiscountAmountPercent" },
            ["pointoforder"] = new[] { "txtPointOfOrder" },
        };

        /// <summary>Customer controls that count as hidden when the layout holds no row for them.</summary>
        private static readonly HashSet<string> CustomerDefaultHidden = new HashSet<string>
        {
            "cmbCustomerType",
        };

        /// <summary>Which import target owns this definition form.</summary>
        public static ImportTarget TargetOf(int form)
        {
            // Only the value 1 gives Customer; everything else falls through to Product.
            return form == FormCustomer ? ImportTarget.Customer : ImportTarget.Product;
        }

        /// <summary>All editable fields of a form, in import order.</summary>
        public static List<ImportField> Fields(int form)
        {
            // The "group" field is dropped for both forms. Custom fields always pass on the
            // customer form, but on the product form only those with ShowInProductForm. Order
            // follows clsExcelImport.Fields, and AddCustom relies on this same list so keys line
            // up with the schema.
            var target = TargetOf(form);
            return clsExcelImport.Fields(target)
                .Where(f => f.Key != "group")
                .Where(f => f.CustomField == null || form == FormCustomer || f.CustomField.ShowInProductForm)
                .ToList();
        }

        /// <summary>Fields that are only set when a record is created.</summary>
        private static bool CreateOnly(ImportField f)
        {
            // Schema turns this flag into "createOnly": true on the field entry.
            return f.OnlyNew;
        }

        /// <summary>Editing a customer does not rename it.</summary>
        private static bool ReadOnlyOnEdit(int form, ImportField f)
        {
            // "code" and "acctype" are read-only on edit for either form. "name" is read-only only
            // for customers, so a product name stays editable.
            if (f.Key == "code" || f.Key == "acctype")
            {
                return true;
            }
            // For a product "name" field this is false.
            return form == FormCustomer && f.Key == "name";
        }

        /// <summary>Which reference list feeds a key's picker, when it has one.</summary>
        public static string LookupOf(int form, string key)
        {
            // The form argument is not consulted, so the key alone picks the list. The three unit
            // keys share the single "unit" list. The returned names are the keys Lookups fills:
            // identity, acctype, custtype and nature for customers, and producttype, factory, unit
            // and repository for products.
            switch (key)
            {
                case "identity": return "identity";
                case "acctype": return "acctype";
                case "custtype": return "custtype";
                case "nature": return "nature";
                case "producttype": return "producttype";
                case "factory": return "factory";
                case "unit1":
                case "unit2":
                case "unit3": return "unit";
                case "repository": return "repository";
                default: return null;
            }
        }

        private static string KindName(ImportField f)
        {
            // A custom field reports "custom" whatever its Kind, and its real type goes in the
            // nested custom.type from CustomTypeName.
            if (f.CustomField != null)
            {
                return "custom";
            }
            switch (f.Kind)
            {
                case ImportFieldKind.Code: return "code";
                case ImportFieldKind.Number: return "number";
                case ImportFieldKind.Date: return "date";
                // Phone fields are sent as "digits"; every kind not listed here, such as plain
                // text, falls back to "text".
                case ImportFieldKind.Phone: return "digits";
                case ImportFieldKind.Lookup: return "lookup";
                default: return "text";
            }
        }

        private static string CustomTypeName(ProductFieldType type)
        {
            // Any field type not matched here, including plain text, is sent as "text".
            switch (type)
            {
                case ProductFieldType.Number: return "number";
                case ProductFieldType.Amount: return "amount";
                case ProductFieldType.Date: return "date";
                case ProductFieldType.YesNo: return "yesno";
                case ProductFieldType.List: return "list";
                case ProductFieldType.MultiLine: return "multiline";
                default: return "text";
            }
        }

        /// <summary>The first control of a group found in the layout decides whether the row is hidden;
        /// when none is found the default applies.</summary>
        private static bool HiddenIn(Dictionary<string, ProductLayoutItem> layout, string[] controls, bool defaultHidden)
        {
            // With no control names the field is always shown, even when defaultHidden is true.
            if (controls == null)
            {
                return false;
            }
            // Only the first control that has a layout row counts. For example, with controls
            // {"cmbCustomerType"}, no such row and defaultHidden true, the result is true; with a
            // row whose Hidden is false, the result is false.
            foreach (var control in controls)
            {
                if (layout.TryGetValue(control, out ProductLayoutItem item))
                {
                    return item.Hidden;
                }
            }
            return defaultHidden;
        }

        /// <summary>The form definition Android builds its screen from.</summary>
        public static JObject Schema(int form)
        {
            var customer = form == FormCustomer;
            // The layout of the current profile is a map from control name, or from a custom
            // field's ItemKey, to its layout row; Schema reads Hidden from it.
            var controls = customer
                ? clsCustomerCustomization.Layout(clsCustomerCustomization.Profile)
                : clsProductCustomization.Layout(clsProductCustomization.Profile);
            var built = customer ? CustomerControls : ProductControls;
            var fields = new JArray();
            foreach (var field in Fields(form))
            {
                // For custom fields the caption and required flag come from the custom definition
                // and override those of the import field.
                var entry = new JObject
                {
                    ["key"] = field.Key,
                    ["caption"] = field.CustomField != null ? field.CustomField.Caption : field.Caption,
                    ["kind"] = KindName(field),
                    ["required"] = field.CustomField != null ? field.CustomField.Required : field.Required,
                    ["maxLength"] = field.MaxLength,
                };
                // Optional keys are added only when they apply, so their absence on an entry means
                // false or none.
                if (!string.IsNullOrEmpty(field.Hint))
                {
                    entry["hint"] = field.Hint;
                }
                if (CreateOnly(field))
                {
                    entry["createOnly"] = true;
                }
                if (ReadOnlyOnEdit(form, field))
                {
                    entry["readOnlyOnEdit"] = true;
                }
                var lookup = LookupOf(form, field.Key);
                if (lookup != null)
                {
                    entry["lookup"] = lookup;
                }
                // Custom fields are looked up in the layout by their own ItemKey rather than
                // through the built-in control maps.
                if (field.CustomField is ProductCustomField custom)
                {
                    // A custom field with no layout row counts as visible.
                    entry["hidden"] = controls.TryGetValue(custom.ItemKey, out ProductLayoutItem productLayout) && productLayout.Hidden;
                    entry["custom"] = new JObject
                    {
                        ["fieldId"] = custom.FieldID,
                        ["type"] = CustomTypeName(custom.FieldType),
                        ["options"] = new JArray(custom.Options()),
                        ["default"] = custom.DefaultValue ?? "",
                        ["tab"] = custom.TabKey ?? "",
                        ["sort"] = custom.SortOrder,
                    };
                }
                else
                {
                    // When the key has no built-in controls, names stays null and HiddenIn returns
                    // false. The default is true only on the customer form when a control is in
                    // CustomerDefaultHidden, so "custtype" is hidden unless a layout row says
                    // otherwise.
                    built.TryGetValue(field.Key, out string[] names);
                    entry["hidden"] = HiddenIn(controls, names,
                        customer && names != null && names.Any(n => CustomerDefaultHidden.Contains(n)));
                }
                fields.Add(entry);
            }
            var tabs = new JArray();
            foreach (var tab in customer ? clsCustomerCustomization.Tabs() : clsProductCustomization.Tabs())
            {
                // The tab's PageName is sent as its key and TabID as its id.
                tabs.Add(new JObject { ["key"] = tab.PageName, ["id"] = tab.TabID, ["caption"] = tab.Caption, ["sort"] = tab.SortOrder });
            }
            var invoiceFields = new JArray();
            // The customer form still gets an "invoiceFields" key, but always as an empty array.
            if (!customer)
            {
                // This lists every active product custom field flagged ShowInInvoice, including
                // those not shown on the product form; inProductForm tells the client which is
                // which.
                foreach (var field in clsProductCustomization.ActiveFields().Where(x => x.ShowInInvoice))
                {
                    // "place" is the InvoicePlace enum name in lower case, while "repeat" keeps
                    // the InvoiceRepeat enum name as it is.
                    invoiceFields.Add(new JObject
                    {
                        ["key"] = field.ItemKey,
                        ["fieldId"] = field.FieldID,
                        ["caption"] = field.Caption,
                        ["type"] = CustomTypeName(field.FieldType),
                        ["options"] = new JArray(field.Options()),
                        ["place"] = field.InvoicePlace.ToString().ToLowerInvariant(),
                        ["editable"] = field.InvoiceEditable,
                        ["required"] = field.Required,
                        ["repeat"] = field.InvoiceRepeat.ToString(),
                        ["inProductForm"] = field.ShowInProductForm,
                    });
                }
            }
            // "decimals" and "invoiceFieldsVersion" are sent for both forms, and "lookups" holds
            // the lists named by each entry's "lookup" key.
            return new JObject
            {
                ["form"] = customer ? "customer" : "product",
                ["formId"] = form,
                ["decimals"] = clsOption.UseDecimals,
                ["fields"] = fields,
                ["tabs"] = tabs,
                ["invoiceFields"] = invoiceFields,
                ["invoiceFieldsVersion"] = clsMobileInvoiceFields.Version(),
                ["lookups"] = Lookups(form),
            };
        }

        private static JArray Pairs(IEnumerable<KeyValuePair<long, string>> items)
        {
            // The ids are passed through unchanged; a null name becomes "" and surrounding
            // whitespace is trimmed.
            return new JArray(items.Select(p => new JObject
            {
                ["id"] = p.Key,
                ["name"] = (p.Value ?? "").Trim(),
            }));
        }

        /// <summary>The reference lists every selection stores an id of.</summary>
        public static JObject Lookups(int form)
        {
            var list = new JObject();
            if (form == FormCustomer)
            {
                // Each table is read in id order, and ToList inside Db.Read runs the query before
                // the KeyValuePair projection, which is built in memory. The ids are cast to int
                // and then widened to long.
                list["identity"] = Pairs(Db.Read(db => db.tblIdentities.OrderBy(i => i.IdentityID)
                    .Select(i => new { id = (int)i.IdentityID, name = i.IdentityName }).ToList())
                    .Select(i => new KeyValuePair<long, string>(i.id, i.name)));
                list["acctype"] = Pairs(Db.Read(db => db.TblCustomerAccTypes.OrderBy(a => a.CustomerAccTypeID)
                    .Select(a => new { id = (int)a.CustomerAccTypeID, name = a.CustomerAccTypeName }).ToList())
                    .Select(a => new KeyValuePair<long, string>(a.id, a.name)));
                // The customer type and nature lists are fixed in code rather than read from the
                // database; nature has the two ids 1 and -1.
                list["custtype"] = Pairs(CustomerTypes);
                list["nature"] = Pairs(new[]
                {
                    new KeyValuePair<long, string>(1, "بدهکار"),
                    new KeyValuePair<long, string>(-1, "بستانکار"),
                });
            }
            else
            {
                list["producttype"] = Pairs(Db.Read(db => db.TblProductTypes.OrderBy(t => t.ProductTypeID)
                    .Select(t => new { id = (int)t.ProductTypeID, name = t.ProductTypeName }).ToList())
                    .Select(t => new KeyValuePair<long, string>(t.id, t.name)));
                // Only the factory list drops rows, those with id 0 or below; the other lists
                // include every row.
                list["factory"] = Pairs(Db.Read(db => db.TblFactories.Where(f => f.FactoryID > 0).OrderBy(f => f.FactoryID)
                    .Select(f => new { id = (int)f.FactoryID, name = f.FactoryName }).ToList())
                    .Select(f => new KeyValuePair<long, string>(f.id, f.name)));
                list["unit"] = Pairs(Db.Read(db => db.TblUnits.OrderBy(u => u.UnitID)
                    .Select(u => new { id = (int)u.UnitID, name = u.UnitName }).ToList())
                    .Select(u => new KeyValuePair<long, string>(u.id, u.name)));
                list["repository"] = Pairs(Db.Read(db => db.TblRepositories.OrderBy(r => r.RepositoryID)
                    .Select(r => new { id = (int)r.RepositoryID, name = r.RepositoryName }).ToList())
                    .Select(r => new KeyValuePair<long, string>(r.id, r.name)));
            }
            return list;
        }

        private static string NameOf(Dictionary<long, string> map, long id)
        {
            // An unknown id yields "". ProductValues maps a null unit id to 0, so a missing unit
            // gives "" unless a unit row with id 0 exists.
            if (!map.TryGetValue(id, out string name))
            {
                return "";
            }
            return (name ?? "").Trim();
        }

        private static string Iso(System.DateTime? date)
        {
            // A null date gives ""; otherwise the date is written as four-digit year, month and
            // day with invariant digits and no time part.
            return date.HasValue ? date.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : "";
        }

        private static string Num(decimal value)
        {
            // Invariant culture keeps '.' as the separator, and the format allows up to twelve
            // decimals and drops trailing zeros, so 12.50 gives "12.5" and 3.000 gives "3".
            return value.ToString("0.############", CultureInfo.InvariantCulture);
        }

        /// <summary>The stored values of each customer, keyed by customer id, with its custom values.</summary>
        public static Dictionary<long, JObject> CustomerValues(IEnumerable<TblCustomer> customers)
        {
            // The input is enumerated once, and an empty input returns an empty map without any
            // database read.
            var list = customers.ToList();
            var result = new Dictionary<long, JObject>();
            if (list.Count == 0)
            {
                return result;
            }
            // Only the identity and account type tables are loaded, in full, once per call, and
            // every customer is then resolved against these maps.
            var names = new Names
            {
                Identity = Db.Read(db => db.tblIdentities.ToList()).ToDictionary(i => (long)i.IdentityID, i => i.IdentityName),
                AccType = Db.Read(db => db.TblCustomerAccTypes.ToList()).ToDictionary(a => (long)a.CustomerAccTypeID, a => a.CustomerAccTypeName),
            };
            var custom = CustomValues(FormCustomer, list.Select(c => c.CustomerID));
            foreach (var c in list)
            {
                // Lookup fields carry display names, not ids, unlike the id/name pairs in Lookups.
                // A CustomerType with no match in CustomerTypes gives "".
                var item = new JObject
                {
                    ["code"] = c.CustomerCod.ToString(CultureInfo.InvariantCulture),
                    ["name"] = (c.CustomerName ?? "").Trim(),
                    ["identity"] = NameOf(names.Identity, c.IdentityID),
                    ["acctype"] = NameOf(names.AccType, c.CustomerAccType),
                    ["custtype"] = CustomerTypes.Where(t => t.Key == c.CustomerType).Select(t => t.Value).FirstOrDefault() ?? "",
                    ["alias"] = c.CustomerAliasName ?? "",
                    ["mob"] = c.CustomerMob ?? "",
                    ["tel"] = c.CustomerTel ?? "",
                    ["address"] = c.CustomerAddress ?? "",
                    ["national"] = c.CustomerNationalCod ?? "",
                    ["economic"] = c.Codes ?? "",
                    ["postal"] = c.CustomerPostalCod ?? "",
                    ["email"] = c.Email ?? "",
                    ["website"] = c.WebSite ?? "",
                    ["account"] = c.AccountNumber ?? "",
                    ["birthday"] = Iso(c.BirthDay),
                    ["married"] = Iso(c.DateOfMarried),
                    ["creditcheck"] = Num((decimal)c.CreditWithCheck),
                    ["creditnocheck"] = Num((decimal)c.CreditWithoutCheck),
                    ["favorites"] = c.Favorites ?? "",
                    ["description"] = c.Description ?? "",
                };
                // This adds every custom key of the customer form, empty when the customer has no
                // stored value.
                AddCustom(item, custom, c.CustomerID, FormCustomer);
                // If the same customer appears twice, the later entry replaces the earlier one.
                result[c.CustomerID] = item;
            }
            return result;
        }

        /// <summary>The stored values of each product, keyed by product id, with its custom values.</summary>
        public static Dictionary<long, JObject> ProductValues(IEnumerable<TblProduct> products)
        {
            var list = products.ToList();
            var result = new Dictionary<long, JObject>();
            if (list.Count == 0)
            {
                return result;
            }
            // Only the product type, factory and unit tables are loaded here; the other maps of
            // Names stay empty.
            var names = new Names
            {
                ProductType = Db.Read(db => db.TblProductTypes.ToList()).ToDictionary(t => (long)t.ProductTypeID, t => t.ProductTypeName),
                Factory = Db.Read(db => db.TblFactories.ToList()).ToDictionary(f => (long)f.FactoryID, f => f.FactoryName),
                Unit = Db.Read(db => db.TblUnits.ToList()).ToDictionary(u => (long)u.UnitID, u => u.UnitName),
            };
            var custom = CustomValues(FormProduct, list.Select(p => p.ProductID));
            foreach (var p in list)
            {
                var item = new JObject
                {
                    ["code"] = p.ProductCod.ToString(CultureInfo.InvariantCulture),
                    ["name"] = (p.ProductName ?? "").Trim(),
                    ["serial"] = p.ProductSerial ?? "",
                    ["barcode"] = p.ProductBarcod ?? "",
                    ["producttype"] = NameOf(names.ProductType, p.ProductTypeID),
                    ["factory"] = NameOf(names.Factory, p.FactoryID),
                    ["unit1"] = NameOf(names.Unit, p.UnitID1 ?? 0),
                    ["unit2"] = NameOf(names.Unit, p.UnitID2 ?? 0),
                    ["unit3"] = NameOf(names.Unit, p.UnitID3 ?? 0),
                    ["unit2count"] = Num(p.Unit2Count ?? 0),
                    ["unit3count"] = Num(p.Unit3Count ?? 0),
                    ["single"] = Num(p.SingleUnitPrice),
                    ["major"] = Num(p.MajorUnitPrice),
                    ["cooperation"] = Num(p.CooperationUnitPrice),
                    ["agency"] = Num(p.AgencyUnitPrice),
                    ["discount"] = Num(p.ProductDiscountAmount),
                    ["discountpercent"] = Num(p.ProductDiscountAmountPercent),
                    ["pointoforder"] = Num(p.PointOfOrder),
                };
                AddCustom(item, custom, p.ProductID, FormProduct);
                result[p.ProductID] = item;
            }
            return result;
        }

        private static void AddCustom(JObject values, Dictionary<long, Dictionary<int, string>> custom, long id, int form)
        {
            // When the record has no custom rows, row stays null and every custom key gets "".
            custom.TryGetValue(id, out Dictionary<int, string> row);
            foreach (var field in Fields(form).Where(x => x.CustomField != null))
            {
                // Keys come from Fields(form), so only custom fields visible on that form are
                // written, and a stored null value becomes "".
                values[field.Key] = row != null && row.TryGetValue(field.CustomField.FieldID, out string value) ? value ?? "" : "";
            }
        }

        /// <summary>Every custom value of an ID set, read in chunks of at most 1000 ids.</summary>
        public static Dictionary<long, Dictionary<int, string>> CustomValues(int form, IEnumerable<long> ids)
        {
            var result = new Dictionary<long, Dictionary<int, string>>();
            // Duplicate ids are removed first so they don't lengthen the IN lists; an empty set
            // returns at once.
            var list = ids.Distinct().ToList();
            if (list.Count == 0)
            {
                return result;
            }
            // Table and column names come only from these two fixed choices by form and are joined
            // into the query text.
            var table = form == FormCustomer ? "dbo.TblCustomerCustomValue" : "dbo.TblProductCustomValue";
            var idColumn = form == FormCustomer ? "CustomerID" : "ProductID";
            if (form == FormCustomer)
            {
                clsCustomerCustomization.ActiveFields();
            }
            else
            {
                clsProductCustomization.ActiveFields();
            }
            // The ids are queried in blocks of 1000. For example, 2500 ids run three queries
            // covering positions 0–999, 1000–1999 and 2000–2499, and all rows merge into one map.
            for (int i = 0; i < list.Count; i += 1000)
            {
                // The ids are formatted with invariant culture, so the IN list holds plain numeric
                // literals.
                string inList = string.Join(",", list.Skip(i).Take(1000).Select(x => x.ToString(CultureInfo.InvariantCulture)));
                var rows = Db.Read(db => db.ExecuteQuery<CustomRow>(
                    "SELECT " + idColumn + " AS OwnerID, FieldID, FieldValue FROM " + table + " WHERE " + idColumn + " IN (" + inList + ")").ToList());
                foreach (var row in rows)
                {
                    // Each owner's field map is created on its first row; a later row for the same
                    // owner and field overwrites the earlier value.
                    if (!result.TryGetValue(row.OwnerID, out var values))
                    {
                        result[row.OwnerID] = values = new Dictionary<int, string>();
                    }
                    values[row.FieldID] = row.FieldValue ?? "";
                }
            }
            return result;
        }

        /// <summary>
        /// Holds id-to-name maps. Each values method fills only the maps it reads, and the rest
        /// stay as empty dictionaries.
        /// </summary>
        private sealed class Names
        {
            public Dictionary<long, string> Identity = new Dictionary<long, string>();
            public Dictionary<long, string> AccType = new Dictionary<long, string>();
            public Dictionary<long, string> ProductType = new Dictionary<long, string>();
            public Dictionary<long, string> Factory = new Dictionary<long, string>();
            public Dictionary<long, string> Unit = new Dictionary<long, string>();
            public Dictionary<long, string> Parent = new Dictionary<long, string>();
        }

        /// <summary>
        /// The field names match the column aliases OwnerID, FieldID and FieldValue in the
        /// CustomValues query, which ExecuteQuery maps to members by name.
        /// </summary>
        public class CustomRow
        {
            public long OwnerID;
            public int FieldID;
            public string FieldValue;
        }

        /// <summary>Stores the submitted custom values; an empty value removes the stored one.</summary>
        public static void WriteCustomValues(int form, long id, IDictionary<int, string> values)
        {
            // This uses the shared data context from clsPublic rather than Db.Read, and issues one
            // command per submitted value in dictionary order.
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            var table = form == FormCustomer ? "dbo.TblCustomerCustomValue" : "dbo.TblProductCustomValue";
            var idColumn = form == FormCustomer ? "CustomerID" : "ProductID";
            foreach (var kv in values)
            {
                // The value is trimmed and then cut to 2000 characters, so a null or
                // whitespace-only value counts as empty and leads to a delete.
                var text = (kv.Value ?? "").Trim();
                if (text.Length > 2000)
                {
                    text = text.Substring(0, 2000);
                }
                if (text.Length == 0)
                {
                    // A delete when no row exists affects nothing, so clearing an unset field is
                    // harmless.
                    db.ExecuteCommand("DELETE FROM " + table + " WHERE " + idColumn + " = {0} AND FieldID = {1}", id, kv.Key);
                    continue;
                }
                // The row is updated first; when @@ROWCOUNT is 0 no row existed, so it is inserted
                // instead. The {0}, {1} and {2} markers are passed by ExecuteCommand as
                // parameters, while the table and column names are joined into the text.
                db.ExecuteCommand("UPDATE " + table + " SET FieldValue = {2} WHERE " + idColumn + " = {0} AND FieldID = {1}; " +
                    "IF @@ROWCOUNT = 0 INSERT INTO " + table + " (" + idColumn + ", FieldID, FieldValue) VALUES ({0}, {1}, {2})",
                    id, kv.Key, text);
            }
        }

        /// <summary>
        /// These fixed customer types, with ids 0, 1 and 2, feed both the "custtype" lookup list
        /// and the name CustomerValues finds for a stored CustomerType.
        /// </summary>
        private static readonly KeyValuePair<long, string>[] CustomerTypes = new[]
        {
            new KeyValuePair<long, string>(0, "حقیقی"),
            new KeyValuePair<long, string>(1, "حقوقی"),
            new KeyValuePair<long, string>(2, "دولتی"),
        };
    }
}
