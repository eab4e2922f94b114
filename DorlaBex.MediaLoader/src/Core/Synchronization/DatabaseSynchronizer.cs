using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using log4net;
using Microsoft.Synchronization;
using Microsoft.Synchronization.Data;
using DravoDex.DravoDexApi;
using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Contracts.Exceptions;
using DorlaBex.MediaLoader.Core.Persistence;
using System.ServiceModel;
using System.ServiceModel.Security;

namespace DorlaBex.MediaLoader.Core.Synchronization
{
	/// <summary>
	/// Provides asynchronous, continuous bidirectional synchronization.
	/// </summary>
	public abstract class DatabaseSynchronizer<TDownloadedArgs, TUploadedArgs> : ISynchronizer<TDownloadedArgs, TUploadedArgs>, IApplicationUpdateBlockProcess 
		where TDownloadedArgs : EventArgs
		where TUploadedArgs : EventArgs
	{
		private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		private const int minimumWaitBetweenUpdates = 5000; // wait 5 seconds after each sync...  and/or let a sync operation finish
		internal TableChanges tableChanges;
		private volatile bool forceUpdate = true;
		private Thread continuousSynchronizationThread;
		
		private volatile bool shouldSync;
		private int syncFailedWaitTime = 0;
		
		private readonly MessagePublisher _messagePublisher;
		private readonly ProgressExtended _progress;
		private readonly AbortableAction _abortableAction;

		protected readonly int _stationId;
		protected readonly string _userName;
		protected readonly string _password;
		protected readonly ICryptographyUtilities _crypto;

		/// <summary>
		/// Initializes a new instance of <see cref="DatabaseSynchronizer{TDownloadedArgs, TUploadedArgs}"/>.
		/// </summary>
		protected DatabaseSynchronizer(MessagePublisher messagePublisher, int stationId, string userName, string password, ICryptographyUtilities crypto)
		{
			_messagePublisher = messagePublisher;
			_stationId = stationId;
			_userName = userName;			
			_password = password;
			_crypto = crypto;

			// TableChanges gets the class logger so dictionary errors while recording changes are
			// logged and not thrown.
			tableChanges = new TableChanges(messagePublisher, logger);
			_progress = new ProgressExtended();
			_progress.SetAll(0, "Sync", 4, true, true);
			// Aborting calls StopSynchronization, with a 30 s timeout.
			_abortableAction = new AbortableAction(StopSynchronization, TimeSpan.FromSeconds(30));

			// A TerminateMode message stops the background thread.
			_messagePublisher.Register<TerminateMode>(typeof(TerminateMode), HandleTermination);

			var isMockStation = ProxyClientFactory.IsMockStation;
		}

		/// <summary>
		/// Occurs when the client's metadata database is synchronized with data from the server.
		/// </summary>
		public event EventHandler<TDownloadedArgs> SynchronizeDownloadApplied;
		
		/// <summary>
		/// Occurs when the server is synchronized with changes uploaded from the client's metadata database.
		/// </summary>
		public event EventHandler<TUploadedArgs> SynchronizeUploadApplied;

		#region IAbortable Members

		/// <summary>
		/// Gets the <see cref="INotifiableProgressExtended"/> object that can be queried for current progress. 
		/// </summary>
		public INotifiableProgressExtended Progress
		{
			get { return _progress; }
		}

		/// <summary>
		/// Gets an <see cref="IAbortable"/> object representing the ability to abort the download operation.
		/// </summary>
		public IAbortable Abortable
		{
			get { return _abortableAction; }
		}

		#endregion

		#region ISynchronizer Members

		/// <summary>
		/// Starts database synchronization.
		/// </summary>
		public void StartSynchronization()
		{
			// Double-checked creation: the outer test avoids the lock in the common case, and the
			// inner test keeps two callers from each starting a thread.
			if (continuousSynchronizationThread == null)
			{
				lock (this)
				{
					if (continuousSynchronizationThread == null)
					{
						continuousSynchronizationThread = new Thread(ContinuousSynchronization) {Name = "DatabaseSyncThread", IsBackground = true};
						continuousSynchronizationThread.Start();
					}
				}
			}
		}

		/// <summary>
		/// Stops database synchronization.
		/// </summary>
		public void StopSynchronization()
		{
			Thread oldThread = null;

			if (continuousSynchronizationThread != null)
			{
				lock (this)
				{
					if (continuousSynchronizationThread != null)
					{
						oldThread = continuousSynchronizationThread;
						continuousSynchronizationThread = null;

						if (_progress != null)
						{
							_progress.SetDone(true);
						}
					}
				}

				if (oldThread != null)
				{
					// Abort is called outside the lock so the lock is not held while the thread
					// unwinds. The sync loop catches the ThreadAbortException and marks progress
					// done.
					oldThread.Abort();
				}
			}
		}

		/// <summary>
		/// Forces database synchronization to occur as soon as the method is called, block-proceeding until complete.
		/// </summary>
		public void ForceSynchronization()
		{
			lock (this)
			{
				// A forced pass runs only while no background thread exists. Otherwise the call
				// returns without syncing.
				if (this.continuousSynchronizationThread == null)
				{
					this.SynchronizeAttempt();
				}
			}
		}

		/// <summary>
		/// Force synchonization services to execute in response to an outside change.
		/// </summary>
		public virtual void RequestSynchronization()
		{
			// Only sets the flag. The sync loop checks it every 500 ms and still honours the
			// minimum wait and the failure backoff.
			shouldSync = true;
		}

		#endregion

		private void HandleTermination(TerminateMode terminateMode)
		{
			this.StopSynchronization();
		}
		
		private void ContinuousSynchronization()
		{
			this.forceUpdate = true;
			var lastSync = DateTime.UtcNow;

			try
			{
				while (true)
				{
					Thread.Sleep(500);
					// A forced update skips both the request flag and the wait check. It is true
					// only on the first pass after the thread starts.
					if (forceUpdate == false)
					{
						if (shouldSync == false)
							continue;

						// The loop waits for the larger of the 5 s floor and the failure backoff,
						// measured from lastSync, which is set when each attempt ends, whether it
						// succeeds or fails.
						if (lastSync.AddMilliseconds(Math.Max(minimumWaitBetweenUpdates, syncFailedWaitTime)) >= DateTime.UtcNow)
						{ // don't update TOO often
							continue;
						}
					}

					// Both flags are cleared before the attempt, so a RequestSynchronization
					// arriving while a pass runs sets shouldSync again and triggers one more pass
					// afterwards.
					this.forceUpdate = false;
					shouldSync = false;

					_progress.SetAll(1, "Sync", 4, true, false);

					try
					{
						_progress.StepProgress("Creating sync objects");
						// SynchronizeAttempt returns DateTime.UtcNow only on success and
						// default(DateTime) otherwise.
						lastSync = SynchronizeAttempt();
					}
					catch(CommunicationFailedException)
					{
						// Already logged in Synchronize.
					}
					finally
					{
						lastSync = DateTime.UtcNow;
						_progress.StepProgress("Sync completed");
						_progress.SetDone(true);
					}
				}
			}
			catch (ThreadAbortException)
			{
				_progress.SetDone(true);
			}
			catch(Exception ex)
			{
				_progress.SetDone(true);
				// Any exception other than a thread abort ends the loop for good. The exception is
				// rethrown on a background thread.
				logger.Error("Metadata sync thread loop error, Sync WILL NOT work until application is restarted.", ex);
				throw;
			}
		}

		private DateTime SynchronizeAttempt()
		{
			DateTime ret = default(DateTime);
			// The server proxy is wrapped so it is disposed after each attempt, whether it
			// succeeds or fails.
			using (var syncServerProxy = new DisposableWrapper<KnowledgeSyncProvider>(CreateSyncServerProxy()))
			{
				var agent = CreateSyncOrchestrator(syncServerProxy.Proxy);

				_progress.StepProgress("Sync remote data");

				if(Synchronize(agent)) // Returns true if successful
				{
					ret = DateTime.UtcNow;
				}
			}
			return ret;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "All exceptions at this stage should be logged and not rethrown.")]
		private bool Synchronize(SyncOrchestrator agent)
		{
			SyncOperationStatistics stats = null;
			bool successful = false;

			try
			{
				var profiler = SpeedProfilerExtensions.SafeCreate(TimeSpan.FromSeconds(30), "DatabaseSynchronizer-Synchronize");
				try
				{
					stats = agent.Synchronize();
					profiler.SafeTag("agent.Synchronize");

					successful = true;
					syncFailedWaitTime = 0;
					// Change notices are published only after agent.Synchronize returns without
					// throwing. The buffer is then cleared, so a notice that throws in PostChanges
					// keeps its entries for the next successful pass.
					if(tableChanges.Count > 0)
					{
						tableChanges.PostChanges(profiler.SafeProfileSubroutine("PostChanges"));
						profiler.SafeTag("tableChanges.PostChanges");
						tableChanges.Clear();
						profiler.SafeTag("tableChanges.Clear");
					}

					if(stats != null && stats.UploadChangesApplied > 0)
					{
						OnSynchronizeUploadApplied(CreateUploadedEventArgs(stats));
						profiler.SafeTag("OnSynchronizeUploadApplied");
					}
				}
				finally
				{
					profiler.SafeExit();
				}
			}
			catch(MessageSecurityException ex)
			{
				// A message security error switches the proxy mode without raising the backoff
				// delay, and the pass is reported as unsuccessful.
				logger.Info("Metadata synchronization failed. Switching modes.", ex);
				ProxyClientFactory.SwitchSyncProxy();
			}
			catch(DuplicateItemException ex)
			{
				// A duplicate item leaves the backoff unchanged and does not switch the proxy.
				logger.Warn("Metadata synchronization failed. A duplicate entry was detected. Value will be updated during the next sync.", ex);
			}
			catch(Exception ex)
			{
				// Each general failure adds 30 s to the retry delay, capped at 300 s: after one
				// failure the loop waits 30 s, after ten or more it waits 5 minutes. A successful
				// pass resets it to zero.
				syncFailedWaitTime = Math.Min(syncFailedWaitTime + 30000, 300000);

				logger.Warn("Metadata synchronization failed.", ex);
				
				ProxyClientFactory.SwitchSyncProxy();
				// Only an unreachable endpoint is rethrown, as CommunicationFailedException, which
				// the sync loop swallows. All other exceptions end here with false.
				if(ex is EndpointNotFoundException)
				{
					throw new CommunicationFailedException("Metadata synchronization failed. Server communication error", ex);
				}
			}

			return successful;
		}

