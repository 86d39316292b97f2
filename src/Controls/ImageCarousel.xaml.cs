/*
 * Shows a rotating banner of up to six pictures, each with a dot below it. Items arrive either by
 * setting Source directly or by setting CarouselParam, which fetches a content list, builds the
 * items and then assigns Source. A Source change builds one dot per item and shows the first
 * picture. A DispatcherTimer created on Loaded then advances every four seconds, cross-fading
 * between firstImg and secondImg, which take turns holding the visible picture. Tapping hands the
 * shown item to ActionHandle, whose callback may navigate the window's root Frame.
 */
using System;
using System.Collections.ObjectModel;
using Windows.ApplicationModel;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using Windows.UI.ViewManagement;
using SyviDex.DataModel;
using SyviDex.ZendenexPages;
using SyviDex.Controls;
using SyviDex.Common;

namespace SyviDex.Controls
{
    public sealed partial class ImageCarousel : UserControl
    {
        /// <summary>
        /// Null until UserControl_Loaded runs; OnSourceChanged and UserControl_Unloaded both use
        /// it, and Unloaded assumes Loaded has already created it.
        /// </summary>
        private DispatcherTimer timer;

        /// <summary>
        /// Read once when the control is constructed; it is null if the window's root content is
        /// not a Frame.
        /// </summary>
        Frame _frame = Window.Current.Content as Frame;

        /// <summary>
        /// OnSourceChanged assigns this field directly so the first picture appears without a fade;
        /// the timer assigns through the property so each later change animates.
        /// </summary>
        public ZendenexDataItem currentZendenexDataItem; // pic资源

        /// <summary>
        /// The setter compares with Equals, so assigning the item already shown starts no
        /// animation.
        /// </summary>
        public ZendenexDataItem CurrentZendenexDataItem
        {
            get { return currentZendenexDataItem; }
            set
            {
                // Throws if currentZendenexDataItem is still null, so Source must have been applied
                // before this setter is used.
                if (!currentZendenexDataItem.Equals(value))
                {
                    currentZendenexDataItem = value;
                    BeginAnim();
                }
            }
        }

        /// <summary>
        /// Holds whichever of firstImg and secondImg is visible; BeginAnim loads the next picture
        /// into the other one and then swaps the reference.
        /// </summary>
        ImageControl currentImage;

        public static readonly DependencyProperty SourceProperty =
       DependencyProperty.Register("Source", typeof(ObservableCollection<ZendenexDataItem>),
       typeof(ImageCarousel), new PropertyMetadata(null, OnSourceChanged));

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ImageCarousel obj = (ImageCarousel)d;

            // The dots of an earlier Source are cleared. An empty or null collection adds no dots
            // and never starts the timer, so the banner stays blank.
            obj.btnContainer.Children.Clear();
            if (obj.Source != null && obj.Source.Count > 0)
            {
                for (int i = 0; i < obj.Source.Count; i++)
                {
                    TiggerButton btn = new TiggerButton
                    {
                        Margin = new Thickness(5.00),
                        Opacity = 0.50
                    };
                    obj.btnContainer.Children.Add(btn);
                }

                // Item 0 is shown first, so its dot starts fully opaque while the rest stay at
                // half opacity.
                TiggerButton first = obj.btnContainer.Children[0] as TiggerButton;
                first.Opacity = 1.00;

                if (obj.Source.Count > 0)
                {
                    obj.currentZendenexDataItem = obj.Source[0];
                    obj.firstImg.Source = obj.currentZendenexDataItem.Item;
                    obj.currentImage = obj.firstImg;
                }

                // timer is created in UserControl_Loaded; if Source is set before Loaded, Loaded
                // starts it.
                if (obj.timer != null)
                {
                    obj.timer.Start();
                }
            }
        }


