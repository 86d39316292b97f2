/*
 * Shows items from a bound collection in an animated tile: assigning Source copies the first two
 * items' Item values into FirstSource and SecondSource for the template to bind. The tile
 * registers with HubTileService when loaded and unregisters when unloaded. Toggling IsFrozen asks
 * the same service to freeze or unfreeze it. The internal State property picks the visual state,
 * which is re-applied whenever State changes and whenever a new template is applied.
 */
#region Using directives

using System.Collections.ObjectModel;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using SyviDex.Common;
using SyviDex.DataModel;
using Windows.UI.Xaml.Media;

#endregion

namespace SyviDex.Controls.HubTileControl
{
    /// <summary>
    ///   A control that displays images in an animated hub tile.
    /// </summary>
    [TemplateVisualState(GroupName = "ImageState", Name = "Flipped")]
    [TemplateVisualState(GroupName = "ImageState", Name = "Expanded")]
    public sealed class ImageHubTile : Control
    {
        /// <summary>
        /// Neither read nor written inside this class.
        /// </summary>
        internal int _stallingCounter;

        public ImageHubTile()
        {
            // The pair keeps the service reference only while the tile is in the visual tree; if
            // the tile is removed and added back, Loaded fires again and it registers again.
            this.Loaded += ImageHubTile_Loaded;
            this.Unloaded += ImageHubTile_Unloaded;
        }
        #region ImageHubTile Public Members

        #region DependencyProperty

        /// <summary>
        /// The callback runs only when a different collection is assigned; adding or removing items
        /// in the current collection does not refresh FirstSource or SecondSource.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(
            "Source", typeof(ObservableCollection<ZendenexDataItem>), typeof(ImageHubTile),
            new PropertyMetadata(null, OnSourceChanged));

        public ObservableCollection<ZendenexDataItem> Source
        {
            get { return (ObservableCollection<ZendenexDataItem>)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// Typed as object so the template can bind whatever Item holds.
        /// </summary>
        public static readonly DependencyProperty FirstSourceProperty =
            DependencyProperty.Register(
            "FirstSource", typeof(object), typeof(ImageHubTile),
            new PropertyMetadata(null));

        public object FirstSource
        {
            get { return GetValue(FirstSourceProperty); }
            set { SetValue(FirstSourceProperty, value); }
        }

        public static readonly DependencyProperty SecondSourceProperty =
            DependencyProperty.Register(
            "SecondSource", typeof(object), typeof(ImageHubTile),
            new PropertyMetadata(null));

        public object SecondSource
        {
            get { return GetValue(SecondSourceProperty); }
            set { SetValue(SecondSourceProperty, value); }
        }

        /// <summary>
        /// Defaults to false, and change callbacks fire only on a real change, so a tile that is
        /// never frozen never calls UnfreezeHubTile.
        /// </summary>
        public static readonly DependencyProperty IsFrozenProperty =
            DependencyProperty.Register(
            "IsFrozen", typeof(bool), typeof(ImageHubTile),
            new PropertyMetadata(false, OnIsFrozenChanged));

        public bool IsFrozen
        {
            get { return (bool)GetValue(IsFrozenProperty); }
            set { SetValue(IsFrozenProperty, value); }
        }

        /// <summary>
        /// Not read anywhere in this class.
        /// </summary>
        public static readonly DependencyProperty GroupTagProperty =
            DependencyProperty.Register(
            "GroupTag", typeof(string), typeof(ImageHubTile),
            new PropertyMetadata(string.Empty));

        public string GroupTag
        {
            get { return (string)GetValue(GroupTagProperty); }
            set { SetValue(GroupTagProperty, value); }
        }

        static void OnIsFrozenChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ImageHubTile tile = (ImageHubTile)obj;
            if ((bool)e.NewValue) HubTileService.FreezeHubTile(tile);
            else HubTileService.UnfreezeHubTile(tile);
        }

        static void OnSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ImageHubTile tile = (ImageHubTile)obj;
            // A null or empty collection changes nothing, so the earlier sources and _canFlip
            // stay. With one item, FirstSource becomes Source[0].Item while SecondSource keeps its
            // previous value.
            if (tile.Source is ObservableCollection<ZendenexDataItem> && tile.Source.Count > 0)
            {
                // Only ever set to true here, never back to false.
                tile._canFlip = true;
                tile.FirstSource = tile.Source[0].Item;
                if (tile.Source.Count > 1)
                    tile.SecondSource = tile.Source[1].Item;
            }
        }

        #endregion

        #endregion

        #region Implementation

        void ImageHubTile_Loaded(object sender, RoutedEventArgs e)
        {
            HubTileService.InitializeReference(this);
        }

        void ImageHubTile_Unloaded(object sender, RoutedEventArgs e)
        {
            HubTileService.FinalizeReference(this);
        }

        #region ImageState

        /// <summary>
        /// Not assigned inside this class.
        /// </summary>
        internal bool _canDrop;
        internal bool _canFlip;


        internal ImageState State
        {
            get { return (ImageState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        /// <summary>
        /// Registered as private with Expanded as the default, so a tile whose State is never set
        /// shows the Expanded state.
        /// </summary>
        static readonly DependencyProperty StateProperty =
            DependencyProperty.Register(
            "State", typeof(ImageState), typeof(ImageHubTile),
            new PropertyMetadata(ImageState.Expanded, OnImageStateChanged));

        static void OnImageStateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ((ImageHubTile)obj).UpdateVisualState();
        }

        void UpdateVisualState()
        {
            string visualState;
            // Each enum value maps to the visual state with the same name; any other value falls
            // back to Expanded.
            switch (State)
            {
                case ImageState.Expanded:
                    visualState = "Expanded";
                    break;
                case ImageState.Semiexpanded:
                    visualState = "Semiexpanded";
                    break;
                case ImageState.Collapsed:
                    visualState = "Collapsed";
                    break;
                case ImageState.Flipped:
                    visualState = "Flipped";
                    break;
                default:
                    visualState = "Expanded";
                    break;
            }

            // Passing true plays the template's transitions instead of jumping straight to the
            // state.
            VisualStateManager.GoToState(this, visualState, true);
        }

        /// <summary>
        /// Visual states belong to the template, so the current State is applied again after
        /// base.OnApplyTemplate has loaded it.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdateVisualState();
        }

        #endregion

        #endregion
    }
}
