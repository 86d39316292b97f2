/*
 * Wraps one content object as an integer CType plus thirteen references to different payload
 * types. Nothing in the class links the CType value to which reference is filled, so any of them
 * may be null.
 */
using System;

namespace SyviDex.DataModel
{
    public class CObject
    {
        public Int32 CType { get; set; }
        public TaobaoListItem TaobaoListItem { get; set; }
        public WeiboTimelineItem WeiboTimelineItem { get; set; }
        public ForumPostListItem ForumPostListItem { get; set; }
        public MapListItem MapListItem { get; set; }
        public ForumPostItem ForumPostItem { get; set; }
        public TaobaoItem TaobaoItem { get; set; }
        public WeiboItem WeiboItem { get; set; }
        /// <summary>
        /// WeiboTweetSubList has the Comments type, and Followers reuses the Friends type, so those
        /// pairs share one shape.
        /// </summary>
        public Comments WeiboTweetSubList { get; set; }
        public WeiboPersonal WeiboPersonal { get; set; }
        public Friends Friends { get; set; }
        public Friends Followers { get; set; }
        public Timeline Timeline { get; set; }
        public InfoListItem InfoListItem { get; set; }
    }
}
