using MediaLoader.Model;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Stores a yes/no setting as "True" or "False", the text the station's default settings use.
    /// </summary>
    internal sealed class BoolTypedSharedSetting : TypedSharedSettingConverter<bool>
    {
        public BoolTypedSharedSetting(SharedSetting setting) : base(setting, ConvertTo, ConvertFrom, EqualCheck) { }

        private static string ConvertTo(bool value)
        {
            return value.ToString();
        }

        private static bool ConvertFrom(string value)
        {
            // Matches "True" and "False" without regard to case; other text throws FormatException.
            return bool.Parse(value);
        }

        private static bool EqualCheck(bool val1, bool val2)
        {
            return (val1 == val2);
        }
    }
}
