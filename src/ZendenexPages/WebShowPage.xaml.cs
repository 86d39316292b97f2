/*
 * Opens the action item's SourceID in a WebView titled with its ActionName, hides the progress bar
 * when a load ends or fails, and records the loaded address so sharing can pass it; the refresh,
 * back and forward buttons run script inside the loaded page.
 */
using System;
using System.Collections.Generic;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using SyviDex.Common;
using SyviDex.DataModel;

namespace SyviDex.ZendenexPages
{
    /// <summary>
    /// 网页：打开行动项的 SourceID
    /// </summary>
    public sealed partial class WebShowPage : LayoutAwarePage
    {
        /// <summary>
        /// Null until a load completes, so sharing before then passes no address.
        /// </summary>
        private Uri currentUri;

        public WebShowPage()
        {
            this.InitializeComponent();
            ShareHelp.ShareWhileLoaded(this, (sender, args) => ShareHelp.ShareContent(args, currentUri, pageTitle.Text, null));
        }

        protected override void LoadState(Object navigationParameter, Dictionary<String, Object> pageState)
        {
            ActionItem actionItem = (ActionItem)navigationParameter;
            pageTitle.Text = actionItem.ActionName ?? "";
            // new Uri needs an absolute address here; a relative or malformed SourceID throws
            // before anything loads.
            webview.Navigate(new Uri(actionItem.SourceID));
        }

        private void webview_LoadCompleted(object sender, NavigationEventArgs e)
        {
            progressBar.Visibility = Visibility.Collapsed;
            currentUri = e.Uri;
        }

        private void webview_NavigationFailed(object sender, WebViewNavigationFailedEventArgs e)
        {
            progressBar.Visibility = Visibility.Collapsed;
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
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
    }
}
