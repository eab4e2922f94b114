/*
 * Status-message progress that raises an event with extended change arguments.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface INotifiableProgressExtended : IProgressExtended
    {
        event EventHandler<ProgressChangedExtendedEventArgs> ProgressChanged;
    }
}
