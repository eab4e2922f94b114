/*
 * Turns a packed 32-bit integer into a solid brush, reading alpha, red, green and blue from its
 * bytes, high to low. Any other value gets the system control text brush, and ConvertBack is not
 * supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Extracts the color from an integer representing an event display color.
    /// </summary>
    public class ScheduledEventDisplayColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is int?)
            {
                // Each byte cast keeps only the low eight bits after the shift, so 0x80FF0000
                // gives alpha 0x80, red 0xFF, green 0 and blue 0 despite sign extension.
                byte alpha = (byte)((int?)((int?)value >> 24));
                byte red = (byte)((int?)((int?)value >> 16));
                byte green = (byte)((int?)((int?)value >> 8));
                byte blue = (byte)((int?)value);

                Color color = Color.FromArgb(alpha, red, green, blue);
                return new SolidColorBrush(color);
            }
            else
            {
                return SystemColors.ControlTextBrush;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
