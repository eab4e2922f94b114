/*
 * Keeps the clockwheels loaded through the unit of work in a tracking collection, hands them out
 * as IClockwheel, creates new ones with unique names and removes them only after a chain of
 * checks. The constructor subscribes to separation-rule removal queries and then calls Load;
 * Dispose drops that subscription. Removal goes through CanRemove, which asks
 * ClockwheelRemoveVerifier for a denial reason. When a reason is found, the verifier is run a
 * second time to turn that reason into an exception message. All members work on the _clockwheels
 * collection, which Load replaces as a whole.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Contracts.Exceptions;
using DorlaBex.MediaLoader.Core.Persistence;
using MediaLoader.Model;
using SamModel = MediaLoader.Model;


namespace DorlaBex.MediaLoader.Core
{
    internal sealed class ClockwheelManager : IClockwheelManager, IDisposable
    {
        #region fields

        private readonly IScheduleAndRotationManager _scheduleManager;
        private readonly UnitOfWork _unitOfWork;
        private readonly MessagePublisher _messagePublisher;
        /// <summary>
        /// Set by Load, and changed by Create and Remove; Clockwheels and Retrieve read it.
        /// </summary>
        private TrackingCollection<SamModel.Clockwheel> _clockwheels;

        #endregion fields


        /// <summary>
        /// Startup the entire ClockwheelManager
        /// </summary>
        public ClockwheelManager(UnitOfWork unitOfWork, MessagePublisher messagePublisher, IScheduleAndRotationManager scheduleManager)
        {
            _scheduleManager = scheduleManager;
            _unitOfWork = unitOfWork;
            _messagePublisher = messagePublisher;
            // Lets this manager veto removing a separation rule that a clockwheel line item still
            // uses. Dispose unregisters the same message type and handler, so the two calls must
            // stay matched.
            _messagePublisher.Register<RemoveOperationQuery<ISeparationRule>>(typeof(ISeparationRule), RemoveSeparationRuleQuery );
            Load();
        }

        

        private void RemoveSeparationRuleQuery(RemoveOperationQuery<ISeparationRule> removeQuery)
        {
            // Lazily gathers the separation-rule IDs of every line item in every clockwheel.
            // Contains then runs it and stops at the first match. Example: wheels whose line items
            // use rules A and B, and rule C, abort a request to remove B.
            var separationRuleIdsUsedByClockwheelLineItems = Clockwheels.SelectMany(cw => cw.LineItems.Select(l => l.SeparationRule.SeparationRuleId));
            var stillInUse = separationRuleIdsUsedByClockwheelLineItems.Contains(removeQuery.ItemToRemove.SeparationRuleId);
            // Only aborts; when the rule is unused the query is left untouched for other
            // subscribers to decide.
            if (stillInUse)
                removeQuery.AbortRemove();
        }

        /// <summary>
        /// Loads the clockwheels from the database into a tracking list.
        /// </summary>
        public void Load()
        {
            // Each call throws away the previous collection and its tracking in favour of a
            // freshly retrieved list.
            Repository<Clockwheel> clockwheelRepository = _unitOfWork.CreateRepository<Clockwheel>();
            _clockwheels = _unitOfWork.CreateTrackingList<Clockwheel>(clockwheelRepository.RetrieveAll());
        }


        #region IDisposable Members

        public void Dispose()
        {
            _messagePublisher.Unregister<RemoveOperationQuery<ISeparationRule>>(typeof(ISeparationRule), RemoveSeparationRuleQuery);
        }

        #endregion

        #region IClockwheelManager Members

        public IEnumerable<IClockwheel> Clockwheels
        {
            get { return _clockwheels.Cast<IClockwheel>(); }
        }

        /// <summary>
        /// Adds the clockwheel to the tracked clockwheel collection.
        /// </summary>
        public IClockwheel Create(string name)
        {
            // Rejects only null or empty names; a name made of whitespace passes.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("The name provided for the clock wheel was empty.");
            // Names are compared with ==, so the match is exact and case-sensitive. If "Morning"
            // exists, "Morning" throws but "morning" is accepted.
            if (_clockwheels.Where(i => i.Name == name).Count() > 0)
                throw new InvalidItemNameException();

            // A new wheel starts with no line items and is tracked from the moment it is added.
            var clockwheel = new Clockwheel(Enumerable.Empty<IClockwheelLineItem>()) { Name = name };
            _clockwheels.Add(clockwheel);
            return clockwheel;
        }

        /// <summary>
        /// Removes the clockwheel from the clockwheel collection.
        /// </summary>
        public void Remove(IClockwheel clockwheel)
        {
            if (clockwheel == null)
                throw new ArgumentNullException("clockwheel");

            if (CanRemove(clockwheel))
            {
                _clockwheels.Remove(clockwheel as Clockwheel);
            }
            else
            {
                // Repeats the same checks to find the reason, and always throws
                // InvalidOperationException.
                ClockwheelRemoveVerifier.DetermineRemoveDenialAndRaiseException(_messagePublisher, _clockwheels, _scheduleManager.SelectedClockwheel, clockwheel);
            }
        }

        #region Remove Denial Helper functions

        private static class ClockwheelRemoveVerifier
        {
            /// <summary>
            /// Checks run in a fixed order: default wheel, then the active wheel by reference, then
            /// membership, and only then the published query. So a wheel that fails an earlier
            /// check never reaches the other subscribers. An argument that is not a concrete
            /// Clockwheel skips all the checks and gets NoDenial.
            /// </summary>
            public static ClockwheelRemoveDenialReason DetermineRemoveDenial(MessagePublisher messenger, TrackingCollection<Clockwheel> clockwheels, IClockwheel activeClockwheel, IClockwheel clockwheelToRemove)
            {
                var result = ClockwheelRemoveDenialReason.NoDenial;

                var cw = clockwheelToRemove as Clockwheel;
                
                if (cw != null)
                {
                    // The default clockwheel may not be removed, so there is no need
                    // to ask the message publisher in that case.
                    if (!cw.CanRemove())
                        result = ClockwheelRemoveDenialReason.PlayblockIsDefault;
                    else if (object.ReferenceEquals(activeClockwheel, clockwheelToRemove))
                        result = ClockwheelRemoveDenialReason.PlayblockIsSetAsActive;
                    else if (!clockwheels.Contains(cw))
                        result = ClockwheelRemoveDenialReason.NoPlayblockAvailable;
                    else
                    {
                        // Subscribers to IClockwheel queries may abort the removal. Any abort is
                        // reported as the wheel belonging to a task.
                        var removeQuery = ClockwheelManager.SendRemoveOperationQueryMessage(messenger, clockwheelToRemove);
                        if (removeQuery.CanRemove == false)
                        {
                            result = ClockwheelRemoveDenialReason.PlayblockBelongsToTask;
                        }
                    }
                }

                return result;
            }

            public static void DetermineRemoveDenialAndRaiseException(MessagePublisher messenger, TrackingCollection<Clockwheel> clockwheels, IClockwheel activeClockwheel, IClockwheel clockwheelToRemove)
            {
                ClockwheelRemoveDenialReason reason = DetermineRemoveDenial(messenger, clockwheels, activeClockwheel, clockwheelToRemove);
                var message = string.Empty;
                // If the second run finds NoDenial, the default branch still throws, with the enum
                // name as the reason.
                switch (reason)
                {
                    case ClockwheelRemoveDenialReason.NoPlayblockAvailable:
                        message = string.Format(CultureInfo.CurrentCulture, "No Playblock '{0}' available to remove.", clockwheelToRemove.Name);
                        break;
                    case ClockwheelRemoveDenialReason.PlayblockIsDefault:
                        message = "The Default Playblock may not be removed.";
                        break;
                    case ClockwheelRemoveDenialReason.PlayblockIsSetAsActive:
                        message = string.Format(CultureInfo.CurrentCulture, "Playblock '{0}' is currently set as the active Playblock and thus can not be removed.", clockwheelToRemove.Name);
                        break;
                    case ClockwheelRemoveDenialReason.PlayblockBelongsToTask:
                        message = string.Format(CultureInfo.CurrentCulture, "Playblock '{0} belongs to a Task and thus can not be removed", clockwheelToRemove.Name);
                        break;
                    default:
                        message = string.Format(CultureInfo.CurrentCulture, "Error removing Playblock '{0}': {1}", clockwheelToRemove.Name, reason.ToString());
                        break;
                }
                throw new InvalidOperationException(message);
            }
        }


        /// <summary>
        /// NoDenial is the only value that allows removal; CanRemove compares against it directly.
        /// </summary>
        private enum ClockwheelRemoveDenialReason
        {
            NoDenial,
            NoPlayblockAvailable,
            PlayblockIsSetAsActive,
            PlayblockIsDefault,
            PlayblockBelongsToTask,
        }


        #endregion Remove Denial Helper Functions


        /// <summary>
        /// Determines whether the clockwheel can be removed.
        /// </summary>
        /// <param name="clockwheel"> Clockwheel (note does not have to actually be in this object's collection) </param>
        /// <returns>True if the cw can be removed. </returns>
        public bool CanRemove(IClockwheel clockwheel)
        {
            bool result = false;

            // The active clockwheel is read from the schedule manager on each call, so a change of
            // selection there takes effect at once.
            ClockwheelRemoveDenialReason reason = ClockwheelRemoveVerifier.DetermineRemoveDenial(_messagePublisher, _clockwheels, _scheduleManager.SelectedClockwheel, clockwheel);
            result = reason == ClockwheelRemoveDenialReason.NoDenial;

            return result;
        }

        /// <summary>
        /// Retrieves a clockwheel from the loaded clockwheels. 
        /// </summary>
        public IClockwheel Retrieve(Guid clockwheelId)
        {
            // Compares IDs with Guid.Equals and returns null when no loaded clockwheel matches.
            var result = _clockwheels.Where(x => x.ClockwheelId.Equals(clockwheelId)).FirstOrDefault();
            return result;
        }

        #endregion

        /// <summary>
        /// Builds a fresh query for each request and publishes it under the IClockwheel type. The
        /// caller reads CanRemove right after Publish returns, so any abort from subscribers is
        /// read from this same query object.
        /// </summary>
        static RemoveOperationQuery<IClockwheel> SendRemoveOperationQueryMessage(MessagePublisher message, IClockwheel clockwheel)
        {
            var query = new RemoveOperationQuery<IClockwheel>(clockwheel);
            message.Publish(typeof(IClockwheel), query);
            return query;
        }


    }
}
