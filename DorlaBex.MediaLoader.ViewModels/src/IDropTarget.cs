using System.Windows;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Defines the behavior of an object that can be a drop target
    /// </summary>
    public interface IDropTarget
    {
        /// <summary>
        /// Sets the drop effects based on the drop data object
        /// </summary>
        /// <param name="e">the drag eventArgs containing the drop data object</param>
        /// <param name="dropInfo">a record of information about the drag</param>
        void HandleDrop(DragEventArgs e, DropInfo dropInfo);

        /// <summary>
        /// Sets the drop effects based on the drop data object
        /// </summary>
        /// <param name="e">the drag eventArgs to set drop effects on</param>
        void HandleDragEffects(DragEventArgs e);

        /// <summary>
        /// Determines if the object has drop rights
        /// </summary>
        /// <returns>true if the object has file drop rights</returns>
        bool HasFileDropRights();
    }
}
