namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Sent to create a separation rule with this name and open it for editing.
    /// </summary>
    public sealed class SeparationRuleCreateMessage
    {
        /// <summary>
        /// The name the new separation rule gets.
        /// </summary>
        public string SeparationRuleName { get; set; }

        public SeparationRuleCreateMessage(string separationRuleName)
        {
            this.SeparationRuleName = separationRuleName;
        }
    }
}
