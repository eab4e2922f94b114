/*
 * Edits the moods of one media item through a working copy that lists each mood from the mood
 * manager. Add and delete change only that copy. AcceptChanges applies the differences to the
 * item's MoodSet and then asks the window to close through the default messenger. Cancel sends the
 * same request without applying anything.
 */
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
	public class MoodsEditorViewModel : ViewModelBase, System.IDisposable
	{
		private const string CURRENT_STATE = "CurrentState";
		private readonly IMediaItem _selectedItem;
		private readonly ObservableCollection<IMood> _availableMoods;
		private readonly ObservableCollection<MoodLineItem> _currentState;
		
		public ObservableCollection<IMood> AvailableMoods
		{
			get { return _availableMoods; }
		}

		public ObservableCollection<MoodLineItem> CurrentState
		{
			get { return _currentState; }
		}

		public MoodsEditorViewModel(IMediaItem mediaItem, IMoodManager moodManager)
		{
			_selectedItem = mediaItem;
			_currentState = new ObservableCollection<MoodLineItem>();
			_availableMoods = new ObservableCollection<IMood>();

			AddCommand = new RelayCommand(DoAddMood);
			DeleteCommand = new RelayCommand<MoodLineItem>((param)=>DoDelete(param));
			OkCommand = new RelayCommand(AcceptChanges);

			foreach (IMood item in moodManager.Moods)
			{
				_availableMoods.Add(item);
			}

			foreach (var mood in mediaItem.MoodSet.Items)
			{
				_currentState.Add(new MoodLineItem
				                   	{
				                   		Mood = _availableMoods.Where(i => i == mood).Single()
				                   	});
			}
		}

		public ICommand OkCommand { get; private set; }
		public ICommand AddCommand { get; private set; }
		public ICommand DeleteCommand { get; private set; }

		public void DoAddMood()
		{
			// If there is no default mood in set.
			if (_currentState.Where(i => i.Name == "Default").Count() == 0)
			{
				// Adds the first available mood and throws if there are none. Nothing is added
				// while a line item is named Default, yet CurrentState is raised either way.
				_currentState.Add(new MoodLineItem
				                  	{
				                  		Mood = AvailableMoods.First()
				                  	});
			}
			RaisePropertyChanged(CURRENT_STATE);
		}
		private void DoDelete(MoodLineItem Mood)
		{
			_currentState.Remove(Mood);
			RaisePropertyChanged(CURRENT_STATE);
		}
		public void AcceptChanges()
		{
			IList<IMood> moodsToAdd = new List<IMood>();

			// Both difference lists are built before MoodSet changes, so MoodSet.Items is never
			// modified while it is being enumerated.
			foreach (IMood item in _currentState.Select(i => i.Mood))
			{
				if (!_selectedItem.MoodSet.Items.Contains(item))
				{
					moodsToAdd.Add(item);
				}
			}

			IList<IMood> moodsToRemove = new List<IMood>();
			foreach (var mood in _selectedItem.MoodSet.Items)
			{
				// If _currentState does not contain any mood that was origninally in the selectedItem.
				if (_currentState.Where(i => i.Mood == mood).Count() == 0)
				{
					moodsToRemove.Add(mood);
				}
			}

			// Removals run before additions. With A and B on the item and B and C in the copy, A
			// is removed, C is added and B stays.
			foreach (var item in moodsToRemove)
			{
				_selectedItem.MoodSet.Remove(item);
			}
			foreach (var item in moodsToAdd)
			{
				_selectedItem.MoodSet.Add(item);
			}
			// Close the window.
			Messenger.Default.Send("", "CLOSE_MOOD_EDITOR_WINDOW");
		}

		public static void DoCancelChanges()
		{
			Messenger.Default.Send("", "CLOSE_MOOD_EDITOR_WINDOW");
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
