using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Helps parse string values to objects.
    /// </summary>
    internal class ParseAssistant
    {
        /// <summary>
        /// Parses the given string value to an int.
        /// </summary>
        /// <param name="s">The value to parse.</param>
        /// <param name="intResult">The parsed result.</param>
        /// <returns>True if the parse was successful; otherwise false.</returns>
        public static bool TryParse(string s, out int intResult)
        {
            // Uses the current culture and default integer style; on failure or null input it
            // returns false and sets the result to 0.
            return Int32.TryParse(s, out intResult);
        }

        /// <summary>
        /// Parses the given string value to a long.
        /// </summary>
        /// <param name="s">The value to parse.</param>
        /// <param name="longResult">The parsed result.</param>
        /// <returns>True if the parse was successful; otherwise false.</returns>
        public static bool TryParse(string s, out long longResult)
        {
            return Int64.TryParse(s, out longResult);
        }

        /// <summary>
        /// Parses the given string value to a float.
        /// </summary>
        /// <param name="s">The value to parse.</param>
        /// <param name="floatResult">The parsed result.</param>
        /// <returns>True if the parse was successful; otherwise false.</returns>
        public static bool TryParse(string s, out float floatResult)
        {
            // Parsing follows the current culture, so a decimal separator such as "1.5" may fail
            // under cultures that use a comma.
            return Single.TryParse(s, out floatResult);
        }

        /// <summary>
        /// Parses the given string value to a double.
        /// </summary>
        /// <param name="s">The value to parse.</param>
        /// <param name="doubleResult">The parsed result.</param>
        /// <returns>True if the parse was successful; otherwise false.</returns>
        public static bool TryParse(string s, out double doubleResult)
        {
            // Uses the same current-culture rules as the float overload.
            return Double.TryParse(s, out doubleResult);
        }

        /// <summary>
        /// Parses the given string value to a decimal.
        /// </summary>
        /// <param name="s">The value to parse.</param>
        /// <param name="decimalResult">The parsed result.</param>
        /// <returns>True if the parse was successful; otherwise false.</returns>
        public static bool TryParse(string s, out decimal decimalResult)
        {
            // The result is 0 when parsing fails.
            return Decimal.TryParse(s, out decimalResult);
        }

        /// <summary>
        /// Parses the given string value to a bool.
        /// </summary>
        /// <param name="s">The value to parse.</param>
        /// <param name="boolResult">The parsed result.</param>
        /// <returns>True if the parse was successful; otherwise false.</returns>
        public static bool TryParse(string s, out bool boolResult)
        {
            // Accepts only "True" or "False", matched case-insensitively; numbers like "1" return
            // false.
            return Boolean.TryParse(s, out boolResult);
        }

        /// <summary>
        /// Parses the given string value to a DateTime.
        /// </summary>
        /// <param name="s">The value to parse.</param>
        /// <param name="format">The exact format of the value.</param>
        /// <param name="provider">The culture-specific format provider.</param>
        /// <param name="style">The date/time styles to apply.</param>
        /// <param name="dateResult">The parsed result.</param>
        /// <returns>True if the parse was successful; otherwise false.</returns>
        public static bool TryParseExact(string s, string format, IFormatProvider provider, System.Globalization.DateTimeStyles style, out DateTime dateResult)
        {
            // The input must match the format exactly; on failure the result is DateTime.MinValue.
            return DateTime.TryParseExact(s, format, provider, style, out dateResult);
        }
    }
}
