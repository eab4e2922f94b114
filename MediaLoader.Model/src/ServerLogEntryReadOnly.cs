/*
 * Presents a server log entry as a read-only record: each property returns a backing field or a
 * fixed value, and no member of the class assigns the id, message, level or date fields. The
 * exception is always null and the source is always the server. Equality and hashing follow the
 * entry id, with an empty id falling back to reference identity.
 */
using System;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    public class ServerLogEntryReadOnly : IServerLogEntryReadOnly, ILogEntry
    {
        private Guid _serverLogEntryId;

        private long _stationReferenceId;

        private string _message;

        private LogLevel _logEntryLevel;

        private DateTime _loggedDate;

        // Properties

        public virtual Guid ServerLogEntryId { get { return _serverLogEntryId; } }

        public virtual long StationReferenceId { get { return _stationReferenceId; } }

        public virtual string Message { get { return _message; } }

        public virtual LogLevel LogEntryLevel { get { return _logEntryLevel; } }

        public virtual Exception EntryException { get { return null; } }

        public virtual DateTime LoggedDate { get { return _loggedDate; } }

        public virtual Source LogSource { get { return Source.Server; } }


        /// <summary>
        /// Initializes a new instance of the ServerLogEntryReadOnly class.
        /// </summary>
        public ServerLogEntryReadOnly()
        {
            // The station reference starts at 1; it is the only field the constructor sets.
            _stationReferenceId = 1L;
        }

        public override bool Equals(object obj)
        {
            bool returnValue = false;

            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            else if (obj == null)
            {
                // A null argument does not return here; it continues to the id checks, where the
                // as-cast yields null and the result stays false.
                returnValue = false;
            }

            // An empty id means the entry is not yet identified, so it never equals another entry
            // here; it equals only itself.
            if (this.ServerLogEntryId == Guid.Empty)
            {
                returnValue = false;
            }
            else
            {
                ServerLogEntryReadOnly other = obj as ServerLogEntryReadOnly;
                if (other != null)
                {
                    if (this.ServerLogEntryId == other.ServerLogEntryId)
                    {
                        returnValue = true;
                    }
                    else
                    {
                        returnValue = false;
                    }
                }
            }

            return returnValue;
        }

        public override int GetHashCode()
        {
            // The hash follows the id so entries equal by id hash alike; an empty id uses the
            // reference hash, matching the reference-only equality.
            if (this.ServerLogEntryId == Guid.Empty)
            {
                return base.GetHashCode();
            }

            return this.ServerLogEntryId.GetHashCode();
        }
    }
}
