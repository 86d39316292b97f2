/*
 * Answers a search query by fetching the home layout and taking its menu action with ActionID 11.
 * That action is then run again with the escaped keyword appended to its parameters. Results go
 * into the view model under "Items", and resultText reports an empty query, no results, or a
 * missing search action. A failure of either request ends in a message dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.ApplicationModel.Activation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using SyviDex.Common;
using SyviDex.DataModel;

namespace SyviDex
{
    /// <summary>
    /// 搜索超级按钮的结果：用主页菜单中的检索行动项（ActionID 11）加上关键字取列表
    /// </summary>
    public sealed partial class SearchResultsPage : LayoutAwarePage
    {
        public SearchResultsPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 搜索激活：窗口内容不是 Frame 时（应用未运行）新建一个，再打开结果页
        /// </summary>
        public static void Activate(string queryText, ApplicationExecutionState previousExecutionState)
        {
            Frame frame = Window.Current.Content as Frame;
            if (frame == null)
            {
                frame = new Frame();
                // Registered under "AppFrame", so RestoreAsync would look for "AppFrame.nav" for
                // this frame.
                SuspensionManager.RegisterFrame(frame, "AppFrame");
                Window.Current.Content = frame;
            }
            frame.Navigate(typeof(SearchResultsPage), queryText);
            Window.Current.Activate();
        }

        protected override async void LoadState(Object navigationParameter, Dictionary<String, Object> pageState)
        {
            // A null or non-string parameter becomes an empty query; text is trimmed, e.g. "  cat
            // " gives "cat".
            string query = (navigationParameter as string ?? "").Trim();
            pageTitle.Text = "搜索 \"" + query + "\"";
            if (query == "")
            {
                progressBar.Visibility = Visibility.Collapsed;
                resultText.Text = "请输入搜索内容";
                return;
            }
            ZendenexDataSource source = new ZendenexDataSource();
            ZIDList layout = await source.GetApiContent(ZendenexAPI.ZIDLIST, ZendenexAPI.APIType.ZIDList) as ZIDList;
            ActionItem search = layout == null || layout.MenuActionItems == null ? null : layout.MenuActionItems.FirstOrDefault(a => a.ActionID == 11);
            if (source.IsOK && search != null)
            {
                ActionItem copy = search.Copy();
                // Example: the query "a b" appends "&keyword=a%20b".
                copy.ActionParam += "&keyword=" + Uri.EscapeDataString(query);
                IEnumerable<ZendenexDataItem> items = await source.ActionItem(copy, 250, 1);
                this.DefaultViewModel["Items"] = items;
                if (source.IsOK && !items.Any())
                {
                    resultText.Text = "没有找到相关内容";
                }
            }
            else if (source.IsOK)
            {
                resultText.Text = "暂不支持搜索";
            }
            progressBar.Visibility = Visibility.Collapsed;
            if (!source.IsOK)
            {
                // Shows the ReturnCode left by whichever request failed.
                ShowMessage(source.ReturnCode);
            }
        }

        private void ItemView_ItemClick(object sender, ItemClickEventArgs e)
        {
            RouteItem(((ZendenexDataItem)e.ClickedItem).Item);
        }
    }
}
