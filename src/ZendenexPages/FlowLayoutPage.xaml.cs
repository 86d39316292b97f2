/*
 * Shows a flowing list for an ActionItem. LoadState sets the title and asks the shared ListPager
 * for page 1, and reaching the end of itemGridView asks it for the next page. LoadPage fetches
 * each page through the same source the pager checks, and a click routes the Item behind the
 * clicked card.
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
    /// 流式列表（UIControl 0、6）：滚动到末尾时载入下一页
    /// </summary>
    public sealed partial class FlowLayoutPage : LayoutAwarePage
    {
        private readonly ZendenexDataSource source = new ZendenexDataSource();
        private ActionItem actionItem;
        private readonly ListPager pager;

        public FlowLayoutPage()
        {
            this.InitializeComponent();
            // The pager shares this source, so after LoadPage it reads IsOK, ReturnCode and
            // NewListInfo from the same object.
            pager = new ListPager(source, progressBar, LoadPage, ShowMessage);
            // Further pages are requested only by scrolling; ListPager decides whether one is
            // still due.
            WhenScrolledToEnd(itemGridView, pager.LoadMore);
        }

        protected override void LoadState(Object navigationParameter, Dictionary<String, Object> pageState)
        {
            actionItem = (ActionItem)navigationParameter;
            pageTitle.Text = actionItem.ActionName ?? "";
            pager.Load(1);
        }

        private async Task LoadPage(int page)
        {
            // 每次返回同一个集合，新的一页追加在后面，所以只绑定一次
            IEnumerable<ZendenexDataItem> items = await source.ActionItem(actionItem, 250, page);
            if (page == 1)
            {
                this.DefaultViewModel["Items"] = items;
            }
        }

        private void ItemView_ItemClick(object sender, ItemClickEventArgs e)
        {
            // ClickedItem has to be a ZendenexDataItem; any other type throws at the cast.
            RouteItem(((ZendenexDataItem)e.ClickedItem).Item);
        }
    }
}
