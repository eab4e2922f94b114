using System;
using System.Windows.Data;
using System.Globalization;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Converter for prepending or pre-pending text to a string based on the objects passed in as values and parameters
    /// </summary>
    public class StringPrependConstantConverter : IValueConverter
    {
        /// <summary>
        /// Converts the parameter string and the value string into a concatenated string with a space
        /// holding them together.
        /// </summary>
        /// <param name="value">The value string that will immediately follow the parameter string</param>
        /// <param name="targetType">The System.Type of the target property of the binding</param>
        /// <param name="parameter">The string that will be prepended before the value string</param>
        /// <param name="culture">The CultureInfo</param>
        /// <returns>Returns the concatenated and glued string conversion of the supplied inputs</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        { 
			// Output is "parameter value" with one space between them, for example "Task: Load"
			// from parameter "Task:" and value "Load". A null parameter or value throws, so the
			// binding needs both set.
			return string.Format("{0} {1}", parameter.ToString(), value.ToString());
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
