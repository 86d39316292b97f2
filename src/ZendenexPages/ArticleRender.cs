/*
 * Lays out one article into a RichTextBlock. Render adds a centered heading paragraph, then one
 * left-aligned paragraph per item of ContentShow.Items, chosen by the item's TYPE (text, link
 * button or picture), or a single status paragraph when there are no items. Pictures come through
 * the ImageShow handler under the fixed root address and are resized by their load events. Tapping
 * a type 2 picture opens the image viewer through the frame. Clicking a link, or tapping a type 3
 * picture, decodes its tag into an address and passes a WebShow copy of the action item to the
 * navigate callback.
 */
using System;
using System.Collections.Generic;
using Windows.Security.Cryptography;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Imaging;
using SyviDex.DataModel;

namespace SyviDex.ZendenexPages
{
    /// <summary>
    /// 把文章（ContentShow 的 Items）排版到 RichTextBlock 中；SplitPage 和 ContentShowPage 共用
    /// </summary>
    public class ArticleRender
    {
        /// <summary>
        /// Render only appends blocks and never clears them, so a second call adds the whole
        /// article again below the first.
        /// </summary>
        private readonly RichTextBlock richtext;
        /// <summary>
        /// Template for every link opened from the text; hplink_Click copies it on each click.
        /// </summary>
        private readonly ActionItem currentActionItem;
        /// <summary>
        /// Receives the ActionItem built in hplink_Click; ContentShowPage passes its RouteItem
        /// here.
        /// </summary>
        private readonly Action<object> FrameNavigated;
        /// <summary>
        /// Used only by img_Tapped, to navigate to the image viewer page.
        /// </summary>
        private readonly Frame frame;

        /// <param name="richtext">文章显示在这里</param>
        /// <param name="actionItem">文章的行动项，正文中的链接在它的副本上打开</param>
        /// <param name="navigate">按 ActionHandle 打开链接的方法</param>
        /// <param name="frame">打开大图查看页面的 Frame</param>
        public ArticleRender(RichTextBlock richtext, ActionItem actionItem, Action<object> navigate, Frame frame)
        {
            this.richtext = richtext;
            this.currentActionItem = actionItem;
            this.FrameNavigated = navigate;
            this.frame = frame;
        }

