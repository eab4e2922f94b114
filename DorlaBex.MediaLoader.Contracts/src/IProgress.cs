/*
 * Progress state: a value against a maximum, plus indeterminate and done flags.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IProgress
    {
        int Value { get; }
        int Maximum { get; }
        bool IsIndeterminate { get; }
        bool IsDone { get; }
    }
}
