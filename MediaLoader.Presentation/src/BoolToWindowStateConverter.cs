namespace DorlaBex.MediaLoader.Presentation
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using Xceed.Wpf.Toolkit;

    /// <summary>
    /// Opens a child window while the view model's visibility flag is true and closes it when the
    /// flag is false; closing the window sets the flag back to false.
    /// </summary>
    public sealed class BoolToWindowStateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? WindowState.Open : WindowState.Closed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is WindowState && (WindowState)value == WindowState.Open;
        }
    }
}
