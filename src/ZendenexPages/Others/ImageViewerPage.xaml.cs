/*
 * A full-screen image viewer page that takes a list of image URLs as its navigation parameter and
 * shows them as Picture items in LightStoneElement. LoadState rebuilds the shared pictureList
 * collection on each load and sets the title to the image count. Save_Click downloads the selected
 * image over HTTP and writes it into an app-named folder in the Pictures library, reporting
 * success or any error in a dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Net;
using Windows.Storage;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;
using Windows.Storage.Streams;
using System.Net.Http;
using SyviDex.Common;
namespace SyviDex.ZendenexPages.Others
{
    public sealed partial class ImageViewerPage : LayoutAwarePage
    {
        /// <summary>
        /// Created once per page instance and reused, so LightStoneElement stays bound to the same
        /// collection across loads.
        /// </summary>
        private ObservableCollection<Picture> pictureList;
        public string ImgUrl = "";
        string apiURL = "http://apiimg.example";
        public ImageViewerPage()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Builds one Picture per URL, each sized from the current window bounds.
        /// </summary>
        protected override void LoadState(Object navigationParameter, Dictionary<String, Object> pageState)
        {
            // Height is four fifths of the window height, e.g. 1080 / 5 * 4 = 864.
            double ImageHeight = Window.Current.Bounds.Height / 5 * 4;
            double ImageWidth = Window.Current.Bounds.Width;

            LightStoneElement.TranslateX = ImageWidth;

            // The "as" cast yields null for any parameter that is not a List<string>, which leaves
            // the collection empty.
            List<string> urlList = navigationParameter as List<string>;


            if (pictureList == null)
            {
                pictureList = new ObservableCollection<Picture>();
            }
            // Cleared on every load so a reload replaces the previous images instead of appending
            // to them.
            pictureList.Clear();
            LightStoneElement.ItemsSource = pictureList;
            if (urlList!=null&&urlList.Count > 0)
            {
                foreach (string url in urlList)
                {
                    // Every picture gets the same width and height, and CallCache is always false
                    // here.
                    pictureList.Add(new Picture
                    {
                        ImageURL = url,
                        ImageWidth = ImageWidth,
                        ImageHeight = ImageHeight,
                        CallCache=false
                    });
                }
            }
            // The title is the app name with this call's count; a missing or non-list parameter
            // counts as 0.
            pageTitle.Text = Application.Current.Resources["AppName"] + "        共 " + (urlList != null ? urlList.Count : 0) + " 张图片";
        }
        private void LoadContent(IUICommand command)
        {
        }
        protected override void SaveState(Dictionary<String, Object> pageState)
        {
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Any failure, from the request through the file write, is caught and shown as an error
        /// dialog.
        /// </summary>
        private async void Save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The handler decompresses gzip and deflate responses, so the bytes written to
                // disk are the decoded body.
                using (HttpClient hc = new HttpClient(new HttpClientHandler
                {
                    AutomaticDecompression = System.Net.DecompressionMethods.Deflate | System.Net.DecompressionMethods.GZip,
                    MaxRequestContentBufferSize = int.MaxValue
                }))
                {
                    // The selected item's position indexes pictureList; with nothing selected the
                    // index is -1, the indexer throws, and the catch reports it.
                    HttpResponseMessage response = await hc.GetAsync(pictureList[LightStoneElement.SelectedIndex].ImageURL);
                    // An error status is shown by the catch, and nothing is saved.
                    response.EnsureSuccessStatusCode();

                    // OpenIfExists reuses the folder on later saves, and it must exist before the
                    // file is created inside it.
                    await KnownFolders.PicturesLibrary.CreateFolderAsync(Application.Current.Resources["AppName"].ToString(), CreationCollisionOption.OpenIfExists);

                    // The folder name and file name come from the "AppName" resource, so the file
                    // lands in the folder created above; the name uses the current millisecond
                    // (0–999), and GenerateUniqueName keeps any earlier save that hit the same value.
                    StorageFile save = await KnownFolders.PicturesLibrary.CreateFileAsync(Application.Current.Resources["AppName"] + "\\" + DateTime.Now.Millisecond + ".png", Windows.Storage.CreationCollisionOption.GenerateUniqueName);

                    using (IRandomAccessStream iras = await save.OpenAsync(FileAccessMode.ReadWrite))
                    {
                        // Writes from position 0 of the new file; StoreAsync commits the buffered
                        // bytes, and DetachStream leaves the stream to be disposed by the
                        // enclosing using block.
                        DataWriter dw = new DataWriter(iras.GetOutputStreamAt(0));
                        dw.WriteBytes(await response.Content.ReadAsByteArrayAsync());
                        await dw.StoreAsync();
                        dw.DetachStream();
                        // Flushed before the success dialog, so the dialog appears only after the
                        // data is on disk.
                        await iras.FlushAsync();
                        MessageDialog message = new MessageDialog("图片已经成功保存到您的相册！", "完成");
                        await message.ShowAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageDialog message = new MessageDialog("保存图片时出现错误：" + ex.Message, "错误");
                message.ShowAsync();
            }
        }
    }
    #region
    /// <summary>
    /// 对象实例
    /// </summary>
    public class Picture
    {
        /// <summary>
        /// 图片路径
        /// </summary>
        public string ImageURL { get; set; }

        /// <summary>
        /// 图片宽度
        /// </summary>
        public double ImageWidth { get; set; }
        /// <summary>
        /// 图片高度
        /// </summary>
        public double ImageHeight { get; set; }

        /// <summary>
        /// LoadState sets this to false for every picture it builds.
        /// </summary>
        public bool CallCache { get; set; }
    }
    #endregion
}
