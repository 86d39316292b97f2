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
    public sealed class ZendenexDataSource : ZendenexAPI
    {
        /// <summary>
        /// Single shared instance. GetGroups reads from it, not from other instances.
        /// </summary>
        private static ZendenexDataSource _sampleDataSource = new ZendenexDataSource();

        private ListInfo _listInfo = new ListInfo();

        public string MoreURL { get; set; }

        public int UIControl { get; set; }

        public bool HideNew { get; set; }

        public bool HideDZ { get; set; }

        public string OrgHTML { get; set; }

        public ListInfo NewListInfo
        {
            get { return this._listInfo; }
        }

        private ObservableCollection<ZendenexDataGroup> _allGroups = new ObservableCollection<ZendenexDataGroup>();
        public ObservableCollection<ZendenexDataGroup> AllGroups
        {
            get { return this._allGroups; }
        }

        public ObservableCollection<ZendenexDataItem> AllItems
        {
            get { return this._allItems; }
        }

        public static IEnumerable<ZendenexDataGroup> GetGroups(string uniqueId)
        {
            // Only the key "AllGroups" is accepted. Any other value throws.
            if (!uniqueId.Equals("AllGroups")) throw new ArgumentException("Only 'AllGroups' is supported as a collection of groups");

            return _sampleDataSource.AllGroups;
        }

        public async Task<IEnumerable<ZendenexDataGroup>> ZIDListGroup()
        {
            object obj = await GetApiContent(ZendenexAPI.ZIDLIST, ZendenexAPI.APIType.ZIDList);
            if (this._isOK)
            {
                // The layout replaces earlier groups. ZIDList below appends instead.
                if (this.AllGroups != null) this.AllGroups.Clear();
                ZIDList result = obj as ZIDList;
                this.HideDZ = result.HideDZ;
                this.HideNew = result.HideNew;
                this.MoreURL = result.MoreURL;
                this.UIControl = result.UIControl;
                // Distinct GroupIDs in ascending order. Groups are added to AllGroups in this
                // order, and tiles inside each group are ordered by GroupSort.
                IEnumerable<int> query = from x in result.Items group x by x.GroupID into ii orderby ii.Key select ii.Key;
                foreach (var item in query)
                {
                    var items = from r in result.Items.AsEnumerable()
                                where r.GroupID == item
                                orderby r.GroupSort
                                select r;
                    ZendenexDataGroup group2 = new ZendenexDataGroup(item, "", "", "", "", result, 0, 0, 0, false, 0L, 0L);
                    int num2 = 0;
                    foreach (Item item2 in items)
                    {
                        // A tile is kept when it has no action list, when it has other than
                        // exactly one action, or when its single action is a supported type, its
                        // ActionParam lacks "addrIds" and its DynaID is zero or less. Every other
                        // single-action tile is dropped from the layout.
                        if ((item2.ActionItems == null) || (item2.ActionItems.Count != 1) || (ActionItemHelp.SupportActionType(item2.ActionItems[0].ActionType) && !item2.ActionItems[0].ActionParam.Contains("addrIds") && (item2.ActionItems[0].DynaID <= 0)))
                        {
                            string imgurl = "96x96";
                            int height = 1;
                            int width = 1;
                            int tileType = item2.TileType;
                            bool isFill = false;
                            string title = string.Empty;
                            // Unknown tile types fall back to a 1x1 tile with a 7-character title,
                            // the same as type 0.
                            switch (tileType)
                            {
                                case 0:
                                    height = width = 1;
                                    width = height;
                                    title = Func.Left(item2.ZName, 7);
                                    break;

                                case 1:
                                    width = 2;
                                    height = 1;
                                    imgurl = "128x128";
                                    title = item2.ZName;
                                    break;

                                case 2:
                                    width = 1;
                                    height = 2;
                                    imgurl = "128x128";
                                    title = item2.ZName;
                                    break;

                                case 3:
                                    width = 3;
                                    height = 3;
                                    // 0x15 is 21. Title length grows with tile width: 7 characters
                                    // for width 1, 14 for width 2 and 21 for width 3.
                                    title = Func.Left(item2.ZName.Trim(), 0x15);
                                    break;

                                case 4:
                                    width = 2;
                                    height = 2;
                                    title = Func.Left(item2.ZName.Trim(), 14);
                                    break;

                                case 5:
                                    width = 2;
                                    height = 2;
                                    title = Func.Left(item2.ZName.Trim(), 14);
                                    imgurl = "128x128";
                                    break;

                                case 6:
                                    width = 3;
                                    height = 3;
                                    title = Func.Left(item2.ZName.Trim(), 0x15);
                                    imgurl = "128x128";
                                    break;

                                case 7:
                                    height = width = 1;
                                    width = height;
                                    title = Func.Left(item2.ZName, 7);
                                    break;

                                case 8:
                                    height = width = 1;
                                    width = height;
                                    title = Func.Left(item2.ZName, 7);
                                    break;

                                case 9:
                                    // Types 9, 10 and 11 are the fill variants of 1x1, 1x2 and
                                    // 2x1.
                                    isFill = true;
                                    height = width = 1;
                                    width = height;
                                    title = Func.Left(item2.ZName, 7);
                                    break;

                                case 10:
                                    isFill = true;
                                    width = 1;
                                    height = 2;
                                    title = item2.ZName;
                                    break;

                                case 11:
                                    isFill = true;
                                    width = 2;
                                    height = 1;
                                    title = item2.ZName;
                                    break;

                                default:
                                    height = width = 1;
                                    width = height;
                                    title = Func.Left(item2.ZName, 7);
                                    break;
                            }
                            // ZIMG and TileIMGURL carry a "{0}" placeholder for the size token,
                            // e.g. "96x96". When TileIMGURL is present, it takes precedence over
                            // ZIMG.
                            string uriPrefix = item2.ZIMG.Replace("{0}", imgurl);
                            if (item2.TileIMGURL != null)
                            {
                                uriPrefix = item2.TileIMGURL.Replace("{0}", imgurl);
                            }
                            // Tile types 3 and 4 with a list action (ActionType 1) fetch that list
                            // and take their content from it. Type 3 expands into several content
                            // tiles and skips the normal tile. Type 4 only swaps in the first
                            // item's picture before the normal tile is built.
                            if (((item2.ActionItems != null) && (item2.ActionItems.Count > 0) && (item2.ActionItems[0].ActionType == DataModel.ActionItem.ActionTypes.ListPageSkip)) && ((tileType == 3) || (tileType == 4)))
                            {
                                ActionItem ai = item2.ActionItems[0];
                                obj = await GetApiContent(string.Format(ZendenexAPI.LIST, ai.ZID, ai.ActionID, ai.SourceID, ai.ActionParam), ZendenexAPI.APIType.ContentList);
                                if (this._isOK)
                                {
                                    ListInfo listInfo = obj as ListInfo;
                                    if (listInfo != null)
                                    {
                                        string str4 = string.Empty;
                                        if ((listInfo.CItems != null) && (listInfo.CItems.Count > 0))
                                        {
                                            int num3;
                                            if (tileType == 4)
                                            {
                                                CItem item3 = listInfo.CItems[0];
                                                if (!string.IsNullOrEmpty(item3.ImgUrl))
                                                {
                                                    uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=360&u=" + item3.ImgUrl;
                                                }
                                                if (!string.IsNullOrEmpty(CObjectHelp.GetCItemPicture(item3)))
                                                {
                                                    uriPrefix = CObjectHelp.GetCItemPicture(item3);
                                                }
                                                str4 = Func.Left(item3.Title.Trim(), 14);
                                            }
                                            else if (tileType == 3)
                                            {
                                                group2.Item = item2;
                                                group2.Title = item2.ZName.Trim();
                                                int imageSize = 470;
                                                int num4 = 0;
                                                // Type 3 lays out at most four content items in
                                                // fixed slots: 3x3, then 2x2, then two 1x1. The loop
                                                // stops early when the list has fewer than four.
                                                for (num3 = 0; num3 < 4; num3++)
                                                {
                                                    if (num3 == listInfo.CItems.Count)
                                                    {
                                                        break;
                                                    }
                                                    switch (num3)
                                                    {
                                                        case 0:
                                                            width = height = 3;
                                                            str4 = Func.Left(listInfo.CItems[num3].Title.Trim(), 0x15);
                                                            imageSize = 470;
                                                            break;

                                                        case 1:
                                                            height = width = 2;
                                                            str4 = Func.Left(listInfo.CItems[num3].Title.Trim(), 14);
                                                            imageSize = 310;
                                                            break;

                                                        case 2:
                                                            height = width = 1;
                                                            width = height;
                                                            str4 = Func.Left(listInfo.CItems[num3].Title.Trim(), 7);
                                                            imageSize = 150;
                                                            break;

                                                        case 3:
                                                            height = width = 1;
                                                            width = height;
                                                            str4 = Func.Left(listInfo.CItems[num3].Title.Trim(), 7);
                                                            imageSize = 150;
                                                            break;

                                                        default:
                                                            height = width = 1;
                                                            width = height;
                                                            str4 = Func.Left(listInfo.CItems[num3].Title.Trim(), 7);
                                                            imageSize = 150;
                                                            break;
                                                    }
                                                    CItem item4 = listInfo.CItems[num3];
                                                    // Content items without ImgUrl get no tile and do
                                                    // not count toward the four, so a later item can
                                                    // fill the slot. The slot size still follows num3,
                                                    // not the number of tiles already placed.
                                                    if (!string.IsNullOrEmpty(item4.ImgUrl))
                                                    {
                                                        // LimitWidth follows the slot size: 470 for the 3x3
                                                        // slot, 310 for 2x2 and 150 for 1x1.
                                                        uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + imageSize + "&u=" + item4.ImgUrl;
                                                        if (!string.IsNullOrEmpty(CObjectHelp.GetCItemPicture(item4)))
                                                        {
                                                            uriPrefix = CObjectHelp.GetCItemPicture(item4);
                                                        }
                                                        ZendenexDataItem item5 = new ZendenexDataItem(item4, str4, item4.Summary, uriPrefix, "", "", group2, listInfo, num2++, (item4.CObject != null) ? item4.CObject.CType : 0, ai.UIControl, false, 0L, 0L)
                                                        {
                                                            TileBGColor = new SolidColorBrush(Func.ToColor(item2.TileBGColor)),
                                                            TileFontColor = new SolidColorBrush(Func.ToColor(item2.TileFontColor)),
                                                            Height = height,
                                                            Width = width,
                                                            TileType = 3
                                                        };
                                                        // The two 1x1 slots are too small for text, so their
                                                        // caption is hidden.
                                                        if ((num3 == 3) || (num3 == 2))
                                                        {
                                                            item5.TileHideText = Visibility.Collapsed;
                                                        }
                                                        group2.Items.Add(item5);
                                                        if (++num4 == 4)
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }
                                                // The type 3 tile itself is replaced by its content
                                                // tiles, so building the regular tile for item2 is
                                                // skipped.
                                                continue;
                                            }
                                        }
                                    }
                                }
                            }
                            else if ((item2.ActionItems != null) && (item2.ActionItems.Count > 0) && (item2.ActionItems[0].ActionType == DataModel.ActionItem.ActionTypes.ListPageSkip) && (tileType == 7))
                            {
                                ActionItem item6 = item2.ActionItems[0];
                                group2.Item = item2;
                                height = width = 3;
                                width = height;
                                ZendenexDataItem item7 = new ZendenexDataItem(null, "", "", "", "", "", null, null, 0, 0, 0, true, 0L, 0L)
                                {
                                    Width = width,
                                    Height = height,
                                    IsCarousel = true,
                                    TargetActionItem = item6
                                };
                                group2.Items.Add(item7);
                                continue;
                            }
                            else if ((item2.ActionItems != null) && (item2.ActionItems.Count > 0) && (item2.ActionItems[0].ActionType == DataModel.ActionItem.ActionTypes.ListPageSkip) && (tileType == 8))
                            {
                                ActionItem item8 = item2.ActionItems[0];
                                group2.Item = item2;
                                height = width = 3;
                                width = height;
                                ZendenexDataItem item9 = new ZendenexDataItem(null, "", "", "", "", "", null, null, 0, 0, 0, true, 0L, 0L)
                                {
                                    Width = width,
                                    Height = height,
                                    IsHubTile = true,
                                    TargetActionItem = item8
                                };
                                group2.Items.Add(item9);
                                continue;
                            }
                            // num2 is shared with the type 3 content tiles, so indexes stay unique
                            // and in order within the group.
                            ZendenexDataItem item10 = new ZendenexDataItem(item2, title, item2.ZComment, uriPrefix, "", "", group2, result, num2++, 0, 0, false, 0L, 0L)
                            {
                                TileBGColor = new SolidColorBrush(Func.ToColor(item2.TileBGColor)),
                                TileFontColor = new SolidColorBrush(Func.ToColor(item2.TileFontColor)),
                                Height = height,
                                Width = width,
                                IsFill = isFill
                            };
                            if (item2.TileHideText)
                            {
                                item10.TileHideText = Visibility.Collapsed;
                            }
                            group2.Items.Add(item10);
                        }
                    }
                    this.AllGroups.Add(group2);
                }
                // Menu actions go into one extra group with id 0. That group is added only when
                // the response has a menu list, even if every entry is filtered out.
                ZendenexDataGroup group3 = new ZendenexDataGroup(0, "", "", "", "", result, 0, 0, 0, false, 0L, 0L);
                if (result.MenuActionItems != null)
                {
                    int num6 = 0;
                    foreach (ActionItem item11 in result.MenuActionItems)
                    {
                        // Menu entries whose names contain any of the listed words are left out,
                        // as are unsupported action types.
                        if (((!item11.ActionName.Contains("搜索") && !item11.ActionName.Contains("地图")) && (!item11.ActionName.Contains("注册") && !item11.ActionName.Contains("登录"))) && !item11.ActionName.Contains("手机专享") && ActionItemHelp.SupportActionType(item11.ActionType))
                        {
                            // Menu icons arrive at 32x32. The size token is swapped so the tile
                            // gets the 96x96 image.
                            group3.Items.Add(new ZendenexDataItem(item11, item11.ActionName, "", item11.IMG.Replace("32x32", "96x96"), "", "", null, result, num6++, 0, 0, false, 0L, 0L));
                        }
                    }
                    this.AllGroups.Add(group3);
                }
                // The nested list fetches for type 3 and 4 tiles overwrite _isOK. It is set again
                // here so a completed layout load still reports success.
                this._isOK = true;
                return this.AllGroups;
            }
            return null;
        }

        public async Task<IEnumerable<ZendenexDataGroup>> ZIDList()
        {
            object obj = await GetApiContent(ZendenexAPI.ZIDLIST, ZendenexAPI.APIType.ZIDList);
            if (this._isOK)
            {
                ZIDList result = obj as ZIDList;
                // num is shared by groups and menu items, so menu item indexes continue after the
                // group indexes. For example, 5 groups give the first menu item index 5.
                int num = 0;
                foreach (Item item in result.Items)
                {
                    this.AllGroups.Add(new ZendenexDataGroup(item, item.ZName, item.ZComment, item.ZIMG.Replace("{0}", "128x128"), "", result, num++, 0, 0, false, 0L, 0L));
                }
                if (result.MenuActionItems != null)
                {
                    foreach (ActionItem item in result.MenuActionItems)
                    {
                        if (ActionItemHelp.SupportActionType(item.ActionType))
                        {
                            // Menu items go to AllItems, not to a group, and use the 128x128 icon.
                            this.AllItems.Add(new ZendenexDataItem(item, item.ActionName, "", item.IMG.Replace("32x32", "128x128"), "", "", null, result, num++, 0, 0, false, 0L, 0L));
                        }
                    }
                }
                return this.AllGroups;
            }
            return null;
        }

        public async Task<IEnumerable<ZendenexDataGroup>> ZIDItems(Item zidInfoItem)
        {
            // actCount decides whether each list is capped. A single action shows its whole list,
            // while several actions share the page.
            int actCount = zidInfoItem.ActionItems.Count;
            ZendenexDataGroup dataGroup = new ZendenexDataGroup(null, "", "", "", "", null, 0, 0, 0, false, 0L, 0L);
            foreach (ActionItem actionitem in zidInfoItem.ActionItems)
            {
                if (actionitem.ActionType == DataModel.ActionItem.ActionTypes.ListPageSkip)
                {
                    // The error flag is reset before each list request.
                    this._recordError = false;

                    object obj = await GetApiContent(string.Format(ZendenexAPI.LIST, actionitem.ZID, actionitem.ActionID, actionitem.SourceID, actionitem.ActionParam), ZendenexAPI.APIType.ContentList);
                    if (this._isOK)
                    {
                        ListInfo listinfo = obj as ListInfo;
                        int num = 0;
                        if ((listinfo.CItems != null) && (listinfo.CItems.Count > 0))
                        {
                            string str = actionitem.ActionName != null ? actionitem.ActionName.Trim() : "";
                            if (listinfo.PageInfo != null && listinfo.PageInfo.TotalCounts > 0)
                                str += " (共有" + listinfo.PageInfo.TotalCounts + "项)";
                            ZendenexDataGroup group = new ZendenexDataGroup(actionitem, str, actionitem.Description, actionitem.IMG.Replace("32x32", "128x128"), "", listinfo, 0, 0, 0, false, 0L, 0L);
                            int itemIndex = 0;
                            double imageSize = 300.0;
                            foreach (CItem item2 in listinfo.CItems)
                            {
                                string uriPrefix = "";
                                bool useImage = false;
                                if (!string.IsNullOrEmpty(item2.ImgUrl))
                                {
                                    uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + imageSize + "&u=" + item2.ImgUrl;
                                    useImage = true;
                                }
                                // num advances only when actCount is above 1. With a single action
                                // it stays 0, so every item with an image updates the group image
                                // and description, and the last one wins.
                                if (num == 0)
                                {
                                    if (!string.IsNullOrEmpty(item2.ImgUrl))
                                    {
                                        group.SetImage("http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + imageSize + "&u=" + item2.ImgUrl);
                                        group.SetDescription(item2.Summary);
                                        useImage = true;
                                    }
                                }
                                string title = item2.Title;
                                string content = (item2.Summary != null) ? Func.StrLeft(item2.Summary, 50) : "";
                                long comment = 0L;
                                long forward = 0L;
                                if (item2.CObject != null)
                                {
                                    // A typed content object replaces the plain ImgUrl decision.
                                    // Only the object's own picture sets useImage.
                                    useImage = false;
                                    switch (item2.CObject.CType)
                                    {
                                        case 1:
                                            title = item2.CObject.TaobaoListItem.Name;
                                            content = "¥ " + item2.CObject.TaobaoListItem.PromotionPrice;
                                            if (!string.IsNullOrEmpty(item2.CObject.TaobaoListItem.Picture))
                                            {
                                                uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + imageSize + "&u=" + item2.CObject.TaobaoListItem.Picture;
                                                useImage = true;
                                            }
                                            break;

                                        case 2:
                                            comment = item2.CObject.WeiboTimelineItem.CommentNumber;
                                            forward = item2.CObject.WeiboTimelineItem.ForwardNumber;
                                            if (!string.IsNullOrEmpty(item2.CObject.WeiboTimelineItem.Picture))
                                            {
                                                uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + imageSize + "&u=" + item2.CObject.WeiboTimelineItem.Picture;
                                                useImage = true;
                                            }
                                            title = item2.CObject.WeiboTimelineItem.Name;
                                            // A post with a picture keeps 30 characters of text,
                                            // and one without keeps 50, leaving room for the
                                            // image.
                                            content = Func.StrLeft(item2.CObject.WeiboTimelineItem.Content, useImage ? 30 : 50);
                                            break;

                                        case 3:
                                            comment = item2.CObject.ForumPostListItem.ReplyNumber;
                                            forward = item2.CObject.ForumPostListItem.PageView;
                                            if (!string.IsNullOrEmpty(item2.CObject.ForumPostListItem.Picture))
                                            {
                                                uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + imageSize + "&u=" + item2.CObject.ForumPostListItem.Picture;
                                                useImage = true;
                                            }
                                            title = item2.CObject.ForumPostListItem.Creator;
                                            content = item2.CObject.ForumPostListItem.Title;
                                            break;
                                    }
                                }
                                ZendenexDataItem item3 = new ZendenexDataItem(item2, title, content, uriPrefix, "", "", group, listinfo, itemIndex++, (item2.CObject != null) ? item2.CObject.CType : 0, 4, useImage, comment, forward);
                                item3.TileBGColor = App.ListBGSolidColorBrush;
                                group.Items.Add(item3);
                                // num is post-incremented here. The check is true at num 7, so
                                // with several actions each list stops after 8 items.
                                if ((actCount > 1) && (num++ > 6))
                                {
                                    break;
                                }
                            }
                            this.AllGroups.Add(group);
                        }
                        else
                        {
                            // A list action whose list came back empty is shown as a plain entry
                            // in the catch-all group instead of a group of its own.
                            dataGroup.Items.Add(new ZendenexDataItem(actionitem, actionitem.ActionName, actionitem.Description, actionitem.IMG.Replace("32x32", "128x128"), "", "", dataGroup, listinfo, 0, 0, 0, false, 0L, 0L));
                        }
                        continue;
                    }
                    // The list request failed, so the action is still listed, using its unmodified
                    // IMG.
                    dataGroup.Items.Add(new ZendenexDataItem(actionitem, actionitem.ActionName, actionitem.Description, actionitem.IMG, "", "", dataGroup, null, 0, 0, 0, false, 0L, 0L));
                    continue;
                }
                if (ActionItemHelp.SupportActionType(actionitem.ActionType))
                {
                    dataGroup.Items.Add(new ZendenexDataItem(actionitem, actionitem.ActionName, actionitem.Description, actionitem.IMG.Replace("32x32", "128x128"), "", "", dataGroup, null, 0, 0, 0, false, 0L, 0L));
                }
            }
            // The catch-all group is added only when at least one action landed in it.
            if (dataGroup.Items.Count > 0)
            {
                this.AllGroups.Add(dataGroup);
            }
            // AllGroups keeps groups from earlier loads, so any group present, old or new, marks
            // the call as successful.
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
            zendenexDG = new ZendenexDataGroup(actionitem, actionitem.ActionName.Trim(), actionitem.Description.Trim(), "", "", listInfo, 0, 0, 0, false, (long)0, (long)0);
            int itemIndex = 0;
            bool IsImg = false; 
            foreach (CItem item2 in listInfo.CItems)
            {
                string uriPrefix = "";
                IsImg = false;
                if (!string.IsNullOrEmpty(item2.ImgUrl))
                {
                    uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=250&u=" + item2.ImgUrl;
                    IsImg = true;
                }
                // A picture from the typed content object overrides the ImgUrl address. IsImg
                // still reflects only ImgUrl.
                if (!string.IsNullOrEmpty(CObjectHelp.GetCItemPicture(item2)))
                {
                    uriPrefix = CObjectHelp.GetCItemPicture(item2);
                }
                ZendenexDataItem item = new ZendenexDataItem(item2, item2.Title, item2.Summary, uriPrefix, "", "", zendenexDG, listInfo, itemIndex++, (item2.CObject != null) ? item2.CObject.CType : 0, actionitem.UIControl, IsImg, (long)0, (long)0)
                {
                    TileBGColor = App.ListBGSolidColorBrush,
                };

                // _allItems is shared by this method and the ones below. Every call appends, and
                // the whole accumulated collection is returned.
                this._allItems.Add(item);
            }
            if (listInfo.LItems != null)
            {
                foreach (LItem item3 in listInfo.LItems)
                {
                    string imgpath = "";
                    IsImg = false;
                    if (!string.IsNullOrEmpty(item3.ImgUrl))
                    {
                        imgpath = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=250&u=" + item3.ImgUrl;
                        IsImg = true;
                    }

                    // Category entries come after content items, and itemIndex continues from
                    // them.
                    ZendenexDataItem itemi = new ZendenexDataItem(item3, item3.CataName, "", imgpath, "", "", zendenexDG, listInfo, itemIndex++, (int)0, (int)0, IsImg, (long)0, (long)0);
                    this._allItems.Add(itemi);
                }
            }

            return this._allItems;
        }

        /// <summary>
        /// Same as ContentItems for content items only, with titles and summaries trimmed. Category
        /// entries are ignored.
        /// </summary>
        public IEnumerable<ZendenexDataItem> CItems(ActionItem actionitem, ListInfo listInfo)
        {
            ZendenexDataGroup zendenexDG = new ZendenexDataGroup(actionitem, actionitem.ActionName, actionitem.Description, "", "", listInfo, 0, 0, 0, false, (long)0, (long)0);
            int itemIndex = 0;
            bool IsImg = false;
            foreach (CItem item2 in listInfo.CItems)
            {
                string uriPrefix = "";
                IsImg = false;
                if (!string.IsNullOrEmpty(item2.ImgUrl))
                {
                    uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=250&u=" + item2.ImgUrl;
                    IsImg = true;
                }
                if (!string.IsNullOrEmpty(CObjectHelp.GetCItemPicture(item2)))
                {
                    uriPrefix = CObjectHelp.GetCItemPicture(item2);
                }
                ZendenexDataItem item = new ZendenexDataItem(item2, item2.Title.Trim(), (item2.Summary != null) ? item2.Summary.Trim() : "", uriPrefix, "", "", zendenexDG, listInfo, itemIndex++, (item2.CObject != null) ? item2.CObject.CType : 0, actionitem.UIControl, IsImg, (long)0, (long)0)
                {
                    TileBGColor = App.ListBGSolidColorBrush,
                };
                this._allItems.Add(item);
            }
            return this._allItems;
        }
        private ObservableCollection<ZendenexDataItem> _allItems = new ObservableCollection<ZendenexDataItem>();


        /// <summary>
        /// Builds items only from the category entries of an already fetched list.
        /// </summary>
        public IEnumerable<ZendenexDataItem> LItems(ActionItem actionitem, ListInfo listInfo)
        {
            ZendenexDataGroup zendenexDG = new ZendenexDataGroup(actionitem, actionitem.ActionName, actionitem.Description, "", "", listInfo, 0, 0, 0, false, (long)0, (long)0);
            int itemIndex = 0;
            bool IsImg = false;
            foreach (LItem item2 in listInfo.LItems)
            {
                string imgpath = "";
                IsImg = false; 
                if (!string.IsNullOrEmpty(item2.ImgUrl))
                {
                    imgpath = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=250&u=" + item2.ImgUrl;
                    IsImg = true;
                }
                ZendenexDataItem itemi = new ZendenexDataItem(item2, item2.CataName, "", imgpath, "", "", zendenexDG, listInfo, itemIndex++, (int)0, (int)0, IsImg, (long)0, (long)0);
                this._allItems.Add(itemi);
            }
            return this._allItems;
        }



        /// <summary>
        /// Creates a header group for the action without fetching anything.
        /// </summary>
        public ZendenexDataGroup GetGroupByActionItem(ActionItem actionitem)
        {
            ZendenexDataGroup zhuidg = new ZendenexDataGroup(actionitem, actionitem.ActionName, actionitem.Description, "", "", null, 0, 0, 0, false, (long)0, (long)0);
            return zhuidg;
        }

        /// <summary>
        /// [Item 格式]对界面传来的actionitem对象进行数据内容加工
        /// </summary>  
        public async Task<IEnumerable<ZendenexDataItem>> ActionItem(ActionItem actionitem, int ImageSize, int currentPag)
        {
            // Only list actions (ActionType 1) load content. For any other type, the items
            // collected so far are returned unchanged.
            if (actionitem.ActionType != DataModel.ActionItem.ActionTypes.ListPageSkip) return this._allItems;
            // The page size comes from the app resource "PageSize". currentPag selects which page
            // is fetched, and its items are appended to what is already loaded.
            object obj = await GetApiContent(string.Format(ZendenexAPI.LIST, actionitem.ZID, actionitem.ActionID, actionitem.SourceID, actionitem.ActionParam + "&PageSize=" + Application.Current.Resources["PageSize"].ToString() + "&CurrentPage=" + currentPag), ZendenexAPI.APIType.ContentList);
            if (this._isOK)
            {
                ListInfo listInfo = obj as ListInfo;
                int itemIndex = 0;
                ZendenexDataGroup zendenexDG = new ZendenexDataGroup(actionitem, actionitem.ActionName, actionitem.Description, "", "", listInfo, 0, 0, 0, false, (long)0, (long)0);

                // The group is registered before its items are built. The items reference it
                // through their constructor.
                _allGroups.Add(zendenexDG);

                bool IsImg = false;
                if (listInfo.CItems != null)
                {
                    foreach (CItem item2 in listInfo.CItems)
                    {
                        string uriPrefix = "";
                        IsImg = false;
                        if (!string.IsNullOrEmpty(item2.ImgUrl))
                        {
                            uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + item2.ImgUrl;
                            IsImg = true;
                        }
                        string title = item2.Title;
                        string content = (item2.Summary != null) ? Func.StrLeft(item2.Summary.Trim(), 55) : "";
                        long comment = 0L;
                        long forward = 0L;
                        // A content object that carries an InfoListItem is shown as a plain item,
                        // using its own title, summary and ImgUrl.
                        if (item2.CObject != null && item2.CObject.InfoListItem == null)
                        {
                            IsImg = false;
                            switch (item2.CObject.CType)
                            {
                                case 1:
                                    title = item2.CObject.TaobaoListItem.Name;
                                    content = "¥ " + item2.CObject.TaobaoListItem.PromotionPrice;
                                    if (!string.IsNullOrEmpty(item2.CObject.TaobaoListItem.Picture))
                                    {
                                        uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + item2.CObject.TaobaoListItem.Picture;
                                        IsImg = true;
                                    }
                                    break;

                                case 2:
                                    comment = item2.CObject.WeiboTimelineItem.CommentNumber;
                                    forward = item2.CObject.WeiboTimelineItem.ForwardNumber;
                                    if (!string.IsNullOrEmpty(item2.CObject.WeiboTimelineItem.Picture))
                                    {
                                        uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + item2.CObject.WeiboTimelineItem.Picture;
                                        IsImg = true;
                                    }
                                    title = item2.CObject.WeiboTimelineItem.Name;
                                    content = Func.StrLeft(item2.CObject.WeiboTimelineItem.Content, IsImg ? 30 : 50);
                                    break;

                                case 3:
                                    comment = item2.CObject.ForumPostListItem.ReplyNumber;
                                    forward = item2.CObject.ForumPostListItem.PageView;
                                    if (!string.IsNullOrEmpty(item2.CObject.ForumPostListItem.Picture))
                                    {
                                        uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + item2.CObject.ForumPostListItem.Picture;
                                        IsImg = true;
                                    }
                                    title = item2.CObject.ForumPostListItem.Creator;
                                    content = item2.CObject.ForumPostListItem.Title;
                                    break;
                            }
                        }
                        ZendenexDataItem itemi = new ZendenexDataItem(item2, title, content, uriPrefix, item2.AddDate, "", zendenexDG, listInfo, itemIndex++, (item2.CObject != null) ? item2.CObject.CType : 0, actionitem.UIControl, IsImg, comment, forward)
                        {
                            TileBGColor = App.ListBGSolidColorBrush,
                        };
                        this._allItems.Add(itemi);
                    }
                }
                if (listInfo.LItems != null)
                {
                    foreach (LItem item3 in listInfo.LItems)
                    {
                        string imgpath = "";
                        IsImg = false;
                        if (!string.IsNullOrEmpty(item3.ImgUrl))
                        {
                            imgpath = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=250&u=" + item3.ImgUrl;
                            IsImg = true;
                        }
                        ZendenexDataItem itemi = new ZendenexDataItem(item3, item3.CataName, "", imgpath, "", "", zendenexDG, listInfo, itemIndex++, (int)0, (int)0, IsImg, (long)0, (long)0);
                        this._allItems.Add(itemi);
                    }
                }

                // A list can also carry a post timeline. Each post becomes an item of content type
                // 2, with its comment and forward counts.
                if (listInfo.CObject != null && listInfo.CObject.Timeline != null)
                {
                    foreach (WeiboTimelineItem li in listInfo.CObject.Timeline.Tweets)
                    {
                        string imgpath = "";
                        IsImg = false;

                        string title = li.Name;
                        if (!string.IsNullOrEmpty(li.Picture))
                        {
                            imgpath = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + li.Picture;
                            IsImg = true;
                        }
                        string content = Func.StrLeft(li.Content, IsImg ? 30 : 50);

                        long comment = li.CommentNumber;
                        long forward = li.ForwardNumber;

                        ZendenexDataItem itemi = new ZendenexDataItem(li, title, content, imgpath, li.CreateTime, "", zendenexDG, listInfo, itemIndex++, (int)2, actionitem.UIControl, IsImg, (long)comment, (long)forward)
                        {
                            TileBGColor = App.ListBGSolidColorBrush
                        };
                        this._allItems.Add(itemi);
                    }
                }
                // Kept for NewListInfo, so callers can read the last page's metadata. It is
                // updated only when the request succeeds.
                this._listInfo = listInfo;
            }
            return this._allItems;
        }

        /// <summary>
        /// [Group 格式]对界面传来的actionitem对象进行数据内容加工
        /// </summary>  
        public async Task<IEnumerable<ZendenexDataGroup>> GetGroupByActionItem(ActionItem actionitem, int ImageSize, int currentPag)
        {
            ZendenexDataGroup dataGroup = new ZendenexDataGroup(null, "", "", "", "", null, 0, 0, 0, false, 0L, 0L);
            if (actionitem.ActionType == DataModel.ActionItem.ActionTypes.ListPageSkip)
            {
                object obj = await GetApiContent(string.Format(ZendenexAPI.LIST, actionitem.ZID, actionitem.ActionID, actionitem.SourceID, actionitem.ActionParam + "&CurrentPage=" + currentPag), ZendenexAPI.APIType.ContentList);
                if (this._isOK)
                {
                    ListInfo listInfo = obj as ListInfo;

                    ZendenexDataGroup zendenexDG = null;
                    int itemIndex = 0;
                    int ngStep = 1;

                    int sx = 1;
                    int sy = 1;
                    int sj = 1;

                    if (listInfo.CItems != null && listInfo.CItems.Count > 0)
                    {
                        foreach (CItem item2 in listInfo.CItems)
                        {
                            // A new card group starts at the first item of each run of four.
                            if (ngStep == 1)
                            {
                                zendenexDG = new ZendenexDataGroup(actionitem, actionitem.ActionName, actionitem.Description, "", "", listInfo, 0, 0, 0, false, (long)0, (long)0);
                            }
                            string uriPrefix = "";
                            bool IsImg = false;
                            if (!string.IsNullOrEmpty(item2.ImgUrl))
                            {
                                uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + item2.ImgUrl;
                                IsImg = true;
                            }
                            string title = item2.Title;
                            string content = item2.Summary;

                            long comment = 0L;
                            long forward = 0L;
                            if (item2.CObject != null)
                            {
                                IsImg = false;
                                switch (item2.CObject.CType)
                                {
                                    case 1:
                                        title = item2.CObject.TaobaoListItem.Name;
                                        content = "¥ " + item2.CObject.TaobaoListItem.PromotionPrice;

                                        if (!string.IsNullOrEmpty(item2.CObject.TaobaoListItem.Picture))
                                        {
                                            uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + item2.CObject.TaobaoListItem.Picture;
                                            IsImg = true;
                                        }
                                        break;

                                    case 2:
                                        comment = item2.CObject.WeiboTimelineItem.CommentNumber;
                                        forward = item2.CObject.WeiboTimelineItem.ForwardNumber;

                                        if (!string.IsNullOrEmpty(item2.CObject.WeiboTimelineItem.Picture))
                                        {
                                            uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + item2.CObject.WeiboTimelineItem.Picture;
                                            IsImg = true;
                                        }
                                        title = item2.CObject.WeiboTimelineItem.Name;
                                        content = item2.CObject.WeiboTimelineItem.Content;
                                        break;

                                    case 3:
                                        comment = item2.CObject.ForumPostListItem.ReplyNumber;
                                        forward = item2.CObject.ForumPostListItem.PageView;

                                        if (!string.IsNullOrEmpty(item2.CObject.ForumPostListItem.Picture))
                                        {
                                            uriPrefix = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=" + ImageSize + "&u=" + item2.CObject.ForumPostListItem.Picture;
                                            IsImg = true;
                                        }
                                        title = item2.CObject.ForumPostListItem.Creator;
                                        content = item2.CObject.ForumPostListItem.Title;
                                        break;
                                }
                            }

                            int itemWidth = sx;
                            int itemHeigth = sy;

                            bool isHidenText = false;

                            // The card's first item gets a 21-character title and the second a
                            // 14-character title. Items three and four hide their text.
                            if (ngStep == 1)
                            {
                                itemWidth = 3; itemHeigth = 3;
                                title = Func.Left(title.Trim(), 0x15);
                            }
                            else if (ngStep == 2)
                            {
                                itemWidth = 2; itemHeigth = 2;
                                title = Func.Left(title.Trim(), 14);

                            }
                            else if (ngStep > 2)
                            {
                                itemWidth = 1; itemHeigth = 1;
                                isHidenText = true;
                            }

                            ZendenexDataItem itemi = new ZendenexDataItem(item2, title, content, uriPrefix, item2.AddDate, "", zendenexDG, listInfo, itemIndex++, (item2.CObject != null) ? item2.CObject.CType : 0, actionitem.UIControl, IsImg, comment, forward)
                            {
                                TileBGColor = App.ListBGSolidColorBrush,
                                Width = itemWidth,
                                Height = itemHeigth,
                                TileType = 3
                            };
                            if (isHidenText)
                                itemi.TileHideText = Visibility.Collapsed;
                            zendenexDG.Items.Add(itemi);

                            ngStep++;
                            // A card is closed after its fourth item or at the last item of the
                            // list. itemIndex keeps counting across cards.
                            if (ngStep > 4 || itemIndex == listInfo.CItems.Count)
                            {
                                //卡片分组
                                sj++;
                                ngStep = 1;
                                _allGroups.Add(zendenexDG);
                            }
                        }
                    }
                    // Category entries go to _allItems, not into the card groups.
                    if (listInfo.LItems != null && listInfo.LItems.Count > 0)
                    {
                        foreach (LItem item3 in listInfo.LItems)
                        {
                            string imgpath = "";
                            if (!string.IsNullOrEmpty(item3.ImgUrl))
                            {
                                imgpath = "http://api.tilecontent.example/utility/imageshow.ashx?LimitWidth=250&u=" + item3.ImgUrl;
                            }
                            ZendenexDataItem itemi = new ZendenexDataItem(item3, item3.CataName, "", imgpath, "", "", zendenexDG, listInfo, itemIndex++, (int)0, (int)0, false, (long)0, (long)0);
                            this._allItems.Add(itemi);
                        }
                        // The last card group is already added above; without content items
                        // there is no card group to add.
                        if (zendenexDG != null && !_allGroups.Contains(zendenexDG))
                        {
                            _allGroups.Add(zendenexDG);
                        }
                    }

                    this._listInfo = listInfo;
                }
            }
            if (dataGroup.Items.Count > 0)
            {
                this.AllGroups.Add(dataGroup);
            }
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
            // The short overload asks for everything on the page (page size 999999) with ExtId 0.
            ContentShow csw = await ZendenexShow(actionitem, picWidth, 999999, 0, currentPag);
            return csw;
        }

        public async Task<ContentShow> ZendenexShow(ActionItem actionitem, double picWidth, int pageSize, int extid, int currentPag)
        {
            // picWidth and pageSize are formatted into the show request alongside the action's own
            // parameters.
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
            // Credentials are escaped because they are placed in the request's query string.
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
            object obj = await GetApiContent(string.Format(ZendenexAPI.USERPSWEDIT, Uri.EscapeDataString(oldPassword), Uri.EscapeDataString(newPassword)), ZendenexAPI.APIType.UserRegLogin);
            if (this._isOK)
            {
                return obj as UserRegLoginResult;
            }
            return null;
        }

        public async Task<UserRegLoginResult> UserNameEdit(string password, string newUserName)
        {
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
            // The push token is escaped for the query string. Expiration is sent as given.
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
            // The form is returned as whatever the response casts to, without checking _isOK. A
            // different response type gives null.
            object obj = await GetApiContent(string.Format(ZendenexAPI.ACTIONSHOW, actionitem.ZID, actionitem.ActionID, actionitem.SourceID, actionitem.ActionParam), ZendenexAPI.APIType.ActionShow);
            ApiFormShow fshow = obj as ApiFormShow;
            return fshow;
        }

        /// <summary>
        ///读取动作Form表单结果
        /// </summary> 
        public async Task<StatusInfo> ApiActionResult(ActionItem actionitem)
        {
            object obj = await GetApiContent(string.Format(ZendenexAPI.ACTIONRESULT, actionitem.ZID, actionitem.ActionID, actionitem.SourceID, actionitem.ActionParam), ZendenexAPI.APIType.ActionResult);
            // Success is judged by the response type rather than by _isOK. Any other response
            // gives null.
            if (obj is ApiFormResult)
            {
                StatusInfo fshow = (obj as ApiFormResult).StatusInfo;
                return fshow;
            }
            return null;
        }

        /// <summary>
        ///Z编码解析ActionItem
        /// </summary> 
        public async Task<ActionItem> ZActionItem(string ActionItemID, bool IsPush)
        {
            // IsPush is sent as 1 or 0.
            object obj = await GetApiContent(string.Format(ZendenexAPI.ZACTIONITEM, ActionItemID, IsPush ? 1 : 0), ZendenexAPI.APIType.ZActionItem);
            if (this._isOK)
            {
                ActionItem ai = (obj as ZActionItem).ActionItem;
                return ai;
            }
            return null;
        }

        /// <summary>
        ///Z编码解析Item
        /// </summary> 
        public async Task<Item> ZIDItems(string ZID, bool IsPush)
        {
            object obj = await GetApiContent(string.Format(ZendenexAPI.ZIDITEMS, ZID, IsPush ? 1 : 0), ZendenexAPI.APIType.ZIDItems);
            if (this._isOK)
            {
                Item ai = obj as Item;
                return ai;
            }
            return null;
        }

        /// <summary>
        ///新的发布内容方式
        /// </summary> 
        public async Task<string> Share2AIID(ActionItem ai, string Title)
        {
            // The action is sent in its encoded form together with the escaped title, and the
            // service answers with a share URL.
            object obj = await GetApiContent(string.Format(ZendenexAPI.SHARE2AIID, Uri.EscapeDataString(ai.Encode()), Uri.EscapeDataString(Title)), ZendenexAPI.APIType.Share2AIID);
            if (this._isOK)
            {
                string url = (obj as Share2AIID).URL;
                return url;
            }
            return null;
        }
    }
}
