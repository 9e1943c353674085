using System.Drawing;

namespace BellaVan.Wheel
{
    /// یک خانه روی چرخ = یک جایزه.
    public class WheelItem
    {
        public string Text { get; set; }
        public Color Color { get; set; }

        public WheelItem(string text, Color color)
        {
            Text = text;
            Color = color;
        }
    }

    /// قالب چرخ گردان. اعتبار جایزه از تاریخ چرخش به اضافه ValidFromDays روز
    /// شروع می‌شود و تا ValidToDays روز بعد ادامه دارد؛ ValidToDays<=0 یعنی بی‌پایان.
    public class WheelInfo
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public System.DateTime Created { get; set; }
        public int ValidFromDays { get; set; }
        public int ValidToDays { get; set; }

        /// بازه اعتبار جایزه این قالب برای یک تاریخ.
        public void ValidityFor(System.DateTime date, out System.DateTime? from, out System.DateTime? to)
        {
            // Times are dropped and both offsets count from the spin date: a spin on the 10th with
            // ValidFromDays 1 and ValidToDays 7 is valid from the 11th to the 17th; ValidFromDays
            // 0 starts on the spin day.
            from = date.Date.AddDays(ValidFromDays);
            to = ValidToDays <= 0 ? (System.DateTime?)null : date.Date.AddDays(ValidToDays);
        }

        public override string ToString() { return Title; }
    }

    /// یک ردیف تاریخچه چرخش.
    public class WheelSpin
    {
        public long Id { get; set; }
        public int WheelId { get; set; }
        public string WheelTitle { get; set; }
        public System.DateTime Date { get; set; }
        public string Person { get; set; }
        public string Mobile { get; set; }
        public string Result { get; set; }
        public System.DateTime? ValidFrom { get; set; }
        public System.DateTime? ValidTo { get; set; }
    }
}