		/// <summary>
		/// Creates the <see cref="KnowledgeSyncProvider"/> used for server replication.
		/// </summary>
		protected abstract KnowledgeSyncProvider CreateSyncServerProxy();

		/// <summary>
		/// Creates the <see cref="SyncOrchestrator"/> that will perform the synchronization pass.
		/// </summary>
		/// <param name="syncServerProxy">The client/server <see cref="KnowledgeSyncProvider"/>.</param>
		protected abstract SyncOrchestrator CreateSyncOrchestrator(KnowledgeSyncProvider syncServerProxy);

		/// <summary>
		/// Causes the SynchronizeDownloadApplied event to be raised.
		/// </summary>
		protected void OnSynchronizeDownloadApplied(TDownloadedArgs e)
		{
			if (SynchronizeDownloadApplied != null)
			{
				SynchronizeDownloadApplied(this, e);
			}
		}

		#region IApplicationUpdateBlockProcess Members
		public event EventHandler<ApplicationUpdatePendingEventArgs> AbortProcess;

		private void OnAbortProcess()
		{
			if (AbortProcess != null)
			{
				AbortProcess(this, new ApplicationUpdatePendingEventArgs { Abort = false, WebApiVersion = null });
			}
		}
		#endregion

		/// <summary>
		/// Causes the SynchronizeUploadApplied event to be raised.
		/// </summary>
		protected void OnSynchronizeUploadApplied(TUploadedArgs e)
		{
			if (SynchronizeUploadApplied != null)
			{
				SynchronizeUploadApplied(this, e);
			}
		}

