using System;
using System.Linq;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// The view model types that may be dragged out of the category tree.
    /// </summary>
    internal static class DraggableTypes
    {
        private static readonly Type[] types = { typeof(PlaylistCategoryViewModel) };

        /// <summary>
        /// Compares exact types, so subclasses are not draggable.
        /// </summary>
        internal static bool CanDrag(Type type)
        {
            return types.Contains(type);
        }
    }
}
