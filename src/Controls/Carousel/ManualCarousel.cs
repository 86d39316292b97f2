/*
 * Shows one picture of a list at a time, with previous and next buttons layered over the image in
 * the same grid cell. Setting ItemsSource, a reset of an observable source, or the arrival of its
 * first item shows index 0, and the buttons step the index by -1 or +1. Each shown picture starts
 * shifted by TranslateX times the step direction, and AddAnimation is then asked to animate that
 * same transform property.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using SyviDex.ZendenexPages.Others;

namespace SyviDex.Controls.Carousel
{
    /// <summary>
    /// 大图浏览：一次显示一张图片，左右按钮切换，新图片从 TranslateX 处滑入
    /// </summary>
    public sealed class ManualCarousel : Grid
    {
        private readonly ImageControl image = new ImageControl();
        private readonly CompositeTransform transform = new CompositeTransform();
        private IList<Picture> itemsSource;

        public ManualCarousel()
        {
            image.RenderTransform = transform;
            this.Children.Add(image);
            this.Children.Add(CreateButton("上一张", HorizontalAlignment.Left, -1));
            this.Children.Add(CreateButton("下一张", HorizontalAlignment.Right, 1));
        }

        /// <summary>
        /// 当前显示的图片序号
        /// </summary>
        public int SelectedIndex { get; private set; }

        /// <summary>
        /// 图片滑入的起始偏移
        /// </summary>
        public double TranslateX { get; set; }

        public IList<Picture> ItemsSource
        {
            get { return itemsSource; }
            set
            {
                // Unsubscribing from the old source stops it from calling into this control after
                // it has been replaced.
                if (itemsSource is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)itemsSource).CollectionChanged -= ItemsSource_CollectionChanged;
                }
                itemsSource = value;
                if (itemsSource is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)itemsSource).CollectionChanged += ItemsSource_CollectionChanged;
                }
                // Every assignment goes back to the first picture; Show ignores null or empty
                // sources.
                Show(0, 1);
            }
        }

        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // 第一张图片到达时显示它
            if (itemsSource.Count == 1 || e.Action == NotifyCollectionChangedAction.Reset)
            {
                Show(0, 1);
            }
        }

        private Button CreateButton(string text, HorizontalAlignment alignment, int step)
        {
            Button button = new Button { Content = text, HorizontalAlignment = alignment, VerticalAlignment = VerticalAlignment.Center };
            // Clicks past either end are dropped by Show's range check, e.g. at index 0 the
            // previous button asks for -1 and nothing changes.
            button.Click += (sender, e) => Show(SelectedIndex + step, step);
            return button;
        }

        private void Show(int index, int direction)
        {
            // Guards every entry point: no source, no pictures, or an index outside 0..Count-1.
            if (itemsSource == null || itemsSource.Count == 0 || index < 0 || index >= itemsSource.Count)
            {
                return;
            }
            SelectedIndex = index;
            Picture picture = itemsSource[index];
            image.Width = picture.ImageWidth;
            image.Height = picture.ImageHeight;
            image.CallCache = picture.CallCache;
            image.ImageURL = picture.ImageURL;
            // The sign follows the step: with TranslateX 400, next starts the picture at +400 and
            // previous at -400, while a fresh source uses +400.
            transform.TranslateX = direction * TranslateX;
            // The property path names the TranslateX of the CompositeTransform set as
            // RenderTransform in the constructor.
            image.AddAnimation("(UIElement.RenderTransform).(CompositeTransform.TranslateX)", 400, 0);
        }
    }
}
