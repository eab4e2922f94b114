/*
 * Presents the schedule manager's separation rules as a bindable list and turns user commands into
 * messages or edits. Create and Edit do not change any rules themselves; they send
 * SeparationRuleCreateMessage or SeparationRuleEditMessage on the shared Messenger for an edit
 * view to act on. Remove opens an editable manager and saves the removal directly. The list stays
 * in sync in two ways: add and remove events from the read-only manager are applied item by item
 * on the dispatcher, and a SeparationRuleSaveMessage rebuilds the whole list and selects the saved
 * rule.
 */
using GalaSoft.MvvmLight;
using MediaLoader.Model;
using Unity;
using DorlaBex.MediaLoader.Contracts;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class SeparationRuleReadOnlyCollectionViewModel : ViewModelBase
    {
        private const string NEW_RULE = "New Rule";
        /// <summary>
        /// The property name that the save-message handler raises after replacing the collection;
        /// it must match the SeparationRules property.
        /// </summary>
        private const string SEPARATION_RULES = "SeparationRules";
        
        private IScheduleAndRotationManagerReadOnly _scheduleAndRotationManagerReadOnly;

        private SeparationRuleReadOnlyViewModel _selectedItem;
        private GalaSoft.MvvmLight.Messaging.Messenger _messenger;

        /// <summary>
        /// Each command is built with the SeparationRuleManagement permission, and all three stay
        /// null in design mode.
        /// </summary>
        public SecureRelayCommand CreateCommand { get; private set; }
        public SecureRelayCommand<ISeparationRuleReadOnly> EditCommand { get; private set; }
        public SecureRelayCommand<ISeparationRuleReadOnly> RemoveCommand { get; private set; }

        public ObservableCollection<SeparationRuleReadOnlyViewModel> SeparationRules { get; private set; }

        public SeparationRuleReadOnlyViewModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                // Unlike the other setters here, this one raises a change even when the same item
                // is assigned again.
                _selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }

        public SeparationRuleReadOnlyCollectionViewModel()
        {
            if (IsInDesignMode)
            {
                var rules = new ISeparationRuleReadOnly[]
                {
                    new SeparationRuleReadOnly(),
                    new SeparationRuleReadOnly(),
                    new SeparationRuleReadOnly()
                };
                SeparationRules = new ObservableCollection<SeparationRuleReadOnlyViewModel>(rules.Select(x => new SeparationRuleReadOnlyViewModel(x)));
            }
            else
            {
                CreateCommand = new SecureRelayCommand(DoCreate, ResourcePermissions.SeparationRuleManagement);
                EditCommand = new SecureRelayCommand<ISeparationRuleReadOnly>(DoEdit, CanEdit, ResourcePermissions.SeparationRuleManagement);
                RemoveCommand = new SecureRelayCommand<ISeparationRuleReadOnly>(DoRemove, ResourcePermissions.SeparationRuleManagement);

                // The messenger comes from DependencyInjectionContainer, while the manager comes
                // from ViewModelContainer; ViewModelContainer.SetContainer fills both, so it must
                // have run first.
                _messenger = DependencyInjectionContainer.GetContainer().Resolve<GalaSoft.MvvmLight.Messaging.Messenger>();
                _messenger.Register<SeparationRuleSaveMessage>(this, HandleSeparationRuleDetailEditViewModelMessage);

                _scheduleAndRotationManagerReadOnly = ViewModelContainer.Resolve<IScheduleAndRotationManagerReadOnly>();
                // Subscribed before the list is built from the manager's current rules.
                _scheduleAndRotationManagerReadOnly.SeparationRuleSetChanged += _scheduleAndRotationManagerReadonly_SeparationRuleSetChanged;
                SeparationRules = new ObservableCollection<SeparationRuleReadOnlyViewModel>(_scheduleAndRotationManagerReadOnly.SeparationRules.Select(
                    rule => new SeparationRuleReadOnlyViewModel(rule)));
                // Selects the first rule, or null when there are none.
                SelectedItem = SeparationRules.FirstOrDefault();
            }
        }

        private void DoCreate()
        {
            // The name is chosen from the rules as they are now, so the rule itself is created
            // later by whoever handles the create message.
            string ruleName = NewValidName(_scheduleAndRotationManagerReadOnly);
            SendCreateMessageToEditView(ruleName);
        }

        private void DoEdit(ISeparationRuleReadOnly rule)
        {
            // Looks the rule up again by id in the manager rather than trusting the passed
            // instance, so a rule removed since the list was drawn is reported as not found.
            ISeparationRuleReadOnly separationRuleReadOnly = _scheduleAndRotationManagerReadOnly.SeparationRules.FirstOrDefault(x => x.SeparationRuleId == rule.SeparationRuleId);

            if (separationRuleReadOnly != null)
            {
                if (separationRuleReadOnly.CanEdit())
                {
                    SendEditMessageToEditView(separationRuleReadOnly.SeparationRuleId);
                }
                else
                {
                    // Both failure paths throw ArgumentException instead of returning quietly: one
                    // when the rule cannot be edited, one when its id is missing.
                    throw new ArgumentException("Cannot edit rule!");
                }
            }
            else
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, "Rule {0} not found on DoEdit Command", rule.SeparationRuleId));
            }
        }

        private bool CanEdit(ISeparationRuleReadOnly rule)
        {
            bool result = false;

            // A null argument disables the command rather than throwing.
            if (rule != null)
            {
                result = rule.CanEdit();
            }

            return result;
        }

        private void DoRemove(ISeparationRuleReadOnly rule)
        {
            // The editable manager from Edit() is disposed when the using block ends, including
            // when an exception is thrown.
            using (IScheduleAndRotationManager scheduleManager = _scheduleAndRotationManagerReadOnly.Edit())
            {
                ISeparationRule separationRule = scheduleManager.SeparationRuleManager.Retrieve(rule.SeparationRuleId);

                // If the id no longer resolves, nothing is removed and no message is shown.
                if (separationRule != null)
                {
                    try
                    {
                        scheduleManager.SeparationRuleManager.Remove(separationRule);
                        scheduleManager.Save();
                    }
                    catch (InvalidOperationException ioEx)
                    {
                        // Only an InvalidOperationException from Remove or Save is turned into a
                        // message box; any other exception propagates.
                        MessageBox.Show(ioEx.Message, "Remove Denied", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
        }

        private void _scheduleAndRotationManagerReadonly_SeparationRuleSetChanged(object sender, SetChangedEventArgs<ISeparationRuleReadOnly> changes)
        {
            Action<SetChangedEventArgs<ISeparationRuleReadOnly>> a = UpdateSeparationRuleCollection;
            // Invoke runs the update on the application dispatcher and blocks the raising thread
            // until it finishes.
            System.Windows.Application.Current.Dispatcher.Invoke(a, changes);
        }

        /// <summary>
        /// Replaces the whole collection instead of patching it, so any later add or remove event
        /// edits this new instance. If the saved rule's id is not present, SelectedItem becomes
        /// null.
        /// </summary>
        private void HandleSeparationRuleDetailEditViewModelMessage(SeparationRuleSaveMessage message)
        {
            //Rebuild observable collection from schedule manager list
            SeparationRules = new ObservableCollection<SeparationRuleReadOnlyViewModel>(_scheduleAndRotationManagerReadOnly.SeparationRules.Select(
                    rule => new SeparationRuleReadOnlyViewModel(rule)));

            //Scroll to edited rule in list
            SelectedItem = SeparationRules.Where(x => x.SeparationRuleId.Equals(message.SeparationRule.SeparationRuleId)).FirstOrDefault();
            // SeparationRules has a plain auto-property setter, so bindings only see the new
            // collection because of this explicit notification.
            RaisePropertyChanged(SEPARATION_RULES);
        }

        private static string NewValidName(IScheduleAndRotationManagerReadOnly readonlyScheduleManager)
        {
            string result = String.Empty;

            string newString = String.Empty;
            int i = 0;
            while (true)
            {
                // Tries "New Rule 0", then "New Rule 1" and so on. For example, with existing
                // rules "new rule 0" and "New Rule 1" the comparison ignores case, and the method
                // returns "New Rule 2". The loop stops at the first free name.
                newString = String.Format(CultureInfo.CurrentCulture, "{0} {1}", NEW_RULE, i);
                if (readonlyScheduleManager.SeparationRules.Where(j => j.Name.ToUpperInvariant() == newString.ToUpperInvariant()).Count() == 0)
                {
                    result = newString;
                    break;
                }

                i++;
            }

            return result;
        }

        private void SendEditMessageToEditView(Guid separationRuleId)
        {
            SeparationRuleEditMessage m1 = new SeparationRuleEditMessage(separationRuleId);
            _messenger.Send(m1);
        }

        private void SendCreateMessageToEditView(string separationRuleName)
        {
            SeparationRuleCreateMessage m1 = new SeparationRuleCreateMessage(separationRuleName);
            _messenger.Send(m1);
        }

        private void UpdateSeparationRuleCollection(SetChangedEventArgs<ISeparationRuleReadOnly> actions)
        {
            // Both helpers are always called, but each acts only when the event's Action matches
            // it, so any other action changes nothing.
            AddAddedRulesToSeparationRulesCollection(actions);
            RemoveRemovedRulesFromSeparationRulesCollection(actions);
        }

        private void AddAddedRulesToSeparationRulesCollection(SetChangedEventArgs<ISeparationRuleReadOnly> actions)
        {
            if (actions.Action == SetChangedAction.Add)
            {
                foreach (var rule in actions.ChangedItems)
                {
                    var newRuleViewModel = new SeparationRuleReadOnlyViewModel(rule);
                    SeparationRules.Add(newRuleViewModel);
                }
            }
        }

        private void RemoveRemovedRulesFromSeparationRulesCollection(SetChangedEventArgs<ISeparationRuleReadOnly> actions)
        {
            if (actions.Action == SetChangedAction.Remove)
            {
                foreach (var rule in actions.ChangedItems)
                {
                    var ruleToRemove = SeparationRules.Where(x => x.SeparationRuleId.Equals(rule.SeparationRuleId))
                                              .FirstOrDefault();

                    // If no row has that id, ruleToRemove is null and Remove leaves the collection
                    // unchanged.
                    SeparationRules.Remove(ruleToRemove);
                }
            }
        }
    }
}
