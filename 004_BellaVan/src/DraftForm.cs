/*
 * Describes one form in a wizard draft through public fields and delegates that other code fills
 * in. The string arrays start empty rather than null, so an unset list can be looped over, and the
 * two flags start as true. Skips is the only logic here.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json;
using Telerik.WinControls.UI;

namespace BellaVan
{
    /// <summary>
    /// مشخصات یک فرم در پیش‌نویسِ جادوگر.
    /// </summary>
    internal sealed class DraftForm
    {
        /// <summary>نوع فرم.</summary>
        public Type Type;

        /// <summary>عنوان در برچسب تب.</summary>
        public string Title;

        /// <summary>جدول‌هایی که فرم با آن‌ها کار می‌کند.</summary>
        public Type[] Tables;

        public bool EmptyBaseline;

        public Func<Form, bool> IsNew;

        public Func<Form, string> Summary;

        public string RowColumn;

        public string TotalControl;

        public Func<DraftData, Form> Open;

        public Func<Form, string> DocName;

        /// <summary>
        /// Returns true when any Skip entry equals key, or equals name when name is non-empty. With
        /// Skip = {"Notes"}, Skips(null, "Notes") is true and Skips("", "x") is false. An empty
        /// Skip always gives false.
        /// </summary>
        public bool Skips(string name, string key)
        {
            foreach (string item in Skip)
            {
                if (item == key || (!string.IsNullOrEmpty(name) && item == name)) return true;
            }
            return false;
        }

        public string[] CtorFields = new string[0];

        public string[] Members = new string[0];

        public string[] Skip = new string[0];

        public string[] SubForms = new string[0];

        public string[] EntityForms = new string[0];

        public string[] AfterRestore = new string[0];

        public string[] BeforeSubForms = new string[0];

        public bool Controls = true;

        public bool ConfirmClose = true;
    }
}
