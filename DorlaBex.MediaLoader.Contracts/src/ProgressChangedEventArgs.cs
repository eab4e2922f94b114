/*
 * Holds a progress snapshot (value, maximum, indeterminate and done flags) in properties set only
 * by the constructor, so handlers read the state as raised.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// The state of an <see cref="IProgress"/> when it changed.
    /// </summary>
    public class ProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Values are stored as given; nothing checks that value lies between zero and maximum.
        /// </summary>
        public ProgressChangedEventArgs(int value, int maximum, bool isIndeterminate, bool isDone)
        {
            Value = value;
            Maximum = maximum;
            IsIndeterminate = isIndeterminate;
            IsDone = isDone;
        }

        public int Value { get; private set; }

        public int Maximum { get; private set; }

        public bool IsIndeterminate { get; private set; }

        public bool IsDone { get; private set; }
    }
}
