using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace BellaVan
{
    public partial class frmProduct
    {
        /// <summary>یک ردیف چیدمان فرم کالا: چند کنترل که یک بلوک منطقی را می‌سازند.</summary>
        public sealed class LayoutItem
        {
            public string Key;
            public string Caption;
            public Control[] Members;
            public bool Locked;
            public bool WidthOnly;
            public bool MoveWithin;
            /// <summary>اگر مقدار دارد، همین ردیف یک فیلد سفارشی است.</summary>
            public ProductCustomField Field;
            public Control Input;
            public Control DefaultParent;
            public bool Hidden;
            public bool Disabled;
            public bool CodeHidden;
            /// <summary>جای ردیف را چیدمان شبکه‌ای کارت اصلی تعیین می‌کند، نه کشیدن.</summary>
            public bool GridManaged;
            /// <summary>فقط اندازه عوض می‌شود، جابجا نمی‌شود.</summary>
            public bool ResizeOnly;
            public readonly Dictionary<Control, Rectangle> DefaultBounds = new Dictionary<Control, Rectangle>();

            public Control Parent
            {
                get { return Members[0].Parent; }
            }

            public bool IsCustomField
            {
                get { return Field != null; }
            }

            public Rectangle Union
            {
                get
                {
                    Rectangle union = frmCustomer.RectOf(Members[0]);
                    for (int i = 1; i < Members.Length; i++) union = Rectangle.Union(union, frmCustomer.RectOf(Members[i]));
                    return union;
                }
            }

            /// <summary>آیا ارتفاع ردیف با کشیدن لبهٔ پایین قابل تغییر است.</summary>
            public bool CanResizeHeight
            {
                get
                {
                    Control control = Members[Members.Length - 1];
                    if (Field != null) return Field.FieldType == ProductFieldType.MultiLine;
                    TextBoxBase textBox = control as TextBoxBase;
                    if (textBox != null) return textBox.Multiline;
                    return control is SettingsCard || control is FlowLayoutPanel;
                }
            }
        }

        /// <summary>یک کنترل با محدوده و ترتیبش.</summary>
        private sealed class TabEntry
        {
            public Control Control;
            public Rectangle Rect;
            public int Order;
        }

        /// <summary>ستونی از ردیف‌ها با یک بازهٔ افقی.</summary>
        private sealed class RowColumn
        {
            public int Left;
            public int Right;
            public bool Fixed;
            public bool IsSelf;
            public readonly List<LayoutItem> Items = new List<LayoutItem>();

            public int Width
            {
                get { return Right - Left; }
            }
        }

        private enum DragEdge { None, Move, Left, Right, Bottom }

        private sealed class DragState
        {
            public LayoutItem Item;
            public DragEdge Edge;
            public Point Start;
            public Rectangle StartUnion;
            public Dictionary<Control, Rectangle> StartBounds;
            public Point Grab;
            public Dictionary<Control, Point> Siblings;
            public readonly Dictionary<Control, Rectangle> Grown = new Dictionary<Control, Rectangle>();
        }

        /// <summary>خط راهنمای هم‌ترازی: لبه‌ای از یک ردیف یا از ظرف که کشیدن به آن می‌چسبد.</summary>
        private sealed class AlignTarget
        {
            public bool Vertical;
            public int Position;
            public int From;
            public int To;
            public Rectangle Source;
            public bool Container;
        }

        /// <summary>پیام‌های ویندوز را پیش از رسیدن به کنترل‌ها به فرم می‌دهد.</summary>
        private sealed class DesignFilter : IMessageFilter
        {
            private readonly frmProduct _form;

            public DesignFilter(frmProduct form)
            {
                _form = form;
            }

            public bool PreFilterMessage(ref Message m)
            {
                return _form.DesignMessage(ref m);
            }
        }

        /// <summary>حالت ذخیره‌شدهٔ یک ردیف: والد، محدوده‌ها، مخفی و غیرفعال بودن.</summary>
        private sealed class ItemState
        {
            public Control Parent;
            public Dictionary<Control, Rectangle> Bounds;
            public bool Hidden;
            public bool Disabled;
        }

        /// <summary>وضعیت چیدمان همهٔ ردیف‌ها و تب‌های مخفی در یک لحظه.</summary>
        private sealed class LayoutSnapshot
        {
            public readonly Dictionary<LayoutItem, ItemState> Items = new Dictionary<LayoutItem, ItemState>();
            public readonly HashSet<RadPageViewPage> HiddenTabs = new HashSet<RadPageViewPage>();
        }
    }
}
