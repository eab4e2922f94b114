/*
 * IProgress plus a ProgressChanged event for observers.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface INotifiableProgress: IProgress
    {
        event EventHandler<ProgressChangedEventArgs> ProgressChanged;
    }
}