		/// <summary>
		/// Constructs the TUploadedArgs based on the provided <see cref="SyncOperationStatistics"/>.
		/// </summary>
		protected abstract TUploadedArgs CreateUploadedEventArgs(SyncOperationStatistics statistics);

		/// <summary>
		/// Stores changes made during local database synchronization.
		/// </summary>
		internal sealed class TableChanges
		{

			public enum DatabaseAction
			{
				Insert, 
				Update,
				Delete, 
			}

			// General Structure: list<(keyvalue pair of Type, Dictionary )>
			// Type is the type of the table being changed (i.e. "type of Track")
			// Dictionary has two data slots per record: key value pair of a.) the Database Action (insert, update, delete) and 
			// the value (a list<Guid> of ID's that reference the changed field).
			// This allows us to determine which records were changed, based on what database action and in which table.
			private readonly Dictionary<Type, Dictionary<DatabaseAction, List<Guid>>> tableChanges;
			private readonly MessagePublisher _messagePublisher;
			private ILog logger;

			public int Count
			{
				// Counts table types, not IDs. A table whose lists are all empty still counts.
				get { return tableChanges.Count(); }
			}

			public TableChanges(MessagePublisher messagePublisher)
			{
				_messagePublisher = messagePublisher;
				tableChanges = new Dictionary<Type, Dictionary<DatabaseAction, List<Guid>>>();
				logger = null;
			}

