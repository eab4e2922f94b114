/*
 * Flag test for any enum: after checking that both arguments share one enum type, it widens both
 * to ulong and reports whether every bit of the flag is set in the variable.
 */
using System;
using System.Linq;

namespace DorlaBex.MediaLoader.ViewModels
{
    public static class EnumExtensions
    {
        public static bool HasFlag(this Enum variable, Enum value)
        {
            if (variable.GetType() != value.GetType())
            {
                throw new ArgumentException("The checked flag is not from the same type as the checked variable.");
            }

            ulong num = Convert.ToUInt64(value);
            ulong num2 = Convert.ToUInt64(variable);

            // For example, a variable of 6 and a value of 2 give 6 & 2 = 2, so the result is true;
            // a value of 0 always gives true.
            return (num2 & num) == num;
        }
    }
}
