namespace MediaLoader.Model
{
    /// <summary>
    /// What a playlist task does with its playlist.
    /// </summary>
    public enum PlaylistTaskActionType
    {
        ClearPlaylist,
        Shuffle,
        AddToTopOfQueue,
        AddToBottomOfQueue,
        AddToTopOfPlaylist,
        InsertPlaylistInPlaylistTop,
        InsertPlaylistInPlaylistBottom
    }
}
