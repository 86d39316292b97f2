/*
 * Turns responses fetched through the ZendenexAPI base class into ZendenexDataGroup and
 * ZendenexDataItem objects that the UI binds to. Most methods build a request from a ZendenexAPI
 * format string, await GetApiContent, check the inherited _isOK flag and cast the returned object
 * to the expected response type, returning null or an unchanged collection when the flag is false.
 * The builder methods append to the shared AllGroups and _allItems collections rather than
 * replacing them; only ZIDListGroup clears AllGroups, and only after a successful response. Paging
 * depends on this: each page loaded by ActionItem adds its entries to the same _allItems. Tile
 * layouts are expressed as Width and Height in tile units, and pictures are sized by passing the
 * source URL to a resizing endpoint with a LimitWidth chosen per tile size.
 */
using Windows.UI.Xaml.Media;
using Windows.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using Windows.Data.Json;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Navigation;
using SyviDex.Common;

namespace SyviDex.DataModel
{
    /// <summary>
    /// Uses GetApiContent, _isOK and _recordError from ZendenexAPI. An instance holds the groups,
    /// items and last list page that its methods have built, while a separate static instance backs
    /// GetGroups.
    /// </summary>
    public sealed class ZendenexDataSource : ZendenexAPI
    {
        /// <summary>
        /// GetGroups reads only this shared instance, so groups loaded into any other instance of
        /// the class are not visible through GetGroups.
        /// </summary>
        private static ZendenexDataSource _sampleDataSource = new ZendenexDataSource();

        /// <summary>
        /// Starts as an empty ListInfo. ActionItem and the paged GetGroupByActionItem replace it
        /// with the page they just fetched.
        /// </summary>
        private ListInfo _listInfo = new ListInfo();

        /// <summary>
        /// This property, UIControl, HideNew and HideDZ are overwritten from the ZIDList response
        /// each time ZIDListGroup gets a successful response.
        /// </summary>
        public string MoreURL { get; set; }

        public int UIControl { get; set; }

        public bool HideNew { get; set; }

        public bool HideDZ { get; set; }

        public string OrgHTML { get; set; }

        /// <summary>
        /// Exposes the ListInfo of the most recent page fetch, so a caller can read paging data
        /// such as PageInfo after awaiting ActionItem.
        /// </summary>
        public ListInfo NewListInfo
        {
            get { return this._listInfo; }
        }

        /// <summary>
        /// Because this is an ObservableCollection, bound controls see each Add, and the Clear in
        /// ZIDListGroup, at the moment it happens rather than when a method returns.
        /// </summary>
        private ObservableCollection<ZendenexDataGroup> _allGroups = new ObservableCollection<ZendenexDataGroup>();
        public ObservableCollection<ZendenexDataGroup> AllGroups
        {
            get { return this._allGroups; }
        }

        /// <summary>
        /// Backed by _allItems, which is declared further down next to CItems.
        /// </summary>
        public ObservableCollection<ZendenexDataItem> AllItems
        {
            get { return this._allItems; }
        }

        /// <summary>
        /// Only the exact, case-sensitive key "AllGroups" is accepted. Any other string throws
        /// ArgumentException, and a null key fails at the Equals call.
        /// </summary>
        public static IEnumerable<ZendenexDataGroup> GetGroups(string uniqueId)
        {
            if (!uniqueId.Equals("AllGroups")) throw new ArgumentException("Only 'AllGroups' is supported as a collection of groups");

            return _sampleDataSource.AllGroups;
        }

