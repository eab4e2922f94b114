namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Saves information about the object that was the target of a drop.
    /// </summary>
    public class DropInfo
    {
        /// <summary>
        /// Gets the object that was the target when the drop occurred.
        /// </summary>
        public object DropTarget { get; private set; }

        /// <summary>
        /// Gets whether the drop occurred at bottom of the target or not.
        /// </summary>
        public bool DroppedAtBottom { get; private set; }

        /// <summary>
        /// Initializes a new instance of the DropInfo class.
        /// </summary>
        /// <param name="dropTarget">Object that was the target the drop.</param>
        /// <param name="droppedAtBottom">Is the drop being done at the bottom of the item</param>
        public DropInfo(object dropTarget, bool droppedAtBottom)
        {

            // Both values are fixed at construction. The properties have private setters.
            DropTarget = dropTarget;
            DroppedAtBottom = droppedAtBottom;
        }
    }
}
