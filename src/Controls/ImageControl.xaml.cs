/*
 * Shows a remote picture through loading, displaying and failed visual states, and can take it
 * from a local cache keyed by the MD5 hash of its address. The address comes either from the
 * Source object, whose runtime type (CItem, LItem, Item or ActionItem) decides which field holds
 * it, or directly from ImageURL. Each loader hashes the address, reads the cached bitmap or points
 * a BitmapImage at the web address and starts a background save, then assigns ImageSource unless a
 * newer value has replaced it meanwhile. Assigning ImageSource moves the control to Displaying at
 * once for a cached bitmap, or to Loading, which the Image's opened and failed handlers end.
 * Tapping hands the Tag to ActionHandle, whose callback navigates the app frame.
 */
using System;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using SyviDex.Common;
using SyviDex.DataModel;
using SyviDex.ZendenexPages;

namespace SyviDex.Controls
{
    public sealed partial class ImageControl : UserControl
    {
        public ImageControl()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Taken from the window content when the control is created; actionHandle_DoneHandle
        /// navigates through this frame, and it is null when the content is not a Frame.
        /// </summary>
        Frame _frame = Window.Current.Content as Frame;
        ApplicationDataContainer localSettings = ApplicationData.Current.LocalSettings;

        //加载中内容
        public object LoadingContent
        {
            get { return GetValue(LoadingContentProperty); }
            set { SetValue(LoadingContentProperty, value); }
        }
        /// <summary>
        /// Registered without metadata, so no callback runs when it changes; the value is only
        /// stored for binding.
        /// </summary>
        public static DependencyProperty LoadingContentProperty =
            DependencyProperty.Register("LoadingContent", typeof(object), typeof(ImageControl), null);

        //加载失败时显示内容
        public object FailedContent
        {
            get { return GetValue(FailedContentProperty); }
            set { SetValue(FailedContentProperty, value); }
        }
        public static DependencyProperty FailedContentProperty =
            DependencyProperty.Register("FailedContent", typeof(object), typeof(ImageControl), null);

