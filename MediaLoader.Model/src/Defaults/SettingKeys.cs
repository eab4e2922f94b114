using System.Collections.Generic;
using System.Linq;

namespace MediaLoader.Model.Defaults
{
    /// <summary>
    /// Identifiers for Station setting values.
    /// </summary>
    public static class SettingKeys
    {
        /// <summary>
        /// Represents the active clockwheel identified in settings.
        /// </summary>
        public const string ActiveClockwheel = "ActiveClockwheel";

        /// <summary>
        /// Represents the clockwheel position identified in settings.
        /// </summary>        
        public const string ClockwheelPosition = "ClockwheelPosition";
        
        /// <summary>
        /// Determines whether Queue Playlist is looping.
        /// </summary>
        public const string LoopQueuePlaylist = "LoopQueuePlaylist";

        /// <summary>
        /// Determines the minimum queue setting size
        /// </summary>
        public const string MinimumQueueSize = "MinimumQueueSize";
        
        /// <summary>
        /// Determines the behavior when a track fails to be returned from a provider.
        /// </summary>
        public const string EnableFailoverLogic = "EnableFailoverLogic";

        /// <summary>
        /// Determines the metadata source that should back Smart Folders track selection rules.
        /// </summary>
        public const string MetadataSource = "MetadataSource";
        
        /// <summary>
        /// Holds the Amazon Association tag.
        /// </summary>
        public const string AmazonAssociateTag = "AmazonAssociateTag";

        /// <summary>
        /// Holds the ITunes Affiliate ID
        /// </summary>
        public const string ITunesAffiliateId = "iTunesAffiliateId";
    }
}
