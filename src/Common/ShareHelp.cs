using System;
using Windows.ApplicationModel.DataTransfer;
using Windows.UI.Xaml;
using Windows.Storage.Streams;

namespace SyviDex.Common
{
    public class ShareHelp
    {
        /// <summary>
        /// GetForCurrentView binds to the view active when the class is first touched, so the first
        /// use of ShareHelp must happen on that view's UI thread.
        /// </summary>
        private static DataTransferManager dataTransferManager = Windows.ApplicationModel.DataTransfer.DataTransferManager.GetForCurrentView();
        public static void AddShare()
        {
            dataTransferManager.DataRequested += dataTransferManager_DataRequested;
        }
        /// <summary>
        /// Unsubscribes the same static handler; extra AddShare calls would stack duplicate
        /// handlers, each refilling the request.
        /// </summary>
        public static void CacleShar()
        {
            dataTransferManager.DataRequested -= dataTransferManager_DataRequested;
        }
        static void dataTransferManager_DataRequested(DataTransferManager sender, DataRequestedEventArgs args)
        {
            // Throws if the "AppName" resource is absent.
            string appName = Application.Current.Resources["AppName"].ToString();
            args.Request.Data.Properties.Title = appName;
            args.Request.Data.Properties.Description = "分享：" + appName;
            args.Request.Data.SetText("《" + appName + "》客户端软件很不错，推荐！ (分享自《" + appName + "》Windows8版)");
            args.Request.Data.SetUri(new Uri("http://app.example/softstore/info_" + Application.Current.Resources["SCID"] + ".aspx"));
            args.Request.Data.SetBitmap(RandomAccessStreamReference.CreateFromUri(new Uri("ms-appx:///Assets/Logo.png", UriKind.Absolute)));
        }
    }
}
