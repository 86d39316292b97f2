/*
 * Shows an article once LoadContent returns. A non-empty OrgHTML is loaded as a string into the
 * web view, and the rich text area is collapsed. Otherwise ArticleRender lays the Items out into
 * richtext.
 */
using System;
using System.Collections.Generic;
using Windows.UI.Xaml;
using SyviDex.Common;
using SyviDex.DataModel;

namespace SyviDex.ZendenexPages
{
    /// <summary>
    /// 文章：有 OrgHTML 时在网页中显示，否则按 Items 排版
    /// </summary>
    public sealed partial class ContentShowPage : LayoutAwarePage
    {
        private ActionItem actionItem;

        public ContentShowPage()
        {
            this.InitializeComponent();
            ShareHelp.ShareWhileLoaded(this, (sender, args) => ShareHelp.ShareContent(args, null, pageTitle.Text, actionItem));
        }

        protected override async void LoadState(Object navigationParameter, Dictionary<String, Object> pageState)
        {
            actionItem = (ActionItem)navigationParameter;
            ContentShow content = await LoadContent(actionItem, 800, pageTitle, progressBar, ActionPanel);
            // Null content renders nothing more.
            if (content == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(content.OrgHTML))
            {
                itemDetail.Visibility = Visibility.Collapsed;
                webview.Visibility = Visibility.Visible;
                webview.NavigateToString(content.OrgHTML);
            }
            else
            {
                // RouteItem is the link callback, so links in the text open their WebShow copy
                // through the page's own routing; this.Frame takes the image viewer navigation.
                new ArticleRender(richtext, actionItem, RouteItem, this.Frame).Render(content);
            }
        }
    }
}
