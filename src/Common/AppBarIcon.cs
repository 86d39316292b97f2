/*
 * Gives app-bar buttons their look from their caption text. GetAppBarIconStyle reduces a caption
 * to a key, which is either a keyword the caption contains or the whole caption. It uses that key
 * to pick a Style from the application resources, then stores the full caption as the button's
 * automation name. SetActionButtons rebuilds a panel with one such button per action item, so each
 * button's style comes from its item's ActionName and all buttons share one click handler.
 */
using Windows.UI.Xaml.Automation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using System;
using System.Collections.Generic;
using SyviDex.DataModel;

namespace SyviDex.Common
{
    /// <summary>
    /// Holds only static helpers; no state is kept between calls.
    /// </summary>
    public class AppBarIcon
    {   
        /// <summary>
        ///    获取按钮样式
        /// </summary>
        /// <param name="btn">自定义的按钮控件</param>
        /// <param name="btnName">该按钮的名称</param>
        public static void GetAppBarIconStyle(Windows.UI.Xaml.Controls.Button btn, string btnName)
        {
            // The key starts as the whole caption, so a caption that contains none of the keywords
            // below must equal a case label exactly, such as "登录" or "分享", or it falls to the
            // default style.
            string iconFlag = btnName;
            // Kept so the caption can be written to the button's automation Name after the style
            // has been chosen.
            DependencyProperty appBarIconNameDP = AutomationProperties.NameProperty;

            // The keyword tests are separate ifs, not else-ifs, so when a caption holds several
            // keywords the last matching test wins; e.g. "原作者的主页" first sets "原作者", then matches
            // "的主页" and ends as "作者的主页", getting the author style rather than the original-author
            // style.
            if (btnName.IndexOf("置顶帖") != -1)
            {
                iconFlag = "置顶帖";     
            }

            if (btnName.IndexOf("购买") != -1)
            {
                iconFlag = "购买";     
            }

            if (btnName.IndexOf("原作者") != -1)
            {
                iconFlag = "原作者";     
            }

            if (btnName.IndexOf("的主页") != -1)
            {
                iconFlag = "作者的主页";     
            }

            // Only the first two characters are tested, so captions such as "下一章" or "上一篇" still
            // map to the next-page or previous-page key.
            if (btnName.IndexOf("上一") != -1)
            {
                iconFlag = "上一页";     
            }

            if (btnName.IndexOf("下一") != -1)
            {
                iconFlag = "下一页";     
            }

            // A caption containing "取消收藏" keeps that keyword, so it reaches the "取消收藏" case.
            if (btnName.IndexOf("收藏") != -1)
            {
                iconFlag = btnName.IndexOf("取消收藏") != -1 ? "取消收藏" : "收藏";
            }

            if (btnName.IndexOf("排序") != -1)
            {
                iconFlag = "排序";
            }

            if (btnName.IndexOf("搜索") != -1)
            {
                iconFlag = "搜索";
            }

            if (btnName.IndexOf("子版块") != -1)
            {
                iconFlag = "子版块";
            }

            // Being the last test, "刷新" overrides every earlier keyword; "刷新收藏" ends as "刷新", not
            // "收藏".
            if (btnName.IndexOf("刷新") != -1)
            {
                iconFlag = "刷新";
            }

            // Each case reads a named resource and casts it with as, so a resource under that key
            // that is not a Style leaves btn.Style null instead of throwing.
            switch (iconFlag)
            {
                case "购买":
                    btn.Style = Application.Current.Resources["BuyAppBarButtonStyle"] as Style;
                    break;
                case "查看评价":
                case "全部评论":
                    btn.Style = Application.Current.Resources["AssessAppBarButtonStyle"] as Style;
                    break;
                case "查看店铺":
                    btn.Style = Application.Current.Resources["ShopAppBarButtonStyle"] as Style;
                    break;
                case "旺旺在线":
                    btn.Style = Application.Current.Resources["TalkAppBarButtonStyle"] as Style;
                    break;
                case "发送到手机":
                    btn.Style = Application.Current.Resources["PhoneSMSAppBarButtonStyle"] as Style;
                    break;
                case "短信":
                case "发送私信":
                    btn.Style = Application.Current.Resources["SMSAppBarButtonStyle"] as Style;
                    break;
                case "登录":
                    btn.Style = Application.Current.Resources["LoginAppBarButtonStyle"] as Style;
                    break;
                case "注册":
                    btn.Style = Application.Current.Resources["EditAppBarButtonStyle"] as Style;
                    break;
                case "置顶帖":
                    btn.Style = Application.Current.Resources["TopPostAppBarButtonStyle"] as Style;
                    break;
                case "发帖":
                case "发表评论":
                case "回帖":
                    btn.Style = Application.Current.Resources["ReplyPostAppBarButtonStyle"] as Style;
                    break;
                case "普通主题":
                    btn.Style = Application.Current.Resources["CommonPostAppBarButtonStyle"] as Style;
                    break;
                case "退出登录":
                    btn.Style = Application.Current.Resources["LoginOutAppBarButtonStyle"] as Style;
                    break;
                case "电话订购":
                    btn.Style = Application.Current.Resources["TelephoneAppBarButtonStyle"] as Style;
                    break;
                case "转发":
                    btn.Style = Application.Current.Resources["ForwardAppBarButtonStyle"] as Style;
                    break;
                case "分享":
                    btn.Style = Application.Current.Resources["ShareAppBarButtonStyle"] as Style;
                    break;
                case "原作者":
                    btn.Style = Application.Current.Resources["OrgAuthorAppBarButtonStyle"] as Style;
                    break;
                case "作者的主页":
                case "他的主页":
                    btn.Style = Application.Current.Resources["AuthorAppBarButtonStyle"] as Style;
                    break;
                case "最新消息":
                    btn.Style = Application.Current.Resources["NewMessageAppBarButtonStyle"] as Style;
                    break;
                case "关注列表":
                    btn.Style = Application.Current.Resources["FollowListAppBarButtonStyle"] as Style;
                    break;
                case "关注":
                case "我要关注":
                case "我要追":
                    btn.Style = Application.Current.Resources["FollowAppBarButtonStyle"] as Style;
                    break;
                case "取消关注":
                case "停止追":
                    btn.Style = Application.Current.Resources["CancelFollowAppBarButtonStyle"] as Style;
                    break;
                case "粉丝列表":
                    btn.Style = Application.Current.Resources["FansListAppBarButtonStyle"] as Style;
                    break;
                case "话题":
                    btn.Style = Application.Current.Resources["TopicsAppBarButtonStyle"] as Style;
                    break;
                case "上一页":
                    btn.Style = Application.Current.Resources["PreviousAppBarButtonStyle"] as Style;
                    break;
                case "下一页":
                    btn.Style = Application.Current.Resources["NextAppBarButtonStyle"] as Style;
                    break;
                case "收藏":
                    btn.Style = Application.Current.Resources["FavoriteAppBarButtonStyle"] as Style;
                    break;
                case "章节列表":
                    btn.Style = Application.Current.Resources["NovelListAppBarButtonStyle"] as Style;
                    break;
                case "开始阅读":
                    btn.Style = Application.Current.Resources["StartReadAppBarButtonStyle"] as Style;
                    break;
                case "排序":
                    btn.Style = Application.Current.Resources["SortAppBarButtonStyle"] as Style;
                    break;
                case "搜索":
                    btn.Style = Application.Current.Resources["SearchAppBarButtonStyle"] as Style;
                    break;
                case "切换城市":
                    btn.Style = Application.Current.Resources["ChangedAppBarButtonStyle"] as Style;
                    break;
                case "领金币":
                    btn.Style = Application.Current.Resources["MoneyAppBarButtonStyle"] as Style;
                    break;
                case "子版块":
                    btn.Style = Application.Current.Resources["SubForumAppBarButtonStyle"] as Style;
                    break;
                case "取消收藏":
                    btn.Style = Application.Current.Resources["CancelFavAppBarButtonStyle"] as Style;
                    break;
                case "刷新":
                    btn.Style = Application.Current.Resources["RefreshAppBarButtonStyle"] as Style;
                    break;
                case "店内宝贝":
                    btn.Style = Application.Current.Resources["ShopBabyAppBarButtonStyle"] as Style;
                    break;
                case "宝贝分类":
                    btn.Style = Application.Current.Resources["CataListAppBarButtonStyle"] as Style;
                    break;
                // Any key not listed, including a caption with no known keyword, gets the same
                // style as "店内宝贝".
                default:
                    btn.Style = Application.Current.Resources["ShopBabyAppBarButtonStyle"] as Style;
                    break;
            }
            // Sets the automation Name to the caption as given, not the reduced key, so a button
            // captioned "下一章" keeps that text rather than "下一页".
            btn.SetValue(appBarIconNameDP, btnName);
        }

        /// <summary>
        /// 为每个行动项在面板中放一个应用栏按钮（替换面板中原有的按钮），Tag 为行动项
        /// </summary>
        public static void SetActionButtons(Panel panel, List<ActionItem> actions, RoutedEventHandler click)
        {
            // Cleared before the null check, so passing null actions leaves the panel empty
            // instead of keeping the old buttons.
            panel.Children.Clear();
            if (actions == null)
            {
                return;
            }
            foreach (ActionItem action in actions)
            {
                // The item is kept in Tag so the one shared click handler can tell which action
                // was pressed by reading the sender's Tag.
                Button button = new Button { Tag = action };
                // The action name drives both the chosen style and the automation name of the
                // button.
                GetAppBarIconStyle(button, action.ActionName);
                button.Click += click;
                // Buttons are added in list order, so the panel shows them in the same order as
                // actions.
                panel.Children.Add(button);
            }
        }
    }
}
