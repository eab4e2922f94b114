/*
 * Ordered media list with anchored inserts from directories, locations, playlists or library
 * items, plus move, shuffle, remove, duplicate removal and clear. Progress and Abortable let
 * callers watch and stop work in progress, and Changed announces updates to the list.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IOrderedMediaItemList
    {
        event EventHandler<OrderedListChangedEventArgs> Changed;

        INotifiableProgress Progress { get; }

        IAbortable Abortable { get; }

        int Count { get; }

        IOrderedMediaItem TopItem { get; }

        IOrderedMediaItem BottomItem { get; }

        /// <summary>
        /// Each insert overload places the new entries after insertAfterThisItem.
        /// </summary>
        void InsertPlaylists(IEnumerable<MediaLocationInfo> playlists, IOrderedMediaItem insertAfterThisItem);
        void Insert(IEnumerable<DirectoryInfo> directories, bool includeSubdirectories, IOrderedMediaItem insertAfterThisItem);
        void Insert(IEnumerable<MediaLocationInfo> locations, IOrderedMediaItem insertAfterThisItem);
        void Insert(IEnumerable<IMediaItemReadOnly> items, IOrderedMediaItem insertAfterThisItem);
        

        /// <summary>
        /// Move uses the same anchor style: the given items are placed after moveToAfterThisItem.
        /// </summary>
        void Move(IEnumerable<IOrderedMediaItem> items, IOrderedMediaItem moveToAfterThisItem);

        void Shuffle();

        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">Rule failed exception was thrown</exception>
        void Remove(IEnumerable<IOrderedMediaItem> items);

        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">Rule failed exception was thrown</exception>
        void RemoveDuplicates(IEnumerable<IOrderedMediaItem> selectedItems);

        void Clear();

        IEnumerable<IOrderedMediaItem> RetrieveItems();
    }
}
