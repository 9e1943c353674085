using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Core;
using BellaVan.Definition;

namespace BellaVan
{
    /// <summary>صندوق‌ها — «صندوق» (کد، نام، وضعیت فعال/غیرفعال، فروشنده، کاربر، توضیحات).</summary>
    public class frmCash : frmBankCashBase
    {
        readonly TextBox txtCode, txtName, txtDescription;
        readonly ComboBox cmbStatus, cmbSalesMan, cmbUser;

        public frmCash()
        {
            txtCode = NewText(9, true);
            txtName = NewText(100);
            cmbStatus = NewCombo();
            // The item order matters: index 0 means active and index 1 inactive in ShowRow,
            // ClearEditor and SaveItem.
            cmbStatus.Items.AddRange(new object[] { "فعال", "غیرفعال" });
            cmbSalesMan = NewCombo();
            cmbUser = NewCombo();
            txtDescription = NewText(200);
            Initialize();
        }

        protected override string PageTitle { get { return "مدیریت صندوق"; } }
        protected override string PageHint { get { return "صندوق\u200Cهای فروشگاه و کاربر یا فروشنده هر کدام   •   انتخاب یک ردیف: اصلاح   •   F2 ذخیره"; } }
        protected override string Glyph { get { return "" + (char)0xE8C7; } }
        protected override Color Accent { get { return CheckFormKit.Teal; } }

        protected override string ItemNoun { get { return "صندوق"; } }
        protected override string ListTitle { get { return "فهرست صندوق\u200Cها"; } }
        protected override string DetailHeader { get { return "کد"; } }
        protected override string ExtraHeader { get { return "کاربر"; } }
        protected override string KindHeader { get { return "وضعیت"; } }
        protected override string Tile1Caption { get { return "تعداد صندوق\u200Cها"; } }
        protected override string Tile3Caption { get { return "صندوق\u200Cهای غیرفعال"; } }
        protected override Color Tile3Color { get { return Color.FromArgb(194, 65, 12); } }
        protected override Control FirstField { get { return txtName; } }

        protected override void BuildEditor()
        {
            Place("کد صندوق", txtCode, 0, Part.Right);
            Place("وضعیت", cmbStatus, 0, Part.Left);
            Place("نام صندوق", txtName, 1, Part.Full);
            Place("فروشنده", cmbSalesMan, 2, Part.Right);
            Place("کاربر صندوق", cmbUser, 2, Part.Left);
            Place("توضیحات", txtDescription, 3, Part.Full);
            PlaceBalanceLine(4);

            var salesMen = Db.Read(db => db.TblSalesMans.OrderBy(s => s.SalesManName)
                .ToList().Select(s => new Option { Id = s.SalesManID, Text = (s.SalesManName ?? "").Trim() }).ToList());
            cmbSalesMan.DataSource = salesMen;
            // With one option or none there is nothing to choose, so the combo is locked.
            cmbSalesMan.Enabled = salesMen.Count > 1;

            var users = Db.Read(db => db.TblUsers.OrderBy(u => u.UserName)
                .ToList().Select(u => new Option { Id = u.UserID, Text = (u.UserName ?? "").Trim() }).ToList());
            cmbUser.DataSource = users;
            cmbUser.Enabled = users.Count > 1;

            cmbStatus.SelectedIndex = 0;
        }

