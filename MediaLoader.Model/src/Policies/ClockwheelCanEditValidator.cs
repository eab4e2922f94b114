/*
 * Name checks for clockwheels: renaming and removing are both refused for the name Default in any
 * letter case, compared after invariant upper-casing, and allowed for null and every other name.
 */
using System;

namespace MediaLoader.Model.Policies
{
    static class ClockwheelCanEditValidator
    {
        private const string DEFAULT = "Default";

        internal static bool CanRename(string clockwheelName)
        {
            bool result = true;
            if (clockwheelName != null)
            {
                result = !clockwheelName.ToUpperInvariant().Equals(DEFAULT.ToUpperInvariant());
            }
            return result;
        }
        internal static bool CanRemove(string clockwheelName)
        {
            bool result = true;
            if (clockwheelName != null)
            {
                result = !clockwheelName.ToUpperInvariant().Equals(DEFAULT.ToUpperInvariant());
            }
            return result;
        }
    }
}
