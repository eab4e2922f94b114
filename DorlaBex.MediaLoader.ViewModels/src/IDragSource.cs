using System.Windows;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Defines the behavior of an object that can be a source for drag.
    /// </summary>
    public interface IDragSource
    {
        /// <summary>
        /// Generates the drag data object.
        /// </summary>
        /// <returns>drag data object</returns>
        IDataObject GenerateDragDataObject();
    }
}
