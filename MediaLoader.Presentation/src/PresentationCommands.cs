namespace DorlaBex.MediaLoader.Presentation
{
    using System.Windows.Input;

    /// <summary>
    /// <see cref="RoutedUICommand"/>s that can appear in multiple places in an application,
    /// e.g. because they are in a ToolBar and a Menu.
    /// </summary>
    public static class PresentationCommands
    {
        #region Private Fields

        /// <summary>
        /// Backing field of the Data Grid SelectAll Property.
        /// </summary>
        private static readonly RoutedUICommand dataGridSelectAll = new RoutedUICommand(
            "Select all",
            "DataGridSelectAll", typeof(PresentationCommands), new InputGestureCollection(
            new[] 
            { 
                new KeyGesture(Key.A, ModifierKeys.Control, "Ctrl+A")
            })); 
        /// <summary>
        /// Backing field of the Data Grid Invert Selection.
        /// </summary>
        private static readonly RoutedUICommand dataGridInvertSelection = new RoutedUICommand(
            "Invert selection",
             "DataGridInvertSelection", typeof(PresentationCommands), new InputGestureCollection(
             new[] 
             { 
                new KeyGesture(Key.I, ModifierKeys.Control, "Ctrl+I")
             })); 

        #endregion        

        #region Public Properties

        /// <summary>
        /// Gets Data Grid Select all.
        /// </summary>
        public static RoutedUICommand DataGridSelectAll
        {
            // The same instance is always returned, so toolbar and menu bindings refer to one
            // shared command.
            get { return dataGridSelectAll; }
        }

        /// <summary>
        /// Gets Data Grid Invert Selection.
        /// </summary>
        public static RoutedUICommand DataGridInvertSelection
        {
            get { return dataGridInvertSelection; }
        }

        #endregion        
    }
}