        //显示图片
        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        /// <summary>
        /// Each assignment from a loader runs OnImageSourceChanged, which chooses the visual state
        /// from useCacheImage.
        /// </summary>
        public static DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(ImageControl), new PropertyMetadata(null, OnImageSourceChanged));
        /// <summary>
        /// Written by every loader before it assigns ImageSource and read in OnImageSourceChanged,
        /// so the write has to come first or the wrong state is chosen.
        /// </summary>
        private bool useCacheImage = false;
        /// <summary>
        /// True only while FrameNavigated is awaiting ActionHandle.Navigate.
        /// </summary>
        private bool isLeave = false;
        //设置ImageSource值
        private static void OnImageSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ImageControl image = sender as ImageControl;
            // A cached bitmap goes straight to Displaying, so the fill stretch is applied here; a
            // web bitmap stays in Loading until Image_ImageOpened or Image_ImageFailed moves it
            // on.
            if (image.useCacheImage)
            {
                //点击缓存图片且IsFill == true时@Stretch="UniformToFill"
                if (image.IsFill)
                {
                    image.loadImage.Stretch = Stretch.UniformToFill;
                }

                VisualStateManager.GoToState(image, "Displaying", true);
            }
            else
            {
                VisualStateManager.GoToState(image, "Loading", true);
            }
        }

        //数据变化时重新加载图片数据
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(Object), typeof(ImageControl), new PropertyMetadata(null, OnSourceChanged));

        /// <summary>
        /// Reloads the picture for the new Source. A null Source or one of any other type matches
        /// no branch and leaves the current picture and state untouched. CItem and LItem pass false
        /// as the last argument to the storage calls, Item and ActionItem pass true, and each read
        /// uses the same flag as the matching save.
        /// </summary>
        private async static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            string imageURL = string.Empty;
            string imageName = string.Empty;
            string imageHost = string.Empty;
            string imagePath = Windows.Storage.KnownFolders.PicturesLibrary.Path;
            ImageControl image = d as ImageControl;
            if (image.Source is CItem)
            {

                BitmapImage loadedImage = new BitmapImage();
                CItem item = image.Source as CItem;
                // If there is no picture to read or hashing throws, an empty BitmapImage is
                // assigned so the old picture is cleared rather than left showing.
                try
                {
                    // The cover address wins; the first zpics entry is used only when cover is
                    // null.
                    if (item.cover != null)
                    {
                        imageURL = item.cover.imgUrl;
                    }
                    else
                    {
                        imageURL = (item.zpics[0]).imgUrl;
                    }
                    // The hash is the cache file name, so the same address always maps to the same
                    // entry, whichever loader stored it.
                    imageName = Encrypt.MD5(imageURL);
                }
                catch (Exception)
                {
                    imageURL = string.Empty;
                    image.ImageSource = loadedImage;
                    return;
                }

                try
                {
                    if (image.CallCache)
                    {
                        // A null result means a cache miss.
                        BitmapImage cacheImage = await StorageHelp.ReadStorageImage(imageName, false);
                        // 读取缓存图片，存在则直接读取，不存在则开启Web访问
                        if (cacheImage != null)
                        {
                            // The bitmap shown comes from a second read of the same name, not from
                            // cacheImage.
                            loadedImage = await StorageHelp.ReadStorageImage(imageName, false);
                            image.useCacheImage = true;
                        }
                        else
                        {
                            //不缓存时使用网络图片 
                            loadedImage.UriSource = new Uri(imageURL);
                            // SaveImage is async void and is not awaited, so the
                            // download-and-store runs alongside the web display and its outcome
                            // never reaches this method.
                            image.useCacheImage = false;
                            image.SaveImage(imageName, imageURL, false);
                        }
                    }
                    else
                    {
                        // With caching off the picture is only fetched from the web and nothing is
                        // saved.
                        loadedImage.UriSource = new Uri(imageURL);
                        image.useCacheImage = false;

                    }
                    // A load that another Source has overtaken while it awaited the cache is dropped.
                    if (image.Source != e.NewValue)
                    {
                        return;
                    }
                    // Goes through OnImageSourceChanged, which picks Displaying or Loading from
                    // the flag set just above.
                    image.ImageSource = loadedImage;
                }
                catch
                {

                    imageURL = string.Empty;
                    // Reached when the Uri constructor rejects the address (empty, relative or
                    // malformed) or a storage call throws; the previous ImageSource is kept and
                    // only the state changes.
                    VisualStateManager.GoToState(image, "Failed", true);
                }
            }
            else if (image.Source is LItem)
            {
                // LItem takes its address straight from cover, with no fallback list.
                imageURL = (image.Source as LItem).cover;

                BitmapImage loadedImage = new BitmapImage();
                try
                {
                    imageName = Encrypt.MD5(imageURL);
                }
                catch (Exception)
                {
                    imageURL = string.Empty;
                    image.ImageSource = loadedImage;
                    return;
                }
                try
                {

                    // Unlike the other branches, LItem reads the cache whatever CallCache says,
                    // and on a miss it shows the web picture without saving it.
                    BitmapImage cacheImage = await StorageHelp.ReadStorageImage(imageName, false);
                    // 读取缓存图片，存在则直接读取，不存在则开启Web访问
                    if (cacheImage != null)
                    {
                        loadedImage = await StorageHelp.ReadStorageImage(imageName, false);
                        image.useCacheImage = true;
                    }
                    else
                    {
                        //不缓存时使用网络图片 
                        loadedImage.UriSource = new Uri(imageURL);
                        image.useCacheImage = false;
                    }
                    // A load that another Source has overtaken while it awaited the cache is dropped.
                    if (image.Source != e.NewValue)
                    {
                        return;
                    }
                    image.ImageSource = loadedImage;
                }
                catch
                {
                    imageURL = string.Empty;
                    VisualStateManager.GoToState(image, "Failed", true);
                }
            }
            else if (image.Source is Item)
            {
                try
                {
                    // A null first entry returns without touching the picture or state; a null or
                    // empty Imgs list throws and is caught below with the same result, so the old
                    // picture stays rather than being cleared as in the CItem branch.
                    if (((image.Source as Item).Imgs[0]) == null)
                    {
                        return;
                    }
                    imageURL = ((image.Source as Item).Imgs[0]).url;
                }
                catch
                {
                    return;
                }

                BitmapImage loadedImage = new BitmapImage();
                try
                {
                    imageName = Encrypt.MD5(imageURL);
                }
                catch (Exception)
                {
                    imageURL = string.Empty;
                    image.ImageSource = loadedImage;
                    return;
                }
                try
                {
                    if (image.CallCache)
                    {
                        // Same flow as the CItem branch, with true passed to both the read and the
                        // save.
                        BitmapImage cacheImage = await StorageHelp.ReadStorageImage(imageName, true);
                        // 读取缓存图片，存在则直接读取，不存在则开启Web访问
                        if (cacheImage != null)
                        {
                            loadedImage = await StorageHelp.ReadStorageImage(imageName, true);
                            image.useCacheImage = true;
                        }
                        else
                        {
                            //不缓存时使用网络图片 
                            loadedImage.UriSource = new Uri(imageURL);
                            image.useCacheImage = false;
                            image.SaveImage(imageName, imageURL, true);
                        }
                    }
                    else
                    {
                        loadedImage.UriSource = new Uri(imageURL);
                        image.useCacheImage = false;

                    }
                    // A load that another Source has overtaken while it awaited the cache is dropped.
                    if (image.Source != e.NewValue)
                    {
                        return;
                    }
                    image.ImageSource = loadedImage;
                }
                catch
                {
                    imageURL = string.Empty;
                    VisualStateManager.GoToState(image, "Failed", true);
                }
            }
            else if (image.Source is ActionItem)
            {
                try
                {

                    // ActionItem uses its square field as the address; a failure here returns and
                    // keeps the old picture.
                    imageURL = (image.Source as ActionItem).square;
                }
                catch
                {
                    return;
                }

                BitmapImage loadedImage = new BitmapImage();
                try
                {
                    imageName = Encrypt.MD5(imageURL);
                }
                catch (Exception)
                {
                    imageURL = string.Empty;
                    image.ImageSource = loadedImage;
                    return;
                }
                try
                {
                    if (image.CallCache)
                    {
                        // Identical to the Item branch: cache read and save under the true flag,
                        // web fallback on a miss.
                        BitmapImage cacheImage = await StorageHelp.ReadStorageImage(imageName, true);
                        // 读取缓存图片，存在则直接读取，不存在则开启Web访问
                        if (cacheImage != null)
                        {
                            loadedImage = await StorageHelp.ReadStorageImage(imageName, true);
                            image.useCacheImage = true;
                        }
                        else
                        {
                            //不缓存时使用网络图片 
                            loadedImage.UriSource = new Uri(imageURL);
                            image.useCacheImage = false;
                            image.SaveImage(imageName, imageURL, true);
                        }
                    }
                    else
                    {
                        loadedImage.UriSource = new Uri(imageURL);
                        image.useCacheImage = false;

                    }
                    // A load that another Source has overtaken while it awaited the cache is dropped.
                    if (image.Source != e.NewValue)
                    {
                        return;
                    }
                    image.ImageSource = loadedImage;
                }
                catch
                {
                    imageURL = string.Empty;
                    VisualStateManager.GoToState(image, "Failed", true);
                }
            }
        }

        /// <summary>
        /// Setting this runs OnSourceChanged; the same object can also be put in Tag to drive tap
        /// navigation.
        /// </summary>
        public object Source
        {
            get { return GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// 模板扩展
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
        //图片加载失败
        private void Image_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // Fired when a web bitmap cannot be fetched or decoded after the control entered
            // Loading.
            VisualStateManager.GoToState(this, "Failed", true);
        }
        //图片加载成功
        private void Image_ImageOpened(object sender, RoutedEventArgs e)
        {
            // A picture shorter than the window height less 50 is shown at its natural size,
            // anything taller is scaled to fit. Example: with a window 800 high, an ActualHeight
            // of 600 is under 750 and gets None, while 780 gets Uniform.
            if (loadImage.ActualHeight < Window.Current.Bounds.Height - 50)
            {
                loadImage.Stretch = Stretch.None;
            }
            else
            {
                loadImage.Stretch = Stretch.Uniform;
            }
            // IsFill overrides whichever stretch was just chosen.
            if (IsFill)
            {
                loadImage.Stretch = Stretch.UniformToFill;
            }
            VisualStateManager.GoToState(this, "Displaying", true);
        }

        //事件点击和链接
        private async void loadImage_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // With no Tag a tap does nothing.
            if (Tag != null)
            {
                // While an action is being handled, later taps on this control are ignored.
                if (isLeave)
                    return;
                // An Item with actions navigates at once; an empty action list triggers a fetch of
                // the item by its ZID and navigation with the returned copy; a null list ends the
                // tap.
                if (Tag is Item)
                {
                    Item item = Tag as Item;
                    if (item == null || item.ActionItems == null) return;
                    if (item.ActionItems.Count > 0)
                    {
                        FrameNavigated(item);
                    }
                    else
                    {
                        ZendenexDataSource zds = new ZendenexDataSource();
                        // ZID is turned into a string by concatenating it with an empty string.
                        Item updateItem = await zds.ZIDItems(item.ZID + "", false);
                        FrameNavigated(updateItem);
                    }
                }
                else
                {
                    // Any other Tag object is handed to ActionHandle unchanged.
                    FrameNavigated(Tag);
                }
            }
        }
        //页面跳转
        private async void FrameNavigated(Object item)
        {
            // The flag is set before the await so that taps arriving during the navigation are
            // already blocked, and cleared once the action is handled, navigated or not.
            isLeave = true;
            // A new handler is made per tap, and DoneHandle is subscribed before Navigate so the
            // result callback is in place when the action finishes.
            ZendenexPages.ActionHandle actionHandle = new ZendenexPages.ActionHandle();
            actionHandle.DoneHandle += new ActionHandle.MyDoneHandle(actionHandle_DoneHandle);
            await actionHandle.Navigate(item);
            isLeave = false;
        }

        /// <summary>
        /// Navigates only when the action asks for it and names a page type; OutParam becomes the
        /// navigation parameter.
        /// </summary>
        void actionHandle_DoneHandle(Type NavType, object OutParam, bool IsNav)
        {
            if (IsNav && NavType != null)
            {
                _frame.Navigate(NavType, OutParam);
            }
        }
        /// <summary>
        /// Lets the loaders start a save without waiting for it; the isMain flag selects the same
        /// storage location the matching read uses.
        /// </summary>
        private async void SaveImage(string imagename, string imageurl, bool isMain)
        {
            await StorageHelp.StorageImage(imagename, imageurl, isMain);
        }

        //图片地址
        public string ImageURL
        {
            // Setting this runs OnImageURLChanged, a loader independent of Source.
            get { return (string)GetValue(ImageURLProperty); }
            set { SetValue(ImageURLProperty, value); }
        }
        public static DependencyProperty ImageURLProperty =
            DependencyProperty.Register("ImageURL", typeof(string), typeof(ImageControl), new PropertyMetadata(null, OnImageURLChanged));

        //地址变化时重新加载图片
        private async static void OnImageURLChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The flag is cleared first so a stale true from an earlier cached load is never seen
            // by OnImageSourceChanged.
            ImageControl image = (ImageControl)d;
            image.useCacheImage = false;
            // A null or empty address returns early and keeps the current picture and state.
            if (string.IsNullOrEmpty(image.ImageURL))
            {
                return;
            }
            // A relative or malformed address shows the failed state.
            Uri imageUri;
            if (!Uri.TryCreate(image.ImageURL, UriKind.Absolute, out imageUri))
            {
                VisualStateManager.GoToState(image, "Failed", true);
                return;
            }
            string imageName = string.Empty;
            BitmapImage loadedImage = new BitmapImage();
            // The address is already known to be an absolute Uri here, so only the hashing and
            // storage calls remain before assignment.
            imageName = Encrypt.MD5(image.ImageURL);
            if (image.CallCache)
            {
                BitmapImage cacheImage = await StorageHelp.ReadStorageImage(imageName, false);
                // 读取缓存图片，存在则直接读取，不存在则开启Web访问
                if (cacheImage != null)
                {
                    loadedImage = await StorageHelp.ReadStorageImage(imageName, false);
                    image.useCacheImage = true;
                }
                else
                {
                    // The Uri validated above is reused rather than parsed again.
                    loadedImage.UriSource = imageUri;
                    image.useCacheImage = false;
                    image.SaveImage(imageName, image.ImageURL, false);
                }
            }
            else
            {
                loadedImage.UriSource = imageUri;
                image.useCacheImage = false;
            }
            // A load that another address has overtaken while it awaited the cache is dropped.
            if (image.ImageURL != (string)e.NewValue)
            {
                return;
            }
            // Goes through OnImageSourceChanged, like the Source loaders.
            image.ImageSource = loadedImage;
        }

        //是否使用缓存
        public bool CallCache
        {
            get { return (bool)GetValue(CallCacheProperty); }
            set { SetValue(CallCacheProperty, value); }
        }
        /// <summary>
        /// No callback is registered, so a change only affects loads that start afterwards; a
        /// picture already shown is not reloaded.
        /// </summary>
        public static DependencyProperty CallCacheProperty =
            DependencyProperty.Register("CallCache", typeof(bool), typeof(ImageControl), null);

        //是否填充显示
        public bool IsFill
        {
            get { return (bool)GetValue(IsFillProperty); }
            set { SetValue(IsFillProperty, value); }
        }
        /// <summary>
        /// Also has no callback: it is read in OnImageSourceChanged and Image_ImageOpened, so
        /// changing it later does not restretch a picture already shown.
        /// </summary>
        public static DependencyProperty IsFillProperty =
            DependencyProperty.Register("IsFill", typeof(bool), typeof(ImageControl), null);
    }
}
