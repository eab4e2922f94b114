/*
 * Presents an editable category together with its media items. The constructor wraps each media
 * item in a CategoryMediaItemViewModel, puts them behind a ListCollectionView and builds the
 * delete and rename commands. Renaming takes two steps: InitializeRenameCommand turns IsInEditMode
 * on and the view edits Name, then RenameCommand, or Return through RenameWithArgsCommand, commits
 * it only when the wrapped node accepts it. The indexer checks Name the same way. The view hands
 * in its selection list through AttachSelectedItemsListCommand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
	public class CategoryWithMediaItemsModifiableViewModel : CategoryTreeNodeModifiableViewModel, IItemSelection, ISearchable, IDataErrorInfo
	{
		#region Private Fields

		private ICategoryTreeNodeModifiableWithMediaItems categoryTreeNode;

		/// <summary>
		/// Edited copy of the category name, seeded from the base Name; setting it renames nothing
		/// until a rename command commits it.
		/// </summary>
		private string name;

		private bool isInEditMode;

		private bool keepFocus;

		/// <summary>
		/// Reads SearchTerm at each call, so every item view model built in the constructor sees
		/// the current term, not the one at construction time.
		/// </summary>
		private Func<string> searchTermFunction;
		#endregion

		#region Public Properties

		public ListCollectionView CollectionView
		{
			get
			{
				return _collectionView;
			}
		}

		public bool KeepFocus
		{
			get
			{
				return keepFocus;
			}
			set
			{
				keepFocus = value;
				RaisePropertyChanged("KeepFocus");
			}
		}

		public bool IsInEditMode
		{
			get
			{
				return isInEditMode;
			}
			set
			{
				// Raises PropertyChanged only on a real change, unlike KeepFocus and Name, which
				// raise it on every set.
				if (isInEditMode != value)
				{
					isInEditMode = value;
					RaisePropertyChanged("IsInEditMode");
				}
			}
		}

		public IEnumerable<IMediaItemReadOnly> SelectedMediaItems
		{
			get
			{
				// Lazily casts each entry of the attached list, so AttachSelectedItemsListCommand
				// must have run first and every selected entry must be a
				// CategoryMediaItemViewModel.
				return SelectedItems.Cast<CategoryMediaItemViewModel>().Select(x => x.WrappedItem);
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
				RaisePropertyChanged("Name");
			}
		}

		public string SearchTerm
		{
			get
			{
				return searchTerm;
			}
			set
			{
				searchTerm = value;
				RaisePropertyChanged("SearchTerm");
			}
		}

		public IList SelectedItems
		{
			get
			{
				return _selectedItems;
			}
			private set
			{
				_selectedItems = value;
			}
		}

		public RelayCommand<IList> AttachSelectedItemsListCommand { get; set; }
		
		public SecureRelayCommand DeleteCommand { get; private set; }

		public SecureRelayCommand InitializeRenameCommand { get; private set; }

		public SecureRelayCommand RenameCommand { get; private set; }

		public SecureRelayCommand<KeyEventArgs> RenameWithArgsCommand { get; private set; }

		public SecureRelayCommand UpdateStatusCommand { get; private set; }

		#endregion
		
		#region Private Fields

		private BufferedObservableCollection<CategoryMediaItemViewModel> observableItems =
			new BufferedObservableCollection<CategoryMediaItemViewModel>();

		private string searchTerm = string.Empty;

		private ListCollectionView _collectionView;

		private IList _selectedItems;
		#endregion

		#region Ctor
		public CategoryWithMediaItemsModifiableViewModel(ICategoryTreeNodeModifiableWithMediaItems node, CategoryTreeNodeViewModel parent)
			: base(node, parent)
		{
			categoryTreeNode = node;
			name = base.Name;
			searchTermFunction = () => SearchTerm;
			observableItems =
				new BufferedObservableCollection<CategoryMediaItemViewModel>(
					((ICategoryWithMediaItems)categoryTreeNode.Category).MediaItems.Select(
						x => new CategoryMediaItemViewModel(x, searchTermFunction)));

			_collectionView = new ListCollectionView(observableItems);
			
			AttachSelectedItemsListCommand = new RelayCommand<IList>(AttachSelectedItemsListOperation);
			DeleteCommand = new SecureRelayCommand(DeleteOperation, IsNotReadOnly, ResourcePermissions.Modify);
			InitializeRenameCommand = new SecureRelayCommand(InitializeRenameOperation, IsNotReadOnly, ResourcePermissions.Modify);
			RenameCommand = new SecureRelayCommand(RenameOperation, IsNotReadOnly, ResourcePermissions.Modify);
			RenameWithArgsCommand = new SecureRelayCommand<KeyEventArgs>(RenameOperation, IsNotReadOnly, ResourcePermissions.Modify);
			UpdateStatusCommand = new SecureRelayCommand(UpdateSelectedItemsStatus, null, ResourcePermissions.Modify);
		}
		#endregion
		
		#region IDataErrorInfo members

		public string Error
		{
			get { return String.Empty; }
		}

		public string this[string columnName]
		{
			get
			{
				string result = null;
				// Only the Name column is checked, and only for modifiable nodes; any other column
				// or a read-only node gives null, meaning no error.
				if (columnName == "Name" && !CanRename(name) && IsModifiable)
				{
					result = "Name already in use";
				}
					
				return result;
			}
		}

		#endregion
		#region Operations
		private void AttachSelectedItemsListOperation(IList selectedItems)
		{
			SelectedItems = selectedItems;
		}

		private void UpdateSelectedItemsStatus()
		{
		}
		
		private void DeleteOperation()
		{
			var answer = MessageBox.Show(
				string.Format((IFormatProvider)CultureInfo.InvariantCulture,
				              "Are you sure you want to delete the {0} category and all subcategories?", Name),
				"Delete Category", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);

			// Only an explicit Yes deletes; the dialog's default button is No.
			if (answer == MessageBoxResult.Yes)
			{
				categoryTreeNode.Delete();
			}
		}

		private void InitializeRenameOperation()
		{
			IsInEditMode = true;
		}

		private void RenameOperation()
		{
			// A refused name leaves edit mode on and sets KeepFocus instead, so the edit stays
			// open until the node accepts a name.
			if (CanRename(Name))
			{
				Rename(Name);
				IsInEditMode = false;
				KeepFocus = false;
			}
			else
			{
				KeepFocus = true;
			}
		}
		
		private void RenameOperation(KeyEventArgs e)
		{
			// Keys other than Return are ignored, so typing never commits; Return runs the same
			// check-then-rename steps as the parameterless overload.
			if (e.Key == Key.Return)
			{
				if (CanRename(Name))
				{
					Rename(Name);
					IsInEditMode = false;
					KeepFocus = false;
				}
				else
				{
					KeepFocus = true;
				}
			}
		}
		#endregion

		#region Query Methods
		private bool IsNotReadOnly()
		{
			return IsModifiable;
		}

		/// <summary>
		/// Matches the KeyEventArgs command's signature; the key is ignored and only IsModifiable
		/// decides.
		/// </summary>
		private bool IsNotReadOnly(KeyEventArgs e)
		{
			return IsModifiable;
		}
		#endregion
	}
}
