using System;
using log4net.Core;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
	/// <summary>
	/// LogEntry is an item to represent information for an individual entry in a log.
	/// </summary>
	internal sealed class LogEntry : ILogEntry
	{
		#region Public Properties

		/// <summary>
		/// Gets the LogMessage.
		/// </summary>
		/// <value>The message.</value>
		public string Message { get; private set; }

		/// <summary>
		/// Gets the Log Entry Level.
		/// </summary>
		/// <value>The Log Entry Level.</value>
		public LogLevel LogEntryLevel { get; private set; }

		/// <summary>
		/// Gets the Entry Exception.
		/// </summary>
		/// <value>The Entry Exception.</value>
		public Exception EntryException { get; private set; }

		/// <summary>
		/// Gets the date and time of when the log message was logged.
		/// </summary>
		/// <value>The date and time when the log message was logged.</value>
		public DateTime LoggedDate { get; private set; }
		
		/// <summary>
		/// Gets the Source of the entry.
		/// </summary>
		/// <value>The Source.</value>
		public Source LogSource { get; private set; }

		#endregion //Public Properties

		#region Constructor

		/// <summary>
		///    Initializes a new instance of the <see cref = "LogEntry" /> class.
		/// </summary>
		/// <param name = "loggingEvent">The logging event.</param>
		internal LogEntry(LoggingEvent loggingEvent)
		{
			Message = loggingEvent.RenderedMessage;
			EntryException = loggingEvent.ExceptionObject;
			// The client timestamp is converted to UTC. The server timestamp below is taken
			// exactly as the server gave it.
			LoggedDate = loggingEvent.TimeStamp.ToUniversalTime();

			// A log4net level outside these five, for example Trace or Notice, leaves
			// LogEntryLevel at the default value of LogLevel.
			SetLogEntryLevel(loggingEvent);
			// Entries built from log4net events are always marked as client entries. Entries built
			// from server records are marked as server entries.
			LogSource = Source.Client;
		}

		internal LogEntry(IServerLogEntryReadOnly serverLogEntry)
		{
			Message = serverLogEntry.Message;
			EntryException = serverLogEntry.EntryException;
			LoggedDate = serverLogEntry.LoggedDate;
			LogEntryLevel = serverLogEntry.LogEntryLevel;
			LogSource = Source.Server;
		}

		#endregion //Constructor

		/// <summary>
		/// Sets the log entry level.
		/// </summary>
		/// <param name="loggingEvent">The logging event.</param>
		private void SetLogEntryLevel(LoggingEvent loggingEvent)
		{
			if (loggingEvent.Level == Level.Fatal)
			{
				LogEntryLevel = LogLevel.Fatal;
			}
			else if (loggingEvent.Level == Level.Error)
			{
				LogEntryLevel = LogLevel.Error;
			}
			else if (loggingEvent.Level == Level.Warn)
			{
				LogEntryLevel = LogLevel.Warn;
			}
			else if (loggingEvent.Level == Level.Info)
			{
				LogEntryLevel = LogLevel.Info;
			}
			else if (loggingEvent.Level == Level.Debug)
			{
				LogEntryLevel = LogLevel.Debug;
			}
		}
	}
}
