/*
 * Shows one product. The base page's LoadContent fetches the content for the navigation's
 * ActionItem, its TaobaoItem becomes contentRoot's data context, and GoodsInfo fills the picture
 * list and sets the buy button. The same ActionItem is passed to ShareHelp for sharing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml;
using SyviDex.Common;
using SyviDex.DataModel;

namespace SyviDex.ZendenexPages.Content
{
    /// <summary>
    /// 商品：图片、价格和商品信息、购买按钮、店铺、最新评价和相关商品
    /// </summary>
    public sealed partial class TaobaoContentPage : LayoutAwarePage
    {
        private ActionItem actionItem;

        public TaobaoContentPage()
        {
            this.InitializeComponent();
            ShareHelp.ShareWhileLoaded(this, (sender, args) => ShareHelp.ShareContent(args, null, pageTitle.Text, actionItem));
        }

        protected override async void LoadState(Object navigationParameter, Dictionary<String, Object> pageState)
        {
            actionItem = (ActionItem)navigationParameter;
            ContentShow content = await LoadContent(actionItem, 400, pageTitle, progressBar, ActionPanel);
            // Missing content, CObject or TaobaoItem leaves the page with no data context.
            TaobaoItem taobao = content == null || content.CObject == null ? null : content.CObject.TaobaoItem;
            if (taobao == null)
            {
                return;
            }
            contentRoot.DataContext = taobao;
            if (taobao.GoodsInfo != null)
            {
                // PictureList 是以逗号分隔的图片地址
                List<string> urls = (taobao.GoodsInfo.PictureList ?? "").Split(new[] { ',', '|', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(u => u.Trim()).ToList();
                // The same list object is both the items and the Tag of pictures.
                pictures.ItemsSource = urls;
                pictures.Tag = urls;
                ButtonDetails details = taobao.GoodsInfo.ButtonDetails;
                // A null ButtonDetails collapses and disables the button. Otherwise Showable
                // decides visibility, and Disable turns it off.
                buyButton.Visibility = details != null && details.Showable ? Visibility.Visible : Visibility.Collapsed;
                buyButton.IsEnabled = details != null && !details.Disable;
            }
        }
    }
}
