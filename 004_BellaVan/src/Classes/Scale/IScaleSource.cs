using System;
using System.Collections.Generic;

namespace BellaVan.Classes.Scale
{
    /// <summary>
    /// درایور نرم‌افزار یک برند ترازو: پیدا کردن و آزمودن اتصال، خواندن کالاها و فروش‌ها و برگشتی‌ها
    /// و فرستادن قیمت‌ها. هر برند در ScaleBrands سازنده‌ی درایور خودش را دارد.
    /// </summary>
    internal interface IScaleSource
    {
        ScaleProbe Test(ScaleLink link);
        List<ScaleLink> Detect(Action<string> progress);
        string SourceId(ScaleLink link);
        List<ScaleDoc> Sales(ScaleLink link, string source, ScaleCursor cursor, int take);
        List<ScaleDoc> Returns(ScaleLink link, string source, ScaleCursor cursor, int take);
        List<ScaleItem> Items(ScaleLink link);
        int PushPrices(ScaleLink link, Dictionary<int, Tuple<string, decimal>> products);
    }
}
