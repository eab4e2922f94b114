using System;
using System.Collections.Generic;

namespace DorlaBex.Callezo.Core
{
    /// <summary>
    /// Exposes the functionality contained within Callezo TTS - Core.
    /// </summary>
    public interface ICallezoApplication
    {
        /// <summary>
        /// The path to the icon displayed when the application is in tray.
        /// </summary>
        string TrayIconPath { get; set; }

        /// <summary>
        /// Text to display when application is minimized to tray.
        /// </summary>
        string MinimizedText { get; set; }

		/// <summary>
		/// An event raised when the application is closed.
		/// </summary>
		event EventHandler Closed;

        /// <summary>
        /// Registers commands available through the context menu of the tray icon.
        /// </summary>
        void RegisterTrayCommands(IEnumerable<ITrayCommand> commands);

        /// <summary>
        /// Registers modules needed to be started within the application session
        /// through <see cref="IStartable.StartModule"/>.
        /// </summary>
        void RegisterStartables(IEnumerable<IStartable> startables);

        /// <summary>
        /// Registers modules needed to be stopped within the application session
        /// through <see cref="IStopable.StopModule"/>.
        /// </summary>
        void RegisterStopables(IEnumerable<IStopable> stopables);

        /// <summary>
        /// Registers behaviors related to a <see cref="System.Windows.Forms.Form"/> 
        /// (e.g. Minimize, Restore, Prepare to close, etc).
        /// </summary>
        void RegisterFormBehaviors(IEnumerable<IFormBehavior> formBehaviors);

        /// <summary>
        /// Attempts to minimize the application to tray.
        /// </summary>
        void MinimizeToTray();

        /// <summary>
        /// Attempts to restore the application to its normal state.
        /// </summary>
        void Restore();

        /// <summary>
        /// Invokes start callback methods.
        /// </summary>
        void Start();

        /// <summary>
        /// Attempts to close the application.
        /// </summary>
        /// <returns>true if the application can close, otherwise false.</returns>
        bool Close();
    }
}
