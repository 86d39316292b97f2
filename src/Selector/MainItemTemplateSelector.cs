/*
 * Picks a tile template for a ZendenexDataItem, first from its Height and Width pair and then from
 * flags such as IsFill, IsCarousel, IsHubTile, TileHideText and TileType. Each size pair maps to a
 * family of templates looked up by key in Application.Current.Resources. Only the 1x1 case can
 * return DefaultTemplate. Any size not matched by the explicit 1x1, 2x1, 1x2 and 3x3 checks falls
 * into the 310x310 family at the end.
 */
using SyviDex.DataModel;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SyviDex.Selector
{
    public class MainItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }
 
        protected override DataTemplate SelectTemplateCore(object item, DependencyObject container)
        {
                ZendenexDataItem zdi = item as ZendenexDataItem;

                // For 1x1 tiles, a CItem without an image gets the no-image template before any
                // flag is looked at.
                if ((zdi.Height == 1) && (zdi.Width == 1))
                {
                    if ((zdi.Item.GetType() == typeof(SyviDex.DataModel.CItem)) && (zdi.Image == null))
                    {
                        return Application.Current.Resources["Main150x150ItemTemplateCItem_NoImg"] as DataTemplate;
                    }
                    else
                    {
                        // IsFill outranks TileType and TileHideText here, so a filled 1x1 tile
                        // always scrolls.
                        if (zdi.IsFill == true)
                        {
                            return Application.Current.Resources["Main150x150ItemTemplateCItem_Scroll"] as DataTemplate;

                        }
                        // Either hidden tile text or a CItem payload is needed, and TileType must
                        // also be 3, for the CItem template. For example, a CItem with an image
                        // and TileType 2 drops through to DefaultTemplate.
                        if ((zdi.TileHideText == Visibility.Collapsed) || (zdi.Item.GetType()==typeof(SyviDex.DataModel.CItem)))
                        {
                            if (zdi.TileType == 3)
                            {
                                return Application.Current.Resources["Main150x150ItemTemplateCItem"] as DataTemplate;
                            }
                        }
                        return DefaultTemplate;
                    }
                }
                if ((zdi.Height == 2) && (zdi.Width == 1))
                {
                    if (zdi.IsFill == true)
                    {
                        return Application.Current.Resources["Main150x310ItemTemplate_Fill"] as DataTemplate;

                    }
                    else
                    {
                        return Application.Current.Resources["Main150x310ItemTemplate"] as DataTemplate;
                    }
                }

                if ((zdi.Height == 1) && (zdi.Width == 2))
                {
                    if (zdi.IsFill == true)
                    {
                        return Application.Current.Resources["Main310x150ItemTemplate_Scroll"] as DataTemplate;

                    }
                    else
                    {
                        return Application.Current.Resources["Main310x150ItemTemplate"] as DataTemplate;
                    }
                }

                // IsCarousel is checked before IsHubTile, so an item with both flags set gets the
                // carousel template.
                if ((zdi.Height == 3) && (zdi.Width == 3))
                {
                    if (zdi.IsCarousel == true)
                    {
                        return Application.Current.Resources["Main470x470ItemTemplate_Carousel"] as DataTemplate;
                    }
                    if (zdi.IsHubTile == true)
                    {
                        return Application.Current.Resources["Main470x470ItemTemplate_HubTile"] as DataTemplate;
                    }
                    return Application.Current.Resources["Main470x470ItemTemplate"] as DataTemplate;
                }
                else
                {
                    // This branch is reached by every size not matched above, for example Height 2
                    // by Width 2, or 2 by 3. TileType 3 selects the plain 310x310 template, and
                    // any other value selects the scroll template.
                    if (zdi.TileType == 3)
                    {
                        return Application.Current.Resources["Main310x310ItemTemplate"] as DataTemplate;
                    }
                    else
                    {
                        return Application.Current.Resources["Main310x310ItemTemplate_scroll"] as DataTemplate;
                    }

                }
        }


    }
}
