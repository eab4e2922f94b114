using System;
using System.Windows;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// One state of the program (signed out, choosing a station, managing a station) with the
    /// view the main window shows for it.
    /// </summary>
    public interface IApplicationState : IDisposable
    {
        DependencyObject Content { get; }

        /// <summary>
        /// Asks the state to end the program, e.g. when the main window closes.
        /// </summary>
        void RequestTerminateApplication();
    }
}
