/*
 * Shows a forum post. After LoadContent, each Detail without an Avatar gets its ErrorAvatar, and
 * the post becomes contentRoot's data context. Avatar_ImageFailed swaps in ErrorAvatar when an
 * avatar fails to load. ForumContentTemplateSelector picks a picture or text template for each
 * content entry.
 */
using System;
using System.Collections.Generic;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;
using SyviDex.Common;
using SyviDex.DataModel;

namespace SyviDex.ZendenexPages
{
    /// <summary>
    /// 论坛帖子：标题和每一楼的作者、时间、内容
    /// </summary>
    public sealed partial class ForumContentPage : LayoutAwarePage
    {
        private ActionItem actionItem;

        public ForumContentPage()
        {
            this.InitializeComponent();
            ShareHelp.ShareWhileLoaded(this, (sender, args) => ShareHelp.ShareContent(args, null, pageTitle.Text, actionItem));
        }

        protected override async void LoadState(Object navigationParameter, Dictionary<String, Object> pageState)
        {
            actionItem = (ActionItem)navigationParameter;
            ContentShow content = await LoadContent(actionItem, 800, pageTitle, progressBar, ActionPanel);
            // Null content or CObject leaves the data context untouched.
            if (content != null && content.CObject != null)
            {
                ForumPostItem post = content.CObject.ForumPostItem;
                if (post != null && post.Details != null)
                {
                    // 没有头像的楼层显示 ErrorAvatar；头像载入失败的由 Avatar_ImageFailed 换
                    foreach (Detail detail in post.Details)
                    {
                        if (string.IsNullOrEmpty(detail.Avatar))
                        {
                            detail.Avatar = detail.ErrorAvatar;
                        }
                    }
                }
                // post may be null here, which leaves contentRoot without data.
                contentRoot.DataContext = post;
            }
        }

        // 头像载入失败时换成 ErrorAvatar
        private void Avatar_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            Image avatar = (Image)sender;
            // The Image's DataContext is the Detail of its floor; anything else is skipped.
            Detail detail = avatar.DataContext as Detail;
            // The fallback is used only when it is an absolute, well-formed address.
            if (detail != null && !string.IsNullOrEmpty(detail.ErrorAvatar) && Uri.IsWellFormedUriString(detail.ErrorAvatar, UriKind.Absolute))
            {
                // Detached before the new source is set, so if ErrorAvatar also fails, the handler
                // does not run again and reload it.
                avatar.ImageFailed -= Avatar_ImageFailed;
                avatar.Source = new BitmapImage(new Uri(detail.ErrorAvatar));
            }
        }
    }

    /// <summary>
    /// 帖子内容的模板：Type 2 为图片，其余为文字
    /// </summary>
    public class ForumContentTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TextTemplate { get; set; }

        public DataTemplate PictureTemplate { get; set; }

        protected override DataTemplate SelectTemplateCore(object item, DependencyObject container)
        {
            ContentDetail detail = item as ContentDetail;
            // Null items and items that are not ContentDetail get TextTemplate. For example, Type
            // 2 gives PictureTemplate and Type 0 gives TextTemplate.
            return detail != null && detail.Type == 2 ? PictureTemplate : TextTemplate;
        }
    }
}