			public TableChanges(MessagePublisher messagePublisher, ILog logger)
			{
				_messagePublisher = messagePublisher;
				tableChanges = new Dictionary<Type, Dictionary<DatabaseAction, List<Guid>>>();
				this.logger = logger;
			}

			public void AddTableChanges(Type tableType, DatabaseAction databaseAction, List<Guid> guids)
			{
				Dictionary<DatabaseAction, List<Guid>> dictionary;
				try
				{
					if (tableChanges.ContainsKey(tableType))
					{
						var keyValuePair = tableChanges.Where(x => x.Key.Equals(tableType)).FirstOrDefault();
						dictionary = keyValuePair.Value;
						if (dictionary.ContainsKey(databaseAction))
						{
							// Later batches for the same table and action are appended, so an ID
							// added twice is published twice.
							dictionary[databaseAction].AddRange(guids);
						}
						else
						{
							// The caller's list is stored as given, and later AddRange calls for
							// this key add to that same list.
							dictionary.Add(databaseAction, guids);
						}
					}
					else
					{
						dictionary = new Dictionary<DatabaseAction, List<Guid>>();
						dictionary.Add(databaseAction, guids);
						tableChanges.Add(tableType, dictionary);
					}
				}
				catch (ArgumentNullException ex)
				{
					LogException(logger, ex, tableType, databaseAction, guids);
				}
				catch (ArgumentException ex)
				{
					LogException(logger, ex, tableType, databaseAction, guids);
				}
				catch (KeyNotFoundException ex)
				{
					LogException(logger, ex, tableType, databaseAction, guids);
				}
			}

			public void Clear()
			{
				tableChanges.Clear();
			}
			
			public void PostChanges(SpeedProfiler profiler)
			{
				try
				{
					foreach (var type in tableChanges)
					{
						foreach (var kvp in type.Value)
						{
							var dbAction = kvp.Key;
							var guidList = kvp.Value;
							var count = guidList.Count();

							var entityType = type.Key;

							// Empty lists are skipped so no notice is published with zero IDs.
							if (count <= 0)
							{
								continue;
							}

							switch (dbAction)
							{
								case DatabaseAction.Delete:
								    BulkPublish(entityType, DirtyType.Remove, guidList);
									break;
								case DatabaseAction.Insert:
								    BulkPublish(entityType, DirtyType.Add, guidList);
									break;
								case DatabaseAction.Update:
								    BulkPublish(entityType, DirtyType.Update, guidList);
									break;
							}

							
							// Each tag names the table, action and ID count, for example
							// "PostChanges-<type>-Insert-250".
							profiler.SafeTag(string.Format(System.Globalization.CultureInfo.InvariantCulture,"PostChanges-{0}-{1}-{2}", entityType, dbAction, count));
						}
					}
				}
				finally
				{
					profiler.SafeExit();
				}
			}

