using System;
using Windows.UI.Xaml.Data;

namespace SyviDex.Controls.HubTileControl
{
    /// <summary>
    ///   Replace the new line character with spaces, used for Binding.Converter.
    /// </summary>
    class MultipleToSingleLineStringConverter : IValueConverter
    {
        /// <summary>
        ///   Replace the new line character with spaces.
        /// </summary>
        /// <param name = "value">The text value.</param>
        /// <param name = "targetType">The type of the target property, as a type reference (System.Type for Microsoft.NET, a TypeName helper struct for Visual C++ component extensions (C++/CX)).</param>
        /// <param name = "parameter">Optional parameter.</param>
        /// <param name = "language">The language of the conversion.</param>
        /// <returns>The text value with new line characters replaced with spaces.</returns>
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // Throws if value is null or not a string. Only the platform newline is matched, so
            // "a\r\nb" becomes "a b" on Windows, while a lone "\n" is left in place.
            return ((string)value).Replace(Environment.NewLine, " ");
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotSupportedException();
        }
    }
}
