using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using DorlaBex.MediaLoader.Contracts;
using System.Windows.Data;
using System.Windows;
using System.Windows.Input;
using Evlalio.Utilities;
using System.Windows.Controls.Primitives;
using DorlaBex.Callezo.Core;
using System.Windows.Threading;
using System.Windows.Media;

#region Notes
/*
 * The dragging code in this file was extensively modified. The original code for the drag events
 * allowed for dragging files only if the system had already opened a selected playlist. The design intent
 * is to allow the user to select a new categoy and THEN drag new objects to it.
 * */
#endregion

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Represents the root view model for the category tree
    /// </summary>
    public sealed class CategoryTreeViewModel : ViewModelBase
    {

        /// <summary>
        /// Set on every selection; only a PlaylistCategoryViewModel selection also updates
        /// selectedItem, so it may still hold an earlier playlist.
        /// </summary>
        private Type selectedItemType;
        private CategoryTreeNodeViewModel selectedItem;
        private Point startPoint = new Point();
        private bool isDragging = false;

        PlaylistCategoryFolderRootViewModel _currentRootFolder;
        CategoryTreeNodeViewModel _selectedPlaylist;
        CategoryTreeNodeViewModel _selectedCategory;
        CategoryTreeNodeViewModel _activeCategory;

        public CollectionView AllNodes { get; private set; }

        public CollectionView RootSystemFilters { get; private set; }

        /// <summary>
        /// Creates a singular accessor method to retrieve the first available playlist node. We need to be able to manually insert nodes in the observable collection, so we need
        /// to be able to get a reference to the root playlist folder.
        /// </summary>
        public PlaylistCategoryFolderRootViewModel RootPlaylistFolder { get; private set; }

        /// <summary>
        /// Return a collection of root nodes. v2.3.0 Added support for Shared Categories (4-30-12)
        /// </summary>
        public ObservableCollection<PlaylistCategoryFolderRootViewModel> RootPlaylistFolders { get; private set; }

        public PlaylistCategoryFolderRootViewModel CurrentRootFolder
        {
            get { return _currentRootFolder; }
            set
            {
                if (!ReferenceEquals(_currentRootFolder, value))
                {
                    _currentRootFolder = value;
                    RaisePropertyChanged("CurrentRootFolder");
                }
            }
        }
        /// <summary>
        /// Track the selected playlist item
        /// </summary>
        /// <remarks>
        /// The old design allowed for selecting any playlist subcategory, but this design constraint has been made obsolete.
        /// </remarks>
        public CategoryTreeNodeViewModel SelectedPlaylist
        {
            get { return _selectedPlaylist; }
            set
            {
                if (!ReferenceEquals(_selectedPlaylist, value))
                {
                    _selectedPlaylist = value;
                    // Fixed a NullReferenceException at runtime with the Select command.
                    if (_selectedPlaylist != null)
                    {
                        // Picks the root folder whose direct subcategories contain this playlist's
                        // id; stays null when the playlist sits deeper or in no root.
                        CurrentRootFolder = RootPlaylistFolders
                            .Where(x => x.Subcategories.Select(y => y.CategoryId).Contains(_selectedPlaylist.CategoryId))
                            .FirstOrDefault();
                    }
                    RaisePropertyChanged("SelectedPlaylist");
                }
            }
        }


        /// <summary>
        /// The category the user has selected in the tree
        /// </summary>
        public CategoryTreeNodeViewModel SelectedCategory
        {
            get { return _selectedCategory; }
            set
            {
                if (!ReferenceEquals(_selectedCategory, value))
                {
                    _selectedCategory = value;
                    RaisePropertyChanged("SelectedCategory");
                    // Selecting a category also activates it, so the browser content follows
                    // selection.
                    ActiveCategory = _selectedCategory;
                }
            }
        }

        /// <summary>
        /// The category the user has explicitly activated by double-clicking it. The actual browser content will always correspond to the active category.
        /// </summary>
        public CategoryTreeNodeViewModel ActiveCategory
        {
            get
            {
                return _activeCategory;
            }
            private set
            {
                if (!ReferenceEquals(value, this._activeCategory))
                {
                    _activeCategory = value;
                    RaisePropertyChanged("ActiveCategory");
                }
            }
        }

        public RelayCommand DisableDraggingCommand { get; private set; }

        public RelayCommand<DragEventArgs> HandleDragEffectsCommand { get; private set; }

        public RelayCommand<MouseButtonEventArgs> SetDragStartPointCommand { get; private set; }

        public RelayCommand<MouseEventArgs> TryStartDraggingCommand { get; private set; }

        public RelayCommand<RoutedPropertyChangedEventArgs<object>> UpdateSelectedItemCommand { get; private set; }


        /// <summary>
        /// Builds sample nodes in design mode; otherwise builds the tree from the category manager.
        /// </summary>
        public CategoryTreeViewModel()
        {
            if (IsInDesignMode)
            {
                var dummyChildCollection = new List<CategoryTreeNodeViewModel>();
                dummyChildCollection.Add(new SystemFilterCategoryFolderRootViewModel(new DesignTimeTypes.SystemFilterCategoryFolderTreeNode()));
                dummyChildCollection.Add(new GroupedFilterCategoryFolderRootViewModel(new DesignTimeTypes.GroupedFilterCategoryFolderTreeNode()));

                AllNodes = new CollectionView(dummyChildCollection);

                RootSystemFilters = AllNodes;
                RootPlaylistFolder = null; // no design-mode testing required
                // Always null in design mode, so the root folder lookup in the setter is skipped.
                SelectedPlaylist = RootPlaylistFolder;
            }
            else
            {
                // Resolves services directly so the tree is rebuilt from the manager's current
                // category tree.
                var categoryManager = ViewModelContainer.Resolve<ICategoryManager>(); // Do not get any cached view models here!
                var fileUploader = ViewModelContainer.Resolve<IFileUploader>();
                var dispatcher = ViewModelContainer.Resolve<Dispatcher>();
                Exception ex = ErrorGenerator.NullException(categoryManager, "categoryManager") ??
                    ErrorGenerator.NullException(fileUploader, "fileUploader") ??
                    ErrorGenerator.NullException(dispatcher, "dispatcher");
                if (ex != null)
                    throw ex;

                var rootNodes = categoryManager.CategoryTree.RootNodes.Select(x => x.AsViewModel(null)).ToList();
                AllNodes = new CollectionView(rootNodes);

                // Note: This was optimized hackily--there is probably a much better way to get the root playlist folder
                RootPlaylistFolder = rootNodes
                    .Where(x => x is PlaylistCategoryFolderRootViewModel && (x.Name == "Shared Playlists" || x.Name == "Playlists"))
                    .Cast<PlaylistCategoryFolderRootViewModel>()
                    .FirstOrDefault();

                RootPlaylistFolders = new ObservableCollection<PlaylistCategoryFolderRootViewModel>(
                    rootNodes.Where(x => x is PlaylistCategoryFolderRootViewModel)
                        .OrderBy(y => y.Name)
                        .Cast<PlaylistCategoryFolderRootViewModel>());

                var globalFilterSubcategories = new List<CategoryTreeNodeViewModel>();

                // Single throws unless exactly one system filter root exists.
                var rootSystemFilters = rootNodes
                    .Where(x => x is SystemFilterCategoryFolderRootViewModel)
                    .Cast<SystemFilterCategoryFolderRootViewModel>().Single();
                // Flattens system filter children together with uncategorised roots into one
                // top-level filter list.
                globalFilterSubcategories.AddRange(rootSystemFilters.Subcategories);
                // A gobal filter HACK for folks that haven't setup custom filter folders
                globalFilterSubcategories.AddRange(rootNodes.Where(x =>
                        !(x is PlaylistCategoryFolderRootViewModel) &&
                        !(x is CustomFilterCategoryFolderRootViewModel) &&
                        !(x is SystemFilterCategoryFolderRootViewModel)));

                RootSystemFilters = new CollectionView(globalFilterSubcategories);

                // Hook up commands
                HandleDragEffectsCommand = new RelayCommand<DragEventArgs>(HandleDragEffectsOperation);
                SetDragStartPointCommand = new RelayCommand<MouseButtonEventArgs>(SetDragStartPointOperation);
                TryStartDraggingCommand = new RelayCommand<MouseEventArgs>(TryStartDraggingOperation);
                UpdateSelectedItemCommand = new RelayCommand<RoutedPropertyChangedEventArgs<Object>>(UpdateSelectedItemOperation);
                DisableDraggingCommand = new RelayCommand(DisableDraggingOperation);
            }
        }

        bool canDrag = true;

        /// <summary>
        /// Reports Move over the tree while dragging is allowed, so drops are shown as accepted.
        /// </summary>
        void HandleDragEffectsOperation(DragEventArgs e)
        {
            if (canDrag)
                e.Effects = DragDropEffects.Move;
            else
                e.Effects = DragDropEffects.None;
        }

        void SetDragStartPointOperation(MouseButtonEventArgs e)
        {
            canDrag = true;
            // Resets canDrag on each press; the press point is the origin for the drag distance
            // check.
            startPoint = NativeMethods.CorrectGetPosition((Visual)e.Source);
        }

        void TryStartDraggingOperation(MouseEventArgs e)
        {
            // Drags on a Thumb, such as a scrollbar, never start a drag.
            if (e.OriginalSource.GetType() != typeof(Thumb))
            {
                // A start point of (0, 0) is taken as no press recorded yet; a press exactly at
                // the origin therefore cannot start a drag.
                if (e.LeftButton == MouseButtonState.Released || canDrag == false || startPoint == new Point(0, 0))
                {
                    EndDrag();
                    return;
                }

                Point nativeMousePosition = NativeMethods.CorrectGetPosition((Visual)e.Source);

                if (!isDragging)
                {
                    // See if we are trying to drag!
                    Vector diff = startPoint - nativeMousePosition;
                    // A drag starts only after the pointer moves past the system minimum distance
                    // on either axis, so plain clicks do not drag.
                    if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                        Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {
                        isDragging = true;
                        // DoDragDrop blocks until the drop ends; isDragging stays true until a
                        // later move with the button released calls EndDrag.
                        StartDragging((DependencyObject)e.Source);
                        return;
                    }
                }

            }
        }

        void UpdateSelectedItemOperation(RoutedPropertyChangedEventArgs<Object> e)
        {
            if (e.NewValue != null)
            {
                // Only playlist selections may be dragged; other node types switch dragging back
                // off below.
                canDrag = true; // Enables Drag Thereby enabling Drop Effect
                selectedItemType = e.NewValue.GetType();


                // Compares the exact type, so subclasses of PlaylistCategoryViewModel are not
                // draggable.
                if (e.NewValue.GetType() == typeof(PlaylistCategoryViewModel))
                {
                    selectedItem = e.NewValue as CategoryTreeNodeViewModel;
                }
                else
                {
                    canDrag = false;
                }

            }
        }


        void DisableDraggingOperation()
        {
            canDrag = false;
        }

        void StartDragging(DependencyObject dragSource)
        {

            // do drag and drop
            if ((selectedItemType != null) &&
                (selectedItem != null) &&
                DraggableTypes.CanDrag(selectedItemType))
            {
                // The data is keyed by the selected item's runtime type, so drop targets must ask
                // for that same type.
                DataObject obj = new DataObject(selectedItemType, selectedItem);
                DragDrop.DoDragDrop(dragSource, obj, DragDropEffects.Move);
            }
        }

        void EndDrag()
        {
            isDragging = false;
        }
    }

}
