namespace SyviDex.Controls.HubTileControl
{
    /// <summary>
    /// 磁贴的状态，与模板中的 VisualState 同名
    /// </summary>
    public enum ImageState
    {
        Expanded,
        Semiexpanded,
        Collapsed,
        Flipped
    }
}
