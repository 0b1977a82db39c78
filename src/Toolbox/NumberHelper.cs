/*
 * Formats integers with comma thousands separators in every culture, so 1234567 becomes
 * "1,234,567". Zero is handled separately because the "#,#" pattern renders it as an empty string.
 */
using System.Globalization;

namespace Toolbox
{
    public static class NumberHelper
    {
        public static string Format(int number)
        {
            return (0 == number)
                ? "0"
                : number.ToString("#,#", CultureInfo.InvariantCulture);
        }
    }
}