        /// <summary>
        /// Creates XAML elements, so it has to run on the UI thread; cn must not be null, and
        /// StatusInfo is read when Items is null or empty.
        /// </summary>
        public void Render(ContentShow cn)
        {
            Paragraph p = new Paragraph();
            p.TextAlignment = TextAlignment.Center;
            //招标方
            String strRootUrl = "http://apiimg.example";
            // A non-empty CorpTitle selects the heading with date and source; otherwise only Title
            // is shown, and CorpAddDate and CorpSource are ignored even when set.
            if (!string.IsNullOrEmpty(cn.CorpTitle))
            {
                Run runTitle = new Run();
                runTitle.Text = cn.CorpTitle;
                runTitle.FontSize = 20;
                p.Inlines.Add(runTitle);

                if (!string.IsNullOrEmpty(cn.CorpAddDate))
                {
                    //时间
                    Run run = new Run();
                    // Date and source runs go into the same centered paragraph right after the
                    // title, at the default font size.
                    run.Text = "日期：" + cn.CorpAddDate;
                    p.Inlines.Add(run);
                }

                if (!string.IsNullOrEmpty(cn.CorpSource))
                {
                    //来源
                    Run run = new Run();
                    run.Text = "来源：" + cn.CorpSource;
                    p.Inlines.Add(run);
                }
            }
            else
            {
                Run runTitle = new Run();
                // A null Title gives an empty run, so the heading paragraph is added in every
                // case.
                runTitle.Text = (cn.Title ?? "");
                runTitle.FontSize = 20;
                p.Inlines.Add(runTitle);
            }
            richtext.Blocks.Add(p);
            //原文
            if (cn.Items != null && cn.Items.Count > 0)
            {                          
                // Items keep their list order, and each gives at most one paragraph.
                foreach (HtmlItem htmlitem in cn.Items)
                {                                      
                    Paragraph ph = new Paragraph();
                    ph.TextAlignment = TextAlignment.Left;

                    // Stays false for null items, for types 4 to 7 and unknown types, for a -3
                    // item without IMGURL, and when building a picture throws; none of these add
                    // an empty paragraph.
                    bool canAdd = false;

                    if (htmlitem != null)
                    {
                        switch (htmlitem.TYPE)
                        {
                            // Both branches of -3 build the same picture from IMGURL, with no tap
                            // handler, whether or not URL is set.
                            case -3:
                                if (!string.IsNullOrEmpty(htmlitem.URL))
                                {
                                    if (!string.IsNullOrEmpty(htmlitem.IMGURL))
                                    {
                                        // The Uri constructor throws on a malformed address; the
                                        // empty catch then leaves canAdd false and the paragraph
                                        // is dropped.
                                        try
                                        {
                                            InlineUIContainer blank = new InlineUIContainer();
                                            BitmapImage bii = new BitmapImage();
                                            // Image starts as a 100 by 100 box until one of the
                                            // two load events below resizes it.
                                            bii.UriSource = new Uri(strRootUrl + "/utility/ImageShow.ashx?u=" + htmlitem.IMGURL + "&LimitWidth=500&LimitHeight=500");
                                            Image img = new Image();                                                              
                                            img.Source = bii;
                                            img.Width = 100;
                                            img.Height = 100;
                                            // On failure the 32 by 32 packaged error picture
                                            // replaces it, and the line height is set to 32 to
                                            // match.
                                            bii.ImageFailed+=(se, ev) =>
                                            {
                                                img.Source = new BitmapImage(new Uri("ms-appx:///Assets/picture_error.png", UriKind.Absolute));
                                                img.Width = 32;
                                                img.Height = 32;
                                                ph.LineHeight = 32;
                                            };
                                            // After decoding, the image takes its pixel size: a
                                            // 640 by 480 picture becomes 640 wide and 480 high,
                                            // and the paragraph's line height becomes 480.
                                            bii.ImageOpened += (imageSender, imageE) =>
                                            {
                                                img.Width = bii.PixelWidth;
                                                img.Height = bii.PixelHeight;
                                                ph.LineHeight = bii.PixelHeight;
                                            };

                                            blank.Child = img;
                                            ph.Inlines.Add(blank);
                                            canAdd = true;
                                        }
                                        catch { }
                                    }
                                }
                                else if (!string.IsNullOrEmpty(htmlitem.IMGURL))
                                {
                                    try
                                    {
                                        InlineUIContainer blank = new InlineUIContainer();
                                        BitmapImage bii = new BitmapImage();
                                        bii.UriSource = new Uri(strRootUrl + "/utility/ImageShow.ashx?u=" + htmlitem.IMGURL + "&LimitWidth=500&LimitHeight=500");
                                        Image img = new Image();
                                        img.Source = bii;
                                        img.Width = 100;
                                        img.Height = 100;
                                        bii.ImageFailed += (se, ev) =>
                                        {
                                            img.Source = new BitmapImage(new Uri("ms-appx:///Assets/picture_error.png", UriKind.Absolute));
                                            img.Width = 32;
                                            img.Height = 32;
                                            ph.LineHeight = 32;
                                        };
                                        bii.ImageOpened += (imageSender, imageE) =>
                                        {
                                            img.Width = bii.PixelWidth;
                                            img.Height = bii.PixelHeight;
                                            ph.LineHeight = bii.PixelHeight;
                                        };
                                        blank.Child = img;
                                        ph.Inlines.Add(blank);
                                        canAdd = true;
                                    }
                                    catch{  }
                                }
                                break;
                            case 0://文本
                                Run run = new Run();
                                // A null TXT gives an empty run, and the paragraph is still added.
                                run.Text = htmlitem.TXT;
                                ph.Inlines.Add(run);
                                canAdd = true;
                                break;
                            case 1://链接
                                InlineUIContainer blankHP = new InlineUIContainer();
                                HyperlinkButton hplink = new HyperlinkButton();
                                hplink.Content = htmlitem.TXT;
                                // hplink_Click reads this tag as URL-escaped Base64 of UTF-8 text.
                                hplink.Tag = htmlitem.URL;
                                hplink.Click += hplink_Click;
                                blankHP.Child = hplink;
                                ph.Inlines.Add(blankHP);
                                canAdd = true;
                                break;
                            case 2://图片
                                try
                                {
                                    InlineUIContainer blank = new InlineUIContainer();
                                    BitmapImage bii = new BitmapImage();
                                    // Unlike -3, type 2 does not check IMGURL before building the
                                    // request.
                                    bii.UriSource = new Uri(strRootUrl + "/utility/ImageShow.ashx?u=" + htmlitem.IMGURL + "&LimitWidth=500&LimitHeight=500");
                                    Image img = new Image();
                                    img.Source = bii;
                                    img.Width = 100;
                                    img.Height = 100;
                                    // The raw IMGURL, not the ImageShow address, is what
                                    // img_Tapped hands to the viewer.
                                    img.Tag = htmlitem.IMGURL;
                                    img.Tapped += img_Tapped;
                                    bii.ImageFailed += (se, ev) =>
                                    {
                                        img.Source = new BitmapImage(new Uri("ms-appx:///Assets/picture_error.png", UriKind.Absolute));
                                        img.Width = 32;
                                        img.Height = 32;
                                        ph.LineHeight = 32;
                                    };
                                    bii.ImageOpened += (imageSender, imageE) =>
                                    {
                                        img.Width = bii.PixelWidth;
                                        img.Height = bii.PixelHeight;
                                        ph.LineHeight = bii.PixelHeight;
                                    };
                                    blank.Child = img;
                                    ph.Inlines.Add(blank);
                                    canAdd = true;
                                }
                                catch { }
                                break;
                            case 3://地理信息
                                try
                                {
                                    InlineUIContainer blank = new InlineUIContainer();
                                    BitmapImage bii = new BitmapImage();
                                    bii.UriSource = new Uri(strRootUrl + "/utility/ImageShow.ashx?u=" + htmlitem.IMGURL + "&LimitWidth=500&LimitHeight=500");
                                    Image img = new Image();
                                    img.Source = bii;
                                    img.Width = 100;
                                    img.Height = 100;
                                    // Type 3 stores URL in the tag and reuses hplink_Click for the
                                    // tap, so tapping it opens its link the same way a type 1
                                    // button does; the handler's object parameters let it serve
                                    // the Tapped event.
                                    img.Tag = htmlitem.URL;
                                    img.Tapped += hplink_Click;
                                    bii.ImageFailed += (se, ev) =>
                                    {
                                        img.Source = new BitmapImage(new Uri("ms-appx:///Assets/picture_error.png", UriKind.Absolute));
                                        img.Width = 32;
                                        img.Height = 32;
                                        ph.LineHeight = 32;
                                    };
                                    bii.ImageOpened += (imageSender, imageE) =>
                                    {
                                        img.Width = bii.PixelWidth;
                                        img.Height = bii.PixelHeight;
                                        ph.LineHeight = bii.PixelHeight;
                                    };
                                    blank.Child = img;
                                    ph.Inlines.Add(blank);
                                    canAdd = true;
                                }
                                catch { }
                                break;
                            case 4://视频
                                break;
                            case 5://语音
                                break;
                            case 6://文档
                                break;
                            case 7://软件
                                break;
                        }
                    }

                    if(canAdd)
                        richtext.Blocks.Add(ph);
                }
            }
            else
            {
                // Reached when Items is null or empty.
                Paragraph ph = new Paragraph();
                ph.TextAlignment = TextAlignment.Left;
                Run run = new Run();
                ph.Inlines.Add(run);
                // Status 0 shows ReturnCode. A nonzero status with a null list shows the
                // empty-content text. A nonzero status with an empty list adds a paragraph whose
                // run has no text.
                if (cn.StatusInfo.Status == 0)
                {
                    run.Text = "网页读取错误，错误信息：" + cn.StatusInfo.ReturnCode;
                }
                else if (cn.Items == null)
                {
                    run.Text = "网页内容为空，可能是对方网站故障";
                }
                richtext.Blocks.Add(ph);
            }
        }

