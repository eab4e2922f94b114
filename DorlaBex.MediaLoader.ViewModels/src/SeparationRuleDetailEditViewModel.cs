/*
 * Edits one separation rule within an editable session opened from the read-only
 * schedule-and-rotation manager by calling Edit(). An edit or create message opens the session,
 * retrieves or creates the rule, wraps it in a new SeparationRuleViewModel and shows the view.
 * Save stores the session, sends a SeparationRuleSaveMessage carrying the rule, and then exits;
 * Cancel only exits. Exit disposes and clears the session and hides the view. In design mode no
 * commands exist and no messages are registered.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using DorlaBex.MediaLoader.Contracts;


namespace DorlaBex.MediaLoader.ViewModels
{
	public sealed class SeparationRuleDetailEditViewModel : ViewModelBase
	{
		#region Member Fields

		/// <summary>
		/// Each name must match its bound property exactly, or the view will not refresh.
		/// </summary>
		private const string SEPARATION_RULE_NAME = "Name";
		private const string SEPARATION_RULE_VIEWMODEL = "SeparationRuleViewModel";
		private const string IS_NAME_EDITABLE = "IsNameEditable";
		private const string IS_NAME_UNIQUE_AND_NOT_EMPTY = "IsNameUniqueAndNotEmpty";

		private IScheduleAndRotationManager _scheduleAndRotationManager;
		private SeparationRuleViewModel _separationRuleViewModel;
		private Messenger _messenger;
		private bool _isViewVisible;
		private ISeparationRule _separationRule;

		#endregion

		#region Constructors

		public SeparationRuleDetailEditViewModel()
		{
			// Design mode returns here, so SaveCommand, CancelCommand and the messenger stay null.
			if (IsInDesignMode == true) return;

			// Save is gated only by the name check.
			this.SaveCommand = new RelayCommand(DoSaveCommand, CanSaveCommand);
			this.CancelCommand = new RelayCommand(DoCancelCommand);

			_messenger = ViewModelContainer.Resolve<Messenger>();
			_messenger.Register<SeparationRuleEditMessage>(this, HandleIncomingEditMessage);
			_messenger.Register<SeparationRuleCreateMessage>(this, HandleIncomingCreateMessage);
		}
		#endregion

		#region Bindable Properties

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

		
		public bool IsNameEditable
		{
			// When no rule is loaded, renaming is reported as allowed.
			get { return (SeparationRule != null) ? SeparationRule.CanRename() : true; }
		}

		public bool IsNameUniqueAndNotEmpty
		{
			get 
			{
				bool isUnique = true;

				if (_scheduleAndRotationManager != null)
				{
					// Counts the session's rules whose names match, ignoring case. One match
					// passes, but "Gap" and "GAP" give a count of 2 and fail.
					int countOfMatchingNames = _scheduleAndRotationManager.SeparationRuleManager.SeparationRules.Where(x => string.Equals(x.Name, this.Name, StringComparison.OrdinalIgnoreCase)).Count();
					isUnique = (countOfMatchingNames <= 1);
				}

				// An empty name fails even when it is unique, which includes the case where no
				// rule is loaded.
				return isUnique && !string.IsNullOrEmpty(this.Name);
			}
		}

		public string Name
		{
			get { return (SeparationRule != null) ? SeparationRule.Name : string.Empty; }
			set
			{
				// The comparison ignores case, so a change that only alters letter case is
				// discarded.
				if (string.Equals(this.SeparationRule.Name, value, StringComparison.OrdinalIgnoreCase)) return;

				this.SeparationRule.Name = value;

				RaisePropertyChanged(SEPARATION_RULE_NAME);
				// Validity is re-raised because uniqueness depends on the new name.
				RaisePropertyChanged(IS_NAME_UNIQUE_AND_NOT_EMPTY);
			}
		}

		public ISeparationRule SeparationRule 
		{
			get { return _separationRule; }
			set
			{
				_separationRule = value;
				// Only this name is raised here. The Name and validity notifications come from the
				// SeparationRuleViewModel setter, which the handlers call right after this one.
				RaisePropertyChanged("SeparationRule");
			}
		}

		/// <summary>
		/// Contains values for BindingSource 'bsrViewModel'. View should bind to this specific instance of a SeparationRuleViewModel.
		/// </summary>
		public SeparationRuleViewModel SeparationRuleViewModel
		{
			get { return _separationRuleViewModel;  }
			set
			{
				_separationRuleViewModel = value;

				// These notifications read values from SeparationRule, so that rule must be
				// assigned before this setter runs.
				RaisePropertyChanged(SEPARATION_RULE_VIEWMODEL);
				RaisePropertyChanged(SEPARATION_RULE_NAME);
				RaisePropertyChanged(IS_NAME_EDITABLE);
				RaisePropertyChanged(IS_NAME_UNIQUE_AND_NOT_EMPTY);
			}
		}

		#endregion

		#region Commands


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
		#endregion

		#region Command Handlers

		private void DoSaveCommand()
		{
			// The message is sent after Save and before Exit disposes the session.
			_scheduleAndRotationManager.Save();

			// send message of save event
			_messenger.Send<SeparationRuleSaveMessage>(new SeparationRuleSaveMessage(this.SeparationRule));

			Exit();
		}

		private bool CanSaveCommand()
		{
			return (this.IsNameUniqueAndNotEmpty);
		}

		private void DoCancelCommand()
		{
			Exit();
		}

		#endregion

		#region Message Handling

		private void HandleIncomingEditMessage(SeparationRuleEditMessage message)
		{
			// The session is assigned first, so the validity notification raised by the
			// SeparationRuleViewModel setter can query it.
			_scheduleAndRotationManager = ViewModelContainer.Resolve<IScheduleAndRotationManagerReadOnly>().Edit();
			this.SeparationRule = _scheduleAndRotationManager.SeparationRuleManager.Retrieve(message.SeparationRuleId);
			this.SeparationRuleViewModel = new SeparationRuleViewModel(this.SeparationRule);
			this.IsViewVisible = true;
		}

		private void HandleIncomingCreateMessage(SeparationRuleCreateMessage message)
		{
			_scheduleAndRotationManager = ViewModelContainer.Resolve<IScheduleAndRotationManagerReadOnly>().Edit();
			// The rule is created under the message's name; if that name is already taken or
			// empty, Save stays disabled until it is changed.
			this.SeparationRule = _scheduleAndRotationManager.SeparationRuleManager.Create(message.SeparationRuleName);
			this.SeparationRuleViewModel = new SeparationRuleViewModel(this.SeparationRule);
			this.IsViewVisible = true;
		}

		#endregion

		#region ViewModel Overrides

		public override void Cleanup()
		{
			// Removes the two registrations made in the constructor.
			_messenger.Unregister<SeparationRuleEditMessage>(this, HandleIncomingEditMessage);
			_messenger.Unregister<SeparationRuleCreateMessage>(this, HandleIncomingCreateMessage);
			base.Cleanup();
		}

		#endregion

		#region Private Helper Methods

		private void Exit()
		{
			// After this, IsNameUniqueAndNotEmpty skips the uniqueness check, and a new message is
			// needed before the rule can be edited again.
			_scheduleAndRotationManager.Dispose();
			_scheduleAndRotationManager = null;
			this.IsViewVisible = false;
		}

		#endregion
	}
}
