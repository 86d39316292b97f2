/*
 * Pans an image that is larger than the control inside a ScrollViewer, moving it one pixel per
 * DispatcherTimer tick. A new Source stops the timer, resets the size, offsets and phase, and
 * hands the bitmap to the Image. When the image opens, ImageOpened caps its size at twice the
 * control, picks a ScrollType from the oversized axes, and starts the timer. Each tick then moves
 * the offset toward an edge, pauses there for sleepTime ticks, and reverses. Unloading stops the
 * timer and detaches its handler.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;

// “用户控件”项模板在 http://go.microsoft.com/fwlink/?LinkId=234236 上有介绍

namespace SyviDex.Controls
{
    /// <summary>
    /// 图片滚动设置
    /// </summary>
    public sealed partial class ImageScroll : UserControl
    {
        /// <summary>
        /// Step in pixels per tick for each axis, with the sign giving the direction; it is flipped
        /// at each edge. A tick with dx at 0 switches the image to UniformToFill instead of
        /// scrolling.
        /// </summary>
        private double dx;
        private double dy;
        /// <summary>
        /// Counts ticks spent waiting at an edge, and the offset does not move while it is
        /// non-zero. When it reaches sleepTime (15 ticks, about 450 ms at the 30 ms interval), the
        /// direction flips and count returns to 0.
        /// </summary>
        private double count;
        private double sleepTime = 15;
        /// <summary>
        /// An axis scrolls only when the image exceeds the control by more than this many pixels;
        /// for example, a 405-pixel-wide image in a 400-pixel control does not scroll horizontally.
        /// </summary>
        private double differenceValue = 10;
        /// <summary>
        /// Current scroll offsets, kept here and pushed to the ScrollViewer rather than read back
        /// from it.
        /// </summary>
        private double horizontal;

        private double vertical;

        /// <summary>
        /// False while moving toward the far edge and true while returning to 0; only the two
        /// single-axis modes use it.
        /// </summary>
        private bool isback = false;
        /// <summary>
        /// Phase of the ApplyScrollLeft loop: 0 moves right, 1 moves down, 2 moves left and 3 moves
        /// up, then it returns to 0, tracing the image's border.
        /// </summary>
        private int location;
        /// <summary>
        /// Created once per control and reused; Load re-arms it for each opened image.
        /// </summary>
        DispatcherTimer timer = new DispatcherTimer();
        public ImageScroll()
        {
            this.InitializeComponent();
            dx = 1;
            dy = 1;
        }

        void Load()
        {
            timer.Interval = System.TimeSpan.FromMilliseconds(30);//这个设置影响到滚动速度
            // Detaching first keeps a single Tick handler however often Load runs.
            timer.Tick -= timer_Tick;
            timer.Tick += timer_Tick;
            timer.Start();
        }

        void timer_Tick(object sender, object e)
        {
            if (dx == 0)
            {
                this.contentImage.Stretch = Stretch.UniformToFill;
            }
            else
            {
                switch (ScrollType)
                {
                    case (int)ScrollTypeEnum.ApplyScrollLeft:
                        // Each phase ends at its far edge, meaning the width or height left over
                        // after the control's size, or at offset 0 when moving back.
                        if ((horizontal >= this.contentImage.Width - this.ActualWidth && location == 0) ||
                            (horizontal <= 0 && location == 2) ||
                            (vertical >= this.contentImage.Height - this.ActualHeight && location == 1) ||
                            (vertical <= 0 && location == 3)
                             )
                        {
                            count++;
                            if (count % sleepTime == 0)
                            {
                                if (location == 0 || location == 2)
                                {
                                    dx = -dx;
                                }
                                if (location == 1 || location == 3)
                                {
                                    dy = -dy;
                                }

                                location = location + 1;
                                if (location > 3) location = 0;
                                count = 0;
                            }
                        }
                        // The offset moves only when no pause is running, so it holds still
                        // through the paused ticks; the tick that ends a pause also makes the
                        // first step.
                        if (count == 0)
                        {
                            if (location == 0 || location == 2)
                            {
                                // For example, an 800-pixel-wide image in a 400-pixel control runs
                                // horizontal from 0 to 400, about 400 ticks or 12 seconds, before
                                // pausing.
                                horizontal = horizontal + dx;
                                //相关文档http://msdn.microsoft.com/zh-cn/library/windows/apps/windows.ui.xaml.controls.scrollviewer.scrolltohorizontaloffset
                                //和http://msdn.microsoft.com/zh-cn/library/windows/apps/windows.ui.xaml.controls.scrollviewer.scrolltoverticaloffset
                                scroll.ScrollToHorizontalOffset(horizontal);
                            }

                            else
                            {
                                vertical = vertical + dy;
                                scroll.ScrollToVerticalOffset(vertical);
                            }
                        }
                        break;
                    case (int)ScrollTypeEnum.ApplyScrollRightOrLeft:
                        if ((horizontal >= this.contentImage.Width - this.ActualWidth && isback == false) ||
                            (horizontal <= 0 && isback == true))
                        {
                            count++;
                            if (count % sleepTime == 0)
                            {
                                dx = -dx;
                                isback = !isback;
                                count = 0;
                            }
                        }
                        if (count == 0)
                        {
                            horizontal = horizontal + dx;
                        }
                        // Unlike ApplyScrollLeft, this mode pushes the offset to the ScrollViewer
                        // on every tick, including paused ones.
                        scroll.ScrollToHorizontalOffset(horizontal);
                        break;
                    case (int)ScrollTypeEnum.ApplyScrollTopOrBottom:
                        if ((vertical >= this.contentImage.Height - this.ActualHeight && isback == false) ||
                            (vertical <= 0 && isback == true)
                            )
                        {
                            count++;
                            if (count % sleepTime == 0)
                            {
                                dy = -dy;
                                isback = !isback;
                                count = 0;
                            }
                        }
                        if (count == 0)
                        {
                            vertical += dy;
                        }
                        scroll.ScrollToVerticalOffset(vertical);
                        break;
                }
            }


        }


        public static readonly DependencyProperty ScrollTypeProperty = DependencyProperty.Register(
                    "ScrollType",
                    typeof(int),
                    typeof(ImageScroll),
                    new PropertyMetadata(null, null)
                    );
        public int ScrollType
        {
            get { return (int)GetValue(ScrollTypeProperty); }
            set { this.SetValue(ScrollTypeProperty, value); }
        }

        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
                    "Source",
                    typeof(object),
                    typeof(ImageScroll),
                    new PropertyMetadata(null, OnImageSourceChanged)
                    );
        public object Source
        {
            get { return GetValue(SourceProperty); }
            set { this.SetValue(SourceProperty, value); }
        }

        static void OnImageSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a BitmapImage is displayed, and any other non-null object clears the Image's
            // source; a null Source changes nothing.
            ImageScroll obj = (ImageScroll)d;
            if (obj.Source != null)
            {
                // A new image starts unsized and unscrolled: the last image's pinned size,
                // offsets and phase are dropped, and ImageOpened measures it again.
                obj.timer.Stop();
                obj.contentImage.Width = obj.contentImage.Height = double.NaN;
                obj.horizontal = obj.vertical = obj.count = 0;
                obj.location = 0;
                obj.isback = false;
                obj.dx = obj.dy = 1;
                obj.scroll.ScrollToHorizontalOffset(0);
                obj.scroll.ScrollToVerticalOffset(0);
                obj.contentImage.Source = obj.Source as BitmapImage;
            }
        }
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        //图片加载完成事件
        private void Image_ImageOpened(object sender, RoutedEventArgs e)
        {
            this.progressRing.Visibility = Visibility.Collapsed;
            // The displayed size is capped at twice the control on each axis and pinned as
            // explicit Width and Height, so the edge tests in timer_Tick see fixed bounds. For
            // example, a 1000-pixel-wide image in a 400-pixel control is set to 800.
            if (this.contentImage.ActualWidth > this.ActualWidth * 2)
            {
                this.contentImage.Width = this.ActualWidth * 2;
            }
            else
            {
                this.contentImage.Width = this.contentImage.ActualWidth;
            }

            if (this.contentImage.ActualHeight > this.ActualHeight * 2)
            {
                this.contentImage.Height = this.ActualHeight * 2;
            }
            else
            {
                this.contentImage.Height = this.contentImage.ActualHeight;
            }
            if (this.contentImage.Width > this.ActualWidth + differenceValue || this.contentImage.Height > this.ActualHeight + differenceValue)
            {
                // Both axes oversized gives the border loop, while a single oversized axis gives a
                // back-and-forth sweep on that axis.
                if (this.contentImage.Width > this.ActualWidth + differenceValue && this.contentImage.Height > this.ActualHeight + differenceValue)
                {
                    ScrollType = (int)ScrollTypeEnum.ApplyScrollLeft;
                }
                else if (this.contentImage.Width > this.ActualWidth + differenceValue)
                {
                    ScrollType = (int)ScrollTypeEnum.ApplyScrollRightOrLeft;
                }
                else if (this.contentImage.Height > this.ActualHeight + differenceValue)
                {
                    ScrollType = (int)ScrollTypeEnum.ApplyScrollTopOrBottom;
                }
                // Load keeps a single Tick handler, so a second ImageOpened, such as the one that
                // picture_error.png set by ImageFailed raises, does not double the speed.
                Load();
            }
            else
            {
                // An image within differenceValue of the control on both axes does not scroll and
                // is stretched to fill the control instead.
                this.contentImage.Stretch = Stretch.UniformToFill;
            }

        }

        //图片加载失败事件
        private void contentImage_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            (sender as Image).Source = new BitmapImage(new Uri("ms-appx:///Assets/picture_error.png", UriKind.Absolute));
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Both steps are needed so no further ticks arrive; a later ImageOpened re-attaches
            // the handler through Load.
            this.timer.Stop();
            this.timer.Tick -= timer_Tick;
        }
    }
}
