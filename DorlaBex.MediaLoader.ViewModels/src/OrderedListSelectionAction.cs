namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary> Enumerated values to determine what action to take with the given list.</summary>
    internal enum OrderedListSelectionAction
    {
        /// <summary>An action to add to the list</summary>
        Add, 

        /// <summary>An action to remove from the list</summary>
        Remove, 

        /// <summary>An action to empty the list</summary>
        Clear
    }
}
