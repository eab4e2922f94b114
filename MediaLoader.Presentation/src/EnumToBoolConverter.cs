namespace DorlaBex.MediaLoader.Presentation
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;

    /// <summary>
    /// Enum to bool converter.
    /// </summary>
    public class EnumToBoolConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// The convert.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="targetType">
        /// The target type.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// Converted Object
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result = false;
            if (parameter != null)
            {
                // The parameter may list several names separated by '|', for example
                // "Daily|Weekly"; the result is true when the value matches any one of them,
                // ignoring case.
                string[] options = parameter.ToString().Split('|');
                foreach (string option in options)
                {
                    // Both sides are compared as upper-case invariant strings, so the match does
                    // not depend on the user's culture; a null value throws here.
                    if (option != null && option.ToString().ToUpper(CultureInfo.InvariantCulture) == value.ToString().ToUpper(CultureInfo.InvariantCulture))
                    {
                        result = true;
                        break;
                    }
                }

                return result;
            }

            // With no parameter the checkbox or radio button always shows unchecked.
            return false;
        }

        /// <summary>
        /// The convert back.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="targetType">
        /// The target type.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// Converted back object
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object output = null;
            // Unchecking returns null, so only the checked state writes a value back to the
            // source.
            if ((bool)value)
            {
                // Only the first name in the list is written back, so a parameter such as
                // "Daily|Weekly" always sets Daily when checked.
                output = Enum.Parse(targetType, parameter.ToString().Split('|').First(), true);
            }

            return output;
        }

        #endregion
    }
}
