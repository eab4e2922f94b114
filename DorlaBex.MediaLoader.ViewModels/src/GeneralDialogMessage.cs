/*
 * An immutable message carrying dialog text, a log level and the visibility of a Cancel button,
 * all fixed once by the constructors.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class GeneralDialogMessage
    {
        public string Message { get; private set; }

        public LogLevel LogLevelEntry { get; private set; }

        public Visibility CancelVisibility { get; private set; }
        
        /// <summary>
        /// A warning without a Cancel button.
        /// </summary>
        public GeneralDialogMessage(string message)
            : this(message, LogLevel.Warning, Visibility.Collapsed) { }

        /// <summary>
        /// Stores the values as given, with no null or range checks; the single-argument
        /// constructor routes here with Warning and Collapsed.
        /// </summary>
        public GeneralDialogMessage(
            string message,
            LogLevel logLevel,
            Visibility cancelVisibility
            )
        {
            this.Message = message;
            this.LogLevelEntry = logLevel;
            this.CancelVisibility = cancelVisibility;
        }
    }
}
