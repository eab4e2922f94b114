/*
 * Holds a start and end TimeSpan that only the constructor sets, with factories that build one
 * from whole seconds or whole minutes; nothing checks that start comes before end.
 */
using System;

namespace MediaLoader.Model.Defaults
{
    public class DurationRange
    {
        public DurationRange(TimeSpan start, TimeSpan end)
        {
            _start = start;
            _end = end;
        }

        private TimeSpan _start;
        public TimeSpan Start
        {
            get { return _start; }
        }

        private TimeSpan _end;
        public TimeSpan End
        {
            get { return _end; }
        }

        public static DurationRange FromSeconds(int start, int end)
        {
            return new DurationRange(TimeSpan.FromSeconds(start), TimeSpan.FromSeconds(end));
        }

        /// <summary>
        /// For example, FromMinutes(2, 5) gives a range from 00:02:00 to 00:05:00.
        /// </summary>
        public static DurationRange FromMinutes(int start, int end)
        {
            return new DurationRange(TimeSpan.FromMinutes(start), TimeSpan.FromMinutes(end));
        }
    }
}
