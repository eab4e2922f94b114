namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Contains IAbortable extension methods.
    /// </summary>
    public static class AbortableExtensions
    {
        /// <summary>
        /// True when the operation reports a way to stop it: neither None (nothing to stop, or a
        /// stop already requested) nor NotAbortable.
        /// </summary>
        public static bool CanAbort(this IAbortable abortable)
        {
            var method = abortable.AbortMethod;
            return method != AbortMethod.None && method != AbortMethod.NotAbortable;
        }
    }
}
