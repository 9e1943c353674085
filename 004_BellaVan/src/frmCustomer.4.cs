using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Drawing;
using Telerik.WinControls.UI;
using System.Linq;
using System.ComponentModel;
using System.Data;
using BellaVan.Classes;

namespace BellaVan
{
    public partial class frmCustomer : BellaVan.frmJaltelin
    {

        // حوزه‌های عملیات: هر کدام یک چیپ؛
        // «حوزه 1» ثابت و همیشه فعال است.
        void LoadLocationChips()
        {
            // Checked location tags are read before the chips are disposed, so a rebuild keeps the
            // user's choices. Location 1 is re-checked below anyway.
            var keep = new HashSet<string>(flowPossetion.Controls.OfType<ObvaVo.Windows.Forms.ChekBox>()
                .Where(c => c.Checked).Select(c => c.Tag.ToString()));

            flowPossetion.SuspendLayout();
            // The list is copied first because disposing a control removes it from its parent's
            // Controls collection, which would break a live enumeration. The old "new" button is
            // disposed here too.
            foreach (var c in flowPossetion.Controls.Cast<Control>().ToList())
            {
                c.Dispose();
            }

            List<TblLocation> locations;
            // A context is created per load and disposed before the chips are built. The chips
            // keep only the copied ID and name strings.
            using (var ctx = BellaVan.Core.Db.NewContext())
            {
                locations = ctx.TblLocations.OrderBy(l => l.LocationID).ToList();
            }

            foreach (var loc in locations)
            {
                var chip = new ChipToggle();
                chip.RightToLeft = RightToLeft.Yes;
                chip.Font = flowPossetion.Font;
                chip.Tag = loc.LocationID.ToString();
                chip.Text = loc.LocationName;
                if (loc.LocationID == 1)
                {
                    chip.Checked = true;
                    chip.AutoCheck = false;
                    chip.Cursor = Cursors.Default;
                }
                else
                {
                    chip.Checked = keep.Contains(chip.Tag.ToString());
                }
                flowPossetion.Controls.Add(chip);
            }

            // دکمه تعریف حوزه جدید، در ادامه چیپ‌ها (همیشه آخرین چیپ)
            var btn = new Button();
            btn.Text = "تعریف جدید";
            btn.Image = ButtonStyler.RenderIcon("\uE710", frmCustomer.AccentColor, 14);
            btn.TextImageRelation = TextImageRelation.ImageBeforeText;
            btn.Padding = new Padding(4, 0, 4, 0);
            btn.Font = new Font(flowPossetion.Font.FontFamily, 9f);
            btn.ForeColor = frmCustomer.AccentColor;
            btn.BackColor = System.Drawing.Color.White;
            btn.FlatStyle = FlatStyle.Flat;
            btn.FlatAppearance.BorderSize = 0;
            btn.FlatAppearance.MouseOverBackColor = Color.FromArgb(239, 246, 255);
            btn.FlatAppearance.MouseDownBackColor = Color.FromArgb(219, 234, 254);
            btn.Cursor = Cursors.Hand;
            btn.RightToLeft = RightToLeft.Yes;
            btn.TabStop = false;
            btn.AutoSize = true;
            btn.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btn.MinimumSize = new Size(0, 26);
            btn.Margin = new Padding(3);
            btn.Click += delegate (object sender, EventArgs e)
            {
                using (BellaVan.Definition.frmLocation dlg = new BellaVan.Definition.frmLocation())
                {
                    dlg.ShowDialog(this);
                }
                // The chips are rebuilt after the dialog closes, whatever its result, so any new
                // location appears and the checked ones stay checked.
                LoadLocationChips();
            };
            flowPossetion.Controls.Add(btn);
            flowPossetion.ResumeLayout();
        }

