/*
 * Drives ActionHandle.Navigate with action and data items and records what DoneHandle reports: the
 * page type, the parameter and whether to navigate. The table ties ActionType and UIControl pairs
 * to pages; the other tests cover items with several actions, items that follow their first
 * action, and reuse of one handle.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyviDex.DataModel;
using SyviDex.ZendenexPages;
using Xunit;

namespace SyviDex.Tests
{
    public class RoutingTests
    {
        /// <summary>
        /// Every test action gets a name and an absolute SourceID, so only type and UIControl vary.
        /// </summary>
        private static ActionItem Action(int type, int uiControl)
        {
            return new ActionItem { ActionType = type, UIControl = uiControl, ActionName = "查看", SourceID = "http://localhost/" };
        }

        private static async Task<(Type Page, object Param, bool IsNav)> Route(object item)
        {
            // Starts as no page and no navigation, so a handle that never raises DoneHandle leaves
            // IsNav false.
            var result = (Page: (Type)null, Param: (object)null, IsNav: false);
            ActionHandle handle = new ActionHandle();
            // The last DoneHandle call wins if the event fires more than once.
            handle.DoneHandle += (navType, outParam, isNav) => result = (navType, outParam, isNav);
            await handle.Navigate(item);
            return result;
        }

        /// <summary>
        /// For example, ListPageSkip with UIControl 0 or 6 goes to FlowLayoutPage, 1 or 3 to
        /// ListGroupedItemsPage, 4, 5 or 9 to SplitPage; ContentPageSkip 301 opens
        /// TwitterPersonalContentPage while 3 opens TwitterContentPage.
        /// </summary>
        [Theory]
        [InlineData(ActionItem.ActionTypes.ListPageSkip, 0, typeof(FlowLayoutPage))]
        [InlineData(ActionItem.ActionTypes.ListPageSkip, 6, typeof(FlowLayoutPage))]
        [InlineData(ActionItem.ActionTypes.ListPageSkip, 1, typeof(ListGroupedItemsPage))]
        [InlineData(ActionItem.ActionTypes.ListPageSkip, 3, typeof(ListGroupedItemsPage))]
        [InlineData(ActionItem.ActionTypes.ListPageSkip, 2, typeof(ListBigImagePage))]
        [InlineData(ActionItem.ActionTypes.ListPageSkip, 4, typeof(SplitPage))]
        [InlineData(ActionItem.ActionTypes.ListPageSkip, 5, typeof(SplitPage))]
        [InlineData(ActionItem.ActionTypes.ListPageSkip, 9, typeof(SplitPage))]
        [InlineData(ActionItem.ActionTypes.ContentPageSkip, 2, typeof(ZendenexPages.Content.TaobaoContentPage))]
        [InlineData(ActionItem.ActionTypes.ContentPageSkip, 3, typeof(TwitterContentPage))]
        [InlineData(ActionItem.ActionTypes.ContentPageSkip, 301, typeof(TwitterPersonalContentPage))]
        [InlineData(ActionItem.ActionTypes.ContentPageSkip, 4, typeof(ForumContentPage))]
        [InlineData(ActionItem.ActionTypes.ContentPageSkip, 0, typeof(ContentShowPage))]
        [InlineData(ActionItem.ActionTypes.FormPageSkip, 0, typeof(ActionShowPage))]
        [InlineData(ActionItem.ActionTypes.WebShow, 0, typeof(WebShowPage))]
        [InlineData(ActionItem.ActionTypes.WebShowExternal, 0, typeof(WebShowPage))]
        public async Task ActionReachesItsPage(int type, int uiControl, Type page)
        {
            ActionItem action = Action(type, uiControl);
            var result = await Route(action);
            Assert.Equal(page, result.Page);
            // The action item itself, not a copy, must be the navigation parameter.
            Assert.Same(action, result.Param);
            Assert.True(result.IsNav);
        }

        [Fact]
        public async Task ItemWithSeveralActionsOpensGroupedItemsPage()
        {
            // Two actions on a plain Item send the whole item to GroupedItemsPage instead of
            // choosing one.
            Item item = new Item { ActionItems = new List<ActionItem> { Action(1, 0), Action(2, 0) } };
            var result = await Route(item);
            Assert.Equal(typeof(GroupedItemsPage), result.Page);
            Assert.Same(item, result.Param);
        }

        [Fact]
        public async Task ReusedHandleDoesNotRepeatItsLastNavigation()
        {
            ActionHandle handle = new ActionHandle();
            bool isNav = false;
            handle.DoneHandle += (navType, outParam, nav) => isNav = nav;
            await handle.Navigate(Action(ActionItem.ActionTypes.ListPageSkip, 0));
            Assert.True(isNav);
            // For type 99 the handle must still raise DoneHandle with false, since a silent handle
            // would leave isNav true from the first call.
            await handle.Navigate(Action(99, 0));
            Assert.False(isNav);
        }

        [Fact]
        public async Task DataItemsFollowTheirFirstAction()
        {
            ActionItem first = Action(ActionItem.ActionTypes.ContentPageSkip, 4);
            // Each item carries first; with ContentPageSkip and UIControl 4 every one must reach
            // ForumContentPage with first as parameter, even where a second action follows.
            var items = new object[]
            {
                new Item { ActionItems = new List<ActionItem> { first } },
                new CItem { ActionItems = new List<ActionItem> { first, Action(1, 0) } },
                new LItem { ActionItems = new List<ActionItem> { first, Action(1, 0) } },
                new MItem { Title = "菜单", ActionItems = new List<ActionItem> { first } },
                new WeiboTimelineItem { ActionItem = first },
            };
            foreach (object item in items)
            {
                var result = await Route(item);
                Assert.Equal(typeof(ForumContentPage), result.Page);
                Assert.Same(first, result.Param);
            }
        }
    }
}
