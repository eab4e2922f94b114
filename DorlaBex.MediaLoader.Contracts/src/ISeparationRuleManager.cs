using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Creates, finds and removes separation rules.
    /// </summary>
    public interface ISeparationRuleManager
    {
        IEnumerable<ISeparationRule> SeparationRules { get; }

        ISeparationRule Create(string ruleInfoName);

        void Remove(ISeparationRule ruleInfo);

        /// <summary>
        /// False while a clockwheel still uses the rule.
        /// </summary>
        bool CanRemove(ISeparationRule ruleInfo);

        ISeparationRule Retrieve(Guid ruleId);
    }
}
