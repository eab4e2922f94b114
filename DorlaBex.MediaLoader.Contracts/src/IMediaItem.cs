/*
 * Editable media item: the tag fields of IMediaItemBase plus identity, storage, status, genre and
 * mood sets and a settable media type, with property-change notification.
 */
using System;
using System.ComponentModel;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IMediaItem : IMediaItemBase, INotifyPropertyChanged
    {
        Guid MediaItemId { get; }
        long StorageBytes { get; }
        string MediaLocation { get; }
        DateTime DateAdded { get; }
        MediaStatus MediaStatus { get; }
        ISimpleSet<IGenre> GenreSet { get; }
        ISimpleSet<IMood> MoodSet { get; }
        IMediaType MediaType { get; set; }
    }
}
