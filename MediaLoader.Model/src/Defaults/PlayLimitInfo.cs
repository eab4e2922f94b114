using System;

namespace MediaLoader.Model.Defaults
{
    /// <summary>
    /// Internally defined; class with all of the possible play limits (used by PlayLimit dropdown in FilterCriteria)
    /// </summary>
    public class PlayLimitInfo
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="playLimit"></param>
        /// <param name="action"></param>
        public PlayLimitInfo(string name, int? playLimit, PlayLimitAction action)
        {
            // Values are stored as given with no validation; a null name is kept.
            Name = name;
            // A null play limit is kept as null, distinct from zero.
            PlayLimit = playLimit;
            // Action applies once the limit is reached; None keeps looping, Remove drops the files
            // from the playlist.
            Action = action;
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// Play limit
        /// </summary>
        public int? PlayLimit { get; protected set; }

        /// <summary>
        /// Play Limit Action
        /// </summary>
        public PlayLimitAction Action { get; protected set; }
    }
}
