using System;
using System.Collections.Generic;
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
        private int page;
        private int loaded;
        private bool loading;

        public ListGroupedItemsPage()
        {
            this.InitializeComponent();
            WhenScrolledToEnd(itemGridView, LoadMore);
        }

        protected override void LoadState(Object navigationParameter, Dictionary<String, Object> pageState)
        {
            actionItem = (ActionItem)navigationParameter;
            pageTitle.Text = actionItem.ActionName ?? "";
            this.DefaultViewModel["Groups"] = source.AllGroups;
            this.DefaultViewModel["Catalogs"] = source.AllItems;
            Load(1);
        }

        private async void Load(int nextPage)
        {
            loading = true;
            progressBar.Visibility = Visibility.Visible;
            // 新的卡片分组追加到 AllGroups，分类在 AllItems
            await source.GetGroupByActionItem(actionItem, 470, nextPage);
            progressBar.Visibility = Visibility.Collapsed;
            if (source.IsOK)
            {
                page = nextPage;
                loaded += source.NewListInfo.CItems == null ? 0 : source.NewListInfo.CItems.Count;
            }
            else
            {
                ShowMessage(source.ReturnCode);
            }
            loading = false;
        }

        private void LoadMore()
        {
            PageInfo info = source.NewListInfo.PageInfo;
            if (!loading && info != null && loaded < info.TotalCounts)
            {
                Load(page + 1);
            }
        }

        private void ItemView_ItemClick(object sender, ItemClickEventArgs e)
        {
            RouteItem(((ZendenexDataItem)e.ClickedItem).Item);
        }
    }
}
