/*
 * Binding converter for WindowState that keeps the window from being bound into the minimized
 * state.
 */
namespace DorlaBex.MediaLoader.Presentation
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    public class WindowStateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a WindowState target is accepted, in both directions; any other target type
            // throws InvalidOperationException.
            if (targetType != typeof(WindowState))
            {
                throw new InvalidOperationException("The target must be a WindowState");
            }

            WindowState state = (WindowState)value;
            // Minimized becomes Normal, while Normal and Maximized pass through unchanged.
            if (state == WindowState.Minimized)
            {
                state = WindowState.Normal;
            }

            return state;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(WindowState))
            {
                throw new InvalidOperationException("The target must be a WindowState");
            }

            // Back-conversion returns the value as is, so Minimized is passed back unchanged.
            return (WindowState)value;
        }
    }
}
