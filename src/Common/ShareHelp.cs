/*
 * Provides Windows share-charm support by filling a share request's title, description, text, link
 * and logo. AddShare and CancelShare attach and detach one fixed app-recommendation handler on a
 * shared manager, and ShareWhileLoaded ties a caller's handler to a page's lifetime. Page handlers
 * can call ShareContent, which shares a known URI directly or asks ZendenexDataSource for one.
 */
using System;
using Windows.ApplicationModel.DataTransfer;
using Windows.UI.Xaml;
using Windows.Storage.Streams;
using Windows.Foundation;
using SyviDex.DataModel;

namespace SyviDex.Common
{
    public class ShareHelp
    {
        /// <summary>
        /// Captured once, when the type is initialized, so every later AddShare and CancelShare
        /// works on the manager of the view that was current then.
        /// </summary>
        private static DataTransferManager dataTransferManager = Windows.ApplicationModel.DataTransfer.DataTransferManager.GetForCurrentView();
        public static void AddShare()
        {
            // Each call adds another subscription, so calls should be paired one-for-one with
            // CancelShare.
            dataTransferManager.DataRequested += dataTransferManager_DataRequested;
        }
        public static void CancelShare()
        {
            dataTransferManager.DataRequested -= dataTransferManager_DataRequested;
        }
        /// <summary>
        /// Builds the text and link from the AppName and SCID application resources, so both must
        /// exist or the lookup fails.
        /// </summary>
        static void dataTransferManager_DataRequested(DataTransferManager sender, DataRequestedEventArgs args)
        {
            string appName = Application.Current.Resources["AppName"].ToString();
            args.Request.Data.Properties.Title = appName;
            args.Request.Data.Properties.Description = "分享：" + appName;
            args.Request.Data.SetText("《" + appName + "》客户端软件很不错，推荐！ (分享自《" + appName + "》Windows8版)");
            args.Request.Data.SetUri(new Uri("http://app.example/softstore/info_" + Application.Current.Resources["SCID"] + ".aspx"));
            args.Request.Data.SetBitmap(RandomAccessStreamReference.CreateFromUri(new Uri("ms-appx:///Assets/Logo.png", UriKind.Absolute)));
        }

        /// <summary>
        /// 页面载入期间由 handler 回答分享请求，卸载后不再回答
        /// </summary>
        public static void ShareWhileLoaded(FrameworkElement page, TypedEventHandler<DataTransferManager, DataRequestedEventArgs> handler)
        {
            // The manager is fetched anew on each Loaded and Unloaded, so the handler follows the
            // page's current view and not the cached static one.
            page.Loaded += (sender, e) => DataTransferManager.GetForCurrentView().DataRequested += handler;
            page.Unloaded += (sender, e) => DataTransferManager.GetForCurrentView().DataRequested -= handler;
        }

        /// <summary>
        /// 分享内容：有网址时分享网址，否则向服务取行动项的分享地址
        /// </summary>
        public static async void ShareContent(DataRequestedEventArgs args, Uri currentUri, string currentTitle, ActionItem currentActionItem)
        {
            // A URI takes priority over an action item; with neither, the request fails with a
            // message.
            if (currentUri == null && currentActionItem == null)
            {
                args.Request.FailWithDisplayText("暂时没有可分享内容");
            }
            else if (currentUri != null)
            {
                args.Request.Data.Properties.Title = "分享：" + (currentTitle ?? "");
                args.Request.Data.Properties.Description = "分享：" + (currentTitle ?? ""); // The description is optional.
                args.Request.Data.SetText((currentTitle ?? "无标题") + "(分享自《" + Application.Current.Resources["AppName"] + "》Windows8版)");
                args.Request.Data.SetUri(currentUri);
            }
            else if (currentActionItem != null)
            {
                // The deferral keeps the request open across the await; without it, the data would
                // be set after the share pane had already read it.
                DataRequestDeferral Deferral = args.Request.GetDeferral();
                var src = new ZendenexDataSource();
                string NewsURL = await src.Share2AIID(currentActionItem,currentTitle);
                if (src.IsOK)
                {
                    args.Request.Data.Properties.Title = "分享：" + (currentTitle ?? "");
                    args.Request.Data.Properties.Description = "分享：" + (currentTitle ?? ""); // The description is optional.
                    args.Request.Data.SetText((currentTitle ?? "无标题") + "(分享自《" + Application.Current.Resources["AppName"] + "》Windows8版)");
                    args.Request.Data.SetUri(new Uri(NewsURL));
                }
                else
                {
                    args.Request.FailWithDisplayText("暂时没有可分享内容");
                }
                // Runs after both the success and failure branches, which ends the request either
                // way.
                Deferral.Complete();
            }
        
        }
    }
}
