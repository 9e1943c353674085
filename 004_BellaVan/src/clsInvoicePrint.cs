/*
 * Builds and renders a printable invoice with Stimulsoft. RenderInvoice loads a layout file and
 * opens a data context with any ambient transaction suppressed. It then gathers the invoice's
 * print rows through InvoiceRows, which joins the header with its detail lines, projects them with
 * ToPrintRow and appends serial numbers. Those rows, the payment rows and the legacy data sources
 * and variables are registered on the report. After the context is disposed, header and footer
 * variables come from a column copy of the invoice and from clsOption, and the report is rendered.
 * Non-blank contact fields on the invoice take precedence over the customer record's fields.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Reflection;
using System.Globalization;
using System.Transactions;
using System.Xml.Serialization;
using BellaVan;
using Stimulsoft.Report;
using BellaVan.Classes;

namespace BellaVan
{
    public static class clsInvoicePrint
    {
        /// <summary>
        /// Returns one row per detail line of the invoice, each carrying its header fields, sorted
        /// by DocumentNumber and then InvoiceID. Every row comes from the same invoice, so both
        /// keys tie. Enumerable.OrderBy is stable, so detail lines keep the order in which the
        /// query returned them.
        /// </summary>
        public static List<InvoiceFactorDetailsForPrint> InvoiceRows(
            BellaVanRepositorydbmlDataContext db,
            long invoiceId)
        {
            var query = from tResult in db.TblInvoices
                        join tResultDetails in db.TblInvoiceDetails
                            on tResult.InvoiceID equals tResultDetails.InvoiceID
                        where tResult.InvoiceID == invoiceId
                        select new
                        {
                            tResult,
                            tResultDetails
                        };

            // ToList runs the SQL join first, so ToPrintRow, with its long.Parse and culture
            // formatting, runs in memory on the loaded entities rather than being translated to
            // SQL.
            var rows = query.ToList()
                .Select(r => ToPrintRow(r.tResult, r.tResultDetails))
                .OrderBy(od => od.DocumentNumber)
                .ThenBy(od => od.InvoiceID)
                .ToList();

            // Serials are matched by InvoiceDetailsID, so they can only be added once the rows
            // exist. The customization step runs last on the finished rows.
            AppendSerials(db, rows);
            clsProductCustomization.FillPrintRows(db, rows);
            return rows;
        }

        /// <summary>
        /// Flattens one header and detail pair into a print row. Invoice-level Address, Mob,
        /// CustomerName, NationalCod and Tel win when non-empty, but a value of "0" still wins
        /// here. National codes are zero-padded to ten digits, so "12345" becomes "0000012345". A
        /// non-numeric value throws FormatException. Quantity2 and Quantity3 are read with .Value,
        /// so a null quantity throws InvalidOperationException. Only TblInstaller is null-checked
        /// among the navigation properties.
        /// </summary>
        private static InvoiceFactorDetailsForPrint ToPrintRow(TblInvoice tResult, TblInvoiceDetail tResultDetails)
        {
            // Worked figures with TotalAmount 1000, DiscountAmount 100, TaxPercent 6 and
            // TaxCityPercent 3. SumOfTaxs is 900 × 9 / 100 = 81 and TotalAmountAfterTaxAndDiscount
            // is 981. TaxAmount (60) and TaxCityAmount (30) are taken on the undiscounted 1000.
            // The after-discount amounts go through a string formatted as "#,#.##" in
            // clsPublic.farsi_Languege_Culture and parsed back with the current culture. A zero
            // amount formats as an empty string, so the != 0 guards return 0 instead of parsing
            // it.
            return new InvoiceFactorDetailsForPrint
            {
                RowDescription = tResultDetails.RowDescription,
                InvoiceDetailsID = tResultDetails.InvoiceDetailsID,
                Transfer = tResult.Transfer,
                FactorDiscountPercent = tResult.DiscountPercent,
                FactorDiscountAmount = tResult.DiscountAmount,
                RepositoryCod = tResultDetails.TblRepository.RepositoryCod,
                OperationDate = tResult.InvoiceDate,
                FactroRefrenceType = tResult.InvoiceType,
                InstallerName = tResult.TblInstaller != null ? tResult.TblInstaller.InstallerName : "",
                SalesManName = tResultDetails.TblSalesMan.SalesManName,
                DocumentNumber = tResult.DocumentNumber,
                Address = string.IsNullOrEmpty(tResult.Address)
                    ? tResult.TblCustomer.CustomerAddress
                    : tResult.Address,
                AliasName = tResult.TblCustomer.CustomerAliasName,
                CustomerCod = tResult.TblCustomer.CustomerCod.ToString(),
                CustomerCodes = tResult.TblCustomer.Codes,
                CustomerEmail = tResult.TblCustomer.Email,
                CustomerFaxNumber = tResult.TblCustomer.CustomerFaxNumber,
                CustomerMob = string.IsNullOrEmpty(tResult.Mob)
                    ? tResult.TblCustomer.CustomerMob
                    : tResult.Mob,
                CustomerName = string.IsNullOrEmpty(tResult.CustomerName)
                    ? tResult.TblCustomer.CustomerName
                    : tResult.CustomerName,
                NationalCod = string.IsNullOrEmpty(tResult.NationalCod)
                    ? string.IsNullOrEmpty(tResult.TblCustomer.CustomerNationalCod) ||
                      tResult.TblCustomer.CustomerNationalCod == "0"
                        ? "0"
                        : long.Parse(tResult.TblCustomer.CustomerNationalCod).ToString("0000000000")
                    : long.Parse(tResult.NationalCod).ToString("0000000000"),
                CustomerSite = tResult.TblCustomer.WebSite,
                Description = tResult.Description,
                InvoiceID = tResult.InvoiceID,
                PostalCod = tResult.TblCustomer.CustomerPostalCod,
                ProductCod = tResultDetails.TblProduct.ProductCod,
                ProductFactoryType = tResultDetails.TblProduct.ProductFactoryType,
                ProductID = tResultDetails.TblProduct.ProductID,
                ProductModel = tResultDetails.TblProduct.ProductSerial,
                ProductName = tResultDetails.TblProduct.ProductName,
                ProductType = tResultDetails.TblProduct.ProductTypeID,
                Quantity = tResultDetails.Quantity,
                Quantity2 = tResultDetails.Quantity2.Value,
                Quantity3 = tResultDetails.Quantity3.Value,
                UnitName2 = tResultDetails.TblProduct.TblUnit1.UnitName,
                UnitName3 = tResultDetails.TblProduct.TblUnit2.UnitName,
                RepositoryID = tResultDetails.RepositoryID,
                RepositoryName = tResultDetails.TblRepository.RepositoryName,
                RowDiscountTotal = (double)tResultDetails.DiscountAmount,
                SumOfTaxs = Math.Round((double)(
                    (tResultDetails.TotalAmount - tResultDetails.DiscountAmount)
                    * (tResultDetails.TaxCityPercent + tResultDetails.TaxPercent) / 100), 2),
                TotalAmountAfterDiscount = tResultDetails.TotalAmount - tResultDetails.DiscountAmount != 0
                    ? Math.Round(double.Parse((tResultDetails.TotalAmount - tResultDetails.DiscountAmount)
                        .ToString("#,#.##", clsPublic.farsi_Languege_Culture)), 2)
                    : 0,
                TotalAmountAfterTaxAndDiscount = (tResultDetails.TotalAmount - tResultDetails.DiscountAmount
                        + ((tResultDetails.TotalAmount - tResultDetails.DiscountAmount)
                           * (tResultDetails.TaxCityPercent + tResultDetails.TaxPercent) / 100)) != 0
                    ? Math.Round(double.Parse((tResultDetails.TotalAmount - tResultDetails.DiscountAmount
                            + ((tResultDetails.TotalAmount - tResultDetails.DiscountAmount)
                               * (tResultDetails.TaxCityPercent + tResultDetails.TaxPercent) / 100))
                        .ToString("#,#.##", clsPublic.farsi_Languege_Culture)), 2)
                    : 0,
                UnitName = tResultDetails.TblProduct.TblUnit.UnitName,
                TaxCityAmount = Math.Round((double)(tResultDetails.TaxCityPercent * tResultDetails.TotalAmount) / 100, 2),
                TaxAmount = Math.Round((double)(tResultDetails.TaxPercent * tResultDetails.TotalAmount) / 100, 2),
                Tel = string.IsNullOrEmpty(tResult.Tel)
                    ? tResult.TblCustomer.CustomerTel
                    : tResult.Tel,
                TotalAmount = (double)tResultDetails.TotalAmount,
                UnitPrice = (double)tResultDetails.UnitPrice,
                DeliveryDate = tResult.DeliveryDate,
                ReceiptAndOtherType = tResult.ReceiptAndOtherType
            };
        }

        /// <summary>
        /// Builds a lookup keyed by InvoiceDetailsID in which the first row wins for a duplicated
        /// id. BellaVan.Core.Db.ByIds receives those keys together with a query for one chunk of
        /// ids. Each returned serial is appended to its row's Seriales with a trailing comma,
        /// giving for example "A1,B2,". Appending to a null Seriales in C# yields just the new
        /// text. Rows without serials keep their current value.
        /// </summary>
        public static void AppendSerials(BellaVanRepositorydbmlDataContext db, List<InvoiceFactorDetailsForPrint> rows)
        {
            var byDetail = new Dictionary<long, InvoiceFactorDetailsForPrint>();
            foreach (var row in rows)
            {
                if (!byDetail.ContainsKey(row.InvoiceDetailsID))
                    byDetail.Add(row.InvoiceDetailsID, row);
            }

            foreach (var serials in BellaVan.Core.Db.ByIds(byDetail.Keys, chunk =>
                db.TblSerialDetails.Where(s => chunk.Contains(s.InvoiceDetailsID))
                    .OrderBy(s => s.SerialDetailsID)
                    .Select(s => new { s.InvoiceDetailsID, s.SerialNumber }).ToList()))
            {
                // The query filters on ids taken from byDetail.Keys, so every returned
                // InvoiceDetailsID is present in the dictionary.
                InvoiceFactorDetailsForPrint row = byDetail[serials.InvoiceDetailsID];
                row.Seriales = row.Seriales + serials.SerialNumber + ",";
            }
        }

        /// <summary>
        /// Registers the older data source and variable names some layouts use. It does nothing
        /// when the invoice no longer exists. Both row sources are sorted by RepositoryID. The
        /// second source keeps only rows whose ProductFactoryType is 0.
        /// </summary>
        public static void RegisterLegacySources(StiReport report, BellaVanRepositorydbmlDataContext db, long invoiceId, List<InvoiceFactorDetailsForPrint> rows)
        {
            var invoice = db.TblInvoices.Where(i => i.InvoiceID == invoiceId).FirstOrDefault();
            if (invoice == null) return;

            var ordered = rows.OrderBy(r => r.RepositoryID).ToList();
            report.RegBusinessObject("TblInvoiceDetailsForPrint", "TblInvoiceDetailsForPrint", ordered);
            report.RegBusinessObject("TblInvoiceDetailsForPrintLessConsumable", "TblInvoiceDetailsForPrintLessConsumable",
                ordered.Where(r => r.ProductFactoryType == 0).ToList());

            var customer = db.TblCustomers.Where(c => c.CustomerID == invoice.CustomerID).FirstOrDefault();
            if (customer != null)
            {
                // Overrides are written to a column copy, so the entity tracked by the context
                // keeps its stored values. Prefer treats blank and "0" invoice values as absent.
                TblCustomer printed = CopyColumns(customer);
                printed.CustomerName = Prefer(invoice.CustomerName, customer.CustomerName);
                printed.CustomerAddress = Prefer(invoice.Address, customer.CustomerAddress);
                printed.CustomerTel = Prefer(invoice.Tel, customer.CustomerTel);
                printed.CustomerMob = Prefer(invoice.Mob, customer.CustomerMob);
                printed.CustomerPostalCod = Prefer(invoice.PostalCod, customer.CustomerPostalCod);
                printed.CustomerNationalCod = Prefer(invoice.NationalCod, customer.CustomerNationalCod);
                printed.Codes = Prefer(invoice.CustomerCodes, customer.Codes);
                report.RegBusinessObject("TblCustomer", "Customer", printed);
            }

            report.RegBusinessObject("TblInvoice", "TblInvoice", CopyColumns(invoice));
            TblInstaller installer = invoice.InstallerID.HasValue
                ? db.TblInstallers.Where(i => i.InstallerID == invoice.InstallerID.Value).FirstOrDefault()
                : null;
            // The installer source is registered only when InstallerID is set and the row exists,
            // so layouts must tolerate its absence.
            if (installer != null) report.RegBusinessObject("TblInstaller", "TblInstaller", CopyColumns(installer));

            SetLegacyVariable(report, "FactorDate", clsDateInput.ToText(invoice.InvoiceDate));
            SetLegacyVariable(report, "FactorType", InvoiceTypeTitle(invoice.InvoiceType));
            // Uses the first non-empty salesman name in RepositoryID order, or "" when every row
            // lacks one.
            SetLegacyVariable(report, "SalesManName", ordered.Select(r => r.SalesManName).FirstOrDefault(n => !string.IsNullOrEmpty(n)) ?? "");
            SetLegacyVariable(report, "DeliveryDate", invoice.DeliveryDate.HasValue ? clsDateInput.ToText(invoice.DeliveryDate.Value) : "");
            SetLegacyVariable(report, "Discount", Amount((double)invoice.DiscountAmount));
            SetLegacyVariable(report, "Transfer", Amount(invoice.Transfer));
            // Tax and TotalAmountRows are sums of the per-row values computed in ToPrintRow, each
            // rounded to whole units by Amount.
            SetLegacyVariable(report, "Tax", Amount(ordered.Sum(r => r.SumOfTaxs)));
            SetLegacyVariable(report, "TotalAmountRows", Amount(ordered.Sum(r => r.TotalAmountAfterTaxAndDiscount)));
            SetLegacyVariable(report, "TotalAmountWithDiscountTransferTax", Amount((double)invoice.TotalAmount));
            SetLegacyVariable(report, "StoreTel", clsOption.StoreTel);
            SetLegacyVariable(report, "StorePostalCod", clsOption.StorePostalCod);
            SetLegacyVariable(report, "StoreWebsite", clsOption.StoreWebsite);
        }

        /// <summary>
        /// Maps invoice type codes 1 through 6 and 11 to fixed Persian titles. Any other code is
        /// resolved by clsConsignment.Title.
        /// </summary>
        public static string InvoiceTypeTitle(byte invoiceType)
        {
            switch (invoiceType)
            {
                case 1: return "فاکتور خرید";
                case 2: return "فاکتور فروش";
                case 3: return "فاکتور برگشت از خرید";
                case 4: return "فاکتور برگشت از فروش";
                case 5: return "فاکتور خرید ارزی";
                case 6: return "پیش فاکتور";
                case 11: return "فاکتور فروش ارزی";
                default: return clsConsignment.Title(invoiceType);
            }
        }

        /// <summary>
        /// Sets a variable only if the loaded layout already defines it, so layouts without these
        /// names still load and render. A null value becomes "".
        /// </summary>
        private static void SetLegacyVariable(StiReport report, string name, string value)
        {
            if (!report.Dictionary.Variables.Contains(name)) return;
            Stimulsoft.Report.Dictionary.StiVariable variable = report.Dictionary.Variables[name];
            if (variable != null) variable.Value = value ?? "";
        }

        /// <summary>
        /// Rounds to a whole number with midpoints away from zero and prints it without separators
        /// in the invariant culture. For example, 1234.5 becomes "1235" and -2.5 becomes "-3".
        /// </summary>
        private static string Amount(double value)
        {
            return Math.Round(value, 0, MidpointRounding.AwayFromZero).ToString("0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Throws InvalidOperationException when the invoice is missing. The database work happens
        /// inside the using block, and everything after it reads only the snapshot, clsOption and
        /// other helpers.
        /// </summary>
        public static StiReport RenderInvoice(long invoiceId, string fileIndex)
        {
            var report = new StiReport();
            report.Load(clsInvoiceLayout.EnsureDesignFile(fileIndex));

            TblInvoice snapshotInvoice = null;
            // Suppress runs these reads outside any transaction the caller has open.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = BellaVan.Core.Db.NewContext())
            {
                var invoice = db.TblInvoices.Where(i => i.InvoiceID == invoiceId).FirstOrDefault();
                if (invoice != null)
                {
                    List<InvoiceFactorDetailsForPrint> rows = InvoiceRows(db, invoice.InvoiceID);
                    report.RegBusinessObject("InvoiceFactorDetailsForPrint", "InvoiceFactorDetailsForPrint",
                        rows.OrderBy(od => od.RepositoryID).ToList());
                    report.RegBusinessObject("PayReceiptForPrint", "PayReceiptForPrint", PaymentRows(db, invoice));
                    RegisterLegacySources(report, db, invoiceId, rows);

                    var printCustomer = db.TblCustomers.Where(c => c.CustomerID == invoice.CustomerID).FirstOrDefault();
                    // Codes falls back to the customer's codes, or to "" when the customer row is
                    // missing.
                    AddVariable(report, "Header", "Codes",
                        Prefer(invoice.CustomerCodes, printCustomer != null ? printCustomer.Codes : "") ?? "");

                    // A column-only copy keeps PrePay readable after the context is disposed.
                    snapshotInvoice = CopyColumns(invoice);
                }
            }

            if (snapshotInvoice == null)
                throw new InvalidOperationException("فاکتور پیدا نشد؛ شاید حذف شده باشد.");

            // PrePay is added as a long variable. The other variables are strings.
            AddVariable(report, "Header", "PrePay", snapshotInvoice.PrePay.ToString(CultureInfo.InvariantCulture), typeof(long));
            AddVariable(report, "Header", "Fax", clsOption.StoreFax);
            AddVariable(report, "Header", "UnitPrice", clsOption.UnitPrice);
            clsCurrency.AddPrintVariables(report, 1, invoiceId);
            AddVariable(report, "Footer", "FactorFooter", clsHafez.FooterWithBeit(invoiceId));
            AddVariable(report, "Footer", "HafezBeit1", clsHafez.BeitField(invoiceId, 1));
            AddVariable(report, "Footer", "HafezBeit2", clsHafez.BeitField(invoiceId, 2));
            AddVariable(report, "Header", "NationalCod", clsOption.StoreNationalCod);
            AddVariable(report, "Header", "StoreNameSubTitle", clsOption.StoreNameSubTitle);
            AddVariable(report, "Header", "StoreCodes", clsOption.StoreCodes);
            AddVariable(report, "Header", "StoreFax", clsOption.StoreFax);
            AddVariable(report, "Header", "StoreEmail", clsOption.StoreEmail);
            AddVariable(report, "Header", "PostalCod", clsOption.StorePostalCod);
            AddVariable(report, "Header", "StoreWebSite", clsOption.StoreWebsite);
            AddVariable(report, "Header", "StoreName", clsOption.StoreName);
            AddVariable(report, "Header", "Tel_Fax", clsOption.StoreTel);
            AddVariable(report, "Header", "StoreAddress", clsOption.StoreAddress);
            AddVariable(report, "Header", "InvoiceFooterMessage", clsOption.InvoiceFooterMessage);

            // Render(false) renders the report without showing a progress window.
            report.Render(false);
            return report;
        }

        /// <summary>
        /// Converts the invoice type into the operation kind passed to PayReceiptForPrint. Types 1
        /// and 4 give 1 and types 2, 3 and 6 give 2. Every other type gives 0.
        /// </summary>
        private static byte ReceiptType(byte invoiceType)
        {
            switch (invoiceType)
            {
                case 1:
                case 4:
                    return 1; // payment
                case 2:
                case 3:
                case 6:
                    return 2; // receipt
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Finds the account whose DraftID equals the invoice id and returns an empty list when
        /// none exists. Procedure rows with a DraftID of 0 or less are dropped. A null Amount
        /// becomes 0, and the cast to long truncates any fraction.
        /// </summary>
        private static List<PayReceiptPropertyForFrint> PaymentRows(BellaVanRepositorydbmlDataContext db, TblInvoice invoice)
        {
            var result = new List<PayReceiptPropertyForFrint>();
            TblAccount account = db.TblAccounts.Where(a => a.DraftID == invoice.InvoiceID).FirstOrDefault();
            if (account == null) return result;

            foreach (var dr in db.PayReceiptForPrint(account.AccountID, ReceiptType(invoice.InvoiceType))
                         .Where(dr => dr.DraftID > 0))
            {
                result.Add(new PayReceiptPropertyForFrint
                {
                    Price = (long)dr.Amount.GetValueOrDefault(),
                    PayReceiptTypeName = dr.Operation,
                    Description = dr.RowDescription
                });
            }
            return result;
        }

        /// <summary>
        /// Adds a new variable under the given category. The type defaults to string and a null
        /// value becomes "".
        /// </summary>
        private static void AddVariable(StiReport report, string category, string name, string value, Type type = null)
        {
            report.Dictionary.Variables.Add(new Stimulsoft.Report.Dictionary.StiVariable(category, name, type ?? typeof(string), value ?? "", false));
        }

        /// <summary>
        /// Falls back when the invoice value is null, whitespace or "0" after trimming, so " 0 "
        /// yields the fallback. ToPrintRow checks only IsNullOrEmpty and would keep "0".
        /// </summary>
        private static string Prefer(string invoiceValue, string fallback)
        {
            return string.IsNullOrWhiteSpace(invoiceValue) || invoiceValue.Trim() == "0" ? fallback : invoiceValue;
        }

        /// <summary>
        /// Creates a new T and assigns each public read-write, non-indexed property marked with
        /// ColumnAttribute from the source. Association properties such as TblCustomer carry no
        /// ColumnAttribute and stay unset. Values are assigned directly, not cloned.
        /// </summary>
        private static T CopyColumns<T>(T source) where T : class, new()
        {
            var target = new T();
            foreach (PropertyInfo p in typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!p.CanRead || !p.CanWrite || p.GetIndexParameters().Length > 0 ||
                    !Attribute.IsDefined(p, typeof(ColumnAttribute))) continue;
                p.SetValue(target, p.GetValue(source, null), null);
            }
            return target;
        }
    }
}
