/*
 * Shows the groups of an Item. LoadState awaits source.ZIDItems, binds the result as Groups, hides
 * the progress bar, and shows ReturnCode when IsOK is false. Clicking a group header or a card
 * hands the matching Item to RouteItem.
 */
using System;
using System.Collections.Generic;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using SyviDex.Common;
using SyviDex.DataModel;

namespace SyviDex.ZendenexPages
{
    /// <summary>
    /// 有多个行动项的信息项：每个列表行动项一组，其余行动项在最后一组
    /// </summary>
    public sealed partial class GroupedItemsPage : LayoutAwarePage
    {
        public GroupedItemsPage()
        {
            this.InitializeComponent();
        }

        protected override async void LoadState(Object navigationParameter, Dictionary<String, Object> pageState)
        {
            // The navigation parameter here is an Item, not an ActionItem as on the list pages.
            Item item = (Item)navigationParameter;
            pageTitle.Text = item.ZName ?? "";
            ZendenexDataSource source = new ZendenexDataSource();
            this.DefaultViewModel["Groups"] = await source.ZIDItems(item);
            // Hidden after the await whether or not the load succeeded.
            progressBar.Visibility = Visibility.Collapsed;
            if (!source.IsOK)
            {
                ShowMessage(source.ReturnCode);
            }
        }

        private void GroupHeader_Click(object sender, RoutedEventArgs e)
        {
            // A header whose DataContext is not a group, or whose group has no Item, does nothing.
            ZendenexDataGroup group = ((FrameworkElement)sender).DataContext as ZendenexDataGroup;
            if (group != null && group.Item != null)
            {
                RouteItem(group.Item);
            }
        }

        private void ItemView_ItemClick(object sender, ItemClickEventArgs e)
        {
            RouteItem(((ZendenexDataItem)e.ClickedItem).Item);
        }
    }
}
