/*
 * After the base prepares each container, copies a ZendenexDataItem's Width and Height onto the
 * container as column and row spans; other item types keep the default single cell. A tile with
 * Width 2 and Height 1 covers two columns of one row.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using SyviDex.DataModel;

namespace SyviDex.Controls
{
    /// <summary>
    /// 磁贴网格：每个磁贴在 VariableSizedWrapGrid 中按它的 Width/Height 跨列、跨行
    /// </summary>
    public class TileGridView : GridView
    {
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ZendenexDataItem tile = item as ZendenexDataItem;
            if (tile != null)
            {
                VariableSizedWrapGrid.SetColumnSpan((UIElement)element, tile.Width);
                VariableSizedWrapGrid.SetRowSpan((UIElement)element, tile.Height);
            }
        }
    }
}
