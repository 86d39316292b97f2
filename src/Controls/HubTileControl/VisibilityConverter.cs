/*
 * Turns a bool binding value into Visible or Collapsed, and the converter parameter acts as an
 * invert flag.
 */
#region Using directives

using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;

#endregion

namespace SyviDex.Controls.HubTileControl
{
    class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // XOR: value true with parameter false gives Visible, while value true with parameter
            // true gives Collapsed. Both values must be boxed bools, or the cast throws.
            if ((bool)value ^ (bool)parameter)
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotSupportedException();
        }
    }
}
