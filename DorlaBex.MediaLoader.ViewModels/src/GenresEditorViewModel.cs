/*
 * Edits the genre set of one media item through a working list of line items, each bound to a
 * genre from the genre manager's list. Add and delete change only the working list.
 * `AcceptChanges` computes the differences against the item's `GenreSet`, applies them, and sends
 * the close message for the editor window; cancel sends the same message without applying
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using DorlaBex.MediaLoader.Contracts;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace DorlaBex.MediaLoader.ViewModels
{
    public class GenresEditorViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Name used for property change notification on `CurrentState`.
        /// </summary>
        private const string CURRENT_STATE = "CurrentState";
        private IMediaItem _selectedItem;
        private ObservableCollection<IGenre> _availableGenres;

        public ObservableCollection<IGenre> AvailableGenres
        {
            get { return _availableGenres; }
        }

        public ObservableCollection<GenreLineItem> CurrentState
        {
            get { return _currentState; }
        }

        private ObservableCollection<GenreLineItem> _currentState;

        public GenresEditorViewModel(IMediaItem mediaItem, IGenreManager genreManager)
        {
            _selectedItem = mediaItem;
            _currentState = new ObservableCollection<GenreLineItem>();
            _availableGenres = new ObservableCollection<IGenre>();
            AddCommand = new RelayCommand(DoAddGenre);
            DeleteCommand = new RelayCommand<GenreLineItem>(param =>
                                                                { DoDelete(param); });
            OkCommand = new RelayCommand(AcceptChanges);

            foreach (var genre in genreManager.Genres)
            {
                _availableGenres.Add(genre);
            }

            // Each current genre is matched by reference against the available list. `Single`
            // throws if a genre is missing from `genreManager.Genres` or appears there twice.
            foreach (var genre in mediaItem.GenreSet.Items)
            {
                _currentState.Add(new GenreLineItem()
                                      {
                                          Genre = _availableGenres.Where(i => i == genre).Single()
                                      });
            }
        }

        public ICommand OkCommand { get; private set; }
        public ICommand AddCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }

        public void DoAddGenre()
        {
            // A new line is added only when no line has the name "Default". It uses the first
            // available genre, and `First` throws if the list is empty.
            if (_currentState.Where(i => i.Name == "Default").Count() == 0)
            {
                _currentState.Add(new GenreLineItem()
                              {Genre = AvailableGenres.First()});
            }
            RaisePropertyChanged(CURRENT_STATE);
        }

        private void DoDelete(GenreLineItem genre)
        {
            // Removing a line that is not in the list is a no-op.
            _currentState.Remove(genre);
            RaisePropertyChanged(CURRENT_STATE);
        }

        public void AcceptChanges()
        {
            // Genres present in the working list but not in the item's set. A genre listed on two
            // lines is collected twice.
            IList<IGenre> newItems = new List<IGenre>();
            foreach (var genre in _currentState.Select(i => i.Genre))
            {
                if (!_selectedItem.GenreSet.Items.Contains(genre))
                {
                    newItems.Add(genre);
                }
            }

            IList<IGenre> deletedItems = new List<IGenre>();
            // Genres in the item's set that no line refers to any more.
            foreach (var genre in _selectedItem.GenreSet.Items)
            {
                if (_currentState.Where(i => i.Genre == genre).Count() == 0)
                {
                    deletedItems.Add(genre);
                }
            }

            // Removals are applied only after both lists are built, so `GenreSet.Items` is not
            // changed while it is being enumerated. The new genres are then added.
            foreach (var deletedItem in deletedItems)
            {
                _selectedItem.GenreSet.Remove(deletedItem);
            }

            foreach (var newItem in newItems)
            {
                _selectedItem.GenreSet.Add(newItem);
            }

            // The token string identifies the close message for the editor window; the payload is
            // empty.
            Messenger.Default.Send(String.Empty, "CLOSE_GENRE_EDITOR_WINDOW");
        }

        public static void DoCancelChanges()
        {
            // Static, so cancelling needs no instance, and nothing is written back.
            Messenger.Default.Send(String.Empty, "CLOSE_GENRE_EDITOR_WINDOW");
        }

        /// <summary>
        /// Run when the editor window closes; unregisters this view model from the messenger.
        /// </summary>
        public void Dispose()
        {
            Cleanup();
        }
    }
}
