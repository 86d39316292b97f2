/*
 * Shows a 3 by 3 grid of image hub tiles built from a content list fetched from the API. Setting
 * TargetParam to a non-null value stores it as _actionItem and starts StartLoadData. StartLoadData
 * awaits the list, turns its items into nine groups of two display items each, and assigns them to
 * Source. The Source change callback then clears the grid, adds three Auto rows and columns
 * through SplitGrid, places up to nine tiles row by row, and hides the progress ring.
 */
using SyviDex.Common;
using SyviDex.DataModel;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;

/// <summary>
/// “内容对话框”项模板在 http://go.microsoft.com/fwlink/?LinkId=234236 上有介绍
/// </summary>
namespace SyviDex.Controls
{
    /// <summary>
    /// 磁贴翻转动画
    /// </summary>
    public sealed partial class ImageFlipped : UserControl
    {
        /// <summary>
        /// Set from TargetParam by OnTargetParamChanged and read by StartLoadData to format the
        /// list request; it is null when TargetParam is not an ActionItem.
        /// </summary>
        private ActionItem _actionItem = null;

        public ImageFlipped()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Each group in Source becomes one tile whose background comes from the group's first
        /// item, so every group needs at least one item.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
                   "Source",
                   typeof(ObservableCollection<ZendenexDataGroup>),
                   typeof(ImageFlipped),
                   new PropertyMetadata(null, OnSourceChanged)
                   );

