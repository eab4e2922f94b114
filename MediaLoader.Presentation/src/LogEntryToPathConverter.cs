using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Shapes;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Converter that converts a log entry image name to the path image that we should display on the log entry.
    /// Works together with path resources in the application's resource dictionaries.
    /// </summary>
    public class LogEntryToPathConverter : IValueConverter
    {
        /// <summary>
        /// Converts a log entry image name to the Path object that the WPF will show...
        /// </summary>
        /// <param name="value">The image name that is parsed in from the asset naming conventions</param>
        /// <param name="targetType">The System.Type to convert the value to (Shape)</param>
        /// <param name="parameter">no parameter passed in</param>
        /// <param name="culture">The cutlure that is defined in the .xaml</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Path returnValue = null;

        	if (value != null)
            {
                // The comparison ignores case, so "warn", "Warn" and "WARN" all pick the same
                // icon.
                switch ((value.ToString()).ToUpperInvariant())
                {
                    // Several names share one resource: fatal and error use one icon, warn and
                    // warning another, and everything else listed uses a third. Unknown names give
                    // null and show no icon.
                    case "APPLICATION":
                        // FindResource throws when the key is missing, and the cast throws if the
                        // resource is not a Path.
                        returnValue = (Path)Application.Current.FindResource("Interface_55");
                        break;
                    case "ASTERISK":
                        returnValue = (Path)Application.Current.FindResource("Interface_55");
                        break;
                    case "FATAL":
                        returnValue = (Path)Application.Current.FindResource("Interface_61");
                        break;
                    case "ERROR":
                        returnValue = (Path)Application.Current.FindResource("Interface_61");
                        break;
                    case "EXCLAMATION":
                        returnValue = (Path)Application.Current.FindResource("Interface_55");
                        break;
                    case "HAND":
                        returnValue = (Path)Application.Current.FindResource("Interface_55");
                        break;
                    case "INFO":
                        returnValue = (Path)Application.Current.FindResource("Interface_55");
                        break;
                    case "INFORMATION":
                        returnValue = (Path)Application.Current.FindResource("Interface_55");
                        break;
                    case "QUESTION":
                        returnValue = (Path)Application.Current.FindResource("Interface_55");
                        break;
                    case "SHIELD":
                        returnValue = (Path)Application.Current.FindResource("Interface_55");
                        break;
                    case "WARN":
                        returnValue = (Path)Application.Current.FindResource("Interface_59");
                        break;
                    case "WARNING":
                        returnValue = (Path)Application.Current.FindResource("Interface_59");
                        break;
                    case "WINLOGO":
                        returnValue = (Path)Application.Current.FindResource("Interface_55");
                        break;
                    default:
                        returnValue = null;
                        break;
                }
        	}

            return returnValue;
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
