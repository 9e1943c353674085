/*
 * Lets the operator tie a sale or sale-return line to one purchase layer of a product, or
 * explicitly to none, and reports the choice through SelectedSourceID. The constructor runs
 * InitializeComponent, then BuildUi, then Fill with the layers from clsCostOfGoods.PurchaseLayers.
 * This order means the form's font exists before BuildUi derives bold fonts from it, and the grid
 * exists before rows arrive. Fill subtracts the amounts in pending from each layer, picks a row to
 * preselect and sets the first warning; after that, each selection change re-runs UpdateWarning.
 * The select button, Enter or a double-click stores the current row's Tag, the none button stores
 * null, and cancel leaves the initial value.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// Modal dialog for the point to point costing method. Lets the operator pick the purchase layer
    /// a sale or sale return line item is measured against. Picking nothing leaves the line on the
    /// weighted average of stock.
    /// </summary>
    public class frmSelectCostSource : Form
    {
        /// <summary>
        /// Exhausted layers are drawn in EmptyGray, and the warning strip uses WarningBack.
        /// </summary>
        private static readonly Color TextDark = Color.FromArgb(15, 23, 42);
        private static readonly Color BlueAccent = Color.FromArgb(37, 99, 235);
        private static readonly Color EmptyGray = Color.FromArgb(148, 163, 184);
        private static readonly Color WarningBack = Color.FromArgb(254, 243, 199);

        /// <summary>
        /// The sold quantity, compared with a layer's remaining amount to warn when the layer
        /// covers only part of it.
        /// </summary>
        private readonly decimal _dclQuantity;
        /// <summary>
        /// The source already saved on the line; when it is set, only its row can be preselected,
        /// even if other rows have stock.
        /// </summary>
        private readonly long? _lngCurrentSource;
        /// <summary>
        /// Return mode changes the captions and warning text and stops exhausted layers from being
        /// grayed.
        /// </summary>
        private readonly bool _bolReturn;

        private System.Windows.Forms.DataGridView grdLayers;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnNone;
        private System.Windows.Forms.Button btnCancel;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Starts as the saved source and keeps that value after Cancel; SelectCurrent overwrites
        /// it with a row's Tag, and the none button sets it to null.
        /// </summary>
        public long? SelectedSourceID { get; private set; }

        public frmSelectCostSource(long lngProductID, string strProductName, decimal dclQuantity,
                                   DateTime dtSaleDate, long lngExcludeInvoiceID, long? lngCurrentSource,
                                   Dictionary<long, decimal> pending, bool bolReturn = false)
        {
            InitializeComponent();
            _dclQuantity = dclQuantity;
            _lngCurrentSource = lngCurrentSource;
            _bolReturn = bolReturn;
            SelectedSourceID = lngCurrentSource;
            BuildUi(strProductName, dclQuantity);
            // A null pending map is treated as nothing claimed by other lines.
            Fill(clsCostOfGoods.PurchaseLayers(lngProductID, dtSaleDate, lngExcludeInvoiceID), pending ?? new Dictionary<long, decimal>());
        }

        private void BuildUi(string strProductName, decimal dclQuantity)
        {
            SuspendLayout();
            BackColor = Color.White;
            // KeyPreview routes key presses to the form's KeyDown handler below before they reach
            // the focused control's own KeyDown.
            KeyPreview = true;
            lblInfo = new Label
            {
                Dock = DockStyle.Top,
                Height = 44,
                Padding = new Padding(12, 0, 12, 0),
                TextAlign = ContentAlignment.MiddleRight,
                Font = new Font(Font, FontStyle.Bold),
                ForeColor = TextDark,
                Text = _bolReturn
                    ? "کالا: " + strProductName + "    |    تعداد برگشت: " + dclQuantity.ToString("#,0.##") + "    |    این برگشتی از کدام خرید بوده است؟"
                    : "کالا: " + strProductName + "    |    تعداد فروش: " + dclQuantity.ToString("#,0.##") + "    |    این فروش از کدام خرید است؟"
            };
            // Created empty and hidden; ShowWarning sets its text, visibility and height together.
            lblWarning = new Label
            {
                Dock = DockStyle.Top,
                Height = 0,
                Visible = false,
                BackColor = WarningBack,
                ForeColor = Color.FromArgb(146, 64, 14),
                Padding = new Padding(12, 4, 12, 4),
                TextAlign = ContentAlignment.MiddleRight
            };
            grdLayers = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                BackgroundColor = Color.White,
                BorderStyle = BorderStyle.None,
                CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal,
                GridColor = Color.FromArgb(226, 232, 240),
                RightToLeft = RightToLeft.Yes,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                EnableHeadersVisualStyles = false
            };
            grdLayers.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(241, 245, 249);
            grdLayers.ColumnHeadersDefaultCellStyle.Font = new Font(Font, FontStyle.Bold);
            grdLayers.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            grdLayers.DefaultCellStyle.SelectionBackColor = Color.FromArgb(219, 234, 254);
            grdLayers.DefaultCellStyle.SelectionForeColor = TextDark;
            grdLayers.RowTemplate.Height = 28;
            AddColumn("clmDate", "تاریخ خرید", 80, null);
            AddColumn("clmDocument", "شماره فاکتور", 70, null);
            AddColumn("clmSupplier", "فروشنده", 150, null);
            AddColumn("clmQuantity", "تعداد خرید", 70, "#,0.##");
            AddColumn("clmUnitCost", "فی خرید (بعد از تخفیف)", 100, "#,0");
            AddColumn("clmRemaining", "مانده قابل فروش", 80, "#,0.##");
            // Header double-clicks have row index -1 and are ignored.
            grdLayers.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) SelectCurrent(); };
            grdLayers.SelectionChanged += (s, e) => UpdateWarning();

            FlowLayoutPanel panelButtons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 50,
                FlowDirection = FlowDirection.LeftToRight,
                Padding = new Padding(10, 8, 10, 8),
                BackColor = Color.FromArgb(243, 245, 249)
            };
            btnOk = NewButton("انتخاب (Enter)", BlueAccent, Color.White);
            btnNone = NewButton(_bolReturn ? "بدون انتخاب (بهای آخرین فروش)" : "بدون انتخاب (میانگین موزون)", Color.White, TextDark);
            btnCancel = NewButton("انصراف (Esc)", Color.White, TextDark);
            btnOk.Click += (s, e) => SelectCurrent();
            // Null with OK means no layer was chosen; only Cancel leaves the saved source in
            // place.
            btnNone.Click += (s, e) => { SelectedSourceID = null; DialogResult = DialogResult.OK; };
            btnCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; };
            panelButtons.Controls.AddRange(new Control[] { btnOk, btnNone, btnCancel });

            // Controls dock in reverse order of adding: panelButtons and lblInfo claim their edges
            // first, lblWarning sits below lblInfo, and the grid, added first, fills whatever
            // remains.
            Controls.Add(grdLayers);
            Controls.Add(lblWarning);
            Controls.Add(lblInfo);
            Controls.Add(panelButtons);
            CancelButton = btnCancel;
            KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Return)
                {
                    // Marking the key handled and suppressed stops Enter from being passed on, so
                    // it only selects.
                    e.Handled = e.SuppressKeyPress = true;
                    SelectCurrent();
                }
            };
            ResumeLayout(true);
        }

        private void AddColumn(string name, string header, int fillWeight, string format)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn
            {
                Name = name,
                HeaderText = header,
                FillWeight = Math.Max(fillWeight, 1),
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            // A format marks a numeric column, which is typed decimal so the format applies, and
            // is centered; text columns align right.
            column.DefaultCellStyle.Alignment = format == null ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleCenter;
            if (format != null)
            {
                column.ValueType = typeof(decimal);
                column.DefaultCellStyle.Format = format;
            }
            grdLayers.Columns.Add(column);
        }

        private Button NewButton(string text, Color back, Color fore)
        {
            return new Button
            {
                Text = text,
                AutoSize = true,
                MinimumSize = new Size(110, 32),
                FlatStyle = FlatStyle.Flat,
                BackColor = back,
                ForeColor = fore,
                Cursor = Cursors.Hand,
                FlatAppearance = { BorderColor = Color.FromArgb(203, 213, 225) }
            };
        }

        /// <summary>
        /// Rows are the remaining inventory of each purchase layer; the part already claimed by other
        /// lines of this invoice is subtracted. The pre selected source is the one already saved on the
        /// line, otherwise the oldest layer with anything left, so pressing Enter keeps the obvious answer.
        /// </summary>
        private void Fill(List<CostLayer> layers, Dictionary<long, decimal> pending)
        {
            grdLayers.Rows.Clear();
            DataGridViewRow preselect = null;
            // Oldest first, with InvoiceDetailsID breaking ties on the same date, so the default
            // pick is the oldest layer that still has stock.
            foreach (CostLayer layer in layers.OrderBy(l => l.Date).ThenBy(l => l.InvoiceDetailsID))
            {
                decimal claimed;
                // A layer missing from pending leaves claimed at 0. Example: Remaining 10 with 4
                // claimed by other lines of this invoice shows 6. A result at or below zero still
                // appears, grayed outside return mode.
                pending.TryGetValue(layer.InvoiceDetailsID, out claimed);
                decimal remaining = layer.Remaining - claimed;
                int index = grdLayers.Rows.Add(clsPublic.ConvertEnglishDateToPersianDate(layer.Date), layer.DocumentNumber.ToString(), layer.CustomerName, layer.Quantity, Math.Round(layer.UnitCost, 0), remaining);
                DataGridViewRow row = grdLayers.Rows[index];
                // The Tag holds the layer's InvoiceDetailsID, which SelectCurrent returns as the
                // chosen source.
                row.Tag = layer.InvoiceDetailsID;
                if (remaining <= 0 && !_bolReturn)
                {
                    row.DefaultCellStyle.ForeColor = EmptyGray;
                }
                // A match with the saved source replaces any row chosen earlier. Without a saved
                // source, the first row with stock above zero is taken. If the saved source is not
                // among the layers, no row is preselected.
                if (_lngCurrentSource.HasValue && _lngCurrentSource.Value == layer.InvoiceDetailsID)
                {
                    preselect = row;
                }
                else if (preselect == null && !_lngCurrentSource.HasValue && remaining > 0)
                {
                    preselect = row;
                }
            }
            // With no layers the select button is disabled, and Enter reaches SelectCurrent with
            // no current row, so only the none and cancel buttons close the dialog.
            if (grdLayers.Rows.Count == 0)
            {
                ShowWarning(_bolReturn
                    ? "برای این کالا تا تاریخ فاکتور، خریدی ثبت نشده است. بهای برگشت با بهای آخرین فروش کالا محاسبه می\u200cشود."
                    : "برای این کالا تا تاریخ فاکتور، خریدی ثبت نشده است. بهای تمام شده با میانگین ساده خریدهای کالا محاسبه می\u200cشود.");
                btnOk.Enabled = false;
                return;
            }
            if (preselect != null)
            {
                grdLayers.CurrentCell = preselect.Cells[0];
                preselect.Selected = true;
            }
            UpdateWarning();
        }

        private void UpdateWarning()
        {
            if (grdLayers.CurrentRow == null)
            {
                return;
            }
            // In return mode the same explanatory text shows for every row, whatever its remaining
            // quantity.
            if (_bolReturn)
            {
                ShowWarning("کالای برگشتی به همین خرید برمی\u200cگردد و با فی همین خرید (بعد از تخفیف) از بهای فروش کم می\u200cشود.");
                return;
            }
            // Reads the displayed remaining value, which is already net of pending claims.
            // Example: a quantity of 8 against a remaining 5 warns that 5 is left and the rest
            // uses the weighted average, while a remaining of 8 or more clears the warning.
            decimal remaining = Convert.ToDecimal(grdLayers.CurrentRow.Cells["clmRemaining"].Value);
            if (remaining <= 0)
            {
                ShowWarning("مانده این خرید صفر است. بهای این فروش با میانگین موزون موجودی محاسبه می\u200cشود.");
                return;
            }
            if (remaining < _dclQuantity)
            {
                ShowWarning("مانده این خرید " + remaining.ToString("#,0.##") + " است. بقیه با میانگین موزون موجودی محاسبه می\u200cشود.");
                return;
            }
            ShowWarning(null);
        }

        private void ShowWarning(string text)
        {
            lblWarning.Text = text ?? "";
            lblWarning.Visible = !string.IsNullOrEmpty(text);
            // Height drops to 0 when hidden, so the top-docked strip takes no space.
            lblWarning.Height = lblWarning.Visible ? 34 : 0;
        }

        private void SelectCurrent()
        {
            // Without a current row or Tag nothing happens, so Enter or a double-click on an empty
            // grid leaves the dialog open.
            if (grdLayers.CurrentRow == null || grdLayers.CurrentRow.Tag == null)
            {
                return;
            }
            // Setting DialogResult closes a modal form, so storing the choice and closing happen
            // together.
            SelectedSourceID = (long)grdLayers.CurrentRow.Tag;
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Form-level settings; the right-to-left layout and the Tahoma 9 font set here are
        /// inherited by the controls BuildUi adds.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // frmSelectCostSource
            // 
            this.ClientSize = new System.Drawing.Size(820, 420);
            this.MinimumSize = new System.Drawing.Size(640, 320);
            this.Font = new System.Drawing.Font("Tahoma", 9F);
            this.Name = "frmSelectCostSource";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.RightToLeftLayout = true;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "انتخاب خرید (نقطه به نقطه)";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
