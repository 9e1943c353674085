/*
 * Lets the user move, resize, hide and disable the product form's designer-built controls, and
 * adds user-defined fields and tabs on top of them. Each movable piece is a LayoutItem that groups
 * one or more controls under a key; the key is what the saved layout is matched against. Startup
 * registers the built-in pieces, builds the custom tabs and fields, and later captures every
 * piece's default parent and bounds before applying the saved layout. Layout changes are bracketed
 * by BeginLayoutChange/EndLayoutChange, which suspend the responsive scalers and keep the scroll
 * position. A reload first restores the defaults, then tears down and rebuilds the custom parts,
 * and then writes back the values the user had typed.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmProduct : frmJaltelin
    {
        #region سفارشی‌سازی چیدمان

        /// <summary>
        /// مشخصات هر قطعه قابل جابجایی فرم کالا. سفارشی‌سازی بر روی همین کنترل‌های
        /// طراحی‌شده در دیزاینر انجام می‌شود و فقط مکان هر قطعه تغییر می‌کند — باینری
        /// فرم تغییر نمی‌کند؛ حذف همه اشیاء سفارشی و برگرداندن همه جابجایی‌ها فرم اصلی را
        /// کاملاً به حالت اولیه برمی‌گرداند.
        /// </summary>
        private void InitCustomization()
        {
            //ایجاد فیلد شناسه یکتا
            BuildStuffIdField();
            // Registration comes after the stuff-id field and the grid are built, because Register
            // reads members[0].Parent and so needs every control it is given to already exist.
            BuildMainGrid();

            // Only keys and default TabIndex values are recorded here; default parents and bounds
            // are captured later in ApplyCustomizationOnLoad, once the designer layout has
            // settled.
            RegisterBuiltInItems();
            InitUnitPricing();
            InitOpeningStock();

            try
            {
                // If building the custom fields throws, the error is only logged; the form still
                // opens with its built-in pieces, and the customize button below is still created.
                BuildCustomControls();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "فیلدهای سفارشی کالا");
            }

            // The menu is created after the custom controls, so the design and reset commands act
            // on a fully registered item list.
            CreateCustomizeButton();

            //حذف فیلتر طراحی در پایان عمر فرم
            FormClosed += (s, e) => RemoveDesignFilter();
        }

        /// <summary>ثبت چیدمان پیش‌فرض، سپس اعمال چیدمان و فیلدها و تب‌های ذخیره‌شده</summary>
        private void ApplyCustomizationOnLoad()
        {
            // Holds the scalers suspended while pieces move, so they rebuild once at the end and
            // not once for each change.
            BeginLayoutChange();
            try
            {
                // Snapshots the designer positions of every registered piece; reset and reload
                // later go back to exactly these bounds and parents.
                foreach (LayoutItem item in _layoutItems) CaptureDefaults(item);
                // From now on Register captures defaults immediately, which the custom fields
                // added by a later reload depend on.
                _customizationLoaded = true;

                // The layout is stored for the current profile and keyed by item key;
                // ApplySavedLayout, SavedParent and SavedDepth all read this field.
                _savedLayout = clsProductCustomization.Layout(clsProductCustomization.Profile);
                ApplySavedLayout();
            }
            catch (Exception ex)
            {
                // اگر چیدمان ذخیره‌شده خراب باشد، فرم با چیدمان پیش‌فرض باز می‌شود
                clsErrorLog.Write(ex, "چیدمان فرم کالا");
            }
            finally
            {
                // Runs even when the saved layout fails to load, so the scalers are never left
                // suspended.
                EndLayoutChange();
            }

            // فرم باید همیشه خالی شروع شود؛ استثنا فقط حالت ویرایش است.
            if ((this.Tag as string) != "edit") ClearCustomValues();
        }

        /// <summary>
        /// Each call makes one piece. The key is the saved-layout identifier, a null caption is
        /// derived from the controls, and true marks the piece as locked. The first control sets
        /// the piece's default parent.
        /// </summary>
        private void RegisterBuiltInItems()
        {
            // Locked pieces (cardBasic, cod and name) are skipped by ApplySavedLayout, so they
            // never move or hide, whatever the saved layout holds.
            RegisterGrid("cardBasic", null, true, cardBasic);              // بخش ثابت بالای فرم
            RegisterGrid("cardRow", "ستون تصویر و موجودی انبارها", false, panel6);
            RegisterGrid("productType", "نوع کالا", false, panel4);
            RegisterGrid("cod", null, true, label16, fld_txtProductCod);
            RegisterGrid("stuffId", "شناسه یکتای کالا", false, lblStuffId, fldStuffId);
            RegisterGrid("serial", "کد فنی", false, label5, fld_txtProductSerial);
            RegisterGrid("name", null, true, label4, fld_txtProductName);
            RegisterGrid("unit1", "واحد کالا", false, panel13);
            RegisterGrid("unit2", "واحد دوم", false, pnlUnit2_Unit);
            RegisterGrid("unitCount2", "تعداد واحد دوم در واحد کالا", false, pnlUnit2);
            RegisterGrid("unit3", "واحد سوم", false, pnlUnit3_Unit);
            RegisterGrid("unitCount3", "تعداد واحد سوم در واحد دوم", false, pnlUnit3);
            // A piece may hold several controls; they move and hide together. This one groups the
            // price label and box with the price-unit controls.
            RegisterGrid("singlePrice", "فی فروش", false, lblFieForosh, fld_txtSinglePrice, lblPriceUnit, fldPriceUnit, lblUnitPrices);
            RegisterGrid("openingStock", "موجودی اول دوره", false, label25, fld_cmbMojodieAvaleDore, lblOpenQty, fldOpenQty, lblOpenAvg, fldOpenAvg);
            RegisterGrid("pointOfOrder", null, false, label22, fld_txtPointOfOrder);
            RegisterGrid("barcode", null, false, label23, fld_txtBarcodProduct);
            RegisterGrid("factoryType", null, false, lblSatatus, fld_cmbProductFactoryType);
            RegisterGrid("factory", "کارخانه / برند", false, pnlSelectFactroyInProductDefine);

            // کارت‌های راهنمای نوع کالا، تصویر و موجودی انبارها
            RegisterGrid("cardTypes", "راهنمای نوع کالا و کد", false, cardTypes);
            RegisterGrid("cardImage", "تصویر کالا", false, cardImage);
            RegisterGrid("cardWarehouse", "موجودی انبارها", false, cardWarehouse);

            // هر ردیف نمایشی تب مشخصات فنی
            Register("serialRequired", null, false, chkSabteSerialEjbari);
            Register("showOnline", null, false, chkShwoInOnlineList);
            Register("serialCount", null, false, label1, fld_numSerialCaracterCount);
            Register("modelStart", null, false, label2, fld_txtModelStart);
            Register("cardSerial", null, false, groupBox2);
            Register("cardMoreSerial", null, false, groupBox4);

            // هر ردیف تب حسابداری
            Register("cardAccountEntry", null, false, grpCustomerIdEntry);
            Register("cardAccountExit", null, false, grpCustomerIdExit);

            // فیلدهای مجزای تب قیمت‌گذاری
            Register("cooperationPrice", null, false, label17, fld_txtCooperationUnitPrice);
            Register("majorPrice", null, false, label19, fld_txtMajorUnitPrice);
            Register("agencyPrice", null, false, label20, fld_txtAgencyUnitPrice);

            // کارت قیمت‌گذاری
            Register("cardPrices", null, false, cardPrices);

            // سایر کارت‌های تب حسابداری
            Register("cardSalesIncrease", null, false, groupBox3);
            Register("cardDiscount", null, false, groupBox1);
        }

        /// <summary>
        /// Same as Register, but the piece's position comes from the main grid layout, so
        /// ApplySavedLayout applies only the saved hidden and disabled state to it, never a
        /// container or bounds.
        /// </summary>
        private LayoutItem RegisterGrid(string key, string caption, bool locked, params System.Windows.Forms.Control[] members)
        {
            LayoutItem item = Register(key, caption, locked, members);
            // قطعات جدول اصلی توسط چیدمان جدول کنترل می‌شوند.
            item.GridManaged = true;
            return item;

        }

        /// <summary>قطعه‌هایی که در چیدمان پیش‌فرض پنهان هستند</summary>
        private static bool IsDefaultHidden(LayoutItem item)
        {
            // Custom fields are never hidden by default; a built-in piece is hidden by default
            // only when its key is in DefaultHiddenKeys and the saved layout has no entry for it.
            return item != null && !item.IsCustomField && Array.IndexOf(DefaultHiddenKeys, item.Key) >= 0;
        }

        private LayoutItem Register(string key, string caption, bool locked, params System.Windows.Forms.Control[] members)
        {
            // members must hold at least one control, because members[0] is read for the default
            // parent and caption.
            LayoutItem item = new LayoutItem
            {
                Key = key,
                Caption = string.IsNullOrEmpty(caption) ? CaptionOf(members) : caption,
                Locked = locked,
                Members = members,
                DefaultParent = members[0].Parent
            };
            // Registration order is kept, and it breaks ties when ApplySavedLayout orders pieces
            // by depth.
            _layoutItems.Add(item);

            foreach (System.Windows.Forms.Control ctl in members)
            {
                // A control registered twice ends up mapped to the later piece; _itemOf is how a
                // clicked control or a container is traced back to its piece.
                _itemOf[ctl] = item;
                // Only the first TabIndex seen is kept, so the value recorded is the designer's
                // and not one set later by ReorderTabIndexes.
                if (!_defaultTabIndex.ContainsKey(ctl)) _defaultTabIndex[ctl] = ctl.TabIndex;
            }
            // Before the form has loaded, defaults are captured in bulk in
            // ApplyCustomizationOnLoad; after that, a newly registered piece is captured at once.
            if (_customizationLoaded) CaptureDefaults(item);
            return item;
        }

        /// <summary>
        /// Replaces, not merges, the piece's default snapshot: the parent of its first control and
        /// the current Bounds of every member.
        /// </summary>
        private static void CaptureDefaults(LayoutItem item)
        {
            // The parent of the first member stands for the whole piece; the other members are
            // assumed to share it.
            item.DefaultParent = item.Members[0].Parent;
            item.DefaultBounds.Clear();
            foreach (System.Windows.Forms.Control ctl in item.Members)
                item.DefaultBounds[ctl] = ctl.Bounds;
        }

        /// <summary>عنوان خودکار قطعه از متن کارت یا برچسب فیلد</summary>
        private static string CaptionOf(System.Windows.Forms.Control[] members)
        {
            // Members are checked in order. The first SettingsCard with a title, or the first
            // Label or CheckBox with non-blank text, supplies the caption.
            foreach (System.Windows.Forms.Control c in members)
            {
                SettingsCard card = c as SettingsCard;
                if (card != null && card.Title.Length > 0) return card.Title;
                // Label text such as "Price *:" becomes "Price" once CleanCaption strips the
                // marks.
                if ((c as System.Windows.Forms.Label) != null || (c as System.Windows.Forms.CheckBox) != null)
                    if (c.Text.Trim().Length > 0) return CleanCaption(c.Text);
            }
            // Fallback for panels: the first non-blank Label among each member's direct children,
            // one level deep only.
            foreach (System.Windows.Forms.Control c in members)
                foreach (System.Windows.Forms.Control child in c.Controls)
                    if (child is System.Windows.Forms.Label && child.Text.Trim().Length > 0) return CleanCaption(child.Text);
            // With no usable text anywhere, the caption is the first control's Name.
            return members[0].Name;
        }

        private static string CleanCaption(string text)
        {
            // Null gives an empty caption. Every ':' and '*' is removed, not only trailing ones,
            // and then the text is trimmed.
            return (text ?? "").Replace(":", "").Replace("*", "").Trim();
        }

        #region منوی دکمه چیدمان

        /// <summary>
        /// The menu is built first and then attached to the header button, so every command already
        /// exists when the button appears.
        /// </summary>
        private void CreateCustomizeButton()
        {
            mnuCustomize = clsCustomizeButton.NewMenu();
            clsCustomizeButton.AddItem(mnuCustomize,
                "چیدمان با ماوس (جابجایی، تغییر اندازه، مخفی کردن)", "\uE7C9", EnterDesignMode, false);
            clsCustomizeButton.AddItem(mnuCustomize,
                "تنظیم کنترل\u200Cها، فیلدها و تب\u200Cها...", "\uE713", OpenCustomizeDialog, false);
            mnuCustomize.Items.Add(new ToolStripSeparator());
            // The report builder opens as a window owned by this form.
            clsCustomizeButton.AddItem(mnuCustomize,
                "گزارش\u200Cساز کالا و فروش (با فیلدهای سفارشی)...", "\uE9F9",
                () => new frmCustomReport().Show(this), false);
            mnuCustomize.Items.Add(new ToolStripSeparator());
            clsCustomizeButton.AddItem(mnuCustomize,
                "بازگشت به چیدمان پیش\u200Cفرض", "\uE777", ResetWholeLayout, true);

            // btnCustomize is kept in a field; the button sits in pnlHeader and opens
            // mnuCustomize.
            btnCustomize = clsCustomizeButton.AddToHeader(pnlHeader, mnuCustomize,
                "نمایش/مخفی کردن و چیدمان کنترل\u200Cها، ساخت تب و فیلد جدید، گزارش\u200Cساز");
        }

        #endregion

        #region ساخت فیلدها و تب‌های سفارشی

        /// <summary>فیلدهای سفارشی فعال را به فرم اضافه می‌کند (تب‌های تازه و فیلدها در هر تب موجود)</summary>
        private void BuildCustomControls()
        {
            // Each saved tab becomes one page, named by tab.PageName; FindContainer later finds
            // fields and saved layouts by that name.
            foreach (var tab in clsProductCustomization.Tabs())
            {
                Telerik.WinControls.UI.RadPageViewPage page = new Telerik.WinControls.UI.RadPageViewPage
                {
                    Name = tab.PageName,
                    Text = tab.Caption,
                    BackColor = pagProductProperty.BackColor,
                    Font = pagProductProperty.Font,
                    ItemSize = pagProductProperty.ItemSize
                };
                // The page is added before its size is set, so the size the page view gives on add
                // is overwritten by the size of pagProductProperty.
                radPageView1.Pages.Add(page);

                // اندازه بعد از الحاق به تب اعمال می‌شود تا تحت‌تأثیر تنظیم خودکار قرار نگیرد
                page.Size = pagProductProperty.Size;
                _customPages.Add(page);
            }

            // Inactive fields, and fields not marked for the product form, get no controls and no
            // layout piece.
            foreach (var field in clsProductCustomization.AllFields().Where(f => f.IsActive && f.ShowInProductForm))
                AddCustomFieldControls(field);
        }

        private void AddCustomFieldControls(ProductCustomField field)
        {
            // A field whose TabKey names no control, or is empty, or is the form's own name, goes
            // to the first custom tab, or to pagProductProperty if there are no custom tabs.
            Control parent = FindContainer(field.TabKey);
            if (parent == null) parent = _customPages.Count > 0 ? (Control)_customPages[0] : pagProductProperty;

            // A multi-line field is twice the height: 84 against 42.
            int inputHeight = (field.FieldType == ProductFieldType.MultiLine) ? 84 : 42;

            // برچسب و ورودی به‌صورت یک قطعه واحد چیده می‌شوند تا با هم جابجا شوند
            ObvaVo.Windows.Forms.Label lbl = new ObvaVo.Windows.Forms.Label
            {
                Name = "cfLbl_" + field.FieldID,
                Text = field.Caption + (field.Required ? " *" : "") + " :",
                BackColor = System.Drawing.Color.Transparent,
                Font = clsUiFont.Make(9f, System.Drawing.FontStyle.Regular),
                ForeColor = System.Drawing.Color.FromArgb(75, 85, 99),
                RightToLeft = System.Windows.Forms.RightToLeft.Yes,
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                AutoSize = false,
                Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right
            };

            LoginField holder = new LoginField
            {
                Name = "cfFld_" + field.FieldID,
                Padding = new System.Windows.Forms.Padding(GridCols, 0, GridCols, 0),
                Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right
            };

            System.Windows.Forms.Control input = CreateInput(field, inputHeight);
            holder.Controls.Add(input);
            // با تغییر اندازه ورودی، چیدمان ظرف به‌روز می‌شود.
            input.SizeChanged += (s, e) => holder.PerformLayout();

            // The free-spot search covers label and input together: 20 for the label plus a 2 gap
            // (22), then the input, so 64 high for a normal field and 106 for a multi-line one.
            System.Drawing.Size union = new System.Drawing.Size(CustomFieldWidth, 22 + inputHeight);
            System.Drawing.Point spot = FindFreeSpot(parent, union, null);

            // The label fills the top 20 pixels of the found spot and the input holder starts 22
            // below it, both CustomFieldWidth wide.
            lbl.Bounds = new System.Drawing.Rectangle(spot.X, spot.Y, CustomFieldWidth, 20);
            holder.Bounds = new System.Drawing.Rectangle(spot.X, spot.Y + 22, CustomFieldWidth, inputHeight);

            parent.Controls.Add(lbl);
            parent.Controls.Add(holder);
            // Brought to the front so the new field draws above any designer control it overlaps.
            lbl.BringToFront();
            holder.BringToFront();

            // Label first, so the piece's default parent is the container chosen above; Field and
            // Input are set after Register, which is what reload and WriteInput use to read and
            // write the value.
            var item = Register(field.ItemKey, field.Caption, false, lbl, holder);
            item.Field = field;
            item.Input = input;
        }

        /// <summary>ورودی مناسب هر نوع فیلد سفارشی با همان کنترل‌های رایج برنامه</summary>
        internal static System.Windows.Forms.Control CreateInput(ProductCustomField field, int fieldHeight)
        {
            // Yes/No and list fields use a drop-down list, so only the offered items can be
            // chosen.
            if (field.FieldType == ProductFieldType.YesNo || field.FieldType == ProductFieldType.List)
            {
                System.Windows.Forms.ComboBox combo = new System.Windows.Forms.ComboBox
                {
                    Name = "cfInp_" + field.FieldID,
                    DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList,
                    Font = clsUiFont.Make(10f, System.Drawing.FontStyle.Regular),
                    RightToLeft = System.Windows.Forms.RightToLeft.Yes
                };
                // The empty first item lets a combo show "no value", which a DropDownList cannot
                // show any other way.
                combo.Items.Add("");  // گزینه خالی برای حالت مقداردهی نشده
                if (field.FieldType == ProductFieldType.YesNo) combo.Items.AddRange(new object[] { "بله", "خیر" });
                else combo.Items.AddRange(field.Options());
                return combo;
            }

            // Every other field type uses a text box that keeps a white background whether focused
            // or not, with no border and no required check.
            ObvaVo.Windows.Forms.TextBox text = new ObvaVo.Windows.Forms.TextBox
            {
                Name = "cfInp_" + field.FieldID,
                Back_Color_On_Focuse = System.Drawing.Color.White,
                Back_Color_On_Lost_Focuse = System.Drawing.Color.White,
                Font = clsUiFont.Make(10.5f, System.Drawing.FontStyle.Regular),
                ForeColor = System.Drawing.Color.FromArgb(17, 24, 39),
                Is_Require = false,
                NullableText = "",
                BorderStyle = System.Windows.Forms.BorderStyle.None
            };

            // The field type fixes the input language, the direction and the allowed characters.
            switch (field.FieldType)
            {
                // Amounts accept digits only and stay right-to-left.
                case ProductFieldType.Amount:
                    text.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Digit_Only;
                    text.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
                    text.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                    break;
                // Numbers and dates are typed left-to-right with English digits; only Number also
                // gets the numeric key shortcut.
                case ProductFieldType.Number:
                case ProductFieldType.Date:
                    text.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
                    text.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
                    text.RightToLeft = System.Windows.Forms.RightToLeft.No;
                    clsDigits.MarkNumberBox(text);
                    if (field.FieldType == ProductFieldType.Number) clsNumericKeyShortcut.MarkNumeric(text, true);
                    if (field.FieldType == ProductFieldType.Date)
                    {
                        text.MaxLength = 10;
                        // تاریخ پس از ترک کنترل به شکل استاندارد درمی‌آید.
                        text.Leave += (s, e) =>
                        {
                            // Text that NormalizeDate rejects (null) is left as typed and is not
                            // cleared.
                            string shown = clsProductCustomization.NormalizeDate(text.Text);
                            if (shown != null) text.Text = shown;
                        };
                    }
                    break;
                // Text and multi-line fields share this branch, so multi-line text is also capped
                // at 2000 characters.
                default:
                    text.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
                    text.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
                    text.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                    text.MaxLength = 2000;
                    break;
            }

            // Multi-line height is the field height less GridCols, e.g. 84 - GridCols, to leave
            // room for the holder's padding.
            if (field.FieldType == ProductFieldType.MultiLine)
            {
                text.Multiline = true;
                text.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
                text.Height = fieldHeight - GridCols;
            }

            return text;
        }

        /// <summary>حذف اشیاء سفارشی از فرم (چیدمان پیش‌فرض قبل از بارگذاری مجدد استفاده می‌شود)</summary>
        private void RemoveCustomControls()
        {
            // ToList takes a snapshot, because _layoutItems is changed inside the loop.
            foreach (LayoutItem item in _layoutItems.Where(i => i.IsCustomField).ToList())
            {
                _layoutItems.Remove(item);
                _originalCaption.Remove(item);
                // Clears the design-mode selection so it can't point at a disposed piece.
                if (_selected == item) _selected = null;
                foreach (System.Windows.Forms.Control ctl in item.Members)
                {
                    _itemOf.Remove(ctl);
                    if (ctl.Parent != null) ctl.Parent.Controls.Remove(ctl);
                    ctl.Dispose();
                }
            }

            foreach (Telerik.WinControls.UI.RadPageViewPage page in _customPages)
            {
                // Moves the selection off a page before removing it, so the page view always keeps
                // a selected page that still exists.
                if (radPageView1.SelectedPage == page) radPageView1.SelectedPage = pagProductProperty;
                radPageView1.Pages.Remove(page);
                // The scaler for the page goes with it; EndLayoutChange creates fresh ones for the
                // rebuilt pages.
                _customScalers.Remove(page);
                page.Dispose();
            }
            _customPages.Clear();
        }

        /// <summary>بارگذاری مجدد فیلدهای سفارشی (پس از ذخیره تنظیمات)؛ مقادیر واردشده حفظ می‌شوند</summary>
        internal void ReloadCustomization()
        {
            // Values are read before anything is torn down and are keyed by FieldID, so they can
            // be matched to the new inputs even if their layout changes.
            System.Collections.Generic.Dictionary<int, string> values = CollectCustomValues();

            // Clears the design undo history, since it points at controls that are about to be
            // disposed.
            ResetHistory();
            BeginLayoutChange();
            try
            {
                // Defaults are restored before the custom tabs are removed. A built-in piece moved
                // into a custom page would otherwise be disposed along with that page, because
                // disposing a control disposes its children.
                RestoreDefaults();
                // Only custom pieces and pages are removed; built-in pieces stay registered, now
                // back at their default positions.
                RemoveCustomControls();
                BuildCustomControls();
                _savedLayout = clsProductCustomization.Layout(clsProductCustomization.Profile);
                ApplySavedLayout();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "بارگذاری فیلدهای سفارشی کالا");
                AppMessageBox.Show("بارگذاری فیلدهای سفارشی با خطا روبرو شد:\n" + ex.Message, "سفارشی\u200Cسازی",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                EndLayoutChange();
            }

            // مقدار قبلی هر فیلد، یا مقدار پیش‌فرض آن، در فیلدهای تازه نوشته می‌شود
            foreach (LayoutItem item in CustomFieldItems())
            {
                string value;
                // A field that existed before gets its old value back, and a new field gets its
                // default value.
                WriteInput(item, values.TryGetValue(item.Field.FieldID, out value) ? value : DefaultValueOf(item.Field));
            }
        }

        #endregion

        #region استقرار واکنش‌گرا و چیدمان کالاها

        /// <summary>همه مقیاس‌دهنده‌های واکنش‌گرای فرم</summary>
        private System.Collections.Generic.IEnumerable<ResponsiveScaler> AllScalers()
        {
            // Scalers that were never created are skipped; the built-in ones come first, then one
            // for each custom page.
            if (_scalerProduct != null) yield return _scalerProduct;
            if (_scalerSerial != null) yield return _scalerSerial;
            if (_scalerPrice != null) yield return _scalerPrice;
            foreach (ResponsiveScaler s in _customScalers.Values) yield return s;
        }

        private void BeginLayoutChange()
        {
            // Calls can nest, and only the outermost Begin does the work; the counter is raised
            // either way.
            if (_layoutSession++ > 0) return;
            foreach (ResponsiveScaler s in AllScalers()) { s.Reset(); s.Suspended = true; }
            // Scroll is handled only for the page that holds cardBasic, and only when responsive
            // scaling is active.
            System.Windows.Forms.ScrollableControl page = _scalerProduct == null || cardBasic == null ? null : cardBasic.Parent as System.Windows.Forms.ScrollableControl;
            _layoutScrollPage = page;
            // AutoScrollPosition reads back negative, so it is negated to a positive offset: a
            // page scrolled 120 down reads (0,-120) and is stored as (0,120).
            _layoutScroll = page == null ? System.Drawing.Point.Empty : new System.Drawing.Point(-page.AutoScrollPosition.X, -page.AutoScrollPosition.Y);
            // Scrolling to the origin makes control locations unscrolled, so bounds that are read
            // or applied while the layout changes don't include the scroll offset.
            if (_layoutScroll != System.Drawing.Point.Empty) page.AutoScrollPosition = System.Drawing.Point.Empty;
        }

        private void EndLayoutChange()
        {
            // Only the last matching End finishes. An End with no Begin takes the counter below
            // zero; it still proceeds here, and the next line sets the counter back to zero.
            if (--_layoutSession > 0) return;
            _layoutSession = 0;
            // تب‌های سفارشی تازه هم مقیاس‌دهنده واکنش‌گرا می‌گیرند.
            if (_scalerProduct != null)
                foreach (Telerik.WinControls.UI.RadPageViewPage page in _customPages)
                    if (!_customScalers.ContainsKey(page))
                        _customScalers[page] = new ResponsiveScaler(page, null);
            // Scalers are resumed and rebuilt against the new positions, custom-page scalers
            // included.
            foreach (ResponsiveScaler s in AllScalers()) { s.Suspended = false; s.Rebuild(); }
            // Setting the positive offset scrolls the page back to where the user had it.
            if (_layoutScrollPage != null && _layoutScroll != System.Drawing.Point.Empty) _layoutScrollPage.AutoScrollPosition = _layoutScroll;
            _layoutScrollPage = null;
            _layoutScroll = System.Drawing.Point.Empty;
        }

        private System.Windows.Forms.Control FindContainer(string name)
        {
            // Null means "no saved container"; the form's own name counts as the root and also
            // gives null.
            if (string.IsNullOrEmpty(name)) return null;
            if (name == this.Name) return null;                 // ریشه فرم
            // Searches all descendants and takes the first match, so a container name found at two
            // places resolves to the first one found.
            System.Windows.Forms.Control[] found = this.Controls.Find(name, true);
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>تعداد نیاکان آگاه از چیدمان یک قطعه</summary>
        private int ItemDepth(LayoutItem item)
        {
            int depth = 0;
            // Counts how many ancestors up to the form are themselves members of a piece;
            // RestoreDefaults orders by this, outermost first.
            for (System.Windows.Forms.Control c = item.Members[0].Parent; c != null && c != this; c = c.Parent)
                if (_itemOf.ContainsKey(c)) depth++;
            return depth;
        }

        /// <summary>آیا ظرف داده‌شده همان یک قطعه یا نیایی از آن است؟</summary>
        private bool IsInsideItem(System.Windows.Forms.Control container, LayoutItem item)
        {
            // True when the container is a member of the piece or lies inside one. A piece must
            // never be moved into itself, which would make a parent cycle.
            for (System.Windows.Forms.Control c = container; c != null; c = c.Parent)
                if (item.Members.Contains(c)) return true;
            return false;
        }

        /// <summary>ظرف ذخیره‌شده قطعه؛ بدون ظرف معتبر، ظرف فعلی آن.</summary>
        private System.Windows.Forms.Control SavedParent(LayoutItem item)
        {
            ProductLayoutItem saved;
            // Locked pieces always stay in their current container, whatever the saved layout
            // holds.
            if (!item.Locked && _savedLayout.TryGetValue(item.Key, out saved))
            {
                System.Windows.Forms.Control container = FindContainer(saved.ContainerName);
                if (container != null && !IsInsideItem(container, item)) return container;
            }
            // With no saved entry, no matching container, or a container inside the piece itself,
            // the current parent is used.
            return item.Parent;
        }

        /// <summary>عمق روی درخت منطقی، نه فقط ظرف خام طراحی.</summary>
        private int SavedDepth(LayoutItem item, int guard)
        {
            // Climbs from the container the piece will be in after loading; the first ancestor
            // owned by another piece decides the depth.
            for (System.Windows.Forms.Control c = SavedParent(item); c != null && c != this; c = c.Parent)
            {
                LayoutItem owner;
                // The depth is the owner's depth plus one: a field saved into cardPrices gets
                // SavedDepth(cardPrices)+1. Past 8 nested calls the walk returns 1, which stops
                // saved layouts that refer to each other in a loop.
                if (_itemOf.TryGetValue(c, out owner) && owner != item)
                    return guard > 8 ? 1 : SavedDepth(owner, guard + 1) + 1;
            }
            return 0;
        }

        /// <summary>
        /// چیدمان ذخیره‌شده روی همان کنترل‌های طراحی‌شده اعمال می‌شود؛ فقط ظرف و مکان تغییر می‌کنند.
        /// موارد اصلاح‌نشده به چیدمان پیش‌فرض برنامه برمی‌گردند.
        /// </summary>
        private void ApplySavedLayout()
        {
            // Shallower pieces come first, so a card is moved into its new container before the
            // pieces saved inside it are placed.
            foreach (LayoutItem item in _layoutItems.OrderBy(i => SavedDepth(i, 0)).ToList())
            {
                // Records whether the program itself has hidden the piece, so ApplyState won't
                // show it against the program's wishes.
                item.CodeHidden = !IsSelfVisible(item.Members[0]);
                // Resize-only pieces pass this check even when locked, and get only their saved
                // size.
                if (item.Locked && !item.ResizeOnly) continue;       // قطعات ثابت جابجا نمی‌شوند

                ProductLayoutItem saved;
                // With no saved entry, a piece keeps its current place and flags, apart from the
                // default-hidden keys.
                if (!_savedLayout.TryGetValue(item.Key, out saved))
                {
                    if (IsDefaultHidden(item)) item.Hidden = true;    // پیش‌فرض بدون ذخیره
                    continue;
                }

                if (item.ResizeOnly)
                {
                    // فقط اندازه ذخیره‌شده اعمال می‌شود.
                    ApplyBounds(item, saved.Bounds);
                    continue;
                }

                System.Windows.Forms.Control target = FindContainer(saved.ContainerName);
                // Grid pieces are never moved, and a saved container that lies inside the piece is
                // ignored.
                if (!item.GridManaged && target != null && target != item.Parent && !IsInsideItem(target, item)) Reparent(item, target);
                if (!item.GridManaged) ApplyBounds(item, saved.Bounds);
                // The flags are only stored here; the controls change later, in the ApplyState
                // pass after containers are fitted.
                item.Hidden = saved.Hidden;
                item.Disabled = saved.Disabled;
            }

            // فیلدهای سفارشی بدون چیدمان ذخیره‌شده به یک جای آزاد منتقل می‌شوند
            // و همان مکان به‌عنوان پیش‌فرض آن‌ها ثبت می‌شود.
            foreach (LayoutItem item in _layoutItems.Where(i => i.IsCustomField && !_savedLayout.ContainsKey(i.Key)).ToList())
            {
                System.Drawing.Rectangle before = item.Union;
                // The piece itself is passed so the search doesn't count its own current area as
                // taken.
                System.Drawing.Point spot = FindFreeSpot(item.Parent, before.Size, item);
                // Every member is shifted by the same offset. A piece at (10,200) moved to the
                // spot (300,40) takes a member at (10,222) to (300,62).
                foreach (System.Windows.Forms.Control c in item.Members)
                    c.Location = new System.Drawing.Point(c.Left - before.X + spot.X, c.Top - before.Y + spot.Y);
                if (_customizationLoaded) CaptureDefaults(item);
            }

            // پنهان‌سازی تب‌های اصلی طبق چیدمان ذخیره‌شده
            foreach (Telerik.WinControls.UI.RadPageViewPage page in BuiltInTabs)
            {
                ProductLayoutItem saved;
                // A built-in tab is hidden only when a "tab:" entry for it is saved as hidden; any
                // other tab is shown.
                SetTabHidden(page, _savedLayout.TryGetValue("tab:" + page.Name, out saved) && saved.Hidden);
            }

            // ترتیب: جابجایی ظرف‌ها → قرار گرفتن قطعه در ظرف‌های تازه → استقرار واکنش‌گرا.
            FitContainersToSavedItems();
            // Applies visibility and enabled state to every piece, including pieces with no saved
            // entry.
            foreach (LayoutItem item in _layoutItems) ApplyState(item);
            LayoutMainGrid();
            ReorderTabIndexes();
        }

        /// <summary>برگرداندن همه جابجایی‌ها به چیدمان پیش‌فرض (پیش از حذف اشیاء سفارشی)</summary>
        private void RestoreDefaults()
        {
            // Pages are unscrolled first, so the default bounds are applied in unscrolled
            // coordinates.
            UnscrollPages();
            // از بیرونی‌ترین قطعه به درون حرکت می‌شود.
            foreach (LayoutItem item in _layoutItems.OrderBy(ItemDepth).ToList())
            {
                // Despite its name, wasVisible is true when the piece was hidden or disabled; only
                // then does ApplyState have to push the cleared flags back to the controls.
                bool wasVisible = item.Hidden || item.Disabled;
                item.Hidden = item.Disabled = false;
                if (wasVisible) ApplyState(item);
                // Outermost pieces move first, so a card is back in its default parent before the
                // pieces inside it are reset.
                ResetItemPosition(item);
            }
            foreach (Telerik.WinControls.UI.RadPageViewPage page in BuiltInTabs) SetTabHidden(page, false);
        }

        private void ResetItemPosition(LayoutItem item)
        {
            // A default parent that has since been disposed, such as a removed custom page, is
            // skipped.
            if (item.DefaultParent != null && item.DefaultParent != item.Parent && !item.DefaultParent.IsDisposed)
                Reparent(item, item.DefaultParent);
            foreach (System.Windows.Forms.Control c in item.Members)
            {
                System.Drawing.Rectangle bounds;
                // Members with no captured default, e.g. pieces registered before loading, keep
                // their current bounds.
                if (item.DefaultBounds.TryGetValue(c, out bounds)) c.Bounds = bounds;
            }
        }

        /// <summary>جابجایی قطعه و اعضای آن به ظرف دیگر (موقعیت نسبت به ظرف جدید حفظ می‌شود)</summary>
        private void Reparent(LayoutItem item, System.Windows.Forms.Control target)
        {
            foreach (System.Windows.Forms.Control c in item.Members)
            {
                // Coordinates are not translated, so the control keeps the same Left and Top
                // numbers inside the new container; callers apply saved or default bounds
                // afterwards.
                System.Drawing.Rectangle r = c.Bounds;
                if (c.Parent != null) c.Parent.Controls.Remove(c);
                target.Controls.Add(c);
                c.Bounds = r;
                c.BringToFront();   // روی سایر کنترل‌های ظرف قرار می‌گیرد
            }
            // In design mode the new container also needs the design overlay painting.
            if (_designMode) HookDesignPaint(target);   // ظرف جدید هم دارای لایه است
        }

        private static string SerializeBounds(LayoutItem item)
        {
            // Writes "name:x,y,w,h" for each member, joined by ';', e.g.
            // "cfLbl_7:12,40,220,20;cfFld_7:12,62,220,42"; ApplyBounds reads back this format.
            return string.Join(";", item.Members.Select(c =>
                c.Name + ":" + c.Left + "," + c.Top + "," + c.Width + "," + c.Height).ToArray());
        }

        private static void ApplyBounds(LayoutItem item, string bounds)
        {
            // An empty or null string leaves the piece where it is.
            if (string.IsNullOrEmpty(bounds)) return;
            foreach (string entry in bounds.Split(';'))
            {
                // Split at the last ':', so a member name that contains a colon is still taken
                // whole.
                int telbebex = entry.LastIndexOf(':');
                // An entry with no colon, or with an empty name, is skipped.
                if (telbebex <= 0) continue;
                string name = entry.Substring(0, telbebex);
                string[] parts = entry.Substring(telbebex + 1).Split(',');
                int x, y, w, h;
                // An entry is skipped unless it has exactly four integers; the other entries are
                // still applied.
                if (parts.Length != 4 || !int.TryParse(parts[0], out x) || !int.TryParse(parts[1], out y) ||
                    !int.TryParse(parts[2], out w) || !int.TryParse(parts[3], out h)) continue;

                // Entries are matched by control Name, so a saved member that no longer exists is
                // ignored.
                System.Windows.Forms.Control match = item.Members.FirstOrDefault(m => m.Name == name);
                // A zero or negative width or height is ignored, so a saved size can never
                // collapse a control.
                if (match != null && w > 0 && h > 0) match.Bounds = new System.Drawing.Rectangle(x, y, w, h);
            }
        }

        private void ApplyState(LayoutItem item)
        {
            // نمایش قطعاتی که کد برنامه پنهانشان کرده دست نمی‌خورد.
            if (!item.CodeHidden)
            {
                // در حالت سفارشی‌سازی همه چیز نمایان می‌ماند.
                bool show = _designMode || !item.Hidden;
                // Visible is written only when it differs, which avoids needless layout events.
                foreach (System.Windows.Forms.Control c in item.Members) if (c.Visible != show) c.Visible = show;
            }

            // برچسب قطعه‌های چندعضوی فعال یا غیرفعال نمی‌شود.
            foreach (System.Windows.Forms.Control c in item.Members)
                if (item.Members.Length <= 1 || !(c is System.Windows.Forms.Label))
                    if (c.Enabled == item.Disabled) c.Enabled = !item.Disabled;

            // Grid pieces also update the main grid, so hidden cells don't leave gaps.
            if (item.GridManaged) SyncGridVisibility();
            UpdateDesignMark(item);
        }

        #endregion

        #endregion
    }
}
