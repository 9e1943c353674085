/*
 * Holds the fields shared by the other frmProduct parts: layout rows and their lookups, custom
 * pages with their scalers, hidden tabs, the saved layout by key, the undo history, guide panels,
 * grid rows and the opening-stock rows.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BellaVan.Classes;
using Telerik.WinControls.UI;

namespace BellaVan
{
    public partial class frmProduct
    {
        // Layout, design-mode and opening-stock state of the product form.
        readonly List<LayoutItem> _layoutItems = new List<LayoutItem>();
        readonly Dictionary<Control, LayoutItem> _itemOf = new Dictionary<Control, LayoutItem>();
        readonly Dictionary<Control, int> _defaultTabIndex = new Dictionary<Control, int>();
        readonly List<RadPageViewPage> _customPages = new List<RadPageViewPage>();
        /// <summary>
        /// The Resize handler rebuilds these custom-page scalers together with the three built-in
        /// ones.
        /// </summary>
        readonly Dictionary<RadPageViewPage, ResponsiveScaler> _customScalers = new Dictionary<RadPageViewPage, ResponsiveScaler>();
        readonly HashSet<RadPageViewPage> _hiddenTabs = new HashSet<RadPageViewPage>();
        Dictionary<string, ProductLayoutItem> _savedLayout = new Dictionary<string, ProductLayoutItem>();
        readonly HashSet<Control> _paintHooked = new HashSet<Control>();
        readonly Dictionary<LayoutItem, string> _originalCaption = new Dictionary<LayoutItem, string>();
        readonly List<LayoutSnapshot> _history = new List<LayoutSnapshot>();
        /// <summary>
        /// -1 marks a history with no snapshot yet.
        /// </summary>
        int _historyAt = -1;
        readonly List<Panel> _guides = new List<Panel>();
        readonly List<GridRow> _gridRows = new List<GridRow>();
        /// <summary>
        /// -1 means the count has not been cached yet.
        /// </summary>
        int _unitCountCache = -1;
        /// <summary>
        /// This list is replaced by the opening-stock dialog's result and reset by NewOpeningRows,
        /// which is why it is not readonly.
        /// </summary>
        List<OpeningStockRow> _openingRows = new List<OpeningStockRow>();
        private frmSearchProduct frmSearchProductInstance;
        private readonly clsProduct clsProductInstance = new clsProduct();
    }
}
