/*
 * Name checks for separation rules, compared ordinally and ignoring case. A rule named No Rules
 * can't be edited, renamed or removed; one named Default can still be edited but not renamed or
 * removed. A null name passes every check.
 */
using System;

namespace MediaLoader.Model.Policies
{
    static class SeparationRuleCanEditValidator
    {
        private const string NO_RULE = "No Rules";
        private const string DEFAULT = "Default";

        internal static bool CanEdit(string ruleName)
        {
            bool result = true;
            if (ruleName != null)
            {
                result = !ruleName.Equals(NO_RULE, StringComparison.OrdinalIgnoreCase);
            }
            return result;
        }
        internal static bool CanRename(string ruleName)
        {
            bool result = true;
            if (ruleName != null)
            {
                // The match is on the whole name: DEFAULT yields false, while Default Rule yields
                // true.
                result = !(ruleName.Equals(NO_RULE, StringComparison.OrdinalIgnoreCase) || 
                    ruleName.Equals(DEFAULT, StringComparison.OrdinalIgnoreCase));
            }
            return result;
        }
        internal static bool CanRemove(string ruleName)
        {
            bool result = true;
            if (ruleName != null)
            {
                result = !(ruleName.Equals(NO_RULE, StringComparison.OrdinalIgnoreCase) || 
                    ruleName.Equals(DEFAULT, StringComparison.OrdinalIgnoreCase));
            }
            return result;
        }
    }
}
