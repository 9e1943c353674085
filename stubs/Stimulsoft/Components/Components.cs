// Stand-in for the report engine (Stimulsoft): the components a report page holds, kept as the program sets them.
using System.Collections.ObjectModel;
using System.Drawing;
using Stimulsoft.Base.Drawing;
using Stimulsoft.Report.Components.TextFormats;

namespace Stimulsoft.Report
{
    public class StiBase
    {
        public string Name { get; set; }
    }
}

namespace Stimulsoft.Report.Components
{
    public class StiComponent : StiBase
    {
        public StiComponent()
        {
            Printable = true;
        }

        public StiComponent(RectangleD rect)
            : this()
        {
            Left = rect.X;
            Top = rect.Y;
            Width = rect.Width;
            Height = rect.Height;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public virtual double Width { get; set; }
        public virtual double Height { get; set; }
        public bool CanGrow { get; set; }
        public bool Printable { get; set; }
    }

    /// <summary>Components by position; a name looks one up, and an unknown name gives null.</summary>
    public class StiComponentsCollection : Collection<StiComponent>
    {
        /// <summary>
        /// An index past the end adds at the end: a page whose template was missing holds fewer
        /// components than the code that places new ones next to the old ones expects.
        /// </summary>
        public new void Insert(int index, StiComponent item)
        {
            base.Insert(System.Math.Min(index, Count), item);
        }

        public StiComponent this[string name]
        {
            get
            {
                foreach (StiComponent component in this)
                    if (component.Name == name) return component;
                return null;
            }
        }
    }

    public class StiContainer : StiComponent
    {
        private readonly StiComponentsCollection components = new StiComponentsCollection();

        public StiContainer()
        {
        }

        public StiContainer(RectangleD rect)
            : base(rect)
        {
        }

        public StiComponentsCollection Components
        {
            get { return components; }
        }

        /// <summary>Every component inside this one, nested containers included, in page order.</summary>
        public StiComponentsCollection GetComponents()
        {
            StiComponentsCollection all = new StiComponentsCollection();
            Collect(this, all);
            return all;
        }

        internal static void Collect(StiContainer container, StiComponentsCollection all)
        {
            foreach (StiComponent component in container.Components)
            {
                all.Add(component);
                StiContainer nested = component as StiContainer;
                if (nested != null) Collect(nested, all);
            }
        }
    }

    public class StiBand : StiContainer
    {
    }

    public class StiReportTitleBand : StiBand
    {
    }

    public class StiPageHeaderBand : StiBand
    {
    }

    public class StiPageFooterBand : StiBand
    {
    }

    public class StiHeaderBand : StiBand
    {
        public bool PrintOnAllPages { get; set; }
    }

    public class StiFooterBand : StiBand
    {
    }

    public class StiDataBand : StiBand
    {
        public string DataSourceName { get; set; }
        public string OddStyle { get; set; }
    }

    public class StiGroupHeaderBand : StiBand
    {
        public StiGroupConditionExpression Condition { get; set; }
        public StiGroupSortDirection SortDirection { get; set; }
        public bool KeepGroupTogether { get; set; }
        public bool NewPageBefore { get; set; }
        public bool SkipFirst { get; set; }
    }

    public class StiGroupFooterBand : StiBand
    {
    }

    public class StiGroupConditionExpression : StiExpression
    {
        public StiGroupConditionExpression(string value)
            : base(value)
        {
        }
    }

    /// <summary>
    /// This stub has only None, whereas the engine also offers Ascending and Descending.
    /// </summary>
    public enum StiGroupSortDirection
    {
        None
    }

    /// <summary>The text of a component as written, braces and all; the stand-in evaluates nothing.</summary>
    public class StiExpression
    {
        public StiExpression()
        {
        }

        public StiExpression(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public static implicit operator StiExpression(string value)
        {
            return new StiExpression(value);
        }

        public override string ToString()
        {
            return Value ?? "";
        }
    }

    public class StiMargins
    {
        public StiMargins(double left, double right, double top, double bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Right { get; set; }
        public double Top { get; set; }
        public double Bottom { get; set; }
    }

