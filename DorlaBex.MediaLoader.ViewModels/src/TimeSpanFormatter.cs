/*
 * Builds invariant-culture text for playtimes, item counts and durations. The status methods
 * compose FormatPlaytime output. FormatDuration rounds to tenths of a second through the two
 * helpers at the end, carrying into the next second when the tenths would reach ten.
 */
using System;
using System.Globalization;
using System.Text;

namespace DorlaBex.MediaLoader.ViewModels
{
    public static class TimeSpanFormatter
    {
        public static string FormatPlaytime(TimeSpan playtime, bool hasUnknownValues)
        {
            StringBuilder sb = new StringBuilder();

            // Days are shown only when positive. 1 day, 2 h, 3 min and 4 s gives "1d 2:03:04".
            if (playtime.Days > 0)
            {
                sb.Append(playtime.Days.ToString(CultureInfo.InvariantCulture));
                sb.Append("d ");
            }

            // Uses the hour, minute and second components, so milliseconds are truncated rather
            // than rounded.
            sb.Append(String.Format(CultureInfo.InvariantCulture, "{0:0}:{1:00}:{2:00}", playtime.Hours, playtime.Minutes, playtime.Seconds));

            if (hasUnknownValues)
            {
                // The "+??" suffix marks the total as a lower bound when some values are unknown.
                sb.Append("+??");
            }

            return sb.ToString();
        }

        public static string FormatStatus(TimeSpan playtime, int count, bool hasUnknownValues)
        {
            StringBuilder sb = new StringBuilder();
            // For example, 12 items and 45 min 10 s gives "12 items (0:45:10)".
            sb.Append(count.ToString(CultureInfo.InvariantCulture));
            sb.Append(" items (");
            sb.Append(FormatPlaytime(playtime, hasUnknownValues));
            sb.Append(")");

            return sb.ToString();
        }

        public static string FormatSelectedStatus(TimeSpan selectedPlaytime, TimeSpan totalPlaytime, int selectedCount, int totalCount, bool selectedHasUnknownValues, bool totalHasUnknownValues)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(selectedCount.ToString(CultureInfo.InvariantCulture));
            sb.Append("/");
            sb.Append(totalCount.ToString(CultureInfo.InvariantCulture));
            // For example, "3/12 items selected (0:10:00/0:45:10+??)", where each side carries its
            // own unknown marker.
            sb.Append(" items selected (");
            sb.Append(FormatPlaytime(selectedPlaytime, selectedHasUnknownValues));
            sb.Append("/");
            sb.Append(FormatPlaytime(totalPlaytime, totalHasUnknownValues));
            sb.Append(")");

            return sb.ToString();
        }

        public static string FormatDuration(TimeSpan? duration)
        {
            if (duration.HasValue)
            {
                StringBuilder sb = new StringBuilder();

                // Tenths that would round up to a full second are carried instead. For 1:59.960,
                // 40 ms is added to give 2:00.000, which prints as "2:00.0".
                if (RoundToNearest100(duration.Value.Milliseconds) >= 1000)
                {
                    duration = duration.Value.Add(TimeSpan.FromMilliseconds(1000 - duration.Value.Milliseconds));
                }

                // TotalHours folds days into the hour count, so 1 day 2 hours is printed as
                // "26:...".
                int hourCount = (int)Math.Truncate(duration.Value.TotalHours);

                if (hourCount > 0)
                {
                    sb.Append(String.Format(CultureInfo.InvariantCulture, "{0}:{1:00}:{2:00}.{3}", hourCount, duration.Value.Minutes, duration.Value.Seconds, FormatMilliseconds(duration.Value.Milliseconds)));
                }
                else
                {
                    // Under one hour, minutes are not padded. For example, 3 min 7.34 s gives
                    // "3:07.3".
                    sb.Append(String.Format(CultureInfo.InvariantCulture, "{0}:{1:00}.{2}", duration.Value.Minutes, duration.Value.Seconds, FormatMilliseconds(duration.Value.Milliseconds)));
                }

                return sb.ToString();
            }
            else
            {
                // A missing duration is shown as "??:??".
                return "??:??";
            }
        }

        private static int FormatMilliseconds(int milliseconds)
        {
            if (milliseconds > 999)
            {
                throw new ArgumentOutOfRangeException("milliseconds", "can not be more than 999.");
            }

            // Reduces to a single tenths digit. For example, 340 rounds to 300 and prints 3, while
            // 40 rounds to 0 and prints 0.
            milliseconds = RoundToNearest100(milliseconds);

            if (milliseconds >= 100)
            {
                milliseconds = milliseconds / 100;
            }

            if (milliseconds >= 10)
            {
                milliseconds = milliseconds / 10;
            }

            if (milliseconds < 0)
            {
                // Negative input, as from a negative duration, yields 0.
                milliseconds = 0;
            }

            return milliseconds;
        }

        public static int RoundToNearest100(int number)
        {
            // Math.Round rounds exact halves to even: 250 gives 200, 350 gives 400, and 950 gives
            // 1000.
            return (int)(Math.Round((number / 100.0)) * 100);
        }
    }
}
