using System;

namespace MediaLoader.Model.Defaults
{
    /// <summary>
    /// Defines the permissions granted and available for media files
    /// </summary>
    [Flags]
    public enum MediaPermissions {
        /// <summary>
        /// No permissions
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Permitted to download
        /// </summary>
        Download = 0x01,

        /// <summary>
        /// Permitted to play on demand
        /// </summary>
        OnDemand = 0x02,

        /// <summary>
        /// Permitted to broadcast
        /// </summary>
        Broadcast = 0x04,

        /// <summary>
        /// Permitted for requests
        /// </summary>
        Request = 0x08,

        /// <summary>
        /// Located within a Royalty Free directory
        /// </summary>
        RoyaltyFree = 0x10
    }
}
