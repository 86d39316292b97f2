/*
 * Chooses the list-tile DataTemplate for each ZendenexDataItem by reading its UIControl value
 * first, then its image, subtitle, icon path and the runtime type of its wrapped Item. The list
 * calls SelectTemplateCore once per item. That method returns either a resource fetched by key
 * from Application.Current.Resources or the DefaultTemplate property set on the selector. In the
 * default branch, selection also writes an image path into action items that lack one, so choosing
 * a template can change the item being read.
 */
using System;
using Windows.UI.Xaml;
using SyviDex.DataModel;
using Windows.UI.Xaml.Controls;

namespace SyviDex.Selector
{
    /// <summary>
    /// Picks the list-tile template for a ZendenexDataItem from its UIControl value, then its CType,
    /// then whether it has an image, subtitle or icon path; every named template is looked up in
    /// Application.Current.Resources, so a missing key yields null rather than an exception.
    /// </summary>
    class CItemTemplateSelector80 : DataTemplateSelector
    {
        /// <summary>
        /// Returned only from the default branch, for an item that is not an ActionItem and has a
        /// non-null Image. If it is never assigned, that case returns null.
        /// </summary>
        public DataTemplate DefaultTemplate { get; set; }

        private Random random = new Random();

        /// <summary>
        /// Every path through the switch ends in a return, so no section falls into the next and
        /// the first matching test decides. Because UIControl is read first, two items alike in
        /// every other field can still get different templates.
        /// </summary>
        protected override DataTemplate SelectTemplateCore(object item, DependencyObject container)
        {
            // The cast is unchecked: a non-ZendenexDataItem or null item makes the next line throw
            // NullReferenceException, so this selector must only be bound to lists of
            // ZendenexDataItem.
            var feedItem = item as ZendenexDataItem;
            int control = feedItem.UIControl;
            switch (control)
            {
                // For UIControl 0 or 5, each CType branch (1, 2, 3 or any other) runs the same
                // three tests, so CType does not change the result. HasImage true gives
                // Standard80ItemTemplate. Otherwise a non-empty Subtitle gives _NOIMG, and
                // otherwise _OnlyTitle. A Subtitle of only spaces counts as non-empty here, since
                // IsNullOrEmpty does not trim.
                case 0:
                case 5:
                    if (feedItem.CType == 1)
                    {
                        if (feedItem.HasImage)
                        { return Application.Current.Resources["Standard80ItemTemplate"] as DataTemplate; }
                        else
                        {
                            if (!string.IsNullOrEmpty(feedItem.Subtitle))
                            { return Application.Current.Resources["Standard80ItemTemplate_NOIMG"] as DataTemplate; }
                            else
                            { return Application.Current.Resources["Standard80ItemTemplate_OnlyTitle"] as DataTemplate; }
                        }
                    }
                    else if (feedItem.CType == 2)
                    {
                        if (feedItem.HasImage)
                        { return Application.Current.Resources["Standard80ItemTemplate"] as DataTemplate; }
                        else
                        {
                            if (!string.IsNullOrEmpty(feedItem.Subtitle))
                            { return Application.Current.Resources["Standard80ItemTemplate_NOIMG"] as DataTemplate; }
                            else
                            { return Application.Current.Resources["Standard80ItemTemplate_OnlyTitle"] as DataTemplate; }
                        }
                    }
                    else if (feedItem.CType == 3)
                    {
                        if (feedItem.HasImage)
                        { return Application.Current.Resources["Standard80ItemTemplate"] as DataTemplate; }
                        else
                        {
                            if (!string.IsNullOrEmpty(feedItem.Subtitle))
                            { return Application.Current.Resources["Standard80ItemTemplate_NOIMG"] as DataTemplate; }
                            else
                            { return Application.Current.Resources["Standard80ItemTemplate_OnlyTitle"] as DataTemplate; }
                        }
                    }
                    else
                    {
                        if (feedItem.HasImage)
                        { return Application.Current.Resources["Standard80ItemTemplate"] as DataTemplate; }
                        else
                        {
                            if (!string.IsNullOrEmpty(feedItem.Subtitle))
                            { return Application.Current.Resources["Standard80ItemTemplate_NOIMG"] as DataTemplate; }
                            else
                            { return Application.Current.Resources["Standard80ItemTemplate_OnlyTitle"] as DataTemplate; }
                        }
                    }
                // UIControl 1 or 3 follows exactly the same rules as 0 and 5. For example, CType 2
                // with HasImage false and Subtitle "News" yields Standard80ItemTemplate_NOIMG.
                case 1:
                case 3:
                    if (feedItem.CType == 1)
                    {
                        if (feedItem.HasImage)
                        { return Application.Current.Resources["Standard80ItemTemplate"] as DataTemplate; }
                        else
                        {
                            if (!string.IsNullOrEmpty(feedItem.Subtitle))
                            { return Application.Current.Resources["Standard80ItemTemplate_NOIMG"] as DataTemplate; }
                            else
                            { return Application.Current.Resources["Standard80ItemTemplate_OnlyTitle"] as DataTemplate; }
                        }
                    }
                    else if (feedItem.CType == 2)
                    {
                        if (feedItem.HasImage)
                        { return Application.Current.Resources["Standard80ItemTemplate"] as DataTemplate; }
                        else
                        {
                            if (!string.IsNullOrEmpty(feedItem.Subtitle))
                            { return Application.Current.Resources["Standard80ItemTemplate_NOIMG"] as DataTemplate; }
                            else
                            { return Application.Current.Resources["Standard80ItemTemplate_OnlyTitle"] as DataTemplate; }
                        }
                    }
                    else if (feedItem.CType == 3)
                    {
                        if (feedItem.HasImage)
                        { return Application.Current.Resources["Standard80ItemTemplate"] as DataTemplate; }
                        else
                        {
                            if (!string.IsNullOrEmpty(feedItem.Subtitle))
                            { return Application.Current.Resources["Standard80ItemTemplate_NOIMG"] as DataTemplate; }
                            else
                            { return Application.Current.Resources["Standard80ItemTemplate_OnlyTitle"] as DataTemplate; }
                        }
                    }
                    else
                    {
                        if (feedItem.HasImage)
                        { return Application.Current.Resources["Standard80ItemTemplate"] as DataTemplate; }
                        else
                        {
                            if (!string.IsNullOrEmpty(feedItem.Subtitle))
                            { return Application.Current.Resources["Standard80ItemTemplate_NOIMG"] as DataTemplate; }
                            else
                            { return Application.Current.Resources["Standard80ItemTemplate_OnlyTitle"] as DataTemplate; }
                        }
                    }
                // UIControl 4 skips the CType test and applies the same order directly: image
                // first, then non-empty subtitle, then title only.
                case 4:
                    if (feedItem.HasImage)
                    { return Application.Current.Resources["Standard80ItemTemplate"] as DataTemplate; }
                    else
                    {
                        if (!string.IsNullOrEmpty(feedItem.Subtitle))
                        { return Application.Current.Resources["Standard80ItemTemplate_NOIMG"] as DataTemplate; }
                        else
                        { return Application.Current.Resources["Standard80ItemTemplate_OnlyTitle"] as DataTemplate; }
                    }
                // UIControl 6 always gets the title-only template, even when the item has an image
                // or a subtitle.
                case 6:
                    return Application.Current.Resources["Standard80ItemTemplate_OnlyTitle"] as DataTemplate;
                default:
                    // Any other UIControl value, including negatives, lands here. feedItem.Item
                    // must be non-null, or GetType throws. The exact-type comparison means a
                    // subclass of ActionItem or LItem does not match this test or the LItem test
                    // below.
                    if (feedItem.Item.GetType() == typeof(ActionItem))
                    {
                        if (feedItem.Image == null)
                        {
                            feedItem.SetImage("ms-appx:///Assets/Action" + ((ActionItem)feedItem.Item).ActionID + ".png");
                        }
                        return Application.Current.Resources["Standard80ItemTemplate"] as DataTemplate;
                    }

                    // Only items that are not ActionItem reach this test, because the action check
                    // above returns first. So an action item with an image gets
                    // Standard80ItemTemplate, never DefaultTemplate.
                    if (feedItem.Image != null)
                    {
                        return this.DefaultTemplate;
                    }
                    else
                    {
                        // An icon path counts as present whenever it is neither null nor empty, so
                        // a path made only of spaces still selects the full
                        // Standard80ItemTemplate.
                        if (feedItem.IconImagePath != "" && feedItem.IconImagePath != null)
                        {
                            return Application.Current.Resources["Standard80ItemTemplate"] as DataTemplate;
                        }

                        // From here on the item has no Image and no icon path. An item whose Item
                        // is exactly LItem gets the _LItem template.
                        if (feedItem.Item.GetType() == typeof(LItem))
                        {
                            return Application.Current.Resources["Standard80ItemTemplate_LItem"] as DataTemplate;
                        }
                        else
                        {
                            // Unlike the IsNullOrEmpty tests above, this test trims the subtitle.
                            // Both of its outcomes return the same _LItem template, so in this
                            // branch every item without image or icon path gets _LItem whatever
                            // its Subtitle holds.
                            if (feedItem.Subtitle == null || feedItem.Subtitle.Trim() == "")
                            {
                                return Application.Current.Resources["Standard80ItemTemplate_LItem"] as DataTemplate;
                            }
                            else
                            {
                                return Application.Current.Resources["Standard80ItemTemplate_LItem"] as DataTemplate;
                            }
                        }                        
                    }
            }
        }

    }
}