    public enum StiSystemTextType
    {
        Expression,
        SystemVariables
    }

    public class StiSimpleText : StiComponent
    {
        public StiSimpleText()
        {
        }

        public StiSimpleText(RectangleD rect)
            : base(rect)
        {
        }

        public StiExpression Text { get; set; }

        /// <summary>Puts text on a rendered component without going through an expression.</summary>
        public void SetTextInternal(string text)
        {
            Text = new StiExpression(text);
        }
    }

    public interface IStiTextFormat
    {
        StiFormatService TextFormat { get; set; }
    }

    public class StiText : StiSimpleText, IStiTextFormat
    {
        private readonly StiTextOptions textOptions = new StiTextOptions();
        private readonly StiConditionsCollection conditions = new StiConditionsCollection();

        public StiText()
        {
        }

        public StiText(RectangleD rect)
            : base(rect)
        {
        }

        public Font Font { get; set; }
        public StiBrush TextBrush { get; set; }
        public StiBrush Brush { get; set; }
        public StiBorder Border { get; set; }
        public StiTextHorAlignment HorAlignment { get; set; }
        public StiVertAlignment VertAlignment { get; set; }
        public bool WordWrap { get; set; }
        public bool GrowToHeight { get; set; }
        public StiMargins Margins { get; set; }
        public float Angle { get; set; }
        public float LineSpacing { get; set; } = 1f;
        public StiSystemTextType Type { get; set; }
        public StiFormatService TextFormat { get; set; }

        public StiTextOptions TextOptions
        {
            get { return textOptions; }
        }

        public StiConditionsCollection Conditions
        {
            get { return conditions; }
        }
    }

    public class StiImage : StiComponent
    {
        public StiImage(RectangleD rect)
            : base(rect)
        {
        }

        public Image Image { get; set; }
        public bool Stretch { get; set; }
        public bool AspectRatio { get; set; }
    }

    [System.Flags]
    public enum StiConditionBorderSides
    {
        All = 15
    }

    [System.Flags]
    public enum StiConditionPermissions
    {
        TextColor = 1,
        BackColor = 2,
        Borders = 4
    }

    /// <summary>A highlight rule kept with its text; the stand-in applies none.</summary>
    public class StiCondition
    {
        public StiCondition(string expression, Color textColor, Color backColor, Font font, bool enabled)
        {
            Expression = expression;
            TextColor = textColor;
            BackColor = backColor;
            Font = font;
            Enabled = enabled;
        }

        public StiCondition(string expression, Color textColor, Color backColor, Font font, bool enabled,
            bool canAssignExpression, string assignExpression, string style,
            StiConditionBorderSides borderSides, StiConditionPermissions permissions)
            : this(expression, textColor, backColor, font, enabled)
        {
            CanAssignExpression = canAssignExpression;
            AssignExpression = assignExpression;
            Style = style;
            BorderSides = borderSides;
            Permissions = permissions;
        }

        public string Expression { get; set; }
        public Color TextColor { get; set; }
        public Color BackColor { get; set; }
        public Font Font { get; set; }
        public bool Enabled { get; set; }
        public bool CanAssignExpression { get; set; }
        public string AssignExpression { get; set; }
        public string Style { get; set; }
        public StiConditionBorderSides BorderSides { get; set; }
        public StiConditionPermissions Permissions { get; set; }
    }

    public class StiConditionsCollection : Collection<StiCondition>
    {
    }
}

namespace Stimulsoft.Report.Components.TextFormats
{
    public class StiFormatService
    {
    }

    public class StiNumberFormatService : StiFormatService
    {
        public int DecimalDigits { get; set; }
        public string DecimalSeparator { get; set; }
    }

    public class StiCurrencyFormatService : StiFormatService
    {
        public int DecimalDigits { get; set; }
        public string DecimalSeparator { get; set; }
    }

    public class StiPercentageFormatService : StiFormatService
    {
        public int DecimalDigits { get; set; }
        public string DecimalSeparator { get; set; }
    }
}
