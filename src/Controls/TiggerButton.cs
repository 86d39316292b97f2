/*
 * Builds its whole content in the constructor as a fixed 10-pixel, fully opaque white circle, so
 * any highlighting must come from the control's own properties.
 */
using Windows.UI;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

namespace SyviDex.Controls
{
    /// <summary>
    /// 轮播图的页码圆点，亮暗由 Opacity 控制
    /// </summary>
    public sealed class TiggerButton : UserControl
    {
        public TiggerButton()
        {
            this.Content = new Ellipse
            {
                Width = 10,
                Height = 10,
                Fill = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255))
            };
        }
    }
}
