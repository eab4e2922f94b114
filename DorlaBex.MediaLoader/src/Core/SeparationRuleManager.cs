using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Contracts.Exceptions;
using DorlaBex.MediaLoader.Core.Persistence;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.Core
{
	/// <summary>
	///    Provides management capabilities for Separation Rules.
	/// </summary>
	internal sealed class SeparationRuleManager : ISeparationRuleManager
	{
		#region Constants

		/// <summary>
		/// These constants are kept by name only and are not read by this class.
		/// </summary>
		private const string DEFAULT = "Default";
		private const string NO_RULES = "No Rules";

		#endregion // Constants

		#region Private Members

		private readonly UnitOfWork _unitOfWork;
		private readonly MessagePublisher _messagePublisher;
		/// <summary>
		/// Holds every rule loaded from the repository. Adding to or removing from this list is how
		/// a rule gets created or deleted; nothing is written to the store directly here.
		/// </summary>
		private TrackingCollection<SeparationRule> _separationRules;

		#endregion // Private Members

		#region Constructor

		public SeparationRuleManager(UnitOfWork unitOfWork, MessagePublisher messagePublisher)
		{
			_unitOfWork = unitOfWork;
			_messagePublisher = messagePublisher;
			Load();
		}
		#endregion //Constructors

		#region Public Methods

		/// <summary>
		/// Replaces the whole tracked list with a fresh read from the repository, so any earlier
		/// reference to the old list stops reflecting this manager.
		/// </summary>
		public void Load()
		{
			var separationRuleRepository = _unitOfWork.CreateRepository<SeparationRule>();
			_separationRules = _unitOfWork.CreateTrackingList(separationRuleRepository.RetrieveAll());
		}

		#endregion //Public Methods

		#region ISeparationRuleManager Members

		/// <summary>
		///   Gets the list of Separation Rules.
		/// </summary>
		/// <value>The separation rules.</value>
		public IEnumerable<ISeparationRule> SeparationRules
		{
			get
			{
				// Returns a live view over the tracked list, so rules added or removed after this
				// call show up when the result is enumerated.
				return _separationRules.Cast<ISeparationRule>();
			}
		}

		/// <summary>
		///   Creates a new Separation Rule.
		/// </summary>
		/// <param name = "ruleInfoName">A human-readable name to use to describe this Separation Rule.</param>
		/// <returns>The new Separation Rule object.</returns>
		public ISeparationRule Create(string ruleInfoName)
		{
			if (ruleInfoName == null) throw new ArgumentNullException("ruleInfoName");
			if (ruleInfoName.Length == 0) throw new ArgumentException("The name provided for the rule was empty.");

			// Names are compared with ordinal, case-sensitive equality, so "Pop" and "pop" count
			// as two different rules.
			if (_separationRules.Where(i => i.Name == ruleInfoName).Count() > 0)
				throw new InvalidItemNameException();

			var ruleInfoItem = new SeparationRule
			{
				Name = ruleInfoName
			};

			// Add this new SeparationRule instance to our collection.
			_separationRules.Add(ruleInfoItem);

			// The new rule stays only in the tracked list until the unit of work persists it.
			return ruleInfoItem;
		}

		/// <summary>
		///   Removes the specified Separation Rule.
		/// </summary>
		/// <param name = "ruleInfo">The Separation Rule to remove.</param>
		public void Remove(ISeparationRule ruleInfo)
		{
			if (ruleInfo == null) throw new ArgumentNullException("ruleInfo");
			// The rule to remove is matched by id, not by reference. If no loaded rule has that
			// id, Single throws.
			if (CanRemove(ruleInfo))
				_separationRules.Remove(_separationRules.Where(i => i.SeparationRuleId == ruleInfo.SeparationRuleId).Single());
			else
				SeparationRuleRemoveVerifier.DetermineRemoveDenialAndRaiseException(_messagePublisher, ruleInfo);
		}

		/// <summary>
		///   Determines whether a specified Separation Rule can be removed.
		/// </summary>
		/// <param name = "ruleInfo">The Separation Rule.</param>
		/// <returns><c>true</c> if a Separation Rule can be removed; <c>false</c> otherwise.</returns>
		public bool CanRemove(ISeparationRule ruleInfo)
		{
			var canRemove = false;

			// This publishes a removal query whenever the rule is not a default one, so listeners
			// can be asked more than once for the same rule.
			canRemove = SeparationRuleRemoveVerifier.DetermineRemoveDenial(_messagePublisher, ruleInfo) == SeparationRuleRemoveDenialReason.NoDenial;

			return canRemove;
		}

		public ISeparationRule Retrieve(Guid ruleId)
		{
			// Returns null when no loaded rule has this id.
			var fadeCurve = _separationRules.Where(x => x.SeparationRuleId.Equals(ruleId)).FirstOrDefault();
			return fadeCurve;
		}

		#endregion //ISeparationRuleManager

		#region Private classes

		/// <summary>
		/// NoDenial must stay first, because code relies on it being the default value.
		/// </summary>
		private enum SeparationRuleRemoveDenialReason
		{
			//indexes start at 0
			NoDenial,
			SeparationRuleIsDefault,
			SeparationRuleIsInUse,
		}

		private static class SeparationRuleRemoveVerifier
		{
			/// <summary>
			/// Publishes the query synchronously under the ISeparationRule type. Any subscriber can
			/// call AbortRemove on it before it is returned.
			/// </summary>
			private static RemoveOperationQuery<ISeparationRule> SendRemoveOperationQueryMessage(MessagePublisher message, ISeparationRule rule)
			{
				var removeOperationQueryArgs = new RemoveOperationQuery<ISeparationRule>(rule);
				message.Publish(typeof(ISeparationRule), removeOperationQueryArgs);
				return removeOperationQueryArgs;
			}

			/// <summary>
			/// Determines the remove denial.
			/// </summary>
			/// <param name="messenger">The messenger.</param>
			/// <param name="rule">The rule.</param>
			/// <returns></returns>
			public static SeparationRuleRemoveDenialReason DetermineRemoveDenial(MessagePublisher messenger, ISeparationRule rule)
			{
				var denialReason = SeparationRuleRemoveDenialReason.NoDenial;
				// The default check comes first, so the in-use query is never published for a rule
				// that cannot be removed anyway.
				var separationRuleInfoItem = rule as SeparationRule;

				// If the Separation Rule is a default one which cannot be removed, 
				// set the appropriate error information.
				if (!separationRuleInfoItem.CanRemove())
				{
					denialReason = SeparationRuleRemoveDenialReason.SeparationRuleIsDefault;
				}
				else
				{
					// We check here to see if it's okay to delete this, i.e. we don't have any
					// entities or playlists using it.
					RemoveOperationQuery<ISeparationRule> removeArgs = SendRemoveOperationQueryMessage(messenger, rule);

					// A single subscriber that aborts is enough to deny the removal.
					if (!removeArgs.CanRemove)
					{
						denialReason = SeparationRuleRemoveDenialReason.SeparationRuleIsInUse;
					}
				}
				return denialReason;
			}

			/// <summary>
			/// Throws an InvalidOperationException if the Separation Rule cannot be removed.
			/// </summary>
			/// <param name="messenger">The messenger.</param>
			/// <param name="rule">The rule.</param>
			public static void DetermineRemoveDenialAndRaiseException(MessagePublisher messenger, ISeparationRule rule)
			{
				// Re-evaluates the denial, so the in-use query is published again here. If the
				// result is NoDenial, the default branch below still throws.
				var denialReason = DetermineRemoveDenial(messenger, rule);
				var separationRuleInfoItem = rule as SeparationRule;
				var errorString = string.Empty;

				switch (denialReason)
				{
					case SeparationRuleRemoveDenialReason.SeparationRuleIsDefault:
						errorString = "System default Separation Rules may not be removed.";
						break;

					case SeparationRuleRemoveDenialReason.SeparationRuleIsInUse:
						errorString = string.Format(CultureInfo.CurrentCulture, "Unable to remove Separation Rule '{0}' since it is being used by at least one Playblock.", separationRuleInfoItem.Name);
						break;

					default:
						// Reached for NoDenial or any reason added later; the enum name is put
						// into the message.
						errorString = string.Format(CultureInfo.CurrentCulture, "Error removing Separation Rule '{0}': {1}", separationRuleInfoItem.Name, denialReason.ToString());
						break;
				}

				// If we get here, we've refused to delete this item.
				throw new InvalidOperationException(errorString);
			}
		}
		#endregion
	}
}
