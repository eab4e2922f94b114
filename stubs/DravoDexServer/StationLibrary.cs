// Stand-in for the service's server (DravoDexServer): this file holds a station's library as the
// sync service serves it, rows of the client database's tables, each stamped with the change
// counter of its last change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DravoDexServer
{
    /// <summary>
    /// One row of a library table as the server holds it.
    /// </summary>
    public sealed class LibraryRow
    {
        public string Table { get; set; }

        /// <summary>
        /// The row's columns by name, with values of the column types (Guid ids, strings,
        /// numbers, dates); a missing column is null in the client database.
        /// </summary>
        public IDictionary<string, object> Values { get; set; }

        /// <summary>The change counter when the row was added.</summary>
        public long Created { get; set; }

        /// <summary>The change counter of the row's last change.</summary>
        public long Changed { get; set; }
    }

    /// <summary>
    /// A station's library rows with one change counter: every add or change takes the next
    /// number, and a client that knows up to number N is sent what changed after it.
    /// </summary>
    public sealed class StationLibrary
    {
        /// <summary>
        /// The tables of the client database that are synchronized, parents before the tables
        /// that refer to them, each with its primary key.
        /// </summary>
        public static readonly IList<KeyValuePair<string, string[]>> Tables = new[]
        {
            Table("MediaType", "MediaTypeId"),
            Table("Genre", "GenreId"),
            Table("Mood", "MoodId"),
            Table("MediaItem", "MediaItemId"),
            Table("MediaItemGenre", "MediaItemId", "GenreId"),
            Table("MediaItemMood", "MediaItemId", "MoodId"),
            Table("Category", "CategoryId"),
            Table("PlaylistCategoryItem", "ItemId"),
            Table("QueueItem", "ItemId"),
            Table("HistoryItem", "HistoryItemId"),
            Table("SeparationRule", "SeparationRuleId"),
            Table("Clockwheel", "ClockwheelId"),
            Table("ClockwheelLineItem", "ClockwheelLineItemId"),
            Table("Task", "TaskId"),
            Table("ScheduledEvent", "ScheduledEventId"),
            Table("ScheduledEventTask", "ScheduledEventTaskId"),
            Table("SharedSetting", "SharedSettingId"),
            Table("ServerLogEntry", "ServerLogEntryId")
        };

        private readonly object locker = new object();
        private readonly Dictionary<string, LibraryRow> rows = new Dictionary<string, LibraryRow>(StringComparer.OrdinalIgnoreCase);
        private long changeCounter;

        /// <summary>The number of the last change; 0 while nothing has changed.</summary>
        public long ChangeCounter
        {
            get { lock (locker) { return changeCounter; } }
        }

        /// <summary>
        /// The primary key columns of a synchronized table.
        /// </summary>
        public static string[] KeyOf(string table)
        {
            var found = Tables.FirstOrDefault(x => string.Equals(x.Key, table, StringComparison.OrdinalIgnoreCase));
            if (found.Value == null)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "{0} is not a synchronized table.", table), "table");

            return found.Value;
        }

        /// <summary>
        /// Adds the row, or sets the given columns of the row of the same key (a change); returns
        /// its change number.
        /// </summary>
        public long Put(string table, IDictionary<string, object> values)
        {
            var key = RowKey(table, values);
            lock (locker)
            {
                var number = ++changeCounter;
                LibraryRow row;
                if (!rows.TryGetValue(key, out row))
                {
                    row = new LibraryRow { Table = TableName(table), Created = number, Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) };
                    rows[key] = row;
                }

                foreach (var value in values)
                    row.Values[value.Key] = value.Value;

                row.Changed = number;
                return number;
            }
        }

        /// <summary>
        /// The rows changed after the given change number, oldest change first, at most
        /// batchSize of them (0: all), up to the first row whose columns are not those of its
        /// table's first row (a batch's table has one set of columns, and the columns a row
        /// lacks would be sent as nulls); copies, so the caller may read them outside the lock.
        /// </summary>
        public IList<LibraryRow> ChangesSince(long known, uint batchSize)
        {
            lock (locker)
            {
                var changed = rows.Values
                    .Where(x => x.Changed > known)
                    .OrderBy(x => x.Changed)
                    .ToList();
                return changed
                    .TakeWhile(x => new HashSet<string>(x.Values.Keys, StringComparer.OrdinalIgnoreCase).SetEquals(changed.First(y => y.Table == x.Table).Values.Keys))
                    .Take(batchSize > 0 ? (int)batchSize : int.MaxValue)
                    .Select(x => new LibraryRow
                    {
                        Table = x.Table,
                        Values = new Dictionary<string, object>(x.Values, StringComparer.OrdinalIgnoreCase),
                        Created = x.Created,
                        Changed = x.Changed
                    })
                    .ToList();
            }
        }

        private static string RowKey(string table, IDictionary<string, object> values)
        {
            var parts = KeyOf(table).Select(column =>
            {
                object value;
                if (!values.TryGetValue(column, out value) || value == null)
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "A row of {0} needs its key column {1}.", table, column), "values");

                return Convert.ToString(value, CultureInfo.InvariantCulture);
            });

            return TableName(table) + "|" + string.Join("|", parts);
        }

        private static string TableName(string table)
        {
            KeyOf(table);
            return Tables.First(x => string.Equals(x.Key, table, StringComparison.OrdinalIgnoreCase)).Key;
        }

        private static KeyValuePair<string, string[]> Table(string name, params string[] keyColumns)
        {
            return new KeyValuePair<string, string[]>(name, keyColumns);
        }
    }
}