        /// <summary>
        /// Builds the home tile layout. It fetches the ZIDList, makes one group per GroupID in
        /// ascending order, sorts each group by GroupSort, turns each kept item into one or more
        /// tiles and appends a final group of menu actions. It returns AllGroups, or null when the
        /// first request fails, in which case AllGroups is left as it was.
        /// </summary>
        public async Task<IEnumerable<ZendenexDataGroup>> ZIDListGroup()
        {
            object obj = await GetApiContent(ZendenexAPI.ZIDLIST, ZendenexAPI.APIType.ZIDList);
            if (this._isOK)
            {
                // Clearing happens only after a successful response, so a failed request leaves
                // the previous groups in place.
                if (this.AllGroups != null) this.AllGroups.Clear();
                ZIDList result = obj as ZIDList;
                this.HideDZ = result.HideDZ;
                this.HideNew = result.HideNew;
                this.MoreURL = result.MoreURL;
                this.UIControl = result.UIControl;
                // Yields the distinct GroupIDs in ascending order. For example, items with
                // GroupIDs 3, 1, 3, 2 produce groups 1, 2 and 3, each built from its own query
                // below.
                IEnumerable<int> query = from x in result.Items group x by x.GroupID into ii orderby ii.Key select ii.Key;
                foreach (var groupId in query)
                {
                    // Re-scans all items once per group and is evaluated lazily by the foreach.
                    // OrderBy is stable, so items with equal GroupSort keep the order they had in
                    // the response.
                    var items = from r in result.Items.AsEnumerable()
                                where r.GroupID == groupId
                                orderby r.GroupSort
                                select r;
                    // Each group starts with its GroupID and the whole ZIDList response. A type 3
                    // tile may later overwrite the group's Item and Title.
                    ZendenexDataGroup group = new ZendenexDataGroup(groupId, "", "", "", "", result, 0, 0, 0, false, 0L, 0L);
                    // Counts the tiles actually added to this group and restarts at 0 for each
                    // group. Filtered-out items do not consume an index.
                    int itemIndex = 0;
                    foreach (Item item in items)
                    {
                        // Only items with exactly one action are filtered. That action must be a
                        // type ActionItemHelp supports, its ActionParam must not contain
                        // "addrIds", and its DynaID must be 0 or less. Items with no actions or
                        // with several actions are always kept.
                        if ((item.ActionItems == null) || (item.ActionItems.Count != 1) || (ActionItemHelp.SupportActionType(item.ActionItems[0].ActionType) && !item.ActionItems[0].ActionParam.Contains("addrIds") && (item.ActionItems[0].DynaID <= 0)))
                        {
                            // This size token goes into the {0} placeholder of the image template.
                            // Types 1, 2, 5 and 6 switch it to "128x128".
                            string imgurl = "96x96";
                            int height = 1;
                            int width = 1;
                            // TileType chooses the width and height in tile units, the image size
                            // token and how much of ZName is kept. Unknown values fall back to the
                            // same 1x1 layout as type 0.
                            int tileType = item.TileType;
                            bool isFill = false;
                            string title = string.Empty;
                            switch (tileType)
                            {
                                case 0:
                                    height = width = 1;
                                    // 1x1 tiles keep at most 7 characters of the name, which is
                                    // not trimmed first, unlike the larger square types.
                                    title = Func.Left(item.ZName, 7);
                                    break;

                                case 1:
                                    // Wide and tall tiles (types 1, 2, 10 and 11) keep the full
                                    // name with no truncation.
                                    width = 2;
                                    height = 1;
                                    imgurl = "128x128";
                                    title = item.ZName;
                                    break;

                                case 2:
                                    width = 1;
                                    height = 2;
                                    imgurl = "128x128";
                                    title = item.ZName;
                                    break;

                                case 3:
                                    width = 3;
                                    height = 3;
                                    // Title length grows with tile width: 7 characters for width
                                    // 1, 14 for width 2 and 21 for width 3.
                                    title = Func.Left(item.ZName.Trim(), 21);
                                    break;

                                // Types 4 and 5 are both 2x2 with 14-character titles. They differ
                                // only in image size: type 4 uses 96x96 and type 5 uses 128x128.
                                case 4:
                                    width = 2;
                                    height = 2;
                                    title = Func.Left(item.ZName.Trim(), 14);
                                    break;

                                case 5:
                                    width = 2;
                                    height = 2;
                                    title = Func.Left(item.ZName.Trim(), 14);
                                    imgurl = "128x128";
                                    break;

                                // Same 3x3 layout as type 3 but with the larger image token. It
                                // gets no list content, because only types 3 and 4 fetch lists
                                // below.
                                case 6:
                                    width = 3;
                                    height = 3;
                                    title = Func.Left(item.ZName.Trim(), 21);
                                    imgurl = "128x128";
                                    break;

                                // Types 7 and 8 use this 1x1 layout only when their first action
                                // is not ListPageSkip. Otherwise the carousel and hub branches
                                // below replace it with a 3x3 tile.
                                case 7:
                                    height = width = 1;
                                    title = Func.Left(item.ZName, 7);
                                    break;

                                case 8:
                                    height = width = 1;
                                    title = Func.Left(item.ZName, 7);
                                    break;

                                // Types 9 to 11 set IsFill on the regular tile and are sized 1x1,
                                // 1x2 and 2x1.
                                case 9:
                                    isFill = true;
                                    height = width = 1;
                                    title = Func.Left(item.ZName, 7);
                                    break;

                                case 10:
                                    isFill = true;
                                    width = 1;
                                    height = 2;
                                    title = item.ZName;
                                    break;

                                case 11:
                                    isFill = true;
                                    width = 2;
                                    height = 1;
                                    title = item.ZName;
                                    break;

                                default:
                                    height = width = 1;
                                    title = Func.Left(item.ZName, 7);
                                    break;
                            }
                            // ZIMG is a template whose {0} receives the size token. For example,
                            // "a_{0}" with a type 1 tile becomes "a_128x128". A non-null
                            // TileIMGURL overrides it, using the same token.
                            string uriPrefix = item.ZIMG.Replace("{0}", imgurl);
                            if (item.TileIMGURL != null)
                            {
                                uriPrefix = item.TileIMGURL.Replace("{0}", imgurl);
                            }
                            // Only type 3 and type 4 tiles whose first action is ListPageSkip pull
                            // live content. The list that action points to is fetched here, once
                            // per such tile, before the next item is processed.
                            if (((item.ActionItems != null) && (item.ActionItems.Count > 0) && (item.ActionItems[0].ActionType == DataModel.ActionItem.ActionTypes.ListPageSkip)) && ((tileType == 3) || (tileType == 4)))
                            {
                                ActionItem ai = item.ActionItems[0];
                                // obj is reused for the nested response; the ZIDList itself
                                // remains available through result.
                                obj = await GetApiContent(string.Format(ZendenexAPI.LIST, ai.ZID, ai.ActionID, ai.SourceID, ai.ActionParam), ZendenexAPI.APIType.ContentList);
                                // If this nested request fails or the list has no entries, control
                                // falls through to the regular tile below, using the size chosen
                                // in the switch.
                                if (this._isOK)
                                {
                                    ListInfo listInfo = obj as ListInfo;
                                    if (listInfo != null)
                                    {
                                        string contentTitle = string.Empty;
                                        if ((listInfo.CItems != null) && (listInfo.CItems.Count > 0))
                                        {
                                            int slot;
                                            // A type 4 tile stays a single 2x2 tile but shows the
                                            // first list entry's picture. It continues to the
                                            // regular tile code with this uriPrefix and its own
                                            // truncated name as the title.
                                            if (tileType == 4)
                                            {
                                                CItem firstItem = listInfo.CItems[0];
                                                if (!string.IsNullOrEmpty(firstItem.ImgUrl))
                                                {
                                                    // The resized ImgUrl at width 360 is tried first. A
                                                    // non-empty picture from CObjectHelp then replaces
                                                    // it.
                                                    uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=360&u=" + firstItem.ImgUrl;
                                                }
                                                if (!string.IsNullOrEmpty(CObjectHelp.GetCItemPicture(firstItem)))
                                                {
                                                    uriPrefix = CObjectHelp.GetCItemPicture(firstItem);
                                                }
                                                contentTitle = Func.Left(firstItem.Title.Trim(), 14);
                                            }
                                            else if (tileType == 3)
                                            {
                                                // Every type 3 tile in a group overwrites these, so
                                                // the last one processed names the group.
                                                group.Item = item;
                                                group.Title = item.ZName.Trim();
                                                int imageSize = 470;
                                                int placed = 0;
                                                // slot walks only the first four list entries, and
                                                // the slot position fixes the size: 3x3, 2x2, 1x1
                                                // and 1x1, with image widths 470, 310, 150 and 150.
                                                for (slot = 0; slot < 4; slot++)
                                                {
                                                    // Stops early when the list has fewer than four
                                                    // entries. For example, with two entries only slots
                                                    // 0 and 1 are tried.
                                                    if (slot == listInfo.CItems.Count)
                                                    {
                                                        break;
                                                    }
                                                    switch (slot)
                                                    {
                                                        case 0:
                                                            width = height = 3;
                                                            contentTitle = Func.Left(listInfo.CItems[slot].Title.Trim(), 21);
                                                            imageSize = 470;
                                                            break;

                                                        case 1:
                                                            height = width = 2;
                                                            contentTitle = Func.Left(listInfo.CItems[slot].Title.Trim(), 14);
                                                            imageSize = 310;
                                                            break;

                                                        case 2:
                                                            height = width = 1;
                                                            contentTitle = Func.Left(listInfo.CItems[slot].Title.Trim(), 7);
                                                            imageSize = 150;
                                                            break;

                                                        case 3:
                                                            height = width = 1;
                                                            contentTitle = Func.Left(listInfo.CItems[slot].Title.Trim(), 7);
                                                            imageSize = 150;
                                                            break;

                                                        default:
                                                            height = width = 1;
                                                            contentTitle = Func.Left(listInfo.CItems[slot].Title.Trim(), 7);
                                                            imageSize = 150;
                                                            break;
                                                    }
                                                    // Example: with three entries where the second has
                                                    // no ImgUrl, the result is a 3x3 tile from entry 0
                                                    // and a 1x1 tile from entry 2, with no 2x2 tile.
                                                    CItem citem = listInfo.CItems[slot];
                                                    // Content items without ImgUrl get no tile and do
                                                    // not count toward the four, so a later item can
                                                    // fill the slot. The slot size still follows the
                                                    // loop position, not the number of tiles placed.
                                                    if (!string.IsNullOrEmpty(citem.ImgUrl))
                                                    {
                                                        // The resize URL is built first and is then replaced
                                                        // by CObjectHelp's picture when that is non-empty.
                                                        uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + imageSize + "&u=" + citem.ImgUrl;
                                                        if (!string.IsNullOrEmpty(CObjectHelp.GetCItemPicture(citem)))
                                                        {
                                                            uriPrefix = CObjectHelp.GetCItemPicture(citem);
                                                        }
                                                        // Content tiles take their colors from the parent
                                                        // Item, use the entry's Summary as text and the
                                                        // list's ListInfo as source, and carry the action's
                                                        // UIControl. They share itemIndex with the regular
                                                        // tiles.
                                                        ZendenexDataItem contentTile = new ZendenexDataItem(citem, contentTitle, citem.Summary, uriPrefix, "", "", group, listInfo, itemIndex++, (citem.CObject != null) ? citem.CObject.CType : 0, ai.UIControl, false, 0L, 0L)
                                                        {
                                                            TileBGColor = new SolidColorBrush(Func.ToColor(item.TileBGColor)),
                                                            TileFontColor = new SolidColorBrush(Func.ToColor(item.TileFontColor)),
                                                            Height = height,
                                                            Width = width,
                                                            TileType = 3
                                                        };
                                                        // Slots 2 and 3 are the 1x1 positions, so their text
                                                        // is collapsed.
                                                        if ((slot == 3) || (slot == 2))
                                                        {
                                                            contentTile.TileHideText = Visibility.Collapsed;
                                                        }
                                                        group.Items.Add(contentTile);
                                                        // slot never goes past 3, so this break can only
                                                        // fire on the last pass, when all four entries had
                                                        // an image.
                                                        if (++placed == 4)
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }
                                                // The type 3 tile itself is replaced by its content
                                                // tiles, so building the regular tile for this item
                                                // is skipped.
                                                continue;
                                            }
                                        }
                                    }
                                }
                            }
                            else if ((item.ActionItems != null) && (item.ActionItems.Count > 0) && (item.ActionItems[0].ActionType == DataModel.ActionItem.ActionTypes.ListPageSkip) && (tileType == 7))
                            {
                                // A type 7 tile with a ListPageSkip action becomes one 3x3
                                // carousel tile that holds the action for later loading. No
                                // request is made here, and the tile has no source object, parent
                                // group or image.
                                ActionItem carouselAction = item.ActionItems[0];
                                group.Item = item;
                                height = width = 3;
                                ZendenexDataItem carouselTile = new ZendenexDataItem(null, "", "", "", "", "", null, null, 0, 0, 0, true, 0L, 0L)
                                {
                                    Width = width,
                                    Height = height,
                                    IsCarousel = true,
                                    TargetActionItem = carouselAction
                                };
                                group.Items.Add(carouselTile);
                                continue;
                            }
                            else if ((item.ActionItems != null) && (item.ActionItems.Count > 0) && (item.ActionItems[0].ActionType == DataModel.ActionItem.ActionTypes.ListPageSkip) && (tileType == 8))
                            {
                                // Same as the carousel case but flagged IsHubTile. The group's
                                // Item is again overwritten by this item.
                                ActionItem hubAction = item.ActionItems[0];
                                group.Item = item;
                                height = width = 3;
                                ZendenexDataItem hubTile = new ZendenexDataItem(null, "", "", "", "", "", null, null, 0, 0, 0, true, 0L, 0L)
                                {
                                    Width = width,
                                    Height = height,
                                    IsHubTile = true,
                                    TargetActionItem = hubAction
                                };
                                group.Items.Add(hubTile);
                                continue;
                            }
                            // itemIndex is shared with the type 3 content tiles, so indexes stay
                            // unique and in order within the group.
                            ZendenexDataItem tile = new ZendenexDataItem(item, title, item.ZComment, uriPrefix, "", "", group, result, itemIndex++, 0, 0, false, 0L, 0L)
                            {
                                TileBGColor = new SolidColorBrush(Func.ToColor(item.TileBGColor)),
                                TileFontColor = new SolidColorBrush(Func.ToColor(item.TileFontColor)),
                                Height = height,
                                Width = width,
                                IsFill = isFill
                            };
                            // Only Collapsed is ever set here. When the item's flag is false, the
                            // tile keeps the default that ZendenexDataItem gives it.
                            if (item.TileHideText)
                            {
                                tile.TileHideText = Visibility.Collapsed;
                            }
                            group.Items.Add(tile);
                        }
                    }
                    // Every group is added, including one whose items were all filtered out, so an
                    // empty group can appear.
                    this.AllGroups.Add(group);
                }
                // The menu group uses GroupID 0 and is appended after the sorted groups, so it
                // always comes last.
                ZendenexDataGroup menuGroup = new ZendenexDataGroup(0, "", "", "", "", result, 0, 0, 0, false, 0L, 0L);
                if (result.MenuActionItems != null)
                {
                    int menuIndex = 0;
                    foreach (ActionItem menuAction in result.MenuActionItems)
                    {
                        // Menu actions are left out when their names contain the words for search,
                        // map, register, login or mobile-exclusive, or when ActionItemHelp does
                        // not support their action type.
                        if (((!menuAction.ActionName.Contains("搜索") && !menuAction.ActionName.Contains("地图")) && (!menuAction.ActionName.Contains("注册") && !menuAction.ActionName.Contains("登录"))) && !menuAction.ActionName.Contains("手机专享") && ActionItemHelp.SupportActionType(menuAction.ActionType))
                        {
                            // Icon URLs containing "32x32" are switched to the "96x96" variant by
                            // text replacement; URLs without that text are kept as they are. Menu
                            // entries have no parent group and are numbered from 0 independently
                            // of the tile groups.
                            menuGroup.Items.Add(new ZendenexDataItem(menuAction, menuAction.ActionName, "", menuAction.IMG.Replace("32x32", "96x96"), "", "", null, result, menuIndex++, 0, 0, false, 0L, 0L));
                        }
                    }
                    // Added whenever MenuActionItems is present, even if every action was filtered
                    // out and the group is empty.
                    this.AllGroups.Add(menuGroup);
                }
                // Setting the flag here means the method reports success even if a nested list
                // request for a type 3 or 4 tile left _isOK false.
                this._isOK = true;
                return this.AllGroups;
            }
            return null;
        }

        /// <summary>
        /// A flat alternative to ZIDListGroup: each ZIDList item becomes its own group with a
        /// 128x128 image, and supported menu actions go into AllItems. Neither collection is
        /// cleared, so calling it twice adds every entry again.
        /// </summary>
        public async Task<IEnumerable<ZendenexDataGroup>> ZIDList()
        {
            object obj = await GetApiContent(ZendenexAPI.ZIDLIST, ZendenexAPI.APIType.ZIDList);
            if (this._isOK)
            {
                ZIDList result = obj as ZIDList;
                // index is shared by groups and menu items, so menu item indexes continue after the
                // group indexes. For example, 5 groups give the first menu item index 5.
                int index = 0;
                foreach (Item item in result.Items)
                {
                    this.AllGroups.Add(new ZendenexDataGroup(item, item.ZName, item.ZComment, item.ZIMG.Replace("{0}", "128x128"), "", result, index++, 0, 0, false, 0L, 0L));
                }
                if (result.MenuActionItems != null)
                {
                    foreach (ActionItem item in result.MenuActionItems)
                    {
                        if (ActionItemHelp.SupportActionType(item.ActionType))
                        {
                            // Menu entries have no parent group and take their indexes from the
                            // same counter as the groups.
                            this.AllItems.Add(new ZendenexDataItem(item, item.ActionName, "", item.IMG.Replace("32x32", "128x128"), "", "", null, result, index++, 0, 0, false, 0L, 0L));
                        }
                    }
                }
                return this.AllGroups;
            }
            return null;
        }

        /// <summary>
        /// Expands the actions of one Item. Each ListPageSkip action with a non-empty list becomes
        /// its own group of entries, and every other kept action becomes an entry in the shared
        /// dataGroup, which is appended last and only if it has entries. The requests run one at a
        /// time in action order, and results are appended to AllGroups without clearing it.
        /// </summary>
        public async Task<IEnumerable<ZendenexDataGroup>> ZIDItems(Item zidInfoItem)
        {
            // When there is more than one action, each list is capped at 8 entries. A single
            // action shows its whole list.
            int actCount = zidInfoItem.ActionItems.Count;
            ZendenexDataGroup dataGroup = new ZendenexDataGroup(null, "", "", "", "", null, 0, 0, 0, false, 0L, 0L);
            foreach (ActionItem actionitem in zidInfoItem.ActionItems)
            {
                if (actionitem.ActionType == DataModel.ActionItem.ActionTypes.ListPageSkip)
                {
                    // Reset before every list request, not once for the whole method.
                    this._recordError = false;

                    object obj = await GetApiContent(string.Format(ZendenexAPI.LIST, actionitem.ZID, actionitem.ActionID, actionitem.SourceID, actionitem.ActionParam), ZendenexAPI.APIType.ContentList);
                    if (this._isOK)
                    {
                        ListInfo listinfo = obj as ListInfo;
                        int itemCount = 0;
                        if ((listinfo.CItems != null) && (listinfo.CItems.Count > 0))
                        {
                            // Example: an action named " News " whose PageInfo has TotalCounts 120
                            // gets the title "News (共有120项)". When the count is 0 or PageInfo is
                            // missing, the title is just the trimmed name.
                            string groupTitle = actionitem.ActionName != null ? actionitem.ActionName.Trim() : "";
                            if (listinfo.PageInfo != null && listinfo.PageInfo.TotalCounts > 0)
                                groupTitle += " (共有" + listinfo.PageInfo.TotalCounts + "项)";
                            ZendenexDataGroup group = new ZendenexDataGroup(actionitem, groupTitle, actionitem.Description, actionitem.IMG.Replace("32x32", "128x128"), "", listinfo, 0, 0, 0, false, 0L, 0L);
                            int itemIndex = 0;
                            // Held as a double, but a whole value formats as "300" when
                            // concatenated into the URL.
                            double imageSize = 300.0;
                            foreach (CItem citem in listinfo.CItems)
                            {
                                string uriPrefix = "";
                                bool useImage = false;
                                if (!string.IsNullOrEmpty(citem.ImgUrl))
                                {
                                    uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + imageSize + "&u=" + citem.ImgUrl;
                                    useImage = true;
                                }
                                // itemCount advances only when actCount is above 1. With a single
                                // action it stays 0, so every item with an image updates the group
                                // image and description, and the last one wins.
                                if (itemCount == 0)
                                {
                                    if (!string.IsNullOrEmpty(citem.ImgUrl))
                                    {
                                        group.SetImage("http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + imageSize + "&u=" + citem.ImgUrl);
                                        group.SetDescription(citem.Summary);
                                        useImage = true;
                                    }
                                }
                                string title = citem.Title;
                                string content = (citem.Summary != null) ? Func.StrLeft(citem.Summary, 50) : "";
                                long comment = 0L;
                                long forward = 0L;
                                // A non-null CObject replaces the text and picture according to
                                // its CType. Type 1 gives a product name and price; type 2 gives a
                                // post author, content, and comment and forward counts; type 3
                                // gives a forum post creator, title, reply count and page views.
                                // Other CType values keep the CItem's title and summary.
                                if (citem.CObject != null)
                                {
                                    // Reset first, so an ImgUrl on its own no longer marks the
                                    // entry as having an image. uriPrefix still holds that URL
                                    // unless the branch below finds a picture.
                                    useImage = false;
                                    switch (citem.CObject.CType)
                                    {
                                        case 1:
                                            title = citem.CObject.TaobaoListItem.Name;
                                            content = "¥ " + citem.CObject.TaobaoListItem.PromotionPrice;
                                            if (!string.IsNullOrEmpty(citem.CObject.TaobaoListItem.Picture))
                                            {
                                                uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + imageSize + "&u=" + citem.CObject.TaobaoListItem.Picture;
                                                useImage = true;
                                            }
                                            break;

                                        case 2:
                                            comment = citem.CObject.WeiboTimelineItem.CommentNumber;
                                            forward = citem.CObject.WeiboTimelineItem.ForwardNumber;
                                            if (!string.IsNullOrEmpty(citem.CObject.WeiboTimelineItem.Picture))
                                            {
                                                uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + imageSize + "&u=" + citem.CObject.WeiboTimelineItem.Picture;
                                                useImage = true;
                                            }
                                            title = citem.CObject.WeiboTimelineItem.Name;
                                            // useImage was just decided above, so a post with a
                                            // picture keeps at most 30 characters of content, and
                                            // one without keeps 50.
                                            content = Func.StrLeft(citem.CObject.WeiboTimelineItem.Content, useImage ? 30 : 50);
                                            break;

                                        case 3:
                                            comment = citem.CObject.ForumPostListItem.ReplyNumber;
                                            forward = citem.CObject.ForumPostListItem.PageView;
                                            if (!string.IsNullOrEmpty(citem.CObject.ForumPostListItem.Picture))
                                            {
                                                uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + imageSize + "&u=" + citem.CObject.ForumPostListItem.Picture;
                                                useImage = true;
                                            }
                                            title = citem.CObject.ForumPostListItem.Creator;
                                            content = citem.CObject.ForumPostListItem.Title;
                                            break;
                                    }
                                }
                                // Every entry here gets the fixed UIControl value 4, rather than
                                // the action's own UIControl, and the shared list background
                                // brush.
                                ZendenexDataItem dataItem = new ZendenexDataItem(citem, title, content, uriPrefix, "", "", group, listinfo, itemIndex++, (citem.CObject != null) ? citem.CObject.CType : 0, 4, useImage, comment, forward);
                                dataItem.TileBGColor = App.ListBGSolidColorBrush;
                                group.Items.Add(dataItem);
                                // itemCount is post-incremented here. The check is true at 7, so
                                // with several actions each list stops after 8 items.
                                if ((actCount > 1) && (itemCount++ > 6))
                                {
                                    break;
                                }
                            }
                            this.AllGroups.Add(group);
                        }
                        else
                        {
                            // An action whose list came back empty is shown as a single entry in
                            // dataGroup with its 128x128 icon.
                            dataGroup.Items.Add(new ZendenexDataItem(actionitem, actionitem.ActionName, actionitem.Description, actionitem.IMG.Replace("32x32", "128x128"), "", "", dataGroup, listinfo, 0, 0, 0, false, 0L, 0L));
                        }
                        continue;
                    }
                    // Reached when the list request fails. The action is still listed, with its
                    // icon URL unchanged, and no SupportActionType check is applied to it.
                    dataGroup.Items.Add(new ZendenexDataItem(actionitem, actionitem.ActionName, actionitem.Description, actionitem.IMG, "", "", dataGroup, null, 0, 0, 0, false, 0L, 0L));
                    continue;
                }
                // Actions other than ListPageSkip are listed only when ActionItemHelp supports
                // their type.
                if (ActionItemHelp.SupportActionType(actionitem.ActionType))
                {
                    dataGroup.Items.Add(new ZendenexDataItem(actionitem, actionitem.ActionName, actionitem.Description, actionitem.IMG.Replace("32x32", "128x128"), "", "", dataGroup, null, 0, 0, 0, false, 0L, 0L));
                }
            }
            if (dataGroup.Items.Count > 0)
            {
                this.AllGroups.Add(dataGroup);
            }
            // Success is reported whenever AllGroups holds anything, including groups from earlier
            // calls. Otherwise the flag is left unchanged here.
            if ((this.AllGroups != null) && (this.AllGroups.Count > 0))
            {
                this._isOK = true;
            }
            return this.AllGroups; 
        } 

        /// <summary>
        /// Builds a group for an already fetched list and returns it through zendenexDG. The group
        /// is not added to AllGroups.
        /// </summary>
        public IEnumerable<ZendenexDataItem> ContentItems(ActionItem actionitem, ListInfo listInfo, out ZendenexDataGroup zendenexDG)
        { 
            // Unlike CItems and LItems, this trims both ActionName and Description, so both must
            // be non-null.
            zendenexDG = new ZendenexDataGroup(actionitem, actionitem.ActionName.Trim(), actionitem.Description.Trim(), "", "", listInfo, 0, 0, 0, false, 0L, 0L);
            int itemIndex = 0;
            bool IsImg = false; 
            // Entries are added to the shared _allItems, not to zendenexDG.Items. The returned
            // collection therefore also contains entries from earlier calls.
            foreach (CItem citem in listInfo.CItems)
            {
                string uriPrefix = "";
                IsImg = false;
                if (!string.IsNullOrEmpty(citem.ImgUrl))
                {
                    // Fixed width of 250 for list pages.
                    uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=250&u=" + citem.ImgUrl;
                    IsImg = true;
                }
                // CObjectHelp's picture replaces the URL, but IsImg still reflects only ImgUrl. An
                // entry with a CObject picture and no ImgUrl therefore gets a URL with IsImg
                // false.
                if (!string.IsNullOrEmpty(CObjectHelp.GetCItemPicture(citem)))
                {
                    uriPrefix = CObjectHelp.GetCItemPicture(citem);
                }
                ZendenexDataItem item = new ZendenexDataItem(citem, citem.Title, citem.Summary, uriPrefix, "", "", zendenexDG, listInfo, itemIndex++, (citem.CObject != null) ? citem.CObject.CType : 0, actionitem.UIControl, IsImg, 0L, 0L)
                {
                    TileBGColor = App.ListBGSolidColorBrush,
                };

                this._allItems.Add(item);
            }
            // LItems follow the CItems and continue their index. For example, 5 CItems put the
            // first LItem at index 5.
            if (listInfo.LItems != null)
            {
                foreach (LItem litem in listInfo.LItems)
                {
                    string imgpath = "";
                    IsImg = false;
                    if (!string.IsNullOrEmpty(litem.ImgUrl))
                    {
                        imgpath = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=250&u=" + litem.ImgUrl;
                        IsImg = true;
                    }

                    // Category entries show CataName with no text, UIControl 0 and CType 0.
                    ZendenexDataItem itemi = new ZendenexDataItem(litem, litem.CataName, "", imgpath, "", "", zendenexDG, listInfo, itemIndex++, 0, 0, IsImg, 0L, 0L);
                    this._allItems.Add(itemi);
                }
            }

            return this._allItems;
        }

        /// <summary>
        /// Same as the CItems half of ContentItems, except that title and summary are trimmed (a
        /// null Summary becomes ""). The group built here is neither returned nor stored.
        /// </summary>
        public IEnumerable<ZendenexDataItem> CItems(ActionItem actionitem, ListInfo listInfo)
        {
            ZendenexDataGroup zendenexDG = new ZendenexDataGroup(actionitem, actionitem.ActionName, actionitem.Description, "", "", listInfo, 0, 0, 0, false, 0L, 0L);
            int itemIndex = 0;
            bool IsImg = false;
            foreach (CItem citem in listInfo.CItems)
            {
                string uriPrefix = "";
                IsImg = false;
                if (!string.IsNullOrEmpty(citem.ImgUrl))
                {
                    uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=250&u=" + citem.ImgUrl;
                    IsImg = true;
                }
                if (!string.IsNullOrEmpty(CObjectHelp.GetCItemPicture(citem)))
                {
                    uriPrefix = CObjectHelp.GetCItemPicture(citem);
                }
                ZendenexDataItem item = new ZendenexDataItem(citem, citem.Title.Trim(), (citem.Summary != null) ? citem.Summary.Trim() : "", uriPrefix, "", "", zendenexDG, listInfo, itemIndex++, (citem.CObject != null) ? citem.CObject.CType : 0, actionitem.UIControl, IsImg, 0L, 0L)
                {
                    TileBGColor = App.ListBGSolidColorBrush,
                };
                this._allItems.Add(item);
            }
            return this._allItems;
        }
        /// <summary>
        /// Shared by AllItems, ZIDList, ContentItems, CItems, LItems and ActionItem. Nothing in
        /// this class clears it, so entries accumulate over the instance's lifetime.
        /// </summary>
        private ObservableCollection<ZendenexDataItem> _allItems = new ObservableCollection<ZendenexDataItem>();


        /// <summary>
        /// Appends one entry per LItem with a 250-wide picture when ImgUrl is set. Indexes restart
        /// at 0 on each call, so the same index can appear more than once in _allItems.
        /// </summary>
        public IEnumerable<ZendenexDataItem> LItems(ActionItem actionitem, ListInfo listInfo)
        {
            ZendenexDataGroup zendenexDG = new ZendenexDataGroup(actionitem, actionitem.ActionName, actionitem.Description, "", "", listInfo, 0, 0, 0, false, 0L, 0L);
            int itemIndex = 0;
            bool IsImg = false;
            foreach (LItem litem in listInfo.LItems)
            {
                string imgpath = "";
                IsImg = false; 
                if (!string.IsNullOrEmpty(litem.ImgUrl))
                {
                    imgpath = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=250&u=" + litem.ImgUrl;
                    IsImg = true;
                }
                ZendenexDataItem itemi = new ZendenexDataItem(litem, litem.CataName, "", imgpath, "", "", zendenexDG, listInfo, itemIndex++, 0, 0, IsImg, 0L, 0L);
                this._allItems.Add(itemi);
            }
            return this._allItems;
        }



        /// <summary>
        /// Wraps an action in an empty group without making any request. The group has no ListInfo
        /// and is not stored.
        /// </summary>
        public ZendenexDataGroup GetGroupByActionItem(ActionItem actionitem)
        {
            return new ZendenexDataGroup(actionitem, actionitem.ActionName, actionitem.Description, "", "", null, 0, 0, 0, false, 0L, 0L);
        }

        /// <summary>
        /// [Item 格式]对界面传来的actionitem对象进行数据内容加工
        /// </summary>  
        public async Task<IEnumerable<ZendenexDataItem>> ActionItem(ActionItem actionitem, int ImageSize, int currentPag)
        {
            // Only ListPageSkip actions load anything; for other types the current _allItems is
            // returned unchanged. Each call fetches one page and appends its entries to _allItems,
            // so successive pages build one growing list, and each page also adds its own group to
            // AllGroups.
            if (actionitem.ActionType != DataModel.ActionItem.ActionTypes.ListPageSkip) return this._allItems;
            // Example: ActionParam "a=1" with a PageSize resource of 20 and currentPag 2 is sent
            // as "a=1&PageSize=20&CurrentPage=2". PageSize is read from the application resources
            // on every call.
            object obj = await GetApiContent(string.Format(ZendenexAPI.LIST, actionitem.ZID, actionitem.ActionID, actionitem.SourceID, actionitem.ActionParam + "&PageSize=" + Application.Current.Resources["PageSize"].ToString() + "&CurrentPage=" + currentPag), ZendenexAPI.APIType.ContentList);
            if (this._isOK)
            {
                ListInfo listInfo = obj as ListInfo;
                int itemIndex = 0;
                ZendenexDataGroup zendenexDG = new ZendenexDataGroup(actionitem, actionitem.ActionName, actionitem.Description, "", "", listInfo, 0, 0, 0, false, 0L, 0L);

                // The group is stored before any entries are built, and it is stored even when the
                // page turns out to be empty.
                _allGroups.Add(zendenexDG);

                bool IsImg = false;
                if (listInfo.CItems != null)
                {
                    foreach (CItem citem in listInfo.CItems)
                    {
                        string uriPrefix = "";
                        IsImg = false;
                        if (!string.IsNullOrEmpty(citem.ImgUrl))
                        {
                            uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + citem.ImgUrl;
                            IsImg = true;
                        }
                        string title = citem.Title;
                        // The summary is trimmed before being cut to 55 characters, which is
                        // longer than the 50 used by ZIDItems.
                        string content = (citem.Summary != null) ? Func.StrLeft(citem.Summary.Trim(), 55) : "";
                        long comment = 0L;
                        long forward = 0L;
                        // CObject handling is skipped when InfoListItem is set, so such entries
                        // keep the CItem's own title, summary and ImgUrl-based image.
                        if (citem.CObject != null && citem.CObject.InfoListItem == null)
                        {
                            IsImg = false;
                            switch (citem.CObject.CType)
                            {
                                case 1:
                                    title = citem.CObject.TaobaoListItem.Name;
                                    content = "¥ " + citem.CObject.TaobaoListItem.PromotionPrice;
                                    if (!string.IsNullOrEmpty(citem.CObject.TaobaoListItem.Picture))
                                    {
                                        uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + citem.CObject.TaobaoListItem.Picture;
                                        IsImg = true;
                                    }
                                    break;

                                case 2:
                                    comment = citem.CObject.WeiboTimelineItem.CommentNumber;
                                    forward = citem.CObject.WeiboTimelineItem.ForwardNumber;
                                    if (!string.IsNullOrEmpty(citem.CObject.WeiboTimelineItem.Picture))
                                    {
                                        uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + citem.CObject.WeiboTimelineItem.Picture;
                                        IsImg = true;
                                    }
                                    title = citem.CObject.WeiboTimelineItem.Name;
                                    content = Func.StrLeft(citem.CObject.WeiboTimelineItem.Content, IsImg ? 30 : 50);
                                    break;

                                case 3:
                                    comment = citem.CObject.ForumPostListItem.ReplyNumber;
                                    forward = citem.CObject.ForumPostListItem.PageView;
                                    if (!string.IsNullOrEmpty(citem.CObject.ForumPostListItem.Picture))
                                    {
                                        uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + citem.CObject.ForumPostListItem.Picture;
                                        IsImg = true;
                                    }
                                    title = citem.CObject.ForumPostListItem.Creator;
                                    content = citem.CObject.ForumPostListItem.Title;
                                    break;
                            }
                        }
                        // Unlike the other builders, this passes the entry's AddDate and the
                        // action's UIControl, so list entries can show a date.
                        ZendenexDataItem itemi = new ZendenexDataItem(citem, title, content, uriPrefix, citem.AddDate, "", zendenexDG, listInfo, itemIndex++, (citem.CObject != null) ? citem.CObject.CType : 0, actionitem.UIControl, IsImg, comment, forward)
                        {
                            TileBGColor = App.ListBGSolidColorBrush,
                        };
                        this._allItems.Add(itemi);
                    }
                }
                if (listInfo.LItems != null)
                {
                    foreach (LItem litem in listInfo.LItems)
                    {
                        string imgpath = "";
                        IsImg = false;
                        if (!string.IsNullOrEmpty(litem.ImgUrl))
                        {
                            // Category pictures always use width 250, whatever ImageSize was
                            // passed.
                            imgpath = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=250&u=" + litem.ImgUrl;
                            IsImg = true;
                        }
                        ZendenexDataItem itemi = new ZendenexDataItem(litem, litem.CataName, "", imgpath, "", "", zendenexDG, listInfo, itemIndex++, 0, 0, IsImg, 0L, 0L);
                        this._allItems.Add(itemi);
                    }
                }

                // Posts from a timeline response come after the CItems and LItems, continue their
                // index and always use CType 2.
                if (listInfo.CObject != null && listInfo.CObject.Timeline != null)
                {
                    foreach (WeiboTimelineItem post in listInfo.CObject.Timeline.Tweets)
                    {
                        string imgpath = "";
                        IsImg = false;

                        string title = post.Name;
                        if (!string.IsNullOrEmpty(post.Picture))
                        {
                            imgpath = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + post.Picture;
                            IsImg = true;
                        }
                        // Content is cut to 30 characters when the post has a picture and to 50
                        // when it does not, matching the CType 2 entries above.
                        string content = Func.StrLeft(post.Content, IsImg ? 30 : 50);

                        long comment = post.CommentNumber;
                        long forward = post.ForwardNumber;

                        ZendenexDataItem itemi = new ZendenexDataItem(post, title, content, imgpath, post.CreateTime, "", zendenexDG, listInfo, itemIndex++, 2, actionitem.UIControl, IsImg, comment, forward)
                        {
                            TileBGColor = App.ListBGSolidColorBrush
                        };
                        this._allItems.Add(itemi);
                    }
                }
                // Stored only after a successful page, so NewListInfo keeps the previous page when
                // a request fails.
                this._listInfo = listInfo;
            }
            return this._allItems;
        }

        /// <summary>
        /// [Group 格式]对界面传来的actionitem对象进行数据内容加工
        /// </summary>  
        public async Task<IEnumerable<ZendenexDataGroup>> GetGroupByActionItem(ActionItem actionitem, int ImageSize, int currentPag)
        {
            // Lays out one page of content as cards of up to four entries, each card its own group
            // appended to AllGroups. In a card the first entry is 3x3, the second 2x2 and the rest
            // 1x1 with hidden text. For example, 6 entries give one card of 3x3, 2x2, 1x1 and 1x1,
            // then a second card of 3x3 and 2x2.
            ZendenexDataGroup dataGroup = new ZendenexDataGroup(null, "", "", "", "", null, 0, 0, 0, false, 0L, 0L);
            if (actionitem.ActionType == DataModel.ActionItem.ActionTypes.ListPageSkip)
            {
                // Only CurrentPage is appended here; unlike ActionItem, no PageSize is sent.
                object obj = await GetApiContent(string.Format(ZendenexAPI.LIST, actionitem.ZID, actionitem.ActionID, actionitem.SourceID, actionitem.ActionParam + "&CurrentPage=" + currentPag), ZendenexAPI.APIType.ContentList);
                if (this._isOK)
                {
                    ListInfo listInfo = obj as ListInfo;

                    ZendenexDataGroup zendenexDG = null;
                    int itemIndex = 0;
                    // Position of the next entry within the current card, from 1 to 4.
                    int ngStep = 1;

                    int sx = 1;
                    int sy = 1;
                    int sj = 1;

                    if (listInfo.CItems != null && listInfo.CItems.Count > 0)
                    {
                        foreach (CItem citem in listInfo.CItems)
                        {
                            // Every fifth entry, starting with the first, opens a new card group.
                            if (ngStep == 1)
                            {
                                zendenexDG = new ZendenexDataGroup(actionitem, actionitem.ActionName, actionitem.Description, "", "", listInfo, 0, 0, 0, false, 0L, 0L);
                            }
                            string uriPrefix = "";
                            bool IsImg = false;
                            if (!string.IsNullOrEmpty(citem.ImgUrl))
                            {
                                uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + citem.ImgUrl;
                                IsImg = true;
                            }
                            string title = citem.Title;
                            // Text is passed through without truncation here, unlike the other
                            // list builders.
                            string content = citem.Summary;

                            long comment = 0L;
                            long forward = 0L;
                            if (citem.CObject != null)
                            {
                                IsImg = false;
                                switch (citem.CObject.CType)
                                {
                                    case 1:
                                        title = citem.CObject.TaobaoListItem.Name;
                                        content = "¥ " + citem.CObject.TaobaoListItem.PromotionPrice;

                                        if (!string.IsNullOrEmpty(citem.CObject.TaobaoListItem.Picture))
                                        {
                                            uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + citem.CObject.TaobaoListItem.Picture;
                                            IsImg = true;
                                        }
                                        break;

                                    case 2:
                                        comment = citem.CObject.WeiboTimelineItem.CommentNumber;
                                        forward = citem.CObject.WeiboTimelineItem.ForwardNumber;

                                        if (!string.IsNullOrEmpty(citem.CObject.WeiboTimelineItem.Picture))
                                        {
                                            uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + citem.CObject.WeiboTimelineItem.Picture;
                                            IsImg = true;
                                        }
                                        title = citem.CObject.WeiboTimelineItem.Name;
                                        content = citem.CObject.WeiboTimelineItem.Content;
                                        break;

                                    case 3:
                                        comment = citem.CObject.ForumPostListItem.ReplyNumber;
                                        forward = citem.CObject.ForumPostListItem.PageView;

                                        if (!string.IsNullOrEmpty(citem.CObject.ForumPostListItem.Picture))
                                        {
                                            uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + citem.CObject.ForumPostListItem.Picture;
                                            IsImg = true;
                                        }
                                        title = citem.CObject.ForumPostListItem.Creator;
                                        content = citem.CObject.ForumPostListItem.Title;
                                        break;
                                }
                            }

                            int itemWidth = sx;
                            int itemHeight = sy;

                            bool isHiddenText = false;

                            if (ngStep == 1)
                            {
                                itemWidth = 3; itemHeight = 3;
                                // 0x15 is 21, the same limit the 3x3 tiles use in ZIDListGroup.
                                title = Func.Left(title.Trim(), 0x15);
                            }
                            else if (ngStep == 2)
                            {
                                itemWidth = 2; itemHeight = 2;
                                title = Func.Left(title.Trim(), 14);

                            }
                            else if (ngStep > 2)
                            {
                                // Positions 3 and 4 keep their full title but collapse the text.
                                itemWidth = 1; itemHeight = 1;
                                isHiddenText = true;
                            }

                            ZendenexDataItem itemi = new ZendenexDataItem(citem, title, content, uriPrefix, citem.AddDate, "", zendenexDG, listInfo, itemIndex++, (citem.CObject != null) ? citem.CObject.CType : 0, actionitem.UIControl, IsImg, comment, forward)
                            {
                                TileBGColor = App.ListBGSolidColorBrush,
                                Width = itemWidth,
                                Height = itemHeight,
                                TileType = 3
                            };
                            if (isHiddenText)
                                itemi.TileHideText = Visibility.Collapsed;
                            zendenexDG.Items.Add(itemi);

                            ngStep++;
                            // itemIndex equals the number of entries processed so far. A card is
                            // therefore closed after four entries or at the last entry, whichever
                            // comes first, and each card is added exactly once.
                            if (ngStep > 4 || itemIndex == listInfo.CItems.Count)
                            {
                                //卡片分组
                                sj++;
                                ngStep = 1;
                                _allGroups.Add(zendenexDG);
                            }
                        }
                    }
                    // Category entries go into _allItems, not into the cards. They point at the
                    // last card group, which is null when the page had no content entries.
                    if (listInfo.LItems != null && listInfo.LItems.Count > 0)
                    {
                        foreach (LItem litem in listInfo.LItems)
                        {
                            string imgpath = "";
                            if (!string.IsNullOrEmpty(litem.ImgUrl))
                            {
                                imgpath = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=250&u=" + litem.ImgUrl;
                            }
                            ZendenexDataItem itemi = new ZendenexDataItem(litem, litem.CataName, "", imgpath, "", "", zendenexDG, listInfo, itemIndex++, 0, 0, false, 0L, 0L);
                            this._allItems.Add(itemi);
                        }
                        // The last card group is already added above; without content items
                        // there is no card group to add.
                        if (zendenexDG != null && !_allGroups.Contains(zendenexDG))
                        {
                            _allGroups.Add(zendenexDG);
                        }
                    }

                    // Stored only after a successful request, as in ActionItem.
                    this._listInfo = listInfo;
                }
            }
            if (dataGroup.Items.Count > 0)
            {
                this.AllGroups.Add(dataGroup);
            }
            // As in ZIDItems, success is reported whenever AllGroups is non-empty, including
            // groups from earlier calls.
            if ((this.AllGroups != null) && (this.AllGroups.Count > 0))
            {
                this._isOK = true;
            }
            return this.AllGroups;
        }

        /// <summary>
        /// [Show 格式]对界面传来的actionitem对象进行数据内容加工
        /// </summary>  
        public async Task<ContentShow> ZendenexShow(ActionItem actionitem, double picWidth, int currentPag)
        {
            // Delegates with a page size of 999999 and ExtId 0.
            return await ZendenexShow(actionitem, picWidth, 999999, 0, currentPag);
        }

        public async Task<ContentShow> ZendenexShow(ActionItem actionitem, double picWidth, int pageSize, int extid, int currentPag)
        {
            // SHOW takes six values: the three ids, ActionParam with ExtId and CurrentPage
            // appended, picWidth and pageSize. The result is null when the request fails.
            object obj = await GetApiContent(string.Format(ZendenexAPI.SHOW, actionitem.ZID, actionitem.ActionID, actionitem.SourceID, actionitem.ActionParam + "&ExtId=" + extid + "&CurrentPage=" + currentPag, picWidth, pageSize), ZendenexAPI.APIType.ContentShow);
            if (this._isOK)
            {
                return obj as ContentShow;
            }
            return null;
        }

        /// <summary>
        /// 兔子账号登录
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public async Task<UserRegLoginResult> UserLogin(string username, string password)
        {
            // Both values are escaped with Uri.EscapeDataString before they go into the USERLOGIN
            // template, so characters such as & or = in a password cannot change the request's
            // structure. The result is null when the request fails.
            object obj = await GetApiContent(string.Format(ZendenexAPI.USERLOGIN, Uri.EscapeDataString(username), Uri.EscapeDataString(password)), ZendenexAPI.APIType.UserRegLogin);
            if (this._isOK)
            {
                return obj as UserRegLoginResult;
            }
            return null;
        }

        /// <summary>
        /// 修改兔子账号
        /// </summary>
        /// <param name="oldPassword"></param>
        /// <param name="newPassword"></param>
        /// <returns></returns>
        public async Task<UserRegLoginResult> UserPswEdit(string oldPassword, string newPassword)
        {
            // Both passwords are escaped the same way as in UserLogin.
            object obj = await GetApiContent(string.Format(ZendenexAPI.USERPSWEDIT, Uri.EscapeDataString(oldPassword), Uri.EscapeDataString(newPassword)), ZendenexAPI.APIType.UserRegLogin);
            if (this._isOK)
            {
                return obj as UserRegLoginResult;
            }
            return null;
        }

        public async Task<UserRegLoginResult> UserNameEdit(string password, string newUserName)
        {
            // Both values are escaped; the result is null when the request fails.
            object obj = await GetApiContent(string.Format(ZendenexAPI.USERNAMEEDIT, Uri.EscapeDataString(password), Uri.EscapeDataString(newUserName)), ZendenexAPI.APIType.UserRegLogin);
            if (this._isOK)
            {
                return obj as UserRegLoginResult;
            }
            return null;
        }

        /// <summary>
        /// 注册兔子账号
        /// </summary>    
        public async Task<UserRegLoginResult> UserAutoReg()
        {
            // Sends the USERREGAUTO request with no parameters.
            object obj = await GetApiContent(ZendenexAPI.USERREGAUTO, ZendenexAPI.APIType.UserRegLogin);
            if (this._isOK)
            {
                return obj as UserRegLoginResult;
            }
            return null;
        }

        /// <summary>
        /// 通知
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Expiration"></param>
        /// <returns></returns>
        public async Task<bool> APNSBind(string Token, long Expiration)
        {
            // Only the outcome flag is returned; the response object is discarded. Token is
            // escaped, and Expiration is inserted as a plain number.
            object obj = await GetApiContent(string.Format(ZendenexAPI.APNSBIND, Uri.EscapeDataString(Token), Expiration), ZendenexAPI.APIType.APNSBind);
            if (this._isOK)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        ///读取动作选项参数Form表单
        /// </summary> 
        public async Task<ApiFormShow> ApiActionShow(ActionItem actionitem)
        {
            // _isOK is not checked here. The result is null whenever the response is not an
            // ApiFormShow.
            object obj = await GetApiContent(string.Format(ZendenexAPI.ACTIONSHOW, actionitem.ZID, actionitem.ActionID, actionitem.SourceID, actionitem.ActionParam), ZendenexAPI.APIType.ActionShow);
            return obj as ApiFormShow;
        }

        /// <summary>
        ///读取动作Form表单结果
        /// </summary> 
        public async Task<StatusInfo> ApiActionResult(ActionItem actionitem)
        {
            // A type test replaces the _isOK check, so any response other than an ApiFormResult
            // gives null.
            object obj = await GetApiContent(string.Format(ZendenexAPI.ACTIONRESULT, actionitem.ZID, actionitem.ActionID, actionitem.SourceID, actionitem.ActionParam), ZendenexAPI.APIType.ActionResult);
            if (obj is ApiFormResult)
            {
                return (obj as ApiFormResult).StatusInfo;
            }
            return null;
        }

        /// <summary>
        ///Z编码解析ActionItem
        /// </summary> 
        public async Task<ActionItem> ZActionItem(string ActionItemID, bool IsPush)
        {
            // IsPush is sent as 1 or 0. On success, only the ActionItem inside the ZActionItem
            // response is returned.
            object obj = await GetApiContent(string.Format(ZendenexAPI.ZACTIONITEM, ActionItemID, IsPush ? 1 : 0), ZendenexAPI.APIType.ZActionItem);
            if (this._isOK)
            {
                return (obj as ZActionItem).ActionItem;
            }
            return null;
        }

        /// <summary>
        ///Z编码解析Item
        /// </summary> 
        public async Task<Item> ZIDItems(string ZID, bool IsPush)
        {
            // Uses the same 1 or 0 convention for IsPush and returns the Item response, or null on
            // failure.
            object obj = await GetApiContent(string.Format(ZendenexAPI.ZIDITEMS, ZID, IsPush ? 1 : 0), ZendenexAPI.APIType.ZIDItems);
            if (this._isOK)
            {
                return obj as Item;
            }
            return null;
        }

        /// <summary>
        ///新的发布内容方式
        /// </summary> 
        public async Task<string> Share2AIID(ActionItem ai, string Title)
        {
            // The action is serialized with Encode and escaped together with Title. On success,
            // only the URL from the Share2AIID response is returned.
            object obj = await GetApiContent(string.Format(ZendenexAPI.SHARE2AIID, Uri.EscapeDataString(ai.Encode()), Uri.EscapeDataString(Title)), ZendenexAPI.APIType.Share2AIID);
            if (this._isOK)
            {
                return (obj as Share2AIID).URL;
            }
            return null;
        }
    }
}
