/*
 * Holds a named integer range whose display name embeds its bounds.
 */
using System.Globalization;

namespace MediaLoader.Model.Defaults
{
    public class PriorityCategoryInfo
    {
        public string Name { get; protected set; }

        public int MinValue { get; protected set; }

        public int MaxValue { get; protected set; }


        public PriorityCategoryInfo(string name, int minValue, int maxValue)
        {
            // The bounds are appended using the invariant culture, e.g. name "High" with 1 and 5
            // gives "High [1..5]".
            this.Name = string.Format(CultureInfo.InvariantCulture, "{0} [{1}..{2}]", name, minValue, maxValue);
            this.MinValue = minValue;
            this.MaxValue = maxValue;
        }
    }
}