        /// <summary>
        /// 点击图片，进入大图查看界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void img_Tapped(object sender, TappedRoutedEventArgs e)
        {
            Image img = sender as Image;
            // The navigation parameter is a one-element list holding the picture's IMGURL; only
            // type 2 pictures are wired to this handler, and they always carry that tag.
            frame.Navigate(typeof(SyviDex.ZendenexPages.Others.ImageViewerPage), new List<string> { img.Tag.ToString() });
        }

        /// <summary>
        /// 点击正文内的链接，弹出对应的doActionItem
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void hplink_Click(object sender, object e)
        {
            // Tag comes from htmlitem.URL on type 1 buttons and type 3 pictures.
            string tag = ((FrameworkElement)sender).Tag.ToString();
            // Bad escape sequences or Base64 text throw inside the try, and the empty catch makes
            // the click do nothing.
            try
            {
                // Unescaping comes first, so escaped padding such as %3D%3D becomes == before
                // Base64 decoding.
                var buf = CryptographicBuffer.DecodeFromBase64String(Uri.UnescapeDataString(tag));
                byte[] nBuf;
                CryptographicBuffer.CopyToByteArray(buf, out nBuf);
                string url = System.Text.Encoding.UTF8.GetString(nBuf, 0, nBuf.Length);

                // Works on a copy so currentActionItem, which sharing still uses, is not changed.
                // WebShow is the kind that the list handler opens directly as a web address from
                // SourceID.
                var newAction=currentActionItem.Copy();
                newAction.SourceID=url;
                newAction.ActionType=ActionItem.ActionTypes.WebShow;
                newAction.ActionID=20;
                newAction.ZID = 0;
                FrameNavigated(newAction);

            }
            catch (Exception) { }
        }
    }
}
