namespace BellaVan
{
    /// <summary>کادر تصویر فرم‌های کالا، گروه کالا و کارخانه؛ همان ObvaVo.Image_UserControl (باز کردن، حذف و نمایش تصویر).</summary>
    public class ImagePickerBox : ObvaVo.Image_UserControl
    {
    }
}
