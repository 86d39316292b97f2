/*
 * Shows a paged list of items for the ActionItem passed in on navigation, with a detail pane that
 * shows the selected item as a web page, as raw HTML in the WebView, or as an article rendered
 * into the rich text block. LoadState copies the parameter and calls LoadList, which builds a
 * fresh data source and pager. Page_Loaded hooks the list's ScrollViewer so that reaching the
 * bottom asks the pager for the next page. A selection can show content, replace the list with a
 * sub-list, or append a menu parameter and reload. currentUri, currentTitle and currentActionItem
 * hold what the share handler sends; OnNavigatedTo subscribes to sharing and OnNavigatedFrom
 * unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Popups;
using SyviDex.Common;
using SyviDex.DataModel;
using SyviDex.ZendenexPages;
using Windows.Security.Cryptography;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Animation;

namespace SyviDex
{
    public sealed partial class SplitPage : LayoutAwarePage
    {
        private DataTransferManager dataTransferManager;
        /// <summary>
        /// Share state: the web load handler sets the URI and title, and the article path sets the
        /// action item and clears the URI.
        /// </summary>
        private Uri currentUri;
        private string currentTitle;
        private ActionItem currentActionItem;
        private ScrollViewer svListView;
        /// <summary>
        /// The page's own copy of the navigation ActionItem; menu selections append to its
        /// ActionParam before the list is reloaded.
        /// </summary>
        private ActionItem _actionitem;
        /// <summary>
        /// Both are replaced on every LoadList call, so paging always works on the most recently
        /// built source.
        /// </summary>
        private ListPager pager;
        private ZendenexDataSource source;

        public SplitPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 参数是列表的行动项：载入内容列表和分类
        /// </summary>
        protected override void LoadState(Object navigationParameter, Dictionary<String, Object> pageState)
        {
            // 复制一份：分类参数会追加到 _actionitem 上，磁贴自己的行动项不变
            _actionitem = ((ActionItem)navigationParameter).Copy();
            // A null ActionName leaves the title empty instead of failing.
            pageTitle.Text = _actionitem.ActionName ?? "";
            LoadList();
        }

        /// <summary>
        /// 按 _actionitem 重新载入列表的第一页，之后滚动到末尾时翻页
        /// </summary>
        private void LoadList()
        {
            // A new source means earlier pages are dropped, and Items is rebound to the new
            // AllItems collection before page 1 is requested.
            source = new ZendenexDataSource();
            pager = new ListPager(source, progressBar, LoadPage, ShowMessage);
            this.DefaultViewModel["Items"] = source.AllItems;
            pager.Load(1);
        }

        private Task LoadPage(int page)
        {
            // Reads _actionitem at call time, so parameters appended by menu selections apply to
            // every page the pager asks for.
            return source.ActionItem(_actionitem, 130, page);
        }

        /// <summary>
        /// 当页面加载完成时发生，订阅列表的滚动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The ScrollViewer is found inside the list's template; if none is found, only the
            // first page is ever loaded.
            svListView = Common.Func.FindVisualChild<ScrollViewer>(itemListView);
            if (svListView!=null)
            {
                svListView.ViewChanged += ScrollView_ViewChanged;
            }
        }

        /// <summary>
        /// 列表（纵向）滚动到末尾时载入下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ScrollView_ViewChanged(object sender, ScrollViewerViewChangedEventArgs e)
        {
            ScrollViewer scrollViewer = sender as ScrollViewer;
            // Fires only once scrolling has settled and the view is within 10 pixels of the end:
            // with ScrollableHeight 2000, an offset of 1990 loads more and 1989 does not.
            if (!e.IsIntermediate && scrollViewer.VerticalOffset >= scrollViewer.ScrollableHeight - 10)
            {
                pager.LoadMore();
            }
        }

        // 订阅、取消订阅分享
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // The manager is taken for the current view so the share request comes to this page.
            this.dataTransferManager = DataTransferManager.GetForCurrentView();
            this.dataTransferManager.DataRequested += (dataTransferManager_DataRequested);
        }
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            // Unsubscribing keeps this page from answering share requests after it has been left.
            this.dataTransferManager.DataRequested -= (dataTransferManager_DataRequested);
            Loaded -= Page_Loaded;
        }
        // 分享
        void dataTransferManager_DataRequested(DataTransferManager sender, DataRequestedEventArgs args)
        {
            // Sends whatever the last web load or article load left in the share fields.
            ShareHelp.ShareContent(args, currentUri, currentTitle, currentActionItem);
        }

        // webview 可能显示失败
        private void webview_NavigationFailed(object sender, WebViewNavigationFailedEventArgs e)
        {
        }

        // webview 加载完成后的事件
        private void webview_LoadCompleted(object sender, NavigationEventArgs e)
        {
            // A load with a Uri becomes the share target and may call window.external.notify;
            // otherwise currentUri is cleared so a stale address is not shared.
            if (e.Uri != null)
            {
                // 允许当前页面调用window.external.notify
                ((WebView)sender).AllowedScriptNotifyUris = new[] { e.Uri };

                currentUri = e.Uri;
                try
                {
                    // The title is read through script; if the call throws, the previous title is
                    // kept.
                    currentTitle=webview.InvokeScript("eval", new string[] { "document.title" });
                }
                catch (Exception)
                {
                }
            }
            else
            {
                currentUri = null;
            }
        }

        /// <summary>
        /// 点击动作面板上的按钮，按按钮的Tag执行对应动作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ActionButton_Click(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;
            // The button's Tag carries the action object that ActionHandle acts on.
            FrameNavigated(b.Tag);
        }

        /// <summary>
        /// 创建ActionHandle并执行对应动作，完成后回调actionHandle_DoneHandle
        /// </summary>
        /// <param name="obj"></param>
        async void FrameNavigated(object obj)
        {
            // A new handle per call; its DoneHandle callback does the frame navigation when the
            // action asks for it.
            ActionHandle actionhandle=new ActionHandle();
            actionhandle.DoneHandle+=new ActionHandle.MyDoneHandle(actionHandle_DoneHandle);
            await actionhandle.Navigate(obj);
        }

        protected override void SaveState(Dictionary<String, Object> pageState)
        {
            if (itemsViewSource.View != null)
            {
                var selectedItem = itemsViewSource.View.CurrentItem;
            }
        }

        /// <summary>
        /// 当页面处于纵向全屏或贴靠视图（逻辑页导航）时，输出true
        /// </summary>
        /// <param name="viewState"></param>
        /// <returns></returns>
        bool UsingLogicalPageNavigation(ApplicationViewState? viewState = null)
        {
            // Without an argument, the current application view state is checked.
            var appViewState = viewState ?? ApplicationView.Value;
            return appViewState == ApplicationViewState.FullScreenPortrait ||
                   appViewState == ApplicationViewState.Snapped;
        }

        private async void ItemListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Re-evaluating the visual state moves between the list view and the detail view in
            // narrow layouts.
            if (UsingLogicalPageNavigation())
            {
                // When logical page navigation is in effect and there's a selected item that
                // item's details are currently displayed.  Clearing the selection will return
                // to the item list.  From the user's point of view this is a logical backward
               // navigation.
                this.InvalidateVisualState();
            }

            // 如果没有选择任何项目，隐藏进度条。
            if (e.AddedItems == null || e.AddedItems.Count == 0)
            {
                // An empty selection, such as the one GoBack causes, hides the progress bar and
                // shows nothing new.
                progressContentBar.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                return;
            }
            // The list holds ZendenexDataItem wrappers; the exact type checks below mean only
            // CItem and LItem themselves are handled.
            var item = ((ZendenexDataItem)e.AddedItems[0]).Item;
            if (item.GetType() == typeof(CItem))   // 当是最终内容时
            {
                var i_part = (CItem)item;            // 内容项
                // Only the first ActionItem decides how the item is shown.
                if (i_part.ActionItems.Count > 0 && (i_part.ActionItems[0].ActionType == ActionItem.ActionTypes.ContentPageSkip || i_part.ActionItems[0].ActionType == ActionItem.ActionTypes.WebShow))   // 当包含行动项是最终内容或网址时
                {
                    // The detail pane is reset to a placeholder and scrolled to the top before
                    // anything is loaded, so old content is not left showing.
                    progressContentBar.Visibility = Windows.UI.Xaml.Visibility.Visible;
                    // 初始化
                    itemDetail.Visibility = Windows.UI.Xaml.Visibility.Visible;
                    itemShowDetail.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                    webview.NavigateToString("内容载入中……");
                    richtext.Blocks.Clear();
                    Paragraph phLoading = new Paragraph();
                    phLoading.TextAlignment = TextAlignment.Center;
                    Run r = new Run();
                    r.Text = "内容载入中……";
                    r.FontSize = 16;
                    phLoading.Inlines.Add(r);
                    richtext.Blocks.Add(phLoading);
                    itemDetail.ScrollToVerticalOffset(0);
                    itemDetail.ScrollToHorizontalOffset(0);
                    // 点击跳转到详情网址（本地分享时操作）
                    if (i_part.ActionItems[0].ActionType == ActionItem.ActionTypes.WebShow)
                    {
                        // A WebShow item is opened directly from its SourceID, and the web pane
                        // replaces the text pane.
                        webview.Navigate(new Uri(i_part.ActionItems[0].SourceID));
                        itemDetail.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                        itemShowDetail.Visibility = Windows.UI.Xaml.Visibility.Visible;
                        progressContentBar.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                    }
                    else
                    {
                        // 文章载入中
                        ZendenexDataSource src = new ZendenexDataSource();
                        // Set before the await, so a share during loading already refers to this
                        // article and not to an earlier web page.
                        currentActionItem = i_part.ActionItems[0];
                        currentUri = null;
                        ContentShow cn = await src.ZendenexShow(i_part.ActionItems[0], 800, 1);
                        // 载入期间已选了别的项目时，这篇文章不再显示
                        if (itemListView.SelectedItem != e.AddedItems[0])
                        {
                            return;
                        }
                        // 文章载入完成
                        if (src.IsOK)
                        {
                            // Only a successful load updates the title and the action buttons in
                            // the panel.
                            currentTitle = src.Title;
                            AppBarIcon.SetActionButtons(ActionPanel, cn.ActionItems, ActionButton_Click);
                            // Non-empty original HTML goes to the WebView; otherwise the article
                            // is rendered as rich text.
                            if (!string.IsNullOrEmpty(cn.OrgHTML))
                            {
                                itemDetail.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                                itemShowDetail.Visibility = Windows.UI.Xaml.Visibility.Visible;
                                webview.NavigateToString(cn.OrgHTML);
                            }
                            else
                            {
                                richtext.Blocks.Clear();
                                itemDetail.Visibility = Windows.UI.Xaml.Visibility.Visible;
                                itemShowDetail.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                                // The renderer gets FrameNavigated, so actions inside the article
                                // go through the same ActionHandle path as the panel buttons.
                                new ArticleRender(richtext, currentActionItem, FrameNavigated, this.Frame).Render(cn);
                            }
                        }
                        else
                        {
                            // The source's ReturnCode is shown as the message; any failure to show
                            // the dialog is ignored.
                            var md = new MessageDialog(src.ReturnCode, "提示");
                            try
                            {
                                await md.ShowAsync();
                            }
                            catch { 
                            
                            }
                        }
                    }
                }
                else   // 行动项不是最终内容时，载入下一级列表
                {
                    if (i_part.ActionItems.Count > 0)
                    {
                        // The sub-list replaces the Items binding directly and does not go through
                        // the pager.
                        var menulst = await new ZendenexDataSource().ActionItem(i_part.ActionItems[0], 250, 1);
                        this.DefaultViewModel["Items"] = menulst;
                    }
                }
            }
            else if (item.GetType() == typeof(LItem))  // 菜单项，追加参数后载入下一级列表
            {
                progressContentBar.Visibility = Windows.UI.Xaml.Visibility.Visible;
                var l_part = (LItem)item;             // 菜单项
                // String concatenation, so successive menu picks add up: with ActionParam "x" and
                // menu parameter "y", the next request uses "xy".
                _actionitem.ActionParam += l_part.ActionParam;
                LoadList();
            }
            // Reached by every branch except the early returns, including after the awaits in the
            // content branch.
            progressContentBar.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
        }

        /// <summary>
        /// 当actionhandle完成执行，用于跳转页面（主要是行动项*是行动内容）
        /// </summary>
        /// <param name="NavType"></param>
        /// <param name="OutParam"></param>
        /// <param name="IsNav"></param>
        private void actionHandle_DoneHandle(Type NavType,object OutParam, bool IsNav)
        {
            if (IsNav)
            {
                // The frame navigates only when the handle reports IsNav; the progress bar is
                // hidden either way.
                this.Frame.Navigate(NavType, OutParam);
            }
            progressBar.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
        }

        /// <summary>
        /// 点击返回时，如果处于逻辑页导航且已选中项目，就回到列表，否则返回上一个页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void GoBack(object sender, RoutedEventArgs e)
        {
            if (UsingLogicalPageNavigation() && itemListView.SelectedItem != null)
            {
                // When logical page navigation is in effect and there's a selected item that
                // item's details are currently displayed.  Clear the selection to show the list.
                itemListView.SelectedItem = null;
            }
            else
            {
                // When logical page navigation is not in effect, or when there is no selected
                // item, use the default back button behavior.
                base.GoBack(sender, e);
            }
        }

        /// <summary>
        /// 添加返回按钮状态，当改变页面时。
        /// </summary>
        /// <param name="viewState">View state for which the visual state is desired.</param>
        /// <returns>Name of the desired visual state.  See documentation for
        /// <see cref="VisualStates"/> for allowed values.</returns>
        protected override string DetermineVisualState(ApplicationViewState viewState)
        {
            // 逻辑页导航且已选中项目时，显示详情
            bool CanGoBack = UsingLogicalPageNavigation(viewState) && itemListView.SelectedItem != null;
            
            // Back is offered either to leave the detail view in narrow layouts or to go back in
            // frame history.
            this.DefaultViewModel["CanGoBack"] = CanGoBack || (this.Frame != null && this.Frame.CanGoBack);

            // Wide states are chosen by window width alone and return before the detail suffix is
            // added: 1366 gives the wide state and 1024 gives the narrow one.
            if (viewState == ApplicationViewState.Filled || viewState == ApplicationViewState.FullScreenLandscape)
            {
                double w = Window.Current.Bounds.Width;
                if (w >= 1366)
                {
                    return "FullScreenLandscapeOrWide";
                }else
                return "FilledOrNarrow";
            }
            var specificState = base.DetermineVisualState(viewState);
            if (CanGoBack==false) return specificState;
            else
            {
                // When the detail view is active, "_Detail" is appended to the base state name, so
                // a base state X becomes "X_Detail".
                return specificState + "_Detail";
            }
        }

        /// <summary>
        /// 底部点击返回按钮，回到Main
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Home_Click(object sender, RoutedEventArgs e)
        {
            // Goes to Main with the string "Main" as its navigation parameter.
            base.Frame.Navigate(typeof(Main), "Main");
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            // Reload, back and forward run as script in the page the WebView is currently showing.
            webview.InvokeScript("eval", new string[] { "location.reload();" });
        }

        private void WebPrevious_Click(object sender, RoutedEventArgs e)
        {
            webview.InvokeScript("eval", new string[] { "history.go(-1);" });
        }

        private void WebNext_Click(object sender, RoutedEventArgs e)
        {
            webview.InvokeScript("eval", new string[] { "history.go(1);" });
        }

        private void BottomAppBar1_Opened(object sender, object e)
        {
            
            // Shrinks the WebView by 170 while the app bar is open, but only once it has been laid
            // out with a positive height.
            double h = webview.ActualHeight;
            if (h > 0)
            {
                webview.Height = h - 170;
            }
        }

        private void BottomAppBar1_Closed(object sender, object e)
        {
            // Gives back the 170 that was taken off when the app bar opened.
            webview.Height = webview.Height+170;
        }
    }
}
