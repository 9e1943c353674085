using System.Collections.Generic;

namespace BellaVan.Classes.PdfInvoice
{
    /// <summary>
    /// یک واژه با موقعیت مطلق روی صفحه — pt با مبدأ پایین‌چپ (استاندارد PDF)
    /// </summary>
    internal sealed class PdfWord
    {
        public int Page;
        /// <summary>
        /// Y grows upward, so Top is greater than Bottom and Height stays positive.
        /// </summary>
        public double Left, Right, Bottom, Top;
        public string Text = "";

        public double Width { get { return Right - Left; } }
        public double Height { get { return Top - Bottom; } }
        public double CenterX { get { return (Left + Right) / 2.0; } }
        public double CenterY { get { return (Top + Bottom) / 2.0; } }
        public override string ToString() { return Text; }
    }

    /// <summary>
    /// یک سطر = واژه‌هایی که مرکزشان تقریباً همتراز است.
    /// </summary>
    internal sealed class PdfLine
    {
        public int Page;
        /// <summary>
        /// CenterY is where the line's words are aligned. Words join the line when their centres
        /// match it.
        /// </summary>
        public double CenterY, Height;
        public List<PdfWord> Words = new List<PdfWord>();

        public string Text { get { return clsPdfText.Join(Words); } }
        public override string ToString() { return Text; }
    }
}
