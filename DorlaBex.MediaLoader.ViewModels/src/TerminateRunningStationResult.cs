namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>Result status of the site viewer terminate operation</summary>
    public enum TerminateRunningStationResult
    {
        /// <summary>Site viewer finished any on going operations.</summary>
        RunningOperationsCompleted = 0, 

        /// <summary>Operations were cancelled.</summary>
        AbortedRunningOperations = 1, 

        /// <summary>Operations need to return back to its starting point.</summary>
        ReturnToStation = 2
    }
}
