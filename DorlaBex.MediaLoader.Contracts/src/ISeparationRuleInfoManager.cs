using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Creates, adds and removes spacing rule infos.
    /// </summary>
    public interface ISeparationRuleInfoManager
    {
        IEnumerable<ISeparationRuleInfo> SeparationRuleInfos { get; }

        ISeparationRuleInfo Create(string ruleInfoName);

        /// <summary>
        /// Check before Remove, since a rule still in use cannot be removed.
        /// </summary>
        bool CanRemove(ISeparationRuleInfo ruleInfo);

        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">This separation rule is still in use</exception>
        void Remove(ISeparationRuleInfo ruleInfo);

        /// <summary>
        /// Check before Add, since a rule with the same name cannot be added.
        /// </summary>
        bool CanAdd(ISeparationRuleInfo ruleInfo);

        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">A rule info with the same name already exists</exception>
        void Add(ISeparationRuleInfo ruleInfo);
    }
}
