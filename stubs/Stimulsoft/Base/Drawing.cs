// Stand-in for the report engine (Stimulsoft): drawing values that the program sets on components.
using System.Drawing;

namespace Stimulsoft.Base.Drawing
{
    /// <summary>A rectangle in report units.</summary>
    public struct RectangleD
    {
        public RectangleD(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public enum StiTextHorAlignment
    {
        Left,
        Center,
        Right
    }

    /// <summary>
    /// Only Top and Center exist in this stub; the report engine's vertical alignment also has
    /// Bottom.
    /// </summary>
    public enum StiVertAlignment
    {
        Top,
        Center
    }

    [System.Flags]
    public enum StiBorderSides
    {
        None = 0,
        Top = 1,
        Left = 2,
        Right = 4,
        Bottom = 8,
        All = Top | Left | Right | Bottom
    }

    /// <summary>
    /// This stub has only Solid and Double, whereas the engine's pen styles also include Dash, Dot
    /// and None.
    /// </summary>
    public enum StiPenStyle
    {
        Solid,
        Double
    }

    public abstract class StiBrush
    {
        /// <summary>The colour this brush paints with.</summary>
        internal abstract Color PaintColor { get; }
    }

    public class StiSolidBrush : StiBrush
    {
        public StiSolidBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        internal override Color PaintColor
        {
            get { return Color; }
        }
    }

    public class StiBorder
    {
        public StiBorder(StiBorderSides side, Color color, double size, StiPenStyle style)
        {
            Side = side;
            Color = color;
            Size = size;
            Style = style;
        }

        public StiBorderSides Side { get; set; }
        public Color Color { get; set; }
        public double Size { get; set; }
        public StiPenStyle Style { get; set; }
    }

    public class StiTextOptions
    {
        public bool RightToLeft { get; set; }
    }
}
