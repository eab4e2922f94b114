using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Data;
using Evlalio.Utilities.Threading;
using log4net;
using Unity;
using DorlaBex.Callezo.Core;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using DorlaBex.MediaLoader.Contracts;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Data;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using DorlaBex.MediaLoader.Contracts;

using DorlaBex.MediaLoader.ViewModels.Properties;
using DorlaBex.Callezo.DataStructureExtensions;


namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Provides the resources and abilities for searching a media library. Associated with <c>SearchLibraryView</c>.
    /// </summary>
    public sealed class SearchLibraryViewModel : ViewModelBase, IDragSource
    {
        #region private fields

        /// <summary>
        /// Library being searched. Its MediaItemSetChanged event reruns the search.
        /// </summary>
        private IMediaItemLibrary library;

        private IOrderedMediaItemList queue;

        /// <summary>
        /// Backs CollectionView. It is only cleared and refilled on the UI dispatcher, because
        /// Update runs on a thread-pool thread.
        /// </summary>
        private BufferedObservableCollection<SearchLibraryItemViewModel> observableItems;


        // MediaTypes
        private MediaTypeItemViewModel mediaTypes;

        /// <summary>
        /// Used to marshal result updates from the background search back to the UI thread.
        /// </summary>
        private Dispatcher mainUIDispatcher;

        private QueueSelectionManager queueSelectionManager;

        /// <summary>
        /// If true then the reloading process starts
        /// </summary>
        private volatile bool shouldUpdate = false;

        /// <summary>
        /// Backs <c>SearchTerm</c>.
        /// </summary>
        private string searchTerm = String.Empty;

        /// <summary>
        /// Stores the locker object for the search function.
        /// </summary>
        private object searchUpdateLocker = new object();

        /// <summary>
        /// Stores the text for the search status.
        /// </summary>
        private string status = String.Empty;

        private string matchAll = String.Empty;
        private string matchExact = String.Empty;
        private string matchAny1 = String.Empty;
        private string matchAny2 = String.Empty;
        private string matchAny3 = String.Empty;

        #endregion

        #region construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public SearchLibraryViewModel()
        {
            // The designer gets fixed sample values and no container lookups, so the view can
            // render without the library or queue.
            if (IsInDesignMode)
            {
                this.SearchTerm = "type search here";
                this.ShouldHighlightSearchWords = true;
                this.ShouldSearchAlbum = true;
                this.ShouldSearchArtist = true;
                this.ShouldSearchBuyLink = false;
                this.ShouldSearchCatalog = false;
                this.ShouldSearchComment = false;
                this.ShouldSearchComposer = false;
                this.ShouldSearchFileName = false;
                this.ShouldSearchGenres = false;
                this.ShouldSearchIsrc = false;
                this.ShouldSearchLabel = false;
                this.ShouldSearchLyrics = false;
                this.ShouldSearchMoods = false;
                this.ShouldSearchPLine = false;
                this.ShouldSearchTitle = true;
                this.ShouldSearchTrackNumber = false;
                this.ShouldSearchUniversalProductCode = false;
                this.ShouldSearchWebsite = false;
                this.ShouldSearchYear = false;
            }
            else
            {
                // Registers this instance so other components can resolve this view model from the
                // container.
                DependencyInjectionContainer.GetContainer().RegisterInstance(this);
                this.library = DependencyInjectionContainer.GetContainer().Resolve<IMediaItemLibrary>();
                this.queue = DependencyInjectionContainer.GetContainer().Resolve<IQueuePlaylist>();
                this.mainUIDispatcher = DependencyInjectionContainer.GetContainer().Resolve<Dispatcher>();
                this.queueSelectionManager = DependencyInjectionContainer.GetContainer().Resolve<QueueSelectionManager>();

                // Only the first missing dependency is reported, because the ?? chain stops at the
                // first non-null exception.
                ArgumentException ae = ErrorGenerator.NullException(this.library, "library") ??
                                       ErrorGenerator.NullException(this.queue, "queue") ??
                                       ErrorGenerator.NullException(this.mainUIDispatcher, "mainUIDispatcher") ??
                                       ErrorGenerator.NullException(this.queueSelectionManager, "queueSelectionManager");
                if (ae != null)
                {
                    throw ae;
                }

                // Selection starts as an empty list, so the command guards can read Count before
                // the view attaches its own selection list.
                this.observableItems = new BufferedObservableCollection<SearchLibraryItemViewModel>();
                this.CollectionView = new ListCollectionView(observableItems);
                this.SelectedItems = new List<SearchLibraryItemViewModel>();

                this.AttachSelectedItemsListCommand = new RelayCommand<IList>(this.AttachSelectedItemsListOperation);
                this.RefreshCommand = new SecureRelayCommand(this.RefreshOperation);
                this.CloseCommand = new SecureRelayCommand(this.CloseOperation);
                // Queue, delete, playlist and edit commands are enabled only while something is
                // selected. Each one is also gated by its resource permission.
                this.QueueBottomCommand = new SecureRelayCommand(this.QueueBottomOperation, this.ContainsSelectedItems,  ResourcePermissions.QueueModification);
                this.QueueTopCommand = new SecureRelayCommand(this.QueueTopOperation, this.ContainsSelectedItems, ResourcePermissions.QueueModification);
                this.RemoveFromAllCommand = new SecureRelayCommand(this.RemoveFromAllOperation, this.ContainsSelectedItems, ResourcePermissions.DeleteMediaItem);
                this.AddToPlaylistCommand = new SecureRelayCommand(this.AddToPlaylistOperation, this.ContainsSelectedItems, ResourcePermissions.AddToPlaylist);
                this.EditSelectedItemsCommand = new SecureRelayCommand(this.EditSelectedItemsOperation, this.ContainsSelectedItems, ResourcePermissions.EditMediaItem);
                this.EditSingleMediaItemCommand = new SecureRelayCommand<SearchLibraryItemViewModel>(this.EditSingleMediaItemOperation, null, ResourcePermissions.EditMediaItem);
                this.AddSingleItemToQueueCommand = new SecureRelayCommand<SearchLibraryItemViewModel>(this.AddSingleItemToQueueOperation, null, ResourcePermissions.QueueModification);
                // The action does nothing. The command exists only to carry the Search permission,
                // and searches run from the property setters.
                this.SearchCommand = new SecureRelayCommand(() => { }, null, ResourcePermissions.Search);

                // The "Any Media Type" entry is put at index 0 and used as the initial selection,
                // so the list opens unfiltered.
                var anyMediaType = MediaTypeViewModel.CreateTemporaryMediaType("Any Media Type");
                IList<MediaTypeViewModel> mediatypes = this.library.MediaTypes.Select(x => new MediaTypeViewModel(x)).ToList();

                mediatypes.Insert(0, anyMediaType);
                mediaTypes = new MediaTypeItemViewModel(anyMediaType, mediatypes);
                // Rerun the search whenever the chosen media type changes.
                mediaTypes.SelectionChanged += MediaTypesSelectionChangedEventHandler;

                // Any change to the library's item set reruns the current search, so the results
                // never list deleted or stale items.
                this.library.MediaItemSetChanged += library_MediaItemSetChanged;
            }
        }

        private void library_MediaItemSetChanged(object sender, SetChangedEventArgs<IMediaItemReadOnly> e)
        {
            this.RefreshOperation();
        }

        /// <summary>
        /// Updates the checkbox bonds to the media types.
        /// </summary>
        private void MediaTypesSelectionChangedEventHandler(object sender, MediaTypeSelectionChangedEventArgs e)
        {
            // Selecting the same media type instance again does not trigger a new search.
            if (!ReferenceEquals(e.NewSelectedMediaType, e.OldSelectedMediaType))
            {
                this.RefreshOperation();
            }
        }
        #endregion

        #region Command operations

        /// <summary>
        /// Associates the list of selected items to this class
        /// </summary>
        /// <remarks>
        /// This function is needed for the eidt multiple media items function using the MVVM pattern
        /// </remarks>
        private void AttachSelectedItemsListOperation(IList selectedItems)
        {
            this.SelectedItems = selectedItems;
        }

        private void AddSingleItemToQueueOperation(SearchLibraryItemViewModel searchItem)
        {
            // The current bottom item is handed to the selection manager before the add starts,
            // marking where the inserted items will begin.
            queueSelectionManager.StartUserInsertAction(queue.BottomItem);
            queue.AsyncAddToBottom(new IMediaItemReadOnly[] { searchItem.WrappedItem });
        }

        /// <summary>
        /// Adds the selected items to the bottom of the queue playlist.
        /// </summary>
        private void QueueBottomOperation()
        {
            queueSelectionManager.StartUserInsertAction(queue.BottomItem);
            queue.AsyncAddToBottom(this.SelectedMediaItems);
        }

        /// <summary>
        /// Adds the selected items to the top of the queue playlist.
        /// </summary>
        private void QueueTopOperation()
        {
            // No anchor item is passed, because top insertion always begins at the start of the
            // queue.
            queueSelectionManager.StartUserInsertAction();
            queue.AsyncAddToTop(this.SelectedMediaItems);
        }

        /// <summary>
        /// Adds the selected items to another playlist.
        /// </summary>
        private void AddToPlaylistOperation()
        {
            // The playlist choice is left to whichever component handles AddToPlaylistMessage.
            var messenger = ViewModelContainer.Resolve<Messenger>();
            messenger.Send(new AddToPlaylistMessage(this.SelectedMediaItems));
        }

        /// <summary>
        /// Clears the search box and any other associated fields.
        /// </summary>
        private void CloseOperation()
        {
            // The advanced fields are written directly first, so they start no search of their
            // own. The view is then notified of the cleared terms, and the refresh below clears
            // the results.
            this.matchAll = String.Empty;
            this.matchAny1 = String.Empty;
            this.matchAny2 = String.Empty;
            this.matchAny3 = String.Empty;
            this.matchExact = String.Empty;
            this.SearchTerm = String.Empty;
            this.RaisePropertyChanged("AdvancedSearchTerm");
            this.RefreshOperation();
        }

        /// <summary>
        /// Removes the selected items from both the library and all playlists permanently
        /// </summary>
        private void RemoveFromAllOperation()
        {
            // Deletion is permanent across the library and every playlist, so it only happens
            // after an explicit Yes.
            MessageBoxResult result = System.Windows.MessageBox.Show("Are you sure you wish to permanently remove these items from the Library and remove it from all other playlists?", "Permanently Remove Items", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (result == MessageBoxResult.Yes)
            {
                List<Guid> ids = this.SelectedMediaItems.Select(x => x.MediaItemId).ToList();
                // Delete is not called with an empty id list.
                if (ids.Count > 0)
                {
                    this.library.Delete(ids);
                }
            }
        }

        /// <summary>
        /// Edit a selection of items but send the message and have someone else transfer the tag informtion.
        /// </summary>
        private void EditSelectedItemsOperation()
        {
            var messenger = ViewModelContainer.Resolve<Messenger>();
            messenger.Send(new ItemInfoEditMessage(this.SelectedMediaItems));
        }

        /// <summary>
        /// An editing operation for the item information. This sends a message and has someone else spawn the edit window.
        /// </summary>
        /// <param name="searchItem">The search item to edit.</param>
        private void EditSingleMediaItemOperation(SearchLibraryItemViewModel searchItem)
        {
            var messenger = ViewModelContainer.Resolve<Messenger>();
            messenger.Send(new ItemInfoEditMessage(searchItem.WrappedItem));
        }

        /// <summary>
        /// Call this to refresh the query and force an update.
        /// </summary>
        private void RefreshOperation()
        {
            this.shouldUpdate = true;
            // Setting the flag before queuing the work means a search already running will see it
            // again and run once more with the newest inputs.
            this.BeginUpdate();
        }

        /// <summary>
        /// Returns true if the items are not empty or if it is not null
        /// </summary>
        private bool ContainsSelectedItems()
        {
            // SelectedItems is assumed non-null here. The constructor sets it, and
            // AttachSelectedItemsListOperation replaces it.
            return this.SelectedItems.Count > 0;
        }

        #endregion

        #region background methods
        /// <summary>
        /// Asynchronously begins the update operation.
        /// </summary>
        /// <returns>The overall result.</returns>
        private IAsyncResult BeginUpdate()
        {
            // Runs Update on a thread-pool thread through the delegate's BeginInvoke. No one waits
            // on the result, so the UI thread never blocks on a search.
            Action action = new Action(Update);
            return action.BeginInvoke(null, null);
        }

        /// <summary>
        /// Update the view based on the search query
        /// </summary>
        private void Update()
        {
            this.AssignThreadName();

            // Double-checked flag. Queued calls that find it already cleared exit without taking
            // the lock. The check is repeated inside the lock so only one of several waiting calls
            // performs the search.
            if (this.shouldUpdate)
            {
                lock (this.searchUpdateLocker)
                {
                    if (this.shouldUpdate)
                    {
                        // Cleared before searching, so a term change made during this search sets
                        // it again and the next queued call repeats the search.
                        this.shouldUpdate = false;

                        // IsAdvancedSearch picks which input is parsed. Changing it does not start
                        // a search by itself.
                        if (this.IsAdvancedSearch)
                        {
                            SearchWords = SearchWordCollection.GetSearchWords(this.AdvancedSearchTerm);
                        }
                        else
                        {
                            SearchWords = SearchWordCollection.GetSearchWords(this.SearchTerm);
                        }

                        // An empty or whitespace-only term gives no word groups. The results are
                        // then cleared rather than listing the whole library.
                        if (SearchWords.Count <= 0)
                        {
                            this.mainUIDispatcher.Invoke(new Action(() =>
                                this.observableItems.Clear()
                                ));

                            return;
                        }

                        // Display numbers start at 1. The lambda increments the counter each time
                        // the Select is enumerated, which happens inside AddRange on the UI
                        // thread.
                        int index = 0;
                        // here we take the first n matching items so that the window doesn't lock the first time it opens
                        // else it could freeze the app until all the items were loaded.
                        var itemsToDisplay = library.Search((searchItems) => searchItems.Where(
                            x => SearchWords.Matches(x, this.ShouldSearchArtist, this.ShouldSearchTitle, this.ShouldSearchAlbum, this.ShouldSearchFileName)).Take(100)).Select(x => new SearchLibraryItemViewModel(x, ++index));

                        // Results replace the old list in a single dispatcher call, so the view
                        // never shows a mix of old and new matches.
                        this.mainUIDispatcher.Invoke(new Action(() =>
                            {
                                this.observableItems.Clear();
                                this.observableItems.AddRange(itemsToDisplay);
                            } 
                            ));
                    }
                }
            }
        }

        #endregion

        #region Data Setup
        /// <summary>
        /// Sets up the drag and drop functionality.
        /// </summary>
        /// <returns>A data object holding the media items to drag and drop.</returns>
        public IDataObject GenerateDragDataObject()
        {
            // ToList snapshots the selection, so changing the selection during a drag does not
            // change the dragged items.
            List<IMediaItemReadOnly> dragItems = this.SelectedMediaItems.ToList();

            // have mediaItems
            DataObject dragData = new DataObject(typeof(IEnumerable<IMediaItemReadOnly>), dragItems);

            return dragData;
        }

        #endregion

        #region UI properties

        /// <summary>
        /// Returns the selected items as an enumeration of <c>IMediaItemReadOnly</c>.
        /// </summary>
        public IEnumerable<IMediaItemReadOnly> SelectedMediaItems
        {
            get
            {
                // Lazy. Every enumeration reads the current SelectedItems. The cast throws if the
                // attached list holds anything other than SearchLibraryItemViewModel.
                var result = this.SelectedItems
                                 .Cast<SearchLibraryItemViewModel>()
                                 .Select(x => x.WrappedItem);

                return result;
            }
        }

        /// <summary>
        /// Returns the selected items as an enumeration of <c>SearchLibraryItemViewModel</c>.
        /// </summary>
        public IList SelectedItems { get; private set; }

        /// <summary>
        /// Gets a collection view backed by the <c>MediaItemsSearchResultList</c>.
        /// </summary>
        public ListCollectionView CollectionView { get; private set; }

        /// <summary>
        /// Returns a list of media items that represents the media types.
        /// </summary>
        public MediaTypeItemViewModel MediaTypes { get { return this.mediaTypes; } }

        /// <summary>
        /// Gets and sets the IsAdvancedSearch boolean. This tells you which search term you should use.
        /// </summary>
        public bool IsAdvancedSearch { get; set; }

        /// <summary>
        /// Set only by Update on a background thread. Each group is a set of alternatives, and an
        /// item must match every group.
        /// </summary>
        public SearchWordCollection SearchWords { get; private set; }

        /// <summary>
        /// Returns or sets the search term.
        /// </summary>
        public string SearchTerm
        {
            get
            {
                return this.searchTerm;
            }
            set
            {
                // Only a real change triggers a new search. PropertyChanged is raised in both
                // cases.
                if (this.searchTerm != value)
                {
                    this.searchTerm = value;
                    this.RefreshOperation();
                }
                this.RaisePropertyChanged("SearchTerm");
            }
        }

        /// <summary>
        /// Returns the advance search term.
        /// </summary>
        public string AdvancedSearchTerm
        {
            get
            {
                // Builds the same syntax the plain search box accepts. For example, MatchAll
                // "rock", MatchExact " pink floyd", MatchAny1 "a" and MatchAny3 "c" give: rock
                // "pink floyd" a | c
                StringBuilder sb = new StringBuilder(this.MatchAll);
                if (sb.Length > 0)
                {
                    sb.Append(" ");
                }
                if (this.MatchExact.Length > 0)
                {
                    // Leading spaces are trimmed so the quoted phrase doesn't start with a space.
                    // That space would become part of the exact phrase.
                    string quotes = this.MatchExact.TrimStart(' ');
                    sb.Append("\"");
                    sb.Append(quotes);
                    sb.Append("\" ");
                }
                // The alternatives are joined with " | ", and empty boxes are skipped, so no empty
                // alternative is produced.
                if (this.MatchAny1.Length > 0)
                {
                    sb.Append(this.MatchAny1);
                    if (this.MatchAny2.Length > 0)
                    {
                        sb.Append(" | " + this.MatchAny2);
                    }
                    if (this.MatchAny3.Length > 0)
                    {
                        sb.Append(" | " + this.MatchAny3);
                    }
                }
                else if (this.MatchAny2.Length > 0)
                {
                    sb.Append(this.MatchAny2);
                    if (this.MatchAny3.Length > 0)
                    {
                        sb.Append(" | " + this.MatchAny3);
                    }
                }
                else if (this.MatchAny3.Length > 0)
                {
                    sb.Append(this.MatchAny3);
                }

                return sb.ToString();
            }
        }

        public string MatchAll
        {
            get { return matchAll; }
            set
            {
                if (matchAll != value)
                {
                    this.matchAll = value;
                    // Notifies AdvancedSearchTerm, not MatchAll itself, because the composed term
                    // is what the view shows. The other Match setters work the same way.
                    this.RaisePropertyChanged("AdvancedSearchTerm");
                    this.RefreshOperation();
                }
            }
        }

        public string MatchExact
        {
            get { return matchExact; }
            set
            {
                if (matchExact != value)
                {
                    this.matchExact = value;
                    this.RaisePropertyChanged("AdvancedSearchTerm");
                    this.RefreshOperation();
                }
            }
        }

        public string MatchAny1
        {
            get { return matchAny1; }
            set
            {
                if (matchAny1 != value)
                {
                    this.matchAny1 = value;
                    this.RaisePropertyChanged("AdvancedSearchTerm");
                    this.RefreshOperation();
                }
            }
        }

        public string MatchAny2
        {
            get { return matchAny2; }
            set
            {
                if (matchAny2 != value)
                {
                    this.matchAny2 = value;
                    this.RaisePropertyChanged("AdvancedSearchTerm");
                    this.RefreshOperation();
                }
            }
        }

        public string MatchAny3
        {
            get { return matchAny3; }
            set
            {
                if (matchAny3 != value)
                {
                    this.matchAny3 = value;
                    this.RaisePropertyChanged("AdvancedSearchTerm");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Gets and sets the search status.
        /// </summary>
        public string Status
        {
            get { return status; }
            // Private setter. Only this class reports search status.
            private set
            {
                status = value;
                this.RaisePropertyChanged("Status");
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the Artist property.
        /// </summary>
        public bool ShouldSearchArtist
        {
            get { return Settings.Default.ShouldSearchArtist; }
            set
            {
                // Each search-field option is stored in user settings and saved at once, so it
                // persists between sessions. It reruns the search only when the value actually
                // changes. The option setters below follow the same pattern.
                if (value != Settings.Default.ShouldSearchArtist)
                {
                    Settings.Default.ShouldSearchArtist = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchArtist");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the Title property.
        /// </summary>
        public bool ShouldSearchTitle
        {
            get { return Settings.Default.ShouldSearchTitle; }
            set
            {
                if (value != Settings.Default.ShouldSearchTitle)
                {
                    Settings.Default.ShouldSearchTitle = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchTitle");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the Album property.
        /// </summary>
        public bool ShouldSearchAlbum
        {
            get { return Settings.Default.ShouldSearchAlbum; }
            set
            {
                if (value != Settings.Default.ShouldSearchAlbum)
                {
                    Settings.Default.ShouldSearchAlbum = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchAlbum");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the FileName property.
        /// </summary>
        public bool ShouldSearchFileName
        {
            get { return Settings.Default.ShouldSearchFileName; }
            set
            {
                if (value != Settings.Default.ShouldSearchFileName)
                {
                    Settings.Default.ShouldSearchFileName = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchFileName");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the Year property.
        /// </summary>
        public bool ShouldSearchYear
        {
            get { return Settings.Default.ShouldSearchYear; }
            set
            {
                if (value != Settings.Default.ShouldSearchYear)
                {
                    Settings.Default.ShouldSearchYear = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchYear");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the BuyLink property.
        /// </summary>
        public bool ShouldSearchBuyLink
        {
            get { return Settings.Default.ShouldSearchBuyLink; }
            set
            {
                if (value != Settings.Default.ShouldSearchBuyLink)
                {
                    Settings.Default.ShouldSearchBuyLink = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchBuyLink");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the TrackNumber property.
        /// </summary>
        public bool ShouldSearchTrackNumber
        {
            get { return Settings.Default.ShouldSearchTrackNumber; }
            set
            {
                if (value != Settings.Default.ShouldSearchTrackNumber)
                {
                    Settings.Default.ShouldSearchTrackNumber = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchTrackNumber");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the Comment property.
        /// </summary>
        public bool ShouldSearchComment
        {
            get { return Settings.Default.ShouldSearchComment; }
            set
            {
                if (value != Settings.Default.ShouldSearchComment)
                {
                    Settings.Default.ShouldSearchComment = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchComment");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the Genres property.
        /// </summary>
        public bool ShouldSearchGenres
        {
            get { return Settings.Default.ShouldSearchGenres; }
            set
            {
                if (value != Settings.Default.ShouldSearchGenres)
                {
                    Settings.Default.ShouldSearchGenres = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchGenres");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the Lyrics property.
        /// </summary>
        public bool ShouldSearchLyrics
        {
            get { return Settings.Default.ShouldSearchLyrics; }
            set
            {
                if (value != Settings.Default.ShouldSearchLyrics)
                {
                    Settings.Default.ShouldSearchLyrics = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchLyrics");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the PLine property.
        /// </summary>
        public bool ShouldSearchPLine
        {
            get { return Settings.Default.ShouldSearchPLine; }
            set
            {
                if (value != Settings.Default.ShouldSearchPLine)
                {
                    Settings.Default.ShouldSearchPLine = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchPLine");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the Composer property.
        /// </summary>
        public bool ShouldSearchComposer
        {
            get { return Settings.Default.ShouldSearchComposer; }
            set
            {
                if (value != Settings.Default.ShouldSearchComposer)
                {
                    Settings.Default.ShouldSearchComposer = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchComposer");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the Moods property.
        /// </summary>
        public bool ShouldSearchMoods
        {
            get { return Settings.Default.ShouldSearchMoods; }
            set
            {
                if (value != Settings.Default.ShouldSearchMoods)
                {
                    Settings.Default.ShouldSearchMoods = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchMoods");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the Website property.
        /// </summary>
        public bool ShouldSearchWebsite
        {
            get { return Settings.Default.ShouldSearchWebsite; }
            set
            {
                if (value != Settings.Default.ShouldSearchWebsite)
                {
                    Settings.Default.ShouldSearchWebsite = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchWebsite");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the Isrc property.
        /// </summary>
        public bool ShouldSearchIsrc
        {
            get { return Settings.Default.ShouldSearchIsrc; }
            set
            {
                if (value != Settings.Default.ShouldSearchIsrc)
                {
                    Settings.Default.ShouldSearchIsrc = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchIsrc");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the Label property.
        /// </summary>
        public bool ShouldSearchLabel
        {
            get { return Settings.Default.ShouldSearchLabel; }
            set
            {
                if (value != Settings.Default.ShouldSearchLabel)
                {
                    Settings.Default.ShouldSearchLabel = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchLabel");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the Catalog property.
        /// </summary>
        public bool ShouldSearchCatalog
        {
            get { return Settings.Default.ShouldSearchCatalog; }
            set
            {
                if (value != Settings.Default.ShouldSearchCatalog)
                {
                    Settings.Default.ShouldSearchCatalog = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchCatalog");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should examine the UniversalProductCode property.
        /// </summary>
        public bool ShouldSearchUniversalProductCode
        {
            get { return Settings.Default.ShouldSearchUniversalProductCode; }
            set
            {
                if (value != Settings.Default.ShouldSearchUniversalProductCode)
                {
                    Settings.Default.ShouldSearchUniversalProductCode = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldSearchUniversalProductCode");
                    this.RefreshOperation();
                }
            }
        }

        /// <summary>
        /// Returns or sets if the search should highlight the search words.
        /// </summary>
        public bool ShouldHighlightSearchWords
        {
            get { return Settings.Default.ShouldHighlightSearchWords; }
            set
            {
                if (value != Settings.Default.ShouldHighlightSearchWords)
                {
                    Settings.Default.ShouldHighlightSearchWords = value;
                    Settings.Default.Save();
                    this.RaisePropertyChanged("ShouldHighlightSearchWords");
                    // Highlighting does not change which items match, but it still triggers a new
                    // search like the other options.
                    this.RefreshOperation();
                }
            }
        }

        #endregion

        #region UI commands

        /// <summary>
        /// Gets or sets the command that handles to adding of the search results selection.
        /// </summary>
        public RelayCommand<IList> AttachSelectedItemsListCommand { get; set; }

        /// <summary>
        /// Gets the command that handles updating the search results.
        /// </summary>
        public SecureRelayCommand RefreshCommand { get; private set; }

        /// <summary>
        /// Gets the command that handles cleaning the search result so that it appears empty.
        /// </summary>
        public SecureRelayCommand CloseCommand { get; private set; }


        /// <summary>
        /// Gets the command that handles removing a song from all playlists and the library database
        /// </summary>
        public SecureRelayCommand RemoveFromAllCommand { get; private set; }

        /// <summary>
        /// Gets the command that handles adding the selected items from the search result into the bottom of the playlist queue.
        /// </summary>
        public SecureRelayCommand QueueBottomCommand { get; private set; }

        /// <summary>
        /// Gets the command that handles adding the selected items from the search result into the top of the playlist queue.
        /// </summary>
        public SecureRelayCommand QueueTopCommand { get; private set; }

        /// <summary>
        /// Gets the command that handles the adding of a selection of media items to a playlist.
        /// </summary>
        public SecureRelayCommand AddToPlaylistCommand { get; private set; }


        /// <summary>
        /// Gets the command that sends a message to allow editing of multiple tracks
        /// </summary>
        public SecureRelayCommand EditSelectedItemsCommand { get; private set; }

        /// <summary>
        /// Gets the command that handles the searching of the md entry.
        /// </summary>
        public SecureRelayCommand SearchCommand { get; private set; }

        /// <summary>
        /// Gets the command that allows a user to edit a single media item
        /// </summary>
        public SecureRelayCommand<SearchLibraryItemViewModel> EditSingleMediaItemCommand { get; private set; }

        public SecureRelayCommand<SearchLibraryItemViewModel> AddSingleItemToQueueCommand { get; private set; }

        #endregion

        /// <summary>
        /// Declared delegate signature for reporting selected and total durations and counts, with
        /// flags for unknown values.
        /// </summary>
        private delegate void DisplaySelectedStatusDelegate(TimeSpan selectedDuration, TimeSpan totalDuration,
                                                            int selectedCount, int totalCount,
                                                            bool selectedHasUnknownValues, bool totalHasUnknownValues);
    }
}
