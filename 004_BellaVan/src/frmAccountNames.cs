/*
 * Shows the account chart as a tree, lists the sub-accounts of the selected node in a grid, and
 * lets the user add, edit and soft-delete accounts through an entry card above that grid. OnLoad
 * reads relation names and loads the chart. A tree selection goes to ShowChildren, which fills
 * `shown` through LoadShown, binds the grid with BindGrid and resets the card with BeginNew. The
 * fields `current`, `editing`, `searchMode` and `shown` carry the state that every handler reads.
 * Saves and deletions go through Db.Save and are followed by ReloadChart, which rebuilds the tree
 * and selects the affected parent again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using BellaVan.Classes;
using BellaVan.Core;
using Telerik.WinControls.UI;

namespace BellaVan
{
    /// <summary>
    /// تعریف و نمایش کدینگ حسابداری: درخت حساب‌ها در سمت چپ، کارت تعریف و شبکهٔ زیرحساب‌ها در سمت راست.
    /// </summary>
    public class frmAccountNames : frmJaltelin
    {
        /// <summary>سطر نمایش یک حساب در شبکهٔ اصلی.</summary>
        public sealed class AccountRow
        {
            /// <summary>
            /// ToRow computes each text property ahead of time, so the grid binds only strings; an
            /// empty string leaves that cell blank for the account.
            /// </summary>
            public string Code { get; set; }
            public string Name { get; set; }
            public string LevelText { get; set; }
            public string BalanceText { get; set; }
            public string RelationText { get; set; }
            public string CountText { get; set; }
            public string KindText { get; set; }
            public string Description { get; set; }
            public string PathText { get; set; }
            /// <summary>
            /// Links the display row back to its chart node; RowNode reads this field to recover
            /// the account behind a grid row.
            /// </summary>
            internal AccountNode Node;
        }

        /// <summary>
        /// Limit passed to LoadHeavyChildren on how many extra children are fetched into the list;
        /// any beyond it are only counted in heavyHidden.
        /// </summary>
        const int HeavyLimit = 500;
        const string BannerGlyph = "\uE8EF";
        const string EditGlyph = "\uE70F";

        /// <summary>
        /// Parent whose children the grid lists. It is null until the first tree selection, and
        /// most actions return early while it is null.
        /// </summary>
        AccountNode current;
        /// <summary>
        /// Node whose data fills the entry card for editing; null means the card defines a new
        /// child of current.
        /// </summary>
        AccountNode editing;
        /// <summary>
        /// True after GlobalSearch has replaced `shown` with chart-wide results. It switches the
        /// visible columns, disables local filtering in BindGrid and turns the up button into "back
        /// from search".
        /// </summary>
        bool searchMode;
        /// <summary>
        /// Raised around code that clears txtSearch, so that txtSearch_TextChanged does not rebind
        /// the grid in the middle of ShowChildren or GoUp.
        /// </summary>
        bool suppressSearch;
        /// <summary>
        /// Count of current's children that are neither in Children nor among the loaded heavy
        /// rows; UpdateListHeader adds it to shown.Count to get the total.
        /// </summary>
        int heavyHidden;
        IContainer components;

        /// <summary>
        /// Banner parts that SetEditMode recolours and retitles when the form switches between new
        /// and edit mode.
        /// </summary>
        Panel bannerAccent;
        Label bannerIcon;
        Label bannerTitle;
        Label bannerHint;
        Panel cardTree;
        Label lblTreeInfo;
        AccountTreeList tree;
        SettingsCard cardEntry;
        Label lblFullCode;
        Label capCode;
        Label capName;
        Label capRelation;
        Label capDescription;
        Label capBalance;
        TextBox txtAccCode;
        TextBox txtAccName;
        TextBox txtAccDescription;
        ComboBox cmbRelation;
        SegmentedBar segBalance;
        Panel cardList;
        Panel pnlToolbar;
        Label lblListInfo;
        TextBox txtSearch;
        KitButton btnUp;
        RadGridView grdCoding;
        Label lblMessage;
        KitButton btnSave;
        KitButton btnEdit;
        KitButton btnRemove;
        KitButton btnCancel;
        KitButton btnRelate;
        KitButton btnExit;

        /// <summary>
        /// Declared with a string lParam and CharSet.Unicode so the text argument is marshalled as
        /// a wide string; the only call is in txtSearch's HandleCreated handler.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode)]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

        /// <summary>
        /// Whole chart as last returned by clsAccountChart.Load; GlobalSearch searches it and
        /// ReloadChart replaces it.
        /// </summary>
        AccountChart chart = new AccountChart();
        /// <summary>
        /// Relation ID to display name; it stays empty if reading fails, and RelationName then
        /// falls back to its defaults.
        /// </summary>
        Dictionary<int, string> relationNames = new Dictionary<int, string>();
        /// <summary>
        /// Nodes the grid may show. Outside search mode BindGrid filters them by the search box; in
        /// search mode they are the search results, left unfiltered.
        /// </summary>
        List<AccountNode> shown = new List<AccountNode>();

        public frmAccountNames()
        {
            // InitializeComponent only creates the container and sets name and title; BuildLayout
            // creates every control, so handlers that touch controls must be attached after it.
            InitializeComponent();
            BuildLayout();
            // Lets through only digits and control keys such as Backspace. Pasted text does not
            // raise KeyPress, so SaveAccount still parses the text and rejects anything that is
            // not a positive number.
            txtAccCode.KeyPress += new KeyPressEventHandler((s, e) =>
            {
                if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
                    e.Handled = true;
            });
        }

        #region ساخت رابط

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Nothing is loaded when the form is hosted in the designer or has an Opacity of 0.
            if (this.DesignMode || Opacity == 0)
            {
                return;
            }
            try
            {
                // Relation names are read before the chart, because the rows and the relation
                // combo label relations through RelationName. A read failure is swallowed and
                // leaves an empty map.
                relationNames = Db.Read<Dictionary<int, string>>(db =>
                    db.TblAccRelations.ToDictionary(r => r.RelationID, r => r.RelationName));
            }
            catch (Exception)
            {
                relationNames = new Dictionary<int, string>();
            }
            try
            {
                // The initial load asks the tree to select the account with AccID 1.
                ReloadChart(1);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن کدینگ حسابداری");
                AppMessageBox.Show("خواندن کدینگ حسابداری انجام نشد: " + ex.Message, "کدینگ حسابداری", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Close is posted with BeginInvoke so that it runs after OnLoad has returned, not
                // while the form is still loading.
                BeginInvoke(new Action(() => Close()));
            }
        }

        /// <summary>
        /// Replaces the chart, hands its groups to the tree together with the account to select,
        /// and shows the total number of accounts from ByAccID.
        /// </summary>
        void ReloadChart(long selectAccID)
        {
            chart = clsAccountChart.Load();
            tree.SetRoots(chart.Groups, selectAccID);
            lblTreeInfo.Text = clsDigits.Convert(chart.ByAccID.Count.ToString() + " حساب");
        }
        #endregion

        #region لیست

        void tree_NodeSelected(object sender, EventArgs e)
        {
            var node = tree.SelectedNode;
            // A null selection (for example when nothing is selected) leaves the grid and card
            // untouched.
            if (node != null) { ShowChildren(node); }
        }

        /// <summary>زیرحساب‌های یک پدر را در شبکه نشان می‌دهد و کارت تعریف را برای حساب جدید آماده می‌کند.</summary>
        void ShowChildren(AccountNode parent)
        {
            // Leaving search mode here means the list is rebuilt from the parent's own children,
            // whatever was shown before.
            current = parent;
            searchMode = false;
            LoadShown(parent);
            // The search box is cleared with the event suppressed; BindGrid below applies the now
            // empty filter exactly once.
            suppressSearch = true;
            txtSearch.Text = "";
            suppressSearch = false;
            // Passing 0 makes BindGrid select the first row, if there is one.
            BindGrid(0);
            BeginNew();
            // The status line warns only when some heavy children could not be loaded; otherwise
            // it is cleared.
            SetStatus(heavyHidden > 0
                ? "فقط " + HeavyLimit.ToString() + " شخص اول نمایش داده شد؛ برای پیدا کردن بقیه در کادر جستجو بنویسید و Enter بزنید."
                : "",
                false);
        }

        /// <summary>
        /// Children holds the children that are already in the chart, while ChildCount is the full
        /// count. For example, with ChildCount 1200 and 20 loaded children, 1180 are missing; if
        /// LoadHeavyChildren returns 500, heavyHidden becomes 680. Math.Max keeps heavyHidden at 0
        /// if more come back than were missing.
        /// </summary>
        void LoadShown(AccountNode parent)
        {
            heavyHidden = 0;
            shown = new List<AccountNode>(parent.Children);
            int hidden = parent.ChildCount - parent.Children.Count;
            if (hidden > 0)
            {
                var heavy = clsAccountChart.LoadHeavyChildren(parent, HeavyLimit);
                shown.AddRange(heavy);
                heavyHidden = Math.Max(0, hidden - heavy.Count);
            }
        }

        /// <summary>
        /// Walks Parent links to the root, which is the account's group; a root node returns
        /// itself.
        /// </summary>
        static AccountNode GroupOf(AccountNode node)
        {
            while (node.Parent != null) node = node.Parent;
            return node;
        }

        /// <summary>
        /// A known ID returns its stored name. For an unknown ID, values above 1 give an empty
        /// string, and 1 or less gives the "no relation" text.
        /// </summary>
        string RelationName(int id)
        {
            string name;
            if (relationNames.TryGetValue(id, out name)) return name;
            return id > 1 ? "" : "وابستگی ندارد";
        }

        /// <summary>
        /// Builds the grid row for one node. Codes and counts go through clsDigits.Convert, as
        /// every number shown on this form does.
        /// </summary>
        AccountRow ToRow(AccountNode n)
        {
            return new AccountRow
            {
                Node = n,
                Code = clsDigits.Convert(n.FullCode),
                Name = n.Name,
                LevelText = clsAccountChart.LevelName(Math.Min(n.Level, 3)),
                BalanceText = n.Heavy && n.TypeOfBalance == 0 ? "" : clsAccountChart.BalanceText(n.TypeOfBalance),
                RelationText = n.RelationID <= 1 ? "" : RelationName(n.RelationID),
                CountText = n.ChildCount > 0 ? clsDigits.Convert(n.ChildCount.ToString()) : "",
                KindText = KindOf(n),
                Description = n.Description,
                PathText = clsAccountChart.PathText(n, false)
            };
        }

        /// <summary>
        /// The checks run in order: heavy first, then Linked, then IsSystem. A node that matches
        /// several gets only the first label, and a node that matches none gets an empty kind.
        /// </summary>
        static string KindOf(AccountNode n)
        {
            if (n.Heavy)  return n.JoinParentID.HasValue ? "حساب شخص" : "شخص";
            if (n.Linked) return "بانک / صندوق";
            if (n.IsSystem) return "سیستمی";
            return "";
        }

        /// <summary>
        /// Outside search mode a node is kept when the text is empty, when every search word
        /// matches its name or its description, or when its FullCode starts with the digits taken
        /// from the text. With digits "12", a FullCode of "1205" matches and "3120" does not. In
        /// search mode the text is treated as empty, so all found nodes are shown.
        /// </summary>
        void BindGrid(long selectAccID)
        {
            string text = searchMode ? "" : txtSearch.Text.Trim();
            string digits = clsSayad.Digits(text);
            string[] words = clsSearchWords.Split(text);
            var rows = new List<AccountRow>();
            foreach (var n in shown)
                if (text.Length == 0 ||
                    clsSearchWords.MatchesAll(n.Name, words) ||
                    clsSearchWords.MatchesAll(n.Description, words) ||
                    (digits.Length > 0 && n.FullCode.StartsWith(digits, StringComparison.Ordinal)))
                    rows.Add(ToRow(n));

            ((GridViewDataColumn)grdCoding.MasterTemplate.Columns["clmPath"]).IsVisible      = searchMode;
            ((GridViewDataColumn)grdCoding.MasterTemplate.Columns["clmRelation"]).IsVisible  = !searchMode;
            ((GridViewDataColumn)grdCoding.MasterTemplate.Columns["clmDescription"]).IsVisible = !searchMode;

            // A new list is bound on every call, so the rows always reflect the latest filter.
            grdCoding.DataSource = rows;
            if (rows.Count > 0)
            {
                GridViewRowInfo row = null;
                // A selectAccID of 0, or an ID that is not among the filtered rows, falls back to
                // the first row.
                if (selectAccID != 0)
                    row = grdCoding.Rows.FirstOrDefault(r => RowNode(r)?.AccID == selectAccID);
                MakeCurrent(row ?? grdCoding.Rows[0]);
            }
            // The header and button states are refreshed even when no rows matched.
            UpdateListHeader(rows.Count);
            UpdateButtons();
        }

        /// <summary>
        /// Returns null for a null row or for a row that is not bound to an AccountRow.
        /// </summary>
        static AccountNode RowNode(GridViewRowInfo row) => row?.DataBoundItem is AccountRow gr ? gr.Node : null;

        AccountNode SelectedGridNode() => RowNode(grdCoding.CurrentRow);

        /// <summary>
        /// Sets both the current row and the selection flag, so the row is focused and highlighted;
        /// the row must not be null.
        /// </summary>
        void MakeCurrent(GridViewRowInfo row)
        {
            grdCoding.CurrentRow = row;
            row.IsSelected = true;
        }

        /// <summary>
        /// Scans the grid rows for the account; when none matches, the current selection is left as
        /// it is.
        /// </summary>
        void SelectGridRow(long accID)
        {
            foreach (GridViewRowInfo row in grdCoding.Rows)
            {
                var node = RowNode(row);
                if (node != null && node.AccID == accID)
                { MakeCurrent(row); return; }
            }
        }

        void UpdateListHeader(int visible)
        {
            if (searchMode)
            {
                // In search mode the title quotes the query, shortened to 30 characters, and the
                // counter shows the number of results.
                CheckFormKit.SetCardTitle(cardList, "نتیجه جستجوی «" + Shorten(txtSearch.Text.Trim(), 30) + "» در همه حساب\u200Cها");
                lblListInfo.Text = clsDigits.Convert(visible.ToString() + " مورد");
            }
            else
            {
                string path = clsAccountChart.PathText(current, true);
                // Paths over 70 characters keep their last 69 characters behind an ellipsis, so
                // the deepest part stays visible. A 100-character path shows "…" plus characters
                // 31 to 99.
                CheckFormKit.SetCardTitle(cardList, "زیرحساب\u200Cهای " + (path.Length <= 70 ? path : "…" + path.Substring(path.Length - 69)));
                // The total counts the hidden heavy children too. With 520 nodes shown, 680 hidden
                // and no filter, visible is 520 and total is 1200, so the label reads "520 of
                // 1200" in Persian. When nothing is filtered out and nothing is hidden, it shows
                // the single total.
                int total = shown.Count + heavyHidden;
                lblListInfo.Text = clsDigits.Convert((visible == total ? total.ToString() + " حساب" : visible.ToString() + " از " + total.ToString() + " حساب")
                    + "   •   " + clsAccountChart.NatureText(clsAccountChart.NatureOfGroup(GroupOf(current).AccID)));
            }
            // The width is set again after the text changes so that the label keeps a fixed size
            // inside the card header.
            lblListInfo.Width = 260;
        }

        /// <summary>
        /// Keeps max-1 characters and adds an ellipsis, so the result is at most max characters
        /// long. A 40-character text with max 30 becomes 29 characters plus "…".
        /// </summary>
        static string Shorten(string text, int max) => text.Length <= max ? text : text.Substring(0, max - 1) + "…";

        void UpdateButtons()
        {
            // Edit and Remove depend only on whether the grid has a current row bound to a node.
            bool has = SelectedGridNode() != null;
            btnEdit.Enabled   = has;
            btnRemove.Enabled = has;
            // Up is available while searching, to leave the search, or when the listed parent has
            // a parent of its own.
            btnUp.Enabled     = searchMode || (current != null && current.Parent != null);
            btnUp.Text        = searchMode ? "بازگشت از جستجو" : "سطح بالاتر";
            // Forces a repaint so that the changed caption shows on the button.
            btnUp.Invalidate();
        }

        void grdCoding_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            // A negative row index means the header was clicked rather than a data row.
            if (e.RowIndex < 0) return;
            var node = RowNode(e.Row as GridViewRowInfo);
            if (node != null) OpenRow(node);
        }

        /// <summary>زیرحساب‌های یک سطر را باز می‌کند؛ در حالت جستجو به محل حساب در درخت می‌رود.</summary>
        void OpenRow(AccountNode node)
        {
            // Heavy rows (persons and accounts built for a person) have no sub-accounts here; the
            // status line points the user to the person-definition form instead.
            if (node.Heavy)
            {
                SetStatus("«" + node.Name + "» " + (node.JoinParentID.HasValue ? "حساب ساخته\u200Cشده برای یک شخص" : "یک شخص") +
                    " است و زیرحساب ندارد؛ از «تعریف اشخاص» اصلاح می\u200Cشود.", false);
                return;
            }
            // A search result is opened at its own place in the tree rather than by listing its
            // children.
            if (searchMode)
            {
                NavigateTo(node);
                return;
            }
            tree.Select(node);
        }

        void NavigateTo(AccountNode node)
        {
            // A root node has no parent, so the tree selects the node itself.
            var parentNode = node.Parent ?? node;
            tree.Select(parentNode);
            // Runs after the tree selection, so it looks for the account among the rows the grid
            // shows at that point.
            SelectGridRow(node.AccID);
        }

        void GoUp()
        {
            // While searching, Up clears the box with the event suppressed and lists current's
            // children again, which ends search mode.
            if (searchMode)
            {
                suppressSearch = true;
                txtSearch.Text = "";
                suppressSearch = false;
                ShowChildren(current);
                return;
            }
            if (current == null || current.Parent == null) return;
            // The old current is kept so that its row can be highlighted in the parent's list
            // after moving up.
            var node = current;
            tree.Select(current.Parent);
            SelectGridRow(node.AccID);
        }
        #endregion

        #region جستجو

        void txtSearch_TextChanged(object sender, EventArgs e)
        {
            // Does nothing during programmatic clears, or before any parent has been chosen.
            if (suppressSearch || current == null) return;
            // Typing after a global search ends search mode and restores current's children, so
            // the text filters the local list again.
            if (searchMode)
            {
                searchMode = false;
                LoadShown(current);
            }
            BindGrid(0);
        }

        void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // SuppressKeyPress keeps Enter from also reaching the text box as a keystroke.
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = e.SuppressKeyPress = true;
                GlobalSearch();
                return;
            }
            // The Down arrow moves focus into the grid, but only when the grid has rows.
            if (e.KeyCode == Keys.Down && grdCoding.RowCount > 0)
            { e.Handled = true; grdCoding.Focus(); }
        }

        /// <summary>جستجو در همهٔ حساب‌های کدینگ.</summary>
        void GlobalSearch()
        {
            // An empty query does nothing. On failure the error is logged, shown in the status
            // line, and the current list and mode are kept.
            string text = txtSearch.Text.Trim();
            if (text.Length == 0) return;
            List<AccountNode> found;
            // Searches the whole chart and asks for at most 300 results.
            try { found = clsAccountChart.Search(chart, text, 300); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "جستجو در کدینگ حسابداری");
                SetStatus("جستجو انجام نشد: " + ex.Message, true);
                return;
            }
            searchMode = true;
            // heavyHidden is zeroed so that the header counts only the results.
            heavyHidden = 0;
            shown = found;
            BindGrid(0);
            // An empty result is shown in the error colour; otherwise the status explains that a
            // double click jumps to the account.
            SetStatus(found.Count == 0 ? "حسابی با این مشخصات پیدا نشد." : "برای رفتن به یک حساب روی آن دوبار کلیک کنید.", found.Count == 0);
        }
        #endregion

        #region ثبت

        void SetStatus(string text, bool error)
        {
            // Status text is shown in the danger or muted colour and passed through
            // clsDigits.Convert like every other number shown on this form.
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
            lblMessage.Text = clsDigits.Convert(text);
        }

        void SetSuccess(string text)
        {
            lblMessage.ForeColor = CheckFormKit.Success;
            lblMessage.Text = clsDigits.Convert(text);
        }

        void UpdateFullCodePreview()
        {
            // The prefix comes from the edited account's parent in edit mode, and from the listed
            // parent when a new account is defined.
            var father = editing != null ? editing.Parent : current;
            string part = clsSayad.Digits(txtAccCode.Text).Trim();
            if (father == null || part.Length == 0)
            {
                lblFullCode.Text = "";
                return;
            }
            // The preview joins the strings rather than adding numbers: a prefix of 1203 and a
            // code of 45 show 120345. A prefix of 0 or less shows the code alone, and an empty
            // code or a missing father clears the label.
            long prefix = father.ChildPrefix;
            lblFullCode.Text = clsDigits.Convert("کد کامل : " + (prefix <= 0 ? "" : prefix.ToString()) + part);
        }

        /// <summary>گزینه‌های وابستگی را پر می‌کند؛ «وابستگی ندارد» همیشه اولین گزینه است.</summary>
        void FillRelationChoices(AccountNode parent, int selected)
        {
            // Choice 1 is always added first. clsAccountChart.RelationChoices supplies the others
            // allowed under this parent.
            var choices = new List<KeyValuePair<int, string>>();
            choices.Add(new KeyValuePair<int, string>(1, "وابستگی ندارد"));
            foreach (int id in clsAccountChart.RelationChoices(parent))
                choices.Add(new KeyValuePair<int, string>(id, RelationName(id)));
            // A current relation that is not offered under this parent is still appended, so
            // editing an account does not silently change its relation.
            if (selected > 1 && !choices.Any(x => x.Key == selected)) choices.Add(new KeyValuePair<int, string>(selected, RelationName(selected)));
            // The data source is cleared first so that DisplayMember and ValueMember are set
            // before the new list is bound.
            cmbRelation.DataSource = null;
            cmbRelation.DisplayMember = "Value";
            cmbRelation.ValueMember = "Key";
            cmbRelation.DataSource = choices;
            // Any selection of 1 or less selects the "no relation" entry.
            cmbRelation.SelectedValue = selected <= 1 ? 1 : selected;
        }

        void BeginNew()
        {
            // Edit mode is reset before the null check, so the banner and save button return to
            // new-entry mode even when no parent is listed.
            editing = null;
            SetEditMode(false, null);
            if (current == null) return;
            FillRelationChoices(current, 1);
            txtAccCode.Enabled = true;
            // The code box is filled with the value clsAcc.MaxAccCod returns for the current
            // parent.
            txtAccCode.Text = clsAcc.MaxAccCod(current.AccID).ToString();
            txtAccName.Text = "";
            txtAccDescription.Text = "";
            // The default balance segment depends on the group at the top of current's branch.
            segBalance.SelectedIndex = clsAccountChart.DefaultBalanceOfGroup(GroupOf(current).AccID);
            cardEntry.Title = "تعریف " + clsAccountChart.ChildLevelName(current) + " جدید زیر «" + Shorten(current.Name, 26) + "»";
            UpdateFullCodePreview();
            UpdateButtons();
        }

        void BeginEdit(AccountNode node)
        {
            // Three kinds of account are refused in order: heavy rows, accounts linked to a bank
            // or cash box, and level-0 groups. Each shows where it is edited instead, and the card
            // stays unchanged.
            if (node.Heavy)
            { AppMessageBox.Show("این ردیف شخص (یا حساب ساخته\u200Cشده برای یک شخص) است؛ از «تعریف اشخاص» اصلاح می\u200Cشود.",
                "اصلاح حساب", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            if (node.Linked)
            { AppMessageBox.Show("این حساب مربوط به یک بانک یا صندوق است؛ از «تعریف بانک» یا «تعریف صندوق» اصلاح می\u200Cشود.",
                "اصلاح حساب", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            if (node.Level == 0)
            { AppMessageBox.Show("گروه\u200Cهای اصلی حساب (۱ تا ۹) ثابت\u200Cاند و اصلاح نمی\u200Cشوند.",
                "اصلاح حساب", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }

            editing = node;
            SetEditMode(true, node);
            // Relation choices come from the edited node's parent, or from current when the node
            // has no parent.
            FillRelationChoices(node.Parent ?? current, node.RelationID);
            bool hasChildren = node.ChildCount > 0;
            txtAccCode.Text = node.Cod.ToString();
            // The code box is locked for accounts that have children; SaveAccount also writes the
            // code only when ChildCount is 0.
            txtAccCode.Enabled = !hasChildren;
            txtAccName.Text = node.Name;
            txtAccDescription.Text = node.Description;
            // The bar has three segments (0 to 2), so a stored balance above 2 is shown as the
            // first segment.
            segBalance.SelectedIndex = node.TypeOfBalance > 2 ? 0 : node.TypeOfBalance;
            cardEntry.Title = "اصلاح " + clsAccountChart.LevelName(node.Level) + " «" + Shorten(node.Name, 30) + "»";
            UpdateFullCodePreview();
            SetStatus(hasChildren
                ? "کد این حساب چون زیرحساب دارد قابل تغییر نیست؛ نام، شرح، وابستگی و ماهیت را می\u200Cتوانید اصلاح کنید."
                : "", false);
            // Focus goes to the name field with its text selected, ready to be overwritten.
            txtAccName.Focus();
            txtAccName.SelectAll();
        }

        void EditSelected()
        {
            var node = SelectedGridNode();
            if (node == null) { AppMessageBox.Show("حسابی جهت اصلاح انتخاب نشده است.", "اصلاح حساب", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            // Only nodes that BeginEdit will accept are navigated to. Heavy, linked and level-0
            // results stay in the search list and just get BeginEdit's message.
            if (searchMode && !node.Heavy && !node.Linked && node.Level > 0) NavigateTo(node);
            BeginEdit(node);
        }

        void CancelEntry()
        {
            // Without a listed parent there is no new-entry state to return to.
            if (current == null) return;
            BeginNew();
            SetStatus("", false);
            txtAccName.Focus();
        }

        void SaveAccount()
        {
            long cod;
            if (current == null) return;
            var edit = editing;
            // A new account goes under current. An edited account keeps its own parent, or current
            // when it has none.
            var parent = edit == null ? current : (edit.Parent ?? current);
            var group = GroupOf(parent);
            string codText = clsSayad.Digits(txtAccCode.Text).Trim();
            string name = txtAccName.Text.Trim();
            string description = txtAccDescription.Text.Trim();
            // The code must parse as a long greater than 0, and the name must not be empty.
            if (!long.TryParse(codText, out cod) || cod <= 0 || name.Length == 0)
            {
                AppMessageBox.Show("جهت ثبت حساب وارد کردن کد و نام حساب الزامیست.", "ثبت حساب", MessageBoxButtons.OK, MessageBoxIcon.Information);
                (name.Length == 0 && cod > 0 ? txtAccName : txtAccCode).Focus();
                return;
            }
            long prefix = parent.ChildPrefix;
            // The full code is the prefix digits followed by the code digits and may have at most
            // 18 digits, which keeps it within a long. A 12-digit prefix with a 7-digit code gives
            // 19 digits and is refused; a negative prefix is refused too.
            if (prefix < 0 || (prefix.ToString() + cod.ToString()).Length > 18)
            { AppMessageBox.Show("طول کد کامل حساب از ۱۸ رقم بیشتر می\u200Cشود؛ کد کوتاه\u200Cتری وارد کنید یا حساب را در سطح بالاتر تعریف کنید.",
                "ثبت حساب", MessageBoxButtons.OK, MessageBoxIcon.Information); txtAccCode.Focus(); return; }

            // The ID passed to both duplicate checks: -1 for a new account, or the edited
            // account's CustomerID.
            long ownerID = edit != null ? edit.CustomerID : -1;
            // A duplicate code under the same parent blocks the save outright. A duplicate name
            // only asks for confirmation, with No as the default button.
            string owner = clsAccountChart.FindCodeOwner(parent.AccID, cod, ownerID);
            if (owner != null)
            {
                AppMessageBox.Show(string.Format("کد حساب {0} قبلا در این گروه به نام {1} تعریف شده است و امکان ثبت مجدد آن وجود ندارد.", cod, owner),
                    "کد تکراری", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtAccCode.Focus();
                return;
            }
            if (clsAccountChart.NameExists(parent.AccID, name, ownerID) &&
                AppMessageBox.Show(string.Format("حسابی با نام «{0}» در همین گروه تعریف شده است. باز هم ثبت شود؟", name),
                    "نام تکراری", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            { txtAccName.Focus(); return; }

            // Falls back to relation 1 when the combo has no integer value selected.
            int relation = cmbRelation.SelectedValue is int ? (int)cmbRelation.SelectedValue : 1;
            // The segment index (0 to 2) is stored directly as the balance type.
            byte balance = (byte)segBalance.SelectedIndex;
            long newAccID = 0;
            // When Db.Save returns false, the method stops: the chart is not reloaded and no
            // success message appears.
            if (!Db.Save(() =>
            {
                var db = Db.Shared;
                if (edit == null)
                {
                    // Group AccID 7 gives account type 2, group 6 gives type 3, and every other
                    // group gives 1.
                    int accountType = group.AccID == 7 ? 2 : (group.AccID == 6 ? 3 : 1);
                    var customer = new TblCustomer
                    {
                        StoreID = clsPublic.StoreId, LevelID = 1, TurnID = 1, CustomerAccType = accountType,
                        AccID = clsAcc.MaxAccID(), IdentityID = 7, Recycle = false,
                        RelationID = relation, CustomerName = name, AccMainCod = prefix, CustomerCod = cod,
                        Description = description, AccParentID = parent.AccID, TypeOfBalance = balance,
                        Nature = clsAccountChart.NatureOfGroup(group.AccID)
                    };
                    // The new account's AccID is read back after SubmitChanges, so the row can be
                    // selected after the reload.
                    db.TblCustomers.InsertOnSubmit(customer);
                    db.SubmitChanges();
                    newAccID = customer.AccID;
                }
                else
                {
                    long accID = edit.CustomerID;
                    // Recycled rows are skipped; if the account is gone, the exception is raised
                    // inside the save callback.
                    var customer = db.TblCustomers.FirstOrDefault(c => c.CustomerID == accID && c.Recycle == false);
                    if (customer == null) throw new InvalidOperationException("حساب پیدا نشد؛ شاید در همین زمان از جای دیگری حذف شده است.");
                    // The code changes only for accounts without children, matching the disabled
                    // code box in BeginEdit.
                    if (edit.ChildCount == 0) customer.CustomerCod = cod;
                    customer.CustomerName = name;
                    customer.Description = description;
                    customer.RelationID = relation;
                    customer.TypeOfBalance = balance;
                    db.SubmitChanges();
                    newAccID = customer.AccID;
                }
            }))
            {
                return;
            }
            // The message keeps the full code as it was built for the length check above.
            string note = edit == null
                ? "حساب «" + name + "» با کد " + prefix.ToString() + cod.ToString() + " ثبت شد."
                : "اصلاحات حساب «" + name + "» ذخیره شد.";
            // After a successful save, the parent is marked expanded, the chart is reloaded with
            // the parent selected, and then the saved account's row is highlighted.
            Db.ResetShared();
            tree.MarkExpanded(parent.AccID);
            ReloadChart(parent.AccID);
            SelectGridRow(newAccID);
            SetSuccess(note);
            txtAccName.Focus();
        }
        #endregion

        #region حذف و ارتباط

        void DeleteSelected()
        {
            // Deletion acts on the grid's current row, never on the tree's selection.
            var node = SelectedGridNode();
            if (node == null) { AppMessageBox.Show("حسابی جهت حذف انتخاب نشده است.", "حذف حساب", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }

            string why;
            // A null reason means the account may be deleted. Any other text, or a failure while
            // checking, is shown and stops the deletion.
            try { why = clsAccountChart.WhyCannotDelete(node); }
            catch (Exception ex) { clsErrorLog.Write(ex, "بررسی حذف حساب"); AppMessageBox.Show("بررسی استفاده از حساب انجام نشد: " + ex.Message, "حذف حساب", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            if (why != null) { AppMessageBox.Show(why, "حذف حساب", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            if (AppMessageBox.Show(string.Format("آیا از حذف حساب {0} مطمئن هستید؟", node.Name),
                "حذف حساب", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;

            // The row is not removed: its Recycle flag is set, and every lookup in this form skips
            // recycled rows.
            long accID = node.CustomerID;
            if (!Db.Save(() =>
            {
                var db = Db.Shared;
                var c = db.TblCustomers.FirstOrDefault(x => x.CustomerID == accID && x.Recycle == false);
                // If the row is already recycled or gone, nothing is changed, but SubmitChanges
                // still runs.
                if (c != null) c.Recycle = true;
                db.SubmitChanges();
            }))
            {
                return;
            }
            // The reload selects the deleted node's parent, or current for a root. The success
            // text reads the name from the node captured before the reload.
            long parentID = (node.Parent ?? current).AccID;
            Db.ResetShared();
            ReloadChart(parentID);
            SetSuccess("حساب «" + node.Name + "» حذف شد.");
        }

        void btnRelate_Click(object sender, EventArgs e)
        {
            // Opens the form that relates detail accounts to ledger accounts as a modal dialog
            // owned by this form.
            new frmTafzilRelateToMoein().ShowDialog(this);
        }
        #endregion

        #region کلیدها

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            var focused = ActiveControl;
            // While a combo's list is dropped down, Escape and Enter are left to the combo instead
            // of these shortcuts.
            bool typing = focused is ComboBox && ((ComboBox)focused).DroppedDown;
            switch (keyData)
            {
                case Keys.F2: SaveAccount(); return true;
                case Keys.F3: EditSelected(); return true;
                case Keys.Control | Keys.F: txtSearch.Focus(); txtSearch.SelectAll(); return true;
                case Keys.Escape:
                    if (!typing)
                    {
                        // Escape first cancels an edit, then clears a focused, non-empty search
                        // box (which also ends search mode through TextChanged), and otherwise
                        // closes the form.
                        if (editing != null) CancelEntry();
                        else if (txtSearch.Focused && txtSearch.Text.Length > 0) txtSearch.Text = "";
                        else Close();
                        return true;
                    }
                    break;
                case Keys.Return:
                    if (!typing)
                    {
                        // In the entry fields, Enter moves to the next control in tab order. In
                        // the description field it saves, and in the grid it opens the current
                        // row.
                        if (focused == txtAccCode || focused == txtAccName || focused == cmbRelation || focused == segBalance)
                        {
                            SelectNextControl(focused, true, true, true, true);
                            return true;
                        }
                        if (focused == txtAccDescription)
                        {
                            SaveAccount();
                            return true;
                        }
                        if (grdCoding.ContainsFocus && SelectedGridNode() != null)
                        {
                            OpenRow(SelectedGridNode());
                            return true;
                        }
                    }
                    break;
                case Keys.Delete:
                    // Delete and Backspace act only when the grid or tree has focus, so in text
                    // boxes they still edit text.
                    if (grdCoding.ContainsFocus || tree.Focused) { DeleteSelected(); return true; }
                    break;
                case Keys.Back:
                    if (grdCoding.ContainsFocus || tree.Focused) { GoUp(); return true; }
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        #region چیدمان

        protected override void Dispose(bool disposing)
        {
            // Disposes the container created in InitializeComponent before the base form cleans
            // up.
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates only the component container, the name and the title; BuildLayout builds the
        /// whole interface in code.
        /// </summary>
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            SuspendLayout();
            Name = "frmAccountNames";
            Text = "کدینگ حسابداری";
            ResumeLayout(false);
        }

        void BuildLayout()
        {
            SuspendLayout();
            // KeyPreview lets ProcessCmdKey and the form see keys before the focused control.
            ModernFields = false;
            KeyPreview = true;
            RightToLeft = RightToLeft.Yes;

            BackColor      = CheckFormKit.PageBack;
            Font           = CheckFormKit.Regular(9F);
            // Sizes are clamped to the primary screen's working area. With a 1366×728 working
            // area, the client size becomes 1240×668 and the minimum size 1140×660.
            var work       = Screen.PrimaryScreen.WorkingArea;
            ClientSize         = new Size(Math.Min(1240, work.Width - 20), Math.Min(790, work.Height - 60));
            MinimumSize       = new Size(Math.Min(1140, work.Width), Math.Min(660, work.Height));
            StartPosition   = FormStartPosition.CenterScreen;

            #region درخت
            lblTreeInfo = new Label();
            cardTree = CheckFormKit.Card("درخت کدینگ حسابداری", lblTreeInfo, AccentColor);
            cardTree.Margin = new Padding(12, 0, 0, 0);
            lblTreeInfo.Width = 110;

            tree = new AccountTreeList { Dock = DockStyle.Fill, TabIndex = 0 };
            tree.NodeSelected += new EventHandler(tree_NodeSelected);

            var treeBar    = new Panel { Dock = DockStyle.Top, Height = 34, BackColor = Color.White, RightToLeft = RightToLeft.Yes };
            var linkExpand  = MakeLink("باز کردن همه");
            var linkCollap  = MakeLink("بستن همه");
            linkExpand.Click += (s, e) => tree.ExpandAll();
            linkCollap.Click += (s, e) => tree.CollapseAll();
            linkExpand.Dock = DockStyle.Right; linkCollap.Dock = DockStyle.Right;
            linkExpand.Width = 110; linkCollap.Width = 90;
            linkExpand.Padding = new Padding(0, 0, 14, 0);
            // Docking handles the last-added control first, so "expand all" takes the far right
            // and "collapse all" sits to its left.
            treeBar.Controls.Add(linkCollap);
            treeBar.Controls.Add(linkExpand);

            var treeBody = CheckFormKit.CardBody(cardTree);
            // The Fill control is added before the Top bar, so the bar is docked first and the
            // tree fills the space that remains.
            treeBody.Controls.Add(tree);
            treeBody.Controls.Add(treeBar);
            #endregion

            #region کارت تعریف
            cardEntry = new SettingsCard
            {
                Title = "تعریف حساب جدید", AccentColor = AccentColor, RightToLeft = RightToLeft.Yes,
                Dock = DockStyle.Fill, Margin = new Padding(0, 0, 0, 12)
            };
            lblFullCode = new Label
            {
                AutoSize = false, BackColor = Color.Transparent, Font = CheckFormKit.Bold(9F),
                ForeColor = AccentColor, RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleRight,
                Parent = cardEntry
            };

            // The code box takes at most 9 characters; the full-code length is still checked again
            // in SaveAccount.
            txtAccCode = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 9, Name = "txtAccCode" };
            txtAccName = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 150, Name = "txtAccName" };
            txtAccDescription = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 250, Name = "txtAccDescription" };
            cmbRelation = new ComboBox
            { RightToLeft = RightToLeft.Yes, DropDownStyle = ComboBoxStyle.DropDownList, Name = "cmbRelation" };
            segBalance = new SegmentedBar(new[] { "نامشخص", "بدهکار", "بستانکار" }) { Name = "segBalance" };
            clsDigits.MarkNumberBox(txtAccCode);
            // The full-code preview is recalculated on every change to the code text.
            txtAccCode.TextChanged += new EventHandler((s, e) => UpdateFullCodePreview());

            capCode     = MakeCaption("کد حساب");
            capName     = MakeCaption("نام حساب");
            capRelation = MakeCaption("وابستگی حساب");
            capDescription = MakeCaption("شرح");
            capBalance  = MakeCaption("ماهیت حساب");
            // Fields are parented, anchored and framed here with a placeholder rectangle;
            // LayoutEntry later gives them their real bounds.
            foreach (var f in new Control[] { txtAccCode, txtAccName, txtAccDescription, cmbRelation })
            { f.Parent = cardEntry; f.Anchor = AnchorStyles.Top | AnchorStyles.Left; FieldStyler.DecorateFramed(f, new Rectangle(0, 0, 100, 38), 38); }
            segBalance.Parent = cardEntry;

            // This tab order is also the path Enter follows through SelectNextControl in
            // ProcessCmdKey.
            txtAccCode.TabIndex = 0; txtAccName.TabIndex = 1; cmbRelation.TabIndex = 2; txtAccDescription.TabIndex = 3; segBalance.TabIndex = 4;
            cardEntry.Resize += new EventHandler((s, e) => LayoutEntry());
            #endregion

            #region کارت شبکه
            lblListInfo = new Label();
            cardList = CheckFormKit.Card("زیرحساب\u200Cها", lblListInfo, AccentColor);
            cardList.Margin = new Padding(0);

            pnlToolbar = new Panel { Dock = DockStyle.Top, Height = 56, BackColor = Color.White, RightToLeft = RightToLeft.Yes };
            // TabStop is off so Tab skips the button; Backspace triggers the same action from the
            // grid or tree.
            btnUp = new KitButton("سطح بالاتر", "Backspace", "\uE74A", false, AccentColor) { Name = "btnUpLevel", TabStop = false };
            btnUp.Click += new EventHandler((s, e) => GoUp());
            pnlToolbar.Controls.Add(btnUp);
            txtSearch = new TextBox { RightToLeft = RightToLeft.Yes, Name = "txtSearch" };
            pnlToolbar.Controls.Add(txtSearch);
            FieldStyler.DecorateFramed(txtSearch, new Rectangle(0, 8, 300, 38), 38);
            txtSearch.HandleCreated += new EventHandler((s, e) => { try { SendMessage(txtSearch.Handle, 0x1501, (IntPtr)1, "جستجو در این فهرست؛ Enter = جستجو در همه حساب\u200Cها"); } catch (TypeLoadException) { } }); // no user32 under Mono: no cue text
            txtSearch.TextChanged += new EventHandler(txtSearch_TextChanged);
            txtSearch.KeyDown += new KeyEventHandler(txtSearch_KeyDown);
            // The toolbar is laid out again whenever its width changes.
            pnlToolbar.Resize += (s, e) => LayoutToolbar();

            var gridHost = new Panel {
                Dock = DockStyle.Fill, BackColor = Color.White, Padding = new Padding(1), Margin = new Padding(0)
            };
            // Draws a one-pixel hairline frame around the grid; the host's Padding of 1 keeps the
            // grid inside that frame.
            gridHost.Paint += (s, pe) => { using (var pen = new Pen(CheckFormKit.Hairline))
                pe.Graphics.DrawRectangle(pen, 0, 0, gridHost.Width - 1, gridHost.Height - 1); };

            var gridPaddingHost = new Panel { Dock = DockStyle.Fill, Padding = new Padding(14, 0, 14, 14), BackColor = Color.White };
            grdCoding = new RadGridView { Dock = DockStyle.Fill, TabIndex = 0, Name = "grdCoding" };
            ((ISupportInitialize)(grdCoding)).BeginInit();
            BuildGridColumns();
            ((ISupportInitialize)(grdCoding)).EndInit();
            StyleGrid();
            gridHost.Controls.Add(grdCoding);
            gridPaddingHost.Controls.Add(gridHost);

            var cardBody = CheckFormKit.CardBody(cardList);
            // Same docking order as the tree card: the Fill host is added before the Top toolbar.
            cardBody.Controls.Add(gridPaddingHost);
            cardBody.Controls.Add(pnlToolbar);
            #endregion

            #region ترکیب
            var rightColumn = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 2,
                RightToLeft = RightToLeft.Yes, BackColor = CheckFormKit.PageBack, Margin = new Padding(0)
            };
            rightColumn.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            // The entry card gets a fixed 204-pixel row, and the list card takes the rest of the
            // right column's height.
            rightColumn.RowStyles.Add(new RowStyle(SizeType.Absolute, 204F));
            rightColumn.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            rightColumn.Controls.Add(cardEntry, 0, 0);
            rightColumn.Controls.Add(cardList, 0, 1);

            var shell = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1,
                RightToLeft = RightToLeft.Yes, BackColor = CheckFormKit.PageBack, Padding = new Padding(14, 12, 14, 6)
            };
            // The tree column is fixed at 340 pixels, and the right column takes the remaining
            // width.
            shell.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 340F));
            shell.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            shell.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            shell.Controls.Add(cardTree, 0, 0);
            shell.Controls.Add(rightColumn, 1, 0);
            #endregion

            #region پایین فرم
            lblMessage = new Label { AutoEllipsis = true };
            btnSave   = new KitButton("ذخیره", "F2", "\uE74E", true, AccentColor) { Name = "btnSaveAccount", Width = 156 };
            btnEdit   = new KitButton("اصلاح", "F3", "\uE70F", false, AccentColor) { Name = "btnEditAccount", Width = 118 };
            btnRemove = new KitButton("حذف", "Del", "\uE74D", false, CheckFormKit.Danger) { Name = "btnRemoveAccount", Width = 106 };
            btnCancel = new KitButton("انصراف", null, "\uE7A7", false, AccentColor) { Name = "btnCancelAccount", Width = 108 };
            btnRelate = new KitButton("ارتباط تفصیلی با معین", null, "\uE71B", false, AccentColor) { Name = "btnRelateAccount", Width = 190 };
            btnExit   = new KitButton("خروج", "Esc", "\uE711", false, CheckFormKit.Danger) { Name = "btnExitAccounts", Width = 106 };

            btnSave.Click += new EventHandler((s, e) => SaveAccount());
            btnEdit.Click += new EventHandler((s, e) => EditSelected());
            btnRemove.Click += new EventHandler((s, e) => DeleteSelected());
            btnCancel.Click += new EventHandler((s, e) => CancelEntry());
            btnRelate.Click += new EventHandler(btnRelate_Click);
            btnExit.Click += new EventHandler((s, e) => Close());

            // The Fill shell is added before the footer and banner, so those two are docked first
            // and the shell takes the space between them.
            Controls.Add(shell);
            Controls.Add(CheckFormKit.Footer(lblMessage, new Button[] { btnSave, btnEdit, btnRemove, btnCancel, btnRelate, btnExit }));
            Controls.Add(BuildBanner());
            FormStyler.StyleShell(this);
            // Puts the banner and save button into new-entry mode before the first layout.
            SetEditMode(false, null);
            ResumeLayout(true);
            // Both layouts run once explicitly after ResumeLayout, because their Resize handlers
            // return early while a control is still too narrow.
            LayoutEntry();
            LayoutToolbar();
            #endregion
        }

        Panel BuildBanner()
        {
            // The bottom line is added last, so it is docked first across the full width. The
            // accent strip is added after the icon, so it takes the far right edge.
            var host   = new Panel { Dock = DockStyle.Top, Height = 68, BackColor = Color.White, RightToLeft = RightToLeft.Yes };
            var line   = new Panel { Dock = DockStyle.Bottom, Height = 1, BackColor = CheckFormKit.Hairline };
            bannerAccent     = new Panel { Dock = DockStyle.Right, Width = 4, BackColor = AccentColor };
            bannerIcon = new Label { Dock = DockStyle.Right, Width = 60, BackColor = Color.Transparent, ImageAlign = ContentAlignment.MiddleCenter };
            var text   = new Panel { Dock = DockStyle.Fill, Padding = new Padding(8, 11, 0, 0) };
            bannerHint  = new Label
            {
                Dock = DockStyle.Top, Height = 20, AutoSize = false, AutoEllipsis = true, BackColor = Color.Transparent,
                Font = CheckFormKit.Regular(8.25F), ForeColor = CheckFormKit.Muted, RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft,
                Text = "روی هر حساب دوبار کلیک کنید تا زیرحساب\u200Cهایش باز شود   •   F2 ذخیره   •   F3 اصلاح حساب انتخاب\u200Cشده   •   Del حذف   •   Backspace یک سطح بالاتر"
            };
            bannerTitle  = new Label
            {
                Dock = DockStyle.Top, Height = 28, AutoSize = false, BackColor = Color.Transparent, Font = CheckFormKit.Bold(12.75F),
                ForeColor = CheckFormKit.Ink, RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleLeft
            };
            // The hint is added before the title, so the title is docked first and sits above it.
            text.Controls.Add(bannerHint);
            text.Controls.Add(bannerTitle);
            host.Controls.Add(text);
            host.Controls.Add(bannerIcon);
            host.Controls.Add(bannerAccent);
            host.Controls.Add(line);
            return host;
        }

        Label MakeCaption(string text)
        {
            // Captions are parented to the entry card at creation; LayoutEntry gives them their
            // position.
            return new Label
            {
                Parent = cardEntry, AutoSize = false, BackColor = Color.Transparent, Font = CheckFormKit.Regular(8.75F),
                ForeColor = CaptionColor, RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleLeft, Text = text
            };
        }

        static LinkLabel MakeLink(string text)
        {
            // Tree links use the accent colour while idle and the edit colour while pressed, and
            // are skipped by Tab.
            return new LinkLabel
            {
                Text = text, AutoSize = false, BackColor = Color.Transparent, Font = CheckFormKit.Regular(8.75F),
                LinkColor = AccentColor, ActiveLinkColor = EditColor, VisitedLinkColor = AccentColor,
                LinkBehavior = LinkBehavior.HoverUnderline, RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft, Cursor = Cursors.Hand, TabStop = false
            };
        }

        void LayoutEntry()
        {
            // Skips layout while the card is narrower than 400 pixels.
            if (cardEntry == null || cardEntry.ClientSize.Width < 400) return;
            int w = cardEntry.ClientSize.Width;
            // The first captions sit at 44 with their fields at 64. The second captions sit at
            // 64+38+12 = 114, with their controls 20 pixels lower at 134.
            int capTop = 44, rowTop = capTop + 20;
            int secondCapTop = rowTop + 38 + 12;
            int controlHeight = 38;

            // With a width of 900: the code box sits at 764 and is 120 wide; the name box sits at
            // 286 and is 764-10-286 = 468 wide; the relation box covers 16 to 276. On the second
            // row, the description spans 286 to 884 and the balance bar sits under the relation
            // box.
            int codeWidth = 120, codeLeft = w - 16 - codeWidth;
            int relationWidth = 260, relationLeft = 16;
            int nameLeft = 286, nameWidth = codeLeft - 10 - nameLeft;
            PlaceCaption(capCode, codeLeft, codeWidth, capTop);
            FieldStyler.SetFrame(txtAccCode, new Rectangle(codeLeft, rowTop, codeWidth, controlHeight));
            PlaceCaption(capName, nameLeft, nameWidth, capTop);
            FieldStyler.SetFrame(txtAccName, new Rectangle(nameLeft, rowTop, nameWidth, controlHeight));
            PlaceCaption(capRelation, relationLeft, relationWidth, capTop);
            FieldStyler.SetFrame(cmbRelation, new Rectangle(relationLeft, rowTop, relationWidth, controlHeight));

            int descLeft = nameLeft, descWidth = w - 16 - descLeft;
            PlaceCaption(capDescription, descLeft, descWidth, secondCapTop);
            FieldStyler.SetFrame(txtAccDescription, new Rectangle(descLeft, secondCapTop + 20, descWidth, controlHeight));
            PlaceCaption(capBalance, relationLeft, relationWidth, secondCapTop);
            segBalance.SetBounds(relationLeft, secondCapTop + 20, relationWidth, controlHeight);

            // The full-code preview has a fixed place in the card's top-left corner.
            lblFullCode.SetBounds(16, 8, 330, 24);
            lblFullCode.Anchor = AnchorStyles.Top | AnchorStyles.Left;
        }

        static void PlaceCaption(Label caption, int x, int width, int top)
        {
            // Every caption is 18 pixels high and placed at the given top.
            caption.SetBounds(x, top, width, 18);
        }

        void LayoutToolbar()
        {
            // Skips layout while the toolbar is narrower than 300 pixels.
            if (pnlToolbar == null || pnlToolbar.Width < 300) return;
            int w = pnlToolbar.Width;
            // With a width of 800, the up button sits at 576 and is 210 wide. The search box
            // starts at 14 and is max(100, 566-14) = 552 wide, leaving a 10-pixel gap before the
            // button.
            btnUp.SetBounds(w - 14 - 210, 9, 210, 38);
            int left = w - 14 - 210 - 10;
            FieldStyler.SetFrame(txtSearch, new Rectangle(14, 9, Math.Max(100, left - 14), 38));
        }

        void BuildGridColumns()
        {
            // Each column's field name is an AccountRow property name; BindGrid later looks up
            // clmPath, clmRelation and clmDescription by their column names.
            MasterTemplateColumns(
                Column("clmCode",        "کد حساب",    "Code",        86,  60),
                Column("clmName",        "نام حساب",   "Name",        250, 120),
                Column("clmLevel",       "سطح",        "LevelText",   84,  54),
                Column("clmBalance",     "ماهیت",      "BalanceText", 80,  62),
                Column("clmRelation",    "وابستگی",    "RelationText", 130, 70),
                Column("clmCount",       "زیرحساب",    "CountText",   76,  54),
                Column("clmKind",        "نوع",        "KindText",    112, 84),
                Column("clmDescription", "شرح",         "Description", 150, 60),
                Column("clmPath",        "مسیر حساب",  "PathText",    240, 120));
            ((GridViewDataColumn)grdCoding.MasterTemplate.Columns["clmPath"]).IsVisible = false;
        }

        static GridViewTextBoxColumn Column(string name, string header, string field, int width, int minWidth)
        {
            var column = new GridViewTextBoxColumn(name, field);
            column.HeaderText = header;
            column.Width = width;
            column.MinWidth = minWidth;
            // Every column is read-only and unwrapped; the grid is also made read-only in
            // StyleGrid.
            column.ReadOnly = true;
            column.WrapText = false;
            return column;
        }

        void MasterTemplateColumns(params GridViewDataColumn[] columns)
        {
            // Automatic column generation is turned off, so only the columns listed here appear
            // for AccountRow.
            grdCoding.MasterTemplate.AutoGenerateColumns = false;
            grdCoding.MasterTemplate.Columns.AddRange(columns);
        }

        void StyleGrid()
        {
            grdCoding.RightToLeft = RightToLeft.Yes;
            grdCoding.Font = CheckFormKit.Regular(9.75F);
            grdCoding.ShowGroupPanel = false;
            grdCoding.ReadOnly = true;
            grdCoding.MasterTemplate.AllowAddNewRow = false;
            grdCoding.MasterTemplate.AllowDeleteRow = false;
            grdCoding.MasterTemplate.AllowEditRow = false;
            grdCoding.MasterTemplate.AllowDragToGroup = false;
            grdCoding.MasterTemplate.EnableGrouping = false;
            grdCoding.MasterTemplate.EnableFiltering = false;
            grdCoding.MasterTemplate.AllowColumnReorder = false;
            grdCoding.MasterTemplate.AllowColumnChooser = false;
            grdCoding.MasterTemplate.ShowRowHeaderColumn = false;
            grdCoding.MasterTemplate.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;
            grdCoding.MultiSelect = false;
            CheckFormKit.StyleRadGrid(grdCoding);
            grdCoding.ViewCellFormatting += new CellFormattingEventHandler((s, e) =>
            {
                // Only data cells bound to an AccountRow are restyled; header and other cells keep
                // their default look.
                var cell = e.CellElement as GridDataCellElement;
                if (cell == null) return;
                var row = cell.RowInfo == null ? null : cell.RowInfo.DataBoundItem as AccountRow;
                if (row == null) return;
                // A cell counts as highlighted when its row is selected or current.
                bool hot = cell.RowInfo.IsSelected || cell.RowInfo.IsCurrent;
                cell.BackColor = hot ? CheckFormKit.SelectBack : Color.White;
                Color line = CheckFormKit.Hairline;
                cell.BorderLeftColor = cell.BorderRightColor = cell.BorderTopColor = cell.BorderBottomColor = line;
                cell.BorderLeftShadowColor = cell.BorderRightShadowColor = cell.BorderTopShadowColor = cell.BorderBottomShadowColor = line;
                // Heavy rows get grey text in every column and return before the per-column
                // colours, so a heavy row never gets the kind or code colour.
                if (row.Node.Heavy)
                {
                    cell.ForeColor = Color.FromArgb(0x64, 0x74, 0x8B);
                    return;
                }
                // System accounts show their kind in the edit colour, and accounts of level 0 or 1
                // show their code in the accent colour.
                if (cell.ColumnInfo != null && cell.ColumnInfo.Name == "clmKind" && row.Node.IsSystem)
                    cell.ForeColor = EditColor;
                else if (cell.ColumnInfo != null && cell.ColumnInfo.Name == "clmCode" && row.Node.Level <= 1)
                    cell.ForeColor = AccentColor;
            });
            grdCoding.CellDoubleClick += new GridViewCellEventHandler(grdCoding_CellDoubleClick);
            // Edit and Remove are enabled again whenever the selection changes.
            grdCoding.SelectionChanged += delegate { UpdateButtons(); };
        }
        #endregion

        #region حالت ثبت / اصلاح

        void SetEditMode(bool edit, AccountNode node)
        {
            // When edit is true, node must not be null, because its name goes into the banner
            // title.
            Color color = edit ? EditColor : AccentColor;
            bannerAccent.BackColor = color;
            bannerTitle.Text = edit ? "اصلاح حساب : " + node.Name : "کدینگ حسابداری";
            bannerTitle.ForeColor = edit ? EditColor : CheckFormKit.Ink;
            // The old icon image is disposed only after the new one has been assigned, so the
            // label never holds a disposed image.
            var image = bannerIcon.Image;
            bannerIcon.Image = ButtonStyler.RenderIcon(edit ? "\uE70F" : "\uE8EF", color, 28);
            if (image != null) image.Dispose();
            // The card border and full-code preview switch to the edit colour together with the
            // banner.
            cardEntry.AccentColor = color;
            lblFullCode.ForeColor = color;
            btnSave.Text = edit ? "ذخیره اصلاحات" : "ذخیره";
            btnSave.Invalidate();
        }
        #endregion

        #region رنگ‌ها

        /// <summary>
        /// The accent colour marks new-entry mode and the edit colour marks edit mode; both also
        /// colour grid text in StyleGrid.
        /// </summary>
        static readonly Color AccentColor    = Color.FromArgb(0x7C, 0x3A, 0xED);
        static readonly Color EditColor      = Color.FromArgb(0xDC, 0x26, 0x26);
        static readonly Color CaptionColor   = Color.FromArgb(0x4B, 0x55, 0x63);

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Focus is set only after the form is shown, and only when the name field can take it.
            if (txtAccName.CanFocus) ActiveControl = txtAccName;
        }
        #endregion
    }
}
