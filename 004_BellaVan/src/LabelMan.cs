using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>برچسب پنجرهٔ اصلی (فیلد labelMan1)؛ همان Label.</summary>
    public class LabelMan : Label
    {
    }
}
