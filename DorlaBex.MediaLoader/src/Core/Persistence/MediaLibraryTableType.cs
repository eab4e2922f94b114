/*
 * Maps library table names to the .NET type that represents their rows and to the name of the key
 * field used as their parent key. The constructor fills the map once. ResolveType looks a name up
 * ignoring case, and EntityParentKeys yields every entry's value in the dictionary's enumeration
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MediaLoader.Model;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core;

namespace DorlaBex.MediaLoader.Core.Persistence
{
    /// <summary>
    /// Provides the correct dependencies on table types for the media library 
    /// </summary>
    internal sealed class MediaLibraryTableType
    {
        #region GENERAL

        /// <summary>
        /// Constructor
        /// </summary>
        public MediaLibraryTableType()
        {
            // The map must exist before ResolveType or EntityParentKeys runs, since both read the
            // field without a null check.
            CreateDictionary();
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Resolves the information of the specified table from the known tables we have divided
        /// </summary>
        /// <param name="tableName">Name of the table</param>
        internal TableTypeParentKey ResolveType(string tableName)
        {
            // Scans linearly with an ordinal, case-insensitive compare, so "mediaitem" matches
            // "MediaItem"; an unknown name yields null through FirstOrDefault rather than an
            // exception.
            return
                (from x in tableTypeKeyValuePair where String.Compare(x.Key, tableName, StringComparison.OrdinalIgnoreCase) == 0 select x.Value).
                    FirstOrDefault();
        }

        /// <summary>
        /// Provides the list of current entity table type and parent key names
        /// </summary>
        /// <returns><see cref="IEnumerable"/>Go over with foreach sentence and cast to <see cref="TableTypeParentKey"/></returns>
        public IEnumerable EntityParentKeys()
        {
            // Values are yielded lazily as the caller enumerates, and come out as untyped objects
            // that must be cast to TableTypeParentKey.
            foreach (KeyValuePair<string, TableTypeParentKey> keyPair in tableTypeKeyValuePair)
            {
                yield return keyPair.Value;
            }
        }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Create <see cref="Dictionary"/> from the list of tables in this media library
        /// </summary>
        private void CreateDictionary()
        {
            // Dictionary.Add throws ArgumentException on a repeated exact key, so each table name
            // can appear only once below.
            tableTypeKeyValuePair = new Dictionary<string, TableTypeParentKey>();

            tableTypeKeyValuePair.Add("Category", new TableTypeParentKey(typeof(CategoryRow), "CategoryId"));

            tableTypeKeyValuePair.Add("QueueItem", new TableTypeParentKey(typeof(QueueItemRow), "ItemId"));

            tableTypeKeyValuePair.Add("PlaylistCategoryItem", new TableTypeParentKey(typeof(PlaylistCategoryItemRow), "ItemId"));

            tableTypeKeyValuePair.Add("SeparationRule", new TableTypeParentKey(typeof(ISeparationRule), "SeparationRuleId"));

            tableTypeKeyValuePair.Add("ClockWheel", new TableTypeParentKey(typeof(IClockwheel), "ClockWheelId"));

            // Some entries map to collection types rather than a single row type, as here and for
            // MediaItemGenre and MediaItemMood.
            tableTypeKeyValuePair.Add("ClockWheelLineItem", new TableTypeParentKey(typeof(IEnumerable<IClockwheelLineItem>), "ClockWheelLineItemId"));

            tableTypeKeyValuePair.Add("MediaItem", new TableTypeParentKey(typeof(IMediaItem), "MediaItemId"));

            tableTypeKeyValuePair.Add("MediaType", new TableTypeParentKey(typeof(IMediaType), "MediaTypeId"));

            tableTypeKeyValuePair.Add("Genre", new TableTypeParentKey(typeof(IGenre), "GenreId"));

            tableTypeKeyValuePair.Add("Mood", new TableTypeParentKey(typeof(IMood), "MoodId"));

            // MediaItemGenre and MediaItemMood both use MediaItemId as their key field, the same
            // field as MediaItem.
            tableTypeKeyValuePair.Add("MediaItemGenre", new TableTypeParentKey(typeof(IEnumerable<IGenre>), "MediaItemId"));

            tableTypeKeyValuePair.Add("MediaItemMood", new TableTypeParentKey(typeof(IEnumerable<IMood>), "MediaItemId"));

            tableTypeKeyValuePair.Add("HistoryItem", new TableTypeParentKey(typeof(IHistoryItemImmutable), "HistoryItemId"));

            tableTypeKeyValuePair.Add("SharedSetting", new TableTypeParentKey(typeof(SharedSetting), "SharedSettingId"));

            // global:: names the model's Version explicitly, so it is not confused with
            // System.Version, which the using System directive brings into scope.
            tableTypeKeyValuePair.Add("Version", new TableTypeParentKey(typeof(global::MediaLoader.Model.Version), "VersionId"));

            tableTypeKeyValuePair.Add("Task", new TableTypeParentKey(typeof(ITask), "TaskId"));

            tableTypeKeyValuePair.Add("ScheduledEvent", new TableTypeParentKey(typeof(IScheduledEvent), "ScheduledEventId"));

            tableTypeKeyValuePair.Add("ScheduledEventTask", new TableTypeParentKey(typeof(IScheduledEventTask), "ScheduledEventTaskId"));

            tableTypeKeyValuePair.Add("ServerLogEntry", new TableTypeParentKey(typeof(IServerLogEntryReadOnly), "ServerLogEntryId"));
        }

        #endregion

        #region PRIVATE PROPERTIES

        /// <summary>
        /// <see cref="Dictionary"/> containing the structure of this <see cref="MediaLibraryTableType"/> 
        /// </summary>
        private Dictionary<string, TableTypeParentKey> tableTypeKeyValuePair;

        #endregion

        #region DATA HOLDER

        /// <summary>
        /// Holds a row type and its parent key field name. Both properties have public setters, so
        /// a caller holding a returned instance can change the entry stored in the map.
        /// </summary>
        internal sealed class TableTypeParentKey 
        {
            public Type TableType { get; set; }
            public string ParentKeyField { get; set; }

            public TableTypeParentKey(Type tableType, string parentKeyField)
            {
                TableType = tableType;
                ParentKeyField = parentKeyField;
            }

            /// <summary>
            /// Leaves both properties null.
            /// </summary>
            public TableTypeParentKey()
                : this(null, null)
            {
            }
        }

        #endregion
    }
}
