/*
 * Shows cards in groups with catalogs beside them. The source's AllGroups and AllItems collections
 * are bound once, and each page is fetched by GetGroupByActionItem. ListPager loads page 1 in
 * LoadState and later pages when itemGridView is scrolled to its end.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using SyviDex.Common;
using SyviDex.DataModel;

namespace SyviDex.ZendenexPages
{
    /// <summary>
    /// 卡片分组列表（UIControl 1、3）：分类在左，卡片在右，滚动到末尾时载入下一页
    /// </summary>
    public sealed partial class ListGroupedItemsPage : LayoutAwarePage
    {
        private readonly ZendenexDataSource source = new ZendenexDataSource();
        private ActionItem actionItem;
        private readonly ListPager pager;

        public ListGroupedItemsPage()
        {
            this.InitializeComponent();
            pager = new ListPager(source, progressBar, LoadPage, ShowMessage);
            WhenScrolledToEnd(itemGridView, pager.LoadMore);
        }

        protected override void LoadState(Object navigationParameter, Dictionary<String, Object> pageState)
        {
            actionItem = (ActionItem)navigationParameter;
            pageTitle.Text = actionItem.ActionName ?? "";
            // Bound before the first load, so groups added by later pages appear without
            // rebinding.
            this.DefaultViewModel["Groups"] = source.AllGroups;
            this.DefaultViewModel["Catalogs"] = source.AllItems;
            pager.Load(1);
        }

        // 新的卡片分组追加到 AllGroups，分类在 AllItems
        private Task LoadPage(int page)
        {
            // The task is returned unawaited; ListPager awaits it and then reads IsOK and
            // NewListInfo from the same source.
            return source.GetGroupByActionItem(actionItem, 470, page);
        }

        private void ItemView_ItemClick(object sender, ItemClickEventArgs e)
        {
            RouteItem(((ZendenexDataItem)e.ClickedItem).Item);
        }
    }
}