        // حساب: معرفیِ نوع حساب، کدِ حساب کل مرتبطِ همان نوع را بر می‌گرداند
        // (برای 110–119 همان کد نوع؛ برای بقیه حساب کل آن نوع).
        // اگر حساب کل مرتبط تعریف نشده باشد:
        //   روی تعریف جدید → خودِ کد حساب کل + هویت «حساب» پیشنهاد می‌شود.
        void ApplyAccTypeCode(bool userDriven)
        {
            // This only runs for a new record. Once TblCustomerBeforeEdit is set, it returns early
            // and never overwrites a loaded code.
            if (TblCustomerBeforeEdit != null || cmbAccType.SelectedValue == null) return;
            if (!int.TryParse(cmbAccType.SelectedValue.ToString(), out int accType)) return;
            long headCod = clsCustomer.AccTypeHeadCod(accType);
            // 0 = اصلی
            long targetParent = 0;
            bool createHead = false;
            if (headCod != 0)
            {
                var acc = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers
                    .Where(p => p.CustomerCod == headCod && p.CustomerParentID == 0 && p.Recycle == false)
                    .OrderBy(p => p.CustomerID).FirstOrDefault();
                if (acc != null) targetParent = acc.CustomerID;
                else createHead = true;
            }

            // The flag stays raised only while the option is changed from code, as in
            // FillSubGroupCode and ShowParentGroup. The option handlers can then tell this apart
            // from a user click.
            bolShowFrmProductSearchInEditSearch = true;
            if (targetParent == 0) optMainGroup.Checked = true; else optSubGroup.Checked = true;
            bolShowFrmProductSearchInEditSearch = false;

            // The group label and grid are re-queried only when the parent really changes.
            if (lngParentId != targetParent)
            {
                lngParentId = targetParent;
                LastCustomerDefine();
            }

            // The head account is missing, so the head code itself is proposed. The method returns
            // before MaxCustomerCod, which would otherwise replace it.
            if (createHead)
            {
                // حساب کل مرتبط تعریف نشده → خودِ کد حساب کل + هویت «حساب»
                txtCustomerCod.Text = headCod.ToString();
                SelectIdentityByName("حساب");
                bolHeadIdentityApplied = true;
                if (userDriven)
                {
                    txtCustomerName.Focus();
                    txtCustomerName.SelectAll();
                }
                return;
            }
            // The "حساب" identity is undone only if this method set it, so an identity the user
            // chose is kept.
            if (bolHeadIdentityApplied)
            {
                bolHeadIdentityApplied = false;
                SelectDefaultIdentity();
            }

            // حساب کل مرتبط موجود است ← کد تحتِ خودش؛ بقیه → کد آزادِ حساب‌اصلی
            long suggested = clsCustomer.MaxCustomerCod(targetParent);
            // A result of zero or less leaves the current text untouched.
            if (suggested > 0) txtCustomerCod.Text = suggested.ToString();
        }

        // یکی‌کردن حروف ی/ي و ک/ك تا ورودی عربی و فارسیِ همان اسم یکی حساب شوند
        private static string FoldLetters(string text)
        {
            // Example: "علي" becomes "علی". Null gives an empty string.
            return (text ?? "").Replace('ي', 'ی').Replace('ك', 'ک').Trim();
        }

        // انتخاب هویت با نام (مقدار منبع داده به UniqueID گره خورده و ممکن است عوض شود)
        void SelectIdentityByName(string name)
        {
            if (!(cmbsex.DataSource is List<tblIdentity> idList)) return;
            // Entries with IdentityID 0 never match. The list index is used as SelectedIndex,
            // which relies on the combo being bound to this same list.
            int idx = idList.FindIndex(i => i.IdentityID != 0 && FoldLetters(i.IdentityName) == FoldLetters(name));
            if (idx >= 0) cmbsex.SelectedIndex = idx;
        }

        void LastCustomerDefine()
        {

            // Only codes of 100 and above count as defined persons in a group.
            var lastCustomer = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers
                .Where(cp => cp.CustomerParentID == lngParentId && cp.CustomerCod >= 100 && cp.Recycle == false)
                .OrderByDescending(od => od.CustomerID).FirstOrDefault();
            string parentName = lngParentId == 0
                ? "اصلی"
                : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers
                    .Where(cp => cp.CustomerID == lngParentId && cp.Recycle == false)
                    .Select(cp => cp.CustomerName).FirstOrDefault();
            lblLastCustomer.Text = lastCustomer == null
                ? string.Format("هنوز شخصی در گروه {0} تعریف نشده است", parentName)
                : string.Format("آخرین شخص تعریف شده در گروه {0}:  کد {1}  {2} {3}", parentName, lastCustomer.CustomerCod, lastCustomer.tblIdentity != null ? lastCustomer.tblIdentity.IdentityName : "", lastCustomer.CustomerName);

            radGridView1.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers
                .Where(cc => cc.CustomerCod >= 100 && cc.CustomerParentID == lngParentId && cc.Recycle == false)
                .OrderBy(od => od.CustomerName)
                .ToList();
      
        }

