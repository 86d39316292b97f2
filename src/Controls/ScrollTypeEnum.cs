namespace SyviDex.Controls
{
    /// <summary>
    /// ImageScroll 的滚动方式
    /// </summary>
    public enum ScrollTypeEnum
    {
        ApplyScrollLeft = 0,          // 横竖都超出：沿四边循环
        ApplyScrollRightOrLeft = 1,   // 仅横向超出：左右往返
        ApplyScrollTopOrBottom = 2    // 仅纵向超出：上下往返
    }
}
