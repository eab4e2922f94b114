/*
 * Adapts a shared setting to an int by handing three static functions to the base converter:
 * format with the current culture, parse with the current culture, and plain equality.
 */
using System.Globalization;
using MediaLoader.Model;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class IntTypedSharedSetting : TypedSharedSettingConverter<int>
    {
        public IntTypedSharedSetting(SharedSetting setting) : base(setting, ConvertTo, ConvertFrom, EqualCheck) { }

        private static string ConvertTo(int value)
        {
            return value.ToString(CultureInfo.CurrentCulture);
        }

        private static int ConvertFrom(string value)
        {
            // int.Parse throws on text that is not a valid integer in the current culture's
            // format.
            return int.Parse(value, CultureInfo.CurrentCulture);
        }

        private static bool EqualCheck(int val1, int val2)
        {
            return (val1 == val2);
        }
    }
}
