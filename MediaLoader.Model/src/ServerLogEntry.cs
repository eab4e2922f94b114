/*
 * Represents one server log message tied to a station and identified by a Guid. Its message, level
 * and logged date travel through data contract serialization. Two entries are equal when they
 * share a non-empty id; an entry without an id equals only itself and hashes by reference. The
 * source is set to Local at construction, and the exception is always null.
 */
using System;
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    [DataContract, Serializable]
    public class ServerLogEntry : ILogEntry
    {
        /// <summary>
        /// No code here assigns the id; it arrives through this data member, so a new entry keeps
        /// Guid.Empty.
        /// </summary>
        [DataMember(Name = "ServerLogEntryId")]
        private Guid _serverLogEntryId;

        [DataMember(Name = "StationReferenceId")]
        private long _stationReferenceId;

        /// <summary>
        /// This field is not a data member, so data contract serialization doesn't write it.
        /// </summary>
        private readonly Source _logSource;

        /// <summary>
        /// Generates a new ServerLogEntry in the default station
        /// </summary>
        public ServerLogEntry() : this(1)
        {

        }

        /// <summary>
        /// The parameterless constructor also chains here, so every constructed entry reports a
        /// Local source.
        /// </summary>
        public ServerLogEntry(long stationReferenceId)
        {
            _logSource = Source.Local;
            _stationReferenceId = stationReferenceId;
        }

        public override bool Equals(object obj)
        {
            var eq = false;
            if (ReferenceEquals(this, obj))
                eq = true;
            else if (obj == null)
                eq = false;
            else if (ServerLogEntryId == Guid.Empty)
                eq = false;
            else
            {
                var other = obj as ServerLogEntry;
                if (other != null)
                {
                    if (ServerLogEntryId == other.ServerLogEntryId)
                        eq = true;
                }
            }
            return eq;
        }

        public override int GetHashCode()
        {
            if (ServerLogEntryId != Guid.Empty)
                return ServerLogEntryId.GetHashCode();
            return base.GetHashCode();
        }

        public virtual Guid ServerLogEntryId
        {
            get { return _serverLogEntryId; }
        }

        public virtual long StationReferenceId
        {
            get { return _stationReferenceId; }
        }

        [DataMember]
        public virtual string Message { get; set; }

        [DataMember]
        public virtual LogLevel LogEntryLevel { get; set; }

        /// <summary>
        /// Always null and excluded from serialization, so no exception detail is carried with the
        /// entry.
        /// </summary>
        [IgnoreDataMember]
        public virtual Exception EntryException
        {
            get { return null; }
        }

        [DataMember]
        public virtual DateTime LoggedDate { get; set; }

        public virtual Source LogSource
        {
            get { return _logSource; }
        }
    }
}
