/*
 * Builds the display address for a favorited item's picture. It uses the item's CType to choose
 * which wrapped list item to read, then routes that item's picture through an image-proxy handler.
 */
using System;
using SyviDex.DataModel;

namespace SyviDex.Common
{
    public class CObjectHelp
    {
        /// <summary>
        /// 获取收藏项目的图片
        /// </summary>
        /// <param name="citem"></param>
        /// <returns></returns>
        public static string GetCItemPicture(CItem citem)
        {
            // An empty string is the result for a null item, a null CObject, an unknown CType, or
            // a missing or empty picture, so callers should test for empty rather than null.
            string result = "";
            if (citem != null && citem.CObject != null)
            {
                // CType 1, 2 and 3 read TaobaoListItem, WeiboTimelineItem and ForumPostListItem
                // respectively; only the field that matches the type is examined.
                switch (citem.CObject.CType)
                {
                    case 1:
                        if (citem.CObject.TaobaoListItem != null && !string.IsNullOrEmpty(citem.CObject.TaobaoListItem.Picture))
                        {
                            // The picture address is escaped, so its own query stays inside "u=".
                            result = "http://api.imageproxy.example/utility/imageshow.ashx?ShowOrg=1&u=" + Uri.EscapeDataString(citem.CObject.TaobaoListItem.Picture);
                        }
                        break;
                    case 2:
                        if (citem.CObject.WeiboTimelineItem != null && !string.IsNullOrEmpty(citem.CObject.WeiboTimelineItem.Picture))
                        {
                            result = "http://api.imageproxy.example/utility/imageshow.ashx?ShowOrg=1&u=" + Uri.EscapeDataString(citem.CObject.WeiboTimelineItem.Picture);
                        }
                        break;
                    case 3:
                        if (citem.CObject.ForumPostListItem != null && !string.IsNullOrEmpty(citem.CObject.ForumPostListItem.Picture))
                        {
                            result = "http://api.imageproxy.example/utility/imageshow.ashx?ShowOrg=1&u=" + Uri.EscapeDataString(citem.CObject.ForumPostListItem.Picture);
                        }
                        break;
                }
            }
            return result;
        }
    }
}
