/*
 * Shows a user's page: LoadState keeps the navigation's action item, awaits LoadContent with the
 * title, progress bar and action panel, and binds the reply's WeiboPersonal to contentRoot, while
 * sharing sends the page title and that same action item.
 */
using System;
using System.Collections.Generic;
using SyviDex.Common;
using SyviDex.DataModel;

namespace SyviDex.ZendenexPages
{
    /// <summary>
    /// 微博用户的主页：资料、微博、关注和粉丝
    /// </summary>
    public sealed partial class TwitterPersonalContentPage : LayoutAwarePage
    {
        private ActionItem actionItem;

        public TwitterPersonalContentPage()
        {
            this.InitializeComponent();
            ShareHelp.ShareWhileLoaded(this, (sender, args) => ShareHelp.ShareContent(args, null, pageTitle.Text, actionItem));
        }

        protected override async void LoadState(Object navigationParameter, Dictionary<String, Object> pageState)
        {
            actionItem = (ActionItem)navigationParameter;
            ContentShow content = await LoadContent(actionItem, 480, pageTitle, progressBar, ActionPanel);
            // Null content, or content without a CObject, leaves contentRoot's DataContext
            // unchanged.
            if (content != null && content.CObject != null)
            {
                contentRoot.DataContext = content.CObject.WeiboPersonal;
            }
        }
    }
}
