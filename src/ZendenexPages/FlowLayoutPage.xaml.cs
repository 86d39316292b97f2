using System;
using System.Collections.Generic;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using SyviDex.Common;
using SyviDex.DataModel;

namespace SyviDex.ZendenexPages
{
    /// <summary>
    /// 流式列表（UIControl 0、6）：滚动到末尾时载入下一页
    /// </summary>
    public sealed partial class FlowLayoutPage : LayoutAwarePage
    {
        private readonly ZendenexDataSource source = new ZendenexDataSource();
        private ActionItem actionItem;
        private int page;
        private int loaded;
        private bool loading;

        public FlowLayoutPage()
        {
            this.InitializeComponent();
            WhenScrolledToEnd(itemGridView, LoadMore);
        }

        protected override void LoadState(Object navigationParameter, Dictionary<String, Object> pageState)
        {
            actionItem = (ActionItem)navigationParameter;
            pageTitle.Text = actionItem.ActionName ?? "";
            Load(1);
        }

        private async void Load(int nextPage)
        {
            loading = true;
            progressBar.Visibility = Visibility.Visible;
            // 每次返回同一个集合，新的一页追加在后面，所以只绑定一次
            IEnumerable<ZendenexDataItem> items = await source.ActionItem(actionItem, 250, nextPage);
            if (nextPage == 1)
            {
                this.DefaultViewModel["Items"] = items;
            }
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
