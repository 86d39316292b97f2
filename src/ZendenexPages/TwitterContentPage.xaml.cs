/*
 * Shows one loaded item: LoadState keeps the action item passed by navigation, awaits LoadContent
 * with the page's title, progress bar and action panel, and binds the reply's WeiboItem to
 * contentRoot.
 */
using System;
using System.Collections.Generic;
using SyviDex.Common;
using SyviDex.DataModel;

namespace SyviDex.ZendenexPages
{
    /// <summary>
    /// 一条微博和它的评论、转发
    /// </summary>
    public sealed partial class TwitterContentPage : LayoutAwarePage
    {
        /// <summary>
        /// Set in LoadState and read by the share handler at share time, so sharing before loading
        /// passes null.
        /// </summary>
        private ActionItem actionItem;

        public TwitterContentPage()
        {
            this.InitializeComponent();
            ShareHelp.ShareWhileLoaded(this, (sender, args) => ShareHelp.ShareContent(args, null, pageTitle.Text, actionItem));
        }

        protected override async void LoadState(Object navigationParameter, Dictionary<String, Object> pageState)
        {
            actionItem = (ActionItem)navigationParameter;
            ContentShow content = await LoadContent(actionItem, 520, pageTitle, progressBar, ActionPanel);
            if (content != null && content.CObject != null)
            {
                contentRoot.DataContext = content.CObject.WeiboItem;
            }
        }
    }
}