        static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ImageFlipped obj = (ImageFlipped)d;
            if (obj.Source != null && obj.Source.Count > 0)
            {
                // The grid is fixed at 3 by 3, so at most itemTotal = 9 tiles are placed and the
                // break below ignores any further groups.
                int rowcolumn = 3;
                int row = 0;
                int column = 0;
                int itemTotal = rowcolumn * rowcolumn;
                // SplitGrid only adds definitions, so the grid and tiles of an earlier Source are
                // cleared first.
                obj.main.Children.Clear();
                obj.main.RowDefinitions.Clear();
                obj.main.ColumnDefinitions.Clear();
                SplitGrid(obj.main, rowcolumn, rowcolumn);

                for (int i = 0; i < obj.Source.Count; i++)
                {
                    var item = obj.Source[i];
                    // Columns run from 0 to 2, and the fourth group wraps to the next row: groups
                    // 0-2 fill row 0, groups 3-5 fill row 1, and groups 6-8 fill row 2.
                    if (column > 2)
                    {
                        row++;
                        column = 0;
                    }
                    //添加动态磁贴
                    SyviDex.Controls.HubTileControl.ImageHubTile hubTile = new SyviDex.Controls.HubTileControl.ImageHubTile()
                    {
                        HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Left,
                        VerticalAlignment = Windows.UI.Xaml.VerticalAlignment.Top
                    };

                    // Only tiles below the first row get a top and right margin of 10, which
                    // spaces the rows apart while the first row sits flush.
                    if (row > 0)
                    {
                        hubTile.Margin = new Thickness(0, 10, 10, 0);
                    }
                    hubTile.Style = Windows.UI.Xaml.Application.Current.Resources["ImageHubTile150x150Style"] as Windows.UI.Xaml.Style;
                    hubTile.Background = item.Items[0].TileBGColor;
                    // The tile receives the group's whole item list, which StartLoadData fills
                    // with two items per group.
                    hubTile.Source = item.Items;
                    obj.main.Children.Add(hubTile);
                    Grid.SetRow(hubTile, row);
                    Grid.SetColumn(hubTile, column);
                    column++;
                    // Stops after the ninth tile (i == 8) even when Source holds more groups.
                    if (i == itemTotal - 1)
                    {
                        break;
                    }
                }
                // The ring is hidden only here, so it stays visible while Source is null or empty.
                obj.progressRing.Visibility = Visibility.Collapsed;
            }
        }
        public ObservableCollection<ZendenexDataGroup> Source
        {
            get { return (ObservableCollection<ZendenexDataGroup>)GetValue(SourceProperty); }
            set { this.SetValue(SourceProperty, value); }
        }

        public static readonly DependencyProperty TargetParamProperty = DependencyProperty.Register(
            "TargetParam",
            typeof(object),
            typeof(ImageFlipped),
            new PropertyMetadata(null, OnTargetParamChanged)
            );

        /// <summary>
        /// Any non-null TargetParam triggers a fresh load, while setting it to null leaves the
        /// current tiles in place.
        /// </summary>
        static void OnTargetParamChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ImageFlipped obj = (ImageFlipped)d;
            if (obj.TargetParam != null)
            {
                obj._actionItem = obj.TargetParam as ActionItem;
                obj.StartLoadData();
            }
        }

        /// <summary>
        /// Async void, so the control stays responsive while the request runs. If the API reports
        /// failure, the result is not a ListInfo, or it has no CItems, Source is left unchanged and
        /// the ring keeps spinning.
        /// </summary>
        private async void StartLoadData()
        {
            ZendenexAPI api = new ZendenexAPI();
            var obj = await api.GetApiContent(string.Format(ZendenexAPI.LIST, this._actionItem.ZID, this._actionItem.ActionID, this._actionItem.SourceID, this._actionItem.ActionParam), ZendenexAPI.APIType.ContentList);
            if (api.IsOK)
            {
                ListInfo info = obj as ListInfo;
                if (info != null)
                {
                    Random rnd = new Random();
                    int itemCount = info.CItems == null ? 0 : info.CItems.Count;
                    if (itemCount > 0)
                    {
                        ObservableCollection<ZendenexDataGroup> newItems = new ObservableCollection<ZendenexDataGroup>();
                        // With 12 CItems, group i takes CItems[i] as its first item for i from 0
                        // to 8. Groups 0-2 take CItems[9] to CItems[11] as their second item, and
                        // groups 3-8 get a random second item.
                        for (int i = 0; i < 9; i++)
                        {
                            ZendenexDataGroup group = new ZendenexDataGroup(null, "", "", "", "", info);
                            if (i < itemCount)
                            {
                                group.Items.Add(LoadCItem(info.CItems[i], info));
                            }
                            else
                            {
                                // rnd.Next(itemCount - 1) returns an index from 0 to itemCount -
                                // 2, or 0 when itemCount is 1, so a short list repeats earlier
                                // items to fill all nine slots.
                                group.Items.Add(LoadCItem(info.CItems[rnd.Next(itemCount - 1)], info));
                            }
                            if (i + 9 < itemCount)
                            {
                                group.Items.Add(LoadCItem(info.CItems[i + 9], info));
                            }
                            else
                            {
                                group.Items.Add(LoadCItem(info.CItems[rnd.Next(itemCount - 1)], info));
                            }
                            newItems.Add(group);
                        }
                        // Assigning Source runs OnSourceChanged, which builds the tile
                        // grid.
                        this.Source = newItems;
                    }
                }
            }
        }
        /// <summary>
        /// Builds a display item from a CItem. The image address starts as the escaped ImgUrl
        /// passed through the image-show service and is replaced by the CObjectHelp picture
        /// whenever that is non-empty; with neither, it stays empty.
        /// </summary>
        private ZendenexDataItem LoadCItem(CItem citem, ListInfo listInfo)
        {
            string imgUrl = string.Empty;
            if (!string.IsNullOrEmpty(citem.ImgUrl))
            {
                imgUrl = "http://api.imagehost.example/utility/imageshow.ashx?ShowOrg=1&u=" + Uri.EscapeDataString(citem.ImgUrl);
            }
            if (!string.IsNullOrEmpty(CObjectHelp.GetCItemPicture(citem)))
            {
                imgUrl = CObjectHelp.GetCItemPicture(citem);
            }
            // The title is trimmed, so Title must not be null, and the last argument is the
            // CObject's CType or 0 when there is no CObject.
            return new ZendenexDataItem(citem, citem.Title.Trim(), citem.Summary, imgUrl, "", "", null, listInfo, 0, citem.CObject != null ? citem.CObject.CType : 0);
        }

        public object TargetParam
        {
            get { return GetValue(TargetParamProperty); }
            set { this.SetValue(TargetParamProperty, value); }
        }

        /// <summary>
        /// Captured when the control is constructed; it is null if the window's root content is not
        /// a Frame.
        /// </summary>
        private Frame _frame = Window.Current.Content as Frame;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
        /// <summary>
        /// 处理可用的行列数
        /// </summary>
        /// <param name="grid">父控件</param>
        /// <param name="rowCount">行数</param>
        /// <param name="columnCount">列数</param>
        protected static void SplitGrid(Grid grid, int rowCount, int columnCount)
        {
            // Each added row and column is Auto-sized so every cell takes its tile's styled size,
            // and a count of zero or less adds nothing on that axis.
            if (rowCount > 0)
            {
                for (int i = 0; i < rowCount; i++)
                {
                    RowDefinition rowdf = new RowDefinition();
                    rowdf.Height = GridLength.Auto;
                    grid.RowDefinitions.Add(rowdf);
                }
            }

            if (columnCount > 0)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    ColumnDefinition column = new ColumnDefinition();
                    column.Width = GridLength.Auto;
                    grid.ColumnDefinitions.Add(column);
                }
            }
        }
    }
}
