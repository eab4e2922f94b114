/*
 * Holds a named, station-bound set of line items: the name is trimmed and cut to 100 characters,
 * and items come back sorted by Position on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MediaLoader.Model
{
    public class ClockwheelRow
    {
        /// <summary>
        /// To be used for EF and serialization when instantiated, EF will overwrite with true contents, so do not explicitly
        /// instantiate members
        /// </summary>
        protected ClockwheelRow()
        {
            ClockwheelId = Guid.Empty;
            _stationReferenceId = 1;
        }


        public ClockwheelRow(string name, IEnumerable<ClockwheelLineItemRow> lineItems, long stationReferenceId)
        {
            Name = name.TrimConstrainStringLength(100);
            // Items are copied into a set, so ones equal under the line item type's equality are
            // kept once; a null sequence makes ToList throw.
            _lineItems = new HashSet<ClockwheelLineItemRow>(lineItems.ToList());
            _stationReferenceId = stationReferenceId;
        }

        private string _name;
        private ISet<ClockwheelLineItemRow> _lineItems;
        private long _stationReferenceId;

        public virtual Guid ClockwheelId { get; protected set; }

        public virtual string Name
        {
            get { return _name; }
            protected set { _name = value.TrimConstrainStringLength(100); }
        }
        /// <summary>
        /// Sorting runs again on every enumeration, because the set itself keeps no order.
        /// </summary>
        public virtual IEnumerable<ClockwheelLineItemRow> LineItems { get { return _lineItems.OrderBy(x => x.Position); } }
        public virtual long StationReferenceId { get { return _stationReferenceId; } }
    }
}
