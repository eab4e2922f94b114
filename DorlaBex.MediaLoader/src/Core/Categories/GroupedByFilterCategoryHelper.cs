using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Core.Categories
{
    /// <summary>
    /// Group values and tests shared by the grouped categories: the A to Z letters and the marker
    /// values for empty, numeric and other values.
    /// </summary>
    internal static class GroupedByFilterCategoryHelper
    {
        public const string EmptyMarker = "<none>";
        public const string NumericMarker = "0-9";
        public const string OtherMarker = "<other>";

        /// <summary>
        /// The empty marker, the numeric marker, the letters A to Z and the other marker, in that
        /// order.
        /// </summary>
        public static IEnumerable<string> GenerateAZ()
        {
            var result = new List<string> { EmptyMarker, NumericMarker };
            for (char letter = 'A'; letter <= 'Z'; letter++)
            {
                result.Add(letter.ToString());
            }
            result.Add(OtherMarker);
            return result;
        }

        public static bool IsEmptyMarker(string groupByValue)
        {
            return string.Equals(groupByValue, EmptyMarker, StringComparison.Ordinal);
        }

        public static bool IsNumericMarker(string groupByValue)
        {
            return string.Equals(groupByValue, NumericMarker, StringComparison.Ordinal);
        }

        public static bool IsOtherMarker(string groupByValue)
        {
            return string.Equals(groupByValue, OtherMarker, StringComparison.Ordinal);
        }

        /// <summary>
        /// True when the value starts with a digit.
        /// </summary>
        public static bool CheckNumeric(string value)
        {
            return !string.IsNullOrEmpty(value) && char.IsDigit(value[0]);
        }

        /// <summary>
        /// True when the value starts with neither a digit nor a letter A to Z, so it falls in no
        /// letter group.
        /// </summary>
        public static bool CheckOther(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            char first = char.ToUpperInvariant(value[0]);
            return !char.IsDigit(first) && (first < 'A' || first > 'Z');
        }
    }
}
