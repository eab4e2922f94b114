/*
 * Editable clockwheel: a named list of line items, each pairing a category with a separation rule
 * and a selection logic. Add takes no position, while Insert and Move take an index. Add, Insert,
 * Remove and Move are documented to throw RuleFailedException when the model cannot be updated.
 */
using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IClockwheel 
    {
        Guid ClockwheelId { get; }
        string Name { get; set; }


        IEnumerable<IClockwheelLineItem> LineItems { get;  }

        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">Unable to update model</exception>

        IClockwheelLineItem Add(ICategoryReadOnly category, ISeparationRule separationRuleInfo, SelectionLogicType selectionLogicType);
        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">Unable to update model</exception>
        IClockwheelLineItem Insert(int index, ICategoryReadOnly category, ISeparationRule separationRuleInfo, SelectionLogicType selectionLogicType);
        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">Unable to update model</exception>
        void Remove(IClockwheelLineItem entry);
        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">Unable to update model</exception>
        void Move(int index, IClockwheelLineItem entry);

        /// <summary>
        /// Name has a public setter; CanRename reports whether renaming is allowed.
        /// </summary>
        bool CanRename();
        
    }
}
