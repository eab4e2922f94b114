using System;
using System.Globalization;

namespace DorlaBex.Callezo.Core
{
    /// <summary>
    /// Generates exceptions for standard error conditions.
    /// </summary>
    public static class ErrorGenerator
    {
        /// <summary>
        /// Generates an exception for a Null parameter, if applicable.
        /// </summary>
        /// <param name="parameter">Parameter being checked.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <returns>An exception to be thrown if the parameter is null.</returns>
        public static ArgumentNullException NullException(this object parameter, string parameterName)
        {
            // The exception is returned, not thrown, so the caller throws it and the stack trace
            // starts at the caller. A value type argument is boxed and is never null.
            if (parameter == null)
            {
                return new ArgumentNullException(parameterName);
            }

            return null;
        }

        /// <summary>
        /// Generates an exception for a Null or Empty parameter, if applicable.
        /// </summary>
        /// <param name="parameter">Parameter being checked.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <returns>An exception to be thrown if the parameter is null.</returns>
        public static ArgumentException NullOrEmpty(this string parameter, string parameterName)
        {
            // Only null and "" fail. Whitespace-only strings pass.
            if (string.IsNullOrEmpty(parameter))
            {
                // Null gets the more specific ArgumentNullException, which still derives from
                // ArgumentException and so fits the return type.
                if (parameter == null)
                {
                    return new ArgumentNullException(parameterName);
                }

                return new ArgumentException("Parameter may not be empty", parameterName);
            }

            return null;
        }

        /// <summary>
        /// Generates an exception for an enumeration that is not properly defined.
        /// </summary>
        /// <param name="enumType">The enumeration type.</param>
        /// <param name="parameter">The enumeration value.</param>
        /// <param name="parameterName">The parameter name.</param>
        /// <returns>An exception to be thrown if the parameter has an invalid value.</returns>
        public static ArgumentException EnumDefined(Type enumType, object parameter, string parameterName)
        {
            // IsDefined matches declared members only. With a flags enum A = 1, B = 2, the value 3
            // is rejected. IsDefined throws if enumType is not an enum or parameter has another
            // underlying type.
            if (!Enum.IsDefined(enumType, parameter))
            {
                return new ArgumentException("Enum not correctly defined", parameterName);
            }
            return null;
        }

        /// <summary>
        /// Generates an exception for a parameter which is value is below a minimum.
        /// </summary>
        /// <typeparam name="T">Parameter type.</typeparam>
        /// <param name="parameter">Parameter being checked.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="minAllowedValue">The minimum value.</param>
        /// <returns>If a problem occured, an <see cref="ArgumentOutOfRangeException"/> exception.</returns>
        public static ArgumentOutOfRangeException OutOfMinRangeException<T>(IComparable<T> parameter, string parameterName, T minAllowedValue)
        {
            // The bound is inclusive: with a minimum of 0, 0 passes and -1 fails. A null parameter
            // throws NullReferenceException here.
            if (parameter.CompareTo(minAllowedValue) < 0)
            {
                return new ArgumentOutOfRangeException(parameterName, string.Format(CultureInfo.InvariantCulture, "Must be greater or equal to {0}.", minAllowedValue));
            }

            return null;
        }

        /// <summary>
        /// Generates an exception for a parameter which is value is above a maximum.
        /// </summary>
        /// <typeparam name="T">Parameter type.</typeparam>
        /// <param name="parameter">Parameter being checked.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="maxAllowedValue">The maximum value.</param>
        /// <returns>If a problem occured, an <see cref="ArgumentOutOfRangeException"/> exception.</returns>
        public static ArgumentOutOfRangeException OutOfMaxRangeException<T>(IComparable<T> parameter, string parameterName, T maxAllowedValue)
        {
            // Also inclusive: with a maximum of 10, 10 passes and 11 fails.
            if (parameter.CompareTo(maxAllowedValue) > 0)
            {
                return new ArgumentOutOfRangeException(parameterName, string.Format(CultureInfo.InvariantCulture, "Must be less or equal to {0}.", maxAllowedValue));
            }

            return null;
        }
    }
}