        protected override List<Row> LoadRows()
        {
            byte exist = 1;
            return Db.Read(db =>
            {
                var cities = db.TblCashes.Where(c => c.Recycle == exist).OrderBy(c => c.CashName)
                    .Select(c => new { c.CashID, c.CashCod, c.CashName, c.CustomerID, c.SalesManID, c.UserID, c.IsActive, c.Description }).ToList();
                // Users are grouped by id so a repeated UserID cannot break ToDictionary. The
                // first name found is kept.
                var users = db.TblUsers.Select(u => new { u.UserID, u.UserName }).ToList()
                    .GroupBy(u => (int)u.UserID).ToDictionary(g => g.Key, g => (g.First().UserName ?? "").Trim());
                // Only registers linked to a ledger get a balance. The others show a blank balance
                // and carry an Amount of 0.
                var balances = Balances(db, cities.Where(c => c.CustomerID != 0).Select(c => c.CustomerID).ToList());
                var rows = new List<Row>();
                foreach (var c in cities)
                {
                    // A ledger with no balance entry counts as 0.
                    decimal balance = balances.ContainsKey(c.CustomerID) ? balances[c.CustomerID] : 0;
                    rows.Add(new CashRow
                    {
                        Id = c.CashID, AccountId = c.CustomerID, Amount = balance, Inactive = !c.IsActive,
                        Title = (c.CashName ?? "").Trim(), Detail = c.CashCod.ToString(),
                        Extra = users.ContainsKey(c.UserID) ? users[c.UserID] : "",
                        Kind = c.IsActive ? "فعال" : "غیرفعال",
                        Balance = c.CustomerID != 0 ? MoneyText(balance) : "",
                        Code = c.CashCod, SalesManId = c.SalesManID, UserId = c.UserID, Active = c.IsActive,
                        Description = c.Description
                    });
                }
                return rows;
            });
        }

        protected override void CountTiles(List<Row> rows, out string tile1Note, out string tile3Value, out string tile3Note)
        {
            int inactive = rows.Count(r => r.Inactive);
            tile1Note = "صندوق\u200Cهای تعریف\u200Cشده";
            tile3Value = inactive.ToString("#,0");
            tile3Note = inactive == 0 ? "همه صندوق\u200Cها فعال\u200Cاند" : "در فاکتور و سند انتخاب نمی\u200Cشوند";
        }

        protected override void ShowRow(Row row)
        {
            var c = (CashRow)row;
            txtCode.Text = c.Code.ToString();
            txtName.Text = c.Title;
            cmbStatus.SelectedIndex = c.Active ? 0 : 1;
            SelectOption(cmbSalesMan, c.SalesManId);
            SelectOption(cmbUser, c.UserId);
            txtDescription.Text = c.Description;
        }

        static void SelectOption(ComboBox combo, int id)
        {
            var item = combo.Items.Cast<Option>().FirstOrDefault(o => o.Id == id);
            // An id missing from the list leaves the previous selection in place.
            if (item != null) combo.SelectedItem = item;
        }

        protected override void ClearEditor()
        {
            // A new register starts with the code from MaxCashCod, and its status is reset to
            // active.
            txtCode.Text = clsCash.MaxCashCod().ToString();
            txtName.Text = txtDescription.Text = "";
            cmbStatus.SelectedIndex = 0;
        }

