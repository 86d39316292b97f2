/*
 * Defines plain nested data shapes for list entries and detail records, grouped under names such
 * as Taobao, Weibo, Forum, Map and Info. The types only hold values and nest one another; they
 * have no logic or validation. Comments, Friends and Timeline each pair a list with a More action,
 * and a Tweet can hold another Tweet as its ReTweet. Every reference and list property is null
 * until it is assigned.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 1591

namespace SyviDex.DataModel
{
    /// <summary>
    /// Prices here are decimal values, unlike GoodsInfo, which keeps its prices as strings.
    /// PromotionType is a bare integer that this class does not map to anything.
    /// </summary>
    public class TaobaoListItem
    {
        public String Name { get; set; }
        public String Picture { get; set; }
        public decimal OriginalPrice { get; set; }
        public int PromotionType { get; set; }
        public decimal PromotionPrice { get; set; }
        public int DealNumber { get; set; }
        public string Status { get; set; }
        public string Source { get; set; }
        public decimal Freight { get; set; }
    }

    public class WeiboTimelineItem
    {
        public String Name { get; set; }
        public String Avatar { get; set; }
        public String Content { get; set; }
        public String Picture { get; set; }
        public String CreateTime { get; set; }
        /// <summary>
        /// These counts are long here, while Tweet uses Int32 for its comment and forward counts.
        /// </summary>
        public long ForwardNumber { get; set; }
        public long CommentNumber { get; set; }
        public ActionItem ActionItem { get; set; }
    }

    public class ForumPostListItem
    {
        public String Title { get; set; }
        public String Picture { get; set; }
        public String CreateTime { get; set; }
        public String Creator { get; set; }
        /// <summary>
        /// ReplyNumber and PageView are long counts, while the creation and last-reply times are
        /// kept as unparsed strings.
        /// </summary>
        public long ReplyNumber { get; set; }
        public long PageView { get; set; }
        public String LastReplyName { get; set; }
        public String LastReplyTime { get; set; }
    }

    public class MapListItem
    {
        public String Title { get; set; }
        public String Picture { get; set; }
        public String Icon { get; set; }
        /// <summary>
        /// Two coordinate pairs are stored side by side; this class neither converts between them
        /// nor picks one.
        /// </summary>
        public Double Longitude { get; set; }
        public Double Latitude { get; set; }
        public Double ForeignLongitude { get; set; }
        public Double ForeignLatitude { get; set; }
        public String Address { get; set; }
        public String Vehicle { get; set; }
        public String Telephone { get; set; }
    }

    public class InfoListItem
    {
        public String Title { get; set; }
        public String Summary { get; set; }
        /// <summary>
        /// AddDate is kept as a string and is never parsed here.
        /// </summary>
        public String AddDate { get; set; }
    }

    public class GoodsInfo
    {
        /// <summary>
        /// PictureList is a single string rather than a list, so nothing here splits it into
        /// separate pictures.
        /// </summary>
        public String PictureList { get; set; }
        public String PromotionName { get; set; }       //促销名称
        /// <summary>
        /// Prices, fee, volume and stock are all strings. Any arithmetic needs parsing first, and a
        /// malformed value only fails at that point.
        /// </summary>
        public String PromotionPrice { get; set; }      //促销价格
        public String OriginalPrice { get; set; }       //原价格
        public String ExpressFee { get; set; }          //快递费
        public String Volume { get; set; }              //成交笔数
        public String Deadline { get; set; }            //截至日期
        public String Title { get; set; }               //标题
        public String Stock { get; set; }               //库存
        public String Location { get; set; }            //地址
        public String OrgHTML { get; set; }
        public ButtonDetails ButtonDetails { get; set; }
        public ActionItem ActionItem { get; set; }
    }

    public class ButtonDetails
    {
        /// <summary>
        /// Showable and Disable are independent flags, so a button can be shown yet disabled.
        /// ColorType is an integer with no mapping here.
        /// </summary>
        public Boolean Showable { get; set; }             //是否显示
        public Boolean Disable { get; set; }              //是否禁用
        public Int32 ColorType { get; set; }
        public String ButtonText { get; set; }            //显示在按钮上的文字
    }

    public class RemarkList
    {
        public String Nick { get; set; }
        public String RemarkTime { get; set; }
        public String Content { get; set; }
        public ActionItem ActionItem { get; set; }
    }

    public class OwnerShop
    {
        public String ShopLogo { get; set; }
        public String ShopName { get; set; }
        public String ShopScore { get; set; }
        public ActionItem ActionItem { get; set; }
    }

    public class GoodsDetail
    {
        public ActionItem ActionItem { get; set; }
    }

    public class RelateGoodList
    {
        public String Picture { get; set; }
        public String SellPrice { get; set; }
        public ActionItem ActionItem { get; set; }
    }

    /// <summary>
    /// RemarkList is a single object despite its name, while RelateGoodList is a real list of
    /// RelateGoodList entries.
    /// </summary>
    public class TaobaoItem
    {
        public GoodsInfo GoodsInfo { get; set; }
        public RemarkList RemarkList { get; set; }
        public OwnerShop OwnerShop { get; set; }
        public GoodsDetail GoodsDetail { get; set; }
        public List<RelateGoodList> RelateGoodList { get; set; }
    }

    public class ContentDetail
    {
        /// <summary>
        /// Type is an integer tag beside Text. Content below has the same pair plus an ActionItem.
        /// </summary>
        public Int32 Type { get; set; }
        public String Text { get; set; }
    }

    public class Detail
    {
        public String Avatar { get; set; }
        /// <summary>
        /// ErrorAvatar is a second string kept beside Avatar; nothing here chooses between them.
        /// </summary>
        public String ErrorAvatar { get; set; }
        public String Nick { get; set; }
        public String Time { get; set; }
        public List<ContentDetail> ContentDetails { get; set; }
    }

    public class ForumPostItem
    {
        public String Title { get; set; }
        public List<Detail> Details { get; set; }
    }

    public class Author
    {
        public String Nick { get; set; }
        /// <summary>
        /// Profile_Image and Profile_Image_Big are two separate strings. Gender is a bool, so only
        /// two values fit.
        /// </summary>
        public String Profile_Image { get; set; }
        public string Profile_Image_Big { get; set; }
        public Boolean Verified { get; set; }
        public String Verified_Image { get; set; }
        public String Location { get; set; }
        public String Description { get; set; }
        public Boolean Gender { get; set; }
        public ActionItem ActionItem { get; set; }
        /// <summary>
        /// The three FriendItem slots reuse one shape of text, count and action. Count is a string,
        /// so it is not summed or compared as a number here.
        /// </summary>
        public FriendItem FriendItem { get; set; }
        public FriendItem FollowerItem { get; set; }
        public FriendItem TweetItem { get; set; }
    }

    public class Content
    {
        public Int32 Type { get; set; }
        public String Text { get; set; }
        public ActionItem ActionItem { get; set; }
    }

    public class TweetImage
    {
        public String Pic { get; set; }
        public String Original_Pic { get; set; }
    }

    public class Tweet
    {
        public Author Author { get; set; }
        /// <summary>
        /// The body is held as a list of Content segments, each with its own type, text and action,
        /// rather than as one string.
        /// </summary>
        public List<Content> Content { get; set; }
        public TweetImage Image { get; set; }
        public Int32 CommentNumber { get; set; }
        public Int32 ForwardNumber { get; set; }
        public String Create_At { get; set; }
        /// <summary>
        /// ReTweet has the Tweet type itself, so retweets can nest to any depth. Walking the chain
        /// ends at the first null ReTweet.
        /// </summary>
        public Tweet ReTweet { get; set; }
    }

    public class Comments
    {
        /// <summary>
        /// Items is null until it is assigned, and More is an ActionItem kept next to this page of
        /// items.
        /// </summary>
        public List<Tweet> Items { get; set; }

        public ActionItem More { get; set; }
    }

    public class WeiboItem
    {
        public Tweet Tweet { get; set; }
        /// <summary>
        /// Comments and Forwards share the Comments type, each with its own More action. Comment
        /// and Forward are single ActionItem values.
        /// </summary>
        public Comments Comments { get; set; }
        public Comments Forwards { get; set; }
        public ActionItem Comment { get; set; }
        public ActionItem Forward { get; set; }
    }

    public class FriendItem
    {
        public String Text { get; set; }
        public String Count { get; set; }
        public ActionItem ActionItem { get; set; }
    }

    public class Friendship
    {
        public String Text { get; set; }
        /// <summary>
        /// Enabled is one flag beside the text and action. UserProfile uses this same shape for
        /// both its Direct_Message and Friendship controls.
        /// </summary>
        public Boolean Enabled { get; set; }
        public ActionItem Action { get; set; }
    }

    public class FollowItem
    {
        public Author User { get; set; }
        public Friendship Friendship { get; set; }
    }

    public class UserProfile
    {
        public Author User { get; set; }
        public Friendship Direct_Message { get; set; }
        public Friendship Friendship { get; set; }
    }

    public class Friends
    {
        public List<FollowItem> Items { get; set; }
        public ActionItem More { get; set; }
    }

    public class Timeline
    {
        /// <summary>
        /// Tweets reuses WeiboTimelineItem, the same type that CObject exposes directly.
        /// </summary>
        public List<WeiboTimelineItem> Tweets { get; set; }
        public ActionItem More { get; set; }

    }

    public class WeiboPersonal
    {
        /// <summary>
        /// Gathers a profile with the same Friends, Followers and Timeline shapes that CObject also
        /// carries one level up.
        /// </summary>
        public UserProfile UserProfile { get; set; }
        public Friends Friends { get; set; }
        public Friends Followers { get; set; }
        public Timeline Timeline { get; set; }
    }
}
