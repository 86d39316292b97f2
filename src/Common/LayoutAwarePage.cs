/*
 * Gives every page a PropertySet view model, passes navigation to the LoadState and SaveState
 * hooks, and keeps the page's VisualState in step with the window's view state while the page is
 * loaded. It also holds shared handlers for derived pages: going back, opening an item or a tagged
 * element through ActionHandle, and opening pictures in ImageViewerPage. Further handlers load a
 * content page with its title and app bar buttons, show a notice dialog, and request the next page
 * of a horizontal list once it is scrolled to its end.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation.Collections;
using Windows.UI.Popups;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using SyviDex.DataModel;
using SyviDex.ZendenexPages;
using SyviDex.ZendenexPages.Others;

namespace SyviDex.Common
{
    /// <summary>
    /// 页面基类：DefaultViewModel、导航参数（LoadState/SaveState）、返回按钮和视图状态
    /// </summary>
    [Windows.Foundation.Metadata.WebHostHidden]
    public class LayoutAwarePage : Page
    {
        /// <summary>
        /// 页面 DataContext 绑定的视图模型（依赖属性，绑定能看到它）
        /// </summary>
        public static readonly DependencyProperty DefaultViewModelProperty =
            DependencyProperty.Register("DefaultViewModel", typeof(IObservableMap<String, Object>), typeof(LayoutAwarePage), null);

        public LayoutAwarePage()
        {
            // Each page instance gets its own PropertySet, so keys written by one page never show
            // up in another.
            this.SetValue(DefaultViewModelProperty, new PropertySet());
            // 页面载入后按窗口大小切换视图状态，卸载后不再跟随
            this.Loaded += (sender, e) =>
            {
                // Applied once on load so the first layout already matches the current view state,
                // before any resize happens.
                this.InvalidateVisualState();
                Window.Current.SizeChanged += this.WindowSizeChanged;
            };
            this.Unloaded += (sender, e) =>
            {
                // Detaching on unload stops the app-wide Window.Current from holding and calling
                // into a page that is no longer shown.
                Window.Current.SizeChanged -= this.WindowSizeChanged;
            };
        }

        protected IObservableMap<String, Object> DefaultViewModel
        {
            get { return (IObservableMap<String, Object>)this.GetValue(DefaultViewModelProperty); }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // LoadState always receives a new, empty dictionary, so derived pages get only the
            // navigation parameter and nothing that SaveState wrote earlier.
            this.LoadState(e.Parameter, new Dictionary<String, Object>());
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            // The dictionary handed to SaveState is dropped as soon as it returns.
            this.SaveState(new Dictionary<String, Object>());
        }

        protected virtual void LoadState(Object navigationParameter, Dictionary<String, Object> pageState)
        {
        }

        protected virtual void SaveState(Dictionary<String, Object> pageState)
        {
        }

        /// <summary>
        /// 返回上一页（可用作按钮的 Click 处理程序）
        /// </summary>
        protected virtual void GoBack(object sender, RoutedEventArgs e)
        {
            // Does nothing when the page isn't hosted in a frame or the frame has no back history.
            if (this.Frame != null && this.Frame.CanGoBack)
            {
                this.Frame.GoBack();
            }
        }

        /// <summary>
        /// 视图状态对应的 VisualState 名称（ApplicationViewStates 组）
        /// </summary>
        protected virtual string DetermineVisualState(ApplicationViewState viewState)
        {
            // The enum's name becomes the state name, e.g. ApplicationViewState.Snapped gives
            // "Snapped", so the XAML VisualStates must use exactly that spelling.
            return viewState.ToString();
        }

        public void InvalidateVisualState()
        {
            // Passing false switches states without running transitions.
            VisualStateManager.GoToState(this, this.DetermineVisualState(ApplicationView.Value), false);
        }

        /// <summary>
        /// 按 ActionHandle 打开数据项或行动项对应的页面
        /// </summary>
        protected async void RouteItem(object item)
        {
            ActionHandle actionHandle = new ActionHandle();
            // ActionHandle reports its outcome through DoneHandle; the frame navigates only when
            // that callback asks for navigation and supplies a page type, otherwise nothing
            // happens here.
            actionHandle.DoneHandle += (navType, outParam, isNav) =>
            {
                if (isNav && navType != null)
                {
                    this.Frame.Navigate(navType, outParam);
                }
            };
            // Callers don't wait for this; the method returns to them at its first pause inside
            // Navigate.
            await actionHandle.Navigate(item);
        }

        /// <summary>
        /// 点击元素时按它的 Tag（行动项）打开页面；可用作 Click 或 Tapped 的处理程序
        /// </summary>
        protected void RouteTag(object sender, object e)
        {
            // The cast requires a FrameworkElement sender; an element with a null Tag is ignored.
            object tag = ((FrameworkElement)sender).Tag;
            if (tag != null)
            {
                RouteItem(tag);
            }
        }

        /// <summary>
        /// 点击图片时用大图查看页面打开它的 Tag（一个图片地址或地址列表）
        /// </summary>
        protected void OpenPicture(object sender, object e)
        {
            object tag = ((FrameworkElement)sender).Tag;
            if (tag != null && tag.ToString() != "")
            {
                // A List<string> Tag is passed on unchanged; any other Tag becomes a one-element
                // list holding its ToString() text, e.g. a single address string gives a list with
                // just that address.
                this.Frame.Navigate(typeof(ImageViewerPage), tag as List<string> ?? new List<string> { tag.ToString() });
            }
        }

        /// <summary>
        /// 内容页的载入：取内容，标题为应答的 Title（没有时为行动项名称），应答的行动项放进应用栏；失败时提示
        /// </summary>
        protected async Task<ContentShow> LoadContent(ActionItem actionItem, double picWidth, TextBlock pageTitle, ProgressBar progressBar, Panel actionPanel)
        {
            ZendenexDataSource source = new ZendenexDataSource();
            ContentShow content = await source.ZendenexShow(actionItem, picWidth, 1);
            // The progress bar is hidden before the result is checked, so it goes away on failure
            // as well.
            progressBar.Visibility = Visibility.Collapsed;
            // Falls back from the reply's Title to the action name, then to an empty string.
            pageTitle.Text = source.Title ?? actionItem.ActionName ?? "";
            if (!source.IsOK || content == null)
            {
                // On failure ReturnCode is shown and null is returned, which callers must check
                // before using the content.
                ShowMessage(source.ReturnCode);
                return null;
            }
            // RouteTag is handed over as the click handler for the buttons built from
            // content.ActionItems.
            AppBarIcon.SetActionButtons(actionPanel, content.ActionItems, RouteTag);
            return content;
        }

        /// <summary>
        /// 标题为“提示”的消息框；已有消息框打开时不再显示
        /// </summary>
        protected static async void ShowMessage(string message)
        {
            try
            {
                // A null message falls back to a generic failure text; any exception from
                // ShowAsync is swallowed.
                await new MessageDialog(message ?? "操作失败", "提示").ShowAsync();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 列表横向滚动到末尾时调用 loadMore（翻页）
        /// </summary>
        protected static void WhenScrolledToEnd(ListViewBase list, Action loadMore)
        {
            list.Loaded += (sender, e) =>
            {
                // The ScrollViewer is looked up only after Loaded, once the list's template has
                // produced it; if none is found, nothing is hooked.
                ScrollViewer viewer = Func.FindVisualChild<ScrollViewer>(list);
                if (viewer != null)
                {
                    viewer.ViewChanged += (s, args) =>
                    {
                        // Intermediate views during a drag or animation are skipped, and the
                        // 10-pixel slack treats near-end as the end: with ScrollableWidth 1200,
                        // any settled offset from 1190 on calls loadMore, again on each such view.
                        if (!args.IsIntermediate && viewer.HorizontalOffset >= viewer.ScrollableWidth - 10)
                        {
                            loadMore();
                        }
                    };
                }
            };
        }

        private void WindowSizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            this.InvalidateVisualState();
        }
    }
}
