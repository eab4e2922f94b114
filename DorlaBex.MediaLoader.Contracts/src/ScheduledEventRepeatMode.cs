namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// How a scheduled event repeats. The short names used by the editors stand for the modes the period search knows.
    /// </summary>
    public enum ScheduledEventRepeatMode
    {
        Undefined = 0,

        Single = 1,

        /// <summary>A one-time event.</summary>
        None = Single,

        OnlyOnce = Single,

        RepeatingWeekly = 2,

        Weekly = RepeatingWeekly,

        RepeatingCustom = 3,

        /// <summary>Repeats on the chosen days.</summary>
        UseGroup = RepeatingCustom,

        RepeatingMonthlyDay = 4,

        RepeatingMonthlyWeek = 5,

        RepeatingMonthlyFromEnd = 6,

        /// <summary>Repeats on the last day of each month.</summary>
        Monthly = RepeatingMonthlyFromEnd,

        Month = RepeatingMonthlyFromEnd,

        Hourly = 7
    }
}
