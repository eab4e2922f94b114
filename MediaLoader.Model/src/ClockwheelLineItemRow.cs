/*
 * Holds one clockwheel line item: its category, separation rule, selection logic, station
 * reference and position, with setters open only to this class and subclasses. The protected
 * parameterless constructor sets the station reference to 1. The public constructor leaves
 * ClockwheelLineItemId and ClockwheelId at Guid.Empty, because nothing shown here assigns them.
 */
using System;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    public class ClockwheelLineItemRow
    {
        #region Properties

        public virtual Guid ClockwheelLineItemId { get; protected set; }

        public virtual Guid CategoryId { get; protected set; }

        public virtual Guid SeparationRuleId { get; protected set; }

        public virtual SelectionLogicType SelectionLogicType { get; protected set; }

        public virtual Int64 StationReferenceId { get; protected set; }

        public virtual int Position { get; protected set; }

        public virtual Guid ClockwheelId { get; protected set; }

        #endregion

        #region Constructors

        protected ClockwheelLineItemRow()
        {
            StationReferenceId = 1;
        }
        
        /// <summary>
        /// The stationStateReferenceId argument is stored in StationReferenceId; unlike the
        /// parameterless constructor, no default of 1 applies here.
        /// </summary>
        public ClockwheelLineItemRow(Guid categoryId, Guid separationRuleId, SelectionLogicType selectionLogicType, Int64 stationStateReferenceId, Int32 position)
        {
            CategoryId = categoryId;
            SeparationRuleId = separationRuleId;
            SelectionLogicType = selectionLogicType;
            StationReferenceId = stationStateReferenceId;
            Position = position;
        }
        #endregion

    }
}
