using System;
using log4net.Core;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>Implementation of <see cref="ILogEntry" />, it wraps a <see cref="LoggingEvent" />.</summary>
    internal class LogEntry : ILogEntry
    {
        /// <summary>Initializes a new instance of the <see cref="LogEntry" /> class.</summary>
        /// <param name="loggingEvent"> Underlaying log event info holding the log entry data. </param>
        internal LogEntry(LoggingEvent loggingEvent)
        {
            Message = loggingEvent.RenderedMessage;
            EntryException = loggingEvent.ExceptionObject;
            LoggedDate = loggingEvent.TimeStamp;
            // Level is mapped after the other fields; the source is fixed to Client for log4net
            // events and Server for server entries.
            SetLogEntryLevel(loggingEvent);
            LogSource = Source.Client;
        }

        /// <summary>Initializes a new instance of the <see cref="LogEntry" /> class.</summary>
        /// <param name="serverLogEntry"> Underlaying log entry data object. </param>
        internal LogEntry(IServerLogEntryReadOnly serverLogEntry)
        {
            Message = serverLogEntry.Message;
            EntryException = serverLogEntry.EntryException;
            LoggedDate = serverLogEntry.LoggedDate;
            LogEntryLevel = serverLogEntry.LogEntryLevel;
            LogSource = Source.Server;
        }

        /// <summary> Gets the log entry message. </summary>
        public string Message { get; private set; }

        /// <summary> Gets the log entry level, like: Debug, Error, Fatal and so on. </summary>
        public DorlaBex.MediaLoader.Contracts.LogLevel LogEntryLevel { get; private set; }

        /// <summary> Gets the exception associated with the log entry, it can be null. </summary>
        public Exception EntryException { get; private set; }

        /// <summary> Gets date for log. </summary>
        public DateTime LoggedDate { get; private set; }

        /// <summary>Gets the log source machine.</summary>
        public Source LogSource { get; private set; }

        /// <summary>Sets the LogEntryLevel from the loggingEvent</summary>
        /// <param name="loggingEvent">the event containing the logging level</param>
        private void SetLogEntryLevel(LoggingEvent loggingEvent)
        {

            // Only these five log4net levels are mapped; any other level, such as Trace or Notice,
            // leaves LogEntryLevel at its default value.
            if (loggingEvent.Level == Level.Fatal)
            {
                LogEntryLevel = LogLevel.Fatal;
                return;
            }
            if (loggingEvent.Level == Level.Error)
            {
                LogEntryLevel = LogLevel.Error;
                return;
            }
            if (loggingEvent.Level == Level.Warn)
            {
                LogEntryLevel = LogLevel.Warning;
                return;
            }
            if (loggingEvent.Level == Level.Info)
            {
                LogEntryLevel = LogLevel.Info;
                return;
            }
            if (loggingEvent.Level == Level.Debug)
            {
                LogEntryLevel = LogLevel.Debug;
                return;
            }

        }
    }
}
