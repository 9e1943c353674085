using System.Drawing;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>A coloured series of bars for a chart.</summary>
    internal sealed class ChartSeries
    {
        public string Name;
        public Color Color;
    }

    /// <summary>One x position of a chart; carries one value per series.</summary>
    internal sealed class ChartPoint
    {
        public string Label;
        public string Sub;
        /// <summary>
        /// Holds one value per series, matched by position, so the array length follows the series
        /// count.
        /// </summary>
        public decimal[] Values;
        public string Tip;
        public bool Mark;
    }
}
