/*
 * Shows an element when its bound value is non-null and collapses it otherwise, in one direction
 * only.
 */
namespace DorlaBex.MediaLoader.Presentation
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Null to Visibility Converter
    /// </summary>
    public sealed class NullToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Convert Method
        /// </summary>
        /// <returns>visibility</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var result = Visibility.Collapsed;

            // The target-type check runs before the null test, so a binding to a non-Visibility
            // property throws even when the value is null.
            if (targetType != typeof(Visibility))
            {
                throw new InvalidOperationException("Converter can only convert to value of type Visibility.");
            }

            // Any non-null value counts as present, including an empty string or zero. Null gives
            // Collapsed rather than Hidden, so the element also gives up its layout space.
            if (value != null)
            {
                result = Visibility.Visible;
            }

            return result;
        }

        /// <summary>
        /// ConvertBack Method
        /// </summary>
        /// <returns>object</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
