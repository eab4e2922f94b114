/*
 * Edits one clockwheel within an editable session that is opened from the read-only
 * schedule-and-rotation manager by calling Edit(). A ClockwheelEditMessage or
 * ClockwheelCreateMessage opens the session, retrieves or creates the clockwheel, clears the
 * selected line item and shows the view. The commands add, delete and reorder line items, applying
 * each change both to the clockwheel and to the LineItems mirror collection. Save stores the
 * session and then exits; Cancel only exits; both go through Exit, which disposes the session,
 * clears it and hides the view. In design mode the constructor only builds one-entry sample lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
	public sealed class ClockwheelDetailEditViewModel : ViewModelBase
	{
		#region Member Fields

		/// <summary>
		/// Property names passed to RaisePropertyChanged; each must match a bound property name
		/// exactly, or the view will not refresh.
		/// </summary>
		private const string CLOCKWHEEL_PROPERTY = "Clockwheel";
		private const string SELECTED_CLOCKWHEEL_LINEITEM = "SelectedClockwheelLineItem";
		private const string IS_NAME_EDITABLE = "IsNameEditable";
		private const string CLOCKWHEEL_NAME = "Name";
		private const string IS_CLOCKWHEEL_NAME_UNIQUE_AND_NOT_EMPTY = "IsNameUniqueAndNotEmpty";


		/// <summary>
		/// Editable session set by either message handler. It is null before the first message and
		/// after Exit, and Categories, SeparationRules and every command handler read it.
		/// </summary>
		private IScheduleAndRotationManager _scheduleAndRotationManager;
		private IClockwheel _clockwheel;
		private IClockwheelLineItem _selectedClockwheelLineItem;
		private Messenger _messenger;
		private bool _isViewVisible;
		/// <summary>
		/// Filled only in design mode, and returned there by Categories and SeparationRules in
		/// place of session data.
		/// </summary>
		private ObservableCollection<ICategoryReadOnly> _designTimeCategories;
		private ObservableCollection<ISeparationRule> _designTimeSeparationRules;
		private ObservableCollection<IClockwheelLineItem> _lineItems;
		#endregion

		#region Constructors

		public ClockwheelDetailEditViewModel()
		{
			// Design mode returns before any command is created or any message is registered, so
			// only the sample lists exist.
			if (IsInDesignMode == true)
			{
				global::MediaLoader.Model.CategoryReadOnly category = new global::MediaLoader.Model.CategoryReadOnly("Playlists", CategoryType.Playlist, null, 1);
				global::MediaLoader.Model.SeparationRule rule = new global::MediaLoader.Model.SeparationRule() { Name = "No Rules" };
				_designTimeCategories = new ObservableCollection<ICategoryReadOnly>();
				_designTimeCategories.Add(category);
				_designTimeSeparationRules = new ObservableCollection<ISeparationRule>();
				_designTimeSeparationRules.Add(rule);
				return;
			}

			// Every editing command carries ResourcePermissions.ResourceCreate; only Save, MoveUp
			// and MoveDown pass a can-execute check.
			this.CreateLineItemCommand = new SecureRelayCommand(DoCreateLineItemCommand, null, ResourcePermissions.ResourceCreate);
			this.DeleteLineItemCommand = new SecureRelayCommand(DoDeleteLineItemCommand, null, ResourcePermissions.ResourceCreate);
			this.SaveCommand = new SecureRelayCommand(DoSaveCommand, CanSaveCommand, ResourcePermissions.ResourceCreate);
			this.CancelCommand = new SecureRelayCommand(DoCancelCommand, null, ResourcePermissions.ResourceCreate);
			this.MoveUpCommand = new SecureRelayCommand(DoMoveUpCommand, CanMoveUpCommand, ResourcePermissions.ResourceCreate);
			this.MoveDownCommand = new SecureRelayCommand(DoMoveDownCommand, CanMoveDownCommand, ResourcePermissions.ResourceCreate);
			// The view passes its selected-items list through this command. Until that happens
			// SelectedLineItems is null, so MoveUp and MoveDown stay disabled.
			this.AttachSelectedItemsListCommand = new RelayCommand<IList>(AttachSelectedItemsListOperation);

			// Registration binds this instance to the messenger until Cleanup unregisters both
			// handlers.
			_messenger = ViewModelContainer.Resolve<Messenger>();
			_messenger.Register<ClockwheelEditMessage>(this, HandleIncomingEditMessage);
			_messenger.Register<ClockwheelCreateMessage>(this, HandleIncomingCreateMessage);
		}
		#endregion

		#region Bindable Properties
		#region Command Properties
		public ICommand CreateLineItemCommand
		{
			get;
			private set;
		}

		public ICommand DeleteLineItemCommand
		{
			get;
			private set;
		}

		public ICommand SaveCommand
		{
			get;
			private set;
		}

		public ICommand CancelCommand
		{
			get;
			private set;
		}

		public ICommand MoveUpCommand
		{
			get;
			private set;
		}

		public SecureRelayCommand MoveDownCommand
		{
			get;
			private set;
		}

		public ICommand AttachSelectedItemsListCommand
		{
			get;
			private set;
		}

		#endregion

		#region Standard Properties
		public string Name
		{
			get { return (_clockwheel != null) ? _clockwheel.Name : string.Empty; }
			set
			{
				// The comparison ignores case, so renaming "morning" to "Morning" returns here and
				// the name is left unchanged.
				if (string.Equals(_clockwheel.Name, value, StringComparison.OrdinalIgnoreCase)) return;

				_clockwheel.Name = value;

				// Validity is re-raised along with Name because the uniqueness result depends on
				// the new name.
				RaisePropertyChanged(CLOCKWHEEL_NAME);
				RaisePropertyChanged(CLOCKWHEEL_PROPERTY);
				RaisePropertyChanged(IS_CLOCKWHEEL_NAME_UNIQUE_AND_NOT_EMPTY);
			}
		}

		public bool IsNameEditable
		{
			get 
			{
				// When no clockwheel is loaded, renaming is reported as allowed.
				bool canRename = true;
				if (_clockwheel != null)
				{
					canRename = _clockwheel.CanRename();
				}
				return canRename; 
			}
		}

		public bool IsNameUniqueAndNotEmpty
		{
			get
			{
				bool isUnique = true;

				if (_scheduleAndRotationManager != null && _clockwheel != null)
				{
					// Counts the session's clockwheels whose names match, ignoring case. One match
					// still passes as unique, but two entries such as "News" and "NEWS" give a
					// count of 2 and fail.
					int countOfMatchingNames = _scheduleAndRotationManager.ClockwheelManager.Clockwheels.Where(x => string.Equals(x.Name, _clockwheel.Name, StringComparison.OrdinalIgnoreCase)).Count();
					isUnique = (countOfMatchingNames <= 1);
				}

				// An empty name fails even when it is unique; with no clockwheel loaded, Name is
				// empty, so the result is false.
				return isUnique && !string.IsNullOrEmpty(this.Name);
			}
		}

		public bool IsViewVisible
		{
			get { return _isViewVisible; }
			set
			{
				if (_isViewVisible == value) return;

				_isViewVisible = value;
				RaisePropertyChanged("IsViewVisible");
			}
		}

		/// <summary>
		/// Read by Delete to find which items to remove; the move commands only check that it is
		/// non-empty.
		/// </summary>
		public IList SelectedLineItems
		{
			get;
			private set;
		}

		/// <summary>
		/// We need a mirror image of the lineitems collection so that when we select a movement operation from
		/// the context menu, we can move that LineItem up and down while still being able to mimic it back
		/// on the clockwheel object.  (Focus is still maintained on the moved lineitem).
		/// </summary>
		public ObservableCollection<IClockwheelLineItem> LineItems
		{
			get { return _lineItems; }
			private set
			{
				_lineItems = value;
				RaisePropertyChanged("LineItems");
			}
		}

		public IClockwheel Clockwheel
		{
			get { return _clockwheel; }
			set
			{
				_clockwheel = value;
				// The value must not be null, because its LineItems are copied into a fresh mirror
				// collection at once.
				this.LineItems = new ObservableCollection<IClockwheelLineItem>(Clockwheel.LineItems);

				// Name, editability and validity all derive from the new clockwheel, so each is
				// re-raised.
				RaisePropertyChanged(CLOCKWHEEL_PROPERTY);
				RaisePropertyChanged(CLOCKWHEEL_NAME);
				RaisePropertyChanged(IS_NAME_EDITABLE);
				RaisePropertyChanged(IS_CLOCKWHEEL_NAME_UNIQUE_AND_NOT_EMPTY);
			}
		}

		public IClockwheelLineItem SelectedClockwheelLineItem
		{
			get { return _selectedClockwheelLineItem; }
			set
			{
				_selectedClockwheelLineItem = value;
				RaisePropertyChanged(SELECTED_CLOCKWHEEL_LINEITEM);
			}
		}

		public ObservableCollection<ICategoryReadOnly> Categories
		{
			get
			{
				if (IsInDesignMode == false)
				{
					// Each read builds a new collection from the open session, so it needs a
					// session, and repeated reads return distinct instances.
					return new ObservableCollection<ICategoryReadOnly>(_scheduleAndRotationManager.Categories);
				}

				return _designTimeCategories;
			}
		}

		public ObservableCollection<ISeparationRule> SeparationRules
		{
			get
			{
				if (IsInDesignMode == false)
				{
					return new ObservableCollection<ISeparationRule>(_scheduleAndRotationManager.SeparationRuleManager.SeparationRules);
				}

				return _designTimeSeparationRules;
			}
		}

		#endregion
		#endregion


		#region Command Handlers

		private void DoCreateLineItemCommand()
		{
			// The new item takes the first category and the first separation rule, with Random
			// selection. First throws if either list is empty. The item is added to the clockwheel
			// and the mirror in the same step, so their positions stay aligned.
			IClockwheelLineItem item = this.Clockwheel.Add(this.Categories.First(), this.SeparationRules.First(), SelectionLogicType.Random);
			this.LineItems.Add(item);
		}

		private void DoDeleteLineItemCommand()
		{
			// The selection is copied first, so the loop does not enumerate a list that may change
			// as items leave LineItems.
			List<IClockwheelLineItem> items = this.SelectedLineItems.Cast<IClockwheelLineItem>().ToList();

			foreach (IClockwheelLineItem item in items)
			{
				// Each item is removed from both the clockwheel and the mirror to keep them in
				// step.
				this.Clockwheel.Remove(item);
				this.LineItems.Remove(item);
			}
		}

		private void DoSaveCommand()
		{
			// Save must run before Exit, because Exit disposes the session.
			this._scheduleAndRotationManager.Save();
			Exit();
		}


		private bool CanSaveCommand()
		{
			// Requires a valid name and at least one line item.
			return (this.IsNameUniqueAndNotEmpty && (this.LineItems.Count > 0));
		}

		private void DoCancelCommand()
		{
			Exit();
		}

		private void DoMoveUpCommand()
		{
			int index = 0;

			// Finds the selected item by reference and moves it one place up in both lists; for
			// example, index 2 becomes 1. If nothing matches, nothing moves.
			foreach (IClockwheelLineItem lineItem in this.LineItems)
			{
				if (lineItem == this.SelectedClockwheelLineItem)
				{
					this._clockwheel.Move((index - 1), this.SelectedClockwheelLineItem);
					this.LineItems.Move(index, index - 1);
					break;
				}

				index++;
			}

			// Re-raised so the view keeps the moved item selected.
			RaisePropertyChanged(SELECTED_CLOCKWHEEL_LINEITEM);
		}

		private bool CanMoveUpCommand()
		{
			bool isEnabled = false;

			if ((this.SelectedLineItems != null) && (this.SelectedLineItems.Count > 0))
			{
				// Enabled only when there are at least two items and the selected item is not the
				// first one.
				if ((this._clockwheel.LineItems.Count() > 1) && (this._clockwheel.LineItems.ToList()[0] != this.SelectedClockwheelLineItem))
				{
					isEnabled = true;
				}
			}

			return isEnabled;
		}

		private void DoMoveDownCommand()
		{
			// Iterates a copy of the clockwheel's items, and applies the index found there to both
			// the clockwheel and the mirror.
			List<IClockwheelLineItem> noneditable_lineitems = this._clockwheel.LineItems.ToList();
			int index = 0;
			foreach (IClockwheelLineItem lineItem in noneditable_lineitems)
			{
				if (lineItem == this.SelectedClockwheelLineItem)
				{
					this._clockwheel.Move((index + 1), this.SelectedClockwheelLineItem);
					this.LineItems.Move(index, index + 1);
					break;
				}
				index++;
			}

			RaisePropertyChanged(SELECTED_CLOCKWHEEL_LINEITEM);
		}

		private bool CanMoveDownCommand()
		{
			bool isEnabled = false;

			if ((this.SelectedLineItems != null) && (this.SelectedLineItems.Count > 0))
			{
				// Enabled only when there are at least two items and the selected item is not the
				// last one.
				if ((this._clockwheel.LineItems.Count() > 1) && (this._clockwheel.LineItems.Last() != this.SelectedClockwheelLineItem))
				{
					isEnabled = true;
				}
			}

			return isEnabled;
		}


		private void AttachSelectedItemsListOperation(IList selectedLineItems)
		{
			this.SelectedLineItems = selectedLineItems;
		}
		#endregion

		#region Message Handling

		private void HandleIncomingEditMessage(ClockwheelEditMessage message)
		{
			// The session is assigned before Clockwheel, because the notifications raised by that
			// setter read IsNameUniqueAndNotEmpty, which queries the session.
			_scheduleAndRotationManager = ViewModelContainer.Resolve<IScheduleAndRotationManagerReadOnly>().Edit();
			this.Clockwheel = _scheduleAndRotationManager.ClockwheelManager.Retrieve(message.ClockwheelId);
			// Clears any selection left over from an earlier edit.
			this.SelectedClockwheelLineItem = null;
			this.IsViewVisible = true;
		}

		private void HandleIncomingCreateMessage(ClockwheelCreateMessage message)
		{
			_scheduleAndRotationManager = ViewModelContainer.Resolve<IScheduleAndRotationManagerReadOnly>().Edit();
			this.Clockwheel = _scheduleAndRotationManager.ClockwheelManager.Create(message.ClockwheelName);
			this.SelectedClockwheelLineItem = null;
			this.IsViewVisible = true;
		}

		#endregion

		#region Private Helper Methods

		private void Exit()
		{
			// After this, IsNameUniqueAndNotEmpty skips the uniqueness check, and a new message is
			// needed before editing again.
			_scheduleAndRotationManager.Dispose();
			_scheduleAndRotationManager = null;
			this.IsViewVisible = false;
		}

		#endregion

		#region ViewModel Overrides

		public override void Cleanup()
		{
			// Removes the two registrations made in the constructor.
			_messenger.Unregister<ClockwheelEditMessage>(this, HandleIncomingEditMessage);
			_messenger.Unregister<ClockwheelCreateMessage>(this, HandleIncomingCreateMessage);
			base.Cleanup();
		}

		#endregion
	}
}
