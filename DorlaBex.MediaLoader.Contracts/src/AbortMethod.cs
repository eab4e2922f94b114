namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// How a running operation can be stopped.
    /// </summary>
    public enum AbortMethod
    {
        None = 0,

        NotAbortable = 1,

        Immediate = 2,

        Mandatory = Immediate,

        Graceful = 3,

        Grace = Graceful,

        /// <summary>Stops after the grace period.</summary>
        Optional = Graceful,

        Cancel = 4,

        SemiAbortable = 5,

        HardAbortable = 6,

        Hard = 7
    }
}
