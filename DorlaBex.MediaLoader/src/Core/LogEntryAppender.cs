/*
 * Keeps the newest log entries, up to a cap, in one queue fed by log4net events appended on the
 * client and by items from an attached server log list. Every queue change runs under one lock,
 * and the oldest entries are dropped once the cap is passed. Attaching a server list discards
 * entries that are not from the client, back-fills from the new list and then follows its Changed
 * event.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using log4net.Appender;
using log4net.Core;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    internal class LogEntryAppender : AppenderSkeleton, ILogEntryManager
    {
        /// <summary>
        /// Caps both the queue and the server back-fill; being static and not readonly, it is
        /// shared by every instance.
        /// </summary>
        private static int MAX_NUMBER_OF_ENTRIES = 1000;
        #region public members

        private Queue<ILogEntry> entries;
        private object locker = new object();
        private IServerLogEntryList serverLogEntryList;
        public IServerLogEntryList ServerLogEntryList
        {
            get
            { 
                return this.serverLogEntryList;
            }
            // The old list is detached first so its Changed events stop feeding this queue. The
            // back-fill asks only for what fills the cap: with 300 entries queued and a cap of
            // 1000, RetrieveItems is asked for 700, and the batch is announced through
            // LogEntriesAdded.
            set
            {
                if (this.serverLogEntryList != null)
                {
                    this.serverLogEntryList.Changed -= ServerLogEntryListChangedEventHandler;
                    this.RemoveServerLogEntriesFromQueue();
                }

                this.serverLogEntryList = value;

                var localEntries = this.RetrieveEntries(MAX_NUMBER_OF_ENTRIES).ToList();
                var countToAdd = MAX_NUMBER_OF_ENTRIES - localEntries.Count;
                var remoteEntries = this.serverLogEntryList.RetrieveItems(countToAdd).Select(x => new LogEntry(x)).Cast<ILogEntry>().ToList();

                serverLogEntryList.Changed += ServerLogEntryListChangedEventHandler;

                this.AddEntriesToQueue(remoteEntries);
                this.OnLogEntriesAdded(new LogEntriesAddedEventArgs(remoteEntries));
            }
        }

        /// <summary>
        /// Each changed item is wrapped, queued and announced on its own, with the event raised
        /// after the lock is released.
        /// </summary>
        void ServerLogEntryListChangedEventHandler(object sender, SetChangedEventArgs<IServerLogEntryReadOnly> e)
        {
            foreach (var item in e.ChangedItems)
            {
                var logEntry = new LogEntry(item);
                this.AddEntryToQueue(logEntry);
                this.OnLogEntryAdded(new LogEntryAddedEventArgs(logEntry));
            }
        }

        public LogEntryAppender()
        {
            this.entries = new Queue<ILogEntry>();
        }

        #endregion

        #region AppenderSkelton Overrides

        /// <summary>
        /// Called by log4net for each event passing this appender's filters; the entry is queued
        /// before listeners are told, so a handler calling RetrieveEntries already sees it.
        /// </summary>
        protected override void Append(LoggingEvent loggingEvent)
        {
            var addedLogEntry = this.AddEntryToQueue(loggingEvent);

            this.OnLogEntryAdded(new LogEntryAddedEventArgs(addedLogEntry));
        }

        #endregion

        #region events

        public event EventHandler<LogEntryAddedEventArgs> LogEntryAdded;
        public event EventHandler<LogEntriesAddedEventArgs> LogEntriesAdded;

        #endregion

        #region private methods

        /// <summary>
        /// Returns up to max entries ordered by newest LoggedDate, not by queue order.
        /// </summary>
        public IEnumerable<ILogEntry> RetrieveEntries(int max)
        {

            lock (this.locker)
            {
                // The sort and Take run inside the lock, and the result is copied to a list before
                // the lock is released, so callers enumerate a snapshot.
                return this.entries.OrderByDescending(x => x.LoggedDate).Take(max).ToList().AsEnumerable<ILogEntry>();
            }
        }

        private LogEntry AddEntryToQueue(LoggingEvent loggingEvent)
        {
            var logEntry = new LogEntry(loggingEvent);

            lock (this.locker)
            {
                // add the event to a fixed size queue
                this.entries.Enqueue(logEntry);

                // Trimming from the front drops the oldest enqueued entry first.
                while (this.entries.Count > MAX_NUMBER_OF_ENTRIES)
                {
                    this.entries.Dequeue();
                }
            }

            return logEntry;
        }

        private void AddEntryToQueue(LogEntry entry)
        {
            lock (this.locker)
            {
                this.entries.Enqueue(entry);

                while (this.entries.Count > MAX_NUMBER_OF_ENTRIES)
                {
                    this.entries.Dequeue();
                }
            }
        }

        /// <summary>
        /// The whole batch is enqueued before trimming, so a batch larger than the cap keeps only
        /// its last entries.
        /// </summary>
        private void AddEntriesToQueue(IEnumerable<ILogEntry> entries)
        {
            lock (this.locker)
            {
                foreach (var entry in entries)
                {
                    this.entries.Enqueue(entry);
                }

                while (this.entries.Count > MAX_NUMBER_OF_ENTRIES)
                {
                    this.entries.Dequeue();
                }
            }
        }

        private void RemoveServerLogEntriesFromQueue()
        {
            lock (this.locker)
            {
                // ToList copies the queue before Clear, and the lazy Where runs over that copy, so
                // clearing does not empty it; only Client entries survive, in their original
                // order.
                var clientEntries = this.entries.ToList().Where(x => x.LogSource == Source.Client);
                this.entries.Clear();
                foreach (var entry in clientEntries)
                {
                    this.entries.Enqueue(entry);
                }

                while (this.entries.Count > MAX_NUMBER_OF_ENTRIES)
                {
                    this.entries.Dequeue();
                }
            }
        }
        

        #endregion

        #region Event Raising

        /// <summary>
        /// Copying the delegate to a local stops a handler removed on another thread between the
        /// check and the call from causing a null reference.
        /// </summary>
        private void OnLogEntryAdded(LogEntryAddedEventArgs e)
        {
            var handler = this.LogEntryAdded;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnLogEntriesAdded(LogEntriesAddedEventArgs e)
        {
            var handler = this.LogEntriesAdded;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        
    }
}