        /// <summary>
        /// 用于外部传入参数
        /// </summary>
        public ObservableCollection<ZendenexDataItem> Source
        {
            get { return (ObservableCollection<ZendenexDataItem>)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public static readonly DependencyProperty CarouselParamProperty =
         DependencyProperty.Register("CarouselParam", typeof(Object),
         typeof(ImageCarousel), new PropertyMetadata(null, OnCarouselParamChanged));

        private static void OnCarouselParamChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ImageCarousel carousel = (ImageCarousel)d;
            if (carousel.CarouselParam != null)
            {
                // The fetch runs again each time a non-null CarouselParam is set.
                carousel._actionItem = carousel.CarouselParam as ActionItem;
                carousel.StartLoadData();
            }
        }

        /// <summary>
        /// Formats the four ActionItem fields into ZendenexAPI.LIST and requests a content list.
        /// Source is replaced only when the API reports success and the reply is a ListInfo;
        /// otherwise the carousel keeps what it had.
        /// </summary>
        async void StartLoadData()
        {
            ZendenexAPI zhuiapi = new ZendenexAPI();
            var reply = await zhuiapi.GetApiContent(string.Format(ZendenexAPI.LIST, _actionItem.ZID, _actionItem.ActionID, _actionItem.SourceID, _actionItem.ActionParam), ZendenexAPI.APIType.ContentList);

            if (zhuiapi.IsOK)
            {
                var result = reply as ListInfo;
                if (result != null)
                {
                    ObservableCollection<ZendenexDataItem> source = new ObservableCollection<ZendenexDataItem>();

                    if (result.CItems != null && result.CItems.Count > 0)
                    {
                        // Takes at most six items and stops early when the list is shorter; with
                        // four items, only indices 0 to 3 are read.
                        for (int i = 0; i < 6; i++)
                        {
                            string picUrl = string.Empty;
                            if (i == result.CItems.Count)
                                break;
                            var item = result.CItems[i];

                            if (!string.IsNullOrEmpty(item.ImgUrl))
                            {
                                picUrl = "http://images.example/utility/imageshow.ashx?ShowOrg=1&u=" + item.ImgUrl;
                            }
                            // A picture from CObjectHelp.GetCItemPicture overrides the URL built
                            // from ImgUrl; if both are empty, picUrl stays empty.
                            if (!string.IsNullOrEmpty(CObjectHelp.GetCItemPicture(item)))
                            {
                                picUrl = CObjectHelp.GetCItemPicture(item);
                            }
                            // The loop position i is passed along with the item, and timer_Tick
                            // later uses each item's Index to pick its dot.
                            var zendenexDataItem = new ZendenexDataItem(item,
                                Func.Left(item.Title.Trim(), 7),
                                item.Summary, picUrl,
                                "",
                                "",
                                null,
                                result,
                                i,
                                item.CObject != null ? item.CObject.CType : 0,
                                0,
                                false,
                                0L,
                                0L);
                            source.Add(zendenexDataItem);
                        }
                    }

                    // Assigning Source raises OnSourceChanged, which builds the dots and
                    // starts the timer.
                    this.Source = source;
                }
            }
        }

        public Object CarouselParam
        {
            get { return GetValue(CarouselParamProperty); }
            set { SetValue(CarouselParamProperty, value); }
        }

        private ActionItem _actionItem;

        public ImageCarousel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Finds the shown item in Source with Equals, moves to the next one and wraps from last to
        /// first. With three items, leaving item 2 shows Source[0], makes dot 0 opaque and dims dot
        /// 2 (Count - 1); leaving item 0 lights dot 1 and dims dot 0. If the current item is not in
        /// Source, nothing changes.
        /// </summary>
        private void timer_Tick(object sender, object e)
        {
            for (int i = 0; i < Source.Count; i++)
            {
                if (currentZendenexDataItem.Equals(Source[i]))
                {
                    CurrentZendenexDataItem = i == Source.Count - 1 ? Source[0] : Source[i + 1];
                    (btnContainer.Children[Func.GetQueryInt(CurrentZendenexDataItem.Index)] as TiggerButton).Opacity = 1.00;
                    if (Func.GetQueryInt(CurrentZendenexDataItem.Index) > 0)
                    {
                        (btnContainer.Children[Func.GetQueryInt(CurrentZendenexDataItem.Index) - 1] as TiggerButton).Opacity = 0.50;
                    }
                    else
                    {
                        (btnContainer.Children[Source.Count - 1] as TiggerButton).Opacity = 0.50;
                    }
                    // Without the break, the new current item would match again at i + 1 and the
                    // loop would advance it repeatedly within one tick.
                    break;
                }
            }
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Each carousel has its own timer, created again on every load, since Unloaded
            // stops the old one; it starts here when Source already has items.
            timer = new DispatcherTimer();
            // The four-second interval outlasts both fades (three seconds out, two in), so each
            // transition finishes before the next tick.
            timer.Interval = TimeSpan.FromMilliseconds(4000);
            timer.Tick += timer_Tick;
            if (Source != null && Source.Count > 0)
            {
                timer.Start();
            }
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Loads the current item into the hidden image, then fades the old image out over three
        /// seconds and the new one in over two, both starting together. It relies on currentImage
        /// already pointing at one of the two images.
        /// </summary>
        public void BeginAnim()
        {
            DoubleAnimation outAnimationImg = new DoubleAnimation
            {
                From = 1.00,
                To = 0.00,
                Duration = new TimeSpan(0, 0, 3),
            };

            DoubleAnimation inAnimationImg = new DoubleAnimation
            {

                To = 1.00,
                From = 0.00,
                Duration = new TimeSpan(0, 0, 2)
            };

            if (currentImage == firstImg)
            {
                secondImg.Source = currentZendenexDataItem.Item;
                currentImage = secondImg;

                Storyboard.SetTarget(outAnimationImg, firstImg);
                Storyboard.SetTarget(inAnimationImg, secondImg);
            }
            else if (currentImage == secondImg)
            {
                firstImg.Source = currentZendenexDataItem.Item;
                currentImage = firstImg;

                Storyboard.SetTarget(outAnimationImg, secondImg);
                Storyboard.SetTarget(inAnimationImg, firstImg);
            }

            // Both animations target the Opacity property of their image elements.
            Storyboard.SetTargetProperty(outAnimationImg, "Opacity");
            Storyboard.SetTargetProperty(inAnimationImg, "Opacity");

            // Each call builds a fresh Storyboard, so transitions do not share animation state.
            var carouselStoryboard = new Storyboard();
            carouselStoryboard.Children.Add(outAnimationImg);
            carouselStoryboard.Children.Add(inAnimationImg);
            carouselStoryboard.Begin();
        }

        private void Grid_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // Opens the page for the item currently shown, once Source has given one.
            if (currentZendenexDataItem != null)
            {
                FrameNavigated(CurrentZendenexDataItem.Item);
            }
        }

        /// <summary>
        /// ActionHandle decides what the item leads to and reports back through DoneHandle, where
        /// any navigation happens.
        /// </summary>
        private async void FrameNavigated(object item)
        {
            ActionHandle handle = new ActionHandle();
            handle.DoneHandle += new ActionHandle.MyDoneHandle(actionHandle_DoneHandle);
            await handle.Navigate(item);
        }

        /// <summary>
        /// Navigates only when the handler asks for it and supplies a page type; the target Frame
        /// is the one captured at construction.
        /// </summary>
        void actionHandle_DoneHandle(Type NavType, object OutParam, bool IsNav)
        {
            if (IsNav && NavType != null)
                _frame.Navigate(NavType, OutParam);
        }

        private void firstImg_ImageOpened(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Whichever Image raised the failure gets the packaged error picture in place of its
        /// source.
        /// </summary>
        private void firstImg_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            (sender as Windows.UI.Xaml.Controls.Image).Source = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri("ms-appx:///Assets/picture_error.png", UriKind.Absolute));
        }

        /// <summary>
        /// Detaching the handler and stopping the timer halts rotation while the control is off
        /// screen; a later Loaded creates a new timer.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            timer.Tick -= timer_Tick;
            timer.Stop();
        }
    }
}
