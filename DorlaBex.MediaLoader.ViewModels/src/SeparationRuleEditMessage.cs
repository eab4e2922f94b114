using System;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Communicates the SeparationRuleId of the SeparationRule that should be opened for editing.
    /// </summary>
    public sealed class SeparationRuleEditMessage
    {
        /// <summary>
        /// Identifies which separation rule the receiver should open for editing.
        /// </summary>
        public Guid SeparationRuleId { get; set; }

        public SeparationRuleEditMessage(Guid separationRuleId)
        {
            this.SeparationRuleId = separationRuleId;
        }
    }
}
