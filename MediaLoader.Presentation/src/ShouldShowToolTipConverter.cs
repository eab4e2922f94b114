/*
 * Turns any bound value into a bool: false for null or an empty ToString result, true otherwise,
 * including whitespace-only text.
 */
namespace DorlaBex.MediaLoader.Presentation
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class ShouldShowToolTipConverter : IValueConverter
    {
        public object Convert(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return false;
            }

            return true;
        }

        public object ConvertBack(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotSupportedException();
        }
    }
}
