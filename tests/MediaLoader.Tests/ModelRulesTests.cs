/*
 * Calls ScheduledEventEditable.EnforceRequirements on events filled through their setters and
 * AddDay, and asserts how it rewrites their fields for each repeat mode.
 */
using System;
using DorlaBex.MediaLoader.Core;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model;
using Xunit;

namespace MediaLoader.Tests
{
    public class ModelRulesTests
    {
        [Fact]
        public void HourlyEventKeepsMinutesAndGetsItsHourAndDay()
        {
            // Wednesday 6 March 2024, 14:30 UTC.
            var scheduledEvent = new ScheduledEventEditable
            {
                DateStart = new DateTime(2024, 3, 6, 14, 30, 0, DateTimeKind.Utc),
                DateEnd = new DateTime(2024, 3, 10, 0, 0, 0, DateTimeKind.Utc),
                RepeatMode = ScheduledEventRepeatMode.Hourly,
                RepeatInterval = TimeSpan.FromMinutes(1),
                DisplayDuration = TimeSpan.Zero
            };

            scheduledEvent.EnforceRequirements();

            // Hourly drops the hour and keeps the minutes: 14:30 becomes 00:30 on the same day,
            // and RepeatHoursList holds 0, not 14. DateTime equality compares ticks only, so the
            // expected value's unspecified Kind doesn't matter.
            Assert.Equal(new DateTime(2024, 3, 6, 0, 30, 0), scheduledEvent.DateStart);
            Assert.Equal(new[] { DayOfWeek.Wednesday }, scheduledEvent.RepeatDaysList.ToArray());
            Assert.Equal(new[] { 0 }, scheduledEvent.RepeatHoursList.ToArray());
            // The end becomes the following day at the start's minute less a second: midnight
            // turns into 00:29:59 one day later.
            Assert.Equal(new DateTime(2024, 3, 11, 0, 29, 59), scheduledEvent.DateEnd);
            // A one-minute interval comes back as five minutes, and a zero display duration as one
            // minute.
            Assert.Equal(TimeSpan.FromMinutes(5), scheduledEvent.RepeatInterval);
            Assert.Equal(TimeSpan.FromMinutes(1), scheduledEvent.DisplayDuration);
            Assert.Equal("UTC", scheduledEvent.TimeZone);
        }

        [Fact]
        public void WeeklyEventKeepsChosenDaysAndOneOffEventEndsAtItsStart()
        {
            var weekly = new ScheduledEventEditable
            {
                DateStart = new DateTime(2024, 3, 6, 9, 0, 0, DateTimeKind.Utc),
                RepeatMode = ScheduledEventRepeatMode.Weekly
            };
            weekly.AddDay(DayOfWeek.Monday);
            weekly.AddDay(DayOfWeek.Friday);
            var once = new ScheduledEventEditable
            {
                DateStart = new DateTime(2024, 3, 6, 9, 0, 0, DateTimeKind.Utc),
                DateEnd = new DateTime(2024, 4, 6, 9, 0, 0, DateTimeKind.Utc),
                RepeatMode = ScheduledEventRepeatMode.None
            };

            weekly.EnforceRequirements();
            once.EnforceRequirements();

            // Sorted first, as only the set of days is checked, not their order.
            Assert.Equal(new[] { DayOfWeek.Monday, DayOfWeek.Friday }, weekly.RepeatDaysList.OrderBy(x => x).ToArray());
            // Each day is stored as its DayOfWeek value plus one, between pipes: Monday (1) gives
            // 2 and Friday (5) gives 6.
            Assert.Equal("|2|6|", weekly.RepeatDays);
            Assert.Empty(weekly.RepeatHoursList);
            // With no repeat, the later end is pulled back to the start.
            Assert.Equal(once.DateStart, once.DateEnd);
        }
    }
}
