/*
 * Maps a validity flag to a validation message for binding. False gives the duplicate-or-empty
 * warning and true gives an empty string; in the reverse direction, empty or null text means
 * valid.
 */
namespace DorlaBex.MediaLoader.Presentation
{
    using System;
    using System.Windows.Data;

    /// <summary>
    /// Bool to Task Duplicate Description Error Converter
    /// </summary>
    public sealed class BoolToTaskDuplicateDescriptionErrorConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Convert Method
        /// </summary>
        /// <returns>error message</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var result = string.Empty;

            // The value must be a boxed bool, or the unboxing cast throws.
            if (!(bool)value)
            {
                result = "Duplicate or empty task description entered! Please enter another description!";
            }

            return result;
        }

        /// <summary>
        /// ConvertBack Method
        /// </summary>
        /// <returns>bool value</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var result = false;

            // This pairs with Convert: the empty string for true maps back to true, and any other
            // text, including the warning itself, maps to false.
            if (string.IsNullOrEmpty((string)value))
            {
                result = true;
            }

            return result;
        }
        #endregion
    }
}
