/*
 * Holds loader settings: a queue-looping flag and the current clockwheel id kept in memory, and a
 * log display count stored through the Settings default instance. Setters update state under
 * locks, then notify listeners through QueueLoopingChanged or LogDisplayCountChanged; changing the
 * clockwheel id raises no event. The looping flag is read through a volatile field and the
 * clockwheel id through its own lock, so neither getter waits on databaseSettingsLocker.
 */
using System;
using System.Globalization;
using System.Reflection;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.Synchronization;
using log4net;

namespace DorlaBex.MediaLoader.Core
{
    public sealed class MediaLoaderConfiguration : IMediaLoaderConfiguration
    {
        /// <summary>
        /// Upper bound used by SetLogDisplayCount; larger requests are logged and replaced with
        /// this value.
        /// </summary>
        private const int maxDisplayCount = 999;
        private static readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        private const string updateSettingCommand = "UPDATE [Settings]\r\nSET [SettingValue] = @SettingValue\r\nWHERE [SettingName] = @SettingName";

        private const string settingValueParameter = "@SettingValue";
        private const string settingNameParameter = "@SettingName";
        private const string loopQueueSettingName = "LOOPQ";
        private const string clockwheelSettingName = "WHEEL";
        private const string selectAllSettingsCommand = "SELECT [SettingName], [SettingValue]\r\nFROM [Settings]";

        /// <summary>
        /// Volatile so that IsQueueLooping can read it without taking databaseSettingsLocker.
        /// </summary>
        private volatile bool isQueueLooping;
        private Guid? currentClockwheelGuid;
        private object currentClockwheelGuidLocker = new object();
        private object databaseSettingsLocker = new object();

        public MediaLoaderConfiguration(MediaLibrarySynchronizer stateSynchronizer)
        {
            ArgumentNullException ex = ErrorGenerator.NullException(stateSynchronizer, "stateSynchronizer");
            if (ex != null)
            {
                throw ex;
            }
        }

        public event EventHandler QueueLoopingChanged;

        public event EventHandler LogDisplayCountChanged;


        public bool IsQueueLooping
        {
            get { return isQueueLooping; }
        }

        public Guid? CurrentClockwheelId
        {
            get
            {
                Guid? id;
                lock (currentClockwheelGuidLocker)
                {
                    id = currentClockwheelGuid;
                }
                return id;
            }
        }

        public int LogDisplayCount
        {
            get { return Settings.DefaultInstance.EventLogEntryDisplayCount; }
        }

        /// <summary>
        /// Raises QueueLoopingChanged after the lock is released, and does so on every call, even
        /// when isLooping matches the current value.
        /// </summary>
        public void SetQueueLooping(bool isLooping)
        {
            lock (databaseSettingsLocker)
            {
                isQueueLooping = isLooping;
            }
            OnQueueLoopingChanged();
        }

        public void SetCurrentClockwheelGuid(Guid? clockwheelId)
        {
            // Locks are taken as databaseSettingsLocker, then currentClockwheelGuidLocker; code
            // that takes both should keep this order so it does not deadlock.
            lock (databaseSettingsLocker)
            {
                lock (currentClockwheelGuidLocker)
                {
                    currentClockwheelGuid = clockwheelId;
                }
            }
        }

        public void SetLogDisplayCount(int logDisplayCount)
        {
            // Only values above 999 are clamped: 1500 becomes 999 and an info entry is logged,
            // while 0 or negative values pass through unchanged.
            if (logDisplayCount > maxDisplayCount)
            {
                logger.InfoFormat(CultureInfo.InvariantCulture, "The maximum number of log entries that may be displayed are {0} entries. \r\nDisplaying {0} entries.", maxDisplayCount);
                logDisplayCount = maxDisplayCount;
            }

            Settings settings = Settings.DefaultInstance;
            // The shared Settings instance is the lock, so the write, Save and every
            // LogDisplayCountChanged handler all run while it is held.
            lock (settings)
            {
                settings.EventLogEntryDisplayCount = logDisplayCount;
                settings.Save();
                OnLogDisplayCountChanged();
            }
        }

        private void OnQueueLoopingChanged()
        {
            // Copying the delegate first stops a concurrent unsubscribe from clearing it between
            // the null check and the call.
            EventHandler handler = QueueLoopingChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        private void OnLogDisplayCountChanged()
        {
            EventHandler handler = LogDisplayCountChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
    }
}
