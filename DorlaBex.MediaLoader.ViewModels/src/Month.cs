namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// The months, numbered as the calendar numbers them.
    /// </summary>
    public enum Month
    {
        January = 1,
        February,
        March,
        April,
        May,
        June,
        July,
        August,
        September,
        October,
        November,
        December
    }
}
