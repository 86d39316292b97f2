using System;
using System.Collections.Generic;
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
        private Uri currentUri;
        private string currentTitle;
        private ActionItem currentActionItem;
        private ScrollViewer svListView;
        private ActionItem _actionitem;

        public SplitPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 当页面加载完成时发生，订阅列表的滚动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The list's inner ScrollViewer only exists once its template has been applied, so it
            // is searched for after loading. If none is found, no scroll handler is attached.
            svListView = Common.Func.FindVisualChild<ScrollViewer>(itemListView);
            if (svListView!=null)
            {
                svListView.ViewChanged += ScrollView_ViewChanged;
            }
        }

        /// <summary>
        /// 列表滚动时读取滚动位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ScrollView_ViewChanged(object sender, ScrollViewerViewChangedEventArgs e)
        {
            ScrollViewer scrollViewer = sender as ScrollViewer;
            double scroable=scrollViewer.ScrollableWidth;
            double scroHorizontal=scrollViewer.HorizontalOffset;
        }

        // 订阅、取消订阅分享
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            this.dataTransferManager = DataTransferManager.GetForCurrentView();
            // The handler is added on each arrival and removed on leaving, so the page is never
            // registered twice for the same view.
            this.dataTransferManager.DataRequested += (dataTransferManager_DataRequested);
        }
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            this.dataTransferManager.DataRequested -= (dataTransferManager_DataRequested);
            Loaded -= Page_Loaded;
        }
        // 分享
        async void dataTransferManager_DataRequested(DataTransferManager sender, DataRequestedEventArgs args)
        {
            // Precedence for what gets shared: a loaded web address (currentUri) wins over the
            // article's action item. Only when both are null is sharing refused.
            if (currentUri == null && currentActionItem == null)
            {
                args.Request.FailWithDisplayText("暂时没有可分享内容");
            }
            else if (currentUri != null)
            {
                args.Request.Data.Properties.Title = "分享：" + (currentTitle ?? "");
                args.Request.Data.Properties.Description = "分享：" + (currentTitle ?? ""); // The description is optional.
                args.Request.Data.SetText((currentTitle ?? "无标题") + "(分享自《" + Application.Current.Resources["AppName"] + "》Windows8版)");
                args.Request.Data.SetUri(currentUri);
            }
            else if (currentActionItem != null)
            {
                // The share request is answered after an await, so a deferral is needed. Without
                // it, the share pane reads the request as soon as this handler returns, before any
                // data is set.
                DataRequestDeferral Deferral = args.Request.GetDeferral();
                var src = new ZendenexDataSource();
                // Asks the service for a shareable address for the current article. The result is
                // used only when src.IsOK is true.
                string NewsURL = await src.Share2AIID(currentActionItem,currentTitle);
                if (src.IsOK)
                {
                    args.Request.Data.Properties.Title = "分享：" + (currentTitle ?? "");
                    args.Request.Data.Properties.Description = "分享：" + (currentTitle ?? ""); // The description is optional.
                    args.Request.Data.SetText((currentTitle ?? "无标题") + "(分享自《" + Application.Current.Resources["AppName"] + "》Windows8版)");
                    args.Request.Data.SetUri(new Uri(NewsURL));
                }
                else
                {
                    args.Request.FailWithDisplayText("暂时没有可分享内容");
                }
                // Completes the deferral on both the success and the failure branch, so the share
                // pane is never left waiting.
                Deferral.Complete();
            }
        }

        // webview 可能显示失败
        private void webview_NavigationFailed(object sender, WebViewNavigationFailedEventArgs e)
        {
        }

        // webview 加载完成后的事件
        private void webview_LoadCompleted(object sender, NavigationEventArgs e)
        {
            if (e.Uri != null)
            {
                // 允许当前页面调用window.external.notify
                ((WebView)sender).AllowedScriptNotifyUris = new[] { e.Uri };

                currentUri = e.Uri;
                try
                {
                    // Reads the page title by running script inside the page. If the call throws,
                    // the catch keeps the previous currentTitle.
                    currentTitle=webview.InvokeScript("eval", new string[] { "document.title" });
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Loads with no address, such as strings passed to NavigateToString, clear
                // currentUri. Sharing then falls back to currentActionItem.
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
            // The button's Tag is handed to ActionHandle as the action to run.
            FrameNavigated((object)b.Tag);
        }

        /// <summary>
        /// 创建ActionHandle并执行对应动作，完成后回调actionHandle_DoneHandle
        /// </summary>
        /// <param name="obj"></param>
        async void FrameNavigated(object obj)
        {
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
            var appViewState = viewState ?? ApplicationView.Value;
            // Only portrait and snapped view show list and detail one at a time. Every other view
            // shows both side by side.
            return appViewState == ApplicationViewState.FullScreenPortrait ||
                   appViewState == ApplicationViewState.Snapped;
        }

        private async void ItemListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // In portrait or snapped view, a change of selection switches between list and detail.
            // Recomputing the visual state picks the matching "_Detail" state or the plain one.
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
                progressContentBar.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                return;
            }
            // Only the first newly selected item is handled. The type check below uses exact
            // types, so subclasses of CItem or LItem match neither branch.
            var item = ((ZendenexDataItem)e.AddedItems[0]).Item;
            if (item.GetType() == typeof(CItem))   // 当是最终内容时
            {
                var i_part = (CItem)item;            // 内容项
                if (i_part.ActionItems.Count > 0 && i_part.ActionItems[0].ActionType == 2)   // 当包含行动项是最终内容时
                {
                    progressContentBar.Visibility = Windows.UI.Xaml.Visibility.Visible;
                    // 初始化
                    itemDetail.Visibility = Windows.UI.Xaml.Visibility.Visible;
                    itemShowDetail.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                    // Puts a loading text into the hidden web view, so stale content from the last
                    // item does not show if it is switched on early.
                    webview.NavigateToString("内容载入中……");
                    richtext.Blocks.Clear();
                    Paragraph phLoading = new Paragraph();
                    phLoading.TextAlignment = TextAlignment.Center;
                    Run r = new Run();
                    r.Text = "内容载入中……";
                    r.FontSize = 16;
                    phLoading.Inlines.Add(r);
                    richtext.Blocks.Add(phLoading);
                    // Starts every newly loaded article at the top-left of the detail pane.
                    itemDetail.ScrollToVerticalOffset(0);
                    itemDetail.ScrollToHorizontalOffset(0);
                    // 点击跳转到详情网址（本地分享时操作）
                    if (i_part.ActionItems[0].ActionType == 10)
                    {
                        webview.Navigate(new Uri(i_part.ActionItems[0].SourceID));
                        itemDetail.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                        itemShowDetail.Visibility = Windows.UI.Xaml.Visibility.Visible;
                        progressContentBar.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                    }
                    else
                    {
                        // 文章载入中
                        ZendenexDataSource src = new ZendenexDataSource();
                        // Remembers the article's action item for sharing and for links inside it.
                        // currentUri is cleared so the share handler uses this item.
                        currentActionItem = i_part.ActionItems[0];
                        currentUri = null;
                        ContentShow cn = await src.ZendenexShow(i_part.ActionItems[0], 800, 1);
                        // 文章载入完成
                        if (src.IsOK)
                        {
                            currentTitle = src.Title;
                            // A non-empty OrgHTML is shown as-is in the web view. Otherwise the
                            // article is built from cn.Items as rich text.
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
                                Paragraph p = new Paragraph();
                                p.TextAlignment = TextAlignment.Center;
                                //招标方
                                String strRootUrl = "http://apiimg.example";
                                // When a CorpTitle is present, the header shows it followed by the
                                // optional date and source. Otherwise only cn.Title is shown, with
                                // an empty text when that is null.
                                if (!string.IsNullOrEmpty(cn.CorpTitle))
                                {
                                    Run runTitle = new Run();
                                    runTitle.Text = cn.CorpTitle;
                                    runTitle.FontSize = 20;
                                    p.Inlines.Add(runTitle);

                                    if (!string.IsNullOrEmpty(cn.CorpAddDate))
                                    {
                                        //时间
                                        Run run = new Run();
                                        run.Text = "日期：" + cn.CorpAddDate;
                                        p.Inlines.Add(run);
                                    }

                                    if (!string.IsNullOrEmpty(cn.CorpSource))
                                    {
                                        //来源
                                        Run run = new Run();
                                        run.Text = "来源：" + cn.CorpSource;
                                        p.Inlines.Add(run);
                                    }
                                }
                                else
                                {
                                    Run runTitle = new Run();
                                    runTitle.Text = (cn.Title ?? "");
                                    runTitle.FontSize = 20;
                                    p.Inlines.Add(runTitle);
                                }
                                richtext.Blocks.Add(p);
                                //原文
                                if (cn.Items != null && cn.Items.Count > 0)
                                {                          
                                    // Each HtmlItem becomes its own paragraph. TYPE picks the
                                    // content: -3 is an image with an optional link, 0 is text, 1
                                    // is a link, 2 is an image, and 3 is a location image. Types 4
                                    // to 7 produce nothing.
                                    foreach (HtmlItem htmlitem in cn.Items)
                                    {                                      
                                        Paragraph ph = new Paragraph();
                                        ph.TextAlignment = TextAlignment.Left;

                                        bool canAdd = false;

                                        if (htmlitem != null)
                                        {
                                            switch (htmlitem.TYPE)
                                            {
                                                case -3:
                                                    if (!string.IsNullOrEmpty(htmlitem.URL))
                                                    {
                                                        if (!string.IsNullOrEmpty(htmlitem.IMGURL))
                                                        {
                                                            try
                                                            {
                                                                InlineUIContainer blank = new InlineUIContainer();
                                                                BitmapImage bii = new BitmapImage();
                                                                // Images are fetched through the image service below
                                                                // strRootUrl, with a 500 by 500 limit. They start as
                                                                // a 100 by 100 placeholder until the picture
                                                                // arrives.
                                                                bii.UriSource = new Uri(strRootUrl + "/utility/ImageShow.ashx?u=" + htmlitem.IMGURL + "&LimitWidth=500&LimitHeight=500");
                                                                Image img = new Image();                                                              
                                                                img.Source = bii;
                                                                img.Width = 100;
                                                                img.Height = 100;
                                                                bii.ImageFailed+=(se, ev) =>
                                                                {
                                                                    // On failure the picture is swapped for the packaged
                                                                    // error image at 32 by 32, and the line height
                                                                    // follows so the row keeps its size.
                                                                    img.Source = new BitmapImage(new Uri("ms-appx:///Assets/picture_error.png", UriKind.Absolute));
                                                                    img.Width = 32;
                                                                    img.Height = 32;
                                                                    ph.LineHeight = 32;
                                                                };
                                                                bii.ImageOpened += (imageSender, imageE) =>
                                                                {
                                                                    // After loading, the image takes its real pixel
                                                                    // size. The paragraph's line height is set to the
                                                                    // same value so the picture is not clipped. For
                                                                    // example, a 300 by 200 picture gives a line height
                                                                    // of 200.
                                                                    img.Width = bii.PixelWidth;
                                                                    img.Height = bii.PixelHeight;
                                                                    ph.LineHeight = bii.PixelHeight;
                                                                };

                                                                blank.Child = img;
                                                                ph.Inlines.Add(blank);
                                                                canAdd = true;
                                                            }
                                                            catch { }
                                                        }
                                                    }
                                                    else if (!string.IsNullOrEmpty(htmlitem.IMGURL))
                                                    {
                                                        try
                                                        {
                                                            InlineUIContainer blank = new InlineUIContainer();
                                                            BitmapImage bii = new BitmapImage();
                                                            bii.UriSource = new Uri(strRootUrl + "/utility/ImageShow.ashx?u=" + htmlitem.IMGURL + "&LimitWidth=500&LimitHeight=500");
                                                            Image img = new Image();
                                                            img.Source = bii;
                                                            img.Width = 100;
                                                            img.Height = 100;
                                                            bii.ImageFailed += (se, ev) =>
                                                            {
                                                                img.Source = new BitmapImage(new Uri("ms-appx:///Assets/picture_error.png", UriKind.Absolute));
                                                                img.Width = 32;
                                                                img.Height = 32;
                                                                ph.LineHeight = 32;
                                                            };
                                                            bii.ImageOpened += (imageSender, imageE) =>
                                                            {
                                                                img.Width = bii.PixelWidth;
                                                                img.Height = bii.PixelHeight;
                                                                ph.LineHeight = bii.PixelHeight;
                                                            };
                                                            blank.Child = img;
                                                            ph.Inlines.Add(blank);
                                                            canAdd = true;
                                                        }
                                                        catch{  }
                                                    }
                                                    break;
                                                case 0://文本
                                                    Run run = new Run();
                                                    run.Text = htmlitem.TXT;
                                                    ph.Inlines.Add(run);
                                                    canAdd = true;
                                                    break;
                                                case 1://链接
                                                    InlineUIContainer blankHP = new InlineUIContainer();
                                                    HyperlinkButton hplink = new HyperlinkButton();
                                                    hplink.Content = htmlitem.TXT;
                                                    hplink.Tag = htmlitem.URL;
                                                    hplink.Click += hplink_Click;
                                                    blankHP.Child = hplink;
                                                    ph.Inlines.Add(blankHP);
                                                    canAdd = true;
                                                    break;
                                                case 2://图片
                                                    try
                                                    {
                                                        InlineUIContainer blank = new InlineUIContainer();
                                                        BitmapImage bii = new BitmapImage();
                                                        bii.UriSource = new Uri(strRootUrl + "/utility/ImageShow.ashx?u=" + htmlitem.IMGURL + "&LimitWidth=500&LimitHeight=500");
                                                        Image img = new Image();
                                                        img.Source = bii;
                                                        img.Width = 100;
                                                        img.Height = 100;
                                                        // Tapping a picture opens the viewer page with the
                                                        // raw IMGURL as its parameter.
                                                        img.Tag = htmlitem.IMGURL;
                                                        img.Tapped += img_Tapped;
                                                        bii.ImageFailed += (se, ev) =>
                                                        {
                                                            img.Source = new BitmapImage(new Uri("ms-appx:///Assets/picture_error.png", UriKind.Absolute));
                                                            img.Width = 32;
                                                            img.Height = 32;
                                                            ph.LineHeight = 32;
                                                        };
                                                        bii.ImageOpened += (imageSender, imageE) =>
                                                        {
                                                            img.Width = bii.PixelWidth;
                                                            img.Height = bii.PixelHeight;
                                                            ph.LineHeight = bii.PixelHeight;
                                                        };
                                                        blank.Child = img;
                                                        ph.Inlines.Add(blank);
                                                        canAdd = true;
                                                    }
                                                    catch { }
                                                    break;
                                                case 3://地理信息
                                                    try
                                                    {
                                                        InlineUIContainer blank = new InlineUIContainer();
                                                        BitmapImage bii = new BitmapImage();
                                                        bii.UriSource = new Uri(strRootUrl + "/utility/ImageShow.ashx?u=" + htmlitem.IMGURL + "&LimitWidth=500&LimitHeight=500");
                                                        Image img = new Image();
                                                        img.Source = bii;
                                                        img.Width = 100;
                                                        img.Height = 100;
                                                        // A location image carries its link in Tag and
                                                        // reuses the link handler, so tapping it behaves
                                                        // like a link.
                                                        img.Tag = htmlitem.URL;
                                                        img.Tapped += hplink_Click;
                                                        bii.ImageFailed += (se, ev) =>
                                                        {
                                                            img.Source = new BitmapImage(new Uri("ms-appx:///Assets/picture_error.png", UriKind.Absolute));
                                                            img.Width = 32;
                                                            img.Height = 32;
                                                            ph.LineHeight = 32;
                                                        };
                                                        bii.ImageOpened += (imageSender, imageE) =>
                                                        {
                                                            img.Width = bii.PixelWidth;
                                                            img.Height = bii.PixelHeight;
                                                            ph.LineHeight = bii.PixelHeight;
                                                        };
                                                        blank.Child = img;
                                                        ph.Inlines.Add(blank);
                                                        canAdd = true;
                                                    }
                                                    catch { }
                                                    break;
                                                case 4://视频
                                                    break;
                                                case 5://语音
                                                    break;
                                                case 6://文档
                                                    break;
                                                case 7://软件
                                                    break;
                                            }
                                        }

                                        // Only paragraphs that got content are added. Null items,
                                        // unknown types and images whose address failed leave no
                                        // empty lines behind.
                                        if(canAdd)
                                            this.richtext.Blocks.Add(ph);
                                    }
                                }
                                else
                                {
                                    Paragraph ph = new Paragraph();
                                    ph.TextAlignment = TextAlignment.Left;
                                    Run run = new Run();
                                    ph.Inlines.Add(run);
                                    // Status 0 shows the service's return code. The empty-content
                                    // text appears only when Items is null. In any other case, the
                                    // paragraph stays blank.
                                    if (cn.StatusInfo.Status == 0)
                                    {
                                        run.Text = "网页读取错误，错误信息：" + cn.StatusInfo.ReturnCode;
                                    }
                                    else if (cn.Items == null)
                                    {
                                        run.Text = "网页内容为空，可能是对方网站故障";
                                    }
                                    richtext.Blocks.Add(ph);
                                }
                            }
                        }
                        else
                        {
                            // The service gave no content, so its return code is shown to the
                            // user. ShowAsync can throw when another dialog is already open; that
                            // error is ignored.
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
                    // An item whose first action is not final content loads the next list level.
                    // Up to 250 entries are requested, and they replace the bound Items.
                    if (i_part.ActionItems.Count > 0)
                    {
                        var menulst = await new ZendenexDataSource().ActionItem(i_part.ActionItems[0], 250, 1);
                        this.DefaultViewModel["Items"] = menulst;
                    }
                }
            }
            else if (item.GetType() == typeof(LItem))  // 菜单项，追加参数后载入下一级列表
            {
                progressContentBar.Visibility = Windows.UI.Xaml.Visibility.Visible;
                var l_part = (LItem)item;             // 菜单项
                // Each menu pick appends its parameter to the shared _actionitem. Parameters
                // therefore add up across picks, and the list is reloaded with the combined value.
                _actionitem.ActionParam += l_part.ActionParam;
                var menulst = await new ZendenexDataSource().ActionItem(_actionitem, 250, 1);
                this.DefaultViewModel["Items"] = menulst;
            }
            // The content progress bar is hidden on every path that reaches the end of the
            // handler, including the list-reload branches.
            progressContentBar.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
        }

        /// <summary>
        /// 点击图片，进入大图查看界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void img_Tapped(object sender, TappedRoutedEventArgs e)
        {
            Image img = sender as Image;
            this.Frame.Navigate(typeof(SyviDex.ZendenexPages.Others.ImageViewerPage), img.Tag);
        }

        /// <summary>
        /// 点击正文内的链接，弹出对应的doActionItem
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void hplink_Click(object sender, object e)
        {
            // The Tag holds a URL-escaped Base64 string of a UTF-8 address. It is unescaped, then
            // decoded, then read as text. Any error during decoding ignores the click.
            string a = ((FrameworkElement)sender).Tag.ToString();
            try
            {
                var buf = CryptographicBuffer.DecodeFromBase64String(Uri.UnescapeDataString(a));
                byte[] nBuf;
                CryptographicBuffer.CopyToByteArray(buf, out nBuf);
                string url = System.Text.Encoding.UTF8.GetString(nBuf, 0, nBuf.Length);

                // Works on a copy so currentActionItem, which sharing still uses, is not changed.
                // ActionType 10 is the kind that the list handler opens directly as a web address
                // from SourceID.
                var newAction=currentActionItem.Copy();
                newAction.SourceID=url;
                newAction.ActionType=10;
                newAction.ActionID=20;
                newAction.ZID = 0;
                FrameNavigated(newAction);

            }
            catch (Exception) { }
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
                this.Frame.Navigate(NavType, OutParam);
            }
            // The top progress bar is hidden after every action, whether or not it navigated.
            progressBar.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
        }

        /// <summary>
        /// 点击返回时，如果处于逻辑页导航且已选中项目，就回到列表，否则返回上一个页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void GoBack(object sender, RoutedEventArgs e)
        {
            // In portrait or snapped view with an item open, back only returns to the list.
            // Otherwise it leaves the page.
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
            
            // The back button stays enabled while a detail view can be closed, even when the frame
            // has no history.
            this.DefaultViewModel["CanGoBack"] = CanGoBack || (this.Frame != null && this.Frame.CanGoBack);

            if (viewState == ApplicationViewState.Filled || viewState == ApplicationViewState.FullScreenLandscape)
            {
                double w = Window.Current.Bounds.Width;
                // Landscape or filled windows at least 1366 pixels wide keep the wide 610-pixel
                // list column. Narrower ones use the 420-pixel state.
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
                // The "_Detail" suffix must match the state names in SplitPage.xaml
                // (FullScreenPortrait_Detail, Snapped_Detail). The base state name has to come
                // from that same list.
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
            base.Frame.Navigate(typeof(Main), "Main");
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            // Runs the reload inside the page currently shown in the web view. Back and forward
            // below use its history the same way.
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
            
            double h = webview.ActualHeight;
            if (h > 0)
            {
                // Shrinks the web view by 170 pixels so the open app bar does not cover it.
                // BottomAppBar1_Closed adds the same 170 back, so the two numbers must stay equal.
                // When the view has not been laid out yet (ActualHeight is 0), the height is left
                // alone.
                webview.Height = h - 170;
            }
        }

        private void BottomAppBar1_Closed(object sender, object e)
        {
            // Gives back the 170 pixels taken in BottomAppBar1_Opened. Changing one value without
            // the other makes the web view grow or shrink a little on every open and close of the
            // app bar.
            webview.Height = webview.Height+170;
        }
    }
}
