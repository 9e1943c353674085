/*
 * Runs a bank list and editor on top of the shared bank/cash base form. LoadRows reads the active
 * banks and gives each bank of type 0 the balance of its linked account. ShowRow fills the editor
 * from the selected row. SaveItem checks the input, rejects duplicates, inserts or updates the
 * bank, and then creates or renames the bank's linked customer account. DeleteItem refuses a bank
 * that is referenced by account details or checks; otherwise it marks the row recycled. The
 * selected row (Current) decides whether a save edits a bank or inserts a new one, and the type
 * combo decides which fields can be edited.
 */
namespace BellaVan.Definition
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using BellaVan.Core;

    /// <summary>
    /// مدیریت بانک‌ها: بانک‌های خودمان و بانک‌های مشتریان.
    ///
    /// هر بانک خودمان یک حساب تفصیلی (مشتری) دارد که نامش از نام بانک، شماره حساب و شعبه
    /// ساخته می‌شود و مانده آن در ستون «مانده» نمایش داده می‌شود.
    /// </summary>
    public class frmBank : frmBankCashBase
    {
        /// <summary>
        /// Compared with both the combo index and the nullable Type column; a null Type counts as
        /// 0.
        /// </summary>
        private const byte BankExists = 0; // نوع بانک: 0 = خودمان، 1 = مشتریان

        private TextBox txtName;
        private TextBox txtBranch;
        private TextBox txtAccount;
        private TextBox txtTel;
        private TextBox txtAddress;
        private TextBox txtDescription;
        private ComboBox cmbType;

        /// <summary>
        /// Set inside SaveItem after changes are submitted, so a newly inserted bank exposes its
        /// generated id here.
        /// </summary>
        public int BankID { get; set; }

        public frmBank()
        {
            txtName = NewText(100, false);
            cmbType = NewCombo();
            cmbType.Items.AddRange(new object[] { "خودمان", "مشتریان" });
            txtBranch = NewText(100, false);
            txtAccount = NewText(40, true);
            txtTel = NewText(40, true);
            txtAddress = NewText(200, false);
            txtDescription = NewText(200, false);

            // Subscribed before Initialize, so the SelectedIndex assignment in BuildEditor already
            // runs TypeChanged and sets the field locks.
            cmbType.SelectedIndexChanged += (s, e) => TypeChanged();

            Initialize();
        }

        protected override string PageTitle => "مدیریت بانک‌ها";
        protected override string PageHint => "حساب‌های بانکی خودتان و بانک‌های مشتریان   •   انتخاب یک ردیف: اصلاح   •   F2 ذخیره";
        protected override string Glyph => "\uE825";
        protected override Color Accent => CheckFormKit.Accent;

        protected override string ItemNoun => "بانک";
        protected override string ListTitle => "فهرست بانک‌ها";
        protected override string DetailHeader => "شماره حساب";
        protected override string ExtraHeader => "شعبه";
        protected override string KindHeader => "نوع";

        protected override string Tile1Caption => "حساب‌های بانکی خودمان";
        protected override string Tile3Caption => "بانک‌های مشتریان";
        protected override Color Tile3Color => CheckFormKit.Teal;

        protected override Control FirstField => txtName;

        protected override void BuildEditor()
        {
            Place("نام بانک", txtName, 0, Part.Full);

            Place("نوع بانک", cmbType, 1, Part.Right);
            Place("شعبه", txtBranch, 1, Part.Left);

            Place("شماره حساب", txtAccount, 2, Part.Right);
            Place("تلفن", txtTel, 2, Part.Left);

            Place("آدرس", txtAddress, 3, Part.Full);
            Place("توضیحات", txtDescription, 4, Part.Full);

            PlaceBalanceLine(5);
            // Setting index 0 fires TypeChanged, which leaves branch, account, address and phone
            // enabled.
            cmbType.SelectedIndex = 0;
        }

        /// <summary>
        /// نوع بانک که خودمان باشد، حساب و شعبه و آدرس و تلفن فعال است وگرنه خالی می‌شود و
        /// قفل می‌ماند.
        /// </summary>
        private void TypeChanged()
        {
            var owned = cmbType.SelectedIndex == 0;
            txtBranch.Enabled = txtAccount.Enabled = txtAddress.Enabled = txtTel.Enabled = owned;
            if (!owned)
            {
                // Clearing here means a customer bank is not saved with leftover branch or account
                // text, because SaveItem stores these fields exactly as they stand.
                txtBranch.Text = txtAccount.Text = txtAddress.Text = txtTel.Text = "";
            }
        }

        protected override List<Row> LoadRows()
        {
            return Db.Read(db =>
            {
                // Ordering by Type lists type 0 banks before customer banks, then sorts each group
                // by name.
                var banks = db.TblBanks.Where(b => b.Recycle == 0 && b.BankId > 0)
                    .OrderBy(b => b.Type).ThenBy(b => b.BankName);

                // نام و شماره حساب و شعبه از جدول بانک می‌آیند.
                var plain = (from b in banks
                             select new
                             {
                                 // Materialising this list runs the query once, so the balance
                                 // lookup below works on ids already in memory.
                                 b.BankId, b.BankName, b.Branch, b.Jari, b.Type, b.CustomerID, b.Address, b.Tel, b.Description
                             }).ToList();

                // Only type 0 banks with a linked account (CustomerID not 0) are passed to
                // Balances, and its result is looked up by customer id.
                var balances = Balances(db, (from b in plain
                                             where (b.Type ?? 0) == BankExists && b.CustomerID != 0L
                                             select b.CustomerID).ToList());

                return plain.Select(b =>
                {
                    // A bank that is not ours, has no linked account, or has no entry in the
                    // lookup gets 0. For example, an own bank with CustomerID 12 and no entry
                    // shows a formatted zero, while a customer bank shows an empty Balance string.
                    var mine = (b.Type ?? 0) == BankExists;
                    // مانده حساب بانک‌های مشتری نامفهوم است و ستون «مانده» برایشان خالی می‌ماند.
                    var balance = mine && b.CustomerID != 0L && balances.ContainsKey(b.CustomerID)
                        ? balances[b.CustomerID] : 0M;

                    // Counted marks the rows whose amount enters the totals. Type turns any
                    // nonzero stored type into combo index 1.
                    return (Row)new BankRow
                    {
                        Id = b.BankId, AccountId = mine ? b.CustomerID : 0, Counted = mine, Amount = balance,
                        Title = (b.BankName ?? "").Trim(), Detail = (b.Jari ?? "").Trim(), Extra = (b.Branch ?? "").Trim(),
                        Kind = mine ? "خودمان" : "مشتریان", Balance = mine && b.CustomerID != 0L ? MoneyText(balance) : "",
                        Type = !mine ? 1 : 0, Address = b.Address, Tel = b.Tel, Description = b.Description,
                    };
                }).ToList();
            });
        }

        protected override void CountTiles(List<Row> rows, out string tile1Note, out string tile3Value, out string tile3Note)
        {
            // Tile 3 counts the uncounted rows, which are the customer banks; for example, 3 own
            // banks and 5 customer banks give "5".
            var none = rows.Count(r => !r.Counted);
            tile1Note = "بانک‌هایی که مانده آن‌ها در جمع می‌آید";
            tile3Value = none.ToString("#,0");
            tile3Note = "برای ثبت چک مشتریان";
        }

        protected override void ShowRow(Row row)
        {
            var b = (BankRow)row;
            // Setting the type first fires TypeChanged, which may clear the branch, account, phone
            // and address boxes; the assignments that follow then refill them from the row.
            cmbType.SelectedIndex = b.Type;
            txtName.Text = b.Title;
            txtBranch.Text = b.Extra;
            txtAccount.Text = b.Detail;
            txtTel.Text = b.Tel;
            txtAddress.Text = b.Address;
            txtDescription.Text = b.Description;
        }

        protected override void ClearEditor()
        {
            // The type combo is not reset, so it keeps the type of the last shown row.
            txtName.Text = txtBranch.Text = txtAccount.Text = txtTel.Text = txtAddress.Text = txtDescription.Text = "";
        }

        protected override bool SaveItem()
        {
            var name = txtName.Text.Trim();
            if (name.Length == 0)
            {
                AppMessageBox.Show("جهت ثبت بانک ، وارد کردن نام بانک الزامیست.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtName.Focus();
                return false;
            }

            // The combo index is stored directly as the type byte, so index 0 equals BankExists.
            var type = (byte)cmbType.SelectedIndex;
            var branch = txtBranch.Text.Trim();
            var account = txtAccount.Text.Trim();
            // An editId of 0 means a new bank is inserted; any other value updates the selected
            // bank.
            var editId = Current == null ? 0L : Current.Id;

            var ok = Db.Save(() =>
            {
                var db = Db.NewContext();

                // بانک تکراری = نام + نوع + شماره حساب
                var duplicated = db.TblBanks.Any(b => b.Recycle == 0 && b.BankId != editId
                    && b.BankName == name && b.Type == type && (b.Jari ?? "") == account);
                // The check skips the bank being edited and treats a null account as empty, so
                // saving a bank with its own current values is allowed. Returning false makes
                // Db.Save fail, so the failure note below also appears.
                if (duplicated)
                {
                    AppMessageBox.Show($"بانک {name} قبلا تعریف شده و امکان تعریف مجدد آن وجود ندارد.", "بانک تکراری", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                var bank = editId == 0 ? new TblBank() : db.TblBanks.First(b => b.BankId == editId);
                bank.BankName = name;
                bank.Branch = branch;
                bank.Jari = account;
                bank.Description = txtDescription.Text.Trim();
                bank.Address = txtAddress.Text.Trim();
                bank.Tel = txtTel.Text.Trim();
                bank.Type = type;
                if (editId == 0) db.TblBanks.InsertOnSubmit(bank);
                // Submitted before the account step so the bank, including a new bank's generated
                // id, is stored before its linked account is handled.
                db.SubmitChanges();

                if (type == BankExists)
                {
                    // بانک خودمان یک حساب تفصیلی (مشتری) دارد که نامش از نام، شماره حساب و شعبه ساخته می‌شود.
                    var title = $"{name} {account} {branch}".Trim();
                    // For example, name "Mellat", account "123" and an empty branch give the title
                    // "Mellat 123" after Trim. A link whose customer row cannot be found is
                    // treated as no link, and a new account is created.
                    var customer = bank.CustomerID != 0
                        ? db.TblCustomers.FirstOrDefault(c => c.CustomerID == bank.CustomerID)
                        : null;

                    if (customer == null)
                    {
                        // A new account copies AccMainCod from customer 92 and takes its code and
                        // account id from the clsAcc helpers; the other fixed values are stored as
                        // written.
                        customer = new TblCustomer
                        {
                            LevelID = 1, TurnID = 1, StoreID = clsPublic.StoreId, AccParentID = 56, CustomerAccType = 3,
                            RelationID = 5, Recycle = false, IdentityID = 7, CustomerName = title,
                            AccMainCod = db.TblCustomers.Where(c => c.CustomerID == 92).FirstOrDefault().AccMainCod,
                            CustomerTypeCode = 3,
                            CustomerCod = BellaVan.Classes.clsAcc.MaxAccCod(56),
                            CustomerParentID = 92,
                            AccID = BellaVan.Classes.clsAcc.MaxAccID(),
                        };
                        db.TblCustomers.InsertOnSubmit(customer);
                        // This first submit produces the generated CustomerID, which is then
                        // written to the bank and saved by a second submit.
                        db.SubmitChanges();

                        bank.CustomerID = customer.CustomerID;
                        bank.AccID = (int)customer.AccID;
                        db.SubmitChanges();
                    }
                    else
                    {
                        // An existing account is only renamed, so its postings stay attached when
                        // the bank's name, account or branch changes.
                        customer.CustomerName = title;
                        db.SubmitChanges();
                    }
                }

                BankID = bank.BankId;
                return true;
            });

            if (!ok) Say("ذخیره نشد.", false);
            return ok;
        }

        protected override bool DeleteItem()
        {
            // Assumes a row is selected.
            var id = Current.Id;
            var ledger = Current.AccountId;
            // A bank counts as used if any account detail names it, if its linked account appears
            // on the debit or credit side of any detail, or if any check names it. A ledger of 0,
            // which customer banks carry, skips the account test.
            var used = Db.Read(db => db.TblAccountDetails.Any(d => d.BankId == id)
                || (ledger != 0 && db.TblAccountDetails.Any(d => d.DebitID == ledger || d.CreditorID == ledger))
                || db.TblChecks.Any(c => c.BankId == id));

            if (used)
            {
                AppMessageBox.Show($"بانک {CurrentName} در دفاتر سابقه دارد و امکان حذف آن وجود ندارد.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            // No is the default button, so pressing Enter does not delete.
            if (AppMessageBox.Show($"آیا بانک {CurrentName} راحذف میکنید؟.", "",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return false;
            }

            var ok = Db.Save(() =>
            {
                var db = Db.NewContext();
                // The row is not removed; setting Recycle away from 0 hides it from LoadRows and
                // from the duplicate check. Its linked customer account is left unchanged.
                db.TblBanks.First(b => b.BankId == id).Recycle = 3;
                db.SubmitChanges();
            });
            if (!ok) Say("حذف نشد.", false);
            return ok;
        }

        /// <summary>
        /// Carries the extra fields ShowRow needs to refill the editor; Type holds the combo index
        /// rather than the stored byte.
        /// </summary>
        private class BankRow : Row
        {
            public string Address;
            public string Tel;
            public string Description;
            public int Type;
        }
    }
}
