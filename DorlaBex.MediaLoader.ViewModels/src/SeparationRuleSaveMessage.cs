/*
 * Message carrying a separation rule to save; the constructor stores the rule and the property
 * stays writable.
 */
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class SeparationRuleSaveMessage
    {
        public ISeparationRule SeparationRule { get; set; }
        public SeparationRuleSaveMessage(ISeparationRule ruleToEdit)
        {
            SeparationRule = ruleToEdit;
        }
    }
}
