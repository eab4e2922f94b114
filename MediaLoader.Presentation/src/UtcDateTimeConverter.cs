namespace DorlaBex.MediaLoader.Presentation
{
    using System;

    /// <summary>
    /// Dates are kept in UTC and shown in the local time zone; these turn one into the other.
    /// </summary>
    internal static class UtcDateTimeConverter
    {
        /// <summary>
        /// A value of unspecified kind is taken to be UTC, as stored dates come back that way.
        /// </summary>
        public static DateTime ConvertToLocalTime(DateTime utcDate)
        {
            if (utcDate.Kind == DateTimeKind.Unspecified)
            {
                utcDate = DateTime.SpecifyKind(utcDate, DateTimeKind.Utc);
            }

            return utcDate.ToLocalTime();
        }

        /// <summary>
        /// A value of unspecified kind is taken to be local time, as entered by the user.
        /// </summary>
        public static DateTime ConvertToUniversalTime(DateTime localDate)
        {
            if (localDate.Kind == DateTimeKind.Unspecified)
            {
                localDate = DateTime.SpecifyKind(localDate, DateTimeKind.Local);
            }

            return localDate.ToUniversalTime();
        }
    }
}
