namespace DorlaBex.MediaLoader.Presentation
{
    using System;
    using System.Windows.Data;

    /// <summary>
    /// DateConvertor
    /// </summary>
    internal class DateConvertor : IValueConverter
    {
        /// To Presentation Tier via UserControl
        /// <summary>
        /// The conversion.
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
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string dateTimeString = string.Empty;
            // The cast throws when the bound value is null or not a DateTime, so the source must
            // always supply a DateTime.
            DateTime date = (DateTime)value;

            // Convert it from UTC For presentation
            date = UtcDateTimeConverter.ConvertToLocalTime(date);
            // The pattern comes from the binding culture while the formatting culture is
            // CurrentCulture, so the two cultures can differ.
            dateTimeString = date.ToString(culture.DateTimeFormat.ShortDatePattern, System.Globalization.CultureInfo.CurrentCulture);

            return dateTimeString;
        }

        /// From Presentation Tier to Business Tier via UserControl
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
        /// Converted Back Object
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DateTime date;
            // A null value throws here before any parsing happens.
            string valueString = value.ToString();

            // Text that does not parse becomes DateTime.MinValue instead of raising a binding
            // error, so a bad entry is stored as that minimum date.
            if (!DateTime.TryParse(valueString, out date))
            {
                date = DateTime.MinValue;
            }

            return UtcDateTimeConverter.ConvertToUniversalTime(date);
        }
    }
}
