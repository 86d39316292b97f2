/*
 * Shows one list item at a time in flipView. LoadState asks ListPager for page 1, and moving the
 * selection onto the last loaded item asks for the next page. Tapping the flip view routes the
 * selected item, and ItemView_ItemClick routes a clicked one.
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
    /// 大图列表（UIControl 2）：一次一项，翻到最后一项时载入下一页
    /// </summary>
    public sealed partial class ListBigImagePage : LayoutAwarePage
    {
        private readonly ZendenexDataSource source = new ZendenexDataSource();
        private ActionItem actionItem;
        private readonly ListPager pager;

        public ListBigImagePage()
        {
            this.InitializeComponent();
            // The pager reads the outcome of LoadPage from the same source instance.
            pager = new ListPager(source, progressBar, LoadPage, ShowMessage);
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
            IEnumerable<ZendenexDataItem> items = await source.ActionItem(actionItem, 800, page);
            if (page == 1)
            {
                this.DefaultViewModel["Items"] = items;
            }
        }

        private void ItemView_ItemClick(object sender, ItemClickEventArgs e)
        {
            RouteItem(((ZendenexDataItem)e.ClickedItem).Item);
        }

        private void flipView_Tapped(object sender, Windows.UI.Xaml.Input.TappedRoutedEventArgs e)
        {
            // SelectedItem is null when nothing is selected, and the tap then does nothing.
            ZendenexDataItem item = flipView.SelectedItem as ZendenexDataItem;
            if (item != null)
            {
                RouteItem(item.Item);
            }
        }

        private void flipView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The count check keeps an empty view from matching, since its SelectedIndex of -1
            // would equal Count - 1. With 20 items, selecting index 19 calls LoadMore; ListPager
            // ignores the call while a load runs or once all TotalCounts items are in.
            if (flipView.Items.Count > 0 && flipView.SelectedIndex == flipView.Items.Count - 1)
            {
                pager.LoadMore();
            }
        }
    }
}