        // کلید ↑ در کد حساب = برو به حساب مادر و ساب را بساز
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Up is taken over only while the code box has focus. FillSubGroupCode always returns
            // true, so in that case the key never reaches the base handler.
            if (keyData == Keys.Up && txtCustomerCod.Focused && FillSubGroupCode())
            {
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private bool FillSubGroupCode()
        {
            long lngCurrent;
            // A failed parse leaves 0. Empty or non-numeric text therefore falls to the main-group
            // path.
            long.TryParse((txtCustomerCod.Text ?? "").Trim(), out lngCurrent);
            if (lngCurrent <= 0)
            {
                FillMainGroupCode();
                return true;
            }

            // If several live records share the code, the one with the lowest CustomerID is the
            // mother.
            var mother = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers
                .Where(p => p.CustomerCod == lngCurrent && p.Recycle == false)
                .OrderBy(p => p.CustomerID).FirstOrDefault();
            if (mother == null)
            {
                System.Media.SystemSounds.Beep.Play();
                return true;
            }
            long suggested = clsCustomer.MaxCustomerCod(mother.CustomerID);
            // The key is still consumed and the code text is left as it was.
            if (suggested <= 0) return true;   // مادر لیست ندارد

            // The parent is set and shown before the option is checked. It is set again afterwards
            // so that it ends up as the mother whatever the option's handling did.
            lngParentId = mother.CustomerID;
            LastCustomerDefine();
            if (!optSubGroup.Checked)
            {
                bolShowFrmProductSearchInEditSearch = true;
                optSubGroup.Checked = true;          // همان سناریوی کلیک دستیِ آن گزینه
                bolShowFrmProductSearchInEditSearch = false;
            }
            // rebind/پنل لیست نباید lngParentId را ریست کند
            lngParentId = mother.CustomerID;

            txtCustomerCod.Text = suggested.ToString();
            txtCustomerCod.SelectAll();
            return true;
        }

        private void FillMainGroupCode()
        {
            // Checking an unchecked option leaves the code to its change handling. If it is
            // already checked, no change event fires, so the code is filled here.
            if (!optMainGroup.Checked)
            {
                optMainGroup.Checked = true;        // سناریوی کلیک دستیِ حساب اصلی
            }
            else
            {
                if (lngParentId != 0)
                {
                    lngParentId = 0;
                    LastCustomerDefine();
                }
                txtCustomerCod.Text = clsCustomer.MaxCustomerCod(0).ToString();
            }
            txtCustomerCod.SelectAll();
        }

        private void txtCustomerCod_Validating(object sender, CancelEventArgs e)
        {
            if (this.ActiveControl.Equals(sender))//اگر رویداد ولیدتینگ دستی فرا خوانده نشده باشد بلکه بر اثر تغییر فوکوس کنترل رویداد رخ دهد
                return;

            //اگر کد حساب خالی و یا برابر صفر باشد نیاز به ادامه ولیدتینگ نمی باشد 
            if (string.IsNullOrEmpty(txtCustomerCod.Text) || txtCustomerCod.Text == "0")
                return;

            // Empty and "0" have already returned, so only 1 to 100 are rejected here.
            if (!string.IsNullOrEmpty(txtCustomerCod.Text) && long.Parse(txtCustomerCod.Text) < 101)
            {
                AppMessageBox.Show("حداقل کد جهت تعریف نام و یا حساب 101 میباشد.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }

            // فقط حساب موجود را پیدا کن
            clsCustomer obj = new clsCustomer();
            TblCustomer tbl = obj.CustomerProperty(long.Parse(string.IsNullOrEmpty(txtCustomerCod.Text) ? "0" : txtCustomerCod.Text));
            // A match counts as a replacement only when it is not the record already being edited.
            bool bolReplaced = tbl != null && (TblCustomerBeforeEdit == null || TblCustomerBeforeEdit.CustomerID != tbl.CustomerID);

            //مشخص کردن چند رقمی بودن کد حساب جهت تعریف حساب های تحت مجموع
            if (lngParentId != 0 && !bolReplaced && !clsOption.FreeCustomerCodes)
            {
                TblCustomer CustomerParent = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(cid => cid.Recycle == false &&
                                                                              cid.CustomerID == lngParentId).FirstOrDefault();
                if (CustomerParent != null)
                    if (!string.IsNullOrEmpty(txtCustomerCod.Text))
                    {
                        // The length test comes first so that Substring is never asked for more
                        // characters than the text has.
                        if (txtCustomerCod.Text.Length < CustomerParent.CustomerCod.ToString().Length ||
                            txtCustomerCod.Text.Substring(0, CustomerParent.CustomerCod.ToString().Length) != CustomerParent.CustomerCod.ToString())
                        {
                            AppMessageBox.Show(string.Format("زیر مجموعه های {0} باید با کد {1} شروع شود.", CustomerParent.CustomerName, CustomerParent.CustomerCod.ToString()), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            e.Cancel = true;
                            return;
                        }
                    }
            }

            if (tbl == null)
                return;

            //در صورتی که مشخصات حسابی با کد مورد نظر موجود باشد میتوان کد حساب فوق را جهت تغییر مشخصات در اختیار کاربر قرار داد
            if (bolReplaced)
            {
                if (AppMessageBox.Show(string.Format("کد {0} قبلا به نام {1} تعریف شده است آیا آن را اصلاح میکنید؟", txtCustomerCod.Text, tbl.CustomerName), "کد تکراری",
                           MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // Setting TblCustomerBeforeEdit switches the form to edit mode and makes
                    // ApplyAccTypeCode a no-op from here on.
                    TblCustomerBeforeEdit = tbl;
                    CustomerPropertyShow();
                    txtCustomerCod.Focus();
                    this.Tag = "edit";
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        void CustomerPropertyShow()
        {
            btnDeleteJaltelin.Enabled = true;
            bolEditCustomer = true;
            // The parent group is applied before the code text is filled.
            ShowParentGroup(TblCustomerBeforeEdit.CustomerParentID);

            txtCustomerCod.Text = TblCustomerBeforeEdit.CustomerCod.ToString();
            txtCustomerName.Text = TblCustomerBeforeEdit.CustomerName;
            cmbAccType.SelectedValue = TblCustomerBeforeEdit.CustomerAccType;
            txtDescription.Text = TblCustomerBeforeEdit.Description;
            txtTel.Text = TblCustomerBeforeEdit.CustomerTel;
            txtMob.Text = TblCustomerBeforeEdit.CustomerMob;
            txtAddress.Text = TblCustomerBeforeEdit.CustomerAddress;
            txtNationalCod.Text = TblCustomerBeforeEdit.CustomerNationalCod;
            txtPostalCod.Text = TblCustomerBeforeEdit.CustomerPostalCod;
            lblTitr.Text = "اصلاح مشخصات : " + TblCustomerBeforeEdit.CustomerName;
            SetHeaderEditMode(true);

            // مقادیر سفارشی ثبت‌شده
            LoadCustomValues(TblCustomerBeforeEdit.CustomerID);
            LoadCrm(TblCustomerBeforeEdit.CustomerID, TblCustomerBeforeEdit.CustomerName);
            LoadPersonDocs(TblCustomerBeforeEdit.CustomerID);
        }

        void UpdateOpeningCaptions()
        {
            string nm = (txtCustomerName.Text ?? "").Trim();
            // At most 26 characters are shown. A 30-character name becomes its first 25 characters
            // plus "…", while a 26-character name is kept whole.
            if (nm.Length > 26) nm = nm.Substring(0, 25) + "…";
            string who = nm.Length == 0 ? "" : " " + nm;
            label33.Text = "بدهی اول دوره" + who + " :";
            label32.Text = "طلب اول دوره" + who + " :";
        }

        // عدد را از رشته استخراج می‌کند (انگلیسی یا فارسی؛ جداکننده‌هزارگان حذف می‌شود).
        private static decimal OpeningAmount(string text)
        {
            decimal n = 0;
            var s = text ?? "";
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                // char.IsDigit also accepts Persian digits, and GetNumericValue gives their value.
                // Every other character is skipped, so "۱٬۲۵۰" gives 1250.
                if (char.IsDigit(c)) n = n * 10 + (int)char.GetNumericValue(c);
            }
            return n;
        }

        // هم‌گامی بدهی/طلب: فقط یکی از دو کادر مقدار دارد و ماهیت حساب را تعیین می‌کند
        void OpeningBoxChanged(bool debtBox)
        {
            // Writing the other box raises its own change event. Without this guard, that event
            // would call back in here.
            if (_syncingOpening) return;
            _syncingOpening = true;
            try
            {
                var me = debtBox ? txtOpeningDebt : txtOpeningCredit;
                var other = debtBox ? txtOpeningCredit : txtOpeningDebt;
                if (OpeningAmount(me.Text) > 0)
                {
                    other.Text = "";
                    other.Enabled = false;
                    // Index 1 means debt and 2 means credit, matching SetOpening.
                    cmbMahiateHesab.SelectedIndex = debtBox ? 1 : 2;
                    txtTotalAmount.Text = me.Text;
                }
                else
                {
                    other.Enabled = true;
                    // The nature is cleared to none only when both boxes are empty or zero.
                    if (OpeningAmount(other.Text) <= 0) cmbMahiateHesab.SelectedIndex = 0;
                }
            }
            finally { _syncingOpening = false; }
        }

        // مانده اول دوره از یک جای واحد
        void SetOpening(int mahiat, string amount)
        {
            // The flag keeps the Text writes below from re-entering OpeningBoxChanged. With mahiat
            // 0, both boxes are cleared and enabled.
            _syncingOpening = true;
            try
            {
                txtOpeningDebt.Text = mahiat == 1 ? amount : "";
                txtOpeningCredit.Text = mahiat == 2 ? amount : "";
                txtOpeningDebt.Enabled = mahiat != 2;
                txtOpeningCredit.Enabled = mahiat != 1;
                cmbMahiateHesab.SelectedIndex = mahiat;
                txtTotalAmount.Text = mahiat == 0 ? "0" : amount;
            }
            finally { _syncingOpening = false; }
        }

        private void cmbMahiateHesab_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 locks the total at "0". Indexes 1 and 2 only enable it and colour it. Any
            // other index changes nothing.
            if (cmbMahiateHesab.SelectedIndex == 0)
            {
                txtTotalAmount.Enabled = false;
                txtTotalAmount.ForeColor = System.Drawing.Color.Black;
                txtTotalAmount.Text = "0";
                return;
            }
            if (cmbMahiateHesab.SelectedIndex == 1)
            {
                txtTotalAmount.Enabled = true;
                txtTotalAmount.ForeColor = System.Drawing.Color.DarkBlue;
                return;
            }
            if (cmbMahiateHesab.SelectedIndex == 2)
            {
                txtTotalAmount.Enabled = true;
                txtTotalAmount.ForeColor = System.Drawing.Color.Red;
                return;
            }
        }

        private void cmbCustomerDocumentType_Validating(object sender, CancelEventArgs e)
        {
        }

        #region Private Method

        private void ShowParentGroup(long parentId)
        {
            bolShowFrmProductSearchInEditSearch = true;
            if (parentId == 0)
                optMainGroup.Checked = true;
            else
                optSubGroup.Checked = true;
            bolShowFrmProductSearchInEditSearch = false;

            // As in ApplyAccTypeCode, the group is refreshed only when the parent differs.
            if (lngParentId != parentId)
            {
                lngParentId = parentId;
                LastCustomerDefine();
            }
        }

        #endregion


    }

}
