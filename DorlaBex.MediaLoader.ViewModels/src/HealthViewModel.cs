/*
 * Keeps a live, newest-first list of log entries for display, fed by the first log4net appender
 * that implements ILogEntryManager. The constructor loads the initial entries up to the configured
 * display count and subscribes to LogEntryAdded. Each non-Info addition goes through the
 * dispatcher to AddEntry, which re-sorts and trims the list. The view hands over its selection
 * list through AttachSelectedItemsListCommand, and CopyCommand copies the selected entries as text
 * to the clipboard. In design mode only sample entries are added, and no services, handler or
 * commands are set up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using log4net;
using log4net.Appender;
using log4net.Core;
using MediaLoader.Model;
using Unity;
using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels {
	public class HealthViewModel : ViewModelBase {
		private readonly ObservableCollection<LogEntryViewModel> _entries;
		/// <summary>
		/// Upper bound on shown entries, used both when reloading in the setter and when trimming
		/// in AddEntry.
		/// </summary>
		private int _numberOfEntriesToDisplay;
		private ILogEntryManager _logEntryManager;
		/// <summary>
		/// Only set outside design mode; AddEntry is always run through it, so the collection
		/// changes on the dispatcher's thread.
		/// </summary>
		private readonly Dispatcher _dispatcher;
		private IApplicationPaths _appPaths;
		private IList _selectedItems;

		public ObservableCollection<LogEntryViewModel> Entries {
			get { return _entries; }
		}

		public int NumberOfEntriesToDisplay {
			get { return _numberOfEntriesToDisplay; }
			// Changing the limit throws away the current entries and reloads them from the manager
			// with the new count; assigning the same value does nothing.
			set {
				if (_numberOfEntriesToDisplay != value) {
					_numberOfEntriesToDisplay = value;
					_entries.Clear();
					_entries.AddRange(_logEntryManager.RetrieveEntries(_numberOfEntriesToDisplay).Select(x => new LogEntryViewModel(x)));
					// Bindings watching the limit are told to refresh.
					RaisePropertyChanged(() => NumberOfEntriesToDisplay);
					RaisePropertyChanged(() => Entries);
				}
			}
		}

		public IList SelectedItems
		{
			get { return _selectedItems; }
			private set
			{
				// Compared by reference, so a different list holding the same items still counts
				// as a change.
				if (!ReferenceEquals(_selectedItems, value))
				{
					_selectedItems = value;
					RaisePropertyChanged(() => SelectedItems);
				}
			}
		}

		public ICommand CopyCommand { get; private set; }
		public RelayCommand<IList> AttachSelectedItemsListCommand { get; set; }
		public ICommand SendLogCommand { get; private set; }

		public HealthViewModel() {

			_entries = new ObservableCollection<LogEntryViewModel>();
			// Every Add, Clear or Remove on the collection raises a change for Entries, so a
			// reload or re-sort raises one per item.
			_entries.CollectionChanged += (s, e) => RaisePropertyChanged(() => Entries);

			// The default limit applies both to the first load and to trimming in AddEntry; outside
			// design mode the limit is the program's log display count setting.
			_numberOfEntriesToDisplay = 999;
			if (IsInDesignMode) {
				_entries.Add(new LogEntryViewModel(new LogEntry(new LoggingEvent(new LoggingEventData()
				{
					Message = "Test Fatal entry",
					Level = Level.Fatal,
					ExceptionString = new ApplicationException().Message
				}))));

				_entries.Add(new LogEntryViewModel(new LogEntry(new LoggingEvent(new LoggingEventData()
				{
					Message = "Test Error entry",
					Level = Level.Error,
					ExceptionString = new ApplicationException().Message
				}))));

				_entries.Add(new LogEntryViewModel(new LogEntry(new LoggingEvent(new LoggingEventData()
				{
					Message = "Test Warning entry",
					Level = Level.Warn,
					ExceptionString = new ApplicationException().Message
				}))));

				_entries.Add(new LogEntryViewModel(new LogEntry((IServerLogEntryReadOnly)new ServerLogEntryReadOnly())));

				_entries.Add(new LogEntryViewModel(new LogEntry(new LoggingEvent(new LoggingEventData()
				{
					Message = "Test Info entry",
					Level = Level.Info,
					ExceptionString = new ApplicationException().Message
				}))));
			} else {
				_dispatcher = DependencyInjectionContainer.GetContainer().Resolve<Dispatcher>();
				_appPaths = DependencyInjectionContainer.GetContainer().Resolve<IApplicationPaths>();
				_numberOfEntriesToDisplay = DependencyInjectionContainer.GetContainer().Resolve<IMediaLoaderConfiguration>().LogDisplayCount;

				AttachSelectedItemsListCommand = new RelayCommand<IList>(AttachSelectedItemsListOperation);
				var loggerRepositories = LogManager.GetRepository();
				// Picks the first appender that implements ILogEntryManager from the default
				// repository; the rest of the constructor relies on one being configured.
				_logEntryManager = (ILogEntryManager)loggerRepositories.GetAppenders().Where(x => x is ILogEntryManager).FirstOrDefault();
				_logEntryManager.ServerLogEntryList = DependencyInjectionContainer.GetContainer().Resolve<IServerLogEntryList>();
				// Reads the limit through the property, not the setter, so no reload happens here;
				// the configured count from above applies.
				_entries.AddRange((_logEntryManager.RetrieveEntries(NumberOfEntriesToDisplay)).Select(x => new LogEntryViewModel(x)));
				_logEntryManager.LogEntryAdded += logEntryManager_LogEntryAdded;
				CopyCommand = new RelayCommand(DoCopy, CanCopy);
				SendLogCommand = new SecureRelayCommand(DoSendLog, null, ResourcePermissions.ReadDiagnosticsLog);
			}
		}

		private void logEntryManager_LogEntryAdded(object sender, LogEntryAddedEventArgs e)
		{
			// Info-level entries are left out of live updates.
			if (e.AddedEntry.LogEntryLevel == LogLevel.Info)
				return;

			var entry = new LogEntryViewModel(e.AddedEntry);
			_dispatcher.BeginInvoke(new Action<LogEntryViewModel>(AddEntry), entry);
		}

		private void DoCopy()
		{
			var text = new StringBuilder();
			// Null items still add a blank separator line, so the copied text has one blank line
			// per selected row.
			foreach (LogEntryViewModel item in SelectedItems)
			{
				if (item != null)
				{
					text.AppendLine(item.LoggedDate.ToString());
					text.AppendLine(item.LogEntryLevel.ToString());
					text.AppendLine(item.Message);
					if (item.EntryException != null)
					{
						text.AppendLine(item.EntryException.Message);
						text.AppendLine(item.EntryException.StackTrace);
						var innerEx = item.EntryException.InnerException;
						// Appends the whole inner exception chain, each with its message and stack
						// trace.
						while (innerEx != null)
						{
							text.AppendLine(innerEx.Message);
							text.AppendLine(innerEx.StackTrace);
							innerEx = innerEx.InnerException;
						}
					}
				}
				text.AppendLine();
			}
			new SetClipboardHelper(text.ToString()).Go();
		}

		private void DoSendLog()
		{
			var arg = string.Format(CultureInfo.CurrentCulture, "/select, {0}", _appPaths.FileLoggerPath);
			Process.Start("explorer.exe", arg);
		}

		private void AttachSelectedItemsListOperation(IList selectedItems)
		{
			SelectedItems = selectedItems;
		}

		private bool CanCopy() {
			// Copy is unavailable while no selection list has been attached yet.
			return SelectedItems != null && SelectedItems.Count != 0;
		}

		private void AddEntry(LogEntryViewModel entry)
		{
			_entries.Add(entry);
			// Appending puts the new entry last, so the list is re-sorted newest first. Example:
			// with limit 3, entries dated 10:03, 10:02, 10:01 and a new 10:04 entry give 10:04,
			// 10:03, 10:02, 10:01, and the loop below drops 10:01.
			var tempList = _entries.OrderByDescending(x => x.LoggedDate).ToList();
			_entries.Clear();
			_entries.AddRange(tempList);

			while (_entries.Count > NumberOfEntriesToDisplay)
			{
				// Removing at the index equal to the limit repeatedly drops the oldest surplus
				// entries; a limit of 0 empties the list.
				_entries.RemoveAt(NumberOfEntriesToDisplay);
			}

			RaisePropertyChanged(() => Entries);
		}
	}
}