        protected override bool SaveItem()
        {
            int code;
            // A code that is not a whole number, or is zero, counts as missing, so zero is never
            // stored as a register code.
            if (!int.TryParse(txtCode.Text.Trim(), out code) || code == 0)
            {
                AppMessageBox.Show("وارد کردن کد صندوق الزامیست.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtCode.Focus();
                return false;
            }
            string name = txtName.Text.Trim();
            if (name.Length == 0)
            {
                AppMessageBox.Show("وارد کردن نام صندوق الزامیست.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtName.Focus();
                return false;
            }
            var salesMan = cmbSalesMan.SelectedItem as Option;
            var user = cmbUser.SelectedItem as Option;
            // Both a salesperson and a user must be chosen. An empty list leaves SelectedItem null
            // and blocks saving.
            if (salesMan == null || user == null)
            {
                AppMessageBox.Show("فروشنده و کاربر صندوق را انتخاب کنید.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // Id 0 marks a new register and drives both the duplicate check and the insert.
            long editId = Current == null ? 0 : Current.Id;
            byte exist = 1;
            bool active = cmbStatus.SelectedIndex == 0;

            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            // Only live rows (Recycle = 1) are compared, and the row being edited is excluded. A
            // new register has editId 0, so it is checked against every live row.
            var duplicate = db.TblCashes.FirstOrDefault(c => c.Recycle == exist && c.CashCod == code && c.CashID != editId);
            if (duplicate != null)
            {
                AppMessageBox.Show("کد " + code + " قبلا به نام " + (duplicate.CashName ?? "").Trim() + " تعریف شده است.",
                    "کد تکراری", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtCode.Focus();
                return false;
            }

            bool ok = Db.Save(() =>
            {
                // The register is submitted first so that a new row has its CashID before the
                // ledger account is linked to it.
                var cash = editId != 0
                    ? db.TblCashes.First(c => c.CashID == editId)
                    : new TblCash { Recycle = exist };
                cash.CashCod = code;
                cash.CashName = name;
                cash.SalesManID = salesMan.Id;
                // The user id is stored as short, matching CashRow.UserId.
                cash.UserID = (short)user.Id;
                cash.IsActive = active;
                cash.Description = txtDescription.Text.Trim();
                if (editId == 0) db.TblCashes.InsertOnSubmit(cash);
                db.SubmitChanges();
                // الحاق به حساب معین صندوق‌ها
                var linked = cash.CustomerID != 0 ? db.TblCustomers.FirstOrDefault(c => c.CustomerID == cash.CustomerID) : null;
                if (linked == null)
                {
                    linked = new TblCustomer
                    {
                        LevelID = 1, TurnID = 1, StoreID = clsPublic.StoreId,
                        AccID = clsAcc.MaxAccID(), RelationID = 1, Recycle = false, IdentityID = 7,
                        CustomerName = name,
                        AccMainCod = db.TblCustomers.Where(c => c.CustomerID == 98).FirstOrDefault().AccMainCod,
                        CustomerTypeCode = 8, CustomerCod = clsAcc.MaxAccCod(57),
                        CustomerParentID = 93, AccParentID = 57
                    };
                    db.TblCustomers.InsertOnSubmit(linked);
                    // This submit gives the new account its CustomerID. The register is then
                    // pointed at it and saved a third time.
                    db.SubmitChanges();
                    cash.CustomerID = linked.CustomerID;
                    cash.AccID = linked.AccID;
                    db.SubmitChanges();
                }
                else
                {
                    linked.CustomerName = name;
                    db.SubmitChanges();
                }
            });
            if (!ok) Say("ذخیره نشد.", false);
            return ok;
        }

        protected override bool DeleteItem()
        {
            long id = Current.Id;
            long ledger = Current.AccountId;
            // Register 1 is reserved and can never be deleted, whatever its usage.
            if (id == 1)
            {
                AppMessageBox.Show("از این نام جهت فاکتورهای بدون صندوق استفاده میشود و قابل حذف نمیباشد.",
                    "حذف کد رزرو شده", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // A register counts as used if any account detail names it directly, or its ledger
            // appears as the debit or credit side. A ledger id of 0 skips the second check.
            bool used = Db.Read(db => db.TblAccountDetails.Any(d => d.CashID == id)
                || (ledger != 0 && db.TblAccountDetails.Any(d => d.DebitID == ledger || d.CreditorID == ledger)));
            if (used)
            {
                AppMessageBox.Show("صندوق " + CurrentName + " در اسناد سابقه دارد و امکان حذف آن وجود ندارد." + "\n" + "به جای حذف، وضعیت آن را «غیرفعال» کنید.",
                    "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // No is the default button, so pressing Enter does not delete.
            if (AppMessageBox.Show("آیا  " + CurrentName + " از سیستم حذف شود؟ ", "",
                MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return false;
            bool ok = Db.Save(() =>
            {
                var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
                // The register is fetched again by id before it is deleted.
                var cash = Db.Refetch(db.TblCashes.First(c => c.CashID == id));
                db.TblCashes.DeleteOnSubmit(cash);
                db.SubmitChanges();
            });
            if (!ok) Say("حذف نشد.", false);
            return ok;
        }

        class CashRow : Row
        {
            public int Code;
            public int SalesManId;
            public short UserId;
            public bool Active;
            public string Description;
        }

        class Option
        {
            public int Id;
            public string Text;
            public override string ToString() { return Text; }
        }
    }
}
