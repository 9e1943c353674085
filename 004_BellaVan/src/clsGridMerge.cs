using System.Drawing;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace BellaVan
{
    // گرید را برای نمایش ردیف‌های ادغام‌شده آماده می‌کند.
    // isMerged     : ورودی = ردیف؛ اگر این ردیف باید ادغام‌شده نمایش داده شود true.
    // anchorColumn : نام ستونی که سلولش در ردیف ادغام‌شده روی کل بازه کشیده می‌شود.
    // وقتی ردیف ادغام‌شده است، فقط یک سلول روی بازه کشیده می‌شود و بقیه مخفی می‌شوند؛ متن آن سلول به چند خط نمی‌شکند.
    public static class clsGridMerge
    {
        public static void Enable(RadGridView grid, System.Func<GridViewRowInfo, bool> isMerged, string anchorColumn)
        {
            // Both parts are needed. The layout sets cell widths, and the formatting handler below
            // hides cells and turns off wrap.
            grid.ViewDefinition = new MergedViewDefinition(isMerged, anchorColumn);
            grid.ViewCellFormatting += (sender, e) =>
            {
                GridViewDataColumn col = e.Column as GridViewDataColumn;
                // Only data rows with data-column cells are changed here. Other cells keep their
                // formatting.
                if (col == null || e.CellElement == null || !(e.Row is GridViewDataRowInfo))
                {
                    return;
                }

                bool merged = isMerged(e.Row);
                bool anchor = merged && IsAnchor(col, anchorColumn, e.CellElement.RowElement);
                // در ردیف ادغام‌شده سلول‌های غیر از سلول بازه مخفی می‌شوند.
                ((RadElement)e.CellElement).Visibility = (merged && !anchor) ? ElementVisibility.Collapsed : ElementVisibility.Visible;
                // سلول بازه به چند خط نمی‌شکند؛ بقیه از تنظیم ستون پیروی می‌کنند.
                ((LightVisualElement)e.CellElement).TextWrap = !anchor && col.WrapText;
            };
        }

        // تعریف نمایی که لایوت ردیف مخصوص ادغام را به کار می‌گیرد.
        private sealed class MergedViewDefinition : TableViewDefinition
        {
            private readonly System.Func<GridViewRowInfo, bool> isMerged;
            private readonly string anchorColumn;
            public MergedViewDefinition(System.Func<GridViewRowInfo, bool> isMerged, string anchorColumn)
            {
                this.isMerged = isMerged;
                this.anchorColumn = anchorColumn;
            }

            public override IRowView CreateViewUIElement(GridViewInfo viewInfo)
            {
                IRowView view = base.CreateViewUIElement(viewInfo);
                GridTableElement table = view as GridTableElement;
                if (table != null)
                {
                    // Only table views get the merged layout. Any other view keeps its default
                    // layout.
                    table.ViewElement.RowLayout = new MergedRowLayout(isMerged, anchorColumn);
                }
                return view;
            }
        }

        // در ردیف ادغام‌شده، سلول بازه را روی همه ستون‌های اسکرول‌پذیر می‌کشد و عرض بقیه سلول‌های غیرثابت را صفر می‌کند.
        private sealed class MergedRowLayout : TableViewRowLayout
        {
            private readonly System.Func<GridViewRowInfo, bool> isMerged;
            private readonly string anchorColumn;
            public MergedRowLayout(System.Func<GridViewRowInfo, bool> isMerged, string anchorColumn)
            {
                this.isMerged = isMerged;
                this.anchorColumn = anchorColumn;
            }

            public override System.Drawing.RectangleF ArrangeCell(System.Drawing.RectangleF clientRect, GridCellElement cell)
            {
                RectangleF rectangle = base.ArrangeCell(clientRect, cell);
                GridViewDataColumn column = cell.ColumnInfo as GridViewDataColumn;
                // Pinned and non-data columns keep their normal place. isMerged is called here for
                // any row the layout arranges, not only data rows.
                if (column == null || column.PinPosition != PinnedColumnPosition.None || cell.RowInfo == null || !isMerged(cell.RowInfo))
                {
                    return rectangle;
                }

                TableViewCellArrangeInfo pinnedArrangement = base.LayoutImpl.GetArrangeInfo(column);
                if (pinnedArrangement == null)
                {
                    return rectangle;
                }

                // Converts layout offsets into this cell's coordinates. For example, rectangle.X
                // 40 and own OffsetX 100 give a shift of -60, so a column at offset 150 starts at
                // 90.
                float offsetShift = rectangle.X - pinnedArrangement.OffsetX;
                // These sentinels stay crossed when no scrollable column has arrange info. The
                // check below then keeps the normal rectangle.
                float bandStart = float.MaxValue;
                float bandEnd = float.MinValue;
                foreach (GridViewColumn viewColumn in this.ScrollableColumns)
                {
                    GridViewDataColumn dataColumn = viewColumn as GridViewDataColumn;
                    TableViewCellArrangeInfo scrollableArrangement = dataColumn == null ? null : base.LayoutImpl.GetArrangeInfo(dataColumn);
                    if (scrollableArrangement != null)
                    {
                        bandStart = System.Math.Min(bandStart, scrollableArrangement.OffsetX + offsetShift);
                        bandEnd = System.Math.Max(bandEnd, scrollableArrangement.OffsetX + offsetShift + dataColumn.Width);
                    }
                }
                if (bandStart > bandEnd)
                {
                    return rectangle;
                }

                // Non-anchor cells keep the band's X with zero width, so they take no space. Only
                // the anchor spans from the first to the last scrollable column.
                return new RectangleF(bandStart, rectangle.Y, IsAnchor(column, anchorColumn, cell.RowElement) ? bandEnd - bandStart : 0f, rectangle.Height);
            }
        }

        // فقط یک سلول قابل‌دید می‌ماند؛ ترجیح با ستون نام‌برده و در غیراین‌صورت اولین ستون اسکرول‌پذیر.
        private static bool IsAnchor(GridViewDataColumn col, string anchorColumn, GridRowElement row)
        {
            if (col.Name == anchorColumn)
            {
                return true;
            }

            if (row == null || row.TableElement == null)
            {
                return false;
            }

            GridViewDataColumn firstVisible = null;
            foreach (GridViewColumn viewColumn in row.TableElement.ViewElement.RowLayout.ScrollableColumns)
            {
                GridViewDataColumn dataColumn = viewColumn as GridViewDataColumn;
                if (dataColumn == null)
                {
                    continue;
                }
                // The named column is scrollable, so it is the anchor and the first-column
                // fallback must not also claim a cell.
                if (dataColumn.Name == anchorColumn)
                {
                    return false;
                }
                if (firstVisible == null) { firstVisible = dataColumn; }
            }
            // If the named column is not scrollable, the first scrollable data column becomes the
            // anchor.
            return firstVisible == col;
        }
    }
}
