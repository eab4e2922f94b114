using System;
using System.Linq;
using DorlaBex.Callezo.DataStructureExtensions;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Serializable dictionary that holds the guids of the categories and their current selection state for saving off and remembering
    /// the users settings from when they last closed this applet...
    /// </summary>
    public class CategorySettingsSerializableDictionary : SerializableDictionary<Guid, bool>
    {
        /// <summary>
        /// Maps a category Guid to whether that category was selected; duplicate keys follow the
        /// base dictionary rules.
        /// </summary>
        public CategorySettingsSerializableDictionary()
            : base() 
        {
            // Does nothing; parameterless constructor required for serialization
        }
    }
}
