using System;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Stores an id setting, such as the active playblock, as the Guid's text.
    /// </summary>
    internal sealed class GuidTypedSharedSetting : TypedSharedSettingConverter<Guid>
    {
        public GuidTypedSharedSetting(SharedSetting setting) : base(setting, ConvertTo, ConvertFrom, EqualCheck) { }

        private static string ConvertTo(Guid value)
        {
            return value.ToString();
        }

        private static Guid ConvertFrom(string value)
        {
            // Throws FormatException if the stored text is not a Guid.
            return Guid.Parse(value);
        }

        private static bool EqualCheck(Guid val1, Guid val2)
        {
            return (val1 == val2);
        }
    }
}
