/*
 * Defines the bindable data model behind the app's tiles and lists: an abstract base holds the
 * fields every tile shares, one subclass stands for a single entry and another for a group of
 * entries. The base constructor cleans up the text it is given, and nearly every property setter
 * goes through SetProperty, so bindings hear a change only when the value really differs. Images
 * are kept as path strings and turned into bitmaps on first read, then cached. A group owns an
 * ObservableCollection of items and offers capped views of it. An item keeps a reference to its
 * group, but its constructor does not add itself to that group's Items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Storage;
using SyviDex.Common;
using Windows.Foundation;
using Windows.UI.Xaml.Media.Imaging;
using System.Runtime.Serialization.Json;
using System.Collections.ObjectModel;
using Windows.UI.Xaml.Media;
using System.Text.RegularExpressions;
using Windows.UI.Xaml;
using Windows.UI;
using Windows.UI.Popups;


namespace SyviDex.DataModel
{
    /// <summary>
    /// 为应用提供的商项级和商项组数据模型抽象基类。
    /// </summary>
    /// <remarks>
    /// 类中包含属性，便于有效地在绑定中使用。若要简化开发，请将此类作为数据模型
    /// 或使用自己的基本视图模型数据实现 <see cref="INotifyPropertyChanged"/> 接口。
    /// </remarks>
    [Windows.Foundation.Metadata.WebHostHidden]
    public abstract class ZendenexDataCommon : BindableBase
    {
        private static Uri _baseUri = new Uri("ms-appx:///");

        /// <summary>
        /// The index argument arrives as an object, so the int passed by both subclasses is boxed
        /// here. No PropertyChanged is raised because the fields are assigned directly.
        /// </summary>
        public ZendenexDataCommon(object item, string title, string subtitle, string imagePath, string description, object result, object index, int ctype, int uicontrol, bool hasImage, long replyCount, long forwardCount)
        {
            _item = item;
            // A null title stays null rather than falling back to the field's string.Empty
            // initializer; any other title only has its outer whitespace trimmed.
            _title = title == null ? title : title.Trim();
            // The subtitle is trimmed and has CRLF and LF line breaks removed before it goes to
            // Func.StrLeft with 120, so a two-line subtitle such as "a\r\nb" reaches it as "ab".
            _subtitle = subtitle != null ? Func.StrLeft(subtitle.Trim().Replace("\r\n", "").Replace("\n", ""), 120) : subtitle;
            // When description is null, the field is assigned Description, which reads the field's
            // own initializer value, string.Empty, because field initializers run before the
            // constructor body.
            _description = description != null ? Func.StrLeft(description.Trim().Replace("\r\n", "").Replace("\n", ""), 120) : Description;
            // Only the path is stored here; the bitmap is built later by the Image getter.
            _imagePath = imagePath;
            _result = result;
            _index = index;
            _ctype = ctype;
            _uicontrol = uicontrol;
            _hasImage = hasImage;
            _replyCount = replyCount;
            _forwardCount = forwardCount;
        }

        private object _index = 0;
        public object Index
        {
            get { return this._index; }
        }

        private object _item;
        public object Item
        {
            get { return this._item; }
            set { this.SetProperty(ref this._item, value); }
        }

        private string _title = string.Empty;
        public string Title
        {
            get { return this._title; }
            set { this.SetProperty(ref this._title, value); }
        }

        private string _subtitle = string.Empty;
        public string Subtitle
        {
            get { return this._subtitle; }
            set { this.SetProperty(ref this._subtitle, value); }
        }

        /// <summary>
        /// Each instance gets its own brush from the application resource, which must be a Color
        /// for the cast to succeed. A live Application.Current is therefore needed whenever one of
        /// these objects is built.
        /// </summary>
        private SolidColorBrush _tileBgColor = new SolidColorBrush((Color)Application.Current.Resources["AppTileBGColor"]);

        public SolidColorBrush TileBGColor
        {
            get { return this._tileBgColor; }
            set { this.SetProperty(ref this._tileBgColor, value); }
        }

        private SolidColorBrush _tileFontColor = new SolidColorBrush((Color)Application.Current.Resources["AppTileFontColor"]);

        public SolidColorBrush TileFontColor
        {
            get { return this._tileFontColor; }
            set { this.SetProperty(ref this._tileFontColor, value); }
        }

        private string _description = string.Empty;
        public string Description
        {
            get { return this._description; }
            set { this.SetProperty(ref this._description, value); }
        }

        private ImageSource _iconImage;
        private string _iconImagePath;
        public string IconImagePath
        {
            get { return this._iconImagePath; }
            set { this.SetProperty(ref this._iconImagePath, value); }
        }
        /// <summary>
        /// The bitmap is built once and then cached. Setting IconImagePath afterwards neither
        /// clears the cache nor raises a change for IconImage.
        /// </summary>
        public ImageSource IconImage
        {
            get
            {
                if (this._iconImage == null && !string.IsNullOrEmpty(this._iconImagePath))
                {
                    try
                    {
                        this._iconImage = new BitmapImage(new Uri(this._iconImagePath));
                    }
                    catch
                    {
                        this._iconImage = null;
                    }
                }

                return this._iconImage;
            }
        }

        private ImageSource _image;
        private string _imagePath;
        /// <summary>
        /// This getter uses the same lazy, cached loading as IconImage.
        /// </summary>
        public ImageSource Image
        {
            get
            {
                if (this._image == null && !string.IsNullOrEmpty(this._imagePath))
                {
                    try
                    {
                        this._image = new BitmapImage(new Uri(this._imagePath));
                    }
                    catch
                    {
                        this._image = null;
                    }
                }

                return this._image;
            }

            set
            {
                // The path is cleared first so the getter never rebuilds a bitmap from an old path
                // after an ImageSource has been assigned directly.
                this._imagePath = null;
                this.SetProperty(ref this._image, value);
            }
        }
        
        /// <summary>
        /// This is the path-based counterpart of the Image setter. It drops the cached bitmap and
        /// raises "Image" even when the path is unchanged, so bindings read the getter again and a
        /// fresh bitmap is built from the new path.
        /// </summary>
        public void SetImage(string path)
        {
            this._image = null;
            this._imagePath = path;
            this.OnPropertyChanged("Image");
        }

        /// <summary>
        /// Unlike the constructor, this assigns the text as given, with no trimming or line-break
        /// removal. It always raises the notification because it skips SetProperty's equality
        /// check.
        /// </summary>
        public void SetDescription(string Des)
        {
            this._description = Des;
            this.OnPropertyChanged("Description");
        }

        private object _result;
        public object Result
        {
            get
            {
                return this._result;
            }

            set { this.SetProperty(ref this._result, value); }
        }

        private int _width = 1;

        public int Width
        {
            get { return this._width; }
            set { this.SetProperty(ref this._width, value); }
        }
        private int _height = 1;

        public int Height
        {
            get { return this._height; }
            set { this.SetProperty(ref this._height, value); }
        }

        /// <summary>
        /// The field is public, so writing to it directly raises no notification. Its default is
        /// the enum's zero value, Visibility.Visible.
        /// </summary>
        public Visibility _tileHideText;
        public Visibility TileHideText
        {
            get { return this._tileHideText; }
            set { this.SetProperty(ref this._tileHideText, value); }
        }

        private int _ctype;

        public int CType
        {
            get { return this._ctype; }
            set { this.SetProperty(ref this._ctype, value); }
        }

        private int _uicontrol;

        public int UIControl
        {
            get { return this._uicontrol; }
            set { this.SetProperty(ref this._uicontrol, value); }
        }

        private bool _hasImage;
        public bool HasImage
        {
            get { return this._hasImage; }
            set { this.SetProperty(ref this._hasImage, value); }
        }

        private bool _isFill = false;
        public bool IsFill
        {
            get { return this._isFill; }
            set { this.SetProperty(ref this._isFill, value); }
        }

        private int _tileType = 0;
        public int TileType
        {
            get { return this._tileType; }
            set { this.SetProperty(ref this._tileType, value); }
        }
        private long _replyCount = 0;
        public long ReplyCount
        {
            get { return this._replyCount; }
            set { this.SetProperty(ref this._replyCount, value); }
        }
        private long _forwardCount = 0;
        public long ForwardCount
        {
            get { return this._forwardCount; }
            set { this.SetProperty(ref this._forwardCount, value); }
        }

        private bool _isCarousel = false;
        public bool IsCarousel
        {
            get { return this._isCarousel; }
            set { this.SetProperty(ref this._isCarousel, value); }
        }
        private bool _isHubTile = false;
        public bool IsHubTile
        {
            get { return this._isHubTile; }
            set { this.SetProperty(ref this._isHubTile, value); }
        }
    }

    /// <summary>
    /// 层次结构中表示单个商项的{@link ZendenexDataCommon}子类型。
    /// </summary>
    public class ZendenexDataItem : ZendenexDataCommon
    {
        /// <summary>
        /// The group is only stored here; adding the item to group.Items is left to the caller.
        /// </summary>
        public ZendenexDataItem(object item, string title, string subtitle, string imagePath, string description, string content, ZendenexDataGroup group, object result, int index, int ctype, int uicontrol = 0, bool hasImage = false, long replyCount = 0L, long forwardCount = 0L)
            : base(item, title, subtitle, imagePath, description, result, index, ctype, uicontrol, hasImage, replyCount, forwardCount)
        {
            this._content = content;
            this._group = group;
        }

        private string _content = string.Empty;
        public string Content
        {
            get { return this._content; }
            set { this.SetProperty(ref this._content, value); }
        }

        private ZendenexDataGroup _group;
        public ZendenexDataGroup Group
        {
            get { return this._group; }
            set { this.SetProperty(ref this._group, value); }
        }

        private object _targetActionItem;
        public object TargetActionItem
        {
            get { return this._targetActionItem; }
            set { this.SetProperty(ref this._targetActionItem, value); }
        }
    }

    /// <summary>
    /// 层次结构中表示商项组的{@link ZendenexDataCommon}子类型。
    /// </summary>
    public class ZendenexDataGroup : ZendenexDataCommon
    {
        /// <summary>
        /// This is a plain field, so assigning it raises no PropertyChanged.
        /// </summary>
        public ZendenexDataItem SelectItem;
        public ZendenexDataGroup(object item, string title, string subtitle, string imagePath, string description, object result, int index = 0, int ctype = 0, int uicontrol = 0, bool hasImage = false, long replyCount = 0L, long forwardCount = 0L)
            : base(item, title, subtitle, imagePath, description, result, index, ctype, uicontrol, hasImage, replyCount, forwardCount)
        {
        }

        /// <summary>
        /// The reference is fixed because there is no setter. Adding or removing items is announced
        /// by the collection itself, not by this object.
        /// </summary>
        private ObservableCollection<ZendenexDataItem> _items = new ObservableCollection<ZendenexDataItem>();
        public ObservableCollection<ZendenexDataItem> Items
        {
            get { return this._items; }
        }

        /// <summary>
        /// Take is evaluated lazily, so every enumeration yields the first 100 current items, or
        /// all of them when there are fewer. Neither this view nor TopItems raises its own
        /// notification when Items changes.
        /// </summary>
        public IEnumerable<ZendenexDataItem> AllItems
        {
            get
            {
                return this.Items.Take(100);
            }
        }

        public IEnumerable<ZendenexDataItem> TopItems
        {
            get
            {
                // Provides a subset of the full items collection to bind to from a GroupItemPage
                // for two reasons: GridView will not virtualize large items collections, and it
                // improves the user experience when browsing through groups with large numbers
                // of items.
                //
                // A maximum of 12 items are displayed because it results in filled grid columns
                // whether there are 1, 2, 3, 4, or 6 rows displayed

                return this.Items.Take(12);
            }
        }
    }
}
