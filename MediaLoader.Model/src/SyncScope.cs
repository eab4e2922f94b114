/*
 * Builds a sync scope name from a station id, e.g. 42 gives "42", formatted with the invariant
 * culture.
 */
using System.Globalization;

namespace MediaLoader.Model
{
    public static class SyncScope
    {
        private const string ScopeTemplate = "{0}";

        public static string GenerateScope(long stationId)
        {
            return string.Format(CultureInfo.InvariantCulture, ScopeTemplate, stationId);
        }
    }
}
