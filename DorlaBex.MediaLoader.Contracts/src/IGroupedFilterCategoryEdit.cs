using System.Collections.Generic;
using System.IO;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Moves items between existing group values; it never creates new values.
    /// </summary>
    public interface IGroupedFilterCategoryEdit<TType> : IGroupedFilterCategory<TType>
    {
        bool CanRemove(TType groupByValue);

        /// <param name="groupByValue">Adding new values is not allowed through this interface</param>
        void Remove(TType groupByValue, IEnumerable<IMediaItemReadOnly> items);

        bool CanAdd();

        /// <param name="groupByValue">Adding new values is not allowed through this interface</param>
        void Add(TType groupByValue, IEnumerable<IMediaItemReadOnly> items);
        /// <summary>
        /// When includeSubdirectories is false, only files directly in the directories are added.
        /// </summary>
        void Add(TType groupByValue, IEnumerable<DirectoryInfo> directories, bool includeSubdirectories);
        void Add(TType groupByValue, IEnumerable<MediaLocationInfo> locations);
        /// <summary>
        /// Each location is read as a playlist, and the tracks it lists go under the group value.
        /// </summary>
        void AddPlaylists(TType groupByValue, IEnumerable<MediaLocationInfo> playlists);
    }
}
