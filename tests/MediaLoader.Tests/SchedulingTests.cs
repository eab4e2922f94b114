/*
 * Each test loads station 101 through StationSession and resolves the schedule manager and the
 * messenger from its container. It then drives an edit view model as its screen would: the editor
 * is made first, a create or edit message opens it, its properties and commands are set and run,
 * and the stored result is read back through the read-only manager. Removal rules are checked
 * inside Edit() contexts through CanRemove and Remove, whose refusals are
 * InvalidOperationExceptions. List view models are built only after a save, and are used to check
 * which items they offer for editing and which name their create command proposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Contracts.Exceptions;
using DorlaBex.MediaLoader.Core;
using DorlaBex.MediaLoader.Core.Persistence;
using DorlaBex.MediaLoader.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using MediaLoader.Model;
using NHibernate;
using Unity;
using Xunit;

namespace MediaLoader.Tests
{
	/// <summary>
	/// The schedule tab beneath its views: the edit view models opened by the messages their list
	/// view models send, saving through IScheduleAndRotationManagerReadOnly.Edit() to the local
	/// database. Where a list command shows a WPF message box (removals), the test starts at the
	/// core manager that the command calls.
	/// </summary>
	[Collection("Server")]
	public class SchedulingTests
	{
		/// <summary>
		/// The editor opens on the message that the list's create command sends; the list is made
		/// after the save, since under Mono its set-changed handler (Dispatcher.BeginInvoke with
		/// arguments) can't run.
		/// </summary>
		[Fact]
		public void ClockwheelIsCreatedWithOrderedLineItemsAndSaved()
		{
			using (var session = StationSession.Load(101))
			{
				var schedule = session.Container.Resolve<IScheduleAndRotationManagerReadOnly>();
				var messenger = session.Container.Resolve<Messenger>();
				// Made before the message is sent, so the editor is already listening when the
				// create message arrives.
				var editor = new ClockwheelDetailEditViewModel();

				messenger.Send(new ClockwheelCreateMessage("Morning"));
				Assert.True(editor.IsViewVisible);
				// A clockwheel fresh from the create message can't be saved yet; after three line
				// items are added and one is deleted, the same check passes.
				Assert.False(editor.SaveCommand.CanExecute(null));

				var selected = new List<IClockwheelLineItem>();
				// The editor takes this list as its selected rows; the test fills it in place of
				// the view, and the delete command below acts on what it holds.
				editor.AttachSelectedItemsListCommand.Execute(selected);
				editor.CreateLineItemCommand.Execute(null);
				editor.CreateLineItemCommand.Execute(null);
				editor.CreateLineItemCommand.Execute(null);
				var first = editor.LineItems[0];
				var last = editor.LineItems[2];
				// Only the last item gets HeavyRotation; the saved list below shows the untouched
				// middle item as Random.
				last.SelectionLogicType = SelectionLogicType.HeavyRotation;

				selected.Add(last);
				editor.SelectedClockwheelLineItem = last;
				// On the bottom row only moving up is offered; two moves up take it from index 2
				// to index 0, giving last, first, middle.
				Assert.False(editor.MoveDownCommand.CanExecute(null));
				Assert.True(editor.MoveUpCommand.CanExecute(null));
				editor.MoveUpCommand.Execute(null);
				editor.MoveUpCommand.Execute(null);
				Assert.Same(last, editor.LineItems[0]);
				// The editor's rows and the clockwheel's own line items stay in the same order
				// after the moves.
				Assert.Equal(editor.LineItems, editor.Clockwheel.LineItems);

				selected.Clear();
				selected.Add(first);
				// Deletes the item held in the selected list, first, which leaves last and then
				// middle: two items.
				editor.DeleteLineItemCommand.Execute(null);
				Assert.Equal(2, editor.Clockwheel.LineItems.Count());
				Assert.True(editor.SaveCommand.CanExecute(null));
				editor.SaveCommand.Execute(null);
				Assert.False(editor.IsViewVisible);

				var saved = schedule.Clockwheels.Single(c => c.Name == "Morning");
				// HeavyRotation then Random follows the order left after the moves and the delete:
				// last, then the middle item.
				Assert.Equal(new List<SelectionLogicType> { SelectionLogicType.HeavyRotation, SelectionLogicType.Random }, saved.LineItems.Select(x => x.SelectionLogicType).ToList());

				// Opened again from the list, the editor shows the stored order and refuses a
				// name in use.
				var list = new ClockwheelReadOnlyCollectionViewModel();
				// The clockwheel list's edit command works from SelectedItem, taken here from the
				// list's own rows by id.
				list.SelectedItem = list.Clockwheels.Single(c => c.ClockwheelId == saved.ClockwheelId);
				list.EditCommand.Execute(null);
				Assert.Equal(SelectionLogicType.HeavyRotation, editor.LineItems[0].SelectionLogicType);
				editor.Name = "Default";
				// A clockwheel named Default already exists on the station, so this name is not
				// unique.
				Assert.False(editor.IsNameUniqueAndNotEmpty);
				editor.CancelCommand.Execute(null);
				Assert.Equal("Morning", schedule.Clockwheels.Single(c => c.ClockwheelId == saved.ClockwheelId).Name);

				Assert.True(list.CreateCommand.CanExecute(null));
				list.CreateCommand.Execute(null);
				// The list's create command opens the editor on a proposed name of its own.
				Assert.Equal("New Playblock 0", editor.Name);
				editor.CancelCommand.Execute(null);
				editor.Cleanup();
			}
		}

		/// <summary>
		/// The list's remove command shows "Remove Denied" in a message box on these refusals; the
		/// manager it calls refuses the default, the active playblock and one a task switches to.
		/// </summary>
		[Fact]
		public void ClockwheelInUseIsNotRemoved()
		{
			using (var session = StationSession.Load(101))
			{
				var schedule = session.Container.Resolve<IScheduleAndRotationManagerReadOnly>();
				Guid switchedToId, spareId;
				// Edit() hands out a disposable editing context whose changes are stored through
				// its Save calls.
				using (var edit = schedule.Edit())
				{
					var category = edit.Categories.First();
					var rule = edit.SeparationRuleManager.SeparationRules.First();
					var switchedTo = edit.ClockwheelManager.Create("Evening");
					// Each new clockwheel gets one line item built from the first category and the
					// first separation rule.
					switchedTo.Add(category, rule, SelectionLogicType.Random);
					var spare = edit.ClockwheelManager.Create("Spare");
					spare.Add(category, rule, SelectionLogicType.Random);
					// The clockwheels are saved first; the task that switches to Evening is added
					// afterwards and saved in a second step.
					edit.Save();
					edit.TaskManager.Add(new SwitchPlayblockTaskConfig { ClockwheelId = switchedTo.ClockwheelId, ClockwheelName = switchedTo.Name }, "Evening switch");
					edit.Save();
					switchedToId = switchedTo.ClockwheelId;
					spareId = spare.ClockwheelId;
				}

				// Set on the read-only manager, outside any edit, to make Spare the active
				// playblock.
				schedule.ActiveClockwheel = schedule.Clockwheels.Single(c => c.ClockwheelId == spareId);
				using (var edit = schedule.Edit())
				{
					var manager = edit.ClockwheelManager;
					var byDefault = manager.Clockwheels.Single(c => c.Name == "Default");
					// Three refusals, each seen through CanRemove and through Remove, whose
					// message names the reason: Default as the default playblock, Spare for being
					// active, Evening for the task that switches to it.
					Assert.False(manager.CanRemove(byDefault));
					Assert.Contains("Default Playblock", Assert.Throws<InvalidOperationException>(() => manager.Remove(byDefault)).Message);
					Assert.False(manager.CanRemove(manager.Retrieve(spareId)), "active");
					Assert.False(manager.CanRemove(manager.Retrieve(switchedToId)), "task");
					Assert.Contains("active", Assert.Throws<InvalidOperationException>(() => manager.Remove(manager.Retrieve(spareId))).Message);
					Assert.Contains("Task", Assert.Throws<InvalidOperationException>(() => manager.Remove(manager.Retrieve(switchedToId))).Message);
				}

				// With no playblock active, nothing holds Spare any more, so it can be removed.
				schedule.ActiveClockwheel = null;
				using (var edit = schedule.Edit())
				{
					edit.ClockwheelManager.Remove(edit.ClockwheelManager.Retrieve(spareId));
					edit.Save();
				}

				Assert.DoesNotContain(schedule.Clockwheels, c => c.ClockwheelId == spareId);
			}
		}

		[Fact]
		public void SeparationRuleIsCreatedAndSavedAndADuplicateNameIsRefused()
		{
			using (var session = StationSession.Load(101))
			{
				var schedule = session.Container.Resolve<IScheduleAndRotationManagerReadOnly>();
				var messenger = session.Container.Resolve<Messenger>();
				// Made before the send, so it receives the create message.
				var editor = new SeparationRuleDetailEditViewModel();

				// What the rule list's create command sends.
				messenger.Send(new SeparationRuleCreateMessage("New Rule 0"));
				Assert.True(editor.IsViewVisible);
				editor.Name = "Heavy Rotation";
				// Heavy Rotation is the name of a rule that already exists, so the name is refused
				// and the save with it.
				Assert.False(editor.IsNameUniqueAndNotEmpty);
				Assert.False(editor.SaveCommand.CanExecute(null));
				editor.Name = "Talk";
				// Hours set in the editor become a TimeSpan on the stored rule: the 3 here is
				// checked below as three hours.
				editor.SeparationRuleViewModel.ArtistRepeatHours = 3;
				Assert.True(editor.SaveCommand.CanExecute(null));
				editor.SaveCommand.Execute(null);

				var saved = schedule.SeparationRules.Single(r => r.Name == "Talk");
				Assert.Equal(TimeSpan.FromHours(3), saved.ArtistRepeatLimit);
				using (var edit = schedule.Edit())
				{
					// The manager refuses a taken name on its own, with InvalidItemNameException,
					// not only through the editor's check.
					Assert.Throws<InvalidItemNameException>(() => edit.SeparationRuleManager.Create("Talk"));
				}

				// The list is made after the save: under Mono its set-changed handler (WPF's
				// Application) can't run. Opened again from it, the rule keeps its own name as
				// unique; "No Rules" is not offered for editing.
				var list = new SeparationRuleReadOnlyCollectionViewModel();
				var listed = list.SeparationRules.Single(r => r.SeparationRuleId == saved.SeparationRuleId);
				// Unlike the clockwheel list, this list's edit command takes the rule as its
				// parameter; the No Rules rule is not offered.
				Assert.False(list.EditCommand.CanExecute(list.SeparationRules.Single(r => r.Name == "No Rules")));
				Assert.True(list.EditCommand.CanExecute(listed));
				list.EditCommand.Execute(listed);
				Assert.Equal("Talk", editor.Name);
				// The rule's own name is not counted against it in the uniqueness check.
				Assert.True(editor.IsNameUniqueAndNotEmpty);
				editor.CancelCommand.Execute(null);
				list.CreateCommand.Execute(null);
				// The create command proposes the same name that the test's first message carried.
				Assert.Equal("New Rule 0", editor.Name);
				editor.CancelCommand.Execute(null);
				editor.Cleanup();
			}
		}

		/// <summary>
		/// A blank name, stored as none, is refused by both editors, and a name typed after it is
		/// taken.
		/// </summary>
		[Fact]
		public void BlankNamesAreRefusedAndANameTypedAfterIsTaken()
		{
			using (var session = StationSession.Load(101))
			{
				var messenger = session.Container.Resolve<Messenger>();
				var wheel = new ClockwheelDetailEditViewModel();
				var rule = new SeparationRuleDetailEditViewModel();
				messenger.Send(new ClockwheelCreateMessage("Blank"));
				messenger.Send(new SeparationRuleCreateMessage("Blank"));
				// The clockwheel gets a line item, so the save checks below turn on the name
				// alone.
				wheel.CreateLineItemCommand.Execute(null);

				wheel.Name = "";
				rule.Name = "";
				Assert.False(wheel.SaveCommand.CanExecute(null));
				Assert.False(rule.SaveCommand.CanExecute(null));

				wheel.Name = "Late Night";
				rule.Name = "Quiet";
				// After the blank, the typed names are held as given and both saves are allowed
				// again.
				Assert.Equal("Late Night", wheel.Name);
				Assert.Equal("Quiet", rule.Name);
				Assert.True(wheel.SaveCommand.CanExecute(null));
				Assert.True(rule.SaveCommand.CanExecute(null));
				wheel.Cleanup();
				rule.Cleanup();
			}
		}

		[Fact]
		public void SeparationRuleInUseIsNotRemoved()
		{
			using (var session = StationSession.Load(101))
			{
				var schedule = session.Container.Resolve<IScheduleAndRotationManagerReadOnly>();
				Guid usedId, unusedId;
				using (var edit = schedule.Edit())
				{
					var used = edit.SeparationRuleManager.Create("Used");
					var unused = edit.SeparationRuleManager.Create("Unused");
					// The new clockwheel's line item points at Used, which is what blocks that
					// rule's removal below.
					edit.ClockwheelManager.Create("Uses rule").Add(edit.Categories.First(), used, SelectionLogicType.Random);
					edit.Save();
					usedId = used.SeparationRuleId;
					unusedId = unused.SeparationRuleId;
				}

				using (var edit = schedule.Edit())
				{
					var rules = edit.SeparationRuleManager;
					Assert.Contains("being used", Assert.Throws<InvalidOperationException>(() => rules.Remove(rules.Retrieve(usedId))).Message);
					Assert.Throws<InvalidOperationException>(() => rules.Remove(rules.SeparationRules.Single(r => r.Name == "No Rules")));
					// Unused is removed, and the Save stores the removal that is read back below.
					rules.Remove(rules.Retrieve(unusedId));
					edit.Save();
				}

				Assert.Contains(schedule.SeparationRules, r => r.SeparationRuleId == usedId);
				Assert.DoesNotContain(schedule.SeparationRules, r => r.SeparationRuleId == unusedId);
			}
		}

		[Fact]
		public void TaskIsCreatedWithItsConfigAndADuplicateDescriptionIsRefused()
		{
			using (var session = StationSession.Load(101))
			{
				var schedule = session.Container.Resolve<IScheduleAndRotationManagerReadOnly>();
				var messenger = session.Container.Resolve<Messenger>();
				var editor = new TaskEditViewModel();

				// What the task list's create command sends.
				messenger.Send(new TaskCreateMessage("New Task 0"));
				Assert.True(editor.IsViewVisible);
				// A new task opens on the switch-playblock config, and it can't be saved until a
				// playblock is picked.
				var switchTo = (SwitchPlayBlockTaskConfigViewModel)editor.SelectedTask;
				Assert.False(editor.SaveCommand.CanExecute(null));
				switchTo.SelectedClockwheel = switchTo.AvailableClockwheels.Single(c => c.Name == "Default");
				Assert.True(editor.SaveCommand.CanExecute(null));

				// Clear Queue task is the description of an existing task, so it is refused.
				editor.Description = "Clear Queue task";
				Assert.False(editor.IsDescriptionUniqueAndNotEmpty);
				Assert.False(editor.SaveCommand.CanExecute(null));
				editor.Description = "Night queue";

				// Changing the task type replaces SelectedTask with a config view model of the new
				// type, and that config is what gets saved.
				editor.SelectedTaskType = editor.TaskTypes.Single(t => t.TaskConfigType == typeof(QueueSettingTaskConfig));
				var queueSettings = (QueueSettingTaskConfigViewModel)editor.SelectedTask;
				queueSettings.LoopQueue = true;
				queueSettings.MinimumQueueSize = 7;
				editor.SaveCommand.Execute(null);
				Assert.False(editor.IsViewVisible);

				var saved = schedule.Tasks.Single(t => t.Description == "Night queue");
				// The stored summary follows the queue-settings config type, not the description.
				Assert.Equal("Change Queue Settings Task", saved.Summary);

				// Opened again, the editor shows the stored config under its type; switched to a
				// playlist task, it stores the new config.
				messenger.Send(new TaskEditMessage(saved.TaskId));
				// Sent with the task's id, the edit message reopens the editor on the stored type
				// and values.
				Assert.Equal(typeof(QueueSettingTaskConfig), editor.SelectedTaskType.TaskConfigType);
				var stored = (QueueSettingTaskConfigViewModel)editor.SelectedTask;
				Assert.True(stored.LoopQueue);
				Assert.Equal(7, stored.MinimumQueueSize);
				editor.SelectedTaskType = editor.TaskTypes.Single(t => t.TaskConfigType == typeof(PlaylistTaskConfig));
				var playlist = (PlaylistTaskConfigViewModel)editor.SelectedTask;
				playlist.SelectedPlaylist = playlist.AvailablePlaylists.Single(p => p.Name == "Example Playlist");
				playlist.PlaylistTaskAction = PlaylistTaskActionType.AddToBottomOfQueue;
				editor.SaveCommand.Execute(null);
				// Saved again under the playlist type, the summary now names the playlist and the
				// action.
				Assert.Equal("Add Playlist 'Example Playlist' to bottom of Queue", schedule.Tasks.Single(t => t.TaskId == saved.TaskId).Summary);

				// The list (made after the saves, as its set-changed handler needs WPF) opens the
				// editor on a new name and offers no system task for editing.
				var list = new TaskReadOnlyCollectionViewModel();
				// A system task such as Start Station task is not editable from the list, while
				// the task saved here is.
				Assert.False(list.EditCommand.CanExecute(list.Tasks.Single(t => t.Description == "Start Station task")));
				Assert.True(list.EditCommand.CanExecute(list.Tasks.Single(t => t.TaskId == saved.TaskId)));
				list.CreateCommand.Execute(null);
				Assert.Equal("New Task 0", editor.Description);
				editor.CancelCommand.Execute(null);
				// Cancelling the proposed new task stores nothing under its name.
				Assert.DoesNotContain(schedule.Tasks, t => t.Description == "New Task 0");
				editor.Cleanup();
			}
		}

		[Fact]
		public void ScheduledEventIsSavedWithItsTimesAndOrderedTasks()
		{
			using (var session = StationSession.Load(101))
			{
				var schedule = session.Container.Resolve<IScheduleAndRotationManagerReadOnly>();
				var messenger = session.Container.Resolve<Messenger>();
				var editor = new ScheduledEventEditViewModel();
				// Two tasks the station already has, found by their descriptions.
				var start = schedule.Tasks.Single(t => t.Description == "Start Station task");
				var shuffle = schedule.Tasks.Single(t => t.Description == "Shuffle Queue task");

				// What the event list's create command sends.
				messenger.Send(new ScheduledEventMessage(null));
				Assert.True(editor.IsViewVisible);
				// A null id opens a new event, which starts with one task row; sending an id later
				// reopens that event instead.
				Assert.Single(editor.Tasks);
				editor.ScheduledEvent.Description = "Weekday show";
				editor.RepeatMode = ScheduledEventRepeatMode.RepeatingWeekly;
				editor.DateStart = new DateTime(2030, 3, 4);
				// Hour and minute are chosen apart from the date and are joined with it on save.
				editor.SelectedHour = 18;
				editor.SelectedMinute = 30;
				editor.DateEnd = new DateTime(2030, 3, 1);
				// An end before the start is pulled up to the start date.
				Assert.Equal(new DateTime(2030, 3, 4), editor.DateEnd);
				editor.DateEnd = new DateTime(2030, 6, 30);

				// Row trace: the initial row, then shuffle, then start; moving start up gives
				// initial, start, shuffle; removing the first row gives start, shuffle; moving
				// start down gives shuffle, start, the order that is saved.
				editor.AddTaskCommand.Execute(null);
				editor.Tasks[1].Task = shuffle;
				editor.AddTaskCommand.Execute(null);
				editor.Tasks[2].Task = start;
				editor.SelectedTask = editor.Tasks[2];
				editor.MoveUpCommand.Execute(null);
				editor.SelectedTask = editor.Tasks[0];
				Assert.True(editor.RemoveTaskCommand.CanExecute(null));
				editor.RemoveTaskCommand.Execute(null);
				editor.SelectedTask = editor.Tasks[0];
				editor.MoveDownCommand.Execute(null);
				Assert.True(editor.SaveCommand.CanExecute(null));
				editor.SaveCommand.Execute(null);
				Assert.False(editor.IsViewVisible);

				var saved = schedule.ScheduledEvents.Single(e => e.Description == "Weekday show");
				Assert.Equal(ScheduledEventRepeatMode.RepeatingWeekly, saved.RepeatMode);
				// The editor's date, hour and minute are local time; the stored start is the same
				// moment in UTC.
				Assert.Equal(new DateTime(2030, 3, 4, 18, 30, 0, DateTimeKind.Local).ToUniversalTime(), saved.DateStart);
				// The stored end carries the start's 18:30 on the end date.
				Assert.Equal(new DateTime(2030, 6, 30, 18, 30, 0, DateTimeKind.Local).ToUniversalTime(), saved.DateEnd);
				Assert.Equal(new[] { shuffle.TaskId, start.TaskId }, saved.Tasks.Select(t => t.TaskId));
				// Local midnight on a Monday, the weekday of the event's start, so the event falls
				// in the week that follows.
				var week = new DateTime(2030, 4, 1, 0, 0, 0, DateTimeKind.Local).ToUniversalTime();
				Assert.Contains(schedule.RetrieveScheduledEventsForPeriod(week, week.AddDays(7)), e => e.ScheduledEventId == saved.ScheduledEventId);
				// A year later the window lies past the event's end, so the event is not returned.
				Assert.DoesNotContain(schedule.RetrieveScheduledEventsForPeriod(week.AddYears(1), week.AddYears(1).AddDays(7)), e => e.ScheduledEventId == saved.ScheduledEventId);
				// From Sunday 22:00 to Monday 02:00 the window reaches the event's weekday.
				Assert.Contains(schedule.RetrieveScheduledEventsForPeriod(week.AddHours(-2), week.AddHours(2)), e => e.ScheduledEventId == saved.ScheduledEventId);

				// Opened again, the editor shows the local start time and the tasks in order.
				messenger.Send(new ScheduledEventMessage(saved.ScheduledEventId));
				// Reopened, the stored UTC start shows again as a local date at midnight, with 18
				// and 30 in the hour and minute.
				Assert.Equal(new DateTime(2030, 3, 4), editor.DateStart);
				Assert.Equal(18, editor.SelectedHour);
				Assert.Equal(30, editor.SelectedMinute);
				Assert.Equal(new[] { shuffle.TaskId, start.TaskId }, editor.Tasks.Select(t => t.Task.TaskId));
				editor.CancelCommand.Execute(null);

				// A task that an event runs is not removed; removed with the event, it is free.
				using (var edit = schedule.Edit())
				{
					// The shuffle task is refused while the saved event runs it.
					Assert.Throws<InvalidOperationException>(() => edit.TaskManager.Remove(shuffle.TaskId));
					edit.ScheduledEventManager.Remove(saved.ScheduledEventId, SeriesSplitMode.SeriesDeleteOnly);
					edit.Save();
				}

				Assert.DoesNotContain(schedule.ScheduledEvents, e => e.ScheduledEventId == saved.ScheduledEventId);

				// An event on the 1st of each month at 08:00 is found in a window that starts after
				// February's and takes in March's.
				using (var edit = schedule.Edit())
				{
					// Added through the manager with only a UTC start, then given a monthly-by-day
					// repeat.
					var monthly = edit.ScheduledEventManager.Add(new DateTime(2030, 1, 1, 8, 0, 0, DateTimeKind.Utc));
					monthly.Description = "Monthly show";
					monthly.RepeatMode = ScheduledEventRepeatMode.RepeatingMonthlyDay;
					edit.Save();
				}
				var february = new DateTime(2030, 2, 1, 9, 0, 0, DateTimeKind.Utc);
				Assert.Contains(schedule.RetrieveScheduledEventsForPeriod(february, february.AddMonths(1)), e => e.Description == "Monthly show");

				using (var edit = schedule.Edit())
				{
					// With the event gone, removing the shuffle task no longer throws.
					edit.TaskManager.Remove(shuffle.TaskId);
				}

				editor.Cleanup();
			}
		}

		[Fact]
		public void QueueLoopAndFailoverAreStoredAsSharedSettings()
		{
			using (var session = StationSession.Load(101))
			{
				var schedule = session.Container.Resolve<IScheduleAndRotationManagerReadOnly>();
				// Setting its properties changes the container's schedule manager, as the asserts
				// below show.
				var viewModel = new ScheduleAndRotationManagerReadOnlyViewModel();
				var raised = new List<string>();
				viewModel.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

				// Defaults on this station: looping off and failover on.
				Assert.False(viewModel.LoopQueuePlaylist);
				Assert.True(viewModel.EnableFailoverLogic);
				viewModel.LoopQueuePlaylist = true;
				viewModel.EnableFailoverLogic = false;

				Assert.True(schedule.LoopQueuePlaylist);
				Assert.False(schedule.EnableFailoverLogic);
				// Each setter raises PropertyChanged once, under its own name, in the order the
				// properties were set.
				Assert.Equal(new[] { "LoopQueuePlaylist", "EnableFailoverLogic" }, raised);

				// The settings reach the local database, where a new manager reads them.
				var commands = session.Container.Resolve<IAsyncCommandManager>();
				var written = new System.Threading.ManualResetEvent(false);
				// A marker command queued behind the settings writes; the test counts those writes
				// as done once the marker has run, and gives up after 30 seconds.
				commands.QuickEnqueue(new ActionCommand(() => written.Set()));
				Assert.True(written.WaitOne(TimeSpan.FromSeconds(30)), "the settings were not written");
				// A new SharedSettingManager over the container's session factory reads the values
				// back from the local database.
				var stored = new SharedSettingManager(new MessagePublisher(), commands, session.Container.Resolve<ISessionFactory>());
				// The booleans are stored as their text, True and False.
				Assert.Equal("True", stored.Find("LoopQueuePlaylist").Value);
				Assert.Equal("False", stored.Find("EnableFailoverLogic").Value);
			}
		}
	}
}
