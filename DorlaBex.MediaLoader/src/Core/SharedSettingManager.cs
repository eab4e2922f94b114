using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NHibernate;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.Persistence;
using DorlaBex.Callezo.Core;

namespace DorlaBex.MediaLoader.Core
{
	/// <summary>
	/// Central manager for SharedSettings
	/// </summary>
	/// <remarks>
	/// Responsible for loading all SharedSettings in the system, responding to changes, and mediating access. Client applications should use this
	/// manager rather than direct access to the cache.
	/// </remarks>
	internal class SharedSettingManager
	{
		#region Fields
		private readonly IInstanceCache<global::MediaLoader.Model.SharedSetting> _settingsCache;
		private readonly IAsyncCommandManager _commandQueue;
		private readonly ISessionFactory _sessionFactory;
		#endregion Fields

		#region Constructors
		public SharedSettingManager(MessagePublisher messagePublisher, IAsyncCommandManager commandQueue, ISessionFactory sessionFactory)
		{
			// Only commandQueue is null-checked; messagePublisher and sessionFactory are used
			// unchecked below, so a null for either fails later in the constructor or on first
			// database access.
			ArgumentNullException ex = ErrorGenerator.NullException(commandQueue, "commandQueue");
			if (ex != null)
				throw ex;

			_commandQueue = commandQueue;
			_sessionFactory = sessionFactory;

			_settingsCache = new SharedSettingCache();
			// Subscribe before Load so the settings cached by Load raise Add and get their
			// ValueChanged handler attached.
			_settingsCache.Changed += SettingsCache_Changed;

			// listen for changes to shared settings
			messagePublisher.Register<EntityUpdateEvent>(typeof(global::MediaLoader.Model.SharedSetting), SharedSettingChangedMessage);

			//load all shared settings
			Load();
		}

		#endregion Constructors

		#region Methods
		public global::MediaLoader.Model.SharedSetting Find(string name)
		{
			// Linear scan of the whole cache with an ordinal, case-sensitive name match; if two
			// settings share a name, the first one returned wins.
			return _settingsCache.RetrieveAll().Where(x => x.Name == name).FirstOrDefault();
		}

		public global::MediaLoader.Model.SharedSetting FindOrCreate(string name, string defaultValue)
		{
			global::MediaLoader.Model.SharedSetting findSettting = Find(name);
			if (findSettting == null)
			{
                // The insert runs synchronously, unlike updates, so the row exists in the database
                // before the setting is cached and handed to the caller.
                global::MediaLoader.Model.SharedSetting setting = new global::MediaLoader.Model.SharedSetting(name, defaultValue);
				InsertSharedSetting(setting);
				// Caching raises Add, which hooks ValueChanged, so later value changes on the new
				// setting are saved too.
				_settingsCache.Cache(new[] { setting });
				findSettting = setting;
			}

			return findSettting;
		}

		public global::MediaLoader.Model.SharedSetting Find(Guid primaryKey)
		{
			return _settingsCache.Retrieve(primaryKey);
		}

		#endregion Methods

		#region Private Methods

		/// <summary>
		/// responds to sharedsetting change notifications
		/// </summary>
		private void SharedSettingChangedMessage(EntityUpdateEvent eventData)
		{
			// Removals are ignored here, because removing a setting from the cache would make
			// SettingsCache_Changed throw.
			if (eventData.ChangeType == DirtyType.Remove)
				return;

			if (eventData.ChangeType == DirtyType.Update || eventData.ChangeType == DirtyType.Add)
			{
				IEnumerable<global::MediaLoader.Model.SharedSetting> sharedSettings = null;
				using (var session = _sessionFactory.OpenStatelessSession())
				{
					var repo = new StatelessRepository<global::MediaLoader.Model.SharedSetting>(session);
					// Reloads only the reported ids from the database, so the cache holds the
					// stored values rather than the event's copies.
					sharedSettings = repo.Retrieve(eventData.ChangedItemIds);
				}

				// An empty result is skipped, so ids that no longer exist leave the cache
				// unchanged.
				if (sharedSettings != null && sharedSettings.Count() > 0)
					_settingsCache.Cache(sharedSettings);
			}
		}

		/// <summary>
		/// event fired when there's some kind of change to the sharedsettings collection
		/// </summary>
		private void SettingsCache_Changed(object sender, SetChangedEventArgs<global::MediaLoader.Model.SharedSetting> e)
		{
			if (e.Action == SetChangedAction.Remove)
			{
				// Removing a setting at run time is treated as a fault, not something to handle.
				throw new InvalidOperationException("Unexpected - system does not understand concept of removing SharedSettings while application is running.");
			}
			else if (e.Action == SetChangedAction.Add)
			{
				foreach (global::MediaLoader.Model.SharedSetting sharedSetting in e.ChangedItems)
				{
					//monitor for changes in each instance. If update/delete is performed, the system must deal with it.
					MonitorForChanges(sharedSetting);
				}
			}
			else
			{
				// Any action other than Add or Remove also throws. The action is passed to
				// string.Format, but the text has no placeholder, so it never appears in the
				// message.
				throw new InvalidOperationException(
						string.Format(CultureInfo.InvariantCulture,
						"Unexpected - SharedSettingsManager does not understand how to handle this action.",
						e.Action.ToString()));
			}
		}

		private void Setting_ValueChanged(object sender, EventArgs e)
		{
			global::MediaLoader.Model.SharedSetting setting = sender as global::MediaLoader.Model.SharedSetting;

			// The save is queued rather than run here, so the handler raising ValueChanged does
			// not wait on the database.
			UpdateSharedSetting(setting);
		}

		private void Load()
		{
			IEnumerable<global::MediaLoader.Model.SharedSetting> sharedSettings = null;

			using (var session = _sessionFactory.OpenStatelessSession())
			{
				var repo = new StatelessRepository<global::MediaLoader.Model.SharedSetting>(session);
				sharedSettings = repo.RetrieveAll();
			}

			if (sharedSettings != null && sharedSettings.Count() > 0)
				_settingsCache.Cache(sharedSettings);
		}

		private void MonitorForChanges(global::MediaLoader.Model.SharedSetting setting)
		{
			setting.ValueChanged += Setting_ValueChanged;
		}

		/// <summary>
		/// saves the updated shared setting to the db
		/// </summary>
		/// <param name="setting">the setting to save</param>
		private void UpdateSharedSetting(global::MediaLoader.Model.SharedSetting setting)
		{
			// The command captures the setting object itself, so the values written are the ones
			// it holds when the command runs, not when it was queued.
			_commandQueue.QuickEnqueue(
				new ActionCommand(() =>
				{
					using (var session = _sessionFactory.OpenStatelessSession())
					{
						var repo = new StatelessRepository<global::MediaLoader.Model.SharedSetting>(session);
						repo.Update(setting);
					}
				}));
		}

		/// <summary>
		/// save the new sharedsetting to the db to be picked up by the service
		/// </summary>
		/// <param name="setting">the setting to insert</param>
		private void InsertSharedSetting(global::MediaLoader.Model.SharedSetting setting)
		{
			using (var session = _sessionFactory.OpenStatelessSession())
			{
				var repo = new StatelessRepository<global::MediaLoader.Model.SharedSetting>(session);
				repo.Insert(setting);
			}
		}
		#endregion Private Methods
	}
}
