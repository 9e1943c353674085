namespace BellaVan.TouchPos.Controls
{
    /// <summary>شکل کاشی‌های TileGrid</summary>
    public enum TileStyle { Card, Row, Big }

    /// <summary>بخشی از ردیف سبد که لمس شده است</summary>
    public enum CartPart { Row, Quantity, Plus, Minus, Remove }
}