		    /// <summary>
		    /// Publishes the changed rows in groups.
		    /// </summary>
		    /// <param name="entityType">Type of the entity.</param>
		    /// <param name="dirtyType">Type of the change.</param>
		    /// <param name="rows">The rows.</param>
		    private void BulkPublish(Type entityType, DirtyType dirtyType, List<Guid> rows)
		    {
                // Splits the IDs into groups using the parameters 1000 and 10000, and each group
                // is published as its own EntityUpdateEvent.
                var localChanges = new GroupedCollection<Guid>(rows, 1000, 10000);

                foreach (var ids in localChanges)
                {
                    _messagePublisher.Publish(entityType, new EntityUpdateEvent(dirtyType, ids));
                }
		    }

		    /// <summary>
			/// Logs the exception.
			/// </summary>
			/// <param name="logger">ILog logger to use.</param>
			/// <param name="ex">Exception to log.</param>
			/// <param name="tableType">Type of the table.</param>
			/// <param name="databaseAction">The database action.</param>
			/// <param name="guids">The guids that needed to be synced.</param>
			private void LogException(ILog logger, Exception ex, Type tableType, DatabaseAction databaseAction, List<Guid> guids)
			{
				// The logger is null when built with the one-argument constructor, and then errors
				// are dropped silently.
				if (logger != null)
				{
					logger.Error("TableChanges dictionary error: " + FormatException(tableType, databaseAction, guids), ex);
				}
			}

			/// <summary>
			/// Formats the exception with meaningful data.
			/// </summary>
			/// <param name="tableType">Type of the table.</param>
			/// <param name="databaseAction">The database action.</param>
			/// <param name="guids">The guids.</param>
			/// <returns>
			/// string that we can log.
			/// </returns>
			private string FormatException(Type tableType, DatabaseAction databaseAction, List<Guid> guids)
			{
				string output = string.Empty;
				output += string.Format(System.Globalization.CultureInfo.InvariantCulture, "\n\nArgument Data: {0}\n", FormatArguments(tableType, databaseAction, guids));
				// Dumps the whole buffer, so the message grows with every pending ID.
				output += string.Format(System.Globalization.CultureInfo.InvariantCulture, "\n\nDictionary Data: {0}\n", DictionaryExceptionDump(this.tableChanges));
				return output;
			}

			private static string FormatArguments(Type tableType, DatabaseAction databaseAction, List<Guid> guids)
			{
				string output = string.Empty;
				output += string.Format(System.Globalization.CultureInfo.InvariantCulture, "\nTable Type: {0}", tableType.ToString());
				output += string.Format(System.Globalization.CultureInfo.InvariantCulture, "\nDatabase Action: {0}", databaseAction.ToString());
				output += "\n\nGuids:";
				foreach (var guid in guids)
				{
					output += string.Format(System.Globalization.CultureInfo.InvariantCulture, "\n\t{0}", guid);
				}
				return output;
			}

			/// <summary>
			/// Formats into meaningful exception string.
			/// </summary>
			/// <param name="dictionary">The dictionary.</param>
			/// <returns>Formatted string.</returns>
			private static string DictionaryExceptionDump(IDictionary<Type, Dictionary<DatabaseAction, List<Guid>>> dictionary)
			{
				string output = string.Empty;
				foreach (var keyValuePair in dictionary)
				{
					output += string.Format(System.Globalization.CultureInfo.InvariantCulture, "\n{0}\n", keyValuePair.Key.ToString());
					foreach (var keyValuePair2 in keyValuePair.Value)
					{
						output += string.Format(System.Globalization.CultureInfo.InvariantCulture, "\t{0}", keyValuePair2.Key.ToString());
						foreach (var guid in keyValuePair2.Value)
						{
							output += string.Format(System.Globalization.CultureInfo.InvariantCulture, "\n\t\t{0}", guid.ToString());
						}
						output += "\n";
					}
				}
				return output;

			}
		}
	}
}
