/*
 * Supplies the Persian text for the Telerik RadGridView's built-in captions, menus, filter names
 * and dialogs. The grid asks the current localization provider for each string by an id, and this
 * subclass answers those requests from one switch. The subclass keeps no state, and any id not
 * listed gets an empty string. The strings are right-to-left Persian, and the placeholder tokens
 * in them are left in their English form.
 */
namespace BellaVan.Classess
{
    /// <summary>
    /// A provider subclass only changes what the grid shows after an instance has been set as the
    /// grid's current localization provider.
    /// </summary>
    public class RadGridView_PersianLocalizer : Telerik.WinControls.UI.Localization.RadGridLocalizationProvider
    {
        /// <summary>
        /// Looks up the id with a plain string switch. The match is exact, ordinal and
        /// case-sensitive, so "filterfunctioncontains" would fall through to the default. The base
        /// implementation is never called, so no English fallback text is returned.
        /// </summary>
        public override string GetLocalizedString(string id)
        {
            switch (id)
            {
                // These ids name the filter functions offered in the grid's filter menu. The
                // operator ids further down cover the same conditions under a different prefix and
                // have their own, shorter wording.
                case "FilterFunctionsBetween": return "بین این دو باشد";
                case "FilterFunctionContains": return "شامل باشد";
                case "FilterFunctionDoesNotContain": return "شامل نباشد";
                case "FilterFunctionEndsWith": return "پایان یابد با";
                case "FilterFunctionEqualTo": return "برابر است با";
                case "FilterFunctionGreaterThan": return "بزرگتر است از";
                case "FilterFunctionGreaterThanOrEqualTo": return "بزرگتر یا مساوی است با";
                case "FilterFunctionIsEmpty": return "خالی است";
                case "FilterFunctionIsNull": return "تهی است";
                case "FilterFunctionLessThan": return "کوچکتر است از";
                case "FilterFunctionLessThanOrEqualTo": return "کوچک تر یا مساوی است با";
                case "FilterFunctionNoFilter": return "بدون فیلتر";
                case "FilterFunctionNotBetween": return "بین این دو نباشد";
                case "FilterFunctionNotEqualTo": return "برابر نباشد با";
                case "FilterFunctionNotIsEmpty": return "خالی نباشد";
                case "FilterFunctionNotIsNull": return "تهی نباشد";
                case "FilterFunctionStartsWith": return "شروع شود با";
                case "FilterFunctionsCustom": return "دلخواه";

                // Operator captions include the like and contained-in variants, which have no
                // matching FilterFunction entry in this list.
                case "FilterOperatorBetween": return "بین";
                case "FilterOperatorContains": return "شامل";
                case "FilterOperatorDoesNotContain": return "شامل نیست";
                case "FilterOperatorEndsWith": return "تمام می شود با";
                case "FilterOperatorEqualTo": return "برابر با";
                case "FilterOperatorGreaterThan": return "بزرگتر از";
                case "FilterOperatorGreaterThanOrEqualTo": return "بزرگتر یا مساوی";
                case "FilterOperatorIsEmpty": return "خالی است";
                case "FilterOperatorIsNull": return "تهی است";
                case "FilterOperatorLessThan": return "کوچکتر از";
                case "FilterOperatorLessThanOrEqualTo": return "کوچکتر یا مساوی";
                case "FilterOperatorNoFilter": return "بدون فیلتر";
                case "FilterOperatorNotBetween": return "بین نیست";
                case "FilterOperatorNotEqualTo": return "نابرابر";
                case "FilterOperatorNotIsEmpty": return "غیر خالی";
                case "FilterOperatorNotIsNull": return "غیرتهی";
                case "FilterOperatorStartsWith": return "شروع میشود با";
                case "FilterOperatorIsLike": return "شبیه";
                case "FilterOperatorNotIsLike": return "غیرشبیه";
                case "FilterOperatorIsContainedIn": return "شامل است در";
                case "FilterOperatorNotIsContainedIn": return "غیر شامل در";
                case "FilterOperatorCustom": return "دلخواه";

                // "CustomFilterMenuItem", "FilterFunctionsCustom" and "FilterOperatorCustom" are
                // separate ids, so each needs its own case even though all three return the same
                // word.
                case "CustomFilterMenuItem": return "دلخواه";

                // Captions for the custom filter dialog, including its and/or radio buttons, the
                // negation checkbox, and the true/false choices for boolean columns.
                case "CustomFilterDialogCaption": return "دیالوگ فیلتر";
                case "CustomFilterDialogLabel": return "نمایش ردیف هایی که:";
                case "CustomFilterDialogRbAnd": return "و";
                case "CustomFilterDialogRbOr": return "یا";
                case "CustomFilterDialogBtnOk": return "قبول";
                case "CustomFilterDialogBtnCancel": return "انصراف";
                case "CustomFilterDialogCheckBoxNot": return "نقیض";
                case "CustomFilterDialogTrue": return "صحیح";
                case "CustomFilterDialogFalse": return "غلط";

                // Text for the Excel-like filter popup: its search box prompt, its select-all
                // entries and its null/not-null entries.
                case "FilterMenuAvailableFilters": return "فیلترهای موجود";
                case "FilterMenuSearchBoxText": return "جستجو...";
                case "FilterMenuClearFilters": return "حذف فیلتر";
                case "FilterMenuButtonOK": return "قبول";
                case "FilterMenuButtonCancel": return "انصراف";
                case "FilterMenuSelectionAll": return "همه";
                case "FilterMenuSelectionAllSearched": return "همه نتایج جستجو";
                case "FilterMenuSelectionNull": return "تهی";
                case "FilterMenuSelectionNotNull": return "غیر تهی";

                case "FilterLogicalOperatorAnd": return "و";
                case "FilterLogicalOperatorOr": return "یا";
                case "FilterCompositeNotOperator": return "نقیض";

                // Context menu entries for rows, column headers and pinning. Each pin position has
                // its own id, so adding a new position needs a new case here.
                case "DeleteRowMenuItem": return "حذف ردیف";
                case "SortAscendingMenuItem": return "مرتب کردن صعودی";
                case "SortDescendingMenuItem": return "مرتب کردن نزولی";
                case "ClearSortingMenuItem": return "عدم مرتب سازی";
                case "ConditionalFormattingMenuItem": return "فرمت کردن شرطی";
                case "GroupByThisColumnMenuItem": return "گروه بندی بر اساس این ستون";
                case "UngroupThisColumn": return "لغو گروه بندی بر اساس این ستون";
                case "ColumnChooserMenuItem": return "انتخاب گر ستون";
                case "HideMenuItem": return "مخفی کردن ستون";
                case "UnpinMenuItem": return "آزاد کردن ستون";
                case "UnpinRowMenuItem": return "آزاد کردن ردیف";
                case "PinMenuItem": return "حالت میخ شده";
                case "PinAtLeftMenuItem": return "میخ شدن در چپ";
                case "PinAtRightMenuItem": return "میخ شده در راست";
                case "PinAtBottomMenuItem": return "میخ شده در پائین";
                case "PinAtTopMenuItem": return "میخ شده در بالا";
                case "BestFitMenuItem": return "بهترین پوشش";
                case "PasteMenuItem": return "چسباندن";
                case "EditMenuItem": return "ویرایش";
                case "ClearValueMenuItem": return "پاک کردن مقدار";
                case "CopyMenuItem": return "کپی";

                // Text shown in the new-row line of the grid.
                case "AddNewRowString": return "برای افزودن ردیف جدید اینجا را کلیک کنید";

                // Labels for the conditional formatting rule manager dialog, from its caption
                // through its OK, Cancel and Apply buttons.
                case "ConditionalFormattingCaption": return "مدیر قوائد فرمت کردن شرطی";
                case "ConditionalFormattingLblColumn": return "فرمت کردن ردیف هایی که";
                case "ConditionalFormattingLblName": return "نام قاعده:";
                case "ConditionalFormattingLblType": return "مقدار سلول:";
                case "ConditionalFormattingLblValue1": return "مقدار 1:";
                case "ConditionalFormattingLblValue2": return "مقدار 2:";
                case "ConditionalFormattingGrpConditions": return "قواعد";
                case "ConditionalFormattingGrpProperties": return "مشخصه های قاعده";
                case "ConditionalFormattingChkApplyToRow": return "اعمال کردن این قاعده به کل ردیف";
                case "ConditionalFormattingBtnAdd": return "افزودن قاعده جدید";
                case "ConditionalFormattingBtnRemove": return "حذف قاعده انتخاب شده";
                case "ConditionalFormattingBtnOK": return "قبول";
                case "ConditionalFormattingBtnCancel": return "انصراف";
                case "ConditionalFormattingBtnApply": return "اعمال";

                // From here down the id is the English condition phrase itself rather than a
                // symbolic key. The id must therefore match that phrase character for character,
                // including the trailing colon and the bracketed tokens, or the lookup falls to
                // the empty default.
                case "Rule applies on:": return "قاعده اعمال می شود بر روی:";
                case "[Choose one]": return "[یکی را انتخاب کنید]";
                case "equals to [Value1]": return "برای است با [Value1]";
                case "is not equal to [Value1]": return "برابر نیست با [Value1]";
                case "starts with [Value1]": return "شروع می شود با [Value1]";
                case "ends with [Value1]": return "پایان می یابد با [Value1]";
                case "contains [Value1]": return "شامل [Value1] است";
                case "does not contain [Value1]": return "شامل [Value1] نیست";
                case "is greater than [Value1]": return "بزرگتر است از [Value1]";
                case "is greater than or equal [Value1]": return "برابر یا مساوی است با [Value1]";
                case "is less than [Value1]": return "کوچکتر است از [Value1]";
                case "is less than or equal to [Value1]": return "کوچکتر یا مساوی است با [Value1]";
                // The [Value1] and [Value2] tokens appear in the Persian result exactly as they do
                // in the id, only placed where the Persian word order needs them.
                case "is between [Value1] and [Value2]": return "بین [Value1] و [Value2] است";
                case "is not between [Value1] and [Value1]": return "بین [Value1] و [Value1] نیست";

                case "ColumnChooserFormCaption": return "انتخاب گر ستون";
                // The embedded \n characters split the column chooser message over three lines
                // inside the chooser window.
                case "ColumnChooserFormMessage": return "برای حذف یک ستون از گرید\nآن را کشیده و اینجا \nرها کنید.";

                // The string is broken onto the next source line only for length; it is one
                // literal with no line break in it.
                case "GroupingPanelDefaultMessage": return
                    "برای گروه بندی کردن داده ها بر اساس یک ستون، آن را کشیده و اینجا رها کنید.";
                case "GroupingPanelHeader": return "گروه بندی بر اساس:";
                // Text shown when the grid has no rows.
                case "NoDataText": return "هیچ داده ای برای نمایش وجود ندارد";

                case "CompositeFilterFormErrorCaption": return "خطا در فیلتر";

                // Any id without a case, including any id added in a newer grid version, shows as
                // blank text rather than in English.
                default: return string.Empty;
            }
        }
    }
}
