using System;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// What the signed-in user may do on a station. Each flag is one right; the several names
    /// the screens use for the same right share its value.
    /// </summary>
    [Flags]
    public enum ResourcePermissions
    {
        None = 0,

        /// <summary>Add files, folders and playlists to the library.</summary>
        AddEditMedia = 1 << 0,
        CanAdd = AddEditMedia,
        AddItem = AddEditMedia,
        Write = AddEditMedia,

        /// <summary>Change the tags and details of media items.</summary>
        EditMedia = 1 << 1,
        EditMediaItem = EditMedia,
        EditItemTag = EditMedia,
        AlterItemInfo = EditMedia,
        Media__Modify_Info = EditMedia,

        /// <summary>Delete media items from the library.</summary>
        DeleteMedia = 1 << 2,
        DeleteMediaItem = DeleteMedia,
        RemoveAllItems = DeleteMedia,
        CanUpdate = DeleteMedia,

        /// <summary>Add to, move within and change the queue.</summary>
        QueueModification = 1 << 3,
        Queue = QueueModification,
        QueueMedia = QueueModification,
        Queue__Modify = QueueModification,
        InsertQueueItems = QueueModification,
        InsertItem = QueueModification,
        CanMarshall = QueueModification,

        /// <summary>Add to, remove from and reorder the items of playlists.</summary>
        RemovePlaylistItems = 1 << 4,
        RemoveItems = RemovePlaylistItems,
        AddToPlaylist = RemovePlaylistItems,
        RetrievePlaylistItems = RemovePlaylistItems,
        CanViewCategory = RemovePlaylistItems,

        /// <summary>Create, rename and delete playlists and folders.</summary>
        Modify = 1 << 5,
        Edit = Modify,
        CanLoadMedia = Modify,

        /// <summary>Manage clockwheels, separation rules, tasks and scheduled events.</summary>
        ScheduleAndRotationManagement = 1 << 6,
        SeparationRuleManagement = ScheduleAndRotationManagement,
        CanEdit = ScheduleAndRotationManagement,
        ResourceCreate = ScheduleAndRotationManagement,

        StartStopStation = 1 << 7,
        Skip = 1 << 8,
        LaunchWebPlayer = 1 << 9,
        Search = 1 << 10,
        PlayBlockRead = 1 << 11,
        ReadDiagnosticsLog = 1 << 12,

        /// <summary>Every right.</summary>
        System_Full_Access = (1 << 13) - 1
    }
}
