/*
 * Chooses which card template from the application's resources shows each ZendenexDataItem in a
 * list. SelectTemplateCore sorts the item by its UIControl mode, then by CType, and then by
 * HasImage, Subtitle or the Width and Height tile size. Most results are looked up by key in
 * Application.Current.Resources. The default mode can also return the DefaultTemplate property,
 * and for an ActionItem it may set the item's image while choosing. No state is kept between calls
 * apart from that change to the item.
 */
using System;
using Windows.Storage;
using Windows.UI.Xaml.Media;
using SyviDex.DataModel;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml;

namespace SyviDex.Selector
{
    /// <summary>
    /// Picks a card template for a ZendenexDataItem from its UIControl mode first, then its CType,
    /// then its tile size, image, subtitle or icon. Every branch returns, so no case falls through
    /// to the next.
    /// </summary>
    public class CItemTemplateSelector250 : DataTemplateSelector
    {
        /// <summary>
        /// Returned only by the default mode, for a non-ActionItem whose Image is not null. It
        /// stays null unless assigned, and then null is returned for those items.
        /// </summary>
        public DataTemplate DefaultTemplate { get; set; }
        Random random = new Random();

        /// <summary>
        /// The choice is made only from the item's own properties. A result is null whenever the
        /// resource under the key is not a DataTemplate, because of the 'as' casts.
        /// </summary>
        protected override DataTemplate SelectTemplateCore(object item, DependencyObject container)
        {
            // The item must be a ZendenexDataItem. Anything else makes zdi null, and reading
            // UIControl on the next line throws a NullReferenceException.
            ZendenexDataItem zdi = item as ZendenexDataItem;

            // UIControl 0, 5 and 6 share one block, 1 and 3 share a second, and 4 has its own. Any
            // other value, for example 2 or 7, goes to the default block, which looks at the
            // item's runtime type and image instead of CType.
            switch (zdi.UIControl)
            {
                case 0:
                case 5:
                case 6:
                    {

                        // For CType 1, an image decides first and the subtitle second. With an
                        // image the result is Taobao250x250; without one but with a subtitle, the
                        // _NoImage variant; with neither, _NoComment.
                        if (zdi.CType == 1)
                        {
                            if (zdi.HasImage)
                            {
                                return Application.Current.Resources["Taobao250x250ItemTemplate"] as DataTemplate;
                            }
                            else if (!string.IsNullOrEmpty(zdi.Subtitle))
                            {
                                return Application.Current.Resources["Taobao250x250ItemTemplate_NoImage"] as DataTemplate;
                            }
                            else
                            {
                                return Application.Current.Resources["Taobao250x250ItemTemplate_NoComment"] as DataTemplate;
                            }
                        }
                        else if (zdi.CType == 2)
                        {
                            if (zdi.HasImage == true)
                            {
                                return Application.Current.Resources["Weibo450x120ItemTemplate_LeftImage"] as DataTemplate;
                            }
                            else
                            {
                                return Application.Current.Resources["Weibo450x120ItemTemplate_NoImage"] as DataTemplate;
                            }
                        }
                        else if (zdi.CType == 3)
                        {
                            // This block serves modes 0, 5 and 6, so this check sets mode 6 apart.
                            // A CType 3 item gets the 450-wide title-only card in mode 6 and the
                            // 360x120 forum card in modes 0 and 5.
                            if (zdi.UIControl == 6)
                            {
                                return Application.Current.Resources["Forum450x120ItemTemplate_OnlyTitle"] as DataTemplate;
                            }

                            return Application.Current.Resources["Forum360x120ItemTemplate_NoImage"] as DataTemplate;
                        }
                        else if (zdi.CType == 4)
                        {
                            // For CType 4, mode 6 always gets the title-only card. In modes 0 and
                            // 5 only an item with an image gets Standard250x250, and one without
                            // an image also ends on the title-only card.
                            if (zdi.UIControl == 6)
                            {
                                return Application.Current.Resources["Forum450x120ItemTemplate_OnlyTitle"] as DataTemplate;
                            }

                            if (zdi.HasImage)
                            {
                                return Application.Current.Resources["Standard250x250ItemTemplate"] as DataTemplate;
                            }
                            else
                            {
                                return Application.Current.Resources["Forum450x120ItemTemplate_OnlyTitle"] as DataTemplate;
                            }
                        }
                        else
                        {

                            // An item with an image skips this no-image card. IsNullOrEmpty treats
                            // a whitespace-only subtitle as present, so such an item gets NoImg
                            // here. The default branch trims first and sends it to NoComment.
                            if (!string.IsNullOrEmpty(zdi.Subtitle) && !zdi.HasImage)
                            {
                                return Application.Current.Resources["Standard250x250ItemTemplate_NoImg"] as DataTemplate;
                            }
                            else
                            {
                                // This is an exact type match, so a subclass of LItem does not
                                // count here. It is only reached when there is no subtitle or an
                                // image; an LItem with only a subtitle got the NoImg template above.
                                if (zdi.Item.GetType() == typeof(LItem))
                                {
                                    return Application.Current.Resources["Standard120x120ItemTemplate"] as DataTemplate;
                                }

                                if (zdi.HasImage)
                                {
                                    return Application.Current.Resources["Standard250x250ItemTemplate"] as DataTemplate;
                                }
                                else
                                {
                                    return Application.Current.Resources["Standard250x250ItemTemplate_NoComment"] as DataTemplate;
                                }

                            }
                        }
                    }
                case 1:
                case 3:
                    {
                        // Width and Height are compared as tile counts. For example, 3x3 gives
                        // Main470x470, 2x2 gives Main310x310 and 1x1 gives Main150x150. Any other
                        // shape, such as 2x1 or 1x3, gets Forum360x120. HasImage is not read for
                        // CType 1 in these modes.
                        if (zdi.CType == 1)
                        {
                            if (zdi.Width == 3 && zdi.Height == 3)
                            {
                                return Application.Current.Resources["Main470x470ItemTemplate"] as DataTemplate;
                            }
                            else if (zdi.Width == 2 && zdi.Height == 2)
                            {
                                return Application.Current.Resources["Main310x310ItemTemplate"] as DataTemplate;
                            }
                            else if (zdi.Width == 1 && zdi.Height == 1)
                            {
                                return Application.Current.Resources["Main150x150ItemTemplateCItem"] as DataTemplate;
                            }
                            return Application.Current.Resources["Forum360x120ItemTemplate_NoImage"] as DataTemplate;
                        }
                        else if (zdi.CType == 2)
                        {
                            if (zdi.HasImage == true)
                            {
                                return Application.Current.Resources["Weibo450x120ItemTemplate_LeftImage"] as DataTemplate;
                            }
                            else
                            {
                                return Application.Current.Resources["Weibo450x120ItemTemplate_NoImage"] as DataTemplate;
                            }
                        }
                        else if (zdi.CType == 3)
                        {
                            // Every CType 3 item in modes 1 and 3 gets this card, whatever its
                            // image or size.
                            return Application.Current.Resources["Forum360x120ItemTemplate_NoImage"] as DataTemplate;
                        }
                        else if (zdi.CType == 4)
                        {
                            if (zdi.UIControl == 6)
                            {
                                return Application.Current.Resources["Forum450x120ItemTemplate_OnlyTitle"] as DataTemplate;
                            }

                            // With an image a CType 4 item gets the square Standard250x250 card;
                            // without one, the title-only card.
                            if (zdi.HasImage)
                            {
                                return Application.Current.Resources["Standard250x250ItemTemplate"] as DataTemplate;
                            }
                            else
                            {
                                return Application.Current.Resources["Forum450x120ItemTemplate_OnlyTitle"] as DataTemplate;
                            }
                        }
                        else
                        {


                            // Other CTypes in modes 1 and 3 are sized by tile only when they have
                            // an image. For example, a CType 0 item with an image at 1x1 gets
                            // Main150x150, but the same item without an image gets
                            // Weibo450x120_NoImage at any size.
                            if (zdi.HasImage)
                            {
                                if (zdi.Width == 3 && zdi.Height == 3)
                                {
                                    return Application.Current.Resources["Main470x470ItemTemplate"] as DataTemplate;
                                }
                                else if (zdi.Width == 2 && zdi.Height == 2)
                                {
                                    return Application.Current.Resources["Main310x310ItemTemplate"] as DataTemplate;
                                }
                                else if (zdi.Width == 1 && zdi.Height == 1)
                                {
                                    return Application.Current.Resources["Main150x150ItemTemplateCItem"] as DataTemplate;
                                }

                                return Application.Current.Resources["Forum360x120ItemTemplate_NoImage"] as DataTemplate;
                            }
                            else
                            {
                                return Application.Current.Resources["Weibo450x120ItemTemplate_NoImage"] as DataTemplate;

                            }
                        }

                    }
                // In mode 4, CType 1 uses the Taobao 360x120 left-image card or the 240x120
                // no-image card. The subtitle is not read here, unlike in modes 0, 5 and 6.
                case 4:
                    {
                        if (zdi.CType == 1)
                        {
                            if (zdi.HasImage)
                            {
                                return Application.Current.Resources["Taobao360x120ItemTemplate_LeftImage"] as DataTemplate;
                            }
                            else
                            {
                                return Application.Current.Resources["Taobao240x120ItemTemplate_NoImage"] as DataTemplate;
                            }
                        }
                        else if (zdi.CType == 2)
                        {
                            if (zdi.HasImage == true)
                            {
                                return Application.Current.Resources["Weibo450x120ItemTemplate_LeftImage"] as DataTemplate;
                            }
                            else
                            {
                                return Application.Current.Resources["Weibo450x120ItemTemplate_NoImage"] as DataTemplate;
                            }
                        }
                        else if (zdi.CType == 3)
                        {
                            return Application.Current.Resources["Forum360x120ItemTemplate_NoImage"] as DataTemplate;
                        }
                        else if (zdi.CType == 4)
                        {
                            if (zdi.UIControl == 6)
                            {
                                return Application.Current.Resources["Forum450x120ItemTemplate_OnlyTitle"] as DataTemplate;
                            }

                            if (zdi.HasImage)
                            {
                                return Application.Current.Resources["Standard250x250ItemTemplate"] as DataTemplate;
                            }
                            else
                            {
                                return Application.Current.Resources["Forum450x120ItemTemplate_OnlyTitle"] as DataTemplate;
                            }
                        }
                        else
                        {
                            // CTypes other than 1 to 4 in mode 4 share the Weibo cards, chosen by
                            // HasImage alone.
                            if (zdi.HasImage)
                            {
                                return Application.Current.Resources["Weibo450x120ItemTemplate_LeftImage"] as DataTemplate;
                            }
                            else
                            {
                                return Application.Current.Resources["Weibo450x120ItemTemplate_NoImage"] as DataTemplate;
                            }
                        }
                    }
                // The order of the checks sets the priority: an exact ActionItem type first, then
                // a non-null Image, then a non-empty icon path, then an exact LItem type, and last
                // the trimmed subtitle. If Item is null, the GetType call below throws a
                // NullReferenceException.
                default:
                    {
                        // This is an exact type match, so an ActionItem subclass falls through to
                        // the image checks. Because this test comes first, every ActionItem gets
                        // the ByActionID template, even one that already has an image.
                        if (zdi.Item.GetType() == typeof(ActionItem))
                        {
                            if (zdi.Image == null)
                            {
                                zdi.SetImage("ms-appx:///Assets/Action" + ((ActionItem)zdi.Item).ActionID + ".png");
                            }

                            return Application.Current.Resources["Standard250x250ItemTemplate_ByActionID"] as DataTemplate;
                        }

                        // This branch reads Image, not the HasImage flag used in the numbered
                        // modes. A non-action item with an Image set gets DefaultTemplate whatever
                        // its subtitle or icon.
                        if (zdi.Image != null)
                        {
                            return DefaultTemplate;
                        }
                        else
                        {
                            // Both null and "" count as having no icon. A whitespace-only path
                            // counts as present and selects the icon card.
                            if (zdi.IconImagePath != "" && zdi.IconImagePath != null)
                            {
                                return Application.Current.Resources["Standard250x250ItemTemplate_ByIconImage"] as DataTemplate;
                            }

                            // This is reached only when there is no image and no icon path. An
                            // exact LItem then gets the small 120x120 card before its subtitle is
                            // looked at.
                            if (zdi.Item.GetType() == typeof(LItem))
                            {
                                return Application.Current.Resources["Standard120x120ItemTemplate"] as DataTemplate;
                            }

                            // Trim makes a blank subtitle count as missing. For example, Subtitle
                            // "  " gives NoComment, while "hi" falls through to NoImg.
                            if (zdi.Subtitle == null || zdi.Subtitle.Trim() == "")
                            {
                                return Application.Current.Resources["Standard250x250ItemTemplate_NoComment"] as DataTemplate; 
                            }
                            return Application.Current.Resources["Standard250x250ItemTemplate_NoImg"] as DataTemplate;
                        }
                    }
            }



        }
    }
}
