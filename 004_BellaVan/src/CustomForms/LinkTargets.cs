/*
 * Keeps a catalog of link targets that is built on first use. Each entry holds a WinForms form
 * type name and delegates to recognise a live form, read its current record id, filter stored
 * records, summarise them and reopen them; not every entry sets every delegate. Build fills the
 * list once, and Get, TitleOf, For and IsTargetForm then search it by key or by form type name.
 * The delegates read form state through Member, which uses reflection, and record summaries come
 * from Invoice, Account, Customer and Product inside a data context that Db.Read supplies.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Core;

namespace BellaVan.CustomForms
{
    /// <summary>
    /// کاتالوگ مقصدهایی که می‌شود به آن‌ها پیوند داد.
    /// هر مقصد نحوهٔ تشخیص فرم زنده، شناسهٔ رکورد جاری، خلاصهٔ رکورد ذخیره‌شده
    /// و نحوهٔ باز کردن آن را نگه می‌دارد.
    /// </summary>
    public static class LinkTargets
    {
        #region مجموعه

        const byte Exist = 1;

        /// <summary>
        /// Backing list for All; null until the first read, after which the same list is returned
        /// on every access.
        /// </summary>
        static List<LinkTarget> all;

        /// <summary>
        /// همهٔ مقصدها به ترتیب ثبت در کاتالوگ.
        /// </summary>
        public static IList<LinkTarget> All
        {
            get { return all ?? (all = Build()); }
        }

        public static LinkTarget Get(string key)
        {
            // Searches in catalog order and returns null when no entry has this key.
            return All.FirstOrDefault(t => t.Key == key);
        }

        public static string TitleOf(string key)
        {
            var t = Get(key);
            // Falls back to the raw key, so an unknown key still displays something; e.g.
            // TitleOf("x.y") with no such entry returns "x.y".
            return t != null ? t.Title : key;
        }

        /// <summary>
        /// مقصدهایی که با این فرم زنده جور درمی‌آیند.
        /// </summary>
        public static IEnumerable<LinkTarget> For(Form form)
        {
            // Matching uses only the short type name, so the namespace plays no part. The cheap
            // name check runs before the FormMatch delegate.
            var name = form.GetType().Name;
            foreach (var t in All)
            {
                if (t.FormName != name) continue;
                bool m;
                // Any exception from FormMatch counts as no match, so one failing target cannot
                // stop the enumeration. An example is a Convert call on a member value that is not
                // numeric.
                try { m = t.FormMatch(form); }
                catch (Exception) { m = false; }
                // Deferred by yield, so FormMatch runs only while the caller iterates. Every entry
                // with this form name is tested, so more than one target can be returned.
                if (m) yield return t;
            }
        }

        /// <summary>
        /// آیا برای نوع این فرم دست‌کم یک مقصد تعریف شده است.
        /// </summary>
        public static bool IsTargetForm(Form form)
        {
            var name = form.GetType().Name;
            // Checks only the type name, not FormMatch, so this can be true for a form for which
            // For yields nothing.
            return All.Any(t => t.FormName == name);
        }

        #endregion

        #region دسترسی بازتابی

        /// <summary>
        /// مقدار فیلد یا پراپرتی با این نام روی شیء، با پیمایش کلاس‌های پایه تا Form.
        /// </summary>
        internal static object Member(object target, string name)
        {
            // Climbs from the runtime type through its base classes and stops before
            // System.Windows.Forms.Form, so members declared on Form or its ancestors are never
            // read.
            for (var type = target.GetType(); type != null && type != typeof(Form); type = type.BaseType)
            {
                // DeclaredOnly limits each lookup to the current level, which is why the loop
                // climbs the hierarchy; private members of a base class are only found while that
                // class is being inspected.
                var field = type.GetField(name,
                    System.Reflection.BindingFlags.DeclaredOnly |
                    System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.NonPublic);
                // At one level a field wins over a property of the same name, and a nearer class
                // wins over a base class.
                if (field != null) return field.GetValue(target);

                var prop = type.GetProperty(name,
                    System.Reflection.BindingFlags.DeclaredOnly |
                    System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.NonPublic);
                // Indexed properties are skipped because they cannot be read without arguments.
                if (prop != null && prop.GetIndexParameters().Length == 0)
                    return prop.GetValue(target, null);
            }
            // Null means either that no such member exists or that its value is null; callers
            // cannot tell these apart.
            return null;
        }

        static long LongMember(Form f, string name)
        {
            var v = Member(f, name);
            // A missing or non-numeric value becomes 0, the same value that the other CurrentId
            // delegates return when no record object is present.
            try { return v == null ? 0 : Convert.ToInt64(v); }
            catch (Exception) { return 0; }
        }

        static int IntMember(Form f, string name)
        {
            var v = Member(f, name);
            // Failure yields -1 rather than 0. That value lies outside every type code passed to
            // AddInvoice, so an unreadable _InvoiceType never matches an invoice target.
            try { return v == null ? -1 : Convert.ToInt32(v); }
            catch (Exception) { return -1; }
        }

        #endregion

        #region خلاصهٔ متنی رکورد ذخیره\u200Cشده (حالت زنده نداره)

        static string PersianDate(DateTime d)
        {
            // A conversion error gives an empty date instead of breaking the whole summary.
            try { return clsPublic.ConvertEnglishDateToPersianDate(d); }
            catch (Exception) { return ""; }
        }

        static string CustomerName(BellaVanRepositorydbmlDataContext db, long id)
        {
            // A non-positive id skips the query and gives an empty name.
            if (id <= 0) return "";
            try
            {
                // A missing customer or a null name becomes an empty string, and query errors are
                // turned into an empty string the same way.
                return (db.TblCustomers.Where(c => c.CustomerID == id)
                    .Select(c => c.CustomerName).FirstOrDefault() ?? "").Trim();
            }
            catch (Exception) { return ""; }
        }

        static LinkInfo Invoice(BellaVanRepositorydbmlDataContext db, TblInvoice i, string title)
        {
            // اگر نام طرف حساب روی فاکتور خالی باشد، از جدول اشخاص خوانده می‌شود.
            var party = (i.CustomerName ?? "").Trim();
            if (party.Length == 0) party = CustomerName(db, i.CustomerID);
            // The title joins the caller's title, the word for number and the document number, and
            // adds " - " plus the party only when a party was found; e.g. number 25 with no party
            // gives just the title, the word for number and 25.
            return new LinkInfo
            {
                Number = i.DocumentNumber.ToString(),
                Date = PersianDate(i.InvoiceDate),
                Party = party,
                Amount = i.TotalAmount,
                Description = i.Description ?? "",
                Title = title + " شماره " + i.DocumentNumber.ToString()
                    + (party.Length > 0 ? " - " + party : "")
            };
        }

        // طرف حساب از شخص سند و مبلغ از جمع ستون بدهکار ردیف‌های سند.
        static LinkInfo Account(BellaVanRepositorydbmlDataContext db, TblAccount a, string title)
        {
            var party = CustomerName(db, a.CustomerID);
            // Amount stays null when the account id is not positive or the sum query throws, so
            // the summary shows no amount rather than zero.
            decimal? amount = null;
            try
            {
                var accId = a.AccountID;
                if (accId > 0)
                    amount = db.TblAccountDetails
                        .Where(d => d.AccountID == accId)
                        .Sum(d => d.Debit);
            }
            catch (Exception) { }
            return new LinkInfo
            {
                Number = a.DocumentNumber.ToString(),
                Date = PersianDate(a.AccountDate),
                Party = party,
                Amount = amount,
                Description = a.Description ?? "",
                Title = title + " شماره " + a.DocumentNumber.ToString()
                    + (party.Length > 0 ? " - " + party : "")
            };
        }

        #endregion

        #region کاتالوگ

        static List<LinkTarget> Build()
        {
            // Entries are added in the order that All exposes.
            var list = new List<LinkTarget>();

            // تیپ‌های فاکتور؛ همه با فرم frmInvoice.
            AddInvoice(list, "inv.sale", "فاکتور فروش", 0xE7BF,
                Color.FromArgb(22, 163, 74), 2, 11);
            AddInvoice(list, "inv.buy", "فاکتور خرید", 0xE719,
                Color.FromArgb(234, 88, 12), 1, 5);
            AddInvoice(list, "inv.returnsale", "برگشت از فروش", 0xE7A7,
                Color.FromArgb(220, 38, 38), 4);
            AddInvoice(list, "inv.returnbuy", "برگشت از خرید", 0xE7A7,
                Color.FromArgb(217, 119, 6), 3);
            AddInvoice(list, "inv.pre", "پیش فاکتور", 0xE8A5,
                Color.FromArgb(37, 99, 235), 6);
            AddInvoice(list, "inv.amani", "فاکتور امانی (خرید، فروش و برگشت)", 0xE7B8,
                Color.FromArgb(124, 58, 237), 7, 10, 17, 18);

            // اسناد دریافت، پرداخت و هزینه؛ همه با فرم frmPayReceipt.
            AddPayReceipt(list, "doc.receipt", "سند دریافت", 0xE896,
                Color.FromArgb(22, 163, 74), Classes.EnumarationAccount.AccountNoeSanad.Daryaft);
            AddPayReceipt(list, "doc.pay", "سند پرداخت", 0xE898,
                Color.FromArgb(234, 88, 12), Classes.EnumarationAccount.AccountNoeSanad.Pardakht);
            AddPayReceipt(list, "doc.cost", "سند هزینه", 0xE8C7,
                Color.FromArgb(220, 38, 38), Classes.EnumarationAccount.AccountNoeSanad.HazineKala);
            // Unlike the pay and receipt targets, this entry sets no FormMatch; its filter on
            // manual documents lives only in EntityMatch.
            list.Add(new LinkTarget
            {
                Key = "doc.accounting", Title = "سند حسابداری",
                Group = "اسناد", Glyph = 0xE8A5,
                Color = Color.FromArgb(124, 58, 237),
                FormName = "frmAccounting",
                // فقط سند حسابداری دستی (نوع 12).
                Entity = typeof(TblAccount), EntityMatch = e => ((TblAccount)e).AccountType == 12
                    && ((TblAccount)e).Automatic == 0 && ((TblAccount)e).Recycle == 1,
                EntityId = e => ((TblAccount)e).AccountID,
                CurrentId = f => { var a = Member(f, "tblAccountForViewOrEdit") as TblAccount; return a != null ? a.AccountID : 0L; },
                Describe = (db, e) => Account(db, (TblAccount)e, "سند حسابداری"),
                Load = (db, id) => { var a = db.TblAccounts.FirstOrDefault(x => x.AccountID == id && x.Recycle == 1); return a != null ? Account(db, a, "سند حسابداری") : null; },
                Open = OpenAccount
            });

            // The bank and cheque entries set neither FormMatch nor CurrentId. Their EntityMatch
            // accepts every account row with Recycle equal to 1, whatever its AccountType.
            list.Add(new LinkTarget
            {
                Key = "bank.ops", Title = "عملیات بانکی (واریز، برداشت، انتقال)",
                Group = "بانک و چک", Glyph = 0xE825,
                Color = Color.FromArgb(37, 99, 235),
                FormName = "frmBankTransaction",
                Entity = typeof(TblAccount), EntityMatch = e => ((TblAccount)e).Recycle == 1,
                EntityId = e => ((TblAccount)e).AccountID,
                Describe = (db, e) => Account(db, (TblAccount)e, "عملیات بانکی"),
                Load = (db, id) => { var a = db.TblAccounts.FirstOrDefault(x => x.AccountID == id && x.Recycle == 1); return a != null ? Account(db, a, "عملیات بانکی") : null; },
                Open = OpenAccount
            });
            list.Add(new LinkTarget
            {
                Key = "check.ops", Title = "عملیات چک (خواباندن، وصول، برگشت، پاس)",
                Group = "بانک و چک", Glyph = 0xE73E,
                Color = Color.FromArgb(13, 148, 136),
                FormName = "frmCheckDeposit",
                Entity = typeof(TblAccount), EntityMatch = e => ((TblAccount)e).Recycle == 1,
                EntityId = e => ((TblAccount)e).AccountID,
                Describe = (db, e) => Account(db, (TblAccount)e, "عملیات چک"),
                Load = (db, id) => { var a = db.TblAccounts.FirstOrDefault(x => x.AccountID == id && x.Recycle == 1); return a != null ? Account(db, a, "عملیات چک") : null; },
                Open = OpenAccount
            });

            // تعریف اشخاص و کالاها.
            list.Add(new LinkTarget
            {
                Key = "def.customer", Title = "تعریف اشخاص",
                Group = "تعریف\u200Cها", Glyph = 0xE716,
                Color = Color.FromArgb(2, 132, 199),
                FormName = "frmCustomer",
                Entity = typeof(TblCustomer),
                EntityMatch = e => !((TblCustomer)e).Recycle,
                EntityId = e => ((TblCustomer)e).CustomerID,
                CurrentId = f => LongMember(f, "lngCustomerID"),
                Describe = (db, e) => Customer((TblCustomer)e),
                Load = (db, id) => { var c = db.TblCustomers.FirstOrDefault(x => x.CustomerID == id && !x.Recycle); return c != null ? Customer(c) : null; }
            });
            // Customers use a boolean Recycle that must be false, while products need a numeric
            // Recycle of 1 and must not be a group. Neither definition target sets Open.
            list.Add(new LinkTarget
            {
                Key = "def.product", Title = "تعریف کالا و خدمات",
                Group = "تعریف\u200Cها", Glyph = 0xE719,
                Color = Color.FromArgb(217, 119, 6),
                FormName = "frmProduct",
                Entity = typeof(TblProduct),
                EntityMatch = e => ((TblProduct)e).Recycle == 1 && !((TblProduct)e).IsGroup,
                EntityId = e => ((TblProduct)e).ProductID,
                CurrentId = f => { var p = Member(f, "TblProductBeforeEdit") as TblProduct; return p != null ? p.ProductID : 0L; },
                Describe = (db, e) => Product((TblProduct)e),
                Load = (db, id) => { var p = db.TblProducts.FirstOrDefault(x => x.ProductID == id && x.Recycle == 1); return p != null ? Product(p) : null; }
            });

            return list;
        }

        /// <summary>
        /// Customer summaries carry no date or amount, and Number holds the customer code rather
        /// than the database id.
        /// </summary>
        static LinkInfo Customer(TblCustomer c)
        {
            var name = (c.CustomerName ?? "").Trim();
            return new LinkInfo
            {
                Number = c.CustomerCod.ToString(),
                Party = name,
                Description = c.Description ?? "",
                Title = "شخص " + name + " (کد " + c.CustomerCod.ToString() + ")"
            };
        }

        static LinkInfo Product(TblProduct p)
        {
            var name = (p.ProductName ?? "").Trim();
            // Amount reuses the unit price, so a product link shows its price where document links
            // show a total.
            return new LinkInfo
            {
                Number = p.ProductCod.ToString(),
                Party = name,
                Amount = p.UnitPrice,
                Description = p.Description ?? "",
                Title = "کالای " + name + " (کد " + p.ProductCod.ToString() + ")"
            };
        }

        #region ابزار ثبت مقصد

        static void AddInvoice(List<LinkTarget> list, string key, string title, int glyph,
            Color color, params byte[] types)
        {
            // The codes are copied into a set once per target, and the FormMatch and EntityMatch
            // closures capture that set.
            var set = new HashSet<int>(types.Select(t => (int)t));
            list.Add(new LinkTarget
            {
                Key = key, Title = title, Group = "فاکتورها",
                Glyph = glyph, Color = color,
                FormName = "frmInvoice",
                FormMatch = f => set.Contains(IntMember(f, "_InvoiceType")),
                Entity = typeof(TblInvoice),
                EntityMatch = e => set.Contains((int)((TblInvoice)e).InvoiceType)
                    && ((TblInvoice)e).Recycle == 1,
                EntityId = e => ((TblInvoice)e).InvoiceID,
                CurrentId = f => { var i = Member(f, "TblInvoiceForEditOrView") as TblInvoice; return i != null ? i.InvoiceID : 0L; },
                Describe = (db, e) => Invoice(db, (TblInvoice)e, title),
                Load = (db, id) => { var i = db.TblInvoices.FirstOrDefault(x => x.InvoiceID == id && x.Recycle == 1); return i != null ? Invoice(db, i, title) : null; },
                Open = (owner, id) => Classes.clsDocumentOpener.OpenInvoice(owner, id,
                    Definition.frmCustomerReport.DocumentAction.View, title)
            });
        }

        static void AddPayReceipt(List<LinkTarget> list, string key, string title, int glyph,
            Color color, Classes.EnumarationAccount.AccountNoeSanad type)
        {
            // The enum is cast through int to byte so that it can be compared with the AccountType
            // column and with the form's _noesanad value.
            byte code = (byte)(int)type;
            list.Add(new LinkTarget
            {
                Key = key, Title = title, Group = "اسناد",
                Glyph = glyph, Color = color,
                FormName = "frmPayReceipt",
                FormMatch = f => { var v = Member(f, "_noesanad"); return v != null && Convert.ToInt32(v) == code; },
                Entity = typeof(TblAccount),
                EntityMatch = e => ((TblAccount)e).AccountType == code && ((TblAccount)e).Recycle == 1,
                EntityId = e => ((TblAccount)e).AccountID,
                CurrentId = f => LongMember(f, "longAccountId"),
                ViewOnly = f => { var v = Member(f, "DraftCostType"); return v != null && v.ToString() == "View_Mode"; },
                IsNew = f =>
                {
                    // A form counts as new only when DraftCostType is absent or equals Save_Mode,
                    // and also the value from LinkTarget.Mode is empty or equals save_mode.
                    var v = Member(f, "DraftCostType");
                    var m = LinkTarget.Mode(f);
                    return (v == null || v.ToString() == "Save_Mode")
                        && (m.Length == 0 || m == "save_mode");
                },
                Describe = (db, e) => Account(db, (TblAccount)e, title),
                Load = (db, id) => { var a = db.TblAccounts.FirstOrDefault(x => x.AccountID == id && x.Recycle == 1); return a != null ? Account(db, a, title) : null; },
                Open = OpenAccount
            });
        }

        #endregion

        #region باز کردن سند ذخیره\u200Cشده

        static void OpenAccount(System.Windows.Forms.IWin32Window owner, long id)
        {
            // Reads the row by id alone, without the Recycle filter that the Load delegates apply.
            var doc = Db.Read(db => db.TblAccounts.FirstOrDefault(x => x.AccountID == id));
            // A missing row shows an information message and ends the method.
            if (doc == null) { AppMessageBox.Show(owner, "سند پیدا نشد؛ ممکن است حذف شده باشد.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            // The opener gets the number, type, automatic flag and draft id. A false return shows
            // a message that points the user to the documents report.
            if (!Classes.clsDocumentOpener.OpenAccountingDocument(owner,
                doc.DocumentNumber, doc.AccountType, doc.Automatic == 1, doc.DraftID))
            {
                AppMessageBox.Show(owner,
                    clsDigits.Convert("سند شماره " + doc.DocumentNumber + " در این بخش قابل نمایش نیست؛ از گزارش اسناد آن را ببینید."),
                    "مشاهده سند", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #endregion

        #endregion

        #region بازخوانی خلاصه رکورد

        /// <summary>
        /// خلاصهٔ رکورد ذخیره‌شدهٔ یک مقصد؛ اگر مقصد یا رکورد نباشد یا خطا رخ دهد null.
        /// </summary>
        public static LinkInfo LoadInfo(string key, long id)
        {
            var t = Get(key);
            // Returns null without touching the database for an unknown key, a target without
            // Load, or a non-positive id.
            if (t == null || t.Load == null || id <= 0) return null;
            // Errors are logged with the key and id and turned into null, so callers only have to
            // handle a missing summary.
            try { return Db.Read(db => t.Load(db, id)); }
            catch (Exception ex) { clsErrorLog.Write(ex, "خلاصه رکورد " + key + " " + id); return null; }
        }

        #endregion
    }
}
