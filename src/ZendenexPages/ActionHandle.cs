/*
 * Turns a clicked data object into a navigation request and reports it through the DoneHandle
 * event as a page type, a parameter and a flag. Navigate dispatches on the exact runtime type of
 * the item. Item and MItem go through the Item overload of DoNavigate, which sends items with
 * several actions to a grouped page and forwards a single action to the ActionItem overload. That
 * overload maps ActionType and UIControl to a page type, stores the result in fields that the
 * read-only properties expose, and raises the event. Navigate itself returns false on every path.
 */
using System;
using SyviDex.DataModel;
using System.Threading.Tasks;
using Windows.UI.Popups;

namespace SyviDex.ZendenexPages
{
    public class ActionHandle
    {
        /// <summary>
        /// Handlers receive the target page type, the object to hand to it, and whether to navigate
        /// at all. When the flag is false, the other two can still hold values left from an earlier
        /// call on this instance.
        /// </summary>
        public delegate void MyDoneHandle(Type NavType, object OutParam, bool IsNav);
        public event MyDoneHandle DoneHandle;

        /// <summary>
        /// These three fields persist across calls on the same instance and describe the last
        /// request made, not necessarily the current one.
        /// </summary>
        private bool isNav;

        public bool IsNav
        {
            get { return isNav; }
        }
        private Type navType;

        public Type NavType
        {
            get { return navType; }
        }
        private object outParam;

        public object OutParam
        {
            get { return outParam; }
        }

        //用于ActionItem事件
        private async Task<bool> DoNavigate(ActionItem actionitem)
        {
            // isNav is cleared first, so unhandled action types and APISkip report no navigation
            // rather than whatever the previous call left behind.
            isNav = false;
            switch (actionitem.ActionType)
            {
                case ActionItem.ActionTypes.WebShow:
                case ActionItem.ActionTypes.WebShowExternal:
                    // Actions whose ActionName starts with this literal open SourceID with the
                    // system launcher and return before DoneHandle is raised, so listeners hear
                    // nothing for them. SourceID must be an absolute URI string, or the Uri
                    // constructor throws.
                    if (actionitem.ActionName.IndexOf("购买") == 0)
                    {
                        Uri uri = new Uri(actionitem.SourceID);
                        await Windows.System.Launcher.LaunchUriAsync(uri);
                        return true;
                    }
                    else
                    {
                        this.navType = typeof(WebShowPage);
                        outParam = actionitem;
                        isNav = true;
                    }
                    break;
                case ActionItem.ActionTypes.ListPageSkip:
                    // UIControl picks the list layout; any unlisted value falls back to
                    // SplitPage, the same page as 4 and 5.
                    switch (actionitem.UIControl)
                    {
                        case 0:
                        case 6:
                            navType = typeof(FlowLayoutPage);
                            break;
                        case 4:
                        case 5:
                            navType = typeof(SplitPage);
                            break;
                        case 1:
                        case 3:
                            navType = typeof(ListGroupedItemsPage);
                            break;
                        case 2:
                            navType = typeof(ListBigImagePage);
                            break;
                        default:
                            navType = typeof(SplitPage);
                            break;
                    }
                    outParam = actionitem;
                    isNav = true;
                    break;
                case ActionItem.ActionTypes.ContentPageSkip:
                    switch (actionitem.UIControl)
                    {
                        case 2:
                            this.navType = typeof(Content.TaobaoContentPage);
                            break;
                        case 3:
                            navType = typeof(TwitterContentPage);
                            break;
                        case 301:
                            navType = typeof(TwitterPersonalContentPage);
                            break;
                        case 4:
                            this.navType = typeof(ForumContentPage);
                            break;
                        // UIControl 10 leaves navType as it was, so the event carries the page
                        // type this instance last set, or null on a fresh instance, together with
                        // isNav true.
                        case 10:
                            break;

                        default:
                            this.navType = typeof(ContentShowPage);
                            break;
                    }
                    outParam = actionitem;
                    isNav = true;
                    break;

                case ActionItem.ActionTypes.FormPageSkip:

                    navType = typeof(ActionShowPage);
                    outParam = actionitem;
                    isNav = true;
                    break;
                case ActionItem.ActionTypes.APISkip:

                    // The API action only shows its ReturnCode in a dialog, and isNav stays false.
                    // If there is a suggested action, the first one becomes outParam but is not
                    // followed.
                    ZendenexDataSource zd = new ZendenexDataSource();
                    StatusInfo status = await zd.ApiActionResult(actionitem);
                    try
                    {
                        if (status != null)
                        {
                            MessageDialog message = new MessageDialog(status.ReturnCode, "提示");
                            // ShowAsync is not awaited, so the event below can fire while the
                            // dialog is still open.
                            message.ShowAsync();

                            if (status.SuggestActionItems != null && status.SuggestActionItems.Count > 0)
                            {
                                outParam = status.SuggestActionItems[0];
                            }
                        }
                    }
                    catch
                    {
                    }

                    break;

                default:
                    break;

            }
            // The null check skips raising the event when nothing has subscribed.
            if (DoneHandle != null)
            {
                DoneHandle(navType, outParam, isNav);
            }
            return true;
        }
        //用于Zhuitem事件
        private async Task<bool> DoNavigate(Item ziditem)
        {
            // Null items and items without actions return without raising the event, and the
            // fields stay unchanged.
            if (ziditem == null)
                return true;
            if (ziditem.ActionItems == null || ziditem.ActionItems.Count == 0)
                return true;
            // Two or more actions send the whole Item to GroupedItemsPage. Exactly one action is
            // handled as if that ActionItem had been clicked directly.
            if (ziditem.ActionItems.Count > 1)
            {
                isNav = true;
                navType = typeof(GroupedItemsPage);
                outParam = ziditem;
                if (DoneHandle != null)
                {
                    DoneHandle(navType, outParam, isNav);
                }
            }
            else
            {
                await DoNavigate(ziditem.ActionItems[0]);
            }
            return true;

        }
        //统一外部调用
        public async Task<bool> Navigate(object item)
        {
            // GetType equality matches only the exact class, so an instance of a subclass of these
            // types falls through every branch and nothing happens. A null item throws here.
            if (item.GetType() == typeof(Item))
            {
                await DoNavigate(item as Item);
            }
            else if (item.GetType() == typeof(ActionItem))
            {
                await DoNavigate(item as ActionItem);
            }
            else if (item.GetType() == typeof(MItem))
            {
                // An MItem is wrapped in a temporary Item carrying its actions, title and image,
                // so it follows the same one-or-many rule as an Item.
                DataModel.Item i = new Item();
                i.ActionItems = (item as MItem).ActionItems;
                i.ZName = (item as MItem).Title;
                i.ZIMG = (item as MItem).IMG;
                await DoNavigate(i);
                
            }
            else if (item.GetType() == typeof(CItem))
            {
                CItem citem = item as CItem;
                // CItem and LItem always follow their first action, with no grouped page for
                // several; without an action they go nowhere.
                if (citem.ActionItems.Count > 0)
                {
                    await DoNavigate(citem.ActionItems[0]);
                }
            }
            else if (item.GetType() == typeof(LItem))
            {
                LItem litem = item as LItem;
                if (litem.ActionItems.Count > 0)
                {
                    await DoNavigate(litem.ActionItems[0]);
                }
            }
            else if (item.GetType() == typeof(WeiboTimelineItem))
            {
                // A timeline post follows its own action.
                await DoNavigate((item as WeiboTimelineItem).ActionItem);
            }
            return false;
        }
    }
}
