/*
 * Drives a drill-down account picker over the customer table. One of nine category buttons loads
 * the accounts whose parent ID equals the button's Tag into grdMoein. Double-clicking a row there
 * loads that row's children into grdTafzil1, then grdTafzil2, then grdTafzil3. Two shared fields,
 * _lngAccParenId and FillDataInRadGridView, carry the state: each handler sets both, and only then
 * calls a fill routine that clears and refills whichever grid the field points to. Recycled rows
 * are left out at every level.
 */
using static ObvaVo.Windows.Enumaration;
using ObvaVo.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace BellaVan
{
    public class frmSelectAccount : frmJaltelin
    {
        #region Properties

        /// <summary>
        /// Parent account ID that the next fill filters on. It is set from a button Tag or from a
        /// double-clicked row's hidden clmAccID cell before each fill.
        /// </summary>
        private long _lngAccParenId;
        /// <summary>
        /// Snapshot of the whole customer table, taken once when the form is created, before the
        /// constructor body runs. It is used only to look up parent names for the clmGroupName
        /// column, so rows inserted later are not in this list.
        /// </summary>
        List<TblCustomer> tacc = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.ToList();

        #endregion

        #region Constructor

        public frmSelectAccount()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Target grid for Acclist and FillData. It starts as a detached grid that is not placed on
        /// the form, so a fill before any handler reassigns it shows nothing.
        /// </summary>
        private RadGridView FillDataInRadGridView = new RadGridView();
        /// <summary>
        /// Set from the clicked button's Tag. The designer tags run from 1 to 9, all within byte
        /// range.
        /// </summary>
        protected byte bytHesabeKol;

        #endregion

        #region Event

        /// <summary>
        /// Fills the current target grid with the non-recycled children of _lngAccParenId, one grid
        /// row per child. The category-button handler uses this overload.
        /// </summary>
        private void Acclist()
        {
            FillDataInRadGridView.Rows.Clear();
            foreach (
                TblCustomer item in
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(accCod => accCod.AccParentID == _lngAccParenId && accCod.Recycle == false).ToList()
            )
            {
                // AddNew appends a row, so index Count() - 1 in the following lines always
                // addresses the row just added.
                FillDataInRadGridView.Rows.AddNew();
                // The group name comes from the tacc snapshot, matched on the child's AccParentID,
                // not from a fresh query. For example, a child with AccParentID 3 gets the
                // CustomerName of the tacc entry whose AccID is 3.
                FillDataInRadGridView.Rows[FillDataInRadGridView.Rows.Count() - 1].Cells["clmGroupName"].Value = tacc.Where(id => id.AccID == item.AccParentID).FirstOrDefault().CustomerName;
                FillDataInRadGridView.Rows[FillDataInRadGridView.Rows.Count() - 1].Cells["clmGroupCode"].Value = item.AccMainCod;
                FillDataInRadGridView.Rows[FillDataInRadGridView.Rows.Count() - 1].Cells["clmAccName"].Value = item.CustomerName;
                FillDataInRadGridView.Rows[FillDataInRadGridView.Rows.Count() - 1].Cells["clmAccCode"].Value = item.CustomerCod;
                // Hidden column. The double-click handlers read it back to choose the next level's
                // parent.
                FillDataInRadGridView.Rows[FillDataInRadGridView.Rows.Count() - 1].Cells["clmAccID"].Value = item.AccID;
                FillDataInRadGridView.Rows[FillDataInRadGridView.Rows.Count() - 1].Cells["clmAccDescription"].Value = item.Description;
            }
        }

        /// <summary>
        /// Keyword search by name across all non-recycled customers. Unlike the parent-based fill,
        /// it leaves the group name and group code columns empty.
        /// </summary>
        private void Acclist(string strSearch)
        {
            FillDataInRadGridView.Rows.Clear();
            var lst =
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(
                        accCod =>accCod.Recycle == false).AsQueryable();
            // Each word adds another Where, so a row must contain every word: searching "ab cd"
            // keeps only names containing both "ab" and "cd". The foreach variable is fresh on
            // each pass, so each lambda keeps its own word even though the query runs later. If
            // Split yields no words, every non-recycled customer is listed.
            foreach (var word in clsSearchWords.Split(strSearch))
            {
                lst = lst.Where(accCod => accCod.CustomerName.Contains(word));
            }
            // All the composed filters run here as a single query.
            foreach (var item in lst.ToList())
            {
                FillDataInRadGridView.Rows.AddNew();
                FillDataInRadGridView.Rows[FillDataInRadGridView.Rows.Count() - 1].Cells["clmAccName"].Value = item.CustomerName;
                FillDataInRadGridView.Rows[FillDataInRadGridView.Rows.Count() - 1].Cells["clmAccCode"].Value = item.CustomerCod;
                FillDataInRadGridView.Rows[FillDataInRadGridView.Rows.Count() - 1].Cells["clmAccID"].Value = item.AccID;
                FillDataInRadGridView.Rows[FillDataInRadGridView.Rows.Count() - 1].Cells["clmAccDescription"].Value = item.Description;
            }
        }

        private void frmSelectAccount_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shared Click handler for all nine category buttons; the sender's Tag picks the top-level
        /// parent. The parent ID and target grid must be set before Acclist reads them. A
        /// non-numeric Tag makes the parse throw before any fill.
        /// </summary>
        private void btnDarayeHayeJari_Click(object sender, EventArgs e)
        {
            // The designer buttons are ObvaVo Buttons, so this cast depends on that type deriving
            // from the WinForms Button.
            System.Windows.Forms.Button btn = (System.Windows.Forms.Button)sender;
            _lngAccParenId = long.Parse(btn.Tag.ToString());
            // Top-level categories always list into grdMoein. The deeper grids are not cleared
            // here, so they keep their earlier contents until another double-click refills them.
            FillDataInRadGridView = grdMoein;
            AccMainCod();
            bytHesabeKol = byte.Parse(btn.Tag.ToString());
            Acclist();
        }

        private void AccMainCod()
        {
        }

        private void txtKolCod_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Double-clicking a grdMoein row drills one level down into grdTafzil1, using that row's
        /// hidden ID as the new parent.
        /// </summary>
        private void grdMoein_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            // Rows with a null or empty ID are ignored before long.Parse, which would throw on
            // them, and the target grid is left as it was.
            if (e.Row.Cells["clmAccId"].Value == null || e.Row.Cells["clmAccId"].Value.ToString() == "")
                return;
            FillDataInRadGridView = grdTafzil1;
            _lngAccParenId = long.Parse(e.Row.Cells["clmAccId"].Value.ToString());
            FillData();
        }

        /// <summary>
        /// Builds rows exactly as the parameterless Acclist does and is used by the double-click
        /// handlers. It clears the target first, so repeated drills replace the rows instead of
        /// appending to them.
        /// </summary>
        private void FillData()
        {
            FillDataInRadGridView.Rows.Clear();
            foreach (
                TblCustomer item in
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(accCod => accCod.AccParentID == _lngAccParenId && accCod.Recycle == false).ToList()
            )
            {
                FillDataInRadGridView.Rows.AddNew();
                FillDataInRadGridView.Rows[FillDataInRadGridView.Rows.Count() - 1].Cells["clmGroupName"].Value = tacc.Where(id => id.AccID == item.AccParentID).FirstOrDefault().CustomerName;
                FillDataInRadGridView.Rows[FillDataInRadGridView.Rows.Count() - 1].Cells["clmGroupCode"].Value = item.AccMainCod;
                FillDataInRadGridView.Rows[FillDataInRadGridView.Rows.Count() - 1].Cells["clmAccName"].Value = item.CustomerName;
                FillDataInRadGridView.Rows[FillDataInRadGridView.Rows.Count() - 1].Cells["clmAccCode"].Value = item.CustomerCod;
                FillDataInRadGridView.Rows[FillDataInRadGridView.Rows.Count() - 1].Cells["clmAccID"].Value = item.AccID;
                FillDataInRadGridView.Rows[FillDataInRadGridView.Rows.Count() - 1].Cells["clmAccDescription"].Value = item.Description;
            }
        }

        private void grdMoein_CellClick(object sender, GridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Fills grdTafzil3, the last level. grdTafzil3 has no double-click handler, so drilling
        /// stops there.
        /// </summary>
        private void grdTafzil2_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            if (e.Row.Cells["clmAccId"].Value == null || e.Row.Cells["clmAccId"].Value.ToString() == "")
                return;
            _lngAccParenId = long.Parse(e.Row.Cells["clmAccId"].Value.ToString());
            FillDataInRadGridView = grdTafzil3;
            FillData();
        }

        /// <summary>
        /// Fills grdTafzil2. The parent ID is set before the target grid here, and either order
        /// works because FillData reads both only afterwards.
        /// </summary>
        private void grdTafzil1_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            if (e.Row.Cells["clmAccId"].Value == null || e.Row.Cells["clmAccId"].Value.ToString() == "")
                return;
            _lngAccParenId = long.Parse(e.Row.Cells["clmAccId"].Value.ToString());
            FillDataInRadGridView = grdTafzil2;
            FillData();
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        protected internal ObvaVo.Windows.Forms.Button btnSearchCustomer;
        private ObvaVo.Windows.Forms.TextBox txtSearch;
        private ObvaVo.Windows.Forms.Label lblTitel;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody3;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel pnlMaincoding;
        private ObvaVo.Windows.Forms.Button btnHesabeEntezami;
        private ObvaVo.Windows.Forms.Button btnBahayeTamamShode;
        private ObvaVo.Windows.Forms.Button btnHazine;
        private ObvaVo.Windows.Forms.Button btnDaramad;
        private ObvaVo.Windows.Forms.Button btnHoghogheSahebaneSaham;
        private ObvaVo.Windows.Forms.Button btnBedehiHayeGheirejari;
        private ObvaVo.Windows.Forms.Button btnBedehiHayejari;
        private ObvaVo.Windows.Forms.Button btnDarayeGheireHayejari;
        private ObvaVo.Windows.Forms.Button btnDarayeHayeJari;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel panel2;
        private Telerik.WinControls.UI.RadGridView grdMoein;
        private ObvaVo.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel3;
        private Telerik.WinControls.UI.RadGridView grdTafzil2;
        private ObvaVo.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel4;
        private Telerik.WinControls.UI.RadGridView grdTafzil1;
        private ObvaVo.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel5;
        private Telerik.WinControls.UI.RadGridView grdTafzil3;
        private ObvaVo.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel pnlCodTafzil1;
        private ObvaVo.Windows.Forms.TextBox txtTafzil1Cod;
        private ObvaVo.Windows.Forms.Label label6;
        private System.Windows.Forms.Panel pnlCodMoein;
        private ObvaVo.Windows.Forms.TextBox txtMoeinCod;
        private ObvaVo.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel pnlCodKol;
        private ObvaVo.Windows.Forms.TextBox txtKolCod;
        private ObvaVo.Windows.Forms.Label label9;
        private System.Windows.Forms.Panel pnlCodTafzil6;
        private ObvaVo.Windows.Forms.TextBox txtTafzil6Cod;
        private ObvaVo.Windows.Forms.Label label12;
        private System.Windows.Forms.Panel pnlCodTafzil5;
        private ObvaVo.Windows.Forms.TextBox txtTafzil5Cod;
        private ObvaVo.Windows.Forms.Label label11;
        private System.Windows.Forms.Panel pnlCodTafzil4;
        private ObvaVo.Windows.Forms.TextBox txtTafzil4Cod;
        private ObvaVo.Windows.Forms.Label label10;
        private System.Windows.Forms.Panel pnlCodTafzil3;
        private ObvaVo.Windows.Forms.TextBox txtTafzil3Cod;
        private ObvaVo.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel pnlCodTafzil2;
        private ObvaVo.Windows.Forms.TextBox txtTafzil2Cod;
        private ObvaVo.Windows.Forms.Label label7;
        private ObvaVo.Windows.Forms.Button btnCancel;
        private ObvaVo.Windows.Forms.Button btnOk;

        /// <summary>
        /// Disposes the designer's component container, which owns the image list, buttons and
        /// header panels, then defers to the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the header with the title and search box, and a left panel of nine category
        /// buttons tagged "1" to "9", all wired to one click handler. It adds four read-only grids
        /// whose identical six columns carry the names the fill methods write. A bottom group holds
        /// the code boxes, with the level 4 to 6 panels hidden at start. Double-click handlers are
        /// wired only for grdMoein, grdTafzil1 and grdTafzil2.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSelectAccount));
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn5 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn6 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn7 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn8 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn9 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn10 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn11 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn12 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn13 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn14 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn15 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn16 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn17 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn18 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn19 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn20 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn21 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn22 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn23 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn24 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlMaincoding = new System.Windows.Forms.Panel();
            this.btnHesabeEntezami = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnBahayeTamamShode = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnHazine = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnDaramad = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnHoghogheSahebaneSaham = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnBedehiHayeGheirejari = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnBedehiHayejari = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnDarayeGheireHayejari = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnDarayeHayeJari = new ObvaVo.Windows.Forms.Button(this.components);
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.grdMoein = new Telerik.WinControls.UI.RadGridView();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.grdTafzil2 = new Telerik.WinControls.UI.RadGridView();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.grdTafzil1 = new Telerik.WinControls.UI.RadGridView();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.grdTafzil3 = new Telerik.WinControls.UI.RadGridView();
            this.label4 = new ObvaVo.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnCancel = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnOk = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlCodTafzil6 = new System.Windows.Forms.Panel();
            this.txtTafzil6Cod = new ObvaVo.Windows.Forms.TextBox();
            this.label12 = new ObvaVo.Windows.Forms.Label();
            this.pnlCodTafzil5 = new System.Windows.Forms.Panel();
            this.txtTafzil5Cod = new ObvaVo.Windows.Forms.TextBox();
            this.label11 = new ObvaVo.Windows.Forms.Label();
            this.pnlCodTafzil4 = new System.Windows.Forms.Panel();
            this.txtTafzil4Cod = new ObvaVo.Windows.Forms.TextBox();
            this.label10 = new ObvaVo.Windows.Forms.Label();
            this.pnlCodTafzil3 = new System.Windows.Forms.Panel();
            this.txtTafzil3Cod = new ObvaVo.Windows.Forms.TextBox();
            this.label8 = new ObvaVo.Windows.Forms.Label();
            this.pnlCodTafzil2 = new System.Windows.Forms.Panel();
            this.txtTafzil2Cod = new ObvaVo.Windows.Forms.TextBox();
            this.label7 = new ObvaVo.Windows.Forms.Label();
            this.pnlCodTafzil1 = new System.Windows.Forms.Panel();
            this.txtTafzil1Cod = new ObvaVo.Windows.Forms.TextBox();
            this.label6 = new ObvaVo.Windows.Forms.Label();
            this.pnlCodMoein = new System.Windows.Forms.Panel();
            this.txtMoeinCod = new ObvaVo.Windows.Forms.TextBox();
            this.label5 = new ObvaVo.Windows.Forms.Label();
            this.pnlCodKol = new System.Windows.Forms.Panel();
            this.txtKolCod = new ObvaVo.Windows.Forms.TextBox();
            this.label9 = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.btnSearchCustomer = new ObvaVo.Windows.Forms.Button(this.components);
            this.txtSearch = new ObvaVo.Windows.Forms.TextBox();
            this.lblTitel = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlMaincoding.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdMoein)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdMoein.MasterTemplate)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdTafzil2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdTafzil2.MasterTemplate)).BeginInit();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdTafzil1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdTafzil1.MasterTemplate)).BeginInit();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdTafzil3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdTafzil3.MasterTemplate)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.pnlCodTafzil6.SuspendLayout();
            this.pnlCodTafzil5.SuspendLayout();
            this.pnlCodTafzil4.SuspendLayout();
            this.pnlCodTafzil3.SuspendLayout();
            this.pnlCodTafzil2.SuspendLayout();
            this.pnlCodTafzil1.SuspendLayout();
            this.pnlCodMoein.SuspendLayout();
            this.pnlCodKol.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Number-1-icon.png");
            this.imageList1.Images.SetKeyName(1, "Number-2-icon.png");
            this.imageList1.Images.SetKeyName(2, "Number-3-icon.png");
            this.imageList1.Images.SetKeyName(3, "Number-4-icon.png");
            this.imageList1.Images.SetKeyName(4, "Number-5-icon.png");
            this.imageList1.Images.SetKeyName(5, "Number-6-icon.png");
            this.imageList1.Images.SetKeyName(6, "Number-7-icon.png");
            this.imageList1.Images.SetKeyName(7, "Number-8-icon.png");
            this.imageList1.Images.SetKeyName(8, "Number-9-icon.png");
            // 
            // panelHeaderFooterBody3
            // 
            this.panelHeaderFooterBody3.Controls.Add(this.splitContainer1);
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 44);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(1101, 596);
            this.panelHeaderFooterBody3.TabIndex = 4;
            this.panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Body;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            this.splitContainer1.Panel1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.splitContainer1.Panel2.Controls.Add(this.flowLayoutPanel1);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox1);
            this.splitContainer1.Panel2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.splitContainer1.Size = new System.Drawing.Size(1101, 596);
            this.splitContainer1.SplitterDistance = 187;
            this.splitContainer1.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.pnlMaincoding);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(187, 596);
            this.panel1.TabIndex = 1;
            // 
            // pnlMaincoding
            // 
            this.pnlMaincoding.Controls.Add(this.btnHesabeEntezami);
            this.pnlMaincoding.Controls.Add(this.btnBahayeTamamShode);
            this.pnlMaincoding.Controls.Add(this.btnHazine);
            this.pnlMaincoding.Controls.Add(this.btnDaramad);
            this.pnlMaincoding.Controls.Add(this.btnHoghogheSahebaneSaham);
            this.pnlMaincoding.Controls.Add(this.btnBedehiHayeGheirejari);
            this.pnlMaincoding.Controls.Add(this.btnBedehiHayejari);
            this.pnlMaincoding.Controls.Add(this.btnDarayeGheireHayejari);
            this.pnlMaincoding.Controls.Add(this.btnDarayeHayeJari);
            this.pnlMaincoding.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMaincoding.Location = new System.Drawing.Point(0, 0);
            this.pnlMaincoding.Name = "pnlMaincoding";
            this.pnlMaincoding.Size = new System.Drawing.Size(185, 594);
            this.pnlMaincoding.TabIndex = 9;
            // 
            // btnHesabeEntezami
            // 
            this.btnHesabeEntezami.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnHesabeEntezami.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnHesabeEntezami.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnHesabeEntezami.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnHesabeEntezami.FlatAppearance.BorderSize = 0;
            this.btnHesabeEntezami.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHesabeEntezami.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnHesabeEntezami.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnHesabeEntezami.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnHesabeEntezami.Image_On_Focuse = null;
            this.btnHesabeEntezami.Image_On_Lost_Focuse = null;
            this.btnHesabeEntezami.Location = new System.Drawing.Point(0, 440);
            this.btnHesabeEntezami.Name = "btnHesabeEntezami";
            this.btnHesabeEntezami.Size = new System.Drawing.Size(185, 55);
            this.btnHesabeEntezami.TabIndex = 44;
            this.btnHesabeEntezami.Tag = "9";
            this.btnHesabeEntezami.Text = "حساب های انتظامی";
            this.btnHesabeEntezami.UseVisualStyleBackColor = true;
            this.btnHesabeEntezami.Click += new System.EventHandler(this.btnDarayeHayeJari_Click);
            // 
            // btnBahayeTamamShode
            // 
            this.btnBahayeTamamShode.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnBahayeTamamShode.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnBahayeTamamShode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBahayeTamamShode.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnBahayeTamamShode.FlatAppearance.BorderSize = 0;
            this.btnBahayeTamamShode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBahayeTamamShode.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnBahayeTamamShode.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnBahayeTamamShode.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnBahayeTamamShode.Image_On_Focuse = null;
            this.btnBahayeTamamShode.Image_On_Lost_Focuse = null;
            this.btnBahayeTamamShode.Location = new System.Drawing.Point(0, 385);
            this.btnBahayeTamamShode.Name = "btnBahayeTamamShode";
            this.btnBahayeTamamShode.Size = new System.Drawing.Size(185, 55);
            this.btnBahayeTamamShode.TabIndex = 43;
            this.btnBahayeTamamShode.Tag = "8";
            this.btnBahayeTamamShode.Text = "بهای تمام شده";
            this.btnBahayeTamamShode.UseVisualStyleBackColor = true;
            this.btnBahayeTamamShode.Click += new System.EventHandler(this.btnDarayeHayeJari_Click);
            // 
            // btnHazine
            // 
            this.btnHazine.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnHazine.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnHazine.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnHazine.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnHazine.FlatAppearance.BorderSize = 0;
            this.btnHazine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHazine.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnHazine.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnHazine.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnHazine.Image_On_Focuse = null;
            this.btnHazine.Image_On_Lost_Focuse = null;
            this.btnHazine.Location = new System.Drawing.Point(0, 330);
            this.btnHazine.Name = "btnHazine";
            this.btnHazine.Size = new System.Drawing.Size(185, 55);
            this.btnHazine.TabIndex = 42;
            this.btnHazine.Tag = "7";
            this.btnHazine.Text = "هزینه";
            this.btnHazine.UseVisualStyleBackColor = true;
            this.btnHazine.Click += new System.EventHandler(this.btnDarayeHayeJari_Click);
            // 
            // btnDaramad
            // 
            this.btnDaramad.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDaramad.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDaramad.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDaramad.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnDaramad.FlatAppearance.BorderSize = 0;
            this.btnDaramad.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDaramad.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnDaramad.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDaramad.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDaramad.Image_On_Focuse = null;
            this.btnDaramad.Image_On_Lost_Focuse = null;
            this.btnDaramad.Location = new System.Drawing.Point(0, 275);
            this.btnDaramad.Name = "btnDaramad";
            this.btnDaramad.Size = new System.Drawing.Size(185, 55);
            this.btnDaramad.TabIndex = 39;
            this.btnDaramad.Tag = "6";
            this.btnDaramad.Text = "درآمد";
            this.btnDaramad.UseVisualStyleBackColor = true;
            this.btnDaramad.Click += new System.EventHandler(this.btnDarayeHayeJari_Click);
            // 
            // btnHoghogheSahebaneSaham
            // 
            this.btnHoghogheSahebaneSaham.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnHoghogheSahebaneSaham.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnHoghogheSahebaneSaham.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnHoghogheSahebaneSaham.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnHoghogheSahebaneSaham.FlatAppearance.BorderSize = 0;
            this.btnHoghogheSahebaneSaham.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHoghogheSahebaneSaham.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnHoghogheSahebaneSaham.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnHoghogheSahebaneSaham.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnHoghogheSahebaneSaham.Image_On_Focuse = null;
            this.btnHoghogheSahebaneSaham.Image_On_Lost_Focuse = null;
            this.btnHoghogheSahebaneSaham.Location = new System.Drawing.Point(0, 220);
            this.btnHoghogheSahebaneSaham.Name = "btnHoghogheSahebaneSaham";
            this.btnHoghogheSahebaneSaham.Size = new System.Drawing.Size(185, 55);
            this.btnHoghogheSahebaneSaham.TabIndex = 30;
            this.btnHoghogheSahebaneSaham.Tag = "5";
            this.btnHoghogheSahebaneSaham.Text = "حقوق صاحبان سهام";
            this.btnHoghogheSahebaneSaham.UseVisualStyleBackColor = true;
            this.btnHoghogheSahebaneSaham.Click += new System.EventHandler(this.btnDarayeHayeJari_Click);
            // 
            // btnBedehiHayeGheirejari
            // 
            this.btnBedehiHayeGheirejari.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnBedehiHayeGheirejari.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnBedehiHayeGheirejari.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBedehiHayeGheirejari.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnBedehiHayeGheirejari.FlatAppearance.BorderSize = 0;
            this.btnBedehiHayeGheirejari.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBedehiHayeGheirejari.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnBedehiHayeGheirejari.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnBedehiHayeGheirejari.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnBedehiHayeGheirejari.Image_On_Focuse = null;
            this.btnBedehiHayeGheirejari.Image_On_Lost_Focuse = null;
            this.btnBedehiHayeGheirejari.Location = new System.Drawing.Point(0, 165);
            this.btnBedehiHayeGheirejari.Name = "btnBedehiHayeGheirejari";
            this.btnBedehiHayeGheirejari.Size = new System.Drawing.Size(185, 55);
            this.btnBedehiHayeGheirejari.TabIndex = 24;
            this.btnBedehiHayeGheirejari.Tag = "4";
            this.btnBedehiHayeGheirejari.Text = "بدهی های غیر جاری";
            this.btnBedehiHayeGheirejari.UseVisualStyleBackColor = true;
            this.btnBedehiHayeGheirejari.Click += new System.EventHandler(this.btnDarayeHayeJari_Click);
            // 
            // btnBedehiHayejari
            // 
            this.btnBedehiHayejari.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnBedehiHayejari.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnBedehiHayejari.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBedehiHayejari.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnBedehiHayejari.FlatAppearance.BorderSize = 0;
            this.btnBedehiHayejari.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBedehiHayejari.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnBedehiHayejari.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnBedehiHayejari.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnBedehiHayejari.Image_On_Focuse = null;
            this.btnBedehiHayejari.Image_On_Lost_Focuse = null;
            this.btnBedehiHayejari.Location = new System.Drawing.Point(0, 110);
            this.btnBedehiHayejari.Name = "btnBedehiHayejari";
            this.btnBedehiHayejari.Size = new System.Drawing.Size(185, 55);
            this.btnBedehiHayejari.TabIndex = 17;
            this.btnBedehiHayejari.Tag = "3";
            this.btnBedehiHayejari.Text = "بدهی های جاری";
            this.btnBedehiHayejari.UseVisualStyleBackColor = true;
            this.btnBedehiHayejari.Click += new System.EventHandler(this.btnDarayeHayeJari_Click);
            // 
            // btnDarayeGheireHayejari
            // 
            this.btnDarayeGheireHayejari.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDarayeGheireHayejari.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDarayeGheireHayejari.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDarayeGheireHayejari.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnDarayeGheireHayejari.FlatAppearance.BorderSize = 0;
            this.btnDarayeGheireHayejari.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDarayeGheireHayejari.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnDarayeGheireHayejari.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDarayeGheireHayejari.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDarayeGheireHayejari.Image_On_Focuse = null;
            this.btnDarayeGheireHayejari.Image_On_Lost_Focuse = null;
            this.btnDarayeGheireHayejari.Location = new System.Drawing.Point(0, 55);
            this.btnDarayeGheireHayejari.Name = "btnDarayeGheireHayejari";
            this.btnDarayeGheireHayejari.Size = new System.Drawing.Size(185, 55);
            this.btnDarayeGheireHayejari.TabIndex = 9;
            this.btnDarayeGheireHayejari.Tag = "2";
            this.btnDarayeGheireHayejari.Text = "دارایی های غیر جاری";
            this.btnDarayeGheireHayejari.UseVisualStyleBackColor = true;
            this.btnDarayeGheireHayejari.Click += new System.EventHandler(this.btnDarayeHayeJari_Click);
            // 
            // btnDarayeHayeJari
            // 
            this.btnDarayeHayeJari.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDarayeHayeJari.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDarayeHayeJari.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDarayeHayeJari.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnDarayeHayeJari.FlatAppearance.BorderSize = 0;
            this.btnDarayeHayeJari.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDarayeHayeJari.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnDarayeHayeJari.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDarayeHayeJari.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDarayeHayeJari.Image_On_Focuse = null;
            this.btnDarayeHayeJari.Image_On_Lost_Focuse = null;
            this.btnDarayeHayeJari.Location = new System.Drawing.Point(0, 0);
            this.btnDarayeHayeJari.Name = "btnDarayeHayeJari";
            this.btnDarayeHayeJari.Size = new System.Drawing.Size(185, 55);
            this.btnDarayeHayeJari.TabIndex = 0;
            this.btnDarayeHayeJari.Tag = "1";
            this.btnDarayeHayeJari.Text = "دارایی های جاری";
            this.btnDarayeHayeJari.UseVisualStyleBackColor = true;
            this.btnDarayeHayeJari.Click += new System.EventHandler(this.btnDarayeHayeJari_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.panel2);
            this.flowLayoutPanel1.Controls.Add(this.panel3);
            this.flowLayoutPanel1.Controls.Add(this.panel4);
            this.flowLayoutPanel1.Controls.Add(this.panel5);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(910, 502);
            this.flowLayoutPanel1.TabIndex = 16;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.grdMoein);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Location = new System.Drawing.Point(458, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(449, 243);
            this.panel2.TabIndex = 13;
            // 
            // grdMoein
            // 
            this.grdMoein.AutoSizeRows = true;
            this.grdMoein.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdMoein.Font = new System.Drawing.Font("2  Nazanin", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.grdMoein.Location = new System.Drawing.Point(0, 25);
            this.grdMoein.MasterTemplate.AllowAddNewRow = false;
            this.grdMoein.MasterTemplate.AllowDeleteRow = false;
            this.grdMoein.MasterTemplate.AllowEditRow = false;
            this.grdMoein.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.HeaderText = "CustomerID";
            gridViewTextBoxColumn1.IsVisible = false;
            gridViewTextBoxColumn1.Name = "clmAccID";
            gridViewTextBoxColumn2.HeaderText = "کد سر گروه";
            gridViewTextBoxColumn2.Name = "clmGroupCode";
            gridViewTextBoxColumn2.Width = 45;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.HeaderText = "کد حساب";
            gridViewTextBoxColumn3.Name = "clmAccCode";
            gridViewTextBoxColumn3.Width = 55;
            gridViewTextBoxColumn3.WrapText = true;
            gridViewTextBoxColumn4.HeaderText = "نام حساب";
            gridViewTextBoxColumn4.Name = "clmAccName";
            gridViewTextBoxColumn4.Width = 120;
            gridViewTextBoxColumn4.WrapText = true;
            gridViewTextBoxColumn5.FieldName = "ParentName";
            gridViewTextBoxColumn5.HeaderText = "گروه حساب";
            gridViewTextBoxColumn5.Name = "clmGroupName";
            gridViewTextBoxColumn5.Width = 120;
            gridViewTextBoxColumn5.WrapText = true;
            gridViewTextBoxColumn6.HeaderText = "شرح حساب";
            gridViewTextBoxColumn6.Name = "clmAccDescription";
            gridViewTextBoxColumn6.Width = 93;
            gridViewTextBoxColumn6.WrapText = true;
            this.grdMoein.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2,
            gridViewTextBoxColumn3,
            gridViewTextBoxColumn4,
            gridViewTextBoxColumn5,
            gridViewTextBoxColumn6});
            this.grdMoein.MasterTemplate.EnableFiltering = true;
            this.grdMoein.MasterTemplate.EnableGrouping = false;
            this.grdMoein.Name = "grdMoein";
            this.grdMoein.Size = new System.Drawing.Size(449, 218);
            this.grdMoein.TabIndex = 12;
            this.grdMoein.Text = "radGridView1";
            this.grdMoein.CellClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdMoein_CellClick);
            this.grdMoein.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdMoein_CellDoubleClick);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("2  Titr", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(449, 25);
            this.label1.TabIndex = 1;
            this.label1.Text = "معین";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.UseCompatibleTextRendering = true;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.grdTafzil2);
            this.panel3.Controls.Add(this.label2);
            this.panel3.Location = new System.Drawing.Point(3, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(449, 243);
            this.panel3.TabIndex = 14;
            // 
            // grdTafzil2
            // 
            this.grdTafzil2.AutoSizeRows = true;
            this.grdTafzil2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdTafzil2.Font = new System.Drawing.Font("2  Nazanin", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.grdTafzil2.Location = new System.Drawing.Point(0, 25);
            this.grdTafzil2.MasterTemplate.AllowAddNewRow = false;
            this.grdTafzil2.MasterTemplate.AllowDeleteRow = false;
            this.grdTafzil2.MasterTemplate.AllowEditRow = false;
            this.grdTafzil2.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn7.HeaderText = "CustomerID";
            gridViewTextBoxColumn7.IsVisible = false;
            gridViewTextBoxColumn7.Name = "clmAccID";
            gridViewTextBoxColumn8.HeaderText = "کد سر گروه";
            gridViewTextBoxColumn8.Name = "clmGroupCode";
            gridViewTextBoxColumn8.Width = 45;
            gridViewTextBoxColumn8.WrapText = true;
            gridViewTextBoxColumn9.HeaderText = "کد حساب";
            gridViewTextBoxColumn9.Name = "clmAccCode";
            gridViewTextBoxColumn9.Width = 55;
            gridViewTextBoxColumn9.WrapText = true;
            gridViewTextBoxColumn10.HeaderText = "نام حساب";
            gridViewTextBoxColumn10.Name = "clmAccName";
            gridViewTextBoxColumn10.Width = 120;
            gridViewTextBoxColumn10.WrapText = true;
            gridViewTextBoxColumn11.FieldName = "ParentName";
            gridViewTextBoxColumn11.HeaderText = "گروه حساب";
            gridViewTextBoxColumn11.Name = "clmGroupName";
            gridViewTextBoxColumn11.Width = 120;
            gridViewTextBoxColumn11.WrapText = true;
            gridViewTextBoxColumn12.HeaderText = "شرح حساب";
            gridViewTextBoxColumn12.Name = "clmAccDescription";
            gridViewTextBoxColumn12.Width = 93;
            gridViewTextBoxColumn12.WrapText = true;
            this.grdTafzil2.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn7,
            gridViewTextBoxColumn8,
            gridViewTextBoxColumn9,
            gridViewTextBoxColumn10,
            gridViewTextBoxColumn11,
            gridViewTextBoxColumn12});
            this.grdTafzil2.MasterTemplate.EnableFiltering = true;
            this.grdTafzil2.MasterTemplate.EnableGrouping = false;
            this.grdTafzil2.Name = "grdTafzil2";
            this.grdTafzil2.Size = new System.Drawing.Size(449, 218);
            this.grdTafzil2.TabIndex = 12;
            this.grdTafzil2.Text = "radGridView2";
            this.grdTafzil2.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdTafzil2_CellDoubleClick);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Font = new System.Drawing.Font("2  Titr", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(449, 25);
            this.label2.TabIndex = 1;
            this.label2.Text = "تفضیل سطح 2";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.UseCompatibleTextRendering = true;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.grdTafzil1);
            this.panel4.Controls.Add(this.label3);
            this.panel4.Location = new System.Drawing.Point(458, 252);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(449, 243);
            this.panel4.TabIndex = 15;
            // 
            // grdTafzil1
            // 
            this.grdTafzil1.AutoSizeRows = true;
            this.grdTafzil1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdTafzil1.Font = new System.Drawing.Font("2  Nazanin", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.grdTafzil1.Location = new System.Drawing.Point(0, 25);
            this.grdTafzil1.MasterTemplate.AllowAddNewRow = false;
            this.grdTafzil1.MasterTemplate.AllowDeleteRow = false;
            this.grdTafzil1.MasterTemplate.AllowEditRow = false;
            this.grdTafzil1.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn13.HeaderText = "CustomerID";
            gridViewTextBoxColumn13.IsVisible = false;
            gridViewTextBoxColumn13.Name = "clmAccID";
            gridViewTextBoxColumn14.HeaderText = "کد سر گروه";
            gridViewTextBoxColumn14.Name = "clmGroupCode";
            gridViewTextBoxColumn14.Width = 45;
            gridViewTextBoxColumn14.WrapText = true;
            gridViewTextBoxColumn15.HeaderText = "کد حساب";
            gridViewTextBoxColumn15.Name = "clmAccCode";
            gridViewTextBoxColumn15.Width = 55;
            gridViewTextBoxColumn15.WrapText = true;
            gridViewTextBoxColumn16.HeaderText = "نام حساب";
            gridViewTextBoxColumn16.Name = "clmAccName";
            gridViewTextBoxColumn16.Width = 120;
            gridViewTextBoxColumn16.WrapText = true;
            gridViewTextBoxColumn17.FieldName = "ParentName";
            gridViewTextBoxColumn17.HeaderText = "گروه حساب";
            gridViewTextBoxColumn17.Name = "clmGroupName";
            gridViewTextBoxColumn17.Width = 120;
            gridViewTextBoxColumn17.WrapText = true;
            gridViewTextBoxColumn18.HeaderText = "شرح حساب";
            gridViewTextBoxColumn18.Name = "clmAccDescription";
            gridViewTextBoxColumn18.Width = 93;
            gridViewTextBoxColumn18.WrapText = true;
            this.grdTafzil1.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn13,
            gridViewTextBoxColumn14,
            gridViewTextBoxColumn15,
            gridViewTextBoxColumn16,
            gridViewTextBoxColumn17,
            gridViewTextBoxColumn18});
            this.grdTafzil1.MasterTemplate.EnableFiltering = true;
            this.grdTafzil1.MasterTemplate.EnableGrouping = false;
            this.grdTafzil1.Name = "grdTafzil1";
            this.grdTafzil1.Size = new System.Drawing.Size(449, 218);
            this.grdTafzil1.TabIndex = 12;
            this.grdTafzil1.Text = "radGridView3";
            this.grdTafzil1.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdTafzil1_CellDoubleClick);
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Dock = System.Windows.Forms.DockStyle.Top;
            this.label3.Font = new System.Drawing.Font("2  Titr", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            this.label3.Location = new System.Drawing.Point(0, 0);
            this.label3.Name = "label3";
            this.label3.Opacity = 0;
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(449, 25);
            this.label3.TabIndex = 1;
            this.label3.Text = "تفضیل سطح 1";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label3.UseCompatibleTextRendering = true;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.grdTafzil3);
            this.panel5.Controls.Add(this.label4);
            this.panel5.Location = new System.Drawing.Point(3, 252);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(449, 243);
            this.panel5.TabIndex = 16;
            // 
            // grdTafzil3
            // 
            this.grdTafzil3.AutoSizeRows = true;
            this.grdTafzil3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdTafzil3.Font = new System.Drawing.Font("2  Nazanin", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.grdTafzil3.Location = new System.Drawing.Point(0, 25);
            this.grdTafzil3.MasterTemplate.AllowAddNewRow = false;
            this.grdTafzil3.MasterTemplate.AllowDeleteRow = false;
            this.grdTafzil3.MasterTemplate.AllowEditRow = false;
            this.grdTafzil3.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn19.HeaderText = "CustomerID";
            gridViewTextBoxColumn19.IsVisible = false;
            gridViewTextBoxColumn19.Name = "clmAccID";
            gridViewTextBoxColumn20.HeaderText = "کد سر گروه";
            gridViewTextBoxColumn20.Name = "clmGroupCode";
            gridViewTextBoxColumn20.Width = 45;
            gridViewTextBoxColumn20.WrapText = true;
            gridViewTextBoxColumn21.HeaderText = "کد حساب";
            gridViewTextBoxColumn21.Name = "clmAccCode";
            gridViewTextBoxColumn21.Width = 55;
            gridViewTextBoxColumn21.WrapText = true;
            gridViewTextBoxColumn22.HeaderText = "نام حساب";
            gridViewTextBoxColumn22.Name = "clmAccName";
            gridViewTextBoxColumn22.Width = 120;
            gridViewTextBoxColumn22.WrapText = true;
            gridViewTextBoxColumn23.FieldName = "ParentName";
            gridViewTextBoxColumn23.HeaderText = "گروه حساب";
            gridViewTextBoxColumn23.Name = "clmGroupName";
            gridViewTextBoxColumn23.Width = 120;
            gridViewTextBoxColumn23.WrapText = true;
            gridViewTextBoxColumn24.HeaderText = "شرح حساب";
            gridViewTextBoxColumn24.Name = "clmAccDescription";
            gridViewTextBoxColumn24.Width = 93;
            gridViewTextBoxColumn24.WrapText = true;
            this.grdTafzil3.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn19,
            gridViewTextBoxColumn20,
            gridViewTextBoxColumn21,
            gridViewTextBoxColumn22,
            gridViewTextBoxColumn23,
            gridViewTextBoxColumn24});
            this.grdTafzil3.MasterTemplate.EnableFiltering = true;
            this.grdTafzil3.MasterTemplate.EnableGrouping = false;
            this.grdTafzil3.Name = "grdTafzil3";
            this.grdTafzil3.Size = new System.Drawing.Size(449, 218);
            this.grdTafzil3.TabIndex = 12;
            this.grdTafzil3.Text = "radGridView4";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Dock = System.Windows.Forms.DockStyle.Top;
            this.label4.Font = new System.Drawing.Font("2  Titr", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            this.label4.Location = new System.Drawing.Point(0, 0);
            this.label4.Name = "label4";
            this.label4.Opacity = 0;
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label4.Size = new System.Drawing.Size(449, 25);
            this.label4.TabIndex = 1;
            this.label4.Text = "تفضیل سطح 3";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label4.UseCompatibleTextRendering = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnCancel);
            this.groupBox1.Controls.Add(this.btnOk);
            this.groupBox1.Controls.Add(this.pnlCodTafzil6);
            this.groupBox1.Controls.Add(this.pnlCodTafzil5);
            this.groupBox1.Controls.Add(this.pnlCodTafzil4);
            this.groupBox1.Controls.Add(this.pnlCodTafzil3);
            this.groupBox1.Controls.Add(this.pnlCodTafzil2);
            this.groupBox1.Controls.Add(this.pnlCodTafzil1);
            this.groupBox1.Controls.Add(this.pnlCodMoein);
            this.groupBox1.Controls.Add(this.pnlCodKol);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox1.Location = new System.Drawing.Point(0, 502);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(910, 94);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "انتخاب حساب بوسیله کدینگ";
            // 
            // btnCancel
            // 
            this.btnCancel.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancel.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnCancel.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancel.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancel.Image_On_Focuse = null;
            this.btnCancel.Image_On_Lost_Focuse = null;
            this.btnCancel.Location = new System.Drawing.Point(-1, 23);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 68);
            this.btnCancel.TabIndex = 20;
            this.btnCancel.Text = "منصرف";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOk.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnOk.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnOk.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Image_On_Focuse = null;
            this.btnOk.Image_On_Lost_Focuse = null;
            this.btnOk.Location = new System.Drawing.Point(71, 23);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(72, 68);
            this.btnOk.TabIndex = 18;
            this.btnOk.Text = "انتخاب";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // pnlCodTafzil6
            // 
            this.pnlCodTafzil6.Controls.Add(this.txtTafzil6Cod);
            this.pnlCodTafzil6.Controls.Add(this.label12);
            this.pnlCodTafzil6.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlCodTafzil6.Location = new System.Drawing.Point(143, 23);
            this.pnlCodTafzil6.Name = "pnlCodTafzil6";
            this.pnlCodTafzil6.Size = new System.Drawing.Size(108, 68);
            this.pnlCodTafzil6.TabIndex = 17;
            this.pnlCodTafzil6.Visible = false;
            // 
            // txtTafzil6Cod
            // 
            this.txtTafzil6Cod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtTafzil6Cod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtTafzil6Cod.DisableCopyAndPaste = false;
            this.txtTafzil6Cod.DisablePasteString = false;
            this.txtTafzil6Cod.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.txtTafzil6Cod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtTafzil6Cod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtTafzil6Cod.Is_Require = false;
            this.txtTafzil6Cod.Location = new System.Drawing.Point(4, 30);
            this.txtTafzil6Cod.Name = "txtTafzil6Cod";
            this.txtTafzil6Cod.NullableText = "";
            this.txtTafzil6Cod.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtTafzil6Cod.Size = new System.Drawing.Size(98, 23);
            this.txtTafzil6Cod.TabIndex = 9;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.BackColor = System.Drawing.Color.Transparent;
            this.label12.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.label12.Location = new System.Drawing.Point(4, 6);
            this.label12.Name = "label12";
            this.label12.Opacity = 0;
            this.label12.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label12.Size = new System.Drawing.Size(98, 16);
            this.label12.TabIndex = 8;
            this.label12.Text = "تفضیل سطح 6 :";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlCodTafzil5
            // 
            this.pnlCodTafzil5.Controls.Add(this.txtTafzil5Cod);
            this.pnlCodTafzil5.Controls.Add(this.label11);
            this.pnlCodTafzil5.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlCodTafzil5.Location = new System.Drawing.Point(251, 23);
            this.pnlCodTafzil5.Name = "pnlCodTafzil5";
            this.pnlCodTafzil5.Size = new System.Drawing.Size(108, 68);
            this.pnlCodTafzil5.TabIndex = 16;
            this.pnlCodTafzil5.Visible = false;
            // 
            // txtTafzil5Cod
            // 
            this.txtTafzil5Cod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtTafzil5Cod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtTafzil5Cod.DisableCopyAndPaste = false;
            this.txtTafzil5Cod.DisablePasteString = false;
            this.txtTafzil5Cod.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.txtTafzil5Cod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtTafzil5Cod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtTafzil5Cod.Is_Require = false;
            this.txtTafzil5Cod.Location = new System.Drawing.Point(4, 30);
            this.txtTafzil5Cod.Name = "txtTafzil5Cod";
            this.txtTafzil5Cod.NullableText = "";
            this.txtTafzil5Cod.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtTafzil5Cod.Size = new System.Drawing.Size(98, 23);
            this.txtTafzil5Cod.TabIndex = 9;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.label11.Location = new System.Drawing.Point(4, 6);
            this.label11.Name = "label11";
            this.label11.Opacity = 0;
            this.label11.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label11.Size = new System.Drawing.Size(98, 16);
            this.label11.TabIndex = 8;
            this.label11.Text = "تفضیل سطح 5 :";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlCodTafzil4
            // 
            this.pnlCodTafzil4.Controls.Add(this.txtTafzil4Cod);
            this.pnlCodTafzil4.Controls.Add(this.label10);
            this.pnlCodTafzil4.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlCodTafzil4.Location = new System.Drawing.Point(359, 23);
            this.pnlCodTafzil4.Name = "pnlCodTafzil4";
            this.pnlCodTafzil4.Size = new System.Drawing.Size(108, 68);
            this.pnlCodTafzil4.TabIndex = 15;
            this.pnlCodTafzil4.Visible = false;
            // 
            // txtTafzil4Cod
            // 
            this.txtTafzil4Cod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtTafzil4Cod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtTafzil4Cod.DisableCopyAndPaste = false;
            this.txtTafzil4Cod.DisablePasteString = false;
            this.txtTafzil4Cod.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.txtTafzil4Cod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtTafzil4Cod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtTafzil4Cod.Is_Require = false;
            this.txtTafzil4Cod.Location = new System.Drawing.Point(4, 30);
            this.txtTafzil4Cod.Name = "txtTafzil4Cod";
            this.txtTafzil4Cod.NullableText = "";
            this.txtTafzil4Cod.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtTafzil4Cod.Size = new System.Drawing.Size(98, 23);
            this.txtTafzil4Cod.TabIndex = 9;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.label10.Location = new System.Drawing.Point(4, 6);
            this.label10.Name = "label10";
            this.label10.Opacity = 0;
            this.label10.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label10.Size = new System.Drawing.Size(98, 16);
            this.label10.TabIndex = 8;
            this.label10.Text = "تفضیل سطح 4 :";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlCodTafzil3
            // 
            this.pnlCodTafzil3.Controls.Add(this.txtTafzil3Cod);
            this.pnlCodTafzil3.Controls.Add(this.label8);
            this.pnlCodTafzil3.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlCodTafzil3.Location = new System.Drawing.Point(467, 23);
            this.pnlCodTafzil3.Name = "pnlCodTafzil3";
            this.pnlCodTafzil3.Size = new System.Drawing.Size(108, 68);
            this.pnlCodTafzil3.TabIndex = 14;
            // 
            // txtTafzil3Cod
            // 
            this.txtTafzil3Cod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtTafzil3Cod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtTafzil3Cod.DisableCopyAndPaste = false;
            this.txtTafzil3Cod.DisablePasteString = false;
            this.txtTafzil3Cod.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.txtTafzil3Cod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtTafzil3Cod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtTafzil3Cod.Is_Require = false;
            this.txtTafzil3Cod.Location = new System.Drawing.Point(4, 30);
            this.txtTafzil3Cod.Name = "txtTafzil3Cod";
            this.txtTafzil3Cod.NullableText = "";
            this.txtTafzil3Cod.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtTafzil3Cod.Size = new System.Drawing.Size(98, 23);
            this.txtTafzil3Cod.TabIndex = 9;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.label8.Location = new System.Drawing.Point(4, 6);
            this.label8.Name = "label8";
            this.label8.Opacity = 0;
            this.label8.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label8.Size = new System.Drawing.Size(98, 16);
            this.label8.TabIndex = 8;
            this.label8.Text = "تفضیل سطح 3 :";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlCodTafzil2
            // 
            this.pnlCodTafzil2.Controls.Add(this.txtTafzil2Cod);
            this.pnlCodTafzil2.Controls.Add(this.label7);
            this.pnlCodTafzil2.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlCodTafzil2.Location = new System.Drawing.Point(575, 23);
            this.pnlCodTafzil2.Name = "pnlCodTafzil2";
            this.pnlCodTafzil2.Size = new System.Drawing.Size(108, 68);
            this.pnlCodTafzil2.TabIndex = 13;
            // 
            // txtTafzil2Cod
            // 
            this.txtTafzil2Cod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtTafzil2Cod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtTafzil2Cod.DisableCopyAndPaste = false;
            this.txtTafzil2Cod.DisablePasteString = false;
            this.txtTafzil2Cod.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.txtTafzil2Cod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtTafzil2Cod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtTafzil2Cod.Is_Require = false;
            this.txtTafzil2Cod.Location = new System.Drawing.Point(4, 30);
            this.txtTafzil2Cod.Name = "txtTafzil2Cod";
            this.txtTafzil2Cod.NullableText = "";
            this.txtTafzil2Cod.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtTafzil2Cod.Size = new System.Drawing.Size(98, 23);
            this.txtTafzil2Cod.TabIndex = 9;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.label7.Location = new System.Drawing.Point(4, 6);
            this.label7.Name = "label7";
            this.label7.Opacity = 0;
            this.label7.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label7.Size = new System.Drawing.Size(98, 16);
            this.label7.TabIndex = 8;
            this.label7.Text = "تفضیل سطح 2 :";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlCodTafzil1
            // 
            this.pnlCodTafzil1.Controls.Add(this.txtTafzil1Cod);
            this.pnlCodTafzil1.Controls.Add(this.label6);
            this.pnlCodTafzil1.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlCodTafzil1.Location = new System.Drawing.Point(683, 23);
            this.pnlCodTafzil1.Name = "pnlCodTafzil1";
            this.pnlCodTafzil1.Size = new System.Drawing.Size(108, 68);
            this.pnlCodTafzil1.TabIndex = 12;
            // 
            // txtTafzil1Cod
            // 
            this.txtTafzil1Cod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtTafzil1Cod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtTafzil1Cod.DisableCopyAndPaste = false;
            this.txtTafzil1Cod.DisablePasteString = false;
            this.txtTafzil1Cod.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.txtTafzil1Cod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtTafzil1Cod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtTafzil1Cod.Is_Require = false;
            this.txtTafzil1Cod.Location = new System.Drawing.Point(4, 30);
            this.txtTafzil1Cod.Name = "txtTafzil1Cod";
            this.txtTafzil1Cod.NullableText = "";
            this.txtTafzil1Cod.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtTafzil1Cod.Size = new System.Drawing.Size(98, 23);
            this.txtTafzil1Cod.TabIndex = 9;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.label6.Location = new System.Drawing.Point(4, 6);
            this.label6.Name = "label6";
            this.label6.Opacity = 0;
            this.label6.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label6.Size = new System.Drawing.Size(98, 16);
            this.label6.TabIndex = 8;
            this.label6.Text = "تفضیل سطح 1 :";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlCodMoein
            // 
            this.pnlCodMoein.Controls.Add(this.txtMoeinCod);
            this.pnlCodMoein.Controls.Add(this.label5);
            this.pnlCodMoein.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlCodMoein.Location = new System.Drawing.Point(791, 23);
            this.pnlCodMoein.Name = "pnlCodMoein";
            this.pnlCodMoein.Size = new System.Drawing.Size(59, 68);
            this.pnlCodMoein.TabIndex = 11;
            // 
            // txtMoeinCod
            // 
            this.txtMoeinCod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtMoeinCod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtMoeinCod.DisableCopyAndPaste = false;
            this.txtMoeinCod.DisablePasteString = false;
            this.txtMoeinCod.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.txtMoeinCod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtMoeinCod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtMoeinCod.Is_Require = false;
            this.txtMoeinCod.Location = new System.Drawing.Point(5, 30);
            this.txtMoeinCod.Name = "txtMoeinCod";
            this.txtMoeinCod.NullableText = "";
            this.txtMoeinCod.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtMoeinCod.Size = new System.Drawing.Size(44, 23);
            this.txtMoeinCod.TabIndex = 9;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.label5.Location = new System.Drawing.Point(5, 6);
            this.label5.Name = "label5";
            this.label5.Opacity = 0;
            this.label5.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label5.Size = new System.Drawing.Size(45, 16);
            this.label5.TabIndex = 8;
            this.label5.Text = "معین :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlCodKol
            // 
            this.pnlCodKol.Controls.Add(this.txtKolCod);
            this.pnlCodKol.Controls.Add(this.label9);
            this.pnlCodKol.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlCodKol.Location = new System.Drawing.Point(850, 23);
            this.pnlCodKol.Name = "pnlCodKol";
            this.pnlCodKol.Size = new System.Drawing.Size(57, 68);
            this.pnlCodKol.TabIndex = 10;
            // 
            // txtKolCod
            // 
            this.txtKolCod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtKolCod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtKolCod.DisableCopyAndPaste = false;
            this.txtKolCod.DisablePasteString = false;
            this.txtKolCod.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.txtKolCod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtKolCod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtKolCod.Is_Require = false;
            this.txtKolCod.Location = new System.Drawing.Point(5, 30);
            this.txtKolCod.MaxLength = 1;
            this.txtKolCod.Name = "txtKolCod";
            this.txtKolCod.NullableText = "";
            this.txtKolCod.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtKolCod.Size = new System.Drawing.Size(44, 23);
            this.txtKolCod.TabIndex = 9;
            this.txtKolCod.Validating += new System.ComponentModel.CancelEventHandler(this.txtKolCod_Validating);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.label9.Location = new System.Drawing.Point(5, 6);
            this.label9.Name = "label9";
            this.label9.Opacity = 0;
            this.label9.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label9.Size = new System.Drawing.Size(49, 16);
            this.label9.TabIndex = 8;
            this.label9.Text = "کد کل :";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.Controls.Add(this.btnSearchCustomer);
            this.panelHeaderFooterBody1.Controls.Add(this.txtSearch);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitel);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(1101, 44);
            this.panelHeaderFooterBody1.TabIndex = 3;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // btnSearchCustomer
            // 
            this.btnSearchCustomer.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSearchCustomer.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSearchCustomer.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSearchCustomer.FlatAppearance.BorderSize = 0;
            this.btnSearchCustomer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSearchCustomer.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSearchCustomer.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSearchCustomer.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSearchCustomer.Image = global::BellaVan.Properties.Resources.Search;
            this.btnSearchCustomer.Image_On_Focuse = null;
            this.btnSearchCustomer.Image_On_Lost_Focuse = null;
            this.btnSearchCustomer.Location = new System.Drawing.Point(19, 12);
            this.btnSearchCustomer.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSearchCustomer.Name = "btnSearchCustomer";
            this.btnSearchCustomer.Size = new System.Drawing.Size(23, 20);
            this.btnSearchCustomer.TabIndex = 3;
            this.btnSearchCustomer.TabStop = false;
            this.btnSearchCustomer.UseVisualStyleBackColor = true;
            // 
            // txtSearch
            // 
            this.txtSearch.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtSearch.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtSearch.BackColor = System.Drawing.Color.Yellow;
            this.txtSearch.DisableCopyAndPaste = false;
            this.txtSearch.DisablePasteString = false;
            this.txtSearch.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtSearch.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtSearch.Is_Require = false;
            this.txtSearch.Location = new System.Drawing.Point(15, 8);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.NullableText = "";
            this.txtSearch.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtSearch.Size = new System.Drawing.Size(265, 27);
            this.txtSearch.TabIndex = 1;
            this.txtSearch.TabStop = false;
            // 
            // lblTitel
            // 
            this.lblTitel.BackColor = System.Drawing.Color.Transparent;
            this.lblTitel.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblTitel.Font = new System.Drawing.Font("2  Titr", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
            this.lblTitel.Location = new System.Drawing.Point(469, 0);
            this.lblTitel.Name = "lblTitel";
            this.lblTitel.Opacity = 0;
            this.lblTitel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitel.Size = new System.Drawing.Size(632, 44);
            this.lblTitel.TabIndex = 0;
            this.lblTitel.Text = "انتخاب حساب";
            this.lblTitel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitel.UseCompatibleTextRendering = true;
            // 
            // frmSelectAccount
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1101, 640);
            this.Controls.Add(this.panelHeaderFooterBody3);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Name = "frmSelectAccount";
            this.Text = "انتخاب حساب";
            this.Load += new System.EventHandler(this.frmSelectAccount_Load);
            this.panelHeaderFooterBody3.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.pnlMaincoding.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdMoein.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdMoein)).EndInit();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdTafzil2.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdTafzil2)).EndInit();
            this.panel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdTafzil1.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdTafzil1)).EndInit();
            this.panel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdTafzil3.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdTafzil3)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.pnlCodTafzil6.ResumeLayout(false);
            this.pnlCodTafzil6.PerformLayout();
            this.pnlCodTafzil5.ResumeLayout(false);
            this.pnlCodTafzil5.PerformLayout();
            this.pnlCodTafzil4.ResumeLayout(false);
            this.pnlCodTafzil4.PerformLayout();
            this.pnlCodTafzil3.ResumeLayout(false);
            this.pnlCodTafzil3.PerformLayout();
            this.pnlCodTafzil2.ResumeLayout(false);
            this.pnlCodTafzil2.PerformLayout();
            this.pnlCodTafzil1.ResumeLayout(false);
            this.pnlCodTafzil1.PerformLayout();
            this.pnlCodMoein.ResumeLayout(false);
            this.pnlCodMoein.PerformLayout();
            this.pnlCodKol.ResumeLayout(false);
            this.pnlCodKol.PerformLayout();
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.panelHeaderFooterBody1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
