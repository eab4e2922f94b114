using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// This boolean converter always returns a string.  Is used for determining an error with a
    /// separation rule name and whether or not the OK button should be disabled.  True argument means that the OK button should remain live and false
    /// means that it should be disabled.
    /// </summary>
    public sealed class BoolToSeparationRuleDuplicateNameErrorConverter : IValueConverter
    {
        /// <summary>
        /// Value converter function.
        /// </summary>
        /// <param name="value">The false value would indicate that an item with the same name already exists</param>
        /// <param name="targetType">The target type that they supplied in the XAML file</param>
        /// <param name="parameter">The parameter passed in from the XAML file</param>
        /// <param name="culture">The supplied culture for the property</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            string _returnValue = string.Empty;
            
            // A null or non-bool value throws here. Only false produces the message; true produces
            // an empty string.
            if (!(bool)value)
            {
                _returnValue = "Duplicate or Empty Separation Rule name entered! Please enter another name!";
            }
            return _returnValue;
        }
        /// <summary>
        /// Value converter function that converts back an error message
        /// </summary>
        /// <param name="value">The message that is returned from the xaml</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            bool _returnValue = false;
            
            // The reverse mapping: an empty or null message means the name is valid (true), and
            // any text means invalid (false).
            if (string.IsNullOrEmpty((string)value))
            {
                _returnValue = true;
            }
            return _returnValue;
        }
    }
}
