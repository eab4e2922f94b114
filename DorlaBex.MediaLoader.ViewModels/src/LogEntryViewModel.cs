/*
 * Read-only view model that forwards each property to the wrapped ILogEntry on every read, so it
 * reflects the entry's current values. Only this assembly can construct one.
 */
using System;
using GalaSoft.MvvmLight;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class LogEntryViewModel : ViewModelBase
    {
        private ILogEntry logEntry;

        public string Message { get { return logEntry.Message; } }
        public LogLevel LogEntryLevel { get { return logEntry.LogEntryLevel; } }
        public Exception EntryException { get { return logEntry.EntryException; } }
        public DateTime LoggedDate { get { return logEntry.LoggedDate; } }
        public Source LogSource { get { return logEntry.LogSource; } }

        internal LogEntryViewModel(ILogEntry logEntry)
        {
            this.logEntry = logEntry;
        }

        /// <summary>
        /// Returns fixed text rather than the entry's message.
        /// </summary>
        public override string ToString()
        {
            return "Log Entry Item";
        }
    }
}
