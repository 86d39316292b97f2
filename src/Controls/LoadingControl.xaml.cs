/*
 * A user control whose whole appearance comes from its XAML markup, which the code-behind builds
 * by calling InitializeComponent.
 */
using Windows.UI.Xaml.Controls;

// “用户控件”项模板在 http://go.microsoft.com/fwlink/?LinkId=234236 上有介绍

namespace SyviDex.Controls
{
    /// <summary>
    /// 加载中控件
    /// </summary>
    public sealed partial class LoadingControl : UserControl
    {
        public LoadingControl()
        {
            this.InitializeComponent();
        }
    }
}
