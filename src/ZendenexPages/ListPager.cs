/*
 * Tracks paging for a list page. Load runs the page's loadPage callback with the progress bar
 * shown. On success it records the page number and adds the new item count; on failure it passes
 * ReturnCode to showMessage. LoadMore starts the next page only when no load is running and fewer
 * items are loaded than PageInfo.TotalCounts. Both methods read the outcome from the shared
 * source, so loadPage must use that same instance.
 */
using System;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using SyviDex.DataModel;

namespace SyviDex.ZendenexPages
{
    /// <summary>
    /// 列表页的翻页：记下已载入的页和内容项，未载入完 PageInfo.TotalCounts 时载入下一页
    /// </summary>
    public class ListPager
    {
        private readonly ZendenexDataSource source;
        private readonly ProgressBar progressBar;
        private readonly Func<int, Task> loadPage;
        private readonly Action<string> showMessage;
        /// <summary>
        /// Last page loaded successfully; 0 before the first success.
        /// </summary>
        private int page;
        /// <summary>
        /// Running total of items added by successful loads.
        /// </summary>
        private int loaded;
        /// <summary>
        /// True from the start of Load to its end, so overlapping LoadMore calls are ignored.
        /// </summary>
        private bool loading;

        /// <param name="loadPage">用 source 载入指定的页</param>
        /// <param name="showMessage">载入失败时显示 ReturnCode</param>
        public ListPager(ZendenexDataSource source, ProgressBar progressBar, Func<int, Task> loadPage, Action<string> showMessage)
        {
            this.source = source;
            this.progressBar = progressBar;
            this.loadPage = loadPage;
            this.showMessage = showMessage;
        }

        /// <summary>
        /// async void, so callers cannot await it; loading stays true across the await.
        /// </summary>
        public async void Load(int nextPage)
        {
            loading = true;
            progressBar.Visibility = Visibility.Visible;
            await loadPage(nextPage);
            progressBar.Visibility = Visibility.Collapsed;
            if (source.IsOK)
            {
                // A failed page leaves page unchanged, so the next LoadMore asks for the same page
                // again.
                page = nextPage;
                loaded += source.NewListInfo.CItems == null ? 0 : source.NewListInfo.CItems.Count;
            }
            else
            {
                showMessage(source.ReturnCode);
            }
            loading = false;
        }

        public void LoadMore()
        {
            PageInfo info = source.NewListInfo.PageInfo;
            // Example with TotalCounts 45 and 20 items a page: after pages 1 and 2, loaded is 40,
            // so page 3 is requested; after it, loaded is 45 and further calls do nothing. A null
            // PageInfo stops paging.
            if (!loading && info != null && loaded < info.TotalCounts)
            {
                Load(page + 1);
            }
        }
    }
}
