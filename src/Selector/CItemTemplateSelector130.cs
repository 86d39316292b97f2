/*
 * Chooses a template for each ZendenexDataItem. An item that already has an Image uses
 * DefaultTemplate. Otherwise, an icon path or an LItem payload selects a named template from
 * Application.Current.Resources, and any remaining item is given a placeholder logo.
 */
using SyviDex.DataModel;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SyviDex.Selector
{
    public class CItemTemplateSelector130 : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }
 
        protected override DataTemplate SelectTemplateCore(object item, DependencyObject container)
        {
            // Assumes every item is a ZendenexDataItem; anything else makes zdi null and the next line
            // throws.
            ZendenexDataItem zdi = item as ZendenexDataItem;
            if (zdi.Image != null)
            {
                return DefaultTemplate;
            }
            else
            {
                // An empty IconImagePath means no icon; a null path is not equal to "" and so also
                // takes the icon template.
                if (zdi.IconImagePath!="")
                {
                    return Application.Current.Resources["Standard130ItemTemplate_ByIconImage"] as DataTemplate;
                }
                if (zdi.Item.GetType() == typeof(LItem))
                {
                    return Application.Current.Resources["Standard130ItemTemplate_LItem"] as DataTemplate;
                }
                // The fallback image is written into the item itself, so the next selection for
                // the same item takes the Image branch above and returns DefaultTemplate directly.
                zdi.Image = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new System.Uri("ms-appx:///Assets/Logo.png"));
                return DefaultTemplate;
            }
        }


    }
}
